namespace _Common.Survey.PELTELIN.MainForm.MobileControls.FCB
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class Start
    {
        private IContainer components;
        private Button btnCancel;
        private Button btnSelect;
        private ListBox lstFeatureCodes;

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
            this.lstFeatureCodes = new ListBox();
            this.btnSelect = new Button();
            this.btnCancel = new Button();
            base.SuspendLayout();
            this.lstFeatureCodes.Location = new Point(3, 3);
            this.lstFeatureCodes.Name = "lstFeatureCodes";
            this.lstFeatureCodes.Size = new Size(0xe8, 136);
            this.lstFeatureCodes.TabIndex = 0;
            this.lstFeatureCodes.Tag = "F, Feature Code = ?";
            this.btnSelect.Location = new Point(3, 0x8d);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new Size(0x4b, 0x15);
            this.btnSelect.TabIndex = 1;
            this.btnSelect.Text = "&Select";
            this.btnSelect.Tag = "S, Select Feature";
            this.btnCancel.Location = new Point(0xa3, 0x8d);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x4b, 0x15);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Tag = "C, Cancel Process";
            this.AutoScaleMode = AutoScaleMode.Inherit;
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnSelect);
            base.Controls.Add(this.lstFeatureCodes);
            base.Name = "Start";
            base.Size = new Size(0xee, 0xbc);
            base.ResumeLayout(false);
        }
    }
}
