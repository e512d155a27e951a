using VALRELIO.Contracts.Services;

namespace VALRELIO.Services
{
    /// <summary>
    /// Services of the main window.
    /// </summary>
    public class ValrelioService : IValrelioService
    {
        public ValrelioService()
        {
        }
    }
}
