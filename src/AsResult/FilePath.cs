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

        /// <summary>
        /// The folder named path, matched ignoring case as Windows does, so that "inst" finds the
        /// installer's "Inst" folder on any file system.
        /// </summary>
        private static String Folder
        {
            get
            {
                if (Directory.Exists(LogDir))
                {
                    foreach (String dir in Directory.GetDirectories(LogDir))
                    {
                        if (Path.GetFileName(dir).Equals(path, StringComparison.OrdinalIgnoreCase))
                        {
                            return dir;
                        }
                    }
                }
                return Path.Combine(LogDir, path);
            }
        }

        public static String ProjectInfoFilePath
        {
            get { return Path.Combine(Folder, "ProjectInfo.log"); }
        }

        public static String ComputerInfoFilePath
        {
            get { return Path.Combine(Folder, "ComputerInfo.log"); }
        }

        public static String ItemInfoFilePath
        {
            get { return Path.Combine(Folder, "ItemInfo.log"); }
        }

        public static String ErrorMessageFilePath
        {
            get { return Path.Combine(Folder, "ErrorMessage.log"); }
        }
    }
}
