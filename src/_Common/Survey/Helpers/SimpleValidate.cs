using System;
using System.Xml;
using System.Xml.Schema;

namespace _Common.Survey.Helpers
{
    /// <summary>
    /// Validates an XML file against an XML Schema file; ErrorMsg holds every message found.
    /// </summary>
    internal class SimpleValidate
    {
        /// <summary>
        /// The validation messages of the last run, one per line; "" when the file is valid.
        /// </summary>
        internal string ErrorMsg = "";

        /// <summary>
        /// Reads the whole file at xmlPath against the schema at xsdPath; true when no error was found.
        /// </summary>
        internal bool ValidateXML(string xmlPath, string xsdPath)
        {
            ErrorMsg = "";
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas.Add(null, xsdPath);
                settings.ValidationEventHandler += delegate(object sender, ValidationEventArgs e) { ErrorMsg += e.Message + Environment.NewLine; };
                using (XmlReader reader = XmlReader.Create(xmlPath, settings))
                {
                    while (reader.Read()) { }
                }
            }
            catch (Exception ex)
            {
                ErrorMsg += ex.Message + Environment.NewLine;
            }
            return ErrorMsg.Length == 0;
        }
    }
}
