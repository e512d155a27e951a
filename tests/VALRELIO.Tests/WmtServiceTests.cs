/*
 * Tests the WMT service, resolved from the shared locator, against the fixture's database. Each
 * test makes its own patients with unique names, so data left by other tests in the collection
 * does not disturb it. Tests that change shared state, such as the default language, an extra
 * language or the working folder, restore it in finally blocks. Together the tests cover patient
 * selection, results and responses, scoring, languages, dummy names, database backups and
 * fingerprints.
 */
using System;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using Xunit;

namespace VALRELIO.Tests
{
    [Collection("App")]
    public class WmtServiceTests
    {
        private static IWmtService Wmt
        {
            get { return ServiceLocator.Current.GetInstance<IWmtService>(); }
        }

        private static Patient NewPatient()
        {
            return Wmt.AddPatient(new Patient { FirstName = Guid.NewGuid().ToString("N"), LastName = "Test" });
        }

        [Fact]
        public void AddedPatientIsCurrentListedAndReadBack()
        {
            // AddPatient must assign a database id and make the patient current; reading it back
            // by id alone shows it was stored.
            var pat = NewPatient();
            Assert.True(pat.Id > 0);
            Assert.Same(pat, Wmt.GetCurrentPatient());
            Assert.Contains(pat, Wmt.GetAllPatients());
            Assert.Equal(pat.FirstName, Wmt.GetPatientFromDB(new Patient { Id = pat.Id }).FirstName);
        }

        [Fact]
        public void PreviousPatientRules()
        {
            // Trace: after adding a and then b, the first read of the previous patient gives a and
            // makes a current, and the second read gives null. Setting b and then null leaves b
            // current, and the first revert returns b.
            var a = NewPatient();
            var b = NewPatient();
            Assert.Same(a, Wmt.GetPreviouslySelectedPatient());
            Assert.Same(a, Wmt.GetCurrentPatient());
            Assert.Null(Wmt.GetPreviouslySelectedPatient()); // the slot was emptied

            Wmt.SetCurrentPatient(b);
            Wmt.SetCurrentPatient(null); // keeps b current
            Assert.Same(b, Wmt.GetCurrentPatient());
            Assert.Same(b, Wmt.RevertToPreviouslySelectedPatient());
            Assert.Null(Wmt.RevertToPreviouslySelectedPatient()); // no previous: none current
        }

        [Fact]
        public void ResultsOfPatientAreIRCompletedOrOral()
        {
            // Of the four results added, only this patient's IR-completed and oral ones are
            // expected; the plain result and the other patient's result are left out. Ids are
            // sorted so the service's order does not matter.
            var pat = NewPatient();
            var lang = Wmt.GetDefaultLanguage();
            var ir = Wmt.AddResult(new WmtResult(pat, lang) { IsIRCompleted = true });
            var oral = Wmt.AddResult(new WmtResult(pat, lang) { IsOral = true });
            Wmt.AddResult(new WmtResult(pat, lang));
            Wmt.AddResult(new WmtResult(NewPatient(), lang) { IsIRCompleted = true });
            Assert.Equal(new[] { ir.Id, oral.Id }, Wmt.GetWmtResultsByPatient(pat).Select(r => r.Id).OrderBy(i => i));
        }

        [Fact]
        public void ResultsAndResponsesAreStoredAndReadBack()
        {
            var q = Wmt.GetQsSortedList();
            var rslt = Wmt.AddResult(new WmtResult(NewPatient(), Wmt.GetDefaultLanguage()));
            var resp = new WmtResponse(q[0]) { WmtResult = rslt, IRPrompt = q[0].Prompt, IRTarget = q[0].Target };
            Wmt.AddResponse(resp);
            Assert.Same(resp, Wmt.GetResponseByQ(rslt, q[0]));
            // A question with no response for this result is expected to throw
            // InvalidOperationException, not to return null.
            Assert.Throws<InvalidOperationException>(() => Wmt.GetResponseByQ(rslt, q[1]));

            // SaveChanges must report one entity, and the reloaded result carries both flags, so
            // the DR flag set after UpdateEntity is saved as well.
            rslt.IsIRCompleted = true;
            Wmt.UpdateEntity(rslt);
            rslt.IsDRCompleted = true;
            Assert.Equal(1, Wmt.SaveChanges());
            var loaded = Wmt.LoadSubtestScores(rslt);
            loaded.CalculateScore();
            // IR counts prompt and target separately, so one fully right question counts 2,
            // divided by 40.
            Assert.Equal(2m / 40, loaded.IRScoreRatio);
            Assert.True(loaded.IsIRCompleted && loaded.IsDRCompleted);
            Assert.Equal("P1", loaded.Responses.Single().IRPrompt.Item);
        }

