/*
 * Mirrors a native item record that DLL.Dll_GetItemInfo fills by reference. The layout is
 * sequential with Unicode strings, so field order, types and buffer sizes must match the native
 * struct exactly. Adding, removing or reordering a field shifts every field after it and garbles
 * what is read.
 */
using System;
using System.Runtime.InteropServices;

namespace AlleDex
{
    class ItemInfo
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ITEM_INFO
        {
            public Int32 ItemIndex;
            public Int32 ItemNumber;

            /// <summary>
            /// ByValTStr with SizeConst 1024 reserves an inline buffer of 1024 wide characters. The
            /// string is read up to its first null, and a longer managed string is cut to fit with
            /// one slot kept for the terminator, so at most 1023 characters go through.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszDisplayVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszDescription;

            /// <summary>
            /// Each bool here has no MarshalAs, so it takes 4 bytes as a Win32 BOOL, and these
            /// eight flags span 32 bytes of the native struct.
            /// </summary>
            public bool bIsInstallFailed;
            public bool bIsSelected;
            public bool bIsInstalled;
            public bool bNeedUninstall;
            public bool bRebootAfterPrePatch;
            public bool bRebootAfterUninstall;
            public bool bRebootAfterInstall;
            public bool bRebootAfterPostPatch;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszItemType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszCatalog;

            /// <summary>
            /// A signed 32-bit field, so a native size above 2,147,483,647 reads back as a negative
            /// number.
            /// </summary>
            public Int32 dwFileSize;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszExtensionID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszInstallCmd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszUninstallCmd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszInstallFile;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszInstallParameter;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszUninstallFile;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszUninstallParameter;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszPreExecute;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszPostExecute;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszHardwareID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszDate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string wszVersionPath;

            public Int32 dwWaitTime;
            public bool bIgnoreHardwareCheck;
            public bool bIgnoreVersionCheck;
        }
    }
}
