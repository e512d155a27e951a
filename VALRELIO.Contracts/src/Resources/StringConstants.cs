using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace VALRELIO.Contracts.Resources
{
    /// <summary>
    /// The program's data folders. They lie under the common application data folder, or under the
    /// folder that the appSettings key "ValrelioDataRoot" names (relative to the program's folder).
    /// </summary>
    public static class StringConstants
    {
        private static readonly string DataRoot = GetDataRoot();

        /// <summary>Gets the folder of the licence files and the data of the program</summary>
        public static string ValrelioAppDataPath
        {
            get { return Path.Combine(DataRoot, "VALRELIO"); }
        }

        /// <summary>Gets the second folder that keeps a copy of the licence key</summary>
        public static string ValrelioObscureAppDataPath
        {
            get { return Path.Combine(DataRoot, "SoftwarePtg"); }
        }

        /// <summary>Gets the folder of the test images shared by all users</summary>
        public static string WmtCommonImagesPath
        {
            get { return Path.Combine(DataRoot, "VALRELIO Common", "Images", "WMT"); }
        }

        /// <summary>Gets the folder of the test images in the program's data</summary>
        public static string BaseWmtAppDataImagesPath
        {
            get { return Path.Combine(ValrelioAppDataPath, "Images", "WMT"); }
        }

        /// <summary>Gets the folder of the response logs, one CSV file per subtest</summary>
        public static string CsvRespFolder
        {
            get { return Path.Combine(ValrelioAppDataPath, "Logs", "Responses"); }
        }

        /// <summary>Gets the folder of the screen logs, one CSV file per screen log type</summary>
        public static string CsvScreenFolder
        {
            get { return Path.Combine(ValrelioAppDataPath, "Logs", "Screens"); }
        }

        /// <summary>
        /// Returns the first base path under which the relative path exists, else the relative path
        /// under the first base path.
        /// </summary>
        public static string GetPathFromPossibleBasePaths(string relativePath, params string[] basePaths)
        {
            var paths = basePaths.Select(b => Path.Combine(b, relativePath)).ToList();
            return paths.FirstOrDefault(File.Exists) ?? paths.First();
        }

        private static string GetDataRoot()
        {
            string root = ConfigurationManager.AppSettings["ValrelioDataRoot"];
            return string.IsNullOrEmpty(root)
                ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, root);
        }
    }
}
