// Stand-in for WMI (Windows Management Instrumentation): the error of a query or method call.
namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }
}
