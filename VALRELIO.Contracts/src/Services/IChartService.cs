namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Charts of results.
    /// </summary>
    public interface IChartService
    {
    }
}
