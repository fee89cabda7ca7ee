using System;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Windows.Forms;

namespace APP.Desktop.MainForm
{
    /// <summary>
    /// The desktop side: the tree of the open field book's records and the detail view of the
    /// record chosen in it or saved on the hand-held screen.
    /// </summary>
    internal partial class MainForm
    {
        #region Variables

        /// <summary>
        /// The detail view on show, or null when the chosen record has none.
        /// </summary>
        private Control CurrentDesktopControl;

        #endregion

        #region Desktop Interface

        /// <summary>
        /// Rebuilds the tree from the open field book: calibrations with their setups and
        /// observations, chains, and the control point file with its points. Deleted records are
        /// red and modified ones blue, as in the grids.
        /// </summary>
        internal override void LoadDesktopInterface()
        {
            SelectionEventsOn = false;
            tvRecords.BeginUpdate();
            tvRecords.Nodes.Clear();
            if (EFB_Filepath != "")
            {
                TreeNode calibrations_node = tvRecords.Nodes.Add("Calibrations");
                SqlCeDataReader dr_calibration = App.Data.Calibrations.CreatePrimaryDataReader();
                while (App.Data.Read(dr_calibration))
                {
                    string calibration_id = App.Data.Calibrations.GetString(dr_calibration, "ID");
                    string calibration_name = "Calibration " + calibration_id + " " + App.Data.Calibrations.GetString(dr_calibration, "Make") + " " + App.Data.Calibrations.GetString(dr_calibration, "Model");
                    TreeNode calibration_node = AddTreeNode(calibrations_node, "Calibration:CalibrationID=" + calibration_id, calibration_name.Trim(), App.Data.Calibrations.GetBoolean(dr_calibration, "Deleted"), false);

                    // Setups of the taping calibration take the taping tag, as on the hand-held side.
                    string setup_type = calibration_id == App.TapingCalibrationID ? "Taping" : "Setup";
                    SqlCeDataReader dr_setup = App.Data.Setups.CreateDataReader("IDX_Calibration_ID", calibration_id);
                    while (App.Data.Read(dr_setup))
                    {
                        string setup_id = App.Data.Setups.GetString(dr_setup, "ID");
                        string setup_name = "Setup " + App.Data.PointList.GetPrimaryString(App.Data.Setups.GetString(dr_setup, "Point_ID"), "PointName");
                        TreeNode setup_node = AddTreeNode(calibration_node, setup_type + ":SetupID=" + setup_id, setup_name, App.Data.Setups.GetBoolean(dr_setup, "Deleted"), App.Data.Setups.GetBoolean(dr_setup, "Modified"));

                        SqlCeDataReader dr_observation = App.Data.Observations.CreateDataReader("IDX_Setup_ID", setup_id);
                        while (App.Data.Read(dr_observation))
                        {
                            string observation_id = App.Data.Observations.GetString(dr_observation, "ID");
                            string observation_name = App.Data.PointList.GetPrimaryString(App.Data.Observations.GetString(dr_observation, "Point_ID"), "PointName");
                            AddTreeNode(setup_node, "Observation:ObservationID=" + observation_id, observation_name, App.Data.Observations.GetBoolean(dr_observation, "Deleted"), App.Data.Observations.GetBoolean(dr_observation, "Modified"));
                        }
                    }
                }

                TreeNode chains_node = tvRecords.Nodes.Add("Chains");
                SqlCeDataReader dr_chain = App.Data.Chains.CreatePrimaryDataReader();
                while (App.Data.Read(dr_chain))
                {
                    AddTreeNode(chains_node, "Chain:ChainID=" + App.Data.Chains.GetString(dr_chain, "ID"), App.Data.Chains.GetString(dr_chain, "Name"), false, false);
                }

                TreeNode control_points_node = tvRecords.Nodes.Add("ControlPointFile", "Control Points");
                control_points_node.Tag = "ControlPointFile";
                SqlCeDataReader dr_control_point = App.Data.ControlPoints.CreatePrimaryDataReader();
                while (App.Data.Read(dr_control_point))
                {
                    string control_point_name = App.Data.PointList.GetPrimaryString(App.Data.ControlPoints.GetString(dr_control_point, "Point_ID"), "PointName");
                    AddTreeNode(control_points_node, "ControlPoint:ControlPointID=" + App.Data.ControlPoints.GetString(dr_control_point, "ID"), control_point_name, false, false);
                }

                calibrations_node.ExpandAll();
                chains_node.Expand();
                control_points_node.Expand();
            }
            tvRecords.EndUpdate();
            SelectionEventsOn = true;

            // The view of a record that is not in this field book (one closed) goes.
            if (CurrentIdTag != "" && tvRecords.Nodes.Find(CurrentIdTag, true).Length == 0)
            {
                CurrentIdTag = "";
                ShowDesktopControl(null);
            }
            SetSelectedTreeNode(CurrentIdTag);
        }

