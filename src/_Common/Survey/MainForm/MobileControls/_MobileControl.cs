/*
 * Serves as the base for data-entry pages on a survey form, with a read-only message bar at the
 * bottom that shows prompts and errors. The main form passes its key events in. Keys typed in a
 * field go to the page's Control_KeyPress. Keys typed on the message bar go first to
 * MessageBar_KeyPress and then to a hotkey search over the child controls' Tag strings, which hold
 * hotkey letters, a field name and an optional '>' message. Validators reformat values in place
 * and leave any error in MessageBarErrorMessage, which the next focus change shows and clears.
 * Shots are polled one at a time, and derived pages fill in the results through PollingFinished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace _Common.Survey.MainForm.MobileControls
{
	class _MobileControl : UserControl
	{
        /// <summary>
        /// Each FILTER_ string is a set of allowed characters for FilterKeyPress,
        /// TextBox_KeyPress_Filtered or TextBox_TextChanged_Filtered. Letters appear only in upper
        /// case because typed keys are upper-cased before the lookup, so "a" matches "A".
        /// </summary>
        protected const string FILTER_FILE_NAME = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ`~!@#$%^&()-_=+[{]};',. ";
        protected const string FILTER_SEGMENT_NAME = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ- ";
		protected const string FILTER_FEATURE_CODE = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        protected const string FILTER_TEMPERATURE = "1234567890";
        protected const string FILTER_PRESSURE = "1234567890.";
        protected const string FILTER_WEATHER_CODE = "012";
        protected const string FILTER_OBSERVER = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        protected const string FILTER_NOTEKEEPER = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        protected const string FILTER_RODMEN = "ABCDEFGHIJKLMNOPQRSTUVWXYZ ";
        protected const string FILTER_EDM_ERROR = "1234567890";
        protected const string FILTER_EDM_PPM = "1234567890";
        protected const string FILTER_STADIA = "1234567890";
        protected const string FILTER_SERIAL_NUMBER = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-/";
        protected const string FILTER_POINT_NAME = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        protected const string FILTER_PREFIX = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        protected const string FILTER_REFERENCE_NAME = "";
		protected const string FILTER_INSTRUMENT_HEIGHT = "1234567890.-";
		protected const string FILTER_HORIZONTAL = "0123456789 ";
		protected const string FILTER_ZENITH = "0123456789 ";
		/// <summary>
		/// The S and H letters let a distance type be typed after the number, as ValidateDistance
		/// accepts it.
		/// </summary>
		protected const string FILTER_DISTANCE = "0123456789. SH";
		protected const string FILTER_TARGET = "-0123456789.";
		/// <summary>
		/// L, R, F and B let a type letter follow the number, as with the default "F" used in
		/// ValidateEccentricity.
		/// </summary>
		protected const string FILTER_ECCENTRICITY = "0123456789. LRFB";
		protected const string FILTER_STATION = "0123456789.+";
		/// <summary>
		/// The '-' is allowed here because ValidateOffset uses a leading minus to pick the "L"
		/// type.
		/// </summary>
		protected const string FILTER_OFFSET = "0123456789.- LR";
        protected const string FILTER_ROUTE = "";
		protected const string FILTER_UPPERWIRE = "0123456789. ";
		protected const string FILTER_CROSSHAIR = "0123456789. ";
		protected const string FILTER_LOWERWIRE = "0123456789. ";
        protected const string FILTER_ROD_READING = "0123456789.";
		protected const string FILTER_AXIS_TEST = "0123456789. ";
        protected const string FILTER_CHAIN_LIST = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-,";
        protected const string FILTER_STATE_PLANE_CODE = "0123456789";
        protected const string FILTER_NGVD = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        protected const string FILTER_NAD = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        protected const string FILTER_CTL_PROJECT_NAME = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ- ";
        protected const string FILTER_CTL_COORD_VAL = "0123456789.";
        protected const string FILTER_CTL_COORD_ERR = "0123456789.";
        protected const string FILTER_TAPE_DISTANCE = "0123456789.";

        /// <summary>
        /// The application object, which gives access to the main form, FormatMethods, project
        /// units and the polling log.
        /// </summary>
        protected _Application App;
		protected bool EditEnabled;
		/// <summary>
		/// Pending error text. A failed validator sets it, and the next Control_GotFocus or
		/// MessageBar_GotFocus shows it once and then resets it to "".
		/// </summary>
		internal string MessageBarErrorMessage = "";
        /// <summary>
        /// Keeps the bar made by ShowProgressBar so that HideProgressBar can remove the same
        /// instance.
        /// </summary>
        protected ProgressBar PBar;
		protected TextBox txtMessageBar;

		#region Initialize, Activate MobileControl
		internal _MobileControl(_Application app):base()
		{
			App = app;
			// InitializeComponent creates txtMessageBar, so it must run before any member that
			// touches the message bar.
			InitializeComponent();
            AutoScaleMode = AutoScaleMode.Inherit;
        }

		/// <summary>
		/// Derived pages override this and call it when the page is shown. With set_focus, focus
		/// moves from the main form to this control and then to the message bar, so the next key
		/// goes to hotkey handling.
		/// </summary>
		internal virtual void Activate(bool set_focus)
		{
			if(set_focus)
			{
				App.MainForm.Focus();
				this.Focus();
				txtMessageBar.Focus();
			}
			txtMessageBar.Text = "MSG> Select Field";
			// Puts the caret at the end with nothing selected, so the read-only bar shows no
			// highlighted text.
			txtMessageBar.SelectionStart = txtMessageBar.Text.Length;
			txtMessageBar.SelectionLength = 0;
		}
		#endregion

		#region External Methods

        /// <summary>
        /// An empty message falls back to the default prompt. For example, "" shows "MSG&gt; Select
        /// Field" and "Bad Code" shows "MSG&gt; Bad Code".
        /// </summary>
        internal void SetMessageBarText(string message)
        {
            string txt = "MSG> ";
            if (message == "")
            {
                txt += "Select Field";
            }
            else
            {
                txt += message;
            }
            txtMessageBar.Text = txt;
            txtMessageBar.SelectionStart = txtMessageBar.Text.Length;
            txtMessageBar.SelectionLength = 0;
        }

		internal void SetMessageBarFocus()
		{
			txtMessageBar.Focus();
		}

        /// <summary>
        /// Drops a key that is not in the filter by marking it handled. An empty filter lets every
        /// key through. Control keys such as backspace always pass.
        /// </summary>
        protected void FilterKeyPress(System.Windows.Forms.KeyPressEventArgs e, string filter)
        {
            string sc = e.KeyChar.ToString().ToUpper();
            if (filter.Length > 0 && !char.IsControl(e.KeyChar) && filter.IndexOf(sc) < 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Places a 1 to 100 bar, starting at 1, 25 pixels above the message bar and the same size
        /// as it. The main form is then disabled, so the caller must call HideProgressBar to enable
        /// it again.
        /// </summary>
        internal ProgressBar ShowProgressBar()
        {
            Point loc = new Point(txtMessageBar.Left, txtMessageBar.Top - 25);
            PBar = new ProgressBar();
            PBar.Location = loc;
            PBar.Size = txtMessageBar.Size;
            PBar.Maximum = 100;
            PBar.Minimum = 1;
            PBar.Value = 1;
            PBar.Show();
            PBar.BringToFront();
            this.Controls.Add(PBar);
            PBar.BringToFront();
            App.MainForm.Enabled = false;
            return PBar;
        }

        /// <summary>
        /// Enables the main form again and takes the bar out of this control's children.
        /// </summary>
        internal void HideProgressBar()
        {
            App.MainForm.Enabled = true;
            this.Controls.Remove(PBar);
        }

        #endregion

        #region Sub Events

        /// <summary>
        /// Assigning Text resets the caret, so the saved selection is put back afterwards. The user
        /// keeps typing at the same spot.
        /// </summary>
        protected void TextBoxToUppercase(TextBox textbox)
        {
            int start = textbox.SelectionStart;
            int length = textbox.SelectionLength;
            textbox.Text = textbox.Text.ToUpper();
            textbox.SelectionStart = start;
            textbox.SelectionLength = length;
        }

        /// <summary>
        /// Keeps only the characters CharIsStation accepts (digits, '+' and '.'). For example,
        /// "12+3a4.5" becomes "12+34.5".
        /// </summary>
        protected void TextBoxToStation(TextBox textbox)
        {
            int start = textbox.SelectionStart;
            int length = textbox.SelectionLength;
            int oldLength = textbox.Text.Length;
            string oldText = textbox.Text;
            string newText = "";
            char sc;
            foreach (char c in oldText)
            {
                sc = c;
                if (CharIsStation(sc))
                {
                    newText += sc.ToString();
                }
            }
            textbox.Text = newText;
            textbox.SelectionStart = start;
            textbox.SelectionLength = length;
        }

        /// <summary>
        /// Keeps only the digits 0 to 9. For example, "1a2-3" becomes "123".
        /// </summary>
        protected void TextBoxToInt(TextBox textbox)
        {
            int start = textbox.SelectionStart;
            int length = textbox.SelectionLength;
            int oldLength = textbox.Text.Length;
            string oldText = textbox.Text;
            string newText = "";
            char sc;
            foreach (char c in oldText)
            {
                sc = c;
                if (CharIsDigit(sc))
                {
                    newText += sc.ToString();
                }
            }
            textbox.Text = newText;
            textbox.SelectionStart = start;
            textbox.SelectionLength = length;
        }

        /// <summary>
        /// Keeps digits, a single '.', and a '-' only when it is the first character kept; anything
        /// else is dropped and does not count as first. For example, "-1.2.3-" becomes "-1.23" and
        /// "a-1" becomes "-1".
        /// </summary>
        protected void TextBoxToDouble(TextBox textbox)
        {
            int start = textbox.SelectionStart;
            int length = textbox.SelectionLength;
            int oldLength = textbox.Text.Length;
            string oldText = textbox.Text;
            string newText = "";
            bool decimalFlag = false;
            bool firstChar = true;
            char sc;
            foreach (char c in oldText)
            {
                sc = c;
                if (CharIsDigit(sc))
                {
                    firstChar = false;
                    newText += sc.ToString();
                }
                else if (sc == '-' && firstChar != false)
                {
                    firstChar = false;
                    newText += sc.ToString();
                }
                else if (sc == '.' && decimalFlag == false)
                {
                    firstChar = false;
                    decimalFlag = true;
                    newText += sc.ToString();
                }
            }
            textbox.Text = newText;
            textbox.SelectionStart = start;
            textbox.SelectionLength = length;
        }

        /// <summary>
        /// The same as TextBoxToDouble but with no minus sign. For example, "-4.5.6" becomes
        /// "4.56".
        /// </summary>
        protected void TextBoxToPositiveDouble(TextBox textbox)
        {
            int start = textbox.SelectionStart;
            int length = textbox.SelectionLength;
            int oldLength = textbox.Text.Length;
            string oldText = textbox.Text;
            string newText = "";
            bool decimalFlag = false;
            char sc;
            foreach (char c in oldText)
            {
                sc = c;
                if (CharIsDigit(sc))
                {
                    newText += sc.ToString();
                }
                else if (sc == '.' && decimalFlag == false)
                {
                    newText += sc.ToString();
                    decimalFlag = true;
                }
            }
            textbox.Text = newText;
            textbox.SelectionStart = start;
            textbox.SelectionLength = length;
        }

        /// <summary>
        /// Keeps only '0', '1' and '2', which matches FILTER_WEATHER_CODE. For example, "1302"
        /// becomes "102".
        /// </summary>
        protected void TextBoxToWeatherCode(TextBox textbox)
        {
            int start = textbox.SelectionStart;
            int length = textbox.SelectionLength;
            int oldLength = textbox.Text.Length;
            string oldText = textbox.Text;
            string newText = "";
            char sc;
            foreach (char c in oldText)
            {
                sc = c;
                if (CharIsWeatherCode(sc))
                {
                    newText += sc.ToString();
                }
            }
            textbox.Text = newText;
            textbox.SelectionStart = start;
            textbox.SelectionLength = length;
        }

        protected bool CharIsStation(char c)
        {
            try
            {
                int a = (int)c;
                if (a == 43) return true;      //pluss sign
                if (a == 46) return true;      //decimal point
                if (a >= 48 && a <= 57) return true;   //number
            }
            catch { }
            return false;
        }

        protected bool CharIsWeatherCode(char c)
        {
            try
            {
                int a = (int)c;
                if (a >= 48 && a <= 50) return true;      //number
            }
            catch { }
            return false;
        }

        protected bool CharIsDigit(char c)
        {
            try
            {
                int a = (int)c;
                if (a >= 48 && a <= 57) return true;   //number
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Upper-cases only the text before the first dash and leaves the rest as typed. For
        /// example, "ab-cd" becomes "AB-cd". A leading dash leaves the text unchanged, and no dash
        /// upper-cases all of it.
        /// </summary>
        protected void TextBoxToUppercaseBeforeDash(TextBox textbox)
        {
            int start = textbox.SelectionStart;
            int length = textbox.SelectionLength;
            int dash = textbox.Text.IndexOf("-");
            if (dash == 0)
            {
                return;
            }
            if (dash < 0)
            {
                textbox.Text = textbox.Text.ToUpper();
            }
            else
            {
                string temp = textbox.Text.Substring(0, dash);
                temp = temp.ToUpper();
                temp += textbox.Text.Substring(dash);
                textbox.Text = temp;
            }
            textbox.SelectionStart = start;
            textbox.SelectionLength = length;
        }

        #endregion

        #region Events

        /// <summary>
        /// Wires up the direct children and, for each TabControl, the pages and the controls on
        /// them. Deeper nesting is not walked. Each call subscribes the handlers again, so it
        /// should run once per control set. The message bar is wired separately because it has no
        /// Tag.
        /// </summary>
        protected void SetStandardControlEvents()
        {
            foreach (Control control in Controls)
            {
                TabControl tabcontrol = control as TabControl;
                if (tabcontrol != null)
                {
                    foreach (TabPage page in tabcontrol.TabPages)
                    {
                        foreach (Control subcontrol in page.Controls)
                        {
                            SetControlEvent(subcontrol);
                        }
                        SetControlEvent(page);
                    }
                }
                SetControlEvent(control);
            }
            txtMessageBar.GotFocus += new EventHandler(MessageBar_GotFocus);
        }

		/// <summary>
		/// Only controls with a Tag take part. They get focus handlers for the message bar prompt,
		/// plus a Click handler for buttons and a TextChanged handler for text boxes.
		/// </summary>
		protected void SetControlEvent(Control control)
		{
			if (control.Tag == null) return;
			control.GotFocus += new EventHandler(Control_GotFocus);
			control.LostFocus += new EventHandler(Control_LostFocus);
			Button button = control as Button;
			if (button != null)
			{
				button.Click += new EventHandler(Button_Click);
			}
			TextBox textbox = control as TextBox;
			if (textbox != null)
			{
				textbox.TextChanged += new EventHandler(TextBox_TextChanged);
			}
		}

        /// <summary>
        /// Derived pages override these hooks. The base versions do nothing.
        /// </summary>
        internal virtual void InitializeControl()
        {
        }

        internal virtual void UpdateInterface()
        {
        }

		internal virtual void ClearComment()
		{
		}

		/// <summary>
		/// F1 is sent to the page's command handler only while the message bar has focus, and the
		/// key is marked handled only if the page claims it.
		/// </summary>
		internal void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (!txtMessageBar.Focused) return;
			if (e.KeyCode == Keys.F1)
			{
                if (MessageBar_KeyPress("F1"))
                {
                    e.Handled = true;
                }
			}
		}

		/// <summary>
		/// Acts only when one of this control's direct children has focus. Of the control
		/// characters, only Enter (13) gets through; codes 0 to 12 and 14 to 31 are ignored. In a
		/// field, the page's Control_KeyPress runs first, and an unhandled Enter sends focus back
		/// to the message bar. On the message bar, every key is consumed and goes to
		/// MessageBar_KeyPress and then to the Tag hotkey search.
		/// </summary>
		internal void MainForm_KeyPress(object sender, KeyPressEventArgs e)
		{
			bool FocusFound = false;
			foreach (Control control in Controls)
			{
				if (control.Focused)
				{
					FocusFound = true;
				}
			}
			if (!FocusFound) return;
			if ((int)e.KeyChar < 13) return;
			if ((int)e.KeyChar > 13 && (int)e.KeyChar < 32) return;
			if (!txtMessageBar.Focused)
			{
				Control_KeyPress(e);
				if (e.Handled) return;
				if (e.KeyChar == '\r')
				{
					e.Handled = true;
					txtMessageBar.Focus();
				}
				return;
			}
			e.Handled = true;
			string keychar = e.KeyChar.ToString().ToUpper();
			if (MessageBar_KeyPress(keychar))
			{
				return;
			}
			// Check tags of all, sub-controls for matched letter
			foreach (Control control in Controls)
			{
                if (control.Tag == null) continue;
                string tag = control.Tag.ToString().Trim();
                string[] tags = tag.Split(',');
                if (tags.Length == 0) continue;
                string topTag = tags[tags.Length - 1].Trim();
                foreach (string t in tags)
                {
                    string key = t.Trim().ToUpper();
                    if (key.Length != 1) continue;
                    if (keychar != key) continue;

                    // We have FOUND the FIELD!
                    e.Handled = true;
                    Button button = control as Button;
                    if (button != null)
                    {
                        MessageBar_KeyPress(keychar);
                        return;
                    }
                    ComboBox combo = control as ComboBox;
                    // A ComboBox with items or a NumericUpDown below its Maximum is stepped in
                    // place without taking focus. An empty ComboBox or a NumericUpDown at Maximum
                    // falls through to control.Focus().
                    if (combo != null && combo.Items.Count > 0)
                    {
                        IncrementComboBoxSelection(combo);
                        return;
                    }
                    NumericUpDown numericUpdown = control as NumericUpDown;
                    if (numericUpdown != null && numericUpdown.Value < numericUpdown.Maximum)
                    {
                        IncrementNumericUpDown(numericUpdown);
                        return;
                    }
                    RadioButton radiobutton = control as RadioButton;
                    if (radiobutton != null)
                    {
                        // The radio button is checked and focus goes back to the message bar, so
                        // further hotkeys keep working.
                        SelectRadioButton(radiobutton);
                        return;
                    }
                    TextBox textbox = control as TextBox;
                    if (textbox != null)
                    {
                        bool clearTextboxText = true;
                        // A '+' at the start of the field-name item keeps the text and puts the
                        // caret at the end; otherwise the field is cleared first. For example,
                        // "N,+Notes" appends and "N,Notes" clears.
                        if (topTag.StartsWith("+")) clearTextboxText = false;
                        if (clearTextboxText)
                        {
                            textbox.Text = "";
                        }
                        else
                        {
                            textbox.SelectionStart = textbox.Text.Length;
                            textbox.SelectionLength = 0;
                        }
                    }

                    control.Focus();
                    return; // key found, no need to look further.
                }
            }
		}

        /// <summary>
        /// Trims the text and checks whether its last character is '0' to '9'. Empty or all-blank
        /// text gives false.
        /// </summary>
        protected bool TextEndsInNumber(string text)
        {
            try
            {
                text = text.Trim();
                if (text == "") return false;
                char c = text[text.Length - 1];
                int ic = c;
                if (ic >= 48 && ic <= 57) return true;  // number char
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Steps to the next item and wraps to the first after the last one. For example, with 3
        /// items index 2 goes to 0, and with no selection (-1) it goes to 0.
        /// </summary>
        protected virtual void IncrementComboBoxSelection(ComboBox combo)
        {
            if (combo.Items.Count <= 0)
            {
                combo.Focus();
                return;
            }
            if (combo.SelectedIndex >= combo.Items.Count - 1)
            {
                combo.SelectedIndex = 0;
            }
            else
            {
                combo.SelectedIndex++;
            }
            SetMessageBarText("Select Field");
        }

        /// <summary>
        /// For example, with Value 8, Increment 5 and Maximum 10, the new Value is 10.
        /// </summary>
        protected virtual void IncrementNumericUpDown(NumericUpDown UpDn)
        {
            if (UpDn.Value < UpDn.Maximum)
            {
                // The step stops at Maximum when Increment does not divide the range evenly.
                UpDn.Value = System.Math.Min(UpDn.Value + UpDn.Increment, UpDn.Maximum);
            }
            SetMessageBarText("Select Field");
        }

        protected virtual void SelectRadioButton(RadioButton rdo)
        {
            rdo.Checked = true;
            SetMessageBarFocus();
        }

		/// <summary>
		/// Sends the first character of the button's Tag, as it stands and not upper-cased, to
		/// MessageBar_KeyPress as if it were typed on the message bar. For example, Tag "S,Save"
		/// sends "S".
		/// </summary>
		protected virtual void Button_Click(object sender, EventArgs e)
		{
			Button button = sender as Button;
			if (button == null) return;
            string tag = button.Tag.ToString().Trim();
            if (tag.Length > 0)
            {
                string keychar = tag[0].ToString();
				MessageBar_KeyPress(keychar);
			}
		}

		/// <summary>
		/// Derived pages override this to run commands for a key. The base returns false, so every
		/// key falls through to the hotkey search.
		/// </summary>
		protected virtual bool MessageBar_KeyPress(string keychar)
		{
			return false;
		}

		/// <summary>
		/// Unlike FilterKeyPress, this makes no exception for control characters, so with a
		/// non-empty filter they are marked handled as well.
		/// </summary>
		protected void TextBox_KeyPress_Filtered(TextBox textbox, KeyPressEventArgs e, string filter)
		{
			string sc = e.KeyChar.ToString().ToUpper();
			if (filter.Length > 0 && filter.IndexOf(sc) < 0)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// With a selection active, the key is let through unchecked.
		/// </summary>
		protected void TextBox_KeyPress_FeatureCode(TextBox textbox, KeyPressEventArgs e)
		{
            if (textbox.SelectionLength > 0) return;       // no selection allowed for this type of selected edit
			string oldText = textbox.Text;
			int selStart = textbox.SelectionStart;
			int dashIndex = oldText.IndexOf('-');
			// With no dash, a code of 8 or more characters takes no further keys.
			if (dashIndex < 0)
			{    // No dash index
				if (oldText.Length >= 8)           // General Limit - No Dash
				{
					e.Handled = true;
					return;
				}
			}
            string sc = e.KeyChar.ToString().ToUpper();
            string validChars = FILTER_FEATURE_CODE;
		    // A dash index of -1 makes this true for any caret position. The checks below run only
		    // when a dash exists and the caret is at or before it. They hold the part before the
		    // dash to 8 characters.
		    if (selStart > dashIndex)
		    {   // cursor is after the dash position
				return;
		    }
			if (dashIndex > 8 || selStart >= 8)		// No more than 8 chars + Dash
			{
				e.Handled = true;
				return;
			}
		    if (validChars.IndexOf(sc) < 0)       // IS NOT Alphanumeric
			{
				e.Handled = true;
			}
        }

        protected virtual void TextBox_TextChanged(object sender, EventArgs e)
        {
        }

        protected void TextBox_TextChanged_Filtered(TextBox textbox, string filter)
        {
            TextBox_TextChanged_Filtered(textbox, filter, true);
        }

        /// <summary>
        /// Upper-cases first when asked and then keeps only the characters found in the filter; an
        /// empty filter keeps everything. The lookup is case-sensitive, so with force_uppercase
        /// false, lower-case letters drop out of an upper-case filter. Only the caret position is
        /// restored, not the selection length.
        /// </summary>
        protected void TextBox_TextChanged_Filtered(TextBox textbox, string filter, bool force_uppercase)
        {
            string oldText = textbox.Text;
            int selStart = textbox.SelectionStart;
            if (force_uppercase)
            {
                oldText = oldText.ToUpper();
            }
            string newText = oldText;
            if (filter != "")
            {
                newText = "";
                char c;
                foreach (char sc in oldText)
                {
                    c = sc;
                    if (filter.IndexOf(c) >= 0)
                    {
                        newText += c.ToString();
                    }
                }
            }
            textbox.Text = newText;
            textbox.SelectionStart = selStart;
        }

        /// <summary>
        /// Spaces become underscores first, and then the text goes through the upper-casing filter
        /// pass.
        /// </summary>
        protected void TextBox_TextChanged_ReferenceName(TextBox textbox)
        {
            string oldText = textbox.Text;
            int selStart = textbox.SelectionStart;
            textbox.Text = oldText.Replace(" ", "_");
            textbox.SelectionStart = selStart;
            TextBox_TextChanged_Filtered(textbox, FILTER_REFERENCE_NAME);
        }

		/// <summary>
		/// Before the first dash, characters are upper-cased, limited to FILTER_FEATURE_CODE and
		/// capped at 8. From the dash on, the text is copied exactly as typed. For example,
		/// "ab#c-xy" becomes "ABC-xy".
		/// </summary>
		protected void TextBox_TextChanged_FeatureCode(TextBox textbox)
		{
			string oldText = textbox.Text;
			int selStart = textbox.SelectionStart;
            string validChars = FILTER_FEATURE_CODE;
			string newText = "";
			for (int i = 0; i < oldText.Length; i++)
			{
				char sc = oldText[i];
				char c = Char.ToUpper(sc);
				if (sc == '-')
				{
					newText += oldText.Substring(i);
					break;
				}
				if (newText.Length < 8 && validChars.IndexOf(c) >= 0)
				{
					newText += c.ToString();
				}
			}
			textbox.Text = newText;
			textbox.SelectionStart = selStart;
		}

        /// <summary>
        /// Blank text is valid. On success, FormatMethods supplies the code that replaces
        /// feature_text and a message that is stored even then. A message starting with "ERR-"
        /// still fails, although the text was already replaced.
        /// </summary>
        protected bool ValidateFeatureCode(string feature_geometry, ref string feature_text)
        {
            if (feature_text.Trim() == "")
            {
                return true;
            }
            string isoCode = "";
            string message = "";
            if (App.FormatMethods.ValidateFeatureCode(feature_text, feature_geometry, App.Project_Units, out isoCode, out message))
            {
                feature_text = isoCode;
                MessageBarErrorMessage = message;
                if (message.StartsWith("ERR-")) return false;   // ERROR in EXISTING ISO CODE
                return true;
            }
            MessageBarErrorMessage = "Bad Feature Code";
            return false;
        }

		/// <summary>
		/// These range validators treat blank input as valid and check inclusive bounds. For
		/// example, temperature 120 passes and 121 fails with "Range 0F to 120F".
		/// </summary>
		protected bool ValidateTemperature(string temperature)
		{
			if (temperature.Trim() == "")
			{
				return true;
			}
			int val = 0;
			if (App.FormatMethods.IntTryParse(temperature, out val) && val >= 0 && val <= 120)
			{
				return true;
			}
			MessageBarErrorMessage = "Range 0F to 120F";
			return false;
		}

		protected bool ValidatePressure(string pressure)
		{
			if (pressure.Trim() == "")
			{
				return true;
			}
			double val = 0;
			if (App.FormatMethods.DoubleTryParse(pressure, out val) && val >= 20 && val <= 34)
			{
				return true;
			}
			MessageBarErrorMessage = "Range 20 to 34";
			return false;
		}

		protected bool ValidateEDMError(string edm_error)
		{
			if (edm_error.Trim() == "")
			{
				return true;
			}
			int val = 0;
			if (App.FormatMethods.IntTryParse(edm_error, out val) && val >= 0 && val <= 30)
			{
				return true;
			}
			MessageBarErrorMessage = "Range 0 to 30mm!";
			return false;
		}

		protected bool ValidateEDMppm(string edm_ppm)
		{
			if (edm_ppm.Trim() == "")
			{
				return true;
			}
			int val = 0;
			if (App.FormatMethods.IntTryParse(edm_ppm, out val) && val >= 0 && val <= 50)
			{
				return true;
			}
			MessageBarErrorMessage = "Range 0 to 50ppm";
			return false;
		}

		protected bool ValidateStadia(string stadia)
		{
			if (stadia.Trim() == "")
			{
				return true;
			}
			int val = 0;
			if (App.FormatMethods.IntTryParse(stadia, out val) && val >= 0 && val <= 500)
			{
				return true;
			}
			MessageBarErrorMessage = "Range 0 to 500!";
			return false;
		}

		protected bool ValidateInstrumentHeight(string instrument_height)
		{
			if (instrument_height.Trim() == "")
			{
				return true;
			}
            double val = 0;
            if (App.FormatMethods.DoubleTryParse(instrument_height, out val)
                && val >= -12 && val <= 15)
            {
                return true;
            }
			MessageBarErrorMessage = "Range -12,15 ft";
			return false;
        }

		protected bool ValidateTargetHeight(string target_height)
		{
			if (target_height.Trim() == "")
			{
				return true;
			}
			double val = 0;
			if (App.FormatMethods.DoubleTryParse(target_height, out val) && val >= -30 && val <= 100) 
			{
				return true;
			}
			MessageBarErrorMessage = "Range -30 to 100";
			return false;
		}

		protected bool ValidateLevelReading(string level_reading)
		{
			if (level_reading.Trim() == "")
			{
				return true;
			}
			double val = 0;
			if (App.FormatMethods.DoubleTryParse(level_reading, out val) && val >= 0 && val <= 30)
			{
				return true;
			}
			MessageBarErrorMessage = "Range 0 to 30";
			return false;
		}

		/// <summary>
		/// Breaks the angle into whole degrees, minutes and seconds, rejects degrees of 360 or more
		/// and minutes or seconds of 60 or more, then rewrites the text without padding. For
		/// example, components 45, 7 and 3 give "45 7 3".
		/// </summary>
		protected bool ValidateHorizontalAngle(ref string horizontal)
		{
			horizontal = horizontal.Trim();
			if (horizontal == "")
			{
				return true;
			}
			int deg = 0;
			int min = 0;
			int sec = 0;
			App.FormatMethods.DisplayAngleToComponents(horizontal, out deg, out min, out sec, false);
			if (deg >= 360)
			{
				MessageBarErrorMessage = "ERROR Horz. Deg.";
				return false;
			}
			if (min >= 60)
			{
				MessageBarErrorMessage = "ERROR Horz. Min.";
				return false;
			}
			if (sec >= 60)
			{
				MessageBarErrorMessage = "ERROR Horz. Sec.";
				return false;
			}
			horizontal = deg.ToString("0") + " " + min.ToString("0") + " " + sec.ToString("0");
			return true;
		}

		protected bool ValidateVerticalAngle(ref string vertical)
		{
			vertical = vertical.Trim();
			if (vertical == "")
			{
				return true;
			}
			int deg = 0;
			int min = 0;
			int sec = 0;
			App.FormatMethods.DisplayAngleToComponents(vertical, out deg, out min, out sec, false);
			if (deg >= 360)
			{
				MessageBarErrorMessage = "ERROR Vert. Deg.";
				return false;
			}
			if (min >= 60)
			{
				MessageBarErrorMessage = "ERROR Vert. Min.";
				return false;
			}
			if (sec >= 60)
			{
				MessageBarErrorMessage = "ERROR Vert. Sec.";
				return false;
			}
			vertical = deg.ToString("0") + " " + min.ToString("0") + " " + sec.ToString("0");
			return true;
		}

		/// <summary>
		/// Mode "HD" or "D" makes H the default type and rejects any 'S'. Any other mode, including
		/// blank (treated as "HVD"), defaults to S. The text is formatted to 3 decimals and split
		/// into a value and a type, then the value is rounded to 2 decimals, capped at 999999.99
		/// and formatted again.
		/// </summary>
		protected bool ValidateDistance(ref string distance, string mode)
		{
			string MaxError = "Distance Too Big";
			string defaultType = "S";
			distance = distance.Trim();
			if (distance == "")
			{
				return true;
			}
			mode = mode.Trim();
			if (mode == "")
			{
				mode = "HVD";
			}
            if (mode == "HD" || mode == "D")
            {
                defaultType = "H";
                if (distance.IndexOf("S") >= 0)
                {
                    MessageBarErrorMessage = "H distance only!";
                    return false;
                }
            }
            distance = App.FormatMethods.DisplayDistanceAndType(distance, 3, defaultType);
            string[] parts = distance.Split(' ');
            if (parts.Length < 2)
            {
                MessageBarErrorMessage = MaxError;
                return false;
            }
            double val = 0;
            if (!App.FormatMethods.DoubleTryParse(parts[0], out val))
            {
                MessageBarErrorMessage = MaxError;
                return false;
            }
            // Rounds to hundredths with Math.Round, which sends an exact half to the even
            // neighbour. For example, 123.456 becomes 12345.6, then 12346, then 123.46.
            val *= 100;
            val = System.Math.Round(val);
            val /= 100;
            if (val > 999999.99)
            {
                MessageBarErrorMessage = MaxError;
                return false;
            }
            distance = val.ToString() + " " + parts[1];
            distance = App.FormatMethods.DisplayDistanceAndType(distance, 2, defaultType);
            return true;
        }

		/// <summary>
		/// Splits on '.', keeps at most 3 digits after the first dot and ignores any text after a
		/// second dot, then rounds to 2 decimals and checks the range -30 to 100. For example,
		/// "5.12345" becomes "5.123" and then "5.12", and "5.1.2" becomes "5.10".
		/// </summary>
		protected bool ValidateTargetHeight(ref string target)
		{
			string RangeError = "Range -30 to 100";
			target = target.Trim();
			if (target == "")
			{
				return true;
			}
			string[] parts = target.Split('.');
			if (parts.Length == 0)
			{
				MessageBarErrorMessage = RangeError;
				return false;
			}
			string feet = parts[0];
			string inches = "";
			if (parts.Length > 1)
			{
				inches = parts[1].Trim();
				if (inches.Length > 3)
				{
					inches = inches.Substring(0, 3);
				}
			}
			target = feet;
			if (inches != "")
			{
				target = target + "." + inches;
			}
			double val = 0;
			if (!App.FormatMethods.DoubleTryParse(target, out val))
			{
				MessageBarErrorMessage = RangeError;
				return false;
			}
			val *= 100;
			val = System.Math.Round(val);
			val /= 100;
            if (val < -30 || val > 100)
            {
                MessageBarErrorMessage = RangeError;
                return false;
            }
            target = val.ToString("0.00");
            return true;
        }

		/// <summary>
		/// Defaults the type to "F" and uses the same format, split and round steps as
		/// ValidateDistance, with 30 as the upper limit.
		/// </summary>
		protected bool ValidateEccentricity(ref string eccentricity)
		{
			string MaxError = "ERROR Too Large!";
			eccentricity = eccentricity.Trim();
			if (eccentricity == "")
			{
				return true;
			}
            eccentricity = App.FormatMethods.DisplayDistanceAndType(eccentricity, 3, "F");
            string[] parts = eccentricity.Split(' ');
            if (parts.Length < 2)
            {
                MessageBarErrorMessage = MaxError;
                return false;
            }
            double val = 0;
            if (!App.FormatMethods.DoubleTryParse(parts[0], out val))
            {
                MessageBarErrorMessage = MaxError;
                return false;
            }
            val *= 100;
            val = System.Math.Round(val);
            val /= 100;
            if (val > 30)
            {
                MessageBarErrorMessage = MaxError;
                return false;
            }
            eccentricity = val.ToString() + " " + parts[1];
            eccentricity = App.FormatMethods.DisplayDistanceAndType(eccentricity, 2, "F");
            return true;
        }

		/// <summary>
		/// Splits on '+'. The part after the plus must contain a '.' at index 0 to 2, so "12+34.5"
		/// passes, while "12+345.6" and "12+34" give a syntax error. Parts after a second '+' are
		/// dropped. The text is converted to a value, rounded to hundredths, capped at 999999.99
		/// and converted back to station text.
		/// </summary>
		protected bool ValidateStation(ref string station)
		{
			string MaxError = "Sta. # too Big!!";
			string Error = "Syntax Error!";
			station = station.Trim();
			if (station == "")
			{
				return true;
			}
			string[] parts = station.Split('+');
			if (parts.Length == 0)
			{
				MessageBarErrorMessage = Error;
				return false;
			}
			string stat = parts[0];
			string plus = "";
			if (parts.Length > 1)
			{
				plus = parts[1].Trim();
				int decpoint = plus.IndexOf('.');
				if (decpoint < 0 || decpoint > 2)
				{
					MessageBarErrorMessage = Error;
					return false;
				}
			}
			station = stat;
			if (plus != "") station = station + "+" + plus;
			double val = App.FormatMethods.ConvertStationTextToValue(station);
			val *= 100;
			val = System.Math.Round(val);
			val /= 100;
			if (val > 999999.99)
			{
				MessageBarErrorMessage = MaxError;
				return false;
			}
			station = App.FormatMethods.ConvertStationValueToText(val);
			return true;
		}

		protected bool ValidateOffset(ref string offset)
		{
			string MaxError = "ERROR Too Large!";
			offset = offset.Trim();
			if (offset == "")
			{
				return true;
			}
			// A leading minus picks "L" as the default type; otherwise the type is "R". The
			// rounded value must lie within ±1200.
			string defaultType = "R";
			if (offset.StartsWith("-"))
			{
				defaultType = "L";
			}
			offset = App.FormatMethods.DisplayDistanceAndType(offset, 3, defaultType);
			string[] parts = offset.Split(' ');
			if (offset.Length < 2)
			{
				MessageBarErrorMessage = MaxError;
				return false;
			}
			double val = 0;
			if (!App.FormatMethods.DoubleTryParse(parts[0], out val))
			{
				MessageBarErrorMessage = MaxError;
				return false;
			}
			val *= 100;
			val = System.Math.Round(val);
			val /= 100;
			if (val < -1200 || val > 1200)
			{
				MessageBarErrorMessage = MaxError;
				return false;
			}
			offset = val.ToString() + " " + parts[1];
            offset = App.FormatMethods.GetValidOffsetDisplay(offset, 2);
			return true;
		}

		protected virtual void Control_KeyPress(KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// The message bar shows the field name from the last Tag item when it has more than one
		/// character, without a leading '+'. For example, "N,+Notes" shows "MSG&gt; Notes". A
		/// pending error takes priority and is cleared once shown.
		/// </summary>
		protected virtual void Control_GotFocus(object sender, EventArgs e)
		{
            Control control = sender as Control;
            if (control == null) return;
            string FieldName = "";
            if (control.Tag != null)
            {
                string tag = control.Tag.ToString().Trim();
                if (tag != "")
                {
                    string[] tags = tag.Split(',');
                    if (tags.Length > 0)
                    {
                        string topTag = tags[tags.Length - 1].Trim();
                        if (topTag.Length > 1)
                        {
                            if (topTag.StartsWith("+")) topTag = topTag.Substring(1);
                            FieldName = topTag;
                        }
                    }
                }
            }
            if (MessageBarErrorMessage == "")
            {
                SetMessageBarText(FieldName);
            }
            else
            {
                SetMessageBarText(MessageBarErrorMessage);
                MessageBarErrorMessage = "";
            }
        }

		protected virtual void Control_LostFocus(object sender, EventArgs e)
		{
		}

        /// <summary>
        /// Prepends the message to the Tag, replacing any earlier one, and the hotkeys and field
        /// name stay last. Get and Remove only see a message that starts with '&gt;' and contains
        /// no comma. For example, "&gt;Bad" on "H,Horizontal" gives "&gt;Bad,H,Horizontal".
        /// </summary>
        protected void SetFieldMessage(Control control, string message)
        {
            if (control.Tag == null) return;
            string originalTag = control.Tag.ToString();
            if (originalTag == "") return;
            RemoveFieldMessage(control);
            string newTag = message + "," + originalTag;
            control.Tag = newTag;
        }

        /// <summary>
        /// Returns the text between the leading '&gt;' and the first comma. For example,
        /// "&gt;Bad,H,Horizontal" gives "Bad". A Tag without a leading '&gt;' gives "".
        /// </summary>
        protected string GetFieldMessage(Control control)
        {
            if (control.Tag == null) return "";
            string tag = control.Tag.ToString();
            if (tag.Length < 2) return "";          // no tags, or no custom tag
            if (tag[0] != '>') return "";           // hasn't been set
            string message = "";
            int msgEnd = tag.IndexOf(",");
            if (msgEnd < 0)
            {
                message = tag.Substring(1);
            }
            else
            {
                message = tag.Substring(1, msgEnd - 1);
            }
            return message;
        }

        /// <summary>
        /// Drops everything up to and including the first comma when the Tag starts with '&gt;'. A
        /// Tag that holds only the message becomes "", and SetFieldMessage then ignores that
        /// control.
        /// </summary>
        protected void RemoveFieldMessage(Control control)
        {
            if (control.Tag == null) return;
            string tag = control.Tag.ToString();
            if (tag == "") return;
            if (tag[0] != '>') return;
            string newTag = "";
            int msgEnd = tag.IndexOf(",");
            if (msgEnd < 0 || msgEnd + 1 >= tag.Length)
            {
                newTag = "";
            }
            else
            {
                newTag = tag.Substring(msgEnd + 1);
            }
            control.Tag = newTag;
        }

        /// <summary>
        /// Shows the pending error once, or the default prompt when there is none.
        /// </summary>
        protected virtual void MessageBar_GotFocus(object sender, EventArgs e)
        {
            string text = "MSG> ";
            if (MessageBarErrorMessage == "")
            {
                text += "Select Field";
            }
            else
            {
                text += MessageBarErrorMessage;
                MessageBarErrorMessage = "";
            }
            txtMessageBar.Text = text;
            txtMessageBar.SelectionStart = txtMessageBar.Text.Length;
            txtMessageBar.SelectionLength = 0;
        }
		#endregion

		#region External Buttons
		/// <summary>
		/// Page actions started from outside this control. The base versions do nothing, so a page
		/// that does not override one ignores it.
		/// </summary>
		internal virtual void PageSave()
		{
		}

		internal virtual void PageDelete()
		{
		}

		internal virtual void PageBack()
		{
		}

		internal virtual void PageForward()
		{
		}

		internal virtual void PageModify()
		{
		}

		internal virtual void PageRollBack()
		{
		}

		internal virtual void PageRollForward()
		{
		}

		internal virtual void PageIncrement()
		{
        }

        internal virtual void PageReUse()
        {
        }

        internal virtual void PagePoll()
        {
        }
        #endregion

		#region Polling

		/// <summary>
		/// The shot being read. It stays set from StartPolling until the finished event clears
		/// it, so only one shot runs at a time.
		/// </summary>
		protected _Common.Survey.Polling.Polling Polling = null;

		/// <summary>
		/// Takes a shot in the mode (see Polling.ObservePoint); PollingFinished fills the page when
		/// it ends. Polling.Cancelled is checked both after construction and after ObservePoint.
		/// </summary>
		protected void StartPolling(string mode)
		{
			// The Polling field stays set until the finish event clears it, so a second request is
			// refused.
			if (this.Polling != null) { SetMessageBarText("Gun Already Busy"); return; }

			this.Polling = new _Common.Survey.Polling.Polling(App);
			if (this.Polling.Cancelled)
			{
				SetMessageBarText(this.Polling.StatusMessage);
				// Clearing the field lets a later StartPolling begin a new shot.
				this.Polling = null;
				return;
			}
			// The handler is attached before ObservePoint starts the shot.
			this.Polling.PollingFinishedEvent += new _Common.Survey.Polling.PollingFinishedDelegate(PagePoll_PollingFinishedEvent);

			this.Polling.ObservePoint(mode);
			if (this.Polling.Cancelled)
			{
				SetMessageBarText(this.Polling.StatusMessage);
				this.Polling = null;
				return;
			}

			SetMessageBarText("Reading Data.");
		}

		/// <summary>
		/// Fills the page's fields from the shot, which was not cancelled.
		/// </summary>
		protected virtual void PollingFinished()
		{
		}

		/// <summary>
		/// Both paths show the status message before setting Polling to null, because
		/// DisplayPollingMessage reads Polling.StatusMessage. A cancelled shot skips
		/// PollingFinished, so the page's fields stay unchanged.
		/// </summary>
		private void PagePoll_PollingFinishedEvent()
		{
			string page = GetType().Name;
			App.PollingLog_ProcessingWaypoint(page, "PagePoll_PollingFinishedEvent", "Update form with results.");
			if (this.Polling.Cancelled)
			{
				App.PollingLog_ProcessingWaypoint(page, "PagePoll_PollingFinishedEvent", "Polling Canceled.");
				DisplayPollingMessage();
				this.Polling = null;
				return;
			}

			PollingFinished();
			DisplayPollingMessage();
			App.PollingLog_ProcessingWaypoint(page, "PagePoll_PollingFinishedEvent", "Reset Polling object.");
			this.Polling = null;
		}

		/// <summary>
		/// The polling status message takes priority. With no message, the message bar gets focus
		/// as if the user had moved there, which shows any pending error.
		/// </summary>
		private void DisplayPollingMessage()
		{
			string err_msg = this.Polling.StatusMessage;
			if (err_msg.Length > 0)
			{
				this.SetMessageBarText(err_msg);
			}
			else
			{
				EventArgs e = new EventArgs();
				// The message bar has no Tag, so the field name is empty and the bar shows "Select
				// Field" or the pending error.
				this.Control_GotFocus(this.txtMessageBar, e);
			}
		}

		#endregion

        #region Designer generated code
		private IContainer components = null;
		
		/// <summary>
		/// The components container is never assigned here, so only the base class disposal runs.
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
		/// Builds the read-only message bar, anchored to the bottom, left and right so that it
		/// stretches with the control.
		/// </summary>
		private void InitializeComponent()
		{
			txtMessageBar = new TextBox();
			SuspendLayout();
			// 
			// txtMessageBar
			// 
			txtMessageBar.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			txtMessageBar.Location = new Point(2, 166);
			txtMessageBar.Name = "txtMessageBar";
			txtMessageBar.ReadOnly = true;
			txtMessageBar.Size = new Size(234, 21);
			txtMessageBar.TabIndex = 0;
			txtMessageBar.Text = "MSG> Select Field";
			// 
			// _MobileControl
			// 
            AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(txtMessageBar);
			Name = "_MobileControl";
			Size = new Size(238, 188);
			ResumeLayout(false);
		}
        #endregion
    }
}
