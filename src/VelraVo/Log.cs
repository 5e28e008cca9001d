using System;
using System.IO;

namespace VelraVo
{
    /// <summary>
    /// Appends one timestamped line per call to the logs in the log folder (LogDir\MutexName).
    /// </summary>
    public class Log
    {
        public static object _lock = new object();

        /// <summary>
        /// Writes to the common log.
        /// </summary>
        public static void Write(string funcFile, string func, string message)
        {
            Append(FilePath.CommonLogFilePath, funcFile, func, message);
        }

        /// <summary>
        /// Writes to the device log and, when toCommon is set, to the common log as well.
        /// </summary>
        public static void Device_Write(string funcFile, string func, string message, bool toCommon)
        {
            Append(FilePath.DeviceLogFilePath, funcFile, func, message);
            if (toCommon)
            {
                Write(funcFile, func, message);
            }
        }

        internal static void Append(string fileName, string funcFile, string func, string message)
        {
            var file = new FileInfo(Path.Combine(FilePath.LogDir, FilePath.MutexName, fileName));
            if (!file.Directory.Exists)
            {
                file.Directory.Create();
            }

            // The lock serializes appends within this process; lines are written as UTF-16 text.
            lock (_lock)
            {
                string writeText = $"{DateTime.Now:yyyy/MM/dd HH:mm:ss}[{funcFile}][{func}]{message}" + Environment.NewLine;
                File.AppendAllText(file.FullName, writeText, System.Text.Encoding.Unicode);
            }
        }
    }
}
