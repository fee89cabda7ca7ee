/*
 * Provides a handheld screen for entering, showing and saving one instrument calibration record
 * within the active survey segment. The constructor sets input length limits and wires the make
 * and model lists so that choosing a make rebuilds the model list, and choosing a model fills in
 * the EDM error, EDM ppm and stadia defaults from the settings XML. Keystrokes are filtered by the
 * focused box, and numeric boxes are checked and blanked if invalid when focus leaves them.
 * PageLoad shows a stored calibration and infers its test mode from its non-deleted axis or level
 * tests. PageSave inserts a new row under the active segment, updates the application's active IDs
 * and page history, clears child screens and may open a test page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Data.Common;
using System.Xml;
using System.Data.SqlServerCe;

using _Common.Survey.Helpers;
using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    /// <summary>
    /// Mobile control for one calibration record; it reads and writes through App.Data and its
    /// make, model and test mode lists come from App.Settings_XML.
    /// </summary>
    internal class Calibration : _MobileControl
    {
        /// <summary>
        /// Application context that supplies data access, settings XML, formatting helpers, the
        /// main form and the shared "active" state.
        /// </summary>
        protected _Application App;

        /// <summary>
        /// Segment of the calibration shown on screen; it is empty when nothing is loaded, and it
        /// is set by PageLoad or PageSave.
        /// </summary>
        internal string LoadedSegmentID = "";
        /// <summary>
        /// ID of the calibration shown on screen; PageLoad resets it to empty before reading, so a
        /// failed lookup leaves it empty.
        /// </summary>
        internal string LoadedCalibrationID = "";

        /// <summary>
        /// Comment text kept in memory apart from the boxes; the "C" key shows it, PageSave writes
        /// it to the Comment column, and ClearComment empties it.
        /// </summary>
        internal string CalibrationComment = "";

        /// <summary>
        /// Builds the designer controls first, then applies the field limits and handlers below.
        /// </summary>
        internal Calibration(_Application app) : base(app)
        {
            App = app;
            InitializeComponent();
            AutoScaleMode = AutoScaleMode.Inherit;

            //set max lengths for various controls
            txtTemperature.MaxLength = 3;
            // These limits are set after InitializeComponent, so they take precedence over any
            // designer value; weather code is also 6 in the designer.
            txtPressure.MaxLength = 4;
            txtWeatherCode.MaxLength = 6;
            txtObserver.MaxLength = 3;
            txtNotekeeper.MaxLength = 3;
            txtRodmen.MaxLength = 11;
            txtEDMError.MaxLength = 2;
            txtEDMppm.MaxLength = 2;
            txtStadia.MaxLength = 3;
            txtSerialNo.MaxLength = 10;

            // The two handlers cascade: a make change rebuilds the model list and selects index 0,
            // which fires the model handler to fill the defaults.
            cboMake.SelectedIndexChanged += new EventHandler(cboMake_SelectedIndexChanged);
            cboModel.SelectedIndexChanged += new EventHandler(cboModel_SelectedIndexChanged);

            SetStandardControlEvents();
        }

        /// <summary>
        /// Fills the test mode and make lists from settings; items are added to whatever the combos
        /// already hold.
        /// </summary>
        internal override void InitializeControl()
        {
            string[] TestModes = new string[] { "" };
            // The comma list is split without trimming, so "Axis, Level" would give " Level" with
            // a leading space; a missing node makes SelectSingleNode return null and this line
            // throw.
            TestModes = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/Calibration/TestMode").InnerText.Split(',');
            foreach (string TestMode in TestModes)
            {
                cboTestMode.Items.Add(TestMode);
            }

            XmlNodeList Makes = App.Settings_XML.SelectNodes(
                "/EFBMetaData/HandheldForms/Calibration/Make");
            foreach (XmlNode MakeNode in Makes)
            {
                // Every Make node needs a name attribute; that value is also what the make handler
                // matches in its XPath.
                cboMake.Items.Add(MakeNode.Attributes["name"].Value);
            }
        }

        /// <summary>
        /// Clears the base comment state as well as this screen's own comment text.
        /// </summary>
        internal override void ClearComment()
        {
            base.ClearComment();
            CalibrationComment = "";
        }

        internal override void Activate(bool set_focus)
        {
            base.Activate(set_focus);
        }

        protected override void Control_GotFocus(object sender, EventArgs e)
        {
            base.Control_GotFocus(sender, e);
        }

        /// <summary>
        /// When one of the numeric boxes loses focus, its text is checked with the matching
        /// Validate method; valid text is kept and invalid text is replaced with an empty string.
        /// </summary>
        protected override void Control_LostFocus(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null) return;

            switch (control.Name)
            {
                case "txtTemperature":
                    //[temperature:999]
                    string Temperature = txtTemperature.Text;
                    if (ValidateTemperature(Temperature))
                    {
                        txtTemperature.Text = Temperature;
                    }
                    else
                    {
                        txtTemperature.Text = "";
                    }
                    break;
                case "txtPressure":
                    //[pressure:9999]
                    string Pressure = txtPressure.Text;
                    if (ValidatePressure(Pressure))
                    {
                        txtPressure.Text = Pressure;
                    }
                    else
                    {
                        txtPressure.Text = "";
                    }
                    break;
                case "txtEDMError":
                    //[edm_err:99]
                    string EDMError = txtEDMError.Text;
                    if (ValidateEDMError(EDMError))
                    {
                        txtEDMError.Text = EDMError;
                    }
                    else
                    {
                        txtEDMError.Text = "";
                    }
                    break;
                case "txtEDMppm":
                    //[edm_ppm:99]
                    string EDMppm = txtEDMppm.Text;
                    if (ValidateEDMppm(EDMppm))
                    {
                        txtEDMppm.Text = EDMppm;
                    }
                    else
                    {
                        txtEDMppm.Text = "";
                    }
                    break;
                case "txtStadia":
                    //[stadia_factor:999]
                    string StadiaFactor = txtStadia.Text;
                    if (ValidateStadia(StadiaFactor))
                    {
                        txtStadia.Text = StadiaFactor;
                    }
                    else
                    {
                        txtStadia.Text = "";
                    }
                    break;
                // Weather code, observer, note keeper, rodmen and serial number are not checked on
                // leaving; they rely only on the key and text filters.
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles message bar keys; true means the key was consumed, and false is returned for any
        /// key or state not matched below.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            switch (keychar)
            {
                // Enter leaves this screen for the Switchboard, both on the handheld and in the
                // desktop interface.
                case "\r":
                    App.MainForm.ShowMobileControl("Switchboard", true);
                    App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                    return true;
                case "1":
                    PageBack();
                    return true;
                case "2":
                    PageForward();
                    return true;
                case "0":
                    PageSave();
                    return true;
                case "C":
                    App.MainForm.ShowComment("Calibration", CalibrationComment);
                    return true;
                // "A" acts only when test mode index 0 is selected, moving it to index 1; from any
                // other index it falls through and returns false.
                case "A":
                    if (cboTestMode.SelectedIndex == 0)
                    {
                        cboTestMode.SelectedIndex = 1;
                        return true;
                    }
                    break;
                // "L" cycles the test mode index 0 to 2 to 1 to 0; for example, three presses
                // starting at 0 give 2, 1, then 0. With nothing selected (-1) the key is not
                // consumed.
                case "L":
                    if (cboTestMode.SelectedIndex == 0)
                    {
                        cboTestMode.SelectedIndex = 2;
                        return true;
                    }
                    else if (cboTestMode.SelectedIndex == 2)
                    {
                        cboTestMode.SelectedIndex = 1;
                        return true;
                    }
                    else if (cboTestMode.SelectedIndex == 1)
                    {
                        cboTestMode.SelectedIndex = 0;
                        return true;
                    }
                    break;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Enter passes through unfiltered so it can reach the message bar logic; any other key is
        /// checked against the allowed characters for whichever box has focus.
        /// </summary>
        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar != '\r')
            {
                if (txtTemperature.Focused)
                {
                    TextBox_KeyPress_Filtered(txtTemperature, e, "1234567890");
                }
                else if (txtPressure.Focused)
                {
                    TextBox_KeyPress_Filtered(txtPressure, e, FILTER_PRESSURE);
                }
                else if (txtWeatherCode.Focused)
                {
                    TextBox_KeyPress_Filtered(txtWeatherCode, e, FILTER_WEATHER_CODE);
                }
                else if (txtObserver.Focused)
                {
                    // Observer and note keeper accept only uppercase letters A to Z; with
                    // MaxLength 3 these are initials.
                    TextBox_KeyPress_Filtered(txtObserver, e, "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
                }
                else if (txtNotekeeper.Focused)
                {
                    TextBox_KeyPress_Filtered(txtNotekeeper, e, "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
                }
                else if (txtRodmen.Focused)
                {
                    TextBox_KeyPress_Filtered(txtRodmen, e, FILTER_RODMEN);
                }
                else if (txtEDMError.Focused)
                {
                    TextBox_KeyPress_Filtered(txtEDMError, e, "1234567890");
                }
                else if (txtEDMppm.Focused)
                {
                    TextBox_KeyPress_Filtered(txtEDMppm, e, "1234567890");
                }
                else if (txtStadia.Focused)
                {
                    TextBox_KeyPress_Filtered(txtStadia, e, "1234567890");
                }
                else if (txtSerialNo.Focused)
                {
                    TextBox_KeyPress_Filtered(txtSerialNo, e, FILTER_SERIAL_NUMBER);
                }
            }
        }

        /// <summary>
        /// Applies the same per-box character sets as Control_KeyPress to text changes, so the two
        /// lists must be kept in step when a box's allowed characters change.
        /// </summary>
        protected override void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (txtTemperature.Focused)
            {
                TextBox_TextChanged_Filtered(txtTemperature, "1234567890");
            }
            else if (txtPressure.Focused)
            {
                TextBox_TextChanged_Filtered(txtPressure, FILTER_PRESSURE);
            }
            else if (txtWeatherCode.Focused)
            {
                TextBox_TextChanged_Filtered(txtWeatherCode, FILTER_WEATHER_CODE);
            }
            else if (txtObserver.Focused)
            {
                TextBox_TextChanged_Filtered(txtObserver, "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
            }
            else if (txtNotekeeper.Focused)
            {
                TextBox_TextChanged_Filtered(txtNotekeeper, "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
            }
            else if (txtRodmen.Focused)
            {
                TextBox_TextChanged_Filtered(txtRodmen, FILTER_RODMEN);
            }
            else if (txtEDMError.Focused)
            {
                TextBox_TextChanged_Filtered(txtEDMError, "1234567890");
            }
            else if (txtEDMppm.Focused)
            {
                TextBox_TextChanged_Filtered(txtEDMppm, "1234567890");
            }
            else if (txtStadia.Focused)
            {
                TextBox_TextChanged_Filtered(txtStadia, "1234567890");
            }
            else if (txtSerialNo.Focused)
            {
                TextBox_TextChanged_Filtered(txtSerialNo, FILTER_SERIAL_NUMBER);
            }
        }

        /// <summary>
        /// Shows the stored calibration with the given ID, then sets the test mode to "Axis" or
        /// "Level" if child tests exist; any exception is shown in a message box.
        /// </summary>
        internal void PageLoad(string calibration_id_string)
        {
            try
            {
                SqlCeDataReader dr = null;
                LoadedSegmentID = "";
                LoadedCalibrationID = "";
                dr = App.Data.Calibrations.CreatePrimaryDataReader(calibration_id_string);
                // When no row is found, only the header boxes and comment are cleared; make,
                // model, serial number, EDM, stadia and test mode keep their previous contents.
                if (App.Data.Read(dr) == false)
                {
                    txtTimeStamp.Text = "";
                    txtTemperature.Text = "";
                    txtPressure.Text = "";
                    txtWeatherCode.Text = "";
                    txtObserver.Text = "";
                    txtNotekeeper.Text = "";
                    txtRodmen.Text = "";
                    CalibrationComment = "";
                    return;
                }
                LoadedSegmentID = App.Data.Calibrations.GetString(dr, "Segment_ID");
                LoadedCalibrationID = calibration_id_string;
                txtTimeStamp.Text = App.Data.Calibrations.GetString(dr, "TimeStamp");
                // Temperature and pressure pass through the same display formatter, with 1 as the
                // second argument for pressure and 0 elsewhere.
                txtTemperature.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.Calibrations.GetString(dr, "Temperature"), 0);
                txtPressure.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.Calibrations.GetString(dr, "Pressure"), 1);
                txtWeatherCode.Text = App.Data.Calibrations.GetString(dr, "WeatherCode");
                txtObserver.Text = App.Data.Calibrations.GetString(dr, "OPR");
                txtNotekeeper.Text = App.Data.Calibrations.GetString(dr, "REC");
                // The three rodman columns are joined with a trailing space after each non-empty
                // name, e.g. "AB", "", "CD" gives "AB CD ".
                string RD1 = App.Data.Calibrations.GetString(dr, "RD1");
                string RD2 = App.Data.Calibrations.GetString(dr, "RD2");
                string RD3 = App.Data.Calibrations.GetString(dr, "RD3");
                string RDs = "";
                if (RD1.Length > 0)
                {
                    RDs = RD1 + " ";
                }
                if (RD2.Length > 0)
                {
                    RDs = RDs + RD2 + " ";
                }
                if (RD3.Length > 0)
                {
                    RDs = RDs + RD3 + " ";
                }
                txtRodmen.Text = RDs;
                // If setting the make changes the selection, the make handler clears the model and
                // the EDM and stadia boxes; setting model and those values afterward keeps the
                // stored ones on screen.
                cboMake.Text = App.Data.Calibrations.GetString(dr, "Make");
                cboModel.Text = App.Data.Calibrations.GetString(dr, "Model");
                txtSerialNo.Text = App.Data.Calibrations.GetString(dr, "SerialNo");
                txtEDMError.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.Calibrations.GetString(dr, "EDMError"), 0);
                txtEDMppm.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.Calibrations.GetString(dr, "EDMppm"), 0);
                txtStadia.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.Calibrations.GetString(dr, "StadiaFactor"), 0);
                CalibrationComment = App.Data.Calibrations.GetString(dr, "Comment");
                // Test mode starts blank and is set only if a non-deleted child test is found
                // below.
                cboTestMode.Text = "";
                App.Data.CloseAndDispose(dr);

                // Axis tests are checked first, so a calibration with both axis and level tests
                // shows "Axis"; the reader may be null, and then this check is skipped.
                dr = App.Data.AxisTests.CreateDataReader("IDX_Calibration_ID", calibration_id_string);
                if (dr != null)
                {
                    while (dr.Read())
                    {
                        if (!App.Data.AxisTests.GetBoolean(dr, "Deleted"))
                        {
                            cboTestMode.Text = "Axis";
                            break;
                        }
                    }
                    App.Data.CloseAndDispose(dr);
                }
                // Level tests are read only when no non-deleted axis test was found.
                if (cboTestMode.Text == "")
                {
                    dr = App.Data.LevelTests.CreateDataReader("IDX_Calibration_ID", calibration_id_string);
                    if (dr != null)
                    {
                        while (dr.Read())
                        {
                            if (!App.Data.LevelTests.GetBoolean(dr, "Deleted"))
                            {
                                cboTestMode.Text = "Level";
                                break;
                            }
                        }
                        App.Data.CloseAndDispose(dr);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Always inserts a new calibration row under App.ActiveSegmentID rather than updating the
        /// loaded one, then makes it the active calibration across the application.
        /// </summary>
        internal override void PageSave()
        {
            string segment_id = "";
            string calibration_id_string = "";

            segment_id = App.ActiveSegmentID;

            string cal_make = cboMake.Text.Trim();

            // A make is required; without one, nothing is written and only the message bar shows
            // the error.
            if (cal_make == "")
            {
                SetMessageBarText("ERROR No Brand!");
                return;
            }

            // The active segment must exist as a segment row before a calibration can be attached
            // to it.
            SqlCeDataReader dr_header = App.Data.Segments.CreatePrimaryDataReader(segment_id);
            if (App.Data.Read(dr_header) == false)
            {
                SetMessageBarText("ERROR No Header!");
                return;
            }

            // The stage names the last step reached and is written to the exception log if a later
            // step throws.
            string stage = "Save Initialize";
            try
            {
                // PageLoading stays true while the record is written and the interface rebuilt,
                // and it is reset on both the success and the failure path.
                App.MainForm.PageLoading = true;

                string timestamp = DateTime.Now.ToString();
                string RD1 = "";
                string RD2 = "";
                string RD3 = "";
                // Rodmen are split on single spaces and the first three pieces are kept: "AB CD "
                // gives "AB", "CD", "" and "AB  CD" gives "AB", "", "CD"; Split always returns at
                // least one element, so RD1 is at least an empty string.
                string[] rodman = txtRodmen.Text.Split(' ');
                if (rodman.Length > 0)
                {
                    RD1 = rodman[0];
                }
                if (rodman.Length > 1)
                {
                    RD2 = rodman[1];
                }
                if (rodman.Length > 2)
                {
                    RD3 = rodman[2];
                }

                // A fresh record is built from the current screen values; numeric fields are
                // passed as text to the typed setters.
                SqlCeResultSet resultset = App.Data.Calibrations.CreatePrimaryResultSet();
                SqlCeUpdatableRecord r = resultset.CreateRecord();
                stage = "Set Values";
                App.Data.Calibrations.SetInteger(r, "Segment_ID", segment_id);
                App.Data.Calibrations.SetDateTime(r, "TimeStamp", timestamp);
                App.Data.Calibrations.SetDouble(r, "Temperature", txtTemperature.Text);
                App.Data.Calibrations.SetDouble(r, "Pressure", txtPressure.Text);
                App.Data.Calibrations.SetString(r, "WeatherCode", txtWeatherCode.Text);
                App.Data.Calibrations.SetString(r, "OPR", txtObserver.Text);
                App.Data.Calibrations.SetString(r, "REC", txtNotekeeper.Text);
                App.Data.Calibrations.SetString(r, "RD1", RD1);
                App.Data.Calibrations.SetString(r, "RD2", RD2);
                App.Data.Calibrations.SetString(r, "RD3", RD3);
                App.Data.Calibrations.SetString(r, "Make", cboMake.Text);
                App.Data.Calibrations.SetString(r, "Model", cboModel.Text);
                App.Data.Calibrations.SetString(r, "SerialNo", txtSerialNo.Text);
                App.Data.Calibrations.SetInteger(r, "EDMError", txtEDMError.Text);
                App.Data.Calibrations.SetInteger(r, "EDMppm", txtEDMppm.Text);
                App.Data.Calibrations.SetInteger(r, "StadiaFactor", txtStadia.Text);
                App.Data.Calibrations.SetString(r, "Comment", CalibrationComment);
                stage = "Commit Record";
                // After the insert, the ID read from the result set becomes the loaded and active
                // calibration ID, the remark reference and the page-history key.
                resultset.Insert(r, DbInsertOptions.KeepCurrentPosition);
                calibration_id_string = App.Data.Calibrations.GetString(resultset, "ID");
                App.Data.CloseAndDispose(resultset);
                stage = "Set App Vars";
                txtTimeStamp.Text = timestamp;
                LoadedSegmentID = segment_id;
                LoadedCalibrationID = calibration_id_string;
                App.ActiveSegmentID = segment_id;
                App.ActiveCalibrationID = calibration_id_string;
                App.ActiveRemarkRefTable = App.Data.Calibrations.TableID;
                App.ActiveRemarkRefID = calibration_id_string;
                // Test mode is stored in upper case; the "AXIS" and "LEVEL" checks below compare
                // against that form.
                App.ActiveTestMode = cboTestMode.Text.ToUpper();
                App.ActiveTestModePending = App.ActiveTestMode;
                App.TS_Make = cboMake.Text;
                App.TS_Model = cboModel.Text;
                // The stadia text is parsed straight into App.Stadia_Factor for use by other
                // screens.
                App.FormatMethods.DoubleTryParse(txtStadia.Text, out App.Stadia_Factor);
                string add_pageinfo = "Calibration:CalibrationID=" + calibration_id_string;
                // The new page is appended to the page history, and the bookmark moves to the last
                // entry, which PageBack and PageForward navigate from.
                App.OBSPages.Add(add_pageinfo);
                App.OBSBookmark = App.OBSPages.Count - 1;
                stage = "Clear Child Controls";
                // The active setup and the setup, observation and test screens are cleared,
                // because they belong to the previous calibration; axis test results are cleared
                // before that control itself.
                App.ActiveSetupID = "";
                App.MainForm.PreviousIdTag_Setup = "";
                App.MainForm.ClearMobileControl(App.MainForm.HHSetupControl);
                App.MainForm.ClearMobileControl(App.MainForm.HHHVDObservationControl);
                App.MainForm.ClearMobileControl(App.MainForm.HHSORObservationControl);
                App.MainForm.HHAxisTestControl.ClearTestResults();
                App.MainForm.ClearMobileControl(App.MainForm.HHAxisTestControl);
                App.MainForm.ClearMobileControl(App.MainForm.HHLevelTestControl);
                stage = "Update Interface";
                // The desktop interface is reloaded and positioned on the new calibration before
                // focus returns to the message bar.
                App.MainForm.LoadDesktopInterface();
                App.MainForm.LoadDesktopInterfaceItem(add_pageinfo);
                txtMessageBar.Focus();
                SetMessageBarText("Saved");
                // Loading is switched off before any test page is opened, so that page loads
                // normally.
                App.MainForm.PageLoading = false;

                // For an axis or level test mode, a test ID of -1 is appended to the page info and
                // that page is loaded and activated; any other mode stays on this screen.
                if (App.ActiveTestMode == "AXIS")
                {
                    add_pageinfo = add_pageinfo + ",AxisTestID=-1";
                    App.MainForm.LoadInterfaceItem(add_pageinfo);
                    App.MainForm.ActivateCurrentMobileControl(true);
                }
                else if (App.ActiveTestMode == "LEVEL")
                {
                    add_pageinfo = add_pageinfo + ",LevelTestID=-1";
                    App.MainForm.LoadInterfaceItem(add_pageinfo);
                    App.MainForm.ActivateCurrentMobileControl(true);
                }
            }
            catch (Exception e)
            {
                // On failure, the loading flag is reset first; the log and message box have their
                // own try so an error while reporting cannot escape.
                App.MainForm.PageLoading = false;
                try
                {
                    App.PollingLog_AddExceptionLog(e.StackTrace, e.Message, "Calibration", "PageSave", stage);
                    MessageBox.Show(e.Message);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception in error handling: " + ex.Message);
                }
            }
            // The segment reader is closed here after both the success path and the
            // caught-exception path.
            App.Data.CloseAndDispose(dr_header);
            return;
        }

        /// <summary>
        /// Navigation is delegated to the application's shared page history.
        /// </summary>
        internal override void PageBack()
        {
            App.OBSPageBack();
        }

        internal override void PageForward()
        {
            App.OBSPageForward();
        }

        /// <summary>
        /// Choosing a make blanks the EDM and stadia boxes and rebuilds the model list from that
        /// make's Model nodes in the settings XML.
        /// </summary>
        private void cboMake_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtEDMError.Text = "";
            txtEDMppm.Text = "";
            txtStadia.Text = "";
            cboModel.SelectedIndex = -1;
            cboModel.Text = "";
            cboModel.Items.Clear();

            // Model Info/Data
            string xpath = "";
            xpath = "/EFBMetaData/HandheldForms/Calibration/Make[@name='";
            xpath = xpath + cboMake.Text + "']/Model";
            XmlNodeList models = App.Settings_XML.SelectNodes(xpath);
            foreach (XmlNode model in models)
            {
                cboModel.Items.Add(model.Attributes["name"].Value);
            }
            // Selecting the first model fires cboModel_SelectedIndexChanged, which fills the
            // defaults; with no models, the boxes stay blank.
            if (cboModel.Items.Count > 0)
            {
                cboModel.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fills EDM error, EDM ppm and stadia factor from the edm_err, edm_ppm and stadia_factor
        /// attributes of the selected make and model node; it also runs when the make handler
        /// resets the selection.
        /// </summary>
        private void cboModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtEDMError.Text = "";
            txtEDMppm.Text = "";
            txtStadia.Text = "";

            // Model Info/Data
            string xpath = "";
            // The XPath matches the Make and Model nodes by their name attributes, using the combo
            // texts exactly as shown.
            xpath = "/EFBMetaData/HandheldForms/Calibration";
            xpath = xpath + "/Make[@name='" + cboMake.Text + "']";
            xpath = xpath + "/Model[@name='" + cboModel.Text + "']";
            txtEDMError.Text = App.FormatMethods.DisplayDistanceAndType(XmlHelper.GetAttributeValue(App.Settings_XML, xpath, "edm_err"), 0);
            txtEDMppm.Text = App.FormatMethods.DisplayDistanceAndType(XmlHelper.GetAttributeValue(App.Settings_XML, xpath, "edm_ppm"), 0);
            txtStadia.Text = App.FormatMethods.DisplayDistanceAndType(XmlHelper.GetAttributeValue(App.Settings_XML, xpath, "stadia_factor"), 0);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Read-only; it shows the stored time stamp or, after a save, the local time used for the
        /// new row.
        /// </summary>
        protected System.Windows.Forms.TextBox txtTimeStamp;
        /// <summary>
        /// Drop-down list filled from the TestMode setting; the A and L keys move between its first
        /// three indexes in that list's order.
        /// </summary>
        protected System.Windows.Forms.ComboBox cboTestMode;
        protected System.Windows.Forms.ComboBox cboModel;
        protected System.Windows.Forms.ComboBox cboMake;
        protected System.Windows.Forms.Button btnComment;
        private System.Windows.Forms.Label label14;
        protected System.Windows.Forms.TextBox txtEDMppm;
        protected System.Windows.Forms.TextBox txtSerialNo;
        protected System.Windows.Forms.TextBox txtStadia;
        protected System.Windows.Forms.TextBox txtEDMError;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        protected System.Windows.Forms.TextBox txtRodmen;
        protected System.Windows.Forms.TextBox txtNotekeeper;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        protected System.Windows.Forms.TextBox txtTemperature;
        protected System.Windows.Forms.TextBox txtPressure;
        protected System.Windows.Forms.TextBox txtWeatherCode;
        protected System.Windows.Forms.TextBox txtObserver;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container, if one was created, before the base control
            // disposes.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtTimeStamp = new System.Windows.Forms.TextBox();
            this.cboTestMode = new System.Windows.Forms.ComboBox();
            this.cboModel = new System.Windows.Forms.ComboBox();
            this.cboMake = new System.Windows.Forms.ComboBox();
            this.btnComment = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.txtEDMppm = new System.Windows.Forms.TextBox();
            this.txtSerialNo = new System.Windows.Forms.TextBox();
            this.txtStadia = new System.Windows.Forms.TextBox();
            this.txtEDMError = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.txtRodmen = new System.Windows.Forms.TextBox();
            this.txtNotekeeper = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtTemperature = new System.Windows.Forms.TextBox();
            this.txtPressure = new System.Windows.Forms.TextBox();
            this.txtWeatherCode = new System.Windows.Forms.TextBox();
            this.txtObserver = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtTimeStamp
            // 
            this.txtTimeStamp.Location = new System.Drawing.Point(16, 2);
            this.txtTimeStamp.Name = "txtTimeStamp";
            this.txtTimeStamp.ReadOnly = true;
            this.txtTimeStamp.Size = new System.Drawing.Size(137, 21);
            this.txtTimeStamp.TabIndex = 58;
            this.txtTimeStamp.TabStop = false;
            // 
            // cboTestMode
            // 
            this.cboTestMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTestMode.Location = new System.Drawing.Point(162, 140);
            this.cboTestMode.Name = "cboTestMode";
            this.cboTestMode.Size = new System.Drawing.Size(74, 22);
            this.cboTestMode.TabIndex = 13;
            this.cboTestMode.Tag = "A,L, Select Test Mode";
            // 
            // cboModel
            // 
            this.cboModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboModel.Location = new System.Drawing.Point(97, 71);
            this.cboModel.Name = "cboModel";
            this.cboModel.Size = new System.Drawing.Size(139, 22);
            this.cboModel.TabIndex = 7;
            this.cboModel.Tag = "M, Select Model";
            // 
            // cboMake
            // 
            this.cboMake.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMake.Location = new System.Drawing.Point(97, 48);
            this.cboMake.Name = "cboMake";
            this.cboMake.Size = new System.Drawing.Size(139, 22);
            this.cboMake.TabIndex = 5;
            this.cboMake.Tag = "B, Select Make";
            // 
            // btnComment
            // 
            this.btnComment.Location = new System.Drawing.Point(180, 2);
            this.btnComment.Name = "btnComment";
            this.btnComment.Size = new System.Drawing.Size(56, 21);
            this.btnComment.TabIndex = 0;
            this.btnComment.Tag = "C, Enter Comments";
            this.btnComment.Text = "C";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(136, 142);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(30, 16);
            this.label14.Text = "A/L:";
            // 
            // txtEDMppm
            // 
            this.txtEDMppm.Location = new System.Drawing.Point(97, 117);
            this.txtEDMppm.Name = "txtEDMppm";
            this.txtEDMppm.Size = new System.Drawing.Size(56, 21);
            this.txtEDMppm.TabIndex = 10;
            this.txtEDMppm.Tag = "D, EDM PPM Error = ?";
            // 
            // txtSerialNo
            // 
            this.txtSerialNo.Location = new System.Drawing.Point(16, 140);
            this.txtSerialNo.Name = "txtSerialNo";
            this.txtSerialNo.Size = new System.Drawing.Size(100, 21);
            this.txtSerialNo.TabIndex = 12;
            this.txtSerialNo.Tag = "I, Serial Number?";
            // 
            // txtStadia
            // 
            this.txtStadia.Location = new System.Drawing.Point(180, 117);
            this.txtStadia.Name = "txtStadia";
            this.txtStadia.Size = new System.Drawing.Size(56, 21);
            this.txtStadia.TabIndex = 11;
            this.txtStadia.Tag = "S, Stadia Factor = ?";
            // 
            // txtEDMError
            // 
            this.txtEDMError.Location = new System.Drawing.Point(16, 117);
            this.txtEDMError.Name = "txtEDMError";
            this.txtEDMError.Size = new System.Drawing.Size(56, 21);
            this.txtEDMError.TabIndex = 9;
            this.txtEDMError.Tag = "E, EDM Standard Error = ?";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(2, 142);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(20, 16);
            this.label13.Text = "I:";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(165, 119);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(20, 16);
            this.label12.Text = "S:";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(81, 119);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(20, 16);
            this.label11.Text = "D:";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(1, 119);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(20, 16);
            this.label10.Text = "E:";
            // 
            // txtRodmen
            // 
            this.txtRodmen.Location = new System.Drawing.Point(16, 94);
            this.txtRodmen.Name = "txtRodmen";
            this.txtRodmen.Size = new System.Drawing.Size(119, 21);
            this.txtRodmen.TabIndex = 8;
            this.txtRodmen.Tag = "R, Rodmen = ?";
            // 
            // txtNotekeeper
            // 
            this.txtNotekeeper.Location = new System.Drawing.Point(16, 71);
            this.txtNotekeeper.Name = "txtNotekeeper";
            this.txtNotekeeper.Size = new System.Drawing.Size(56, 21);
            this.txtNotekeeper.TabIndex = 6;
            this.txtNotekeeper.Tag = "N, Note Keeper = ?";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(1, 95);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(20, 16);
            this.label9.Text = "R:";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(81, 73);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(20, 16);
            this.label8.Text = "M:";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(1, 73);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(20, 16);
            this.label7.Text = "N:";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(82, 50);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(20, 16);
            this.label6.Text = "B:";
            // 
            // txtTemperature
            // 
            this.txtTemperature.Location = new System.Drawing.Point(16, 25);
            this.txtTemperature.Name = "txtTemperature";
            this.txtTemperature.Size = new System.Drawing.Size(56, 21);
            this.txtTemperature.TabIndex = 1;
            this.txtTemperature.Tag = "T, Temperature = ?";
            // 
            // txtPressure
            // 
            this.txtPressure.Location = new System.Drawing.Point(97, 25);
            this.txtPressure.Name = "txtPressure";
            this.txtPressure.Size = new System.Drawing.Size(56, 21);
            this.txtPressure.TabIndex = 2;
            this.txtPressure.Tag = "P, Pressure = ?";
            // 
            // txtWeatherCode
            // 
            this.txtWeatherCode.Location = new System.Drawing.Point(180, 25);
            this.txtWeatherCode.MaxLength = 6;
            this.txtWeatherCode.Name = "txtWeatherCode";
            this.txtWeatherCode.Size = new System.Drawing.Size(56, 21);
            this.txtWeatherCode.TabIndex = 3;
            this.txtWeatherCode.Tag = "W, Weather Code = ?";
            // 
            // txtObserver
            // 
            this.txtObserver.Location = new System.Drawing.Point(16, 48);
            this.txtObserver.Name = "txtObserver";
            this.txtObserver.Size = new System.Drawing.Size(56, 21);
            this.txtObserver.TabIndex = 4;
            this.txtObserver.Tag = "O, Observer = ?";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(0, 50);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 16);
            this.label5.Text = "O:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(161, 27);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(20, 16);
            this.label4.Text = "W:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(82, 27);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 16);
            this.label3.Text = "P:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(1, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.Text = "T:";
            // 
            // Calibration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.txtTimeStamp);
            this.Controls.Add(this.cboTestMode);
            this.Controls.Add(this.cboModel);
            this.Controls.Add(this.cboMake);
            this.Controls.Add(this.btnComment);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.txtEDMppm);
            this.Controls.Add(this.txtSerialNo);
            this.Controls.Add(this.txtStadia);
            this.Controls.Add(this.txtEDMError);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.txtRodmen);
            this.Controls.Add(this.txtNotekeeper);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtTemperature);
            this.Controls.Add(this.txtPressure);
            this.Controls.Add(this.txtWeatherCode);
            this.Controls.Add(this.txtObserver);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Name = "Calibration";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
