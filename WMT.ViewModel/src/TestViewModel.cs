/*
 * Base for the test screens. It takes the current WmtResult from the shared instance and gives it
 * the default language when it has none. Services are resolved on demand. SetNextSubtestCommand
 * wraps the virtual ExecuteSetNextSubtestCommand, which subclasses override.
 */
using log4net;
using VALRELIO.Contracts.ViewModel;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using VALRELIO.Contracts.Model;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Command;

namespace WMT.ViewModel
{
    public abstract class TestViewModel : ValrelioViewModelBase
    {
        private WmtResult _wmtResult;

        public TestViewModel()
            : base()
        {
            // Set WmtResult
            this.WmtResult = WmtResultInstance.Instance.WmtResult;
            // Runs before subclass constructors, which read Language.Name to build image paths.
            if (_wmtResult.Language == null)
            {
                this.WmtResult.Language = this.WmtService.GetDefaultLanguage();
            }
        }

        #region Public Properties

        /// <summary>
        /// Resolved from the service locator on every access.
        /// </summary>
        public IWmtService WmtService { 
            get { return ServiceLocator.Current.GetInstance<IWmtService>(); }
        }

        public IKeyMouseHookManager KeyHookManager { 
            get { return ServiceLocator.Current.GetInstance<IKeyMouseHookManager>(); }
        }

        public WmtResult WmtResult
        {
            get
            {
                return _wmtResult;
            }

            set
            {
                if (_wmtResult == value)
                {
                    return;
                }

                Set<WmtResult>(() => this.WmtResult, ref _wmtResult, value);
            }
        }

        #endregion

        #region Commands
        private RelayCommand _setNextSubtestCommand;
        /// <summary>
        /// Gets the SetNextSubtestCommand.
        /// </summary>
        public RelayCommand SetNextSubtestCommand
        {
            get
            {
                return _setNextSubtestCommand
                    ?? (_setNextSubtestCommand = new RelayCommand(ExecuteSetNextSubtestCommand));
            }
        }
        #endregion

        #region Virtual Methods
        /// <summary>
        /// Does nothing here; subclasses set NextSubtest and save.
        /// </summary>
        protected virtual void ExecuteSetNextSubtestCommand(){ }
        #endregion
    }
}
