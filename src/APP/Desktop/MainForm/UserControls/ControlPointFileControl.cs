/*
 * User control that shows one tab describing a single control point file. SelectControlPointFile
 * stores the file ID, rebuilds the info page as a DataRowControl bound to the "ControlPointFiles"
 * row with that ID, and then runs LoadSelectedTab. For tab 0, LoadSelectedTab asks the
 * application's main form to show the "ControlPointFile" mobile control. A tab change runs the
 * same step, except while the main form reports PageLoading. ReloadControlPointFile repeats the
 * whole selection with the stored ID, and the application passed to the constructor is shared by
 * every step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using APP.Desktop.MainForm.Data;

namespace APP.Desktop.MainForm.UserControls
{
    internal class ControlPointFileControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Rebuilt and replaced on every selection, so nothing outside this class should keep a
        /// reference to it.
        /// </summary>
        private APP.Desktop.MainForm.Data.DataRowControl tabControlPointFileInfoControl;
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TabControl tcControlPointFile;
        private System.Windows.Forms.TabPage tabControlPointFileInfo;
        private _Common.Survey._Application App;
        /// <summary>
        /// ID of the file being shown; it stays empty until SelectControlPointFile runs, and
        /// ReloadControlPointFile reuses it.
        /// </summary>
        internal string LoadedFileID = "";

        /// <summary>
        /// The app must expose a MainForm, because the tab handlers read its PageLoading flag and
        /// call ShowMobileControl on it.
        /// </summary>
        internal ControlPointFileControl( _Common.Survey._Application app )
        {
            App = app;

            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // The handler is attached only after InitializeComponent, because the tab control does
            // not exist before that call.
            tcControlPointFile.SelectedIndexChanged += new System.EventHandler( this.tab_SelectedIndexChanged );

        }

        internal void ReloadControlPointFile()
        {
            // Nothing is reloaded from outside; the stored ID is passed back through the full
            // selection path.
            SelectControlPointFile(LoadedFileID);
        }

        internal void SelectControlPointFile(string file_id)
        {
            // The ID is stored first because LoadTabControlPointFileInfo reads LoadedFileID for
            // the data source and the ID text box.
            LoadedFileID = file_id;

            LoadTabControlPointFileInfo();

            //init the current tab
            LoadSelectedTab();

        }

        internal int GetTabControlSelectedIndex()
        {
            return tcControlPointFile.SelectedIndex;
        }

        internal void SetTabControlSelectedIndex(int index)
        {
            // Setting a new index raises SelectedIndexChanged, so LoadSelectedTab also runs unless
            // the main form is loading a page.
            tcControlPointFile.SelectedIndex = index;
        }
        
        private void LoadTabControlPointFileInfo()
        {

            // The old grid is removed from the page and disposed before the new one is built, so
            // repeated selections replace it instead of stacking copies.
            tabControlPointFileInfo.Controls.Clear();
            if (tabControlPointFileInfoControl != null)
                tabControlPointFileInfoControl.Dispose();
            tabControlPointFileInfoControl = new DataRowControl(App);
            tabControlPointFileInfoControl.Location = new System.Drawing.Point(6, 6);
            // The grid is 12 pixels smaller than the page in each direction, leaving a 6-pixel
            // margin; the designer page of 709x357 gives a 697x345 grid, and the anchors keep that
            // margin on resize.
            tabControlPointFileInfoControl.Size = new System.Drawing.Size(
                this.tabControlPointFileInfo.Size.Width - 12,
                this.tabControlPointFileInfo.Size.Height - 12);
            tabControlPointFileInfoControl.Anchor = System.Windows.Forms.AnchorStyles.Top | 
					System.Windows.Forms.AnchorStyles.Bottom | 
					System.Windows.Forms.AnchorStyles.Left | 
					System.Windows.Forms.AnchorStyles.Right;


            // The data source and every field are declared between StartControlDesign and
            // FinishControlDesign, so new fields belong inside that bracket.
            tabControlPointFileInfoControl.StartControlDesign();

            //specifying the table and records to show, and what columns to map
            tabControlPointFileInfoControl.SetDataSource1("ControlPointFiles", "ID", LoadedFileID);

            //add controls

            tabControlPointFileInfoControl.AddLabel("Control Points ID:");
            // The ID is passed as a plain value with width 50, while the rows below are mapped by
            // column name as System.String with width 150.
            tabControlPointFileInfoControl.AddTextBox(LoadedFileID, 50);
            tabControlPointFileInfoControl.NextLine();

            tabControlPointFileInfoControl.AddLabel("Project Name:");
            tabControlPointFileInfoControl.AddMappedTextBox("ProjectName", "System.String", 150);
            tabControlPointFileInfoControl.NextLine();

            tabControlPointFileInfoControl.AddLabel("State Plane Code:");
            tabControlPointFileInfoControl.AddMappedTextBox("StatePlaneCode", "System.String", 150);
            tabControlPointFileInfoControl.NextLine();

            tabControlPointFileInfoControl.AddLabel("Units:");
            tabControlPointFileInfoControl.AddMappedTextBox("Units", "System.String", 150);
            tabControlPointFileInfoControl.NextLine();

            tabControlPointFileInfoControl.AddLabel("NAD:");
            tabControlPointFileInfoControl.AddMappedTextBox("NAD", "System.String", 150);
            tabControlPointFileInfoControl.NextLine();

            tabControlPointFileInfoControl.AddLabel("NGVD:");
            tabControlPointFileInfoControl.AddMappedTextBox("NGVD", "System.String", 150);
            tabControlPointFileInfoControl.NextLine();

            tabControlPointFileInfoControl.FinishControlDesign();
            
            // The grid is placed on the page only after its design is finished.
            tabControlPointFileInfo.Controls.Add(tabControlPointFileInfoControl);

        }


        private void LoadSelectedTab()
        {
            // The control has a single page, so only index 0 triggers any action and any other
            // index does nothing.
            switch (tcControlPointFile.SelectedIndex)
            {
                case 0:
                    App.MainForm.ShowMobileControl("ControlPointFile");
                    break;
            }
        }

        private void tab_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // While the main form is loading a page, tab changes are ignored so the mobile control
            // is not switched partway through the load.
            if (App.MainForm.PageLoading) return ;

            LoadSelectedTab();
        }

        private void datagrid_CurrentRowChanged()
        {
            if (App.MainForm.PageLoading) return ;
            LoadSelectedTab();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tcControlPointFile = new System.Windows.Forms.TabControl();
            this.tabControlPointFileInfo = new System.Windows.Forms.TabPage();
            this.tcControlPointFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcControlPointFile
            // 
            this.tcControlPointFile.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.tcControlPointFile.Controls.Add(this.tabControlPointFileInfo);
            this.tcControlPointFile.Location = new System.Drawing.Point(4, 6);
            this.tcControlPointFile.Name = "tcControlPointFile";
            this.tcControlPointFile.SelectedIndex = 0;
            this.tcControlPointFile.Size = new System.Drawing.Size(717, 383);
            this.tcControlPointFile.TabIndex = 4;
            // 
            // tabControlPointFileInfo
            // 
            this.tabControlPointFileInfo.Location = new System.Drawing.Point(4, 22);
            this.tabControlPointFileInfo.Name = "tabControlPointFileInfo";
            this.tabControlPointFileInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabControlPointFileInfo.Size = new System.Drawing.Size(709, 357);
            this.tabControlPointFileInfo.TabIndex = 0;
            this.tabControlPointFileInfo.Text = "Control Point File Info";
            this.tabControlPointFileInfo.UseVisualStyleBackColor = true;
            // 
            // ControlPointFileControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tcControlPointFile);
            this.Name = "ControlPointFileControl";
            this.Size = new System.Drawing.Size(724, 395);
            this.tcControlPointFile.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
