namespace VALRELIO.Contracts.Model.RespLogs
{
    /// <summary>
    /// Free recall response, logged to FR.csv.
    /// </summary>
    public class FRRespLog : RecallRespLog
    {
        public FRRespLog()
        {}

        /// <summary>
        /// The CSV path comes from the FR manager, so every FR log goes to that one file.
        /// </summary>
        public FRRespLog(string respDesc, int qNum, string upOrDown, int newCount, TestResult testResult)
            : base(respDesc, qNum, upOrDown, newCount, testResult, FRRespLogManager.CSV_PATH)
        {
        }
    }
}
