using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of a dialog window.
    /// </summary>
    public class DialogViewModel : ViewModelBase
    {
        public DialogViewModel()
        {
        }
    }
}
