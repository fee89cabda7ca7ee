namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    partial class AxisTest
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

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.txtHorizontal = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtNumber = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtVertical = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtTelescopeFace = new System.Windows.Forms.TextBox();
            this.lblTest = new System.Windows.Forms.Label();
            this.lblCount = new System.Windows.Forms.Label();
            this.lblVR = new System.Windows.Forms.Label();
            this.lblCorH = new System.Windows.Forms.Label();
            this.lblHR = new System.Windows.Forms.Label();
            this.lblHD = new System.Windows.Forms.Label();
            this.lblVD = new System.Windows.Forms.Label();
            this.lblHDSD = new System.Windows.Forms.Label();
            this.lblHRSD = new System.Windows.Forms.Label();
            this.lblVDSD = new System.Windows.Forms.Label();
            this.lblVRSD = new System.Windows.Forms.Label();
            this.lblCorV = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(1, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.Text = "H:";
            // 
            // txtHorizontal
            // 
            this.txtHorizontal.Location = new System.Drawing.Point(16, 2);
            this.txtHorizontal.Name = "txtHorizontal";
            this.txtHorizontal.Size = new System.Drawing.Size(94, 21);
            this.txtHorizontal.TabIndex = 0;
            this.txtHorizontal.Tag = "H, H Direction = ?";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(125, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 16);
            this.label3.Text = "N:";
            // 
            // txtNumber
            // 
            this.txtNumber.Location = new System.Drawing.Point(142, 2);
            this.txtNumber.Name = "txtNumber";
            this.txtNumber.ReadOnly = true;
            this.txtNumber.Size = new System.Drawing.Size(60, 21);
            this.txtNumber.TabIndex = 1;
            this.txtNumber.Tag = "N, Observation Number";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(1, 27);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(20, 16);
            this.label4.Text = "V:";
            // 
            // txtVertical
            // 
            this.txtVertical.Location = new System.Drawing.Point(16, 25);
            this.txtVertical.Name = "txtVertical";
            this.txtVertical.Size = new System.Drawing.Size(94, 21);
            this.txtVertical.TabIndex = 2;
            this.txtVertical.Tag = "V, V Direction = ?";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(126, 27);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 16);
            this.label5.Text = "I:";
            // 
            // txtTelescopeFace
            // 
            this.txtTelescopeFace.Location = new System.Drawing.Point(142, 25);
            this.txtTelescopeFace.Name = "txtTelescopeFace";
            this.txtTelescopeFace.ReadOnly = true;
            this.txtTelescopeFace.Size = new System.Drawing.Size(60, 21);
            this.txtTelescopeFace.TabIndex = 3;
            this.txtTelescopeFace.Tag = "I, Telescope Face";
            // 
            // lblTest
            // 
            this.lblTest.Location = new System.Drawing.Point(14, 57);
            this.lblTest.Name = "lblTest";
            this.lblTest.Size = new System.Drawing.Size(100, 19);
            // 
            // lblCount
            // 
            this.lblCount.Location = new System.Drawing.Point(141, 56);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(69, 20);
            // 
            // lblVR
            // 
            this.lblVR.Location = new System.Drawing.Point(14, 123);
            this.lblVR.Name = "lblVR";
            this.lblVR.Size = new System.Drawing.Size(118, 20);
            // 
            // lblCorH
            // 
            this.lblCorH.Location = new System.Drawing.Point(14, 137);
            this.lblCorH.Name = "lblCorH";
            this.lblCorH.Size = new System.Drawing.Size(118, 20);
            // 
            // lblHR
            // 
            this.lblHR.Location = new System.Drawing.Point(14, 94);
            this.lblHR.Name = "lblHR";
            this.lblHR.Size = new System.Drawing.Size(118, 20);
            // 
            // lblHD
            // 
            this.lblHD.Location = new System.Drawing.Point(14, 79);
            this.lblHD.Name = "lblHD";
            this.lblHD.Size = new System.Drawing.Size(118, 20);
            // 
            // lblVD
            // 
            this.lblVD.Location = new System.Drawing.Point(14, 108);
            this.lblVD.Name = "lblVD";
            this.lblVD.Size = new System.Drawing.Size(118, 20);
            // 
            // lblHDSD
            // 
            this.lblHDSD.Location = new System.Drawing.Point(141, 79);
            this.lblHDSD.Name = "lblHDSD";
            this.lblHDSD.Size = new System.Drawing.Size(90, 20);
            // 
            // lblHRSD
            // 
            this.lblHRSD.Location = new System.Drawing.Point(141, 94);
            this.lblHRSD.Name = "lblHRSD";
            this.lblHRSD.Size = new System.Drawing.Size(90, 20);
            // 
            // lblVDSD
            // 
            this.lblVDSD.Location = new System.Drawing.Point(141, 108);
            this.lblVDSD.Name = "lblVDSD";
            this.lblVDSD.Size = new System.Drawing.Size(90, 20);
            // 
            // lblVRSD
            // 
            this.lblVRSD.Location = new System.Drawing.Point(141, 123);
            this.lblVRSD.Name = "lblVRSD";
            this.lblVRSD.Size = new System.Drawing.Size(90, 20);
            // 
            // lblCorV
            // 
            this.lblCorV.Location = new System.Drawing.Point(141, 137);
            this.lblCorV.Name = "lblCorV";
            this.lblCorV.Size = new System.Drawing.Size(90, 20);
            // 
            // AxisTest
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lblCorV);
            this.Controls.Add(this.lblVRSD);
            this.Controls.Add(this.lblVDSD);
            this.Controls.Add(this.lblHRSD);
            this.Controls.Add(this.lblHDSD);
            this.Controls.Add(this.lblCorH);
            this.Controls.Add(this.lblVR);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.txtTelescopeFace);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtVertical);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtNumber);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtHorizontal);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblVD);
            this.Controls.Add(this.lblHR);
            this.Controls.Add(this.lblHD);
            this.Controls.Add(this.lblTest);
            this.Name = "AxisTest";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label2;
        protected System.Windows.Forms.TextBox txtHorizontal;
        private System.Windows.Forms.Label label3;
        protected System.Windows.Forms.TextBox txtNumber;
        private System.Windows.Forms.Label label4;
        protected System.Windows.Forms.TextBox txtVertical;
        private System.Windows.Forms.Label label5;
        protected System.Windows.Forms.TextBox txtTelescopeFace;
        private System.Windows.Forms.Label lblTest;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.Label lblVR;
        private System.Windows.Forms.Label lblCorH;
        private System.Windows.Forms.Label lblHR;
        private System.Windows.Forms.Label lblHD;
        private System.Windows.Forms.Label lblVD;
        private System.Windows.Forms.Label lblHDSD;
        private System.Windows.Forms.Label lblHRSD;
        private System.Windows.Forms.Label lblVDSD;
        private System.Windows.Forms.Label lblVRSD;
        private System.Windows.Forms.Label lblCorV;
    }
}
