/*
 * Tests the shared helper library inside a TestEnv, whose temporary folder holds the log files
 * these tests read back. The cases cover how ShowLogMsg splits messages between the common log and
 * the LogMsg buffer, and the signed results of CompareVersion. They also cover version checks
 * against the registry and the store-app folder, and starting the WHQL test directly or through
 * the sender. Shell scripts written with env.Script act as the programs that get started, and the
 * last cases cover ProcessHandle's wait timeout and the free-space limit.
 */
using System;
using System.IO;
using VelraVo;
using Xunit;

namespace Inst.Tests
{
    /// <summary>
    /// VelraVo's shared helpers: logging, version checks, starting programs and disk space.
    /// </summary>
    public class VelraVoTests : IDisposable
    {
        private readonly TestEnv env = new TestEnv();

        public void Dispose()
        {
            env.Dispose();
        }

        [Fact]
        public void ShowLogMsgLogsEveryMessageAndHandsOutShownOnesOnce()
        {
            CommonFunc.ShowLogMsg("Tests", "Show", "quiet", false, "");
            CommonFunc.ShowLogMsg("Tests", "Show", "first error", true, "");
            CommonFunc.ShowLogMsg("Tests", "Show", "second error", true, "3");

            // LogMsg gathers only messages whose show flag is set, adding "[Item n] - " when an
            // item is given. Reading it hands the text out once, so the next read is empty or
            // null.
            Assert.Equal("first error" + Environment.NewLine + "[Item 3] - second error" + Environment.NewLine, CommonFunc.LogMsg);
            Assert.Equal("", CommonFunc.LogMsg ?? "");
            // Every message lands in the common log, shown or not, as [module][function] followed
            // by the text, with the item in brackets when one is given.
            Assert.Contains("[Tests][Show]quiet", env.CommonLog);
            Assert.Contains("[Tests][Show][3] - second error", env.CommonLog);
        }

        [Fact]
        public void CompareVersionOrdersPartByPart()
        {
            // Parts compare as numbers, so 10 beats 9. The result is 0 when the versions are
            // equal, 1 when the second is newer or the first is empty, and -2 when the first is
            // newer. It is -1 when the second is empty or a part is not a number.
            Assert.Equal(0, VersionCheckFunction.CompareVersion("1.2.3", "1.2.3", '.'));
            Assert.Equal(-2, VersionCheckFunction.CompareVersion("1.10", "1.9", '.'));
            Assert.Equal(1, VersionCheckFunction.CompareVersion("1.2", "1.2.1", '.'));
            Assert.Equal(-2, VersionCheckFunction.CompareVersion("1.2.3", "1.2", '.'));
            Assert.Equal(1, VersionCheckFunction.CompareVersion("", "1.0", '.'));
            Assert.Equal(-1, VersionCheckFunction.CompareVersion("1.0", "", '.'));
            Assert.Equal(-1, VersionCheckFunction.CompareVersion("1.a", "1.0", '.'));
        }

        [Fact]
        public void DesktopCheckComparesTheRegistryVersion()
        {
            // The path ends in the value name: the value DisplayVersion sits under the key
            // SOFTWARE\InstTests\App.
            const string key = @"SOFTWARE\InstTests\App\DisplayVersion";
            int flag = 0;
            string error;
            // With nothing seeded, the check fails with the no-registry message.
            Assert.False(VersionCheckFunction.Software_Desktop_Check(key, "1.2.3", ref flag, out error));
            Assert.Equal("This item does not install successfully. No registry information.", error);

            // Leading zeros do not count, so 01.02.0003 matches 1.2.3 and flag stays 0. Against
            // 1.2.4 the check fails, sets flag to 2 and reports the installed version as 1.2.3.
            using (RegistrySeed seed = new RegistrySeed().Set(@"SOFTWARE\InstTests\App", "DisplayVersion", "01.02.0003"))
            {
                Assert.True(VersionCheckFunction.Software_Desktop_Check(key, "1.2.3", ref flag, out error));
                Assert.Equal(0, flag);
                Assert.False(VersionCheckFunction.Software_Desktop_Check(key, "1.2.4", ref flag, out error));
                Assert.Equal(2, flag);
                Assert.Equal("Installation information is not correct. Installed : 1.2.3, Item : 1.2.4", error);

                // Setting an existing value overwrites it without recording it twice, so disposing
                // the seed removes DisplayVersion once; "07" still matches "7".
                seed.Set(@"SOFTWARE\InstTests\App", "DisplayVersion", "07");
                Assert.True(VersionCheckFunction.Software_Desktop_Check(key, "7", ref flag, out error));
            }
        }

