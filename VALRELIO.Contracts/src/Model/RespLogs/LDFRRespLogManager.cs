/*
 * Verifies LDFR recall logs against the LDFR count stored on the result, running CalculateScore
 * first when LDFRScoreRatio is null. The rows are trimmed and skip the row-count check.
 */
using VALRELIO.Contracts.Services;
using System.IO;
using VALRELIO.Contracts.Resources;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class LDFRRespLogManager : RespLogManager<LDFRRespLog>
    {
        public static string CSV_PATH = Path.Combine(StringConstants.CsvRespFolder, "LDFR.csv");

        public LDFRRespLogManager() : base(40, CSV_PATH)
        {}

        protected override int? GetSubtestScoreCount(WmtResult rslt)
        {
            if (rslt.LDFRScoreRatio == null)
            {
                rslt.CalculateScore();
            }
            return rslt.GetLDFRScoreCount();
        }
    }
}
