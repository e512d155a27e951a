namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Services of the main window.
    /// </summary>
    public interface IValrelioService
    {
    }
}
