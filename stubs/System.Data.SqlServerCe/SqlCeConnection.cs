// Stand-in for SQL Server Compact's ADO.NET provider, handing on to SQLite through Mono.Data.Sqlite:
// SqlCeConnection opens the .sdf file (an SQLite file here) and keeps what the other classes share:
// the table schemas and the running of the SQL they generate.
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to one database file, given as <c>Data Source="&lt;path&gt;"; LCID=1033;</c> (LCID is ignored).
    /// </summary>
    public class SqlCeConnection : IDisposable
    {
        #region Fields

        /// <summary>The SQLite connection everything is handed on to.</summary>
        internal readonly SqliteConnection Sqlite;

        /// <summary>Table schemas read so far, by name without case.</summary>
        private readonly Dictionary<string, SqlCeTable> Tables = new Dictionary<string, SqlCeTable>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Names of the bit columns of all tables, built when Text SQL first needs it.</summary>
        private HashSet<string> BitColumns;

        #endregion

        #region Public members

        /// <summary>
        /// Keeps the file path of the connection string; the file is opened by Open.
        /// </summary>
        public SqlCeConnection(string connection_string)
        {
            Sqlite = new SqliteConnection(GetSqliteConnectionString(GetDataSource(connection_string), true));
        }

        /// <summary>
        /// Open or Closed.
        /// </summary>
        public ConnectionState State
        {
            get
            {
                return Sqlite.State;
            }
        }

        /// <summary>
        /// Opens the file; a missing file (or one that is no database) throws instead of being created.
        /// </summary>
        public void Open()
        {
            Sqlite.Open();
        }

        /// <summary>
        /// Closes the file; closing twice is harmless. The WAL is written back into the file first, so that
        /// the .sdf alone holds every change (a caller may copy it next) even if another connection stays open.
        /// </summary>
        public void Close()
        {
            ResetSchema();
            if (Sqlite.State == ConnectionState.Open)
            {
                try
                {
                    Execute("PRAGMA wal_checkpoint(TRUNCATE)", null);
                }
                catch (SqliteException)
                {
                }
            }
            Sqlite.Close();
        }

        /// <summary>
        /// Closes the file and releases the SQLite connection.
        /// </summary>
        public void Dispose()
        {
            Close();
            Sqlite.Dispose();
        }

        /// <summary>
        /// A command on this connection, to be given its CommandType and CommandText.
        /// </summary>
        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        #endregion

        #region Shared helpers

        /// <summary>
        /// The unquoted file path of a SQL Server Compact connection string.
        /// </summary>
        internal static string GetDataSource(string connection_string)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connection_string;
            object path;
            if (!builder.TryGetValue("Data Source", out path))
            {
                throw new ArgumentException("The connection string has no Data Source.");
            }
            return Convert.ToString(path);
        }

        /// <summary>
        /// The Mono.Data.Sqlite connection string of a file. Every insert and update commits on its own, so
        /// the file runs in WAL mode with normal syncing for speed (Mono.Data.Sqlite sets both on Open; WAL
        /// also lets several connections on one file read and write without locking each other).
        /// </summary>
        internal static string GetSqliteConnectionString(string path, bool fail_if_missing)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder["Data Source"] = path;
            builder["FailIfMissing"] = fail_if_missing ? "True" : "False";
            builder["Journal Mode"] = "WAL";
            builder["Synchronous"] = "Normal";
            return builder.ConnectionString;
        }

        /// <summary>
        /// The schema of a table, read once per connection.
        /// </summary>
        internal SqlCeTable GetTable(string name)
        {
            SqlCeTable table;
            if (!Tables.TryGetValue(name, out table))
            {
                table = new SqlCeTable(this, name);
                Tables[name] = table;
            }
            return table;
        }

        /// <summary>
        /// True if some table of the file has a bit column of this name (brackets allowed).
        /// </summary>
        internal bool IsBitColumn(string column)
        {
            if (BitColumns == null)
            {
                BitColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (object[] row in Query("SELECT name FROM sqlite_master WHERE type='table'", null))
                {
                    SqlCeTable table = GetTable(Convert.ToString(row[0]));
                    for (int i = 0; i < table.Columns.Length; i++)
                    {
                        if (table.Kinds[i] == ColumnKind.Boolean)
                        {
                            BitColumns.Add(table.Columns[i]);
                        }
                    }
                }
            }
            return BitColumns.Contains(column.Trim('[', ']'));
        }

        /// <summary>
        /// Forgets the schemas, after DDL or on Close.
        /// </summary>
        internal void ResetSchema()
        {
            Tables.Clear();
            BitColumns = null;
        }

        /// <summary>
        /// A command for generated SQL with its values bound to @p0, @p1, ...; the caller disposes it.
        /// </summary>
        private SqliteCommand Prepare(string sql, IList<object> values)
        {
            SqliteCommand command = Sqlite.CreateCommand();
            command.CommandText = sql;
            if (values != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, SqlCeTable.ToParameter(values[i]));
                }
            }
            return command;
        }

        /// <summary>
        /// Runs generated SQL and returns every row, so that no SQLite statement stays open.
        /// </summary>
        internal List<object[]> Query(string sql, IList<object> values)
        {
            List<object[]> rows = new List<object[]>();
            using (SqliteCommand command = Prepare(sql, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// Runs generated SQL that returns no rows.
        /// </summary>
        internal int Execute(string sql, IList<object> values)
        {
            using (SqliteCommand command = Prepare(sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
