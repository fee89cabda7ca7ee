/*
 * Wraps one SQL Server Compact table whose layout comes from an XML description in
 * App.Data.TablesDoc. The constructor either creates the table from that description or only reads
 * its column list. Both paths fill Columns and ColumnSizes in XML order, and those positions
 * become the ordinals that every getter and setter uses. So the table's real column order is
 * assumed to match the XML order. Rows are reached through TableDirect commands opened on a named
 * index, either over the whole index, on an exact key match or over a key range. The typed Set and
 * Get helpers resolve a column name to its ordinal and quietly skip, or fall back to a default,
 * when the name is unknown or a text value does not parse.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Xml;

using _Common.Survey.Helpers;

namespace _Common.Survey.ApplicationData
{
    class ApplicationDataTable
    {
        /// <summary>
        /// Supplies the connection and XML schema (Data), the text parsers (FormatMethods) and the
        /// sleep flag checked before each command is opened.
        /// </summary>
        internal _Application App;

        /// <summary>
        /// Used both as the element name under /ApplicationDataTables and as the table name pasted
        /// into the command text.
        /// </summary>
        internal string TableName = "";
        internal string TableID = "";
        /// <summary>
        /// Name of the index that the Primary overloads open, for example "tblResponses" gives
        /// "PK_tblResponses"; the table needs an index of exactly this name for those calls to
        /// work.
        /// </summary>
        internal string PrimaryKey = "";
        /// <summary>
        /// Column names in XML order; a name's position in this list is the ordinal passed to the
        /// record and result-set accessors.
        /// </summary>
        internal List<string> Columns;
        /// <summary>
        /// Kept parallel to Columns: the nvarchar length of the column at the same position, or -1
        /// when none could be read.
        /// </summary>
        internal List<int> ColumnSizes;

        /// <summary>
        /// create_table chooses between issuing CREATE statements on App.Data.Connection and only
        /// reading the schema; either way the table element must exist in TablesDoc and Columns is
        /// filled before the constructor returns.
        /// </summary>
        internal ApplicationDataTable(_Application app, string table_name, bool create_table)
        {
            App = app;
            TableName = table_name;
            PrimaryKey = "PK_" + table_name;

            if (create_table)
                CreateTable();
            else
                LoadTable();
        }

        /// <summary>
        /// Reads the length from an nvarchar definition. For "nvarchar(50) NOT NULL", start is 0
        /// and becomes 9 after skipping "nvarchar(", end is 11 (the first ")"), and Substring(9, 2)
        /// gives "50". Definitions such as "int" or "datetime" keep -1.
        /// </summary>
        private void AddColumnInfo(string name, string definition)
        {
            int size = -1;
            if (definition != "")
            {
                // First, to get the size, we need to find "nvarchar(" and ")" in columnDef
                // and extract the characters between them.
                int start = definition.IndexOf("nvarchar(");

                int end = definition.IndexOf(")");
                // end is the first ")" anywhere in the text, so a ")" before "nvarchar(" fails the
                // start < end test and the size stays -1.
                if (start >= 0 && start < end && end < definition.Length)
                {
                    start += 9;
                    string size_string = definition.Substring(start, end - start);
                    App.FormatMethods.IntTryParse(size_string, out size);
                }
            }

            // Both lists are appended together so that index i names the same column in each.
            Columns.Add(name);
            ColumnSizes.Add(size);
        }

        /// <summary>
        /// Fills the column information from the XML only and leaves the database untouched, for a
        /// table that already exists.
        /// </summary>
        private void LoadTable()
        {
            // Something like "/ApplicationDataTables/tblResponses"
            XmlNode table_element = App.Data.TablesDoc.SelectSingleNode("/ApplicationDataTables/" + TableName);
            TableID = XmlHelper.GetAttributeValue(table_element, "table_id");

            XmlNodeList col_nodes = table_element.SelectNodes("./Columns/Column");
            Columns = new List<string>();
            ColumnSizes = new List<int>();
            foreach (XmlNode col_element in col_nodes)
            {
                string col_name = XmlHelper.GetAttributeValue(col_element, "name");
                string col_def = XmlHelper.GetAttributeValue(col_element, "definition");
                AddColumnInfo(col_name, col_def);
            }
        }

        /// <summary>
        /// Builds one CREATE TABLE statement from the XML columns and constraints, runs it, and
        /// then runs one CREATE INDEX per index element. For example, it might build "CREATE TABLE
        /// tblX ([ID] int NOT NULL,[Name] nvarchar(50),CONSTRAINT [PK_tblX] PRIMARY KEY (ID))".
        /// </summary>
        private void CreateTable()
        {
            // Something like "/ApplicationDataTables/tblResponses"
            XmlNode table_element = App.Data.TablesDoc.SelectSingleNode("/ApplicationDataTables/" + TableName);
            TableID = XmlHelper.GetAttributeValue(table_element, "table_id");

            XmlNodeList col_nodes = table_element.SelectNodes("./Columns/Column");
            XmlNodeList con_nodes = table_element.SelectNodes("./Constraints/Constraint");
            XmlNodeList idx_nodes = table_element.SelectNodes("./Indexes/Index");

            // Build the command string
            string cmdParams = "CREATE TABLE " + TableName + " (";

            // Add in the columns
            bool needs_comma = false;
            Columns = new List<string>();
            ColumnSizes = new List<int>();
            // Columns are registered and written in the same order, which keeps the XML order and
            // the table's column order the same.
            foreach (XmlNode columns_element in col_nodes)
            {
                string col_name = XmlHelper.GetAttributeValue(columns_element, "name");
                string col_def = XmlHelper.GetAttributeValue(columns_element, "definition");

                AddColumnInfo(col_name, col_def);

                if (needs_comma)
                    cmdParams += ",";
                cmdParams += "[" + col_name + "] " + col_def;
                needs_comma = true;
            }

            // Add in the constraints
            foreach (XmlNode constraint_element in con_nodes)
            {
                string con_name = XmlHelper.GetAttributeValue(constraint_element, "name");
                string con_def = XmlHelper.GetAttributeValue(constraint_element, "definition");

                if (needs_comma)
                    cmdParams += ",";
                cmdParams += "CONSTRAINT [" + con_name + "] " + con_def;
                needs_comma = true;
            }

            cmdParams += ")";

            // The table must exist before any CREATE INDEX below can refer to it, so this
            // statement runs first.
            System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(cmdParams, App.Data.Connection);
            cmd.ExecuteNonQuery();
            cmd.Dispose();

            // Add in the indexes
            foreach (XmlNode index_element in idx_nodes)
            {
                string index_name = XmlHelper.GetAttributeValue(index_element, "name");
                string index_def = XmlHelper.GetAttributeValue(index_element, "definition");

                cmdParams = "CREATE INDEX " + index_name + " ON " + TableName + "(" + index_def + ")";
                cmd = new System.Data.SqlServerCe.SqlCeCommand(cmdParams, App.Data.Connection);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Removes every row but keeps the table and its indexes; an empty TableName does nothing.
        /// </summary>
        internal void DeleteAll()
        {
            if (TableName == "")
                return;

            string cmdParams = "DELETE FROM " + TableName;
            System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(cmdParams, App.Data.Connection);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }

        /// <summary>
        /// Linear, case-sensitive search that returns the position of the first exact match. With
        /// Columns {"ID","Name"}, "Name" gives 1 and "name" gives -1. Every typed helper below
        /// depends on this, and a -1 turns setters into no-ops and makes getters return their
        /// default.
        /// </summary>
        internal int GetOrdinal(string col_name)
        {
            int ordinal = -1;
            foreach (string col in Columns)
            {
                ordinal++;
                if (col == col_name)
                    return ordinal;
            }

            return -1;
        }

        /// <summary>
        /// Passing 0 opens the primary index with no range, so the set covers every row in key
        /// order.
        /// </summary>
        internal SqlCeResultSet CreatePrimaryResultSet()
        {
            return CreateResultSet(PrimaryKey, 0);
        }

        internal SqlCeResultSet CreatePrimaryResultSet(int pkey_id)
        {
            return CreateResultSet(PrimaryKey, pkey_id);
        }

        internal SqlCeResultSet CreatePrimaryResultSet(string pkey_id)
        {
            return CreateResultSet(PrimaryKey, pkey_id);
        }

        internal SqlCeResultSet CreateResultSet(int pkey_id)
        {
            return CreateResultSet(PrimaryKey, pkey_id);
        }

        internal SqlCeResultSet CreateResultSet(string pkey_id)
        {
            return CreateResultSet(PrimaryKey, pkey_id);
        }

        /// <summary>
        /// "" and "-1" give null, and so does text that does not parse. A parsed value then goes
        /// through the int overload, where a negative value gives null and 0 means the whole index.
        /// </summary>
        internal SqlCeResultSet CreateResultSet(string index_name, string pkey_id)
        {
            if (pkey_id == "" || pkey_id == "-1")
                return null;

            int id = 0;
            if (!App.FormatMethods.IntTryParse(pkey_id, out id))
                return null;

            return CreateResultSet(index_name, id);
        }

        /// <summary>
        /// A positive id restricts the set to rows whose single-column key equals it; 0 leaves the
        /// index unrestricted.
        /// </summary>
        internal SqlCeResultSet CreateResultSet(string index_name, int pkey_id)
        {
            if (pkey_id < 0)
                return null;

            // Set the range to the primary key - yet allow index searching
            if (pkey_id > 0)
                return CreateResultSet(index_name, new object[] { pkey_id }, null);
            else
                return CreateResultSet(index_name, null, null);
        }

        /// <summary>
        /// Forwards match_data as the start values with no end, so a non-null array becomes an
        /// exact Match range.
        /// </summary>
        internal SqlCeResultSet CreateResultSet(string index_name, params object[] match_data)
        {
            return CreateResultSet(index_name, match_data, null);
        }

        /// <summary>
        /// Central opener for result sets. If App reports a sleep, the flag is cleared and the
        /// tables are reinitialised before the connection is used. Both arrays give a Default range
        /// from start to end, start alone gives an exact Match, and a null start opens the full
        /// index even when an end is given.
        /// </summary>
        internal SqlCeResultSet CreateResultSet(string index_name, object[] start_data, object[] end_data)
        {
            if (index_name == "")
                return null;

            if (App.SleepModeDetected == true)
            {
                App.SleepModeDetected = false;
                App.Data.ReInitializeTables();
            }

            SqlCeCommand cmd = App.Data.Connection.CreateCommand();

            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = TableName;
            cmd.IndexName = index_name;

            if (start_data != null)
            {
                if (end_data != null)
                    cmd.SetRange(System.Data.SqlServerCe.DbRangeOptions.Default, start_data, end_data);
                else
                    cmd.SetRange(System.Data.SqlServerCe.DbRangeOptions.Match, start_data, null);
            }

            // The set is updatable and sensitive. The command is disposed right after execution
            // while the set is returned, so the caller owns the set.
            SqlCeResultSet rs = cmd.ExecuteResultSet(System.Data.SqlServerCe.ResultSetOptions.Updatable | System.Data.SqlServerCe.ResultSetOptions.Sensitive);

            cmd.Dispose();

            return rs;
        }

        /// <summary>
        /// These reader overloads follow the same argument rules as the result-set ones, but they
        /// return a read-only SqlCeDataReader instead of an updatable set.
        /// </summary>
        internal SqlCeDataReader CreatePrimaryDataReader()
        {
            return CreateDataReader(PrimaryKey, 0);
        }

        internal SqlCeDataReader CreatePrimaryDataReader(string pkey_id)
        {
            return CreateDataReader(PrimaryKey, pkey_id);
        }

        internal SqlCeDataReader CreatePrimaryDataReader(int pkey_id)
        {
            return CreateDataReader(PrimaryKey, pkey_id);
        }

        /// <summary>
        /// One column of the row with the given ID as text, or "" when there is no such row.
        /// </summary>
        internal string GetPrimaryString(string pkey_id, string col_name)
        {
            string value = "";
            SqlCeDataReader reader = CreatePrimaryDataReader(pkey_id);
            // The reader is closed through App.Data whether or not a row was read.
            if (App.Data.Read(reader)) value = GetString(reader, col_name);
            App.Data.CloseAndDispose(reader);
            return value;
        }

        internal SqlCeDataReader CreateDataReader(string index_name)
        {
            return CreateDataReader(index_name, 0);
        }

        /// <summary>
        /// Same text rules as the result-set version: "", "-1" and unparseable ids give null.
        /// </summary>
        internal SqlCeDataReader CreateDataReader(string index_name, string index_id)
        {
            if (index_id == "" || index_id == "-1")
                return null;

            int id = 0;
            if (!App.FormatMethods.IntTryParse(index_id, out id))
                return null;

            return CreateDataReader(index_name, id);
        }

        /// <summary>
        /// A positive id gives an exact key match on the named index; 0 reads the whole index.
        /// </summary>
        internal SqlCeDataReader CreateDataReader(string index_name, int index_id)
        {
            if (index_id < 0)
                return null;

            // Set the range to the primary key - yet allow index searching
            if (index_id > 0)
                return CreateDataReader(index_name, new object[] { index_id }, null);
            else
                return CreateDataReader(index_name, null, null);
        }

        internal SqlCeDataReader CreateDataReader(string index_name, params object[] match_data)
        {
            return CreateDataReader(index_name, match_data, null);
        }

        /// <summary>
        /// Mirrors the result-set opener, including the sleep check and the range rules, but
        /// executes a plain reader. The command is disposed and the reader is handed back to the
        /// caller.
        /// </summary>
        internal SqlCeDataReader CreateDataReader(string index_name, object[] start_data, object[] end_data)
        {
            if (index_name == "")
                return null;

            if (App.SleepModeDetected == true)
            {
                App.SleepModeDetected = false;
                App.Data.ReInitializeTables();
            }

            SqlCeCommand cmd = App.Data.Connection.CreateCommand();

            cmd.CommandType = System.Data.CommandType.TableDirect;
            cmd.CommandText = TableName;
            cmd.IndexName = index_name;

            if (start_data != null)
            {
                if (end_data != null)
                    cmd.SetRange(System.Data.SqlServerCe.DbRangeOptions.Default, start_data, end_data);
                else
                    cmd.SetRange(System.Data.SqlServerCe.DbRangeOptions.Match, start_data, null);
            }

            SqlCeDataReader reader = cmd.ExecuteReader();

            cmd.Dispose();

            return reader;
        }

        internal SqlCeParameter AddCommandParameter(SqlCeCommand cmd, string col_name, object param_value)
        {
            if (cmd == null)
                return null;

            string param_name = "@" + col_name;

            return cmd.Parameters.Add(param_name, param_value);
        }

        /// <summary>
        /// The value is cut to the column's nvarchar length before it is stored; an unknown column
        /// leaves the record untouched.
        /// </summary>
        internal void SetString(SqlCeUpdatableRecord record, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            string col_trimmed = TrimColumnString(ordinal, col_value);

            record.SetString(ordinal, col_trimmed);
        }

        internal void SetString(SqlCeResultSet rs, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            string col_trimmed = TrimColumnString(ordinal, col_value);

            rs.SetString(ordinal, col_trimmed);
        }

        /// <summary>
        /// With size 5, "abcdefgh" becomes "abcde" and 3 trimmed characters are logged. For a size
        /// of -1 the length test always passes and Substring(0, -1) throws; the outer catch then
        /// returns the string unchanged, so those columns are never cut. A null input comes back as
        /// null.
        /// </summary>
        private string TrimColumnString(int ordinal, string col_string)
        {
            string trimmed_string = col_string;

            try
            {
                int size = ColumnSizes[ordinal];
                if (col_string.Length > size)
                {
                    trimmed_string = col_string.Substring(0, size);
                    // A failure while logging is swallowed so that the trimmed value is still
                    // returned.
                    try
                    {
                        string col_name = Columns[ordinal];
                        string trimmed_chars = col_string.Substring(size);
                        int num_trimmed = trimmed_chars.Length;


                        string src = "TableName=[" + TableName + "], Column=[" + col_name + "]";
                        string msg = "Trimmed " + trimmed_chars.Length.ToString().Trim() + " characters from [" + col_string + "].  Trimmed string=[" + trimmed_string + "].";
                        App.Data.AddExceptionRecord("ApplicationDataTable.cs:TrimColumnString", src, msg);
                    }
                    catch { }
                }
            }
            catch { }

            return trimmed_string;
        }

        internal void SetDateTime(SqlCeResultSet rs, string col_name, DateTime col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            rs.SetDateTime(ordinal, col_value);
        }

        /// <summary>
        /// DateTime.Parse uses the current culture; text that is null or does not parse leaves the
        /// column unchanged because the exception is swallowed.
        /// </summary>
        internal void SetDateTime(SqlCeResultSet rs, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            try
            {
                DateTime dt = DateTime.Parse(col_value);
                rs.SetDateTime(ordinal, dt);
            }
            catch { }
        }

        internal void SetDateTime(SqlCeUpdatableRecord record, string col_name, DateTime col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            record.SetDateTime(ordinal, col_value);
        }

        /// <summary>
        /// Same parsing rule as the result-set overload: a bad or null date leaves the record's
        /// column as it was.
        /// </summary>
        internal void SetDateTime(SqlCeUpdatableRecord record, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            try
            {
                DateTime dt = DateTime.Parse(col_value);
                record.SetDateTime(ordinal, dt);
            }
            catch { }
        }

        internal void SetInteger(SqlCeResultSet rs, string col_name, int col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            rs.SetInt32(ordinal, col_value);
        }

        /// <summary>
        /// Text that IntTryParse rejects leaves the column unchanged instead of writing 0.
        /// </summary>
        internal void SetInteger(SqlCeResultSet rs, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            int i = 0;
            if (!App.FormatMethods.IntTryParse(col_value, out i))
                return;

            rs.SetInt32(ordinal, i);
        }

        internal void SetInteger(SqlCeUpdatableRecord record, string col_name, int col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            record.SetInt32(ordinal, col_value);
        }

        internal void SetInteger(SqlCeUpdatableRecord record, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            int i = 0;
            if (!App.FormatMethods.IntTryParse(col_value, out i))
                return;

            record.SetInt32(ordinal, i);
        }

        internal void SetDouble(SqlCeResultSet rs, string col_name, double col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            rs.SetDouble(ordinal, col_value);
        }

        /// <summary>
        /// Text that DoubleTryParse rejects leaves the column unchanged.
        /// </summary>
        internal void SetDouble(SqlCeResultSet rs, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            double d = 0;
            if (!App.FormatMethods.DoubleTryParse(col_value, out d))
                return;

            rs.SetDouble(ordinal, d);
        }

        internal void SetDouble(SqlCeUpdatableRecord record, string col_name, double col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            record.SetDouble(ordinal, col_value);
        }

        internal void SetDouble(SqlCeUpdatableRecord record, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            double d = 0;
            if (!App.FormatMethods.DoubleTryParse(col_value, out d))
                return;

            record.SetDouble(ordinal, d);
        }

        internal void SetBoolean(SqlCeResultSet rs, string col_name, bool col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            rs.SetBoolean(ordinal, col_value);
        }

        /// <summary>
        /// Text that BoolTryParse rejects leaves the column unchanged instead of writing false.
        /// </summary>
        internal void SetBoolean(SqlCeResultSet rs, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            bool bool_value = false;
            if (!App.FormatMethods.BoolTryParse(col_value, out bool_value))
                return;

            rs.SetBoolean(ordinal, bool_value);
        }

        internal void SetBoolean(SqlCeUpdatableRecord record, string col_name, bool col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            record.SetBoolean(ordinal, col_value);
        }

        internal void SetBoolean(SqlCeUpdatableRecord record, string col_name, string col_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return;

            bool bool_value = false;
            if (!App.FormatMethods.BoolTryParse(col_value, out bool_value))
                return;

            record.SetBoolean(ordinal, bool_value);
        }

        /// <summary>
        /// An unknown column and a database null both give ""; any other value is converted with
        /// ToString, so numbers and dates come out in the current culture's format.
        /// </summary>
        internal string GetString(SqlCeResultSet rs, string col_name)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return "";

            if (rs.IsDBNull(ordinal))
                return "";
            else
                return rs.GetValue(ordinal).ToString();
        }

        internal string GetString(SqlCeDataReader reader, string col_name)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return "";

            if (reader.IsDBNull(ordinal))
                return "";
            else
                return reader.GetValue(ordinal).ToString();
        }

        /// <summary>
        /// An unknown column or a null value gives DateTime.Now, the time of the call, rather than
        /// a fixed marker value.
        /// </summary>
        internal DateTime GetDateTime(SqlCeDataReader reader, string col_name)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return DateTime.Now;

            if (reader.IsDBNull(ordinal))
                return DateTime.Now;
            else
                return reader.GetDateTime(ordinal);
        }

        internal DateTime GetDateTime(SqlCeResultSet rs, string col_name)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return DateTime.Now;

            if (rs.IsDBNull(ordinal))
                return DateTime.Now;
            else
                return rs.GetDateTime(ordinal);
        }

        internal int GetInt32(SqlCeDataReader reader, string col_name)
        {
            return GetInt32(reader, col_name, 0);
        }

        /// <summary>
        /// null_value is returned both for an unknown column and for a database null; the
        /// two-argument overload passes 0.
        /// </summary>
        internal int GetInt32(SqlCeDataReader reader, string col_name, int null_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return null_value;

            if (reader.IsDBNull(ordinal))
                return null_value;
            else
                return reader.GetInt32(ordinal);
        }

        internal int GetInt32(SqlCeResultSet rs, string col_name)
        {
            return GetInt32(rs, col_name, 0);
        }

        internal int GetInt32(SqlCeResultSet rs, string col_name, int null_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return null_value;

            if (rs.IsDBNull(ordinal))
                return null_value;
            else
                return rs.GetInt32(ordinal);
        }

        internal double GetDouble(SqlCeDataReader reader, string col_name)
        {
            return GetDouble(reader, col_name, 0);
        }

        /// <summary>
        /// As with GetInt32, null_value covers both an unknown column and a null value; the shorter
        /// overload passes 0.
        /// </summary>
        internal double GetDouble(SqlCeDataReader reader, string col_name, double null_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return null_value;

            if (reader.IsDBNull(ordinal))
                return null_value;
            else
                return reader.GetDouble(ordinal);
        }

        internal double GetDouble(SqlCeResultSet rs, string col_name)
        {
            return GetDouble(rs, col_name, 0);
        }

        internal double GetDouble(SqlCeResultSet rs, string col_name, double null_value)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return null_value;

            if (rs.IsDBNull(ordinal))
                return null_value;
            else
                return rs.GetDouble(ordinal);
        }

        /// <summary>
        /// An unknown column and a null value both read as false, so they cannot be told apart from
        /// a stored false.
        /// </summary>
        internal bool GetBoolean(SqlCeDataReader reader, string col_name)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return false;

            if (reader.IsDBNull(ordinal))
                return false;
            else
                return reader.GetBoolean(ordinal);
        }

        internal bool GetBoolean(SqlCeResultSet rs, string col_name)
        {
            int ordinal = GetOrdinal(col_name);
            if (ordinal < 0)
                return false;

            if (rs.IsDBNull(ordinal))
                return false;
            else
                return rs.GetBoolean(ordinal);
        }

        /// <summary>
        /// Positions the set on the first row whose key equals ID, in whichever index the set was
        /// opened on; this works only when that index has a single key column.
        /// </summary>
        internal bool Seek(SqlCeResultSet rs, int ID)
        {
            return rs.Seek(System.Data.SqlServerCe.DbSeekOptions.FirstEqual, new object[] { ID });
        }

        internal bool Seek(SqlCeDataReader reader, int ID)
        {
            return reader.Seek(System.Data.SqlServerCe.DbSeekOptions.FirstEqual, new object[] { ID });
        }

        /// <summary>
        /// Text that does not parse gives false without calling Seek, so the current position is
        /// left as it was.
        /// </summary>
        internal bool Seek(SqlCeResultSet rs, string ID)
        {
            int i = 0;
            if (App.FormatMethods.IntTryParse(ID, out i))
                return rs.Seek(System.Data.SqlServerCe.DbSeekOptions.FirstEqual, new object[] { i });
            else
                return false;
        }

        internal bool Seek(SqlCeDataReader reader, string ID)
        {
            int i = 0;
            if (App.FormatMethods.IntTryParse(ID, out i))
                return reader.Seek(System.Data.SqlServerCe.DbSeekOptions.FirstEqual, new object[] { i });
            else
                return false;
        }
    }
}
