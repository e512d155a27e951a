using VALRELIO.Contracts.Services;

namespace VALRELIO.Services
{
    /// <summary>
    /// Services of the test window.
    /// </summary>
    public class TestService : ITestService
    {
        public TestService()
        {
        }
    }
}
