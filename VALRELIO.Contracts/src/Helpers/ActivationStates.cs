namespace VALRELIO.Contracts.Helpers
{
    /// <summary>
    /// Whether the test window was activated or deactivated.
    /// </summary>
    public enum ActivationStates
    {
        ACTIVATED,
        DEACTIVATED
    }
}
