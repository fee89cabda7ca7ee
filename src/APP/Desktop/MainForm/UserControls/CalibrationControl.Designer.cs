namespace APP.Desktop.MainForm.UserControls
{
    internal partial class CalibrationControl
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
            this.tcCalibration = new System.Windows.Forms.TabControl();
            this.tabCalibrationInfo = new System.Windows.Forms.TabPage();
            this.tabAxisTests = new System.Windows.Forms.TabPage();
            this.dgAxisTests = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TimeStamp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TelescopeOrient = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HorizDeg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HorizMin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HorizSec = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VertDeg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VertMin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VertSec = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tabLevelTests = new System.Windows.Forms.TabPage();
            this.dgLevelTests = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Setup1RodA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Setup1RodB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Setup2RodA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Setup2RodB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tabRemarks = new System.Windows.Forms.TabPage();
            this.tcCalibration.SuspendLayout();
            this.tabAxisTests.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgAxisTests)).BeginInit();
            this.tabLevelTests.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgLevelTests)).BeginInit();
            this.SuspendLayout();
            // 
            // tcCalibration
            // 
            this.tcCalibration.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.tcCalibration.Controls.Add(this.tabCalibrationInfo);
            this.tcCalibration.Controls.Add(this.tabAxisTests);
            this.tcCalibration.Controls.Add(this.tabLevelTests);
            this.tcCalibration.Controls.Add(this.tabRemarks);
            this.tcCalibration.Location = new System.Drawing.Point(5, 9);
            this.tcCalibration.Name = "tcCalibration";
            this.tcCalibration.SelectedIndex = 0;
            this.tcCalibration.Size = new System.Drawing.Size(798, 385);
            this.tcCalibration.TabIndex = 1;
            // 
            // tabCalibrationInfo
            // 
            this.tabCalibrationInfo.Location = new System.Drawing.Point(4, 22);
            this.tabCalibrationInfo.Name = "tabCalibrationInfo";
            this.tabCalibrationInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabCalibrationInfo.Size = new System.Drawing.Size(790, 359);
            this.tabCalibrationInfo.TabIndex = 0;
            this.tabCalibrationInfo.Text = "Calibration Info";
            this.tabCalibrationInfo.UseVisualStyleBackColor = true;
            // 
            // tabAxisTests
            // 
            this.tabAxisTests.Controls.Add(this.dgAxisTests);
            this.tabAxisTests.Location = new System.Drawing.Point(4, 22);
            this.tabAxisTests.Name = "tabAxisTests";
            this.tabAxisTests.Padding = new System.Windows.Forms.Padding(3);
            this.tabAxisTests.Size = new System.Drawing.Size(790, 359);
            this.tabAxisTests.TabIndex = 2;
            this.tabAxisTests.Text = "Axis Tests";
            this.tabAxisTests.UseVisualStyleBackColor = true;
            // 
            // dgAxisTests
            // 
            this.dgAxisTests.AllowUserToAddRows = false;
            this.dgAxisTests.AllowUserToDeleteRows = false;
            this.dgAxisTests.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.dgAxisTests.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgAxisTests.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.TimeStamp,
            this.TelescopeOrient,
            this.HorizDeg,
            this.HorizMin,
            this.HorizSec,
            this.VertDeg,
            this.VertMin,
            this.VertSec,
            this.dataGridViewCheckBoxColumn1});
            this.dgAxisTests.Location = new System.Drawing.Point(6, 6);
            this.dgAxisTests.Name = "dgAxisTests";
            this.dgAxisTests.ReadOnly = true;
            this.dgAxisTests.Size = new System.Drawing.Size(778, 353);
            this.dgAxisTests.TabIndex = 1;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "ID";
            this.dataGridViewTextBoxColumn1.HeaderText = "ID";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 75;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Calibration_ID";
            this.dataGridViewTextBoxColumn2.HeaderText = "Calibration_ID";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Visible = false;
            // 
            // TimeStamp
            // 
            this.TimeStamp.DataPropertyName = "TimeStamp";
            this.TimeStamp.HeaderText = "Time Stamp";
            this.TimeStamp.Name = "TimeStamp";
            this.TimeStamp.ReadOnly = true;
            // 
            // TelescopeOrient
            // 
            this.TelescopeOrient.DataPropertyName = "TelescopeOrient";
            this.TelescopeOrient.HeaderText = "Telescope Orient";
            this.TelescopeOrient.Name = "TelescopeOrient";
            this.TelescopeOrient.ReadOnly = true;
            // 
            // HorizDeg
            // 
            this.HorizDeg.DataPropertyName = "HorizDeg";
            this.HorizDeg.HeaderText = "Horiz Deg";
            this.HorizDeg.Name = "HorizDeg";
            this.HorizDeg.ReadOnly = true;
            // 
            // HorizMin
            // 
            this.HorizMin.DataPropertyName = "HorizMin";
            this.HorizMin.HeaderText = "Horiz Min";
            this.HorizMin.Name = "HorizMin";
            this.HorizMin.ReadOnly = true;
            // 
            // HorizSec
            // 
            this.HorizSec.DataPropertyName = "HorizSec";
            this.HorizSec.HeaderText = "Horiz Sec";
            this.HorizSec.Name = "HorizSec";
            this.HorizSec.ReadOnly = true;
            // 
            // VertDeg
            // 
            this.VertDeg.DataPropertyName = "VertDeg";
            this.VertDeg.HeaderText = "Vert Deg";
            this.VertDeg.Name = "VertDeg";
            this.VertDeg.ReadOnly = true;
            // 
            // VertMin
            // 
            this.VertMin.DataPropertyName = "VertMin";
            this.VertMin.HeaderText = "Vert Min";
            this.VertMin.Name = "VertMin";
            this.VertMin.ReadOnly = true;
            this.VertMin.Visible = false;
            // 
            // VertSec
            // 
            this.VertSec.DataPropertyName = "VertSec";
            this.VertSec.HeaderText = "Vert Sec";
            this.VertSec.Name = "VertSec";
            this.VertSec.ReadOnly = true;
            this.VertSec.Visible = false;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.DataPropertyName = "Deleted";
            this.dataGridViewCheckBoxColumn1.HeaderText = "Deleted";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.ReadOnly = true;
            // 
            // tabLevelTests
            // 
            this.tabLevelTests.Controls.Add(this.dgLevelTests);
            this.tabLevelTests.Location = new System.Drawing.Point(4, 22);
            this.tabLevelTests.Name = "tabLevelTests";
            this.tabLevelTests.Padding = new System.Windows.Forms.Padding(3);
            this.tabLevelTests.Size = new System.Drawing.Size(790, 359);
            this.tabLevelTests.TabIndex = 3;
            this.tabLevelTests.Text = "Level Tests";
            this.tabLevelTests.UseVisualStyleBackColor = true;
            // 
            // dgLevelTests
            // 
            this.dgLevelTests.AllowUserToAddRows = false;
            this.dgLevelTests.AllowUserToDeleteRows = false;
            this.dgLevelTests.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.dgLevelTests.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgLevelTests.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5,
            this.Setup1RodA,
            this.Setup1RodB,
            this.Setup2RodA,
            this.Setup2RodB,
            this.dataGridViewCheckBoxColumn2});
            this.dgLevelTests.Location = new System.Drawing.Point(6, 6);
            this.dgLevelTests.Name = "dgLevelTests";
            this.dgLevelTests.ReadOnly = true;
            this.dgLevelTests.Size = new System.Drawing.Size(778, 353);
            this.dgLevelTests.TabIndex = 2;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "ID";
            this.dataGridViewTextBoxColumn3.HeaderText = "ID";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 75;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Calibration_ID";
            this.dataGridViewTextBoxColumn4.HeaderText = "Calibration_ID";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Visible = false;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.DataPropertyName = "TimeStamp";
            this.dataGridViewTextBoxColumn5.HeaderText = "Time Stamp";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            // 
            // Setup1RodA
            // 
            this.Setup1RodA.DataPropertyName = "Setup1RodA";
            this.Setup1RodA.HeaderText = "Setup 1 Rod A";
            this.Setup1RodA.Name = "Setup1RodA";
            this.Setup1RodA.ReadOnly = true;
            // 
            // Setup1RodB
            // 
            this.Setup1RodB.DataPropertyName = "Setup1RodB";
            this.Setup1RodB.HeaderText = "Setup 1 Rod B";
            this.Setup1RodB.Name = "Setup1RodB";
            this.Setup1RodB.ReadOnly = true;
            // 
            // Setup2RodA
            // 
            this.Setup2RodA.DataPropertyName = "Setup2RodA";
            this.Setup2RodA.HeaderText = "Setup 2 Rod A";
            this.Setup2RodA.Name = "Setup2RodA";
            this.Setup2RodA.ReadOnly = true;
            // 
            // Setup2RodB
            // 
            this.Setup2RodB.DataPropertyName = "Setup2RodB";
            this.Setup2RodB.HeaderText = "Setup 2 Rod B";
            this.Setup2RodB.Name = "Setup2RodB";
            this.Setup2RodB.ReadOnly = true;
            // 
            // dataGridViewCheckBoxColumn2
            // 
            this.dataGridViewCheckBoxColumn2.DataPropertyName = "Deleted";
            this.dataGridViewCheckBoxColumn2.HeaderText = "Deleted";
            this.dataGridViewCheckBoxColumn2.Name = "dataGridViewCheckBoxColumn2";
            this.dataGridViewCheckBoxColumn2.ReadOnly = true;
            // 
            // tabRemarks
            // 
            this.tabRemarks.Location = new System.Drawing.Point(4, 22);
            this.tabRemarks.Name = "tabRemarks";
            this.tabRemarks.Padding = new System.Windows.Forms.Padding(3);
            this.tabRemarks.Size = new System.Drawing.Size(790, 359);
            this.tabRemarks.TabIndex = 5;
            this.tabRemarks.Text = "Remarks";
            this.tabRemarks.UseVisualStyleBackColor = true;
            // 
            // CalibrationControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tcCalibration);
            this.Name = "CalibrationControl";
            this.Size = new System.Drawing.Size(805, 397);
            this.tcCalibration.ResumeLayout(false);
            this.tabAxisTests.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgAxisTests)).EndInit();
            this.tabLevelTests.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgLevelTests)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl tcCalibration;
        private System.Windows.Forms.TabPage tabCalibrationInfo;
        private System.Windows.Forms.TabPage tabAxisTests;
        private System.Windows.Forms.TabPage tabLevelTests;
        private System.Windows.Forms.DataGridView dgAxisTests;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn TimeStamp;
        private System.Windows.Forms.DataGridViewTextBoxColumn TelescopeOrient;
        private System.Windows.Forms.DataGridViewTextBoxColumn HorizDeg;
        private System.Windows.Forms.DataGridViewTextBoxColumn HorizMin;
        private System.Windows.Forms.DataGridViewTextBoxColumn HorizSec;
        private System.Windows.Forms.DataGridViewTextBoxColumn VertDeg;
        private System.Windows.Forms.DataGridViewTextBoxColumn VertMin;
        private System.Windows.Forms.DataGridViewTextBoxColumn VertSec;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private System.Windows.Forms.DataGridView dgLevelTests;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Setup1RodA;
        private System.Windows.Forms.DataGridViewTextBoxColumn Setup1RodB;
        private System.Windows.Forms.DataGridViewTextBoxColumn Setup2RodA;
        private System.Windows.Forms.DataGridViewTextBoxColumn Setup2RodB;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
        private System.Windows.Forms.TabPage tabRemarks;
    }
}
