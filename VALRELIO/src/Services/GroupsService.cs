using VALRELIO.Contracts.Services;

namespace VALRELIO.Services
{
    /// <summary>
    /// Services of the comparison groups.
    /// </summary>
    public class GroupsService : IGroupsService
    {
        public GroupsService()
        {
        }
    }
}
