namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// The answers of one result to one question, one property per subtest. The view models copy
    /// them by property name.
    /// </summary>
    public class WmtResponse
    {
        public int Id { get; set; }

        public virtual WmtQ WmtQ { get; set; }

        public virtual WmtResult WmtResult { get; set; }

        public virtual WmtQItem IRPrompt { get; set; }

        public long? IRPromptRT { get; set; }

        public virtual WmtQItem IRTarget { get; set; }

        public long? IRTargetRT { get; set; }

        public virtual WmtQItem DRPrompt { get; set; }

        public long? DRPromptRT { get; set; }

        public virtual WmtQItem DRTarget { get; set; }

        public long? DRTargetRT { get; set; }

        public virtual WmtQItem MC { get; set; }

        public long? MCRT { get; set; }

        /// <summary>Gets or sets the paired associate answer as spoken</summary>
        public string PA { get; set; }

        public bool? PACorrect { get; set; }

        /// <summary>Gets or sets how often the prompt was recalled in free recall</summary>
        public int? FRPrompt { get; set; }

        public int? FRTarget { get; set; }

        public int? LDFRPrompt { get; set; }

        public int? LDFRTarget { get; set; }

        public WmtResponse()
        {
        }

        public WmtResponse(WmtQ q)
        {
            WmtQ = q;
        }

        public override string ToString()
        {
            return "Response " + Id + " " + WmtQ;
        }
    }
}
