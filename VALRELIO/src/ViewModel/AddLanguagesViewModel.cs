using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of adding a language's test images.
    /// </summary>
    public class AddLanguagesViewModel : ViewModelBase
    {
        public AddLanguagesViewModel()
        {
        }
    }
}
