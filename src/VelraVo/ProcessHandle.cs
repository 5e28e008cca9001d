using System;
using System.Diagnostics;
using System.IO;

namespace VelraVo
{
    /// <summary>
    /// Starts a program from its folder and waits for it. Every command is written to the CMD log.
    /// </summary>
    public class ProcessHandle
    {
        /// <summary>
        /// Exit code of the last program that ended while it was waited for.
        /// </summary>
        public static int ExitCode = 0;

        /// <summary>
        /// timeOut is in minutes: 0 waits with no limit and a negative value does not wait.
        /// Returns 0 when the program started (and, where waited for, ended in time), -1 when it
        /// could not start and 1 when it ran out of time.
        /// </summary>
        public static int Start(string dirPath, string fileName, string arguments, int timeOut, bool hide, bool wow64Off, bool shell)
        {
            string filePath = Path.GetFullPath(Path.Combine(dirPath, fileName));
            Log.Append(FilePath.CMDLogFilePath, "ProcessHandle", "Start", "\"" + filePath + "\" " + arguments);

            ProcessStartInfo startInfo = new ProcessStartInfo(filePath, arguments);
            // Mono splits the arguments as a shell does, where a backslash escapes: doubled, each
            // one reaches the program as written. It reads the program's path with backslashes as
            // slashes but can't enter a working folder that has them, so a folder that isn't there
            // as written leaves the working folder as it is.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                startInfo.Arguments = arguments.Replace("\\", "\\\\");
            }
            if (Directory.Exists(dirPath))
            {
                startInfo.WorkingDirectory = Path.GetFullPath(dirPath);
            }
            startInfo.UseShellExecute = shell;
            if (hide)
            {
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }

            Process process;
            try
            {
                if (wow64Off)
                {
                    Wow64FsRedirection.EnableWow64FsRedirection(false);
                }
                try
                {
                    process = Process.Start(startInfo);
                }
                finally
                {
                    if (wow64Off)
                    {
                        Wow64FsRedirection.EnableWow64FsRedirection(true);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonFunc.ShowLogMsg("ProcessHandle", "Start", "[Error] Start " + filePath + " Fail. Exception Message : " + ex.Message, false, "");
                return -1;
            }

            if (timeOut < 0 || process == null)
            {
                return 0;
            }

            using (process)
            {
                if (!process.WaitForExit(timeOut == 0 ? -1 : timeOut * 60 * 1000))
                {
                    CommonFunc.ShowLogMsg("ProcessHandle", "Start", "[Error] " + filePath + " Time Out : " + timeOut + " min", false, "");
                    return 1;
                }
                ExitCode = process.ExitCode;
            }
            CommonFunc.ShowLogMsg("ProcessHandle", "Start", filePath + " ExitCode : " + ExitCode, false, "");
            return 0;
        }
    }
}
