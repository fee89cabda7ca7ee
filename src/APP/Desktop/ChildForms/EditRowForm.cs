/*
 * Hosts a DataRowControl in a dialog and lets callers build a row-editing layout through thin
 * forwarding methods. Callers call StartFormDesign first, which creates the control, then add
 * labels, mapped fields and line breaks and bind the control with SetDataSource, and finally call
 * FinishFormDesign to size the window to what was placed. OK writes the control's values to its
 * current row before closing, while Cancel closes without writing.
 */
using APP.Desktop.MainForm.Data;
using _Common.Survey;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace APP.Desktop.ChildForms
{
    internal class EditRowForm : Form
    {

        #region Initialization...

        internal EditRowForm(_Common.Survey._Application app)
        {
            // Kept for StartFormDesign, which passes it to each new DataRowControl it creates.
            App = app;
            InitializeComponent();
        }

        #region Enablization...

        #endregion

        #endregion

        #region Run-Time Methods...
        #region Local Events...
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Values are written to the current row before the window closes, so the control still
            // holds the edited values when SaveToCurrentRow reads them.
            EditControl.SaveToCurrentRow();
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #endregion

        #region Interface...
        #region Public Methods..


        #region Form Design Methods...

        internal void StartFormDesign()
        {
            // Clearing first removes any control from an earlier design pass, so calling this
            // again starts a fresh layout instead of stacking a second control.
            panEditControl.Controls.Clear();
            EditControl = new DataRowControl(App);
            panEditControl.Controls.Add(EditControl);
            EditControl.Dock = DockStyle.Fill;
            // Layout starts at (20, 20) inside the control, and FinishFormDesign later reuses the
            // smallest child offset as the margin on both sides.
            EditControl.StartControlDesign(new Point(20, 20));
            return;
        }

        internal void FinishFormDesign()
        {
            EditControl.FinishControlDesign(false);

            // -1 marks a value as not yet set. The min checks test for it explicitly, while the
            // max checks need no test because any right or bottom edge of 0 or more beats -1.
            int xmin = -1;
            int ymin = -1;
            int xmax = -1;
            int ymax = -1;
            foreach (object obj in EditControl.Controls)
            {
                Control con = (Control)obj;
                int x1 = con.Location.X;
                int y1 = con.Location.Y;
                int x2 = con.Location.X + con.Width;
                int y2 = con.Location.Y + con.Height;
                if (xmin == -1 || x1 < xmin) xmin = x1;
                if (ymin == -1 || y1 < ymin) ymin = y1;
                if (x2 > xmax) xmax = x2;
                if (y2 > ymax) ymax = y2;
            }
            // The left and top offsets are added twice so the margins match on both sides.
            // Example: children spanning (20,20) to (320,140) give a width of 20+20+300+8 = 348
            // and a height of 20+20+120+80 = 240. With no children all four values stay -1, which
            // gives a size of 6 by 78.
            int left = xmin;
            int client_width = xmax - xmin;
            int form_width = left + left + client_width + 8;
            int top = ymin;
            int client_height = ymax - ymin;
            int form_height = top + top + client_height + 80;
            this.Size = new Size(form_width, form_height);
            return;
        }

        internal void SetDataSource(string table_name, string column_name, string search_value)
        {
            EditControl.SetDataSource1(table_name, column_name, search_value);
        }

        internal void NextLine()
        {
            EditControl.NextLine();
        }

        internal void AddLabel(string label_text)
        {
            EditControl.AddLabel(label_text);
        }

        internal void AddMappedTextBox(string mapping_name, string data_type, int width)
        {
            EditControl.AddMappedTextBox(mapping_name, data_type, width);
        }

        internal void AddMappedCheckBox(string mapping_name)
        {
            EditControl.AddMappedCheckBox(mapping_name);
        }

        #endregion
        #endregion


        #endregion

        #region Local Properties...
        private _Application App;
        /// <summary>
        /// Null until StartFormDesign runs. Every forwarding method dereferences it, so calling any
        /// of them earlier throws a NullReferenceException.
        /// </summary>
        private DataRowControl EditControl;
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panEditControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK and Cancel are anchored to the bottom and the panel to all four sides. When
        /// FinishFormDesign changes Size, the buttons move with the bottom edge and the panel
        /// stretches to fill the window.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panEditControl = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.Location = new System.Drawing.Point(185, 283);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.Location = new System.Drawing.Point(286, 283);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panEditControl
            // 
            this.panEditControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panEditControl.Location = new System.Drawing.Point(0, 0);
            this.panEditControl.Name = "panEditControl";
            this.panEditControl.Size = new System.Drawing.Size(548, 271);
            this.panEditControl.TabIndex = 2;
            // 
            // EditRowForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(546, 314);
            this.Controls.Add(this.panEditControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRowForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
