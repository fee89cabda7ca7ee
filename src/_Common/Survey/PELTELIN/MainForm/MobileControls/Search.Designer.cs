namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    partial class Search
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.rdoAll = new System.Windows.Forms.RadioButton();
            this.rdoSetups = new System.Windows.Forms.RadioButton();
            this.rdoReference = new System.Windows.Forms.RadioButton();
            this.rdoPointName = new System.Windows.Forms.RadioButton();
            this.rdoPointPrefix = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.txtSearchName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(232, 16);
            this.label1.Text = "Page with 1/2 through:";
            // 
            // rdoAll
            // 
            this.rdoAll.Location = new System.Drawing.Point(3, 21);
            this.rdoAll.Name = "rdoAll";
            this.rdoAll.Size = new System.Drawing.Size(232, 20);
            this.rdoAll.TabIndex = 0;
            this.rdoAll.Tag = "A, All Pages";
            this.rdoAll.Text = "A:All pages";
            // 
            // rdoSetups
            // 
            this.rdoSetups.Location = new System.Drawing.Point(3, 43);
            this.rdoSetups.Name = "rdoSetups";
            this.rdoSetups.Size = new System.Drawing.Size(232, 20);
            this.rdoSetups.TabIndex = 1;
            this.rdoSetups.Tag = "S, Setups";
            this.rdoSetups.Text = "S:Setups";
            // 
            // rdoReference
            // 
            this.rdoReference.Location = new System.Drawing.Point(3, 65);
            this.rdoReference.Name = "rdoReference";
            this.rdoReference.Size = new System.Drawing.Size(232, 20);
            this.rdoReference.TabIndex = 2;
            this.rdoReference.Tag = "R, Points With a Reference Name";
            this.rdoReference.Text = "R:Points with a reference name";
            // 
            // rdoPointName
            // 
            this.rdoPointName.Location = new System.Drawing.Point(3, 87);
            this.rdoPointName.Name = "rdoPointName";
            this.rdoPointName.Size = new System.Drawing.Size(232, 20);
            this.rdoPointName.TabIndex = 3;
            this.rdoPointName.Tag = "N, Point Name";
            this.rdoPointName.Text = "N:Point name";
            // 
            // rdoPointPrefix
            // 
            this.rdoPointPrefix.Location = new System.Drawing.Point(3, 109);
            this.rdoPointPrefix.Name = "rdoPointPrefix";
            this.rdoPointPrefix.Size = new System.Drawing.Size(232, 20);
            this.rdoPointPrefix.TabIndex = 4;
            this.rdoPointPrefix.Tag = "P, Point Prefix";
            this.rdoPointPrefix.Text = "P:Point prefix";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(1, 135);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.Text = "T:";
            // 
            // txtSearchName
            // 
            this.txtSearchName.Location = new System.Drawing.Point(16, 133);
            this.txtSearchName.MaxLength = 8;
            this.txtSearchName.Name = "txtSearchName";
            this.txtSearchName.Size = new System.Drawing.Size(100, 21);
            this.txtSearchName.TabIndex = 5;
            this.txtSearchName.Tag = "T, Name or Prefix = ?";
            // 
            // Search
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rdoAll);
            this.Controls.Add(this.rdoSetups);
            this.Controls.Add(this.rdoReference);
            this.Controls.Add(this.rdoPointName);
            this.Controls.Add(this.rdoPointPrefix);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtSearchName);
            this.Name = "Search";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rdoAll;
        private System.Windows.Forms.RadioButton rdoSetups;
        private System.Windows.Forms.RadioButton rdoReference;
        private System.Windows.Forms.RadioButton rdoPointName;
        private System.Windows.Forms.RadioButton rdoPointPrefix;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtSearchName;
    }
}
