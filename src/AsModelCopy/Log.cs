/*
 * Appends timestamped lines to the file at LogFilePath, creating its folder first when missing.
 * Each line holds the date and time, the two bracketed labels and the message.
 */
using System;
using System.IO;

namespace AsModelCopy
{
    public class Log
    {
        public static string LogFilePath = @"C:\Windows\Inst_AsModelCopy.log";

        public static object _lock = new object();

        /// <summary>
        /// ログを書込む
        /// </summary>
        /// <param name="funcFile">FuncNameがあるCSファイル名</param>
        /// <param name="func">関数名</param>
        /// <param name="message">ログ出力内容</param>
        public static void Write(string funcFile, string func, string message)
        {
            var file = new FileInfo(LogFilePath);
            if (!file.Directory.Exists)
            {
                file.Directory.Create();
            }

            lock (_lock)
            {
                string writeText = $"{DateTime.Now:yyyy/MM/dd HH:mm:ss}[{funcFile}][{func}]{message}" + Environment.NewLine;
                // The append runs under the shared lock, so concurrent callers in this process do
                // not interleave their lines. The text is written as UTF-16 (Encoding.Unicode).
                File.AppendAllText(file.FullName, writeText, System.Text.Encoding.Unicode);
            }
        }
    }
}
