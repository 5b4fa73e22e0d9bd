// Stand-in for WMI (System.Management) under Mono: queries are answered from this machine's serial ports, watchers raise nothing.
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException()
        {
        }
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Value of a property; null when the object has none of that name.
        /// </summary>
        public object this[string property_name]
        {
            get => Properties.TryGetValue(property_name, out object value) ? value : null;
        }
        public object GetPropertyValue(string property_name)
        {
            return this[property_name];
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            this.objects = objects;
        }
        public int Count => objects.Count;
        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string query_string) : this("root\\CIMV2", query_string)
        {
        }
        public ManagementObjectSearcher(string scope, string query_string)
        {
            query = query_string;
        }

        /// <summary>
        /// Win32_PnPEntity and Win32_SerialPort (any WHERE clause) give one object per port of SerialPort.GetPortNames();
        /// every other class (drivers, ...) gives no object.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match match = Regex.Match(query ?? "", @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase);
            string class_name = match.Success ? match.Groups[1].Value : "";
            List<ManagementBaseObject> objects = new List<ManagementBaseObject>();
            if (class_name.Equals("Win32_PnPEntity", StringComparison.OrdinalIgnoreCase) || class_name.Equals("Win32_SerialPort", StringComparison.OrdinalIgnoreCase))
            {
                foreach (string port_name in SerialPort.GetPortNames().Distinct().OrderBy(name => name))
                {
                    ManagementObject port = new ManagementObject();
                    port.Properties["DeviceID"] = port_name;
                    port.Properties["Name"] = "Serial Port (" + port_name + ")";
                    port.Properties["Caption"] = "Serial Port (" + port_name + ")";
                    port.Properties["Description"] = "Serial Port";
                    port.Properties["PNPClass"] = "Ports";
                    port.Properties["ClassGuid"] = "{4d36e978-e325-11ce-bfc1-08002be10318}";
                    objects.Add(port);
                }
            }
            return new ManagementObjectCollection(objects);
        }
        public void Dispose()
        {
        }
    }

    public class WqlEventQuery
    {
        public WqlEventQuery(string query_or_event_class_name)
        {
            QueryString = query_or_event_class_name;
        }
        public string QueryString { get; set; }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        public ManagementBaseObject NewEvent { get; internal set; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>
    /// Device-change watcher: this machine reports no WMI events, so EventArrived is never raised.
    /// </summary>
    public class ManagementEventWatcher : IDisposable
    {
        public ManagementEventWatcher(WqlEventQuery query)
        {
            Query = query;
        }
        public ManagementEventWatcher(string query) : this(new WqlEventQuery(query))
        {
        }
        public WqlEventQuery Query { get; set; }
        public event EventArrivedEventHandler EventArrived;
        public void Start()
        {
        }
        public void Stop()
        {
        }
        public void Dispose()
        {
        }
    }
}
