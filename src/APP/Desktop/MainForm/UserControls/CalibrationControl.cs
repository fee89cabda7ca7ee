/*
 * Shows one calibration record across four tabs: an editable field form for the record itself, and
 * filtered grids of its axis tests, level tests and remarks. SelectCalibration stores the four
 * IDs, rebuilds every tab's hosted control from scratch, and then opens the tab for the most
 * specific non-empty ID. Switching tabs, or moving the current row in any grid, calls
 * LoadSelectedTab. LoadSelectedTab copies that grid's current ID back into the matching Loaded
 * field and loads the companion handheld page on the main form. Both event paths do nothing while
 * the main form reports PageLoading.
 */
using System;
using System.Windows.Forms;
using _Common.Survey.PELTELIN;
using APP.Desktop.MainForm.Data;

namespace APP.Desktop.MainForm.UserControls
{
    internal partial class CalibrationControl : UserControl
    {
        /// <summary>
        /// Shared application object that gives access to the main form and the data tables; it is
        /// passed to every hosted control.
        /// </summary>
        _Application App;
        /// <summary>
        /// Field form for the calibration row, rebuilt by LoadTabCalibrationInfo, which disposes
        /// the previous instance first.
        /// </summary>
        DataRowControl tabCalibrationInfoControl;
        /// <summary>
        /// Grid controls for the three child tables, recreated on every SelectCalibration and read
        /// by LoadSelectedTab for their current IDs.
        /// </summary>
        DataGridControl tabAxisTestsControl;
        DataGridControl tabLevelTestsControl;
        DataGridControl tabRemarksControl;

        /// <summary>
        /// IDs of the record and child rows now shown, where an empty string means none requested.
        /// ReloadCalibration replays these, and LoadSelectedTab overwrites the three child IDs with
        /// each grid's current row.
        /// </summary>
        internal string LoadedCalibrationID = "";
        internal string LoadedAxisTestID = "";
        internal string LoadedLevelTestID = "";
        internal string LoadedRemarkID = "";
        
        /// <summary>
        /// Tab content is built only by SelectCalibration, so the hosted control fields stay null
        /// until it runs.
        /// </summary>
        internal CalibrationControl(_Application app)
        {
            App = app;
            InitializeComponent();

            tcCalibration.SelectedIndexChanged += new EventHandler(tab_SelectedIndexChanged);
        }

        /// <summary>
        /// Rebuilds all four tabs from the stored IDs, so the view picks up fresh data and reopens
        /// the same tab and row.
        /// </summary>
        internal void ReloadCalibration()
        {
            SelectCalibration(LoadedCalibrationID, LoadedAxisTestID, LoadedLevelTestID, LoadedRemarkID);
        }

