/*
 * Drives AlleDex's DLL entry points against INI files written into a TestEnv folder. The
 * BRIVERIA_DRIVERCD_INI variable names the INI that Dll_Initialize reads. Shell scripts act as the
 * install commands, so installing, its exit codes and the reboot flag can be observed. The tests
 * cover a first run, a continued run after a reboot request, the XAML bindings, the log writers,
 * the desktop snapshot and the power request. Dispose uninitializes the DLL and clears the
 * variable, so the next test starts with nothing loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AlleDex;
using Xunit;

namespace Inst.Tests
{
    /// <summary>
    /// AlleDex's item list through its DLL class and the native helper stand-in.
    /// </summary>
    public class AlleDexTests : IDisposable
    {
        private readonly TestEnv env = new TestEnv();

        public void Dispose()
        {
            // Uninitializes before TestEnv deletes the folder that holds the INI and its scripts.
            DLL.Dll_UnInitialize();
            Environment.SetEnvironmentVariable("BRIVERIA_DRIVERCD_INI", null);
            env.Dispose();
        }

        /// <summary>
        /// Copies row index into a fresh struct through the ref parameter.
        /// </summary>
        private static ItemInfo.ITEM_INFO Item(int index)
        {
            ItemInfo.ITEM_INFO item = new ItemInfo.ITEM_INFO();
            DLL.Dll_GetItemInfo(index, ref item);
            return item;
        }

        [Fact]
        public void ItemsComeFromTheIniAndInstallingReportsTheirResult()
        {
            // An INI path that does not exist makes Initialize return false.
            Environment.SetEnvironmentVariable("BRIVERIA_DRIVERCD_INI", Path.Combine(env.Dir, "Missing.ini"));
            Assert.False(DLL.Dll_Initialize());

            // Stage 7 is written before Stage 3, yet row 0 comes out as stage 3. In AsCmd, %%
            // separates the install file from its parameter, so "bin\setup.sh%%-s 7" gives the
            // file setup.sh and the parameter "-s 7".
            string ini = env.Write("Inst.ini",
                "[ScdInst]\nAsStart64=" + Path.Combine(env.Dir, "DriverCD") + "\n" +
                "[Stage 7]\nAPP_Name=Audio Driver\nVersion=6.0.1\nCatalog=Driver\nType=Driver\nAsName=Audio\nAsCmd=bin\\setup.sh%%-s 7\n" +
                "RBTAFTINST=1\nHW_ID_1=VEN_10EC\nDate_1=01-15-2023\nVersion_1=6.0.1\nDriverExtensionID={E1}\nWait_Time=30\n" +
                "[Stage 3]\nAPP_Name=Backup Tool\nVersion=2.1\nCatalog=Backup & Restore\nAsName=Backup\nAsCmd=install.sh\nIgnore_HW_Checking=1\n");
            env.Script(Path.Combine("DriverCD", "Audio", "bin", "setup.sh"), "echo \"$@\" > args.txt");
            // Pads the script past 3072 bytes; the item reports this as a file size of 3.
            File.AppendAllText(Path.Combine(env.Dir, "DriverCD", "Audio", "bin", "setup.sh"), new string('#', 3072));
            env.Script(Path.Combine("DriverCD", "Backup", "install.sh"), "exit 3");
            Environment.SetEnvironmentVariable("BRIVERIA_DRIVERCD_INI", ini);

            Assert.True(DLL.Dll_Initialize());
            // A start with no earlier reboot request is not a continued run.
            Assert.False(DLL.Dll_GetIsContinue());
            Assert.Equal(2, DLL.Dll_GetVectorSize());
            ItemInfo.ITEM_INFO backup = Item(0);
            ItemInfo.ITEM_INFO audio = Item(1);
            // Rows are selected by default, and Ignore_HW_Checking=1 sets bIgnoreHardwareCheck.
            // Backup has no RBTAFTINST, so it asks for no reboot.
            Assert.Equal(new object[] { 0, 3, "Backup Tool", "2.1", "Backup & Restore", true, true, false },
                new object[] { backup.ItemIndex, backup.ItemNumber, backup.wszDisplayName, backup.wszDisplayVersion, backup.wszCatalog, backup.bIsSelected, backup.bIgnoreHardwareCheck, backup.bRebootAfterInstall });
            Assert.Equal(new object[] { 1, 7, "Audio Driver", "Driver", "setup.sh", "-s 7", "VEN_10EC", "01-15-2023", "6.0.1", "{E1}", 30, 3, true, false },
                new object[] { audio.ItemIndex, audio.ItemNumber, audio.wszDisplayName, audio.wszCatalog, audio.wszInstallFile, audio.wszInstallParameter, audio.wszHardwareID, audio.wszDate, audio.wszVersion, audio.wszExtensionID, audio.dwWaitTime, audio.dwFileSize, audio.bRebootAfterInstall, audio.bIsInstalled });

            DLL.Dll_SetCheckBox(0, false);
            Assert.False(Item(0).bIsSelected);

            // Row 0's script exits with 3: the call returns false, the row is marked failed and no
            // reboot is requested.
            Assert.False(DLL.Dll_InstallItems(0));
            Assert.True(Item(0).bIsInstallFailed);
            Assert.False(DLL.Dll_GetIsReboot());

            // setup.sh writes its arguments to args.txt by a relative path, and the file turns up
            // in bin, so the script runs from its own folder. RBTAFTINST=1 raises the reboot flag.
            Assert.True(DLL.Dll_InstallItems(1));
            Assert.Equal("-s 7", File.ReadAllText(Path.Combine(env.Dir, "DriverCD", "Audio", "bin", "args.txt")).Trim());
            Assert.True(Item(1).bIsInstalled);
            Assert.True(DLL.Dll_GetIsReboot());
        }

        /// <summary>
        /// Main_Page's continued run skips the leading failed rows and installs the rest, so after a
        /// reboot the list holds the failed items, then the selected ones still to install.
        /// </summary>
        [Fact]
        public void ContinuedRunListsTheFailedItemsThenThoseStillToInstall()
        {
            // Five stages: B's script fails, C asks for a reboot, and E is deselected before
            // installing.
            string ini = env.Write("Inst.ini", "[ScdInst]\nAsStart64=" + Path.Combine(env.Dir, "DriverCD") + "\n" +
                "[Stage 1]\nAsName=A\nAsCmd=a.sh\n[Stage 2]\nAsName=B\nAsCmd=b.sh\n[Stage 3]\nAsName=C\nAsCmd=c.sh\nRBTAFTINST=1\n" +
                "[Stage 4]\nAsName=D\nAsCmd=d.sh\n[Stage 5]\nAsName=E\nAsCmd=e.sh\n");
            foreach (string name in new[] { "a", "c", "d", "e" })
            {
                env.Script(Path.Combine("DriverCD", name.ToUpper(), name + ".sh"), "touch ran");
            }
            env.Script(Path.Combine("DriverCD", "B", "b.sh"), "exit 1");
            Environment.SetEnvironmentVariable("BRIVERIA_DRIVERCD_INI", ini);

            Assert.True(DLL.Dll_Initialize());
            DLL.Dll_SetCheckBox(4, false);
            // A succeeds, B fails, and C succeeds and requests the reboot that makes the next
            // Initialize a continued run.
            Assert.True(DLL.Dll_InstallItems(0));
            Assert.False(DLL.Dll_InstallItems(1));
            Assert.True(DLL.Dll_InstallItems(2));
            Assert.True(DLL.Dll_GetIsReboot());

            // The continued run lists failed B (stage 2) first, then D (stage 4), the one selected
            // item not yet installed. A and C are done and E is deselected.
            Assert.True(DLL.Dll_Initialize());
            Assert.True(DLL.Dll_GetIsContinue());
            Assert.Equal(2, DLL.Dll_GetVectorSize());
            Assert.Equal(new object[] { 0, 2, true, 1, 4, false }, new object[] { Item(0).ItemIndex, Item(0).ItemNumber, Item(0).bIsInstallFailed, Item(1).ItemIndex, Item(1).ItemNumber, Item(1).bIsInstallFailed });
            Assert.True(DLL.Dll_InstallItems(1));
            Assert.True(File.Exists(Path.Combine(env.Dir, "DriverCD", "D", "ran")));
            // Index 2 lies past the two rows of the continued list, so the call gives false.
            Assert.False(DLL.Dll_InstallItems(2));

            // The items left out keep their state for the next start.
            Assert.True(DLL.Dll_Initialize());
            Assert.False(DLL.Dll_GetIsContinue());
            // Installed: A, C and D; not installed: failed B and deselected E.
            Assert.Equal(new[] { true, false, true, true, false }, new[] { 0, 1, 2, 3, 4 }.Select(i => Item(i).bIsInstalled));
            Assert.False(Item(4).bIsSelected);
        }

        private static string[] Bindings(string xaml)
        {
            // Collects the names in {Binding Name} from the XAML copied next to the tests, sorted
            // so they compare as sets.
            return Regex.Matches(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, xaml)), @"\{Binding (\w+)\}").Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// The source's property names, by name: Mono has no WPF to load its field types from.
        /// </summary>
        private static string[] Properties(string source)
        {
            return typeof(DLL).Assembly.GetType(source, true).GetProperties().Select(p => p.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void ListRowsAndProgressBarBindEveryValueMainPageSets()
        {
            // Comparing the two sorted arrays catches both a binding with no property and a
            // property that nothing binds.
            Assert.Equal(Properties("AlleDex.ListView_Property_Update.ListView_Property_Update"), Bindings("Main_Page.xaml"));
            Assert.Equal(Properties("AlleDex.Main_Property_Update.Main_Property_Update"), Bindings("main_progressbar.xaml"));
        }

        [Fact]
        public void LogsSnapshotAndPowerRequestAreWritten()
        {
            string ini = env.Write("Inst.ini", "[Stage 1]\nAPP_Name=Tool\nAsName=Tool\nAsCmd=tool.sh\n");
            Environment.SetEnvironmentVariable("BRIVERIA_DRIVERCD_INI", ini);
            Assert.True(DLL.Dll_Initialize());

            // The DLL takes paths and texts as StringBuilder, as in its native-style signatures.
            StringBuilder log = new StringBuilder(Path.Combine(env.Dir, "AlleDex.log"));
            Assert.True(DLL.Dll_WriteLogFileN(log, new StringBuilder("Main page"), new StringBuilder("Main_Page"), false));
            Assert.True(DLL.Dll_WriteLogFile(log, new StringBuilder("Install"), null, false));
            Assert.True(DLL.Dll_WriteLogFileReturnCodeN(log, new StringBuilder(" setup"), 3, null, false));
            Assert.True(DLL.Dll_WriteLogFileN(log, new StringBuilder("stamped"), null, true));
            string[] lines = File.ReadAllLines(log.ToString());
            // A tag argument puts "[Main_Page] " in front of the line, and null leaves it out.
            // Dll_WriteLogFile ends no line, so the return-code write continues "Install" and
            // appends " (Return Code: 3)".
            Assert.Equal(new[] { "[Main_Page] Main page", "Install setup (Return Code: 3)" }, new[] { lines[0], lines[1] });
            // A true last argument prefixes the time as [yyyy/MM/dd HH:mm:ss].
            Assert.Matches(@"^\[\d{4}/\d\d/\d\d \d\d:\d\d:\d\d\] stamped$", lines[2]);
            // A log in a folder that does not exist gives false.
            Assert.False(DLL.Dll_WriteLogFileN(new StringBuilder(Path.Combine(env.Dir, "no folder", "x.log")), new StringBuilder("x"), null, false));

            Assert.True(DLL.Dll_SnapshotDesktop(new StringBuilder(Path.Combine(env.Dir, "ElriZa_Item_1.jpg"))));
            // FF D8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new ArraySegment<byte>(File.ReadAllBytes(Path.Combine(env.Dir, "ElriZa_Item_1.jpg")), 0, 2));

            DLL.Dll_SystemPower(false);
            // Restart is recorded as Power=Restart in a state file named after the INI plus
            // ".state".
            Assert.Contains("Power=Restart", File.ReadAllText(ini + ".state"));
        }
    }
}
