// Stand-in for WMI (Windows Management Instrumentation): one instance of the repository file.
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObject : IDisposable
    {
        internal readonly string ClassName;
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(string className)
        {
            ClassName = className;
        }

        /// <summary>
        /// A property the instance lacks reads as null.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                lock (Values)
                {
                    object value;
                    return Values.TryGetValue(propertyName, out value) ? value : null;
                }
            }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(this); }
        }

        /// <summary>
        /// Enable and Disable of a Win32_PnPEntity set its ConfigManagerErrorCode (0 enabled, 22
        /// disabled) for the rest of the process and return 0.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            if (ClassName.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase)
                && (methodName.Equals("Enable", StringComparison.OrdinalIgnoreCase) || methodName.Equals("Disable", StringComparison.OrdinalIgnoreCase)))
            {
                lock (Values)
                {
                    Values["ConfigManagerErrorCode"] = methodName.Equals("Enable", StringComparison.OrdinalIgnoreCase) ? "0" : "22";
                }
                return 0u;
            }
            throw new ManagementException("Invalid method " + methodName + " of " + ClassName);
        }

        /// <summary>
        /// An instance holds nothing outside the process to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class PropertyDataCollection
    {
        private readonly ManagementObject owner;

        internal PropertyDataCollection(ManagementObject owner)
        {
            this.owner = owner;
        }

        public PropertyData this[string propertyName]
        {
            get { return new PropertyData(owner[propertyName]); }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
