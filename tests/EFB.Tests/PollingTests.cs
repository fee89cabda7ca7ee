using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using Xunit;

namespace EFB.Tests
{
    /// <summary>
    /// A reading from the instrument (key 9) against the stand-in of stubs/instrument, one make
    /// and model per driver, chosen by a saved calibration.
    /// </summary>
    public class PollingTests
    {
        private const string Values = "--hz \"123 45 10\" --zenith \"271 29 45\" --sd ";

        /// <summary>
        /// Starts the stand-in with the values and sets every model's port to its pty.
        /// </summary>
        private static Process Instrument(string args)
        {
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "instrument", "instrument.py");
            ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + script + "\" " + args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            Process process = Process.Start(info);
            string port = process.StandardOutput.ReadLine();
            Ui.Run(delegate
            {
                foreach (XmlElement node in Ui.App.Settings_XML.SelectNodes("/EFBMetaData/HandheldForms/Calibration/Make/Model/CommParameters"))
                    node.SetAttribute("port_name", port);
            });
            return process;
        }

        /// <summary>
        /// Types the keys, then presses 9 and waits until the current screen's shot has ended.
        /// </summary>
        private static void Shoot(string keys)
        {
            Ui.Type(keys + "9");
            FieldInfo polling = Ui.Run(() => Ui.Form.CurrentMobileControl.GetType()).GetField("Polling", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < 100 && Ui.Run(() => polling.GetValue(Ui.Form.CurrentMobileControl) != null); i++) Thread.Sleep(100);
        }

        private static string Fields(params string[] names)
        {
            return string.Join("|", Array.ConvertAll(names, Ui.Text));
        }

        /// <summary>
        /// A calibration with an axis test is saved for the model (picked with its keys, on a
        /// book in the units chosen by the header keys), which opens the axis test screen; there
        /// and then on the HVD screen (mode HVD) key 9 takes the stand-in's reading.
        /// </summary>
        [Theory]
        [InlineData("", "B", "328.084ft", "328.084 S")]     // TOPCON GTS-230: TopconGTS
        [InlineData("", "BB", "328.084ft", "328.084 S")]    // LEICA TCR705: LeicaTPS_GSI
        [InlineData("U", "BBM", "100m", "100.000 S")]       // LEICA TCRP1201: LeicaTPS_GeoCom, metric book
        [InlineData("", "BBB", "328.084ft", "328.084 S")]   // SOKKIA SET530R: SOKKIA_SET_Series
        public void KeyNineFillsTheInstrumentsReading(string units_keys, string model_keys, string sd, string shown)
        {
            using (Process instrument = Instrument(Values + sd))
            {
                try
                {
                    Ui.NewBook();
                    if (units_keys != "") Ui.Type("D1" + units_keys + "0\r");
                    Shoot("D2A" + model_keys + "0");
                    Assert.Equal("123 45 10|271 29 45|R", Fields("txtHorizontal", "txtVertical", "txtTelescopeFace"));
                    Shoot("\rD5");
                    Assert.Equal("HVD", Ui.Text("cboMode"));
                    Assert.Equal("123 45 10|271 29 45|R|" + shown, Fields("txtHorizontal", "txtZenith", "cboTelescopeFace", "txtDistance"));
                }
                finally { instrument.Kill(); }
            }
        }

        /// <summary>
        /// A new calibration clears the HVD page of the reading just saved, so key 9 takes a
        /// new one there rather than answering "Already Recorded".
        /// </summary>
        [Fact]
        public void KeyNineShootsAgainAfterANewCalibration()
        {
            using (Process instrument = Instrument(Values + "328.084ft"))
            {
                try
                {
                    Ui.NewBook();
                    Ui.Type("D2B0\r4NCP\rI1\r0\r5NCP\rH1\rV90\rD5\rT5\r0\rD2B0");
                    Shoot("\rD5");
                    Assert.Equal("123 45 10", Ui.Text("txtHorizontal"));
                }
                finally { instrument.Kill(); }
            }
        }

        /// <summary>
        /// On the SOR screen key 9 reads the level LEICA DNA03 (LeicaNA_GSI) of a calibration with
        /// stadia factor 50: rod 4.921 ft at 328.084 ft fills X and, 3.281 above and below it, U
        /// and L; 0 saves them as an R reading.
        /// </summary>
        [Fact]
        public void KeyNineOnTheSorScreenReadsTheLevelsHairs()
        {
            using (Process instrument = Instrument("--sd 328.084ft --rod 4.921ft"))
            {
                try
                {
                    Ui.NewBook();
                    Ui.Type("D2BBMMS50\r0\r4NCP\rI1\r0\rD6NEP\r");
                    Shoot("");
                    Assert.Equal("8.202|4.921|1.640", Fields("txtUpperRod", "txtMiddleRod", "txtLowerRod"));
                    Ui.Type("0");
                    Assert.Equal("R", Ui.Run(() => Ui.App.Data.ObservationReadings.GetPrimaryString(Ui.App.ActiveReadingID, "Type")));
                }
                finally { instrument.Kill(); }
            }
        }

        /// <summary>
        /// The stand-in is stopped (SIGSTOP): its port opens but nothing answers.
        /// </summary>
        [Fact]
        public void AStoppedInstrumentTimesOutAndTheScreenStaysUsable()
        {
            XmlElement model = Ui.Run(() => (XmlElement)Ui.App.Settings_XML.SelectSingleNode("//Model[@name='GTS-230']"));
            using (Process instrument = Instrument(Values + "328.084ft"))
            {
                try
                {
                    Process.Start("kill", "-STOP " + instrument.Id).WaitForExit();
                    Ui.Run(() => model.SetAttribute("timeout_delay", "1"));
                    Ui.NewBook();
                    Shoot("D2B0\rD5");
                    Assert.Equal("MSG> Shot Timed Out!", Ui.Text("txtMessageBar"));
                    Ui.Type("H1 2 3\r");
                    Assert.Equal("1 2 3", Ui.Text("txtHorizontal"));
                    // A cancelled shot ends at once: it neither times out nor reports finishing.
                    bool finished = false;
                    _Common.Survey.Polling.Polling shot = Ui.Run(() => new _Common.Survey.Polling.Polling(Ui.App));
                    shot.PollingFinishedEvent += () => finished = true;
                    Ui.Run(delegate { shot.ObservePoint("HVD"); shot.Cancel(); });
                    Thread.Sleep(2500);
                    Assert.Equal("|False", Ui.Run(() => shot.StatusMessage + "|" + finished));
                }
                finally
                {
                    Ui.Run(() => model.SetAttribute("timeout_delay", "10"));
                    instrument.Kill();
                }
            }
        }
    }
}
