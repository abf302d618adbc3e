using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Torlalor.LorvoRix.ReportManager;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>fleet [rr] rename fleet|subfleet ID NAME [PASSWORD] | password fleet|subfleet ID PASSWORD | move subfleet ID FLEET_ID | move vehicle ID SUBFLEET_ID</summary>
		private static bool FleetEdit(ReportManager.ReportManager reports, bool rr, string[] args)
		{
			int id = int.Parse(args[2]);
			bool fleet = args[1] == "fleet";
			switch (args[0])
			{
				case "rename":
					if (fleet)
					{
						return rr ? reports.RoadRelayInput.UpdateFleet(id, args[3], Arg(args, 4)) : reports.Input.UpdateFleet(id, args[3], Arg(args, 4));
					}
					// The sub-fleet stays in its fleet.
					FleetManagementSuperStructure row = (rr ? reports.QueryRoadRelay.GetFleetManagementStructure() : reports.Query.GetFleetManagementStructure()).FirstOrDefault(r => r.SubFleetId == id);
					return row != null && (rr ? reports.RoadRelayInput.UpdateSubfleet(row.FleetId, id, args[3], Arg(args, 4)) : reports.Input.UpdateSubfleet(row.FleetId, id, args[3], Arg(args, 4)));
				case "password":
					return fleet ? (rr ? reports.RoadRelayInput.UpdateFleetPassword(id, args[3]) : reports.Input.UpdateFleetPassword(id, args[3]))
						: (rr ? reports.RoadRelayInput.UpdateSubfleetPassword(id, args[3]) : reports.Input.UpdateSubfleetPassword(id, args[3]));
				default:
					int to = int.Parse(args[3]);
					return args[1] == "subfleet" ? (rr ? reports.RoadRelayInput.UpdateSubfleetFleet(id, to) : reports.Input.UpdateSubfleetFleet(id, to))
						: (rr ? reports.RoadRelayInput.UpdateVehicleSubfleet(id, to) : reports.Input.UpdateVehicleSubfleet(id, to));
			}
		}

		/// <summary>
		/// report purge vehicle ID... | before DATE: counts and deletes the reports of the vehicles (then the vehicles,
		/// as the purge screen did) or those extracted before the date.
		/// </summary>
		private static int Purge(ReportManager.ReportManager reports, string[] args)
		{
			int count, deleted;
			if (args[0] == "vehicle")
			{
				List<int> vehicles = args.Skip(1).Select(int.Parse).ToList();
				count = reports.Remove.GetReportsCountByVehicleId(vehicles);
				deleted = reports.Remove.DeleteEngineReportsByVehicle(vehicles);
				reports.Remove.DeleteVehicleData(vehicles);
			}
			else if (args[0] == "before")
			{
				DateTime from = new DateTime(1753, 1, 1);
				DateTime before = DateTime.Parse(args[1], CultureInfo.InvariantCulture).AddDays(-1);
				count = reports.Remove.GetReportsCountByDate(from, before);
				deleted = reports.Remove.DeleteEngineReportsByDate(from, before);
			}
			else
			{
				return Usage("report");
			}
			Console.WriteLine("{0} reports found, {1} deleted", count, deleted);
			return 0;
		}

		/// <summary>report browse last TYPE | counts [rr] | dates TYPE | range FROM TO: the report browser's queries.</summary>
		private static int Browse(ReportManager.ReportManager reports, string[] args)
		{
			QueryReportData query = reports.Query;
			switch (args[0])
			{
				case "last" when args.Length > 1:
					object last = null;
					query.GetLastTenReports(ReportType(args[1]), ref last);
					Listed(ReportType(args[1]), (IEnumerable)last ?? new object[0]);
					return 0;
				case "counts" when args.Length == 1 || args[1] == "rr":
					foreach (QueryReportData.CountColumns column in Enum.GetValues(typeof(QueryReportData.CountColumns)))
					{
						Console.WriteLine(column + " " + (args.Length > 1 ? reports.QueryRoadRelay.GetCountByType(column) : query.GetCountByType(column)));
					}
					return 0;
				// The query covers these four types only.
				case "dates" when args.Length > 1 && new[] { TypesOfEngineData.Fault, TypesOfEngineData.FeatureParameter, TypesOfEngineData.SuddenDecel, TypesOfEngineData.Trip }.Contains(ReportType(args[1])):
					foreach (string date in query.FetchReportExtractiondates(ReportType(args[1])))
					{
						Console.WriteLine(date);
					}
					return 0;
				case "range" when args.Length > 2:
					DateTime from = DateTime.Parse(args[1], CultureInfo.InvariantCulture), to = DateTime.Parse(args[2], CultureInfo.InvariantCulture).AddDays(1);
					List<Fault> faults = null;
					List<FeaturesParameters> features = null;
					List<SuddenDecel> decels = null;
					List<Trip> trips = null;
					query.GetFaultDataByDate(from, to, ref faults);
					query.GetFeatureDataDataByDate(from, to, ref features);
					query.GetSuddenDecelDataByDate(from, to, ref decels);
					query.GetTripDataByDate(from, to, ref trips);
					Listed(TypesOfEngineData.Fault, faults);
					Listed(TypesOfEngineData.FeatureParameter, features);
					Listed(TypesOfEngineData.SuddenDecel, decels);
					Listed(TypesOfEngineData.Trip, trips);
					return 0;
			}
			return Usage("report");
		}

		private static TypesOfEngineData ReportType(string name)
		{
			return (TypesOfEngineData)Enum.Parse(typeof(TypesOfEngineData), name, true);
		}

		/// <summary>Lists reports as "report list" does.</summary>
		private static void Listed(TypesOfEngineData type, IEnumerable found)
		{
			foreach (ReportBase report in found.Cast<ReportBase>())
			{
				Console.WriteLine("{0} {1} vehicle {2} {3}", type, ReportId(report), report.VehicleId, report.ExtractDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			}
		}

		/// <summary>report print-spec ID FILE [FORMAT]: the feature report of the stored engine spec ID, each parameter with the spec's value.</summary>
		private static int PrintSpec(string[] args)
		{
			FeatureSpec spec = StoredSpec(args[1]);
			FeaturesParameters features = new FeaturesParameters();
			features.CopyFeatureDataFromSpec(spec, true);
			FormatFeatureReport report = new FormatFeatureReport(features, spec);
			report.FormatAsSummaryReport(true, true, true);
			return Written(report.ReportDocument, args[2], Arg(args, 3));
		}

		/// <summary>report rr print-spec ID FILE [FORMAT]: the feature report of the stored RoadRelay spec ID.</summary>
		private static int PrintRoadRelaySpec(string[] args)
		{
			RoadRelaySpec spec = StoredRoadRelaySpec(SpecManager.Instance.RoadRelaySpecManager, args[1]);
			if (spec == null)
			{
				return 1;
			}
			RoadRelayFeatureParameters features = new RoadRelayFeatureParameters();
			features.CopyFeatureDataFromSpec(spec, true);
			FormatRRFeatureReport report = new FormatRRFeatureReport(features) { IsForPrintSpec = true };
			report.FormatAsSummaryReport();
			return Written(report.ReportDocument, args[2], Arg(args, 3));
		}

		/// <summary>The one-page report of the stored trip ID.</summary>
		private static BaseReportTemplate OnePageTripReport(ReportManager.ReportManager reports, int id)
		{
			FormatTripReport trip = new FormatTripReport(Find<Trip>(reports, TypesOfEngineData.Trip, id));
			trip.FormatAsOnePageReport();
			return trip;
		}

		/// <summary>
		/// report export-trip ID FILE [FIELD,...] [PARAMETER,...]: the stored trip ID to an Excel file, with the device
		/// fields (DeviceInfoEnum names) and trip parameters (system names) chosen, as the export settings keep them.
		/// </summary>
		private static int ExportOneTrip(ReportManager.ReportManager reports, string[] args)
		{
			string fields = string.Join(",", Arg(args, 3).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => (int)Enum.Parse(typeof(DeviceInfoEnum), f)));
			string parameters = string.Join(",", Arg(args, 4).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => (int)Enum.Parse(typeof(SystemName), p)));
			ExportTrip export = ExportTrip.GetInstance(fields, parameters);
			ExportTrip.RefreshExportSetting(fields, parameters);
			export.ExportTripToExcel(args[2], Find<Trip>(reports, TypesOfEngineData.Trip, int.Parse(args[1])).BinaryTripData);
			Console.WriteLine(args[2]);
			return 0;
		}

		/// <summary>
		/// With --network DIR, stores the trip read also in the network trip database of that folder (copied there from
		/// the blank template in the data folder when it has none), for the vehicle of the same engine serial number.
		/// </summary>
		private static bool StoreNetworkTrip(ReportManager.ReportManager reports, Vehicle vehicle, BinaryTripData trip)
		{
			string folder;
			if (!Options.TryGetValue("--network", out folder))
			{
				return true;
			}
			CreateTables("PowerSpec_Blank_Data.sdf", "Company_Table", "ReportTables.sql");
			SqlCeConnection connection = reports.OpenTripDatabaseConnection(Path.GetFullPath(folder));
			if (connection == null)
			{
				return false;
			}
			reports.Input.AddVehicleData(new Vehicle { SubFleetId = ReportManager.ReportManager.DefaultSubFleetId, VehicleName = vehicle.VehicleName,
				EngineSerialNumber = vehicle.EngineSerialNumber, EngineModel = vehicle.EngineModel, CalibrationVersion = vehicle.CalibrationVersion }, connection);
			SqlCeCommand select = new SqlCeCommand("SELECT Vehicle_ID FROM Vehicle_Table WHERE Engine_Serial_Number = @Esn", connection);
			select.Parameters.AddWithValue("@Esn", vehicle.EngineSerialNumber);
			reports.StoreTripData(System.Convert.ToInt32(select.ExecuteScalar()), trip, connection);
			// The save runs in the background and closes the connection when it is done.
			for (int wait = 0; wait < 100 && connection.State != ConnectionState.Closed; wait++)
			{
				Thread.Sleep(100);
			}
			return connection.State == ConnectionState.Closed;
		}
	}
}
