// Stand-in for WMI (Windows Management Instrumentation): answers queries from the repository
// file (Repository.cs).
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// Answers "SELECT properties or * FROM class" with the repository's instances of the class.
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex Select = new Regex(@"^\s*SELECT\s+.+?\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectSearcher(string scope, string queryString)
            : this(queryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            Match match = Select.Match(query);
            if (!match.Success)
            {
                throw new ManagementException("Invalid query: " + query);
            }
            return new ManagementObjectCollection(Repository.Instances.FindAll(o => o.ClassName.Equals(match.Groups[1].Value, StringComparison.OrdinalIgnoreCase)));
        }

        public void Dispose()
        {
        }
    }
}
