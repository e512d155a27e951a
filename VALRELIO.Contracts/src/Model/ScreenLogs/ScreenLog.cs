using System;
using System.IO;
using CommonServiceLocator;
using CsvHelper;
using CsvHelper.Configuration;
using log4net;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;

namespace VALRELIO.Contracts.Model.ScreenLogs
{
    /// <summary>
    /// One thing shown or done on a test screen. Written like the response logs: to the database
    /// and as a row of the CSV file of its screen log type.
    /// </summary>
    public class ScreenLog : ITestLog
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Properties

        public int Id { get; set; }

        public int TestResultId { get; set; }

        public string ScreenName { get; set; }

        public ScreenActions ScreenAction { get; set; }

        public int QNum { get; set; }

        public int? PromptId { get; set; }

        public int? TargetId { get; set; }

        public DateTime EntryDateTime { get; set; }

        #endregion

        #region Constructors

        public ScreenLog()
        {
            EntryDateTime = DateTime.Now;
        }

        public ScreenLog(string screenName, ScreenActions action, TestResult testResult, int qNum) : this()
        {
            ScreenName = screenName;
            ScreenAction = action;
            TestResultId = testResult.Id;
            QNum = qNum;
        }

        protected ScreenLog(string screenName, ScreenActions action, TestResult testResult, int qNum, int? promptId, int? targetId)
            : this(screenName, action, testResult, qNum)
        {
            PromptId = promptId;
            TargetId = targetId;
        }

        #endregion

        #region Writing

        /// <summary>
        /// Gets the CSV file of a screen log type
        /// </summary>
        public static string CsvPath(Type logType)
        {
            return Path.Combine(StringConstants.CsvScreenFolder, logType.Name + ".csv");
        }

        /// <summary>
        /// Creates the CSV file of the type if missing and writes its header into it while empty.
        /// </summary>
        public static void WriteHeader<T>() where T : ScreenLog, new()
        {
            WriteHeader(typeof(T));
        }

        private static void WriteHeader(Type logType)
        {
            try
            {
                var path = CsvPath(logType);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                if (File.Exists(path) && new FileInfo(path).Length > 0)
                    return;
                using (var sw = new StreamWriter(path, true))
                using (var csv = new CsvWriter(sw))
                {
                    csv.Configuration.RegisterClassMap(MapOf(logType));
                    csv.WriteHeader(logType);
                    csv.NextRecord();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
            }
        }

        public static void WriteLog(string screenName, ScreenActions action, TestResult testResult)
        {
            WriteLog(screenName, action, testResult, 0);
        }

        public static void WriteLog(string screenName, ScreenActions action, TestResult testResult, int qNum)
        {
            WriteLog(new ScreenLog(screenName, action, testResult, qNum));
        }

        public static void WriteLog(ScreenLog log)
        {
            log.WriteRecord();
        }

        /// <summary>
        /// Adds the log to the database and appends it to its CSV file, headed first if the file
        /// is new. Returns false if either fails; both are always attempted.
        /// </summary>
        public bool WriteRecord()
        {
            Log.Debug("START " + ScreenName + " " + ScreenAction);
            bool written = ServiceLocator.Current.GetInstance<IWmtService>().AddScreenLog(this) != null;
            WriteHeader(GetType());
            try
            {
                using (var sw = new StreamWriter(CsvPath(GetType()), true))
                using (var csv = new CsvWriter(sw))
                {
                    csv.Configuration.RegisterClassMap(MapOf(GetType()));
                    csv.WriteRecord((object)this);
                    csv.NextRecord();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
                written = false;
            }
            return written;
        }

        /// <summary>
        /// The automatic map of a log type with the entry time written by ScreenLogDateConverter
        /// </summary>
        private static ClassMap MapOf(Type logType)
        {
            var map = (ClassMap)Activator.CreateInstance(typeof(DefaultClassMap<>).MakeGenericType(logType));
            map.AutoMap();
            foreach (var memberMap in map.MemberMaps)
            {
                if (memberMap.Data.Member.Name == "EntryDateTime")
                    memberMap.TypeConverter<ScreenLogDateConverter>();
            }
            return map;
        }

        #endregion

        public override string ToString()
        {
            return GetType().Name + " " + ScreenName + " " + ScreenAction + " Q" + QNum;
        }
    }
}
