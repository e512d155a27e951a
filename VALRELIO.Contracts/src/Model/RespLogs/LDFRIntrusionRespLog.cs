/*
 * An LDFR intrusion log and its CSV map. It mirrors the FR intrusion log but writes to the LDFR
 * intrusion file, with RespDesc fixed to "LDFR Intrusion".
 */
using VALRELIO.Contracts.Model.ScreenLogs;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class LDFRIntrusionRespLog : IntrusionRespLog
    {
        public LDFRIntrusionRespLog()
        {}

        /// <summary>
        /// QNum is passed as 0, so these rows carry no question number.
        /// </summary>
        public LDFRIntrusionRespLog(string intrusion, string upOrDown, int newCount, TestResult testResult)
            : base("LDFR Intrusion", 0, upOrDown, newCount, intrusion, testResult, LDFRIntrusionRespLogManager.CSV_PATH)
        {
        }
    }

    public class LDFRIntrusionRespLogMap : CsvHelper.Configuration.ClassMap<LDFRIntrusionRespLog>
    {
        public LDFRIntrusionRespLogMap()
        {
            Map(m => m.Id);
            Map(m => m.TestResultId);
            Map(m => m.RespDesc);
            Map(m => m.Intrusion);
            Map(m => m.QNum);
            Map(m => m.LogDate).TypeConverter<ScreenLogDateConverter>();
            Map(m => m.Initials);
        }
    }
}
