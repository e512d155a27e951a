/*
 * Tests screen logs, which are stored in the database and also appended to a CSV file for each log
 * type. One test writes a plain log and a PA log for a fresh result, then checks both the stored
 * list and the rows added to each CSV. The other writes ten logs in reverse time order and checks
 * that GetSortedScreenLogs returns them by time, either whole or filtered for the report.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.ScreenLogs;
using VALRELIO.Contracts.Services;
using Xunit;

namespace VALRELIO.Tests
{
    [Collection("App")]
    public class ScreenLogTests
    {
        /// <summary>
        /// Resolved once for each test instance from the fixture's locator.
        /// </summary>
        private readonly IWmtService _wmt = ServiceLocator.Current.GetInstance<IWmtService>();

        private WmtResult NewResult()
        {
            var patient = _wmt.AddPatient(new Patient { FirstName = "Screen", LastName = Guid.NewGuid().ToString("N") });
            return _wmt.AddResult(new WmtResult(patient, _wmt.GetDefaultLanguage()));
        }

        /// <summary>
        /// Returns no lines while the type's file does not exist yet, so line counts work before
        /// the first write.
        /// </summary>
        private static string[] Lines(Type logType)
        {
            var path = ScreenLog.CsvPath(logType);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        [Fact]
        public void LogsAreStoredAndAppendedToTheCsvOfTheirType()
        {
            var result = NewResult();
            // Calling WriteHeader twice must still leave a single header, as the Single check on
            // lines[0] below shows.
            ScreenLog.WriteHeader<PAScreenLog>();
            ScreenLog.WriteHeader<PAScreenLog>();
            // Line counts taken before writing, because earlier tests may already have appended to
            // the same files; growth is measured from here.
            int plain = Lines(typeof(ScreenLog)).Length, pa = Lines(typeof(PAScreenLog)).Length;
            ScreenLog.WriteLog("PA", ScreenActions.PageLoad, result);
            var shown = new PAScreenLog(result, 3, 7, 8);
            ScreenLog.WriteLog(shown);

            Assert.Equal(new[] { "ScreenLog PA PageLoad Q0", "PAScreenLog PA Shown Q3" },
                _wmt.GetSortedScreenLogs(result, false).Select(l => l.ToString()));
            foreach (var type in new[] { typeof(PAScreenLog), typeof(ScreenLog) })
            {
                var lines = Lines(type);
                int before = type == typeof(ScreenLog) ? plain : pa;
                // A file that had no lines gains a header and a row, giving 2; otherwise exactly
                // one row is added, so 5 lines become 6.
                Assert.Equal(before == 0 ? 2 : before + 1, lines.Length);
                Assert.Single(lines, lines[0]);
                Assert.Contains("EntryDateTime", lines[0]);
            }
            // Fields are found by their header name, not by position, so the check does not depend
            // on column order.
            var header = Lines(typeof(PAScreenLog))[0].Split(',');
            var row = Lines(typeof(PAScreenLog)).Last().Split(',');
            Func<string, string> field = name => row[Array.IndexOf(header, name)];
            Assert.Equal(header.Length, row.Length);
            Assert.Equal(new[] { result.Id.ToString(), "Shown", "3", "7", "8" },
                new[] { "TestResultId", "ScreenAction", "QNum", "PromptId", "TargetId" }.Select(field));
            // Both sides are formatted with the same format after parsing, so only the precision
            // that format keeps has to survive the CSV.
            Assert.Equal(shown.EntryDateTime.ToString(ScreenLogDateConverter.FORMAT),
                DateTime.ParseExact(field("EntryDateTime"), ScreenLogDateConverter.FORMAT, CultureInfo.InvariantCulture)
                    .ToString(ScreenLogDateConverter.FORMAT));
        }

        /// <summary>
        /// Expected values are indexes into logs. Unfiltered, only index 7, an exact repeat of
        /// index 6, is left out. The report filter also drops index 0 (Start), 2 (ListPresentation
        /// Shown) and 5 (the DR log).
        /// </summary>
        [Theory]
        [InlineData(false, "0 1 2 3 4 5 6 8 9")]
        [InlineData(true, "1 3 4 6 8 9")]
        public void ReportListIsFilteredAndInTimeOrder(bool filterForReport, string expected)
        {
            var result = NewResult();
            var logs = new ScreenLog[]
            {
                new ScreenLog("ListPresentation", ScreenActions.Start, result, 0),
                new ScreenLog("ListPresentation", ScreenActions.New, result, 1),
                new ListPresentationScreenLog { ScreenName = "ListPresentation", ScreenAction = ScreenActions.Shown, QNum = 1 },
                new ListPresentationScreenLog { ScreenName = "ListPresentation", ScreenAction = ScreenActions.SCREEN_ACTION_SUBMIT_EN },
                new IRScreenLog(result, 1, true, 1, 3),
                new DRScreenLog(result, 1, false, 5, 6),
                new PAScreenLog(result, 1, 1, 2),
                new PAScreenLog(result, 1, 1, 2),
                new PAScreenLog(result, 2, 3, 4),
                new ScreenLog("PA", ScreenActions.PageLoad, result, 0)
            };
            var t = DateTime.Now.Date.AddHours(9);
            // Written from last to first with times one second apart, so insertion order is the
            // reverse of time order and the sort must follow EntryDateTime. Setting TestResultId
            // here also covers the two logs built without a result.
            for (int i = logs.Length - 1; i >= 0; i--)
            {
                logs[i].TestResultId = result.Id;
                logs[i].EntryDateTime = t.AddSeconds(i);
                Assert.True(logs[i].WriteRecord());
            }

            var sorted = _wmt.GetSortedScreenLogs(result, filterForReport);
            Assert.Equal(expected, string.Join(" ", sorted.Select(l => Array.IndexOf(logs, l))));
        }
    }
}
