/*
 * Imports fixed-column OBS survey text files into SQL Server CE tables and holds the shared state
 * the import works from: the IDs of the records that are active, the progress bar and the helper
 * objects. ReadOBS reads the file line by line and hands each line to ProcessOBSLine, which sends
 * it by its first character to the segment, calibration, setup, observation, chain or remark
 * handler. The handlers do not pass IDs to each other. Each writes the ID of the row it inserted
 * into an Active*ID field, and later records read that field to find their parent row. Records
 * therefore have to arrive in file order, with a header before its calibration, a calibration
 * before its setups, and so on. A setup whose time/height record never arrives gets default values
 * from AddOrphanedSetupRecords before the next record is handled.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace _Common.Survey
{
    internal partial class _Application
    {
        /// <summary>
        /// Tested in the calibration handler: when set, a calibration 00 record reuses the row in
        /// TapingCalibrationID, and the calibration 01, 03, 13 and 99 records are skipped. ReadOBS
        /// clears it before each import.
        /// </summary>
        internal bool TapingCalibrationReadOBS_Ready = false;
        internal _Common.Survey.MainForm._MainForm MainForm;
        internal int ScreenWidth;
        internal int ScreenHeight;

        #region Active Data ID variables...
        /// <summary>
        /// Active IDs hold row IDs as strings. Both "-1" and "" mean that no row is active, and the
        /// guards test for both values.
        /// </summary>
        internal string ActiveSegmentID = "-1";
        internal string ActiveCalibrationID = "-1";
        internal string ActiveSetupID = "-1";
        internal string ActiveSetupNameDisplay = "";
        internal string ActiveObservationID = "-1";
        internal string ActiveReadingID = "-1";
        internal string ActivePointListID = "-1";
        internal string ActiveRemarkID = "-1";
        internal string ActiveChainID = "-1";
        internal string ActiveRemarkRefParentTable = "";
        internal string ActiveRemarkRefParentID = "-1";
        internal string ActiveRemarkRefTable = "";
        internal string ActiveRemarkRefID = "-1";
        internal string ActiveCTLFileID = "-1";
        internal string ActiveControlPointID = "-1";
        internal string ActiveTestMode = "";
        internal string ActiveTestModePending = "";

        internal string TapingCalibrationID = "";
        internal string SDMSCalibrationID = "";
        internal string SDMSTask = "";

        #endregion

        #region General Purpose Variables
        /// <summary>
        /// Set to 2.0 by the constructor when the primary screen's working area is 640 or 480
        /// pixels wide, and 1.0 otherwise.
        /// </summary>
        internal double ScreenScale = 1.0;
        /// <summary>
        /// Holds the date text from the last calibration 00 record. The 03 and 13 records carry
        /// only a time, so they build their timestamp from this date.
        /// </summary>
        internal string Calibration_Date_String = "";
        internal string Polling_Log_Path = "";

        internal string AssemblyLocation = "";
        internal string AssemblyFolderPath = "";
        internal string AssemblyName = "";
        internal string CodeBase = "";
        internal string OSPlatform = "";
        internal string OSVersionString = "";
        internal string OSVersionBuild = "";
        internal string DotNetVersion = "";
        internal string ProgramRootFolder = "";
        internal string DocumentsRootFolder = "";
        internal string SQLCE_Fullname = "";
        internal string SQLCE_Location = "";

        internal int OBSBookmark = -1;
        internal int OBSRollBookmark = -1;
        internal int TapingBookmark = -1;

        // The OBSChainBounceBack variable is used to cycle back to the appropriate chain point name of a FD 51 record
        // following a successful read of a chain point with the matching FD 52 record.

        internal string OBSChainBounceBack = "";
        internal string SearchType = "A";
        internal string SearchName = "";

        internal string PollingMode = "";
        internal bool Activate_Polling_Log = false;

        internal string TS_Model = "";
        internal string TS_Make = "";

        internal double Stadia_Factor = 100.0;
        internal bool CEFB_Mode = false;
        internal string Project_Units = "E";
        internal string Feature_Prompt = "";


        internal bool SleepModeDetected = false;

        internal string SavedFieldValue = "";
        internal int Position_Set = 1;

        internal string FC_AliasValue = "";

        /// <summary>
        /// Together with OBSAppendCommentValue, this decides whether setup 99 remarks are added to
        /// the setup point's comment. Both are set back to true by every setup 00 record.
        /// </summary>
        internal bool OBSPointCommentCheck = true;
        internal bool OBSAppendCommentValue = true;

        internal string EFB_Version_String = "";

        #endregion

        #region Global GUI object variables...

        internal List<string> ActiveChains;
        internal List<string> OBSPages;
        internal List<string> OBSRollPages;
        internal List<string> TapingPages;

        /// <summary>
        /// Non-null only while ReadOBS is running. Both PBar_Increment overloads return at once
        /// when it is null.
        /// </summary>
        internal ProgressBar PBar;

        #endregion

        #region  Class object declarations...

        internal _Common.Survey.Methods.FormatMethods FormatMethods;
        internal _Common.Survey.Methods.ConversionMethods ConversionMethods;
        internal _Common.Survey.ApplicationData.ApplicationData Data;
        internal XmlDocument Settings_XML;
        internal XmlDocument Polling_Log_XML;

        #endregion

        #region Power management object variables...


        /// <summary>
        /// True after a setup 00 record has been inserted and before its 01 record (time and
        /// instrument height) has arrived. While it is true, the next record of another type makes
        /// AddOrphanedSetupRecords fill in default values.
        /// </summary>
        private bool New_OBS_Setup = false;


        private void InitializePowerManager()
        {
        }

        internal void DisposePowerManager()
        {
        }

        private void OnPowerNotify(object sender, EventArgs e)
        {
        }

        internal void CreatePowerManagerLogEntries(string log_type, string log_location)
        {
        }

        #endregion

        /// <summary>
        /// The helper objects get this instance, so they can reach the shared state. MainForm is
        /// not set here and has to be assigned before ClearActiveIDs or ReadOBS is called, because
        /// both use it.
        /// </summary>
        internal _Application()
        {
            this.FormatMethods = new _Common.Survey.Methods.FormatMethods(this);
            this.ConversionMethods = new  _Common.Survey.Methods.ConversionMethods(this);
            this.Data = new _Common.Survey.ApplicationData.ApplicationData(this);

            this.ScreenWidth = Screen.PrimaryScreen.WorkingArea.Width;
            this.ScreenHeight = Screen.PrimaryScreen.WorkingArea.Height;

            // Only a working area exactly 640 or 480 wide switches the scale to 2.0; any other
            // width keeps 1.0.
            if (this.ScreenWidth == 640 || this.ScreenWidth == 480)
            {
                this.ScreenScale = 2.0;
            }
        }



        #region Class connection/reset related methods...

        /// <summary>
        /// Resets every active ID except ActiveSegmentID, which keeps pointing at the current
        /// segment. ActivePointListID becomes "" and not "-1", and the guards treat both as empty.
        /// It also clears the PreviousIdTag values on MainForm, so MainForm must not be null.
        /// </summary>
        internal void ClearActiveIDs()
        {
            ActiveCalibrationID = "-1";
            ActiveSetupID = "-1";
            ActiveSetupNameDisplay = "";
            ActiveObservationID = "-1";
            ActiveReadingID = "-1";
            ActivePointListID = "";
            ActiveRemarkID = "-1";
            ActiveChainID = "-1";
            ActiveRemarkRefParentTable = "";
            ActiveRemarkRefParentID = "-1";
            ActiveRemarkRefTable = "";
            ActiveRemarkRefID = "-1";
            ActiveCTLFileID = "-1";
            ActiveControlPointID = "-1";
            ActiveTestMode = "";
            ActiveTestModePending = "";

            this.MainForm.PreviousIdTag_Calibration = "";
            this.MainForm.PreviousIdTag_Chain = "";
            this.MainForm.PreviousIdTag_HVD = "";
            this.MainForm.PreviousIdTag_Reading = "";
            this.MainForm.PreviousIdTag_Setup = "";
            this.MainForm.PreviousIdTag_SOR = "";
        }

        #endregion

        #region Progress bar method...

        /// <summary>
        /// Sets the bar to the percentage of pos within length. For example, pos 250 and length
        /// 1000 give 25.0, and Convert.ToInt32 makes that 25. Results below 1 are raised to 1, so
        /// the bar never shows as empty. A null bar or a length below 1 returns at once, which also
        /// keeps the division safe.
        /// </summary>
        internal void PBar_Increment(long pos, long length)
        {
            if (this.PBar == null) { return; }
            if (length < 1) { return; }

            double pos_length_ratio = (double)pos / (double)length * 100;
            int newval = Convert.ToInt32(pos_length_ratio);

            if (newval < 1)
            {
                this.PBar.Value = 1;
            }
            else
            {
                this.PBar.Value = newval;
            }


            this.PBar.Refresh();
            // Lets the message loop run so the bar repaints while the import keeps the UI thread
            // busy.
            Application.DoEvents();
        }



        /// <summary>
        /// Steps the bar by one and wraps from 100 back to 1. This shows activity when the total
        /// amount of work is not known.
        /// </summary>
        internal void PBar_Increment()
        {
            if (this.PBar == null) { return; }

            if (this.PBar.Value < 100)
            {
                this.PBar.Value += 1;
            }
            else
            {
                this.PBar.Value = 1;
            }

            this.PBar.Refresh();
            Application.DoEvents();
        }

        #endregion

        internal void SaveDataSet()
        {
        }

        /// <summary>
        /// Turns a row ID string into an int and returns -1 for an empty string, for text that does
        /// not parse and for negative numbers. For example, "42" gives 42 and "-5" gives -1. "0"
        /// gives 0, so callers that need a real row must check for &gt; 0 themselves.
        /// </summary>
        internal int GetValidRowID(string row_id)
        {
            if (row_id == "") return -1;

            int id = -1;
            if (!FormatMethods.IntTryParse(row_id, out id)) return -1;
            if (id < 0) return -1;

            return id;
        }

        #region OBS Read method and related methods...

        /// <summary>
        /// Imports an OBS file. When merge_into_existing is true, the segment header only fills
        /// segment fields that are empty. Otherwise it overwrites them. Active IDs and the setup
        /// and taping flags are reset first, so nothing from an earlier import is carried over.
        /// </summary>
        internal void ReadOBS(string obs_filepath, bool merge_into_existing)
        {
            int myLineCount = 0;

            this.ClearActiveIDs();
            this.New_OBS_Setup = false;
            this.TapingCalibrationReadOBS_Ready = false;

            this.MainForm.ShowMobileControl("Switchboard", false);
            // The progress bar belongs to the current mobile control once the switchboard is
            // shown. It is hidden and PBar set to null on both the success path and the error
            // path.
            this.PBar = this.MainForm.CurrentMobileControl.ShowProgressBar();

            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(obs_filepath))
                {
                    // Holds the stream length in bytes, which is the total for the progress bar.
                    long origpos = sr.BaseStream.Length;

                    long position = 0;
                    string filein;
                    while ((filein = sr.ReadLine()) != null)
                    {
                        // BaseStream.Position advances in whole buffer blocks, because
                        // StreamReader reads ahead. The bar therefore moves in steps and not once
                        // per line.
                        position = sr.BaseStream.Position;
                        this.PBar_Increment(position, origpos);

                        // Counted before the line is processed, so the error message shows the
                        // 1-based number of the line that failed. If opening the file fails, it
                        // shows 0. If CleanChainList fails, it shows the total line count.
                        myLineCount++;
                        // The handlers read fixed columns up to column 80; the segment header
                        // reads columns 76 to 79. Each line is therefore passed through
                        // FixedLengthLeft with a space and a length of 80 before it is handled.
                        filein = FormatMethods.FixedLengthLeft(filein, " ", 80, false);
                        ProcessOBSLine(filein, merge_into_existing);
                    }

                    // Clears the active calibration when it is still the taping calibration, so
                    // later work does not attach records to that row.
                    if (this.ActiveCalibrationID == this.TapingCalibrationID) { this.ActiveCalibrationID = "-1"; }
                }


                // The chain error log is written next to the EFB file. CleanChainList returns true
                // when it has found problem chains.
                string problem_chain_list = System.IO.Path.GetDirectoryName(this.MainForm.EFB_Filepath) + "\\OBS_Chain_Import_Errors.log";
                bool errors_encountered = CleanChainList(problem_chain_list);

                this.MainForm.CurrentMobileControl.HideProgressBar();
                this.PBar = null;

                if (errors_encountered)
                {
                    string msg = "Errors in the chain list were encountered.  Review the OBS_Chain_Import_Errors.log file for a list of effected chains.";
			        msg += "\n\nWould you like to view the log file now?";

                    // Only Yes opens the log. No and Cancel both just continue.
                    if (System.Windows.Forms.MessageBox.Show(msg, "OBS Chain List Errors", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                    {
                        System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                        // The editor path is read from the settings XML. The log path is put in
                        // quotes so that a path containing spaces reaches the editor as one
                        // argument.
                        psi.FileName = this.Settings_XML.SelectSingleNode("/EFBMetaData/EFBPForm/DefaultSettings/TextEditor").InnerText;
                        psi.Arguments = "\"" + problem_chain_list.Replace('\\', System.IO.Path.DirectorySeparatorChar) + "\"";
                        System.Diagnostics.Process.Start(psi);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception from reading, from the handlers or from the chain cleanup ends up
                // here. Lines already handled stay in the database, because nothing is rolled
                // back.
                this.MainForm.CurrentMobileControl.HideProgressBar();
                this.PBar = null;
                string myMessage = exc.Message + " : " + "\n\nError in input file at line: " + myLineCount.ToString();
                System.Windows.Forms.MessageBox.Show(myMessage);
            }
        }

        /// <summary>
        /// Dispatches one padded line by its first character. Before dispatching, it sets the
        /// active remark reference table to the table of that record kind, so that later R records
        /// attach to it.
        /// </summary>
        private void ProcessOBSLine(string line, bool merge_into_existing)
        {
            string record_type = line.Substring(0, 1);

            // Lines starting with OD99 are remarks, even though they start with O. They are
            // handled as R records, so they don't start a new observation reading.
            if (line.StartsWith("OD99"))
            {
                record_type = "R";
            }

            // Any record other than a setup record finishes a pending setup. For example, a setup
            // 00 followed directly by an O record gets time "now" and height 0.0 first. Setup 00
            // records make this check themselves in ProcessSetupRecord.
            if (record_type != "S")
            {
                if (New_OBS_Setup) { AddOrphanedSetupRecords(); }
            }

            #region IDENTIFY RECORD BY ID AND PROCESS IT APPROPRIATELY

            switch (record_type)
            {
                case "H":
                    // A new segment, calibration or chain record ends the point context, so setup
                    // 99 remarks that come later are ignored until the next setup 00.
                    this.ActivePointListID = "-1";
                    this.ActiveRemarkRefTable = this.Data.Segments.TableID;
                    ProcessSegmentHeaderRecord(line, merge_into_existing);
                    break;
                case "C":
                    this.ActivePointListID = "-1";
                    this.ActiveRemarkRefTable = this.Data.Calibrations.TableID;
                    ProcessCalibrationRecord(line);
                    break;
                case "S":
                    this.ActiveRemarkRefTable = this.Data.Setups.TableID;
                    ProcessSetupRecord(line);
                    break;
                case "O":
                    // A new observation clears the active reading ID, so the observation handler
                    // starts a new reading and does not reuse the last one.
                    this.ActiveReadingID = "-1";
                    this.ActiveRemarkRefTable = this.Data.ObservationReadings.TableID;
                    ProcessObservationRecord(line);
                    break;
                case "F":
                    this.ActivePointListID = "-1";
                    this.ActiveRemarkRefTable = this.Data.Chains.TableID;
                    ProcessChainRecord(line);
                    break;
                // Remarks leave every active ID and the reference table as they are, so they
                // attach to whatever record came before them.
                case "R":
                    ProcessRemarkRecord(line);
                    break;
                default:
                    // Unknown record types clear the reference table and the point, so remarks
                    // after them have nothing to attach to.
                    this.ActiveRemarkRefTable = "";
                    this.ActivePointListID = "-1";
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Column 1 holds the deletion flag and columns 2 and 3 the record ID. ID 00 creates or
        /// updates the single segment row, and ID 99 sets the segment's remark text.
        /// </summary>
        private void ProcessSegmentHeaderRecord(string line, bool merge_into_existing)
        {
            string deletionstatus = line.Substring(1, 1).Trim();
            string id_num = line.Substring(2, 2).Trim();

            if (id_num == "00")
            {
                string strprojectname = line.Substring(5, 16).Trim();
                string strtime = line.Substring(29, 8).Trim();
                string strdate = line.Substring(38, 8).Trim();
                string unitstring = line.Substring(66, 7).Trim();
                string verstring = line.Substring(76, 4).Trim();

                DateTime dtdatetime = DateTime.Now;
                // If the date and time do not parse together, the timestamp falls back to the
                // current time, so the row always gets a value.
                if (!FormatMethods.DateTimeTryParse(strdate + " " + strtime, out dtdatetime))
                {
                    dtdatetime = System.DateTime.Now;
                }

                // Only METRIC, in any letter case, is kept. Anything else, including a blank or
                // FEET, is stored as ENGLISH. For example, "metric" becomes METRIC.
                if (unitstring.ToUpper().Trim() == "METRIC")
                {
                    unitstring = "METRIC";
                }
                else
                {
                    unitstring = "ENGLISH";
                }

                // Called without an ID, the result set is read once. If it returns a row, that
                // existing segment is updated; if not, a new segment is inserted.
                System.Data.SqlServerCe.SqlCeResultSet data_row = this.Data.Segments.CreatePrimaryResultSet();
                if (data_row != null)
                {
                    if (data_row.Read())
                    {
                        // When merging, only empty fields are filled. For example, if ProjectName
                        // is already "ROUTE 9", the name in the file is ignored, while an empty
                        // Units field still gets the file's value.
                        if (merge_into_existing)
                        {
                            this.ActiveSegmentID = this.Data.Segments.GetString(data_row, "ID");

                            if (this.Data.Segments.GetString(data_row, "ProjectName") == "") { this.Data.Segments.SetString(data_row, "ProjectName", strprojectname); }
                            if (this.Data.Segments.GetString(data_row, "TimeStamp") == "") { this.Data.Segments.SetDateTime(data_row, "TimeStamp", dtdatetime); }
                            if (this.Data.Segments.GetString(data_row, "Units") == "") { this.Data.Segments.SetString(data_row, "Units", unitstring); }
                            if (this.Data.Segments.GetString(data_row, "Version") == "") { this.Data.Segments.SetString(data_row, "Version", verstring); }

                            data_row.Update();
                        }
                        else
                        {
                            this.ActiveSegmentID = this.Data.Segments.GetString(data_row, "ID");

                            this.Data.Segments.SetString(data_row, "ProjectName", strprojectname);
                            this.Data.Segments.SetDateTime(data_row, "TimeStamp", dtdatetime);
                            this.Data.Segments.SetString(data_row, "Units", unitstring);
                            this.Data.Segments.SetString(data_row, "Version", verstring);

                            data_row.Update();
                        }
                    }
                    else
                    {
                        System.Data.SqlServerCe.SqlCeUpdatableRecord new_record = data_row.CreateRecord();

                        this.Data.Segments.SetString(new_record, "ProjectName", strprojectname);
                        this.Data.Segments.SetDateTime(new_record, "TimeStamp", dtdatetime);
                        this.Data.Segments.SetString(new_record, "Units", unitstring);
                        this.Data.Segments.SetString(new_record, "Version", verstring);
                        
                        // PositionOnInsertedRow puts the result set on the new row, so the
                        // following GetString reads the ID the database assigned to it.
                        data_row.Insert(new_record, System.Data.SqlServerCe.DbInsertOptions.PositionOnInsertedRow);

                        this.ActiveSegmentID = this.Data.Segments.GetString(data_row, "ID");
                    }

                    this.Data.CloseAndDispose(data_row);
                }

                // Runs after every 00 header, with the segment ID just set, whether the row was
                // merged, overwritten or inserted.
                Data.InitializeTapingCalibration(this.ActiveSegmentID);
            }

            if (id_num == "99")
            {
                // A 99 header record is ignored until a 00 header has made a segment active.
                if (this.ActiveSegmentID == "" || this.ActiveSegmentID == "-1") { return; }

                string comment = line.Substring(5).Trim();

                System.Data.SqlServerCe.SqlCeResultSet data_row = this.Data.Segments.CreatePrimaryResultSet(this.ActiveSegmentID);
                if (this.Data.Read(data_row))
                {
                    // Replaces the segment's Remarks with this line's text. It does not append, so
                    // when there are several 99 lines, the last one is kept.
                    this.Data.Segments.SetString(data_row, "Remarks", comment);

                    data_row.Update();
                    this.Data.CloseAndDispose(data_row);
                }
            }
        }

        /// <summary>
        /// Handles calibration records. ID 00 starts or reuses a calibration row and makes it
        /// active. IDs 01, 03, 13 and 99 add instrument data, axis tests, level tests and comments
        /// to that active row. All four of those are skipped while the taping calibration flag is
        /// set.
        /// </summary>
        private void ProcessCalibrationRecord(string line)
        {
            string deletionstatus = line.Substring(1, 1).Trim();
            string id_num = line.Substring(2, 2).Trim();
            if (id_num == "00")
            {
                string strtime = line.Substring(5, 8).Trim();
                string strdate = line.Substring(14, 8).Trim();
                // Kept for the 03 and 13 records that follow, because their lines carry only a
                // time.
                this.Calibration_Date_String = strdate;

                string strtemperature = line.Substring(23, 3).Trim();
                string strpressure = line.Substring(27, 4).Trim();
                string strweathercode = line.Substring(32, 6).Trim();

                string stropr = line.Substring(39, 3).Trim();
                string strrec = line.Substring(43, 3).Trim();
                string strrd1 = line.Substring(47, 3).Trim();
                string strrd2 = line.Substring(51, 3).Trim();
                string strrd3 = line.Substring(55, 3).Trim();

                DateTime dtdatetime = DateTime.Now;
                if (!FormatMethods.DateTimeTryParse(strdate + " " + strtime, out dtdatetime))
                {
                    dtdatetime = System.DateTime.Now;
                }


                bool create_new = true;
                System.Data.SqlServerCe.SqlCeResultSet data_row = null;
                // In taping mode, the existing taping calibration row only gets a new timestamp,
                // and the weather and crew columns of this line are not used. If that row cannot
                // be read, a new calibration is inserted as usual.
                if (this.TapingCalibrationReadOBS_Ready)
                {
                    data_row = this.Data.Calibrations.CreatePrimaryResultSet(this.TapingCalibrationID);
                    if (this.Data.Read(data_row))
                    {
                        this.Data.Calibrations.SetDateTime(data_row, "TimeStamp", dtdatetime);

                        data_row.Update();
                        this.ActiveCalibrationID = this.TapingCalibrationID;
                        create_new = false;
                    }
                }

                if (create_new)
                {
                    data_row = this.Data.Calibrations.CreatePrimaryResultSet();
                    System.Data.SqlServerCe.SqlCeUpdatableRecord new_record = data_row.CreateRecord();

                    // The numeric columns are set from the trimmed text. The calibration is linked
                    // to the active segment, so a header 00 record has to come first.
                    this.Data.Calibrations.SetInteger(new_record, "Segment_ID", this.ActiveSegmentID);
                    this.Data.Calibrations.SetDateTime(new_record, "TimeStamp", dtdatetime);
                    this.Data.Calibrations.SetDouble(new_record, "Temperature", strtemperature);
                    this.Data.Calibrations.SetDouble(new_record, "Pressure", strpressure);
                    this.Data.Calibrations.SetString(new_record, "WeatherCode", strweathercode);

                    this.Data.Calibrations.SetString(new_record, "OPR", stropr);
                    this.Data.Calibrations.SetString(new_record, "REC", strrec);
                    this.Data.Calibrations.SetString(new_record, "RD1", strrd1);
                    this.Data.Calibrations.SetString(new_record, "RD2", strrd2);
                    this.Data.Calibrations.SetString(new_record, "RD3", strrd3);

                    // The D in column 1 marks the record as deleted.
                    this.Data.Calibrations.SetBoolean(new_record, "Deleted", deletionstatus == "D");
                    data_row.Insert(new_record, System.Data.SqlServerCe.DbInsertOptions.PositionOnInsertedRow);
    
                    this.ActiveCalibrationID = this.Data.Calibrations.GetString(data_row, "ID");
                }

                this.Data.CloseAndDispose(data_row);
            }

            if (id_num == "01")
            {
                if (this.TapingCalibrationReadOBS_Ready) { return; }

                string instrumentmake = line.Substring(5, 10).Trim();
                string instrumentmodel = line.Substring(16, 10).Trim();
                string instrumentserialnumber = line.Substring(27, 10).Trim();
                string instrumenterserror = line.Substring(38, 2).Trim();
                string instrumentppm = line.Substring(41, 2).Trim();
                string stadiafactor = line.Substring(44, 3).Trim();

                // Updates the make, model, serial number, EDM values and stadia factor of the
                // calibration row that 00 made active.
                System.Data.SqlServerCe.SqlCeResultSet data_row = this.Data.Calibrations.CreatePrimaryResultSet(this.ActiveCalibrationID);
                if (this.Data.Read(data_row))
                {
                    this.Data.Calibrations.SetString(data_row, "Make", instrumentmake);
                    this.Data.Calibrations.SetString(data_row, "Model", instrumentmodel);
                    this.Data.Calibrations.SetString(data_row, "SerialNo", instrumentserialnumber);
                    this.Data.Calibrations.SetInteger(data_row, "EDMError", instrumenterserror);
                    this.Data.Calibrations.SetInteger(data_row, "EDMppm", instrumentppm);
                    this.Data.Calibrations.SetInteger(data_row, "StadiaFactor", stadiafactor);

                    data_row.Update();
                    this.Data.CloseAndDispose(data_row);
                }
            }

            if (id_num == "03")
            {
                if (this.TapingCalibrationReadOBS_Ready) { return; }

                string strtime = line.Substring(5, 8).Trim();
                string sttelescopeorientation = line.Substring(35, 1).Trim(); 
                string stdeg = line.Substring(37, 3).Trim();
                string stmin = line.Substring(41, 2).Trim();
                string stsec = line.Substring(44, 4).Trim();
                string svdeg = line.Substring(49, 3).Trim();
                string svmin = line.Substring(53, 2).Trim();
                string svsec = line.Substring(56, 4).Trim();

                // Seconds above 59.9 are set to 0.0. For example, "60.0" becomes 0.0, while "59.9"
                // is kept. The vertical seconds below follow the same rule.
                double dblsec = 0.0;
                FormatMethods.DoubleTryParse(stsec, out dblsec);
                if (dblsec > 59.9) { dblsec = 0.0; }
                double dblvsec = 0.0;
                FormatMethods.DoubleTryParse(svsec, out dblvsec);
                if (dblvsec > 59.9) { dblvsec = 0.0; }

                DateTime dtdatetime = DateTime.Now;
                // The time on this line is joined with the date saved from the calibration 00
                // record. If either does not parse, the current time is used.
                if (!FormatMethods.DateTimeTryParse(this.Calibration_Date_String + " " + strtime, out dtdatetime))
                {
                    dtdatetime = System.DateTime.Now;
                }


                System.Data.SqlServerCe.SqlCeResultSet data_row = this.Data.AxisTests.CreatePrimaryResultSet();

                System.Data.SqlServerCe.SqlCeUpdatableRecord new_record = data_row.CreateRecord();
                this.Data.AxisTests.SetInteger(new_record, "Calibration_ID", this.ActiveCalibrationID);
                this.Data.AxisTests.SetDateTime(new_record, "TimeStamp", dtdatetime);
                this.Data.AxisTests.SetString(new_record, "TelescopeOrient", sttelescopeorientation);
                this.Data.AxisTests.SetInteger(new_record, "HorizDeg", stdeg);
                this.Data.AxisTests.SetInteger(new_record, "HorizMin", stmin);
                this.Data.AxisTests.SetDouble(new_record, "HorizSec", dblsec);
                this.Data.AxisTests.SetInteger(new_record, "VertDeg", svdeg);
                this.Data.AxisTests.SetInteger(new_record, "VertMin", svmin);
                this.Data.AxisTests.SetDouble(new_record, "VertSec", dblvsec);
                this.Data.AxisTests.SetBoolean(new_record, "Deleted", deletionstatus == "D");
                // KeepCurrentPosition is enough, because the ID of the new axis test row is not
                // needed afterwards.
                data_row.Insert(new_record, System.Data.SqlServerCe.DbInsertOptions.KeepCurrentPosition);

                this.Data.CloseAndDispose(data_row);
            }

            if (id_num == "13")
            {
                if (this.TapingCalibrationReadOBS_Ready) { return; }

                string strtime = line.Substring(5, 8).Trim();
                // Two setups, each with two rod readings, in 5-character columns. They are stored
                // as doubles.
                string strsetup1rodA = line.Substring(14, 5).Trim();
                string strsetup1rodB = line.Substring(20, 5).Trim(); 
                string strsetup2rodA = line.Substring(26, 5).Trim();
                string strsetup2rodB = line.Substring(32, 5).Trim();

                DateTime dtdatetime = DateTime.Now;
                if (!FormatMethods.DateTimeTryParse(this.Calibration_Date_String + " " + strtime, out dtdatetime))
                {
                    dtdatetime = System.DateTime.Now;
                }


                System.Data.SqlServerCe.SqlCeResultSet data_row = this.Data.LevelTests.CreatePrimaryResultSet();

                System.Data.SqlServerCe.SqlCeUpdatableRecord new_record = data_row.CreateRecord();
                this.Data.LevelTests.SetInteger(new_record, "Calibration_ID", this.ActiveCalibrationID);
                this.Data.LevelTests.SetDateTime(new_record, "TimeStamp", dtdatetime);
                this.Data.LevelTests.SetDouble(new_record, "Setup1RodA", strsetup1rodA);
                this.Data.LevelTests.SetDouble(new_record, "Setup1RodB", strsetup1rodB);
                this.Data.LevelTests.SetDouble(new_record, "Setup2RodA", strsetup2rodA);
                this.Data.LevelTests.SetDouble(new_record, "Setup2RodB", strsetup2rodB);

                this.Data.LevelTests.SetBoolean(new_record, "Deleted", deletionstatus == "D");
                data_row.Insert(new_record, System.Data.SqlServerCe.DbInsertOptions.KeepCurrentPosition);

                this.Data.CloseAndDispose(data_row);
            }

            if (id_num == "99")
            {
                if (this.TapingCalibrationReadOBS_Ready) { return; }

                // Comments are only added once a calibration is active.
                if (this.ActiveCalibrationID == "" || this.ActiveCalibrationID == "-1") { return; }

                string comment = line.Substring(5).Trim();

                System.Data.SqlServerCe.SqlCeResultSet data_row = this.Data.Calibrations.CreatePrimaryResultSet(this.ActiveCalibrationID);
                if (this.Data.Read(data_row))
                {
                    // Appends the text to the existing comment with a space between. For example,
                    // "WINDY" plus "HOT" gives "WINDY HOT".
                    comment = this.Data.Calibrations.GetString(data_row, "Comment") + " " + comment;
                    this.Data.Calibrations.SetString(data_row, "Comment", comment);
                    
                    data_row.Update();
                    this.Data.CloseAndDispose(data_row);
                }
            }
        }

        /// <summary>
        /// Handles setup records. ID 00 creates the point and the setup row and marks the setup as
        /// pending. ID 01 adds the time and instrument height and ends the pending state. ID 99 may
        /// add text to the setup point's comment.
        /// </summary>
        private void ProcessSetupRecord(string line)
        {
            string deletionstatus = line.Substring(1, 1).Trim();
            string id_num = line.Substring(2, 2).Trim();
            if (id_num == "00")
            {
                this.ActivePointListID = "";
                this.OBSPointCommentCheck = true;
                this.OBSAppendCommentValue = true;

                // If the previous setup never got its 01 record, it gets default values before the
                // new setup replaces ActiveSetupID.
                if (New_OBS_Setup) { AddOrphanedSetupRecords(); }

                string strwaitstation = line.Substring(5, 8).Trim();
                string strrefstation = line.Substring(14, 16).Trim();
                string straddRecType = line.Substring(31, 1).Trim();
                string straddDTMLine = line.Substring(33, 1).Trim();
                string straddSPCSZone = line.Substring(34, 1).Trim();
                // The feature code is passed through OBSSeeCommentIn before it is stored.
                string straddFeatureCode = OBSSeeCommentIn(line.Substring(36, 18).Trim());

                int zone = 0;

                _Application.PointAttributes pa = new PointAttributes();
                pa.point_name = strwaitstation;
                pa.ref_name = strrefstation;
                pa.point_geometry = straddRecType;
                pa.dtm_attrib = straddDTMLine;
                // The zone is only set when column 34 parses as an integer. Otherwise the
                // PointAttributes default is kept.
                if (FormatMethods.IntTryParse(straddSPCSZone, out zone)) { pa.zone = zone; }
                pa.feature_code = straddFeatureCode;
                pa.comment = "";
                pa.role = "measured";

                this.AddPointName(strwaitstation);
                // The point is added to the point list first, and its returned ID links the setup
                // row to that point. The same ID becomes the active point for the 99 comments that
                // follow.
                int point_id = AddPointListValue(pa, true);
                this.ActivePointListID = point_id.ToString();

                System.Data.SqlServerCe.SqlCeResultSet data_row = this.Data.Setups.CreatePrimaryResultSet();

                System.Data.SqlServerCe.SqlCeUpdatableRecord new_record = data_row.CreateRecord();

                this.Data.Setups.SetInteger(new_record, "Calibration_ID", this.ActiveCalibrationID);
                this.Data.Setups.SetInteger(new_record, "Point_ID", point_id);
                this.Data.Setups.SetBoolean(new_record, "Deleted", deletionstatus == "D");
                // D in column 1 marks the setup as deleted, and M marks it as modified. Any other
                // value leaves both flags false.
                this.Data.Setups.SetBoolean(new_record, "Modified", deletionstatus == "M");
                data_row.Insert(new_record, System.Data.SqlServerCe.DbInsertOptions.PositionOnInsertedRow);

                this.ActiveSetupID = this.Data.Setups.GetString(data_row, "ID");
                this.Data.CloseAndDispose(data_row);

                this.ActiveSetupNameDisplay = strwaitstation;
                // Marks this setup as waiting for its 01 record. If some other record type comes
                // first, ProcessOBSLine calls AddOrphanedSetupRecords.
                this.New_OBS_Setup = true;
            }

            if (id_num == "01")
            {
                if (this.ActiveSetupID == "" || this.ActiveSetupID == "-1") { return; }

                // Clears the pending state first, so this setup is not given defaults later, even
                // if its row cannot be read.
                this.New_OBS_Setup = false;

                string strtime = line.Substring(5, 8).Trim();
                string strdate = line.Substring(14, 8).Trim(); 
                string strinsth = line.Substring(23, 6).Trim();

                DateTime dtdatetime = DateTime.Now;
                if (!FormatMethods.DateTimeTryParse(strdate + " " + strtime, out dtdatetime))
                {
                    dtdatetime = System.DateTime.Now;
                }

                System.Data.SqlServerCe.SqlCeResultSet data_row = this.Data.Setups.CreatePrimaryResultSet(this.ActiveSetupID);
                if (this.Data.Read(data_row))
                {
                    this.Data.Setups.SetDateTime(data_row, "TimeStamp", dtdatetime);
                    this.Data.Setups.SetDouble(data_row, "InstrumentHeight", strinsth);

                    data_row.Update();
                    this.Data.CloseAndDispose(data_row);
                }
            }

            if (id_num == "99")
            {
                if (this.ActivePointListID == "" || this.ActivePointListID == "-1") { return; }

                string comment = line.Substring(5).Trim();
                // Blank 99 lines are skipped, so they do not affect the one-time check below.
                if (comment == "") { return; }

                System.Data.SqlServerCe.SqlCeResultSet pt_data_row = this.Data.PointList.CreatePrimaryResultSet(this.ActivePointListID);
                if (this.Data.Read(pt_data_row))
                {
                    string current_comment = this.Data.PointList.GetString(pt_data_row, "Comment");

                    // Only the first non-blank 99 line after a setup 00 checks the point's
                    // existing comment. If the point already had a comment, this and every later
                    // 99 line for the setup are dropped. If it had none, each line is appended
                    // with a space, so "A" and then "B" give "A B".
                    if (this.OBSPointCommentCheck)
                    {
                        this.OBSPointCommentCheck = false;
                        if (current_comment != "")
                        {
                            this.OBSAppendCommentValue = false;
                        }
                    }

                    if (this.OBSAppendCommentValue)
                    {
                        if (current_comment != "") { comment = current_comment + " " + comment; }

                        this.Data.PointList.SetString(pt_data_row, "Comment", comment);
                        pt_data_row.Update();
                    }

                    this.Data.CloseAndDispose(pt_data_row);
                }
            }
        }

        /// <summary>
        /// Completes a setup that has no 01 record. It sets the timestamp to now and the instrument
        /// height to 0.0, then inserts a remark tied to the setup. Without an active setup it
        /// returns and changes nothing, not even New_OBS_Setup.
        /// </summary>
        private void AddOrphanedSetupRecords()
        {
            if (this.ActiveSetupID == "" || this.ActiveSetupID == "-1") { return; }

            this.New_OBS_Setup = false;

            DateTime dtdatetime = DateTime.Now;

            System.Data.SqlServerCe.SqlCeResultSet data_row = this.Data.Setups.CreatePrimaryResultSet(this.ActiveSetupID);
            if (this.Data.Read(data_row))
            {
                this.Data.Setups.SetDateTime(data_row, "TimeStamp", dtdatetime);
                this.Data.Setups.SetDouble(data_row, "InstrumentHeight", 0.0);
                data_row.Update();

                this.Data.CloseAndDispose(data_row);
            }

            string comment = "ABOVE SD01 RECORD WAS ADDED FOR EFB 3 EXPORTING PURPOSES";

            data_row = this.Data.Remarks.CreatePrimaryResultSet();

            System.Data.SqlServerCe.SqlCeUpdatableRecord new_record = data_row.CreateRecord();
            // The remark is stored with status D and the OD99 flag set to false. Its parent
            // reference is set to -1.
            this.Data.Remarks.SetString(new_record, "RecordStatus", "D");
            this.Data.Remarks.SetBoolean(new_record, "OD99", false);
            this.Data.Remarks.SetInteger(new_record, "XRef_Parent_ID", -1);
            // XRef_ID is the setup table ID followed by the setup row ID, because ActiveSetupID is
            // a string. For example, a table ID of 2 and setup 15 give "215".
            this.Data.Remarks.SetInteger(new_record, "XRef_ID", this.Data.Setups.TableID + this.ActiveSetupID);
            this.Data.Remarks.SetDateTime(new_record, "TimeStamp", dtdatetime);
            this.Data.Remarks.SetString(new_record, "Comment", comment);
            data_row.Insert(new_record, System.Data.SqlServerCe.DbInsertOptions.PositionOnInsertedRow);

            // The new remark becomes the active remark.
            this.ActiveRemarkID = this.Data.Remarks.GetString(data_row, "ID");
            this.Data.CloseAndDispose(data_row);
        }

        #endregion
    }
}
