/*
 * Orders observation reading rows for sorting: first by PositionNo, then by the Modified flag,
 * then by the Deleted flag, then by TimeStamp. The parsing goes through App.FormatMethods, and a
 * value that fails to parse is handled as its own case at each stage rather than as an error.
 */
using System;
using System.Data;

namespace _Common.Survey.Methods.DataRowComparers
{
    class OBSReadingsSortComparer : System.Collections.Generic.IComparer<DataRow>
    {
        private _Application App;

        internal OBSReadingsSortComparer(_Application app)
        {
            App = app;
        }
            
        public int Compare(DataRow x, DataRow y)
        {
            int int_tmp = 0;

            // first check position numbers
            int x_pos_no = -1;
            // A PositionNo that fails to parse counts as -1, so such rows sort before position 0.
            if (App.FormatMethods.IntTryParse(x["PositionNo"].ToString(), out int_tmp))
                x_pos_no = int_tmp;

            int y_pos_no = -1;
            if (App.FormatMethods.IntTryParse(y["PositionNo"].ToString(), out int_tmp))
                y_pos_no = int_tmp;

            if (x_pos_no < y_pos_no)
                return -1;

            if (x_pos_no > y_pos_no)
                return 1;

            // now we know the position numbers are the same
            // second check for modified data record
            bool bool_tmp = false;
            bool x_is_null = false;
            bool x_modified = false;
            if (App.FormatMethods.BoolTryParse(x["Modified"].ToString(), out bool_tmp))
                x_modified = bool_tmp;
            else
                x_is_null = true;

            bool y_is_null = false;
            bool y_modified = false;
            if (App.FormatMethods.BoolTryParse(y["Modified"].ToString(), out bool_tmp))
                y_modified = bool_tmp;
            else
                y_is_null = true;

            // At this stage, an unparsable Modified value sorts first, then false, then true.
            if (x_is_null && !y_is_null)
                return -1;
            if (!x_is_null && y_is_null)
                return 1;
            if (!x_is_null && !y_is_null)
            {
                if (!x_modified && y_modified)
                    return -1;
                if (x_modified && !y_modified)
                    return 1;
            }

            // third check for deleted data record
            // but only decide on deleted when not decided on modified
            if (!x_modified)
            {
                // initialize comparer variables
                bool_tmp = false;
                // This point is reached with x not modified only when both Modified values are
                // false or both failed to parse. If x is modified, y is too, and the Deleted stage
                // is skipped. The Deleted stage then uses the same order: unparsable, then false,
                // then true.
                x_is_null = false;
                bool x_deleted = false;
                y_is_null = false;
                bool y_deleted = false;

                if (App.FormatMethods.BoolTryParse(x["Deleted"].ToString(), out bool_tmp))
                    x_deleted = bool_tmp;
                else
                    x_is_null = true;

                if (App.FormatMethods.BoolTryParse(y["Deleted"].ToString(), out bool_tmp))
                    y_deleted = bool_tmp;
                else
                    y_is_null = true;

                if (x_is_null && !y_is_null)
                    return -1;
                if (!x_is_null && y_is_null)
                    return 1;
                if (!x_is_null && !y_is_null)
                {
                    if (!x_deleted && y_deleted)
                        return -1;
                    if (x_deleted && !y_deleted)
                        return 1;
                }
            }

            // finally check the timestamp
            DateTime dt_tmp = DateTime.Now;
            bool x_dt_is_null = false;
            DateTime x_timestamp = DateTime.Now;
            if (App.FormatMethods.DateTimeTryParse(x["TimeStamp"].ToString(), out dt_tmp))
                x_timestamp = dt_tmp;
            else
                x_dt_is_null = true;

            bool y_dt_is_null = false;
            DateTime y_timestamp = DateTime.Now;
            if (App.FormatMethods.DateTimeTryParse(y["TimeStamp"].ToString(), out dt_tmp))
                y_timestamp = dt_tmp;
            else
                y_dt_is_null = true;

            // Unlike the earlier stages, a row whose TimeStamp fails to parse sorts after rows
            // that have one.
            if (x_dt_is_null && !y_dt_is_null)
                return 1;
            if (!x_dt_is_null && y_dt_is_null)
                return -1;

            // if both are null return 0 (not required to do this)
            if (x_dt_is_null && y_dt_is_null)
                return 0;

            // The result is reduced to -1, 0 or 1, so earlier timestamps come first.
            int result = x_timestamp.CompareTo(y_timestamp);
            if (result < 0)
                return -1;
            if (result > 0)
                return 1;

            return 0;
        }
    }
}
