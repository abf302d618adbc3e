/*
 * Drives the command-line program end to end through StartFixture, which runs a command against
 * its own data folder and returns the output and the exit code. PutInTemplate and
 * PutInRoadRelayTemplate write a minimal engine template and a RoadRelay 4 template into that
 * folder's databases before any spec is made. Each test makes a fresh fixture and disposes of it
 * at the end. Some tests then reach into the SpecManager singleton directly, which reads the rows
 * the commands left. Exports run as a separate mono process through UnderXvfb, and the file they
 * write is fed back to import.
 */
using System;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Torlalor.LorvoRix.Common.Licensing;
using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class SpecTests
	{
		/// <summary>
		/// Profile answers, given as KEY=VALUE after the title of spec new; they agree with the
		/// selections PutInTemplate seeds, which the B67N_2018 template the tests expect depends
		/// on.
		/// </summary>
		internal static readonly string[] Answers = { "Engine=B67N", "SPEC_FOR_DELIVERY=B67N", "SPEC_FOR_EMISSION=EPA2017", "ECMType=Standard", "PCCEditionLevel=EPA2017" };

		/// <summary>Runs SQL on a database of the data folder.</summary>
		internal static void Sql(StartFixture start, string database, params string[] statements)
		{
			// Each call opens one connection and runs its statements with no transaction, so a
			// statement that succeeded stays in place if a later one throws.
			using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, database)))
			{
				connection.Open();
				foreach (string statement in statements)
				{
					// Statements run in the order given, so a row another statement relies on has
					// to come earlier in the list.
					new SqlCeCommand(statement, connection).ExecuteNonQuery();
				}
			}
		}

		/// <summary>The rows a B67N engine spec needs: profile questions, its template with two parameters
		/// (the speed depends on the idle shutdown switch), their ECM definitions and default values.</summary>
		internal static void PutInTemplate(StartFixture start)
		{
			// A first command runs before any insert, so the data folder's databases are in place
			// when Sql opens them.
			start.Run("help");
			string[] selections = { "Engine:", "SPEC_FOR_DELIVERY:B67N", "SPEC_FOR_EMISSION:EPA2017", "ECMType:Standard", "PCCEditionLevel:EPA2017" };
			// Each distinct integer of QuestionId gives one ProfileConfiguration row; Distinct
			// drops enum names that share a value, which would otherwise insert the same question
			// twice.
			Sql(start, "PowerSpec_Program_Data.sdf", Enum.GetValues(typeof(QuestionId)).Cast<int>().Distinct().Select(q =>
			{
				// The match is by the enum name followed by a colon, so "Engine:" matches only
				// Engine and not a longer name that starts the same way.
				string selection = selections.FirstOrDefault(s => s.StartsWith(((QuestionId)q) + ":"));
				// Example: SPEC_FOR_DELIVERY finds "SPEC_FOR_DELIVERY:B67N", so the row gets 1 and
				// 'B67N'; Engine finds "Engine:" and gets 1 with an empty value; any question not
				// listed gets 3 and an empty value.
				return "INSERT INTO ProfileConfiguration VALUES (" + q + ", " + (selection == null ? 3 : 1) + ", '" + (selection == null ? string.Empty : selection.Split(':')[1])
					+ "', 0, 0, 100000, NULL, '', " + (q + 1) + ", 0, '', 0, NULL)";
			}).Concat(new[]
			{
				"INSERT INTO SpecTemplateMapping VALUES ('B67N_2018', '2018_B67N')",
				"INSERT INTO EngineTemplateCategories VALUES (1, 1)",
				"INSERT INTO EngineTemplateFeatures VALUES ('Idle_Shutdown_Enable', 1, 1, 'Cruise_Control_Enable')",
				"INSERT INTO EngineSpecTemplates VALUES ('Idle_Shutdown_Enable', 70, 'Enable_Disable', 'Idle_Shutdown_Enable', 1, 1, 0, 0, 0, 0, 1)",
				"INSERT INTO EngineSpecTemplates VALUES ('Prog_Shift_Max_Vehicle_Speed', 639, 'Text_Field', 'Idle_Shutdown_Enable', 2, 1, 70, 0, 0, 30, 80)",
				"INSERT INTO B67N_Default_Values VALUES ('Idle_Shutdown_Enable', 1, 1, 0, 0, 1, 1)",
				"INSERT INTO B67N_Default_Values VALUES ('Prog_Shift_Max_Vehicle_Speed', 1, 65, 0, 0, 62, 60)",
			}).ToArray());
			// The Core2 limits of 30 to 80 for id 639 are the range the refusal in
			// ASetValueIsStoredAndARefusedOneLeavesTheSpecAsItWas quotes.
			Sql(start, "EcmConfig.sdf",
				"INSERT INTO SystemNameMap (System_Name, System_Name_ID, Token_Number) VALUES ('Idle_Shutdown_Enable', 70, 1)",
				"INSERT INTO SystemNameMap (System_Name, System_Name_ID, Token_Number) VALUES ('Prog_Shift_Max_Vehicle_Speed', 639, 2)",
				"INSERT INTO Core2ParameterConfig (Ecm_System_Name, System_Name_ID, Min, Max, Type, Unit_Name) VALUES ('Idle_Shutdown_Enable', 70, 0, 1, 64, 0)",
				"INSERT INTO Core2ParameterConfig (Ecm_System_Name, System_Name_ID, Min, Max, Type, Unit_Name) VALUES ('Prog_Shift_Max_Vehicle_Speed', 639, 30, 80, 64, 0)");
		}

		/// <summary>
		/// Runs the start as a program of its own on the tests' display (the exports' save dialog needs
		/// one: the tests run under xvfb-run).
		/// </summary>
		private static string UnderXvfb(StartFixture start, string arguments)
		{
			// The arguments are appended unquoted, so callers must put quotes around paths
			// themselves; --data points the new process at the fixture's folder.
			using (Process run = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" --data \"" + start.DataPath + "\" " + arguments)
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
			}))
			{
				// Standard output is read to the end before WaitForExit, so a full pipe cannot
				// leave both processes waiting on each other; the exit code is not returned.
				string output = run.StandardOutput.ReadToEnd().Trim();
				run.WaitForExit();
				return output;
			}
		}

		/// <summary>
		/// A spec made from the template counts its two template rows and shows each value, with
		/// the speed marked hidden.
		/// </summary>
		[Fact]
		public void NewSpecComesFromTheTemplateAndIsListedShownAndDeleted()
		{
			using (StartFixture start = new StartFixture())
			{
				PutInTemplate(start);
				Assert.Equal("Spec 1 saved: Fleet (B67N_2018, 2 parameters)", start.Run(new[] { "spec", "new", "Fleet" }.Concat(Answers).ToArray()).Output.Trim());
				// Tab-separated columns: id, title, engine template and version.
				Assert.StartsWith("1\tFleet\tB67N_2018\t9.1.0.24", start.Run("spec", "list").Output);
				string shown = start.Run("spec", "show", "1").Output;
				Assert.Contains("  Idle_Shutdown_Enable = 1", shown);
				Assert.Contains("  Prog_Shift_Max_Vehicle_Speed = 65 (hidden)", shown);
				Assert.Equal("Spec 1 deleted.", start.Run("spec", "delete", "1").Output.Trim());
				// After the delete the list prints nothing at all, not even a line break.
				Assert.Equal(string.Empty, start.Run("spec", "list").Output);
			}
		}

		/// <summary>A spec is stored under the run's market (--market, else US_Canada) and listed under it only.</summary>
		[Fact]
		public void ASpecIsListedUnderTheMarketItWasMadeIn()
		{
			using (StartFixture start = new StartFixture())
			{
				PutInTemplate(start);
				start.Run(new[] { "--market", "South_America", "spec", "new", "Southbound" }.Concat(Answers).ToArray());
				start.Run(new[] { "spec", "new", "Fleet" }.Concat(Answers).ToArray());
				// Ids keep counting across markets: Southbound is 1, Fleet 2 and Eastbound 3, yet
				// each list holds only the spec of its own market.
				Assert.Equal("1\tSouthbound\tB67N_2018\t9.1.0.24", start.Run("--market", "South_America", "spec", "list").Output.Trim());
				Assert.Equal("2\tFleet\tB67N_2018\t9.1.0.24", start.Run("spec", "list").Output.Trim());
				start.Run(new[] { "--market", "East_Asia", "spec", "new", "Eastbound" }.Concat(Answers).ToArray());
				Assert.Equal("3\tEastbound\tB67N_2018\t9.1.0.24", start.Run("--market", "East_Asia", "spec", "list").Output.Trim());
			}
		}

		/// <summary>A market no part knows, qc= without expires= and a date that is not valid are refused; nothing is stored.</summary>
		[Fact]
		public void AWrongMarketOrQuickCheckIsRefused()
		{
			using (StartFixture start = new StartFixture())
			{
				PutInTemplate(start);
				// An unknown market is refused while the options are still being parsed, before
				// any spec command runs, which is why the general usage is printed.
				var mars = start.Run(new[] { "--market", "Mars", "spec", "new", "Hot" }.Concat(Answers).ToArray());
				Assert.Equal(1, mars.Code);
				Assert.StartsWith("Usage: PowerSpec [--data DIR] [--market None|East_Asia|", mars.Output);
				// qc= without expires= gets the usage of spec new; with expires= present but not a
				// date, it gets a message naming the date instead.
				var noEnd = start.Run(new[] { "spec", "new", "Hot", "qc=12345678" }.Concat(Answers).ToArray());
				Assert.Equal(1, noEnd.Code);
				Assert.StartsWith("Usage: spec new", noEnd.Output);
				var someday = start.Run(new[] { "spec", "new", "Hot", "qc=12345678", "expires=someday" }.Concat(Answers).ToArray());
				Assert.Equal((1, "The date someday is not valid."), (someday.Code, someday.Output.Trim()));
				// None of the three refused runs stored a spec.
				Assert.Equal(string.Empty, start.Run("spec", "list").Output);
			}
		}

		/// <summary>Switching a feature shows or hides the parameters that depend on it.</summary>
		[Fact]
		public void AParameterFollowsTheSwitchItDependsOn()
		{
			using (StartFixture start = new StartFixture())
			{
				PutInTemplate(start);
				start.Run(new[] { "spec", "new", "Fleet" }.Concat(Answers).ToArray());
				string msg;
				// The singleton reads the same data folder the run above wrote to; the message is
				// not checked.
				FeatureSpec spec = SpecManager.Instance.EngineSpecManager.GetSpecFromDatabase(1, out msg);
				TemplateStructure idleShutdown = spec.Parameters.First(p => p.SystemNameId == 70);
				TemplateStructure speed = spec.Parameters.First(p => p.SystemNameId == 639);
				double on = 1;
				// The speed's template row names 70, the switch's id, as the parameter it depends
				// on, so evaluating the switch at 1 and then at 0 flips Show on the same speed
				// object.
				SpecManager.Instance.EngineSpecManager.EvaluateDependency(ref spec, idleShutdown, ref on);
				Assert.True(speed.Show);
				double off = 0;
				SpecManager.Instance.EngineSpecManager.EvaluateDependency(ref spec, idleShutdown, ref off);
				Assert.False(speed.Show);
			}
		}

		/// <summary>Spec information is written in the newest layout and read in the layout of the row's version.</summary>
		[Fact]
		public void SpecInformationIsReadInTheLayoutOfItsVersion()
		{
			using (StartFixture start = new StartFixture())
			{
				start.Run("help");
				SpecInformation info = new SpecInformation { Title = "T", SpecVersion = "9.1.0.24", PCID = "PC1", Language = "EN", Market = "US_Canada", IsForQC = true, SpeedTorqueOptionSelection = "S" };
				// The project's own BinaryFormatter is used here, not the framework's;
				// FromByteArray takes the version whose layout it should read.
				byte[] data = new Torlalor.LorvoRix.Common.Serialization.BinaryFormatter().ToByteArray(info);
				SpecInformation current = (SpecInformation)new Torlalor.LorvoRix.Common.Serialization.BinaryFormatter().FromByteArray(data, new Version("9.1.0.24"));
				Assert.Equal(new[] { "T", "PC1", "EN", "US_Canada", "S" }, new[] { current.Title, current.PCID, current.Language, current.Market, current.SpeedTorqueOptionSelection });
				Assert.True(current.IsForQC);
				// Read in an older layout, IsForQC still comes back but SpeedTorqueOptionSelection
				// does not.
				SpecInformation old = (SpecInformation)new Torlalor.LorvoRix.Common.Serialization.BinaryFormatter().FromByteArray(data, new Version("5.4.2.0"));
				Assert.True(old.IsForQC);
				Assert.NotEqual("S", old.SpeedTorqueOptionSelection);
			}
		}

		/// <summary>
		/// Adding, re-adding and removing PCIDs on a stored spec, and the message for each case.
		/// </summary>
		[Fact]
		public void PcidsAreAddedToAndRemovedFromAStoredSpec()
		{
			using (StartFixture start = new StartFixture())
			{
				PutInTemplate(start);
				start.Run(new[] { "spec", "new", "Hot" }.Concat(Answers).ToArray());
				// PCIDs are given separated by a pipe and reported separated by a comma.
				Assert.Equal("PCIDs PC1,PC2 added to spec Hot.", start.Run("spec", "pcid", "add", "1", "PC1|PC2").Output.Trim());
				// Re-adding one that is already there is reported rather than stored twice;
				// StartsWith allows for more output after the message.
				Assert.StartsWith("PCIDs PC1 are already in spec Hot.", start.Run("spec", "pcid", "add", "1", "PC1").Output);
				Assert.Equal("PCIDs PC1 removed from spec Hot.", start.Run("spec", "pcid", "remove", "1", "PC1").Output.Trim());
				// The list's last column shows only PC2 once PC1 has been removed.
				Assert.EndsWith("\tPC2", start.Run("spec", "list").Output.Trim());
			}
		}

		/// <summary>An engine module an ISB spec may be written to (CM550: ISB, application 17742), master password ABCDEF
		/// (stored as the module keeps it: each character doubled).</summary>
		private static StartFixture Cm550()
		{
			// One column list is shared by every EncoreParameterConfig row below.
			const string rows = "EncoreParameterConfig (Ecm_System_Name, System_Name_ID, Length, Scale, Range_Type, Min, Max, Type, Operation_Flags, Unit_Name, Precision, Dependencies) VALUES ";
			// One value serves the OEM, adjustment and reset passwords; its leading space
			// separates the value from the name it follows in the image.
			string password = " 303030303030\n";
			// The image is one "NAME HEX" entry per line; the transfer test later reads the file
			// back to see the values it wrote.
			return EcmTests.Module("module 454E\nECM_Identifier 454E\nSSPH 0000040000000000\nPassword_Master 828486888A8C\nPassword_OEM" + password + "Password_Adjustment" + password + "Password_Reset" + password
				+ "AENBLFLG 00000000\nAVAILFLGS FFFFFFFF\nECM_Code 5645\nAlternate_AFC_Fueling_Table_Enable 00000000\nGovernor_Type 00000000\nIdle_Shutdown_Enable 00000000\nProg_Shift_Max_Vehicle_Speed 0000000000004E40\n"
				+ "Audit_Trail_Length 005C\nAudit_Trail_Pointer 01\nAudit_Trail_Record_Length 16\nAudit_Trail_88 0000000151530100000000000064" + new string('0', 148) + "\nECM_Run_Time 0000000000000000\nECMSTATUS 600D\nFOOTPRNT 600D\nEngine_Speed 0000000000000000\n",
				rows + "('Password_Master', 12, 6, 1, 0, 0, 6, 4, 8, 0, 0, ''), ('Password_OEM', 14, 6, 1, 0, 0, 6, 4, 8, 0, 0, ''), ('Password_Adjustment', 10, 6, 1, 0, 0, 6, 4, 8, 0, 0, ''), ('Password_Reset', 16, 6, 1, 0, 0, 6, 4, 8, 0, 0, ''), "
				+ "('ECM_Code', 3, 2, 1, 0, 0, 0, 1, 8, 0, 0, ''), ('Alternate_AFC_Fueling_Table_Enable', 467, 4, 1, 0, 0, 1, 2, 40, 0, 0, ''), ('Governor_Type', 196, 4, 1, 0, 0, 1, 64, 40, 0, 0, ''), ('Engine_Speed', 383, 8, 1, 0, 0, 0, 16, 8, 5, 0, ''), "
				+ "('Idle_Shutdown_Enable', 70, 4, 1, 0, 0, 1, 2, 40, 0, 0, ''), ('Prog_Shift_Max_Vehicle_Speed', 639, 8, 1, 0, 30, 80, 64, 168, 0, 1, '')");
		}

		[Fact]
		public void WithoutALicenceOnlyAHotSpecForThisPcPassesTheTransferChecks()
		{
			using (StartFixture start = Cm550())
			{
				PutInTemplate(start);
				start.Run(new[] { "spec", "new", "Plain" }.Concat(Answers).ToArray());
				// With no licence, a plain spec is refused with exit code 1 before any engine or
				// password check.
				var refused = start.Run("spec", "transfer", "1");
				Assert.Equal(1, refused.Code);
				Assert.Equal("This spec may not be transferred without a licence.", refused.Output.Trim());
				// A spec that is missing or cannot be read is no transfer: its code says so.
				TransferReturnCode code;
				// Both a null id and an id with no row (9) give Invalid_Spec.
				SpecManager.Instance.EngineSpecManager.TransferFeatureSpec(null, out code);
				Assert.Equal(TransferReturnCode.Invalid_Spec, code);
				SpecManager.Instance.EngineSpecManager.TransferFeatureSpec(9, out code);
				Assert.Equal(TransferReturnCode.Invalid_Spec, code);

				// A hot spec for this PC (an ISB spec) passes the licence check and goes on to the engine check and the master password.
				string file = Path.Combine(start.DataPath, "plain.par");
				// The export's own output is ignored here; only the file it writes is used.
				UnderXvfb(start, "spec export 1 par \"" + file + "\"");
				string hot = Path.Combine(start.DataPath, "hot.par");
				// The exported text is edited so the spec becomes hot, is meant for this PC's
				// licence PCID plus PC2, falls within a valid start and expiry window, and targets
				// the Isb67 engine.
				File.WriteAllText(hot, File.ReadAllText(file).Replace("HotSpec=\"false\"", "HotSpec=\"true\"").Replace("PCID=\"\"", "PCID=\"" + LicenseManager.LicenseInstance.LicenseList[0].Pcid + "|PC2\"")
					.Replace("StartDate=\"0001-01-01T00:00:00\"", "StartDate=\"2020-01-01T00:00:00\"").Replace("Expiration=\"0001-01-01T00:00:00\"", "Expiration=\"2099-01-01T00:00:00\"").Replace("EngineId=\"B67N_2018\"", "EngineId=\"Isb67\""));
				// The edits break the stored CRC; recomputing it is what keeps the import from
				// refusing the file as corrupted, as the export test shows.
				new SecurityService().CrcFile(hot, "FeatureSpecDB");
				// The title Plain is already taken by spec 1, so the import stores the copy as
				// Plain_copy1.
				Assert.Equal("Imported: Plain_copy1", start.Run("spec", "import", hot).Output.Trim());
				// Listed for this PC and another, this PC first: the import keeps this PC only.
				Assert.Contains("2\tPlain_copy1\tIsb67\t9.1.0.24\thot\t" + LicenseManager.LicenseInstance.LicenseList[0].Pcid + "\n", start.Run("spec", "list").Output.Replace("\r", string.Empty));
				// Without a template mapping for Isb67, the transfer would have no template to
				// check the spec against.
				Sql(start, "PowerSpec_Program_Data.sdf", "INSERT INTO SpecTemplateMapping VALUES ('Isb67', '2018_B67N')");
				// --demo: the code's demo module (an ISX) is the connected engine.
				Assert.Equal("The spec does not match the connected engine.", start.Run("--demo", "spec", "transfer", "2").Output.Trim());
				// A wrong master password is answered the same way as no password.
				Assert.Equal("A password is needed.", start.Run("spec", "transfer", "2", "ABCDEG").Output.Trim());
				Assert.Equal("The spec was transferred.", start.Run("spec", "transfer", "2", "ABCDEF").Output.Trim());
				// A successful transfer rewrites the module's image file, so the new speed and
				// enable flags can be read there.
				Assert.Contains("Prog_Shift_Max_Vehicle_Speed 0000000000405040\n", File.ReadAllText(Path.Combine(start.DataPath, "EcmImage.txt")));
				// The feature Idle_Shutdown_Enable (on) is its enable bit (1, the Scale column) in the Encore table AENBLFLG.
				Assert.Contains("AENBLFLG 00020000\n", File.ReadAllText(Path.Combine(start.DataPath, "EcmImage.txt")));
			}
		}

		/// <summary>The export's save dialog needs a display: the start runs under Xvfb.</summary>
		[Fact]
		public void AnExportedSpecImportsAgainAndAChangedByteIsRefused()
		{
			using (StartFixture start = new StartFixture())
			{
				PutInTemplate(start);
				start.Run(new[] { "spec", "new", "Fleet" }.Concat(Answers).ToArray());
				string file = Path.Combine(start.DataPath, "fleet.par");
				// UnderXvfb returns the trimmed output, so the message must match exactly.
				Assert.Equal("Specs exported to " + file, UnderXvfb(start, "spec export 1 par \"" + file + "\""));
				Assert.Contains("CRC=", File.ReadAllText(file));

				// The title Fleet is already taken by spec 1, so the copy is stored as
				// Fleet_copy1.
				Assert.Equal("Imported: Fleet_copy1", start.Run("spec", "import", file).Output.Trim());
				Assert.Contains("2\tFleet_copy1\tB67N_2018", start.Run("spec", "list").Output);

				string changed = Path.Combine(start.DataPath, "changed.par");
				// Every "Fleet" becomes "Fleex", the same length, so only the content and not the
				// size changes, and the CRC no longer matches.
				File.WriteAllText(changed, File.ReadAllText(file).Replace("Fleet", "Fleex"));
				var refused = start.Run("spec", "import", changed);
				Assert.Equal(1, refused.Code);
				// The refusal message is prefixed with the path of the file.
				Assert.Equal(changed + ": The imported spec file is corrupted.", refused.Output.Trim());
			}
		}

		/// <summary>A RoadRelay 4 template of two parameters (the RPM from 0 to 3000).</summary>
		private static void PutInRoadRelayTemplate(StartFixture start)
		{
			start.Run("help");
			// Sweet_Spot_Minimum_RPM gets its default of 1200 from the third text column;
			// Unit_Of_Measure_Region gets 1.
			Sql(start, "PowerSpec_Program_Data.sdf",
				"INSERT INTO RoadRelayTemplateFeatures VALUES ('Power_Up_Banner', 1, 'Display')",
				"INSERT INTO RoadRelaySpecTemplates VALUES ('Sweet_Spot_Minimum_RPM', 930, 'Text_Field', 'Power_Up_Banner', 2, 'TRUE', 'TRUE', '1200', '1300', 931)",
				"INSERT INTO RoadRelaySpecTemplates VALUES ('Unit_Of_Measure_Region', 931, 'Yes_No', 'Power_Up_Banner', 1, 'TRUE', 'FALSE', '1', '1', 0)");
			// The 0 to 3000 range set here for id 930 is the limit the set test runs into with
			// 4000.
			Sql(start, "EcmConfig.sdf",
				"INSERT INTO SystemNameMap (System_Name, System_Name_ID, Token_Number) VALUES ('Sweet_Spot_Minimum_RPM', 930, 12)",
				"INSERT INTO SystemNameMap (System_Name, System_Name_ID, Token_Number) VALUES ('Unit_Of_Measure_Region', 931, 14)",
				"INSERT INTO RoadRelay4ParameterConfig (Ecm_System_Name, System_Name_ID, Min, Max, Type, Unit_Name) VALUES ('Sweet_Spot_Minimum_RPM', 930, 0, 3000, 64, 0)",
				"INSERT INTO RoadRelay4ParameterConfig (Ecm_System_Name, System_Name_ID, Min, Max, Type, Unit_Name) VALUES ('Unit_Of_Measure_Region', 931, 0, 1, 64, 0)");
		}

		/// <summary>
		/// A RoadRelay 4 spec is made, listed, shown and deleted, and a file of a newer version is
		/// imported.
		/// </summary>
		[Fact]
		public void RoadRelaySpecIsMadeFromItsTemplateStoredAndDeleted()
		{
			using (StartFixture start = new StartFixture())
			{
				PutInRoadRelayTemplate(start);
				// The last argument picks the RoadRelay type, 4 or 5, which also names the
				// application listed.
				Assert.Equal("RoadRelay spec 1 saved: Fleet (2 parameters)", start.Run("rrspec", "new", "Fleet", "4").Output.Trim());
				Assert.Equal("1\tFleet\tRoadRelay4\t9.1.0.24", start.Run("rrspec", "list").Output.Trim());
				Assert.Equal("Fleet\tRoadRelay4\t9.1.0.24\n  Unit_Of_Measure_Region = 1\n  Sweet_Spot_Minimum_RPM = 1200",
					start.Run("rrspec", "show", "1").Output.Trim().Replace("\r", string.Empty));
				Assert.Equal("RoadRelay spec 1 deleted.", start.Run("rrspec", "delete", "1").Output.Trim());
				// A file of version 5.10 (a two-digit minor) is newer than 5.3 and is imported.
				string file = Path.Combine(start.DataPath, "relay510.par");
				// The CRC attribute is left empty in the text and filled in by CrcFile below;
				// without that step the import would refuse the file.
				File.WriteAllText(file, "<?xml version=\"1.0\"?>\n<RoadRelaySpecDB CRC=\"\" Version=\"5.10.0.0\">\n<Spec><Info SpecID=\"1\" Title=\"Old\" Version=\"5.10.0.0\" AppId=\"RoadRelay4\" DriverIdAntiTheftPassword=\"\" />"
					+ "<ParameterList><TemplateStructure SystemID=\"930\" SystemName=\"Sweet_Spot_Minimum_RPM\" Value=\"1500\" /></ParameterList></Spec>\n</RoadRelaySpecDB>");
				new SecurityService().CrcFile(file, "RoadRelaySpecDB");
				// A RoadRelay import reports the imported title and its result.
				Assert.Equal("Old: Success", start.Run("rrspec", "import", file).Output.Trim());
			}
		}

		/// <summary>The US gearing model goes through the regional surrogates and back.</summary>
		[Fact]
		public void GearingSpecIsSavedLoadedExportedImportedAndDeleted()
		{
			using (StartFixture start = new StartFixture())
			{
				// Arguments in order: title, engine, horsepower, torque, weight and speed.
				Assert.Equal("Gearing spec saved: Haul", start.Run("gearingspec", "save", "Haul", "ISX15", "450", "1650", "80000", "65").Output.Trim());
				Assert.Equal("1\tHaul\tUS_Canada\t9.1.0.24", start.Run("gearingspec", "list").Output.Trim());
				Assert.Equal("Haul\tISX15\t450 hp\t1650 lb-ft\t9.1.0.24", start.Run("gearingspec", "show", "1").Output.Trim());
				string file = Path.Combine(start.DataPath, "haul.par");
				Assert.Equal("Specs exported to " + file, UnderXvfb(start, "gearingspec export 1 \"" + file + "\""));
				// The import adds a second copy with id 2, so deleting spec 1 still leaves one
				// spec in the list.
				Assert.Equal("Haul: Success", start.Run("gearingspec", "import", file).Output.Trim());
				Assert.Equal("Gearing spec 1 deleted.", start.Run("gearingspec", "delete", "1").Output.Trim());
				Assert.Equal("2\tHaul\tUS_Canada\t9.1.0.24", start.Run("gearingspec", "list").Output.Trim());
			}
		}

		/// <summary>spec set and rrspec set: a value goes through EvaluateDependency (switching the feature on shows the
		/// parameter depending on it) and is stored; a value it refuses gives its message and leaves the spec as it was.</summary>
		[Fact]
		public void ASetValueIsStoredAndARefusedOneLeavesTheSpecAsItWas()
		{
			using (StartFixture start = new StartFixture())
			{
				PutInTemplate(start);
				PutInRoadRelayTemplate(start);
				start.Run(new[] { "spec", "new", "Fleet" }.Concat(Answers).ToArray());
				// The two assignments are applied in order, so the switch is on before the speed
				// that depends on it is set.
				Assert.Contains("  Prog_Shift_Max_Vehicle_Speed = 70\n", start.Run("spec", "set", "1", "Idle_Shutdown_Enable=1", "Prog_Shift_Max_Vehicle_Speed=70").Output);
				var refused = start.Run("spec", "set", "1", "Prog_Shift_Max_Vehicle_Speed=90");
				Assert.Equal(1, refused.Code);
				// The message spells out the parameter name with spaces and gives the 30 to 80
				// range from EcmConfig.
				Assert.Equal("Prog_Shift_Max_Vehicle_Speed: Prog Shift Max Vehicle Speed must be between 30 and 80.", refused.Output.Trim());
				// The refused 90 is not stored; the earlier value 70 is still there.
				Assert.Contains("  Prog_Shift_Max_Vehicle_Speed = 70 (hidden)", start.Run("spec", "show", "1").Output);

				start.Run("rrspec", "new", "Relay", "4");
				Assert.Contains("  Sweet_Spot_Minimum_RPM = 1500", start.Run("rrspec", "set", "1", "Sweet_Spot_Minimum_RPM=1500").Output);
				// 4000 is above the 0 to 3000 maximum, so it is refused with exit code 1 and the
				// spec keeps 1500.
				Assert.Equal(1, start.Run("rrspec", "set", "1", "Sweet_Spot_Minimum_RPM=4000").Code);
				Assert.Contains("  Sweet_Spot_Minimum_RPM = 1500", start.Run("rrspec", "show", "1").Output);
				// A time setting whose maximum is the no-limit marker -2 takes any value.
				Sql(start, "PowerSpec_Program_Data.sdf", "INSERT INTO RoadRelaySpecTemplates VALUES ('Short_Stop_Time', 928, 'Text_Field', 'Power_Up_Banner', 3, 'TRUE', 'TRUE', '60', '60', 0)");
				Sql(start, "EcmConfig.sdf", "INSERT INTO SystemNameMap (System_Name, System_Name_ID, Token_Number) VALUES ('Short_Stop_Time', 928, 15)",
					"INSERT INTO RoadRelay4ParameterConfig (Ecm_System_Name, System_Name_ID, Min, Max, Type, Unit_Name) VALUES ('Short_Stop_Time', 928, 0, -2, 64, 0)");
				start.Run("rrspec", "new", "Timed", "4");
				// 600 is accepted although the stored maximum is -2.
				Assert.Contains("  Short_Stop_Time = 600", start.Run("rrspec", "set", "2", "Short_Stop_Time=600").Output);
			}
		}

		/// <summary>A QuickCheck spec of spec new is exported to Common/HotSpecs in the data folder, which sync takes to the handheld of its PCID.</summary>
		[Fact]
		public void AQuickCheckSpecGoesToItsHandheldOnTheNextSync()
		{
			using (StartFixture start = new StartFixture())
			{
				PutInTemplate(start);
				// qc= together with expires= makes the spec a QuickCheck spec.
				start.Run(new[] { "spec", "new", "Fleet", "qc=12345678", "expires=2099-12-31" }.Concat(Answers).ToArray());
				// The registry file describes the handheld: its DeviceID carries the same number
				// as qc=, and FeatureSpecDB is where sync puts specs on the device.
				File.WriteAllText(Path.Combine(start.DataPath, "Handheld.reg"), "[HKEY_LOCAL_MACHINE\\Software\\Torlalor\\QC5100]\nFeatureSpecDB=\\eMMC\\FeatureSpecs\nReports=\\eMMC\\Reports\\\nDeviceID=QC12345678\n");
				// The device's storage root; sync creates the FeatureSpecs folder beneath it.
				Directory.CreateDirectory(Path.Combine(start.DataPath, "Handheld", "eMMC"));
				Assert.Contains("1 file(s) to the device", start.Run("sync").Output);
				// The spec arrives on the device as a file named after its title.
				Assert.True(File.Exists(Path.Combine(start.DataPath, "Handheld", "eMMC", "FeatureSpecs", "Fleet.par")));
			}
		}

		/// <summary>A missing id or answer gets the start's own message; a command given wrongly its usage.</summary>
		[Fact]
		public void AMissingIdIsNamed()
		{
			using (StartFixture start = new StartFixture())
			{
				Assert.Equal("No spec 1.", start.Run("spec", "show", "1").Output.Trim());
				Assert.Equal("No spec 1.", start.Run("spec", "pcid", "add", "1", "PC1").Output.Trim());
				Assert.Equal("No gearing spec 1.", start.Run("gearingspec", "show", "1").Output.Trim());
				// The comparison fails on the first id before any PDF is written.
				Assert.Equal("No gearing spec 1.", start.Run("report", "gearing", "compare", "1,2", Path.Combine(start.DataPath, "c.pdf")).Output.Trim());
				// An East_Asia gearing save asks for application= before anything else.
				Assert.StartsWith("The answer application= is missing.", start.Run("--market", "East_Asia", "gearingspec", "save", "X", "weight=40").Output);
				var wrong = start.Run("rrspec", "new", "X");
				Assert.Equal(1, wrong.Code);
				Assert.StartsWith("Usage: rrspec new TITLE 4|5", wrong.Output);
			}
		}

		/// <summary>
		/// PCIDs are registered with a description and a version, and must be removed with that
		/// version.
		/// </summary>
		[Fact]
		public void PcidRegisterAddsListsAndRemoves()
		{
			using (StartFixture start = new StartFixture())
			{
				Assert.Equal("PCID PC7 registered.", start.Run("pcid", "add", "PC7", "desk", "9.1").Output.Trim());
				Assert.Equal("PC7\tdesk\t9.1", start.Run("pcid", "list").Output.Trim());
				Assert.Equal("PCID PC7 removed.", start.Run("pcid", "remove", "PC7", "9.1").Output.Trim());
				// Removing the same PCID a second time is reported rather than failing quietly.
				Assert.Equal("PCID PC7 is not registered.", start.Run("pcid", "remove", "PC7", "9.1").Output.Trim());
			}
		}

		/// <summary>
		/// Arguments in order are gear, gear-down ratio, rear axle ratio, tire value, speed and
		/// RPM; the first run yields the three lines of figures.
		/// </summary>
		[Fact]
		public void GeardownGivesTheFiguresAndRefusesAValueOutOfRange()
		{
			using (StartFixture start = new StartFixture())
			{
				Assert.Equal("gear-down speeds: low 41, high 64\nlight load RPM: top gear 1212.9, gear-down 1637.4\nheavy load RPM: top gear 1893.3, gear-down 2556",
					start.Run("geardown", "1", "1.35", "3.55", "500", "65", "1200").Output.Trim().Replace("\r", string.Empty));
				// A rear axle ratio of 1 lies outside the 2 to 16 range, so the run exits with
				// code 1 and names Rear_Axle_Ratio.
				var refused = start.Run("geardown", "1", "1.35", "1", "500", "65", "1200");
				Assert.Equal(1, refused.Code);
				Assert.Equal("Rear_Axle_Ratio: The value must be between 2 - 16", refused.Output.Trim());
				GeardownInputStrcture input = new GeardownInputStrcture(string.Empty);
				// SetValue takes the value boxed as object and stores it in the field chosen by
				// the input type; the TransmissionType property then returns it.
				input.SetValue(Geardown_Input_Type.Transmission_Type, (object)Transmission_Type.Automatic);
				Assert.Equal(Transmission_Type.Automatic, input.TransmissionType);
			}
		}
	}
}
