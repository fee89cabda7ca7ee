/*
 * Static helpers for System.Xml documents. They delete every node that matches an XPath, check
 * that a document holds every element path and attribute of a template, escape text, build
 * combo-box XML, create and copy nodes and attributes, and read or write inner text and attribute
 * values by XPath. They also validate XML against a schema through SimpleValidate, which shows a
 * message box when validation fails. Most readers and writers swallow exceptions and return "" or
 * a caller's default, so a missing node, a missing attribute or a bad XPath all look like an empty
 * value to the caller.
 */
using System;
using System.Security;
using System.Windows.Forms;
using System.Xml;

namespace _Common.Survey.Helpers
{
    internal class XmlHelper
    {
        #region Constructor

        internal XmlHelper()
        {

        }
        #endregion

        // delete node functions
        internal static int DeleteNodes(XmlDocument xmldoc, string xpath)
        {
            // Returns 0 when the document has no root element; a null document leaves parentNode
            // null, and the node overload's catch then returns 0.
            XmlNode parentNode = null;
            try
            {
                parentNode = xmldoc.DocumentElement;
                if (parentNode == null) return 0;
            }
            catch { }
            return DeleteNodes(parentNode,xpath);
        }

        internal static int DeleteNodes(XmlNode parentNode, string xpath)
        {
            int result = 0;
            try
            {
                // The first match is removed on each pass until none is left, and the count of
                // removals is returned; an exception stops the loop and the count so far is kept.
                while (true)
                {
                    XmlNode node = parentNode.SelectSingleNode(xpath);
                    if (node == null) break;

                    node.ParentNode.RemoveChild(node);
                    result++;
                }
            }
            catch { }
            return result;
        }

        internal static bool ValidateDocument( XmlDocument xmldoc, string xml)
            //returns true if the child nodes and their attributes in the xml
            //is found in xmldoc... hack to do some sort of simple validation on RefreshServerData before a saved xml file is loaded.
        {
            // Returns true only when every template element path exists in xmldoc and carries
            // every attribute name of that template element; attribute values are not compared.
            if (xmldoc == null) return false;
            
            XmlDocument test_xmldoc = new XmlDocument();
            // With the resolver cleared, the template's external DTDs or entities are not fetched
            // while it is parsed.
            test_xmldoc.XmlResolver = null;
            try
            {
                test_xmldoc.LoadXml(xml);
            }
            catch (Exception ex)
            {
                //the xml string that's being validated is invalid
                //any exception should be handled by the caller function
                throw new Exception("Invalid Template Xml: " + ex.Message);
            }
            
            return ValidateDocument_ProcessNode(xmldoc, "", test_xmldoc.DocumentElement);
        }
        
        private static bool ValidateDocument_ProcessNode( XmlDocument xmldoc, string test_xpath, XmlNode test_node)
        {
            // Paths are built as absolute paths from the root, so the template "<Settings
            // version=''><Server/></Settings>" checks "/Settings" with a version attribute and
            // then "/Settings/Server". Because test_xpath is a local copy, sibling elements extend
            // the parent's path and not each other's.
            test_xpath += "/" + test_node.Name;

            // SelectSingleNode takes only the first node on that path, so the attribute check
            // looks at that node alone and not at its siblings of the same name.
            XmlNode node = xmldoc.SelectSingleNode(test_xpath);
            if (node == null) return false;

            //every attribute of the test node must exist on the found node
            foreach (XmlAttribute test_attribute in test_node.Attributes)
            {
                if (node.Attributes[test_attribute.Name] == null) return false;
            }

            // still check children
            foreach (XmlNode child_node in test_node.ChildNodes)
            {
                // Text, comment and other non-element children of the template are ignored.
                if (child_node.NodeType == XmlNodeType.Element )
                {
                    bool result = ValidateDocument_ProcessNode(xmldoc, test_xpath, child_node);
                    if (!result) return false;
                }
            }

            return true;
        }        


        internal static string CleanXml(string xml)
            //force xml to be completed encoded
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml( "<Root></Root>");

