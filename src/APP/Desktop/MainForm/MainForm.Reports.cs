using System;
using System.IO;
using System.Windows.Forms;

namespace APP.Desktop.MainForm
{
    /// <summary>
    /// The Reports menu (Browse Reports, Manuscript Assembly) and Help > About.
    /// </summary>
    internal partial class MainForm
    {
        #region Menu Methods

        private void mnuReportsBrowse_Click(object sender, EventArgs e)
        {
            if (EFB_Filepath != "") RunCommand(delegate { CreateReportForm(false).ShowDialog(this); });
        }

        private void mnuReportsManuscript_Click(object sender, EventArgs e)
        {
            if (EFB_Filepath != "") RunCommand(delegate { CreateReportForm(true).ShowDialog(this); });
        }

        private void mnuHelpAbout_Click(object sender, EventArgs e)
        {
            ShowAboutDialog();
        }

        /// <summary>
        /// Shows the program's version.
        /// </summary>
        internal override void ShowAboutDialog()
        {
            MessageBox.Show(Versioning.VersionInformation.FullVersion, "About EFB");
        }

        #endregion

        #region Reports

        /// <summary>
        /// Creates Browse Reports, or Manuscript Assembly, on the open field book's folder and the
        /// segment's project name, which is the base name of the OBS and report files.
        /// </summary>
        internal Form CreateReportForm(bool manuscript)
        {
            string folder = Path.GetDirectoryName(EFB_Filepath);
            string project_name = App.Data.Segments.GetPrimaryString(App.ActiveSegmentID, "ProjectName");

            if (manuscript) return new Forms.ManuscriptAssembly(folder, project_name);
            return new Forms.BrowseReports(folder, project_name);
        }

        #endregion
    }
}
