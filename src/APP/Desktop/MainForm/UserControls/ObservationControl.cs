/*
 * Shows one survey observation in a three-tab control: observation fields, its reading rows and
 * its remark rows. SelectObservation records the chosen observation, reading and remark IDs in the
 * Loaded fields and looks up setup, calibration, point and reading type through data readers. It
 * then rebuilds each tab's control and picks the tab to show. Changing tab or moving the current
 * row in either grid then runs LoadSelectedTab, which passes the current reading or remark to a
 * mobile control on the main form, unless the main form is loading a page or the calibration is
 * the taping one. The Loaded fields are the state shared by all these steps.
 */
namespace APP.Desktop.MainForm.UserControls
{
    #region ObservationControl

    internal class ObservationControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer's component container when called with disposing true; the base
        /// call then disposes the child controls, including the tab pages and their content.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three pages start empty; the three Load methods fill them each time an observation
        /// is selected. SelectedIndex 0, 1 and 2 follow the order the pages are added here, not
        /// their TabIndex values, so the remarks page is index 2 although its TabIndex is 3.
        /// </summary>
        private void InitializeComponent()
        {
            this.tcObservation = new System.Windows.Forms.TabControl();
            this.tabObservationInfo = new System.Windows.Forms.TabPage();
            this.tabReadings = new System.Windows.Forms.TabPage();
            this.tabRemarks = new System.Windows.Forms.TabPage();
            this.tcObservation.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcObservation
            // 
            this.tcObservation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcObservation.Controls.Add(this.tabObservationInfo);
            this.tcObservation.Controls.Add(this.tabReadings);
            this.tcObservation.Controls.Add(this.tabRemarks);
            this.tcObservation.Location = new System.Drawing.Point(5, 9);

            this.tcObservation.Name = "tcObservation";
            this.tcObservation.SelectedIndex = 0;
            this.tcObservation.Size = new System.Drawing.Size(412, 219);
            this.tcObservation.TabIndex = 2;
            // 
            // tabObservationInfo
            // 
            this.tabObservationInfo.Location = new System.Drawing.Point(4, 22);
            this.tabObservationInfo.Name = "tabObservationInfo";
            this.tabObservationInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabObservationInfo.Size = new System.Drawing.Size(404, 193);
            this.tabObservationInfo.TabIndex = 0;
            this.tabObservationInfo.Text = "Observation Info";
            this.tabObservationInfo.UseVisualStyleBackColor = true;
            // 
            // tabReadings
            // 
            this.tabReadings.Location = new System.Drawing.Point(4, 22);
            this.tabReadings.Name = "tabReadings";
            this.tabReadings.Padding = new System.Windows.Forms.Padding(3);
            this.tabReadings.Size = new System.Drawing.Size(404, 193);
            this.tabReadings.TabIndex = 1;
            this.tabReadings.Text = "Readings";
            this.tabReadings.UseVisualStyleBackColor = true;
            // 
            // tabRemarks
            // 
            this.tabRemarks.Location = new System.Drawing.Point(4, 22);
            this.tabRemarks.Name = "tabRemarks";
            this.tabRemarks.Padding = new System.Windows.Forms.Padding(3);
            this.tabRemarks.Size = new System.Drawing.Size(404, 193);
            this.tabRemarks.TabIndex = 3;
            this.tabRemarks.Text = "Remarks";
            this.tabRemarks.UseVisualStyleBackColor = true;
            // 
            // ObservationControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tcObservation);
            this.Name = "ObservationControl";
            this.Size = new System.Drawing.Size(419, 231);
            this.tcObservation.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Application object used for every data reader, the taping calibration ID, the bookmark
        /// lookup and the main form's mobile controls.
        /// </summary>
        private _Common.Survey.PELTELIN._Application App;

        internal ObservationControl(_Common.Survey.PELTELIN._Application app)
        {
            App = app;
            InitializeComponent();
            // Attached only after InitializeComponent, since tcObservation is created there; the
            // designer's SelectedIndex = 0 therefore runs no LoadSelectedTab.
            tcObservation.SelectedIndexChanged += new System.EventHandler(tab_SelectedIndexChanged);
        }

        private System.Windows.Forms.TabControl tcObservation;
        private System.Windows.Forms.TabPage tabObservationInfo;
        private System.Windows.Forms.TabPage tabReadings;
        private System.Windows.Forms.TabPage tabRemarks;

        /// <summary>
        /// Rebuilt on every selection; the Load methods dispose the previous control before
        /// creating a new one.
        /// </summary>
        private Data.DataRowControl tabObservationInfoControl;
        private Data.DataGridControl tabReadingsControl;
        private Data.DataGridControl tabRemarksControl;

        /// <summary>
        /// Empty text means nothing is loaded; SelectObservation stores -1 in the calibration and
        /// setup IDs until their rows are found.
        /// </summary>
        internal string LoadedCalibrationID = "";
        internal string LoadedSetupID = "";
        internal string LoadedObservationID = "";
        internal string LoadedObservationPointID = "";
        internal string LoadedObservationRemarkID = "";
        internal string LoadedReadingID = "";
        internal string LoadedReadingType = "";

        /// <summary>
        /// Rebuilds every tab from the stored IDs, so the reading or remark that was current is
        /// selected again.
        /// </summary>
        internal void ReloadObservation()
        {
            SelectObservation(this.LoadedObservationID, this.LoadedReadingID, this.LoadedObservationRemarkID);
        }

        internal void SelectObservation(string observation_id, string reading_id, string remark_id)
        {
            // The -1 values remain when the observation or setup row is missing, and
            // LoadSelectedTab then compares -1 with the taping calibration ID.
            this.LoadedCalibrationID = "-1";
            this.LoadedSetupID = "-1";
            this.LoadedObservationID = observation_id;
            this.LoadedObservationPointID = "";
            this.LoadedObservationRemarkID = remark_id;
            this.LoadedReadingID = reading_id;
            this.LoadedReadingType = "";
            System.Data.SqlServerCe.SqlCeDataReader dr = App.Data.Observations.CreatePrimaryDataReader(observation_id);
            if (dr.Read())
            {
                // Setup_ID is read before the reader is closed, and the setup lookup runs only
                // when the observation row exists.
                this.LoadedSetupID = App.Data.Observations.GetString(dr, "Setup_ID");
                App.Data.CloseAndDispose(dr);

                System.Data.SqlServerCe.SqlCeDataReader sdr = App.Data.Setups.CreatePrimaryDataReader(this.LoadedSetupID);
                if (App.Data.Read(sdr))
                {
                    this.LoadedCalibrationID = App.Data.Setups.GetString(sdr, "Calibration_ID");
                    App.Data.CloseAndDispose(sdr);
                }
            }


            // Must run before LoadTabObservationInfo, which binds its second data source to the
            // LoadedObservationPointID found here. It also sets App.OBSBookmark.
            SetLoadedObservationValues();

            // The tab controls are built before a tab is chosen, because the branches below call
            // SetCurrentRow on them and the index change may run LoadSelectedTab.
            LoadTabObservationInfo();
            LoadTabReadings();
            LoadTabRemarks();

            // A remark ID takes priority over a reading ID. A remark ID of -1 opens the remarks
            // tab without picking a row, and any other non-empty ID also selects that remark. In
            // both cases the observations table ID, observation ID and remark ID are stored on the
            // main form as its Previous remark values.
            if (remark_id != "")
            {//remark selected, change to remarks tab
                this.tcObservation.SelectedIndex = 2;
                if (remark_id != "-1")
                    tabRemarksControl.SetCurrentRow(remark_id);
                App.MainForm.PreviousRemarkRefTable = App.Data.Observations.TableID;
                App.MainForm.PreviousRemarkRefID = observation_id;
                App.MainForm.PreviousRemarkID = remark_id;

            }
            else if (this.LoadedReadingID != "" && this.LoadedReadingID != "-1")
            {//reading selected, change to readings tab
                // Reached only with an empty remark ID and a reading ID that is neither empty nor
                // -1; any other reading ID leaves the info tab showing.
                this.tcObservation.SelectedIndex = 1;
                tabReadingsControl.SetCurrentRow(reading_id);
            }
            else
            {//no selection, stay on observation info tab
                this.tcObservation.SelectedIndex = 0;
            }
        }
        internal int GetTabControlSelectedIndex()
        {
            return tcObservation.SelectedIndex;
        }
        /// <summary>
        /// Setting a different index raises SelectedIndexChanged, so unless the main form is
        /// loading a page this also runs LoadSelectedTab.
        /// </summary>
        internal void SetTabControlSelectedIndex(int index)
        {
            tcObservation.SelectedIndex = index;
        }


        /// <summary>
        /// Clears the page and disposes the old control, then builds a new one bound to the loaded
        /// observation row and point row. The Observation ID box shows the ID text passed in.
        /// </summary>
        private void LoadTabObservationInfo()
        {
            this.tabObservationInfo.Controls.Clear();
            if (tabObservationInfoControl != null)
                tabObservationInfoControl.Dispose();

            tabObservationInfoControl = new APP.Desktop.MainForm.Data.DataRowControl(App);
            tabObservationInfoControl.Location = new System.Drawing.Point(6, 6);
            // Keeps a 6-pixel margin on every side: on the 404 by 193 designer page the control is
            // 392 by 181, and the anchors let it grow with the page.
            tabObservationInfoControl.Size = new System.Drawing.Size(this.tabObservationInfo.Size.Width-12, this.tabObservationInfo.Size.Height-12);

            tabObservationInfoControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));

