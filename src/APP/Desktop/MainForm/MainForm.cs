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
            SetMenuEvents();
        }

        #endregion

        #region Menu Methods

        protected override void SetMenuEvents()
        {
            mnuFileNew.Click += delegate { RunCommand(OpenUntitled); };
            mnuFileOpen.Click += delegate { RunCommand(OpenEFB); };
            mnuFileSaveAs.Click += delegate { if (EFB_Filepath != "") RunCommand(SaveAsEFB); };
            SetImportExportMenuEvents();
            mnuFileExit.Click += delegate { Close(); };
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
