/*
 * Builds a feature description from a template stored in the settings XML. It walks the template
 * one character at a time, copying literal characters into final_string. A "[a b]" section hands
 * off to an option-list control and a "<text>" section hands off to a text-prompt control. A
 * prompt control such as Case1 later puts temp_parameters back into CurrentFeature.Parameters,
 * appends its input and calls ParseParameters again, so parsing proceeds as a chain of callbacks
 * until the template runs out and Close(true) writes the result into the calling control's text
 * box. The fields are shared state across these calls, and ClearFields resets them at the end of
 * every Close.
 */
namespace _Common.Survey.PELTELIN.MainForm.MobileControls.FCB
{
    using System;
    using System.Windows.Forms;
    using System.Xml;
    using System.Collections.Generic;

    #region Feature Code Builder Class

    internal class FeatureCodeBuilder
    {
        protected _Application App;

        /// <summary>
        /// Records the control that started the builder; its Name chooses, in Close and
        /// SetObservationComment, which control gets the comment, the update prompt and the
        /// returned focus.
        /// </summary>
        internal MobileControl mobile_control;

        /// <summary>
        /// Reloaded on every Load and holds only codes whose fc_type matches the geometry type; it
        /// is null when reading the settings failed.
        /// </summary>
        internal List<FeatureCode> feature_codes;

        /// <summary>
        /// Parameters here holds the part of the template still to be parsed and shrinks as parsing
        /// goes on.
        /// </summary>
        internal FeatureCode CurrentFeature;

        /// <summary>
        /// Set by a prompt's cancel key; when true, Close leaves the text box and App.FC_AliasValue
        /// untouched and skips CheckFCUpdatePrompt.
        /// </summary>
        internal bool cancelled;

        /// <summary>
        /// The output built so far; ParseParameters declares a local of the same name, so there the
        /// field is reached only through this.final_string.
        /// </summary>
        internal string final_string = "";

        internal string CurrentControl = "";

        /// <summary>
        /// Holds the template text after the current prompt's closing bracket while that prompt
        /// control is open.
        /// </summary>
        internal string temp_parameters = "";

        internal FeatureCodeBuilder(_Application app)
        {
            App = app;
            CurrentFeature = new FeatureCode();
            CurrentFeature.Name = "";
            CurrentFeature.Parameters = "";
        }

        /// <summary>
        /// With dash false the start control is shown so the user picks a feature. With dash true
        /// the typed feature is used directly: every '-' is removed and the rest trimmed, so "PT-"
        /// becomes "PT", which is matched without regard to case against Name or Alias before
        /// parsing starts. When no codes load, nothing is shown.
        /// </summary>
        internal void Load(string calling_control, string geometry_type, TextBox txtFeature, bool dash)
        {
            cancelled = false;

            mobile_control = new MobileControl();
            mobile_control.GeometryType = geometry_type;
            mobile_control.txtFeature = txtFeature;
            mobile_control.Feature = txtFeature.Text;
            mobile_control.Name = calling_control;
            mobile_control.Dash = dash;

            feature_codes = LoadFile();

            if (feature_codes != null && feature_codes.Count > 0)
            {
                if (mobile_control.Dash == false)
                {
                    App.MainForm.HHFCBStart.Display(this);
                }
                else
                {
                    string feature_key = txtFeature.Text.Replace("-", "").Trim();
                    CurrentFeature = feature_codes.Find(fc => string.Equals(fc.Name, feature_key, StringComparison.OrdinalIgnoreCase) || string.Equals(fc.Alias, feature_key, StringComparison.OrdinalIgnoreCase));
                    ParseParameters();
                }
                return;
            }
        }

        private void DisplayControl(string control_name)
        {
            CurrentControl = control_name;
            App.MainForm.ShowMobileControl(CurrentControl);
            App.MainForm.ActivateCurrentMobileControl(true);
        }

        /// <summary>
        /// The full text is read before final_string is overwritten. The calling control gets the
        /// whole text as its comment, while the feature field later receives only the "{See
        /// Comment}" placeholder. A caller not named in the switch still gets the placeholder but
        /// stores no comment.
        /// </summary>
        private void SetObservationComment()
        {
            string observation_comment = this.final_string;

            //no need to store the entire comment in the cpoint/setup/etc.
            this.final_string = "{See Comment}";

            switch (mobile_control.Name)
            {
                case "ControlPoint":
                    {
                        App.MainForm.HHControlPointControl.ControlPointComment = observation_comment;
                        break;
                    }
                case "Setup":
                    {
                        App.MainForm.HHSetupControl.SetupComment = observation_comment;
                        break;
                    }
                case "HVDObservation":
                    {
                        App.MainForm.HHHVDObservationControl.ObservationComment = observation_comment;
                        break;
                    }
                case "SORObservation":
                    {
                        App.MainForm.HHSORObservationControl.ObservationComment = observation_comment;
                        break;
                    }
                case "Chain":
                    {
                        App.MainForm.HHChainControl.ChainComment = observation_comment;
                        break;
                    }
                case "Taping":
                    {
                        App.MainForm.HHTapingControl.TapeComment = observation_comment;
                        break;
                    }
            }
        }

