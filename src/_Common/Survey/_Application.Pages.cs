using System;
using System.Text;
using System.Drawing;
using System.Data;
using System.Data.SqlServerCe;
using System.Xml;

namespace _Common.Survey
{
    /// <summary>
    /// This class is the primary class of the survey application.  All pervasive classes and variables
    /// will be part of this class.
    /// </summary>
    internal partial class _Application
    {
        /// <summary>
        /// Rebuilds the page lists from scratch in display order: segment, its remarks, then each
        /// calibration with its remarks, its setups with their remarks, and each reading with its
        /// remarks. The taping calibration goes to TapingPages only. With no segment row the lists
        /// stay empty.
        /// </summary>
        internal void LoadOBSPages()
        {
            bool is_deleted = false;
            bool is_modified = false;

            // All three lists are cleared before the segment read, so they end up empty when no
            // segment exists.
            OBSPages.Clear();
            OBSRollPages.Clear();
            TapingPages.Clear();

            SqlCeDataReader dr_remark = null;

            string remarkid_data = "";
            string remarkid_tag = "";
            string xref_id = "";

            SqlCeDataReader dr_primary = Data.Segments.CreatePrimaryDataReader();
            if (Data.Read(dr_primary) == false)
                return;

            // Only the first row of the primary reader is used as the active segment.
            ActiveSegmentID = Data.Segments.GetString(dr_primary, "ID");

            //First add a Segment tag
            string segment_string = @"Segment:SegmentID=" + ActiveSegmentID;
            OBSPages.Add(segment_string);

            //Gather the current project unit type
            string unit_value = Data.Segments.GetString(dr_primary, "Units");
            // An empty Units value falls back to "ENGLISH", so Project_Units is never left empty
            // after a segment is found.
            if (unit_value == "")
                Project_Units = "ENGLISH";
            else
                Project_Units = unit_value;

            //Add any remarks assigned to the segment
            xref_id = Data.Segments.TableID + ActiveSegmentID;
            // Remarks are keyed by the owning table's TableID followed by the row ID, so the same
            // ID in two tables maps to different remarks.
            dr_remark = Data.Remarks.CreateDataReader("IDX_XRef_ID", xref_id);
            while (Data.Read(dr_remark))
            {
                // Remarks flagged OD99 get no page.
                if (Data.Remarks.GetBoolean(dr_remark, "OD99") == false)
                {
                    remarkid_data = Data.Remarks.GetString(dr_remark, "ID");
                    remarkid_tag = segment_string + @",RemarkID=" + remarkid_data;
                    OBSPages.Add(remarkid_tag);
                }
            }

            //Skip through the calibration setups!
            SqlCeDataReader dr_calibrations = Data.Calibrations.CreateDataReader("IDX_Segment_ID", ActiveSegmentID);

            while (Data.Read(dr_calibrations))
            {
                string calibration_id = Data.Calibrations.GetString(dr_calibrations, "ID");
                string calibration_string = @"Calibration:CalibrationID=" + calibration_id;

                //Check for the taping mark
                if (calibration_id == TapingCalibrationID)
                {
                    //Scan taping setups and add them to TapingPages collection
                    SqlCeDataReader dr_setup = Data.Setups.CreateDataReader("IDX_Calibration_ID", calibration_id);
                    while (Data.Read(dr_setup))
                    {
                        TapingPages.Add(@"Taping:SetupID=" + Data.Setups.GetString(dr_setup, "ID"));
                    }
                    // The taping calibration adds no calibration, remark, setup or reading pages
                    // to OBSPages. Its setups are reachable only through TapingPageMove.
                    continue;
                }

                //Add any remarks assigned to the calibration setup
                OBSPages.Add(calibration_string);

                xref_id = Data.Calibrations.TableID + calibration_id;
                dr_remark = Data.Remarks.CreateDataReader("IDX_XRef_ID", xref_id);
                while (Data.Read(dr_remark))
                {
                    if (Data.Remarks.GetBoolean(dr_remark, "OD99") == false)
                    {
                        remarkid_data = Data.Remarks.GetString(dr_remark, "ID");
                        remarkid_tag = calibration_string + @",RemarkID=" + remarkid_data;
                        OBSPages.Add(remarkid_tag);
                    }
                }

                SqlCeDataReader dr_setup_rmk = Data.Setups.CreateDataReader("IDX_Calibration_ID", calibration_id);
                while (Data.Read(dr_setup_rmk))
                {
                    string setup_id = Data.Setups.GetString(dr_setup_rmk, "ID");
                    string setup_string = @"Setup:SetupID=" + setup_id;

                    is_deleted = Data.Setups.GetBoolean(dr_setup_rmk, "Deleted");
                    is_modified = Data.Setups.GetBoolean(dr_setup_rmk, "Modified");

                    // Deleted or modified setups are skipped with all their remarks, observations
                    // and readings.
                    if (is_deleted == true || is_modified == true)
                        continue;

                    OBSPages.Add(setup_string);

                    //Add any remarks assigned to the setup
                    xref_id = Data.Setups.TableID + setup_id;
                    dr_remark = Data.Remarks.CreateDataReader("IDX_XRef_ID", xref_id);
                    while (Data.Read(dr_remark))
                    {
                        if (Data.Remarks.GetBoolean(dr_remark, "OD99") == false)
                        {
                            remarkid_data = Data.Remarks.GetString(dr_remark, "ID");
                            remarkid_tag = setup_string + @",RemarkID=" + remarkid_data;
                            OBSPages.Add(remarkid_tag);
                        }
                    }

                    SqlCeDataReader dr_obsreading = Data.Observations.CreateDataReader("IDX_Setup_ID", setup_id);
                    while (Data.Read(dr_obsreading))
                    {
                        string obs_id = Data.Observations.GetString(dr_obsreading, "ID");
                        string obs_string = @"Observation:ObservationID=" + obs_id;

                        SqlCeDataReader dr_reading = Data.ObservationReadings.CreateDataReader("IDX_Observation_ID", obs_id);
                        while (Data.Read(dr_reading))
                        {
                            string read_id = Data.ObservationReadings.GetString(dr_reading, "ID");
                            string read_string = obs_string + @",ReadingID=" + read_id;

                            is_deleted = Data.ObservationReadings.GetBoolean(dr_reading, "Deleted");
                            is_modified = Data.ObservationReadings.GetBoolean(dr_reading, "Modified");

                            // Deleted or modified readings are skipped along with their remarks.
                            if (is_deleted == true || is_modified == true)
                                continue;

                            OBSPages.Add(read_string);

                            //Add any remarks assigned to the reading
                            xref_id = Data.ObservationReadings.TableID + read_id;
                            dr_remark = Data.Remarks.CreateDataReader("IDX_XRef_ID", xref_id);
                            while (Data.Read(dr_remark))
                            {
                                if (Data.Remarks.GetBoolean(dr_remark, "OD99") == false)
                                {
                                    remarkid_data = Data.Remarks.GetString(dr_remark, "ID");
                                    // A reading remark's tag names the reading as its ObservationID,
                                    // as the remark screen's save adds it.
                                    remarkid_tag = @"Observation:ObservationID=" + read_id + @",RemarkID=" + remarkid_data;
                                    OBSPages.Add(remarkid_tag);
                                }
                            }

                        }//while Data.Read(dr_reading)
                    }//while Data.Read(dr_obsreading)
                }//while Data.Read(dr_setup_rmk)
            }//while Data.Read(dr_calibrations)
        }//LoadOBSPages()

