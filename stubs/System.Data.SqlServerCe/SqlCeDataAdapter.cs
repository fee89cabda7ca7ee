// Stand-in for SQL Server Compact's ADO.NET provider, handing on to SQLite through Mono.Data.Sqlite:
// SqlCeDataAdapter, which fills a DataSet from a SELECT (read only; nothing is written back).
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Fills DataTables from a SELECT; columns are typed by declared type (bit as Boolean, datetime as
    /// DateTime, float as Double, int as Int32/Int64).
    /// </summary>
    public class SqlCeDataAdapter : IDisposable
    {
        #region Members

        /// <summary>
        /// An adapter for this SELECT on this connection.
        /// </summary>
        public SqlCeDataAdapter(string select_command_text, SqlCeConnection connection)
        {
            SelectCommand = new SqlCeCommand(select_command_text, connection);
        }

        /// <summary>The SELECT, whose Parameters may be added to.</summary>
        public SqlCeCommand SelectCommand { get; private set; }

        /// <summary>
        /// Runs the SELECT (translated like Text SQL) into the table of this name, and returns the rows added.
        /// </summary>
        public int Fill(DataSet data_set, string src_table)
        {
            using (SqliteCommand command = SelectCommand.CreateSqliteCommand())
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
            {
                return adapter.Fill(data_set, src_table);
            }
        }

        /// <summary>
        /// Nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
