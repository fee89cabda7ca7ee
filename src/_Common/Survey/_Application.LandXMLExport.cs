/*
 * Writes a project's survey records from SQL Server CE tables into a LandXML12 document, and keeps
 * the prefix/next-number and feature-default tables current. The export walks a hierarchy:
 * CalibrationToLandXML creates a Survey node per calibration of a segment and calls
 * SetupToLandXML, which calls ObservationsToLandXML for each setup's observations and readings.
 * ChainsToLandXML and ControlPointsToLandXML add plan features and control points on their own.
 * Each level builds an XPath string that the next level hands to the document methods to find its
 * parent node, so a parent must be created before its children. Remarks are looked up by a table's
 * TableID joined to a record ID, and PBar_Increment is called repeatedly as rows are read and
 * nodes are written.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.Text;

using _Common.Survey.ApplicationData;
using _Common.Survey.Methods;

namespace _Common.Survey
{
    partial class _Application
    {
        #region Project
        #region LandXML
        /// <summary>
        /// For each calibration row of the segment, writes a survey node with header, equipment and
        /// comment children, exports the calibration's setups through SetupToLandXML, then adds
        /// axis tests and level tests as control checks and finally the calibration's remarks, all
        /// under the same survey path.
        /// </summary>
        private void CalibrationToLandXML(LandXML12 LandXMLDoc, string segment_id, string base_filename)
        {
            // A null reader ends the export of this segment's calibrations without writing
            // anything; every nested reader below follows the same null check.
            SqlCeDataReader dataReader = this.Data.Calibrations.CreateDataReader("IDX_Segment_ID", segment_id);
            if (dataReader == null)
                return;

            // Counts calibrations within this call only, so the descriptions run "S1", "S2", "S3"
            // in reader order and restart at "S1" for the next segment.
            int survey_cnt = 0;
            while (dataReader.Read())
            {
                survey_cnt++;
                this.PBar_Increment();

                // Only the calibration whose ID equals TapingCalibrationID is flagged; the flag is
                // passed to the survey header and nowhere else.
                bool tapingInstrument = false;
                string calibrationID = this.Data.Calibrations.GetString(dataReader, "ID");
                DateTime tStamp = this.Data.Calibrations.GetDateTime(dataReader, "TimeStamp");

                // Date and time both come from the same timestamp and serve twice: as the new
                // node's attributes and as the predicates that find that node again.
                string date = this.FormatMethods.DateTimeToLandXMLDate(tStamp);
                string time = this.FormatMethods.DataTimeToLandXMLDateTime(tStamp);
                // The description is built from the running count, not from any column.
                string description = "S" + survey_cnt.ToString();

                string temperature = this.Data.Calibrations.GetString(dataReader, "Temperature");
                string pressure = this.Data.Calibrations.GetString(dataReader, "Pressure");
                string opr = this.Data.Calibrations.GetString(dataReader, "OPR");
                string rec = this.Data.Calibrations.GetString(dataReader, "REC");
                string rd1 = this.Data.Calibrations.GetString(dataReader, "RD1");
                string rd2 = this.Data.Calibrations.GetString(dataReader, "RD2");
                string rd3 = this.Data.Calibrations.GetString(dataReader, "RD3");

                if (calibrationID == this.TapingCalibrationID)
                    tapingInstrument = true;

                // With date D and time T the path reads
                // /LandXML/Survey[@date='D'][@startTime='T']; two calibrations with the same
                // timestamp therefore produce the same path string.
                string survey_xpath = "/LandXML/Survey[@date='";
                survey_xpath += date;
                survey_xpath += "'][@startTime='";
                survey_xpath += time;
                survey_xpath += "']";

                // The survey node has to exist before the header, equipment, comment, setup and
                // control-check calls, because each of them locates its parent through
                // survey_xpath.
                LandXMLDoc.CreateSurveyNode(date, time);
                LandXMLDoc.CreateSurveyHeader(survey_xpath, description, temperature, pressure, opr, rec, rd1, rd2, rd3, tapingInstrument);

                this.PBar_Increment();

                string make = this.Data.Calibrations.GetString(dataReader, "Make");
                string model = this.Data.Calibrations.GetString(dataReader, "Model");
                string serialNo = this.Data.Calibrations.GetString(dataReader, "SerialNo");
                string edmError = this.Data.Calibrations.GetString(dataReader, "EDMError");
                string edmPPM = this.Data.Calibrations.GetString(dataReader, "EDMppm");
                string stadiaFactor = this.Data.Calibrations.GetString(dataReader, "StadiaFactor");

                // Equipment columns are passed through as the stored strings, with no parsing or
                // unit conversion here.
                LandXMLDoc.CreateEquipmentNode(survey_xpath, make, model, serialNo, edmError, edmPPM, stadiaFactor);
                this.PBar_Increment();

                string comment = this.Data.Calibrations.GetString(dataReader, "Comment");
                // otherCheck is always empty and the preceding argument is an empty literal, so
                // only the calibration's Comment column carries data into this node.
                string otherCheck = "";
                LandXMLDoc.CreateControlChecksCommentNode(survey_xpath, "", otherCheck, comment);
                this.PBar_Increment();

                // Setups are exported here, after the header, equipment and comment nodes and
                // before this survey's control checks and remarks, so setup nodes are created in
                // that order.
                SetupToLandXML(LandXMLDoc, survey_xpath, calibrationID, base_filename);

                // Control Checks.
                SqlCeDataReader axisReader = this.Data.AxisTests.CreateDataReader("IDX_Calibration_ID", calibrationID);
                // Axis tests are selected by calibration ID; a null reader skips straight to the
                // level tests.
                if(axisReader != null)
                {
                    while (axisReader.Read())
                    {
                        // Reusing tStamp is harmless because the survey's date and time strings
                        // were already derived from the calibration timestamp.
                        tStamp = this.Data.AxisTests.GetDateTime(axisReader, "TimeStamp");
                        string obs = this.Data.AxisTests.GetString(axisReader, "TelescopeOrient");
                        string hzDeg = this.Data.AxisTests.GetString(axisReader, "HorizDeg");
                        string hzMin = this.Data.AxisTests.GetString(axisReader, "HorizMin");
                        string hzSec = this.Data.AxisTests.GetString(axisReader, "HorizSec");
                        string vtDeg = this.Data.AxisTests.GetString(axisReader, "VertDeg");
                        string vtMin = this.Data.AxisTests.GetString(axisReader, "VertMin");
                        string vtSec = this.Data.AxisTests.GetString(axisReader, "VertSec");
                        bool deleted = this.Data.AxisTests.GetBoolean(axisReader, "Deleted");

                        // Degree, minute and second strings are joined into one display angle by
                        // AngleComponentsToDisplay, once for horizontal and once for vertical.
                        string hz = this.FormatMethods.AngleComponentsToDisplay(hzDeg, hzMin, hzSec);
                        string vt = this.FormatMethods.AngleComponentsToDisplay(vtDeg, vtMin, vtSec);

                        // An axis test fills the face, horizontal and vertical angle arguments and
                        // leaves the four trailing rod arguments empty; the deleted flag is passed
                        // on rather than filtering the row out.
                        LandXMLDoc.CreateControlChecksNode(survey_xpath, deleted, this.FormatMethods.DataTimeToLandXMLDateTime(tStamp), this.FormatMethods.DirectFaceOBStoLandXML(obs), hz, vt, "", "", "", "");

                        this.PBar_Increment();
                    }
                    this.Data.CloseAndDispose(axisReader);
                }

                // Level tests share CreateControlChecksNode with the axis tests but fill the
                // opposite slots: empty face and angles, and the four rod readings in the last
                // four positions.
                SqlCeDataReader levelReader = this.Data.LevelTests.CreateDataReader("IDX_Calibration_ID", calibrationID);
                if(levelReader != null)
                {
                    while (levelReader.Read())
                    {
                        tStamp = this.Data.LevelTests.GetDateTime(levelReader, "TimeStamp");
                        // The Setup1RodA, Setup1RodB, Setup2RodA and Setup2RodB columns are passed
                        // positionally in that order, so the argument order must match the node
                        // method's parameters.
                        string setup1ClampOn = this.Data.LevelTests.GetString(levelReader, "Setup1RodA");
                        string setup1ClampOff = this.Data.LevelTests.GetString(levelReader, "Setup1RodB");
                        string setup2ClampOn = this.Data.LevelTests.GetString(levelReader, "Setup2RodA");
                        string setup2ClampOff = this.Data.LevelTests.GetString(levelReader, "Setup2RodB");
                        bool deleted = this.Data.LevelTests.GetBoolean(levelReader, "Deleted");

                        LandXMLDoc.CreateControlChecksNode(survey_xpath, deleted, this.FormatMethods.DataTimeToLandXMLDateTime(tStamp), "", "", "", setup1ClampOn, setup1ClampOff, setup2ClampOn, setup2ClampOff);
                        this.PBar_Increment();
                    }
                    this.Data.CloseAndDispose(levelReader);
                }

                // Remarks.
                SqlCeDataReader cRemarksReader = this.Data.Remarks.CreateDataReader("IDX_XRef_ID", this.Data.Calibrations.TableID + calibrationID);
                // The remarks key is the calibrations TableID joined to the calibration ID as
                // text; for example a TableID of T and ID 12 gives T12.
                if(cRemarksReader != null)
                {
                    while (cRemarksReader.Read())
                    {
                        tStamp = this.Data.Remarks.GetDateTime(cRemarksReader, "TimeStamp");
                        string logDate = this.FormatMethods.DataTimeToLandXMLDateTime(tStamp);
                        string logComment = this.Data.Remarks.GetString(cRemarksReader, "Comment");
                        string logStatus = this.Data.Remarks.GetString(cRemarksReader, "RecordStatus");
                        bool oD99 = this.Data.Remarks.GetBoolean(cRemarksReader, "OD99");

                        // Calibration remarks pass an empty string as the fourth argument, whereas
                        // observation and reading remarks pass their table's TableID.
                        LandXMLDoc.CreateRemarksNode(survey_xpath, logDate, logStatus, "", oD99, logComment);
                        this.PBar_Increment();
                    }
                    this.Data.CloseAndDispose(cRemarksReader);
                }
            }
            // The outer reader is closed only after every calibration and all nested readers have
            // been processed and closed.
            this.Data.CloseAndDispose(dataReader);
        }
        /// <summary>
        /// For each setup of a calibration, finds its point in PointList and writes an
        /// InstrumentSetup node under the survey, then its comment, remarks and observations; a
        /// setup whose point row cannot be read is skipped together with all of its observations.
        /// </summary>
        private void SetupToLandXML(LandXML12 LandXMLDoc, string survey_xpath, string calibration_id, string base_filename)
        {
            // Setups are selected through IDX_Calibration_ID using the calibration ID passed down
            // by CalibrationToLandXML.
            SqlCeDataReader dataReader = this.Data.Setups.CreateDataReader("IDX_Calibration_ID", calibration_id);
            if (dataReader == null)
                return;

            while (dataReader.Read())
            {
                string setup_id = this.Data.Setups.GetString(dataReader, "ID");
                string point_id = this.Data.Setups.GetString(dataReader, "Point_ID");

                // The setup is exported only when this.Data.Read on the point reader returns true;
                // otherwise the loop moves on to the next setup.
                SqlCeDataReader ptListReader = this.Data.PointList.CreatePrimaryDataReader(point_id);
                if (this.Data.Read(ptListReader))
                {
                    DateTime tStamp = this.Data.Setups.GetDateTime(dataReader, "TimeStamp");
                    string ptName = this.Data.PointList.GetString(ptListReader, "PointName");
                    string ptRefName = this.Data.PointList.GetString(ptListReader, "PointRefName");
                    string ptGeom = this.Data.PointList.GetString(ptListReader, "PointGeometry");
                    string dtmAttr = this.Data.PointList.GetString(ptListReader, "DTMAttribute");
                    string zone = this.Data.PointList.GetString(ptListReader, "Zone");
                    string fcode = this.Data.PointList.GetString(ptListReader, "FeatureCode");
                    // An empty instrument height is written as "0.0" rather than left blank; any
                    // other stored text goes through unchanged.
                    string hiString = this.Data.Setups.GetString(dataReader, "InstrumentHeight");
                    if (hiString == "")
                        hiString = "0.0";

                    string ptComment = this.Data.PointList.GetString(ptListReader, "Comment");
                    string role = this.Data.PointList.GetString(ptListReader, "Role");

                    bool modified = this.Data.Setups.GetBoolean(dataReader, "Modified");
                    bool deleted = this.Data.Setups.GetBoolean(dataReader, "Deleted");
                    // The point reader is closed as soon as all point columns are read, before any
                    // nodes for this setup are written.
                    this.Data.CloseAndDispose(ptListReader);

                    string recordStatus = "";

                    // Deleted is tested after modified, so a row flagged both ways ends up
                    // "deleted"; a row with neither flag gets an empty status.
                    if (modified) recordStatus = "modified";
                    if (deleted) recordStatus = "deleted";

                    string entry_date = this.FormatMethods.DataTimeToLandXMLDateTime(tStamp);

                    // The description is the "desc" part of the feature code, with a non-empty
                    // point comment appended after a tab character.
                    string desc = this.FormatMethods.ParseFeatureCode(fcode, "desc");
                    if (ptComment != "")
                        desc = desc + "\t" + ptComment;

                    // The point name is passed twice, in two separate positions; the call returns
                    // the id given to the new node, and that id, not the database setup ID, is
                    // what addresses the node afterwards.
                    string setup_id_new = LandXMLDoc.CreateSetupNode
                        (
                        survey_xpath,
                        ptName,
                        hiString,
                        ptName,
                        ptRefName,
                        this.FormatMethods.PointGeomOBStoLandXML(ptGeom),
                        this.FormatMethods.DTMAttributeOSBtoLandXML(dtmAttr),
                        this.FormatMethods.ParseFeatureCode(fcode, "code"),
                        desc,
                        entry_date,
                        zone,
                        recordStatus,
                        role,
                        base_filename
                        );

                    // For a returned id of 7 this gives survey_xpath +
                    // "/InstrumentSetup[@id='7']", which the comment, remarks and observation
                    // calls use as their parent path.
                    string setup_xpath = survey_xpath + "/InstrumentSetup[@id='" + setup_id_new + "']";
                    this.PBar_Increment();

                    // A non-empty point comment is thus written twice: appended to the setup
                    // description and as its own comment node.
                    if (ptComment != "")
                    {
                        LandXMLDoc.CreateSetupCommentNode(setup_xpath, ptComment);
                        this.PBar_Increment();
                    }

                    // Remarks.
                    SqlCeDataReader sRemarksReader = this.Data.Remarks.CreateDataReader("IDX_XRef_ID", this.Data.Setups.TableID + setup_id);
                    // Setup remarks are keyed by the setups TableID joined to the database
                    // setup_id, not to the id returned by CreateSetupNode.
                    if (sRemarksReader != null)
                    {
                        while (sRemarksReader.Read())
                        {
                            tStamp = this.Data.Remarks.GetDateTime(sRemarksReader, "TimeStamp");
                            string logDate = this.FormatMethods.DataTimeToLandXMLDateTime(tStamp);
                            string logComment = this.Data.Remarks.GetString(sRemarksReader, "Comment");
                            string logStatus = this.Data.Remarks.GetString(sRemarksReader, "RecordStatus");
                            bool oD99 = this.Data.Remarks.GetBoolean(sRemarksReader, "OD99");

                            LandXMLDoc.CreateRemarksNode(setup_xpath, logDate, logStatus, "", oD99, logComment);
                            this.PBar_Increment();
                        }
                        this.Data.CloseAndDispose(sRemarksReader);
                    }

                    // Observations are looked up with the database setup_id, while setup_xpath
                    // places them under the node that was just created.
                    ObservationsToLandXML(LandXMLDoc, setup_xpath, setup_id, base_filename);
                }

            }
            this.Data.CloseAndDispose(dataReader);

        }
        /// <summary>
        /// For each observation of a setup whose point can be read, writes one RawObservation per
        /// observation reading, together with comment and remark nodes, turning stored angle parts,
        /// distances and eccentric offsets into the strings CreateObservationNode expects.
        /// </summary>
        private void ObservationsToLandXML(LandXML12 LandXMLDoc, string setup_xpath, string setup_id, string base_filename)
        {
            // Observations are selected through IDX_Setup_ID; a null reader writes nothing for
            // this setup.
            SqlCeDataReader dataReader = this.Data.Observations.CreateDataReader("IDX_Setup_ID", setup_id);
            if (dataReader == null)
                return;

            while (dataReader.Read())
            {
                // Create an observation.

                int pt_id = this.Data.Observations.GetInt32(dataReader, "Point_ID");
                // Point_ID is read as an integer here, while setups and control points read it as
                // a string.
                SqlCeDataReader ptReader = this.Data.PointList.CreatePrimaryDataReader(pt_id);
                if (this.Data.Read(ptReader))
                {
                    string obs_id = this.Data.Observations.GetString(dataReader, "ID");
                    string name = this.Data.PointList.GetString(ptReader, "PointName");
                    string ref_name = this.Data.PointList.GetString(ptReader, "PointRefName");
                    string ptGeom = this.Data.PointList.GetString(ptReader, "PointGeometry");
                    string dtmAttr = this.Data.PointList.GetString(ptReader, "DTMAttribute");
                    string zone = this.Data.PointList.GetString(ptReader, "Zone");
                    string fcode = this.Data.PointList.GetString(ptReader, "FeatureCode");
                    string route_name = this.Data.Observations.GetString(dataReader, "RouteName");
                    // Trimming makes a whitespace-only comment count as empty, so it neither
                    // extends the feature description nor creates a comment node.
                    string desc = this.Data.PointList.GetString(ptReader, "Comment").Trim();
                    string role = this.Data.PointList.GetString(ptReader, "Role");
                    // The point reader is closed before the readings loop, so the continue below
                    // leaves no point reader open.
                    this.Data.CloseAndDispose(ptReader);

                    // Create observation readings.
                    SqlCeDataReader readingReader = this.Data.ObservationReadings.CreateDataReader("IDX_Observation_ID", obs_id);
                    // With no readings reader, the observation produces no nodes at all and the
                    // loop moves to the next observation.
                    if (readingReader == null)
                        continue;

                    while (readingReader.Read())
                    {
                        string reading_id = this.Data.ObservationReadings.GetString(readingReader, "ID");
                        string meas_type = this.Data.ObservationReadings.GetString(readingReader, "Type");
                        DateTime tStamp = this.Data.ObservationReadings.GetDateTime(readingReader, "TimeStamp");
                        string tgt_height = this.Data.ObservationReadings.GetString(readingReader, "TargetHeight");
                        string ecc_dist = this.Data.ObservationReadings.GetString(readingReader, "EccentricDistance");
                        string ecc_orient = this.Data.ObservationReadings.GetString(readingReader, "EccentricOrientation");
                        string ptPosition = this.Data.ObservationReadings.GetString(readingReader, "PositionNo");
                        string obs = this.Data.ObservationReadings.GetString(readingReader, "TelescopeOrient");

                        string hzDeg = "";
                        // Each angle part is read with a fallback value, and a result equal to
                        // that value is exported as an empty string; for example a HorizDeg of 45
                        // becomes "45", while 999 becomes "".
                        int iValue = this.Data.ObservationReadings.GetInt32(readingReader, "HorizDeg", 999);
                        if (iValue != 999)
                            hzDeg = iValue.ToString().Trim();

                        string hzMin = "";
                        iValue = this.Data.ObservationReadings.GetInt32(readingReader, "HorizMin", 999);
                        if (iValue != 999)
                            hzMin = iValue.ToString().Trim();

                        string hzSec = "";
                        // Seconds are doubles, compared exactly against the same 999.9 literal
                        // given as the fallback; any other value is written with ToString.
                        double dValue = this.Data.ObservationReadings.GetDouble(readingReader, "HorizSec", 999.9);
                        if (dValue != 999.9)
                            hzSec = dValue.ToString().Trim();

                        string vertDeg = "";
                        iValue = this.Data.ObservationReadings.GetInt32(readingReader, "VertDeg", 999);
                        if (iValue != 999)
                            vertDeg = iValue.ToString().Trim();

                        string vertMin = "";
                        iValue = this.Data.ObservationReadings.GetInt32(readingReader, "VertMin", 999);
                        if (iValue != 999)
                            vertMin = iValue.ToString().Trim();

                        string vertSec = "";
                        dValue = this.Data.ObservationReadings.GetDouble(readingReader, "VertSec", 999.9);
                        if (dValue != 999.9)
                            vertSec = dValue.ToString().Trim();

                        string dist = this.Data.ObservationReadings.GetString(readingReader, "Distance");
                        string distType = this.Data.ObservationReadings.GetString(readingReader, "DistanceType");
                        double dParseDouble;
                        // A distance that parses to less than 0.001, zero and negatives included,
                        // is written as "0.001"; for example "0" or "-2.5" become "0.001" and
                        // "12.3" stays as stored, while text that does not parse is kept
                        // unchanged.
                        if (dist.Length > 0 && this.FormatMethods.DoubleTryParse(dist, out dParseDouble))
                        {
                            if (dParseDouble < 0.001)
                                dist = "0.001";
                        }
                        string sta = "";
                        // A stored station of exactly -1.0 matches the fallback and is written as
                        // empty, the same as a missing value.
                        dValue = this.Data.ObservationReadings.GetDouble(readingReader, "Station", -1.0);
                        if (dValue != -1.0)
                            sta = dValue.ToString().Trim();

                        string off = "";
                        // Offset uses 9999999.9 as its fallback and the three stadia hair readings
                        // use -9999.9; a match in each case leaves the string empty.
                        dValue = this.Data.ObservationReadings.GetDouble(readingReader, "Offset", 9999999.9);
                        if (dValue != 9999999.9)
                            off = dValue.ToString().Trim();

                        string upHair = "";
                        dValue = this.Data.ObservationReadings.GetDouble(readingReader, "UpperHair", -9999.9);
                        if (dValue != -9999.9)
                            upHair = dValue.ToString().Trim();

                        string midHair = "";
                        dValue = this.Data.ObservationReadings.GetDouble(readingReader, "MiddleHair", -9999.9);
                        if (dValue != -9999.9)
                            midHair = dValue.ToString().Trim();

                        string lowHair = "";
                        dValue = this.Data.ObservationReadings.GetDouble(readingReader, "LowerHair", -9999.9);
                        if (dValue != -9999.9)
                            lowHair = dValue.ToString().Trim();
                        
                        string sDeleted = "";
                        string recordStatus = "";
                        // Deleted is tested after modified, so it wins the status; sDeleted is
                        // "true" only for deleted readings and empty otherwise.
                        bool modified = this.Data.ObservationReadings.GetBoolean(readingReader, "Modified");
                        if(modified)
                            recordStatus = "modified";
                        bool deleted = this.Data.ObservationReadings.GetBoolean(readingReader, "Deleted");
                        if (deleted)
                        {
                            recordStatus = "deleted";
                            sDeleted = "true";
                        }

                        // Face, feature code parts and entry date are converted for every reading,
                        // even though the point columns they use are the same for all readings of
                        // the observation.
                        string obsLandXml = this.FormatMethods.DirectFaceOBStoLandXML(obs);
                        string fcode_code = this.FormatMethods.ParseFeatureCode(fcode, "code");
                        string fcode_desc = this.FormatMethods.ParseFeatureCode(fcode, "desc");
                        string entryDate = this.FormatMethods.DataTimeToLandXMLDateTime(tStamp);
                        string horiz = "";
                        string vert = "";

                        string isStation = "";
                        string isOffSet = "";

                        // The trimmed point comment is appended to the feature description after a
                        // tab, as in the setup export.
                        if(desc != "")
                            fcode_desc = fcode_desc + "\t" + desc;

                        // The eccentric orientation sets one signed value: F gives a negative
                        // station, B a positive station, L a negative offset and R a positive
                        // offset; for an ecc_dist of " 0.5 " and F the result is "-0.5", and any
                        // other orientation leaves both empty.
                        if (ecc_dist.Length > 0)
                        {
                            if (ecc_orient == "F")
                                isStation = "-" + ecc_dist.Trim();
                            if (ecc_orient == "B")
                                isStation = ecc_dist.Trim();
                            if (ecc_orient == "L")
                                isOffSet = "-" + ecc_dist.Trim();
                            if (ecc_orient == "R")
                                isOffSet = ecc_dist.Trim();
                        }

                        // Angles are included according to the reading type, not according to
                        // which parts are stored: a type containing H gets the horizontal angle,
                        // one containing V the vertical, so "HV" gets both and an empty type
                        // neither.
                        if (meas_type.IndexOf('H') > -1)
                        {
                            horiz = this.FormatMethods.AngleComponentsToDisplay(
                                hzDeg,
                                hzMin,
                                hzSec);
                        }
                        if (meas_type.IndexOf('V') > -1)
                        {
                            vert = this.FormatMethods.AngleComponentsToDisplay(
                                vertDeg,
                                vertMin,
                                vertSec);
                        }

                        string isSlopeDistance = "";
                        string isHzDistance = "";
                        
                        // The distance goes to the slope slot for type "S" and the horizontal slot
                        // for "H"; for any other type it is left out of the node.
                        if (dist.Length > 0)
                        {
                            if (distType == "S")
                                isSlopeDistance = dist;
                            if (distType == "H")
                                isHzDistance = dist;
                        }

                        // All arguments are positional strings, so their order must match
                        // CreateObservationNode exactly; the eccentric isStation and isOffSet
                        // values are passed separately from the Station and Offset columns.
                        LandXMLDoc.CreateObservationNode(
                            setup_xpath,
                            sDeleted,
                            name, // point name.
                            ref_name, // point reference name.
                            this.FormatMethods.PointGeomOBStoLandXML(ptGeom), // point geometry.
                            this.FormatMethods.DTMAttributeOSBtoLandXML(dtmAttr), // DTM Attribute.
                            zone, // Zone.
                            fcode_code, //	The value of the featureCode attribute specifies the feature code associated with the feature.
                            fcode_desc, //	The value of the featureName attribute specifies the text string that describes the feature.
                            route_name,
                            entryDate,
                            tgt_height, // targetHeight.
                            isStation,
                            isOffSet,
                            ptPosition, // The value of the readingNo attribute specifies a sequence number to identify each reading uniquely.
                            obsLandXml,
                            horiz, // horizontal angle.
                            vert, // vertical angle.
                            isSlopeDistance, // The value of this attribute specifies a string representation of the slope distance as recorded by the instrument.
                            isHzDistance, // The value of the attribute specifies a string representation of the horizontal distance as recorded by the instrument.
                            sta, // The value of the attribute specifies a string representation of the linear station of the object being recorded.
                            off, // The value of the attribute specifies a string representation of the linear offset of the object being recorded.
                            upHair, // value of observation using top horizontal hair of reticle.
                            midHair, // value of observation using middle horizontal hair of reticle.
                            lowHair, // value of observation using bottom horizontal hair of reticle.
                            recordStatus,
                            role,
                            base_filename
                            );

                        this.PBar_Increment();

                        // The reading's node is found again by its timeStamp attribute, so two
                        // readings under this setup with the same entry date produce the same path
                        // string.
                        string obsLandXml_xpath = setup_xpath + "/RawObservation[@timeStamp='" + entryDate + "']";

                        // The comment belongs to the observation but is written inside the
                        // readings loop, so an observation with three readings gets three comment
                        // nodes, one per reading.
                        if (desc.Length > 0)
                        {
                            LandXMLDoc.CreateObservationCommentNode(obsLandXml_xpath, desc, "", "");
                            this.PBar_Increment();
                        }

                        // Remarks.
                        string xref_id = this.Data.Observations.TableID + obs_id;
                        // Observation-level remarks are also fetched inside the readings loop, so
                        // they are repeated under each reading's node.
                        SqlCeDataReader remarksReader = this.Data.Remarks.CreateDataReader("IDX_XRef_ID", xref_id);
                        if (remarksReader != null)
                        {
                            while (remarksReader.Read())
                            {
                                tStamp = this.Data.Remarks.GetDateTime(remarksReader, "TimeStamp");
                                string logDate = this.FormatMethods.DataTimeToLandXMLDateTime(tStamp);
                                string logComment = this.Data.Remarks.GetString(remarksReader, "Comment");
                                string logStatus = this.Data.Remarks.GetString(remarksReader, "RecordStatus");
                                bool oD99 = this.Data.Remarks.GetBoolean(remarksReader, "OD99");

                                // The observations TableID is passed as the fourth argument here,
                                // where calibration, setup and chain remarks pass an empty string.
                                LandXMLDoc.CreateRemarksNode(obsLandXml_xpath, logDate, logStatus, this.Data.Observations.TableID, oD99, logComment);
                                this.PBar_Increment();
                            }
                            this.Data.CloseAndDispose(remarksReader);
                        }
                        // After the observation remarks reader is closed, the same variable is
                        // reused for the reading's own remarks, keyed by the readings TableID
                        // joined to the reading ID.
                        xref_id = this.Data.ObservationReadings.TableID + reading_id;
                        remarksReader = this.Data.Remarks.CreateDataReader("IDX_XRef_ID", xref_id);
                        if (remarksReader != null)
                        {
                            while (remarksReader.Read())
                            {
                                tStamp = this.Data.Remarks.GetDateTime(remarksReader, "TimeStamp");
                                string logDate = this.FormatMethods.DataTimeToLandXMLDateTime(tStamp);
                                string logComment = this.Data.Remarks.GetString(remarksReader, "Comment");
                                string logStatus = this.Data.Remarks.GetString(remarksReader, "RecordStatus");
                                bool oD99 = this.Data.Remarks.GetBoolean(remarksReader, "OD99");

                                // Reading-level remarks pass the readings TableID, giving them a
                                // different fourth argument from the observation-level remarks
                                // written under the same node.
                                LandXMLDoc.CreateRemarksNode(obsLandXml_xpath, logDate, logStatus, this.Data.ObservationReadings.TableID, oD99, logComment);
                                this.PBar_Increment();
                            }
                            this.Data.CloseAndDispose(remarksReader);
                        }

                    }
                    // The readings reader is closed only after every reading and its remark
                    // readers have been processed.
                    this.Data.CloseAndDispose(readingReader);
                }
            }
            this.Data.CloseAndDispose(dataReader);
        }
        /// <summary>
        /// For each chain row of the segment, writes a PlanFeature node built from the chain's
        /// columns, then an optional comment and the chain's remarks under that feature.
        /// </summary>
        private void ChainsToLandXML(LandXML12 LandXMLDoc, string segment_id, string base_filename)
        {
            SqlCeDataReader dataReader = this.Data.Chains.CreateDataReader("IDX_Segment_ID", segment_id);
            if (dataReader == null)
                return;

            while (dataReader.Read())
            {
                string chainID = this.Data.Chains.GetString(dataReader, "ID");
                string name = this.Data.Chains.GetString(dataReader, "Name");
                string stat = this.Data.Chains.GetString(dataReader, "Station");
                string attr = this.Data.Chains.GetString(dataReader, "Attribute");
                string zone = this.Data.Chains.GetString(dataReader, "Zone");
                string comment = this.Data.Chains.GetString(dataReader, "Comment");
                string fcode = this.Data.Chains.GetString(dataReader, "FeatureCode");
                string expandedList = this.Data.Chains.GetString(dataReader, "ExpandedList");
                // The feature code is split into a description part and a code part, and the
                // stored attribute is converted to its LandXML DTM form before the node is
                // written.
                string chainDesc = this.FormatMethods.ParseFeatureCode(fcode, "desc");
                string chainCode = this.FormatMethods.ParseFeatureCode(fcode, "code");
                string dtmattr = this.FormatMethods.DTMAttributeOSBtoLandXML(attr);
                // Station, zone and the expanded list are passed through as the stored strings.
                LandXMLDoc.CreatePlanFeatureNode(name, dtmattr, chainDesc, chainCode, stat, zone, expandedList, base_filename);
                this.PBar_Increment();

                // The chain's node is found by its name attribute alone, so chains sharing a name
                // produce the same path string.
                string chainXPath = "/LandXML/PlanFeatures/PlanFeature[@name='" + name + "']";

                // A comment node is created only for a non-empty chain comment; the remarks below
                // are written either way.
                if (comment.Length > 0)
                {
                    LandXMLDoc.CreateChainCommentNode(chainXPath, comment, "", "");
                    this.PBar_Increment();
                }

                // Remarks.
                SqlCeDataReader remarksReader = this.Data.Remarks.CreateDataReader("IDX_XRef_ID", this.Data.Chains.TableID + chainID);
                if (remarksReader != null)
                {
                    while (remarksReader.Read())
                    {
                        DateTime tStamp = this.Data.Remarks.GetDateTime(remarksReader, "TimeStamp");
                        string logDate = this.FormatMethods.DataTimeToLandXMLDateTime(tStamp);
                        string logComment = this.Data.Remarks.GetString(remarksReader, "Comment");
                        string logStatus = this.Data.Remarks.GetString(remarksReader, "RecordStatus");
                        bool oD99 = this.Data.Remarks.GetBoolean(remarksReader, "OD99");

                        LandXMLDoc.CreateRemarksNode(chainXPath, logDate, logStatus, "", oD99, logComment);
                        this.PBar_Increment();
                    }
                    this.Data.CloseAndDispose(remarksReader);
                }

            }
            this.Data.CloseAndDispose(dataReader);
        }
        /// <summary>
        /// Exports every control point of one control point file: reads the file's header row once,
        /// then for each control point row whose PointList entry can be read, writes control nodes
        /// that join point attributes, coordinates and errors with the file's datum settings.
        /// </summary>
        private void ControlPointsToLandXML(LandXML12 LandXMLDoc, string ctl_id, string base_filename)
        {
            // Both "" and "-1" mean no control file, and nothing is exported.
            if (ctl_id == "" || ctl_id == "-1")
                return;

            SqlCeDataReader ctlFileReader = this.Data.ControlPointFiles.CreatePrimaryDataReader(ctl_id);
            // Without a header row nothing is exported, because StatePlaneCode, NAD and NGVD are
            // read from it for every point.
            if (this.Data.Read(ctlFileReader) == false)
                return;

            SqlCeDataReader ctlReader = Data.ControlPoints.CreateDataReader("IDX_CTLFile_ID", ctl_id);
            if (ctlReader != null)
            {
                while (ctlReader.Read())
                {
                    string ptID = this.Data.ControlPoints.GetString(ctlReader, "Point_ID");
                    // A control point whose PointList row cannot be read is skipped without
                    // writing anything for it.
                    SqlCeDataReader ptReader = this.Data.PointList.CreatePrimaryDataReader(ptID);
                    if (this.Data.Read(ptReader))
                    {
                        string ptName = Data.PointList.GetString(ptReader, "PointName");
                        string ptRefName = Data.PointList.GetString(ptReader, "PointRefName");
                        string ptGeom = this.FormatMethods.PointGeomOBStoLandXML(Data.PointList.GetString(ptReader, "PointGeometry"));
                        string dtmAttr = this.FormatMethods.DTMAttributeOSBtoLandXML(Data.PointList.GetString(ptReader, "DTMAttribute"));
                        string zone = Data.PointList.GetString(ptReader, "Zone");
                        string fcode = Data.PointList.GetString(ptReader, "FeatureCode");
                        string fcode_code = this.FormatMethods.ParseFeatureCode(fcode, "code");
                        string fcode_desc = this.FormatMethods.ParseFeatureCode(fcode, "desc");
                        // The datum values come from the single file header row, so all points of
                        // one file share them.
                        string spCode = Data.ControlPointFiles.GetString(ctlFileReader, "StatePlaneCode");
                        string nad = Data.ControlPointFiles.GetString(ctlFileReader, "NAD");
                        string ngvd = Data.ControlPointFiles.GetString(ctlFileReader, "NGVD");
                        // Coordinates and their errors are passed as the stored strings, with no
                        // numeric conversion here.
                        string cpX = Data.ControlPoints.GetString(ctlReader, "X");
                        string cpY = Data.ControlPoints.GetString(ctlReader, "Y");
                        string cpZ = Data.ControlPoints.GetString(ctlReader, "Z");
                        string errX = Data.ControlPoints.GetString(ctlReader, "ErrX");
                        string errY = Data.ControlPoints.GetString(ctlReader, "ErrY");
                        string errZ = Data.ControlPoints.GetString(ctlReader, "ErrZ");
                        string ellipsoid = "";
                        // The last reference argument is the fixed text "LL" for every point.
                        string swRef = "LL";
                        string role = this.Data.PointList.GetString(ptReader, "Role");
                        // An empty role is written as "control point"; any stored role is kept.
                        if (role == "")
                            role = "control point";

                        string ptComment = this.Data.PointList.GetString(ptReader, "Comment");

                        // As for setups and observations, a non-empty point comment is appended to
                        // the feature description after a tab.
                        if (ptComment != "")
                            fcode_desc = fcode_desc + "\t" + ptComment;

                        // Only the three listed codes are replaced by descriptive names; for
                        // example "0902" becomes "NAD83 Florida State Plane Zone 0902, US Survey
                        // Foot", and any other code, empty included, is passed through unchanged.
                        switch (spCode)
                        {
                            case "0901":
                                spCode = "NAD83 Florida State Plane Zone 0901, US Survey Foot";
                                break;
                            case "0902":
                                spCode = "NAD83 Florida State Plane Zone 0902, US Survey Foot";
                                break;
                            case "0903":
                                spCode = "NAD83 Florida State Plane Zone 0903, US Survey Foot";
                                break;
                        }

                        // The ellipsoid depends only on an exact match of "NAD27", which gives
                        // "GRS80"; every other NAD value, empty included, gives "WGS84".
                        if (nad == "NAD27")
                            ellipsoid = "GRS80";
                        else
                            ellipsoid = "WGS84";

                        LandXMLDoc.CreateCTLNodes(
                            ptName,
                            zone,
                            role,
                            ptRefName,
                            ptGeom,
                            dtmAttr,
                            fcode_code,
                            fcode_desc,
                            cpX,
                            cpY,
                            cpZ,
                            errX,
                            errY,
                            errZ,
                            nad,
                            ngvd,
                            spCode,
                            ellipsoid,
                            swRef,
                            base_filename);

                        this.PBar_Increment();
                        // The point reader is closed only inside this branch, after the nodes are
                        // written.
                        this.Data.CloseAndDispose(ptReader);
                    }
                }
                // The control point reader is closed before the file reader, whose row was used
                // throughout the loop.
                this.Data.CloseAndDispose(ctlReader);
            }
            this.Data.CloseAndDispose(ctlFileReader);

        }
        #endregion
        #endregion
        #region Tables
        #region Table: Chain List - Add Chain Name.
        /// <summary>
        /// Add chain name if it does not exists.
        /// </summary>
        /// <param name="chain_name"></param>
        internal void AddChainName(string chain_name)
        {
            // i receives the numeric suffix and j the index where the suffix starts.
            int i;
            // After the loop j is the index of the first numeric character, or the last index when
            // the name has none.
            int j = 0;
            string sChainPrefix = "";

            // Locate first digit in the name.
            for (int n = 0; n < chain_name.Length; n++)
            {
                j = n;
                if (Char.IsNumber(chain_name, n))
                    break;
                sChainPrefix += chain_name.Substring(n, 1);
            }
            // A name with no numeric character fails here because only its last character is
            // parsed, for example "ABC" parses "C"; a name starting with a number has an empty
            // prefix and is skipped as well.
            if (this.FormatMethods.IntTryParse(chain_name.Substring(j), out i) && sChainPrefix.Length > 0)
            {
                // The result set holds the ChainNames row whose prefix matches, if there is one.
                SqlCeResultSet chainReader = this.Data.ChainNames.CreateResultSet("IDX_Prefix", new object[] { sChainPrefix });
                if (chainReader != null)
                {
                    if (chainReader.Read())
                    {
                        int n = this.Data.ChainNames.GetInt32(chainReader, "NextNumber");
                        // NextNumber only ever rises: with 20 stored, "CH12" leaves it at 20 and
                        // "CH25" sets it to 25.
                        if (i > n)
                        {
                            this.Data.ChainNames.SetInteger(chainReader, "NextNumber", i);
                            chainReader.Update();
                        }
                    }
                    else
                    {
                        // A prefix seen for the first time is stored with the name's own suffix as
                        // NextNumber, for example "CH" with 12.
                        SqlCeUpdatableRecord record = chainReader.CreateRecord();
                        this.Data.ChainNames.SetString(record, "Prefix", sChainPrefix);
                        this.Data.ChainNames.SetInteger(record, "NextNumber", i);
                        chainReader.Insert(record, DbInsertOptions.KeepCurrentPosition);
                    }
                    // The result set is closed only when it was created; a null result set means
                    // no update.
                    this.Data.CloseAndDispose(chainReader);
                }
            }
        }
        #endregion
        #region Table: Point List - Add Point Name.
        /// <summary>
        /// Add point name if it does not exists.
        /// </summary>
        /// <param name="point_name"></param>
        internal void AddPointName(string point_name)
        {
            // Same split as AddChainName, applied to PointNames: the characters before the first
            // numeric one become the prefix and the rest must parse as an integer.
            string sPtPrefix = "";
            int i;
            int j = 0;

            // Locate first digit in the name.
            for (int n = 0; n < point_name.Length; n++)
            {
                j = n;
                if (Char.IsNumber(point_name, n))
                    break;
                sPtPrefix += point_name.Substring(n, 1);
            }
            // For "P7" the prefix is "P" and i is 7; a name without a prefix or with a non-numeric
            // tail changes nothing.
            if (this.FormatMethods.IntTryParse(point_name.Substring(j), out i) && sPtPrefix.Length > 0)
            {
                SqlCeResultSet ptReader = this.Data.PointNames.CreateResultSet("IDX_Prefix", new object[] { sPtPrefix });
                if (ptReader != null)
                {
                    // An existing prefix row is raised to i only when i is larger than the stored
                    // NextNumber.
                    if (ptReader.Read())
                    {
                        int n = this.Data.PointNames.GetInt32(ptReader, "NextNumber");
                        if (i > n)
                        {
                            this.Data.PointNames.SetInteger(ptReader, "NextNumber", i);
                            ptReader.Update();
                        }
                    }
                    else
                    {
                        // Otherwise a new row is added with the prefix and i as its NextNumber.
                        SqlCeUpdatableRecord record = ptReader.CreateRecord();
                        this.Data.PointNames.SetString(record, "Prefix", sPtPrefix);
                        this.Data.PointNames.SetInteger(record, "NextNumber", i);
                        ptReader.Insert(record, DbInsertOptions.KeepCurrentPosition);
                    }
                    this.Data.CloseAndDispose(ptReader);
                }
            }
        }
        #endregion
        /// <summary>
        /// Returns a string of points in the point list based the specified prefix and, optionally, a range.
        /// </summary>
        /// <param name="prefix">The point name prefix.</param>
        /// <param name="range">The range to search vis-a-vis incremental suffixes.</param>
        /// <returns>Returns string with points separated by commas.</returns>
        internal string GetValidChainPoints(string prefix, string range)
        {
            // A leading "-" on the prefix is removed and makes the result list run from the last
            // match to the first.
            bool increasing = true;
            if (prefix.StartsWith("-"))
            {
                prefix = prefix.Substring(1);
                increasing = false;
            }
            string beginSuffix = "";
            string endSuffix = "";

            try
            {
                // "5-10" splits into "5" and "10", "7" gives only a begin suffix, and parts after
                // the second are ignored; a null range throws inside the try and leaves both
                // suffixes empty.
                string[] suffixes = range.Split('-');

                if (suffixes.Length >= 1) beginSuffix = suffixes[0];
                if (suffixes.Length >= 2) endSuffix = suffixes[1];
            }
            catch { }

            int iBeginSuffix = 0;
            int iEndSuffix = 0;
            
            // A suffix that does not parse as an integer counts as absent; for example "-5" splits
            // into "" and "5", leaving only the end suffix.
            if(!this.FormatMethods.IntTryParse(beginSuffix, out iBeginSuffix))
                beginSuffix = "";
            if (!this.FormatMethods.IntTryParse(endSuffix, out iEndSuffix))
                endSuffix = "";

            bool all_pts = false;
            bool one_pt = false;
            bool a_range = false;
            
            int pt1, pt2;
            pt1 = 0;
            pt2 = 0;
            // No suffix means all points with the prefix; both suffixes mean a range; exactly one
            // means that single suffix.
            if (beginSuffix == "" && endSuffix == "")
                all_pts = true;
            else if (beginSuffix != "" && endSuffix != "")
            {
                a_range = true;
                // A reversed range such as "10-5" is swapped to 5 to 10 and sets decreasing order,
                // whatever the prefix sign was.
                if (iBeginSuffix <= iEndSuffix)
                {
                    pt1 = iBeginSuffix;
                    pt2 = iEndSuffix;
                }
                else
                {
                    pt1 = iEndSuffix;
                    pt2 = iBeginSuffix;
                    increasing = false;
                }
            }
            else
            {
                one_pt = true;
                // For a single suffix, both bounds take whichever suffix is present, so the range
                // collapses to that one point.
                if (beginSuffix != "")
                {
                    pt1 = iBeginSuffix;
                    pt2 = iBeginSuffix;
                }
                else
                {
                    pt1 = iEndSuffix;
                    pt2 = iEndSuffix;
                }
            }

            SqlCeDataReader dataReader = null;
            

            // All points use IDX_Prefix alone; a single point uses IDX_PrefixAndSuffix with prefix
            // and suffix; a range passes start and end keys on the same index, from pt1 to pt2.
            if (all_pts)
                dataReader = this.Data.PointList.CreateDataReader("IDX_Prefix", new object[] { prefix });
            else if (one_pt)
                dataReader = this.Data.PointList.CreateDataReader("IDX_PrefixAndSuffix", prefix, pt1);
            else if (a_range)
                dataReader = this.Data.PointList.CreateDataReader("IDX_PrefixAndSuffix", new object[] { prefix, pt1 }, new object[] { prefix, pt2 });
            
            // When no case produced a reader, or the reader is null, the result is an empty
            // string.
            if (dataReader == null)
                return "";

            // Create a string containing the points for import.
            string rString = "";
            while (dataReader.Read())
            {
                // Only rows with a Count above zero and a non-empty PointName are listed.
                if (this.Data.PointList.GetInt32(dataReader, "Count") > 0)
                {
                    string sPointName = this.Data.PointList.GetString(dataReader, "PointName");
                    if (sPointName != "")
                    {
                        // Increasing order appends ",name" and decreasing order prepends "name,";
                        // for P1 then P2 this gives ",P1,P2" or "P2,P1,".
                        if (increasing)
                            rString += "," + sPointName;
                        else
                            rString = sPointName + "," + rString;
                    }
                }
            }

            this.Data.CloseAndDispose(dataReader);

            // Trimming commas from both ends removes the extra separator left by either branch,
            // giving "P1,P2" or "P2,P1".
            rString = rString.Trim(new char[] {','});
            return rString;
        }
        /// <summary>
        /// Add feature default values to the feature default list.
        /// </summary>
        /// <param name="feature_code"></param>
        /// <param name="feature_type"></param>
        /// <param name="name"></param>
        /// <param name="point_geometry"></param>
        /// <param name="dtm_attrib"></param>
        /// <param name="zone"></param>
        internal void AddFeatureDefaultValues(string feature_code, string feature_type, string name,
            string point_geometry, string dtm_attrib, string zone)
        {
            // The prefix is whatever precedes the first decimal digit; unlike AddChainName this
            // uses char.IsDigit and a single Substring.
            string sPrefix = "";
            int i;

            // Locate first digit in the name.
            for (i = 0; i < name.Length; i++)
            {
                if(char.IsDigit(name, i))
                {
                    // A name starting with a digit or containing none leaves the prefix empty, and
                    // nothing is stored; for "EP15" the prefix is "EP".
                    if (i > 0)
                        sPrefix = name.Substring(0, i);
                    break;
                }
            }

            string sFCode = "";
            // Only the part of the feature code before its first "-" is kept; "EP-2" becomes "EP",
            // and a code without a dash is used whole.
            int idx = feature_code.IndexOf("-");
            if (idx >= 0)
                sFCode = feature_code.Substring(0, idx);
            else
                sFCode = feature_code;

            // Both the trimmed feature code and the prefix must be non-empty before the table is
            // touched.
            if (sFCode.Length > 0 && sPrefix.Length > 0)
            {
                // The timestamp is the current local time as a culture-formatted string, which
                // SetDateTime receives as text.
                string sDate = DateTime.Now.ToString();
                // Rows are matched on feature code and feature type together, so one code can hold
                // separate defaults per type.
                SqlCeResultSet fcReader = this.Data.FeatureDefaultsList.CreateResultSet("IDX_FeatureCodeAndType", sFCode, feature_type);
                if (fcReader != null)
                {
                    // A matching row has its prefix, geometry, DTM attribute, zone and timestamp
                    // overwritten; the zone string is handed to SetInteger.
                    if (fcReader.Read())
                    {
                        this.Data.FeatureDefaultsList.SetString(fcReader, "Prefix", sPrefix);
                        this.Data.FeatureDefaultsList.SetString(fcReader, "PointGeometry", point_geometry);
                        this.Data.FeatureDefaultsList.SetString(fcReader, "DTMAttribute", dtm_attrib);
                        this.Data.FeatureDefaultsList.SetInteger(fcReader, "Zone", zone);
                        this.Data.FeatureDefaultsList.SetDateTime(fcReader, "TimeStamp", sDate);
                        fcReader.Update();
                    }
                    else
                    {
                        // Without a match a new row is inserted that also stores the feature code
                        // and type used for the lookup.
                        SqlCeUpdatableRecord record = fcReader.CreateRecord();
                        this.Data.FeatureDefaultsList.SetString(record, "FeatureCode", sFCode);
                        this.Data.FeatureDefaultsList.SetString(record, "FeatureType", feature_type);
                        this.Data.FeatureDefaultsList.SetString(record, "Prefix", sPrefix);
                        this.Data.FeatureDefaultsList.SetString(record, "PointGeometry", point_geometry);
                        this.Data.FeatureDefaultsList.SetString(record, "DTMAttribute", dtm_attrib);
                        this.Data.FeatureDefaultsList.SetInteger(record, "Zone", zone);
                        this.Data.FeatureDefaultsList.SetDateTime(record, "TimeStamp", sDate);
                        fcReader.Insert(record, DbInsertOptions.KeepCurrentPosition);
                    }
                    this.Data.CloseAndDispose(fcReader);
                }
            }
        }
        /// <summary>
        /// Add a point to the point list.
        /// </summary>
        /// <param name="point_attributes"></param>
        internal int AddPointListValue(_Application.PointAttributes point_attributes)
        {
            // Uses false for merge_into_existing and true for the third argument of the
            // three-parameter overload.
            return AddPointListValue(point_attributes, false, true);
        }
        /// <summary>
        /// Add a point to the point list, optionally merging it into an existing one.
        /// </summary>
        /// <param name="point_attributes"></param>
        /// <param name="merge_into_existing"></param>
        internal int AddPointListValue(_Application.PointAttributes point_attributes, bool merge_into_existing)
        {
            // Passes the caller's merge choice through, with true again as the third argument.
            return AddPointListValue(point_attributes, merge_into_existing, true);
        }
        #endregion
    }
}
