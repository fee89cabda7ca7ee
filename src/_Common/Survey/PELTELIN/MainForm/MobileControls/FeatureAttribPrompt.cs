/*
 * Asks how a point's name prefix and parameters should take their defaults: keep both, update
 * both, update the prefix only, or update the parameters only. Initialize records the calling
 * control and preselects the keep option. Enter or "O" on the message bar calls PassBackSelection,
 * which turns the checked radio button into a one-letter code. It then hands that code to the
 * calling control's UpdateFeatureDefaultValues and switches back to that control. CallingControl
 * is the only state shared between these steps.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlServerCe;

using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    internal class FeatureAttribPrompt : _MobileControl
    {
        private System.ComponentModel.IContainer components;
        private Label label2;
        private RadioButton rdbKeepValues;
        private RadioButton rdbChangeAll;
        private RadioButton rdbPrefixOnly;
        private RadioButton rdbAttribsOnly;
        private Button btnOK;
        protected _Application App = null;

        /// <summary>
        /// Set by Initialize and read by PassBackSelection to choose both the control that receives
        /// the code and the control shown afterwards.
        /// </summary>
        string CallingControl = "";

        #region Private Procedures -----------------------------------------------------------------------------------
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.rdbKeepValues = new System.Windows.Forms.RadioButton();
            this.rdbChangeAll = new System.Windows.Forms.RadioButton();
            this.rdbPrefixOnly = new System.Windows.Forms.RadioButton();
            this.rdbAttribsOnly = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(48, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(147, 22);
            this.label2.Text = "Modify Point Parameters?";
            // 
            // rdbKeepValues
            // 
            this.rdbKeepValues.Location = new System.Drawing.Point(3, 34);
            this.rdbKeepValues.Name = "rdbKeepValues";
            this.rdbKeepValues.Size = new System.Drawing.Size(236, 20);
            this.rdbKeepValues.TabIndex = 2;
            this.rdbKeepValues.Tag = "K, Leave values unchanged";
            this.rdbKeepValues.Text = "K:Keep name prefix && parameters.";
            // 
            // rdbChangeAll
            // 
            this.rdbChangeAll.Location = new System.Drawing.Point(3, 60);
            this.rdbChangeAll.Name = "rdbChangeAll";
            this.rdbChangeAll.Size = new System.Drawing.Size(236, 20);
            this.rdbChangeAll.TabIndex = 3;
            this.rdbChangeAll.Tag = "B, Use FC defaults for both.";
            this.rdbChangeAll.Text = "B:Update name prefix && parameters.";
            // 
            // rdbPrefixOnly
            // 
            this.rdbPrefixOnly.Location = new System.Drawing.Point(3, 86);
            this.rdbPrefixOnly.Name = "rdbPrefixOnly";
            this.rdbPrefixOnly.Size = new System.Drawing.Size(210, 20);
            this.rdbPrefixOnly.TabIndex = 4;
            this.rdbPrefixOnly.Tag = "P, Use FC prefix default.";
            this.rdbPrefixOnly.Text = "P:Update name prefix only.";
            // 
            // rdbAttribsOnly
            // 
            this.rdbAttribsOnly.Location = new System.Drawing.Point(3, 112);
            this.rdbAttribsOnly.Name = "rdbAttribsOnly";
            this.rdbAttribsOnly.Size = new System.Drawing.Size(210, 20);
            this.rdbAttribsOnly.TabIndex = 5;
            this.rdbAttribsOnly.Tag = "A, Use FC parameter defaults.";
            this.rdbAttribsOnly.Text = "A:Update parameters only.";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(83, 141);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 21);
            this.btnOK.TabIndex = 7;
            this.btnOK.Tag = "O, Accept Selected Option";
            this.btnOK.Text = "&OK";
            // 
            // FeatureAttribPrompt
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.rdbAttribsOnly);
            this.Controls.Add(this.rdbPrefixOnly);
            this.Controls.Add(this.rdbChangeAll);
            this.Controls.Add(this.rdbKeepValues);
            this.Controls.Add(this.label2);
            this.Name = "FeatureAttribPrompt";
            this.Size = new System.Drawing.Size(238, 188);
            this.Tag = "";
            this.ResumeLayout(false);
        }
        #endregion Private Procedures
        #region Protected Procedures ---------------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Protected Procedures
        #region Constructors -----------------------------------------------------------------------------------------
        internal FeatureAttribPrompt(_Application app)
            : base(app)
        {
            App = app;
            InitializeComponent();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            SetStandardControlEvents();
        }
        #endregion Constructors
        #region Public Procedures ------------------------------------------------------------------------------------
        internal override void Activate(bool set_focus)
        {
            if (set_focus)
            {
                App.MainForm.Focus();
                this.Focus();
            }
            else
            {
                base.Activate(false);
            }
        }
        // Standard Control Events
        protected override void Control_KeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            // No key typed on the control itself triggers an action here. Accepting the choice
            // goes through the message bar.
            string x = "" + e.KeyChar;

            switch (x)
            { 
                default:
                    break;
            }
        }
        // Messagebar Events
        protected override bool MessageBar_KeyPress(string keychar)
        {
            // Enter and "O" both accept the current choice. The comparison is case-sensitive, so
            // "o" does not match.
            string x = "" + keychar;            
            if (x == "\r")
            {
                PassBackSelection();
                return true;
            }

            switch (x)
            {
                case "O":
                    PassBackSelection();
                    return true;
                default:
                    // Any other key returns false, reporting it as not consumed.
                    return false;
            }
        }
        internal void Initialize(string calling_control)
        {
            CallingControl = calling_control;
            // Preselects K, so accepting straight away passes "K" and leaves the values unchanged.
            rdbKeepValues.Checked = true;
        }
        #endregion Public Procedures
        #region Application Procedures ------------------------------------------------------------------------------

        #endregion Application Procedures
        /// <summary>
        /// Maps the checked radio button to its code, passes the code to the caller, and returns
        /// control to it.
        /// </summary>
        private void PassBackSelection()
        {
            // The checks run in order, so a later checked button overrides an earlier one. For
            // example, with rdbPrefixOnly checked the code is "P". If no button is checked, the
            // empty string is passed.
            string selected_option = "";
            if (this.rdbKeepValues.Checked == true)
            {
                selected_option = "K";
            }
            if (this.rdbChangeAll.Checked == true)
            {
                selected_option = "B";
            }
            if (this.rdbPrefixOnly.Checked == true)
            {
                selected_option = "P";
            }
            if (this.rdbAttribsOnly.Checked == true)
            {
                selected_option = "A";
            }
            // Only Setup, ControlPoint, HVDObservation, SORObservation, Chain and Taping receive
            // the code; any other name sends nothing.
            switch (CallingControl)
            {
                case "Setup":
                    App.MainForm.HHSetupControl.UpdateFeatureDefaultValues(selected_option);
                    break;
                case "ControlPoint":
                    App.MainForm.HHControlPointControl.UpdateFeatureDefaultValues(selected_option);
                    break;
                case "HVDObservation":
                    App.MainForm.HHHVDObservationControl.UpdateFeatureDefaultValues(selected_option);
                    break;
                case "SORObservation":
                    App.MainForm.HHSORObservationControl.UpdateFeatureDefaultValues(selected_option);
                    break;
                case "Chain":
                    App.MainForm.HHChainControl.UpdateFeatureDefaultValues(selected_option);
                    break;
                case "Taping":
                    App.MainForm.HHTapingControl.UpdateFeatureDefaultValues(selected_option);
                    break;
                default:
                    break;
            }
            // Runs for every caller name, including unrecognised ones, so the prompt always hands
            // back to CallingControl and activates it with focus.
            App.MainForm.ShowMobileControl(CallingControl, false);
            App.MainForm.ActivateCurrentMobileControl(true);
        }
    }
}
