namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// A recognition pair shown: the prompt's or the target's, with the item on each side.
    /// </summary>
    public abstract class RecognitionScreenLog : ScreenLog
    {
        public bool IsPrompt { get; set; }

        public int LeftItemId { get; set; }

        public int RightItemId { get; set; }

        protected RecognitionScreenLog()
        {
        }

        protected RecognitionScreenLog(string screenName, WmtResult wmtResult, int qNum, bool isPrompt, int leftItemId, int rightItemId)
            : base(screenName, ScreenActions.Shown, wmtResult, qNum)
        {
            IsPrompt = isPrompt;
            LeftItemId = leftItemId;
            RightItemId = rightItemId;
        }
    }
}
