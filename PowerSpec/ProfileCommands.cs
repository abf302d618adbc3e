/*
 * Registers the profile, gearing, equipment and lists console commands, after opening the program
 * database and starting the shared ProfileManager and GearingManager singletons with the data
 * folder, market and unit flag. StartProfiles must run before any handler, because every command
 * reads those singletons. The profile command feeds QUESTION=ANSWER pairs into a fresh engine
 * profile, checks the typed ones and prints the questions, classes and lists. The gearing command
 * picks a market, fills that market's view model from NAME=VALUE answers, then runs its assessment
 * or its power and engine matching and prints the results. The equipment and lists commands print
 * catalogue rows and mapping lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;

using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Converter = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>
		/// Parts 010 and 012 as the host set them going: the program database (created from its
		/// schema when missing), the profile and gearing managers with the data folder, the market
		/// (--market) and the unit system (--metric).
		/// </summary>
		static partial void StartProfiles()
		{
			CreateDatabase(Path.Combine(DataPath, "PowerSpec_Program_Data.sdf"), typeof(ProfileManager).Assembly.GetManifestResourceStream("PowerSpec_Program_Data.sql"));
			// The SQL helpers keep the connection they borrowed; one of an earlier start belongs to another data folder.
			ProfileManagement.SqlEngine.CloseSqlConnection();
			VehicleGearing.SqlEngine.CloseSqlConnection();
			// Enum names are matched without case. The gearing market is parsed from the profile
			// market's name, so both enums need a member of that name, or Enum.Parse throws
			// ArgumentException.
			ProfileManager.MarketingSetting profileMarket = ParseEnum<ProfileManager.MarketingSetting>(Options["--market"]);
			// Only the presence of --metric counts and its value is ignored; english is false
			// exactly when it is given.
			bool english = !Options.ContainsKey("--metric");
			ProfileManager.Instance.Init(DataPath, english, profileMarket);
			GearingManager.Instance.Init(DataPath, english);
			GearingManager.Instance.MarketSetting = ParseEnum<GearingManager.MarketingSetting>(profileMarket.ToString());

			// Each registration pairs a command word with its usage text and handler; the usage
			// text is what Usage prints for that word.
			Add("profile", "profile [QUESTION=ANSWER ...]: engine profile: the visible questions and choices, engine and gearing class, HP/torque, driveline and operational-objective lists", Profile);
			Add("gearing", "gearing us|china|brazil [match] NAME=VALUE ...: gearing assessment of a vehicle; china|brazil match: the power it needs and the engines that match (see README)", Gearing);
			Add("equipment", "equipment axle|tire|transmission [MANUFACTURER]: equipment catalogue", Equipment);
			Add("lists", "lists [ENGINE]: application, engine and emission lists of the market (--market)", Lists);
		}

		/// <summary>
		/// Case-insensitive Enum.Parse also accepts a numeric string. It throws ArgumentException
		/// for an unknown name and ArgumentNullException for null, and every caller lets that
		/// propagate.
		/// </summary>
		private static T ParseEnum<T>(string name)
		{
			return (T)Enum.Parse(typeof(T), name, true);
		}

		/// <summary>NAME=VALUE arguments (names without case).</summary>
		private static Dictionary<string, string> Answers(IEnumerable<string> args)
		{
			// Each argument is split at its first '=' only, so a value may hold more '='. Names
			// are lowercased and a bare word maps to an empty value, e.g. "Roads=10,20,30,40"
			// becomes roads → "10,20,30,40" and "match" becomes match → "". A repeated name makes
			// ToDictionary throw ArgumentException.
			return args.Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(a => a[0].ToLowerInvariant(), a => a.Length > 1 ? a[1] : string.Empty);
		}

		private static int Profile(string[] args)
		{
			EngineProfile.CreateProfile(ProfileType.Engine);
			EngineProfile profile = EngineProfile.GetEngineProfile();
			// Unlike Answers, the pairs keep their order and their case (ParseEnum ignores case
			// anyway). An argument without '=' yields a one-element array, so answer[1] throws
			// IndexOutOfRangeException.
			List<string[]> answers = args.Select(a => a.Split(new[] { '=' }, 2)).ToList();
			foreach (string[] answer in answers)
			{
				QuestionId id = ParseEnum<QuestionId>(answer[0]);
				DataType type = profile.FullProfileList[id].DataType;
				// The check runs before UpdateProfile, so a rejected typed value is never stored,
				// and the command stops at the first one with exit code 1.
				if (Invalid(profile, id, answer[1]))
				{
					return 1;
				}
				// Value and Slider answers are stored as typed. Any other answer is passed to
				// GetSelectionsText and the first text it returns is stored.
				profile.UpdateProfile((int)id, type == DataType.Value || type == DataType.Slider ? answer[1] : ProfileManager.GetSelectionsText(id, new[] { answer[1] })[0]);
			}
			// Once all are in, the typed answers again (the road classes' total).
			foreach (string[] answer in answers)
			{
				// If an answer fails here, the updates made in the first pass stay in the profile,
				// but nothing is printed past the error.
				if (Invalid(profile, ParseEnum<QuestionId>(answer[0]), answer[1]))
				{
					return 1;
				}
			}
			foreach (Profile question in profile.Profile)
			{
				// Each question prints as its QuestionId name and English label, with its choices
				// in brackets only when SelectionsText is not null.
				Console.WriteLine((QuestionId)question.QuestionId + " = " + question.EnglishLabel + (question.SelectionsText == null ? string.Empty : " [" + string.Join(" | ", question.SelectionsText) + "]"));
			}
			// The engine class is requested with an empty string as its first argument.
			Console.WriteLine("Engine class: " + ProfileManager.ProfileDatabase.GetEngineClass(string.Empty, profile));
			Console.WriteLine("Gearing class: " + profile.GetGearingClass());
			PrintList("HP/torque", ProfileManager.EngineHorsePowerTorqueList);
			PrintList("Driveline", ProfileManager.DrivelineList);
			PrintList("Operational objective", ProfileManager.OperationalObjectiveList);
			return 0;
		}

		/// <summary>A typed answer (value or slider) checked as the profile screen did (ValidateInput); prints the code's error.</summary>
		private static bool Invalid(EngineProfile profile, QuestionId id, string value)
		{
			DataType type = profile.FullProfileList[id].DataType;
			string right, min = null, max = null;
			// Only Value and Slider questions reach ValidateInput. Any other type counts as
			// Success, so min and max stay null; a null concatenates as empty text.
			ProfileManager.ProfileErrorCode code = type == DataType.Value || type == DataType.Slider ? profile.ValidateInput(id, value, out right, out min, out max) : ProfileManager.ProfileErrorCode.Success;
			if (code != ProfileManager.ProfileErrorCode.Success)
			{
				// The printed line is the question, the error code and the range ValidateInput
				// reported, e.g. "id: code (10 to 80)".
				Console.WriteLine(id + ": " + code + " (" + min + " to " + max + ")");
				return true;
			}
			return false;
		}

		private static void PrintList(string name, Dictionary<string, List<string>> list)
		{
			// A null or empty list prints nothing, not even its name.
			if (list != null && list.Count > 0)
			{
				// Each entry prints as its key, followed by its trimmed values in parentheses when
				// the value list is not null. For example, key "400" with values " 1450 " and
				// "1550" prints "400 (1450, 1550)".
				Console.WriteLine(name + ": " + string.Join(", ", list.Select(e => e.Key + (e.Value == null ? string.Empty : " (" + string.Join(", ", e.Value.Select(v => v.Trim())) + ")"))));
			}
		}

		private static int Gearing(string[] args)
		{
			// An empty argument list, or an unknown market word in the switch below, returns
			// whatever Usage returns for "gearing".
			if (args.Length == 0)
			{
				return Usage("gearing");
			}
			// Everything after the market word becomes the answer dictionary. The market word
			// itself is matched in lowercase, so "US" and "us" both work.
			Dictionary<string, string> answers = Answers(args.Skip(1));
			switch (args[0].ToLowerInvariant())
			{
				case "us":
					return GearingUs(answers);
				case "china":
					return GearingChina(answers);
				case "brazil":
					return GearingBrazil(answers);
			}
			return Usage("gearing");
		}

		/// <summary>
		/// gearing us application= engine= emission= driveline= [cab= sleeper= trailer=] [accessory=] hp=
		/// torque= weight= (1000 lb) speed= gauge= roads=A,B,C,D transmission=MANUFACTURER,MODEL axle=
		/// tire= (revolutions per mile); with --metric: torque= (N-m), weight= (1000 kg), speed= (km/h), tire= (revolutions per km)
		/// </summary>
		internal static USListViewModel UsGearing(Dictionary<string, string> a)
		{
			// Torque is converted to English units, rounded and kept as invariant text. That one
			// string is the item's display and value, and is later passed to SetEngineFRData.
			// Math.Round rounds halves to even, so 1450.5 becomes 1450.
			string torque = Math.Round(English(a["torque"], Unit.Torque)).ToString(CultureInfo.InvariantCulture);
			USListViewModel list = new USListViewModel(new USGearingProfileViewModel());
			USGearingProfileModel model = list.GeraingProfilevm.GearingProfile;
			// Application, emission, HP and torque go through the list's Set…Selection methods,
			// while engine and driveline are assigned on the model directly.
			list.SetApplicationSelection(new USApplication(ParseEnum<USApplication.USApplicationType>(a["application"])));
			model.Engine = new USEngines(ParseEnum<USEngines.USEnginesType>(a["engine"]));
			list.SetEmissionSelection(new USEmission(ParseEnum<USEmission.USEmissionType>(a["emission"])));
			model.DriveLine = new USDriveLines(ParseEnum<USDriveLines.USDriveLinesType>(a["driveline"]));
			// cab= decides all three cab answers. With it, sleeper= and trailer= are required, or
			// the dictionary throws KeyNotFoundException. Without it, none of the three is set,
			// even if sleeper= or trailer= is given.
			if (a.ContainsKey("cab"))
			{
				model.ApplicationModel.CabStyle = new USCabStyle(ParseEnum<USCabStyle.CabStyle>(a["cab"]));
				model.ApplicationModel.Sleeper = new USSleeper(ParseEnum<USSleeper.SleeperStyle>(a["sleeper"]));
				model.ApplicationModel.Trailer = new USTrailer(ParseEnum<USTrailer.TrailerStyle>(a["trailer"]));
			}
			// Accessory power lost defaults to 15 when accessory= is absent.
			model.ApplicationModel.AccessoryPowerLost = a.ContainsKey("accessory") ? int.Parse(a["accessory"]) : 15;
			string hp = a["hp"];
			// The leading digits of hp= give the number, and the rest is parsed as an HPExtension
			// name if it holds any letter, otherwise "None". hp=450 gives 450 and None. An hp that
			// starts with a letter leaves no digits, and int.Parse("") throws FormatException.
			list.SetHPSelection(new VehicleGearing.HP(int.Parse(new string(hp.TakeWhile(char.IsDigit).ToArray())), ParseEnum<VehicleGearing.HP.HPExtension>(hp.Any(char.IsLetter) ? new string(hp.SkipWhile(char.IsDigit).ToArray()) : "None")));
			list.SetTorqueSelection(new USListItem(torque, torque));
			// Weight and cruise speed are converted like torque and then truncated to int after
			// rounding.
			model.MaxWeight = (int)Math.Round(English(a["weight"], Unit.Weight));
			model.CruiseSpeed = (int)Math.Round(English(a["speed"], Unit.VehicleSpeed));
			model.UserGauge = new USUserGauge(ParseEnum<USUserGauge.USUserGaugeType>(a["gauge"]));
			// roads= must hold at least four integers in the order A,B,C,D. Fewer throw
			// IndexOutOfRangeException, and extra ones are ignored.
			int[] roads = a["roads"].Split(',').Select(int.Parse).ToArray();
			model.RoadClassA = roads[0];
			model.RoadClassB = roads[1];
			model.RoadClassC = roads[2];
			model.RoadClassD = roads[3];
			string[] transmission = a["transmission"].Split(',');
			string message;
			// The provider is disposed as soon as the ratio row has been read.
			using (EquipmentProvider equipment = new EquipmentProvider())
			{
				// All models of the named manufacturer are fetched, and the first row whose model
				// column equals the given model exactly (case-sensitive) is used. First throws
				// InvalidOperationException when none matches.
				string[] row = equipment.GetTransmissionRatio(new List<string> { transmission[0] }, new List<string> { "[All]" }, 0, 0, out message).First(r => r[1] == transmission[1]);
				// Row columns are read as manufacturer, model, top gear ratio, low gear ratio,
				// number of gears and geardown ratio, with ratios parsed invariantly by Single.
				model.Transmission = new Transmission { Manufacturer = row[0], Model = row[1], TopGearRatio = Single(row[2]), LowGearRatio = Single(row[3]), NumberOfGears = int.Parse(row[4]), GearDownRatio = Single(row[5]) };
				// The first gear ratio is taken as the transmission's low gear ratio.
				model.FirstGearRatio = model.Transmission.LowGearRatio;
			}
			// The axle ratio is a plain number and is not converted, whereas the tire revolutions
			// below are.
			model.AxleRatio = new Axle { AxleRatio = double.Parse(a["axle"], CultureInfo.InvariantCulture) };
			model.TireSize = (float)English(a["tire"], Unit.TireRevolution);
			// The gearing class is computed last, once every other input on the model has been
			// filled in.
			model.GearingClass = model.UpdateGearingClass();
			list.SetEngineFRData(model.USHorsePower.HP.Display, torque);
			return list;
		}

		/// <summary>
		/// An answer in the English units the US calculator and the rule tables take: with --metric it is given in metric
		/// and turned into English units by part 008, as the profile keeps its data (the results are shown in metric).
		/// </summary>
		private static double English(string text, Unit unit)
		{
			// Parsing is invariant, and the default style allows thousands separators. "1.5" gives
			// 1.5, but "1,5" gives 15.
			double value = double.Parse(text, CultureInfo.InvariantCulture);
			// The check reads GearingManager.DisplayEnglishUnits rather than a local flag. When it
			// is true the number passes through unchanged; otherwise the metric value is converted
			// and its Value is returned.
			return GearingManager.DisplayEnglishUnits ? value : Converter.Instance.ConvertFromMetricToEnglish(unit, value).Value;
		}

		private static int GearingUs(Dictionary<string, string> a)
		{
			USListViewModel list = UsGearing(a);
			USGearingProfileModel model = list.GeraingProfilevm.GearingProfile;
			USAssesment assessment = list.GearingAssesment;
			// PerformCalculations has to run before any assessment property below is read.
			assessment.PerformCalculations();
			Console.WriteLine("Gearing class: " + model.GearingClass);
			// When DbiDformdatabase is -1, only the trimmed minimum-requirement text is printed,
			// and the command still succeeds.
			if (GearingManager.DbiDformdatabase == -1)
			{
				Console.WriteLine(assessment.MinimumRequirementAssessment.Trim());
				return 0;
			}
			// The speed labels come from FiftySpeed and SixtySpeed, while the values are the
			// assessment's RPM_At_55 and RPM_At_65.
			Console.WriteLine("RPM at " + GearingManager.FiftySpeed + ": " + assessment.RPM_At_55);
			Console.WriteLine("RPM at " + GearingManager.SixtySpeed + ": " + assessment.RPM_At_65);
			Console.WriteLine("RPM at cruise: " + assessment.RPM_At_Intended);
			Console.WriteLine("Startability: " + assessment.Startability + " % (minimum " + assessment.MinimumStartability + ")");
			Console.WriteLine("Grade at cruise speed: " + assessment.GradeAtCruiseSpeedCalculated + " % (minimum " + assessment.MinimumGradeabilityAtCruise + ")");
			Console.WriteLine("Grade in top gear: " + assessment.GradeInTopGearCalculated + " % (minimum " + assessment.MinimumGradeabilityOnTop + ")");
			Console.WriteLine("Transmission efficiency: " + assessment.TransmissionEfficiency);
			foreach (RecommendationTextStruct recommendation in Recommendations(list))
			{
				// A recommendation with arguments uses masterText as a string.Format pattern
				// filled from them; one without arguments prints masterText as is.
				Console.WriteLine("Recommendation: " + (recommendation.arguments == null ? recommendation.masterText : string.Format(recommendation.masterText, recommendation.arguments.ToArray())));
			}
			// A null assessment list prints no assessment lines.
			foreach (AssessmentStructure line in assessment.AssessmentList ?? new List<AssessmentStructure>())
			{
				Console.WriteLine("Assessment: " + line.Assessment + " (" + line.ColorCode + ")");
			}
			USApplicationModel application = model.ApplicationModel;
			GearingCalculator.GearingCalculatorPerformanceData performance = new GearingCalculator.GearingCalculatorPerformanceData(model);
			// The null-conditional reads cover a vehicle given without cab=, whose cab, sleeper
			// and trailer stay unset.
			performance.UpdatePerformanceData(application.CabStyle?.Display, application.Sleeper?.Display, application.Trailer?.Display, application.AccessoryPowerLost.ToString());
			bool error;
			// The error flags are not used, and each call overwrites the same variable.
			Console.WriteLine("Top gear: " + performance.GetTop1Message(out error) + " " + performance.GetTop2Message(out error));
			Console.WriteLine("Geardown: " + performance.GetGeardownMessage(out error));
			return 0;
		}

		/// <summary>
		/// gearing china application= cab= topography= surface= city= engine= emission= hp= torque= (N-m)
		/// weight= (t) speed= maxspeed= (km/h) gauge= ratios=TOP,GEARDOWN,...,SECOND,FIRST axle= tire= (m)
		/// </summary>
		internal static ListViewModel ChinaGearing(Dictionary<string, string> a)
		{
			// China answers are used in the given units with no English conversion, unlike
			// UsGearing.
			ListViewModel list = new ListViewModel(new GearingProfileViewModel());
			GearingProfileModel model = list.GeraingProfilevm.GearingProfile;
			Topography topography = new Topography { Type = ParseEnum<Topography.TopographyType>(a["topography"]) };
			// The same Topography instance is set on the application and passed into its road
			// surface.
			model.ApplicationModel = new ApplicationModel { CabStyle = new CabStyle { Type = ParseEnum<CabStyle.Style>(a["cab"]) }, Topography = topography, RoadSurface = new RoadSurface(ParseEnum<RoadSurface.SurfaceType>(a["surface"]), topography) };
			model.ApplicationModel.Application = new ChinaApplication(ParseEnum<ChinaApplication.LORVATROApplicationType>(a["application"]));
			// The city share defaults to 0 when city= is absent.
			model.PercentCityHw = a.ContainsKey("city") ? int.Parse(a["city"]) : 0;
			// The emission text is used as both display and value; ChinaMatch later filters
			// ratings by this value.
			model.Emission = new ChinaListItem(a["emission"], a["emission"]);
			// engine= is optional (match mode leaves it out), but when given, hp= and torque=
			// become required.
			if (a.ContainsKey("engine"))
			{
				model.Engine = new ChinaListItem(a["engine"], a["engine"]);
				model.HP = int.Parse(a["hp"]);
				model.Torque = int.Parse(a["torque"]);
			}
			model.MaxWeight = int.Parse(a["weight"]);
			model.CruiseSpeed = int.Parse(a["speed"]);
			model.MaximumVehicleSpeed = int.Parse(a["maxspeed"]);
			model.UserGauge = new UserGauge(ParseEnum<UserGauge.UserGaugeType>(a["gauge"]));
			// Graded needs the road surface, topography and gauge set above, or it dereferences
			// null; it replaces the gauge and sets GradeData.
			Graded(model);
			model.TransmissionRatios = a["ratios"];
			model.RearAxleRatio = double.Parse(a["axle"], CultureInfo.InvariantCulture);
			model.TireSize = Single(a["tire"]);
			return list;
		}

		/// <summary>
		/// What the gearing screen works out from a China profile's answers: the road's grades, the gauge's and the grade data
		/// (for the answers given, and for a stored spec, whose surrogates keep the road surface, topography and gauge by type only).
		/// </summary>
		private static GearingProfileModel Graded(GearingProfileModel model)
		{
			ApplicationModel application = model.ApplicationModel;
			// The road surface is rebuilt from its type and the application's current topography,
			// so a surface stored by type alone gets its topography back.
			application.RoadSurface = new RoadSurface(application.RoadSurface.Type, application.Topography);
			UserGauge gauge = new UserGauge(model.UserGauge.Type);
			// The new gauge takes its first-gear grade from the application's FirstGearGrades
			// before the grade data is built.
			gauge.UpdateGradeForFirstGear(application.FirstGearGrades);
			model.UserGauge = gauge;
			// The grade data combines the road requirement with the gauge's target-speed and
			// max-speed grades, plus the first-gear grade set through the initializer.
			// UpdateRoadData's return value becomes the model's GradeData.
			model.GradeData = gauge.UpdateRoadData(new GradeDataStruct(application.RoadSurface.RoadRequirement, gauge.GradeForTargetSpeed, gauge.GradeForMaxSpeed) { GradeForFirstGear = gauge.GradeForFirstGear });
			return model;
		}

		private static int GearingChina(Dictionary<string, string> a)
		{
			ListViewModel list = ChinaGearing(a);
			// Any match answer, even a bare "match" with an empty value, switches to engine
			// matching, and the assessment below is skipped.
			if (a.ContainsKey("match"))
			{
				return ChinaMatch(list);
			}
			ChinaAssesment assessment = list.GearingAssesment;
			assessment.PerformCalculations();
			// Each line prints the calculated value, the requirement or range in parentheses, and
			// then the result.
			Console.WriteLine("RPM at cruise: " + assessment.RPMCalculated + " (" + assessment.EngineRPMRange + "): " + assessment.RPMAtCruiseResult);
			Console.WriteLine("Startability: " + assessment.StartabilityCalculated + " % (" + assessment.StartabilityRequired + "): " + assessment.StartResult);
			Console.WriteLine("Startability in second gear: " + assessment.StartabilityInSecondGearCalculated + " % (" + assessment.StartabilityInSecondGearRequired + "): " + assessment.StartInSecondGearResult);
			Console.WriteLine("Grade at cruise: " + assessment.GradeForCruiseCalculated + " % (" + assessment.GradeForCruiseRequired + "): " + assessment.GradeForCruiseResult);
			Console.WriteLine("Grade in first gear: " + assessment.GradeForFirstGearCalculated + " % (" + assessment.GradeForFirstGearRequired + "): " + assessment.GradeForFirstGearResult);
			Console.WriteLine("Grade for the road: " + assessment.GradeForRoadTerrainCalculated + " % (" + assessment.GradeForRoadTerrainRequired + ", gear " + assessment.GearNumberOfRoadTerrainGradeCalculated + "): " + assessment.GradeForRoadTerrainResult);
			Console.WriteLine("Grade in top gear: " + assessment.GradeForTopGearCalculated + " %, geardown: " + assessment.GradeForGearDownCalculated + " %");
			Console.WriteLine("Assessment: " + assessment.AssesMentText + " (" + assessment.AssesmentBrush + ")");
			PrintResults(list.ResultList);
			return 0;
		}

		/// <summary>
		/// The China screen's engine matching (gearing china match, the vehicle without engine= hp= torque=): the power the
		/// vehicle needs, then of the ratings of the emission given (China_Engine_Fuel_Rating, curves read in N-m by
		/// FindEngineRating) those FindCandidateEnginesI passes and FindMatchEngines keeps.
		/// </summary>
		private static int ChinaMatch(ListViewModel list)
		{
			GearingProfileModel model = list.GeraingProfilevm.GearingProfile;
			ChinaGearingCalculator calculator = new ChinaGearingCalculator(list.GeraingProfilevm);
			double power;
			// The required power is printed in kW, rounded to one decimal.
			calculator.FindRequiredPower(out power);
			Console.WriteLine("Required power: " + Math.Round(power, 1) + " kW");
			List<EngineRatingData> candidates = new List<EngineRatingData>();
			// Every row of the rating table is tried, with name, rated horsepower and peak torque
			// read as columns 0, 1 and 2.
			foreach (DataRow row in VehicleGearing.SqlEngine.GetDataTable("SELECT Model_Name, Rated_HorsePower, Peak_Torque FROM China_Engine_Fuel_Rating").Rows)
			{
				string engine = (string)row[0];
				// Peak torque is scaled by 1.356 and rounded, so a stored 1000 becomes 1356. That
				// value goes to FindCandidateEnginesI and into the kept candidate.
				double torque = Math.Round(System.Convert.ToDouble(row[2]) * 1.356);
				Dictionary<double, double> ratings;
				// Because && short-circuits, FindCandidateEnginesI runs only for an engine whose
				// rating was found for the model's emission and has at least one point.
				if (list.FindEngineRating(engine, model.Emission.Value, row[1].ToString(), row[2].ToString(), out ratings) && ratings.Count > 0 && calculator.FindCandidateEnginesI(engine, torque, ratings))
				{
					// Each candidate carries the rated horsepower, the scaled torque and the
					// model's first-gear grade. Three numeric fields are zero, and the engine name
					// is given twice.
					candidates.Add(new EngineRatingData(engine, model.Emission.Value, ratings, 0, 0, 0, System.Convert.ToDouble(row[1]), torque, model.GradeData.GradeForFirstGear, false, engine));
				}
			}
			// A null result from FindMatchEngines prints no matches.
			foreach (EngineRatingData match in calculator.FindMatchEngines(candidates) ?? new List<EngineRatingData>())
			{
				Console.WriteLine("Match: " + match.Engine + " " + match.Emission + " " + match.HorsePower + " hp " + match.Torque + " N-m (" + Math.Round(match.EnginePower) + " kW at " + Math.Round(match.VehicleSpeed, 1) + " km/h in first gear)");
			}
			return 0;
		}

		/// <summary>
		/// gearing brazil application= cab= topography= surface= city= engine= hp= torque= (N-m) weight= (t)
		/// speed= nominalspeed= (km/h) gauge= ratios=TOP,GEARDOWN,...,SECOND,FIRST axle= tire= (m)
		/// </summary>
		internal static BrazilListViewModel BrazilGearing(Dictionary<string, string> a)
		{
			BrazilListViewModel list = new BrazilListViewModel(new BrazilGearingProfileViewModel());
			BrazilGearingProfileModel model = list.GeraingProfilevm.GearingProfile;
			// The gauge is created first because the Brazil road surface constructor takes it
			// along with the topography.
			BrazilUserGauge gauge = new BrazilUserGauge(ParseEnum<BrazilUserGauge.UserGaugeType>(a["gauge"]));
			BrazilTopography topography = new BrazilTopography(ParseEnum<BrazilTopography.TopographyType>(a["topography"]));
			model.ApplicationModel = new BrazilApplicationModel { CabStyle = new BrazilCabStyle(ParseEnum<BrazilCabStyle.Style>(a["cab"])), Topography = topography, RoadSurface = new BrazilRoadSurface(ParseEnum<BrazilRoadSurface.SurfaceType>(a["surface"]), topography, gauge) };
			model.ApplicationModel.Application = new BrazilApplication(ParseEnum<BrazilApplication.BrazilApplicationType>(a["application"]));
			// As for China, city defaults to 0, and engine= brings hp= and torque= along with it.
			model.PercentCityHw = a.ContainsKey("city") ? int.Parse(a["city"]) : 0;
			if (a.ContainsKey("engine"))
			{
				model.Engine = new BrazilListItem(a["engine"], a["engine"]);
				model.HP = int.Parse(a["hp"]);
				model.Torque = int.Parse(a["torque"]);
			}
			model.MaxWeight = int.Parse(a["weight"]);
			model.CruiseSpeed = int.Parse(a["speed"]);
			model.NominalVehicleSpeed = int.Parse(a["nominalspeed"]);
			// This follows the same steps as Graded, applied inline to the Brazil types:
			// first-gear grade, then gauge, then grade data.
			gauge.UpdateGradeForFirstGear(model.ApplicationModel.FirstGearGrades);
			model.UserGauge = gauge;
			model.GradeData = gauge.UpdateRoadData(new GradeDataStruct(model.ApplicationModel.RoadSurface.RoadRequirement, gauge.GradeForTargetSpeed, gauge.GradeForMaxSpeed) { GradeForFirstGear = gauge.GradeForFirstGear });
			model.TransmissionRatios = a["ratios"];
			model.RearAxleRatio = double.Parse(a["axle"], CultureInfo.InvariantCulture);
			model.TireSize = Single(a["tire"]);
			return list;
		}

		private static int GearingBrazil(Dictionary<string, string> a)
		{
			BrazilListViewModel list = BrazilGearing(a);
			// In Brazil match mode only the required power is printed, without rounding, and no
			// engines are searched.
			if (a.ContainsKey("match"))
			{
				double power;
				new BrazilGearingCalculator(list.GeraingProfilevm).FindRequiredPower(out power);
				Console.WriteLine("Required power: " + power + " kW");
				return 0;
			}
			BrazilAssesment assessment = list.GearingAssesment;
			assessment.PerformCalculations();
			Console.WriteLine("RPM at cruise: " + assessment.RPMCalculated + " (" + assessment.EngineRPMRange + "): " + assessment.RPMAtCruiseResult);
			Console.WriteLine("Startability: " + assessment.StartabilityCalculated + " % (" + assessment.StartabilityRequired + "): " + assessment.StartResult);
			Console.WriteLine("Grade at cruise: " + assessment.GradeForCruiseCalculated + " % (" + assessment.GradeForCruiseRequired + "): " + assessment.GradeForCruiseResult);
			Console.WriteLine("Grade in first gear: " + assessment.GradeForFirstGearCalculated + " % (" + assessment.GradeForFirstGearRequired + "): " + assessment.GradeForFirstGearResult);
			Console.WriteLine("Grade for the road: " + assessment.GradeForRoadTerrainCalculated + " % (" + assessment.GradeForRoadTerrainRequired + "): " + assessment.GradeForRoadTerrainResult);
			Console.WriteLine("Assessment: " + assessment.AssesMentText + " (" + assessment.AssesmentBrush + ")");
			PrintResults(list.ResultList);
			return 0;
		}

		/// <summary>The per-speed table: speed, tolerance, rpm, torque, required and calculated grade, results.</summary>
		private static void PrintResults(IEnumerable<ResultData> rows)
		{
			// A null result list prints nothing.
			foreach (ResultData row in rows ?? Enumerable.Empty<ResultData>())
			{
				// Each row prints its eight columns in this order, joined by " | ".
				Console.WriteLine(string.Join(" | ", row.Velocity, row.Tolerance, row.RPM, row.Torque, row.RequiredGrade, row.CalculatedGrade, row.ResultWithoutTolerance, row.ResultWithTolerance));
			}
		}

		private static float Single(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		private static int Equipment(string[] args)
		{
			if (args.Length == 0)
			{
				return Usage("equipment");
			}
			// Any first word starting with "trans", in any case, maps to the Trans member. Other
			// words are parsed as an EquipmentType name, so "AXLE" gives Axle.
			EquipmentType type = ParseEnum<EquipmentType>(args[0].StartsWith("trans", StringComparison.OrdinalIgnoreCase) ? "Trans" : args[0]);
			string message;
			using (EquipmentProvider equipment = new EquipmentProvider())
			{
				// Manufacturers named on the command line are used as given; with none named, the
				// provider's full list for the type is used.
				List<string> manufacturers = args.Length > 1 ? args.Skip(1).ToList() : equipment.GetManufacturers(type, out message).ToList();
				Console.WriteLine("Manufacturers: " + string.Join(", ", manufacturers));
				List<string> all = new List<string> { "[All]" };
				// Axle and Tire get their own queries, and every other type falls through to the
				// transmission query, always with "[All]" models.
				IEnumerable<string[]> rows = type == EquipmentType.Axle ? equipment.GetAxleRatios(manufacturers, all, 0, 0, out message)
					: type == EquipmentType.Tire ? equipment.GetTireSize(manufacturers, all, 0, 0, out message)
					: equipment.GetTransmissionRatio(manufacturers, all, 0, 0, out message);
				foreach (string[] row in rows ?? Enumerable.Empty<string[]>())
				{
					Console.WriteLine(string.Join(" | ", row));
				}
				// The exit code is 1 only when the provider returned null rows. Returning inside
				// the using block still disposes the provider.
				return rows == null ? 1 : 0;
			}
		}

		private static int Lists(string[] args)
		{
			// Application, engine and emission lists use the gearing manager's market, while
			// feature engines use the profile manager's market and engine manufacturer.
			GearingManager.MarketingSetting market = GearingManager.Instance.MarketSetting;
			Console.WriteLine("Applications: " + string.Join(", ", GearingMappingHandler.GetApplicationList(market)));
			Console.WriteLine("Engines: " + string.Join(", ", GearingMappingHandler.GetEngineList(market)));
			Console.WriteLine("Feature engines: " + string.Join(", ", FeatureMappingHandler.GetEngineList(ProfileManager.Instance.MarketSetting, ProfileManager.Instance.EngineManufacturer)));
			if (args.Length > 0)
			{
				// The optional engine argument is always parsed as a US engine type, whatever the
				// market.
				Console.WriteLine("Emissions: " + string.Join(", ", GearingMappingHandler.GetEmissionList(market, ParseEnum<USEngines.USEnginesType>(args[0]))));
			}
			return 0;
		}
	}
}
