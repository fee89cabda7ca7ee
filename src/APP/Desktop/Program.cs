using System;
using System.IO;
using System.Xml;

namespace APP.Desktop
{
    /// <summary>
    /// Starts the desktop field book.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The application object Start built; the desktop forms read its settings.
        /// </summary>
        internal static Application App;

        [STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(Start());
        }

        /// <summary>
        /// Creates the application object with its version and settings (among them the CEFB mode
        /// and the polling log preferences), and the main form that all three MainForm fields
        /// point at.
        /// </summary>
        internal static MainForm.MainForm Start()
        {
            Application app = App = new Application();
            app.EFB_Version_String = Versioning.VersionInformation.FullVersion;
            app.Settings_XML = new XmlDocument();
            app.Settings_XML.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EFB_Settings.xml"));
            app.CEFB_Mode = bool.Parse(app.Settings_XML.SelectSingleNode("/EFBMetaData/EFBPForm/DefaultSettings/CEFBMode").InnerText);
            app.Activate_Polling_Log = bool.Parse(app.Settings_XML.SelectSingleNode("/EFBMetaData/EFBPForm/DefaultSettings/PollingLog").InnerText);
            return new MainForm.MainForm(app);
        }
    }
}
