/*
 * Drives the hand-held data-entry screens as a user would, typing key strings through Ui.Type on a
 * fresh field book and then checking the screen's fields, the message bar and the rows saved to
 * the book's tables. Every test starts from Ui.NewBook, either directly or through the chain SetUp
 * → Calibrated → NewBook, so each one builds on a calibration and, for SetUp, a setup on CP1.
 * Ui.Form and Ui.App are static and shared, so screen reads run through Ui.Run, except the Text
 * helper, which callers wrap themselves. Rows reads a table straight from the book's data object
 * to show what a save actually wrote.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using Xunit;

namespace EFB.Tests
{
    /// <summary>
    /// The hand-held data-entry jobs, each typed on a new field book, and the rules they rest on.
    /// </summary>
    public class HandHeldTests
    {
        /// <summary>
        /// The current screen's message bar text.
        /// </summary>
        private static string Bar()
        {
            // Runs through Ui.Run so it can be called from the test thread, and reads whichever
            // screen is current at that moment.
            return Ui.Run(() => Ui.Form.CurrentMobileControl.Controls["txtMessageBar"].Text);
        }

        /// <summary>
        /// A field's text on the current screen (call on the UI thread).
        /// </summary>
        private static string Text(string name)
        {
            // Not wrapped in Ui.Run, so callers put it inside one. A name missing from the screen
            // makes the string indexer return null and the .Text access throw.
            return Ui.Form.CurrentMobileControl.Controls[name].Text;
        }

        /// <summary>
        /// The named columns of every row of a table in id order, each row joined with "|".
        /// </summary>
        private static List<string> Rows(string table, string columns)
        {
            // The table is found by reflection over non-public instance fields of the data object,
            // so the name must match such a field exactly. A wrong name makes GetField return null
            // and the GetValue call throw.
            return Ui.Run(delegate
            {
                var data = Ui.App.Data;
                var t = (_Common.Survey.ApplicationData.ApplicationDataTable)data.GetType().GetField(table, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(data);
                List<string> values = new List<string>();
                // Columns are split on commas with no trimming, so the list must not contain
                // spaces. For example "ProjectName,Units" on a segment row gives "JOB 7|METRIC".
                SqlCeDataReader reader = t.CreatePrimaryDataReader();
                while (data.Read(reader)) values.Add(string.Join("|", System.Array.ConvertAll(columns.Split(','), c => t.GetString(reader, c))));
                // The reader is closed only after the loop ends, so an exception while reading
                // leaves it open.
                data.CloseAndDispose(reader);
                // An empty table gives an empty list, which the refusal tests check with
                // Assert.Empty.
                return values;
            });
        }

        [Fact]
        public void SegmentHeaderSavesNameAndUnits()
        {
            Ui.NewBook();
            Ui.Type("D1");
            Assert.Equal("SegmentHeader", Ui.Form.CurrentMobileControlName);
            // The assertions below tie the typed name and unit choice 0 to the saved values JOB 7
            // and METRIC.
            Ui.Type("NJOB 7\rU0\r1");
            Assert.Equal(new[] { "JOB 7|METRIC" }, Rows("Segments", "ProjectName,Units"));
            // Checks that the screen still shows the values after the keys that saved them.
            Assert.Equal("JOB 7|METRIC", Ui.Run(() => Text("txtSegmentName") + "|" + Text("cboUnits")));
        }

        [Fact]
        public void CalibrationTakesFactorsFromTheModel()
        {
            Ui.NewBook();
            // The key string ends in 0, and Bar then reads Saved. The make and model keys yield
            // LEICA TCR705.
            Ui.Type("D2T75\rP29.9\rW012\rOABC\rNDEF\rRGHI JKL\rBBISN5\r0");
            Assert.Equal("MSG> Saved", Bar());
            // EDMError, EDMppm and StadiaFactor are never typed, so 2|2|100 come from the chosen
            // model. Last() is used because a new book already holds one calibration row, as
            // ScreensRefuseHarmlessMistakesAndSaveNothing shows with Assert.Single.
            Assert.Equal("75|29.9|012|ABC|DEF|GHI|JKL|LEICA|TCR705|SN5|2|2|100", Rows("Calibrations", "Temperature,Pressure,WeatherCode,OPR,REC,RD1,RD2,Make,Model,SerialNo,EDMError,EDMppm,StadiaFactor").Last());
        }

        /// <summary>
        /// A new field book with a saved calibration (keys after the make, e.g. "A" for an axis
        /// test), left on the screen the save opened.
        /// </summary>
        private static void Calibrated(string keys)
        {
            Ui.NewBook();
            // The keys go between the make keys "BB" and the final 0. With "A" the save opens
            // AxisTest, with "L" it opens LevelTest, and with "" the caller's next keys carry on
            // from the opened screen.
            Ui.Type("D2BB" + keys + "0");
        }

        [Fact]
        public void AxisTestSavesBothFacesAndWritesTheResultsRemark()
        {
            // The calibration saved here is the book's second, so its ID is 2, which the axis-test
            // filter below relies on.
            Calibrated("A");
            Assert.Equal("AxisTest", Ui.Form.CurrentMobileControlName);
            // Each face's horizontal and vertical angles are followed by a 0 that saves them.
            Ui.Type("H0 00 05\rV90 00 03\r0H180 00 07\rV269 59 59\r0");
            // Only rows for calibration 2 are kept. Leading zeros are dropped, so "0 00 05" is
            // stored as 0|0|5.
            Assert.Equal(new[] { "2|D|0|0|5|90|0|3", "2|R|180|0|7|269|59|59" }, Rows("AxisTests", "Calibration_ID,TelescopeOrient,HorizDeg,HorizMin,HorizSec,VertDeg,VertMin,VertSec").Where(r => r.StartsWith("2|")));
            // Saving the test also adds a remark, and its text starts with "Axis Test".
            Assert.StartsWith("Axis Test", Rows("Remarks", "Comment").Last());
        }

        [Fact]
        public void LevelTestSavesFourRodReadings()
        {
            Calibrated("L");
            Assert.Equal("LevelTest", Ui.Form.CurrentMobileControlName);
            // Rod readings A to D are saved as typed, so 1.3 stays 1.3 in the table.
            Ui.Type("A1.234\rB1.456\rC1.3\rD1.522\r0");
            Assert.Equal("MSG> Peg Test OK", Bar());
            Assert.Equal(new[] { "1.234|1.456|1.3|1.522" }, Rows("LevelTests", "Setup1RodA,Setup1RodB,Setup2RodA,Setup2RodB"));
        }

        /// <summary>
        /// A new field book with a calibration and a setup on CP1, left on the Switchboard.
        /// </summary>
        private static void SetUp()
        {
            Calibrated("");
            // The point is typed as the prefix CP, and the save turns it into CP1. The height is
            // 5.12, and the reference name "IRON ROD" is stored with an underscore as IRON_ROD.
            Ui.Type("\r4NCP\rI5.12\rBIRON ROD\rFIR\rO0\r");
        }

        [Fact]
        public void SetupSavesThePointAndAddsItToThePointList()
        {
            SetUp();
            Assert.Equal(new[] { "5.12" }, Rows("Setups", "InstrumentHeight"));
            // The setup's point enters the point list with role measured and a count of 1.
            Assert.Equal(new[] { "CP1|IRON_ROD|IR|measured|1" }, Rows("PointList", "PointName,PointRefName,FeatureCode,Role,Count"));
            // A modify answered No leaves the setup as it was, and the next save is a plain one.
            Ui.Run(delegate { Ui.Form.LoadInterfaceItem("Setup:SetupID=1", true); Ui.Form.ActivateCurrentMobileControl(true); });
            // Answers the question the next key raises. The shared answer is then set back to Yes
            // so that later prompts are not refused.
            Ui.Answer = "No";
            Ui.Type("6");
            Ui.Answer = "Yes";
            Ui.Type("I2\r0");
            // The first row keeps an empty Modified flag and the new row with height 2 is a plain
            // save, so both show an empty second column.
            Assert.Equal(new[] { "5.12|", "2|" }, Rows("Setups", "InstrumentHeight,Modified"));
        }

        /// <summary>
        /// Focuses a field the way a tap on it does (fields with no hotkey).
        /// </summary>
        private static void Tap(string name)
        {
            // Focus moves away from the previously focused field, so that field's leave handling
            // runs, as the chain test relies on.
            Ui.Run(() => Ui.Form.CurrentMobileControl.Controls[name].Focus());
        }

        /// <summary>
        /// Null columns read as empty strings, so a reading with no Deleted or Modified value ends
        /// in "||".
        /// </summary>
        private const string Reading = "Type,TelescopeOrient,HorizDeg,HorizMin,HorizSec,VertDeg,VertMin,VertSec,Distance,DistanceType,TargetHeight,Deleted,Modified";

        [Fact]
        public void HvdObservationSavesEachModeOnBothFacesAndTheNextName()
        {
            SetUp();
            Ui.Type("5NCP\rH123 45 12\rV89 59 50\rD245.12\rT5\r0");
            // The second entry has no distance and is stored as an HV reading on face R. It keeps
            // the target height 5 from the first entry.
            Ui.Type("8MH303 45 10\rV270 0 12\r0");
            Assert.Equal("CP3", Ui.Run(() => Text("txtPointName")));
            Assert.Equal(new[] { "HVD|D|123|45|12|89|59|50|245.12|S|5||", "HV|R|303|45|10|270|0|12|||5||" }, Rows("ObservationReadings", Reading));
            // Each saved name joins the point list in order after the setup's CP1.
            Assert.Equal(new[] { "CP1", "CP2", "CP3" }, Rows("PointList", "PointName"));
        }

        [Fact]
        public void HvdObservationModifyDeleteAndUndelete()
        {
            SetUp();
            // 6 on the reloaded eccentric reading with nothing changed adds no row.
            Ui.Type("5NCP\rH10 0 0\rV90 0 0\rD50\rT5\rE1.5L\r0126T6\r6");
            // Deletes the currently shown reading, which is the copy with target height 6.
            Ui.Type("3");
            // The reloaded original is flagged Modified True, and its replacement is the one
            // marked Deleted.
            Assert.Equal(new[] { "HVD|D|10|0|0|90|0|0|50|S|5||True", "HVD|D|10|0|0|90|0|0|50|S|6|True|" }, Rows("ObservationReadings", Reading));
            // Deleting also drops the deleted reading's page from the paging list.
            Assert.DoesNotContain("Observation:ObservationID=1,ReadingID=2", Ui.Run(() => new List<string>(Ui.App.OBSPages)));
            Ui.Run(() => Ui.Form.HHHVDObservationControl.PageUnDelete());
            // Undeleting clears Deleted on both the reading and its observation.
            Assert.Equal("False", Rows("ObservationReadings", "Deleted").Last());
            Assert.Equal(new[] { "False" }, Rows("Observations", "Deleted"));
            Ui.Type("\r54");
            // The name shown after these keys is still CP2, so no new point was consumed by the
            // delete and undelete.
            Assert.Equal("CP2", Ui.Run(() => Text("txtPointName")));
        }

        [Fact]
        public void HvdObservationReUseRollAndPositionSet()
        {
            SetUp();
            Ui.Type("5NCP\rH10 0 0\rV90 0 0\rD50\rT5\r0");
            // A second set is typed on the same observation, and the message bar is tapped so the
            // last field is left before the save.
            Ui.Type("7H20 0 0\rV90 0 0\rD60\rP");
            Tap("txtMessageBar");
            Ui.Type("0");
            // Both sets belong to observation 1, numbered as positions 1 and 2.
            Assert.Equal(new[] { "1|1", "1|2" }, Rows("ObservationReadings", "Observation_ID,PositionNo"));
            Ui.Type("4");
            // The position set does not take a new point name, so CP2 is still offered.
            Assert.Equal("CP2", Ui.Run(() => Text("txtPointName")));
        }

        [Fact]
        public void TapingSavesAShotFromTheOccupiedPoint()
        {
            SetUp();
            // A feature code on the blank page gives the feature's defaults.
            Ui.Type("5NCP\rH10 0 0\rV90 0 0\rD50\rT5\r0\r9FIR\r");
            Assert.Equal("P|G|1", Ui.Run(() => Text("cboGeometry") + "|" + Text("cboAttribute") + "|" + Text("cboZone")));
            // The shot is taken from occupied point CP1 with backsight CP2 and a horizontal
            // distance of 12.5.
            Ui.Type("NTP\rOCP1\rBCP2\rHHD12.5\r0");
            Assert.Equal("MSG> Saved", Bar());
            // Taping adds a setup row of its own, with calibration 1 and instrument height 0.
            Assert.Equal("1|0", Rows("Setups", "Calibration_ID,InstrumentHeight").Last());
            // Skip(1) drops the HVD reading from the first shot. The tape shot is stored as an H
            // reading at 0 and an HD reading at 90 with the distance.
            Assert.Equal(new[] { "H|0|", "HD|90|12.5" }, Rows("ObservationReadings", "Type,HorizDeg,Distance").Skip(1));
            // The new point takes the prefix TP and becomes TP1.
            Assert.Equal("TP1", Rows("PointList", "PointName").Last());
        }

        [Fact]
        public void ChainTakesShotsOfItsPrefixAndJumpsBack()
        {
            SetUp();
            // Defines chain EP with list CP1 and prefix CP, then takes a CP shot. The final J
            // jumps from the observation to the chain.
            Ui.Type("8NEP\rFEP\rLCP1\rPCP\r\r5NCP\rH10 0 0\rV90 0 0\rD50\rT5\r0J");
            // The shot CP2 has been added to the chain, so the shorthand reads CP1-2 and expands
            // to CP1,CP2.
            Assert.Equal(new[] { "EP1|CP|EP|CP1-2|CP1,CP2|True" }, Rows("Chains", "Name,PointPrefix,FeatureCode,ShorthandList,ExpandedList,ActiveEdit"));
            Assert.Equal("Chain", Ui.Form.CurrentMobileControlName);
            Assert.Equal("EP1", Ui.Run(() => Text("txtChainName")));
            // Leaving the tapped name field without typing puts the name back.
            Tap("txtChainName");
            Tap("txtFeature");
            Assert.Equal("EP1|CP", Ui.Run(() => Text("txtChainName") + "|" + Text("txtPoint")));
            Tap("txtMessageBar");
            // J pressed on the chain screen jumps back to the observation screen.
            Ui.Type("J");
            Assert.Equal("HVDObservation", Ui.Form.CurrentMobileControlName);
        }

        [Fact]
        public void RemarksAttachToSegmentCalibrationSetupAndObservation()
        {
            SetUp();
            Ui.Type("D1\r7RON SEGMENT\r0\r2BB0\r7RON CALIBRATION\r0\r4NCP\rI1.5\r0\r7RON SETUP\r0\r5NCP\rH1\rV90\rD5\rT5\r0\r7RON SHOT\r0");
            // The "ON " filter keeps only the remarks typed here and leaves out ones the book or
            // the saves add on their own.
            Assert.Equal(new[] { "51|ON SEGMENT", "63|ON CALIBRATION", "92|ON SETUP", "111|ON SHOT" }, Rows("Remarks", "XRef_ID,Comment").Where(r => r.Contains("ON ")));
        }

        [Fact]
        public void CommentsAreSavedWithTheirRecord()
        {
            Ui.NewBook();
            Ui.Type("D2BBCWINDY\r0\r4NCP\rI1\rCON ROD\r0\r5NCP\rH1\rV90\rD5\rT5\rCLOOSE\r0");
            Assert.Equal("WINDY", Rows("Calibrations", "Comment").Last());
            // A comment typed on a setup or observation screen is stored on that record's point in
            // the point list.
            Assert.Equal(new[] { "CP1|ON ROD", "CP2|LOOSE" }, Rows("PointList", "PointName,Comment"));
        }

        [Fact]
        public void FeatureCodeBuilderFillsTheCallersFeatureField()
        {
            Calibrated("");
            Ui.Type("\r4Q");
            Assert.Equal("FCBStart", Ui.Form.CurrentMobileControlName);
            // Picks the second code type, and Enter moves the builder on to its next page.
            Ui.Run(() => ((ListBox)Ui.Form.CurrentMobileControl.Controls["lstFeatureCodes"]).SelectedIndex = 1);
            Ui.Type("\r");
            Assert.Equal("FCBCase1", Ui.Form.CurrentMobileControlName);
            Ui.Run(() => ((ListBox)Ui.Form.CurrentMobileControl.Controls["listBox1"]).SelectedIndex = 1);
            Ui.Type("\r");
            // Choosing on the last page returns to the setup screen and writes the code into its
            // feature field.
            Assert.Equal("PP-STEEL", Ui.Run(() => Text("txtFeature")));
            Ui.Type("Q");
            Ui.Run(() => ((ListBox)Ui.Form.CurrentMobileControl.Controls["lstFeatureCodes"]).SelectedIndex = 3);
            // The fourth type asks for a value, here 102.5, before the code is stored.
            Ui.Type("\r102.5\r");
            Ui.Run(() => ((Button)Ui.Form.CurrentMobileControl.Controls["btnStore"]).PerformClick());
            Ui.Type("O");
            // The built code keeps a trailing space, which is part of the expected text.
            Assert.Equal("MH-102.5 ", Ui.Run(() => Text("txtFeature")));
        }

        /// <summary>
        /// The settings file ships CEFBMode true, so a code whose defaults differ from the
        /// setup's point asks which to take.
        /// </summary>
        [Fact]
        public void FeatureAttributePromptTakesTheCodesDefaults()
        {
            Calibrated("");
            Ui.Type("\r4NCP\rZZFPP\r");
            Assert.Equal("FeatureAttribPrompt", Ui.Form.CurrentMobileControlName);
            // Takes the code's defaults at the prompt, then returns to the setup screen with the
            // point name unchanged.
            Ui.Type("AO");
            Assert.Equal("Setup", Ui.Form.CurrentMobileControlName);
            Assert.Equal("CP1|P|G|1", Ui.Run(() => Text("txtPointName") + "|" + Text("cboGeometry") + "|" + Text("cboAttribute") + "|" + Text("cboZone")));
        }

        [Fact]
        public void ControlPointFileHeaderAndControlPoints()
        {
            Ui.NewBook();
            Ui.Type("CHPCTLPROJ\rUSNV0");
            // Only the project name is typed as a word. The remaining header fields come from the
            // unit and code choices made by the keys.
            Assert.Equal("CTLPROJ|F|0901|NAD27|NGVD29", Rows("ControlPointFiles", "ProjectName,Units,StatePlaneCode,NAD,NGVD").Last());
            Ui.Type("\rANMON\rX500000\rY1200000\rE12.345\r");
            // ErrX has no hotkey, so it is reached by a tap.
            Tap("txtErrX");
            Ui.Type("0.01\r0");
            Assert.Equal(new[] { "500000|1200000|12.345|0.01" }, Rows("ControlPoints", "X,Y,Z,ErrX"));
            // The control point is named with prefix MON, becomes MON1, and enters the point list
            // with role control point.
            Assert.Equal("MON1|control point", Rows("PointList", "PointName,Role").Last());
        }

        [Fact]
        public void PagingGoesThroughTheBookInEntryOrder()
        {
            SetUp();
            Ui.Type("5NCP\rH10 0 0\rV90 0 0\rD50\rT5\r0\r7RLAST\r0");
            List<string> pages = new List<string>();
            for (int i = 0; i < 6; i++)
            {
                Ui.Type("1");
                pages.Add(Ui.Form.CurrentMobileControlName);
            }
            // Key 1 steps back through pages in entry order from the last saved page, the remark.
            // From the segment header it wraps round to the remark and then to the observation
            // again.
            Assert.Equal(new[] { "HVDObservation", "Setup", "Calibration", "SegmentHeader", "Remark", "HVDObservation" }, pages);
            Ui.Type("2");
            // Key 2 steps forward, so from the observation it returns to the remark.
            Assert.Equal("Remark", Ui.Form.CurrentMobileControlName);
        }

        [Fact]
        public void PointNamesAreParsedAndLimited()
        {
            SetUp();
            Ui.Run(delegate
            {
                var attributes = new _Common.Survey._Application.PointAttributes();
                string message;
                // A bare prefix returns no error and offers the next free number, CP2, because CP1
                // exists.
                Assert.Equal("", Ui.App.GetValidPointNameAndAttributes("CP", out attributes, out message));
                Assert.Equal("CP2 New Point name", attributes.point_name + " " + message);
                // Leading zeros in the number are ignored, so CP01 finds the existing CP1 with its
                // reference name.
                Assert.Equal("", Ui.App.GetValidPointNameAndAttributes("CP01", out attributes, out message));
                Assert.Equal("CP1 IRON_ROD Existing Name", attributes.point_name + " " + attributes.ref_name + " " + message);
                Assert.Equal("Doesn't exist!", Ui.App.GetValidPointNameAndAttributes("CP9", out attributes, out message));
                // A name that starts with a digit, or has letters after the number, is rejected.
                Assert.Equal("Invalid Point Name", Ui.App.GetValidPointNameAndAttributes("1CP", out attributes, out message));
                Assert.Equal("Invalid Point Name", Ui.App.GetValidPointNameAndAttributes("CP1A", out attributes, out message));
                Assert.Equal("CP2", Ui.App.IncrementPointValue("CP1"));
            });
        }

        [Fact]
        public void ShorthandChainListsExpandExistingPointsWithGaps()
        {
            SetUp();
            Ui.Type("5NCP\rH10 0 0\rV90 0 0\rD50\rT5\r0");
            Ui.Run(delegate
            {
                // Items are upper-cased and trimmed, an empty item becomes GAP, and a range
                // expands through its points.
                Assert.Equal("CP1,CP2,GAP,CP1", Ui.App.GetExpandedChainList("cp1-2,, CP1"));
                // A range only expands to points that exist, so CP1-5 stops at CP2.
                Assert.Equal("CP1,CP2", Ui.App.GetExpandedChainList("CP1-5"));
                Assert.Equal("No prefix defined", Assert.ThrowsAny<System.Exception>(() => Ui.App.GetExpandedChainList("1-2")).Message);
                // A range whose two ends have different prefixes is rejected.
                Assert.StartsWith("Bad shorthand entry", Assert.ThrowsAny<System.Exception>(() => Ui.App.GetExpandedChainList("CP1-DP2")).Message);
            });
        }

        [Fact]
        public void RodReadingsMustBeInRangeAndOrder()
        {
            Calibrated("L");
            // The arguments are the field being checked, then the U, X and L values. They are
            // called here outside Ui.Run.
            Assert.Equal("", Ui.App.ValidateRodReadings("X", "3", "2", "1"));
            // 31 is rejected as too large and -1 as too small.
            Assert.Equal("Error: Too Large!", Ui.App.ValidateRodReadings("U", "31", "", ""));
            Assert.Equal("Error: Too Small!", Ui.App.ValidateRodReadings("L", "3", "2", "-1"));
            // X=3 against U=2 breaks the order, as does L=2.5 against X=2 on the next check.
            Assert.Equal("Error: X >= U", Ui.App.ValidateRodReadings("X", "2", "3", ""));
            Assert.Equal("Error: L >= X", Ui.App.ValidateRodReadings("L", "3", "2", "2.5"));
            Assert.Equal("Error: Not a Number!", Ui.App.ValidateRodReadings("U", "A", "2", "1"));
            Ui.Type("A31\rB1\rC2.\r");
            // The out-of-range 31 is cleared from the field, and "2." is shown as "2.000 " with a
            // trailing space.
            Assert.Equal("|2.000 ", Ui.Run(() => Text("txtRodA") + "|" + Text("txtRodC")));
            Ui.Type("0");
            // With rod A empty the save is refused and no row is written.
            Assert.Equal("MSG> Incomplete Data!", Bar());
            Assert.Empty(Rows("LevelTests", "ID"));
        }

        [Fact]
        public void AnglesOutOfRangeAreClearedAndNotSaved()
        {
            SetUp();
            Ui.Type("5NCP\rH10 75 0\r");
            // 75 minutes is refused and the whole horizontal field is cleared.
            Assert.Equal("|MSG> ERROR Horz. Min.", Ui.Run(() => Text("txtHorizontal") + "|" + Text("txtMessageBar")));
            Ui.Type("H360\r");
            // 360 degrees is out of range as well.
            Assert.Equal("MSG> ERROR Horz. Deg.", Bar());
            Ui.Type("V90 0 60\r");
            // 60 seconds is refused, so the zenith field is cleared.
            Assert.Equal("|MSG> ERROR Vert. Sec.", Ui.Run(() => Text("txtZenith") + "|" + Text("txtMessageBar")));
            Ui.Type("D50\rT5\r0");
            // The angles were cleared, so the save reports missing values and writes no reading.
            Assert.Equal("MSG> Missing HVD", Bar());
            Assert.Empty(Rows("ObservationReadings", "ID"));
        }

        [Fact]
        public void ScreensRefuseHarmlessMistakesAndSaveNothing()
        {
            Ui.NewBook();
            Ui.Type("D20");
            // A calibration with no make is refused, leaving only the book's starting calibration
            // row.
            Assert.Equal("MSG> ERROR No Brand!", Bar());
            Assert.Single(Rows("Calibrations", "ID"));
            Ui.Type("BB0\r4NCP\r0");
            // A setup with no instrument height is refused.
            Assert.Equal("MSG> ERR No I: value!", Bar());
            Ui.Type("\r5NABCDEFGH\r");
            // An eight-letter prefix is refused and the name field is cleared.
            Assert.Equal("|MSG> Prefix Too Long!", Ui.Run(() => Text("txtPointName") + "|" + Text("txtMessageBar")));
            Ui.Type("NABCDEFG12\r");
            // A seven-letter prefix followed by two digits is refused as a whole name.
            Assert.Equal("|MSG> Point Name Too Long!", Ui.Run(() => Text("txtPointName") + "|" + Text("txtMessageBar")));
            Ui.Type("\r8NEP\rLCP1\r0");
            // No setup was saved, so CP1 is not in the point list and the chain's list is refused.
            Assert.Equal("MSG> No Point List!", Bar());
            Assert.StartsWith("Not all the requested points exist", Ui.Messages.Last());
            Assert.Empty(Rows("Setups", "ID"));
        }

        [Fact]
        public void SearchForAPointStopsAtTheRemarksOfItsOwnReadings()
        {
            SetUp();
            // CP2's observation 1 has readings 1 and 2, CP3's observation 2 reading 3 with the
            // remark, CP4's observation 3 reading 4.
            Ui.Type("5NCP\rH10 0 0\rV90 0 0\rD50\rT5\r07H11 0 0\rV90 0 0\rD50\r08H20 0 0\rV90 0 0\rD60\r0\r7RCP3 REMARK\r0\r\r5NCP\rH30 0 0\rV90 0 0\rD70\rT5\r0");
            // Runs the same search for CP3, which has the remark, and for CP4, which does not.
            foreach (string point in new[] { "CP3", "CP4" })
            {
                Ui.Type("\rD0N" + point + "\r\rD4");
                List<string> screens = new List<string>();
                for (int i = 0; i < 8; i++)
                {
                    Ui.Type("2");
                    // Eight steps forward from the search result are enough to pass the point's
                    // own readings.
                    screens.Add(Ui.Screen);
                }
                Assert.Equal(point == "CP3", screens.Contains("Remark"));
            }
            Ui.Type("\rD0A\r");
        }

        [Fact]
        public void PagesRebuiltOnOpenAreThoseTheSavesAdded()
        {
            SetUp();
            Ui.Type("5NCP\rH10 0 0\rV90 0 0\rD50\rT5\r07H11 0 0\rV90 0 0\rD50\r08H20 0 0\rV90 0 0\rD60\r0\r7RCP3 REMARK\r0");
            // Records the page list as the saves built it, before any reopening.
            List<string> entered = Ui.Run(() => new List<string>(Ui.App.OBSPages.Cast<string>()));
            // The remark typed after the third observation is the last page added.
            Assert.Equal("Observation:ObservationID=3,RemarkID=1", entered.Last());
            // Reopening the same book rebuilds the list from the tables, and it must match the one
            // the saves built.
            Assert.Equal(entered, Ui.Run(delegate { Ui.Form.OpenEFB(Ui.Form.EFB_Filepath); return new List<string>(Ui.App.OBSPages.Cast<string>()); }));
        }
    }
}
