/*
 * Drives the program end to end through StartFixture to check report fixes: aftertreatment soot
 * and regeneration records, trip exports, deleting fleets that still hold sub-fleets, the version
 * in report footers, trip parameter labels, and the refusal of template names that are not trip
 * parameters. Each test builds a fresh fixture, runs commands as command-line arguments, and
 * checks the exit code, the console output or the text of the written files. Report tests first
 * run "report read" so the module's data is stored before any "make" or "export" uses record 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>Aftertreatment records, trip exports, fleet delete, the report version, parameter labels and trip template names, from the start.</summary>
	public class ReportFixTests
	{
		/// <summary>A module (EngineReportTests.Core2) holding a trip distance of 100 mi (TDistance) and the rows given.</summary>
		private static StartFixture TripModule(string lines, params string[] rows)
		{
			// The stored 160.9344 is in kilometres: 160.9344 / 1.609344 = 100, which is why the
			// reports expect "100.0 mi". The distance row is appended after the caller's rows, so
			// callers pass only their own.
			return EngineReportTests.Core2("_Trip_Distance " + EngineReportTests.Hex(160.9344) + "\n" + lines,
				rows.Concat(new[] { "('_Trip_Distance', 947, 8, 1, 0, 0, 0, 128, 8, 4, 1, '')" }).ToArray());
		}

		[Fact]
		public void AftertreatmentReportShowsTheSootLoadRecord()
		{
			// One entry of 006's record 1389: run time 3600 s, its date, DOC in/out and DPF out temperatures (C), DPF delta P, status Medium.
			byte[] record = BitConverter.GetBytes(3600.0).Concat(Encoding.ASCII.GetBytes("010226030405"))
				.Concat(new[] { 450f, 480f, 510f, 2.5f }.SelectMany(BitConverter.GetBytes)).Concat(BitConverter.GetBytes(2)).Concat(new byte[16]).ToArray();
			// The record's bytes are an 8-byte run time, a 12-character date, four 4-byte floats,
			// a 4-byte status and 16 zero bytes. They are written as one dash-free hex string on
			// the record's image line.
			using (StartFixture start = EngineReportTests.Core2("_Aftertreatment_History_Max_Soot_Load_Record " + BitConverter.ToString(record).Replace("-", string.Empty) + "\n",
				"('_Aftertreatment_History_Max_Soot_Load_Record', 1389, 40, 1, 0, 0, 0, 512, 10, 0, 0, '')"))
			{
				// The read must come first, because it stores the record that "make aftertreatment
				// 1" formats below.
				Assert.Contains("aftertreatment stored", start.Run("report", "read").Output);
				string file = Path.Combine(start.DataPath, "aft.txt");
				// With --metric the temperatures appear as stored (450, 480, 510).
				Assert.Equal(0, start.Run("--metric", "report", "make", "aftertreatment", "1", file, "text").Code);
				// The 3600 s run time is shown as hours:minutes:seconds, so it prints as 1:0:0.
				Assert.Matches(@"1:0:0\s+-\s+-\s+Medium\s+450\s+480\s+510\s+2\.5", File.ReadAllText(file));
			}
		}

		[Fact]
		public void AftertreatmentReportShowsTheRegenerationSpreadAndTheResetApplied()
		{
			// 006's records 1390 and 1391: ten entries each, the empty ones of run time 0 with the unset clock (12/31/84).
			Func<double, int, byte[], byte[]> entry = (runTime, length, values) => BitConverter.GetBytes(runTime)
				.Concat(Encoding.ASCII.GetBytes(runTime > 0 ? "010226030405" : "123184000000")).Concat(values).Concat(new byte[length - 20 - values.Length]).ToArray();
			// Each regeneration entry carries two 4-byte ints (2 and 1) and four floats, of which
			// only DOC in varies. That makes 8 + 12 + 24 = 44 bytes, so entry() adds no padding.
			Func<float, byte[]> regeneration = docIn => BitConverter.GetBytes(2).Concat(BitConverter.GetBytes(1)).Concat(new[] { docIn, 480f, 510f, 2.5f }.SelectMany(BitConverter.GetBytes)).ToArray();
			// Two filled entries are followed by eight empty ones: 10 × 44 = 440 bytes, the length
			// in the log's config row.
			byte[] log = entry(3600, 44, regeneration(300)).Concat(entry(7200, 44, regeneration(310))).Concat(Enumerable.Range(0, 8).SelectMany(e => entry(0, 44, new byte[0]))).ToArray();
			// One maintenance entry with status 2 is followed by nine empty ones. Each entry is 8
			// + 12 + 4 bytes padded to 24, so 10 × 24 = 240, the length in its config row.
			byte[] maintenance = entry(3600, 24, BitConverter.GetBytes(2)).Concat(Enumerable.Range(0, 9).SelectMany(e => entry(0, 24, new byte[0]))).ToArray();
			using (StartFixture start = EngineReportTests.Core2("_Aftertreatment_History_Regeneration_Log " + BitConverter.ToString(log).Replace("-", string.Empty)
				+ "\n_AFT_Maintenance_Log " + BitConverter.ToString(maintenance).Replace("-", string.Empty) + "\n",
				"('_Aftertreatment_History_Regeneration_Log', 1390, 440, 1, 0, 0, 0, 512, 10, 0, 0, '')", "('_AFT_Maintenance_Log', 1391, 240, 1, 0, 0, 0, 512, 10, 0, 0, '')"))
			{
				Assert.Contains("aftertreatment stored", start.Run("report", "read").Output);
				string file = Path.Combine(start.DataPath, "aft.txt");
				// The Std Dev row takes the population form: the mean is 305, the deviations are
				// ±5, the variance is 25 and the root is 5. The other columns hold equal values in
				// both entries, so they show 0.
				Assert.Equal(0, start.Run("--metric", "report", "make", "aftertreatment", "1", file, "text").Code);
				// The spread of DOC in 300 and 310 is 5; the maintenance entry's reset (status 2) is Ash Load.
				Assert.Matches(@"Std Dev\s+-\s+-\s+-\s+5\s+0\s+0\s+0", File.ReadAllText(file));
				// The reset is listed under the maintenance entry's 3600 s run time, printed as
				// 1:0:0.
				Assert.Matches(@"1:0:0\s+-\s+Ash Load", File.ReadAllText(file));
			}
		}

		[Fact]
		public void TripExportWritesTheTripsValues()
		{
			// With no extra lines, the module's only value is the 100 mi trip distance.
			using (StartFixture start = TripModule(string.Empty))
			{
				Assert.Contains("trips stored", start.Run("report", "read").Output);
				string folder = Directory.CreateDirectory(Path.Combine(start.DataPath, "out")).FullName;
				// The same trip is exported twice into one folder, once as text and once as PDF.
				// The count below expects two files, so each format writes a file of its own name.
				Assert.Equal(0, start.Run("report", "export", "trip", "1", folder, "Text").Code);
				Assert.Equal(0, start.Run("report", "export", "trip", "1", folder, "PDF").Code);
				Assert.Equal(2, Directory.GetFiles(folder).Length);
				// Both files, the PDF included, are read as plain text and must hold the heading
				// and the 100.0 mi distance.
				Assert.All(Directory.GetFiles(folder), f => Assert.Matches(@"Engine Trip Reset Report[\s\S]*Trip Distance\s+100\.0\s+mi", File.ReadAllText(f)));
			}
		}

		[Fact]
		public void FleetWithSubFleetsIsDeleted()
		{
			using (StartFixture start = new StartFixture())
			{
				// The same steps run on the plain fleet tree and on the "fleet rr" tree, each with
				// a company of its own.
				foreach (string rr in new[] { string.Empty, "rr" })
				{
					string[] fleet = rr.Length > 0 ? new[] { "fleet", "rr" } : new[] { "fleet" };
					start.Run(fleet.Concat(new[] { "add-company", "Acme" }).ToArray());
					start.Run(fleet.Concat(new[] { "add-fleet", "2", "North" }).ToArray());
					start.Run(fleet.Concat(new[] { "add-subfleet", "2", "Trucks" }).ToArray());
					start.Run(fleet.Concat(new[] { "add-subfleet", "2", "Vans" }).ToArray());
					// Fleet 2 holds two sub-fleets here, yet the delete must still succeed and
					// print Done.
					var deleted = start.Run(fleet.Concat(new[] { "delete", "fleet", "2" }).ToArray());
					Assert.Equal((0, "Done"), (deleted.Code, deleted.Output.Trim()));
					Assert.DoesNotContain("North", start.Run(fleet.Concat(new[] { "list" }).ToArray()).Output);
					// A second delete of the same fleet exits with 1, since the fleet no longer
					// exists.
					Assert.Equal(1, start.Run(fleet.Concat(new[] { "delete", "fleet", "2" }).ToArray()).Code);
				}
			}
		}

		[Fact]
		public void ReportFooterShowsTheProgramsVersion()
		{
			using (StartFixture start = new StartFixture())
			{
				// A template named Fuel is stored before the history report is made.
				start.Run("report", "template", "add", "Fuel", "CntPtoTime");
				string file = Path.Combine(start.DataPath, "history.txt");
				Assert.Equal(0, start.Run("report", "make", "history", "1", file, "text").Code);
				// The footer carries this fixed version string.
				Assert.Contains("PowerSpec v9.1.0.24", File.ReadAllText(file));
				// The page number sits on the right half of the footer, apart from the version.
				Assert.Matches(@"PowerSpec v9\.1\.0\.24 {2,}Page 1 of 1", File.ReadAllText(file));
			}
		}

		/// <summary>The feature report's labels: EngineReportTests.FeatureReportShowsTheModulesValuesOfTheSpecsParameters.</summary>
		[Fact]
		public void TripSummaryShowsTheParameterLabels()
		{
			using (StartFixture start = TripModule(string.Empty))
			{
				start.Run("report", "read");
				string trip = Path.Combine(start.DataPath, "trip.txt");
				Assert.Equal(0, start.Run("report", "make", "trip", "1", trip, "text").Code);
				Assert.Matches(@"Trip Distance\s+100\.0\s+mi", File.ReadAllText(trip));
				// Max Vehicle Speed is not among TripModule's values, yet the summary still lists
				// it under its label with 0.
				Assert.Matches(@"Max Vehicle Speed\s+0", File.ReadAllText(trip));
			}
		}

		[Fact]
		public void TemplateOfANameThatIsNoTripParameterIsRefused()
		{
			using (StartFixture start = new StartFixture())
			{
				var refused = start.Run("report", "template", "add", "Fuel", "CntPtoTime", "BadName", "Idle_Shutdown_Enable");
				// Both unknown names appear in one message, in the order given, and the exit code
				// is 1.
				Assert.Equal((1, "Not a trip parameter: BadName Idle_Shutdown_Enable"), (refused.Code, refused.Output.Trim()));
				// The valid CntPtoTime is not stored either: a refused add stores no template at
				// all.
				Assert.Equal(string.Empty, start.Run("report", "template", "list").Output.Trim());
			}
		}
	}
}
