// Stand-in for SQL Server Compact's ADO.NET provider, handing on to SQLite through Mono.Data.Sqlite:
// what one connection knows of a table (columns, declared types, indexes) and how values are
// converted to a column's declared type, both when they are stored and when they are read back.
using System.Collections.Generic;
using System.Globalization;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// The kind of value a declared column type holds, as SQL Server Compact hands it out.
    /// </summary>
    internal enum ColumnKind
    {
        Other,
        Integer,
        Boolean,
        DateTime,
        Real,
        Text,
    }

    /// <summary>
    /// Columns, declared types and index columns of one table, read from SQLite once per connection.
    /// </summary>
    internal sealed class SqlCeTable
    {
        #region Fields

        /// <summary>The table name as SQLite stores it.</summary>
        internal readonly string Name;

        /// <summary>Column names in table order (the order of SELECT *).</summary>
        internal readonly string[] Columns;

        /// <summary>Value kind of each column, parallel to Columns.</summary>
        internal readonly ColumnKind[] Kinds;

        /// <summary>The primary key columns in key order; an IDENTITY column becomes the only one.</summary>
        private readonly List<string> PrimaryKey = new List<string>();

        /// <summary>SQLite index names on this table.</summary>
        private readonly List<string> SqliteIndexes = new List<string>();

        /// <summary>Resolved index name (as the callers spell it) to its columns.</summary>
        private readonly Dictionary<string, string[]> Indexes = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The connection the schema was read on.</summary>
        private readonly SqlCeConnection Connection;

        #endregion

        #region Construction

        /// <summary>
        /// Reads PRAGMA table_info and index_list; a table that does not exist throws.
        /// </summary>
        internal SqlCeTable(SqlCeConnection connection, string name)
        {
            Connection = connection;
            List<object[]> rows = connection.Query("PRAGMA table_info(" + Quote(name) + ")", null);
            if (rows.Count == 0)
            {
                throw new InvalidOperationException("The table '" + name + "' does not exist.");
            }
            Name = name;
            Columns = new string[rows.Count];
            Kinds = new ColumnKind[rows.Count];
            SortedList<long, string> key_columns = new SortedList<long, string>();
            for (int i = 0; i < rows.Count; i++)
            {
                Columns[i] = Convert.ToString(rows[i][1]);
                Kinds[i] = KindOf(Convert.ToString(rows[i][2]));
                long pk = Convert.ToInt64(rows[i][5]);
                if (pk > 0)
                {
                    key_columns.Add(pk, Columns[i]);
                }
            }
            PrimaryKey.AddRange(key_columns.Values);
            foreach (object[] index in connection.Query("PRAGMA index_list(" + Quote(name) + ")", null))
            {
                SqliteIndexes.Add(Convert.ToString(index[1]));
            }
        }

        #endregion

        #region Indexes and columns

        /// <summary>
        /// Returns the columns of an index as the callers name it. SQLite holds it as
        /// "&lt;Table&gt;__&lt;name&gt;" (or under its own name in a file made elsewhere); a name starting with
        /// "PK" that is no index is the primary key (the dropped CONSTRAINT [PK_T] of an IDENTITY table).
        /// </summary>
        internal string[] GetIndexColumns(string index_name)
        {
            string[] columns;
            if (Indexes.TryGetValue(index_name, out columns))
            {
                return columns;
            }
            foreach (string candidate in new string[] { Name + "__" + index_name, index_name })
            {
                string found = SqliteIndexes.Find(s => string.Equals(s, candidate, StringComparison.OrdinalIgnoreCase));
                if (found != null)
                {
                    List<object[]> rows = Connection.Query("PRAGMA index_info(" + Quote(found) + ")", null);
                    rows.Sort((a, b) => Convert.ToInt64(a[0]).CompareTo(Convert.ToInt64(b[0])));
                    columns = rows.ConvertAll(r => Convert.ToString(r[2])).ToArray();
                    break;
                }
            }
            if (columns == null && index_name.StartsWith("PK", StringComparison.OrdinalIgnoreCase) && PrimaryKey.Count > 0)
            {
                columns = PrimaryKey.ToArray();
            }
            if (columns == null)
            {
                throw new ArgumentException("The index '" + index_name + "' does not exist on table '" + Name + "'.");
            }
            Indexes[index_name] = columns;
            return columns;
        }

        /// <summary>
        /// The value kind of a column, by name without case.
        /// </summary>
        internal ColumnKind ColumnKindOf(string column)
        {
            int ordinal = Array.FindIndex(Columns, c => string.Equals(c, column, StringComparison.OrdinalIgnoreCase));
            return ordinal < 0 ? ColumnKind.Other : Kinds[ordinal];
        }

        /// <summary>
        /// Fetches one row by rowid, converted to the column kinds, or null if it is gone.
        /// </summary>
        internal object[] Fetch(long row_id)
        {
            List<object[]> rows = Connection.Query("SELECT * FROM " + Quote(Name) + " WHERE rowid=@p0", new object[] { row_id });
            if (rows.Count == 0)
            {
                return null;
            }
            object[] row = rows[0];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = ToKind(row[i], Kinds[i]);
            }
            return row;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Quotes an identifier for SQLite (column names such as Offset, Count, Type, Name are keywords).
        /// </summary>
        internal static string Quote(string identifier)
        {
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Maps a declared type (int, bit, datetime, float, nvarchar(n), ntext, INTEGER) to a value kind.
        /// </summary>
        internal static ColumnKind KindOf(string declared_type)
        {
            string t = (declared_type ?? "").ToLowerInvariant();
            if (t.Contains("int"))
            {
                return ColumnKind.Integer;
            }
            if (t.Contains("bit") || t.Contains("bool"))
            {
                return ColumnKind.Boolean;
            }
            if (t.Contains("date") || t.Contains("time"))
            {
                return ColumnKind.DateTime;
            }
            if (t.Contains("float") || t.Contains("real") || t.Contains("doub") || t.Contains("numeric") || t.Contains("decimal") || t.Contains("money"))
            {
                return ColumnKind.Real;
            }
            if (t.Contains("char") || t.Contains("text") || t.Contains("clob"))
            {
                return ColumnKind.Text;
            }
            return ColumnKind.Other;
        }

        /// <summary>
        /// Converts a value to the CLR type SQL Server Compact gives for the kind: Int32 (Int64 if it does
        /// not fit), Boolean, DateTime, Double, String; null, and empty text on a column that is not text,
        /// become DBNull. Text such as "12" on an int column or "True" on a bit column is parsed; a value
        /// that cannot be converted throws.
        /// </summary>
        internal static object ToKind(object value, ColumnKind kind)
        {
            if (value == null || value is DBNull || (kind != ColumnKind.Text && value is string && ((string)value).Trim() == ""))
            {
                return DBNull.Value;
            }
            CultureInfo culture = CultureInfo.CurrentCulture;
            switch (kind)
            {
                case ColumnKind.Integer:
                    long l = Convert.ToInt64(value is string ? ((string)value).Trim() : value, culture);
                    return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                case ColumnKind.Boolean:
                    string s = value as string;
                    if (s != null)
                    {
                        s = s.Trim();
                        return s == "1" ? true : s == "0" ? false : bool.Parse(s);
                    }
                    return Convert.ToBoolean(value, culture);
                case ColumnKind.DateTime:
                    return Convert.ToDateTime(value, culture);
                case ColumnKind.Real:
                    return Convert.ToDouble(value, culture);
                case ColumnKind.Text:
                    return Convert.ToString(value, culture);
                default:
                    return value;
            }
        }

        /// <summary>
        /// The form a converted value is bound to SQLite in: booleans as 1/0, everything else as it is
        /// (Mono.Data.Sqlite writes DateTime as sortable ISO text).
        /// </summary>
        internal static object ToParameter(object value)
        {
            if (value is bool)
            {
                return (bool)value ? 1L : 0L;
            }
            return value ?? DBNull.Value;
        }

        #endregion
    }
}
