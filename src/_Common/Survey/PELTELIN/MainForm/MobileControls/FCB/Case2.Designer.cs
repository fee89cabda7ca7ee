namespace _Common.Survey.PELTELIN.MainForm.MobileControls.FCB
{
    partial class Case2
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPrompt = new System.Windows.Forms.Label();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            this.lblPrompt.Location = new System.Drawing.Point(3, 3);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Size = new System.Drawing.Size(232, 20);
            this.lblPrompt.Text = "lblPrompt";
            // 
            // txtValue
            // 
            this.txtValue.Location = new System.Drawing.Point(3, 24);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(232, 21);
            this.txtValue.TabIndex = 0;
            this.txtValue.Tag = "K, Keyin Value";
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(3, 50);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 21);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "&Next";
            this.btnNext.Tag = "N, Accept Value";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(160, 50);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 21);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Tag = "C, Cancel Process";
            // 
            // Case2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.lblPrompt);
            this.Name = "Case2";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);
        }
        
        #endregion

        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
    }
}
