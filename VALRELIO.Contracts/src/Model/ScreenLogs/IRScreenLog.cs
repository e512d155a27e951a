namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// A pair shown in IR recognition.
    /// </summary>
    public class IRScreenLog : RecognitionScreenLog
    {
        public IRScreenLog()
        {
        }

        public IRScreenLog(WmtResult wmtResult, int qNum, bool isPrompt, int leftItemId, int rightItemId)
            : base("IR", wmtResult, qNum, isPrompt, leftItemId, rightItemId)
        {
        }
    }
}
