// Stand-in for the WinRT URI launcher (Windows.System.Launcher), which no package serves for
// these targets: it asks the platform to open the URI with the handler registered for its scheme.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Windows.System
{
    public static class Launcher
    {
        /// <summary>
        /// Opens the URI through the shell (xdg-open on Linux). True when the handler started,
        /// false when there is none or the start failed.
        /// </summary>
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            return Task.Run(() =>
            {
                try
                {
                    using (Process opener = Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true }))
                    {
                        // On Windows the shell hands the URI to the handler itself; elsewhere the
                        // opener ends with a non-zero code when no handler takes the scheme.
                        if (opener == null || OperatingSystem.IsWindows())
                        {
                            return true;
                        }
                        opener.WaitForExit();
                        return opener.ExitCode == 0;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }
    }
}
