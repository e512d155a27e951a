// Stand-in for SQL Server Compact 4 (System.Data.SqlServerCe), which is Windows only and not
// served by the package registry. This SqlCeParameter is a plain DbParameter that holds a name
// and a value. System.Data.SQLite accepts only its own sealed SQLiteParameter, so a command of
// the SQLite provider rejects this parameter at run time (an InvalidCastException).

using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A named command parameter with a value.
    /// </summary>
    public sealed class SqlCeParameter : DbParameter
    {
        /// <summary>
        /// Creates a parameter named <paramref name="name"/> holding <paramref name="value"/>.
        /// </summary>
        public SqlCeParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        /// <inheritdoc />
        public override DbType DbType { get; set; } = DbType.Object;

        /// <inheritdoc />
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        /// <inheritdoc />
        public override bool IsNullable { get; set; }

        /// <inheritdoc />
        public override string ParameterName { get; set; }

        /// <inheritdoc />
        public override int Size { get; set; }

        /// <inheritdoc />
        public override string SourceColumn { get; set; }

        /// <inheritdoc />
        public override bool SourceColumnNullMapping { get; set; }

        /// <inheritdoc />
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        /// <inheritdoc />
        public override object Value { get; set; }

        /// <inheritdoc />
        public override void ResetDbType()
        {
            DbType = DbType.Object;
        }
    }
}
