// Stand-in for SQL Server Compact 4 (System.Data.SqlServerCe), which is Windows only and not
// served by the package registry; the application's database is a SQLite file instead. The
// netstandard build of System.Data.SQLite used here does not report a provider factory for a
// SQLiteConnection, so Entity Framework could not tell which provider a connection belongs to.
// This resolver gives it SQLiteFactory.Instance for such a connection.

using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Resolves the provider factory of a connection for Entity Framework.
    /// </summary>
    public sealed class SqliteProviderFactoryResolver : IDbProviderFactoryResolver
    {
        /// <summary>
        /// Returns <see cref="SQLiteFactory.Instance"/> for a <see cref="SQLiteConnection"/>;
        /// for any other connection, what EF's default resolver returns on .NET Framework 4.5 and
        /// later, <see cref="DbProviderFactories.GetFactory(DbConnection)"/>.
        /// </summary>
        public DbProviderFactory ResolveProviderFactory(DbConnection connection)
        {
            if (connection is SQLiteConnection)
            {
                return SQLiteFactory.Instance;
            }
            return DbProviderFactories.GetFactory(connection);
        }
    }
}
