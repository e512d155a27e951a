using System.Windows.Controls;
using CommonServiceLocator;
using VALRELIO.Contracts.Services;

namespace VALRELIO.Contracts.ViewModel
{
    /// <summary>
    /// Base of the screens that ask for the examiner's password.
    /// </summary>
    public abstract class PasswordViewModelBase : ValrelioViewModelBase
    {
        /// <summary>
        /// Checks the password typed into the box through the authentication service
        /// </summary>
        protected bool Authenticate(PasswordBox passwordBox)
        {
            return ServiceLocator.Current.GetInstance<IAuthenticationService>().Authenticate(passwordBox.Password);
        }
    }
}
