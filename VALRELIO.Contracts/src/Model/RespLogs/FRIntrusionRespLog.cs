/*
 * An FR intrusion log, which is a recall log that also carries the intrusion text, together with
 * its CSV map. Every row it writes goes to the FR intrusion file with RespDesc fixed to "FR
 * Intrusion".
 */
using VALRELIO.Contracts.Model.ScreenLogs;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class FRIntrusionRespLog : IntrusionRespLog
    {
        public FRIntrusionRespLog()
        {}

        /// <summary>
        /// QNum is always passed as 0, so these rows are tied to no question.
        /// </summary>
        public FRIntrusionRespLog(string intrusion, string upOrDown, int newCount, TestResult testResult)
            : base("FR Intrusion", 0, upOrDown, newCount, intrusion, testResult,
                      FRIntrusionRespLogManager.CSV_PATH)
        {
        }
    }

    public class FRIntrusionRespLogMap : CsvHelper.Configuration.ClassMap<FRIntrusionRespLog>
    {
        public FRIntrusionRespLogMap()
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
