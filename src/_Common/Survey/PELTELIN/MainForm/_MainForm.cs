namespace _Common.Survey.PELTELIN.MainForm
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlServerCe;
    using System.IO;
    using System.Windows.Forms;
    using _Common.Survey.MainForm.MobileControls;

    /// <summary>
    /// The hand-held main form: it holds every hand-held screen in panHandHeldView, shows them by
    /// name and carries the file commands of the Switchboard.
    /// </summary>
    internal partial class _MainForm : _Common.Survey.MainForm._MainForm
    {
        #region Variables

        protected PELTELIN._Application App;

        internal MobileControls.FCB.FeatureCodeBuilder HHFCB;
        internal MobileControls.FCB.Start HHFCBStart;
        internal MobileControls.FCB.Case1 HHFCBCase1;
        internal MobileControls.FCB.Case2 HHFCBCase2;
        internal MobileControls.FCB.Case3 HHFCBCase3;
        internal MobileControls.Switchboard HHSwitchboardControl;
        internal MobileControls.SegmentHeader HHSegmentHeaderControl;
        internal MobileControls.Calibration HHCalibrationControl;
        internal MobileControls.AxisTest HHAxisTestControl;
        internal MobileControls.LevelTest HHLevelTestControl;
        internal MobileControls.Setup HHSetupControl;
        internal MobileControls.Taping HHTapingControl;
        internal MobileControls.HVDObservation HHHVDObservationControl;
        internal MobileControls.SORObservation HHSORObservationControl;
        internal MobileControls.Remark HHRemarkControl;
        internal MobileControls.Chain HHChainControl;
        internal MobileControls.ChainDirectory HHChainDirectoryControl;
        internal MobileControls.ControlPoint HHControlPointControl;
        internal MobileControls.ControlPointSettings HHControlPointSettingsControl;
        internal MobileControls.Comment HHCommentControl;
        internal MobileControls.FeatureAttribPrompt HHFeatureAttribPromptControl;
        internal MobileControls.Search HHSearchControl;

        /// <summary>
        /// The screens by the names passed to ShowMobileControl.
        /// </summary>
        private Dictionary<string, _MobileControl> MobileControlsByName = new Dictionary<string, _MobileControl>();

        #endregion

        #region Constructor

        internal _MainForm(PELTELIN._Application app) : base(app)
        {
            // The screens reach this form through the PELTELIN field, so it is set before they
            // are built.
            App = app;
            app.MainForm = this;

            InitializeComponent();
            LoadMobileControls();
        }

        #endregion

        #region Mobile Interface

        /// <summary>
        /// Builds every screen into the hand-held panel, hidden, reads their settings once and
        /// shows the Switchboard.
        /// </summary>
        protected override void LoadMobileControls()
        {
            HHFCB = new MobileControls.FCB.FeatureCodeBuilder(App);
            HHFCBStart = new MobileControls.FCB.Start(App);
            HHFCBCase1 = new MobileControls.FCB.Case1(App);
            HHFCBCase2 = new MobileControls.FCB.Case2(App);
            HHFCBCase3 = new MobileControls.FCB.Case3(App);
            HHSwitchboardControl = new MobileControls.Switchboard(App);
            HHSegmentHeaderControl = new MobileControls.SegmentHeader(App);
            HHCalibrationControl = new MobileControls.Calibration(App);
            HHAxisTestControl = new MobileControls.AxisTest(App);
            HHLevelTestControl = new MobileControls.LevelTest(App);
            HHSetupControl = new MobileControls.Setup(App);
            HHTapingControl = new MobileControls.Taping(App);
            HHHVDObservationControl = new MobileControls.HVDObservation(App);
            HHSORObservationControl = new MobileControls.SORObservation(App);
            HHRemarkControl = new MobileControls.Remark(App);
            HHChainControl = new MobileControls.Chain(App);
            HHChainDirectoryControl = new MobileControls.ChainDirectory(App);
            HHControlPointControl = new MobileControls.ControlPoint(App);
            HHControlPointSettingsControl = new MobileControls.ControlPointSettings(App);
            HHCommentControl = new MobileControls.Comment(App);
            HHFeatureAttribPromptControl = new MobileControls.FeatureAttribPrompt(App);
            HHSearchControl = new MobileControls.Search(App);

            AddMobileControl("Switchboard", HHSwitchboardControl);
            AddMobileControl("SegmentHeader", HHSegmentHeaderControl);
            AddMobileControl("Calibration", HHCalibrationControl);
            AddMobileControl("AxisTest", HHAxisTestControl);
            AddMobileControl("LevelTest", HHLevelTestControl);
            AddMobileControl("Setup", HHSetupControl);
            AddMobileControl("Taping", HHTapingControl);
            AddMobileControl("HVDObservation", HHHVDObservationControl);
            AddMobileControl("SORObservation", HHSORObservationControl);
            AddMobileControl("Remark", HHRemarkControl);
            AddMobileControl("Chain", HHChainControl);
            AddMobileControl("ChainDirectory", HHChainDirectoryControl);
            AddMobileControl("ControlPoint", HHControlPointControl);
            AddMobileControl("ControlPointSettings", HHControlPointSettingsControl);
            AddMobileControl("ControlPointFile", HHControlPointSettingsControl);
            AddMobileControl("Comment", HHCommentControl);
            AddMobileControl("FeatureAttribPrompt", HHFeatureAttribPromptControl);
            AddMobileControl("FCBStart", HHFCBStart);
            AddMobileControl("FCBCase1", HHFCBCase1);
            AddMobileControl("FCBCase2", HHFCBCase2);
            AddMobileControl("FCBCase3", HHFCBCase3);
            AddMobileControl("Search", HHSearchControl);

            // Each screen reads its lists from the settings once; a screen listed under two names
            // is initialised once.
            List<_MobileControl> initialized = new List<_MobileControl>();
            foreach (_MobileControl mobile_control in MobileControlsByName.Values)
            {
                if (initialized.Contains(mobile_control)) continue;
                initialized.Add(mobile_control);
                mobile_control.InitializeControl();
            }

            ShowMobileControl("Switchboard", true);
        }

        /// <summary>
        /// Registers a screen under the name ShowMobileControl takes and parents it, hidden.
        /// </summary>
        private void AddMobileControl(string control_name, _MobileControl mobile_control)
        {
            MobileControlsByName[control_name] = mobile_control;
            if (mobile_control.Parent == panHandHeldView) return;
            mobile_control.Visible = false;
            mobile_control.Location = new System.Drawing.Point(0, 0);
            panHandHeldView.Controls.Add(mobile_control);
        }

        /// <summary>
        /// Hides the current screen and shows the named one at once; an unknown name is ignored.
        /// </summary>
        internal override void ShowMobileControl(string control_name, bool set_focus, bool clear_fields)
        {
            _MobileControl mobile_control;
            if (!MobileControlsByName.TryGetValue(control_name, out mobile_control)) return;

            if (CurrentMobileControl != null && CurrentMobileControl != mobile_control)
            {
                CurrentMobileControl.Hide();
            }
            CurrentMobileControl = mobile_control;
            CurrentMobileControlName = control_name;
            mobile_control.Show();
            mobile_control.BringToFront();

            if (clear_fields) ClearMobileControl(mobile_control);
            if (set_focus) mobile_control.Activate(true);
        }

        /// <summary>
        /// Clears every data-entry screen, as before a new or another field book is shown.
        /// </summary>
        internal override void ClearAllMobileControls()
        {
            foreach (_MobileControl mobile_control in MobileControlsByName.Values)
            {
                ClearMobileControl(mobile_control);
            }
        }

        #endregion

        #region Interface

        /// <summary>
        /// Refreshes the desktop side from the open field book after a delete or a modify. The page
        /// lists stay: the screens keep them, and they are rebuilt when a book is opened or read.
        /// </summary>
        internal override void LoadInterface()
        {
            ReloadDesktopInterfaceItem();
        }

        /// <summary>
        /// Loads the record that an id tag names on its screen and shows it, making it the active
        /// record that later saves and remarks refer to.
        /// </summary>
        internal override void LoadInterfaceItem(string id_tag, bool force_reload)
        {
            string id_tag_type = "";
            string id_tag_list = "";
            App.GetIdTagTypeAndList(id_tag, out id_tag_type, out id_tag_list);

            string remark_id = App.GetIdTagValue(id_tag, "RemarkID");
            switch (id_tag_type)
            {
                case "Segment":
                    SetActiveRemarkRef(App.Data.Segments.TableID, App.GetIdTagValue(id_tag, "SegmentID"));
                    if (remark_id != "") break;
                    HHSegmentHeaderControl.PageLoad();
                    ShowMobileControl("SegmentHeader");
                    break;
                case "Calibration":
                    string calibration_id = App.GetIdTagValue(id_tag, "CalibrationID");
                    string axis_test_id = App.GetIdTagValue(id_tag, "AxisTestID");
                    string level_test_id = App.GetIdTagValue(id_tag, "LevelTestID");
                    if (App.GetIdTagValueAsInt(id_tag, "CalibrationID") > 0) App.ActiveCalibrationID = calibration_id;
                    SetActiveRemarkRef(App.Data.Calibrations.TableID, calibration_id);
                    if (remark_id != "") break;
                    if (axis_test_id != "")
                    {
                        HHAxisTestControl.PageLoad(axis_test_id);
                        ShowMobileControl("AxisTest");
                    }
                    else if (level_test_id != "")
                    {
                        HHLevelTestControl.PageLoad(level_test_id);
                        ShowMobileControl("LevelTest");
                    }
                    else
                    {
                        HHCalibrationControl.PageLoad(calibration_id);
                        ShowMobileControl("Calibration");
                    }
                    break;
                case "Setup":
                    string setup_id = App.GetIdTagValue(id_tag, "SetupID");
                    if (App.GetIdTagValueAsInt(id_tag, "SetupID") > 0) App.ActiveSetupID = setup_id;
                    SetActiveRemarkRef(App.Data.Setups.TableID, setup_id);
                    if (remark_id != "") break;
                    HHSetupControl.PageLoad(setup_id);
                    ShowMobileControl("Setup");
                    break;
                case "Taping":
                    HHTapingControl.PageLoad(App.GetIdTagValue(id_tag, "SetupID"));
                    ShowMobileControl("Taping");
                    break;
                case "Observation":
                    LoadObservationItem(id_tag, remark_id);
                    break;
                case "Chain":
                    HHChainControl.PageLoad(App.GetIdTagValue(id_tag, "ChainID"));
                    ShowMobileControl("Chain");
                    break;
                case "ControlPoint":
                    HHControlPointControl.PageLoad(App.GetIdTagValue(id_tag, "ControlPointID"));
                    ShowMobileControl("ControlPoint");
                    break;
                default:
                    return;
            }

            if (remark_id != "")
            {
                HHRemarkControl.PageLoad(remark_id);
                ShowMobileControl("Remark");
            }
        }

        /// <summary>
        /// "HVD" and "SOR" open a new entry; a reading id opens the stored reading on the screen
        /// of its type (S, O or R readings on the SOR screen).
        /// </summary>
        private void LoadObservationItem(string id_tag, string remark_id)
        {
            string observation_id = App.GetIdTagValue(id_tag, "ObservationID");
            string reading_id = App.GetIdTagValue(id_tag, "ReadingID");
            if (observation_id == "HVD" || observation_id == "SOR")
            {
                _MobileControl mobile_control = observation_id == "HVD" ? (_MobileControl)HHHVDObservationControl : HHSORObservationControl;
                ClearMobileControl(mobile_control);
                ShowMobileControl(observation_id + "Observation");
                return;
            }

            // A remark tag of a reading names the reading as its ObservationID.
            if (remark_id != "")
            {
                SetActiveRemarkRef(App.Data.ObservationReadings.TableID, observation_id);
                return;
            }

            if (App.GetIdTagValueAsInt(id_tag, "ObservationID") > 0) App.ActiveObservationID = observation_id;
            if (App.GetIdTagValueAsInt(id_tag, "ReadingID") > 0) App.ActiveReadingID = reading_id;
            SetActiveRemarkRef(App.Data.ObservationReadings.TableID, reading_id);
            App.ActiveRemarkRefParentTable = App.Data.Observations.TableID;
            App.ActiveRemarkRefParentID = observation_id;

            string reading_type = App.Data.ObservationReadings.GetPrimaryString(reading_id, "Type");
            if (reading_type.StartsWith("S") || reading_type.StartsWith("O") || reading_type.StartsWith("R"))
            {
                HHSORObservationControl.PageLoad(reading_id);
                ShowMobileControl("SORObservation");
            }
            else
            {
                HHHVDObservationControl.PageLoad(reading_id);
                ShowMobileControl("HVDObservation");
            }
        }

        /// <summary>
        /// Makes a record the one that a new remark is attached to; a missing id is ignored.
        /// </summary>
        private void SetActiveRemarkRef(string table_id, string record_id)
        {
            int id_value;
            if (!int.TryParse(record_id, out id_value) || id_value <= 0) return;
            App.ActiveRemarkRefTable = table_id;
            App.ActiveRemarkRefID = record_id;
        }

        #endregion

        #region Screens opened by other screens

        /// <summary>
        /// Opens the comment screen on the comment of the calling screen.
        /// </summary>
        internal void ShowComment(string calling_control, string comment)
        {
            HHCommentControl.Initialize(calling_control, comment);
            ShowMobileControl("Comment", true);
        }

        /// <summary>
        /// Asks whether the calling screen's point takes the defaults of its feature code.
        /// </summary>
        internal void ShowFeatureAttribPrompt(string calling_control)
        {
            HHFeatureAttribPromptControl.Initialize(calling_control);
            ShowMobileControl("FeatureAttribPrompt", true);
        }

        /// <summary>
        /// Starts the feature code builder for the calling screen's feature box.
        /// </summary>
        internal void ShowFeatureCodeBuilder(string calling_control, string geometry_type, TextBox txtFeature)
        {
            ShowFeatureCodeBuilder(calling_control, geometry_type, txtFeature, false);
        }

        internal void ShowFeatureCodeBuilder(string calling_control, string geometry_type, TextBox txtFeature, bool dash)
        {
            HHFCB.Load(calling_control, geometry_type, txtFeature, dash);
        }

        /// <summary>
        /// Lists the chains of the open field book.
        /// </summary>
        internal void ShowChainDirectory()
        {
            HHChainDirectoryControl.PageLoad();
            ShowMobileControl("ChainDirectory", true);
        }

        /// <summary>
        /// Opens the header of the active control point file.
        /// </summary>
        internal void ControlPointSettings()
        {
            HHControlPointSettingsControl.PageLoad(App.ActiveCTLFileID);
            ShowMobileControl("ControlPointSettings", true);
        }

        /// <summary>
        /// Opens a blank control point page for a new point.
        /// </summary>
        internal void AddControlPoint()
        {
            LoadInterfaceItem("ControlPoint:ControlPointID=-1");
            HHControlPointControl.ClearCurrentPage();
            ActivateCurrentMobileControl(true);
        }

        #endregion

        #region File commands

        /// <summary>
        /// Creates a new untitled field book in the user's EFB folder and opens it.
        /// </summary>
        internal void OpenUntitled()
        {
            App.Data.CreateUntitledDatabase();
            EFB_Untitled = true;
            ShowOpenedFieldBook();
        }

        /// <summary>
        /// Asks for a field book and opens it; a file that is not a field book is refused and the
        /// open one stays open.
        /// </summary>
        internal void OpenEFB()
        {
            string filepath = GetFileOpen(App.Data.GetPersonalFolderPath(), "sdf");
            if (filepath == "") return;
            OpenEFB(filepath);
        }

        internal bool OpenEFB(string filepath)
        {
            if (!App.Data.ValidateDatabase(filepath) || !App.Data.ChangeConnection(filepath))
            {
                MessageBox.Show("\"" + filepath + "\" is not an EFB field book.", "Open", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            EFB_Untitled = false;
            ShowOpenedFieldBook();
            return true;
        }

        /// <summary>
        /// Asks for a new name, copies the open field book there and switches to the copy.
        /// </summary>
        internal void SaveAsEFB()
        {
            string filepath = GetFileSaveAs(Path.GetDirectoryName(EFB_Filepath), "sdf");
            if (filepath == "") return;
            SaveAsEFB(filepath);
        }

        internal void SaveAsEFB(string filepath)
        {
            // Saving as the open file changes nothing; a failed copy leaves the open book open.
            if (Path.GetFullPath(filepath) == Path.GetFullPath(EFB_Filepath)) return;
            App.Data.Connection.Close();
            try
            {
                File.Copy(EFB_Filepath, filepath, true);
            }
            finally
            {
                App.Data.Connection.Open();
            }
            App.Data.ChangeConnection(filepath);
            EFB_Untitled = false;
            ShowOpenedFieldBook();
        }

        /// <summary>
        /// Clears the active records and test of the book shown before, recovers the first
        /// segment's taping calibration, which decides the pages LoadOBSPages builds, then shows
        /// the book's pages.
        /// </summary>
        private void ShowOpenedFieldBook()
        {
            App.ClearActiveIDs();
            HHAxisTestControl.ClearTestResults();
            App.TapingCalibrationID = "";
            SqlCeDataReader reader = App.Data.Segments.CreatePrimaryDataReader();
            if (App.Data.Read(reader)) App.ActiveSegmentID = App.Data.Segments.GetString(reader, "ID");
            App.Data.CloseAndDispose(reader);
            reader = App.Data.Calibrations.CreateDataReader("IDX_Segment_ID", App.ActiveSegmentID);
            while (App.Data.Read(reader))
            {
                if (App.Data.Calibrations.GetString(reader, "Make") == "TAPING")
                {
                    App.TapingCalibrationID = App.Data.Calibrations.GetString(reader, "ID");
                    break;
                }
            }
            App.Data.CloseAndDispose(reader);
            SetFieldViewTitle("EFB - " + Path.GetFileName(EFB_Filepath));
            ShowFieldBookPages();
        }

        /// <summary>
        /// After a field book is opened or read into: finds the control point file again (the
        /// readers clear the active ids), rebuilds the pages, the tree and the view on show, and
        /// returns to the Switchboard.
        /// </summary>
        protected void ShowFieldBookPages()
        {
            SqlCeDataReader reader = App.Data.ControlPointFiles.CreatePrimaryDataReader();
            if (App.Data.Read(reader)) App.ActiveCTLFileID = App.Data.ControlPointFiles.GetString(reader, "ID");
            App.Data.CloseAndDispose(reader);

            App.OBSBookmark = -1;
            App.TapingBookmark = -1;
            ClearAllMobileControls();
            App.LoadOBSPages();
            LoadInterface();
            ShowMobileControl("Switchboard", true);
        }

        protected override string GetFileOpen(string initial_directory, string file_extension)
        {
            openFileDialog1.InitialDirectory = initial_directory;
            openFileDialog1.FileName = "";
            openFileDialog1.Filter = file_extension.ToUpper() + " files (*." + file_extension + ")|*." + file_extension + "|All files (*.*)|*.*";
            return openFileDialog1.ShowDialog(this) == DialogResult.OK ? openFileDialog1.FileName : "";
        }

        protected override string GetFileSaveAs(string initial_directory, string file_extension)
        {
            saveFileDialog1.InitialDirectory = initial_directory;
            saveFileDialog1.FileName = "";
            saveFileDialog1.DefaultExt = file_extension;
            saveFileDialog1.Filter = file_extension.ToUpper() + " files (*." + file_extension + ")|*." + file_extension + "|All files (*.*)|*.*";
            return saveFileDialog1.ShowDialog(this) == DialogResult.OK ? saveFileDialog1.FileName : "";
        }

        #endregion
    }
}