        internal void Close()
        {
            Close(false);
        }

        /// <summary>
        /// For example, Name "PT" and final_string "BOLT-5" give "PT-BOLT-5", 9 characters, which
        /// is kept. Above 18 characters the text moves to a comment and the result becomes "PT-{See
        /// Comment}". An empty final_string gives just "PT", and finished false gives "".
        /// </summary>
        internal void Close(bool finished)
        {
            String final_description = "";

            if (finished)
            {
                String comment_description = CurrentFeature.Name + "-" + final_string;

                if (comment_description.Length > 18)
                {
                    SetObservationComment();
                }

                final_description = CurrentFeature.Name;

                if (final_string.Length != 0)
                {
                    final_description += "-" + final_string;
                }
            }

            if (!cancelled)
            {
                mobile_control.txtFeature.Text = final_description;
                App.FC_AliasValue = CurrentFeature.Alias;
            }

            // The calling control is shown again whether or not the run was cancelled, so the user
            // always returns to it.
            App.MainForm.ShowMobileControl(mobile_control.Name, false);
            App.MainForm.ActivateCurrentMobileControl(true);

            if (!cancelled)
            {
                switch (mobile_control.Name)
                {
                    case "ControlPoint":
                        {
                            App.MainForm.HHControlPointControl.CheckFCUpdatePrompt();
                            break;
                        }
                    case "Setup":
                        {
                            App.MainForm.HHSetupControl.CheckFCUpdatePrompt();
                            break;
                        }
                    case "HVDObservation":
                        {
                            App.MainForm.HHHVDObservationControl.CheckFCUpdatePrompt(true);
                            break;
                        }
                    case "SORObservation":
                        {
                            App.MainForm.HHSORObservationControl.CheckFCUpdatePrompt(true);
                            break;
                        }
                    case "Chain":
                        {
                            App.MainForm.HHChainControl.CheckFCUpdatePrompt();
                            break;
                        }
                    case "Taping":
                        {
                            App.MainForm.HHTapingControl.CheckFCUpdatePrompt();
                            break;
                        }
                }
            }

            // Runs last so the next Load starts with empty output and cancelled cleared; Alias on
            // CurrentFeature is not reset here.
            ClearFields();
        }

        private void ClearFields()
        {
            final_string = "";
            CurrentControl = "";
            temp_parameters = "";
            CurrentFeature.Name = "";
            CurrentFeature.Parameters = "";
            cancelled = false;
        }

        /// <summary>
        /// Keeps each child of EFBMetaData/FeatureCodes whose fc_type matches the geometry type
        /// without regard to case. A non-blank builder_template becomes the template with
        /// PromptRequired true, and a blank one becomes a single text prompt. Any exception, such
        /// as a missing section or attribute, makes the whole result null rather than a partial
        /// list.
        /// </summary>
        private List<FeatureCode> LoadFile()
        {
            List<FeatureCode> ret = new List<FeatureCode>();

            try
            {
                XmlNode node_feature_codes = App.Settings_XML.SelectSingleNode("EFBMetaData/FeatureCodes");

                foreach (XmlNode node in node_feature_codes)
                {
                    if (node.Attributes["fc_type"].Value.ToLower() == mobile_control.GeometryType.ToLower())
                    {
                        FeatureCode fc = new FeatureCode();

                        if (node.Attributes["builder_template"].Value.Trim() != "")
                        {
                            fc.Parameters = node.Attributes["builder_template"].Value;
                            fc.PromptRequired = true;
                        }
                        else
                        {
                            fc.Parameters = "<Enter Description>";
                            fc.PromptRequired = false;
                        }
                        fc.Name = node.Attributes["feature"].Value;
                        fc.Alias = node.Attributes["alias"].Value;
                        fc.Prompt = node.Attributes["prompt"].Value;

                        ret.Add(fc);
                    }
                }
            }
            catch
            {
                return null;
            }

            return ret;
        }

