using GalaSoft.MvvmLight;

namespace VALRELIO.ViewModel
{
    /// <summary>
    /// View model of the comparison groups.
    /// </summary>
    public class GroupsViewModel : ViewModelBase
    {
        public GroupsViewModel()
        {
        }
    }
}
