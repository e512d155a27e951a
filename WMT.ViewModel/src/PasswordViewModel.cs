/*
 * Drives the password screen. On load it limits input to the mouse and certain password keys and
 * logs the page. OKCommand checks the entered password. On success it sends a navigation message
 * when the next subtest is PA and no admin abort is flagged, and otherwise a message to leave test
 * administration. On failure it clears the box and plays a sound.
 */
using System;
using System.IO;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using VALRELIO.Contracts.Helpers;
using VALRELIO.Contracts.Model;
using VALRELIO.Contracts.Model.ScreenLogs;
using VALRELIO.Contracts.Resources;
using VALRELIO.Contracts.Services;
using VALRELIO.Contracts.ViewModel;
using WMT.Helpers;
using System.Windows.Controls;

namespace WMT.ViewModel
{
    public class PasswordViewModel : PasswordViewModelBase
    {
        private static readonly ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public PasswordViewModel()
        {
            // The image name comes from the runtime type name with ViewModel removed, so this
            // class resolves Password.png under the language's Instructions folder.
            string path = Path.Combine(
                WmtResultInstance.Instance.WmtResult.Language.Name,
                "Instructions\\",
                this.GetType().Name.Replace("ViewModel", string.Empty) + ".png");
            this.InstructionsImageUriString = StringConstants.GetPathFromPossibleBasePaths(path, new string[] { StringConstants.WmtCommonImagesPath, StringConstants.BaseWmtAppDataImagesPath });
        }

        #region Public Properties

        /// <summary>
        /// Resolved from the service locator on every access rather than held.
        /// </summary>
        public IKeyMouseHookManager HookManager
        {
            get { return ServiceLocator.Current.GetInstance<IKeyMouseHookManager>(); }
        }

        public const string InstructionsImageUriStringPropertyName = "InstructionsImageUriString";
        private string _instructionsImageUriString = string.Empty;

        public string InstructionsImageUriString
        {
            get
            {
                return _instructionsImageUriString;
            }

            set
            {
                if (_instructionsImageUriString == value)
                {
                    return;
                }

                Set<string>(() => this.InstructionsImageUriString, ref _instructionsImageUriString, value);
            }
        }

        #endregion

        #region Commands

        private RelayCommand _loadedCommand;
        /// <summary>
        /// Gets the LoadedCommand.
        /// </summary>
        public RelayCommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                    ?? (_loadedCommand = new RelayCommand(
                    () =>
                    {
                        Log.Debug("START - calling AllowMouseAndSomePasswordKeys");
                        HookManager.AllowMouseAndSomePasswordKeys();
                        ScreenLog.WriteLog(this.Name, ScreenActions.PageLoad, WmtResultInstance.Instance.WmtResult);
                        Log.Debug("END");
                    }));
            }
        }


        private RelayCommand<PasswordBox> _okCommand;
        /// <summary>
        /// Gets the OKCommand.
        /// </summary>
        public RelayCommand<PasswordBox> OKCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand<PasswordBox>(
                    (PasswordBox pwdBox) =>
                    {
                        Log.Debug("START");
                        // Authenticate receives the PasswordBox itself, not a copied string.
                        if (Authenticate(pwdBox))
                        {
                            PasswordSuccess();
                        }
                        else
                        {
                            // Cleared so the next attempt starts empty.
                            pwdBox.Clear();
                            FeedbackSound.PlayWrongPassword();
                        }
                        Log.Debug("END");
                    }));
            }
        }

        #endregion

        #region Methods
        private void PasswordSuccess()
        {
            Log.Debug("START");
            WmtResultInstance.Instance.HoldAbortViewFocus = false;

            WmtResult result = WmtResultInstance.Instance.WmtResult;
            // Continues the test only when PA is next and the admin abort flag is not set. Every
            // other case leaves test administration with the current result.
            if (result.NextSubtest == WmtSubtestNames.PA && !result.IsAbortTestAdmin)
            {
                Messenger.Default.Send<NavigateSubtestMessage>(new NavigateSubtestMessage(this));
            }
            else
            {
                Messenger.Default.Send<LeaveTestAdminMessage>(new LeaveTestAdminMessage(result));
            }

            // Cleared after either message is sent, so a set abort flag affects only this one
            // successful entry.
            result.IsAbortTestAdmin = false;
            Log.Debug("END");
        }

        #endregion
    }
}
