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

			Add("ecm", "ecm identify | read dataplate|features|trims|monitors|maintenance|trips|faults|dutycycle|aftertreatment | write NAME=VALUE... (dataplate, features, trims) | reset faults|trip|dutycycle|maintenance | password master|oem|adjustment|reset PASSWORD | audit | faultgroup: the engine module on the adapter (--device NAME of the devices list, else the first; --protocol J1939|J1708|\"Auto Detect\"; --password PASSWORD: for a protected module's write; --demo: the demo module)", a => Ended(EcmManager.Instance.Dispose, () => Ecm(a)));
			Add("roadrelay", "roadrelay [settime] | write NAME=VALUE... | reset faults|trip: the RoadRelay on the adapter (--protocol J1939|J1708|\"Auto Detect\"): identity, clock, power-up banner, last tool; writes features and trims, resets inactive faults or the trip", a => Ended(RoadRelayManager.Instance.Dispose, () => RoadRelayCommand(a)));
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

		/// <summary>The available adapter named (name or description) by --device, else the first; --protocol sets the datalink protocol.</summary>
		private static InstalledDeviceInformation ChosenDevice()
		{
			string name;
			if (Options.TryGetValue("--protocol", out name))
			{
				Connections.ProtocolSettings = name;
			}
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

		/// <summary>Whether the module keeps metric values: CORE2 only, the others English (RangeTest's rule).</summary>
		private static bool MetricModule
		{
			get { return EcmManager.Instance.DeviceInfo.EcmId == (short)EcmId.CORE2; }
		}

		/// <summary>A module value in the units the read shows: English unless --metric.</summary>
		private static string Shown(Unit unit, double value, int precision)
		{
			bool metric = Options.ContainsKey("--metric");
			ValueUnitStructure shown = metric
				? Converter.Instance.ConvertFromEnglishToMetric(unit, value)
				: Converter.Instance.ConvertFromMetricToEnglish(unit, value);
			return Math.Round(metric == MetricModule ? value : shown.Value, precision).ToString(CultureInfo.InvariantCulture) + " " + shown.UnitLabel;
		}

		/// <summary>A value given in the units shown (English unless --metric) in the module's units.</summary>
		private static double Stored(Unit unit, double value, bool metricModule)
		{
			bool metric = Options.ContainsKey("--metric");
			return metric == metricModule ? value : metric
				? Converter.Instance.ConvertFromMetricToEnglish(unit, value).Value
				: Converter.Instance.ConvertFromEnglishToMetric(unit, value).Value;
		}

		/// <summary>The NAME=VALUE assignments by SystemName; null when one lacks its value.</summary>
		private static Tuple<SystemName, string>[] Assignments(string[] args)
		{
			if (args.Length == 0 || args.Any(a => a.IndexOf('=') <= 0))
			{
				return null;
			}
			return args.Select(a => Tuple.Create((SystemName)Enum.Parse(typeof(SystemName), a.Substring(0, a.IndexOf('='))), a.Substring(a.IndexOf('=') + 1))).ToArray();
		}

		private static int EcmRead(EcmManager ecm, string[] parts)
		{
			if (parts.Length == 0)
			{
				return Usage("ecm");
			}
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
					case "maintenance":
						read.ReadEcmMaintenanceMonitorData();
						for (int i = 0; i < library.MaintenanceMonitorData.Count; i++)
						{
							MaintenanceMonitorData data = library.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(i).Tag;
							if (data.TotalVehicleDistance == null)
							{
								continue;
							}
							Console.WriteLine("Maintenance monitor: mode " + data.OperatingMode + ", interval used " + Shown(Unit.Percent, data.IntervalUsed, 1)
								+ ", since reset " + Shown(Unit.Distance, data.DistanceUsed, 1) + ", " + Shown(Unit.FuelUsed, data.FuelUsed, 1) + ", " + Shown(Unit.Hours, data.TimeUsed, 1));
							for (int j = 0; j < data.TotalVehicleDistance.Count; j++)
							{
								Console.WriteLine("Reset log " + (j + 1) + ": distance " + Shown(Unit.Distance, data.TotalVehicleDistance[j], 1) + " (since reset " + Shown(Unit.Distance, data.DistanceSinceLastReset[j], 1)
									+ "), fuel " + Shown(Unit.FuelUsed, data.TotalFuelUsed[j], 1) + " (" + Shown(Unit.FuelUsed, data.FuelSinceLastReset[j], 1)
									+ "), run time " + Shown(Unit.Hours, data.EngineRunTime[j], 1) + " (" + Shown(Unit.Hours, data.TimeSinceLastReset[j], 1) + ")");
							}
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
		/// Sets the dataplate texts, features (1/enabled or 0/disabled) and trims (in the units a
		/// read shows) given on the records just read; false when a name is of none of these.
		/// </summary>
		private static bool SetRecords(ILibraryInterface library, Tuple<SystemName, string>[] assignments, bool metricModule)
		{
			foreach (Tuple<SystemName, string> assignment in assignments)
			{
				ParameterTypes type = library.GetTypeBySystemName(assignment.Item1);
				if ((type & ParameterTypes.Dataplate) != 0)
				{
					library.DataplateData.SetDataplateRecord(assignment.Item1, assignment.Item2);
				}
				else if ((type & ParameterTypes.Feature) != 0)
				{
					library.FeatureData.SetFeatureRecord(assignment.Item1, assignment.Item2 == "1" || assignment.Item2 == "enabled");
				}
				else if ((type & ParameterTypes.Trim) != 0)
				{
					Unit unit = library.TrimData.RetrieveTrimRecord(assignment.Item1).Units;
					library.TrimData.SetTrimRecord(assignment.Item1, Stored(unit, double.Parse(assignment.Item2, CultureInfo.InvariantCulture), metricModule));
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>A dataplate text's message: one longer than the row's maximum is refused, as the screen's field took no more.</summary>
		private static string DataplateMessage(DataplateStructure record)
		{
			return record.NewValue.Length > record.MaximumLength ? "must be at most " + record.MaximumLength + " characters." : record.ErrorMessage;
		}

		/// <summary>
		/// Reads the dataplate, trims and features, sets the values given, checks them as the
		/// editor did (ValidateNewSettings) and, when none was refused, writes them as the spec
		/// manager does (prepare, write dataplate, features and trims, complete).
		/// </summary>
		private static int EcmWrite(EcmManager ecm, string[] args)
		{
			Tuple<SystemName, string>[] assignments = Assignments(args);
			if (assignments == null)
			{
				return Usage("ecm");
			}
			ILibraryInterface library = ecm.LibraryInterface;
			ecm.ReadData.ReadEcmTrimData();
			if (library.FeatureData.Count > 0)
			{
				ecm.ReadData.ReadEcmFeatureData();
			}
			if (library.DataplateData.Count > 0)
			{
				ecm.ReadData.ReadEcmDataplateData();
			}
			if (!SetRecords(library, assignments, MetricModule))
			{
				return Usage("ecm");
			}
			ecm.WriteEcmData.ValidateNewSettings();
			int refused = 0;
			foreach (SystemName name in assignments.Select(a => a.Item1))
			{
				ParameterTypes type = library.GetTypeBySystemName(name);
				string message = (type & ParameterTypes.Dataplate) != 0 ? DataplateMessage(library.DataplateData.RetrieveDataplateRecord(name))
					: (type & ParameterTypes.Feature) != 0 ? library.FeatureData.RetrieveFeatureRecord(name).ErrorMessage : library.TrimData.RetrieveTrimRecord(name).ErrorMessage;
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
			PrepareForWrite(ecm);
			if (library.DataplateData.Count > 0)
			{
				ecm.WriteEcmData.WriteEcmDataplateData(false);
			}
			if (library.FeatureData.Count > 0)
			{
				ecm.WriteEcmData.WriteEcmFeatureData(false);
			}
			ecm.WriteEcmData.WriteEcmTrimData(false);
			ecm.WriteEcmData.CompleteEcmWrite();
			Console.WriteLine("Written.");
			return 0;
		}

		/// <summary>
		/// Prepares the module for a write. A protected module asks for a password
		/// (OnPasswordRequired) and refuses the write: the start answers with --password as the
		/// host's dialog did (validated as the master, adjustment or reset password, of those the
		/// module has set) and, when one was given, prepares again, which the module now allows or
		/// refuses with its message.
		/// </summary>
		private static void PrepareForWrite(EcmManager ecm)
		{
			string password;
			bool given = Options.TryGetValue("--password", out password);
			// ValidatePassword grants a level the module has not set, so only the set ones are asked.
			Tuple<PasswordSecurityLevels, SystemName>[] levels = {
				Tuple.Create(PasswordSecurityLevels.MasterPassword, SystemName.Password_Master),
				Tuple.Create(PasswordSecurityLevels.AdjustablePassword, SystemName.Password_Adjustment),
				Tuple.Create(PasswordSecurityLevels.ResetPassword, SystemName.Password_Reset) };
			EventHandler answer = (sender, e) =>
			{
				foreach (Tuple<PasswordSecurityLevels, SystemName> level in levels)
				{
					if (given && (ecm.PasswordSecurityLevels & level.Item1) != 0 && ecm.ValidatePassword(level.Item2, password))
					{
						break;
					}
				}
			};
			ecm.WriteEcmData.OnPasswordRequired += answer;
			try
			{
				ecm.WriteEcmData.PrepareForEcmWrite();
			}
			catch (PasswordNotSetException) when (given)
			{
				ecm.WriteEcmData.PrepareForEcmWrite();
			}
			finally
			{
				ecm.WriteEcmData.OnPasswordRequired -= answer;
			}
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
			// The audit record of a write names this tool as the engine module's does, and this PC by its PCID's hex digits.
			relay.AuditTrail.ToolID = AuditTrail.Instance.ProgramVersion;
			string digits = new string(LicensedPcid().Where(Uri.IsHexDigit).ToArray());
			relay.AuditTrail.PCID = BitConverter.GetBytes(digits.Length > 0 ? uint.Parse(digits, NumberStyles.HexNumber) : 0).Reverse().ToArray();
			if (args.Length > 0 && args[0] == "settime")
			{
				Console.WriteLine(RoadRelayManager.WriteRTC(IsLicensed()) ? "Clock set." : "Clock not set: PowerSpec is not licensed.");
			}
			else if (args.Length > 0)
			{
				return RoadRelayChange(relay, args);
			}
			relay.ReadPowerUpBanner();
			RoadRelayDeviceInformationStructure info = relay.DeviceInfo;
			Console.WriteLine("RoadRelay: " + (EcmId)info.EcmId + " calibration " + info.CalibrationVersionRaw.ToString(CultureInfo.InvariantCulture) + " unit " + info.UnitID);
			Console.WriteLine("Clock: " + RoadRelayManager.ReadRTC().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			Console.WriteLine("Banner: " + info.PowerUpBanner.Trim());
			Console.WriteLine("Last tool: " + info.LastToolUsed + " " + info.LastPcidUsed);
			return 0;
		}

		/// <summary>
		/// Writes the features and trims given (in the units shown; a RoadRelay keeps English
		/// ones) as WriteRTC writes the clock, or resets the inactive faults or the trip.
		/// </summary>
		private static int RoadRelayChange(RoadRelayManager relay, string[] args)
		{
			WriteEcmData write = relay.WriteEcmData;
			ILibraryInterface library = relay.LibraryInterface;
			Tuple<SystemName, string>[] assignments = Assignments(args.Skip(1).ToArray());
			if (args[0] == "write" && assignments != null)
			{
				relay.ReadData.ReadEcmTrimData();
				if (library.FeatureData.Count > 0)
				{
					relay.ReadData.ReadEcmFeatureData();
				}
				if (!SetRecords(library, assignments, false))
				{
					return Usage("roadrelay");
				}
				write.PrepareForEcmWrite();
				if (library.FeatureData.Count > 0)
				{
					write.WriteEcmFeatureDataRR(false);
				}
				write.WriteEcmTrimDataRR(false);
				Console.WriteLine("Written.");
				return 0;
			}
			if (args[0] != "reset" || args.Length < 2 || (args[1] != "faults" && args[1] != "trip"))
			{
				return Usage("roadrelay");
			}
			bool done = args[1] == "faults" ? write.ResetRRInactiveFaults() : write.ResetRRTripInformation();
			Console.WriteLine("Reset " + args[1] + (done ? " done." : " refused."));
			return done ? 0 : 1;
		}
	}
}
