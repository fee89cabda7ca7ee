/*
 * Writes a segment's observation readings and chain data as 80-column text lines to a
 * caller-supplied StreamWriter, which none of these methods closes. Each Write…Record method turns
 * one DataRow into at most one line. The line starts with a 5-character prefix holding a two-digit
 * type code, marked "O ", "OM" or "OD" from the Modified and Deleted columns. After that come the
 * timestamp and the fields for that type, placed in columns shared across types, with blank runs
 * where a type has no value. WriteChainRecords reads the chains of a segment and writes, between a
 * start and an end marker pair, each chain's F 00 header, F 99 comment lines, packed F 01 and F 02
 * list lines and then its remarks.
 */
using System;
using System.Data.SqlServerCe;
using System.Data;
using System.IO;

namespace _Common.Survey
{
	partial class _Application
	{
		#region "OBS..."

		/// <summary>
		/// Write out the HVD records
		/// </summary>
		/// <param name="drObservationReading"></param>
		/// <param name="sw"></param>
		private void WriteHVDRecord(DataRow drObservationReading, System.IO.StreamWriter sw)
		{
			// Type 01 is the fullest observation line, and the other O types line up with it.
			// Assuming each FixedLength call yields exactly its width, the columns are: prefix
			// 0-4, time 5-12, target height 16-21, eccentric distance 24-28, eccentric orientation
			// 30, position 32-33, telescope 35, horizontal 37-47, vertical 49-59, distance 61-69
			// and distance type 71.
			double tmpdouble = 0;

			bool deleted = false;
			bool modified = false;

			string line = "";
			// A null row writes nothing at all, not even a blank line; every Write…Record method
			// below behaves the same way.
			if (drObservationReading != null)
			{
				// An empty or DBNull TimeStamp becomes "", which Convert.ToDateTime rejects with a
				// FormatException, so each row needs a parseable timestamp or the exception leaves
				// this method before anything is written.
				DateTime dtTimeStamp = Convert.ToDateTime(drObservationReading["TimeStamp"].ToString());

				line = "O 01 ";
				if (FormatMethods.BoolTryParse(
								drObservationReading["Modified"].ToString(),
								out modified))
				{
					// If the Modified text does not parse, the flag is ignored and the plain "O "
					// prefix stays.
					if (modified) { line = "OM01 "; }
				}
				if (FormatMethods.BoolTryParse(
								drObservationReading["Deleted"].ToString(),
								out deleted))
				{
					// Deleted is tested after Modified, so a row flagged both ways gets the "OD"
					// prefix.
					if (deleted) { line = "OD01 "; }
				}
				line += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(dtTimeStamp), " ", 8);
				line += FormatMethods.FixedLengthLeft("", " ", 3);

				// Numeric fields are parsed rather than copied, so they get a uniform decimal
				// format; 1.5 becomes "1.500". A value that fails to parse, such as DBNull text,
				// becomes six blanks so that later columns do not shift.
				if (FormatMethods.DoubleTryParse(
								drObservationReading["TargetHeight"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				line += FormatMethods.FixedLengthLeft("", " ", 2);

				// Eccentric distance uses two decimals in five columns; 0.25 prints as "0.25".
				if (FormatMethods.DoubleTryParse(
								drObservationReading["EccentricDistance"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.00"), " ", 5); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 5); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);
				// Text fields are copied as stored; DBNull gives an empty string and therefore a
				// blank field of the given width.
				line += FormatMethods.FixedLengthRight(drObservationReading["EccentricOrientation"].ToString(), " ", 1);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["PositionNo"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["TelescopeOrient"].ToString(), " ", 1);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["HorizDeg"].ToString(), " ", 3);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["HorizMin"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);

				// Seconds are rounded to one decimal; 12.34 prints as "12.3" in four columns.
				if (FormatMethods.DoubleTryParse(
								drObservationReading["HorizSec"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.0"), " ", 4); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 4); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["VertDeg"].ToString(), " ", 3);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["VertMin"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["VertSec"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.0"), " ", 4); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 4); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["Distance"].ToString(),
								out tmpdouble))
				{
					// Distances below 0.001, including zero and negatives, are raised to 0.001;
					// for example, 0 and -2 both print as "0.001".
					if (tmpdouble < 0.001)
					{
						tmpdouble = 0.001;
					}
					line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 9);
				}
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 9); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["DistanceType"].ToString(), " ", 1);
				// Padding the whole record to 80 makes every O line the same length, whatever its
				// last field.
				line = FormatMethods.FixedLengthLeft(line, " ", 80);

				// Nothing is flushed here; the caller's writer decides when the data reaches the
				// file.
				sw.WriteLine(line);
			}
		}

