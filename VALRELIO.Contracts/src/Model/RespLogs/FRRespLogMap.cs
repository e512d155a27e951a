/*
 * Sets the CSV column layout for FR recall logs. Its column order matches RecallRespLogMap, which
 * is registered alongside it when FR rows are written.
 */
using VALRELIO.Contracts.Model.ScreenLogs;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public class FRRespLogMap : CsvHelper.Configuration.ClassMap<FRRespLog>
    {
        public FRRespLogMap()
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
