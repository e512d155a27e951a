/*
 * Runs at start-up. It configures logging, creates the data folder and sets it as DataDirectory,
 * and checks the licence file. The main window, bound to the locator's Main view model, is shown
 * only with an active licence, possibly after the registration dialog. Both windows take their
 * view models from the locator in the application resources, and Exit hands clean-up to the
 * locator.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Licensing.Model;
using Licensing.Services;
using log4net;
using VALRELIO.Contracts.Resources;
using VALRELIO.View;
using VALRELIO.ViewModel;

namespace VALRELIO
{
    /// <summary>
    /// Starts the program: the database lies in the program's data folder, the licence is checked
    /// (an inactive one opens the registration window first), then the main window opens.
    /// </summary>
    public partial class App : Application
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // log4net reads its configuration from the application config file here, before the
            // first Log call; otherwise START would not be logged.
            log4net.Config.XmlConfigurator.Configure();
            Log.Info("START");
            // CreateDirectory does nothing if the folder already exists. DataDirectory is set
            // before any window or view model is created.
            Directory.CreateDirectory(StringConstants.ValrelioAppDataPath);
            AppDomain.CurrentDomain.SetData("DataDirectory", StringConstants.ValrelioAppDataPath);

            var locator = (ViewModelLocator)Resources["Locator"];
            if (new CheckRegistration().ValidateLicenseFromFile() != LicenseStatus.Active)
            {
                // ShowDialog blocks until the registration window closes. Its outcome is then read
                // back from the same RegCode view model.
                new RegCodeView { DataContext = locator.RegCode }.ShowDialog();
                if (locator.RegCode.Status != LicenseStatus.Active)
                {
                    Log.Info("END: no active licence");
                    // Shutdown raises Exit, so the locator clean-up still runs. The return keeps
                    // the main window from being created.
                    Shutdown();
                    return;
                }
            }

            MainWindow = new MainWindow { DataContext = locator.Main };
            // Set only once MainWindow refers to the main window, so closing that window is what
            // ends the program.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
            Log.Info("END");
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ViewModelLocator.Cleanup();
        }
    }
}
