namespace _Common.Survey.PELTELIN.MainForm.MobileControls {
	partial class HVDObservation {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.txtPointName = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.btnComments = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.txtFeature = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.txtReference = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.txtHorizontal = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.txtZenith = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.txtDistance = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.txtTarget = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.txtEccentricity = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.updnPosition = new System.Windows.Forms.NumericUpDown();
			this.label15 = new System.Windows.Forms.Label();
			this.cboMode = new System.Windows.Forms.ComboBox();
			this.cboGeometry = new System.Windows.Forms.ComboBox();
			this.cboAttribute = new System.Windows.Forms.ComboBox();
			this.cboZone = new System.Windows.Forms.ComboBox();
			this.cboTelescopeFace = new System.Windows.Forms.ComboBox();
			this.lblSetup = new System.Windows.Forms.Label();
			this.btnFeatureCodeBuilder = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtMessageBar
			// 
			this.txtMessageBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtMessageBar.Font = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Regular);
			this.txtMessageBar.Size = new System.Drawing.Size(234, 21);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(95, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(20, 16);
			this.label1.Text = "M:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(1, 27);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(20, 16);
			this.label3.Text = "N:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(81, 27);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(20, 16);
			this.label4.Text = "G:";
			// 
			// txtPointName
			// 
			this.txtPointName.Location = new System.Drawing.Point(16, 25);
			this.txtPointName.Name = "txtPointName";
			this.txtPointName.Size = new System.Drawing.Size(65, 21);
			this.txtPointName.TabIndex = 2;
			this.txtPointName.Tag = "N, Point Name = ?";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(133, 27);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(20, 16);
			this.label5.Text = "A:";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(185, 27);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(20, 16);
			this.label6.Text = "Z:";
			// 
			// btnComments
			// 
			this.btnComments.Location = new System.Drawing.Point(180, 2);
			this.btnComments.Name = "btnComments";
			this.btnComments.Size = new System.Drawing.Size(56, 21);
			this.btnComments.TabIndex = 16;
			this.btnComments.Tag = "C, Enter Comments";
			this.btnComments.Text = "C:";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(1, 50);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(20, 16);
			this.label7.Text = "F:";
			// 
			// txtFeature
			// 
			this.txtFeature.Location = new System.Drawing.Point(16, 48);
			this.txtFeature.Name = "txtFeature";
			this.txtFeature.Size = new System.Drawing.Size(168, 21);
			this.txtFeature.TabIndex = 6;
			this.txtFeature.Tag = "F, Feature Code = ?";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(1, 73);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(20, 16);
			this.label8.Text = "B:";
			// 
			// txtReference
			// 
			this.txtReference.Location = new System.Drawing.Point(16, 71);
			this.txtReference.Name = "txtReference";
			this.txtReference.Size = new System.Drawing.Size(220, 21);
			this.txtReference.TabIndex = 8;
			this.txtReference.Tag = "B, Reference Name?";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(1, 96);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(20, 16);
			this.label9.Text = "H:";
			// 
			// txtHorizontal
			// 
			this.txtHorizontal.Location = new System.Drawing.Point(16, 94);
			this.txtHorizontal.Name = "txtHorizontal";
			this.txtHorizontal.Size = new System.Drawing.Size(90, 21);
			this.txtHorizontal.TabIndex = 9;
			this.txtHorizontal.Tag = "H, +H Direction = ?";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(1, 119);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(20, 16);
			this.label10.Text = "V:";
			// 
			// txtZenith
			// 
			this.txtZenith.Location = new System.Drawing.Point(16, 117);
			this.txtZenith.Name = "txtZenith";
			this.txtZenith.Size = new System.Drawing.Size(90, 21);
			this.txtZenith.TabIndex = 10;
			this.txtZenith.Tag = "V, +V Direction = ?";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(1, 142);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(20, 16);
			this.label11.Text = "D:";
			// 
			// txtDistance
			// 
			this.txtDistance.Location = new System.Drawing.Point(16, 140);
			this.txtDistance.Name = "txtDistance";
			this.txtDistance.Size = new System.Drawing.Size(90, 21);
			this.txtDistance.TabIndex = 11;
			this.txtDistance.Tag = "D, +Distance = ?";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(124, 96);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(20, 16);
			this.label12.Text = "T:";
			// 
			// txtTarget
			// 
			this.txtTarget.Location = new System.Drawing.Point(139, 94);
			this.txtTarget.Name = "txtTarget";
			this.txtTarget.Size = new System.Drawing.Size(97, 21);
			this.txtTarget.TabIndex = 12;
			this.txtTarget.Tag = "T, Target Height?";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(124, 119);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(20, 16);
			this.label13.Text = "E:";
			// 
			// txtEccentricity
			// 
			this.txtEccentricity.Location = new System.Drawing.Point(139, 117);
			this.txtEccentricity.Name = "txtEccentricity";
			this.txtEccentricity.Size = new System.Drawing.Size(97, 21);
			this.txtEccentricity.TabIndex = 13;
			this.txtEccentricity.Tag = "E, Eccentricity = ?";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(124, 142);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(20, 16);
			this.label14.Text = "P:";
			// 
			// updnPosition
			// 
			this.updnPosition.Location = new System.Drawing.Point(139, 140);
			this.updnPosition.Name = "updnPosition";
			this.updnPosition.Size = new System.Drawing.Size(40, 21);
			this.updnPosition.TabIndex = 14;
			this.updnPosition.Tag = "P, Position Set?";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(183, 142);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(20, 16);
			this.label15.Text = "I:";
			// 
			// cboMode
			// 
			this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboMode.Location = new System.Drawing.Point(111, 2);
			this.cboMode.Name = "cboMode";
			this.cboMode.Size = new System.Drawing.Size(66, 22);
			this.cboMode.TabIndex = 1;
			this.cboMode.Tag = "M, Mode?";
			// 
			// cboGeometry
			// 
			this.cboGeometry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboGeometry.Location = new System.Drawing.Point(96, 25);
			this.cboGeometry.Name = "cboGeometry";
			this.cboGeometry.Size = new System.Drawing.Size(36, 22);
			this.cboGeometry.TabIndex = 3;
			this.cboGeometry.Tag = "G, Point Geometry";
			// 
			// cboAttribute
			// 
			this.cboAttribute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboAttribute.Location = new System.Drawing.Point(148, 25);
			this.cboAttribute.Name = "cboAttribute";
			this.cboAttribute.Size = new System.Drawing.Size(36, 22);
			this.cboAttribute.TabIndex = 4;
			this.cboAttribute.Tag = "A, DTM Attribute";
			// 
			// cboZone
			// 
			this.cboZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboZone.Location = new System.Drawing.Point(200, 25);
			this.cboZone.Name = "cboZone";
			this.cboZone.Size = new System.Drawing.Size(36, 22);
			this.cboZone.TabIndex = 5;
			this.cboZone.Tag = "Z, Zone # (1-9) = ?";
			// 
			// cboTelescopeFace
			// 
			this.cboTelescopeFace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTelescopeFace.Location = new System.Drawing.Point(196, 140);
			this.cboTelescopeFace.Name = "cboTelescopeFace";
			this.cboTelescopeFace.Size = new System.Drawing.Size(40, 21);
			this.cboTelescopeFace.TabIndex = 15;
			this.cboTelescopeFace.Tag = "I, Telescope Face?";
			// 
			// lblSetup
			// 
			this.lblSetup.Location = new System.Drawing.Point(16, 5);
			this.lblSetup.Name = "lblSetup";
			this.lblSetup.Size = new System.Drawing.Size(62, 16);
			this.lblSetup.Text = "Setup";
			// 
			// btnFeatureCodeBuilder
			// 
			this.btnFeatureCodeBuilder.Location = new System.Drawing.Point(185, 48);
			this.btnFeatureCodeBuilder.Name = "btnFeatureCodeBuilder";
			this.btnFeatureCodeBuilder.Size = new System.Drawing.Size(51, 21);
			this.btnFeatureCodeBuilder.TabIndex = 7;
			this.btnFeatureCodeBuilder.Text = "Q:FCB";
			this.btnFeatureCodeBuilder.Tag = "Q, Feature Code Builder";
			// 
			// HVDObservation
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.lblSetup);
			this.Controls.Add(this.cboTelescopeFace);
			this.Controls.Add(this.cboZone);
			this.Controls.Add(this.cboAttribute);
			this.Controls.Add(this.btnFeatureCodeBuilder);
			this.Controls.Add(this.cboGeometry);
			this.Controls.Add(this.cboMode);
			this.Controls.Add(this.txtDistance);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label15);
			this.Controls.Add(this.updnPosition);
			this.Controls.Add(this.label14);
			this.Controls.Add(this.txtEccentricity);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.txtZenith);
			this.Controls.Add(this.txtTarget);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.txtHorizontal);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.txtReference);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.txtFeature);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.btnComments);
			this.Controls.Add(this.txtPointName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label6);
			this.Name = "HVDObservation";
			this.Controls.SetChildIndex(this.label6, 0);
			this.Controls.SetChildIndex(this.label5, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.txtPointName, 0);
			this.Controls.SetChildIndex(this.btnComments, 0);
			this.Controls.SetChildIndex(this.label7, 0);
			this.Controls.SetChildIndex(this.txtFeature, 0);
			this.Controls.SetChildIndex(this.label8, 0);
			this.Controls.SetChildIndex(this.txtReference, 0);
			this.Controls.SetChildIndex(this.label9, 0);
			this.Controls.SetChildIndex(this.txtHorizontal, 0);
			this.Controls.SetChildIndex(this.label12, 0);
			this.Controls.SetChildIndex(this.label10, 0);
			this.Controls.SetChildIndex(this.txtTarget, 0);
			this.Controls.SetChildIndex(this.txtZenith, 0);
			this.Controls.SetChildIndex(this.label13, 0);
			this.Controls.SetChildIndex(this.txtEccentricity, 0);
			this.Controls.SetChildIndex(this.label14, 0);
			this.Controls.SetChildIndex(this.updnPosition, 0);
			this.Controls.SetChildIndex(this.label15, 0);
			this.Controls.SetChildIndex(this.label11, 0);
			this.Controls.SetChildIndex(this.txtDistance, 0);
			this.Controls.SetChildIndex(this.cboMode, 0);
			this.Controls.SetChildIndex(this.cboGeometry, 0);
			this.Controls.SetChildIndex(this.btnFeatureCodeBuilder, 0);
			this.Controls.SetChildIndex(this.cboAttribute, 0);
			this.Controls.SetChildIndex(this.cboZone, 0);
			this.Controls.SetChildIndex(this.cboTelescopeFace, 0);
			this.Controls.SetChildIndex(this.lblSetup, 0);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
