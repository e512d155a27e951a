/*
 * Tests the image check of a language by building its image folders on disk. Each test instance
 * gets a language with its own unique name, so its folders under the common and app-data image
 * roots start empty. Fill writes a one-byte file for every instruction image, and for every
 * per-question item image in each subtest folder, using the question list from the WMT service
 * that the fixture's locator provides. The tests then damage one file, or drop a whole common
 * folder and fill the app-data root, and read the result of CheckWmtImages.AllImagesPresent.
 */
using System;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using VALRELIO.Helpers;
using Xunit;

namespace VALRELIO.Tests
{
    /// <summary>
    /// The images are made at the paths the code combines (e.g. "ListPresentation\"): under Mono
    /// without MONO_IOMAP the backslash is part of the folder's name.
    /// </summary>
    [Collection("App")]
    public class CheckWmtImagesTests
    {
        /// <summary>
        /// A new Guid for each instance gives each test its own folder name, so files left by an
        /// earlier test never satisfy a later check.
        /// </summary>
        private readonly Language _language = new Language { Name = "Img" + Guid.NewGuid().ToString("N") };

        private string Common { get { return Path.Combine(StringConstants.WmtCommonImagesPath, _language.Name); } }

        private string AppData { get { return Path.Combine(StringConstants.BaseWmtAppDataImagesPath, _language.Name); } }

        /// <summary>
        /// Creates the folder first, since WriteAllBytes needs it to exist; each file holds one
        /// byte, so it is neither missing nor empty.
        /// </summary>
        private static void Write(string folder, params string[] names)
        {
            Directory.CreateDirectory(folder);
            foreach (var name in names)
                File.WriteAllBytes(Path.Combine(folder, name), new byte[] { 1 });
        }

        /// <summary>Every image a language needs, QNum_Item.png for the items of each subtest</summary>
        private static void Fill(string language)
        {
            Write(Path.Combine(language, @"Instructions\"), "DRInstructions.png", "FRInstructions.png", "IRDRInstructions.png", "IRInstructions.png",
                "LDFRInstructions.png", "ListPresentationInstructions.png", "ListPresentationInstructions2.png", "MCInstructions.png",
                "MCTestInstructions.png", "PAInstructions.png", "Password.png");
            // For each question, the two-item folders (ListPresentation, PA, FR) need Prompt and
            // Target, IRDR adds the four foils, and MC adds Bizarre and the two extras, nine names
            // in all. Each name is QNum_Item.png, such as 7_DTF7.png, which a theory below
            // damages.
            foreach (var q in ServiceLocator.Current.GetInstance<IWmtService>().GetQsSortedByQNum())
            {
                Func<WmtQItem[], string[]> names = items => items.Select(i => q.QNum + "_" + i.Item + ".png").ToArray();
                var two = new[] { q.Prompt, q.Target };
                var six = two.Concat(new[] { q.Foil, q.TFoil, q.DFoil, q.DTFoil }).ToArray();
                foreach (var folder in new[] { @"ListPresentation\", @"PA\", @"FR\" })
                    Write(Path.Combine(language, folder), names(two));
                Write(Path.Combine(language, @"IRDR\"), names(six));
                Write(Path.Combine(language, @"MC\"), names(six.Concat(new[] { q.Bizarre, q.Extra1, q.Extra2 }).ToArray()));
            }
        }

        [Fact]
        public void AllImagesOfALanguageArePresent()
        {
            // Nothing exists for this language before Fill, so the check must fail first; this
            // shows that the true result after Fill comes from the files written.
            Assert.False(new CheckWmtImages(_language).AllImagesPresent());
            Fill(Common);
            Assert.True(new CheckWmtImages(_language).AllImagesPresent());
        }

        /// <summary>
        /// Each case damages one file in a different way: a rename to lowercase (so the check is
        /// expected to match letter case), a zero-byte file, or a deletion. Any one of these must
        /// make the check fail.
        /// </summary>
        [Theory]
        [InlineData(@"Instructions\", "Password.png", "rename")]
        [InlineData(@"IRDR\", "7_DTF7.png", "rename")]
        [InlineData(@"MC\", "20_XB20.png", "empty")]
        [InlineData(@"FR\", "20_T20.png", "delete")]
        public void AMissingOrEmptyImageFailsTheCheck(string folder, string name, string how)
        {
            Fill(Common);
            var file = Path.Combine(Path.Combine(Common, folder), name);
            if (how == "empty")
                File.WriteAllBytes(file, new byte[0]);
            else if (how == "rename")
                File.Move(file, Path.Combine(Path.Combine(Common, folder), name.ToLowerInvariant()));
            else
                File.Delete(file);
            Assert.False(new CheckWmtImages(_language).AllImagesPresent());
        }

        /// <summary>
        /// Removing one whole common folder and filling the app-data root for the same language
        /// must still pass, so the check is expected to fall back on the app-data images when the
        /// common set is incomplete.
        /// </summary>
        [Theory]
        [InlineData(@"Instructions\")]
        [InlineData(@"MC\")]
        public void TheAppDataImagesServeWhenTheCommonOnesAreIncomplete(string commonFolderMissing)
        {
            Fill(Common);
            Directory.Delete(Path.Combine(Common, commonFolderMissing), true);
            Fill(AppData);
            Assert.True(new CheckWmtImages(_language).AllImagesPresent());
        }
    }
}
