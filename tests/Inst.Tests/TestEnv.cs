using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using InstClassLibrary;
using Microsoft.Win32;
using VelraVo;
using Xunit;

// The tests share static settings (FilePath, Property_Inst.DirPath) and the registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Inst.Tests
{
    /// <summary>
    /// A temporary folder outside the source tree that holds the log folder (LogDir) and stands as
    /// the program's folder (Property_Inst.DirPath).
    /// </summary>
    internal sealed class TestEnv : IDisposable
    {
        public readonly string Dir;
        private readonly string oldDirectory = Environment.CurrentDirectory;
        private readonly List<string> outside = new List<string>();

        /// <summary>
        /// The working folder moves to Dir, where the code's relative Windows paths (C:\Windows\...)
        /// land.
        /// </summary>
        public TestEnv()
        {
            Wmi.Use();
            Dir = Path.Combine(Path.GetTempPath(), "InstTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Environment.CurrentDirectory = Dir;
            FilePath.LogDir = Path.Combine(Dir, "Log");
            InstFilePath.Init();
            typeof(Property_Inst).GetField("_dirPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Dir);
            CommonFunc.LogMsg = "";
        }

        public string Write(string relativePath, string text)
        {
            string path = Path.Combine(Dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// A file whose name the code builds with a Windows backslash, so it lands beside Dir.
        /// </summary>
        public string WriteOutside(string path, string text)
        {
            File.WriteAllText(path, text);
            outside.Add(path);
            return path;
        }

        /// <summary>
        /// A shell script under the given name that the code can start.
        /// </summary>
        public string Script(string relativePath, string body)
        {
            return Executable(Write(relativePath, "#!/bin/sh\n" + body + "\n"));
        }

        public static string Executable(string path)
        {
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        public string CommonLog
        {
            get { return File.ReadAllText(Path.Combine(FilePath.LogDir, FilePath.MutexName, FilePath.CommonLogFilePath), System.Text.Encoding.Unicode); }
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDirectory;
            RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).DeleteSubKeyTree(@"SOFTWARE\InstTests", false);
            outside.ForEach(File.Delete);
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>
    /// The WMI repository of the stand-in (Wmi.ini), which a process reads once: one file for
    /// every test.
    /// </summary>
    internal static class Wmi
    {
        public const string AudioGuid = "{4d36e97d-e325-11ce-bfc1-08002be10318}";

        static Wmi()
        {
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wmi.ini"));
        }

        public static void Use()
        {
        }
    }

    /// <summary>
    /// Values seeded under HKEY_LOCAL_MACHINE (Mono's file registry); disposing removes what was
    /// added.
    /// </summary>
    internal sealed class RegistrySeed : IDisposable
    {
        private readonly List<string> createdKeys = new List<string>();
        private readonly List<KeyValuePair<string, string>> addedValues = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// A key that the code under test makes: disposing removes what did not exist before.
        /// </summary>
        public RegistrySeed Key(string keyPath)
        {
            RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            string[] parts = keyPath.Split('\\');
            for (int i = 1; i <= parts.Length; i++)
            {
                string path = string.Join("\\", parts, 0, i);
                using (RegistryKey key = machine.OpenSubKey(path))
                {
                    if (key == null)
                    {
                        createdKeys.Add(path);
                        break;
                    }
                }
            }
            return this;
        }

        public RegistrySeed Set(string keyPath, string name, object value)
        {
            Key(keyPath);
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(keyPath))
            {
                if (key.GetValue(name) == null)
                {
                    addedValues.Add(new KeyValuePair<string, string>(keyPath, name));
                }
                key.SetValue(name, value);
            }
            return this;
        }

        public void Dispose()
        {
            RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            foreach (var value in addedValues)
            {
                using (RegistryKey key = machine.OpenSubKey(value.Key, true))
                {
                    key?.DeleteValue(value.Value, false);
                }
            }
            createdKeys.ForEach(k => machine.DeleteSubKeyTree(k, false));
        }

        /// <summary>
        /// A 64-bit Windows 10 build 19045 with the given UBR and edition.
        /// </summary>
        public static RegistrySeed Windows10(int ubr = 1200, string edition = "Professional")
        {
            const string key = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";
            return new RegistrySeed()
                .Set(key, "CurrentMajorVersionNumber", 10)
                .Set(key, "CurrentMinorVersionNumber", 0)
                .Set(key, "CurrentBuildNumber", "19045")
                .Set(key, "UBR", ubr)
                .Set(key, "EditionID", edition);
        }
    }
}
