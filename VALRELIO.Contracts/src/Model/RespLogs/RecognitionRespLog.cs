/*
 * The abstract base for recognition logs. Each records the id of the chosen question item and the
 * response time. ScoreAResp compares RespQItemId with the WmtQ's item ids, and RespDesc decides
 * which items count as correct or allowed.
 */
using VALRELIO.Contracts.Model.ScreenLogs;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public abstract class RecognitionRespLog : RespLog
    {
        public long RespTime { get; set; }
        
        public int RespQItemId { get; set; }

        protected RecognitionRespLog()
        {}

        public RecognitionRespLog(string respDesc, int qNum, int respQItemId, long ms, TestResult testResult,
                                     string csvPath) : base(respDesc, qNum, testResult, csvPath)
        {
            RespTime = ms;
            RespQItemId = respQItemId;
        }
    }

    /// <summary>
    /// IRRespLogMap, DRRespLogMap and MCRespLogMap keep this map's column order, and all four are
    /// registered together.
    /// </summary>
    public class RecognitionRespLogMap : CsvHelper.Configuration.ClassMap<RecognitionRespLog>
    {
        public RecognitionRespLogMap()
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