        /// <summary>
        /// Wraps at both ends. From bookmark 0, a delta of -1 goes to the last page. Only a delta
        /// whose magnitude is under the list size lands inside the list; a larger one can leave the
        /// bookmark out of range for the indexer.
        /// </summary>
        internal void TapingPageMove(int page_delta)
        {
            if (TapingPages.Count <= 0)
                return;

            TapingBookmark += page_delta;
            if (TapingBookmark < 0) TapingBookmark = TapingPages.Count - 1;
            if (TapingBookmark >= TapingPages.Count) TapingBookmark = 0;

            string id_tag = TapingPages[TapingBookmark];
            MainForm.LoadInterfaceItem(id_tag, true);
            MainForm.ActivateCurrentMobileControl(true);
            MainForm.LoadDesktopInterfaceItem(id_tag);
        }//TapingPageMove()

        internal int OBSPageFind(string id_tag)
        {
            return OBSPages.IndexOf(id_tag);
        }//OBSPageFind()

        internal int TapingPageFind(string id_tag)
        {
            return TapingPages.IndexOf(id_tag);
        }//TapingPageFind()

        //Pass a positive integer to proceed forward or a negative one to proceed backwards.
        internal void OBSPageMove(int page_delta)
        {
            if (OBSPages.Count <= 0)
                return;

            //Bounds check the current bookmark.
            if (OBSBookmark < 0) OBSBookmark = 0;
            // A bookmark equal to Count passes this check. It is only ever used after page_delta
            // is added and the result is wrapped below.
            if (OBSBookmark > OBSPages.Count) OBSBookmark = OBSPages.Count - 1;
            
            //Keep looping until a qualifying page is found.
            string id_tag = "";
            // Allows one wrap in each direction. A second crossing of an end means no page matched
            // in a full pass, and the loop stops at that end instead of spinning forever.
            bool looped_once = false;

            // Steps by page_delta until a page passes the current SearchType filter. With "A" the
            // first step always stops.
            do
            {
                OBSBookmark += page_delta;
                if (OBSBookmark < 0)
                {
                    if (looped_once == true)
                    {
                        //This must be an error in the program.  Just default back to zero.
                        OBSBookmark = 0;
                        id_tag = OBSPages[OBSBookmark].ToString();
                        break;
                    }
                    else
                    {
                        OBSBookmark = OBSPages.Count - 1;
                        looped_once = true;
                    }
                }

                if (OBSBookmark > OBSPages.Count - 1)
                {
                    if (looped_once == true)
                    {
                        //This must be an error in the program.  Just default back to what we have.
                        OBSBookmark = OBSPages.Count - 1;
                        id_tag = OBSPages[OBSBookmark].ToString();
                        break;
                    }
                    else
                    {
                        OBSBookmark = 0;
                        looped_once = true;
                    }
                }

                id_tag = OBSPages[OBSBookmark].ToString();

            } while (OBSPageSearchCriteriaMatch(id_tag) == false);

            MainForm.LoadInterfaceItem(id_tag, true);
            MainForm.ActivateCurrentMobileControl(true);

            //Update Message Bar Text
            string match_type = "";
            switch (SearchType)
            {
                case "A":
                    match_type = @"Match All";
                    break;
                case "S":
                    match_type = @"Match Setup";
                    break;
                case "R":
                    match_type = @"Match Ref.";
                    break;
                case "P":
                    match_type = @"Match Prefix";
                    break;
                case "N":
                    match_type = @"Match Point";
                    break;
            }
            // Any other SearchType leaves the message bar text empty.
            MainForm.CurrentMobileControl.SetMessageBarText(match_type);
            
        }//OBSPageMove()

