/*
 * Checks whether a piece of software is installed and at which version, each way writing to the
 * log through CommonFunc.ShowLogMsg. Hotfixes are looked up through a WMI query. Desktop software
 * is found by reading a registry key. Store apps are found by scanning folder names. The desktop
 * and store checks return a bool and report a mismatch through the caller's errorFlag, set to 2,
 * and through an errorString out parameter. Software_Desktop_Check gets its value from
 * Software_Desktop_Installed_Version. CompareVersion is separate and orders two dotted version
 * strings numerically.
 */
using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;

namespace VelraVo
{
    public class VersionCheckFunction
    {
        /// <summary>
        /// Check whether the specified Hotfix is installed
        /// </summary>
        /// <param name="KBNumber"></param>
        /// <returns></returns>
        public static bool HotfixCheck(string KBNumber)
        {
            CommonFunc.ShowLogMsg("InstFunction", "HotfixCheck", "Hotfix Check Executing", false, "");
            try
            {
                // Each Win32_QuickFixEngineering row is one installed update, and its HotFixID is
                // compared to KBNumber ignoring case.
                String query = "SELECT * FROM Win32_QuickFixEngineering";
                // The using blocks dispose the searcher and the result collection on every exit,
                // including the early return on a match.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", query))
                using (ManagementObjectCollection objs = searcher.Get())
                {
                    CommonFunc.ShowLogMsg("InstFunction", "HotfixCheck", "Win32_QuickFixEngineering Count : " + objs.Count, false, "");
                    foreach (ManagementObject result in objs)
                    {
                        // Rows with no HotFixID are skipped so that ToString is never called on
                        // null.
                        if (result["HotFixID"] != null)
                        {
                            CommonFunc.ShowLogMsg("InstFunction", "HotfixCheck", "HotFixID : " + result["HotFixID"].ToString(), false, "");
                            if (result["HotFixID"].ToString().Equals(KBNumber, StringComparison.OrdinalIgnoreCase))
                            {
                                CommonFunc.ShowLogMsg("InstFunction", "HotfixCheck", "Hotfix Check Successful Execution", false, "");
                                return true;
                            }
                        }
                    }
                }
            }
            catch (ManagementException e)
            {
                // Only ManagementException is caught here. It leads to the same false result as
                // "not found", so callers cannot tell the two apart. Any other exception reaches
                // the caller.
                CommonFunc.ShowLogMsg("InstFunction", "HotfixCheck", "[Error]An error occurred while querying for WMI data: " + e.Message, false, "");
            }
            return false;
        }

        /// <summary>
        /// Confirming the version of Software Desktop
        /// </summary>
        /// <param name="versionRegKey"></param>
        /// <returns></returns>
        public static string Software_Desktop_Installed_Version(String versionRegKey)
        {
            CommonFunc.ShowLogMsg("ZendeTro_Function", "Software_Desktop_Installed_Version", "versionRegKey : " + versionRegKey, false, "");
            // A null or empty key returns null, which is distinct from the "" returned when the
            // key has a value in neither registry read.
            if (versionRegKey == null || versionRegKey.Equals(""))
            {
                return null;
            }
            String installedVersion = "";

            // Both reads run before either result is checked: one through a ModifyRegistry built
            // with 32, one with 64.
            ModifyRegistry registry32 = new ModifyRegistry(32);
            String versionNum32 = registry32.ReadFromKeyPath(versionRegKey);

            ModifyRegistry registry64 = new ModifyRegistry(64);
            String versionNum64 = registry64.ReadFromKeyPath(versionRegKey);
            // The 32 read takes precedence. The 64 read is used only when the 32 one is empty, so
            // two differing values are never compared.
            if (!versionNum32.Equals(""))
            {
                installedVersion = versionNum32;
                CommonFunc.ShowLogMsg("ZendeTro_Function", "Software_Desktop_Installed_Version", "Installed Version from 32bit : " + versionNum32, false, "");
            }
            else if (!versionNum64.Equals(""))
            {
                installedVersion = versionNum64;
                CommonFunc.ShowLogMsg("ZendeTro_Function", "Software_Desktop_Installed_Version", "Installed Version from 64bit : " + versionNum64, false, "");
            }
            // Returns "" when both reads were empty.
            return installedVersion;
        }

