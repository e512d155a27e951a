/*
 * An LDFR recall log and its CSV map. It adds nothing to RecallRespLog except binding each log to
 * the LDFR file. Its map keeps RecallRespLogMap's column order, and both maps are registered
 * together.
 */
using VALRELIO.Contracts.Model.ScreenLogs;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class LDFRRespLog : RecallRespLog
    {
        public LDFRRespLog()
        {}

        public LDFRRespLog(string respDesc, int qNum, string upOrDown, int newCount, TestResult testResult)
            : base(respDesc, qNum, upOrDown, newCount, testResult, LDFRRespLogManager.CSV_PATH)
        {
        }
    }

    public class LDFRRespLogMap : CsvHelper.Configuration.ClassMap<LDFRRespLog>
    {
        public LDFRRespLogMap()
        {
            Map(m => m.Id);
            Map(m => m.TestResultId);
            Map(m => m.RespDesc);
            Map(m => m.UpOrDown);
            Map(m => m.NewCount);
            Map(m => m.QNum);
            Map(m => m.LogDate).TypeConverter<ScreenLogDateConverter>();
            Map(m => m.Initials);
        }
    }
}
