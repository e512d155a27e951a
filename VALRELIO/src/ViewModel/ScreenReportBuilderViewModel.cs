using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of building the screen log report.
    /// </summary>
    public class ScreenReportBuilderViewModel : ViewModelBase
    {
        public ScreenReportBuilderViewModel()
        {
        }
    }
}
