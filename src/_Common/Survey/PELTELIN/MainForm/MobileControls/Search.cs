using System;
using System.Windows.Forms;

using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    /// <summary>
    /// Chooses which pages paging with 1 and 2 stops at (Switchboard key 0): all pages, setups,
    /// points with a reference name, one point name or one point prefix. It sets App.SearchType
    /// and App.SearchName, which OBSPageSearchCriteriaMatch reads.
    /// </summary>
    internal partial class Search : _MobileControl
    {
        #region Declarations

        protected _Application App;
        /// <summary>
        /// The options in the order of the search types A, S, R, N and P; the first letter of each
        /// Tag is its search type.
        /// </summary>
        private RadioButton[] SearchOptions;

        #endregion

        internal Search(_Application app) : base(app)
        {
            App = app;
            InitializeComponent();

            this.AutoScaleMode = AutoScaleMode.Inherit;
            SearchOptions = new RadioButton[] { rdoAll, rdoSetups, rdoReference, rdoPointName, rdoPointPrefix };

            SetStandardControlEvents();
        }

        /// <summary>
        /// Shows the search that is in force.
        /// </summary>
        internal override void Activate(bool set_focus)
        {
            foreach (RadioButton option in SearchOptions)
            {
                option.Checked = option.Tag.ToString().StartsWith(App.SearchType);
            }
            txtSearchName.Text = App.SearchName;
            base.Activate(set_focus);
        }

        #region Events

        /// <summary>
        /// Enter sets the search and returns to the Switchboard; 1 and 2 set it and page back or
        /// forward to the nearest matching page.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            switch (keychar)
            {
                case "\r":
                    if (SetSearch())
                    {
                        App.MainForm.ShowMobileControl("Switchboard", true);
                        App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                    }
                    return true;
                case "1":
                    if (SetSearch()) { App.OBSPageBack(); }
                    return true;
                case "2":
                    if (SetSearch()) { App.OBSPageForward(); }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A point name or prefix search moves on to its text.
        /// </summary>
        protected override void SelectRadioButton(RadioButton rdo)
        {
            base.SelectRadioButton(rdo);
            if (rdo == rdoPointName || rdo == rdoPointPrefix)
            {
                txtSearchName.Focus();
                txtSearchName.SelectAll();
            }
        }

        protected override void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (txtSearchName.Focused)
            {
                TextBox_TextChanged_Filtered(txtSearchName, FILTER_POINT_NAME);
            }
        }

        #endregion

        /// <summary>
        /// Puts the chosen search in force. A point name or prefix search needs its text.
        /// </summary>
        private bool SetSearch()
        {
            string search_type = "A";
            foreach (RadioButton option in SearchOptions)
            {
                if (option.Checked) { search_type = option.Tag.ToString().Substring(0, 1); }
            }
            string search_name = txtSearchName.Text.Trim().ToUpper();
            if ((search_type == "N" || search_type == "P") && search_name == "")
            {
                SetMessageBarText("No Name or Prefix!");
                return false;
            }
            App.SearchType = search_type;
            App.SearchName = search_name;
            return true;
        }
    }
}
