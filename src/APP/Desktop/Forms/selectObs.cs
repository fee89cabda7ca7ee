/*
 * Lists the .OBS files found directly in a given folder and lets the user pick one. The
 * constructor stores the folder and fills the list at once. OK copies the selected file name into
 * obs_file and closes the form. Cancel closes the form without setting it.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace APP.Desktop.Forms
{
    public partial class SelectObs : Form
    {
        internal string path;
        /// <summary>
        /// Holds only the file name shown in the list, not a full path, so a caller needs path as
        /// well to open it; it stays null unless OK is pressed with a row selected.
        /// </summary>
        internal string obs_file;


        public SelectObs(string folder_path)
        {
            InitializeComponent();

            path = folder_path;
            GetOBSFiles();
        }

        private void GetOBSFiles()
        {
            DirectoryInfo myFolder = new DirectoryInfo(path);
            FileInfo[] myfiles = myFolder.GetFiles("*.OBS");

            foreach (FileInfo fi in myfiles)
            {
                 listBox1.Items.Add(fi.Name);
            }

        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            // With nothing selected the form stays open and only a message is shown, so obs_file
            // is never set to an empty value.
            if (listBox1.SelectedItem != null)
            {
                obs_file = listBox1.SelectedItem.ToString();
                this.Close();
            }
            else { MessageBox.Show("Please select an OBS file"); }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
