/*
 * Converts survey data between the local SQL Server CE tables and two fixed-width text formats,
 * and also drives LandXML import and export. ReadCTL feeds each input line to ProcessCTLLine. That
 * method keeps the active control point file, point list row and control point IDs, plus two
 * comment flags, on the instance from one line to the next, so record order in the file matters.
 * WriteCTL goes the other way: WriteControlPointHeader writes the header and then
 * WriteControlPointRecords, using the same column offsets the reader expects. The prefix and
 * remarks writers emit R/P/OD99 records to a caller's StreamWriter, and each import or export
 * shows the switchboard progress bar for its duration.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace _Common.Survey
{
	internal partial class _Application
	{
		/// <summary>
		/// Writes a block of prefix data framed by two R record pairs, with one P 00 line and then
		/// P 01 lines for point prefixes and P 02 lines for chain prefixes. It writes nothing when
		/// both tables have no rows.
		/// </summary>
		private void WritePrefixRecords(StreamWriter sw)
		{
			var iLength = 0;
			var sLine = "";

			// Both readers are opened before anything is written, so the early return can close
			// both of them.
			var drPointPrefix = Data.PointNames.CreatePrimaryDataReader();
			var drChainPrefix = Data.ChainNames.CreatePrimaryDataReader();
			if (!drPointPrefix.HasRows && !drChainPrefix.HasRows)
			{
				Data.CloseAndDispose(drPointPrefix);
				Data.CloseAndDispose(drChainPrefix);
				return;
			}
			sLine = "R 00 00:00:00 12/31/99";
			sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
			sw.WriteLine(sLine);
			sLine = "R 99 PREFIX DATA STARTS HERE";
			sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
			sw.WriteLine(sLine);
			sLine = "P 00 ";
			sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
			sw.WriteLine(sLine);

			// Entries are packed as prefix+NextNumber joined by commas into a 75-character body,
			// and "P 01 " is put in front of each. For example, prefixes "A" with next number "10"
			// and "B" with "7" give the body "A10,B7".
			iLength = 0;
			sLine = "";
			var sTempLine = "P 01 ";
			if (drPointPrefix != null)
			{
				while (drPointPrefix.Read())
				{
					// Rows with an empty NextNumber are skipped and do not count toward the line
					// length.
					if (Data.PointNames.GetString(drPointPrefix, "NextNumber").Length < 1)
					{
						continue;
					}
					iLength += Data.PointNames.GetString(drPointPrefix, "Prefix").Length;
					iLength += Data.PointNames.GetString(drPointPrefix, "NextNumber").Length;
					// The test is made before the separating comma is added to iLength. With
					// iLength at 72 and a 2-character entry, the total is 74, which is below 75,
					// so the entry is appended and the comma takes the count to 75. The next entry
					// of 2 then gives 77 and starts a new line.
					if (iLength < 75)
					{
						if (sLine.Length > 0)
						{
							sLine = sLine + ",";
							iLength += 1;
						}
						sLine += Data.PointNames.GetString(drPointPrefix, "Prefix");
						sLine += Data.PointNames.GetString(drPointPrefix, "NextNumber");
					}
					else
					{
						// The current entry does not fit, so the accumulated line is written out
						// and this entry becomes the first one on a fresh line, with iLength
						// restarted from its length alone.
						sLine = sTempLine + FormatMethods.FixedLengthLeft(sLine, " ", 75);
						sw.WriteLine(sLine);
						iLength = Data.PointNames.GetString(drPointPrefix, "Prefix").Length;
						iLength += Data.PointNames.GetString(drPointPrefix, "NextNumber").Length;
						sLine = Data.PointNames.GetString(drPointPrefix, "Prefix");
						sLine += Data.PointNames.GetString(drPointPrefix, "NextNumber");
					}
				}
				Data.CloseAndDispose(drPointPrefix);
			}
			// Flushes whatever is still buffered after the loop. An empty buffer writes no P 01
			// line.
			if (sLine.Trim().Length > 0)
			{
				sLine = sTempLine + FormatMethods.FixedLengthLeft(sLine.Trim(), " ", 75);
				sw.WriteLine(sLine);
			}

			// Chain prefixes are packed by the same rule as point prefixes, but under "P 02 ".
			iLength = 0;
			sLine = "";
			sTempLine = "P 02 ";
			if (drChainPrefix != null)
			{
				while (drChainPrefix.Read())
				{
					if (Data.ChainNames.GetString(drChainPrefix, "NextNumber").Length < 1)
					{
						continue;
					}
					iLength += Data.ChainNames.GetString(drChainPrefix, "Prefix").Length;
					iLength += Data.ChainNames.GetString(drChainPrefix, "NextNumber").Length;
					if (iLength < 75)
					{
						if (sLine.Length > 0)
						{
							sLine = sLine + ",";
							iLength += 1;
						}
						sLine += Data.ChainNames.GetString(drChainPrefix, "Prefix");
						sLine += Data.ChainNames.GetString(drChainPrefix, "NextNumber");
					}
					else
					{
						sLine = sTempLine + FormatMethods.FixedLengthLeft(sLine, " ", 75);
						sw.WriteLine(sLine);
						iLength = Data.ChainNames.GetString(drChainPrefix, "Prefix").Length;
						iLength += Data.ChainNames.GetString(drChainPrefix, "NextNumber").Length;
						sLine = Data.ChainNames.GetString(drChainPrefix, "Prefix");
						sLine += Data.ChainNames.GetString(drChainPrefix, "NextNumber");
					}
				}
				Data.CloseAndDispose(drChainPrefix);
			}
			if (sLine.Trim().Length > 0)
			{
				sLine = sTempLine + FormatMethods.FixedLengthLeft(sLine.Trim(), " ", 75);
				sw.WriteLine(sLine);
			}

			sLine = "R 00 00:00:00 12/31/99";
			sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
			sw.WriteLine(sLine);
			sLine = "R 99 PREFIX DATA ENDS HERE";
			sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
			sw.WriteLine(sLine);
		}

		/// <summary>
		/// Writes every remark whose cross-reference key is the table name joined directly to the
		/// record ID, as one header line plus 75-character comment slices for each remark. Each
		/// line written advances the progress bar.
		/// </summary>
		private void WriteRemarksRecords(string ref_table, string ref_id, StreamWriter sw)
		{
			var sLine = "";
			var sValue = ref_table + ref_id;
			var dr = Data.Remarks.CreateDataReader("IDX_XRef_ID", sValue);
			if (dr == null)
			{
				return;
			}

			var bTemp = false;
			while (dr.Read())
			{
				bTemp = Data.Remarks.GetBoolean(dr, "OD99");
				sLine = "";
				var sDelFlag = Data.Remarks.GetString(dr, "RecordStatus").Trim();
				var sTS = Data.Remarks.GetDateTime(dr, "TimeStamp");
				// Rows flagged OD99 get no time-stamp header, and their comment lines start with
				// "OD99 ". Other rows get an R header that carries the one-character record
				// status, the time and the date, and their comment lines start with "R", the
				// status and "99 ".
				if (!bTemp)
				{
					sLine = "R" + FormatMethods.FixedLengthLeft(sDelFlag, " ", 1) + "00 ";
					sLine += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(sTS), " ", 8);
					sLine += FormatMethods.FixedLengthLeft("", " ", 1);
					sLine += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSDate(sTS), " ", 8);
					sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
					sw.WriteLine(sLine);
					PBar_Increment();
				}

				var sValue2 = Data.Remarks.GetString(dr, "Comment");
				var nCount = 0;
				// This is a do-while, so an empty comment still writes one line. For a
				// 160-character comment, nCount goes 0, 75, 150 and three lines are written; the
				// loop stops at 225.
				do
				{
					if (bTemp)
					{
						sLine = "OD99 ";
					}
					else
					{
						sLine = "R" + FormatMethods.FixedLengthLeft(sDelFlag, " ", 1) + "99 ";
					}
					// Substring(nCount) takes the rest of the comment from this offset, and
					// FixedLengthLeft fits it into the 75-character field.
					sLine += FormatMethods.FixedLengthLeft(sValue2.Substring(nCount), " ", 75);
					sw.WriteLine(sLine);
					PBar_Increment();
					nCount += 75;
				}
				while (nCount < sValue2.Length);
			}
			Data.CloseAndDispose(dr);
		}

		//********************************************************************************
		// Import / Export support

		internal void ReadCTL(string ctl_filepath, bool merge_into_existing)
		{
			// Counts the lines read so far, so the error message names the line being processed
			// when the exception was thrown.
			var iLineCounter = 0;

			// Clears the active IDs so state left over from an earlier import cannot attach
			// records to the wrong rows.
			ClearActiveIDs();
			MainForm.ShowMobileControl("Switchboard", false);
			PBar = MainForm.CurrentMobileControl.ShowProgressBar();

			try
			{
				using (var sr = new StreamReader(ctl_filepath))
				{
					string line;

					while ((line = sr.ReadLine()) != null)
					{
						PBar_Increment();
						++iLineCounter;
						// Each line is brought to 80 columns before parsing, so the fixed
						// Substring offsets in ProcessCTLLine can be read on short lines.
						line = FormatMethods.FixedLengthLeft(line, " ", 80, false);
						ProcessCTLLine(line, merge_into_existing, ctl_filepath);
					}
				}
				MainForm.CurrentMobileControl.HideProgressBar();
				PBar = null;
			}
			catch (Exception e)
			{
				MainForm.CurrentMobileControl.HideProgressBar();
				PBar = null;
				// Any failure, whether in reading or in a database write, ends the import at that
				// line. Rows already written by earlier lines stay in place.
				MessageBox.Show(e.Message + " : \n\n" + "Error in input file at line: " + iLineCounter);
			}
		}

		/// <summary>
		/// Applies one fixed-width record to the database. Column 0 is the record type, and columns
		/// 2-3 are the group: 00 project, 01 point, 02 coordinates, 03 azimuth and 99 comment.
		/// Groups 02, 03 and 99 update whatever row the last 00 or 01 record made active, and they
		/// return early if no such row exists.
		/// </summary>
		private void ProcessCTLLine(string line, bool merge_into_existing, string ctl_filepath)
		{
			if (line.Trim().Length < 1)
			{
				return;
			}
			var rt = line.Substring(0, 1).Trim();
			var qr = line.Substring(1, 1).Trim();
			var grp_num = line.Substring(2, 2).Trim();

			// Only G records are imported; blank lines and every other record type are ignored.
			if (rt != "G")
			{
				return;
			}

			// ************************************************************
			// Project Name

			if (grp_num == "00")
			{
				ActivePointListID = ""; // keep track of the last Point List record for record 99

				OBSPointCommentCheck = true;
				OBSAppendCommentValue = true;

				// The project name is everything from column 5 onward, trimmed.
				var proj_name = line.Substring(5).Trim();
				var rsCTLFile = Data.ControlPointFiles.CreatePrimaryResultSet();
				if (rsCTLFile != null)
				{
					if (rsCTLFile.Read())
					{
						ActiveCTLFileID = Data.ControlPointFiles.GetString(rsCTLFile, "ID");
						// When merging, an existing project name is kept and is replaced only if
						// empty. Without merging, it is overwritten. With no row at all, a new one
						// is inserted and its generated ID becomes active.
						if (merge_into_existing)
						{
							if (Data.ControlPointFiles.GetString(rsCTLFile, "ProjectName") == "")
							{
								Data.ControlPointFiles.SetString(rsCTLFile, "ProjectName", proj_name);
							}
							rsCTLFile.Update();
						}
						else
						{
							Data.ControlPointFiles.SetString(rsCTLFile, "ProjectName", proj_name);
							rsCTLFile.Update();
						}
					}
					else
					{
						var rec = rsCTLFile.CreateRecord();
						Data.ControlPointFiles.SetString(rec, "ProjectName", proj_name);
						rsCTLFile.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
						ActiveCTLFileID = Data.ControlPointFiles.GetString(rsCTLFile, "ID");
					}
					Data.CloseAndDispose(rsCTLFile);
				}
			}

			// Runs for every G line, so a file that has no 00 record still gets a control point
			// file row named "Untitled" before its first point. After a 00 record this block is
			// skipped, because the ID is already set.
			if (ActiveCTLFileID == "" || ActiveCTLFileID == "-1")
			{
				var rsCTLFile = Data.ControlPointFiles.CreatePrimaryResultSet();
				if (rsCTLFile != null)
				{
					if (rsCTLFile.Read())
					{
						ActiveCTLFileID = Data.ControlPointFiles.GetString(rsCTLFile, "ID");
						if (merge_into_existing)
						{
							if (Data.ControlPointFiles.GetString(rsCTLFile, "ProjectName") == "")
							{
								Data.ControlPointFiles.SetString(rsCTLFile, "ProjectName", "Untitled");
							}
							rsCTLFile.Update();
						}
						else
						{
							Data.ControlPointFiles.SetString(rsCTLFile, "ProjectName", "Untitled");
							rsCTLFile.Update();
						}
					}
					else
					{
						var rec = rsCTLFile.CreateRecord();
						Data.ControlPointFiles.SetString(rec, "ProjectName", "Untitled");
						rsCTLFile.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
						ActiveCTLFileID = Data.ControlPointFiles.GetString(rsCTLFile, "ID");
					}
					Data.CloseAndDispose(rsCTLFile);
				}
			}

			// ************************************************************
			// Point Name

			if (grp_num == "01")
			{
				ActivePointListID = ""; // keep track of the last Point List record for record 99

				OBSPointCommentCheck = true;
				OBSAppendCommentValue = true;

				// The column offsets here match the G 01 layout written by
				// WriteControlPointRecords: name 5-12, ref 14-29, geometry 31, DTM 33, zone 34,
				// feature 36-53, state plane 61-64, NAD 66-67, units 68, vertical datum 69-70.
				var pt_name = line.Substring(5, 8).Trim();
				var ref_name = line.Substring(14, 16).Trim();
				var pt_geometry = line.Substring(31, 1).Trim();
				var dtm_attrib = line.Substring(33, 1).Trim();
				var zone = line.Substring(34, 1).Trim();
				var feat_code = line.Substring(36, 18).Trim();
				var sp_zone = line.Substring(61, 4).Trim();
				var nad = line.Substring(66, 2).Trim();
				var units = line.Substring(68, 1).Trim();
				var ngvd = line.Substring(69, 2).Trim();

				feat_code = OBSSeeCommentIn(feat_code);

				// Only the two-digit codes 27 and 83 are recognized, for example "83" becomes
				// "NAD83". Any other value is stored as empty.
				switch (nad)
				{
					case "27":
						nad = "NAD27";
						break;
					case "83":
						nad = "NAD83";
						break;
					default:
						nad = "";
						break;
				}

				switch (ngvd)
				{
					case "29":
						ngvd = "NGVD29";
						break;
					case "88":
						ngvd = "NAVD88";
						break;
					default:
						ngvd = "";
						break;
				}

				var att = new PointAttributes
				{
					point_name = pt_name,
					ref_name = ref_name,
					point_geometry = pt_geometry,
					dtm_attrib = dtm_attrib,
					feature_code = feat_code,
					comment = ""
				};
				// A zone that does not parse leaves att.zone unset.
				if (FormatMethods.IntTryParse(zone, out var zoneValue))
				{
					att.zone = zoneValue;
				}

				// The role depends only on the input file's extension; any extension other than
				// .xyz or .ctl leaves role unset.
				var ext = Path.GetExtension(ctl_filepath);

				switch (ext.ToLower())
				{
					case ".xyz":
						att.role = "calculated";
						break;
					case ".ctl":
						att.role = "control point";
						break;
				}

				AddPointName(pt_name);
				// The returned point list ID becomes the target for the G 99 comment lines that
				// follow this record.
				var pt_id = AddPointListValue(att, merge_into_existing, false);
				ActivePointListID = pt_id.ToString();

				var rsCPts = Data.ControlPoints.CreateResultSet("IDX_Point_ID", pt_id);
				if (rsCPts != null)
				{
					// An existing control point row is reused only when merging, and then only its
					// empty fields are filled. The file-level state plane, NAD, units and datum
					// values are likewise kept if already set.
					if (rsCPts.Read() && merge_into_existing)
					{
						ActiveControlPointID = Data.ControlPoints.GetString(rsCPts, "ID");
						if (merge_into_existing)
						{
							if (Data.ControlPoints.GetString(rsCPts, "CTLFile_ID") == "")
							{
								Data.ControlPoints.SetString(rsCPts, "CTLFile_ID", ActiveCTLFileID);
							}
							if (Data.ControlPoints.GetString(rsCPts, "Point_ID") == "")
							{
								Data.ControlPoints.SetString(rsCPts, "Point_ID", pt_id.ToString());
							}
							rsCPts.Update();

							var rsCTLFile = Data.ControlPointFiles.CreatePrimaryResultSet(ActiveCTLFileID);
							if (Data.Read(rsCTLFile))
							{
								if (Data.ControlPointFiles.GetString(rsCTLFile, "StatePlaneCode") == "")
								{
									Data.ControlPointFiles.SetString(rsCTLFile, "StatePlaneCode", sp_zone);
								}
								if (Data.ControlPointFiles.GetString(rsCTLFile, "NAD") == "")
								{
									Data.ControlPointFiles.SetString(rsCTLFile, "NAD", nad);
								}
								if (Data.ControlPointFiles.GetString(rsCTLFile, "Units") == "")
								{
									Data.ControlPointFiles.SetString(rsCTLFile, "Units", units);
								}
								if (Data.ControlPointFiles.GetString(rsCTLFile, "NGVD") == "")
								{
									Data.ControlPointFiles.SetString(rsCTLFile, "NGVD", ngvd);
								}
								rsCTLFile.Update();
								Data.CloseAndDispose(rsCTLFile);
							}
						}
					}
					else
					{
						// Reached when there is no control point row for this point or when not
						// merging, so a non-merge import always inserts a new row. The file-level
						// spatial fields are overwritten, so the last G 01 record in the file
						// determines them.
						var rec = rsCPts.CreateRecord();
						Data.ControlPoints.SetInteger(rec, "CTLFile_ID", ActiveCTLFileID);
						Data.ControlPoints.SetInteger(rec, "Point_ID", pt_id);
						rsCPts.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
						ActiveControlPointID = Data.ControlPoints.GetString(rsCPts, "ID");

						var rsCTLFile = Data.ControlPointFiles.CreatePrimaryResultSet(ActiveCTLFileID);
						if (Data.Read(rsCTLFile))
						{
							Data.ControlPointFiles.SetString(rsCTLFile, "StatePlaneCode", sp_zone);
							Data.ControlPointFiles.SetString(rsCTLFile, "NAD", nad);
							Data.ControlPointFiles.SetString(rsCTLFile, "Units", units);
							Data.ControlPointFiles.SetString(rsCTLFile, "NGVD", ngvd);
							rsCTLFile.Update();
							Data.CloseAndDispose(rsCTLFile);
						}
					}
					Data.CloseAndDispose(rsCPts);
				}
			}

			// ************************************************************
			// XYZ data

			if (grp_num == "02")
			{
				// The offsets 5, 18, 31, 42, 51 and 60 match the G 02 fields that the writer emits
				// with widths 13, 13, 11, 9, 9 and 9.
				var nonavg_x = line.Substring(5, 13).Trim();
				var nonavg_y = line.Substring(18, 13).Trim();
				var nonavg_z = line.Substring(31, 11).Trim();
				var err_x = line.Substring(42, 9).Trim();
				var err_y = line.Substring(51, 9).Trim();
				var err_z = line.Substring(60, 9).Trim();

				if (ActiveControlPointID == "" || ActiveControlPointID == "-1")
				{
					return;
				}

				var rsCPts = Data.ControlPoints.CreatePrimaryResultSet(ActiveControlPointID);
				if (Data.Read(rsCPts))
				{
					// Each coordinate and error value is written only where the stored value is
					// empty, so values already present are never replaced.
					if (Data.ControlPoints.GetString(rsCPts, "X") == "") { Data.ControlPoints.SetDouble(rsCPts, "X", nonavg_x); }
					if (Data.ControlPoints.GetString(rsCPts, "Y") == "") { Data.ControlPoints.SetDouble(rsCPts, "Y", nonavg_y); }
					if (Data.ControlPoints.GetString(rsCPts, "Z") == "") { Data.ControlPoints.SetDouble(rsCPts, "Z", nonavg_z); }
					if (Data.ControlPoints.GetString(rsCPts, "ErrX") == "") { Data.ControlPoints.SetDouble(rsCPts, "ErrX", err_x); }
					if (Data.ControlPoints.GetString(rsCPts, "ErrY") == "") { Data.ControlPoints.SetDouble(rsCPts, "ErrY", err_y); }
					if (Data.ControlPoints.GetString(rsCPts, "ErrZ") == "") { Data.ControlPoints.SetDouble(rsCPts, "ErrZ", err_z); }
					rsCPts.Update();
					Data.CloseAndDispose(rsCPts);
				}
			}

			// ************************************************************
			// Azimuth data

			if (grp_num == "03")
			{
				// Fields: target name 5-12, target ref 14-29, degrees 31-33, minutes 35-36,
				// seconds 38-41, error 43-50, azimuth type 52.
				var tgt_pt = line.Substring(5, 8).Trim();
				var tgt_ref = line.Substring(14, 16).Trim();
				var degree = line.Substring(31, 3).Trim();
				var minute = line.Substring(35, 2).Trim();
				var second = line.Substring(38, 4).Trim();
				var err = line.Substring(43, 8).Trim();
				var azimuthType = line.Substring(52, 1).Trim();

				if (ActiveControlPointID == "" || ActiveControlPointID == "-1")
				{
					return;
				}

				var rsCPts = Data.ControlPoints.CreatePrimaryResultSet(ActiveControlPointID);
				if (Data.Read(rsCPts))
				{
					if (Data.ControlPointFiles.GetString(rsCPts, "TargetName") == "") { Data.ControlPointFiles.SetString(rsCPts, "TargetName", tgt_pt); }
					if (Data.ControlPointFiles.GetString(rsCPts, "TargetRefName") == "") { Data.ControlPointFiles.SetString(rsCPts, "TargetRefName", tgt_ref); }
					if (Data.ControlPoints.GetString(rsCPts, "HorizDeg") == "") { Data.ControlPoints.SetInteger(rsCPts, "HorizDeg", degree); }
					if (Data.ControlPoints.GetString(rsCPts, "HorizMin") == "") { Data.ControlPoints.SetInteger(rsCPts, "HorizMin", minute); }
					// Seconds are stored only if they parse. A value above 59.9 is stored as 0.0;
					// for example, "60.0" becomes 0.0.
					if (Data.ControlPoints.GetString(rsCPts, "HorizSec") == "" && FormatMethods.DoubleTryParse(second, out var sec_val))
					{
						if (sec_val > 59.9)
						{
							sec_val = 0.0;
						}
						Data.ControlPoints.SetDouble(rsCPts, "HorizSec", sec_val);
					}
					if (Data.ControlPoints.GetString(rsCPts, "ErrHorizSec") == "" && FormatMethods.DoubleTryParse(err, out var err_sec_val))
					{
						Data.ControlPoints.SetDouble(rsCPts, "ErrHorizSec", err_sec_val);
					}
					if (Data.ControlPointFiles.GetString(rsCPts, "AzimuthType") == "") { Data.ControlPointFiles.SetString(rsCPts, "AzimuthType", azimuthType); }
					rsCPts.Update();
					Data.CloseAndDispose(rsCPts);
				}
			}

			// ************************************************************
			// Comment

			if (grp_num == "99")
			{
				var comment = "";

				// Comment lines attach to the point list row set by the last G 01 record; a 00
				// record clears that row, so comments after it are dropped.
				if (ActivePointListID == "" || ActivePointListID == "-1")
				{
					return;
				}

				comment = line.Substring(5).Trim();
				if (comment == "")
				{
					return;
				}
				var rsGCCPts = Data.PointList.CreatePrimaryResultSet(ActivePointListID);
				if (!Data.Read(rsGCCPts))
				{
					return;
				}
				var existing_comment = Data.PointList.GetString(rsGCCPts, "Comment");
				// Only the first 99 line after a 00 or 01 record checks the stored comment. If
				// that point already had a comment, OBSAppendCommentValue is cleared and every
				// later 99 line for the point is ignored, which keeps a re-import from doubling
				// the text.
				if (OBSPointCommentCheck)
				{
					OBSPointCommentCheck = false;
					if (existing_comment != "")
					{
						OBSAppendCommentValue = false;
					}
				}
				// Lines are joined with one space. Starting from an empty comment, "abc" and then
				// "def" store "abc def".
				if (OBSAppendCommentValue)
				{
					if (existing_comment != "")
					{
						comment = existing_comment + " " + comment;
					}
					Data.PointList.SetString(rsGCCPts, "Comment", comment);
					rsGCCPts.Update();
				}
				Data.CloseAndDispose(rsGCCPts);
			}
		}

		/// <summary>
		/// Creates or overwrites the file at ctl_filepath and fills it from the first control point
		/// file row; any exception is reported in a message box after the progress bar is hidden.
		/// </summary>
		internal void WriteCTL(string ctl_filepath)
		{
			MainForm.ShowMobileControl("Switchboard", false);
			PBar = MainForm.CurrentMobileControl.ShowProgressBar();

			try
			{
				using (var sw = new StreamWriter(ctl_filepath))
				{
					PBar_Increment();
					WriteControlPointHeader(sw);
				}
				MainForm.CurrentMobileControl.HideProgressBar();
				PBar = null;
			}
			catch (Exception e)
			{
				MainForm.CurrentMobileControl.HideProgressBar();
				PBar = null;
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Writes the G 00 project line, with the name in a 23-character field, for the first
		/// control point file row only, and then that file's point records. Nothing is written if
		/// the table is empty.
		/// </summary>
		private void WriteControlPointHeader(StreamWriter sw)
		{
			var sLine = "";

			var drCTLFile = Data.ControlPointFiles.CreatePrimaryDataReader();
			if (Data.Read(drCTLFile))
			{
				sLine = "G 00 " + FormatMethods.FixedLengthLeft(Data.ControlPointFiles.GetString(drCTLFile, "ProjectName"), " ", 23);
				sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
				sw.WriteLine(sLine);
				PBar_Increment();

				var sCTLFileXrefID = Data.Segments.GetString(drCTLFile, "ID");
				WriteControlPointRecords(sCTLFileXrefID, sw);
				Data.CloseAndDispose(drCTLFile);
			}
		}

		/// <summary>
		/// For each control point in the file, writes a G 01 point line, any G 99 comment lines, a
		/// G 02 coordinate line and, if azimuth data exists, a G 03 line. These use the offsets
		/// that ProcessCTLLine reads.
		/// </summary>
		private void WriteControlPointRecords(string CTLfile_id, StreamWriter sw)
		{
			var drCTLFile = Data.ControlPointFiles.CreatePrimaryDataReader(CTLfile_id);
			if (!Data.Read(drCTLFile))
			{
				return;
			}

			var drCPoints = Data.ControlPoints.CreateDataReader("IDX_CTLFile_ID", CTLfile_id);
			if (drCPoints != null)
			{
				while (drCPoints.Read())
				{
					Data.ControlPoints.GetString(drCPoints, "ID");
					var col = Data.ControlPoints.GetInt32(drCPoints, "Point_ID");
					var drPoints = Data.PointList.CreatePrimaryDataReader(col);
					if (Data.Read(drPoints))
					{
						var sLine = "";
						var sZone = Data.PointList.GetString(drPoints, "Zone").Trim();
						// A stored zone of 0 is written as a blank column.
						if (sZone == "0") { sZone = ""; }
						var sNAD = Data.ControlPointFiles.GetString(drCTLFile, "NAD");
						var sNGVD = Data.ControlPointFiles.GetString(drCTLFile, "NGVD");
						// Turns the stored datum name back into its two-digit import code: "NAD27"
						// becomes "27", taken from offset 3. Shorter values are written blank.
						if (sNAD.Trim().Length > 4)
						{
							sNAD = sNAD.Substring(3, 2);
						}
						else
						{
							sNAD = "";
						}
						// "NGVD29" becomes "29" and "NAVD88" becomes "88", taken from offset 4.
						if (sNGVD.Trim().Length > 5)
						{
							sNGVD = sNGVD.Substring(4, 2);
						}
						else
						{
							sNGVD = "";
						}
						// The field widths below place each value at the column ProcessCTLLine
						// reads. For example, the 8-character name, one space and the 16-character
						// ref put the geometry flag at column 31.
						sLine = "G 01 ";
						sLine += FormatMethods.FixedLengthLeft(Data.PointList.GetString(drPoints, "PointName"), " ", 8);
						sLine += FormatMethods.FixedLengthLeft("", " ", 1);
						sLine += FormatMethods.FixedLengthLeft(Data.PointList.GetString(drPoints, "PointRefName"), " ", 16);
						sLine += FormatMethods.FixedLengthLeft("", " ", 1);
						sLine += FormatMethods.FixedLengthLeft(Data.PointList.GetString(drPoints, "PointGeometry"), " ", 1);
						sLine += FormatMethods.FixedLengthLeft("", " ", 1);
						sLine += FormatMethods.FixedLengthLeft(Data.PointList.GetString(drPoints, "DTMAttribute"), " ", 1);
						sLine += FormatMethods.FixedLengthLeft(sZone, " ", 1);
						sLine += FormatMethods.FixedLengthLeft("", " ", 1);
						sLine += FormatMethods.FixedLengthLeft(OBSSeeCommentOut(Data.PointList.GetString(drPoints, "FeatureCode")), " ", 18);
						sLine += FormatMethods.FixedLengthLeft("", " ", 7);
						sLine += FormatMethods.FixedLengthLeft(Data.ControlPointFiles.GetString(drCTLFile, "StatePlaneCode"), " ", 4);
						sLine += FormatMethods.FixedLengthLeft("", " ", 1);
						sLine += FormatMethods.FixedLengthLeft(sNAD, " ", 2);
						sLine += FormatMethods.FixedLengthLeft(Data.ControlPointFiles.GetString(drCTLFile, "Units"), " ", 1);
						sLine += FormatMethods.FixedLengthLeft(sNGVD, " ", 2);
						sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
						sw.WriteLine(sLine);
						PBar_Increment();

						var sComment = Data.PointList.GetString(drPoints, "Comment");
						Data.CloseAndDispose(drPoints);
						int nCount;
						// Comment lines come before G 02. The reader keeps the active point list
						// ID through the 02 and 03 records, so this order is read back correctly.
						if (sComment.Trim().Length > 0)
						{
							nCount = 0;
							do
							{
								sLine = "G 99 " + FormatMethods.FixedLengthLeft(sComment.Substring(nCount), " ", 75);
								sw.WriteLine(sLine);
								PBar_Increment();
								nCount += 75;
							}
							while (nCount < sComment.Length);
						}

						// Each number is formatted to four decimals and right-aligned, so 1234.5
						// becomes "1234.5000" in a 13-character field. A value that does not parse
						// leaves its field blank.
						sLine = "G 02 ";
						if (FormatMethods.DoubleTryParse(Data.ControlPoints.GetString(drCPoints, "X"), out var nTemp))
						{
							sLine += FormatMethods.FixedLengthRight(nTemp.ToString("#0.0000"), " ", 13);
						}
						else
						{
							sLine += FormatMethods.FixedLengthRight("", " ", 13);
						}
						if (FormatMethods.DoubleTryParse(Data.ControlPoints.GetString(drCPoints, "Y"), out nTemp))
						{
							sLine += FormatMethods.FixedLengthRight(nTemp.ToString("#0.0000"), " ", 13);
						}
						else
						{
							sLine += FormatMethods.FixedLengthRight("", " ", 13);
						}
						if (FormatMethods.DoubleTryParse(Data.ControlPoints.GetString(drCPoints, "Z"), out nTemp))
						{
							sLine += FormatMethods.FixedLengthRight(nTemp.ToString("#0.0000"), " ", 11);
						}
						else
						{
							sLine += FormatMethods.FixedLengthRight("", " ", 11);
						}
						if (FormatMethods.DoubleTryParse(Data.ControlPoints.GetString(drCPoints, "ErrX"), out nTemp))
						{
							sLine += FormatMethods.FixedLengthRight(nTemp.ToString("#0.0000"), " ", 9);
						}
						else
						{
							sLine += FormatMethods.FixedLengthRight("", " ", 9);
						}
						if (FormatMethods.DoubleTryParse(Data.ControlPoints.GetString(drCPoints, "ErrY"), out nTemp))
						{
							sLine += FormatMethods.FixedLengthRight(nTemp.ToString("#0.0000"), " ", 9);
						}
						else
						{
							sLine += FormatMethods.FixedLengthRight("", " ", 9);
						}
						if (FormatMethods.DoubleTryParse(Data.ControlPoints.GetString(drCPoints, "ErrZ"), out nTemp))
						{
							sLine += FormatMethods.FixedLengthRight(nTemp.ToString("#0.0000"), " ", 9);
						}
						else
						{
							sLine += FormatMethods.FixedLengthRight("", " ", 9);
						}
						sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
						sw.WriteLine(sLine);
						PBar_Increment();

						var sTgtPoint = Data.ControlPoints.GetString(drCPoints, "TargetName").Trim();
						var sTgtRef = Data.ControlPoints.GetString(drCPoints, "TargetRefName").Trim();
						var sDegree = Data.ControlPoints.GetString(drCPoints, "HorizDeg").Trim();
						var sMinute = Data.ControlPoints.GetString(drCPoints, "HorizMin").Trim();
						var sSecond = Data.ControlPoints.GetString(drCPoints, "HorizSec").Trim();

						// The G 03 line is written only when at least one of target name, target
						// ref, degrees, minutes or seconds is non-empty. The error and type alone
						// do not trigger it.
						nCount = sTgtPoint.Length;
						nCount += sTgtRef.Length;
						nCount += sDegree.Length;
						nCount += sMinute.Length;
						nCount += sSecond.Length;
						if (nCount > 0)
						{
							sLine = "G 03 ";
							sLine += FormatMethods.FixedLengthLeft(sTgtPoint, " ", 8);
							sLine += FormatMethods.FixedLengthLeft("", " ", 1);
							// The target ref is right-aligned, unlike on the G 01 line. The reader
							// trims it, so the value read back is the same.
							sLine += FormatMethods.FixedLengthRight(sTgtRef, " ", 16);
							sLine += FormatMethods.FixedLengthLeft("", " ", 1);
							sLine += FormatMethods.FixedLengthRight(sDegree, " ", 3);
							sLine += FormatMethods.FixedLengthLeft("", " ", 1);
							sLine += FormatMethods.FixedLengthRight(sMinute, " ", 2);
							sLine += FormatMethods.FixedLengthLeft("", " ", 1);
							// Seconds use one decimal in a 4-character field, for example 12.25
							// becomes "12.3" under the standard rounding of ToString. The error
							// uses three decimals in 8 characters.
							if (FormatMethods.DoubleTryParse(sSecond, out nTemp))
							{
								sLine += FormatMethods.FixedLengthRight(nTemp.ToString("#0.0"), " ", 4);
							}
							else
							{
								sLine += FormatMethods.FixedLengthRight("", " ", 4);
							}
							sLine += FormatMethods.FixedLengthLeft("", " ", 1);
							if (FormatMethods.DoubleTryParse(Data.ControlPoints.GetString(drCPoints, "ErrHorizSec"), out nTemp))
							{
								sLine += FormatMethods.FixedLengthRight(nTemp.ToString("#0.000"), " ", 8);
							}
							else
							{
								sLine += FormatMethods.FixedLengthRight("", " ", 8);
							}
							sLine += FormatMethods.FixedLengthLeft("", " ", 1);
							sLine += FormatMethods.FixedLengthLeft(Data.ControlPoints.GetString(drCPoints, "AzimuthType"), " ", 1);
							sLine = FormatMethods.FixedLengthLeft(sLine, " ", 80);
							sw.WriteLine(sLine);
							PBar_Increment();
						}
					}
				}

				Data.CloseAndDispose(drCPoints);
			}

			Data.CloseAndDispose(drCTLFile);
		}

		/// <summary>
		/// Shows the progress bar around LandXML12.ReadLandXML12 and passes merge_into_existing
		/// through.
		/// </summary>
		internal void OpenLandXML12(string filename, bool merge_into_existing)
		{
			MainForm.ShowMobileControl("Switchboard", false);
			PBar = MainForm.CurrentMobileControl.ShowProgressBar();

			var lxml = new Methods.LandXML12(this);

			lxml.ReadLandXML12(filename, merge_into_existing);

			MainForm.CurrentMobileControl.HideProgressBar();
			PBar = null;
		}
		/// <summary>
		/// Builds a LandXML document from the first segment row: units, project and application
		/// nodes, then point and feature container nodes, then the calibration, chain and control
		/// point content. It saves the result to file_path.
		/// </summary>
		internal void OutputToLandXML(string file_path)
		{
			MainForm.ShowMobileControl("Switchboard", false);
			PBar = MainForm.CurrentMobileControl.ShowProgressBar();

			var lxml = new Methods.LandXML12(this);
			// The file name without extension is passed to the point and feature nodes.
			var filename = Path.GetFileNameWithoutExtension(file_path);

			lxml.CreateLandXMLNode();
			PBar_Increment();

			var drCalc = Data.Segments.CreatePrimaryDataReader();
			if (Data.Read(drCalc))
			{
				var sID = Data.Segments.GetString(drCalc, "ID");
				var sProjectName = Data.Segments.GetString(drCalc, "ProjectName");
				var dCreateDate = Data.Segments.GetDateTime(drCalc, "TimeStamp");
				var sUnits = Data.Segments.GetString(drCalc, "Units");
				var sVersion = Data.Segments.GetString(drCalc, "Version");
				var sRemarks = Data.Segments.GetString(drCalc, "Remarks");

				// default values
				var sAppVer = "EFB Ver" + sVersion;
				var sAppDesc = "Example Agency Survey Electronic Field Book Data";
				var sAppManu = "Example Agency";
				var sAppLink = "http://www.agency.example/";

				// override units if CTL points are available
				var sCTLFileXref_ID = "";
				var bAddCgPnts = false;
				var drCTLFile = Data.ControlPointFiles.CreatePrimaryDataReader();
				if (Data.Read(drCTLFile))
				{
					sCTLFileXref_ID = Data.ControlPointFiles.GetString(drCTLFile, "ID");

					var drCP = Data.ControlPoints.CreateDataReader("IDX_CTLFile_ID", sCTLFileXref_ID);
					if (Data.Read(drCP))
					{
						bAddCgPnts = true;

						// Units stored on the segment take priority. If they are empty, the control
						// point file's "M" gives METRIC, and anything else gives ENGLISH.
						if (sUnits.Length == 0)
						{
							sUnits = "ENGLISH";
							switch (Data.ControlPointFiles.GetString(drCTLFile, "Units"))
							{
								case "F":
									sUnits = "ENGLISH";
									break;
								case "M":
									sUnits = "METRIC";
									break;
								default:
									sUnits = "ENGLISH";
									break;
							}
						}

						// The placeholder name "Untitled" is replaced by the control point file's
						// project name.
						if (sProjectName == "Untitled")
						{
							sProjectName = Data.ControlPointFiles.GetString(drCTLFile, "ProjectName");
						}

						Data.CloseAndDispose(drCP);
					}

					Data.CloseAndDispose(drCTLFile);
				}

				// These node calls follow a fixed order: units, project, application, then the
				// CgPoints and PlanFeatures containers. The content writers below run after the
				// containers are created.
				lxml.CreateUnitsNode(sUnits, "", "", "", "", "");
				PBar_Increment();
				lxml.CreateProjectNode(sProjectName, sRemarks);
				PBar_Increment();
				lxml.CreateApplicationNode(sAppVer, sAppDesc, sAppManu, sVersion, sAppLink, FormatMethods.DataTimeToLandXMLDateTime(dCreateDate));
				PBar_Increment();

				var drCals = Data.Calibrations.CreateDataReader("IDX_Segment_ID", sID);
				// The CgPoints node is created when the segment has calibrations or the control
				// point file has at least one point. Chains alone create the PlanFeatures node.
				if (Data.Read(drCals) || bAddCgPnts)
				{
					lxml.CreateCgPointsNode(filename);
					Data.CloseAndDispose(drCals);
				}

				PBar_Increment();
				var drChainDta = Data.Chains.CreateDataReader("IDX_Segment_ID", sID);
				if (Data.Read(drChainDta))
				{
					lxml.CreatePlanFeaturesNode(filename);
					Data.CloseAndDispose(drChainDta);
				}
				PBar_Increment();

				// Control points are exported only when a control point file row was found,
				// because sCTLFileXref_ID stays empty otherwise.
				CalibrationToLandXML(lxml, sID, filename);
				ChainsToLandXML(lxml, sID, filename);
				if (sCTLFileXref_ID.Length > 0)
				{
					ControlPointsToLandXML(lxml, sCTLFileXref_ID, filename);
				}
			}
			// With no segment row, only the root node from CreateLandXMLNode is saved.
			Data.CloseAndDispose(drCalc);
			PBar_Increment();

			lxml.Save(file_path);

			MainForm.CurrentMobileControl.HideProgressBar();
			PBar = null;
		}
	}
}
