/*
 * Drives a handheld form for entering and editing one survey control point at a time, backed by
 * SQL Server CE tables for control points, control point files and the shared point list. Typing a
 * point name looks up an existing control point and loads it, or else fills defaults from
 * point-name validation. Leaving the feature code box validates the code and may refresh or prompt
 * for the feature's default prefix, geometry, DTM attribute and zone. Message-bar keys drive save,
 * delete, roll back and roll forward, with `LoadedControlPointID` ("-1" or "" meaning no record)
 * as the state they all share. Saving first needs the loaded file's unit and datum settings, then
 * rejects a point name already used in the same file, then writes the point list entry and the
 * control point row.
 */
using System;
using System.Text;
using System.Windows.Forms;
using _Common.Survey;
using System.Data.SqlServerCe;
using _Common.Survey.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    internal class ControlPoint : _Common.Survey.MainForm.MobileControls._MobileControl
    {
        /// <summary>
        /// Held separately from the base constructor argument so this class can reach the database,
        /// settings, format helpers and main form through one reference.
        /// </summary>
        protected _Application App;
        /// <summary>
        /// Set when the feature code builder is opened from a '-' key, so the next lost-focus on
        /// the feature box skips the default-value prompt once and resets the flag.
        /// </summary>
        private bool InFCB;

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.TextBox txtEasting;
        protected System.Windows.Forms.TextBox txtNorthing;
        protected System.Windows.Forms.TextBox txtElevation;
        protected System.Windows.Forms.TextBox txtErrX;
        protected System.Windows.Forms.TextBox txtErrY;
        protected System.Windows.Forms.TextBox txtErrZ;
        protected System.Windows.Forms.ComboBox cboZone;
        protected System.Windows.Forms.ComboBox cboAttribute;
        protected System.Windows.Forms.ComboBox cboGeometry;
        protected System.Windows.Forms.TextBox txtPointName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        protected System.Windows.Forms.TextBox txtFeature;
        private System.Windows.Forms.Label label13;
        protected System.Windows.Forms.TextBox txtReference;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        protected System.Windows.Forms.Button btnFeatureCodeBuilder;
        protected System.Windows.Forms.Button btnComment;

        /// <summary>
        /// Database ID of the control point shown on the page, kept as a string; "-1" or "" both
        /// mean an unsaved page, and the save, delete and roll methods test for these.
        /// </summary>
        internal string LoadedControlPointID = "-1";
        /// <summary>
        /// Control point file the page belongs to; `IsPageSaveAllowed` reads the file's settings
        /// through it, and `PageLoad` sets it to `App.ActiveCTLFileID` when nothing loads so a new
        /// page still has a file to check.
        /// </summary>
        internal string LoadedControlPointFileID = "";
        /// <summary>
        /// Point list ID of the loaded control point, set by `PageLoad` and reset to "-1" by
        /// `ClearCurrentPage`.
        /// </summary>
        internal string LoadedControlPointPointID = "";

        /// <summary>
        /// Comment edited through the "C" key and saved into the point list entry; cleared when the
        /// feature code changes or a loaded page gets a new point prefix.
        /// </summary>
        internal string ControlPointComment = "";

        /// <summary>
        /// Trimmed point name last resolved, so `GetPointAttributeValues` only looks the name up
        /// again when the user actually changed it.
        /// </summary>
        private string CurrentPointName = "";
        /// <summary>
        /// Point name before the current edit, captured on focus and before default refreshes, so
        /// the old and new prefixes can be compared.
        /// </summary>
        private string LastPointName = "";
        /// <summary>
        /// Feature code ID captured when the feature box gains focus, used on lost focus to tell
        /// whether the code changed; reset to "" after each lost focus so the next focus captures
        /// it again.
        /// </summary>
        private string CurrentFC = "";
        /// <summary>
        /// Feature ID to look defaults up by instead of the text in the feature box; set when
        /// validation or `App.FC_AliasValue` gives a code different from the one typed, and cleared
        /// after defaults are applied or found unneeded.
        /// </summary>
        private string AliasFC_Temp = "";

        #region INITIALIZE
        /// <summary>
        /// Creates the controls and caps each text box's length before the standard control events
        /// are hooked up.
        /// </summary>
        internal ControlPoint(_Application app)
            : base(app)
        {
            this.App = app;

            InitializeComponent();
            this.AutoScaleMode = AutoScaleMode.Inherit;

            //point name
            txtPointName.MaxLength = 8;
            //northing
            txtNorthing.MaxLength = 15;
            //easting
            txtEasting.MaxLength = 15;
            //elevation
            txtElevation.MaxLength = 15;
            //err_y
            txtErrY.MaxLength = 15;
            //err_x
            txtErrX.MaxLength = 15;
            //err_z
            txtErrZ.MaxLength = 15;
            //Feature ID
            txtFeature.MaxLength = 18;
            //Reference ID
            txtReference.MaxLength = 16;

            // Runs last, after the controls exist and their limits are set.
            SetStandardControlEvents();
        }

        /// <summary>
        /// Fills the geometry, attribute and zone drop-downs from comma-separated lists in the
        /// settings XML and selects the first entry of each.
        /// </summary>
        internal override void InitializeControl()
        {
            //Called once in MainForm to initialize from parent's _Application.Settings_XML
            string[] settings = new string[] { "" };

            // Each list is split on commas as it stands, so "P,L" gives two items; an empty node
            // still gives one empty item, because splitting "" returns one empty string.
            settings = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/ControlPoint/Geometry").InnerText.Split(',');
            foreach (string value in settings)
            {
                cboGeometry.Items.Add(value);
            }

            settings = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/ControlPoint/Attribute").InnerText.Split(',');
            foreach (string value in settings)
            {
                cboAttribute.Items.Add(value);
            }

            settings = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/ControlPoint/Zone").InnerText.Split(',');
            foreach (string value in settings)
            {
                cboZone.Items.Add(value);
            }

            // These guards only matter if a list ends up with no items; after a split each list
            // has at least one.
            if (cboGeometry.Items.Count > 0) cboGeometry.SelectedIndex = 0;
            if (cboAttribute.Items.Count > 0) cboAttribute.SelectedIndex = 0;
            if (cboZone.Items.Count > 0) cboZone.SelectedIndex = 0;
        }
        #endregion

        #region INTERFACE

        /// <summary>
        /// Clears this page's comment as well as whatever the base class keeps.
        /// </summary>
        internal override void ClearComment()
        {
            base.ClearComment();
            ControlPointComment = "";
        }

        internal override void Activate(bool set_focus)
        {
            base.Activate(set_focus);
        }

        /// <summary>
        /// Captures baselines before editing: the point name for later prefix comparison, and the
        /// feature ID only while `CurrentFC` is empty, so a value taken earlier (for example by the
        /// "F" key) is not overwritten.
        /// </summary>
        protected override void Control_GotFocus(object sender, System.EventArgs e)
        {
            //Save the name when we get focus in case we need to check children
            if (txtPointName.Focused) LastPointName = txtPointName.Text;
            if (txtFeature.Focused && CurrentFC == "")
            {
                string fc_id = "";
                string fc_descr = "";

                //Get CurrentFC from the fc description
                App.FormatMethods.ParseFeatureDescription(txtFeature.Text, out fc_id, out fc_descr);
                CurrentFC = fc_id;
            }
            
            base.Control_GotFocus(sender, e);
        }

        /// <summary>
        /// Acts when the point name or feature box loses focus; other controls fall through and
        /// nothing happens.
        /// </summary>
        protected override void Control_LostFocus(object sender, System.EventArgs e)
        {
            if (!(sender is Control)) return;
            Control ctl = (Control)sender;
            string new_feature;
            string fc_id;
            string fc_descr;
            bool not_equal;

            switch (ctl.Name)
            {
                case "txtPointName":
                    // May load a different control point, or clear the page and fill defaults,
                    // depending on the typed name.
                    GetPointAttributeValues();
                    break;
                case "txtFeature":
                    new_feature = txtFeature.Text;
                    //fc id
                    fc_id = "";
                    //fc description
                    fc_descr = "";

                    //keep track of whether or not the FC has been updated - in which case
                    //we need to delete the comment info
                    App.FormatMethods.ParseFeatureDescription(new_feature, out fc_id, out fc_descr);
                    // A change only counts when a baseline existed: with `CurrentFC` "MON" and a
                    // new ID "BM" the comment is cleared later, but a first entry with an empty
                    // baseline keeps the comment.
                    not_equal = false;
                    if (CurrentFC != fc_id && CurrentFC != "")
                    {
                        not_equal = true;
                    }

                    // Reset so the next focus on the feature box takes a fresh baseline.
                    CurrentFC = "";

                    // Holds the ID as typed, so after validation it can be compared with the ID
                    // that was actually accepted.
                    AliasFC_Temp = fc_id;



                    // `ValidateFeatureCode` may rewrite `new_feature` through `ref`, so the text
                    // and ID are read again from it below.
                    if (ValidateFeatureCode("P", ref new_feature))
                    {
                        //Check the new feature fc in case we've validated a default.
                        App.FormatMethods.ParseFeatureDescription(new_feature, out fc_id, out fc_descr);
                        // If validation kept the typed ID there is no alias to look up by, so the
                        // temporary alias is dropped; if validation replaced it, the typed ID
                        // stays as the lookup key.
                        if (AliasFC_Temp == fc_id) AliasFC_Temp = "";

                        txtFeature.Text = new_feature;
                        if (not_equal)
                        {
                            //clear out old comment
                            ControlPointComment = "";
                        }

                        // Returning from the feature code builder consumes the flag without
                        // prompting, so the builder's result does not trigger a default refresh.
                        if (InFCB)
                        {
                            InFCB = false;
                        }
                        else
                        {
                            if (txtFeature.Text != "")
                            {
                                CheckFCUpdatePrompt();
                            }
                        }
                    }
                    else
                    {
                        // A rejected code empties the feature box and drops any alias, and also
                        // clears a pending builder flag.
                        if (InFCB)
                        {
                            InFCB = false;
                        }
                        AliasFC_Temp = "";
                        txtFeature.Text = "";
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true when any nonempty default for the current feature (point prefix, geometry,
        /// DTM attribute or zone) differs, ignoring case, from what the page shows, meaning the
        /// user should be asked before the values are replaced.
        /// </summary>
        private bool RequirePrompts()
        {
            string feature_class = "P";
            bool isValid = false;
            string search_string = "";

            // The lookup key is the alias if one is pending, otherwise the feature text before its
            // first '-': "MON-Monument" gives "MON". A '-' at position 0 leaves the text whole.
            if (AliasFC_Temp != "")
            {
                search_string = AliasFC_Temp;
            }
            else
            {
                search_string = txtFeature.Text;
                int pos = search_string.IndexOf("-");
                if (pos > 0)
                {
                    search_string = search_string.Substring(0, pos);
                }
            }

            // `App.FC_AliasValue` is saved and restored around the prefix lookup, so it holds the
            // same value after this call as before it.
            string existing = App.FC_AliasValue;
            String db_point_name = App.GetAttributeFromFeature("point_prefix", search_string, feature_class);
            App.FC_AliasValue = existing;

            String db_geom = App.GetAttributeFromFeature("geometry", search_string, feature_class);
            String db_dtm = App.GetAttributeFromFeature("dtm_attrib", search_string, feature_class);
            String db_zone = App.GetAttributeFromFeature("zone", search_string, feature_class);

            string entered_point_name = "";

            // The entered prefix is the text before the first digit: "CP12" gives "CP". A name
            // with no digits gives "", so any nonempty default prefix counts as different.
            for (int x = 0; x < txtPointName.Text.Length; x++)
            {
                if (Char.IsDigit(txtPointName.Text, x))
                {
                    entered_point_name = txtPointName.Text.Substring(0, x);
                    break;
                }
            }

            // Empty defaults are skipped, so a feature with no configured value never triggers a
            // prompt for that field.
            if (db_point_name.Length > 0 && db_point_name.ToUpper() != entered_point_name.ToUpper())
            {
                isValid = true;
            }
            if (db_geom.Length > 0 && db_geom.ToUpper() != cboGeometry.Text.ToUpper())
            {
                isValid = true;
            }
            if (db_dtm.Length > 0 && db_dtm.ToUpper() != cboAttribute.Text.ToUpper())
            {
                isValid = true;
            }
            if (db_zone.Length > 0 && db_zone.ToUpper() != cboZone.Text.ToUpper())
            {
                isValid = true;
            }
            return isValid;

        }

        /// <summary>
        /// Decides how to apply a newly accepted feature code's defaults: refresh everything on a
        /// blank page, prompt in CEFB mode when defaults would change values, or otherwise refresh
        /// only the point prefix.
        /// </summary>
        internal void CheckFCUpdatePrompt()
        {
            // A pending application-wide alias takes over the lookup key before any defaults are
            // read.
            if (App.FC_AliasValue != "")
            {
                AliasFC_Temp = App.FC_AliasValue;
            }
            // Only when name, attribute, geometry and zone are all empty can every default be
            // written without losing anything the user typed.
            if (txtPointName.Text == "" &&
                cboAttribute.Text == "" &&
                cboGeometry.Text == "" &&
                cboZone.Text == "")
            {
                //refresh is ok as these are empty.
                UpdateFeatureDefaultValues("B"); //refresh ALL
            }
            else
            {
                // In CEFB mode the user decides through the prompt; when nothing would change, the
                // alias is dropped here because no refresh will clear it.
                if (App.CEFB_Mode)
                {
                    if (RequirePrompts())
                    {
                        App.MainForm.ShowFeatureAttribPrompt("ControlPoint");
                    }
                    else
                    {
                        AliasFC_Temp = "";
                    }
                }
                else
                {
                    //refresh keep type values
                    UpdateFeatureDefaultValues("K");
                }
            }
        }

        /// <summary>
        /// Applies feature defaults by kind: "B" sets the point prefix and the geometry, attribute
        /// and zone; "P" only the prefix; "A" only the three attributes; any other value (such as
        /// "K") changes none of them. Upper or lower case both work. The alias is cleared at the
        /// end in every case.
        /// </summary>
        internal void UpdateFeatureDefaultValues(string update_type)
        {
            string feature_class = "P";
            string search_string = "";

            // Same lookup key rule as in `RequirePrompts`: the pending alias, or the feature text
            // before its first '-'.
            if (AliasFC_Temp != "")
            {
                search_string = AliasFC_Temp;
            }
            else
            {
                search_string = txtFeature.Text;
                int pos = search_string.IndexOf("-");
                if (pos > 0)
                {
                    search_string = search_string.Substring(0, pos);
                }
            }

            // Current values are captured first so that fields not covered by `update_type` are
            // written back unchanged.
            string new_point_name = txtPointName.Text;
            string new_geom = cboGeometry.Text;
            string new_attrib = cboAttribute.Text;
            string new_zone = cboZone.Text;
            string new_feature = txtFeature.Text;
            string new_comment = ControlPointComment;

            if (update_type.ToUpper() == "B" || update_type.ToUpper() == "P") //point
            {
                // Only the prefix is written, such as "CP"; `GetPointAttributeValues` below then
                // resolves it to a full name or marks it as new.
                new_point_name = App.GetAttributeFromFeature("point_prefix", search_string, feature_class);
                // A loaded record getting a new prefix stands for a different point, so its
                // comment is not carried over.
                if (LoadedControlPointID != "" && LoadedControlPointID != "-1")
                {
                    //Switch pages...clear comment as it was loaded
                    new_comment = "";
                }
            }
            if (update_type.ToUpper() == "B" || update_type.ToUpper() == "A") //attrib
            {
                new_geom = App.GetAttributeFromFeature("geometry", search_string, feature_class);
                new_attrib = App.GetAttributeFromFeature("dtm_attrib", search_string, feature_class);
                new_zone = App.GetAttributeFromFeature("zone", search_string, feature_class);
            }
            // Recorded before the name changes so the old and new prefixes can be compared during
            // the lookup.
            LastPointName = txtPointName.Text;
            txtPointName.Text = new_point_name;
            // This lookup may load another record or clear and refill the page, so the geometry,
            // attribute, zone, feature and comment are written after it and the values chosen here
            // win.
            GetPointAttributeValues();
            cboGeometry.Text = new_geom;
            cboAttribute.Text = new_attrib;
            cboZone.Text = new_zone;
            txtFeature.Text = new_feature;
            ControlPointComment = new_comment;

            // Both aliases are cleared once used, so a later refresh falls back to the feature
            // text.
            App.FC_AliasValue = "";
            AliasFC_Temp = "";
        }

        /// <summary>
        /// Handles single-key commands from the message bar; returning true means the key was
        /// consumed, false lets it go on unhandled.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            string fc_id, fc_descr;

            switch (keychar)
            {
                // Enter leaves this page for the switchboard, both on the mobile control and in
                // the desktop interface.
                case "\r":
                    App.MainForm.ShowMobileControl("Switchboard", true);
                    App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                    return true;
                case "Q":
                    App.MainForm.ShowFeatureCodeBuilder("ControlPoint", "P", txtFeature);
                    return true;
                case "3": //Delete
                    PageDelete();
                    return true;
                case "4": //RollBack
                    PageRollBack();
                    return true;
                case "5": //Roll Forward
                    PageRollForward();
                    return true;
                case "0": //Save
                    this.PageSave();
                    return true;
                case "C":
                    App.MainForm.ShowComment("ControlPoint", ControlPointComment);
                    return true;
                // "F" only records the current feature ID as the change baseline, then falls
                // through to return false so the key is not treated as consumed.
                case "F":
                    fc_id = "";
                    fc_descr = "";
                    App.FormatMethods.ParseFeatureDescription(txtFeature.Text, out fc_id, out fc_descr);
                    CurrentFC = fc_id;
                    break;
                // Opens the builder only in CEFB mode and only for a code that exists as a point
                // feature; the key is consumed either way.
                case "-":
                    if (App.CEFB_Mode)
                    {
                        if (App.MainForm.HHFCB.FeatureCodeExists(txtFeature.Text, "p"))
                        {
                            InFCB = true;
                            App.MainForm.ShowFeatureCodeBuilder("ControlPoint", "P", txtFeature, true);
                        }
                    }
                    return true;
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Filters typed characters for the focused box; Enter is left alone so the message bar and
        /// base handling can use it.
        /// </summary>
        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar != (char)13) ///////13 == Enter key
            {
                if (txtPointName.Focused)
                {
                    // Point names accept only digits and upper-case letters.
                    TextBox_KeyPress_Filtered(txtPointName, e, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");
                    return;
                }
                if (txtFeature.Focused)
                {
                    // After the usual filtering, a '-' in CEFB mode after a known point code opens
                    // the builder and is swallowed, so it never reaches the text.
                    TextBox_KeyPress_FeatureCode(txtFeature, e);
                    if (e.KeyChar == '-'  && App.CEFB_Mode)
                    {
                        if (App.MainForm.HHFCB.FeatureCodeExists(txtFeature.Text,"p"))
                        {
                            InFCB = true;
                            App.MainForm.ShowFeatureCodeBuilder("ControlPoint", "P", txtFeature, true);
                            e.Handled = true;
                        }
                    }
                    return;
                }
                if (txtNorthing.Focused)
                {
                    // Coordinate and error boxes accept only digits and '.', so negative values
                    // cannot be typed.
                    TextBox_KeyPress_Filtered(txtNorthing, e, "0123456789.");
                    return;
                }
                if (txtErrX.Focused)
                {
                    TextBox_KeyPress_Filtered(txtErrX, e, "0123456789.");
                    return;
                }
                if (txtEasting.Focused)
                {
                    TextBox_KeyPress_Filtered(txtEasting, e, "0123456789.");
                    return;
                }
                if (txtErrY.Focused)
                {
                    TextBox_KeyPress_Filtered(txtErrY, e, "0123456789.");
                    return;
                }
                if (txtElevation.Focused)
                {
                    TextBox_KeyPress_Filtered(txtElevation, e, "0123456789.");
                    return;
                }
                if (txtErrZ.Focused)
                {
                    TextBox_KeyPress_Filtered(txtErrZ, e, "0123456789.");
                    return;
                }
            }
        }

        /// <summary>
        /// Refilters the text after changes such as pastes, using the same character sets as key
        /// entry; the reference name has its own rule, and only the focused box is checked.
        /// </summary>
        protected override void TextBox_TextChanged(object sender, System.EventArgs e)
        {
            if (txtPointName.Focused) { TextBox_TextChanged_Filtered(txtPointName, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ"); return; }
            if (txtFeature.Focused) { TextBox_TextChanged_FeatureCode(txtFeature); return; }
            if (txtReference.Focused) { TextBox_TextChanged_ReferenceName(txtReference); return; }
            if (txtEasting.Focused) { TextBox_TextChanged_Filtered(txtEasting, "0123456789."); return; }
            if (txtErrX.Focused) { TextBox_TextChanged_Filtered(txtErrX, "0123456789."); return; }
            if (txtNorthing.Focused) { TextBox_TextChanged_Filtered(txtNorthing, "0123456789."); return; }
            if (txtErrY.Focused) { TextBox_TextChanged_Filtered(txtErrY, "0123456789."); return; }
            if (txtElevation.Focused) { TextBox_TextChanged_Filtered(txtElevation, "0123456789."); return; }
            if (txtErrZ.Focused) { TextBox_TextChanged_Filtered(txtErrZ, "0123456789."); return; }
        }

        #endregion

        #region PAGE

        /// <summary>
        /// Loads a control point into the page only when its row, its control point file row and
        /// its point list row all read; otherwise it clears the page but keeps the active file as
        /// the page's file.
        /// </summary>
        internal void PageLoad(string ctlpoint_id_string)
        {
            //* Input ControlPointID to load
            //* Output Load CTP point and insert Point Attrib Info.
            //** Search CTLPoint.

            try
            {
                SqlCeDataReader ctlpoint_dr = null;
                SqlCeDataReader ctlfile_dr = null;
                SqlCeDataReader point_dr = null;

                string ctlFileId_string = "";
                string pointId_string = "";

                // Reset first so a failed load cannot leave the IDs of the page shown before.
                LoadedControlPointFileID = "";
                LoadedControlPointID = "";
                LoadedControlPointPointID = "";

                bool add_ctlpoint = false;

                ctlpoint_dr = App.Data.ControlPoints.CreatePrimaryDataReader(ctlpoint_id_string);
                if (ctlpoint_dr != null)
                {
                    if (ctlpoint_dr.Read())
                    {
                        // The file row is only checked to exist; no values are read from it.
                        ctlFileId_string = App.Data.ControlPoints.GetString(ctlpoint_dr, "CTLFile_ID");
                        ctlfile_dr = App.Data.ControlPointFiles.CreatePrimaryDataReader(ctlFileId_string);
                        if (ctlfile_dr != null)
                        {
                            if (ctlfile_dr.Read())
                            {
                                pointId_string = App.Data.ControlPoints.GetString(ctlpoint_dr, "Point_ID");
                                point_dr = App.Data.PointList.CreatePrimaryDataReader(pointId_string);
                                if (point_dr != null)
                                {
                                    if (point_dr.Read())
                                    {
                                        add_ctlpoint = true;
                                    }
                                }
                            }
                        }
                    }
                }

                if (add_ctlpoint == false)
                {
                    App.Data.CloseAndDispose(ctlpoint_dr);
                    App.Data.CloseAndDispose(ctlfile_dr);
                    App.Data.CloseAndDispose(point_dr);
                    // Read by `IsPageSaveAllowed` on the next save, since `ClearCurrentPage` does
                    // not reset the file ID.
                    LoadedControlPointFileID = App.ActiveCTLFileID;
                    ClearCurrentPage();
                    return;
                }

                LoadedControlPointID = ctlpoint_id_string;
                LoadedControlPointPointID = pointId_string;
                LoadedControlPointFileID = ctlFileId_string;
                // Loading a point also makes its file the active one, so new points saved next go
                // into the same file.
                App.ActiveCTLFileID = ctlFileId_string;

                //** From TCPoints
                txtPointName.Text = App.Data.PointList.GetString(point_dr, "PointName");
                // Both name baselines are set, so leaving the name box unchanged will not trigger
                // another lookup.
                LastPointName = txtPointName.Text;
                CurrentPointName = txtPointName.Text.Trim();
                // Name, geometry, zone, attribute, feature, reference and comment come from the
                // point list row; coordinates and errors come from the control point row.
                cboGeometry.SelectedItem = App.Data.PointList.GetString(point_dr, "PointGeometry");
                cboZone.SelectedItem = App.Data.PointList.GetString(point_dr, "Zone");
                cboAttribute.SelectedItem = App.Data.PointList.GetString(point_dr, "DTMAttribute");
                txtFeature.Text = App.Data.PointList.GetString(point_dr, "FeatureCode");
                txtReference.Text = App.Data.PointList.GetString(point_dr, "PointRefName");
                ControlPointComment = App.Data.PointList.GetString(point_dr, "Comment");

                txtNorthing.Text = App.Data.ControlPoints.GetString(ctlpoint_dr, "Y");
                txtErrY.Text = App.Data.ControlPoints.GetString(ctlpoint_dr, "ErrY");
                txtEasting.Text = App.Data.ControlPoints.GetString(ctlpoint_dr, "X");
                txtErrX.Text = App.Data.ControlPoints.GetString(ctlpoint_dr, "ErrX");
                txtElevation.Text = App.Data.ControlPoints.GetString(ctlpoint_dr, "Z");
                txtErrZ.Text = App.Data.ControlPoints.GetString(ctlpoint_dr, "ErrZ");

                App.Data.CloseAndDispose(ctlpoint_dr);
                App.Data.CloseAndDispose(ctlfile_dr);
                App.Data.CloseAndDispose(point_dr);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves only when the loaded file has its unit and datum settings, and shows "Saved" only
        /// when the write succeeded.
        /// </summary>
        internal override void PageSave()
        {
            try
            {
                if (IsPageSaveAllowed() == false)
                {
                    return;
                }
                bool saved = SaveCurrentRecord();
                if (saved) SetMessageBarText("Saved");
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Inserts or updates the control point row and its point list entry, then refreshes the
        /// desktop interface with the record selected; returns false with a message-bar or dialog
        /// error on any failure.
        /// </summary>
        internal bool SaveCurrentRecord()
        {
            // Names the current stage so an exception log shows which step failed.
            string error_point = "Save Initialize";
            try
            {
                //** The app only deletes ctlpoints by deleting the ctlfile that contains them.
                //** PullControlPoints() will only autopull points in the DesignFile only, no CTLPoints.

                if (DuplicatePointExists(txtPointName.Text.Trim(), LoadedControlPointID))
                {
                    SetMessageBarText("ERROR Duplicate found!");
                    return false;
                }

                bool add_record = false;
                SqlCeResultSet ctlpoint_rs = null;

                // An unsaved page opens the result set without a row; an existing ID positions on
                // that row, and `add_record` becomes true only if it reads.
                if ((LoadedControlPointID == "") || (LoadedControlPointID == "-1"))
                {
                    error_point = "Get New Control Point";
                    ctlpoint_rs = this.App.Data.ControlPoints.CreatePrimaryResultSet();
                    add_record = false;
                }
                else
                {
                    error_point = "Retrieve Existing Control Point";
                    ctlpoint_rs = this.App.Data.ControlPoints.CreatePrimaryResultSet(LoadedControlPointID);
                    if (ctlpoint_rs != null) add_record = ctlpoint_rs.Read();
                }

                error_point = "Validate Control Point";
                if (ctlpoint_rs == null)
                {
                    App.Data.CloseAndDispose(ctlpoint_rs);
                    SetMessageBarText("ERROR Not Saved!");
                    return false;
                }

                SqlCeUpdatableRecord rec;
                // With an existing ID whose row no longer reads, a new row is inserted too, so the
                // save never fails just because the row is gone.
                if (add_record == false)
                {
                    //** This is a new point.
                    error_point = "Create New Control Point Record";
                    rec = ctlpoint_rs.CreateRecord();
                    // New rows go into the active file, which may differ from
                    // `LoadedControlPointFileID`; the file ID is read back after the update.
                    App.Data.ControlPoints.SetInteger(rec, "CTLFile_ID", App.ActiveCTLFileID);
                    // Positioning on the inserted row lets the next line read the ID the database
                    // assigned.
                    ctlpoint_rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);

                    LoadedControlPointID = App.Data.ControlPoints.GetString(ctlpoint_rs, "ID");
                    App.ActiveControlPointID = LoadedControlPointID;
                }
                // Set while values are written and the interface reloads, and reset on both the
                // success and the exception path.
                App.MainForm.PageLoading = true;

                int zone_num = 0;

                //** UPSERT Point Attribute
                error_point = "Update Point Attribute Info";
                _Application.PointAttributes pattrib;
                pattrib = new _Application.PointAttributes();
                pattrib.point_name = txtPointName.Text;
                pattrib.ref_name = txtReference.Text;
                pattrib.point_geometry = cboGeometry.Text;
                pattrib.dtm_attrib = cboAttribute.Text;
                // A zone that does not parse as an integer leaves `pattrib.zone` at its default.
                if (App.FormatMethods.IntTryParse(cboZone.Text, out zone_num))
                {
                    pattrib.zone = zone_num;
                }

                pattrib.feature_code = txtFeature.Text;
                pattrib.comment = ControlPointComment;
                pattrib.role = "control point";

                App.AddPointName(txtPointName.Text);

                // The returned point list ID links the control point row to its point.
                int new_point_id = App.AddPointListValue(pattrib, false, false);

                error_point = "Set Control Point Values";
                App.Data.ControlPoints.SetInteger(ctlpoint_rs, "Point_ID", new_point_id);
                App.Data.ControlPoints.SetDouble(ctlpoint_rs, "X", txtEasting.Text);
                App.Data.ControlPoints.SetDouble(ctlpoint_rs, "Y", txtNorthing.Text);
                App.Data.ControlPoints.SetDouble(ctlpoint_rs, "Z", txtElevation.Text);
                App.Data.ControlPoints.SetDouble(ctlpoint_rs, "ErrX", txtErrX.Text);
                App.Data.ControlPoints.SetDouble(ctlpoint_rs, "ErrY", txtErrY.Text);
                App.Data.ControlPoints.SetDouble(ctlpoint_rs, "ErrZ", txtErrZ.Text);

                error_point = "Update Control Point Record";
                ctlpoint_rs.Update();

                error_point = "Set App Vars";

                // Read back after `Update` so the page and the application's active IDs match the
                // stored row.
                LoadedControlPointID = App.Data.ControlPoints.GetString(ctlpoint_rs, "ID");
                LoadedControlPointFileID = App.Data.ControlPoints.GetString(ctlpoint_rs, "CTLFile_ID");

                App.Data.CloseAndDispose(ctlpoint_rs);

                App.ActiveControlPointID = LoadedControlPointID;
                App.ActiveCTLFileID = LoadedControlPointFileID;
                App.ActiveRemarkRefTable = App.Data.ControlPoints.TableID;
                App.ActiveRemarkRefID = LoadedControlPointID;

                error_point = "Reload Interface";
                // Selection key format shared with roll, delete and lookup navigation:
                // "ControlPoint:ControlPointID=" followed by the ID.
                string selected_item = "ControlPoint:ControlPointID=" + LoadedControlPointID;

                App.MainForm.LoadDesktopInterface();
                App.MainForm.LoadDesktopInterfaceItem(selected_item);
                App.MainForm.PageLoading = false;

                return true;
            }
            catch (Exception ex)
            {
                App.MainForm.PageLoading = false;
                try
                {
                    App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "ControlPoint", "SaveCurrentRecord", error_point);
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                catch (Exception ex2)
                {
                    System.Windows.Forms.MessageBox.Show("Exception in error handling: " + ex2.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true when another control point in the same file, with a different point list
        /// ID, has exactly this point name (case-sensitive); the file comes from the control point
        /// row itself.
        /// </summary>
        private bool DuplicatePointExists(string find_point_name, string ctlpoint_id_string)
        {
            SqlCeDataReader ctlpoint_dr = App.Data.ControlPoints.CreatePrimaryDataReader(ctlpoint_id_string);
            // With no readable row for the given ID, such as "-1" on an unsaved page, there is no
            // file to search and the result is false.
            if (!App.Data.Read(ctlpoint_dr))
            {
                //Can't do duplicates if the one being checked doesn't exist.
                return false;
            }

            SqlCeDataReader dr2 = null;
            int this_point_id = App.Data.ControlPoints.GetInt32(ctlpoint_dr, "Point_ID");
            int found_point_id = 0;

            string found_point_name = "";

            bool is_duplicate = false;

            int ctlfile_id = App.Data.ControlPoints.GetInt32(ctlpoint_dr, "CTLFile_ID");

            // Walks every control point in the file through its file index, skipping the row that
            // links to this point's own point list entry.
            ctlpoint_dr = App.Data.ControlPoints.CreateDataReader("IDX_CTLFile_ID", ctlfile_id);
            if (ctlpoint_dr != null)
            {
                while (ctlpoint_dr.Read())
                {
                    found_point_id = App.Data.ControlPoints.GetInt32(ctlpoint_dr, "Point_ID");
                    if (found_point_id != this_point_id)
                    {
                        //** Get the point_name
                        dr2 = App.Data.PointList.CreatePrimaryDataReader(found_point_id);
                        if (App.Data.Read(dr2))
                        {
                            found_point_name = App.Data.PointList.GetString(dr2, "PointName");
                            App.Data.CloseAndDispose(dr2);

                            // Stops at the first match; a missing point list row for another
                            // control point is skipped.
                            if (found_point_name == find_point_name)
                            {
                                is_duplicate = true;
                                break;
                            }
                        }
                    }
                }
                App.Data.CloseAndDispose(ctlpoint_dr);
            }
            return is_duplicate;
        }

        /// <summary>
        /// Asks before deleting, moves the page to the next record first, deletes the old row, then
        /// either shows the next record or returns to the switchboard when no other record came up.
        /// </summary>
        internal override void PageDelete()
        {
            if ((LoadedControlPointID == "") || (LoadedControlPointID == "-1"))
            {
                SetMessageBarText("No Record Selected!");
                return;
            }

            string point_name = "";

            try
            {
                SqlCeDataReader ctlpoint_dr = null;
                SqlCeDataReader dr = null;
                string point_id_string = "";
                bool found_point = false;

                ctlpoint_dr = App.Data.ControlPoints.CreatePrimaryDataReader(LoadedControlPointID);
                if (ctlpoint_dr != null)
                {
                    if (ctlpoint_dr.Read())
                    {
                        point_id_string = App.Data.ControlPoints.GetString(ctlpoint_dr, "Point_ID");
                        dr = App.Data.PointList.CreatePrimaryDataReader(point_id_string);
                        if (dr != null)
                        {
                            if (dr.Read())
                            {
                                found_point = true;
                            }
                        }
                    }
                }

                // If the control point or its point list row cannot be read, it returns without
                // asking or deleting.
                if (found_point == false)
                {
                    App.Data.CloseAndDispose(ctlpoint_dr);
                    App.Data.CloseAndDispose(dr);
                    return;
                }

                point_name = App.Data.PointList.GetString(dr, "PointName");
                App.Data.CloseAndDispose(ctlpoint_dr);
                App.Data.CloseAndDispose(dr);
            }
            catch (Exception ex)
            {
                // After an error here the prompt still appears, with an empty point name.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            if (System.Windows.Forms.MessageBox.Show("Do you want to delete the Control Point: " +
                point_name +
                "?", "Delete?", System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                System.Windows.Forms.MessageBoxIcon.Question,
                System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
            {
                // Rolling forward before deleting leaves the page on the next record; with a
                // single row the roll-forward selects that same row again, and the unchanged ID
                // then signals that nothing is left to show.
                string old_id = LoadedControlPointID;
                PageRollForward();
                bool do_clear = false;
                if (old_id == LoadedControlPointID) do_clear = true;

                System.Data.SqlServerCe.SqlCeResultSet rs = App.Data.ControlPoints.CreatePrimaryResultSet(old_id);
                // If the row has already gone, nothing is deleted and the interface is not
                // reloaded.
                if (!App.Data.Read(rs)) return;
                rs.Delete();
                App.Data.CloseAndDispose(rs);

                App.MainForm.LoadInterface();

                if (do_clear)
                {
                    ClearCurrentPage();
                    App.MainForm.ShowMobileControl("Switchboard", true);
                    App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                }
                else
                {
                    string select_string = "ControlPoint:ControlPointID=" + LoadedControlPointID;
                    App.MainForm.LoadInterfaceItem(select_string);
                    App.MainForm.ActivateCurrentMobileControl(true);
                }
            }
        }

        /// <summary>
        /// Loads the record before the current one in primary-key order, wrapping to the last when
        /// the current one is first. With rows A, B, C: at B it loads A; at A the loop finds no
        /// earlier row and ends holding C.
        /// </summary>
        internal override void PageRollBack()
        {
            string cp_id = "";
            string first_id = "";
            if (LoadedControlPointID == "") return;
            SqlCeDataReader rdr = App.Data.ControlPoints.CreatePrimaryDataReader();
            if (rdr == null) return;
            while (rdr.Read())
            {
                cp_id = App.Data.ControlPoints.GetString(rdr, "ID");
                // The `first_id != ""` test keeps the loop from stopping on the very first row,
                // which makes the wrap to the last row work.
                if (cp_id == LoadedControlPointID && first_id != "") break;
                first_id = cp_id;
            }
            App.Data.CloseAndDispose(rdr);
            if (first_id != "")
            {
                string select_string = "ControlPoint:ControlPointID=" + first_id;
                App.MainForm.LoadInterfaceItem(select_string);
                App.MainForm.ActivateCurrentMobileControl(true);
            }
        }

        /// <summary>
        /// Loads the record after the current one in primary-key order, wrapping to the first. With
        /// rows A, B, C: at B it loads C; at C the loop ends with no `last_id`, so A is used; with
        /// only A it loads A again.
        /// </summary>
        internal override void PageRollForward()
        {
            string cp_id = "";
            string first_id = "";
            string last_id = "";
            if (LoadedControlPointID == "") return;
            SqlCeDataReader rdr = App.Data.ControlPoints.CreatePrimaryDataReader();
            if (rdr == null) return;
            bool found = false;
            while (rdr.Read())
            {
                cp_id = App.Data.ControlPoints.GetString(rdr, "ID");
                if (first_id == "") first_id = cp_id;
                if (found)
                {
                    last_id = cp_id;
                    break;
                }
                if (cp_id == LoadedControlPointID) found = true;
            }
            App.Data.CloseAndDispose(rdr);
            if (last_id == "") last_id = first_id;
            if (last_id != "")
            {
                string select_string = "ControlPoint:ControlPointID=" + last_id;
                App.MainForm.LoadInterfaceItem(select_string);
                App.MainForm.ActivateCurrentMobileControl(true);
            }
        }

        #endregion

        #region HELPERS

        /// <summary>
        /// Resets fields and name baselines and marks the page unsaved with ID "-1"; the file ID
        /// and comment are left as they are.
        /// </summary>
        internal void ClearCurrentPage()
        {
            LastPointName = "";
            CurrentPointName = "";
            LoadedControlPointID = "-1";
            LoadedControlPointPointID = "-1";
            txtPointName.Text = "";
            txtNorthing.Text = "";
            txtErrY.Text = "";
            txtEasting.Text = "";
            txtErrX.Text = "";
            txtElevation.Text = "";
            txtErrZ.Text = "";
            txtFeature.Text = "";
            txtReference.Text = "";
            cboAttribute.Text = "";
            cboGeometry.Text = "";
            cboZone.Text = "";
        }

        /// <summary>
        /// Resolves the typed point name when it differs from `CurrentPointName`: loads an existing
        /// control point with that name, or clears the page and fills it from point-name
        /// validation.
        /// </summary>
        private void GetPointAttributeValues()
        {
            string fetch_msg;
            string point_name = txtPointName.Text.Trim();
            if (point_name != CurrentPointName)
            {
                string ctlpoint_id = GetControlPointIdFromPointName(point_name);
                // A hit loads the record and selects it in the interface without moving focus.
                if (ctlpoint_id != "-1")
                {
                    PageLoad(ctlpoint_id);

                    if (ctlpoint_id != "")
                    {
                        string select_string = "ControlPoint:ControlPointID=" + ctlpoint_id;
                        App.MainForm.LoadInterfaceItem(select_string);
                        App.MainForm.ActivateCurrentMobileControl(false);
                    }
                    return;
                }

                App.ActiveControlPointID = "-1";
                ClearCurrentPage();
                // The typed name is put back after the clear, and the baseline emptied so the page
                // counts as unresolved until validation succeeds.
                txtPointName.Text = point_name;
                CurrentPointName = "";
                if (point_name != "")
                {
                    _Application.PointAttributes pa;
                    pa = new _Application.PointAttributes();

                    string err_msg = "";
                    // An empty result means the name is valid and `pa` has its stored attributes;
                    // "Doesn't exist!" means it can be used as a new point; any other text is an
                    // error message.
                    fetch_msg = App.GetValidPointNameAndAttributes(
                        point_name, out pa, out err_msg);

                    if (fetch_msg == "")
                    {
                        txtPointName.Text = pa.point_name;
                        // The feature code is taken from `pa` when the box is empty or when
                        // `App.DoesPrefixMatch` says the old and new names do not share a prefix.
                        if (txtFeature.Text == "" || !App.DoesPrefixMatch(LastPointName, pa.point_name))
                        {
                            txtFeature.Text = pa.feature_code;
                        }
                        txtReference.Text = pa.ref_name;
                        cboGeometry.Text = pa.point_geometry;
                        cboAttribute.Text = pa.dtm_attrib;
                        cboZone.Text = pa.zone.ToString();
                        ControlPointComment = pa.comment;
                        CurrentPointName = txtPointName.Text;
                        MessageBarErrorMessage = err_msg;

                        //** Clear Numbers
                        txtNorthing.Text = "";
                        txtEasting.Text = "";
                        txtElevation.Text = "";
                        txtErrX.Text = "";
                        txtErrY.Text = "";
                        txtErrZ.Text = "";
                        LastPointName = txtPointName.Text;
                        SetMessageBarText(MessageBarErrorMessage);
                    }
                    else if (fetch_msg == "Doesn't exist!")
                    {
                        this.LastPointName = txtPointName.Text;
                        CurrentPointName = txtPointName.Text;
                        err_msg = "New Point name";
                        MessageBarErrorMessage = err_msg;
                        SetMessageBarText(err_msg);
                    }
                    else
                    {
                        // An invalid name is removed and the message stored, but it is not shown
                        // on the message bar here.
                        this.txtPointName.Text = "";
                        MessageBarErrorMessage = fetch_msg;
                    }
                }
            }
        }

        /// <summary>
        /// Requires the page's control point file to exist and to have units, state plane code, NAD
        /// and NGVD set; only the first blank one, in that order, is reported.
        /// </summary>
        private bool IsPageSaveAllowed()
        {
            SqlCeDataReader ctlfile_dr = App.Data.ControlPointFiles.CreatePrimaryDataReader(LoadedControlPointFileID);
            if (!App.Data.Read(ctlfile_dr))
            {
                SetMessageBarText("No Control Point Settings!");
                return false;
            }

            string criticals = "";
            if (App.Data.ControlPointFiles.GetString(ctlfile_dr, "Units") == "") criticals = "Units Not Set!";
            else if (App.Data.ControlPointFiles.GetString(ctlfile_dr, "StatePlaneCode") == "") criticals = "State Plane Not Set!";
            else if (App.Data.ControlPointFiles.GetString(ctlfile_dr, "NAD") == "") criticals = "NAD Not Set!";
            else if (App.Data.ControlPointFiles.GetString(ctlfile_dr, "NGVD") == "") criticals = "NGVD Not Set!";
            App.Data.CloseAndDispose(ctlfile_dr);

            if (criticals != "")
            {
                SetMessageBarText(criticals);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps a trimmed point name to the first matching point list ID, then to the first control
        /// point using that point; returns "-1" when either lookup finds nothing or any exception
        /// occurs.
        /// </summary>
        private string GetControlPointIdFromPointName(string point_name)
        {
            SqlCeDataReader rdr = null;
            int point_id = -1;
            string ctlpoint_id = "-1";

            try
            {
                point_name = point_name.Trim();

                //** First find the point_id
                rdr = App.Data.PointList.CreateDataReader("IDX_PointName", new object[] { point_name });
                if (rdr != null)
                {
                    if (rdr.Read())
                    {
                        point_id = App.Data.PointList.GetInt32(rdr, "ID");
                    }
                    App.Data.CloseAndDispose(rdr);
                }

                //** Now try to find a ctlpoint based on point_id
                if (point_id > -1)
                {
                    rdr = App.Data.ControlPoints.CreateDataReader("IDX_Point_ID", new object[] { point_id });
                    if (rdr != null)
                    {
                        if (App.Data.Read(rdr))
                        {
                            ctlpoint_id = App.Data.ControlPoints.GetString(rdr, "ID");
                        }
                        App.Data.CloseAndDispose(rdr);
                    }
                }
            }
            catch
            {
                //** Eat Exceptions.
            }

            return ctlpoint_id;
        }
        #endregion

        #region DESIGNER

        /// <summary>
        /// Disposes the designer component container, when one exists, before the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: point name, geometry, attribute and zone across the top, then feature
        /// code with the builder button, reference, and the easting, northing and elevation rows
        /// each with its error box; tab order follows that reading order and ends at the comment
        /// button.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtEasting = new System.Windows.Forms.TextBox();
            this.txtNorthing = new System.Windows.Forms.TextBox();
            this.txtElevation = new System.Windows.Forms.TextBox();
            this.txtErrX = new System.Windows.Forms.TextBox();
            this.txtErrY = new System.Windows.Forms.TextBox();
            this.txtErrZ = new System.Windows.Forms.TextBox();
            this.cboZone = new System.Windows.Forms.ComboBox();
            this.cboAttribute = new System.Windows.Forms.ComboBox();
            this.cboGeometry = new System.Windows.Forms.ComboBox();
            this.txtPointName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.txtFeature = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtReference = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnFeatureCodeBuilder = new System.Windows.Forms.Button();
            this.btnComment = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtEasting
            // 
            this.txtEasting.Location = new System.Drawing.Point(16, 96);
            this.txtEasting.Name = "txtEasting";
            this.txtEasting.Size = new System.Drawing.Size(107, 21);
            this.txtEasting.TabIndex = 7;
            this.txtEasting.Tag = "X, Easting (X) = ?";
            // 
            // txtNorthing
            // 
            this.txtNorthing.Location = new System.Drawing.Point(16, 119);
            this.txtNorthing.Name = "txtNorthing";
            this.txtNorthing.Size = new System.Drawing.Size(107, 21);
            this.txtNorthing.TabIndex = 9;
            this.txtNorthing.Tag = "Y, Northing (Y) = ?";
            // 
            // txtElevation
            // 
            this.txtElevation.Location = new System.Drawing.Point(16, 142);
            this.txtElevation.Name = "txtElevation";
            this.txtElevation.Size = new System.Drawing.Size(107, 21);
            this.txtElevation.TabIndex = 11;
            this.txtElevation.Tag = "E, Elevation (Z) = ?";
            // 
            // txtErrX
            // 
            this.txtErrX.Location = new System.Drawing.Point(129, 96);
            this.txtErrX.Name = "txtErrX";
            this.txtErrX.Size = new System.Drawing.Size(107, 21);
            this.txtErrX.TabIndex = 8;
            this.txtErrX.Tag = ", Err (X) = ?";
            // 
            // txtErrY
            // 
            this.txtErrY.Location = new System.Drawing.Point(129, 119);
            this.txtErrY.Name = "txtErrY";
            this.txtErrY.Size = new System.Drawing.Size(107, 21);
            this.txtErrY.TabIndex = 10;
            this.txtErrY.Tag = ", Err (Y) = ?";
            // 
            // txtErrZ
            // 
            this.txtErrZ.Location = new System.Drawing.Point(129, 142);
            this.txtErrZ.Name = "txtErrZ";
            this.txtErrZ.Size = new System.Drawing.Size(107, 21);
            this.txtErrZ.TabIndex = 12;
            this.txtErrZ.Tag = ", Err (Z) = ?";
            // 
            // cboZone
            // 
            this.cboZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboZone.Location = new System.Drawing.Point(199, 26);
            this.cboZone.Name = "cboZone";
            this.cboZone.Size = new System.Drawing.Size(36, 22);
            this.cboZone.TabIndex = 3;
            this.cboZone.Tag = "Z, Zone # (1-9) = ?";
            // 
            // cboAttribute
            // 
            this.cboAttribute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAttribute.Location = new System.Drawing.Point(148, 26);
            this.cboAttribute.Name = "cboAttribute";
            this.cboAttribute.Size = new System.Drawing.Size(36, 22);
            this.cboAttribute.TabIndex = 2;
            this.cboAttribute.Tag = "A, DTM Attribute";
            // 
            // cboGeometry
            // 
            this.cboGeometry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGeometry.Location = new System.Drawing.Point(96, 26);
            this.cboGeometry.Name = "cboGeometry";
            this.cboGeometry.Size = new System.Drawing.Size(36, 22);
            this.cboGeometry.TabIndex = 1;
            this.cboGeometry.Tag = "G, Point Geometry";
            // 
            // txtPointName
            // 
            this.txtPointName.Location = new System.Drawing.Point(16, 27);
            this.txtPointName.Name = "txtPointName";
            this.txtPointName.Size = new System.Drawing.Size(65, 21);
            this.txtPointName.TabIndex = 0;
            this.txtPointName.Tag = "N, Point Name = ?";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(0, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 16);
            this.label3.Text = "N:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(81, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 16);
            this.label1.Text = "G:";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(133, 28);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(20, 16);
            this.label11.Text = "A:";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(184, 28);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(20, 16);
            this.label12.Text = "Z:";
            // 
            // txtFeature
            // 
            this.txtFeature.Location = new System.Drawing.Point(16, 50);
            this.txtFeature.Name = "txtFeature";
            this.txtFeature.Size = new System.Drawing.Size(168, 21);
            this.txtFeature.TabIndex = 4;
            this.txtFeature.Tag = "F, Feature Code = ?";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(2, 52);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(20, 16);
            this.label13.Text = "F:";
            // 
            // txtReference
            // 
            this.txtReference.Location = new System.Drawing.Point(16, 73);
            this.txtReference.Name = "txtReference";
            this.txtReference.Size = new System.Drawing.Size(220, 21);
            this.txtReference.TabIndex = 6;
            this.txtReference.Tag = "B, Reference Name?";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(1, 75);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(20, 16);
            this.label14.Text = "B:";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(1, 98);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 16);
            this.label5.Text = "X:";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(1, 121);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(20, 16);
            this.label6.Text = "Y:";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(1, 144);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(20, 16);
            this.label7.Text = "E:";
            // 
            // btnFeatureCodeBuilder
            // 
            this.btnFeatureCodeBuilder.Location = new System.Drawing.Point(185, 50);
            this.btnFeatureCodeBuilder.Name = "btnFeatureCodeBuilder";
            this.btnFeatureCodeBuilder.Size = new System.Drawing.Size(50, 21);
            this.btnFeatureCodeBuilder.TabIndex = 5;
            this.btnFeatureCodeBuilder.Tag = "Q, Feature Code Builder";
            this.btnFeatureCodeBuilder.Text = "Q:FCB";
            // 
            // btnComment
            // 
            this.btnComment.Location = new System.Drawing.Point(185, 2);
            this.btnComment.Name = "btnComment";
            this.btnComment.Size = new System.Drawing.Size(50, 21);
            this.btnComment.TabIndex = 13;
            this.btnComment.Tag = "C, Enter Comment";
            this.btnComment.Text = "C:";
            // 
            // ControlPoint
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.txtReference);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.txtFeature);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.cboZone);
            this.Controls.Add(this.cboAttribute);
            this.Controls.Add(this.cboGeometry);
            this.Controls.Add(this.txtPointName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.txtErrZ);
            this.Controls.Add(this.txtElevation);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtErrY);
            this.Controls.Add(this.txtNorthing);
            this.Controls.Add(this.txtErrX);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtEasting);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnFeatureCodeBuilder);
            this.Controls.Add(this.btnComment);
            this.Name = "ControlPoint";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
