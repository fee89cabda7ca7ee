/*
 * Presents a three-tab command menu with Data, Control-point and File pages, whose actions are
 * driven by single-character keys from the message bar rather than by button clicks.
 * MessageBar_KeyPress maps each key to a request on App.MainForm, usually by loading an interface
 * item string and then activating the resulting mobile control. A key acts only when its tab is
 * selected and, for most keys, only when a project file path is set. Activate and the tab-change
 * handler enable the buttons or warn the user depending on whether a project is open, and focus is
 * sent back to the message bar after a tab change or a loss of focus.
 */
using _Common.Survey.MainForm.MobileControls;
using _Common.Survey;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    internal class Switchboard : _MobileControl
    {
        #region Constructor:

        internal Switchboard(_Application app) : base(app)
        {
            // Set before InitializeComponent so that App is available to the handlers wired there,
            // such as tabControlSB_SelectedIndexChanged.
            App = app;
            InitializeComponent();

#region InitProceedure: 
            // Opens on the File tab (index 2), the one tab where some keys work without an open
            // project. The designer leaves the index at 0.
            tabControlSB.SelectedIndex = 2;

#endregion
            this.AutoScaleMode = AutoScaleMode.Inherit;
            SetStandardControlEvents();
        }

        /// <summary>
        /// Enables the command buttons only when MainForm reports a non-empty project path, then
        /// hands on to the base activation.
        /// </summary>
        internal override void Activate(bool set_focus)
        {
            if (App.MainForm.EFB_Filepath != "")
            {
                SetStartupControlState(true);
            }
            else
            {
                SetStartupControlState(false);
            }

            base.Activate(set_focus);
        }

        /// <summary>
        /// Leaving the File tab with no project open only shows a warning. The selection is not
        /// reverted, and the Data and Control keys stay inert until a file is opened.
        /// </summary>
        private void tabControlSB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (App.MainForm.EFB_Filepath == "" && tabControlSB.SelectedIndex != 2)
            {
                MessageBox.Show("Create or Open a project.");
            }
            SetMessageBarFocus();
        }

        #endregion

        #region Event Handeling:
        /// <summary>
        /// When any of the four named tab controls loses focus, focus goes back to the message bar.
        /// Other senders, and senders that are not Controls, are ignored.
        /// </summary>
        protected override void Control_LostFocus(object sender, EventArgs e)
        {
            Control ctl = sender as Control;
            if (ctl == null) return;
            switch (ctl.Name)
            {
                case "tabControlSB":
                    SetMessageBarFocus();
                    break;
                case "tabPageData":
                    SetMessageBarFocus();
                    break;
                case "tabPageControl":
                    SetMessageBarFocus();
                    break;
                case "tabPageFile":
                    SetMessageBarFocus();
                    break;
            }
        }
        
        /// <summary>
        /// Returns false only for keys this menu does not know. Keys are matched exactly and
        /// case-sensitively, so 'h' falls to default. Known keys that are blocked, by a missing
        /// project or the wrong tab, still return true and are swallowed without feedback.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            string itemName = "";
            // This check runs before the switch. With a project open but no valid row for the
            // active segment, every key is consumed after the message and the reactivation, tab
            // switches included.
            if ((App.GetValidRowID(App.ActiveSegmentID) < 0) && (App.MainForm.EFB_Filepath != ""))
            {
                MessageBox.Show("Segment not loaded.");
                Activate(true);
                return true;
            }

            switch (keychar)
            {
                case "1":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        // Item strings name a type and a key field. For example, an
                        // ActiveSegmentID of 12 yields 'Segment:SegmentID=12'.
                        itemName = "Segment:SegmentID=" + App.ActiveSegmentID;
                        App.MainForm.LoadInterfaceItem(itemName);
                        App.MainForm.ActivateCurrentMobileControl(true);
                    }
                    break;
                case "2":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        itemName = "Calibration:CalibrationID=-1";
                        App.MainForm.LoadInterfaceItem(itemName);
                        App.MainForm.ActivateCurrentMobileControl(true);
                    }
                    break;
                case "3":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        // An empty ID and the text '-1' both count as no calibration. The message
                        // goes to the message bar rather than to a dialog.
                        if (App.ActiveCalibrationID == "" || App.ActiveCalibrationID == "-1")
                        {
                            SetMessageBarText("No Calibration!");
                            return true;
                        }
                        // The test type follows ActiveTestMode, matched exactly. With calibration
                        // 5 in AXIS mode the item is 'Calibration:CalibrationID=5,AxisTestID=-1'.
                        // Any other mode, including lower case, shows 'No Test!'.
                        if (App.ActiveTestMode == "AXIS")
                        {
                            itemName = "Calibration:CalibrationID=" + App.ActiveCalibrationID;
                            itemName += ",AxisTestID=-1";
                            App.MainForm.LoadInterfaceItem(itemName);
                            App.MainForm.ActivateCurrentMobileControl(true);
                        }
                        else if (App.ActiveTestMode == "LEVEL")
                        {
                            itemName = "Calibration:CalibrationID=" + App.ActiveCalibrationID;
                            itemName += ",LevelTestID=-1";
                            App.MainForm.LoadInterfaceItem(itemName);
                            App.MainForm.ActivateCurrentMobileControl(true);
                        }
                        else
                        {
                            SetMessageBarText("No Test!");
                        }
                    }
                    break;
                case "4":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        itemName = "Setup:SetupID=-1";
                        App.MainForm.LoadInterfaceItem(itemName);
                        App.MainForm.ActivateCurrentMobileControl(true);
                    }
                    break;
                case "5":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        itemName = "Observation:ObservationID=HVD";
                        App.MainForm.LoadInterfaceItem(itemName);
                        App.MainForm.ActivateCurrentMobileControl(true);
                    }
                    break;
                case "6":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        itemName = "Observation:ObservationID=SOR";
                        App.MainForm.LoadInterfaceItem(itemName);
                        App.MainForm.ActivateCurrentMobileControl(true);
                    }
                    break;
                case "7":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        // Remarks take a different path: the mobile control is shown by name
                        // first, and the item is then loaded through LoadDesktopInterfaceItem
                        // instead of LoadInterfaceItem.
                        App.MainForm.ShowMobileControl("Remark");
                        App.MainForm.LoadDesktopInterfaceItem("Remark:RemarkID=-1");
                        App.MainForm.ActivateCurrentMobileControl(true);
                    }
                    break;
                case "8":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        itemName = "Chain:ChainID=-1";
                        App.MainForm.LoadInterfaceItem(itemName);
                        App.MainForm.ActivateCurrentMobileControl(true);
                    }
                    break;
                case "9":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        itemName = "Taping:SetupID=-1";
                        App.MainForm.LoadInterfaceItem(itemName);
                        App.MainForm.ActivateCurrentMobileControl(true);
                    }
                    break;
                case "0":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 0)
                    {
                        // Search is shown and loaded the same way as Remarks, but unlike the other
                        // Data keys it is not followed by ActivateCurrentMobileControl.
                        App.MainForm.ShowMobileControl("Search", true);
                        App.MainForm.LoadDesktopInterfaceItem("Search");
                    }
                    break;
                case "H":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    // H, P and A act only on the Control tab (index 1). H and A call MainForm
                    // directly instead of loading an item string.
                    if (tabControlSB.SelectedIndex == 1)
                    {
                        App.MainForm.ControlPointSettings();
                    }
                    break;
                case "P":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 1)
                    {
                        itemName = "ControlPoint:ControlPointID=-1";
                        App.MainForm.LoadInterfaceItem(itemName);
                        App.MainForm.ActivateCurrentMobileControl(true);
                    }
                    break;
                case "A":
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 1)
                    {
                        App.MainForm.AddControlPoint();
                    }
                    break;
                // New and Open are the only actions allowed without a project. Exceptions from
                // them are shown in a message box instead of escaping the key handler.
                case "N":
                    if (tabControlSB.SelectedIndex == 2)
                    {
                        try
                        {
                            App.MainForm.OpenUntitled();
                        }
                        catch (System.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }
                    break;
                case "O":
                    if (tabControlSB.SelectedIndex == 2)
                    {
                        try
                        {
                            App.MainForm.OpenEFB();
                        }
                        catch (System.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }
                    break;
                case "S":
                    // Save As needs an open project as well as the File tab to be selected.
                    if (App.MainForm.EFB_Filepath == "") return true;
                    if (tabControlSB.SelectedIndex == 2)
                    {
                        try
                        {
                            App.MainForm.SaveAsEFB();
                        }
                        catch (System.Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }
                    break;
                // D, C and F select the Data, Control and File tabs by index, matching the order
                // in which the pages are added in InitializeComponent. They work with or without a
                // project, but still sit behind the segment check at the top.
                case "D":
                    tabControlSB.SelectedIndex = 0;
                    break;
                case "C":
                    tabControlSB.SelectedIndex = 1;
                    break;
                case "F":
                    tabControlSB.SelectedIndex = 2;
                    break;

                default:
                    return false;
            }
            return true;
        }
        #endregion
        
        #region Helper Methods:

        /// <summary>
        /// btnFileNew and btnFileOpen are not in this list, so they stay enabled with no project
        /// open, matching the N and O keys.
        /// </summary>
        private void SetStartupControlState(bool control_state)
        {
            btnHeader.Enabled = control_state;
            btnCalib.Enabled = control_state;
            btnTest.Enabled = control_state;
            btnSetup.Enabled = control_state;
            btnHVD.Enabled = control_state;
            btnSOR.Enabled = control_state;
            btnChains.Enabled = control_state;
            btnRemarks.Enabled = control_state;
            btnTaping.Enabled = control_state;
            btnSearch.Enabled = control_state;
            btnCTLHeader.Enabled = control_state;
            btnCTLPntScreen.Enabled = control_state;
            btnAddCTL.Enabled = control_state;
            btnSaveAs.Enabled = control_state;
        }

        #endregion

        #region Windows Form Designer generated code

        #region Component Designer Declelarations:

        /// <summary>
        /// Assigned in the constructor from the same instance that is passed to the base class.
        /// </summary>
        protected _Application App;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Page index 0 is Data, 1 is Control points and 2 is File. MessageBar_KeyPress, the
        /// tab-change handler and the constructor all depend on this order.
        /// </summary>
        protected System.Windows.Forms.TabControl tabControlSB;
        protected System.Windows.Forms.TabPage tabPageData;
        protected System.Windows.Forms.Button btnChains;
        protected System.Windows.Forms.Button btnSearch;
        protected System.Windows.Forms.Button btnTest;
        protected System.Windows.Forms.Button btnTaping;
        protected System.Windows.Forms.Button btnHVD;
        protected System.Windows.Forms.Button btnRemarks;
        protected System.Windows.Forms.Button btnSetup;
        protected System.Windows.Forms.Button btnSOR;
        protected System.Windows.Forms.Button btnCalib;
        protected System.Windows.Forms.Button btnHeader;
        protected System.Windows.Forms.TabPage tabPageControl;
        protected System.Windows.Forms.Button btnAddCTL;
        protected System.Windows.Forms.Button btnCTLHeader;
        protected System.Windows.Forms.TabPage tabPageFile;
        protected System.Windows.Forms.Button btnSaveAs;
        protected System.Windows.Forms.Button btnFileOpen;
        protected System.Windows.Forms.Button btnFileNew;
        private System.Windows.Forms.Button btnCTLPntScreen;

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the designer components only on an explicit dispose, then passes the call to
        /// the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer Generated Code

        /// <summary>
        /// Each button's Tag begins with the key that MessageBar_KeyPress handles for it, and its
        /// Text shows that key in brackets. No Click handler is attached to any button here; only
        /// SelectedIndexChanged on the tab control is wired.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControlSB = new System.Windows.Forms.TabControl();
            this.tabPageData = new System.Windows.Forms.TabPage();
            this.btnChains = new System.Windows.Forms.Button();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.btnTaping = new System.Windows.Forms.Button();
            this.btnHVD = new System.Windows.Forms.Button();
            this.btnRemarks = new System.Windows.Forms.Button();
            this.btnSetup = new System.Windows.Forms.Button();
            this.btnSOR = new System.Windows.Forms.Button();
            this.btnCalib = new System.Windows.Forms.Button();
            this.btnHeader = new System.Windows.Forms.Button();
            this.tabPageControl = new System.Windows.Forms.TabPage();
            this.btnAddCTL = new System.Windows.Forms.Button();
            this.btnCTLHeader = new System.Windows.Forms.Button();
            this.tabPageFile = new System.Windows.Forms.TabPage();
            this.btnSaveAs = new System.Windows.Forms.Button();
            this.btnFileOpen = new System.Windows.Forms.Button();
            this.btnFileNew = new System.Windows.Forms.Button();
            this.btnCTLPntScreen = new System.Windows.Forms.Button();
            this.tabControlSB.SuspendLayout();
            this.tabPageData.SuspendLayout();
            this.tabPageControl.SuspendLayout();
            this.tabPageFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControlSB
            // 
            this.tabControlSB.Controls.Add(this.tabPageData);
            this.tabControlSB.Controls.Add(this.tabPageControl);
            this.tabControlSB.Controls.Add(this.tabPageFile);
            this.tabControlSB.Location = new System.Drawing.Point(0, 0);
            this.tabControlSB.Name = "tabControlSB";
            this.tabControlSB.SelectedIndex = 0;
            this.tabControlSB.Size = new System.Drawing.Size(238, 145);
            this.tabControlSB.TabIndex = 16;
            this.tabControlSB.SelectedIndexChanged += new System.EventHandler(this.tabControlSB_SelectedIndexChanged);
            this.tabControlSB.Tag = "~, Tab Control";
            // 
            // tabPageData
            // 
            this.tabPageData.Controls.Add(this.btnChains);
            this.tabPageData.Controls.Add(this.btnSearch);
            this.tabPageData.Controls.Add(this.btnTest);
            this.tabPageData.Controls.Add(this.btnTaping);
            this.tabPageData.Controls.Add(this.btnHVD);
            this.tabPageData.Controls.Add(this.btnRemarks);
            this.tabPageData.Controls.Add(this.btnSetup);
            this.tabPageData.Controls.Add(this.btnSOR);
            this.tabPageData.Controls.Add(this.btnCalib);
            this.tabPageData.Controls.Add(this.btnHeader);
            this.tabPageData.Location = new System.Drawing.Point(4, 22);
            this.tabPageData.Name = "tabPageData";
            this.tabPageData.Size = new System.Drawing.Size(230, 119);
            this.tabPageData.TabIndex = 0;
            this.tabPageData.Tag = "D, Data Collection.";
            this.tabPageData.Text = "(D) Data";
            // 
            // btnChains
            // 
            this.btnChains.Location = new System.Drawing.Point(119, 49);
            this.btnChains.Name = "btnChains";
            this.btnChains.Size = new System.Drawing.Size(110, 22);
            this.btnChains.TabIndex = 17;
            this.btnChains.Tag = "8, Chains";
            this.btnChains.Text = "(8) Chains";
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(119, 97);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(110, 22);
            this.btnSearch.TabIndex = 19;
            this.btnSearch.Tag = "0, Search";
            this.btnSearch.Text = "(0) Search";
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(4, 49);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(110, 22);
            this.btnTest.TabIndex = 12;
            this.btnTest.Tag = "3, Axis/Level Test";
            this.btnTest.Text = "(3) Test";
            // 
            // btnTaping
            // 
            this.btnTaping.Location = new System.Drawing.Point(119, 73);
            this.btnTaping.Name = "btnTaping";
            this.btnTaping.Size = new System.Drawing.Size(110, 22);
            this.btnTaping.TabIndex = 18;
            this.btnTaping.Tag = "9, Taping";
            this.btnTaping.Text = "(9) Taping";
            // 
            // btnHVD
            // 
            this.btnHVD.Location = new System.Drawing.Point(4, 97);
            this.btnHVD.Name = "btnHVD";
            this.btnHVD.Size = new System.Drawing.Size(110, 22);
            this.btnHVD.TabIndex = 14;
            this.btnHVD.Tag = "5, HVD Observation";
            this.btnHVD.Text = "(5) HVD-Obs";
            // 
            // btnRemarks
            // 
            this.btnRemarks.Location = new System.Drawing.Point(119, 25);
            this.btnRemarks.Name = "btnRemarks";
            this.btnRemarks.Size = new System.Drawing.Size(110, 22);
            this.btnRemarks.TabIndex = 16;
            this.btnRemarks.Tag = "7, Remarks";
            this.btnRemarks.Text = "(7) Remarks";
            // 
            // btnSetup
            // 
            this.btnSetup.Location = new System.Drawing.Point(4, 73);
            this.btnSetup.Name = "btnSetup";
            this.btnSetup.Size = new System.Drawing.Size(110, 22);
            this.btnSetup.TabIndex = 13;
            this.btnSetup.Tag = "4, Setup";
            this.btnSetup.Text = "(4) Setup";
            // 
            // btnSOR
            // 
            this.btnSOR.Location = new System.Drawing.Point(119, 1);
            this.btnSOR.Name = "btnSOR";
            this.btnSOR.Size = new System.Drawing.Size(110, 22);
            this.btnSOR.TabIndex = 15;
            this.btnSOR.Tag = "6, SOR Observation";
            this.btnSOR.Text = "(6) SOR-Obs";
            // 
            // btnCalib
            // 
            this.btnCalib.Location = new System.Drawing.Point(4, 25);
            this.btnCalib.Name = "btnCalib";
            this.btnCalib.Size = new System.Drawing.Size(110, 22);
            this.btnCalib.TabIndex = 11;
            this.btnCalib.Tag = "2, Calibration";
            this.btnCalib.Text = "(2) Calibration";
            // 
            // btnHeader
            // 
            this.btnHeader.Location = new System.Drawing.Point(4, 1);
            this.btnHeader.Name = "btnHeader";
            this.btnHeader.Size = new System.Drawing.Size(110, 22);
            this.btnHeader.TabIndex = 10;
            this.btnHeader.Tag = "1, Header";
            this.btnHeader.Text = "(1) Header";
            // 
            // tabPageControl
            // 
            this.tabPageControl.Controls.Add(this.btnCTLPntScreen);
            this.tabPageControl.Controls.Add(this.btnAddCTL);
            this.tabPageControl.Controls.Add(this.btnCTLHeader);
            this.tabPageControl.Location = new System.Drawing.Point(4, 22);
            this.tabPageControl.Name = "tabPageControl";
            this.tabPageControl.Size = new System.Drawing.Size(230, 119);
            this.tabPageControl.TabIndex = 1;
            this.tabPageControl.Tag = "C, Control Points.";
            this.tabPageControl.Text = "(C) CTL";
            // 
            // btnAddCTL
            // 
            this.btnAddCTL.Location = new System.Drawing.Point(4, 51);
            this.btnAddCTL.Name = "btnAddCTL";
            this.btnAddCTL.Size = new System.Drawing.Size(221, 22);
            this.btnAddCTL.TabIndex = 14;
            this.btnAddCTL.Tag = "A, Ctrl Pnts>Add";
            this.btnAddCTL.Text = "(A) &Add New Control Point";
            // 
            // btnCTLHeader
            // 
            this.btnCTLHeader.Location = new System.Drawing.Point(4, 3);
            this.btnCTLHeader.Name = "btnCTLHeader";
            this.btnCTLHeader.Size = new System.Drawing.Size(221, 22);
            this.btnCTLHeader.TabIndex = 13;
            this.btnCTLHeader.Tag = "H, Ctrl Pnts>Settings";
            this.btnCTLHeader.Text = "(H) Control File &Header";
            // 
            // tabPageFile
            // 
            this.tabPageFile.Controls.Add(this.btnSaveAs);
            this.tabPageFile.Controls.Add(this.btnFileOpen);
            this.tabPageFile.Controls.Add(this.btnFileNew);
            this.tabPageFile.Location = new System.Drawing.Point(4, 22);
            this.tabPageFile.Name = "tabPageFile";
            this.tabPageFile.Size = new System.Drawing.Size(230, 119);
            this.tabPageFile.TabIndex = 2;
            this.tabPageFile.Tag = "F, File Commands.";
            this.tabPageFile.Text = "(F) File";
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Location = new System.Drawing.Point(3, 51);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Size = new System.Drawing.Size(224, 22);
            this.btnSaveAs.TabIndex = 18;
            this.btnSaveAs.Tag = "S, File>Save As";
            this.btnSaveAs.Text = "(S) &Save As";
            // 
            // btnFileOpen
            // 
            this.btnFileOpen.Location = new System.Drawing.Point(3, 27);
            this.btnFileOpen.Name = "btnFileOpen";
            this.btnFileOpen.Size = new System.Drawing.Size(224, 22);
            this.btnFileOpen.TabIndex = 17;
            this.btnFileOpen.Tag = "O, File>Open";
            this.btnFileOpen.Text = "(O) Open";
            // 
            // btnFileNew
            // 
            this.btnFileNew.Location = new System.Drawing.Point(3, 3);
            this.btnFileNew.Name = "btnFileNew";
            this.btnFileNew.Size = new System.Drawing.Size(224, 22);
            this.btnFileNew.TabIndex = 16;
            this.btnFileNew.Tag = "N, File>New";
            this.btnFileNew.Text = "(N) File &New";
            // 
            // btnCTLPntScreen
            // 
            this.btnCTLPntScreen.Location = new System.Drawing.Point(4, 27);
            this.btnCTLPntScreen.Name = "btnCTLPntScreen";
            this.btnCTLPntScreen.Size = new System.Drawing.Size(221, 22);
            this.btnCTLPntScreen.TabIndex = 16;
            this.btnCTLPntScreen.Tag = "P, Control Point Screen";
            this.btnCTLPntScreen.Text = "(P) Control &Points";
            // 
            // Switchboard
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tabControlSB);
            this.Name = "Switchboard";
            this.Size = new System.Drawing.Size(238, 188);
            this.tabControlSB.ResumeLayout(false);
            this.tabPageData.ResumeLayout(false);
            this.tabPageControl.ResumeLayout(false);
            this.tabPageFile.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }

}
