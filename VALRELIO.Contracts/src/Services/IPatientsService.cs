namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Services of the patients screens.
    /// </summary>
    public interface IPatientsService
    {
    }
}
