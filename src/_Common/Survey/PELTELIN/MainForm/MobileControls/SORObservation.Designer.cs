namespace _Common.Survey.PELTELIN.MainForm.MobileControls {
	partial class SORObservation {
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblSetup = new System.Windows.Forms.Label();
			this.btnComments = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtPointName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtFeature = new System.Windows.Forms.TextBox();
			this.btnFeatureCodeBuilder = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.txtStation = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtOffset = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.txtUpperRod = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtMiddleRod = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.txtLowerRod = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblSetup
			// 
			this.lblSetup.Location = new System.Drawing.Point(16, 5);
			this.lblSetup.Name = "lblSetup";
			this.lblSetup.Size = new System.Drawing.Size(100, 16);
			this.lblSetup.Text = "Setup";
			// 
			// btnComments
			// 
			this.btnComments.Location = new System.Drawing.Point(180, 2);
			this.btnComments.Name = "btnComments";
			this.btnComments.Size = new System.Drawing.Size(56, 21);
			this.btnComments.TabIndex = 9;
			this.btnComments.Tag = "C, Enter Comments";
			this.btnComments.Text = "C:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(1, 27);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(20, 16);
			this.label1.Text = "N:";
			// 
			// txtPointName
			// 
			this.txtPointName.Location = new System.Drawing.Point(16, 25);
			this.txtPointName.MaxLength = 8;
			this.txtPointName.Name = "txtPointName";
			this.txtPointName.Size = new System.Drawing.Size(65, 21);
			this.txtPointName.TabIndex = 1;
			this.txtPointName.Tag = "N, Point Name = ?";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(1, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(20, 16);
			this.label2.Text = "F:";
			// 
			// txtFeature
			// 
			this.txtFeature.Location = new System.Drawing.Point(16, 48);
			this.txtFeature.MaxLength = 18;
			this.txtFeature.Name = "txtFeature";
			this.txtFeature.Size = new System.Drawing.Size(168, 21);
			this.txtFeature.TabIndex = 2;
			this.txtFeature.Tag = "F, Feature Code = ?";
			// 
			// btnFeatureCodeBuilder
			// 
			this.btnFeatureCodeBuilder.Location = new System.Drawing.Point(185, 48);
			this.btnFeatureCodeBuilder.Name = "btnFeatureCodeBuilder";
			this.btnFeatureCodeBuilder.Size = new System.Drawing.Size(51, 21);
			this.btnFeatureCodeBuilder.TabIndex = 3;
			this.btnFeatureCodeBuilder.Tag = "Q, Feature Code Builder";
			this.btnFeatureCodeBuilder.Text = "Q:FCB";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(1, 73);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(20, 16);
			this.label3.Text = "S:";
			// 
			// txtStation
			// 
			this.txtStation.Location = new System.Drawing.Point(16, 71);
			this.txtStation.MaxLength = 10;
			this.txtStation.Name = "txtStation";
			this.txtStation.Size = new System.Drawing.Size(100, 21);
			this.txtStation.TabIndex = 4;
			this.txtStation.Tag = "S, Station = ?";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(124, 73);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(20, 16);
			this.label4.Text = "O:";
			// 
			// txtOffset
			// 
			this.txtOffset.Location = new System.Drawing.Point(139, 71);
			this.txtOffset.MaxLength = 10;
			this.txtOffset.Name = "txtOffset";
			this.txtOffset.Size = new System.Drawing.Size(97, 21);
			this.txtOffset.TabIndex = 5;
			this.txtOffset.Tag = "O, Offset = ?";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(1, 96);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(20, 16);
			this.label5.Text = "U:";
			// 
			// txtUpperRod
			// 
			this.txtUpperRod.Location = new System.Drawing.Point(16, 94);
			this.txtUpperRod.MaxLength = 6;
			this.txtUpperRod.Name = "txtUpperRod";
			this.txtUpperRod.Size = new System.Drawing.Size(60, 21);
			this.txtUpperRod.TabIndex = 6;
			this.txtUpperRod.Tag = "U, Upper Rod Reading = ?";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(80, 96);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(20, 16);
			this.label6.Text = "X:";
			// 
			// txtMiddleRod
			// 
			this.txtMiddleRod.Location = new System.Drawing.Point(95, 94);
			this.txtMiddleRod.MaxLength = 6;
			this.txtMiddleRod.Name = "txtMiddleRod";
			this.txtMiddleRod.Size = new System.Drawing.Size(60, 21);
			this.txtMiddleRod.TabIndex = 7;
			this.txtMiddleRod.Tag = "X, Middle Rod Reading = ?";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(160, 96);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(20, 16);
			this.label7.Text = "L:";
			// 
			// txtLowerRod
			// 
			this.txtLowerRod.Location = new System.Drawing.Point(175, 94);
			this.txtLowerRod.MaxLength = 6;
			this.txtLowerRod.Name = "txtLowerRod";
			this.txtLowerRod.Size = new System.Drawing.Size(61, 21);
			this.txtLowerRod.TabIndex = 8;
			this.txtLowerRod.Tag = "L, Lower Rod Reading = ?";
			// 
			// SORObservation
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.lblSetup);
			this.Controls.Add(this.btnComments);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtPointName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtFeature);
			this.Controls.Add(this.btnFeatureCodeBuilder);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtStation);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtOffset);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txtUpperRod);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtMiddleRod);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.txtLowerRod);
			this.Name = "SORObservation";
			this.Size = new System.Drawing.Size(238, 188);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label lblSetup;
		protected System.Windows.Forms.Button btnComments;
		private System.Windows.Forms.Label label1;
		protected System.Windows.Forms.TextBox txtPointName;
		private System.Windows.Forms.Label label2;
		protected System.Windows.Forms.TextBox txtFeature;
		protected System.Windows.Forms.Button btnFeatureCodeBuilder;
		private System.Windows.Forms.Label label3;
		protected System.Windows.Forms.TextBox txtStation;
		private System.Windows.Forms.Label label4;
		protected System.Windows.Forms.TextBox txtOffset;
		private System.Windows.Forms.Label label5;
		protected System.Windows.Forms.TextBox txtUpperRod;
		private System.Windows.Forms.Label label6;
		protected System.Windows.Forms.TextBox txtMiddleRod;
		private System.Windows.Forms.Label label7;
		protected System.Windows.Forms.TextBox txtLowerRod;
	}
}
