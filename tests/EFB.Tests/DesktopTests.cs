/*
 * Drives the main form's record tree and desktop detail views through Ui.Run, after seeding
 * records with Data or hand-held keys. Each test selects a tree node by its key and then inspects
 * the grid or controls that the selection filled. The helpers find a node by key, walk down to a
 * tab's grid and read one column of it. Each helper assumes its target exists and fails with an
 * index error when it does not.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace EFB.Tests
{
    /// <summary>
    /// The desktop record tree and the detail views it opens.
    /// </summary>
    public class DesktopTests
    {
        /// <summary>
        /// Selects a record's node in the tree as a click does.
        /// </summary>
        private static void Select(string id_tag)
        {
            // Nodes.Find searches node names at every level, and the [0] index throws if no node
            // carries that key.
            Ui.Run(delegate { Ui.Form.tvRecords.SelectedNode = Ui.Form.tvRecords.Nodes.Find(id_tag, true)[0]; });
        }

        /// <summary>
        /// The grid on a named tab page of a detail view.
        /// </summary>
        private static DataGridView Grid(Control view, string tab_name)
        {
            // The tab page is found by name anywhere below the view, and the loop then takes each
            // control's last child until it reaches a grid; a tab without a grid ends in an index
            // error.
            Control control = view.Controls.Find(tab_name, true)[0];
            while (!(control is DataGridView)) control = control.Controls[control.Controls.Count - 1];
            return (DataGridView)control;
        }

        private static List<string> Column(DataGridView grid, int column)
        {
            List<string> values = new List<string>();
            // Every cell is assumed to hold a value, because ToString on an empty cell would
            // throw.
            foreach (DataGridViewRow row in grid.Rows) values.Add(row.Cells[column].Value.ToString());
            return values;
        }

        /// <summary>
        /// Whether a control or one inside it shows the text.
        /// </summary>
        private static bool Shows(Control parent, string text)
        {
            // The search is depth-first and returns true at the first match at any level.
            foreach (Control control in parent.Controls) if (control.Text == text || Shows(control, text)) return true;
            return false;
        }

        [Fact]
        public void ObservationTagFillsTheReadingsGridMarkingTheDeletedReading()
        {
            Ui.NewBook();
            string observation_id = "", kept_id = "", deleted_id = "";
            Ui.Run(delegate
            {
                var app = Ui.App;
                // Each insert takes its foreign key from the one before it: calibration, then
                // setup, then observation, then its two readings.
                string calibration_id = Data.Insert(app.Data.Calibrations, "Segment_ID", app.ActiveSegmentID, "Make", "LEICA");
                string setup_id = Data.Insert(app.Data.Setups, "Calibration_ID", calibration_id, "Point_ID", Data.AddPoint("CP1").ToString());
                observation_id = Data.Insert(app.Data.Observations, "Setup_ID", setup_id, "Point_ID", Data.AddPoint("EP1").ToString());
                kept_id = Data.Insert(app.Data.ObservationReadings, "Observation_ID", observation_id, "Type", "HVD", "HorizDeg", "10");
                deleted_id = Data.Insert(app.Data.ObservationReadings, "Observation_ID", observation_id, "Type", "HVD", "HorizDeg", "20");
                // The observation is loaded with the second reading current and the hand-held
                // screen active, so the 3 typed next acts on that reading and leaves it marked
                // deleted in the grid below.
                Ui.Form.LoadInterfaceItem("Observation:ObservationID=" + observation_id + ",ReadingID=" + deleted_id, true);
                Ui.Form.ActivateCurrentMobileControl(true);
            });
            Ui.Type("3");
            // Switching back to Switchboard lets the next assertion show that selecting the tree
            // node leaves the hand-held screen as it was.
            Ui.Run(() => Ui.Form.ShowMobileControl("Switchboard", true));

            Select("Observation:ObservationID=" + observation_id);
            // The view fills without taking the hand-held screen away; choosing its readings tab
            // opens the reading there.
            Assert.Equal("Switchboard", Ui.Screen);
            Ui.Run(() => Ui.Form.DesktopObservationControl.SetTabControlSelectedIndex(1));
            Assert.Equal("HVDObservation", Ui.Screen);
            // The pause gives the grid time to fill after the tab change before it is read on the
            // UI thread.
            System.Threading.Thread.Sleep(200);
            Ui.Run(delegate
            {
                DataGridView grid = Grid(Ui.Form.DesktopObservationControl, "tabReadings");
                Assert.Equal(new[] { kept_id, deleted_id }, Column(grid, 0));
                // The marker image is 1 pixel wide on the kept reading and 16 on the deleted one,
                // so the width tells the two rows apart.
                Assert.Equal(new[] { 1, 16 }, new[] { ((Image)grid.Rows[0].Cells["IDelete"].FormattedValue).Width, ((Image)grid.Rows[1].Cells["IDelete"].FormattedValue).Width });
                // Column 2 of the deleted row inherits a red foreground, and the kept row's must
                // not.
                Assert.Equal(Color.Red, grid.Rows[1].Cells[2].InheritedStyle.ForeColor);
                Assert.NotEqual(Color.Red, grid.Rows[0].Cells[2].InheritedStyle.ForeColor);
            });
        }

        [Fact]
        public void SelectingACalibrationFillsItsAxisTests()
        {
            Ui.NewBook();
            // A new book already holds a taping calibration, and its ID is read on the UI thread
            // to build the node key.
            string calibration_id = Ui.Run(() => Ui.App.TapingCalibrationID);
            Select("Calibration:CalibrationID=" + calibration_id);
            Ui.Run(delegate
            {
                DataGridView grid = Grid(Ui.Form.DesktopCalibrationControl, "tabAxisTests");
                // Four rows, the same axis test count that a newly created database writes for its
                // calibration.
                Assert.Equal(4, grid.Rows.Count);
                Assert.True(Ui.Form.DesktopCalibrationControl.Visible);
            });
        }

        [Fact]
        public void ControlPointNodeLoadsItsScreenAndAnImportRefillsTheFileView()
        {
            Ui.NewBook();
            Ui.Run(() => Ui.Form.ImportCTL(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", "control.ctl")));
            // The Tag of the first child under ControlPointFile is passed to Select as a node key,
            // which relies on that node's name matching its tag.
            Select(Ui.Run(() => (string)Ui.Form.tvRecords.Nodes["ControlPointFile"].Nodes[0].Tag));
            Assert.Equal("ControlPoint", Ui.Screen);
            Assert.Equal("CP1", Ui.Text("txtPointName"));
            Select("ControlPointFile");
            // With the file node selected, importing an .xyz file must refresh its view, which is
            // checked by finding XYZPROJ in any nested control.
            Ui.Run(() => Ui.Form.ImportCTL(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", "points.xyz")));
            Assert.True(Ui.Run(() => Shows(Ui.Form.DesktopControlPointFileControl, "XYZPROJ")));
        }

        [Fact]
        public void HandHeldSaveAddsTheRecordToTheTreeAndShowsIt()
        {
            Ui.NewBook();
            Ui.Type("D2T75\rP29.9\rW012\rOABC\rNDEF\rRGHI JKL\rBBMISN5\r0");
            Ui.Run(delegate
            {
                // After the keys, the tree's selected node, its text and the desktop calibration
                // view must all point to the active calibration.
                string id_tag = "Calibration:CalibrationID=" + Ui.App.ActiveCalibrationID;
                Assert.Equal(id_tag, (string)Ui.Form.tvRecords.SelectedNode.Tag);
                Assert.Contains("LEICA", Ui.Form.tvRecords.SelectedNode.Text);
                Assert.Equal(Ui.App.ActiveCalibrationID, Ui.Form.DesktopCalibrationControl.LoadedCalibrationID);
            });
        }
    }
}
