/*
 * Serves as a handheld data-entry panel for tape measurements. A tape has a foresight point (name,
 * feature code, geometry, attribute, zone and comment), an occupied point, a backsight point, a
 * direction of F, R, B or L and a distance. Focus-loss handlers check and normalise each field:
 * leaving the point name pulls stored attributes, and leaving the feature code can open a prompt
 * or apply feature defaults. PageLoad fills the fields from a stored setup. SaveCurrentRecord
 * inserts a setup with a backsight and a foresight observation and reading, or updates the ones
 * already loaded. LoadedSetupID, PageModifyEnabled, CurrentPointName, CurrentFC and AliasFC_Temp
 * carry state between the handlers, and message-bar keys drive the page actions.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    internal class Taping : _Common.Survey.MainForm.MobileControls._MobileControl
    {

        /// <summary>
        /// Application object passed to the constructor; settings, units, point lookups,
        /// feature-code defaults, data tables and main-form navigation are all reached through it.
        /// </summary>
        protected _Application App;
        /// <summary>
        /// True once the shown tape has been loaded or saved. PageModify, PageShift and
        /// PageShiftIncrement refuse to run while it is false. Shift, increment and a point name
        /// reported as new set it back to false. While it is true, an accepted point name blanks
        /// the distance and a point-prefix default blanks the comment.
        /// </summary>
        private bool PageModifyEnabled;
        /// <summary>
        /// ID of the setup record the fields came from. It starts as "-1", ClearCurrentPage resets
        /// it to "-1", and PageLoad, shift and increment set it to "". SaveCurrentRecord inserts a
        /// new setup for either value and updates an existing setup otherwise.
        /// </summary>
        internal string LoadedSetupID = "-1";
        /// <summary>
        /// Comment stored on the foresight point. It is filled from a loaded or looked-up point,
        /// cleared by increment or by a feature-code change, passed to the comment dialog on "C",
        /// and written into the point attributes on save.
        /// </summary>
        internal string TapeComment = "";
        /// <summary>
        /// Set when the feature code builder is opened with the "-" key. The next focus loss of
        /// txtFeature clears it instead of calling CheckFCUpdatePrompt.
        /// </summary>
        private bool InFCB = false;

        private System.ComponentModel.IContainer components;

        protected System.Windows.Forms.Button btnComment;
        protected System.Windows.Forms.TextBox txtBacksight;
        protected System.Windows.Forms.ComboBox cboAngle;
        protected System.Windows.Forms.TextBox txtDistance;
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
        protected System.Windows.Forms.TextBox txtOccupied;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblUnits;
        protected System.Windows.Forms.Button btnFeatureCodeBuilder;

        //Strings for Current Point Name used by FocusLost events for better naming using Prefix.
        private string CurrentPointName = "";
        /// <summary>
        /// Point name held when txtPointName gained focus or was last accepted.
        /// GetPointAttributeValues compares its prefix with the new name to decide whether to
        /// replace the feature code.
        /// </summary>
        private string LastPointName = "";
        /// <summary>
        /// Base feature code captured on focus, or on the "F" key, before editing starts. The
        /// txtFeature focus-loss handler compares it with the edited code and then resets it to ""
        /// so the next focus captures again.
        /// </summary>
        private string CurrentFC = "";
        /// <summary>
        /// Feature code as typed, kept only when validation replaced it with a different base code.
        /// RequirePrompts and UpdateFeatureDefaultValues look up defaults with it instead of the
        /// box text, and both clear it once used.
        /// </summary>
        private string AliasFC_Temp = "";

        internal Taping(_Application app)
            : base(app)
        {
            // Assigned before InitializeComponent and SetStandardControlEvents so every handler
            // and override can reach the application.
            App = app;

            InitializeComponent();

            //Fixes problems with dialog rendering for different OS's.
            AutoScaleMode = AutoScaleMode.Inherit;

            //Set Max Lengths
            txtPointName.MaxLength = 8;
            txtBacksight.MaxLength = 8;
            txtOccupied.MaxLength = 8;
            txtDistance.MaxLength = 8;
            txtFeature.MaxLength = 18;

            //Add Event Handlers
            SetStandardControlEvents();
        }

        /// <summary>
        /// Fills the angle, geometry, attribute and zone lists, each from a comma-separated setting
        /// under /EFBMetaData/HandheldForms/Taping. A value such as "F,R,B,L" becomes four items.
        /// Items are appended to whatever the lists already hold and are not trimmed.
        /// </summary>
        internal override void InitializeControl()
        {
            string[] cbo_items;
            int i;
            cbo_items = new string[] {""};

            cbo_items = App.Settings_XML.SelectSingleNode(@"/EFBMetaData/HandheldForms/Taping/Angle").InnerText.Split(',');
            for (i = 0; i < cbo_items.Length; i++)
            {
                cboAngle.Items.Add(cbo_items[i]);
            }

            cbo_items = App.Settings_XML.SelectSingleNode(@"/EFBMetaData/HandheldForms/Taping/Geometry").InnerText.Split(',');
            for (i = 0; i < cbo_items.Length; i++)
            {
                cboGeometry.Items.Add(cbo_items[i]);
            }

            cbo_items = App.Settings_XML.SelectSingleNode(@"/EFBMetaData/HandheldForms/Taping/Attribute").InnerText.Split(',');
            for (i = 0; i < cbo_items.Length; i++)
            {
                cboAttribute.Items.Add(cbo_items[i]);
            }

            cbo_items = App.Settings_XML.SelectSingleNode(@"/EFBMetaData/HandheldForms/Taping/Zone").InnerText.Split(',');
            for (i = 0; i < cbo_items.Length; i++)
            {
                cboZone.Items.Add(cbo_items[i]);
            }

            // Geometry, attribute and zone start on their first entry. The angle list has no
            // preselection, so IsPageSaveAllowed reports "No Direction!" until the user picks one.
            if (cboGeometry.Items.Count > 0)
                cboGeometry.SelectedIndex = 0;
            if (cboAttribute.Items.Count > 0)
                cboAttribute.SelectedIndex = 0;
            if (cboZone.Items.Count > 0)
                cboZone.SelectedIndex = 0;
        }

        internal override void Activate(bool set_focus)
        {
            base.Activate(set_focus);
            // The units label is reread from App.Project_Units on every activation rather than
            // once at construction.
            lblUnits.Text = App.Project_Units;
        }

        /// <summary>
        /// Records the values the focus-loss handler compares against, before the base class
        /// handles the focus change.
        /// </summary>
        protected override void Control_GotFocus(object sender, EventArgs e)
        {
            // store name of point name on entry for update purposes
            if (txtPointName.Focused)
                LastPointName = txtPointName.Text;

            // capture last feature code to check against entry later to check for clear temp fields
            if (txtFeature.Focused && CurrentFC == "")
            {
                // The capture runs only when CurrentFC is empty. A value set earlier by the "F"
                // key therefore survives until the focus-loss handler resets it.
                string fc = "";
                string fcdesc = "";
                App.FormatMethods.ParseFeatureDescription(txtFeature.Text, out fc, out fcdesc);
                CurrentFC = fc;
            }

            base.Control_GotFocus(sender, e);
        }


        /// <summary>
        /// Dispatches on the sender's control name, so the Name values set in InitializeComponent
        /// must match these case labels. Any other control, and a sender that is not a Control,
        /// gets no handling here.
        /// </summary>
        protected override void Control_LostFocus(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
                return;
            
            switch (control.Name)
            {
                case "txtPointName":
                    // Looks up the typed point and fills the other fields from it; nothing happens
                    // if the name is unchanged.
                    GetPointAttributeValues();
                    break;
                case "txtOccupied":
                    // An occupied or backsight name that fails ValidatePointExists is blanked, so
                    // IsPageSaveAllowed later asks for it again.
                    if (!ValidatePointExists(txtOccupied.Text))
                        txtOccupied.Text = "";
                    break;

                case "txtBacksight":
                    if (!ValidatePointExists(txtBacksight.Text))
                        txtBacksight.Text = "";
                    break;

                case "txtFeature":
                    //capture current fc value before possible validation setting a new fc value, 
                    //used to determin if a fc change from the EFBMetaData file has taken place.
                    string FeatureBefore = txtFeature.Text;
                    // Splits the unvalidated text into its base code and description. FCBefore is
                    // the code the user actually typed.
                    string FCBefore = "";
                    string FCDescBefore = "";
                    App.FormatMethods.ParseFeatureDescription(FeatureBefore, out FCBefore, out FCDescBefore);

                    // True only when a code was captured on entry and the typed code differs from
                    // it. For example, a captured "AB" and a typed "CD" set it, and the tape
                    // comment is then cleared if the new code validates.
                    bool InitTempOverRide = false;
                    if (CurrentFC != FCBefore && CurrentFC != "")  //if fc entered is different than the current fc
                        InitTempOverRide = true;

                    CurrentFC = ""; //clear out to exit compare section above
                    // set the Alias to the org fc before check
                    AliasFC_Temp = FCBefore;

                    //Be sure Feature Code and Description Conform to Valid FC table.
                    string NewFeature = txtFeature.Text;
                    // ValidateFeatureCode may rewrite NewFeature through the ref parameter, for
                    // example by replacing an alias with its target code. A false result means the
                    // text is not an acceptable feature code.
                    if (ValidateFeatureCode("P", ref NewFeature))
                    {
                        //capture current FC and compare after validation to see if it was changed.
                        string FCAfter = "";
                        string FCDescAfter = "";
                        App.FormatMethods.ParseFeatureDescription(NewFeature, out FCAfter, out FCDescAfter);

                        // When validation kept the same base code, no alias is involved and the
                        // temporary value is dropped. When the code changed, AliasFC_Temp keeps
                        // the typed code so default lookups use it.
                        if (AliasFC_Temp == FCAfter)
                            AliasFC_Temp = "";

                        txtFeature.Text = NewFeature;

                        if (InitTempOverRide)
                            TapeComment = ""; // we want to reset this 

                        if (InFCB)
                            // Prevents extra prompts when returning from FCB.
                            InFCB = false;
                        else if (txtFeature.Text != "")
                            CheckFCUpdatePrompt();
                        
                    }
                    else
                    {
                        // Clear the box if the FC was invalid.
                        if (InFCB)
                            InFCB = false;
                        // On an invalid code, the alias and the box are both cleared, so the user
                        // must type or build the code again.
                        AliasFC_Temp = "";
                        txtFeature.Text = "";
                    }
                    break;

                case "txtDistance":
                    // The trimmed text is written back before parsing so that an all-blank entry
                    // ends up as an empty box.
                    txtDistance.Text = txtDistance.Text.Trim();
                    string value_str = txtDistance.Text;
                    if (value_str != "")
                    {
                        double value;
                        
                        // The error text goes to the message bar and the box is emptied;
                        // IsPageSaveAllowed then reports "No Distance!".
                        if (!App.FormatMethods.DoubleTryParse(value_str, out value))
                        {
                            MessageBarErrorMessage = "INVALID VALUE!";
                            txtDistance.Text = "";
                        }
                        else
                        {
                            // Rounds to two decimals by scaling by 100, rounding and dividing
                            // again. For example, 12.346 gives 1234.6, then 1235, then 12.35.
                            // Math.Round without options rounds exact halves to the even
                            // neighbour.
                            value *= 100; // 100ths of feet
                            value = Math.Round(value);
                            value = value / 100;
                            // The limit applies after rounding: 10000 is accepted and 10000.01 is
                            // rejected and cleared.
                            if (value > 10000.0)
                            {
                                MessageBarErrorMessage = "ERROR Too Large!";
                                txtDistance.Text = "";
                            }
                            else
                            {
                                txtDistance.Text = value.ToString();
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs its lookup only when the trimmed name differs from CurrentPointName, so re-leaving
        /// an accepted name does nothing. CurrentPointName is cleared first, so a failed lookup
        /// leaves it empty and the next focus loss tries again. On success, name, feature code,
        /// geometry, zone and comment come from the stored point, and the point name becomes
        /// current.
        /// </summary>
        private void GetPointAttributeValues()
        {
            string message = "";

            string point_name = txtPointName.Text.Trim();

            //If point name has changed.
            if (point_name != CurrentPointName)
            {
                CurrentPointName = "";
                if (point_name != "")
                {
                    //Retrieve Attributes
                    _Common.Survey._Application.PointAttributes point_attribs;
                    point_attribs = new _Common.Survey._Application.PointAttributes();
                    string result_message = "";

                    // The returned string is an error, with "" meaning success. result_message is
                    // informational text shown in the message bar on success.
                    message = App.GetValidPointNameAndAttributes(point_name, out point_attribs, out result_message);

                    //Validate and use attributes
                    if (message == "")
                    {
                        // Replaces the typed text with the name as returned by the lookup.
                        txtPointName.Text = point_attribs.point_name;

                        //Set the FC to an existing FC if for some reason it's empty or if it's a point number change
                        if (txtFeature.Text == "" || !App.DoesPrefixMatch(LastPointName, point_attribs.point_name))
                        {
                            // The stored feature code is used when the box is empty or when
                            // App.DoesPrefixMatch reports that the old and new names don't match.
                            // A code typed for the same prefix is kept.
                            txtFeature.Text = point_attribs.feature_code;
                        }

                        cboGeometry.Text = point_attribs.point_geometry;
                        // The attribute always resets to the first list entry rather than coming
                        // from the point, while geometry and zone are set by text.
                        cboAttribute.SelectedIndex = 0;
                        cboZone.Text = point_attribs.zone.ToString();

                        TapeComment = point_attribs.comment;

                        //Set point name as current to prevent additional validation processing on entry.
                        CurrentPointName = txtPointName.Text;

                        MessageBarErrorMessage = result_message;

                        // Updated so that a later prefix comparison starts from the accepted name.
                        LastPointName = txtPointName.Text;

                        //Blank fields to expect new measurement (except for point name).
                        if (PageModifyEnabled)
                        {
                            txtDistance.Text = "";
                        }

                        //If new point name, return so we don't overwrite the FC when typed next
                        if(result_message.ToUpper().StartsWith("NEW"))
                        {
                            PageModifyEnabled = false;  //Prevents a new point's distance from being added to the previous TapeSet.
                            // An empty setup ID makes the next save insert a new setup instead of
                            // updating the one last shown. The test on result_message is
                            // case-insensitive.
                            LoadedSetupID = "";

                        }
                    }
                    else
                    {
                        // The rejected name is blanked and the error shown; CurrentPointName stays
                        // "" so the next entry is looked up.
                        txtPointName.Text = "";
                        MessageBarErrorMessage = message;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the feature's point prefix, geometry, DTM attribute and zone defaults and
        /// compares each with the current fields. A default counts only when it is non-empty,
        /// comparisons ignore case, and one mismatch is enough to return true.
        /// </summary>
        private bool RequirePrompts()
        {
            // Use this function to store org values from FC, check against EFB defaults and return true if Prompts are required.
            // If a point name is typed and the FC differs then use prompt because the stored point values may differ.

            string feature_code_prefix = "P";
            // A local with the same name as the method; it is the value returned.
            bool RequirePrompts = false;
            string fc = "";
            int index;

            // The base code comes from AliasFC_Temp if set, otherwise from the box text cut at the
            // first "-". For example, "AB-XYZ" gives "AB". A leading "-" has index 0 and leaves
            // the text whole.
            if (AliasFC_Temp != "")
                fc = AliasFC_Temp;
            else
            {
                fc = txtFeature.Text;	// Text should have a valid FC & Descriptions already

                // Truncate Feature Description, we just want the base feature code for Entire System functioning.
                index = fc.IndexOf("-"); // Check for Existing & Position
                if (index > 0) fc = fc.Substring(0, index); // Take it out.
            }

            // Saves the current alias and restores it, prevents functions from messing up the alias.
            string RestoreAlias = App.FC_AliasValue;

            // Store EFBMeta data points for FC
            string features_point_prefix = App.GetAttributeFromFeature("point_prefix", fc, feature_code_prefix);

            // Restores backup that this function may have corrupted.
            App.FC_AliasValue = RestoreAlias;

            // Only the point_prefix lookup is wrapped by the alias save and restore; these three
            // run after the restore.
            string features_point_geometry = App.GetAttributeFromFeature("geometry", fc, feature_code_prefix);
            string features_dtm_attrib = App.GetAttributeFromFeature("dtm_attrib", fc, feature_code_prefix);
            string features_zone = App.GetAttributeFromFeature("zone", fc, feature_code_prefix);

            // Remove the Point numbers and Just Match for the prefix.
            string point_name = "";
            // Keeps the characters before the first digit, so "TR105" gives "TR" and "A1B2" gives
            // "A". A name with no digit, or one starting with a digit, gives "", so any non-empty
            // prefix default then counts as a difference.
            for (int d = 0; d < txtPointName.Text.Length; d++)
            {
                if (char.IsDigit(txtPointName.Text, d))
                {
                    point_name = txtPointName.Text.Substring(0, d);
                    break;
                }
            }

            // Check for Differences if there are differences then popup the Point Name Entry.
            if (features_point_prefix.Length > 0 && features_point_prefix.ToUpper() != point_name.ToUpper())
                RequirePrompts = true;
            // Geometry, attribute and zone are compared with the combo text, so a combo showing
            // nothing differs from any non-empty default.
            if (features_point_geometry.Length > 0 && features_point_geometry.ToUpper() != cboGeometry.Text.ToUpper())
                RequirePrompts = true;
            if (features_dtm_attrib.Length > 0 && features_dtm_attrib.ToUpper() != cboAttribute.Text.ToUpper())
                RequirePrompts = true;
            if (features_zone.Length > 0 && features_zone.ToUpper() != cboZone.Text.ToUpper())
                RequirePrompts = true;

            return RequirePrompts;
        }


        /// <summary>
        /// Called after a valid, non-empty feature code is accepted on focus loss, except when
        /// returning from the builder. If point name, attribute, geometry and zone are all blank,
        /// every default is applied at once. In CEFB mode the prompt appears only when
        /// RequirePrompts finds a difference. Outside CEFB mode the "K" update runs.
        /// </summary>
        internal void CheckFCUpdatePrompt()
        {
            // We have corrected Alias Problems with Backups and Popups, we still want to restore the alias if it's there.
            if (App.FC_AliasValue != "")
                AliasFC_Temp = App.FC_AliasValue;

            // Check that the Fields are blank if they are then ignore the Prompt.
            if (txtPointName.Text == "" && cboAttribute.Text == "" && cboGeometry.Text == "" && cboZone.Text == "")
            {
                // "B" selects both branches of UpdateFeatureDefaultValues: point prefix and
                // geometry, attribute and zone.
                UpdateFeatureDefaultValues("B");
            }
            else
            {
                // In CEFB mode nothing is changed directly; the user either gets the attribute
                // prompt or the alias is discarded.
                if (App.CEFB_Mode)
                {
                    // check to see if prompts are required for this modifications
                    if (RequirePrompts())
                    {
                        // The form name tells the prompt which control it is working for.
                        App.MainForm.ShowFeatureAttribPrompt("Taping");
                    }
                    else  // No Prompts needed, need to toss out the AliasFC_Temp, in case it's corrupt.
                        AliasFC_Temp = "";
                }
                else
                {
                    // "K" matches neither branch of UpdateFeatureDefaultValues, so every field
                    // keeps its value. The call still re-runs the point lookup and clears both
                    // alias holders.
                    UpdateFeatureDefaultValues("K");
                }
            }
        }
        

        /// <summary>
        /// The update_type letter is compared without case: "B" or "P" replace the point name with
        /// the feature's point prefix, and "B" or "A" replace geometry, DTM attribute and zone. Any
        /// other letter changes no field. The feature code is looked up the same way as in
        /// RequirePrompts.
        /// </summary>
        internal void UpdateFeatureDefaultValues(string update_type)
        {
            //   Update the default values with EFB Point Prefixes based on prompts from Feature_Attributes_Prompt.cs
            //    which got them from Feature_Code_Builder.cs prompts via the Control_Lost_Focus txtFeature event.

            //First Update the Default Values with the FC
            string feature_code_prefix = "P";
            string fc = "";
            int index;

            if (AliasFC_Temp != "")
                fc = AliasFC_Temp;
            else
            {
                fc = txtFeature.Text;	// Text should have a valid FC & Descriptions already
                
                // Truncate Feature Description, we just want the base feature code for Entire System functioning.
                index = fc.IndexOf("-"); // Check for Existing & Position
                if (index > 0) fc = fc.Substring(0, index); // Take it out.
            }

            // Every field is copied before anything is written because GetPointAttributeValues can
            // overwrite the feature code, geometry, attribute, zone and comment. Writing the
            // copies back afterwards keeps the chosen defaults and the current feature code.
            string point_name = txtPointName.Text;
            string point_geometry = cboGeometry.Text;
            string dtm_attrib = cboAttribute.Text;
            string zone = cboZone.Text;
            string Current_FC = txtFeature.Text; // Update to valid FC
            string Current_comment = TapeComment;

            if (update_type.ToUpper() == "B" || update_type.ToUpper() == "P" ) 
            {
                point_name = App.GetAttributeFromFeature("point_prefix", fc, feature_code_prefix);
                //Blank comment if Point name has changed.
                if (PageModifyEnabled)
                    Current_comment = "";
            }

            if (update_type.ToUpper() == "B" || update_type.ToUpper() == "A")
            {
                //First Update the Default Values with the FC
                point_geometry = App.GetAttributeFromFeature("geometry", fc, feature_code_prefix);
                dtm_attrib = App.GetAttributeFromFeature("dtm_attrib", fc, feature_code_prefix);
                zone = App.GetAttributeFromFeature("zone", fc, feature_code_prefix);
            }

            // The old name is stored before the new one is written, so the lookup compares the old
            // prefix with the new name.
            LastPointName = txtPointName.Text;

            //Update Fields with Updated Defaults
            txtPointName.Text = point_name;
            // Has an effect only if the point name actually changed from CurrentPointName.
            GetPointAttributeValues();
            cboGeometry.Text = point_geometry;
            cboAttribute.Text = dtm_attrib;
            cboZone.Text = zone;
            txtFeature.Text = Current_FC;
            TapeComment = Current_comment;

            // Both alias holders are cleared once the defaults are applied, so later lookups start
            // from the box text.
            App.FC_AliasValue = "";

            AliasFC_Temp = ""; // cleared out at the end

        }

        /// <summary>
        /// Returns false with no message for an empty name. A name whose last character is not a
        /// digit is rejected with "Doesn't exist!" without a lookup, so "TR" fails and "TR12" is
        /// looked up. Leading and trailing spaces are ignored for the check only; the caller blanks
        /// its own box on false.
        /// </summary>
        private bool ValidatePointExists(string point_name)
        {
            bool Valid = false;
            point_name = point_name.Trim();
            if (point_name == "")
            {
                return Valid;
            }
            char[] point_array = point_name.ToCharArray();
            if (char.IsDigit(point_array[point_array.Length - 1]))
            {
                _Common.Survey._Application.PointAttributes point_attribs;
                point_attribs = new _Common.Survey._Application.PointAttributes();
                string message;
                message = "";
                //This will validate the Point Name.
                string tempPointName = App.GetValidPointNameAndAttributes(point_name, out point_attribs, out message);
                
                // An empty return means the name was accepted; the informational message is shown
                // and true returned. Otherwise the returned error text is shown.
                if (tempPointName == "") //Returns success if found.
                {
                    MessageBarErrorMessage = message;
                    Valid = true;
                }
                else
                {
                    MessageBarErrorMessage = tempPointName;
                }
            }
            else
            {
                MessageBarErrorMessage = "Doesn't exist!";
            }

            return Valid;
        }

        /// <summary>
        /// Returning true means the key was consumed. Enter returns to the switchboard. Letters and
        /// digits map to the builder, chain setup, page movement, save, comment and feature-code
        /// actions. "F" and unlisted keys return false.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            if (keychar == "\r")
            {
                App.MainForm.ShowMobileControl("Switchboard", true);
                App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                return true;
            }
            else
                switch (keychar)
                {
                    case "Q": //Feature Code Builder
                        // Opening the builder here leaves InFCB false, so the next focus loss of
                        // txtFeature still runs CheckFCUpdatePrompt.
                        App.MainForm.ShowFeatureCodeBuilder("Taping", "P", this.txtFeature);
                        return true;

                    case "J": //Job Setup
                        // The bounce-back value is set before loading the chain item so the chain
                        // screen can return here. The item string is built from the chain ID for
                        // the current point name, for example "Chain:ChainID=12".
                        App.OBSChainBounceBack = "Taping";
                        App.MainForm.LoadInterfaceItem(string.Concat("Chain:ChainID=", App.GetChainIdFromPrefix(this.txtPointName.Text).Trim()));
                        App.MainForm.ActivateCurrentMobileControl(true);
                        return true;

                    case "1":
                        PageBack();
                        return true;

                    case "2":
                        PageForward();
                        return true;

                    case "6":
                        PageModify();
                        return true;

                    case "7":
                        PageShift();
                        return true;

                    case "8":
                        PageIncrement();
                        return true;

                    case "9":
                        PageShiftIncrement();
                        return true;

                    case "0":
                        PageSave();
                        return true;

                    case "C":
                        //Allow override
                        App.MainForm.ShowComment("Taping", TapeComment);
                        return true;

                    case "F":
                        // capture last feature code to check against entry later to check for clear temp fields
                        string fc = "";
                        string fcdesc = "";
                        App.FormatMethods.ParseFeatureDescription(txtFeature.Text, out fc, out fcdesc);
                        // Unlike Control_GotFocus, this overwrites CurrentFC even when it already
                        // holds a code. The key then falls through to return false.
                        CurrentFC = fc;                        
                        break;

                    case "-":
                        // Popup thw CB if EFB mode only
                        if (App.CEFB_Mode && (App.MainForm.HHFCB.FeatureCodeExists(txtFeature.Text, "p")))
                        {
                            // The builder opens only in CEFB mode for a code the builder reports
                            // as existing, and InFCB suppresses the prompt on the next focus loss.
                            // The key is reported as handled even when the builder does not open.
                            InFCB = true;
                            App.MainForm.ShowFeatureCodeBuilder("Taping", "P", txtFeature, true);
                        }
                        return true;

                    default:
                        break;

                }

            return false;
        }

        protected override void Control_KeyPress(System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter passes through unfiltered. Other keys are filtered for the focused box only:
            // digits and uppercase letters for point names, digits and "." for the distance, and
            // the feature-code filter for txtFeature.
            if (e.KeyChar != '\r')
            {
                if (txtPointName.Focused)
                    TextBox_KeyPress_Filtered(txtPointName, e, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");

                else if (txtBacksight.Focused)
                    TextBox_KeyPress_Filtered(txtBacksight, e, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");

                else if (txtOccupied.Focused)
                    TextBox_KeyPress_Filtered(txtOccupied, e, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");

                else if (txtFeature.Focused)
                {
                    TextBox_KeyPress_FeatureCode(txtFeature, e);
                    // When in the text box only pop up the CEFB.
                    if (e.KeyChar == '-' && App.CEFB_Mode && (App.MainForm.HHFCB.FeatureCodeExists(txtFeature.Text, "p")))
                    {
                        // Marking the key handled stops the "-" from being typed into the box
                        // while the builder is open.
                        InFCB = true;
                        App.MainForm.ShowFeatureCodeBuilder("Taping", "P", txtFeature, true);
                        e.Handled = true;
                    }
                }

                else if (txtDistance.Focused)
                    TextBox_KeyPress_Filtered(txtDistance, e, "0123456789.");
            }
        }

        /// <summary>
        /// Applies the same character sets after a text change, but only to the focused box; text
        /// set from code into an unfocused box is not filtered here.
        /// </summary>
        protected override void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (txtPointName.Focused)
                TextBox_TextChanged_Filtered(txtPointName, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");

            else if (txtOccupied.Focused)
                TextBox_TextChanged_Filtered(txtOccupied, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");

            else if (txtBacksight.Focused)
                TextBox_TextChanged_Filtered(txtBacksight, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");

            else if (txtFeature.Focused)
                TextBox_TextChanged_FeatureCode(txtFeature);

            else if (txtDistance.Focused)
                TextBox_TextChanged_Filtered(txtDistance, "0123456789.");
        }

        /// <summary>
        /// Follows a chain of reads: the setup gives the occupied point, the first observation of
        /// the setup gives the backsight point, and the second observation's first reading gives
        /// angle and distance. That observation's point fills the foresight fields. First and
        /// second observation match the order in which SaveCurrentRecord inserts backsight and
        /// foresight. Every step must find a row, or the page is blanked.
        /// </summary>
        internal void PageLoad(string setup_id)
        {
            // Cleared first so that a failed load leaves the page marked as new; it is set to
            // setup_id only after the last read succeeds.
            LoadedSetupID = "";

            SqlCeDataReader ScDr = null;
            SqlCeDataReader ObsDr = null;
            SqlCeDataReader ReadDr = null;
            SqlCeDataReader PointDr = null;
            bool success = false;

            try
            {
                ScDr = App.Data.Setups.CreatePrimaryDataReader(setup_id);
                if (App.Data.Read(ScDr))
                {
                    int point_id = App.Data.Setups.GetInt32(ScDr, "Point_ID");
                    PointDr = App.Data.PointList.CreatePrimaryDataReader(point_id);
                    if (App.Data.Read(PointDr))
                    {
                        string opoint_name = App.Data.PointList.GetString(PointDr, "PointName");
                        // Each reader is closed as soon as its value is read because the same
                        // variable is reused for the next lookup.
                        App.Data.CloseAndDispose(PointDr);

                        ObsDr = App.Data.Observations.CreateDataReader("IDX_Setup_ID", setup_id);
                        if (App.Data.Read(ObsDr))
                        {
                            point_id = App.Data.Observations.GetInt32(ObsDr, "Point_ID");
                            PointDr = App.Data.PointList.CreatePrimaryDataReader(point_id);
                            if (App.Data.Read(PointDr))
                            {
                                string bpoint_name = App.Data.PointList.GetString(PointDr, "PointName");
                                App.Data.CloseAndDispose(PointDr);

                                // The second Read moves the same observation reader from the
                                // backsight row to the foresight row.
                                if (App.Data.Read(ObsDr))
                                {
                                    point_id = App.Data.Observations.GetInt32(ObsDr, "Point_ID");
                                    int observation_id = App.Data.Observations.GetInt32(ObsDr, "ID");
                                    App.Data.CloseAndDispose(ObsDr);

                                    ReadDr = App.Data.ObservationReadings.CreateDataReader("IDX_Observation_ID", observation_id);
                                    if (App.Data.Read(ReadDr))
                                    {
                                        int angle = App.Data.ObservationReadings.GetInt32(ReadDr, "HorizDeg");
                                        double distance = App.Data.ObservationReadings.GetDouble(ReadDr, "Distance");
                                        App.Data.CloseAndDispose(ReadDr);

                                        PointDr = App.Data.PointList.CreatePrimaryDataReader(point_id);
                                        if (App.Data.Read(PointDr))
                                        {
                                            LoadedSetupID = setup_id;
                                            txtPointName.Text = App.Data.PointList.GetString(PointDr, "PointName");
                                            txtOccupied.Text = opoint_name;
                                            txtBacksight.Text = bpoint_name;
                                            txtFeature.Text = App.Data.PointList.GetString(PointDr, "FeatureCode");
                                            cboGeometry.Text = App.Data.PointList.GetString(PointDr, "PointGeometry");
                                            cboAttribute.Text = App.Data.PointList.GetString(PointDr, "DTMAttribute");
                                            cboZone.Text = App.Data.PointList.GetString(PointDr, "Zone");
                                            TapeComment = App.Data.PointList.GetString(PointDr, "Comment");

                                            string angle_str = "";
                                            // The inverse of the direction mapping in
                                            // SaveCurrentRecord: 0, 90, 180 and 270 degrees become
                                            // F, R, B and L. Any other value leaves the angle
                                            // blank, and saving is then refused with "No
                                            // Direction!".
                                            switch (angle)
                                            {
                                                case 0:
                                                    angle_str = "F";
                                                    break;
                                                case 90:
                                                    angle_str = "R";
                                                    break;
                                                case 180:
                                                    angle_str = "B";
                                                    break;
                                                case 270:
                                                    angle_str = "L";
                                                    break;
                                            }

                                            cboAngle.Text = angle_str;
                                            txtDistance.Text = distance.ToString();

                                            //Set point name as current to prevent additional validation processing on entry.
                                            CurrentPointName = txtPointName.Text;

                                            success = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text is shown, and control continues to the cleanup and the
                // blanking below with success still false.
                MessageBox.Show(ex.Message);
            }

            // All four readers are closed here again, covering the ones left open by an early exit
            // or an exception.
            App.Data.CloseAndDispose(ScDr);
            App.Data.CloseAndDispose(ObsDr);
            App.Data.CloseAndDispose(ReadDr);
            App.Data.CloseAndDispose(PointDr);

            if (!success)
            {
                this.txtPointName.Text = "";
                this.txtOccupied.Text = "";
                this.txtBacksight.Text = "";
                this.cboGeometry.SelectedIndex = -1;
                this.cboAttribute.SelectedIndex = -1;
                this.cboZone.SelectedIndex = -1;
                this.txtFeature.Text = "";
                this.txtDistance.Text = "";
            }
            else
                this.PageModifyEnabled = true;
        }

        /// <summary>
        /// Checks the required fields and then saves. Whether a new setup is inserted or the loaded
        /// one updated depends on LoadedSetupID, not on which key was used.
        /// </summary>
        internal override void PageSave()
        {
            if (!IsPageSaveAllowed())
                return;

      if (SaveCurrentRecord())
      {
        this.PageModifyEnabled = true;
      }
        }

        internal override void PageModify()
        {
            if (!PageModifyEnabled)
            {
                // PageModify refuses until the page has been loaded or saved. After that it
                // behaves exactly like PageSave.
                SetMessageBarText("Can't Modify N:");
                return;
            }

            if (!IsPageSaveAllowed())
                return;

      if (SaveCurrentRecord())
      {
        this.PageModifyEnabled = true;
      }
        }

        /// <summary>
        /// Moves one station along: the occupied point becomes the backsight, the foresight becomes
        /// the occupied point, and the point name and distance are cleared. For example, B=A0,
        /// O=A1, N=A2 becomes B=A1, O=A2, N empty. It requires a saved or loaded tape, and it
        /// clears LoadedSetupID so the next save inserts a new setup.
        /// </summary>
        internal void PageShift()
        {
            if (!PageModifyEnabled)
            {
                SetMessageBarText("Record Last Tape");
                return;
            }

            if (txtPointName.Text == "")
            {
                SetMessageBarText("No Point Name!");
                return;
            }

            if (txtOccupied.Text == "")
            {
                SetMessageBarText("No Occupied Pnt!");
                return;
            }
            
            txtBacksight.Text = txtOccupied.Text;
            txtOccupied.Text = txtPointName.Text;
            txtPointName.Text = "";
            txtDistance.Text = "";
            this.PageModifyEnabled = false;
            this.LoadedSetupID = "";
        }

        /// <summary>
        /// App.IncrementPointValue returns "" when it can't produce a next name, and the page is
        /// left unchanged. The new name is written only when the page holds a saved tape. Either
        /// way CurrentPointName takes the box value, so that name is not looked up on focus loss
        /// and the previous geometry and zone stay.
        /// </summary>
        internal override void PageIncrement()
        {
            string next_point_name = App.IncrementPointValue(txtPointName.Text);
            if (next_point_name == "")
            {
                SetMessageBarText("Invalid Point!");
                return;
            }

            if (PageModifyEnabled)
            {
                txtPointName.Text = next_point_name;
            }
            CurrentPointName = txtPointName.Text;
            txtDistance.Text = "";

            //Remove any - codes from feature code;
            int dash = txtFeature.Text.IndexOf("-");
            if (dash > -1)
            {
                if (dash > 0)
                    txtFeature.Text = txtFeature.Text.Substring(0, dash);
                else
                    txtFeature.Text = "";
            }

            TapeComment = "";

            // After an increment the page is a new, unsaved tape: modify is disabled and the next
            // save inserts a new setup.
            this.PageModifyEnabled = false;
            SetMessageBarText("Next Point Name!");
            this.LoadedSetupID = "";
        }
        
        /// <summary>
        /// Shift and increment in one step. All checks, including the increment, run before any
        /// field changes, so a refusal leaves the page as it was. The next name is computed from
        /// the foresight name before it moves to the occupied box. Unlike PageIncrement, the
        /// feature code and comment are kept.
        /// </summary>
        internal void PageShiftIncrement()
        {
            if (!PageModifyEnabled)
            {
                SetMessageBarText("Record Last Tape");
                return;
            }
            
            if (txtPointName.Text == "")
            {
                SetMessageBarText("No Point Name!");
                return;
            }

            if (txtOccupied.Text == "")
            {
                SetMessageBarText("No Occupied Pnt!");
                return;
            }

            //Increment Point Name
            string next_point_name = App.IncrementPointValue(txtPointName.Text);
            if (next_point_name == "")
            {
                SetMessageBarText("Invalid Point!");
                return;
            }

            txtBacksight.Text = txtOccupied.Text;
            txtOccupied.Text = txtPointName.Text;
            txtPointName.Text = next_point_name;
            CurrentPointName = txtPointName.Text;
            txtDistance.Text = "";
            this.PageModifyEnabled = false;
            this.LoadedSetupID = "";
            SetMessageBarText("Next Point Name!");
        }

        /// <summary>
        /// Page movement is handled by the application; -1 goes back and 1 goes forward.
        /// </summary>
        internal override void PageBack()
        {
            App.TapingPageMove(-1);
        }

        internal override void PageForward()
        {
            App.TapingPageMove(1);
        }

        #region "Utility Methods"

        /// <summary>
        /// Returns the page to its initial "-1" state with all fields empty. TapeComment and
        /// PageModifyEnabled are not touched.
        /// </summary>
        internal void ClearCurrentPage()
        {
            LastPointName = "";
            LoadedSetupID = "-1";
            txtPointName.Text = "";
            CurrentPointName = "";
            cboAngle.Text = "";
            txtBacksight.Text = "";
            txtDistance.Text = "";
            txtFeature.Text = "";
            txtOccupied.Text = "";
            cboAttribute.Text = "";
            cboGeometry.Text = "";
            cboZone.Text = "";
        }

        /// <summary>
        /// Checks point name, occupied point, backsight point, direction and distance in that order
        /// and shows the message for the first one missing. Only emptiness is checked here; point
        /// existence is checked on focus loss and again by the ID lookups in SaveCurrentRecord.
        /// </summary>
        private bool IsPageSaveAllowed()
        {
            if (this.txtPointName.Text == "")
            {
                SetMessageBarText("Can't Modify N:");
                return false;
            }
            if (this.txtOccupied.Text == "")
            {
                SetMessageBarText("Occupied Point?");
                return false;
            }
            if (this.txtBacksight.Text == "")
            {
                SetMessageBarText("Backsight Point?");
                return false;
            }
            if (this.cboAngle.Text == "")
            {
                SetMessageBarText("No Direction!");
                return false;
            }
            if (this.txtDistance.Text == "")
            {
                SetMessageBarText("No Distance!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up occupied and backsight point IDs, then either inserts or updates the setup. A
        /// new setup gets a backsight observation with a zero-direction "H" reading and a foresight
        /// observation with an "HD" reading carrying direction and distance. An existing setup has
        /// these updated in place. The error string records the current step for the exception log.
        /// Returns true only when the save completes.
        /// </summary>
        internal bool SaveCurrentRecord()
        {
            bool has_changes = false;
            
        // This is for EFB error checking!
            string error = "Save Initialize";
            

            try
            {
                SqlCeDataReader PtDr = null;

                //Get Occupied Point Reference
                error = "Get Occupied Point ID";
                string oid = "";
                // Points are found by exact name through the IDX_PointName index; the ID is read
                // as a string.
                PtDr = App.Data.PointList.CreateDataReader("IDX_PointName", new object[] { txtOccupied.Text });
                if (App.Data.Read(PtDr))
                    oid = App.Data.PointList.GetString(PtDr, "ID");
                if (PtDr != null)
                    App.Data.CloseAndDispose(PtDr);

                //Get Backsight Point Reference
                error = "Get Backsight Point ID";
                string bid = "";
                PtDr = App.Data.PointList.CreateDataReader("IDX_PointName", new object[] { txtBacksight.Text });
                if (App.Data.Read(PtDr))
                    bid = App.Data.PointList.GetString(PtDr, "ID");
                
                error = "Clean up Point Reader";
                if (PtDr != null)
                    App.Data.CloseAndDispose(PtDr);

                // A missing occupied or backsight point aborts without a message, before any
                // record is written or PageLoading is set.
                if (oid == "" || bid == "")
                    return false;

                SqlCeResultSet Scrs = null;

                // Both "" and "-1" mean no setup is shown, so a new setup is inserted.
                if (LoadedSetupID == "" || LoadedSetupID == "-1")
                { //new setup
                    error = "Create New TapeSetup Record.";
                    Scrs = App.Data.Setups.CreatePrimaryResultSet();
                    has_changes = false;
                }
                else
                { //edit setup
                    error = "Get Existing TapeSetup Record.";
                    Scrs = App.Data.Setups.CreatePrimaryResultSet(LoadedSetupID);
                    // has_changes is true only when the loaded setup row is found. If it is not
                    // found, the insert path below runs against this same result set, so a new
                    // setup is created instead.
                    has_changes = App.Data.Read(Scrs);
                }

                // A result set that could not be opened ends the save with an error message.
                if (Scrs == null)
                {
                    SetMessageBarText("ERROR Not Saved!");
                    return false;
                }
                error = "Get Time Stamp";
                // PageLoading is set here and cleared on the success path and on an exception.
                App.MainForm.PageLoading = true;
                // One timestamp string is shared by the setup and its readings so they carry the
                // same time.
                string Now = System.DateTime.Now.ToString();
                int key = 0;
                if (!has_changes)
                {
                    // Edit or Store TapeSet for Records above Add A Tape Set
                    SqlCeUpdatableRecord ScnewRec;

                    error = "New TapeSetup Record";
                    // New setup: calibration from App.TapingCalibrationID, the occupied point, the
                    // timestamp and an instrument height of 0.
                    ScnewRec = Scrs.CreateRecord();

                    error = "Set New TapeSetup Record Values";
                    App.Data.Setups.SetInteger(ScnewRec, "Calibration_ID", App.TapingCalibrationID);
                    App.Data.Setups.SetInteger(ScnewRec, "Point_ID", oid);
                    App.Data.Setups.SetDateTime(ScnewRec, "TimeStamp", Now);
                    App.Data.Setups.SetDouble(ScnewRec, "InstrumentHeight", 0);

                    error = "Commit New TapeSetup Record";
                    Scrs.Insert(ScnewRec, DbInsertOptions.PositionOnInsertedRow);

                    error = "Get New TapeSetup Record ID";
                    // The inserted row stays current through PositionOnInsertedRow, so its
                    // generated ID can be read back. That ID becomes LoadedSetupID and links the
                    // observations below.
                    this.LoadedSetupID = App.Data.Setups.GetString(Scrs, "ID");
                    App.FormatMethods.IntTryParse(this.LoadedSetupID, out key);

                    // Edit or Store Backsight for Records above Add A Backsight Point
                    SqlCeResultSet ScrsObs;
                    SqlCeUpdatableRecord ScnewRecObs;

                    //Create regular observation HD backsight record
                    error = "New Backsight Record";
                    // Each setup gets two observations in this order, backsight first and
                    // foresight second; PageLoad and the update path read them back in the same
                    // order.
                    ScrsObs = App.Data.Observations.CreatePrimaryResultSet();
                    if (ScrsObs != null)
                    {
                        error = "New Backsight Observation Record";
                        ScnewRecObs = ScrsObs.CreateRecord();

                        error = "Set New Backsight Record Values";
                        App.Data.Observations.SetInteger(ScnewRecObs, "Setup_ID", this.LoadedSetupID);
                        App.Data.Observations.SetInteger(ScnewRecObs, "Point_ID", bid);

                        error = "Commit New Backsight Record";
                        ScrsObs.Insert(ScnewRecObs, DbInsertOptions.PositionOnInsertedRow);

                        error = "Get New Backsight Record ID";
                        string backsight_id = App.Data.Observations.GetString(ScrsObs, "ID");

                        // EDIT OR STORE Backsight Observation for Records above
                        SqlCeResultSet ReadScrs;
                        SqlCeUpdatableRecord ReadRec;

                        error = "New Backsight Reading Record";
                        ReadScrs = App.Data.ObservationReadings.CreatePrimaryResultSet();
                        // This readings result set is used for both the backsight and the
                        // foresight reading and is closed once, after the second insert.
                        ReadRec = ReadScrs.CreateRecord();

                        error = "Set New Backsight Reading Record Values";
                        App.Data.ObservationReadings.SetInteger(ReadRec, "Observation_ID", backsight_id);	// parent ref
                        // The backsight reading has type "H", a horizontal direction of 0°0'0" and
                        // no distance.
                        App.Data.ObservationReadings.SetString(ReadRec, "Type", "H");
                        App.Data.ObservationReadings.SetDateTime(ReadRec, "TimeStamp", Now);
                        App.Data.ObservationReadings.SetInteger(ReadRec, "PositionNo", 1);
                        App.Data.ObservationReadings.SetString(ReadRec, "TelescopeOrient", "D");
                        App.Data.ObservationReadings.SetDouble(ReadRec, "TargetHeight", 0);
                        App.Data.ObservationReadings.SetInteger(ReadRec, "HorizDeg", 0);
                        App.Data.ObservationReadings.SetInteger(ReadRec, "HorizMin", 0);
                        App.Data.ObservationReadings.SetDouble(ReadRec, "HorizSec", 0);

                        error = "Commit New Backsight Reading Record";
                        ReadScrs.Insert(ReadRec, DbInsertOptions.KeepCurrentPosition);

                        error = "Save Foresight Point Values";
                        // Setup Point
                        _Common.Survey._Application.PointAttributes point_attribs;
                        point_attribs = new _Common.Survey._Application.PointAttributes();
                        // The foresight point's attributes are taken from the current fields, with
                        // role "measured" and an empty reference name.
                        point_attribs.point_name = txtPointName.Text;
                        point_attribs.point_geometry = cboGeometry.Text;
                        point_attribs.dtm_attrib = cboAttribute.Text;
                        point_attribs.ref_name = "";
                        // The zone is set only when the combo text parses as an integer; otherwise
                        // it keeps the value the new PointAttributes object starts with. key is
                        // reused here, and its earlier value is no longer needed.
                        if (App.FormatMethods.IntTryParse(cboZone.Text, out key))
                            point_attribs.zone = key;
                        point_attribs.feature_code = txtFeature.Text;
                        point_attribs.comment = this.TapeComment;
                        point_attribs.role = "measured";

                        //Add pt name as well
                        error = "Add New Foresight Point Name";
                        App.AddPointName(txtPointName.Text);

                        error = "Get New Foresight Point ID";
                        // Returns the point-list ID that the foresight observation refers to.
                        int point_id = App.AddPointListValue(point_attribs, false, true);

                        // New Observation Record
                        error = "Create New Foresight Observation";
                        ScnewRecObs = ScrsObs.CreateRecord();

                        error = "Set New Foresight Observation Values";
                        App.Data.Observations.SetInteger(ScnewRecObs, "Setup_ID", this.LoadedSetupID);
                        App.Data.Observations.SetInteger(ScnewRecObs, "Point_ID", point_id);

                        error = "Commit New Foresight Observation Record";
                        ScrsObs.Insert(ScnewRecObs, DbInsertOptions.PositionOnInsertedRow);

                        error = "Get New Foresight Observation ID";
                        string observation_id = App.Data.Observations.GetString(ScrsObs, "ID");

                        // New Reading Record
                        int angle = 0;
                        // Maps the direction letter to whole degrees: F=0, R=90, B=180, L=270. Any
                        // other text gives 0, the same as F.
                        switch (cboAngle.Text)
                        {
                            case "F":
                                angle = 0;
                                break;
                            case "R":
                                angle = 90;
                                break;
                            case "B":
                                angle = 180;
                                break;
                            case "L":
                                angle = 270;
                                break;
                        }

                        error = "Create New Foresight Reading";
                        ReadRec = ReadScrs.CreateRecord();

                        error = "Set New Foresight Reading Values";
                        App.Data.ObservationReadings.SetInteger(ReadRec, "Observation_ID", observation_id);
                        // The foresight reading has type "HD" and stores the orthogonal direction
                        // in HorizDeg and the distance text as a horizontal distance type "H".
                        App.Data.ObservationReadings.SetString(ReadRec, "Type", "HD");
                        App.Data.ObservationReadings.SetDateTime(ReadRec, "TimeStamp", Now);
                        App.Data.ObservationReadings.SetInteger(ReadRec, "PositionNo", 1);
                        App.Data.ObservationReadings.SetString(ReadRec, "TelescopeOrient", "D");
                        App.Data.ObservationReadings.SetDouble(ReadRec, "TargetHeight", 0);
                        App.Data.ObservationReadings.SetInteger(ReadRec, "HorizDeg", angle);
                        App.Data.ObservationReadings.SetInteger(ReadRec, "HorizMin", 0);
                        App.Data.ObservationReadings.SetDouble(ReadRec, "HorizSec", 0);
                        App.Data.ObservationReadings.SetDouble(ReadRec, "Distance", this.txtDistance.Text);
                        App.Data.ObservationReadings.SetString(ReadRec, "DistanceType", "H");

                        error = "Commit New Foresight Reading Record";
                        ReadScrs.Insert(ReadRec, DbInsertOptions.KeepCurrentPosition);

                        error = "Cleanup New Reading";
                        App.Data.CloseAndDispose(ReadScrs);

                        error = "Clenaup New Observation";
                        App.Data.CloseAndDispose(ScrsObs);
                    }
                }
                else
                {
                    // Edit or Store TapeSet for Records above Update Current Tape
                    error = "Update TapeSetup Record";

                    // Update path: only the occupied point and the timestamp of the setup change.
                    App.Data.Setups.SetInteger(Scrs, "Point_ID", oid);
                    App.Data.Setups.SetDateTime(Scrs, "TimeStamp", Now);

                    error = "Commit TapeSetup Record Updates";
                    Scrs.Update();

                    error = "Get Updated TapeSetup Record ID";
                    // The setup ID is parsed to an integer because the observation index lookup
                    // below uses it.
                    App.FormatMethods.IntTryParse(this.LoadedSetupID, out key);

                    // Edit or Store Backsight for Records above Update Observation
                    error = "Update Backsight Observation";
                    // Observations of this setup, read in index order: the first row is treated as
                    // the backsight and the second as the foresight.
                    SqlCeResultSet ScrsObs = App.Data.Observations.CreateResultSet("IDX_Setup_ID", new object[] { key });

                    // EDIT OR STORE Backsight Observation for Records above
                    if (ScrsObs != null)
                    {
                        if (ScrsObs.Read())
                        {
                            error = "Update Backsight Observation Values";
                            // The backsight observation is pointed at the point ID currently named
                            // in txtBacksight.
                            App.Data.Observations.SetInteger(ScrsObs, "Point_ID", bid);

                            error = "Commit Update Backsight Observation Record";
                            ScrsObs.Update();
                        }

                        // NOTE  NOTE  NOTE   Edit or Store Foresight for Records above forward sight observation
                        if (ScrsObs.Read())
                        {
                            // The second observation row is the foresight. Its point is written
                            // from the current fields; the AddPointListValue call differs from the
                            // insert path only in its last argument.
                            error = "Update Foresight Point Values";
                            // Setup Point
                            _Common.Survey._Application.PointAttributes point_attribs;
                            point_attribs = new _Common.Survey._Application.PointAttributes();
                            point_attribs.point_name = txtPointName.Text;
                            point_attribs.point_geometry = cboGeometry.Text;
                            point_attribs.ref_name = "";
                            point_attribs.dtm_attrib = cboAttribute.Text;
                            // key is reused for the zone; the observation lookup that needed the
                            // setup ID has already run.
                            if (App.FormatMethods.IntTryParse(cboZone.Text, out key))
                                point_attribs.zone = key;
                            point_attribs.feature_code = txtFeature.Text;
                            point_attribs.comment = TapeComment;
                            point_attribs.role = "measured";

                            //Add pt name as well
                            error = "Update Foresight Point Name";
                            App.AddPointName(txtPointName.Text);

                            error = "Get Update Foresight Point ID";
                            int point_id = App.AddPointListValue(point_attribs, false, false);

                            // New Observation Record
                            error = "Set Update Foresight Observation Values";
                            // The foresight observation is repointed to the ID returned for the
                            // point, in case the point name changed.
                            App.Data.Observations.SetInteger(ScrsObs, "Point_ID", point_id);

                            error = "Commit Update Foresight Observation Record";
                            ScrsObs.Update();

                            error = "Get Update Foresight Observation ID";
                            // The observation ID is parsed to an integer to find its reading by
                            // IDX_Observation_ID.
                            string observation_id = App.Data.Observations.GetString(ScrsObs, "ID");
                            int obs_id = 0;
                            App.FormatMethods.IntTryParse(observation_id, out obs_id);

                            // New Reading Record
                            int angle = 0;
                            switch (cboAngle.Text)
                            {
                                case "F":
                                    angle = 0;
                                    break;
                                case "R":
                                    angle = 90;
                                    break;
                                case "B":
                                    angle = 180;
                                    break;
                                case "L":
                                    angle = 270;
                                    break;
                            }

                            error = "Get Update Foresight Reading Record";
                            SqlCeResultSet ScrsRead = App.Data.ObservationReadings.CreateResultSet("IDX_Observation_ID", new object[] { obs_id });
                            // Only timestamp, direction and distance of the first reading are
                            // changed; type, position and orientation keep their stored values.
                            if (App.Data.Read(ScrsRead))
                            {
                                error = "Update Foresight Reading Values";
                                App.Data.ObservationReadings.SetDateTime(ScrsRead, "TimeStamp", Now);
                                App.Data.ObservationReadings.SetInteger(ScrsRead, "HorizDeg", angle);
                                App.Data.ObservationReadings.SetDouble(ScrsRead, "Distance", this.txtDistance.Text);

                                error = "Commit Update Foresight Reading Record";
                                ScrsRead.Update();

                                error = "Cleanup Update Foresight Reading";
                                App.Data.CloseAndDispose(ScrsRead);
                            }
                        }
                        error = "Cleanup Update Observations";
                        App.Data.CloseAndDispose(ScrsObs);
                    }
                }
                error = "Clean up TapeSetup";
                // The setup result set is closed on both the insert and the update path.
                App.Data.CloseAndDispose(Scrs);

                error = "Add Taping Pages";
                // The page key has the form "Taping:SetupID=<id>". It is added to App.TapingPages
                // only for a new setup, so saving an edit does not list the same tape twice.
                string tape_page = "Taping:SetupID=" + this.LoadedSetupID;
                if (!has_changes)
                    App.TapingPages.Add(tape_page);

                //Update Desktop Interface
                error = "Update Interface";
                // The desktop interface is rebuilt and then moved to the saved tape's page.
                App.MainForm.LoadDesktopInterface();
                App.MainForm.LoadDesktopInterfaceItem(tape_page);

                SetMessageBarText("Saved");
                App.MainForm.PageLoading = false;
                return true;
            }

            catch (Exception e)
            {
                // PageLoading is cleared first, so the form does not stay in loading state after a
                // failure. The exception is logged with the step name held in error and then
                // shown. A failure inside that logging is caught and shown on its own. Returning
                // false leaves PageModifyEnabled unchanged in the callers.
                App.MainForm.PageLoading = false;
                try
                {
                    App.PollingLog_AddExceptionLog(e.StackTrace, e.Message, "Taping", "SaveCurrentRecord", error);
                    MessageBox.Show(e.Message);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Exception in error handling: " + ex.Message);
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Disposes the designer component container when disposing, then lets the base class
        /// release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls. The Name values are the keys Control_LostFocus switches
        /// on. Tab order runs point name, geometry, attribute, zone, occupied, backsight, feature,
        /// builder button, direction, distance and comment button. Each Tag holds a key letter and
        /// prompt text, such as "N, Point Name = ?".
        /// </summary>
        private void InitializeComponent()
        {
            this.btnComment= new System.Windows.Forms.Button();
            this.txtBacksight = new System.Windows.Forms.TextBox();
            this.cboAngle = new System.Windows.Forms.ComboBox();
            this.txtDistance = new System.Windows.Forms.TextBox();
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
            this.txtOccupied = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lblUnits = new System.Windows.Forms.Label();
            this.btnFeatureCodeBuilder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // btnComment
            //
            this.btnComment.Location = new System.Drawing.Point(180, 4);
            this.btnComment.Name = "btnComment";
            this.btnComment.Size = new System.Drawing.Size(56, 21);
            this.btnComment.TabIndex = 10;
            this.btnComment.Tag = "C, Enter Comment";
            this.btnComment.Text = "C";
            //
            // txtBacksight
            //
            this.txtBacksight.Location = new System.Drawing.Point(16, 73);
            this.txtBacksight.Name = "txtBacksight";
            this.txtBacksight.Size = new System.Drawing.Size(65, 21);
            this.txtBacksight.TabIndex = 5;
            this.txtBacksight.Tag = "B, Backsight Point?";
            //
            // cboAngle
            //
            this.cboAngle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAngle.Location = new System.Drawing.Point(16, 119);
            this.cboAngle.Name = "cboAngle";
            this.cboAngle.Size = new System.Drawing.Size(32, 21);
            this.cboAngle.TabIndex = 8;
            this.cboAngle.Tag = "H, Orthogonal Angle?";
            //
            // txtDistance
            //
            this.txtDistance.Location = new System.Drawing.Point(67, 119);
            this.txtDistance.Name = "txtDistance";
            this.txtDistance.Size = new System.Drawing.Size(65, 21);
            this.txtDistance.TabIndex = 9;
            this.txtDistance.Tag = "D, Distance = ?";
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
            this.txtFeature.Location = new System.Drawing.Point(16, 96);
            this.txtFeature.Name = "txtFeature";
            this.txtFeature.Size = new System.Drawing.Size(168, 21);
            this.txtFeature.TabIndex = 6;
            this.txtFeature.Tag = "F, Feature Code = ?";
            //
            // label13
            //
            this.label13.Location = new System.Drawing.Point(2, 98);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(20, 16);
            this.label13.Text = "F:";
            //
            // txtOccupied
            //
            this.txtOccupied.Location = new System.Drawing.Point(16, 50);
            this.txtOccupied.Name = "txtOccupied";
            this.txtOccupied.Size = new System.Drawing.Size(65, 21);
            this.txtOccupied.TabIndex = 4;
            this.txtOccupied.Tag = "O, Occupied Point?";
            //
            // label14
            //
            this.label14.Location = new System.Drawing.Point(1, 52);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(20, 16);
            this.label14.Text = "O:";
            //
            // label5
            //
            this.label5.Location = new System.Drawing.Point(1, 75);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 16);
            this.label5.Text = "B:";
            //
            // label6
            //
            this.label6.Location = new System.Drawing.Point(1, 121);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(20, 16);
            this.label6.Text = "H:";
            //
            // label7
            //
            this.label7.Location = new System.Drawing.Point(52, 121);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(20, 16);
            this.label7.Text = "D:";
            //
            // lblUnits
            //
            this.lblUnits.Location = new System.Drawing.Point(16, 5);
            this.lblUnits.Name = "lblUnits";
            this.lblUnits.Size = new System.Drawing.Size(117, 15);
            this.lblUnits.Text = "Units";
            //
            // btnFeatureCodeBuilder
            //
            this.btnFeatureCodeBuilder.Location = new System.Drawing.Point(185, 95);
            this.btnFeatureCodeBuilder.Name = "btnFeatureCodeBuilder";
            this.btnFeatureCodeBuilder.Size = new System.Drawing.Size(50, 21);
            this.btnFeatureCodeBuilder.TabIndex = 7;
            this.btnFeatureCodeBuilder.Tag = "Q, Feature Code Builder";
            this.btnFeatureCodeBuilder.Text = "Q:FCB";
            //
            // Taping
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lblUnits);
            this.Controls.Add(this.txtOccupied);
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
            this.Controls.Add(this.txtDistance);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.cboAngle);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtBacksight);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnComment);
            this.Controls.Add(this.btnFeatureCodeBuilder);
            this.Name = "Taping";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);

        }
    }
}
