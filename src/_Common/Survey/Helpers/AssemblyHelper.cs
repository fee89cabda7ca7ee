/*
 * Reads resources embedded in the assembly that defines AssemblyHelper and finds a resource by
 * comparing upper-cased names, so case does not matter. A match can be written to a file, returned
 * as a string or returned as an open stream, and errors and missing names are swallowed.
 * RunProgram separately starts an external process.
 */
using System;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace _Common.Survey.Helpers
{
    class AssemblyHelper
    {
        internal AssemblyHelper()
        {
        }
        /// <summary>
        /// The first matching name wins. The whole resource is read into memory using the stream's
        /// length and written over any existing file at filepath. With no match or an error nothing
        /// is written and nothing is reported.
        /// </summary>
        internal static void SaveEmbeddedResource(string embeddedResourceName, string filepath)
        {
            try
            {
                AssemblyHelper ah = new AssemblyHelper();
                Assembly asm = ah.GetAssembly();
                string[] names = asm.GetManifestResourceNames();
                foreach (string name in names)
                {
                    if (name.ToUpper() == embeddedResourceName.ToUpper())
                    {
                        System.IO.Stream stream = asm.GetManifestResourceStream(name);
                        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                        System.IO.FileStream fs = new System.IO.FileStream(filepath, System.IO.FileMode.Create);
                        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fs);
                        writer.Write(reader.ReadBytes((int)stream.Length));
                        writer.Close();
                        fs.Close();
                        reader.Close();
                        stream.Close();
                        return;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns the resource decoded as text by StreamReader, or empty text when no name matches
        /// or reading fails. Callers cannot tell either case from an empty resource.
        /// </summary>
        internal static string GetEmbeddedResource(string embeddedResourceName)
        {
            try
            {
                AssemblyHelper ah = new AssemblyHelper();
                Assembly asm = ah.GetAssembly();
                string[] names = asm.GetManifestResourceNames();
                foreach (string name in names)
                {
                    if (name.ToUpper() == embeddedResourceName.ToUpper())
                    {
                        System.IO.Stream stream = asm.GetManifestResourceStream(name);
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                        {
                            string str = reader.ReadToEnd();
                            reader.Close();
                            stream.Close();
                            return str;
                        }
                    }
                }
            }
            catch { }
            return "";
        }
        /// <summary>
        /// The caller owns the returned stream and must close it; null means no name matched or an
        /// error occurred.
        /// </summary>
        internal static System.IO.Stream GetEmbeddedResourceStream(string embeddedResourceName)
        {
            try
            {
                AssemblyHelper ah = new AssemblyHelper();
                Assembly asm = ah.GetAssembly();
                string[] names = asm.GetManifestResourceNames();
                foreach (string name in names)
                {
                    if (name.ToUpper() == embeddedResourceName.ToUpper())
                    {
                        System.IO.Stream stream = asm.GetManifestResourceStream(name);
                        return stream;
                    }
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Unlike the resource methods this has no try, so a failure to start propagates to the
        /// caller. With wait_for_exit true, the calling thread blocks until the process exits.
        /// </summary>
        internal static void RunProgram(string program, string arguments, bool wait_for_exit)
        {
            Process p = new Process();
            p.EnableRaisingEvents = false;
            p.StartInfo.FileName = program;
            p.StartInfo.Arguments = arguments;
            p.Start();
            if (wait_for_exit)
                p.WaitForExit();
        }

        /// <summary>
        /// GetType gives the runtime type of this instance, and the static methods above create a
        /// plain AssemblyHelper, so for their calls this is the assembly defining AssemblyHelper.
        /// </summary>
        internal Assembly GetAssembly()
        {
            System.Type thisType = this.GetType();
            return thisType.Assembly;
        }

    }
}