        //Wrapper code to perform a basic page move.  Not really needed but I wanted to be able to programatically modify the basic Move function.
        //Is used for front / back paging at the moment!
        internal void OBSPageBack()
        {
            OBSPageMove(-1);
        }//OBSPageBack()

        internal void OBSPageForward()
        {
            OBSPageMove(1);
        }//OBSPageForward()

        //Returns true if the provided ID_Tag matches the current criteria as established in the SearchCriteria variables.
        private bool OBSPageSearchCriteriaMatch(string id_tag)
        {
            // Segment pages always pass. Remark, calibration and other tags fall to the default
            // case with empty names, so for "R", "N" and "P" they pass only when SearchName equals
            // the empty name or prefix.
            if (SearchType == "A") return true;

            /*************************************************/
            /*Discover Page type.  If it is Segment
             * then we have a free pass to this page.  Otherwise
             * we'll have to process this page to see if it is
             * a qualifying page for our current search.
             ***************************************************/
            string page_type = "";
            string page_list = "";
            GetIdTagTypeAndList(id_tag, out page_type, out page_list);

            //Preload basic information
            int point_id = -1;
            string ref_name = "";
            string point_name = "";//Could be empty!!!
            SqlCeDataReader dr_primary;

            //Extract the point ID from either the setup or observation record
            switch (page_type)
            {
                case "Segment":
                    //Seg tag is always pass / qualified.
                    return true;
                case "Setup":
                    //If Setup search then yes.  Theyre all qualified at this point.
                    if (SearchType == "S") return true;
                    else
                    {
                        //Gather point reference name and point name from setup / point list tables.
                        int setup_id = GetIdTagValueAsInt(id_tag, "SetupID");
                        // Setup tags without a usable SetupID never match.
                        if (setup_id < 0) return false;
                        dr_primary = Data.Setups.CreatePrimaryDataReader(setup_id);
                        //Verify that this setup hasnt been deleted!
                        if (Data.Read(dr_primary) == false) return false;

                        point_id = Data.Setups.GetInt32(dr_primary, "Point_ID");
                        //Step 2: Read Point Reference name from PointList_CONFG
                        dr_primary = Data.PointList.CreatePrimaryDataReader(point_id);
                        if (!Data.Read(dr_primary)) return false;

                        ref_name = Data.PointList.GetString(dr_primary, "PointRefName");
                        point_name = Data.PointList.GetString(dr_primary, "PointName");
                        Data.CloseAndDispose(dr_primary);
                    }
                    break;
                case "Observation":
                    {
                        //Observations never qualify for a setup search.
                        if (SearchType == "S") return false;

                        //Gather point reference name and point name from observation record

                        //Step 1: Read Point_ID from observation table
                        int observation_id = GetIdTagValueAsInt(id_tag, "ObservationID");
                        // A reading remark's tag names the reading as its ObservationID.
                        if (GetIdTagValue(id_tag, "RemarkID") != "") observation_id = GetValidRowID(Data.ObservationReadings.GetPrimaryString(observation_id.ToString(), "Observation_ID"));
                        dr_primary = Data.Observations.CreatePrimaryDataReader(observation_id);
                        //Verify that this observation hasnt been deleted!
                        if (Data.Read(dr_primary) == false) return false;

                        point_id = Data.Observations.GetInt32(dr_primary, "Point_ID");
                        //Step 2: Read Point Reference name from PointList_CONFG
                        dr_primary = Data.PointList.CreatePrimaryDataReader(point_id);
                        if (!Data.Read(dr_primary)) return false;

                        ref_name = Data.PointList.GetString(dr_primary, "PointRefName");
                        point_name = Data.PointList.GetString(dr_primary, "PointName");
                        Data.CloseAndDispose(dr_primary);
                    }
                    break;
                default:
                    break;
            }//switch(page_type)

            //If this is a name search, then previous name information is only thing we need.
            //Check to see if there is a match then return the result
            if (SearchType == "R")
            {
                // A reference search matches any point that has a non-empty reference name.
                // SearchName is not compared here.
                if (ref_name != "")
                    return true;
                else
                    return false;
            }

            if (SearchType == "N")
            {
                // Exact, case-sensitive comparison. A point with an empty name matches an empty
                // SearchName.
                if (point_name == SearchName)
                    return true;
                else
                    return false;
            }

            if (SearchType == "P")
            {
                string prefix = "";
                string root = "";

                try
                {
                    // A name that ParseShorthand rejects by throwing fails the filter instead of
                    // ending the page move.
                    ParseShorthand(point_name, out prefix, out root);
                }
                catch
                {
                    return false;
                }

                if (prefix == SearchName)
                    return true;
                else
                    return false;
            }
            return false;
        }//OBSPageSearchCriteriaMatch()

