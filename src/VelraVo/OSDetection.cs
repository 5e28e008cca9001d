using System;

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

        /// <summary>
        /// The value of CurrentVersion, "" when it is missing.
        /// </summary>
        private static string ReadCurrentVersion(string name)
        {
            return new ModifyRegistry(64).ReadFromKeyPath(CurrentVersionKey + "\\" + name);
        }

        /// <summary>
        /// "major.minor", e.g. "10.0", from CurrentMajorVersionNumber and CurrentMinorVersionNumber,
        /// or CurrentVersion where those are missing; "" when unknown.
        /// </summary>
        public static string GetOSVersionNumber()
        {
            string major = ReadCurrentVersion("CurrentMajorVersionNumber");
            string minor = ReadCurrentVersion("CurrentMinorVersionNumber");
            if (!major.Equals("") && !minor.Equals(""))
            {
                return major + "." + minor;
            }
            return ReadCurrentVersion("CurrentVersion");
        }

        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public static string GetOSUBR()
        {
            return ReadCurrentVersion("UBR");
        }

        public static string GetOSCurrentBuildNumber()
        {
            return ReadCurrentVersion("CurrentBuildNumber");
        }

        public static bool IsCloud
        {
            get { return ReadCurrentVersion("EditionID").IndexOf("Cloud", StringComparison.OrdinalIgnoreCase) >= 0; }
        }
    }
}
