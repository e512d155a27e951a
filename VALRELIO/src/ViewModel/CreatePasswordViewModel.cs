using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VALRELIO.Contracts.Services;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of creating the examiner's password, which the test's password screen asks for.
    /// </summary>
    public class CreatePasswordViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private RelayCommand<string> _setPasswordCommand;

        public CreatePasswordViewModel(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        /// <summary>
        /// Gets the command that sets the password given as its parameter
        /// </summary>
        public RelayCommand<string> SetPasswordCommand
        {
            get
            {
                return _setPasswordCommand ?? (_setPasswordCommand = new RelayCommand<string>(
                    password => _authenticationService.SetPassword(password),
                    password => !string.IsNullOrEmpty(password)));
            }
        }
    }
}
