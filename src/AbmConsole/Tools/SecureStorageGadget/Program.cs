using System;
using System.Runtime.InteropServices;
using TraceLogging;
using Windows.System;

namespace AbmConsole.Tools.SecureStorageGadget
{
    class Program
    {
        /// <summary>
        /// Created when the type initializes, so every parameterless-name trace call from Program
        /// is written under the "TraceLog" event name of this provider.
        /// </summary>
        private static TraceLogger _logger = new TraceLogger("AbmTraceLoggingProvider", "TraceLog");
        static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                // The comparison is exact and case-sensitive, so "-refreshexplorer" falls through
                // silently.
                if (args[0] == "-RefreshExplorer")
                {
                    // Gets the shell item ID list of the drives folder, which is the item
                    // SHChangeNotify reports as changed.
                    IntPtr pIdlDrives = IntPtr.Zero;
                    ShellHelper.SHGetSpecialFolderLocation(IntPtr.Zero, ShellHelper.CSIDL_DRIVES, out pIdlDrives);
                    // SHCNF_IDLIST tells the shell that dwItem1 is an item ID list rather than a
                    // path string, and SHCNE_UPDATEDIR asks views of that folder to re-read their
                    // contents; dwItem2 is unused for this event.
                    ShellHelper.SHChangeNotify(
                        HChangeNotifyEventID.SHCNE_UPDATEDIR,
                        HChangeNotifyFlags.SHCNF_IDLIST,
                        pIdlDrives, IntPtr.Zero);
                }
            }
            else
            {
                LaunchAbmUap();
            }
        }

        /// <summary>
        /// Opens the secure drive by URI activation, so whatever handles that scheme runs in its
        /// own process.
        /// </summary>
        private static void LaunchAbmUap()
        {
            _logger.TraceInfo("Enter");
            Uri uri = new Uri("briveria-abm://SecureDrive");
            try
            {
                // Blocks on the asynchronous launch; a false result means the launch did not
                // succeed, while exceptions reach the catch below, so Main always returns
                // normally.
                if (Windows.System.Launcher.LaunchUriAsync(uri).GetAwaiter().GetResult())
                {
                    _logger.TraceInfo("URI launched: " + uri.AbsoluteUri);
                }
                else
                {
                    _logger.TraceInfo("URI launch failed.");
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to the trace at informational level, followed by the
                // same "Exit" line as the success path.
                _logger.TraceInfo(ex.ToString());
            }
            _logger.TraceInfo("Exit");
        }
    }

    /// <summary>
    /// Shell32 interop declarations used only by the refresh path.
    /// </summary>
    public class ShellHelper
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern uint SHGetSpecialFolderLocation(IntPtr hWnd, uint nFolder, out IntPtr Pidl);

        public const uint CSIDL_DRIVES = 0x0011; // My Computer 

        [DllImport("shell32.dll")]
        public static extern void SHChangeNotify(
            HChangeNotifyEventID wEventId,
            HChangeNotifyFlags uFlags,
            IntPtr dwItem1,
            IntPtr dwItem2);
    }

    [Flags]
    public enum HChangeNotifyEventID
    {
        SHCNE_ALLEVENTS = 0x7FFFFFFF,
        SHCNE_ASSOCCHANGED = 0x08000000,
        SHCNE_ATTRIBUTES = 0x00000800,
        SHCNE_CREATE = 0x00000002,
        SHCNE_DELETE = 0x00000004,
        SHCNE_DRIVEADD = 0x00000100,
        SHCNE_DRIVEADDGUI = 0x00010000,
        SHCNE_DRIVEREMOVED = 0x00000080,
        SHCNE_EXTENDED_EVENT = 0x04000000,
        SHCNE_FREESPACE = 0x00040000,
        SHCNE_MEDIAINSERTED = 0x00000020,
        SHCNE_MEDIAREMOVED = 0x00000040,
        SHCNE_MKDIR = 0x00000008,
        SHCNE_NETSHARE = 0x00000200,
        SHCNE_NETUNSHARE = 0x00000400,
        SHCNE_RENAMEFOLDER = 0x00020000,
        SHCNE_RENAMEITEM = 0x00000001,
        SHCNE_RMDIR = 0x00000010,
        SHCNE_SERVERDISCONNECT = 0x00004000,
        SHCNE_UPDATEDIR = 0x00001000,
        SHCNE_UPDATEIMAGE = 0x00008000,
    }

    [Flags]
    public enum HChangeNotifyFlags
    {
        SHCNF_DWORD = 0x0003,
        SHCNF_IDLIST = 0x0000,
        SHCNF_PATHA = 0x0001,
        SHCNF_PATHW = 0x0005,
        SHCNF_PRINTERA = 0x0002,
        SHCNF_PRINTERW = 0x0006,
        SHCNF_FLUSH = 0x1000,
        SHCNF_FLUSHNOWAIT = 0x2000,
    }
}
