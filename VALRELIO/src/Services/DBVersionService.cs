using VALRELIO.Contracts.Services;

namespace VALRELIO.Services
{
    /// <summary>
    /// Versions of the database.
    /// </summary>
    public class DBVersionService : IDBVersionService
    {
        public DBVersionService()
        {
        }
    }
}
