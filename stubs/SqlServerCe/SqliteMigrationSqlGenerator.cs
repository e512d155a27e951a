// Stand-in for SQL Server Compact 4 (System.Data.SqlServerCe), which is Windows only and not
// served by the package registry; the application's database is a SQLite file instead. EF6 has
// no migration SQL generator for SQLite: this one turns the operations of a migration that
// creates a database into SQLite statements. Tables carry their foreign keys in CREATE TABLE
// (SQLite cannot add a constraint later), and __MigrationHistory rows are written as INSERTs
// with their values inlined. Any other operation throws NotSupportedException.

using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Generates SQLite statements for CreateTable, CreateIndex, AddForeignKey (folded into the
    /// dependent table's CREATE TABLE) and History operations.
    /// </summary>
    public sealed class SqliteMigrationSqlGenerator : MigrationSqlGenerator
    {
        private static readonly PrimitiveTypeKind[] IntegerKinds =
        {
            PrimitiveTypeKind.Byte, PrimitiveTypeKind.Int16, PrimitiveTypeKind.Int32, PrimitiveTypeKind.Int64
        };

        /// <inheritdoc />
        public override IEnumerable<MigrationStatement> Generate(
            IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            ProviderManifest = SqliteProviderServices.Instance.GetProviderManifest(providerManifestToken);
            List<MigrationOperation> operations = migrationOperations.ToList();
            var createdTables = new HashSet<string>(operations.OfType<CreateTableOperation>().Select(t => t.Name));
            ILookup<string, AddForeignKeyOperation> foreignKeys =
                operations.OfType<AddForeignKeyOperation>().ToLookup(k => k.DependentTable);
            var statements = new List<string>();
            foreach (MigrationOperation operation in operations)
            {
                switch (operation)
                {
                    case CreateTableOperation table:
                        statements.Add(CreateTable(table, foreignKeys[table.Name]));
                        break;
                    case AddForeignKeyOperation key when createdTables.Contains(key.DependentTable):
                        break;
                    case CreateIndexOperation index:
                        statements.Add(string.Format(
                            "CREATE {0}INDEX {1} ON {2} ({3})", index.IsUnique ? "UNIQUE " : string.Empty,
                            Quote(Table(index.Table) + "_" + index.Name), Quote(Table(index.Table)), Columns(index.Columns)));
                        break;
                    case HistoryOperation history:
                        statements.AddRange(history.CommandTrees.Select(tree => Inline(
                            SqliteProviderServices.Instance.CreateCommandDefinition(ProviderManifest, tree).CreateCommand())));
                        break;
                    // Every operation other than creating tables, indexes and foreign keys, or
                    // writing history rows, throws here. EF's SQL Server Compact migration
                    // generator also handles drops, added or altered columns and renames. A
                    // foreign key on a table that this migration does not create also ends here
                    // and throws, where that generator would emit an ALTER TABLE statement for it.
                    default:
                        throw new NotSupportedException(
                            "SQLite migrations do not support " + operation.GetType().Name + ".");
                }
            }
            return statements.Select(sql => new MigrationStatement { Sql = sql });
        }

        private string CreateTable(CreateTableOperation table, IEnumerable<AddForeignKeyOperation> foreignKeys)
        {
            IList<string> keyColumns = table.PrimaryKey?.Columns ?? new List<string>();
            ColumnModel identity = table.Columns.FirstOrDefault(c => c.IsIdentity && IntegerKinds.Contains(c.Type));
            bool inlineKey = identity != null && keyColumns.Count == 1 && keyColumns[0] == identity.Name;
            var parts = new List<string>(table.Columns.Select(c => Column(c, inlineKey && c == identity)));
            if (keyColumns.Count > 0 && !inlineKey)
            {
                parts.Add("PRIMARY KEY (" + Columns(keyColumns) + ")");
            }
            parts.AddRange(foreignKeys.Select(k => string.Format(
                "FOREIGN KEY ({0}) REFERENCES {1} ({2}){3}", Columns(k.DependentColumns), Quote(Table(k.PrincipalTable)),
                Columns(k.PrincipalColumns), k.CascadeDelete ? " ON DELETE CASCADE" : string.Empty)));
            return "CREATE TABLE " + Quote(Table(table.Name)) + " (\n    " + string.Join(",\n    ", parts) + "\n)";
        }

        private string Column(ColumnModel column, bool isRowId)
        {
            if (isRowId)
            {
                return Quote(column.Name) + " INTEGER PRIMARY KEY AUTOINCREMENT";
            }
            string type = column.StoreType ?? ProviderManifest.GetStoreType(column.TypeUsage).EdmType.Name;
            if (column.Type == PrimitiveTypeKind.Decimal)
            {
                type += string.Format("({0},{1})", column.Precision ?? 18, column.Scale ?? 2);
            }
            else if (column.MaxLength < int.MaxValue)
            {
                type += "(" + column.MaxLength + ")";
            }
            string sql = Quote(column.Name) + " " + type + (column.IsNullable == false ? " NOT NULL" : string.Empty);
            if (column.DefaultValueSql != null)
            {
                return sql + " DEFAULT (" + column.DefaultValueSql + ")";
            }
            return column.DefaultValue != null ? sql + " DEFAULT " + Literal(column.DefaultValue) : sql;
        }

        /// <summary>
        /// The command text with each parameter replaced by its value as an SQL literal.
        /// </summary>
        private static string Inline(DbCommand command)
        {
            Dictionary<string, object> values = command.Parameters.Cast<DbParameter>()
                .ToDictionary(p => p.ParameterName.TrimStart('@', ':', '$'), p => p.Value);
            return Regex.Replace(command.CommandText, @"[@:$](\w+)",
                m => values.TryGetValue(m.Groups[1].Value, out object value) ? Literal(value) : m.Value);
        }

        private static string Literal(object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    return "NULL";
                case string text:
                    return "'" + text.Replace("'", "''") + "'";
                case byte[] bytes:
                    return "X'" + BitConverter.ToString(bytes).Replace("-", string.Empty) + "'";
                case Guid guid:
                    return Literal(guid.ToByteArray());
                case bool flag:
                    return flag ? "1" : "0";
                case DateTime time:
                    return Literal(time.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture));
                case IFormattable number:
                    return number.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return Literal(value.ToString());
            }
        }

        /// <summary>
        /// SQLite has no schemas: "dbo.Orders" becomes "Orders", as the SQLite EF6 provider names it in queries.
        /// </summary>
        private static string Table(string name)
        {
            return name.Substring(name.IndexOf('.') + 1);
        }

        private static string Columns(IEnumerable<string> names)
        {
            return string.Join(", ", names.Select(Quote));
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
