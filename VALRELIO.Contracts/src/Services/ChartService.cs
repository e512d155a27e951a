namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Charts of results.
    /// </summary>
    public class ChartService : IChartService
    {
    }
}
