/*
 * Shows rows of one table from the SQL Server Compact connection of the _Application object in a
 * read-only DataGridView, and edits a row only through a modal EditRowForm dialog. The dialog is
 * built from the same column descriptions that created the grid. Callers must run
 * StartControlDesign first, which creates the grid and both lists. Then they call SetDataSource,
 * the Add* methods and AddDefaultField, and finally FinishControlDesign. The Fields list is shared
 * between column creation and EditCurrentRow. DefaultFields seeds each row made by CreateNewRow,
 * and CurrentRowChangedEvent relays every current-cell change to subscribers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlServerCe;
//The following implements a simple way to
//create an editable grid of data
//using datagrids and subforms
//The grid is not editable directly, but
//the grid links to a subform for the
//editing of the data
//Column definitions can also generate
//the subform to finish the creation
//of the entire editable grid
//Included are functions to implement checkboxes

namespace APP.Desktop.MainForm.Data
{
    internal class DataGridControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Both toolbar buttons start with Visible set to false in InitializeComponent, so this
        /// handler and the next run only once a button has been made visible.
        /// </summary>
        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            EditCurrentRow();
        }

        private void btnNew_Click(object sender, System.EventArgs e)
        {
            CreateNewRow();
        }

        /// <summary>
        /// One entry per grid column, in the order the columns were added; EditCurrentRow replays
        /// them to lay out the dialog, and ControlType picks a text box or a check box.
        /// </summary>
        private struct FieldStruct
        {
            internal int ID;
            internal string Display;
            internal string MappingName;
            internal string DataType;
            internal string ControlType;
            internal int Width;
        }

        /// <summary>
        /// Column name and value that CreateNewRow writes into every new row before the row joins
        /// the table.
        /// </summary>
        private struct DefaultFieldStruct
        {
            internal string MappingName;
            internal object Value;
        }

        /// <summary>
        /// Raised without arguments on every current-cell change, including moves between cells of
        /// the same row.
        /// </summary>
        internal event CurrentRowChangedDelegate CurrentRowChangedEvent;
        private _Common.Survey._Application App;
        private System.Data.DataSet dataSet;
        private System.Data.DataTable dataTable;
        private System.Data.DataView dataView;
        private System.Windows.Forms.DataGridView dataGridView;
        /// <summary>
        /// Both lists hold boxed structs and are created in StartControlDesign, so adding columns
        /// or defaults before that call throws a NullReferenceException.
        /// </summary>
        private ArrayList Fields;
        private ArrayList DefaultFields;

        /// <summary>
        /// Builds only the toolbar and the panel; the grid itself does not exist until
        /// StartControlDesign.
        /// </summary>
        internal DataGridControl(_Common.Survey._Application app)
        {
            App = app;
            InitializeComponent();
        }

        /// <summary>
        /// Creates the grid inside panGrid and makes it read-only, single full-row selection, with
        /// no user adding, deleting or row resizing, so every change has to go through the dialog.
        /// </summary>
        internal void StartControlDesign()
        {
            Fields = new ArrayList();
            DefaultFields = new ArrayList();
            dataGridView = new System.Windows.Forms.DataGridView();
            this.panGrid.Controls.Add(dataGridView);
            dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            System.Windows.Forms.DataGridViewCellStyle HeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            HeaderStyle.BackColor = Color.Aqua;
            HeaderStyle.Font = new Font("Arial", 7, FontStyle.Regular);
            dataGridView.ColumnHeadersDefaultCellStyle = HeaderStyle;
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.ReadOnly = true;
            dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView.MultiSelect = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.CurrentCellChanged += new System.EventHandler(this.dataGridView_CurrentCellChanged);
        }

        private void dataGridView_CurrentCellChanged(object sender, System.EventArgs e)
        {
            if (CurrentRowChangedEvent != null)
            {
                CurrentRowChangedEvent();
            }
        }

        /// <summary>
        /// Example: table "T", filter "A = 1", sort "B" gives "SELECT * FROM T WHERE A = 1 ORDER BY
        /// B". The filter always follows WHERE, so it must be a non-empty condition. It is also
        /// reused as the DataView RowFilter, so it must parse in both syntaxes.
        /// </summary>
        internal void SetDataSource(string table_name, string row_filter, string row_sort)
        {
            string sql_select;
            sql_select = "SELECT * FROM " + table_name + " WHERE " + row_filter;
            if (row_sort != "")
            {
                sql_select = sql_select + " ORDER BY " + row_sort;
            }
            dataSet = new System.Data.DataSet();
            SqlCeDataAdapter sqlCeDataAdapter = new SqlCeDataAdapter(sql_select, App.Data.Connection);
            sqlCeDataAdapter.Fill(dataSet, table_name);
            sqlCeDataAdapter.Dispose();
            // The DataSet is new, so Tables[0] is the table that Fill just created under
            // table_name.
            dataTable = dataSet.Tables[0];
            dataView = new System.Data.DataView(dataTable, row_filter, row_sort, System.Data.DataViewRowState.CurrentRows);
            // Only the columns added through the Add* methods appear; they bind to the view
            // through DataPropertyName.
            dataGridView.AutoGenerateColumns = false;
            dataGridView.DataSource = dataView;
        }

        internal void AddDefaultField(string mapping_name, object field_value)
        {
            DefaultFieldStruct defaultField = new DefaultFieldStruct();
            defaultField.MappingName = mapping_name;
            defaultField.Value = field_value;
            DefaultFields.Add(defaultField);
        }

        /// <summary>
        /// With an empty result nothing is selected, and GetCurrentID then returns "".
        /// </summary>
        internal void FinishControlDesign()
        {
            if (dataGridView.Rows.Count > 0)
            {
                dataGridView.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Returns the first grid column of the selected row as text. If no row is selected, or the
        /// cell value is null and throws, the result stays "". Column 0 is taken to hold the row
        /// ID, which is why AddDeleteIndicators inserts at index 1.
        /// </summary>
        internal string GetCurrentID()
        {
            string result = "";
            try
            {
                if (dataGridView.SelectedRows.Count > 0)
                {
                    result = dataGridView.SelectedRows[0].Cells[0].Value.ToString();
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Scans the rows for a first-column text equal to row_id; when nothing matches it falls
        /// back to the first row. Setting CurrentCell raises CurrentRowChangedEvent through
        /// dataGridView_CurrentCellChanged.
        /// </summary>
        internal void SetCurrentRow(string row_id)
        {
            string cell_data;
            foreach (DataGridViewRow dataRow in dataGridView.Rows)
            {
                cell_data = dataRow.Cells[0].Value.ToString();
                if (cell_data == row_id)
                {
                    dataRow.Selected = true;
                    dataGridView.CurrentCell = dataRow.Cells[0];
                    return;
                }
            }
            if (dataGridView.Rows.Count > 0)
            {
                dataGridView.Rows[0].Selected = true;
                dataGridView.CurrentCell = dataGridView.Rows[0].Cells[0];
            }
        }

        /// <summary>
        /// Same as the five-argument overload with frozen passed as false.
        /// </summary>
        internal void AddTextBoxColumn(string display, string mapping_name, string data_type, int width)
        {
            AddTextBoxColumn(display, mapping_name, data_type, width, false);
        }

        internal void AddTextBoxColumn(string display, string mapping_name, string data_type, int width, bool frozen)
        {
            FieldStruct field = new FieldStruct();
            field.ID = dataGridView.Columns.Count; //this still has to be shifted by 1, but will be okay since this is before adding to the datagridview
            field.Display = display;
            field.MappingName = mapping_name;
            field.DataType = data_type;
            field.ControlType = "TextBox";
            field.Width = width;
            Fields.Add(field);
            // The field is recorded before the grid column is added, so Fields keeps the grid's
            // column order. Type.GetType needs a full name such as "System.String"; an unknown
            // name yields a null ValueType.
            DataGridViewColumn col = new DataGridViewColumn();
            col.HeaderText = display;
            col.DataPropertyName = mapping_name;
            col.ValueType = Type.GetType(data_type);
            col.Width = width;
            DataGridViewCell cell = new DataGridViewTextBoxCell();
            cell.Style.BackColor = Color.Wheat;
            col.CellTemplate = cell;
            dataGridView.Columns.Add(col);
        }

        internal void AddCheckBoxColumn(string display, string mapping_name, int width)
        {
            FieldStruct field = new FieldStruct();
            field.ID = dataGridView.Columns.Count; //this still has to be shifted by 1, but will be okay since this is before adding to the datagridview
            field.Display = display;
            field.MappingName = mapping_name;
            field.DataType = "System.Boolean";
            field.ControlType = "CheckBox";
            field.Width = width;
            Fields.Add(field);
            DataGridViewColumn col = new DataGridViewColumn();
            col.HeaderText = display;
            // Unlike text columns, check-box columns are also named after their display text.
            col.Name = display;
            col.DataPropertyName = mapping_name;
            col.ValueType = Type.GetType("System.Boolean");
            col.Width = width;
            // Two-state cell: a null value shows as unchecked through NullValue, and the
            // indeterminate state also maps to false.
            DataGridViewCheckBoxCell cell = new DataGridViewCheckBoxCell();
            cell.ThreeState = false;
            cell.FalseValue = false;
            cell.IndeterminateValue = false;
            cell.TrueValue = true;
            cell.Style.BackColor = Color.Wheat;
            cell.Style.NullValue = false;
            col.CellTemplate = cell;
            dataGridView.Columns.Add(col);
        }

        /// <summary>
        /// Loads two 16x16 icons from embedded resources and adds a frozen image column at index 1,
        /// which leaves the ID column at index 0. It registers icon mappings for the Modified and
        /// Deleted fields with the value "True", plus matching blue and red font mappings. At least
        /// one column must already exist for index 1 to be valid.
        /// </summary>
        internal void AddDeleteIndicators()
        {
            CustomImageColumn imageCol = new CustomImageColumn("IDelete");
            Stream xStream = _Common.Survey.Helpers.AssemblyHelper.GetEmbeddedResourceStream("APP.Desktop.MainForm.Data.cancel.ico");
            Icon xStrikeIcon = new Icon(xStream, 16, 16);
            Stream xStream2 = _Common.Survey.Helpers.AssemblyHelper.GetEmbeddedResourceStream("APP.Desktop.MainForm.Data.addressbook.ico");

            Icon xModifyIcon = new Icon(xStream2, 16, 16);
            imageCol.AddMapping("Modified", "True", xModifyIcon);
            imageCol.AddMapping("Deleted", "True", xStrikeIcon);
            AddImageColumn(imageCol, 1, 20);
            // Frozen and the empty header are set after the column is handed to the grid.
            imageCol.Frozen = true;
            imageCol.HeaderText = "";
            CustomFontMapping deleteFontMap = new CustomFontMapping();
            deleteFontMap.AddMapping("Modified", "True", Color.Blue);
            deleteFontMap.AddMapping("Deleted", "True", Color.Red);
            AddFontMapping(deleteFontMap);
        }

        /// <summary>
        /// Sets width and cell colour, then hands the column to CustomImageColumn.SetDataGridView,
        /// which receives the grid and the target index.
        /// </summary>
        internal void AddImageColumn(CustomImageColumn col, int index, int width)
        {
            col.Width = width;
            col.CellTemplate.Style.BackColor = Color.Wheat;
            col.SetDataGridView(dataGridView, index);
        }

        internal void AddFontMapping(CustomFontMapping font)
        {
            font.SetDataGridView(dataGridView);
        }

        /// <summary>
        /// Reads the ID from the first cell of the current row and trims it; with no current row or
        /// an empty ID nothing opens. A DBNull ID becomes "" through ToString, so an unsaved row
        /// without an ID is never edited.
        /// </summary>
        private void EditCurrentRow()
        {
            DataGridViewRow dataRow = dataGridView.CurrentRow;
            if (dataRow == null)
            {
                return;
            }
            String row_id = dataRow.Cells[0].Value.ToString().Trim();
            if (row_id == "")
            {
                return;
            }
            // Opens the dialog on the same table, filtered on its "ID" column, and adds one label
            // and editor per entry in Fields. The dialog is modal, and the grid is not reloaded
            // afterwards.
            APP.Desktop.ChildForms.EditRowForm edit_sub = new APP.Desktop.ChildForms.EditRowForm(App);
            edit_sub.StartFormDesign();
            edit_sub.SetDataSource(dataTable.TableName, "ID", row_id);
            FieldStruct field;
            foreach (object o in Fields)
            {
                field = (FieldStruct)o;
                if (field.ControlType == "TextBox")
                {
                    edit_sub.AddLabel(field.Display);
                    edit_sub.AddMappedTextBox(field.MappingName, field.DataType, field.Width);
                    edit_sub.NextLine();
                }
                else if (field.ControlType == "CheckBox")
                {
                    edit_sub.AddLabel(field.Display);
                    edit_sub.AddMappedCheckBox(field.MappingName);
                    edit_sub.NextLine();
                }
            }

            edit_sub.FinishFormDesign();
            edit_sub.ShowDialog(this.ParentForm);
            return;
        }

        /// <summary>
        /// Adds the new row only to the in-memory table, after applying every default. The view
        /// shows current rows, so the new row appears in the grid only if it passes row_filter. The
        /// loop then finds the grid row bound to it.
        /// </summary>
        private void CreateNewRow()
        {
            DataRow new_row = dataTable.NewRow();
            foreach (DefaultFieldStruct defaultField in DefaultFields)
            {
                new_row[defaultField.MappingName] = defaultField.Value;
            }
            dataTable.Rows.Add(new_row);
            //select the row and edit it
            int rowcount = -1;
            foreach (DataGridViewRow gridRow in dataGridView.Rows)
            {
                DataRowView rowView = gridRow.DataBoundItem as DataRowView;
                if (rowView != null && rowView.Row == new_row)
                {
                    rowcount = gridRow.Index;
                    break;
                }
            }
            // A new row that the view's filter leaves out has no grid row to select or edit.
            if (rowcount < 0)
            {
                return;
            }
            // Scrolls the row into view and repaints before moving the current cell onto it.
            dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.Rows[rowcount].Index;
            dataGridView.Refresh();
            // Cells[1] needs at least two columns. Setting the current cell raises
            // CurrentRowChangedEvent before the dialog opens.
            dataGridView.CurrentCell = dataGridView.Rows[rowcount].Cells[1];
            dataGridView.Rows[rowcount].Selected = true;
            EditCurrentRow();
            return;
        }

        #region designer

        /// <summary>
        /// Disposes the designer container when disposing; the base class then releases child
        /// controls.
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


        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panGrid;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton btnNew;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;

        /// <summary>
        /// Places the toolbar at the top and the grid panel below it, anchored on all four sides so
        /// it resizes with the control. The Edit and New buttons start hidden, and the label pads
        /// "[Read-Only]" with spaces.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataGridControl));
            this.panGrid = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panGrid
            // 
            this.panGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panGrid.Location = new System.Drawing.Point(0, 28);
            this.panGrid.Name = "panGrid";
            this.panGrid.Size = new System.Drawing.Size(509, 275);
            this.panGrid.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnEdit,
            this.btnNew,
            this.toolStripLabel1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(509, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnEdit
            // 
            this.btnEdit.Image = ((System.Drawing.Image)(resources.GetObject("btnEdit.Image")));
            this.btnEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(45, 22);
            this.btnEdit.Text = "&Edit";
            this.btnEdit.Visible = false;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnNew
            // 
            this.btnNew.Image = ((System.Drawing.Image)(resources.GetObject("btnNew.Image")));
            this.btnNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(48, 22);
            this.btnNew.Text = "&New";
            this.btnNew.Visible = false;
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(267, 22);
            this.toolStripLabel1.Text = "                                                                   [Read-Only]";
            // 
            // DataGridControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.panGrid);
            this.Name = "DataGridControl";
            this.Size = new System.Drawing.Size(509, 303);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Label with a transparent background colour. Each time Windows requests its creation
        /// parameters, an extra flag is ORed into the extended window style.
        /// </summary>
        internal class TransparentLabel : System.Windows.Forms.Label
        {
            internal TransparentLabel()
            {
                BackColor = System.Drawing.Color.Transparent;
            }

            protected override System.Windows.Forms.CreateParams CreateParams
            {
                get
                {
                    System.Windows.Forms.CreateParams cp = base.CreateParams;
                    cp.ExStyle |= 0x20;
                    return cp;
                }
            }
        }

        #endregion
        #endregion
    }
}