        [Fact]
        public void ScoreCountsOnlyCorrectAnswers()
        {
            // Worked numbers: IR gives 1 for q0 (TFoil is wrong) and 2 for q1, so 3 of 40. DR has
            // only q0's DFoil, so 0. MC has q0's Target right and q1's Bizarre wrong, so 1 of 20.
            // PA has one true answer, so 1 of 20. FR gives 1 of 40 from FRPrompt 2 and FRTarget 0,
            // so a nonzero value counts once. LDFR is never set and stays null.
            var q = Wmt.GetQsSortedList();
            var r = new WmtResult();
            r.Responses.Add(new WmtResponse(q[0])
            {
                IRPrompt = q[0].Prompt, IRTarget = q[0].TFoil, DRPrompt = q[0].DFoil, MC = q[0].Target,
                PACorrect = true, FRPrompt = 2, FRTarget = 0
            });
            r.Responses.Add(new WmtResponse(q[1])
            {
                IRPrompt = q[1].Prompt, IRTarget = q[1].Target, MC = q[1].Bizarre, PACorrect = false, FRPrompt = 0
            });
            r.CalculateScore();
            Assert.Equal(new int?[] { 3, 0, 1, 1, 1, null },
                new[] { r.GetIRScoreCount(), r.GetDRScoreCount(), r.GetMCScoreCount(), r.GetPAScoreCount(),
                        r.GetFRScoreCount(), r.GetLDFRScoreCount() });
            Assert.Equal(new decimal?[] { 3m / 40, 0m, 1m / 20, 1m / 20, 1m / 40, null },
                new[] { r.IRScoreRatio, r.DRScoreRatio, r.MCScoreRatio, r.PAScoreRatio, r.FRScoreRatio, r.LDFRScoreRatio });
        }

        [Fact]
        public void DefaultLanguageIsSetAndRestored()
        {
            // The seeded database is expected to hold exactly 18 languages, with English as the
            // default.
            var all = Wmt.GetAllLanguages();
            Assert.Equal(18, all.Count);
            var english = Wmt.GetDefaultLanguage();
            Assert.Equal("English", english.Name);
            // The change is checked through the service and through a new context, then English is
            // restored in finally so later tests still find it as the default.
            try
            {
                Wmt.SetDefaultLanguage(all.Single(l => l.Name == "French"));
                Assert.Equal("French", Wmt.GetDefaultLanguage().Name);
                using (var ctx = new ValrelioContext())
                    Assert.Equal("French", ctx.Languages.Single(l => l.IsDefault).Name);
            }
            finally
            {
                Wmt.SetDefaultLanguage(english);
            }
            Assert.Equal("English", Wmt.GetDefaultLanguage().Name);
        }

        [Fact]
        public void LanguagesAreWithheldUnlessThereAreEighteen()
        {
            // Adding a nineteenth language makes the service return an empty list and no default,
            // so the count must be exactly 18. The extra row is removed in finally and the count
            // is checked again.
            Language extra;
            using (var ctx = new ValrelioContext())
            {
                extra = ctx.Languages.Add(new Language { Name = "Extra" + Guid.NewGuid().ToString("N") });
                ctx.SaveChanges();
            }
            try
            {
                Assert.Empty(Wmt.GetAllLanguages());
                Assert.Null(Wmt.GetDefaultLanguage());
            }
            finally
            {
                using (var ctx = new ValrelioContext())
                {
                    ctx.Languages.Remove(ctx.Languages.Find(extra.Id));
                    ctx.SaveChanges();
                }
            }
            Assert.Equal(18, Wmt.GetAllLanguages().Count);
        }

