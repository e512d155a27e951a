/*
 * Tests that each subtest's response log, written as CSV, agrees with the score of its result.
 * WriteAndVerify fills a result's responses and a matching list of log rows for one subtest, with
 * question 3 answered wrong. Verify then writes the header twice and every row, checks that the
 * CSV folder holds one file with one header, and returns the manager's finding, which is empty
 * when log and result agree. NewResult adds a fresh patient and result through the locator's WMT
 * service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.RespLogs;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using Xunit;

namespace VALRELIO.Tests
{
    [Collection("App")]
    public class RespLogTests
    {
        /// <summary>
        /// Looked up on each use from the locator that the collection fixture builds.
        /// </summary>
        private static IWmtService Service { get { return ServiceLocator.Current.GetInstance<IWmtService>(); } }

        public RespLogTests()
        {
            // xUnit builds a new instance for each test, so this cleanup runs before every test.
            // The Single file check in Verify depends on it.
            if (Directory.Exists(StringConstants.CsvRespFolder))
                Directory.Delete(StringConstants.CsvRespFolder, true);
        }

        // Each subtest logged as its screen logs it (question 3 answered wrong), then verified.
        [Theory]
        [InlineData("IR")]
        [InlineData("DR")]
        [InlineData("MC")]
        [InlineData("PA")]
        [InlineData("FR")]
        [InlineData("LDFR")]
        public void SubtestLogIsVerifiedAgainstItsResult(string subtest)
        {
            var qs = Service.GetQsSortedList();
            // Two results log to the same file; each is verified against its own rows.
            Assert.Equal(string.Empty, WriteAndVerify(subtest, NewResult(), qs));
            var result = NewResult();
            Assert.Equal(string.Empty, WriteAndVerify(subtest, result, qs));
            // A new context reads what the managers saved to the database, not objects held in
            // memory.
            using (var context = new ValrelioContext())
            {
                // IR rows are left for the screen to save later.
                var saved = context.Set<RespLog>().Count(l => l.TestResultId == result.Id);
                Assert.Equal(subtest == "IR" ? 0 : result.RespLogs.Count, saved);
            }
        }

        /// <summary>
        /// Two ways log and result can disagree. Making question 1's stored IR target its TFoil
        /// gives the result one more wrong answer than the log, shown as dbRaw 38 against raw 39.
        /// Editing the CSV gives question 3 an item that question cannot offer as its IR Target.
        /// </summary>
        [Theory]
        [InlineData(true, "Error - dbRaw != raw.  dbRaw = 38, raw = 39")]
        [InlineData(false, "Error Qnum: 3. IR Target Resp chosen Q Item not possible")]
        public void DifferenceFromTheResultIsReported(bool storedChanged, string expected)
        {
            var qs = Service.GetQsSortedList();
            var result = NewResult();
            Assert.Equal(string.Empty, WriteAndVerify("IR", result, qs));

            if (storedChanged)
                result.Responses.Single(r => r.WmtQ.QNum == 1).IRTarget = qs[0].TFoil;
            else
                File.WriteAllText(IRRespLogManager.CSV_PATH, File.ReadAllText(IRRespLogManager.CSV_PATH)
                    .Replace(",IR Target," + qs[2].TFoil.Id + ",", ",IR Target," + qs[2].Bizarre.Id + ","));

            Assert.Contains(expected, new IRRespLogManager().VerifySubtestScoreFromRespLogs(qs, result));
        }

        /// <summary>
        /// Each result belongs to a patient with a unique first name, so results from different
        /// tests never share a patient.
        /// </summary>
        private static WmtResult NewResult()
        {
            var patient = Service.AddPatient(new Patient { FirstName = "Resp" + Guid.NewGuid().ToString("N"), LastName = "Log" });
            return Service.AddResult(new WmtResult(patient, Service.GetDefaultLanguage()));
        }

        // Answers all but question 3 right, in the result and in a new log; returns the manager's finding.
        private static string WriteAndVerify(string subtest, WmtResult result, List<WmtQ> qs)
        {
            // The responses and the log rows are built in the same pass, so every question has
            // both a response and its matching rows.
            var logs = new List<RespLog>();
            foreach (var q in qs)
            {
                var resp = new WmtResponse(q) { WmtResult = result };
                result.Responses.Add(resp);
                // Question 3 is the only wrong answer in every subtest, and the expected messages
                // in the other test rely on this.
                var right = q.QNum != 3;
                switch (subtest)
                {
                    case "IR":
                        // IR keeps the prompt and chooses Target, or TFoil for question 3; each
                        // log row records the id of the chosen item.
                        resp.IRPrompt = q.Prompt;
                        resp.IRTarget = right ? q.Target : q.TFoil;
                        logs.Add(new IRRespLog("IR Prompt", q.QNum, q.Prompt.Id, 9, result));
                        logs.Add(new IRRespLog("IR Target", q.QNum, resp.IRTarget.Id, 9, result));
                        break;
                    case "DR":
                        // In DR the wrong choice is on the prompt side (DFoil), while the target
                        // is always right.
                        resp.DRPrompt = right ? q.Prompt : q.DFoil;
                        resp.DRTarget = q.Target;
                        logs.Add(new DRRespLog("DR Prompt", q.QNum, resp.DRPrompt.Id, 9, result));
                        logs.Add(new DRRespLog("DR Target", q.QNum, q.Target.Id, 9, result));
                        break;
                    case "MC":
                        // MC's wrong answer is the Bizarre item.
                        resp.MC = right ? q.Target : q.Bizarre;
                        logs.Add(new MCRespLog("MC", q.QNum, resp.MC.Id, 9, result));
                        break;
                    case "PA":
                        // PA logs a typed attempt, then either Correct or, for question 3, a
                        // second typed attempt.
                        resp.PACorrect = right;
                        logs.Add(new PARespLog(q.QNum, "typed", result));
                        logs.Add(new PARespLog(q.QNum, right ? "Correct" : "typed again", result));
                        break;
                    default:
                        // FR and LDFR: both words clicked up, question 3's prompt clicked down again.
                        Func<string, string, int, RespLog> click = (word, way, n) => subtest == "FR"
                            ? (RespLog)new FRRespLog("FR" + word, q.QNum, way, n, result)
                            : new LDFRRespLog("LDFR" + word, q.QNum, way, n, result);
                        logs.Add(click(" Prompt", "Up", 1));
                        logs.Add(click(" Target", "Up", 1));
                        if (!right)
                            logs.Add(click(" Prompt", "Down", 0));
                        // The response stores 1 for each word counted right and 0 for question 3's
                        // prompt, which matches the up, up, down clicks in the log.
                        if (subtest == "FR") { resp.FRPrompt = right ? 1 : 0; resp.FRTarget = 1; }
                        else { resp.LDFRPrompt = right ? 1 : 0; resp.LDFRTarget = 1; }
                        break;
                }
            }

            // Each manager is chosen to match the subtest, so its type parameter is the row type
            // that this subtest's case built.
            switch (subtest)
            {
                case "IR": return Verify(new IRRespLogManager(), logs, qs, result);
                case "DR": return Verify(new DRRespLogManager(), logs, qs, result);
                case "MC": return Verify(new MCRespLogManager(), logs, qs, result);
                case "PA": return Verify(new PARespLogManager(), logs, qs, result);
                case "FR": return Verify(new FRRespLogManager(), logs, qs, result);
                default: return Verify(new LDFRRespLogManager(), logs, qs, result);
            }
        }

        /// <summary>
        /// T is the log row type the manager reads back, and it must have a parameterless
        /// constructor.
        /// </summary>
        private static string Verify<T>(RespLogManager<T> manager, List<RespLog> logs, List<WmtQ> qs,
            WmtResult result) where T : RespLog, new()
        {
            // Writing the header twice checks that the second call adds no further header, which
            // the Single check on "Id," below confirms.
            manager.WriteLogHeader<T>();
            manager.WriteLogHeader<T>();
            Assert.All(logs, l => Assert.True(l.WriteRecord()));
            // Single requires exactly one CSV in the folder, which the constructor's cleanup makes
            // possible.
            var lines = File.ReadAllLines(Directory.GetFiles(StringConstants.CsvRespFolder).Single());
            Assert.Single(lines, l => l.StartsWith("Id,"));
            return manager.VerifySubtestScoreFromRespLogs(qs, result);
        }
    }
}
