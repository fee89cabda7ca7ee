/*
 * Edits the single set of control point file settings (project name, units, state plane code, NAD
 * and NGVD) and stores them in the ControlPointFiles table. InitializeControl fills the four
 * drop-down lists from comma-separated values in the settings XML. PageLoad copies the first
 * stored record into the controls. PageSave checks that all four drop-downs have a value before
 * SaveCurrentRecord updates that record or inserts a new one. LoadedControlPointFileID and the
 * application's ActiveCTLFileID are set to the same ID whenever a record is read or inserted, and
 * SaveCurrentRecord uses ActiveCTLFileID to find the row to update. Message bar keys drive the
 * page: Enter returns to the Switchboard and 0 saves.
 */
namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    using System;
    using System.Data.SqlServerCe;
    using System.Windows.Forms;

    internal partial class ControlPointSettings : _Common.Survey.MainForm.MobileControls._MobileControl
    {
        /// <summary>
        /// Holds the ID of the record on screen: "" when none was read, or "-1" after
        /// ClearCurrentPage.
        /// </summary>
        internal string LoadedControlPointFileID = "";

        /// <summary>
        /// The application object is kept in App, which every other member uses.
        /// </summary>
        internal ControlPointSettings(_Application app) : base(app)
        {
            this.App = app;
            this.InitializeComponent();
            this.AutoScaleMode = AutoScaleMode.Inherit;
            // 0x42 limits the project name to 66 characters.
            this.txtProjectName.MaxLength = 0x42;
            this.SetStandardControlEvents();
        }

        internal override void InitializeControl()
        {
            string[] strArray = new string[] { "" };
            // The setting text is split on commas and each piece becomes one item, so text such as
            // "A,B,C" gives three items and empty text gives one empty item. The same pattern
            // repeats for the state plane, NAD and NGVD lists.
            strArray = this.App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/ControlPointSettings/Units").InnerText.Split(new char[] { ',' });
            for (int i = 0; i < strArray.Length; i++)
            {
                this.cboUnits.Items.Add(strArray[i]);
            }
            strArray = this.App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/ControlPointSettings/StatePlaneCode").InnerText.Split(new char[] { ',' });
            for (int i = 0; i < strArray.Length; i++)
            {
                this.cboStatePlane.Items.Add(strArray[i]);
            }
            strArray = this.App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/ControlPointSettings/NAD").InnerText.Split(new char[] { ',' });
            for (int i = 0; i < strArray.Length; i++)
            {
                this.cboNAD.Items.Add(strArray[i]);
            }
            strArray = this.App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/ControlPointSettings/NGVD").InnerText.Split(new char[] { ',' });
            for (int i = 0; i < strArray.Length; i++)
            {
                this.cboNGVD.Items.Add(strArray[i]);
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

        /// <summary>
        /// Only keys other than Enter, typed while the project name box has focus, are filtered
        /// here, against digits, upper-case letters, hyphen and space. Keys aimed at the drop-downs
        /// are not handled by this method.
        /// </summary>
        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            if ((e.KeyChar != '\r') && this.txtProjectName.Focused)
            {
                base.TextBox_KeyPress_Filtered(this.txtProjectName, e, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ- ");
            }
        }

        protected override void Control_LostFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Enter (character 13) leaves the page for the Switchboard and the key "0" saves.
        /// Returning true marks the key as handled here; false marks it as not handled.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            if (keychar == ((char) 13).ToString())
            {
                this.App.MainForm.ShowMobileControl("Switchboard", true);
                this.App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                return true;
            }
            string str = keychar;
            if ((str != null) && (str == "0"))
            {
                this.PageSave();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The primary reader is opened without an ID, and only the first row it returns is loaded
        /// into the controls.
        /// </summary>
        internal void PageLoad(string ctl_file_id_string)
        {
            try
            {
                SqlCeDataReader reader;
                // Both IDs are cleared first, so an empty read leaves no ID from an earlier load.
                this.LoadedControlPointFileID = "";
                this.App.ActiveCTLFileID = "";
                reader = this.App.Data.ControlPointFiles.CreatePrimaryDataReader();
                if (this.App.Data.Read(reader))
                {
                    this.LoadedControlPointFileID = this.App.Data.ControlPointFiles.GetString(reader, "ID");
                    this.App.ActiveCTLFileID = this.LoadedControlPointFileID;
                    this.txtProjectName.Text = this.App.Data.ControlPointFiles.GetString(reader, "ProjectName");
                    this.cboStatePlane.Text = this.App.Data.ControlPointFiles.GetString(reader, "StatePlaneCode");
                    this.cboUnits.Text = this.App.Data.ControlPointFiles.GetString(reader, "Units");
                    this.cboNAD.Text = this.App.Data.ControlPointFiles.GetString(reader, "NAD");
                    this.cboNGVD.Text = this.App.Data.ControlPointFiles.GetString(reader, "NGVD");
                    this.App.Data.CloseAndDispose(reader);
                }
                else
                {
                    // With no stored record, ClearCurrentPage empties the drop-downs and sets
                    // LoadedControlPointFileID to "-1", while ActiveCTLFileID stays "" from the
                    // reset above.
                    this.ClearCurrentPage();
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Validation runs first. When it fails, IsPageSaveAllowed has already put the reason on
        /// the message bar and nothing is written.
        /// </summary>
        internal override void PageSave()
        {
            try
            {
                if (this.IsPageSaveAllowed())
                {
                    this.SaveCurrentRecord();
                    this.SetMessageBarText("Saved");
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// str2 tracks progress, so an exception log names the step that failed. PageLoading is
        /// raised for the whole save and lowered again on the early return, on success and after a
        /// caught exception.
        /// </summary>
        internal void SaveCurrentRecord()
        {
            string str2 = "Save Initialize";
            try
            {
                this.App.MainForm.PageLoading = true;
                // The result set is opened for ActiveCTLFileID. If it yields a row, that row is
                // updated in place; otherwise a fresh result set receives a new record.
                SqlCeResultSet set = this.App.Data.ControlPointFiles.CreatePrimaryResultSet(this.App.ActiveCTLFileID);
                if (set != null)
                {
                    if (set.Read())
                    {
                        str2 = "Save Existing Data";
                        this.App.Data.ControlPointFiles.SetString(set, "ProjectName", this.txtProjectName.Text);
                        this.App.Data.ControlPointFiles.SetString(set, "Units", this.cboUnits.Text);
                        this.App.Data.ControlPointFiles.SetString(set, "StatePlaneCode", this.cboStatePlane.Text);
                        this.App.Data.ControlPointFiles.SetString(set, "NGVD", this.cboNGVD.Text);
                        this.App.Data.ControlPointFiles.SetString(set, "NAD", this.cboNAD.Text);
                        str2 = "Commit Update of Existing Record";
                        set.Update();
                    }
                    else
                    {
                        // No row exists for ActiveCTLFileID, for example when PageLoad found
                        // nothing and left it "", so a new record is inserted.
                        str2 = "Create New Record";
                        set = this.App.Data.ControlPointFiles.CreatePrimaryResultSet();
                        SqlCeUpdatableRecord record = set.CreateRecord();
                        str2 = "Set New Record Values";
                        this.App.Data.ControlPointFiles.SetString(record, "ProjectName", this.txtProjectName.Text);
                        this.App.Data.ControlPointFiles.SetString(record, "Units", this.cboUnits.Text);
                        this.App.Data.ControlPointFiles.SetString(record, "StatePlaneCode", this.cboStatePlane.Text);
                        this.App.Data.ControlPointFiles.SetString(record, "NGVD", this.cboNGVD.Text);
                        this.App.Data.ControlPointFiles.SetString(record, "NAD", this.cboNAD.Text);
                        str2 = "Commit New Record";
                        // PositionOnInsertedRow leaves the set on the new row, so its generated ID
                        // can be read on the next line.
                        set.Insert(record, DbInsertOptions.PositionOnInsertedRow | DbInsertOptions.KeyValuePropagation);
                        // The new ID goes into both LoadedControlPointFileID and ActiveCTLFileID.
                        this.LoadedControlPointFileID = this.App.Data.ControlPointFiles.GetString(set, "ID");
                        this.App.ActiveCTLFileID = this.LoadedControlPointFileID;
                    }
                    str2 = "Cleanup";
                    this.App.Data.CloseAndDispose(set);
                }
                else
                {
                    // A null result set means nothing was written, and the method returns before
                    // ReloadDesktopInterfaceItem runs.
                    this.SetMessageBarText("ERROR Not Saved!");
                    this.App.MainForm.PageLoading = false;
                    return;
                }
            }
            catch (Exception exception)
            {
                // Logging has its own try, so a failure while reporting still reaches the user as
                // a message box instead of escaping the save.
                try
                {
                    this.App.PollingLog_AddExceptionLog(exception.StackTrace, exception.Message, "ControlPointSettings", "SaveCurrentRecord", str2);
                    MessageBox.Show(exception.Message);
                }
                catch (Exception exception2)
                {
                    MessageBox.Show("Exception in error handling: " + exception2.Message);
                }
            }
            // Reached after a success and after a caught exception, so in both cases the
            // page-loading flag is cleared and the desktop item refreshed.
            this.App.MainForm.PageLoading = false;
            this.App.MainForm.ReloadDesktopInterfaceItem();
        }

        /// <summary>
        /// Empties the units, state plane, NGVD and NAD drop-downs and marks
        /// LoadedControlPointFileID as "-1".
        /// </summary>
        private void ClearCurrentPage()
        {
            this.LoadedControlPointFileID = "-1";
            this.cboUnits.Text = "";
            this.cboStatePlane.Text = "";
            this.cboNGVD.Text = "";
            this.cboNAD.Text = "";
        }

        /// <summary>
        /// Checks units, state plane, NAD and NGVD in that order and reports only the first empty
        /// one. Whitespace-only text counts as empty, and the project name is not required.
        /// </summary>
        private bool IsPageSaveAllowed()
        {
            if (this.cboUnits.Text.Trim() == "")
            {
                this.SetMessageBarText("Units Not Set!");
                return false;
            }
            if (this.cboStatePlane.Text.Trim() == "")
            {
                this.SetMessageBarText("State Plane Not Set!");
                return false;
            }
            if (this.cboNAD.Text.Trim() == "")
            {
                this.SetMessageBarText("NAD Not Set!");
                return false;
            }
            if (this.cboNGVD.Text.Trim() == "")
            {
                this.SetMessageBarText("NGVD Not Set!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the same character set as Control_KeyPress whenever the project name text
        /// changes while that box has focus.
        /// </summary>
        protected override void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.txtProjectName.Focused)
            {
                base.TextBox_TextChanged_Filtered(this.txtProjectName, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ- ");
            }
        }
    }
}
