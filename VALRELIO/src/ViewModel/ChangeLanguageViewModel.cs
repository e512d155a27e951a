using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of changing the default language.
    /// </summary>
    public class ChangeLanguageViewModel : ViewModelBase
    {
        public ChangeLanguageViewModel()
        {
        }
    }
}
