using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the About window.
    /// </summary>
    public class AboutViewModel : ViewModelBase
    {
        public AboutViewModel()
        {
        }
    }
}
