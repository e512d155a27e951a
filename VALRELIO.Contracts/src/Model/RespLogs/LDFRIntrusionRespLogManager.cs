/*
 * Points the manager at the LDFR intrusion file with an expected count of 0. No stored score
 * exists, so GetSubtestScoreCount returns null.
 */
using System.IO;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class LDFRIntrusionRespLogManager : RespLogManager<LDFRIntrusionRespLog>
    {
        public static string CSV_PATH = Path.Combine(StringConstants.CsvRespFolder, "LDFRIntrusions.csv");

        public LDFRIntrusionRespLogManager() : base(0, CSV_PATH)
        {}

        protected override int? GetSubtestScoreCount(WmtResult rslt)
        {
            return null;
        }

    }

}
