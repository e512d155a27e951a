/*
 * Sets up one process-wide SimpleIoc container for the app and hands out its objects to XAML and
 * to Cleanup. The static constructor first points ServiceLocator at SimpleIoc.Default, then
 * registers the services, the navigation service and the view models, in that order. MainViewModel
 * is the only one built during registration; the rest are built on the first request. Each
 * instance property then reads its view model back through ServiceLocator. At shutdown, Cleanup
 * fetches the IKeyMouseHookManager from the same container and calls AllowAll on it.
 */
using System;
using System.Reflection;
using System.Windows;

using GalaSoft.MvvmLight.Ioc;

using CommonServiceLocator;

using VALRELIO.Contracts;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Services;

using VALRELIO.Helpers;
using VALRELIO.Services;
using VALRELIO.Model;
using WMT.ViewModel;

using log4net;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// Registers every service and view model in SimpleIoc once, when the class is first used. Each
    /// view model is exposed as a property for XAML to bind to.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so Log is ready when
        /// the catch blocks below use it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	
        /// <summary>
        /// Initializes the <see cref="ViewModelLocator"/> class.
        /// </summary>
        static ViewModelLocator()
        {
          // The runtime runs this once, before the first instance is created or any static member
          // is used. Catching everything here keeps a failure from turning into a
          // TypeInitializationException, which would make every later use of ViewModelLocator
          // throw.
          try
          {
            // Must run first, because every GetInstance call here and in the properties below goes
            // through this provider.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Creation is lazy, so registration order only matters for objects created at
            // registration time.
            SimpleIoc.Default.Register<IDummyNamesService<DummyName>, DummyNamesService>();
            // Each interface maps to one concrete class. SimpleIoc builds that class on the first
            // request, fills its constructor from other registrations and then reuses the same
            // object.
            SimpleIoc.Default.Register<IPatientsService, PatientsService>();
            // SimpleIoc reuses one DialogService, so its ViewModel and DialogWindow properties are
            // shared by every consumer. They hold whatever the most recent ShowDialog or
            // ShowWindow call stored.
            SimpleIoc.Default.Register<IValrelioDialogService, DialogService>();
            SimpleIoc.Default.Register<ITestService, TestService>();
            SimpleIoc.Default.Register<IWmtService, WmtService>();
            SimpleIoc.Default.Register<IValrelioService, ValrelioService>();
            SimpleIoc.Default.Register<IAuthenticationService, AuthenticationService>();
            // Cleanup fetches this same registration at shutdown to call AllowAll.
            SimpleIoc.Default.Register<IKeyMouseHookManager, KeyMouseHookManager>();
            SimpleIoc.Default.Register<IImportService, ImportService>();
            SimpleIoc.Default.Register<IGroupsService, GroupsService>();
            SimpleIoc.Default.Register<IXpsService, XpsService>();
            // Both types are named in full from VALRELIO.Contracts.Services. That ties this
            // registration to that namespace's ChartService, whatever other namespaces the using
            // directives bring in.
            SimpleIoc.Default.Register<VALRELIO.Contracts.Services.IChartService, VALRELIO.Contracts.Services.ChartService>();
            SimpleIoc.Default.Register<IDBVersionService, DBVersionService>();
            SimpleIoc.Default.Register<IPlugInHost, PlugInHost>();

            // Runs before MainViewModel is registered with immediate creation, so
            // IFrameNavigationService is already resolvable if that constructor asks for it.
            SetupNavigation();

            // Registered so that TestViewModel can resolve it from the locator when it refreshes
            // plug-ins.
            SimpleIoc.Default.Register<Bootstrapper>();
            // The true argument creates MainViewModel right now. Every service its constructor
            // needs must already be registered above this line.
            SimpleIoc.Default.Register<MainViewModel>(true);
            // This and each later Register call without true does not construct anything.
            // SimpleIoc builds the view model on the first request, such as the first read of its
            // property below.
            SimpleIoc.Default.Register<TestViewModel>();
            SimpleIoc.Default.Register<PatientsViewModel>();
            SimpleIoc.Default.Register<ModifyDummyNamesViewModel>();
            SimpleIoc.Default.Register<ExampleViewModel>();
            SimpleIoc.Default.Register<DialogViewModel>();
            SimpleIoc.Default.Register<PasswordViewModel>();
            SimpleIoc.Default.Register<CountdownViewModel>();
            SimpleIoc.Default.Register<TimingInfoViewModel>();
            SimpleIoc.Default.Register<AboutViewModel>();
            SimpleIoc.Default.Register<NewPatientViewModel>();
            SimpleIoc.Default.Register<ChangePatientViewModel>();
            SimpleIoc.Default.Register<ChangeLanguageViewModel>();
            SimpleIoc.Default.Register<OralWmtViewModel>();
            SimpleIoc.Default.Register<CreatePasswordViewModel>();
            SimpleIoc.Default.Register<ChangePasswordViewModel>();
            SimpleIoc.Default.Register<PreferencesViewModel>();
            SimpleIoc.Default.Register<RegCodeViewModel>();
            SimpleIoc.Default.Register<PasswordResetViewModel>();
            SimpleIoc.Default.Register<AddLanguagesViewModel>();

            // Registering a view model here does not by itself make it reachable from XAML. For a
            // binding to go through the locator, it also needs a property below.
            SimpleIoc.Default.Register<ImportViewModel>();
            SimpleIoc.Default.Register<ReportBuilderViewModel>();
            SimpleIoc.Default.Register<GroupsViewModel>();
            SimpleIoc.Default.Register<ReportViewModel>();
            SimpleIoc.Default.Register<PatientReportViewModel>();
            SimpleIoc.Default.Register<GroupsReportViewModel>();
            SimpleIoc.Default.Register<GroupsReportWAViewModel>();
            SimpleIoc.Default.Register<ChartBuilderViewModel>();
            SimpleIoc.Default.Register<ChartPreviewViewModel>();
            SimpleIoc.Default.Register<SelectBaseGroupViewModel>();
            SimpleIoc.Default.Register<ChartViewModel>();
            SimpleIoc.Default.Register<ChartCopyViewModel>();
            SimpleIoc.Default.Register<PerQuestionReportViewModel>();
            SimpleIoc.Default.Register<PerQuestionReportBuilderViewModel>();
            SimpleIoc.Default.Register<ScreenReportViewModel>();
            SimpleIoc.Default.Register<ScreenReportBuilderViewModel>();
          }
          catch (TargetInvocationException ex)
          {
            // design mode, or a view model created here (MainViewModel) whose constructor threw
            Log.Error("ViewModelLocator.cs Exception", ex);
          }
          catch (Exception ex)
          {
            // Other failures are only logged. Registrations made before the failure remain, and
            // GetInstance for a type never reached throws later.
            Log.Error("ViewModelLocator.cs Exception",ex);
          }
        }

        /// <summary>
        /// The key strings are the names callers navigate by and must match exactly. The paths are
        /// relative URIs to the XAML pages.
        /// </summary>
        private static void SetupNavigation()
        {
            // The service is built and configured here, not by the container, so the page map is
            // complete before anything can resolve it.
            var nav = new FrameNavigationService();
            nav.Configure("PatientDetailsView", new Uri("../View/PatientDetailsView.xaml", UriKind.Relative));
            nav.Configure("PatientsView", new Uri("../View/PatientsView.xaml", UriKind.Relative));
            nav.Configure("ModifyDummyNamesView", new Uri("../View/ModifyDummyNamesView.xaml", UriKind.Relative));
            nav.Configure("TestView", new Uri("../View/TestView.xaml", UriKind.Relative));
            // To add a page, add a Configure call with a new key and its XAML path.
            nav.Configure("ExampleView", new Uri("../View/ExampleView.xaml", UriKind.Relative));

            // The factory always returns this one configured instance, so every consumer shares
            // the same page mappings.
            SimpleIoc.Default.Register<IFrameNavigationService>(() => nav);
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public MainViewModel Main
        {
            get
            {
              try
              {
                // Only Main is guarded. A failure here is logged and null is returned, so the
                // binding gets no DataContext instead of an exception.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
              }
              catch (Exception ex)
              {
                // The message goes only to the log. The user sees nothing, and the property
                // returns null.
                string msg = "Error getting MainViewModel from ServiceLocator.  This error will occur during Remote Debugging if you don't rebuild the solution each time before you run it with F5";
                Log.Error(msg, ex);
                return null;
              }
            }
        }

        /// <summary>
        /// Unlike Main, this getter and all those after it let any exception from GetInstance or a
        /// view model constructor pass straight to the caller or binding.
        /// </summary>
        public TestViewModel Test
        {
            get
            {
                // Returns the cached SimpleIoc instance, so the same view model object is reused
                // every time a view binds to this property.
                return ServiceLocator.Current.GetInstance<TestViewModel>();
            }
        }

        /// <summary>
        /// GetInstance is called with no key, so it returns the container's default instance of the
        /// type.
        /// </summary>
        public PatientsViewModel Patients
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PatientsViewModel>();
            }
        }

        /// <summary>
        /// Bindings use the property name DummyNames, not the type name ModifyDummyNamesViewModel.
        /// Renaming the property breaks any XAML that refers to it.
        /// </summary>
        public ModifyDummyNamesViewModel DummyNames
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ModifyDummyNamesViewModel>();
            }
        }

        public ExampleViewModel Example
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ExampleViewModel>();
            }
        }

        public DialogViewModel Dialog
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DialogViewModel>();
            }
        }

        public PasswordViewModel Password
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PasswordViewModel>();
            }
        }

        /// <summary>
        /// XAML reaches CountdownViewModel through the name DelayCountdown, so bindings must use
        /// that property name.
        /// </summary>
        public CountdownViewModel DelayCountdown
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CountdownViewModel>();
            }
        }

        public TimingInfoViewModel TimingInfo
        {
            get
            {
                return ServiceLocator.Current.GetInstance<TimingInfoViewModel>();
            }
        }

        public AboutViewModel About
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AboutViewModel>();
            }
        }

        public NewPatientViewModel NewPatient
        {
            get
            {
                return ServiceLocator.Current.GetInstance<NewPatientViewModel>();
            }
        }

        public ChangePatientViewModel ChangePatient
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ChangePatientViewModel>();
            }
        }

        public ChangeLanguageViewModel ChangeLanguage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ChangeLanguageViewModel>();
            }
        }

        public OralWmtViewModel OralWmt
        {
            get
            {
                return ServiceLocator.Current.GetInstance<OralWmtViewModel>();
            }
        }

        public CreatePasswordViewModel CreatePassword
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CreatePasswordViewModel>();
            }
        }

        public ChangePasswordViewModel ChangePassword
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ChangePasswordViewModel>();
            }
        }

        public PreferencesViewModel Preferences
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PreferencesViewModel>();
            }
        }

        public RegCodeViewModel RegCode
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RegCodeViewModel>();
            }
        }

        public PasswordResetViewModel PasswordReset
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PasswordResetViewModel>();
            }
        }

        public AddLanguagesViewModel AddLanguages
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AddLanguagesViewModel>();
            }
        }

        public ImportViewModel Import
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ImportViewModel>();
            }
        }

        public ReportBuilderViewModel ReportBuilder
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ReportBuilderViewModel>();
            }
        }

        public GroupsViewModel Groups
        {
            get
            {
                return ServiceLocator.Current.GetInstance<GroupsViewModel>();
            }
        }

        public ReportViewModel Report
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ReportViewModel>();
            }
        }

        public PatientReportViewModel PatientReport
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PatientReportViewModel>();
            }
        }

        public GroupsReportViewModel GroupsReport
        {
            get
            {
                return ServiceLocator.Current.GetInstance<GroupsReportViewModel>();
            }
        }

        /// <summary>
        /// Exposes the separately registered GroupsReportWAViewModel, which is a different object
        /// from the one GroupsReport returns.
        /// </summary>
        public GroupsReportWAViewModel GroupsReportWA
        {
            get
            {
                return ServiceLocator.Current.GetInstance<GroupsReportWAViewModel>();
            }
        }

        public ChartBuilderViewModel ChartBuilder
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ChartBuilderViewModel>();
            }
        }

        public ChartPreviewViewModel ChartPreview
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ChartPreviewViewModel>();
            }
        }

        public SelectBaseGroupViewModel SelectBaseGroup
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SelectBaseGroupViewModel>();
            }
        }

        public ChartViewModel Chart
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ChartViewModel>();
            }
        }

        public ChartCopyViewModel ChartCopy
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ChartCopyViewModel>();
            }
        }

        public PerQuestionReportViewModel PerQuestionReport
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PerQuestionReportViewModel>();
            }
        }

        public PerQuestionReportBuilderViewModel PerQuestionReportBuilder
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PerQuestionReportBuilderViewModel>();
            }
        }

        public ScreenReportViewModel ScreenReport
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ScreenReportViewModel>();
            }
        }

        /// <summary>
        /// The last property. It matches the last registration in the static constructor, and each
        /// registered view model above has exactly one property here.
        /// </summary>
        public ScreenReportBuilderViewModel ScreenReportBuilder
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ScreenReportBuilderViewModel>();
            }
        }

        /// <summary>
        /// Called at shutdown so input is never left blocked.
        /// </summary>
        public static void Cleanup()
        {
          // If IKeyMouseHookManager was never requested before, GetInstance builds it here just so
          // AllowAll can be called.
          try
          {
            // Any failure is swallowed, including a locator that was never set up, so Cleanup
            // never throws.
            ServiceLocator.Current.GetInstance<IKeyMouseHookManager>().AllowAll();
          }
          catch { }
        }
    }
}
