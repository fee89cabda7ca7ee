/*
 * Shows one control point on the desktop as a single "Control Point Info" tab that holds a
 * generated field form. SelectControlPoint stores the control point ID, reads that row's Point_ID
 * from ControlPoints, and then rebuilds the form bound to both the ControlPoints row and the
 * PointList row. The two loaded IDs are the state shared between the lookup and the form building,
 * and ReloadControlPoint reuses them. When MainForm is not in the middle of a page load, a change
 * of tab selection passes the same control point ID to the handheld control and brings up the
 * "ControlPoint" mobile view.
 */
using System;
using System.Text;
using System.Windows.Forms;

using _Common.Survey.PELTELIN;

using APP.Desktop.MainForm.Data;

namespace APP.Desktop.MainForm.UserControls
{
    internal class ControlPointControl : UserControl
    {
        /// <summary>
        /// Application object given by the creator; data access and the main form are both reached
        /// through it.
        /// </summary>
        private _Common.Survey.PELTELIN._Application App;
        /// <summary>
        /// Form currently on the info tab; each load replaces and disposes it.
        /// </summary>
        private DataRowControl tabControlPointInfoControl;

        private System.ComponentModel.IContainer components = null;
        private TabControl tcControlPoint;
        private TabPage tabControlPointInfo;

        /// <summary>
        /// ID of the control point shown; empty until SelectControlPoint runs.
        /// </summary>
        internal string LoadedControlPointID = "";
        /// <summary>
        /// Point_ID read from that control point's row and used as the key into PointList; it stays
        /// empty when no row is read.
        /// </summary>
        internal string LoadedControlPointPointID = "";

        internal ControlPointControl(_Common.Survey.PELTELIN._Application app)
        {
            App = app;
            InitializeComponent();
            // Attached after InitializeComponent, because tcControlPoint is created there.
            tcControlPoint.SelectedIndexChanged += new EventHandler(tab_SelectedIndexChanged);
        }

        internal void ReloadControlPoint()
        {
            // Rebuilds the form from the database for the same ID, so it reflects the row's
            // current values.
            SelectControlPoint(LoadedControlPointID);
        }

        internal void SelectControlPoint(string point_id)
        {
            LoadedControlPointID = point_id;
            // Cleared first so a missing row cannot leave the Point_ID of an earlier selection.
            LoadedControlPointPointID = "";
            System.Data.SqlServerCe.SqlCeDataReader reader = App.Data.ControlPoints.CreatePrimaryDataReader(point_id);
            // Only the first matching row is read.
            if (App.Data.Read(reader) == true)
            {
                LoadedControlPointPointID = App.Data.ControlPoints.GetString(reader, "Point_ID");
                App.Data.CloseAndDispose(reader);
            }
            // The form is rebuilt whether or not a row was found; with no row, the second source
            // is keyed by an empty ID.
            LoadTabControlPointInfo();
        }

        internal int GetTabControlSelectedIndex()
        {
            return tcControlPoint.SelectedIndex;
        }

        internal void SetTabControlSelectedIndex(int index)
        {
            // Setting a different index raises SelectedIndexChanged, which is handled by
            // tab_SelectedIndexChanged below.
            tcControlPoint.SelectedIndex = index;
        }

