using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using VALRELIO.Contracts.Resources;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// One word of a question (prompt, target, foils and the extra multiple-choice words).
    /// </summary>
    public class WmtQItem
    {
        public int Id { get; set; }

        public string Item { get; set; }

        /// <summary>
        /// Gets or sets the position of the word among the multiple-choice items
        /// </summary>
        public int MCIndex { get; set; }

        /// <summary>
        /// Gets or sets the image path of the word for the screen now shown
        /// </summary>
        [NotMapped]
        public string CurrentImageUriString { get; set; }

        /// <summary>
        /// Sets CurrentImageUriString to the image "QNum_Item.png" in the subtest folder of the
        /// language, under the common images path or else the app-data images path.
        /// </summary>
        public void SetCurrentImageUriString(string languageName, string subtestFolder, int qNum)
        {
            CurrentImageUriString = StringConstants.GetPathFromPossibleBasePaths(
                Path.Combine(languageName, subtestFolder, qNum + "_" + Item + ".png"),
                StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath);
        }

        public override string ToString()
        {
            return Item;
        }
    }
}
