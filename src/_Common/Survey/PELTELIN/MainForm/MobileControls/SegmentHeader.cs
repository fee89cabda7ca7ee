/*
 * Edits the segment header on the handheld screen: segment name, units and remarks.
 * InitializeControl fills the units list from the settings XML. PageLoad reads the first row from
 * the Segments primary reader into the boxes and sets App.ActiveSegmentID, and PageSave writes the
 * boxes back to the row with that ID, so PageLoad must have run first. Message bar keys return to
 * the switchboard, call App.OBSPageBack or App.OBSPageForward, or save.
 */
using System;
using System.Text;
using System.Windows.Forms;

using _Common.Survey.PELTELIN;
using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    internal class SegmentHeader : _MobileControl
    {
        private System.ComponentModel.IContainer components = null;
        private Label label4;
        private Label label3;
        private Label label2;

        protected TextBox txtRemarks;
        protected TextBox txtSegmentName;
        protected ComboBox cboUnits;

        protected _Application App;

        internal SegmentHeader(_Application app) : base(app)
        {
            App = app;
            InitializeComponent();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;

            // Limits: 17 characters for the name, 98 for the remarks.
            txtSegmentName.MaxLength = 17;
            txtRemarks.MaxLength = 98;

            SetStandardControlEvents();
        }

        internal override void InitializeControl()
        {
            // The selection is cleared before the items are replaced, so no stale choice survives
            // reinitialising.
            cboUnits.SelectedIndex = -1;
            cboUnits.Text = "";

            // Populate units drop down menu from settings document
            cboUnits.Items.Clear();
            string[] l_arrStr = new string[] { "" };
            // The settings node's text is split on commas with no trimming: "A,B" yields the items
            // "A" and "B", while "A, B" yields "A" and " B".
            l_arrStr = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/SegmentHeader/Units").InnerText.Split(',');
            foreach (string l_str in l_arrStr)
            {
                cboUnits.Items.Add(l_str);
            }
        }

        internal override void Activate(bool set_focus)
        {
            base.Activate(set_focus);
        }

        protected override void Control_GotFocus(object sender, EventArgs e)
        {
            base.Control_GotFocus(sender, e);
        }

        protected override void Control_LostFocus(object sender, EventArgs e)
        {
            Control l_cntrl = sender as Control;

            if (l_cntrl == null)
                return;

            // No field gets special handling on losing focus; the switch matches only an empty
            // name and does nothing.
            switch (l_cntrl.Name)
            {
                case "":
                    break;
            }
        }

        protected override bool MessageBar_KeyPress(string keychar)
        {
            switch (keychar)
            {
                case "\r":
                    App.MainForm.ShowMobileControl("Switchboard", true);
                    App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                    return true;
                // Keys 1 and 2 hand paging to App.OBSPageBack and App.OBSPageForward.
                case "1":
                    PageBack();
                    return true;
                case "2":
                    PageForward();
                    return true;
                case "0":
                    PageSave();
                    return true;
            }
            return false;
        }

        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            // Note: KeyChar '\r' is enter, '\t' is tab

            if (e.KeyChar != '\r')
            {
                // The filter string given for the name is upper-case letters, digits, hyphen and
                // space.
                if (txtSegmentName.Focused == true)
                    TextBox_KeyPress_Filtered(txtSegmentName, e, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ- ");
            }
        }

        protected override void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (txtSegmentName.Focused == true)
                TextBox_TextChanged_Filtered(txtSegmentName, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ- ");
        }

        internal void PageLoad()
        {
            try
            {
                System.Data.SqlServerCe.SqlCeDataReader l_reader;

                // Get current header info from DB and display
                App.ActiveSegmentID = "";

                l_reader = App.Data.Segments.CreatePrimaryDataReader();
                if (App.Data.Read(l_reader) == true)
                {
                    App.ActiveSegmentID = App.Data.Segments.GetString(l_reader, "ID");

                    txtSegmentName.Text = App.Data.Segments.GetString(l_reader, "ProjectName");
                    txtRemarks.Text = App.Data.Segments.GetString(l_reader, "Remarks");

                    // Units dropdown selection
                    string rs_units = App.Data.Segments.GetString(l_reader, "Units");
                    // Stored units take priority; if none are stored and the box is still empty,
                    // "ENGLISH" is used.
                    if (rs_units != "")
                    {
                        cboUnits.Text = rs_units;
                    }
                    if (cboUnits.Text == "")
                    {
                        cboUnits.Text = "ENGLISH";
                    }

                    App.Data.CloseAndDispose(l_reader);

                }
                else
                {
                    // With no row, the boxes are reset, units default to "ENGLISH", and
                    // ActiveSegmentID stays empty.
                    txtSegmentName.Text = "";
                    txtRemarks.Text = "";
                    cboUnits.Text = "ENGLISH";
                    return;
                }

            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message);
                return;
            }
        }

        internal override void PageSave()
        {
            string l_debug = "Save Initialize";

            try
            {
                System.Data.SqlServerCe.SqlCeResultSet l_results;

                // Opens the active segment's row for update; if no row is found, nothing is saved.
                l_results = App.Data.Segments.CreatePrimaryResultSet(App.ActiveSegmentID);
                if (App.Data.Read(l_results) == false)
                {
                    SetMessageBarText("No record!");
                    return;
                }


                l_debug = "Update Project Vars";
                // App.Project_Units takes the chosen units, defaulting to "ENGLISH" when none is
                // chosen, and the same value is written to the row.
                App.Project_Units = cboUnits.Text;
                if (App.Project_Units == "")
                {
                    App.Project_Units = "ENGLISH";
                }


                // PageLoading stays true while the desktop reloads so event handlers don't load
                // pages again; on an exception it is cleared again.
                App.MainForm.PageLoading = true;

                l_debug = "Get version value";

                string l_version = App.Data.Segments.GetString(l_results, "Version");

                l_debug = "Update existing values";

                App.Data.Segments.SetString(l_results, "ProjectName", txtSegmentName.Text);
                App.Data.Segments.SetString(l_results, "Units", App.Project_Units);

                // Only an empty Version is filled in; an existing one is kept.
                if (l_version.Length < 1)
                {
                    App.Data.Segments.SetString(l_results, "Version", "3.1");  // Attempt to force a version if none currently there
                }

                App.Data.Segments.SetString(l_results, "Remarks", txtRemarks.Text);

                l_debug = "Commit Record Changes";

                // Update commits the changed columns; until this call the row in the database is
                // unchanged.
                l_results.Update();

                l_debug = "Clean up";

                App.Data.CloseAndDispose(l_results);

                l_debug = "Update display";

                App.MainForm.ReloadDesktopInterfaceItem();

                SetMessageBarText("Saved");
                txtMessageBar.Focus();

                App.MainForm.PageLoading = false; // finished loading

            }
            catch (System.Exception exc)
            {
                App.MainForm.PageLoading = false;
                try
                {
                    App.PollingLog_AddExceptionLog(exc.StackTrace, exc.Message, "SegmentHeader", "PageSave", l_debug);
                    MessageBox.Show(exc.Message);
                }
                catch (System.Exception exc2)
                {
                    MessageBox.Show("Exception in error handling: " + exc2.Message);
                }
            }
        }

        internal override void PageBack()
        {
            // Paging is delegated to the application object.
            App.OBSPageBack();
        }

        internal override void PageForward()
        {
            App.OBSPageForward();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtRemarks = new System.Windows.Forms.TextBox();
            this.txtSegmentName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cboUnits = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // txtRemarks
            // 
            this.txtRemarks.Location = new System.Drawing.Point(16, 48);
            this.txtRemarks.Multiline = true;
            this.txtRemarks.Name = "txtRemarks";
            this.txtRemarks.Size = new System.Drawing.Size(220, 113);
            this.txtRemarks.TabIndex = 2;
            this.txtRemarks.Tag = "R, +Remarks?";
            // 
            // txtSegmentName
            // 
            this.txtSegmentName.Location = new System.Drawing.Point(16, 25);
            this.txtSegmentName.Name = "txtSegmentName";
            this.txtSegmentName.Size = new System.Drawing.Size(220, 21);
            this.txtSegmentName.TabIndex = 1;
            this.txtSegmentName.Tag = "N, Segment Name = ?";
            this.txtSegmentName.WordWrap = false;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(1, 50);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(20, 16);
            this.label4.Text = "R:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(1, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 16);
            this.label3.Text = "U:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(1, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.Text = "N:";
            // 
            // cboUnits
            // 
            this.cboUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboUnits.Location = new System.Drawing.Point(16, 2);
            this.cboUnits.Name = "cboUnits";
            this.cboUnits.Size = new System.Drawing.Size(121, 22);
            this.cboUnits.TabIndex = 0;
            this.cboUnits.Tag = "U, Units?";
            // 
            // SegmentHeader
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.txtRemarks);
            this.Controls.Add(this.txtSegmentName);
            this.Controls.Add(this.cboUnits);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Name = "SegmentHeader";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);
        }
    }
}
