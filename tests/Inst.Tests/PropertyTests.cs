/*
 * Checks the install's properties, each test in its own TestEnv. It checks that flow flags survive
 * a save to a registry key and a reload, and that the INI path and the two times come from files
 * in the program's folder. It also checks that the HDI language group is read from the image name
 * in the version file.
 */
using System;
using System.IO;
using InstClassLibrary;
using Xunit;

namespace Inst.Tests
{
    /// <summary>
    /// The install's properties: flow state in the registry, the INI path, times and the HDI
    /// language group.
    /// </summary>
    public class PropertyTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own temporary folder,
        /// and Dispose below removes it.
        /// </summary>
        private readonly TestEnv env = new TestEnv();

        public void Dispose()
        {
            env.Dispose();
        }

        [Fact]
        public void FlowSavesItsFlagsAndReadsThemBack()
        {
            // The key sits under SOFTWARE\InstTests, the subtree TestEnv.Dispose deletes, so a
            // failing assert leaves no flow state behind.
            Property_Inst IP = new Property_Inst { KeyPath = @"SOFTWARE\InstTests\Flow" };
            Property_Flow flow = new Property_Flow(IP);
            try
            {
                Assert.True(flow.FirstRun);
                flow.StageFlag = 7;
                flow.RBTFlag = 1;
                flow.RetryFlag = 2;
                flow.SaveRegistry();

                // A second Property_Flow over the same Property_Inst must see what SaveRegistry
                // wrote, so it is no longer a first run.
                Property_Flow next = new Property_Flow(IP);
                Assert.False(next.FirstRun);
                Assert.Equal(7, next.StageFlag);
                Assert.Equal(1, next.RBTFlag);
                Assert.Equal(2, next.RetryFlag);

                // Reset puts RBTFlag back to 0 but keeps StageFlag at 7.
                next.Reset();
                Assert.Equal(7, next.StageFlag);
                Assert.Equal(0, next.RBTFlag);
            }
            finally
            {
                flow.DeleteRegistry();
            }
            // Once the key is deleted a new flow is a first run again, and deleting the missing
            // key a second time must not throw.
            Assert.True(new Property_Flow(IP).FirstRun);
            flow.DeleteRegistry();
        }

        [Fact]
        public void IniPathAndTimesComeFromTheProgramsFolder()
        {
            Property_Inst IP = new Property_Inst();
            // Without Inst.ini the path is null, the exec check fails and the times fall back to
            // int.MaxValue - 1 and -1.
            Assert.Null(IP.INIPath);
            Assert.False(IP.Run_Property_Inst_Check_Exec());
            Assert.Equal(int.MaxValue - 1, IP.Time);
            Assert.Equal(-1, IP.FinalTime);

            // The name is joined with a Windows backslash, so on this host the file lands beside
            // Dir, not in it; WriteOutside keeps it for deletion.
            string ini = env.WriteOutside(Property_Inst.DirPath + @"\Inst.ini", "");
            env.Write("AsTime.ini", "[Time]\nInst=30\nFinal=45\n");
            // A Property_Inst built after both files exist finds Inst.ini, passes the check and
            // takes Time 30 and FinalTime 45 from AsTime.ini's [Time] section.
            IP = new Property_Inst();
            Assert.Equal(ini, IP.INIPath);
            Assert.True(IP.Run_Property_Inst_Check_Exec());
            Assert.Equal(30, IP.Time);
            Assert.Equal(45, IP.FinalTime);
        }

        [Fact]
        public void HDILanguageGroupFollowsTheImageNamesForm()
        {
            InstFilePath.AsHDIVer = Path.Combine(env.Dir, "AsHDIVer.txt");
            Assert.Null(new Property_Inst().HDILanguageGroup);
            // Each pair is the line written to AsHDIVer and the group expected from it; the null
            // case shows that a name without a language part gives no group.
            foreach (var image in new[] { new[] { "ASRCD01EN-W11", "EN" }, new[] { "ASRCD-W11", null }, new[] { "ASHDI-JP-W11", "JP" }, new[] { "W11_PRO_TW", "TW" } })
            {
                File.WriteAllText(InstFilePath.AsHDIVer, image[0] + "\n");
                Assert.Equal(image[1], new Property_Inst().HDILanguageGroup);
            }
        }
    }
}
