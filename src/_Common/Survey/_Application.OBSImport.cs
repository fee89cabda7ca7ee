/*
 * Imports fixed-column lines of a survey observation file into the SQL Server Compact tables
 * reached through Data, one line per call. Each processor reads a one-character status at index 1
 * and a two-character record type at index 2, then inserts a row or extends an existing one. The
 * IDs of inserted rows are kept in shared fields such as ActiveObservationID, ActiveReadingID,
 * ActiveChainID and ActiveRemarkID, so later lines attach to them. Line order therefore matters: a
 * point header comes before its readings and comments, and a chain header before its lists.
 * ProcessRemarkRecord attaches each remark to whichever active row ActiveRemarkRefTable selects.
 * CleanChainList then walks every stored chain, checks its expanded list against the one rebuilt
 * from its shorthand, and logs and repairs any mismatch.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Collections.Generic;

namespace _Common.Survey
{
    internal partial class _Application 
    {
        /// <summary>
        /// Handles one observation line. Each block compares recordType to a different literal, so
        /// at most one block runs, and an unknown type writes nothing. Type 00 opens a point and
        /// its observation row, types 01 to 09 add a reading row under ActiveObservationID, and
        /// type 99 adds comment text to the active point. Fields are cut at fixed positions, so a
        /// line shorter than the last position a block reads makes Substring throw
        /// ArgumentOutOfRangeException; type 00, for example, needs at least 69 characters.
        /// </summary>
        void ProcessObservationRecord(string line)
        {
            // A status of D or M becomes the Deleted or Modified flag of each row written below.
            // Any other character, including a blank that Trim turns into an empty string, leaves
            // both flags false.
            string recordStatus = line.Substring(1, 1).Trim();
            // Trim means a type written with a space, such as "9 ", becomes "9" and matches none
            // of the blocks.
            string recordType   = line.Substring(2, 2).Trim();

            if (recordType == "00")
            {
                // Cleared before the point is added, so if adding it throws, a following 99
                // comment line finds no active point and returns instead of writing to the
                // previous point.
                ActivePointListID = ""; 
                // These two flags drive the comment rule in the 99 block. The first comment after
                // this header checks the point's existing comment once, and that check decides
                // whether every later comment for this point is appended.
                OBSPointCommentCheck = true;
                OBSAppendCommentValue = true;
                string pointName    = line.Substring( 5, 8 ).Trim();
                // The instrument height text is carried in the ref_name member of the point
                // attributes.
                string instrHt      = line.Substring(14, 16).Trim() ;
                string pointGeometry = line.Substring(31, 1).Trim();
                string pointDTMAttrib = line.Substring(33, 1).Trim();
                string zone         = line.Substring(34, 1).Trim();
                string featureCode  = OBSSeeCommentIn(line.Substring(36, 18).Trim());
                // Index 61 plus width 8 is the furthest position read for type 00, so the line
                // must reach index 68.
                string routeName    = line.Substring(61, 8).Trim();

                PointAttributes pointAttributes;
                pointAttributes = default(PointAttributes);
                pointAttributes.point_name = pointName;
                pointAttributes.ref_name = instrHt;
                pointAttributes.point_geometry = pointGeometry;
                pointAttributes.dtm_attrib = pointDTMAttrib ;
                int i;
                // Zone is set only when the single character parses as an integer; a blank or a
                // letter leaves the value from default(PointAttributes).
                if(FormatMethods.IntTryParse(zone, out i))
                {
                    pointAttributes.zone = i;
                }
                pointAttributes.feature_code = featureCode ;
                pointAttributes.comment = "";
                pointAttributes.role = "measured";

                AddPointName(pointName);
                // The returned ID becomes both ActivePointListID, used by 99 comment lines, and
                // the Point_ID of the observation row below.
                int pointID = AddPointListValue(pointAttributes, true);
                ActivePointListID = pointID.ToString();

                // The observation row ties the point to ActiveSetupID, which an earlier record
                // must already have set. PositionOnInsertedRow leaves the result set on the new
                // row, so its generated ID can be read back right after the insert.
                SqlCeResultSet rs = Data.Observations.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();   
                Data.Observations.SetInteger (rec, "Setup_ID", ActiveSetupID);
                Data.Observations.SetInteger (rec, "Point_ID", pointID);
                Data.Observations.SetString  (rec, "RouteName", routeName);
                Data.Observations.SetBoolean (rec, "Deleted", recordStatus == "D");
                Data.Observations.SetBoolean (rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                // Every following 01 to 09 reading uses this value as its Observation_ID, until
                // the next 00 line replaces it.
                ActiveObservationID = Data.Observations.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }
            
            // Type 01 is a full reading with horizontal and vertical angles plus distance, stored
            // as Type HVD. It needs a line of at least 72 characters because distanceType is read
            // at index 71.
            if (recordType == "01")
            {
                //------ ----- ------HHHHHH DDDDD X/C/G YZTTTMM-SS.S+DDDDDDDI
                //0100000ISOR    000000000000+00000000M
                //01 00000    255089.000000MMR0053 5 00 0000.0+00000000M
                //02 00000    255089.000000MMR0053 5 00000000.0+00000000M
                //03 000005232395.000000MC    53 500 0000.0
                //04 00000    255089.000000MMR0053 5 00000000.0
                //05 00000    255089.000000MMR0053 5 00 0000.0+00000000M
                //06 000005232395.000000MC    53 5   
                string timeStamp           = line.Substring( 5, 8).Trim();
                string targetHeight        = line.Substring(16, 6).Trim();       // Width 6 Prec 3
                string eccentricDist       = line.Substring(24, 5).Trim();       // Width 5 Prec 2
                string eccentricOrient     = line.Substring(30, 1).Trim();
                string positionNo          = line.Substring(32, 2).Trim();
                string telOrient           = line.Substring(35, 1).Trim();       // Default "R"
                string horizDeg            = line.Substring(37, 3).Trim();
                string horizMin            = line.Substring(41, 2).Trim();
                string horizSec            = line.Substring(44, 4).Trim();       // Width 4 Prec 2
                string vertDeg             = line.Substring(49, 3).Trim();
                string vertMin             = line.Substring(53, 2).Trim();
                string vertSec             = line.Substring(56, 4).Trim();       // Width 4 Prec 2
                string distance            = line.Substring(61, 9).Trim();       // Width 9 Prec 2
                string distanceType        = line.Substring(71, 1).Trim();

                // Seconds above 59.9 are replaced by 0 rather than rejected: a parsed 60.0 is
                // stored as 0, while 59.9 is kept. Degrees and minutes are passed on as text
                // without any range check.
                double d = 0 ;
                FormatMethods.DoubleTryParse(horizSec, out d);
                if(d > 59.9) d = 0; 
                double vs = 0 ;
                FormatMethods.DoubleTryParse(vertSec, out vs);
                if(vs > 59.9) vs = 0; 
                
                // The time text from columns 5 to 12 is joined to Calibration_Date_String with a
                // space between them. The out parameter overwrites the Now assigned here, which is
                // why a failed parse sets the current time again.
                DateTime tsDate = DateTime.Now;
                if(!FormatMethods.DateTimeTryParse(Calibration_Date_String + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
                SqlCeResultSet rs = Data.ObservationReadings.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                // Links the reading to the observation row made by the last 00 line. Without an
                // earlier 00 line, ActiveObservationID still holds whatever value it had before
                // this line.
                Data.ObservationReadings.SetInteger(rec, "Observation_ID", ActiveObservationID);
                Data.ObservationReadings.SetString(rec, "Type", "HVD");
                Data.ObservationReadings.SetDateTime(rec, "TimeStamp", tsDate);
                Data.ObservationReadings.SetDouble(rec, "TargetHeight", targetHeight);
                Data.ObservationReadings.SetDouble(rec, "EccentricDistance", eccentricDist);
                Data.ObservationReadings.SetString(rec, "EccentricOrientation", eccentricOrient);
                Data.ObservationReadings.SetInteger(rec, "PositionNo", positionNo);
                Data.ObservationReadings.SetString(rec, "TelescopeOrient", telOrient);
                Data.ObservationReadings.SetInteger(rec, "HorizDeg", horizDeg);
                Data.ObservationReadings.SetInteger(rec, "HorizMin", horizMin);
                Data.ObservationReadings.SetDouble(rec, "HorizSec", d);
                Data.ObservationReadings.SetInteger(rec, "VertDeg", vertDeg);
                Data.ObservationReadings.SetInteger(rec, "VertMin", vertMin);
                Data.ObservationReadings.SetDouble(rec, "VertSec", vs);
                Data.ObservationReadings.SetDouble(rec, "Distance", distance);
                Data.ObservationReadings.SetString(rec, "DistanceType", distanceType);
                Data.ObservationReadings.SetBoolean(rec, "Deleted", recordStatus == "D");
                Data.ObservationReadings.SetBoolean(rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                // Kept so ProcessRemarkRecord can attach the following remark lines to this
                // reading.
                ActiveReadingID = Data.ObservationReadings.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }
            
            // Type 02 is stored as Type HD. It reads the same columns as 01 but skips the vertical
            // angle fields, so only the horizontal seconds need the range check.
            if (recordType == "02")
            {
                //------ ----- ------HHHHHH DDDDD X/C/G YZTTTMM-SS.S---------
                //0200000ISOR    000000000000+
                //11 00000    255089.000000MMR0053 5 00 0000.0+00000000M
                //02 00000    255089.000000MMR0053 5 00000000.0+00000000M
                //03 000005232395.000000MC    53 500 0000.0
                //04 00000    255089.000000MMR0053 5 00000000.0
                //05 00000    255089.000000MMR0053 5 00 0000.0+00000000M
                //06 000005232395.000000MC    53 5   
                string timeStamp       = line.Substring(5, 8).Trim();
                string targetHeight    = line.Substring(16,6).Trim();       // Width 6 Prec 3
                string eccentricDist   = line.Substring(24,5).Trim();       // Width 5 Prec 2
                string eccentricOrient = line.Substring(30,1).Trim();
                string positionNo      = line.Substring(32,2).Trim();
                string telOrient       = line.Substring(35,1).Trim();       // Default "R"
                string horizDeg        = line.Substring(37,3).Trim();
                string horizMin        = line.Substring(41,2).Trim();
                string horizSec        = line.Substring(44,4).Trim();       // Width 4 Prec 2
                string distance        = line.Substring(61,9).Trim();       // Width 9 Prec 2
                string distanceType    = line.Substring(71,1).Trim();

                // Same seconds rule as type 01: a parsed value above 59.9 is stored as 0.
                double d = 0 ;
                FormatMethods.DoubleTryParse(horizSec, out d);
                if(d > 59.9) d = 0; 

                DateTime tsDate = DateTime.Now;
                if(!FormatMethods.DateTimeTryParse(Calibration_Date_String + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
                SqlCeResultSet rs = Data.ObservationReadings.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.ObservationReadings.SetInteger(rec, "Observation_ID", ActiveObservationID);
                Data.ObservationReadings.SetString(rec, "Type", "HD");
                Data.ObservationReadings.SetDateTime(rec, "TimeStamp", tsDate);
                Data.ObservationReadings.SetDouble(rec, "TargetHeight", targetHeight);
                Data.ObservationReadings.SetDouble(rec, "EccentricDistance", eccentricDist);
                Data.ObservationReadings.SetString(rec, "EccentricOrientation", eccentricOrient);
                Data.ObservationReadings.SetInteger(rec, "PositionNo", positionNo);
                Data.ObservationReadings.SetString(rec, "TelescopeOrient", telOrient);
                Data.ObservationReadings.SetInteger(rec, "HorizDeg", horizDeg);
                Data.ObservationReadings.SetInteger(rec, "HorizMin", horizMin);
                Data.ObservationReadings.SetDouble(rec, "HorizSec", d);
                Data.ObservationReadings.SetDouble(rec, "Distance", distance);
                Data.ObservationReadings.SetString(rec, "DistanceType", distanceType);
                Data.ObservationReadings.SetBoolean(rec, "Deleted", recordStatus == "D");
                Data.ObservationReadings.SetBoolean(rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                ActiveReadingID = Data.ObservationReadings.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }
            
            // Type 03 carries angles only and is stored as Type HV. It reads no distance or
            // eccentric fields, so a line of 60 characters is enough.
            if (recordType == "03")
            {
                //03 00000    255089.000000MC    53 500 0000.0
                //04 00000    255089.000000MMR0053 5 00000000.0
                //05 00000    255089.000000MMR0053 5 00 0000.0+00000000M
                //06 000005232395.000000MC    53 5   
                string timeStamp    = line.Substring(5, 8).Trim();
                string targetHeight = line.Substring(16,6).Trim();      // Width 6 Prec 3
                string positionNo   = line.Substring(32,2).Trim();
                string telOrient    = line.Substring(35,1).Trim();      // Default "R"
                string horizDeg     = line.Substring(37,3).Trim();
                string horizMin     = line.Substring(41,2).Trim();
                string horizSec     = line.Substring(44,4).Trim();      // Width 4 Prec 2
                string vertDeg      = line.Substring(49,3).Trim();
                string vertMin      = line.Substring(53,2).Trim();
                string vertSec      = line.Substring(56,4).Trim();      // Width 4 Prec 2

                // Both seconds fields get the 59.9 rule, each on its own, so a bad vertical value
                // does not affect the horizontal one.
                double d = 0 ;
                FormatMethods.DoubleTryParse(horizSec, out d);
                if(d > 59.9) d = 0; 
                double vs = 0 ;
                FormatMethods.DoubleTryParse(vertSec, out vs);
                if(vs > 59.9) vs = 0;                 
                
                DateTime tsDate = DateTime.Now;
                if(!FormatMethods.DateTimeTryParse(Calibration_Date_String + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
                SqlCeResultSet rs = Data.ObservationReadings.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.ObservationReadings.SetInteger(rec, "Observation_ID", ActiveObservationID);
                Data.ObservationReadings.SetString(rec, "Type", "HV");
                Data.ObservationReadings.SetDateTime(rec, "TimeStamp", tsDate);
                Data.ObservationReadings.SetDouble(rec, "TargetHeight", targetHeight);
                Data.ObservationReadings.SetInteger(rec, "PositionNo", positionNo);
                Data.ObservationReadings.SetString(rec, "TelescopeOrient", telOrient);
                Data.ObservationReadings.SetInteger(rec, "HorizDeg", horizDeg);
                Data.ObservationReadings.SetInteger(rec, "HorizMin", horizMin);
                Data.ObservationReadings.SetDouble(rec, "HorizSec", d);
                Data.ObservationReadings.SetInteger(rec, "VertDeg", vertDeg);
                Data.ObservationReadings.SetInteger(rec, "VertMin", vertMin);
                Data.ObservationReadings.SetDouble(rec, "VertSec", vs);
                Data.ObservationReadings.SetBoolean(rec, "Deleted", recordStatus == "D");
                Data.ObservationReadings.SetBoolean(rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                ActiveReadingID = Data.ObservationReadings.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }

            // Type 04 keeps only the horizontal angle, stored as Type H, and needs a line of 48
            // characters.
            if (recordType == "04")
            {
                //04 00000    255089.000000MMR0053 5 00000000.0
                //05 00000    255089.000000MMR0053 5 00 0000.0+00000000M
                //06 000005232395.000000MC    53 5   
                string timeStamp    = line.Substring( 5, 8).Trim();
                string targetHeight = line.Substring(16,6).Trim();      // Width 6 Prec 3
                string positionNo   = line.Substring(32,2).Trim();
                string telOrient    = line.Substring(35,1).Trim();      // Default "R"
                string horizDeg     = line.Substring(37,3).Trim();
                string horizMin     = line.Substring(41,2).Trim();
                string horizSec     = line.Substring(44,4).Trim();      // Width 4 Prec 2

                double d = 0 ;
                FormatMethods.DoubleTryParse(horizSec, out d);
                if(d > 59.9) d = 0; 

                DateTime tsDate = DateTime.Now;
                if(!FormatMethods.DateTimeTryParse(Calibration_Date_String + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
                SqlCeResultSet rs = Data.ObservationReadings.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.ObservationReadings.SetInteger(rec, "Observation_ID", ActiveObservationID);
                Data.ObservationReadings.SetString(rec, "Type", "H");
                Data.ObservationReadings.SetDateTime(rec, "TimeStamp", tsDate);
                Data.ObservationReadings.SetDouble(rec, "TargetHeight", targetHeight);
                Data.ObservationReadings.SetInteger(rec, "PositionNo", positionNo);
                Data.ObservationReadings.SetString(rec, "TelescopeOrient", telOrient);
                Data.ObservationReadings.SetInteger(rec, "HorizDeg", horizDeg);
                Data.ObservationReadings.SetInteger(rec, "HorizMin", horizMin);
                Data.ObservationReadings.SetDouble(rec, "HorizSec", d);
                Data.ObservationReadings.SetBoolean(rec, "Deleted", recordStatus == "D");
                Data.ObservationReadings.SetBoolean(rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                ActiveReadingID = Data.ObservationReadings.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }

            // Type 05 holds the vertical angle and distance, stored as Type VD; no horizontal
            // fields are read.
            if (recordType == "05")
            {
                //05 00000    255089.000000MMR0053 5 00 0000.0+00000000M
                //06 000005232395.000000MC    53 5   
                string timeStamp    = line.Substring( 5, 8).Trim();
                string targetHeight = line.Substring(16,6).Trim();      // Width 6 Prec 3
                string positionNo   = line.Substring(32,2).Trim();
                string telOrient    = line.Substring(35,1).Trim();      // Default "R"
                string vertDeg      = line.Substring(49,3).Trim();
                string vertMin      = line.Substring(53,2).Trim();
                string vertSec      = line.Substring(56,4).Trim();      // Width 4 Prec 2
                string distance     = line.Substring(61,9).Trim();      // Width 9 Prec 2
                string distanceType = line.Substring(71,1).Trim();

                // Only the vertical seconds exist here, so only they get the 59.9 replacement.
                double vs = 0 ;
                FormatMethods.DoubleTryParse(vertSec, out vs);
                if(vs > 59.9) vs = 0; 

                DateTime tsDate = DateTime.Now;
                if(!FormatMethods.DateTimeTryParse(Calibration_Date_String + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
                SqlCeResultSet rs = Data.ObservationReadings.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.ObservationReadings.SetInteger(rec, "Observation_ID", ActiveObservationID);
                Data.ObservationReadings.SetString(rec, "Type", "VD");
                Data.ObservationReadings.SetDateTime(rec, "TimeStamp", tsDate);
                Data.ObservationReadings.SetDouble(rec, "TargetHeight", targetHeight);
                Data.ObservationReadings.SetInteger(rec, "PositionNo", positionNo);
                Data.ObservationReadings.SetString(rec, "TelescopeOrient", telOrient);
                Data.ObservationReadings.SetInteger(rec, "VertDeg", vertDeg);
                Data.ObservationReadings.SetInteger(rec, "VertMin", vertMin);
                Data.ObservationReadings.SetDouble(rec, "VertSec", vs);
                Data.ObservationReadings.SetDouble(rec, "Distance", distance);
                Data.ObservationReadings.SetString(rec, "DistanceType", distanceType);
                Data.ObservationReadings.SetBoolean(rec, "Deleted", recordStatus == "D");
                Data.ObservationReadings.SetBoolean(rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                ActiveReadingID = Data.ObservationReadings.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }

            // Type 06 holds the distance only, stored as Type D. No angles are read, so no seconds
            // rule applies.
            if (recordType == "06")
            {
                //06 000005232395.000000MC    53 5   
                string timeStamp    = line.Substring(5, 8).Trim();
                string targetHeight = line.Substring(16,6).Trim();      // Width 6 Prec 3
                string positionNo   = line.Substring(32,2).Trim();
                string telOrient    = line.Substring(35,1).Trim();      // Default "R"
                string distance     = line.Substring(61,9).Trim();      // Width 9 Prec 2
                string distanceType = line.Substring(71,1).Trim();

                DateTime tsDate = DateTime.Now;
                if(!FormatMethods.DateTimeTryParse(Calibration_Date_String + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
                SqlCeResultSet rs = Data.ObservationReadings.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.ObservationReadings.SetInteger(rec, "Observation_ID", ActiveObservationID);
                Data.ObservationReadings.SetString(rec, "Type", "D");
                Data.ObservationReadings.SetDateTime(rec, "TimeStamp", tsDate);
                Data.ObservationReadings.SetDouble(rec, "TargetHeight", targetHeight);
                Data.ObservationReadings.SetInteger(rec, "PositionNo", positionNo);
                Data.ObservationReadings.SetString(rec, "TelescopeOrient", telOrient);
                Data.ObservationReadings.SetDouble(rec, "Distance", distance);
                Data.ObservationReadings.SetString(rec, "DistanceType", distanceType);
                Data.ObservationReadings.SetBoolean(rec, "Deleted", recordStatus == "D");
                Data.ObservationReadings.SetBoolean(rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                ActiveReadingID = Data.ObservationReadings.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }

            // Type 07 stores station, offset and the three hair readings as Type SOR. lowerHair at
            // index 73 with width 6 means the line must be at least 79 characters long.
            if (recordType == "07")
            {
                //07 0000000000.000 -0000.001-000.000             0000.0000.0001000.000
                string timeStamp  = line.Substring(5, 8).Trim();
                string station    = line.Substring(16,9).Trim();       // Width 9 Prec 3
                string offset     = line.Substring(26,7).Trim();       // Width 7 Prec 3
                string upperHair  = line.Substring(59,6).Trim();
                string middleHair = line.Substring(66,6).Trim();
                string lowerHair  = line.Substring(73,6).Trim();

                DateTime tsDate = DateTime.Now;
                if(!FormatMethods.DateTimeTryParse(Calibration_Date_String + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
                SqlCeResultSet rs = Data.ObservationReadings.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.ObservationReadings.SetInteger(rec, "Observation_ID", ActiveObservationID);
                Data.ObservationReadings.SetString(rec, "Type", "SOR");
                Data.ObservationReadings.SetDateTime(rec, "TimeStamp", tsDate);
                Data.ObservationReadings.SetDouble(rec, "Station", station);
                Data.ObservationReadings.SetDouble(rec, "Offset", offset);
                Data.ObservationReadings.SetDouble(rec, "UpperHair", upperHair);
                Data.ObservationReadings.SetDouble(rec, "MiddleHair", middleHair);
                Data.ObservationReadings.SetDouble(rec, "LowerHair", lowerHair);
                Data.ObservationReadings.SetBoolean(rec, "Deleted", recordStatus == "D");
                Data.ObservationReadings.SetBoolean(rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                ActiveReadingID = Data.ObservationReadings.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }
            
            // Type 08 keeps only station and offset, stored as Type SO, and reads no further than
            // index 32.
            if (recordType == "08")
            {
                //08 0000000000.000 -0000.001-000.000             
                string timeStamp  = line.Substring( 5, 8).Trim();
                string station    = line.Substring(16, 9).Trim();       // Width 9 Prec 3
                string offset     = line.Substring(26, 7).Trim();       // Width 7 Prec 3

                DateTime tsDate = DateTime.Now;
                if(!FormatMethods.DateTimeTryParse(Calibration_Date_String + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
                SqlCeResultSet rs = Data.ObservationReadings.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.ObservationReadings.SetInteger(rec, "Observation_ID", ActiveObservationID);
                Data.ObservationReadings.SetString(rec, "Type", "SO");
                Data.ObservationReadings.SetDateTime(rec, "TimeStamp", tsDate);
                Data.ObservationReadings.SetDouble(rec, "Station", station);
                Data.ObservationReadings.SetDouble(rec, "Offset", offset);
                Data.ObservationReadings.SetBoolean(rec, "Deleted", recordStatus == "D");
                Data.ObservationReadings.SetBoolean(rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                ActiveReadingID = Data.ObservationReadings.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }

            // Type 09 keeps only the three hair readings, stored as Type R; the columns up to
            // index 58 are not read.
            if (recordType == "09")
            {
                //09                                        0000.0000.0001000.000
                string timeStamp  = line.Substring( 5, 8).Trim();
                string upperHair  = line.Substring(59,6).Trim();
                string middleHair = line.Substring(66,6).Trim();
                string lowerHair  = line.Substring(73,6).Trim();

                DateTime tsDate = DateTime.Now;
                if(!FormatMethods.DateTimeTryParse(Calibration_Date_String + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
                SqlCeResultSet rs = Data.ObservationReadings.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.ObservationReadings.SetInteger(rec, "Observation_ID", ActiveObservationID);
                Data.ObservationReadings.SetString(rec, "Type", "R");
                Data.ObservationReadings.SetDateTime(rec, "TimeStamp", tsDate);
                Data.ObservationReadings.SetDouble(rec, "UpperHair", upperHair);
                Data.ObservationReadings.SetDouble(rec, "MiddleHair", middleHair);
                Data.ObservationReadings.SetDouble(rec, "LowerHair", lowerHair);
                Data.ObservationReadings.SetBoolean(rec, "Deleted", recordStatus == "D");
                Data.ObservationReadings.SetBoolean(rec, "Modified", recordStatus == "M");
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                ActiveReadingID = Data.ObservationReadings.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }

            // A 99 line adds its text to the point opened by the last 00 line.
            if (recordType == "99")
            {
                // Returns early when no point is active: empty after the reset at the start of a
                // 00 line, or -1.
                if (ActivePointListID == "" || ActivePointListID == "-1") return;
                string comment = line.Substring(5).Trim();
                if (comment == "") return;

                SqlCeResultSet rs = Data.PointList.CreatePrimaryResultSet(ActivePointListID);
                // If the point row cannot be read, the comment is dropped without error.
                if(Data.Read(rs))
                {
                    string commentExisting = Data.PointList.GetString(rs, "Comment");

                    // Runs once per point: the first comment line clears the check, and if the
                    // point already had a comment at that moment, appending is switched off for
                    // all of this point's comment lines. Example: a point with an empty comment
                    // receives A and then B, giving "A B"; a point whose row already held X keeps
                    // X and ignores both.
                    if (OBSPointCommentCheck == true)
                    {
                        OBSPointCommentCheck = false;
                        if (commentExisting != "")   // then pre-existing comment to check with imported comment
                        {
                            OBSAppendCommentValue = false;
                        }
                    }

                    if (OBSAppendCommentValue == true)
                    {
                        // The space is added only between two non-empty texts, so the first
                        // imported comment is stored without a leading space.
                        if (commentExisting != "")
                        {
                            comment = commentExisting + " " + comment;
                        }
                        Data.PointList.SetString (rs, "Comment", comment);
                        rs.Update();
                    }
                    Data.CloseAndDispose(rs);
                }
            }
        }

        /// <summary>
        /// Handles one chain line. Type 00 creates a chain row under ActiveSegmentID and makes it
        /// active, types 01 and 02 extend its shorthand and expanded lists, and type 99 extends its
        /// comment. Types 01, 02 and 99 return without effect when no chain is active, that is when
        /// ActiveChainID is empty or -1.
        /// </summary>
        void ProcessChainRecord(string line)
        {
            string recordStatus = line.Substring(1, 1).Trim();
            string recordType   = line.Substring(2, 2).Trim();

            if (recordType == "00")
            {
                string chainName    = line.Substring( 5, 8).Trim();
                // The station text is passed to SetDouble as read, so its precision is whatever
                // the file wrote in the 9-character field.
                string chainStation = line.Substring(16, 9).Trim();    // Width 9 Prec 3
                string attribute    = line.Substring(33, 1).Trim();
                string levelCode    = line.Substring(34, 1).Trim();
                string featureCode  = OBSSeeCommentIn(line.Substring(36, 18).Trim());

                // The ID read back after the insert becomes ActiveChainID, the target of the
                // following 01, 02 and 99 lines.
                SqlCeResultSet rs = Data.Chains.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.Chains.SetInteger(rec, "Segment_ID", ActiveSegmentID);
                Data.Chains.SetString (rec, "Name",       chainName);
                Data.Chains.SetDouble (rec, "Station",    chainStation);
                Data.Chains.SetString (rec, "Attribute",  attribute);
                Data.Chains.SetInteger(rec, "Zone",       levelCode);
                Data.Chains.SetString (rec, "FeatureCode",featureCode);                
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                ActiveChainID = Data.Chains.GetString(rs, "ID");
                Data.CloseAndDispose(rs);

                AddChainName (chainName);
                // C is passed with the chain name, an empty text, the attribute and the level
                // code. The level code is the same value stored as Zone above.
                AddFeatureDefaultValues (featureCode, "C", chainName, "", attribute, levelCode);
            }

            if (recordType == "01")
            {
                //0520100  2101 140 \3 440\25      40 \26  30 \20      12.4\ 9    \p3 1 \1X3 \f
                if (ActiveChainID == "" || ActiveChainID == "-1") return ;
                // Shorthand text may span several 01 lines. Each piece is appended directly to the
                // stored list with no separator, so AB followed by CD gives ABCD. Trim removes the
                // spaces at both ends of each piece, so a piece that was split at a space loses
                // that space.
                string shList = line.Substring(5).Trim();

                SqlCeResultSet rs = Data.Chains.CreatePrimaryResultSet(ActiveChainID);
                if (Data.Read(rs))
                {
                    shList = Data.Chains.GetString (rs, "ShorthandList") + shList;
                    Data.Chains.SetString(rs, "ShorthandList", shList);
                    rs.Update();
                    Data.CloseAndDispose(rs);
                }
            }

            if (recordType == "02")
            {
                //052020040102160640302503020202020232306040502630202970505050505050502\ 9    \p3 1 \1\c \f
                if (ActiveChainID == "" || ActiveChainID == "-1") return ;
                // Expanded list pieces are joined the same way, with no separator. CleanChainList
                // later compares the result with the list rebuilt from the shorthand.
                string fgList = line.Substring(5).Trim();

                SqlCeResultSet rs = Data.Chains.CreatePrimaryResultSet(ActiveChainID);
                if (Data.Read(rs))
                {
                    fgList = Data.Chains.GetString (rs, "ExpandedList") + fgList;
                    Data.Chains.SetString(rs, "ExpandedList", fgList);
                    rs.Update();
                    Data.CloseAndDispose(rs);
                }
            }

            if (recordType == "99")
            {
                //0523000SETT. SH40   FG 24 GAUGINGS WHERE ST EXCLUDE= / PARTS OTHER =/60' GAUGINGS=/=
                if (ActiveChainID == "" || ActiveChainID == "-1") return ;
                // The text from index 5 on is the comment, trimmed; an empty result is still
                // appended below.
                string comment = line.Substring(5).Trim();

                SqlCeResultSet rs = Data.Chains.CreatePrimaryResultSet(ActiveChainID);
                if (Data.Read(rs))
                {
                    // New Comments are appended to the Comment in the Chains table.
                    comment = Data.Chains.GetString (rs, "Comment") + " " + comment;
                    // Unlike point comments, the space is always inserted, so when the chain's
                    // Comment is empty the first comment is stored as a space followed by the
                    // text.
                    Data.Chains.SetString(rs, "Comment", comment);
                    rs.Update();
                    Data.CloseAndDispose(rs);
                }
            }
        }

        /// <summary>
        /// Stores one remark line against the row chosen by ActiveRemarkRefTable. The reference
        /// fields are refreshed from the active IDs on each call. A 99 line is first tried as a
        /// continuation of the active remark; otherwise a new Remarks row is inserted and its ID
        /// becomes ActiveRemarkID. A line starting with OD99 is tagged as OD99 and, when no reading
        /// is active, is attached to the observation itself.
        /// </summary>
        void ProcessRemarkRecord(string line)
        {
            string recordStatus = line.Substring(1, 1).Trim();
            string recordType   = line.Substring(2, 2).Trim();

            string OD99RefParentTable   = "";
            string OD99RefParentID      = "";
            string OD99RefTable         = "";
            string OD99RefID            = "";

            // The OD99 prefix overrides the type taken from columns 2 and 3, so such a line is
            // never handled as a 99 continuation.
            if(line.StartsWith("OD99"))
            {
                recordType = "OD99";

            }
            
            // Every target except readings gets an empty parent table and parent ID -1. When
            // ActiveRemarkRefTable matches none of the five tables, the reference fields keep
            // their values from the previous call.
            if(ActiveRemarkRefTable == Data.Segments.TableID ) 
            {
                ActiveRemarkRefParentTable = ""; 
                ActiveRemarkRefParentID = "-1";
                ActiveRemarkRefID = ActiveSegmentID;
            }
            else if (ActiveRemarkRefTable == Data.Calibrations.TableID ) 
            { 
                ActiveRemarkRefParentTable = ""; 
                ActiveRemarkRefParentID = "-1";
                ActiveRemarkRefID = ActiveCalibrationID;
            }
            else if (ActiveRemarkRefTable == Data.Setups.TableID ) 
            { 
                ActiveRemarkRefParentTable = ""; 
                ActiveRemarkRefParentID = "-1";
                ActiveRemarkRefID = ActiveSetupID;
            }
            else if (ActiveRemarkRefTable == Data.ObservationReadings.TableID ) 
            { 
                // A reading remark records the observation as its parent and the reading as its
                // own reference.
                ActiveRemarkRefParentTable = Data.Observations.TableID; 
                ActiveRemarkRefParentID = ActiveObservationID;
                ActiveRemarkRefID = ActiveReadingID;
                if(recordType == "OD99")
                {
                    // With no active reading, the current reference is saved in the OD99 locals
                    // and the remark is pointed at the observation row instead. The block after
                    // the insert restores the saved values, so the next remark line goes back to
                    // the reading table.
                    if(ActiveReadingID == "-1")
                    {
                        OD99RefParentTable  = ActiveRemarkRefParentTable;
                        OD99RefParentID     = ActiveRemarkRefParentID;
                        OD99RefTable        = ActiveRemarkRefTable;
                        OD99RefID           = ActiveRemarkRefID;

                        ActiveRemarkRefParentTable = ""; 
                        ActiveRemarkRefParentID = "-1";
                        ActiveRemarkRefTable = Data.Observations.TableID; 
                        ActiveRemarkRefID   = ActiveObservationID;
                    }
                }
            }
            else if (ActiveRemarkRefTable == Data.Chains.TableID ) 
            { 
                ActiveRemarkRefParentTable = ""; 
                ActiveRemarkRefParentID = "-1";
                ActiveRemarkRefID = ActiveChainID;
            }
            
            
            // A 99 line continues the remark inserted last: its text is appended with a space. The
            // section marker texts below are the exception; they delete that remark row and clear
            // ActiveRemarkID instead.
            if (recordType == "99")
            {
                //032CHAIN DATA IN STARTS HERE
                //032                        TAPING CALIBRATION READINGS STARTS HERE          
                //032PREFIX ENDS HERE
                //032CHAIN BLUE 30 M
                //03299                                 0000
                

                if (ActiveRemarkID != "" || ActiveRemarkID != "-1")
                {
                    // Only an exact match of the whole trimmed text counts as a marker; any extra
                    // word makes the line ordinary remark text.
                    bool deleteRecord = false;
                    string comment = line.Substring(5).Trim();
                    
                    if(comment == "CHAIN DATA STARTS HERE")   deleteRecord = true;
                    if(comment == "CHAIN DATA ENDS HERE")     deleteRecord = true;
                    if(comment == "PREFIX DATA STARTS HERE")  deleteRecord = true;
                    if(comment == "PREFIX DATA ENDS HERE")    deleteRecord = true;
                    // Besides removing the remark, this marker sets
                    // TapingCalibrationReadOBS_Ready.
                    if(comment == "TAPE OBSERVATION DATA STARTS HERE") 
                    {deleteRecord = true; TapingCalibrationReadOBS_Ready = true;}
                    if(comment == "TAPE OBSERVATION DATA ENDS HERE")   deleteRecord = true;

                    SqlCeResultSet rs = Data.Remarks.CreatePrimaryResultSet (ActiveRemarkID);
                    // When the remark row exists, the line is fully handled here and the method
                    // returns, so no new remark is created for it.
                    if(Data.Read(rs))
                    {
                        if(deleteRecord)
                        {   
                            rs.Delete();
                            ActiveRemarkID = "-1";
                        }
                        else
                        {
                            comment = Data.Remarks.GetString (rs, "Comment") + " " + comment;
                            Data.Remarks.SetString (rs, "Comment", comment);
                            rs.Update();
                        }
                        Data.CloseAndDispose(rs);
                        return;
                    }
                    else
                    {
                        // A marker with no remark row to delete is dropped. Any other text falls
                        // through and is saved as a new remark.
                        if(deleteRecord)
                        {   
                            ActiveRemarkID = "-1";
                            return;
                        }
                    }
                }
            }

            // The timestamp defaults to the current time for every type except 00, which reads its
            // own date and time.
            DateTime tsDate = DateTime.Now;
            string comment2 = "";
                
            if (recordType == "00")
            {
                //032CMMENTS  27/08/96 27/08/96 ALL CONTROL OBSERVATIONS ANGLES AND DISTANCES OK     
                string timeStamp      = line.Substring(5, 8).Trim();        // Width 8 Date
                string entryDate      = line.Substring(14,8).Trim();        // Width 8 Date
                // Joined as entry date, a space, then time, for example 27/08/96 followed by the
                // time text. A failed parse falls back to the current time. For type 00 comment2
                // stays empty, so the text after index 22 is not stored.
                if(!FormatMethods.DateTimeTryParse(entryDate + " " + timeStamp, out tsDate))
                {
                    tsDate = DateTime.Now;
                }
            }
            else
            {
                // Every other type, including OD99 and a 99 line that did not continue a remark,
                // stores the trimmed text from index 5 on.
                comment2 = line.Substring(5).Trim();
            }

            // Nothing is inserted while ActiveRemarkRefTable is empty. The line is then lost, but
            // the OD99 restore below still runs.
            if (ActiveRemarkRefTable.Length >0 )
            {
                SqlCeResultSet rs = Data.Remarks.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rs.CreateRecord();
                Data.Remarks.SetBoolean(rec, "OD99", recordType == "OD99");
                Data.Remarks.SetString(rec, "RecordStatus", recordStatus);
                // Each reference is stored as one key: the table ID text followed by the row ID
                // text. A remark with no parent gets an empty table plus -1, which is just -1.
                Data.Remarks.SetInteger(rec, "XRef_Parent_ID", ActiveRemarkRefParentTable + ActiveRemarkRefParentID);
                Data.Remarks.SetInteger(rec, "XRef_ID", ActiveRemarkRefTable + ActiveRemarkRefID);
                Data.Remarks.SetDateTime(rec, "TimeStamp", tsDate);
                Data.Remarks.SetString(rec, "Comment", comment2);
                rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                // Becomes the target for the following 99 continuation lines.
                ActiveRemarkID = Data.Remarks.GetString(rs, "ID");
                Data.CloseAndDispose(rs);
            }
            // Undoes the retargeting done for an OD99 line without an active reading. OD99RefTable
            // is set only in that earlier branch, so other lines never enter.
            if(recordType == "OD99")
            {
                if(OD99RefTable == Data.ObservationReadings.TableID)
                {
                    if(ActiveReadingID == "-1")
                    {
                        ActiveRemarkRefParentTable  = OD99RefParentTable;
                        ActiveRemarkRefParentID     = OD99RefParentID;
                        ActiveRemarkRefTable        = OD99RefTable;
                        ActiveRemarkRefID           = OD99RefID;
                    }
                }
            }
        }

        /// <summary>
        /// Checks every chain row. The shorthand list is expanded with GetExpandedChainList and
        /// compared with the stored expanded list, which first has each GAP removed and is expanded
        /// too. Returns true when at least one mismatch was written to the log. An exception is
        /// shown in a message box, and the result then reflects only the rows checked before it.
        /// </summary>
        bool CleanChainList(string chain_log_path)
        {
            bool errorFound = false;
            try
            {
                SqlCeResultSet rs = Data.Chains.CreatePrimaryResultSet();
                if(rs != null)
                {
                    while(rs.Read())
                    {
                        string chainName = Data.Chains.GetString(rs, "Name");
                        string shortList = Data.Chains.GetString(rs, "ShorthandList");
                        string calcFullList = GetExpandedChainList(shortList);

                        string fullList = Data.Chains.GetString(rs, "ExpandedList");
                        // Removing GAP before comparing means a stored list that differs only by
                        // those markers counts as a match.
                        string fullList2 = fullList.Replace("GAP","");
                        fullList2 = GetExpandedChainList(fullList2);

                        if(calcFullList != fullList2)
                        {
                            string errorMessage = "";
                            // The log header is written only before the first mismatch, using
                            // SaveToFile; every later line uses AppendToFile. With no mismatch the
                            // log file is not written at all.
                            if(!errorFound)
                            {
                                errorMessage = "OBS Import Chain List Errors";
                                Helpers.StringHelper.SaveToFile (errorMessage, chain_log_path);
                                errorMessage = "\nDate/Time: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                                Helpers.StringHelper.AppendToFile (errorMessage, chain_log_path);
                                errorMessage = "--------------------------------------------------------------";
                                Helpers.StringHelper.AppendToFile (errorMessage, chain_log_path);
                            }
                            // Each mismatch logs the chain name and four lists: the stored
                            // shorthand, the stored expanded list, and the two expansions that
                            // were compared.
                            errorMessage = ">>>Chain: " + chainName + " - Shorthand List and Expanded List Do Not Match.";
                            Helpers.StringHelper.AppendToFile (errorMessage, chain_log_path);
                            errorMessage = "   -->SH: " + shortList;
                            Helpers.StringHelper.AppendToFile (errorMessage, chain_log_path);
                            errorMessage = "   -->LH: " + fullList;
                            Helpers.StringHelper.AppendToFile (errorMessage, chain_log_path);
                            errorMessage = "   -->EXP SH: " + calcFullList;
                            Helpers.StringHelper.AppendToFile (errorMessage, chain_log_path);
                            errorMessage = "   -->EXP LH: " + fullList2;
                            Helpers.StringHelper.AppendToFile (errorMessage, chain_log_path);
                            errorFound = true;

                            // The list built from the shorthand wins, so a mismatching row is
                            // repaired as well as logged.
                            fullList2 = calcFullList;
                        }
                        // Written for every row, so even a matching row has its stored expanded
                        // text replaced by the GAP-free re-expanded form.
                        Data.Chains.SetString(rs, "ExpandedList", fullList2);
                        rs.Update();
                    }
                    Data.CloseAndDispose(rs);
                }
            }
            catch (Exception e)
            {
                // The error is shown to the user rather than rethrown, and the caller still
                // receives errorFound.
                MessageBox.Show(e.Message + " : \n\n" + e.StackTrace);
            }
            return errorFound;

        }

    }
}
