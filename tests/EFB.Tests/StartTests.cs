/*
 * Checks the program's start state and its file commands on the single shared form: the
 * switchboard at start, new untitled books, Save As and Open, the screen-name map and loading a
 * setup from an interface item string. Every step runs on the UI thread through Ui.Run. The form
 * and its data persist from test to test, so tests that leave a screen open return to the
 * switchboard at the end.
 */
using System.Data.SqlServerCe;
using System.IO;
using Xunit;

namespace EFB.Tests
{
    /// <summary>
    /// The start as Main joins it, the file commands and the screen map.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// The program starts on first use of Ui, so the switchboard here is the screen that
        /// start-up leaves showing.
        /// </summary>
        [Fact]
        public void StartShowsTheSwitchboardWithEveryMainFormFieldOnTheOneForm()
        {
            Assert.Equal("Switchboard", Ui.Screen);
            Ui.Run(delegate
            {
                var app = Ui.App;
                Assert.Same(Ui.Form, app.MainForm);
                // Casting to each base application type checks that the MainForm seen through
                // every level is the same form.
                Assert.Same(Ui.Form, ((_Common.Survey.PELTELIN._Application)app).MainForm);
                Assert.Same(Ui.Form, ((_Common.Survey._Application)app).MainForm);
                Assert.Equal(APP.Desktop.Versioning.VersionInformation.FullVersion, app.EFB_Version_String);
            });
        }

        [Fact]
        public void NewGivesAValidFieldBookWithTheUntitledSegmentActive()
        {
            Ui.NewBook();
            Ui.Run(delegate
            {
                var app = Ui.App;
                string path = Ui.Form.EFB_Filepath;
                // A new book is written to a file whose name begins with "Untitled (".
                Assert.StartsWith("Untitled (", Path.GetFileName(path));
                Assert.True(app.Data.ValidateDatabase(path));
                SqlCeDataReader reader = app.Data.Segments.CreatePrimaryDataReader(app.ActiveSegmentID);
                Assert.True(app.Data.Read(reader));
                Assert.Equal("Untitled", app.Data.Segments.GetString(reader, "ProjectName"));
            });
        }

        [Fact]
        public void NewKeepsTheOpenUntitledBookAndForgetsItsCalibration()
        {
            Ui.NewBook();
            // D2BB0 is typed into the first book before it is replaced.
            Ui.Type("D2BB0");
            string path = Ui.Run(() => Ui.Form.EFB_Filepath);
            Ui.NewBook();
            Assert.NotEqual(path, Ui.Run(() => Ui.Form.EFB_Filepath));
            // The earlier book's file stays a valid field book after New opens a different one.
            Assert.True(Ui.Run(() => Ui.App.Data.ValidateDatabase(path)));
            // The setup typed into the new book has no calibration behind it, so no setup row 1 is
            // stored and the lookup returns an empty string.
            Ui.Type("D4NCP\rI5.12\r0");
            Assert.Equal("", Ui.Run(() => Ui.App.Data.Setups.GetPrimaryString("1", "ID")));
            // Later tests share this form, so the switchboard is shown again.
            Ui.Run(() => Ui.Form.ShowMobileControl("Switchboard", true));
        }

