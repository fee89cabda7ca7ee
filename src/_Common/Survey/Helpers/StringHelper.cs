/*
 * Comparison helpers for strings with optional trimming, case folding and '*' wildcards. The
 * filename comparer splits each name at its last dot and matches the name and the extension
 * separately through the same wildcard comparer. A path shortener puts "..." into the folder part
 * of a rooted path, and small helpers write, append or read a whole text file in one call.
 */
using System;
using System.IO;


namespace _Common.Survey.Helpers
{
    public class StringHelper
    {
        public StringHelper()
        {
        }

        /// <summary>
        /// Example: "Report.txt" against "Rep*" gives name "Report" and extension "txt" against
        /// pattern "Rep*" and an empty extension, which becomes "*", so both parts match and the
        /// result is true.
        /// </summary>
        public static bool CompareFilename(string filename, string compareTo)
            //like string.Compare, but aware of the processing in Filename case
        {
            // Two nulls match and a null compareTo never matches; filename must be non-null once
            // compareTo is non-null, because it is split with LastIndexOf.
            if (filename == null && compareTo == null) return true;
            if (compareTo == null) return false;

            string fn = "";
            string fext = "";

            // Only the last dot splits the name, so "a.b.c" becomes name "a.b" and extension "c",
            // and a name with no dot has an empty extension.
            int index = filename.LastIndexOf(".");
            if (index >= 0)
            {
                fext = filename.Substring(index);
                fn = filename.Substring(0, index);
            }
            else
            {
                fn = filename;
            }

            // The leading dot is dropped so that extensions are compared as "txt" and not ".txt".
            fext = fext.TrimStart(new char[] { '.' });
            string ct = compareTo;
            string cte = "";

            index = compareTo.LastIndexOf(".");
            if (index >= 0)
            {
                cte = compareTo.Substring(index);
                ct = compareTo.Substring(0, index);
            }
            else
            {
                ct = compareTo;
            }
            
            cte = cte.TrimStart(new char[] { '.' });

            // A pattern such as "Survey*" with no extension is given a "*" extension, so it
            // matches every extension as well as every name that starts with "Survey".
            if (cte.Length <= 0 && ct.EndsWith("*")) 
            {
                //Filename*
                cte = "*";
            }

            // Both parts are compared without trimming, ignoring case and with wildcards on; the
            // result is true only when both match.
            if (Compare(fext, cte, false, false, true)
                && Compare(fn, ct, false, false, true))
            {
                return true;
            };

            return false;
        }


        /// <summary>
        /// The default form trims and ignores case without wildcards, so "  abc " matches "ABC".
        /// </summary>
        public static bool Compare(string in1, string in2)
        {
            return Compare(in1, in2, true, false, false);
        }

        public static bool Compare(string in1, string in2, bool trim_both)
        {
            return Compare(in1, in2, trim_both, false, false);
        }

        public static bool Compare(string in1, string in2, bool trim_both, bool case_sensitive)
        {
            return Compare(in1, in2, trim_both, case_sensitive, false);
        }

