/*
 * Reads install INIs through INIReadHandle and checks what Property_Inst, INIProperty_ScdInst,
 * INIProperty_Stage, INIProperty_DriverCD and INIProperty_SysPrep make of them. Ini writes a
 * shared header and then one Stage 1 body. The header maps WNT_10.0 to Win10, has a Driver_CD
 * section for Win10/Win11, 32/64 and BOARD-A, and an ScdInst section with AsStart64 set to
 * DriverCD and model checks off. Property_Inst takes the OS from the registry seeded as Windows
 * 10. Most tests build a stage and then change one field at a time to show which check rejects it.
 */
using System;
using System.IO;
using InstClassLibrary;
using VelraVo;
using Xunit;

namespace Inst.Tests
{
    /// <summary>
    /// The install INI as the installer reads it: Driver CD, ScdInst and Stage N.
    /// </summary>
    public class InstIniTests : IDisposable
    {
        private readonly TestEnv env = new TestEnv();
        /// <summary>
        /// The seeded registry is disposed before TestEnv in Dispose.
        /// </summary>
        private readonly RegistrySeed os = RegistrySeed.Windows10();

        public void Dispose()
        {
            os.Dispose();
            env.Dispose();
        }

        private string DriverCD { get { return Path.Combine(env.Dir, "DriverCD"); } }

        private INIReadHandle Ini(string stage, string extra = "")
        {
            // extra lands inside the ScdInst section, ahead of Stage 1.
            string ini = env.Write("Inst.ini",
                "[OS_Language_Tag]\nWNT_10.0=Win10\n" +
                "[Driver_CD]\nOS_VERSION=Win10,Win11\nSystem_Type=32,64\nModel=BOARD-A\n" +
                "[ScdInst]\nAsStart64=" + DriverCD + "\nAsIgnoreModel=1\n" + extra +
                "[Stage 1]\n" + stage);
            INIReadHandle handle = new INIReadHandle();
            Assert.True(handle.SetReadInIPath(ini));
            return handle;
        }

        private const string AudioStage =
            "APP_Name=Audio Driver\nVendor=Realtek\nAsType=SCDINST\nSystem_Type=64\nOS_VERSION=Win10\nOS_Edition=Others\n" +
            "AsName=Audio\nAsCmd=Setup\\bin\\setup.exe%%/s /v\nType=Driver\nVersion=01.002.3\nHW_ID_Quantity=2\nHW_ID_CheckRule=AND\n" +
            "HW_ID_1=VEN_10EC\nVersion_1=6.0.01\nDate_1=01-15-2023\nHW_ID_2=VEN_8086\nAsChkExit= a.txt , b.txt\n" +
            "ConfigPath=cfg1\nConfigPath2=cfg2\nAsMoreCheckIfRun=check.exe\nAsMoreCheckIfRun_2=check2.exe\n";

        private Property_Inst Inst(INIReadHandle ini)
        {
            Property_Inst IP = new Property_Inst();
            Assert.True(IP.SetOS(ini));
            return IP;
        }