        /// <summary>
        /// Tab precedence is remark, then level, then axis. For example, calibration "7", axis "3",
        /// level "12" and remark "" open Level Tests on row 12, while axis ID "3" is only stored.
        /// An ID of "-1" opens its tab without moving to a row.
        /// </summary>
        internal void SelectCalibration(String calibration_id, String axis_id, String level_id, String remark_id)
        {
            LoadedCalibrationID = calibration_id;
            LoadedAxisTestID = axis_id;
            LoadedLevelTestID = level_id;
            LoadedRemarkID = remark_id;

            // All four tabs are rebuilt before a tab is chosen, because SetCurrentRow below works
            // on the new grids.
            LoadTabCalibrationInfo();
            LoadTabAxisTests();
            LoadTabLevelTests();
            LoadTabRemarks();

            if (remark_id != "")
            {
                tcCalibration.SelectedIndex = 3;
                if (remark_id != "-1")
                    tabRemarksControl.SetCurrentRow(remark_id);

                // Records on the main form which table, record and remark were last selected here.
                // The same TableID prefix forms XRef_ID in LoadTabRemarks.
                App.MainForm.PreviousRemarkRefTable = App.Data.Calibrations.TableID;
                App.MainForm.PreviousRemarkRefID = calibration_id;
                App.MainForm.PreviousRemarkID = remark_id;
            }
            else if (level_id != "")
            {
                tcCalibration.SelectedIndex = 2;
                if (level_id != "-1")
                    tabLevelTestsControl.SetCurrentRow(level_id);
            }
            else if (axis_id != "")
            {
                tcCalibration.SelectedIndex = 1;
                if (axis_id != "-1")
                    tabAxisTestsControl.SetCurrentRow(axis_id);
            }
            else
            {
                // No child ID was requested, so the calibration's own field form is shown.
                tcCalibration.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Index runs from 0 to 3 in the order Calibration Info, Axis Tests, Level Tests, Remarks,
        /// matching the cases in LoadSelectedTab.
        /// </summary>
        internal int GetTabControlSelectedIndex()
        {
            return tcCalibration.SelectedIndex;
        }

        /// <summary>
        /// A change of index raises SelectedIndexChanged, which loads the handheld page unless
        /// PageLoading is set.
        /// </summary>
        internal void SetTabControlSelectedIndex(int index)
        {
            tcCalibration.SelectedIndex = index;
        }

        /// <summary>
        /// Disposes the old form, clears the tab, then lays out a new DataRowControl one
        /// label-and-box line at a time between StartControlDesign and FinishControlDesign.
        /// </summary>
        private void LoadTabCalibrationInfo()
        {
            if (tabCalibrationInfoControl != null)
                tabCalibrationInfoControl.Dispose();
            tabCalibrationInfo.Controls.Clear();

            tabCalibrationInfoControl = new DataRowControl(App);
            tabCalibrationInfoControl.Location = new System.Drawing.Point(6, 6);
            // Leaves a 6-pixel margin on each side. With the designer's 790x359 page this gives a
            // 778x347 control.
            tabCalibrationInfoControl.Size = new System.Drawing.Size(tabCalibrationInfo.Size.Width - 12, tabCalibrationInfo.Size.Height - 12);
            tabCalibrationInfoControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));

            tabCalibrationInfoControl.StartControlDesign();
            // Binds the form to the Calibrations row whose ID equals the loaded calibration ID, so
            // the mapped boxes below read and write that row's columns.
            tabCalibrationInfoControl.SetDataSource1("Calibrations", "ID", LoadedCalibrationID);

            tabCalibrationInfoControl.AddLabel("Calibration ID:");
            // Unlike the mapped boxes, this box is given the ID value itself rather than a column
            // name.
            tabCalibrationInfoControl.AddTextBox(LoadedCalibrationID, 75);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("Temperature:");
            // Each mapped box names a Calibrations column together with a .NET type name.
            tabCalibrationInfoControl.AddMappedTextBox("Temperature", "System.Double", 150);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("Pressure:");
            tabCalibrationInfoControl.AddMappedTextBox("Pressure", "System.Double", 150);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("Weather Code:");
            tabCalibrationInfoControl.AddMappedTextBox("WeatherCode", "System.String", 150);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("OPR:");
            tabCalibrationInfoControl.AddMappedTextBox("OPR", "System.String", 150);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("REC:");
            tabCalibrationInfoControl.AddMappedTextBox("REC", "System.String", 150);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("RD1:");
            tabCalibrationInfoControl.AddMappedTextBox("RD1", "System.String", 150);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("RD2:");
            tabCalibrationInfoControl.AddMappedTextBox("RD2", "System.String", 150);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("RD3:");
            tabCalibrationInfoControl.AddMappedTextBox("RD3", "System.String", 150);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("Make:");
            tabCalibrationInfoControl.AddMappedTextBox("Make", "System.String", 100);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("Model:");
            tabCalibrationInfoControl.AddMappedTextBox("Model", "System.String", 100);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("Serial#:");
            tabCalibrationInfoControl.AddMappedTextBox("SerialNo", "System.String", 100);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("EDM Error:");
            tabCalibrationInfoControl.AddMappedTextBox("EDMError", "System.Int32", 100);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("EDM PPM:");
            tabCalibrationInfoControl.AddMappedTextBox("EDMppm", "System.Int32", 100);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("Stadia Factor:");
            tabCalibrationInfoControl.AddMappedTextBox("StadiaFactor", "System.Int32", 100);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("Comment:");
            tabCalibrationInfoControl.AddMappedTextBox("Comment", "System.String", 500);
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.AddLabel("Deleted:");
            tabCalibrationInfoControl.AddMappedCheckBox("Deleted");
            tabCalibrationInfoControl.NextLine();

            tabCalibrationInfoControl.FinishControlDesign();

            tabCalibrationInfo.Controls.Add(tabCalibrationInfoControl);
        }

