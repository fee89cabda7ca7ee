/*
 * Moves survey field data between a LandXML document held in memory and SQL Server Compact tables.
 * The write methods grow that document through XPath lookups from a root that CreateLandXMLNode
 * must make first. Setups, observations and control points also record their target point in a
 * CgPoints container through CreateCgPointNode. Save writes a copy with the LandXML namespace
 * added to the root. ReadLandXML12 does the reverse: it loads a file's root content into a
 * namespace-free root, then inserts a segment row and works down through calibrations, tests,
 * setups, observations, remarks and chains, passing each new row ID to its children, before
 * loading control points and name counters. Free-form notes travel as EFBNotes XML stored as the
 * text of FieldNote elements and are parsed back with separate XmlDocuments.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using _Common.Survey.Helpers;

namespace _Common.Survey.Methods
{
    /// <summary>
    /// Holds one LandXML document at a time in LandXMLDoc. Every write method reads and changes
    /// that shared document, and every read method queries it after ReadLandXML12 has replaced it.
    /// </summary>
    class LandXML12
    {
        // method-level variables
        _Application App;
        /// <summary>
        /// The root element is named LandXML and has no namespace, so XPath strings such as
        /// "/LandXML/Survey" match without a namespace manager. Only the copy written by Save
        /// carries the namespace.
        /// </summary>
        XmlDocument LandXMLDoc; // LandXML_1.2.xsd


        /// <summary>
        /// Leaves LandXMLDoc null, so CreateLandXMLNode or ReadLandXML12 must run before any other
        /// write or read method; Save writes nothing until then.
        /// </summary>
        internal LandXML12(_Application app)
        {
            App = app;
        }


        /// <summary>
        /// Wraps an already built document; the XPath lookups in the other methods expect its root
        /// to be an unqualified LandXML element.
        /// </summary>
        internal LandXML12(_Application app, XmlDocument landXML_doc)
        {
            App = app;
            LandXMLDoc = landXML_doc;
        }


        #region //-------------------------------------------------- LANDXML WRITE METHODS
        /// <summary>
        /// Writes a copy of LandXMLDoc that declares the LandXML namespace and schema location on
        /// the root. LandXMLDoc itself is left unchanged.
        /// </summary>
        internal void Save(string file_path)
        {
            if (LandXMLDoc != null)
            {
                string xml = LandXMLDoc.OuterXml;

                string header = "<?xml version='1.0' ?>";
                header  = "<LandXML xmlns='http://www.landxml.org/schema/LandXML-1.2' ";
                header += "xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' ";
                header += "xsi:schemaLocation='http://www.landxml.org/schema/LandXML-1.2 ../LandXML-1.2.xsd' ";
                // Substring(9) removes the nine characters "<LandXML " from the serialized root,
                // so the document's own attributes follow the declarations above. A root from
                // CreateLandXMLNode, "<LandXML date=... readOnly="false">...", becomes "<LandXML
                // xmlns=... xsi:schemaLocation=... date=... readOnly="false">...". This relies on
                // the root carrying at least one attribute, as CreateLandXMLNode gives it.
                header += xml.Substring(9);
                XmlDocument xmldoc2 = new XmlDocument();
                // Reparsing the text puts every unprefixed element into the declared default
                // namespace, while the elements of LandXMLDoc stay in no namespace.
                xmldoc2.LoadXml(header);
                // The declaration gives version 1.0 only, with no encoding or standalone value,
                // and is placed ahead of the root.
                XmlDeclaration xmldecl = xmldoc2.CreateXmlDeclaration("1.0", null, null);
                XmlElement root = xmldoc2.DocumentElement;
                xmldoc2.InsertBefore(xmldecl, root);

                // XmlDocument.Save creates the file or overwrites one already at file_path.
                xmldoc2.Save(file_path);
            }
        }
        /// <summary>
        /// Starts a new document and discards any earlier one. The root is stamped with the current
        /// date and time in the formats FormatMethods supplies. Every other write method finds its
        /// parent through this root, so this call comes first.
        /// </summary>
        internal void CreateLandXMLNode()
        {
            string xml = "<LandXML></LandXML>";
            LandXMLDoc = new XmlDocument();
            LandXMLDoc.LoadXml(xml);

            XmlNode xroot = LandXMLDoc.SelectSingleNode("/LandXML");
            XmlHelper.AppendAttribute(xroot, "date", App.FormatMethods.DateTimeToLandXMLDate(DateTime.Now));
            XmlHelper.AppendAttribute(xroot, "time", App.FormatMethods.DateTimeToOBSTime(DateTime.Now));
            XmlHelper.AppendAttribute(xroot, "version", "1.2");
            XmlHelper.AppendAttribute(xroot, "language", "English");
            XmlHelper.AppendAttribute(xroot, "readOnly", "false");
        }
        /// <summary>
        /// Adds a Units element with one Metric or Imperial child. Only the exact string "METRIC"
        /// selects metric; any other value, including "metric" or an empty string, gives Imperial.
        /// LoadSegmentInfo and LoadControlPoints later test only for the Metric child, so this
        /// choice decides the units read back.
        /// </summary>
        internal void CreateUnitsNode(string units, string area, string linear, string volume, string temperature, string pressure)
        {
            XmlNode xroot = LandXMLDoc.SelectSingleNode("/LandXML");
            XmlNode xsiunits = XmlHelper.CreateChildNode(xroot, "Units");
            if (units == "METRIC")
            {
                XmlNode xunits = XmlHelper.CreateChildNode(xsiunits, "Metric");
                XmlHelper.AppendAttribute(xunits, "areaUnit", "squareMeter");
                XmlHelper.AppendAttribute(xunits, "linearUnit", "meter");
                XmlHelper.AppendAttribute(xunits, "volumeUnit", "cubicMeter");
                XmlHelper.AppendAttribute(xunits, "temperatureUnit", "celsius");
                XmlHelper.AppendAttribute(xunits, "pressureUnit", "milliBars");
                XmlHelper.AppendAttribute(xunits, "angularUnit", "decimal dd.mm.ss");
                XmlHelper.AppendAttribute(xunits, "latLongAngularUnit", "decimal dd.mm.ss");
                XmlHelper.AppendAttribute(xunits, "elevationUnit", "meter");

            }
            else
            {
                XmlNode xunits = XmlHelper.CreateChildNode(xsiunits, "Imperial");
                XmlHelper.AppendAttribute(xunits, "areaUnit", "squareMiles");
                XmlHelper.AppendAttribute(xunits, "linearUnit", "USSurveyFoot");
                XmlHelper.AppendAttribute(xunits, "volumeUnit", "US_gallon");
                XmlHelper.AppendAttribute(xunits, "temperatureUnit", "fahrenheit");
                XmlHelper.AppendAttribute(xunits, "pressureUnit", "inchHG");
                XmlHelper.AppendAttribute(xunits, "angularUnit", "decimal dd.mm.ss");
                XmlHelper.AppendAttribute(xunits, "latLongAngularUnit", "decimal dd.mm.ss");
                XmlHelper.AppendAttribute(xunits, "elevationUnit", "feet");
            }
        }
        /// <summary>
        /// Appends a Project element with both attributes written even when empty. LoadSegmentInfo
        /// reads name and desc back as the segment's project name and remarks, and
        /// LoadControlPoints reads name for the control point file.
        /// </summary>
        internal void CreateProjectNode(string name, string desc)
        {
            XmlNode xroot = LandXMLDoc.SelectSingleNode("/LandXML");
            XmlNode xproject = XmlHelper.CreateChildNode(xroot, "Project");
            XmlHelper.AppendAttribute(xproject, "name", name);
            XmlHelper.AppendAttribute(xproject, "desc", desc);
        }
        /// <summary>
        /// Appends an Application element. Only name is always written; each other attribute is
        /// skipped when its string is empty, so every argument must be non-null because .Length is
        /// read. LoadSegmentInfo later reads version and timeStamp from here, and a timeStamp must
        /// then parse as a date.
        /// </summary>
        internal void CreateApplicationNode(string name, string desc, string manufacturer, string version, string manufacturerURL, string timestamp)
        {
            XmlNode xroot = LandXMLDoc.SelectSingleNode("/LandXML");
            XmlNode xapplication = XmlHelper.CreateChildNode(xroot, "Application");
            XmlHelper.AppendAttribute(xapplication, "name", name);
            if (desc.Length > 0)
            {
                XmlHelper.AppendAttribute(xapplication, "desc", desc);
            }
            if (manufacturer.Length > 0)
            {
                XmlHelper.AppendAttribute(xapplication, "manufacturer", manufacturer);
            }
            if (version.Length > 0)
            {
                XmlHelper.AppendAttribute(xapplication, "version", version);
            }
            if (manufacturerURL.Length > 0)
            {
                XmlHelper.AppendAttribute(xapplication, "manufacturerURL", manufacturerURL);
            }
            if (timestamp.Length > 0)
            {
                XmlHelper.AppendAttribute(xapplication, "timeStamp", timestamp);
            }
        }
        /// <summary>
        /// Appends a Survey element directly under the root; a second call adds another Survey. On
        /// import each Survey becomes its own calibration, and its startTime becomes that
        /// calibration's timestamp.
        /// </summary>
        internal void CreateSurveyNode(string date, string start_time)
        {
            XmlNode xroot = LandXMLDoc.SelectSingleNode("/LandXML");
            XmlNode xsurvey = XmlHelper.CreateChildNode(xroot, "Survey");
            if (date.Length > 0)
            {
                XmlHelper.AppendAttribute(xsurvey, "date", date);
            }
            if (start_time.Length > 0)
            {
                XmlHelper.AppendAttribute(xsurvey, "startTime", start_time);
            }
        }
        /// <summary>
        /// Adds a SurveyHeader under the first node matched by survey_xpath; temperature and
        /// pressure are optional. Each non-empty crew name becomes a Personnel element with a fixed
        /// role string, and LoadCalibrationInfo finds the names again by those exact strings, so
        /// the two must be kept in step.
        /// </summary>
        internal void CreateSurveyHeader(string survey_xpath, string name, string temperature, string pressure, string im, string nt, string r1, string r2, string r3, bool btaping_calibration)
        {
            XmlNode xsurvey = LandXMLDoc.SelectSingleNode(survey_xpath);
            XmlNode xheader = XmlHelper.CreateChildNode(xsurvey, "SurveyHeader");
            XmlHelper.AppendAttribute(xheader, "name", name);
            if (temperature.Length > 0)
            {
                XmlHelper.AppendAttribute(xheader, "temperature", temperature);
            }
            if (pressure.Length > 0)
            {
                XmlHelper.AppendAttribute(xheader, "pressure", pressure);
            }

            // check if in Taping Calibration Mode
            if (btaping_calibration)
            {
                // A taping survey is tagged with purpose, class and a PurposeOfSurvey named
                // TAPING. LoadCalibrationInfo compares that name with "TAPING" to merge the survey
                // into the existing taping calibration rather than add a new one.
                XmlHelper.AppendAttribute(xheader, "purpose", "check");
                XmlHelper.AppendAttribute(xheader, "class", "EFB Taping Records");

                XmlNode xpurpose = XmlHelper.CreateChildNode(xheader, "PurposeOfSurvey");
                XmlHelper.AppendAttribute(xpurpose, "name", "TAPING");
            }

            if (im.Length > 0)
            {
                XmlNode xper = XmlHelper.CreateChildNode(xheader, "Personnel");
                XmlHelper.AppendAttribute(xper, "name", im);
                XmlHelper.AppendAttribute(xper, "role", "Instrument Man");
            }
            if (nt.Length > 0)
            {
                XmlNode xper = XmlHelper.CreateChildNode(xheader, "Personnel");
                XmlHelper.AppendAttribute(xper, "name", nt);
                XmlHelper.AppendAttribute(xper, "role", "Note Taker");
            }
            if (r1.Length > 0)
            {
                XmlNode xper = XmlHelper.CreateChildNode(xheader, "Personnel");
                XmlHelper.AppendAttribute(xper, "name", r1);
                XmlHelper.AppendAttribute(xper, "role", "Rodman 1");
            }
            if (r2.Length > 0)
            {
                XmlNode xper = XmlHelper.CreateChildNode(xheader, "Personnel");
                XmlHelper.AppendAttribute(xper, "name", r2);
                XmlHelper.AppendAttribute(xper, "role", "Rodman 2");
            }
            if (r3.Length > 0)
            {
                XmlNode xper = XmlHelper.CreateChildNode(xheader, "Personnel");
                XmlHelper.AppendAttribute(xper, "name", r3);
                XmlHelper.AppendAttribute(xper, "role", "Rodman 3");
            }
        }
        /// <summary>
        /// Appends an Equipment element holding one InstrumentDetails to the survey. Empty strings
        /// leave out their attribute, except stadiaFactor, which gets a default. An empty
        /// Corrections child is always added.
        /// </summary>
        internal void CreateEquipmentNode(string survey_xpath, string manufacturer, string model, string serial_number, string edm_err, string ppm_err, string stadia_factor)
        {
            XmlNodeList xlist = LandXMLDoc.SelectNodes("/LandXML/Survey/Equipment/InstrumentDetails");
            // The count covers InstrumentDetails under every /LandXML/Survey, so ids run across
            // the whole document: with two instruments already written, the new one gets "instr2".
            string id = "instr" + (xlist.Count).ToString();

            XmlNode xsurvey = LandXMLDoc.SelectSingleNode(survey_xpath);
            XmlNode xequip = XmlHelper.CreateChildNode(xsurvey, "Equipment");

            XmlNode xinstr = XmlHelper.CreateChildNode(xequip, "InstrumentDetails");
            XmlHelper.AppendAttribute(xinstr, "id", id);

            if (manufacturer.Length > 0)
            {
                XmlHelper.AppendAttribute(xinstr, "manufacturer", manufacturer);
            }
            if (model.Length > 0)
            {
                XmlHelper.AppendAttribute(xinstr, "model", model);
            }
            if (serial_number.Length > 0)
            {
                XmlHelper.AppendAttribute(xinstr, "serialNumber", serial_number);
            }
            if (edm_err.Length > 0)
            {
                XmlHelper.AppendAttribute(xinstr, "edmAccuracyConstant", edm_err);
            }
            if (ppm_err.Length > 0)
            {
                XmlHelper.AppendAttribute(xinstr, "edmAccuracyppm", ppm_err);
            }
            // A missing stadia factor is written as "100", so stadiaFactor is always present;
            // LoadCalibrationInfo stores the value read back as StadiaFactor.
            if (stadia_factor.Length < 1)
            {
                stadia_factor = "100";
            }
            XmlHelper.AppendAttribute(xinstr, "stadiaFactor", stadia_factor);

            // create an empty corrections node
            XmlHelper.CreateChildNode(xinstr, "Corrections");
        }
        /// <summary>
        /// Adds one TestObservation with an empty TargetPoint to the survey's ControlChecks. On
        /// import a check with a horizontal or zenith angle is stored as an axis test and its rod
        /// readings are not read; a check with neither is stored as a level test.
        /// </summary>
        internal void CreateControlChecksNode(string survey_xpath, bool unused, string time_stamp, string direct_face, string horiz_angle, string zenith_angle, string s1ra, string s1rb, string s2ra, string s2rb)
        {
            XmlNode xsurvey, xchecks;

            // Only the first ControlChecks under the survey is used. The lookup keeps repeated
            // calls from adding a second container, and one is created on the first call.
            xchecks = LandXMLDoc.SelectSingleNode(survey_xpath + "/ControlChecks");
            if (xchecks == null)
            {
                xsurvey = LandXMLDoc.SelectSingleNode(survey_xpath);
                xchecks = XmlHelper.CreateChildNode(xsurvey, "ControlChecks");
            }

            XmlNode xobs = XmlHelper.CreateChildNode(xchecks, "TestObservation");
            // An unused check gets both unused="true" and status="deleted"; LoadTestObservations
            // sets the Deleted flag from unused.
            if (unused)
            {
                XmlHelper.AppendAttribute(xobs, "unused", "true");
                XmlHelper.AppendAttribute(xobs, "status", "deleted");
            }
            if (time_stamp.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "timeStamp", time_stamp);
            }
            if (direct_face.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "directFace", direct_face);
            }
            if (horiz_angle.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "horizAngle", horiz_angle);
            }
            if (zenith_angle.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "zenithAngle", zenith_angle);
            }
            if (s1ra.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "setup1RodA", s1ra);
            }
            if (s1rb.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "setup1RodB", s1rb);
            }
            if (s2ra.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "setup2RodA", s2ra);
            }
            if (s2rb.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "setup2RodB", s2rb);
            }

            // create an empty targetpoint child node
            XmlHelper.CreateChildNode(xobs, "TargetPoint");
        }
        /// <summary>
        /// Stores a comment for the survey's control checks as a FieldNote whose text is an
        /// EFBNotes fragment. Because the fragment goes into InnerText, it is saved as escaped text
        /// rather than as child elements. LoadCalibrationInfo parses it back with LoadXml and reads
        /// /EFBNotes/Comment.
        /// </summary>
        internal void CreateControlChecksCommentNode(string survey_xpath, string time_stamp, string status, string comment)
        {
            XmlNode xsurvey, xchecks;

            xchecks = LandXMLDoc.SelectSingleNode(survey_xpath + "/ControlChecks");
            if (xchecks == null)
            {
                xsurvey = LandXMLDoc.SelectSingleNode(survey_xpath);
                xchecks = XmlHelper.CreateChildNode(xsurvey, "ControlChecks");
            }

            // Only the comment passes through CleanXml; time stamp and status go between single
            // quotes as given. With time_stamp "T1", status "ok" and comment "c", the text becomes
            // <EFBNotes><Comment timeStamp='T1' status='ok'>c</Comment></EFBNotes>.
            string xml = "<EFBNotes><Comment";
            if (time_stamp.Length > 0)
            {
                xml += " timeStamp='" + time_stamp + "'";
            }
            if (status.Length > 0)
            {
                xml += " status='" + status + "'";
            }
            xml += ">" + XmlHelper.CleanXml(comment) + "</Comment></EFBNotes>";

            XmlNode xobj = XmlHelper.CreateChildNode(xchecks, "FieldNote");
            xobj.InnerText = xml;
        }
        /// <summary>
        /// Appends an InstrumentSetup with an InstrumentPoint child to the survey and returns its
        /// id, such as "setup0". stationName and instrumentHeight are always written, even when
        /// empty; status and each InstrumentPoint attribute only when non-empty. The point is then
        /// recorded in CgPoints without coordinates.
        /// </summary>
        internal string CreateSetupNode(string survey_xpath, string station_name, string instrument_height, string name, string pnt_ref, string pnt_geom, string dtm_attrib, string code, string desc, string time_stamp, string zone, string status, string role, string base_filename)
        {
            XmlNode xsurvey, xsetup;

            xsurvey = LandXMLDoc.SelectSingleNode(survey_xpath);

            // The count covers InstrumentSetup elements under every Survey, so ids are numbered
            // across the document: the third setup written gets "setup2".
            XmlNodeList xlist = LandXMLDoc.SelectNodes("/LandXML/Survey/InstrumentSetup");
            string id = "setup" + (xlist.Count).ToString();

            xsetup = XmlHelper.CreateChildNode(xsurvey, "InstrumentSetup");
            XmlHelper.AppendAttribute(xsetup, "id", id);
            XmlHelper.AppendAttribute(xsetup, "stationName", station_name);
            XmlHelper.AppendAttribute(xsetup, "instrumentHeight", instrument_height);
            if (status.Length > 0)
            {
                XmlHelper.AppendAttribute(xsetup, "status", status);
            }

            XmlNode xpnt = XmlHelper.CreateChildNode(xsetup, "InstrumentPoint");
            if (name.Length > 0)
            {
                XmlHelper.AppendAttribute(xpnt, "name", name);
            }
            if (pnt_ref.Length > 0)
            {
                XmlHelper.AppendAttribute(xpnt, "pntRef", pnt_ref);
            }
            if (pnt_geom.Length > 0)
            {
                XmlHelper.AppendAttribute(xpnt, "pointGeometry", pnt_geom);
            }
            if (dtm_attrib.Length > 0)
            {
                XmlHelper.AppendAttribute(xpnt, "DTMAttribute", dtm_attrib);
            }
            if (code.Length > 0)
            {
                XmlHelper.AppendAttribute(xpnt, "code", code);
            }
            if (desc.Length > 0)
            {
                XmlHelper.AppendAttribute(xpnt, "desc", desc);
            }
            if (time_stamp.Length > 0)
            {
                XmlHelper.AppendAttribute(xpnt, "timeStamp", time_stamp);
            }

            // insert control point into the CgPointsNode
            //   use blank coord string results in skipped sideshots
            CreateCgPointNode(name, zone, role, pnt_ref, pnt_geom, dtm_attrib, code, desc, "", "", "", "", "", "", base_filename);

            return id;
        }
        /// <summary>
        /// Adds a FieldNote holding an EFBNotes Comment to the node at setup_xpath.
        /// LoadSetupRemarks reads only Remark elements from setup notes. A later CreateRemarksNode
        /// on the same setup finds this FieldNote first and appends its Remark inside the same
        /// fragment.
        /// </summary>
        internal void CreateSetupCommentNode(string setup_xpath, string comment)
        {
            XmlNode xobs = LandXMLDoc.SelectSingleNode(setup_xpath);

            string xml = "<EFBNotes><Comment>" + XmlHelper.CleanXml(comment) + "</Comment></EFBNotes>";

            XmlNode xobj = XmlHelper.CreateChildNode(xobs, "FieldNote");
            xobj.InnerText = xml;
        }
        /// <summary>
        /// Adds the CgPoints container named after base_filename unless a CgPoints element already
        /// exists, whatever its name. CreateCgPointNode looks the container up by that name, so
        /// this call must come before any setup, observation or control point is written.
        /// </summary>
        internal void CreateCgPointsNode(string base_filename)
        {
            string xpath = "/LandXML/CgPoints";
            XmlNode xnode = LandXMLDoc.SelectSingleNode(xpath);
            if (xnode == null)
            {
                XmlNode xroot = LandXMLDoc.SelectSingleNode("/LandXML");
                xnode = XmlHelper.CreateChildNode(xroot, "CgPoints");
                XmlHelper.AppendAttribute(xnode, "name", base_filename);
                XmlHelper.AppendAttribute(xnode, "desc", "Point definitions for the PELTELIN EFB program.");
            }
        }
        /// <summary>
        /// Adds or updates the CgPoint with the given name in the CgPoints whose name equals
        /// base_filename. A new point gets name and, when valid, zoneNumber; an existing one keeps
        /// both. Role goes through PointRoles.CompareRoles, and every other attribute and the
        /// coordinate text is written only where the point has no value yet.
        /// </summary>
        internal void CreateCgPointNode(string name, string zone, string role, string pnt_ref, string pnt_geom, string dtm_attrib, string code, string desc, string x_val, string y_val, string z_val, string north_std_err, string east_std_err, string elev_std_err, string base_filename)
        {
            // get CgPoints node for current file
            string xpath = "/LandXML/CgPoints[@name='" + base_filename + "']";
            XmlNode xcgpnts = LandXMLDoc.SelectSingleNode(xpath);

            // check if point exists in files CgPoints collection
            xpath = xpath + "/CgPoint[@name='" + name + "']";
            // Point names are matched exactly inside the XPath. If several CgPoints share a name,
            // the first match is the one updated.
            XmlNodeList xlst = LandXMLDoc.SelectNodes(xpath);
            XmlNode xnode = null;
            if (xlst.Count < 1)
            {
                // point does not exist, verify zone number
                int izone = 0;
                // The zone is kept only when it parses as an integer of at least 1. "12" is
                // written as zoneNumber="12"; "0", "-3", "A" or "" all clear it, and then no
                // zoneNumber attribute is added.
                if (App.FormatMethods.IntTryParse(zone, out izone))
                {
                    if (izone < 1)
                    {
                        zone = "";
                    }
                }
                else
                {
                    zone = "";
                }

                // create point in CgPoints collection
                xnode = XmlHelper.CreateChildNode(xcgpnts, "CgPoint");
                if (name.Length > 0)
                {
                    XmlHelper.AppendAttribute(xnode, "name", name);
                }
                if (zone.Length > 0)
                {
                    XmlHelper.AppendAttribute(xnode, "zoneNumber", zone);
                }
            }
            else
            {
                // point does exist, assign node to xnode
                xnode = xlst[0];
            }
            if (xnode != null)
            {
                // A blank role is treated as "measured". The current role and the incoming one go
                // to CompareRoles, and a non-empty result replaces the role. When it returns ""
                // and the point has no role yet, the incoming role is written directly, so a point
                // without a role gets one.
                if (role.Trim() == "")
                {
                    // measured must be last on the preferred list
                    role = "measured";
                }
                string attrib_value = XmlHelper.GetAttributeValue(xnode, "role");
                string new_value = _Application.PointRoles.CompareRoles(attrib_value, role);
                if (new_value != "")
                {
                    XmlHelper.AppendAttribute(xnode, "role", new_value);
                }
                else if (role.Length > 0 && XmlHelper.GetAttributeValue(xnode, "role") == "")
                {
                    XmlHelper.AppendAttribute(xnode, "role", role);
                }
                // These attributes only fill gaps: a value already on the point is never replaced,
                // even when the new one differs.
                if (code.Length > 0 && XmlHelper.GetAttributeValue(xnode, "code") == "")
                {
                    XmlHelper.AppendAttribute(xnode, "code", code);
                }
                if (desc.Length > 0 && XmlHelper.GetAttributeValue(xnode, "desc") == "")
                {
                    XmlHelper.AppendAttribute(xnode, "desc", desc);
                }
                if (pnt_ref.Length > 0 && XmlHelper.GetAttributeValue(xnode, "pntRef") == "")
                {
                    XmlHelper.AppendAttribute(xnode, "pntRef", pnt_ref);
                }
                if (pnt_geom.Length > 0 && XmlHelper.GetAttributeValue(xnode, "pointGeometry") == "")
                {
                    XmlHelper.AppendAttribute(xnode, "pointGeometry", pnt_geom);
                }
                if (dtm_attrib.Length > 0 && XmlHelper.GetAttributeValue(xnode, "DTMAttribute") == "")
                {
                    XmlHelper.AppendAttribute(xnode, "DTMAttribute", dtm_attrib);
                }
                if (north_std_err.Length > 0 && XmlHelper.GetAttributeValue(xnode, "northingStdError") == "")
                {
                    XmlHelper.AppendAttribute(xnode, "northingStdError", north_std_err);
                }
                if (east_std_err.Length > 0 && XmlHelper.GetAttributeValue(xnode, "eastingStdError") == "")
                {
                    XmlHelper.AppendAttribute(xnode, "eastingStdError", east_std_err);
                }
                if (elev_std_err.Length > 0 && XmlHelper.GetAttributeValue(xnode, "elevationStdError") == "")
                {
                    XmlHelper.AppendAttribute(xnode, "elevationStdError", elev_std_err);
                }
                // The coordinate text is built as "y x z" with single spaces: y "1000.0", x
                // "500.0" and z "25.3" give "1000.0 500.0 25.3". With all three blank it stays
                // empty and nothing is written, which is how setups and observations record a
                // point without coordinates. LoadControlPoints splits this text on spaces in the
                // same order.
                string xvalue = y_val.Trim();
                if (xvalue.Length > 0) { xvalue += " "; }
                xvalue += x_val.Trim();
                if (xvalue.Length > 0) { xvalue += " "; }
                xvalue += z_val.Trim();
                // Coordinates are set only while the point has no text, so the first coordinates
                // written for a point are kept.
                if (xvalue.Length > 0 && XmlHelper.GetInnerText(xnode, ".") == "")
                {
                    XmlHelper.SetInnerText(xnode, ".", xvalue);
                }
            }
        }
        /// <summary>
        /// Appends a RawObservation to the setup at setup_xpath. Each reading attribute is written
        /// only when non-empty, but the TargetPoint and OffsetVals children are always created,
        /// even without attributes. The target point is then recorded in CgPoints without
        /// coordinates. LoadObservations reads the same attribute names back, so renaming one here
        /// breaks the import.
        /// </summary>
        internal void CreateObservationNode(string setup_xpath, string unused, string name, string pnt_ref, string pnt_geom, string dtm_attrib, string zone, string code, string desc, string station_name, string time_stamp, string target_ht, string offset_inout, string offset_ltrt, string position_set, string direct_face, string horiz_angle, string zenith_angle, string slope_dist, string horiz_dist, string station, string offset, string upper_stadia, string rod, string lower_stadia, string status, string role, string base_filename)
        {
            XmlNode xsetup = LandXMLDoc.SelectSingleNode(setup_xpath);

            XmlNode xobs = XmlHelper.CreateChildNode(xsetup, "RawObservation");
            // unused is copied as the string given, not written as a fixed "true" as in
            // CreateControlChecksNode; LoadObservations reads it back with GetAttributeBoolValue.
            if (unused.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "unused", unused);
            }
            if (time_stamp.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "timeStamp", time_stamp);
            }
            if (direct_face.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "directFace", direct_face);
            }
            if (horiz_angle.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "horizAngle", horiz_angle);
            }
            if (zenith_angle.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "zenithAngle", zenith_angle);
            }
            if (target_ht.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "targetHeight", target_ht);
            }
            if (position_set.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "circlePositionSet", position_set);
            }
            if (slope_dist.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "slopeDistance", slope_dist);
            }
            if (horiz_dist.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "horizDistance", horiz_dist);
            }
            // station_name is written as alignRef and station as alignStationName.
            // LoadObservations reads alignRef into the observation's RouteName and
            // alignStationName into the reading's Station.
            if (station_name.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "alignRef", station_name);
            }
            if (station.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "alignStationName", station);
            }
            if (offset.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "alignOffset", offset);
            }
            if (upper_stadia.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "upperStadia", upper_stadia);
            }
            if (rod.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "rod", rod);
            }
            if (lower_stadia.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "lowerStadia", lower_stadia);
            }
            if (status.Length > 0)
            {
                XmlHelper.AppendAttribute(xobs, "status", status);
            }

            XmlNode xtp = XmlHelper.CreateChildNode(xobs, "TargetPoint");
            if (name.Length > 0)
            {
                XmlHelper.AppendAttribute(xtp, "name", name);
            }
            if (pnt_ref.Length > 0)
            {
                XmlHelper.AppendAttribute(xtp, "pntRef", pnt_ref);
            }
            if (pnt_geom.Length > 0)
            {
                XmlHelper.AppendAttribute(xtp, "pointGeometry", pnt_geom);
            }
            if (dtm_attrib.Length > 0)
            {
                XmlHelper.AppendAttribute(xtp, "DTMAttribute", dtm_attrib);
            }
            if (code.Length > 0)
            {
                XmlHelper.AppendAttribute(xtp, "code", code);
            }
            if (desc.Length > 0)
            {
                XmlHelper.AppendAttribute(xtp, "desc", desc);
            }

            XmlNode xval = XmlHelper.CreateChildNode(xobs, "OffsetVals");
            if (offset_inout.Length > 0)
            {
                XmlHelper.AppendAttribute(xval, "offsetInOut", offset_inout);
            }
            if (offset_ltrt.Length > 0)
            {
                XmlHelper.AppendAttribute(xval, "offsetLeftRight", offset_ltrt);
            }

            // insert point into the CgPointsNode
            CreateCgPointNode(name, zone, role, pnt_ref, pnt_geom, dtm_attrib, code, desc, "","","","","","", base_filename);
        }
        /// <summary>
        /// Adds a FieldNote holding an EFBNotes Comment to the node at observation_xpath.
        /// LoadReadingRemarks reads only Remark elements, but CreateRemarksNode appends its Remark
        /// into the first FieldNote it finds, which may be this one.
        /// </summary>
        internal void CreateObservationCommentNode(string observation_xpath, string comment, string time_stamp, string status)
        {
            XmlNode xobs = LandXMLDoc.SelectSingleNode(observation_xpath);

            string xml = "<EFBNotes><Comment";
            if (time_stamp.Length > 0)
            {
                xml += " timeStamp='" + time_stamp + "'";
            }
            if (status.Length > 0)
            {
                xml += " status='" + status + "'";
            }
            xml += ">" + XmlHelper.CleanXml(comment) + "</Comment></EFBNotes>";

            XmlNode xobj = XmlHelper.CreateChildNode(xobs, "FieldNote");
            xobj.InnerText = xml;
        }
        /// <summary>
        /// Adds a PlanFeatures container named after base_filename. Unlike CreateCgPointsNode it
        /// does not check for an existing one, so each call adds another container;
        /// CreatePlanFeatureNode uses the first one with the matching name.
        /// </summary>
        internal void CreatePlanFeaturesNode(string base_filename)
        {
            XmlNode xroot = LandXMLDoc.SelectSingleNode("/LandXML");
            XmlNode xplanfeatures = XmlHelper.CreateChildNode(xroot, "PlanFeatures");
            XmlHelper.AppendAttribute(xplanfeatures, "name", base_filename);
            XmlHelper.AppendAttribute(xplanfeatures, "desc", "Chain definitions for the PELTELIN EFB program.");
        }
        /// <summary>
        /// Adds a PlanFeature whose CoordGeom holds Chain elements built from chain_list, a
        /// comma-separated list of point names. A "GAP" entry or a blank entry breaks the line.
        /// Each run between breaks becomes a Chain whose text is its names joined by spaces, and
        /// every Chain repeats the same station, DTMAttribute, zone, code and desc.
        /// </summary>
        internal void CreatePlanFeatureNode(string name, string dtm_attrib, string desc, string code, string station, string zone, string chain_list, string base_filename)
        {
            XmlNode xplanfeatures = LandXMLDoc.SelectSingleNode("/LandXML/PlanFeatures[@name='" + base_filename + "']");
            XmlNode xplanfeature = XmlHelper.CreateChildNode(xplanfeatures, "PlanFeature");
            XmlHelper.AppendAttribute(xplanfeature, "name", name);

            XmlNode xcoordgeom = XmlHelper.CreateChildNode(xplanfeature, "CoordGeom");
            string[] slist = chain_list.Split(',');
            string chain = "";

            // if no chain list is specified, create an empty chain
            if (chain_list.Trim().Length == 0)
            {
                // A blank chain_list still yields one Chain carrying the attributes.
                // LoadChainsInfo skips a feature without any Chain, so this keeps the chain record
                // on import. Split then returns a single blank entry, and the loop adds nothing
                // for it.
                XmlNode xchain = XmlHelper.CreateChildNode(xcoordgeom, "Chain");
                if (station.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "station", station);
                }
                if (dtm_attrib.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "DTMAttribute", dtm_attrib);
                }
                if (zone.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "zone", zone);
                }
                if (code.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "code", code);
                }
                if (desc.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "desc", desc);
                }
            }

            // Trace for "P1,P2,GAP,P3": P1 and P2 collect as "P1 P2". GAP becomes "", and since
            // the entry is blank while the chain is not, a Chain "P1 P2" is written and the chain
            // reset. P3 is left over and written after the loop. A leading GAP or two GAPs in a
            // row add nothing, because the chain is empty at that point.
            for (int i = 0; i < slist.Length; i++)
            {
                if (slist[i] == "GAP")
                {
                    slist[i] = "";
                }
                if (chain.Length > 0)
                {
                    chain += " " + slist[i];
                }
                else
                {
                    chain = slist[i];
                }
                chain = chain.Trim();
                if ((slist[i].Trim().Length < 1 && chain.Length > 0))
                {
                    XmlNode xchain = XmlHelper.CreateChildNode(xcoordgeom, "Chain");
                    if (station.Length > 0)
                    {
                        XmlHelper.AppendAttribute(xchain, "station", station);
                    }
                    if (dtm_attrib.Length > 0)
                    {
                        XmlHelper.AppendAttribute(xchain, "DTMAttribute", dtm_attrib);
                    }
                    if (zone.Length > 0)
                    {
                        XmlHelper.AppendAttribute(xchain, "zone", zone);
                    }
                    if (code.Length > 0)
                    {
                        XmlHelper.AppendAttribute(xchain, "code", code);
                    }
                    if (desc.Length > 0)
                    {
                        XmlHelper.AppendAttribute(xchain, "desc", desc);
                    }
                    xchain.InnerText = chain;
                    chain = "";
                }
            }

            // get any remaining points
            if (chain.Length > 0)
            {
                // Writes the last run, which has no trailing GAP to end it.
                XmlNode xchain = XmlHelper.CreateChildNode(xcoordgeom, "Chain");
                if (station.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "station", station);
                }
                if (dtm_attrib.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "DTMAttribute", dtm_attrib);
                }
                if (zone.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "zone", zone);
                }
                if (code.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "code", code);
                }
                if (desc.Length > 0)
                {
                    XmlHelper.AppendAttribute(xchain, "desc", desc);
                }
                xchain.InnerText = chain;
            }
        }
        /// <summary>
        /// Adds a FieldNote holding an EFBNotes Comment to the PlanFeature at chain_xpath.
        /// LoadChainsInfo reads the Comment elements of the first FieldNote as the chain's comment,
        /// and LoadChainRemarks reads Remark elements from all of them.
        /// </summary>
        internal void CreateChainCommentNode(string chain_xpath, string comment, string time_stamp, string status)
        {
            string xml = "<EFBNotes><Comment";
            if (time_stamp.Length > 0)
            {
                xml += " timeStamp='" + time_stamp + "'";
            }
            if (status.Length > 0)
            {
                xml += " status='" + status + "'";
            }
            xml += ">" + XmlHelper.CleanXml(comment) + "</Comment></EFBNotes>";
            XmlNode xchain = LandXMLDoc.SelectSingleNode(chain_xpath);
            XmlNode xobj = XmlHelper.CreateChildNode(xchain, "FieldNote");
            xobj.InnerText = xml;
        }
        /// <summary>
        /// Records a control point with its coordinates and standard errors. The first call also
        /// adds a CoordinateSystem element from the datum and state plane arguments; later calls
        /// keep that element and ignore those arguments. This is the only write path here that
        /// passes coordinates to CreateCgPointNode.
        /// </summary>
        internal void CreateCTLNodes(string name, string zone, string role, string pnt_ref, string pnt_geom, string dtm_attrib, string code, string desc, string x_val, string y_val, string z_val, string north_std_err, string east_std_err, string elev_std_err, string nad, string ngvd, string state_plane_code, string ellipsoid_name, string geocentric_cs_name, string base_filename)
        {
            // only create the CoordinateSystem node if it does not exist
            XmlNode xcoordsys, xsysunits, xpoints;

            string xpath = "/LandXML/CoordinateSystem";
            xcoordsys = LandXMLDoc.SelectSingleNode(xpath);
            if (xcoordsys == null)
            {
                xpath = "/LandXML/Units";
                xsysunits = LandXMLDoc.SelectSingleNode(xpath);

                // The element is created detached so it can be placed right after Units among the
                // root's children. XmlNode.InsertAfter with a null reference node, as when no
                // Units element exists, puts it first instead. Its name holds the state plane
                // code, which LoadControlPoints cuts down on import.
                xcoordsys = LandXMLDoc.CreateElement("CoordinateSystem");
                if (state_plane_code.Length > 0)
                {
                    XmlHelper.AppendAttribute(xcoordsys, "name", state_plane_code);
                }
                if (nad.Length > 0)
                {
                    XmlHelper.AppendAttribute(xcoordsys, "horizontalDatum", nad);
                }
                if (ngvd.Length > 0)
                {
                    XmlHelper.AppendAttribute(xcoordsys, "verticalDatum", ngvd);
                }
                if (ellipsoid_name.Length > 0)
                {
                    XmlHelper.AppendAttribute(xcoordsys, "ellipsoidName", ellipsoid_name);
                }
                if (geocentric_cs_name.Length > 0)
                {
                    XmlHelper.AppendAttribute(xcoordsys, "geocentricCoordinateSystemName", geocentric_cs_name);
                }

                xpoints = LandXMLDoc.DocumentElement;
                xpoints.InsertAfter(xcoordsys, xsysunits);
            }

            // insert point into the CgPointsNode
            CreateCgPointNode(name, zone, role, pnt_ref, pnt_geom, dtm_attrib, code, desc, x_val, y_val, z_val, north_std_err, east_std_err, elev_std_err, base_filename);
        }
        /// <summary>
        /// Adds a remark with no reference table and od99 unset.
        /// </summary>
        internal void CreateRemarksNode(string xpath, string time_stamp, string record_status, string comment)
        {
            CreateRemarksNode(xpath, time_stamp, record_status, "", false, comment);
        }
        /// <summary>
        /// Adds a Remark to the EFBNotes fragment stored in the first FieldNote under xpath. With
        /// no FieldNote, a new one holding only this Remark is created. If the note parses and has
        /// an EFBNotes root, the Remark is appended and the whole fragment written back, so earlier
        /// remarks and comments stay. Otherwise the existing note is left as it is and a second
        /// FieldNote gets the Remark.
        /// </summary>
        internal void CreateRemarksNode(string xpath, string time_stamp, string record_status, string ref_table, bool OD99, string comment)
        {
            //should only exist for observations, but, create if it doesn't
            string xml = "";
            XmlNode xobj, xnotes;

            // Only the first FieldNote is examined; a Remark is never merged into any later
            // FieldNote of the same node.
            xobj = LandXMLDoc.SelectSingleNode(xpath + "/FieldNote");
            if (xobj == null)
            {
                //field note does not exist, create it and add the comment
                xnotes = LandXMLDoc.SelectSingleNode(xpath);
                xobj = XmlHelper.CreateChildNode(xnotes, "FieldNote");

                xml = "<EFBNotes><Remark";
                if (time_stamp.Length > 0)
                {
                    xml += " timeStamp='" + time_stamp + "'";
                }
                if (record_status.Length > 0)
                {
                    xml += " recordStatus='" + record_status + "'";
                }
                if (ref_table.Length > 0)
                {
                    xml += " remarkItemTypeTable='" + ref_table + "'";
                }
                if (OD99)
                {
                    xml += " od99='true'";
                }
                xml += ">" + XmlHelper.CleanXml(comment) + "</Remark></EFBNotes>";
                xobj.InnerText = xml;
                return;
            }
            else
            {
                //field note does exist, add a remark tag 
                xml = XmlHelper.GetInnerText(xobj, ".");
                try
                {
                    XmlDocument temp = new XmlDocument();
                    // A null XmlResolver means no external resources are fetched while the note's
                    // text is parsed.
                    temp.XmlResolver = null;
                    temp.LoadXml(xml);
                    XmlNode xef = temp.SelectSingleNode("/EFBNotes");
                    if (xef == null)
                    {
                        //field note was overwritten by another field app, create the efb remark tags
                        xnotes = LandXMLDoc.SelectSingleNode(xpath);
                        xobj = XmlHelper.CreateChildNode(xnotes, "FieldNote");

                        xml = "<EFBNotes><Remark";
                        if (time_stamp.Length > 0)
                        {
                            xml += " timeStamp='" + time_stamp + "'";
                        }
                        if (record_status.Length > 0)
                        {
                            xml += " recordStatus='" + record_status + "'";
                        }
                        if (ref_table.Length > 0)
                        {
                            xml += " remarkItemTypeTable='" + ref_table + "'";
                        }
                        if (OD99)
                        {
                            xml += " od99='true'";
                        }
                        xml += ">" + XmlHelper.CleanXml(comment) + "</Remark></EFBNotes>";
                        xobj.InnerText = xml;
                    }
                    else
                    {
                        XmlNode xremark = XmlHelper.CreateChildNode(xef, "Remark");
                        if (time_stamp.Length > 0)
                        {
                            XmlHelper.AppendAttribute(xremark, "timeStamp", time_stamp);
                        }
                        if (record_status.Length > 0)
                        {
                            XmlHelper.AppendAttribute(xremark, "recordStatus", record_status);
                        }
                        if (ref_table.Length > 0)
                        {
                            XmlHelper.AppendAttribute(xremark, "remarkItemTypeTable", ref_table);
                        }
                        if (OD99)
                        {
                            XmlHelper.AppendAttribute(xremark, "od99", "true");
                        }
                        // The remark is built through the DOM here, so the temporary document
                        // escapes the comment itself, which is why CleanXml is not applied on this
                        // path.
                        xremark.InnerText = comment;
                        // The note's text is replaced by the whole updated fragment, with the new
                        // Remark after the existing children of EFBNotes.
                        xobj.InnerText = xef.OuterXml;
                    }
                }
                catch
                {
                    //XML parse error occurred, field note was overwritten by another field app, create the efb remark tags
                    xnotes = LandXMLDoc.SelectSingleNode(xpath);
                    xobj = XmlHelper.CreateChildNode(xnotes, "FieldNote");

                    xml = "<EFBNotes><Remark";
                    if (time_stamp.Length > 0)
                    {
                        xml += " timeStamp='" + time_stamp + "'";
                    }
                    if (record_status.Length > 0)
                    {
                        xml += " recordStatus='" + record_status + "'";
                    }
                    if (ref_table.Length > 0)
                    {
                        xml += " remarkItemTypeTable='" + ref_table + "'";
                    }
                    if (OD99)
                    {
                        xml += " od99='true'";
                    }
                    xml += ">" + XmlHelper.CleanXml(comment) + "</Remark></EFBNotes>";
                    xobj.InnerText = xml;
                }
            }
        }
        #endregion


        #region //-------------------------------------------------- LANDXML READ METHODS

        /// <summary>
        /// Replaces LandXMLDoc with the contents of filename and copies them into the database. The
        /// final calls run in a fixed order: the segment with its surveys and chains, then the
        /// control point file, then the chain and point name counters. merge_into_existing changes
        /// only how the segment row is written.
        /// </summary>
        internal void ReadLandXML12(string filename, bool merge_into_existing)
        {
            string xml_data = "";

            App.PBar_Increment();
            // check if file exists
            try
            {
                StreamReader sr = new StreamReader(filename);
                string filedata = sr.ReadToEnd();
                // The file is cut by text search, not parsed. Everything between the end of the
                // first "<LandXML" start tag and the first "</LandXML>" after it is kept, so the
                // XML declaration and the root's attributes, including the namespace Save writes,
                // are dropped. For "<?xml ...?><LandXML xmlns='...' version='1.2'><Project
                // .../></LandXML>" only "<Project .../>" remains.
                int ixml = filedata.IndexOf("<LandXML");
                ixml = filedata.IndexOf(">", ixml) + 1;
                int ixmlend = filedata.IndexOf("</LandXML>", ixml);
                xml_data = filedata.Substring(ixml, (ixmlend-ixml));
                sr.Close();
            }
            catch
            {
                // file may not exist, or an access error has occurred
            }

            // Any failure above, including a file without "<LandXML", leaves xml_data empty. The
            // root below then has no children, and the loaders still write segment data and a
            // control point file row.
            LandXMLDoc = new XmlDocument();
            // External references are not resolved when the file's content is parsed into this
            // document.
            LandXMLDoc.XmlResolver = null;
            LandXMLDoc.LoadXml("<LandXML></LandXML>");

            XmlNode xroot = LandXMLDoc.SelectSingleNode("/LandXML");
            // Setting InnerXml parses the fragment as the root's children in no namespace. A
            // fragment that is not well-formed throws here, because this step is not inside the
            // try above.
            xroot.InnerXml = xml_data;

            // get base filename for current file
            string base_filename = Path.GetFileNameWithoutExtension(filename);

            // base_filename is the file name without folder or extension, e.g. "site12" for a path
            // ending in "site12.xml", and is passed to the loaders.
            LoadSegmentInfo(merge_into_existing, base_filename);
            LoadControlPoints(base_filename);
            LoadNextChainNameList(base_filename);
            LoadNextPointNameList(base_filename);
        }

        /// <summary>
        /// Writes the segment row from Project, Application and Units and makes its ID the active
        /// remark reference, then loads calibrations and chains under that ID. With
        /// merge_into_existing, the first row of the Segments result set is kept and only its empty
        /// fields are filled; without it, a new row is inserted.
        /// </summary>
        internal void LoadSegmentInfo(bool merge_into_existing, string base_filename)
        {
            SqlCeResultSet rstbl = App.Data.Segments.CreatePrimaryResultSet();
            if (rstbl == null) { return; }
            App.PBar_Increment();

            //Add the project file information
            string xpath = "/LandXML/Project";
            string project_name = XmlHelper.GetAttributeValue(LandXMLDoc, xpath, "name");
            string remarks = XmlHelper.GetAttributeValue(LandXMLDoc, xpath, "desc");

            //Add the application information
            xpath = "/LandXML/Application";
            // Convert.ToDateTime throws on a value that is present but unparsable. GetAttributeValue
            // returns "" for a missing attribute, and a file without a timeStamp is stamped with
            // the import time.
            string timestamp_str = XmlHelper.GetAttributeValue(LandXMLDoc, xpath, "timeStamp");
            DateTime timestamp = DateTime.Now;
            if (timestamp_str != "") { timestamp = Convert.ToDateTime(timestamp_str); }
            string version = XmlHelper.GetAttributeValue(LandXMLDoc, xpath, "version");

            //Add the unit information
            xpath = "/LandXML/Units/Metric";
            XmlNode xunits = LandXMLDoc.SelectSingleNode(xpath);

            string units = "ENGLISH";
            // Only a Metric child of Units marks a metric file; a file with Imperial units or no
            // Units at all is stored as "ENGLISH".
            if (xunits != null) { units = "METRIC"; }  //else it's import

            if (merge_into_existing)
            {
                // Read moves to the first row. Each field below is set only when the stored value
                // is empty, so a merge never overwrites segment details already in the database.
                if (rstbl.Read())
                {
                    //existing segment information, check which attributes need updated
                    if (App.Data.Segments.GetString(rstbl, "ProjectName") == "")
                    {
                        App.Data.Segments.SetString(rstbl, "ProjectName", project_name);
                    }
                    if (App.Data.Segments.GetString(rstbl, "TimeStamp") == "")
                    {
                        App.Data.Segments.SetDateTime(rstbl, "TimeStamp", timestamp);
                    }
                    if (App.Data.Segments.GetString(rstbl, "Units") == "")
                    {
                        App.Data.Segments.SetString(rstbl, "Units", units);
                    }
                    if (App.Data.Segments.GetString(rstbl, "Version") == "")
                    {
                        App.Data.Segments.SetString(rstbl, "Version", version);
                    }
                    if (App.Data.Segments.GetString(rstbl, "Remarks") == "")
                    {
                        App.Data.Segments.SetString(rstbl, "Remarks", remarks);
                    }
                    // Update commits the changed fields; the row stays current, so its ID is read
                    // further down.
                    rstbl.Update();
                }
                else
                {
                    //should never get here....
                    SqlCeUpdatableRecord rec = rstbl.CreateRecord();
                    App.Data.Segments.SetString(rec, "ProjectName", project_name);
                    App.Data.Segments.SetDateTime(rec, "TimeStamp", timestamp);
                    App.Data.Segments.SetString(rec, "Units", units);
                    App.Data.Segments.SetString(rec, "Version", version);
                    App.Data.Segments.SetString(rec, "Remarks", remarks);
                    rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                }
            }
            else
            {
                //new segment information
                SqlCeUpdatableRecord rec = rstbl.CreateRecord();
                App.Data.Segments.SetString(rec, "ProjectName", project_name);
                App.Data.Segments.SetDateTime(rec, "TimeStamp", timestamp);
                App.Data.Segments.SetString(rec, "Units", units);
                App.Data.Segments.SetString(rec, "Version", version);
                App.Data.Segments.SetString(rec, "Remarks", remarks);
                rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
            }
            // Whichever branch ran, the result set sits on the segment row, either read or just
            // inserted with PositionOnInsertedRow, so its ID is read before the set is closed.
            string segment_id = App.Data.Segments.GetString(rstbl, "ID");
            App.Data.CloseAndDispose(rstbl);

            // The calibration, setup and observation loaders overwrite these two fields as they go
            // down the tree. After a file with surveys they point at the last calibration, setup
            // or reading loaded.
            App.ActiveRemarkRefTable = App.Data.Segments.TableID;
            App.ActiveRemarkRefID = segment_id;

            // InitializeTapingCalibration runs before LoadCalibrationInfo, which reads
            // App.TapingCalibrationID to find the calibration that taping surveys merge into.
            App.Data.InitializeTapingCalibration(segment_id);
            LoadCalibrationInfo(segment_id, base_filename);
            LoadChainsInfo(segment_id, base_filename);
        }

        /// <summary>
        /// Turns each Survey element into a calibration row built from its header, personnel,
        /// instrument details and control-check comment. It then loads that survey's test
        /// observations, remarks and setups under the calibration ID. A survey whose
        /// PurposeOfSurvey is TAPING reuses the taping calibration when that row can be read,
        /// taking only the survey's start time.
        /// </summary>
        internal void LoadCalibrationInfo(string segment_id, string base_filename)
        {
            // Open the calibrations table
            SqlCeResultSet rstbl = App.Data.Calibrations.CreatePrimaryResultSet();
            if (rstbl == null) { return; }

            // get the survey data
            string xpath = "/LandXML/Survey";
            XmlNodeList xlist = LandXMLDoc.SelectNodes(xpath);
            foreach (XmlNode xnode in xlist)
            {
                App.PBar_Increment();
                // get data
                string header_name = XmlHelper.GetAttributeValue(xnode, "./SurveyHeader", "name");
                // The survey's startTime is used as the calibration timestamp. An unparsable value
                // makes Convert.ToDateTime throw; a missing one gives the import time.
                string timestamp_str = XmlHelper.GetAttributeValue(xnode, "startTime");
                DateTime timestamp = DateTime.Now;
                if (timestamp_str != "") { timestamp = Convert.ToDateTime(timestamp_str); }
                string temperature = XmlHelper.GetAttributeValue(xnode, "./SurveyHeader", "temperature");
                string pressure = XmlHelper.GetAttributeValue(xnode, "./SurveyHeader", "pressure");
                string survey_purpose = XmlHelper.GetAttributeValue(xnode, "./SurveyHeader/PurposeOfSurvey", "name");
                // Crew names are found by the exact role strings CreateSurveyHeader writes.
                string inst_man = XmlHelper.GetAttributeValue(xnode, "./SurveyHeader/Personnel[@role='Instrument Man']", "name");
                string notetaker = XmlHelper.GetAttributeValue(xnode, "./SurveyHeader/Personnel[@role='Note Taker']", "name");
                string rodman1 = XmlHelper.GetAttributeValue(xnode, "./SurveyHeader/Personnel[@role='Rodman 1']", "name");
                string rodman2 = XmlHelper.GetAttributeValue(xnode, "./SurveyHeader/Personnel[@role='Rodman 2']", "name");
                string rodman3 = XmlHelper.GetAttributeValue(xnode, "./SurveyHeader/Personnel[@role='Rodman 3']", "name");
                string manufacturer = XmlHelper.GetAttributeValue(xnode, "./Equipment/InstrumentDetails", "manufacturer");
                string model_no = XmlHelper.GetAttributeValue(xnode, "./Equipment/InstrumentDetails", "model");
                string serial_no = XmlHelper.GetAttributeValue(xnode, "./Equipment/InstrumentDetails", "serialNumber");
                string edm_acc = XmlHelper.GetAttributeValue(xnode, "./Equipment/InstrumentDetails", "edmAccuracyConstant");
                string ppm_acc = XmlHelper.GetAttributeValue(xnode, "./Equipment/InstrumentDetails", "edmAccuracyppm");
                string stadia_factor = XmlHelper.GetAttributeValue(xnode, "./Equipment/InstrumentDetails", "stadiaFactor");
                // The control-check note is stored as the FieldNote's text (see
                // CreateControlChecksCommentNode), so it is parsed back before its Comment is read.
                string calibration_chk_comment = "";
                try
                {
                    XmlDocument temp = new XmlDocument();
                    temp.XmlResolver = null;
                    temp.LoadXml(XmlHelper.GetInnerText(xnode, "./ControlChecks/FieldNote"));
                    calibration_chk_comment = XmlHelper.GetInnerText(temp, "/EFBNotes/Comment");
                }
                catch { }

                // Stays true unless the survey is merged into an existing taping calibration, in
                // which case no new calibration row is added.
                bool badd_checks_data = true;
                // check and see if this is adding to the TapingCalibration
                SqlCeResultSet rs = null;
                if (survey_purpose == "TAPING")
                {
                    // The taping calibration gets this survey's timestamp and becomes the active
                    // calibration. If its row cannot be read, the survey falls through and is
                    // inserted as a new calibration.
                    rs = App.Data.Calibrations.CreatePrimaryResultSet(App.TapingCalibrationID);
                    if (App.Data.Read(rs))
                    {
                        App.Data.Calibrations.SetDateTime(rs, "TimeStamp", timestamp);
                        rs.Update();
                        App.ActiveCalibrationID = App.TapingCalibrationID;
                        badd_checks_data = false;
                    }
                }

                // "-1" is only a starting value; both branches below replace it.
                string calibration_id = "-1";
                if (badd_checks_data)
                {
                    // add header and instrument data to the database
                    SqlCeUpdatableRecord rec = rstbl.CreateRecord();
                    App.Data.Calibrations.SetInteger(rec, "Segment_ID", segment_id);
                    App.Data.Calibrations.SetDateTime(rec, "TimeStamp", timestamp);
                    // Numeric columns receive the attribute strings as read from the file.
                    App.Data.Calibrations.SetDouble(rec, "Temperature", temperature);
                    App.Data.Calibrations.SetDouble(rec, "Pressure", pressure);
                    App.Data.Calibrations.SetString(rec, "OPR", inst_man);
                    App.Data.Calibrations.SetString(rec, "REC", notetaker);
                    App.Data.Calibrations.SetString(rec, "RD1", rodman1);
                    App.Data.Calibrations.SetString(rec, "RD2", rodman2);
                    App.Data.Calibrations.SetString(rec, "RD3", rodman3);
                    App.Data.Calibrations.SetString(rec, "Make", manufacturer);
                    App.Data.Calibrations.SetString(rec, "Model", model_no);
                    App.Data.Calibrations.SetString(rec, "SerialNo", serial_no);
                    App.Data.Calibrations.SetInteger(rec, "EDMError", edm_acc);
                    App.Data.Calibrations.SetInteger(rec, "EDMppm", ppm_acc);
                    App.Data.Calibrations.SetInteger(rec, "StadiaFactor", stadia_factor);
                    App.Data.Calibrations.SetString(rec, "Comment", calibration_chk_comment);
                    // PositionOnInsertedRow leaves the new row current, so its generated ID can be
                    // read right after the insert.
                    rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);

                    // save the calibration ID
                    calibration_id = App.Data.Calibrations.GetString(rstbl, "ID");
                }
                else
                {
                    // existing taping calibration
                    calibration_id = App.ActiveCalibrationID;
                }

                //Add the remarks table as a new XML subfile
                App.ActiveRemarkRefTable = App.Data.Calibrations.TableID;
                // The active remark reference moves to this calibration before its children load,
                // and LoadSetupData moves it on for each setup.
                App.ActiveRemarkRefID = calibration_id;

                //Add calibration check readings (test observations)
                LoadTestObservations(calibration_id, xnode);

                //Add calibration comments
                LoadCalibrationRemarks(calibration_id, xnode);
                
                //Add setup information
                LoadSetupData(calibration_id, xnode, base_filename);
            }
            // The calibrations result set stays open across all surveys and is closed once after
            // the loop; the child loaders open and close their own result sets.
            App.Data.CloseAndDispose(rstbl);
        }

        /// <summary>
        /// Copies the TestObservations of one survey's ControlChecks into the axis test and level
        /// test tables. A check with a horizontal or zenith angle becomes an axis test; any other
        /// check becomes a level test built from its four rod readings. Both result sets are opened
        /// first, and if the level test set cannot be opened, the axis test set is closed before
        /// returning.
        /// </summary>
        internal void LoadTestObservations(string calibration_id, XmlNode survey_node)
        {
            // axis_tests table
            SqlCeResultSet rs1 = App.Data.AxisTests.CreatePrimaryResultSet();
            if (rs1 == null) { return; }

            // level_tests table
            SqlCeResultSet rs2 = App.Data.LevelTests.CreatePrimaryResultSet();
            if (rs2 == null) { App.Data.CloseAndDispose(rs1); return; }

            XmlNodeList xnodes = survey_node.SelectNodes("./ControlChecks/TestObservation");
            foreach (XmlNode xnode in xnodes)
            {
                App.PBar_Increment();

                // extract the desired data
                bool unused = XmlHelper.GetAttributeBoolValue(xnode, "unused",false);
                string timestamp_str = XmlHelper.GetAttributeValue(xnode, "timeStamp");
                DateTime timestamp = DateTime.Now;
                if (timestamp_str != "") { timestamp = Convert.ToDateTime(timestamp_str); }
                string telescope_orient = App.FormatMethods.DirectFaceLandXMLtoOBS(XmlHelper.GetAttributeBoolValue(xnode, "directFace",true));
                string horiz_angle = XmlHelper.GetAttributeValue(xnode, "horizAngle");
                string zenith_angle = XmlHelper.GetAttributeValue(xnode, "zenithAngle");
                string rod_A_reading = XmlHelper.GetAttributeValue(xnode, "setup1RodA");
                string rod_B_reading = XmlHelper.GetAttributeValue(xnode, "setup1RodB");
                string rod2_A_reading = XmlHelper.GetAttributeValue(xnode, "setup2RodA");
                string rod2_B_reading = XmlHelper.GetAttributeValue(xnode, "setup2RodB");

                if (horiz_angle.Length > 0 || zenith_angle.Length > 0)
                {
                    // convert angles to components
                    int deg = 0;
                    int min = 0;
                    double sec = 0.0;

                    // store a horizontal and vertical axis test
                    SqlCeUpdatableRecord rec = rs1.CreateRecord();
                    App.Data.AxisTests.SetInteger(rec, "Calibration_ID", calibration_id);
                    App.Data.AxisTests.SetDateTime(rec, "TimeStamp", timestamp);
                    App.Data.AxisTests.SetString(rec, "TelescopeOrient", telescope_orient);
                    App.Data.AxisTests.SetBoolean(rec, "Deleted", unused);
                    // deg, min and sec are shared by both conversions, and each triple is stored
                    // only when AngleComponentsFromLandXML returns true for that angle. A failed
                    // zenith parse therefore leaves the vertical columns unset, even though the
                    // variables still hold the horizontal values.
                    if (App.FormatMethods.AngleComponentsFromLandXML(horiz_angle, ref deg, ref min, ref sec))
                    {
                        App.Data.AxisTests.SetInteger(rec, "HorizDeg", deg);
                        App.Data.AxisTests.SetInteger(rec, "HorizMin", min);
                        App.Data.AxisTests.SetDouble(rec, "HorizSec", sec);
                    }

                    if (App.FormatMethods.AngleComponentsFromLandXML(zenith_angle, ref deg, ref min, ref sec))
                    {
                        App.Data.AxisTests.SetInteger(rec, "VertDeg", deg);
                        App.Data.AxisTests.SetInteger(rec, "VertMin", min);
                        App.Data.AxisTests.SetDouble(rec, "VertSec", sec);
                    }

                    rs1.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                }
                else
                {
                    // store a differential level test
                    SqlCeUpdatableRecord rec = rs2.CreateRecord();
                    // Level readings are passed as the attribute strings, so a reading missing
                    // from the check arrives as an empty string.
                    App.Data.LevelTests.SetInteger(rec, "Calibration_ID", calibration_id);
                    App.Data.LevelTests.SetDateTime(rec, "TimeStamp", timestamp);
                    App.Data.LevelTests.SetBoolean(rec, "Deleted", unused);
                    App.Data.LevelTests.SetDouble(rec, "Setup1RodA", rod_A_reading);
                    App.Data.LevelTests.SetDouble(rec, "Setup1RodB", rod_B_reading);
                    App.Data.LevelTests.SetDouble(rec, "Setup2RodA", rod2_A_reading);
                    App.Data.LevelTests.SetDouble(rec, "Setup2RodB", rod2_B_reading);
                    rs2.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                }
            }

            App.Data.CloseAndDispose(rs1);
            App.Data.CloseAndDispose(rs2);
        }

        /// <summary>
        /// Reads the Remark elements of the FieldNotes directly under a Survey, such as
        /// CreateRemarksNode writes with the survey's path, into Remarks keyed to the calibration.
        /// Each FieldNote is parsed in its own try, so an unparsable note is skipped while the
        /// others are still read. Comment elements and remarks with empty text are ignored.
        /// </summary>
        internal void LoadCalibrationRemarks(string calibration_id, XmlNode survey_node)
        {
            //Open the database table to sub-file remarks (Schema 2)
            SqlCeResultSet rstbl = App.Data.Remarks.CreatePrimaryResultSet();
            if (rstbl == null) { return; }

            XmlNodeList xnodes = survey_node.SelectNodes("./FieldNote");

            foreach (XmlNode xnode in xnodes)
            {
                App.PBar_Increment();
                try
                {
                    string xml = XmlHelper.GetInnerText(xnode, ".");
                    XmlDocument temp = new XmlDocument();
                    temp.XmlResolver = null;
                    temp.LoadXml(xml);
                    XmlNodeList xrem = temp.SelectNodes("/EFBNotes/Remark");

                    foreach (XmlNode xn in xrem)
                    {
                        string comment = XmlHelper.GetInnerText(xn, ".");
                        string timestamp = XmlHelper.GetAttributeValue(xn, "timeStamp");
                        string record_status = XmlHelper.GetAttributeValue(xn, "recordStatus");

                        // another app may have underwritten the value with a bool. Check for empty string.
                        bool OD99 = XmlHelper.GetAttributeBoolValue(xn, "od99", false);

                        if (comment != "")
                        {
                            //add new remark
                            SqlCeUpdatableRecord rec = rstbl.CreateRecord();
                            // XRef_ID joins the Calibrations table ID and the calibration ID as
                            // strings: table ID "2" and calibration ID "41" give "241". Setup,
                            // reading and chain remarks are keyed the same way with their own
                            // tables.
                            App.Data.Remarks.SetInteger(rec, "XRef_ID", App.Data.Calibrations.TableID + calibration_id);
                            App.Data.Remarks.SetString(rec, "Comment", comment);
                            App.Data.Remarks.SetBoolean(rec, "OD99", OD99);
                            // Timestamp and record status are set only when present; otherwise
                            // those columns are left unset.
                            if (timestamp != "")
                            {
                                App.Data.Remarks.SetDateTime(rec, "TimeStamp", timestamp);
                            }
                            if (record_status != "")
                            {
                                App.Data.Remarks.SetString(rec, "RecordStatus", record_status);
                            }
                            rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                        }
                    }
                }
                catch { }
            }
            App.Data.CloseAndDispose(rstbl);
        }

        /// <summary>
        /// Turns each InstrumentSetup of a survey into a Setups row tied to the calibration, after
        /// adding its instrument point to the application's point list. The point's zone and role
        /// come from the matching CgPoint, not from the setup. The row's ID becomes the active
        /// remark reference and keys the setup's remarks and observations.
        /// </summary>
        internal void LoadSetupData(string calibration_id, XmlNode survey_node, string base_filename)
        {
            int zone = 0;

            SqlCeResultSet rstbl = App.Data.Setups.CreatePrimaryResultSet();
            if (rstbl == null) { return; }

            XmlNodeList xnodes = survey_node.SelectNodes("./InstrumentSetup");
            foreach (XmlNode xnode in xnodes)
            {
                App.PBar_Increment();
                string status = XmlHelper.GetAttributeValue(xnode, "status");
                string stationname = XmlHelper.GetAttributeValue(xnode, "stationName");
                string name = XmlHelper.GetAttributeValue(xnode, "./InstrumentPoint", "name");
                // An InstrumentPoint without a name falls back to the setup's stationName, both
                // for the point list and for the CgPoint lookup.
                if (name == "")
                {
                    name = stationname;
                }
                string pntref = XmlHelper.GetAttributeValue(xnode, "./InstrumentPoint", "pntRef");
                string geometry = XmlHelper.GetAttributeValue(xnode, "./InstrumentPoint", "pointGeometry");
                geometry = App.FormatMethods.PointGeomLandXMLtoOBS(geometry);
                string attribute = XmlHelper.GetAttributeValue(xnode, "./InstrumentPoint", "DTMAttribute");
                attribute = App.FormatMethods.DTMAttributeLandXMLtoOBS(attribute);
                string fcode = XmlHelper.GetAttributeValue(xnode, "./InstrumentPoint", "code");
                string desc = XmlHelper.GetAttributeValue(xnode, "./InstrumentPoint", "desc");
                string cmacro = fcode;
                string comment = "";
                // desc may hold a description and a comment split at the first tab. For desc
                // "EDGE\tby fence" and code "BLD", desc becomes "EDGE", comment "by fence" and the
                // feature code "BLD-EDGE". A leading tab, as in "\tby fence", leaves desc empty
                // and the code "BLD"; without a tab the comment stays empty.
                int indx = desc.IndexOf('\t');
                if (indx >= 0)
                {
                    if (indx + 1 < desc.Length)
                    {
                        comment = desc.Substring(indx + 1).Trim();
                    }
                    if (indx > 0)
                    {
                        desc = desc.Substring(0, indx).Trim();
                    }
                    else
                    {
                        desc = "";
                    }
                }
                if (desc.Length > 0)
                {
                    cmacro = cmacro + "-" + desc;
                }

                // get zone and role from cgpoint node (note: pnt's zone attribute not reliable)
                string xpath = "/LandXML/CgPoints/CgPoint[@name='" + name + "']";
                // The CgPoint is searched by exact name in every CgPoints container, and the first
                // match supplies zoneNumber and role as CreateCgPointNode left them.
                XmlNode xnpnt = LandXMLDoc.SelectSingleNode(xpath);

                string zone_str = XmlHelper.GetAttributeValue(xnpnt, "zoneNumber");
                string role_str = XmlHelper.GetAttributeValue(xnpnt, "role");
                string instr_ht = XmlHelper.GetAttributeValue(xnode, "instrumentHeight");
                string timestamp = XmlHelper.GetAttributeValue(xnode, "./InstrumentPoint", "timeStamp");
                DateTime timestamp_value = DateTime.Now;
                if (timestamp != "")
                {
                    timestamp_value = Convert.ToDateTime(timestamp);
                }

                _Application.PointAttributes pa = default(_Application.PointAttributes);
                pa.point_name = name;
                pa.ref_name = pntref;
                pa.point_geometry = geometry;
                pa.dtm_attrib = attribute;
                // pa.zone is set only when zoneNumber parses as an integer; otherwise it keeps the
                // default of the struct.
                if (App.FormatMethods.IntTryParse(zone_str, out zone))
                {
                    pa.zone = zone;
                }
                pa.feature_code = cmacro;
                pa.comment = comment;
                pa.role = role_str;

                //convert CStation name fields to their Station Point ID
                int idx = App.AddPointListValue(pa);

                // The setup's Point_ID is idx, the value AddPointListValue returned for this
                // point.
                SqlCeUpdatableRecord rec = rstbl.CreateRecord();
                App.Data.Setups.SetInteger(rec, "Calibration_ID", calibration_id);
                App.Data.Setups.SetInteger(rec, "Point_ID", idx);
                App.Data.Setups.SetDateTime(rec, "TimeStamp", timestamp_value);
                App.Data.Setups.SetDouble(rec, "InstrumentHeight", instr_ht);
                // The status attribute maps to two flags: "deleted" sets Deleted, "modified" sets
                // Modified, and any other value, including none, leaves both false.
                App.Data.Setups.SetBoolean(rec, "Deleted", status == "deleted");
                App.Data.Setups.SetBoolean(rec, "Modified", status == "modified");
                rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                // The inserted row stays current, so its ID is available to key the remarks and
                // observations loaded next.
                string setup_id = App.Data.Setups.GetString(rstbl, "ID");

                //Add the remarks table as a new XML subfile
                App.ActiveRemarkRefTable = App.Data.Setups.TableID;
                App.ActiveRemarkRefID = setup_id;

                //Add setup comments
                LoadSetupRemarks(setup_id, xnode);

                LoadObservations(setup_id, xnode, base_filename);
            }
            App.Data.CloseAndDispose(rstbl);
        }

        /// <summary>
        /// Reads Remark elements from a setup's FieldNotes into Remarks, keyed to the Setups table
        /// and setup_id. The try surrounds the whole loop, so a FieldNote that fails to parse stops
        /// the reading of this setup's remaining notes; remarks inserted before it stay.
        /// </summary>
        internal void LoadSetupRemarks(string setup_id, XmlNode setup_node)
        {
            //Open the database table to sub-file remarks (Schema 2)
            SqlCeResultSet rstbl = App.Data.Remarks.CreatePrimaryResultSet();
            if (rstbl == null) { return; }

            try
            {
                XmlNodeList xnodes = setup_node.SelectNodes("./FieldNote");

                foreach (XmlNode xnode in xnodes)
                {
                    App.PBar_Increment();
                    string xml = XmlHelper.GetInnerText(xnode, ".");
                    XmlDocument temp = new XmlDocument();
                    temp.XmlResolver = null;
                    temp.LoadXml(xml);
                    XmlNodeList xrem = temp.SelectNodes("/EFBNotes/Remark");

                    foreach (XmlNode xn in xrem)
                    {
                        string comment = XmlHelper.GetInnerText(xn, ".");
                        string timestamp = XmlHelper.GetAttributeValue(xn, "timeStamp");
                        string record_status = XmlHelper.GetAttributeValue(xn, "recordStatus");

                        // another app may have underwritten the value with a bool. Check for empty string.
                        bool OD99 = XmlHelper.GetAttributeBoolValue(xn, "od99", false);

                        if (comment != "")
                        {
                            //add new remark
                            SqlCeUpdatableRecord rec = rstbl.CreateRecord();

                            App.Data.Remarks.SetInteger(rec, "XRef_ID", App.Data.Setups.TableID + setup_id);
                            App.Data.Remarks.SetString(rec, "Comment", comment);
                            App.Data.Remarks.SetBoolean(rec, "OD99", OD99);
                            if (timestamp != "")
                            {
                                App.Data.Remarks.SetDateTime(rec, "TimeStamp", timestamp);
                            }
                            if (record_status != "")
                            {
                                App.Data.Remarks.SetString(rec, "RecordStatus", record_status);
                            }
                            rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                        }
                    }
                }
            }
            catch { }
            
            App.Data.CloseAndDispose(rstbl);
        }

        /// <summary>
        /// For each RawObservation of a setup, finds or creates the Observations row for that setup
        /// and target point, then adds a new ObservationReadings row under it. Repeated shots of
        /// one point from one setup therefore become several readings of a single observation. Each
        /// reading's ID becomes the active remark reference before its remarks load.
        /// </summary>
        internal void LoadObservations(string setup_id, XmlNode setup_node, string base_filename)
        {
            int zone = 0;
            SqlCeUpdatableRecord rec = null;

            // open observation_readings table
            int ic;
            SqlCeResultSet rstbl = App.Data.ObservationReadings.CreatePrimaryResultSet();

            if (rstbl == null) { return; }

            XmlNodeList xnodes = setup_node.SelectNodes("./RawObservation");
            foreach (XmlNode xnode in xnodes)
            {
                App.PBar_Increment();
                string status = XmlHelper.GetAttributeValue(xnode, "status");
                bool unused = XmlHelper.GetAttributeBoolValue(xnode, "unused", false);

                // load observation data
                string timestamp_str = XmlHelper.GetAttributeValue(xnode, "timeStamp");
                DateTime timestamp = DateTime.Now;
                if (timestamp_str != "") { timestamp = Convert.ToDateTime(timestamp_str); }
                string name = XmlHelper.GetAttributeValue(xnode, "./TargetPoint", "name");
                string pntref = XmlHelper.GetAttributeValue(xnode, "./TargetPoint", "pntRef");
                string geometry = XmlHelper.GetAttributeValue(xnode, "./TargetPoint", "pointGeometry");
                geometry = App.FormatMethods.PointGeomLandXMLtoOBS(geometry);
                string attribute = XmlHelper.GetAttributeValue(xnode, "./TargetPoint", "DTMAttribute");
                attribute = App.FormatMethods.DTMAttributeLandXMLtoOBS(attribute);
                string fcode = XmlHelper.GetAttributeValue(xnode, "./TargetPoint", "code");
                string desc = XmlHelper.GetAttributeValue(xnode, "./TargetPoint", "desc");
                string cmacro = fcode;
                string comment = "";
                int indx = desc.IndexOf('\t');
                if (indx >= 0)
                {
                    if (indx + 1 < desc.Length)
                    {
                        comment = desc.Substring(indx + 1).Trim();
                    }
                    if (indx > 0)
                    {
                        desc = desc.Substring(0, indx).Trim();
                    }
                    else
                    {
                        desc = "";
                    }
                }
                if (desc.Length > 0)
                {
                    cmacro = cmacro + "-" + desc;
                }

                // get zone and role from cgpoint node (note: pnt's zone attribute not reliable)
                string xpath = "/LandXML/CgPoints/CgPoint[@name='" + name + "']";
                XmlNode xnpnt = LandXMLDoc.SelectSingleNode(xpath);

                string zone_str = XmlHelper.GetAttributeValue(xnpnt, "zoneNumber");
                string cstationname = XmlHelper.GetAttributeValue(xnode, "alignRef");
                string role_str = XmlHelper.GetAttributeValue(xnpnt, "role");

                string offset_inout = XmlHelper.GetAttributeValue(xnode, "./OffsetVals", "offsetInOut");
                string offset_ltrt = XmlHelper.GetAttributeValue(xnode, "./OffsetVals", "offsetLeftRight");
                string eccen = "";
                double eccen_value = 0;
                double temp;
                // Offsets become one eccentric distance and orientation. offsetInOut gives "F"
                // when negative and "B" otherwise, and a parsable offsetLeftRight then replaces it
                // with "L" or "R". For offsetInOut "-0.5" alone the result is 0.5 and "F"; adding
                // offsetLeftRight "1.2" gives 1.2 and "R". With neither, eccen stays empty and no
                // eccentric columns are written.
                if (App.FormatMethods.DoubleTryParse(offset_inout, out temp))
                {
                    eccen_value = Math.Abs(temp);
                    if (temp < 0)
                    {
                        eccen = "F";
                    }
                    else
                    {
                        eccen = "B";
                    }
                }
                if (App.FormatMethods.DoubleTryParse(offset_ltrt, out temp))
                {
                    eccen_value = Math.Abs(temp);
                    if (temp < 0)
                    {
                        eccen = "L";
                    }
                    else
                    {
                        eccen = "R";
                    }
                }
                string target_height = XmlHelper.GetAttributeValue(xnode, "targetHeight");
                string position_set = XmlHelper.GetAttributeValue(xnode, "circlePositionSet");
                string telescope_orient = App.FormatMethods.DirectFaceLandXMLtoOBS(XmlHelper.GetAttributeBoolValue(xnode, "directFace", true));
                string hori_angle = XmlHelper.GetAttributeValue(xnode, "horizAngle");
                string zeni_angle = XmlHelper.GetAttributeValue(xnode, "zenithAngle");

                // slope and level distances
                string slope_dist = XmlHelper.GetAttributeValue(xnode, "slopeDistance");
                string level_dist = XmlHelper.GetAttributeValue(xnode, "horizDistance");
                string dist_type = "";
                double dist_value = 0;
                // A parsable horizDistance takes precedence: with both distances present,
                // dist_type is "H" and the horizontal value is kept.
                if (App.FormatMethods.DoubleTryParse(slope_dist, out temp))
                {
                    dist_type = "S";
                    dist_value = temp;
                }
                if (App.FormatMethods.DoubleTryParse(level_dist, out temp))
                {
                    dist_type = "H";
                    dist_value = temp;
                }

                string station = XmlHelper.GetAttributeValue(xnode, "alignStationName");
                string offset = XmlHelper.GetAttributeValue(xnode, "alignOffset");
                string hair_upper = XmlHelper.GetAttributeValue(xnode, "upperStadia");
                string hair_middle = XmlHelper.GetAttributeValue(xnode, "rod");
                string hair_lower = XmlHelper.GetAttributeValue(xnode, "lowerStadia");

                // The reading type lists the measurements present, in the fixed order H, V, D, S,
                // O, R. A shot with both angles and a slope distance gives "HVD"; a rod reading
                // with a station gives "SR".
                string setup_reading_type = "";
                if (hori_angle.Length > 0) { setup_reading_type += "H"; }
                if (zeni_angle.Length > 0) { setup_reading_type += "V"; }
                if (slope_dist.Length > 0 || level_dist.Length > 0) { setup_reading_type += "D"; }
                if (station.Length > 0) { setup_reading_type += "S"; }
                if (offset.Length > 0) { setup_reading_type += "O"; }
                if (hair_middle.Length > 0) { setup_reading_type += "R"; }

                _Application.PointAttributes pa = default(_Application.PointAttributes);
                pa.point_name = name;
                pa.ref_name = pntref;
                pa.point_geometry = geometry;
                pa.dtm_attrib = attribute;
                if (App.FormatMethods.IntTryParse(zone_str, out zone))
                {
                    pa.zone = zone;
                }
                pa.feature_code = cmacro;
                pa.comment = comment;
                pa.role = role_str;

                //convert CStation name fields to their Station Point ID
                int nPointID = App.AddPointListValue(pa);
                // setup_id arrives as a string and is parsed to the int that the
                // IDX_Setup_IDAndPoint_ID lookup takes.
                App.FormatMethods.IntTryParse(setup_id, out ic);
                
                SqlCeResultSet rsobs;
                //check if this observation exists already
                rsobs = App.Data.Observations.CreateResultSet("IDX_Setup_IDAndPoint_ID", ic, nPointID);
                // If the lookup result set cannot be opened, the observation and its reading are
                // both skipped.
                if (rsobs != null)
                {
                    string observation_id = "";
                    if (rsobs.Read())
                    {
                        observation_id = App.Data.Observations.GetString(rsobs, "ID");
                        //this is an existing point, check if we should undelete it
                        bool modified = App.Data.Observations.GetBoolean(rsobs, "Modified");
                        bool del = App.Data.Observations.GetBoolean(rsobs, "Deleted");
                        // An existing observation changes only when the incoming record has no
                        // status; then its Deleted and Modified flags are cleared. An incoming
                        // "deleted" or "modified" status leaves the existing row as it is, while
                        // the new reading below still carries that status.
                        if (status == "")
                        {
                            //observation has been recollected, undelete it
                            if (modified)
                            {
                                App.Data.Observations.SetBoolean(rsobs, "Modified", false);
                            }
                            if (del)
                            {
                                App.Data.Observations.SetBoolean(rsobs, "Deleted", false);
                            }
                            rsobs.Update();
                        }
                    }
                    else
                    {
                        //create the observation
                        rec = rsobs.CreateRecord();
                        // A new observation takes alignRef as its RouteName and sets its flags
                        // from status in the same way as setups.
                        App.Data.Observations.SetInteger(rec, "Setup_ID", ic);
                        App.Data.Observations.SetInteger(rec, "Point_ID", nPointID);
                        App.Data.Observations.SetString(rec, "RouteName", cstationname);
                        App.Data.Observations.SetBoolean(rec, "Deleted", status == "deleted");
                        App.Data.Observations.SetBoolean(rec, "Modified", status == "modified");
                        rsobs.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                        observation_id = App.Data.Observations.GetString(rsobs, "ID");
                    }
                    App.Data.CloseAndDispose(rsobs);

                    //create the observation reading
                    rec = rstbl.CreateRecord();
                    // The reading goes through the ObservationReadings result set opened before
                    // the loop; rsobs is already closed at this point.
                    App.Data.ObservationReadings.SetInteger(rec, "Observation_ID", observation_id);
                    App.Data.ObservationReadings.SetString(rec, "Type", setup_reading_type);
                    App.Data.ObservationReadings.SetDateTime(rec, "TimeStamp", timestamp);
                    App.Data.ObservationReadings.SetDouble(rec, "TargetHeight", target_height);
                    if (eccen != "")
                    {
                        App.Data.ObservationReadings.SetDouble(rec, "EccentricDistance", eccen_value);
                        App.Data.ObservationReadings.SetString(rec, "EccentricOrientation", eccen);
                    }
                    App.Data.ObservationReadings.SetInteger(rec, "PositionNo", position_set);
                    App.Data.ObservationReadings.SetString(rec, "TelescopeOrient", telescope_orient);
                    int deg = 0;
                    int min = 0;
                    double sec = 0.0;
                    if (App.FormatMethods.AngleComponentsFromLandXML(hori_angle, ref deg, ref min, ref sec))
                    {
                        App.Data.ObservationReadings.SetInteger(rec, "HorizDeg", deg);
                        App.Data.ObservationReadings.SetInteger(rec, "HorizMin", min);
                        App.Data.ObservationReadings.SetDouble(rec, "HorizSec", sec);
                    }

                    if (App.FormatMethods.AngleComponentsFromLandXML(zeni_angle, ref deg, ref min, ref sec))
                    {
                        App.Data.ObservationReadings.SetInteger(rec, "VertDeg", deg);
                        App.Data.ObservationReadings.SetInteger(rec, "VertMin", min);
                        App.Data.ObservationReadings.SetDouble(rec, "VertSec", sec);
                    }
                    
                    if (dist_type != "")
                    {
                        App.Data.ObservationReadings.SetDouble(rec, "Distance", dist_value);
                        App.Data.ObservationReadings.SetString(rec, "DistanceType", dist_type);
                    }
                    // Station, offset and the three hair readings are written only when present,
                    // matching the letters added to the reading type.
                    if (station.Length > 0) { App.Data.ObservationReadings.SetDouble(rec, "Station", station); }
                    if (offset.Length > 0) { App.Data.ObservationReadings.SetDouble(rec, "Offset", offset); }
                    if (hair_upper.Length > 0) { App.Data.ObservationReadings.SetDouble(rec, "UpperHair", hair_upper); }
                    if (hair_middle.Length > 0) { App.Data.ObservationReadings.SetDouble(rec, "MiddleHair", hair_middle); }
                    if (hair_lower.Length > 0) { App.Data.ObservationReadings.SetDouble(rec, "LowerHair", hair_lower); }

                    App.Data.ObservationReadings.SetBoolean(rec, "Deleted", status == "deleted");
                    App.Data.ObservationReadings.SetBoolean(rec, "Modified", status == "modified");
                    rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                    string reading_id = App.Data.ObservationReadings.GetString(rstbl, "ID");

                    //Add the remarks table as a new XML subfile
                    App.ActiveRemarkRefTable = App.Data.ObservationReadings.TableID;
                    App.ActiveRemarkRefID = reading_id;

                    //Add observation comments
                    LoadReadingRemarks(observation_id, reading_id, xnode);
                }
            }
            App.Data.CloseAndDispose(rstbl);
        }

        /// <summary>
        /// Reads Remark elements from an observation's FieldNotes into Remarks. A remark's
        /// remarkItemTypeTable decides its owner. If missing or equal to the readings table, the
        /// remark is keyed to the reading and also gets the observation as XRef_Parent_ID; any
        /// other table keys it to observation_id. Each FieldNote is parsed in its own try, so one
        /// bad note does not stop the rest.
        /// </summary>
        internal void LoadReadingRemarks(string observation_id, string reading_id, XmlNode observation_node)
        {
            //Open the database table to sub-file remarks (Schema 2)
            SqlCeResultSet rstbl = App.Data.Remarks.CreatePrimaryResultSet();
            if (rstbl == null) { return; }

            XmlNodeList xnodes = observation_node.SelectNodes("./FieldNote");

            foreach (XmlNode xnode in xnodes)
            {
                try
                {
                    string xml = XmlHelper.GetInnerText(xnode, ".");
                    XmlDocument temp = new XmlDocument();
                    temp.XmlResolver = null;
                    temp.LoadXml(xml);
                    XmlNodeList xrem = temp.SelectNodes("/EFBNotes/Remark");

                    foreach (XmlNode xn in xrem)
                    {
                        App.PBar_Increment();
                        string comment = XmlHelper.GetInnerText(xn, ".");
                        string timestamp = XmlHelper.GetAttributeValue(xn, "timeStamp");
                        string record_status = XmlHelper.GetAttributeValue(xn, "recordStatus");

                        // another app may have underwritten the value with another bool. Check for empty string.
                        bool OD99 = XmlHelper.GetAttributeBoolValue(xn, "od99", false);

                        string remark_table = XmlHelper.GetAttributeValue(xn, "remarkItemTypeTable");
                        if (remark_table == "")
                        {
                            remark_table = App.Data.ObservationReadings.TableID;
                        }
                        // With no remarkItemTypeTable, remark_table becomes the readings table and
                        // remark_id becomes reading_id. With another table, as CreateRemarksNode's
                        // ref_table argument writes it, remark_id stays observation_id.
                        string remark_id = observation_id;
                        if (remark_table == App.Data.ObservationReadings.TableID)
                        {
                            remark_id = reading_id;
                        }

                        if (comment != "")
                        {
                            bool badd_record = true;
                            // A separate result set holds the remarks under this observation's
                            // cross-reference. The new remark is skipped when one with the same
                            // text, compared case-insensitively, already exists there. Only
                            // remarks keyed to the observation itself are compared.
                            SqlCeResultSet rsdup = App.Data.Remarks.CreateResultSet("IDX_XRef_ID", App.Data.Observations.TableID + observation_id);
                            if (rsdup != null)
                            {
                                while (rsdup.Read())
                                {
                                    if (comment.ToUpper() == App.Data.Remarks.GetString(rsdup, "Comment").ToUpper())
                                    {
                                        badd_record = false;
                                        //matching remark found, don't add this one again
                                    }
                                }
                                App.Data.CloseAndDispose(rsdup);
                            }
                            if (badd_record)
                            {
                                //add new remark
                                SqlCeUpdatableRecord rec = rstbl.CreateRecord();

                                if (remark_table == App.Data.ObservationReadings.TableID)
                                {
                                    App.Data.Remarks.SetInteger(rec, "XRef_Parent_ID", App.Data.Observations.TableID + observation_id);
                                }
                                App.Data.Remarks.SetInteger(rec, "XRef_ID", remark_table + remark_id);
                                App.Data.Remarks.SetString(rec, "Comment", comment);
                                App.Data.Remarks.SetDateTime(rec, "TimeStamp", timestamp);
                                App.Data.Remarks.SetString(rec, "RecordStatus", record_status);
                                App.Data.Remarks.SetBoolean(rec, "OD99", OD99);

                                rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                            }
                        }
                    }
                }
                catch { }
            }
            App.Data.CloseAndDispose(rstbl);
        }

        /// <summary>
        /// Turns each PlanFeature into one Chains row under the segment. Its Chain elements are
        /// joined into one comma list with "GAP" between them, reversing the split in
        /// CreatePlanFeatureNode. Station, attribute, zone, code and desc come from the first Chain
        /// only, and a PlanFeature without any Chain is skipped.
        /// </summary>
        internal void LoadChainsInfo(string segment_id, string base_filename)
        {
            // open chains table
            SqlCeResultSet rstbl = App.Data.Chains.CreatePrimaryResultSet();
            if (rstbl == null) { return; }

            string xpath = "/LandXML/PlanFeatures/PlanFeature";
            XmlNodeList xnodes = LandXMLDoc.SelectNodes(xpath);
            foreach (XmlNode xnode in xnodes)
            {
                App.PBar_Increment();
                string name = XmlHelper.GetAttributeValue(xnode, "name");
                string station = "";
                string attrib = "";
                string zone_str = "";
                string code = "";
                string chain2 = "";
                string chain = "";
                string comment = "";
                bool first = true;

                // get comment
                string xml = XmlHelper.GetInnerText(xnode, "./FieldNote");
                // The chain comment is the text of all Comment elements in the first FieldNote,
                // joined without separators; a note that does not parse leaves it empty.
                try
                {
                    XmlDocument temp = new XmlDocument();
                    temp.XmlResolver = null;
                    temp.LoadXml(xml);
                    XmlNodeList xrem = temp.SelectNodes("/EFBNotes/Comment");

                    foreach (XmlNode xn in xrem)
                    {
                        comment += XmlHelper.GetInnerText(xn, ".");
                    }
                }
                catch { }

                XmlNodeList xcoordgeom = xnode.SelectNodes("./CoordGeom/Chain");
                if (xcoordgeom.Count >= 1)
                {
                    // add chain
                    foreach (XmlNode xcoorditem in xcoordgeom)
                    {
                        // The first Chain sets the attributes and starts the list, and its desc is
                        // joined to the code as "code-desc", as in the point loaders.
                        if (first)
                        {
                            first = false;
                            station = XmlHelper.GetAttributeValue(xcoorditem, "station");
                            attrib = App.FormatMethods.DTMAttributeLandXMLtoOBS(XmlHelper.GetAttributeValue(xcoorditem, "DTMAttribute"));
                            zone_str = XmlHelper.GetAttributeValue(xcoorditem, "zone");
                            code = XmlHelper.GetAttributeValue(xcoorditem, "code");
                            string fdesc = XmlHelper.GetAttributeValue(xcoorditem, "desc");
                            if (fdesc.Length > 0)
                            {
                                code = code + "-" + fdesc;
                            }
                            chain = XmlHelper.GetInnerText(xcoorditem, ".");
                            chain2 = chain.Replace(" ", ",");
                        }
                        else
                        {
                            chain = XmlHelper.GetInnerText(xcoorditem, ".");
                            // Each later Chain is appended after ",GAP,". Chains "P1 P2" and "P3"
                            // give "P1,P2,GAP,P3", which CreatePlanFeatureNode would split into
                            // those two Chains again.
                            chain2 = chain2 + ",GAP," + chain.Replace(" ", ",");
                        }
                    }
                    
                    SqlCeUpdatableRecord rec = rstbl.CreateRecord();
                    App.Data.Chains.SetInteger(rec, "Segment_ID", segment_id);
                    App.Data.Chains.SetString(rec, "Name", name);
                    App.Data.Chains.SetDouble(rec, "Station", station);
                    App.Data.Chains.SetString(rec, "Attribute", attrib);
                    App.Data.Chains.SetInteger(rec, "Zone", zone_str);
                    App.Data.Chains.SetString(rec, "FeatureCode", code);
                    App.Data.Chains.SetString(rec, "Comment", comment);
                    // ShorthandList is derived from the expanded list by
                    // App.GetShorthandChainList, and ExpandedList stores the comma list itself.
                    App.Data.Chains.SetString(rec, "ShorthandList", App.GetShorthandChainList(chain2));
                    App.Data.Chains.SetString(rec, "ExpandedList", chain2);
                    rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                    string chain_id = App.Data.Chains.GetString(rstbl, "ID");

                    //follow up with default feature code update
                    App.AddFeatureDefaultValues(code, "C", name, "", attrib, zone_str);

                    //Add chain comments
                    LoadChainRemarks(chain_id, xnode);
                }
            }
            App.Data.CloseAndDispose(rstbl);
        }

        /// <summary>
        /// Reads Remark elements from a PlanFeature's FieldNotes into Remarks, keyed to the Chains
        /// table and chain_id. As in LoadSetupRemarks, the try surrounds the whole loop, so the
        /// first note that fails to parse ends the reading for this chain. Comment elements are
        /// left to LoadChainsInfo.
        /// </summary>
        internal void LoadChainRemarks(string chain_id, XmlNode plan_feature_node)
        {
            //Open the database table to sub-file remarks (Schema 2)
            SqlCeResultSet rstbl = App.Data.Remarks.CreatePrimaryResultSet();
            if (rstbl == null) { return; }

            try
            {
                XmlNodeList xnodes = plan_feature_node.SelectNodes("./FieldNote");

                foreach (XmlNode xnode in xnodes)
                {
                    App.PBar_Increment();
                    string xml = XmlHelper.GetInnerText(xnode, ".");
                    XmlDocument temp = new XmlDocument();
                    temp.XmlResolver = null;
                    temp.LoadXml(xml);
                    XmlNodeList xrem = temp.SelectNodes("/EFBNotes/Remark");

                    foreach (XmlNode xn in xrem)
                    {
                        string comment = XmlHelper.GetInnerText(xn, ".");
                        string timestamp = XmlHelper.GetAttributeValue(xn, "timeStamp");
                        string record_status = XmlHelper.GetAttributeValue(xn, "recordStatus");

                        // another app may have underwritten the value with a bool. Check for empty string.
                        bool OD99 = XmlHelper.GetAttributeBoolValue(xn, "od99", false);

                        if (comment != "")
                        {
                            //add new remark
                            SqlCeUpdatableRecord rec = rstbl.CreateRecord();

                            App.Data.Remarks.SetInteger(rec, "XRef_ID", App.Data.Chains.TableID + chain_id);
                            App.Data.Remarks.SetString(rec, "Comment", comment);
                            App.Data.Remarks.SetBoolean(rec, "OD99", OD99);
                            if (timestamp != "")
                            {
                                App.Data.Remarks.SetDateTime(rec, "TimeStamp", timestamp);
                            }
                            if (record_status != "")
                            {
                                App.Data.Remarks.SetString(rec, "RecordStatus", record_status);
                            }
                            rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                        }
                    }
                }
            }
            catch { }
            
            App.Data.CloseAndDispose(rstbl);
        }

        /// <summary>
        /// For each name prefix used by a chain in the file, records the largest numeric suffix
        /// seen in ChainNames. A name is split at its last letter: "CH12" gives prefix "CH" and 12.
        /// "A1B" gives prefix "A1B" with no suffix, so num stays -1, and a name without a letter,
        /// such as "17", gives an empty prefix and -1. NextNumber only grows, so a file with lower
        /// numbers keeps the stored value.
        /// </summary>
        internal void LoadNextChainNameList(string base_filename)
        {
            // get all plan features, or chains
            string xpath = "/LandXML/PlanFeatures/PlanFeature";
            XmlNodeList xnodes = LandXMLDoc.SelectNodes(xpath);
            foreach(XmlNode xnode in xnodes)
            {
                // parse through names
                App.PBar_Increment();
                string name = XmlHelper.GetAttributeValue(xnode, "name");
                string prefix = "";
                int num = -1;
                int temp = 0;
                for (int i = name.Length - 1; i > -1; i--)
                {
                    if (Char.IsLetter(name, i))
                    {
                        prefix = name.Substring(0, i + 1);
                        if (name.Length > i + 1)
                        {
                            // A suffix that does not parse as an integer, such as "1.5", leaves
                            // num at -1 while the prefix is still recorded.
                            if (App.FormatMethods.IntTryParse(name.Substring(i + 1), out temp))
                            {
                                num = temp;
                            }
                        }
                        break;
                    }
                }
                
                // get prefix of each, keep track of last highest number
                SqlCeResultSet rstbl = App.Data.ChainNames.CreateResultSet("IDX_Prefix", new object[] { prefix });
                if (rstbl != null)
                {
                    if (rstbl.Read())
                    {
                        // chain range already started, check if this value is the highest
                        int last_num = App.Data.ChainNames.GetInt32(rstbl, "NextNumber");
                        if (num > last_num)
                        {
                            App.Data.ChainNames.SetInteger(rstbl, "NextNumber", num);
                            rstbl.Update();
                        }
                    }
                    else
                    {
                        // nothing started, add it
                        SqlCeUpdatableRecord rec = rstbl.CreateRecord();
                        // A new prefix is stored with num as found, which is -1 when the name has
                        // no numeric suffix.
                        App.Data.ChainNames.SetString(rec, "Prefix", prefix);
                        App.Data.ChainNames.SetInteger(rec, "NextNumber", num);
                        rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                    }
                    App.Data.CloseAndDispose(rstbl);
                }
            }
        }

        /// <summary>
        /// Works as LoadNextChainNameList does, but over every CgPoint name and into PointNames.
        /// The starting value differs: a name without a numeric suffix counts as 0 here, not -1, so
        /// a new prefix without a suffix is stored with NextNumber 0.
        /// </summary>
        internal void LoadNextPointNameList(string base_filename)
        {
            // get all control points
            string xpath = "/LandXML/CgPoints/CgPoint";
            XmlNodeList xnodes = LandXMLDoc.SelectNodes(xpath);
            foreach (XmlNode xnode in xnodes)
            {
                App.PBar_Increment();
                // parse through names
                string name = XmlHelper.GetAttributeValue(xnode, "name");
                string prefix = "";
                int num = 0;
                int temp = 0;
                for (int i = name.Length - 1; i > -1; i--)
                {
                    if (Char.IsLetter(name, i))
                    {
                        prefix = name.Substring(0, i + 1);
                        if (name.Length > i + 1)
                        {
                            if (App.FormatMethods.IntTryParse(name.Substring(i + 1), out temp))
                            {
                                num = temp;
                            }
                        }
                        break;
                    }
                }

                // get prefix of each, keep track of last highest number
                SqlCeResultSet rstbl = App.Data.PointNames.CreateResultSet("IDX_Prefix", new object[] { prefix });
                if (rstbl != null)
                {
                    if (rstbl.Read())
                    {
                        // point range already started, check if this value is the highest
                        int last_num = App.Data.PointNames.GetInt32(rstbl, "NextNumber");
                        if (num > last_num)
                        {
                            App.Data.PointNames.SetInteger(rstbl, "NextNumber", num);
                            rstbl.Update();
                        }
                    }
                    else
                    {
                        // nothing started, add it
                        SqlCeUpdatableRecord rec = rstbl.CreateRecord();
                        App.Data.PointNames.SetString(rec, "Prefix", prefix);
                        App.Data.PointNames.SetInteger(rec, "NextNumber", num);
                        rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                    }
                    App.Data.CloseAndDispose(rstbl);
                }
            }
        }

        /// <summary>
        /// Adds one ControlPointFiles row per import from the Project name, CoordinateSystem and
        /// units. It then adds a ControlPoints row for each CgPoint whose role is "control point"
        /// or "calculated", control points first. CgPoints with any other role, such as "measured",
        /// get no row here.
        /// </summary>
        internal void LoadControlPoints(string base_filename)
        {
            App.PBar_Increment();

            string xpath = "/LandXML/Project";
            string project_name = XmlHelper.GetAttributeValue(LandXMLDoc, xpath, "name");

            xpath = "/LandXML/CoordinateSystem";
            string cs_name = XmlHelper.GetAttributeValue(LandXMLDoc, xpath, "name");
            string hor_datum = XmlHelper.GetAttributeValue(LandXMLDoc, xpath, "horizontalDatum");
            string ver_datum = XmlHelper.GetAttributeValue(LandXMLDoc, xpath, "verticalDatum");

            //parse the state plane code to its shortform number
            int idx = cs_name.IndexOf(",");
            // The state plane code is cut to the last word before the first comma: "Plane Zone
            // 1234, North" becomes "Plane Zone 1234" and then "1234". A name with no comma, or
            // starting with one, is kept whole.
            if (idx > 0)
            {
                cs_name = cs_name.Substring(0, idx);
                idx = cs_name.LastIndexOf(" ");
                if (idx >= 0)
                {
                    cs_name = cs_name.Substring(idx + 1);
                }
            }

            //Add the unit information
            xpath = "/LandXML/Units/Metric";
            XmlNode xunits = LandXMLDoc.SelectSingleNode(xpath);

            // Units are "M" when a Metric element exists and "F" otherwise, using the same test as
            // LoadSegmentInfo.
            string units = "F";
            if (xunits != null) { units = "M"; }

            // The file row is inserted even when the document has no control points, and its ID
            // becomes CTLFile_ID for each point below.
            SqlCeResultSet rstbl = App.Data.ControlPointFiles.CreatePrimaryResultSet();
            if (rstbl == null) { return; }

            SqlCeUpdatableRecord rec = rstbl.CreateRecord();
            App.Data.ControlPointFiles.SetString(rec, "ProjectName", project_name);
            App.Data.ControlPointFiles.SetString(rec, "StatePlaneCode", cs_name);
            App.Data.ControlPointFiles.SetString(rec, "NAD", hor_datum);
            App.Data.ControlPointFiles.SetString(rec, "Units", units);
            App.Data.ControlPointFiles.SetString(rec, "NGVD", ver_datum);

            rstbl.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
            string controlfile_id = App.Data.ControlPointFiles.GetString(rstbl, "ID");

            App.Data.CloseAndDispose(rstbl);

            // get cgpoints
            xpath = "/LandXML/CgPoints/CgPoint[@role='control point']";
            string xpath2 = "/LandXML/CgPoints/CgPoint[@role='calculated']";
            XmlNodeList xcontrolnodes = LandXMLDoc.SelectNodes(xpath);
            XmlNodeList xcalculatednodes = LandXMLDoc.SelectNodes(xpath2);
            // The two query results are merged into one list so control points load before
            // calculated ones; each query tests a different exact role, so no CgPoint appears in
            // both.
            List<XmlNode> xnodes = new List<XmlNode>();
            foreach (XmlNode xn in xcontrolnodes)
            {
                xnodes.Add(xn);
            }
            foreach (XmlNode xn in xcalculatednodes)
            {
                xnodes.Add(xn);
            }

            SqlCeResultSet rscps = App.Data.ControlPoints.CreatePrimaryResultSet();
            if (rscps != null)
            {
                foreach (XmlNode xnode in xnodes)
                {
                    App.PBar_Increment();
                    // extract control point data
                    string name = XmlHelper.GetAttributeValue(xnode, "name");
                    string ref_name = XmlHelper.GetAttributeValue(xnode, "pntRef");
                    string feature_geometry = XmlHelper.GetAttributeValue(xnode, "pointGeometry");
                    feature_geometry = App.FormatMethods.PointGeomLandXMLtoOBS(feature_geometry);
                    string attrib = XmlHelper.GetAttributeValue(xnode, "DTMAttribute");
                    attrib = App.FormatMethods.DTMAttributeLandXMLtoOBS(attrib);
                    string zone_str = XmlHelper.GetAttributeValue(xnode, "zoneNumber");
                    int zone = 0;
                    string code = XmlHelper.GetAttributeValue(xnode, "code");
                    string desc = XmlHelper.GetAttributeValue(xnode, "desc");
                    string role = XmlHelper.GetAttributeValue(xnode, "role");
                    string comment = "";
                    // The tab split matches LoadSetupData: text before the first tab is the
                    // description joined to the code, and text after it is the comment.
                    int indx = desc.IndexOf('\t');
                    if (indx >= 0)
                    {
                        if (indx + 1 < desc.Length)
                        {
                            comment = desc.Substring(indx + 1).Trim();
                        }
                        if (indx > 0)
                        {
                            desc = desc.Substring(0, indx).Trim();
                        }
                        else
                        {
                            desc = "";
                        }
                    }
                    string fcode = code;
                    if (desc.Length > 0)
                    {
                        fcode = fcode + "-" + desc;
                    }
                    string dev_north = XmlHelper.GetAttributeValue(xnode, "northingStdError");
                    string dev_east = XmlHelper.GetAttributeValue(xnode, "eastingStdError");
                    string dev_elev = XmlHelper.GetAttributeValue(xnode, "elevationStdError");

                    // The coordinate text, written as "y x z" by CreateCgPointNode, is split on
                    // single spaces. One value is taken as Z only, two as Y then X, and three or
                    // more as Y, X, Z with the rest ignored. "1000.0 500.0 25.3" gives Y "1000.0",
                    // X "500.0" and Z "25.3"; empty text splits into one empty entry, so all three
                    // stay empty.
                    string coords = XmlHelper.GetInnerText(xnode, ".");
                    string x_str = "";
                    string y_str = "";
                    string z_str = "";
                    string[] schars = { " " };
                    char[] cchars = schars[0].ToCharArray();
                    string[] sarr = coords.Split(cchars);
                    if (sarr.Length == 1)
                    {
                        z_str = sarr[0];
                    }
                    if (sarr.Length == 2)
                    {
                        y_str = sarr[0];
                        x_str = sarr[1];
                    }
                    if (sarr.Length > 2)
                    {
                        y_str = sarr[0];
                        x_str = sarr[1];
                        z_str = sarr[2];
                    }

                    _Application.PointAttributes pa = default(_Application.PointAttributes);
                    pa.point_name = name;
                    pa.ref_name = ref_name;
                    pa.point_geometry = feature_geometry;
                    pa.dtm_attrib = attrib;
                    if (App.FormatMethods.IntTryParse(zone_str, out zone))
                    {
                        pa.zone = zone;
                    }
                    pa.feature_code = fcode;
                    pa.comment = comment;
                    pa.role = role;

                    // The name is registered with AddPointName before the attributes.
                    // AddPointListValue is called with true here, unlike in the setup and
                    // observation loaders, and its result is stored as Point_ID.
                    App.AddPointName(name);
                    int point_id = App.AddPointListValue(pa, true);

                    rec = rscps.CreateRecord();
                    App.Data.ControlPoints.SetInteger(rec, "CTLFile_ID", controlfile_id);
                    App.Data.ControlPoints.SetInteger(rec, "Point_ID", point_id);
                    App.Data.ControlPoints.SetDouble(rec, "X", x_str);
                    App.Data.ControlPoints.SetDouble(rec, "Y", y_str);
                    App.Data.ControlPoints.SetDouble(rec, "Z", z_str);
                    App.Data.ControlPoints.SetDouble(rec, "ErrX", dev_north);
                    App.Data.ControlPoints.SetDouble(rec, "ErrY", dev_east);
                    App.Data.ControlPoints.SetDouble(rec, "ErrZ", dev_elev);
                    rscps.Insert(rec, DbInsertOptions.PositionOnInsertedRow);
                }
                App.Data.CloseAndDispose(rscps);
            }
        }

        #endregion
    }
}
