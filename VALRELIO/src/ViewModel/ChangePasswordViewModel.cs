using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of changing the examiner's password.
    /// </summary>
    public class ChangePasswordViewModel : ViewModelBase
    {
        public ChangePasswordViewModel()
        {
        }
    }
}
