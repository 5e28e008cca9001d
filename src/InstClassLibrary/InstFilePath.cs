/*
 * Holds the installer's fixed file and folder locations as static strings. Through Init, it also
 * sets the shared FilePath base settings for this program: mutex name, run key name, verify folder
 * and log file names. Init also makes sure a log folder named after the mutex exists under the
 * base LogDir.
 */
using System;
using VelraVo;
using System.IO;

namespace InstClassLibrary
{
    public class InstFilePath : FilePath
    {

        /*File Path*/
        public static String BRIVERIAWallPaperDir = @"C:\Windows\BRIVERIA\Wallpapers";
        public static String BRIVERIAWallPaperName = "BRIVERIA.jpg";
        public static String AsHDIVer = @"C:\Windows\AsHDIVer.txt";
        public static String DelAftMore = @"DelAftMore.txt";
        public static String AsChkDev = @"AsChkDev.exe";
        public static String ZendeTroFilePath = @"C:\eSupport\eDriver\BriveriaInsWiz.exe";
        public static String ZendeTroLink = @"BRIVERIA Install.lnk";
        /// <summary>
        /// Relative path made of the BRIVERIA folder and the link name, built once when the class
        /// is first used.
        /// </summary>
        public static String ZendeTroProgramDirLink = Path.Combine(@"BRIVERIA",ZendeTroLink);
        public static String ZendeTroDescriptione = @"BRIVERIA Installation Wizard";
        public static String AuditShD = @"AuditShD.exe";
        public static String OSInfoINI = @"C:\Windows\log\OSInfo.ini";

        public static void Init()
        {
            // InstFunction.DetectionStatus reads this MutexName, so it uses "Inst" only once Init
            // has run.
            FilePath.MutexName = "Inst";
            FilePath.RunKeyName = "ElvoZaCD";
            FilePath.SIVerifyFileDir = @"C:\Windows";
            
            FilePath.CommonLogFilePath = @"Inst.log";
            FilePath.CMDLogFilePath = @"Inst_CMD.log";
            FilePath.ExceptionLogFilePath = @"Inst_Exception.log";
            FilePath.DeviceLogFilePath = "Inst_Device.log";
            

            // Checking first only skips the call; CreateDirectory also succeeds when the folder
            // already exists.
            if (!Directory.Exists(Path.Combine(LogDir, MutexName)))
            {
                Directory.CreateDirectory(Path.Combine(LogDir,MutexName));
            }
         
        }
    }
}
