#region Using Directives

using System;
using System.Data.SqlServerCe;
using System.Windows.Forms;

#endregion

namespace _Common.Survey.PELTELIN.MainForm.MobileControls
{
	/// <summary>
	/// Station/offset/rod observation page. It records a point seen from the active setup by its
	/// station and offset (reading type SO), by its upper, middle and lower rod readings (R), or by
	/// both (SOR), as the OBS reader stores record types 08, 09 and 07.
	/// </summary>
	internal partial class SORObservation : _Common.Survey.MainForm.MobileControls._MobileControl
	{
		#region Application Specific Declarations

		internal string LoadedReadingID = "";
		internal string ObservationComment = "";
		/// <summary>
		/// The accepted point: its stored or default reference name, geometry, DTM attribute and
		/// zone, which the page keeps without showing them.
		/// </summary>
		private _Application.PointAttributes PointValues;
		protected _Application App = null;

		#endregion

		internal SORObservation(_Application app) : base(app)
		{
			App = app;

			InitializeComponent();

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			SetStandardControlEvents();
		}

		/// <summary>
		/// Called by the main form's ClearMobileControl. Besides the comment it forgets the loaded
		/// reading and the point, so the cleared page records a new reading.
		/// </summary>
		internal override void ClearComment()
		{
			base.ClearComment();
			ObservationComment = "";
			LoadedReadingID = "";
			PointValues = new _Application.PointAttributes();
		}

		/// <summary>
		/// A new page shows the active setup. A loaded reading keeps the setup it was taken from.
		/// </summary>
		internal override void Activate(bool set_focus)
		{
			base.Activate(set_focus);
			if (LoadedReadingID == "") { lblSetup.Text = SetupPointName(App.ActiveSetupID); }
		}

		#region Fields

		/// <summary>
		/// Checks a field when the user leaves it, with the validators the other pages use.
		/// </summary>
		protected override void Control_LostFocus(object sender, EventArgs e)
		{
			Control field = (Control)sender;
			string text = field.Text.Trim();
			if (field == txtPointName)
			{
				LoadPoint(text, App.ActiveSetupID);
			}
			else if (field == txtFeature)
			{
				// An unknown code is cleared. A known one may bring its defaults to the page.
				txtFeature.Text = ValidateFeatureCode("P", ref text) ? text : "";
				if (txtFeature.Text != "") { CheckFCUpdatePrompt(false); }
			}
			else if (field == txtStation)
			{
				txtStation.Text = ValidateStation(ref text) ? text : "";
			}
			else if (field == txtOffset)
			{
				txtOffset.Text = ValidateOffset(ref text) ? text : "";
			}
			else if (field is TextBox)
			{
				// The rod fields keep a reading that is out of order, so the user sees which one
				// to correct; PageSave refuses the page until it is. U, X and L are both the
				// hotkeys and the field names ValidateRodReadings takes.
				MessageBarErrorMessage = App.ValidateRodReadings(field.Tag.ToString().Substring(0, 1), txtUpperRod.Text, txtMiddleRod.Text, txtLowerRod.Text);
			}
		}

		/// <summary>
		/// Keeps only the characters each field takes while the user types.
		/// </summary>
		protected override void TextBox_TextChanged(object sender, EventArgs e)
		{
			TextBox field = (TextBox)sender;
			if (!field.Focused) { return; }
			if (field == txtFeature) { TextBox_TextChanged_FeatureCode(field); }
			else if (field == txtPointName) { TextBox_TextChanged_Filtered(field, FILTER_POINT_NAME); }
			else if (field == txtStation) { TextBox_TextChanged_Filtered(field, FILTER_STATION); }
			else if (field == txtOffset) { TextBox_TextChanged_Filtered(field, FILTER_OFFSET); }
			else { TextBox_TextChanged_Filtered(field, FILTER_ROD_READING); }
		}

