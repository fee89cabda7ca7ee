/*
 * Converts between the text forms a survey application uses: station values such as "12+34.50",
 * packed D.MMSS and space-separated angles, distances with a one-letter suffix, OBS and LandXML
 * date, time and code strings, and backslash-escaped byte strings. The only state is the
 * _Application reference taken at construction. ValidateFeatureCode uses it to search the settings
 * XML, and DisplayAngleFromSeconds uses it for angle conversion. Most methods build on the padding
 * helpers FixedLengthLeft and FixedLengthRight and on the exception-catching parse wrappers near
 * the end, so bad input mostly yields zero, empty text or false rather than an exception. Station
 * text is read by ConvertStationTextToValue and written by ConvertStationValueToText, and angle
 * text is read by DisplayAngleToComponents and written by HandHeldAngleDisplay.
 */
using System;
using System.Collections;
using System.Data.SqlServerCe;
using System.Xml;

namespace _Common.Survey.Methods
{
    /// <summary>
    /// Holds no state beyond the application reference, so one instance can serve any number of
    /// calls in any order.
    /// </summary>
    public class FormatMethods
    {
        /// <summary>
        /// Read only by ValidateFeatureCode, through Settings_XML, and by DisplayAngleFromSeconds,
        /// through ConversionMethods; both throw a null reference exception if the constructor was
        /// given null.
        /// </summary>
        private _Application App;

        #region Constructor

        internal FormatMethods(_Application app)
        {
            App = app;
        }

        #endregion

        #region Splitting and converting text and number

        /// <summary>
        /// Splits a trailing run of digits off the text: "PT105" gives "PT" and 105, "EDGE" gives
        /// "EDGE" and 0, and "42" gives "" and 42. It returns true on every path, so the result
        /// tells callers nothing; both outputs are set before any return.
        /// </summary>
        internal bool SplitTextAndNumber(string input_text, out string output_text, out int output_number)
        {
            output_text = "";
            output_number = 0;
            // Empty input leaves both outputs at their defaults.
            if (input_text == "") return true;

            // Character codes 48 to 57 are the digits '0' to '9'. When the last character is not
            // one of them there is no number, and the whole input becomes the text part.
            char last_char = input_text[input_text.Length - 1];
            int char_index = last_char;
            if (char_index < 48 || char_index > 57)
            {
                output_text = input_text;
                return true;
            }

            // The last character is already known to be a digit, so the backward scan starts one
            // position before it.
            int num_start = 0;
            num_start = input_text.Length - 2;

            for (; num_start >= 0; num_start--)
            {
                last_char = input_text[num_start];
                char_index = last_char;
                if (char_index < 48 || char_index > 57)
                {
                    // Stepping forward past the non-digit makes num_start point at the first digit
                    // of the trailing run; in "PT105" the scan stops on 'T' at index 1 and
                    // num_start becomes 2.
                    num_start++;
                    break;
                }
            }

            // Complete text
            if (num_start < 0)
            {
                // Reached only when the loop ran off the front without a break, leaving num_start
                // at -1, which means every character is a digit. A run too long for int makes
                // int.Parse throw, and the number falls back to 0.
                try { output_number = int.Parse(input_text); }
                catch { output_number = 0; }
                return true;
            }

            // The text part keeps everything before the digit run unchanged, so "A-07" gives "A-"
            // and 7; the leading zero is lost in the int.
            output_text = input_text.Substring(0, num_start);
            string num_string = input_text.Substring(num_start);
            try { output_number = int.Parse(num_string); }
            catch { output_number = 0; }
            return true;
        }

        #endregion

        #region Padding a string value

        /// <summary>
        /// Enables truncation, so for a MaxLen of zero or more the result always has exactly MaxLen
        /// characters.
        /// </summary>
        internal string FixedLengthLeft(string strIn, string FillChar, int MaxLen)
        {
            return FixedLengthLeft(strIn, FillChar, MaxLen, true);
        }

        /// <summary>
        /// Appends copies of the first character of FillChar until the text reaches MaxLen, so
        /// ("7", "0", 3) gives "700". Longer input is cut to its first MaxLen characters, so
        /// ("12345", "0", 3) gives "123", unless truncateValue is false, in which case it is
        /// returned whole. An empty FillChar makes Substring throw.
        /// </summary>
        internal string FixedLengthLeft(string strIn, string FillChar, int MaxLen, bool truncateValue)
        {
            int curLen = strIn.Length;
            // A negative difference means the input is already long enough, and the padding loop
            // does not run.
            int lenDiff = MaxLen - curLen;
            int i;
            string strOut = "";

            FillChar = FillChar.Substring(0, 1);
            strOut = strIn;
            for (i = 0; i < lenDiff; i++)
            {
                strOut += FillChar;
            }

            if (strOut.Length > MaxLen)
            {
                if (truncateValue)
                {
                    strOut = strOut.Substring(0, MaxLen);
                }
            }

            return strOut;
        }

        /// <summary>
        /// Pads on the left by prepending the first character of FillChar, so ("7", "0", 2) gives
        /// "07". Input longer than MaxLen always keeps its rightmost MaxLen characters, so ("123",
        /// "0", 2) gives "23"; there is no option to keep it whole.
        /// </summary>
        internal string FixedLengthRight(string strIn, string FillChar, int MaxLen)
        {
            int curLen = strIn.Length;
            int lenDiff = MaxLen - curLen;
            int i;
            string strOut = "";

            FillChar = FillChar.Substring(0, 1);
            strOut = strIn;
            for (i = 0; i < lenDiff; i++)
            {
                strOut = FillChar + strOut;
            }

            if (strOut.Length > MaxLen)
            {
                strOut = strOut.Substring(strOut.Length - MaxLen, MaxLen);
            }

            return strOut;
        }

        #endregion

        #region Convert station values to display

