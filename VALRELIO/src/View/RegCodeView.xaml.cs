namespace VALRELIO.View
{
    using System.Windows;
    using Contracts.Interfaces;

    /// <summary>
    /// Interaction logic for RegCodeView.xaml
    /// </summary>
    public partial class RegCodeView : Window, ICloseable
    {
        public RegCodeView()
        {
            // Builds the XAML tree, assigning PsychNameTextBox and wiring Loaded; without this
            // call, Window_Loaded never runs.
            this.InitializeComponent();
        }
        /// <summary>
        /// Called when the window is loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // sets the focus on the psychologist name when the window is created
            this.PsychNameTextBox.Focus();
        }
    }
}
