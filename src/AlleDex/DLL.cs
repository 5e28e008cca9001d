/*
 * Exposes the exports of a native library under Lib as static methods: private extern declarations
 * bind each export by its entry point name with the cdecl calling convention and Unicode strings,
 * and a public Dll_ method wraps each one. Every wrapper catches any exception and falls back to
 * false, zero or no effect, so a missing library or export never reaches the caller as an error.
 * Item records come back through ItemInfo.ITEM_INFO, filled by reference and addressed by index.
 * Log writes take StringBuilder buffers that are marshalled as wide strings.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AlleDex
{
    /// <summary>
    /// All members are static and the class keeps no state, so any order of calls the native side
    /// needs has to be kept by the callers.
    /// </summary>
    class DLL
    {
        // Function
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_Initialize", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool Initialize();
        /// <summary>
        /// A bool return with no MarshalAs is marshalled as a 4-byte Win32 BOOL, so each of these
        /// exports must return a 32-bit value.
        /// </summary>
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_UnInitialize", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool UnInitialize();
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_GetIsContinue", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool GetIsContinue();
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_GetIsReboot", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool GetIsReboot();
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_InstallItems", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool InstallItems(Int32 iItemIndex);
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_GetVectorSize", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern Int32 GetVectorSize();
        /// <summary>
        /// With ref, the marshaller copies the struct into native memory, lets the export write it,
        /// and copies it back, so the caller reads the filled fields after the call.
        /// </summary>
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_GetItemInfo", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void GetItemInfo(Int32 iItemIndex, ref ItemInfo.ITEM_INFO item_info);
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_SetCheckBox", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void SetCheckBox(Int32 iItemIndex, bool bIsSelected);
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_SystemPower", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void SystemPower(bool bIsShutdown);
        /// <summary>
        /// These log entry points lack the Dll_ prefix the other exports use, and each must match
        /// its native export name exactly. A mismatch throws EntryPointNotFoundException, which the
        /// wrapper then hides. With CharSet.Unicode each StringBuilder goes as a pointer to a
        /// UTF-16 buffer, and a null function name goes as a null pointer.
        /// </summary>
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "WriteLogFile", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool WriteLogFile(StringBuilder lpcwszPath, StringBuilder lpcwszString, StringBuilder lpcwszFunctionName = null, bool bTime = true);
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "WriteLogFileN", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool WriteLogFileN(StringBuilder lpcwszPath, StringBuilder lpcwszString, StringBuilder lpcwszFunctionName = null, bool bTime = true);
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "WriteLogFileReturnCode", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool WriteLogFileReturnCode(StringBuilder lpcwszPath, StringBuilder lpcwszString, Int32 dwRet, StringBuilder lpcwszFunctionName = null, bool bTime = true);
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "WriteLogFileReturnCodeN", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool WriteLogFileReturnCodeN(StringBuilder lpcwszPath, StringBuilder lpcwszString, Int32 dwRet, StringBuilder lpcwszFunctionName = null, bool bTime = true);
        [DllImport("\\Lib\\BriveriaDriverCD.dll", EntryPoint = "Dll_SnapshotDesktop", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern bool SnapshotDesktop(StringBuilder lpwszFileName);

        // Function Control
        public static bool Dll_Initialize()
        {
            // Starts false so that a call which throws is reported the same way as a native false.
            bool boolRet = false;

            // A catch with no type takes every exception, including DllNotFoundException when the
            // library can't be loaded, so callers can't tell a load failure from a normal false.
            try
            {
                boolRet = Initialize();
            }
            catch { }

            return boolRet;
        }
        public static bool Dll_UnInitialize()
        {
            bool boolRet = false;

            try
            {
                boolRet = UnInitialize();
            }
            catch { }

            return boolRet;
        }

        public static bool Dll_GetIsContinue()
        {
            bool boolRet = false;

            try
            {
                boolRet = GetIsContinue();
            }
            catch { }
            
            return boolRet;
        }

        public static bool Dll_GetIsReboot()
        {
            bool boolRet = false;

            try
            {
                boolRet = GetIsReboot();
            }
            catch { }
            
            return boolRet;
        }

        public static bool Dll_InstallItems(Int32 iItemIndex)
        {
            bool boolRet = false;

            try
            {
                boolRet = InstallItems(iItemIndex);
            }
            catch { }
            
            return boolRet;
        }

        public static Int32 Dll_GetVectorSize()
        {
            // A failed call returns 0, so a loop from 0 to this count runs no times and the item
            // list simply comes out empty.
            Int32 intRet = 0;

            try
            {
                intRet = GetVectorSize();
            }
            catch { }

            return intRet;
        }

        public static void Dll_GetItemInfo(Int32 iItemIndex, ref ItemInfo.ITEM_INFO item_info)
        {
            // If the call throws, item_info keeps whatever the caller passed in, so a failed read
            // looks the same as unchanged data.
            try
            {
                GetItemInfo(iItemIndex, ref item_info);
            }
            catch { }
        }

        public static void Dll_SetCheckBox(Int32 iItemIndex, bool bIsSelected)
        {
            try
            {
                SetCheckBox(iItemIndex, bIsSelected);
            }
            catch { }
        }

        public static void Dll_SystemPower(bool bIsShutdown)
        {
            try
            {
                // Any exception is dropped, so the caller gets no sign that the power request
                // never reached the native side.
                SystemPower(bIsShutdown);
            }
            catch { }
        }

        public static bool Dll_WriteLogFile(StringBuilder lpcwszPath, StringBuilder lpcwszString, StringBuilder lpcwszFunctionName = null, bool bTime = true)
        {
            bool boolRet = false;

            try
            {
                // Arguments pass straight through; the defaults for the optional parameters come
                // from this wrapper's own signature when a caller leaves them out.
                boolRet = WriteLogFile(lpcwszPath, lpcwszString, lpcwszFunctionName, bTime);
            }
            catch { }

            return boolRet;
        }

        public static bool Dll_WriteLogFileN(StringBuilder lpcwszPath, StringBuilder lpcwszString, StringBuilder lpcwszFunctionName = null, bool bTime = true)
        {
            bool boolRet = false;

            try
            {
                boolRet = WriteLogFileN(lpcwszPath, lpcwszString, lpcwszFunctionName, bTime);
            }
            catch { }

            return boolRet;
        }

        public static bool Dll_WriteLogFileReturnCode(StringBuilder lpcwszPath, StringBuilder lpcwszString, Int32 dwRet, StringBuilder lpcwszFunctionName = null, bool bTime = true)
        {
            bool boolRet = false;

            try
            {
                boolRet = WriteLogFileReturnCode(lpcwszPath, lpcwszString, dwRet, lpcwszFunctionName, bTime);
            }
            catch { }

            return boolRet;
        }

        public static bool Dll_WriteLogFileReturnCodeN(StringBuilder lpcwszPath, StringBuilder lpcwszString, Int32 dwRet, StringBuilder lpcwszFunctionName = null, bool bTime = true)
        {
            bool boolRet = false;

            try
            {
                boolRet = WriteLogFileReturnCodeN(lpcwszPath, lpcwszString, dwRet, lpcwszFunctionName, bTime);
            }
            catch { }

            return boolRet;
        }

        public static bool Dll_SnapshotDesktop(StringBuilder lpwszFileName)
        {
            bool boolRet = false;

            try
            {
                boolRet = SnapshotDesktop(lpwszFileName);
            }
            catch { }

            return boolRet;
        }
    }
}
