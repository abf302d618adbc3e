/*
 * Tests the gearing calculations through the command line. Rows is the reference data each test
 * seeds with ProfileTests.Seed; Us builds the US argument list for one weight and Metric converts
 * it to metric answers. Chassis holds the vehicle arguments the China and Brazil runs share. Most
 * tests seed, run and match output lines, while one calls GearingCalculator and its performance
 * data directly.
 */
using System.Collections.Generic;
using System.Linq;

using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class GearingTests
	{
		/// <summary>
		/// Reference rows: one axle, tire, transmission, and engine rating with its torque curve;
		/// one X15 gearing rule; China and Brazil ratings with their curves; and the US mappings
		/// through which lists and profiles find X15_Efficiency.
		/// </summary>
		internal static readonly string[] Rows =
		{
			"INSERT INTO Axle_Manufacturers VALUES('Meritor')",
			"INSERT INTO Axle_Model VALUES('Meritor','RT-40-145','40','Tandem','3.36,3.55,3.73,')",
			"INSERT INTO Tire_Manufacturers VALUES('Michelin')",
			"INSERT INTO Tire_Sizes VALUES('Michelin','XDA','502','22.5','STD','11R22.5',1)",
			"INSERT INTO Trans_Manufacturers VALUES('Eaton')",
			"INSERT INTO Trans_Ratios VALUES('Eaton','FRO-16210C','Manual','R','10','1.00','14.8','0.74',0.002,4,0.0002,0.00001,'1,1,1')",
			"INSERT INTO Engine_Fuel_Rating VALUES('X15-2017',450,NULL,1650,1800,'FR1',1000,'1000')",
			"INSERT INTO Engine_RPM_Torque VALUES('FR1','1000,1650|1200,1650|1400,1600|1600,1500|1800,1300|')",
			"INSERT INTO X15_Efficiency_Series_Gearing VALUES(1,'X15_2017_Efficiency','<,90000,','ANY','ANY','ANY','ANY','ANY','ANY','ANY','LNH','','INT','1000','1700','1100','1600','1050,1250','1150,1350','1250,1450','1350,1550','')",
			"INSERT INTO China_Engine_Fuel_Rating VALUES('ISL8.9','ISL8.9_NS5',375,1106,'CFR1')",
			"INSERT INTO China_Engine_RPM_Torque VALUES('CFR1','1000,1100|1200,1100|1400,1050|1600,1000|1800,900|2100,700')",
			"INSERT INTO Brazil_Engine_Fuel_Rating VALUES('ISL8.9',375,1111,'BFR1',NULL)",
			"INSERT INTO Brazil_Engine_RPM_Torque VALUES('BFR1','1000,1100|1200,1100|1400,1050|1600,1000|1800,900|2100,700')",
			"INSERT INTO Master_Markets VALUES(1,'US_Canada')",
			"INSERT INTO Master_EngineTypes VALUES(1,'X15_Efficiency')",
			"INSERT INTO Master_ApplicationTypes VALUES(1,'US_LineHaulTruckload')",
			"INSERT INTO Master_EmissionTypes VALUES(1,'EPA2017')",
			"INSERT INTO EngineMarketMapping_Gearing VALUES(1,1,1,1)",
			"INSERT INTO EngineApplicationMapping_Gearing VALUES(1,1)",
			"INSERT INTO EngineEmissionMapping_Gearing VALUES(1,1)",
		};

		/// <summary>
		/// The US command line for one weight in thousands of pounds, so 80 is 80,000 lb. The only
		/// gearing rule carries '&lt;,90000,' in its weight field, so 80 matches it and 95 does
		/// not.
		/// </summary>
		internal static string[] Us(string weight)
		{
			return new[] { "--market", "US_Canada", "gearing", "us", "application=US_LineHaulTruckload", "engine=X15_Efficiency", "emission=EPA2017", "driveline=Manual",
				"cab=ModernFront", "sleeper=MidRoof", "trailer=EnclosedVan", "hp=450", "torque=1650", "weight=" + weight, "speed=65", "gauge=FuelEconomy",
				"roads=80,10,10,0", "transmission=Eaton,FRO-16210C", "axle=2.64", "tire=502" };
		}

		/// <summary>The answers of Us in metric: 1650 lb-ft, 80000 lb, 65 mph and 502 revolutions per mile.</summary>
		private static string[] Metric(string[] us)
		{
			// Puts --metric first and swaps each English answer for its metric value. 1650 lb-ft ×
			// 1.3558 ≈ 2237 N-m; 80,000 lb × 0.45359 ≈ 36,287 kg, given as 36.287; 65 mph ×
			// 1.609344 ≈ 104.607 km/h; 502 / 1.609344 ≈ 311.93 revolutions per km.
			return new[] { "--metric" }.Concat(us).Select(a => a == "torque=1650" ? "torque=2237" : a == "weight=80" ? "weight=36.287" : a == "speed=65" ? "speed=104.607" : a == "tire=502" ? "tire=311.93" : a).ToArray();
		}

		/// <summary>
		/// Vehicle arguments shared by the China and Brazil runs, including twelve transmission
		/// ratios and a 3.7 axle.
		/// </summary>
		internal static readonly string[] Chassis = { "cab=FlatRoof", "topography=Plain", "surface=Highway", "engine=ISL8.9", "hp=375", "torque=1500", "speed=80", "gauge=Balanced", "ratios=0.78,1.0,1.2,1.5,1.9,2.4,3.0,4.0,5.5,7.5,10,12.5", "axle=3.7", "tire=0.5" };

		[Fact]
		public void UsGearingGivesRpmsGradesRecommendationAndPerformance()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, Rows);
				var run = start.Run(Us("80"));
				Assert.Equal(0, run.Code);
				// rpm = mph x top gear x axle x revolutions per mile / 60; startability from the start torque and first gear.
				Assert.Contains("RPM at 55 mph: 1215", run.Output);
				// With the seeded transmission's 1.00 top gear, 65 × 1.00 × 2.64 × 502 / 60 ≈
				// 1435.7, shown as 1436, and 55 mph gives 1214.8, shown as 1215.
				Assert.Contains("RPM at 65 mph: 1436", run.Output);
				Assert.Contains("Startability: 23 %", run.Output);
				Assert.Contains("Grade at cruise speed: 1.33 %", run.Output);
				Assert.Contains("Recommendation: MaxFuelEconomy: engine speed 1050 - 1250 rpm", run.Output);
				Assert.Contains("Top gear: Top gear: 1.48 % grade at 65 mph.", run.Output);
			}
		}

		[Fact]
		public void MetricUsGearingGivesTheFiguresOfTheSameVehicleInEnglishUnits()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, Rows);
				var run = start.Run(Metric(Us("80")));
				Assert.Equal(0, run.Code);
				// The same rpms appear under km/h labels. 55 mph is 88.5 km/h, shown as 88, and 65
				// mph is 104.6, shown as 104, while the top-gear line shows 105.
				Assert.Contains("RPM at 88 km/h: 1215", run.Output);
				Assert.Contains("RPM at 104 km/h: 1436", run.Output);
				Assert.Contains("Startability: 23 %", run.Output);
				Assert.Contains("Grade at cruise speed: 1.33 %", run.Output);
				Assert.Contains("Recommendation: MaxFuelEconomy: engine speed 1050 - 1250 rpm at cruise speed (km/h)", run.Output);
				Assert.Contains("Top gear: Top gear: 1.48 % grade at 105 km/h.", run.Output);
			}
		}

		[Fact]
		public void MetricUsGearingTakesTheEnginesDefaultStartTorqueAsTheEnglishRunDoes()
		{
			using (StartFixture start = new StartFixture())
			{
				// L9 and X12 ratings whose Start_Torque is -1: the engine's default start torque (500 and 1000 lb-ft).
				ProfileTests.Seed(start, Rows.Concat(new[] { "L9", "X12" }.SelectMany(e => new[]
				{
					"INSERT INTO Engine_Fuel_Rating VALUES('" + e + "-2017',450,NULL,1650,1800,'FR" + e + "',-1,'1000')",
					"INSERT INTO Engine_RPM_Torque VALUES('FR" + e + "','1000,1650|1200,1650|1400,1600|1600,1500|1800,1300|')",
					"INSERT INTO " + e + "_2017_Gearing VALUES(1,'" + e + "_2017','<,90000,','ANY','ANY','ANY','ANY','ANY','ANY','ANY','LNH','','INT','1000','1700','1100','1600','1050,1250','1150,1350','1250,1450','1350,1550','')",
				})));
				// Each pair is an engine and the startability its default start torque gives. The
				// English run's startability and grade lines must equal the metric run's, line for
				// line.
				foreach (string[] engine in new[] { new[] { "L9", "11" }, new[] { "X12", "23" } })
				{
					string[] english = Us("80").Select(a => a == "engine=X15_Efficiency" ? "engine=" + engine[0] : a).ToArray();
					string[] englishRun = start.Run(english).Output.Split('\n').Where(l => l.StartsWith("Startability") || l.StartsWith("Grade")).ToArray();
					Assert.Contains("Startability: " + engine[1] + " %", englishRun[0]);
					Assert.Equal(englishRun, start.Run(Metric(english)).Output.Split('\n').Where(l => l.StartsWith("Startability") || l.StartsWith("Grade")).ToArray());
				}
			}
		}

		[Fact]
		public void UsProfileThatMatchesNoRuleGivesTheNoRecommendationMessage()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, Rows);
				// 95 falls outside the rule's weight band. The mappings name only X15_Efficiency,
				// so plain X15 also gets the message.
				Assert.Contains("No gearing recommendation is available for this profile.", start.Run(Us("95")).Output);
				var run = start.Run(Us("80").Select(a => a == "engine=X15_Efficiency" ? "engine=X15" : a).ToArray());
				Assert.Contains("No gearing recommendation is available for this profile.", run.Output);
			}
		}

		[Fact]
		public void ChinaGearingGivesChecksAndThePerSpeedTable()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, Rows);
				var run = start.Run(new[] { "--market", "East_Asia", "gearing", "china", "application=LORVATRO_TractorFlatbed", "emission=NS5", "weight=49", "maxspeed=100" }.Concat(Chassis).ToArray());
				Assert.Equal(0, run.Code);
				// 1234 rpm at cruise lies below the 1400 - 1800 band, so that check is False,
				// while the 25.63 % first-gear grade clears 20 %.
				Assert.Contains("RPM at cruise: 1234 (1400 - 1800 rpm): False", run.Output);
				Assert.Contains("Grade in first gear: 25.63 % (20%): True", run.Output);
				Assert.Contains("60 | 0.5 | 1178 | 1492 | 1 | 1.27 | Pass | Pass", run.Output);
				// A stockade with cover climbs its balanced first-gear grade, the second of 20, 25 and 30 %.
				run = start.Run(new[] { "--market", "East_Asia", "gearing", "china", "application=LORVATRO_StraightTruckStockadeWithCover", "emission=NS5", "weight=49", "maxspeed=100" }.Concat(Chassis).ToArray());
				Assert.Contains("Grade in first gear: 25.63 % (20%): True", run.Output);
				// A van's balanced first-gear grade, 30 %, lies between its fuel-economy 25 % and performance 35 %.
				run = start.Run(new[] { "--market", "East_Asia", "gearing", "china", "application=LORVATRO_Van", "emission=NS5", "weight=49", "maxspeed=100" }.Concat(Chassis).ToArray());
				Assert.Contains("Grade in first gear: 25.64 % (25%): False", run.Output);
			}
		}

		[Fact]
		public void BrazilGearingGivesChecksAndThePerSpeedTable()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, Rows);
				var run = start.Run(new[] { "--market", "South_America", "gearing", "brazil", "application=BrazilApp_GeneralCargo", "weight=45", "nominalspeed=90" }.Concat(Chassis).ToArray());
				Assert.Equal(0, run.Code);
				Assert.Contains("Startability: 31 % (25%): True", run.Output);
				Assert.Contains("Grade for the road: 4.46 % (3%): True", run.Output);
				// The per-speed table: engine speed and torque of each ratio whose engine speed is within the curve.
				Assert.Contains("60 | 0.5 | 1178 | 1485 | 1 | 1.68 | Pass | Pass", run.Output);
				Assert.Contains("60 | 0.5 | 1414 | 1413.24 | 1 | 2.03 | Pass | Pass", run.Output);
			}
		}

		[Fact]
		public void ChinaMatchingGivesTheRequiredPowerAndTheMatchingRatingsBrazilThePower()
		{
			using (StartFixture start = new StartFixture())
			{
				// A weak rating of the same engine, which cannot climb the road's grade.
				ProfileTests.Seed(start, Rows.Concat(new[] { "INSERT INTO China_Engine_Fuel_Rating VALUES('ISL8.9','ISL8.9_NS5',150,150,'CFR2')", "INSERT INTO China_Engine_RPM_Torque VALUES('CFR2','1000,120|1400,150|1800,120|2100,100')" }));
				// The match runs without engine, power or torque answers and with axle 5 in place
				// of 3.7.
				var vehicle = Chassis.Where(a => !a.StartsWith("engine=") && !a.StartsWith("hp=") && !a.StartsWith("torque=")).Select(a => a == "axle=3.7" ? "axle=5" : a);
				var run = start.Run(new[] { "--market", "East_Asia", "gearing", "china", "match", "application=LORVATRO_TractorFlatbed", "emission=NS5", "weight=49", "maxspeed=100" }.Concat(vehicle).ToArray());
				Assert.Equal(0, run.Code);
				// With the application's rolling factor (0.006 for a flatbed tractor): 80.1 kW of rolling at 100 km/h.
				Assert.Contains("Required power: 284.6 kW", run.Output);
				// Only the 375 hp rating is listed, and the added 150 hp rating is left out.
				Assert.Contains("Match: ISL8.9 NS5 375 hp 1500 N-m", run.Output);
				Assert.DoesNotContain("150 hp", run.Output);
				run = start.Run(new[] { "--market", "South_America", "gearing", "brazil", "match", "application=BrazilApp_GeneralCargo", "weight=45", "nominalspeed=90" }.Concat(vehicle).ToArray());
				// The Brazil match prints the required power and nothing else.
				Assert.Equal("Required power: 243 kW", run.Output.Trim());
			}
		}

		[Fact]
		public void EquipmentListsManufacturersAndRatiosOrSizes()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, Rows);
				// The axle range 3.36-3.73 is the smallest and largest value of its ratio list,
				// which ends in a comma.
				Assert.Contains("Meritor | RT-40-145 | 40/Tandem | 3.36-3.73 | 3.36,3.55,3.73", start.Run("equipment", "axle").Output);
				Assert.Contains("Michelin | XDA | 502 | 22.5 STD | 11R22.5 | 1", start.Run("equipment", "tire").Output);
				Assert.Contains("Eaton | FRO-16210C | 1.00 | 14.8 | 10 | 0.74", start.Run("equipment", "transmission", "Eaton").Output);
			}
		}

		[Fact]
		public void CalculatorInputThatIsNotAWholeNumberFailsTheCalculation()
		{
			using (StartFixture start = new StartFixture())
			{
				start.Run("help");
				// The tire answer 502.5 is not a whole number, so validation returns
				// CalculationFailed.
				List<QuestionInfo> questions = new List<QuestionInfo> { new QuestionInfo(CalculationId.Tire_Size, "Tire", "rev/mi", typeof(string), "502.5", 0, 0, false, true, string.Empty) };
				Assert.Equal(CalculatorErrorCode.CalculationFailed, new GearingCalculator().ValidateInputs(questions, new List<AnswerInfo>()));
				// The metric weight bands are in 1000 kg: the top one of the 110,000 lb scale ends at 50.
				double min = 0, max = 0;
				GearingCalculator.GetMinMaxMetric(null, "Over 36,000", ref min, ref max);
				Assert.Equal(50, max);
				// The speed a setup holds takes its looked-up drag: the lower drag of cab 1 gives a higher speed.
				var performance = new GearingCalculator.GearingCalculatorPerformanceData(USEngines.USEnginesType.Isx15, "US_LineHaulTruckload", false, 502, 1, 1.26, 2.64, 1650, 450, 80000, 10, 65,
					ProfileManagement.GearingCategory.LineHaul, new Dictionary<string, double> { { "0-2-0", 0.5928 }, { "1-2-0", 0.5472 } }, new Dictionary<string, double>(), USEmission.USEmissionType.EPA2013, "FR1", 1800, 0) { Sleeper = 2 };
				double dayCab = performance.CalculateSpeed(1, 1);
				performance.CabStyle = 1;
				Assert.True(performance.CalculateSpeed(1, 1) > dayCab);
			}
		}

		[Fact]
		public void MarketListsFollowTheChosenMarket()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, Rows);
				var run = start.Run("--market", "US_Canada", "lists", "X15_Efficiency");
				Assert.Contains("Applications: US_LineHaulTruckload", run.Output);
				Assert.Contains("Engines: X15_Efficiency", run.Output);
				Assert.Contains("Emissions: EPA2017", run.Output);
				// Mexico has no market mapping, so its applications line is empty. Removing \r
				// lets the check hold for either line ending.
				Assert.Contains("Applications: \n", start.Run("--market", "Mexico", "lists").Output.Replace("\r", string.Empty));
			}
		}
	}
}
