/*
 * Gathers the installer's environment and settings as properties that are filled in on first read
 * and cached. These cover the OS tag, UI language, board model, program and INI paths, timing
 * values from AsTime.ini, stage INI key names for 32- or 64-bit systems, the patch folder, the
 * image language group, and the debug and customize markers. Several caches use null or -1 to mean
 * "not loaded yet", so a lookup that finds nothing is repeated on the next read. OS stays null
 * until SetOS succeeds. KeyPath, AsStartINIKey and AsCmdINIKey are what Property_Flow and
 * INIProperty_SysPrep use to find their registry key and stage commands.
 */
using VelraVo;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;

namespace InstClassLibrary
{
    public class Property_Inst
    {
        private OSDetection _os;

        /// <summary>
        /// Registry path under HKLM in which Property_Flow keeps the Stage, Flag and Retry values.
        /// </summary>
        public string KeyPath = @"SOFTWARE\BRIVERIA\ElvoZaCD";

        /// <summary>
        /// 設置 OS 資訊內部物件
        /// </summary>
        /// <param name="InstINI"></param>
        /// <returns></returns>
        public bool SetOS(INIReadHandle InstINI)
        {
            // An empty version string stops here. Otherwise, for version v, the INI is asked for
            // the tag of WNT_v, and _os is built only when both lookups give non-empty text.
            String OSVersionNumber = OSDetection.GetOSVersionNumber();
            if (OSVersionNumber.Equals(""))
            {
                CommonFunc.ShowLogMsg("Property_Inst", "SetOS", "System OS is not correct.");
                return false;
            }
            string OSLanguageTag = INIProperty_OS_Tag.GetOS_Language_Tag(InstINI, "WNT_" + OSVersionNumber);
            if (OSLanguageTag.Equals(""))
            {
                CommonFunc.ShowLogMsg("Property_Inst", "SetOS", "INI OS_Language_Tag is not correct. Can't find WNT_" + OSVersionNumber);
                return false;
            }
            _os = new OSDetection(OSLanguageTag);
            
            return true;
        }

        public OSDetection OS
        {
            get
            {
                return _os;
            }
        }
        private string _languageID;
        public string LanguageID
        {
            get
            {
                if (_languageID == null)
                {
                    // Name of the UI culture, such as en-US; it is read once, so later culture
                    // changes are not seen.
                    _languageID = CultureInfo.CurrentUICulture.Name;
                    CommonFunc.ShowLogMsg("Property_Inst", "LanguageID", "Set LanguageID = " + _languageID);
                }
                return _languageID;
            }
        }
        private string _modelName;
        public string ModelName
        {
            get
            {
                if (_modelName == null)
                {
                    // When there are several baseboard rows the last one wins; with none, or with
                    // no Product, ModelName stays null and is queried again next time.
                    using (ManagementObjectSearcher baseBoardSearcher = new ManagementObjectSearcher("SELECT Product FROM Win32_BaseBoard"))
                    using (ManagementObjectCollection baseBoards = baseBoardSearcher.Get())
                    {
                        foreach (ManagementObject queryObj in baseBoards)
                        {
                            using (queryObj)
                            {
                                _modelName = queryObj.Properties["Product"].Value?.ToString();
                                CommonFunc.ShowLogMsg("Property_Inst", "ModelName", "Set ModelName = " + _modelName);
                            }
                        }
                    }
                }
                return _modelName;
            }
        }
        
        private static string _filePath;
        public static string FilePath
        {
            get
            {
                if (_filePath == null)
                {
                    // Location of the process's entry assembly; it is static, so it is computed
                    // once and shared by every instance.
                    _filePath = Assembly.GetEntryAssembly().Location;
                    CommonFunc.ShowLogMsg("Property_Inst", "FilePath", "Set FilePath = " + _filePath);
                }
                return _filePath;
            }
        }
        private static string _dirPath;
        public static string DirPath
        {
            get
            {
                if (_dirPath == null)
                {
                    // Folder of FilePath; Inst.ini, AsTime.ini and the debug marker are all looked
                    // up relative to it.
                    _dirPath = Path.GetDirectoryName(FilePath);
                    CommonFunc.ShowLogMsg("Property_Inst", "DirPath", "Set DirPath = " + _dirPath);
                }
                return _dirPath;
            }
        }
        private string _iNIPath;
        public string INIPath
        {
            get
            {
                if (_iNIPath == null)
                {
                    // When Inst.ini is missing, null is returned without caching, so the next read
                    // checks again; the setter skips this check entirely.
                    if (!new FileInfo(DirPath + @"\Inst.ini").Exists)
                    {
                        CommonFunc.ShowLogMsg("Property_Inst", "InstallHandler", DirPath + "Inst.ini Not Exists");
                        return null;
                    }
                    _iNIPath = DirPath + @"\Inst.ini";
                    CommonFunc.ShowLogMsg("Property_Inst", "INIPath", "Set INIPath : " + _iNIPath);

                }
                return _iNIPath;
            }
            set
            {
                 _iNIPath  = value;
            }
        }

