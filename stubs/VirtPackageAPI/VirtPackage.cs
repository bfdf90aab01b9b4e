// Stand-in for the maker's packaging library (VirtPackageAPI), which is not on these machines:
// only the call the client makes, reading a package's INI values as plain "key=value" lines.
using System.Collections;
using System.IO;

namespace VirtPackageAPI
{
    public class VirtPackage
    {
        /// <summary>
        /// The package's INI values by key; null when the file cannot be read.
        /// </summary>
        public static Hashtable QuickReadIniValues(string packageFile)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(packageFile);
            }
            catch
            {
                return null;
            }
            Hashtable values = new Hashtable();
            foreach (string line in lines)
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return values;
        }
    }
}
