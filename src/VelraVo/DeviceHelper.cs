/*
 * Reads installed drivers and switches devices through WMI. Device_Information turns each
 * Win32_PnPSignedDriver instance into a Driver_Data, converting its DMTF DriverDate and opening
 * its INF under C:\Windows\INF with INIReadHandle to take ExtensionId. SetDeviceEnabled walks
 * every Win32_PnPEntity and calls Enable or Disable on those whose class GUID and name match. Both
 * methods catch ManagementException, log it to the device log and the common log, and return what
 * they had gathered up to that point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;

namespace VelraVo
{
    /// <summary>
    /// Installed drivers and devices through WMI.
    /// </summary>
    public class DeviceHelper
    {
        private const string INFDir = @"C:\Windows\INF";

        /// <summary>
        /// Lists the signed drivers of Win32_PnPSignedDriver. ExtensionId comes from the [Version]
        /// section of the driver's INF where it names one.
        /// </summary>
        public static List<DeviceData.Driver_Data> Device_Information()
        {
            List<DeviceData.Driver_Data> list = new List<DeviceData.Driver_Data>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPSignedDriver"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        DeviceData.Driver_Data data = new DeviceData.Driver_Data((string)mo["HardWareID"]);
                        data.Description = (string)mo["Description"];
                        data.DriverVersion = (string)mo["DriverVersion"];
                        data.DriverProvider = (string)mo["DriverProviderName"];
                        // DriverDate is a DMTF string such as yyyyMMddHHmmss.ffffff+UUU, which the
                        // converter turns into local time; a missing date leaves DriverDate unset.
                        if (mo["DriverDate"] != null)
                        {
                            data.DriverDate = ManagementDateTimeConverter.ToDateTime(mo["DriverDate"].ToString());
                        }
                        INIReadHandle inf = new INIReadHandle();
                        // A null InfName skips the read, and SetReadInIPath logs the miss and
                        // returns false when the INF file is absent, so ExtensionId stays unset.
                        if (mo["InfName"] != null && inf.SetReadInIPath(Path.Combine(INFDir, mo["InfName"].ToString())))
                        {
                            // IniReadValue gives "" when the INF has no [Version] section or no
                            // ExtensionId key.
                            data.ExtensionId = inf.IniReadValue("Version", "ExtensionId");
                        }
                        list.Add(data);
                    }
                }
            }
            catch (ManagementException e)
            {
                // The list keeps the drivers read before the failure.
                Log.Device_Write("DeviceHelper", "Device_Information", "[Error]An error occurred while querying for WMI data: " + e.Message, true);
            }
            // With toCommon false, the count goes to the device log only.
            Log.Device_Write("DeviceHelper", "Device_Information", "Device Count : " + list.Count, false);
            return list;
        }

        /// <summary>
        /// Calls Enable or Disable on each Win32_PnPEntity of the class and name; true when one of
        /// them returned 0.
        /// </summary>
        public static bool SetDeviceEnabled(string classGuid, string name, bool enable)
        {
            bool result = false;
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        // A device lacking either property reads as null, and Equals against null
                        // is false, so such a device never matches.
                        if (classGuid.Equals((string)mo["ClassGuid"], StringComparison.OrdinalIgnoreCase) && name.Equals((string)mo["Name"], StringComparison.OrdinalIgnoreCase))
                        {
                            object ret = mo.InvokeMethod(enable ? "Enable" : "Disable", null);
                            Log.Device_Write("DeviceHelper", "SetDeviceEnabled", name + (enable ? " Enable" : " Disable") + " return : " + ret, true);
                            // The OR keeps any success: two matches that return 5 and then 0 still
                            // give true.
                            result |= Convert.ToInt32(ret) == 0;
                        }
                    }
                }
            }
            catch (ManagementException e)
            {
                Log.Device_Write("DeviceHelper", "SetDeviceEnabled", "[Error]An error occurred while querying for WMI data: " + e.Message, true);
            }
            // False when no device matched or every call returned nonzero.
            return result;
        }
    }
}
