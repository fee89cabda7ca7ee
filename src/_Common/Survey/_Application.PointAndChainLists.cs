/*
 * Keeps survey point and chain bookkeeping: it splits point names into a letter prefix and a digit
 * suffix, keeps a usage count and merged attributes per name in the PointList table, and appends
 * new points to chains marked ActiveEdit. Chain lists are stored both as an expanded comma list
 * and as a compact shorthand such as "A1-3,,5". GetValidatedShorthandChainList rebuilds the
 * shorthand by parsing items with ParseShorthandItem and ParseShorthand, expanding them with
 * GetValidChainPoints, checking for gaps with IsMissingPoints, and compressing with
 * GetShorthandChainList. Rod readings are range-checked, and next point or chain names come from
 * NextNumber counters keyed by prefix.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

namespace _Common.Survey
{
	partial class _Application
	{
		#region PointList Table Accessors (internal)
		/// <summary>
		/// Splits the name at its first digit, so "AB12" gives prefix "AB" and suffix "12". A table
		/// row is written only when the prefix is non-empty and FormatMethods.IntTryParse accepts
		/// the suffix. A name such as "12" or "AB" skips the table and returns -1. The chain and
		/// feature-default updates at the end still run in every case.
		/// </summary>
		internal int AddPointListValue(PointAttributes point_attributes, bool merge_into_existing, bool add_to_chains)
		{
			string prefix = "";
			string suffix = "";
			string new_role = "";
			int suffix_val = 0;
			int new_id = -1;
			int point_count = 0;
			
			for (int i = 0; i < point_attributes.point_name.Length; i++)
			{
				if (Char.IsDigit(point_attributes.point_name, i))
				{
					prefix = point_attributes.point_name.Substring(0, i);
					suffix = point_attributes.point_name.Substring(i);
					break;
				}
			}
			if ((prefix.Length > 0) && FormatMethods.IntTryParse(suffix, out suffix_val))
			{
				// Looks up the exact point name. A hit keeps the stored usage count, and a miss
				// prepares a new record to insert.
				SqlCeResultSet rs = Data.PointList.CreateResultSet("IDX_PointName", new object[] {point_attributes.point_name});
				SqlCeUpdatableRecord rec = null;
				bool found_existing = false;
				if (rs != null)
				{
					if (rs.Read())
					{
						point_count = Data.PointList.GetInt32(rs, "Count");
						found_existing = true;
					}
					else
					{
						rec = rs.CreateRecord();
					}
				}
				// The count becomes 1 for a new row, or the stored count plus one for a repeat of
				// an existing name.
				point_count++;
				// In merge mode only empty columns are filled, so values already stored win over
				// incoming ones. A Zone of 0 counts as empty.
				if (merge_into_existing && (found_existing != false))
				{
					if (Data.PointList.GetString(rs, "PointName") == "")
					{
						Data.PointList.SetString(rs, "PointName", point_attributes.point_name);
					}
					if (Data.PointList.GetString(rs, "PointRefName") == "")
					{
						Data.PointList.SetString(rs, "PointRefName", point_attributes.ref_name);
					}
					if (Data.PointList.GetString(rs, "PointGeometry") == "")
					{
						Data.PointList.SetString(rs, "PointGeometry", point_attributes.point_geometry);
					}
					if (Data.PointList.GetString(rs, "DTMAttribute") == "")
					{
						Data.PointList.SetString(rs, "DTMAttribute", point_attributes.dtm_attrib);
					}
					if (Data.PointList.GetInt32(rs, "Zone") == 0)
					{
						Data.PointList.SetInteger(rs, "Zone", point_attributes.zone);
					}
					if (Data.PointList.GetString(rs, "FeatureCode") == "")
					{
						Data.PointList.SetString(rs, "FeatureCode", point_attributes.feature_code);
					}
					if (Data.PointList.GetString(rs, "Comment") == "")
					{
						Data.PointList.SetString(rs, "Comment", point_attributes.comment);
					}
					//always update the Role - we are evaluating the strongest role
					if (Data.PointList.GetString(rs, "Role") == "")
					{
						Data.PointList.SetString(rs, "Role", point_attributes.role);
					}
					// The stored role and the incoming role are combined by
					// PointRoles.CompareRoles, and the result is written back.
					new_role = Data.PointList.GetString(rs, "Role");
					new_role = PointRoles.CompareRoles(new_role, point_attributes.role);
					Data.PointList.SetString(rs, "Role", new_role);
					Data.PointList.SetInteger(rs, "Count", point_count);
					Data.PointList.SetString(rs, "Prefix", prefix);
					Data.PointList.SetInteger(rs, "Suffix", suffix_val);
				}
				else if (rec != null)
				{
					Data.PointList.SetString(rec, "PointName", point_attributes.point_name);
					Data.PointList.SetString(rec, "PointRefName", point_attributes.ref_name);
					Data.PointList.SetString(rec, "PointGeometry", point_attributes.point_geometry);
					Data.PointList.SetString(rec, "DTMAttribute", point_attributes.dtm_attrib);
					Data.PointList.SetInteger(rec, "Zone", point_attributes.zone);
					Data.PointList.SetString(rec, "FeatureCode", point_attributes.feature_code);
					Data.PointList.SetString(rec, "Comment", point_attributes.comment);
					Data.PointList.SetString(rec, "Role", point_attributes.role);
					Data.PointList.SetInteger(rec, "Count", point_count);
					Data.PointList.SetString(rec, "Prefix", prefix);
					Data.PointList.SetInteger(rec, "Suffix", suffix_val);
				}
				else
				{
					Data.PointList.SetString(rs, "PointName", point_attributes.point_name);
					Data.PointList.SetString(rs, "PointRefName", point_attributes.ref_name);
					Data.PointList.SetString(rs, "PointGeometry", point_attributes.point_geometry);
					Data.PointList.SetString(rs, "DTMAttribute", point_attributes.dtm_attrib);
					Data.PointList.SetInteger(rs, "Zone", point_attributes.zone);
					Data.PointList.SetString(rs, "FeatureCode", point_attributes.feature_code);
					Data.PointList.SetString(rs, "Comment", point_attributes.comment);
					new_role = point_attributes.role;
					if (found_existing)
					{
						new_role = Data.PointList.GetString(rs, "Role");
						new_role = PointRoles.CompareRoles(new_role, point_attributes.role);
					}
					Data.PointList.SetString(rs, "Role", new_role);
					Data.PointList.SetInteger(rs, "Count", point_count);
					Data.PointList.SetString(rs, "Prefix", prefix);
					Data.PointList.SetInteger(rs, "Suffix", suffix_val);
				}
				// Inserting with PositionOnInsertedRow leaves the cursor on the new row, so the ID
				// read next belongs to the row just written in both cases.
				if (rs != null)
				{
					if (rec != null)
					{
						rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
					}
					else
					{
						rs.Update();
					}
					new_id = Data.PointList.GetInt32(rs, "ID");
					Data.CloseAndDispose(rs);
				}
			}
			if (add_to_chains)
			{
				AddPointToChainList(point_attributes.point_name);
			}
			// Feature defaults are recorded with type "P" and the zone as text, whether or not a
			// PointList row was written.
			AddFeatureDefaultValues(point_attributes.feature_code, "P", point_attributes.point_name, point_attributes.point_geometry,
				point_attributes.dtm_attrib, point_attributes.zone.ToString());
			return new_id;
		}

		internal void DeletePointListValue(string point_name)
		{
			// Looks the row up by name.
			DeletePointListValue(null, point_name);
		}

		internal void DeletePointListValue(SqlCeResultSet rs)
		{
			if (rs == null)
				return;
			// Uses the name on the caller's current row, so no second lookup is made.
			DeletePointListValue(rs, Data.PointList.GetString(rs, "PointName"));
		}

		/// <summary>
		/// Decrements the usage count and never deletes the row. The count stops at 0: a stored 0
		/// would become -1, so it is left unwritten. A result set passed in is closed and disposed
		/// here, so the caller must not use it afterwards.
		/// </summary>
		internal void DeletePointListValue(SqlCeResultSet rs, string point_name)
		{
			if (point_name == "")
				return;
			string prefix = "";
			string suffix = "";
			int i = 0;
			for (i = 0; i < point_name.Length; i++)
			{
				if (Char.IsDigit(point_name, i))
				{
					prefix = point_name.Substring(0, i);
					suffix = point_name.Substring(i);
					break;
				}
			}
			// Names without a letter prefix or a digit suffix were never counted by
			// AddPointListValue, so there is nothing to decrement.
			if (prefix == "")
				return;
			if (suffix == "")
				return;

			SqlCeResultSet data_rs = null;
			if (rs == null)
			{
				data_rs = Data.PointList.CreateResultSet("IDX_PointName", new object[] {point_name});
				if (!Data.Read(data_rs))
					return;
			}
			else
			{
				data_rs = rs;
			}
			int point_count = Data.PointList.GetInt32(data_rs, "Count");
			point_count -= 1;
			if (point_count >= 0)
			{
				Data.PointList.SetInteger(data_rs, "Count", point_count);
				data_rs.Update();
			}
			Data.CloseAndDispose(data_rs);
		}

		/// <summary>
		/// Moves the row found by the old name's prefix and suffix to the new name's prefix and
		/// suffix. The PointName column is left as it was. Example: old "A12" and new "B7" turn the
		/// row keyed A/12 into B/7. If no row matches, a record holding only Prefix and Suffix is
		/// inserted.
		/// </summary>
		internal void UpdatePointListValue(string old_name, string new_name)
		{
			string cur_prefix = "";
			string cur_suffix = "";
			string new_prefix = "";
			string new_suffix = "";
			int new_suffix_int = 0;

			int i = 0;
			for (i = 0; i < new_name.Length; i++)
			{
				if (Char.IsDigit(new_name, i))
				{
					new_prefix = new_name.Substring(0, i);
					new_suffix = new_name.Substring(i);
					break;
				}
			}
			if (new_prefix.Length < 1)
				return;
			if (new_suffix.Length < 1)
				return;
			int i1 = 0;
			for (i1 = 0; i1 < old_name.Length; i1++)
			{
				if (Char.IsDigit(old_name, i1))
				{
					cur_prefix = old_name.Substring(0, i1);
					cur_suffix = old_name.Substring(i1);
					break;
				}
			}
			// The old suffix only has to parse. The lookup below uses the suffix string itself.
			if (!FormatMethods.IntTryParse(cur_suffix, out new_suffix_int))
				return;
			if (cur_prefix.Length < 1)
				return;
			SqlCeResultSet rs = Data.PointList.CreateResultSet("IDX_PrefixAndSuffix", new object[] { cur_prefix, cur_suffix });
			if (rs != null)
			{
				if (rs.Read())
				{
					Data.PointList.SetString(rs, "Prefix", new_prefix);
					Data.PointList.SetString(rs, "Suffix", new_suffix);
					rs.Update();
				}
				else
				{
					SqlCeUpdatableRecord rec = rs.CreateRecord();
					Data.PointList.SetString(rec, "Prefix", new_prefix);
					Data.PointList.SetString(rec, "Suffix", new_suffix);
					rs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
				}
				Data.CloseAndDispose(rs);
			}
		}

		/// <summary>
		/// Appends the point to every chain for its prefix that has ActiveEdit set, then
		/// regenerates that chain's shorthand. Example: ExpandedList "A1,A2" plus "A3" becomes
		/// "A1,A2,A3".
		/// </summary>
		internal void AddPointToChainList(string point_name)
		{
			string point_prefix = "";
			string point_suffix = "";

			for (int i = 0; i < point_name.Length; i++)
			{
				if (Char.IsDigit(point_name, i))
				{
					point_prefix = point_name.Substring(0, i);
					point_suffix = point_name.Substring(i);
					break;
				}
			}
			if (point_prefix.Length < 1)
				return;
			if (point_suffix.Length < 1)
				return;
			SqlCeResultSet rs = Data.Chains.CreateResultSet("IDX_PointPrefix", new object[] { point_prefix });
			if (rs == null)
				return;
			bool ActiveEdit = false;
			while(rs.Read())
			{
				ActiveEdit = Data.Chains.GetBoolean(rs, "ActiveEdit");
				if (ActiveEdit)
				{
					string ExpandedList = Data.Chains.GetString(rs, "ExpandedList");
					string[] ExpandedList_Items;
					if (ExpandedList != "")
					{
						ExpandedList_Items = ExpandedList.Split(',');
						// Split always returns at least one element, so the real test is the last
						// item. Adding the same point twice in a row does not repeat it in the
						// chain.
						if ((ExpandedList_Items.Length > 0) && (ExpandedList_Items[ExpandedList_Items.Length - 1] != point_name))
						{
							ExpandedList += "," + point_name;
						}
					}
					else
					{
						ExpandedList = point_name;
					}
					bool missing_points = false;
					// The missing-points flag is produced here but not stored.
					string ShorthandList = GetValidatedShorthandChainList(ExpandedList, out missing_points);
					Data.Chains.SetString(rs, "ShorthandList", ShorthandList);
					Data.Chains.SetString(rs, "ExpandedList", ExpandedList);
					rs.Update();
				}
			}
			Data.CloseAndDispose(rs);
		}

		#endregion

		#region Chains Table Accessors (internal)
		/// <summary>
		/// Converts user shorthand into a comma list. Spaces and tabs are removed, the text is
		/// upper-cased and one trailing comma is dropped. An empty item between two commas becomes
		/// "GAP". An item without a prefix inherits the last prefix seen, so "A1-3,5" expands "5"
		/// with prefix "A". If the first item has no prefix, an exception is thrown.
		/// </summary>
		internal string GetExpandedChainList(string shorthand_chainlist)
		{
			string prefix = "";
			string chains_list = "";
			string clean_shorthand = RemoveAllWhitespace(shorthand_chainlist);
			clean_shorthand = clean_shorthand.ToUpper();
			if (clean_shorthand.EndsWith(","))
			{
				clean_shorthand = clean_shorthand.Substring(0, clean_shorthand.Length - 1);
			}
			if ((clean_shorthand == "") ||
				(clean_shorthand == ",") ||
				(clean_shorthand == ",,"))
			{
				return "";
			}
			string[] list_items = clean_shorthand.Split(',');
			foreach (string list_item in list_items)
			{
				if (list_item == "")
				{
					if (chains_list != "")
						chains_list += ",";
					chains_list += "GAP";
					continue;
				}
				string point_prefix = "";
				string point_range = "";
				ParseShorthandItem(list_item, out point_prefix, out point_range);
				if (point_prefix == "")
				{
					if (prefix == "")
						throw new Exception("No prefix defined");
					point_prefix = prefix;
				}
				else
				{
					prefix = point_prefix;
				}
				// Items for which GetValidChainPoints returns nothing are dropped, and no
				// separator is added for them.
				string item = GetValidChainPoints(point_prefix, point_range);
				if (item != "")
				{
					if (chains_list != "")
						chains_list += ",";
					chains_list += item;
				}
			}
			return chains_list;
		}

		/// <summary>
		/// Only spaces and tabs are removed. Other whitespace, such as newlines, stays and is later
		/// rejected by ParseShorthand.
		/// </summary>
		internal string RemoveAllWhitespace(string shorthand_chainlist)
		{
			string result = "";
			char item;
			foreach (char item_loopVariable in shorthand_chainlist)
			{
				item = item_loopVariable;
				if (item != ' ' && item != '\t')
				{
					result += item;
				}
			}
			return result;
		}

		/// <summary>
		/// The entry must be non-empty, because IndexOf with a start index of 1 throws on an empty
		/// string. The search starts at index 1 so that a leading '-' is not taken as a range
		/// separator.
		/// </summary>
		internal void ParseShorthandItem(string shorthand_entry, out string prefix, out string range)
		{
			prefix = "";
			range = "";
			int dash_index = shorthand_entry.IndexOf('-', 1);
			if (dash_index < 0)
			{
				string prefix_before = "";
				string range_before = "";
				string prefix_after = "";
				// The "-PREFIX" form returns prefix "-" plus the letters and an empty range. "-"
				// on its own, "-5" and "-A5" all throw.
				if (shorthand_entry.StartsWith("-"))
				{
					if (shorthand_entry == "-")
						throw new Exception("Bad shorthand entry: " + shorthand_entry);
					prefix_before = shorthand_entry.Substring(1);
					ParseShorthand(prefix_before, out prefix_after, out range_before);
					if (prefix_after == "")
						throw new Exception("Bad shorthand entry: " + shorthand_entry);
					if (range_before != "")
						throw new Exception("Bad shorthand entry: " + shorthand_entry);
					prefix = "-" + prefix_after;
					range = "";
					return;
				}
				// Single item: "A5" gives A and "5", "5" gives "" and "5", and "A" gives A and "".
				ParseShorthand(shorthand_entry, out prefix_after, out range_before);
				prefix = prefix_after;
				range = range_before;
				return;
			}
			else
			{
				string prefix1 = "";
				string range1 = "";
				string prefix2 = "";
				string range2 = "";
				// Range item: it must split into exactly two non-empty sides, so "A1--5" and "A1-"
				// throw. "A1-A5", "A1-5" and "1-A5" all give prefix A with range "1-5". Two
				// different prefixes, as in "A1-B5", throw.
				string[] split = shorthand_entry.Split('-');
				if (split.Length != 2)
					throw new Exception("Bad shorthand entry: " + shorthand_entry);
				if (split[0] == "")
					throw new Exception("Bad shorthand entry: " + shorthand_entry);
				if (split[1] == "")
					throw new Exception("Bad shorthand entry: " + shorthand_entry);
				ParseShorthand(split[0], out prefix1, out range1);
				ParseShorthand(split[1], out prefix2, out range2);
				if (prefix1 == prefix2)
				{
					prefix = prefix1;
				}
				else if ((prefix1 != "") && (prefix2 != ""))
				{
					throw new Exception("Bad shorthand entry: " + shorthand_entry);
				}
				else if (prefix1 != "")
				{
					prefix = prefix1;
				}
				else
				{
					prefix = prefix2;
				}
				range = range1 + "-" + range2;
				return;
			}
		}

		/// <summary>
		/// Letters and '*' form the prefix and must come before any digit. Every other character
		/// throws, so "1A" and "A1.5" are rejected while "AB12" gives AB and "12".
		/// </summary>
		internal void ParseShorthand(string shorthand, out string point_prefix, out string point_number)
		{
			point_number = "";
			point_prefix = "";
			foreach (char c in shorthand)
			{
				if (Char.IsLetter(c) || c == '*')
				{
					if (point_number != "")
						throw new Exception("Bad shorthand entry: " + shorthand);
					point_prefix += c;
				}
				else if (Char.IsNumber(c))
				{
					point_number += c;
				}
				else
				{
					throw new Exception("Bad shorthand entry: " + shorthand);
				}
			}
			point_prefix = point_prefix.Trim();
			point_number = point_number.Trim();
		}

		/// <summary>
		/// Returns false when the expanded points look complete. Without bounds, complete means
		/// consecutive and containing 1. With two bounds, it means consecutive and containing both.
		/// With only a high bound, the single entry must equal it. An empty entry counts as
		/// missing.
		/// </summary>
		internal bool IsMissingPoints(string expanded_entry, int point_high, int point_low)
		{
			if (expanded_entry == "")
				return true;

			bool found_one = false;
			bool is_sequence = true;
			bool found_high = false;
			bool found_low = false;
			int last_in_seq = -1;
			string prefix = "";
			string range = "";
			int number = -1;

			// Single-number case: the whole entry is parsed as one item, and it is complete only
			// if its number equals the requested one.
			if ((point_high != -1) && (point_low == -1))
			{
				ParseShorthandItem(expanded_entry, out prefix, out range);
				if (int.Parse(range) == point_high)
					return false;
				return true;
			}

			string[] points = expanded_entry.Split(',');
			foreach (string point in points)
			{
				// An empty piece, such as one produced by a trailing comma, ends the check as
				// complete.
				if (point == "")
					return false;
				ParseShorthandItem(point, out prefix, out range);
				number = int.Parse(range);
				if (number == 1)
					found_one = true;
				if (number == point_high)
					found_high = true;
				if (number == point_low)
					found_low = true;
				if (last_in_seq == -1)
				{
					last_in_seq = number;
					continue;
				}
				// Each step may go up or down by one, so "A1,A2,A1" still counts as a sequence.
				// Once a step breaks the sequence, it stays broken.
				if (is_sequence)
				{
					if ((number == last_in_seq + 1) || (number == last_in_seq - 1))
					{
						is_sequence = true;
					}
					else
					{
						is_sequence = false;
					}
				}
				last_in_seq = number;
			}
			// Example without bounds: "A1,A2,A3" is complete, but "A2,A3" has no 1 and "A1,A3" has
			// a jump, so both report missing points.
			if ((point_high == -1) && (point_low == -1))
			{
				if (is_sequence)
				{
					if (found_one)
						return false;
				}
				return true;
			}
			// Example with high 5 and low 1: "A1,A2,A4,A5" breaks the sequence at A4 and reports
			// missing points.
			if (is_sequence)
			{
				if (found_high)
				{
					if (found_low)
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Works like GetExpandedChainList but also accepts literal "GAP" items, so an already
		/// expanded list can be fed back in, as AddPointToChainList does. It then compresses the
		/// result back into shorthand. missing_points is worked out item by item until one item
		/// reports missing points; later items are not checked.
		/// </summary>
		internal string GetValidatedShorthandChainList(string input_chainlist, out bool missing_points)
		{
			string result = "";
			missing_points = false;
			string last_prefix = "";
			string expanded_chain = "";
			string clean_input = RemoveAllWhitespace(input_chainlist);
			clean_input = clean_input.ToUpper();
			if (clean_input.EndsWith(","))
				clean_input = clean_input.Substring(0, clean_input.Length - 1);
			if ((clean_input == "") || (clean_input == ",") || (clean_input == ",,"))
				return "";

			string[] list_items = clean_input.Split(',');
			foreach (string list_item in list_items)
			{
				if ((list_item == "") || (list_item == "GAP"))
				{
					if (expanded_chain != "")
						expanded_chain += ",";
					expanded_chain += "GAP";
					continue;
				}
				string point_prefix = "";
				string point_range = "";
				ParseShorthandItem(list_item, out point_prefix, out point_range);
				if (point_prefix == "")
				{
					if (last_prefix == "")
						throw new Exception("No prefix defined");
					point_prefix = last_prefix;
				}
				else
				{
					last_prefix = point_prefix;
				}
				string valid_item = GetValidChainPoints(point_prefix, point_range);
				if (missing_points != true)
				{
					if (point_range == "")
					{
						missing_points = IsMissingPoints(valid_item, -1, -1);
					}
					else
					{
						// Each side of the range is parsed on its own, and a side that fails stays
						// -1. The larger number is passed as the high bound. Ranges "1-5" and
						// "5-1" both check 5 and 1, and a plain "5" becomes high 5 with low -1,
						// which is the single-number case.
						string[] split = point_range.Split('-');
						int high = -1;
						int low = -1;
						try
						{
							if (split.Length >= 1)
								high = int.Parse(split[0]);
						}
						catch
						{
						}
						try
						{
							if (split.Length >= 2)
								low = int.Parse(split[1]);
						}
						catch
						{
						}
						if (high > low)
						{
							missing_points = IsMissingPoints(valid_item, high, low);
						}
						else
						{
							missing_points = IsMissingPoints(valid_item, low, high);
						}
					}
				}
				if (valid_item != "")
				{
					if (expanded_chain != "")
						expanded_chain += ",";
					expanded_chain += valid_item;
				}
			}
			// Example: if the items expand to "A1,A2,A3,GAP,A5", the shorthand returned is
			// "A1-3,,5".
			result = GetShorthandChainList(expanded_chain);
			return result;
		}

		/// <summary>
		/// Compresses a comma list into runs of consecutive numbers that go up or down. Run state:
		/// last_point is the start of the run, current_point is its end (-1 for a single point) and
		/// inc_dec is its direction. "GAP" flushes the run and writes an extra comma, so a gap
		/// shows as ",,". The prefix is written only when it changes, even across gaps.
		/// </summary>
		internal string GetShorthandChainList(string expanded_chainlist)
		{
			if (expanded_chainlist == "")
				return "";
			string last_prefix = "";
			string prefix_appended = "";
			int point = -1;
			int last_point = -1;
			int current_point = -1;
			int inc_dec = 0;
			string results = "";
			bool items_exist = false;
			expanded_chainlist = expanded_chainlist.ToUpper();
			string[] list_items = expanded_chainlist.Split(',');
			foreach (string list_item in list_items)
			{
				if (list_item == "GAP")
				{
					if (items_exist)
						AppendToShorthandChainlist(ref results, ref prefix_appended, last_prefix, last_point, current_point);
					results += ",";
					last_point = -1;
					current_point = -1;
					inc_dec = 0;
					items_exist = false;
					continue;
				}
				string item_prefix = "";
				string item_number = "";
				// Letters and '*' must come before digits, and digits need a prefix. Other
				// characters are ignored here, unlike ParseShorthand, so "A-1" reads as A1.
				foreach (char item in list_item)
				{
					if (Char.IsLetter(item) || item == '*')
					{
						if (item_number != "")
							throw new Exception("Invalid entry: " + list_item);
						item_prefix += item;
					}
					else if (Char.IsDigit(item))
					{
						if (item_prefix == "")
							throw new Exception("Invalid entry: " + list_item);
						item_number += item;
					}
				}
				if ((item_prefix == "") || (item_number == ""))
					throw new Exception("Invalid entry: " + list_item);
				// A number too large for int is reported as an invalid entry instead of an
				// overflow.
				try
				{
					point = int.Parse(item_number);
				}
				catch
				{
					throw new Exception("Invalid entry: " + list_item);
				}
				if (last_prefix == "")
					last_prefix = item_prefix;
				// A prefix change flushes the previous run and starts a new one at this point. On
				// the first item last_prefix was just set, so nothing is flushed.
				if (item_prefix != last_prefix)
				{
					if (items_exist)
						AppendToShorthandChainlist(ref results, ref prefix_appended, last_prefix, last_point, current_point);
					last_prefix = item_prefix;
					last_point = point;
					current_point = -1;
					inc_dec = 0;
					items_exist = true;
					continue;
				}
				if (last_point == -1)
				{
					last_point = point;
					items_exist = true;
					continue;
				}
				// The second point of a run fixes its direction. A jump flushes the single point
				// and starts a new run.
				if (current_point == -1)
				{
					if (point == last_point + 1)
					{
						inc_dec = 1;
						current_point = point;
						items_exist = true;
						continue;
					}
					else if (point == last_point - 1)
					{
						inc_dec = -1;
						current_point = point;
						items_exist = true;
						continue;
					}
					if (items_exist)
						AppendToShorthandChainlist(ref results, ref prefix_appended, last_prefix, last_point, current_point);
					last_point = point;
					items_exist = true;
					continue;
				}
				// Example: "A5,A4,A3" continues downward and gives "A5-3". In "A1,A2,A1" the third
				// point breaks the upward run and gives "A1-2,1".
				if (point == current_point + inc_dec)
				{
					current_point = point;
					items_exist = true;
					continue;
				}
				if (items_exist)
					AppendToShorthandChainlist(ref results, ref prefix_appended, last_prefix, last_point, current_point);
				last_point = point;
				current_point = -1;
				inc_dec = 0;
				items_exist = true;
			}
			// The final run is written without a trailing comma.
			if (items_exist)
				AppendToShorthandChainlist(ref results, ref prefix_appended, last_prefix, last_point, current_point, false);
			return results;
		}

		/// <summary>
		/// Same as the overload below, always followed by a comma.
		/// </summary>
		internal void AppendToShorthandChainlist(ref string shorthand_chainlist, ref string last_prefix_appended,
			string current_prefix, int first_in_range, int last_in_range)
		{
			AppendToShorthandChainlist(ref shorthand_chainlist,
				ref last_prefix_appended, current_prefix, first_in_range, last_in_range, true);
		}

		/// <summary>
		/// -1 marks an absent number: a run with only a start is written as "5", and a run with
		/// both ends as "1-3". The prefix is omitted when it matches the last one written, which is
		/// the carry-forward the parsers expect.
		/// </summary>
		internal void AppendToShorthandChainlist(ref string shorthand_chainlist, ref string last_prefix_appended,
			string current_prefix, int first_in_range, int last_in_range, bool append_comma)
		{
			if (current_prefix != last_prefix_appended)
			{
				shorthand_chainlist += current_prefix;
				last_prefix_appended = current_prefix;
			}
			if (first_in_range != -1)
			{
				shorthand_chainlist += first_in_range.ToString();
			}
			if (last_in_range != -1)
			{
				shorthand_chainlist += "-";
				shorthand_chainlist += last_in_range.ToString();
			}
			if (append_comma)
				shorthand_chainlist += ",";
		}
		#endregion

		#region RodValue Methods (internal)

		//given a field and rod readings, return simple text error response, if any
		internal string ValidateRodReadings(string field, string upper_reading, string middle_reading, string lower_reading)
		{
 			// Field is "U", "X" or "L" in any case. A reading that fails to parse is an error only
 			// for the field being checked. Otherwise it is treated as blank, and comparisons
 			// against it are skipped. Values must lie within 0 to 30, and readings must keep
 			// strict order U > X > L. Example: field "X" with upper "1.5" and middle "1.6" returns
 			// "Error: X >= U". An unknown field returns "".
 			double upper = -1;
			double middle = -1;
			double lower = -1;
			string check = field.ToUpper();
			try
			{
				if (upper_reading != "")
					upper = Double.Parse(upper_reading);
			}
			catch
			{
				if (check == "U")
					return "Error: Not a Number!";
				upper_reading = "";
			}
			try
			{
				if (middle_reading != "")
					middle = Double.Parse(middle_reading);
			}catch
			{
				if (check == "X")
					return "Error: Not a Number!";
				middle_reading = "";
			}
			try
			{
				if (lower_reading != "")
					lower = Double.Parse(lower_reading);
			}
			catch
			{
				if (check == "L")
					return "Error: Not a Number!";
				lower_reading = "";
			}
			if (check == "U")
			{
				if (upper_reading == "")
					return "";
				if (upper > 30)
					return "Error: Too Large!";
				if (upper < 0)
					return "Error: Too Small!";
				// The -1 placeholder of a blank reading is never compared, because each comparison
				// also needs that reading to be non-blank.
				if (upper <= middle)
				{
					if (middle_reading != "")
						return "Error: U <= X";
				}
				if (upper <= lower)
				{
					if (lower_reading != "")
						return "Error: U <= L";
				}
			}
			if (check == "X")
			{
				if (middle_reading == "")
					return "";
				if (middle > 30)
					return "Error: Too Large!";
				if (middle < 0)
					return "Error: Too Small!";
				if (middle >= upper)
				{
					if (upper_reading != "")
						return "Error: X >= U";
				}
				if (middle <= lower)
				{
					if (lower_reading != "")
						return "Error: X <= L";
				}
			}
			if (check == "L")
			{
				if (lower_reading == "")
					return "";
				if (lower > 30)
					return "Error: Too Large!";
				if (lower < 0)
					return "Error: Too Small!";
				if (lower >= middle)
				{
					if (middle_reading != "")
						return "Error: L >= X";
				}
				if (lower >= upper)
				{
					if (upper_reading != "")
						return "Error: L >= U";
				}
			}
			return "";
		}
		#endregion

		#region PointName Fetchers (internal)
		/// <summary>
		/// The input must be letters or '*' followed by digits. Other characters are skipped, and a
		/// shape error returns "". The suffix only has to parse. The number in the result is the
		/// prefix's NextNumber in PointNames plus one, or 1 when the prefix has no row. Example:
		/// "TP7" with NextNumber 41 gives "TP42". Results longer than 8 characters become "".
		/// </summary>
		internal string IncrementPointValue(string in_point)
		{
			string cur_prefix = "";
			string cur_suffix = "";

			foreach (char c in in_point.ToCharArray())
			{
				if (Char.IsLetter(c) || (c == '*'))
				{
					if (cur_suffix != "")
						return "";
					cur_prefix += c;
				}
				else if (Char.IsDigit(c))
				{
					if (cur_prefix == "")
						return "";
					cur_suffix += c;
				}
			}
			if ((cur_prefix == "") || (cur_suffix == ""))
				return "";

			int number = 0;
			if (!FormatMethods.IntTryParse(cur_suffix, out number))
				return "";
			int next_number = 1;
			SqlCeDataReader rs = Data.PointNames.CreateDataReader("IDX_Prefix", new object[] {cur_prefix});
			if (Data.Read(rs))
			{
				next_number = Data.PointNames.GetInt32(rs, "NextNumber");
				next_number += 1;
				Data.CloseAndDispose(rs);
			}
			string result = cur_prefix + next_number.ToString().Trim();
			if (result.Length > 8)
				result = "";
			return result;
		}

		/// <summary>
		/// Same rules as IncrementPointValue, but the counter is read from ChainNames.
		/// </summary>
		internal string IncrementChainValue(string in_chain)
		{
			string cur_prefix = "";
			string cur_suffix = "";

			foreach (char c in in_chain.ToCharArray())
			{
				if (Char.IsLetter(c) || (c == '*'))
				{
					if (cur_suffix != "")
						return "";
					cur_prefix += c;
				}
				else if (Char.IsDigit(c))
				{
					if (cur_prefix == "")
						return "";
					cur_suffix += c;
				}
			}
			if ((cur_prefix == "") || (cur_suffix == ""))
				return "";

			int number = 0;
			if (!FormatMethods.IntTryParse(cur_suffix, out number))
				return "";
			int next_number = 1;
			SqlCeDataReader rs = Data.ChainNames.CreateDataReader("IDX_Prefix", new object[] {cur_prefix});
			if (Data.Read(rs))
			{
				next_number = Data.ChainNames.GetInt32(rs, "NextNumber");
				next_number += 1;
				Data.CloseAndDispose(rs);
			}
			string result = cur_prefix + next_number.ToString().Trim();
			if (result.Length > 8)
				result = "";
			return result;
		}

		/// <summary>
		/// Compares only the letters and '*' before the first digit, ignoring case and other
		/// characters. "ab12" and "AB3" match.
		/// </summary>
		internal bool DoesPrefixMatch(string old_name, string new_name)
		{
			bool ret = false;

			string old_prefix = "";
			foreach (char c in old_name.ToCharArray())
			{
				if (Char.IsLetter(c) || (c == '*'))
				{
					old_prefix += c;
				}
				else if (Char.IsDigit(c))
				{
					break;
				}
			}
			old_prefix = old_prefix.ToUpper();

			string new_prefix = "";
			foreach (char c in new_name.ToCharArray())
			{
				if (Char.IsLetter(c) || (c == '*'))
				{
					new_prefix += c;
				}
				else if (Char.IsDigit(c))
				{
					break;
				}
			}
			new_prefix = new_prefix.ToUpper();
			if (old_prefix == new_prefix)
				ret = true;

			return ret;
		}

		/// <summary>
		/// Returns an error text, or "" on success, and fills point_values with defaults (geometry
		/// "P", DTM "G", zone 1). An empty input returns "" with no name, and digits without a
		/// prefix give "Doesn't exist!". A prefix longer than 7 characters is rejected.
		/// </summary>
		internal string GetValidPointNameAndAttributes(string in_value, out PointAttributes point_values, out string success_message)
		{
			SqlCeDataReader rs = null;
			string prefix = "";
			string suffix = "";
			string suffix_error = "";
			point_values.point_name = "";
			point_values.ref_name = "";
			point_values.point_geometry = "P";
			point_values.dtm_attrib = "G";
			point_values.zone = 1;
			point_values.feature_code = "";
			point_values.comment = "";
			point_values.role = "";
			success_message = "";
			foreach (char c in in_value.ToCharArray())
			{
				if (Char.IsLetter(c) || (c == '*'))
				{
					if (suffix != "")
						return "Invalid Point Name";
					prefix += c;
				}
				else if (Char.IsDigit(c))
				{
					if (prefix == "")
						return "Invalid Point Name";
					suffix += c;
				}
			}
			if (prefix == "")
			{
				if (suffix == "")
					return "";
				return "Doesn't exist!";
			}
			if (prefix.Length > 7)
				return "Prefix Too Long!";
			try{
				// Feature defaults for the prefix come from the table first, then from the first
				// FeatureCodes node in the settings XML whose point_prefix matches exactly and
				// whose fc_type is "P". A missing XML attribute ends the search and keeps any
				// fields already set. The outer catch swallows every failure here, so lookups fall
				// back to the defaults.
				rs = Data.FeatureDefaultsList.CreateDataReader("IDX_PrefixAndType", new object[] {prefix, "P"});
				if (Data.Read(rs))
				{
					point_values.point_geometry = Data.FeatureDefaultsList.GetString(rs, "PointGeometry");
					point_values.dtm_attrib = Data.FeatureDefaultsList.GetString(rs, "DTMAttribute");
					point_values.zone = Data.FeatureDefaultsList.GetInt32(rs, "Zone");
					point_values.feature_code = Data.FeatureDefaultsList.GetString(rs, "FeatureCode");
					Data.CloseAndDispose(rs);
				}
				else
				{
					XmlNode i_node = Settings_XML.SelectSingleNode("EFBMetaData/FeatureCodes");
					foreach (XmlNode item in i_node)
					{
						if (item.Attributes["point_prefix"].Value == prefix)
						{
							if (item.Attributes["fc_type"].Value.ToUpper().Trim() == "P")
							{
								try{
									point_values.point_geometry = item.Attributes["geometry"].Value;
									point_values.dtm_attrib = item.Attributes["dtm_attrib"].Value;
									int zone_int = 1;
									if (FormatMethods.IntTryParse(item.Attributes["zone"].Value, out zone_int))
										point_values.zone = zone_int;
									point_values.feature_code = item.Attributes["feature"].Value;
									break;
								}
								catch
								{
									break;
								}
							}
						}
					}
				}
			}
			catch{}
			// Only a prefix was given: a new name is proposed from the PointNames counter, as
			// IncrementPointValue does.
			if (suffix == "")
			{
				int suffix_int = 1;
				rs = Data.PointNames.CreateDataReader("IDX_Prefix", new object[] {prefix});
				if (Data.Read(rs))
				{
					suffix_int = Data.PointNames.GetInt32(rs, "NextNumber");
					suffix_int += 1;
					Data.CloseAndDispose(rs);
				}
				point_values.point_name = prefix + suffix_int.ToString().Trim();
				success_message = "New Point name";
				return "";
			}
			int number = 0;
			if (!FormatMethods.IntTryParse(suffix, out number))
				return "Invalid Point Suffix";
			// The name is rebuilt from the parsed number, so leading zeros are dropped ("A007"
			// becomes "A7") before the length check of 8 and the lookup.
			point_values.point_name = prefix + number.ToString().Trim();
			if (point_values.point_name.Length > 8)
				return "Point Name Too Long!";

			rs = Data.PointList.CreateDataReader("IDX_PointName", new object[] { point_values.point_name } );
			if (rs != null)
			{
				// An existing point supplies its stored attributes, except the role. An unknown
				// name is cleared and reported as "Doesn't exist!".
				if (rs.Read())
				{
					point_values.ref_name = Data.PointList.GetString(rs, "PointRefName");
					point_values.point_geometry = Data.PointList.GetString(rs, "PointGeometry");
					point_values.dtm_attrib = Data.PointList.GetString(rs, "DTMAttribute");
					point_values.zone = Data.PointList.GetInt32(rs, "Zone");
					point_values.feature_code = Data.PointList.GetString(rs, "FeatureCode");
					point_values.comment = Data.PointList.GetString(rs, "Comment");
					success_message = "Existing Name";
				}
				else if (suffix.Length > 0)
				{
					point_values.point_name = "";
					suffix_error = "Doesn't exist!";
				}
				Data.CloseAndDispose(rs);
			}
			return suffix_error;
		}

		/// <summary>
		/// "TYPE:a=1,b=2" gives type "TYPE" and list "a=1,b=2". Text with no colon, or with more
		/// than one, becomes the type in full with an empty list.
		/// </summary>
		internal void GetIdTagTypeAndList(string id_tag, out string id_tag_type, out string id_tag_list)
		{
			id_tag_type = "";
			id_tag_list = "";
			string[] split = id_tag.Split(':');
			if (split.Length != 2)
			{
				id_tag_type = id_tag;
				return;
			}
			id_tag_type = split[0];
			id_tag_list = split[1];
		}

		/// <summary>
		/// Returns -1 when the value is missing or not an integer, so a stored -1 cannot be told
		/// apart from a missing value.
		/// </summary>
		internal int GetIdTagValueAsInt(string id_tag, string id_name)
		{
			int result = 0;
			try
			{
				result = int.Parse(this.GetIdTagValue(id_tag, id_name));
			}
			catch
			{
				result = -1;
			}
			return result;
		}
		
		/// <summary>
		/// Scans the comma-separated pairs and returns the trimmed value of the first pair whose
		/// trimmed name matches exactly, with case counting. Pairs without exactly one '=' are
		/// skipped. Example: tag "T:a=1, b = 2" with name "b" gives "2". A missing name, or any
		/// exception, gives "".
		/// </summary>
		internal string GetIdTagValue(string id_tag, string id_name)
		{
			try
			{
				string id_tag_type = "";
				string id_tag_list = "";
				GetIdTagTypeAndList(id_tag, out id_tag_type, out id_tag_list);
				string[] pairs = id_tag_list.Split(',');
				string[] pair = null;
				string pair_name = "";
				string pair_value = "";
				foreach (string pair_item in pairs)
				{
					pair = pair_item.Split('=');
					if (pair.Length == 2)
					{
						pair_name = pair[0].Trim();
						pair_value = pair[1].Trim();
						if (pair_name == id_name)
							return pair_value;
					}
				}
			}
			catch
			{
				return "";
			}
			return "";
		}
		#endregion
	}
}
