/*
 * A PA response log, which keeps the answer as text, together with its CSV map. RespDesc is always
 * "PA". ScoreAResp gives a point only when Response equals "Correct" exactly, using a
 * case-sensitive current-culture comparison.
 */
using VALRELIO.Contracts.Model.ScreenLogs;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class PARespLog : RespLog
    {
        public string Response { get; set; }

        public PARespLog()
        {}

        public PARespLog(int qNum, string resp, TestResult testResult) : base("PA", qNum, testResult,
                  PARespLogManager.CSV_PATH)
        {
            Response = resp;
        }
    }

    public class PARespLogMap : CsvHelper.Configuration.ClassMap<PARespLog>
    {
        public PARespLogMap()
        {
            Map(m => m.Id);
            Map(m => m.TestResultId);
            Map(m => m.RespDesc);
            Map(m => m.Response);
            Map(m => m.QNum);
            Map(m => m.LogDate).TypeConverter<ScreenLogDateConverter>();
            Map(m => m.Initials);
        }
    }
}
