/*
 * Runs the SecureStorageGadget program's private Main with no arguments and checks the trace
 * events it writes to the AbmTraceLoggingProvider source. A fake xdg-open placed first on PATH
 * stands in for the URI handler. It records the URI it was given, and its exit code decides
 * whether the launch succeeds. The constructor and Dispose share the PATH value and the temp
 * folder, putting the fake in place and restoring PATH afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Abm.Tests
{
    public class SecureStorageGadgetTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test instance, so a script or "opened" record left by an earlier
        /// run is never read.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "AbmTests_" + Guid.NewGuid().ToString("N"));
        private readonly string path = Environment.GetEnvironmentVariable("PATH");

        public SecureStorageGadgetTests()
        {
            Directory.CreateDirectory(dir);
            // The launcher opens URIs through xdg-open: this one records the URI and ends with the
            // code that the test gives.
            Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", path);
            Directory.Delete(dir, true);
        }

        private string[] Run(int openerExitCode)
        {
            string opener = Path.Combine(dir, "xdg-open");
            // The script writes its first argument to "opened" and exits with the given code. A
            // non-zero code is how the launcher learns that no handler took the URI.
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > \"" + Path.Combine(dir, "opened") + "\"\nexit " + openerExitCode + "\n");
            // The shell only runs the script by name once it is marked executable.
            Process.Start("chmod", "+x \"" + opener + "\"").WaitForExit();
            using var listener = new TraceLoggerTests.Listener { ProviderName = "AbmTraceLoggingProvider" };
            typeof(AbmConsole.Tools.SecureStorageGadget.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
            // Every event has to use the TraceLog event name, and payload 0 carries the message.
            Assert.All(listener.Events, e => Assert.Equal("TraceLog", e.EventName));
            return listener.Events.Select(e => (string)e.Payload[0]).ToArray();
        }

        [Fact]
        public void WithoutArgumentsItLaunchesTheAppBetweenEnterAndExit()
        {
            string uri = new Uri("briveria-abm://SecureDrive").AbsoluteUri;
            Assert.Equal(new[] { "Program.LaunchAbmUap -> Enter", "Program.LaunchAbmUap -> URI launched: " + uri, "Program.LaunchAbmUap -> Exit" }, Run(0));
            Assert.Equal(uri, File.ReadAllText(Path.Combine(dir, "opened")).Trim());

            // With exit code 3 the opener reports no handler, so the middle event becomes the
            // failure message.
            Assert.Equal(new[] { "Program.LaunchAbmUap -> Enter", "Program.LaunchAbmUap -> URI launch failed.", "Program.LaunchAbmUap -> Exit" }, Run(3));
        }
    }
}
