namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Services of the comparison groups.
    /// </summary>
    public interface IGroupsService
    {
    }
}
