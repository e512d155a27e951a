using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of resetting the examiner's password.
    /// </summary>
    public class PasswordResetViewModel : ViewModelBase
    {
        public PasswordResetViewModel()
        {
        }
    }
}