        internal void OBSPageDelete()
        {
            if (OBSPages.Count <= 0)
                return;

            // Removes the page at OBSBookmark, then shows the previous page, wrapping to the last.
            // Deleting the only page leaves the bookmark at -1 and shows nothing.
            OBSPages.RemoveAt(OBSBookmark);

            //Bounds check the bookmark.
            OBSBookmark--;
            if (OBSBookmark < 0) OBSBookmark = OBSPages.Count - 1;

            //Should never happen but check anyway just to bounds check the control functions
            if (OBSPages.Count <= 0)
                return;
            string id_tag = OBSPages[OBSBookmark].ToString();
            MainForm.LoadInterfaceItem(id_tag, true);
            MainForm.ActivateCurrentMobileControl(true);

        }//OBSPageDelete()


        //Tokenize the point name to identify whether we are occupying 
        //a point which already exists in the database!
        //Only perform this check if we aren't focused on the obs list!
        internal void UpdateOBSRollPages(string point_name, string g, string a, string z, string reference, string fc, string comment)
        {
            // Names are trimmed and upper-cased, so roll entries compare prefixes
            // case-insensitively.
            point_name = point_name.Trim().ToUpper();
            string prefix = "";
            string root = "";

            //Only think worth adding are the global positions
            //We want to add the lookup data field to this string for
            //Future lookup for status information.
            try
            {
                ParseShorthand(point_name, out prefix, out root);
            }
            catch
            {
                return;
            }

            //If prefix is empty, then there is nothing to roll.
            if (prefix == "")
            {
                return;
            }

            // Names without both a prefix and a root never enter the roll list.
            if (root == "") return;

            int root_value = 0;
            int obs_root_value = 0;

            // Tab-separated entry: prefix, root, g, a, z, reference, fc, comment. Fields that
            // contain tabs would shift the later columns.
            string new_data = prefix + "\t" + root + "\t" + g + "\t" + a + "\t" + z + "\t" + reference + "\t" + fc + "\t" + comment;

            // The first entry with the same prefix and a root no higher than the new one is
            // overwritten. For example, with entry "CP 5", adding CP7 replaces it, while adding
            // CP3 is appended as a new entry. Non-numeric roots never replace an entry.
            for (int i = 0; i < OBSRollPages.Count; i++)
            {
                string[] data = OBSRollPages[i].ToString().Split('\t');

                if (data.Length >= 2)
                {
                    if (data[0] != prefix) continue;

                    try
                    {
                        obs_root_value = int.Parse(data[1]);
                        root_value = int.Parse(root);

                        if (root_value < obs_root_value) continue;
                    }
                    catch { continue; }

                    OBSRollPages[i] = new_data;
                    return;
                }//if data.length>=2
            }

            //If not found, then add new entry.
            OBSRollPages.Add(new_data);

        }//UpdateOBSRollPage

