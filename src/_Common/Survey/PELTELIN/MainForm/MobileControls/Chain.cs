/*
 * Drives the chain entry page, which reads fields for chain name, point prefix, feature code,
 * station, point list, attribute and zone from the Chains row whose ID is in LoadedChainID and
 * writes them back to it. Entering a chain name either loads an existing chain (a name ending in a
 * number) or creates a new numbered chain from a letter prefix. Most field exits and combo changes
 * write the page straight back through SaveCurrentRecord. Roll-back and roll-forward walk only
 * rows flagged ActiveEdit and wrap at the ends, and save, increment and delete move the page along
 * that same sequence. SuspendEvents must be set while code fills the combos, so their change
 * handlers do not save half-filled values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.Data.SqlServerCe;
using System.Xml;

using _Common.Survey.PELTELIN.MainForm.MobileControls;

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
	internal partial class Chain : _Common.Survey.MainForm.MobileControls._MobileControl
	{
		/// <summary>
		/// The same object the base receives, held under the PELTELIN application type so Data,
		/// Settings_XML, MainForm and the feature-default helpers are reachable.
		/// </summary>
		protected _Application App;

		/// <summary>
		/// ID of the Chains row the page shows and saves to. "" means nothing has been loaded yet
		/// and "-1" means the page was cleared, and the delete and feature-default paths treat both
		/// as no chain.
		/// </summary>
		internal string LoadedChainID = "";
		/// <summary>
		/// Comment for the loaded chain, kept outside the controls and written to the Comment
		/// column on every SaveCurrentRecord. It is cleared when the feature code changes on
		/// leaving that field, and when PageIncrement starts a new chain.
		/// </summary>
		internal string ChainComment = "";

		/// <summary>
		/// Set while code fills fields, so the combo SelectedIndexChanged handlers skip their
		/// automatic save. Every place that sets it must clear it again, or the combos stop saving.
		/// </summary>
		private bool SuspendEvents = false;
		/// <summary>
		/// Set just before the feature code builder is opened by a '-' key. The next feature-field
		/// LostFocus sees it, clears it and skips the feature-default prompt.
		/// </summary>
		private bool InFCB = false;
		/// <summary>
		/// Chain name held while the name field is blanked for typing. It is put back on leave if
		/// nothing was typed.
		/// </summary>
		private string SavedChainName = "";
		/// <summary>
		/// Point-list text as it was on entering the list field, before the comma is added.
		/// UpdatePointList puts it back when validation throws.
		/// </summary>
		private string TempList = "";
		/// <summary>
		/// Feature code recorded on entering the feature field, or by the F key. It is compared on
		/// leave to tell whether the code changed, and it is reset to "" on every leave of that
		/// field.
		/// </summary>
		private string CurrentFC = "";
		/// <summary>
		/// Code typed in the feature field before ValidateFeatureCode ran, or taken from
		/// App.FC_AliasValue. It is kept only when validation returned a different code, and it
		/// then replaces the field text in the feature-default lookups. It is cleared once defaults
		/// are applied.
		/// </summary>
		private string AliasFC_Temp = "";

		/// <summary>
		/// Takes the same application object as the base control and keeps it typed as the PELTELIN
		/// application so its chain, feature and data members can be reached.
		/// </summary>
		internal Chain(_Application app)
			: base(app)
		{
			App = app;

			InitializeComponent();

			this.AutoScaleMode = AutoScaleMode.Inherit;

			// The chain name is capped at 8 characters, the same limit GetNextChainName uses when
			// it builds a numbered name, so generated names fit the field.
			this.txtPoint.MaxLength = 8;
			this.txtChainName.MaxLength = 8;
			this.txtFeature.MaxLength = 18;
			this.txtStation.MaxLength = 10;
			this.txtList.MaxLength = 75;

			// Both combo handlers are wired here rather than in the designer, and each saves the
			// record unless SuspendEvents is set.
			this.cboAttribute.SelectedIndexChanged += new EventHandler(this.cboAttribute_SelectedIndexChanged);
			this.cboZone.SelectedIndexChanged += new EventHandler(this.cboZone_SelectedIndexChanged);

			this.SetStandardControlEvents();
		}

		#region NEW FEATURE METHODS


		/// <summary>
		/// Fills the attribute and zone combos from comma-separated settings nodes; for example
		/// "1,2,3" gives the items "1", "2" and "3". Items are not trimmed, so a space after a
		/// comma stays in the item text, and they are added to whatever the combos already hold.
		/// </summary>
		internal override void InitializeControl()
		{

			string[] values = { "" };

			values = this.App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/Chain/Attribute").InnerText.Split(',');
			foreach (string v in values)
			{
				this.cboAttribute.Items.Add(v);
			}

			values = this.App.Settings_XML.SelectSingleNode("/EFBMetaData/HandheldForms/Chain/Zone").InnerText.Split(',');
			foreach (string v in values)
			{
				this.cboZone.Items.Add(v);
			}
		}

		/// <summary>
		/// Clears the base comment and also ChainComment, so the next save writes an empty Comment
		/// column.
		/// </summary>
		internal override void ClearComment()
		{
			base.ClearComment();

			this.ChainComment = "";
		}

		internal override void Activate(bool set_focus)
		{

			base.Activate(set_focus);
		}

		/// <summary>
		/// Keeps the user out of the other fields until a chain name exists. Focusing anything
		/// other than the message bar, the name field, the feature field or the builder button
		/// while the name is blank sends focus back to the message bar with an error. The steps
		/// below then prepare the focused field before the base handler runs.
		/// </summary>
		protected override void Control_GotFocus(object sender, EventArgs e)
		{
			if (txtMessageBar.Focused == false &&
				txtChainName.Focused == false &&
				txtFeature.Focused == false &&
				btnFeatureCodeBuilder.Focused == false)
			{

				if (txtChainName.Text.Trim() == "")
				{
					this.MessageBarErrorMessage = "No Chain Name!";
					txtMessageBar.Focus();
					return;
				}
			}


			if (txtChainName.Focused == true)
			{
				// The name field is emptied so a new name is typed from scratch. Control_LostFocus
				// puts SavedChainName back if the field is left blank.
				this.SavedChainName = txtChainName.Text;
				txtChainName.Text = "";
			}

			if (txtFeature.Focused == true)
			{
				// Recorded only if not already set, for example by the F key, so the code from
				// before editing survives until LostFocus compares it.
				if (this.CurrentFC == "")
				{
					string fc = "";
					string desc = "";

					// Only the code output is kept; the description output is discarded.
					this.App.FormatMethods.ParseFeatureDescription(txtFeature.Text, out fc, out desc);
					this.CurrentFC = fc;
				}
			}

			if (txtList.Focused == true)
			{
				// A comma is appended and the caret moved to the end, so the next entry follows
				// the existing list. For example, "1-5" becomes "1-5," with the caret at 4.
				// LostFocus strips a trailing comma again.
				this.TempList = txtList.Text;
				if (txtList.Text.Trim() != "")
					txtList.Text += ",";
				txtList.SelectionStart = txtList.Text.Length;
				txtList.SelectionLength = 0;
			}

			base.Control_GotFocus(sender, e);
		}

		/// <summary>
		/// Commits the field being left. Most cases end by writing the page back with
		/// SaveCurrentRecord(false), while the name field instead loads or creates a chain.
		/// </summary>
		protected override void Control_LostFocus(object sender, EventArgs e)
		{
			Control c = sender as Control;
			if (c == null)
				return;

			switch (c.Name)
			{
				// Leaving the field blank puts the saved name back; otherwise the typed name is
				// entered, which clears SavedChainName.
				case "txtChainName":
					{
						if (this.SavedChainName != "" && this.txtChainName.Text.Trim() == "")
						{
							this.txtChainName.Text = this.SavedChainName;
							this.SavedChainName = "";
							return;
						}

						this.EnteredNewChainName();
						break;
					}
				case "txtPoint":
					{
						// The prefix is saved and then the row is reloaded, so the field shows
						// what the database holds. For example, after the duplicate-prefix check
						// rejects a new prefix, the earlier one shows again.
						this.SaveCurrentRecord(false);
						this.PageLoad(this.LoadedChainID);
						break;
					}
				case "txtFeature":
					{
						string sss = this.txtFeature.Text;
						string code = "";
						string desc = "";

						App.FormatMethods.ParseFeatureDescription(sss, out code, out desc);

						bool features_changed = false;
						// A change counts only when a code was recorded on entry. For example,
						// "EP" recorded and "CL" now typed sets features_changed, while an empty
						// recorded code never does.
						if (this.CurrentFC != code && this.CurrentFC != "")
						{
							features_changed = true;
						}
						this.CurrentFC = "";
						// Held so that, if validation substitutes a different code, the typed code
						// can still drive the feature-default lookups.
						this.AliasFC_Temp = code;


						// ValidateFeatureCode can rewrite sss through ref. "C" is the feature type
						// used for chains throughout this page.
						if (this.ValidateFeatureCode("C", ref sss))
						{
							App.FormatMethods.ParseFeatureDescription(sss, out code, out desc);
							// The same code before and after validation means nothing was
							// substituted, so the field text itself is used for the lookups.
							if (this.AliasFC_Temp == code)
								this.AliasFC_Temp = "";

							this.txtFeature.Text = sss;

							if (features_changed)
								this.ChainComment = "";

							// Leaving the field for the builder opened by '-' must not prompt now,
							// so the flag is consumed here.
							if (this.InFCB)
							{
								this.InFCB = false;
								return;
							}
							else
							{
								if (this.txtFeature.Text == "")
									return;

								// CheckFCUpdatePrompt decides whether to apply feature defaults
								// directly or to show the attribute prompt.
								this.CheckFCUpdatePrompt();
							}
						}
						else
						{
							// For an invalid code, the field is blanked and the blank is saved,
							// and any builder flag or alias is dropped.
							if (this.InFCB)
								this.InFCB = false;
							this.AliasFC_Temp = "";
							this.txtFeature.Text = "";

							this.SaveCurrentRecord(false);
						}
					}
					break;

				case "txtStation":
					{
						// Trimmed first, so a blank-only entry skips validation and is saved as
						// empty. ValidateStation can rewrite the text through ref, and a station
						// that fails is blanked rather than kept.
						txtStation.Text = txtStation.Text.Trim();

						string xxx = txtStation.Text;

						if (xxx != "")
						{
							if (ValidateStation(ref xxx))
							{
								txtStation.Text = xxx;
							}
							else
							{
								txtStation.Text = "";
							}
						}

						this.SaveCurrentRecord(false);
					}
					break;

				case "txtList":
					{
						// Removes the comma added on focus: "1-5," becomes "1-5", and a lone ","
						// becomes "".
						if (txtList.Text.EndsWith(","))
						{
							if (txtList.Text.Length > 1)
								txtList.Text = txtList.Text.Substring(0, txtList.Text.Length - 1);
							else
								txtList.Text = "";
						}

						// Runs before the save, so the validated list, not the raw text, is
						// written.
						this.UpdatePointList();

						this.SaveCurrentRecord(false);
					}
					break;
			}
		}

		/// <summary>
		/// Returns true when any feature default differs from what the page shows, so the user
		/// should be asked before the page is overwritten. A default counts only if it is
		/// non-empty, and the comparisons ignore case.
		/// </summary>
		private bool RequirePrompts()
		{
			string fc_type = "C";
			bool return_value = false;

			// The feature key is the alias when one is held, otherwise the field text up to its
			// first dash; for example "EP-EDGE" gives "EP". Text with no dash, or with a dash at
			// index 0, is used whole.
			string FC = "";
			if (this.AliasFC_Temp != "")
			{
				FC = this.AliasFC_Temp;
			}
			else
			{
				FC = this.txtFeature.Text;
				int dash = FC.IndexOf("-");
				if (dash > 0)
					FC = FC.Substring(0, dash);
			}

			// Restores FC_AliasValue to its value from before the point_prefix lookup, so any
			// change that lookup makes to it is undone before the next lookups.
			string alias_fc = this.App.FC_AliasValue;
			string prefix = this.App.GetAttributeFromFeature("point_prefix", FC, fc_type);
			this.App.FC_AliasValue = alias_fc;
			string att = this.App.GetAttributeFromFeature("dtm_attrib", FC, fc_type);
			string zone = this.App.GetAttributeFromFeature("zone", FC, fc_type);

			// The chain name's prefix is its text before the first digit; for example "EP12" gives
			// "EP". A name with no digits, or one starting with a digit, leaves it "", so any
			// non-empty default prefix then differs.
			string ptprefix = "";
			for (int i=0; i<txtChainName.Text.Length; i++)
			{
				if (Char.IsDigit(txtChainName.Text, i) == true)
				{
					ptprefix = txtChainName.Text.Substring(0, i);
					break;
				}
			}

			if (prefix.Length > 0)
			{
				if (prefix.ToUpper() != ptprefix.ToUpper())
					return_value = true;
			}
			if (att.Length > 0)
			{
				if (att.ToUpper() != this.cboAttribute.Text.ToUpper())
					return_value = true;
			}
			if (zone.Length > 0)
			{
				if (zone.ToUpper() != this.cboZone.Text.ToUpper())
					return_value = true;
			}

			return return_value;
		}

		/// <summary>
		/// Chooses how feature defaults are applied after a valid feature code. A page with no
		/// name, attribute or zone takes every default ("B"). In CEFB_Mode the prompt is shown only
		/// when RequirePrompts finds a difference; otherwise the page keeps its own values ("K").
		/// </summary>
		internal void CheckFCUpdatePrompt()
		{
			// A pending alias from the application replaces AliasFC_Temp before the lookups use
			// it.
			if (this.App.FC_AliasValue != "")
				this.AliasFC_Temp = this.App.FC_AliasValue;

			if (txtChainName.Text == "" &&
				this.cboAttribute.Text == "" &&
				this.cboZone.Text == "")
			{


				this.UpdateFeatureDefaultValues("B");
				return;
			}

			if (this.App.CEFB_Mode)
			{
				bool prompt = this.RequirePrompts();

				if (prompt)
				{
					this.App.MainForm.ShowFeatureAttribPrompt("Chain");
				}
				else
				{
					this.UpdateFeatureDefaultValues("K");
				}
			}
			else
			{
				this.UpdateFeatureDefaultValues("K");
			}
		}

		/// <summary>
		/// Applies feature defaults by update_type, compared case-insensitively. "B" takes prefix,
		/// attribute and zone from the feature, "P" only the prefix, "A" only attribute and zone,
		/// and "K" or any other value keeps the page's values. Unless a check fails, the fields are
		/// then written back and saved. The prefix step runs EnteredNewChainName, which loads or
		/// creates a chain, so it has to come before the loaded-chain check.
		/// </summary>
		internal void UpdateFeatureDefaultValues(string update_type)
		{

			string fc_type = "C";
			string FC = "";
			if (this.AliasFC_Temp != "")
			{
				FC = this.AliasFC_Temp;
			}
			else
			{
				FC = this.txtFeature.Text;
				int dash = FC.IndexOf("-");
				if (dash > 0)
					FC = FC.Substring(0, dash);
			}

			string new_pfx = this.txtChainName.Text;
			string new_att = this.cboAttribute.Text;
			string new_zone = this.cboZone.Text;
			string new_fc = this.txtFeature.Text;
			string tmp_comment = this.ChainComment;

			if (update_type.ToUpper() == "B" || update_type.ToUpper() == "P")
			{
				new_pfx = this.App.GetAttributeFromFeature("point_prefix", FC, fc_type);
				// A prefix longer than 7 characters leaves no room for a number within the
				// 8-character name, so the update stops here and the pending alias is dropped.
				if (new_pfx.Length > 7)
				{
					this.MessageBarErrorMessage = "Prefix too long!";
					System.Windows.Forms.MessageBox.Show("Prefix too long!");
					this.App.FC_AliasValue = "";
					return;
				}

				txtChainName.Text = new_pfx;

				// EnteredNewChainName can overwrite the feature field and comment, so both are put
				// back afterwards. The comment survives only when no chain was loaded before; for
				// example, LoadedChainID "-1" keeps it, while "42" clears it.
				string tmpfc = this.txtFeature.Text;
				tmp_comment = ChainComment;
				if (this.LoadedChainID != "" && this.LoadedChainID != "-1")
				{
					tmp_comment = "";
				}

				EnteredNewChainName();

				this.txtFeature.Text = tmpfc;
				this.ChainComment = tmp_comment;
			}

			// After the prefix step, a missing chain stops the update. For "A" and "K", this means
			// a chain must already be loaded.
			if (LoadedChainID == "" || LoadedChainID == "-1")
			{
				this.MessageBarErrorMessage = "No Chain Name!";
				System.Windows.Forms.MessageBox.Show("No Chain Name!");
				return;
			}


			if (update_type.ToUpper() == "B" || update_type.ToUpper() == "A")
			{
				new_att = this.App.GetAttributeFromFeature("dtm_attrib", FC, fc_type);
				new_zone = this.App.GetAttributeFromFeature("zone", FC, fc_type);
			}

			// The chosen values are written back. new_fc restores the feature text as it was on
			// entry, so the default lookups never change the code itself.
			cboAttribute.Text = new_att;
			cboZone.Text = new_zone;
			txtFeature.Text = new_fc;
			this.ChainComment = tmp_comment;

			// Alias state is used once and is cleared before the save.
			this.App.FC_AliasValue = "";
			this.AliasFC_Temp = "";

			SaveCurrentRecord(false);
		}

		#endregion NEW FEATURE METHODS

		#region EVENT HANDLING METHODS

		/// <summary>
		/// Handles command keys typed in the message bar, returning true when the key is consumed.
		/// Enter leaves for the switchboard. F1 or J returns to the screen named in
		/// OBSChainBounceBack. Digit keys drive delete, roll back, roll forward, directory,
		/// increment and save.
		/// </summary>
		protected override bool MessageBar_KeyPress(string keychar)
		{

			if (keychar == Convert.ToChar(Keys.Enter).ToString())
			{
				App.OBSChainBounceBack = "";
				App.MainForm.ShowMobileControl("Switchboard", true);
				App.MainForm.LoadDesktopInterfaceItem("Switchboard");

				return true;
			}

			switch (keychar)
			{
				case "F1":
				case "J":
					// Only "HVD" and "SOR" return to an observation record. The value is cleared
					// before navigating, so it is used once. Any other value, including "", leaves
					// the page in place, but the key is still consumed.
					if (this.App.OBSChainBounceBack == "HVD" || this.App.OBSChainBounceBack == "SOR")
					{
						string t1 = this.App.OBSChainBounceBack;
						this.App.OBSChainBounceBack = "";
						this.App.MainForm.LoadInterfaceItem("Observation:ObservationID=" + t1);
						this.App.MainForm.ActivateCurrentMobileControl(true);
					}
					else if (this.App.OBSChainBounceBack == "Setup")
					{
						this.App.OBSChainBounceBack = "";
						this.App.MainForm.LoadInterfaceItem("Setup:SetupID=-1");
						this.App.MainForm.ActivateCurrentMobileControl(true);
					}
					else if (this.App.OBSChainBounceBack == "Taping")
					{
						this.App.OBSChainBounceBack = "";
						this.App.MainForm.LoadInterfaceItem("Taping:SetupID=-1");
						this.App.MainForm.ActivateCurrentMobileControl(true);
					}
					return true;
				case "Q":
					App.MainForm.ShowFeatureCodeBuilder("Chain", "C", this.txtFeature);
					return true;
				case "3":
					PageDelete();
					return true;
				case "4":
					PageRollBack();
					return true;
				case "5":
					PageRollForward();
					return true;
				case "7":
					App.MainForm.ShowChainDirectory();
					return true;
				case "8":
					this.PageIncrement();
					return true;
				case "0":
					PageSave();
					return true;
				case "-":
					{
						// Matches typing '-' in the feature field: the builder opens only in
						// CEFB_Mode when the current code exists as a chain-type code, and InFCB
						// makes the following LostFocus skip the prompt. The key is consumed
						// either way.
						if (App.CEFB_Mode)
						{
							if (App.MainForm.HHFCB.FeatureCodeExists(this.txtFeature.Text, "c"))
							{
								InFCB = true;
								App.MainForm.ShowFeatureCodeBuilder("Chain", "C", this.txtFeature, true);
							}
						}
					}
					return true;
				case "C":
					App.MainForm.ShowComment("Chain", ChainComment);
					return true;
				// Records the current code as the value from before editing. The case then falls
				// through to return false, so this key is not reported as consumed.
				case "F":
					{
						string fc = "";
						string desc = "";
						this.App.FormatMethods.ParseFeatureDescription(this.txtFeature.Text, out fc, out desc);
						this.CurrentFC = fc;
					}
					break;
			}

			return false;

		}

		/// <summary>
		/// Enter in the name field commits the name. Other keys pass through the focused field's
		/// filter of allowed characters: digits and capital letters for the name, and capital
		/// letters only for the point prefix.
		/// </summary>
		protected override void Control_KeyPress(KeyPressEventArgs e)
		{
			if (e.KeyChar == Convert.ToChar(13))
			{
				if (txtChainName.Focused == true)
					this.EnteredNewChainName();
				return;
			}

			if (txtChainName.Focused == true)
			{
				this.TextBox_KeyPress_Filtered(txtChainName, e, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");
				return;
			}
			else if (txtPoint.Focused == true)
			{
				this.TextBox_KeyPress_Filtered(txtPoint, e, "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
				return;
			}
			else if (txtFeature.Focused == true)
			{
				this.TextBox_KeyPress_FeatureCode(txtFeature, e);
				// The '-' is checked after the feature-code filter has seen the key, and it is
				// marked handled when the builder opens.
				if (e.KeyChar == '-' &&
					App.CEFB_Mode &&
					App.MainForm.HHFCB.FeatureCodeExists(this.txtFeature.Text, "c"))
				{
					InFCB = true;
					App.MainForm.ShowFeatureCodeBuilder("Chain", "C", this.txtFeature, true);
					e.Handled = true;
				}
				return;
			}
			else if (txtStation.Focused == true)
			{
				this.TextBox_KeyPress_Filtered(txtStation, e, FILTER_STATION);
				return;
			}
			else if (txtList.Focused == true)
			{
				this.TextBox_KeyPress_Filtered(txtList, e, FILTER_CHAIN_LIST);
			}

		}

		/// <summary>
		/// Applies each focused field's character set again whenever its text changes, using the
		/// same sets as Control_KeyPress.
		/// </summary>
		protected override void TextBox_TextChanged(object sender, EventArgs e)
		{

			if (txtChainName.Focused == true)
			{
				this.TextBox_TextChanged_Filtered(txtChainName, "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ");
				return;
			}
			else if (txtPoint.Focused == true)
			{
				this.TextBox_TextChanged_Filtered(txtPoint, "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
				return;
			}
			else if (txtFeature.Focused == true)
			{
				this.TextBox_TextChanged_FeatureCode(txtFeature);
				return;
			}
			else if (txtStation.Focused == true)
			{
				this.TextBox_TextChanged_Filtered(txtStation, FILTER_STATION);
				return;
			}
			else if (txtList.Focused == true)
			{
				this.TextBox_TextChanged_Filtered(txtList, FILTER_CHAIN_LIST);
			}
		}

		#endregion EVENT HANDLING METHODS

		#region BROWSER METHODS

		/// <summary>
		/// Fills the page from the Chains row with the given ID. LoadedChainID is blanked first, so
		/// a failed read leaves no stale ID, and ClearCurrentPage then sets it to "-1". On success,
		/// the ID is set before the fields.
		/// </summary>
		internal void PageLoad(string chain_id)
		{
			try
			{
				LoadedChainID = "";
				SqlCeDataReader rec = App.Data.Chains.CreatePrimaryDataReader(chain_id);
				if (App.Data.Read(rec) == false)
				{
					this.ClearCurrentPage();
					return;
				}

				LoadedChainID = chain_id;

				// Suspends the combo handlers, so setting attribute and zone does not save a
				// half-filled page.
				SuspendEvents = true;

				txtPoint.Text = App.Data.Chains.GetString(rec, "PointPrefix");
				txtChainName.Text = App.Data.Chains.GetString(rec, "Name");

				double station = App.Data.Chains.GetDouble(rec, "Station", 0);
				txtStation.Text = App.FormatMethods.ConvertStationValueToText(station);

				cboAttribute.Text = App.Data.Chains.GetString(rec, "Attribute");
				cboZone.Text = App.Data.Chains.GetString(rec, "Zone");
				txtFeature.Text = App.Data.Chains.GetString(rec, "FeatureCode");
				ChainComment = App.Data.Chains.GetString(rec, "Comment");

				// create a safe chain list (using safeshorthand function)
				bool duplicates_removed = false;
				string chain_list = App.Data.Chains.GetString(rec, "ShorthandList");
				// The stored list is validated again on load, and the duplicates_removed result is
				// not reported here.
				txtList.Text = App.GetValidatedShorthandChainList(chain_list, out duplicates_removed);

				SuspendEvents = false;

				App.Data.CloseAndDispose(rec);
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}

		}

		/// <summary>
		/// Saves the page and finishes the chain. Name, point list and feature code must be
		/// non-empty, and the active segment must have a header row. SaveCurrentRecord(true) also
		/// clears ActiveEdit and PointPrefix, so the chain leaves the roll sequence.
		/// </summary>
		internal override void PageSave()
		{
			string location = "Save Initialize";

			try
			{
				string seg_id = this.App.ActiveSegmentID;
				string orig_chain_id = LoadedChainID;

				// location names the step reached, so the exception log records where a failure
				// happened.
				location = "Validation 1";
				// validate chain name
				string new_name = txtChainName.Text.Trim();
				if (new_name == "")
				{
					this.SetMessageBarText("No Chain Name!");
					return;
				}

				location = "Validation 2";
				// validate chain list
				string new_list = txtList.Text.Trim();
				if (new_list == "")
				{
					this.SetMessageBarText("No Point List!");
					return;
				}

				location = "Validation 3";
				// validate feature code
				string new_fc = txtFeature.Text.Trim();
				if (new_fc == "")
				{
					this.SetMessageBarText("No Feature Code!");
					return;
				}

				// make sure there is a header row
				location = "Validation 4";
				SqlCeDataReader hdr = App.Data.Segments.CreatePrimaryDataReader(seg_id);
				if (App.Data.Read(hdr) == false)
				{
					this.SetMessageBarText("ERROR No Header!");
					return;
				}
				App.Data.CloseAndDispose(hdr);

				// save to mod
				location = "Save Call";
				// On a false result, the save path has already reported the problem itself.
				if (!SaveCurrentRecord(true))
					return;


				// need to reload and clear
				this.SetMessageBarText("Saved");

				string copy_chain_id = LoadedChainID;

				location = "Screen Reload";
				// The saved chain is no longer ActiveEdit, so the roll-forward lands on the first
				// active chain; for example, with A and B active, saving B moves to A. If no chain
				// is active, the ID stays the same and the page is cleared.
				PageRollForward();
				if (copy_chain_id == LoadedChainID)
				{
					ClearCurrentPage();  // this should be the last one
				}

			}
			catch (Exception ex)
			{
				try
				{
					this.App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "Chain", "PageSave", location);
					System.Windows.Forms.MessageBox.Show(ex.Message);

				}
				catch (Exception ex2)
				{
					System.Windows.Forms.MessageBox.Show("Exception in error handling: " + ex2.Message);
				}
			}
		}

		/// <summary>
		/// Writes the page's fields to the Chains row for LoadedChainID and returns true only after
		/// the row update succeeds. A point prefix already held by another ActiveEdit chain blocks
		/// the save. Once the row is committed, the name and feature defaults are registered with
		/// the application.
		/// </summary>
		internal bool SaveCurrentRecord(bool clear_active_status)
		{

			string location = "Record Save Initialize";
			bool saved = false;
			try
			{
				// The duplicate check uses the ID found for the typed name, while the write goes
				// to LoadedChainID's row. An unknown name gives "-1".
				string id = this.GetChainIdFromChainName(txtChainName.Text.Trim());

				location = "Duplicate Prefix Check";
				bool TruePointCheck = this.DuplicateChainPrefixes(id);
				// A false result means another active chain holds this point prefix, so the field
				// is cleared and nothing is written. This early return also skips the desktop
				// reload at the end.
				if (TruePointCheck == false)
				{
					txtPoint.Text = "";
					this.MessageBarErrorMessage = "ERROR Duplicate Point Prefixes!";
					return false;
				}

				// PageLoading stays true while the row is written, and it is cleared on each exit
				// path below.
				App.MainForm.PageLoading = true;
				string now = System.DateTime.Now.ToString();

				location = "Save Existing Chain";

				SqlCeResultSet rec = App.Data.Chains.CreatePrimaryResultSet(LoadedChainID);
				if (App.Data.Read(rec) == false)
				{
					App.Data.CloseAndDispose(rec);
					App.MainForm.PageLoading = false;
					this.SetMessageBarText("ERROR Not Saved!");
					return false;
				}

				location = "Set Values.";
				App.Data.Chains.SetInteger(rec, "Segment_ID", this.App.ActiveSegmentID);
				App.Data.Chains.SetString(rec, "PointPrefix", txtPoint.Text);
				App.Data.Chains.SetString(rec, "Name", txtChainName.Text);
				App.Data.Chains.SetDouble(rec, "Station", App.FormatMethods.ConvertStationTextToValue(txtStation.Text));
				App.Data.Chains.SetString(rec, "Attribute", cboAttribute.Text);
				App.Data.Chains.SetInteger(rec, "Zone", cboZone.Text);
				App.Data.Chains.SetString(rec, "FeatureCode", txtFeature.Text);

				// ActiveEdit follows the point prefix: a non-empty prefix puts the chain in the
				// roll sequence, and an empty one takes it out.
				if (txtPoint.Text.Trim().Length > 0)
				{
					App.Data.Chains.SetBoolean(rec, "ActiveEdit", true);
				}
				else
				{
					App.Data.Chains.SetBoolean(rec, "ActiveEdit", false);
				}

				location = "Save Chain Lists";
				if (txtPoint.Text.Trim().Length > 0)
				{
					App.Data.Chains.SetString(rec, "ShorthandList", txtList.Text);
					App.Data.Chains.SetString(rec, "ExpandedList", App.GetExpandedChainList(txtList.Text));
				}
				else
				{
					// Without a point prefix, leading and trailing commas and spaces are trimmed;
					// for example " 1-5, " becomes "1-5". The expanded list is built from the same
					// text that is stored.
					char[] unwanted = { ',', ' ' };

					App.Data.Chains.SetString(rec, "ShorthandList", txtList.Text.Trim(unwanted));
					App.Data.Chains.SetString(rec, "ExpandedList", App.GetExpandedChainList(txtList.Text.Trim(unwanted)));
				}

				location = "Save Comments";
				App.Data.Chains.SetString(rec, "Comment", this.ChainComment);



				// Finishing a chain overrides the values set above: it is taken out of the roll
				// sequence, and its point prefix is released for other chains.
				if (clear_active_status)
				{
					App.Data.Chains.SetBoolean(rec, "ActiveEdit", false);
					App.Data.Chains.SetString(rec, "PointPrefix", "");
				}


				location = "Commit Changes";
				rec.Update();
				App.Data.CloseAndDispose(rec);
				saved = true;

				location = "Add Chains Name";

				App.MainForm.PageLoading = false;
				// Runs only after the row is committed, so a failed write never registers the name
				// or the defaults.
				this.App.AddChainName(this.txtChainName.Text);

				location = "Add to Feature Default List.";
				this.App.AddFeatureDefaultValues(
					this.txtFeature.Text,
					"C",
					this.txtChainName.Text,
					"",
					this.cboAttribute.Text,
					this.cboZone.Text);

			}
			catch (Exception ex)
			{
				App.MainForm.PageLoading = false;
				try
				{
					this.App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "Chain", "SaveCurrentRecord", location);
					System.Windows.Forms.MessageBox.Show(ex.Message);
				}
				catch (Exception ex2)
				{
					System.Windows.Forms.MessageBox.Show("Exception in error handling: " + ex2.Message);
				}
			}

			// Runs after a success or a caught exception, but not after the early returns above.
			App.MainForm.ReloadDesktopInterfaceItem();
			return saved;

		}


		/// <summary>
		/// Deletes the loaded chain after a Yes answer and moves to the next active chain. The
		/// roll-forward runs before the delete, so the next ID is known while this row still
		/// exists. An unchanged ID means no other chain is active, and the page goes to the
		/// switchboard and an empty chain page instead.
		/// </summary>
		internal override void PageDelete()
		{
			if (LoadedChainID == "" || LoadedChainID == "-1")
			{
				this.SetMessageBarText("No Record Selected!");
				return;
			}

			DialogResult dr = System.Windows.Forms.MessageBox.Show("Do you want to delete this record?", "Delete?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if (dr != DialogResult.Yes)
				return;

			string begin_id = LoadedChainID;

			PageRollForward();

			bool reload_last = false;
			if (begin_id == LoadedChainID)
				reload_last = true;

			SqlCeResultSet rec = App.Data.Chains.CreatePrimaryResultSet(begin_id);
			if (App.Data.Read(rec) == true)
			{
				rec.Delete();
		
				App.Data.CloseAndDispose(rec);

				App.MainForm.LoadInterface();

				string xxx;
				if (reload_last)
				{
					this.ClearCurrentPage();
					App.MainForm.ShowMobileControl("Switchboard", true);
					App.MainForm.LoadDesktopInterfaceItem("Switchboard");
					App.MainForm.PreviousIdTag_Chain = "";
					xxx = "Chain:ChainID=-1";
					App.MainForm.LoadInterfaceItem(xxx);
					App.MainForm.ActivateCurrentMobileControl(true);

				}
				else
				{
					xxx = "Chain:ChainID=" + LoadedChainID;
					App.MainForm.LoadInterfaceItem(xxx);
					App.MainForm.ActivateCurrentMobileControl(true);
				}
			}
		}

		/// <summary>
		/// Saves and finishes the current chain, then starts a new numbered chain with the same
		/// letter prefix. Point prefix, attribute, zone and feature code carry over, while station,
		/// list and comment start empty. For example, saving "EP12" creates the next chain from
		/// prefix "EP".
		/// </summary>
		internal override void PageIncrement()
		{
			try
			{
				// validate chain name
				string new_name = txtChainName.Text.Trim();
				if (new_name == "")
				{
					SetMessageBarText("No Chain Name!");
					return;
				}

				// validate chain list
				string new_list = txtList.Text.Trim();
				if (new_list == "")
				{
					SetMessageBarText("No Point List!");
					return;
				}

				// validate feature code
				string new_fc = txtFeature.Text.Trim();
				if (new_fc == "")
				{
					SetMessageBarText("No Feature Code!");
					return;
				}

				// make sure there is a header row
				SqlCeDataReader hdr = App.Data.Segments.CreatePrimaryDataReader(this.App.ActiveSegmentID);
				if (App.Data.Read(hdr) == false)
				{
					SetMessageBarText("ERROR No Header!");
					return;
				}
				App.Data.CloseAndDispose(hdr);

				// save to mod
				this.SaveCurrentRecord(true);

				// need to reload and clear
				this.SetMessageBarText("Saved");

				// Jump to New Page
				string tmp = "";
				// The prefix is the name's leading letters up to the first non-letter: "EP12"
				// gives "EP" and "12A" gives "". An empty prefix makes EnteredNewChainName clear
				// the page.
				foreach (char c in txtChainName.Text.ToCharArray())
				{
					if (Char.IsLetter(c) == false) break;
					tmp += c;
				}

				// More than 7 letters leaves no room for a number within 8 characters, so no new
				// chain is started.
				if (tmp.Length > 7)
					return;

				this.SuspendEvents = true;

				string saved_point_value = txtPoint.Text;
				string saved_att = cboAttribute.Text;
				string saved_zone = cboZone.Text;
				string saved_fc = txtFeature.Text;
				// Only the code before the first dash carries over: "EP-EDGE" gives "EP", and a
				// leading dash gives "".
				int dash = saved_fc.IndexOf("-");
				if (dash > -1)
				{
					if (dash > 0)
						saved_fc = saved_fc.Substring(0, dash);
					else
						saved_fc = "";
				}

				ChainComment = "";

				txtChainName.Text = tmp;
				// Events are enabled for EnteredNewChainName and suspended again while the carried
				// values are put back, so the combos do not save before the final
				// SaveCurrentRecord.
				this.SuspendEvents = false;
				EnteredNewChainName();
				this.SuspendEvents = true;

				txtPoint.Text = saved_point_value;
				cboAttribute.Text = saved_att;
				cboZone.Text = saved_zone;
				txtFeature.Text = saved_fc;
				txtStation.Text = "";
				txtList.Text = "";

				// The carried point prefix makes the new chain ActiveEdit. The previous chain
				// released that prefix with SaveCurrentRecord(true), so it no longer blocks the
				// duplicate check.
				this.SaveCurrentRecord(false);

				this.SuspendEvents = false;
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Moves to the ActiveEdit chain before the loaded one in reader order, wrapping to the
		/// last when the loaded chain is first or not active. For example, with A, B and C active,
		/// B loads A and A loads C. With only one active chain, that same chain is reloaded.
		/// </summary>
		internal override void PageRollBack()
		{
			string id = "";
			string last_id = "";

			if (LoadedChainID == "")
				return;

			SqlCeDataReader rec = App.Data.Chains.CreatePrimaryDataReader();
			if (rec == null)
				return;

			while (rec.Read())
			{
				if (App.Data.Chains.GetBoolean(rec, "ActiveEdit") == true)
				{
					id = App.Data.Chains.GetString(rec, "ID");
					// A match with no earlier active row does not stop the scan, so last_id ends
					// as the last active row, which gives the wrap-around.
					if (id == LoadedChainID && last_id != "")
						break;

					last_id = id;
				}
			}

			App.Data.CloseAndDispose(rec);

			if (last_id != "")
			{
				string xxx = "Chain:ChainID=" + last_id;
				App.MainForm.LoadInterfaceItem(xxx);
				App.MainForm.ActivateCurrentMobileControl(true);
			}
		}

		/// <summary>
		/// Moves to the ActiveEdit chain after the loaded one in reader order, falling back to the
		/// first active chain when the loaded one is last or not active. For example, with A, B and
		/// C active, C loads A. Nothing loads when no chain is active.
		/// </summary>
		internal override void PageRollForward()
		{
			string id = "";
			string first_id = "";
			string next_id = "";

			if (LoadedChainID == "")
				return;

			SqlCeDataReader rec = App.Data.Chains.CreatePrimaryDataReader();
			if (rec == null)
				return;

			bool found = false;

			while (rec.Read())
			{
				if (App.Data.Chains.GetBoolean(rec, "ActiveEdit") == true)
				{
					id = App.Data.Chains.GetString(rec, "ID");

					if (first_id == "")
						first_id = id;

					// found is tested before the match, so the row after the loaded chain is
					// taken, not the loaded chain itself.
					if (found)
					{
						next_id = id;
						break;
					}

					if (id == LoadedChainID)
						found = true;
				}
			}

			App.Data.CloseAndDispose(rec);

			if (next_id == "")
				next_id = first_id;

			if (next_id != "")
			{
				string xxx = "Chain:ChainID=" + next_id;
				App.MainForm.LoadInterfaceItem(xxx);
				App.MainForm.ActivateCurrentMobileControl(true);
			}
		}


		#region MODIFIER METHODS

		/// <summary>
		/// Blanks every field and sets LoadedChainID to "-1" with events suspended, so clearing the
		/// combos triggers no save.
		/// </summary>
		private void ClearCurrentPage()
		{
			this.SuspendEvents = true;

			LoadedChainID = "-1";
			this.txtChainName.Text = "";
			this.txtPoint.Text = "";
			this.txtFeature.Text = "";
			this.txtStation.Text = "";
			this.txtList.Text = "";
			this.cboAttribute.SelectedIndex = -1;
			this.cboZone.SelectedIndex = -1;

			ChainComment = "";

			this.SuspendEvents = false;

		}

		// this method creates a new record and defaults all the values 
		// to the last value for the prefix
		private void CreateNewRecord(string chain_name_prefix)
		{
			string new_id = "";
			try
			{
				// get next chain name
				string new_chain_name = GetNextChainName(chain_name_prefix);
				// GetNextChainName returns "" when the numbered name would exceed 8 characters,
				// and then no record is created.
				if (new_chain_name == "")
				{
					SetMessageBarText("Invalid Chain Name!");
					return;
				}

				this.SuspendEvents = true;

				// get the defaults for the new chain and enter them.
				App.MainForm.PageLoading = true;

				try
				{
					// Defaults come from the stored feature-defaults list for this prefix and type
					// "C". Failing that, they come from the first chain-type feature code in the
					// settings XML whose point_prefix equals the prefix. A failure in either
					// lookup is ignored, and the fields keep their current text.
					SqlCeDataReader rec = App.Data.FeatureDefaultsList.CreateDataReader("IDX_PrefixAndType", chain_name_prefix, "C");
					if (App.Data.Read(rec))
					{
						this.cboAttribute.Text = App.Data.FeatureDefaultsList.GetString(rec, "DTMAttribute");
						this.cboZone.Text = App.Data.FeatureDefaultsList.GetInt32(rec, "Zone").ToString().Trim();
						this.txtFeature.Text = App.Data.FeatureDefaultsList.GetString(rec, "FeatureCode");

						App.Data.CloseAndDispose(rec);
					}
					else
					{
						XmlNode fcnd = this.App.Settings_XML.SelectSingleNode("EFBMetaData/FeatureCodes");
						foreach (XmlNode nd in fcnd)
						{
							if (nd.Attributes["point_prefix"].Value == chain_name_prefix &&
								nd.Attributes["fc_type"].Value.ToUpper().Trim() == "C")
							{
								try
								{
									this.cboAttribute.Text = nd.Attributes["dtm_attrib"].Value;
									this.cboZone.Text = nd.Attributes["zone"].Value;
									this.txtFeature.Text = nd.Attributes["feature"].Value;
								}
								catch
								{
								} //ignore

								break;
							}
						}
					}
				}
				catch
				{
				} //ignore



				// The new row starts inactive, and an empty combo selection is replaced by the
				// first item. Insert positions the result set on the new row, so its generated ID
				// can be read back.
				SqlCeResultSet rec2 = App.Data.Chains.CreatePrimaryResultSet();

				SqlCeUpdatableRecord insert_rec = rec2.CreateRecord();

				App.Data.Chains.SetString(insert_rec, "Name", new_chain_name);
				App.Data.Chains.SetInteger(insert_rec, "Segment_ID", this.App.ActiveSegmentID);
				App.Data.Chains.SetBoolean(insert_rec, "ActiveEdit", false);
				if (this.cboAttribute.SelectedIndex < 0 && this.cboAttribute.Items.Count > 0) this.cboAttribute.SelectedIndex = 0;
				App.Data.Chains.SetString(insert_rec, "Attribute", cboAttribute.Text);
				if (this.cboZone.SelectedIndex < 0 && this.cboZone.Items.Count > 0) this.cboZone.SelectedIndex = 0;
				App.Data.Chains.SetInteger(insert_rec, "Zone", cboZone.Text);
				App.Data.Chains.SetString(insert_rec, "FeatureCode", txtFeature.Text);

				rec2.Insert(insert_rec, DbInsertOptions.PositionOnInsertedRow);

				new_id = App.Data.Chains.GetString(rec2, "ID");

				App.Data.CloseAndDispose(rec2);
			}
			catch
			{
			}

			// If anything above failed, new_id is "" and PageLoad clears the page. Focus moves to
			// the message bar either way.
			this.PageLoad(new_id);
			App.MainForm.LoadDesktopInterface();
			App.MainForm.LoadDesktopInterfaceItem("Chain:ChainID=" + new_id);


			this.MessageBarErrorMessage = "New Chain Name";
			this.txtMessageBar.Focus();


			App.MainForm.PageLoading = false;
			this.SuspendEvents = false;

		}

		/// <summary>
		/// Builds the next numbered name for a prefix from NextNumber in that prefix's ChainNames
		/// row, using 0 when no row is found or the read fails. For example, "EP" with NextNumber
		/// 12 gives "EP13", and an unknown "EP" gives "EP1". A result over 8 characters, such as
		/// "ABCDEFG10", comes back as "".
		/// </summary>
		private string GetNextChainName(string chain_prefix)
		{
			int cur = 0;
			SqlCeResultSet tmp;
			try
			{
				tmp = this.App.Data.ChainNames.CreateResultSet("IDX_Prefix", new object[] { chain_prefix });
				if (tmp != null)
				{
					if (tmp.Read())
					{
						cur = App.Data.ChainNames.GetInt32(tmp, "NextNumber");
					}
				}

				App.Data.CloseAndDispose(tmp);
			}
			catch
			{ }

			int next = cur + 1;

			string next_name = chain_prefix + next.ToString();

			if (next_name.Length > 8)
				next_name = "";

			return next_name;

		}

		/// <summary>
		/// Acts on the trimmed, upper-cased name. A blank name clears the page. A name ending in a
		/// number loads that existing chain and marks it ActiveEdit. Any other text is taken as a
		/// prefix, and a new numbered chain is created from it.
		/// </summary>
		private void EnteredNewChainName()
		{

			this.SavedChainName = "";

			string target_name = txtChainName.Text.Trim().ToUpper();

			// if there is not chain name, clear the rest of the page
			// and make some parts read-only
			if (target_name == "")
			{
				this.ClearCurrentPage();
				return;
			}

			if (this.TextEndsInNumber(target_name))
			{
				string id = this.GetChainIdFromChainName(target_name);
				// For an unknown name, the page is reloaded from LoadedChainID, putting the
				// previous chain's fields back.
				if (id == "-1")
				{
					this.PageLoad(LoadedChainID);
					this.MessageBarErrorMessage = "Does not exist!";

					return;
				}

				this.SetChainToActiveEdit(id);
				PageLoad(id);
			}
			else
			{
				// The message is set, but CreateNewRecord still runs. With 8 or more characters,
				// GetNextChainName's result exceeds 8, so no record is created.
				if (target_name.Length > 7)
				{
					this.MessageBarErrorMessage = "Prefix too long!";
				}
				CreateNewRecord(target_name);
			}
		}

		/// <summary>
		/// Marks the chain ActiveEdit so it joins the roll sequence. An ID with no row changes
		/// nothing.
		/// </summary>
		private void SetChainToActiveEdit(string chain_id)
		{
			SqlCeResultSet rec = App.Data.Chains.CreatePrimaryResultSet(chain_id);
			if (App.Data.Read(rec) == false)
				return;

			App.Data.Chains.SetBoolean(rec, "ActiveEdit", true);
			rec.Update();
			this.App.Data.CloseAndDispose(rec);
		}


		/// <summary>
		/// Looks up the chain ID for the trimmed name through IDX_Name, returning "-1" when no row
		/// is found.
		/// </summary>
		private string GetChainIdFromChainName(string chain_name)
		{
			string id = "-1";

			chain_name = chain_name.Trim();

			SqlCeDataReader rec = App.Data.Chains.CreateDataReader("IDX_Name", new object[] { chain_name });
			if (App.Data.Read(rec))
			{
				id = App.Data.Chains.GetString(rec, "ID");
			}
			App.Data.CloseAndDispose(rec);

			return id;

		}


		/// <summary>
		/// Returns true when the page's point prefix is free, and false only when another
		/// ActiveEdit chain shares the prefix that ParseShorthand takes from the point field. An
		/// empty chain ID, an empty prefix or any exception counts as free.
		/// </summary>
		private bool DuplicateChainPrefixes(string chain_id)
		{
			try
			{
				string prefix, dummy;
				this.App.ParseShorthand(this.txtPoint.Text.Trim(), out prefix, out dummy);

				if (chain_id.Trim() == "")
					return true;

				if (prefix.Trim() == "")
					return true;

				SqlCeDataReader rec = App.Data.Chains.CreateDataReader("IDX_PointPrefix", new object[] { prefix });
				if (rec != null)
				{
					while (rec.Read())
					{
						if (App.Data.Chains.GetBoolean(rec, "ActiveEdit") == true &&
							App.Data.Chains.GetString(rec, "ID") != chain_id)
						{
							App.Data.CloseAndDispose(rec);
							return false;
						}
					}

					App.Data.CloseAndDispose(rec);
				}
			}
			catch { }

			return true;
		}

		/// <summary>
		/// Replaces the list with its validated form. On an exception, the text from before editing
		/// (TempList) comes back, and when points were dropped, the user is shown the original
		/// request.
		/// </summary>
		private void UpdatePointList()
		{
			bool duplicates_removed = false;

			string new_list = txtList.Text;

			try
			{
				txtList.Text = App.GetValidatedShorthandChainList(new_list, out duplicates_removed);
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message);

				txtList.Text = this.TempList;
				return;
			}

			if (duplicates_removed == true)
			{
				System.Windows.Forms.MessageBox.Show("Not all the requested points exist:  " + new_list + "\n\nThe undefined points have not been included.");
			}

		}

		/// <summary>
		/// Stepping a combo needs a chain name, the same rule Control_GotFocus enforces.
		/// </summary>
		protected override void IncrementComboBoxSelection(ComboBox combo)
		{
			// validate chain name
			string new_name = txtChainName.Text.Trim();
			if (new_name == "")
			{
				SetMessageBarText("No Chain Name!");
				txtMessageBar.Focus();
				return;
			}

			base.IncrementComboBoxSelection(combo);
		}


		#endregion MODIFIER METHODS

		#region CONTROL EVENTS

		/// <summary>
		/// Saves on each zone selection change unless SuspendEvents is set or LoadedChainID is "".
		/// </summary>
		void cboZone_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SuspendEvents) return;

			// save is loaded page
			if (LoadedChainID != "")
			{
				SaveCurrentRecord(false);
			}
		}

		/// <summary>
		/// Uses the same save rule as the zone combo, for attribute changes.
		/// </summary>
		void cboAttribute_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SuspendEvents) return;

			// save is loaded page
			if (LoadedChainID != "")
			{
				SaveCurrentRecord(false);
			}
		}

		#endregion CONTROL EVENTS

		#endregion BROWSER METHODS


	}
}
