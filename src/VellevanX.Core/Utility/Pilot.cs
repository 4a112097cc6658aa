using System;
using System.Collections.Generic;
using System.IO;

namespace VellevanX.Core.Utility
{
    /// <summary>
    /// The settings of an application, read once at its start from its pilot file: one "key=value" a line,
    /// blank lines and lines starting with '#' left out.
    /// </summary>
    public static class Pilot
    {
        private static Dictionary<string, string> settings = new Dictionary<string, string>();

        public static Dictionary<string, string> Access
        {
            get { return settings; }
        }

        /// <summary>
        /// Reads the pilot file; a relative path is taken from the application's base directory.
        /// </summary>
        public static void Initialize(string pilotFilePath, string applicationName, bool isService)
        {
            var read = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pilotFilePath)))
            {
                int separator = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || separator < 0) continue;
                read[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            settings = read;
        }
    }
}