        [Fact]
        public void DummyNamesAreListedFoundRemovedAndDeleted()
        {
            var name = Guid.NewGuid().ToString("N");
            int[] ids;
            using (var ctx = new ValrelioContext())
            {
                // Three dummy names share one unique name: two for the language with the lowest id
                // and one for the next. Only the first two must come back for that language, in id
                // order, from both services.
                var langs = ctx.Languages.OrderBy(l => l.Id).Take(2).ToList();
                var added = new[] { langs[0], langs[0], langs[1] }
                    .Select(l => ctx.DummyNames.Add(new DummyName { Name = name, Language = l })).ToList();
                ctx.SaveChanges();
                ids = added.Select(d => d.Id).ToArray();
            }
            var lang = Wmt.GetAllLanguages().OrderBy(l => l.Id).First();
            var dns = ServiceLocator.Current.GetInstance<IDummyNamesService<DummyName>>();
            Assert.Equal(ids.Take(2), Wmt.GetDummyNames(lang).Where(d => d.Name == name).Select(d => d.Id));
            var byLang = dns.GetAllByLanguage(lang).Where(d => d.Name == name).ToList();
            Assert.Equal(ids.Take(2), byLang.Select(d => d.Id));
            // A null language gives null, not an empty list.
            Assert.Null(Wmt.GetDummyNames(null));

            var found = Wmt.FindDummyName(new DummyName { Id = ids[0] });
            Assert.Equal(name, found.Name);
            // An unknown id gives null.
            Assert.Null(Wmt.FindDummyName(new DummyName { Id = -1 }));
            // RemoveDummyName needs the SaveChanges after it to be written. Delete on the dummy
            // names service removes the second row, which leaves only the other language's row,
            // read through a fresh context.
            Wmt.RemoveDummyName(found);
            Wmt.SaveChanges();
            dns.Delete(byLang[1]);
            using (var ctx = new ValrelioContext())
                Assert.Equal(new[] { ids[2] }, ctx.DummyNames.Where(d => d.Name == name).Select(d => d.Id).ToArray());
        }

        [Fact]
        public void BackupCopiesDatabaseAndRenamesEarlierOne()
        {
            // The database is made on first use, as once the program has run
            Wmt.GetAllPatients();
            // Default settings, working folder elsewhere: the backups go into <data folder>/Backups, made here
            var workingFolder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.GetTempPath();
            try
            {
                AssertTwoBackupsIn(Path.Combine(StringConstants.ValrelioAppDataPath, "Backups"));
            }
            finally
            {
                Environment.CurrentDirectory = workingFolder;
            }

            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", "SetBackups");
            // This setting is changed and not restored, so backups made later in this process go
            // into SetBackups.
            VALRELIO.Properties.Settings.Default.ValrelioBackupFolder = folder;
            AssertTwoBackupsIn(folder);
        }

        private void AssertTwoBackupsIn(string folder)
        {
            // Two backups on the same day: the first gets the date name, and the second renames it
            // with -1 before copying. Ordinal order puts "-1.db" first because '-' sorts before
            // '.'. The fresh copy must match the live database file's size.
            var name = "Valrelio-" + DateTime.Now.ToString("yyMMdd");
            Assert.True(Wmt.BackupDB());
            Assert.True(Wmt.BackupDB());
            Assert.Equal(new[] { name + "-1.db", name + ".db" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            Assert.Equal(new FileInfo(AppFixture.DatabaseFile).Length, new FileInfo(Path.Combine(folder, name + ".db")).Length);
        }

        [Fact]
        public void RecentFingerPrintsComeNewestFirst()
        {
            // A 20 ms pause between adds gives each fingerprint a distinct time, so the two most
            // recent are the third and the second, newest first.
            var fps = Enumerable.Range(0, 3).Select(i =>
            {
                var fp = Wmt.AddFingerPrint(new FingerPrint { CpuId = "cpu" + i, BiosId = "bios", UserId = "user" });
                System.Threading.Thread.Sleep(20);
                return fp;
            }).ToList();
            Assert.Equal(new[] { fps[2].Id, fps[1].Id }, Wmt.GetRecentFingerPrints(2).Select(f => f.Id));
        }
    }
}
