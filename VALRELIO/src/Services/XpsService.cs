using VALRELIO.Contracts.Services;

namespace VALRELIO.Services
{
    /// <summary>
    /// Export of reports as XPS.
    /// </summary>
    public class XpsService : IXpsService
    {
        public XpsService()
        {
        }
    }
}