        /// <summary>
        /// Formats a station number as hundreds, then '+', then a two-digit remainder and two
        /// decimals. Tracing 1234.567: it rounds to 1234.57, sta100 is 12, staByHund is 34 and
        /// staRight is 0.57, so the result is "12+34.57". A value of 5 gives "0+05.00".
        /// </summary>
        internal string ConvertStationValueToText(double inVal)
        {
            int sta100 = 0;
            int staByHund = 0;
            int decimalIndex = 0;
            decimal staRight = System.Convert.ToDecimal(0.00);

            // Rounding to two places and then working in decimal keeps the later subtraction
            // exact, so staRight is the true hundredths part rather than a binary-fraction
            // approximation.
            decimal staIn = decimal.Round(System.Convert.ToDecimal(inVal), 2);
            decimal staInt = 0;

            string strRight = "";
            string strOut = "";

            // The int casts truncate toward zero. They split off the whole hundreds first and then
            // the whole units below them.
            sta100 = (int)(staIn / 100);
            staByHund = (int)(staIn - (sta100 * 100));
            staInt = decimal.Add(System.Convert.ToDecimal(sta100 * 100), System.Convert.ToDecimal(staByHund));
            staRight = decimal.Subtract(staIn, staInt);

            strOut = sta100.ToString() + "+";
            strOut += FixedLengthRight(staByHund.ToString(), "0", 2);

            // A zero fraction takes the else branch and gets a literal ".00".
            if (!decimal.Equals(staRight, System.Convert.ToDecimal(0.00)))
            {
                // The fraction is below one, so its text looks like "0.57". The part from the '.'
                // onward is parsed again and formatted with "#.00", which gives ".57" with no
                // leading zero. When the '.' is missing or comes first, ".00" is appended instead.
                strRight = decimal.Round(staRight, 2).ToString();
                decimalIndex = strRight.IndexOf(".");
                if (decimalIndex < 1)
                {
                    strOut = strOut + ".00";
                }
                else
                {
                    strOut += string.Format("{0:#.00}", System.Convert.ToDecimal(strRight.Substring(decimalIndex)));
                }
            }
            else
            {
                strOut += ".00";
            }

            return strOut;
        }

        /// <summary>
        /// Rounds numeric text to 0 to 4 decimal places and formats it with exactly that many, so
        /// ("3.14159", 2) gives "3.14" and ("2", 3) gives "2.000". A precision outside 0 to 4, or
        /// text that does not parse, gives "". Math.Round by default sends exact halves to the even
        /// neighbour, so ("2.5", 0) gives "2".
        /// </summary>
        internal string RoundString(string in_number, int precision)
        {
            if (precision < 0 || precision > 4) return "";

            double value = 0.0;
            if (!DoubleTryParse(in_number, out value)) return "";

            double d = 0d;
            string fmt = "0";
            if (precision == 0)
            {
                d = Math.Round(value);
            }
            else
            {
                double d_temp = Math.Pow(10, precision);
                d = value * d_temp;
                d = Math.Round(d);
                d = d / d_temp;

                // The format string gets one '0' per decimal place, so precision 3 builds "0.000"
                // and trailing zeros are kept.
                fmt = fmt + ".";
                for (int i = 0; i < precision; i++)
                {
                    fmt = fmt + "0";
                }
            }

            string s = d.ToString(fmt);
            return s;
        }

        /// <summary>
        /// Reads station text back into a number. The part before '+' counts hundreds and the part
        /// after it is added, so "12+34.5" gives 1234.5 and "12+" gives 1200. Text with no '+', or
        /// with '+' first, is parsed whole, so "1234.5" gives 1234.5 and "+34" gives 34. Empty or
        /// blank text, or any exception, gives 0.
        /// </summary>
        internal double ConvertStationTextToValue(string inVal)
        {
            int plusIndex = 0;
            double staInt = 0.0;
            double staRight = 0.0;
            double staOut = 0.0;

            try
            {
                if (inVal.Trim() == "") return 0;

                plusIndex = inVal.IndexOf("+");
                // Requiring plusIndex > 0 sends a leading '+' to the plain-number branch, where
                // double parsing reads it as a sign.
                if (plusIndex > 0)
                {
                    // True when at least one character follows the '+'.
                    if (plusIndex < (inVal.Length - 1))
                    {
                        // An unparsable hundreds part becomes 0 instead of failing the whole
                        // value, so "x+34" gives 34.
                        if (!DoubleTryParse(inVal.Substring(0, plusIndex), out staInt))
                        {
                            staInt = 0;
                        }
                        staInt = staInt * 100;
                        staRight = System.Convert.ToDouble(inVal.Substring(plusIndex + 1));
                    }
                    else
                    {
                        if (!DoubleTryParse(inVal.Substring(0, plusIndex), out staInt))
                        {
                            staInt = 0;
                        }
                        staInt = staInt * 100;
                    }
                }
                else
                {
                    if (!DoubleTryParse(inVal, out staInt))
                    {
                        staInt = 0;
                    }
                }
                staOut = staInt + staRight;
            }
            catch
            {
                staOut = 0;
            }

            return staOut;
        }

        /// <summary>
        /// Formats a station region written as "start/end". The start goes through
        /// ValidatedStationDisplay and the end is appended as typed after " / ", so "1234/5678"
        /// gives "12+34.00 / 5678". With no '/' only the start is shown. With a leading '/' the
        /// start display is empty, giving " / 5678". Empty input gives "".
        /// </summary>
        internal string ValidatedStationRegionDisplay(string valid_value)
        {
            int forward_slash_index = 0;
            string station_start_part = "";
            string station_end_part = "";
            string station_display = "";

            if (valid_value.Length > 0)
            {
                forward_slash_index = valid_value.IndexOf("/");
                if (forward_slash_index < 0)
                {
                    station_start_part = valid_value;
                }
                else
                {
                    if (forward_slash_index > 0)
                    {
                        station_start_part = valid_value.Substring(0, forward_slash_index);
                    }
                    // A trailing '/' leaves the end part empty, so no separator is added.
                    if (forward_slash_index + 1 < valid_value.Length)
                    {
                        station_end_part = valid_value.Substring(forward_slash_index + 1);
                    }
                }

                station_display = ValidatedStationDisplay(station_start_part);

                if (station_end_part.Length > 0)
                {
                    station_display.Trim();
                    station_display += " / ";
                    station_display += station_end_part;
                }
            }

            return station_display;
        }

        internal string ValidatedStationDisplay(string valid_value)
        {
            int plusIndex = 0;
            double stationValue = 0.0;
            string returnDisplay = "";

            if (valid_value.Length > 0)
            {
                plusIndex = valid_value.IndexOf("+");
                if (plusIndex < 0)
                {
                    stationValue = System.Convert.ToDouble(valid_value);
                }
                else
                {
                    stationValue = ConvertStationTextToValue(valid_value);
                }
                returnDisplay = ConvertStationValueToText(stationValue);
            }

            return returnDisplay;
        }