        private int _time=-1;
        public int Time
        {
            get
            {
                if (_time == -1)
                {
                    // int.MaxValue - 1 is the result when AsTime.ini or its Inst value under Time
                    // is missing or empty, and it keeps _time off the -1 marker. A non-numeric
                    // value makes int.Parse throw, and a stored -1 causes a fresh read next time.
                    _time = int.MaxValue-1;
                    string asTimeIni = Path.Combine(DirPath, "AsTime.ini");
                    if (new FileInfo(asTimeIni).Exists)
                    {
                        INIReadHandle InstINI = new INIReadHandle();
                        if (InstINI.SetReadInIPath(asTimeIni))
                        {
                            String time = InstINI.IniReadValue("Time","Inst");
                            CommonFunc.ShowLogMsg("Property_Inst", "Time", "Time : " + time);
                            if (!time.Equals(""))
                            {
                                _time=int.Parse(time);
                            }
                        }
                    }
                }

                return _time;
            }
            set
            {
                _time =value;
            }
        }

        private int _finalTime=-1;
        public int FinalTime
        {
            get
            {
                // Unlike Time there is no fallback: with no file or an empty Final value the
                // result stays -1, and the file is checked again on every read.
                if (_finalTime ==-1)
                {
                    string asTimeIni = Path.Combine(DirPath, "AsTime.ini");
                    if (new FileInfo(asTimeIni).Exists)
                    {
                        INIReadHandle InstINI = new INIReadHandle();
                        if (InstINI.SetReadInIPath(asTimeIni))
                        {
                            string time = InstINI.IniReadValue("Time","Final");
                            CommonFunc.ShowLogMsg("Property_Inst", "FinalTime", "FinalTime : "+ time);
                            if (!time.Equals(""))
                            {
                                _finalTime= int.Parse(time);
                            }
                        }
                    }
                }
                return _finalTime;
            }
        }

        private string _asStartINIKey;
        public string AsStartINIKey
        {
            get
            {
                if (_asStartINIKey == null)
                {
                    getStartAndCmdINIKey();
                }
                return _asStartINIKey;
            }
        }

        private string _asCmdINIKey;
        public string AsCmdINIKey
        {
            get
            {
                if (_asCmdINIKey == null)
                {
                    getStartAndCmdINIKey();
                }
                return _asCmdINIKey;
            }
        }

        /// <summary>
        /// Both key names are set together, so whichever property is read first fills both.
        /// </summary>
        private void getStartAndCmdINIKey()
        {
            //32-Bit 系統要將執行 STAGE 從 64-Bit 改為 32-Bit
            if (OSDetection.Is64Bit())
            {
                _asStartINIKey = "AsStart64";
                _asCmdINIKey = "AsCmd64";
            }
            else
            {
                _asStartINIKey =  "AsStart";
                _asCmdINIKey ="AsCmd";
            }
            CommonFunc.ShowLogMsg("Property_Inst", "getStartAndCmdINIKey", "_asStartINIKey : " + _asStartINIKey+" _asCmdINIKey : "+_asCmdINIKey);
         }

        private string _patchDir;
        public string PatchDir
        {
            get
            {
                // The folder is cached after the first read, but the log line runs on every read.
                if (_patchDir == null)
                {
                    if (OSDetection.Is64Bit())
                    {
                        _patchDir = @"C:\Preload64\Patch";
                    }
                    else
                    {
                        _patchDir = @"C:\Preload\Patch";
                    }
                }
                CommonFunc.ShowLogMsg("Property_Inst", "PatchDir", "_patchDir : " + _patchDir);
                return _patchDir;
            }
        }

