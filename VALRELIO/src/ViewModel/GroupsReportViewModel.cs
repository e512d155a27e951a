using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the comparison groups report.
    /// </summary>
    public class GroupsReportViewModel : ViewModelBase
    {
        public GroupsReportViewModel()
        {
        }
    }
}