		/// <summary>
		/// Takes a point name as the HVD page does: a prefix alone proposes the next free name, a
		/// full name must exist, and the point of the page's setup is refused. An accepted name
		/// starts a new reading of that point, with its stored (or default) feature code,
		/// attributes and comment.
		/// </summary>
		private void LoadPoint(string point_name, string setup_id)
		{
			if (point_name == "") { return; }
			lblSetup.Text = SetupPointName(setup_id);
			_Application.PointAttributes point_values;
			string message = "";
			string error = App.GetValidPointNameAndAttributes(point_name, out point_values, out message);
			if (error == "" && point_values.point_name.ToUpper() == lblSetup.Text.ToUpper()) { error = "Same as Setup!!!"; }
			if (error != "")
			{
				txtPointName.Text = "";
				MessageBarErrorMessage = error;
				return;
			}
			PointValues = point_values;
			LoadedReadingID = "";
			txtPointName.Text = point_values.point_name;
			if (point_values.feature_code != "") { txtFeature.Text = point_values.feature_code; }
			ObservationComment = point_values.comment;
			MessageBarErrorMessage = message;
		}

		#endregion

		#region Feature Code

		/// <summary>
		/// Called once a feature code is chosen (from_fcb: by the feature code builder). A page
		/// without a point takes all the code's defaults; in CEFB mode the user is asked which to
		/// take; otherwise the point keeps its own.
		/// </summary>
		internal void CheckFCUpdatePrompt(bool from_fcb)
		{
			if (txtPointName.Text == "") { UpdateFeatureDefaultValues("B"); }
			else if (App.CEFB_Mode) { App.MainForm.ShowFeatureAttribPrompt("SORObservation"); }
			else { UpdateFeatureDefaultValues("K"); }
		}

		/// <summary>
		/// Applies the feature code's defaults: "B" both the point prefix (a new point name) and the
		/// attributes, "P" only the prefix, "A" only the attributes, "K" none. The feature code
		/// and comment on the page stay.
		/// </summary>
		internal void UpdateFeatureDefaultValues(string update_type)
		{
			string feature_text = txtFeature.Text;
			string comment = ObservationComment;
			string feature_code = "";
			string description = "";
			App.FormatMethods.ParseFeatureDescription(feature_text, out feature_code, out description);
			_Application.PointAttributes attributes = PointValues;
			update_type = update_type.ToUpper();
			if (update_type == "B" || update_type == "P")
			{
				LoadPoint(App.GetAttributeFromFeature("point_prefix", feature_code, "P"), App.ActiveSetupID);
			}
			if (update_type == "B" || update_type == "A")
			{
				attributes.point_geometry = App.GetAttributeFromFeature("geometry", feature_code, "P");
				attributes.dtm_attrib = App.GetAttributeFromFeature("dtm_attrib", feature_code, "P");
				App.FormatMethods.IntTryParse(App.GetAttributeFromFeature("zone", feature_code, "P"), out attributes.zone);
			}
			// A new point name leaves the attributes the page had unless they were asked for too.
			PointValues.point_geometry = attributes.point_geometry;
			PointValues.dtm_attrib = attributes.dtm_attrib;
			PointValues.zone = attributes.zone;
			txtFeature.Text = feature_text;
			ObservationComment = comment;
			App.FC_AliasValue = "";
		}

		#endregion

		#region Page Commands

		/// <summary>
		/// Enter returns to the Switchboard; 0 saves, 1 and 2 page back and forward through the
		/// field book, 9 takes the rod readings from the level, C edits the comment and Q opens
		/// the feature code builder.
		/// </summary>
		protected override bool MessageBar_KeyPress(string keychar)
		{
			switch (keychar)
			{
				case "\r":
					App.MainForm.ShowMobileControl("Switchboard", true);
					App.MainForm.LoadDesktopInterfaceItem("Switchboard");
					return true;
				case "0": PageSave(); return true;
				case "1": App.OBSPageBack(); return true;
				case "2": App.OBSPageForward(); return true;
				case "9": PagePoll(); return true;
				case "C": App.MainForm.ShowComment("SORObservation", ObservationComment); return true;
				case "Q": App.MainForm.ShowFeatureCodeBuilder("SORObservation", "P", txtFeature); return true;
				default: return false;
			}
		}

		/// <summary>
		/// Takes a shot of the level (see StartPolling), unless the page shows a recorded reading.
		/// </summary>
		internal override void PagePoll()
		{
			if (LoadedReadingID != "")
			{
				SetMessageBarText("Already Recorded");
				return;
			}
			StartPolling("");
		}

