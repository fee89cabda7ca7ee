// Stand-in for SQL Server Compact's ADO.NET provider, handing on to SQLite through Mono.Data.Sqlite:
// SqlCeCommand (TableDirect reads of a table through an index and range, and Text SQL translated
// from SQL Server Compact's dialect), with its parameters.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A command on a SqlCeConnection: CommandType.TableDirect (CommandText is a table, IndexName and
    /// SetRange choose rows and order) or CommandType.Text (SQL with @Name parameters).
    /// </summary>
    public class SqlCeCommand : IDisposable
    {
        #region Fields

        /// <summary>A CREATE TABLE statement.</summary>
        private static readonly Regex CreateTable = new Regex(@"^\s*CREATE\s+TABLE\b", RegexOptions.IgnoreCase);

        /// <summary>A column "[ID] int IDENTITY(1,1) NOT NULL" (group 2 is the bare name).</summary>
        private static readonly Regex Identity = new Regex(@"(\[?(\w+)\]?)\s+int\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?", RegexOptions.IgnoreCase);

        /// <summary>A text type that gets COLLATE NOCASE.</summary>
        private static readonly Regex NText = new Regex(@"\b(nvarchar\s*\(\s*\w+\s*\)|nchar\s*\(\s*\w+\s*\)|ntext)", RegexOptions.IgnoreCase);

        /// <summary>The head of a CREATE INDEX statement (group 2 the index, group 3 the table).</summary>
        private static readonly Regex CreateIndex = new Regex(@"^\s*CREATE\s+(UNIQUE\s+)?INDEX\s+\[?(\w+)\]?\s+ON\s+\[?(\w+)\]?", RegexOptions.IgnoreCase);

        /// <summary>A statement that changes the schema.</summary>
        private static readonly Regex Ddl = new Regex(@"^\s*(CREATE|DROP|ALTER)\b", RegexOptions.IgnoreCase);

        /// <summary>A comparison column='True' or column='False'.</summary>
        private static readonly Regex BitLiteral = new Regex(@"(\[?\w+\]?)\s*=\s*'(True|False)'", RegexOptions.IgnoreCase);

        /// <summary>The connection the command runs on.</summary>
        private readonly SqlCeConnection Connection;

        /// <summary>The range given by SetRange (RangeStart null for none).</summary>
        private DbRangeOptions RangeOptions;
        private object[] RangeStart;
        private object[] RangeEnd;

        #endregion

        #region Public members

        /// <summary>
        /// A command with this text on this connection.
        /// </summary>
        public SqlCeCommand(string command_text, SqlCeConnection connection)
        {
            CommandText = command_text;
            Connection = connection;
            CommandType = CommandType.Text;
            Parameters = new SqlCeParameterCollection();
        }

        /// <summary>Text or TableDirect.</summary>
        public CommandType CommandType { get; set; }

        /// <summary>The SQL, or the table name for TableDirect.</summary>
        public string CommandText { get; set; }

        /// <summary>The index that orders a TableDirect read and that SetRange applies to ("PK_&lt;Table&gt;" is the primary key).</summary>
        public string IndexName { get; set; }

        /// <summary>The @Name parameters of Text SQL.</summary>
        public SqlCeParameterCollection Parameters { get; private set; }

        /// <summary>
        /// Limits a TableDirect read. Match: rows whose leading index columns equal start (as many keys
        /// as given). Default: rows from start to end inclusive, compared as tuples over the leading columns.
        /// </summary>
        public void SetRange(DbRangeOptions options, object[] start, object[] end)
        {
            RangeOptions = options;
            RangeStart = start;
            RangeEnd = end;
        }

        /// <summary>
        /// A forward reader: lazily over the table for TableDirect, or over the rows of the SQL for Text.
        /// </summary>
        public SqlCeDataReader ExecuteReader()
        {
            if (CommandType == CommandType.TableDirect)
            {
                SqlCeDataReader reader = new SqlCeDataReader();
                InitializeTableDirect(reader);
                return reader;
            }
            List<object[]> rows = new List<object[]>();
            ColumnKind[] kinds;
            using (SqliteCommand command = CreateSqliteCommand())
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                kinds = new ColumnKind[reader.FieldCount];
                for (int i = 0; i < kinds.Length; i++)
                {
                    kinds[i] = SqlCeTable.KindOf(reader.GetDataTypeName(i));
                }
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    for (int i = 0; i < row.Length; i++)
                    {
                        row[i] = SqlCeTable.ToKind(row[i], kinds[i]);
                    }
                    rows.Add(row);
                }
            }
            return new SqlCeDataReader(rows);
        }

        /// <summary>
        /// An updatable result set over the TableDirect table, index and range (options are not needed:
        /// every result set here is updatable and sensitive).
        /// </summary>
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            SqlCeResultSet result_set = new SqlCeResultSet();
            InitializeTableDirect(result_set);
            return result_set;
        }

        /// <summary>
        /// Runs SQL that returns no rows (CREATE TABLE, CREATE INDEX, DELETE) and returns the rows changed.
        /// </summary>
        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = CreateSqliteCommand())
            {
                int changed = command.ExecuteNonQuery();
                if (Ddl.IsMatch(CommandText))
                {
                    Connection.ResetSchema();
                }
                return changed;
            }
        }

        /// <summary>
        /// Nothing to release; readers and result sets stay usable.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region TableDirect

        /// <summary>
        /// Gives a reader its table, index order (ties by ID) and range filter.
        /// </summary>
        private void InitializeTableDirect(SqlCeDataReader reader)
        {
            SqlCeTable table = Connection.GetTable(CommandText);
            string[] index_columns = string.IsNullOrEmpty(IndexName) ? new string[0] : table.GetIndexColumns(IndexName);
            List<object> values = new List<object>();
            string filter = "";
            if (RangeStart != null)
            {
                if (RangeOptions == DbRangeOptions.Match || RangeEnd == null)
                {
                    filter = Compare(table, index_columns, RangeStart, "=", values);
                }
                else
                {
                    filter = Compare(table, index_columns, RangeStart, ">=", values) + " AND " + Compare(table, index_columns, RangeEnd, "<=", values);
                }
            }
            StringBuilder order = new StringBuilder();
            foreach (string column in index_columns)
            {
                order.Append(SqlCeTable.Quote(column)).Append(",");
            }
            order.Append("rowid");
            reader.InitializeTable(Connection, table, index_columns, filter, values, order.ToString());
        }

        /// <summary>
        /// "(c1,c2) op (@pN,@pN+1)" over the leading index columns, the keys converted to the columns' types.
        /// </summary>
        internal static string Compare(SqlCeTable table, string[] index_columns, object[] keys, string op, List<object> values)
        {
            if (keys.Length == 0 || keys.Length > index_columns.Length)
            {
                throw new ArgumentException("The range has " + keys.Length + " keys but the index has " + index_columns.Length + " columns.");
            }
            StringBuilder columns = new StringBuilder();
            StringBuilder parameters = new StringBuilder();
            for (int i = 0; i < keys.Length; i++)
            {
                string separator = i == 0 ? "" : ",";
                columns.Append(separator).Append(SqlCeTable.Quote(index_columns[i]));
                parameters.Append(separator).Append("@p").Append(values.Count);
                values.Add(SqlCeTable.ToKind(keys[i], table.ColumnKindOf(index_columns[i])));
            }
            return "(" + columns + ")" + op + "(" + parameters + ")";
        }

        #endregion

        #region Text SQL

        /// <summary>
        /// A SQLite command for the translated Text SQL with the parameters bound; the caller disposes it.
        /// </summary>
        internal SqliteCommand CreateSqliteCommand()
        {
            SqliteCommand command = Connection.Sqlite.CreateCommand();
            command.CommandText = Translate(CommandText);
            foreach (SqlCeParameter parameter in Parameters.Items)
            {
                command.Parameters.AddWithValue(parameter.Name, SqlCeTable.ToParameter(parameter.Value));
            }
            return command;
        }

        /// <summary>
        /// SQL Server Compact SQL to SQLite: in CREATE TABLE, "int IDENTITY(1,1) NOT NULL" becomes
        /// "INTEGER PRIMARY KEY AUTOINCREMENT" (its CONSTRAINT [PK_T] PRIMARY KEY is dropped) and text
        /// columns compare without case; CREATE INDEX names become "&lt;Table&gt;__&lt;name&gt;" (SQLite
        /// wants them unique per file); elsewhere bit_column='True'/'False' becomes 1/0.
        /// </summary>
        private string Translate(string sql)
        {
            if (CreateTable.IsMatch(sql))
            {
                Match identity = Identity.Match(sql);
                if (identity.Success)
                {
                    sql = sql.Substring(0, identity.Index) + identity.Groups[1].Value + " INTEGER PRIMARY KEY AUTOINCREMENT" + sql.Substring(identity.Index + identity.Length);
                    string key = @"\s*,\s*CONSTRAINT\s+\[?\w+\]?\s+PRIMARY\s+KEY\s*\(\s*\[?" + Regex.Escape(identity.Groups[2].Value) + @"\]?\s*\)";
                    sql = Regex.Replace(sql, key, "", RegexOptions.IgnoreCase);
                }
                return NText.Replace(sql, "$1 COLLATE NOCASE");
            }
            Match index = CreateIndex.Match(sql);
            if (index.Success)
            {
                string table = index.Groups[3].Value;
                return "CREATE " + index.Groups[1].Value + "INDEX " + SqlCeTable.Quote(table + "__" + index.Groups[2].Value) + " ON " + SqlCeTable.Quote(table) + sql.Substring(index.Length);
            }
            return BitLiteral.Replace(sql, m => Connection.IsBitColumn(m.Groups[1].Value) ? m.Groups[1].Value + "=" + (string.Equals(m.Groups[2].Value, "True", StringComparison.OrdinalIgnoreCase) ? "1" : "0") : m.Value);
        }

        #endregion
    }

    /// <summary>
    /// The parameters of a SqlCeCommand.
    /// </summary>
    public class SqlCeParameterCollection
    {
        #region Members

        /// <summary>The parameters in the order added.</summary>
        internal readonly List<SqlCeParameter> Items = new List<SqlCeParameter>();

        /// <summary>
        /// Adds a parameter such as "@Calibration_ID" with its value.
        /// </summary>
        public SqlCeParameter Add(string parameter_name, object value)
        {
            SqlCeParameter parameter = new SqlCeParameter(parameter_name, value);
            Items.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Adds a parameter such as "@Observation_ID" with its value.
        /// </summary>
        public SqlCeParameter AddWithValue(string parameter_name, object value)
        {
            return Add(parameter_name, value);
        }

        #endregion
    }

    /// <summary>
    /// One named parameter of a SqlCeCommand.
    /// </summary>
    public class SqlCeParameter
    {
        #region Members

        /// <summary>The name, with its "@".</summary>
        internal readonly string Name;

        /// <summary>The value, bound as it is.</summary>
        internal readonly object Value;

        /// <summary>
        /// A parameter with this name and value.
        /// </summary>
        internal SqlCeParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        #endregion
    }
}