        private string _hDILanguageGroup;
        public string HDILanguageGroup
        {
            get
            {
                if (_hDILanguageGroup == null)
                {
                    FileInfo orgHDIVer = new FileInfo(InstFilePath.AsHDIVer);

                    if (orgHDIVer.Exists)
                    {
                        String[] readStr = File.ReadAllLines(InstFilePath.AsHDIVer);
                        CommonFunc.ShowLogMsg("Property_Inst", "HDILanguageGroup", "File Read : " + readStr[0]);
                        // Only the first line of the file is used. With a dash, the part before
                        // the first dash decides. ASRCD01AB-1 gives AB, the last two characters of
                        // that part, when it has at least 7 characters. Any other prefix takes the
                        // text after the first dash, so X-CD-1 gives CD. Without a dash, the third
                        // underscore-separated field is used, so A_B_C gives C.
                        if (readStr[0].Contains('-'))
                        {
                            String[] splitResult2 = readStr[0].Split('-');
                            if (splitResult2[0].StartsWith("ASRCD"))
                            {
                                if (splitResult2[0].Length >= 7)
                                {
                                    _hDILanguageGroup = splitResult2[0].Substring(splitResult2[0].Length - 2, 2);
                                }
                            }
                            else if (splitResult2[0].StartsWith("ASHDI"))
                            {
                                if (splitResult2.Length >= 2)
                                {
                                    _hDILanguageGroup = splitResult2[1];
                                }
                            }
                            else
                            {
                                if (splitResult2.Length >= 2)
                                {
                                    _hDILanguageGroup = splitResult2[1];
                                }
                            }
                        }
                        else
                        {
                            String[] splitResult = readStr[0].Split('_');
                            _hDILanguageGroup = splitResult[2];
                        }
                        CommonFunc.ShowLogMsg("Property_Inst", "HDILanguageGroup", "_hDILanguageGroup : " + _hDILanguageGroup);
                    }
                    else
                    {
                        CommonFunc.ShowLogMsg("Property_Inst", "HDILanguageGroup", "HDI Image File : " + orgHDIVer.FullName + " does not Exist.");
                    }
                }
                return _hDILanguageGroup;
            }
        }

        private int _deBugMod = -1;
        public int DebugMod
        {
            get
            {
                if (_deBugMod == -1)
                {
                    // -1 means not checked yet. After the first read, the marker file's presence
                    // is cached as 1 or 0, so creating or deleting the file later has no effect.
                    if (InstFunction.DetecteBugMod(DirPath))
                    {
                        _deBugMod = 1;
                    }
                    else
                    {
                        _deBugMod = 0;
                    }
                }
                CommonFunc.ShowLogMsg("Property_Inst", "DebugMod", "_deBugMod : " + _deBugMod);
                return _deBugMod;
            }
        }

        /// <summary>
        /// 確定是否開啟除錯模式
        /// </summary>
        /// <returns></returns>
        public bool DebugModFlag
        {
            get
            {
                // Any value other than 0 counts as debug on; DebugMod itself yields only 0 or 1.
                if (DebugMod == 0)
                    return false;
                else
                    return true;
            }
        }

        public bool Run_Property_Inst_Check_Exec()
        {
            // Reading INIPath here also fills its cache when Inst.ini exists; in the failing
            // branch the null path adds nothing to the log text.
            if (INIPath == null)
            {
                CommonFunc.ShowLogMsg("Property_Inst", "Run_Property_Inst_Check_Exec", "INI Path : " + INIPath + " is empty.");
                return false;
            }
            return true;
        }

        public static string IgnoreProcessFileName = "IgnoreProcess.txt";
        /// <summary>
        /// Each line of IgnoreProcess.txt in dir becomes one entry, with blank lines included and
        /// nothing trimmed; a missing file gives an empty array rather than null.
        /// </summary>
        public static string[] LoadIgnoreProcess(String dir)
        {
            String filepath = Path.Combine(dir, IgnoreProcessFileName);
            FileInfo IgnoreProcessFile = new FileInfo(filepath);
            List<String> List_Var = new List<String>();
            if (IgnoreProcessFile.Exists)
            {
                String[] FileLinesResult = File.ReadAllLines(filepath);
                foreach (String fileLine in FileLinesResult)
                {
                    Log.Write("Property_Inst", "LoadIgnoreProcess", "IgnoreProcess : " + fileLine);
                    List_Var.Add(fileLine);
                }
            }else{
                CommonFunc.ShowLogMsg("Property_Inst", "LoadIgnoreProcess", filepath + " does not Exist.");
            }
            return List_Var.ToArray();
        }

        private int _customizeMS = -1;
        public int CustomizeMS
        {
            get
            {
                if (_customizeMS == -1)
                {
                    // Only whether the log file exists matters, and the answer is cached as 1 or 0
                    // for the object's lifetime.
                    FileInfo customizeMSFile = new FileInfo(@"C:\Windows\Log\CustomizeMS.log");
                    if (customizeMSFile.Exists)
                    {
                        _customizeMS = 1;
                    }else{
                        _customizeMS = 0;
                    }
                }
                return _customizeMS;
            }
        }
    }
}
