using VALRELIO.Contracts.Services;

namespace VALRELIO.Services
{
    /// <summary>
    /// Services of the patients screens.
    /// </summary>
    public class PatientsService : IPatientsService
    {
        public PatientsService()
        {
        }
    }
}