        internal string OBSPageRollBack()
        {
            if (OBSRollPages.Count <= 0)
                return "";

            // Moves back with wraparound. The bookmark is not reset when the list is cleared, but
            // the wrap moves it back into range on the next step.
            OBSRollBookmark--;
            if (OBSRollBookmark < 0) OBSRollBookmark = OBSRollPages.Count - 1;

            return OBSRollPages[OBSRollBookmark].ToString();
        }//OBSPageRollBack()

        internal string OBSPageRollForward()
        {
            if (OBSRollPages.Count <= 0)
                return "";

            OBSRollBookmark++;
            if (OBSRollBookmark > OBSRollPages.Count - 1) OBSRollBookmark = 0;

            return OBSRollPages[OBSRollBookmark].ToString();
        }//OBSPageRollForward()
        
        /// <summary>
        /// Exceptions are always recorded, whatever Activate_Polling_Log is set to.
        /// </summary>
        internal void PollingLog_AddExceptionLog(string stack_trace, string err_msg, string driver_name, string function_name, string breakpoint)
        {
            string data = "";
            data += "Function=[" + function_name + "], ";
            data += "Breakpoint=[" + breakpoint + "], ";
            data += "Driver=[" + driver_name + "]";
            Data.AddExceptionRecord(data, err_msg, stack_trace);
        }

