/*
 * Desktop application object built on the shared survey application base; it keeps a reference to
 * the main form and copies the full version string into EFB_Version_String when constructed.
 */
#region Namespaces

using System.Windows.Forms;

#endregion

namespace APP.Desktop
{
    internal class Application : _Common.Survey.PELTELIN._Application
    {
        #region Variables

        internal MainForm.MainForm MainForm;
        #endregion
        #region Constructor

        internal Application()
        {
            // Set the data members.
            this.EFB_Version_String = Versioning.VersionInformation.FullVersion;

        }

        #endregion
    }
}
