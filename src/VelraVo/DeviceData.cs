/*
 * Keeps a snapshot of installed device drivers from DeviceHelper.Device_Information and answers
 * questions against it. It can look up a hardware ID by substring, compare an installed driver's
 * extension ID, date and version with expected values, write the list to an INI file keyed by
 * hardware ID, or find entries missing from such a file. DeviceDataList is the shared state and
 * stays null until LoadDeviceList or Driver_CheckDigitalSignature fills it, so WriteDeviceInI,
 * CheckHWIDExistence and SearchNewHardwareID need one of those called first. EnabledAudio is
 * static and acts on the device through DeviceHelper without using the list.
 */
using System;
using System.Collections.Generic;

namespace VelraVo
{
    /// <summary>
    ///  DeviceData
    /// </summary>
    public class DeviceData
    {
        //==================================================================  class variable definition  ============================================================//

        // device data class
        public List<Driver_Data> DeviceDataList;

        //==================================================================  class  Device Data  ============================================================//
        public DeviceData()
        {
            // The constructor only logs; DeviceDataList stays null until a load.
            CommonFunc.ShowLogMsg("DeviceData", "DeviceData", "Prepare Device Data.", true);
        }

        //==================================================================  common function  ==================================================================//

        /// <summary>
        /// Load Device data list
        /// </summary>
        public void LoadDeviceList()
        {
            // Replaces the list reference with whatever DeviceHelper returns; the previous list
            // object is not cleared or reused.
            DeviceDataList = DeviceHelper.Device_Information();
        }

