/*
 * Verifies IR logs. Exactly 40 rows per result are expected, and each is scored against its
 * question's prompt or target. The total is compared with GetIRScoreCount, after CalculateScore
 * runs if IRScoreRatio is null.
 */
using System.IO;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using log4net;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class IRRespLogManager : RecognitionRespLogManager<IRRespLog>
    {
        public static string CSV_PATH = Path.Combine(StringConstants.CsvRespFolder, "IR.csv");

        public IRRespLogManager() : base(40, CSV_PATH)
        {}

        protected override int? GetSubtestScoreCount(WmtResult rslt)
        {
            if (rslt.IRScoreRatio == null)
            {
                rslt.CalculateScore();
            }
            return rslt.GetIRScoreCount();
        }
    }
}
