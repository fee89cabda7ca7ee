/*
 * Writes test rows straight into the open book's tables and adds named points through the
 * application, returning each new ID so a test can chain parent and child records by passing one
 * insert's ID into the next.
 */
using System.Data.SqlServerCe;

namespace EFB.Tests
{
    /// <summary>
    /// Rows made directly in the open field book, for tests whose job starts from existing records.
    /// </summary>
    internal static class Data
    {
        internal static string Insert(_Common.Survey.ApplicationData.ApplicationDataTable table, params string[] values)
        {
            SqlCeResultSet rs = table.CreatePrimaryResultSet();
            SqlCeUpdatableRecord record = rs.CreateRecord();
            // The values alternate column name and value, so they must come in pairs; an odd count
            // reads past the end of the array.
            for (int i = 0; i < values.Length; i += 2) table.SetString(record, values[i], values[i + 1]);
            // Positioning on the inserted row lets the generated ID be read back from the same
            // result set before it is closed.
            rs.Insert(record, DbInsertOptions.PositionOnInsertedRow);
            string id = table.GetString(rs, "ID");
            rs.Close();
            return id;
        }

        internal static int AddPoint(string name)
        {
            var point = new _Common.Survey._Application.PointAttributes();
            point.point_name = name;
            point.ref_name = point.feature_code = point.comment = "";
            point.point_geometry = "P";
            point.dtm_attrib = "G";
            point.role = "measured";
            return Ui.App.AddPointListValue(point, false, false);
        }
    }
}
