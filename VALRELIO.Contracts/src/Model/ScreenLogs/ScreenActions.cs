namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// What happened on a screen when it was logged.
    /// </summary>
    public enum ScreenActions
    {
        PageLoad,
        Loaded,
        Start,
        New,
        Shown,
        SCREEN_ACTION_SUBMIT_EN,
        /// <summary>The start of a screen, written as Start by the screens</summary>
        SCREEN_ACTION_START = Start
    }
}
