/*
 * Runs "report gearing" with its output going to gearing.pdf in the fixture's data path, then
 * checks the text read back from that file. Reference data comes from GearingTests.Rows through
 * ProfileTests.Seed, and the profile arguments are reused from GearingTests.Us and
 * GearingTests.Chassis. Stored specs are saved with gearingspec before the compare reports select
 * them. The last test builds a compare report directly between ReportManager's Init and Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.ReportManager;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>The gearing reports of part 003 over part 012's assessment and part 005's stored gearing specs.</summary>
	public class GearingReportTests
	{
		private static string Report(StartFixture start, string market, params string[] args)
		{
			// The literal "FILE" in args is replaced by this path. The run must exit 0, and the
			// written file is then read back as text for the assertions.
			string file = Path.Combine(start.DataPath, "gearing.pdf");
			var run = start.Run(new[] { "--market", market, "report", "gearing" }.Concat(args.Select(a => a == "FILE" ? file : a)).ToArray());
			Assert.Equal(0, run.Code);
			return File.ReadAllText(file);
		}

		[Fact]
		public void UsGearingSummaryReportHoldsProfileRecommendationAndResults()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, GearingTests.Rows);
				// Skip(4) drops --market, US_Canada, gearing and us, leaving the profile arguments
				// that follow the report's own.
				string[] assessment = GearingTests.Us("80").Skip(4).ToArray();
				string text = Report(start, "US_Canada", new[] { "us", "FILE", "title=Line haul" }.Concat(assessment).ToArray());
				Assert.Contains("Gearing Recommendation SummaryLine haul", text);
				Assert.Matches(@"\n1 +MaxFuelEconomy: engine speed 1050 - 1250 rpm", text);
				Assert.Matches(@"\nRPM65 +1436\r?\n", text);
				Assert.Matches(@"\nStartability +23\r?\n", text);
				// The short report (PSReports.xml layout): profile and inputs, no results.
				text = Report(start, "US_Canada", new[] { "us", "short", "FILE" }.Concat(assessment).ToArray());
				Assert.Matches(@"\nUSNumber Of Gears +10\r?\n", text);
				Assert.DoesNotContain("RPM65", text);
			}
		}

		[Fact]
		public void ChinaGearingSummaryReportGivesRequiredCalculatedAndStatus()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, GearingTests.Rows);
				string text = Report(start, "East_Asia", new[] { "china", "FILE", "application=LORVATRO_TractorFlatbed", "emission=NS5", "weight=49", "maxspeed=100" }.Concat(GearingTests.Chassis).ToArray());
				Assert.Matches(@"\nRPMINT +1234 +1400 - 1800 rpm +Fail\r?\n", text);
				Assert.Matches(@"\nGrade At First Gear +25.63 +20% +Pass\r?\n", text);
			}
		}

		[Fact]
		public void GearingSpecCompareReportSetsTwoStoredSpecsSideBySide()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, GearingTests.Rows);
				// "1,2" below selects both saved specs, and the report columns follow that order:
				// Haul, then Regional.
				start.Run("gearingspec", "save", "Haul", "X15_Efficiency", "450", "1650", "80", "65");
				start.Run("gearingspec", "save", "Regional", "X15_Efficiency", "450", "1650", "60", "55");
				string text = Report(start, "US_Canada", "compare", "1,2", "FILE");
				Assert.Contains("Vehicle Gearing Compare Spec Report", text);
				Assert.Matches(@"\nGearing Spec +Haul +Regional\r?\n", text);
				Assert.Matches(@"\nCruiseSpeed +65 mph +55 mph\r?\n", text);
			}
		}

		[Fact]
		public void ChinaGearingSpecCompareReportAssessesBothStoredSpecs()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, GearingTests.Rows);
				foreach (string weight in new[] { "49", "40" })
				{
					// Two China specs that differ only in weight. The lighter 40 climbs more in
					// first gear, 32.1 against 25.63.
					start.Run(new[] { "--market", "East_Asia", "gearingspec", "save", "T" + weight, "application=LORVATRO_TractorFlatbed", "emission=NS5", "weight=" + weight, "maxspeed=100" }.Concat(GearingTests.Chassis).ToArray());
				}
				string text = Report(start, "East_Asia", "compare", "1,2", "FILE");
				Assert.Matches(@"\nGearing Spec +T49 +T40\r?\n", text);
				Assert.Matches(@"\nGrade At First Gear +25.63 +32.1\r?\n", text);
				// The road's grade and the assessment as "report gearing china" gives them for T49 (1.28, Assesment 07).
				Assert.Matches(@"\nGrade Ability For Road ORTopo +1.28 +[\d.]+\r?\n(.*\n)*? +Assesment 07 +Assesment \d+", text);
			}
		}

		[Fact]
		public void TripCompareReportOfTwoVehiclesOfOneNameIsNotMadeFromPartOfThem()
		{
			using (StartFixture start = new StartFixture())
			{
				foreach (string esn in new[] { "11112222", "33334444" })
				{
					// Two vehicles share the name Truck1 but have different serial numbers.
					start.Run("fleet", "add-vehicle", "1", "Truck1", esn);
				}
				// ReportManager is initialised on the fixture's data path, and the finally block
				// disposes it even when the assertion fails.
				ReportManager.ReportManager.Instance.Init(start.DataPath);
				try
				{
					var parameters = new ObservableCollection<TripTemplateParameter> { new TripTemplateParameter(SystemName.SYSTEM_TRIP_DISTANCE, "Dist") };
					// With an empty trip list, building the compare report for ids 1 and 2 throws
					// ArgumentException.
					Assert.Throws<ArgumentException>(() => new FormatCompareReport("1,2", parameters, new List<Trip>(), "Dist", true));
				}
				finally
				{
					ReportManager.ReportManager.Instance.Dispose();
				}
			}
		}
	}
}
