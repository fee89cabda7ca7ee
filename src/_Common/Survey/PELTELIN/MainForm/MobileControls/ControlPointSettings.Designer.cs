namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class ControlPointSettings
    {
        private IContainer components;
        protected ComboBox cboNAD;
        protected ComboBox cboNGVD;
        protected ComboBox cboStatePlane;
        protected ComboBox cboUnits;
        private Label label1;
        private Label label11;
        private Label label14;
        private Label label2;
        private Label label3;
        private Label label4;
        protected TextBox txtProjectName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label2 = new Label();
            this.cboNAD = new ComboBox();
            this.label4 = new Label();
            this.cboNGVD = new ComboBox();
            this.cboUnits = new ComboBox();
            this.label11 = new Label();
            this.cboStatePlane = new ComboBox();
            this.label14 = new Label();
            this.label1 = new Label();
            this.txtProjectName = new TextBox();
            this.label3 = new Label();
            base.SuspendLayout();
            this.label2.Location = new Point(0x27, 0x52);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x5d, 0x10);
            this.label2.Text = "NAD - N:";
            this.label2.TextAlign = ContentAlignment.TopRight;
            this.cboNAD.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboNAD.Location = new Point(0x87, 80);
            this.cboNAD.Name = "cboNAD";
            this.cboNAD.Size = new Size(0x48, 0x15);
            this.cboNAD.TabIndex = 4;
            this.cboNAD.Tag = "N, NAD = ?";
            this.label4.Location = new Point(50, 0x6a);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x52, 0x10);
            this.label4.Text = "NGVD - V:";
            this.label4.TextAlign = ContentAlignment.TopRight;
            this.cboNGVD.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboNGVD.Location = new Point(0x87, 0x68);
            this.cboNGVD.Name = "cboNGVD";
            this.cboNGVD.Size = new Size(0x48, 0x15);
            this.cboNGVD.TabIndex = 5;
            this.cboNGVD.Tag = "V, NGVD = ?";
            this.cboUnits.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboUnits.Location = new Point(0x87, 0x1f);
            this.cboUnits.Name = "cboUnits";
            this.cboUnits.Size = new Size(0x24, 0x16);
            this.cboUnits.TabIndex = 2;
            this.cboUnits.Tag = "U, Control Points Units";
            this.label11.Location = new Point(0x18, 0x21);
            this.label11.Name = "label11";
            this.label11.Size = new Size(0x6c, 0x10);
            this.label11.Text = "Units - U:";
            this.label11.TextAlign = ContentAlignment.TopRight;
            this.cboStatePlane.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboStatePlane.Location = new Point(0x87, 0x38);
            this.cboStatePlane.Name = "cboStatePlane";
            this.cboStatePlane.Size = new Size(0x48, 0x15);
            this.cboStatePlane.TabIndex = 3;
            this.cboStatePlane.Tag = "S, State Plane Code";
            this.label14.Location = new Point(7, 0x3a);
            this.label14.Name = "label14";
            this.label14.Size = new Size(0x7d, 0x10);
            this.label14.Text = "State Plane Code - S:";
            this.label14.TextAlign = ContentAlignment.TopRight;
            this.label1.Location = new Point(7, 0x86);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0xdf, 30);
            this.label1.Text = "NOTE: Settings values apply to all control points.";
            this.txtProjectName.Location = new Point(0x87, 7);
            this.txtProjectName.Name = "txtProjectName";
            this.txtProjectName.Size = new Size(0x5e, 0x15);
            this.txtProjectName.TabIndex = 1;
            this.txtProjectName.Tag = "P, Project Name?";
            this.label3.Location = new Point(15, 9);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x75, 0x12);
            this.label3.Text = "Project Name - P:";
            this.label3.TextAlign = ContentAlignment.TopRight;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            base.Controls.Add(this.label3);
            base.Controls.Add(this.txtProjectName);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.cboStatePlane);
            base.Controls.Add(this.label14);
            base.Controls.Add(this.cboUnits);
            base.Controls.Add(this.label11);
            base.Controls.Add(this.cboNGVD);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.cboNAD);
            base.Controls.Add(this.label2);
            base.Name = "ControlPointSettings";
            base.Size = new Size(0xee, 0xbc);
            base.ResumeLayout(false);
        }
    }
}
