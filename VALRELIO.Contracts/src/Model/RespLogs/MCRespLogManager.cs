/*
 * Verifies MC logs. Exactly 20 rows per result are expected, scored through ScoreAResp, and the
 * total is compared with GetMCScoreCount, after CalculateScore runs if MCScoreRatio is null.
 */
using System.IO;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using log4net;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class MCRespLogManager : RecognitionRespLogManager<MCRespLog>
    {
        public static string CSV_PATH = Path.Combine(StringConstants.CsvRespFolder, "MC.csv");

        public MCRespLogManager() : base(20, CSV_PATH)
        {}

        protected override int? GetSubtestScoreCount(WmtResult rslt)
        {
            if (rslt.MCScoreRatio == null)
            {
                rslt.CalculateScore();
            }
            return rslt.GetMCScoreCount();
        }
    }
}
