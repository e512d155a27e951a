namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A subtest score entered or imported as a number rather than scored from responses.
    /// </summary>
    public class OralSubtestScore
    {
        public int Id { get; set; }

        public WmtSubtestNames Subtest { get; set; }

        public decimal MaxScore { get; set; }

        public decimal? Score { get; set; }

        public virtual WmtResult WmtResult { get; set; }

        public OralSubtestScore()
        {
        }

        public OralSubtestScore(WmtSubtest subtest, decimal maxScore)
        {
            Subtest = subtest.Name;
            MaxScore = maxScore;
        }

        public override string ToString()
        {
            return Subtest + ": " + Score + "/" + MaxScore;
        }
    }
}
