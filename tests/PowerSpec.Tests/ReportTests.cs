/*
 * Covers the report part end to end: reading a CORE2 module into stored fault, feature and trip
 * records and writing or exporting them; the fleet tree and its daily backup; importing, writing
 * and deleting a fault report; trip groups and templates; and the demo fleet. Each test runs
 * commands on a fresh StartFixture. Some tests first add rows directly to the fixture's SQL Server
 * Compact databases, which the program reads on its next command.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;

using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class ReportTests
	{
		/// <summary>
		/// The report holds one active fault (code 111, count 2, FMI 3) and one inactive fault
		/// (115), for unit Truck7 and engine serial 12345678.
		/// </summary>
		private const string FaultReport =
			"<QuickCheckReport><EngineInfo ApplicationID=\"0\" BootPhase=\"1\" SoftwarePhase=\"1\" Location=\"Depot\" CustomerName=\"Fleet Co\" ECMCode=\"EC01\" " +
			"ModuleID=\"22616\" EngineBuildDate=\"2020-01-01\" EngineSerialNumber=\"12345678\" ECMPartNumber=\"4321\" ECMSerialNumber=\"5678\" ProductId=\"4277059\" " +
			"UnitNumber=\"Truck7\" VehicleNumber=\"VIN7\" ReportDate=\"2026-01-02 03:04:05\" />" +
			"<Active><Fault CFC=\"111\" Count=\"2\" FMI=\"3\" /></Active><Inactive><Fault CFC=\"115\" Count=\"1\" FMI=\"4\" /></Inactive></QuickCheckReport>";

		/// <summary>
		/// Returns the double's eight bytes as dash-free hex in the machine's byte order, the form
		/// the image file takes.
		/// </summary>
		private static string Double(double value)
		{
			return BitConverter.ToString(BitConverter.GetBytes(value)).Replace("-", string.Empty);
		}

		[Fact]
		public void ModuleDataIsStoredReportedAndExported()
		{
			using (StartFixture start = new StartFixture())
			{
				// A CORE2 module on the adapter stand-in (as the engine-module tests), with faults and a trip value.
				File.WriteAllText(Path.Combine(start.DataPath, "Adapters.txt"), "1|NXULNK32|Nexiq USB-Link|USB-Link USB|NXULNK32\n");
				start.Run("help");
				File.WriteAllText(Path.Combine(start.DataPath, "EcmImage.txt"), "module 5858\n_Product_ID 424258\n_Calibration_Version 0010000500000000\n"
					+ "_Interface_Level 00000500\n_Product_Structure_Options 0000\n_ECM_Part_Number 60304C0000000000\n_Enabled_Password_Types 0100000004000000\n"
					+ "_Supported_TIS_IDs\n_Password_1 414243444546\n_Max_Road_Speed " + Double(104.6) + "\n_Cruise_Control_Enable 01000000\n"
					+ "_Trip_Distance " + Double(1.609344) + "\n_ECM_Faults 6F0000000300000001000000DE0000000100000000000000\n");
				using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "EcmConfig.sdf")))
				{
					connection.Open();
					string columns = "INSERT INTO Core2ParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Range_Type, Min, Max, Type, Operation_Flags, Unit_Name, Precision, Dependencies) VALUES ";
					// These rows describe the module's parameters. Both password rows take their
					// IDs from the SystemName enum, cast to int.
					foreach (string row in new[] { "('_Max_Road_Speed', 560, 8, 1, 12, 40, 128.7, 64, 168, 31, 1, '')", "('_PTP_Axle_Torque_Limit', 249, 8, 1, 0, 0, 0, 64, 8, 0, 0, '')",
						"('_Trip_Distance', 527, 8, 1, 0, 0, 0, 128, 8, 4, 1, '')", "('_Cruise_Control_Enable', 31, 4, 1, 0, 0, 0, 2, 40, 0, 0, '')",
						"('_GHG_Idle_Shutdown_Password', " + (int)Common.EcmDataManagement.SystemName.GHG_Idle_Shutdown_Password + ", 6, 1, 0, 0, 6, 4, 8, 0, 0, '')",
						"('_GHG_Vehicle_Speed_Limiter_Password', " + (int)Common.EcmDataManagement.SystemName.GHG_Vehicle_Speed_Limiter_Password + ", 6, 1, 0, 0, 6, 4, 8, 0, 0, '')" })
					{
						new SqlCeCommand(columns + row, connection).ExecuteNonQuery();
					}
				}

				// One read stores faults, feature parameters and a trip. The missing sudden-decel
				// support is reported in the output, and the other kinds are still stored.
				string read = start.Run("report", "read").Output;
				Assert.Contains("faults stored", read);
				Assert.Contains("trips stored", read);
				Assert.Contains("sudden decels: The engine module does not support sudden deceleration data.", read);
				// Each kind is listed as record 1 of vehicle 1.
				string list = start.Run("report", "list").Output;
				Assert.Contains("Fault 1 vehicle 1", list);
				Assert.Contains("FeatureParameter 1 vehicle 1", list);
				Assert.Contains("Trip 1 vehicle 1", list);

				string report = Path.Combine(start.DataPath, "trip.txt");
				// Unlike the other make calls, no format argument is given here.
				Assert.Equal(0, start.Run("report", "make", "trip-detail", "1", report).Code);
				Assert.Contains("Engine Trip Detail Report", File.ReadAllText(report));
				string folder = Directory.CreateDirectory(Path.Combine(start.DataPath, "out")).FullName;
				// The XML export prints the path of the file it wrote, and the folder then holds
				// exactly one .xml file.
				Assert.EndsWith(".xml", start.Run("report", "export", "trip", "1", folder, "XML").Output.Trim());
				Assert.Single(Directory.GetFiles(folder, "*.xml"));

				using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "EcmConfig.sdf")))
				{
					connection.Open();
					// The label row for ID 527 is added only after the text and XML outputs and
					// before the Excel export.
					new SqlCeCommand("INSERT INTO SystemNameMap (System_Name_ID, System_Name, English_String) VALUES (527, 'Trip_Distance', 'Trip Distance')", connection).ExecuteNonQuery();
				}
				string excel = Path.Combine(start.DataPath, "trips.xlsx");
				Assert.Equal(0, start.Run("report", "export-trips", excel).Code);
				Assert.True(new FileInfo(excel).Length > 0);
			}
		}

		[Fact]
		public void FleetsAreAddedListedAndDeleted()
		{
			using (StartFixture start = new StartFixture())
			{
				Assert.Equal(0, start.Run("fleet", "add-company", "Acme").Code);
				Assert.Equal(0, start.Run("fleet", "add-fleet", "2", "North").Code);
				Assert.Equal(0, start.Run("fleet", "add-subfleet", "2", "Trucks").Code);
				// A second sub-fleet of the same name in the same fleet is refused with exit code
				// 1 and a message.
				var duplicate = start.Run("fleet", "add-subfleet", "2", "Trucks");
				Assert.Equal(1, duplicate.Code);
				Assert.Contains("Sub-fleet exists", duplicate.Output);
				Assert.Equal(0, start.Run("fleet", "add-vehicle", "2", "Truck1", "11112222", "X15", "1.2.3").Code);
				string list = start.Run("fleet", "list").Output;
				// The vehicle's two extra arguments are listed after its serial number.
				Assert.Contains("Acme / 2 North / 2 Trucks / 1 Truck1 11112222 X15 1.2.3", list);
				Assert.Equal(0, start.Run("fleet", "delete", "vehicle", "1").Code);
				Assert.DoesNotContain("Truck1", start.Run("fleet", "list").Output);
				// The report database is backed up on each start, once a day.
				Assert.True(File.Exists(Path.Combine(start.DataPath, "Backup",
					string.Format("PowerSpec_User_Data-{0}_{1}_{2}.sdf", DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year))));
			}
		}

		[Fact]
		public void ImportedFaultReportIsListedWrittenAndDeleted()
		{
			using (StartFixture start = new StartFixture())
			{
				string file = Path.Combine(start.DataPath, "Fault.xml");
				File.WriteAllText(file, FaultReport);
				// Imported without a kind argument, the report is still listed as Fault.
				Assert.Equal(0, start.Run("report", "import", file).Code);
				string list = start.Run("report", "list").Output;
				// Each list line gives the type, the record number, the vehicle, the serial number
				// and the report date.
				Assert.Contains("Fault 1 vehicle 1 12345678 2026-01-02 03:04:05", list);

				// Fault descriptions come from the program database by fault code.
				using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "PowerSpec_Program_Data.sdf")))
				{
					connection.Open();
					// Fault_Codes links fault code 111 to description 1. The row is added after
					// the import, so the description is looked up when the report is made.
					new SqlCeCommand("INSERT INTO Fault_Codes VALUES (111, 1)", connection).ExecuteNonQuery();
					new SqlCeCommand("INSERT INTO Fault_Description VALUES (1, 'Coolant Temperature Sensor Low')", connection).ExecuteNonQuery();
				}
				string report = Path.Combine(start.DataPath, "fault.txt");
				Assert.Equal(0, start.Run("report", "make", "fault", "1", report, "text").Code);
				string text = File.ReadAllText(report);
				Assert.Contains("Coolant Temperature Sensor Low", text);
				Assert.Contains("Engine Fault Report", text);
				Assert.Contains("111", text);
				Assert.Contains("Truck7", text);

				// The delete takes the report type and its number.
				Assert.Equal(0, start.Run("report", "delete", "Fault", "1").Code);
				Assert.DoesNotContain("Fault 1", start.Run("report", "list").Output);
			}
		}

		[Fact]
		public void FileThatIsNoReportIsNotImported()
		{
			using (StartFixture start = new StartFixture())
			{
				string file = Path.Combine(start.DataPath, "Fault.xml");
				File.WriteAllText(file, "<NotAReport />");
				// A file whose root is not QuickCheckReport exits with 1 and stores nothing.
				Assert.Equal(1, start.Run("report", "import", file).Code);
				Assert.Equal(string.Empty, start.Run("report", "list").Output.Trim());
			}
		}

		[Fact]
		public void TripGroupsAndTemplatesAreKept()
		{
			using (StartFixture start = new StartFixture())
			{
				start.Run("fleet", "add-vehicle", "1", "Truck1", "11111111");
				start.Run("fleet", "add-vehicle", "1", "Truck2", "22222222");
				// A group takes a name, then vehicle numbers, and is listed as "number name:
				// comma-separated vehicles".
				Assert.Equal(0, start.Run("report", "group", "add", "Long haul", "1", "2").Code);
				Assert.Contains("1 Long haul: 1,2", start.Run("report", "group", "list").Output);
				// The update replaces both the name and the members, so vehicle 1 drops out.
				Assert.Equal(0, start.Run("report", "group", "update", "1", "Short haul", "2").Code);
				Assert.Contains("1 Short haul: 2", start.Run("report", "group", "list").Output);
				Assert.Equal(0, start.Run("report", "group", "delete", "1").Code);
				Assert.Equal(string.Empty, start.Run("report", "group", "list").Output.Trim());

				// A template takes a name, then the system names of its parameters.
				Assert.Equal(0, start.Run("report", "template", "add", "Fuel", "CntPtoTime", "CntService").Code);
				Assert.Contains("1 Fuel: CntPtoTime,CntService", start.Run("report", "template", "list").Output);
			}
		}

		[Fact]
		public void DemoModeUsesTheDemoFleet()
		{
			using (StartFixture start = new StartFixture())
			{
				// --demo uses the demo fleet only for that run; the next run without it does not
				// list the demo vehicle.
				string list = start.Run("--demo", "fleet", "list").Output;
				Assert.Contains("CM 2250 55555555 ISX 2010 6.16.0.5", list);
				Assert.DoesNotContain("CM 2250", start.Run("fleet", "list").Output);
			}
		}
	}
}
