/*
 * Tests the CSV import of patients and their results against the database. Each test writes a
 * header plus rows built by Row into a temp file named after a unique last name, and runs
 * ImportCsv.Import. Stored then reads back, through a new ValrelioContext, every patient with that
 * last name. It flattens names, gender, education, birth date and each result's oral subtest
 * scores and response times into one string, which is compared as a whole.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Helpers;
using Xunit;

namespace VALRELIO.Tests
{
    [Collection("App")]
    public class ImportCsvTests
    {
        private const string Header = "Last Name,First Name,Gender,Date Of Birth,Education,Test Date/Time,Diagnosis,Subcategory,Specify Other," +
            "IR,DR,CNS,MC,PA,FR,LDFR,IR Avg. Response Time (s),DR Avg. Response Time (s),MC Avg. Response Time (s)";

        private readonly string _name = "Imp" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Uses this test's name as the last name and a fixed test date. rest holds the nine
        /// columns from DR to MC Avg. Response Time, and the default leaves them all empty.
        /// </summary>
        private string Row(string first, string gender, string dob, string education, string ir, string rest = ",,,,,,,,")
        {
            return _name + "," + first + "," + gender + "," + dob + "," + education + ",2020-01-02 10:30,,,," + ir + "," + rest;
        }

        /// <summary>
        /// Import must report success; the file carries this test's unique name, so no two tests
        /// share it.
        /// </summary>
        private ImportCsv Import(params string[] rows)
        {
            var path = Path.Combine(Path.GetTempPath(), _name + ".csv");
            File.WriteAllLines(path, new[] { Header }.Concat(rows));
            var import = new ImportCsv(path);
            Assert.True(import.Import());
            return import;
        }

        /// <summary>Each stored patient of this test as "first gender education dob: scores of each result"</summary>
        private string Stored()
        {
            using (var context = new ValrelioContext())
            {
                return string.Join(" | ", context.Patients.Include(p => p.DateOfBirth).Where(p => p.LastName == _name)
                    .OrderBy(p => p.FirstName).ToList().Select(p => p.FirstName + " " + p.Gender + " " + p.Education + " " +
                        (p.DateOfBirth == null ? "-" : p.DateOfBirth.Date.ToString("yyyy-MM-dd")) + ":" + string.Concat(
                            context.WmtResults.Include(r => r.OralSubtestScores).Where(r => r.Patient.Id == p.Id).OrderBy(r => r.Id)
                                .ToList().Select(r => " [" + r.TestDate.ToString("yyyy-MM-dd HH:mm") + " " +
                                    string.Join(" ", r.OralSubtestScores.OrderBy(s => s.Subtest).Select(s => s.Subtest + "=" + (double)s.Score.Value + "/" + (double)s.MaxScore)) +
                                    " RT " + r.IRAvgRT + ";" + r.DRAvgRT + ";" + r.MCAvgRT + "]"))));
            }
        }

        /// <summary>
        /// Ann's two rows have the same name and birth date, so they give one patient with two
        /// results. The quoted "1,5" and "2,5" are read as 1.5 and 2.5, and the empty PA column
        /// gives no score entry. Bob's "?" values are stored as Other with no result. The row with
        /// an empty first name is not stored under this last name.
        /// </summary>
        [Fact]
        public void ImportAddsEachPatientOnceWithAResultPerScoredRow()
        {
            Assert.Equal(100, Import(
                Row("Ann", "Female", "1970-05-02", "Secondary", "2.5", "\"1,5\",0.5,4,,1,2,1.25,\"2,5\","),
                Row("Ann", "Female", "1970-05-02", "Secondary", "2"),
                Row("Bob", "?", "?", "?", ""),
                Row("", "Male", "", "Primary", "2")).Progress);

            Assert.Equal("Ann Female Secondary 1970-05-02:" +
                " [2020-01-02 10:30 IRDR=2.5/2.5 IRDR_DR=1.5/2.5 IRDR_CNS=0.5/2.5 MC=4/5 FR=1/2.5 FRLD=2/2.5 RT 1.25;2.5;]" +
                " [2020-01-02 10:30 IRDR=2/2.5 RT ;;] | Bob Other Other -:", Stored());
        }

        /// <summary>
        /// Each case spoils Bob's middle row: an impossible date, a non-numeric IR score, or "1;5"
        /// in the IR Avg. Response Time column.
        /// </summary>
        [Theory]
        [InlineData("1970-13-45", "1", ",,,,,,,,")]
        [InlineData("", "x1", ",,,,,,,,")]
        [InlineData("", "1", ",,,,,,1;5,,")]
        public void AnUnreadableValueStopsTheImportAtItsRow(string dob, string ir, string rest)
        {
            var error = Record.Exception(() => Import(Row("Ann", "Female", "", "", "1"), Row("Bob", "Male", dob, "", ir, rest), Row("Cy", "Male", "", "", "1")));

            // The import ends in its error dialog, which is WPF: under Mono it cannot be made and throws
            Assert.Contains("DialogService", error + "");
            // Only Ann's row, read before the bad one, is stored. Cy's row after it is not, and
            // Ann's row stays in place after the failure.
            Assert.Equal("Ann Female Other -: [2020-01-02 10:30 IRDR=1/2.5 RT ;;]", Stored());
        }
    }
}
