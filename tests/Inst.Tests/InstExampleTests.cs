/*
 * Runs InstExample's Main on a folder holding Inst.ini and checks the lines it prints. It first
 * prints the OS and model, then whether each stage fits. The registry is seeded as Windows 10
 * under Property_Inst's key path. Stage 1 asks for Win10 and its setup.exe exists, while Stage 4
 * asks for Win11.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Inst.Tests
{
    public class InstExampleTests : IDisposable
    {
        private readonly TestEnv env = new TestEnv();
        /// <summary>
        /// Seeds the registry as Windows 10 under the key path that Property_Inst reads.
        /// </summary>
        private readonly RegistrySeed os = RegistrySeed.Windows10().Key(new InstClassLibrary.Property_Inst().KeyPath);

        public void Dispose()
        {
            os.Dispose();
            env.Dispose();
        }

        [Fact]
        public void ExamplePrintsTheStagesThatFit()
        {
            env.Write("Inst.ini",
                "[OS_Language_Tag]\nWNT_10.0=Win10\n[Driver_CD]\nOS_VERSION=Win10\nSystem_Type=64\nModel=BOARD-A\n" +
                "[ScdInst]\nAsStart64=" + env.Dir + "\n" +
                "[Stage 1]\nAPP_Name=Audio\nAsType=SCDINST\nSystem_Type=64\nOS_VERSION=Win10\nOS_Edition=Others\nModel=BOARD-A\nAsName=Audio\nAsCmd=setup.exe\nType=Driver\n" +
                "[Stage 4]\nAPP_Name=Tool\nAsType=SCDINST\nSystem_Type=64\nOS_VERSION=Win11\nOS_Edition=Others\nModel=BOARD-A\nAsName=Tool\nAsCmd=tool.exe\nType=AP\n");
            // Stage 1 only fits when its install file exists under AsStart64/AsName.
            env.Write(Path.Combine("Audio", "setup.exe"), "");
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Captures console output, which the finally block restores even if Main throws.
            Console.SetOut(output);
            try
            {
                // Main takes the folder as its one argument and returns an int exit code.
                object code = Assembly.Load("InstExample").GetType("InstExample.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { env.Dir } });
                Assert.Equal(0, code);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal(new[] { "OS : Win10 64-bit, model : BOARD-A", "Stage 1 Audio : fits", "Stage 4 Tool : does not fit" },
                output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