        [Fact]
        public void StageReadsItsFieldsAndWritesTheItemInfoFile()
        {
            INIReadHandle ini = Ini(AudioStage);
            Property_Inst IP = Inst(ini);
            INIProperty_Stage stage = new INIProperty_Stage(1, ini, IP, new INIProperty_ScdInst(ini, IP));

            Assert.True(stage.StageExist);
            Assert.Equal("setup.exe", stage.FileName);
            Assert.Equal("/s /v", stage.FileParam);
            // The install folder is AsStart64 plus AsName. The backslash in "Setup\bin" stays in a
            // single name on Linux.
            Assert.Equal(Path.Combine(DriverCD, "Audio"), stage.InstallDirPath);
            Assert.Equal(Path.Combine(DriverCD, "Audio", "Setup\\bin"), stage.InstallFilePath);
            // Leading zeros are dropped: 01.002.3 becomes 1.2.3, and Version_1 6.0.01 becomes
            // 6.0.1. An ID with no version gives null.
            Assert.Equal("1.2.3", stage.INI_Version);
            Assert.Equal(new[] { "VEN_10EC", "VEN_8086" }, stage.HWList);
            Assert.Equal(new[] { "6.0.1", null }, stage.HWVersionList);
            Assert.Equal(new DateTime(2023, 1, 15), stage.HWDateList[0]);
            // CheckRule=AND leaves the OR flag false.
            Assert.False(stage.INI_HW_ID_CheckRuleOR);
            // AsChkExit is split on commas and trimmed.
            Assert.Equal(new[] { "a.txt", "b.txt" }, stage.INI_AsChkExitList);
            // ConfigPath, ConfigPath2 and AsMoreCheckIfRun, AsMoreCheckIfRun_2 are gathered into
            // lists in order.
            Assert.Equal(new[] { "cfg1", "cfg2" }, stage.INI_ConfigPath);
            Assert.Equal(new[] { "check.exe", "check2.exe" }, stage.AsMoreCheckIfRunPath);

            // Constructing the stage writes the item info file as a side effect.
            string info = File.ReadAllText(FilePath.ItemInfoFilePath);
            Assert.StartsWith("[Item 1]" + Environment.NewLine + "APP_Name : Audio Driver", info);
            // FilePath is shown relative to the stage folder.
            Assert.Contains("FilePath : Setup\\bin FileName : setup.exe FileParam : /s /v", info);

            // A section that is not in the INI gives StageExist false.
            Assert.False(new INIProperty_Stage(2, ini, IP, new INIProperty_ScdInst(ini, IP)).StageExist);
        }

        /// <summary>
        /// Stage 1 and what its checks take; the flow key goes with TestEnv.
        /// </summary>
        private void CheckStage(string stageText, Action<Property_Inst, INIProperty_ScdInst, INIProperty_Stage, Property_Flow> check)
        {
            INIReadHandle ini = Ini(stageText);
            Property_Inst IP = Inst(ini);
            IP.KeyPath = @"SOFTWARE\InstTests\Flow";
            INIProperty_ScdInst SIP = new INIProperty_ScdInst(ini, IP);
            check(IP, SIP, new INIProperty_Stage(1, ini, IP, SIP), new Property_Flow(IP));
        }

        [Fact]
        public void EnvironmentCheckFollowsPlatformEditionModelAndInstalledRecord()
        {
            CheckStage(AudioStage, (IP, SIP, stage, FP) =>
            {
                Assert.True(stage.Run_INIStage_Environment_Check(IP, SIP, FP));

                // Each field is restored before the next change, so only one check fails at a
                // time.
                stage.INI_OS_Edition = "Cloud";
                Assert.False(stage.Run_INIStage_Environment_Check(IP, SIP, FP));
                stage.INI_OS_Edition = "Others";

                stage.INI_System_Type = "32";
                Assert.False(stage.Run_INIStage_Environment_Check(IP, SIP, FP));
                stage.INI_System_Type = "64";

                // With model checking on, a stage with no Model fails. The list "BOARD-B, BOARD-A"
                // passes, so the entries are split and trimmed.
                SIP.bIgnoreModelChecking = false;
                Assert.False(stage.Run_INIStage_Environment_Check(IP, SIP, FP));
                stage.INI_Model = "BOARD-B, BOARD-A";
                Assert.True(stage.Run_INIStage_Environment_Check(IP, SIP, FP));

                // An installed record matching name (case-insensitive), vendor and type makes the
                // check fail.
                FP.Installed_APP_Name = "audio driver";
                FP.Installed_Vendor = "Realtek";
                FP.Installed_Type = "Driver";
                Assert.False(stage.Run_INIStage_Environment_Check(IP, SIP, FP));
            });
        }