        /// <summary>
        /// Clearing the tab also removes the designer's dgAxisTests from it. The grid is added back
        /// only at the end of the try, so any exception while designing it leaves the tab empty
        /// after the message box.
        /// </summary>
        private void LoadTabAxisTests()
        {
            if (tabAxisTestsControl != null)
                tabAxisTestsControl.Dispose();
            tabAxisTests.Controls.Clear();

            tabAxisTestsControl = new DataGridControl(App);
            tabAxisTestsControl.Location = new System.Drawing.Point(6, 12);
            // With a 790x359 page, the grid spans x from 6 to 780 and y from 12 to 359, so it
            // reaches the bottom edge.
            tabAxisTestsControl.Size = new System.Drawing.Size(tabAxisTests.Size.Width - 16, tabAxisTests.Size.Height - 12);
            tabAxisTestsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            // Row moves in this grid reload the handheld page through LoadSelectedTab.
            tabAxisTestsControl.CurrentRowChangedEvent += datagrid_CurrentRowChanged;

            try
            {
                tabAxisTestsControl.StartControlDesign();
                // Single quotes are doubled, so an ID such as O'1 becomes Calibration_ID='O''1' in
                // the filter. A null ID filters on the empty string.
                String filter = "Calibration_ID='" + (LoadedCalibrationID ?? "").Replace("'", "''") + "'";
                tabAxisTestsControl.SetDataSource("AxisTests", filter, "ID");
                // New rows receive the loaded calibration ID, so they stay inside this grid's
                // filter.
                tabAxisTestsControl.AddDefaultField("Calibration_ID", LoadedCalibrationID);

                tabAxisTestsControl.AddTextBoxColumn("ID", "ID", "System.Int32", 20, true);
                tabAxisTestsControl.AddTextBoxColumn("Time Stamp", "TimeStamp", "System.DateTime", 125);
                tabAxisTestsControl.AddTextBoxColumn("Telescope Orient", "TelescopeOrient", "System.String", 100);
                tabAxisTestsControl.AddTextBoxColumn("Horiz Deg", "HorizDeg", "System.Int32", 65);
                tabAxisTestsControl.AddTextBoxColumn("Min", "HorizMin", "System.Int32", 40);
                tabAxisTestsControl.AddTextBoxColumn("Sec", "HorizSec", "System.Double", 40);
                tabAxisTestsControl.AddTextBoxColumn("Vert Deg", "VertDeg", "System.Int32", 65);
                tabAxisTestsControl.AddTextBoxColumn("Min", "VertMin", "System.Int32", 40);
                tabAxisTestsControl.AddTextBoxColumn("Sec", "VertSec", "System.Double", 40);
                tabAxisTestsControl.AddCheckBoxColumn("Deleted", "Deleted", 65);
                // Only the axis test grid calls AddDeleteIndicators.
                tabAxisTestsControl.AddDeleteIndicators();

                tabAxisTestsControl.FinishControlDesign();

                tabAxisTests.Controls.Add(tabAxisTestsControl);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// Builds the grid the same way as LoadTabAxisTests, but against LevelTests, with four rod
        /// reading columns and no Deleted column.
        /// </summary>
        private void LoadTabLevelTests()
        {
            if (tabLevelTestsControl != null)
                tabLevelTestsControl.Dispose();
            tabLevelTests.Controls.Clear();

            tabLevelTestsControl = new DataGridControl(App);
            tabLevelTestsControl.Location = new System.Drawing.Point(6, 12);
            tabLevelTestsControl.Size = new System.Drawing.Size(tabLevelTests.Size.Width - 16, tabLevelTests.Size.Height - 12);
            tabLevelTestsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            tabLevelTestsControl.CurrentRowChangedEvent += datagrid_CurrentRowChanged;

            try
            {
                tabLevelTestsControl.StartControlDesign();
                String filter = "Calibration_ID='" + (LoadedCalibrationID ?? "").Replace("'", "''") + "'";
                tabLevelTestsControl.SetDataSource("LevelTests", filter, "ID");
                tabLevelTestsControl.AddDefaultField("Calibration_ID", LoadedCalibrationID);

                tabLevelTestsControl.AddTextBoxColumn("ID", "ID", "System.Int32", 65);
                tabLevelTestsControl.AddTextBoxColumn("Time Stamp", "TimeStamp", "System.DateTime", 125);
                tabLevelTestsControl.AddTextBoxColumn("Setup 1 Rod A", "Setup1RodA", "System.Double", 100);
                tabLevelTestsControl.AddTextBoxColumn("Setup 1 Rod B", "Setup1RodB", "System.Double", 100);
                tabLevelTestsControl.AddTextBoxColumn("Setup 2 Rod A", "Setup2RodA", "System.Double", 100);
                tabLevelTestsControl.AddTextBoxColumn("Setup 2 Rod B", "Setup2RodB", "System.Double", 100);

                tabLevelTestsControl.FinishControlDesign();

                tabLevelTests.Controls.Add(tabLevelTestsControl);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// Remarks link to the calibration through XRef_ID, which is the Calibrations TableID
        /// prefix followed by the calibration ID. For example, TableID T and ID 7 give T7.
        /// </summary>
        private void LoadTabRemarks()
        {
            if (tabRemarksControl != null)
                tabRemarksControl.Dispose();
            tabRemarks.Controls.Clear();

            tabRemarksControl = new DataGridControl(App);
            tabRemarksControl.Location = new System.Drawing.Point(6, 12);
            tabRemarksControl.Size = new System.Drawing.Size(tabRemarks.Size.Width - 16, tabRemarks.Size.Height - 12);
            tabRemarksControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            tabRemarksControl.CurrentRowChangedEvent += datagrid_CurrentRowChanged;

            try
            {
                tabRemarksControl.StartControlDesign();
                // Rows must also have OD99 equal to 'False'. Quotes in the calibration ID are
                // doubled, as in the other tabs.
                String filter = "OD99='False' AND XRef_ID='" + App.Data.Calibrations.TableID + (LoadedCalibrationID ?? "").Replace("'", "''") + "'";
                tabRemarksControl.SetDataSource("Remarks", filter, "ID");
                // The default XRef_ID uses the same prefix-plus-ID join, so new remarks match the
                // filter.
                tabRemarksControl.AddDefaultField("XRef_ID", App.Data.Calibrations.TableID + LoadedCalibrationID);

                tabRemarksControl.AddTextBoxColumn("ID", "ID", "System.Int32", 65);
                tabRemarksControl.AddTextBoxColumn("TimeStamp", "TimeStamp", "System.DateTime", 100);
                tabRemarksControl.AddTextBoxColumn("Remark", "Comment", "System.String", 500);

                tabRemarksControl.FinishControlDesign();

                tabRemarks.Controls.Add(tabRemarksControl);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
            }
        }

        /// <summary>
        /// Loads the handheld control that matches the selected tab and shows it on the main form.
        /// Nothing happens for the calibration whose ID equals App.TapingCalibrationID. For grid
        /// tabs, the current ID is stored first, so a later ReloadCalibration returns to that row.
        /// </summary>
        private void LoadSelectedTab()
        {
            if (LoadedCalibrationID == App.TapingCalibrationID)
                return;

            switch (tcCalibration.SelectedIndex)
            {
                case 0: // Calibration Info
                    // The info tab has no grid, so the loaded calibration ID is passed on
                    // directly.
                    App.MainForm.HHCalibrationControl.PageLoad(LoadedCalibrationID);
                    App.MainForm.ShowMobileControl("Calibration");
                    break;
                case 1: // Axis Tests
                    LoadedAxisTestID = tabAxisTestsControl.GetCurrentID();
                    App.MainForm.HHAxisTestControl.PageLoad(LoadedAxisTestID);
                    App.MainForm.ShowMobileControl("AxisTest");
                    break;
                case 2: // Level Tests
                    LoadedLevelTestID = tabLevelTestsControl.GetCurrentID();
                    App.MainForm.HHLevelTestControl.PageLoad(LoadedLevelTestID);
                    App.MainForm.ShowMobileControl("LevelTest");
                    break;
                case 3: // Remarks
                    LoadedRemarkID = tabRemarksControl.GetCurrentID();
                    App.MainForm.HHRemarkControl.PageLoad(LoadedRemarkID);
                    App.MainForm.ShowMobileControl("Remark");
                    break;
            }
        }

        /// <summary>
        /// Skipped while the main form reports PageLoading, so tab changes made during a page load
        /// don't each reload the handheld page.
        /// </summary>
        private void tab_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (App.MainForm.PageLoading)
                return;

            LoadSelectedTab();
        }

        /// <summary>
        /// Shared by all three grids. It receives no sender, so LoadSelectedTab chooses what to
        /// load from the selected tab rather than from the grid that raised the event.
        /// </summary>
        private void datagrid_CurrentRowChanged()
        {
            if (App.MainForm.PageLoading)
                return;

            LoadSelectedTab();
        }
    }
}
