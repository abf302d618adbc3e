/*
 * Sizes a vehicle's driveline against an engine torque curve. It estimates road load power
 * (aerodynamic, rolling and grade) at set speeds and grades, turns road speed into engine rpm
 * through the axle ratio, gear ratio and tire radius, and compares the torque or gradeability the
 * curve gives with what the profile requires. SetProfileData loads the profile into the fields,
 * and the rpm-to-torque ratings sit in m_RPMRatings_nm plus a copy in m_RpmTorques_Nm, from which
 * the lookup helpers interpolate. SetRPMRange and SetVelocity read the engine name, gauge and road
 * surface, so they must run after the profile is loaded. Calculate runs the checks in turn and
 * packs their results, FindCandidateEnginesI and II screen one engine rating at a time,
 * FindRequiredPower returns the largest road load power over the profile's target points, and
 * FindMatchEngines keeps engines whose first-gear power covers their first-gear grade.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
	public class ChinaGearingCalculator
	{
		private string m_SelectedEngine;
		private string m_SelectedRoadSurface;
		/// <summary>
		/// Comma-separated gear ratios with trailing commas trimmed. SetProfileData treats the
		/// first entry as top gear and the last as first gear, and GetGearNumber counts gears down
		/// from the list length.
		/// </summary>
		private string m_TransmissionRatioList;
		private UserGauge.UserGaugeType m_Gauge;
		/// <summary>
		/// Share of city versus highway driving. Several checks branch at the thresholds 20 and 80.
		/// </summary>
		private int m_PercentageCityHighway;
		private GradeDataStruct m_GradeData;
		private string m_Emission;
		private double m_TireSize_m;
		/// <summary>
		/// Wheel revolutions per mile, derived from m_TireSize_m in SetProfileData and used by the
		/// formulas that take speed in mph.
		/// </summary>
		private double m_TireSize_Eng;
		private double m_AxleRatio;
		private int m_Weight_kg;
		private int m_Weight_Eng;
		private int m_HorsePower;
		private double m_PeakTorque_nm;
		private int m_Torque_Nm;
		private int m_Torque_ftlb;
		private int m_CruiseSpeed_kmh;
		private int m_CruiseSpeed_Eng;
		private int m_MaxSpeed_kmh;
		private int m_MaxSpeed_Eng;
		/// <summary>
		/// Two entries, the low and the high engine rpm of the band for the selected engine and
		/// gauge. Both stay 0 when GetRPMForEngineAndGuage knows neither.
		/// </summary>
		private int[] m_RPM_Range;
		private float m_RollingFactor;
		/// <summary>
		/// Speed-dependent rolling term. It is set only for ISG and ISF engines, so for other
		/// engines it keeps the field default of 0 and rolling power depends on m_RollingFactor
		/// alone.
		/// </summary>
		private float m_RollingFactorOne;
		private float m_Area_sqft;
		private float m_Area_m2;
		private double m_DragCoeficient;
		private double m_RequiredStartability;
		/// <summary>
		/// Copy of the rating curve, filled by the two-argument constructor and by
		/// FindCandidateEnginesI. CheckGradeAtRatios reads only this copy, not m_RPMRatings_nm.
		/// </summary>
		private Dictionary<double, double> m_RpmTorques_Nm;
		private double m_RequiredStartabilityInSecondGear;
		/// <summary>
		/// Caller's rating dictionary, kept by reference, so later changes the caller makes to it
		/// are seen here. FindTorqueForRPMs, FindMatchedRPMs and FindPeakRPM read it, and they take
		/// its first key as the lowest rpm and its last key as the highest.
		/// </summary>
		private Dictionary<double, double> m_RPMRatings_nm;
		private string m_RequiredGradeAtFirstGear;
		private double m_TopGearRatio;
		private double m_GearDownRatio;
		private double m_FirstGearRatio;
		private double m_SecondGearRatio;
		/// <summary>
		/// Check table keyed by speed in km/h. Each key holds one or more rows with a required
		/// grade and a tolerance, built by SetVelocity and later expanded by
		/// CheckBasicePerformance.
		/// </summary>
		private Dictionary<double, List<CalculationData>> m_VelocityList_kmh;

		public string EngineRPMRange
		{
			get
			{
				// Formats the band as "low - high", for example "1200 - 1600". It needs
				// SetRPMRange to have run, so it fails on an instance built with the one-argument
				// constructor before any candidate check.
				return m_RPM_Range[0].ToString() + " - " + m_RPM_Range[1].ToString();
			}
		}

		/// <summary>
		/// SetProfileData has to run first because SetRPMRange and SetVelocity read the engine,
		/// gauge, emission, horsepower and road surface it stores.
		/// </summary>
		public ChinaGearingCalculator(GearingProfileViewModel gearingModel, Dictionary<double, double> ratings_nm)
		{
			SetProfileData(gearingModel);
			m_RpmTorques_Nm = new Dictionary<double, double>();
			// The copy feeds m_RpmTorques_Nm, while the original dictionary object is kept in
			// m_RPMRatings_nm.
			foreach (double rpm in ratings_nm.Keys)
			{
				m_RpmTorques_Nm.Add(rpm, ratings_nm[rpm]);
			}
			SetRPMRange();
			m_RPMRatings_nm = ratings_nm;
			SetVelocity();
		}

		/// <summary>
		/// Loads only the profile. The rating dictionaries, the rpm band and the velocity table
		/// stay null until a FindCandidateEngines method fills them, although FindRequiredPower and
		/// FindMatchEngines can run on the profile data alone.
		/// </summary>
		public ChinaGearingCalculator(GearingProfileViewModel gearingModel)
		{
			SetProfileData(gearingModel);
		}

		private void SetProfileData(GearingProfileViewModel gearingModel)
		{
			double dVal = 0;
			// With no engine, the engine name, horsepower and both torque fields keep their
			// defaults.
			if (gearingModel.GearingProfile.Engine != null)
			{
				this.m_SelectedEngine = gearingModel.GearingProfile.Engine.Value;
				this.m_HorsePower = gearingModel.GearingProfile.HP.Value;
				this.m_Torque_Nm = gearingModel.GearingProfile.Torque.Value;
				// Torque is converted from N·m to ft·lb and rounded. For example, 1000 N·m gives
				// 737.46, which rounds to 737.
				double temp6 = (this.m_Torque_Nm / 1.356);
				this.m_Torque_ftlb = int.Parse(Math.Round(temp6, 0).ToString());
			}
			this.m_Emission = gearingModel.GearingProfile.Emission.Value;
			// Stored as MaxWeight times 1000. m_Weight_Eng divides by 0.45, so 10000 gives 22222.
			this.m_Weight_kg = gearingModel.GearingProfile.MaxWeight.Value * 1000;
			this.m_Weight_Eng = int.Parse(Math.Round(this.m_Weight_kg / 0.45, 0).ToString());
			this.m_Gauge = gearingModel.GearingProfile.UserGauge.Type;
			this.m_CruiseSpeed_kmh = gearingModel.GearingProfile.CruiseSpeed.Value;
			// Divides km/h by 1.6 and rounds, so a cruise speed of 80 km/h becomes 50.
			this.m_CruiseSpeed_Eng = int.Parse(Math.Round(m_CruiseSpeed_kmh / 1.6, 0).ToString());
			this.m_MaxSpeed_kmh = gearingModel.GearingProfile.MaximumVehicleSpeed.Value;
			this.m_MaxSpeed_Eng = int.Parse(Math.Round(this.m_MaxSpeed_kmh / 1.6, 0).ToString());
			this.m_PercentageCityHighway = gearingModel.GearingProfile.PercentCityHw;
			// The road surface enum's name is kept as text, and SetVelocity and
			// FindCandidateEnginesII compare it with the strings "Highway", "OffRoad", "City" and
			// "NationalRoad".
			this.m_SelectedRoadSurface = gearingModel.GearingProfile.ApplicationModel.RoadSurface.Type.ToString();
			this.m_GradeData = gearingModel.GearingProfile.GradeData;
			
			// The application's rolling factor holds for every engine but ISG and ISF, which set
			// their own factors below.
			dVal = 0;
			this.m_RollingFactor = gearingModel.GearingProfile.ApplicationModel.RollingFactor;
			if (gearingModel.GearingProfile.Engine != null && gearingModel.GearingProfile.Engine.Value.Contains("ISG"))
			{
				dVal = 0.0041;
				this.m_RollingFactor = float.Parse(dVal.ToString());
				dVal = 0.000256;
				this.m_RollingFactorOne = float.Parse(dVal.ToString());
			}
			if (gearingModel.GearingProfile.Engine != null && gearingModel.GearingProfile.Engine.Value.Contains("ISF"))
			{
				dVal = 0.0076;
				this.m_RollingFactor = float.Parse(dVal.ToString());
				dVal = 0.000256;
				this.m_RollingFactorOne = float.Parse(dVal.ToString());
			}
			
			this.m_Area_m2 = gearingModel.GearingProfile.ApplicationModel.Area;
			// Converts m² to ft² by dividing by 0.092903, so 6 m² becomes about 64.6 ft².
			dVal = double.Parse(gearingModel.GearingProfile.ApplicationModel.Area.ToString()) / 0.092903;
			this.m_Area_sqft = float.Parse(dVal.ToString());
			this.m_DragCoeficient = gearingModel.GearingProfile.ApplicationModel.DragCoefficient;
			this.m_RequiredStartability = gearingModel.GearingProfile.ApplicationModel.RequiredStartability;
			this.m_RequiredStartabilityInSecondGear = gearingModel.GearingProfile.ApplicationModel.RequiredStartabilityInSecondGear;
			this.m_RequiredGradeAtFirstGear = gearingModel.GearingProfile.ApplicationModel.FirstGearGrades;
			this.m_TransmissionRatioList = gearingModel.GearingProfile.TransmissionRatios.TrimEnd(',');
			// With a single ratio and no comma, all four gear ratio fields stay 0. With exactly
			// two ratios, the gear-down ratio equals the first gear ratio and the second gear
			// ratio equals the top gear ratio.
			if (this.m_TransmissionRatioList.Contains(','))
			{
				// For "0.78,1,1.5,2.6,4.2,6.8" this gives top 0.78, gear down 1, first 6.8 and
				// second 4.2.
				string[] temp = this.m_TransmissionRatioList.Split(',');
				this.m_TopGearRatio = Convert.ToDouble(temp[0]);
				this.m_GearDownRatio = Convert.ToDouble(temp[1]);
				this.m_FirstGearRatio = Convert.ToDouble(temp[temp.Length - 1]);
				this.m_SecondGearRatio = Convert.ToDouble(temp[temp.Length - 2]);
			}
			this.m_TireSize_m = (float)gearingModel.GearingProfile.TireSize.Value;
			// Revolutions per mile from the radius, as 1609.34 m divided by 2·3.14·r. For r = 0.5
			// that is 1609.34 / 3.14 = 512.5…, which rounds to 513.
			this.m_TireSize_Eng = Math.Round(1609.34 / (2 * this.m_TireSize_m * 3.14), 0);
			this.m_AxleRatio = (double)gearingModel.GearingProfile.RearAxleRatio.Value;
		}

		/// <summary>
		/// Gives road speed in km/h from rpm, the radius in metres and the two ratios. For 1500
		/// rpm, r = 0.5, axle 4.1 and gear 1 it returns 0.377·1500·0.5/4.1 ≈ 68.96. Speed2Rpm below
		/// is its exact inverse.
		/// </summary>
		private double Rpm2Speed(double rpm, double axleRatio, double tire_m, double gearRatio)
		{
			return ((0.377) * rpm * tire_m) / (axleRatio * gearRatio);
		}

		private double Speed2Rpm(double speed, double axleRatio, double tire_m, double gearRatio)
		{
			return speed * axleRatio * gearRatio / (0.377 * tire_m);
		}

		private double TorqueRpm2EnginePower(double torque_nm, double rpm)
		{
			return rpm * torque_nm / 9550.0;
		}

		private double GetTracPower_Kw(double torque_nm, double rpm, double gearRatio, double gearEff, double axleRatio, double axleEff, double tire_m)
		{
			double tracForce_n = torque_nm * gearRatio * gearEff * axleRatio * axleEff / tire_m;
			double speed_mps = Rpm2Speed(rpm, axleRatio, tire_m, gearRatio);
			return tracForce_n * speed_mps / 3.6 / 1000.0;
		}

		/// <summary>
		/// Returns kW for a speed in km/h. With A = 6, Cd = 0.6 and 80 km/h: 3.6·512000 / 3.6 /
		/// 1000 / 21.15 ≈ 24.2.
		/// </summary>
		private double GetAeroPower(double coefficiency, double speed_kmh, double area_m2)
		{
			return area_m2 * coefficiency * speed_kmh * speed_kmh * speed_kmh / 3.6 / 1000.0 / 21.15;
		}

		private double GetRollPower(double rollFactor, double rollFactorOne, double weight_kg, double grade_pct, double speed_kmh)
		{
			// The speed term rollFactorOne·v is added to the base factor before multiplying by
			// weight·9.81·v/3.6/1000. For f = 0.0076, f1 = 0.000256, 10000 kg and 80 km/h:
			// 0.02808·98100·80/3.6/1000 ≈ 61.2 kW.
			return (rollFactorOne * speed_kmh + rollFactor) * weight_kg * 9.81 * speed_kmh * 1.0 * 10.0 / 36.0 / 1000.0;
		}

		/// <summary>
		/// Straight-line value at x0 through (x1, y1) and (x2, y2). For (1000, 800), (1200, 1000)
		/// and x0 = 1100 it returns 900. It divides by zero if x1 equals x2.
		/// </summary>
		private double ForeCast(double x0, double x1, double x2, double y1, double y2)
		{
			return (y2 - y1) / (x2 - x1) * (x0 - x1) + y1;
		}

		/// <summary>
		/// Looks for the first pair with array1[i] &lt; x0 &lt;= array1[i+1], with array1 taken as
		/// ascending and array2 holding the matching y values. It returns 0 for null or empty
		/// arrays and when x0 lies at or below the first point or above the last. Setting i to the
		/// length ends the loop after the first match.
		/// </summary>
		private double InterP1(double x0, double[] array1, double[] array2)
		{
			double dVal1 = 0;

			if (array1 != null && array2 != null && array1.Length != 0 && array2.Length != 0)
			{
				for (int i = 0; i < array1.Length; ++i)
				{
					if (i + 1 < array1.Length && x0 > array1[i])
					{
						if (i + 1 <= array1.Length && x0 <= array1[i + 1])
						{
							double x1 = array1[i];
							double x2 = array1[i + 1];
							double y1 = array2[i];
							double y2 = array2[i + 1];
							dVal1 = ForeCast(x0, x1, x2, y1, y2);
							i = array1.Length;
						}
					}
				}
			}

			return dVal1;
		}

		/// <summary>
		/// Turns an index into the ratio list (top gear first) into a gear number counted from
		/// first gear. With six ratios, index 0 gives 6 and index 5 gives 1.
		/// </summary>
		private int GetGearNumber(int gNumber)
		{
			return m_TransmissionRatioList.Split(',').Length-gNumber;
		}

		/// <summary>
		/// Returns the climbable grade in percent, rounded to two places, for an engine at rpm with
		/// torque_nm at speed_mph. The engine horsepower, less 7, has the aero power and a rolling
		/// share of 0.0832 of the engine power taken off, and what is left drives the vehicle
		/// weight up the slope.
		/// </summary>
		private double CalculateGrade(double rpm, double speed_mph, double torque_nm)
		{
			double grade = 0;
			double lossFactor = 0.0832;
			double scp = 0.01;
			double velocity_mps;
			double safetyFact = 0.00624;
			double totalWeight;
			double gravity = 9.81;

			double grade_0;
			double enginePower;
			double aeroPower;
			double rollingPower;
			double gradePower;

			int maxCount = 3;
			int iCount = 0;
			int bContinue = 1;
			
			double torque_ftlb = torque_nm / 1.356;

			grade_0 = 0;
			totalWeight = (double)m_Weight_kg;
			velocity_mps = speed_mph * 0.44704;
			// Torque is in ft·lb here, so rpm·torque/5252 is horsepower.
			enginePower = rpm * torque_ftlb / 5252.0 - 7.0;

			aeroPower = m_Area_sqft * m_DragCoeficient * speed_mph * speed_mph * speed_mph / 156000;
			// This line replaces the value of the line above, so the aero power used is
			// GetAeroPower at speed_mph·1.6 km/h.
			aeroPower = GetAeroPower(m_DragCoeficient, speed_mph * 1.6, m_Area_m2);

			rollingPower = lossFactor * enginePower;
			// Fixed-point iteration. gradePower uses the cosine of the previous angle, which
			// starts at 0. The loop stops when the percent grade changes by less than 0.01 or on
			// the fourth pass, since iCount must exceed 3.
			while (bContinue == 1)
			{
				iCount++;
				double temp_grade = grade_0;
				gradePower = safetyFact * totalWeight * gravity * velocity_mps * Math.Cos(grade) / 745.7;
				// The 745.7 factor turns the horsepower balance into watts before dividing by
				// weight·g·speed in m/s. If the ratio falls outside [-1, 1], for example at zero
				// speed where the divisor is 0, Math.Asin returns NaN and so does the grade.
				grade = Math.Asin((enginePower - aeroPower - rollingPower - gradePower) * 745.7 / (totalWeight * gravity * velocity_mps));
				grade_0 = Math.Tan(grade) * 100;
				if (Math.Abs(grade_0 - temp_grade) < scp || iCount > maxCount)
				{
					bContinue = 0;
				}
			}
			grade_0 = Math.Round(grade_0, 2);
			return grade_0;
		}

		/// <summary>
		/// Each check runs only if the one before it passed; the cruise check and both
		/// startability checks must all pass for the returned value to be true.
		/// </summary>
		public bool FindCandidateEnginesI(string engine, double peakTorque_nm, Dictionary<double, double> ratings_nm)
		{
			bool pass = false;
			m_SelectedEngine = engine;
			// The rpm band, the peak search and the later checks all read the fields set here, so
			// these assignments come before any check.
			m_RPMRatings_nm = ratings_nm;
			SetRPMRange();
			m_PeakTorque_nm = peakTorque_nm;
			// The peak torque is rounded to whole N·m.
			m_Torque_Nm = (int)Math.Round(peakTorque_nm, 0);
			double Val = Math.Round(peakTorque_nm / 1.356, 0);
			m_Torque_ftlb = int.Parse(Val.ToString());
			SetVelocity();
			// FindPeakRPM may replace m_PeakTorque_nm with the highest torque in the ratings, but
			// m_Torque_Nm keeps the rounded argument.
			FindPeakRPM();
			// CheckGradeRoadTerrain below reads m_RpmTorques_Nm through CheckGradeAtRatios, so the
			// copy must be rebuilt before it runs.
			m_RpmTorques_Nm = new Dictionary<double, double>();
			foreach (double rpm in ratings_nm.Keys)
			{
				m_RpmTorques_Nm.Add(rpm, ratings_nm[rpm]);
			}
			// Road terrain gradeability and the cruise rpm band gate the remaining checks, and
			// failing either returns false at once.
			if (CheckGradeRoadTerrain().Result)
			{
				double temp = 0;
				if (CheckDataRPM(out temp).Result)
				{
					if (CheckGradeFirstGear().Result)
					{
						pass = CheckGradeCruise().Result;
						pass = pass && CheckStartability(m_FirstGearRatio, m_RequiredStartability).Result;
						pass = pass && CheckStartability(m_SecondGearRatio, m_RequiredStartabilityInSecondGear).Result;
					}
				}
			}
			return pass;
		}

		/// <summary>
		/// Runs the performance checks for the road surface and appends one result per check to
		/// outputs. The return value is the result of the last check run. A surface other than the
		/// four named ones leaves outputs empty and returns false. This method does not refresh
		/// m_RpmTorques_Nm.
		/// </summary>
		public bool FindCandidateEnginesII(string engine, double peakTorque_nm, Dictionary<double, double> ratings_nm, out List<CheckResultData> outputs)
		{
			double speed = 0;
			double ratio = 0;
			double grade = 0;
			bool result = false;
			outputs = new List<CheckResultData>();
            
			m_PeakTorque_nm = peakTorque_nm;
			m_Torque_Nm = (int)Math.Round(peakTorque_nm, 0);
			double dVal = m_Torque_Nm / 1.356;
			m_Torque_ftlb = int.Parse(Math.Round(dVal,0).ToString());
			m_SelectedEngine = engine;
			m_RPMRatings_nm = ratings_nm;
			SetRPMRange();
			SetVelocity();
			FindPeakRPM();
			// Highway and national road share a single check at 80 km/h on a 0.5 % grade using any
			// gear.
			if (m_SelectedRoadSurface == "Highway" || m_SelectedRoadSurface == "NationalRoad")
			{
				speed = 80;
				grade = 0.5;
				double gCalc = 0;
				result = CheckAtRatios(speed, grade, out gCalc);
				outputs.Add(new CheckResultData(result, grade, speed, gCalc, CheckPoint.Performance));
			}
			if (m_SelectedRoadSurface == "OffRoad")
			{
				// Walks the OffRoad rows that SetVelocity built (20 km/h at 2 %, 12 km/h at 8 %, 8
				// km/h at 15 %). The first failing row is added a second time and ends the method
				// with false.
				foreach (double key in m_VelocityList_kmh.Keys)
				{
					double gCalc = 0;
					foreach (CalculationData cData in this.m_VelocityList_kmh[key])
					{
						result = CheckAtRatios(cData.Velocity_kmh, cData.RequiredGrade, out gCalc);
						outputs.Add(new CheckResultData(result, cData.RequiredGrade, cData.Velocity_kmh, gCalc, CheckPoint.Performance));
						if (!result)
						{
							outputs.Add(new CheckResultData(result, cData.RequiredGrade, cData.Velocity_kmh, gCalc, CheckPoint.Performance));
							return result;
						}
					}
				}
			}
			if (m_SelectedRoadSurface == "City")
			{
				if (m_PercentageCityHighway < 20)
				{
					speed = 30;
					grade = 2.5;
					double gCalc = 0;
					result = CheckAtRatios(speed, grade, out gCalc);
					outputs.Add(new CheckResultData(result, grade, speed, gCalc, CheckPoint.Performance));
				}
				// In the mixed band the 80 km/h top-gear check runs only if the 35 km/h check
				// passed. A failure at 35 km/h is reported and becomes the return value.
				if (m_PercentageCityHighway >= 20 && m_PercentageCityHighway < 80)
				{
					speed = 35;
					grade = 2.5;
					double gCalc = 0;
					result = CheckAtRatios(speed, grade, out gCalc);
					if (!result)
					{
						outputs.Add(new CheckResultData(result, grade, speed, gCalc, CheckPoint.Performance));
					}
					if (result)
					{
						speed = 80;
						grade = 0.5;
						ratio = m_TopGearRatio;
						result = CheckRoad(speed, ratio, grade, out gCalc);
						outputs.Add(new CheckResultData(result, grade, speed, gCalc, CheckPoint.Performance));
					}
				}
				if (m_PercentageCityHighway >= 80)
				{
					speed = 80;
					grade = 0.5;
					ratio = m_TopGearRatio;
					double gCalc = 0;
					result = CheckRoad(speed, ratio, grade, out gCalc);
					outputs.Add(new CheckResultData(result, grade, speed, gCalc, CheckPoint.Performance));
				}
			}
			return result;
		}

		/// <summary>
		/// Computes the wheel power needed at speed_kmh on a grade given in percent, then tries
		/// each ratio in list order (top gear first). A ratio passes when the torque needed at its
		/// rpm does not exceed the curve torque there. On success or failure, calculatedGrade is
		/// the gradeability for that rpm and the needed torque.
		/// </summary>
		private bool CheckAtRatios(double speed_kmh, double grade, out double calculatedGrade)
		{
			double requiredPower = 0;
			double requiredPower1 = 0;
			double aeroPower = 0;
			double rollPower = 0;
			double gradeAngle = 0;
			double speed_mps = 0;
			double req_Torque = 0;
			double calculated_grade = 0;
			double requiredRPM = 0;
			string[] tmp;
			calculatedGrade = 0;
				
			aeroPower = GetAeroPower(m_DragCoeficient, speed_kmh, m_Area_m2);
			rollPower = GetRollPower(m_RollingFactor, m_RollingFactorOne, m_Weight_kg, grade, speed_kmh);
			gradeAngle = Math.Atan(grade / 100);
			speed_mps = speed_kmh * 1000 / 3600;
			// Grade power in kW, m·g·v·sin(atan(grade/100))/1000.
			requiredPower = m_Weight_kg * 9.81 * speed_mps * Math.Sin(gradeAngle)/1000;
			tmp = m_TransmissionRatioList.Split(',');
			requiredPower1 = aeroPower + rollPower + requiredPower;
			for (int i = 0; i < tmp.Length; ++i)
			{
				requiredRPM = m_AxleRatio * double.Parse(tmp[i]) * 60.0 * speed_kmh / (m_TireSize_m * 2.0 * 3.14 * 3.6);
				// The rpm actually used comes from Speed2Rpm, which replaces the value of the line
				// above.
				requiredRPM = Speed2Rpm(speed_kmh, m_AxleRatio, m_TireSize_m, double.Parse(tmp[i]));
				// Turns kW into N·m as P·60000/(2π·rpm). For example, 50 kW at 1500 rpm needs
				// 3000000/9420 ≈ 318.5 N·m.
				req_Torque = requiredPower1 * 60000 / (requiredRPM * 2.0 * 3.14);
				// calculated_grade holds the interpolated curve torque here, not a grade. It is 0
				// when the rpm lies outside the rating points, and that ratio is then skipped.
				FindTorqueForRPMs(requiredRPM, out calculated_grade);
				if (calculated_grade != 0)
				{
					if (req_Torque <= calculated_grade)
					{
						calculatedGrade = CalculateGrade(requiredRPM, speed_kmh / 1.6, req_Torque);
						return true;
					}
				}
			}
			// When no ratio passes, the reported grade uses the rpm and torque of the last ratio
			// tried.
			calculatedGrade = CalculateGrade(requiredRPM, speed_kmh / 1.6, req_Torque);
			return false;
		}

		/// <summary>
		/// Always uses the top gear ratio, whatever ratio is passed, and compares the torque needed
		/// at its rpm with m_PeakTorque_nm rather than with the interpolated curve.
		/// </summary>
		private bool CheckRoad(double speed_kmh, double ratio, double grade, out double calculatedGrade)
		{
			ratio = m_TopGearRatio;
			double aeroPower = 0.6 * m_Area_m2 * m_DragCoeficient * (speed_kmh / 3.6 * speed_kmh / 3.6 * speed_kmh / 3.6) / 1000;
			aeroPower = GetAeroPower(m_DragCoeficient, speed_kmh, m_Area_m2);
			double rollPower = m_RollingFactor * m_Weight_kg * 9.81 * speed_kmh / 3.6 / 1000;
			rollPower = GetRollPower(m_RollingFactor, m_RollingFactorOne, m_Weight_kg, grade, speed_kmh);
			// The total demand is rounded to whole kW before it is turned into torque.
			double requiredPower1 = Math.Round((double)(m_Weight_kg * 9.81 * Math.Sin(Math.Atan(grade / 100)) * (speed_kmh / 3.6 / 1000) + (aeroPower + rollPower)), 0);
			double req_RPM;
			double req_Torque;
			double speed =speed_kmh * ratio * m_AxleRatio * 60.0 / (m_TireSize_m * 3.14 * 2.0 * 3.6);
			speed = Speed2Rpm(speed_kmh, m_AxleRatio, m_TireSize_m, ratio);

			req_RPM = speed;
			req_Torque = requiredPower1 * 60000 / (req_RPM * 2.0 * 3.14);
			calculatedGrade = CalculateGrade(req_RPM, speed_kmh / 1.6, req_Torque);
			if (req_Torque <= m_PeakTorque_nm)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Takes the largest road load power over the profile's target points: road terrain, then
		/// highway at 80 km/h or city at 35 km/h chosen by the city/highway share, then cruise
		/// speed and maximum speed, each with its own grade. It always returns true.
		/// </summary>
		public bool FindRequiredPower(out double maxPower)
		{
			maxPower = 0;
			double powerValue;
			double maximumPower = 0;
			SetVelocity();
			powerValue = CalculatePower(m_GradeData.RoadTerrainData.VelocityForRoadTerrain, m_GradeData.RoadTerrainData.GradeForRoadTerrain);
			maximumPower = powerValue;
			if (m_PercentageCityHighway >= 80)
			{
				powerValue = CalculatePower(80, m_GradeData.RoadTerrainData.GradeForHighway);
				if (powerValue > maximumPower)
				{
					maximumPower = powerValue;
				}
			}
			if (m_PercentageCityHighway < 80 && m_PercentageCityHighway >= 20)
			{
				powerValue = CalculatePower(80, m_GradeData.RoadTerrainData.GradeForHighway);
				if (powerValue > maximumPower)
				{
					maximumPower = powerValue;
				}
				powerValue = CalculatePower(35, m_GradeData.RoadTerrainData.GradeForCity);
				if (powerValue > maximumPower)
				{
					maximumPower = powerValue;
				}
			}
			if (m_PercentageCityHighway < 20)
			{
				powerValue = CalculatePower(35, m_GradeData.RoadTerrainData.GradeForCity);
				if (powerValue > maximumPower)
				{
					maximumPower = powerValue;
				}
			}
			powerValue = CalculatePower(m_CruiseSpeed_kmh, m_GradeData.GradeForTargetSpeed);
			if (powerValue > maximumPower)
			{
				maximumPower = powerValue;
			}
			powerValue = CalculatePower(m_MaxSpeed_kmh, m_GradeData.GradeForMaxSpeed);
			if (powerValue > maximumPower)
			{
				maximumPower = powerValue;
			}
			maxPower = maximumPower;
			return true;
		}

		/// <summary>
		/// Grade power from the grade argument is added to aero and rolling power.
		/// </summary>
		private double CalculatePower(double velocity_kmh, double grade)
		{
			double aeroPower = GetAeroPower(this.m_DragCoeficient, velocity_kmh, this.m_Area_m2);
			double rollPower = GetRollPower(m_RollingFactor, m_RollingFactorOne, m_Weight_kg, grade, velocity_kmh);
			// For 10000 kg on 5 % at 30 km/h: 98100·sin(atan(0.05))·8.333/1000 ≈ 40.8 kW.
			double gradePower = m_Weight_kg * 9.81 * Math.Sin(Math.Atan(grade / 100)) * (velocity_kmh / 3.6) / 1000;

			return aeroPower + rollPower + gradePower;
		}

		/// <summary>
		/// Returns null for null input and when no engine qualifies. Otherwise it returns the
		/// qualifying engines with duplicates removed, where two entries count as the same when
		/// engine, emission, horsepower and torque all match and the first one is kept.
		/// </summary>
		public List<EngineRatingData> FindMatchEngines(List<EngineRatingData> input)
		{
			List<EngineRatingData> output = new List<EngineRatingData>();
			List<EngineRatingData> greens = new List<EngineRatingData>();
			List<EngineRatingData> sYellows = new List<EngineRatingData>();

			bool green = false;
			if (input == null)
			{
				return null;
			}

			foreach (EngineRatingData indata in input)
			{
					EngineRatingData temp = indata;
					foreach (double key in indata.Ratings.Keys)
					{
						// Engine power in kW from the rating point, 2π·rpm·torque/60000 with 2π
						// taken as 6.28.
						temp.EnginePower = 6.28 * key * indata.Ratings[key] / 60000;
						// Road speed in km/h in first gear at this rpm. For 1500 rpm, first gear
						// 6.8, axle 4.1 and r = 0.5: 157/6.8/4.1·0.5·3.6 ≈ 10.1 km/h.
						temp.VehicleSpeed = key * 2 * 3.14 / 60 / m_FirstGearRatio / m_AxleRatio * m_TireSize_m * 3.6;
						double aeroPower = GetAeroPower(m_DragCoeficient, temp.VehicleSpeed, m_Area_m2);
						double rollPower = m_RollingFactor * m_Weight_kg * 9.81 * temp.VehicleSpeed / 3.6 / 1000;
						rollPower = GetRollPower(m_RollingFactor, m_RollingFactorOne, m_Weight_kg, 1, temp.VehicleSpeed);
						double dbVal = ((double)indata.GradeForFirstGear) / 100;
						dbVal = Math.Atan(dbVal);
						dbVal = Math.Sin(dbVal);
						double gradePower = m_Weight_kg * 9.81 * dbVal * (temp.VehicleSpeed / 3.6) / 1000;
						double tmp = aeroPower + rollPower + gradePower;
						tmp = Math.Round(tmp, 2);
						// The first rating point whose power covers the rounded demand marks the
						// engine green, and the break stops the search of its remaining points.
						if (temp.EnginePower >= tmp)
						{

							temp.IsGreen = true;
							greens.Add(temp);
							sYellows.Add(temp);
							green = true;
							break;
						}
					}
			}
			if (green)
			{
				// Keeps the first occurrence of each engine, emission, horsepower and torque
				// combination in the order the greens were found.
				for (int i = 0; i < greens.Count; ++i)
				{
					EngineRatingData temp1 = greens[i];
					bool isPresent1 = false;
					if (output.Count == 0)
					{
						output.Add(temp1);
					}
					else
					{
						foreach (EngineRatingData temp2 in output)
						{
							if (temp2.Engine == temp1.Engine && temp2.Emission == temp1.Emission && temp2.HorsePower == temp1.HorsePower && temp2.Torque == temp1.Torque)
							{
								isPresent1 = true;
								break;
							}
						}
						if (isPresent1 == false)
						{
							output.Add(temp1);
						}
					}
				}
				return output;
			}
			return null;
		}

		private void SetRPMRange()
		{
			m_RPM_Range = new int[2];
			// Replaces the freshly allocated array with the one returned by the lookup.
			m_RPM_Range = GetRPMForEngineAndGuage(m_SelectedEngine, m_Gauge);
		}

		/// <summary>
		/// Matches the engine name by substring, so a later block overrides an earlier one when a
		/// name contains more than one key. For example, ISD6.7 with Balanced gives 1600–2000. An
		/// unmatched engine or gauge returns {0, 0}, which CheckDataRPM then fails for any nonzero
		/// rpm.
		/// </summary>
		public int[] GetRPMForEngineAndGuage(string Engine, UserGauge.UserGaugeType guage)
		{
			int[] RPMRange = new int[2];
			string emission = GetEngineEmissionByEngineName(Engine);
			if (Engine.Contains("ISB3.9") || Engine.Contains("ISB5.9") || Engine.Contains("ISD4.5"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1200;
					RPMRange[1] = 1600;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 1600;
					RPMRange[1] = 2000;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 2000;
					RPMRange[1] = 2300;
				}
			}
			if (Engine.Contains("ISD6.7"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1100;
					RPMRange[1] = 1600;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 1600;
					RPMRange[1] = 2000;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 2000;
					RPMRange[1] = 2300;
				}
			}
			if (Engine.Contains("ISC8.3"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1100;
					RPMRange[1] = 1500;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 1500;
					RPMRange[1] = 1800;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 1800;
					RPMRange[1] = 2000;
				}
			}
			if (Engine.Contains("ISF2.8"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1400;
					RPMRange[1] = 2100;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 2100;
					RPMRange[1] = 2700;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 2700;
					RPMRange[1] = 3600;
					// For ISF2.8 at Performance the upper limit drops to 3200 when m_Weight_kg
					// exceeds 35, which holds whenever MaxWeight is at least 1, since
					// SetProfileData multiplies it by 1000.
					if (m_Weight_kg > 35)
					{
						RPMRange[1] = 3200;
					}
				}
			}
			if (Engine.Contains("ISF3.8"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1200;
					RPMRange[1] = 1800;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 1800;
					RPMRange[1] = 2200;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 2200;
					RPMRange[1] = 2600;
				}
			}
			if (Engine.Contains("ISL8.9"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1100;
					RPMRange[1] = 1400;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 1400;
					RPMRange[1] = 1800;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 1800;
					RPMRange[1] = 2000;
				}
			}
			if (Engine.Contains("ISL9.5"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1100;
					RPMRange[1] = 1400;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 1400;
					RPMRange[1] = 1600;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 1600;
					RPMRange[1] = 1800;
				}
			}
			if (Engine.Contains("ISZ13"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1000;
					RPMRange[1] = 1300;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 1300;
					RPMRange[1] = 1600;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 1600;
					RPMRange[1] = 1800;
				}
			}
			if (Engine.Contains("ISG11"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1000;
					RPMRange[1] = 1300;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 1300;
					RPMRange[1] = 1600;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 1600;
					RPMRange[1] = 1900;
				}
			}
			if (Engine.Contains("ISG12"))
			{
				if ((int)guage == (int)UserGauge.UserGaugeType.FuelEconomy)
				{
					RPMRange[0] = 1000;
					RPMRange[1] = 1300;
				}
				if (guage == UserGauge.UserGaugeType.Balanced)
				{
					RPMRange[0] = 1300;
					RPMRange[1] = 1600;
				}
				if (guage == UserGauge.UserGaugeType.Performance)
				{
					RPMRange[0] = 1600;
					RPMRange[1] = 1900;
				}
			}
			return RPMRange;
		}

		/// <summary>
		/// Returns the Engine_Emission of the last matching row, or an empty string for a null or
		/// empty name or when no row matches. Rows are filtered by model name, an emission
		/// substring using LIKE with % on both sides, and the stored rated horsepower.
		/// </summary>
		private string GetEngineEmissionByEngineName(string modelName)
		{
			string engine_Emission = string.Empty;
			if (string.IsNullOrEmpty(modelName) == false)
			{
				// Doubling single quotes keeps a quote inside the SQL string literal instead of
				// ending it.
				string safeModelName = modelName.Replace("'", "''");
				string safeEmission = (this.m_Emission ?? string.Empty).Replace("'", "''");
				DataTable result = SqlEngine.GetDataTable("SELECT Engine_Emission FROM China_Engine_Fuel_Rating engine WHERE Model_Name = '" + safeModelName + "' AND Engine_Emission like '%" + safeEmission + "%' AND Rated_HorsePower = '" + this.m_HorsePower + "'");
				if (result != null)
				{
					foreach (var row in result.Rows)
					{
						engine_Emission = Convert.ToString(((DataRow)row)["Engine_Emission"].ToString());
					}
				}
			}
			return engine_Emission;
		}

		/// <summary>
		/// Returns the stored array itself, so writing into it changes the band that CheckDataRPM
		/// tests.
		/// </summary>
		public int[] RPMRange()
		{
			return m_RPM_Range;
		}

		/// <summary>
		/// Each call replaces the table with a new dictionary, which drops any rows
		/// CheckBasicePerformance added. The CalculationData arguments used here are velocity,
		/// tolerance, rpm, torque and required grade, so Highway's first row is 60 km/h with
		/// tolerance 0.5 and required grade 1. An unknown surface gives an empty table.
		/// </summary>
		private void SetVelocity()
		{
			List<CalculationData> list = new List<CalculationData>();
			this.m_VelocityList_kmh = new Dictionary<double, List<CalculationData>>();
			CalculationData iData;
			switch (m_SelectedRoadSurface)
			{
				case "Highway":
					iData = new CalculationData(60, 0.5, 0, 0, 1, "","",0);
					list.Add(iData);
					this.m_VelocityList_kmh.Add(60, list);
					iData = new CalculationData(30, 0.5, 0, 0, 2, "", "",0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(30, list);
					iData = new CalculationData(27.5, 0.75, 0, 0, 3, "", "",0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(27.5, list);
					iData = new CalculationData(25, 1, 0, 0, 4, "", "",0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(25, list);
					break;
				case "OffRoad":

					iData = new CalculationData(20, 0, 0, 0, 2, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(20, list);
					iData = new CalculationData(12, 1, 0, 0, 8, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(12, list);
					iData = new CalculationData(8, 2, 0, 0, 15, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(8, list);
					break;
				case "City":
					iData = new CalculationData(45, 0, 0, 0, 1, "", "", 0);
					list.Add(iData);
					this.m_VelocityList_kmh.Add(45, list);
					iData = new CalculationData(30, 0, 0, 0, 2, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(30, list);
					iData = new CalculationData(25, 0.25, 0, 0, 3, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(25, list);
					iData = new CalculationData(20, 0.50, 0, 0, 4, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(20, list);
					break;
				case "NationalRoad":
					// The -1 row is a placeholder. CheckBasicePerformance and
					// CalculatePerformanceGrade mark it "N/A" and give it no rpm or grade.
					iData = new CalculationData(-1, -1, 0, 0, 1, "", "", 0);
					list.Add(iData);
					this.m_VelocityList_kmh.Add(-1, list);
					iData = new CalculationData(45, 0.25, 0, 0, 2, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(45, list);
					iData = new CalculationData(30, 0.50, 0, 0, 3, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(30, list);
					iData = new CalculationData(25, 0.75, 0, 0, 4, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(25, list);
					iData = new CalculationData(20, 1, 0, 0, 5, "", "", 0);
					list = new List<CalculationData>();
					list.Add(iData);
					this.m_VelocityList_kmh.Add(20, list);
					break;
			}
		}

		/// <summary>
		/// Needs the rating dictionaries and velocity table, so it runs on an instance built with
		/// ratings or after FindCandidateEnginesI. The return value is the basic performance result
		/// only, and every other check goes into checkList.
		/// </summary>
		public bool Calculate(out Dictionary<double, List<CalculationData>> calData, out CheckResultList checkList)
		{
			CheckResultData startability = new CheckResultData(), startability2 = new CheckResultData(), gradeCruise = new CheckResultData();
			CheckResultData gradeTopGear = new CheckResultData(), gradeGearDown = new CheckResultData(), gradeFirst = new CheckResultData(), roadTerrian = new CheckResultData();

			CheckResultData basic;
			// Runs first because it fills m_VelocityList_kmh with rpm rows. calData keeps a
			// reference to that dictionary, so it still holds the filled table after
			// FindCandidateEnginesII replaces the field through SetVelocity.
			bool performance = CheckBasicePerformance(out calData, out basic);
			double calculatedRPM = 0;
			CheckResultData dataRPM = CheckDataRPM(out calculatedRPM);
			startability = CheckStartability(this.m_FirstGearRatio, this.m_RequiredStartability);
			startability2 = CheckStartability(this.m_SecondGearRatio, this.m_RequiredStartabilityInSecondGear);
			gradeCruise = CheckGradeCruise();
			gradeTopGear = CheckGradeGear(this.m_TopGearRatio, CheckPoint.TopGear);
			gradeGearDown = CheckGradeGear(this.m_GearDownRatio, CheckPoint.GearDown);
			gradeFirst = CheckGradeFirstGear();
			roadTerrian = CheckGradeRoadTerrain();

			List<CheckResultData> outputs;
			// This reruns SetRPMRange, SetVelocity and FindPeakRPM and resets the torque fields.
			// The checks above had already run, so their results used the earlier values.
			FindCandidateEnginesII(this.m_SelectedEngine, this.m_PeakTorque_nm, this.m_RPMRatings_nm, out outputs);

			CheckResultData highwayCheck = new CheckResultData(true, 0, 0, 0, CheckPoint.Performance);
			CheckResultData citiesCheck = new CheckResultData(true, 0, 0, 0, CheckPoint.Performance);
			CheckResultData nationalCheck = new CheckResultData(true, 0, 0, 0, CheckPoint.Performance);
			CheckResultData offRoadCheck = new CheckResultData(true, 0, 0, 0, CheckPoint.Performance);
			// Entries go by position: the first into the highway slot, then cities, national and
			// off-road, as far as the list reaches. Slots not reached keep a passing zero result.
			if (outputs != null)
			{
				highwayCheck = outputs[0];
				if (outputs.Count == 2)
				{
					citiesCheck = outputs[1];
				}
				if (outputs.Count == 3)
				{
					citiesCheck = outputs[1];
					nationalCheck = outputs[2];
				}
				if (outputs.Count == 4)
				{
					citiesCheck = outputs[1];
					nationalCheck = outputs[2];
					offRoadCheck = outputs[3];
				}
			}


			checkList = new CheckResultList(dataRPM, new CheckResultData(), startability, startability2, gradeCruise, 
				gradeTopGear, gradeGearDown, gradeFirst, roadTerrian, highwayCheck, citiesCheck, nationalCheck, offRoadCheck);

			return performance;
		}

		private CheckResultData CheckDataRPM(out double rpm)
		{
			// Cruise rpm in top gear from mph and revolutions per mile. For axle 4.1, 50 mph, 513
			// rev/mile and top gear 0.78: 4.1·50·513·0.78/60 ≈ 1367. Both band limits are
			// inclusive.
			rpm = m_AxleRatio * m_CruiseSpeed_Eng * m_TireSize_Eng * m_TopGearRatio / 60;
			rpm = Math.Round(rpm, 0);
			
			bool Result = true;
            if ((rpm < (m_RPM_Range[0])) || (rpm > (m_RPM_Range[1])))
            {
                Result = false;
            }
			return new CheckResultData(Result, m_RPM_Range[0], m_RPM_Range[1], rpm, CheckPoint.RPM);
		}

		private CheckResultData CheckStartability(double gearRatio, double requiredStartability)
		{
			// Startability from the engine's fixed start torque. For ISB5.9 (370), first gear 6.8,
			// axle 4.1, 513 rev/mile and 22222: 5291903/237775 ≈ 22.26, which rounds to 22.
			// Convert.ToInt16 rounds to nearest and throws OverflowException outside the Int16
			// range. An unknown engine gives start torque -1 and a negative result.
			int FE = Convert.ToInt16(GetStartTorque() * gearRatio * m_AxleRatio * m_TireSize_Eng / (10.7 * m_Weight_Eng));
			bool Result = false;
			if (FE >= requiredStartability)
				Result = true;

			return new CheckResultData(Result, requiredStartability, 0, FE, CheckPoint.Start);
		}

		/// <summary>
		/// Chooses the cruise check from the city/highway share. At 80 % or more, top gear at 80
		/// km/h must climb the highway grade using the rounded peak torque. Between 20 % and 80 %,
		/// a failure at 80 km/h falls back to the city grade at 35 km/h in any gear. Below 20 %,
		/// only the city check runs. The reported required grade is the one last checked.
		/// </summary>
		private CheckResultData CheckGradeCruise()
		{
			int requiredGear = 0;
			
			double Grade = 0;
			double requiredRPM;
			double requiredSpeed;
			bool Result = false;
			double requiredGrdHWKph_pct = 0;
			if (m_PercentageCityHighway >= 80)
			{
				requiredSpeed = 80;
				requiredGrdHWKph_pct = m_GradeData.RoadTerrainData.GradeForHighway;
				requiredRPM = Speed2Rpm(requiredSpeed, m_AxleRatio, m_TireSize_m, m_TopGearRatio);
				Grade = CalculateGrade(requiredRPM, requiredSpeed / 1.6, m_Torque_Nm);
				if (Grade >= requiredGrdHWKph_pct)
					Result = true;
			}
			if (m_PercentageCityHighway < 80 && m_PercentageCityHighway >= 20)
			{
				requiredSpeed = 80;
				requiredGrdHWKph_pct = m_GradeData.RoadTerrainData.GradeForHighway;
				requiredRPM = Speed2Rpm(requiredSpeed, m_AxleRatio, m_TireSize_m, m_TopGearRatio);
				Grade = CalculateGrade(requiredRPM, requiredSpeed / 1.6, m_Torque_Nm);
				if (Grade >= requiredGrdHWKph_pct)
				{
					Result = true;
				}
				else
				{
					requiredSpeed = 35;
					requiredGrdHWKph_pct = m_GradeData.RoadTerrainData.GradeForCity;
					// Speed is passed in km/h; CheckGradeAtRatios converts it to mph itself.
					Result = CheckGradeAtRatios(requiredSpeed, requiredGrdHWKph_pct, out Grade, out requiredGear);
				}
			}
			if (m_PercentageCityHighway < 20)
			{
				requiredSpeed = 35;
				requiredGrdHWKph_pct = m_GradeData.RoadTerrainData.GradeForCity;
				Result = CheckGradeAtRatios(requiredSpeed, requiredGrdHWKph_pct, out Grade, out requiredGear);
			}

			return new CheckResultData(Result, requiredGrdHWKph_pct, 0, Grade, CheckPoint.Cruise);
		}

		/// <summary>
		/// Tries the ratios in list order and passes at the first one whose rpm has curve torque
		/// and whose gradeability reaches requiredGrade, with numGear counted by GetGearNumber. It
		/// reads only m_RpmTorques_Nm, which must hold at least one point, and on failure it
		/// returns a grade of 0.
		/// </summary>
		private bool CheckGradeAtRatios(double speed_kmh, double requiredGrade, out double calculatedGrade, out int numGear)
		{
			double power;
			double Grade = 0;
			double rpm = 0;
			double[] availableRatios = new double[0];
			numGear = 0;
			if (m_TransmissionRatioList != null)
				availableRatios = m_TransmissionRatioList.Split(',').Select(str => double.Parse(str)).ToArray();
			double aeroPower = GetAeroPower(m_DragCoeficient, speed_kmh, m_Area_m2);
			power = GetRollPower(m_RollingFactor, m_RollingFactorOne, m_Weight_kg, requiredGrade, speed_kmh);
			int i = 0;
			double[] rpmPoints = new double[m_RpmTorques_Nm.Keys.Count];
			rpmPoints = m_RpmTorques_Nm.Keys.ToArray();
			double[] torquesPoints = new double[m_RpmTorques_Nm.Count];
			foreach (double d in m_RpmTorques_Nm.Keys)
			{
				torquesPoints[i] = m_RpmTorques_Nm[d];
				i++;
			}
			i = 0;
			for (; i < availableRatios.Length; ++i)
			{
				rpm = Speed2Rpm(speed_kmh, m_AxleRatio, m_TireSize_m, availableRatios[i]);
				
				// The rpm used is mph times axle, revolutions per mile and ratio over 60, which
				// replaces the Speed2Rpm value above.
				rpm = (((speed_kmh / 1.6) * m_AxleRatio * m_TireSize_Eng * availableRatios[i]) / 60.0);
				// Once a ratio pushes the rpm past the last rating point, no later ratio in the
				// list is tried.
				if (rpm > rpmPoints[rpmPoints.Length - 1])
					break;
				// Grade holds the interpolated torque here, and 0 means the rpm lies outside the
				// curve.
				FindTorqueForRPMs(rpm, out Grade);
				calculatedGrade = CalculateGrade(rpm, speed_kmh / 1.6, Grade);
				if (Grade != 0)
				{
					if (calculatedGrade >= requiredGrade)
					{
						numGear = GetGearNumber(i);
						return true;
					}
				}
			}
			// Net effect on failure: after trying every ratio numGear ends as 0, and after a break
			// at index i it ends as count − i − 1, so a break at index 2 of six ratios gives 3.
			if (i == availableRatios.Length)
				numGear = GetGearNumber(i--);
			numGear = GetGearNumber(i+1);
			calculatedGrade = 0;
			return false;
		}

		/// <summary>
		/// Reports the gradeability at cruise speed for the given ratio, and its result is always
		/// true. An rpm outside the curve gives torque 0 and therefore a low grade.
		/// </summary>
		private CheckResultData CheckGradeGear(double ratio, CheckPoint point)
		{
			double rpm = m_AxleRatio * this.m_CruiseSpeed_Eng * this.m_TireSize_Eng * ratio / 60.0;
			double torque = 0;
			FindTorqueForRPMs(rpm, out torque);

			double calculateGrade = CalculateGrade(rpm, this.m_CruiseSpeed_kmh / 1.6, torque);
			return new CheckResultData(true, 0, 0, calculateGrade, point);
		}

		private CheckResultData CheckGradeFirstGear()
		{
			// FindPeakRPM may also update m_PeakTorque_nm as it runs.
			double rpm = FindPeakRPM();
			double speed_mph = Rpm2Speed(rpm, this.m_AxleRatio, this.m_TireSize_m, this.m_FirstGearRatio) / 1.6;
			double torque;
			FindTorqueForRPMs(rpm, out torque);
			double grade = CalculateGrade(rpm, speed_mph, torque);
			// A negative grade is reported as 0, so the comparison never sees a negative value.
			if (grade < 0)
			{
				grade = 0;
			}
			bool Result = false;
			grade = Math.Round(grade, 2);
			if (grade >= this.m_GradeData.GradeForFirstGear)
				Result = true;
			string[] sData = m_RequiredGradeAtFirstGear.Split(',');
			// The pass test compares with GradeForFirstGear, while the reported required value is
			// the first entry of the comma-separated FirstGearGrades text.
			return new CheckResultData(Result, double.Parse(sData[0]), 0, grade, CheckPoint.FirstGear);
		}

		private CheckResultData CheckGradeRoadTerrain()
		{
			int gearNumber;
			int requiredSpeed = m_GradeData.RoadTerrainData.VelocityForRoadTerrain;
			double requiredGrade = m_GradeData.RoadTerrainData.GradeForRoadTerrain;
			double calculatedGrade = 0;
			bool Result = CheckGradeAtRatios(requiredSpeed, requiredGrade, out calculatedGrade, out gearNumber);
			return new CheckResultData(Result, requiredGrade, 0, calculatedGrade, CheckPoint.RoadTerrain, gearNumber);
		}

		/// <summary>
		/// Matches by substring, and a later match overrides an earlier one. An engine matching
		/// none of the names gives -1.
		/// </summary>
		private int GetStartTorque()
		{
			int startTorque = -1;
			if (m_SelectedEngine.Contains("ISF2.8"))
				startTorque = 133;
			if (m_SelectedEngine.Contains("ISF3.8"))
				startTorque = 230;
			if (m_SelectedEngine.Contains("ISB3.9"))
				startTorque = 295;
			if (m_SelectedEngine.Contains("ISB5.9"))
				startTorque = 370;
			if (m_SelectedEngine.Contains("ISB6.7"))
				startTorque = 479;
			if (m_SelectedEngine.Contains("ISC8.3"))
				startTorque = 593;
			if (m_SelectedEngine.Contains("ISD6.7"))
				startTorque = 448;
			if (m_SelectedEngine.Contains("ISD4.5"))
				startTorque = 303;
			if (m_SelectedEngine.Contains("ISL9.5"))
				startTorque = 1033;
			if (m_SelectedEngine.Contains("ISL8.9"))
				startTorque = 752;
			if (m_SelectedEngine.Contains("ISZ13"))
				startTorque = 853;
			if (m_SelectedEngine.Contains("ISG11"))
				startTorque = 774;
			if (m_SelectedEngine.Contains("ISG12"))
				startTorque = 774;
			

			return startTorque;
		}

		/// <summary>
		/// Fills each speed row with the rpm and curve torque of every gear whose rpm lies inside
		/// the ratings, grades each row, and fails at the first row with a positive required grade
		/// that fails both with and without tolerance. That row's required grade, speed and
		/// calculated grade (negative reported as 0) go into checkBasic.
		/// </summary>
		private bool CheckBasicePerformance(out Dictionary<double, List<CalculationData>> calData, out CheckResultData checkBasic)
		{
			List<CalculationData> iData, oData;
			List<double> rpms = new List<double>();
			double t;
			CalculationData temp1, temp2;
			int j = 0;
			checkBasic = new CheckResultData(true, 0, 0, 0, CheckPoint.None);
			Dictionary<double, List<CalculationData>> dataTemp = new Dictionary<double, List<CalculationData>>();
			// The loops walk a copy of the keys, so the table itself can be written back inside
			// them.
			foreach (double key in this.m_VelocityList_kmh.Keys)
			{
				dataTemp.Add(key, this.m_VelocityList_kmh[key]);
			}
			foreach (double key in dataTemp.Keys)
			{
				iData = dataTemp[key];
				temp1 = iData[0];
				temp1.ResultWithoutTolerance = "N/A";
				temp1.ResultWithTolerance = "N/A";
				if (temp1.Velocity_kmh != -1)
				{
					rpms.Clear();
					FindMatchedRPMs(key, out rpms);
					if (rpms.Count > 0)
					{
						for (int i = 0; i < rpms.Count; ++i)
						{
							// The rpm is cast to int before the torque lookup, which drops any
							// fraction.
							FindTorqueForRPMs((int)rpms[i], out t);
							if (i == 0)
							{
								// The first matched gear fills the existing row, and each further
								// gear adds a row with the same speed, tolerance and required
								// grade. If no gear matches, the row keeps rpm 0 and torque 0.
								temp1.RPM = rpms[0];
								temp1.Torque_nm = t;
								iData[0] = temp1;
							}
							else
							{
								temp2 = new CalculationData(temp1.Velocity_kmh, temp1.Tolerance, rpms[i], t, temp1.RequiredGrade, temp1.ResultWithTolerance, temp1.ResultWithoutTolerance, 0);
								temp2.ResultWithoutTolerance = "N/A";
								temp2.ResultWithTolerance = "N/A";
								iData.Add(temp2);
							}
						}
						m_VelocityList_kmh[key] = iData;
					}
				}
				++j;
			}
			dataTemp = new Dictionary<double, List<CalculationData>>();
			foreach (double key in this.m_VelocityList_kmh.Keys)
			{
				dataTemp.Add(key, this.m_VelocityList_kmh[key]);
			}
			foreach (double key in dataTemp.Keys)
			{
				// Skips the -1 placeholder key, which keeps its "N/A" marks.
				if (key > 0)
				{
					oData = CalculatePerformanceGrade(key, dataTemp[key]);
					m_VelocityList_kmh[key] = oData;
				}
			}

			calData = m_VelocityList_kmh;

			foreach (double key in calData.Keys)
			{
				iData = calData[key];

				foreach (CalculationData cce in iData)
				{
					if (cce.RequiredGrade > 0)
					{
						if (cce.ResultWithTolerance == "Fail" && cce.ResultWithoutTolerance == "Fail")
						{
							checkBasic.Required1 = cce.RequiredGrade;
							checkBasic.Required2 = cce.Velocity_kmh;
							if (cce.CalculatedGrade < 0)
							{
								checkBasic.Calculated = 0;
							}
							else
							{
								checkBasic.Calculated = cce.CalculatedGrade;
							}
							checkBasic.Result = false;
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Takes the first entry as the starting peak. A later entry with torque greater than or
		/// equal to it replaces it, so ties go to the higher-listed rpm. For {1000: 800, 1400:
		/// 1000, 1800: 1000} it returns 1800. m_PeakTorque_nm changes only on a replacement, and an
		/// empty dictionary returns 0.
		/// </summary>
		private double FindPeakRPM()
		{
			double peakRPM = 0;
			double peakTorque = 0;
			double temp = 0;
			foreach (double key in this.m_RPMRatings_nm.Keys)
			{
				if (temp == 0)
				{
					peakRPM = key;
					peakTorque = this.m_RPMRatings_nm[key];
				}
				else
				{
					if (this.m_RPMRatings_nm[key] >= peakTorque)
					{
						peakTorque = this.m_RPMRatings_nm[key];
						peakRPM = key;
						m_PeakTorque_nm = peakTorque;
					}
				}
				++temp;
			}
			return peakRPM;
		}

		public bool CheckRPMAtCruiseSpeed(double axleRatio, double tire, double transmissionRatio, double speed, double rpmLow, double rpmHigh)
		{
			// For axle 4.1, 80 km/h, ratio 0.78 and r = 0.5: 15350.4/11.304 ≈ 1358. Both bounds
			// are inclusive.
			double rpm = (axleRatio * 60 * speed * transmissionRatio / (tire * 2 * 3.14 * 3.6));
			rpm = Math.Round(rpm, 0);
			if (rpm < rpmLow || rpm > rpmHigh) return false;
			return true;
		}

		/// <summary>
		/// Returns false with an empty list when there is only one ratio. Otherwise it lists, in
		/// ratio order, the rounded rpm of each gear at this speed that lies strictly between the
		/// first and last rating rpm.
		/// </summary>
		private bool FindMatchedRPMs(double velocity, out List<double> rpmList)
		{
			rpmList = new List<double>();
			if (!this.m_TransmissionRatioList.Contains(','))
			{
				return false;
			}
			string[] gears = m_TransmissionRatioList.Split(',');
			double[] rpmPts = new double[m_RPMRatings_nm.Keys.Count];
			m_RPMRatings_nm.Keys.CopyTo(rpmPts, 0);
			double rpmMin = rpmPts[0];
			double rpmMax = rpmPts[rpmPts.Length-1];
			for (int i = 0; i < gears.Length; ++i)
			{
				double gearRatio = Convert.ToDouble(gears[i]);
				double rpm = Convert.ToDouble(velocity) * m_AxleRatio * gearRatio * 60.0 / (m_TireSize_m * 3.1416 * 2 * 3.6);
				// The conversion runs before the range test, so an rpm above 32767 throws
				// OverflowException even though it would be left out.
				int rpm_Int = Convert.ToInt16(Math.Round(rpm, 0));
				if (rpm > rpmMin && rpm < rpmMax)
				{
					rpmList.Add(rpm_Int);
				}
			}
			return true;
		}

		/// <summary>
		/// Interpolates linearly between the two rating points around rpm, including the lower one
		/// and excluding the upper one. For points 1000 → 800 and 1400 → 1000, rpm 1200 gives 900.
		/// Below the first point, or at or above the last, torque stays 0, and the method always
		/// returns true.
		/// </summary>
		private bool FindTorqueForRPMs(double rpm, out double torque_nm)
		{
			double rpmMin, rpmMax, torqueMin, torqueMax, diffRPM;
			double peakTorqueDiff = 0;
			torque_nm = 0;
			
			double[] rpmPoints = new double[m_RPMRatings_nm.Keys.Count];
			m_RPMRatings_nm.Keys.CopyTo(rpmPoints, 0);
			if (m_RPMRatings_nm != null)
			{

				for (int i = 0; i < rpmPoints.Length; ++i)
				{
					if (rpm >= rpmPoints[i] && i + 1 < rpmPoints.Length && rpm < rpmPoints[i + 1])
					{
						rpmMin = rpmPoints[i];
						rpmMax = rpmPoints[i + 1];
						torqueMin = m_RPMRatings_nm[rpmMin];
						torqueMax = m_RPMRatings_nm[rpmMax];
						diffRPM = rpmMax - rpmMin;
						if (torqueMin == torqueMax)
						{
							torque_nm = torqueMin;
							break;
						}
						else if (torqueMin < torqueMax)
						{
							peakTorqueDiff = torqueMax - torqueMin;
							torque_nm = (rpm - rpmMin) / diffRPM * peakTorqueDiff + torqueMin;
							break;
						}
						else if (torqueMin > torqueMax)
						{
							peakTorqueDiff = torqueMax - torqueMin;
							torque_nm = (rpm - rpmMin) / diffRPM * peakTorqueDiff + torqueMin;
							break;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns new rows rather than changing the input. The grade comes from each row's own rpm
		/// and torque at velocity_kmh/1.6 mph. For a required grade of 8 with tolerance 1, a grade
		/// of 7.4 fails without tolerance and passes with it, since 8.4 ≥ 8.
		/// </summary>
		private List<CalculationData> CalculatePerformanceGrade(double velocity_kmh, List<CalculationData> inputList)
		{
			CalculationData cData;
			List<CalculationData> outputList = new List<CalculationData>();
			double grade;
			foreach (CalculationData cData1 in inputList)
			{
				cData = new CalculationData(cData1.Velocity_kmh, cData1.Tolerance, cData1.RPM, cData1.Torque_nm, cData1.RequiredGrade, cData1.ResultWithTolerance, cData1.ResultWithoutTolerance, cData1.CalculatedGrade);
				if (cData1.Velocity_kmh == -1)
				{
					cData.ResultWithoutTolerance = "N/A";
					cData.ResultWithTolerance = "N/A";
				}
				else
				{
					grade = 0;
					grade = this.CalculateGrade(cData1.RPM, velocity_kmh / 1.6, cData1.Torque_nm);
					
					cData.CalculatedGrade = grade;
					cData.ResultWithoutTolerance = "Pass";
					cData.ResultWithTolerance = "Pass";
					if (grade < cData.RequiredGrade)
					{
						cData.ResultWithoutTolerance = "Fail";
					}
					if ((grade + cData.Tolerance) < cData.RequiredGrade)
					{
						cData.ResultWithTolerance = "Fail";
					}
				}
				outputList.Add(cData);
			}
			return outputList;
		}
	}
}
