/*
 * Logs one FR question as shown. The full constructor fixes the screen name "FR" and the Shown
 * action, and passes the result, question number, prompt id and target id on to ScreenLog.
 */
namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// A question shown in FR.
    /// </summary>
    public class FRScreenLog : ScreenLog
    {
        public FRScreenLog()
        {
        }

        public FRScreenLog(WmtResult wmtResult, int qNum, int promptId, int targetId)
            : base("FR", ScreenActions.Shown, wmtResult, qNum, promptId, targetId)
        {
        }
    }
}
