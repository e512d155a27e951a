namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// A pair shown in DR recognition.
    /// </summary>
    public class DRScreenLog : RecognitionScreenLog
    {
        public DRScreenLog()
        {
        }

        public DRScreenLog(WmtResult wmtResult, int qNum, bool isPrompt, int leftItemId, int rightItemId)
            : base("DR", wmtResult, qNum, isPrompt, leftItemId, rightItemId)
        {
        }
    }
}