            // Every label and field is added between StartControlDesign and FinishControlDesign,
            // and the control is put on the page only after FinishControlDesign.
            this.tabObservationInfoControl.StartControlDesign();
            this.tabObservationInfoControl.SetDataSource1("Observations", "ID", this.LoadedObservationID);
            this.tabObservationInfoControl.SetDataSource2("PointList", "ID", this.LoadedObservationPointID);
            this.tabObservationInfoControl.AddLabel("Observation ID:");
            this.tabObservationInfoControl.AddTextBox(this.LoadedObservationID, 75);
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("Point Name:");
            this.tabObservationInfoControl.AddMappedTextBox("PointName", 2, "System.String", 150, true);
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("Point Ref Name:");
            this.tabObservationInfoControl.AddMappedTextBox("PointRefName", 2, "System.String", 150);
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("Point Geometry:");
            this.tabObservationInfoControl.AddMappedTextBox("PointGeometry", 2, "System.String", 150);
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("DTM Attribute:");
            this.tabObservationInfoControl.AddMappedTextBox("DTMAttribute", 2, "System.String", 150);
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("Zone:");
            this.tabObservationInfoControl.AddMappedTextBox("Zone", 2, "System.Int32", 150);
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("Feature Code:");
            this.tabObservationInfoControl.AddMappedTextBox("FeatureCode", 2, "System.String", 150);
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("Route Name:");
            this.tabObservationInfoControl.AddMappedTextBox("RouteName", "System.String", 150);
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("Comment:");
            this.tabObservationInfoControl.AddMappedTextBox("Comment", 2, "System.String", 500);
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("Deleted:");
            this.tabObservationInfoControl.AddMappedCheckBox("Deleted");
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.AddLabel("Modified:");
            this.tabObservationInfoControl.AddMappedCheckBox("Modified");
            this.tabObservationInfoControl.NextLine();
            this.tabObservationInfoControl.FinishControlDesign();

