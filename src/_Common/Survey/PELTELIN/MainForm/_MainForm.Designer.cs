namespace _Common.Survey.PELTELIN.MainForm
{
    using System.Windows.Forms;

    partial class _MainForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the panel that holds the hand-held screens.
        /// </summary>
        private void InitializeComponent()
        {
            this.panHandHeldView = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panHandHeldView
            // 
            this.panHandHeldView.Location = new System.Drawing.Point(0, 0);
            this.panHandHeldView.Name = "panHandHeldView";
            this.panHandHeldView.Size = new System.Drawing.Size(240, 200);
            this.panHandHeldView.TabIndex = 0;
            // 
            // _MainForm
            // 
            this.ClientSize = new System.Drawing.Size(240, 200);
            this.Controls.Add(this.panHandHeldView);
            this.Name = "_MainForm";
            this.Text = "EFB";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
