namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    partial class ChainDirectory
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstChains = new System.Windows.Forms.ListBox();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstChains
            // 
            this.lstChains.Location = new System.Drawing.Point(3, 3);
            this.lstChains.Name = "lstChains";
            this.lstChains.Size = new System.Drawing.Size(232, 136);
            this.lstChains.TabIndex = 0;
            this.lstChains.Tag = "L, Choose Chain";
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(3, 141);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 21);
            this.btnSelect.TabIndex = 1;
            this.btnSelect.Text = "&Select";
            this.btnSelect.Tag = "S, Open Chain";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(163, 141);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 21);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Tag = "C, Back to Chain";
            // 
            // ChainDirectory
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.lstChains);
            this.Name = "ChainDirectory";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListBox lstChains;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnCancel;
    }
}
