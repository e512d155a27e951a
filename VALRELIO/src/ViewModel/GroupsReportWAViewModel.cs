using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the comparison groups report with weighted averages.
    /// </summary>
    public class GroupsReportWAViewModel : ViewModelBase
    {
        public GroupsReportWAViewModel()
        {
        }
    }
}
