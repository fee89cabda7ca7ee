/*
 * Builds a data entry panel at run time that shows fields of one or two database rows as labelled
 * text boxes and check boxes, and copies edits back into those in-memory DataRow objects. A caller
 * runs StartControlDesign, points SetDataSource1 and optionally SetDataSource2 at a row, places
 * controls left to right with the Add methods and NextLine, and ends with FinishControlDesign,
 * which can add Save and Cancel buttons and then loads the row values. The Fields list ties each
 * bound control to a row slot, a column and a type name, and both LoadFromCurrentRow and
 * SaveToCurrentRow walk it. Edits are detected by comparing a pipe-joined snapshot of every text
 * box and check box against a baseline taken after loading. SuspendEvents keeps the change
 * handlers quiet while the code itself writes values into the controls.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using _Common.Survey;

namespace APP.Desktop.MainForm.Data
{
    internal class DataRowControl : System.Windows.Forms.UserControl
    {
        #region Private Storage

        /// <summary>
        /// One entry per bound control. TableNumber 1 reads and writes CurrentRow1 and 2 uses
        /// CurrentRow2; any other number matches neither branch, so the field is never saved and is
        /// cleared or unchecked on load. ControlType decides how Control is cast, and DataType is a
        /// full .NET type name string that picks the conversion on save.
        /// </summary>
        private struct FieldStruct
        {
            internal int ID;
            internal int TableNumber;
            internal string MappingName;
            internal string DataType;
            internal string ControlType;
            internal object Control;
            /// <summary>
            /// When true, saving passes the column's previous text and the new box text to
            /// App.UpdatePointListValue.
            /// </summary>
            internal bool UpdatePointList;
        }

        #endregion

        #region Private Members

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// True when the current snapshot differs from the baseline. Every load resets it to false.
        /// </summary>
        internal bool DataChanged;

        private _Application App;
        /// <summary>
        /// Two independent row slots, each filled by its own SetDataSource call, so one panel can
        /// edit columns from two tables.
        /// </summary>
        private DataSet CurrentDataSet1;
        private DataTable CurrentTable1;
        private DataRow CurrentRow1;
        private DataSet CurrentDataSet2;
        private DataTable CurrentTable2;
        private DataRow CurrentRow2;

        private int LayoutOriginX;
        private int LayoutOriginY;
        private int LayoutRowHeight;
        /// <summary>
        /// LayoutButtonsY is the extra vertical gap added above the Save and Cancel buttons, not an
        /// absolute position.
        /// </summary>
        private int LayoutButtonsY;

        /// <summary>
        /// Placement cursor for the next control. Each Add method puts its control at this point
        /// and then moves CurrentX right; NextLine moves down a row.
        /// </summary>
        private int CurrentX;
        private int CurrentY;
        private int CurrentTabIndex;
        private int LabelWidth;
        private int LabelHeight;
        private int LabelMargin;
        private int ButtonWidth;
        private int ButtonHeight;
        private int ButtonMargin;

        /// <summary>
        /// Created by StartControlDesign, so that call has to come before any mapped Add method.
        /// </summary>
        private ArrayList Fields;

        private System.Windows.Forms.Button btnSaveChanges;
        private System.Windows.Forms.Button btnCancelChanges;

        /// <summary>
        /// Set while code fills or saves the controls, so TextChanged and CheckedChanged do not
        /// rerun expansion or change detection on values the code writes.
        /// </summary>
        private bool SuspendEvents;

        #endregion

        #region Controls

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.SuspendLayout();
            // 
            // defaults
            //
            this.AutoScaleMode = AutoScaleMode.None;
            // 
            // dataControl
            // 
            this.AutoScroll = true;
            this.Name = "DataRowControl";
            this.Size = new System.Drawing.Size(628, 381);
            this.Enter += new System.EventHandler(this.DataRowControl_Enter);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion


        #region Private

        /// <summary>
        /// An empty string means there is no baseline yet, and the next UpdateInterface takes the
        /// current snapshot as the baseline.
        /// </summary>
        private string SavedFieldData = "";

        #endregion

        #region Internal
        /// <summary>
        /// App supplies the database connection used by SetDataSource and the chain list helpers
        /// used by the text box handlers.
        /// </summary>
        internal DataRowControl(_Application app)
        {
            App = app; 
            
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        internal void StartControlDesign()
        {
            // Passing (-1, -1) makes both coordinates fall back to the default origin (35, 47).
            StartControlDesign(new Point(-1, -1));
        }

        /// <summary>
        /// Resets the panel for a new layout by clearing controls, bound fields, row references,
        /// tab order and the cursor. Each origin coordinate falls back to its default separately,
        /// so (10, -1) gives (10, 47).
        /// </summary>
        internal void StartControlDesign(Point layout_origin)
        {
            // remove any existing controls
            this.Controls.Clear();

            // initialize storage
            Fields = new ArrayList();

            // initialize table/row
            CurrentTable1 = null;
            // Rows are cleared because SetDataSource only assigns a row when the query returns
            // one, so an empty result leaves null here rather than the row from an earlier layout.
            CurrentRow1 = null;
            CurrentTable2 = null;
            CurrentRow2 = null;
 
            // initialize control design parameters
            CurrentTabIndex = 0;

            LayoutOriginX = layout_origin.X;
            if (LayoutOriginX < 0)
                LayoutOriginX = 35;
            LayoutOriginY = layout_origin.Y;
            if (LayoutOriginY < 0)
                LayoutOriginY = 47;
            // A row height of 23 with 20-pixel controls leaves a 3-pixel gap between rows.
            LayoutRowHeight = 23;
            LayoutButtonsY = 25;

            CurrentX = LayoutOriginX;
            CurrentY = LayoutOriginY;
            LabelWidth = 124;
            LabelHeight = 20;
            LabelMargin = 2;
            ButtonWidth = 112;
            ButtonHeight = 23;
            ButtonMargin = 5;
        }

        internal void FinishControlDesign()
        {
            FinishControlDesign(false);
        }

        /// <summary>
        /// Has to run after the Add calls and SetDataSource, because the final load reads the bound
        /// rows into the controls created so far.
        /// </summary>
        internal void FinishControlDesign(bool show_buttons)
        {
            if (show_buttons)
            {
                // add buttons
                CurrentX = CurrentX + LabelWidth + LabelMargin;
                // The cursor moves right by one label width plus margin (126) and down 25. From
                // (35, 47), Save lands at (161, 72) and Cancel at 161 + 112 + 5 = 278.
                CurrentY = CurrentY + LayoutButtonsY;

                // add button: save changes
                btnSaveChanges = new System.Windows.Forms.Button();
                btnSaveChanges.Text = "Save Changes";
                btnSaveChanges.Location = new System.Drawing.Point(CurrentX, CurrentY);
                btnSaveChanges.Size = new System.Drawing.Size(ButtonWidth, ButtonHeight);
                btnSaveChanges.Enabled = true;
                btnSaveChanges.TabIndex = CurrentTabIndex;
                btnSaveChanges.Click += new EventHandler(this.btnSaveChanges_Click);
                this.Controls.Add(btnSaveChanges);
                CurrentX = CurrentX + ButtonWidth + ButtonMargin;
                CurrentTabIndex++;

                // add button: cancel changes
                btnCancelChanges = new System.Windows.Forms.Button();
                btnCancelChanges.Text = "Cancel";
                btnCancelChanges.Location = new System.Drawing.Point(CurrentX, CurrentY);
                btnCancelChanges.Size = new System.Drawing.Size(ButtonWidth, ButtonHeight);
                btnCancelChanges.Enabled = true;
                btnCancelChanges.TabIndex = CurrentTabIndex;
                btnCancelChanges.Click += new EventHandler(this.btnCancelChanges_Click);
                this.Controls.Add(btnCancelChanges);
                CurrentX = CurrentX + ButtonWidth + ButtonMargin;
                CurrentTabIndex++;
            }

            // Loads last so every bound control exists. If a row slot is null, the load throws and
            // its catch ends the loop early.
            LoadFromCurrentRow();
        }

        /// <summary>
        /// Builds the query by joining the text as given, so search_value goes into the SQL exactly
        /// as written and a text value must include its own quotes. The first returned row becomes
        /// CurrentRow1; with no rows, CurrentRow1 keeps its earlier value.
        /// </summary>
        internal void SetDataSource1(string table_name, string column_name, string search_value)
        {
            string cmd_str = "SELECT * FROM " + table_name +
                " WHERE " + column_name + " = " + search_value;
            CurrentDataSet1 = new DataSet();
            SqlCeDataAdapter adapter = new SqlCeDataAdapter(cmd_str, App.Data.Connection);
            adapter.Fill(CurrentDataSet1, table_name);
            adapter.Dispose();
            CurrentTable1 = CurrentDataSet1.Tables[0];
            DataRow[] rows = CurrentTable1.Select();
            if (rows.Length > 0)
                CurrentRow1 = rows[0];
        }

        /// <summary>
        /// Same as SetDataSource1, but fills the second slot that fields with TableNumber 2 use.
        /// </summary>
        internal void SetDataSource2(string table_name, string column_name, string search_value)
        {
            string cmd_str = "SELECT * FROM " + table_name +
                " WHERE " + column_name + " = " + search_value;
            CurrentDataSet2 = new DataSet();
            SqlCeDataAdapter adapter = new SqlCeDataAdapter(cmd_str, App.Data.Connection);
            adapter.Fill(CurrentDataSet2, table_name);
            adapter.Dispose();
            CurrentTable2 = CurrentDataSet2.Tables[0];
            DataRow[] rows = CurrentTable2.Select();
            if (rows.Length > 0)
                CurrentRow2 = rows[0];
        }

        /// <summary>
        /// Copies each bound column into its control. Events are suspended so that writing a
        /// ShorthandList box does not overwrite the ExpandedList box, which is loaded from its own
        /// column. One try wraps the whole loop, so an exception on any field skips every field
        /// after it.
        /// </summary>
        private void LoadFromCurrentRow()
        {
            SuspendEvents = true;
            try
            {
                foreach (object obj in Fields)
                {
                    FieldStruct fs = (FieldStruct)obj;
                    if (fs.ControlType == "TextBox")
                    {
                        string text = "";
                        // A TableNumber other than 1 or 2 leaves text empty, so the box is
                        // cleared.
                        if (fs.TableNumber == 1)
                        {
                            text = CurrentRow1[fs.MappingName].ToString();
                        }
                        else if (fs.TableNumber == 2)
                        {
                            text = CurrentRow2[fs.MappingName].ToString();
                        }
                        System.Windows.Forms.TextBox tb = (System.Windows.Forms.TextBox)fs.Control;
                        tb.Text = text;
                    }
                    else if (fs.ControlType == "CheckBox")
                    {
                        string text = "";
                        if (fs.TableNumber == 1)
                        {
                            text = CurrentRow1[fs.MappingName].ToString();
                        }
                        else if (fs.TableNumber == 2)
                        {
                            text = CurrentRow2[fs.MappingName].ToString();
                        }
                        
                        // Text that Boolean.Parse rejects, such as the empty string a DBNull
                        // gives, leaves the box unchecked.
                        bool cb_checked = false;
                        try
                        {
                            cb_checked = Boolean.Parse(text);
                        }
                        catch
                        {
                        }
                        
                        CheckBox cb = (CheckBox)fs.Control;
                        cb.Checked = cb_checked;
                    }
                }
            }
            catch
            {
            }

            // Runs even after a failed loop. Clearing the baseline makes the next UpdateInterface
            // treat the values just loaded as unchanged.
            SavedFieldData = "";
            DataChanged = false;
            SuspendEvents = false;
        }

        /// <summary>
        /// Writes control values into the in-memory rows. Each field has its own try, so one bad
        /// entry does not stop the rest. After saving, the panel reloads from the rows and
        /// recomputes button state.
        /// </summary>
        internal void SaveToCurrentRow()
        {
            SuspendEvents = true;
            try
            {
                foreach (object obj in Fields)
                {
                    try
                    {
                        FieldStruct fs = (FieldStruct)obj;
                        if (fs.ControlType == "TextBox")
                        {
                            System.Windows.Forms.TextBox tb = (System.Windows.Forms.TextBox)fs.Control;
                            // Read before the row is overwritten so the point list update receives
                            // the column's previous value.
                            string old_textbox_val = "";
                            if (fs.TableNumber == 1)
                            {
                                old_textbox_val = CurrentRow1[fs.MappingName].ToString();
                                // The type name picks the conversion. For example, "12.5" with
                                // System.Double stores 12.5, while the same text with System.Int32
                                // throws and is reported below. A type name not listed here leaves
                                // the column unchanged.
                                if (fs.DataType == "System.String")
                                    CurrentRow1[fs.MappingName] = tb.Text;
                                if (fs.DataType == "System.Double")
                                    CurrentRow1[fs.MappingName] = Convert.ToDouble(tb.Text);
                                if (fs.DataType == "System.Int32")
                                    CurrentRow1[fs.MappingName] = Convert.ToInt32(tb.Text);
                                if (fs.DataType == "System.DateTime")
                                    CurrentRow1[fs.MappingName] = Convert.ToDateTime(tb.Text);
                            }
                            else if (fs.TableNumber == 2)
                            {
                                old_textbox_val = CurrentRow2[fs.MappingName].ToString();
                                if (fs.DataType == "System.String")
                                    CurrentRow2[fs.MappingName] = tb.Text;
                                if (fs.DataType == "System.Double")
                                    CurrentRow2[fs.MappingName] = Convert.ToDouble(tb.Text);
                                if (fs.DataType == "System.Int32")
                                    CurrentRow2[fs.MappingName] = Convert.ToInt32(tb.Text);
                                if (fs.DataType == "System.DateTime")
                                    CurrentRow2[fs.MappingName] = Convert.ToDateTime(tb.Text);
                            }

                            // mod - handle updating the pointlist (i.e. for note_text)
                            if (fs.UpdatePointList)
                            {
                                // Runs for every field with the flag set, even when the text is
                                // unchanged. For a TableNumber that matches neither slot,
                                // old_textbox_val stays empty.
                                App.UpdatePointListValue(old_textbox_val, tb.Text);
                            }
                        }
                        else if (fs.ControlType == "CheckBox")
                        {
                            System.Windows.Forms.CheckBox cb = (System.Windows.Forms.CheckBox)fs.Control;
                            
                            if (fs.TableNumber == 1)
                            {
                                // Check boxes store the bool directly, with no DataType check.
                                CurrentRow1[fs.MappingName] = cb.Checked;
                            }
                            else if (fs.TableNumber == 2)
                            {
                                CurrentRow2[fs.MappingName] = cb.Checked;
                            }
                        }
                    }
                    catch (Exception field_err)
                    {
                        // An empty box keeps the row value without a word; typed text that does
                        // not convert is reported.
                        if (((System.Windows.Forms.Control)((FieldStruct)obj).Control).Text.Trim() != "")
                            System.Windows.Forms.MessageBox.Show(field_err.Message);
                    }
                }
            }
            catch (Exception err)
            {
                // Catches failures outside the per-field handling and shows them.
                System.Windows.Forms.MessageBox.Show(err.Message);
            }

            // The reload makes the controls show what the rows now hold, so a value that failed to
            // convert reverts to the stored one. Because the reload clears the baseline,
            // UpdateInterface then sees no change and disables the buttons.
            LoadFromCurrentRow();
            UpdateInterface();
        }

        /// <summary>
        /// Compares a fresh snapshot with the baseline and sets DataChanged and the button state to
        /// match. DataChanged is assigned before the button lines, so it keeps its value even if a
        /// button step throws and the empty catch ends the method.
        /// </summary>
        internal void UpdateInterface()
        {
            try
            {
                // if SavedFieldData is empty, it is because the program
                // just started or the changes were just seved, so this
                // form contains values from old record(s)....
                // so store current data as the baseline SavedFieldData
                if (SavedFieldData == "")
                {
                    // Directly after a load, this baseline and the snapshot below are equal, so
                    // the buttons start disabled.
                    SavedFieldData = GetFieldDataString();
                }

                // get current field data
                string current_field_data = GetFieldDataString();

                // compare current data to saved data
                if (current_field_data == SavedFieldData)
                {
                    DataChanged = false;
                    // no changes have been made, don't let user save
                    btnSaveChanges.Enabled = false;
                    btnCancelChanges.Enabled = false;
                }
                else
                {
                    DataChanged = true;
                    // changes have been made...let user save changes
                    btnSaveChanges.Enabled = true;
                    btnCancelChanges.Enabled = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the snapshot by walking this.Controls in collection order and appending each text
        /// box's text or each check box's state, followed by "|". Labels and buttons are skipped,
        /// and unbound text boxes from AddTextBox are included. For example, a box holding "ABC"
        /// and a ticked box give "ABC|True|".
        /// </summary>
        private string GetFieldDataString()
        {
            string field_data = "";
            try
            {
                foreach (System.Windows.Forms.Control ctl in this.Controls)
                {
                    try
                    {
                        System.Windows.Forms.TextBox tb = ctl as System.Windows.Forms.TextBox;
                        if (tb != null)
                        {
                            field_data = field_data + tb.Text + "|";
                        }
                        else
                        {
                            System.Windows.Forms.CheckBox cb = ctl as System.Windows.Forms.CheckBox;
                            if (cb != null)
                            {
                                field_data = field_data + cb.Checked.ToString() + "|";
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return field_data;
        }

        /// <summary>
        /// Returns to the left origin and moves down one row. From (300, 47) with the default
        /// origin, the cursor goes to (35, 70).
        /// </summary>
        internal void NextLine()
        {
            CurrentX = LayoutOriginX;
            CurrentY = CurrentY + LayoutRowHeight;
        }

        /// <summary>
        /// Adds a button with no click handler attached here, LabelHeight tall. The cursor advances
        /// by a label width plus margin (126) whatever width is passed.
        /// </summary>
        internal void AddButton(string btn_text, int width)
        {
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.Text = btn_text;
            button.Location = new System.Drawing.Point(CurrentX, CurrentY);
            button.Size = new System.Drawing.Size(width, LabelHeight);
            button.TabIndex = CurrentTabIndex;
            this.Controls.Add(button);
            CurrentTabIndex++;
            CurrentX = CurrentX + LabelWidth + LabelMargin;
        }

        /// <summary>
        /// Fixed 124 by 20 label with right-aligned text, so it sits next to the control that
        /// follows it.
        /// </summary>
        internal void AddLabel(string label_text)
        {
            System.Windows.Forms.Label lbl = new System.Windows.Forms.Label();
            lbl.Text = label_text;
            lbl.Location = new System.Drawing.Point(CurrentX, CurrentY);
            lbl.Size = new System.Drawing.Size(LabelWidth, LabelHeight);
            lbl.BackColor = Color.FromArgb(158, 190, 245);
            lbl.TextAlign = ContentAlignment.MiddleRight;
            lbl.TabIndex = CurrentTabIndex;
            this.Controls.Add(lbl);
            CurrentTabIndex++;
            CurrentX = CurrentX + LabelWidth + LabelMargin;
        }

        /// <summary>
        /// Read-only box that is not added to Fields, so it is never loaded or saved, but its text
        /// is part of the change snapshot.
        /// </summary>
        internal void AddTextBox(string text, int width)
        {
            System.Windows.Forms.TextBox tb = new System.Windows.Forms.TextBox();
            tb.ReadOnly = true;
            tb.Text = text;
            tb.Location = new System.Drawing.Point(CurrentX, CurrentY);
            tb.Size = new System.Drawing.Size(width, LabelHeight);
            tb.TabIndex = CurrentTabIndex;
            this.Controls.Add(tb);
            CurrentTabIndex++;
            CurrentX = CurrentX + width + LabelMargin;
        }

        /// <summary>
        /// Adds a read-only bound box without point list updating.
        /// </summary>
        internal void AddMappedTextBox(string mapping_name, int table_number, string data_type, int width)
        {
            AddMappedTextBox(mapping_name, table_number, data_type, width, false);
        }

        /// <summary>
        /// Binds to the first row slot without point list updating.
        /// </summary>
        internal void AddMappedTextBox(string mapping_name, string data_type, int width)
        {
            AddMappedTextBox(mapping_name, 1, data_type, width, false);
        }

        /// <summary>
        /// Read-only bound text box with upper-case character casing. Its tab index doubles as the
        /// field ID, and the cursor advances by the given width plus 2.
        /// </summary>
        internal void AddMappedTextBox(string mapping_name, int table_number, string data_type, int width, bool update_point_list)
        {
            System.Windows.Forms.TextBox tb = new System.Windows.Forms.TextBox();
            tb.ReadOnly = true;
            tb.Text = "";
            tb.Location = new System.Drawing.Point(CurrentX, CurrentY);
            tb.Size = new System.Drawing.Size(width, LabelHeight);
            tb.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            tb.Leave += new System.EventHandler(this.TextBox_Leave);
            tb.TabIndex = CurrentTabIndex;
            tb.CharacterCasing = CharacterCasing.Upper;
            this.Controls.Add(tb);
            FieldStruct fs = new FieldStruct();
            fs.ID = tb.TabIndex;
            fs.TableNumber = table_number;
            fs.MappingName = mapping_name;
            fs.DataType = data_type;
            fs.ControlType = "TextBox";
            fs.Control = tb;
            fs.UpdatePointList = update_point_list;
            Fields.Add(fs);
            CurrentTabIndex++;
            
            CurrentX = CurrentX + width + LabelMargin;
        }

        /// <summary>
        /// Same as AddMappedTextBox except that ReadOnly is false, so the user can type into this
        /// box.
        /// </summary>
        internal void AddReadableMappedTextBox(string mapping_name, int table_number, string data_type, int width, bool update_point_list)
        {
            System.Windows.Forms.TextBox tb = new System.Windows.Forms.TextBox();
            tb.ReadOnly = false;
            tb.Text = "";
            tb.Location = new System.Drawing.Point(CurrentX, CurrentY);
            tb.Size = new System.Drawing.Size(width, LabelHeight);
            tb.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            tb.Leave += new System.EventHandler(this.TextBox_Leave);
            tb.TabIndex = CurrentTabIndex;
            tb.CharacterCasing = CharacterCasing.Upper;
            this.Controls.Add(tb);
            FieldStruct fs = new FieldStruct();
            fs.ID = tb.TabIndex;
            fs.TableNumber = table_number;
            fs.MappingName = mapping_name;
            fs.DataType = data_type;
            fs.ControlType = "TextBox";
            fs.Control = tb;
            fs.UpdatePointList = update_point_list;
            Fields.Add(fs);
            CurrentTabIndex++;

            CurrentX = CurrentX + width + LabelMargin;
        }

        /// <summary>
        /// Binds the check box to the first row slot.
        /// </summary>
        internal void AddMappedCheckBox(string mapping_name)
        {
            AddMappedCheckBox(mapping_name, 1);
        }

        /// <summary>
        /// The box is indented 5 pixels and disabled, so the user cannot toggle it here. Starting
        /// from X = 161, it sits at 166 and the cursor ends at 166 + 20 + 2 = 188.
        /// </summary>
        internal void AddMappedCheckBox(string mapping_name, int table_number)
        {
            CurrentX = CurrentX + 5;
            System.Windows.Forms.CheckBox cb = new System.Windows.Forms.CheckBox();
            cb.Enabled = false;
            cb.Location = new System.Drawing.Point(CurrentX, CurrentY);
            cb.Size = new System.Drawing.Size(20, 20);
            cb.Checked = false;
            cb.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            cb.TabIndex = CurrentTabIndex;
            this.Controls.Add(cb);
            FieldStruct fs = new FieldStruct();
            fs.ID = cb.TabIndex;
            fs.TableNumber = table_number;
            fs.MappingName = mapping_name;
            fs.DataType = "System.Boolean";
            fs.ControlType = "CheckBox";
            fs.Control = cb;
            Fields.Add(fs);
            CurrentTabIndex++;
            CurrentX = CurrentX + cb.Width + LabelMargin;
        }

        #endregion

        #region Events

        /// <summary>
        /// Any change in a bound text box re-expands the ShorthandList field into every
        /// ExpandedList box, without rewriting the shorthand text itself. If a helper throws, the
        /// "ERR" marker leaves the expanded box as it was. If no field maps ShorthandList,
        /// flag_string stays empty and the expanded box is cleared.
        /// </summary>
        private void TextBox_TextChanged(object sender, System.EventArgs e)
        {
            string flag_string = "";
            if (!SuspendEvents)
            {
                // update the expanded list
                foreach (FieldStruct fs in Fields)
                {
                    if (fs.MappingName == "ShorthandList")
                    {
                        System.Windows.Forms.TextBox tb = fs.Control as System.Windows.Forms.TextBox;
                        if (tb != null)
                        {
                            try
                            {
                                bool valid_text;
                                string shorthand_list = App.GetValidatedShorthandChainList(tb.Text, out valid_text);
                                flag_string = App.GetExpandedChainList(shorthand_list);
                            }
                            catch
                            {
                                flag_string = "ERR";
                            }
                        }
                    }
                }

                if (flag_string != "ERR")
                {
                    foreach (FieldStruct fs in Fields)
                    {
                        if (fs.MappingName == "ExpandedList")
                        {
                            System.Windows.Forms.TextBox tb = fs.Control as System.Windows.Forms.TextBox;
                            if (tb != null)
                            {
                                tb.Text = flag_string;
                            }
                        }
                    }
                }

                UpdateInterface();
            }
        }

        /// <summary>
        /// Unlike TextChanged, this writes the validated shorthand back into its own box before
        /// expanding it. When validation changes the text, that assignment also raises TextChanged.
        /// </summary>
        private void TextBox_Leave(object sender, System.EventArgs e)
        {
            string flag_string = "";
            if (!SuspendEvents)
            {
                foreach (FieldStruct fs in Fields)
                {
                    if (fs.MappingName == "ShorthandList")
                    {
                        System.Windows.Forms.TextBox tb = fs.Control as System.Windows.Forms.TextBox;
                        if (tb != null)
                        {
                            try
                            {
                                bool valid_text;
                                tb.Text = App.GetValidatedShorthandChainList(tb.Text, out valid_text);
                                flag_string = App.GetExpandedChainList(tb.Text);
                            }
                            catch
                            {
                                flag_string = "ERR";
                            }
                        }
                    }
                }

                if (flag_string != "ERR")
                {
                    foreach (FieldStruct fs in Fields)
                    {
                        if (fs.MappingName == "ExpandedList")
                        {
                            System.Windows.Forms.TextBox tb = fs.Control as System.Windows.Forms.TextBox;
                            if (tb != null)
                            {
                                tb.Text = flag_string;
                            }
                        }
                    }
                }

                UpdateInterface();
            }
        }

        /// <summary>
        /// Check box changes only need the button state recomputed.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!SuspendEvents)
            {
                UpdateInterface();
            }
        }

        /// <summary>
        /// Saves and then closes the hosting form. If the parent is not a Form, f is null, the
        /// empty catch absorbs the exception, and the panel stays open.
        /// </summary>
        private void btnSaveChanges_Click(object sender, System.EventArgs e)
        {
            if (!SuspendEvents)
            {
                SaveToCurrentRow();

                // try to close the form parent
                try
                {
                    Form f = this.Parent as Form;
                    f.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Discards edits by reloading the stored row values, then closes the hosting form in the
        /// same way as Save.
        /// </summary>
        private void btnCancelChanges_Click(object sender, System.EventArgs e)
        {
            if (!SuspendEvents)
            {
                LoadFromCurrentRow();
                UpdateInterface();

                // try to close the form parent
                try
                {
                    Form f = this.Parent as Form;
                    f.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Recomputes the button state each time focus enters the panel.
        /// </summary>
        private void DataRowControl_Enter(object sender, System.EventArgs e)
        {
            UpdateInterface();
        }

        #endregion
    }
}
