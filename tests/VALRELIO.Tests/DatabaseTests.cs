/*
 * Checks that the first context creates and seeds the database file, and that the Sort extension
 * orders an ObservableCollection in place.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Data.Entity;
using System.Linq;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using Xunit;

namespace VALRELIO.Tests
{
    /// <summary>
    /// Tests in the "App" collection share one fixture and never run in parallel with each other.
    /// </summary>
    [Collection("App")]
    public class DatabaseTests
    {
        [Fact]
        public void FirstUseCreatesAndSeedsTheDatabase()
        {
            using (var context = new ValrelioContext())
            {
                Assert.Equal(18, context.Languages.Count());
                Assert.Single(context.Languages.Where(l => l.IsDefault));
                var tbi = context.Diagnoses.Include(d => d.SubDiagnoses).Single();
                Assert.Equal(Diagnosis.TBI, tbi.Name);
                Assert.Contains(tbi.SubDiagnoses, s => s.Name == Diagnosis.SevereAbnormal);
                // Sorted question numbers must be exactly 1 to 20, so a gap or a duplicate fails.
                Assert.Equal(Enumerable.Range(1, 20), context.WmtQs.OrderBy(q => q.QNum).Select(q => q.QNum));
                Assert.NotNull(context.WmtQs.First().Extra2);
            }
            // The file is checked after the context is disposed, at the path the fixture holds.
            Assert.True(File.Exists(AppFixture.DatabaseFile));
        }

        [Fact]
        public void SortKeepsEqualValuesTogether()
        {
            var values = new ObservableCollection<int> { 3, 1, 2, 1 };
            // Duplicates survive the sort: both 1s stay, giving 1, 1, 2, 3.
            values.Sort();
            Assert.Equal(new[] { 1, 1, 2, 3 }, values);
        }
    }
}
