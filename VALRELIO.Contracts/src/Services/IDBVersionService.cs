namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Versions of the database.
    /// </summary>
    public interface IDBVersionService
    {
    }
}
