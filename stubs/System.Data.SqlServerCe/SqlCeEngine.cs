// Stand-in for SQL Server Compact's ADO.NET provider, handing on to SQLite through Mono.Data.Sqlite:
// SqlCeEngine, which creates a new, empty database file.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Creates the database file named by a connection string.
    /// </summary>
    public class SqlCeEngine : IDisposable
    {
        #region Members

        /// <summary>The file path of the connection string.</summary>
        private readonly string DataSource;

        /// <summary>
        /// An engine for the file of this connection string.
        /// </summary>
        public SqlCeEngine(string connection_string)
        {
            DataSource = SqlCeConnection.GetDataSource(connection_string);
        }

        /// <summary>
        /// Creates an empty SQLite file in WAL mode; an existing file throws. Leftover -wal/-shm files of a
        /// deleted file of the same name are removed first, so that SQLite does not replay them.
        /// </summary>
        public void CreateDatabase()
        {
            if (File.Exists(DataSource))
            {
                throw new IOException("The database file already exists: " + DataSource);
            }
            File.Delete(DataSource + "-wal");
            File.Delete(DataSource + "-shm");
            using (SqliteConnection connection = new SqliteConnection(SqlCeConnection.GetSqliteConnectionString(DataSource, false)))
            {
                connection.Open();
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