        [Fact]
        public void HotfixNeedsTheBuildAndAHigherUBR()
        {
            CheckStage("AsType=SCDINST\nSystem_Type=64\nOS_VERSION=Win10\nOS_Edition=Others\nAsName=KB1\nAsCmd=kb.msu\n" +
                "Type=Hotfix\nOS_Build=19045\nUBR=1300\nVersion_Path=4012345\n", (IP, SIP, stage, FP) =>
            {
                // On the seeded system, stage build 19045 with UBR 1300 passes. UBR 1200 fails,
                // and so does build 22000.
                Assert.True(stage.Run_INIStage_Environment_Check(IP, SIP, FP));
                stage.INI_UBR = "1200";
                Assert.False(stage.Run_INIStage_Environment_Check(IP, SIP, FP));
                stage.INI_UBR = "1300";
                stage.INI_OS_Build = "22000";
                Assert.False(stage.Run_INIStage_Environment_Check(IP, SIP, FP));

                env.Write(Path.Combine("DriverCD", "KB1", "kb.msu"), "");
                // The data check also puts "KB" in front of a numeric Version_Path.
                Assert.True(stage.Run_INIStage_Data_Check(IP, SIP));
                Assert.Equal("KB4012345", stage.INI_Version_Path);
            });
        }

        [Fact]
        public void DataCheckNeedsTheInstallFileAndEveryMoreCheckProgram()
        {
            INIReadHandle ini = Ini(AudioStage);
            Property_Inst IP = Inst(ini);
            INIProperty_ScdInst SIP = new INIProperty_ScdInst(ini, IP);
            INIProperty_Stage stage = new INIProperty_Stage(1, ini, IP, SIP);
            string files = Path.Combine("DriverCD", "Audio", "Setup\\bin");

            // Without the install file the check fails and leaves the message in
            // CommonFunc.LogMsg.
            Assert.False(stage.Run_INIStage_Data_Check(IP, SIP));
            Assert.Contains("Install file does not exist!!", CommonFunc.LogMsg);

            // The checks run from the stage folder, not from the install file's folder.
            env.Write(Path.Combine(files, "setup.exe"), "");
            env.Write(Path.Combine(files, "check.exe"), "");
            env.Write(Path.Combine(files, "check2.exe"), "");
            env.Write(Path.Combine("DriverCD", "Audio", "check.exe"), "");
            Assert.False(stage.Run_INIStage_Data_Check(IP, SIP));
            // check2.exe exists only next to the install file, so the error names the stage folder
            // path.
            Assert.Contains("[Error]MoreCheckIfRun File : " + Path.Combine(stage.InstallDirPath, "check2.exe") + " not exist!!", env.CommonLog);

            env.Write(Path.Combine("DriverCD", "Audio", "check2.exe"), "");
            Assert.True(stage.Run_INIStage_Data_Check(IP, SIP));
        }

        [Fact]
        public void HardwareCheckNeedsEveryIdUnderAndAndOneUnderOr()
        {
            INIReadHandle ini = Ini(AudioStage);
            Property_Inst IP = Inst(ini);
            INIProperty_Stage stage = new INIProperty_Stage(1, ini, IP, new INIProperty_ScdInst(ini, IP));
            DeviceData device = new DeviceData();
            device.LoadDeviceList();

            // The device list holds both IDs, so AND passes until one ID is replaced.
            Assert.True(stage.Run_INIStage_HWCheckRun_Exec(device));
            stage.HWList[0] = "VEN_FFFF";
            Assert.False(stage.Run_INIStage_HWCheckRun_Exec(device));

            // Under OR one remaining ID is enough, and none fails.
            stage.INI_HW_ID_CheckRuleOR = true;
            Assert.True(stage.Run_INIStage_HWCheckRun_Exec(device));
            stage.HWList[1] = "VEN_EEEE";
            Assert.False(stage.Run_INIStage_HWCheckRun_Exec(device));
        }

