namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Keeps and checks the examiner's password.
    /// </summary>
    public interface IAuthenticationService
    {
        void SetPassword(string password);
        bool Authenticate(string password);
    }
}