        public static bool Compare(string in1, string in2, bool trim_both, bool case_sensitive, bool use_wildcards)
        {
            // Two nulls are equal and a single null is never equal, so the steps below always get
            // non-null strings.
            if (in1 == null) if (in2 == null) return true; else return false;
            if (in2 == null) return false;

            if (trim_both)
            {
                in1 = in1.Trim();
                in2 = in2.Trim();
            }

            if (!case_sensitive)
            {
                // Case is folded by upper-casing both sides, which also applies to the wildcard
                // tokens below.
                in1 = in1.ToUpper();
                in2 = in2.ToUpper();
            }

            // A wildcard is applied only when exactly one side contains '*'; when both or neither
            // do, the strings are compared for plain equality.
            if (use_wildcards)
            {

                //check wildcard
                int ast1 = in1.IndexOf("*");
                int ast2 = in2.IndexOf("*");

                if (ast1 < 0 && ast2 < 0)
                {
                    use_wildcards = false; //faster
                }
                else if (ast1 >= 0 && ast2 >= 0)
                {
                    use_wildcards = false; //faster, better results
                }
                else if (ast2 >= 0)
                {
                    //place the string with the * in the first
                    string tmp = in1;
                    // After the swap the pattern is always in in1 and the text in in2.
                    in1 = in2;
                    in2 = tmp;
                }
                //if no else
                //ast1 >=0 and ast2 <0

            }

            if (!use_wildcards)
            {
                return in1 == in2;
            }

            //using wildcards

            if (in1 == "*") return true;

            // Example: pattern "AB*CD*EF" against "ABXXCDYYEF" gives tokens AB, CD and EF; the
            // text starts with AB and ends with EF, and the tokens are then found in order at 0, 4
            // and 8, so the result is true.
            string[] tokens = in1.Split(new char[] { '*' });

            if (!in1.StartsWith("*"))
            {
                //string should start with tokens[0];
                if (!in2.StartsWith(tokens[0])) return false;
            }

            // The last token is empty when the pattern ends with '*', which is why this test is
            // skipped then.
            if (!in1.EndsWith("*"))
            {
                //string should end with the last token;
                if (!in2.EndsWith(tokens[tokens.Length - 1])) return false;
            }

            int tokenIndex = 0;

            foreach (string token in tokens)
            {
                // Empty tokens come from a leading, trailing or doubled '*' and match anything, so
                // they are skipped.
                if (token == null) continue;
                if (token.Length <= 0) continue;
                int index = in2.IndexOf(token, tokenIndex);
                if (index < 0) return false;
                // Each token is searched only after the end of the one before it, which keeps the
                // matches in order.
                tokenIndex = index + token.Length;
            }

            return true;

        }


        /// <summary>
        /// Only rooted paths are shortened; other input is returned unchanged.
        /// </summary>
        public static string TruncatePath(string full_path, int max_chars)
            //truncates string path to max_chars, adding "..." after the Drive letter and \
            //Does not verify existence of file and folders.
        {
            int ctr;
            int intEndName = 0;
            string strFileName, strFullPath, strPathName;
            string strTruncatedPath = "";

            if (Path.IsPathRooted(full_path))
            {
                strFileName = Path.GetFileName(full_path);
                strFullPath = Path.GetDirectoryName(full_path);
                // One character is reserved for the separator placed between the folder and the
                // file name.
                intEndName = max_chars - strFileName.Length - 1;
                if (strFullPath.Length > intEndName)
                {
                    //extract just the name of the path
                    for (ctr = intEndName - 3; ctr >= 0; ctr--)
                    {
                        if (strFullPath.Substring(ctr, 1) == @"\")
                        {
                            // If no backslash is found in range, the path stays empty and the
                            // result is just "\" and the file name.
                            strTruncatedPath = strFullPath.Substring(0, ctr + 1) + @"...";
                            break;
                        }
                    }
                }
                else
                {
                    strTruncatedPath = strFullPath;
                }

                strTruncatedPath += @"\";
                strTruncatedPath += strFileName;

            }
            else
            {
                strTruncatedPath = full_path;
            }

            return strTruncatedPath;
        }

        /// <summary>
        /// CreateText creates the file or overwrites an existing one, and the text is written
        /// exactly as given, with no line break added.
        /// </summary>
        internal static void SaveToFile(string string_to_save, string textfile_fullpath)
        {
            FileInfo f = new FileInfo(textfile_fullpath);
            StreamWriter w = f.CreateText();
            w.Write(string_to_save);
            w.Flush();
            w.Close();
            w = null;
            f = null;
        }

		/// <summary>
		/// AppendText creates the file if needed and adds the text as a new line at the end.
		/// </summary>
		internal static void AppendToFile(string string_to_save, string textfile_fullpath)
		{
			FileInfo f = new FileInfo(textfile_fullpath);
			StreamWriter w = f.AppendText();
			w.WriteLine(string_to_save);
			w.Flush();
			w.Close();
			w = null;
			f = null;
		}

        /// <summary>
        /// The whole file is read into one string.
        /// </summary>
        public static string ReadFromFile(string textfile_fullpath)
        {
            string result = "";
            FileInfo f = new FileInfo(textfile_fullpath);
            StreamReader r = f.OpenText();

            result = r.ReadToEnd();
            r.Close();
            r = null;
            f = null;
           
            return result;
        }

    }
}
