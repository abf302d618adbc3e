/*
 * Exercises further report commands through StartFixture: fleet renames, passwords and moves,
 * purges of stored reports, change reports and spec prints against a CORE2 module, the one-page
 * trip, trips stored in a network database, a one-trip Excel export, and the report browser.
 * Module() builds the module image and config rows, adds spec templates and creates engine spec 1,
 * so tests built on it can pass --spec 1. Import() writes a QuickCheck XML file and imports it,
 * overwriting the same Fault.xml on each call. Vehicles are numbered in the order their engine
 * serial numbers are first imported.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;

using NPOI.XSSF.UserModel;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>The report part's fleet edits, purges, spec prints, one-page trip, network trips, one-trip export and browser queries from the start.</summary>
	public class ReportJobTests
	{
		/// <summary>
		/// This is the column list for Core2ParameterConfig rows; each row string appends one
		/// VALUES tuple to it.
		/// </summary>
		private const string Row = "Core2ParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Range_Type, Min, Max, Type, Operation_Flags, Unit_Name, Precision, Dependencies) VALUES ";

		/// <summary>
		/// Returns the double's eight bytes as hex without dashes, in the machine's byte order. On
		/// little-endian hardware Hex(1) is "000000000000F03F" and Hex(0) is sixteen zeros.
		/// </summary>
		private static string Hex(double value)
		{
			return BitConverter.ToString(BitConverter.GetBytes(value)).Replace("-", string.Empty);
		}

		/// <summary>A CORE2 module (as in EcmTests) with the spec's two parameters as trims (the speed 62, writable), faults and a trip distance; engine spec 1 (speed 65).</summary>
		private static StartFixture Module()
		{
			// The image holds Idle_Shutdown_Enable 1, Prog_Shift_Max_Vehicle_Speed 62 and a trip
			// distance of 1.609344 km, which the trip reports show as 1.00 mi.
			StartFixture start = EcmTests.Module("module 5858\n_Product_ID 424258\n_Calibration_Version 0010000500000000\n_Interface_Level 00000500\n_Product_Structure_Options 0000\n"
				+ "_ECM_Part_Number 60304C0000000000\n_Enabled_Password_Types 0100000004000000\n_Supported_TIS_IDs\n_PTP_Axle_Torque_Limit " + Hex(0) + "\n_ECM_Faults 6F0000000300000001000000DE0000000100000000000000\n_Cruise_Control_Enable 01000000\n_Engine_Speed " + Hex(0) + "\n"
				+ "_ECM_Code 45433031\n_Unit_Number 547275636B37\nIdle_Shutdown_Enable " + Hex(1) + "\nProg_Shift_Max_Vehicle_Speed " + Hex(62) + "\n_Trip_Distance " + Hex(1.609344) + "\n",
				Row + "('_PTP_Axle_Torque_Limit', 249, 8, 1, 0, 0, 0, 64, 8, 0, 0, '')", Row + "('_Trip_Distance', 947, 8, 1, 0, 0, 0, 128, 8, 4, 1, '')", Row + "('_Cruise_Control_Enable', 31, 4, 1, 0, 0, 0, 2, 40, 0, 0, '')",
				Row + "('_Engine_Speed', 383, 8, 1, 0, 0, 0, 16, 8, 5, 0, '')",
				Row + "('_GHG_Idle_Shutdown_Password', 1378, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')", Row + "('_GHG_Vehicle_Speed_Limiter_Password', 1379, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')");
			// The templates must go in before "spec new" below, which builds spec 1 from them.
			SpecTests.PutInTemplate(start);
			// Reshapes the rows of IDs 70 and 639 to 8-byte values of scale 1, with flags 40 and
			// precision 0. It also gives ID 947 the name TDistance, which export-trip takes as a
			// column, and maps ID 522 for the RoadRelay clock year.
			SpecTests.Sql(start, "EcmConfig.sdf", "UPDATE Core2ParameterConfig SET Length = 8, Scale = 1, Operation_Flags = 40, Precision = 0 WHERE System_Name_ID IN (70, 639)",
				"INSERT INTO SystemNameMap (System_Name_ID, System_Name, English_String) VALUES (947, 'TDistance', 'Trip Distance')",
				"INSERT INTO SystemNameMap (System_Name_ID, System_Name, Token_Number) VALUES (522, 'RTC_Year', 1)",
				"INSERT INTO RoadRelay5ParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Type, Operation_Flags, NTN, Offset_Data) VALUES ('RTC_Year', 522, 1, 1, 64, 40, 8192, 0)");
			// A RoadRelay 5 template of one parameter (the clock year, 26 in its spec).
			SpecTests.Sql(start, "PowerSpec_Program_Data.sdf", "INSERT INTO RoadRelayTemplateFeatures VALUES ('Power_Up_Banner', 1, 'Display')",
				"INSERT INTO RoadRelaySpecTemplates VALUES ('RTC_Year', 522, 'ActionTrim', 'Power_Up_Banner', 1, 'FALSE', 'TRUE', '0', '26', 0)");
			// Creates engine spec 1, the spec later passed as --spec 1, answering its prompts with
			// SpecTests.Answers.
			start.Run(new[] { "spec", "new", "Fleet" }.Concat(SpecTests.Answers).ToArray());
			return start;
		}

		/// <summary>Imports a fault report (or an empty feature report) of the engine serial number and date given.</summary>
		private static void Import(StartFixture start, string esn, string date, bool feature = false)
		{
			// Every call writes the same file, so only the latest report file exists at a time.
			string file = Path.Combine(start.DataPath, "Fault.xml");
			File.WriteAllText(file, "<QuickCheckReport><EngineInfo ApplicationID=\"0\" BootPhase=\"1\" SoftwarePhase=\"1\" Location=\"Depot\" CustomerName=\"Fleet Co\" ECMCode=\"EC01\" "
				+ "ModuleID=\"22616\" EngineBuildDate=\"2020-01-01\" EngineSerialNumber=\"" + esn + "\" ECMPartNumber=\"4321\" ECMSerialNumber=\"5678\" ProductId=\"4277059\" "
				+ "UnitNumber=\"Truck" + esn + "\" VehicleNumber=\"VIN7\" ReportDate=\"" + date + " 03:04:05\" />"
				+ (feature ? "<FeatureSettings />" : "<Active><Fault CFC=\"111\" Count=\"2\" FMI=\"3\" /></Active><Inactive />") + "</QuickCheckReport>");
			// The file is imported as kind feature or fault, and a nonzero exit fails the calling
			// test right here.
			Assert.Equal(0, start.Run("report", "import", file, feature ? "feature" : "fault").Code);
		}

		[Fact]
		public void FleetsAreRenamedGivenPasswordsAndMoved()
		{
			using (StartFixture start = new StartFixture())
			{
				// The new company is number 2, its fleet and sub-fleet are also number 2, and the
				// vehicle is number 1; the commands below use these numbers.
				start.Run("fleet", "add-company", "Acme");
				start.Run("fleet", "add-fleet", "2", "North");
				start.Run("fleet", "add-subfleet", "2", "Trucks");
				start.Run("fleet", "add-vehicle", "2", "Truck1", "11112222");
				Assert.Equal(0, start.Run("fleet", "rename", "fleet", "2", "South").Code);
				// The password is set on sub-fleet 2, and the list below shows it beside the tree.
				Assert.Equal(0, start.Run("fleet", "password", "subfleet", "2", "secret").Code);
				string list = start.Run("fleet", "list").Output;
				Assert.Contains("2 Acme / 2 South / 2 Trucks / 1 Truck1 11112222", list);
				Assert.Contains("sub-fleet password secret", list);
				// Moving vehicle 1 to sub-fleet 1 places it under DefaultSubFleet.
				Assert.Equal(0, start.Run("fleet", "move", "vehicle", "1", "1").Code);
				Assert.Contains("DefaultSubFleet / 1 Truck1", start.Run("fleet", "list").Output);
				// The rr tree keeps fleets of its own: the fleet added under company 1 is number 2
				// there, and the sub-fleet and the rename below both use that number.
				start.Run("fleet", "rr", "add-fleet", "1", "Relays");
				start.Run("fleet", "rr", "add-subfleet", "2", "Relay trucks");
				Assert.Equal(0, start.Run("fleet", "rr", "rename", "fleet", "2", "Relays East").Code);
				Assert.Contains("/ 2 Relays East /", start.Run("fleet", "rr", "list").Output);
			}
		}

		[Fact]
		public void ReportsArePurgedByVehicleAndByDate()
		{
			using (StartFixture start = new StartFixture())
			{
				// Three different serial numbers make vehicles 1, 2 and 3, in import order.
				Import(start, "11111111", "2025-01-02");
				Import(start, "22222222", "2026-01-02");
				Import(start, "33333333", "2026-03-04");
				// Purging vehicle 3 removes its 2026-03-04 report. Purging before 2026-01-01 then
				// removes the 2025-01-02 report, leaving only vehicle 2's.
				Assert.Equal("1 reports found, 1 deleted", start.Run("report", "purge", "vehicle", "3").Output.Trim());
				Assert.Equal("1 reports found, 1 deleted", start.Run("report", "purge", "before", "2026-01-01").Output.Trim());
				Assert.Equal("Fault 2 vehicle 2 22222222 2026-01-02 03:04:05", start.Run("report", "list").Output.Trim());
				// The purge by vehicle also removes vehicle 3 from the fleet list.
				Assert.DoesNotContain("33333333", start.Run("fleet", "list").Output);
			}
		}

		[Fact]
		public void PurgeOfAnUnknownWordDeletesNothing()
		{
			using (StartFixture start = new StartFixture())
			{
				Import(start, "11111111", "2025-01-02");
				// An unknown purge word prints the usage and exits with 1, and the stored report
				// is left in place.
				var refused = start.Run("report", "purge", "bogus", "2026-01-01");
				Assert.Equal(1, refused.Code);
				Assert.StartsWith("Usage: report", refused.Output);
				Assert.Equal("Fault 1 vehicle 1 11111111 2025-01-02 03:04:05", start.Run("report", "list").Output.Trim());
			}
		}

		[Fact]
		public void ChangeReportShowsTheWrittenTrimAgainstTheSpec()
		{
			using (StartFixture start = Module())
			{
				// The assignment after "read" writes 64 to the module, and the read stores a
				// change record measured against spec 1.
				string read = start.Run("--spec", "1", "report", "read", "Prog_Shift_Max_Vehicle_Speed=64").Output;
				Assert.Contains("Written.", read);
				Assert.Contains("changes stored", read);
				string file = Path.Combine(start.DataPath, "change.txt");
				Assert.Equal(0, start.Run("--spec", "1", "report", "make", "change", "1", file, "text").Code);
				// The parameter by its label with its previous, target (the spec's) and new value.
				Assert.Matches(@"Prog Shift Max Vehicle Speed\s+62\s+65\s+64", File.ReadAllText(file));
			}
		}

		[Fact]
		public void StoredSpecsArePrintedWithTheirValues()
		{
			using (StartFixture start = Module())
			{
				// Creates RoadRelay spec 1 from the template Module() added, for the rr print
				// below.
				start.Run("rrspec", "new", "Clock", "5");
				string file = Path.Combine(start.DataPath, "spec.txt");
				Assert.Equal(0, start.Run("report", "print-spec", "1", file, "text").Code);
				// The spec's two parameters with its values (the module holds 1 and 62).
				Assert.Equal(new[] { "Idle Shutdown Enable 1", "Prog Shift Max Vehicle Speed 65" }, File.ReadAllLines(file)
					.Select(l => string.Join(" ", l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))).Where(l => l.EndsWith(" 1") || l.EndsWith(" 65")).Where(l => !l.StartsWith("PowerSpec v")));
				// The rr print overwrites the same file with the RoadRelay spec, whose clock year
				// is 26.
				Assert.Equal(0, start.Run("report", "rr", "print-spec", "1", file, "text").Code);
				Assert.Contains("RTC Year 26", File.ReadAllLines(file).Select(l => string.Join(" ", l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))));
			}
		}

		[Fact]
		public void OnePageTripReportShowsTheTrip()
		{
			using (StartFixture start = Module())
			{
				start.Run("report", "read");
				string file = Path.Combine(start.DataPath, "trip.txt");
				Assert.Equal(0, start.Run("report", "make", "trip-page", "1", file, "text").Code);
				// 1.609344 km is exactly one mile, printed with two decimals.
				Assert.Matches(@"Distance\s+1\.00 mi", File.ReadAllText(file));
			}
		}

		[Fact]
		public void TripIsStoredInTheNetworkDatabase()
		{
			using (StartFixture start = Module())
			{
				string folder = Directory.CreateDirectory(Path.Combine(start.DataPath, "network")).FullName;
				// With --network, the read stores trips in PowerSpec_Network_Data.sdf in the given
				// folder. The query joins the trip to its vehicle to get the vehicle name.
				Assert.Contains("trips stored", start.Run("--network", folder, "report", "read").Output);
				using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(folder, "PowerSpec_Network_Data.sdf")))
				{
					connection.Open();
					Assert.Equal("Truck7", new SqlCeCommand("SELECT Vehicle_Name FROM Trip_Table INNER JOIN Vehicle_Table ON Trip_Table.Vehicle_ID = Vehicle_Table.Vehicle_ID", connection).ExecuteScalar());
				}
			}
		}

		[Fact]
		public void OneTripIsExportedWithTheChosenColumns()
		{
			using (StartFixture start = Module())
			{
				start.Run("report", "read");
				string file = Path.Combine(start.DataPath, "trip.xlsx");
				// UnitID and TDistance are the columns' system names; TDistance is the name
				// Module() mapped to ID 947.
				Assert.Equal(0, start.Run("report", "export-trip", "1", file, "UnitID", "TDistance").Code);
				using (FileStream stream = File.OpenRead(file))
				{
					// The two chosen columns under their headings, the unit ID and the distance in miles.
					Assert.Equal("Engine Information|Trip Information|Unit ID|Trip Distance (mi)|Truck7|1",
						string.Join("|", new XSSFWorkbook(stream).GetSheetAt(0).Cast<NPOI.SS.UserModel.IRow>().SelectMany(r => r.Cells).Select(c => c.ToString())));
				}
			}
		}

		[Fact]
		public void BrowserListsLastReportsCountsDatesAndRange()
		{
			using (StartFixture start = new StartFixture())
			{
				// Fault and feature reports are imported for two serial numbers, which become
				// vehicles 1 and 2.
				Import(start, "11111111", "2025-01-02");
				Import(start, "22222222", "2026-01-02");
				Import(start, "11111111", "2025-01-02", true);
				Import(start, "22222222", "2026-01-02", true);
				// "last fault" lists the newest report first.
				Assert.Equal("Fault 2 vehicle 2 2026-01-02 03:04:05\nFault 1 vehicle 1 2025-01-02 03:04:05", start.Run("report", "browse", "last", "fault").Output.Trim().Replace("\r", string.Empty));
				// Two faults and two feature reports: four.
				Assert.Contains("AllDataRecordsCount 4", start.Run("report", "browse", "counts").Output);
				// The dates listing prints month/day/year.
				Assert.Contains("01/02/2025 03:04:05", start.Run("report", "browse", "dates", "fault").Output);
				// The range includes reports of both kinds dated on its end day (03:04:05 on
				// 2026-01-02) and leaves out the 2025 reports.
				Assert.Equal("Fault 2 vehicle 2 2026-01-02 03:04:05\nFeatureParameter 2 vehicle 2 2026-01-02 03:04:05",
					start.Run("report", "browse", "range", "2026-01-01", "2026-01-02").Output.Trim().Replace("\r", string.Empty));
			}
		}
	}
}
