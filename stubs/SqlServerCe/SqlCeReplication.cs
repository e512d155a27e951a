// Stand-in for SQL Server Compact 4 (System.Data.SqlServerCe), which is Windows only and not
// served by the package registry. This SqlCeReplication does no replication: it only keeps the
// subscriber connection string that the application sets and reads back.

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Holds a subscriber connection string; owns no resources.
    /// </summary>
    public sealed class SqlCeReplication : IDisposable
    {
        /// <summary>
        /// Gets or sets the connection string of the local (subscriber) database.
        /// </summary>
        public string SubscriberConnectionString { get; set; }

        /// <summary>
        /// Does nothing: there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