        [Fact]
        public void StoreAppCheckLooksForTheAppsVersionFolder()
        {
            // StoreAppDir moves into Dir, and the folder name holds the package name, version and
            // x64 architecture after underscores.
            FilePath.StoreAppDir = Path.Combine(env.Dir, "WindowsApps");
            Directory.CreateDirectory(Path.Combine(FilePath.StoreAppDir, "Briveria.AbmApp_1.2.3.0_x64__8wekyb3d8bbwe"));
            int flag = 0;
            string error;

            // The space in the first name does not stop the match. A newer expected version fails
            // with flag 2, and the error starts with the installed folder's name.
            Assert.True(VersionCheckFunction.Software_StoreApp_Check("Briveria. AbmApp", "1.2.3.0", "64", ref flag, out error));
            Assert.False(VersionCheckFunction.Software_StoreApp_Check("Briveria.AbmApp", "1.2.4.0", "64", ref flag, out error));
            Assert.Equal(2, flag);
            Assert.StartsWith("Installation information is not correct. Installed : Briveria.AbmApp_1.2.3.0", error);
        }

        [Fact]
        public void CallTestWHQLRunsTheTestDirectlyOrThroughTheSender()
        {
            // With no TestWHQL program in Dir the call returns false.
            Assert.False(BRIVERIAFunction.CallTestWHQL(env.Dir));

            // A script at the TestWHQL name runs directly. Its exit code 0 lands in
            // ProcessHandle.ExitCode, its output file appears in Dir, and the command is written
            // to the CMD log.
            env.Script(FilePath.TestWHQL, "echo ran >> whql.txt");
            Assert.True(BRIVERIAFunction.CallTestWHQL(env.Dir));
            Assert.Equal(0, ProcessHandle.ExitCode);
            Assert.True(File.Exists(Path.Combine(env.Dir, "whql.txt")));
            Assert.Contains(FilePath.TestWHQL, File.ReadAllText(Path.Combine(FilePath.LogDir, FilePath.MutexName, FilePath.CMDLogFilePath), System.Text.Encoding.Unicode));

            // Once the sender exists it is started instead, with the full TestWHQL path as its
            // first argument. The call still returns true while ExitCode holds the sender's 3.
            env.Script(FilePath.BRIVERIASender, "echo \"$1\" > sent.txt\nexit 3");
            Assert.True(BRIVERIAFunction.CallTestWHQL(env.Dir));
            Assert.Equal(3, ProcessHandle.ExitCode);
            Assert.Equal(Path.Combine(env.Dir, FilePath.TestWHQL), File.ReadAllText(Path.Combine(env.Dir, "sent.txt")).Trim());

            // With the sender gone and TestWHQL replaced by plain text, starting it fails, so the
            // call returns false.
            File.Delete(Path.Combine(env.Dir, FilePath.BRIVERIASender));
            File.Delete(Path.Combine(env.Dir, FilePath.TestWHQL));
            env.Write(FilePath.TestWHQL, "not a program");
            Assert.False(BRIVERIAFunction.CallTestWHQL(env.Dir));
        }

        [Fact]
        public void ProcessHandleWaitsOrLeavesTheProgramRunning()
        {
            env.Script("slow.sh", "sleep 2\nexit 4");
            // ExitCode is cleared first, so the first assert shows that a timeout of -2 returns
            // without the script's 4. A timeout of 0 waits and picks the 4 up.
            ProcessHandle.ExitCode = 0;
            Assert.Equal(0, ProcessHandle.Start(env.Dir, "slow.sh", "", -2, false, false, false));
            Assert.Equal(0, ProcessHandle.ExitCode);
            Assert.Equal(0, ProcessHandle.Start(env.Dir, "slow.sh", "", 0, false, false, false));
            Assert.Equal(4, ProcessHandle.ExitCode);
        }

        [Fact]
        public void SystemFreeSpaceIsLowOnlyBelowTheLimit()
        {
            // True means free space is below the limit: ulong.MaxValue is above any disk, and
            // nothing is below 0. The low case is logged with the limit followed by G.
            Assert.True(CommonFunc.GetSystemFreeSpace(env.Dir, ulong.MaxValue));
            Assert.False(CommonFunc.GetSystemFreeSpace(env.Dir, 0));
            Assert.Contains("Free Space < " + ulong.MaxValue + "G", env.CommonLog);
        }
    }
}
