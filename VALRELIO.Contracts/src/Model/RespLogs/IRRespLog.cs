/*
 * An IR recognition log, which records the chosen item's id and the response time in milliseconds,
 * together with its CSV map. It is bound to the IR file. It is the one log type whose WriteRecord
 * adds it to the result's list without calling UpdateEntity.
 */
using VALRELIO.Contracts.Model.ScreenLogs;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using log4net;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class IRRespLog : RecognitionRespLog
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public IRRespLog()
        {}

        public IRRespLog(string respDesc, int qNum, int respQItemId, long ms, TestResult testResult) : base(respDesc,
                  qNum, respQItemId, ms, testResult, IRRespLogManager.CSV_PATH)
        {

        }
    }

    public class IRRespLogMap : CsvHelper.Configuration.ClassMap<IRRespLog>
    {
        public IRRespLogMap()
        {
            Map(m => m.Id);
            Map(m => m.TestResultId);
            Map(m => m.RespDesc);
            Map(m => m.RespQItemId);
            Map(m => m.RespTime);
            Map(m => m.QNum);
            Map(m => m.LogDate).TypeConverter<ScreenLogDateConverter>();
            Map(m => m.Initials);
        }
    }
}
