/*
 * Lays out the chain page's controls. Each field is a one-letter label beside a text box, combo or
 * button, and each control's Tag holds a key letter followed by prompt text. Attribute and zone
 * are drop-down-list combos, and the point list box is multiline.
 */
using _Common.Survey.PELTELIN.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
	partial class Chain
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Input controls are protected so subclasses of the page can reach them, while the labels
		/// stay private.
		/// </summary>
		protected System.Windows.Forms.TextBox txtPoint;
		private System.Windows.Forms.Label label3;
		protected System.Windows.Forms.TextBox txtChainName;
		private System.Windows.Forms.Label label4;
		protected System.Windows.Forms.TextBox txtFeature;
		private System.Windows.Forms.Label label5;
		protected System.Windows.Forms.TextBox txtStation;
		private System.Windows.Forms.Label label6;
		protected System.Windows.Forms.TextBox txtList;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		protected System.Windows.Forms.Button btnComments;
		protected System.Windows.Forms.ComboBox cboAttribute;
		protected System.Windows.Forms.ComboBox cboZone;
		protected System.Windows.Forms.Button btnFeatureCodeBuilder;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The designer container is disposed only when called with disposing true, not from a
			// finalizer.
			if (disposing && (components != null))
			{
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
			this.label2 = new System.Windows.Forms.Label();
			this.txtPoint = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtChainName = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtFeature = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.txtStation = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtList = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.btnComments = new System.Windows.Forms.Button();
			this.cboAttribute = new System.Windows.Forms.ComboBox();
			this.cboZone = new System.Windows.Forms.ComboBox();
			this.btnFeatureCodeBuilder = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(1, 4);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(20, 16);
			this.label2.Text = "P:";
			// 
			// txtPoint
			// 
			this.txtPoint.Location = new System.Drawing.Point(16, 2);
			this.txtPoint.Name = "txtPoint";
			this.txtPoint.Size = new System.Drawing.Size(160, 21);
			this.txtPoint.TabIndex = 8;
			this.txtPoint.Tag = "P, Point Prefix = ?";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(1, 27);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(20, 16);
			this.label3.Text = "N:";
			// 
			// txtChainName
			// 
			this.txtChainName.Location = new System.Drawing.Point(16, 25);
			this.txtChainName.Name = "txtChainName";
			this.txtChainName.Size = new System.Drawing.Size(100, 21);
			this.txtChainName.TabIndex = 1;
			this.txtChainName.Tag = "N, Chain Name = ?";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(1, 50);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(20, 16);
			this.label4.Text = "F:";
			// 
			// txtFeature
			// 
			this.txtFeature.Location = new System.Drawing.Point(16, 48);
			this.txtFeature.Name = "txtFeature";
			this.txtFeature.Size = new System.Drawing.Size(168, 21);
			this.txtFeature.TabIndex = 4;
			this.txtFeature.Tag = "F, Feature Code = ?";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(1, 73);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(20, 16);
			this.label5.Text = "S:";
			// 
			// txtStation
			// 
			this.txtStation.Location = new System.Drawing.Point(16, 71);
			this.txtStation.Name = "txtStation";
			this.txtStation.Size = new System.Drawing.Size(220, 21);
			this.txtStation.TabIndex = 6;
			this.txtStation.Tag = "S, Station?";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(1, 96);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(20, 16);
			this.label6.Text = "L:";
			// 
			// txtList
			// 
			this.txtList.Location = new System.Drawing.Point(16, 94);
			this.txtList.Multiline = true;
			this.txtList.Name = "txtList";
			this.txtList.Size = new System.Drawing.Size(220, 67);
			this.txtList.TabIndex = 7;
			this.txtList.Tag = "L, +Chain List = ?";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(125, 27);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(20, 16);
			this.label7.Text = "A:";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(185, 27);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(20, 16);
			this.label8.Text = "Z:";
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
			// cboAttribute
			// 
			this.cboAttribute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboAttribute.Location = new System.Drawing.Point(140, 25);
			this.cboAttribute.Name = "cboAttribute";
			this.cboAttribute.Size = new System.Drawing.Size(36, 22);
			this.cboAttribute.TabIndex = 2;
			this.cboAttribute.Tag = "A, DTM Attribute";
			// 
			// cboZone
			// 
			this.cboZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboZone.Location = new System.Drawing.Point(200, 25);
			this.cboZone.Name = "cboZone";
			this.cboZone.Size = new System.Drawing.Size(36, 22);
			this.cboZone.TabIndex = 3;
			this.cboZone.Tag = "Z, Zone # (1-9) = ?";
			// 
			// btnFeatureCodeBuilder
			// 
			this.btnFeatureCodeBuilder.Location = new System.Drawing.Point(185, 48);
			this.btnFeatureCodeBuilder.Name = "btnFeatureCodeBuilder";
			this.btnFeatureCodeBuilder.Size = new System.Drawing.Size(51, 21);
			this.btnFeatureCodeBuilder.TabIndex = 5;
			this.btnFeatureCodeBuilder.Tag = "Q, Feature Code Builder";
			this.btnFeatureCodeBuilder.Text = "Q:FCB";
			// 
			// Chain
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.cboZone);
			this.Controls.Add(this.cboAttribute);
			this.Controls.Add(this.btnComments);
			this.Controls.Add(this.txtList);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtStation);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txtFeature);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.txtChainName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtPoint);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btnFeatureCodeBuilder);
			this.Name = "Chain";
			this.Size = new System.Drawing.Size(238, 188);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
