using System;
using System.Windows.Forms;

using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls.FCB
{
    /// <summary>
    /// Feature code builder prompt for one typed value: a "&lt;prompt&gt;" of the builder template
    /// without a trailing tab. The value is appended to the code being built and parsing resumes.
    /// </summary>
    internal partial class Case2 : _MobileControl
    {
        #region Private Menu Controls

        protected _Application App;
        private FeatureCodeBuilder FCB = null;

        #endregion

        #region Internal
        internal Case2(_Application app) : base(app)
        {
            App = app;
            InitializeComponent();

            this.AutoScaleMode = AutoScaleMode.Inherit;

            SetStandardControlEvents();
        }

        /// <summary>
        /// Shows the prompt with an empty value field, which takes the focus.
        /// </summary>
        internal void Display(FeatureCodeBuilder fcb, string prompt)
        {
            this.FCB = fcb;

            App.MainForm.ShowMobileControl("FCBCase2");
            App.MainForm.ActivateCurrentMobileControl(true);

            lblPrompt.Text = prompt;
            txtValue.Text = "";

            txtValue.Focus();
        }

        /// <summary>
        /// Appends the value and resumes parsing after the prompt. An empty value is refused when
        /// the feature requires its prompts, as Case3 does.
        /// </summary>
        private void Accept()
        {
            if (txtValue.Text == "" && FCB.CurrentFeature.PromptRequired)
            {
                return;
            }
            FCB.final_string = FCB.final_string + txtValue.Text;
            FCB.CurrentFeature.Parameters = FCB.temp_parameters;
            FCB.ParseParameters();
        }

        #endregion

        #region Protected
        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            if (txtValue.Focused && e.KeyChar == '\r')
            {
                e.Handled = true;
                Accept();
            }
        }

        /// <summary>
        /// Enter or N accepts the value and C cancels the builder, leaving the caller's feature
        /// code as it was.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            switch (keychar)
            {
                case "\r":
                case "N":
                    Accept();
                    return true;

                case "C":
                    FCB.cancelled = true;
                    FCB.Close();
                    return true;

                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// While the value is typed, the message bar shows the code built so far.
        /// </summary>
        protected override void Control_GotFocus(object sender, System.EventArgs e)
        {
            if (txtValue.Focused)
            {
                MessageBarErrorMessage = this.FCB.final_string + "{" + lblPrompt.Text + "}";
            }
            base.Control_GotFocus(sender, e);
        }

        #endregion
    }
}
