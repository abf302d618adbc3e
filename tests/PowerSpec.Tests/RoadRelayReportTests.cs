using System.Data.SqlServerCe;
using System.IO;
using System.Linq;

using Torlalor.LorvoRix.ReportManager;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>The RoadRelay reports from the start, on a RoadRelay 5 image (the IPCL stand-in's EcmImage.txt) and its rows.</summary>
	public class RoadRelayReportTests
	{
		private const string Columns = "RoadRelay5ParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Type, Operation_Flags, NTN, Offset_Data) VALUES ";

		/// <summary>
		/// A RoadRelay 5 (as in EcmTests) with two faults (a J1939 PID 110 FMI 3, active; fault code 111, inactive),
		/// a driver's trip (key-on time 3600 s), no sudden decel, and a RoadRelay 5 spec (1) whose clock year is 26.
		/// </summary>
		private static StartFixture RoadRelay()
		{
			string audit = string.Concat(Enumerable.Range(0, 5).Select(x => "ntn:" + (0x1651 + x) + " " + (x == 0 ? "505350454331" : "000000000000") + "000000070000000A\n"));
			string j1939 = "0800" + "00000064" + "000000C8" + "0000000000000000" + "0000" + "0000006E" + "03" + "02" + "00" + "01" + "0000" + "02625A00" + "FB3B4C00" + "44525631000000000000";
			string code = "1003" + "0000000000000000" + "0000000000000000" + "0000" + "00000000" + "00" + "01" + "00" + "00" + "006F" + "0000000000000000" + "00000000000000000000";
			string image = "ntn:0 5235\nntn:4222 07020400\nntn:4530 00000001\nntn:5636 554E49543432\nntn:46 525235\nntn:1 00000064\nntn:5632 5858\n"
				+ "ntn:20488 526F616452656C6179\nntn:6 3739\nntn:5712 0001\n" + audit + "ntn:8192 190C0D0A1E00\nntn:2048 00000000\n"
				+ "ntn:30720 0002\nntn:31745 " + j1939 + "\nntn:31746 " + code + "\nntn:28928 0001\nntn:29185 44525631000000000000\n"
				+ "ntn:28672 0001\nntn:29697 00000E10" + new string('0', 676) + "\nntn:5000 0000\nntn:5001 0007\n";
			StartFixture start = EcmTests.Module(image,
				Columns + "('RTC_Year', 522, 1, 1, 64, 40, 8192, 0), ('KeyOnTime', 2010, 4, 1, 128, 8, 29697, 0)",
				Columns + "('Sudden_Decel_Log_Enable', 384, 1, 1, 32, 8, 5000, 0), ('Number_Of_Sudden_Decel_Records', 1025, 2, 1, 32, 8, 5000, 0), "
					+ "('Panic_Stop_Threshold', 923, 2, 1, 32, 8, 5001, 0), ('SuddenDecelMphDecel', 2411, 2, 1, 32, 8, 5001, 0), "
					+ "('Record1', 2246, 1084, 1, 32, 8, 5002, 0), ('Record2', 2247, 1084, 1, 32, 8, 5003, 0), ('Record3', 2248, 1084, 1, 32, 8, 5004, 0)",
				"SystemNameMap (System_Name_ID, System_Name, Token_Number) VALUES (522, 'RTC_Year', 1)");
			using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "PowerSpec_Program_Data.sdf")))
			{
				connection.Open();
				new SqlCeCommand("INSERT INTO RoadRelayTemplateFeatures VALUES ('Power_Up_Banner', 1, 'Display')", connection).ExecuteNonQuery();
				new SqlCeCommand("INSERT INTO RoadRelaySpecTemplates VALUES ('RTC_Year', 522, 'Text_Field', 'Power_Up_Banner', 1, 'FALSE', 'TRUE', '0', '26', 0)", connection).ExecuteNonQuery();
			}
			Assert.Contains("RoadRelay spec 1 saved", start.Run("rrspec", "new", "Clock", "5").Output);
			return start;
		}

		[Fact]
		public void RoadRelayDataIsReadStoredAndListed()
		{
			using (StartFixture start = RoadRelay())
			{
				string read = start.Run("report", "rr", "read", "1").Output;
				Assert.Contains("RoadRelay vehicle 1 UNIT42", read);
				foreach (string kind in new[] { "faults", "features", "changes", "trips", "sudden decels" })
				{
					Assert.Contains(kind + " stored", read);
				}
				string list = start.Run("report", "rr", "list").Output;
				foreach (string type in new[] { "Fault", "FeatureParameter", "ChangeReport", "Trip", "SuddenDecel" })
				{
					Assert.Contains(type + " 1 vehicle 1 ", list);
				}
				// A fault, a feature report, a trip and a sudden decel: four records, though each table counts one.
				Assert.Contains("AllDataRecordsCount 4", start.Run("report", "browse", "counts", "rr").Output);
			}
		}

		[Fact]
		public void RoadRelayFaultAndChangeReportsAreWritten()
		{
			using (StartFixture start = RoadRelay())
			{
				start.Run("report", "rr", "read", "1");
				string file = Path.Combine(start.DataPath, "rr.txt");
				Assert.Equal(0, start.Run("report", "rr", "make", "fault", "1", file, "text").Code);
				string text = File.ReadAllText(file);
				Assert.Contains("RoadRelay Fault Report", text);
				Assert.Contains("UNIT42", text);
				// Texts by PID and FMI from RoadRelayFaultInfo_EN.xml (once each), the label, the count and the driver.
				Assert.Contains("- - Engine Coolant Temperature - Voltage above normal, or shorted to high source -  PID 110 FMI 3 2 ", text);
				Assert.Contains("DRV1 N 40", text);
				// A fault code no FAULT_INFO of RoadRelayFaultsCode_EN.xml lists.
				Assert.Contains("- Fault Description - Fault Code 111 1 ", text);

				// The change against spec 1 on the template of its RoadRelay type: clock year 25, target 26.
				Assert.Equal(0, start.Run("report", "rr", "make", "change", "1", file, "text").Code);
				text = File.ReadAllText(file);
				Assert.Contains("RoadRelay Change Report", text);
				Assert.Matches(@"\s25\s+26\s+25\s", text);
			}
		}

		[Fact]
		public void RoadRelayFaultTextsAreLookedUpByIdWithTheCodesFallback()
		{
			string folder = Path.GetDirectoryName(typeof(ReportManager.ReportManager).Assembly.Location);
			Assert.Equal("Voltage below normal, or shorted to low source", RoadRelayFaultDescriptions.GetFMIInfo("4", folder));
			Assert.Equal("FMI 9", RoadRelayFaultDescriptions.GetFMIInfo("9", folder));
			Assert.Equal("Engine #1", RoadRelayFaultDescriptions.GetMIDInfo("128", folder));
			Assert.Equal("Injector Cylinder #1", RoadRelayFaultDescriptions.GetSIDInfo("1", "128", folder));
			Assert.Equal("SID 5", RoadRelayFaultDescriptions.GetSIDInfo("5", "128", folder));
			Assert.Equal(string.Empty, RoadRelayFaultDescriptions.GetSIDInfo("1", "129", folder));
		}
	}
}
