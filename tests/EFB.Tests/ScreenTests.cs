/*
 * Drives the hand-held screens by typing key strings through the form on the UI thread, then
 * checks the screen name, field texts, the message bar and the stored reading rows. Each test
 * first calls NewBookWithSetup, so it starts on the switchboard with point CP1 set up in a new
 * untitled book. Every test ends by typing a return.
 */
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EFB.Tests
{
    /// <summary>
    /// The SOR observation, text prompt, search and chain directory screens.
    /// </summary>
    public class ScreenTests
    {
        /// <summary>
        /// A new field book with a calibration and an active setup on point CP1.
        /// </summary>
        private static void NewBookWithSetup()
        {
            // The calibration is tied to the book's active segment, and the setup links that
            // calibration to a new point CP1; Data.Insert hands back the new row's ID as a string.
            Ui.NewBook();
            Ui.Run(delegate
            {
                var app = Ui.App;
                string calibration_id = Data.Insert(app.Data.Calibrations, "Segment_ID", app.ActiveSegmentID);
                app.ActiveSetupID = Data.Insert(app.Data.Setups, "Calibration_ID", calibration_id, "Point_ID", Data.AddPoint("CP1").ToString());
                // Pages are loaded only after ActiveSetupID is set, so they are built with the new
                // setup in place.
                app.LoadOBSPages();
                Ui.Form.ShowMobileControl("Switchboard", true);
            });
        }

        [Fact]
        public void SorReadingIsSavedAndShownAgainByPaging()
        {
            NewBookWithSetup();
            Ui.Type("D6");
            Assert.Equal("SORObservation", Ui.Screen);
            // Each value is closed by a return and the final 0 saves. The offset 3.2L is stored as
            // -3.2, and LowerHair comes from L4.5.
            Ui.Type("NEP\rS1234.5\rO3.2L\rU5.5\rX5\rL4.5\r0");
            Assert.Equal("MSG> Saved", Ui.Text("txtMessageBar"));
            Ui.Run(delegate
            {
                var app = Ui.App;
                SqlCeDataReader reader = app.Data.ObservationReadings.CreatePrimaryDataReader(app.ActiveReadingID);
                Assert.True(app.Data.Read(reader));
                Assert.Equal("SOR", app.Data.ObservationReadings.GetString(reader, "Type"));
                Assert.Equal(1234.5, app.Data.ObservationReadings.GetDouble(reader, "Station"));
                Assert.Equal(-3.2, app.Data.ObservationReadings.GetDouble(reader, "Offset"));
                Assert.Equal(4.5, app.Data.ObservationReadings.GetDouble(reader, "LowerHair"));
            });
            // On the SOR screen, the stored station 1234.5 reads back as 12+34.50 and the offset
            // -3.2 as 3.20 L. Point name EP was saved as EP1.
            Ui.Type("12");
            Assert.Equal("SORObservation", Ui.Screen);
            Assert.Equal("EP1", Ui.Text("txtPointName"));
            Assert.Equal("12+34.50", Ui.Text("txtStation"));
            Assert.Equal("3.20 L", Ui.Text("txtOffset"));
            Ui.Type("\r");
        }

        [Fact]
        public void SorRefusesRodReadingsOutOfOrder()
        {
            NewBookWithSetup();
            // Counting pages first shows that the refused reading adds no page.
            int pages = Ui.Run(() => Ui.App.OBSPages.Count);
            // The upper reading U1 is below the middle X2, so the save is refused with the U <= X
            // message.
            Ui.Type("D6NEP\rU1\rX2\rL3\r0");
            Assert.Equal("MSG> Error: U <= X", Ui.Text("txtMessageBar"));
            Assert.Equal(pages, Ui.Run(() => Ui.App.OBSPages.Count));
            Ui.Type("\r");
        }

        [Fact]
        public void TextPromptAppendsTheValueToTheFeatureCode()
        {
            NewBookWithSetup();
            Ui.Type("D6Q");
            Ui.Run(delegate
            {
                // No typed key picks a feature code here, so the private list on the FCB start
                // screen is read by reflection and TREE is selected.
                ListBox list = (ListBox)typeof(_Common.Survey.PELTELIN.MainForm.MobileControls.FCB.Start).GetField("lstFeatureCodes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ui.Form.HHFCBStart);
                list.SelectedIndex = list.FindString("TREE");
            });
            Ui.Type("\r");
            Assert.Equal("FCBCase2", Ui.Screen);
            // A bare return leaves the prompt on FCBCase2.
            Ui.Type("\r");
            Assert.Equal("FCBCase2", Ui.Screen);
            Ui.Type("12IN\r");
            Assert.Equal("SORObservation", Ui.Screen);
            // The typed value is joined to the code with a hyphen: TREE and 12IN give TREE-12IN.
            Assert.Equal("TREE-12IN", Ui.Text("txtFeature"));
            Ui.Type("\r");
        }

        [Fact]
        public void SearchByPointNameMakesPagingSkipOtherPoints()
        {
            NewBookWithSetup();
            // Two readings are saved with the name EP, which become EP1 and EP2; D0 then opens the
            // search screen.
            Ui.Type("D6NEP\rS10\rO1\r0\rD6NEP\rS20\rO2\r0\rD0");
            Assert.Equal("Search", Ui.Screen);
            Ui.Type("NEP1\r\r");
            Assert.Equal("N", Ui.App.SearchType);
            Assert.Equal("EP1", Ui.App.SearchName);
            var seen = new List<string>();
            Ui.Type("D4");
            // Each 2 moves one page, and a name is recorded only when the page shown is an SOR
            // reading.
            for (int i = 0; i < 4; i++)
            {
                Ui.Type("2");
                if (Ui.Screen == "SORObservation") seen.Add(Ui.Text("txtPointName"));
            }
            Assert.Contains("EP1", seen);
            Assert.DoesNotContain("EP2", seen);
            Ui.Type("\rD0A\r");
            Assert.Equal("A", Ui.App.SearchType);
        }

        [Fact]
        public void ChainDirectoryOpensTheChosenChain()
        {
            NewBookWithSetup();
            Ui.Type("D87");
            Assert.Equal("ChainDirectory", Ui.Screen);
            Assert.Equal("MSG> No Chains!", Ui.Text("txtMessageBar"));
            // The chain is written straight into the data, after the directory has already
            // reported that it has none.
            string chain_id = Ui.Run(() => Data.Insert(Ui.App.Data.Chains, "Segment_ID", Ui.App.ActiveSegmentID, "Name", "CH9", "FeatureCode", "EP"));
            Ui.Type("C7\r");
            Assert.Equal("Chain", Ui.Screen);
            Assert.Equal("CH9", Ui.Text("txtChainName"));
            Ui.Type("\r");
        }
    }
}
