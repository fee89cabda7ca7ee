using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Windows.Forms;

using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    /// <summary>
    /// Lists the chains of the open field book (Chain screen key 7) and opens the chosen one on the
    /// Chain screen.
    /// </summary>
    internal partial class ChainDirectory : _MobileControl
    {
        #region Declarations

        protected _Application App;
        /// <summary>
        /// The Chains row ID of each list entry, in list order.
        /// </summary>
        private List<string> ChainIDs = new List<string>();

        #endregion

        internal ChainDirectory(_Application app) : base(app)
        {
            App = app;
            InitializeComponent();

            this.AutoScaleMode = AutoScaleMode.Inherit;
            SetStandardControlEvents();
        }

        /// <summary>
        /// Fills the list with the chains of the open field book, as "name : feature code".
        /// </summary>
        internal void PageLoad()
        {
            lstChains.Items.Clear();
            ChainIDs.Clear();
            SqlCeDataReader dr_chain = App.Data.Chains.CreatePrimaryDataReader();
            while (App.Data.Read(dr_chain))
            {
                ChainIDs.Add(App.Data.Chains.GetString(dr_chain, "ID"));
                lstChains.Items.Add(App.Data.Chains.GetString(dr_chain, "Name") + " : " + App.Data.Chains.GetString(dr_chain, "FeatureCode"));
            }
            if (ChainIDs.Count > 0) { lstChains.SelectedIndex = 0; }
        }

        internal override void Activate(bool set_focus)
        {
            base.Activate(set_focus);
            if (ChainIDs.Count == 0) { SetMessageBarText("No Chains!"); }
        }

        #region Events

        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            if (lstChains.Focused && e.KeyChar == '\r')
            {
                e.Handled = true;
                OpenChain();
            }
        }

        /// <summary>
        /// Enter or S opens the selected chain; C returns to the Chain screen unchanged.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            switch (keychar)
            {
                case "\r":
                case "S":
                    OpenChain();
                    return true;
                case "C":
                    App.MainForm.ShowMobileControl("Chain", false);
                    App.MainForm.ActivateCurrentMobileControl(true);
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        private void OpenChain()
        {
            if (lstChains.SelectedIndex < 0)
            {
                SetMessageBarText("No Chains!");
                return;
            }
            App.MainForm.LoadInterfaceItem("Chain:ChainID=" + ChainIDs[lstChains.SelectedIndex]);
            App.MainForm.ActivateCurrentMobileControl(true);
        }
    }
}
