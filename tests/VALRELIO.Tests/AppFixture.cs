using System;
using System.IO;
using VALRELIO.Contracts.Resources;
using VALRELIO.ViewModel;
using Xunit;

namespace VALRELIO.Tests
{
    /// <summary>
    /// Starts the program's joins as App does, on a new data folder (appSettings ValrelioDataRoot
    /// = TestData beside the tests): the database folder as DataDirectory, then the locator.
    /// </summary>
    public class AppFixture
    {
        public AppFixture()
        {
            var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData");
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            Directory.CreateDirectory(StringConstants.ValrelioAppDataPath);
            AppDomain.CurrentDomain.SetData("DataDirectory", StringConstants.ValrelioAppDataPath);
            Locator = new ViewModelLocator();
        }

        public ViewModelLocator Locator { get; private set; }

        public static string DatabaseFile
        {
            get { return Path.Combine(StringConstants.ValrelioAppDataPath, "Valrelio.db"); }
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
