/*
 * Reads installer settings from INI files and decides whether the running system may use the
 * driver disc. INIProperty_ScdInst reads the "ScdInst" section: the entry named by the caller's
 * start key, plus two switches that turn off OS and model checking. Run_DriverCD_Check_Exec needs
 * that object to decide which checks to skip. It compares the "Driver_CD" OS version, system type
 * and model values, read once by the constructor, against the detected system in Property_Inst.
 * INIProperty_OS_Tag adds static single-key lookups and resolves the OS build once, storing it on
 * the OSDetection object.
 */
using System;
using VelraVo;

namespace InstClassLibrary
{
    public class INIProperty_DriverCD
    {
        /// <summary>
        /// Starts true and is cleared only when Platform equals "Tablet" in any letter case. The
        /// other flags start false and are set only by an exact case-insensitive match.
        /// </summary>
        public bool bAudioBugFix = true;
        public bool bDCDSupportCloud;
        public bool bFeaturePC;
        public bool bInstallIcon;
        public bool bIgnoreBSOD;

        /// <summary>
        /// These raw strings are kept for Run_DriverCD_Check_Exec. OS_VERSION and Model hold
        /// comma-separated lists.
        /// </summary>
        private string INI_OS_VERSION;
        private string INI_Model;
        private string INI_System_Type;

        /// <summary>
        /// Only reads and logs values; no check fails here. For example, FeaturePC "true" or "TRUE"
        /// sets bFeaturePC, while "1" or "yes" leaves it false.
        /// </summary>
        public INIProperty_DriverCD(INIReadHandle InstINI)
        {
            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "INIProperty_DriverCD", "Reading DriverCD Information", true);

            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "INIProperty_DriverCD", "INIProperty_DriverCD Executing");

