/*
 * Verifies PA logs. They are first trimmed to the last row per question, and then exactly 20 must
 * remain before scoring. The sum is compared with GetPAScoreCount.
 */
using System.IO;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using log4net;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class PARespLogManager : RespLogManager<PARespLog>
    {
        public static string CSV_PATH = Path.Combine(StringConstants.CsvRespFolder, "PA.csv");

        public PARespLogManager() : base(20, CSV_PATH)
        {}

        protected override int? GetSubtestScoreCount(WmtResult rslt)
        {
            if (rslt.PAScoreRatio == null)
            {
                rslt.CalculateScore();
            }
            return rslt.GetPAScoreCount();
        }

    }
}
