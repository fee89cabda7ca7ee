/*
 * Holds the application's full version and build label as one static string.
 */
using System;

namespace APP.Desktop.Versioning
{
    public class VersionInformation
    {
        public static String FullVersion = "EFB.03.02.05 - build.2013.08.31.1700";
    }
}
