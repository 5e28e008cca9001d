using System;
using System.Collections.Generic;
using System.IO;

namespace VelraVo
{
    /// <summary>
    /// Reads an INI file with GetPrivateProfileString's rules: section and key names match
    /// ignoring case, the first match wins, names and values are trimmed and a value in matching
    /// quotes loses them.
    /// </summary>
    public class INIReadHandle
    {
        private string iniPath;

        /// <summary>
        /// Returns false when the file does not exist.
        /// </summary>
        public bool SetReadInIPath(string path)
        {
            if (!File.Exists(path))
            {
                CommonFunc.ShowLogMsg("INIReadHandle", "SetReadInIPath", "INI File : " + path + " does not Exist.", false, "");
                return false;
            }
            iniPath = path;
            return true;
        }

        /// <summary>
        /// Whether the trimmed line is the header "[section]", the name matched ignoring case.
        /// </summary>
        internal static bool IsSection(string line, string section)
        {
            int end = line.IndexOf(']');
            return (end > 0 ? line.Substring(1, end - 1) : line.Substring(1)).Trim().Equals(section, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A missing value reads as "". A null key reads the key names of the section, separated
        /// by '\0', so "" means the section is absent or empty.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            List<string> keys = new List<string>();
            bool inSection = false;
            bool sectionFound = false;
            foreach (string rawLine in File.ReadAllLines(iniPath))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("["))
                {
                    if (sectionFound && inSection)
                    {
                        break;
                    }
                    inSection = IsSection(line, section);
                    sectionFound |= inSection;
                    continue;
                }
                if (!inSection || line.Length == 0 || line.StartsWith(";"))
                {
                    continue;
                }
                int index = line.IndexOf('=');
                string lineKey = (index > -1 ? line.Substring(0, index) : line).Trim();
                if (key == null)
                {
                    keys.Add(lineKey);
                }
                else if (index > -1 && lineKey.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    string value = line.Substring(index + 1).Trim();
                    if (value.Length > 1 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                    {
                        value = value.Substring(1, value.Length - 2);
                    }
                    return value;
                }
            }
            return string.Join("\0", keys);
        }
    }
}
