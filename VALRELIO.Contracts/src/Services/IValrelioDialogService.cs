using System;
using System.Windows;
using GalaSoft.MvvmLight;

namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Opens the program's windows, dialogs and messages for the view models.
    /// </summary>
    public interface IValrelioDialogService
    {
        bool? ShowDialog(ViewModelBase viewModel, Window dialog);
        void ShowWindow(ViewModelBase viewModel, Window window);
        string OpenFileDialog(string defaultExt, string filter);
        void ShowErrorMessage(string myMessage, Exception ex);
    }
}
