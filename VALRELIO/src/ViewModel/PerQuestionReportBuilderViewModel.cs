using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of building the per-question report.
    /// </summary>
    public class PerQuestionReportBuilderViewModel : ViewModelBase
    {
        public PerQuestionReportBuilderViewModel()
        {
        }
    }
}
