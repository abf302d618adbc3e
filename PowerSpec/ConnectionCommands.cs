using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

using Torlalor.LorvoRix.Common.Connections;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.SecurityServices;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		private static ConnectionManager s_Connections;
		private static bool s_DriverDetectionFailed;
		private static readonly ManualResetEvent s_DatalinkUp = new ManualResetEvent(false);

		/// <summary>
		/// The adapter layer (001), set going as the host did: its events subscribed and its
		/// settings set (the protocol is Auto Detect until a datalink command names one).
		/// </summary>
		internal static ConnectionManager Connections
		{
			get
			{
				if (s_Connections == null)
				{
					s_DriverDetectionFailed = false;
					s_DatalinkUp.Reset();
					s_Connections = ConnectionManager.Instance;
					s_Connections.OnDriverDetectionFailed += (sender, e) => s_DriverDetectionFailed = true;
					s_Connections.OnDatalinkAdapterDetected += (sender, e) => LoggingManager.Logger.Log(LoggingLevels.Information, "Adapter detected: " + e.Adapter + " " + e.Port);
					s_Connections.OnDatalinkAdapterRemoved += (sender, e) => LoggingManager.Logger.Log(LoggingLevels.Information, "Adapter removed: " + e.Adapter + " " + e.Port);
					s_Connections.OnActiveDatalinkDetected += (sender, e) => s_DatalinkUp.Set();
					s_Connections.OnActiveDatalinkRemoved += (sender, e) => s_DatalinkUp.Reset();
					s_Connections.ProtocolSettings = "Auto Detect";
					s_Connections.DeviceConnectionSetting = ConnectedDeviceType.ECM;
					// The adapters load on the thread pool; the run waits for them, as the host's
					// window did, so that no loading is cut off by the end of the run.
					ReadOnlyCollection<InstalledDeviceInformation> loaded = s_Connections.InstalledDevices;
				}
				return s_Connections;
			}
		}

		/// <summary>
		/// Sets parts 011 and 001 going as the host did: the program runs in its own folder (the
		/// integrity checks look for "&lt;library&gt;.v" in the current folder, next to the native
		/// libraries), and the stand-ins find their files through POWERSPEC_DATA.
		/// </summary>
		static partial void StartConnections()
		{
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			Environment.SetEnvironmentVariable("POWERSPEC_DATA", DataPath);

			Add("devices", "devices: the adapter library's version and the installed and available adapters (the adapter stand-in reads Adapters.txt in the data folder)", Devices);
			Add("datalink", "datalink DEVICE [J1939|J1708|\"Auto Detect\"]: selects the adapter (name or description) and protocol and reports the datalink up or down", Datalink);
			Add("lightbox", "lightbox PORT Ready|Processing|Done|KeyOn|KeyOff|StopAll|Test: signals on the light box at the serial port", LightBoxCommand);

			Add("crc", "crc FILE NODE: stamps the XML node of FILE (with a CRC attribute) with its CRC; crc check FILE NODE: validates it; crc pcid TEXT: the 10-digit CRC of a PCID XML text", SecurityCrc);
			Add("keycrc", "keycrc TEXT: the licence-key check digits of TEXT", a => a.Length < 1 ? Usage("keycrc") : SecurityResult(new SecurityService().CrcLicenseKey(a[0], out StringBuilder digits), digits));
			Add("encrypt", "encrypt TEXT: encrypts a string", a => a.Length < 1 ? Usage("encrypt") : SecurityResult(new SecurityService().EncryptString(a[0], out StringBuilder text), text));
			Add("decrypt", "decrypt TEXT: decrypts a string", a => a.Length < 1 ? Usage("decrypt") : SecurityResult(new SecurityService().DecryptString(a[0], out StringBuilder text), text));
		}

		/// <summary>
		/// Ends the adapter layer at the end of a run, as the host's exit did, so that a later run in
		/// the same process starts it afresh.
		/// </summary>
		static partial void StopConnections()
		{
			if (s_Connections != null)
			{
				s_Connections.Dispose();
				typeof(ConnectionManager).GetField("uniqueInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
				s_Connections = null;
			}
		}

		private static int Devices(string[] args)
		{
			ReadOnlyCollection<InstalledDeviceInformation> installed = Connections.InstalledDevices;
			// The code raises OnDriverDetectionFailed on the loading thread when no driver is installed,
			// which may be before the start has subscribed; the same condition is tested here.
			if (s_DriverDetectionFailed || installed == null || installed.Count == 0)
			{
				Console.WriteLine("Adapter driver detection failed: no adapter drivers are installed");
				return 1;
			}
			Console.WriteLine("Adapter library version: " + Connections.ReadVersion());
			Console.WriteLine("Installed adapters:");
			foreach (InstalledDeviceInformation device in installed)
			{
				Console.WriteLine("  " + device.DeviceName + ": " + device + ", " + device.DriverPrefix);
			}
			Console.WriteLine("Available adapters:");
			foreach (InstalledDeviceInformation device in Connections.AvailableDevices)
			{
				Console.WriteLine("  " + device.DeviceName + ": " + device + ", " + device.DriverPrefix);
			}
			return 0;
		}

		private static int Datalink(string[] args)
		{
			if (args.Length < 1)
			{
				return Usage("datalink");
			}
			ConnectionManager connections = Connections;
			InstalledDeviceInformation device = (connections.InstalledDevices ?? Enumerable.Empty<InstalledDeviceInformation>())
				.FirstOrDefault(d => d.DeviceName == args[0] || d.DeviceDescription == args[0]);
			if (device.DeviceDescription == null)
			{
				Console.WriteLine("No adapter " + args[0] + " is installed");
				return 1;
			}
			if (args.Length > 1)
			{
				connections.ProtocolSettings = string.Join(" ", args.Skip(1));
			}
			connections.ManualConnectionSettings = device;
			try
			{
				connections.SelectedDeviceChanged();
				// The poller reports the datalink within its first pass (about 4 s when it stays down).
				bool up = s_DatalinkUp.WaitOne(5000);
				Console.WriteLine("Datalink " + (up ? "up" : "down") + ": " + device.DeviceName + ", " + connections.ProtocolSettings);
				return up ? 0 : 1;
			}
			finally
			{
				connections.StopAllPolling();
				connections.WaitTillHardwareStatusStops();
			}
		}

		private static int LightBoxCommand(string[] args)
		{
			if (args.Length < 2)
			{
				return Usage("lightbox");
			}
			LightBox box = Connections.LightBox;
			if (!box.Open(args[0]))
			{
				Console.WriteLine("Cannot open " + args[0]);
				return 1;
			}
			switch (args[1].ToLowerInvariant())
			{
				case "ready": box.Ready(); break;
				case "processing": box.Processing(); break;
				case "done": box.Done(); break;
				case "keyon": box.KeyOnMessage(); break;
				case "keyoff": box.KeyOffMessage(); break;
				case "stopall": box.StopAll(); break;
				case "test":
					Console.WriteLine(box.Test() ? "Light box answered" : "Light box did not answer");
					return 0;
				default: return Usage("lightbox");
			}
			Console.WriteLine("Sent " + args[1] + " to " + args[0]);
			return 0;
		}

		private static int SecurityCrc(string[] args)
		{
			SecurityService security = new SecurityService();
			if (args.Length == 2 && args[0] == "pcid")
			{
				Console.WriteLine(security.CalculateCRCPcidXml(args[1]));
				return 0;
			}
			if (args.Length == 3 && args[0] == "check")
			{
				bool valid = security.ValidateFileCrc(args[1], args[2]);
				Console.WriteLine(valid ? "CRC valid" : "CRC invalid");
				return valid ? 0 : 1;
			}
			if (args.Length != 2 || args[0] == "check")
			{
				return Usage("crc");
			}
			security.CrcFile(args[0], args[1]);
			Console.WriteLine("CRC stamped");
			return 0;
		}

		private static int SecurityResult(bool done, StringBuilder text)
		{
			Console.WriteLine(done ? text.ToString() : "failed");
			return done ? 0 : 1;
		}
	}
}
