/*
 * Creates, opens and switches SQL Server Compact field-book files and builds the
 * ApplicationDataTable wrappers that the rest of the program uses to reach them. The constructor
 * only loads the embedded table XML and resets some App state. CreateNewDatabase, ChangeConnection
 * or ReInitializeTables must open the shared Connection and build the wrappers before any table is
 * touched. CreateNewDatabase then seeds the new file through InitializeEmptyDatabase with a
 * version row, system log rows, a default segment, a taping calibration and a control-point file.
 * The remaining methods append exception and log rows, empty groups of tables, open readers
 * (reopening the connection first when App.SleepModeDetected is set) and move child rows from an
 * old parent ID to a new one.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Xml;
using _Common.Survey.Helpers;
using System.IO;

namespace _Common.Survey.ApplicationData
{
    internal class ApplicationData
    {
        /// <summary>
        /// Parsed once in the constructor from the embedded ApplicationDataTables.xml resource and
        /// kept for the life of this object.
        /// </summary>
        internal XmlDocument                            TablesDoc;
        /// <summary>
        /// The one open connection shared by the wrappers and by CreateCommand. CreateNewDatabase,
        /// ChangeConnection and ReInitializeTables replace it.
        /// </summary>
        internal SqlCeConnection                        Connection;

        /// <summary>
        /// The twenty table wrappers stay null until CreateNewDatabase, ChangeConnection or
        /// ReInitializeTables builds them. Methods below use them without a null check.
        /// </summary>
        internal ApplicationDataTable                   VersionInfo;
        internal ApplicationDataTable                   Exceptions;
        internal ApplicationDataTable                   LogEntries;
        internal ApplicationDataTable                   PointList;
        internal ApplicationDataTable                   Segments;
        internal ApplicationDataTable                   Calibrations;
        internal ApplicationDataTable                   AxisTests;
        internal ApplicationDataTable                   LevelTests;
        internal ApplicationDataTable                   Setups;
        internal ApplicationDataTable                   Observations;
        internal ApplicationDataTable                   ObservationReadings;
        internal ApplicationDataTable                   Remarks;
        internal ApplicationDataTable                   Chains;
        internal ApplicationDataTable                   ChainNames;
        internal ApplicationDataTable                   PointNames;
        internal ApplicationDataTable                   ControlPointFiles;
        internal ApplicationDataTable                   ControlPoints;
        internal ApplicationDataTable                   FeatureDefaultsList;
        internal ApplicationDataTable                   SDMSTransactions;
        internal ApplicationDataTable                   SDMSTransactionEntries;

        /// <summary>
        /// Back-reference to the application object. Its settings are read into log rows, and the
        /// IDs of the active segment, calibration and control file are written back into it.
        /// </summary>
        private _Application                            App;

        /// <summary>
        /// Opens no database. The lists and display name on App are reset to empty, so they start
        /// clean each time this object is built.
        /// </summary>
        internal ApplicationData(_Application app)
        {
            App = app;
            string embedded_xml = AssemblyHelper.GetEmbeddedResource("APP._Common.Survey.ApplicationData.ApplicationDataTables.xml");
            TablesDoc = new XmlDocument();
            TablesDoc.LoadXml(embedded_xml);
            App.ActiveChains            = new List<string>();
            App.OBSPages                = new List<string>();
            App.OBSRollPages            = new List<string>();
            App.TapingPages             = new List<string>();
            App.ActiveSetupNameDisplay  = "";
        }

        /// <summary>
        /// Closes the shared connection when the object is collected. The empty catch also covers a
        /// Connection that was never set, or any failure while closing.
        /// </summary>
        ~ApplicationData()
        {
            try {
                Connection.Close();
                Connection.Dispose();
            }
            catch {
            }
        }

        /// <summary>
        /// The path is wrapped in double quotes so spaces in it do no harm, and the locale is
        /// always 1033. Example: "x.sdf" gives Data Source="x.sdf"; LCID=1033;.
        /// </summary>
        internal string GetConnectionString(string sdf_filpath)
        {
            return string.Format("Data Source=\"{0}\"; LCID=1033;", sdf_filpath);
        }

        /// <summary>
        /// Uses its own short-lived connection, so the shared Connection is left alone. Returns
        /// true only when VersionInfo has a first row, read through PK_VersionInfo, whose column
        /// index 2 holds "1". A missing file, table or index, an empty table or a non-string value
        /// all give false.
        /// </summary>
        internal bool ValidateDatabase(string sdf_filepath)
        {
            SqlCeConnection     connection  = null;
            SqlCeDataReader     reader      = null;
            bool                retValue    = false;

            try {
                string connStr = GetConnectionString(sdf_filepath);
                connection = new SqlCeConnection(connStr);
                if (connection.State == System.Data.ConnectionState.Closed) {
                    connection.Open();
                }
                SqlCeCommand command = connection.CreateCommand();
                // TableDirect opens the VersionInfo table through the named index instead of
                // running SQL text.
                command.CommandType = System.Data.CommandType.TableDirect;
                command.CommandText = "VersionInfo";
                command.IndexName = "PK_VersionInfo";
                reader = command.ExecuteReader();
                command.Dispose();
                if (reader != null) {
                    if (reader.Read()) {
                        string value = reader.GetString(2);
                        if (value == "1") {
                            retValue = true;
                        }
                    }
                }
            }
            catch { }

            // This cleanup sits outside the try, so it runs whether or not an exception occurred.
            // The locals start as null so that only what was actually opened gets closed.
            if (reader != null) {
                reader.Close();
            }
            if (connection != null) {
                connection.Close();
                connection.Dispose();
            }
            return retValue;
        }
        
        /// <summary>
        /// Creates nothing. Returns the personal folder with an "EFB" subfolder and a trailing
        /// separator, e.g. personal folder P gives P\EFB\ on Windows.
        /// </summary>
        internal string GetPersonalFolderPath()
        {
            string personal_folder  = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar;
            string efb_folder       = "";
            efb_folder = personal_folder + "EFB" + Path.DirectorySeparatorChar;
            return efb_folder;
        }

        /// <summary>
        /// Returns the first usable path in the form "&lt;folder&gt;Untitled (n).sdf", for n from 1
        /// to 9. An existing file at that path, other than the open field book's, is deleted so the
        /// path can be reused.
        /// </summary>
        internal string GetUntitledFilePath()
        {
            //donot localize this string; we have to check a specific string and keep backward compatibility
            string personal_folder  = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar;
            string efb_folder       = GetPersonalFolderPath();
            string base_filename    = "Untitled";
            string filepath         = "";
            try {
                // If the EFB folder cannot be created, the personal folder itself is used and the
                // prefix becomes EFB_Untitled, giving e.g. "<personal>\EFB_Untitled (1).sdf".
                Directory.CreateDirectory(efb_folder);
            }
            catch {
                efb_folder = personal_folder;
                base_filename = "EFB_Untitled";
            }
            // Each n is tried in turn. A missing file, or one that was deleted, ends the loop with
            // that path. A file that cannot be deleted, as the open field book's own, moves on to
            // the next n.
            for (int n = 1; n < 10; n++) {
                filepath = efb_folder + base_filename + " (" + n.ToString() + ").sdf";
                if (File.Exists(filepath)) {
                    try {
                        // Throwing here sends the file that is already open to the same catch as a
                        // failed delete, so it is never removed.
                        if (filepath == App.MainForm.EFB_Filepath) throw new IOException("The file is open.");
                        File.Delete(filepath);
                    }
                    catch {
                        // Only a failure at n = 9 raises the exception with the folder path.
                        // Failures at n = 1 to 8 move on to the next number.
                        if (n + 1 >= 10) {
                            string message = "Unable to create an untitled database.\n\n";
                            message += "Check the contents of your personal folder and delete any 'Untitled (n).sdf' files.\n\n";
                            message += "Folder path = " + efb_folder;
                            throw new Exception(message);
                        }
                        continue;
                    }
                }
                // Reached when the path had no file or its file was just deleted, so this path is
                // returned.
                break;
            }
            return filepath;
        }

        /// <summary>
        /// Builds a fresh database at filepath, creating its directory if needed, and makes it the
        /// active field book. The old connection is closed first. SqlCeEngine creates the file,
        /// which is then opened as Connection, and all twenty wrappers are rebuilt.
        /// </summary>
        internal void CreateNewDatabase(string filepath)
        {
            // create the path if necessary
            FileInfo    fi      = new FileInfo(filepath);
            DirectoryInfo di    = fi.Directory;
            if (!di.Exists) {
                di.Create();
            }

            // close an existing connection
            if (Connection != null) {
                // The previous wrappers are replaced below, so nothing else keeps a reference to
                // this connection.
                Connection.Close();
                Connection.Dispose();
            }
            string connStr = GetConnectionString(filepath);
            SqlCeEngine engine = new SqlCeEngine(connStr);
            engine.CreateDatabase();
            engine.Dispose();

            Connection = new SqlCeConnection(connStr);
            if (Connection.State == System.Data.ConnectionState.Closed) {
                Connection.Open();
            }
            // Every wrapper is rebuilt here with true as the third argument. ChangeConnection and
            // ReInitializeTables pass false and keep wrappers that already exist.
            VersionInfo                 = new ApplicationDataTable(App, "VersionInfo", true);
            Exceptions                  = new ApplicationDataTable(App, "Exceptions", true);
            LogEntries                  = new ApplicationDataTable(App, "LogEntries", true);
            PointList                   = new ApplicationDataTable(App, "PointList", true);
            Segments                    = new ApplicationDataTable(App, "Segments", true);
            Calibrations                = new ApplicationDataTable(App, "Calibrations", true);
            AxisTests                   = new ApplicationDataTable(App, "AxisTests", true);
            LevelTests                  = new ApplicationDataTable(App, "LevelTests", true);
            Setups                      = new ApplicationDataTable(App, "Setups", true);
            Observations                = new ApplicationDataTable(App, "Observations", true);
            ObservationReadings         = new ApplicationDataTable(App, "ObservationReadings", true);
            Remarks                     = new ApplicationDataTable(App, "Remarks", true);
            Chains                      = new ApplicationDataTable(App, "Chains", true);
            ChainNames                  = new ApplicationDataTable(App, "ChainNames", true);
            PointNames                  = new ApplicationDataTable(App, "PointNames", true);
            ControlPointFiles           = new ApplicationDataTable(App, "ControlPointFiles", true);
            ControlPoints               = new ApplicationDataTable(App, "ControlPoints", true);
            FeatureDefaultsList         = new ApplicationDataTable(App, "FeatureDefaultsList", true);
            SDMSTransactions            = new ApplicationDataTable(App, "SDMSTransactions", true);
            SDMSTransactionEntries      = new ApplicationDataTable(App, "SDMSTransactionEntries", true);

            // Must be set before InitializeEmptyDatabase, because CreateSystemInfoLogEntries
            // writes this path into the log.
            App.MainForm.EFB_Filepath = filepath;
            InitializeEmptyDatabase();
        }

        /// <summary>
        /// GetUntitledFilePath picks or frees a numbered untitled path, and the database is created
        /// there. Its exceptions, including the one raised when all nine paths fail, reach the
        /// caller.
        /// </summary>
        internal string CreateUntitledDatabase()
        {
            var filepath = GetUntitledFilePath();
            CreateNewDatabase(filepath);
            return filepath;
        }

        /// <summary>
        /// Opens a new connection on the current EFB_Filepath and builds only the wrappers that are
        /// still null. CreateDataReader calls it after App.SleepModeDetected was set. Errors are
        /// shown in a message box and not thrown, so the caller goes on with whatever Connection
        /// then holds.
        /// </summary>
        internal void ReInitializeTables()
        {
            string connStr = GetConnectionString(App.MainForm.EFB_Filepath);
            try {
                Connection = new SqlCeConnection(connStr);
                if (Connection.State == System.Data.ConnectionState.Closed) {
                    Connection.Open();
                }
                if (VersionInfo             == null) { VersionInfo              = new ApplicationDataTable(App, "VersionInfo", false); }
                if (Exceptions              == null) { Exceptions               = new ApplicationDataTable(App, "Exceptions", false); }
                if (LogEntries              == null) { LogEntries               = new ApplicationDataTable(App, "LogEntries", false); }
                if (PointList               == null) { PointList                = new ApplicationDataTable(App, "PointList", false); }
                if (Segments                == null) { Segments                 = new ApplicationDataTable(App, "Segments", false); }
                if (Calibrations            == null) { Calibrations             = new ApplicationDataTable(App, "Calibrations", false); }
                if (AxisTests               == null) { AxisTests                = new ApplicationDataTable(App, "AxisTests", false); }
                if (LevelTests              == null) { LevelTests               = new ApplicationDataTable(App, "LevelTests", false); }
                if (Setups                  == null) { Setups                   = new ApplicationDataTable(App, "Setups", false); }
                if (Observations            == null) { Observations             = new ApplicationDataTable(App, "Observations", false); }
                if (ObservationReadings     == null) { ObservationReadings      = new ApplicationDataTable(App, "ObservationReadings", false); }
                if (Remarks                 == null) { Remarks                  = new ApplicationDataTable(App, "Remarks", false); }
                if (Chains                  == null) { Chains                   = new ApplicationDataTable(App, "Chains", false); }
                if (ChainNames              == null) { ChainNames               = new ApplicationDataTable(App, "ChainNames", false); }
                if (PointNames              == null) { PointNames               = new ApplicationDataTable(App, "PointNames", false); }
                if (ControlPointFiles       == null) { ControlPointFiles        = new ApplicationDataTable(App, "ControlPointFiles", false); }
                if (ControlPoints           == null) { ControlPoints            = new ApplicationDataTable(App, "ControlPoints", false); }
                if (FeatureDefaultsList     == null) { FeatureDefaultsList      = new ApplicationDataTable(App, "FeatureDefaultsList", false); }
                if (SDMSTransactions        == null) { SDMSTransactions         = new ApplicationDataTable(App, "SDMSTransactions", false); }
                if (SDMSTransactionEntries  == null) { SDMSTransactionEntries   = new ApplicationDataTable(App, "SDMSTransactionEntries", false); }
                // The two log rows are written through the connection that was just opened, so
                // they also show that it works.
                AddLogEntriesRecord("ReInitializeTables", "ApplicationData.cs", "Resume From Sleep Mode Detected");
                string log = "SDF Location" + App.MainForm.EFB_Filepath;
                AddLogEntriesRecord("ReInitializeTables", "ApplicationData.cs", log);

            }
            catch ( Exception e ) {
                MessageBox.Show("Unable to reinitialize connection.\n\n" + e.Message);
            }
        }
        /// <summary>
        /// Opens the new file before touching the current one, so a path that cannot be opened
        /// leaves the active database unchanged and returns false after a message. If closing the
        /// old connection throws, Connection stays set, the new one is not adopted and false is
        /// returned.
        /// </summary>
        internal bool ChangeConnection(string new_filepath)
        {
            try {
                string connStr = GetConnectionString(new_filepath);
                SqlCeConnection newConnection = new SqlCeConnection(connStr);
                if (newConnection.State == System.Data.ConnectionState.Closed) {
                    newConnection.Open();
                }
                try {
                    if (Connection != null) {
                        Connection.Close();
                        Connection.Dispose();
                        Connection = null;
                    }
                }
                catch { }

                if (Connection == null) {
                    Connection = newConnection;
                    App.MainForm.EFB_Filepath = new_filepath;
                    // Existing wrappers are kept and only null ones are built, the same as
                    // ReInitializeTables.
                    if (VersionInfo             == null) { VersionInfo              = new ApplicationDataTable(App, "VersionInfo", false); }
                    if (Exceptions              == null) { Exceptions               = new ApplicationDataTable(App, "Exceptions", false); }
                    if (LogEntries              == null) { LogEntries               = new ApplicationDataTable(App, "LogEntries", false); }
                    if (PointList               == null) { PointList                = new ApplicationDataTable(App, "PointList", false); }
                    if (Segments                == null) { Segments                 = new ApplicationDataTable(App, "Segments", false); }
                    if (Calibrations            == null) { Calibrations             = new ApplicationDataTable(App, "Calibrations", false); }
                    if (AxisTests               == null) { AxisTests                = new ApplicationDataTable(App, "AxisTests", false); }
                    if (LevelTests              == null) { LevelTests               = new ApplicationDataTable(App, "LevelTests", false); }
                    if (Setups                  == null) { Setups                   = new ApplicationDataTable(App, "Setups", false); }
                    if (Observations            == null) { Observations             = new ApplicationDataTable(App, "Observations", false); }
                    if (ObservationReadings     == null) { ObservationReadings      = new ApplicationDataTable(App, "ObservationReadings", false); }
                    if (Remarks                 == null) { Remarks                  = new ApplicationDataTable(App, "Remarks", false); }
                    if (Chains                  == null) { Chains                   = new ApplicationDataTable(App, "Chains", false); }
                    if (ChainNames              == null) { ChainNames               = new ApplicationDataTable(App, "ChainNames", false); }
                    if (PointNames              == null) { PointNames               = new ApplicationDataTable(App, "PointNames", false); }
                    if (ControlPointFiles       == null) { ControlPointFiles        = new ApplicationDataTable(App, "ControlPointFiles", false); }
                    if (ControlPoints           == null) { ControlPoints            = new ApplicationDataTable(App, "ControlPoints", false); }
                    if (FeatureDefaultsList     == null) { FeatureDefaultsList      = new ApplicationDataTable(App, "FeatureDefaultsList", false); }
                    if (SDMSTransactions        == null) { SDMSTransactions         = new ApplicationDataTable(App, "SDMSTransactions", false); }
                    if (SDMSTransactionEntries  == null) { SDMSTransactionEntries   = new ApplicationDataTable(App, "SDMSTransactionEntries", false); }
                    // Logs the system details into the newly adopted file. EFB_Filepath was set
                    // just above, so the logged path is the new one.
                    CreateSystemInfoLogEntries("ChangeConnection", "ApplicationData.cs");
                    return true;
                }
            }
            catch (Exception e) {
                MessageBox.Show("Unable to change connection.\n\n" + e.Message);
            }
            return false;
        }

        // ========================
        // ==== Exception Log =====
        // ========================
        internal void AddExceptionRecord(string location, string message, string stack_trace)
        {
            string truncatedStackTrace = stack_trace;
            if(stack_trace.Length > 1024) {
                truncatedStackTrace = stack_trace.Substring(0, 1024);
            }
            string truncatedMessage = message;
            if(message.Length > 255) {
                truncatedMessage = message.Substring(0, 255);
            }
            SqlCeResultSet      rs  = Exceptions.CreatePrimaryResultSet();
            SqlCeUpdatableRecord rec  = rs.CreateRecord();
            Exceptions.SetDateTime(rec, "TimeStamp", DateTime.Now);
            Exceptions.SetString(rec, "Location", location);
            Exceptions.SetString(rec, "Message", truncatedMessage);
            Exceptions.SetString(rec, "StackTrace", truncatedStackTrace);
            // Inserts without moving to the new row, since no value is read back. The result set
            // is closed right away.
            rs.Insert(rec, DbInsertOptions.KeepCurrentPosition);
            CloseAndDispose(rs);
        }
        
        /// <summary>
        /// log_data is cut to 1024 characters, e.g. 1500 characters are stored as the first 1024.
        /// log_type and location are stored as given.
        /// </summary>
        internal void AddLogEntriesRecord(string log_type, string location, string log_data)
        {
            string truncatedLogData = log_data;
            if (log_data.Length > 1024) {
                truncatedLogData = log_data.Substring(0, 1024);
            }
            SqlCeResultSet rs = LogEntries.CreatePrimaryResultSet();
            SqlCeUpdatableRecord rec = rs.CreateRecord();
            LogEntries.SetDateTime(rec, "TimeStamp", DateTime.Now);
            LogEntries.SetString(rec, "Location", location);
            LogEntries.SetString(rec, "LogType", log_type);
            LogEntries.SetString(rec, "LogData", truncatedLogData);
            rs.Insert(rec, DbInsertOptions.KeepCurrentPosition);
            CloseAndDispose(rs);
        }

        /// <summary>
        /// Writes one LogEntries row per fact, all with the same type and location. It adds one row
        /// per serial port name (none if no ports are found), then the power-manager rows from App,
        /// and ends with the current file path, so EFB_Filepath must already be set.
        /// </summary>
        internal void CreateSystemInfoLogEntries(string log_type, string log_location)
        {
            string log = "";
            log = "EFB Assembly Name: " + App.AssemblyName;                  AddLogEntriesRecord(log_type, log_location, log);
            log = "EFB Version: " + App.EFB_Version_String;                  AddLogEntriesRecord(log_type, log_location, log);
            log = "EFB Location: " + App.CodeBase;                           AddLogEntriesRecord(log_type, log_location, log);
            log = "System OS Platform: " + App.OSPlatform;                   AddLogEntriesRecord(log_type, log_location, log);
            log = "System OS Version: " + App.OSVersionString;               AddLogEntriesRecord(log_type, log_location, log);
            log = "System OS Build: " + App.OSVersionBuild;                  AddLogEntriesRecord(log_type, log_location, log);
            log = "System .NET Version: " + App.DotNetVersion;               AddLogEntriesRecord(log_type, log_location, log);
            log = "System SqlCE Version: " + App.SQLCE_Fullname;             AddLogEntriesRecord(log_type, log_location, log);
            log = "System SqlCE Location: " + App.SQLCE_Location;            AddLogEntriesRecord(log_type, log_location, log);
            foreach (var hardwarePort in System.IO.Ports.SerialPort.GetPortNames()) {
                log = "Hardware Port Name: " + hardwarePort;
                AddLogEntriesRecord(log_type, log_location, log);
            }
            App.CreatePowerManagerLogEntries(log_type, log_location);
            log = "SDF Location: " + App.MainForm.EFB_Filepath;
            AddLogEntriesRecord(log_type, log_location, log);
        }

        /// <summary>
        /// Seeds a new file. It writes VersionInfo with SchemaVersion "1", the system log rows, an
        /// "Untitled" segment in ENGLISH units with a taping calibration, and an "Untitled"
        /// control-point file. It also points App's active segment, remark reference and
        /// control-file ID at the new rows. The wrappers must already exist.
        /// </summary>
        internal void InitializeEmptyDatabase()
        {
            SqlCeResultSet          rs  = VersionInfo.CreatePrimaryResultSet();
            SqlCeUpdatableRecord     rec  = rs.CreateRecord();
            VersionInfo.SetDateTime(rec, "TimeStamp", DateTime.Now);
            VersionInfo.SetString(rec, "SchemaVersion", "1");
            VersionInfo.SetString(rec, "ProgramVersion", App.EFB_Version_String);
            rs.Insert(rec, DbInsertOptions.KeepCurrentPosition);
            CloseAndDispose(rs);

            CreateSystemInfoLogEntries("InitializeEmptyDatabase", "ApplicationData.cs");
            
            // The new segment's ID becomes the active segment. Remarks are then aimed at the
            // segments table and that ID, and it is passed to InitializeTapingCalibration.
            rs          = Segments.CreatePrimaryResultSet();
            rec         = rs.CreateRecord();
            Segments.SetString(rec, "ProjectName", "Untitled");
            Segments.SetDateTime(rec, "TimeStamp", DateTime.Now);
            Segments.SetString(rec, "Units", "ENGLISH");
            rs.Insert(rec, DbInsertOptions.KeepCurrentPosition);
            App.ActiveSegmentID = Segments.GetString(rs, "ID");
            CloseAndDispose(rs);
            App.Project_Units = "ENGLISH";
            App.ActiveSetupNameDisplay = "";
            App.ActiveRemarkRefTable = App.Data.Segments.TableID;
            App.ActiveRemarkRefID = App.ActiveSegmentID;
            InitializeTapingCalibration(App.ActiveSegmentID);
            App.SDMSCalibrationID = "";

            // A control-point file row is created at once, so App.ActiveCTLFileID is set before
            // any control file is loaded.
            rs          = ControlPointFiles.CreatePrimaryResultSet();
            rec         = rs.CreateRecord();
            ControlPointFiles.SetString(rec, "ProjectName", "Untitled");
            rs.Insert(rec, DbInsertOptions.KeepCurrentPosition);
            App.ActiveCTLFileID = App.Data.Segments.GetString(rs, "ID");
            CloseAndDispose(rs);
        }

        /// <summary>
        /// Inserts a TAPING calibration for the given segment, stores its ID in
        /// App.TapingCalibrationID, then adds four axis-test rows for it. The two D rows read
        /// 0°0'0" horizontally and 90° vertically. The two R rows read 180° and 270°. So each D/R
        /// pair differs by exactly 180° horizontally and its vertical readings sum to 360°.
        /// </summary>
        internal void InitializeTapingCalibration(string segment_id)
        {
            SqlCeResultSet          rs  = Calibrations.CreatePrimaryResultSet();
            SqlCeUpdatableRecord    rec = rs.CreateRecord();
            Calibrations.SetInteger(rec, "Segment_ID", segment_id);
            Calibrations.SetDateTime(rec, "TimeStamp", DateTime.Now);
            Calibrations.SetString(rec, "Make", "TAPING");
            Calibrations.SetString(rec, "Model", "TAPING");
            Calibrations.SetInteger(rec, "EDMError", 10);
            Calibrations.SetInteger(rec, "EDMppm", 99);
            Calibrations.SetInteger(rec, "StadiaFactor", 100);
            Calibrations.SetString(rec, "Comment", "DUMMY TAPE CALIBRATION TO RE-INITIALIZE COLLIMATION TO ZERO");
            // PositionOnInsertedRow leaves the result set on the new row, so the ID assigned on
            // insert can be read on the next line.
            rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
            App.TapingCalibrationID = App.Data.Calibrations.GetString(rs, "ID");
            CloseAndDispose(rs);

            rs = AxisTests.CreatePrimaryResultSet();
            for (int test = 0; test < 2; test++) {
                rec = rs.CreateRecord();
                AxisTests.SetInteger(rec, "Calibration_ID", App.TapingCalibrationID);
                AxisTests.SetDateTime(rec, "TimeStamp", DateTime.Now);
                AxisTests.SetString(rec, "TelescopeOrient", "D");
                AxisTests.SetInteger(rec, "HorizDeg", 0);
                AxisTests.SetInteger(rec, "HorizMin", 0);
                AxisTests.SetDouble(rec, "HorizSec", 0);
                AxisTests.SetInteger(rec, "VertDeg", 90);
                AxisTests.SetInteger(rec, "VertMin", 0);
                AxisTests.SetDouble(rec, "VertSec", 0);
                rs.Insert(rec, DbInsertOptions.KeepCurrentPosition);
            }
            for (int test = 0; test < 2; test++) {
                rec = rs.CreateRecord();
                AxisTests.SetInteger(rec, "Calibration_ID", App.TapingCalibrationID);
                AxisTests.SetDateTime(rec, "TimeStamp", DateTime.Now);
                AxisTests.SetString(rec, "TelescopeOrient", "R");
                AxisTests.SetInteger(rec, "HorizDeg", 180);
                AxisTests.SetInteger(rec, "HorizMin", 0);
                AxisTests.SetDouble(rec, "HorizSec", 0);
                AxisTests.SetInteger(rec, "VertDeg", 270);
                AxisTests.SetInteger(rec, "VertMin", 0);
                AxisTests.SetDouble(rec, "VertSec", 0);
                rs.Insert(rec, DbInsertOptions.KeepCurrentPosition);
            }
            CloseAndDispose(rs);
        }

        /// <summary>
        /// A null set gives false. When no row remains, the set is closed here and false is
        /// returned, so callers such as ClearOBSTables close it only after true.
        /// </summary>
        internal bool Read(SqlCeResultSet rs)
        {
            if (rs == null) {
                return false;
            }
            if (!rs.Read()) {
                rs.Close();
                rs = null;
                return false;
            }
            return true;
        }
        internal bool Read(SqlCeDataReader reader)
        {
            if (reader == null) {
                return false;
            }
            if (!reader.Read()) {
                reader.Close();
                reader = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts null. Otherwise closes the result set.
        /// </summary>
        internal void CloseAndDispose(SqlCeResultSet rs)
        {
            if (rs != null) {
                rs.Close();
                rs = null;
            }
        }

        internal void CloseAndDispose(SqlCeDataReader reader)
        {
            if (reader != null) {
                reader.Close();
                reader = null;
            }
        }

        /// <summary>
        /// For each row in Setups and then in Observations, this looks up the PointList row with
        /// that Point_ID and deletes it through App.DeletePointListValue. It does this before
        /// emptying any table, because those readers need the Setups and Observations rows. It then
        /// empties ten tables, from FeatureDefaultsList down to Segments. PointList rows not
        /// referenced by a setup or observation, and the control-point tables, are kept.
        /// </summary>
        internal void ClearOBSTables()
        {
            SqlCeDataReader r = Setups.CreatePrimaryDataReader();
            if (r != null) {
                while (r.Read()) {
                    int point_id = Setups.GetInt32(r, "Point_ID");
                    SqlCeResultSet rs = PointList.CreatePrimaryResultSet(point_id);
                    // The result set is closed only when a row was found, because Read already
                    // closes it when none is.
                    if (App.Data.Read(rs)) {
                        App.DeletePointListValue(rs);
                        App.Data.CloseAndDispose(rs);
                    }
                }
                App.Data.CloseAndDispose(r);
            }
            r = Observations.CreatePrimaryDataReader();
            if (r != null) {
                while (r.Read()) {
                    int point_id = Observations.GetInt32(r, "Point_ID");
                    SqlCeResultSet rs = PointList.CreatePrimaryResultSet(point_id);
                    if (App.Data.Read(rs)) {
                        App.DeletePointListValue(rs);
                        App.Data.CloseAndDispose(rs);
                    }
                }
                App.Data.CloseAndDispose(r);
            }
            FeatureDefaultsList.DeleteAll();
            Chains.DeleteAll();
            Remarks.DeleteAll();
            ObservationReadings.DeleteAll();
            Observations.DeleteAll();
            AxisTests.DeleteAll();
            LevelTests.DeleteAll();
            Setups.DeleteAll();
            Calibrations.DeleteAll();
            Segments.DeleteAll();
        }

        /// <summary>
        /// Same pattern as ClearOBSTables for control points. Their PointList rows are deleted
        /// first, then ControlPoints and ControlPointFiles are emptied.
        /// </summary>
        internal void ClearCTLTables()
        {
            SqlCeDataReader r = ControlPoints.CreatePrimaryDataReader();
            if (r != null) {
                while (r.Read()) {
                    int point_id = ControlPoints.GetInt32(r, "Point_ID");
                    SqlCeResultSet rs = PointList.CreatePrimaryResultSet(point_id);
                    if (App.Data.Read(rs)) {
                        App.DeletePointListValue(rs);
                    }
                    App.Data.CloseAndDispose(rs);
                }
                App.Data.CloseAndDispose(r);
            }
            ControlPoints.DeleteAll();
            ControlPointFiles.DeleteAll();
        }

        /// <summary>
        /// Empties eleven tables, including Calibrations and AxisTests. Segments, PointList,
        /// FeatureDefaultsList, ChainNames, PointNames, VersionInfo and the SDMS tables keep their
        /// rows. LogEntries keeps only the rows logged under InitializeEmptyDatabase, and fresh
        /// system-info rows are then added.
        /// </summary>
        internal void ClearTablesForSegmentSeed()
        {
            App.Data.Remarks.DeleteAll();
            App.Data.ObservationReadings.DeleteAll();
            App.Data.Observations.DeleteAll();
            App.Data.AxisTests.DeleteAll();
            App.Data.LevelTests.DeleteAll();
            App.Data.Setups.DeleteAll();
            App.Data.Calibrations.DeleteAll();
            App.Data.ControlPoints.DeleteAll();
            App.Data.ControlPointFiles.DeleteAll();
            App.Data.Chains.DeleteAll();
            App.Data.Exceptions.DeleteAll();
            // Raw SQL is used here because DeleteAll would also remove the InitializeEmptyDatabase
            // rows that are kept.
            string sql = "DELETE FROM " + App.Data.LogEntries.TableName + " WHERE LogType <> 'InitializeEmptyDatabase'";
            SqlCeCommand command = new SqlCeCommand(sql, App.Data.Connection);
            command.ExecuteNonQuery();
            command.Dispose();
            CreateSystemInfoLogEntries("ClearTablesForSegmentSeed", "ApplicationData.cs");
        }

        /// <summary>
        /// Returns null for an empty string and does not check for sleep mode. The caller owns the
        /// returned command and runs it on the shared Connection.
        /// </summary>
        internal SqlCeCommand CreateCommand(string sql)
        {
            if (sql == "") {
                return null;
            }
            SqlCeCommand command = Connection.CreateCommand();
            command.CommandType = System.Data.CommandType.Text;
            command.CommandText = sql;
            return command;
        }

        /// <summary>
        /// Returns null for an empty string. The sleep flag is cleared before ReInitializeTables
        /// runs, so the reconnect happens once per detection. The caller must close the returned
        /// reader, e.g. with CloseAndDispose.
        /// </summary>
        internal SqlCeDataReader CreateDataReader(string sql)
        {
            if (sql == "") {
                return null;
            }
            if (App.SleepModeDetected) {
                App.SleepModeDetected = false;
                App.Data.ReInitializeTables();
            }
            SqlCeCommand    command = App.Data.CreateCommand(sql);
            SqlCeDataReader reader  = command.ExecuteReader();
            command.Dispose();
            return reader;
        }
        /// <summary>
        /// Same as the SQL-only overload, but binds one integer parameter through the table's
        /// AddCommandParameter. It returns null when table is null or sql or param_name is empty.
        /// </summary>
        internal SqlCeDataReader CreateDataReader(ApplicationDataTable table, string sql, string param_name, int param_value)
        {
            if (table == null) {
                return null;
            }
            if (sql == "") {
                return null;
            }
            if (param_name == "") {
                return null;
            }
            if (App.SleepModeDetected) {
                App.SleepModeDetected = false;
                App.Data.ReInitializeTables();
            }
            SqlCeCommand command = App.Data.CreateCommand(sql);
            table.AddCommandParameter(command, param_name, param_value);
            SqlCeDataReader reader = command.ExecuteReader();
            command.Dispose();
            return reader;
        }

        /// <summary>
        /// Remarks point to their owner with TableID followed by the row ID as one string, e.g. a
        /// TableID of 3 and setup ID 12 give 312. Every remark whose XRef_ID matches the old value
        /// gets the new one. A row that fails to update is skipped and the loop goes on.
        /// </summary>
        internal void UpdateSetupRemarks(string old_setup_id, string new_setup_id)
        {
            string old_xref_id = App.Data.Setups.TableID + old_setup_id;
            string new_xref_id = App.Data.Setups.TableID + new_setup_id;
            SqlCeResultSet rs = Remarks.CreateResultSet("IDX_XRef_ID", old_xref_id);
            if (rs == null) {
                return;
            }
            while (rs.Read()) {
                try {
                    App.Data.Remarks.SetInteger(rs, "XRef_ID", new_xref_id);
                    rs.Update();
                }
                catch { }
            }
            App.Data.CloseAndDispose(rs);
        }

        /// <summary>
        /// Matches on XRef_Parent_ID rather than XRef_ID, so it moves the remarks that list this
        /// observation as their parent. The key is built from the Observations TableID.
        /// </summary>
        internal void UpdateObservationRemarks(string old_observation_id, string new_observation_id)
        {
            string old_xref_id = App.Data.Observations.TableID + old_observation_id;
            string new_xref_id = App.Data.Observations.TableID + new_observation_id;
            SqlCeResultSet rs = Remarks.CreateResultSet("IDX_XRef_Parent_ID", old_xref_id);
            if (rs == null) {
                return;
            }
            while (rs.Read()) {
                try {
                    App.Data.Remarks.SetInteger(rs, "XRef_Parent_ID", new_xref_id);
                    rs.Update();
                }
                catch { }
            }
            App.Data.CloseAndDispose(rs);
        }

        /// <summary>
        /// Same as UpdateSetupRemarks, but the XRef_ID key is built from the ObservationReadings
        /// TableID.
        /// </summary>
        internal void UpdateReadingRemarks(string old_reading_id, string new_reading_id)
        {
            string old_xref_id = App.Data.ObservationReadings.TableID + old_reading_id;
            string new_xref_id = App.Data.ObservationReadings.TableID + new_reading_id;
            SqlCeResultSet rs = Remarks.CreateResultSet("IDX_XRef_ID", old_xref_id);
            if (rs == null) {
                return;
            }
            while (rs.Read()) {
                try {
                    App.Data.Remarks.SetInteger(rs, "XRef_ID", new_xref_id);
                    rs.Update();
                }
                catch { }
            }
            App.Data.CloseAndDispose(rs);
        }

        /// <summary>
        /// Moves every observation from the old setup ID to the new one using the IDX_Setup_ID
        /// index. A row that fails to update is skipped.
        /// </summary>
        internal void UpdateSetupObservations(string old_setup_id, string new_setup_id)
        {
            SqlCeResultSet rs = Observations.CreateResultSet("IDX_Setup_ID", old_setup_id);
            if (rs == null) {
                return;
            }
            while (rs.Read()) {
                try {
                    Observations.SetInteger(rs, "Setup_ID", new_setup_id);
                    rs.Update();
                }
                catch { }
            }
            App.Data.CloseAndDispose(rs);
        }

        /// <summary>
        /// Moves every reading from the old observation ID to the new one using the
        /// IDX_Observation_ID index. A row that fails to update is skipped.
        /// </summary>
        internal void UpdateObservationReadings(string old_observation_id, string new_observation_id)
        {
            SqlCeResultSet rs = ObservationReadings.CreateResultSet("IDX_Observation_ID", old_observation_id);
            if (rs == null) {
                return;
            }
            while (rs.Read()) {
                try {
                    ObservationReadings.SetInteger(rs, "Observation_ID", new_observation_id);
                    rs.Update();
                }
                catch { }
            }
            App.Data.CloseAndDispose(rs);
        }
    }
}
