/*
 * Records a level peg test on the handheld screen: four rod readings, A to D, taken from two
 * setups. Readings are typed into four boxes, whose keystrokes and text changes go through the
 * base filters with a string of digits and a point. When a box loses focus, its reading is
 * validated and reformatted, and PageLoad fills the boxes back from a stored LevelTests row.
 * PageSave first checks that a segment and a calibration are active, that the calibration has no
 * test yet and that all boxes are filled. It then compares the rod differences of the two setups,
 * inserts a new LevelTests row for the active calibration, and returns the desktop to that
 * calibration with the result on the message bar.
 */
using System;
using System.Text;
using System.Windows.Forms;

using _Common.Survey.PELTELIN;
using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    internal class LevelTest : _MobileControl
    {
        private System.ComponentModel.IContainer components = null;
        private Label label2;
        protected TextBox txtRodA;
        private Label label3;
        protected TextBox txtRodC;
        private Label label4;
        protected TextBox txtRodB;
        private Label label5;
        protected TextBox txtRodD;

        /// <summary>
        /// ID of the row shown or just saved; empty when PageLoad finds no row.
        /// </summary>
        internal string LoadedLevelTestID = "";
        protected _Application App;

        /// <summary>
        /// Builds the designer controls first, then sets the 6-character limits, and calls
        /// SetStandardControlEvents only after the boxes exist.
        /// </summary>
        internal LevelTest(_Application app) : base(app)
        {
            App = app;

            InitializeComponent();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;

            txtRodA.MaxLength = 6;
            txtRodB.MaxLength = 6;
            txtRodC.MaxLength = 6;
            txtRodD.MaxLength = 6;

            SetStandardControlEvents();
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
            // Dispatches by control Name, so the case labels must match the names set in
            // InitializeComponent.
            Control l_cntrl = sender as Control;

            if (l_cntrl == null)
                return;

            // Evaluate first because strings like "1.1.1.1" will parse OK "1.3.1.1", etc.
            // when they should fail.  This is a windows standard.

            switch (l_cntrl.Name)
            {
                case "txtRodA":
                    // Trimmed first, so a box holding only spaces counts as empty and is left
                    // blank instead of being validated.
                    txtRodA.Text = txtRodA.Text.Trim();
                    if (txtRodA.Text != "")
                    {
                        // A reading that passes ValidateLevelReading is rewritten through
                        // DisplayDistanceAndType with 3; one that fails is cleared. A box
                        // therefore never keeps unvalidated text after losing focus.
                        if (ValidateLevelReading(txtRodA.Text) == true)
                            txtRodA.Text = App.FormatMethods.DisplayDistanceAndType(txtRodA.Text, 3);
                        else
                            txtRodA.Text = "";
                    }
                    break;

                case "txtRodB":
                    txtRodB.Text = txtRodB.Text.Trim();
                    if (txtRodB.Text != "")
                    {
                        if (ValidateLevelReading(txtRodB.Text) == true)
                            txtRodB.Text = App.FormatMethods.DisplayDistanceAndType(txtRodB.Text, 3);
                        else
                            txtRodB.Text = "";
                    }
                    break;

                case "txtRodC":
                    txtRodC.Text = txtRodC.Text.Trim();
                    if (txtRodC.Text != "")
                    {
                        if (ValidateLevelReading(txtRodC.Text) == true)
                            txtRodC.Text = App.FormatMethods.DisplayDistanceAndType(txtRodC.Text, 3);
                        else
                            txtRodC.Text = "";
                    }
                    break;

                case "txtRodD":
                    txtRodD.Text = txtRodD.Text.Trim();
                    if (txtRodD.Text != "")
                    {
                        if (ValidateLevelReading(txtRodD.Text) == true)
                            txtRodD.Text = App.FormatMethods.DisplayDistanceAndType(txtRodD.Text, 3);
                        else
                            txtRodD.Text = "";
                    }
                    break;
            }
        }

        protected override bool MessageBar_KeyPress(string keychar)
        {
            switch (keychar)
            {
                // Enter leaves the test for the switchboard on both the handheld and the desktop
                // side.
                case "\r":
                    App.MainForm.ShowMobileControl("Switchboard", true);
                    App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                    return true;
                case "0":
                    PageSave();
                    return true;
                // The delete and modify keys only get a notice; nothing is changed from this
                // screen.
                case "3":
                    MessageBox.Show("Delete not allowed.", "EFB", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
                case "6":
                    MessageBox.Show("Modify not allowed.", "EFB", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
            }

            // Any other key is reported as not handled.
            return false;
        }

        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            // Note: KeyChar '\r' is enter, '\t' is tab

            if (e.KeyChar != '\r')
            {
                // Only the focused rod box is filtered; if none of them has focus, the key is left
                // alone.
                if (txtRodA.Focused == true)
                    TextBox_KeyPress_Filtered(txtRodA, e, "0123456789.");

                else if (txtRodB.Focused == true)
                    TextBox_KeyPress_Filtered(txtRodB, e, "0123456789.");

                else if (txtRodC.Focused == true)
                    TextBox_KeyPress_Filtered(txtRodC, e, "0123456789.");

                else if (txtRodD.Focused == true)
                    TextBox_KeyPress_Filtered(txtRodD, e, "0123456789.");
            }
        }

        protected override void TextBox_TextChanged(object sender, EventArgs e)
        {
            // The same digits-and-point string is applied after text changes as after keystrokes.
            if (txtRodA.Focused == true)
                TextBox_TextChanged_Filtered(txtRodA, "0123456789.");

            else if (txtRodB.Focused == true)
                TextBox_TextChanged_Filtered(txtRodB, "0123456789.");

            else if (txtRodC.Focused == true)
                TextBox_TextChanged_Filtered(txtRodC, "0123456789.");

            else if (txtRodD.Focused == true)
                TextBox_TextChanged_Filtered(txtRodD, "0123456789.");
        }

        internal void PageLoad(string level_id_string)
        {
            try
            {
                // Cleared at the start, so an exception or a missing row leaves no earlier ID
                // behind.
                LoadedLevelTestID = "";

                System.Data.SqlServerCe.SqlCeDataReader l_reader;

                l_reader = App.Data.LevelTests.CreatePrimaryDataReader(level_id_string);

                // With no row, the four boxes are blanked and the method returns.
                if (App.Data.Read(l_reader) == false)
                {
                    LoadedLevelTestID = "";

                    txtRodA.Text = "";
                    txtRodB.Text = "";
                    txtRodC.Text = "";
                    txtRodD.Text = "";
                    return;
                }
                else
                {
                    LoadedLevelTestID = level_id_string;

                    // Boxes A and B hold setup 1's rod A and rod B columns; boxes C and D hold
                    // setup 2's.
                    txtRodA.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.LevelTests.GetString(l_reader, "Setup1RodA"), 3);
                    txtRodB.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.LevelTests.GetString(l_reader, "Setup1RodB"), 3);
                    txtRodC.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.LevelTests.GetString(l_reader, "Setup2RodA"), 3);
                    txtRodD.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.LevelTests.GetString(l_reader, "Setup2RodB"), 3);
                }

                // Reached only when a row was read.
                App.Data.CloseAndDispose(l_reader);
            }
            catch (System.Exception exc)
            {
                // Any load error is shown in a message box, and the boxes keep whatever text had
                // been set.
                MessageBox.Show(exc.Message);
                return;
            }
        }

        internal override void PageSave()
        {
            // l_debug names the last stage reached and is passed to the exception log if anything
            // throws.
            string l_debug = "Save Initialize";

            try
            {
                // Runs before any parsing and before PageLoading is set, so a refused save changes
                // no state.
                if (IsPageSaveAllowed(App.ActiveSegmentID, App.ActiveCalibrationID) == false)
                    return;

                double l_d1 = 0.0;
                double l_d2 = 0.0;
                double l_d3 = 0.0;
                double l_d4 = 0.0;

                l_debug = "Try Parse Values";

                // A box that fails DoubleTryParse ends the save quietly: no message is shown and
                // no row is written.
                if (App.FormatMethods.DoubleTryParse(txtRodA.Text, out l_d1) == false)
                    return;

                if (App.FormatMethods.DoubleTryParse(txtRodB.Text, out l_d2) == false)
                    return;

                if (App.FormatMethods.DoubleTryParse(txtRodC.Text, out l_d3) == false)
                    return;

                if (App.FormatMethods.DoubleTryParse(txtRodD.Text, out l_d4) == false)
                    return;

                l_debug = "Calculate Results";

                // diff01 is setup 1's B minus A and diff02 is setup 2's D minus C; the test passes
                // when they agree within 0.0005.
                double l_diff01 = l_d2 - l_d1;
                double l_diff02 = l_d4 - l_d3;

                // This is the D reading that would make setup 2's difference equal setup 1's: C
                // plus (B minus A).
                double l_supposedReadingD = l_d3 + l_diff01; // Desired Backsight reading for a level line and sight

                double l_delta = System.Math.Abs(l_diff01 - l_diff02); // difference between observations

                string l_result = "";

                // Example: A 1.000, B 1.500, C 1.200 and D 1.702 give diff01 0.5, diff02 0.502 and
                // delta 0.002, so the message says to set D to about 1.7. With D 1.7002, delta is
                // 0.0002 and the result is "Peg Test OK".
                if (l_delta >= 0.0005)
                {
                    l_result = "Set D to " + l_supposedReadingD.ToString();
                }
                else
                {
                    l_result = "Peg Test OK";
                }

                l_debug = "Prepare Save";

                // Set true for the insert only; it is cleared again before the desktop is
                // reloaded, and in the catch on failure.
                App.MainForm.PageLoading = true;

                string now = System.DateTime.Now.ToString();

                System.Data.SqlServerCe.SqlCeResultSet l_results;
                System.Data.SqlServerCe.SqlCeUpdatableRecord l_record;

                l_results = App.Data.LevelTests.CreatePrimaryResultSet();
                l_record = l_results.CreateRecord();

                l_debug = "Set Record Values";

                // The new row is tied to the active calibration; IsPageSaveAllowed then refuses
                // any further save for that calibration.
                App.Data.LevelTests.SetInteger(l_record, "Calibration_ID", App.ActiveCalibrationID);

                App.Data.LevelTests.SetDateTime(l_record, "TimeStamp", System.DateTime.Now);
                // Each column is set from the box text; the parsed doubles above serve only the
                // result calculation.
                App.Data.LevelTests.SetDouble(l_record, "Setup1RodA", txtRodA.Text);
                App.Data.LevelTests.SetDouble(l_record, "Setup1RodB", txtRodB.Text);
                App.Data.LevelTests.SetDouble(l_record, "Setup2RodA", txtRodC.Text);
                App.Data.LevelTests.SetDouble(l_record, "Setup2RodB", txtRodD.Text);

                l_debug = "Commit New Record";

                // PositionOnInsertedRow leaves the result set on the new row, so the next line
                // reads the ID generated for it.
                l_results.Insert(l_record, System.Data.SqlServerCe.DbInsertOptions.PositionOnInsertedRow);

                LoadedLevelTestID = App.Data.LevelTests.GetString(l_results, "ID");

                l_debug = "Clean up";

                App.Data.CloseAndDispose(l_results);


                // The pending test mode is cleared once a test is stored.
                App.ActiveTestModePending = "";

                App.MainForm.PageLoading = false;

                l_debug = "Update interface";

                // Go back to calibration so operator must select Level Test (from newly create calibration tests folder)
                string interface_item = "Calibration:CalibrationID=" + App.ActiveCalibrationID;
                // Example: calibration 5 and new test 12 give
                // "Calibration:CalibrationID=5,LevelTestID=12".
                interface_item = interface_item + ",LevelTestID=" + LoadedLevelTestID;
                App.MainForm.LoadDesktopInterfaceItem(interface_item);

                // Focus moves to the message bar before the result text is written there.
                txtMessageBar.Focus();
                SetMessageBarText(l_result);
            }
            catch (System.Exception exc)
            {
                App.MainForm.PageLoading = false;
                // The logging call has its own guard, so a failure there still reaches the user as
                // a message.
                try
                {
                    App.PollingLog_AddExceptionLog(exc.StackTrace, exc.Message, "LevelTest", "PageSave", l_debug);
                    MessageBox.Show(exc.Message);
                }
                catch (System.Exception exc2)
                {
                    MessageBox.Show("Exception in error handling: " + exc2.Message);
                }
            }
        }

        private bool IsPageSaveAllowed(string segment_id, string calibration_id)
        {
            // Both "" and "-1" mean no active segment; SegmentHeader.PageLoad leaves
            // ActiveSegmentID empty when no segment row exists.
            if (segment_id == "" || segment_id == "-1")
            {
                SetMessageBarText("ERROR No Header!");
                return false;
            }

            if (calibration_id == "" || calibration_id == "-1")
            {
                SetMessageBarText("No Calibration!");
                return false;
            }

            // One LevelTests row per calibration: any row found through IDX_Calibration_ID blocks
            // the save.
            System.Data.SqlServerCe.SqlCeDataReader l_reader = App.Data.LevelTests.CreateDataReader("IDX_Calibration_ID", calibration_id);

            if (App.Data.Read(l_reader) == true)
            {
                App.Data.CloseAndDispose((l_reader));
                SetMessageBarText("Test complete.");
                return false;
            }

            App.Data.CloseAndDispose(l_reader);

            string l_str1 = txtRodA.Text.Trim();
            string l_str2 = txtRodB.Text.Trim();
            string l_str3 = txtRodC.Text.Trim();
            string l_str4 = txtRodD.Text.Trim();

            // All four readings are required; a single blank box refuses the save.
            if (l_str1 == "" || l_str2 == "" || l_str3 == "" || l_str4 == "")
            {
                SetMessageBarText("Incomplete Data!");
                return false;
            }

            return true;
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
            this.label2 = new System.Windows.Forms.Label();
            this.txtRodA = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtRodC = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtRodB = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtRodD = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(1, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.Text = "A:";
            // 
            // txtRodA
            // 
            this.txtRodA.Location = new System.Drawing.Point(16, 2);
            this.txtRodA.Name = "txtRodA";
            this.txtRodA.Size = new System.Drawing.Size(94, 21);
            this.txtRodA.TabIndex = 0;
            this.txtRodA.Tag = "A, Setup 1: Rod A?";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(1, 27);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 16);
            this.label3.Text = "C:";
            // 
            // txtRodC
            // 
            this.txtRodC.Location = new System.Drawing.Point(16, 25);
            this.txtRodC.Name = "txtRodC";
            this.txtRodC.Size = new System.Drawing.Size(94, 21);
            this.txtRodC.TabIndex = 2;
            this.txtRodC.Tag = "C, Setup 2: Rod A?";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(126, 4);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(20, 16);
            this.label4.Text = "B:";
            // 
            // txtRodB
            // 
            this.txtRodB.Location = new System.Drawing.Point(142, 2);
            this.txtRodB.Name = "txtRodB";
            this.txtRodB.Size = new System.Drawing.Size(94, 21);
            this.txtRodB.TabIndex = 1;
            this.txtRodB.Tag = "B, Setup 1: Rod B?";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(126, 27);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 16);
            this.label5.Text = "D:";
            // 
            // txtRodD
            // 
            this.txtRodD.Location = new System.Drawing.Point(142, 25);
            this.txtRodD.Name = "txtRodD";
            this.txtRodD.Size = new System.Drawing.Size(94, 21);
            this.txtRodD.TabIndex = 3;
            this.txtRodD.Tag = "D, Setup 2: Rod B?";
            // 
            // LevelTest
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.txtRodD);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtRodB);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtRodC);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtRodA);
            this.Controls.Add(this.label2);
            this.Name = "LevelTest";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);
        }
    }
}
