namespace APP.Desktop.Forms
{
    partial class ManuscriptAssembly
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManuscriptAssembly));
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkSUM = new System.Windows.Forms.CheckBox();
            this.chkSOE = new System.Windows.Forms.CheckBox();
            this.chkRED = new System.Windows.Forms.CheckBox();
            this.chkCOR = new System.Windows.Forms.CheckBox();
            this.chkGEO = new System.Windows.Forms.CheckBox();
            this.chkXYZ = new System.Windows.Forms.CheckBox();
            this.chk1D = new System.Windows.Forms.CheckBox();
            this.chkLSA = new System.Windows.Forms.CheckBox();
            this.chk2SD = new System.Windows.Forms.CheckBox();
            this.chkGEN = new System.Windows.Forms.CheckBox();
            this.chk2D = new System.Windows.Forms.CheckBox();
            this.chkCTL = new System.Windows.Forms.CheckBox();
            this.chkOBS = new System.Windows.Forms.CheckBox();
            this.lblFilePath = new System.Windows.Forms.Label();
            this.btnTitlePage = new System.Windows.Forms.Button();
            this.btnAssemble = new System.Windows.Forms.Button();
            this.btnView = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.chkSUM);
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
            this.panel1.Location = new System.Drawing.Point(19, 39);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(257, 309);
            this.panel1.TabIndex = 31;
            // 
            // chkSUM
            // 
            this.chkSUM.AutoSize = true;
            this.chkSUM.Location = new System.Drawing.Point(8, 260);
            this.chkSUM.Name = "chkSUM";
            this.chkSUM.Size = new System.Drawing.Size(157, 17);
            this.chkSUM.TabIndex = 11;
            this.chkSUM.TabStop = false;
            this.chkSUM.Text = "Reduction Summary (.SUM)";
            this.chkSUM.UseVisualStyleBackColor = true;
            // 
            // chkSOE
            // 
            this.chkSOE.AutoSize = true;
            this.chkSOE.Location = new System.Drawing.Point(8, 237);
            this.chkSOE.Name = "chkSOE";
            this.chkSOE.Size = new System.Drawing.Size(220, 17);
            this.chkSOE.TabIndex = 10;
            this.chkSOE.TabStop = false;
            this.chkSOE.Text = "Alignment Reference && Elevations (.SOE)";
            this.chkSOE.UseVisualStyleBackColor = true;
            // 
            // chkRED
            // 
            this.chkRED.AutoSize = true;
            this.chkRED.Location = new System.Drawing.Point(8, 283);
            this.chkRED.Name = "chkRED";
            this.chkRED.Size = new System.Drawing.Size(145, 17);
            this.chkRED.TabIndex = 12;
            this.chkRED.TabStop = false;
            this.chkRED.Text = "Reduction Report (.RED)";
            this.chkRED.UseVisualStyleBackColor = true;
            // 
            // chkCOR
            // 
            this.chkCOR.AutoSize = true;
            this.chkCOR.Location = new System.Drawing.Point(8, 168);
            this.chkCOR.Name = "chkCOR";
            this.chkCOR.Size = new System.Drawing.Size(178, 17);
            this.chkCOR.TabIndex = 7;
            this.chkCOR.TabStop = false;
            this.chkCOR.Text = "Adjusted XY Coordinates (.COR)";
            this.chkCOR.UseVisualStyleBackColor = true;
            // 
            // chkGEO
            // 
            this.chkGEO.AutoSize = true;
            this.chkGEO.Location = new System.Drawing.Point(8, 191);
            this.chkGEO.Name = "chkGEO";
            this.chkGEO.Size = new System.Drawing.Size(195, 17);
            this.chkGEO.TabIndex = 8;
            this.chkGEO.TabStop = false;
            this.chkGEO.Text = "Adjusted Latitude/Longitude (.GEO)";
            this.chkGEO.UseVisualStyleBackColor = true;
            // 
            // chkXYZ
            // 
            this.chkXYZ.AutoSize = true;
            this.chkXYZ.Location = new System.Drawing.Point(8, 214);
            this.chkXYZ.Name = "chkXYZ";
            this.chkXYZ.Size = new System.Drawing.Size(192, 17);
            this.chkXYZ.TabIndex = 9;
            this.chkXYZ.TabStop = false;
            this.chkXYZ.Text = "Calculated XYZ Coordinates (.XYZ)";
            this.chkXYZ.UseVisualStyleBackColor = true;
            // 
            // chk1D
            // 
            this.chk1D.AutoSize = true;
            this.chk1D.Location = new System.Drawing.Point(8, 76);
            this.chk1D.Name = "chk1D";
            this.chk1D.Size = new System.Drawing.Size(147, 17);
            this.chk1D.TabIndex = 3;
            this.chk1D.TabStop = false;
            this.chk1D.Text = "Vertical Adjustments (.1D)";
            this.chk1D.UseVisualStyleBackColor = true;
            // 
            // chkLSA
            // 
            this.chkLSA.AutoSize = true;
            this.chkLSA.Location = new System.Drawing.Point(8, 122);
            this.chkLSA.Name = "chkLSA";
            this.chkLSA.Size = new System.Drawing.Size(233, 17);
            this.chkLSA.TabIndex = 5;
            this.chkLSA.TabStop = false;
            this.chkLSA.Text = "Redundant Horizontal Measurements (.LSA)";
            this.chkLSA.UseVisualStyleBackColor = true;
            // 
            // chk2SD
            // 
            this.chk2SD.AutoSize = true;
            this.chk2SD.Location = new System.Drawing.Point(8, 145);
            this.chk2SD.Name = "chk2SD";
            this.chk2SD.Size = new System.Drawing.Size(205, 17);
            this.chk2SD.TabIndex = 6;
            this.chk2SD.TabStop = false;
            this.chk2SD.Text = "Horizontal Standard Deviations (.2SD)";
            this.chk2SD.UseVisualStyleBackColor = true;
            // 
            // chkGEN
            // 
            this.chkGEN.AutoSize = true;
            this.chkGEN.Location = new System.Drawing.Point(8, 53);
            this.chkGEN.Name = "chkGEN";
            this.chkGEN.Size = new System.Drawing.Size(152, 17);
            this.chkGEN.TabIndex = 2;
            this.chkGEN.TabStop = false;
            this.chkGEN.Text = "Preliminary Analysis (.GEN)";
            this.chkGEN.UseVisualStyleBackColor = true;
            // 
            // chk2D
            // 
            this.chk2D.AutoSize = true;
            this.chk2D.Location = new System.Drawing.Point(8, 99);
            this.chk2D.Name = "chk2D";
            this.chk2D.Size = new System.Drawing.Size(159, 17);
            this.chk2D.TabIndex = 4;
            this.chk2D.TabStop = false;
            this.chk2D.Text = "Horizontal Adjustments (.2D)";
            this.chk2D.UseVisualStyleBackColor = true;
            // 
            // chkCTL
            // 
            this.chkCTL.AutoSize = true;
            this.chkCTL.Location = new System.Drawing.Point(8, 30);
            this.chkCTL.Name = "chkCTL";
            this.chkCTL.Size = new System.Drawing.Size(123, 17);
            this.chkCTL.TabIndex = 1;
            this.chkCTL.TabStop = false;
            this.chkCTL.Text = "Control Points (.CTL)";
            this.chkCTL.UseVisualStyleBackColor = true;
            // 
            // chkOBS
            // 
            this.chkOBS.AutoSize = true;
            this.chkOBS.Location = new System.Drawing.Point(8, 7);
            this.chkOBS.Name = "chkOBS";
            this.chkOBS.Size = new System.Drawing.Size(154, 17);
            this.chkOBS.TabIndex = 0;
            this.chkOBS.TabStop = false;
            this.chkOBS.Text = "Raw Measurements (.OBS)";
            this.chkOBS.UseVisualStyleBackColor = true;
            // 
            // lblFilePath
            // 
            this.lblFilePath.AutoSize = true;
            this.lblFilePath.Location = new System.Drawing.Point(25, 15);
            this.lblFilePath.Name = "lblFilePath";
            this.lblFilePath.Size = new System.Drawing.Size(44, 13);
            this.lblFilePath.TabIndex = 32;
            this.lblFilePath.Text = "Filepath";
            // 
            // btnTitlePage
            // 
            this.btnTitlePage.Location = new System.Drawing.Point(19, 363);
            this.btnTitlePage.Name = "btnTitlePage";
            this.btnTitlePage.Size = new System.Drawing.Size(75, 31);
            this.btnTitlePage.TabIndex = 14;
            this.btnTitlePage.Text = "Title Page";
            this.btnTitlePage.UseVisualStyleBackColor = true;
            this.btnTitlePage.Click += new System.EventHandler(this.btnTitlePage_Click);
            // 
            // btnAssemble
            // 
            this.btnAssemble.Location = new System.Drawing.Point(112, 363);
            this.btnAssemble.Name = "btnAssemble";
            this.btnAssemble.Size = new System.Drawing.Size(75, 31);
            this.btnAssemble.TabIndex = 15;
            this.btnAssemble.Text = "Assemble";
            this.btnAssemble.UseVisualStyleBackColor = true;
            this.btnAssemble.Click += new System.EventHandler(this.btnAssemble_Click);
            // 
            // btnView
            // 
            this.btnView.Location = new System.Drawing.Point(204, 363);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(75, 31);
            this.btnView.TabIndex = 16;
            this.btnView.Text = "View";
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(204, 412);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 30);
            this.btnClose.TabIndex = 17;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // ManuscriptAssembly
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(294, 458);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnView);
            this.Controls.Add(this.btnAssemble);
            this.Controls.Add(this.btnTitlePage);
            this.Controls.Add(this.lblFilePath);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(300, 484);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 484);
            this.Name = "ManuscriptAssembly";
            this.Text = "Segment Manuscript Assembly";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chkSOE;
        private System.Windows.Forms.CheckBox chkRED;
        private System.Windows.Forms.CheckBox chkCOR;
        private System.Windows.Forms.CheckBox chkGEO;
        private System.Windows.Forms.CheckBox chkXYZ;
        private System.Windows.Forms.CheckBox chk1D;
        private System.Windows.Forms.CheckBox chkLSA;
        private System.Windows.Forms.CheckBox chk2SD;
        private System.Windows.Forms.CheckBox chkGEN;
        private System.Windows.Forms.CheckBox chk2D;
        private System.Windows.Forms.CheckBox chkCTL;
        private System.Windows.Forms.CheckBox chkOBS;
        private System.Windows.Forms.Label lblFilePath;
        private System.Windows.Forms.Button btnTitlePage;
        private System.Windows.Forms.Button btnAssemble;
        private System.Windows.Forms.Button btnView;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.CheckBox chkSUM;
    }
}