		/// <summary>
		/// Fills the upper, middle and lower rod readings from the level's hairs, in the book's
		/// units.
		/// </summary>
		protected override void PollingFinished()
		{
			bool metric = App.Project_Units == "METRIC";
			txtUpperRod.Text = (metric ? Polling.UH_M : Polling.UH).ToString("0.000");
			txtMiddleRod.Text = (metric ? Polling.XH_M : Polling.XH).ToString("0.000");
			txtLowerRod.Text = (metric ? Polling.LH_M : Polling.LH).ToString("0.000");
		}

		/// <summary>
		/// Shows a stored S, O or R reading with its point and setup. A missing reading leaves the
		/// page cleared.
		/// </summary>
		internal void PageLoad(string reading_id)
		{
			App.MainForm.ClearMobileControl(this);
			SqlCeDataReader dr_reading = App.Data.ObservationReadings.CreatePrimaryDataReader(reading_id);
			if (!App.Data.Read(dr_reading)) { return; }
			string observation_id = App.Data.ObservationReadings.GetString(dr_reading, "Observation_ID");
			string reading_type = App.Data.ObservationReadings.GetString(dr_reading, "Type");
			if (reading_type.StartsWith("SO"))
			{
				txtStation.Text = App.FormatMethods.ConvertStationValueToText(App.Data.ObservationReadings.GetDouble(dr_reading, "Station", 0));
				txtOffset.Text = App.FormatMethods.GetValidOffsetDisplay(App.Data.ObservationReadings.GetString(dr_reading, "Offset"), 2);
			}
			if (reading_type.EndsWith("R"))
			{
				txtUpperRod.Text = App.Data.ObservationReadings.GetString(dr_reading, "UpperHair");
				txtMiddleRod.Text = App.Data.ObservationReadings.GetString(dr_reading, "MiddleHair");
				txtLowerRod.Text = App.Data.ObservationReadings.GetString(dr_reading, "LowerHair");
			}
			App.Data.CloseAndDispose(dr_reading);

			string point_id = App.Data.Observations.GetPrimaryString(observation_id, "Point_ID");
			LoadPoint(App.Data.PointList.GetPrimaryString(point_id, "PointName"), App.Data.Observations.GetPrimaryString(observation_id, "Setup_ID"));
			LoadedReadingID = reading_id;
		}

		/// <summary>
		/// Records the page as a new reading of its point under the active setup: the point list
		/// entry, the observation of that setup and point, and an ObservationReadings row, whose
		/// page is added to the OBS pages and shown.
		/// </summary>
		internal override void PageSave()
		{
			// A name set without leaving the field is taken as if typed.
			if (txtPointName.Text != PointValues.point_name) { LoadPoint(txtPointName.Text.Trim(), App.ActiveSetupID); }
			string reading_type = GetSaveReadingType();
			if (reading_type == "") { return; }
			try
			{
				App.MainForm.PageLoading = true;
				_Application.PointAttributes point_values = PointValues;
				point_values.feature_code = txtFeature.Text;
				point_values.comment = ObservationComment;
				point_values.role = "measured";
				App.AddPointName(point_values.point_name);
				string observation_id = AddObservation(App.AddPointListValue(point_values, false, false));

				SqlCeResultSet rs_reading = App.Data.ObservationReadings.CreatePrimaryResultSet();
				SqlCeUpdatableRecord rec_reading = rs_reading.CreateRecord();
				App.Data.ObservationReadings.SetInteger(rec_reading, "Observation_ID", observation_id);
				App.Data.ObservationReadings.SetString(rec_reading, "Type", reading_type);
				App.Data.ObservationReadings.SetDateTime(rec_reading, "TimeStamp", DateTime.Now);
				if (reading_type.StartsWith("SO"))
				{
					// A left offset is stored negative, as the OBS reader stores it.
					double offset = 0;
					string side = "";
					App.FormatMethods.SplitDisplayToDistanceAndSuffix(txtOffset.Text, out offset, out side);
					App.Data.ObservationReadings.SetDouble(rec_reading, "Station", App.FormatMethods.ConvertStationTextToValue(txtStation.Text));
					App.Data.ObservationReadings.SetDouble(rec_reading, "Offset", side == "L" ? -offset : offset);
				}
				if (reading_type.EndsWith("R"))
				{
					App.Data.ObservationReadings.SetDouble(rec_reading, "UpperHair", txtUpperRod.Text);
					App.Data.ObservationReadings.SetDouble(rec_reading, "MiddleHair", txtMiddleRod.Text);
					App.Data.ObservationReadings.SetDouble(rec_reading, "LowerHair", txtLowerRod.Text);
				}
				rs_reading.Insert(rec_reading, DbInsertOptions.PositionOnInsertedRow);
				string page_tag = "Observation:ObservationID=" + observation_id + ",ReadingID=" + App.Data.ObservationReadings.GetString(rs_reading, "ID");
				App.Data.CloseAndDispose(rs_reading);

				App.OBSPages.Add(page_tag);
				App.OBSBookmark = App.OBSPages.Count - 1;
				// Showing the new page makes its reading the one that remarks attach to.
				App.MainForm.LoadInterfaceItem(page_tag);
				App.MainForm.LoadDesktopInterface();
				App.MainForm.LoadDesktopInterfaceItem(page_tag);
				SetMessageBarText("Saved");
			}
			catch (Exception ex)
			{
				App.PollingLog_AddExceptionLog(ex.StackTrace, ex.Message, "SORObservation", "PageSave", "Save");
				MessageBox.Show(ex.Message);
			}
			finally
			{
				App.MainForm.PageLoading = false;
			}
		}

