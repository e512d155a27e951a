/*
 * An MC recognition log and its CSV map. ScoreAResp scores it by its RespDesc: under "MC",
 * choosing the target scores a point, and choosing an id that matches none of the question's seven
 * other items adds an error message.
 */
using VALRELIO.Contracts.Model.ScreenLogs;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using log4net;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class MCRespLog : RecognitionRespLog
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public MCRespLog()
        {}

        public MCRespLog(string respDesc, int qNum, int respQItemId, long ms, TestResult testResult) : base(respDesc,
                  qNum, respQItemId, ms, testResult, MCRespLogManager.CSV_PATH)
        {

        }
    }

    public class MCRespLogMap : CsvHelper.Configuration.ClassMap<MCRespLog>
    {
        public MCRespLogMap()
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
