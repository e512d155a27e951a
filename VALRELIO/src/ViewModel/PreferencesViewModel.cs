using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the preferences.
    /// </summary>
    public class PreferencesViewModel : ViewModelBase
    {
        public PreferencesViewModel()
        {
        }
    }
}
