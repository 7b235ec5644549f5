// Stand-in for WMI (System.Management), which Linux lacks: a Win32_Processor query is answered from /proc/cpuinfo.
namespace System.Management
{
    using System.Collections.Generic;
    using System.IO;

    public class ManagementObjectSearcher
    {
        private string query;

        public ManagementObjectSearcher(string scope, string query)
        {
            this.query = query;
        }

        /// <summary>
        /// Scope is ignored and any query not naming Win32_Processor yields nothing, whereas WMI
        /// runs the query against the scope.
        /// </summary>
        public List<ManagementObject> Get()
        {
            List<ManagementObject> found = new List<ManagementObject>();
            if (!query.Contains("Win32_Processor"))
            {
                return found;
            }
            foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
            {
                string[] pair = line.Split(new char[] { ':' }, 2);
                if (pair.Length == 2 && pair[0].Trim() == "model name")
                {
                    found.Add(new ManagementObject(pair[1].Trim()));
                }
            }
            return found;
        }
    }

    public class ManagementObject
    {
        private string name;

        internal ManagementObject(string name)
        {
            this.name = name;
        }

        public object this[string propertyName]
        {
            get { return propertyName == "Name" ? name : null; }
        }
    }
}
