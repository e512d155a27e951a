/*
 * The base for intrusion logs: a recall log that adds the intrusion text. Because it derives from
 * RecallRespLog, ScoreAResp treats it as a recall log, so one whose NewCount is above 0 scores a
 * point. Its map leaves UpOrDown and NewCount out of the CSV.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VALRELIO.Contracts.Model.ScreenLogs;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class IntrusionRespLog : RecallRespLog
    {
        public string Intrusion { get; set; }

        protected IntrusionRespLog()
        {}

        /// <summary>
        /// The intrusion text is the only field this level adds; everything else is passed to
        /// RecallRespLog.
        /// </summary>
        public IntrusionRespLog(string respDesc, int qNum, string upOrDown, int newCount, string intrusion, TestResult testResult,
                                   string csvPath)
            : base(respDesc, qNum, upOrDown, newCount, testResult, csvPath)
        {
            Intrusion = intrusion;
        }
    }

    public class IntrusionRespLogMap : CsvHelper.Configuration.ClassMap<IntrusionRespLog>
    {
        public IntrusionRespLogMap()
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