		/// <summary>
		/// Returns the type of reading the page holds, SOR, SO or R, or shows why it cannot be
		/// saved and returns "". Station and offset go together, and so do the three rod readings.
		/// </summary>
		private string GetSaveReadingType()
		{
			SqlCeDataReader dr_setup = App.Data.Setups.CreatePrimaryDataReader(App.ActiveSetupID);
			bool setup_found = App.Data.Read(dr_setup) && !App.Data.Setups.GetBoolean(dr_setup, "Deleted");
			App.Data.CloseAndDispose(dr_setup);
			bool has_station = txtStation.Text != "";
			bool has_rods = txtUpperRod.Text + txtMiddleRod.Text + txtLowerRod.Text != "";

			string error = "";
			if (LoadedReadingID != "") { error = "Already Recorded"; }
			else if (!setup_found) { error = "No Setup Record!"; }
			else if (txtPointName.Text == "") { error = "No Point Name!"; }
			else if (has_station != (txtOffset.Text != "")) { error = "Missing S or O"; }
			else if (has_rods && (txtUpperRod.Text == "" || txtMiddleRod.Text == "" || txtLowerRod.Text == "")) { error = "Missing U, X or L"; }
			else if (!has_station && !has_rods) { error = "No Reading!"; }
			else
			{
				foreach (string rod in new string[] { "U", "X", "L" })
				{
					if (error == "") { error = App.ValidateRodReadings(rod, txtUpperRod.Text, txtMiddleRod.Text, txtLowerRod.Text); }
				}
			}
			if (error != "")
			{
				SetMessageBarText(error);
				return "";
			}
			return (has_station ? "SO" : "") + (has_rods ? "R" : "");
		}

		/// <summary>
		/// Returns the observation of the active setup and the point. An existing one is undeleted;
		/// a new one is added, and the point joins the chains that collect its prefix.
		/// </summary>
		private string AddObservation(int point_id)
		{
			SqlCeResultSet rs_observation = App.Data.Observations.CreateResultSet("IDX_Setup_IDAndPoint_ID", App.GetValidRowID(App.ActiveSetupID), point_id);
			bool is_new = !rs_observation.Read();
			if (is_new)
			{
				SqlCeUpdatableRecord rec_observation = rs_observation.CreateRecord();
				App.Data.Observations.SetInteger(rec_observation, "Setup_ID", App.ActiveSetupID);
				App.Data.Observations.SetInteger(rec_observation, "Point_ID", point_id);
				rs_observation.Insert(rec_observation, DbInsertOptions.PositionOnInsertedRow);
			}
			else
			{
				App.Data.Observations.SetBoolean(rs_observation, "Deleted", false);
				rs_observation.Update();
			}
			string observation_id = App.Data.Observations.GetString(rs_observation, "ID");
			App.Data.CloseAndDispose(rs_observation);
			if (is_new) { App.AddPointToChainList(txtPointName.Text); }
			return observation_id;
		}

		#endregion

		#region Lookups

		/// <summary>
		/// Returns the name of the point a setup stands on, or "".
		/// </summary>
		private string SetupPointName(string setup_id)
		{
			return App.Data.PointList.GetPrimaryString(App.Data.Setups.GetPrimaryString(setup_id, "Point_ID"), "PointName");
		}

		#endregion
	}
}
