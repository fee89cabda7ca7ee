/*
 * Lists the report files that may exist for one project and opens chosen ones in an external text
 * editor. At construction, each of thirteen extensions is checked for a file named folder\project
 * plus extension; the path, or an empty string, is appended to file_paths in a fixed order, and
 * the matching checkbox and link label are enabled or disabled. Clicking a link opens that one
 * report, while the Open button opens every checked report. Both routes go through OpenReport,
 * which turns a checkbox name into a file_paths index and starts the text editor named in the
 * application settings. The extension order in DoStuff must match the indices in OpenReport.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;

namespace APP.Desktop.Forms
{
	public class BrowseReports : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chkOBS;
		private System.Windows.Forms.CheckBox chkRED;
		private System.Windows.Forms.CheckBox chkSOE;
		private System.Windows.Forms.CheckBox chkCOR;
		private System.Windows.Forms.CheckBox chkGEO;
		private System.Windows.Forms.CheckBox chkXYZ;
		private System.Windows.Forms.CheckBox chk1D;
		private System.Windows.Forms.CheckBox chkLSA;
		private System.Windows.Forms.CheckBox chk2SD;
		private System.Windows.Forms.CheckBox chkGEN;
		private System.Windows.Forms.CheckBox chk2D;
		private System.Windows.Forms.CheckBox chkCTL;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.LinkLabel llblOBS;
		private System.Windows.Forms.LinkLabel llblRED;
		private System.Windows.Forms.LinkLabel llblSOE;
		private System.Windows.Forms.LinkLabel llblXYZ;
		private System.Windows.Forms.LinkLabel llblGEO;
		private System.Windows.Forms.LinkLabel llblCOR;
		private System.Windows.Forms.LinkLabel llbl2SD;
		private System.Windows.Forms.LinkLabel llblLSA;
		private System.Windows.Forms.LinkLabel llbl1D;
		private System.Windows.Forms.LinkLabel llbl2D;
		private System.Windows.Forms.LinkLabel llblGEN;
		private System.Windows.Forms.LinkLabel llblCTL;
		private System.Windows.Forms.LinkLabel llblSUM;
		private System.Windows.Forms.CheckBox chkSUM;

		/// <summary>
		/// Holds one entry per extension, in the order DoStuff queries them, so position N is the
		/// report that OpenReport index N refers to.
		/// </summary>
		private ArrayList file_paths;

		#region Windows Form Designer generated code
		/**********************************************/
		protected override void Dispose( bool disposing )
		/**********************************************/
		{
			// Disposes the designer's component container only on an explicit dispose, not from
			// the finalizer path.
			if(  disposing && components != null ) components.Dispose();
			base.Dispose( disposing );
		}
		/****************************************/
		private void InitializeComponent()
		/****************************************/
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowseReports));
			this.btnClose = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.chkOBS = new System.Windows.Forms.CheckBox();
			this.chkRED = new System.Windows.Forms.CheckBox();
			this.chkSOE = new System.Windows.Forms.CheckBox();
			this.chkCOR = new System.Windows.Forms.CheckBox();
			this.chkGEO = new System.Windows.Forms.CheckBox();
			this.chkXYZ = new System.Windows.Forms.CheckBox();
			this.chk1D = new System.Windows.Forms.CheckBox();
			this.chkLSA = new System.Windows.Forms.CheckBox();
			this.chk2SD = new System.Windows.Forms.CheckBox();
			this.chkGEN = new System.Windows.Forms.CheckBox();
			this.chk2D = new System.Windows.Forms.CheckBox();
			this.chkCTL = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.llblSUM = new System.Windows.Forms.LinkLabel();
			this.chkSUM = new System.Windows.Forms.CheckBox();
			this.llblRED = new System.Windows.Forms.LinkLabel();
			this.llblSOE = new System.Windows.Forms.LinkLabel();
			this.llblXYZ = new System.Windows.Forms.LinkLabel();
			this.llblGEO = new System.Windows.Forms.LinkLabel();
			this.llblCOR = new System.Windows.Forms.LinkLabel();
			this.llbl2SD = new System.Windows.Forms.LinkLabel();
			this.llblLSA = new System.Windows.Forms.LinkLabel();
			this.llbl1D = new System.Windows.Forms.LinkLabel();
			this.llbl2D = new System.Windows.Forms.LinkLabel();
			this.llblGEN = new System.Windows.Forms.LinkLabel();
			this.llblCTL = new System.Windows.Forms.LinkLabel();
			this.llblOBS = new System.Windows.Forms.LinkLabel();
			this.btnOpen = new System.Windows.Forms.Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(192, 354);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 27;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(69, 323);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(142, 13);
			this.label1.TabIndex = 33;
			this.label1.Text = "Click a label to open a report";
			// 
			// chkOBS
			// 
			this.chkOBS.AutoSize = true;
			this.chkOBS.Location = new System.Drawing.Point(8, 7);
			this.chkOBS.Name = "chkOBS";
			this.chkOBS.Size = new System.Drawing.Size(15, 14);
			this.chkOBS.TabIndex = 0;
			this.chkOBS.TabStop = false;
			this.chkOBS.UseVisualStyleBackColor = true;
			// 
			// chkRED
			// 
			this.chkRED.AutoSize = true;
			this.chkRED.Location = new System.Drawing.Point(8, 284);
			this.chkRED.Name = "chkRED";
			this.chkRED.Size = new System.Drawing.Size(15, 14);
			this.chkRED.TabIndex = 24;
			this.chkRED.TabStop = false;
			this.chkRED.UseVisualStyleBackColor = true;
			// 
			// chkSOE
			// 
			this.chkSOE.AutoSize = true;
			this.chkSOE.Location = new System.Drawing.Point(8, 238);
			this.chkSOE.Name = "chkSOE";
			this.chkSOE.Size = new System.Drawing.Size(15, 14);
			this.chkSOE.TabIndex = 20;
			this.chkSOE.TabStop = false;
			this.chkSOE.UseVisualStyleBackColor = true;
			// 
			// chkCOR
			// 
			this.chkCOR.AutoSize = true;
			this.chkCOR.Location = new System.Drawing.Point(8, 169);
			this.chkCOR.Name = "chkCOR";
			this.chkCOR.Size = new System.Drawing.Size(15, 14);
			this.chkCOR.TabIndex = 14;
			this.chkCOR.TabStop = false;
			this.chkCOR.UseVisualStyleBackColor = true;
			// 
			// chkGEO
			// 
			this.chkGEO.AutoSize = true;
			this.chkGEO.Location = new System.Drawing.Point(8, 192);
			this.chkGEO.Name = "chkGEO";
			this.chkGEO.Size = new System.Drawing.Size(15, 14);
			this.chkGEO.TabIndex = 16;
			this.chkGEO.TabStop = false;
			this.chkGEO.UseVisualStyleBackColor = true;
			// 
			// chkXYZ
			// 
			this.chkXYZ.AutoSize = true;
			this.chkXYZ.Location = new System.Drawing.Point(8, 215);
			this.chkXYZ.Name = "chkXYZ";
			this.chkXYZ.Size = new System.Drawing.Size(15, 14);
			this.chkXYZ.TabIndex = 18;
			this.chkXYZ.TabStop = false;
			this.chkXYZ.UseVisualStyleBackColor = true;
			// 
			// chk1D
			// 
			this.chk1D.AutoSize = true;
			this.chk1D.Location = new System.Drawing.Point(8, 76);
			this.chk1D.Name = "chk1D";
			this.chk1D.Size = new System.Drawing.Size(15, 14);
			this.chk1D.TabIndex = 6;
			this.chk1D.TabStop = false;
			this.chk1D.UseVisualStyleBackColor = true;
			// 
			// chkLSA
			// 
			this.chkLSA.AutoSize = true;
			this.chkLSA.Location = new System.Drawing.Point(8, 123);
			this.chkLSA.Name = "chkLSA";
			this.chkLSA.Size = new System.Drawing.Size(15, 14);
			this.chkLSA.TabIndex = 10;
			this.chkLSA.TabStop = false;
			this.chkLSA.UseVisualStyleBackColor = true;
			// 
			// chk2SD
			// 
			this.chk2SD.AutoSize = true;
			this.chk2SD.Location = new System.Drawing.Point(8, 146);
			this.chk2SD.Name = "chk2SD";
			this.chk2SD.Size = new System.Drawing.Size(15, 14);
			this.chk2SD.TabIndex = 12;
			this.chk2SD.TabStop = false;
			this.chk2SD.UseVisualStyleBackColor = true;
			// 
			// chkGEN
			// 
			this.chkGEN.AutoSize = true;
			this.chkGEN.Location = new System.Drawing.Point(8, 53);
			this.chkGEN.Name = "chkGEN";
			this.chkGEN.Size = new System.Drawing.Size(15, 14);
			this.chkGEN.TabIndex = 4;
			this.chkGEN.TabStop = false;
			this.chkGEN.UseVisualStyleBackColor = true;
			// 
			// chk2D
			// 
			this.chk2D.AutoSize = true;
			this.chk2D.Location = new System.Drawing.Point(8, 99);
			this.chk2D.Name = "chk2D";
			this.chk2D.Size = new System.Drawing.Size(15, 14);
			this.chk2D.TabIndex = 8;
			this.chk2D.TabStop = false;
			this.chk2D.UseVisualStyleBackColor = true;
			// 
			// chkCTL
			// 
			this.chkCTL.AutoSize = true;
			this.chkCTL.Location = new System.Drawing.Point(8, 30);
			this.chkCTL.Name = "chkCTL";
			this.chkCTL.Size = new System.Drawing.Size(15, 14);
			this.chkCTL.TabIndex = 2;
			this.chkCTL.TabStop = false;
			this.chkCTL.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.llblSUM);
			this.panel1.Controls.Add(this.chkSUM);
			this.panel1.Controls.Add(this.llblRED);
			this.panel1.Controls.Add(this.llblSOE);
			this.panel1.Controls.Add(this.llblXYZ);
			this.panel1.Controls.Add(this.llblGEO);
			this.panel1.Controls.Add(this.llblCOR);
			this.panel1.Controls.Add(this.llbl2SD);
			this.panel1.Controls.Add(this.llblLSA);
			this.panel1.Controls.Add(this.llbl1D);
			this.panel1.Controls.Add(this.llbl2D);
			this.panel1.Controls.Add(this.llblGEN);
			this.panel1.Controls.Add(this.llblCTL);
			this.panel1.Controls.Add(this.llblOBS);
			this.panel1.Controls.Add(this.chkSOE);
			this.panel1.Controls.Add(this.chkRED);
			this.panel1.Controls.Add(this.chkCOR);
			this.panel1.Controls.Add(this.chkGEO);
			this.panel1.Controls.Add(this.chkXYZ);
			this.panel1.Controls.Add(this.chk1D);
			this.panel1.Controls.Add(this.chkLSA);
			this.panel1.Controls.Add(this.chk2SD);
			this.panel1.Controls.Add(this.chkGEN);
			this.panel1.Controls.Add(this.chk2D);
			this.panel1.Controls.Add(this.chkCTL);
			this.panel1.Controls.Add(this.chkOBS);
			this.panel1.Location = new System.Drawing.Point(10, 12);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(260, 308);
			this.panel1.TabIndex = 29;
			// 
			// llblSUM
			// 
			this.llblSUM.AutoSize = true;
			this.llblSUM.LinkColor = System.Drawing.Color.Black;
			this.llblSUM.Location = new System.Drawing.Point(25, 261);
			this.llblSUM.Name = "llblSUM";
			this.llblSUM.Size = new System.Drawing.Size(138, 13);
			this.llblSUM.TabIndex = 23;
			this.llblSUM.TabStop = true;
			this.llblSUM.Text = "Reduction Summary (.SUM)";
			this.llblSUM.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// chkSUM
			// 
			this.chkSUM.AutoSize = true;
			this.chkSUM.Location = new System.Drawing.Point(8, 261);
			this.chkSUM.Name = "chkSUM";
			this.chkSUM.Size = new System.Drawing.Size(15, 14);
			this.chkSUM.TabIndex = 22;
			this.chkSUM.TabStop = false;
			this.chkSUM.UseVisualStyleBackColor = true;
			// 
			// llblRED
			// 
			this.llblRED.AutoSize = true;
			this.llblRED.LinkColor = System.Drawing.Color.Black;
			this.llblRED.Location = new System.Drawing.Point(25, 284);
			this.llblRED.Name = "llblRED";
			this.llblRED.Size = new System.Drawing.Size(126, 13);
			this.llblRED.TabIndex = 25;
			this.llblRED.TabStop = true;
			this.llblRED.Text = "Reduction Report (.RED)";
			this.llblRED.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llblSOE
			// 
			this.llblSOE.AutoSize = true;
			this.llblSOE.LinkColor = System.Drawing.Color.Black;
			this.llblSOE.Location = new System.Drawing.Point(25, 238);
			this.llblSOE.Name = "llblSOE";
			this.llblSOE.Size = new System.Drawing.Size(201, 13);
			this.llblSOE.TabIndex = 21;
			this.llblSOE.TabStop = true;
			this.llblSOE.Text = "Alignment Reference && Elevations (.SOE)";
			this.llblSOE.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llblXYZ
			// 
			this.llblXYZ.AutoSize = true;
			this.llblXYZ.LinkColor = System.Drawing.Color.Black;
			this.llblXYZ.Location = new System.Drawing.Point(25, 215);
			this.llblXYZ.Name = "llblXYZ";
			this.llblXYZ.Size = new System.Drawing.Size(173, 13);
			this.llblXYZ.TabIndex = 19;
			this.llblXYZ.TabStop = true;
			this.llblXYZ.Text = "Calculated XYZ Coordinates (.XYZ)";
			this.llblXYZ.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llblGEO
			// 
			this.llblGEO.AutoSize = true;
			this.llblGEO.LinkColor = System.Drawing.Color.Black;
			this.llblGEO.Location = new System.Drawing.Point(25, 192);
			this.llblGEO.Name = "llblGEO";
			this.llblGEO.Size = new System.Drawing.Size(176, 13);
			this.llblGEO.TabIndex = 17;
			this.llblGEO.TabStop = true;
			this.llblGEO.Text = "Adjusted Latitude/Longitude (.GEO)";
			this.llblGEO.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llblCOR
			// 
			this.llblCOR.AutoSize = true;
			this.llblCOR.LinkColor = System.Drawing.Color.Black;
			this.llblCOR.Location = new System.Drawing.Point(25, 169);
			this.llblCOR.Name = "llblCOR";
			this.llblCOR.Size = new System.Drawing.Size(159, 13);
			this.llblCOR.TabIndex = 15;
			this.llblCOR.TabStop = true;
			this.llblCOR.Text = "Adjusted XY Coordinates (.COR)";
			this.llblCOR.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llbl2SD
			// 
			this.llbl2SD.AutoSize = true;
			this.llbl2SD.LinkColor = System.Drawing.Color.Black;
			this.llbl2SD.Location = new System.Drawing.Point(25, 146);
			this.llbl2SD.Name = "llbl2SD";
			this.llbl2SD.Size = new System.Drawing.Size(186, 13);
			this.llbl2SD.TabIndex = 13;
			this.llbl2SD.TabStop = true;
			this.llbl2SD.Text = "Horizontal Standard Deviations (.2SD)";
			this.llbl2SD.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llblLSA
			// 
			this.llblLSA.AutoSize = true;
			this.llblLSA.LinkColor = System.Drawing.Color.Black;
			this.llblLSA.Location = new System.Drawing.Point(25, 123);
			this.llblLSA.Name = "llblLSA";
			this.llblLSA.Size = new System.Drawing.Size(214, 13);
			this.llblLSA.TabIndex = 11;
			this.llblLSA.TabStop = true;
			this.llblLSA.Text = "Redundant Horizontal Measurements (.LSA)";
			this.llblLSA.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llbl1D
			// 
			this.llbl1D.AutoSize = true;
			this.llbl1D.LinkColor = System.Drawing.Color.Black;
			this.llbl1D.Location = new System.Drawing.Point(25, 76);
			this.llbl1D.Name = "llbl1D";
			this.llbl1D.Size = new System.Drawing.Size(128, 13);
			this.llbl1D.TabIndex = 7;
			this.llbl1D.TabStop = true;
			this.llbl1D.Text = "Vertical Adjustments (.1D)";
			this.llbl1D.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llbl2D
			// 
			this.llbl2D.AutoSize = true;
			this.llbl2D.LinkColor = System.Drawing.Color.Black;
			this.llbl2D.Location = new System.Drawing.Point(25, 99);
			this.llbl2D.Name = "llbl2D";
			this.llbl2D.Size = new System.Drawing.Size(140, 13);
			this.llbl2D.TabIndex = 9;
			this.llbl2D.TabStop = true;
			this.llbl2D.Text = "Horizontal Adjustments (.2D)";
			this.llbl2D.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llblGEN
			// 
			this.llblGEN.AutoSize = true;
			this.llblGEN.LinkColor = System.Drawing.Color.Black;
			this.llblGEN.Location = new System.Drawing.Point(25, 53);
			this.llblGEN.Name = "llblGEN";
			this.llblGEN.Size = new System.Drawing.Size(133, 13);
			this.llblGEN.TabIndex = 5;
			this.llblGEN.TabStop = true;
			this.llblGEN.Text = "Preliminary Analysis (.GEN)";
			this.llblGEN.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llblCTL
			// 
			this.llblCTL.AutoSize = true;
			this.llblCTL.LinkColor = System.Drawing.Color.Black;
			this.llblCTL.Location = new System.Drawing.Point(25, 30);
			this.llblCTL.Name = "llblCTL";
			this.llblCTL.Size = new System.Drawing.Size(104, 13);
			this.llblCTL.TabIndex = 3;
			this.llblCTL.TabStop = true;
			this.llblCTL.Text = "Control Points (.CTL)";
			this.llblCTL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// llblOBS
			// 
			this.llblOBS.AutoSize = true;
			this.llblOBS.LinkColor = System.Drawing.Color.Black;
			this.llblOBS.Location = new System.Drawing.Point(25, 7);
			this.llblOBS.Name = "llblOBS";
			this.llblOBS.Size = new System.Drawing.Size(135, 13);
			this.llblOBS.TabIndex = 1;
			this.llblOBS.TabStop = true;
			this.llblOBS.Text = "Raw Measurements (.OBS)";
			this.llblOBS.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// btnOpen
			// 
			this.btnOpen.Location = new System.Drawing.Point(13, 353);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(75, 23);
			this.btnOpen.TabIndex = 26;
			this.btnOpen.Text = "Open";
			this.btnOpen.UseVisualStyleBackColor = true;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// BrowseReports
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(281, 387);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(287, 415);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(287, 415);
			this.Name = "BrowseReports";
			this.Text = "Browse Segment File Reports";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Folder searched for report files; the constructor sets it, and it is joined to
		/// project_name with a backslash.
		/// </summary>
		private string folder_path = "";
		private string project_name = "";

		/***************************************************/
		public BrowseReports(string path, string name)
		/***************************************************/
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The list must exist before DoStuff runs, because every GetFileList call appends to
			// it.
			file_paths = new ArrayList();
			folder_path = path;
			project_name = name;
			// Runs after InitializeComponent so the checkboxes and labels it enables or disables
			// already exist.
			DoStuff();
		}

		/***************************************************/
		private void DoStuff()
		/***************************************************/
		{
			//Order: OBS, CTL, GEN, 1D, 2D, LSA, 2SD, COR, GEO, XYZ, SOE, SUM, RED
			SetCheckBox(GetFileList(".OBS"), this.chkOBS, this.llblOBS);
			// Each call appends exactly one entry, so this second call fills index 1, which
			// OpenReport uses for chkCTL; reordering these lines shifts every index.
			SetCheckBox(GetFileList(".CTL"), this.chkCTL, this.llblCTL);
			SetCheckBox(GetFileList(".GEN"), this.chkGEN, this.llblGEN);
			SetCheckBox(GetFileList(".1D"), this.chk1D, this.llbl1D);
			SetCheckBox(GetFileList(".2D"), this.chk2D, this.llbl2D);
			SetCheckBox(GetFileList(".LSA"), this.chkLSA, this.llblLSA);
			SetCheckBox(GetFileList(".2SD"), this.chk2SD, this.llbl2SD);
			SetCheckBox(GetFileList(".COR"), this.chkCOR, this.llblCOR);
			SetCheckBox(GetFileList(".GEO"), this.chkGEO, this.llblGEO);
			SetCheckBox(GetFileList(".XYZ"), this.chkXYZ, this.llblXYZ);
			SetCheckBox(GetFileList(".SOE"), this.chkSOE, this.llblSOE);
			SetCheckBox(GetFileList(".SUM"), this.chkSUM, this.llblSUM);
			SetCheckBox(GetFileList(".RED"), this.chkRED, this.llblRED);
		}

		/************************************************************/
		private void SetCheckBox(bool enabled, CheckBox chk, LinkLabel lbl)
		/************************************************************/
		{
			// A missing report leaves its checkbox unchecked and disabled and its label disabled,
			// so neither the Open button nor a link click can reach its empty path.
			if(!enabled)
			{
				chk.Checked = false;
				chk.Enabled = false;
				lbl.Enabled = false;
			}
			if(enabled)
			{
				// A present report gets an enabled, unchecked box; its label keeps the enabled
				// state set by the designer.
				chk.Enabled = true;
				chk.Checked = false;
			}
		}

		/*************************************************/
		private bool GetFileList(string file_extension)
		/*************************************************/
		{
			// For example, folder "C:\jobs", project "site" and ".OBS" give "C:\jobs\site.OBS".
			string file_path = folder_path + "\\" + project_name + file_extension;
			if(System.IO.File.Exists(file_path))
			{
				file_paths.Add(file_path);
				return true;
			}
			else file_paths.Add("");
			return false;
		}

		/********************************************************/
		private void btnClose_Click(object sender, System.EventArgs e)
		/********************************************************/
		{
			this.Close();
		}

		/**********************************************************************/
		private void OpenReport(CheckBox checkbox)
		/**********************************************************************/
		{
			//Order: OBS, CTL, GEN, 1D, 2D, LSA, 2SD, COR, GEO, XYZ, SOE, SUM, RED
			string name = checkbox.Name;
			// 777 marks a name that matches no case, and no process is started for it.
			int selection = 777;
			switch(name)
			{
				case "chkOBS":
					selection = 0;
					break;
				case "chkCTL":
					selection = 1;
					break;
				case "chkGEN":
					selection = 2;
					break;
				case "chk1D":
					selection = 3;
					break;
				case "chk2D":
					selection = 4;
					break;
				case "chkLSA":
					selection = 5;
					break;
				case "chk2SD":
					selection = 6;
					break;
				case "chkCOR":
					selection = 7;
					break;
				case "chkGEO":
					selection = 8;
					break;
				case "chkXYZ":
					selection = 9;
					break;
				case "chkSOE":
					selection = 10;
					break;
				case "chkSUM":
					selection = 11;
					break;
				case "chkRED":
					selection = 12;
					break;
			}
	
			if(selection != 777)
			{
				ProcessStartInfo p_startInfo = new ProcessStartInfo();
				// The editor executable comes from the TextEditor node of the settings XML; a
				// missing node would make SelectSingleNode return null here.
				p_startInfo.FileName = Program.App.Settings_XML.SelectSingleNode("/EFBMetaData/EFBPForm/DefaultSettings/TextEditor").InnerText;
				// Quotes the path so spaces in folder or project names reach the editor as one
				// argument, and swaps backslashes for the platform's separator.
				p_startInfo.Arguments = "\"" + this.file_paths[selection].ToString().Replace('\\', System.IO.Path.DirectorySeparatorChar) + "\"";
				// Starts a separate editor process for each report, without waiting for it.
				Process.Start(p_startInfo);
			}
		}

		/**********************************************************************/
		private void btnOpen_Click(object sender, System.EventArgs e)
		/**********************************************************************/
		{
			ArrayList checkboxes = new ArrayList();
			checkboxes.Add(chkOBS);
			checkboxes.Add(chkCTL);
			checkboxes.Add(chkGEN);
			checkboxes.Add(chk1D);
			checkboxes.Add(chk2D);
			checkboxes.Add(chkLSA);
			checkboxes.Add(chk2SD);
			checkboxes.Add(chkCOR);
			checkboxes.Add(chkGEO);
			checkboxes.Add(chkXYZ);
			checkboxes.Add(chkSOE);
			checkboxes.Add(chkSUM);
			checkboxes.Add(chkRED);
			// Walks the boxes in index order, so several checked reports are launched in that
			// order, one process each.
			foreach(CheckBox cb in checkboxes)
			{
				if(cb.Checked == true)
				{
					OpenReport(cb);
				}
			}
		}

		/********************************************************************************/
		private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		/********************************************************************************/
		{
			// All thirteen link labels share this handler, so the sender's Name picks the checkbox
			// whose index OpenReport needs.
			LinkLabel linkLabel = sender as LinkLabel;
			switch(linkLabel.Name)
			{
				case "llblOBS":
					// The checkbox is passed only for its name; a link opens its report whether or
					// not the box is checked.
					OpenReport(chkOBS);
					break;
				case "llblCTL":
					OpenReport(chkCTL);
					break;
				case "llblGEN":
					OpenReport(chkGEN);
					break;
				case "llbl1D":
					OpenReport(chk1D);
					break;
				case "llbl2D":
					OpenReport(chk2D);
					break;
				case "llblLSA":
					OpenReport(chkLSA);
					break;
				case "llbl2SD":
					OpenReport(chk2SD);
					break;
				case "llblCOR":
					OpenReport(chkCOR);
					break;
				case "llblGEO":
					OpenReport(chkGEO);
					break;
				case "llblXYZ":
					OpenReport(chkXYZ);
					break;
				case "llblSOE":
					OpenReport(chkSOE);
					break;
				case "llblSUM":
					OpenReport(chkSUM);
					break;
				case "llblRED":
					OpenReport(chkRED);
					break;
			}
		}

	}
}
