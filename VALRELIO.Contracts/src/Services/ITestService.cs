namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Services of the test window.
    /// </summary>
    public interface ITestService
    {
    }
}