        [Fact]
        public void SaveAsSwitchesToTheCopyAndOpenRefusesAForeignFile()
        {
            Ui.NewBook();
            // The copy path is an unused name in the temp folder, while GetTempFileName creates a
            // real empty file that is not a field book.
            string copy = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf");
            string foreign = Path.GetTempFileName();
            Ui.Run(delegate
            {
                string path = Ui.Form.EFB_Filepath;
                int point_id = Data.AddPoint("SA1");
                // Saving onto the book's own path leaves the path and the point SA1 as they were.
                Ui.Form.SaveAsEFB(path);
                // A target inside a folder that does not exist throws, and the open book and its
                // data stay in place.
                Assert.ThrowsAny<System.Exception>(() => Ui.Form.SaveAsEFB(Path.Combine(copy, "missing", "copy.sdf")));
                Assert.Equal(path, Ui.Form.EFB_Filepath);
                Assert.Equal("SA1", Ui.App.Data.PointList.GetPrimaryString(point_id.ToString(), "PointName"));
                Ui.Form.SaveAsEFB(copy);
                Assert.Equal(copy, Ui.Form.EFB_Filepath);
                Assert.Equal("SA1", Ui.App.Data.PointList.GetPrimaryString(point_id.ToString(), "PointName"));
                // After reopening the copy, the first observation page is the segment page in the
                // form Segment:SegmentID=<id>.
                Assert.True(Ui.Form.OpenEFB(copy));
                Assert.Equal("Segment:SegmentID=" + Ui.App.ActiveSegmentID, Ui.App.OBSPages[0]);

                // Messages is cleared so that the first entry is the message from opening the
                // foreign file.
                Ui.Messages.Clear();
                Assert.False(Ui.Form.OpenEFB(foreign));
                Assert.Contains("not an EFB field book", Ui.Messages[0]);
                // The refused open leaves the copy as the open book.
                Assert.Equal(copy, Ui.Form.EFB_Filepath);
            });
        }

        [Fact]
        public void EveryScreenNameShowsItsScreen()
        {
            Ui.Run(delegate
            {
                var form = Ui.Form;
                // ControlPointFile and ControlPointSettings both map to the same settings control.
                var screens = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "Switchboard", form.HHSwitchboardControl }, { "SegmentHeader", form.HHSegmentHeaderControl },
                    { "Calibration", form.HHCalibrationControl }, { "AxisTest", form.HHAxisTestControl },
                    { "LevelTest", form.HHLevelTestControl }, { "Setup", form.HHSetupControl },
                    { "Taping", form.HHTapingControl }, { "HVDObservation", form.HHHVDObservationControl },
                    { "SORObservation", form.HHSORObservationControl }, { "Remark", form.HHRemarkControl },
                    { "Chain", form.HHChainControl }, { "ChainDirectory", form.HHChainDirectoryControl },
                    { "ControlPoint", form.HHControlPointControl }, { "ControlPointFile", form.HHControlPointSettingsControl },
                    { "ControlPointSettings", form.HHControlPointSettingsControl }, { "Comment", form.HHCommentControl },
                    { "FeatureAttribPrompt", form.HHFeatureAttribPromptControl }, { "FCBStart", form.HHFCBStart },
                    { "FCBCase1", form.HHFCBCase1 }, { "FCBCase2", form.HHFCBCase2 }, { "FCBCase3", form.HHFCBCase3 },
                    { "Search", form.HHSearchControl },
                };
                foreach (var screen in screens)
                {
                    form.ShowMobileControl(screen.Key, false);
                    Assert.Same(screen.Value, form.CurrentMobileControl);
                    Assert.True(form.CurrentMobileControl.Visible, screen.Key);
                }
                form.ShowMobileControl("Switchboard", true);
            });
        }

        [Fact]
        public void LoadInterfaceItemLoadsTheSetupOnTheSetupScreen()
        {
            Ui.NewBook();
            // The setup is tied to the taping calibration, on a new point ST7 with an instrument
            // height of 5.25.
            string setup_id = Ui.Run(() => Data.Insert(Ui.App.Data.Setups, "Calibration_ID", Ui.App.TapingCalibrationID, "Point_ID", Data.AddPoint("ST7").ToString(), "InstrumentHeight", "5.25"));
            // The item string uses the same Kind:Field=id form as the observation page entries.
            Ui.Run(() => Ui.Form.LoadInterfaceItem("Setup:SetupID=" + setup_id));
            Assert.Equal("Setup", Ui.Screen);
            Assert.Equal("ST7", Ui.Text("txtPointName"));
            Assert.Equal(setup_id, Ui.App.ActiveSetupID);
            Ui.Run(() => Ui.Form.ShowMobileControl("Switchboard", true));
        }
    }
}
