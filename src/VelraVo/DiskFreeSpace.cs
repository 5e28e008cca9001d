using System;
using System.IO;

namespace VelraVo
{
    /// <summary>
    /// Free space on the drive that holds a folder.
    /// </summary>
    public class DiskFreeSpace
    {
        private string directoryName;
        public ulong freeBytesAvailable;

        public DiskFreeSpace(string directoryName)
        {
            this.directoryName = directoryName;
        }

        /// <summary>
        /// Reads the free bytes of the drive whose root is the longest prefix of the folder's full
        /// path. Returns false when no drive holds it or the drive can't be read.
        /// </summary>
        public bool GetDiskFreeSpace()
        {
            try
            {
                string fullPath = Path.GetFullPath(directoryName).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                DriveInfo holder = null;
                int holderLength = 0;
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    string root = drive.RootDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) && root.Length > holderLength)
                    {
                        holder = drive;
                        holderLength = root.Length;
                    }
                }
                if (holder == null)
                {
                    CommonFunc.ShowLogMsg("DiskFreeSpace", "GetDiskFreeSpace", "No drive holds " + fullPath, false, "");
                    return false;
                }
                freeBytesAvailable = (ulong)holder.AvailableFreeSpace;
                return true;
            }
            catch (Exception ex)
            {
                CommonFunc.ShowLogMsg("DiskFreeSpace", "GetDiskFreeSpace", "GetDiskFreeSpace Exception. message : " + ex.Message, false, "");
                return false;
            }
        }
    }
}