            XmlNode node = xmldoc.SelectSingleNode("//Root");
            // Setting InnerText and reading InnerXml returns the text with markup characters
            // escaped, so "a<b&c" becomes "a&lt;b&amp;c".
            node.InnerText = xml;
            
            return node.InnerXml;
        }

        internal static string GetComboBoxXml(XmlNode parentNode, string attrName, string nodeName)
        {
            //created mainly for luSurveyControlTypes
            //we need the code_Description of the attrName items

            string result = "";
            // Throws if parentNode has no "selected" attribute or any child lacks nodeName or
            // attrName; values are escaped before being joined.
            result = "<ComboBox selected=\"" + SecurityElement.Escape(parentNode.Attributes["selected"].Value) + "\">";
            // Each child of parentNode becomes one Item: the displaytext comes from its nodeName
            // child element and the value comes from its attrName attribute.
            foreach (XmlNode itemNode in parentNode)
            {
                result += "<Item displaytext=\"";
                result += SecurityElement.Escape(itemNode[nodeName].InnerText);
                result += "\" value=\"";
                result += SecurityElement.Escape(itemNode.Attributes[attrName].InnerText);
                result += "\"/>";
            }
            result += "</ComboBox>";
            return result;
        }

        internal static XmlAttribute AppendAttribute(XmlNode node, string attribute_name, string attribute_value)
            //creates an attribute for node using the attribute_name given and appends it to the node.
            //returns the attribute
        {
            try
            {
                // Any failure, such as a null node or an invalid name, is rethrown as a generic
                // "Unable to append attribute" exception.
                XmlAttribute new_attribute = node.OwnerDocument.CreateAttribute( attribute_name);
                if (new_attribute != null)
                {
                    new_attribute.Value = attribute_value;

                    // Append replaces any attribute of the same name that is already on the node,
                    // so calling this twice leaves one attribute holding the newer value.
                    new_attribute = node.Attributes.Append(new_attribute);
                    return new_attribute;
                }
            }
            catch
            {
                throw new Exception("Unable to append attribute");
            }
            return null;
        }



        internal static XmlNode CopyNode(XmlNode sourceNode, XmlNode destinationNode)
        {
            return CopyNode(sourceNode, destinationNode,true);
        }

        /// <summary>
        /// A new element is appended under destinationNode using only the source's LocalName, so
        /// the prefix and namespace are not carried over. Null input returns null, and other errors
        /// are swallowed, returning whatever node had been created so far.
        /// </summary>
        internal static XmlNode CopyNode(XmlNode sourceNode, XmlNode destinationNode, bool copyAttributes)
            //copies the sourceNode to destinationNode and return it...
        {
            XmlNode node = null;

            try
            {
                if (sourceNode == null) return null;
                if (destinationNode == null) return null;

                string nodeName = sourceNode.LocalName;

                node = XmlHelper.CreateChildNode(destinationNode, nodeName);
                if (node == null) return null;

                // The children are copied as serialized XML and parsed again into the destination
                // document.
                node.InnerXml = sourceNode.InnerXml;

                if (copyAttributes) CopyAttributes( sourceNode, node);

            }
            catch { }
            return node;
        }

        internal static void CopyAttributes( XmlNode sourceNode, XmlNode destinationNode)
        {

            //copy and add attributes to the node
            //do the add first, the add doesn't copy the values
            if (sourceNode == null) return ;
            if (sourceNode.Attributes == null) return ;
            if (sourceNode.Attributes.Count <= 0) return ;
            if (destinationNode == null) return ;

            // Each attribute is handled on its own, so one that fails is skipped and the rest are
            // still copied.
            foreach (XmlAttribute att in sourceNode.Attributes)
            {
                try
                {
                    XmlHelper.AppendAttribute(destinationNode, att.LocalName, att.Value);
                }
                catch {}
            }
            // The second pass sets each value again by local name on the destination.
            foreach (XmlAttribute att in sourceNode.Attributes)
            {
                try
                {
                    destinationNode.Attributes[att.LocalName].Value = att.Value;
                }
                catch {}
            }
            return ;
        }

