/*
 * Static helpers for the install run: a start-up gate, shortcut copying between the public desktop
 * and a BRIVERIA shortcuts folder, removal of the C:\eSupport tree, and checks for a debug marker
 * file and crash dump files. Each one works directly on fixed paths through CommonFunc or
 * System.IO and keeps no state between calls.
 */
using Microsoft.Win32;
using System;
using VelraVo;
using System.IO;

namespace InstClassLibrary
{
    public class InstFunction
    {

        public static bool DetectionStatus()
        {
            CommonFunc.ShowLogMsg("InstFunction","DetectionStatus", "Detection Status Executing", false, "");
            // The mutex check runs before the argument check, and either one failing makes the
            // whole gate fail. Success needs one of /inst or -inst among the arguments.
            if(!CommonFunc.ExecuteMutex(FilePath.MutexName))
            {
                CommonFunc.ShowLogMsg("InstFunction", "DetectionStatus", "ExecuteMutex Error", false, "");
                return false;
            }

            if(!CommonFunc.DetectionArgs(new String[]{"/inst","-inst"}))
            {
                CommonFunc.ShowLogMsg("InstFunction", "DetectionStatus", "Args Error", false, "");
                return false;
            }

            CommonFunc.ShowLogMsg("InstFunction", "DetectionStatus", "Detection Status Successful Execution", false, "");
            return true;
        }

        public static void CopyShortcutsToDesktop()
        {
            CommonFunc.ShowLogMsg("InstFunction","CopyShortcutsToDesktop","Copy Shortcuts To Desktop Executing");
            // Reverse of CopyShortcutsToBRIVERIAFolder: copies every file from the saved shortcuts
            // folder back onto the public desktop.
            CommonFunc.CopyFileInFolder(@"C:\Windows\BRIVERIA\Shortcuts\*.*",@"C:\Users\Public\Desktop\");
        }

        public static void CopyShortcutsToBRIVERIAFolder()
        {
            CommonFunc.ShowLogMsg("InstFunction", "CopyShortcutsToBRIVERIAFolder", "Copy Shortcuts To BRIVERIA Folder Executing");
            // Saves the current public desktop files into the BRIVERIA shortcuts folder, the
            // source that CopyShortcutsToDesktop restores from.
            CommonFunc.CopyFileInFolder(@"C:\Users\Public\Desktop\*.*",@"C:\Windows\BRIVERIA\Shortcuts\");
        }

        public static void DeleteDesktopShortcuts()
        {
            CommonFunc.ShowLogMsg("InstFunction","DeleteDesktopShortcuts","Delete Desktop Shortcuts Executing");
            CommonFunc.DeleteFileInFolder(@"C:\Users\Public\Desktop\*.*");
        }

        /// <summary>
        /// Debug mode is on whenever ElvoZa_DebugMod.ini exists in the folder; its contents are
        /// never read.
        /// </summary>
        public static bool DetecteBugMod(String DirPath)
        {

            FileInfo IsBugModFile = new FileInfo(Path.Combine(DirPath, "ElvoZa_DebugMod.ini"));

            if (IsBugModFile.Exists)
            {
                return true;
            }
            return false;
        }

        public static void DeleteESupportEDriver()
        {
            CommonFunc.ShowLogMsg("InstFunction","DeleteEDriverFolder","Delete EDriver Folder Executing");
            CommonFunc.DeleteFolderFuction(@"C:\eSupport\eDriver");

            DirectoryInfo eSupportDir = new DirectoryInfo(@"C:\eSupport");
            // C:\eSupport is removed only after eDriver is gone and no subfolders remain; loose
            // files in it do not stop the removal.
            if (eSupportDir.Exists && eSupportDir.GetDirectories().Length == 0)
            {
                DeleteESupport();
                DeleteESupport();
            }
         }

        public static void DeleteESupport()
        {
            CommonFunc.ShowLogMsg("InstFunction", "DeleteESupport", "Delete ESupport Executing");
            CommonFunc.DeleteFolderFuction(@"C:\eSupport");

        }

        public static void DeleteESupportI386()
        {
            CommonFunc.ShowLogMsg("InstFunction", "DeleteESupportI386", "Delete ESupport I386 Folder Executing");
            CommonFunc.DeleteFolderFuction(@"C:\eSupport\eDriver\I386");       
        }


        public static void DeleteESupportWindows()
        {
            CommonFunc.ShowLogMsg("InstFunction", "DeleteESupportWindows", "Delete ESupport Windows Folder Executing");
            CommonFunc.DeleteFolderFuction(@"C:\eSupport\eDriver\Windows");
        }


        public static bool MemoryDMPExist()
        {
            FileInfo memoryDMPFile = new FileInfo(@"C:\Windows\MEMORY.DMP");
            if (memoryDMPFile.Exists)
            {
                CommonFunc.ShowLogMsg("InstFunction", "MemoryDMPExist", @"C:\Windows\MEMORY.DMP Exist.");
                return true;
            }
            // Reached only when MEMORY.DMP is absent. Any file in Minidump whose extension
            // contains dmp after its first character counts; for .dmp the match is at index 1.
            DirectoryInfo minidumpDir = new DirectoryInfo(@"C:\Windows\Minidump\");
            if (minidumpDir.Exists)
            {
                foreach (FileInfo dmpFile in minidumpDir.GetFiles())
                {
                    if (dmpFile.Extension.IndexOf("dmp") > 0)
                    {
                        CommonFunc.ShowLogMsg("InstFunction", "MemoryDMPExist", "There are DMP Files in DMP Folder. File Path : " + dmpFile.FullName);
                        return true;
                    }
                }
            }
            return false;
        }

      

    }
}
