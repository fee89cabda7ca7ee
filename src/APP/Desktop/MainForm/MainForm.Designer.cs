namespace APP.Desktop.MainForm
{
    partial class MainForm
    {
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuFileNew;
        private System.Windows.Forms.ToolStripMenuItem mnuFileOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuFileSaveAs;
        private System.Windows.Forms.ToolStripMenuItem mnuFileImportOBS;
        private System.Windows.Forms.ToolStripMenuItem mnuFileMergeOBS;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExportOBS;
        private System.Windows.Forms.ToolStripMenuItem mnuFileImportCTL;
        private System.Windows.Forms.ToolStripMenuItem mnuFileMergeCTL;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExportCTL;
        private System.Windows.Forms.ToolStripMenuItem mnuFileImportLandXML;
        private System.Windows.Forms.ToolStripMenuItem mnuFileMergeLandXML;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExportLandXML;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
        private System.Windows.Forms.ToolStripMenuItem mnuReports;
        private System.Windows.Forms.ToolStripMenuItem mnuReportsBrowse;
        private System.Windows.Forms.ToolStripMenuItem mnuReportsManuscript;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpAbout;
        internal System.Windows.Forms.TreeView tvRecords;
        private System.Windows.Forms.Panel panDesktopView;
        internal UserControls.CalibrationControl DesktopCalibrationControl;
        internal UserControls.ObservationControl DesktopObservationControl;
        internal UserControls.ChainControl DesktopChainControl;
        internal UserControls.ControlPointControl DesktopControlPointControl;
        internal UserControls.ControlPointFileControl DesktopControlPointFileControl;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileNew = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileImportOBS = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileMergeOBS = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileExportOBS = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileImportCTL = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileMergeCTL = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileExportCTL = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileImportLandXML = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileMergeLandXML = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileExportLandXML = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuReports = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuReportsBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuReportsManuscript = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuFile, this.mnuReports, this.mnuHelp });
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(1040, 24);
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuFileNew, this.mnuFileOpen, this.mnuFileSaveAs, this.mnuFileImportOBS, this.mnuFileMergeOBS, this.mnuFileExportOBS, this.mnuFileImportCTL, this.mnuFileMergeCTL, this.mnuFileExportCTL, this.mnuFileImportLandXML, this.mnuFileMergeLandXML, this.mnuFileExportLandXML, this.mnuFileExit });
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Text = "&File";
            // 
            // mnuFileNew
            // 
            this.mnuFileNew.Name = "mnuFileNew";
            this.mnuFileNew.Text = "&New";
            this.mnuFileNew.Click += new System.EventHandler(this.mnuFileNew_Click);
            // 
            // mnuFileOpen
            // 
            this.mnuFileOpen.Name = "mnuFileOpen";
            this.mnuFileOpen.Text = "&Open...";
            this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
            // 
            // mnuFileSaveAs
            // 
            this.mnuFileSaveAs.Name = "mnuFileSaveAs";
            this.mnuFileSaveAs.Text = "Save &As...";
            this.mnuFileSaveAs.Click += new System.EventHandler(this.mnuFileSaveAs_Click);
            // 
            // mnuFileImportOBS
            // 
            this.mnuFileImportOBS.Name = "mnuFileImportOBS";
            this.mnuFileImportOBS.Text = "&Import OBS...";
            this.mnuFileImportOBS.Click += new System.EventHandler(this.mnuFileImportOBS_Click);
            // 
            // mnuFileMergeOBS
            // 
            this.mnuFileMergeOBS.Name = "mnuFileMergeOBS";
            this.mnuFileMergeOBS.Text = "&Merge OBS...";
            this.mnuFileMergeOBS.Click += new System.EventHandler(this.mnuFileMergeOBS_Click);
            // 
            // mnuFileExportOBS
            // 
            this.mnuFileExportOBS.Name = "mnuFileExportOBS";
            this.mnuFileExportOBS.Text = "Ex&port OBS...";
            this.mnuFileExportOBS.Click += new System.EventHandler(this.mnuFileExportOBS_Click);
            // 
            // mnuFileImportCTL
            // 
            this.mnuFileImportCTL.Name = "mnuFileImportCTL";
            this.mnuFileImportCTL.Text = "Import &CTL...";
            this.mnuFileImportCTL.Click += new System.EventHandler(this.mnuFileImportCTL_Click);
            // 
            // mnuFileMergeCTL
            // 
            this.mnuFileMergeCTL.Name = "mnuFileMergeCTL";
            this.mnuFileMergeCTL.Text = "Merge C&TL...";
            this.mnuFileMergeCTL.Click += new System.EventHandler(this.mnuFileMergeCTL_Click);
            // 
            // mnuFileExportCTL
            // 
            this.mnuFileExportCTL.Name = "mnuFileExportCTL";
            this.mnuFileExportCTL.Text = "Export CT&L...";
            this.mnuFileExportCTL.Click += new System.EventHandler(this.mnuFileExportCTL_Click);
            // 
            // mnuFileImportLandXML
            // 
            this.mnuFileImportLandXML.Name = "mnuFileImportLandXML";
            this.mnuFileImportLandXML.Text = "Import Lan&dXML 1.2...";
            this.mnuFileImportLandXML.Click += new System.EventHandler(this.mnuFileImportLandXML_Click);
            // 
            // mnuFileMergeLandXML
            // 
            this.mnuFileMergeLandXML.Name = "mnuFileMergeLandXML";
            this.mnuFileMergeLandXML.Text = "Mer&ge LandXML 1.2...";
            this.mnuFileMergeLandXML.Click += new System.EventHandler(this.mnuFileMergeLandXML_Click);
            // 
            // mnuFileExportLandXML
            // 
            this.mnuFileExportLandXML.Name = "mnuFileExportLandXML";
            this.mnuFileExportLandXML.Text = "Export LandXML &1.2...";
            this.mnuFileExportLandXML.Click += new System.EventHandler(this.mnuFileExportLandXML_Click);
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.Text = "E&xit";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // mnuReports
            // 
            this.mnuReports.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuReportsBrowse, this.mnuReportsManuscript });
            this.mnuReports.Name = "mnuReports";
            this.mnuReports.Text = "&Reports";
            // 
            // mnuReportsBrowse
            // 
            this.mnuReportsBrowse.Name = "mnuReportsBrowse";
            this.mnuReportsBrowse.Text = "&Browse Reports...";
            this.mnuReportsBrowse.Click += new System.EventHandler(this.mnuReportsBrowse_Click);
            // 
            // mnuReportsManuscript
            // 
            this.mnuReportsManuscript.Name = "mnuReportsManuscript";
            this.mnuReportsManuscript.Text = "&Manuscript Assembly...";
            this.mnuReportsManuscript.Click += new System.EventHandler(this.mnuReportsManuscript_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuHelpAbout });
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Text = "&Help";
            // 
            // mnuHelpAbout
            // 
            this.mnuHelpAbout.Name = "mnuHelpAbout";
            this.mnuHelpAbout.Text = "&About EFB...";
            this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
            // 
            // panHandHeldView
            // 
            this.panHandHeldView.Location = new System.Drawing.Point(4, 28);
            this.tvRecords = new System.Windows.Forms.TreeView();
            this.panDesktopView = new System.Windows.Forms.Panel();
            this.DesktopCalibrationControl = new UserControls.CalibrationControl(App);
            this.DesktopObservationControl = new UserControls.ObservationControl(App);
            this.DesktopChainControl = new UserControls.ChainControl(App);
            this.DesktopControlPointControl = new UserControls.ControlPointControl(App);
            this.DesktopControlPointFileControl = new UserControls.ControlPointFileControl(App);
            this.panDesktopView.SuspendLayout();
            // 
            // tvRecords
            // 
            this.tvRecords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.tvRecords.HideSelection = false;
            this.tvRecords.Location = new System.Drawing.Point(4, 232);
            this.tvRecords.Name = "tvRecords";
            this.tvRecords.Size = new System.Drawing.Size(240, 404);
            this.tvRecords.TabStop = false;
            this.tvRecords.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvRecords_AfterSelect);
            // 
            // panDesktopView
            // 
            this.panDesktopView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panDesktopView.Controls.Add(this.DesktopCalibrationControl);
            this.panDesktopView.Controls.Add(this.DesktopObservationControl);
            this.panDesktopView.Controls.Add(this.DesktopChainControl);
            this.panDesktopView.Controls.Add(this.DesktopControlPointControl);
            this.panDesktopView.Controls.Add(this.DesktopControlPointFileControl);
            this.panDesktopView.Location = new System.Drawing.Point(248, 28);
            this.panDesktopView.Name = "panDesktopView";
            this.panDesktopView.Size = new System.Drawing.Size(808, 608);
            // 
            // DesktopCalibrationControl
            // 
            this.DesktopCalibrationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DesktopCalibrationControl.Visible = false;
            // 
            // DesktopObservationControl
            // 
            this.DesktopObservationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DesktopObservationControl.Visible = false;
            // 
            // DesktopChainControl
            // 
            this.DesktopChainControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DesktopChainControl.Visible = false;
            // 
            // DesktopControlPointControl
            // 
            this.DesktopControlPointControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DesktopControlPointControl.Visible = false;
            // 
            // DesktopControlPointFileControl
            // 
            this.DesktopControlPointFileControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DesktopControlPointFileControl.Visible = false;
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1060, 640);
            this.Controls.Add(this.tvRecords);
            this.Controls.Add(this.panDesktopView);
            this.Controls.Add(this.mnuMain);
            this.MainMenuStrip = this.mnuMain;
            this.Name = "MainForm";
            this.Text = "EFB";
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.panDesktopView.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
