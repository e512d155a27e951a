namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// The parts of the word memory test, in the order they are given, and the oral subtest
    /// scores of an imported result.
    /// </summary>
    public enum WmtSubtestNames
    {
        NotStarted,
        ListPresentation,
        IR,
        IRDR,
        IRDR_DR,
        IRDR_CNS,
        DR,
        MC,
        PA,
        PG,
        FR,
        Intrusions,
        Faces,
        LDFR,
        FRLD
    }
}
