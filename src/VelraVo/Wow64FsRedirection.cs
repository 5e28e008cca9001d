/*
 * Calls the Kernel32 function Wow64EnableWow64FsRedirection with the caller's flag and logs
 * whether it succeeded.
 */
using System.Runtime.InteropServices;

namespace VelraVo
{
    public class Wow64FsRedirection
    {
        // Wow64EnableWow64FsRedirection prototype
        [DllImport("Kernel32.dll", EntryPoint = "Wow64EnableWow64FsRedirection")]
        static extern private bool Wow64EnableWow64FsRedirection(bool Wow64FsEnableRedirection);

        /// <summary>
        /// The outcome is only logged and not returned, so callers cannot tell whether the
        /// redirection state changed.
        /// </summary>
        public static void EnableWow64FsRedirection(bool Wow64FsEnableRedirection)
        {
            bool ret = Wow64EnableWow64FsRedirection(Wow64FsEnableRedirection);
            if (!ret)
            {
                CommonFunc.ShowLogMsg("Wow64FsRedirection", "Wow64FsRedirection", "Wow64FsRedirection :" + Wow64FsEnableRedirection.ToString() + " Fail.", false, "");
            }
            else
            {
                CommonFunc.ShowLogMsg("Wow64FsRedirection", "Wow64FsRedirection", "Wow64FsRedirection :" + Wow64FsEnableRedirection.ToString() + " Succeed.", false, "");
            }
        }
    }
}
