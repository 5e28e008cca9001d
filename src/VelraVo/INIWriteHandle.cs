using System;
using System.Collections.Generic;
using System.IO;

namespace VelraVo
{
    /// <summary>
    /// Writes values into an INI file in the form INIReadHandle reads, creating the file and the
    /// section as needed.
    /// </summary>
    public class INIWriteHandle
    {
        private string iniPath;

        public INIWriteHandle(string path)
        {
            iniPath = path;
        }

        /// <summary>
        /// Replaces the key's value in the section, or adds the key at the end of the section.
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = File.Exists(iniPath) ? new List<string>(File.ReadAllLines(iniPath)) : new List<string>();
            int sectionLine = -1;
            int insertAt = lines.Count;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    if (sectionLine > -1)
                    {
                        insertAt = i;
                        break;
                    }
                    if (INIReadHandle.IsSection(line, section))
                    {
                        sectionLine = i;
                    }
                }
                else if (sectionLine > -1)
                {
                    int index = line.IndexOf('=');
                    if (index > -1 && line.Substring(0, index).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(iniPath, lines);
                        return;
                    }
                }
            }

            if (sectionLine == -1)
            {
                sectionLine = lines.Count;
                lines.Add("[" + section + "]");
                insertAt = lines.Count;
            }
            // New keys go after the section's last non-blank line.
            while (insertAt > sectionLine + 1 && lines[insertAt - 1].Trim().Length == 0)
            {
                insertAt--;
            }
            lines.Insert(insertAt, key + "=" + value);
            File.WriteAllLines(iniPath, lines);
        }
    }
}
