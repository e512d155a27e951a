/*
 * Points the manager at the FR intrusion file with an expected count of 0. No score is stored for
 * intrusions, so GetSubtestScoreCount returns null.
 */
using System.IO;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class FRIntrusionRespLogManager : RespLogManager<FRIntrusionRespLog>
    {
        public static string CSV_PATH = Path.Combine(StringConstants.CsvRespFolder, "FRIntrusions.csv");

        public FRIntrusionRespLogManager() : base(0, CSV_PATH)
        {}

        protected override int? GetSubtestScoreCount(WmtResult rslt)
        {
            return null;
        }

    }

}
