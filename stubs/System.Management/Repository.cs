// Stand-in for WMI (Windows Management Instrumentation): the instances come from a repository
// file instead of the Windows management service.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    /// <summary>
    /// The file named by the environment variable WMI_REPOSITORY, read once a process. It is INI
    /// text: each [ClassName] header starts one instance of that class and Name=Value lines are
    /// its properties. No file gives no instances.
    /// </summary>
    internal static class Repository
    {
        private static List<ManagementObject> instances;
        private static readonly object _lock = new object();

        public static List<ManagementObject> Instances
        {
            get
            {
                lock (_lock)
                {
                    if (instances == null)
                    {
                        instances = Load(Environment.GetEnvironmentVariable("WMI_REPOSITORY"));
                    }
                    return instances;
                }
            }
        }

        private static List<ManagementObject> Load(string path)
        {
            List<ManagementObject> list = new List<ManagementObject>();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return list;
            }
            ManagementObject current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = new ManagementObject(line.Substring(1, line.Length - 2).Trim());
                    list.Add(current);
                    continue;
                }
                int index = line.IndexOf('=');
                if (current != null && index > 0)
                {
                    current.Values[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }
            return list;
        }
    }
}
