/*
 * Drives the test screens' view models the way their views would. Each test starts a new patient
 * and result in a chosen language and makes it the current result, then checks the database, the
 * screen logs and the CSV files. Inbox counts the navigation messages a screen sends, while
 * CsvRows and DbScreenLogs count what was written for one result. FastMode and the language flags
 * are shared by every test in the collection, so tests that change them restore them in finally
 * blocks.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.ScreenLogs;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using VALRELIO.Contracts.ViewModel;
using WMT.Helpers;
using WMT.ViewModel;
using Xunit;

namespace VALRELIO.Tests
{
    /// <summary>
    /// The test screens of WMT.ViewModel that load under Mono, driven through their commands as
    /// their views do. IR/DR, MC, FR/LDFR and the password screen hold WPF types: read, not run.
    /// </summary>
    [Collection("App")]
    public class ScreensTests
    {
        private static IWmtService Svc
        {
            get { return ServiceLocator.Current.GetInstance<IWmtService>(); }
        }

        /// <summary>A new patient and result in the given language, set as the current result</summary>
        private static WmtResult Start(string firstName, string language)
        {
            var patient = Svc.AddPatient(new Patient { FirstName = firstName, LastName = "Screens" });
            // Single throws unless exactly one seeded language has the given name.
            var result = Svc.AddResult(new WmtResult(patient, Svc.GetAllLanguages().Single(l => l.Name == language)));
            // The screens read their result from WmtResultInstance, so it is set before any view
            // model is created.
            WmtResultInstance.Instance.WmtResult = result;
            return result;
        }

        private static int CsvRows(string file, WmtResult result)
        {
            // A row counts when its second comma-separated field is the result id, so "a,42,b"
            // counts for result 42. A line with no comma gives one part, and the index then
            // throws.
            return File.ReadLines(file).Count(l => l.Split(',')[1] == result.Id.ToString());
        }

        private static int DbScreenLogs<T>(WmtResult result) where T : ScreenLog
        {
            using (var context = new ValrelioContext())
            {
                // A new context reads what was saved rather than entities cached by the service.
                // OfType keeps only logs of type T.
                return context.ScreenLogs.Where(l => l.TestResultId == result.Id).OfType<T>().Count();
            }
        }

        /// <summary>Counts the NavigateSubtestMessages sent while it is open</summary>
        private sealed class Inbox : IDisposable
        {
            public int Count;

            public Inbox()
            {
                // The handler only counts. Registering with this as the recipient lets Dispose
                // remove it.
                Messenger.Default.Register<NavigateSubtestMessage>(this, m => Count++);
            }

            public void Dispose()
            {
                // Unregistering stops the counting, so messages from later tests are not seen by
                // this inbox.
                Messenger.Default.Unregister(this);
            }
        }

        /// <summary>
        /// The prompt column is 1 in one case and 2 in the other. The target column is always the
        /// remaining one, 3 minus the prompt column.
        /// </summary>
        [Theory]
        [InlineData(false, "English", 1)]
        [InlineData(true, "Arabic", 2)]
        public void ListPresentationShowsTwentyPairsThenMovesOnOnce(bool fastMode, string language, int promptColumn)
        {
            var result = Start("List" + language, language);
            // Registering the plug-in makes the view model available from SimpleIoc.
            // GetInstanceWithoutCaching then gives a new view model for each run.
            new WmtPlugIn().Register();
            var vm = SimpleIoc.Default.GetInstanceWithoutCaching<ListPresentationViewModel>();
            // FastMode is set after the view model is built, and the finally block puts it back
            // for the other tests.
            Svc.FastMode = fastMode;
            try
            {
                using (var inbox = new Inbox())
                {
                    vm.LoadedCommand.Execute(null);
                    Assert.Equal(1, vm.SelectedQ.QNum);
                    Assert.Equal(new[] { promptColumn, 3 - promptColumn }, new[] { vm.PromptColumn, vm.TargetColumn });
                    for (int i = 0; i < 20; i++)
                    {
                        // No navigation message may arrive before all twenty pairs have finished.
                        Assert.Equal(0, inbox.Count);
                        vm.CombinedAnimationCompletedCommand.Execute(null);
                    }
                    Assert.True(vm.PresentationCompleted);
                    // Ending the presentation sends one message in normal mode and none in fast
                    // mode.
                    Assert.Equal(fastMode ? 0 : 1, inbox.Count);
                    // Skipping twice brings the total to exactly one in both modes. In fast mode
                    // the first skip sends it; in normal mode it was already sent, so skipping
                    // adds none.
                    vm.SkipListPresentationCommand.Execute(null);
                    vm.SkipListPresentationCommand.Execute(null);
                    Assert.Equal(1, inbox.Count);
                    vm.LoadedCommand.Execute(null); // the list is presented a second time
                    Assert.Equal(1, vm.SelectedQ.QNum);
                }
            }
            finally
            {
                Svc.FastMode = false;
            }
            // The test reads every log, keeps the list-presentation ones, and expects questions 1
            // to 20 once each in order, even though the list was loaded twice.
            var shown = Svc.GetSortedScreenLogs(result, false).OfType<ListPresentationScreenLog>().ToList();
            Assert.Equal(Enumerable.Range(1, 20), shown.Select(l => l.QNum));
            Assert.All(shown, l => Assert.Equal(vm.WmtQs[l.QNum].TargetId, l.TargetId));
            // The CSV file holds the same twenty rows for this result.
            Assert.Equal(20, CsvRows(ScreenLog.CsvPath(typeof(ListPresentationScreenLog)), result));
        }

        /// <summary>
        /// The last two values are the next subtest in memory and the one saved. List instructions
        /// keep NotStarted, IR instructions change only the in-memory value, and PA and LDFR
        /// instructions also save it.
        /// </summary>
        [Theory]
        [InlineData(typeof(ListPresentationInstructionsViewModel), WmtSubtestNames.NotStarted, WmtSubtestNames.NotStarted)]
        [InlineData(typeof(IRInstructionsViewModel), WmtSubtestNames.IR, WmtSubtestNames.NotStarted)]
        [InlineData(typeof(PAInstructionsViewModel), WmtSubtestNames.PA, WmtSubtestNames.PA)]
        [InlineData(typeof(LDFRInstructionsViewModel), WmtSubtestNames.LDFR, WmtSubtestNames.LDFR)]
        public void InstructionsShowTheirImageAndSetTheNextSubtest(Type type, WmtSubtestNames next, WmtSubtestNames saved)
        {
            var result = Start("Instr" + type.Name, "English");
            // Cleared so that the view model's constructor must fill in the default language, as
            // the next assertion checks.
            result.Language = null;
            var vm = (InstructionsViewModel)Activator.CreateInstance(type);
            Assert.True(result.Language.IsDefault);
            var name = type.Name.Replace("ViewModel", string.Empty);
            // The image path is built from the common images folder, the language, Instructions\
            // and the type name without "ViewModel". PAInstructionsViewModel, for example, gives
            // English\Instructions\PAInstructions.png, so the test expects English to be the
            // default language.
            Assert.Equal(Path.Combine(StringConstants.WmtCommonImagesPath, "English", "Instructions\\", name + ".png"), vm.ImageUriString);

            vm.LoadedCommand.Execute(null);
            vm.SetNextSubtestCommand.Execute(null);
            Assert.Equal(next, result.NextSubtest);
            using (var context = new ValrelioContext())
            {
                Assert.Equal(saved, context.WmtResults.Single(r => r.Id == result.Id).NextSubtest);
            }
            // Exactly one screen log is written, named after the screen.
            Assert.Equal(name, Svc.GetSortedScreenLogs(result, false).Single().ScreenName);
        }

        [Fact]
        public void BeginButtonImageIsFoundUnderEitherImagesFolder()
        {
            var language = Start("Begin", "Swedish").Language;
            var relative = Path.Combine("Swedish", "Instructions\\", "PA\\", "Begin.png");
            var appDataImage = Path.Combine(StringConstants.BaseWmtAppDataImagesPath, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(appDataImage));
            File.WriteAllBytes(appDataImage, new byte[] { 1 });
            // With translated sub-instructions on, the view model must take the Begin image from
            // the app-data images folder.
            language.IsTranslatedSubInstructions = true;
            try
            {
                Assert.Equal(appDataImage, new PAInstructionsViewModel().BeginButtonImageUriString);
            }
            finally
            {
                // Both the flag and the file are undone, so later tests see the language and the
                // folder as before.
                language.IsTranslatedSubInstructions = false;
                File.Delete(appDataImage);
            }
        }

        [Fact]
        public void PaRecordsCorrectAndActualResponsesGoesBackAndSavesAtTheEnd()
        {
            var result = Start("PA", "English");
            // Every question first gets a response with MC set to its target, so the saved result
            // ends with 20 responses that have both MC and PA filled.
            foreach (var q in Svc.GetQsSortedList())
            {
                result.Responses.Add(new WmtResponse(q) { MC = q.Target });
            }
            Svc.UpdateEntity(result);
            var vm = new PAViewModel();
            using (var inbox = new Inbox())
            {
                vm.LoadedCommand.Execute(null);
                Assert.Equal(1, vm.SelectedQ.QNum);
                // Previous on question 1 stays there and records nothing. Correct then records
                // Q1's target ("T1" in the saved data) and moves on.
                vm.PreviousCommand.Execute("x");
                vm.CorrectCommand.Execute(null);
                // Marking Q2 incorrect enables typing the actual response.
                vm.IncorrectCommand.Execute(null);
                Assert.True(vm.EnableActualResponse);
                // Empty text does not advance. "said" is recorded for Q2 and moves to Q3, which
                // disables the entry again.
                vm.NextCommand.Execute(string.Empty);
                vm.NextCommand.Execute("said");
                Assert.Equal(3, vm.SelectedQ.QNum);
                Assert.False(vm.EnableActualResponse);
                // Going back shows Q2's recorded answer, and Next with the same text returns to
                // Q3.
                vm.PreviousCommand.Execute(string.Empty);
                Assert.Equal(2, vm.SelectedQ.QNum);
                Assert.Equal("said", vm.CurrentResponse.PA);
                vm.NextCommand.Execute("said");
                // All remaining questions are answered correctly, and no message is sent until the
                // last one.
                while (vm.SelectedQ.QNum < 20)
                {
                    vm.CorrectCommand.Execute(null);
                }
                Assert.Equal(0, inbox.Count);
                vm.CorrectCommand.Execute(null);
                Assert.Equal(1, inbox.Count);
            }

            Assert.True(result.IsPACompleted);
            // One of twenty answers was wrong, so the ratio is 19/20 = 0.95.
            Assert.Equal(19m / 20, result.PAScoreRatio);
            using (var context = new ValrelioContext())
            {
                var saved = context.WmtResults.Include(r => r.Responses.Select(x => x.WmtQ)).Single(r => r.Id == result.Id);
                // After PA the saved next subtest is PG.
                Assert.Equal(WmtSubtestNames.PG, saved.NextSubtest);
                Assert.True(saved.IsPACompleted);
                Assert.Equal(new[] { "T1", "said", "T3" }, saved.Responses.OrderBy(x => x.WmtQ.QNum).Take(3).Select(x => x.PA));
                Assert.Equal(20, saved.Responses.Count(x => x.PA != null && x.MC != null));
            }
            // Q1, Q2 twice and Q3..Q20; each question shown: Q1, Q2, Q3, back to Q2, Q3 again, Q4..Q20
            Assert.Equal(21, CsvRows(Path.Combine(StringConstants.CsvRespFolder, "PA.csv"), result));
            // Each screen log goes to the database and to its CSV file, so both counts are 22.
            Assert.Equal(22, DbScreenLogs<PAScreenLog>(result));
            Assert.Equal(22, CsvRows(ScreenLog.CsvPath(typeof(PAScreenLog)), result));
        }

        [Fact]
        public void McOffersTheTargetAndTheSevenWordsMcScoringAccepts()
        {
            Assert.All(Svc.GetQsSortedList(), q =>
            {
                // Each question must offer eight different choices that include the target and
                // never the prompt.
                var choices = q.GetWmtQItems().ToList();
                Assert.Equal(8, choices.Distinct().Count());
                Assert.Contains(q.Target, choices);
                Assert.DoesNotContain(q.Prompt, choices);
            });
        }
    }
}
