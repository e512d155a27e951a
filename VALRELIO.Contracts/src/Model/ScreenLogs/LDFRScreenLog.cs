/*
 * Logs one LDFR question as shown. The full constructor fixes the screen name "LDFR" and the Shown
 * action, and passes the result, question number, prompt id and target id on to ScreenLog.
 */
namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// A question shown in LDFR.
    /// </summary>
    public class LDFRScreenLog : ScreenLog
    {
        public LDFRScreenLog()
        {
        }

        public LDFRScreenLog(WmtResult wmtResult, int qNum, int promptId, int targetId)
            : base("LDFR", ScreenActions.Shown, wmtResult, qNum, promptId, targetId)
        {
        }
    }
}