        /// <summary>
        /// Software Desktop Installed check
        /// </summary>
        /// <param name="versionRegKey"></param>
        /// <param name="version"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorString"></param>
        /// <returns></returns>
        public static bool Software_Desktop_Check(String versionRegKey, String version, ref int errorFlag, out String errorString)
        {
            CommonFunc.ShowLogMsg("ZendeTro_Function", "Software_Desktop_Check", "Software Desktop Version Check Executing. versionRegKey : " + versionRegKey + " version : " + version, false, "");
            errorString = "";

            // 현재 설치된 version정보를 읽어온다.
            String installedVersion = Software_Desktop_Installed_Version(versionRegKey);
            // Covers both the null from an empty key and the "" from a key with no value.
            // errorFlag is left as the caller passed it.
            if (installedVersion == null || installedVersion.Equals(""))
            {
                errorString = "This item does not install successfully. No registry information.";
                return false;
            }
            // The installed string goes through CommonFunc.SplitToInt first, and the result is
            // then compared to version as text, ignoring case. So version must be in the form that
            // call produces, and this is not a numeric comparison.
            installedVersion = CommonFunc.SplitToInt(installedVersion);
            CommonFunc.ShowLogMsg("ZendeTro_Function", "Software_Desktop_Check", "Installation information is not correct. Registry Version Convert version : " + installedVersion + " AP Version : " + version, false, "");
            if (installedVersion.Equals(version, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else
            {
                // errorFlag is written only on a version mismatch, because it is passed by ref and
                // keeps its prior value on every other path.
                errorFlag = 2;
                errorString = "Installation information is not correct. Installed : " + installedVersion + ", Item : " + version;
                return false;
            }
        }

        /// <summary>
        /// Software store app installed check
        /// </summary>
        /// <param name="APPID"></param>
        /// <param name="version"></param>
        /// <param name="OSPlatform"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorString"></param>
        /// <returns></returns>
        public static bool Software_StoreApp_Check(String APPID, String version, String OSPlatform, ref int errorFlag, out String errorString)
        {
            CommonFunc.ShowLogMsg("ZendeTro_Function", "Software_StoreApp_Check", "Software StoreApp Check Executing. APPID : " + APPID + " version : " + version + " OSPlatform : " + OSPlatform, false, "");
            errorString = "";

            DirectoryInfo appsDirectory = new DirectoryInfo(FilePath.StoreAppDir);
            // Spaces are removed from the ID before matching, so "Foo App" is searched as
            // "FooApp".
            String appID = APPID.Replace(" ", "");
            if (appsDirectory.Exists)
            {
                foreach (DirectoryInfo directory in appsDirectory.GetDirectories())
                {
                    // With ID "FooApp" and version "1.0", folders are searched for "FooApp_1.0_"
                    // anywhere in the name, ignoring case.
                    String searchDirectory = appID + "_" + version + "_";
                    if (directory.Name.IndexOf(searchDirectory, StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        CommonFunc.ShowLogMsg("ZendeTro_Function", "Software_StoreApp_Check", "StoreAppDir Path : " + directory.Name + " Exists.", false, "");
                        // The first folder that matches the ID and version ends the search with
                        // true.
                        return true;
                    }
                    else if (directory.Name.IndexOf(appID, StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        // A folder that carries the ID but not this version records a mismatch and
                        // the loop goes on. If a later folder matches, true is returned with this
                        // errorString and errorFlag still set, and with several mismatches the
                        // last one seen is kept.
                        errorString = "Installation information is not correct. Installed : " + directory.Name + ", Item : " + version;
                        errorFlag = 2;
                    }

                }
            }
            else
            {
                // A missing apps directory yields false with errorString empty and errorFlag
                // untouched.
                CommonFunc.ShowLogMsg("ZendeTro_Function", "Software_StoreApp_Check", "StoreAppDir Path : " + appsDirectory.FullName + " does not Exists.", false, "");
            }

            return false;


        }

        /// <summary>
        /// Compares dotted components as integers. It returns 0 when equal, 1 when the installed
        /// version is newer or INI_Version is empty, -2 when the installed version is older, and -1
        /// when Installed_Version is empty or a component fails to parse.
        /// </summary>
        public static int CompareVersion(String INI_Version, String Installed_Version, char split)
        {
            if (Installed_Version == null || Installed_Version.Equals(""))
            {
                CommonFunc.ShowLogMsg("ZendeTro_Function", "CompareVersion", "Installed_Version Null", false, "");
                return -1; // exception
            }
            if (INI_Version == null || INI_Version.Equals(""))
            {
                CommonFunc.ShowLogMsg("ZendeTro_Function", "CompareVersion", "INI_Version Null", false, "");
                return 1;
            }
            String[] INI_VersionSplit = INI_Version.Split(split);
            String[] Installed_VersionSplit = Installed_Version.Split(split);
            try
            {
                int i = 0;
                while (true)
                {
                    // Components are parsed as numbers, so "1.10" ranks above "1.9", the opposite
                    // of a text comparison.
                    if (int.Parse(INI_VersionSplit[i]) > int.Parse(Installed_VersionSplit[i]))
                    {
                        CommonFunc.ShowLogMsg("ZendeTro_Function", "CompareVersion", "Installed_Version : " + Installed_Version + " < INI_Version : " + INI_Version, false, "");
                        return -2; // Lower Version Installed
                    }
                    else if (int.Parse(INI_VersionSplit[i]) < int.Parse(Installed_VersionSplit[i]))
                    {
                        CommonFunc.ShowLogMsg("ZendeTro_Function", "CompareVersion", "Installed_Version : " + Installed_Version + " > INI_Version : " + INI_Version, false, "");
                        return 1;
                    }
                    // The index advances only while both arrays have a next component, so it never
                    // runs past either one.
                    if (INI_VersionSplit.Length > i + 1 && Installed_VersionSplit.Length > i + 1)
                    {
                        i++;
                        continue;
                    }
                    else
                        break;
                }
                // When the shared components are equal, the longer string counts as greater. For
                // INI "1.2.0" and installed "1.2", the loop breaks with i at 1, INI has 3 parts
                // against 2, and -2 is returned even though the extra part is 0.
                if (INI_VersionSplit.Length > i + 1)
                {
                    CommonFunc.ShowLogMsg("ZendeTro_Function", "CompareVersion", "Installed_Version : " + Installed_Version + " < INI_Version : " + INI_Version, false, "");
                    return -2;
                }
                else if (Installed_VersionSplit.Length > i + 1)
                {
                    CommonFunc.ShowLogMsg("ZendeTro_Function", "CompareVersion", "Installed_Version : " + Installed_Version + " > INI_Version : " + INI_Version, false, "");
                    return 1;
                }
                else
                {
                    CommonFunc.ShowLogMsg("ZendeTro_Function", "CompareVersion", "Installed_Version : " + Installed_Version + " == INI_Version : " + INI_Version, false, "");
                    return 0;
                }
            }
            catch (Exception e)
            {
                // int.Parse throws on a non-numeric or empty component, as in "1..2" or "1.2a",
                // and on values beyond int range. Either way the result is -1.
                CommonFunc.ShowLogMsg("ZendeTro_Function", "CompareVersion", "Installed_Version : " + Installed_Version + "  INI_Version : " + INI_Version, false, "");
                CommonFunc.ShowLogMsg("ZendeTro_Function", "CompareVersion", "[Alert]Exception Message : " + e.Message, false, "");
                return -1;
            }
        }
    }
}
