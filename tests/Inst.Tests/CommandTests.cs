using System;
using System.IO;
using System.Linq;
using InstClassLibrary;
using VelraVo;
using Xunit;

namespace Inst.Tests
{
    /// <summary>
    /// VelraVo's folder and file operations through the command processor stand-in, put where
    /// the code's C:\Windows\System32\cmd.exe resolves under Mono: C:/Windows/System32/cmd.exe in
    /// the working folder.
    /// </summary>
    public class CommandTests : IDisposable
    {
        private readonly TestEnv env = new TestEnv();

        public CommandTests()
        {
            // On Linux "C:" is an ordinary folder name, so this is
            // Dir/C:/Windows/System32/cmd.exe.
            string cmd = Path.Combine(env.Dir, "C:", "Windows", "System32", "cmd.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(cmd));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cmd.exe"), cmd, true);
            TestEnv.Executable(cmd);
        }

        public void Dispose()
        {
            env.Dispose();
        }

        private string[] Names(string folder)
        {
            // Paths relative to env.Dir, with the separator dropped by the +1 and sorted, so the
            // comparison does not depend on listing order.
            return Directory.GetFiles(Path.Combine(env.Dir, folder), "*", SearchOption.AllDirectories).Select(f => f.Substring(env.Dir.Length + 1)).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void FolderTreeIsCopiedAndDeleted()
        {
            env.Write(Path.Combine("Source Tree", "a.txt"), "a");
            env.Write(Path.Combine("Source Tree", "sub", "b.txt"), "b");
            string copy = Path.Combine(env.Dir, "Copy");

            // The space in "Source Tree" means the command has to quote its paths.
            Assert.True(CommonFunc.CopyFolderToFolder(Path.Combine(env.Dir, "Source Tree"), copy));
            Assert.Equal(new[] { Path.Combine("Copy", "a.txt"), Path.Combine("Copy", "sub", "b.txt") }, Names("Copy"));
            // A missing source folder gives false.
            Assert.False(CommonFunc.CopyFolderToFolder(Path.Combine(env.Dir, "Missing"), copy));

            CommonFunc.DeleteFolderFuction(copy);
            Assert.False(Directory.Exists(copy));
            // The command log is UTF-16 and sits at LogDir/MutexName/CMDLogFilePath.
            Assert.Contains("rmdir /S /Q \"" + copy + "\"", File.ReadAllText(Path.Combine(FilePath.LogDir, FilePath.MutexName, FilePath.CMDLogFilePath), System.Text.Encoding.Unicode));
        }

        [Fact]
        public void FilesThatAPatternPicksAreCopiedAndDeleted()
        {
            env.Write(Path.Combine("Shortcuts", "a.lnk"), "a");
            env.Write(Path.Combine("Shortcuts", "b.lnk"), "b");
            env.Write(Path.Combine("Shortcuts", "readme"), "c");
            env.Write(Path.Combine("Shortcuts", "sub", "d.lnk"), "d");

            // Windows-style \*.lnk and a trailing backslash are added to the paths. Only top-level
            // .lnk files are copied, not sub\d.lnk.
            CommonFunc.CopyFileInFolder(Path.Combine(env.Dir, "Shortcuts") + @"\*.lnk", Path.Combine(env.Dir, "Desktop") + @"\");
            Assert.Equal(new[] { Path.Combine("Desktop", "a.lnk"), Path.Combine("Desktop", "b.lnk") }, Names("Desktop"));

            // *.* also picks readme, which has no extension.
            CommonFunc.CopyFileInFolder(Path.Combine(env.Dir, "Shortcuts") + @"\*.*", Path.Combine(env.Dir, "Desktop") + @"\");
            Assert.Contains(Path.Combine("Desktop", "readme"), Names("Desktop"));

            CommonFunc.DeleteFileInFolder(Path.Combine(env.Dir, "Desktop") + @"\*.lnk");
            Assert.Equal(new[] { Path.Combine("Desktop", "readme") }, Names("Desktop"));
            CommonFunc.DeleteFileInFolder(Path.Combine(env.Dir, "Desktop") + @"\*.*");
            Assert.Empty(Names("Desktop"));
            // The count line has two spaces before the number.
            Assert.Contains("Folder File Count :  0", env.CommonLog);
        }

        [Fact]
        public void ESupportGoesWithItsLastDriverFolder()
        {
            // .NET names the folder C:\eSupport as written; the command processor finds eDriver in it.
            Directory.CreateDirectory(Path.Combine(env.Dir, @"C:\eSupport", "eDriver", "I386"));
            // With eDriver as its only content, the whole C:\eSupport folder goes, not just
            // eDriver.
            InstFunction.DeleteESupportEDriver();
            Assert.False(Directory.Exists(Path.Combine(env.Dir, @"C:\eSupport")));
        }
    }
}
