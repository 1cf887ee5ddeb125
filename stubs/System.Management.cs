// Stand-in for the framework's System.Management: WMI is a Windows service, and Mono's
// System.Management throws NotImplementedException. It answers the five Win32_ classes that
// SystemInfo asks for from this machine: /etc/os-release, /proc/meminfo, /proc/cpuinfo and lscpu,
// the primary screen, lspci, and /proc/asound/cards.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace System.Management
{
    public class ManagementClass
    {
        readonly string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            var instances = new ManagementObjectCollection();
            // A class name not handled here gives an empty collection in this stub, unlike WMI,
            // which throws a ManagementException for a class it does not know.
            switch (this.path)
            {
                case "Win32_OperatingSystem":
                    // TotalVisibleMemorySize is a string of kilobytes here, where WMI gives an
                    // unsigned 64-bit number of kilobytes.
                    instances.Add(new ManagementObject(
                        "Caption", Records(File.ReadAllText("/etc/os-release"), '=')[0]["PRETTY_NAME"].Trim('"'),
                        "TotalVisibleMemorySize", Records(File.ReadAllText("/proc/meminfo"), ':')[0]["MemTotal"].Replace(" kB", "")));
                    break;
                case "Win32_Processor":
                    var lscpu = Records(Run("lscpu", ""), ':')[0];
                    foreach (var processor in Records(File.ReadAllText("/proc/cpuinfo"), ':'))
                    {
                        string name;
                        if (processor.ContainsKey("processor"))
                        {
                            // Arm machines have no "model name" in /proc/cpuinfo; lscpu names them.
                            instances.Add(new ManagementObject(
                                "Name", processor.TryGetValue("model name", out name) ? name : lscpu["Model name"],
                                "Description", lscpu["Architecture"]));
                        }
                    }
                    break;
                case "Win32_DisplayConfiguration":
                    var screen = Screen.PrimaryScreen;
                    instances.Add(new ManagementObject(
                        "PelsWidth", screen.Bounds.Width,
                        "PelsHeight", screen.Bounds.Height,
                        "BitsPerPel", screen.BitsPerPixel));
                    break;
                case "Win32_VideoController":
                    foreach (Match device in Regex.Matches(Run("lspci", "-mm"), "^\\S+ \"(VGA compatible controller|3D controller|Display controller)\" \"([^\"]*)\" \"([^\"]*)\"", RegexOptions.Multiline))
                    {
                        instances.Add(new ManagementObject("Caption", device.Groups[2].Value + " " + device.Groups[3].Value));
                    }
                    break;
                case "Win32_SoundDevice":
                    if (File.Exists("/proc/asound/cards"))
                    {
                        // " 0 [PCH            ]: HDA-Intel - HDA Intel PCH" names card 0 "HDA Intel PCH".
                        foreach (Match card in Regex.Matches(File.ReadAllText("/proc/asound/cards"), @"^ *\d+ \[.*?\]: .*? - (.*)$", RegexOptions.Multiline))
                        {
                            instances.Add(new ManagementObject("Caption", card.Groups[1].Value.Trim()));
                        }
                    }
                    break;
            }
            return instances;
        }

        /// <summary>
        /// Reads "key : value" lines into one record per block of lines; blank lines part the blocks.
        /// </summary>
        static List<Dictionary<string, string>> Records(string text, char separator)
        {
            var records = new List<Dictionary<string, string>> { new Dictionary<string, string>() };
            foreach (var line in text.Split('\n'))
            {
                var at = line.IndexOf(separator);
                if (line.Trim().Length == 0 && records[records.Count - 1].Count > 0)
                {
                    records.Add(new Dictionary<string, string>());
                }
                else if (at > 0)
                {
                    records[records.Count - 1][line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
                }
            }
            return records;
        }

        static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            // Untranslated field names, so "Model name" reads the same in every locale.
            start.EnvironmentVariables["LC_ALL"] = "C";
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        public List<PropertyData> Properties { get; } = new List<PropertyData>();

        internal ManagementObject(params object[] namesAndValues)
        {
            for (var i = 0; i < namesAndValues.Length; i += 2)
            {
                this.Properties.Add(new PropertyData { Name = (string)namesAndValues[i], Value = namesAndValues[i + 1] });
            }
        }
    }

    public class PropertyData
    {
        public string Name { get; internal set; }
        public object Value { get; internal set; }
    }
}
