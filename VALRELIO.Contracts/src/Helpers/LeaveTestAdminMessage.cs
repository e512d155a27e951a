/*
 * Immutable message that carries a WmtResult, which is set once in the constructor.
 */
using VALRELIO.Contracts.Model;

namespace VALRELIO.Contracts.Helpers
{
    public class LeaveTestAdminMessage
    {
        public LeaveTestAdminMessage(WmtResult wmtResult)
        {
            WmtResult = wmtResult;
        }

        public WmtResult WmtResult { get; private set; }
    }
}
