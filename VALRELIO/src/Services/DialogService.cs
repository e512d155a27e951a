/*
 * Shows WPF message boxes, modal dialogs, modeless windows and the open-file dialog for the
 * dialog-service contract, writing debug log entries around each call. Both ShowDialog overloads
 * end in the public one, which makes the dialog owned by and centered on the application main
 * window. If WPF's ShowDialog throws, that method logs the error and returns null. ViewModel and
 * DialogWindow keep whatever the latest call passed in and are overwritten by the next one.
 * ShowAndLogError calls ShowErrorMessage, which builds the text and calls ShowMessageBox.
 */
using System;
using System.Text;
using System.Reflection;
using System.Windows;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using VALRELIO.Contracts.Services;

using log4net;
using Microsoft.Win32;

namespace VALRELIO.Services
{
    public class DialogService : IValrelioDialogService
    {
		/// <summary>
		/// One static logger, named after the declaring type, is shared by every instance.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
        /// <summary>
        /// Set only by the explicit ShowDialog(viewModel, dialog) and ShowWindow members.
        /// </summary>
        public ViewModelBase ViewModel { get; set; }
        public Window DialogWindow { get; set; }

        public MessageBoxResult ShowMessageBox(String content, String title, MessageBoxButton buttons, MessageBoxImage image = MessageBoxImage.None)
        {
            Log.Debug("START");
		    Log.Debug("END");
            // Passing the main window as owner makes the box modal to it; the return value is the
            // button the user pressed.
            return MessageBox.Show(Application.Current.MainWindow, content, title, buttons, image);
        }

        bool? IValrelioDialogService.ShowDialog(ViewModelBase viewModel, Window dialog)
        {
            Log.Debug("START viewModel:" + viewModel);
            ViewModel = viewModel;
            // The DataContext is assigned before the window is shown, so its bindings resolve
            // against the view model from the first layout pass.
            dialog.DataContext = ViewModel;
		    Log.Debug("END");
            return ShowDialog(dialog);
        }

        public bool? ShowDialog(Window dialog)
        {
            Log.Debug("START dialog:" + dialog);
            DialogWindow = dialog;
            // CenterOwner needs an Owner to center on, which the next line supplies before the
            // window is shown.
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.Owner = Application.Current.MainWindow;

            dialog.ShowInTaskbar = false;
            // Stays null when ShowDialog throws, so callers get the same null for a failure as for
            // a dialog closed without a result.
            bool? retVal = null;
                try
                {
                    retVal = dialog.ShowDialog();
                }
                catch (Exception ex)
                {
                    Log.Error("Error showing dialog", ex);
                }
            Log.Debug("END retVal:" + retVal);
            return retVal; 
        }

        /// <summary>
        /// Unlike the dialog path, this neither sets the window's DataContext nor assigns an owner,
        /// and Show returns at once without waiting.
        /// </summary>
        void IValrelioDialogService.ShowWindow(ViewModelBase viewModel, Window window)
        {
            Log.Debug("START viewModel:" + viewModel);
            DialogWindow = window;
            ViewModel = viewModel;
            window.Show();
            Log.Debug("END");
        }

        string IValrelioDialogService.OpenFileDialog(string defaultExt, string filter) {
            Log.Debug("START");
            // Create OpenFileDialog 
            OpenFileDialog dlg = new OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = defaultExt;
            // A catch-all entry is always appended, e.g. "CSV|*.csv" becomes "CSV|*.csv|All
            // Files|*.*".
            dlg.Filter = filter + "|All Files|*.*";

            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();


            // Return the selected file name 
            if (result == true)
            {
                Log.Debug("END dlg.FileName:" + dlg.FileName);
                return dlg.FileName;
            }
            Log.Debug("END");
            // Null signals that the user cancelled or closed the dialog.
            return null;
        }

        public void ShowErrorMessage(string myMessage, Exception ex)
        {
            Log.Debug("START myMessage:" + myMessage);
            var bldr = new StringBuilder(myMessage);
            // For example, "Load failed" with ex.Message "bad row" gives "Load failed", a line
            // break, then "bad row" followed by a line break.
            bldr.AppendLine("\r\n" + ex.Message);
            if (ex.InnerException != null)
            {
                // The inner exception is appended through its ToString, so its type and stack
                // trace appear in the box as well.
                bldr.AppendLine("\r\n" + ex.InnerException);
            }
            ShowMessageBox(bldr.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            Log.Debug("END bldr.ToString():" + bldr.ToString());
        }

        public void ShowAndLogError(string myMessage, Exception ex)
        {
            Log.Debug("START myMessage:" + myMessage);
            ShowErrorMessage(myMessage, ex);
            // ShowErrorMessage blocks until the box is closed, so this error entry is only written
            // after the user dismisses it.
            Log.Error(myMessage, ex);
		    Log.Debug("END");
        }
    }
}
