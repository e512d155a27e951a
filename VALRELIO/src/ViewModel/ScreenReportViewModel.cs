using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the screen log report.
    /// </summary>
    public class ScreenReportViewModel : ViewModelBase
    {
        public ScreenReportViewModel()
        {
        }
    }
}
