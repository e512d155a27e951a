/*
 * Checks a result's stored subtest score against the rows in its response CSV. A subclass supplies
 * the expected row count, the file path and, through GetSubtestScoreCount, the count stored on the
 * result. VerifySubtestScoreFromRespLogs reads the file and keeps this result's rows, trimming
 * repeats for PA, FR and LDFR. It then scores each row against its question with ScoreAResp and
 * compares the total. Problems collect in one message builder whose text is returned.
 * WriteLogHeader prepares the file and writes a header when the file is empty.
 */
using CsvHelper;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace VALRELIO.Contracts.Model.RespLogs
{
    public abstract class RespLogManager<T> where T : RespLog
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Collects error text from verification and scoring. It is created once in the constructor
        /// and appended to by every call on this instance. Whether it is empty decides whether
        /// verification returns an empty string.
        /// </summary>
        protected StringBuilder _errorMsgsBuilder;

        /// <summary>
        /// Returns the subtest count stored on the result, or null when there is none to compare.
        /// Null is recorded as an error.
        /// </summary>
        protected abstract int? GetSubtestScoreCount(WmtResult rslt);

        /// <summary>
        /// The required row count for one result, checked for every type except FR and LDFR.
        /// </summary>
        private int _numResps;

        protected String CsvPath { get; set; }

        /// <summary>
        /// Makes sure the folder and file exist, then writes a header row from RL's registered map
        /// only when the file has length 0. Calling it on a file that already has rows adds
        /// nothing. Errors are logged and not thrown.
        /// </summary>
        public void WriteLogHeader<RL>() where RL : RespLog, new()
        {
            try
            {
                // This instance only chooses which class maps ConfigureCsvWriter registers.
                RL respLog = new RL();

                FileInfo csvFileInfo = new FileInfo(CsvPath);
                // This has no effect when the folder already exists.
                csvFileInfo.Directory.Create();

                if (!File.Exists(CsvPath))
                {
                    var file = File.Create(CsvPath);
                    file.Close();
                }
                // Length is first read after the file is known to exist; an empty file means no
                // header has been written yet.
                if (csvFileInfo.Length == 0)
                {
                    using (StreamWriter sw = new StreamWriter(CsvPath, true))
                    {
                        using (var csvHelper = new CsvWriter(sw))
                        {
                            RespLog.ConfigureCsvWriter(respLog, csvHelper);

                            // The header's columns come from the map registered for RL, in that
                            // map's order.
                            csvHelper.WriteHeader<RL>();
                            csvHelper.NextRecord();
                            sw.Flush();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error", ex);
            }
        }

        /// <summary>
        /// Returns an empty string when the logs agree with the stored count. Otherwise it returns
        /// the gathered messages, or the exception text if reading or scoring throws. Example: if
        /// 38 of 40 DR rows match their prompt or target and GetDRScoreCount returns 37, the text
        /// holds "dbRaw = 37, raw = 38".
        /// </summary>
        public string VerifySubtestScoreFromRespLogs(List<WmtQ> wmtQs, WmtResult rslt)
        {
            try
            {
                int numQs = 20;
                decimal decScore;
                int rawScore = 0;

                // This only records an error; processing continues with the list as passed.
                if (wmtQs == null || wmtQs.Count != numQs)
                {
                    _errorMsgsBuilder.AppendLine("Error - dbQ's count != 20");
                }

                // A missing file throws here, and the catch below returns that exception's
                // message.
                using (var sr = new StreamReader(CsvPath))
                {
                    using (var csvHelper = new CsvReader(sr))
                    {
                        // The rows hold no TestResult columns: only the log's own fields are read.
                        csvHelper.Configuration.IgnoreReferences = true;
                        // The element type decides which trimming and row-count rules apply.
                        var rlType = typeof (T);
                        // The file holds the rows of every result: only this result's rows are
                        // read. They are sorted by QNum so the trimming keeps file order within
                        // each question.
                        List<T> respLogs = csvHelper.GetRecords<T>().Where(rl => rl.TestResultId == rslt.Id)
                            .OrderBy(rl => rl.QNum).ToList();

                        // PA, FR and LDFR keep only the last row for each pair of question and
                        // description.
                        if (rlType == typeof (PARespLog) || rlType == typeof (FRRespLog) ||
                            rlType == typeof (LDFRRespLog))
                            respLogs = TrimRespLogs(respLogs);

                        // When the count is wrong, no row is scored and rawScore stays 0, so the
                        // comparison below also reports a mismatch unless the stored count is 0.
                        if (rlType != typeof (FRRespLog) && rlType != typeof (LDFRRespLog) &&
                            respLogs.Count != _numResps)
                        {
                            _errorMsgsBuilder.AppendLine("Error - RespLogs' count != " + _numResps);
                        }
                        else
                        {
                            foreach (T logBase in respLogs)
                            {
                                int qNum = logBase.QNum;
                                // Each row is matched to its question by QNum; a row whose QNum
                                // matches no question adds nothing.
                                var dbQ = wmtQs.Where(q => q.QNum == qNum).FirstOrDefault();

                                if (dbQ == null)
                                    continue;
                                rawScore += ScoreAResp(dbQ, logBase);
                            }
                        }
                    }
                }

                decScore = rawScore/_numResps;

                // This runs after the file is read, and subclasses may call CalculateScore on the
                // result here.
                int? dbRawValue = GetSubtestScoreCount(rslt);
                if (dbRawValue == null)
                {
                    _errorMsgsBuilder.AppendLine("Error - GetSubtestScoreCount returned null");
                }
                else
                {
                    if (dbRawValue == rawScore)
                    {
                        Log.Info("Verified " + typeof (T).Name + "s are scored correctly using resp logs");
                    }
                    else
                    {
                        _errorMsgsBuilder.Append("Error - dbRaw != raw.  dbRaw = " + dbRawValue.Value + ", raw = " + rawScore);
                        // For oral results a mismatch gets an extra note but is still returned as
                        // an error.
                        if (rslt.IsOral)
                        {
                            _errorMsgsBuilder.Append(
                                ".  However this may not be an error since this is an Oral Test Result" +
                                " so dbRaw can't be calculated if there's no responses for this subtest.");
                        }
                        _errorMsgsBuilder.AppendLine();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with any messages gathered so far; only the exception
                // text is returned.
                Log.Error("Error", ex);
                if (_errorMsgsBuilder.Length != 0)
                {
                    Log.Error(_errorMsgsBuilder.ToString());
                }
                return ex.Message;
            }

            // An empty builder means every check on this instance passed.
            if (_errorMsgsBuilder.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                Log.Error("Error(s) Verifying " + typeof(T).Name + "s are scored correctly: " +
                    _errorMsgsBuilder.ToString());
                return _errorMsgsBuilder.ToString();
            }
        }


        /// <summary>
        /// Keeps only the last log in the list for each pair of QNum and RespDesc, preserving the
        /// order of the kept logs. It walks backwards and inserts at the front, so [Q1 "PA"
        /// (first), Q1 "PA" (second), Q2 "PA"] becomes [Q1 (second), Q2].
        /// </summary>
        private List<T> TrimRespLogs(List<T> respLogs)
        {
            List<T> newList = new List<T>();

            for (int x = respLogs.Count - 1; x >= 0; x--)
            {
                T respLog = respLogs[x];
                // Everything already kept came from later in the list, so a match means a later
                // log wins and this one is dropped.
                T keptLog = newList.Where(rl => rl.QNum == respLog.QNum && rl.RespDesc == respLog.RespDesc)
                    .FirstOrDefault();
                if (keptLog == null)
                {
                    newList.Insert(0, respLog);
                }
            }
            return newList;
        }

        /// <summary>
        /// Returns 1 or 0 for one log against its question, adding a message when the chosen item
        /// belongs to none of the allowed answers. The type tests run in order: recognition, then
        /// PA, then recall. Any other log scores 0 with no message.
        /// </summary>
        private int ScoreAResp(WmtQ dbQ, RespLog respLogBase)
        {
            int rawScore = 0;

            var irDrRespLog = respLogBase as RecognitionRespLog;

            if (irDrRespLog != null)
            {
                // RespDesc picks which item is correct and which wrong choices are allowed without
                // an error.
                switch (irDrRespLog.RespDesc)
                {
                    // For IR Prompt, the prompt is correct and only Foil is an allowed wrong
                    // choice.
                    case "IR Prompt":
                        if (irDrRespLog.RespQItemId == dbQ.Prompt.Id)
                        {
                            rawScore = 1;
                        }
                        else
                        {
                            if (irDrRespLog.RespQItemId != dbQ.Foil.Id)
                            {
                                _errorMsgsBuilder.AppendLine("Error Qnum: " + dbQ.QNum +
                                                             ". IR Prompt Resp chosen Q Item not possible");
                            }
                        }
                        break;
                    // For IR Target, the target is correct and only TFoil is an allowed wrong
                    // choice.
                    case "IR Target":
                        if (irDrRespLog.RespQItemId == dbQ.Target.Id)
                        {
                            rawScore = 1;
                        }
                        else
                        {
                            if (irDrRespLog.RespQItemId != dbQ.TFoil.Id)
                            {
                                _errorMsgsBuilder.AppendLine("Error Qnum: " + dbQ.QNum +
                                                             ". IR Target Resp chosen Q Item not possible");
                            }
                        }
                        break;
                    // DR uses DFoil and DTFoil as its allowed wrong choices instead of Foil and
                    // TFoil.
                    case "DR Prompt":
                        if (irDrRespLog.RespQItemId == dbQ.Prompt.Id)
                        {
                            rawScore = 1;
                        }
                        else
                        {
                            if (irDrRespLog.RespQItemId != dbQ.DFoil.Id)
                            {
                                _errorMsgsBuilder.AppendLine("Error Qnum: " + dbQ.QNum +
                                                             ". DR Prompt Resp chosen Q Item not possible");
                            }
                        }
                        break;
                    case "DR Target":
                        if (irDrRespLog.RespQItemId == dbQ.Target.Id)
                        {
                            rawScore = 1;
                        }
                        else
                        {
                            if (irDrRespLog.RespQItemId != dbQ.DTFoil.Id)
                            {
                                _errorMsgsBuilder.AppendLine("Error Qnum: " + dbQ.QNum +
                                                             ". DR Target Resp chosen Q Item not possible");
                            }
                        }
                        break;
                    // For MC, only the target is correct, and any of the seven items checked below
                    // is an allowed wrong choice.
                    case "MC":
                        if (irDrRespLog.RespQItemId == dbQ.Target.Id)
                        {
                            rawScore = 1;
                        }
                        else
                        {
                            if (irDrRespLog.RespQItemId != dbQ.Foil.Id
                                && irDrRespLog.RespQItemId != dbQ.TFoil.Id
                                && irDrRespLog.RespQItemId != dbQ.DFoil.Id
                                && irDrRespLog.RespQItemId != dbQ.DTFoil.Id
                                && irDrRespLog.RespQItemId != dbQ.Bizarre.Id
                                && irDrRespLog.RespQItemId != dbQ.Extra1.Id
                                && irDrRespLog.RespQItemId != dbQ.Extra2.Id)
                            {
                                _errorMsgsBuilder.Append("Error Qnum: " + dbQ.QNum +
                                                         ". MC Resp chosen Q Item not possible");
                            }
                        }
                        break;
                    // An unrecognised description scores 0 and records an error.
                    default:
                        rawScore = 0;
                        _errorMsgsBuilder.Append("Error Qnum: " + dbQ.QNum +
                                                 ". Cannot determine what subtest this response is for. Response Description does not match.");
                        break;
                }
                return rawScore;
            }

            var paRespLog = respLogBase as PARespLog;
            if (paRespLog != null)
            {
                // A null or empty response scores 0 and is reported. Any other text besides
                // exactly "Correct" scores 0 with no message.
                if (!string.IsNullOrEmpty(paRespLog.Response))
                {
                    if (paRespLog.Response.Equals("Correct", StringComparison.CurrentCulture))
                    {
                        rawScore = 1;
                    }
                }
                else
                {
                    _errorMsgsBuilder.Append("Error Qnum: " + dbQ.QNum +
                                             ". PA Response is null or empty");
                }
                return rawScore;
            }

            //Recall Resps
            var recallRespLog = respLogBase as RecallRespLog;
            // Recall and intrusion logs score 1 when NewCount is positive.
            if (recallRespLog != null && recallRespLog.NewCount > 0)
            {
                rawScore = 1;
            }
            return rawScore;
        }

        /// <summary>
        /// numResps is the row count one result must have; csvPath names the file that is both read
        /// and written.
        /// </summary>
        public RespLogManager(int numResps, string csvPath)
        {
            _numResps = numResps;
            CsvPath = csvPath;
            _errorMsgsBuilder = new StringBuilder();
        }
    }
}
