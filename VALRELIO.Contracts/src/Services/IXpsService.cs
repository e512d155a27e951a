namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Export of reports as XPS.
    /// </summary>
    public interface IXpsService
    {
    }
}
