// Stand-in for SQL Server Compact's ADO.NET provider, handing on to SQLite through Mono.Data.Sqlite:
// SqlCeResultSet, an updatable TableDirect reader with a current-row buffer, and SqlCeUpdatableRecord,
// the new row that Insert writes.
using System.Collections.Generic;
using System.Text;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A TableDirect reader whose current row can be changed (Set* then Update), deleted, or replaced by
    /// an inserted row. Values set but not updated read back at once and are dropped on Close or on moving.
    /// </summary>
    public class SqlCeResultSet : SqlCeDataReader
    {
        #region Fields

        /// <summary>Values set on the current row and not yet written, by ordinal.</summary>
        private readonly Dictionary<int, object> Pending = new Dictionary<int, object>();

        #endregion

        #region Construction

        /// <summary>
        /// A result set, given its table by SqlCeCommand.
        /// </summary>
        internal SqlCeResultSet()
        {
        }

        #endregion

        #region Changing rows

        /// <summary>
        /// An empty record of this table for Insert.
        /// </summary>
        public SqlCeUpdatableRecord CreateRecord()
        {
            return new SqlCeUpdatableRecord(Table);
        }

        /// <summary>
        /// Inserts the record, whatever its keys and the range, and moves onto the inserted row (for every
        /// option), which can then be read and updated.
        /// </summary>
        public void Insert(SqlCeUpdatableRecord record, DbInsertOptions options)
        {
            OnMove();
            StringBuilder columns = new StringBuilder();
            StringBuilder parameters = new StringBuilder();
            List<object> values = new List<object>();
            for (int i = 0; i < record.Values.Length; i++)
            {
                if (record.IsSet[i])
                {
                    string separator = values.Count == 0 ? "" : ",";
                    columns.Append(separator).Append(SqlCeTable.Quote(Table.Columns[i]));
                    parameters.Append(separator).Append("@p").Append(values.Count);
                    values.Add(record.Values[i]);
                }
            }
            string table = SqlCeTable.Quote(Table.Name);
            Connection.Execute(values.Count == 0 ? "INSERT INTO " + table + " DEFAULT VALUES" : "INSERT INTO " + table + " (" + columns + ") VALUES (" + parameters + ")", values);
            RowId = Convert.ToInt64(Connection.Query("SELECT last_insert_rowid()", null)[0][0]);
            Row = Table.Fetch(RowId);
        }

        /// <summary>
        /// Writes the values set on the current row and reads the row back.
        /// </summary>
        public void Update()
        {
            CheckRow();
            if (Pending.Count == 0)
            {
                return;
            }
            StringBuilder sets = new StringBuilder();
            List<object> values = new List<object>();
            foreach (KeyValuePair<int, object> pending in Pending)
            {
                sets.Append(values.Count == 0 ? "" : ",").Append(SqlCeTable.Quote(Table.Columns[pending.Key])).Append("=@p").Append(values.Count);
                values.Add(pending.Value);
            }
            values.Add(RowId);
            Connection.Execute("UPDATE " + SqlCeTable.Quote(Table.Name) + " SET " + sets + " WHERE rowid=@p" + (values.Count - 1), values);
            Pending.Clear();
            Row = Table.Fetch(RowId);
        }

        /// <summary>
        /// Deletes the current row; the next Read goes on with the following row.
        /// </summary>
        public void Delete()
        {
            CheckRow();
            OnMove();
            Connection.Execute("DELETE FROM " + SqlCeTable.Quote(Table.Name) + " WHERE rowid=@p0", new object[] { RowId });
            Row = null;
        }

        #endregion

        #region Values

        /// <summary>Sets a column of the current row (text such as "12" on an int column is converted).</summary>
        public void SetString(int ordinal, string value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>Sets a column of the current row.</summary>
        public void SetInt32(int ordinal, int value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>Sets a column of the current row.</summary>
        public void SetDouble(int ordinal, double value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>Sets a column of the current row.</summary>
        public void SetDateTime(int ordinal, DateTime value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>Sets a column of the current row.</summary>
        public void SetBoolean(int ordinal, bool value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>
        /// The pending value of the column if one was set, else the stored one.
        /// </summary>
        public override object GetValue(int ordinal)
        {
            object value;
            if (Row != null && Pending.TryGetValue(ordinal, out value))
            {
                return value;
            }
            return base.GetValue(ordinal);
        }

        /// <summary>
        /// Drops the pending values when the result set leaves its row or closes.
        /// </summary>
        internal override void OnMove()
        {
            Pending.Clear();
        }

        /// <summary>
        /// Keeps a value, converted to the column's type, until Update.
        /// </summary>
        private void SetValue(int ordinal, object value)
        {
            CheckRow();
            Pending[ordinal] = SqlCeTable.ToKind(value, Table.Kinds[ordinal]);
        }

        /// <summary>
        /// Throws if there is no current row.
        /// </summary>
        private void CheckRow()
        {
            if (Row == null)
            {
                throw new InvalidOperationException("No current row.");
            }
        }

        #endregion
    }

    /// <summary>
    /// A new row of a result set's table, filled with Set* and written by SqlCeResultSet.Insert.
    /// </summary>
    public class SqlCeUpdatableRecord
    {
        #region Fields

        /// <summary>The values by ordinal, converted to the columns' types.</summary>
        internal readonly object[] Values;

        /// <summary>Which values were set; the others are left to the table's defaults.</summary>
        internal readonly bool[] IsSet;

        /// <summary>The table the record belongs to.</summary>
        private readonly SqlCeTable Table;

        #endregion

        #region Members

        /// <summary>
        /// An empty record of the table.
        /// </summary>
        internal SqlCeUpdatableRecord(SqlCeTable table)
        {
            Table = table;
            Values = new object[table.Columns.Length];
            IsSet = new bool[table.Columns.Length];
        }

        /// <summary>Sets a column (text such as "12" on an int column is converted).</summary>
        public void SetString(int ordinal, string value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>Sets a column.</summary>
        public void SetInt32(int ordinal, int value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>Sets a column.</summary>
        public void SetDouble(int ordinal, double value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>Sets a column.</summary>
        public void SetDateTime(int ordinal, DateTime value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>Sets a column.</summary>
        public void SetBoolean(int ordinal, bool value)
        {
            SetValue(ordinal, value);
        }

        /// <summary>
        /// Keeps a value converted to the column's type.
        /// </summary>
        private void SetValue(int ordinal, object value)
        {
            Values[ordinal] = SqlCeTable.ToKind(value, Table.Kinds[ordinal]);
            IsSet[ordinal] = true;
        }

        #endregion
    }
}
