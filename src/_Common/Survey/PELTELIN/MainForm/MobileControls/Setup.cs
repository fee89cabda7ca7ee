/*
 * Provides the data-entry page for an instrument setup: point name, geometry, DTM attribute, zone,
 * feature code, reference name and instrument height, all keyed from a message bar. Focus events
 * drive the flow: leaving the point-name box looks up that point's stored attributes, and leaving
 * the feature box validates the code and may push that code's defaults into the other fields or
 * raise a prompt. Single-key commands in MessageBar_KeyPress run paging, saving, modifying, reuse
 * and increment. PageLoad fills the page from a stored setup and its point row. PageSave writes a
 * new point-list row and a new setup row; in modify mode it also flags the old setup and moves its
 * observations and remarks to the new setup ID. Several private flags (PageModifyEnabled, InFCB,
 * SaveInitiatedByPageModify, AliasFC_Temp) carry state between these handlers, so the order in
 * which they run matters.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlServerCe;


namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
    internal class Setup : _Common.Survey.MainForm.MobileControls._MobileControl
    {
        /// <summary>
        /// Designer container; Dispose releases it only when it has been created.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Releases the designer container only on an explicit dispose, then lets the base control
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. Each input's Tag holds a key letter and a prompt, such as "N,
        /// Point Name = ?", and the letters match the single-letter labels and the keys handled in
        /// MessageBar_KeyPress. Tab order runs N, C, G, A, Z, F, Q, B, I.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnComment = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtPointName = new System.Windows.Forms.TextBox();
            this.txtFeature = new System.Windows.Forms.TextBox();
            this.txtReference = new System.Windows.Forms.TextBox();
            this.txtInstrument = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.cboAttribute = new System.Windows.Forms.ComboBox();
            this.cboGeometry = new System.Windows.Forms.ComboBox();
            this.cboZone = new System.Windows.Forms.ComboBox();
            this.lblUnits = new System.Windows.Forms.Label();
            this.btnFeatureCodeBuilder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnComment
            // 
            this.btnComment.Location = new System.Drawing.Point(180, 25);
            this.btnComment.Name = "btnComment";
            this.btnComment.Size = new System.Drawing.Size(56, 21);
            this.btnComment.TabIndex = 1;
            this.btnComment.Tag = "C, Enter Comment";
            this.btnComment.Text = "C";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(1, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.Text = "G:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(1, 27);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 16);
            this.label3.Text = "N:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(1, 73);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(20, 16);
            this.label4.Text = "F:";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(1, 96);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(20, 16);
            this.label5.Text = "B:";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(2, 119);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(20, 16);
            this.label6.Text = "I:";
            // 
            // txtPointName
            // 
            this.txtPointName.Location = new System.Drawing.Point(16, 25);
            this.txtPointName.Name = "txtPointName";
            this.txtPointName.Size = new System.Drawing.Size(160, 21);
            this.txtPointName.TabIndex = 0;
            this.txtPointName.Tag = "N, Point Name = ?";
            // 
            // txtFeature
            // 
            this.txtFeature.Location = new System.Drawing.Point(16, 71);
            this.txtFeature.Name = "txtFeature";
            this.txtFeature.Size = new System.Drawing.Size(168, 21);
            this.txtFeature.TabIndex = 5;
            this.txtFeature.Tag = "F, Feature Code = ?";
            //
            // txtReference
            //
            this.txtReference.Location = new System.Drawing.Point(16, 94);
            this.txtReference.Name = "txtReference";
            this.txtReference.Size = new System.Drawing.Size(220, 21);
            this.txtReference.TabIndex = 7;
            this.txtReference.Tag = "B, Reference Name?";
            // 
            // txtInstrument
            // 
            this.txtInstrument.Location = new System.Drawing.Point(16, 117);
            this.txtInstrument.Name = "txtInstrument";
            this.txtInstrument.Size = new System.Drawing.Size(77, 21);
            this.txtInstrument.TabIndex = 8;
            this.txtInstrument.Tag = "I, Instrument Height = ?";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(61, 50);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(20, 16);
            this.label7.Text = "A:";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(121, 50);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(20, 16);
            this.label8.Text = "Z:";
            // 
            // cboAttribute
            // 
            this.cboAttribute.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAttribute.Location = new System.Drawing.Point(76, 48);
            this.cboAttribute.Name = "cboAttribute";
            this.cboAttribute.Size = new System.Drawing.Size(40, 22);
            this.cboAttribute.TabIndex = 3;
            this.cboAttribute.Tag = "A, DTM Attribute";
            // 
            // cboGeometry
            // 
            this.cboGeometry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGeometry.Location = new System.Drawing.Point(16, 48);
            this.cboGeometry.Name = "cboGeometry";
            this.cboGeometry.Size = new System.Drawing.Size(40, 22);
            this.cboGeometry.TabIndex = 2;
            this.cboGeometry.Tag = "G, Point Geometry";
            // 
            // cboZone
            // 
            this.cboZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboZone.Location = new System.Drawing.Point(136, 48);
            this.cboZone.Name = "cboZone";
            this.cboZone.Size = new System.Drawing.Size(40, 22);
            this.cboZone.TabIndex = 4;
            this.cboZone.Tag = "Z, Zone # (1-9) = ?";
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
            this.btnFeatureCodeBuilder.Location = new System.Drawing.Point(185, 71);
            this.btnFeatureCodeBuilder.Name = "btnFeatureCodeBuilder";
            this.btnFeatureCodeBuilder.Size = new System.Drawing.Size(51, 21);
            this.btnFeatureCodeBuilder.TabIndex = 6;
            this.btnFeatureCodeBuilder.Text = "Q:FCB";
            this.btnFeatureCodeBuilder.Tag = "Q, Feature Code Builder";
            // 
            // Setup
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lblUnits);
            this.Controls.Add(this.cboZone);
            this.Controls.Add(this.cboGeometry);
            this.Controls.Add(this.cboAttribute);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtInstrument);
            this.Controls.Add(this.txtReference);
            this.Controls.Add(this.txtFeature);
            this.Controls.Add(this.txtPointName);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnComment);
            this.Controls.Add(this.btnFeatureCodeBuilder);
            this.Name = "Setup";
            this.Size = new System.Drawing.Size(238, 188);
            this.ResumeLayout(false);

        }

        #endregion

        #region Developer discretionary constructors, properties, events, and methods.

        /// <summary>
        /// Input controls are protected so derived pages can reach them; the labels stay private.
        /// </summary>
        protected Button btnComment;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        protected TextBox txtPointName;
        protected TextBox txtFeature;
        protected TextBox txtReference;
        protected TextBox txtInstrument;
        private Label label7;
        private Label label8;
        protected ComboBox cboAttribute;
        protected ComboBox cboGeometry;
        protected ComboBox cboZone;
        private Label lblUnits;
        protected Button btnFeatureCodeBuilder;
        protected _Application App;
        /// <summary>
        /// Both IDs are empty while nothing is loaded. PageLoad and PageSave set them, and PageSave
        /// uses LoadedCalibrationID again when it re-saves a modified setup.
        /// </summary>
        internal string LoadedCalibrationID = "";
        internal string LoadedSetupID = "";
        
        /// <summary>
        /// Comment stored with the point. The C key edits it, a point lookup fills it, and it is
        /// cleared when the feature code changes from a captured one, on increment, or when a
        /// prefix default is applied while modify is enabled.
        /// </summary>
        internal string SetupComment = "";
        /// <summary>
        /// Name whose attributes were last fetched. GetPointAttributeValues skips the lookup while
        /// the trimmed box text still equals it, and empties it before a lookup so a failed lookup
        /// is retried next time.
        /// </summary>
        private string CurrentPointName = "";
        /// <summary>
        /// Point name as it was before the current edit. GetPointAttributeValues compares its
        /// prefix with the new name to decide whether to replace the feature code.
        /// </summary>
        private string LastPointName = "";
        /// <summary>
        /// Feature code captured on entry to the feature box or by the F key. An empty value means
        /// nothing is captured, and LostFocus resets it after comparing.
        /// </summary>
        private string CurrentFC = "";

        /// <summary>
        /// True only while PageModify's call to PageSave runs, which switches PageSave to the
        /// modify path.
        /// </summary>
        private bool SaveInitiatedByPageModify;
        /// <summary>
        /// True after a load or save, when the page shows a stored record. Reuse, increment, or a
        /// lookup whose info message starts with "NEW" turn it off. It gates PageModify and the
        /// clearing of instrument height and comment.
        /// </summary>
        private bool PageModifyEnabled;
        /// <summary>
        /// Set when the '-' key opens the feature code builder. The next feature-box LostFocus
        /// clears it and skips the default-update prompt.
        /// </summary>
        private bool InFCB;
        /// <summary>
        /// Modified flag of the loaded setup row, so the same setup cannot be modified twice.
        /// </summary>
        private bool LoadedSetupIsModified;
        /// <summary>
        /// Feature code as typed, kept only when ValidateFeatureCode replaced it. RequirePrompts
        /// and UpdateFeatureDefaultValues use it in place of the box text as the lookup key.
        /// </summary>
        private string AliasFC_Temp = "";

        /// <summary>
        /// App is assigned before the designer code and the event wiring run. The MaxLength values
        /// cap each field: name 8, feature 18, reference 16, height 6.
        /// </summary>
        internal Setup(_Application app)
            : base(app)
        {
            this.App = app;
            InitializeComponent();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;

            txtPointName.MaxLength = 8;
            txtFeature.MaxLength = 18;
            txtReference.MaxLength = 16;
            txtInstrument.MaxLength = 6;

            SetStandardControlEvents();
        }

        internal override void InitializeControl()
        {
            // Fills each combo from a comma-separated list in the settings XML; for example
            // "P,L,A" gives three items. An empty node still yields one empty item, so each combo
            // with items starts at its first entry.
            string[] comboitems = new string[] { "" };

            comboitems = App.Settings_XML.SelectSingleNode(
                @"/EFBMetaData/HandheldForms/Setup/Geometry").InnerText.Split(',');
            foreach (string item in comboitems)
                cboGeometry.Items.Add(item);

            comboitems = App.Settings_XML.SelectSingleNode(
                @"/EFBMetaData/HandheldForms/Setup/Attribute").InnerText.Split(',');
            foreach (string item in comboitems)
                cboAttribute.Items.Add(item);

            comboitems = App.Settings_XML.SelectSingleNode(
                @"/EFBMetaData/HandheldForms/Setup/Zone").InnerText.Split(',');
            foreach (string item in comboitems)
                cboZone.Items.Add(item);

            if (cboGeometry.Items.Count > 0) cboGeometry.SelectedIndex = 0;
            if (cboAttribute.Items.Count > 0) cboAttribute.SelectedIndex = 0;
            if (cboZone.Items.Count > 0) cboZone.SelectedIndex = 0;

        }

        /// <summary>
        /// Clears the page's own comment copy along with the base state.
        /// </summary>
        internal override void ClearComment()
        {
            base.ClearComment();
            SetupComment = "";
        }

        /// <summary>
        /// Refreshes the units label on every activation, because PageLoad blanks it when a setup
        /// is not found.
        /// </summary>
        internal override void Activate(bool set_focus)
        {
            base.Activate(set_focus);
            lblUnits.Text = App.Project_Units;
        }

        /// <summary>
        /// Records the name before editing starts. CurrentFC is captured only when it is empty, so
        /// a value already set by the F key is kept.
        /// </summary>
        protected override void Control_GotFocus(object sender, EventArgs e)
        {
            if (txtPointName.Focused) LastPointName = txtPointName.Text;

            if (txtFeature.Focused && CurrentFC == "")
            {
                string fc = "";
                string fd = "";
                App.FormatMethods.ParseFeatureDescription(
                    txtFeature.Text, out fc, out fd);
                CurrentFC = fc;
            }

            base.Control_GotFocus(sender, e);
        }

        /// <summary>
        /// Dispatches on control Name, so these strings must stay equal to the designer names.
        /// </summary>
        protected override void Control_LostFocus(object sender, EventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl == null) return;

            switch (ctrl.Name)
            {
                case "txtPointName":
                    GetPointAttributeValues();
                    break;

                case "txtFeature":
                    {
                        // codechanged is true only when a code was captured on entry and the
                        // parsed code now differs. CurrentFC is emptied so the next entry captures
                        // afresh.
                        string featurecode = txtFeature.Text;
                        string fc = "";
                        string fd = "";
                        App.FormatMethods.ParseFeatureDescription(featurecode,
                            out fc, out fd);
                        bool codechanged = false;
                        if (CurrentFC != fc && CurrentFC != "") codechanged = true;
                        CurrentFC = "";
                        AliasFC_Temp = fc;

                        // ValidateFeatureCode may rewrite featurecode through ref. Re-parsing
                        // shows whether it did: if the code part is unchanged, AliasFC_Temp is
                        // dropped. For example, typing X that validates to Y keeps X as the lookup
                        // key.
                        if (ValidateFeatureCode("P", ref featurecode))
                        {
                            App.FormatMethods.ParseFeatureDescription(featurecode,
                                out fc, out fd);
                            if (AliasFC_Temp == fc) AliasFC_Temp = "";

                            txtFeature.Text = featurecode;
                            if (codechanged) SetupComment = "";

                            // A code just returned from the builder skips the update prompt once.
                            if (InFCB)
                            {
                                InFCB = false;
                                return;
                            }

                            if (txtFeature.Text == "") return;
                            CheckFCUpdatePrompt();
                        }
                        else
                        {
                            // A rejected code clears the box and any pending alias and builder
                            // state.
                            if (InFCB) InFCB = false;
                            AliasFC_Temp = "";
                            txtFeature.Text = "";
                        }
                        break;
                    }

                case "txtInstrument":
                {
                    // Height is trimmed, then passed through RoundString with a precision of 2. It
                    // is kept only if it then passes ValidateInstrumentHeight, otherwise cleared;
                    // an empty height is left empty.
                    txtInstrument.Text = txtInstrument.Text.Trim();
                    if (txtInstrument.Text != "")
                    {
                        string newFormattedHt = App.FormatMethods.RoundString(
                            txtInstrument.Text, 2);
                        if (ValidateInstrumentHeight(newFormattedHt))
                        {
                            txtInstrument.Text = newFormattedHt;
                        }
                        else
                        {
                            txtInstrument.Text = "";
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Looks up the typed point and, on success, overwrites reference, geometry, attribute,
        /// zone and comment. The feature code is replaced only when the box is empty or the new
        /// name's prefix does not match LastPointName. An empty name does nothing beyond leaving
        /// CurrentPointName empty.
        /// </summary>
        private void GetPointAttributeValues()
        {
            string errmsg = "";

            string newPointName = txtPointName.Text.Trim();
            if (newPointName != CurrentPointName)
            {
                CurrentPointName = "";
                if (newPointName != "")
                {
                    _Application.PointAttributes attribs;
                    attribs = new _Application.PointAttributes();
                    string infomsg = "";

                    errmsg = App.GetValidPointNameAndAttributes(
                        newPointName, out attribs, out infomsg);

                    if (errmsg == "")
                    {
                        // The returned name replaces the typed one and becomes CurrentPointName,
                        // so later comparisons use the returned form.
                        txtPointName.Text = attribs.point_name;

                        if(txtFeature.Text == "" ||
                            !App.DoesPrefixMatch(LastPointName, 
                            attribs.point_name))
                        { 
                            txtFeature.Text = attribs.feature_code; 
                        }

                        txtReference.Text = attribs.ref_name;
                        cboGeometry.Text = attribs.point_geometry;
                        cboAttribute.Text = attribs.dtm_attrib;
                        cboZone.Text = attribs.zone.ToString();
                        SetupComment = attribs.comment;
                        CurrentPointName = txtPointName.Text;

                        // The info message always replaces the message bar text, and an empty
                        // message clears it. The instrument height is cleared before the "NEW"
                        // check, so it is cleared only while the page still counted as a stored
                        // record.
                        MessageBarErrorMessage = infomsg;
                        LastPointName = txtPointName.Text;
                        if (PageModifyEnabled) txtInstrument.Text = "";
                        if (infomsg.ToUpper().StartsWith("NEW")) PageModifyEnabled = false;
                    }
                    else
                    {
                        txtPointName.Text = "";
                        MessageBarErrorMessage = errmsg;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when any default of the feature code (prefix, geometry, attribute, zone) is
        /// non-empty and differs, ignoring case, from the page. The key is AliasFC_Temp or the text
        /// before the first hyphen; for example "TREE-OAK" gives "TREE", while a leading hyphen
        /// keeps the whole text.
        /// </summary>
        private bool RequirePrompts()
        {
            string pref = "P";
            bool Response = false;
            string fc = "";

            if (AliasFC_Temp != "")
                fc = AliasFC_Temp;
            else
            {
                fc = txtFeature.Text;
                int hyphen = fc.IndexOf("-");
                if (hyphen > 0) fc = fc.Substring(0, hyphen);
            }

            // App.FC_AliasValue is saved before the prefix lookup and put back right after it.
            string prevalias = App.FC_AliasValue;
            string p = App.GetAttributeFromFeature("point_prefix", fc, pref);
            App.FC_AliasValue = prevalias;
            string g = App.GetAttributeFromFeature("geometry", fc, pref);
            string a = App.GetAttributeFromFeature("dtm_attrib", fc, pref);
            string z = App.GetAttributeFromFeature("zone", fc, pref);

            // Prefix is every character before the first digit: "ABC12" gives "ABC". A name with
            // no digit, or one starting with a digit, gives "", so any non-empty prefix default
            // then differs.
            string pfix = "";
            for (int i = 0; i < txtPointName.Text.Length; i++)
            {
                if (Char.IsDigit(txtPointName.Text, i))
                {
                    pfix = txtPointName.Text.Substring(0, i);
                    break;
                }
            }

            if (p.Length > 0)
                if (p.ToUpper() != pfix.ToUpper()) Response = true;

            if (g.Length > 0)
                if (g.ToUpper() != cboGeometry.Text.ToUpper()) Response = true;

            if (a.Length > 0)
                if (a.ToUpper() != cboAttribute.Text.ToUpper()) Response = true;

            if (z.Length > 0)
                if (z.ToUpper() != cboZone.Text.ToUpper()) Response = true;

            return Response;
        }

        /// <summary>
        /// Decides how a new feature code affects the page. A blank page (no name, attribute,
        /// geometry or zone) takes all defaults with "B". In CEFB mode the user is prompted only
        /// when RequirePrompts finds a difference. Otherwise "K" is passed, which matches none of
        /// the update branches and so only reruns the lookup and clears the alias values.
        /// </summary>
        internal void CheckFCUpdatePrompt()
        {
            if(App.FC_AliasValue != "") AliasFC_Temp = App.FC_AliasValue;

            if (txtPointName.Text == "" && cboAttribute.Text == "" &&
                cboGeometry.Text == "" && cboZone.Text == "")
            {
                UpdateFeatureDefaultValues("B");
            }
            else
            {
                if (App.CEFB_Mode)
                {
                    if (RequirePrompts())
                        App.MainForm.ShowFeatureAttribPrompt("Setup");
                    else
                        AliasFC_Temp = "";
                }
                else
                {
                    UpdateFeatureDefaultValues("K");
                }
            }
        }

        /// <summary>
        /// update_type "P" applies the prefix default, "A" the geometry, attribute and zone
        /// defaults, "B" both, and any other value none.
        /// </summary>
        internal void UpdateFeatureDefaultValues(string update_type)
        {
            string pref = "P";
            string fc = "";

            if (AliasFC_Temp != "")
                fc = AliasFC_Temp; 
            else
            {
                fc = txtFeature.Text;
                int hyphen = fc.IndexOf("-");
                if (hyphen > 0) fc = fc.Substring(0, hyphen);
            }

            // Current values are captured first because GetPointAttributeValues below may
            // overwrite the fields. They are written back afterwards, so the chosen defaults, or
            // the values as they were, win over the lookup result.
            string p = txtPointName.Text;
            string g = cboGeometry.Text;
            string a = cboAttribute.Text;
            string z = cboZone.Text;
            string f = txtFeature.Text;
            string c = SetupComment;

            if (update_type.ToUpper() == "B" || update_type.ToUpper() == "P")
            {
                p = App.GetAttributeFromFeature(
                    "point_prefix", fc, pref);
                if (PageModifyEnabled) c = "";
            }

            if (update_type.ToUpper() == "B" || update_type.ToUpper() == "A")
            {
                g = App.GetAttributeFromFeature(
                    "geometry", fc, pref);
                a = App.GetAttributeFromFeature(
                    "dtm_attrib", fc, pref);
                z = App.GetAttributeFromFeature(
                    "zone", fc, pref);
            }

            // LastPointName is taken before the name is replaced, so the prefix match in
            // GetPointAttributeValues compares old and new names.
            LastPointName = txtPointName.Text;
            txtPointName.Text = p;
            GetPointAttributeValues();

            cboGeometry.Text = g;
            cboAttribute.Text = a;
            cboZone.Text = z;
            txtFeature.Text = f;
            SetupComment = c;

            // Both alias values are cleared so later lookups read the code from the feature box.
            App.FC_AliasValue = "";
            AliasFC_Temp = "";
        }

        /// <summary>
        /// Returns true when the key is consumed. Enter returns to the switchboard. F captures
        /// CurrentFC but still returns false, leaving the key unconsumed. '-' is consumed even when
        /// the builder does not open.
        /// </summary>
        protected override bool MessageBar_KeyPress(string keychar)
        {
            string fc;
            string fd;

            if (keychar == '\r'.ToString())
            {
                App.MainForm.ShowMobileControl("Switchboard", true);
                App.MainForm.LoadDesktopInterfaceItem("Switchboard");
                return true;
            }

            switch (keychar)
            {
                case "F1":
                case "J":
                    // Records this page as the return target before the chain page for the point
                    // name's chain ID is loaded and activated.
                    App.OBSChainBounceBack = "Setup";
                    App.MainForm.LoadInterfaceItem(
                        "Chain:ChainID=" + App.GetChainIdFromPrefix(
                        txtPointName.Text).Trim());
                    App.MainForm.ActivateCurrentMobileControl(true);
                    return true;
                case "Q":
                    App.MainForm.ShowFeatureCodeBuilder(
                        "Setup", "P", txtFeature);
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
                    PageReUse();
                    return true;
                case "8":
                    PageIncrement();
                    return true;
                case "0":
                    PageSave();
                    return true;
                case "C":
                    App.MainForm.ShowComment("Setup", SetupComment);
                    return true;
                case "F":
                    {
                        fc = "";
                        fd = "";
                        App.FormatMethods.ParseFeatureDescription(
                            txtFeature.Text, out fc, out fd);
                        CurrentFC = fc;
                        break;
                    }
                case "-":
                {
                    if (App.CEFB_Mode && App.MainForm.HHFCB.FeatureCodeExists(
                        txtFeature.Text, "p"))
                    {
                        InFCB = true;
                        App.MainForm.ShowFeatureCodeBuilder(
                            "Setup", "P", txtFeature, true);
                    }
                    return true;
                }
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Enter is ignored here. Each focused box gets its own character filter, and the point
        /// name accepts only digits and uppercase letters.
        /// </summary>
        protected override void Control_KeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') return;

            if (txtPointName.Focused)
            {
                TextBox_KeyPress_Filtered(txtPointName, e,
                    "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");
            }
            else if (txtFeature.Focused)
            {
                TextBox_KeyPress_FeatureCode(txtFeature, e);
                // After the normal feature-code filtering, a hyphen typed on an existing code in
                // CEFB mode opens the builder instead. Marking the key handled keeps the hyphen
                // out of the box.
                if (e.KeyChar == '-' && App.CEFB_Mode &&
                    App.MainForm.HHFCB.FeatureCodeExists(txtFeature.Text, "p"))
                {
                    InFCB = true;
                    App.MainForm.ShowFeatureCodeBuilder(
                        "Setup", "P", txtFeature, true);
                    e.Handled = true;
                }
            }
            else if (txtReference.Focused)
            {
                TextBox_KeyPress_Filtered(txtReference, e,
                string.Empty);
            }
            else if (txtInstrument.Focused)
            {
                TextBox_KeyPress_Filtered(txtInstrument, e,
                    FILTER_INSTRUMENT_HEIGHT);
            }
        }

        /// <summary>
        /// Re-filters only the box that has focus, so text set in code while another control is
        /// focused is not filtered here.
        /// </summary>
        protected override void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (txtPointName.Focused)
            {
                TextBox_TextChanged_Filtered(txtPointName,
                    "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");
            }
            else if (txtFeature.Focused)
            {
                TextBox_TextChanged_FeatureCode(txtFeature);
            }
            else if (txtReference.Focused)
            {
                TextBox_TextChanged_ReferenceName(txtReference);
            }
            else if (txtInstrument.Focused)
            {
                TextBox_TextChanged_Filtered(txtInstrument,
                    FILTER_INSTRUMENT_HEIGHT);
            }
        }

        /// <summary>
        /// Loads a stored setup by ID. If it is not found, every field is blanked and
        /// PageModifyEnabled is left as it was. Otherwise the IDs and Modified flag are recorded,
        /// modify is enabled, and the point row named by Point_ID fills the fields. Any exception
        /// is shown in a message box.
        /// </summary>
        internal void PageLoad(string setup_id_string)
        {
            try
            {
                LoadedCalibrationID = "";
                LoadedSetupID = "";
                LoadedSetupIsModified = false;

                SqlCeDataReader sreader = App.Data.Setups.
                    CreatePrimaryDataReader(setup_id_string);

                if (App.Data.Read(sreader) == false)
                {
                    LastPointName = "";
                    txtPointName.Text = "";
                    cboGeometry.SelectedIndex = -1;
                    cboAttribute.SelectedIndex = -1;
                    cboZone.SelectedIndex = -1;
                    txtFeature.Text = "";
                    txtReference.Text = "";
                    txtInstrument.Text = "";
                    lblUnits.Text = "";
                    SetupComment = "";
                    return;
                }

                LoadedCalibrationID = App.Data.Setups.GetString(
                    sreader, "Calibration_ID");

                LoadedSetupID = setup_id_string;

                LoadedSetupIsModified = App.Data.Setups.GetBoolean(
                    sreader, "Modified");

                PageModifyEnabled = true;

                int point_id = App.Data.Setups.GetInt32(sreader, "Point_ID");
                SqlCeDataReader rdr = App.Data.PointList.CreatePrimaryDataReader(point_id);

                if (rdr != null && rdr.Read())
                {
                    txtPointName.Text = App.Data.PointList.GetString(rdr, "PointName");
                    LastPointName = txtPointName.Text;
                    txtFeature.Text = App.Data.PointList.GetString(rdr, "FeatureCode");
                    txtReference.Text = App.Data.PointList.GetString(rdr, "PointRefName");
                    
                    cboGeometry.Text = App.Data.PointList.GetString(rdr, "PointGeometry");
                    cboAttribute.Text = App.Data.PointList.GetString(rdr, "DTMAttribute");
                    cboZone.Text = App.Data.PointList.GetString(rdr, "Zone");

                    SetupComment = App.Data.PointList.GetString(rdr, "Comment");
                }

                // Height is read from the setup row, not the point row, and shown through
                // DisplayDistanceAndType with 3.
                txtInstrument.Text = App.FormatMethods.DisplayDistanceAndType(
                    App.Data.Setups.GetString(sreader, "InstrumentHeight"), 3);

                App.Data.CloseAndDispose(sreader);
                App.Data.CloseAndDispose(rdr);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Reads one column of the loaded setup. It returns "" when the row is not found or any
        /// exception occurs.
        /// </summary>
        private string GetCurrentSetupValue(string column_name)
        {
            string value = "";
            try
            {
                SqlCeDataReader sreader = App.Data.Setups.
                    CreatePrimaryDataReader(LoadedSetupID);

                if (App.Data.Read(sreader))
                {
                    value = App.Data.Setups.GetString(sreader, column_name);
                    App.Data.CloseAndDispose(sreader);
                }
            }
            catch { }
            return value;
        }

        /// <summary>
        /// Saves the page as a new setup row. whichcode names the current step and dumpstr gathers
        /// values, and both go to the exception log if a step fails. In modify mode the old row is
        /// only flagged Modified; the new row is inserted the same way as a plain save.
        /// </summary>
        internal override void PageSave()
        {
            string whichcode = "Save Initialize";
            string dumpstr = "";

            try
            {
                string segment_id = App.ActiveSegmentID;
                dumpstr = "segment_id=" + segment_id;
                string calibration_id = App.ActiveCalibrationID;
                // A modify keeps the calibration of the loaded setup rather than the active one.
                if (SaveInitiatedByPageModify) 
                    calibration_id = LoadedCalibrationID;
                dumpstr = dumpstr + " calibration_id=" + calibration_id;

                whichcode = "Page Save Allowed Check";
                if (!IsPageSaveAllowed(segment_id, calibration_id)) return;

                whichcode = "Set defaults";
                SqlCeResultSet rset = null;
                string old_setup_id = LoadedSetupID;
                dumpstr = dumpstr + " old_setup_id=" + old_setup_id;
                bool PageModified = false;

                if (SaveInitiatedByPageModify)
                {
                    DialogResult response = MessageBox.Show("Do you want to modify this record?",
                        "Modify?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);
                    // Any answer but Yes, including Cancel, leaves the database untouched.
                    if (response != DialogResult.Yes) return;

                    whichcode = "Flag Modified Record";
                    rset = App.Data.Setups.CreatePrimaryResultSet(
                        LoadedSetupID);

                    if (App.Data.Read(rset))
                    {
                        App.Data.Setups.SetBoolean(rset, "Modified", true);
                        rset.Update();
                        App.Data.CloseAndDispose(rset);
                    }

                    SaveInitiatedByPageModify = false;
                    PageModified = true;
                }

                whichcode = "Initialize Time Stamp";
                // PageLoading stays true while records and the interface are rewritten. The catch
                // resets it as well.
                App.MainForm.PageLoading = true;
                string time_stamp = System.DateTime.Now.ToString();
                int amode = 0;

                whichcode = "Save Point Info 1";
                _Application.PointAttributes a;
                a = new _Application.PointAttributes();
                a.point_name = txtPointName.Text;
                a.ref_name = txtReference.Text;
                a.point_geometry = cboGeometry.Text;
                a.dtm_attrib = cboAttribute.Text;
                // Zone is set only when the combo text parses as an integer; otherwise it keeps
                // its default value.
                if (App.FormatMethods.IntTryParse(cboZone.Text, out amode))
                {
                    a.zone = amode;
                }
                a.feature_code = txtFeature.Text;
                a.comment = SetupComment;
                a.role = "measured";

                whichcode = "Save Point Info 2";
                App.AddPointName(txtPointName.Text);

                whichcode = "Save Point Info 3";
                // Every save adds a new point-list row, even when the point name already exists.
                int new_point_id = App.AddPointListValue(a);

                App.ActivePointListID = new_point_id.ToString();

                dumpstr = dumpstr + " point_id=" + new_point_id;
                dumpstr = dumpstr + " time_stamp=" + time_stamp;

                whichcode = "Save Setup Info";
                rset = App.Data.Setups.CreatePrimaryResultSet();
                SqlCeUpdatableRecord rec = rset.CreateRecord();
                App.Data.Setups.SetInteger(rec, "Calibration_ID", calibration_id);
                App.Data.Setups.SetInteger(rec, "Point_ID", new_point_id);
                App.Data.Setups.SetDateTime(rec, "TimeStamp", time_stamp);
                App.Data.Setups.SetDouble(rec, "InstrumentHeight", txtInstrument.Text);
                // Positioning on the inserted row makes the generated ID readable from the result
                // set right after the insert.
                rset.Insert(rec, DbInsertOptions.PositionOnInsertedRow | DbInsertOptions.KeyValuePropagation);
                LoadedSetupID = App.Data.Setups.GetString(rset, "ID");
                LoadedCalibrationID = calibration_id;
                dumpstr = dumpstr + " LoadedSetupID=" + LoadedSetupID;
                App.Data.CloseAndDispose(rset);

                string tag = "";
                // A modify replaces the current bookmark entry and moves observations and remarks
                // from the old setup ID to the new one. A new save appends a page, moves the
                // bookmark to it, makes this setup the active remark target and clears the two
                // observation pages.
                if (PageModified)
                {
                    whichcode = "Page Modify OBSPages Updates";
                    App.ActiveSetupID = LoadedSetupID;
                    tag = "Setup:SetupID=" + LoadedSetupID;
                    App.OBSPages[App.OBSBookmark] = tag;

                    whichcode = "Page Modify Observations ID Updates";
                    App.Data.UpdateSetupObservations(old_setup_id, LoadedSetupID);

                    whichcode = "Page Modify Remark ID Updates";
                    App.Data.UpdateSetupRemarks(old_setup_id, LoadedSetupID);
                }
                else
                {
                    whichcode = "Page Save OBSPages Updates";
                    App.ActiveSetupID = LoadedSetupID;
                    tag = "Setup:SetupID=" + App.ActiveSetupID;
                    App.OBSPages.Add(tag);
                    App.OBSBookmark = App.OBSPages.Count - 1;

                    App.ActiveSetupNameDisplay = txtPointName.Text;
                    App.ActiveRemarkRefTable = App.Data.Setups.TableID;
                    App.ActiveRemarkRefID = App.ActiveSetupID;
                    App.Position_Set = 1;

                    whichcode = "Clear Child Controls.";
                    App.MainForm.ClearMobileControl(App.MainForm.
                        HHHVDObservationControl);
                    App.MainForm.ClearMobileControl(App.MainForm.
                        HHSORObservationControl);
                }

                // After any successful save the page shows a stored record, so modify is enabled
                // again.
                PageModifyEnabled = true;

                whichcode = "Reload Interface";
                App.MainForm.LoadDesktopInterface();
                App.MainForm.LoadDesktopInterfaceItem(tag);

                SetMessageBarText("Saved");
                txtMessageBar.Focus();
                App.MainForm.PageLoading = false;
            }
            catch (Exception exc)
            {
                App.MainForm.PageLoading = false;
                // Logging has its own try so that a failure while building the dump still reports
                // something.
                try
                {
                    dumpstr = dumpstr + " N=" + txtPointName.Text;
                    dumpstr = dumpstr + " G=" + cboGeometry.Text;
                    dumpstr = dumpstr + " A=" + cboAttribute.Text;
                    dumpstr = dumpstr + " Z=" + cboZone.Text;
                    dumpstr = dumpstr + " F=" + txtFeature.Text;
                    dumpstr = dumpstr + " B=" + txtReference.Text;
                    dumpstr = dumpstr + " I=" + txtInstrument.Text;
                    dumpstr = dumpstr + " C=" + SetupComment + " || ";
                    dumpstr = dumpstr + exc.StackTrace;

                    App.PollingLog_AddExceptionLog(dumpstr, exc.Message,
                        "Setup", "PageSave", whichcode);

                    MessageBox.Show(exc.Message);
                }
                catch (Exception exc2)
                {
                    MessageBox.Show("Exception in error handling: " + exc2.Message);
                }
            }
        }

        /// <summary>
        /// Modify needs a stored record that is not already flagged Modified. The flag is set only
        /// for this one PageSave call and reset afterwards, so plain saves take the new-record
        /// path.
        /// </summary>
        internal override void PageModify()
        {
            if (!PageModifyEnabled)
            {
                SetMessageBarText("No record!");
                return;
            }

            if (LoadedSetupIsModified)
            {
                MessageBox.Show("Setup is already modified!");
                return;
            }

            SaveInitiatedByPageModify = true;
            PageSave();
            SaveInitiatedByPageModify = false;
            SetMessageBarFocus();
        }

        /// <summary>
        /// Keeps every field but the height and disables modify, so the next save creates a fresh
        /// setup.
        /// </summary>
        internal override void PageReUse()
        {
            txtInstrument.Text = "";
            PageModifyEnabled = false;
            SetMessageBarText("Reuse Setup");
        }

        /// <summary>
        /// Prepares the next setup: an empty result from IncrementPointValue means the name could
        /// not be incremented. The name is replaced only while modify is enabled. The feature code
        /// is cut at its first hyphen ("TREE-OAK" gives "TREE", "-X" gives ""). CurrentPointName is
        /// updated so leaving the name box does not trigger a new lookup.
        /// </summary>
        internal override void PageIncrement()
        {
            string nextptname = App.IncrementPointValue(txtPointName.Text);
            if (nextptname == "")
            {
                SetMessageBarText("Invalid Point!");
                return;
            }

            if (PageModifyEnabled) txtPointName.Text = nextptname;

            txtReference.Text = "";
            txtInstrument.Text = "";

            int hyphen = txtFeature.Text.IndexOf("-");
            if (hyphen > -1)
            {
                if (hyphen > 0)
                {
                    txtFeature.Text = txtFeature.Text.Substring(0, hyphen);
                }
                else
                {
                    txtFeature.Text = "";
                }
            }

            SetupComment = "";
            CurrentPointName = txtPointName.Text;
            PageModifyEnabled = false;

            SetMessageBarText("Next Setup Name");
        }

        internal override void PageBack()
        {
            App.OBSPageBack();
        }

        internal override void PageForward()
        {
            App.OBSPageForward();
        }

        /// <summary>
        /// Checks run in this order and the first failure sets its message: pending axis test,
        /// pending level test, calibration, header segment, point name, instrument height. For the
        /// two IDs, both "" and "-1" mean not set.
        /// </summary>
        private bool IsPageSaveAllowed(string segment_id, string calibration_id)
        {
            if (App.ActiveTestModePending == "AXIS")
            {
                SetMessageBarText("Do Axis Test!");
                return false;
            }

            if (App.ActiveTestModePending == "LEVEL")
            {
                SetMessageBarText("Do Peg Test!");
                return false;
            }

            if (calibration_id == "" || calibration_id == "-1")
            {
                SetMessageBarText("No Calibration!");
                return false;
            }

            if (segment_id == "" || segment_id == "-1")
            {
                SetMessageBarText("ERROR No Header!");
                return false;
            }

            string pname = txtPointName.Text.Trim();
            if (pname == "")
            {
                SetMessageBarText("ERROR No Name!");
                return false;
            }

            string instht = txtInstrument.Text.Trim();
            if (instht == "")
            {
                SetMessageBarText("ERR No I: value!");
                return false;
            }
            return true;
        }


        #endregion
    }
}