        internal void PollingLog_AddReceiveLog(string driver_name, string function_name, string breakpoint, string received_data)
        {
            if (Activate_Polling_Log == false) //If the Preferences aren't set to log the Driver record, then skip it!
                return;

            string module_start = "";
            module_start += "Function=[" + function_name + "], ";
            module_start += "Breakpoint=[" + breakpoint + "], ";
            module_start += "Driver=[" + driver_name + "]";
            Data.AddLogEntriesRecord("Polling", module_start, "Received=" + received_data);
        }

        internal void PollingLog_AddSendCommandLog(string driver_name, string function_name, string breakpoint, string sent_data)
        {
            if (Activate_Polling_Log == false) //If the Preferences aren't set to log the Driver record, then skip it!
                return;

            string module_start = "";
            module_start += "Function=[" + function_name + "], ";
            module_start += "Breakpoint=[" + breakpoint + "], ";
            module_start += "Driver=[" + driver_name + "]";
            Data.AddLogEntriesRecord("Polling", module_start, "Sent=" + sent_data);
        }

        /// <summary>
        /// Waypoint entries carry no Breakpoint field, unlike the send and receive entries.
        /// </summary>
        internal void PollingLog_ProcessingWaypoint(string driver_name, string function_name, string waypoint)
        {
            if (Activate_Polling_Log == false) //If the Preferences aren't set to log the Driver record, then skip it!
                return;

            string module_start = "";
            module_start += "Function=[" + function_name + "], ";
            module_start += "Driver=[" + driver_name + "]";
            Data.AddLogEntriesRecord("Polling", module_start, "Waypoint=" + waypoint);
        }

        /// <summary>
        /// This method will extract the requested attribute from the feature code asserted.
        /// 
        /// If the string is empty, this indicates that the feature code is non-existent.
        /// </summary>
        internal string GetAttributeFromFeature(string attribute_name, string feature_code, string feature_type)
        {
            // Keeps the caller's attribute name. The database columns use the mapped names, but
            // the XML fallback uses the original name.
            string ATTRIBUTE = attribute_name;

            switch (attribute_name)
            {
                case "point_prefix":
                    attribute_name = "Prefix";
                    // A pending alias overrides the feature code once and is consumed here, so
                    // only the next prefix lookup sees it.
                    if (FC_AliasValue != "")
                    {
                        feature_code = FC_AliasValue;
                        FC_AliasValue = "";
                    }
                    break;
                case "geometry":
                    attribute_name = "PointGeometry";
                    break;
                case "dtm_attrib":
                    attribute_name = "DTMAttribute";
                    break;
                case "zone":
                    attribute_name = "Zone";
                    break;
            }


            //First Check SurveyData to see if there is a custom feature.
            SqlCeDataReader dr = Data.FeatureDefaultsList.CreateDataReader("IDX_FeatureCodeAndType", new object[] { feature_code, feature_type });
            // A matching FeatureDefaultsList row takes priority over the settings XML, even when
            // its column is empty.
            if (Data.Read(dr))
            {
                string result = Data.FeatureDefaultsList.GetString(dr, attribute_name);
                Data.CloseAndDispose(dr);
                return result;
            }

            //If Custom FC doesnt exist
            attribute_name = ATTRIBUTE;

            //Read the matching feature_code from the DOM.
            XmlNode xn_parent_fc = Settings_XML.SelectSingleNode(@"EFBMetaData/FeatureCodes");
            // Nodes are searched in document order, and each node's alias is checked before its
            // feature name. The first node that has the attribute wins. A node with no alias or
            // feature attribute throws here, outside the try.
            foreach (XmlNode xn_fc in xn_parent_fc)
            {
                //Check to see that atleast it at least matches the alias value!
                if (xn_fc.Attributes["alias"].Value == feature_code)
                {
                    try
                    {
                        string result = xn_fc.Attributes[attribute_name].Value;
                        return result;
                    }
                    catch { }
                }
                if (xn_fc.Attributes["feature"].Value == feature_code)
                {
                    try
                    {
                        string result = xn_fc.Attributes[attribute_name].Value;
                        return result;
                    }
                    catch { }
                }
            }

            // An empty result means nothing was found. It cannot be told apart from an attribute
            // whose stored value is empty.
            return "";

        }//method

