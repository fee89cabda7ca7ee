/*
 * Colours whole rows of one DataGridView by rule. Each mapping pairs a column name and a text
 * value with a colour, and a row whose cell text equals that value gets that fore colour.
 * SetDataGridView attaches the grid and hooks cell edits, a one-shot timer and binding completion
 * so the rows get restyled. AddMapping restyles every row straight away.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;


namespace APP.Desktop.MainForm.Data
{
    class CustomFontMapping
    {

        private List<FontMapping> FontMappings;
        /// <summary>
        /// A rule: Column names the cell, Value is compared with that cell's ToString text, and
        /// color is given to the whole row.
        /// </summary>
        private struct FontMapping
        {
            public string Column;
            public string Value;
            public Color color;
        }

        DataGridView datagridview;
        System.Windows.Forms.Timer test_time;

        public CustomFontMapping()
        {
            FontMappings = new List<FontMapping>();
        }

        public void SetDataGridView(DataGridView dgv)
        {
            this.datagridview = dgv;
            this.datagridview.CellEndEdit += new DataGridViewCellEventHandler(datagridview_CellEndEdit);
            // With a 1 ms interval the timer ticks once the message loop runs again, and the tick
            // handler stops it, so all rows are styled once after the grid is attached.
            test_time = new Timer();
            test_time.Interval = 1;
            test_time.Tick +=new EventHandler(test_time_Tick);
            test_time.Start();
            // Mono makes the rows again when the grid is first shown, dropping their styles.
            dgv.DataBindingComplete += delegate { SetAllStyles(); };
        }

        void test_time_Tick(object sender, EventArgs e)
        {
            test_time.Stop();
            SetAllStyles();
        }

        void datagridview_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            SetRowStyle(e.RowIndex);
        }

        /// <summary>
        /// Returns false if storing or restyling throws, but the mapping is appended before
        /// restyling, so it stays stored even then. Before a grid is set, SetAllStyles returns at
        /// once and the mapping takes effect at the next restyle.
        /// </summary>
        public bool AddMapping(string column_name, string value, Color color)
        {
            try
            {
                FontMapping fm;
                fm.color = color;
                fm.Value = value;
                fm.Column = column_name;
                FontMappings.Add(fm);
                SetAllStyles();
            }
            catch
            {
                return false;
            }
            return true;
        }

        private void SetAllStyles()
        {
            if (datagridview == null)
                return;
            for (int i = 0; i < datagridview.Rows.Count; i++)
                SetRowStyle(i);
        }

        /// <summary>
        /// Checks every mapping in list order without stopping at a match, so when several match,
        /// the last one's colour wins. When none match, the row goes back to the grid's default
        /// fore colour.
        /// </summary>
        private void SetRowStyle(int row)
        {
            try
            {
                bool found = false;
                foreach (FontMapping fm in FontMappings)
                {
                    string value = "";
                    // A missing column or a null cell throws here, and the value stays empty for
                    // the comparison.
                    try { value = datagridview.Rows[row].Cells[fm.Column].Value.ToString(); }
                    catch { }
                    if (value == fm.Value)
                    {
                        found = true;
                        datagridview.Rows[row].DefaultCellStyle.ForeColor = fm.color;
                    }
                }
                if (found == false)
                    datagridview.Rows[row].DefaultCellStyle.ForeColor = datagridview.DefaultCellStyle.ForeColor;
            }
            catch { }
            // Runs once per row, so SetAllStyles repaints the grid once for each row.
            datagridview.Refresh();

        }
    }
}