        /// <summary>
        /// Checks that station text parses. With a '+' after the first character, both sides must
        /// convert to double; otherwise the whole text must. Empty text counts as valid. A missing
        /// part after '+' fails here, so "12+" is invalid even though ConvertStationTextToValue
        /// reads it as 1200.
        /// </summary>
        internal bool IsValidStationValue(string station_value)
        {
            int plusIndex = 0;
            bool good = true;

            if (station_value.Length > 0)
            {
                try
                {
                    plusIndex = station_value.IndexOf("+");
                    if (plusIndex > 0)
                    {
                        System.Convert.ToDouble(station_value.Substring(0, plusIndex));
                        // Steps past the '+' so the second conversion covers exactly the
                        // characters after it.
                        plusIndex++;
                        System.Convert.ToDouble(station_value.Substring(plusIndex, station_value.Length - plusIndex));
                    }
                    else
                    {
                        System.Convert.ToDouble(station_value);
                    }
                }
                catch
                {
                    good = false;
                }
            }

            return good;
        }

        #endregion

        #region Convert string to other form

        internal double StringToDouble(string in_value)
        {
            try
            {
                return System.Convert.ToDouble(in_value);
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Drops everything from the first '.' before converting, which truncates toward zero:
        /// "12.9" gives 12 and "-3.7" gives -3. A '.' at index 0, as in ".5", is not stripped, so
        /// the conversion fails and 0 is returned; overflow also returns 0.
        /// </summary>
        internal long StringToInt64(string in_value)
        {
            try
            {
                int decimal_point_index = in_value.IndexOf(".");
                if (decimal_point_index > 0)
                {
                    in_value = in_value.Substring(0, decimal_point_index);
                }
                return System.Convert.ToInt64(in_value);
            }
            catch
            {
                return 0;
            }
        }

        #endregion

        #region Clean strings for SqlCe

        /// <summary>
        /// Removes every single and double quote character, so "O'Brien" becomes "OBrien" and the
        /// value cannot close a quoted literal in a filter expression.
        /// </summary>
        internal string CleanRowFilter(string in_value)
        {
            string out_value = "";
            for (int i = 0; i < in_value.Length; i++)
            {
                if (in_value[i].ToString() != "'")
                    if (in_value[i].ToString() != @"""")
                        out_value += in_value[i].ToString();
            }
            return out_value;
        }

        #endregion

        #region Convert data types to OBS strings (includes fixed length padding left)

        /// <summary>
        /// Formats the 24-hour time as HH:MM:SS; the "0#" format pads single digits, so 7 minutes
        /// becomes "07".
        /// </summary>
        internal string DateTimeToOBSTime(System.DateTime dt)
        {
            string OBSTime, hrStr, minStr, secStr;

            hrStr = dt.Hour.ToString("0#");
            minStr = dt.Minute.ToString("0#");
            secStr = dt.Second.ToString("0#");
            OBSTime = hrStr + ":" + minStr + ":" + secStr;
            return OBSTime;
        }

        /// <summary>
        /// Formats as MM/DD/YY; Substring(2) of a four-digit year keeps its last two digits.
        /// </summary>
        internal string DateTimeToOBSDate(System.DateTime dt)
        {
            string OBSTime, monthStr, dayStr, yearStr;

            monthStr = dt.Month.ToString("0#");
            dayStr = dt.Day.ToString("0#");
            yearStr = dt.Year.ToString();
            OBSTime = monthStr + "/" + dayStr + "/" + yearStr.Substring(2);
            return OBSTime;
        }

        /// <summary>
        /// Formats as YYYY-MM-DD; the year is not padded.
        /// </summary>
        internal string DateTimeToLandXMLDate(System.DateTime dt)
        {
            string XMLDate, monthStr, dayStr, yearStr;

            monthStr = dt.Month.ToString("0#");
            dayStr = dt.Day.ToString("0#");
            yearStr = dt.Year.ToString();
            XMLDate = yearStr + "-" + monthStr + "-" + dayStr;
            return XMLDate;
        }

        /// <summary>
        /// Milliseconds use "00#", so 7 becomes "007" and the time reads HH:MM:SS.fff.
        /// </summary>
        internal string DateTimeToLandXMLTime(System.DateTime dt)
        {
            string XMLTime, hrStr, minStr, secStr, msecStr;

            hrStr = dt.Hour.ToString("0#");
            minStr = dt.Minute.ToString("0#");
            secStr = dt.Second.ToString("0#");
            msecStr = dt.Millisecond.ToString("00#");
            XMLTime = hrStr + ":" + minStr + ":" + secStr + "." + msecStr;
            return XMLTime;
        }

        /// <summary>
        /// Joins the date and time parts with 'T', giving YYYY-MM-DDTHH:MM:SS.fff with no time zone
        /// suffix.
        /// </summary>
        internal string DataTimeToLandXMLDateTime(System.DateTime dt)
        {
            string XMLDateTime;
            string XMLDate = DateTimeToLandXMLDate(dt);
            string XMLTime = DateTimeToLandXMLTime(dt);
            XMLDateTime = XMLDate + "T" + XMLTime;
            return XMLDateTime;
        }

        /// <summary>
        /// Packs degree, minute and second text into the D.MMSS form that
        /// AngleComponentsFromLandXML reads back. Tracing ("45", "7", "3.2"): "45." comes first,
        /// then the minutes padded to "07", then the whole seconds "03" followed by the fraction
        /// digit "2", giving "45.07032". An empty degree part becomes "0", and empty minutes or
        /// seconds become "00".
        /// </summary>
        internal string AngleComponentsToDisplay(string deg, string min, string sec)
        {
            string dispVal = "";
            int decIndex = 0;

            if (deg.Trim().Length > 0)
            {
                dispVal = deg.Trim() + ".";
            }
            else
            {
                dispVal = "0.";
            }

            if (min.Trim().Length > 0)
            {
                // FixedLengthRight keeps only the last two characters, so minutes longer than two
                // digits lose their leading ones.
                dispVal += FixedLengthRight(min.Trim(), "0", 2);
            }
            else
            {
                dispVal += "00";
            }

            if (sec.Trim().Length > 0)
            {
                sec = sec.Trim();
                decIndex = sec.IndexOf(".");
                if (decIndex < 0)
                {
                    dispVal += FixedLengthRight(sec, "0", 2);
                }
                else
                {
                    // Seconds written as ".5" have no whole part, so "00" is written before the
                    // fraction digits "5".
                    if (decIndex == 0)
                    {
                        dispVal += "00";
                    }
                    else
                    {
                        dispVal += FixedLengthRight(sec.Substring(0, decIndex), "0", 2);
                    }
                    // The seconds' '.' is dropped and the fraction digits follow the two second
                    // digits directly, which is why the reader treats digits after the fourth as
                    // the fraction.
                    if (decIndex + 1 < sec.Length)
                    {
                        dispVal += sec.Substring(decIndex + 1);
                    }
                }
            }
            else
            {
                dispVal += "00";
            }
            return dispVal;
        }

        /// <summary>
        /// Reverses the packed D.MMSS form. Fewer than four fraction digits are right-padded, so
        /// "45.1" reads as 45° 10' 0". Digits after the fourth are the seconds' fraction, so
        /// "45.07032" gives sec = 3.2. The method always returns true.
        /// </summary>
        internal bool AngleComponentsFromLandXML(string xml_val, ref int deg, ref int min, ref double sec)
        {
            int tempVal = 0;
            double tempVal2 = 0;
            bool retVal = false;

            // Every path assigns all three ref values, so whatever the caller passed in is always
            // overwritten; empty text gives 0, 0, 0.
            if (xml_val.Length > 0)
            {
                int decIndex = xml_val.IndexOf(".");
                if (decIndex >= 0)
                {
                    // A leading '.', as in ".3000", means zero degrees.
                    if (decIndex == 0)
                    {
                        deg = 0;
                    }
                    else
                    {
                        if (IntTryParse(xml_val.Substring(0, decIndex), out tempVal))
                        {
                            deg = tempVal;
                        }
                        else
                        {
                            deg = 0;
                        }
                    }
                    if (xml_val.Length > decIndex + 1)
                    {
                        string val_comp = xml_val.Substring(decIndex + 1);
                        if (val_comp.Length < 4)
                        {
                            // Right-padding the fraction with zeros keeps its first two digits as
                            // minutes, so "1" becomes "1000" and reads as 10 minutes and 0
                            // seconds.
                            val_comp = FixedLengthLeft(val_comp, "0", 4);
                        }
                        if (IntTryParse(val_comp.Substring(0, 2), out tempVal))
                        {
                            min = tempVal;
                        }
                        else
                        {
                            min = 0;
                        }
                        // With exactly four digits the divisor is 10^0 = 1, so "0703" gives 3
                        // whole seconds.
                        if (DoubleTryParse(val_comp.Substring(2), out tempVal2))
                        {
                            sec = tempVal2 / Math.Pow(10, val_comp.Length - 4);
                        }
                        else
                        {
                            sec = 0;
                        }
                    }
                    else
                    {
                        // A trailing '.', as in "45.", gives whole degrees with zero minutes and
                        // seconds.
                        min = 0;
                        sec = 0;
                    }
                }
                else
                {
                    // Text with no '.' is whole degrees only, so "45" gives 45, 0, 0.
                    if (IntTryParse(xml_val, out tempVal))
                    {
                        deg = tempVal;
                    }
                    else
                    {
                        deg = 0;
                    }
                    min = 0;
                    sec = 0;
                }
            }
            else
            {
                deg = 0;
                min = 0;
                sec = 0;
            }
            retVal = true;
            return retVal;
        }

        /// <summary>
        /// Splits a feature code at its first '-' and returns one side, chosen by return_type.
        /// "code" gives the left part and "desc" gives the right part without the '-', so "CL-edge"
        /// gives "CL" or "edge". With no '-' the whole text is the code; with a leading '-' the
        /// code is empty. Any other return_type gives "".
        /// </summary>
        internal string ParseFeatureCode(string feature_code, string return_type)
        {
            string retVal = "";
            string left_component = "";
            string right_component = "";

            try
            {
                int left_slash_index = feature_code.IndexOf('-');
                // left_slash_index is 0 for a leading '-' and -1 when there is none.
                if (left_slash_index < 1)
                {
                    if (left_slash_index < 0)
                    {
                        left_component = feature_code;
                    }
                    else
                    {
                        right_component = feature_code.Substring(left_slash_index + 1);
                    }
                }
                else
                {
                    left_component = feature_code.Substring(0, left_slash_index);
                    right_component = feature_code.Substring(left_slash_index + 1);
                }
            }
            catch
            {
                left_component = feature_code;
                right_component = "";
            }

            if (return_type == "code") retVal = left_component;
            if (return_type == "desc") retVal = right_component;

            return retVal;
        }

        /// <summary>
        /// Maps the one-letter OBS attribute to its LandXML word. Matching is exact and
        /// case-sensitive, and anything else gives "". DTMAttributeLandXMLtoOBS is the inverse.
        /// </summary>
        internal string DTMAttributeOSBtoLandXML(string obs_dtm_attrib)
        {
            string xml_dtm_attrib = "";
            if (obs_dtm_attrib == "G") xml_dtm_attrib = "ground";
            if (obs_dtm_attrib == "F") xml_dtm_attrib = "feature";
            if (obs_dtm_attrib == "U") xml_dtm_attrib = "user";
            if (obs_dtm_attrib == "X") xml_dtm_attrib = "xsection";
            return xml_dtm_attrib;
        }

        internal string DTMAttributeLandXMLtoOBS(string xml_dtm_attrib)
        {
            string obs_dtm_attrib = "";
            if (xml_dtm_attrib == "ground") obs_dtm_attrib = "G";
            if (xml_dtm_attrib == "feature") obs_dtm_attrib = "F";
            if (xml_dtm_attrib == "user") obs_dtm_attrib = "U";
            if (xml_dtm_attrib == "xsection") obs_dtm_attrib = "X";
            return obs_dtm_attrib;
        }

        /// <summary>
        /// Maps "P" to "point" and "C" to "curve"; other input gives "". PointGeomLandXMLtoOBS
        /// below reverses it.
        /// </summary>
        internal string PointGeomOBStoLandXML(string obs_pnt_geom)
        {
            string xml_pnt_geom = "";
            if (obs_pnt_geom == "P") xml_pnt_geom = "point";
            if (obs_pnt_geom == "C") xml_pnt_geom = "curve";
            return xml_pnt_geom;
        }

        internal string PointGeomLandXMLtoOBS(string xml_pnt_geom)
        {
            string obs_pnt_geom = "";
            if (xml_pnt_geom == "point") obs_pnt_geom = "P";
            if (xml_pnt_geom == "curve") obs_pnt_geom = "C";
            return obs_pnt_geom;
        }

        /// <summary>
        /// Writes face "D" as "true", "R" as "false" and any other value as "". The reverse below
        /// takes a bool, so it can only produce "D" or "R".
        /// </summary>
        internal string DirectFaceOBStoLandXML(string obs_direct_face)
        {
            string xml_direct_face = "";
            if (obs_direct_face == "D") xml_direct_face = "true";
            if (obs_direct_face == "R") xml_direct_face = "false";
            return xml_direct_face;
        }

        internal string DirectFaceLandXMLtoOBS(bool direct_face)
        {
            string obs_direct_face = "";
            if (direct_face)
            {
                obs_direct_face = "D";
            }
            else
            {
                obs_direct_face = "R";
            }
            return obs_direct_face;
        }

        /// <summary>
        /// Uses an empty default type, so text with no letter ends with a bare trailing space.
        /// </summary>
        internal string DisplayDistanceAndType(string display_distance, int decimal_places)
        {
            return DisplayDistanceAndType(display_distance, decimal_places, "");
        }

        /// <summary>
        /// Normalises distance text to a fixed number of decimals followed by a space and a
        /// one-letter type. Spaces are removed, the characters up to the first letter form the
        /// number, and that letter alone is the type; anything after it is ignored. Tracing ("12.3
        /// ft", 3): the text becomes "12.3ft", the number is "12.3" and the type is "f", giving
        /// "12.300 f". With 2 places, "12.345" gives "12.34", because extra digits are cut, not
        /// rounded.
        /// </summary>
        internal string DisplayDistanceAndType(string display_distance, int decimal_places, string default_type)
        {
            string display_value = "";
            string whole_value = "";
            string distance_type = "";
            string decimal_value = "";

            display_distance = display_distance.Replace(" ", "");
            if (display_distance.Length < 1) return "";

            for (int i = 0; i < display_distance.Length; i++)
            {
                if (Char.IsLetter(display_distance, i))
                {
                    distance_type = display_distance.Substring(i, 1);
                    break;
                }
                else
                {
                    whole_value += display_distance.Substring(i, 1);
                }
            }

            // When no number comes before the letter, as in "R", the value starts as "0." and is
            // then padded, giving "0.00 R" for two places.
            if (whole_value.Trim().Length > 0)
            {
                whole_value = whole_value.Trim();
                int decimal_index = whole_value.IndexOf(".");
                if (decimal_index < 0)
                {
                    display_value = whole_value + ".";
                }
                else
                {
                    if (decimal_index == 0)
                    {
                        display_value = "0"; 
                    }
                    else
                    {
                        display_value = whole_value.Substring(0, decimal_index); 
                    }
                    // A trailing point, as in "12.", still adds the "." so that any zeros follow
                    // it.
                    display_value += ".";
                    if (decimal_index + 1 < whole_value.Length)
                    {
                        decimal_value = whole_value.Substring(decimal_index + 1);
                    }
                }
            }
            else
            {
                display_value = "0.";
            }

            // Zero or negative places drop the whole fraction and the trailing '.', so "12.7"
            // becomes "12" without rounding.
            if (decimal_places > 0)
            {
                display_value += FixedLengthLeft(decimal_value, "0", decimal_places);
            }
            else
            {
                display_value = display_value.TrimEnd(new char[] { '.' });
            }

            // A type found in the text takes precedence over default_type.
            if (distance_type == "") distance_type = default_type;
            display_value = display_value + " " + distance_type;

            return display_value;
        }

        /// <summary>
        /// Splits distance text such as "12.5 R" into 12.5 and "R" with the same scan as
        /// DisplayDistanceAndType: spaces are removed, the number runs up to the first letter, and
        /// that letter is the suffix. An unparsable number leaves distance at 0; empty text gives 0
        /// and "".
        /// </summary>
        internal void SplitDisplayToDistanceAndSuffix(string display_distance, out double distance, out string suffix)
        {
            string tempVal = "";
            distance = 0;
            suffix = "";

            display_distance = display_distance.Replace(" ", "");
            if (display_distance.Length < 1) return;

            for (int i = 0; i < display_distance.Length; i++)
            {
                if (Char.IsLetter(display_distance, i))
                {
                    suffix = display_distance.Substring(i, 1);
                    break;
                }
                else
                {
                    tempVal += display_distance.Substring(i, 1);
                }
            }

            DoubleTryParse(tempVal, out distance);
        }

        /// <summary>
        /// Builds the space-separated "deg min sec" form that DisplayAngleToComponents parses.
        /// Empty parts become "0". Seconds containing a '.' are parsed and shown with one decimal,
        /// so ("45", "7", "3.24") gives "45 7 3.2", and unparsable decimal seconds show "0.0".
        /// Seconds without a '.' are kept as typed.
        /// </summary>
        internal string HandHeldAngleDisplay(string deg, string min, string sec)
        {
            string display_value = "";

            deg = deg.Trim();
            min = min.Trim();
            sec = sec.Trim();

            if (deg.Length > 0)
            {
                display_value = deg + " ";
            }
            else
            {
                display_value = "0 ";
            }

            if (min.Length > 0)
            {
                display_value = display_value + min + " ";
            }
            else
            {
                display_value += "0 ";
            }

            // Only the seconds are checked for a '.'; degrees and minutes pass through without any
            // parsing.
            if (sec.IndexOf('.') >= 0)
            {
                double tempSec;
                if (DoubleTryParse(sec, out tempSec))
                {
                    display_value += tempSec.ToString("0.0");
                }
                else
                {
                    display_value += "0.0";
                }
            }
            else
            {
                if (sec.Length > 0)
                {
                    display_value += sec;
                }
                else
                {
                    display_value += "0";
                }
            }

            return display_value;
        }

        /// <summary>
        /// Whole seconds pass through as plain integers, with no decimal shown.
        /// </summary>
        internal string HandHeldAngleDisplay(int deg, int min, int sec)
        {
            string str_deg = deg.ToString();
            string str_min = min.ToString();
            string str_sec = sec.ToString();
            return HandHeldAngleDisplay(str_deg, str_min, str_sec);
        }

        /// <summary>
        /// Seconds are formatted with one decimal first, so the string overload always sees a '.'
        /// and shows tenths; 3 becomes "3.0".
        /// </summary>
        internal string HandHeldAngleDisplay(int deg, int min, double sec)
        {
            string str_deg = deg.ToString();
            string str_min = min.ToString();
            string str_sec = sec.ToString("0.0");
            return HandHeldAngleDisplay(str_deg, str_min, str_sec);
        }

        /// <summary>
        /// Returns "R" when the degree part is 180 or more and "D" otherwise; unreadable or
        /// out-of-range degrees parse to 0 and give "D". Minutes and seconds do not affect the
        /// result.
        /// </summary>
        internal string GetTelescopeFaceFromAngle(string angle_string)
        {
            int angle_deg = 0;
            int angle_min = 0;
            double angle_sec = 0.0;
            string telescope_face = "D";
            DisplayAngleToComponents(angle_string, out angle_deg, out angle_min, out angle_sec);
            if (angle_deg > 179) telescope_face = "R";
            return telescope_face;
        }

        /// <summary>
        /// Parses "deg min sec" text split on single spaces. Two spaces in a row produce an empty
        /// part that fails to parse, and the later parts shift one place. Any part that fails to
        /// parse becomes 0 and parsing moves on. An out-of-range value zeroes that part and every
        /// earlier one and stops. Exactly 360 degrees, exactly 60 minutes, and seconds above 59.9
        /// up to 60 become 0 with no carry, so "10 60 0" gives 10, 0, 0.
        /// </summary>
        internal void DisplayAngleToComponents(string display_angle, out int deg, out int min, out double sec)
        {
            string[] angle_split = display_angle.Trim().Split(' ');
            deg = 0;
            min = 0;
            sec = 0.0;
            
            // IntTryParse sets deg to 0 when it fails, so a bad degree part does not stop the
            // minutes and seconds from being read.
            if (IntTryParse(angle_split[0].Trim(), out deg))
            {
                if (deg < 0 | deg > 360)
                {
                    deg = 0;
                    return;
                }
                else if (deg == 360) deg = 0;
            }

            if (angle_split.Length > 1)
            {
                if (IntTryParse(angle_split[1].Trim(), out min))
                {
                    if (min < 0 | min > 60)
                    {
                        deg = 0;
                        min = 0;
                        return;
                    }
                    else if (min == 60) min = 0;
                }
            }

            if (angle_split.Length > 2)
            {
                if (DoubleTryParse(angle_split[2].Trim(), out sec))
                {
                    if (sec < 0 | sec > 60.0)
                    {
                        deg = 0;
                        min = 0;
                        sec = 0;
                        return;
                    }
                    else if (sec > 59.9 & sec <= 60.0) sec = 0;
                }
            }
        }

        /// <summary>
        /// Parses like the overload above but never stops early, and changes values only when
        /// perform_cleanup is true. Cleanup resets each out-of-range part to 0 on its own: 360
        /// degrees becomes 0, 60 minutes is kept, and seconds above 59.9 become 0. Without cleanup
        /// every parsed value is returned as is, negatives included.
        /// </summary>
        internal void DisplayAngleToComponents(string display_angle, out int deg, out int min, out double sec, bool perform_cleanup)
        {
            string[] angle_split = display_angle.Trim().Split(' ');
            deg = 0;
            min = 0;
            sec = 0.0;

            if (angle_split.Length > 0)
            {
                if (IntTryParse(angle_split[0].Trim(), out deg))
                {
                    if (perform_cleanup)
                    {
                        if (deg < 0 | deg >= 360)
                        {
                            deg = 0;
                        }
                    }
                }
            }
            if (angle_split.Length > 1)
            {
                if (IntTryParse(angle_split[1].Trim(), out min))
                {
                    if (perform_cleanup)
                    {
                        if (min < 0 | min > 60)
                        {
                            min = 0;
                        }
                    }
                }
            }
            if (angle_split.Length > 2)
            {
                if (DoubleTryParse(angle_split[2].Trim(), out sec))
                {
                    if (perform_cleanup)
                    {
                        if (sec < 0.0 | sec > 59.9)
                        {
                            sec = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the previous overload, but seconds must be whole: "3.5" fails int parsing and
        /// gives 0. With cleanup, degrees of 360 or more, and minutes or seconds of 60 or more, are
        /// each reset to 0.
        /// </summary>
        internal void DisplayAngleToComponents(string display_angle, out int deg, out int min, out int sec, bool perform_cleanup)
        {
            string[] angle_split = display_angle.Trim().Split(' ');
            deg = 0;
            min = 0;
            sec = 0;

            if (angle_split.Length > 0)
            {
                if (IntTryParse(angle_split[0].Trim(), out deg))
                {
                    if (perform_cleanup)
                    {
                        if (deg < 0 | deg >= 360)
                        {
                            deg = 0;
                        }
                    }
                }
            }
            if (angle_split.Length > 1)
            {
                if (IntTryParse(angle_split[1].Trim(), out min))
                {
                    if (perform_cleanup)
                    {
                        if (min < 0 | min >= 60)
                        {
                            min = 0;
                        }
                    }
                }
            }
            if (angle_split.Length > 2)
            {
                if (IntTryParse(angle_split[2].Trim(), out sec))
                {
                    if (perform_cleanup)
                    {
                        if (sec < 0 | sec >= 60)
                        {
                            sec = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows seconds with tenths.
        /// </summary>
        internal string GetValidAngleDisplay(string in_val)
        {
            return GetValidAngleDisplay(in_val, true);
        }

        /// <summary>
        /// Normalises angle text by parsing it with the range-checking DisplayAngleToComponents and
        /// formatting it again with HandHeldAngleDisplay, so "45 7 3.24" gives "45 7 3.2". With
        /// use_tenths false the seconds are floored first, so 3.9 becomes "3". Unreadable text such
        /// as "abc" comes back as "0 0 0.0", or "0 0 0" without tenths.
        /// </summary>
        internal string GetValidAngleDisplay(string in_val, bool use_tenths)
        {
            int angleDeg = 0;
            int angleMin = 0;
            double angleSec = 0.0;
            string validDisplay = "";

            DisplayAngleToComponents(in_val, out angleDeg, out angleMin, out angleSec);

            if (use_tenths)
            {
                validDisplay = HandHeldAngleDisplay(angleDeg, angleMin, angleSec);
            }
            else
            {
                angleSec = Math.Floor(angleSec);
                int i_angleSec = (int)angleSec;
                validDisplay = HandHeldAngleDisplay(angleDeg, angleMin, i_angleSec);
            }
            return validDisplay;
        }

        /// <summary>
        /// Splits at the first '-' but, unlike ParseFeatureCode, keeps the '-' at the start of the
        /// description: "CL-edge" gives "CL" and "-edge". A leading '-' leaves both outputs empty.
        /// </summary>
        internal void ParseFeatureDescription(string in_val, out string feature_code, out string description)
        {
            feature_code = "";
            description = "";

            int lineIndex = in_val.IndexOf('-');
            if (lineIndex > 0)
            {
                feature_code = in_val.Substring(0, lineIndex);
                description = in_val.Substring(lineIndex);
            }
            else if (lineIndex < 0)
            {
                feature_code = in_val;
            }
        }

        /// <summary>
        /// Looks up a typed feature code in the FeatureCodes section of App.Settings_XML and
        /// returns the stored code in upper case with any "-description" kept on the end. It
        /// returns true with empty outputs for an empty code, true with a match, and false when no
        /// search finds a node.
        /// </summary>
        internal bool ValidateFeatureCode(string user_text, string feature_geometry, string unit, out string feature_code, out string prompt)
        {
            feature_code = "";
            prompt = "";
            string description = "";
            string in_feat = "";
            int iFeat = user_text.IndexOf('-');
            // The description keeps its leading '-' so it can be appended straight onto the stored
            // code; "cl-edge" becomes "CL-edge" when the stored feature is "cl".
            if (iFeat > 0)
            {
                in_feat = user_text.Substring(0, iFeat);
                description = user_text.Substring(iFeat);
            }
            else if (iFeat < 0)
            {
                in_feat = user_text;
            }

            // All three inputs are lowered and have apostrophes removed, because the values go
            // inside single-quoted XPath literals below, where an apostrophe would end the
            // literal.
            string in_unit = unit.Trim().ToLower().Replace("'", "");
            string feature_code_text = in_feat.Trim().ToLower().Replace("'", "");
            string in_type = feature_geometry.Trim().ToLower().Replace("'", "");

            if (feature_code_text == "") return true;

            // XPath 1.0 has no lower-case function, so translate maps A to Z onto a to z in each
            // attribute; the match ignores case for those letters only. The searches run from
            // strictest to loosest and the first node found wins: units, feature and type; then
            // units and feature; then units, alias and type; then feature with type and alias with
            // type under units 'b'; then feature alone; then alias alone.
            string xmlPath = "/EFBMetaData/FeatureCodes/FeatureCode";
            xmlPath += "[translate(@units, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + in_unit + "' and ";
            xmlPath += "translate(@feature, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + feature_code_text + "' and ";
            xmlPath += "translate(@fc_type, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + in_type + "']";

            XmlNode feat_node = App.Settings_XML.SelectSingleNode(xmlPath);
            if (feat_node != null)
            {
                // Matched nodes must have both a feature and a prompt attribute. For a missing one
                // the indexer returns null, and reading .Value throws.
                feature_code = feat_node.Attributes["feature"].Value.ToUpper() + description;
                prompt = feat_node.Attributes["prompt"].Value;
                return true;
            }

            // Second search: the same units and feature, with any type.
            xmlPath = "/EFBMetaData/FeatureCodes/FeatureCode";
            xmlPath += "[translate(@units, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + in_unit + "' and ";
            xmlPath += "translate(@feature, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + feature_code_text + "']";

            feat_node = App.Settings_XML.SelectSingleNode(xmlPath);
            if (feat_node != null)
            {
                feature_code = feat_node.Attributes["feature"].Value.ToUpper() + description;
                prompt = feat_node.Attributes["prompt"].Value;
                return true;
            }

            xmlPath = "/EFBMetaData/FeatureCodes/FeatureCode";
            xmlPath += "[translate(@units, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + in_unit + "' and ";
            xmlPath += "translate(@alias, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + feature_code_text + "' and ";
            xmlPath += "translate(@fc_type, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + in_type + "']";

            feat_node = App.Settings_XML.SelectSingleNode(xmlPath);
            if (feat_node != null)
            {
                feature_code = feat_node.Attributes["feature"].Value.ToUpper() + description;
                prompt = feat_node.Attributes["prompt"].Value;
                return true;
            }

            // The fourth and fifth searches use the literal units value 'b' in place of the
            // caller's units.
            xmlPath = "/EFBMetaData/FeatureCodes/FeatureCode";
            xmlPath += "[translate(@units, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'b' and ";
            xmlPath += "translate(@feature, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + feature_code_text + "' and ";
            xmlPath += "translate(@fc_type, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + in_type + "']";

            feat_node = App.Settings_XML.SelectSingleNode(xmlPath);
            if (feat_node != null)
            {
                feature_code = feat_node.Attributes["feature"].Value.ToUpper() + description;
                prompt = feat_node.Attributes["prompt"].Value;
                return true;
            }

            xmlPath = "/EFBMetaData/FeatureCodes/FeatureCode";
            xmlPath += "[translate(@units, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'b' and ";
            xmlPath += "translate(@alias, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + feature_code_text + "' and ";
            xmlPath += "translate(@fc_type, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + in_type + "']";

            feat_node = App.Settings_XML.SelectSingleNode(xmlPath);
            if (feat_node != null)
            {
                feature_code = feat_node.Attributes["feature"].Value.ToUpper() + description;
                prompt = feat_node.Attributes["prompt"].Value;
                return true;
            }

            // The last two searches ignore units and type. A hit still returns the code, but the
            // prompt becomes "ERR-" plus "Point Code" when the type is "c" and "Chain Code"
            // otherwise.
            xmlPath = "/EFBMetaData/FeatureCodes/FeatureCode";
            xmlPath += "[translate(@feature, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + feature_code_text + "']";

            feat_node = App.Settings_XML.SelectSingleNode(xmlPath);
            if (feat_node != null)
            {
                feature_code = feat_node.Attributes["feature"].Value.ToUpper() + description;
                prompt = "ERR-";
                if (in_type == "c") prompt += "Point Code";
                else prompt += "Chain Code";
                return true;
            }

            xmlPath = "/EFBMetaData/FeatureCodes/FeatureCode";
            xmlPath += "[translate(@alias, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = ";
            xmlPath += "'" + feature_code_text + "']";

            feat_node = App.Settings_XML.SelectSingleNode(xmlPath);
            if (feat_node != null)
            {
                feature_code = feat_node.Attributes["feature"].Value.ToUpper() + description;
                prompt = "ERR-";
                if (in_type == "c") prompt += "Point Code";
                else prompt += "Chain Code";
                return true;
            }

            // No search matched; feature_code and prompt stay empty.
            return false;
        }

        /// <summary>
        /// Turns a signed offset into distance text with a side letter: a leading '-' gives "L" and
        /// anything else "R", so ("-3.5", 2) gives "3.50 L" and ("3.5", 2) gives "3.50 R". Text
        /// that already ends in a letter keeps it, because DisplayDistanceAndType uses the first
        /// letter found: "3.5L" becomes "3.5LR" and then "3.50 L". Empty text gives "".
        /// </summary>
        internal string GetValidOffsetDisplay(string offset_value, int decimal_places)
        {
            string tempVal = offset_value.Trim();
            if (tempVal.Length > 0)
            {
                if (tempVal.StartsWith("-")) 
                { 
                    // TrimStart removes every leading '-', so "--2" is treated like "-2".
                    tempVal = tempVal.TrimStart(new char[] { '-' }); 
                    tempVal += "L";
                }
                else 
                {
                    tempVal += "R";
                }
            }
            tempVal = DisplayDistanceAndType(tempVal, decimal_places);
            return tempVal;
        }

        /// <summary>
        /// Catches the exception from int.Parse instead of returning a parse result; on failure
        /// int_val is 0 and the method returns false. int.Parse follows the current culture and
        /// throws on null, empty or overflowing text.
        /// </summary>
        internal bool IntTryParse(string text_value, out int int_val)
        {
            bool retVal = true;
            int_val = 0;
            try
            {
                int_val = int.Parse(text_value);
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Follows the same pattern for double; on failure dbl_val is 0.0.
        /// </summary>
        internal bool DoubleTryParse(string text_value, out double dbl_val)
        {
            bool retVal = true;
            dbl_val = 0.0;
            try
            {
                dbl_val = double.Parse(text_value);
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// bool.Parse accepts "true" or "false" in any letter case, with surrounding whitespace;
        /// anything else returns false with bool_val false.
        /// </summary>
        internal bool BoolTryParse(string text_value, out bool bool_val)
        {
            bool retVal = true;
            bool_val = false;
            try
            {
                bool_val = bool.Parse(text_value);
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// On failure dt_val holds the current local time rather than a fixed value, so callers
        /// must check the returned flag.
        /// </summary>
        internal bool DateTimeTryParse(string text_value, out System.DateTime dt_val)
        {
            bool retVal = true;
            dt_val = System.DateTime.Now;
            try
            {
                dt_val = System.DateTime.Parse(text_value);
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Turns text with backslash escapes into bytes. Each plain character is cast to one byte.
        /// A backslash followed by three characters that parse as an int becomes one byte of that
        /// value, and two backslashes in a row become one backslash byte. Tracing "AB\013C": 'A'
        /// and 'B', then byte 13, then 'C', four bytes in all. Empty input, or input that yields no
        /// bytes, returns null.
        /// </summary>
        internal byte[] ConvertStringToByteArray(string input_string)
        {
            try
            {
                if (input_string == "") throw new Exception();

                ArrayList arr_val = new ArrayList();
                int out_arr_size = 0;
                bool use_mnemonic = false;
                string mnemonic_buffer = "";
                string chk_mnemonic = "";
                // The loop runs one step past the end so the final run of plain characters is
                // added to arr_val.
                for (int i = 0; i <= input_string.Length; i++)
                {
                    if (i == input_string.Length)
                    {
                        // An escape still open at the end, such as a trailing "\01", is dropped,
                        // because only chk_mnemonic is added here.
                        if (chk_mnemonic.Length > 0)
                        {
                            arr_val.Add(chk_mnemonic);
                            out_arr_size += chk_mnemonic.Length;
                        }
                        break;
                    }

                    char c = input_string[i];
                    // A backslash first adds any pending plain run, so the output keeps input
                    // order.
                    if (c== '\\' )
                    {
                        if (chk_mnemonic.Length > 0)
                        {
                            arr_val.Add(chk_mnemonic);
                            out_arr_size += chk_mnemonic.Length;
                            chk_mnemonic = "";
                        }
                        mnemonic_buffer = "";

                        // A backslash while an escape is open emits a backslash byte and discards
                        // any digits already buffered, so "\1\" yields a single backslash byte.
                        if (use_mnemonic) 
                        {
                            arr_val.Add("\\");
                            out_arr_size++;
                            use_mnemonic = false; 
                        }
                        else
                        {
                            mnemonic_buffer = "";
                            use_mnemonic = true;
                        }
                    }
                    else if (use_mnemonic)
                    {
                        mnemonic_buffer += c.ToString();
                        // After three characters the escape closes either way. If they are not a
                        // number they add no byte, so "\abc" adds nothing.
                        if (mnemonic_buffer.Length >= 3)
                        {
                            int testInt = 0;
                            if (this.IntTryParse(mnemonic_buffer, out testInt))
                            {
                                arr_val.Add("\\" + mnemonic_buffer);
                                out_arr_size++;
                            }
                            mnemonic_buffer = "";
                            use_mnemonic = false;
                        }
                    }
                    else
                    {
                        chk_mnemonic += c.ToString(); 
                    }
                }

                // out_arr_size counts one per plain character and one per escape, which matches
                // the writes below, so the index checks do not skip any byte.
                if (out_arr_size <= 0) throw new Exception();
                byte[] outCountArray = new byte[out_arr_size];
                for (int i = 0; i < outCountArray.Length; i++)
                {
                    outCountArray[i] = (byte)0x00;
                }

                int inArrIndex = 0;
                foreach (string arr_val_item in arr_val)
                {
                    if (arr_val_item.StartsWith("\\"))
                    {
                        if (arr_val_item.Length == 1)
                        {
                            if (inArrIndex < outCountArray.Length)
                            {
                                outCountArray[inArrIndex] = (byte)0x5C;
                                inArrIndex++;
                            }
                        }
                        else
                        {
                            mnemonic_buffer = arr_val_item.Substring(1);
                            int testInt = 0;
                            if (this.IntTryParse(mnemonic_buffer, out testInt))
                            {
                                if (inArrIndex < outCountArray.Length)
                                {
                                    outCountArray[inArrIndex] = (byte)testInt;
                                    inArrIndex++;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (char c in arr_val_item)
                        {
                            if (inArrIndex < outCountArray.Length)
                            {
                                outCountArray[inArrIndex] = (byte)c;
                                inArrIndex++;
                            }
                        }
                    }
                }

                return outCountArray;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Formats an angle given in seconds as fixed-width columns: degrees right-aligned in three
        /// characters, and minutes and seconds in two each, separated by single spaces.
        /// App.ConversionMethods does the split into degrees, minutes and seconds. Components 5, 7
        /// and 3.4 give "  5  7  3", since the "#0" format rounds seconds to a whole number.
        /// </summary>
        internal string DisplayAngleFromSeconds(double angle_seconds)
        {
            int angleDeg = 0;
            int angleMin = 0;
            double angleSec = 0.0;

            double angleDouble = App.ConversionMethods.AngleDegreesFromSeconds(angle_seconds);
            App.ConversionMethods.AngleComponentsFromDouble(angleDouble, out angleDeg, out angleMin, out angleSec);

            string out_text = this.FixedLengthRight(angleDeg.ToString(), " ", 3);
            // FixedLengthLeft of an empty string with length 1 yields one space, used as the
            // column separator.
            out_text += FixedLengthLeft("", " ", 1);
            out_text += this.FixedLengthRight(angleMin.ToString(), " ", 2);
            out_text += FixedLengthLeft("", " ", 1);
            out_text += this.FixedLengthRight(angleSec.ToString("#0"), " ", 2);
            return out_text;
        }
        #endregion
    }
}
