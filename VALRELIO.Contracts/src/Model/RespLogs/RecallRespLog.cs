/*
 * The base for recall logs, holding UpOrDown and NewCount on top of the base fields. ScoreAResp
 * gives any recall or intrusion log one point when NewCount is above 0, whatever UpOrDown holds.
 */
using VALRELIO.Contracts.Model.ScreenLogs;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class RecallRespLog : RespLog
    {
        public string UpOrDown { get; set; }
        
        public int NewCount { get; set; }

        protected RecallRespLog()
        {}
        
        public RecallRespLog(string respDesc, int qNum, string upOrDown, int newCount, TestResult testResult, string csvPath) : base(respDesc, qNum,
                  testResult, csvPath)
        {
            UpOrDown = upOrDown;
            NewCount = newCount;
        }
    }

    /// <summary>
    /// Its column order matches FRRespLogMap and LDFRRespLogMap, which ConfigureCsvWriter registers
    /// together with it.
    /// </summary>
    public class RecallRespLogMap : CsvHelper.Configuration.ClassMap<RecallRespLog>
    {
        public RecallRespLogMap()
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
