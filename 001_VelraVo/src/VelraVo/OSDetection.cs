using System;
using Microsoft.Win32;

namespace VelraVo
{
    /// <summary>
    /// The running Windows as HKLM\SOFTWARE\Microsoft\Windows NT\CurrentVersion describes it, and
    /// the OS tag that the install INI gives for it.
    /// </summary>
    public class OSDetection
    {
        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        public string OSVersion;
        public string OSPlatform;
        public string OSBuild;

        public OSDetection(string osVersion)
        {
            OSVersion = osVersion;
            OSPlatform = Is64Bit() ? "64" : "32";
        }

        private static object ReadCurrentVersion(string name)
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(CurrentVersionKey))
            {
                return key == null ? null : key.GetValue(name);
            }
        }

        /// <summary>
        /// "major.minor", e.g. "10.0", from CurrentMajorVersionNumber and CurrentMinorVersionNumber,
        /// or CurrentVersion where those are missing; "" when unknown.
        /// </summary>
        public static string GetOSVersionNumber()
        {
            object major = ReadCurrentVersion("CurrentMajorVersionNumber");
            object minor = ReadCurrentVersion("CurrentMinorVersionNumber");
            if (major != null && minor != null)
            {
                return major + "." + minor;
            }
            object version = ReadCurrentVersion("CurrentVersion");
            return version == null ? "" : version.ToString();
        }

        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public static string GetOSUBR()
        {
            object ubr = ReadCurrentVersion("UBR");
            return ubr == null ? "" : ubr.ToString();
        }

        public static string GetOSCurrentBuildNumber()
        {
            object build = ReadCurrentVersion("CurrentBuildNumber");
            return build == null ? "" : build.ToString();
        }

        public static bool IsCloud
        {
            get
            {
                object edition = ReadCurrentVersion("EditionID");
                return edition != null && edition.ToString().IndexOf("Cloud", StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }
    }
}
