/*
 * Runs the jobs that ask WMI, using the Wmi.ini repository that TestEnv sets up. These jobs are
 * AsModelCopy's board-folder copy, the wallpaper step that starts it, the model and hotfix
 * lookups, and DeviceData's device list. DeviceData also covers driver checks, INI bookkeeping and
 * the audio controller toggle. Devices() writes an oem1.inf, then loads the device list that every
 * device test starts from. The asserts rely on the repository giving board BOARD-A, hotfix KB5001
 * and an audio device with driver 6.0.1.
 */
using System;
using System.IO;
using System.Management;
using System.Reflection;
using InstClassLibrary;
using VelraVo;
using Xunit;

namespace Inst.Tests
{
    /// <summary>
    /// The jobs that ask WMI (the stand-in's repository in TestEnv.cs): the board model, hotfixes,
    /// drivers and devices.
    /// </summary>
    public class WmiTests : IDisposable
    {
        private readonly TestEnv env = new TestEnv();

        public void Dispose()
        {
            env.Dispose();
        }

        /// <summary>
        /// Main is private and static, so it is called through reflection with the argument array
        /// as its one parameter. Anything it throws comes back wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static void RunAsModelCopy(params string[] args)
        {
            typeof(AsModelCopy.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        [Fact]
        public void AsModelCopyCopiesTheBoardsFolderAndRemovesTheListedOnes()
        {
            // The log goes to a file in Dir so the missing-ByModel.txt message can be read back as
            // UTF-16.
            AsModelCopy.Log.LogFilePath = Path.Combine(env.Dir, "AsModelCopy.log");
            string target = Path.Combine(env.Dir, "Target");
            env.Write(Path.Combine("Target", "BOARD-X_BOARD-A", "BRIVERIA_ENU.jpg"), "model");
            env.Write(Path.Combine("Target", "BOARD-Y", "BRIVERIA_ENU.jpg"), "other");
            env.Write(Path.Combine("Target", "BRIVERIA_ENU.jpg"), "generic");

            // With no ByModel.txt in the working folder nothing is copied, the generic image
            // stays, and the log says why.
            RunAsModelCopy(target);
            Assert.Equal("generic", File.ReadAllText(Path.Combine(target, "BRIVERIA_ENU.jpg")));
            Assert.Contains("ByModel.txt does not Exist.", File.ReadAllText(AsModelCopy.Log.LogFilePath, System.Text.Encoding.Unicode));

            // ByModel.txt lists board folders, with a blank line in between, and the target also
            // works as the second argument after a program name. The folder whose name contains
            // BOARD-A is copied over the target's image, and every listed folder is removed,
            // matching or not.
            env.Write("ByModel.txt", "BOARD-Y\n\nBOARD-X_BOARD-A\n");
            RunAsModelCopy("AsModelCopy.exe", target);
            Assert.Equal("model", File.ReadAllText(Path.Combine(target, "BRIVERIA_ENU.jpg")));
            Assert.False(Directory.Exists(Path.Combine(target, "BOARD-Y")));
            Assert.False(Directory.Exists(Path.Combine(target, "BOARD-X_BOARD-A")));
        }

        [Fact]
        public void WallPaperRunsAsModelCopyAndKeepsTheLanguagesFileUnderItsName()
        {
            // The App folder gets copies of AsModelCopy.exe and its WMI library, plus a
            // ByModel.txt naming BOARD-A, so BRIVERIAWallPaper has something to start.
            string app = Path.Combine(env.Dir, "App");
            Directory.CreateDirectory(app);
            foreach (string file in new[] { "AsModelCopy.exe", "System.Management.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(app, file));
            }
            File.WriteAllText(Path.Combine(app, "ByModel.txt"), "BOARD-A\n");
            string wallpapers = Path.Combine(env.Dir, "Wallpapers");
            env.Write(Path.Combine("Wallpapers", "BOARD-A", "BRIVERIA_JPN.jpg"), "japanese");
            env.Write(Path.Combine("Wallpapers", "BRIVERIA.jpg"), "old");

            // The JPN image from the BOARD-A folder ends up under the name BRIVERIA.jpg, and the
            // board folder is gone, leaving that single file.
            BRIVERIAFunction.BRIVERIAWallPaper(app, "JPN", wallpapers, "BRIVERIA.jpg");

            Assert.Equal("japanese", File.ReadAllText(Path.Combine(wallpapers, "BRIVERIA.jpg")));
            Assert.Equal(new[] { Path.Combine(wallpapers, "BRIVERIA.jpg") }, Directory.GetFileSystemEntries(wallpapers));
        }

        [Fact]
        public void ModelNameAndHotfixComeFromWmi()
        {
            // HotfixCheck ignores case, so kb5001 is found while KB5002 is not in the repository.
            Assert.Equal("BOARD-A", new Property_Inst().ModelName);
            Assert.True(VersionCheckFunction.HotfixCheck("kb5001"));
            Assert.False(VersionCheckFunction.HotfixCheck("KB5002"));
        }

        private DeviceData Devices()
        {
            // The C:\Windows\INF path is relative on this host, so env.Write puts oem1.inf under
            // Dir; it carries the ExtensionId the device tests expect.
            env.Write(Path.Combine(@"C:\Windows\INF", "oem1.inf"), "[Version]\nSignature=\"$WINDOWS NT$\"\nExtensionId = {0AA1B2C3-0000-4000-8000-000000000001}\n");
            DeviceData device = new DeviceData();
            device.LoadDeviceList();
            return device;
        }

        [Fact]
        public void DevicesAreFoundByPartOfTheirHardwareID()
        {
            DeviceData device = Devices();
            // A case-insensitive part of the hardware ID finds the device. An unknown part gives
            // null, and so does an empty one.
            Assert.Equal("Realtek Audio", device.CheckHWIDExistence("ven_10ec").Description);
            Assert.Equal("{0AA1B2C3-0000-4000-8000-000000000001}", device.CheckHWIDExistence("VEN_10EC").ExtensionId);
            Assert.Equal(new DateTime(2023, 1, 15), device.CheckHWIDExistence("VEN_10EC").DriverDate);
            Assert.Null(device.CheckHWIDExistence("VEN_FFFF"));
            Assert.Null(device.CheckHWIDExistence(""));
        }

        [Fact]
        public void DriverSignatureCheckPassesOnlyWhenIdDateVersionAndExtensionMatch()
        {
            DeviceData device = Devices();
            string ext = "{0AA1B2C3-0000-4000-8000-000000000001}";
            DateTime[] date = { new DateTime(2023, 1, 15) };
            int flag = 0;
            string error;

            // Passing needs the date, version, hardware ID and extension to agree, and flag stays
            // 0. A different version fails with flag 2, and each failing part has its own opening
            // message.
            Assert.True(device.Driver_CheckDigitalSignature(date, new[] { "6.0.1" }, new[] { "VEN_10EC" }, ext, ref flag, out error));
            Assert.Equal(0, flag);

            Assert.False(device.Driver_CheckDigitalSignature(date, new[] { "6.0.2" }, new[] { "VEN_10EC" }, ext, ref flag, out error));
            Assert.StartsWith("The version is different.", error);
            Assert.Equal(2, flag);

            Assert.False(device.Driver_CheckDigitalSignature(new[] { new DateTime(2023, 1, 16) }, new[] { "6.0.1" }, new[] { "VEN_10EC" }, ext, ref flag, out error));
            Assert.StartsWith("The build Date is different.", error);

            Assert.False(device.Driver_CheckDigitalSignature(date, new[] { "6.0.1" }, new[] { "VEN_10EC" }, "{0AA1B2C3-0000-4000-8000-000000000002}", ref flag, out error));
            Assert.StartsWith("Driver ExtensionID was Checked Fail.", error);

            // For an unknown ID the error names the missing hardware, not the empty extension.
            Assert.False(device.Driver_CheckDigitalSignature(date, new[] { "6.0.1" }, new[] { "VEN_FFFF" }, "", ref flag, out error));
            Assert.StartsWith("Does not find any relevant hardware information.", error);
        }

        [Fact]
        public void HardwareWrittenToTheIniIsNotNewAnyMore()
        {
            DeviceData device = Devices();
            string ini = Path.Combine(env.Dir, "cr_Device.ini");
            // With no INI file, SearchNewHardwareID returns null rather than an empty list.
            Assert.Null(device.SearchNewHardwareID(ini));

            // An INI listing only the PCI device leaves the audio device as the single new ID.
            // After WriteDeviceInI nothing is new, and the device's section holds its driver
            // version.
            File.WriteAllText(ini, "[PCI\\VEN_8086&DEV_A0C8]\nHardWareID=PCI\\VEN_8086&DEV_A0C8\n");
            Assert.Equal(new[] { "HDAUDIO\\FUNC_01&VEN_10EC&DEV_0295" }, device.SearchNewHardwareID(ini).ConvertAll(d => d.HardWareID));

            device.WriteDeviceInI(ini);
            Assert.Empty(device.SearchNewHardwareID(ini));
            INIReadHandle read = new INIReadHandle();
            read.SetReadInIPath(ini);
            Assert.Equal("6.0.1", read.IniReadValue("HDAUDIO\\FUNC_01&VEN_10EC&DEV_0295", "DriverVersion"));
        }

        [Fact]
        public void EnabledAudioDisablesThenEnablesTheController()
        {
            DeviceData.EnabledAudio();

            string deviceLog = File.ReadAllText(Path.Combine(FilePath.LogDir, FilePath.MutexName, FilePath.DeviceLogFilePath), System.Text.Encoding.Unicode);
            // The device log must show the controller disabled with return 0 before it is enabled
            // again with return 0.
            int disable = deviceLog.IndexOf("High Definition Audio Controller Disable return : 0");
            Assert.True(disable >= 0);
            Assert.True(deviceLog.IndexOf("High Definition Audio Controller Enable return : 0") > disable);
            // Afterwards every PnP entity reports ConfigManagerErrorCode 0, and a controller name
            // that matches nothing makes SetDeviceEnabled return false.
            foreach (ManagementObject mo in new ManagementObjectSearcher("SELECT ConfigManagerErrorCode FROM Win32_PnPEntity").Get())
            {
                Assert.Equal("0", mo["ConfigManagerErrorCode"]);
            }
            Assert.False(DeviceHelper.SetDeviceEnabled(Wmi.AudioGuid, "No Such Controller", true));
        }
    }
}
