// Stand-in for System.Management (WMI, a Windows service; under Mono it throws
// NotImplementedException). Only the members the parts call. Queries are answered from this
// machine's facts where Linux has them (USB device names, board and system serial numbers from
// /sys) and are empty where it has none; event watchers raise no device events.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ManagementException : Exception
	{
		public ManagementException(string message) : base(message) { }
	}

	public class PropertyData
	{
		public string Name { get; internal set; }
		public object Value { get; internal set; }
	}

	public class PropertyDataCollection : List<PropertyData>
	{
	}

	public class ManagementBaseObject
	{
		public PropertyDataCollection Properties { get; } = new PropertyDataCollection();

		/// <summary>A property's value; like WMI, an unknown property is an error.</summary>
		public object this[string propertyName]
		{
			get
			{
				PropertyData property = Properties.FirstOrDefault(p => string.Equals(p.Name, propertyName, StringComparison.OrdinalIgnoreCase));
				if (property == null)
				{
					throw new ManagementException("Not found");
				}
				return property.Value;
			}
		}

		internal static ManagementObject Of(string name, string value)
		{
			ManagementObject result = new ManagementObject();
			result.Properties.Add(new PropertyData { Name = name, Value = value });
			return result;
		}
	}

	public class ManagementObject : ManagementBaseObject
	{
		private readonly string m_Path;

		internal ManagementObject() { }

		public ManagementObject(string path)
		{
			m_Path = path;
		}

		/// <summary>Binds to the instance the path names: this machine has no Windows drives, so none is found.</summary>
		public void Get()
		{
			throw new ManagementException("Not found: " + m_Path);
		}
	}

	public class ManagementObjectCollection : List<ManagementObject>
	{
	}

	public class ManagementObjectSearcher
	{
		private readonly string m_Query;

		public ManagementObjectSearcher(string queryString)
		{
			m_Query = queryString;
		}

		/// <summary>Runs "Select * From CLASS" for the classes the parts query.</summary>
		public ManagementObjectCollection Get()
		{
			ManagementObjectCollection result = new ManagementObjectCollection();
			string wmiClass = Regex.Match(m_Query, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value.ToLowerInvariant();
			switch (wmiClass)
			{
				case "win32_pnpentity":
					string usb = "/sys/bus/usb/devices";
					if (Directory.Exists(usb))
					{
						foreach (string product in Directory.GetDirectories(usb).Select(d => Path.Combine(d, "product")).Where(File.Exists))
						{
							result.Add(ManagementBaseObject.Of("Name", File.ReadAllText(product).Trim()));
						}
					}
					break;
				case "win32_baseboard":
					AddSerial(result, "/sys/class/dmi/id/board_serial");
					break;
				case "win32_bios":
					AddSerial(result, "/sys/class/dmi/id/product_serial");
					break;
			}
			return result;
		}

		private static void AddSerial(ManagementObjectCollection result, string file)
		{
			try
			{
				string serial = File.ReadAllText(file).Trim();
				if (serial.Length > 0)
				{
					result.Add(ManagementBaseObject.Of("SerialNumber", serial));
				}
			}
			catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
			{
			}
		}
	}

	public class ConnectionOptions
	{
		public bool EnablePrivileges { get; set; }
	}

	public class ManagementScope
	{
		public ManagementScope(string path)
		{
		}

		public ConnectionOptions Options { get; } = new ConnectionOptions();
	}

	public class WqlEventQuery
	{
		public string EventClassName { get; set; }

		public TimeSpan WithinInterval { get; set; }

		public string Condition { get; set; }
	}

	public class EventArrivedEventArgs : EventArgs
	{
		public ManagementBaseObject NewEvent { get; internal set; }
	}

	public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

	/// <summary>Watches for device events; there are none to see here, so it never raises one.</summary>
	public class ManagementEventWatcher : IDisposable
	{
		public ManagementEventWatcher(ManagementScope scope, WqlEventQuery query)
		{
		}

		public event EventArrivedEventHandler EventArrived;

		public void Start() { }

		public void Stop() { }

		public void Dispose() { }
	}
}
