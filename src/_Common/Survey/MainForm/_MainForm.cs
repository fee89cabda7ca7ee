/*
 * Provides the base main form that ties the survey application to its mobile controls. The
 * constructor registers the form as the application's MainForm and turns on KeyPreview. As a
 * result, key presses and key downs reach the form first and are forwarded to CurrentMobileControl
 * when one is set. Most interface, menu, file and navigation methods are virtual hooks that do
 * nothing or return an empty string here, so behaviour comes from derived forms overriding them.
 * Shared flags such as PageLoading let other controls suppress their own reloads, and the form
 * closes only on a Yes answer to a confirmation prompt.
 */
namespace _Common.Survey.MainForm
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.IO;
    using _Common.Survey.MainForm.MobileControls;

    partial class _MainForm : Form
    {
        /// <summary>
        /// Read by controls such as ChainControl to skip reloading in their event handlers while it
        /// is true; nothing in this class sets it.
        /// </summary>
        internal bool PageLoading;
        internal bool EFB_Untitled;
        internal string EFB_Filepath = "";
        internal string OBS_Filepath = "";
        internal string CTL_Filepath = "";
        internal string XML_Filepath = "";
        internal string PreviousIdTag_Calibration = "";
        internal string PreviousIdTag_Setup = "";
        internal string PreviousIdTag_HVD = "";
        internal string PreviousIdTag_SOR = "";
        internal string PreviousIdTag_Reading = "";
        internal string PreviousIdTag_Chain = "";
        internal string PreviousRemarkRefTable = "";
        internal string PreviousRemarkRefID = "";
        internal string PreviousRemarkID = "";

        /// <summary>
        /// Defaults to 8; nothing in this class reads it.
        /// </summary>
        internal int FontSize = 8;

        protected _Application Application;
        protected List<string> CalibrationNames;
        protected List<string> CalibrationTags;
        protected List<string> SetupNames;
        protected List<string> SetupTags;
        protected List<string> ObservationNames;
        protected List<string> ObservationTags;
        protected List<string> ControlPointNames;
        protected List<string> ControlPointTags;
        protected List<string> ChainNames;
        protected List<string> ChainTags;
        protected bool SelectionEventsOn;
        protected bool SuspendEventHandling;
        protected string CurrentIdTag = "";
        protected string CurrentToolstrip = "";

        internal System.Windows.Forms.Panel panHandHeldView;

        /// <summary>
        /// May be null. Each member here that uses it checks for null first, either directly or
        /// through ClearMobileControl.
        /// </summary>
        internal MobileControls._MobileControl CurrentMobileControl;
        internal string CurrentMobileControlName = "";

        internal _MainForm(_Application app)
        {
            Application = app;
            // Registered before InitializeComponent runs, so the application already points at
            // this form while its controls are being created.
            Application.MainForm = this;

            InitializeComponent();

            // KeyPreview makes the form receive key events before the focused child control. That
            // is what lets the two handlers below forward keys to the current mobile control.
            this.KeyPreview = true;
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._MainForm_KeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this._MainForm_KeyDown);

        }

        protected virtual void Initialize()
        {
        }
        #region Show Screens

        /// <summary>
        /// Passes set_focus through to the current control's Activate; does nothing when no control
        /// is current.
        /// </summary>
        internal void ActivateCurrentMobileControl(bool set_focus)
        {
            if (CurrentMobileControl != null)
            {
                CurrentMobileControl.Activate(set_focus);
            }
        }

        internal virtual void HideCurrentMobileControl()
        {
            if (CurrentMobileControl != null)
            {
                CurrentMobileControl.Hide();
            }
        }
        #endregion

        #region Clear Screens

        internal void ClearCurrentMobileControl()
        {
            ClearMobileControl(CurrentMobileControl);
        }

        internal virtual void ClearAllMobileControls()
        {
        }

        /// <summary>
        /// A null control is ignored. Only direct children of the mobile control are cleared, so
        /// text boxes and combo boxes nested inside other containers keep their values.
        /// </summary>
        internal void ClearMobileControl(_MobileControl mobile_control)
        {
            if (mobile_control == null)
            {
                return;
            }

            foreach (Control control in mobile_control.Controls)
            {
                TextBox text_box = control as TextBox;
                if (text_box != null)
                {
                    text_box.Text = "";
                    continue;
                }

                ComboBox combo_box = control as ComboBox;
                if (combo_box != null)
                {
                    // Resets both the selected item and the displayed text of the combo box.
                    combo_box.SelectedIndex = -1;
                    combo_box.Text = "";
                    continue;
                }
            }

            // The comment is cleared after the fields, whether or not any fields were found.
            mobile_control.ClearComment();
        }

                #endregion

        #region Tree Methods

        internal virtual void SetSelectedTreeNode(string tnode_name)
        {
        }

        #endregion

        #region Menu Methods

        internal virtual void ShowAboutDialog()
        {
        }

        #endregion

        #region File I/O

        /// <summary>
        /// Both file dialog hooks return an empty string in this class; a caller gets a path only
        /// from an override.
        /// </summary>
        protected virtual string GetFileOpen(string initial_directory, string file_extension)
        {
            return "";
        }

        protected virtual string GetFileSaveAs(string initial_directory, string file_extension)
        {
            return "";
        }
        #endregion

        #region Event Handlers

        private void _MainForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (CurrentMobileControl != null)
            {
                CurrentMobileControl.MainForm_KeyPress(sender, e);
            }
        }

        private void _MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (CurrentMobileControl != null)
            {
                CurrentMobileControl.MainForm_KeyDown(sender, e);
            }
        }

        private void _MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string message = "Are you sure you want to exit EFB?";
            // Button2 (No) is the default, so pressing Enter on the prompt does not exit.
            DialogResult result = MessageBox.Show(message, "Exit?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            // No, Cancel and closing the message box all produce a result other than Yes, and each
            // one keeps the form open.
            if (result != DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        #endregion

        /// <summary>
        /// Sets the caption and then calls RefreshInterface, which does nothing here unless a
        /// derived form overrides it.
        /// </summary>
        internal virtual void SetFieldViewTitle(string title)
        {
            this.Text = title;
            RefreshInterface();
        }

        /// <summary>
        /// Returns silently when the trimmed path is empty or no file exists there; otherwise it
        /// starts a process with the file as its FileName. Any exception is caught and its message
        /// shown in a message box, including a null filepath failing at Trim.
        /// </summary>
        internal void LaunchHelp(string filepath)
        {
            try
            {
                string helpPath = filepath.Trim();

                if (helpPath == "")
                {
                    return;
                }

                if (!File.Exists(helpPath))
                {
                    return;
                }

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.EnableRaisingEvents = false;
                p.StartInfo.FileName = helpPath;
                p.Start();

            }
            catch (System.Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        #region Interface
        internal virtual void LoadInterface()
        {
        }

        internal virtual void RefreshInterface()
        {
        }

        #endregion

        #region Desktop Interface

        internal virtual void LoadDesktopInterface()
        {
        }

        #endregion

        #region Mobile Interface

        protected virtual void LoadMobileControls()
        {
        }

        /// <summary>
        /// Each shorter overload forwards to the three-argument version with false for every
        /// missing flag; that version does nothing in this class.
        /// </summary>
        internal virtual void ShowMobileControl(string control_name)
        {
            ShowMobileControl(control_name, false, false);
        }
        internal virtual void ShowMobileControl(string control_name, bool set_focus)
        {
            ShowMobileControl(control_name, set_focus, false);
        }

        internal virtual void ShowMobileControl(string control_name, bool set_focus, bool clear_fields)
        {
        }
        #endregion

        internal virtual void ReloadDesktopInterfaceItem()
        {
        }

        internal virtual void LoadDesktopInterfaceItem(string item_tag)
        {
        }

        /// <summary>
        /// Forwards with force_reload set to false; the two-argument version does nothing here
        /// unless overridden.
        /// </summary>
        internal virtual void LoadInterfaceItem(string id_tag)
        {
            LoadInterfaceItem(id_tag, false);
        }

        internal virtual void LoadInterfaceItem(string id_tag, bool force_reload)
        {
        }

        protected virtual void SetMenuEvents()
        {
        }
    }
}
