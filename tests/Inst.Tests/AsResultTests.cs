/*
 * Builds the AsResult error screen's panels and checks the text their labels take from log files
 * under AsResult.FilePath. With no files, ReadInfo leaves every label empty. The project, computer
 * and debug panels append their file's text on each read, while the item panel shows its file
 * once. The second test has the installer's stage reader write the item info file, then reads it
 * through the item panel.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AsResult;
using Xunit;

namespace Inst.Tests
{
    /// <summary>
    /// The error screen's panels and the files they show (Windows Forms: runs under xvfb-run).
    /// </summary>
    public class AsResultTests : IDisposable
    {
        private readonly TestEnv env = new TestEnv();

        public AsResultTests()
        {
            // A line on standard input that the panels must leave alone: a read would block the
            // window while a launching program keeps its input open.
            Console.SetIn(new StringReader("operator input\n"));
            // LogDir and path are static, so each test instance sets them before building panels;
            // the files are read from LogDir/path.
            AsResult.FilePath.LogDir = Path.Combine(env.Dir, "Screen");
            AsResult.FilePath.path = "inst";
        }

        public void Dispose()
        {
            env.Dispose();
        }

        private static string Text(Control panel, string label)
        {
            // Searches nested controls too and takes the first match.
            return panel.Controls.Find(label, true)[0].Text;
        }

        private string Write(string file, string text)
        {
            return env.Write(Path.Combine("Screen", "inst", file), text);
        }

        [Fact]
        public void PanelsShowTheirFiles()
        {
            ProjectInfo project = new ProjectInfo();
            ComputerInfo computer = new ComputerInfo();
            ItemInfo item = new ItemInfo();
            // The constructor's text becomes the title label, and ErrorMessage.log fills the body.
            DebugPanel debug = new DebugPanel("Install file does not exist!!");
            project.ReadInfo();
            computer.ReadInfo();
            item.ReadInfo();
            debug.ReadInfo();
            Assert.Equal("", Text(project, "ProjectInfo_label") + Text(project, "ProjectInfo_label2") + Text(computer, "ComputerInfo_label") + Text(item, "ItemInfo_label") + Text(debug, "DebugText_label"));
            Assert.Equal("Install file does not exist!!", Text(debug, "Title_Label"));

            string nl = Environment.NewLine;
            // Seven lines: the first five fill ProjectInfo_label and the rest go to
            // ProjectInfo_label2.
            Write("ProjectInfo.log", "1\n2\n3\n4\n5\n6\n7\n");
            Write("ComputerInfo.log", "CPU\n");
            Write("ItemInfo.log", "Audio\n");
            Write("ErrorMessage.log", "failed\n");
            // Two reads show which panels append and which show their text once.
            for (int i = 0; i < 2; i++)
            {
                project.ReadInfo();
                computer.ReadInfo();
                item.ReadInfo();
                debug.ReadInfo();
            }

            string left = "1" + nl + "2" + nl + "3" + nl + "4" + nl + "5" + nl;
            Assert.Equal(left + left, Text(project, "ProjectInfo_label"));
            Assert.Equal("6" + nl + "7" + nl + "6" + nl + "7" + nl, Text(project, "ProjectInfo_label2"));
            Assert.Equal("CPU" + nl + "CPU" + nl, Text(computer, "ComputerInfo_label"));
            Assert.Equal("Audio" + nl, Text(item, "ItemInfo_label"));
            Assert.Equal("failed" + nl + "failed" + nl, Text(debug, "DebugText_label"));
            // Standard input still holds its line, so none of the panels read from it.
            Assert.Equal("operator input", Console.ReadLine());
        }

        [Fact]
        public void ItemPanelShowsTheStageTheInstallerRead()
        {
            // Points the panel at VelraVo's log folder, where the stage reader writes the item
            // info file.
            AsResult.FilePath.LogDir = VelraVo.FilePath.LogDir;
            string ini = env.Write("Inst.ini", "[Stage 3]\nAPP_Name=Audio Driver\nAsName=Audio\nAsCmd=setup.exe\n");
            VelraVo.INIReadHandle read = new VelraVo.INIReadHandle();
            read.SetReadInIPath(ini);
            // Constructing the stage writes the item info file; the object itself is not needed.
            new InstClassLibrary.INIProperty_Stage(3, read, new InstClassLibrary.Property_Inst(), new InstClassLibrary.INIProperty_ScdInst(read, new InstClassLibrary.Property_Inst()));

            ItemInfo item = new ItemInfo();
            item.ReadInfo();
            Assert.StartsWith("[Item 3]" + Environment.NewLine + "APP_Name : Audio Driver", Text(item, "ItemInfo_label"));
        }
    }
}