        /// <summary>
        /// The destination comes first in the argument list. Setting InnerXml parses again and
        /// replaces all of the destination's children, so any references held to its old child
        /// nodes point to detached copies afterwards.
        /// </summary>
        internal static void CopyChildNodes(XmlNode destinationNode, XmlNode sourceNode)
        {
            string xmlDestination = destinationNode.InnerXml;
            string xmlSource = sourceNode.InnerXml;
            xmlDestination += xmlSource;
            destinationNode.InnerXml = xmlDestination;
        }

        internal static XmlNode CreateChildNode(XmlNode parentNode, string childNodeName)
        {
            return CreateChildNode(parentNode, childNodeName, true);
        }

        internal static XmlNode CreateChildNode(XmlDocument xmldoc, string childNodeName)
        {
            return CreateChildNode(xmldoc, childNodeName, true);
        }

        /// <summary>
        /// Returns null when the document has no root element.
        /// </summary>
        internal static XmlNode CreateChildNode(XmlDocument xmldoc, string childNodeName, bool append)
        {
            XmlNode docEl = xmldoc.DocumentElement;
            if (docEl == null) return null;

            return CreateChildNode(docEl, childNodeName, append);
        }

        internal static XmlNode CreateChildNode(XmlNode parentNode, string childNodeName, bool append)
        {
            try
            {
                XmlNode newNode = parentNode.OwnerDocument.CreateElement( childNodeName);

                // With append true the new element becomes the last child, and with false it
                // becomes the first; unlike the readers below, errors here reach the caller.
                if (append) 
                    return parentNode.AppendChild( newNode);
                else
                    return parentNode.PrependChild( newNode);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns "" both when no node matches and when the lookup throws.
        /// </summary>
        internal static string GetInnerText(XmlDocument xmldoc, string xpath)
        {
            string result = "";
            try
            {
                XmlNode node = null;

                node = xmldoc.SelectSingleNode( xpath);
                if (node == null) return "";

                result = node.InnerText;
            }
            catch { }
            return result;
        }

        internal static string GetInnerText(XmlNode parentNode, string xpath)
        {
            string result = "";
            try
            {
                XmlNode node = parentNode.SelectSingleNode(xpath);
                if (node == null) return "";

                result = node.InnerText;
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Only an existing node is changed, and none is created. Setting InnerText replaces all of
        /// that node's children with a single text node.
        /// </summary>
        internal static void SetInnerText(XmlDocument xmldoc, string xpath, string text)
        {
            try
            {
                XmlNode node = null;

                node = xmldoc.SelectSingleNode( xpath);
                if (node == null) return ;

                node.InnerText = text;
            }
            catch { }
        }

        internal static void SetInnerText(XmlNode parentNode, string xpath, string text)
        {
            try
            {
                XmlNode node = parentNode.SelectSingleNode(xpath);

                if (node == null) return;

                node.InnerText = text;
            }
            catch { }
        }

        internal static double GetAttributeDoubleValue(XmlNode parentNode, string xpath, string attribute_name, double default_value)
            //returns the attribute of node as double or default_value if not found
        {
            // The default is returned when the attribute is missing, because "" fails to parse, or
            // when its text is not a number.
            double result = default_value;

            try
            {
                string sResult = GetAttributeValue(parentNode, xpath, attribute_name);
                // Attributes hold dot-decimal numbers, so they are read in the invariant culture.
                result = double.Parse(sResult, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch { }

            return result;
        }

        internal static int GetAttributeIntValue(XmlNode parentNode, string attribute_name, int default_value)
            //returns the attribute of node as int or default_value if not found
        {
            int result = default_value;

            try
            {
                string sResult = GetAttributeValue(parentNode, attribute_name);
                // Unlike the double reader, this parses with the current culture, because no
                // culture is passed; unparsable or missing values give the default.
                result = int.Parse(sResult);
            }
            catch { }

            return result;
        }

        internal static bool GetAttributeBoolValue( XmlNode parentNode, string attribute_name, bool default_value)
            //returns the attribute of node as boolean
        {
            bool returnValue = default_value;
            try
            {
                string s = GetAttributeValue(parentNode, attribute_name);
                // bool.Parse accepts "true" or "false" in any case, so "1" or "yes" give the
                // default.
                returnValue = bool.Parse(s);
            }
            catch { }
            return returnValue;
        }

        internal static string GetAttributeValue(XmlNode parentNode, string attribute_name)
            //gets the attribute of the parent node
        {
            // The XPath "." selects parentNode itself, so the attribute is read from that node.
            return GetAttributeValue(parentNode, ".", attribute_name);
        }

        internal static string GetAttributeValue(XmlDocument xmldoc, string xpath, string attribute_name)
        {
            string result = "";
            try
            {
                XmlNode node = null;
                node = xmldoc.SelectSingleNode(xpath);
                if (node == null) return "";

                XmlAttribute attr = null;
                attr = node.Attributes[attribute_name];
                if (attr == null) return "";

                result = attr.Value;
            }
            catch{}

            return result;
        }

        internal static string GetAttributeValue(XmlNode parentNode, string xpath, string attribute_name)
        {
            string result = "";
            try
            {
                XmlNode node = null;

                node = parentNode.SelectSingleNode(xpath);
                if (node == null) return "";

                XmlAttribute attr = null;
                attr = node.Attributes[attribute_name];
                if (attr == null) return "";

                result = attr.Value;
            }
            catch {}

            return result;
        }

        internal static void SetAttributeValue( XmlNode parentNode, string attribute_name, string attribute_value)
            //sets the attribute value of the parent node
        {
            // Only an attribute that already exists is updated; a missing one is left missing, so
            // AppendAttribute is needed to create it.
            SetAttributeValue( parentNode, ".", attribute_name, attribute_value);
            
        }

        /// <summary>
        /// Silently does nothing when no node matches, when the attribute is absent or when the
        /// lookup throws.
        /// </summary>
        internal static void SetAttributeValue(XmlDocument xmldoc, string xpath, string attribute_name, string attribute_value)
        {
            try
            {
                XmlNode node = null;
                node = xmldoc.SelectSingleNode(xpath);
                if (node == null) return ;

                XmlAttribute attr = null;
                attr = node.Attributes[attribute_name];
                if (attr == null) return ;

                attr.Value = attribute_value;
            }
            catch {}

        }

        internal static void SetAttributeValue(XmlNode parentNode, string xpath, string attribute_name, string attribute_value)
        {
            try
            {
                XmlNode node = null;

                node = parentNode.SelectSingleNode(xpath);
                if (node == null) return ;

                XmlAttribute attr = null;
                attr = node.Attributes[attribute_name];
                if (attr == null) return ;

                attr.Value = attribute_value;
            }
            catch {}
        }

        internal static bool ValidateXml( string xmlPath, string xsdPath)
            //convenient overload for casses when err_messages isn't needed
        {
            // The error text is thrown away; the message box still appears on failure.
            string err_results = "";
            return ValidateXml( xmlPath, xsdPath, out err_results);
        }

        internal static bool ValidateXml(string xmlPath, string xsdPath, out string err_results)
            //returns true if xmlPath is valid XML and conforms to the XML Schema defined in xsdPath
        {
            bool result = false;

            SimpleValidate sv = new SimpleValidate();
            // err_results receives SimpleValidate's ErrorMsg in both branches.
            if (!sv.ValidateXML(xmlPath, xsdPath))
            {//we will return the native vali err msg for detail messages, although some of them are not that informative...
                err_results = sv.ErrorMsg;
                // The message box is modal, so a failed validation blocks until the user dismisses
                // it.
                MessageBox.Show( sv.ErrorMsg, "Validate XML", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            else
            {
                err_results = sv.ErrorMsg;
                result = true;
            }
            return result;
        }
    }
}
