/*
 * Checks the field-book data layer. A database is created at a temporary path, reconnected and
 * walked from its version row through segment and calibration down to the axis tests. Points are
 * looked up through two indexes, and the conversion routines are compared with fixed numbers. Each
 * reader is advanced with Read before its values are taken.
 */
using System.Data.SqlServerCe;
using System.IO;
using Xunit;

namespace EFB.Tests
{
    /// <summary>
    /// The field-book database: creation, reconnection and the index lookups.
    /// </summary>
    public class FieldBookTests
    {
        [Fact]
        public void CreateNewDatabaseWritesTheInitialRowsAndReopens()
        {
            // A random .sdf name in the temp folder keeps a run from reusing an existing file.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf");
            Ui.Run(delegate
            {
                var data = Ui.App.Data;
                data.CreateNewDatabase(path);
                Ui.Form.OpenUntitled();
                // ChangeConnection must report success for the file just created.
                Assert.True(data.ChangeConnection(path));

                SqlCeDataReader reader = data.VersionInfo.CreatePrimaryDataReader();
                Assert.True(data.Read(reader));
                Assert.Equal("1", data.VersionInfo.GetString(reader, "SchemaVersion"));
                reader = data.Segments.CreatePrimaryDataReader();
                Assert.True(data.Read(reader));
                // Each index lookup takes its key from the row the previous reader is on: the
                // segment's ID selects its calibrations, and the calibration's ID selects its axis
                // tests.
                reader = data.Calibrations.CreateDataReader("IDX_Segment_ID", data.Segments.GetString(reader, "ID"));
                Assert.True(data.Read(reader));
                Assert.Equal("TAPING", data.Calibrations.GetString(reader, "Make"));
                reader = data.AxisTests.CreateDataReader("IDX_Calibration_ID", data.Calibrations.GetString(reader, "ID"));
                int tests = 0;
                while (data.Read(reader)) tests++;
                Assert.Equal(4, tests);
            });
        }

        [Fact]
        public void PointsAreFoundByNameAndByPrefixAndSuffix()
        {
            Ui.NewBook();
            Ui.Run(delegate
            {
                var app = Ui.App;
                int id = Data.AddPoint("bm12");

                // The point was added as bm12 but must be found under BM12.
                SqlCeDataReader reader = app.Data.PointList.CreateDataReader("IDX_PointName", new object[] { "BM12" });
                Assert.True(app.Data.Read(reader));
                Assert.Equal(id, app.Data.PointList.GetInt32(reader, "ID"));
                // The prefix-and-suffix index must match bm12 under prefix BM with number 12, and
                // find nothing under 13.
                reader = app.Data.PointList.CreateDataReader("IDX_PrefixAndSuffix", "BM", 12);
                Assert.True(app.Data.Read(reader));
                Assert.Equal(id, app.Data.PointList.GetInt32(reader, "ID"));
                reader = app.Data.PointList.CreateDataReader("IDX_PrefixAndSuffix", "BM", 13);
                Assert.False(app.Data.Read(reader));
            });
        }

        [Fact]
        public void ConversionsFoldFaceTwoZenithsAndUseTheSurveyFoot()
        {
            var conversion = Ui.Run(() => Ui.App.ConversionMethods);
            // Zenith 88°30' with slope 100 gives horizontal 100·sin 88.5° = 99.9657 and vertical
            // 100·cos 88.5° = 2.6177.
            Assert.Equal(99.9657, conversion.Calc_HorizDistance(88, 30, 0, 100), 4);
            Assert.Equal(2.6177, conversion.Calc_VertDistance(88, 30, 0, 100), 4);
            // Face-two zenith 271°30' folds to 360° − 271°30' = 88°30' and gives the same
            // distances; 91°30' points below the horizon, so the vertical is negative.
            Assert.Equal(99.9657, conversion.Calc_HorizDistance(271, 30, 0, 100), 4);
            Assert.Equal(2.6177, conversion.Calc_VertDistance(271, 30, 0, 100), 4);
            Assert.Equal(-2.6177, conversion.Calc_VertDistance(91, 30, 0, 100), 4);
            // 1000 survey feet times 1200/3937 gives 304.800610 metres.
            Assert.Equal(304.800610, conversion.Calc_MetricDistance(1000), 6);
            int deg, min;
            double sec;
            string direction;
            // 1295999 seconds is one second short of 360°, and it must split to 359° 59' 59"
            // without rounding up to 360.
            conversion.AngleComponentsFromDouble(1295999 / 3600.0, out deg, out min, out sec);
            Assert.Equal(new object[] { 359, 59, 59.0 }, new object[] { deg, min, sec });
            // 1.5455608 rad is about 88.554°, which gives 88° 33'; a NaN input makes the method
            // return false.
            Assert.True(conversion.RadiansToDegreeComponents(1.5455608, out deg, out min, out sec, out direction));
            Assert.Equal(new object[] { 88, 33 }, new object[] { deg, min });
            Assert.False(conversion.RadiansToDegreeComponents(double.NaN, out deg, out min, out sec, out direction));
        }
    }
}
