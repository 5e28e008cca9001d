using System;
using System.IO;

namespace VelraVo
{
    /// <summary>
    /// Shared locations and file names. The program's own FilePath class (InstFilePath) fills in
    /// the log names and the mutex name; the log folder is LogDir\MutexName.
    /// </summary>
    public class FilePath
    {
        public static String LogDir = @"C:\Windows\Log";
        public static String MutexName;
        public static String RunKeyName;
        public static String SIVerifyFileDir;

        public static String CommonLogFilePath;
        public static String CMDLogFilePath;
        public static String ExceptionLogFilePath;
        public static String DeviceLogFilePath;

        public static String AsModelCopy = @"AsModelCopy.exe";
        public static String TestWHQL = @"TestWHQL.exe";
        public static String BRIVERIASender = @"BRIVERIASender.exe";
        public static String SERROR = @"AsResult.exe";
        public static String StoreAppDir = @"C:\Program Files\WindowsApps";

        /// <summary>
        /// The item info and error message files of the error screen (AsResult), which reads them
        /// from the same log folder.
        /// </summary>
        public static String ItemInfoFilePath
        {
            get { return Path.Combine(LogDir, MutexName, "ItemInfo.log"); }
        }

        public static String ErrorMessageFilePath
        {
            get { return Path.Combine(LogDir, MutexName, "ErrorMessage.log"); }
        }
    }
}
