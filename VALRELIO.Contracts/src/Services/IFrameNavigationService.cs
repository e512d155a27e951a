namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Navigates the main frame between the pages registered by key.
    /// </summary>
    public interface IFrameNavigationService
    {
    }
}