            INI_OS_VERSION = InstINI.IniReadValue("Driver_CD", "OS_VERSION");
            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "INIProperty_DriverCD", "INI_OS_VERSION : " + INI_OS_VERSION);

            INI_System_Type = InstINI.IniReadValue("Driver_CD", "System_Type");
            CommonFunc.ShowLogMsg("ZendeTro_INIProperty_DriverCD", "ZendeTro_INIProperty_DriverCD", "INI_System_Type : " + INI_System_Type);

            INI_Model = InstINI.IniReadValue("Driver_CD", "Model");
            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "INIProperty_DriverCD", "INI_Model : " + INI_Model);

            string INI_Platform = InstINI.IniReadValue("Driver_CD", "Platform");
            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "INIProperty_DriverCD", "Platform : " + INI_Platform);
            if (INI_Platform.Equals("Tablet", StringComparison.OrdinalIgnoreCase))
            {
                bAudioBugFix = false;
            }

            string INI_Cloud = InstINI.IniReadValue("Driver_CD", "OS_Edition");
            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "INI_Cloud", "OS_Edition : " + INI_Cloud);
            // OS_Edition must be exactly "Cloud", ignoring case. "Cloud Edition" does not set the
            // flag.
            if (INI_Cloud.Equals("Cloud", StringComparison.OrdinalIgnoreCase))
            {
                bDCDSupportCloud = true;
            }

            string INI_FeaturePC = InstINI.IniReadValue("Driver_CD", "FeaturePC");
            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "INIProperty_DriverCD", "FeaturePC : " + INI_FeaturePC);
            if (INI_FeaturePC.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
            {
                bFeaturePC = true;
            }

            string INI_InstallIcon = InstINI.IniReadValue("Driver_CD", "InstallIcon");
            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "INIProperty_DriverCD", "InstallIcon : " + INI_InstallIcon);
            if (INI_InstallIcon.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
            {
                bInstallIcon = true;
            }

            string INI_IgnoreBSOD = InstINI.IniReadValue("Driver_CD", "IgnoreBSOD");
            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "INIProperty_DriverCD", "IgnoreBSOD : " + INI_IgnoreBSOD);
            if (INI_IgnoreBSOD.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
            {
                bIgnoreBSOD = true;
            }
        }

        /// <summary>
        /// Runs checks in a fixed order: OS version list, then non-empty System_Type, then bitness,
        /// then model. It logs and returns false at the first failure. It returns true when every
        /// enabled check passes, including when SIP switches off both groups.
        /// </summary>
        public bool Run_DriverCD_Check_Exec(Property_Inst IP, INIProperty_ScdInst SIP)
        {

            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_DriverCD_Check_Exec", "Detecting DriverCD Environment", true);
            CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_DriverCD_Check_Exec", "Run_DriverCD_Check_Exec Executing");


            if (!SIP.bIgnoreOSChecking)
            {
                // An empty OS_VERSION is an error only while OS checking is enabled. With
                // AsIgnoreOS set, it is never looked at.
                if (INI_OS_VERSION.Equals(""))
                {
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_DriverCD_Check_Exec", "[Error] INI_OS_VERSION Empty ", true);
                    return false;
                }
                CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_DriverCD_Check_Exec", "OS_VERSION : " + INI_OS_VERSION + ", System OS : " + IP.OS.OSVersion);
                // Split keeps any spaces around each entry, so "10, 11" gives the entries "10" and
                // " 11".
                if (!CommonFunc.StringMatchList(INI_OS_VERSION.Split(','), IP.OS.OSVersion))
                {
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_DriverCD_Check_Exec", "Driver CD OS Version does not support.", true);
                    return false;
                }
                if (string.IsNullOrEmpty(INI_System_Type))
                {
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_INIStage_Data_Check", "[Error] INI_System_Type Empty. ", true);
                    return false;
                }
                // This is a substring test, so "32,64" or "x86_32" accepts a 32-bit OS. An
                // OSPlatform value other than "32" or "64" passes both bitness tests.
                if (IP.OS.OSPlatform.Equals("32") && INI_System_Type.IndexOf("32") == -1)
                {
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_INIStage_Environment_Check", "[Error]OS Platform does not support. System_Type : " + INI_System_Type + ", Win OS : " + IP.OS.OSPlatform);
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_INIStage_Environment_Check", "OS Platform does not support.", true);
                    return false;
                }
                if (IP.OS.OSPlatform.Equals("64") && INI_System_Type.IndexOf("64") == -1)
                {
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_INIStage_Environment_Check", "[Error]OS Platform does not support. System_Type : " + INI_System_Type + ", Win OS : " + IP.OS.OSPlatform);
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_INIStage_Environment_Check", "OS Platform does not support.", true);
                    return false;
                }

                CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_INIStage_Environment_Check", "OS Platform Successful Checked.");
            }

            // Model checking is independent of OS checking. It still runs when the OS block was
            // skipped, and the reverse holds too.
            if (!SIP.bIgnoreModelChecking)
            {
                if (INI_Model.Equals(""))
                {
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_DriverCD_Check_Exec", "[Error] INI_Model Empty ", true);
                    return false;
                }
                CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_DriverCD_Check_Exec", "INI_Model : " + INI_Model + ", System Model : " + IP.ModelName);
                // The model is matched against the comma-split list in the same way as the OS
                // version.
                if (!CommonFunc.StringMatchList(INI_Model.Split(','), IP.ModelName))
                {
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_DriverCD_Check_Exec", "[Error] Driver CD Model does not support. INI Model : " + INI_Model + " System : " + IP.ModelName);
                    CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_DriverCD_Check_Exec", " Driver CD Model does not support.", true);
                    return false;
                }
                CommonFunc.ShowLogMsg("INIProperty_DriverCD", "Run_INIStage_Environment_Check", "Driver CD Model Successful Checked.");
            }
            return true;
        }



    }

    public class INIProperty_OS_Tag
    {

        /// <summary>
        /// Returns the value of key OSTag in the "OS_Language_Tag" section and logs it.
        /// </summary>
        public static string GetOS_Language_Tag(INIReadHandle InstINI, string OSTag)
        {
            string OS = InstINI.IniReadValue("OS_Language_Tag", OSTag);
            CommonFunc.ShowLogMsg("INIProperty_OS_Language_Tag", "INIProperty_OS_Language_Tag", OSTag + " : " + OS);

            return OS;
        }

        /// <summary>
        /// Reads key TagName from the "Info" section of whatever file InstINI points at.
        /// </summary>
        public static string GetOS_Info_Tag(INIReadHandle InstINI, string TagName)
        {
            string OSName = InstINI.IniReadValue("Info", TagName);
            CommonFunc.ShowLogMsg("INIProperty_OS_Language_Tag", "GetOS_Info_Tag", TagName + " : " + OSName);

            return OSName;
        }

        /// <summary>
        /// Fills OS.OSBuild lazily: only a null value triggers a lookup. The lookup reads
        /// ServicePackName from the OS info file. If that file cannot be opened or the value is
        /// empty, "RTM" is stored instead. Because the result is written back to OS, later calls
        /// return the cached value without reading the file again.
        /// </summary>
        public static string GetOSBuild(OSDetection OS)
        {
            if (OS.OSBuild == null)
            {
                INIReadHandle OSDec_INI = new INIReadHandle();
                if (OSDec_INI.SetReadInIPath(InstFilePath.OSInfoINI))
                {
                    OS.OSBuild = GetOS_Info_Tag(OSDec_INI, "ServicePackName");
                }

                if (OS.OSBuild == null || OS.OSBuild.Equals(""))
                {
                    OS.OSBuild = "RTM";
                }

            }
            return OS.OSBuild;
        }
    }

    public class INIProperty_ScdInst
    {
     
        /// <summary>
        /// Holds the value of the key named by IP.AsStartINIKey. Run_INIProperty_ScdInst_Check_Exec
        /// requires it to be non-empty.
        /// </summary>
        public string INI_ScdInst;
        public bool bIgnoreOSChecking;
        public bool bIgnoreModelChecking;

        public INIProperty_ScdInst(INIReadHandle InstINI, Property_Inst IP)
        {
            CommonFunc.ShowLogMsg("INIProperty_ScdInst", "INIProperty_ScdInst", "Reading DriverCD Setting", true);


                // The key name is not fixed: it comes from the install properties, so different
                // start keys select different entries in the same section.
                INI_ScdInst = InstINI.IniReadValue("ScdInst",IP.AsStartINIKey);
                CommonFunc.ShowLogMsg("INIProperty_ScdInst", "INIProperty_ScdInst", "ScdInst : " + INI_ScdInst);


                string INI_AsIgnoreOS = InstINI.IniReadValue("ScdInst", "AsIgnoreOS");
                CommonFunc.ShowLogMsg("INIProperty_ScdInst", "INIProperty_ScdInst", "INI_AsIgnoreOS : " + INI_AsIgnoreOS);
                // Only the exact string "1" enables the bypass; "true" or "yes" leaves OS checking
                // on.
                if (INI_AsIgnoreOS.Equals("1"))
                {
                    bIgnoreOSChecking = true;
                }

                string INI_AsIgnoreModel = InstINI.IniReadValue("ScdInst", "AsIgnoreModel");
                CommonFunc.ShowLogMsg("INIProperty_ScdInst", "INIProperty_ScdInst", "INI_AsIgnoreModel : " + INI_AsIgnoreModel);
                // Same rule for the model bypass: only "1" sets bIgnoreModelChecking.
                if (INI_AsIgnoreModel.Equals("1"))
                {
                    bIgnoreModelChecking = true;
                }

        }


        /// <summary>
        /// Passes only when the start-key entry in the ScdInst section had a non-empty value. The
        /// two ignore flags play no part here.
        /// </summary>
        public bool Run_INIProperty_ScdInst_Check_Exec()
        {
            CommonFunc.ShowLogMsg("INIProperty_ScdInst", "Run_INIProperty_ScdInst_Check_Exec", "Run_INIProperty_ScdInst_Check_Exec Executing");

            if (INI_ScdInst.Equals(""))
            {
                CommonFunc.ShowLogMsg("INIProperty_ScdInst", "Run_INIProperty_ScdInst_Check_Exec", "[Error] INI_ScdInst Empty. ");
                return false;
            }

            return true;
        }
    }
}
