/*
 * Backs a test window that lists loaded plug-ins, relays window lifecycle events and tracks
 * full-screen state. Services arrive through the constructor, while the plug-in host and
 * bootstrapper are resolved from the service locator on each refresh. A refresh empties both the
 * local list and the host, reloads through the bootstrapper, then adds each plug-in and asks the
 * host to place it against this view model. Activation and deactivation are broadcast on the
 * default messenger, and closing calls AllowAll on the key and mouse hook manager. IsFullScreen is
 * derived from the WMT service's FastMode at construction and again when the Loaded command runs.
 */
using System.Reflection;
using System.Windows;
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;

using CommonServiceLocator;

using VALRELIO.Contracts;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Services;

using log4net;

namespace VALRELIO.ViewModel
{
    public class TestViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IFrameNavigationService _navigationService;
        private readonly IKeyMouseHookManager _keyHookManager;
        private readonly IWmtService _wmtService;
        private readonly IValrelioDialogService _dialogService;

        /// <summary>
        /// The collection instance is never replaced, only cleared and refilled by the refresh
        /// command, so bindings to it stay valid.
        /// </summary>
        public ObservableCollection<IPlugIn> TestPlugIns { get; private set; }

        public const string IsFullScreenPropertyName = "IsFullScreen";
        /// <summary>
        /// Starts true but is overwritten in the constructor from FastMode.
        /// </summary>
        private bool _isFullScreen = true;
        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            // MVVM Light's Set raises PropertyChanged only when the value actually changes.
            set { Set(() => IsFullScreen, ref _isFullScreen, value); }
        }

        public TestViewModel(IFrameNavigationService navigationService, IKeyMouseHookManager keyHookManager, IWmtService wmtService, IValrelioDialogService dialogService)
        {
            _navigationService = navigationService;
            _keyHookManager = keyHookManager;
            _wmtService = wmtService;
            _dialogService = dialogService;
            TestPlugIns = new ObservableCollection<IPlugIn>();
            // FastMode true gives IsFullScreen false, and FastMode false gives true.
            IsFullScreen = _wmtService.FastMode ? false : true;
        }

        private RelayCommand _refreshPlugInsCommand;

        public RelayCommand RefreshPlugInsCommand
        {
            get
            {
                // The command is created lazily on first access, and the same instance is returned
                // afterwards.
                return _refreshPlugInsCommand ?? (_refreshPlugInsCommand = new RelayCommand(
                                      () =>
                                      {
                                          // Both lists are emptied before Refresh is attempted, so
                                          // if Refresh throws they stay empty rather than keeping
                                          // the previous plug-ins.
                                          TestPlugIns.Clear();
                                          var pluginHost = ServiceLocator.Current.GetInstance<IPlugInHost>();
                                          pluginHost.Clear();
                                          var bootstrapper = ServiceLocator.Current.GetInstance<VALRELIO.Helpers.Bootstrapper>();
                                          try
                                          {
                                              bootstrapper.Refresh();
                                          }
                                          catch (System.Exception ex)
                                          {
                                              Log.Error("Error RefreshPlugInsCommand",ex);
                                              // The message box has no owner window, and the early
                                              // return leaves TestPlugIns and the host empty.
                                              MessageBox.Show(ex.Message);
                                              return;
                                          }
                                          foreach (var plugin in bootstrapper.PlugIns)
                                          {
                                              TestPlugIns.Add(plugin);
                                              // Each plug-in is added to the bound list first and
                                              // then handed to the host together with this view
                                              // model.
                                              pluginHost.PlacePlugIn(plugin, this);
                                          }
                                      }));
            }
        }
        private RelayCommand _activatedCommand;

        public RelayCommand ActivatedCommand
        {
            get
            {
                return _activatedCommand ?? (_activatedCommand = new RelayCommand(
                                      () =>
                                      {
                                          // Every recipient registered for
                                          // TestWindowActivationMessage on the default messenger
                                          // receives this.
                                          Messenger.Default.Send(new TestWindowActivationMessage(ActivationStates.ACTIVATED));
                                      }));
            }
        }
        private RelayCommand _deactivatedCommand;

        public RelayCommand DeactivatedCommand
        {
            get
            {
                return _deactivatedCommand ?? (_deactivatedCommand = new RelayCommand(
                                      () =>
                                      {
                                          // Same broadcast as activation, with the DEACTIVATED
                                          // state.
                                          Messenger.Default.Send(new TestWindowActivationMessage(ActivationStates.DEACTIVATED));
                                      }));
            }
        }
        private RelayCommand _loadedCommand;

        public RelayCommand LoadedCommand
        {
            get
            {
                return _loadedCommand ?? (_loadedCommand = new RelayCommand(
                                      () =>
                                      {
                                          // Recomputed whenever this command runs, so a FastMode
                                          // value changed after construction is picked up here.
                                          IsFullScreen = _wmtService.FastMode ? false : true;
                                      }));
            }
        }

        private RelayCommand _closingCommand;

        public RelayCommand ClosingCommand
        {
            get
            {
                return _closingCommand ?? (_closingCommand = new RelayCommand(
                                      () =>
                                      {
                                          // Runs when the window is closing; it is the only place
                                          // this view model uses the hook manager.
                                          _keyHookManager.AllowAll();
                                      }));
            }
        }
    }
}
