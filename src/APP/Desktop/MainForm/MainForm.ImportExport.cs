using System;
using System.IO;
using System.Windows.Forms;

namespace APP.Desktop.MainForm
{
    /// <summary>
    /// The File menu's import and export of OBS, CTL and LandXML 1.2 files. Each menu item asks
    /// for the path, then calls the command that takes it.
    /// </summary>
    internal partial class MainForm
    {
        #region Menu Methods

        private void mnuFileImportOBS_Click(object sender, EventArgs e)
        {
            RunCommand(ImportOBS);
        }

        private void mnuFileMergeOBS_Click(object sender, EventArgs e)
        {
            if (EFB_Filepath != "") RunFileCommand(GetFileOpen(GetFolder(OBS_Filepath), "obs"), MergeOBS);
        }

        private void mnuFileExportOBS_Click(object sender, EventArgs e)
        {
            if (EFB_Filepath != "") RunFileCommand(GetFileSaveAs(GetFolder(OBS_Filepath), "obs"), ExportOBS);
        }

        private void mnuFileImportCTL_Click(object sender, EventArgs e)
        {
            RunFileCommand(GetFileOpen(GetFolder(CTL_Filepath), "ctl"), ImportCTL);
        }

        private void mnuFileMergeCTL_Click(object sender, EventArgs e)
        {
            if (EFB_Filepath != "") RunFileCommand(GetFileOpen(GetFolder(CTL_Filepath), "ctl"), MergeCTL);
        }

        private void mnuFileExportCTL_Click(object sender, EventArgs e)
        {
            if (EFB_Filepath != "") RunFileCommand(GetFileSaveAs(GetFolder(CTL_Filepath), "ctl"), ExportCTL);
        }

        private void mnuFileImportLandXML_Click(object sender, EventArgs e)
        {
            RunFileCommand(GetFileOpen(GetFolder(XML_Filepath), "xml"), ImportLandXML);
        }

        private void mnuFileMergeLandXML_Click(object sender, EventArgs e)
        {
            if (EFB_Filepath != "") RunFileCommand(GetFileOpen(GetFolder(XML_Filepath), "xml"), MergeLandXML);
        }

        private void mnuFileExportLandXML_Click(object sender, EventArgs e)
        {
            if (EFB_Filepath != "") RunFileCommand(GetFileSaveAs(GetFolder(XML_Filepath), "xml"), ExportLandXML);
        }

        /// <summary>
        /// Runs a file command on the chosen path, showing its error; "" means the dialog was
        /// cancelled.
        /// </summary>
        private void RunFileCommand(string filepath, Action<string> command)
        {
            if (filepath != "") RunCommand(delegate { command(filepath); });
        }

        /// <summary>
        /// The folder of the last file of a kind, else the user's EFB folder.
        /// </summary>
        private string GetFolder(string last_filepath)
        {
            if (last_filepath != "") return Path.GetDirectoryName(last_filepath);
            return App.Data.GetPersonalFolderPath();
        }

        #endregion

        #region OBS

        /// <summary>
        /// Offers the OBS files of the last folder; when none is picked there, the file dialog.
        /// </summary>
        internal void ImportOBS()
        {
            string folder = GetFolder(OBS_Filepath);
            string filepath = "";
            if (Directory.Exists(folder))
            {
                using (Forms.SelectObs select_obs = new Forms.SelectObs(folder))
                {
                    select_obs.ShowDialog(this);
                    if (select_obs.obs_file != null) filepath = Path.Combine(folder, select_obs.obs_file);
                }
            }
            if (filepath == "") filepath = GetFileOpen(folder, "obs");
            if (filepath == "") return;
            ImportOBS(filepath);
        }

        /// <summary>
        /// Reads an OBS file into a new field book, whose observation tables are emptied first.
        /// </summary>
        internal void ImportOBS(string filepath)
        {
            OBS_Filepath = filepath;
            OpenUntitled();
            App.Data.ClearOBSTables();
            App.ReadOBS(filepath, false);
            ShowFieldBookPages();
        }

        /// <summary>
        /// Reads an OBS file into the open field book; only blank segment fields are filled.
        /// </summary>
        internal void MergeOBS(string filepath)
        {
            OBS_Filepath = filepath;
            App.ReadOBS(filepath, true);
            ShowFieldBookPages();
        }

        /// <summary>
        /// Writes the open field book as an OBS file, replacing the file.
        /// </summary>
        internal void ExportOBS(string filepath)
        {
            OBS_Filepath = filepath;
            App.WriteOBS(filepath);
        }

        #endregion

        #region CTL

        /// <summary>
        /// Replaces the control points of the open field book (a new one if none is open) with
        /// those of a .ctl or .xyz file.
        /// </summary>
        internal void ImportCTL(string filepath)
        {
            CTL_Filepath = filepath;
            if (EFB_Filepath == "") OpenUntitled();
            App.Data.ClearCTLTables();
            App.ReadCTL(filepath, false);
            ShowFieldBookPages();
        }

        /// <summary>
        /// Adds the control points of a .ctl or .xyz file to the open field book.
        /// </summary>
        internal void MergeCTL(string filepath)
        {
            CTL_Filepath = filepath;
            App.ReadCTL(filepath, true);
            ShowFieldBookPages();
        }

        /// <summary>
        /// Writes the control points as a CTL file, replacing the file.
        /// </summary>
        internal void ExportCTL(string filepath)
        {
            CTL_Filepath = filepath;
            App.WriteCTL(filepath);
        }

        #endregion

        #region LandXML

        /// <summary>
        /// Reads a LandXML 1.2 file into a new field book, emptied first of its observation and
        /// control tables.
        /// </summary>
        internal void ImportLandXML(string filepath)
        {
            XML_Filepath = filepath;
            OpenUntitled();
            App.Data.ClearOBSTables();
            App.Data.ClearCTLTables();
            RunLandXML(delegate { App.OpenLandXML12(filepath, false); });
            ShowFieldBookPages();
        }

        /// <summary>
        /// Reads a LandXML 1.2 file into the open field book; only blank segment fields are filled.
        /// </summary>
        internal void MergeLandXML(string filepath)
        {
            XML_Filepath = filepath;
            RunLandXML(delegate { App.OpenLandXML12(filepath, true); });
            ShowFieldBookPages();
        }

        /// <summary>
        /// Writes the open field book as a LandXML 1.2 file.
        /// </summary>
        internal void ExportLandXML(string filepath)
        {
            XML_Filepath = filepath;
            RunLandXML(delegate { App.OutputToLandXML(filepath); });
        }

        /// <summary>
        /// The LandXML methods catch nothing: a failure is shown here, and the progress bar they
        /// leave up is taken down, which enables the form again.
        /// </summary>
        private void RunLandXML(MethodInvoker command)
        {
            try
            {
                command();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                CurrentMobileControl.HideProgressBar();
                App.PBar = null;
            }
        }

        #endregion
    }
}
