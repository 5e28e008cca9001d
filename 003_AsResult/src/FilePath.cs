using System;
using System.IO;

namespace AsResult
{
    /// <summary>
    /// The files the panels show, in the folder path under LogDir. The item info and error message
    /// files are the ones the installer (VelraVo's FilePath) writes.
    /// </summary>
    class FilePath
    {
        public static String LogDir = @"C:\Windows\Log";

        /// <summary>
        /// Set by the form from its title argument.
        /// </summary>
        public static String path = "inst";

        public static String ProjectInfoFilePath
        {
            get { return Path.Combine(LogDir, path, "ProjectInfo.log"); }
        }

        public static String ComputerInfoFilePath
        {
            get { return Path.Combine(LogDir, path, "ComputerInfo.log"); }
        }

        public static String ItemInfoFilePath
        {
            get { return Path.Combine(LogDir, path, "ItemInfo.log"); }
        }

        public static String ErrorMessageFilePath
        {
            get { return Path.Combine(LogDir, path, "ErrorMessage.log"); }
        }
    }
}
