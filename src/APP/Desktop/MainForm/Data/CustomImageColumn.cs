using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace APP.Desktop.MainForm.Data
{
    /// <summary>
    /// Raised by DataGridControl when its current row changes.
    /// </summary>
    internal delegate void CurrentRowChangedDelegate();

    /// <summary>
    /// An image column that shows, per row, the icon of the last mapping whose column text matches
    /// the row's value; rows matching no mapping show a blank.
    /// </summary>
    class CustomImageColumn : DataGridViewImageColumn
    {
        private List<ImageMapping> ImageMappings = new List<ImageMapping>();
        private struct ImageMapping
        {
            public string Column;
            public string Value;
            public Image image;
        }

        private static readonly Image Blank = new Bitmap(1, 1);

        public CustomImageColumn(string name)
        {
            this.Name = name;
            this.ValuesAreIcons = false;
            this.DefaultCellStyle.NullValue = null;
        }

        public void AddMapping(string column_name, string value, Icon icon)
        {
            ImageMapping im;
            im.Column = column_name;
            im.Value = value;
            im.image = icon.ToBitmap();
            ImageMappings.Add(im);
        }

        /// <summary>
        /// Inserts the column at the index and formats its cells from then on.
        /// </summary>
        public void SetDataGridView(DataGridView dgv, int index)
        {
            dgv.Columns.Insert(index, this);
            dgv.CellFormatting += new DataGridViewCellFormattingEventHandler(datagridview_CellFormatting);
        }

        void datagridview_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex != this.Index || e.RowIndex < 0) return;
            DataGridViewRow row = this.DataGridView.Rows[e.RowIndex];
            Image image = Blank;
            foreach (ImageMapping im in ImageMappings)
            {
                if (RowValue(row, im.Column) == im.Value) image = im.image;
            }
            e.Value = image;
            e.FormattingApplied = true;
        }

        /// <summary>
        /// The row's text in the named grid column, else in the bound row's column; "" when absent.
        /// </summary>
        private static string RowValue(DataGridViewRow row, string column_name)
        {
            try
            {
                if (row.DataGridView.Columns.Contains(column_name)) return Convert.ToString(row.Cells[column_name].Value);
                System.Data.DataRowView view = row.DataBoundItem as System.Data.DataRowView;
                if (view != null && view.Row.Table.Columns.Contains(column_name)) return Convert.ToString(view.Row[column_name]);
            }
            catch { }
            return "";
        }
    }
}
