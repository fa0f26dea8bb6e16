using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace NordaRa.Helper
{
    /// <summary>
    /// Reads the files embedded in the program.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Reads the embedded resource whose name ends with the file name.
        /// </summary>
        /// <param name="fileName">The file name, such as DataProfiling.sql.</param>
        /// <param name="content">Receives the text of the resource.</param>
        public static void ReadResourceFile(string fileName, ref string content)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string resourceName = assembly.GetManifestResourceNames().First(name => name.EndsWith("." + fileName, StringComparison.OrdinalIgnoreCase));
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                content = reader.ReadToEnd();
            }
        }
    }
}
