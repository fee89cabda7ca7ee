/*
 * Shows one remark with its time stamp and adds new remarks linked to the record named by the
 * application's ActiveRemarkRefTable and ActiveRemarkRefID. PageLoad fills the read-only time
 * stamp and the remark text from the Remarks table, or blanks them when no row matches. PageSave
 * inserts a new row on each call and never updates the one shown. It then adds a page tag for the
 * new remark to OBSPages, moves OBSBookmark to that tag and loads the page. On the message bar,
 * keys 1 and 2 step back and forward through those pages via the application, 0 saves and Enter
 * returns to the Switchboard.
 */
namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    using System;
    using System.Data.SqlServerCe;
    using System.Windows.Forms;

    internal partial class Remark : _Common.Survey.MainForm.MobileControls._MobileControl
    {
        protected _Application App;
        /// <summary>
        /// ID of the remark on screen, or "" when none is loaded.
        /// </summary>
        internal string LoadedRemarkID = "";

        internal Remark(_Application app) : base(app)
        {
            this.App = app;
            this.InitializeComponent();
            this.AutoScaleMode = AutoScaleMode.Inherit;
            // 0x76 limits a remark to 118 characters.
            this.txtRemarks.MaxLength = 0x76;
            this.SetStandardControlEvents();
        }

        internal override void Activate(bool set_focus)
        {
            base.Activate(set_focus);
        }

        protected override void Control_GotFocus(object sender, EventArgs e)
        {
            base.Control_GotFocus(sender, e);
        }

        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
        }

        protected override void Control_LostFocus(object sender, EventArgs e)
        {
            base.Control_LostFocus(sender, e);
        }

        /// <summary>
        /// Returning true marks the key as handled here; false marks it as not handled.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            if (keychar == '\r'.ToString())
            {
                this.App.MainForm.ShowMobileControl("Switchboard", true);
                this.App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                return true;
            }
            string str = keychar;
            if (str != null)
            {
                if (str != "1")
                {
                    if (str == "2")
                    {
                        this.PageForward();
                        return true;
                    }
                    if (str == "0")
                    {
                        this.PageSave();
                        return true;
                    }
                }
                else
                {
                    this.PageBack();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// LoadedRemarkID is cleared first and set only when a row is read. The reader is closed in
        /// finally, whether the read succeeds or throws.
        /// </summary>
        internal void PageLoad(string remark_id_string)
        {
            SqlCeDataReader reader = null;
            try
            {
                this.LoadedRemarkID = "";
                reader = this.App.Data.Remarks.CreatePrimaryDataReader(remark_id_string);
                if (this.App.Data.Read(reader))
                {
                    this.LoadedRemarkID = remark_id_string;
                    this.txtTimeStamp.Text = this.App.Data.Remarks.GetString(reader, "TimeStamp");
                    this.txtRemarks.Text = this.App.Data.Remarks.GetString(reader, "Comment");
                }
                else
                {
                    this.LoadedRemarkID = "";
                    this.txtTimeStamp.Text = "";
                    this.txtRemarks.Text = "";
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
            finally
            {
                this.App.Data.CloseAndDispose(reader);
            }
        }

        /// <summary>
        /// str3 names the current step for the exception log. A remark is saved only when a
        /// reference table is set and the reference ID is neither "" nor "-1"; otherwise the
        /// message bar shows an error and nothing is written.
        /// </summary>
        internal override void PageSave()
        {
            string str2;
            string str;
            string str3 = "Save Initialize";
            try
            {
                if (this.App.ActiveRemarkRefTable == "")
                {
                    this.SetMessageBarText("ERROR No Record!");
                }
                else if ((this.App.ActiveRemarkRefID == "") || (this.App.ActiveRemarkRefID == "-1"))
                {
                    this.SetMessageBarText("ERROR No Record!");
                }
                else
                {
                    this.App.MainForm.PageLoading = true;
                    // The same time text is stored in TimeStamp and later shown in txtTimeStamp,
                    // so the display matches the saved value.
                    str = DateTime.Now.ToString();
                    str3 = "Create Record";
                    SqlCeResultSet resultSet = this.App.Data.Remarks.CreatePrimaryResultSet();
                    SqlCeUpdatableRecord record = resultSet.CreateRecord();
                    str3 = "Set Values";
                    this.App.Data.Remarks.SetBoolean(record, "OD99", false);
                    this.App.Data.Remarks.SetDateTime(record, "TimeStamp", str);
                    this.App.Data.Remarks.SetString(record, "Comment", this.txtRemarks.Text);
                    // The reference is the table ID string followed by the record ID string; for
                    // example, table "3" with ID "42" gives "342".
                    this.App.Data.Remarks.SetInteger(record, "XRef_ID", this.App.ActiveRemarkRefTable + this.App.ActiveRemarkRefID);
                    // Readings also record their parent observation, built from the Observations
                    // table ID and ActiveObservationID; every other reference stores -1.
                    if (this.App.ActiveRemarkRefTable == this.App.Data.ObservationReadings.TableID)
                    {
                        this.App.Data.Remarks.SetInteger(record, "XRef_Parent_ID", this.App.Data.Observations.TableID + this.App.ActiveObservationID);
                    }
                    else
                    {
                        this.App.Data.Remarks.SetInteger(record, "XRef_Parent_ID", -1);
                    }
                    str3 = "Commit New Record";
                    // Positioning on the inserted row lets the generated ID be read from the
                    // result set straight after the insert.
                    resultSet.Insert(record, DbInsertOptions.PositionOnInsertedRow | DbInsertOptions.KeyValuePropagation);
                    // The new ID becomes both the loaded and the active remark ID, and the page
                    // tag below uses it.
                    this.LoadedRemarkID = this.App.Data.Remarks.GetString(resultSet, "ID");
                    this.App.ActiveRemarkID = this.LoadedRemarkID;
                    str3 = "Cleanup";
                    this.App.Data.CloseAndDispose(resultSet);
                    str2 = "";
                    str3 = "Add OBSPage Tag";
                    // Tags take the form "Segment:SegmentID=42,RemarkID=7". A reference table that
                    // matches none of the four leaves the tag as "", and that empty tag is still
                    // added.
                    if (this.App.ActiveRemarkRefTable == this.App.Data.Segments.TableID)
                    {
                        str2 = "Segment:SegmentID=" + this.App.ActiveRemarkRefID;
                        str2 = str2 + ",RemarkID=" + this.App.ActiveRemarkID;
                    }
                    else if (this.App.ActiveRemarkRefTable == this.App.Data.Calibrations.TableID)
                    {
                        str2 = "Calibration:CalibrationID=" + this.App.ActiveRemarkRefID;
                        str2 = str2 + ",RemarkID=" + this.App.ActiveRemarkID;
                    }
                    else if (this.App.ActiveRemarkRefTable == this.App.Data.Setups.TableID)
                    {
                        str2 = "Setup:SetupID=" + this.App.ActiveRemarkRefID;
                        str2 = str2 + ",RemarkID=" + this.App.ActiveRemarkID;
                    }
                    else if (this.App.ActiveRemarkRefTable == this.App.Data.ObservationReadings.TableID)
                    {
                        str2 = "Observation:ObservationID=" + this.App.ActiveRemarkRefID;
                        str2 = str2 + ",RemarkID=" + this.App.ActiveRemarkID;
                    }
                    this.App.OBSPages.Add(str2);
                    // The bookmark is set to the tag just added, which is the last entry in
                    // OBSPages.
                    this.App.OBSBookmark = this.App.OBSPages.Count - 1;
                    str3 = "Update Display";
                    this.SetMessageBarText("Saved");
                    this.App.MainForm.PageLoading = false;
                    this.txtTimeStamp.Text = str;
                    // Loading the tag displays the new remark page. Focus then returns to the
                    // message bar for the next key.
                    this.App.MainForm.LoadDesktopInterfaceItem(str2);
                    this.txtMessageBar.Focus();
                }
            }
            catch (Exception exception)
            {
                // PageLoading is cleared first in the catch, so it is reset whatever the logging
                // does.
                this.App.MainForm.PageLoading = false;
                try
                {
                    this.App.PollingLog_AddExceptionLog(exception.StackTrace, exception.Message, "Remarks", "PageSave", str3);
                    MessageBox.Show(exception.Message);
                }
                catch (Exception exception2)
                {
                    MessageBox.Show("Exception in error handling: " + exception2.Message);
                }
            }
        }

        /// <summary>
        /// Back and forward delegate to the application's paging through OBSPages.
        /// </summary>
        internal override void PageBack()
        {
            this.App.OBSPageBack();
        }

        internal override void PageForward()
        {
            this.App.OBSPageForward();
        }
    }
}
