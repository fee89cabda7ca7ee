// Stand-in for SQL Server Compact's ADO.NET provider, handing on to SQLite through Mono.Data.Sqlite:
// SqlCeDataReader, a forward reader. A TableDirect reader runs on its first Read, HasRows or Seek,
// takes the IDs of its range in index order and fetches each row fresh by ID; a Text reader holds
// the rows of its SQL.
using System.Collections.Generic;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Reads rows one at a time; values come back as SQL Server Compact's CLR types.
    /// </summary>
    public class SqlCeDataReader
    {
        #region Fields

        /// <summary>The connection of a TableDirect reader (null for Text).</summary>
        internal SqlCeConnection Connection;

        /// <summary>The table of a TableDirect reader (null for Text).</summary>
        internal SqlCeTable Table;

        /// <summary>The index columns, their range filter ("" for none) with its values, and the ORDER BY.</summary>
        private string[] IndexColumns;
        private string Filter;
        private List<object> FilterValues;
        private string Order;

        /// <summary>The IDs in index order, taken when the reader first runs (TableDirect).</summary>
        private List<long> Ids;

        /// <summary>The rows of a Text reader.</summary>
        private List<object[]> Rows;

        /// <summary>Position in Ids or Rows; -1 before the first Read.</summary>
        private int Position = -1;

        /// <summary>The current row, converted, or null if there is none.</summary>
        internal object[] Row;

        /// <summary>The ID of the current row (TableDirect).</summary>
        internal long RowId;

        /// <summary>True after Close.</summary>
        private bool Closed;

        #endregion

        #region Construction

        /// <summary>
        /// A TableDirect reader, given its table by SqlCeCommand.
        /// </summary>
        internal SqlCeDataReader()
        {
        }

        /// <summary>
        /// A Text reader over rows already read and converted.
        /// </summary>
        internal SqlCeDataReader(List<object[]> rows)
        {
            Rows = rows;
        }

        /// <summary>
        /// Sets the table, index order and range of a TableDirect reader; nothing runs yet.
        /// </summary>
        internal void InitializeTable(SqlCeConnection connection, SqlCeTable table, string[] index_columns, string filter, List<object> filter_values, string order)
        {
            Connection = connection;
            Table = table;
            IndexColumns = index_columns;
            Filter = filter == "" ? "" : " WHERE " + filter;
            FilterValues = filter_values;
            Order = " ORDER BY " + order;
        }

        #endregion

        #region Reading

        /// <summary>
        /// Moves to the next row; false at the end or after Close. Rows deleted since the reader ran are skipped.
        /// </summary>
        public bool Read()
        {
            if (Closed)
            {
                return false;
            }
            Run();
            OnMove();
            Row = null;
            if (Rows != null)
            {
                if (Position + 1 < Rows.Count)
                {
                    Row = Rows[++Position];
                }
                return Row != null;
            }
            while (Row == null && Position + 1 < Ids.Count)
            {
                RowId = Ids[++Position];
                Row = Table.Fetch(RowId);
            }
            if (Row == null)
            {
                Position = Ids.Count;
            }
            return Row != null;
        }

        /// <summary>
        /// Whether the reader has any row; runs it if needed but moves nothing.
        /// </summary>
        public bool HasRows
        {
            get
            {
                if (Closed)
                {
                    return false;
                }
                Run();
                return Rows != null ? Rows.Count > 0 : Ids.Count > 0;
            }
        }

        /// <summary>
        /// Moves to the first row of the range, in index order, whose leading index columns equal the keys.
        /// </summary>
        public bool Seek(DbSeekOptions options, object[] keys)
        {
            if (Closed || Table == null)
            {
                return false;
            }
            Run();
            OnMove();
            List<object> values = new List<object>(FilterValues);
            string match = SqlCeCommand.Compare(Table, IndexColumns, keys, "=", values);
            string where = Filter == "" ? " WHERE " + match : Filter + " AND " + match;
            List<object[]> found = Connection.Query("SELECT rowid FROM " + SqlCeTable.Quote(Table.Name) + where + Order + " LIMIT 1", values);
            Row = null;
            if (found.Count > 0)
            {
                RowId = Convert.ToInt64(found[0][0]);
                Row = Table.Fetch(RowId);
                int position = Ids.IndexOf(RowId);
                Position = position >= 0 ? position : Position;
            }
            return Row != null;
        }

        /// <summary>
        /// Ends the reader; closing twice, or after the command was disposed, is harmless.
        /// </summary>
        public void Close()
        {
            OnMove();
            Closed = true;
            Row = null;
            Ids = null;
            Rows = null;
        }

        /// <summary>
        /// Takes the IDs of a TableDirect reader once. If the result set already sits on a row (an
        /// insert came first), reading goes on after that row.
        /// </summary>
        private void Run()
        {
            if (Ids != null || Rows != null)
            {
                return;
            }
            Ids = Connection.Query("SELECT rowid FROM " + SqlCeTable.Quote(Table.Name) + Filter + Order, FilterValues).ConvertAll(r => Convert.ToInt64(r[0]));
            if (Row != null)
            {
                Position = Ids.IndexOf(RowId);
            }
        }

        /// <summary>
        /// Called before the reader leaves its row; the result set drops its pending values here.
        /// </summary>
        internal virtual void OnMove()
        {
        }

        #endregion

        #region Values

        /// <summary>
        /// The value of a column of the current row: Int32, Boolean, DateTime, Double, String or DBNull.
        /// </summary>
        public virtual object GetValue(int ordinal)
        {
            if (Row == null)
            {
                throw new InvalidOperationException("No data exists for the row/column.");
            }
            return Row[ordinal];
        }

        /// <summary>
        /// True if the column is NULL.
        /// </summary>
        public bool IsDBNull(int ordinal)
        {
            return GetValue(ordinal) is DBNull;
        }

        /// <summary>
        /// The value of a text column (any other type throws InvalidCastException).
        /// </summary>
        public string GetString(int ordinal)
        {
            return (string)GetValue(ordinal);
        }

        /// <summary>
        /// The value as Int32 (an Int64 that fits is accepted).
        /// </summary>
        public int GetInt32(int ordinal)
        {
            return Convert.ToInt32(GetValue(ordinal));
        }

        /// <summary>
        /// The value as Double.
        /// </summary>
        public double GetDouble(int ordinal)
        {
            return Convert.ToDouble(GetValue(ordinal));
        }

        /// <summary>
        /// The value as DateTime.
        /// </summary>
        public DateTime GetDateTime(int ordinal)
        {
            return Convert.ToDateTime(GetValue(ordinal));
        }

        /// <summary>
        /// The value as Boolean.
        /// </summary>
        public bool GetBoolean(int ordinal)
        {
            return Convert.ToBoolean(GetValue(ordinal));
        }

        #endregion
    }
}