        [Fact]
        public void MoreCheckIfRunGoesOnOnlyOnExitCodeOne()
        {
            INIReadHandle ini = Ini(AudioStage);
            Property_Inst IP = Inst(ini);
            INIProperty_Stage stage = new INIProperty_Stage(1, ini, IP, new INIProperty_ScdInst(ini, IP));
            // The checks run as scripts; each must exit with 1 for the stage to go on.
            env.Script(Path.Combine("DriverCD", "Audio", "check.exe"), "exit 1");
            env.Script(Path.Combine("DriverCD", "Audio", "check2.exe"), "exit 1");
            Assert.True(stage.Run_INIStage_MoreCheckIfRun_Exec());

            env.Script(Path.Combine("DriverCD", "Audio", "check2.exe"), "exit 0");
            // A 0 from any one check stops the stage.
            Assert.False(stage.Run_INIStage_MoreCheckIfRun_Exec());
        }

        [Fact]
        public void DriverCDChecksOSListAndPlatformUnlessIgnored()
        {
            INIReadHandle ini = Ini(AudioStage);
            Property_Inst IP = Inst(ini);
            INIProperty_ScdInst SIP = new INIProperty_ScdInst(ini, IP);
            INIProperty_DriverCD DCD = new INIProperty_DriverCD(ini);

            Assert.True(SIP.Run_INIProperty_ScdInst_Check_Exec());
            // bAudioBugFix comes out true for this header's Driver_CD section.
            Assert.True(DCD.bAudioBugFix);
            Assert.True(DCD.Run_DriverCD_Check_Exec(IP, SIP));

            // Win7 is not in the Driver_CD OS list: the check fails with a logged message, unless
            // OS checking is ignored.
            IP.OS.OSVersion = "Win7";
            Assert.False(DCD.Run_DriverCD_Check_Exec(IP, SIP));
            Assert.Contains("Driver CD OS Version does not support.", CommonFunc.LogMsg);

            SIP.bIgnoreOSChecking = true;
            Assert.True(DCD.Run_DriverCD_Check_Exec(IP, SIP));

            // With model checking on, BOARD-A from the list passes, and IP.ModelName ends up as
            // BOARD-A.
            SIP.bIgnoreModelChecking = false;
            Assert.True(DCD.Run_DriverCD_Check_Exec(IP, SIP));
            Assert.Equal("BOARD-A", IP.ModelName);
        }

        [Fact]
        public void SysPrepSplitsTheCommandAndChecksTypeAndFile()
        {
            string tools = Path.Combine(env.Dir, "Tools");
            // The quoted AsCmd64 splits into a file name without quotes and a parameter that keeps
            // its leading space. As64Force=Y gives true, and lower-case "scdinst" still passes
            // Check_Run.
            INIReadHandle ini = Ini("AsType=scdinst\nAsStart64=" + tools + "\nAsCmd64=\"my tool.exe\" /q\nAs64Force=Y\nAsTimeOut=30\n");
            Property_Inst IP = Inst(ini);
            INIProperty_SysPrep sysPrep = new INIProperty_SysPrep(ini, IP, 1);

            Assert.Equal("my tool.exe", sysPrep.FilePath);
            Assert.Equal(" /q", sysPrep.Param);
            Assert.True(sysPrep.b64Force);
            Assert.Equal(30, sysPrep.dwTimeOut);
            Assert.True(sysPrep.Run_INIProperty_SysPrep_Check_Run(ini));
            // Check_Exec needs the file under AsStart64, so it fails until the file is written.
            Assert.False(sysPrep.Run_INIProperty_SysPrep_Check_Exec());

            env.Write(Path.Combine("Tools", "my tool.exe"), "");
            Assert.True(sysPrep.Run_INIProperty_SysPrep_Check_Exec());
            // Stage 2 is not in the INI, so StageExist is false.
            Assert.False(new INIProperty_SysPrep(ini, IP, 2).StageExist);
        }
    }
}