        /// <summary>
        /// Adds a record as a node keyed and tagged by its id tag.
        /// </summary>
        private TreeNode AddTreeNode(TreeNode parent_node, string id_tag, string name, bool deleted, bool modified)
        {
            TreeNode node = parent_node.Nodes.Add(id_tag, name);
            node.Tag = id_tag;
            if (modified) node.ForeColor = Color.Blue;
            if (deleted) node.ForeColor = Color.Red;
            return node;
        }

        /// <summary>
        /// Shows the detail view of the record an id tag names, filled from the field book, and
        /// selects the record in the tree. The hand-held screen stays as it is while the view
        /// fills. Tags of records without a view (segment, setup, taping) clear the view; tags of
        /// no record (Switchboard, Search, a new remark) leave it.
        /// </summary>
        internal override void LoadDesktopInterfaceItem(string item_tag)
        {
            string id_tag_type = "";
            string id_tag_list = "";
            App.GetIdTagTypeAndList(item_tag, out id_tag_type, out id_tag_list);
            string remark_id = App.GetIdTagValue(item_tag, "RemarkID");
            string record_tag = "";
            bool shown = false;

            FillDesktopView(delegate
            {
                switch (id_tag_type)
                {
                    case "Calibration":
                        if (App.GetIdTagValueAsInt(item_tag, "CalibrationID") <= 0) return;
                        string calibration_id = App.GetIdTagValue(item_tag, "CalibrationID");
                        record_tag = "Calibration:CalibrationID=" + calibration_id;
                        ShowDesktopControl(DesktopCalibrationControl);
                        DesktopCalibrationControl.SelectCalibration(calibration_id, App.GetIdTagValue(item_tag, "AxisTestID"), App.GetIdTagValue(item_tag, "LevelTestID"), remark_id);
                        break;
                    case "Observation":
                        if (App.GetIdTagValueAsInt(item_tag, "ObservationID") <= 0) return;
                        string observation_id = App.GetIdTagValue(item_tag, "ObservationID");
                        // The remark screen names a reading's remark by the reading's id.
                        if (remark_id != "") observation_id = App.Data.ObservationReadings.GetPrimaryString(observation_id, "Observation_ID");
                        if (observation_id == "") return;
                        record_tag = "Observation:ObservationID=" + observation_id;
                        ShowDesktopControl(DesktopObservationControl);
                        DesktopObservationControl.SelectObservation(observation_id, App.GetIdTagValue(item_tag, "ReadingID"), remark_id);
                        break;
                    case "Chain":
                        if (App.GetIdTagValueAsInt(item_tag, "ChainID") <= 0) return;
                        record_tag = "Chain:ChainID=" + App.GetIdTagValue(item_tag, "ChainID");
                        ShowDesktopControl(DesktopChainControl);
                        DesktopChainControl.SelectChain(App.GetIdTagValue(item_tag, "ChainID"));
                        break;
                    case "ControlPoint":
                        if (App.GetIdTagValueAsInt(item_tag, "ControlPointID") <= 0) return;
                        record_tag = "ControlPoint:ControlPointID=" + App.GetIdTagValue(item_tag, "ControlPointID");
                        ShowDesktopControl(DesktopControlPointControl);
                        DesktopControlPointControl.SelectControlPoint(App.GetIdTagValue(item_tag, "ControlPointID"));
                        break;
                    case "ControlPointFile":
                        record_tag = "ControlPointFile";
                        ShowDesktopControl(DesktopControlPointFileControl);
                        DesktopControlPointFileControl.SelectControlPointFile(App.ActiveCTLFileID);
                        // The view shows the file's hand-held screen at once, so it is filled too.
                        HHControlPointSettingsControl.PageLoad(App.ActiveCTLFileID);
                        break;
                    case "Setup":
                    case "Taping":
                        if (App.GetIdTagValueAsInt(item_tag, "SetupID") <= 0) return;
                        record_tag = id_tag_type + ":SetupID=" + App.GetIdTagValue(item_tag, "SetupID");
                        ShowDesktopControl(null);
                        break;
                    case "Segment":
                        ShowDesktopControl(null);
                        break;
                    default:
                        return;
                }
                shown = true;
            });
            if (!shown) return;

            CurrentIdTag = record_tag;
            SetSelectedTreeNode(record_tag);
        }

