// Stand-in for SQL Server Compact 4 (System.Data.SqlServerCe), which is Windows only and not
// served by the package registry. This SqlCeConnectionStringBuilder reads the data source of the
// SQLite connection string that now backs the application's database and gives the full path of
// the database file, expanding |DataDirectory| the way System.Data.SQLite does.

using System.Data.Common;
using System.IO;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Parses a connection string and tells which database file it points at.
    /// </summary>
    public sealed class SqlCeConnectionStringBuilder : DbConnectionStringBuilder
    {
        private const string DataDirectoryMacro = "|DataDirectory|";

        /// <summary>
        /// Creates a builder holding the keys of <paramref name="connectionString"/>.
        /// </summary>
        public SqlCeConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Gets the full path of the database file ("Data Source" or "DataSource" key), with
        /// |DataDirectory| expanded.
        /// </summary>
        public string DataSource
        {
            get
            {
                object value;
                if (!TryGetValue("Data Source", out value) && !TryGetValue("DataSource", out value))
                {
                    return string.Empty;
                }
                return ExpandFileName(Convert.ToString(value));
            }
        }

        /// <summary>
        /// Expands a leading |DataDirectory| from AppDomain data "DataDirectory" (else the
        /// application's base directory) and makes the path absolute, as System.Data.SQLite does
        /// when it opens the file. An empty name is returned unchanged.
        /// </summary>
        internal static string ExpandFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            if (fileName.StartsWith(DataDirectoryMacro, StringComparison.OrdinalIgnoreCase))
            {
                string directory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(directory))
                {
                    directory = AppDomain.CurrentDomain.BaseDirectory;
                }
                string rest = fileName.Substring(DataDirectoryMacro.Length).TrimStart(
                    Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                fileName = Path.Combine(directory, rest);
            }
            return Path.GetFullPath(fileName);
        }
    }
}
