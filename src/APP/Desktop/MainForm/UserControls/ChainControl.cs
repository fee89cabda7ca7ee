/*
 * Shows one chain's record in a tabbed panel and links tab selection to the handheld chain view.
 * SelectChain stores the chain ID in LoadedChainID, rebuilds the Chain Info tab's DataRowControl
 * from the Chains row with that ID, and returns to the first tab. ReloadChain repeats this for the
 * stored ID. When the selected tab changes and App.MainForm.PageLoading is false, the loaded ID is
 * passed to the main form's handheld chain control and the Chain mobile control is shown.
 */
namespace APP.Desktop.MainForm.UserControls
{
    partial class ChainControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tcChain;
        private System.Windows.Forms.TabPage tabChainInfo;

        /// <summary>
        /// Disposes the designer container only on an explicit Dispose, not from a finalizer;
        /// components stays null unless something assigns it, so usually only the base cleanup
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tcChain = new System.Windows.Forms.TabControl();
            this.tabChainInfo = new System.Windows.Forms.TabPage();
            this.tcChain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcChain
            // 
            this.tcChain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcChain.Controls.Add(this.tabChainInfo);
            this.tcChain.Location = new System.Drawing.Point(4, 6);
            this.tcChain.Name = "tcChain";
            this.tcChain.SelectedIndex = 0;
            this.tcChain.Size = new System.Drawing.Size(717, 383);
            this.tcChain.TabIndex = 5;
            // 
            // tabChainInfo
            // 
            this.tabChainInfo.Location = new System.Drawing.Point(4, 22);
            this.tabChainInfo.Name = "tabChainInfo";
            this.tabChainInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabChainInfo.Size = new System.Drawing.Size(709, 357);
            this.tabChainInfo.TabIndex = 0;
            this.tabChainInfo.Text = "Chain Info";
            this.tabChainInfo.UseVisualStyleBackColor = true;
            // 
            // ChainControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tcChain);
            this.Name = "ChainControl";
            this.Size = new System.Drawing.Size(724, 395);
            this.tcChain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}

namespace APP.Desktop.MainForm.UserControls
{
    using System;
    using APP.Desktop.MainForm.Data;

    partial class ChainControl
    {
        /// <summary>
        /// Application object given at construction; LoadSelectedTab reaches the main form through
        /// it, and each new DataRowControl receives it.
        /// </summary>
        private _Common.Survey.PELTELIN._Application App;
        private DataRowControl tabChainInfoControl;

        /// <summary>
        /// Empty until SelectChain first runs; ReloadChain and LoadSelectedTab reuse whatever ID
        /// was stored last.
        /// </summary>
        internal string LoadedChainID = "";

        internal ChainControl(_Common.Survey.PELTELIN._Application app)
        {
            App = app;
            InitializeComponent();
            // Subscribed after InitializeComponent because tcChain does not exist until that call
            // creates it.
            this.tcChain.SelectedIndexChanged += new System.EventHandler(this.tab_SelectedIndexChanged);
        }

        internal void ReloadChain()
        {
            SelectChain(LoadedChainID);
        }

        internal void SelectChain(string chain_id)
        {
            LoadedChainID = chain_id;
            LoadTabChainInfo();
            // Returns to the Chain Info tab after every selection, so a user who was on another
            // tab lands back on the first one.
            this.tcChain.SelectedIndex = 0;
        }

        internal int GetTabControlSelectedIndex()
        {
            return this.tcChain.SelectedIndex;
        }

        internal void SetTabControlSelectedIndex(int index)
        {
            this.tcChain.SelectedIndex = index;
        }

        /// <summary>
        /// Rebuilds the Chain Info contents instead of updating them. The old control is first
        /// removed from the tab and then disposed before a new one is created.
        /// </summary>
        private void LoadTabChainInfo()
        {
            tabChainInfo.Controls.Clear();
            if (tabChainInfoControl != null)
            {
                tabChainInfoControl.Dispose();
            }
            tabChainInfoControl = new DataRowControl(App);
            tabChainInfoControl.Location = new System.Drawing.Point(6, 6);
            // Leaves a 6-pixel margin on each side. With the designer tab size of 709 by 357, the
            // control is 697 by 345 at (6, 6), and the anchors keep that margin when the tab
            // resizes.
            tabChainInfoControl.Size = new System.Drawing.Size(tabChainInfo.Size.Width - 12, tabChainInfo.Size.Height - 12);
            tabChainInfoControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));

            // Rows are added between StartControlDesign and FinishControlDesign. The data source
            // is set first, with table Chains, key column ID and the loaded ID.
            tabChainInfoControl.StartControlDesign();
            tabChainInfoControl.SetDataSource1("Chains", "ID", LoadedChainID);

                tabChainInfoControl.AddLabel("Chain ID:");
                // The ID row passes the ID value itself. The rows after it pass a Chains column
                // name together with a .NET type name and a width.
                tabChainInfoControl.AddTextBox(LoadedChainID, 75);
                tabChainInfoControl.NextLine();

                tabChainInfoControl.AddLabel("Chain Name:");
                tabChainInfoControl.AddMappedTextBox("Name", "System.String", 150);
                tabChainInfoControl.NextLine();

                tabChainInfoControl.AddLabel("Station:");
                tabChainInfoControl.AddMappedTextBox("Station", "System.Double", 150);
                tabChainInfoControl.NextLine();

                tabChainInfoControl.AddLabel("Attribute:");
                tabChainInfoControl.AddMappedTextBox("Attribute", "System.Int32", 150);
                tabChainInfoControl.NextLine();

                tabChainInfoControl.AddLabel("Zone:");
                tabChainInfoControl.AddMappedTextBox("Zone", "System.Int32", 150);
                tabChainInfoControl.NextLine();

                tabChainInfoControl.AddLabel("Feature Code:");
                tabChainInfoControl.AddMappedTextBox("FeatureCode", "System.String", 150);
                tabChainInfoControl.NextLine();

                tabChainInfoControl.AddLabel("Shorthand List:");
                tabChainInfoControl.AddMappedTextBox("ShorthandList", "System.String", 500);
                tabChainInfoControl.NextLine();

                tabChainInfoControl.AddLabel("Expanded List:");
                tabChainInfoControl.AddMappedTextBox("ExpandedList", "System.String", 500);
                tabChainInfoControl.NextLine();

                tabChainInfoControl.AddLabel("Comments:");
                tabChainInfoControl.AddMappedTextBox("Comment", "System.String", 500);
                tabChainInfoControl.NextLine();

            tabChainInfoControl.FinishControlDesign();
            // Added to the tab only after FinishControlDesign has run.
            tabChainInfo.Controls.Add(tabChainInfoControl);
        }

        private void LoadTabRemarks()
        {
        }

        /// <summary>
        /// Only index 0 has an action; selecting any other tab index does nothing.
        /// </summary>
        private void LoadSelectedTab()
        {
            int index = this.tcChain.SelectedIndex;

            switch (index)
            {
                case 0:
                    App.MainForm.HHChainControl.PageLoad(LoadedChainID);
                    App.MainForm.ShowMobileControl("Chain");
                    break;
            }
        }

        private void tab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the main form reports PageLoading, index changes do not push the chain to the
            // handheld view.
            if (App.MainForm.PageLoading)
            {
                return;
            }
            LoadSelectedTab();
        }

        private void datagrid_CurrentRowChanged()
        {
            if (App.MainForm.PageLoading)
            {
                return;
            }
            LoadSelectedTab();
        }
    }
}