        private void LoadTabControlPointInfo()
        {
            // The old form is taken off the page before it is disposed, so the page never holds a
            // disposed control.
            tabControlPointInfo.Controls.Clear();
            if (tabControlPointInfoControl != null) tabControlPointInfoControl.Dispose();

            tabControlPointInfoControl = new DataRowControl(App);
            tabControlPointInfoControl.Location = new System.Drawing.Point(6, 6);
            // Leaves a 6-pixel margin on each side: for the designer's 709 by 357 page, the form
            // is 697 by 345. The anchors keep those margins when the page resizes.
            tabControlPointInfoControl.Size = new System.Drawing.Size(tabControlPointInfo.Size.Width - 12, tabControlPointInfo.Size.Height - 12);
            tabControlPointInfoControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;

            // All sources and fields are declared between StartControlDesign and
            // FinishControlDesign. The form is added to the page only after FinishControlDesign.
            tabControlPointInfoControl.StartControlDesign();
            // The first source is the ControlPoints row keyed by ID; the second is the PointList
            // row keyed by the linked Point_ID.
            tabControlPointInfoControl.SetDataSource1("ControlPoints", "ID", LoadedControlPointID);
            tabControlPointInfoControl.SetDataSource2("PointList", "ID", LoadedControlPointPointID);

            tabControlPointInfoControl.AddLabel("Control Points ID:");
            // The control point ID itself is shown in a plain text box rather than a mapped
            // column.
            tabControlPointInfoControl.AddTextBox(LoadedControlPointID, 50);
            tabControlPointInfoControl.NextLine();

            tabControlPointInfoControl.AddLabel("Point Name:");
            tabControlPointInfoControl.AddMappedTextBox("PointName", 2, "System.String", 150);
            tabControlPointInfoControl.NextLine();
            tabControlPointInfoControl.AddLabel("Point Ref Name:");
            tabControlPointInfoControl.AddMappedTextBox("PointRefName", 2, "System.String", 150);
            tabControlPointInfoControl.NextLine();
            tabControlPointInfoControl.AddLabel("Point Geometry:");
            tabControlPointInfoControl.AddMappedTextBox("PointGeometry", 2, "System.String", 150);
            tabControlPointInfoControl.NextLine();
            tabControlPointInfoControl.AddLabel("DTM Attribute:");
            tabControlPointInfoControl.AddMappedTextBox("DTMAttribute", 2, "System.String", 150);
            tabControlPointInfoControl.NextLine();
            tabControlPointInfoControl.AddLabel("Zone:");
            tabControlPointInfoControl.AddMappedTextBox("Zone", 2, "System.Int32", 150);
            tabControlPointInfoControl.NextLine();
            tabControlPointInfoControl.AddLabel("Feature Code:");
            tabControlPointInfoControl.AddMappedTextBox("FeatureCode", 2, "System.String", 150);
            tabControlPointInfoControl.NextLine();

            // Several mapped boxes added before NextLine share one row of the form, as X, Y and Z
            // do here.
            tabControlPointInfoControl.AddLabel("X/Y/Z:");
            tabControlPointInfoControl.AddMappedTextBox("X", "System.Double", 150);
            tabControlPointInfoControl.AddMappedTextBox("Y", "System.Double", 150);
            tabControlPointInfoControl.AddMappedTextBox("Z", "System.Double", 150);
            tabControlPointInfoControl.NextLine();

            tabControlPointInfoControl.AddLabel("Err X/Y/Z:");
            tabControlPointInfoControl.AddMappedTextBox("ErrX", "System.Double", 150);
            tabControlPointInfoControl.AddMappedTextBox("ErrY", "System.Double", 150);
            tabControlPointInfoControl.AddMappedTextBox("ErrZ", "System.Double", 150);
            tabControlPointInfoControl.NextLine();

            tabControlPointInfoControl.AddLabel("Target Name:");
            tabControlPointInfoControl.AddMappedTextBox("TargetName", "System.String", 150);
            tabControlPointInfoControl.NextLine();
            tabControlPointInfoControl.AddLabel("Target Ref Name:");
            tabControlPointInfoControl.AddMappedTextBox("TargetRefName", "System.String", 150);
            tabControlPointInfoControl.NextLine();
            tabControlPointInfoControl.AddLabel("Horiz Deg/Min/Sec:");
            tabControlPointInfoControl.AddMappedTextBox("HorizDeg", "System.Int32", 150);
            tabControlPointInfoControl.AddMappedTextBox("HorizMin", "System.Int32", 150);
            tabControlPointInfoControl.AddMappedTextBox("HorizSec", "System.Double", 150);
            tabControlPointInfoControl.NextLine();
            tabControlPointInfoControl.AddLabel("Err Horiz Sec:");
            tabControlPointInfoControl.AddMappedTextBox("ErrHorizSec", "System.Double", 150);
            tabControlPointInfoControl.NextLine();
            tabControlPointInfoControl.AddLabel("AzimuthType:");
            tabControlPointInfoControl.AddMappedTextBox("AzimuthType", "System.String", 150);
            tabControlPointInfoControl.NextLine();

            tabControlPointInfoControl.AddLabel("Comment:");
            // Comment gets a width of 500 instead of the 150 used by the other fields.
            tabControlPointInfoControl.AddMappedTextBox("Comment", 2, "System.String", 500);
            tabControlPointInfoControl.NextLine();

            tabControlPointInfoControl.FinishControlDesign();
            tabControlPointInfo.Controls.Add(tabControlPointInfoControl);
        }

        private void LoadSelectedTab()
        {
            int tab_index = tcControlPoint.SelectedIndex;

            // Only the first tab triggers handheld loading; any other index does nothing.
            if (tab_index == 0)
            {
                // The handheld control is loaded with the ID before it is shown, so the mobile
                // view opens on this control point.
                App.MainForm.HHControlPointControl.PageLoad(LoadedControlPointID);
                App.MainForm.ShowMobileControl("ControlPoint");
            }
        }

        private void tab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while MainForm is loading a page, so tab changes made during that load do
            // not reload the handheld view.
            if (App.MainForm.PageLoading) return;

            LoadSelectedTab();
        }

        /// <summary>
        /// Same guard and action as tab_SelectedIndexChanged, for a change of grid row.
        /// </summary>
        private void datagrid_CurrentRowChanged()
        {
            if (App.MainForm.PageLoading) return;

            LoadSelectedTab();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tcControlPoint = new System.Windows.Forms.TabControl();
            this.tabControlPointInfo = new System.Windows.Forms.TabPage();
            this.tcControlPoint.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcControlPoint
            // 
            this.tcControlPoint.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tcControlPoint.Controls.Add(this.tabControlPointInfo);
            this.tcControlPoint.Location = new System.Drawing.Point(4, 6);
            this.tcControlPoint.Name = "tcControlPoint";
            this.tcControlPoint.SelectedIndex = 0;
            this.tcControlPoint.Size = new System.Drawing.Size(717, 383);
            this.tcControlPoint.TabIndex = 4;
            // 
            // tabControlPointInfo
            // 
            this.tabControlPointInfo.Location = new System.Drawing.Point(4, 22);
            this.tabControlPointInfo.Name = "tabControlPointInfo";
            this.tabControlPointInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabControlPointInfo.Size = new System.Drawing.Size(709, 357);
            this.tabControlPointInfo.TabIndex = 0;
            this.tabControlPointInfo.Text = "Control Point Info";
            this.tabControlPointInfo.UseVisualStyleBackColor = true;
            // 
            // ControlPointControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tcControlPoint);
            this.Name = "ControlPointControl";
            this.Size = new System.Drawing.Size(724, 395);
            this.tcControlPoint.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
