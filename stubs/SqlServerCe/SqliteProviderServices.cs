// Stand-in for SQL Server Compact 4 (System.Data.SqlServerCe), which is Windows only and not
// served by the package registry; the application's database is a SQLite file instead. These
// Entity Framework provider services wrap those of System.Data.SQLite.EF6: the database is the
// file named in the connection string, which they look at, create (empty) and delete; tables are
// made by migrations through SqliteMigrationSqlGenerator. Everything else is delegated.
//
// Registered in app.config under entityFramework/providers with invariant name
// "System.Data.SQLite", they also serve SqliteProviderFactoryResolver and
// SqliteMigrationSqlGenerator to EF, so no code-based DbConfiguration is needed.

using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.Entity.Migrations.Sql;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// EF6 provider services for a database kept in a SQLite file.
    /// </summary>
    public sealed class SqliteProviderServices : DbProviderServices
    {
        /// <summary>
        /// The provider invariant name these services are registered and serve dependencies for.
        /// </summary>
        public const string ProviderInvariantName = "System.Data.SQLite";

        private static readonly string[] FileSuffixes = { string.Empty, "-journal", "-wal", "-shm" };

        private readonly DbProviderServices inner;

        private SqliteProviderServices()
        {
            inner = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
            AddDependencyResolver(new SingletonDependencyResolver<IDbProviderFactoryResolver>(
                new SqliteProviderFactoryResolver()));
            AddDependencyResolver(new SingletonDependencyResolver<Func<MigrationSqlGenerator>>(
                () => new SqliteMigrationSqlGenerator(), ProviderInvariantName));
        }

        /// <summary>
        /// The single instance, which EF looks up when it loads the provider from app.config.
        /// </summary>
        public static SqliteProviderServices Instance { get; } = new SqliteProviderServices();

        /// <inheritdoc />
        protected override DbCommandDefinition CreateDbCommandDefinition(
            DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return inner.CreateCommandDefinition(providerManifest, commandTree);
        }

        /// <inheritdoc />
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return inner.GetProviderManifestToken(connection);
        }

        /// <inheritdoc />
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return inner.GetProviderManifest(manifestToken);
        }

        /// <inheritdoc />
        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            inner.SetParameterValue(parameter, parameterType, value);
        }

        /// <summary>
        /// Tells whether the database file exists.
        /// </summary>
        protected override bool DbDatabaseExists(
            DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            return File.Exists(GetFilePath(connection));
        }

        /// <summary>
        /// Tells whether the database file exists, without building the store model.
        /// </summary>
        protected override bool DbDatabaseExists(
            DbConnection connection, int? commandTimeout, Lazy<StoreItemCollection> storeItemCollection)
        {
            return DbDatabaseExists(connection, commandTimeout, (StoreItemCollection)null);
        }

        /// <summary>
        /// Creates an empty database file (and its folder). EF's Database.Create() and
        /// migrations then create the tables through SqliteMigrationSqlGenerator.
        /// </summary>
        protected override void DbCreateDatabase(
            DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            string path = GetFilePath(connection);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            SQLiteConnection.CreateFile(path);
        }

        /// <summary>
        /// Deletes the database file with its journal files, after closing pooled connections.
        /// </summary>
        protected override void DbDeleteDatabase(
            DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            string path = GetFilePath(connection);
            SQLiteConnection.ClearAllPools();
            foreach (string suffix in FileSuffixes)
            {
                File.Delete(path + suffix);
            }
        }

        /// <summary>
        /// The full path of the connection's database file.
        /// </summary>
        private static string GetFilePath(DbConnection connection)
        {
            return new SqlCeConnectionStringBuilder(connection.ConnectionString).DataSource;
        }
    }
}