        /// <summary>
        /// Returns the ID of the first chain for the point's prefix whose ActiveEdit is set, or
        /// "-1" when there is no prefix, no such chain, or a parse or read error.
        /// </summary>
        internal string GetChainIdFromPrefix(string point_name)
        {
            try
            {
                //First parse the prefix out
                string prefix;
                string num;

                ParseShorthand(point_name.ToUpper(), out prefix, out num);
                if (prefix.Trim() == "") return "-1";

                //Look up the active chain for this prefix
                SqlCeDataReader dr_chain = Data.Chains.CreateDataReader("IDX_PointPrefix", new object[] { prefix });
                if (dr_chain != null)
                {
                    while (dr_chain.Read())
                    {
                        if (Data.Chains.GetBoolean(dr_chain, "ActiveEdit"))
                        {
                            string chain_id = Data.Chains.GetString(dr_chain, "ID");
                            Data.CloseAndDispose(dr_chain);
                            return chain_id;
                        }
                    }
                    Data.CloseAndDispose(dr_chain);
                }
            }
            catch
            {
            }
            return "-1";
        }//GetChainIDForPrefix()

        //This function will find a eature code with a * and convert it into "*{See Comments}"
        private string OBSSeeCommentIn(string feature)
        {
            //If feature ends in -*, remove * and add { See Comments}
            string result = feature;
            // Only codes ending in "-*" are converted, but Replace then changes every "*" in the
            // string.
            if (feature.Trim().EndsWith("-*"))
            {
                result = feature.Replace("*", "{See Comment}");
            }
            return result;
        }

        //This method pulls a -{See Comments} feature code off, removes the -{See Comments} and adds a -* to the
        //End of the feature code to prepare it for writing to the database.
        private string OBSSeeCommentOut(string feature)
        {
            string result = feature;

            // Every "{See Comment}" in the string is replaced, not only the trailing one.
            if (feature.Trim().EndsWith("-{See Comment}"))
            {
                result = feature.Replace("{See Comment}", "*");
            }

            return result;
        }


        internal static class PointRoles
        {
            internal const string Measured = "measured";
            internal const string ToStakeOut = "to stake out";
            internal const string StakedOut = "staked out";
            internal const string Calculated = "calculated";
            internal const string AssistancePoint = "assistance point";
            internal const string UserEnteredPoint = "user entered point";
            internal const string ControlPoint = "control point";

            /// <summary>
            /// Returns the role that ranks higher: control point, then calculated, then measured,
            /// then all others, which rank 0. Ties go to role1. Comparison ignores case.
            /// </summary>
            internal static string CompareRoles(string role1, string role2)
            {
                //Get Role Values
                int intRole1 = RoleValue(role1);
                int intRole2 = RoleValue(role2);

                //If Role1 Has Greater Role Value,
                if (intRole1 >= intRole2)
                {
                    return role1;
                }
                else
                {
                    return role2;
                }
            }

            private static int RoleValue(string role)
            {
                int intVal = 0;

                if (role.ToLower() == Measured.ToLower())
                { intVal = 1; }
                if (role.ToLower() == Calculated.ToLower())
                { intVal = 2; }
                if (role.ToLower() == ControlPoint.ToLower())
                { intVal = 3; }

                return intVal;
            }

        }

        //Concentration of Point Attributes
        internal struct PointAttributes
        {
            internal string point_name;
            internal string ref_name;
            internal string point_geometry;
            internal string dtm_attrib;
            internal int zone;
            internal string feature_code;
            internal string comment;
            internal string role;
        }
    }//class _Application
}//namespace Survey
