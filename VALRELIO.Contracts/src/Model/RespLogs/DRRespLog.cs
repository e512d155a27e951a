/*
 * A DR recognition log, which records the chosen item's id and response time, together with the
 * CsvHelper map that sets its CSV columns. Each log built with data is bound to DRRespLogManager's
 * CSV file.
 */
using VALRELIO.Contracts.Model.ScreenLogs;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using log4net;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class DRRespLog : RecognitionRespLog
    {
        public DRRespLog()
        {}

        public DRRespLog(string respDesc, int qNum, int respQItemId, long ms, TestResult testResult) : base(respDesc, qNum,
                  respQItemId, ms, testResult, DRRespLogManager.CSV_PATH)
        {

        }
    }

    /// <summary>
    /// Keeps the same column order as RecognitionRespLogMap, which is registered alongside it
    /// whenever a recognition log is written.
    /// </summary>
    public class DRRespLogMap : CsvHelper.Configuration.ClassMap<DRRespLog>
    {
        public DRRespLogMap()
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
