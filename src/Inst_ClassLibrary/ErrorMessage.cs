/*
 * Keeps the fixed English texts shown for install failures as public static fields of one class.
 * They are plain fields, not constants or read-only, so any code can replace a message at run time
 * and later readers see the new text.
 */
using System;

namespace Inst_ClassLibrary
{
    public class ErrorMessage
    {
        public static String InstallFailed = "The item install failed. Please check the item or contact the item RD.";
        public static String DriverCDMissing = "There are something missing in DriverCD. Please rebuild it.";
        public static String ExceptionError = "There were some problems in system. Please try again.";
        public static String OSInstallError = "There were some problems in OS. Please contact Software RD.";
        public static String SystemError = "A serious system error was found during the installation process. There will be unpredictable errors if still installing.";
        public static String WrongEnvironment = "The DriverCD install in wrong environment. Please confirm whether using the incorrect DriverCD.";
        public static String CopyConfigFileError = "Error of copying Config Files.";
        public static String OfflineInstallError = "Installed error Version in Offline.";
        public static String MoreCheckIfRunExecuteFail = "More Check If Run Execute Fail.";
        public static String ErrorAppType = "Application's type can not identity.";

    }
}