        /// <summary>
        /// Rebuilds the tree and fills the detail view on show again from the field book.
        /// </summary>
        internal override void ReloadDesktopInterfaceItem()
        {
            LoadDesktopInterface();

            FillDesktopView(delegate
            {
                if (CurrentDesktopControl == DesktopCalibrationControl) DesktopCalibrationControl.ReloadCalibration();
                else if (CurrentDesktopControl == DesktopObservationControl) DesktopObservationControl.ReloadObservation();
                else if (CurrentDesktopControl == DesktopChainControl) DesktopChainControl.ReloadChain();
                else if (CurrentDesktopControl == DesktopControlPointControl) DesktopControlPointControl.ReloadControlPoint();
                else if (CurrentDesktopControl == DesktopControlPointFileControl) DesktopControlPointFileControl.SelectControlPointFile(App.ActiveCTLFileID);
            });
        }

        /// <summary>
        /// Fills a detail view with PageLoading held, so the hand-held screen is not switched
        /// away; a view filled on show takes the focus, which goes back to the hand-held screen.
        /// </summary>
        private void FillDesktopView(MethodInvoker fill)
        {
            bool page_loading = PageLoading;
            PageLoading = true;
            Control focused = GetFocusedControl(panHandHeldView);
            try
            {
                fill();
            }
            finally
            {
                PageLoading = page_loading;
                if (focused != null) focused.Focus();
            }
        }

        /// <summary>
        /// Shows one detail view and hides the others; null hides them all.
        /// </summary>
        private void ShowDesktopControl(Control desktop_control)
        {
            foreach (Control control in panDesktopView.Controls)
            {
                if (control != desktop_control) control.Visible = false;
            }
            CurrentDesktopControl = desktop_control;
            if (desktop_control == null) return;
            desktop_control.Visible = true;
            desktop_control.BringToFront();
        }

        /// <summary>
        /// The focused control inside a parent, or null.
        /// </summary>
        private Control GetFocusedControl(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control.Focused) return control;
                Control inner = GetFocusedControl(control);
                if (inner != null) return inner;
            }
            return null;
        }

        #endregion

        #region Tree Methods

        /// <summary>
        /// Selects the node of a record's id tag without loading it again; an unknown tag leaves
        /// the selection.
        /// </summary>
        internal override void SetSelectedTreeNode(string tnode_name)
        {
            if (tnode_name == "") return;
            TreeNode[] nodes = tvRecords.Nodes.Find(tnode_name, true);
            if (nodes.Length == 0) return;
            SuspendEventHandling = true;
            tvRecords.SelectedNode = nodes[0];
            nodes[0].EnsureVisible();
            SuspendEventHandling = false;
        }

        /// <summary>
        /// Shows the chosen record's detail view. Setups have no view, and the one tab of a chain's
        /// or a control point's view never changes, so these records are loaded on the hand-held
        /// screen from here.
        /// </summary>
        private void tvRecords_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!SelectionEventsOn || SuspendEventHandling || e.Node.Tag == null) return;
            string id_tag = (string)e.Node.Tag;
            LoadDesktopInterfaceItem(id_tag);
            if (id_tag.StartsWith("Setup:") || id_tag.StartsWith("Taping:") || id_tag.StartsWith("Chain:") || id_tag.StartsWith("ControlPoint:")) LoadInterfaceItem(id_tag);
        }

        #endregion
    }
}