        /// <summary>
        /// Clear Device Data list
        /// </summary>
        /// <returns></returns>
        public bool ClearDeviceList()
        {
            // Returns false for both a null and an empty list, so false means only that there was
            // nothing to clear.
            if (DeviceDataList != null && DeviceDataList.Count > 0)
            {
                DeviceDataList.Clear();
                Log.Device_Write("DeviceHelper", "Device_Information", " : Refresh Device Status", true);
            }
            else
            {
                Log.Device_Write("DeviceHelper", "Device_Information", "DeviceDataList was Null.", true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Write Device ID in INIFile
        /// </summary>
        /// <param name="INIFilePath"></param>
        public void WriteDeviceInI(string INIFilePath)
        {
            // Each driver becomes an INI section named by its hardware ID. Drivers sharing an ID
            // write into the same section, and the later one overwrites the keys. DriverDate is
            // always written through ToString, while null Description or DriverVersion values
            // leave those keys unwritten.
            INIWriteHandle IWH = new INIWriteHandle(INIFilePath);
            foreach (Driver_Data driver in DeviceDataList)
            {
                IWH.IniWriteValue(driver.HardWareID, "HardWareID", driver.HardWareID);
                IWH.IniWriteValue(driver.HardWareID, "DriverDate", driver.DriverDate.ToString());
                if (driver.Description != null) IWH.IniWriteValue(driver.HardWareID, "DriverDescription", driver.Description);
                if (driver.DriverVersion != null) IWH.IniWriteValue(driver.HardWareID, "DriverVersion", driver.DriverVersion);
            }
        }

        /// <summary>
        /// Enabled Audio
        /// </summary>
        public static void EnabledAudio()
        {
            bool enabled = true;
            // Disable-then-enable cycle on the device named by the class GUID and description. If
            // the disable fails, nothing else runs. If it succeeds, enable is tried, and if that
            // returns false, enable is tried once more. For example, disable true, then enable
            // false, then enable true ends with the device re-enabled on the second try.
            if (DeviceHelper.SetDeviceEnabled(@"{4d36e97d-e325-11ce-bfc1-08002be10318}", "High Definition Audio Controller", false))
            {
                CommonFunc.ShowLogMsg("DeviceData", "DeviceData", "DeviceHelper.SetDeviceEnabled({4d36e97d-e325-11ce-bfc1-08002be10318}, High Definition Audio Controller, false) Success.", false);
                enabled = false;
            }
            if ((!enabled) && DeviceHelper.SetDeviceEnabled(@"{4d36e97d-e325-11ce-bfc1-08002be10318}", "High Definition Audio Controller", true))
            {
                CommonFunc.ShowLogMsg("DeviceData", "DeviceData", "DeviceHelper.SetDeviceEnabled({4d36e97d-e325-11ce-bfc1-08002be10318}, High Definition Audio Controller, true) Success.", false);
                enabled = true;
            }
            // Runs only when the first enable attempt returned false, because enabled is still
            // false only in that case.
            if ((!enabled) && DeviceHelper.SetDeviceEnabled(@"{4d36e97d-e325-11ce-bfc1-08002be10318}", "High Definition Audio Controller", true))
            {
                CommonFunc.ShowLogMsg("DeviceData", "DeviceData", "DeviceHelper.SetDeviceEnabled({4d36e97d-e325-11ce-bfc1-08002be10318}, High Definition Audio Controller, true) Success.", false);
            }
            // Logged after every path, whatever the three calls returned.
            CommonFunc.ShowLogMsg("DeviceData", "DeviceData", "Disable High Definition Audio Controller Successful Execution.", false);
        }

        /// <summary>
        /// Pattmatch the hardware ID exist in the Device table
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Driver_Data CheckHWIDExistence(string id)
        {
            CommonFunc.ShowLogMsg("DeviceData", "CheckHWIDExistence", "Check HWID Existence Executing. ", false);
            // An empty id returns null without scanning. id must not be null, since Equals is
            // called on it.
            if (!id.Equals(""))
            {
                CommonFunc.ShowLogMsg("DeviceData", "CheckHWIDExistence", "CheckHWIDExistence Executing. id :　" + id, false);
                foreach (Driver_Data driver in DeviceDataList)
                {
                    // The first match in list order wins. Matching is a case-insensitive substring
                    // test, so a short id can match a longer installed ID. The list's own object
                    // is returned, so changes to it show in DeviceDataList.
                    if (driver!= null && driver.HardWareID != null && driver.HardWareID.IndexOf(id, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        if (driver.Description != null)
                        {
                            CommonFunc.ShowLogMsg("DeviceData", "CheckHWIDExistence", "HWID Exist. HardWareID : " + driver.HardWareID + ". Description : " + driver.Description, false);
                        }
                        else
                        {
                            CommonFunc.ShowLogMsg("DeviceData", "CheckHWIDExistence", "HWID Exist. HardWareID : " + driver.HardWareID, false);
                        }
                        return driver;
                    }
                }
            }
            // Reached when id is empty or no entry contains it.
            return null;
        }
        /// <summary>
        /// Check the Device driver Digital Signature &  Version & Extension ID.
        /// </summary>
        /// <param name="buildDate"></param>
        /// <param name="version"></param>
        /// <param name="hardwareIDList"></param>
        /// <param name="errorFlag"></param>
        /// <param name="errorString"></param>
        public bool Driver_CheckDigitalSignature(DateTime[] buildDate, String[] version, String[] hardwareIDList, string DriverExtensionID , ref int errorFlag, out string errorString)
        {
            CommonFunc.ShowLogMsg("DeviceData", "Driver_CheckDigitalSignature", "Driver Digital Signature Check Executing. ", false);
            // errorString starts empty; the check at the end treats it still being empty as "no
            // relevant hardware was found".
            errorString = "";
            // Clearing and reloading makes the comparison use the current device state. The return
            // value of ClearDeviceList is ignored, so a null list does not stop the reload.
            ClearDeviceList();
            DeviceDataList = DeviceHelper.Device_Information();
            foreach (Driver_Data driver in DeviceDataList)
            {
                // Entries without a hardware ID can never match and are skipped.
                if (driver.HardWareID != null && !(driver.HardWareID.Equals("")))
                {
                    for (int i = 0; i < hardwareIDList.Length; i++)
                    {
                        // The three input arrays are parallel: buildDate[i] and version[i] belong
                        // to hardwareIDList[i], so buildDate and version must be at least as long
                        // as hardwareIDList. Matching is a case-insensitive substring test, so
                        // "VEN_10EC" matches any installed ID containing it.
                        if (hardwareIDList[i] != null && !(hardwareIDList[i].Equals("")) && driver.HardWareID.IndexOf(hardwareIDList[i], StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // check driver ExtensionID
                            if (DriverExtensionID.Length.Equals(driver.ExtensionId.Length))
                            {
                                // Reached only when the expected and installed extension IDs have
                                // equal length. If both are empty, the extension check is skipped.
                                // If the lengths differ, this hardware ID pair is passed over
                                // without setting any error.
                                if (DriverExtensionID.Length > 0)
                                {
                                    if (!driver.ExtensionId.Equals(DriverExtensionID, StringComparison.OrdinalIgnoreCase))
                                    {
                                        errorString = ("Driver ExtensionID was Checked Fail. Machine Installed : " + driver.ExtensionId + ", Item : " + DriverExtensionID + ".");
                                        // continue moves on to the next hardwareIDList entry.
                                        // errorFlag keeps the value 2 even if a later pair matches
                                        // and the method returns true.
                                        errorFlag = 2;
                                        CommonFunc.ShowLogMsg("DeviceData", "Driver_CheckDigitalSignature", " [Fail] " + errorString, false);
                                        continue;
                                    }
                                    CommonFunc.ShowLogMsg("DeviceData", "Driver_CheckDigitalSignature", " [Pass] Driver ExtensionID was Checked Pass. Machine Installed : " + driver.ExtensionId + ", Item : " + DriverExtensionID + ".", false);
                                }
                                CommonFunc.ShowLogMsg("DeviceData", "Driver_CheckDigitalSignature", " Digital signature information Hardware Id : " + driver.HardWareID, false);
                                // If either the installed or the expected version is null, control
                                // falls through to the "no digital signature" error below.
                                if (driver.DriverVersion != null)
                                {
                                    if (version[i]!= null)
                                    {
                                        CommonFunc.ShowLogMsg("DeviceData", "Driver_CheckDigitalSignature", " Digital signature information Driver Date : " + driver.DriverDate + "Driver Version : " + driver.DriverVersion, false);
                                        CommonFunc.ShowLogMsg("DeviceData", "Driver_CheckDigitalSignature", " AP information Driver Date : " + buildDate[i] + "Driver Version : " + version[i], false);
                                        // Both the DateTime (exact equality, time of day included)
                                        // and the version (case-insensitive) must match. The first
                                        // pair that fully matches returns true at once, and later
                                        // drivers are not checked.
                                        if (driver.DriverDate.Equals(buildDate[i]) && driver.DriverVersion.Equals(version[i], StringComparison.OrdinalIgnoreCase))
                                        {
                                            CommonFunc.ShowLogMsg("DeviceData", "Driver_CheckDigitalSignature", "Driver Check Successful Execution. Version Correct.", false);
                                            return true;
                                        }
                                        else
                                        {
                                            // When both values differ, the version message below
                                            // overwrites the date message, so only the version
                                            // mismatch is reported.
                                            if (!driver.DriverDate.Equals(buildDate[i]))
                                            {
                                                errorString = ("The build Date is different. Installed : " + driver.DriverDate + ", Item : " + buildDate[i] + ".");
                                            }
                                            if (!driver.DriverVersion.Equals(version[i], StringComparison.OrdinalIgnoreCase))
                                            {
                                                errorString = ("The version is different. Installed : " + driver.DriverVersion + ", Item : " + version[i] + ".");
                                            }
                                            errorFlag = 2;
                                            continue;
                                        }                                        
                                    }
                                }
                                // Overwrites any earlier errorString, so the last failing pair
                                // decides the message the caller sees.
                                errorString = ("This driver does not install successfully. No digital signature information.");
                                errorFlag = 2;
                            }
                        }
                    }
                }
            }
            // Still empty only when no installed ID contained any listed ID, or every match had an
            // extension ID of a different length.
            if (errorString == "" || errorString.Equals(""))
            {
                errorString = ("Does not find any relevant hardware information. Hardware data do not exist.");
                errorFlag = 2;
            }
            // Every path without a full match ends here and returns false.
            CommonFunc.ShowLogMsg("DeviceData", "Driver_CheckDigitalSignature", "Driver Check Successful Execution. Version Not Correct.", false);
            return false;
        }

        /// <summary>
        /// Search New hardwareID in cr_Device.ini
        /// </summary>
        /// <param name="INIFilePath"></param>
        /// <returns></returns>
        public List<Driver_Data> SearchNewHardwareID(string INIFilePath)
        {
            // The result is null when the INI path cannot be set, and an empty list when every
            // device already has a section.
            List<Driver_Data> NewHardwareIDList = new List<Driver_Data>();
            INIReadHandle IRH = new INIReadHandle();
            if (!IRH.SetReadInIPath(INIFilePath))
            {
                return null;
            }
            foreach (Driver_Data driver in DeviceDataList)
            {
                // An empty or null result is taken to mean the file has no section for this
                // hardware ID.
                string section = IRH.IniReadValue(driver.HardWareID, null);
                if (section == null || section.Equals(""))
                {
                    CommonFunc.ShowLogMsg("DeviceData", "SearchNewHardwareID", "New HardwareID in Device List : " + driver.HardWareID, false);
                    // New entries carry only the hardware ID; the other fields keep their
                    // defaults.
                    NewHardwareIDList.Add(new Driver_Data(driver.HardWareID));
                }
            }
            return NewHardwareIDList;
        }

        //==================================================================  class variable  ============================================================//
        /// <summary>
        /// Nested class Driver_Data
        /// </summary>
        public class Driver_Data
        {
            /// <summary>
            /// String fields start as empty strings rather than null, so callers' null checks pass
            /// unless a loader assigns null. DriverDate stays DateTime.MinValue unless it is set.
            /// </summary>
            public String HardWareID = "";
            public String Description = "";
            public DateTime DriverDate;
            public String DriverVersion = "";
            public String DriverProvider = "";
            public String ExtensionId = "";

            /// <summary>
            /// Sets only the hardware ID; the remaining fields are filled by the loader or left at
            /// their defaults.
            /// </summary>
            public Driver_Data(String HardWareID)
            {
                this.HardWareID = HardWareID;
            }

        }
    }//object
}
