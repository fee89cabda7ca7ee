using System;
using System.IO;
using System.Windows.Forms;

namespace APP.Desktop.MainForm
{
    /// <summary>
    /// The desktop window: the hand-held panel beside the desktop views, with the File menu.
    /// </summary>
    internal partial class MainForm : _Common.Survey.PELTELIN.MainForm._MainForm
    {
        #region Constructor

        internal MainForm(APP.Desktop.Application app) : base(app)
        {
            app.MainForm = this;
            InitializeComponent();
        }

        #endregion

        #region Menu Methods

        private void mnuFileNew_Click(object sender, EventArgs e)
        {
            RunCommand(OpenUntitled);
        }

        private void mnuFileOpen_Click(object sender, EventArgs e)
        {
            RunCommand(OpenEFB);
        }

        private void mnuFileSaveAs_Click(object sender, EventArgs e)
        {
            if (EFB_Filepath != "") RunCommand(SaveAsEFB);
        }

        private void mnuFileExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs a menu command, showing its error instead of ending the program.
        /// </summary>
        private void RunCommand(MethodInvoker command)
        {
            try
            {
                command();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion
    }
}
