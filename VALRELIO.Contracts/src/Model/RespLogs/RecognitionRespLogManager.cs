/*
 * Narrows RespLogManager to recognition log types. It adds nothing beyond passing the expected
 * count and CSV path to the base constructor.
 */
using VALRELIO.Contracts.Services;
using log4net;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public abstract class RecognitionRespLogManager<T> : RespLogManager<T> where T : RecognitionRespLog
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public RecognitionRespLogManager(int numResps, string csvPath) : base(numResps, csvPath)
        {}
    }
}
