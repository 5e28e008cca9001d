/*
 * Keeps the installer's progress across runs in the 64-bit HKLM registry view, under the key path
 * given by Property_Inst. The constructor reads the /COML switch, then loads the Stage, Flag and
 * Retry values into StageFlag, RBTFlag and RetryFlag. A missing key or a missing Stage value
 * counts as a first run. SaveRegistry writes the three fields back and DeleteRegistry removes the
 * key. Reset clears the per-item flags in memory only and keeps StageFlag.
 */
using System;
using VelraVo;
using Microsoft.Win32;


namespace InstClassLibrary
{
    public class Property_Flow
    {
        //Register Property
        public int RBTFlag = 0;
        public int RetryFlag = 0;
        public int StageFlag = 0;
        public bool InstallTag = true;
        public string Installed_APP_Name = "";
        public string Installed_Type = "";
        public string Installed_Vendor = "";

        public bool OfflineInstalled = false;

        private bool isCommialMode=false;
        public bool IsCommialMode
        {
            get { return isCommialMode; }
            set { isCommialMode = value; }
        }

        private bool _firstRun = false;
        /// <summary>
        /// Set only by the constructor, and each read is logged.
        /// </summary>
        public bool FirstRun
        {
            get
            {
                CommonFunc.ShowLogMsg("Property_Flow","FirstRun","_firstRun = "+ _firstRun.ToString());
                return _firstRun;
            }
        }

        private string _keyPath;

        public Property_Flow(Property_Inst IP)
        {
            CommonFunc.ShowLogMsg("Property_Flow", "ReadStage", "Loading Flow Property");
            if (CommonFunc.DetectionArgs(new string[] { "/COML", "-COML" }))
            {
                IsCommialMode = true;
            }else{
                IsCommialMode = false;
            }

            _keyPath = IP.KeyPath;

            // Forcing the 64-bit view makes the same key be used whether the process runs as 32-
            // or 64-bit.
            RegistryKey machine64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(_keyPath, true);   //開啟64位元的機碼
            if (machine64 == null)
            {
                CommonFunc.ShowLogMsg("Property_Flow", "ReadStage", _keyPath + " SubKey Null.");
                // The key is created empty and closed at once. The constructor returns here, so
                // the counters keep their defaults of zero and the finishing log line is skipped.
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(_keyPath).Close();
                _firstRun = true;
                return;
            }
            using (machine64)
            {
                object stage = machine64.GetValue("Stage");

                if (stage == null)
                {
                    CommonFunc.ShowLogMsg("Property_Flow", "ReadStage", _keyPath + " Stage Registry Null. FirstRun.");
                    _firstRun = true;
                }else{
                    CommonFunc.ShowLogMsg("Property_Flow", "ReadStage", "Stage Registry : " + stage.ToString());
                    // The casts need DWORD values, because GetValue returns an int only for those
                    // and a value of another type makes the cast throw. Flag and Retry are read
                    // only when Stage exists.
                    StageFlag = (int)stage;
                
                    object flag = machine64.GetValue("Flag");
                    if (flag == null)
                    {
                        CommonFunc.ShowLogMsg("Property_Flow", "ReadStage", _keyPath + " Flag Registry Null.");
                    }
                    else
                    {
                        CommonFunc.ShowLogMsg("Property_Flow", "ReadStage", "ContFlag Registry : " + flag.ToString());
                        RBTFlag = (int)flag;
                    }

                    object retry = machine64.GetValue("Retry");
                    if (retry == null)
                    {
                        CommonFunc.ShowLogMsg("Property_Flow", "ReadStage", _keyPath + " Retry Registry Null.");
                    }
                    else
                    {
                        CommonFunc.ShowLogMsg("Property_Flow", "ReadStage", "RetryFlag Registry : " + retry.ToString());
                        RetryFlag = (int)retry;
                    }

                    _firstRun = false;
                }
            }
            CommonFunc.ShowLogMsg("Property_Flow", "ReadStage", "Finish Loading Flow Property");
        }

        public void SaveRegistry()
        {
            CommonFunc.ShowLogMsg("Property_Flow", "SaveRegistry", "Save Stage, Flag and Retry Registry");
            // SetValue with an int stores a DWORD, which is the type the constructor's casts read
            // back; each write opens the key again.
            WriteInstStageKey("Stage", StageFlag);
            WriteInstStageKey("Flag", RBTFlag);
            WriteInstStageKey("Retry", RetryFlag);
        }

        public bool WriteInstStageKey(string Key, int Value)
        {
            RegistryKey machine64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(_keyPath, true);
            // Returns false without writing if the key is gone, for example after DeleteRegistry;
            // only the constructor creates it.
            if (machine64 == null)
            {
                CommonFunc.ShowLogMsg("Property_Flow", "WriteStageKey", _keyPath + " SubKey Null.");
                return false;
            }
            using (machine64)
            {
                machine64.SetValue(Key, Value);
            }
            CommonFunc.ShowLogMsg("Property_Flow", "WriteStageKey", _keyPath + " Key : " + Key + " Value : " + Value);

            return true;
        }

        public void DeleteRegistry()
        {
            CommonFunc.ShowLogMsg("Property_Flow", "DeleteRegistry", "Executing");
            try
            {
                RegistryKey machine64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);   //開啟64位元的機碼
                // DeleteSubKeyTree throws when the key is absent, and the catch below logs that.
                // Otherwise the reopen normally finds nothing; if the key can still be opened, the
                // three values are removed one by one.
                machine64.DeleteSubKeyTree(_keyPath);
                machine64 = machine64.OpenSubKey(_keyPath, true);

                if (machine64 == null)
                {
                    CommonFunc.ShowLogMsg("Property_Flow", "DeleteRegistry", "Finish Delete Registry：" + _keyPath + "");
                }
                else
                {

                    if (machine64.GetValue("Stage") != null)
                    {
                        machine64.DeleteValue("Stage");
                    }

                    if (machine64.GetValue("Flag") != null)
                    {
                        machine64.DeleteValue("Flag");
                    }

                    if (machine64.GetValue("Retry") != null)
                    {
                        machine64.DeleteValue("Retry");
                    }

                    CommonFunc.ShowLogMsg("Property_Flow", "DeleteRegistry", "Finish Delete Stage, Flag and Retry Registry");
                }
            }
            catch (Exception ex)
            {
                CommonFunc.ShowLogMsg("Property_Flow", "DeleteRegistry", "KeyPath : "+_keyPath+" Fail. Message : " + ex.Message);
            }
        }

        /// <summary>
        /// Leaves StageFlag and the Installed_* fields untouched and writes nothing, so
        /// SaveRegistry is needed to persist the zeroed counters.
        /// </summary>
        public void Reset()
        {
            InstallTag = true;
            OfflineInstalled = false;
            RetryFlag = 0;
            RBTFlag = 0;
        }

    }
}
