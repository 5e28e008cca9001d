/*
 * Wraps a ManagementObject describing one process. ProcessID is read in the constructor. The other
 * values are read from the object on first access and cached in the private fields. A field still
 * at its "not loaded" value, -1 for the parent ID and null for the rest, is read from the object
 * again on the next access, so a value missing from WMI is queried every time.
 */
using System;
using System.Management;

namespace VelraVo
{
    class Win32_Process
    {
        public ManagementObject mo;
        public int ProcessID = -1;
        private int _ParentProcessID = -1;
        private Object _CreationDate = null;
        private String _sessionId = null;
        private String _ExecutablePath = null;
        private String _CommandLine = null;
        private String _Name = null;

        public Win32_Process(ManagementObject mo)
        {
            // A missing ProcessID is stored as -1.
            if (mo["ProcessID"] == null)
            {
                this.ProcessID = -1;
            }
            else
            {
                this.ProcessID = Convert.ToInt32(mo["ProcessID"]);
            }
            this.mo = mo;
        }

        public int ParentProcessID
        {
            get
            {
                // -1 means both "not yet read" and "absent", so a missing parent ID is looked up
                // again on every access.
                if (this._ParentProcessID == -1)
                {
                    if (mo["ParentProcessID"] == null)
                    {
                        _ParentProcessID = -1;
                    }
                    else
                    {
                        _ParentProcessID = Convert.ToInt32(mo["ParentProcessID"]);
                    }
                }
                return this._ParentProcessID;
            }
        }

        public Object CreationDate
        {
            get
            {
                if (this._CreationDate == null && mo["CreationDate"] != null)
                {
                    // WMI gives the creation time as a DMTF string. ManagementDateTimeConverter
                    // turns it into a DateTime, which is returned boxed as Object, or null when
                    // absent.
                    this._CreationDate = ManagementDateTimeConverter.ToDateTime(mo["CreationDate"].ToString());
                    return this._CreationDate;
                }
                else
                {
                    return this._CreationDate;
                }
            }
        }

        public String SessionId
        {
            get
            {
                // An empty string also counts as not loaded here, so an empty session ID is read
                // again on each access.
                if (this._sessionId == null || this._sessionId.Equals(""))
                {
                    this._sessionId = mo["SessionId"].ToString();
                }
                return this._sessionId;
            }
        }

        public String ExecutablePath
        {
            get
            {
                if (this._ExecutablePath == null && mo["ExecutablePath"] != null)
                {
                    this._ExecutablePath = mo["ExecutablePath"].ToString();
                }
                return this._ExecutablePath;
            }
        }

        public String CommandLine
        {
            get
            {
                if (this._CommandLine == null && mo["CommandLine"] != null)
                {
                    this._CommandLine = mo["CommandLine"].ToString();
                }
                return this._CommandLine;
            }
        }

        public String Name
        {
            get
            {
                if (this._Name == null && mo["Name"] != null)
                {
                    this._Name = mo["Name"].ToString();
                }
                return this._Name;
            }
        }

    }
}
