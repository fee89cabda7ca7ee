/*
 * Edits a free-text comment on behalf of another survey control and writes it back to that
 * control. Initialize records the calling control's name in CallingControl and preloads the
 * existing text. When the text box loses focus, the text is copied into the matching comment
 * property of that control. Pressing Enter, either in the box or through the message bar, switches
 * back to the calling control and activates it. Initialize must run before the user edits, because
 * both the focus handler and the key handlers route by CallingControl.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlServerCe;

using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    internal class Comment : _MobileControl
    {
        private System.ComponentModel.IContainer components;
        private Label label2;
        internal TextBox txtComment;
        protected _Application App = null;

        /// <summary>
        /// Name of the control whose comment is being edited. It stays empty until Initialize sets
        /// it, and it selects both the write-back target and the control returned to on Enter.
        /// </summary>
        string CallingControl = "";

        #region Private Procedures -----------------------------------------------------------------------------------
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(1, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.Text = "C:";
            // 
            // txtComment
            // 
            this.txtComment.Location = new System.Drawing.Point(16, 2);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(220, 159);
            this.txtComment.TabIndex = 0;
            this.txtComment.Tag = "C, Enter Comment";
            // 
            // Comment
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.label2);
            this.Name = "Comment";
            this.Size = new System.Drawing.Size(238, 188);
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
        internal Comment(_Application app) : base(app)
        {
            App = app;
            InitializeComponent();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            // Limits typed comments to 160 characters.
            txtComment.MaxLength = 160;
            SetStandardControlEvents();
        }
        #endregion Constructors
        #region Public Procedures ------------------------------------------------------------------------------------
        internal override void Activate(bool set_focus)
        {
            if (set_focus)
            {
                // Focus moves from the main form to this control and then to the text box. The
                // caret is then placed after the last character, so typing continues the existing
                // comment rather than replacing it.
                App.MainForm.Focus();
                this.Focus();
                txtComment.Focus();
                txtComment.SelectionStart = txtComment.Text.Length;
                txtComment.SelectionLength = 0;
            }
            else
            {
                // Without a focus request, activation is left entirely to the base control.
                base.Activate(false);
            }
        }
        // Standard Control Events
        protected override void Control_LostFocus(System.Object sender, System.EventArgs e)
        {
            Control c = sender as Control;
            if (c == null)
            {
                return;
            }
            // Only the comment box losing focus triggers a write-back; focus changes on any other
            // child are ignored.
            switch (c.Name)
            {
                case "txtComment":
                    string comment = txtComment.Text;
                    // Each recognised caller name maps to one comment property on that control. An
                    // empty or unrecognised name stores nothing.
                    switch (CallingControl)
                    {
                        case "Calibration":
                            App.MainForm.HHCalibrationControl.CalibrationComment = comment;
                            break;
                        case "Setup":
                            App.MainForm.HHSetupControl.SetupComment = comment;
                            break;
                        case "ControlPoint":
                            App.MainForm.HHControlPointControl.ControlPointComment = comment;
                            break;
                        case "HVDObservation":
                            App.MainForm.HHHVDObservationControl.ObservationComment = comment;
                            break;
                        case "SORObservation":
                            App.MainForm.HHSORObservationControl.ObservationComment = comment;
                            break;
                        case "Chain":
                            App.MainForm.HHChainControl.ChainComment = comment;
                            // Chain is the only caller whose record is saved as soon as its
                            // comment is set.
                            App.MainForm.HHChainControl.SaveCurrentRecord(false);
                            break;
                        case "Taping":
                            App.MainForm.HHTapingControl.TapeComment = comment;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
        protected override void Control_KeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            // Only Enter is acted on, and every other key is left unhandled.
            if (e.KeyChar != '\r')
            {
                return;
            }
            if (txtComment.Focused == true)
            {
                // Returns to the calling control and activates it with focus. Handled is set so
                // the Enter keystroke is not processed further. The comment itself is stored by
                // Control_LostFocus, not here.
                App.MainForm.ShowMobileControl(CallingControl, false);
                App.MainForm.ActivateCurrentMobileControl(true);
                e.Handled = true;
            }
        }
        // Messagebar Events
        protected override bool MessageBar_KeyPress(string keychar)
        {
            // Mirrors Control_KeyPress for Enter coming from the message bar. It returns true to
            // report the key as consumed and false for any other key.
            if (keychar == "\r")
            {
                App.MainForm.ShowMobileControl(CallingControl, false);
                App.MainForm.ActivateCurrentMobileControl(true);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Prepares the control for a new caller. For example, Initialize("Setup", "old") shows
        /// "old" with the caret at position 3, and a later loss of focus writes the edited text to
        /// HHSetupControl.SetupComment.
        /// </summary>
        internal void Initialize(string calling_control, string comment)
        {
            CallingControl = calling_control;

            txtComment.Text = comment;
            txtComment.SelectionStart = txtComment.Text.Length;
            txtComment.SelectionLength = 0;
            txtComment.Focus();
        }
        #endregion Public Procedures
        #region Application Procedures ------------------------------------------------------------------------------

        #endregion Application Procedures
    }
}
