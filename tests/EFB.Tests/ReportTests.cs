/*
 * Runs the report forms and the external text editor against a field book saved into a new
 * temporary folder that has a space in its path. Report files named after the project are written
 * into that folder first. Tests reach the forms' private checkboxes and buttons by reflection,
 * click them on the UI thread and then read the files written. Editor launches are found by
 * scanning the /proc command lines of mousepad processes, and Dispose kills those whose command
 * line mentions the test's folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace EFB.Tests
{
    /// <summary>
    /// The Reports menu's forms on the open field book's folder, and the text editor setting.
    /// </summary>
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// Set for each test by NewBookWithReports; Dispose matches editor command lines against
        /// it.
        /// </summary>
        private string folder;

        /// <summary>
        /// A new field book saved in a folder of its own, whose path holds a space, beside reports for
        /// its project "Untitled" (each given extension with the given number of lines), with the
        /// editor set to mousepad.
        /// </summary>
        private void NewBookWithReports(params object[] reports)
        {
            Ui.NewBook();
            // The random suffix keeps runs apart, and the space in "My Jobs" tests that a path
            // with a space still reaches the editor as one argument.
            folder = Path.Combine(Path.GetTempPath(), "My Jobs " + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            for (int i = 0; i < reports.Length; i += 2)
            {
                File.WriteAllLines(Path.Combine(folder, "Untitled" + reports[i]), Enumerable.Range(1, (int)reports[i + 1]).Select(n => "line " + n));
            }
            Ui.Run(delegate
            {
                Ui.Form.SaveAsEFB(Path.Combine(folder, "book.sdf"));
                // The editor setting is changed in memory after saving, so later report actions in
                // this test launch mousepad.
                Ui.App.Settings_XML.SelectSingleNode("/EFBMetaData/EFBPForm/DefaultSettings/TextEditor").InnerText = "/usr/bin/mousepad";
            });
        }

        /// <summary>
        /// Ends the editors that the test opened on files in its folder.
        /// </summary>
        public void Dispose()
        {
            foreach (Process editor in Process.GetProcessesByName("mousepad"))
            {
                // /proc cmdline holds the arguments separated by NUL bytes, and only editors whose
                // arguments mention this test's folder are killed.
                if (File.ReadAllText("/proc/" + editor.Id + "/cmdline").Contains(folder)) editor.Kill();
            }
        }

        /// <summary>
        /// Whether an editor was started on the file, the path given as one argument.
        /// </summary>
        private static bool Opened(string file)
        {
            for (int i = 0; i < 100; i++)
            {
                // Matching "\0path\0" at the end requires the path as the whole last argument, so
                // a path split at its space fails; the loop polls 100 times at 50 ms, about five
                // seconds.
                if (Process.GetProcessesByName("mousepad").Any(editor => File.ReadAllText("/proc/" + editor.Id + "/cmdline").EndsWith("\0" + file + "\0"))) return true;
                System.Threading.Thread.Sleep(50);
            }
            return false;
        }

        private static T Field<T>(Form form, string name)
        {
            // Reads a private instance field by name; a missing field makes GetField return null
            // and GetValue throw.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void BrowseReportsEnablesExactlyTheReportsThatExist()
        {
            // Only GEN, COR and RED files exist, so exactly those three of the 13 checkboxes must
            // be enabled.
            NewBookWithReports(".GEN", 3, ".COR", 3, ".RED", 3);
            Ui.Run(delegate
            {
                // The false argument opens the browsing form; the tests below pass true to open
                // the manuscript form with its title page, assemble and view buttons.
                Form form = Ui.Form.CreateReportForm(false);
                form.Show();
                foreach (string report in new[] { "OBS", "CTL", "GEN", "1D", "2D", "LSA", "2SD", "COR", "GEO", "XYZ", "SOE", "SUM", "RED" })
                {
                    Assert.Equal(report == "GEN" || report == "COR" || report == "RED", Field<CheckBox>(form, "chk" + report).Enabled);
                }
                form.Close();
            });
        }

        [Fact]
        public void ManuscriptAssemblyWritesTheJobAndTheManuscriptWithItsContents()
        {
            NewBookWithReports(".CTL", 3, ".GEN", 50, ".COR", 10, ".RED", 10);
            Ui.Run(delegate
            {
                Form form = Ui.Form.CreateReportForm(true);
                form.Show();
                // Unchecking COR must keep the existing .COR file out of both the job file and the
                // manuscript.
                Field<CheckBox>(form, "chkCOR").Checked = false;

                Field<Button>(form, "btnTitlePage").PerformClick();
                string job = File.ReadAllText(Path.Combine(folder, "Untitled.job"));
                Assert.StartsWith("SURVEY MANUSCRIPT", job);
                Assert.Contains("Untitled.GEN Preliminary Analysis (.GEN)", job);
                Assert.Contains("Untitled.RED Reduction Report (.RED)", job);
                Assert.DoesNotContain(".COR", job);

                Field<Button>(form, "btnAssemble").PerformClick();
                string manuscript = File.ReadAllText(Path.Combine(folder, "Untitled.HST"));
                Assert.Contains("TABLE OF CONTENTS", manuscript);
                // Title, contents, OBSERVATIONS, CTL, ANALYSIS, then GEN's 50 lines on pages 6 and 7.
                Assert.Contains("1.1 Control Points (.CTL)".PadLeft(38).PadRight(64, '.') + "4\r\n", manuscript);
                Assert.Contains("2.1 Preliminary Analysis (.GEN)".PadLeft(44).PadRight(64, '.') + "6\r\n", manuscript);
                Assert.Contains("2.2 Reduction Report (.RED)".PadLeft(40).PadRight(64, '.') + "8\r\n", manuscript);
                // In multiline mode $ matches before \n, so the CRLF line ending leaves \r in the
                // pattern; "Page 8 of 8" shows that RED's 10 lines fit on the last page.
                Assert.Matches(new Regex(@"^ Reduction Report \(\.RED\) +Page 8 of 8 \r$", RegexOptions.Multiline), manuscript);
                Assert.DoesNotContain("(.COR)", manuscript);
                form.Close();
            });
            // Assembly must also have opened the manuscript in the editor, which is checked once
            // the UI-thread block has returned.
            Assert.True(Opened(Path.Combine(folder, "Untitled.HST")));
        }

        [Fact]
        public void ManuscriptViewBeforeAssemblySaysTheFileIsMissing()
        {
            NewBookWithReports(".GEN", 3);
            Ui.Run(delegate
            {
                Form form = Ui.Form.CreateReportForm(true);
                form.Show();
                // Earlier messages are cleared so that Single sees only the message from the View
                // click.
                Ui.Messages.Clear();
                Field<Button>(form, "btnView").PerformClick();
                // With no .HST file in the folder, the click must produce exactly one message that
                // names the folder.
                Assert.Equal("Manuscript file not found in - " + folder, Ui.Messages.Single());
                form.Close();
            });
        }

        [Fact]
        public void ObsImportWithABrokenChainListOffersItsLogAndOpensIt()
        {
            NewBookWithReports();
            string obs = Path.Combine(folder, "chain.obs");
            // The EP1 chain's shorthand and expanded lists disagree, and the import is expected to
            // write this disagreement to its error log.
            File.WriteAllLines(obs, new[] { "H 00 CHAINS", "S 00 CP1", "O 00 CP2", "F 00 EP1", "F 01 CP1-2", "F 02 CP1,CP7" });
            Ui.Run(delegate
            {
                Ui.Messages.Clear();
                Ui.App.ReadOBS(obs, false);
                // A failure to start the editor would end in ReadOBS's "Error in input file" message.
                Assert.StartsWith("Errors in the chain list were encountered.", Ui.Messages.Single());
                Assert.Contains("Chain: EP1 - Shorthand List and Expanded List Do Not Match.", File.ReadAllText(Path.Combine(folder, "OBS_Chain_Import_Errors.log")));
            });
            // The log is opened in the editor, and this is polled for after the UI-thread block
            // has returned.
            Assert.True(Opened(Path.Combine(folder, "OBS_Chain_Import_Errors.log")));
        }
    }
}