            this.tabObservationInfo.Controls.Add(tabObservationInfoControl);
        }
        /// <summary>
        /// Rebuilds the readings grid for the loaded observation. Its row-change event is wired
        /// before design, so moving between readings runs LoadSelectedTab. If any design call
        /// throws, the message is shown and the new grid is never added, which leaves the page
        /// empty.
        /// </summary>
        private void LoadTabReadings()
        {
            this.tabReadings.Controls.Clear();
            if (tabReadingsControl != null)
                tabReadingsControl.Dispose();
            tabReadingsControl = new APP.Desktop.MainForm.Data.DataGridControl(App);
            tabReadingsControl.Location = new System.Drawing.Point(6, 12);
            // The grid starts 6 pixels in and 12 down, and is 16 narrower and 12 shorter than the
            // page: 388 by 181 on the 404 by 193 designer page.
            tabReadingsControl.Size = new System.Drawing.Size(this.tabReadings.Size.Width-16, this.tabReadings.Size.Height-12);
            tabReadingsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));

            tabReadingsControl.CurrentRowChangedEvent += new Data.CurrentRowChangedDelegate(datagrid_CurrentRowChanged);
            try
            {
                tabReadingsControl.StartControlDesign();
                // Doubling single quotes keeps the ID inside the quoted literal: an ID O'1 gives
                // Observation_ID='O''1', and a null ID gives Observation_ID=''.
                string filter = "Observation_ID='" + (LoadedObservationID ?? "").Replace("'", "''") + "'";
                tabReadingsControl.SetDataSource("ObservationReadings", filter, "ID");
                // Passes the unescaped observation ID under Observation_ID, the column the filter
                // matches.
                tabReadingsControl.AddDefaultField("Observation_ID", LoadedObservationID);
                tabReadingsControl.AddTextBoxColumn("ID", "ID", "System.Int32", 20, true);
                tabReadingsControl.AddTextBoxColumn("Type", "Type", "System.String", 50);
                tabReadingsControl.AddTextBoxColumn("Time Stamp", "TimeStamp", "System.DateTime", 125);
                tabReadingsControl.AddTextBoxColumn("Target Height", "TargetHeight", "System.Double", 50);
                tabReadingsControl.AddTextBoxColumn("Eccentric Distance", "EccentricDistance", "System.Double", 50);
                tabReadingsControl.AddTextBoxColumn("Eccentric Orientation", "EccentricOrientation", "System.String", 50);
                tabReadingsControl.AddTextBoxColumn("Position#", "PositionNo", "System.Int32", 50);
                tabReadingsControl.AddTextBoxColumn("Telescope Orient", "TelescopeOrient", "System.String", 50);
                tabReadingsControl.AddTextBoxColumn("Horiz Deg", "HorizDeg", "System.Int32", 65);
                tabReadingsControl.AddTextBoxColumn("Min", "HorizMin", "System.Int32", 40);
                tabReadingsControl.AddTextBoxColumn("Sec", "HorizSec", "System.Double", 40);
                tabReadingsControl.AddTextBoxColumn("Vert Deg", "VertDeg", "System.Int32", 65);
                tabReadingsControl.AddTextBoxColumn("Min", "VertMin", "System.Int32", 40);
                tabReadingsControl.AddTextBoxColumn("Sec", "VertSec", "System.Double", 40);
                tabReadingsControl.AddTextBoxColumn("Distance", "Distance", "System.Double", 50);
                tabReadingsControl.AddTextBoxColumn("Distance Type", "DistanceType", "System.Int32", 50);
                tabReadingsControl.AddTextBoxColumn("Station", "Station", "System.Double", 50);
                tabReadingsControl.AddTextBoxColumn("Offset", "Offset", "System.Double", 50);
                tabReadingsControl.AddTextBoxColumn("Upper Hair", "UpperHair", "System.Double", 50);
                tabReadingsControl.AddTextBoxColumn("Middle Hair", "MiddleHair", "System.Double", 50);
                tabReadingsControl.AddTextBoxColumn("Lower Hair", "LowerHair", "System.Double", 50);
                tabReadingsControl.AddTextBoxColumn("Comment", "Comment", "System.String", 200);
                tabReadingsControl.AddCheckBoxColumn("Deleted", "Deleted", 50);
                tabReadingsControl.AddCheckBoxColumn("Modified", "Modified", 50);
                tabReadingsControl.AddDeleteIndicators();
                tabReadingsControl.FinishControlDesign();

                tabReadings.Controls.Add(tabReadingsControl);
            }
            catch (System.Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// Builds the remarks grid the same way as the readings grid, wiring the same row-change
        /// handler. A design error is shown in a message box, and the control is then not added.
        /// </summary>
        private void LoadTabRemarks()
        {
            this.tabRemarks.Controls.Clear();
            if (tabRemarksControl != null)
                tabRemarksControl.Dispose();
            tabRemarksControl = new APP.Desktop.MainForm.Data.DataGridControl(App);
            tabRemarksControl.Location = new System.Drawing.Point(6, 12);
            tabRemarksControl.Size = new System.Drawing.Size(this.tabRemarks.Size.Width-16, this.tabRemarks.Size.Height-12);
            tabRemarksControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));

            tabRemarksControl.CurrentRowChangedEvent += new Data.CurrentRowChangedDelegate(datagrid_CurrentRowChanged);
            try
            {
                tabRemarksControl.StartControlDesign();
                // Remarks are keyed in XRef_Parent_ID by the observations table ID followed by the
                // observation ID, and only rows whose OD99 column equals 'False' are listed. The
                // combined key is quote-escaped like the readings filter.
                string filter = "OD99='False' AND XRef_Parent_ID='" + (App.Data.Observations.TableID + this.LoadedObservationID).Replace("'", "''") + "'";
                tabRemarksControl.SetDataSource("Remarks", filter, "ID");
                // The default field uses the same combined key without escaping.
                tabRemarksControl.AddDefaultField("XRef_Parent_ID", App.Data.Observations.TableID + this.LoadedObservationID);
                tabRemarksControl.AddTextBoxColumn("ID", "ID", "System.Int32", 65);
                tabRemarksControl.AddTextBoxColumn("TimeStamp", "TimeStamp", "System.DateTime", 100);
                tabRemarksControl.AddTextBoxColumn("Remark", "Comment", "System.String", 500);
                tabRemarksControl.FinishControlDesign();

                tabRemarks.Controls.Add(tabRemarksControl);
            }
            catch (System.Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// Maps the visible tab to a main-form mobile control. The info and readings tabs both go
        /// through ShowObservationMobileControl, the remarks tab loads the current remark row into
        /// the remark control, and any other index does nothing.
        /// </summary>
        private void LoadSelectedTab()
        {
            if (LoadedCalibrationID == App.TapingCalibrationID)
                return; //can't edit taping

            switch (tcObservation.SelectedIndex)
            {
                default:
                    break;
                case 0: //OBSERVATION INFO
                    ShowObservationMobileControl();
                    break;
                case 1: //READINGS
                    ShowObservationMobileControl();
                    break;
                case 2: //REMARKS
                    // Also updates LoadedObservationRemarkID, so a later ReloadObservation reopens
                    // this remark.
                    LoadedObservationRemarkID = tabRemarksControl.GetCurrentID();
                    App.MainForm.HHRemarkControl.PageLoad(LoadedObservationRemarkID);
                    App.MainForm.ShowMobileControl("Remark");
                    break;
            }
        }
        private void ShowObservationMobileControl()
        {//the LoadedReadingType controls which mobile control to show
            // Takes the current readings-grid row even when the info tab is showing, then
            // refreshes the point ID, bookmark and reading type from it. If the type stays empty,
            // for example when the reading row is not found, neither mobile control is shown.
            LoadedReadingID = tabReadingsControl.GetCurrentID();
            SetLoadedObservationValues();
            if (this.LoadedReadingType == "SOR")
            {
                App.MainForm.HHSORObservationControl.PageLoad(LoadedReadingID);
                App.MainForm.ShowMobileControl("SORObservation");
            }
            else if (this.LoadedReadingType == "HVD")
            {
                App.MainForm.HHHVDObservationControl.PageLoad(LoadedReadingID);
                App.MainForm.ShowMobileControl("HVDObservation");
            }
        }
        /// <summary>
        /// Clears the point ID and reading type, then refills them from the database; each stays
        /// empty when its ID is empty or its row is missing. It also rebuilds the bookmark text and
        /// stores the result of App.OBSPageFind for it.
        /// </summary>
        private void SetLoadedObservationValues()
        {
            LoadedObservationPointID = "";
            LoadedReadingType = "";
            // Example: observation 5 with reading 7 and no remark gives
            // Observation:ObservationID=5,ReadingID=7; a remark ID of 3 would add ,RemarkID=3.
            string bookmark = "Observation:ObservationID=" + LoadedObservationID;
            if (LoadedReadingID.Length > 0)
                bookmark += ",ReadingID=" + LoadedReadingID;
            if (LoadedObservationRemarkID.Length > 0)
                bookmark += ",RemarkID=" + LoadedObservationRemarkID;
            App.OBSBookmark = App.OBSPageFind(bookmark);

            //lookup the pointid
            if (LoadedObservationID != "")
            {
                System.Data.SqlServerCe.SqlCeDataReader dr = App.Data.Observations.CreatePrimaryDataReader(LoadedObservationID);
                if (App.Data.Read(dr))
                {
                    LoadedObservationPointID = App.Data.Observations.GetString(dr, "Point_ID");
                    App.Data.CloseAndDispose(dr);
                }
            }
            //lookup reading type
            if (LoadedReadingID != "")
            {
                System.Data.SqlServerCe.SqlCeDataReader dr = App.Data.ObservationReadings.CreatePrimaryDataReader(LoadedReadingID);
                if (App.Data.Read(dr))
                {
                    string type = App.Data.ObservationReadings.GetString(dr, "Type");
                    // Any type containing an upper-case S, O or R counts as SOR, for example SO;
                    // any other type, such as HV, counts as HVD. String IndexOf compares
                    // case-sensitively here, so lower-case letters do not count.
                    if (type.IndexOf("S") >= 0 || type.IndexOf("O") >= 0 || type.IndexOf("R") >= 0)
                        LoadedReadingType = "SOR";
                    else
                        LoadedReadingType = "HVD";
                    App.Data.CloseAndDispose(dr);
                }
            }
        }

        private void tab_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // While the main form reports PageLoading, tab changes, including those made by
            // SelectObservation, push nothing to the mobile controls.
            if (App.MainForm.PageLoading)
                return;
            LoadSelectedTab();
        }
        /// <summary>
        /// Shared by both grids, so moving the current row in either readings or remarks reruns
        /// LoadSelectedTab for whichever tab is visible.
        /// </summary>
        private void datagrid_CurrentRowChanged()
        {
            if (App.MainForm.PageLoading)
                return;
            LoadSelectedTab();
        }

    }
    #endregion
}
