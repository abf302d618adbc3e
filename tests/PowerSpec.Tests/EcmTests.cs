/*
 * End-to-end tests of the engine-module commands. Each test builds a fixture through Module,
 * directly or through Core2, VirtualEcm or RoadRelay. Module runs the program once so that it
 * creates EcmConfig.sdf, then writes the adapter list, the text image the commands read from, and
 * parameter rows into that database. The tests run command lines with StartFixture.Run and check
 * the output text. They read EcmImage.txt back with Image to see what a write or reset stored, and
 * use Config to change the database between runs. Image values are hex strings; doubles are the
 * eight BitConverter bytes of the value.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>
	/// The engine-module jobs from the start, on an engine image (the IPCL stand-in's EcmImage.txt)
	/// and parameter rows that each test puts in.
	/// </summary>
	public class EcmTests
	{
		/// <summary>
		/// The adapter line Module writes to Adapters.txt, with fields split by '|'. RoadRelay and
		/// some tests append one more field that names the datalinks, such as "|J1939". Appending
		/// "|none" makes identify report the datalink down.
		/// </summary>
		private const string Adapter = "1|NXULNK32|Nexiq USB-Link|USB-Link USB|NXULNK32";

		/// <summary>
		/// Turns bytes into one uppercase hex string with no separators, the form every image value
		/// takes. BitConverter.ToString turns {0x01, 0x0A} into "01-0A", and removing the dashes
		/// leaves "010A".
		/// </summary>
		private static string Hex(byte[] bytes)
		{
			return BitConverter.ToString(bytes).Replace("-", string.Empty);
		}

		/// <summary>
		/// Encodes a double as its eight BitConverter bytes in the machine's byte order, so each
		/// result is 16 hex digits; Double(0) is sixteen zeros. Two calls can be concatenated to
		/// put an array of doubles in one image value, as _DC_Mon_RPM_Axis does.
		/// </summary>
		private static string Double(double value)
		{
			return Hex(BitConverter.GetBytes(value));
		}

		/// <summary>Starts once (creating EcmConfig.sdf), then writes the adapter, the image and the rows.</summary>
		internal static StartFixture Module(string image, params string[] rows)
		{
			StartFixture start = new StartFixture();
			// Adapters.txt is in place before the first run, and every file here lives in the
			// fixture's data path.
			File.WriteAllText(Path.Combine(start.DataPath, "Adapters.txt"), Adapter + "\n");
			// This run creates EcmConfig.sdf, so it has to come before the connection below opens
			// that file.
			start.Run("help");
			File.WriteAllText(Path.Combine(start.DataPath, "EcmImage.txt"), image);
			using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "EcmConfig.sdf")))
			{
				connection.Open();
				foreach (string row in rows)
				{
					// Each row is appended to "INSERT INTO", so it must start with the table name
					// and column list. One row may hold several value tuples, as RoadRelay's clock
					// row does. With no rows nothing is inserted.
					new SqlCeCommand("INSERT INTO " + row, connection).ExecuteNonQuery();
				}
			}
			// The caller owns the returned fixture and disposes it, as each test does with using.
			return start;
		}

		/// <summary>
		/// Column list shared by the Core2, VirtualEcm and demo rows, and each values tuple follows
		/// this order. So '_Max_Road_Speed' has Length 8, Min 40, Max 128.7 and Dependencies '&gt;
		/// 110 31 = 0 Old', the rule the write test breaks with cruise off.
		/// </summary>
		private const string Trim = " (Ecm_System_Name, System_Name_ID, Length, Scale, Range_Type, Min, Max, Type, Operation_Flags, Unit_Name, Precision, Dependencies) VALUES ";

		/// <summary>A CORE2 module (product BBX) on the Clip path: a road-speed trim (metric, 40 to 128.7 km/h, not above 110 with cruise off), a feature, faults, a trip value.</summary>
		private static StartFixture Core2()
		{
			// Each image line is a name followed by a hex value. An "on <operation>
			// <name>=<value>" line gives what a reset stores. The fault reset keeps only the first
			// of the two fault records, so the inactive fault disappears, and the trip reset
			// leaves _Trip_Distance as eight zero bytes. _Max_Road_Speed holds 104.6 in km/h.
			string image = "module 5858\n_Product_ID 424258\n_Calibration_Version 0010000500000000\n_Interface_Level 00000500\n"
				+ "_Product_Structure_Options 0000\n_ECM_Part_Number 60304C0000000000\n"
				+ "_Enabled_Password_Types 0100000004000000\n_Supported_TIS_IDs\n_Password_1 414243444546\n"
				+ "_Max_Road_Speed " + Double(104.6) + "\n_Cruise_Control_Enable 01000000\n_Engine_Speed " + Double(0) + "\n_Trip_Distance " + Double(1.609344) + "\n"
				+ "_ECM_Faults 6F0000000300000001000000DE0000000100000000000000\n_DC_Mon_RPM_Axis " + Double(800) + Double(1200) + " 8\n"
				+ "on eraseEcmFaults _ECM_Faults=6F0000000300000001000000\non resetTripInfo _Trip_Distance\n";
			const string table = "Core2ParameterConfig";
			// The first row carries the range and the dependency that the write tests hit. The
			// others give a feature, a trip value, an array and two passwords for the read and
			// reset tests.
			return Module(image,
				table + Trim + "('_Max_Road_Speed', 560, 8, 1, 12, 40, 128.7, 64, 168, 31, 1, '> 110 31 = 0 Old')",
				table + Trim + "('_PTP_Axle_Torque_Limit', 249, 8, 1, 0, 0, 0, 64, 8, 0, 0, '')",
				table + Trim + "('_Engine_Speed', 383, 8, 1, 0, 0, 0, 16, 8, 5, 0, '')",
				table + Trim + "('_Trip_Distance', 527, 8, 1, 0, 0, 0, 128, 8, 4, 1, '')",
				table + Trim + "('_Cruise_Control_Enable', 31, 4, 1, 0, 0, 0, 2, 40, 0, 0, '')",
				table + Trim + "('_DC_Mon_RPM_Axis', 1352, 8, 1, 0, 0, 0, 256, 10, 5, 0, '')",
				table + Trim + "('_GHG_Idle_Shutdown_Password', 1378, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')",
				table + Trim + "('_GHG_Vehicle_Speed_Limiter_Password', 1379, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')");
		}

		/// <summary>A virtual ECM (0x7999) on the Cpp path, no passwords set (else the master password given, as the module keeps it), with an audit trail last written by QuickSpec.</summary>
		private static StartFixture VirtualEcm(string master = "303030303030", params string[] rows)
		{
			// An 88-byte audit trail whose first 14 bytes hold its one record, which the audit
			// test expects to name another tool. Audit_Trail_Pointer 01 moves to 02 when a write
			// adds this program's record.
			byte[] audit = new byte[88];
			new byte[] { 0, 0, 0, 1, 0x51, 0x53, 1, 0, 0, 0, 0, 0, 0, 100 }.CopyTo(audit, 0);
			// master goes into Password_Master exactly as given, in the module's stored form, so
			// tests pass an encoded password here rather than the plain one. SSPH holds the double
			// that identify shows as the phase, 2051100.
			string image = "module 7999\nECM_Identifier 7999\nSSPH " + Double(2051100) + "\nECMSTATUS 600D\nFOOTPRNT 600D\nECM_Code " + Hex(new byte[] { 0x56, 0x45 }) + "\n"
				+ "Password_Master " + master + "\nPassword_OEM 303030303030\nPassword_Adjustment 303030303030\nPassword_Reset 303030303030\n"
				+ "Max_Road_Speed " + Double(104.6) + "\nEngine_Speed " + Double(0) + "\n"
				+ "Audit_Trail_Length 005C\nAudit_Trail_Pointer 01\nAudit_Trail_Record_Length 16\nAudit_Trail_88 " + Hex(audit) + "\nECM_Run_Time " + Double(36000) + "\n";
			const string table = "VirtualEcmParameterConfig";
			// Extra rows get this module's table name in front, so each must start at its column
			// list. Callers that pass rows must also pass master, since it comes before the params
			// array.
			return Module(image, new[] {
				table + Trim + "('Password_Master', 12, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')",
				table + Trim + "('Password_OEM', 14, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')",
				table + Trim + "('Password_Adjustment', 10, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')",
				table + Trim + "('Password_Reset', 16, 6, 1, 0, 0, 6, 4, 8, 0, 0, '')",
				table + Trim + "('Max_Road_Speed', 560, 8, 1, 12, 40, 128.7, 64, 168, 31, 1, '')",
				table + Trim + "('Engine_Speed', 383, 8, 1, 0, 0, 0, 16, 8, 5, 0, '')" }.Concat(rows.Select(row => table + row)).ToArray());
		}

		/// <summary>A RoadRelay 5 with its identity, audit trail and clock records, on an adapter with the datalinks given (both when none).</summary>
		private static StartFixture RoadRelay(string datalinks, params string[] rows)
		{
			// Five records keyed ntn:5713 to ntn:5717, the decimal forms of 0x1651 to 0x1655; only
			// the first differs in its leading six bytes. ntn:5712 holds the record pointer that
			// the last-tool test moves on.
			string records = string.Concat(Enumerable.Range(0, 5).Select(x => "ntn:" + (0x1651 + x) + " " + (x == 0 ? "505350454331" : "000000000000") + "000000070000000A\n"));
			string image = "ntn:0 5235\nntn:4222 07020400\nntn:4530 00000001\nntn:5636 554E49543432\nntn:46 525235\nntn:1 00000064\nntn:5632 5858\n"
				+ "ntn:20488 526F616452656C6179\nntn:6 3739\nntn:5712 0001\n" + records + "ntn:8192 190C0D0A1E00\nntn:13056 00000000\n";
			// Six one-byte clock rows, each reading the byte of ntn:8192 at its Offset_Data, 0 to
			// 5, so that record's six bytes give the clock line the settime test expects. Extra
			// rows are appended after these and must carry their own table name.
			StartFixture start = Module(image, new[] { "RoadRelay5ParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Type, Operation_Flags, NTN, Offset_Data) VALUES "
				+ "('RTC_Year', 522, 1, 1, 64, 40, 8192, 0), ('RTC_Month', 517, 1, 1, 64, 40, 8192, 1), ('RTC_Day', 927, 1, 1, 64, 40, 8192, 2), "
				+ "('RTC_Hour', 515, 1, 1, 64, 40, 8192, 3), ('RTC_Minute', 516, 1, 1, 64, 40, 8192, 4), ('RTC_Second', 520, 1, 1, 64, 40, 8192, 5)" }.Concat(rows).ToArray());
			// Rewrites the adapter line after Module's own, so the datalinks field applies to
			// every later run. An empty string leaves the plain adapter line.
			File.WriteAllText(Path.Combine(start.DataPath, "Adapters.txt"), Adapter + datalinks + "\n");
			return start;
		}

		private static string Image(StartFixture start)
		{
			return File.ReadAllText(Path.Combine(start.DataPath, "EcmImage.txt"));
		}

		/// <summary>
		/// Runs one SQL statement against the fixture's EcmConfig.sdf between runs, for example to
		/// drop a table, change a dependency or copy rows into another module's table.
		/// </summary>
		private static void Config(StartFixture start, string sql)
		{
			using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "EcmConfig.sdf")))
			{
				connection.Open();
				new SqlCeCommand(sql, connection).ExecuteNonQuery();
			}
		}

		[Fact]
		public void IdentifyShowsTheModuleOnTheClipAndTheCppPath()
		{
			using (StartFixture start = Core2())
			{
				// Core2 is identified from its product and calibration values, VirtualEcm from its
				// ECM_Identifier and SSPH. The phase 2051100 is the SSPH double.
				string output = start.Run("ecm", "identify").Output;
				Assert.Contains("Module: CORE2", output);
				Assert.Contains("Product: BBX", output);
				Assert.Contains("Phase: 83890176", output);
				Assert.Contains("Engine family: ", output);
			}
			using (StartFixture start = VirtualEcm())
			{
				string output = start.Run("ecm", "identify").Output;
				Assert.Contains("Module: VirtualEcm", output);
				Assert.Contains("Phase: 2051100", output);
			}
		}

		[Fact]
		public void IdentifyNamesTheParameterTableMissingFromTheDatabase()
		{
			using (StartFixture start = VirtualEcm())
			{
				// With the table gone, identify fails at the lookup, and the message carries the
				// table's name.
				Config(start, "DROP TABLE VirtualEcmParameterConfig");
				Assert.Contains("no such table: VirtualEcmParameterConfig", start.Run("ecm", "identify").Output);
			}
		}

		[Fact]
		public void IdentifyRefusesAnUnsupportedModuleAProductOutsideTheMarketAndADownDatalink()
		{
			using (StartFixture start = Module("module 1234\nECM_Identifier 1234\nSSPH 0000000000000000\n"))
			{
				// An identifier with no parameter table is refused before the datalink is looked
				// at. Once the adapter line ends in "|none", the same run stops at the datalink
				// instead.
				Assert.Equal("Error: PowerSpec does not support the connected engine module.", start.Run("ecm", "identify").Output.Trim());
				File.WriteAllText(Path.Combine(start.DataPath, "Adapters.txt"), Adapter + "|none\n");
				Assert.Equal("Error: The datalink to the engine module is down.", start.Run("ecm", "identify").Output.Trim());
			}
			using (StartFixture start = Core2())
			{
				// Core2's product passes the default market but not South_America.
				Assert.Contains("The connected product 'ISB_BBX' is not supported in current market - 'South_America'.", start.Run("--market", "South_America", "ecm", "identify").Output);
			}
		}

		[Fact]
		public void ReadShowsValuesInTheRowsUnitsAndTheFaults()
		{
			using (StartFixture start = Core2())
			{
				// Values are shown in English units by default. The stored 104.6 km/h is 104.6 /
				// 1.609344 ≈ 64.996, shown as 65 mph, and the trip's 1.609344 km becomes 1 mi. The
				// two axis doubles show as two rpm values.
				string output = start.Run("ecm", "read", "trims", "features", "trips", "faults", "dutycycle").Output;
				Assert.Contains("_Max_Road_Speed = 65 mph", output);
				Assert.Contains("_Cruise_Control_Enable = enabled", output);
				Assert.Contains("_Trip_Distance = 1 mi", output);
				Assert.Contains("active fault 111 count 3", output);
				Assert.Contains("inactive fault 222 count 1", output);
				Assert.Contains("_DC_Mon_RPM_Axis = 800 rpm 1200 rpm", output);
				// With --metric, the stored km/h value is shown unchanged.
				Assert.Contains("_Max_Road_Speed = 104.6 km/h", start.Run("--metric", "ecm", "read", "trims").Output);
			}
		}

		[Fact]
		public void WriteChecksRangeAndDependencyBeforeWritingTheImage()
		{
			using (StartFixture start = Core2())
			{
				// 95 mph is above the row's maximum of 128.7 km/h, which is 128.7 / 1.609344 ≈
				// 79.97 and reads as 80 mph. The whole write is refused and the image keeps 104.6.
				var high = start.Run("ecm", "write", "Max_Road_Speed=95");
				Assert.Contains("must be less than or equal to 80", high.Output);
				Assert.Contains("Nothing written.", high.Output);
				Assert.Contains("_Max_Road_Speed " + Double(104.6), Image(start));

				// 70 mph is about 112.7 km/h, above 110, while cruise is set to 0 in the same
				// write, so the dependency fails. Neither value is stored, and cruise keeps 1.
				Assert.Matches("must be less than 110 if +Cruise Control Enable", start.Run("ecm", "write", "Cruise_Control_Enable=0", "Max_Road_Speed=70").Output);
				Assert.Contains("_Cruise_Control_Enable 01000000", Image(start));

				// 100 km/h lies within 40 to 128.7 and is stored as given, because this module
				// keeps km/h.
				Assert.Contains("Written.", start.Run("--metric", "ecm", "write", "Max_Road_Speed=100").Output);
				Assert.Contains("_Max_Road_Speed " + Double(100), Image(start));
			}
		}

		[Fact]
		public void ATrimRuleStillBrokenByItsFailValueEndsTheWriteInsteadOfLooping()
		{
			using (StartFixture start = Core2())
			{
				// With the image's cruise value of 1, any speed above 50 breaks the new rule. Its
				// own value of 60 is also above 50, so applying it cannot satisfy the rule.
				Config(start, "UPDATE Core2ParameterConfig SET Dependencies = '> 50 31 = 1 60' WHERE Ecm_System_Name = '_Max_Road_Speed'");
				// Running on a task with a 60-second wait makes an endless retry fail the
				// assertion instead of hanging the test run.
				var write = System.Threading.Tasks.Task.Run(() => start.Run("ecm", "write", "Max_Road_Speed=70"));
				Assert.True(write.Wait(60000));
				Assert.Equal("Error: A value breaks a dependency rule.", write.Result.Output.Trim());
				Assert.Contains("_Max_Road_Speed " + Double(104.6), Image(start));
			}
		}

		[Fact]
		public void ResetsPasswordsAndFaultGroupAct()
		{
			using (StartFixture start = Core2())
			{
				// The fault reset stores the erase value, which holds only the active fault, so a
				// later read shows no inactive fault.
				Assert.Contains("Reset faults done.", start.Run("ecm", "reset", "faults").Output);
				Assert.DoesNotContain("inactive fault", start.Run("ecm", "read", "faults").Output);
				start.Run("ecm", "reset", "trip");
				Assert.Contains("_Trip_Distance " + Double(0), Image(start));
				// The entered password is compared with _Password_1, and one changed letter is
				// refused.
				Assert.Contains("master password accepted", start.Run("ecm", "password", "master", "ABCDEF").Output);
				Assert.Contains("master password refused", start.Run("ecm", "password", "master", "ABCDEG").Output);
				Assert.Contains("Fault group: 135", start.Run("ecm", "faultgroup").Output);
			}
		}

		[Fact]
		public void AuditTrailNamesTheLastToolAndAWriteAddsPowerSpecsRecord()
		{
			using (StartFixture start = VirtualEcm())
			{
				Assert.Contains("Last tool: QuickSpec", start.Run("ecm", "audit").Output);
				// The write adds a record and moves Audit_Trail_Pointer from 01 to 02, so the
				// audit then names this program.
				Assert.Contains("Written.", start.Run("ecm", "write", "Max_Road_Speed=68").Output);
				Assert.Contains("Audit_Trail_Pointer 02", Image(start));
				Assert.Contains("Last tool: PowerSpec", start.Run("ecm", "audit").Output);
			}
		}

		[Fact]
		public void RoadRelayShowsItsIdentityClockBannerAndLastTool()
		{
			using (StartFixture start = RoadRelay(string.Empty))
			{
				// settime refuses to set the clock for an unlicensed run but still prints the
				// identity, the clock read from ntn:8192, the banner and the last tool.
				string output = start.Run("roadrelay", "settime").Output;
				Assert.Contains("Clock not set: PowerSpec is not licensed.", output);
				Assert.Contains("RoadRelay: RoadRelay5 calibration 117572608 unit UNIT42", output);
				Assert.Contains("Clock: 2025-12-13 10:30:00", output);
				Assert.Contains("Banner: RoadRelay", output);
				Assert.Contains("Last tool: PowerSpec", output);
			}
		}

		[Fact]
		public void DemoModeGivesTheDemoModuleAndTheRowsWithNoAdapter()
		{
			// The image is empty and Adapters.txt is deleted, so only --demo supplies a module.
			// Its product differs from the Core2 image's, and the row's value reads 0 mph.
			using (StartFixture start = Module(string.Empty, "Core2ParameterConfig" + Trim + "('_Max_Road_Speed', 560, 8, 1, 12, 40, 128.7, 64, 168, 31, 1, '')"))
			{
				File.Delete(Path.Combine(start.DataPath, "Adapters.txt"));
				string output = start.Run("--demo", "ecm", "identify").Output;
				Assert.Contains("Module: CORE2", output);
				Assert.Contains("Product: ISX_BDG", output);
				Assert.Contains("_Max_Road_Speed = 0 mph", start.Run("--demo", "ecm", "read", "trims").Output);
			}
		}

		[Fact]
		public void LibraryFollowsModuleProductAndProgrammingFormat()
		{
			using (StartFixture start = new StartFixture())
			{
				start.Run("help");
				// EcmManager.Instance is shared, so each SelectEcmLibrary call replaces the
				// LibraryInterface that the next assertion checks.
				EcmManager ecm = EcmManager.Instance;
				ecm.SelectEcmLibrary(EcmId.CM570, ProductId.ISM_DEL, 0);
				Assert.IsType<Common.EcmDataManagement.ApexDelta.Librarian>(ecm.LibraryInterface);
				ecm.SelectEcmLibrary(EcmId.CM550, ProductId.ISB_ENC, 0x00040000);
				Assert.IsType<Common.EcmDataManagement.Encore.Librarian>(ecm.LibraryInterface);
				ecm.SelectEcmLibrary(EcmId.CM556, ProductId.ISB_NGG, 0);
				Assert.IsType<Common.EcmDataManagement.CGas.Librarian>(ecm.LibraryInterface);
				// The same module and product with the lower programming-format value 0x00030000
				// have no library, and the call throws.
				Assert.Throws<UnsupportedEcmException>(() => ecm.SelectEcmLibrary(EcmId.CM550, ProductId.ISB_ENC, 0x00030000));
			}
		}

		[Fact]
		public void AWrittenFeatureReadsBackAsWritten()
		{
			using (StartFixture start = Core2())
			{
				// Writing 0 and reading back shows disabled; writing 1 shows enabled again.
				Assert.Contains("Written.", start.Run("ecm", "write", "Cruise_Control_Enable=0").Output);
				Assert.Contains("_Cruise_Control_Enable = disabled", start.Run("ecm", "read", "features").Output);
				start.Run("ecm", "write", "Cruise_Control_Enable=1");
				Assert.Contains("_Cruise_Control_Enable = enabled", start.Run("ecm", "read", "features").Output);
				// A name with no '=' is a usage error, giving exit code 1 and the usage text.
				var bare = start.Run("ecm", "write", "Cruise_Control_Enable");
				Assert.Equal(1, bare.Code);
				Assert.StartsWith("Usage: ecm", bare.Output);
			}
		}

		[Fact]
		public void LimitsOfAModuleKeepingEnglishValuesAreShownInTheUnitsChosen()
		{
			using (StartFixture start = VirtualEcm())
			{
				// This module's row is kept in English units, so 128.7 is a limit in mph. With
				// --metric the same limit is 128.7 × 1.609344 ≈ 207.12, shown as 207.1, and the
				// stored 104.6 reads as 104.6 mph.
				Assert.Contains("Max_Road_Speed: must be less than or equal to 128.7.", start.Run("ecm", "write", "Max_Road_Speed=130").Output);
				Assert.Contains("Max_Road_Speed: must be less than or equal to 207.1.", start.Run("--metric", "ecm", "write", "Max_Road_Speed=250").Output);
				Assert.Contains("Max_Road_Speed = 104.6 mph", start.Run("ecm", "read", "trims").Output);
			}
		}

		[Fact]
		public void AProtectedModuleIsWrittenWithItsPasswordOnly()
		{
			// "ABCDEF" as the module keeps it: each character shifted left by one bit.
			using (StartFixture start = VirtualEcm("828486888A8C"))
			{
				// A wrong password leaves both the speed and the audit pointer untouched. The
				// right one is accepted even though it is given in lower case.
				var wrong = start.Run("--password", "ABCDEG", "ecm", "write", "Max_Road_Speed=60");
				Assert.Equal("Error: A password is needed to write to the engine module.", wrong.Output.Trim());
				Assert.Contains("Max_Road_Speed " + Double(104.6), Image(start));
				Assert.Contains("Audit_Trail_Pointer 01", Image(start));
				Assert.Contains("Written.", start.Run("--password", "abcdef", "ecm", "write", "Max_Road_Speed=60").Output);
				Assert.Contains("Max_Road_Speed " + Double(60), Image(start));
			}
		}

		[Fact]
		public void AModuleProtectedOnlyByItsAdjustmentPasswordRefusesAWrongOne()
		{
			using (StartFixture start = VirtualEcm())
			{
				// "GAR4GE" as the module keeps it; the master password is not set.
				File.WriteAllText(Path.Combine(start.DataPath, "EcmImage.txt"), Image(start).Replace("Password_Adjustment 303030303030", "Password_Adjustment 8E82A4688E8A"));
				// With only the adjustment password set, that password alone decides the write,
				// and a wrong one stores nothing.
				Assert.Equal("Error: A password is needed to write to the engine module.", start.Run("--password", "WRONG1", "ecm", "write", "Max_Road_Speed=52").Output.Trim());
				Assert.Contains("Max_Road_Speed " + Double(104.6), Image(start));
				Assert.Contains("Written.", start.Run("--password", "GAR4GE", "ecm", "write", "Max_Road_Speed=52").Output);
				Assert.Contains("Max_Road_Speed " + Double(52), Image(start));
			}
		}

		[Fact]
		public void ARoadRelayWriteLeavesThisToolAndThisPcsPcidAsTheLastTool()
		{
			using (StartFixture start = RoadRelay(string.Empty, "RoadRelay5ParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Type, Operation_Flags, NTN, Offset_Data) VALUES ('Max_Road_Speed', 560, 1, 1, 64, 40, 8193, 0)"))
			{
				// The module moves its record pointer on when the next record is written.
				File.AppendAllText(Path.Combine(start.DataPath, "EcmImage.txt"), "ntn:8193 41\non ntn:5714 ntn:5712=0002\n");
				// The licence output carries "PS" followed by six hex digits. The last-tool line
				// must end with those captured digits after "00".
				string pcid = System.Text.RegularExpressions.Regex.Match(start.Run("licence").Output, "PS([0-9A-F]{6}) ").Groups[1].Value;
				// The new value differs from the one byte appended to ntn:8193, so a record is
				// written at ntn:5714, and the appended "on" line moves the pointer to 0002.
				Assert.Contains("Written.", start.Run("roadrelay", "write", "Max_Road_Speed=68").Output);
				Assert.Contains("Last tool: PowerSpec 00" + pcid, start.Run("roadrelay").Output);
			}
		}

		[Fact]
		public void TheProtocolGivenReachesARoadRelayOnJ1939AndAModuleOnJ1708()
		{
			using (StartFixture start = RoadRelay("|J1939"))
			{
				// With only J1939 on the adapter, the default J1708 link is down, while --protocol
				// J1939 reaches the module.
				Assert.Contains("The J1708 datalink of NXULNK32 is down", start.Run("roadrelay").Output);
				Assert.Contains("RoadRelay: RoadRelay5 calibration 117572608 unit UNIT42", start.Run("--protocol", "J1939", "roadrelay").Output);
			}
			using (StartFixture start = VirtualEcm())
			{
				// A J1708-only adapter still reaches VirtualEcm when J1708 is asked for.
				File.WriteAllText(Path.Combine(start.DataPath, "Adapters.txt"), Adapter + "|J1708\n");
				Assert.Contains("Module: VirtualEcm", start.Run("--protocol", "J1708", "ecm", "identify").Output);
			}
		}

		[Fact]
		public void DataplateMaintenanceMonitorsAndRoadRelayWritesReachTheModule()
		{
			// Three reset-log entries 50 bytes apart: total 1000, 2000, 3000 and 100 since the reset before.
			byte[] log = new byte[160];
			for (int i = 0; i < 3; i++)
			{
				// Each entry holds two 4-byte floats: the total at offset 50i and the since-reset
				// value at 50i + 4. The third entry (i = 2) puts 3000 at 100 and 100 at 104,
				// ending at 108 inside the 160-byte table.
				BitConverter.GetBytes(1000f * (i + 1)).CopyTo(log, 50 * i);
				BitConverter.GetBytes(100f).CopyTo(log, 50 * i + 4);
			}
			// A shorter column list in which Max limits Customer_Name to 20 characters; VirtualEcm
			// puts its table name in front of each row.
			const string row = " (Ecm_System_Name, System_Name_ID, Max, Type, Operation_Flags) VALUES ";
			using (StartFixture start = VirtualEcm("303030303030", row + "('Customer_Name', 2, 20, 1, 40), ('Vehicle_Or_Equipment_Year', 8, 4, 1, 40), ('OCM_Enable', 88, 0, 2, 8), "
				+ "('OCM_Percent_Interval_Used', 376, 0, 8, 8), ('OCM_Miles_Since_Last_Reset', 542, 0, 8, 8), ('OCM_Hours_Since_Last_Reset', 538, 0, 8, 8), ('OCM_Fuel_Since_Last_Reset', 375, 0, 8, 8), "
				+ "('OCM_Mode', 218, 0, 8, 8), ('Total_Distance_Table', 547, 0, 8, 8), ('Total_Fuel_Usage_Table', 548, 0, 8, 8), ('Total_Time_Table', 549, 0, 8, 8), ('OCM_Error_Log_Table', 534, 0, 8, 8)"))
			{
				File.AppendAllText(Path.Combine(start.DataPath, "EcmImage.txt"), "Customer_Name 4F4C44\nVehicle_Or_Equipment_Year 32303130\nAENBLFLG 00000000\nAVAILFLGS 00000000\nOCM_Enable 01000000\n"
					+ "OCM_Percent_Interval_Used " + Double(42) + "\nOCM_Miles_Since_Last_Reset " + Double(1000) + "\nOCM_Hours_Since_Last_Reset " + Double(30) + "\nOCM_Fuel_Since_Last_Reset " + Double(100)
					+ "\nOCM_Mode 01000000\nTotal_Distance_Table " + Hex(log) + "\nTotal_Fuel_Usage_Table " + Hex(log) + "\nTotal_Time_Table " + Hex(log) + "\nOCM_Error_Log_Table 0000000000000000\n");
				// The 25-character name is over the limit of 20. "ACME Haulage", 12 characters, is
				// written together with the year in one run.
				Assert.Contains("Customer_Name: must be at most 20 characters.", start.Run("ecm", "write", "Customer_Name=ACME Haulage and Sons Ltd").Output);
				Assert.Contains("Written.", start.Run("ecm", "write", "Customer_Name=ACME Haulage", "Vehicle_Or_Equipment_Year=2024").Output);
				string output = start.Run("ecm", "read", "dataplate", "maintenance").Output;
				Assert.Contains("Customer_Name = ACME Haulage", output);
				Assert.Contains("Vehicle_Or_Equipment_Year = 2024", output);
				// The maintenance doubles read back as 42 %, 1000 mi, 100 gal and 30 h, and the
				// third reset-log entry gives 3000 and 100.
				Assert.Contains("interval used 42 %, since reset 1000 mi, 100 gal, 30 h", output);
				Assert.Contains("Reset log 3: distance 3000 mi (since reset 100 mi)", output);
				Assert.Contains("Maintenance monitor: mode 1,", output);
			}
			using (StartFixture start = RoadRelay(string.Empty, "RoadRelay5ParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Type, Operation_Flags, NTN, Offset_Data) VALUES ('Max_Road_Speed', 560, 1, 1, 64, 40, 8193, 0), "
				+ "('Tool_Max_Road_Speed_Low_Lim', 561, 1, 1, 64, 40, 8193, 1)"))
			{
				// Two bytes, one for each of the one-byte rows at offsets 0 and 1 of ntn:8193.
				File.AppendAllText(Path.Combine(start.DataPath, "EcmImage.txt"), "ntn:8193 4142\n");
				Assert.Contains("Written.", start.Run("roadrelay", "write", "Max_Road_Speed=68").Output);
				// 68 is 0x44, so byte 0 becomes 44; Contains still matches while byte 1 remains
				// 42.
				Assert.Contains("ntn:8193 44", Image(start));
				// The trim at offset 1 reads its own byte (66), not byte 0 (68), so 68 is a change and is written.
				start.Run("roadrelay", "write", "Tool_Max_Road_Speed_Low_Lim=68");
				Assert.Contains("ntn:8193 4444", Image(start));
				start.Run("roadrelay", "reset", "trip");
				// Each reset stores its own value in ntn:13056, first the trip's and then the
				// faults', which replaces it.
				Assert.Contains("ntn:13056 00004000", Image(start));
				start.Run("roadrelay", "reset", "faults");
				Assert.Contains("ntn:13056 00100000", Image(start));
			}
		}

		[Fact]
		public void TheCruiseSetAddressCheckComparesTheSetAndResumeSwitchAddresses()
		{
			// Special_Function names the check that runs on a write of the Set address; the other
			// rows supply the values it reads.
			const string row = " (Ecm_System_Name, System_Name_ID, Length, Type, Operation_Flags, Special_Function) VALUES ";
			using (StartFixture start = VirtualEcm("303030303030", row + "('Cruise_Control_On_Switch_Configuration', 143, 8, 64, 40, ''), ('Cruise_Control_Resume_Switch_Configuration', 145, 8, 64, 40, ''), "
				+ "('Cruise_Control_Resume_Switch_Mux_Address', 146, 8, 64, 40, ''), ('Cruise_Control_Set_Switch_Mux_Address', 148, 8, 64, 552, 'Cruise_Set_Addr_MustEqual_Resume')"))
			{
				File.AppendAllText(Path.Combine(start.DataPath, "EcmImage.txt"), "Cruise_Control_On_Switch_Configuration " + Double(1) + "\nCruise_Control_Resume_Switch_Configuration " + Double(2)
					+ "\nCruise_Control_Resume_Switch_Mux_Address " + Double(3) + "\nCruise_Control_Set_Switch_Mux_Address " + Double(3) + "\n");
				// 5 differs from the Resume address of 3 held in the image, so the check refuses
				// the write and nothing is stored.
				string output = start.Run("ecm", "write", "Cruise_Control_Set_Switch_Mux_Address=5").Output;
				Assert.Contains("Cruise_Control_Set_Switch_Mux_Address: Multiplexed Cruise Control Set Switch Multiplexed Address (30114) must be equal", output);
				Assert.Contains("Nothing written.", output);
				// Equal addresses pass, and the other trim in the same write is stored; the On
				// switch configuration stays 1.
				Assert.Contains("Written.", start.Run("ecm", "write", "Cruise_Control_Set_Switch_Mux_Address=3", "Max_Road_Speed=68").Output);
				Assert.Contains("Cruise_Control_On_Switch_Configuration " + Double(1), Image(start));
			}
		}

		[Fact]
		public void AFaultCountInPartTwoOfTheCountTableIsReadAfterAShorterPartOne()
		{
			// Active fault 111 at count-table entry 1 (bytes 10 to 19): its count is the last byte, part 2's tenth.
			byte[] buffer = new byte[132];
			buffer[1] = 1;
			buffer[65] = 1;
			buffer[67] = 111;
			// Part 1 holds only 10 bytes, one entry. So entry 1's bytes 10 to 19 are part 2's
			// bytes 0 to 9, and its count is part2[9].
			byte[] part2 = new byte[20];
			part2[9] = 5;
			using (StartFixture start = VirtualEcm())
			{
				File.AppendAllText(Path.Combine(start.DataPath, "EcmImage.txt"), "Fault_Data_Length " + Double(500) + "\nFault_Data_500 00\nFault_Buffer " + Hex(buffer)
					+ "\nFault_Count_Table_Part1 " + Hex(new byte[10]) + "\nFault_Count_Table_Part2 " + Hex(part2) + "\n");
				Assert.Contains("active fault 111 count 5", start.Run("ecm", "read", "faults").Output);
			}
		}

		[Fact]
		public void ACelectKeepsHighwayApplicationInBitZeroOfToolStorageAndTransmissionTypeInBitOne()
		{
			// The rows the module's required calculations read and set, none read or written here.
			string calculated = string.Concat(("Rear_Axle_Ratio Tire_Size RSC_Sensor_Type Teeth_Per_Rev Prog_Shift_Curve_Max_Vss_RPM Prog_Shift_Curve_Zero_Vss_RPM Prog_Shift_Max_Vehicle_Speed Cruise_RSG_Gain_Mult "
				+ "VSS_High_Error_Limit Timer1_Resolution Cruise_RSG_Gain Engine_VSS_Ratio Teeth_Per_Interrupt GR_Constant Road_Speed_Constant VSS_Max_Time").Split(' ')
				.Select(name => ", ('" + name + "', " + (int)Enum.Parse(typeof(SystemName), name) + ", 8, 64, 0, '')"));
			// Each name becomes a values tuple carrying its SystemName number from Enum.Parse,
			// which throws for a name missing from SystemName. Only Tool_Storage,
			// Highway_Application with its special function, and Transmission_Type are checked.
			using (StartFixture start = VirtualEcm("303030303030", " (Ecm_System_Name, System_Name_ID, Length, Type, Operation_Flags, Special_Function) VALUES ('Tool_Storage', 647, 8, 64, 40, ''), "
				+ "('Highway_Application', 625, 8, 64, 552, 'SpecFunCelectSetINSITEBits'), ('Transmission_Type', 648, 8, 64, 40, '')" + calculated))
			{
				// Changing the module to 3934 sends the run to the table that is then filled from
				// VirtualEcm's rows. Tool_Storage starts at 16, with bits 0 and 1 clear.
				File.WriteAllText(Path.Combine(start.DataPath, "EcmImage.txt"), Image(start).Replace("module 7999\nECM_Identifier 7999", "module 3934\nECM_Identifier 3934")
					+ "Tool_Storage " + Double(16) + "\nHighway_Application " + Double(0) + "\nTransmission_Type " + Double(0) + "\n");
				Config(start, "INSERT INTO CelectPlusParameterConfig SELECT * FROM VirtualEcmParameterConfig");
				Assert.Contains("Written.", start.Run("ecm", "write", "Highway_Application=1").Output);
				// Writing Highway_Application=1 sets bit 0, so 16 + 1 = 17, while
				// Transmission_Type 0 leaves bit 1 clear.
				Assert.Contains("Tool_Storage " + Double(17), Image(start));
			}
		}
	}
}
