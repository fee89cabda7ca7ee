/*
 * A handheld page for entering one survey reading (horizontal angle, zenith angle, distance,
 * target height, eccentricity, position set and telescope face) to a point from the active setup,
 * and for saving, modifying, deleting, rolling through and reusing such readings. The constructor
 * and InitializeControl prepare the fields. The base control's focus, key and text events reach
 * the overrides here, and keys typed in the message bar start the page actions. The page's state
 * lives in the Loaded*ID strings and PageModifyEnabled: a non-empty LoadedReadingID means the page
 * shows a stored reading, which blocks polling and plain saves until the page is cleared, reused
 * or incremented. In HVD mode, DisplayUserError compares a new shot with earlier shots to the same
 * point from this setup (RepetitionCheck), or with shots from the point back to this setup
 * (TraverseCheck), and writes the differences to MessageBarErrorMessage.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

#endregion

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
	internal partial class HVDObservation: _Common.Survey.MainForm.MobileControls._MobileControl
	{
		#region Page Form Controls

		/// <summary>
		/// The controls are built in InitializeComponent. Each label's one-letter text matches the
		/// first item of its control's Tag, and several of those letters are also message-bar keys
		/// handled in MessageBar_KeyPress.
		/// </summary>
		protected System.Windows.Forms.ComboBox cboMode;
		private System.Windows.Forms.Label label1;
		protected System.Windows.Forms.ComboBox cboGeometry;
		private System.Windows.Forms.Label label3;
		protected System.Windows.Forms.ComboBox cboAttribute;
		private System.Windows.Forms.Label label4;
		protected System.Windows.Forms.TextBox txtPointName;
		private System.Windows.Forms.Label label5;
		protected System.Windows.Forms.ComboBox cboZone;
		private System.Windows.Forms.Label label6;
		protected System.Windows.Forms.Button btnComments;
		private System.Windows.Forms.Label label7;
		protected System.Windows.Forms.TextBox txtFeature;
		private System.Windows.Forms.Label label8;
		protected System.Windows.Forms.TextBox txtReference;
		private System.Windows.Forms.Label label9;
		protected System.Windows.Forms.TextBox txtHorizontal;
		private System.Windows.Forms.Label label10;
		protected System.Windows.Forms.TextBox txtZenith;
		private System.Windows.Forms.Label label11;
		protected System.Windows.Forms.TextBox txtDistance;
		private System.Windows.Forms.Label label12;
		protected System.Windows.Forms.TextBox txtTarget;
		private System.Windows.Forms.Label label13;
		protected System.Windows.Forms.TextBox txtEccentricity;
		private System.Windows.Forms.Label label14;
		protected System.Windows.Forms.NumericUpDown updnPosition;
		private System.Windows.Forms.Label label15;
		protected System.Windows.Forms.ComboBox cboTelescopeFace;
		private System.Windows.Forms.Label lblSetup;

		protected System.Windows.Forms.Button btnFeatureCodeBuilder;

		#endregion

		#region Application Specific Declarations

		/// <summary>
		/// IDs of the setup, observation and reading the page shows, kept as strings. PageLoad and
		/// PageSave fill them, and the page actions treat both "" and "-1" as no record.
		/// </summary>
		internal string LoadedSetupID = "";
		internal string LoadedObservationID = "";
		internal string LoadedReadingID = "";
		/// <summary>
		/// Comment text for the point. It is saved to the point list's Comment column and passed to
		/// the comment editor on key C.
		/// </summary>
		internal string ObservationComment = "";
		/// <summary>
		/// True only while PageModify is inside its PageSave call. It makes PageSave use the
		/// Loaded* IDs and lets IsPageSaveAllowed accept a page that already holds a reading.
		/// </summary>
		private bool SaveInitiatedByPageModify = false;
		/// <summary>
		/// True when the page shows a stored reading (after PageLoad, RollPage or a save). While it
		/// is set, focus refuses the H, V and D boxes and their LostFocus validation is skipped,
		/// and PageModify needs it set before it runs.
		/// </summary>
		private bool PageModifyEnabled = false;
		/// <summary>
		/// Chosen per save in PageSave: a new page writes both, and a modify writes only what
		/// ModifyRecord found changed.
		/// </summary>
		private bool SaveObservation = true;
		private bool SaveReading = true;
		/// <summary>
		/// Point name last accepted by GetPointAttributeValues. Retyping that same name takes the
		/// short path, which skips the point lookup.
		/// </summary>
		private string CurrentPointName = "";
		/// <summary>
		/// Name put in place by RollPage and cleared by Activate. PageIncrement replaces the name
		/// on a page that is not being modified only while it still equals this value.
		/// </summary>
		private string RolledPointName = "";
		/// <summary>
		/// Last valid target height typed on this page. It refills txtTarget whenever
		/// GetPointAttributeValues blanks the reading fields.
		/// </summary>
		private string TargetHeightSessionDefault = "";
		/// <summary>
		/// Point name before the latest edit. GetPointAttributeValues uses it in
		/// App.DoesPrefixMatch to decide whether to keep the typed feature code.
		/// </summary>
		private string LastPointName = "";
		/// <summary>
		/// Feature prefix captured when txtFeature gets focus or key F is pressed.
		/// Control_LostFocus compares it with the new prefix and then clears it.
		/// </summary>
		private string CurrentFC = "";
		/// <summary>
		/// Telescope face held when the face box gets focus while changes are refused.
		/// Control_LostFocus writes it back.
		/// </summary>
		private string CurrentTelescopeFaceValue = "";
		/// <summary>
		/// Set when the '-' key opens the feature code builder. The next txtFeature LostFocus
		/// clears it and skips the attribute prompt once.
		/// </summary>
		private bool InFCB = false;
		/// <summary>
		/// Alias prefix used by RequirePrompts and UpdateFeatureDefaultValues in place of the part
		/// of txtFeature before its first dash. It is cleared once defaults are applied or no
		/// prompt is needed.
		/// </summary>
		private string AliasFC_Temp = "";
		/// <summary>
		/// Set from the argument of CheckFCUpdatePrompt and cleared at the end of
		/// UpdateFeatureDefaultValues.
		/// </summary>
		private bool FromFCB = false;
		/// <summary>
		/// True only while the mode is H or HD. The face box can be changed by hand only then.
		/// </summary>
		private bool AllowTelescopeFaceChange = false;
		protected _Application App = null;

		#endregion

		/// <summary>
		/// App is assigned before InitializeComponent, so every later handler can reach the
		/// settings, data and main form through it.
		/// </summary>
		internal HVDObservation(_Application app) : base(app)
		{
			App = app;

			InitializeComponent();

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;

			#region Load Event Handlers

			// Length limits for the typed fields; the message-bar key filters below restrict which
			// characters are allowed.
			txtPointName.MaxLength = 8;
			txtFeature.MaxLength = 18;
			txtReference.MaxLength = 16;
			txtHorizontal.MaxLength = 9;
			txtZenith.MaxLength = 9;
			txtDistance.MaxLength = 11;
			txtTarget.MaxLength = 7;
			txtEccentricity.MaxLength = 7;
			// Maximum is set before Value and Minimum after it, so Value stays inside
			// NumericUpDown's range at each step and no ArgumentOutOfRangeException is raised.
			updnPosition.Maximum = 9;
			updnPosition.Value = 1;
			updnPosition.Minimum = 1;
			AllowTelescopeFaceChange = false;

			// The mode handler is attached here, and the base class attaches the shared focus, key
			// and text handlers in SetStandardControlEvents.
			this.cboMode.SelectedIndexChanged += new System.EventHandler(this.cboMode_SelectedIndexChanged);
			SetStandardControlEvents();

			#endregion
		}

		/// <summary>
		/// Fills the five combo boxes from comma-separated lists in the settings XML and selects
		/// the first entry of each. Position set starts at 1 and can only change through code, such
		/// as PagePositionSet, PageLoad or the Position_Set refills.
		/// </summary>
		internal override void InitializeControl()
		{
			updnPosition.ReadOnly = true;

			string[] data_list = { "" };
			// A node text such as "H,HVD" gives two items, in order. String.Split always returns
			// at least one element, so an empty node gives one blank item.
			data_list = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/HVDObservations/Mode").InnerText.Split(',');
			foreach (string item in data_list)
			{
				cboMode.Items.Add(item);
			}
			data_list = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/HVDObservations/Geometry").InnerText.Split(',');
			foreach (string item in data_list)
			{
				cboGeometry.Items.Add(item);
			}
			data_list = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/HVDObservations/Attribute").InnerText.Split(',');
			foreach (string item in data_list)
			{
				cboAttribute.Items.Add(item);
			}
			data_list = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/HVDObservations/Zone").InnerText.Split(',');
			foreach (string item in data_list)
			{
				cboZone.Items.Add(item);
			}
			data_list = App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/HVDObservations/TelescopeFace").InnerText.Split(',');
			foreach (string item in data_list)
			{
				cboTelescopeFace.Items.Add(item);
			}
			// Selecting index 0 on cboMode raises cboMode_SelectedIndexChanged, which sets the
			// telescope-face rule and shows "Mode Changed!".
			if (cboMode.Items.Count > 0)
			{
				cboMode.SelectedIndex = 0;
			}
			if (cboGeometry.Items.Count > 0)
			{
				cboGeometry.SelectedIndex = 0;
			}
			if (cboAttribute.Items.Count > 0)
			{
				cboAttribute.SelectedIndex = 0;
			}
			if (cboZone.Items.Count > 0)
			{
				cboZone.SelectedIndex = 0;
			}
			if (cboTelescopeFace.Items.Count > 0)
			{
				cboTelescopeFace.SelectedIndex = 0;
			}
			updnPosition.Value = 1;
		}

		internal override void ClearComment()
		{
			base.ClearComment();
			this.ObservationComment = "";
			// A cleared page holds no reading: keys 9 and 0 take a new one, not "Already Recorded",
			// and its angles can be typed again.
			this.LoadedReadingID = "";
			this.PageModifyEnabled = false;
		}

		internal override void Activate(bool set_focus)
		{
			// The base activation runs first. The setup label, the default mode HVD and the
			// cleared RolledPointName are then set on top of it.
			base.Activate(set_focus);

			lblSetup.Text = App.ActiveSetupNameDisplay;
			if (updnPosition.Value.ToString() == "")
			{
				updnPosition.Value = 1;
			}
			if (cboMode.Text == "")
			{
				cboMode.Text = "HVD";
			}
			// Clearing this stops PageIncrement from treating a name typed after re-activation as
			// one that came from RollPage.
			RolledPointName = "";
		}

		/// <summary>
		/// Refuses focus to a reading field when the mode lacks its letter or the page shows a
		/// stored reading. In that case the message bar gets an error and the focus, and
		/// base.Control_GotFocus is skipped. For example, in mode "HD" the V box is cleared and
		/// refused.
		/// </summary>
		protected override void Control_GotFocus(object sender, System.EventArgs e)
		{
			#region Extended EFB.Global

			// Remembers the name before editing starts, so GetPointAttributeValues can tell
			// whether the prefix changed.
			if (txtPointName.Focused) { LastPointName = txtPointName.Text; }
			// Captured only while CurrentFC is empty. Control_LostFocus clears it, so this records
			// the prefix from the first focus after each edit.
			if (txtFeature.Focused && this.CurrentFC == "") {
				string point_prefix = "";
				string comment = "";
				App.FormatMethods.ParseFeatureDescription(txtFeature.Text, out point_prefix, out comment);
				CurrentFC = point_prefix;
			}

			if (txtHorizontal.Focused)
			{
				if ((this.cboMode.Text.IndexOf("H") < 0) || this.PageModifyEnabled)
				{
					// On a stored reading the text stays visible and only editing is refused. On a
					// mode without H the stale text is removed.
					if (!this.PageModifyEnabled)
					{
						txtHorizontal.Text = "";
					}
					MessageBarErrorMessage = "Can't Modify H:";
					SetMessageBarFocus();
					return;
				}
			}
			else if (txtZenith.Focused)
			{
				if ((this.cboMode.Text.IndexOf("V") < 0) || this.PageModifyEnabled)
				{
					if (!this.PageModifyEnabled)
					{
						txtZenith.Text = "";
					}
					MessageBarErrorMessage = "Can't Modify V:";
					SetMessageBarFocus();
					return;
				}
			}
			else if (txtDistance.Focused)
			{
				if ((this.cboMode.Text.IndexOf("D") < 0)  || this.PageModifyEnabled)
				{
					if (!this.PageModifyEnabled)
					{
						txtDistance.Text = "";
					}
					MessageBarErrorMessage = "Can't Modify D:";
					SetMessageBarFocus();
					return;
				}
			}
			else if (txtEccentricity.Focused)
			{
				// Eccentricity can be entered only when the mode holds both H and D, so "HVD" and
				// "HD" allow it and "HV" or "VD" clear it.
				if ((this.cboMode.Text.IndexOf("H") < 0) || (this.cboMode.Text.IndexOf("D") < 0))
				{
					txtEccentricity.Text = "";
					MessageBarErrorMessage = "Wrong mode!";
					SetMessageBarFocus();
					return;
				}
			}
			else if (cboTelescopeFace.Focused)
			{
				// When face changes are refused, the current text is saved so Control_LostFocus
				// can put it back if the drop-down changed it anyway.
				if (!AllowTelescopeFaceChange)
				{
					CurrentTelescopeFaceValue = cboTelescopeFace.Text;
					MessageBarErrorMessage = "Wrong mode!";
					SetMessageBarFocus();
					return;
				}
			}

			#endregion
			base.Control_GotFocus(sender, e);
		}

		/// <summary>
		/// Validates and normalizes a field when focus leaves it, chosen by the control's Name.
		/// Accepted H, V, D and target values run DisplayUserError so the repetition or traverse
		/// check sees the new text. Rejected values blank the field.
		/// </summary>
		protected override void Control_LostFocus(object sender, System.EventArgs e)
		{
			Control ctrl = sender as Control;
			if (ctrl == null)
			{
				return;
			}
			switch(ctrl.Name)
			{
				case "cboMode":
					// Same rule as cboMode_SelectedIndexChanged, applied again when focus leaves
					// the mode box.
					if (cboMode.Text == "H" || cboMode.Text == "HD")
					{
						AllowTelescopeFaceChange = true;
					}
					else
					{
						AllowTelescopeFaceChange = false;
					}
					return;
				case "txtPointName":
					GetPointAttributeValues();
					return;
				case "txtFeature":
					#region Extended EFB.Global
					// The prefix is parsed before validation, so the old prefix (CurrentFC) and
					// the typed prefix can both be compared with the prefix that validation
					// returns.
					string feature_code = this.txtFeature.Text;
					string point_prefix = "";
					string comment = "";
					App.FormatMethods.ParseFeatureDescription(feature_code, out point_prefix, out comment);

					bool fc_changed = false;
					// A change counts only when a prefix was captured at focus. Entering a code
					// into an empty field, with CurrentFC "", does not clear the comment.
					if (this.CurrentFC != point_prefix && this.CurrentFC != "") {
						fc_changed = true;
					}

					this.CurrentFC = "";
					this.AliasFC_Temp = point_prefix;
					if (ValidateFeatureCode("P", ref feature_code))
					{
						App.FormatMethods.ParseFeatureDescription(feature_code, out point_prefix, out comment);
						if (this.AliasFC_Temp == point_prefix) { this.AliasFC_Temp = ""; }
						this.txtFeature.Text = feature_code;
						if (fc_changed) { ObservationComment = ""; }
						// After a return from the feature code builder the flag is used up and no
						// prompt is shown. An empty code breaks out without a prompt.
						if (this.InFCB)
						{
							this.InFCB = false;
						}
						else
						{
							if (this.txtFeature.Text == "") { break; }
							this.CheckFCUpdatePrompt();
						}
					}
					else
					{
						if (InFCB) { this.InFCB = false; }
						AliasFC_Temp = "";
						this.txtFeature.Text = "";
					}
					#endregion
					break;
				case "txtHorizontal":
					#region Extended EFB.Global
					// On a stored reading the box holds the saved angle and focus to it was
					// refused, so validation is skipped.
					if (this.PageModifyEnabled) { return; }
					this.txtHorizontal.Text = this.txtHorizontal.Text.Trim();
					string horiz_angle = this.txtHorizontal.Text;
					if (horiz_angle == "") { break; }
					if (ValidateHorizontalAngle(ref horiz_angle))
					{
						this.txtHorizontal.Text = horiz_angle;
						DisplayUserError();
					}
					else
					{
						this.txtHorizontal.Text = "";
					}
					#endregion
					break;
				case "txtZenith":
					#region Extended EFB.Global
					if (this.PageModifyEnabled) { return; }
					this.txtZenith.Text = this.txtZenith.Text.Trim();
					string zenith_angle = this.txtZenith.Text;
					if (zenith_angle != "")
					{
						if (ValidateVerticalAngle(ref zenith_angle))
						{
							this.txtZenith.Text = zenith_angle;
							DisplayUserError();
						}
						else
						{
							this.txtZenith.Text = "";
						}
					}
					// The face is recomputed from the zenith text each time focus leaves V, even
					// when the text is empty or was just rejected.
					cboTelescopeFace.Text = App.FormatMethods.GetTelescopeFaceFromAngle(this.txtZenith.Text);
					#endregion
					break;
				case "txtDistance":
					#region Extended EFB.Global
					if (this.PageModifyEnabled) { return; }
					this.txtDistance.Text = this.txtDistance.Text.Trim();
					string distance = this.txtDistance.Text;
					if (distance == "") { break; }
					// The mode goes to ValidateDistance along with the text, so the same typed
					// distance can be checked differently for, say, "HD" and "HVD".
					if (ValidateDistance(ref distance, this.cboMode.Text))
					{
						this.txtDistance.Text = distance;
						DisplayUserError();
					}
					else
					{
						this.txtDistance.Text = "";
					}
					#endregion
					break;
				case "txtTarget":
					#region Extended EFB.Global
					this.txtTarget.Text = this.txtTarget.Text.Trim();
					string target = this.txtTarget.Text;
					if (target != "")
					{
						if (ValidateTargetHeight(ref target))
						{
							this.txtTarget.Text = target;
							this.TargetHeightSessionDefault = target;
							DisplayUserError();
						}
						else
						{
							this.txtTarget.Text = "";
						}
					}
					else
					{
						this.TargetHeightSessionDefault = "";
					}
					#endregion
					break;
				case "txtEccentricity":
					#region Extended EFB.Global
					this.txtEccentricity.Text = this.txtEccentricity.Text.Trim();
					string eccentricity = this.txtEccentricity.Text;
					if (eccentricity != "")
					{
						if (ValidateEccentricity(ref eccentricity))
						{
							this.txtEccentricity.Text = eccentricity;
						}
						else
						{
							this.txtEccentricity.Text = "";
						}
					}
					#endregion
					break;
				case "cboTelescopeFace":
					#region Extended EFB.Global
					// Puts back the face held at GotFocus, undoing a change made while the mode is
					// not H or HD.
					if (!AllowTelescopeFaceChange)
					{
						cboTelescopeFace.Text = CurrentTelescopeFaceValue;
					}
					#endregion
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Looks up the typed point name and loads its attributes, or resets the page for a new
		/// shot at a point it already accepted. Both success paths clear LoadedReadingID and
		/// PageModifyEnabled and run the checks with called_by_pointname true, so the message bar
		/// can show "Multiple Turns" or "Traverse Point".
		/// </summary>
		private void GetPointAttributeValues()
		{
			#region Extended EFB.Global

			string err_msg = "";
			string pt_name = txtPointName.Text.Trim();
			// Same name as the last accepted one: no lookup. On a stored reading the reading
			// fields are blanked and target and position are refilled from the session values,
			// ready for a new shot.
			if (pt_name == CurrentPointName)
			{
				if (PageModifyEnabled)
				{
					txtHorizontal.Text = "";
					txtZenith.Text = "";
					txtDistance.Text = "";
					txtTarget.Text = TargetHeightSessionDefault;
					txtEccentricity.Text = "";
					updnPosition.Value = App.Position_Set;
					cboTelescopeFace.Text = "";
				}
				LoadedReadingID = "";
				PageModifyEnabled = false;
				DisplayUserError(true);
				if (MessageBarErrorMessage == "")
				{
					SetMessageBarText("Existing Name");
				}
				else
				{
					SetMessageBarText(MessageBarErrorMessage);
				}
			}
			else
			{
				// The comparison ignores case, so "ab1" is rejected when the setup label shows
				// "AB1". The message is only placed in MessageBarErrorMessage here.
				if (pt_name.ToUpper() == lblSetup.Text.ToUpper())
				{
					txtPointName.Text = "";
					MessageBarErrorMessage = "Same as Setup!!!";
					return;
				}
				// Cleared before the lookup, so a rejected or empty name leaves no accepted name
				// and the next attempt does a full lookup.
				CurrentPointName = "";
				if (pt_name != "")
				{
					_Application.PointAttributes pt_att = new _Application.PointAttributes();
					string checked_pt_name = "";
					// An empty return means the name is valid. pt_att then holds the point's
					// stored or default attributes, and checked_pt_name becomes the message-bar
					// text.
					err_msg = App.GetValidPointNameAndAttributes(pt_name, out pt_att, out checked_pt_name);
					if (err_msg == "")
					{
						txtPointName.Text = pt_att.point_name;
						// A typed feature code is kept when its point prefix still matches the
						// previous name. It is replaced when the field is empty or the prefix
						// changed.
						if (this.txtFeature.Text == "" || !App.DoesPrefixMatch(this.LastPointName, pt_att.point_name))
						{
							this.txtFeature.Text = pt_att.feature_code;
						}
						txtReference.Text = pt_att.ref_name;
						cboGeometry.Text = pt_att.point_geometry;
						cboAttribute.Text = pt_att.dtm_attrib;
						cboZone.Text = pt_att.zone.ToString();
						ObservationComment = pt_att.comment;
						CurrentPointName = txtPointName.Text;
						MessageBarErrorMessage = checked_pt_name;
						// A new name typed over a stored reading starts a new shot: the reading
						// fields are blanked and refilled with the session target height and
						// App.Position_Set.
						if (PageModifyEnabled)
						{
							txtHorizontal.Text = "";
							txtZenith.Text = "";
							txtDistance.Text = "";
							txtTarget.Text = TargetHeightSessionDefault;
							txtEccentricity.Text = "";
							updnPosition.Value = App.Position_Set;
							cboTelescopeFace.Text = "";
						}
						LoadedReadingID = "";
						this.LastPointName = this.txtPointName.Text;
						DisplayUserError(true);
						SetMessageBarText(MessageBarErrorMessage);
						PageModifyEnabled = false;
					}
					else
					{
						txtPointName.Text = "";
						MessageBarErrorMessage = err_msg;
					}
				}
			}

			#endregion
		}

		/// <summary>
		/// Returns true when any attribute that the feature code defines differs from the page.
		/// CheckFCUpdatePrompt then shows the attribute prompt in CEFB mode.
		/// </summary>
		private bool RequirePrompts()
		{
			#region Extended EFB.Global

			string point_type = "P";
			bool require_prompt = false;
			string prefix = "";
			if (AliasFC_Temp != "") { prefix = AliasFC_Temp; }
			else
			{
				prefix = txtFeature.Text;
				int dash_pos = prefix.IndexOf("-");
				// Only the text before the first dash is the prefix, so "TREE-OAK" gives "TREE". A
				// dash at index 0 leaves the whole text.
				if (dash_pos > 0) { prefix = prefix.Substring(0, dash_pos); }
			}
			// App.FC_AliasValue is saved before the point_prefix lookup and written back after it,
			// so the later lookups and CheckFCUpdatePrompt see the value it had before.
			string temp_alias = App.FC_AliasValue;
			string ppre = App.GetAttributeFromFeature("point_prefix", prefix, point_type);
			App.FC_AliasValue = temp_alias;
			string geom = App.GetAttributeFromFeature("geometry", prefix, point_type);
			string dtm = App.GetAttributeFromFeature("dtm_attrib", prefix, point_type);
			string zone = App.GetAttributeFromFeature("zone", prefix, point_type);

			string pt_prefix = "";
			// The point-name prefix is the text before the first digit, so "TR12" gives "TR". A
			// name with no digit gives "", which then differs from any non-empty feature prefix.
			for (int x = 0; x < txtPointName.Text.Length; x++)
			{
				if (Char.IsDigit(txtPointName.Text, x))
				{
					pt_prefix = txtPointName.Text.Substring(0, x);
					break;
				}
			}

			// Comparisons ignore case, and an attribute the feature leaves empty never asks for a
			// prompt.
			if (ppre.Length > 0 && ppre.ToUpper() != pt_prefix.ToUpper())      { require_prompt = true; }
			if (geom.Length > 0 && geom.ToUpper() != this.cboGeometry.Text.ToUpper()) { require_prompt = true; }
			if (dtm.Length  > 0 && dtm.ToUpper()  != this.cboAttribute.Text.ToUpper()) { require_prompt = true; }
			if (zone.Length > 0 && zone.ToUpper() != this.cboZone.Text.ToUpper())    { require_prompt = true; }

			return require_prompt;
			#endregion
		}

		internal void CheckFCUpdatePrompt()
		{
			CheckFCUpdatePrompt(false);
		}
		/// <summary>
		/// Runs after a feature code is accepted. A blank page takes every default from the feature
		/// at once ("B"). In CEFB mode the attribute prompt opens only when RequirePrompts finds a
		/// difference. Otherwise "K" re-applies the page as it stands.
		/// </summary>
		internal void CheckFCUpdatePrompt(bool from_fcb)
		{
			FromFCB = from_fcb;

			// An alias chosen elsewhere in the program, such as the feature code builder,
			// overrides the prefix from the page.
			if (App.FC_AliasValue != "") { AliasFC_Temp = App.FC_AliasValue; }

			#region Page Load Check
			if (this.txtPointName.Text == "" && this.cboAttribute.Text == "" && this.cboGeometry.Text == "" && this.cboZone.Text == "")
			{
				UpdateFeatureDefaultValues("B");
				return;
			}
			#endregion

			else
			{
				if (App.CEFB_Mode)
				{
					if (RequirePrompts())
					{
						App.MainForm.ShowFeatureAttribPrompt("HVDObservation");
					}
					else
					{
						AliasFC_Temp = "";
					}
				}
				else
				{
					UpdateFeatureDefaultValues("K");
				}
			}
		}

		/// <summary>
		/// Applies feature-code defaults according to update_type, compared without regard to case:
		/// "B" for both point prefix and attributes, "P" for the point prefix only, "A" for
		/// attributes only, "K" for neither. It then runs the name through GetPointAttributeValues
		/// and writes the chosen values back over what that lookup loaded.
		/// </summary>
		internal void UpdateFeatureDefaultValues(string update_type)
		{
			#region Extended EFB.Global

			string point_type = "P";
			string prefix = "";
			if (AliasFC_Temp != "") { prefix = AliasFC_Temp; }
			else
			{
				prefix = txtFeature.Text;
				int dash_pos = prefix.IndexOf("-");
				if (dash_pos > 0) { prefix = prefix.Substring(0, dash_pos); }
			}
			bool update_readings = false;

			// get reading id
			string temp_reading_id = LoadedReadingID;

			// init local vars
			string temp_pt_name = txtPointName.Text;
			string temp_pt_geom = cboGeometry.Text;
			string temp_pt_dtm = cboAttribute.Text;
			string temp_pt_zone = cboZone.Text;
			string temp_fc = txtFeature.Text;
			string temp_comment = ObservationComment;

			if (update_type.ToUpper() == "B" || update_type.ToUpper() == "P")
			{
				// For "B" and "P" the point name becomes the feature's point prefix, for example
				// "TR", and GetPointAttributeValues then validates that text as a name.
				temp_pt_name = App.GetAttributeFromFeature("point_prefix", prefix, point_type);
				if (PageModifyEnabled) { temp_comment = ""; }
			}
			if (update_type.ToUpper()  == "B" || update_type.ToUpper() == "A")
			{
				temp_pt_geom = App.GetAttributeFromFeature("geometry", prefix, point_type);
				temp_pt_dtm = App.GetAttributeFromFeature("dtm_attrib", prefix, point_type);
				temp_pt_zone = App.GetAttributeFromFeature("zone", prefix, point_type);
			}
			// For "K" and "A" on a stored reading, PageModifyEnabled is switched off so
			// GetPointAttributeValues keeps the reading fields. It is switched back on, with the
			// reading ID restored, afterwards.
			if ((update_type.ToUpper() == "K" || update_type.ToUpper() == "A") && PageModifyEnabled)
			{
				update_readings = true;
				PageModifyEnabled = false;
			}

			// store current point name in case same fc & geom set chosen when 2 sets of geoms to choose from
			LastPointName = txtPointName.Text;

			// set local vars
			txtPointName.Text = temp_pt_name;
			// This lookup clears LoadedReadingID and may load other attributes, which is why the
			// captured values are written back after it.
			GetPointAttributeValues();
			cboGeometry.Text = temp_pt_geom;
			cboAttribute.Text = temp_pt_dtm;
			cboZone.Text = temp_pt_zone;
			txtFeature.Text = temp_fc;
			ObservationComment = temp_comment;

			// restore reading id
			if (update_readings)
			{
				PageModifyEnabled = true;
				LoadedReadingID = temp_reading_id;
			}

			// The alias is cleared in the page and in App, so the next feature code starts without
			// one.
			FromFCB = false;
			App.FC_AliasValue = "";
			AliasFC_Temp = "";

			#endregion
		}

		/// <summary>
		/// Handles message-bar keys and returns true when the key has been dealt with here. Enter
		/// goes to the switchboard, the digits 0 to 9 start the page actions, and most letters open
		/// helpers or dialogs. "I" and "F" return false after their own work, leaving the key
		/// unhandled.
		/// </summary>
		protected override bool MessageBar_KeyPress(string keychar)
		{
			if (keychar == '\r'.ToString())
			{
				App.MainForm.ShowMobileControl("Switchboard", true);
				App.MainForm.LoadDesktopInterfaceItem("Switchboard");
				return true;
			}
			else
			{
				switch (keychar)
				{
					case "F1":
					case "J":
						App.OBSChainBounceBack = "HVD";
						// The chain ID comes from the point name's prefix, and OBSChainBounceBack
						// records "HVD" as the page to return to.
						App.MainForm.LoadInterfaceItem("Chain:ChainID=" + App.GetChainIdFromPrefix(txtPointName.Text).Trim());
						App.MainForm.ActivateCurrentMobileControl(true);
						return true;
					case "Q":
						App.MainForm.ShowFeatureCodeBuilder("HVDObservation", "P", txtFeature);
						return true;
					case "1": PageBack(); return true;
					case "2": PageForward(); return true;
					case "3": PageDelete(); return true;
					case "4": RollPage(-1); return true;
					case "5": RollPage(1); return true;
					case "6": PageModify(); return true;
					case "7": PageReUse(); return true;
					case "8": PageIncrement(); return true;
					case "9": PagePoll(); return true;
					case "0": PageSave(); return true;
					case "C": App.MainForm.ShowComment("HVDObservation", ObservationComment); return true;
					case "P": PagePositionSet(); return true;

					#region Extended EFB
					case "I":
						// In H or HD mode the switch breaks and false is returned. In every other
						// mode the key is swallowed.
						if (cboMode.Text == "H" || cboMode.Text == "HD")
						{
							break;
						}
						return true;
					case "F":
						string fc = "";
						string comment = "";
						// Key F records the current feature prefix, as focusing txtFeature does,
						// so the later LostFocus can tell whether the prefix changed.
						App.FormatMethods.ParseFeatureDescription(this.txtFeature.Text, out fc, out comment);
						this.CurrentFC = fc;
						break;
					case "-":
						// Opens the builder only in CEFB mode and only for a code the builder
						// knows for point type "p". The key is reported as handled either way.
						if (this.App.CEFB_Mode && this.App.MainForm.HHFCB.FeatureCodeExists(this.txtFeature.Text, "p"))
						{
							InFCB = true;
							App.MainForm.ShowFeatureCodeBuilder("HVDObservation", "P", this.txtFeature, true);
						}
						return true;
					#endregion

					default: return false;
				}
				return false;
			}
		}

		/// <summary>
		/// Filters typed characters per field. Enter passes through unfiltered.
		/// </summary>
		protected override void Control_KeyPress(KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') { return; }

			if (this.txtPointName.Focused)
			{
				// Point names accept only digits and uppercase letters.
				TextBox_KeyPress_Filtered(this.txtPointName, e, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");
			}
			else if (this.txtFeature.Focused)
			{
				TextBox_KeyPress_FeatureCode(this.txtFeature, e);

				// In CEFB mode a dash typed after a known feature code opens the builder. Handled
				// is set so the dash itself is not typed.
				if (e.KeyChar == '-' && this.App.CEFB_Mode && this.App.MainForm.HHFCB.FeatureCodeExists(this.txtFeature.Text, "p"))
				{
					InFCB = true;
					App.MainForm.ShowFeatureCodeBuilder("HVDObservation", "P", this.txtFeature, true);
					e.Handled = true;
				}
			}
			else if (this.txtReference.Focused)
			{
				TextBox_KeyPress_Filtered(this.txtReference, e, "");
			}
			else if (this.txtHorizontal.Focused)
			{
				TextBox_KeyPress_Filtered(this.txtHorizontal, e, "0123456789 ");
			}
			else if (this.txtZenith.Focused)
			{
				TextBox_KeyPress_Filtered(this.txtZenith, e, "0123456789 ");
			}
			else if (this.txtDistance.Focused)
			{
				TextBox_KeyPress_Filtered(this.txtDistance, e, FILTER_DISTANCE);
			}
			else if (this.txtTarget.Focused)
			{
				TextBox_KeyPress_Filtered(this.txtTarget, e, FILTER_TARGET);
			}
			else if (this.txtEccentricity.Focused)
			{
				TextBox_KeyPress_Filtered(this.txtEccentricity, e, FILTER_ECCENTRICITY);
			}
		}

		/// <summary>
		/// Applies the same character sets as Control_KeyPress after the text of the focused box
		/// changes, so the filter also covers changes that did not come through key presses.
		/// </summary>
		protected override void TextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (this.txtPointName.Focused)
			{
				TextBox_TextChanged_Filtered(txtPointName, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");
			}
			else if (this.txtFeature.Focused)
			{
				TextBox_TextChanged_FeatureCode(this.txtFeature);
			}
			else if (this.txtReference.Focused)
			{
				TextBox_TextChanged_ReferenceName(this.txtReference);
			}
			else if (this.txtHorizontal.Focused)
			{
				TextBox_TextChanged_Filtered(txtHorizontal, "0123456789 ");
			}
			else if (this.txtZenith.Focused)
			{
				TextBox_TextChanged_Filtered(txtZenith, "0123456789 ");
			}
			else if (this.txtDistance.Focused)
			{
				TextBox_TextChanged_Filtered(txtDistance, FILTER_DISTANCE);
			}
			else if (this.txtTarget.Focused)
			{
				TextBox_TextChanged_Filtered(this.txtTarget, FILTER_TARGET);
			}
			else if (this.txtEccentricity.Focused)
			{
				TextBox_TextChanged_Filtered(this.txtEccentricity, FILTER_ECCENTRICITY);
			}
		}

		/// <summary>
		/// Loads a stored reading by ID, following reading to observation, observation to point and
		/// observation to setup. Each step runs only if the one before found a row. On any miss all
		/// readers are closed and the page is cleared. On success the page shows the reading with
		/// PageModifyEnabled set.
		/// </summary>
		internal void PageLoad(string reading_id_string)
		{
			try
			{
				LoadedSetupID = "";
				LoadedObservationID = "";
				LoadedReadingID = "";
				bool data_found = false;

				// reading_id_string comes from a page string such as
				// "Observation:ObservationID=12,ReadingID=40".
				SqlCeDataReader dr_reading = App.Data.ObservationReadings.CreatePrimaryDataReader(reading_id_string);
				if (dr_reading != null) { data_found = dr_reading.Read(); }

				int temp_obs_id = -1;
				SqlCeDataReader dr_observation = null;
				if (data_found)
				{
					data_found = false;
					temp_obs_id = App.Data.ObservationReadings.GetInt32(dr_reading, "Observation_ID");
					dr_observation = App.Data.Observations.CreatePrimaryDataReader(temp_obs_id);
					if (dr_observation != null) { data_found = dr_observation.Read(); }
				}
				int temp_pt_id = -1;
				SqlCeDataReader dr_pt = null;
				if (data_found)
				{
					data_found = false;
					temp_pt_id = App.Data.Observations.GetInt32(dr_observation, "Point_ID");
					dr_pt = App.Data.PointList.CreatePrimaryDataReader(temp_pt_id);
					if (dr_pt != null) { data_found = dr_pt.Read(); }
				}
				int temp_setup_id = -1;
				SqlCeDataReader dr_setup = null;
				if (data_found)
				{
					data_found = false;
					temp_setup_id = App.Data.Observations.GetInt32(dr_observation, "Setup_ID");
					dr_setup = App.Data.Setups.CreatePrimaryDataReader(temp_setup_id);
					if (dr_setup != null) { data_found = dr_setup.Read(); }
				}

				if (!data_found)
				{
					App.Data.CloseAndDispose(dr_reading);
					App.Data.CloseAndDispose(dr_observation);
					App.Data.CloseAndDispose(dr_pt);
					App.Data.CloseAndDispose(dr_setup);
					LastPointName = "";
					App.MainForm.ClearMobileControl(this);
					ObservationComment = "";
					return;
				}

				// The observation ID is the one stored on the reading, not the one in the page
				// string.
				LoadedSetupID = App.Data.Setups.GetString(dr_setup, "ID");
				LoadedObservationID = temp_obs_id.ToString();
				LoadedReadingID = reading_id_string;
				PageModifyEnabled = true;

				txtPointName.Text = App.Data.PointList.GetString(dr_pt, "PointName");
				LastPointName = this.txtPointName.Text;
				txtFeature.Text = App.Data.PointList.GetString(dr_pt, "FeatureCode");
				txtReference.Text = App.Data.PointList.GetString(dr_pt, "PointRefName");
				cboGeometry.Text = App.Data.PointList.GetString(dr_pt, "PointGeometry");
				cboAttribute.Text = App.Data.PointList.GetString(dr_pt, "DTMAttribute");
				cboZone.Text = App.Data.PointList.GetString(dr_pt, "Zone");
				ObservationComment = App.Data.PointList.GetString(dr_pt, "Comment");

				#region Extended EFB.Global

				string angle_degrees_string = "";
				string angle_minutes_string = "";
				string angle_seconds_string = "";
				string mode = App.Data.ObservationReadings.GetString(dr_reading, "Type");
				cboMode.Text = mode;

				txtHorizontal.Text = "";
				// Only the parts named in the stored Type are shown. For "VD" the H box stays
				// blank. Parts are joined as "degrees minutes seconds" before formatting.
				if (mode.IndexOf("H") > -1)
				{
					angle_degrees_string = App.Data.ObservationReadings.GetString(dr_reading, "HorizDeg");
					angle_minutes_string = App.Data.ObservationReadings.GetString(dr_reading, "HorizMin");
					angle_seconds_string = App.Data.ObservationReadings.GetString(dr_reading, "HorizSec");
					txtHorizontal.Text = App.FormatMethods.GetValidAngleDisplay(angle_degrees_string + " " + angle_minutes_string + " " + angle_seconds_string);
				}
				this.txtZenith.Text = "";
				if (mode.IndexOf("V") > -1)
				{
					angle_degrees_string = App.Data.ObservationReadings.GetString(dr_reading, "VertDeg");
					angle_minutes_string = App.Data.ObservationReadings.GetString(dr_reading, "VertMin");
					angle_seconds_string = App.Data.ObservationReadings.GetString(dr_reading, "VertSec");
					this.txtZenith.Text = App.FormatMethods.GetValidAngleDisplay(angle_degrees_string + " " + angle_minutes_string + " " + angle_seconds_string);
				}
				this.txtDistance.Text = "";
				if (mode.IndexOf("D") > -1)
				{
					string distance = App.Data.ObservationReadings.GetString(dr_reading, "Distance");
					string distance_type = App.Data.ObservationReadings.GetString(dr_reading, "DistanceType");
					this.txtDistance.Text = App.FormatMethods.DisplayDistanceAndType(distance + distance_type, 3, "S");
				}
				int temp_position = App.Data.ObservationReadings.GetInt32(dr_reading, "PositionNo");
				// A stored position of 0 or less is shown as 1, because the box's Minimum is 1 and
				// a lower Value would throw.
				if (temp_position <= 0) { temp_position = 1; }
				updnPosition.Value = temp_position;
				this.cboTelescopeFace.Text = App.Data.ObservationReadings.GetString(dr_reading, "TelescopeOrient");

				this.txtTarget.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.ObservationReadings.GetString(dr_reading, "TargetHeight"), 3);
				string target_orientation = App.Data.ObservationReadings.GetString(dr_reading, "EccentricOrientation");
				// The eccentric distance is formatted together with its stored orientation suffix.
				// ModifyRecord compares it the same way.
				txtEccentricity.Text = App.FormatMethods.DisplayDistanceAndType(App.Data.ObservationReadings.GetString(dr_reading, "EccentricDistance"), 3, target_orientation);


				#endregion

				App.Data.CloseAndDispose(dr_reading);
				App.Data.CloseAndDispose(dr_observation);
				App.Data.CloseAndDispose(dr_pt);
				App.Data.CloseAndDispose(dr_setup);

				// Loading a reading also sets the app-wide setup display name to the loaded
				// reading's setup.
				App.ActiveSetupNameDisplay = GetSetupText(LoadedSetupID);
				lblSetup.Text = App.ActiveSetupNameDisplay;
			}
			catch (Exception ex)
			{
				// Any failure while loading is shown in a message box, and the fields already set
				// stay as they are.
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Saves the page. A plain save writes the point, finds or creates the observation header
		/// for the active setup and point, inserts a reading and appends a page entry. A save
		/// started by PageModify uses the loaded IDs, asks for confirmation, and lets ModifyRecord
		/// decide what changed. log_note names the current step for the exception log.
		/// </summary>
		internal override void PageSave()
		{
			string log_note = "Save Initialize";
			string log_support_data = "";
			try
			{
				string setup_id = App.ActiveSetupID;
				string obs_id = "";
				string read_id = "";
				// A modify save works on the loaded setup, observation and reading. A plain save
				// has only App.ActiveSetupID.
				if (SaveInitiatedByPageModify)
				{
					setup_id = LoadedSetupID;
					obs_id = LoadedObservationID;
					read_id = LoadedReadingID;
				}
				log_support_data = "setup_id=" + setup_id;
				log_support_data = log_support_data + " observation_id=" + obs_id;
				log_support_data = log_support_data + " reading_id=" + read_id;

				log_note = "Page Save Allowed Check";
				if (IsPageSaveAllowed(setup_id) == false)
				{
					return;
				}

				string old_obs_id = LoadedObservationID;
				string old_read_id = LoadedReadingID;
				log_support_data = log_support_data + " old_observation_id=" + old_obs_id;
				log_support_data = log_support_data + " old_reading_id=" + old_read_id;

				// cancel for page modified saves
				bool is_modified_record = false;
				bool header_modified = false;
				bool reading_modified = false;
				if (SaveInitiatedByPageModify)
				{
					// Anything other than Yes, including Cancel, abandons the modify with nothing
					// written.
					if (System.Windows.Forms.MessageBox.Show("Do you want to modify this record?", "Modify?", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) != System.Windows.Forms.DialogResult.Yes) { return; }

					log_note = "Modified Records Check";
					// ModifyRecord rewrites the point row when header fields changed and flags the
					// old reading Modified. False means the point was not found.
					if (ModifyRecord(ref header_modified, ref reading_modified) == false)
					{
						return;
					}
					log_support_data = log_support_data + " header_change=" + header_modified.ToString();
					log_support_data = log_support_data + " reading_change=" + reading_modified.ToString();
					SaveInitiatedByPageModify = false;
					is_modified_record = true;

					// A header change saves both observation and reading. A reading-only change
					// saves just a new reading, and obs_id stays LoadedObservationID.
					SaveObservation = header_modified;
					if (header_modified) { SaveReading = header_modified; }
					else { SaveReading = reading_modified; }
				}
				else
				{
					SaveObservation = true;
					SaveReading = true;
				}

				// no fields were changed on a modified page.
				if (SaveObservation == false && SaveReading == false) { return; }

				#region Extended EFB.Global

				int degrees_int = 0;
				int minutes_int = 0;
				double seconds_dbl = 0;

				log_note = "Initialize Time Stamp";
				// The main form's PageLoading flag is raised from here until the reading path or
				// the catch block lowers it.
				App.MainForm.PageLoading = true;
				string check_point_timestamp = System.DateTime.Now.ToString();

				// save point information
				log_note = "Save Point Info 1";
				_Application.PointAttributes pt_att = new _Application.PointAttributes();
				pt_att.point_name = txtPointName.Text;
				pt_att.ref_name = txtReference.Text;
				pt_att.point_geometry = cboGeometry.Text;
				pt_att.dtm_attrib = cboAttribute.Text;

				int temp_pt_zone = 0;
				if (App.FormatMethods.IntTryParse(cboZone.Text, out temp_pt_zone)) { pt_att.zone = temp_pt_zone; }

				pt_att.feature_code = txtFeature.Text;
				pt_att.comment = ObservationComment;
				pt_att.role = "measured";
				log_note = "Save Point Info 2";
				App.AddPointName(txtPointName.Text);
				log_note = "Save Point Info 3";
				// The point list row is written on every save that gets this far. Its returned ID
				// becomes App.ActivePointListID and is used to find the observation header.
				int check_pt_id = App.AddPointListValue(pt_att, false, false);
				App.ActivePointListID = check_pt_id.ToString();
				log_support_data = log_support_data + " point_id=" + check_pt_id;
				log_support_data = log_support_data + " time_stamp=" + check_point_timestamp;

				int check_setup_id = 0;
				App.FormatMethods.IntTryParse(setup_id, out check_setup_id);

				#region Save Observation Header
				if (SaveObservation)
				{
					log_note = "Save Observation Header";
					// The header is looked up by setup and point through the
					// IDX_Setup_IDAndPoint_ID index, so a repeated shot to the same point from the
					// same setup reuses one header.
					SqlCeResultSet rs_observ = App.Data.Observations.CreateResultSet("IDX_Setup_IDAndPoint_ID", check_setup_id, check_pt_id);
					if (rs_observ != null)
					{
						if (rs_observ.Read())
						{
							log_note = "Update Observation Header";
							obs_id = App.Data.Observations.GetString(rs_observ, "ID");
							LoadedObservationID = obs_id;
							LoadedSetupID = setup_id;
							// A header that was flagged deleted comes back into use when a new
							// shot is saved to it.
							App.Data.Observations.SetBoolean(rs_observ, "Deleted", false);
							log_note = "Commit Observation Header Update";
							rs_observ.Update();
						}
						else
						{
							log_note = "Create New Observation Header";
							SqlCeUpdatableRecord rec2 = rs_observ.CreateRecord();
							App.Data.Observations.SetInteger(rec2, "Setup_ID", setup_id);
							App.Data.Observations.SetInteger(rec2, "Point_ID", check_pt_id);
							log_note = "Commit New Observation Header Record";
							rs_observ.Insert(rec2, DbInsertOptions.PositionOnInsertedRow);
							log_note = "Set New Observation Header Vars";
							obs_id = App.Data.Observations.GetString(rs_observ, "ID");
							LoadedObservationID = obs_id;
							LoadedSetupID = setup_id;
							log_note = "Add Point to Chain List.";
							// Only a newly created header adds the point to the chain list.
							App.AddPointToChainList(txtPointName.Text);
						}
						log_note = "Observation Header Clean up";
						App.Data.CloseAndDispose(rs_observ);
					}
				}
				#endregion
				#region Save Observation Reading

				if (SaveReading)
				{
					log_note = "Save Observation Reading 1";
					// Every save inserts a new reading row, including a modify. The old reading
					// remains, flagged Modified by ModifyRecord.
					SqlCeResultSet rs_read = App.Data.ObservationReadings.CreatePrimaryResultSet();
					SqlCeUpdatableRecord rec_read = rs_read.CreateRecord();

					log_note = "Save Observation Reading 2";
					App.Data.ObservationReadings.SetInteger(rec_read, "Observation_ID", obs_id);
					App.Data.ObservationReadings.SetString(rec_read, "Type", cboMode.Text);
					App.Data.ObservationReadings.SetDateTime(rec_read, "TimeStamp", check_point_timestamp);
					// The position goes in as the text of the decimal value, for example "3",
					// through SetInteger.
					App.Data.ObservationReadings.SetInteger(rec_read, "PositionNo", updnPosition.Value.ToString());
					App.Data.ObservationReadings.SetString(rec_read, "TelescopeOrient", cboTelescopeFace.Text);
					App.Data.ObservationReadings.SetDouble(rec_read, "TargetHeight", txtTarget.Text);

					#region E Save
					log_note = "Save Observation Reading E";
					if (txtEccentricity.Text.Length > 0)
					{
						double eccentricity = 0;
						string orientation = "";
						App.FormatMethods.SplitDisplayToDistanceAndSuffix(txtEccentricity.Text, out eccentricity, out orientation);
						App.Data.ObservationReadings.SetDouble(rec_read, "EccentricDistance", eccentricity);
						App.Data.ObservationReadings.SetString(rec_read, "EccentricOrientation", orientation);
					}
					#endregion

					#region H Save
					log_note = "Save Observation Reading H";
					// Angle and distance columns are written only for the letters in the mode, so
					// a "VD" reading has no horizontal columns set.
					if (cboMode.Text.IndexOf("H") > -1)
					{
						App.FormatMethods.DisplayAngleToComponents(txtHorizontal.Text, out degrees_int, out minutes_int, out seconds_dbl);
						App.Data.ObservationReadings.SetInteger(rec_read, "HorizDeg", degrees_int);
						App.Data.ObservationReadings.SetInteger(rec_read, "HorizMin", minutes_int);
						App.Data.ObservationReadings.SetDouble(rec_read, "HorizSec", seconds_dbl);
					}
					#endregion

					#region V Save
					log_note = "Save Observation Reading V";
					if (cboMode.Text.IndexOf("V") > -1)
					{
						App.FormatMethods.DisplayAngleToComponents(txtZenith.Text, out degrees_int, out minutes_int, out seconds_dbl);
						App.Data.ObservationReadings.SetInteger(rec_read, "VertDeg", degrees_int);
						App.Data.ObservationReadings.SetInteger(rec_read, "VertMin", minutes_int);
						App.Data.ObservationReadings.SetDouble(rec_read, "VertSec", seconds_dbl);
					}
					#endregion

					#region D Save
					log_note = "Save Observation Reading D";
					if (cboMode.Text.IndexOf("D") > -1)
					{
						double dist_value = 0;
						string dist_suffix = "";
						// Value & Suffix (H/S)
						App.FormatMethods.SplitDisplayToDistanceAndSuffix(txtDistance.Text, out dist_value, out dist_suffix);
						App.Data.ObservationReadings.SetDouble(rec_read, "Distance", dist_value);
						App.Data.ObservationReadings.SetString(rec_read, "DistanceType", dist_suffix);
					}
					#endregion

					log_note = "Save Observation Reading Commit";
					rs_read.Insert(rec_read, DbInsertOptions.PositionOnInsertedRow);
					read_id = App.Data.ObservationReadings.GetString(rs_read, "ID");
					LoadedReadingID = read_id;
					App.Data.CloseAndDispose(rs_read);

					log_support_data = log_support_data + " LoadedReadingID=" + LoadedReadingID;
					#region Save/Update OBSPages record string id

					string roll_page_id = "";
					// A modify replaces the current OBSPages entry with the new IDs and moves
					// remarks to the new rows. Readings and observation remarks move only when the
					// header changed, because only then can the observation ID differ.
					if (is_modified_record)
					{
						#region Update OBSPages record string id

						log_note = "Page Modify OBSPages Updates";
						roll_page_id = "Observation:ObservationID=" + LoadedObservationID;
						roll_page_id = roll_page_id + ",ReadingID=" + LoadedReadingID;
						App.OBSPages[App.OBSBookmark] = roll_page_id;

						log_note = "Page Modify Observations Readings ID Updates";
						if (header_modified)
						{
							App.Data.UpdateObservationReadings(old_obs_id, LoadedObservationID);
						}
						log_note = "Page Modify Observation Remark ID Updates";
						if (header_modified)
						{
							App.Data.UpdateObservationRemarks(old_obs_id, LoadedObservationID);
						}
						log_note = "Page Modify Reading Remark ID Updates";
						App.Data.UpdateReadingRemarks(old_read_id, LoadedReadingID);

						txtMessageBar.Focus();

						#endregion
					}
					else
					{
						#region Save OBSPages record string

						log_note = "Page Save OBSPages Updates";
						App.ActiveObservationID = obs_id;
						App.ActiveReadingID = read_id;

						roll_page_id = "Observation:ObservationID=" + App.ActiveObservationID;
						roll_page_id = roll_page_id + ",ReadingID=" + App.ActiveReadingID;
						// A plain save appends the page string, for example
						// "Observation:ObservationID=12,ReadingID=40", and moves the bookmark to
						// it, so rolling back starts from this shot.
						App.OBSPages.Add(roll_page_id);
						App.OBSBookmark = App.OBSPages.Count - 1;
						App.UpdateOBSRollPages(txtPointName.Text, cboGeometry.Text, cboAttribute.Text, cboZone.Text, txtReference.Text, txtFeature.Text, ObservationComment);
						App.ActiveRemarkRefParentTable = App.Data.Observations.TableID;
						App.ActiveRemarkRefParentID = App.ActiveObservationID;
						App.ActiveRemarkRefTable = App.Data.ObservationReadings.TableID;
						App.ActiveRemarkRefID = App.ActiveReadingID;
					}
					#endregion
					#endregion

					// The page now shows the saved reading, so polling and plain saving stay
					// blocked until the page is reset.
					PageModifyEnabled = true;
					log_note = "Reload Interface";
					App.MainForm.LoadDesktopInterface();
					App.MainForm.LoadDesktopInterfaceItem(roll_page_id);

					SetMessageBarText("Saved");
					txtMessageBar.Focus();
					// PageLoading is reset on the path that writes a reading and on an exception.
					// Earlier returns leave it as it was.
					App.MainForm.PageLoading = false;
				}
				#endregion

				#endregion
			}
			catch (System.Exception ex)
			{
				// PageLoading is lowered first, so a failure still lets the main form load pages.
				// The log then records every field as letter=value, followed by the stack trace.
				App.MainForm.PageLoading = false;
				try
				{
					log_support_data = log_support_data + " M=" + cboMode.Text;
					log_support_data = log_support_data + " N=" + txtPointName.Text;
					log_support_data = log_support_data + " G=" + cboGeometry.Text;
					log_support_data = log_support_data + " A=" + cboAttribute.Text;
					log_support_data = log_support_data + " Z=" + cboZone.Text;
					log_support_data = log_support_data + " F=" + txtFeature.Text;
					log_support_data = log_support_data + " B=" + txtReference.Text;
					log_support_data = log_support_data + " H=" + txtHorizontal.Text;
					log_support_data = log_support_data + " V=" + txtZenith.Text;
					log_support_data = log_support_data + " D=" + txtDistance.Text;
					log_support_data = log_support_data + " T=" + txtTarget.Text;
					log_support_data = log_support_data + " E=" + txtEccentricity.Text;
					log_support_data = log_support_data + " P=" + updnPosition.Value.ToString();  
					log_support_data = log_support_data + " I=" + cboTelescopeFace.Text;  
					log_support_data = log_support_data + " C=" + this.ObservationComment + " || ";
					log_support_data = log_support_data + ex.StackTrace;
					App.PollingLog_AddExceptionLog(log_support_data, ex.Message, "HVDObservation", "PageSave", log_note);
					System.Windows.Forms.MessageBox.Show("Log=" + log_note + " | " + ex.Message);
				}
				catch(Exception ex2)
				{
					System.Windows.Forms.MessageBox.Show("Exception in error handling: Log=" + log_note + " | " + ex2.Message);
				}
			}
		}

		/// <summary>
		/// Flags the loaded reading deleted, and its observation too when no undeleted reading
		/// remains. It also deletes the point list entry by name and drops the page from OBSPages.
		/// Readings already flagged Modified cannot be deleted.
		/// </summary>
		internal override void PageDelete()
		{
			if (LoadedReadingID == "" || LoadedReadingID == "-1")
			{
				SetMessageBarText("No Record Selected!");
				return;
			}
			SqlCeResultSet rs_reading = App.Data.ObservationReadings.CreatePrimaryResultSet(LoadedReadingID);
			if (App.Data.Read(rs_reading) == false)
			{
				SetMessageBarText("No Record Selected!");
				return;
			}
			if (App.Data.ObservationReadings.GetBoolean(rs_reading, "Modified"))
			{
				App.Data.CloseAndDispose(rs_reading);
				System.Windows.Forms.MessageBox.Show("Record is modified. Delete not allowed.");
				return;
			}
			if (System.Windows.Forms.MessageBox.Show("Do you want to delete this record?", "Delete?", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) != System.Windows.Forms.DialogResult.Yes) { return; }

			#region Extended EFB.Global
			// delete point_list record
			App.DeletePointListValue(txtPointName.Text);
			App.Data.ObservationReadings.SetBoolean(rs_reading, "Deleted", true);
			rs_reading.Update();
			App.Data.CloseAndDispose(rs_reading);

			bool observation_delete = true;
			// Scans every reading of the observation. One undeleted reading keeps the header
			// alive. An observation with only deleted readings, or none, is flagged deleted.
			SqlCeDataReader drx_readingcheck = App.Data.ObservationReadings.CreateDataReader("IDX_Observation_ID", this.LoadedObservationID);
			if (drx_readingcheck != null)
			{
				while (drx_readingcheck.Read())
				{
					if (!(App.Data.ObservationReadings.GetBoolean(drx_readingcheck, "Deleted")))
					{
						observation_delete = false;
						break;
					}
				}
				App.Data.CloseAndDispose(drx_readingcheck);
			}

			if (observation_delete)
			{
				#region Observation Record Delete

				SqlCeResultSet rsu_observation = App.Data.Observations.CreatePrimaryResultSet(this.LoadedObservationID);
				if (App.Data.Read(rsu_observation))
				{
					App.Data.Observations.SetBoolean(rsu_observation, "Deleted", true);
					rsu_observation.Update();
					App.Data.CloseAndDispose(rsu_observation);
				}

				#endregion
			}

			App.MainForm.LoadInterface();
			App.MainForm.LoadInterfaceItem("Observation:ObservationID=" + LoadedObservationID + ",ReadingID=" + LoadedReadingID);

			try
			{
				// The page entry is found by exact string match. Any exception from the bookmark
				// lookup or OBSPageDelete is ignored, and the message bar still takes the focus.
				string pagestr = "Observation:ObservationID=" + LoadedObservationID + ",ReadingID=" + LoadedReadingID;
				App.OBSBookmark = App.OBSPages.IndexOf(pagestr);
				App.OBSPageDelete();
			}
			catch
			{
			}
			this.SetMessageBarFocus();
			#endregion
		}

		/// <summary>
		/// Clears the Deleted flag on the loaded reading and its observation, then reloads the item
		/// from the loaded IDs.
		/// </summary>
		internal void PageUnDelete()
		{
			#region Extended EFB.Global
			// Reading
			SqlCeResultSet rsu_reading = App.Data.ObservationReadings.CreatePrimaryResultSet(this.LoadedReadingID);
			if (App.Data.Read(rsu_reading))
			{
				App.Data.ObservationReadings.SetBoolean(rsu_reading, "Deleted", false);
				rsu_reading.Update();
				App.Data.CloseAndDispose(rsu_reading);
			}
			// Observation
			SqlCeResultSet rsu_observation = App.Data.Observations.CreatePrimaryResultSet(this.LoadedObservationID);
			if (App.Data.Read(rsu_observation))
			{
				App.Data.Observations.SetBoolean(rsu_observation, "Deleted", false);
				rsu_observation.Update();
				App.Data.CloseAndDispose(rsu_observation);
			}

			App.MainForm.LoadInterface();
			App.MainForm.LoadInterfaceItem("Observation:ObservationID=" + LoadedObservationID + ",ReadingID=" + LoadedReadingID);
			#endregion
		}

		/// <summary>
		/// Saves edits over the loaded reading. It needs a stored, undeleted reading on a page with
		/// PageModifyEnabled set. The flag is raised only for the duration of PageSave, which then
		/// writes a new reading and updates the Loaded* IDs that the reload below uses.
		/// </summary>
		internal override void PageModify()
		{
			if (this.PageModifyEnabled == false || LoadedReadingID == "" || LoadedReadingID == "-1")
			{
				SetMessageBarText("No record!");
				return;
			}
			SqlCeResultSet rs_read = App.Data.ObservationReadings.CreatePrimaryResultSet(LoadedReadingID);
			if (App.Data.Read(rs_read) == false)
			{
				SetMessageBarText("No Record!");
				return;
			}
			if (App.Data.ObservationReadings.GetBoolean(rs_read, "Deleted"))
			{
				App.Data.CloseAndDispose(rs_read);
				System.Windows.Forms.MessageBox.Show("Record is deleted. Modify not allowed.");
				return;
			}
			else
			{
				App.Data.CloseAndDispose(rs_read);
				SaveInitiatedByPageModify = true;
				this.PageSave();
				SaveInitiatedByPageModify = false;

				App.MainForm.LoadInterface();
				App.MainForm.LoadInterfaceItem("Observation:ObservationID=" + LoadedObservationID + ",ReadingID=" + LoadedReadingID);
				this.SetMessageBarFocus();
			}
		}

		/// <summary>
		/// Keeps the point and feature fields for another shot at the same point. The reading
		/// fields are blanked, the position comes from App.Position_Set, and the target height is
		/// kept. It needs a recorded reading on the page, and its observation must exist and not be
		/// deleted.
		/// </summary>
		internal override void PageReUse()
		{
			if (LoadedReadingID == "" || LoadedReadingID == "-1")
			{
				SetMessageBarText("Record Last Shot!");
				return;
			}

			string setup_pt_name = GetSetupText(App.ActiveSetupID);
			// A point that is the active setup's own point, compared without regard to case,
			// cannot be observed again.
			if (txtPointName.Text.ToUpper() == setup_pt_name.ToUpper())
			{
				SetMessageBarText("Same as Setup!!!");
				return;
			}
			SqlCeResultSet rs_obs = App.Data.Observations.CreatePrimaryResultSet(LoadedObservationID);
			if (App.Data.Read(rs_obs) == false)
			{
				SetMessageBarText("No Record!");
				return;
			}
			if (App.Data.Observations.GetBoolean(rs_obs, "Deleted"))
			{
				App.Data.CloseAndDispose(rs_obs);
				System.Windows.Forms.MessageBox.Show("Record is deleted. Can not reuse.");
				return;
			}
			else
			{
				App.Data.CloseAndDispose(rs_obs);
			}

			// The setup label is reset to the active setup, since a loaded or rolled reading may
			// have shown another one.
			App.ActiveSetupNameDisplay = setup_pt_name;
			lblSetup.Text = App.ActiveSetupNameDisplay;

			txtHorizontal.Text = "";
			txtZenith.Text = "";
			txtDistance.Text = "";
			txtEccentricity.Text = "";
			updnPosition.Value = App.Position_Set;
			cboTelescopeFace.Text = "";

			LoadedReadingID = "";
			PageModifyEnabled = false;
			// With PageModifyEnabled cleared, the checks run as if the point name had just been
			// entered, so "Multiple Turns" or "Traverse Point" can appear.
			DisplayUserError(true);
			if (MessageBarErrorMessage == "")
			{
				SetMessageBarText("Reuse Point Name");
			}
			else
			{
				SetMessageBarText(MessageBarErrorMessage);
			}
		}

		/// <summary>
		/// Moves to the next point name after a recorded shot, using App.IncrementPointValue. An
		/// empty result means the name cannot be incremented.
		/// </summary>
		internal override void PageIncrement()
		{
			if (LoadedReadingID == "" || LoadedReadingID == "-1")
			{
				SetMessageBarText("Record Last Shot!");
				return;
			}
			string new_point_name = App.IncrementPointValue(txtPointName.Text);
			if (new_point_name == "")
			{
				SetMessageBarText("Invalid Point!");
				return;
			}

			string setup_pt_name = GetSetupText(App.ActiveSetupID);
			if (new_point_name.ToUpper() == setup_pt_name.ToUpper())
			{
				SetMessageBarText("Same as Setup!!!");
				return;
			}

			// On a stored reading the new name is also taken as accepted, so
			// GetPointAttributeValues will treat it as the same name. On a page that is not being
			// modified, the name changes only while it is still the rolled one.
			if (PageModifyEnabled)
			{
				txtPointName.Text = new_point_name;
				CurrentPointName = txtPointName.Text;
			}
			else if (txtPointName.Text == RolledPointName)
			{
				txtPointName.Text = new_point_name;
			}

			App.ActiveSetupNameDisplay = setup_pt_name;
			lblSetup.Text = App.ActiveSetupNameDisplay;

			txtHorizontal.Text = "";
			txtZenith.Text = "";
			txtDistance.Text = "";
			txtEccentricity.Text = "";
			// The feature keeps only the part before the first dash, so "TREE-OAK" becomes "TREE".
			// A leading dash clears the field.
			int semi_pos = txtFeature.Text.IndexOf("-");
			if (semi_pos > -1)
			{
				if (semi_pos > 0)
				{
					txtFeature.Text = txtFeature.Text.Substring(0, semi_pos);
				}
				else
				{
					txtFeature.Text = "";
				}
			}
			ObservationComment = "";

			LoadedReadingID = "";
			PageModifyEnabled = false;
			SetMessageBarText("Next Point Name");
		}

		/// <summary>
		/// Takes a shot in the page's mode (see StartPolling), unless the page shows a recorded
		/// reading that is not being modified.
		/// </summary>
		internal override void PagePoll()
		{
			if (this.LoadedReadingID != "" && !this.SaveInitiatedByPageModify)
			{
				SetMessageBarText("Already Recorded");
				return;
			}
			if (cboMode.Text.Length < 1)
			{
				txtMessageBar.Text = "MSG> No Mode!";
				return;
			}

			// The mode text, such as "HVD", tells StartPolling which values to take.
			StartPolling(cboMode.Text);
		}
		/// <summary>
		/// Fills the fields of the page's mode from the shot. With no status message the
		/// repetition or traverse check runs, and the message bar shows its notice.
		/// </summary>
		protected override void PollingFinished()
		{
			string mode = cboMode.Text;
			// In H mode the telescope face comes from the polled vertical angle, even when V is
			// not shown.
			if (mode.IndexOf("H") > -1)
			{
				string temp_hz = this.App.FormatMethods.HandHeldAngleDisplay(this.Polling.HDeg.ToString(), this.Polling.HMin.ToString(), this.Polling.HSec.ToString());
				this.txtHorizontal.Text = temp_hz;
				string vt_telescope = this.App.FormatMethods.HandHeldAngleDisplay(this.Polling.VDeg.ToString(), this.Polling.VMin.ToString(), this.Polling.VSec.ToString());
				this.cboTelescopeFace.Text = this.App.FormatMethods.GetTelescopeFaceFromAngle(vt_telescope);
			}
			if (mode.IndexOf("V") > -1)
			{
				string temp_vt = this.App.FormatMethods.HandHeldAngleDisplay(this.Polling.VDeg.ToString(), this.Polling.VMin.ToString(), this.Polling.VSec.ToString());
				this.txtZenith.Text = temp_vt;
				this.cboTelescopeFace.Text = this.App.FormatMethods.GetTelescopeFaceFromAngle(this.txtZenith.Text);
			}
			if (mode.IndexOf("D") > -1)
			{
				string temp_ds = "-1";
				// Metric projects use the _M distance fields. Modes "D" and "HD" show horizontal
				// distance with suffix "H", and "VD" and "HVD" show slope distance with suffix
				// "S".
				if (App.Project_Units == "METRIC")
				{
					if (mode == "D" || mode == "HD")
					{
						temp_ds = this.App.FormatMethods.DisplayDistanceAndType(this.Polling.HD_M.ToString() + "H", 3);
					}
					else
					{
						temp_ds = this.App.FormatMethods.DisplayDistanceAndType(this.Polling.SD_M.ToString() + "S", 3);
					}
				}
				else
				{
					if (mode == "D" || mode == "HD")
					{
						temp_ds = this.App.FormatMethods.DisplayDistanceAndType(this.Polling.HD.ToString() + "H", 3);
					}
					else
					{
						temp_ds = this.App.FormatMethods.DisplayDistanceAndType(this.Polling.SD.ToString() + "S", 3);
					}
				}
				this.txtDistance.Text = temp_ds;
			}
			if (this.Polling.StatusMessage == "") { DisplayUserError(); }
		}

		/// <summary>
		/// Replaces the page with the next or previous entry from App's roll pages. direction 0 or
		/// more rolls forward and a negative value rolls back. The page then holds the stored
		/// reading's point fields with blank reading fields and PageModifyEnabled set.
		/// </summary>
		private void RollPage(int direction)
		{
			// An unsaved shot on the page blocks the roll, so the shot is not lost.
			if (RecordShotCheck()) { return; }
			#region Extended EFB.Global
			string roll_page_data_string = "";
			if (direction >= 0)
			{
				roll_page_data_string = App.OBSPageRollForward();
			}
			else
			{
				roll_page_data_string = App.OBSPageRollBack();
			}
			if (roll_page_data_string == "")
			{
				SetMessageBarText("Setup List Empty");
				return;
			}
			// Fields are tab separated and at least eight are needed: prefix, number, geometry,
			// DTM attribute, zone, reference, feature code, comment. For example "TR" and "12"
			// give the name "TR12".
			string[] roll_pages = roll_page_data_string.Split('\t');
			if (roll_pages.Length < 8)
			{
				SetMessageBarText("Setup List Empty");
				return;
			}
			string temp_pt_name = roll_pages[0] + roll_pages[1];
			
			string setup_pt_name = GetSetupText(App.ActiveSetupID);
			if (temp_pt_name.ToUpper() == setup_pt_name.ToUpper())
			{
				SetMessageBarText("Same as Setup!!!");
				return;
			}
			else
			{
				App.ActiveSetupNameDisplay = setup_pt_name;
				lblSetup.Text = App.ActiveSetupNameDisplay;
			}

			string roll_page_id = App.OBSPages[App.OBSBookmark].ToString();
			// The reading ID comes from the OBSPages entry at App.OBSBookmark, as read after the
			// roll call.
			LoadedReadingID = App.GetIdTagValue(roll_page_id, "ReadingID");
			PageModifyEnabled = true;
			txtPointName.Text = temp_pt_name;
			CurrentPointName = txtPointName.Text;
			RolledPointName = txtPointName.Text;
			cboGeometry.Text = roll_pages[2];
			cboAttribute.Text = roll_pages[3];
			cboZone.Text = roll_pages[4];
			txtFeature.Text = roll_pages[6];
			txtReference.Text = roll_pages[5];
			txtHorizontal.Text = "";
			txtZenith.Text = "";
			txtDistance.Text = "";
			txtEccentricity.Text = "";
			ObservationComment = roll_pages[7];
			SetMessageBarText("");
			#endregion
		}

		internal override void PageBack()
		{
			if (RecordShotCheck()) { return; }
			#region Extended EFB.Global
			App.OBSPageBack();
			#endregion
		}

		internal override void PageForward()
		{
			if (RecordShotCheck()) { return; }
			#region Extended EFB.Global
			App.OBSPageForward();
			#endregion
		}

		/// <summary>
		/// Returns true, and shows "Record Last Shot!", when a page that is not showing a stored
		/// reading has text in H, V or D, meaning a shot that has not been saved.
		/// </summary>
		private bool RecordShotCheck()
		{
			bool reject = false;
			if (PageModifyEnabled == false)
			{
				if (txtHorizontal.Text.Length > 0) { reject = true; }
				if (txtZenith.Text.Length > 0) { reject = true; }
				if (txtDistance.Text.Length > 0) { reject = true; }
			}
			if (reject)
			{
				SetMessageBarText("Record Last Shot!");
			}
			return reject;
		}

		/// <summary>
		/// After confirmation (No is the default), looks for any reading of any observation from
		/// the active setup at the current position number, deleted readings included. If one is
		/// found, App.Position_Set goes up by one. If none is found, it goes down by one, but not
		/// below 1. For example, position 2 already used gives 3, and an unused 3 gives 2.
		/// </summary>
		private void PagePositionSet()
		{
			#region Extended EFB.Global
			string message = "Do you want to Increment Position Set?";
			string prompt = "Confirm? [Y/N]";
			if (System.Windows.Forms.MessageBox.Show(message, prompt, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) != System.Windows.Forms.DialogResult.Yes) { return; }
			bool increment_up = true;
			SqlCeDataReader rs_obs = App.Data.Observations.CreateDataReader("IDX_Setup_ID", App.ActiveSetupID);
			if (rs_obs != null)
			{
				while (rs_obs.Read())
				{
					int temp_obs_id = App.Data.Observations.GetInt32(rs_obs, "ID");
					SqlCeDataReader rs_read = App.Data.ObservationReadings.CreateDataReader("IDX_Observation_ID", temp_obs_id);
					if (rs_read != null)
					{
						while (rs_read.Read())
						{
							int set_pos_no = App.Data.ObservationReadings.GetInt32(rs_read, "PositionNo");
							if (set_pos_no == (int)updnPosition.Value)
							{
								increment_up = false;
								break;
							}
						}
						App.Data.CloseAndDispose(rs_read);
					}
					if (increment_up == false) { break; }
				}
				App.Data.CloseAndDispose(rs_obs);
			}
			if (increment_up)
			{
				if (this.App.Position_Set > 1)
				{
					this.App.Position_Set--;
				}
				else
				{
					this.App.Position_Set = 1;
				}
			}
			else
			{
				this.App.Position_Set++;
			}
			updnPosition.Value = App.Position_Set;
			#endregion
		}

		/// <summary>
		/// Only modes H and HD allow the face to be changed by hand. The face is recomputed from
		/// the current zenith text whenever the mode changes.
		/// </summary>
		protected void cboMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (cboMode.Text == "H" || cboMode.Text == "HD")
			{
				AllowTelescopeFaceChange = true;
			}
			else
			{
				AllowTelescopeFaceChange = false;
			}
			cboTelescopeFace.Text = App.FormatMethods.GetTelescopeFaceFromAngle(this.txtZenith.Text);
			SetMessageBarText("Mode Changed!");
		}

		/// <summary>
		/// The base class steps the combo to its next item. A mode change through that path also
		/// shows the notice.
		/// </summary>
		protected override void IncrementComboBoxSelection(System.Windows.Forms.ComboBox combo)
		{
			base.IncrementComboBoxSelection(combo);
			if (combo.Name == "cboMode")
			{
				SetMessageBarText("Mode Changed!");
			}
		}

		/// <summary>
		/// Returns the point name of the given setup's point, or "" when the setup or its point is
		/// not found.
		/// </summary>
		private string GetSetupText(string setup_id)
		{
			string retval = "";
			SqlCeDataReader dr_set = App.Data.Setups.CreatePrimaryDataReader(setup_id);
			if (App.Data.Read(dr_set))
			{
				int setup_pt_id = App.Data.Setups.GetInt32(dr_set, "Point_ID");
				SqlCeDataReader dr_pt = App.Data.PointList.CreatePrimaryDataReader(setup_pt_id);
				if (App.Data.Read(dr_pt))
				{
					retval = App.Data.PointList.GetString(dr_pt, "PointName");
					App.Data.CloseAndDispose(dr_pt);
				}
				App.Data.CloseAndDispose(dr_set);
			}
			return retval;
		}

		/// <summary>
		/// Compares the current shot with the earlier HVD readings to the same point from the
		/// active setup at the current position set, using the first observation that is neither
		/// deleted nor modified. The horizontal difference is in seconds, and the slope and height
		/// differences are in distance units. The result goes to MessageBarErrorMessage as "H", "D"
		/// and "Z" parts.
		/// </summary>
		protected void RepetitionCheck(bool called_by_pointname, bool missing_values)
		{
			SqlCeDataReader dr_pt = App.Data.PointList.CreateDataReader("IDX_PointName", new object[] { txtPointName.Text });
			if (!App.Data.Read(dr_pt)) { return; }
			int check_pt_id = App.Data.PointList.GetInt32(dr_pt, "ID");
			App.Data.CloseAndDispose(dr_pt);
			int check_set_id = 0;
			if(!App.FormatMethods.IntTryParse(App.ActiveSetupID, out check_set_id)){ return; }
			int check_obs_id = 0;
			bool obs_found = false;
			SqlCeDataReader dr_obs = App.Data.Observations.CreateDataReader("IDX_Setup_IDAndPoint_ID", check_set_id, check_pt_id);
			if (dr_obs != null)
			{
				while (dr_obs.Read())
				{
					if (App.Data.Observations.GetBoolean(dr_obs, "Deleted") == false)
					{
						if (App.Data.Observations.GetBoolean(dr_obs, "Modified") == false)
						{
							check_obs_id = App.Data.Observations.GetInt32(dr_obs, "ID");
							obs_found = true;
							break;
						}
					}
				}
				App.Data.CloseAndDispose(dr_obs);
			}
			if (obs_found == false) { return; }

			SqlCeDataReader dr_setup = App.Data.Setups.CreatePrimaryDataReader(check_set_id);
			if (!App.Data.Read(dr_setup)) { return; }
			// The instrument height of the active setup is added to each height difference, both
			// for the stored readings and for the current shot.
			double e_s_height = App.Data.Setups.GetDouble(dr_setup, "InstrumentHeight");
			App.Data.CloseAndDispose(dr_setup);

			int hz_degs_int = 0;
			int hz_mins_int = 0;
			double hz_seconds_int = 0;
			double hz_base = 0.0;
			int turns = 0;
			int top = 0;
			int bottom = 0;
			double horiz_total = 0.0;
			double vert_total = 0.0;
			double slope = 0.0;
			obs_found = false;
			SqlCeDataReader dr_read = App.Data.ObservationReadings.CreateDataReader("IDX_Observation_ID", check_obs_id);
			if (dr_read != null)
			{
				while (dr_read.Read())
				{
					if (App.Data.ObservationReadings.GetString(dr_read, "Type") == "HVD" &&
                        App.Data.ObservationReadings.GetInt32(dr_read, "PositionNo") == updnPosition.Value &&
						App.Data.ObservationReadings.GetBoolean(dr_read, "Deleted") == false &&
						App.Data.ObservationReadings.GetBoolean(dr_read, "Modified") == false)
					{
						string angle_degrees_string = App.Data.ObservationReadings.GetString(dr_read, "HorizDeg");
						string angle_minutes_string = App.Data.ObservationReadings.GetString(dr_read, "HorizMin");
						string angle_seconds_string = App.Data.ObservationReadings.GetString(dr_read, "HorizSec");
						string angle_display = angle_degrees_string + " " + angle_minutes_string + " " + angle_seconds_string;
						hz_mins_int = 0;
						hz_mins_int = 0;
						hz_seconds_int = 0;
						App.FormatMethods.DisplayAngleToComponents(angle_display, out hz_degs_int, out hz_mins_int, out hz_seconds_int);
						// The horizontal angle becomes seconds: 12°05'30" is 12*3600 + 5*60 + 30 =
						// 43530.
						hz_base = hz_seconds_int + (hz_degs_int * 3600);
						hz_base = hz_base + (hz_mins_int * 60);

						angle_degrees_string = App.Data.ObservationReadings.GetString(dr_read, "VertDeg");
						angle_minutes_string = App.Data.ObservationReadings.GetString(dr_read, "VertMin");
						angle_seconds_string = App.Data.ObservationReadings.GetString(dr_read, "VertSec");
						angle_display = angle_degrees_string + " " + angle_minutes_string + " " + angle_seconds_string;
						int z_degs_int = 0;
						int z_mins_int = 0;
						double z_seconds_int = 0;
						App.FormatMethods.DisplayAngleToComponents(angle_display, out z_degs_int, out z_mins_int, out z_seconds_int);
						// A zenith of 180 degrees or more is read as the other face, so 648000
						// seconds (180*3600) is added. The sum is then wrapped at 1296000 seconds
						// (360*3600), bringing both faces to one direction.
						if (z_degs_int >= 180)
						{
							hz_base = hz_base + 648000;
						}
						if (hz_base >= 1296000)
						{
							hz_base = hz_base - 1296000;
						}
						// Readings under 324000 seconds (90*3600) count as top, and readings over
						// 972000 seconds (270*3600) count as bottom. Both counts are used to
						// detect readings on either side of zero.
						if (hz_base < 324000)
						{
							top++;
						}
						else if (hz_base > 972000)
						{
							bottom++;
						}
						horiz_total = horiz_total + hz_base;

						double dist = App.Data.ObservationReadings.GetDouble(dr_read, "Distance");
						double v_dist = 0;
						// A stored "H" distance is already horizontal. Any other type is converted
						// to horizontal and vertical components from the zenith.
						if (App.Data.ObservationReadings.GetString(dr_read, "DistanceType") == "H")
						{
							slope = slope + dist;
							v_dist = App.ConversionMethods.Calc_VertDistanceFromHorz(z_degs_int, z_mins_int, z_seconds_int, dist);
						}
						else
						{
							slope = slope + App.ConversionMethods.Calc_HorizDistance(z_degs_int, z_mins_int, z_seconds_int, dist);
							v_dist = App.ConversionMethods.Calc_VertDistance(z_degs_int, z_mins_int, z_seconds_int, dist);
						}
						double rt_tgt = App.Data.ObservationReadings.GetDouble(dr_read, "TargetHeight");
						v_dist = v_dist + e_s_height + rt_tgt;
						vert_total = vert_total + v_dist;

						turns++;
						obs_found = true;
					}
				}
				App.Data.CloseAndDispose(dr_read);
			}
			if (obs_found == false) { return; }
			// With any of H, V, D or T blank, the check only confirms that earlier readings exist.
			// When it was started by a point-name change, it reports "Multiple Turns".
			if (missing_values)
			{
				if (called_by_pointname) { MessageBarErrorMessage = "Multiple Turns"; }
				return;
			}

			// When readings straddle zero, each top reading gets a full turn added. For 1295980
			// and 10 the sum becomes 2591990, the average 1295995, which is 359°59'55".
			if ((top > 0) && (bottom > 0))
			{
				horiz_total = horiz_total + (top * 360 * 60 * 60);
			}
			// obs_found guarantees at least one reading here, so turns is never zero.
			double avg_base_hz = (double)horiz_total / turns;
			if (avg_base_hz > 1296000)
			{
				avg_base_hz = avg_base_hz - 1296000;
			}
			double avg_dist = (double)slope / turns;
			double avg_vert_dist = (double)vert_total / turns;
			hz_degs_int = 0;
			hz_mins_int = 0;
			hz_seconds_int = 0.0;
			App.FormatMethods.DisplayAngleToComponents(txtHorizontal.Text, out hz_degs_int, out hz_mins_int, out hz_seconds_int);
			double this_base_hz = hz_degs_int * 60 * 60;
			this_base_hz = this_base_hz + (hz_mins_int * 60);
			this_base_hz = this_base_hz + hz_seconds_int;

			hz_degs_int = 0;
			hz_mins_int = 0;
			hz_seconds_int = 0;
			App.FormatMethods.DisplayAngleToComponents(txtZenith.Text, out hz_degs_int, out hz_mins_int, out hz_seconds_int);
			if (hz_degs_int >= 180)
			{
				this_base_hz = this_base_hz + 648000;
			}
			if (this_base_hz > 1296000)
			{
				this_base_hz = this_base_hz - 1296000;
			}

			string pt_mode = "";
			double pt_dist_user = 0.0;
			double pt_dist = 0.0;
			double pt_dist_vert = 0.0;
			App.FormatMethods.SplitDisplayToDistanceAndSuffix(txtDistance.Text, out pt_dist_user, out pt_mode);
			if (pt_mode == "H")
			{
				pt_dist = pt_dist_user;
				pt_dist_vert = App.ConversionMethods.Calc_VertDistanceFromHorz(hz_degs_int, hz_mins_int, hz_seconds_int, pt_dist_user);
			}
			else
			{
				pt_dist = App.ConversionMethods.Calc_HorizDistance(hz_degs_int, hz_mins_int, hz_seconds_int, pt_dist_user);
				pt_dist_vert = App.ConversionMethods.Calc_VertDistance(hz_degs_int, hz_mins_int, hz_seconds_int, pt_dist_user);
			}
			double pt_target_height = 0;
			App.FormatMethods.DoubleTryParse(txtTarget.Text, out pt_target_height);
			pt_dist_vert = pt_dist_vert + e_s_height + pt_target_height;
			double horiz_diff = Math.Abs(avg_base_hz - this_base_hz);
			horiz_diff = Math.Round(horiz_diff, 0);
			// A difference over 1292400 seconds (one degree short of a full turn) is measured the
			// short way round, so 1295990 becomes 10.
			if (horiz_diff > 1292400)
			{
				horiz_diff = Math.Abs(1296000 - horiz_diff);
			}
			// The caps keep the message short: the horizontal difference at most 999 seconds, the
			// distance and height differences at most 9.99.
			if (horiz_diff >= 1000)
			{
				horiz_diff = 999;
			}
			double slope_diff = Math.Abs(avg_dist - pt_dist);
			if (slope_diff >= 10)
			{
				slope_diff = 9.99;
			}
			double vert_diff = Math.Abs(avg_vert_dist - pt_dist_vert);
			if (vert_diff >= 10)
			{
				vert_diff = 9.99;
			}

			// The horizontal part is brought to three characters by FixedLengthRight with "0". It
			// is followed by a space and then " D", so two spaces separate H from D.
			string message = "H" + App.FormatMethods.FixedLengthRight(horiz_diff.ToString(), "0", 3) + " ";
			message = message + " D" + string.Format("{0:0.00}", slope_diff);
			message = message + " Z" + string.Format("{0:0.00}", vert_diff);

			MessageBarErrorMessage = message;
		}

		/// <summary>
		/// Checks the current shot against readings taken from the target point back to the active
		/// setup's point. It looks through the setups located at the current point, and uses the
		/// first observation from one of them that is neither deleted nor modified. Only the
		/// distance and height differences are reported, as "D" and "Z", with no horizontal part.
		/// </summary>
		protected void TraverseCheck(bool called_by_pointname, bool missing_values)
		{
			SqlCeDataReader dr_setup = App.Data.Setups.CreatePrimaryDataReader(App.ActiveSetupID);
			if (!App.Data.Read(dr_setup)) { return; }
			int setup_pt_id = App.Data.Setups.GetInt32(dr_setup, "Point_ID");
			App.Data.CloseAndDispose(dr_setup);

			SqlCeDataReader dr_pt = App.Data.PointList.CreateDataReader("IDX_PointName", new object[] { txtPointName.Text });
			if (!App.Data.Read(dr_pt)) { return; }
			int check_pt_id = App.Data.PointList.GetInt32(dr_pt, "ID");
			App.Data.CloseAndDispose(dr_pt);

			int check_set_id = 0;
			int check_obs_id = 0;
			double check_m_height = 0;
			bool obs_found = false;
			dr_setup = App.Data.Setups.CreateDataReader("IDX_Point_ID", check_pt_id);
			if (dr_setup != null)
			{
				while (dr_setup.Read())
				{
					check_set_id = App.Data.Setups.GetInt32(dr_setup, "ID");
					// The instrument height belongs to the setup at the target point whose
					// observation is used. The loop breaks as soon as one is found.
					check_m_height = App.Data.Setups.GetDouble(dr_setup, "InstrumentHeight");
					SqlCeDataReader dr_obs = App.Data.Observations.CreateDataReader("IDX_Setup_IDAndPoint_ID", check_set_id, setup_pt_id);
					if (dr_obs != null)
					{
						while (dr_obs.Read())
						{
							if (App.Data.Observations.GetBoolean(dr_obs, "Deleted") == false)
							{
								if (App.Data.Observations.GetBoolean(dr_obs, "Modified") == false)
								{
									check_obs_id = App.Data.Observations.GetInt32(dr_obs, "ID");
									obs_found = true;
									break;
								}
							}
						}
						App.Data.CloseAndDispose(dr_obs);
					}
					if (obs_found) { break; }
				}
				App.Data.CloseAndDispose(dr_setup);
			}
			if (obs_found == false) { return; }

			dr_setup = App.Data.Setups.CreatePrimaryDataReader(App.ActiveSetupID);
			if (!App.Data.Read(dr_setup)) { return; }
			double recorded_m_height = App.Data.Setups.GetDouble(dr_setup, "InstrumentHeight");
			App.Data.CloseAndDispose(dr_setup);
			int turns = 0;
			double slope = 0.0;
			double vert_total = 0.0;
			obs_found = false;
			SqlCeDataReader dr_read = App.Data.ObservationReadings.CreateDataReader("IDX_Observation_ID", check_obs_id);
			if (dr_read != null)
			{
				while (dr_read.Read())
				{
					if (App.Data.ObservationReadings.GetString(dr_read, "Type") == "HVD")
					{
						if (App.Data.ObservationReadings.GetBoolean(dr_read, "Deleted") == false)
						{
							if (App.Data.ObservationReadings.GetBoolean(dr_read, "Modified") == false)
							{
								string angle_degrees_string = App.Data.ObservationReadings.GetString(dr_read, "VertDeg");
								string angle_minutes_string = App.Data.ObservationReadings.GetString(dr_read, "VertMin");
								string angle_seconds_string = App.Data.ObservationReadings.GetString(dr_read, "VertSec");
								string angle_display = angle_degrees_string + " " + angle_minutes_string + " " + angle_seconds_string;
								int z_degs_int = 0;
								int z_mins_int = 0;
								double z_seconds_dbl = 0;
								App.FormatMethods.DisplayAngleToComponents(angle_display, out z_degs_int, out z_mins_int, out z_seconds_dbl);
								// A second-face zenith is folded to 360 degrees minus the angle
								// before the conversions, so 270°30'00" becomes 89°30'00".
								if (z_degs_int >= 180)
								{
									double temp_z_deg = (360.0 - (z_degs_int + (z_mins_int / 60.0) + (z_seconds_dbl / 3600.0)));
									App.ConversionMethods.AngleComponentsFromDouble(temp_z_deg, out z_degs_int, out z_mins_int, out z_seconds_dbl);
								}
								double dist = App.Data.ObservationReadings.GetDouble(dr_read, "Distance");
								double v_dist = 0;
								if (App.Data.ObservationReadings.GetString(dr_read, "DistanceType") == "H")
								{
									slope = slope + dist;
									v_dist = App.ConversionMethods.Calc_VertDistanceFromHorz(z_degs_int, z_mins_int, z_seconds_dbl, dist);
								}
								else
								{
									slope = slope + App.ConversionMethods.Calc_HorizDistance(z_degs_int, z_mins_int, z_seconds_dbl, dist);
									v_dist = App.ConversionMethods.Calc_VertDistance(z_degs_int, z_mins_int, z_seconds_dbl, dist);
								}
								double rt_tgt = App.Data.ObservationReadings.GetDouble(dr_read, "TargetHeight");
								// A negative vertical component is made positive and takes the
								// target minus the instrument height. Otherwise it takes the
								// instrument minus the target height. Stored and current heights
								// are thus brought to the same sense before averaging.
								if(v_dist< 0) 
								{
									v_dist=System.Math.Abs(v_dist);
									v_dist=v_dist+ rt_tgt-check_m_height;
								}
								else
								{ 
									v_dist=v_dist+ check_m_height- rt_tgt;
								}
								vert_total = vert_total + v_dist;
								turns++;
								obs_found = true;
							}
						}
					}
				}
				App.Data.CloseAndDispose(dr_read);
			}
			if (obs_found == false) { return; }
			// With missing values the check only confirms that back readings exist. When it was
			// started by a point-name change, it reports "Traverse Point".
			if (missing_values)
			{
				if (called_by_pointname) { MessageBarErrorMessage = "Traverse Point"; }
				return;
			}

			double avg_dist = (double)slope / turns;
			double avg_vert_dist = (double)vert_total / turns;

			int pt_z_degs_int = 0;
			int pt_z_mins_int = 0;
			double pt_z_seconds_dbl = 0.0;
			App.FormatMethods.DisplayAngleToComponents(txtZenith.Text, out pt_z_degs_int, out pt_z_mins_int, out pt_z_seconds_dbl);
			if (pt_z_degs_int >= 180)
			{
				double temp_z_deg = (360.0 - (pt_z_degs_int + (pt_z_mins_int / 60.0) + (pt_z_seconds_dbl / 3600.0)));
				App.ConversionMethods.AngleComponentsFromDouble(temp_z_deg, out pt_z_degs_int, out pt_z_mins_int, out pt_z_seconds_dbl);
			}
			string pt_mode = "";
			double pt_dist_user = 0.0;
			double pt_dist = 0.0;
			double pt_dist_vert = 0.0;
			App.FormatMethods.SplitDisplayToDistanceAndSuffix(txtDistance.Text, out pt_dist_user, out pt_mode);
			if (pt_mode == "H")
			{
				pt_dist = pt_dist_user;
				pt_dist_vert = App.ConversionMethods.Calc_VertDistanceFromHorz(pt_z_degs_int, pt_z_mins_int, pt_z_seconds_dbl, pt_dist_user);
			}
			else
			{
				pt_dist = App.ConversionMethods.Calc_HorizDistance(pt_z_degs_int, pt_z_mins_int, pt_z_seconds_dbl, pt_dist_user);
				pt_dist_vert = App.ConversionMethods.Calc_VertDistance(pt_z_degs_int, pt_z_mins_int, pt_z_seconds_dbl, pt_dist_user);
			}
            double pt_target_height = 0;
            App.FormatMethods.DoubleTryParse(txtTarget.Text, out pt_target_height);
			// The current shot uses the same sign rule as the stored readings, with the active
			// setup's instrument height and the page's target height.
			if(pt_dist_vert<0) 
			{
				pt_dist_vert=System.Math.Abs(pt_dist_vert);
				pt_dist_vert=pt_dist_vert+ pt_target_height-recorded_m_height;
			}
			else
			{ 
				pt_dist_vert=pt_dist_vert+ recorded_m_height- pt_target_height;
			}
			double slope_diff = Math.Abs(avg_dist - pt_dist);
			if (slope_diff >= 10)
			{
				slope_diff = 9.99;
			}
			double vert_diff = Math.Abs(avg_vert_dist - pt_dist_vert);
			if (vert_diff >= 10)
			{
				vert_diff = 9.99;
			}
			string message = "D " + string.Format("{0:0.00}", slope_diff);
			message = message + " Z " + string.Format("{0:0.00}", vert_diff);

			MessageBarErrorMessage = message;
		}

		private void DisplayUserError()
		{
			DisplayUserError(false);
		}
		/// <summary>
		/// Runs the repetition or traverse check, but only in mode HVD, with a numeric active setup
		/// and a point name already in the point list. missing_values is true when any of H, V, D
		/// or T is blank, so the checks then only report that earlier readings exist.
		/// </summary>
		private void DisplayUserError(bool called_by_pointname)
		{
			if (cboMode.Text != "HVD") { return; }
			if (App.ActiveSetupID == "" || App.ActiveSetupID == "-1") { return; }
			int act_setup = 0;
			if (!App.FormatMethods.IntTryParse(App.ActiveSetupID, out act_setup)) { return; }
			string pt_name = txtPointName.Text.Trim();
			string hz = txtHorizontal.Text.Trim();
			string zn = txtZenith.Text.Trim();
			string dt = txtDistance.Text.Trim();
			string tg = txtTarget.Text.Trim();

			if (pt_name == "") { return; }
			bool missing_values = false;
			if (hz == "") { missing_values = true; }
			if (zn == "") { missing_values = true; }
			if (dt == "") { missing_values = true; }
			if (tg == "") { missing_values = true; }

			SqlCeDataReader dr_pt = App.Data.PointList.CreateDataReader("IDX_PointName", new object[] { pt_name });
			if (!App.Data.Read(dr_pt)) { return; }
			int act_pt_id = App.Data.PointList.GetInt32(dr_pt, "ID");
			App.Data.CloseAndDispose(dr_pt);

			bool repetitions = false;
			SqlCeDataReader dr_obs = App.Data.Observations.CreateDataReader("IDX_Setup_IDAndPoint_ID", act_setup, act_pt_id);
			if (dr_obs != null)
			{
				while (dr_obs.Read())
				{
					if (App.Data.Observations.GetBoolean(dr_obs, "Deleted") == false && App.Data.Observations.GetBoolean(dr_obs, "Modified") == false)
					{
						repetitions = true;
						break;
					}
				}
				App.Data.CloseAndDispose(dr_obs);
			}
			// An undeleted, unmodified observation from this setup to the point means this shot
			// repeats earlier ones. Otherwise the point may be a traverse station seen from the
			// other end.
			if (repetitions)
			{
				RepetitionCheck(called_by_pointname, missing_values);
			}
			else
			{
				TraverseCheck(called_by_pointname, missing_values);
			}
		}

		/// <summary>
		/// Checks, in order, that no recorded reading is blocking a plain save, that the setup
		/// exists and is not deleted, and that name, target height and mode are filled. It then
		/// checks that the fields the mode needs are present. The first failure's message goes to
		/// the message bar and false is returned.
		/// </summary>
		private bool IsPageSaveAllowed(string setup_id)
		{
			if (this.LoadedReadingID != "" && !this.SaveInitiatedByPageModify)
			{
				SetMessageBarText("Already Recorded");
				return false;
			}

			bool setup_deleted = false;
			SqlCeDataReader dr_check = App.Data.Setups.CreatePrimaryDataReader(setup_id);
			if (App.Data.Read(dr_check))
			{
				setup_deleted = App.Data.Setups.GetBoolean(dr_check, "Deleted");
				App.Data.CloseAndDispose(dr_check);
			}
			else
			{
				SetMessageBarText("No Setup Record!");
				return false;
			}
			if (setup_deleted)
			{
				SetMessageBarText("No Setup Record!");
				return false;
			}
			if (txtPointName.Text.Trim() == "")
			{
				SetMessageBarText("No Point Name!");
				return false;
			}
			if (txtTarget.Text.Trim() == "")
			{
				SetMessageBarText("No target height");
				return false;
			}
			string readtype = cboMode.Text;
			if (readtype == "")
			{
				SetMessageBarText("No mode!");
				return false;
			}
			string tmpHoriz = txtHorizontal.Text.Trim();
			string tmpZenith = txtZenith.Text.Trim();
			string tmpDistance = txtDistance.Text.Trim();
			string missing_value = "";
			// Each mode needs the fields named by its letters, for example "VD" needs V and D. A
			// mode not listed here needs no reading field.
			switch (readtype)
			{
				case "H":
					if (tmpHoriz == "")
					{
						missing_value = "Missing H";
					}
					break;
				case "HD":
					if ((tmpHoriz == "") || (tmpDistance == ""))
					{
						missing_value = "Missing H or D";
					}
					break;
				case "HV":
					if ((tmpHoriz == "") || (tmpZenith == ""))
					{
						missing_value = "Missing H or V";
					}
					break;
				case "HVD":
					if ((tmpHoriz == "") || (tmpZenith == "") || (tmpDistance == ""))
					{
						missing_value = "Missing HVD";
					}
					break;
				case "VD":
					if ((tmpZenith == "") || (tmpDistance == ""))
					{
						missing_value = "Missing V or D";
					}
					break;
				case "D":
					if (tmpDistance == "")
					{
						missing_value = "Missing D";
					}
					break;
			}
			if (missing_value != "")
			{
				SetMessageBarText(missing_value);
				return false;
			}
			return true;
		}

		#region Additional Extended EFB Methods
		/// <summary>
		/// Compares the page with the stored point and reading and reports which side changed
		/// through the ref flags. A changed point row is rewritten in place with all page values.
		/// Any change flags the stored reading Modified. Returns false only when the observation's
		/// point cannot be found.
		/// </summary>
		internal bool ModifyRecord(ref bool header_change, ref bool reading_change)
		{
			header_change = false;
			reading_change = false;
			string obs_id = this.App.ActiveObservationID;

			// check point table and observation table
			if (this.LoadedObservationID != "" && this.LoadedObservationID != "-1")
			{
				bool found_pt = false;
				SqlCeDataReader dr_obs = App.Data.Observations.CreatePrimaryDataReader(this.LoadedObservationID);
				if (App.Data.Read(dr_obs))
				{
					int temp_pt_id = App.Data.Observations.GetInt32(dr_obs, "Point_ID");
					SqlCeResultSet rs_pt = App.Data.PointList.CreatePrimaryResultSet(temp_pt_id);
					if (App.Data.Read(rs_pt))
					{
						found_pt = true;
						if (this.txtPointName.Text != App.Data.PointList.GetString(rs_pt, "PointName")) { header_change = true; }
						if (this.cboGeometry.Text != App.Data.PointList.GetString(rs_pt, "PointGeometry")) { header_change = true; }
						if (this.cboAttribute.Text != App.Data.PointList.GetString(rs_pt, "DTMAttribute")) { header_change = true; }
						if (this.cboZone.Text != App.Data.PointList.GetString(rs_pt, "Zone")) { header_change = true; }
						if (this.txtFeature.Text != App.Data.PointList.GetString(rs_pt, "FeatureCode")) { header_change = true; }
						if (this.txtReference.Text != App.Data.PointList.GetString(rs_pt, "PointRefName")) { header_change = true; }
						if (this.ObservationComment != App.Data.PointList.GetString(rs_pt, "Comment")) { header_change = true; }
						if (header_change == true)
						{
							App.Data.PointList.SetString(rs_pt, "PointName", this.txtPointName.Text);
							App.Data.PointList.SetString(rs_pt, "PointGeometry", this.cboGeometry.Text);
							App.Data.PointList.SetString(rs_pt, "DTMAttribute", this.cboAttribute.Text);
							App.Data.PointList.SetInteger(rs_pt, "Zone", this.cboZone.Text);
							App.Data.PointList.SetString(rs_pt, "FeatureCode", this.txtFeature.Text);
							App.Data.PointList.SetString(rs_pt, "PointRefName", this.txtReference.Text);
							App.Data.PointList.SetString(rs_pt, "Comment", this.ObservationComment);
							rs_pt.Update();
						}
						App.Data.CloseAndDispose(rs_pt);
					}
					App.Data.CloseAndDispose(dr_obs);
				}
				if (found_pt == false)
				{
					string tmp_error_msg = "Unable to modify observation.  Could not find point: " + this.txtPointName.Text;
					System.Windows.Forms.MessageBox.Show(tmp_error_msg);
					return false;
				}
			}
			
			// check observation readings table
			SqlCeResultSet rs_read = App.Data.ObservationReadings.CreatePrimaryResultSet(this.LoadedReadingID);
			if (App.Data.Read(rs_read))
			{
				string angle_degrees_string = "";
				string angle_minutes_string = "";
				string angle_seconds_string = "";
				string temp_mode = App.Data.ObservationReadings.GetString(rs_read, "Type");
				// A changed mode counts as a change. The field comparisons below use the stored
				// mode's letters.
				if (this.cboMode.Text != temp_mode)
				{
					reading_change = true;
				}
				if (temp_mode.IndexOf("H") > -1)
				{
					angle_degrees_string = App.Data.ObservationReadings.GetString(rs_read, "HorizDeg");
					angle_minutes_string = App.Data.ObservationReadings.GetString(rs_read, "HorizMin");
					angle_seconds_string = App.Data.ObservationReadings.GetString(rs_read, "HorizSec");
					// Stored values are formatted as PageLoad formats them, so an untouched field
					// compares equal to its display text.
					if (this.txtHorizontal.Text != App.FormatMethods.GetValidAngleDisplay(angle_degrees_string + " " + angle_minutes_string + " " + angle_seconds_string))
					{
						reading_change = true;
					}
				}
				if (temp_mode.IndexOf("V") > -1)
				{
					angle_degrees_string = App.Data.ObservationReadings.GetString(rs_read, "VertDeg");
					angle_minutes_string = App.Data.ObservationReadings.GetString(rs_read, "VertMin");
					angle_seconds_string = App.Data.ObservationReadings.GetString(rs_read, "VertSec");
					if (this.txtZenith.Text != App.FormatMethods.GetValidAngleDisplay(angle_degrees_string + " " + angle_minutes_string + " " + angle_seconds_string))
					{
						reading_change = true;
					}
				}
				if (temp_mode.IndexOf("D") > -1)
				{
					string distance = App.Data.ObservationReadings.GetString(rs_read, "Distance");
					string dist_type = App.Data.ObservationReadings.GetString(rs_read, "DistanceType");
					if (this.txtDistance.Text != App.FormatMethods.DisplayDistanceAndType(distance + dist_type, 3, "S"))
					{
						reading_change = true;
					}
				}
				if ((int)this.updnPosition.Value != App.Data.ObservationReadings.GetInt32(rs_read, "PositionNo"))
				{
					reading_change = true;
				}
				if (this.cboTelescopeFace.Text != App.Data.ObservationReadings.GetString(rs_read, "TelescopeOrient"))
				{
					reading_change = true;
				}
				string temp_targ = App.Data.ObservationReadings.GetString(rs_read, "TargetHeight");
				if (this.txtTarget.Text != App.FormatMethods.DisplayDistanceAndType(temp_targ, 3))
				{
					reading_change = true;
				}
				string temp_dist = App.Data.ObservationReadings.GetString(rs_read, "EccentricDistance");
				// The eccentric distance is compared with its orientation, as PageLoad shows them.
				if (this.txtEccentricity.Text != App.FormatMethods.DisplayDistanceAndType(temp_dist, 3, App.Data.ObservationReadings.GetString(rs_read, "EccentricOrientation")))
				{
					reading_change = true;
				}

				// The Modified flag removes this reading from the repetition and traverse checks,
				// and from then on PageDelete refuses it.
				if (reading_change == true || header_change == true)
				{
					App.Data.ObservationReadings.SetBoolean(rs_read, "Modified", true);
					rs_read.Update();
				}
				App.Data.CloseAndDispose(rs_read);
			}
			// True is returned even when no reading row was found. PageSave then goes on to save
			// with the flags as set.
			return true;
		}
		/// <summary>
		/// Returns one column of the loaded reading as text. If the reading is missing or anything
		/// throws, it returns "".
		/// </summary>
		internal string GetCurrentReadingValue(string column_name)
		{
			string retval = "";
			try
			{
				SqlCeDataReader dr = App.Data.ObservationReadings.CreatePrimaryDataReader(this.LoadedReadingID);
				if (App.Data.Read(dr))
				{
					retval = App.Data.ObservationReadings.GetString(dr, column_name);
					App.Data.CloseAndDispose(dr);
				}
			}
			catch { }
			return retval;
		}
		#endregion
	}
}
