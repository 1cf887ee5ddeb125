/*
 * Copies every file under a "patch" folder beside the entry assembly into the extracted data
 * directory, keeping relative paths and overwriting existing files. A null or empty argument or a
 * missing patch folder makes it a no-op.
 */
using System;
using System.IO;
using System.Reflection;

namespace SgbPatchOverlay
{
    public static class Loader
    {
        public static void Apply(string extractedDataDirectory)
        {
            if (string.IsNullOrEmpty(extractedDataDirectory))
            {
                return;
            }

            string managedDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string patchRoot = Path.Combine(managedDirectory, "patch");
            if (!Directory.Exists(patchRoot))
            {
                return;
            }

            string data = Path.GetFullPath(extractedDataDirectory);
            // The trailing separator makes the prefix check reject sibling folders, such as
            // "data2" when the data folder is "data".
            string dataPrefix = data.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            foreach (string file in Directory.GetFiles(patchRoot, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(patchRoot.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string target = Path.GetFullPath(Path.Combine(dataPrefix, relative));
                // A target that resolves outside the data directory aborts the run, and files
                // copied before it stay in place.
                if (!target.StartsWith(dataPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidDataException("Invalid patch path: " + relative);
                }

                string parent = Path.GetDirectoryName(target);
                if (!Directory.Exists(parent))
                {
                    Directory.CreateDirectory(parent);
                }

                File.Copy(file, target, true);
            }
        }
    }
}
