using System.Collections.Generic;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// One of the 20 questions of the word memory test: a prompt and target pair with the foils
    /// of each recognition subtest and the extra multiple-choice words.
    /// </summary>
    public class WmtQ
    {
        public int Id { get; set; }

        public int QNum { get; set; }

        public int PromptId { get; set; }

        public virtual WmtQItem Prompt { get; set; }

        public int TargetId { get; set; }

        public virtual WmtQItem Target { get; set; }

        /// <summary>Gets or sets the IR prompt foil</summary>
        public virtual WmtQItem Foil { get; set; }

        /// <summary>Gets or sets the IR target foil</summary>
        public virtual WmtQItem TFoil { get; set; }

        /// <summary>Gets or sets the DR prompt foil</summary>
        public virtual WmtQItem DFoil { get; set; }

        /// <summary>Gets or sets the DR target foil</summary>
        public virtual WmtQItem DTFoil { get; set; }

        public virtual WmtQItem Bizarre { get; set; }

        public virtual WmtQItem Extra1 { get; set; }

        public virtual WmtQItem Extra2 { get; set; }

        /// <summary>
        /// Gets or sets whether the prompt is shown on the left in its recognition pair
        /// </summary>
        public bool IsPromptLeft { get; set; }

        /// <summary>
        /// Gets or sets whether the target is shown on the left in its recognition pair
        /// </summary>
        public bool IsTargetLeft { get; set; }

        /// <summary>
        /// Returns the eight items that multiple choice offers for the prompt: the target and the
        /// seven words that MC scoring takes as wrong answers
        /// </summary>
        public IEnumerable<WmtQItem> GetWmtQItems()
        {
            return new[] { Target, Foil, TFoil, DFoil, DTFoil, Bizarre, Extra1, Extra2 };
        }

        public override string ToString()
        {
            return "Q" + QNum;
        }
    }
}
