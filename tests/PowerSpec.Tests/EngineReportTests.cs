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
		private const string Columns = "Core2ParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Range_Type, Min, Max, Type, Operation_Flags, Unit_Name, Precision, Dependencies) VALUES ";

		private static string Hex(params double[] values)
		{
			return string.Concat(values.Select(v => BitConverter.ToString(BitConverter.GetBytes(v)).Replace("-", string.Empty)));
		}

		private static string Text(string text)
		{
			return BitConverter.ToString(Encoding.ASCII.GetBytes(text)).Replace("-", string.Empty);
		}

		/// <summary>A CORE2 module (as in EcmTests) with its customer fields and the lines and rows given (and the trim and passwords its reading looks up).</summary>
		private static StartFixture Core2(string lines, params string[] rows)
		{
			return EcmTests.Module("module 5858\n_Product_ID 424258\n_Calibration_Version 0010000500000000\n_Interface_Level 00000500\n_Product_Structure_Options 0000\n"
				+ "_ECM_Part_Number 60304C0000000000\n_Enabled_Password_Types 0100000004000000\n_Supported_TIS_IDs\n_ECM_Code " + Text("EC01") + "\n_Customer_Name " + Text("Acme")
				+ "\n_Unit_Number " + Text("Truck7") + "\n" + lines, rows.Concat(new[] { "('_PTP_Axle_Torque_Limit', 249, 8, 1, 0, 0, 0, 64, 8, 0, 0, '')",
				"('_GHG_Idle_Shutdown_Password', 1378, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')", "('_GHG_Vehicle_Speed_Limiter_Password', 1379, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')" }).Select(r => Columns + r).ToArray());
		}

		[Fact]
		public void DutyCycleReportShowsTheModulesMaps()
		{
			// The records the report reads: the axes, engine hours, and per map its start, total time and 50 bins.
			string[] records = { "DC_Mon_RPM_Axis:1352", "DC_Mon_Load_Axis:1353", "DC_Mon_Elapsed_Engine_Hours:1849", "DC_Inf_Bin_Elapsed_Time:1840", "DC_Inf_Bin_Hist:1841",
				"DC_Inf_Bin_Hist_Bin_HrTime:1842", "DC_Inf_NRegn_Elapsed_Time:1843", "DC_Inf_NRegn_Hist:1844", "DC_Inf_NRegn_Hist_Bin_HrTime:1845",
				"DC_Inf_NRegn_Re_Part_Elapsed_Time:1846", "DC_Inf_NRegn_Re_Part_Hist:1847", "DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime:1848" };
			string bins = Hex(Enumerable.Range(1, 50).Select(i => (double)i).ToArray()) + " 8";
			string image = "_DC_Mon_RPM_Axis " + Hex(800, 1000, 1200, 1400, 1600, 1800, 2000) + " 8\n_DC_Mon_Load_Axis " + Hex(0, 20, 40, 60, 80) + " 8\n"
				+ "_DC_Mon_Elapsed_Engine_Hours " + Hex(1000) + "\n_DC_Inf_Bin_Elapsed_Time " + Hex(1275) + "\n_DC_Inf_Bin_Hist_Bin_HrTime " + Hex(500) + "\n_DC_Inf_Bin_Hist " + bins + "\n"
				+ "_DC_Inf_NRegn_Elapsed_Time " + Hex(0) + "\n_DC_Inf_NRegn_Hist_Bin_HrTime " + Hex(0) + "\n_DC_Inf_NRegn_Hist " + bins + "\n"
				+ "_DC_Inf_NRegn_Re_Part_Elapsed_Time " + Hex(0) + "\n_DC_Inf_NRegn_Re_Part_Hist_Bin_HrTime " + Hex(0) + "\n_DC_Inf_NRegn_Re_Part_Hist " + bins + "\n";
			using (StartFixture start = Core2(image, records.Select(r => "('_" + r.Split(':')[0] + "', " + r.Split(':')[1] + ", 8, 1, 0, 0, 0, 256, 10, 0, 0, '')").ToArray()))
			{
				Assert.Contains("duty cycle stored", start.Run("report", "read").Output);
				string file = Path.Combine(start.DataPath, "dutycycle.txt");
				Assert.Equal(0, start.Run("report", "make", "dutycycle", "1", file, "text").Code);
				string report = File.ReadAllText(file);
				Assert.Contains("1275:00:00", report);
				// Bin 1 of 1275 seconds on the top load row (100, the axis' last entry) under 800 rpm.
				Assert.Matches(@"100\s+0\.08%\s+0\.16%", report);
				string folder = Directory.CreateDirectory(Path.Combine(start.DataPath, "out")).FullName;
				Assert.Equal(0, start.Run("report", "export", "dutycycle", "1", folder, "XML").Code);
				Assert.Contains("Data=\"800,1000,1200,1400,1600,1800,2000,INF\"", File.ReadAllText(Directory.GetFiles(folder, "*.xml").Single()));
			}
		}

		[Fact]
		public void DataplateReportShowsTheModulesDataplate()
		{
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
				Assert.Equal(1, run.Code);
				Assert.Contains("ConnectFailure", run.Output);
			}
		}
	}
}
