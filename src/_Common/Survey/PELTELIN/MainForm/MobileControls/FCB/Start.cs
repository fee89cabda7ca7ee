/*
 * Lists the feature codes of a FeatureCodeBuilder and hands the chosen one back to it. Display
 * stores the builder, shows and activates this page, then fills the list, so the builder is set
 * before the list is built. Enter in the list, and Enter or S on the message bar, pass the
 * selected index to CallBack. CallBack sets the builder's current feature and has it parse that
 * feature's parameters. C sets the builder's cancelled flag and closes it.
 */
namespace _Common.Survey.PELTELIN.MainForm.MobileControls.FCB
{
    using System.Windows.Forms;

    internal partial class Start : _Common.Survey.MainForm.MobileControls._MobileControl
    {
        protected _Application App;
        private FeatureCodeBuilder FCB;

        internal Start(_Application app) : base(app)
        {
            this.App = app;
            this.InitializeComponent();
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.SetStandardControlEvents();
        }

        internal void Display(FeatureCodeBuilder fcb)
        {
            this.FCB = fcb;
            this.App.MainForm.ShowMobileControl("FCBStart");
            this.App.MainForm.ActivateCurrentMobileControl(true);
            this.PopulateListbox();
        }

        /// <summary>
        /// Each entry reads "name : prompt" in feature_codes order, so a list index matches the
        /// same index in feature_codes for CallBack. Item 0 is selected, which needs at least one
        /// feature code.
        /// </summary>
        private void PopulateListbox()
        {
            this.lstFeatureCodes.Items.Clear();
            foreach (FeatureCodeBuilder.FeatureCode code in this.FCB.feature_codes)
            {
                this.lstFeatureCodes.Items.Add(code.Name + " : " + code.Prompt);
            }
            this.lstFeatureCodes.SelectedItem = this.lstFeatureCodes.Items[0];
            this.lstFeatureCodes.Focus();
        }

        private void CallBack(int selected)
        {
            this.FCB.CurrentFeature = this.FCB.feature_codes[selected];
            this.FCB.ParseParameters();
        }

        /// <summary>
        /// When focus is requested, the main form and then this control take focus in place of the
        /// base activation.
        /// </summary>
        internal override void Activate(bool set_focus)
        {
            if (!set_focus)
            {
                base.Activate(set_focus);
            }
            else
            {
                this.App.MainForm.Focus();
                this.Focus();
            }
        }

        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            if ((e.KeyChar == '\r') && this.lstFeatureCodes.Focused)
            {
                this.CallBack(this.lstFeatureCodes.SelectedIndex);
                e.Handled = true;
            }
        }

        protected override bool MessageBar_KeyPress(string keychar)
        {
            if (keychar == Keys.Return.ToString())
            {
                this.CallBack(this.lstFeatureCodes.SelectedIndex);
                return true;
            }
            string str = keychar;
            if (str != null)
            {
                if (str != "C")
                {
                    if (str == "S")
                    {
                        this.CallBack(this.lstFeatureCodes.SelectedIndex);
                        return true;
                    }
                }
                else
                {
                    this.FCB.cancelled = true;
                    this.FCB.Close();
                    return true;
                }
            }
            return false;
        }
    }
}
