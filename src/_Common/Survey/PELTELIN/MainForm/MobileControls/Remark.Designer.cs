namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class Remark
    {
        private IContainer components;
        private Label label2;
        protected TextBox txtRemarks;
        protected TextBox txtTimeStamp;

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
            this.txtRemarks = new TextBox();
            this.txtTimeStamp = new TextBox();
            base.SuspendLayout();
            this.label2.Location = new Point(1, 0x1b);
            this.label2.Name = "label2";
            this.label2.Size = new Size(20, 0x10);
            this.label2.Text = "R:";
            this.txtRemarks.Location = new Point(0x10, 0x19);
            this.txtRemarks.Multiline = true;
            this.txtRemarks.Name = "txtRemarks";
            this.txtRemarks.Size = new Size(0xdc, 0x88);
            this.txtRemarks.TabIndex = 1;
            this.txtRemarks.Tag = "R, Enter Remark";
            this.txtTimeStamp.Location = new Point(0x10, 2);
            this.txtTimeStamp.Name = "txtTimeStamp";
            this.txtTimeStamp.ReadOnly = true;
            this.txtTimeStamp.Size = new Size(0xdc, 0x15);
            this.txtTimeStamp.TabIndex = 0;
            this.txtTimeStamp.TabStop = false;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            base.Controls.Add(this.txtTimeStamp);
            base.Controls.Add(this.txtRemarks);
            base.Controls.Add(this.label2);
            base.Name = "Remark";
            base.Size = new Size(0xee, 0xbc);
            base.ResumeLayout(false);
        }
    }
}
