/*
 * Tests the File menu's OBS, CTL, XYZ and LandXML imports, merges and exports through Ui.Form,
 * then reads the book's tables back to compare them. Input files are taken from a data folder
 * under the test output, and outputs are written beside the open book. Rows turns a table into
 * "column=value|" strings so that whole tables can be compared. Import-stamped times become "now"
 * and Point_IDs become point names, and rows are sorted when columns are named. ObsBook joins ten
 * tables for the OBS round trip, and most table access runs inside Ui.Run.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using _Common.Survey.ApplicationData;
using Xunit;

namespace EFB.Tests
{
    /// <summary>
    /// The File menu's imports and exports of OBS, CTL and LandXML files, and their round trips.
    /// </summary>
    public class ImportExportTests
    {
        private static string Input(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        private static string Output(string name)
        {
            // Reads the open book's path, so outputs change with whichever book is current.
            return Path.Combine(Path.GetDirectoryName(Ui.Form.EFB_Filepath), name);
        }

        /// <summary>
        /// Every row of a table as "column=value|..."; with columns given, only those, a Point_ID
        /// shown as its point's name. Times stamped by the import itself read "now".
        /// </summary>
        private static List<string> Rows(ApplicationDataTable table, params string[] columns)
        {
            List<string> rows = new List<string>();
            SqlCeDataReader reader = table.CreatePrimaryDataReader();
            while (Ui.App.Data.Read(reader))
            {
                string row = "";
                // With no columns named, every column is listed in table order and rows are not
                // sorted, so a full comparison also checks row order.
                foreach (string column in columns.Length > 0 ? columns.ToList() : table.Columns)
                {
                    string value = table.GetString(reader, column);
                    DateTime time;
                    // Any value that parses as a time within an hour of now, before or after,
                    // reads "now", so import-stamped times compare equal across runs.
                    if (DateTime.TryParse(value, out time) && Math.Abs((DateTime.Now - time).TotalHours) < 1) value = "now";
                    // Only with named columns is a Point_ID shown as its point's name. Full rows
                    // keep the raw ID.
                    if (column == "Point_ID" && columns.Length > 0) value = PointName(value);
                    row += column + "=" + value + "|";
                }
                rows.Add(row);
            }
            Ui.App.Data.CloseAndDispose(reader);
            // Sorting makes comparisons with named columns independent of insertion order.
            if (columns.Length > 0) rows.Sort();
            return rows;
        }

        private static string PointName(string point_id)
        {
            SqlCeDataReader reader = Ui.App.Data.PointList.CreatePrimaryDataReader(point_id);
            // An ID with no point row gives an empty name.
            string name = Ui.App.Data.Read(reader) ? Ui.App.Data.PointList.GetString(reader, "PointName") : "";
            Ui.App.Data.CloseAndDispose(reader);
            return name;
        }

        private static List<string> ObsBook()
        {
            _Common.Survey.ApplicationData.ApplicationData data = Ui.App.Data;
            List<string> rows = new List<string>();
            // The ten tables of a field book, in a fixed order so that two snapshots line up.
            foreach (ApplicationDataTable table in new[] { data.Segments, data.Calibrations, data.AxisTests, data.LevelTests, data.Setups, data.Observations, data.ObservationReadings, data.Remarks, data.Chains, data.PointList })
            {
                rows.AddRange(Rows(table));
            }
            return rows;
        }

        [Fact]
        public void ImportOBSIsWalkedByPagingOnTheHandHeldScreens()
        {
            Ui.Run(delegate
            {
                Ui.Form.ImportOBS(Input("field.obs"));
                // Opens the first imported page, so that paging starts at the segment header.
                Ui.Form.LoadInterfaceItem(Ui.App.OBSPages[0], true);
                Ui.Form.ActivateCurrentMobileControl(true);
            });
            List<string> screens = new List<string>();
            for (int page = 0; page < 9; page++)
            {
                screens.Add(Ui.Screen);
                // Key 2 steps forward one page, so nine presses walk every page, each remark right
                // after its record.
                Ui.Type("2");
            }
            Assert.Equal("SegmentHeader Remark Calibration Remark Setup Remark HVDObservation Remark SORObservation", string.Join(" ", screens));
            // The imported taping shot is listed as a page of setup 2.
            Ui.Run(() => Assert.Equal(new[] { "Taping:SetupID=2" }, Ui.App.TapingPages));
        }

        [Fact]
        public void MergeOBSIntoABookWithASegmentFillsOnlyItsBlankFields()
        {
            Ui.NewBook();
            Ui.Run(delegate
            {
                Ui.Form.MergeOBS(Input("field.obs"));
                // The book's segment keeps its own values, Untitled and ENGLISH, and only its
                // blank Version is taken from the file.
                Assert.Equal(new[] { "ProjectName=Untitled|Units=ENGLISH|Version=3.1|" }, Rows(Ui.App.Data.Segments, "ProjectName", "Units", "Version"));
                // Both setups of the file are added to the book.
                Assert.Equal(2, Rows(Ui.App.Data.Setups).Count);
            });
        }

        [Fact]
        public void OBSRoundTripGivesTheSameRows()
        {
            Ui.Run(delegate
            {
                Ui.Form.ImportOBS(Input("field.obs"));
                List<string> imported = ObsBook();
                // The segment comment's leading space survives the import.
                Assert.Contains(imported, row => row.Contains("Comment= SEGMENT OPENED BY ABC|"));
                string exported = Output("roundtrip.obs");
                Ui.Form.ExportOBS(exported);
                Ui.Form.ImportOBS(exported);
                // Exporting and importing again must rebuild identical rows, IDs included.
                Assert.Equal(imported, ObsBook());
            });
        }

        [Fact]
        public void ASetupWithoutSD01IsExportedWithOneAtHeightZeroAndItsRemark()
        {
            string obs = Path.GetTempFileName();
            // A file whose setup has no SD01 line, written to a temporary path.
            File.WriteAllLines(obs, new[] { "H 00 ORPHAN", "C 00 08:31:00 08/31/13", "C 01 TOPCON     MODEL-1", "S 00 CP1", "O 00 CP2" });
            Ui.Run(delegate
            {
                Ui.Form.ImportOBS(obs);
                // Exports over the same file it imported.
                Ui.Form.ExportOBS(obs);
            });
            string exported = string.Join("\n", File.ReadAllLines(obs).Select(line => line.TrimEnd()));
            // The added S 01 line's time and date are repeated in the RD00 line by the \1
            // backreference, at height 0.000, before the next O record.
            Assert.Matches(@"\nS 01 ([0-9:]{8} [0-9/]{8})  0\.000\nRD00 \1\nRD99 ABOVE SD01 RECORD WAS ADDED FOR EFB 3 EXPORTING PURPOSES\nO 00 CP2", exported);
        }

        [Fact]
        public void ImportCTLAndXYZGivePointsOfTheirRoles()
        {
            Ui.NewBook();
            Ui.Run(delegate
            {
                Ui.Form.ImportCTL(Input("control.ctl"));
                // CP2 has no target, so its target and angle fields read blank.
                Assert.Equal(new[] { "Point_ID=CP1|X=500000|ErrZ=0.02|TargetName=CP2|HorizSec=15|", "Point_ID=CP2|X=500100|ErrZ=0.03|TargetName=|HorizSec=|" },
                    Rows(Ui.App.Data.ControlPoints, "Point_ID", "X", "ErrZ", "TargetName", "HorizSec"));
                Ui.Form.MergeCTL(Input("points.xyz"));
                // Merging the XYZ file adds PT10 as calculated, and the CTL points keep their role
                // and comment.
                Assert.Equal(new[] { "PointName=CP1|Role=control point|Comment=FOUND IN GOOD CONDITION|", "PointName=CP2|Role=control point|Comment=|", "PointName=PT10|Role=calculated|Comment=|" },
                    Rows(Ui.App.Data.PointList, "PointName", "Role", "Comment"));
                // The merge keeps the single control-file header.
                Assert.Equal(new[] { "ProjectName=CTLPROJ|" }, Rows(Ui.App.Data.ControlPointFiles, "ProjectName"));
            });
        }

        [Fact]
        public void CTLRoundTripWritesTheSameLayout()
        {
            Ui.Run(delegate
            {
                Ui.Form.ImportCTL(Input("control.ctl"));
                Ui.Form.ExportCTL(Output("roundtrip.ctl"));
            });
            // Trailing spaces are trimmed only from the exported lines before the comparison.
            Assert.Equal(File.ReadAllLines(Input("control.ctl")), File.ReadAllLines(Output("roundtrip.ctl")).Select(line => line.TrimEnd()));
        }

        [Fact]
        public void LandXMLRoundTripGivesTheSameSetupsObservationsChainsAndControlPoints()
        {
            Ui.Run(delegate
            {
                Ui.Form.ImportOBS(Input("field.obs"));
                Ui.Form.MergeCTL(Input("control.ctl"));
                _Common.Survey.ApplicationData.ApplicationData data = Ui.App.Data;
                // Snapshot of the tables the LandXML export carries, built as a function so it can
                // be taken again after the reimport.
                Func<List<string>> book = () => Rows(data.Calibrations, "Comment").Concat(Rows(data.Setups, "Point_ID", "TimeStamp", "InstrumentHeight", "Deleted"))
                    .Concat(Rows(data.Observations, "Point_ID", "RouteName", "Deleted", "Modified"))
                    .Concat(Rows(data.Chains, "Name", "Station", "Attribute", "Zone", "FeatureCode", "ShorthandList", "ExpandedList", "Comment"))
                    .Concat(Rows(data.ControlPoints, "Point_ID", "X", "Y", "Z", "ErrX", "ErrY", "ErrZ")).ToList();
                List<string> imported = book();
                Ui.Form.ExportLandXML(Output("roundtrip.xml"));
                Ui.Form.ImportLandXML(Output("roundtrip.xml"));
                Assert.Equal(imported, book());
                // Each remark reimported from LandXML is still linked to a record.
                Assert.DoesNotContain("XRef_ID=|", Rows(data.Remarks, "XRef_ID"));
            });
        }

        [Fact]
        public void ExportLandXMLOfAnUntitledBookNamesTheProjectAfterTheControlFile()
        {
            Ui.NewBook();
            Ui.Run(delegate
            {
                Ui.Form.ImportCTL(Input("control.ctl"));
                Ui.Form.ExportLandXML(Output("control.xml"));
            });
            // An untitled book takes its project name from the control file's header.
            Assert.Contains("<Project name=\"CTLPROJ\"", File.ReadAllText(Output("control.xml")));
        }

        [Fact]
        public void FailedImportsShowTheirMessageAndLeaveTheWindowUsable()
        {
            // Clearing the messages makes indexes 0 and 1 below refer to this test's failures.
            Ui.Messages.Clear();
            Ui.Run(delegate
            {
                // The missing file fails, and the window must stay enabled afterwards.
                Ui.Form.ImportOBS(Output("missing.obs"));
                Assert.True(Ui.Form.Enabled);
                File.WriteAllText(Output("no-timestamp.xml"), "<LandXML><Project name=\"P1\"/></LandXML>");
                Ui.Form.ImportLandXML(Output("no-timestamp.xml"));
                // A project with no timestamp is given the import time, which Rows shows as "now".
                Assert.Equal(new[] { "ProjectName=P1|TimeStamp=now|" }, Rows(Ui.App.Data.Segments, "ProjectName", "TimeStamp"));
                File.WriteAllText(Output("bad-timestamp.xml"), "<LandXML><Project name=\"P1\"/><Application timeStamp=\"13/45/2026\"/></LandXML>");
                Ui.Form.ImportLandXML(Output("bad-timestamp.xml"));
                Assert.True(Ui.Form.Enabled);
                // The failed import must leave no progress bar on the screen.
                Assert.DoesNotContain(Ui.Form.CurrentMobileControl.Controls.Cast<System.Windows.Forms.Control>(), control => control is System.Windows.Forms.ProgressBar);
            });
            Assert.EndsWith("Error in input file at line: 0", Ui.Messages[0]);
            // The invalid date gives the standard DateTime parse message.
            Assert.Equal("String was not recognized as a valid DateTime.", Ui.Messages[1]);
        }
    }
}
