/*
 * Loads one numbered stage section of an installer INI file into public fields, then offers the
 * checks that decide whether that stage should run. The constructor reads each key of the section
 * "Stage N" and writes most values to both the item info file and the log. It splits the install
 * and uninstall command lines into folder, file name and parameters. It builds the stage's base
 * folder from the patch folder for stage 499, or otherwise from the SCDINST folder plus AsName.
 * The Run_INIStage_* methods then work from these fields and from host data passed in, so they
 * need an instance whose StageExist is true.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Inst_ClassLibrary;
using VelraVo;

namespace InstClassLibrary
{
    public class INIProperty_Stage
    {
        #region "Parameter"
        /// <summary>
        /// Set only when the stage number is 499. It turns off the OS edition check, the
        /// already-installed check, and the Type and hotfix validation in Run_INIStage_Data_Check.
        /// </summary>
        public bool Stage499Flag = false;
        //INI-STAGE

        public string INI_AsType;
        /// <summary>
        /// Must contain "32" or "64" to match the host platform in Run_INIStage_Environment_Check,
        /// for example "32,64" to allow both.
        /// </summary>
        public string INI_System_Type;
        /// <summary>
        /// Comma-separated list, matched against the host OS version unless OS checking is ignored.
        /// </summary>
        public string INI_OS_VERSION;

        /// <summary>
        /// Comma-separated list, matched against IP.ModelName unless model checking is ignored.
        /// </summary>
        public string INI_Model;

        /// <summary>
        /// Together with INI_Type, these are compared with the FP.Installed_* values to detect that
        /// the same item is already installed.
        /// </summary>
        public string INI_APP_Name = "";
        public string INI_Vendor = "";

        /// <summary>
        /// Names the sub-folder of the SCDINST folder that forms this stage's base folder, for
        /// every stage except 499.
        /// </summary>
        public string INI_AsName;
        /// <summary>
        /// Expected form: "relative folder\file" optionally followed by "%%" and the parameters;
        /// the constructor splits it into FileName, FileParam and InstallFilePath.
        /// </summary>
        public string INI_AsCmd;
        public string INI_Type;
        public string INI_APPID;

        /// <summary>
        /// FileName is the last backslash-separated part of AsCmd before "%%"; FileParam is
        /// everything after the first "%%", or "" when there is none.
        /// </summary>
        public string FileName;
        public string FileParam;

        /// <summary>
        /// Kept as read; this class does not parse it.
        /// </summary>
        public string INI_Wait_Time;

        /// <summary>
        /// Required for Hotfix stages by Run_INIStage_Data_Check, which also prefixes it with "KB"
        /// when missing.
        /// </summary>
        public string INI_Version_Path;
        /// <summary>
        /// Holds the CommonFunc.SplitToInt form of the Version key; it stays null when the key is
        /// empty.
        /// </summary>
        public string INI_Version;

        /// <summary>
        /// For hotfixes, compared with the host's current build number; Run_INIStage_Data_Check
        /// replaces an empty value with "RTM".
        /// </summary>
        public string INI_OS_Build;
        public string INI_HDIGroup;

        /// <summary>
        /// Holds the relative file name, and only when that file existed under InstallDirPath
        /// during construction; otherwise null.
        /// </summary>
        public string AsPreCheckPath;
        public string AsPostCheckPath;

        /// <summary>
        /// Program names from AsMoreCheckIfRun, AsMoreCheckIfRun_2, AsMoreCheckIfRun_3 and so on. A
        /// zero-length array means none; the field is null only if the constructor stopped early.
        /// </summary>
        public string[] AsMoreCheckIfRunPath;

        /// <summary>
        /// Comma-split and trimmed path lists. They stay null when their key is empty, which makes
        /// the matching check pass.
        /// </summary>
        public string[] INI_AsChkExitList;
        public string[] INI_AsChkRunList;

        /// <summary>
        /// Parallel arrays where slot i belongs to HW_ID_(i+1), Version_(i+1) and Date_(i+1). They
        /// stay null when HW_ID_Quantity is empty or "0".
        /// </summary>
        public string[] HWList;
        public string[] HWVersionList;
        public DateTime[] HWDateList;
        /// <summary>
        /// Each flag becomes true only when its key is exactly "1".
        /// </summary>
        public bool INI_RBTAFTPREFlag = false;
        public bool INI_RBTAFTINSTFlag = false;
        public bool INI_RestartFlag = false;
        public bool INI_RBTAFTUNINSTFlag = false;

        /// <summary>
        /// Parsed from the uninstall command the same way AsCmd is parsed. Both are reset to ""
        /// when the uninstaller file is missing and is not MSIEXEC.EXE.
        /// </summary>
        public string Uninstall_Name = "";
        public string Uninstall_Param = "";
        /// <summary>
        /// True only when the key is exactly "1"; "true" or "yes" leave them false.
        /// </summary>
        public bool INI_ignore_Version_CheckingFlag = false;
        public bool INI_ignore_HW_CheckingFlag = false;
        /// <summary>
        /// True when DesktopIcon equals "true" in any letter case.
        /// </summary>
        public bool INI_DesktopIconFlag = false;
        /// <summary>
        /// True only when AsWay equals "Offline", ignoring case.
        /// </summary>
        public bool INI_AsWay_Flag = false;
        public string INI_AsWay;
        public string INI_DriverType;
        /// <summary>
        /// True means the OR rule (any listed hardware ID present passes); false means AND. It
        /// stays true unless HW_ID_CheckRule holds a value other than "OR".
        /// </summary>
        public bool INI_HW_ID_CheckRuleOR = true;
        public string INI_DriverExtensionID = "";
        /// <summary>
        /// Read only for Hotfix stages and null otherwise. The only code that uses it runs under
        /// the same Hotfix condition.
        /// </summary>
        public string INI_UBR;
        /// <summary>
        /// Searched for the substrings "Cloud" and "Others" by Run_INIStage_check_OSEdtion_Exec.
        /// </summary>
        public string INI_OS_Edition;
        /// <summary>
        /// Filled by IniReadValue_ByKeyOrder, so each list gets at least one entry, which may be
        /// "".
        /// </summary>
        public List<string> INI_ConfigPath = new List<string>();
        public List<string> INI_ConfigFinalPath = new List<string>();

        #region "Stage"
        /// <summary>
        /// Starts true. The constructor sets it false and returns at once when the section is
        /// empty, leaving every other field at its default.
        /// </summary>
        public bool StageExist = true;

        /// <summary>
        /// Used to build the section name "Stage " + StageNumber for every read.
        /// </summary>
        public int StageNumber;
        /// <summary>
        /// Set only through SetFileDirPath and SetInstallDirPath, and read through the properties
        /// below. The install "file" path holds the base folder plus the folder part of AsCmd, not
        /// a file.
        /// </summary>
        private string _installDirPath;
        private string _installFilePath;

        /// <summary>
        /// Stays null when the stage has no uninstall command.
        /// </summary>
        private string _uninstallDirPath;
        #endregion

        #endregion

        #region "New"
        /// <summary>
        /// The order of steps matters. INI_AsName must be read before SetFileDirPath, which builds
        /// InstallDirPath from it. InstallDirPath must be set before the uninstall, AsPreCheck and
        /// AsPostCheck lookups, which combine their paths with it. IP and SIP are used only to pick
        /// the base folder.
        /// </summary>
        public INIProperty_Stage(int num, INIReadHandle InstINI, Property_Inst IP, INIProperty_ScdInst SIP)
        {
            StageNumber = num;
            if (StageNumber == 499)
            {
                Stage499Flag = true;
            }

            // The section is read with a null key, and an empty result is treated as the stage not
            // existing. The constructor returns before DeleteInfo, so an info file left by an
            // earlier stage is kept.
            if (InstINI.IniReadValue("Stage " + StageNumber, null).Equals(""))
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INIProperty_Stage Stage : " + StageNumber + " not exist", false, "");
                StageExist = false;
                return;
            }
            
            // Deletes the info file so the appends below start a new file. Each stage that is
            // found replaces the file, so it describes only the last stage constructed.
            DeleteInfo();

            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INIProperty_Stage Executing" + Environment.NewLine, false, "");

            // The file gets a "[Item N]" header, then one "Key : value" line per key.
            File.AppendAllText(FilePath.ItemInfoFilePath, "[Item " + StageNumber + "]" + Environment.NewLine);

            INI_APP_Name = InstINI.IniReadValue("Stage " + StageNumber, "APP_Name");
            File.AppendAllText(FilePath.ItemInfoFilePath, "APP_Name : " + INI_APP_Name + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_APP_Name : " + INI_APP_Name, false, "");

            INI_Vendor = InstINI.IniReadValue("Stage " + StageNumber, "Vendor");
            File.AppendAllText(FilePath.ItemInfoFilePath, "Vendor : " + INI_Vendor + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "Vendor : " + INI_Vendor, false, "");

            INI_AsType = InstINI.IniReadValue("Stage " + StageNumber, "AsType");
            File.AppendAllText(FilePath.ItemInfoFilePath, "AsType : " + INI_AsType + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsType : " + INI_AsType, false, "");

            INI_System_Type = InstINI.IniReadValue("Stage " + StageNumber, "System_Type");
            File.AppendAllText(FilePath.ItemInfoFilePath, "System_Type : " + INI_System_Type + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_System_Type : " + INI_System_Type, false, "");

            INI_OS_VERSION = InstINI.IniReadValue("Stage " + StageNumber, "OS_VERSION");
            File.AppendAllText(FilePath.ItemInfoFilePath, "OS_VERSION : " + INI_OS_VERSION + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_OS_VERSION : " + INI_OS_VERSION, false, "");

            INI_DriverExtensionID = InstINI.IniReadValue("Stage " + StageNumber, "DriverExtensionID");
            File.AppendAllText(FilePath.ItemInfoFilePath, "DriverExtensionID : " + INI_DriverExtensionID + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_DriverExtensionID : " + INI_DriverExtensionID, false, "");

            INI_OS_Build = InstINI.IniReadValue("Stage " + StageNumber, "OS_Build");
            File.AppendAllText(FilePath.ItemInfoFilePath, "OS_Build : " + INI_OS_Build + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_OS_Build : " + INI_OS_Build, false, "");

            INI_Model = InstINI.IniReadValue("Stage " + StageNumber, "Model");
            File.AppendAllText(FilePath.ItemInfoFilePath, "Model : " + INI_Model + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_Model : " + INI_Model, false, "");

            INI_HDIGroup = InstINI.IniReadValue("Stage " + StageNumber, "HDIGroup");
            File.AppendAllText(FilePath.ItemInfoFilePath, "HDIGroup : " + INI_HDIGroup + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_HDIGroup : " + INI_HDIGroup, false, "");

            INI_APPID = InstINI.IniReadValue("Stage " + StageNumber, "APPID");
            File.AppendAllText(FilePath.ItemInfoFilePath, "APPID : " + INI_APPID + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_APPID : " + INI_APPID, false, "");

            // AsName and AsCmd are only logged here; they go to the info file after AsCmd has been
            // parsed.
            INI_AsName = InstINI.IniReadValue("Stage " + StageNumber, "AsName");
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsName : " + INI_AsName, false, "");

            INI_AsCmd = InstINI.IniReadValue("Stage " + StageNumber, "AsCmd");
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsCmd : " + INI_AsCmd, false, "");

            String _srcInstallDirPath;
            // Splits at the first "%%". For example, "Drv\Setup.exe%%/s /v" gives the path part
            // "Drv\Setup.exe" and FileParam "/s /v".
            int indexParam = INI_AsCmd.IndexOf("%%");
            if (indexParam > -1)
            {
                _srcInstallDirPath = INI_AsCmd.Substring(0, indexParam);
                FileParam = INI_AsCmd.Substring(indexParam + 2, INI_AsCmd.Length - indexParam - 2);
            }
            else
            {
                _srcInstallDirPath = INI_AsCmd;
                FileParam = "";

            }
            // The file name is the last backslash part. "Drv\Setup.exe" gives "Setup.exe", and
            // removing the name plus one backslash leaves the folder "Drv". "A\B\x.exe" leaves
            // "A\B". A path with no backslash leaves the folder "".
            var splitArray = _srcInstallDirPath.Split('\\');
            FileName = splitArray[splitArray.Length - 1];

            if (splitArray.Length > 1)
            {
                _srcInstallDirPath = _srcInstallDirPath.Substring(0, _srcInstallDirPath.Length - FileName.Length - 1);
            }
            else
            {
                _srcInstallDirPath = "";
            }

            File.AppendAllText(FilePath.ItemInfoFilePath, "AsName : " + INI_AsName + Environment.NewLine);
            File.AppendAllText(FilePath.ItemInfoFilePath, "FilePath : " + _srcInstallDirPath + " FileName : " + FileName + " FileParam : " + FileParam + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "AsName : " + INI_AsName + " FilePath : " + _srcInstallDirPath + " FileName : " + FileName + " FileParam : " + FileParam, false, "");

            // SetFileDirPath must run first, because SetInstallDirPath combines the relative
            // folder with InstallDirPath.
            SetFileDirPath(IP, SIP);
            SetInstallDirPath(_srcInstallDirPath);

            // The key name is matched exactly as written here, so the INI file must use this same
            // spelling.
            string INI_Uninstall_Cmd = InstINI.IniReadValue("Stage " + StageNumber, "Slient_Uninstall_Cmd");
            File.AppendAllText(FilePath.ItemInfoFilePath, "Uninstall_Cmd : " + INI_Uninstall_Cmd + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_Uninstall_Cmd : " + INI_Uninstall_Cmd, false, "");

            // An empty command skips this block: Uninstall_Name and Uninstall_Param stay "" and
            // UninstallDirPath stays null.
            if (!INI_Uninstall_Cmd.Equals(""))
            {
                String _srcUninstallDirPath;

                // Parsed exactly like AsCmd. For example, "Tools\Remove.exe%%/q" gives
                // Uninstall_Name "Remove.exe", Uninstall_Param "/q" and the relative folder
                // "Tools".
                int indexParam1 = INI_Uninstall_Cmd.IndexOf("%%");
                if (indexParam1 > -1)
                {
                    _srcUninstallDirPath = INI_Uninstall_Cmd.Substring(0, indexParam1);
                    Uninstall_Param = INI_Uninstall_Cmd.Substring(indexParam1 + 2, INI_Uninstall_Cmd.Length - indexParam1 - 2);
                }
                else
                {
                    _srcUninstallDirPath = INI_Uninstall_Cmd;
                    Uninstall_Param = "";

                }
                String[] splitArray1 = _srcUninstallDirPath.Split('\\');
                Uninstall_Name = splitArray1[splitArray1.Length - 1];
                if (splitArray1.Length > 1)
                {
                    _srcUninstallDirPath = _srcUninstallDirPath.Substring(0, _srcUninstallDirPath.Length - Uninstall_Name.Length - 1);
                }
                else
                {
                    _srcUninstallDirPath = "";
                }

                // The uninstaller folder is relative to InstallDirPath, as the installer folder
                // is.
                SetUninstallDirPath(_srcUninstallDirPath);
                String _myUninstallDirPath = Path.Combine(UninstallDirPath, Uninstall_Name);
                CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "_stageUninstallFilePath : " + _myUninstallDirPath, false, "");

                FileInfo file_uninstall = new FileInfo(_myUninstallDirPath);

                // A name of MSIEXEC.EXE in any case skips the existence test. For any other name
                // whose file is missing, the name, parameters and relative folder are cleared;
                // UninstallDirPath keeps its combined value.
                if (!Uninstall_Name.Equals("MSIEXEC.EXE", StringComparison.OrdinalIgnoreCase) && file_uninstall.Exists == false)
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "[Error]The Uninstall file dose not exist!!", false, "");
                    _srcUninstallDirPath = "";
                    Uninstall_Name = "";
                    Uninstall_Param = "";
                }

                // Writes the relative folder, which is "" after the missing-file reset.
                File.AppendAllText(FilePath.ItemInfoFilePath, "UninstallFilePath : " + _srcUninstallDirPath + Environment.NewLine);
                CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "UninstallFilePath : " + _srcUninstallDirPath + " Uninstall_Name : " + Uninstall_Name + " Uninstall_Param : " + Uninstall_Param, false, "");
            }

            INI_Version_Path = InstINI.IniReadValue("Stage " + StageNumber, "Version_Path");
            File.AppendAllText(FilePath.ItemInfoFilePath, "Version_Path : " + INI_Version_Path + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_Version_Path : " + INI_Version_Path, false, "");

            INI_AsWay = InstINI.IniReadValue("Stage " + StageNumber, "AsWay");
            File.AppendAllText(FilePath.ItemInfoFilePath, "AsWay : " + INI_AsWay + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "AsWay : " + INI_AsWay, false, "");
            // Any value other than "Offline" leaves the flag false.
            if (INI_AsWay.Equals("Offline", StringComparison.OrdinalIgnoreCase))
            {
                INI_AsWay_Flag = true;
            }

            INI_DriverType = InstINI.IniReadValue("Stage " + StageNumber, "DriverType");
            File.AppendAllText(FilePath.ItemInfoFilePath, "DriverType : " + INI_DriverType + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "DriverType : " + INI_DriverType, false, "");

            String tmp_INI_Version = InstINI.IniReadValue("Stage " + StageNumber, "Version");
            File.AppendAllText(FilePath.ItemInfoFilePath, "Version : " + tmp_INI_Version + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_Version : " + tmp_INI_Version, false, "");
            // An empty Version leaves INI_Version null; otherwise the converted text is stored.
            if (!tmp_INI_Version.Equals(""))
            {
                INI_Version = CommonFunc.SplitToInt(tmp_INI_Version);
                CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_Version Convert version: " + INI_Version, false, "");
            }

            INI_Type = InstINI.IniReadValue("Stage " + StageNumber, "Type");
            File.AppendAllText(FilePath.ItemInfoFilePath, "Type : " + INI_Type + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_Type : " + INI_Type, false, "");

            // UBR is read only for hotfixes; Run_INIStage_Environment_Check reads INI_UBR only
            // under the same Type test.
            if (INI_Type.Equals("Hotfix", StringComparison.OrdinalIgnoreCase))
            {
                INI_UBR = InstINI.IniReadValue("Stage " + StageNumber, "UBR");
                File.AppendAllText(FilePath.ItemInfoFilePath, "UBR : " + INI_UBR + Environment.NewLine);
                CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_UBR : " + INI_UBR, false, "");
            }

            // Wait_Time and DesktopIcon are logged but not written to the info file.
            INI_Wait_Time = InstINI.IniReadValue("Stage " + StageNumber, "Wait_Time");
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_Wait_Time : " + INI_Wait_Time, false, "");

            String tmp_INI_DesktopIcon = InstINI.IniReadValue("Stage " + StageNumber, "DesktopIcon");
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_DesktopIcon : " + tmp_INI_DesktopIcon, false, "");
            if (tmp_INI_DesktopIcon.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                INI_DesktopIconFlag = true;
            }

            String tmp_INI_AsPreCheck = InstINI.IniReadValue("Stage " + StageNumber, "AsPreCheck");
            File.AppendAllText(FilePath.ItemInfoFilePath, "AsPreCheck : " + tmp_INI_AsPreCheck + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsPreCheck : " + tmp_INI_AsPreCheck, false, "");
            // The check file is looked up under InstallDirPath, but only its relative name is
            // stored. A missing file is only logged, and AsPreCheckPath stays null.
            if (!tmp_INI_AsPreCheck.Equals(""))
            {
                FileInfo file_aspre = new FileInfo(Path.Combine(InstallDirPath, tmp_INI_AsPreCheck));

                if (file_aspre.Exists == true)
                {
                    AsPreCheckPath = tmp_INI_AsPreCheck;
                    File.AppendAllText(FilePath.ItemInfoFilePath, "AsPreCheck : " + tmp_INI_AsPreCheck + Environment.NewLine);
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsPreCheck Path : " + AsPreCheckPath, false, "");
                }
                else
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "[Error]INI_AsPreCheck File : " + tmp_INI_AsPreCheck + " not exist!!", false, "");
                }
            }

            String tmp_INI_AsPostCheck = InstINI.IniReadValue("Stage " + StageNumber, "AsPostCheck");
            File.AppendAllText(FilePath.ItemInfoFilePath, "AsPostCheck : " + tmp_INI_AsPostCheck + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsPostCheck : " + tmp_INI_AsPostCheck, false, "");

            // Same rule as AsPreCheck: stored only when the file exists under InstallDirPath, and
            // only the relative name is kept.
            if (!tmp_INI_AsPostCheck.Equals(""))
            {
                FileInfo file_aspost = new FileInfo(Path.Combine(InstallDirPath, tmp_INI_AsPostCheck));

                if (file_aspost.Exists == true)
                {
                    AsPostCheckPath = tmp_INI_AsPostCheck;
                    File.AppendAllText(FilePath.ItemInfoFilePath, "AsPostCheck : " + AsPostCheckPath + Environment.NewLine);
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "AsPostCheck Path : " + AsPostCheckPath, false, "");

                }
                else
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "[Error]AsPostCheck File : " + tmp_INI_AsPostCheck + " not exist!!", false, "");
                }
            }

            // Returns a zero-length array when the key is empty, so the later foreach loops need
            // no null test.
            AsMoreCheckIfRunPath = ReadINIFileArray(InstINI, "AsMoreCheckIfRun");

            String tmp_INI_AsChkExitCheck = InstINI.IniReadValue("Stage " + StageNumber, "AsChkExit");
            File.AppendAllText(FilePath.ItemInfoFilePath, "AsChkExit : " + tmp_INI_AsChkExitCheck + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsChkExit : " + tmp_INI_AsChkExitCheck, false, "");
            // Splits on commas and trims each part; for example "a.flg , b.flg" gives "a.flg" and
            // "b.flg".
            if (!tmp_INI_AsChkExitCheck.Equals(""))
            {
                INI_AsChkExitList = tmp_INI_AsChkExitCheck.Split(',');
                for (int n = 0; n < INI_AsChkExitList.Length; n++)
                {
                    INI_AsChkExitList[n] = INI_AsChkExitList[n].Trim();
                }
                File.AppendAllText(FilePath.ItemInfoFilePath, "AsChkExitList : " + String.Join(", ", INI_AsChkExitList) + Environment.NewLine);
                CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsChkExitList : " + String.Join(", ", INI_AsChkExitList), false, "");
            }

            String tmp_INI_AsChkRun = InstINI.IniReadValue("Stage " + StageNumber, "AsChkRun");
            File.AppendAllText(FilePath.ItemInfoFilePath, "AsChkRun : " + tmp_INI_AsChkRun + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsChkRun : " + tmp_INI_AsChkRun, false, "");
            // Same split and trim as AsChkExit, into a separate list that is checked on its own.
            if (!tmp_INI_AsChkRun.Equals(""))
            {
                INI_AsChkRunList = tmp_INI_AsChkRun.Split(',');
                for (int n = 0; n < INI_AsChkRunList.Length; n++)
                {
                    INI_AsChkRunList[n] = INI_AsChkRunList[n].Trim();
                }
                File.AppendAllText(FilePath.ItemInfoFilePath, "AsChkRunList : " + String.Join(", ", INI_AsChkRunList) + Environment.NewLine);
                CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_AsChkRunList : " + String.Join(", ", INI_AsChkRunList), false, "");
            }

            String tmp_INI_ignore_HW_Checking = InstINI.IniReadValue("Stage " + StageNumber, "Ignore_HW_Checking");
            File.AppendAllText(FilePath.ItemInfoFilePath, "ignore_HW_Checking : " + tmp_INI_ignore_HW_Checking + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_ignore_HW_Checking : " + tmp_INI_ignore_HW_Checking, false, "");
            if (tmp_INI_ignore_HW_Checking.Equals("1"))
            {
                INI_ignore_HW_CheckingFlag = true;
            }
            else
            {
                INI_ignore_HW_CheckingFlag = false;
            }

            String tmp_INI_ignore_Version_Checking = InstINI.IniReadValue("Stage " + StageNumber, "ignore_Version_Checking");
            File.AppendAllText(FilePath.ItemInfoFilePath, "ignore_Version_Checking : " + tmp_INI_ignore_Version_Checking + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_ignore_Version_Checking : " + tmp_INI_ignore_Version_Checking, false, "");
            if (tmp_INI_ignore_Version_Checking.Equals("1"))
            {
                INI_ignore_Version_CheckingFlag = true;
            }
            else
            {
                INI_ignore_Version_CheckingFlag = false;
            }


            String tmp_INI_HW_ID_Quantity = InstINI.IniReadValue("Stage " + StageNumber, "HW_ID_Quantity");
            File.AppendAllText(FilePath.ItemInfoFilePath, "HW_ID_Quantity : " + tmp_INI_HW_ID_Quantity + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_HW_ID_Quantity : " + tmp_INI_HW_ID_Quantity, false, "");
            // An empty value or "0" skips hardware loading entirely. Any other value must parse as
            // an int, or int.Parse throws and construction fails.
            if (!tmp_INI_HW_ID_Quantity.Equals("") && !tmp_INI_HW_ID_Quantity.Equals("0"))
            {
                string _tmp_INI_HW_ID_CheckRule = InstINI.IniReadValue("Stage " + StageNumber, "HW_ID_CheckRule");
                File.AppendAllText(FilePath.ItemInfoFilePath, "HW_ID_CheckRule : " + _tmp_INI_HW_ID_CheckRule + Environment.NewLine);
                CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_HW_ID_CheckRule : " + _tmp_INI_HW_ID_CheckRule, false, "");
                // An empty rule keeps the OR default. "OR" in any case selects OR, and any other
                // text selects AND.
                if (!_tmp_INI_HW_ID_CheckRule.Equals(""))
                {
                    if (_tmp_INI_HW_ID_CheckRule.Equals("OR", StringComparison.OrdinalIgnoreCase))
                    {
                        INI_HW_ID_CheckRuleOR = true;
                    }
                    else
                    {
                        INI_HW_ID_CheckRuleOR = false;
                    }
                }

                int _tmp_HW_ID_Count_INI = int.Parse(tmp_INI_HW_ID_Quantity);
                int _tmp_HW_ID_Count = 0;
                // The arrays are sized to the declared quantity. Slots whose HW_ID key is empty
                // keep the value read and are still passed to the hardware check.
                HWList = new string[_tmp_HW_ID_Count_INI];
                HWVersionList = new string[_tmp_HW_ID_Count_INI];
                HWDateList = new DateTime[_tmp_HW_ID_Count_INI];

                for (int i = 0; i < _tmp_HW_ID_Count_INI; i++)
                {
                    // Keys are numbered from 1, so slot 0 holds HW_ID_1.
                    HWList[i] = InstINI.IniReadValue("Stage " + StageNumber, "HW_ID_" + (i + 1));
                    if (HWList[i] != null && !HWList[i].Equals(""))
                    {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "Index : " + i + " HW : " + HWList[i], false, "");
                        // Counts only the non-empty IDs, for the comparison after the loop.
                        _tmp_HW_ID_Count = _tmp_HW_ID_Count + 1;

                        String _tmp_INI_HW_Version = InstINI.IniReadValue("Stage " + StageNumber, "Version_" + (i + 1));
                        if (_tmp_INI_HW_Version != null && !_tmp_INI_HW_Version.Equals(""))
                        {
                            // Converted with the same CommonFunc.SplitToInt used for the stage
                            // Version key.
                            HWVersionList[i] = CommonFunc.SplitToInt(_tmp_INI_HW_Version);
                            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "HWVersion: " + HWVersionList[i], false, "");
                        }
                        else
                        {
                            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "Index : " + i + " HWVersion empty", false, "");
                        }

                        String _tmp_INI_HW_Date = InstINI.IniReadValue("Stage " + StageNumber, "Date_" + (i + 1));
                        if (_tmp_INI_HW_Date != null && !_tmp_INI_HW_Date.Equals(""))
                        {
                            // The date is read in month-day-year order split on "-". The third
                            // part is the year, the first the month, the second the day. Fewer
                            // than three parts, or non-numeric parts, make this line throw.
                            string[] dateSplitArray = _tmp_INI_HW_Date.Split('-');
                            HWDateList[i] = new DateTime(int.Parse(dateSplitArray[2]), int.Parse(dateSplitArray[0]), int.Parse(dateSplitArray[1]));
                        }

                        // default(DateTime) marks a slot whose Date key was empty.
                        if (!HWDateList[i].Equals(default(DateTime)))
                        {
                            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "HWDateList : " + HWDateList[i], false, "");
                        }
                        else
                        {
                            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "Index : " + i + " HWDateList empty", false, "");
                        }
                    }
                    else
                    {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "Index : " + i + " HW empty", false, "");
                    }
                }

                // Only logs that some HW_ID_n keys were empty; the arrays keep their declared
                // size.
                if (_tmp_HW_ID_Count < _tmp_HW_ID_Count_INI)
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "count_INI (" + _tmp_HW_ID_Count + ") < count (" + _tmp_HW_ID_Count_INI + ")", false, "");
                }

            }


            String tmp_INI_RBTAFTPRE = InstINI.IniReadValue("Stage " + StageNumber, "RBTAFTPRE");
            File.AppendAllText(FilePath.ItemInfoFilePath, "RBTAFTPRE : " + tmp_INI_RBTAFTPRE + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_RBTAFTPRE : " + tmp_INI_RBTAFTPRE, false, "");
            // Exactly "1" gives true; any other value, including empty, gives false.
            if (tmp_INI_RBTAFTPRE.Equals("1"))
            {
                INI_RBTAFTPREFlag = true;
            }
            else
            {
                INI_RBTAFTPREFlag = false;
            }

            String tmp_INI_RBTAFTINST = InstINI.IniReadValue("Stage " + StageNumber, "RBTAFTINST");
            File.AppendAllText(FilePath.ItemInfoFilePath, "RBTAFTINST : " + tmp_INI_RBTAFTINST + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_RBTAFTINST : " + tmp_INI_RBTAFTINST, false, "");
            // RBTAFTINST, Restart and RBTAFTUNINST are only ever set to true here; otherwise they
            // keep their false initial value.
            if (tmp_INI_RBTAFTINST.Equals("1"))
            {
                INI_RBTAFTINSTFlag = true;
            }

            String tmp_INI_Restart = InstINI.IniReadValue("Stage " + StageNumber, "Restart");
            File.AppendAllText(FilePath.ItemInfoFilePath, "Restart : " + tmp_INI_Restart + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_Restart : " + tmp_INI_Restart, false, "");
            if (tmp_INI_Restart.Equals("1"))
            {
                INI_RestartFlag = true;
            }

            String tmp_INI_RBTAFTUNIN = InstINI.IniReadValue("Stage " + StageNumber, "RBTAFTUNINST");
            File.AppendAllText(FilePath.ItemInfoFilePath, "RBTAFTUNINST : " + tmp_INI_RBTAFTUNIN + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_RBTAFTUNINST : " + tmp_INI_RBTAFTUNIN, false, "");
            if (tmp_INI_RBTAFTUNIN.Equals("1"))
            {
                INI_RBTAFTUNINSTFlag = true;
            }

            // These keys are numbered without an underscore (ConfigPath, ConfigPath2, ...), unlike
            // AsMoreCheckIfRun_2.
            IniReadValue_ByKeyOrder(InstINI, "ConfigPath", INI_ConfigPath);
            IniReadValue_ByKeyOrder(InstINI, "ConfigFinalPath", INI_ConfigFinalPath);

            // Read last, but needed by Run_INIStage_check_OSEdtion_Exec during the environment
            // check.
            INI_OS_Edition = InstINI.IniReadValue("Stage " + StageNumber, "OS_Edition");
            File.AppendAllText(FilePath.ItemInfoFilePath, "OS_Edition : " + INI_OS_Edition + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "INIProperty_Stage", "INI_OS_Edition : " + INI_OS_Edition, false, "");
        }
        #endregion

        #region "IniReadValue_ByKeyOrder"
        /// <summary>
        /// strSection is used as a key name inside the stage section. The unnumbered key is always
        /// added, even when empty, then keys numbered from 2 are added until the first empty one.
        /// For example, ConfigPath=a, ConfigPath2=b, ConfigPath4=d gives [a, b]. Entries are
        /// appended to lstKey, so calling this twice with the same list duplicates them.
        /// </summary>
        public void IniReadValue_ByKeyOrder(INIReadHandle InstINI, String strSection, List<string> lstKey)
        {
            String _value = "";

            _value = InstINI.IniReadValue("Stage " + StageNumber, strSection);
            lstKey.Add(_value);
            File.AppendAllText(FilePath.ItemInfoFilePath, strSection + " : " + _value + Environment.NewLine);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "IniReadValue_ByKeyOrder", "INI_" + strSection + ":" + _value, false, "");

            // Numbering starts at 2 because the unnumbered key counts as entry 1.
            int keyindex = 2;
            while (true)
            {
                _value = InstINI.IniReadValue("Stage " + StageNumber, strSection + keyindex);
                if (_value.Equals(""))
                {
                    break;
                }

                lstKey.Add(_value);
                File.AppendAllText(FilePath.ItemInfoFilePath, strSection + keyindex + " : " + _value + Environment.NewLine);
                CommonFunc.ShowLogMsg("INIProperty_Stage", "IniReadValue_ByKeyOrder", "INI_" + strSection + keyindex + ":" + _value, false, "");
                keyindex = keyindex + 1;
            }
        }
        #endregion

        #region "ReadINIFileArray"
        /// <summary>
        /// Reads TagName, then TagName_2, TagName_3 and so on until one is empty, and returns the
        /// values found. An empty first key returns a zero-length array rather than null. The
        /// working buffer has room for 99 values.
        /// </summary>
        private String[] ReadINIFileArray(INIReadHandle InstINI, String TagName)
        {
            String[] list = new String[99];

            int index = 0;

            string getini = InstINI.IniReadValue("Stage " + StageNumber, TagName);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "ReadINIFileArray", TagName + " : " + getini, false, "");

            if (getini.Equals(""))
            {
                return (new String[0]);
            }

            list[0] = getini;
            // After the first value index is 1. Each pass increments it before reading, so it
            // equals the number of the key being read, and the value goes to slot index - 1.
            index = index + 1;

            CommonFunc.ShowLogMsg("INIProperty_Stage", "ReadINIFileArray", TagName + " : " + list[0], false, "");
            bool run = true;
            while (run)
            {
                index = index + 1;
                getini = InstINI.IniReadValue("Stage " + StageNumber, TagName + "_" + index);
                CommonFunc.ShowLogMsg("INIProperty_Stage", "ReadINIFileArray", TagName + "_" + index + " : " + getini, false, "");
                if (getini.Equals(""))
                {
                    break;
                }
                else
                {
                    list[index - 1] = getini;
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "ReadINIFileArray", TagName + "_" + index + " : " + list[index - 1], false, "");
                }
            }

            // When the loop stops, index is the number of the first empty key, so index - 1 values
            // were found. For example, with AsMoreCheckIfRun, _2 and _3 set, reading _4 fails,
            // index is 4 and the result has 3 entries.
            String[] searchlist = new string[index - 1];
            for (int n = 0; n < index - 1; n++)
            {
                searchlist[n] = list[n];
            }
            return searchlist;
        }
        #endregion

        #region "InstallDirPath"
        /// <summary>
        /// The stage's base folder: IP.PatchDir for stage 499, otherwise the SCDINST folder plus
        /// AsName. It is null until SetFileDirPath runs.
        /// </summary>
        public string InstallDirPath
        {
            get
            {
                return _installDirPath;
            }
        }
        #endregion

        #region "InstallFilePath"
        /// <summary>
        /// Despite its name, this holds a folder: the base folder plus the folder part of AsCmd.
        /// Run_INIStage_Data_Check appends FileName to get the installer's full path.
        /// </summary>
        public string InstallFilePath
        {
            get
            {
                return _installFilePath;
            }
        }
        #endregion

        #region "UninstallDirPath"
        /// <summary>
        /// The base folder plus the folder part of the uninstall command; null when there is no
        /// uninstall command.
        /// </summary>
        public string UninstallDirPath
        {
            get
            {
                return _uninstallDirPath;
            }
        }
        #endregion

        #region "SetFileDirPath"
        /// <summary>
        /// Tests StageNumber directly rather than Stage499Flag, and reads INI_AsName, so it must be
        /// called after AsName has been read.
        /// </summary>
        public void SetFileDirPath(Property_Inst IP, INIProperty_ScdInst SIP)
        {
            if (StageNumber == 499)
            {
                _installDirPath = IP.PatchDir;
            }
            else
            {
                _installDirPath = Path.Combine(SIP.INI_ScdInst, INI_AsName);
            }
            CommonFunc.ShowLogMsg("INIProperty_Stage", "SetStageDirPath", "DirPath : " + _installDirPath, false, "");
        }
        #endregion

        #region "SetInstallDirPath"
        /// <summary>
        /// The parameter is a relative folder and hides the FilePath class inside this method.
        /// Path.Combine with "" returns InstallDirPath unchanged, and a rooted argument replaces it
        /// entirely.
        /// </summary>
        public void SetInstallDirPath(String FilePath)
        {
            _installFilePath = Path.Combine(InstallDirPath, FilePath);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "SetInstallDirPath", "FilePath : " + _installFilePath, false, "");
        }
        #endregion

        #region "SetUninstallDirPath"
        /// <summary>
        /// Works the same way as SetInstallDirPath, but for the uninstall command's folder.
        /// </summary>
        public void SetUninstallDirPath(String FilePath)
        {
            _uninstallDirPath = Path.Combine(InstallDirPath, FilePath);
            CommonFunc.ShowLogMsg("INIProperty_Stage", "SetUninstallDirPath", "DirPath : " + _uninstallDirPath, false, "");
        }
        #endregion

        #region check

        #region "Run_INIStage_Environment_Check"
        /// <summary>
        /// Runs the tests in a fixed order and returns false at the first one that fails: AsType,
        /// then OS (unless ignored), then model (unless ignored), then already-installed. Nothing
        /// is changed except the log.
        /// </summary>
        public Boolean Run_INIStage_Environment_Check(Property_Inst IP, INIProperty_ScdInst SIP, Property_Flow FP)
        {
            CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "Run_INIStage_Environment_Check. Stage: " + StageNumber + " Executing", false, "");

            //Only run SCDINST
            if (INI_AsType == null || INI_AsType.IndexOf("SCDINST", StringComparison.OrdinalIgnoreCase) < 0)
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "Not SCDINST Install Mode", false, "");
                return false;
            }

            // When OS checking is ignored, this whole block is skipped: platform, version,
            // edition, and the hotfix build and UBR tests.
            if (!SIP.bIgnoreOSChecking)
            {
                if (INI_System_Type == null || INI_System_Type.Equals(""))
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Error] INI_System_Type Empty. ", true, "");
                    return false;
                }

                // Host platform "32" requires "32" somewhere in System_Type, and "64" requires
                // "64". Any other host value passes this step.
                if (IP.OS.OSPlatform.Equals("32") && INI_System_Type.IndexOf("32") == -1)
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Error]OS Platform does not support. System_Type : " + INI_System_Type + ", Win OS : " + IP.OS.OSPlatform, false, "");
                    return false;
                }
                else if (IP.OS.OSPlatform.Equals("64") && INI_System_Type.IndexOf("64") == -1)
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Error]OS Platform does not support.", false, "");
                    return false;
                }
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "OS Platform Successful Checked.", false, "");

                if (INI_OS_VERSION == null || INI_OS_VERSION.Equals(""))
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Error] INI_OS_VERSION Empty. ", false, "");
                    return false;
                }

                // The comma-split list is passed without trimming, so spaces around the commas
                // stay in the entries.
                if (!CommonFunc.StringMatchList(INI_OS_VERSION.Split(','), IP.OS.OSVersion))
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Error]OS Version does not support. OS_VERSION : " + INI_OS_VERSION + ", System OS : " + IP.OS.OSVersion, false, "");
                    return false;
                }

                // Because of the && the edition method is not called at all for stage 499.
                if (!Stage499Flag && !Run_INIStage_check_OSEdtion_Exec())
                {
                    CommonFunc.ShowLogMsg("InstWorkflow", "Run_INIStage_Environment_Check", "[Item " + StageNumber + "] Item not support this OS edtion. Run Next.", true, "");
                    return false;
                }

                // The build and UBR tests run only for hotfixes when FP.RBTFlag is 0 and OS_Build
                // is non-empty. Run_INIStage_Data_Check turns an empty OS_Build into "RTM", so
                // running it first makes these tests apply.
                if (INI_Type != null && INI_Type.Equals("Hotfix", StringComparison.OrdinalIgnoreCase) && FP.RBTFlag == 0 && !INI_OS_Build.Equals(""))
                {
                     // The item's build must equal the host's current build number, ignoring case.
                     if (!INI_OS_Build.Equals(OSDetection.GetOSCurrentBuildNumber(), StringComparison.OrdinalIgnoreCase))
                     {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Error]OS Build does not support. Item OS Build : " + INI_OS_Build + ", HDI OS Build : " + OSDetection.GetOSCurrentBuildNumber(), false, "");
                        return false;
                     }

                    // Both UBR values must be non-empty, or the stage fails. The item's UBR must
                    // be strictly greater than the host's: an item at 1200 on a host at 1100
                    // passes, while 1100 against 1100 fails. Non-numeric values make int.Parse
                    // throw.
                    if (!INI_UBR.Equals("") && !OSDetection.GetOSUBR().Equals(""))
                    {
                        if (int.Parse(INI_UBR) <= int.Parse(OSDetection.GetOSUBR()))
                        {
                            CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Error]OS UBR does not support. Item UBR : " + INI_UBR + ", HDI UBR : " + OSDetection.GetOSUBR(), false, "");
                            return false;
                        }
                    }
                    else
                    {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Error]OS UBR does not support. Item UBR : " + INI_UBR + ", HDI UBR : " + OSDetection.GetOSUBR(), false, "");
                        return false;
                    }
                }
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "OS Version Successful Checked.", false, "");
            }

            if (!SIP.bIgnoreModelChecking)
            {
                if (INI_Model == null || INI_Model.Equals(""))
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Error] INI_Model Empty. ", false, "");
                    return false;
                }

                // The model list is split on commas and matched against IP.ModelName, with no
                // trimming.
                if (!CommonFunc.StringMatchList(INI_Model.Split(','), IP.ModelName))
                {
                    CommonFunc.ShowLogMsg("InstWorkflow", "Run_INIStage_Environment_Check", "[Error]Model does not support. INI_Model : " + INI_Model + ", System Model : " + IP.ModelName, false, "");
                    return false;
                }
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "Model Successful Checked.", false, "");
            }

            // The stage is rejected when its APP_Name, Vendor and Type all match the
            // FP.Installed_* values, ignoring case. Versions are not compared. Stage 499 skips
            // this test.
            if (!Stage499Flag && FP.Installed_APP_Name.Equals(INI_APP_Name, StringComparison.OrdinalIgnoreCase) 
                && FP.Installed_Vendor.Equals(INI_Vendor, StringComparison.OrdinalIgnoreCase) 
                && FP.Installed_Type.Equals(INI_Type, StringComparison.OrdinalIgnoreCase)
                )
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Environment_Check", "[Item " + StageNumber + "] [Check Error] The newst version of " + FP.Installed_APP_Name + "(" + FP.Installed_Vendor + ") was already exist！", false, "");
                return false;
            }

            return true;
        }
        #endregion

        #region "Run_INIStage_Data_Check"
        /// <summary>
        /// Validates the stage's own data and returns false at the first problem. For Hotfix stages
        /// it also rewrites INI_OS_Build and INI_Version_Path, which changes what a later
        /// Run_INIStage_Environment_Check sees.
        /// </summary>
        public Boolean Run_INIStage_Data_Check(Property_Inst IP, INIProperty_ScdInst SIP)
        {
            CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Data_Check", "Run_INIStage_Data_Check Executing", false, "");

            if (INI_AsName == null || INI_AsName.Equals(""))
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Data_Check", "[Error] INI_AsName Empty. ", true, "");
                return false;
            }

            if (INI_AsCmd == null || INI_AsCmd.Equals(""))
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Data_Check", "[Error] INI_AsCmd Empty. ", true, "");
                return false;
            }

            // Stage 499 needs only AsName, AsCmd and the files on disk; Type is not required.
            if (!Stage499Flag)
            {

                if (INI_Type == null || INI_Type.Equals(""))
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Data_Check", "INI_Type Empty. ", true, "");
                    return false;
                }

                if (INI_Type.Equals("Hotfix", StringComparison.OrdinalIgnoreCase))
                {
                    if (INI_OS_Build == null || INI_OS_Build.Equals(""))
                    {
                        // An empty build becomes "RTM", and this value is then compared with the
                        // host build number in the environment check.
                        INI_OS_Build = "RTM";
                    }

                    if (INI_Version_Path == null || INI_Version_Path.Equals(""))
                    {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Data_Check", "INI_Version_Path Empty. ", true, "");
                        return false;
                    }
                    else
                    {
                        // For example, "123456" becomes "KB123456", while "kb123456" is kept
                        // unchanged.
                        if (!INI_Version_Path.StartsWith("KB", StringComparison.OrdinalIgnoreCase))
                        {
                            INI_Version_Path = "KB" + INI_Version_Path;
                        }
                    }
                }

            }

            // InstallFilePath is a folder, so this gives the installer's full path, for example
            // base\Drv\Setup.exe.
            String _stageFilePath = Path.Combine(InstallFilePath, FileName);

            FileInfo file_asfile = new FileInfo(_stageFilePath);
            if (file_asfile.Exists == false)
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_Data_Check", "Install file does not exist!!", true, "");
                return false;
            }

            // Every AsMoreCheckIfRun program must exist under InstallDirPath, where it is run from.
            // The first one missing fails the whole check.
            foreach (string MCIR in AsMoreCheckIfRunPath)
            {
                FileInfo file_asre = new FileInfo(Path.Combine(InstallDirPath, MCIR));
                if (file_asre.Exists == false)
                {
                    Log.Write("INIProperty_Stage", "Run_INIStage_Data_Check", "[Error]MoreCheckIfRun File : " + Path.Combine(InstallDirPath, MCIR) + " not exist!!");
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region "Run_INIStage_check_OSEdtion_Exec"
        /// <summary>
        /// Returns true when the edition text contains "Cloud" and the host is cloud, or contains
        /// "Others" and the host is not. Text containing both passes on any host. Text containing
        /// neither, including "", always gives false.
        /// </summary>
        public Boolean Run_INIStage_check_OSEdtion_Exec()
        {
            CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_check_OSEdtion_Exec", "OSEdtion_Check Executing", false, "");

            bool _runFlag = false;
            if(INI_OS_Edition.IndexOf("Cloud", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                if (OSDetection.IsCloud)
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_check_OSEdtion_Exec", "Item and OS edtion are both cloud.", false, "");
                    _runFlag = true;
                }
                else
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_check_OSEdtion_Exec", "Cloud item not match OS.", false, "");
                } 
            }

            if (INI_OS_Edition.IndexOf("Others", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                if (!OSDetection.IsCloud)
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_check_OSEdtion_Exec", "Item and OS edtion are both others.", false, "");
                    _runFlag = true;
                }
                else
                {
                    CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_check_OSEdtion_Exec", "Others item not match OS.", false, "");
                }
            }

            return _runFlag;
        }
        #endregion

        #region "Run_INIStage_AsChkExit_Exec"
        /// <summary>
        /// Returns false at the first listed path that exists and true otherwise, including when no
        /// list was configured. Relative paths resolve against the process's current directory, as
        /// FileInfo does.
        /// </summary>
        public Boolean Run_INIStage_AsChkExit_Exec()
        {
            if (INI_AsChkExitList != null)
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_AsChkExit_Exec", "AsChkExit Executing", false, "");
                foreach (String AsChkExit in INI_AsChkExitList)
                {
                    FileInfo handlefile = new FileInfo(AsChkExit);
                    if (handlefile.Exists)
                    {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_AsChkExit_Exec", "AsChkExit " + AsChkExit + " Exist. Exit.", false, "");
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region "Run_INIStage_AsChkRun_Exec"
        /// <summary>
        /// Uses the same rule as Run_INIStage_AsChkExit_Exec on its own list: any existing file
        /// gives false.
        /// </summary>
        public Boolean Run_INIStage_AsChkRun_Exec()
        {
            if (INI_AsChkRunList != null)
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_AsChkRun_Exec", "AsChkRun Executing", false, "");
                foreach (String AsChkRun in INI_AsChkRunList)
                {
                    FileInfo handlefile = new FileInfo(AsChkRun);
                    if (handlefile.Exists)
                    {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_AsChkRun_Exec", "AsChkRun " + AsChkRun + " Exist. Exit.", false, "");
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region "Run_INIStage_HWCheckRun_Exec"
        /// <summary>
        /// With the OR rule, the first hardware ID present passes the check. With the AND rule, the
        /// first missing ID fails it. The result is true when checking is ignored or when no IDs
        /// were loaded. If the loop ends without an early return, every ID was found under AND
        /// (true) and none under OR (false).
        /// </summary>
        public Boolean Run_INIStage_HWCheckRun_Exec(DeviceData device)
        {
            // The ignore flag wins even when hardware IDs were loaded.
            if (INI_ignore_HW_CheckingFlag)
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_HWCheckRun_Exec", "Ignore Hardware Checking", false, "");
                return true;
            }

            // HWList is null when HW_ID_Quantity was empty or "0", and then the check passes.
            if (HWList != null)
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_HWCheckRun_Exec", "Hardware Check Executing", false, "");

                for (int i = 0; i < HWList.Length; i++)
                {
                    // A null result from device.CheckHWIDExistence counts as the ID not present;
                    // empty slots are passed as they are.
                    DeviceData.Driver_Data _CurData = device.CheckHWIDExistence(HWList[i]);
                    if (_CurData == null && !INI_HW_ID_CheckRuleOR)
                    {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_HWCheckRun_Exec", "Hardware Checking : " + HWList[i] + " Not Exist. Check Rule AND. Hardware Checking Fail.", false, "");
                        return false;
                    }

                    if (_CurData != null && INI_HW_ID_CheckRuleOR)
                    {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_HWCheckRun_Exec", "Hardware Checking : " + HWList[i] + " Exist. Check Rule OR. Hardware Checking Pass.", false, "");
                        return true;
                    }
                }
                return !INI_HW_ID_CheckRuleOR;
            }
            return true;
        }
        #endregion

        #region "Run_INIStage_MoreCheckIfRun_Exec"
        /// <summary>
        /// Runs each AsMoreCheckIfRun program from InstallDirPath with no arguments, in order.
        /// Every program must exit with code 1 for the check to pass. It needs a constructed stage,
        /// because AsMoreCheckIfRunPath is null when the constructor returned early.
        /// </summary>
        public Boolean Run_INIStage_MoreCheckIfRun_Exec()
        {
            if (AsMoreCheckIfRunPath.Length > 0)
            {
                CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_MoreCheckIfRun_Exec", "More Check If Run Executing", false, "");
                foreach (String MoreCheckIfRun in AsMoreCheckIfRunPath)
                {
                    // A zero result from ProcessHandle.Start is treated as a completed run, and
                    // ProcessHandle.ExitCode is then read.
                    if (ProcessHandle.Start(InstallDirPath, MoreCheckIfRun, "", 10, false, false, false) == 0)
                    {
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_MoreCheckIfRun_Exec", MoreCheckIfRun + " was returned \"" + ProcessHandle.ExitCode + "\"", false, "");
                        // Exit code 0 fails the check without an error message. Any code other
                        // than 0 or 1 first shows the MoreCheckIfRunExecuteFail error.
                        if (ProcessHandle.ExitCode != 1 && ProcessHandle.ExitCode != 0)
                        {
                            CommonFunc.ShowSERROR(Property_Inst.DirPath, ErrorMessage.MoreCheckIfRunExecuteFail + "(" + MoreCheckIfRun + ")");
                        }
                        if (ProcessHandle.ExitCode != 1)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A non-zero result from Start shows the error and fails at once; later
                        // programs are not run.
                        CommonFunc.ShowLogMsg("INIProperty_Stage", "Run_INIStage_MoreCheckIfRun_Exec", "More Check If Run Execute Fail. " + MoreCheckIfRun + " was returned \"" + ProcessHandle.ExitCode + "\"", false, "");
                        CommonFunc.ShowSERROR(Property_Inst.DirPath, ErrorMessage.MoreCheckIfRunExecuteFail + "(" + MoreCheckIfRun + ")");
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #endregion

        #region "DeleteInfo"
        /// <summary>
        /// Removes the item info file. File.Delete raises no error when the file is already absent.
        /// </summary>
        public void DeleteInfo()
        {
            File.Delete(FilePath.ItemInfoFilePath);
        }
        #endregion
    }
}
