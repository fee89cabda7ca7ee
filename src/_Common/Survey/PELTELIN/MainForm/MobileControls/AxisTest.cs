/*
 * Records an axis test for the active calibration. The user types or polls horizontal and vertical
 * angles, and each successful save adds one AxisTests row carrying the face shown in
 * txtTelescopeFace, which is set from the vertical angle. Once the stored direct and reverse
 * counts are equal, the control computes means, spreads and corrections, stores them as a remark
 * and shows them in the result labels. The face-sequence fields are rebuilt from the database by
 * UpdateObservationCounter after PageLoad and after every insert. PageSave uses them to refuse a
 * shot on the wrong face, and it drives the whole path: guards, validation, insert, counter
 * rebuild, then CalculateAxisResults.
 */
using System;
using System.Data;
using System.Windows.Forms;
using _Common.Survey.MainForm.MobileControls;


namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    partial class AxisTest : _MobileControl
    {

        protected _Application App;
        /// <summary>
        /// ID of the AxisTests row last loaded or inserted; empty when PageLoad finds no row, and
        /// passed to the desktop interface after a save.
        /// </summary>
        internal string LoadedAxisTestID = "";
        /// <summary>
        /// How many shots the current run has taken or still needs; rebuilt from stored rows by
        /// UpdateObservationCounter and stepped by Count_Increment in PageSave.
        /// </summary>
        private int Observation_Counter;
        /// <summary>
        /// Face of the current run while counting up, or the face expected next during a
        /// count-down; empty before the first shot of a sequence.
        /// </summary>
        private string Current_Telescope_Face = "";
        /// <summary>
        /// +1 while shots on the first face are counted up, -1 once the face has changed and the
        /// other face's shots are counted back down to balance.
        /// </summary>
        private int Count_Increment = 1;


        internal AxisTest(_Application app) :
            base(app)
        {
            App = app;
            InitializeComponent();

            // Reasserts the scaling mode and read-only state set in the designer; the number and
            // face boxes are filled only by code.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            
            txtNumber.ReadOnly = true;
            txtTelescopeFace.ReadOnly = true;

            // Runs after InitializeComponent, once the child controls exist.
            SetStandardControlEvents();
        }

        internal override void Activate(bool set_focus)
        {
            base.Activate(set_focus);
        }

        protected override void Control_GotFocus(object sender, EventArgs e)
        {
            // Once the test is complete (AXIS mode with nothing pending), any input box that gets
            // focus hands it to the message bar with a notice, so no more readings can be typed;
            // the message bar itself is left alone.
            if (!txtMessageBar.Focused && App.ActiveTestMode == "AXIS" && App.ActiveTestModePending == "")
            {
                MessageBarErrorMessage = "Test Complete!";
                txtMessageBar.Focus();
            }
            else
            {
                base.Control_GotFocus(sender, e);
            }
        }

        protected override void Control_LostFocus(object sender, EventArgs e)
        {
            Control c = sender as Control;
            if (c == null) { return; }

            string entry;

            // Each angle box is normalized only when it holds text, so an emptied box stays empty.
            switch (c.Name)
            {
                case "txtHorizontal":
                    entry = txtHorizontal.Text.Trim();
                    if (entry != "")
                    {
                        txtHorizontal.Text = App.FormatMethods.GetValidAngleDisplay(entry);
                    }
                    break;
                case "txtVertical":
                    entry = txtVertical.Text.Trim();
                    if (entry != "")
                    {
                        txtVertical.Text = App.FormatMethods.GetValidAngleDisplay(entry);
                        // The face is re-derived from the raw entry. During a count-down
                        // (Count_Increment < 0) a shot on the wrong face only raises a warning
                        // here; PageSave is where the save is refused.
                        txtTelescopeFace.Text = App.FormatMethods.GetTelescopeFaceFromAngle(entry);
                        if ((Current_Telescope_Face != "") && (Count_Increment < 0) &&
                            (txtTelescopeFace.Text != Current_Telescope_Face))
                        {
                            MessageBarErrorMessage = "Shot Must Be '" + Current_Telescope_Face + "'";
                        }

                    }
                    break;
                default:
                    break;
            }
        }

        protected override bool MessageBar_KeyPress(string keychar)
        {
            // Returns true when the key is handled: Enter leaves for the switchboard, 0 saves, 9
            // starts polling, and 3 and 6 are refused because stored readings cannot be deleted or
            // modified here; any other key returns false.
            switch (keychar)
            {
                case "\r":  // Enter key
                    App.MainForm.ShowMobileControl("Switchboard", true);
                    App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                    return true;

                case "0":
                    PageSave();
                    return true;

                case "3":
                    System.Windows.Forms.MessageBox.Show("Delete not allowed.", "EFB",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return true;

                case "6":
                    System.Windows.Forms.MessageBox.Show("Modify not allowed.", "EFB",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return true;

                case "9":
                    PagePoll();
                    return true;

                default:
                    return false;
            }

        }

        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            // Enter passes through unfiltered; in the two angle boxes any other key is limited to
            // digits, the decimal point and the space that separates degrees, minutes and seconds.
            if (e.KeyChar != '\r')
            {
                if (txtHorizontal.Focused)
                {
                    TextBox_KeyPress_Filtered(txtHorizontal, e, "0123456789. ");
                }
                else if (txtVertical.Focused)
                {
                    TextBox_KeyPress_Filtered(txtVertical, e, "0123456789. ");
                }
            }
        }

        protected override void TextBox_TextChanged(object sender, EventArgs e)
        {
            // The filter is chosen by focus rather than by sender, so text set by code while
            // neither box has focus passes through unfiltered.
            if (txtHorizontal.Focused)   // sender can be txtHorizontal or txtVertical
            {
                TextBox_TextChanged_Filtered(txtHorizontal, "0123456789. ");

            }
            else if (txtVertical.Focused)   // sender can be txtHorizontal or txtVertical
            {
                TextBox_TextChanged_Filtered(txtVertical, "0123456789. ");

            }
        }

        #region Data control event handlers
        internal void PageLoad(string axis_id_string)
        {

            try
            {

                // Cleared first so that a missing row or an exception leaves no stale ID behind.
                LoadedAxisTestID = "";

                System.Data.SqlServerCe.SqlCeDataReader dr = App.Data.AxisTests.CreatePrimaryDataReader(axis_id_string);

                // No row for the ID: blank all four fields and leave the face-sequence state as it
                // is.
                if (!App.Data.Read(dr))
                {
                    LoadedAxisTestID = "";
                    txtHorizontal.Text = "";
                    txtVertical.Text = "";
                    txtNumber.Text = "";
                    txtTelescopeFace.Text = "";
                    return;
                }

                LoadedAxisTestID = axis_id_string;
                txtNumber.Text = "";

                // Degrees, minutes and seconds are stored in separate columns and joined with
                // spaces into the same form GetValidAngleDisplay receives from the keyboard.
                string DegStr = App.Data.AxisTests.GetString(dr, "HorizDeg");
                string MinStr = App.Data.AxisTests.GetString(dr, "HorizMin");
                string SecStr = App.Data.AxisTests.GetString(dr, "HorizSec");
                txtHorizontal.Text = App.FormatMethods.GetValidAngleDisplay(DegStr + " " + MinStr + " " + SecStr);

                DegStr = App.Data.AxisTests.GetString(dr, "VertDeg");
                MinStr = App.Data.AxisTests.GetString(dr, "VertMin");
                SecStr = App.Data.AxisTests.GetString(dr, "VertSec");
                txtVertical.Text = App.FormatMethods.GetValidAngleDisplay(DegStr + " " + MinStr + " " + SecStr);

                txtTelescopeFace.Text = App.Data.AxisTests.GetString(dr, "TelescopeOrient");

                App.Data.CloseAndDispose(dr);
                // Rebuilds the face-sequence state from every row of the active calibration, which
                // also refills txtNumber with the current imbalance.
                UpdateObservationCounter();

            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }

        }

        internal override void PageSave()
        {

            // Names the stage reached, so the exception log in the catch block shows where a save
            // failed.
            string diagString = "Save Initialize";

            try
            {
                // A finished test accepts no more saves.
                if ((App.ActiveTestMode == "AXIS") && (App.ActiveTestModePending == ""))
                {
                    SetMessageBarText("Test Complete!");
                    return;
                }

                string calibrationID = App.ActiveCalibrationID;
                // Both empty and -1 mean no calibration is active.
                if ((calibrationID == "") || (calibrationID == "-1"))
                {
                    SetMessageBarText("No Calibration!");
                    return;
                }

                int save_deg, save_min;
                double save_sec;

                // Increment observation counter and validate telescope face.
                diagString = "Validation";
                // Worked case: three D shots give counter 3, increment +1, face D. A fourth shot
                // on R flips the increment to -1 and the expected face to R without changing the
                // counter, and from then on only R shots are accepted until the counts balance.
                if (Current_Telescope_Face != "")
                {
                    if ((Count_Increment < 0) && (txtTelescopeFace.Text != Current_Telescope_Face))
                    {
                        MessageBarErrorMessage = "Shot Must Be '" + Current_Telescope_Face + "'";
                        return;
                    }
                    if (txtTelescopeFace.Text != Current_Telescope_Face)
                    {
                        Count_Increment = -1;
                        Current_Telescope_Face = txtTelescopeFace.Text;
                    }
                    else
                    {
                        Observation_Counter = Observation_Counter + Count_Increment;
                    }
                }
                else
                {
                    // First shot of a sequence: it fixes the face and starts counting up from 1.
                    Current_Telescope_Face = txtTelescopeFace.Text;
                    Count_Increment = 1;
                    Observation_Counter = 1;
                }

                // PageLoading stays true only while the record is written; the catch block below
                // sets it back too.
                App.MainForm.PageLoading = true;

                string time_stamp_string = DateTime.Now.ToString();
                // Shows the locally stepped count; UpdateObservationCounter overwrites it from the
                // stored rows after the insert.
                txtNumber.Text = Observation_Counter.ToString();

                // Add a new record
                diagString = "Save Record";
                System.Data.SqlServerCe.SqlCeResultSet rs = App.Data.AxisTests.CreatePrimaryResultSet();
                System.Data.SqlServerCe.SqlCeUpdatableRecord rec = rs.CreateRecord();
                App.Data.AxisTests.SetInteger(rec, "Calibration_ID", calibrationID);
                App.Data.AxisTests.SetDateTime(rec, "TimeStamp", time_stamp_string);
                App.Data.AxisTests.SetString(rec, "TelescopeOrient", txtTelescopeFace.Text);
                // convert to deg.,min.,sec. and save
                App.FormatMethods.DisplayAngleToComponents(txtHorizontal.Text, out save_deg, out save_min, out save_sec);
                App.Data.AxisTests.SetInteger(rec, "HorizDeg", save_deg);
                App.Data.AxisTests.SetInteger(rec, "HorizMin", save_min);
                App.Data.AxisTests.SetDouble(rec, "HorizSec", save_sec);
                App.FormatMethods.DisplayAngleToComponents(txtVertical.Text, out save_deg, out save_min, out save_sec);
                App.Data.AxisTests.SetInteger(rec, "VertDeg", save_deg);
                App.Data.AxisTests.SetInteger(rec, "VertMin", save_min);
                App.Data.AxisTests.SetDouble(rec, "VertSec", save_sec);
                // Positioning on the inserted row lets the next line read the ID the database
                // assigned to it.
                rs.Insert(rec, System.Data.SqlServerCe.DbInsertOptions.PositionOnInsertedRow);
                LoadedAxisTestID = App.Data.AxisTests.GetString(rs, "ID");
                App.Data.CloseAndDispose(rs);

                diagString = "Update  Counter";
                // Recomputes the sequence from the database including the new row; equal direct
                // and reverse counts leave counter 0 and increment +1, which is what the
                // completion test below checks.
                UpdateObservationCounter();

                App.MainForm.PageLoading = false;
                MessageBarErrorMessage = "Saved";

                // Example: stored D,D,R,R gives 2 and 2, so the results are calculated, then the
                // sequence state and ActiveTestModePending are cleared, which in AXIS mode makes
                // later saves and focus changes report the test complete. The same 0 and +1 also
                // follow when the calibration ID does not parse or no reader is returned.
                if ((Observation_Counter == 0) && (Count_Increment == 1))
                {
                    diagString = "Calculate Results";
                    CalculateAxisResults();
                    Observation_Counter = 0;
                    Count_Increment = 1;
                    Current_Telescope_Face = "";
                    App.ActiveTestModePending = "";
                    txtNumber.Text = "";
                    txtTelescopeFace.Text = "";
                }

                diagString = "Update Interface";
                // Tells the desktop interface which calibration and row to show.
                string params_str = "Calibration:CalibrationID=" + calibrationID;
                params_str = params_str + ",AxisTestID=" + LoadedAxisTestID;
                App.MainForm.LoadDesktopInterfaceItem(params_str);

                txtMessageBar.Focus();
                // Shows the pending message once and clears it: either Saved or the result status
                // set by CalculateAxisResults.
                if (MessageBarErrorMessage != "")
                {
                    SetMessageBarText(MessageBarErrorMessage);
                    MessageBarErrorMessage = "";
                }

            }
            catch (Exception e)
            {
                // PageLoading is reset first so a failed save does not leave it set.
                App.MainForm.PageLoading = false;
                // Logging and the message box have their own guard, so a failure while reporting
                // still shows the stage reached.
                try
                {
                    App.PollingLog_AddExceptionLog(e.StackTrace, e.Message, "AxisTest", "PageSave", diagString);
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
                catch (Exception f)
                {
                    System.Windows.Forms.MessageBox.Show("Exception in error handling @ " + diagString + ": " + f.Message);
                }
            }
        }

        internal override void PagePoll()
        {

            // Polling needs both an active calibration and an active segment; StartPolling is
            // given HV, and PollingFinished reads back the horizontal and vertical components.
            string segment_id = App.ActiveSegmentID;
            string calibrationID = App.ActiveCalibrationID;
            if ((calibrationID == "") || (calibrationID == "-1"))
            {
                SetMessageBarText("No Calibration!");
                return;
            }

            if ((segment_id == "") || (segment_id == "-1"))
            {
                SetMessageBarText("ERROR No Header!");
                return;
            }

            StartPolling("HV");
        }

        /// <summary>
        /// Runs when polling finishes. It fills the angle fields and derives the face from the
        /// vertical reading, and it does not save; with no status text the message bar's focus
        /// logic then shows "Test Complete!" for a completed test.
        /// </summary>
        protected override void PollingFinished()
        {
            // Each polled angle is rebuilt from its degree, minute and second parts, and the face
            // comes from the formatted vertical text, as in Control_LostFocus for typed input.
            string horiz_angle = App.FormatMethods.HandHeldAngleDisplay(Polling.HDeg.ToString(), Polling.HMin.ToString(), Polling.HSec.ToString());
            txtHorizontal.Text = horiz_angle;

            string vert_angle = App.FormatMethods.HandHeldAngleDisplay(Polling.VDeg.ToString(), Polling.VMin.ToString(), Polling.VSec.ToString());
            txtVertical.Text = vert_angle;

            txtTelescopeFace.Text = App.FormatMethods.GetTelescopeFaceFromAngle(txtVertical.Text);
        }

        #endregion

        /// <summary>
        /// Computes the results in two passes over the calibration's AxisTests rows, ordered by
        /// face, then time. Angles are in seconds, where 1296000 is a full circle, 648000 half and
        /// 324000 a quarter. The first pass sums and ranges readings per face, the second sums
        /// squared deviations from the floored means, and the output goes to a remark, the labels
        /// and MessageBarErrorMessage. It returns with no output if the calibration ID does not
        /// parse, a reader is not created, or either face has no rows.
        /// </summary>
        protected void CalculateAxisResults()
        {

            int calib_id;
            if (!App.FormatMethods.IntTryParse(App.ActiveCalibrationID, out calib_id))
                return;

            string sql_string = "SELECT * FROM AxisTests WHERE Calibration_ID=@Calibration_ID ORDER BY TelescopeOrient ASC, TimeStamp ASC";
            System.Data.SqlServerCe.SqlCeDataReader dr = App.Data.CreateDataReader(App.Data.AxisTests, sql_string, "Calibration_ID", calib_id);
            if (dr == null)
                return;
            double sum_straight, sum_horiz_offset, sum_horiz_offset_corr, sum_vert_offset;
            double horiz_high_value, horiz_low_value, vert_high_value, vert_low_value;
            double temp_angle;
            int straight_rollovers, reverse_rollovers;
            int straight_count, reverse_count;
            sum_straight = 0;
            sum_vert_offset = 0;
            sum_horiz_offset = 0;
            sum_horiz_offset_corr = 0;
            // Low values start at a full circle and high values at 0, so the first reading of each
            // face sets both.
            horiz_low_value = 1296000D;
            horiz_high_value = 0;
            vert_low_value = 1296000D;
            vert_high_value = 0;
            straight_rollovers = 0;
            reverse_rollovers = 0;
            straight_count = 0;
            reverse_count = 0;

            string hd_str, hm_str, hs_str, g_angle_str, vd_str, vm_str, vs_str, s_angle_str;
            // Rows whose face is D count as direct; every other face value is treated as reverse.
            while (dr.Read())
            {
                hd_str = App.Data.AxisTests.GetString(dr, "HorizDeg");
                hm_str = App.Data.AxisTests.GetString(dr, "HorizMin");
                hs_str = App.Data.AxisTests.GetString(dr, "HorizSec");
                g_angle_str = hd_str + " " + hm_str + " " + hs_str;
                temp_angle = App.ConversionMethods.DisplayAngleToSeconds(g_angle_str);

                vd_str = App.Data.AxisTests.GetString(dr, "VertDeg");
                vm_str = App.Data.AxisTests.GetString(dr, "VertMin");
                vs_str = App.Data.AxisTests.GetString(dr, "VertSec");
                s_angle_str = vd_str + " " + vm_str + " " + vs_str;

                if (App.Data.AxisTests.GetString(dr, "TelescopeOrient") == "D") // Direct
                {
                    if (temp_angle > horiz_high_value)
                    {
                        horiz_high_value = temp_angle;
                    }
                    if (temp_angle < horiz_low_value)
                    {
                        horiz_low_value = temp_angle;
                    }
                    // Readings below half a circle are counted so they can be lifted by a full
                    // circle if this face's readings turn out to straddle zero.
                    if (temp_angle < 648000)
                    {
                        straight_rollovers++;
                    }
                    sum_straight = sum_straight + temp_angle;
                    // Direct rows also total their vertical angle in sum_vert_offset.
                    sum_vert_offset = sum_vert_offset + App.ConversionMethods.DisplayAngleToSeconds(s_angle_str);
                    straight_count++;
                }
                else // Reverse (R)
                {
                    // For reverse rows the vert_* range holds horizontal readings, while
                    // sum_horiz_offset totals the horizontal angle and sum_horiz_offset_corr the
                    // vertical one.
                    if (temp_angle > vert_high_value)
                    {
                        vert_high_value = temp_angle;
                    }
                    if (temp_angle < vert_low_value)
                    {
                        vert_low_value = temp_angle;
                    }
                    if (temp_angle < 648000)
                    {
                        reverse_rollovers++;
                    }
                    sum_horiz_offset = sum_horiz_offset + App.ConversionMethods.DisplayAngleToSeconds(g_angle_str);
                    sum_horiz_offset_corr = sum_horiz_offset_corr + App.ConversionMethods.DisplayAngleToSeconds(s_angle_str);
                    reverse_count++;
                }
            }
            App.Data.CloseAndDispose(dr);

            // Both faces need at least one row, or no result is written and no message is set.
            if ((straight_count < 1) || (reverse_count < 1))
            {
                return;
            }

            bool horiz_rollover = false;
            // A spread over a quarter circle means the readings wrap through zero. Example: direct
            // readings 1295990 and 10 spread by 1295980, one is below half a circle, so the sum
            // becomes 1296000 + 1296000 and the mean 1296000, which the wrap step further down
            // turns into 0.
            if (horiz_high_value - horiz_low_value > 324000)
            {
                horiz_rollover = true;
                sum_straight = sum_straight + (1296000 * straight_rollovers);
            }

            bool vert_rollover = false;
            if (vert_high_value - vert_low_value > 324000)
            {
                vert_rollover = true;
                sum_horiz_offset = sum_horiz_offset + (1296000 * reverse_rollovers);
            }

            // Means floored to whole seconds: direct horizontal, direct vertical, reverse
            // horizontal and reverse vertical, in that order.
            double avg_straight = Math.Floor(sum_straight / straight_count);
            double avg_straight_H_minutes = Math.Floor(sum_vert_offset / straight_count);
            double avg_horiz_offset = Math.Floor(sum_horiz_offset / reverse_count);
            double avg_horiz_offset_corr = Math.Floor(sum_horiz_offset_corr / reverse_count);

            double sum_sqr_straight, sum_sqr_horiz_offset, sum_sqr_horiz_min, sum_sqr_horiz_min_corr;
            sum_sqr_straight = 0;
            sum_sqr_horiz_offset = 0;
            sum_sqr_horiz_min = 0;
            sum_sqr_horiz_min_corr = 0;
            // The counts are rebuilt in the second pass, which is why the reader is created again:
            // a data reader only moves forward.
            straight_count = 0;
            reverse_count = 0;

            dr = App.Data.CreateDataReader(App.Data.AxisTests, sql_string, "Calibration_ID", calib_id);
            if (dr == null)
                return;
            while (dr.Read())
            {
                hd_str = App.Data.AxisTests.GetString(dr, "HorizDeg");
                hm_str = App.Data.AxisTests.GetString(dr, "HorizMin");
                hs_str = App.Data.AxisTests.GetString(dr, "HorizSec");
                g_angle_str = hd_str + " " + hm_str + " " + hs_str;
                temp_angle = App.ConversionMethods.DisplayAngleToSeconds(g_angle_str);

                vd_str = App.Data.AxisTests.GetString(dr, "VertDeg");
                vm_str = App.Data.AxisTests.GetString(dr, "VertMin");
                vs_str = App.Data.AxisTests.GetString(dr, "VertSec");
                s_angle_str = vd_str + " " + vm_str + " " + vs_str;
                if (App.Data.AxisTests.GetString(dr, "TelescopeOrient") == "D")
                {
                    // The same full-circle lift as in the first pass keeps each deviation measured
                    // against the lifted mean.
                    if (temp_angle < 648000)
                    {
                        if (horiz_rollover)
                        {
                            temp_angle = temp_angle + 1296000;
                        }
                    }
                    sum_sqr_straight = sum_sqr_straight + Math.Pow((temp_angle - avg_straight), 2);
                    sum_sqr_horiz_offset = sum_sqr_horiz_offset + Math.Pow((App.ConversionMethods.DisplayAngleToSeconds(s_angle_str) - avg_straight_H_minutes), 2);
                    straight_count++;

                }
                else // Reverse (R)
                {
                    if (temp_angle < 648000)
                    {
                        if (vert_rollover)
                        {
                            temp_angle = temp_angle + 1296000;
                        }
                    }
                    sum_sqr_horiz_min = sum_sqr_horiz_min + Math.Pow((temp_angle - avg_horiz_offset), 2);
                    sum_sqr_horiz_min_corr = sum_sqr_horiz_min_corr + Math.Pow((App.ConversionMethods.DisplayAngleToSeconds(s_angle_str) - avg_horiz_offset_corr), 2);
                    reverse_count++;
                }
            }
            App.Data.CloseAndDispose(dr);

            // Sample standard deviations in seconds (divisor n - 1), each capped at 99.9; the 99.9
            // defaults stay when neither face has more than one row.
            double straight_SD = 99.9;
            double horiz_offset_SD = 99.9;
            double horiz_offset_corr_SD = 99.9;
            double horiz_min_corr_SD = 99.9;
            if ((straight_count > 1) || (reverse_count > 1))
            {
                straight_SD = Math.Sqrt(sum_sqr_straight / (straight_count - 1));
                if (straight_SD > 99.9)
                {
                    straight_SD = 99.9;
                }

                horiz_offset_SD = Math.Sqrt(sum_sqr_horiz_offset / (straight_count - 1));
                if (horiz_offset_SD > 99.9)
                {
                    horiz_offset_SD = 99.9;
                }

                horiz_offset_corr_SD = Math.Sqrt(sum_sqr_horiz_min / (reverse_count - 1));
                if (horiz_offset_corr_SD > 99.9)
                {
                    horiz_offset_corr_SD = 99.9;
                }

                horiz_min_corr_SD = Math.Sqrt(sum_sqr_horiz_min_corr / (reverse_count - 1));
                if (horiz_min_corr_SD > 99.9)
                {
                    horiz_min_corr_SD = 99.9;
                }
            }

            // Brings lifted means back into the range from 0 to under a full circle.
            if (avg_straight >= 1296000)
            {
                avg_straight = avg_straight - 1296000;
            }
            if (avg_horiz_offset >= 1296000)
            {
                avg_horiz_offset = avg_horiz_offset - 1296000;
            }

            // The direct horizontal mean turned by half a circle; the reverse horizontal mean is
            // compared against it.
            double temp_horiz_value = avg_straight;
            if (temp_horiz_value < 648000)
            {
                temp_horiz_value = temp_horiz_value + 648000;
            }
            else
            {
                temp_horiz_value = temp_horiz_value - 648000;
            }

            // The difference is wrapped into plus or minus half a circle, then halved and capped
            // at plus or minus 999.9. Example: a direct mean of 36000 turns into 684000; a reverse
            // mean of 684020 gives a difference of 20 and cor_horiz 10.
            double horiz_diff = avg_horiz_offset - temp_horiz_value;
            if (horiz_diff > 648000)
            {
                horiz_diff = horiz_diff - 1296000;
            }
            else if (horiz_diff < -648000)
            {
                horiz_diff = horiz_diff + 1296000;
            }
            double cor_horiz = horiz_diff / 2;
            if (cor_horiz > 999.9)
            {
                cor_horiz = 999.9;
            }
            else if (cor_horiz < -999.9)
            {
                cor_horiz = -999.9;
            }

            // Half of what the two vertical means fall short of a full circle, capped at plus or
            // minus 999.9. Example: 324000 direct and 972010 reverse give (1296000 - 972010 -
            // 324000) / 2 = -5.
            double cor_vert = (1296000 - avg_horiz_offset_corr - avg_straight_H_minutes) / 2;
            if (cor_vert > 999.9)
            {
                cor_vert = 999.9;
            }
            else if (cor_vert < -999.9)
            {
                cor_vert = -999.9;
            }

            string HDStr = App.FormatMethods.DisplayAngleFromSeconds(avg_straight);
            string VDStr = App.FormatMethods.DisplayAngleFromSeconds(avg_straight_H_minutes);
            string HRStr = App.FormatMethods.DisplayAngleFromSeconds(avg_horiz_offset);
            string VRStr = App.FormatMethods.DisplayAngleFromSeconds(avg_horiz_offset_corr);

            // The remark is one line of fixed-width fields built with the FixedLength helpers,
            // whose last argument sets the width; N is the direct row count from the second pass.
            string remark = "Axis Test;   N: " + App.FormatMethods.FixedLengthRight(straight_count.ToString(), " ", 2) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            remark = remark + App.FormatMethods.FixedLengthLeft("HD ", " ", 3) + App.FormatMethods.FixedLengthRight(HDStr, " ", 9) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            // The SD after each angle pairs as follows: HD with straight_SD, HR with
            // horiz_offset_corr_SD, VD with horiz_offset_SD and VR with horiz_min_corr_SD; the
            // labels below keep the same pairing.
            remark = remark + App.FormatMethods.FixedLengthLeft("SD", " ", 2) + App.FormatMethods.FixedLengthRight(straight_SD.ToString("#0.0"), " ", 4) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            remark = remark + App.FormatMethods.FixedLengthLeft("HR ", " ", 3) + App.FormatMethods.FixedLengthRight(HRStr, " ", 9) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            remark = remark + App.FormatMethods.FixedLengthLeft("SD", " ", 2) + App.FormatMethods.FixedLengthRight(horiz_offset_corr_SD.ToString("#0.0"), " ", 4) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            remark = remark + App.FormatMethods.FixedLengthLeft("VD ", " ", 3) + App.FormatMethods.FixedLengthRight(VDStr, " ", 9) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            remark = remark + App.FormatMethods.FixedLengthLeft("SD", " ", 2) + App.FormatMethods.FixedLengthRight(horiz_offset_SD.ToString("#0.0"), " ", 4) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            remark = remark + App.FormatMethods.FixedLengthLeft("VR ", " ", 3) + App.FormatMethods.FixedLengthRight(VRStr, " ", 9) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            remark = remark + App.FormatMethods.FixedLengthLeft("SD", " ", 2) + App.FormatMethods.FixedLengthRight(horiz_min_corr_SD.ToString("#0.0"), " ", 4) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            remark = remark + App.FormatMethods.FixedLengthLeft("COR H", " ", 5) + App.FormatMethods.FixedLengthRight(cor_horiz.ToString("#0.0"), " ", 6) + App.FormatMethods.FixedLengthLeft("", " ", 1);
            remark = remark + App.FormatMethods.FixedLengthLeft("V", " ", 1) + App.FormatMethods.FixedLengthRight(cor_vert.ToString("#0.0"), " ", 6);

            WriteResultsToRemark(remark);

            lblTest.Text = "R: AXIS TEST";
            lblCount.Text = "N: " + straight_count.ToString();
            lblHD.Text = "HD: " + HDStr;
            lblHDSD.Text = "SD: " + straight_SD.ToString("#0.0");
            lblHR.Text = "HR: " + HRStr;
            lblHRSD.Text = "SD: " + horiz_offset_corr_SD.ToString("#0.0");
            lblVD.Text = "VD: " + VDStr;
            lblVDSD.Text = "SD: " + horiz_offset_SD.ToString("#0.0");
            lblVR.Text = "VR: " + VRStr;
            lblVRSD.Text = "SD: " + horiz_min_corr_SD.ToString("#0.0");
            lblCorH.Text = "COR  H: " + cor_horiz.ToString("#0.0");
            lblCorV.Text = "V: " + cor_vert.ToString("#0.0");

            // Any spread above 3 seconds, or a correction above 10 in either direction, flags the results.
            if ((straight_SD > 3) || (horiz_offset_SD > 3) || (horiz_offset_corr_SD > 3) || (horiz_min_corr_SD > 3) ||
               (Math.Abs(cor_horiz) > 10) || (Math.Abs(cor_vert) > 10))
            {
                // PageSave shows this message after the calculation returns.
                MessageBarErrorMessage = "CHECK RESULTS!";
            }
            else
            {
                MessageBarErrorMessage = "Test Complete!";
            }

        }

        /// <summary>
        /// Stores the result text as a Remarks row referenced to the active calibration, and leaves
        /// the remark reference, remark ID and bookmark set on App.
        /// </summary>
        protected void WriteResultsToRemark(string remark_text)
        {
            // save the results to the Remark table
            App.ActiveRemarkRefTable = App.Data.Calibrations.TableID;
            App.ActiveRemarkRefID = App.ActiveCalibrationID;
            string time_stamp_string = DateTime.Now.ToString();

            System.Data.SqlServerCe.SqlCeResultSet rs = App.Data.Remarks.CreatePrimaryResultSet();
            System.Data.SqlServerCe.SqlCeUpdatableRecord rec = rs.CreateRecord();
            // XRef_ID is built from the reference table ID and calibration ID assigned just above.
            App.Data.Remarks.SetInteger(rec, "XRef_ID", App.ActiveRemarkRefTable + App.ActiveRemarkRefID);
            App.Data.Remarks.SetDateTime(rec, "TimeStamp", time_stamp_string);
            App.Data.Remarks.SetString(rec, "Comment", remark_text);
            rs.Insert(rec, System.Data.SqlServerCe.DbInsertOptions.PositionOnInsertedRow);
            App.ActiveRemarkID = App.Data.Setups.GetString(rs, "ID");
            App.Data.CloseAndDispose(rs);

            // recent item
            string params_str = "Calibration:CalibrationID=" + App.ActiveRemarkRefID;
            params_str = params_str + ",RemarkID=" + App.ActiveRemarkID;

            // The new remark is appended to the recent pages and the bookmark moved to it, the
            // last entry.
            App.OBSPages.Add(params_str);
            App.OBSBookmark = App.OBSPages.Count - 1;

        }

        /// <summary>
        /// Blanks every result label; CalculateAxisResults is what fills them.
        /// </summary>
        internal void ClearTestResults()
        {
            lblTest.Text = "";
            lblCount.Text = "";
            lblHD.Text = "";
            lblHDSD.Text = "";
            lblHR.Text = "";
            lblHRSD.Text = "";
            lblVD.Text = "";
            lblVDSD.Text = "";
            lblVR.Text = "";
            lblVRSD.Text = "";
            lblCorH.Text = "";
            lblCorV.Text = "";
        }

        /// <summary>
        /// Rebuilds the face-sequence fields from the calibration's stored rows in time order. It
        /// first resets them to the completed state (counter 0, increment +1, no face), which stays
        /// if the calibration ID does not parse, no reader is returned, or the direct and reverse
        /// counts are equal.
        /// </summary>
        private void UpdateObservationCounter()
        {

            txtNumber.Text = "";
            Observation_Counter = 0;
            Count_Increment = 1;
            Current_Telescope_Face = "";

            int calib_id;
            if (!App.FormatMethods.IntTryParse(App.ActiveCalibrationID, out calib_id))
                return;

            string sql_string = "SELECT * FROM AxisTests WHERE Calibration_ID=@Calibration_ID ORDER BY TimeStamp ASC";
            System.Data.SqlServerCe.SqlCeDataReader dr = App.Data.CreateDataReader(App.Data.AxisTests, sql_string, "Calibration_ID", calib_id);
            if (dr == null)
                return;

            // count direct and reverse observations
            int straight_count, reverse_count;
            straight_count = 0;
            reverse_count = 0;
            string telescope_orient = "";
            string previous_orient = "";
            bool first_reverse = false;

            while (dr.Read())
            {
                telescope_orient = App.Data.AxisTests.GetString(dr, "TelescopeOrient");
                // first_reverse becomes true at the first change of face between consecutive rows,
                // in either direction.
                if ((previous_orient != "") && (telescope_orient != previous_orient))
                {
                    first_reverse = true;
                }
                if (telescope_orient == "D") // Direct
                {
                    straight_count++;
                }
                else // Reverse (R)
                {
                    reverse_count++;
                }
                previous_orient = telescope_orient;
            }
            App.Data.CloseAndDispose(dr);

            if (straight_count == reverse_count)
            {
                return;
            }

            // After a face change the remaining shots are counted down.
            if (first_reverse)
            {
                Count_Increment = -1;
            }

            // update controls
            if (straight_count > reverse_count)
            {
                // The counter is the imbalance. Example: D,D,D,R gives 3 and 1, so the counter is
                // 2, the increment -1 and the expected face R; D,D,D with no change gives counter
                // 3 and face D.
                Observation_Counter = straight_count - reverse_count;
                if (first_reverse)
                {
                    Current_Telescope_Face = "R";
                }
                else
                {
                    Current_Telescope_Face = "D";
                }
            }
            else
            {
                Observation_Counter = reverse_count - straight_count;
                // With more reverse rows the faces swap roles: after a change the expected face is
                // D, otherwise the run is still on R.
                if (first_reverse)
                {
                    Current_Telescope_Face = "D";
                }
                else
                {
                    Current_Telescope_Face = "R";
                }
            }
            txtNumber.Text = Observation_Counter.ToString();


        }

    }
}
