// Stand-in for SQL Server Compact's ADO.NET provider, handing on to SQLite through Mono.Data.Sqlite:
// the option enums that the field book passes to SqlCeCommand and SqlCeResultSet.
namespace System.Data.SqlServerCe
{
    #region Enums

    /// <summary>
    /// Where a result set stands after Insert. This stand-in always moves to the inserted row, whatever is passed.
    /// </summary>
    public enum DbInsertOptions
    {
        /// <summary>Keep the current row (here: still moves to the inserted row).</summary>
        KeepCurrentPosition = 0,
        /// <summary>Move to the inserted row.</summary>
        PositionOnInsertedRow = 1,
        /// <summary>Used by the callers although SQL Server Compact lacks it; behaves as PositionOnInsertedRow.</summary>
        KeyValuePropagation = 2,
    }

    /// <summary>
    /// How SqlCeCommand.SetRange reads its keys.
    /// </summary>
    public enum DbRangeOptions
    {
        /// <summary>Both bounds inclusive, compared as tuples over the leading index columns.</summary>
        Default = 0,
        /// <summary>Only rows whose leading index columns equal the start keys.</summary>
        Match = 16,
    }

    /// <summary>
    /// How SqlCeDataReader.Seek finds its row.
    /// </summary>
    public enum DbSeekOptions
    {
        /// <summary>The first row, in index order, whose leading index columns equal the keys.</summary>
        FirstEqual = 0,
    }

    /// <summary>
    /// Options of SqlCeCommand.ExecuteResultSet. Every result set of this stand-in is updatable and sees changes.
    /// </summary>
    [Flags]
    public enum ResultSetOptions
    {
        /// <summary>No option.</summary>
        None = 0,
        /// <summary>Rows can be inserted, updated and deleted.</summary>
        Updatable = 1,
        /// <summary>Rows are read fresh, so changes made meanwhile are seen.</summary>
        Sensitive = 4,
    }

    #endregion
}
