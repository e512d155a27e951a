using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the per-question report.
    /// </summary>
    public class PerQuestionReportViewModel : ViewModelBase
    {
        public PerQuestionReportViewModel()
        {
        }
    }
}
