using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;

using C1.C1Report;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Torlalor.LorvoRix.ReportManager;
using Torlalor.LorvoRix.ReportManager.Import;
using SystemName = Torlalor.LorvoRix.Common.EcmDataManagement.SystemName;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>
		/// Does what the host did for part 003 (report data path, databases) and adds its commands. The missing tables
		/// are created on every start, as the other parts' databases are, before a command has the databases open.
		/// </summary>
		static partial void StartReports()
		{
			// Set before any command starts the report manager.
			ReportManager.ReportManager.PowerSpecDataPath = DataPath;
			CreateTables("PowerSpec_User_Data.sdf", "Company_Table", "ReportTables.sql");
			CreateTables("PowerSpec_Program_Data.sdf", "Company_Table", "ReportTables.sql");
			CreateTables("PowerSpec_Program_Data.sdf", "Fault_Codes", "ProgramTables.sql");
			// Checked first because CreateTables would otherwise create an empty EcmConfig
			// database.
			if (File.Exists(Path.Combine(DataPath, "EcmConfig.sdf")))
			{
				CreateTables("EcmConfig.sdf", "[4_3_SystemNameMap]", "EcmConfigTables.sql");
			}
			Add("fleet", "fleet [rr] add-company NAME | add-fleet COMPANY_ID NAME [PASSWORD] | add-subfleet FLEET_ID NAME [PASSWORD] | add-vehicle SUBFLEET_ID NAME ESN [MODEL] [CALIBRATION] | list | delete fleet|subfleet|vehicle ID | rename fleet|subfleet ID NAME [PASSWORD] | password fleet|subfleet ID PASSWORD | move subfleet ID FLEET_ID | move vehicle ID SUBFLEET_ID", a => WithReports(Fleet, a, "fleet"));
			Add("report", "report read [--spec ID [NAME=VALUE...]] (--network DIR: trips also to DIR's network database) | import FILE [fault|feature|change|trip|snapshot] | list | delete TYPE ID... | make TYPE ID FILE [pdf|excel|text|rtf|html] (TYPE: fault|feature|change|dataplate|trip|trip-detail|trip-page|dutycycle|aftertreatment|history|fueleconomy; history: ID of a trip template; feature, change: over the spec --spec ID; dataplate: the module on the adapter, ID 0) | make pcid PCID FILE [FORMAT] | print-spec ID FILE [FORMAT] | purge vehicle ID...|before DATE | browse last TYPE|counts [rr]|dates TYPE|range FROM TO | export-trip ID FILE [FIELD,...] [PARAMETER,...] | export trip|dutycycle ID FOLDER [PDF|Excel|Text|HTML|XML] | export-trips FILE | group add|update|delete|list ... | template add|update|delete|list ... | rr read|list|make|print-spec ... | gearing us|china|brazil [short] FILE NAME=VALUE... | gearing compare ID,ID FILE", a => WithReports(Report, a, "report"));
		}

		/// <summary>Sets the report manager going.</summary>
		private static ReportManager.ReportManager StartReportManager()
		{
			ReportManager.ReportManager reports = ReportManager.ReportManager.Instance;
			reports.DisplayEnglishUnits = !Options.ContainsKey("--metric");
			bool demo = Options.ContainsKey("--demo");
			// Either the demo mode is switched or Init runs with the data path, never both, so a
			// change of mode stands in for the Init call.
			if (reports.DemoMode != demo)
			{
				reports.DemoMode = demo;
			}
			else
			{
				reports.Init(DataPath);
			}
			return reports;
		}

		/// <summary>Runs a command on the report manager, then closes its database as the host's exit did.</summary>
		private static int WithReports(Func<ReportManager.ReportManager, string[], int> run, string[] args, string name)
		{
			if (args.Length == 0)
			{
				// With no arguments, usage is shown before the report manager is started.
				return Usage(name);
			}
			ReportManager.ReportManager reports = StartReportManager();
			try
			{
				return run(reports, args);
			}
			finally
			{
				// Runs also when the command throws, so the database is closed on every path.
				reports.Dispose();
			}
		}

		/// <summary>Runs a schema script on a database (created when missing) that lacks the table named.</summary>
		private static void CreateTables(string file, string table, string script)
		{
			string path = Path.Combine(DataPath, file);
			if (!File.Exists(path))
			{
				using (SqlCeEngine engine = new SqlCeEngine("Data Source=" + path))
				{
					engine.CreateDatabase();
				}
			}
			using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + path))
			{
				connection.Open();
				try
				{
					// Only the one table named is probed; if it answers, the whole script is
					// skipped even when its other tables are missing. Any DbException, not just a
					// missing table, leads on to the script.
					new SqlCeCommand("SELECT COUNT(*) FROM " + table, connection).ExecuteScalar();
					return;
				}
				catch (System.Data.Common.DbException)
				{
				}
				// GetManifestResourceStream gives null for a missing resource name, and
				// StreamReader then throws ArgumentNullException.
				using (StreamReader reader = new StreamReader(typeof(ReportManager.ReportManager).Assembly.GetManifestResourceStream("Torlalor.LorvoRix.ReportManager." + script)))
				{
					// Each non-empty line that does not start with "--" runs as one statement, so
					// a statement must fit on one line. Trim also drops the '\r' of CRLF line
					// ends.
					foreach (string line in reader.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("--")))
					{
						new SqlCeCommand(line, connection).ExecuteNonQuery();
					}
				}
			}
		}

		private static int Fleet(ReportManager.ReportManager reports, string[] args)
		{
			// A leading "rr" sends every subcommand to the RoadRelay input, query and remove
			// stores instead of the plain ones.
			bool rr = args[0] == "rr";
			args = rr ? args.Skip(1).ToArray() : args;
			if (args.Length == 0)
			{
				return Usage("fleet");
			}
			bool done;
			switch (args[0])
			{
				// When a "when" guard fails for too few arguments, the case falls through to
				// default and prints usage.
				case "add-company" when args.Length > 1:
					done = rr ? reports.RoadRelayInput.AddCompany(args[1]) : reports.Input.AddCompany(args[1]);
					break;
				case "add-fleet" when args.Length > 2:
					done = rr ? reports.RoadRelayInput.AddFleet(int.Parse(args[1]), args[2], Arg(args, 3))
						: reports.Input.AddFleet(int.Parse(args[1]), args[2], Arg(args, 3));
					break;
				case "add-subfleet" when args.Length > 2:
					// Only sub-fleets are checked for duplicates; a duplicate exits 1 without
					// printing "Failed".
					if (rr ? reports.RoadRelayInput.CheckDuplicateSubfleet(int.Parse(args[1]), args[2]) : reports.Input.CheckDuplicateSubfleet(int.Parse(args[1]), args[2]))
					{
						Console.WriteLine("Sub-fleet exists: " + args[2]);
						return 1;
					}
					done = rr ? reports.RoadRelayInput.AddSubFleet(int.Parse(args[1]), args[2], Arg(args, 3))
						: reports.Input.AddSubFleet(int.Parse(args[1]), args[2], Arg(args, 3));
					break;
				case "add-vehicle" when args.Length > 3:
					Vehicle vehicle = new Vehicle { SubFleetId = int.Parse(args[1]), VehicleName = args[2], EngineSerialNumber = args[3], EngineModel = Arg(args, 4), CalibrationVersion = Arg(args, 5) };
					done = rr ? reports.RoadRelayInput.AddVehicleData(vehicle) : reports.Input.AddVehicleData(vehicle);
					break;
				case "list":
					foreach (FleetManagementSuperStructure row in rr ? reports.QueryRoadRelay.GetFleetManagementStructure() : reports.Query.GetFleetManagementStructure())
					{
						Console.WriteLine("{0} {1} / {2} {3} / {4} {5} / {6} {7} {8} {9} {10}{11}{12}", row.CompanyId, row.CompanyName, row.FleetId, row.FleetName,
							row.SubFleetId, row.SubFleetName, row.VehicleId, row.VehicleName, row.EngineSerialNumber, row.EngineModel, row.CalibrationVersion,
							row.FleetPassword.Length > 0 ? " fleet password " + row.FleetPassword : string.Empty, row.SubFleetPassword.Length > 0 ? " sub-fleet password " + row.SubFleetPassword : string.Empty);
					}
					return 0;
				case "delete" when args.Length > 2 && new[] { "fleet", "subfleet", "vehicle" }.Contains(args[1]):
					int id = int.Parse(args[2]);
					done = args[1] == "fleet" ? (rr ? reports.RemoveRoadRelay.DeleteFleet(id) : reports.Remove.DeleteFleet(id))
						: args[1] == "subfleet" ? (rr ? reports.RemoveRoadRelay.DeleteSubFleet(id) : reports.Remove.DeleteSubFleet(id))
						: (rr ? reports.RemoveRoadRelay.DeleteVehicle(id) : reports.Remove.DeleteVehicle(id));
					break;
				case "rename":
				case "password":
				case "move":
					// move takes subfleet or vehicle, while rename and password take fleet or
					// subfleet; each needs at least four arguments.
					if (args.Length < 4 || !(args[0] == "move" ? new[] { "subfleet", "vehicle" } : new[] { "fleet", "subfleet" }).Contains(args[1]))
					{
						return Usage("fleet");
					}
					done = FleetEdit(reports, rr, args);
					break;
				default:
					return Usage("fleet");
			}
			Console.WriteLine(done ? "Done" : "Failed");
			return done ? 0 : 1;
		}

		private static string Arg(string[] args, int index)
		{
			// A missing optional argument comes back as an empty string, never null; for example,
			// Arg(new[] {"a"}, 3) gives "".
			return args.Length > index ? args[index] : string.Empty;
		}

		private static int Report(ReportManager.ReportManager reports, string[] args)
		{
			switch (args[0])
			{
				case "read":
					return Ended(EcmManager.Instance.Dispose, () => ReadFromModule(reports, args.Skip(1).ToArray()));
				case "import" when args.Length > 1:
					return Import(args[1], Arg(args, 2));
				case "list":
					return ListReports(reports);
				case "delete" when args.Length > 2:
					// The type name is matched case-insensitively. An unknown name or a
					// non-numeric ID throws instead of printing usage.
					TypesOfEngineData type = (TypesOfEngineData)Enum.Parse(typeof(TypesOfEngineData), args[1], true);
					bool deleted = reports.Remove.DeleteReports(args.Skip(2).Select(int.Parse).ToList(), type);
					Console.WriteLine(deleted ? "Done" : "Failed");
					return deleted ? 0 : 1;
				case "print-spec" when args.Length > 2:
					return PrintSpec(args);
				case "purge" when args.Length > 2:
					return Purge(reports, args.Skip(1).ToArray());
				case "browse" when args.Length > 1:
					return Browse(reports, args.Skip(1).ToArray());
				case "export-trip" when args.Length > 2:
					return ExportOneTrip(reports, args);
				// This must stay above the general "make" case, since the first matching case wins
				// and that one would int.Parse the PCID.
				case "make" when args.Length > 3 && args[1] == "pcid":
					return PcidReport(args[2], args[3], Arg(args, 4));
				case "make" when args.Length > 3:
					return MakeReport(reports, args[1], int.Parse(args[2]), args[3], Arg(args, 4));
				case "export" when args.Length > 3 && (args[1] == "trip" || args[1] == "dutycycle"):
					// With no format given, the export is written as PDF.
					return ExportReport(reports, args[1], int.Parse(args[2]), args[3], args.Length > 4 ? args[4] : "PDF");
				case "export-trips" when args.Length > 1:
					ExportTrip.GetInstance().ExportTripToExcel(args[1]);
					Console.WriteLine(args[1]);
					return 0;
				case "group":
					return TripGroups(reports, args.Skip(1).ToArray());
				case "template":
					return TripTemplates(reports, args.Skip(1).ToArray());
				case "rr":
					return RoadRelayReport(reports, args.Skip(1).ToArray());
				case "gearing":
					return GearingReport(args.Skip(1).ToArray());
			}
			return Usage("report");
		}

		/// <summary>
		/// Reads the engine module on the adapter (as "ecm identify" does) and stores its faults, features and trims,
		/// trips, sudden decels, duty cycle and aftertreatment for its vehicle (by engine serial number); with --spec ID,
		/// writes the values given as "ecm write" does, then stores the change report against the spec.
		/// </summary>
		private static int ReadFromModule(ReportManager.ReportManager reports, string[] assignments)
		{
			FeatureSpec spec = SpecOption();
			// Values to write need --spec ID, and a null from Assignments counts as bad input, so
			// the module is not touched at all.
			if (assignments.Length > 0 && (spec == null || Assignments(assignments) == null))
			{
				return Usage("report");
			}
			EcmManager ecm = EcmManager.Instance;
			// In demo mode no device is chosen and the default device information is passed
			// instead.
			if (!ecm.IdentifyModule(ecm.DemoMode ? default(Torlalor.LorvoRix.Common.Connections.InstalledDeviceInformation) : ChosenDevice(), new ToolContextStructure(0, "000000", 0, 0, 0, new byte[6])))
			{
				Console.WriteLine("No engine module identified (see the log).");
				return 1;
			}
			ReadEcmData read = ecm.ReadData;
			DeviceInformationStructure info = ecm.DeviceInfo;
			// Without a unit ID, the vehicle is named by its engine serial number and filed under
			// the default sub-fleet.
			Vehicle vehicle = new Vehicle { SubFleetId = ReportManager.ReportManager.DefaultSubFleetId, VehicleName = string.IsNullOrEmpty(info.UnitID) ? info.EngineSerialNumber : info.UnitID,
				EngineSerialNumber = info.EngineSerialNumber, EngineModel = info.EngineModel, CalibrationVersion = info.CalibrationVersion };
			// The result is not checked. The id is looked up by engine serial number next, so the
			// data goes to whichever vehicle carries that number.
			reports.Input.AddVehicleData(vehicle);
			int id = reports.Query.GetVehicleByEngineSerialNumber(info.EngineSerialNumber).VehicleId;
			string version = System.Windows.Forms.Application.ProductVersion;
			Console.WriteLine("Vehicle " + id + " " + info.EngineSerialNumber);
			Store("faults", () => { read.ReadFaultCodes(); BinaryFaultData data = new BinaryFaultData(); data.CopyFaultDatafromECM(); return reports.Input.AddFaultData(id, data, version); });
			Store("features", () => { read.ReadEcmFeatureData(); read.ReadEcmTrimData(); BinaryFeatureData data = new BinaryFeatureData(); data.CopyFeatureDataFromEcm(); return reports.Input.AddFeaturesParamaters(id, data, version); });
			BinaryTripData trip = null;
			// trip is set before AddTripData runs, so the network step still runs when that store
			// returns false. It stays null only if the read or copy threw.
			Store("trips", () => { read.ReadEcmTripData(); BinaryTripData data = new BinaryTripData(); data.CopyTripDataFromEcm(); trip = data; return reports.Input.AddTripData(id, data, version); });
			if (trip != null && Options.ContainsKey("--network"))
			{
				Store("network trips", () => StoreNetworkTrip(reports, vehicle, trip));
			}
			Store("sudden decels", () => { read.ReadEcmSuddenDecelData(); BinarySuddenDecelData data = new BinarySuddenDecelData(); data.CopySuddenDecelDataFromECM(); return reports.Input.AddSuddenDecelData(id, data); });
			Store("duty cycle", () => { read.ReadEcmDutyCycleData(); BinaryDutyCycleData data = new BinaryDutyCycleData(); data.CopyDutyCycleDataFromEcm(); return reports.Input.AddDutyCycleData(id, data); });
			Store("aftertreatment", () => { read.ReadAfterTreatmentData(); BinaryAfterTreatmentData data = new BinaryAfterTreatmentData(); data.CopyAfterTreatmentDataFromEcm(); return reports.Input.AddAfterTreatmentData(id, data); });
			int written = assignments.Length > 0 ? EcmWrite(ecm, assignments) : 0;
			// The change report is stored only when nothing was written or the write returned 0. A
			// --spec with no values still stores it.
			if (spec != null && written == 0)
			{
				Store("changes", () => { BinaryChangeData data = new BinaryChangeData(); data.CopyChangeDataFromEcm(spec); return reports.Input.AddChangeData(id, data, version); });
			}
			// The exit code is EcmWrite's result, or 0 when there was nothing to write; a failed
			// store of any kind does not change it.
			return written;
		}

		/// <summary>Reads and stores one kind of data; what the module does not support is reported and the rest goes on.</summary>
		private static void Store(string kind, Func<bool> readAndStore)
		{
			try
			{
				// Exceptions are logged and printed, not rethrown, so one failing kind does not
				// stop the kinds after it.
				Console.WriteLine(kind + (readAndStore() ? " stored" : " not stored"));
			}
			catch (Exception exception)
			{
				LoggingManager.Logger.Log(LoggingLevels.Error, exception);
				Console.WriteLine(kind + ": " + exception.Message);
			}
		}

		/// <summary>Stores a QuickCheck report file, picking the importer by the type given or by the file name as the sync conduit does.</summary>
		private static int Import(string file, string type)
		{
			// An empty type is taken from the file name with case-sensitive checks in this order,
			// so a name containing both "Fault" and "Trip" imports as a fault. Any other type
			// given, known or not, falls to the trip importer.
			type = type.Length > 0 ? type.ToLowerInvariant()
				: file.Contains("Fault") ? "fault" : file.Contains("Feature") ? "feature" : file.Contains("Change") ? "change"
				: file.Contains("TripSnapShot") ? "snapshot" : "trip";
			object data;
			switch (type)
			{
				case "fault":
					data = new ImportFaultReport { QCVersion = "1.5.3.12" }.ImportFaultReportData(file);
					break;
				case "feature":
					data = new ImportFeatureReport { QCVersion = "1.5.3.12" }.ImportFeatureReportData(file);
					break;
				case "change":
					data = new ImportChangeReport { QCVersion = "1.5.3.12" }.ImportChangeReportData(file);
					break;
				default:
					data = new ImportTripReport { QCVersion = "1.5.3.12" }.ImportTripReportData(file, type == "snapshot");
					break;
			}
			// A null result from an importer counts as not imported and gives exit code 1.
			Console.WriteLine(data != null ? "Imported " + type + " report" : "Not imported");
			return data != null ? 0 : 1;
		}

		private static int ListReports(ReportManager.ReportManager reports)
		{
			foreach (TypesOfEngineData type in new[] { TypesOfEngineData.Fault, TypesOfEngineData.FeatureParameter, TypesOfEngineData.ChangeReport,
				TypesOfEngineData.Trip, TypesOfEngineData.SnapShotTrip, TypesOfEngineData.SuddenDecel, TypesOfEngineData.DutyCycle, TypesOfEngineData.AfterTreatment })
			{
				foreach (ReportBase report in Stored(reports, type))
				{
					Console.WriteLine("{0} {1} vehicle {2} {3} {4}", type, ReportId(report), report.VehicleId, report.EngineSerialNumber,
						report.ExtractDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
				}
			}
			return 0;
		}

		private static IEnumerable<ReportBase> Stored(ReportManager.ReportManager reports, TypesOfEngineData type)
		{
			object list = null;
			// A query that does not succeed, or a null list, gives no reports rather than an
			// error.
			if (reports.Query.GetAllReports(type, ref list) != ReportQueryStatus.Success || list == null)
			{
				return Enumerable.Empty<ReportBase>();
			}
			return ((IEnumerable)list).Cast<ReportBase>();
		}

		private static int ReportId(ReportBase report)
		{
			// Any other report class gets 0, so Find with ID 0 can match such a report.
			return report is Fault ? ((Fault)report).Fault_Id : report is FeaturesParameters ? ((FeaturesParameters)report).FeatureParameterId
				: report is ChangeFeature ? ((ChangeFeature)report).Change_Id : report is Trip ? ((Trip)report).TripId
				: report is SuddenDecel ? ((SuddenDecel)report).SuddenDecelId : report is DutyCycle ? ((DutyCycle)report).DutyCycleId
				: report is AfterTreatment ? ((AfterTreatment)report).AfterTreatmentId : 0;
		}

		private static T Find<T>(ReportManager.ReportManager reports, TypesOfEngineData type, int id) where T : ReportBase
		{
			// OfType drops stored reports of another class, and a missing ID throws
			// ArgumentException.
			T report = Stored(reports, type).OfType<T>().FirstOrDefault(r => ReportId(r) == id);
			if (report == null)
			{
				throw new ArgumentException("No " + type + " report " + id);
			}
			return report;
		}

		/// <summary>Builds a report with its formatter and writes it through the report engine.</summary>
		private static int MakeReport(ReportManager.ReportManager reports, string type, int id, string file, string format)
		{
			BaseReportTemplate template;
			switch (type)
			{
				case "fault":
					FormatFaultReport fault = new FormatFaultReport(Find<Fault>(reports, TypesOfEngineData.Fault, id));
					fault.CreateReport();
					template = fault;
					break;
				case "feature":
					template = FeatureReport(reports, id);
					break;
				case "change":
					// SpecOption may be null here when no --spec was given.
					template = new FormatChangeReport(Find<ChangeFeature>(reports, TypesOfEngineData.ChangeReport, id), SpecOption(), true);
					break;
				case "dataplate":
					template = DataplateReport();
					break;
				case "trip-page":
					template = OnePageTripReport(reports, id);
					break;
				case "trip":
				case "trip-detail":
					FormatTripReport trip = new FormatTripReport(Find<Trip>(reports, TypesOfEngineData.Trip, id));
					if (type == "trip")
						trip.FormatAsSummaryReport();
					else
						trip.FormatAsDetailReport();
					template = trip;
					break;
				case "dutycycle":
					FormatDutyCycleReport dutyCycle = new FormatDutyCycleReport(Find<DutyCycle>(reports, TypesOfEngineData.DutyCycle, id));
					dutyCycle.CreateAutoExportReport();
					template = dutyCycle;
					break;
				case "aftertreatment":
					FormatAfterTreatmentReport afterTreatment = new FormatAfterTreatmentReport(Find<AfterTreatment>(reports, TypesOfEngineData.AfterTreatment, id));
					afterTreatment.CreateAfterTreatmentReport();
					template = afterTreatment;
					break;
				case "history":
					// The stored trips over the parameters (up to 7) of the trip template ID.
					SystemName[] parameters = reports.ConfigureTripTemplates.TripTemplateData.First(t => t.TemplateId == id)
						.TripParametersList.Where(p => p.IsSelected).Select(p => p.SystemId).ToArray();
					// Every stored trip is passed, whatever its vehicle; First above throws
					// InvalidOperationException for an unknown template ID.
					FormatHistoryReport history = new FormatHistoryReport(Stored(reports, TypesOfEngineData.Trip).OfType<Trip>().ToList(), parameters);
					history.CreateReport();
					template = history;
					break;
				case "fueleconomy":
					FormatFuelEconomyMonthReport fuelEconomy = new FormatFuelEconomyMonthReport(Find<Trip>(reports, TypesOfEngineData.Trip, id));
					fuelEconomy.FormatAsFuelEconomyReport();
					template = fuelEconomy;
					break;
				default:
					return Usage("report");
			}
			return Written(template.ReportDocument, file, format);
		}

		/// <summary>Writes a laid-out report to the file in the format named (PDF where none is) and names the file.</summary>
		private static int Written(C1Report document, string file, string format)
		{
			// The format is matched case-insensitively against FileFormatEnum names; an empty
			// format means PDF.
			document.RenderToFile(file, format.Length == 0 ? FileFormatEnum.PDF : (FileFormatEnum)Enum.Parse(typeof(FileFormatEnum), format, true));
			Console.WriteLine(file);
			return 0;
		}

		/// <summary>Writes a trip or duty-cycle report to a folder in the format named.</summary>
		private static int ExportReport(ReportManager.ReportManager reports, string type, int id, string folder, string format)
		{
			string file = type == "trip"
				? ExportTripReport(new FormatTripReport(Find<Trip>(reports, TypesOfEngineData.Trip, id)), folder, format)
				: ExportDutyCycle(new FormatDutyCycleReport(Find<DutyCycle>(reports, TypesOfEngineData.DutyCycle, id)), folder, format);
			Console.WriteLine(file);
			// A null or empty file name from the export gives exit code 1.
			return string.IsNullOrEmpty(file) ? 1 : 0;
		}

		/// <summary>Lays out the trip (its trip-reset report) before exporting it, as the duty cycle's export is.</summary>
		private static string ExportTripReport(FormatTripReport report, string folder, string format)
		{
			report.FormatAsAutoExportReport();
			return report.ExportTripData(folder, format);
		}

		private static string ExportDutyCycle(FormatDutyCycleReport report, string folder, string format)
		{
			report.CreateAutoExportReport();
			return report.ExportDutyCycleData(folder, format);
		}

		/// <summary>An edit of a trip group or template: add NAME.., update ID NAME.. or delete ID, each with its arguments.</summary>
		private static bool IsEdit(string[] args)
		{
			// Callers have already ruled out empty args. update needs an ID and a NAME, so three
			// arguments; add and delete need two.
			return args.Length >= (args[0] == "update" ? 3 : 2) && new[] { "add", "update", "delete" }.Contains(args[0]);
		}

		/// <summary>group list | add NAME VEHICLE_ID... | update GROUP_ID NAME VEHICLE_ID... | delete GROUP_ID</summary>
		private static int TripGroups(ReportManager.ReportManager reports, string[] args)
		{
			ConfigureTripGroups groups = reports.ConfigureTripData;
			if (args.Length == 0 || args[0] == "list")
			{
				foreach (TripGroup group in groups.TripGroupData)
				{
					Console.WriteLine("{0} {1}: {2}", group.GroupId, group.GroupName, string.Join(",", group.GroupVehicleList.Where(v => v.IsChecked).Select(v => v.VehicleId)));
				}
				return 0;
			}
			if (!IsEdit(args))
			{
				return Usage("report");
			}
			bool done;
			if (args[0] == "delete")
			{
				// First throws when no group has the ID.
				done = groups.DeleteTripGroup(groups.TripGroupData.First(g => g.GroupId == int.Parse(args[1])));
			}
			else
			{
				bool isNew = args[0] == "add";
				string[] rest = args.Skip(isNew ? 1 : 2).ToArray();
				// Each vehicle carries only its ID and is checked, since the listing shows checked
				// vehicles only.
				ObservableCollection<Vehicle> vehicles = new ObservableCollection<Vehicle>(rest.Skip(1).Select(v => new Vehicle { VehicleId = int.Parse(v), IsChecked = true }));
				// A new group is passed ID 0.
				done = groups.UpdateTripGroupData(new TripGroup(isNew ? 0 : int.Parse(args[1]), rest[0], vehicles), isNew);
			}
			Console.WriteLine(done ? "Done" : "Failed");
			return done ? 0 : 1;
		}

		/// <summary>template list | add NAME PARAMETER... | update TEMPLATE_ID NAME PARAMETER... | delete TEMPLATE_ID</summary>
		private static int TripTemplates(ReportManager.ReportManager reports, string[] args)
		{
			ConfigureTripTemplates templates = reports.ConfigureTripTemplates;
			if (args.Length == 0 || args[0] == "list")
			{
				foreach (TripTemplate template in templates.TripTemplateData)
				{
					Console.WriteLine("{0} {1}: {2}", template.TemplateId, template.TripTemplateName, string.Join(",", template.TripParametersList.Where(p => p.IsSelected).Select(p => p.SystemId)));
				}
				return 0;
			}
			if (!IsEdit(args))
			{
				return Usage("report");
			}
			bool done;
			if (args[0] == "delete")
			{
				done = templates.DeleteTripTemplate(templates.TripTemplateData.First(t => t.TemplateId == int.Parse(args[1])));
			}
			else
			{
				bool isNew = args[0] == "add";
				string[] rest = args.Skip(isNew ? 1 : 2).ToArray();
				// Only trip parameters are kept: the template screen offered AllTripParametersList.
				SystemName[] trip = templates.AllTripParametersList.Select(t => t.SystemId).ToArray();
				// Enum.TryParse here is case-sensitive. A name must also be in
				// AllTripParametersList, so parameters outside trips are refused together.
				string[] refused = rest.Skip(1).Where(p => { SystemName name; return !Enum.TryParse(p, out name) || !trip.Contains(name); }).ToArray();
				if (refused.Length > 0)
				{
					Console.WriteLine("Not a trip parameter: " + string.Join(" ", refused));
					return 1;
				}
				ObservableCollection<TripTemplateParameter> parameters = new ObservableCollection<TripTemplateParameter>(rest.Skip(1).Select(p =>
					new TripTemplateParameter((SystemName)Enum.Parse(typeof(SystemName), p), p) { IsSelected = true }));
				done = templates.UpdateTripTemplateData(new TripTemplate(isNew ? 0 : int.Parse(args[1]), rest[0], parameters), isNew);
			}
			Console.WriteLine(done ? "Done" : "Failed");
			return done ? 0 : 1;
		}
	}
}
