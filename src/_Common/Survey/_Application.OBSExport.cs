/*
 * Exports one survey segment from the local SQL Server Compact database into a text file of
 * fixed-layout lines. Each line starts with a record tag such as H, C, S, O or R, an optional M or
 * D for modified or deleted rows, and a two-digit code. WriteOBS opens the file and manages a
 * progress bar, then WriteSegmentHeader writes the header and descends through the data: each
 * non-taping calibration leads to its setups, each setup to its observations, and each observation
 * to its sorted readings. The file order therefore follows that parent-child nesting. The taping
 * calibration is held back and written last, between a pair of R flag lines. Every writer shares
 * one StreamWriter and the PBar field.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Windows.Forms;
using _Common.Survey.ApplicationData;
using _Common.Survey.MainForm;
using _Common.Survey.Methods;
using System.Data.SqlServerCe;

namespace _Common.Survey
{
    internal partial class _Application
    {
        /// <summary>
        /// Entry point of the export. It shows a progress bar, writes the whole segment into
        /// obs_filepath through WriteSegmentHeader and its nested writers, then hides the bar.
        /// Failures are not rethrown; any exception from the nested writers ends up in the catch
        /// below and is shown to the user as a message box.
        /// </summary>
        internal void WriteOBS(string obs_filepath)
        {
            // This runs before CurrentMobileControl is read on the next line, so the progress bar
            // is placed on whichever control is current after this call.
            MainForm.ShowMobileControl("Switchboard", false);
            // PBar is set before any record is written and cleared on both exit paths below, so
            // PBar_Increment calls made by the writers only occur while this field holds a bar.
            PBar = MainForm.CurrentMobileControl.ShowProgressBar();

            try
            {
                // The StreamWriter(string) constructor creates the file or overwrites an existing
                // one. The using block disposes the writer, flushing it, before the bar is hidden.
                // If a writer throws, the lines already written still reach the file as the
                // exception leaves the block.
                using (StreamWriter sw = new StreamWriter(obs_filepath))
                {
                    // The first increment happens before any record exists, so the bar moves once
                    // even when the segment table turns out to be empty.
                    PBar_Increment();

                    WriteSegmentHeader(sw);
                }

                MainForm.CurrentMobileControl.HideProgressBar();
                PBar = null;
            }
            catch (Exception excep)
            {
                // This mirrors the success path so the bar never stays on screen after a failure.
                // A failure in the StreamWriter constructor also lands here.
                MainForm.CurrentMobileControl.HideProgressBar();
                PBar = null;

                //Report the error
                MessageBox.Show(excep.Message);
            }
        }

        /// <summary>
        /// Writes the H 00 identification line and the H 99 remarks line from the first segment
        /// row. It then hands off to the writers for remarks, calibrations, chains and prefixes, in
        /// that fixed order. If the segment table has no row, nothing is written and the file stays
        /// empty.
        /// </summary>
        private void WriteSegmentHeader(StreamWriter sw)
        {
            string segment_record = "";
            string segment_unit = "";
            string segment_id = "";

            // An if is used instead of a while, so only the first row the reader returns is
            // exported, even if more segment rows exist.
            SqlCeDataReader Header = Data.Segments.CreatePrimaryDataReader();

            if (Data.Read(Header))
            {
                DateTime segment_timestamp = Data.Segments.GetDateTime(Header, "TimeStamp");

                // Field widths for this line: 5 for the tag, 16 for the project name, 8 blank, 8
                // for the time, 1 blank, 8 for the date, 20 blank, 7 for units, 3 blank and 4 for
                // the version. These add up to 80, the same width the closing FixedLengthLeft call
                // below is given.
                segment_record = "H 00 " + FormatMethods.FixedLengthLeft(Data.Segments.GetString(Header, "ProjectName"), " ", 16);
                segment_record = segment_record + FormatMethods.FixedLengthLeft("", " ", 8);
                segment_record = segment_record + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(segment_timestamp), " ", 8);
                segment_record = segment_record + FormatMethods.FixedLengthLeft("", " ", 1);
                segment_record = segment_record + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSDate(segment_timestamp), " ", 8);
                segment_record = segment_record + FormatMethods.FixedLengthLeft("", " ", 20);
                segment_record = segment_record + FormatMethods.FixedLengthLeft(Data.Segments.GetString(Header, "Units"), " ", 7);
                segment_record = segment_record + FormatMethods.FixedLengthLeft("", " ", 3);
                segment_record = segment_record + FormatMethods.FixedLengthLeft(Data.Segments.GetString(Header, "Version"), " ", 4);
                // This call gives the assembled line one final width of 80, the same as every
                // other record that ends with this step.
                segment_record = FormatMethods.FixedLengthLeft(segment_record, " ", 80);

                sw.WriteLine(segment_record);
                PBar_Increment();


                // ***** Remarks

                segment_record = "H 99 " + FormatMethods.FixedLengthLeft(Data.Segments.GetString(Header, "Remarks"), " ", 75);
                // Segment remarks become a single H 99 line with a 75-wide field. Unlike the
                // calibration, setup and observation comments further down, they are not split
                // into 75-character chunks.
                sw.WriteLine(segment_record);
                PBar_Increment();


                // ***** Rest of segment data

                segment_unit = Data.Segments.GetString(Header, "Units");
                // The segment ID is the key every nested writer uses to find its rows. Units are
                // passed down so the taping, setup and SO or SOR reading writers receive them.
                segment_id = Data.Segments.GetString(Header, "ID");
                // The call order sets the file order: generic remarks, then calibrations (with the
                // taping block at their end), then chains, then prefixes.
                WriteRemarksRecords(Data.Segments.TableID, segment_id, sw);
                WriteCalibrationRecords(segment_id, segment_unit, sw);
                WriteChainRecords(segment_id, segment_unit, sw);
                WritePrefixRecords(sw);
                // The header reader is closed only after all nested writers return, so it stays
                // open while they run their own readers.
                Data.CloseAndDispose(Header);
            }
        }

        /// <summary>
        /// Writes one calibration block for each calibration of the segment, except the taping
        /// calibration. A block holds C 00 conditions, C 99 comment chunks, C 01 instrument data, C
        /// 03 axis tests, C 13 level tests, generic remarks and then the setups. After the loop it
        /// calls WriteTapingRecords once.
        /// </summary>
        private void WriteCalibrationRecords(string segment_id, string segment_units, StreamWriter sw)
        {
            double NumTest;

            SqlCeDataReader Calibrations = Data.Calibrations.CreateDataReader("IDX_Segment_ID", segment_id);

            while (Data.Read(Calibrations))
            {
                string Calibration = "";
                string calibration_id = Data.Calibrations.GetString(Calibrations, "ID");


                // The taping calibration is skipped here and written separately by
                // WriteTapingRecords after this loop, so it always appears after every ordinary
                // calibration block.
                if (calibration_id != TapingCalibrationID)
                {


                    DateTime calibration_timestamp = Data.Calibrations.GetDateTime(Calibrations, "TimeStamp");

                    //Observer
                    Calibration = "C 00 ";
                    // A deleted calibration changes the tag from "C 00 " to "CD00 ". The tag stays
                    // 5 characters either way, so the columns after it do not shift.
                    if (Data.Calibrations.GetBoolean(Calibrations, "Deleted"))
                    {
                        Calibration = "CD00 ";
                    }
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(calibration_timestamp), " ", 8);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSDate(calibration_timestamp), " ", 8);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);

                    // temp in Centigrade only
                    Calibration = Calibration + FormatMethods.FixedLengthRight(Data.Calibrations.GetString(Calibrations, "Temperature"), " ", 3);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);

                    // Pressure in character format
                    NumTest = Data.Calibrations.GetDouble(Calibrations, "Pressure", -1d);
                    // GetDouble is given -1 as its fallback, and -1 is treated as "no value",
                    // which writes a 4-wide blank instead. A stored pressure of exactly -1 is
                    // therefore also written as blank.
                    if (NumTest != -1d)
                    {
                        // The "#.0" format has no required integer digit: 0.5 becomes ".5" and
                        // 7.25 becomes "7.3". The seconds fields further down use "#0.0", which
                        // keeps the leading zero.
                        Calibration = Calibration + FormatMethods.FixedLengthRight(NumTest.ToString("#.0"), " ", 4);
                    }
                    else
                    {
                        Calibration = Calibration + FormatMethods.FixedLengthRight("", " ", 4);
                    }

                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(Calibrations, "WeatherCode"), " ", 6);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(Calibrations, "OPR"), " ", 3);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(Calibrations, "REC"), " ", 3);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(Calibrations, "RD1"), " ", 3);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(Calibrations, "RD2"), " ", 3);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(Calibrations, "RD3"), " ", 3);
                    // Before this padding call the line is 58 characters: a 5-character tag, then
                    // time, date, temperature, pressure, weather code and the five three-character
                    // crew fields, with single-space separators.
                    Calibration = FormatMethods.FixedLengthLeft(Calibration, " ", 80);

                    sw.WriteLine(Calibration);
                    PBar_Increment();


                    //*********  Remarks
                    string calibration_comment = Data.Calibrations.GetString(Calibrations, "Comment");
                    // Trim is used only for this emptiness test. The comment written below keeps
                    // its original spaces, so a comment made only of blanks produces no C 99 line.
                    if (calibration_comment.Trim().Length > 0)
                    {
                        string calibration_comment_line_start = "C 99 ";
                        if (Data.Calibrations.GetBoolean(Calibrations, "Deleted"))
                        {
                            calibration_comment_line_start = "CD99 ";
                        }

                        // A do-while guarantees at least one line, which the Trim check above
                        // already requires. The tag is chosen once for all the chunks.
                        int i = 0;

                        do
                        {
                            // Substring(i) passes the whole remaining tail, not just 75
                            // characters, so each line's width rests on how FixedLengthLeft treats
                            // its count of 75.
                            Calibration = calibration_comment_line_start + FormatMethods.FixedLengthLeft(calibration_comment.Substring(i), " ", 75);
                            sw.WriteLine(Calibration);
                            PBar_Increment();

                            // Worked example: a 160-character comment gives i = 0, 75 and 150.
                            // That makes three C 99 lines, starting at offsets 0, 75 and 150,
                            // after which i becomes 225 and the loop ends.
                            i = i + 75;
                        } while (i < calibration_comment.Length);
                    }


                    //*********  Instrument Info

                    Calibration = "C 01 ";
                    // The instrument line has no deleted variant. It is always tagged "C 01 ",
                    // even for a deleted calibration.
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(Calibrations, "Make"), " ", 10);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(Calibrations, "Model"), " ", 10);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(Calibrations, "SerialNo"), " ", 10);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    // The numeric-looking fields (EDM error, ppm, stadia factor) use
                    // FixedLengthRight so they line up to the right. The text fields use
                    // FixedLengthLeft.
                    Calibration = Calibration + FormatMethods.FixedLengthRight(Data.Calibrations.GetString(Calibrations, "EDMError"), " ", 2);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthRight(Data.Calibrations.GetString(Calibrations, "EDMppm"), " ", 2);
                    Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                    Calibration = Calibration + FormatMethods.FixedLengthRight(Data.Calibrations.GetString(Calibrations, "StadiaFactor"), " ", 3);
                    // The unpadded instrument line is 47 characters: 5 + 10 + 1 + 10 + 1 + 10 + 1
                    // + 2 + 1 + 2 + 1 + 3.
                    Calibration = FormatMethods.FixedLengthLeft(Calibration, " ", 80);
                    sw.WriteLine(Calibration);
                    PBar_Increment();


                    //*****  Axis Tests
                    SqlCeDataReader AxisTests = Data.AxisTests.CreateDataReader("IDX_Calibration_ID", calibration_id);

                    // Each axis test of this calibration writes one C 03 line, in the order the
                    // reader returns them. No test rows means no C 03 lines.
                    while (Data.Read(AxisTests))
                    {
                        DateTime AxisTestTimeStamp = Data.AxisTests.GetDateTime(AxisTests, "TimeStamp");
                        Calibration = "C 03 ";
                        if (Data.AxisTests.GetBoolean(AxisTests, "Deleted"))
                        {
                            Calibration = "CD03 ";
                        }
                        Calibration = Calibration + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(AxisTestTimeStamp), " ", 8);
                        // Axis-test lines carry only a time, no date. A 22-space gap follows so
                        // the telescope orientation and angle fields start in a fixed column.
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 22);
                        Calibration = Calibration + FormatMethods.FixedLengthLeft(Data.AxisTests.GetString(AxisTests, "TelescopeOrient"), " ", 1);
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                        Calibration = Calibration + FormatMethods.FixedLengthRight(Data.AxisTests.GetString(AxisTests, "HorizDeg"), " ", 3);
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                        Calibration = Calibration + FormatMethods.FixedLengthRight(Data.AxisTests.GetString(AxisTests, "HorizMin"), " ", 2);
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);

                        NumTest = Data.AxisTests.GetDouble(AxisTests, "HorizSec", -1d);
                        if (NumTest != -1d)
                        {
                            // "#0.0" keeps at least one integer digit: 0.5 seconds is written as
                            // "0.5" and 59.96 as "60.0", right-aligned in 4 columns.
                            Calibration = Calibration + FormatMethods.FixedLengthRight(NumTest.ToString("#0.0"), " ", 4);
                        }
                        else
                        {
                            Calibration = Calibration + FormatMethods.FixedLengthRight("", " ", 4);
                        }
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                        Calibration = Calibration + FormatMethods.FixedLengthRight(Data.AxisTests.GetString(AxisTests, "VertDeg"), " ", 3);
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                        Calibration = Calibration + FormatMethods.FixedLengthRight(Data.AxisTests.GetString(AxisTests, "VertMin"), " ", 2);
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);
                        NumTest = Data.AxisTests.GetDouble(AxisTests, "VertSec", -1d);
                        if (NumTest != -1d)
                        {
                            Calibration = Calibration + FormatMethods.FixedLengthRight(NumTest.ToString("#0.0"), " ", 4);
                        }
                        else
                        {
                            Calibration = Calibration + FormatMethods.FixedLengthRight("", " ", 4);
                        }
                        // The unpadded axis line is 60 characters: 5 + 8 + 22 + 1 + 1 + 3 + 1 + 2
                        // + 1 + 4 + 1 + 3 + 1 + 2 + 1 + 4.
                        Calibration = FormatMethods.FixedLengthLeft(Calibration, " ", 80);
                        sw.WriteLine(Calibration);
                        PBar_Increment();
                    }


                    //*****  Level Tests
                    SqlCeDataReader LevelTests = Data.LevelTests.CreateDataReader("IDX_Calibration_ID", calibration_id);

                    // Level tests are written only for ordinary calibrations. WriteTapingRecords
                    // has no C 13 section.
                    while (Data.Read(LevelTests))
                    {
                        DateTime LevelTestTimeStamp = Data.LevelTests.GetDateTime(LevelTests, "TimeStamp");
                        Calibration = "C 13 ";
                        if (Data.LevelTests.GetBoolean(LevelTests, "Deleted"))
                        {
                            Calibration = "CD13 ";
                        }
                        Calibration = Calibration + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(LevelTestTimeStamp), " ", 8);
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);

                        NumTest = Data.LevelTests.GetDouble(LevelTests, "Setup1RodA", -1d);
                        if (NumTest != -1d)
                        {
                            // The rod readings use "#0.00": 1.234 becomes "1.23" and 0.5 becomes
                            // "0.50", each right-aligned in 5 columns.
                            Calibration = Calibration + FormatMethods.FixedLengthRight(NumTest.ToString("#0.00"), " ", 5);
                        }
                        else
                        {
                            // A missing rod reading, signalled by the -1 fallback, leaves a 5-wide
                            // blank, so the rod readings after it stay in their columns.
                            Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 5);
                        }
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);

                        NumTest = Data.LevelTests.GetDouble(LevelTests, "Setup1RodB", -1d);
                        if (NumTest != -1d)
                        {
                            Calibration = Calibration + FormatMethods.FixedLengthRight(NumTest.ToString("#0.00"), " ", 5);
                        }
                        else
                        {
                            Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 5);
                        }
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);

                        NumTest = Data.LevelTests.GetDouble(LevelTests, "Setup2RodA", -1d);
                        if (NumTest != -1d)
                        {
                            Calibration = Calibration + FormatMethods.FixedLengthRight(NumTest.ToString("#0.00"), " ", 5);
                        }
                        else
                        {
                            Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 5);
                        }
                        Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 1);

                        NumTest = Data.LevelTests.GetDouble(LevelTests, "Setup2RodB", -1d);
                        if (NumTest != -1d)
                        {
                            Calibration = Calibration + FormatMethods.FixedLengthRight(NumTest.ToString("#0.00"), " ", 5);
                        }
                        else
                        {
                            Calibration = Calibration + FormatMethods.FixedLengthLeft("", " ", 5);
                        }
                        // The unpadded level line is 37 characters: 5 + 8 + 1, then four 5-wide
                        // readings with three separators between them.
                        Calibration = FormatMethods.FixedLengthLeft(Calibration, " ", 80);
                        sw.WriteLine(Calibration);
                        PBar_Increment();
                    }


                    // Generic remarks for the calibration come after all of its C-records and
                    // before its setups, so they sit inside the calibration block.
                    WriteRemarksRecords(Data.Calibrations.TableID, calibration_id, sw);

                    // Setups are nested under the calibration, so the whole setup and observation
                    // tree for this calibration follows before the next C 00 line.
                    WriteSetupRecords(calibration_id, segment_units, sw);
                }
            }

            // This runs once per call, after the loop, whether or not the loop met the taping
            // calibration. WriteTapingRecords checks on its own whether there is anything to
            // write.
            WriteTapingRecords(segment_units, sw);
        }
        /// <summary>
        /// Writes the taping calibration block between an opening and a closing pair of R 00 / R 99
        /// flag lines. The block uses the same C 00, C 99, C 01 and C 03 layouts as
        /// WriteCalibrationRecords, then adds generic remarks and setups. It writes nothing when
        /// the taping calibration has no setup rows or no calibration row.
        /// </summary>
        private void WriteTapingRecords(string segment_units, StreamWriter sw)
        {
            double NumTest;
            SqlCeDataReader RS;

            //Check if the taping calibration exists yet
            try
            {
                // Existence is tested through the Setups table, not the Calibrations table. A
                // taping calibration with no setups is left out entirely. If creating or reading
                // this reader throws, the empty catch swallows the exception and execution goes on
                // to the calibration lookup below.
                RS = Data.Setups.CreateDataReader("IDX_Calibration_ID", TapingCalibrationID);

                //If the taping calibration doesn't exist yet don't return anything 
                if (Data.Read(RS) == false) { return; }
                // This line is reached only when a setup row was found, because the return above
                // exits first when there is none.
                Data.CloseAndDispose(RS);
            }
            catch { ; }

            //Write the taping calibration
            RS = Data.Calibrations.CreatePrimaryDataReader(TapingCalibrationID);
            // When the primary lookup finds no row, nothing is written, including no flag lines.
            if (Data.Read(RS))
            {
                //*****  Taping Flags
                string TaperFlags = "R 00 00:00:00 12/31/99";
                // The opening and closing flag pairs use the same fixed R 00 literal, followed by
                // an R 99 text line that marks the start or the end of tape data. Each is given
                // the 80 width.
                TaperFlags = FormatMethods.FixedLengthLeft(TaperFlags, " ", 80);
                sw.WriteLine(TaperFlags);

                TaperFlags = "R 99 TAPE OBSERVATION DATA STARTS HERE";
                TaperFlags = FormatMethods.FixedLengthLeft(TaperFlags, " ", 80);
                sw.WriteLine(TaperFlags);


                //**** Tape conditions
                string TaperString = "";

                // The calibration ID is read from the row rather than reused from
                // TapingCalibrationID, and it is the key for the axis tests, remarks and setups
                // that follow.
                string calibration_id = Data.Calibrations.GetString(RS, "ID");
                DateTime calibration_TimeStamp = Data.Calibrations.GetDateTime(RS, "TimeStamp");

                // This is the same C 00 layout as in WriteCalibrationRecords, including the -1
                // pressure fallback and the "#.0" format. A layout change made in one place has to
                // be made in the other.
                TaperString = "C 00 ";
                if (Data.Calibrations.GetBoolean(RS, "Deleted"))
                {
                    TaperString = "CD00 ";
                }
                TaperString = TaperString + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(calibration_TimeStamp), " ", 8);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSDate(calibration_TimeStamp), " ", 8);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);

                // temp in Centigrade only
                TaperString = TaperString + FormatMethods.FixedLengthRight(Data.Calibrations.GetString(RS, "Temperature"), " ", 3);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);

                // Pressure in character format
                NumTest = Data.Calibrations.GetDouble(RS, "Pressure", -1d);
                if (NumTest != -1d)
                {
                    TaperString = TaperString + FormatMethods.FixedLengthRight(NumTest.ToString("#.0"), " ", 4);
                }
                else
                {
                    TaperString = TaperString + FormatMethods.FixedLengthRight("", " ", 4);
                }

                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(RS, "WeatherCode"), " ", 6);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(RS, "OPR"), " ", 3);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(RS, "REC"), " ", 3);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(RS, "RD1"), " ", 3);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(RS, "RD2"), " ", 3);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(RS, "RD3"), " ", 3);
                TaperString = FormatMethods.FixedLengthLeft(TaperString, " ", 80);

                sw.WriteLine(TaperString);
                PBar_Increment();

                //*********  Remarks
                string calibration_comment = Data.Calibrations.GetString(RS, "Comment");
                // The comment chunking matches WriteCalibrationRecords: 75 characters for each C
                // 99 or CD99 line, with at least one line once the trimmed comment is non-empty.
                if (calibration_comment.Trim().Length > 0)
                {
                    string calibration_comment_line_start = "C 99 ";
                    if (Data.Calibrations.GetBoolean(RS, "Deleted"))
                    {
                        calibration_comment_line_start = "CD99 ";
                    }

                    int i = 0;

                    do
                    {
                        TaperString = calibration_comment_line_start + FormatMethods.FixedLengthLeft(calibration_comment.Substring(i), " ", 75);
                        sw.WriteLine(TaperString);
                        PBar_Increment();

                        i = i + 75;
                    } while (i < calibration_comment.Length);
                }

                //*********  Instrument Info
                TaperString = "C 01 ";
                TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(RS, "Make"), " ", 10);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(RS, "Model"), " ", 10);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.Calibrations.GetString(RS, "SerialNo"), " ", 10);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthRight(Data.Calibrations.GetString(RS, "EDMError"), " ", 2);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthRight(Data.Calibrations.GetString(RS, "EDMppm"), " ", 2);
                TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                TaperString = TaperString + FormatMethods.FixedLengthRight(Data.Calibrations.GetString(RS, "StadiaFactor"), " ", 3);
                TaperString = FormatMethods.FixedLengthLeft(TaperString, " ", 80);
                sw.WriteLine(TaperString);
                PBar_Increment();

                //*****  Axis Tests
                SqlCeDataReader AxisTests = Data.AxisTests.CreateDataReader("IDX_Calibration_ID", calibration_id);

                // Only axis tests follow for the taping calibration. Level tests are not written
                // here.
                while (Data.Read(AxisTests))
                {
                    // calibration_TimeStamp is reused to hold each axis test's time. The
                    // calibration's own timestamp has already been written above, so overwriting
                    // it here has no effect on earlier lines.
                    calibration_TimeStamp = Data.AxisTests.GetDateTime(AxisTests, "TimeStamp");
                    TaperString = "C 03 ";
                    if (Data.AxisTests.GetBoolean(AxisTests, "Deleted"))
                    {
                        TaperString = "CD03 ";
                    }
                    TaperString = TaperString + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(calibration_TimeStamp), " ", 8);
                    TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 22);
                    TaperString = TaperString + FormatMethods.FixedLengthLeft(Data.AxisTests.GetString(AxisTests, "TelescopeOrient"), " ", 1);
                    TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                    TaperString = TaperString + FormatMethods.FixedLengthRight(Data.AxisTests.GetString(AxisTests, "HorizDeg"), " ", 3);
                    TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                    TaperString = TaperString + FormatMethods.FixedLengthRight(Data.AxisTests.GetString(AxisTests, "HorizMin"), " ", 2);
                    TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);

                    NumTest = Data.AxisTests.GetDouble(AxisTests, "HorizSec", -1d);
                    if (NumTest != -1d)
                    {
                        TaperString = TaperString + FormatMethods.FixedLengthRight(NumTest.ToString("#0.0"), " ", 4);
                    }
                    else
                    {
                        TaperString = TaperString + FormatMethods.FixedLengthRight("", " ", 4);
                    }
                    TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                    TaperString = TaperString + FormatMethods.FixedLengthRight(Data.AxisTests.GetString(AxisTests, "VertDeg"), " ", 3);
                    TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                    TaperString = TaperString + FormatMethods.FixedLengthRight(Data.AxisTests.GetString(AxisTests, "VertMin"), " ", 2);
                    TaperString = TaperString + FormatMethods.FixedLengthLeft("", " ", 1);
                    NumTest = Data.AxisTests.GetDouble(AxisTests, "VertSec", -1d);
                    if (NumTest != -1d)
                    {
                        TaperString = TaperString + FormatMethods.FixedLengthRight(NumTest.ToString("#0.0"), " ", 4);
                    }
                    else
                    {
                        TaperString = TaperString + FormatMethods.FixedLengthRight("", " ", 4);
                    }
                    TaperString = FormatMethods.FixedLengthLeft(TaperString, " ", 80);
                    sw.WriteLine(TaperString);
                    PBar_Increment();
                }


                // Remarks and setups follow the same order as in WriteCalibrationRecords, so the
                // taping block nests its setups and observations in the same way.
                WriteRemarksRecords(Data.Calibrations.TableID, calibration_id, sw);

                WriteSetupRecords(calibration_id, segment_units, sw);

                // RS is closed only after the setup writer returns, so the taping calibration row
                // stays open while nested readers run.
                Data.CloseAndDispose(RS);

                //*****  Taping Flags
                TaperFlags = "R 00 00:00:00 12/31/99";
                // The closing flag pair is written only inside the found-row branch, so an opening
                // pair is always matched by a closing pair.
                TaperFlags = FormatMethods.FixedLengthLeft(TaperFlags, " ", 80);
                sw.WriteLine(TaperFlags);

                TaperFlags = "R 99 TAPE OBSERVATION DATA ENDS HERE";
                TaperFlags = FormatMethods.FixedLengthLeft(TaperFlags, " ", 80);
                sw.WriteLine(TaperFlags);
            }
        }

        /// <summary>
        /// Writes, for each setup of a calibration, an S 00 point line, S 99 chunks of the point's
        /// comment, an S 01 time and instrument-height line, generic remarks and then the setup's
        /// observations. Setups whose Point_ID has no PointList row are skipped entirely, together
        /// with their observations.
        /// </summary>
        private void WriteSetupRecords(string calibration_id, string segment_units, StreamWriter sw)
        {
            double NumTest;

            SqlCeDataReader Setups = Data.Setups.CreateDataReader("IDX_Calibration_ID", calibration_id);
            while (Data.Read(Setups))
            {
                string setup_id = Data.Setups.GetString(Setups, "ID");
                int setup_point_id = Data.Setups.GetInt32(Setups, "Point_ID");

                // Point name, reference, geometry and comment come from the PointList row that
                // Point_ID refers to, not from the setup row itself.
                SqlCeDataReader PointList = Data.PointList.CreatePrimaryDataReader(setup_point_id);

                if (Data.Read(PointList))
                {
                    string Setup = "S 00 ";
                    if (Data.Setups.GetBoolean(Setups, "Modified"))
                    {
                        Setup = "SM00 ";
                    }
                    // Deleted is checked after Modified, so a setup that is both modified and
                    // deleted is tagged "SD00 ", not "SM00 ".
                    if (Data.Setups.GetBoolean(Setups, "Deleted"))
                    {
                        Setup = "SD00 ";
                    }
                    Setup = Setup + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "PointName"), " ", 8);
                    Setup = Setup + FormatMethods.FixedLengthLeft("", " ", 1);
                    Setup = Setup + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "PointRefName"), " ", 16);
                    Setup = Setup + FormatMethods.FixedLengthLeft("", " ", 1);
                    Setup = Setup + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "PointGeometry"), " ", 1);
                    Setup = Setup + FormatMethods.FixedLengthLeft("", " ", 1);
                    // DTMAttribute and Zone are written back to back with no separator between
                    // them, one column each.
                    Setup = Setup + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "DTMAttribute"), " ", 1);
                    Setup = Setup + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "Zone"), " ", 1);
                    Setup = Setup + FormatMethods.FixedLengthLeft("", " ", 1);
                    // The feature code passes through OBSSeeCommentOut before it is placed in an
                    // 18-wide field.
                    Setup = Setup + FormatMethods.FixedLengthLeft(OBSSeeCommentOut(Data.PointList.GetString(PointList, "FeatureCode")), " ", 18);
                    // The unpadded setup point line is 54 characters: 5 + 8 + 1 + 16 + 1 + 1 + 1 +
                    // 1 + 1 + 1 + 18.
                    Setup = FormatMethods.FixedLengthLeft(Setup, " ", 80);
                    sw.WriteLine(Setup);
                    PBar_Increment();
                    // The comment is copied out before the PointList reader is closed on the next
                    // line, because the chunk loop below runs after the reader is gone.
                    string remarks = Data.PointList.GetString(PointList, "Comment");
                    Data.CloseAndDispose(PointList);
                    if (remarks.Trim().Length > 0)
                    {
                        int i = 0;
                        do
                        {
                            // The tag is rebuilt on each chunk. Only Deleted is checked, so a
                            // modified setup's remark lines keep the plain "S 99 " tag rather than
                            // an M variant.
                            Setup = "S 99 ";
                            if (Data.Setups.GetBoolean(Setups, "Deleted"))
                            {
                                Setup = "SD99 ";
                            }
                            Setup = Setup + FormatMethods.FixedLengthLeft(remarks.Substring(i), " ", 75);
                            sw.WriteLine(Setup);
                            PBar_Increment();

                            i = i + 75;
                        } while (i < remarks.Length);
                    }

                    // The time and date on the S 01 line come from the setup row, not from the
                    // point.
                    DateTime Setup_TimeStamp = Data.Setups.GetDateTime(Setups, "TimeStamp");

                    Setup = "S 01 ";
                    if (Data.Setups.GetBoolean(Setups, "Modified"))
                    {
                        Setup = "SM01 ";
                    }
                    if (Data.Setups.GetBoolean(Setups, "Deleted"))
                    {
                        Setup = "SD01 ";
                    }
                    Setup = Setup + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSTime(Setup_TimeStamp), " ", 8);
                    Setup = Setup + FormatMethods.FixedLengthLeft("", " ", 1);
                    Setup = Setup + FormatMethods.FixedLengthLeft(FormatMethods.DateTimeToOBSDate(Setup_TimeStamp), " ", 8);
                    Setup = Setup + FormatMethods.FixedLengthLeft("", " ", 1);

                    // When the instrument height is missing (the -1 fallback), no field at all is
                    // appended. The line then ends after the date separator and only the final 80
                    // call sets its width.
                    NumTest = Data.Setups.GetDouble(Setups, "InstrumentHeight", -1d);
                    if (NumTest != -1d)
                    {
                        // "#0.000" always gives three decimals: 1.5 becomes "1.500" and 0.25
                        // becomes "0.250", right-aligned in 6 columns.
                        Setup = Setup + FormatMethods.FixedLengthRight(NumTest.ToString("#0.000"), " ", 6);
                    }
                    Setup = FormatMethods.FixedLengthLeft(Setup, " ", 80);
                    sw.WriteLine(Setup);
                    PBar_Increment();
                    // Generic setup remarks are written after both S lines and before any
                    // observation, so each setup's remarks precede its O records.
                    WriteRemarksRecords(Data.Setups.TableID, setup_id, sw);
                    //Move through each observation recorded for each setup
                    WriteObservationRecords(setup_id, segment_units, sw);
                }
            }
        }

        /// <summary>
        /// For each observation of a setup it writes an O 00 point line, generic remarks, O 99
        /// chunks of the point's comment, and then one record per reading. The readings are loaded
        /// into a DataSet and sorted before being dispatched by their Type. Observations whose
        /// Point_ID has no PointList row are skipped, together with their readings.
        /// </summary>
        private void WriteObservationRecords(string setup_id, string segment_units, StreamWriter sw)
        {
            SqlCeDataReader Observations = Data.Observations.CreateDataReader("IDX_Setup_ID", setup_id);

            while (Data.Read(Observations))
            {
                string observation_id = Data.Observations.GetString(Observations, "ID");
                int observation_point_id = Data.Observations.GetInt32(Observations, "Point_ID");

                SqlCeDataReader PointList = Data.PointList.CreatePrimaryDataReader(observation_point_id);

                // The point row supplies the name, reference, geometry and comment, while the
                // route name comes from the observation row itself.
                if (Data.Read(PointList))
                {
                    //Write the Points Record
                    string Observation = "O 00 ";
                    if (Data.Observations.GetBoolean(Observations, "Modified"))
                    {
                        Observation = "OM00 ";
                    }
                    if (Data.Observations.GetBoolean(Observations, "Deleted"))
                    {
                        // As with setups, Deleted overrides Modified, so a row that is both is
                        // tagged "OD00 ".
                        Observation = "OD00 ";
                    }
                    Observation = Observation + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "PointName"), " ", 8);
                    Observation = Observation + FormatMethods.FixedLengthLeft("", " ", 1);
                    Observation = Observation + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "PointRefName"), " ", 16);
                    Observation = Observation + FormatMethods.FixedLengthLeft("", " ", 1);
                    Observation = Observation + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "PointGeometry"), " ", 1);
                    Observation = Observation + FormatMethods.FixedLengthLeft("", " ", 1);
                    Observation = Observation + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "DTMAttribute"), " ", 1);
                    Observation = Observation + FormatMethods.FixedLengthLeft(Data.PointList.GetString(PointList, "Zone"), " ", 1);
                    Observation = Observation + FormatMethods.FixedLengthLeft("", " ", 1);
                    Observation = Observation + FormatMethods.FixedLengthLeft(OBSSeeCommentOut(Data.PointList.GetString(PointList, "FeatureCode")), " ", 18);
                    Observation = Observation + FormatMethods.FixedLengthLeft("", " ", 7);
                    Observation = Observation + FormatMethods.FixedLengthLeft(Data.Observations.GetString(Observations, "RouteName"), " ", 8);

                    // The unpadded observation line is 69 characters: the 54-character point
                    // layout used by setups, plus 7 blanks and an 8-wide route name.
                    Observation = FormatMethods.FixedLengthLeft(Observation, " ", 80);
                    sw.WriteLine(Observation);
                    PBar_Increment();
                    // The comment is copied before the PointList reader closes, since the O 99
                    // loop below needs it afterwards.
                    string remarks = Data.PointList.GetString(PointList, "Comment");
                    Data.CloseAndDispose(PointList);

                    //+++++  Remarks
                    WriteRemarksRecords(Data.Observations.TableID, observation_id, sw);

                    // Unlike setups, the generic remarks above are written before these
                    // point-comment chunks. Swapping the two blocks would change the order of
                    // lines in the file.
                    if (remarks.Trim().Length > 0)
                    {
                        int i = 0;

                        do
                        {
                            Observation = "O 99 ";
                            if (Data.Observations.GetBoolean(Observations, "Deleted"))
                            {
                                Observation = "OD99 ";
                            }
                            Observation = Observation + FormatMethods.FixedLengthLeft(remarks.Substring(i), " ", 75);
                            sw.WriteLine(Observation);
                            PBar_Increment();

                            i = i + 75;
                        } while (i < remarks.Length);
                    }


                    // A parameter is used for the observation ID rather than building it into the
                    // SQL text, and AddWithValue takes its type from the string value.
                    string sql_command = "SELECT * FROM ObservationReadings WHERE Observation_ID = @Observation_ID";
                    SqlCeDataAdapter adapter = new SqlCeDataAdapter(sql_command, Data.Connection);
                    adapter.SelectCommand.Parameters.AddWithValue("@Observation_ID", observation_id);
                    DataSet ds = new DataSet();
                    adapter.Fill(ds, "ObservationReadings");
                    // The DataSet is new and was filled under one name, so Tables[0] is the
                    // ObservationReadings table just loaded.
                    DataTable dtable = ds.Tables[0];
                    // The adapter is released once the rows are copied into the DataTable. The
                    // readings below are used from memory, not from an open reader.
                    adapter.Dispose();

                    // Select() with no filter returns every row as an array, which Array.Sort
                    // needs. The table's own row order is left unchanged.
                    DataRow[] readings = dtable.Select();
                    // OBSReadingsSortComparer is given this _Application, and its comparison
                    // decides the order in which the readings are written.
                    System.Array.Sort(readings, new Methods.DataRowComparers.OBSReadingsSortComparer(this));


                    for (int i = 0; i < readings.Length; i++)
                    {
                        string ObservationReading_id = readings[i]["ID"].ToString();
                        string type = readings[i]["Type"].ToString();

                        // Types are matched by exact, case-sensitive text. A reading whose Type
                        // matches none of these cases writes no reading line, but it still gets
                        // its remarks and a progress increment below.
                        switch (type)
                        {
                            case "HVD":
                                WriteHVDRecord(readings[i], sw);
                                break;
                            case "HD":
                                WriteHDRecord(readings[i], sw);
                                break;
                            case "HV":
                                WriteHVRecord(readings[i], sw);
                                break;
                            case "H":
                                WriteHRecord(readings[i], sw);
                                break;
                            case "VD":
                                WriteVDRecord(readings[i], sw);
                                break;
                            case "D":
                                WriteDRecord(readings[i], sw);
                                break;
                            case "SOR":
                                // Only the SOR and SO writers receive the segment units. The other
                                // reading writers are called with just the row and the writer.
                                WriteSORRecord(readings[i], segment_units, sw);
                                break;
                            case "SO":
                                WriteSORecord(readings[i], segment_units, sw);
                                break;
                            case "R":
                                WriteRRecord(readings[i], sw);
                                break;
                        }

                        //****  Remarks

                        WriteRemarksRecords(Data.ObservationReadings.TableID, ObservationReading_id, sw);

                        // There is one increment per reading, on top of the increments for each
                        // line written earlier, so the bar advances with the amount of data rather
                        // than by a fixed count.
                        PBar_Increment();
                    }
                }
            }
        }
    }
}
