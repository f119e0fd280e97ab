/*
 * Stand-in for System.Management (WMI, which Mono lacks): serves the instances of each WMI class
 * from the "Wmi" section of the machine file (see MachineFile). Only the members that the
 * library's readers call; a property missing from the file reads as null, and JSON arrays come out
 * as UInt16[] as WmiMonitorID's do. It holds nothing to release: Dispose, which the readers call
 * as they would on WMI's handles, comes from Component and frees nothing more.
 */
namespace System.Management
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Newtonsoft.Json.Linq;
    using Norrano.Engine;

    public class ManagementClass : Component
    {
        private readonly string m_className;

        public ManagementClass(string className)
        {
            m_className = className;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(Instances(m_className));
        }

        internal static IEnumerable<ManagementObject> Instances(string className)
        {
            JArray items = (MachineFile.Load()["Wmi"]?[className] as JArray) ?? new JArray();

            return items.OfType<JObject>().Select(item => new ManagementObject(item));
        }
    }

    public class ManagementObjectSearcher : Component
    {
        private static readonly Regex s_query = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'?([^']*?)'?)?\s*$", RegexOptions.IgnoreCase);

        private readonly string m_query;

        public ManagementObjectSearcher(string scope, string query)
        {
            // The scope argument is dropped here, unlike System.Management, where it names the WMI
            // namespace that is searched; every class is looked up in the one Wmi section.
            m_query = query;
        }

        public ManagementObjectCollection Get()
        {
            Match match = s_query.Match(m_query);
            if (!match.Success)
            {
                // A query that names columns instead of * fails the pattern and throws
                // NotSupportedException here, though real WMI accepts it.
                throw new NotSupportedException("The stand-in does not serve this query: " + m_query);
            }

            IEnumerable<ManagementObject> instances = ManagementClass.Instances(match.Groups[1].Value);
            if (match.Groups[2].Success)
            {
                instances = instances.Where(mo => string.Equals(Convert.ToString(mo[match.Groups[2].Value]), match.Groups[3].Value, StringComparison.OrdinalIgnoreCase));
            }

            return new ManagementObjectCollection(instances);
        }
    }

    public class ManagementObjectCollection : Component, IEnumerable
    {
        private readonly List<ManagementObject> m_items;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> items)
        {
            m_items = items.ToList();
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_items.GetEnumerator();
        }
    }

    public class ManagementObject : Component
    {
        private readonly JObject m_item;

        internal ManagementObject(JObject item)
        {
            m_item = item;
            Properties = new PropertyDataCollection(this);
        }

        public PropertyDataCollection Properties { get; private set; }

        public object this[string propertyName]
        {
            get
            {
                JToken token = m_item[propertyName];
                if (token is JArray)
                {
                    return token.ToObject<ushort[]>();
                }

                // Unlike WMI, which throws ManagementException for a property the class lacks, a
                // missing name gives null here.
                return (token as JValue)?.Value;
            }
        }
    }

    public class PropertyDataCollection
    {
        private readonly ManagementObject m_owner;

        internal PropertyDataCollection(ManagementObject owner)
        {
            m_owner = owner;
        }

        public PropertyData this[string propertyName]
        {
            // An unknown name still gives a PropertyData with a null Value, where the real
            // collection throws ManagementException.
            get { return new PropertyData(m_owner[propertyName]); }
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
