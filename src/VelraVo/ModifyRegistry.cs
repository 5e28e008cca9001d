using System;
using Microsoft.Win32;

namespace VelraVo
{
    /// <summary>
    /// Reads values under HKEY_LOCAL_MACHINE in the 32-bit or the 64-bit registry view.
    /// </summary>
    public class ModifyRegistry
    {
        private RegistryView view;

        public ModifyRegistry(int bit)
        {
            view = bit == 32 ? RegistryView.Registry32 : RegistryView.Registry64;
        }

        /// <summary>
        /// The last part of keyPath names the value, e.g. SOFTWARE\App\Version reads the value
        /// Version of SOFTWARE\App. Returns "" when the key or the value is missing.
        /// </summary>
        public string ReadFromKeyPath(string keyPath)
        {
            int index = keyPath.LastIndexOf('\\');
            if (index < 0)
            {
                return "";
            }
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view).OpenSubKey(keyPath.Substring(0, index)))
                {
                    object value = key == null ? null : key.GetValue(keyPath.Substring(index + 1));
                    return value == null ? "" : value.ToString();
                }
            }
            catch (Exception ex)
            {
                CommonFunc.ShowLogMsg("ModifyRegistry", "ReadFromKeyPath", "ReadFromKeyPath " + keyPath + " Exception. message : " + ex.Message, false, "");
                return "";
            }
        }
    }
}
