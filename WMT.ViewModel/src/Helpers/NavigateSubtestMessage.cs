namespace WMT.Helpers
{
    /// <summary>
    /// Message sent by a test screen when the test moves on to its next subtest.
    /// </summary>
    public class NavigateSubtestMessage
    {
        public NavigateSubtestMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }
}
