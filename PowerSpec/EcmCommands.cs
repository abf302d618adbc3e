using System;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;

using Torlalor.LorvoRix.Common.Connections;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Licensing;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Converter = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>
		/// The host's part for the engine-module data: data path, market and manufacturer, demo
		/// mode, the tool's audit-trail identity, and EcmConfig.sdf from its schema when missing.
		/// </summary>
		static partial void StartEcmData()
		{
			DeviceManager.PowerSpecDataPath = DataPath;
			string value;
			EcmManager.Instance.MarketSetting = Options.TryGetValue("--market", out value)
				? (MarketingSetting)Enum.Parse(typeof(MarketingSetting), value, true) : MarketingSetting.US_Canada;
			EcmManager.Instance.EngineManufacturerSetting = Options.TryGetValue("--manufacturer", out value)
				? (EngineManufacturerSetting)Enum.Parse(typeof(EngineManufacturerSetting), value, true) : EngineManufacturerSetting.All;
			EcmManager.Instance.DemoMode = RoadRelayManager.Instance.DemoMode = Options.ContainsKey("--demo");
			EcmManager.Instance.SetUOM(!Options.ContainsKey("--metric"));
			// "PS" and the version: the audit trail names the last tool from these bytes.
			AuditTrail.Instance.ProgramVersion = new byte[] { 0x50, 0x53, 1, 0, 0, 0 };
			CreateDatabase(Path.Combine(DataPath, "EcmConfig.sdf"), typeof(EcmManager).Assembly.GetManifestResourceStream("EcmConfig.sql"));

			Add("ecm", "ecm identify | read dataplate|features|trims|monitors|trips|faults|dutycycle|aftertreatment | write NAME=VALUE... | reset faults|trip|dutycycle|maintenance | password master|oem|adjustment|reset PASSWORD | audit | faultgroup: the engine module on the adapter (--device NAME of the devices list, else the first; --demo: the demo module)", a => Ended(EcmManager.Instance.Dispose, () => Ecm(a)));
			Add("roadrelay", "roadrelay [settime]: the RoadRelay on the adapter: identity, clock, power-up banner, last tool", a => Ended(RoadRelayManager.Instance.Dispose, () => RoadRelayCommand(a)));
		}

		/// <summary>Creates a missing database from its schema script (statements end with ';').</summary>
		private static void CreateDatabase(string path, Stream schema)
		{
			if (File.Exists(path))
			{
				return;
			}
			string script = new StreamReader(schema).ReadToEnd();
			new SqlCeEngine("Data Source=" + path).CreateDatabase();
			using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + path))
			{
				connection.Open();
				script = string.Join("\n", script.Split('\n').Where(line => !line.TrimStart().StartsWith("--")));
				foreach (string statement in script.Split(';').Where(s => s.Trim().Length > 0))
				{
					using (SqlCeCommand command = new SqlCeCommand(statement, connection))
					{
						command.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// Runs a command, then ends the manager as the host's exit did: it closes the module's
		/// session on the adapter layer of this run, which its finalizer would otherwise try after
		/// the run.
		/// </summary>
		private static int Ended(Action end, Func<int> run)
		{
			try
			{
				return run();
			}
			finally
			{
				// Set going here when the command did not, so that the next run ends it too.
				GC.KeepAlive(Connections);
				end();
			}
		}

		/// <summary>The available adapter named (name or description) by --device, else the first.</summary>
		private static InstalledDeviceInformation ChosenDevice()
		{
			string name;
			bool named = Options.TryGetValue("--device", out name);
			InstalledDeviceInformation device = Connections.AvailableDevices.FirstOrDefault(d => !named || d.DeviceName == name || d.DeviceDescription == name);
			if (device.DeviceDescription == null)
			{
				throw new DeviceNotFoundException();
			}
			return device;
		}

		private static int Ecm(string[] args)
		{
			if (args.Length == 0)
			{
				return Usage("ecm");
			}
			EcmManager ecm = EcmManager.Instance;
			ToolContextStructure toolContext = new ToolContextStructure(0, "000000", 0, 0, 0, new byte[6]);
			if (!ecm.IdentifyModule(ecm.DemoMode ? default(InstalledDeviceInformation) : ChosenDevice(), toolContext))
			{
				Console.WriteLine("No engine module identified (see the log).");
				return 1;
			}
			DeviceInformationStructure info = ecm.DeviceInfo;
			switch (args[0])
			{
				case "identify":
					Console.WriteLine("Module: " + (EcmId)info.EcmId + " " + info.ModuleName);
					Console.WriteLine("Product: " + info.ProductId);
					Console.WriteLine("Phase: " + info.CalibrationVersionRaw.ToString(CultureInfo.InvariantCulture));
					Console.WriteLine("Engine model: " + info.EngineModel);
					Console.WriteLine("Engine family: " + info.EngineFamily);
					Console.WriteLine("Calibration version: " + info.CalibrationVersion);
					return 0;
				case "read":
					return EcmRead(ecm, args.Skip(1).ToArray());
				case "write":
					return EcmWrite(ecm, args.Skip(1).ToArray());
				case "reset":
					return EcmReset(ecm.WriteEcmData, args.Skip(1).ToArray());
				case "password":
					if (args.Length < 3)
					{
						return Usage("ecm");
					}
					SystemName level = (SystemName)Enum.Parse(typeof(SystemName), "Password_" + (args[1] == "oem" ? "OEM" : char.ToUpper(args[1][0]) + args[1].Substring(1)));
					Console.WriteLine(args[1] + " password " + (ecm.ValidatePassword(level, args[2]) ? "accepted" : "refused"));
					return 0;
				case "audit":
					AuditTrail.Instance.ReadFromECM();
					Console.WriteLine("Last tool: " + AuditTrail.Instance.LastToolUsed);
					Console.WriteLine("ECM run time: " + AuditTrail.Instance.ECMRunTime.ToString(CultureInfo.InvariantCulture));
					return 0;
				case "faultgroup":
					Console.WriteLine("Fault group: " + EcmManager.GetFaultGroup(info));
					return 0;
			}
			return Usage("ecm");
		}

		/// <summary>A value in the units the read shows: English unless --metric.</summary>
		private static string Shown(Unit unit, double value, int precision)
		{
			ValueUnitStructure shown = Options.ContainsKey("--metric")
				? Converter.Instance.ConvertFromEnglishToMetric(unit, value)
				: Converter.Instance.ConvertFromMetricToEnglish(unit, value);
			return Math.Round(Options.ContainsKey("--metric") ? value : shown.Value, precision).ToString(CultureInfo.InvariantCulture) + " " + shown.UnitLabel;
		}

		private static int EcmRead(EcmManager ecm, string[] parts)
		{
			ReadEcmData read = ecm.ReadData;
			ILibraryInterface library = ecm.LibraryInterface;
			foreach (string part in parts)
			{
				switch (part)
				{
					case "dataplate":
						read.ReadEcmDataplateData();
						for (int i = 0; i < library.DataplateData.Count; i++)
						{
							DataplateStructure record = library.DataplateData.RetrieveDataplateRecord(i);
							Console.WriteLine(record.EcmSystemName + " = " + record.NewValue);
						}
						break;
					case "features":
						read.ReadEcmFeatureData();
						for (int i = 0; i < library.FeatureData.Count; i++)
						{
							FeatureStructure record = library.FeatureData.RetrieveFeatureRecord(i);
							Console.WriteLine(record.EcmSystemName + " = " + (record.NewValue ? "enabled" : "disabled"));
						}
						break;
					case "trims":
						read.ReadEcmTrimData();
						for (int i = 0; i < library.TrimData.Count; i++)
						{
							TrimStructure record = library.TrimData.RetrieveTrimRecord(i);
							Console.WriteLine(record.EcmSystemName + " = " + Shown(record.Units, record.NewValue, record.Precision));
						}
						break;
					case "monitors":
						read.ReadEcmMonitorData();
						for (int i = 0; i < library.MonitorData.Count; i++)
						{
							MonitorStructure record = library.MonitorData.RetrieveMonitorRecord(i);
							Console.WriteLine(record.EcmSystemName + " = " + Shown(record.Units, record.NewValue, record.Precision));
						}
						break;
					case "trips":
						read.ReadEcmTripData();
						for (int i = 0; i < library.TripData.Count; i++)
						{
							TripStructure record = library.TripData.RetrieveTripRecord(i);
							Console.WriteLine(record.EcmSystemName + " = " + Shown(record.Units, record.Value, record.Precision));
						}
						break;
					case "faults":
						read.ReadFaultCodes();
						foreach (FaultData fault in read.ActiveFaults)
						{
							Console.WriteLine("active fault " + fault.TorlalorFaultCode + " count " + fault.Count);
						}
						foreach (FaultData fault in read.InactiveFaults)
						{
							Console.WriteLine("inactive fault " + fault.TorlalorFaultCode + " count " + fault.Count);
						}
						break;
					case "dutycycle":
						read.ReadEcmDutyCycleData();
						for (int i = 0; i < library.DutyCycleData.Count; i++)
						{
							DutyCycleStructure record = library.DutyCycleData.RetrieveDutyCycleRecord(i);
							double[] values = record.Value as double[] ?? new[] { System.Convert.ToDouble(record.Value, CultureInfo.InvariantCulture) };
							Console.WriteLine(record.EcmSystemName + " = " + string.Join(" ", values.Select(v => Shown(record.Units, v, record.Precision))));
						}
						break;
					case "aftertreatment":
						read.ReadAfterTreatmentData();
						for (int i = 0; i < library.AfterTreatmentData.Count; i++)
						{
							AfterTreatmentStructure record = library.AfterTreatmentData.RetrieveAfterTreatmenteRecord(i);
							foreach (AfterTreatmentValueStructure value in record.Tag)
							{
								Console.WriteLine(record.EcmSystemName + ": " + value.EcmRealTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
									+ " run time " + value.FormattedEcmRuntime + " DPF outlet " + Shown(Unit.Temperature, value.DPFOutletTemperature, 1));
							}
						}
						break;
					default:
						return Usage("ecm");
				}
			}
			return 0;
		}

		/// <summary>
		/// Reads the trims and features, sets the values given (in the units a read shows), checks
		/// them as the editor did (ValidateNewSettings) and, when none was refused, writes them as
		/// the spec manager does (prepare, write features and trims, complete).
		/// </summary>
		private static int EcmWrite(EcmManager ecm, string[] assignments)
		{
			ILibraryInterface library = ecm.LibraryInterface;
			ecm.ReadData.ReadEcmTrimData();
			if (library.FeatureData.Count > 0)
			{
				ecm.ReadData.ReadEcmFeatureData();
			}
			SystemName[] names = assignments.Select(a => (SystemName)Enum.Parse(typeof(SystemName), a.Split('=')[0])).ToArray();
			for (int i = 0; i < names.Length; i++)
			{
				string value = assignments[i].Split('=')[1];
				if ((library.GetTypeBySystemName(names[i]) & ParameterTypes.Feature) != 0)
				{
					library.FeatureData.SetFeatureRecord(names[i], value == "1" || value == "enabled");
					continue;
				}
				double number = double.Parse(value, CultureInfo.InvariantCulture);
				Unit unit = library.TrimData.RetrieveTrimRecord(names[i]).Units;
				library.TrimData.SetTrimRecord(names[i], Options.ContainsKey("--metric") ? number : Converter.Instance.ConvertFromEnglishToMetric(unit, number).Value);
			}
			ecm.WriteEcmData.ValidateNewSettings();
			int refused = 0;
			foreach (SystemName name in names)
			{
				string message = (library.GetTypeBySystemName(name) & ParameterTypes.Feature) != 0
					? library.FeatureData.RetrieveFeatureRecord(name).ErrorMessage : library.TrimData.RetrieveTrimRecord(name).ErrorMessage;
				if (!string.IsNullOrEmpty(message))
				{
					Console.WriteLine(name + ": " + message.Trim());
					refused++;
				}
			}
			if (refused > 0)
			{
				Console.WriteLine("Nothing written.");
				return 1;
			}
			ecm.WriteEcmData.PrepareForEcmWrite();
			if (library.FeatureData.Count > 0)
			{
				ecm.WriteEcmData.WriteEcmFeatureData(false);
			}
			ecm.WriteEcmData.WriteEcmTrimData(false);
			ecm.WriteEcmData.CompleteEcmWrite();
			Console.WriteLine("Written.");
			return 0;
		}

		private static int EcmReset(WriteEcmData write, string[] args)
		{
			string what = args.Length > 0 ? args[0] : string.Empty;
			switch (what)
			{
				case "faults":
					write.ResetFaultCodes();
					break;
				case "trip":
					write.ResetTripInformation();
					break;
				case "dutycycle":
					write.ResetDutyCycleInformation(args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 0);
					break;
				case "maintenance":
					if (!write.ResetMaintenanceMonitor())
					{
						Console.WriteLine("The module refused the maintenance reset.");
						return 1;
					}
					break;
				default:
					return Usage("ecm");
			}
			Console.WriteLine("Reset " + what + " done.");
			return 0;
		}

		/// <summary>Whether this PC's own licence is a RoadRelay licence that licensing holds as licensed (a handheld's entry counts not).</summary>
		private static bool IsLicensed()
		{
			License license = LicenseManager.LicenseInstance.GetLicense(Torlalor.LorvoRix.Common.Licensing.DeviceType.PC);
			return license != null && (license.LicenseType & LicenseTypes.RoadRelay) != 0
				&& license.StatusMessage == MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Licensing_Licensed");
		}

		private static int RoadRelayCommand(string[] args)
		{
			RoadRelayManager relay = RoadRelayManager.Instance;
			InstalledDeviceInformation device = ChosenDevice();
			if (!relay.LoadRoadRelay((short)device.ChannelId, device.DriverPrefix))
			{
				Console.WriteLine("No RoadRelay identified (see the log).");
				return 1;
			}
			if (args.Length > 0 && args[0] == "settime")
			{
				Console.WriteLine(RoadRelayManager.WriteRTC(IsLicensed()) ? "Clock set." : "Clock not set: PowerSpec is not licensed.");
			}
			relay.ReadPowerUpBanner();
			RoadRelayDeviceInformationStructure info = relay.DeviceInfo;
			Console.WriteLine("RoadRelay: " + (EcmId)info.EcmId + " calibration " + info.CalibrationVersionRaw.ToString(CultureInfo.InvariantCulture) + " unit " + info.UnitID);
			Console.WriteLine("Clock: " + RoadRelayManager.ReadRTC().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			Console.WriteLine("Banner: " + info.PowerUpBanner.Trim());
			Console.WriteLine("Last tool: " + info.LastToolUsed + " " + info.LastPcidUsed);
			return 0;
		}
	}
}
