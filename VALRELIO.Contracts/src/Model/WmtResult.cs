using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// The result of one word memory test: its responses, oral scores and intrusions, how far it
    /// has come, and the score ratio of each subtest.
    /// </summary>
    public class WmtResult : TestResult
    {
        #region Constants

        /// <summary>
        /// IR, DR, FR and LDFR have a prompt and a target answer for each of the 20 questions;
        /// MC and PA one answer each.
        /// </summary>
        private const int PAIRED_MAX = 40;
        private const int SINGLE_MAX = 20;

        #endregion

        #region Properties

        public virtual Language Language { get; set; }

        public bool IsOral { get; set; }

        public bool IsIRCompleted { get; set; }

        public bool IsDRCompleted { get; set; }

        public bool IsMCCompleted { get; set; }

        public bool IsPACompleted { get; set; }

        public bool IsFRCompleted { get; set; }

        public bool IsLDFRCompleted { get; set; }

        /// <summary>
        /// Gets or sets whether the examiner aborted the test administration
        /// </summary>
        public bool IsAbortTestAdmin { get; set; }

        public WmtSubtestNames NextSubtest { get; set; }

        public decimal? IRScoreRatio { get; set; }

        public decimal? DRScoreRatio { get; set; }

        public decimal? MCScoreRatio { get; set; }

        public decimal? PAScoreRatio { get; set; }

        public decimal? FRScoreRatio { get; set; }

        public decimal? LDFRScoreRatio { get; set; }

        public double? IRAvgRT { get; set; }

        public double? DRAvgRT { get; set; }

        public double? MCAvgRT { get; set; }

        public virtual ObservableCollection<WmtResponse> Responses { get; set; }

        public virtual ObservableCollection<OralSubtestScore> OralSubtestScores { get; set; }

        public virtual ObservableCollection<WmtFRIntrusion> FRIntrusions { get; set; }

        public virtual ObservableCollection<WmtLDFRIntrusion> LDFRIntrusions { get; set; }

        #endregion

        #region Constructors

        public WmtResult()
        {
            NextSubtest = WmtSubtestNames.NotStarted;
            Responses = new ObservableCollection<WmtResponse>();
            OralSubtestScores = new ObservableCollection<OralSubtestScore>();
            FRIntrusions = new ObservableCollection<WmtFRIntrusion>();
            LDFRIntrusions = new ObservableCollection<WmtLDFRIntrusion>();
        }

        public WmtResult(Patient patient, Language language) : this()
        {
            Patient = patient;
            Language = language;
            TestDate = DateTime.Now;
        }

        #endregion

        #region Scoring

        /// <summary>
        /// Sets the score ratio of each subtest that has answers: correct answers over the most
        /// there can be. A subtest without answers keeps a null ratio.
        /// </summary>
        public void CalculateScore()
        {
            IRScoreRatio = Ratio(GetIRScoreCount(), PAIRED_MAX);
            DRScoreRatio = Ratio(GetDRScoreCount(), PAIRED_MAX);
            MCScoreRatio = Ratio(GetMCScoreCount(), SINGLE_MAX);
            PAScoreRatio = Ratio(GetPAScoreCount(), SINGLE_MAX);
            FRScoreRatio = Ratio(GetFRScoreCount(), PAIRED_MAX);
            LDFRScoreRatio = Ratio(GetLDFRScoreCount(), PAIRED_MAX);
        }

        /// <summary>
        /// Prompts and targets recognised in IR; null without IR answers
        /// </summary>
        public int? GetIRScoreCount()
        {
            return RecognitionCount(r => r.IRPrompt, r => r.IRTarget);
        }

        /// <summary>
        /// Prompts and targets recognised in DR; null without DR answers
        /// </summary>
        public int? GetDRScoreCount()
        {
            return RecognitionCount(r => r.DRPrompt, r => r.DRTarget);
        }

        /// <summary>
        /// Targets chosen in multiple choice; null without MC answers
        /// </summary>
        public int? GetMCScoreCount()
        {
            if (!Responses.Any(r => r.MC != null))
                return null;
            return Responses.Count(r => r.MC != null && r.MC == r.WmtQ.Target);
        }

        /// <summary>
        /// Paired associates answered correctly: marked correct, or answered with the target word
        /// (which the PA screen stores for a correct answer); null without PA answers
        /// </summary>
        public int? GetPAScoreCount()
        {
            if (!Responses.Any(r => r.PA != null || r.PACorrect != null))
                return null;
            return Responses.Count(r => r.PACorrect == true || r.PA == r.WmtQ.Target.Item);
        }

        /// <summary>
        /// Prompts and targets recalled at least once in FR; null without FR answers
        /// </summary>
        public int? GetFRScoreCount()
        {
            return RecallCount(r => r.FRPrompt, r => r.FRTarget);
        }

        /// <summary>
        /// Prompts and targets recalled at least once in LDFR; null without LDFR answers
        /// </summary>
        public int? GetLDFRScoreCount()
        {
            return RecallCount(r => r.LDFRPrompt, r => r.LDFRTarget);
        }

        /// <summary>
        /// Prompts and targets chosen right in a recognition subtest; null without its answers
        /// </summary>
        private int? RecognitionCount(Func<WmtResponse, WmtQItem> prompt, Func<WmtResponse, WmtQItem> target)
        {
            if (!Responses.Any(r => prompt(r) != null || target(r) != null))
                return null;
            return Responses.Count(r => prompt(r) != null && prompt(r) == r.WmtQ.Prompt) +
                   Responses.Count(r => target(r) != null && target(r) == r.WmtQ.Target);
        }

        /// <summary>
        /// Prompts and targets recalled at least once in a recall subtest; null without its answers
        /// </summary>
        private int? RecallCount(Func<WmtResponse, int?> prompt, Func<WmtResponse, int?> target)
        {
            if (!Responses.Any(r => prompt(r) != null || target(r) != null))
                return null;
            return Responses.Count(r => prompt(r) > 0) + Responses.Count(r => target(r) > 0);
        }

        private static decimal? Ratio(int? count, int max)
        {
            return count.HasValue ? (decimal)count.Value / max : (decimal?)null;
        }

        #endregion

        public override string ToString()
        {
            return "WmtResult " + Id + " " + Patient + " " + Language + " next: " + NextSubtest;
        }
    }
}
