/*
 * Logs one PA question as shown. The full constructor fixes the screen name "PA" and the Shown
 * action, and passes the result, question number, prompt id and target id on to ScreenLog.
 */
namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// A question shown in PA.
    /// </summary>
    public class PAScreenLog : ScreenLog
    {
        public PAScreenLog()
        {
        }

        public PAScreenLog(WmtResult wmtResult, int qNum, int promptId, int targetId)
            : base("PA", ScreenActions.Shown, wmtResult, qNum, promptId, targetId)
        {
        }
    }
}
