/*
 * Runs the program through StartFixture against seeded databases and checks the output of its
 * profile questions, its errors for typed values, its metric conversions and its gearing classes.
 * Seed starts the program once so that its program database exists, then adds the rows that
 * EngineProfileRows yields. Each run passes a market, the word profile and Question=value answers,
 * with Answers as the shared base. The last four tests call ProfileManager, GearingProfile and
 * ProfileStructure directly, and one of them sets the static CurrentPowerTrain and restores it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;

using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class ProfileTests
	{
		/// <summary>Starts once (which creates the program database from its schema) and puts the rows in.</summary>
		internal static void Seed(StartFixture start, IEnumerable<string> statements)
		{
			// The first run creates PowerSpec_Program_Data.sdf from its schema, so the connection
			// below has a file to open; seeding again later skips nothing, because each run only
			// reads it.
			start.Run("help");
			using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "PowerSpec_Program_Data.sdf")))
			{
				connection.Open();
				foreach (string statement in statements)
				{
					// Each statement runs on its own, in the order given, so a failing statement
					// throws and stops the rows after it.
					new SqlCeCommand(statement, connection).ExecuteNonQuery();
				}
			}
		}

		/// <summary>Every question in the engine profile (sequence = id); road classes and GVW take typed values, GVW in unit Weight.</summary>
		private static IEnumerable<string> EngineProfileRows()
		{
			// These five questions take typed values; every other question is a selection.
			int[] values = { (int)QuestionId.GVW, (int)QuestionId.RoadClass_A, (int)QuestionId.RoadClass_B, (int)QuestionId.RoadClass_C, (int)QuestionId.RoadClass_D };
			// Only enum values above zero become rows, and each row uses the question id also as
			// its sequence.
			foreach (int id in Enum.GetValues(typeof(QuestionId)).Cast<int>().Where(i => i > 0))
			{
				// The third placeholder is "33" for GVW alone and NULL for every other question.
				yield return string.Format("INSERT INTO ProfileConfiguration VALUES({0},{1},NULL,0,0,100,{2},'',{0},0,'',0,NULL)", id, values.Contains(id) ? (int)DataType.Value : (int)DataType.Selection, id == (int)QuestionId.GVW ? "33" : "NULL");
			}
			yield return "INSERT INTO Engine_Emission_Mapping (EngineType, US_Canada_Seq, US_Canada) VALUES('X15', 1, 'EPA2021')";
			yield return "INSERT INTO Engine_Emission_Mapping (EngineType, US_Canada_Seq, US_Canada) VALUES('X12', 2, 'EPA2021,EPA2017')";
			// The X15 and EPA2021 enum values key the model name, the objective and the driveline
			// rows that follow.
			int engine = (int)EngineType.X15, emission = (int)EmissionType.EPA2021;
			yield return string.Format("INSERT INTO EngineEmissionToModelNameMapping_Feature VALUES({0},{1},'X15-2021')", engine, emission);
			yield return "INSERT INTO Engine_Fuel_Rating VALUES('X15-2021',450,NULL,1650,1800,'FR20001',1000,'1000')";
			yield return "INSERT INTO Engine_Fuel_Rating VALUES('X15-2021',500,NULL,1850,1800,'FR20002',1000,'1000')";
			yield return "INSERT INTO MasterOperationalObjective_Feature VALUES(1,'FuelEconomy','Fuel Economy')";
			yield return string.Format("INSERT INTO EngineEmissionToOperationalObjectiveMapping_Feature VALUES({0},{1},1,NULL)", engine, emission);
			yield return "INSERT INTO MasterDriveline_Feature VALUES(1,'Manual','Manual',1)";
			yield return "INSERT INTO MasterDriveline_Feature VALUES(2,'Endurant','Endurant',2)";
			yield return string.Format("INSERT INTO EngineEmissionToDrivelineMapping_Feature VALUES({0},{1},1,'')", engine, emission);
			yield return string.Format("INSERT INTO EngineEmissionToDrivelineMapping_Feature VALUES({0},{1},2,'')", engine, emission);
		}

		/// <summary>
		/// The road classes add up to 100 (80 + 10 + 10 + 0); GVW is left out so that each test
		/// appends its own value.
		/// </summary>
		private static readonly string[] Answers = { "Engine=X15", "Application=LineHaulTruckload", "Emission=EPA2021", "RoadClass_A=80", "RoadClass_B=10", "RoadClass_C=10", "RoadClass_D=0" };

		[Fact]
		public void ProfileShowsTheVisibleQuestionsClassAndLists()
		{
			using (StartFixture start = new StartFixture())
			{
				Seed(start, EngineProfileRows());
				// With no answers given, the engine question lists both engines of the two
				// US_Canada mapping rows.
				Assert.Contains("Engine =  [X15 | X12]", start.Run("--market", "US_Canada", "profile").Output);

				var run = start.Run(new[] { "--market", "US_Canada", "profile" }.Concat(Answers).Concat(new[] { "GVW=80" }).ToArray());
				Assert.Equal(0, run.Code);
				// The X15 maps only to EPA2021, so that is the only emission choice.
				Assert.Contains("Emission = EPA2021 [EPA2021]", run.Output);
				Assert.Contains("GVW = 80", run.Output);
				Assert.Contains("Gearing class: LNH", run.Output);
				// Both Engine_Fuel_Rating rows of model X15-2021 are listed, in horsepower order:
				// 450, 500.
				Assert.Contains("HP/torque: 450, 500", run.Output);
				Assert.Contains("Operational objective: FuelEconomy", run.Output);

				// An X12 EPA2021 rating that both horsepower queries return is listed once, and the ratings after it stay.
				Seed(start, new[] { "INSERT INTO Engine_Fuel_Rating VALUES('X12-2021-Prod',400,NULL,1450,1800,'FR20003',1000,'1000')", "INSERT INTO Engine_Fuel_Rating VALUES('X12-2021',430,NULL,1550,1800,'FR20004',1000,'1000')" });
				// Only the engine answer changes to X12; every other answer stays as in Answers.
				run = start.Run(new[] { "--market", "US_Canada", "profile" }.Concat(Answers.Select(a => a == "Engine=X15" ? "Engine=X12" : a)).Concat(new[] { "GVW=80" }).ToArray());
				Assert.Contains("HP/torque: 400, 430", run.Output);
			}
		}

		[Fact]
		public void TypedValuesOutsideTheRangeOrRoadsShortOf100GiveValidateInputsError()
		{
			using (StartFixture start = new StartFixture())
			{
				Seed(start, EngineProfileRows());
				var run = start.Run(new[] { "--market", "US_Canada", "profile" }.Concat(Answers).Concat(new[] { "GVW=300" }).ToArray());
				Assert.Equal(1, run.Code);
				// The output is nothing but this error, so no profile is printed when a value
				// fails: 300 is over the GVW maximum of 200.
				Assert.Equal("GVW: Error_OverMax (40 to 200)", run.Output.Trim());
				// This run has no GVW answer; the road classes add up to 95 (80 + 10 + 5 + 0), and
				// the error is reported on RoadClass_A.
				run = start.Run("--market", "US_Canada", "profile", "Engine=X15", "Application=LineHaulTruckload", "Emission=EPA2021", "RoadClass_A=80", "RoadClass_B=10", "RoadClass_C=5", "RoadClass_D=0");
				Assert.Equal("RoadClass_A: Error_Road_Data_Not100 (0 to 100)", run.Output.Trim());
			}
		}

		[Fact]
		public void MetricGvwHasItsLimitsInKgAndItsGearingClassFromTheKg()
		{
			using (StartFixture start = new StartFixture())
			{
				Seed(start, EngineProfileRows());
				var run = start.Run(new[] { "--metric", "--market", "US_Canada", "profile" }.Concat(Answers).Concat(new[] { "GVW=30000" }).ToArray());
				Assert.Equal(0, run.Code);
				// 30000 kg is about 66000 lb: line haul (taken as 30000 thousand lb it was HVH).
				Assert.Contains("Gearing class: LNH", run.Output);
				// Under --metric the GVW answer is in kg, and 95000 is over the 90718 kg maximum.
				run = start.Run(new[] { "--metric", "--market", "US_Canada", "profile" }.Concat(Answers).Concat(new[] { "GVW=95000" }).ToArray());
				Assert.Equal("GVW: Error_OverMax (9072 to 90718)", run.Output.Trim());
			}
		}

		[Fact]
		public void MetricGvwOfAnX12Epa2017HasTheRange30000To110000LbInKg()
		{
			using (StartFixture start = new StartFixture())
			{
				Seed(start, EngineProfileRows());
				// X12 with EPA2017, the second emission that the X12 mapping row lists.
				string[] x12 = Answers.Select(a => a == "Engine=X15" ? "Engine=X12" : a == "Emission=EPA2021" ? "Emission=EPA2017" : a).ToArray();
				// In English units the same answers at GVW 88 already give HVH, which the metric
				// run below has to match.
				Assert.Contains("Gearing class: HVH", start.Run(new[] { "--market", "US_Canada", "profile" }.Concat(x12).Concat(new[] { "GVW=88" }).ToArray()).Output);
				// 40000 kg is 88185 lb (SetWeightRange's limits were converted to kg and then again by the getters: 6 to 23).
				var run = start.Run(new[] { "--metric", "--market", "US_Canada", "profile" }.Concat(x12).Concat(new[] { "GVW=40000" }).ToArray());
				Assert.Equal(0, run.Code);
				Assert.Contains("Gearing class: HVH", run.Output);
				// 13607 kg is one below the 13608 kg minimum, so the lower limit holds to the
				// kilogram.
				run = start.Run(new[] { "--metric", "--market", "US_Canada", "profile" }.Concat(x12).Concat(new[] { "GVW=13607" }).ToArray());
				Assert.Equal("GVW: Error_BelowMin (13608 to 49895)", run.Output.Trim());
			}
		}

		[Fact]
		public void AWrongNumberGivesTheInvalidInputError()
		{
			using (StartFixture start = new StartFixture())
			{
				Seed(start, EngineProfileRows());
				// A value that is not a number gives its own error, still with the 40 to 200
				// range, and exit code 1.
				var run = start.Run(new[] { "--market", "US_Canada", "profile" }.Concat(Answers).Concat(new[] { "GVW=abc" }).ToArray());
				Assert.Equal(1, run.Code);
				Assert.Equal("GVW: Error_Invalid_Input (40 to 200)", run.Output.Trim());
			}
		}

		[Fact]
		public void AHorsepowerAnswerListsTheDrivelineChoices()
		{
			using (StartFixture start = new StartFixture())
			{
				Seed(start, EngineProfileRows());
				// HoursePower is the question's name as the enum spells it; its answer brings in
				// the drivelines mapped to X15 and EPA2021.
				var run = start.Run(new[] { "--market", "US_Canada", "profile" }.Concat(Answers).Concat(new[] { "GVW=80", "HoursePower=450" }).ToArray());
				// The two mapped drivelines are listed in the order of their MasterDriveline rows.
				Assert.Contains("Driveline: Manual, Endurant", run.Output);
			}
		}

		[Fact]
		public void AnIntegratedPowerTrainKeepsItsTorqueChoicesAcrossAUnitChange()
		{
			using (StartFixture start = new StartFixture())
			{
				// Setting Gearing_Sequence to each question's id puts every question into the
				// gearing profile.
				Seed(start, EngineProfileRows().Concat(new[] { "UPDATE ProfileConfiguration SET Gearing_Sequence = Question_Id" }));
				// CreateProfile comes before GetGearingProfile, which returns the profile it
				// built.
				GearingProfile.CreateProfile();
				GearingProfile gearing = GearingProfile.GetGearingProfile();
				// CurrentPowerTrain is static, so the test sets it back to Conventional at its
				// end.
				ProfileManager.CurrentPowerTrain = ProfileManager.PowerTrainSetting.Integrated;
				// Another engine at 415 hp has a maximum only; the empty minimum stays empty in metric.
				gearing.EngineType = EngineType.Isx15;
				gearing.FullProfileList[QuestionId.HoursePower].EnglishLabel = "415";
				gearing.ChangeDataToCurrentUOM(ProfileUOM.Metric);
				// The first choice stays an empty string after the metric change, and only the
				// maximum is converted.
				Assert.Equal(new[] { "", "2237" }, gearing.FullProfileList[QuestionId.MaxPeakTorque].SelectionIds);
				// ISX12 at 400 hp offers 1650 and 1750 lb-ft; 1650 lb-ft is 2237 N-m, converted once (last: the
				// gearing profile stays for later starts, which convert its choices).
				gearing.EngineType = EngineType.Isx12;
				gearing.FullProfileList[QuestionId.HoursePower].EnglishLabel = "400";
				// SetProfileDataForST refills the torque choices for ISX12 at the horsepower of
				// 400 just set.
				GearingProfile.SetProfileDataForST(EngineType.Isx12, (int)QuestionId.HoursePower, gearing.FullProfileList);
				gearing.FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = "1650";
				gearing.ChangeDataToCurrentUOM(ProfileUOM.Metric);
				Assert.Equal(new[] { "2237", "2373" }, gearing.FullProfileList[QuestionId.MaxPeakTorque].SelectionIds);
				// The chosen value goes from 1650 to 2237, the same number as the first choice.
				Assert.Equal("2237", gearing.FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel);
				ProfileManager.CurrentPowerTrain = ProfileManager.PowerTrainSetting.Conventional;
			}
		}

		[Fact]
		public void DependencyRulesCompareAnswersAndFoldLogic()
		{
			List<Profile> answers = new List<Profile> { new Profile { QuestionId = (int)QuestionId.GVW, EnglishValue = 30000 } };
			// With only the GVW answer at 30000, the >= condition is true and the < condition is
			// false.
			Assert.True(ProfileManager.VerifyCondition("8>=20000", answers));
			Assert.False(ProfileManager.VerifyCondition("8<20000", answers));
			// Question 16 has no answer, so both == and != come out false.
			Assert.False(ProfileManager.VerifyCondition("16==0", answers));
			Assert.False(ProfileManager.VerifyCondition("16!=0", answers));
			// Folded from the left, or with && before ||, 1&&0||1 gives (1&&0)||1, which is true.
			Assert.True(ProfileManager.Evaluate("1&&0||1"));
			Assert.False(ProfileManager.Evaluate("1&&0"));
			// The brackets are taken first: ((1||0)) is 1, and 1&&0 is false; in the next line
			// ((0&&1)) is 0, and 0||1 is true.
			Assert.False(ProfileManager.EvaluatewithBrackets("((1||0))&&0"));
			Assert.True(ProfileManager.EvaluatewithBrackets("((0&&1))||1"));
		}

		[Fact]
		public void GearingClassRulesApplyOnceAnApplicationIsAnswered()
		{
			Dictionary<QuestionId, Profile> answers = new Dictionary<QuestionId, Profile>
			{
				{ QuestionId.Engine, new Profile { QuestionId = (int)QuestionId.Engine } },
				{ QuestionId.GVW, new Profile { QuestionId = (int)QuestionId.GVW, EnglishValue = 90000 } },
			};
			// With no Application answer, GVW 90000 gives LNH.
			Assert.Equal(GearingCategory.LNH, GearingProfile.GetGearingClass(answers));
			answers[QuestionId.Application] = new Profile { QuestionId = (int)QuestionId.Application, EnglishLabel = "Dump" };
			// The answer Dump turns the same GVW into HVH.
			Assert.Equal(GearingCategory.HVH, GearingProfile.GetGearingClass(answers));
			// Engine 11 under 55000 with road classes B and C over 20 (15 + 10).
			answers[QuestionId.Engine].EnglishValue = 11;
			answers[QuestionId.GVW].EnglishValue = 50000;
			answers[QuestionId.RoadClass_B] = new Profile { QuestionId = (int)QuestionId.RoadClass_B, EnglishValue = 15 };
			answers[QuestionId.RoadClass_C] = new Profile { QuestionId = (int)QuestionId.RoadClass_C, EnglishValue = 10 };
			// GVW 50000 is under 55000, and road classes B and C add up to 25, which is over 20.
			Assert.Equal(GearingCategory.VOCSTRAIGHT, GearingProfile.GetGearingClass(answers));
		}

		[Fact]
		public void AProfileStructureTakesItsEngineTypeFromTheEngineName()
		{
			Assert.Equal(EngineType.Isx15, new ProfileStructure("ISX15", false, 80000, 1650, 1200, 450, 80, 0, 65, 68, "", false).EngineType);
			// The engine name X15 does not give Isx15; the class asserted for it is Isb.
			Assert.Equal(EngineType.Isb, new ProfileStructure("X15", false, 80000, 1650, 1200, 450, 80, 0, 65, 68, "", false).EngineType);
		}
	}
}
