using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of building a report.
    /// </summary>
    public class ReportBuilderViewModel : ViewModelBase
    {
        public ReportBuilderViewModel()
        {
        }
    }
}
