using System.IO;

namespace VALRELIO.Contracts.Helpers
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Renames a file to its name with the first free number appended, e.g. "a-1.sdf", so a
        /// new file can take its name.
        /// </summary>
        public static void RenameFileToAppended(string fullPath)
        {
            string folder = Path.GetDirectoryName(fullPath);
            string name = Path.GetFileNameWithoutExtension(fullPath);
            string extension = Path.GetExtension(fullPath);
            int number = 1;
            string newPath;
            while (File.Exists(newPath = Path.Combine(folder, name + "-" + number + extension)))
            {
                number++;
            }
            File.Move(fullPath, newPath);
        }
    }
}
