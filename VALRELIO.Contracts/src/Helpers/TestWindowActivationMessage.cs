namespace VALRELIO.Contracts.Helpers
{
    /// <summary>
    /// Message sent when the test window is activated or deactivated.
    /// </summary>
    public class TestWindowActivationMessage
    {
        public TestWindowActivationMessage(ActivationStates state)
        {
            State = state;
        }

        public ActivationStates State { get; private set; }
    }
}