        internal void ParseParameters()
        {
            // The local copy is the template still to be parsed, while this.final_string is the
            // output.
            String final_string = CurrentFeature.Parameters;
            string procedure_call = "Start parsing.";

            try
            {
                for (int i = 0; i < final_string.Length; i++)
                {

                    if (final_string[i] == '[')
                    {
                        procedure_call = "Parsing options prompt '[]'.";

                        // When no ']' follows, IndexOf returns -1. That is logged here, and the
                        // Substring below then throws into the catch.
                        int index = final_string.IndexOf(']', i + 1);
                        int length = index - i - 1;
                        if (index < 2)
                        {
                            String err_msg = "Index=" + i.ToString() + " :: '" + final_string + "'";
                            App.PollingLog_AddExceptionLog(err_msg, "Invalid FCB Syntax.", "FeatureCodeBuilder", "ParseParameters", "Get Option Terminator.");
                        }
                        String option_param = final_string.Substring(i + 1, length);
                        // The returns after each hand-off skip Close(true), so finishing is left
                        // to the prompt control's callback.
                        temp_parameters = final_string.Substring(index + 1);
                        App.MainForm.HHFCBCase1.Display(this, option_param);
                        return;
                    }

                    if (final_string[i] == '<')
                    {
                        procedure_call = "Parsing text prompt '<>'.";

                        int index = final_string.IndexOf('>', i + 1);
                        // Here length counts the '>' itself, so Substring(i + 1, length - 1) takes
                        // just the text between the brackets. For "<Note>" at index 0, index is 5
                        // and the prompt is "Note".
                        int length = index - i;
                        if (index < 2)
                        {
                            String err_msg = "Index=" + i.ToString() + " :: '" + final_string + "'";
                            App.PollingLog_AddExceptionLog(err_msg, "Invalid FCB Syntax.", "FeatureCodeBuilder", "ParseParameters", "Get Prompt Terminator.");
                        }
                        String prompt = final_string.Substring(i + 1, length - 1);
                        temp_parameters = final_string.Substring(index + 1);
                        // A trailing tab selects Case3 instead of Case2; the tab stays in the
                        // prompt passed on.
                        if (prompt.EndsWith("\t") == true)
                        {
                            App.MainForm.HHFCBCase3.Display(this, prompt);
                        }
                        else
                        {
                            App.MainForm.HHFCBCase2.Display(this, prompt);
                        }
                        return;
                    }

                    procedure_call = "Appending constant value text.";
                    this.final_string += final_string[i];
                    // Keeps Parameters equal to the unparsed remainder as each literal character
                    // is consumed.
                    CurrentFeature.Parameters = final_string.Substring(i + 1);
                }
            }
            catch (Exception ex)
            {
                // procedure_call names the step that failed in the log; after the message the
                // method still falls through to Close(true), finishing with whatever was built.
                App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "FeatureCodeBuilder", "ParseParameters", procedure_call);
                MessageBox.Show("FCB Syntax Error.  Check the exception log for details.");
            }

            Close(true);
        }

        /// <summary>
        /// Uses the same dash-removing, case-insensitive match as Load. The first node matching by
        /// feature or alias and by type decides the result: true only if its builder_template is
        /// not blank.
        /// </summary>
        internal bool FeatureCodeExists(string feature, string fc_type)
        {
            feature = feature.Replace("-", "");
            feature = feature.Trim();

            XmlNode node_feature_codes = App.Settings_XML.SelectSingleNode("EFBMetaData/FeatureCodes");

            foreach (XmlNode node in node_feature_codes)
            {
                if (node.Attributes["feature"].Value.ToLower() == feature.ToLower() || 
                    node.Attributes["alias"].Value.ToLower() == feature.ToLower())
                {
                    if (fc_type.ToLower() == node.Attributes["fc_type"].Value.ToLower())
                    {
                        if (node.Attributes["builder_template"].Value.Trim() != "")
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Being a struct, CurrentFeature holds its own copy, so consuming Parameters while parsing
        /// leaves the entries in feature_codes unchanged.
        /// </summary>
        internal struct FeatureCode
        {
            internal string Name;
            internal string Alias;
            internal string Prompt;
            internal bool PromptRequired;
            internal string Parameters;
        }

        /// <summary>
        /// txtFeature is the text box that Close writes the finished description into.
        /// </summary>
        internal struct MobileControl
        {
            internal string Name;
            internal string GeometryType;
            internal string Feature;
            internal TextBox txtFeature;
            internal bool Dash;
        }
    }

    #endregion
}
