using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of a report.
    /// </summary>
    public class ReportViewModel : ViewModelBase
    {
        public ReportViewModel()
        {
        }
    }
}
