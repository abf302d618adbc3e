/*
 * Runs the "report rr" subcommands: reading a RoadRelay through the adapter and storing what it
 * holds for its vehicle, listing the stored RoadRelay reports, printing a stored spec, and
 * formatting one stored report into a file. StoredRoadRelay gathers every report of every
 * RoadRelay vehicle into one table keyed by type, and RoadRelayReportId gives each report an id.
 * FindRoadRelay uses that same table and numbering to pick the report that "make" hands to its
 * formatter. The ids printed by "list" are therefore the ids "make" accepts; a trip's id is only
 * its place in the stored list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Torlalor.LorvoRix.Common.Connections;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Torlalor.LorvoRix.ReportManager;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>report rr read [SPEC_ID] | list | print-spec ID FILE [FORMAT] | make fault|feature|change|trip[-detail] ID FILE [FORMAT]: the RoadRelay reports.</summary>
		private static int RoadRelayReport(ReportManager.ReportManager reports, string[] args)
		{
			// With no arguments the empty string matches no case, so the switch falls through to
			// the report usage.
			switch (args.Length > 0 ? args[0] : string.Empty)
			{
				case "read":
					// ReadFromRoadRelay is run through Ended together with the RoadRelay manager's
					// Dispose. A missing SPEC_ID becomes 0, which ReadFromRoadRelay treats as no
					// spec, so no change report is stored.
					return Ended(RoadRelayManager.Instance.Dispose, () => ReadFromRoadRelay(reports, args.Length > 1 ? int.Parse(args[1]) : 0));
				case "list":
					// Within each type, i counts from 0 in stored order; RoadRelayReportId uses it
					// to number trips, the same way FindRoadRelay does.
					foreach (KeyValuePair<TypesOfRoadRelayData, RoadRelayReportBase[]> stored in StoredRoadRelay(reports))
					{
						for (int i = 0; i < stored.Value.Length; i++)
						{
							RoadRelayReportBase report = stored.Value[i];
							Console.WriteLine("{0} {1} vehicle {2} {3}", stored.Key, RoadRelayReportId(report, i), report.VehicleId,
								report.ExtractDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
						}
					}
					return 0;
				case "print-spec" when args.Length > 2:
					return PrintRoadRelaySpec(args);
				case "make":
					// TYPE, ID and FILE are required and FORMAT is optional; a non-numeric ID
					// makes int.Parse throw, which Run's catch reports as an error and exit code
					// 1.
					return args.Length < 4 ? Usage("report") : MakeRoadRelayReport(reports, args[1], int.Parse(args[2]), args[3], Arg(args, 4));
			}
			return Usage("report");
		}

		/// <summary>
		/// Reads the RoadRelay on the adapter (as the "roadrelay" command does) and stores its faults, features and
		/// trims, trips and sudden decels for its RoadRelay vehicle; with a RoadRelay spec, its changes against that spec.
		/// </summary>
		private static int ReadFromRoadRelay(ReportManager.ReportManager reports, int specId)
		{
			RoadRelayManager relay = RoadRelayManager.Instance;
			InstalledDeviceInformation device = ChosenDevice();
			if (!relay.LoadRoadRelay((short)device.ChannelId, device.DriverPrefix))
			{
				Console.WriteLine("No RoadRelay identified (see the log).");
				return 1;
			}
			ReadEcmData read = relay.ReadData;
			RoadRelayDeviceInformationStructure info = relay.DeviceInfo;
			// A RoadRelay with an empty UnitID is named by its engine serial number instead.
			Vehicle vehicle = new Vehicle { SubFleetId = ReportManager.ReportManager.DefaultSubFleetId, VehicleName = string.IsNullOrEmpty(info.UnitID) ? info.EngineSerialNumber : info.UnitID,
				EngineSerialNumber = info.EngineSerialNumber, EngineModel = string.Empty, CalibrationVersion = info.CalibrationVersion };
			reports.RoadRelayInput.AddVehicleData(vehicle);
			// The vehicle's id is found again by engine serial number after the add, so every
			// report below is stored under whichever RoadRelay vehicle holds that serial.
			int id = reports.QueryRoadRelay.GetRRVehicleByEngineSerialNumber(info.EngineSerialNumber).VehicleId;
			Console.WriteLine("RoadRelay vehicle " + id + " " + vehicle.VehicleName);
			// Each step reads its data from the ECM, copies it into a binary record and stores it
			// under the vehicle id.
			Store("faults", () => { read.ReadFaultCodes(); RoadRelayBinaryFaultData data = new RoadRelayBinaryFaultData(); data.CopyFaultDataFromRoadRelay(); return reports.RoadRelayInput.AddFaultData(id, data); });
			Store("features", () => { read.ReadEcmFeatureData(); read.ReadEcmTrimData(); RoadRelayBinaryFeatureData data = new RoadRelayBinaryFeatureData(); data.CopyFeatureDataFromRoadRelay(); return reports.RoadRelayInput.AddFeaturesParamaters(id, data); });
			if (specId > 0)
			{
				// This step reads nothing from the ECM and runs only when a spec id above 0 was
				// given; the spec is loaded from the database by that id.
				Store("changes", () => { RoadRelayBinaryChangeData data = new RoadRelayBinaryChangeData(); data.CopyChangeDataFromRoadRelay(SpecManager.Instance.RoadRelaySpecManager.GetSpecFromDatabase(specId)); return reports.RoadRelayInput.AddChangeData(id, data); });
			}
			Store("trips", () => { read.ReadEcmTripData(); RoadRelayBinaryTripData data = new RoadRelayBinaryTripData(); data.CopyTripDataFromRoadRelay(); return reports.RoadRelayInput.AddTripData(id, data); });
			Store("sudden decels", () => { read.ReadEcmSuddenDecelData(); RoadRelayBinarySuddenDecelData data = new RoadRelayBinarySuddenDecelData(); data.CopySuddenDecelDataFromRoadRelay(); return reports.RoadRelayInput.AddSuddenDecelData(id, data); });
			return 0;
		}

		/// <summary>The stored RoadRelay reports of every RoadRelay vehicle, by type.</summary>
		private static Dictionary<TypesOfRoadRelayData, RoadRelayReportBase[]> StoredRoadRelay(ReportManager.ReportManager reports)
		{
			List<Vehicle> vehicles = null;
			QueryRoadRelayReportData.GetAllVehicle(ref vehicles);
			string ids = string.Join(",", vehicles.Select(v => v.VehicleId));
			QueryReportData.VehicleColumns column = QueryReportData.VehicleColumns.VehicleId;
			List<RoadRelayFault> faults = new List<RoadRelayFault>();
			List<RoadRelayFeatureParameters> features = new List<RoadRelayFeatureParameters>();
			List<RoadRelayChangeFeature> changes = new List<RoadRelayChangeFeature>();
			List<RoadRelayTrip> trips = new List<RoadRelayTrip>();
			List<RoadRelaySuddenDecel> decels = new List<RoadRelaySuddenDecel>();
			// With no RoadRelay vehicles the id list is empty and no query runs, but the lists
			// stay empty rather than null, so the table always holds all five types.
			if (ids.Length > 0)
			{
				reports.QueryRoadRelay.GetFaultListByVehicleList(column, ids, null, null, ref faults);
				reports.QueryRoadRelay.GetFeatureSettingsListByVehicleList(column, ids, null, null, ref features);
				reports.QueryRoadRelay.GetChangeReportListByVehicleList(column, ids, null, null, ref changes);
				reports.QueryRoadRelay.GetTripListByVehicleList(column, ids, null, null, false, ref trips);
				reports.QueryRoadRelay.GetSuddenDecelListByVehicleList(column, ids, null, null, ref decels);
			}
			return new Dictionary<TypesOfRoadRelayData, RoadRelayReportBase[]>
			{
				{ TypesOfRoadRelayData.Fault, faults.ToArray() }, { TypesOfRoadRelayData.FeatureParameter, features.ToArray() },
				{ TypesOfRoadRelayData.ChangeReport, changes.ToArray() }, { TypesOfRoadRelayData.Trip, trips.ToArray() },
				{ TypesOfRoadRelayData.SuddenDecel, decels.ToArray() }
			};
		}

		/// <summary>The stored id of a report; a RoadRelay trip holds none, so trips are numbered by their place in the list.</summary>
		private static int RoadRelayReportId(RoadRelayReportBase report, int index)
		{
			// Every type but trips uses its own stored id. A trip at index 2 gets id 3, so the
			// first trip listed is trip 1.
			return report is RoadRelayFault ? ((RoadRelayFault)report).FaultId : report is RoadRelayFeatureParameters ? ((RoadRelayFeatureParameters)report).RoadRelayFeatureId
				: report is RoadRelayChangeFeature ? ((RoadRelayChangeFeature)report).Change_Id : report is RoadRelaySuddenDecel ? ((RoadRelaySuddenDecel)report).RoadRelaySuddenDecelId
				: index + 1;
		}

		private static T FindRoadRelay<T>(ReportManager.ReportManager reports, TypesOfRoadRelayData type, int id) where T : RoadRelayReportBase
		{
			RoadRelayReportBase[] stored = StoredRoadRelay(reports)[type];
			// OfType comes before Where, so i is the index within the filtered list. Each list
			// holds a single type, so this is the same index "list" printed.
			T report = stored.OfType<T>().Where((r, i) => RoadRelayReportId(r, i) == id).FirstOrDefault();
			if (report == null)
			{
				// This exception reaches Run's catch, which prints "Error: " with this message and
				// returns 1.
				throw new ArgumentException("No RoadRelay " + type + " report " + id);
			}
			return report;
		}

		/// <summary>Builds a RoadRelay report with its formatter and writes it through the report engine.</summary>
		private static int MakeRoadRelayReport(ReportManager.ReportManager reports, string type, int id, string file, string format)
		{
			RRBaseReportTemplate template;
			switch (type)
			{
				case "fault":
					FormatRRFaultReport fault = new FormatRRFaultReport(FindRoadRelay<RoadRelayFault>(reports, TypesOfRoadRelayData.Fault, id));
					fault.CreateReport();
					template = fault;
					break;
				case "feature":
					FormatRRFeatureReport feature = new FormatRRFeatureReport(FindRoadRelay<RoadRelayFeatureParameters>(reports, TypesOfRoadRelayData.FeatureParameter, id));
					feature.FormatAsSummaryReport();
					template = feature;
					break;
				case "change":
					// The template of the RoadRelay type the change was read from (the formatter's own choice without a spec
					// looks at the RoadRelay connected now).
					RoadRelayChangeFeature change = FindRoadRelay<RoadRelayChangeFeature>(reports, TypesOfRoadRelayData.ChangeReport, id);
					// The formatter clears the adapter layer's RoadRelay read flag: set going here, so that the run's end closes it.
					GC.KeepAlive(Connections);
					// The spec template is RoadRelay5 when the stored change data says so,
					// otherwise RoadRelay4.
					template = new FormatRRChangeReport(change, SpecManager.Instance.RoadRelaySpecManager.CreateNewSpec(
						change.BinaryChangeData.DeviceInformation.IsRoadRelay5 ? RoadRelayType.RoadRelay5 : RoadRelayType.RoadRelay4), true);
					break;
				case "trip":
				case "trip-detail":
					FormatRRTripReport trip = new FormatRRTripReport(FindRoadRelay<RoadRelayTrip>(reports, TypesOfRoadRelayData.Trip, id));
					// "trip" gives the summary layout and "trip-detail" the detail layout of the
					// same trip.
					if (type == "trip")
						trip.FormatAsSummaryReport();
					else
						trip.FormatAsDetailReport();
					template = trip;
					break;
				default:
					return Usage("report");
			}
			return Written(template.ReportDocument, file, format);
		}
	}
}
