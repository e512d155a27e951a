/*
 * Verifies FR recall logs against the FR count stored on the result. FR rows are trimmed to the
 * last row per question and are exempt from the base class's row-count check.
 */
using VALRELIO.Contracts.Services;
using System.IO;
using log4net;
using VALRELIO.Contracts.Resources;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class FRRespLogManager : RespLogManager<FRRespLog>
    {
        public static string CSV_PATH = Path.Combine(StringConstants.CsvRespFolder, "FR.csv");

        public FRRespLogManager() : base(40, CSV_PATH)
        {}

        protected override int? GetSubtestScoreCount(WmtResult rslt)
        {
            if (rslt.FRScoreRatio == null)
            {
                rslt.CalculateScore();
            }
            return rslt.GetFRScoreCount();
        }
    }
}
