/*
 * Prompt step of a feature code builder on a mobile control. It shows a parameter caption,
 * collects typed values one at a time and appends each with a trailing space to the builder's
 * final_string, which is echoed in the message bar. Store hands temp_parameters back to the
 * builder for parsing, and Cancel marks the builder cancelled and closes it. The single-letter
 * keys handled from the message bar match the first letter in each button's Tag.
 */
using System;
using System.Windows.Forms;

using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls.FCB
{
    internal partial class Case3 : _MobileControl
    {
        #region Private Menu Controls

        protected _Application App;
        private FeatureCodeBuilder FCB = null;

        #endregion


        #region Internal
        /// <summary>
        /// The message bar is enlarged into the strip below the buttons: the designer controls end
        /// at 140, and the bar runs from 144 to 186 inside the 188-high control.
        /// </summary>
        internal Case3(_Application app) : base(app)
        {
            App = app;
            InitializeComponent();

            this.AutoScaleMode = AutoScaleMode.Inherit;

            txtMessageBar.Multiline = true;
            txtMessageBar.Height = 42;
            txtMessageBar.Top = 144;

            SetStandardControlEvents();
        }

        internal void Display(FeatureCodeBuilder fcb, string parameters)
        {
            this.FCB = fcb;

            App.MainForm.ShowMobileControl("FCBCase3");
            App.MainForm.ActivateCurrentMobileControl(true);

            // Removes tab characters from both ends of the caption; spaces are kept.
            parameters = parameters.Trim(new char[] { '\t' });

            txtMessageBar.Text = this.FCB.final_string;
            label1.Text = parameters;
            textBox1.Text = "";

            textBox1.Focus();
        }

        private void Next()
        {
            // An empty entry is ignored when the feature requires a prompt. Otherwise, "AB " plus
            // "12" gives "AB 12 ", and an empty entry adds only a space.
            if (textBox1.Text == "" && FCB.CurrentFeature.PromptRequired)
            {
                return;
            }
            else
            {
                FCB.final_string = FCB.final_string + textBox1.Text + " ";
                textBox1.Text = "";
                txtMessageBar.Text = FCB.final_string;
            }
        }

        private void CallBack()
        {
            // Copies the builder's temporary parameters into the current feature before asking the
            // builder to parse them.
            this.FCB.CurrentFeature.Parameters = this.FCB.temp_parameters;
            this.FCB.ParseParameters();
        }

        private void Cancel_Pressed()
        {
            textBox1.Text = "";

            this.FCB.cancelled = true;
            FCB.Close();
        }

        #endregion

        #region Protected
        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            // Marking Enter as handled keeps the carriage return out of the multiline box and
            // treats it as Next.
            if (textBox1.Focused && e.KeyChar == '\r')
            {
                e.Handled = true;
                Next();
            }
        }

        protected override bool MessageBar_KeyPress(string keychar)
        {
            // Returns true for the keys handled here and false for any other key.
            switch (keychar)
            {
                case "C":
                    Cancel_Pressed();
                    return true;

                case "N":
                    Next();
                    return true;

                case "S":
                    CallBack();
                    return true;

                default:
                    break;
            }
            return false;
        }

        protected override void Control_GotFocus(object sender, System.EventArgs e)
        {
            if (textBox1.Focused)
            {
                string shortCutKey = "";
                // Uses the last comma-separated part of the Tag as the hint. "K, Keyin Value"
                // gives "Keyin Value", so the bar shows final_string followed by "{Keyin Value}".
                // A leading "+" is removed, so "+X" becomes "X".
                string[] keys = textBox1.Tag.ToString().Split(new char[]{','});
                if (keys.Length > 0)
                {
                    shortCutKey = keys[keys.Length - 1].Trim();
                    if (shortCutKey.Length > 1 && shortCutKey.StartsWith("+"))
                    {
                        shortCutKey = shortCutKey.Substring(1);
                    }
                }

                MessageBarErrorMessage = this.FCB.final_string + "{" + shortCutKey + "}";
            }
            base.Control_GotFocus(sender, e);
        }

        #endregion
    }
}
