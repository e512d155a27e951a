namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A subtest that an oral score belongs to.
    /// </summary>
    public class WmtSubtest
    {
        public WmtSubtest(WmtSubtestNames name)
        {
            Name = name;
        }

        public WmtSubtestNames Name { get; private set; }
    }
}
