// Stand-in for WMI (Windows Management Instrumentation): the result of a query.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        /// <summary>
        /// Does nothing in this stub, where the objects are held in a plain list; the real
        /// ManagementObjectCollection releases its underlying WMI (COM) objects here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