		/// <summary>
		/// Write out the HD records
		/// </summary>
		/// <param name="drObservationReading"></param>
		/// <param name="sw"></param>
		private void WriteHDRecord(DataRow drObservationReading, System.IO.StreamWriter sw)
		{
			// Type 02 carries the horizontal angle and distance. The layout is the type 01 layout
			// with the vertical angle left blank.
			double tmpdouble = 0;

			bool deleted = false;
			bool modified = false;


			string line = "";
			if (drObservationReading != null)
			{
				DateTime dtTimeStamp = Convert.ToDateTime(drObservationReading["TimeStamp"].ToString());

				line = "O 02 ";
				if (FormatMethods.BoolTryParse(
								drObservationReading["Modified"].ToString(),
								out modified))
				{
					if (modified) { line = "OM02 "; }
				}
				if (FormatMethods.BoolTryParse(
								drObservationReading["Deleted"].ToString(),
								out deleted))
				{
					if (deleted) { line = "OD02 "; }
				}

				line += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(dtTimeStamp), " ", 8);
				line += FormatMethods.FixedLengthLeft("", " ", 3);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["TargetHeight"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				line += FormatMethods.FixedLengthLeft("", " ", 2);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["EccentricDistance"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.00"), " ", 5); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 5); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["EccentricOrientation"].ToString(), " ", 1);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["PositionNo"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["TelescopeOrient"].ToString(), " ", 1);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["HorizDeg"].ToString(), " ", 3);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["HorizMin"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["HorizSec"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.0"), " ", 4); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 4); }

				// The 13 blanks fill columns 48-60, the slots of the vertical degrees, minutes,
				// seconds and their separators in a type 01 line, so Distance still starts at
				// column 61.
				line += FormatMethods.FixedLengthLeft("", " ", 13);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["Distance"].ToString(),
								out tmpdouble))
				{
					// The same 0.001 floor as in type 01 applies to the distance.
					if (tmpdouble < 0.001)
					{
						tmpdouble = 0.001;
					}
					line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 9);
				}
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 9); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["DistanceType"].ToString(), " ", 1);
				line = FormatMethods.FixedLengthLeft(line, " ", 80);

				sw.WriteLine(line);
			}
		}

		/// <summary>
		/// Write out the HV records
		/// </summary>
		/// <param name="drObservationReading"></param>
		/// <param name="sw"></param>
		private void WriteHVRecord(DataRow drObservationReading, System.IO.StreamWriter sw)
		{
			// Type 03 carries horizontal and vertical angles only, with no eccentric fields and no
			// distance.
			double tmpdouble = 0;

			bool deleted = false;
			bool modified = false;


			string line = "";
			if (drObservationReading != null)
			{
				DateTime dtTimeStamp = Convert.ToDateTime(drObservationReading["TimeStamp"].ToString());

				line = "O 03 ";
				if (FormatMethods.BoolTryParse(
								drObservationReading["Modified"].ToString(),
								out modified))
				{
					if (modified) { line = "OM03 "; }
				}
				if (FormatMethods.BoolTryParse(
								drObservationReading["Deleted"].ToString(),
								out deleted))
				{
					if (deleted) { line = "OD03 "; }
				}

				line += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(dtTimeStamp), " ", 8);
				line += FormatMethods.FixedLengthLeft("", " ", 3);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["TargetHeight"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				// The 10 blanks cover columns 22-31, where type 01 holds eccentric distance and
				// orientation with their separators, so PositionNo stays at column 32.
				line += FormatMethods.FixedLengthLeft("", " ", 10);
				line += FormatMethods.FixedLengthRight(drObservationReading["PositionNo"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["TelescopeOrient"].ToString(), " ", 1);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["HorizDeg"].ToString(), " ", 3);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["HorizMin"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["HorizSec"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.0"), " ", 4); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 4); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["VertDeg"].ToString(), " ", 3);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["VertMin"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["VertSec"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.0"), " ", 4); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 4); }

				// Nothing follows vertical seconds, so padding fills columns 60-79.
				line = FormatMethods.FixedLengthLeft(line, " ", 80);

				sw.WriteLine(line);
			}
		}

		/// <summary>
		/// Write out the H records
		/// </summary>
		/// <param name="drObservationReading"></param>
		/// <param name="sw"></param>
		private void WriteHRecord(DataRow drObservationReading, System.IO.StreamWriter sw)
		{
			// Type 04 carries only the horizontal angle after the shared position and telescope
			// fields.
			double tmpdouble = 0;

			bool deleted = false;
			bool modified = false;

			string line = "";
			if (drObservationReading != null)
			{
				DateTime dtTimeStamp = Convert.ToDateTime(drObservationReading["TimeStamp"].ToString());

				line = "O 04 ";
				if (FormatMethods.BoolTryParse(
								drObservationReading["Modified"].ToString(),
								out modified))
				{
					if (modified) { line = "OM04 "; }
				}
				if (FormatMethods.BoolTryParse(
								drObservationReading["Deleted"].ToString(),
								out deleted))
				{
					if (deleted) { line = "OD04 "; }
				}

				line += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(dtTimeStamp), " ", 8);
				line += FormatMethods.FixedLengthLeft("", " ", 3);
				if (FormatMethods.DoubleTryParse(
								drObservationReading["TargetHeight"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				// The same 10-blank run as in type 03 keeps PositionNo at column 32.
				line += FormatMethods.FixedLengthLeft("", " ", 10);
				line += FormatMethods.FixedLengthRight(drObservationReading["PositionNo"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["TelescopeOrient"].ToString(), " ", 1);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["HorizDeg"].ToString(), " ", 3);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["HorizMin"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["HorizSec"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.0"), " ", 4); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 4); }

				// The line ends after horizontal seconds at column 47, and the rest is padded.
				line = FormatMethods.FixedLengthLeft(line, " ", 80);

				sw.WriteLine(line);
			}
		}

		/// <summary>
		/// Write out the VD records
		/// </summary>
		/// <param name="drObservationReading"></param>
		/// <param name="sw"></param>
		private void WriteVDRecord(DataRow drObservationReading, System.IO.StreamWriter sw)
		{
			// Type 05 carries the vertical angle and distance, leaving the horizontal angle blank.
			double tmpdouble = 0;

			bool deleted = false;
			bool modified = false;

			string line = "";
			if (drObservationReading != null)
			{
				DateTime dtTimeStamp = Convert.ToDateTime(drObservationReading["TimeStamp"].ToString());

				line = "O 05 ";
				if (FormatMethods.BoolTryParse(
								drObservationReading["Modified"].ToString(),
								out modified))
				{
					if (modified) { line = "OM05 "; }
				}
				if (FormatMethods.BoolTryParse(
								drObservationReading["Deleted"].ToString(),
								out deleted))
				{
					if (deleted) { line = "OD05 "; }
				}

				line += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(dtTimeStamp), " ", 8);
				line += FormatMethods.FixedLengthLeft("", " ", 3);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["TargetHeight"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				line += FormatMethods.FixedLengthLeft("", " ", 10);
				line += FormatMethods.FixedLengthRight(drObservationReading["PositionNo"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["TelescopeOrient"].ToString(), " ", 1);
				// The 13 blanks cover columns 36-48, the horizontal angle slots of type 01, so
				// VertDeg starts at column 49.
				line += FormatMethods.FixedLengthLeft("", " ", 13);
				line += FormatMethods.FixedLengthRight(drObservationReading["VertDeg"].ToString(), " ", 3);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthRight(drObservationReading["VertMin"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["VertSec"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.0"), " ", 4); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 4); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["Distance"].ToString(),
								out tmpdouble))
				{
					// Distances below 0.001 are written as 0.001, as in the other distance
					// records.
					if (tmpdouble < 0.001)
					{
						tmpdouble = 0.001;
					}
					line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 9);
				}
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 9); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["DistanceType"].ToString(), " ", 1);
				line = FormatMethods.FixedLengthLeft(line, " ", 80);

				sw.WriteLine(line);
			}
		}

		/// <summary>
		/// Write out the D records
		/// </summary>
		/// <param name="drObservationReading"></param>
		/// <param name="sw"></param>
		private void WriteDRecord(DataRow drObservationReading, System.IO.StreamWriter sw)
		{
			// Type 06 carries only a distance after the shared position and telescope fields.
			double tmpdouble = 0;

			bool deleted = false;
			bool modified = false;

			string line = "";
			if (drObservationReading != null)
			{
				DateTime dtTimeStamp = Convert.ToDateTime(drObservationReading["TimeStamp"].ToString());

				line = "O 06 ";
				if (FormatMethods.BoolTryParse(
								drObservationReading["Modified"].ToString(),
								out modified))
				{
					if (modified) { line = "OM06 "; }
				}
				if (FormatMethods.BoolTryParse(
								drObservationReading["Deleted"].ToString(),
								out deleted))
				{
					if (deleted) { line = "OD06 "; }
				}
				line += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(dtTimeStamp), " ", 8);
				line += FormatMethods.FixedLengthLeft("", " ", 3);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["TargetHeight"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				line += FormatMethods.FixedLengthLeft("", " ", 10);
				line += FormatMethods.FixedLengthRight(drObservationReading["PositionNo"].ToString(), " ", 2);
				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["TelescopeOrient"].ToString(), " ", 1);
				// The 25 blanks cover columns 36-60, both angle groups of type 01, so Distance
				// starts at column 61.
				line += FormatMethods.FixedLengthLeft("", " ", 25);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["Distance"].ToString(),
								out tmpdouble))
				{
					if (tmpdouble < 0.001)
					{
						tmpdouble = 0.001;
					}
					line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 9);
				}
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 9); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);
				line += FormatMethods.FixedLengthLeft(drObservationReading["DistanceType"].ToString(), " ", 1);
				line = FormatMethods.FixedLengthLeft(line, " ", 80);

				sw.WriteLine(line);
			}

		}

		/// <summary>
		/// Write out the SOR records
		/// </summary>
		/// <param name="drObservationReading"></param>
		/// <param name="segment_units"></param>
		/// <param name="sw"></param>
		private void WriteSORRecord(DataRow drObservationReading, string segment_units, System.IO.StreamWriter sw)
		{
			// Type 07 writes station, offset and three hair readings. Only the station and offset
			// formats depend on segment_units.
			double tmpdouble = 0;

			bool deleted = false;
			bool modified = false;

			string line = "";
			if (drObservationReading != null)
			{
				DateTime dtTimeStamp = Convert.ToDateTime(drObservationReading["TimeStamp"].ToString());

				line = "O 07 ";
				if (FormatMethods.BoolTryParse(
								drObservationReading["Modified"].ToString(),
								out modified))
				{
					if (modified) { line = "OM07 "; }
				}
				if (FormatMethods.BoolTryParse(
								drObservationReading["Deleted"].ToString(),
								out deleted))
				{
					if (deleted) { line = "OD07 "; }
				}

				line += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(dtTimeStamp), " ", 8);
				line += FormatMethods.FixedLengthLeft("", " ", 3);
				// Station needs at least three integer digits. Under "METRIC", 12.3 becomes
				// "012.300"; under any other value it becomes "012.30".
				if (FormatMethods.DoubleTryParse(
								drObservationReading["Station"].ToString(),
								out tmpdouble))
				{
					// The comparison is exact and case-sensitive; any other string, null included,
					// takes the two-decimal branch.
					if (segment_units == "METRIC")
					{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#000.000"), " ", 9); }
					else
					{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#000.00"), " ", 9); }

				}
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 9); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["Offset"].ToString(),
								out tmpdouble))
				{
					// Offset follows the same unit rule without forced leading zeros; 1.5 gives
					// "1.500" or "1.50" in seven columns.
					if (segment_units == "METRIC")
					{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 7); }
					else
					{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.00"), " ", 7); }
				}
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 7); }

				// The 26 blanks put UpperHair at column 59, after 13-15 blank, station 16-24,
				// separator 25 and offset 26-32. Type 09 lines use the same column.
				line += FormatMethods.FixedLengthLeft("", " ", 26);

				// Hair readings always keep three decimals, whatever segment_units says.
				if (FormatMethods.DoubleTryParse(
								drObservationReading["UpperHair"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["MiddleHair"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["LowerHair"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				line = FormatMethods.FixedLengthLeft(line, " ", 80);

				sw.WriteLine(line);

			}
		}

		/// <summary>
		/// Write out the SO records
		/// </summary>
		/// <param name="drObservationReading"></param>
		/// <param name="segment_units"></param>
		/// <param name="sw"></param>
		private void WriteSORecord(DataRow drObservationReading, string segment_units, System.IO.StreamWriter sw)
		{
			// Type 08 uses the same station and offset columns as type 07 but stops after the
			// offset.
			double tmpdouble = 0;

			bool deleted = false;
			bool modified = false;

			string line = "";
			if (drObservationReading != null)
			{
				DateTime dtTimeStamp = Convert.ToDateTime(drObservationReading["TimeStamp"].ToString());

				line = "O 08 ";
				if (FormatMethods.BoolTryParse(
								drObservationReading["Modified"].ToString(),
								out modified))
				{
					if (modified) { line = "OM08 "; }
				}
				if (FormatMethods.BoolTryParse(
								drObservationReading["Deleted"].ToString(),
								out deleted))
				{
					if (deleted) { line = "OD08 "; }
				}

				line += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(dtTimeStamp), " ", 8);
				line += FormatMethods.FixedLengthLeft("", " ", 3);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["Station"].ToString(),
								out tmpdouble))
				{
					// The unit rule matches type 07: three decimals only for exactly "METRIC".
					if (segment_units == "METRIC")
					{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#000.000"), " ", 9); }
					else
					{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#000.00"), " ", 9); }
				}
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 9); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["Offset"].ToString(),
								out tmpdouble))
				{
					if (segment_units == "METRIC")
					{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 7); }
					else
					{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.00"), " ", 7); }
				}
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 7); }

				// The line ends at column 32, and padding fills the rest.
				line = FormatMethods.FixedLengthLeft(line, " ", 80);

				sw.WriteLine(line);
			}
		}

		/// <summary>
		/// Write out the R records
		/// </summary>
		/// <param name="drObservationReading"></param>
		/// <param name="sw"></param>
		private void WriteRRecord(DataRow drObservationReading, System.IO.StreamWriter sw)
		{
			// Type 09 carries only the three hair readings after the timestamp.
			double tmpdouble = 0;

			bool deleted = false;
			bool modified = false;

			string line = "";
			if (drObservationReading != null)
			{
				DateTime dtTimeStamp = Convert.ToDateTime(drObservationReading["TimeStamp"].ToString());

				line = "O 09 ";
				if (FormatMethods.BoolTryParse(
								drObservationReading["Modified"].ToString(),
								out modified))
				{
					if (modified) { line = "OM09 "; }
				}
				if (FormatMethods.BoolTryParse(
								drObservationReading["Deleted"].ToString(),
								out deleted))
				{
					if (deleted) { line = "OD09 "; }
				}
				line += FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(dtTimeStamp), " ", 8);
				// The 46 blanks equal the 3+9+1+7+26 columns that type 07 spends before its hairs,
				// so these readings also fall at columns 59, 66 and 73.
				line += FormatMethods.FixedLengthLeft("", " ", 46);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["UpperHair"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["MiddleHair"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				line += FormatMethods.FixedLengthLeft("", " ", 1);

				if (FormatMethods.DoubleTryParse(
								drObservationReading["LowerHair"].ToString(),
								out tmpdouble))
				{ line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 6); }
				else
				{ line += FormatMethods.FixedLengthRight("", " ", 6); }

				// The last reading ends at column 78, and padding adds the final column.
				line = FormatMethods.FixedLengthLeft(line, " ", 80);

				sw.WriteLine(line);
			}

		}
		#endregion

		/// <summary>
		/// Find out all chains data for a segment AND output it to the OBSSEE file
		/// </summary>
		/// <param name="segment_id"></param>
		/// <param name="segment_units"></param>
		/// <param name="sw"></param>
		private void WriteChainRecords(string segment_id, string segment_units, StreamWriter sw)
		{
			// This method reads the segment's chains through the IDX_Segment_ID index and, for
			// each one, writes a header, comment lines, two packed lists and its remarks. It wraps
			// all of them in start and end marker pairs that are only written when at least one
			// chain exists.
			double tmpdouble = 0;
			// bFirst turns true on the first chain read. It keeps the start markers from repeating
			// and decides whether the end markers are written.
			bool bFirst = false;

			string line = "";
			// find the chains records
			SqlCeDataReader drChains = Data.Chains.CreateDataReader("IDX_Segment_ID", segment_id);
			// A null reader means no chain lines and no markers for this segment.
			if (drChains != null)
			{
				while (drChains.Read())
				{
					// The start marker pair is written inside the loop rather than before it, so a
					// segment with no chains produces no markers.
					if (!bFirst)
					{
						line = "R 00 00:00:00 12/31/99";
						line = FormatMethods.FixedLengthLeft(line, " ", 80);
						sw.WriteLine(line);

						line = "R 99 CHAIN DATA STARTS HERE";
						line = FormatMethods.FixedLengthLeft(line, " ", 80);
						sw.WriteLine(line);

						bFirst = true;
					}

					line = "";
					// for each chain, find out all of the field data
					string chainID = Data.Chains.GetString(drChains, "ID");

					int i = 0;

					// chain header
					line = "F 00 ";
					// The header puts the name in columns 5-12, the station in 16-24, the
					// attribute at 33, the zone at 34 and the feature code at 36-53.
					line += FormatMethods.FixedLengthLeft(Data.Chains.GetString(drChains, "Name"), " ", 8);
					line += FormatMethods.FixedLengthLeft("", " ", 3);

					// GetDouble returns -1 when no value is obtained, and that result prints as
					// nine blanks; a stored station of exactly -1 prints blank as well.
					tmpdouble = Data.Chains.GetDouble(drChains, "Station", -1);
					if (tmpdouble != -1)
					{
						// Unlike type 07 and 08 stations, no leading zeros are forced here; 12.3
						// gives "12.300" under METRIC and "12.30" otherwise.
						if (segment_units == "METRIC")
						{
							line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.000"), " ", 9);
						}
						else
						{
							line += FormatMethods.FixedLengthRight(tmpdouble.ToString("#0.00"), " ", 9);
						}
					}
					else
					{
						line += FormatMethods.FixedLengthRight("", " ", 9);
					}

					line += FormatMethods.FixedLengthLeft("", " ", 8);
					line += FormatMethods.FixedLengthLeft(Data.Chains.GetString(drChains, "Attribute"), " ", 1);
					line += FormatMethods.FixedLengthLeft(Data.Chains.GetString(drChains, "Zone"), " ", 1);
					line += FormatMethods.FixedLengthLeft("", " ", 1);
					// The feature code passes through OBSSeeCommentOut before it is fitted to 18
					// columns.
					line += FormatMethods.FixedLengthLeft(OBSSeeCommentOut(Data.Chains.GetString(drChains, "FeatureCode")), " ", 18);
					line = FormatMethods.FixedLengthLeft(line, " ", 80);
					sw.WriteLine(line);
					// The header is flushed at once, before the variable-length lines that follow.
					sw.Flush();

					string test = Data.Chains.GetString(drChains, "Comment");
					// A comment made only of whitespace writes nothing. The trimmed text is used
					// just for this test, and the chunks come from the untrimmed comment.
					if (test.Trim().Length > 0)
					{
						i = 0;
						do
						{
							// Each pass starts 75 characters further on. A 160-character comment
							// gives passes at 0, 75 and 150, which is three F 99 lines.
							line = "F 99 " + FormatMethods.FixedLengthLeft(test.Substring(i), " ", 75);

							sw.WriteLine(line);

							i += 75;
						} while (i < test.Length);
					}

					// shorthand code
					char[] comma_space = new char[] { ',', ' ' };
					// Commas and spaces are trimmed from both ends before the split. For example,
					// " ,1, 2 ,3," becomes "1, 2 ,3" and then the items "1", " 2 " and "3", each
					// of which is trimmed when appended.
					string list = Data.Chains.GetString(
						drChains, "ShorthandList").Trim(comma_space);
					string comma = ",";
					char[] comma_chars = comma.ToCharArray();
					string[] values = list.Split(comma_chars);

					string recType = "F 01 ";
					i = 0;
					line = "";
					// Items are packed into bodies kept under 75 characters, with i counting the
					// item lengths plus commas. For "AB", "CD", "EF", i goes 3, 6 and 8, and one
					// line "AB,CD,EF" is written when the last item arrives.
					for (int j = 0; j < values.Length; j++)
					{
						// The new item's length is added before the test, so the check asks
						// whether the line would still fit with this item included.
						i += values[j].Trim().Length;
						if (i < 75)
						{
							line += values[j].Trim();
							if (j < values.Length - 1)
							{
								line += ",";
								i++;
							}
							else
							{
								// The last item that fits writes the line and clears it, so the
								// leftover step below finds nothing to repeat.
								line = recType + FormatMethods.FixedLengthLeft(line, " ", 75);
								sw.WriteLine(line);

								// reset
								i = 0;
								line = "";
							}
						}
						else
						{
							// An overflow writes the current line, which still ends with a comma,
							// and starts a new one with this item. With i at 72 and a 5-character
							// item, i would be 77, so 72 characters are written and the new line
							// starts at 6 counting its comma.
							line = recType + FormatMethods.FixedLengthLeft(line, " ", 75);
							sw.WriteLine(line);

							i = values[j].Trim().Length;
							line = values[j].Trim();
							if (j < values.Length - 1)
							{
								line += ",";
								i++;
							}
						}
					}

					// output anything left over
					if (line.Length > 0)
					{
						// This picks up a final item that caused an overflow, since that path
						// leaves the item in line without writing it.
						line = recType + FormatMethods.FixedLengthLeft(line, " ", 75);
						sw.WriteLine(line);
					}

					// expanded list
					char[] trim_chars = new char[] { ',', ' ', 'G', 'A', 'P' };
					// TrimEnd strips any trailing run of commas, spaces, 'G', 'A' or 'P'
					// characters, not only whole items, and leaves the start of the list as it is;
					// "1,2,GAP, " becomes "1,2" and "1,PAG" becomes "1".
					list = Data.Chains.GetString(
						drChains, "ExpandedList").TrimEnd(trim_chars);
					values = list.Split(comma_chars);

					// The expanded list is packed with the same rules as the shorthand list, but
					// under the F 02 record type.
					recType = "F 02 ";
					i = 0;
					line = "";
					for (int j = 0; j < values.Length; j++)
					{
						i += values[j].Trim().Length;
						if (i < 75)
						{
							line += values[j].Trim();
							if (j < values.Length - 1)
							{
								line += ",";
								i++;
							}
							else
							{
								// A final chunk is written only if it holds non-blank text, so an
								// empty ExpandedList writes no F 02 line.
								if (line.Trim().Length > 0)
								{
									line = recType + FormatMethods.FixedLengthLeft(line, " ", 75);
									sw.WriteLine(line);
								}

								// reset
								i = 0;
								line = "";
							}
						}
						else
						{
							// As in the shorthand pass, an overflow writes the comma-ended line
							// and starts over with the current item.
							line = recType + FormatMethods.FixedLengthLeft(line, " ", 75);
							sw.WriteLine(line);

							i = values[j].Trim().Length;
							line = values[j].Trim();
							if (j < values.Length - 1)
							{
								line += ",";
								i++;
							}
						}
					}

					// flush it out
					if (line.Trim().Length > 0)
					{
						// The leftover is trimmed before padding, so stray spaces do not count
						// against the 75-character body.
						line = recType + FormatMethods.FixedLengthLeft(line.Trim(), " ", 75);
						sw.WriteLine(line);
					}

					// Remarks go after the chain's F lines, keyed by the chains table ID and this
					// chain's ID.
					WriteRemarksRecords(Data.Chains.TableID, chainID, sw);
				}

				// cleanup
				Data.CloseAndDispose(drChains);

				// The end marker pair mirrors the start pair and appears only if at least one
				// chain was written, so markers always come in matched sets.
				if (bFirst)
				{
					line = "R 00 00:00:00 12/31/99";
					line = FormatMethods.FixedLengthLeft(line, " ", 80);
					sw.WriteLine(line);

					line = "R 99 CHAIN DATA ENDS HERE";
					line = FormatMethods.FixedLengthLeft(line, " ", 80);
					sw.WriteLine(line);
				}
			}
		}
	}
}
