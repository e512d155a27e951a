/*
 * Points the shared verification at the DR file with 40 expected rows, and supplies the DR count
 * stored on the result for the final comparison.
 */
using System.IO;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using log4net;

namespace VALRELIO.Contracts.Model.RespLogs
{
    /// <summary>
    /// Expects 40 DR responses, a prompt and a target per question.
    /// </summary>
    public class DRRespLogManager : RespLogManager<DRRespLog>
    {
        public static string CSV_PATH = Path.Combine(StringConstants.CsvRespFolder, "DR.csv");

        public DRRespLogManager() : base(40, CSV_PATH)
        {}

        protected override int? GetSubtestScoreCount(WmtResult rslt)
        {
            // CalculateScore runs only when DRScoreRatio is still null; the count is read
            // afterwards either way.
            if (rslt.DRScoreRatio == null)
            {
                rslt.CalculateScore();
            }
            return rslt.GetDRScoreCount();
        }
    }
}
