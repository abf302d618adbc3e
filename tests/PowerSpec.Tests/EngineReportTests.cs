/*
 * The report tests build a scratch data folder, either a bare StartFixture or a CORE2 module from
 * EcmTests.Module, then run the program's report commands and check the exit codes, the output and
 * the files written. A module image is text lines, each holding a parameter name and its value as
 * hex; Hex and Text produce that hex from doubles and from ASCII. Rows for Core2ParameterConfig
 * describe each parameter, giving its ID, length, type and flags. Several tests write into the
 * .sdf databases directly through SqlCe before running the program, then check that the program
 * uses those rows.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Text;

using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>The engine reports from the start: feature, change, dataplate, PCID, duty cycle, and the demo database's reports.</summary>
	public class EngineReportTests
	{
		/// <summary>
		/// Each row handed to Core2 is appended to this prefix, so a row must give its twelve
		/// values in this column order.
		/// </summary>
		private const string Columns = "Core2ParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Range_Type, Min, Max, Type, Operation_Flags, Unit_Name, Precision, Dependencies) VALUES ";

		/// <summary>
		/// Shared by the import tests. The engine serial number 12345678 is the value the demo
		/// listing later shows.
		/// </summary>
		private const string EngineInfo = "<EngineInfo ApplicationID=\"0\" BootPhase=\"1\" SoftwarePhase=\"1\" Location=\"Depot\" CustomerName=\"Fleet Co\" ECMCode=\"EC01\" "
			+ "ModuleID=\"22616\" EngineBuildDate=\"2020-01-01\" EngineSerialNumber=\"12345678\" ECMPartNumber=\"4321\" ECMSerialNumber=\"5678\" ProductId=\"4277059\" "
			+ "UnitNumber=\"Truck7\" VehicleNumber=\"VIN7\" ReportDate=\"2026-01-02 03:04:05\" />";

		/// <summary>
		/// Each double becomes its 8 bytes in machine order, as uppercase hex with no dashes, and
		/// the results are joined. On little-endian machines Hex(1) is "000000000000F03F" and
		/// Hex(0) is sixteen zeros.
		/// </summary>
		internal static string Hex(params double[] values)
		{
			return string.Concat(values.Select(v => BitConverter.ToString(BitConverter.GetBytes(v)).Replace("-", string.Empty)));
		}

		/// <summary>
		/// ASCII bytes as hex, so Text("EC01") is "45433031". Characters outside ASCII are encoded
		/// as '?', which is 3F.
		/// </summary>
		private static string Text(string text)
		{
			return BitConverter.ToString(Encoding.ASCII.GetBytes(text)).Replace("-", string.Empty);
		}

		/// <summary>A CORE2 module (as in EcmTests) with its customer fields and the lines and rows given (and the trim and passwords its reading looks up).</summary>
		internal static StartFixture Core2(string lines, params string[] rows)
		{
			// The caller's lines come straight after the fixed customer fields (ECM code EC01,
			// customer Acme, unit Truck7), so each line must end in "\n". The caller's rows come
			// first, followed by the three rows for the torque limit and the two passwords.
			return EcmTests.Module("module 5858\n_Product_ID 424258\n_Calibration_Version 0010000500000000\n_Interface_Level 00000500\n_Product_Structure_Options 0000\n"
				+ "_ECM_Part_Number 60304C0000000000\n_Enabled_Password_Types 0100000004000000\n_Supported_TIS_IDs\n_PTP_Axle_Torque_Limit " + Hex(0) + "\n_ECM_Faults 6F0000000300000001000000DE0000000100000000000000\n_ECM_Code " + Text("EC01") + "\n_Customer_Name " + Text("Acme")
				+ "\n_Unit_Number " + Text("Truck7") + "\n" + lines, rows.Concat(new[] { "('_PTP_Axle_Torque_Limit', 249, 8, 1, 0, 0, 0, 64, 8, 0, 0, '')",
				"('_GHG_Idle_Shutdown_Password', 1378, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')", "('_GHG_Vehicle_Speed_Limiter_Password', 1379, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')" }).Select(r => Columns + r).ToArray());
		}

		[Fact]
		public void FeatureReportShowsTheModulesValuesOfTheSpecsParameters()
		{
			using (StartFixture start = Core2("Idle_Shutdown_Enable " + Hex(1) + "\nProg_Shift_Max_Vehicle_Speed " + Hex(62) + "\n_Cruise_Control_Enable 01000000\n",
				"('_Cruise_Control_Enable', 31, 4, 1, 0, 0, 0, 2, 40, 0, 0, '')"))
			{
				SpecTests.PutInTemplate(start);
				// The spec's two parameters as trims the module read reads.
				using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "EcmConfig.sdf")))
				{
					connection.Open();
					// Length 8 matches the 8-byte doubles that Hex writes for these two parameters
					// in the image.
					new SqlCeCommand("UPDATE Core2ParameterConfig SET Length = 8, Scale = 1, Operation_Flags = 8, Precision = 0 WHERE System_Name_ID IN (70, 639)", connection).ExecuteNonQuery();
				}
				// Creates spec 1, which the later "--spec 1" refers to.
				start.Run(new[] { "spec", "new", "Fleet" }.Concat(SpecTests.Answers).ToArray());
				Assert.Contains("features stored", start.Run("report", "read").Output);
				string file = Path.Combine(start.DataPath, "feature.txt");
				Assert.Equal(0, start.Run("--spec", "1", "report", "make", "feature", "1", file, "text").Code);
				// Lines are trimmed because the report pads its columns.
				string[] lines = File.ReadAllLines(file).Select(l => l.Trim()).ToArray();
				Assert.Contains("Engine Feature Settings Report", lines);
				// The spec's parameters in its order, each by its label, with the values the module holds (spec: 1 and 65).
				Assert.Equal(new[] { "Idle Shutdown Enable 1", "Prog Shift Max Vehicle Speed 62" }, lines.Select(l => string.Join(" ", l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
					.Where(l => l.EndsWith(" 1") || l.EndsWith(" 62") || l.EndsWith(" 65")).Where(l => !l.StartsWith("PowerSpec v")));
			}
		}

		[Fact]
		public void ChangeReportShowsAnImportedChangeOverTheSpec()
		{
			using (StartFixture start = new StartFixture())
			{
				start.Run("report", "list"); // the databases
				SpecTests.PutInTemplate(start);
				start.Run(new[] { "spec", "new", "Fleet" }.Concat(SpecTests.Answers).ToArray());
				// The import maps the report's (4.x) SystemID to the module's parameter through EcmConfig.sdf.
				using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "EcmConfig.sdf")))
				{
					connection.Open();
					// The enum value is cast to int to give the 4.x ID that the import looks up.
					new SqlCeCommand("INSERT INTO [4_3_SystemNameMap] (SystemName_ID_4_3, SystemName_ID_5) VALUES ("
						+ (int)SpecManagement.Shared_Code.UpgradeSpec.SystemName.Prog_Shift_Max_Vehicle_Speed + ", 639)", connection).ExecuteNonQuery();
				}
				string file = Path.Combine(start.DataPath, "Change.xml");
				// The record carries previous 96.6, target 104.6 and new 104.6, all metric.
				File.WriteAllText(file, "<QuickCheckReport>" + EngineInfo + "<Changes><Record SystemID=\"Prog_Shift_Max_Vehicle_Speed\" "
					+ "ValueMetric=\"96.6\" NewValueMetric=\"104.6\" TargetValueMetric=\"104.6\" Unit=\"UT_VEHICLE_SPEED\" ErrorNote=\"\" /></Changes></QuickCheckReport>");
				Assert.Equal("Imported change report", start.Run("report", "import", file).Output.Trim());
				string report = Path.Combine(start.DataPath, "change.txt");
				Assert.Equal(0, start.Run("--spec", "1", "report", "make", "change", "1", report, "text").Code);
				string text = File.ReadAllText(report);
				// At precision 0, 96.6 prints as 97 and 104.6 as 105, which gives the three
				// numbers matched next.
				Assert.Contains("Engine Feature Setting Change Report", text);
				// Previous, target and new value of the spec's speed parameter, at its precision (0).
				Assert.Matches(@"97\s+105\s+105", text);
			}
		}

		[Fact]
		public void DutyCycleReportShowsTheModulesMaps()
		{
			// The records the report reads: the axes, engine hours, and per map its start, total time and 50 bins.
			string[] records = { "DC_Mon_RPM_Axis:1352", "DC_Mon_Load_Axis:1353", "DC_Mon_Elapsed_Engine_Hours:1849", "DC_Inf_Bin_Elapsed_Time:1840", "DC_Inf_Bin_Hist:1841",
				"DC_Inf_Bin_Hist_Bin_HrTime:1842", "DC_Inf_NRegn_Elapsed_Time:1843", "DC_Inf_NRegn_Hist:1844", "DC_Inf_NRegn_Hist_Bin_HrTime:1845",
				"DC_Inf_NRegn_Re_Part_Elapsed_Time:1846", "DC_Inf_NRegn_Re_Part_Hist:1847", "DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime:1848" };
			// The bins hold 1 through 50, so the first bin holds 1 and the last holds 50. The same
			// string fills all three histograms.
			string bins = Hex(Enumerable.Range(1, 50).Select(i => (double)i).ToArray()) + " 8";
			// The RPM axis has 7 entries and the load axis 5. Only the first map has time (1275
			// elapsed, 500 bin time); the other two maps are zero.
			string image = "_DC_Mon_RPM_Axis " + Hex(800, 1000, 1200, 1400, 1600, 1800, 2000) + " 8\n_DC_Mon_Load_Axis " + Hex(0, 20, 40, 60, 80) + " 8\n"
				+ "_DC_Mon_Elapsed_Engine_Hours " + Hex(1000) + "\n_DC_Inf_Bin_Elapsed_Time " + Hex(1275) + "\n_DC_Inf_Bin_Hist_Bin_HrTime " + Hex(500) + "\n_DC_Inf_Bin_Hist " + bins + "\n"
				+ "_DC_Inf_NRegn_Elapsed_Time " + Hex(0) + "\n_DC_Inf_NRegn_Hist_Bin_HrTime " + Hex(0) + "\n_DC_Inf_NRegn_Hist " + bins + "\n"
				+ "_DC_Inf_NRegn_Re_Part_Elapsed_Time " + Hex(0) + "\n_DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime " + Hex(0) + "\n_DC_Inf_NRegn_Re_Part_Hist " + bins + "\n";
			// Each "name:id" becomes a row. For example, "DC_Mon_RPM_Axis:1352" gives
			// "('_DC_Mon_RPM_Axis', 1352, 8, 1, 0, 0, 0, 256, 10, 0, 0, '')".
			using (StartFixture start = Core2(image, records.Select(r => "('_" + r.Split(':')[0] + "', " + r.Split(':')[1] + ", 8, 1, 0, 0, 0, 256, 10, 0, 0, '')").ToArray()))
			{
				Assert.Contains("duty cycle stored", start.Run("report", "read").Output);
				string file = Path.Combine(start.DataPath, "dutycycle.txt");
				Assert.Equal(0, start.Run("report", "make", "dutycycle", "1", file, "text").Code);
				string report = File.ReadAllText(file);
				// The percentages matched next agree with 1/1275 ≈ 0.078%, rounded to 0.08%, and
				// 2/1275 ≈ 0.157%, rounded to 0.16%.
				Assert.Contains("1275:00:00", report);
				// Bin 1 of 1275 seconds on the top load row (100, the axis' last entry) under 800 rpm.
				Assert.Matches(@"100\s+0\.08%\s+0\.16%", report);
				string folder = Directory.CreateDirectory(Path.Combine(start.DataPath, "out")).FullName;
				// Single() also asserts that the export wrote exactly one XML file.
				Assert.Equal(0, start.Run("report", "export", "dutycycle", "1", folder, "XML").Code);
				// The seven RPM axis values appear in order, with INF appended as the last entry.
				Assert.Contains("Data=\"800,1000,1200,1400,1600,1800,2000,INF\"", File.ReadAllText(Directory.GetFiles(folder, "*.xml").Single()));
			}
		}

		[Fact]
		public void DataplateReportShowsTheModulesDataplate()
		{
			// Customer name and unit number are left out here because Core2 already puts them in
			// the image.
			string image = "_Model_Year " + Text("2020") + "\n_Equipment_Model " + Text("T680") + "\n_Location " + Text("Depot") + "\n";
			string[] rows = { "Model_Year:2120", "Equipment_Model:1931", "Customer_Name:1838", "Location:1837", "Unit_Number:2575" };
			using (StartFixture start = Core2(image, rows.Select(r => "('_" + r.Split(':')[0] + "', " + r.Split(':')[1] + ", 20, 1, 0, 0, 0, 1, 8, 0, 0, '')").ToArray()))
			{
				string file = Path.Combine(start.DataPath, "dataplate.txt");
				Assert.Equal(0, start.Run("report", "make", "dataplate", "0", file, "text").Code);
				string report = File.ReadAllText(file);
				Assert.Contains("Engine Dataplate Report", report);
				Assert.Matches(@"Vehicle Or Equipment Year\s+2020", report);
				Assert.Matches(@"OEMVehicle Equipment Model\s+T680", report);
				// "Depot" comes from the image's _Location line.
				Assert.Matches(@"Customer Location\s+Depot", report);
			}
		}

		[Fact]
		public void PcidReportAsksTheLicenceAdministration()
		{
			using (StartFixture start = new StartFixture())
			{
				// The back end (127.0.0.1, where nothing listens) refuses, as every licence server here does.
				var run = start.Run("report", "make", "pcid", "PS000000", Path.Combine(start.DataPath, "pcid.txt"));
				// ConnectFailure is the WebException status for a refused connection.
				Assert.Equal(1, run.Code);
				Assert.Contains("ConnectFailure", run.Output);
			}
		}

		/// <summary>
		/// In demo mode the reports are the demo database's (Program_Data) rows, which the code reads and never writes:
		/// a row put in for the demo vehicle (6) is listed and written; storing and deleting do nothing there.
		/// </summary>
		[Fact]
		public void DemoReportsAreTheDemoDatabasesRows()
		{
			using (StartFixture start = new StartFixture())
			{
				// One active fault: code 111, count 2, FMI 3.
				string file = Path.Combine(start.DataPath, "Fault.xml");
				File.WriteAllText(file, "<QuickCheckReport>" + EngineInfo + "<Active><Fault CFC=\"111\" Count=\"2\" FMI=\"3\" /></Active><Inactive /></QuickCheckReport>");
				// This import, without --demo, stores the row in the user database; its Fault_Data
				// is copied below.
				start.Run("report", "import", file);
				using (SqlCeConnection user = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "PowerSpec_User_Data.sdf")))
				using (SqlCeConnection demo = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "PowerSpec_Program_Data.sdf")))
				{
					user.Open();
					demo.Open();
					// The demo row for vehicle 6 gets a fixed version and date and the Fault_Data
					// blob just imported. ExecuteScalar takes the first row, which is the only
					// one.
					SqlCeCommand insert = new SqlCeCommand("INSERT INTO Fault_Table (Vehicle_ID, Version_Number, Fault_Extract_Date, Fault_Data) VALUES (6, @Version, @Date, @Data)", demo);
					insert.Parameters.AddWithValue("@Version", "1.5.3.12");
					insert.Parameters.AddWithValue("@Date", new DateTime(2025, 5, 6, 7, 8, 9));
					insert.Parameters.AddWithValue("@Data", new SqlCeCommand("SELECT Fault_Data FROM Fault_Table", user).ExecuteScalar());
					insert.ExecuteNonQuery();
				}
				// The exit code is 0, yet the list below shows that nothing new was stored.
				Assert.Equal(0, start.Run("--demo", "report", "import", file).Code);
				// The serial 12345678 is not a column of the inserted row; it matches the imported
				// file's EngineSerialNumber, so it is read from the copied blob. The date is the
				// row's, printed as yyyy-MM-dd HH:mm:ss.
				Assert.Equal("Fault 1 vehicle 6 12345678 2025-05-06 07:08:09", start.Run("--demo", "report", "list").Output.Trim());
				string report = Path.Combine(start.DataPath, "fault.txt");
				Assert.Equal(0, start.Run("--demo", "report", "make", "fault", "1", report, "text").Code);
				// The header is the demo vehicle's (ReportManager.DemoVehicle), the faults the row's.
				Assert.Matches(@"Engine Type\s+ISX 2010", File.ReadAllText(report));
				Assert.Matches(@"Unit ID\s+CM2250", File.ReadAllText(report));
				Assert.Matches(@"111\s+2", File.ReadAllText(report));
				// Deleting fails, and the row is still listed afterwards.
				Assert.Equal("Failed", start.Run("--demo", "report", "delete", "Fault", "1").Output.Trim());
				Assert.Contains("Fault 1 vehicle 6", start.Run("--demo", "report", "list").Output);
				// The user database never holds the demo vehicle's row.
				Assert.DoesNotContain("vehicle 6", start.Run("report", "list").Output);
			}
		}
	}
}
