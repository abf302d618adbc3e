/*
 * Checks whether a vehicle's engine, transmission ratios, rear axle and tires meet a set of
 * gearing targets, and estimates the power the vehicle needs. SetProfileData copies the profile
 * into fields and converts units (kg and pounds, km/h and mph, N·m and ft-lb). The constructor
 * with ratings then picks the engine's rpm window and builds a per-road-surface table of test
 * speeds and required grades. Calculate runs the check points on that shared state, from rpm
 * windows at cruise and nominal speed through startability and grade checks to the
 * surface-specific performance candidates, and packs them into a BrazilCheckResultList. Most
 * checks turn speed into engine rpm per gear, interpolate torque from the rpm-to-torque ratings
 * and convert the power left after drag and rolling losses into a climbable grade.
 * FindCandidateEnginesII and FindRequiredPower rebuild the parts of the state they read, so they
 * also work after the constructor that takes only the profile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Class to check if gear can driver vehicle in Brazil
    /// </summary>
    public class BrazilGearingCalculator
    {
        /// <summary>
        /// GetRPMForEngineAndGuage (through SetRPMRange) and GetStartTorque match substrings of
        /// this name; FindCandidateEnginesII overwrites it.
        /// </summary>
        private string m_SelectedEngine;  // Engine user selected
        /// <summary>
        /// Holds the enum name as text; SetVelocity and FindCandidateEnginesII match "City",
        /// "NationalRoad", "OffRoad" and "Highway", and any other value yields no table and no
        /// candidates.
        /// </summary>
        private string m_SelectedRoadSurface;  // The road surface user selected
        /// <summary>
        /// The parsed ratios are sorted ascending. Index 0 is the smallest ratio, used as top gear,
        /// and the last index is the largest, used as first gear. Gear loops walk up from index 0,
        /// so rpm rises with each step.
        /// </summary>
        private double[] m_TransmissionRatioList; // Gear a user wants driver vehichle at
        private BrazilUserGauge.UserGaugeType m_Gauge; // user gauge type
        /// <summary>
        /// Used as the tire radius in metres: the rpm formulas divide by 2 × 3.14 × this value, and
        /// Speed2Rpm divides by 0.377 × this value.
        /// </summary>
        private double m_TireSize_m; // Tire size
        /// <summary>
        /// Tire revolutions per mile, the engineering-unit counterpart used together with mph.
        /// </summary>
        private double m_TireSize_Eng; // EngineTire size
        private double m_AxleRatio; // Axel ratio for vehicle
        private int m_Weight_kg; // user input Gears weight
        /// <summary>
        /// MaxWeight is read in tonnes and multiplied by 1000 into m_Weight_kg. This field holds
        /// that mass divided by 0.45 and rounded, e.g. 16 t → 16000 kg → 35556.
        /// </summary>
        private int m_Weight_Eng; // user input Weight in Gears Engineering unit
        private int m_HorsePower; // user input vehicle HorsePower
        private int m_Torque_Nm; // user input vehicle Torque 
        private int m_Torque_Eng; // user input vehicle Torque Engineering unit
        /// <summary>
        /// Each profile fills only one of the cruise and nominal speed pairs; the other keeps 0,
        /// which CheckGradeAtCruise uses to choose between them.
        /// </summary>
        private int m_CruiseSpeed_kmh; // vechile cruise speed user input
        private double m_CruiseSpeed_Eng; // Cruise Speed in Engineering unit
        private int m_NominalSpeed_kmh; // Vehicle nominal speed
        private double m_NominalSpeed_Eng; // nominal speed in Engineering unit
        private int m_PercentageCityHighway; // engine user input
        /// <summary>
        /// Ft-lb value that CheckRoad converts to N·m for its pass test; it is written during
        /// FindPeakRPM's scan.
        /// </summary>
        private double m_PeakTorque;
        private GradeDataStruct m_GradeData; // All grade data
        /// <summary>
        /// Two entries, low and high rpm, and the checks include both ends; both stay 0 for an
        /// engine that matches none of the names in GetRPMForEngineAndGuage.
        /// </summary>
        private int[] m_RPM_Range; // RPM range form selected engine
        private float m_RollingFactor; // Rolling Factor
        private float m_Area; // Area
        private double m_DragCoeficient; // Drag
        private double m_RequiredStartability; // required engine startability
        /// <summary>
        /// Keyed by rpm with ft-lb values. Interpolation brackets an rpm between neighbouring keys
        /// in enumeration order, so the keys are expected in ascending rpm.
        /// </summary>
        private Dictionary<double, double> m_RPMRatings; // RPM and Torque Dictionary
        private string m_RequiredGradeAtFirstGear; // Required Grade at first gear
        private double m_TopGearRatio;
        private double m_GearDownRatio;
        private double m_FirstGearRatio;
        /// <summary>
        /// Holds the same points as m_RPMRatings with each value multiplied by 1.356. Only
        /// CheckGradeAtRatios reads it, and only the constructor with ratings fills it.
        /// </summary>
        private Dictionary<double, double> m_RpmTorques_Nm;  // RPM ratings form selected engine
        /// <summary>
        /// Keyed by test speed in km/h, each key holding one CalculationData row until
        /// CheckBasicePerformance appends a row for each further matching gear. Key -1 marks a
        /// placeholder row that is never graded.
        /// </summary>
        private Dictionary<double, List<CalculationData>> m_VelocityList;  // All speeds and requried grades form selected road surface

        /// <summary>
        /// The order matters: SetProfileData must fill the engine, gauge and road surface before
        /// SetRPMRange and SetVelocity read them. The ratings are expected in ft-lb, keyed by rpm.
        /// </summary>
        public BrazilGearingCalculator(BrazilGearingProfileViewModel gearingModel, Dictionary<double, double> ratings_ftlb)
        {
            SetProfileData(gearingModel);
            SetRPMRange();
            // E.g. 600 ft-lb at 1400 rpm becomes 813.6 N·m in the metric copy.
            m_RpmTorques_Nm = new Dictionary<double, double>();
            foreach (double d in ratings_ftlb.Keys)
                m_RpmTorques_Nm.Add(d, ratings_ftlb[d] * 1.356); // Change from ft-lb to nm
            // This field refers to the caller's ft-lb dictionary itself; FindPeakRPM,
            // FindMatchedRPMs and FindTorqueForRPMs read it.
            m_RPMRatings = ratings_ftlb;
            // Builds the speed table for the road surface; CheckBasicePerformance, run from
            // Calculate, then fills and grades it.
            SetVelocity();
        }

        /// <summary>
        /// Returns text such as "1600 - 1800". Only the constructor with ratings or
        /// FindCandidateEnginesII sets m_RPM_Range, and the field is null before either has run.
        /// </summary>
        public string EngineRPMRange
        {
            get
            {
                return m_RPM_Range[0].ToString() + " - " + m_RPM_Range[1].ToString();
            }
        }

        /// <summary>
        /// Set the gearing object with all the data from the user interface
        /// </summary>
        /// <param name="gearingModel">Brazil gearing object defines the vehicle and the res to check</param>
        private void SetProfileData(BrazilGearingProfileViewModel gearingModel)
        {
            // Without an engine, the name, power and torque keep their defaults, yet the later
            // Contains calls on the engine name need it set.
            if (gearingModel.GearingProfile.Engine != null)
            {
                m_SelectedEngine = gearingModel.GearingProfile.Engine.Value;
                m_HorsePower = gearingModel.GearingProfile.HP.Value;
                m_Torque_Nm = gearingModel.GearingProfile.Torque.Value;
                // Change Eng Torque from N.m to ft-lb
                double tempNM = m_Torque_Nm / 1.356;
                // Rounded to whole ft-lb, e.g. 1000 N·m / 1.356 = 737.46 → 737.
                m_Torque_Eng = int.Parse(Math.Round(tempNM, 0).ToString());
            }
            // User input Gears weight
            m_Weight_kg = gearingModel.GearingProfile.MaxWeight.Value * 1000;
            // Weight in Engineering Unit
            m_Weight_Eng = int.Parse(Math.Round(m_Weight_kg / 0.45).ToString());
            m_Gauge = gearingModel.GearingProfile.UserGauge.Type; // get gauge type
            // Exactly one speed branch runs; e.g. 90 km/h / 1.6 = 56.25 mph.
            if (gearingModel.GearingProfile.ApplicationModel.UseCruiseSpeed) // use cruise speed
            {
                m_CruiseSpeed_kmh = gearingModel.GearingProfile.CruiseSpeed.Value;
                m_CruiseSpeed_Eng = Math.Round(m_CruiseSpeed_kmh / 1.6, 2); // convert metric to Eng. Speed is in miles
            }
            else //Use nominal speed
            {
                m_NominalSpeed_kmh = gearingModel.GearingProfile.NominalVehicleSpeed.Value;
                m_NominalSpeed_Eng = Math.Round(m_NominalSpeed_kmh / 1.6, 2); // convert metirc to Eng
            }
            m_PercentageCityHighway = gearingModel.GearingProfile.PercentCityHw;
            // Stored as text so SetVelocity and FindCandidateEnginesII can compare it with fixed
            // names.
            m_SelectedRoadSurface = gearingModel.GearingProfile.ApplicationModel.RoadSurface.Type.ToString();
            m_GradeData = gearingModel.GearingProfile.GradeData;
            m_RollingFactor = gearingModel.GearingProfile.ApplicationModel.RollingFactor;
            m_Area = gearingModel.GearingProfile.ApplicationModel.Area;
            m_DragCoeficient = gearingModel.GearingProfile.ApplicationModel.DragCoefficient;
            m_RequiredStartability = gearingModel.GearingProfile.ApplicationModel.RequiredStartability;
            m_RequiredGradeAtFirstGear = gearingModel.GearingProfile.ApplicationModel.FirstGearGrades;
            // Process Gear Ratios
            string[] transRatioList = gearingModel.GearingProfile.TransmissionRatios.Split(',');
            // Remove empty values in array
            if (string.IsNullOrEmpty(transRatioList[transRatioList.Length - 1]))
            {
                // The ratio text is comma-separated. A trailing comma, as in "6.5,3.8,1,", leaves
                // an empty last entry, which is dropped here; only that last entry is checked.
                List<string> tempList = new List<string>(transRatioList);
                tempList.RemoveAt(transRatioList.Length - 1);
                transRatioList = tempList.ToArray();
            }
            // Sort in ascending order 
            Array.Sort(transRatioList, VersionComparer);
            // After the ascending sort, "6.5,3.8,1" becomes 1, 3.8, 6.5.
            int gearCount = transRatioList.Length;
            if (transRatioList[transRatioList.Length - 1] == "")
            {
                --gearCount;
            }
            // Empty entries inside the list are left at 0.0 in the array.
            m_TransmissionRatioList = new double[gearCount];
            for (int i = 0; i < gearCount; i++)
            {
                if (!string.IsNullOrEmpty(transRatioList[i]))
                    m_TransmissionRatioList[i] = Convert.ToDouble(transRatioList[i], CultureInfo.InvariantCulture);
            }
            // From the example 1, 3.8, 6.5 this gives top gear 1, gear down 3.8 and first gear
            // 6.5. At least two ratios are needed, because index 1 is read.
            m_TopGearRatio = m_TransmissionRatioList[0];
            m_GearDownRatio = m_TransmissionRatioList[1];
            m_FirstGearRatio = m_TransmissionRatioList[m_TransmissionRatioList.Length - 1];
            m_TireSize_m = Convert.ToSingle(gearingModel.GearingProfile.TireSize.Value);
            // Revolutions per mile: 1609.34 m divided by the circumference 2 × 3.14 × radius. A
            // 0.5 m radius gives 1609.34 / 3.14 = 512.5, rounded to 513.
            m_TireSize_Eng = Math.Round((1609.34 / (2 * m_TireSize_m * 3.14)), 0);
            m_AxleRatio = gearingModel.GearingProfile.RearAxleRatio.Value;
        }

        // The comparer takes each ratio as a single number and compares the values.
        //The bigger value is the bigger ratio.
        private static int VersionComparer(string s1, string s2)
        {
            // Parsing uses the invariant culture, so a dot is the decimal separator. An empty
            // string does not parse as a number, which is why the trailing empty entry is removed
            // before the sort.
            var version1 = new List<double> { double.Parse(s1, CultureInfo.InvariantCulture) };
            var version2 = new List<double> { double.Parse(s2, CultureInfo.InvariantCulture) };

            //addding zeros to make version 1.0 to be comparable with 1.0.0.0
            while (version1.Count < version2.Count) version1.Add(0);
            while (version2.Count < version1.Count) version2.Add(0);

            //now both lists have the same size.
            for (int i = 0; i < version1.Count; i++)
            {
                if (version1[i] < version2[i])
                    return -1;
                else if (version1[i] > version2[i])
                    return 1;
            }
            //if we reach this line that means that both lists have all their values equal, so version1 == version2
            return 0;
        }

        /// <summary>
        /// Constructor use for update fuel consumption
        /// </summary>
        /// <param name="gearingModel">gearing object</param>
        public BrazilGearingCalculator(BrazilGearingProfileViewModel gearingModel)
        {
            // Sets only the profile fields; the rpm window, speed table and both rating
            // dictionaries stay unset. FindRequiredPower and FindCandidateEnginesII build what
            // they read, so they work on such an instance, but Calculate reads those fields
            // directly.
            SetProfileData(gearingModel);
        }

        /// <summary>
        /// Caluclate grade pass or failed if gear can moved vehicle at certain speed in gear with group of ratios  
        /// For Rolling check, aero check, Grade at MaxSpeed
        /// </summary>
        /// <param name="speed"> speed to caculate at </param>
        /// <param name="grade">  Spped grade to calcualte gear at </param>
        /// <param name="calculatedGrade">  Return calcluated grade </param>
        /// <returns></returns>
        private bool CheckAtRatios(double speed, double grade, out double calculatedGrade)
        {
            // Sums the power in kW needed at this speed for drag, rolling and climbing; each term
            // is a force times speed / 3.6 (m/s) / 1000. It then tries each gear from the smallest
            // ratio up, turns that power into engine torque at the gear's rpm, and passes at the
            // first gear whose interpolated rated torque covers it.
            double torqueAtWheel;
            double rolling, aero, roadGrade;
            double torqueAtGear = 0.0;
            double rpm = 0;

            // Worked example at 80 km/h (22.22 m/s) with 16000 kg, rolling factor 0.008, area 8,
            // drag 0.6 and a 0.5% grade: aero 31.6 kW, rolling 27.9 kW, grade 17.4 kW, for a total
            // of 76.9 kW.
            calculatedGrade = 0;
            //Aerodynamic Force
            aero = (0.6 * m_Area * m_DragCoeficient * (speed / 3.6 * speed / 3.6 * speed / 3.6)) / 1000;
            // Rolling resistance Force
            rolling = (m_RollingFactor * m_Weight_kg * 9.81 * speed / 3.6) / 1000;
            // Grade
            roadGrade = (m_Weight_kg * 9.81 * Math.Sin(Math.Atan(grade / 100))) * (speed / 3.6 / 1000);
            // Grade force
            torqueAtWheel = aero + rolling + roadGrade;
            // start from Top Gear( larger gear) in descending order to smaller gears
            for (int i = 0; i < m_TransmissionRatioList.Length; i++)
            {
                //Gear rpm
                rpm = (m_AxleRatio * m_TransmissionRatioList[i] * 60 * speed) / (m_TireSize_m * 2 * 3.14 * 3.6);
                // Converts power in kW to torque in N·m as kW × 60000 / (2π × rpm). With axle 4.1,
                // ratio 1 and a 0.5 m radius, 80 km/h gives 19680 / 11.304 = 1741 rpm, and 76.9 kW
                // then needs 76.9 × 60000 / (1741 × 6.28) ≈ 422 N·m.
                torqueAtGear = torqueAtWheel * 60000 / (rpm * 2 * 3.14);
                // The returned torque is interpolated from the ft-lb ratings and is converted to
                // N·m for the comparison, since torqueAtGear is in N·m.
                FindTorqueForRPMs(rpm, out double torque);
                // check if needed torque is less than peak torque
                if (torque != 0 && torqueAtGear <= torque * 1.356)
                {
                    // The reported grade is the one CalculateGrade derives from the needed torque
                    // at this gear, not from the rated torque.
                    calculatedGrade = CalculateGrade(rpm, speed, torqueAtGear);
                    return true;
                }
            }
            // When no gear passes, the grade comes from the last gear tried (the largest ratio)
            // and the result is false. A zero interpolated torque, which is returned outside the
            // rating range, never counts as a pass.
            calculatedGrade = CalculateGrade(rpm, speed, torqueAtGear);
            return false;
        }

        /// <summary>
        /// Caluclate grade pass or failed for road check
        /// </summary>
        /// <param name="speed">  Road speed to calcultae grade </param>
        /// <param name="ratio">  Gear ratio to use when calcultet grade </param>
        /// <param name="grade">  The road grade in percentage </param>
        /// <param name="calculatedGrade">  The return calculated grade </param>
        /// <returns> True for pass Flase for failed</returns>
        private bool CheckRoad(double speed, double ratio, double grade, out double calculatedGrade) // slope is in %
        {
            // The ratio argument is replaced by the top-gear ratio, so this check always runs in
            // top gear; the grade argument is the road grade in percent.
            ratio = m_TopGearRatio;//top gear?
            double aero = (0.6 * m_Area * m_DragCoeficient * (speed / 3.6 * speed / 3.6 * speed / 3.6)) / 1000;
            double rolling = (m_RollingFactor * m_Weight_kg * 9.81 * speed / 3.6) / 1000;
            // Uses the same drag, rolling and climb powers as CheckAtRatios, summed and rounded to
            // whole kW before they are turned into torque.
            double torqueAtWheel = Math.Round((m_Weight_kg * 9.81 * Math.Sin(Math.Atan(grade / 100))) * (speed / 3.6 / 1000) + (aero + rolling), 0);
            double torqueAtGear;
            double rpm = (speed * ratio * m_AxleRatio * 60) / (m_TireSize_m * 3.14 * 2 * 3.6);
            torqueAtGear = torqueAtWheel * 60000 / (rpm * 2 * 3.14);
            // The grade is filled in whether or not the check passes.
            calculatedGrade = CalculateGrade(rpm, speed, torqueAtGear);
            // m_PeakTorque is in ft-lb and is converted to N·m before it is compared with torqueAtGear.
            if (torqueAtGear <= m_PeakTorque * 1.356)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calculate the highest powered needed for the vehicle based on rolling resistance and air drag
        /// </summary>
        /// <param name="maxPower"> return maximun power needed on this vohicle </param>
        /// <returns></returns>
        public bool FindRequiredPower(out double maxPower)
        {
            // Takes the largest of several CalculatePower results in kW: the road-terrain point,
            // the highway and/or city point chosen by the city/highway percentage, the cruise
            // target and the nominal maximum. It always returns true.
            maxPower = 0;
            double requiredPower;
            double tmppower = 0;
            List<double> taggedEngine = new List<double>();

            // Rebuilds the speed table from the road surface; the power points below read
            // m_GradeData and fixed speeds.
            SetVelocity(); // Speed and grade we need to climb at
            requiredPower = CalculatePower(m_GradeData.RoadTerrainData.VelocityForRoadTerrain, m_GradeData.RoadTerrainData.GradeForRoadTerrain);
            tmppower = requiredPower;

            // The test speeds are fixed at 80 km/h with the highway grade and 35 km/h with the
            // city grade. At 80% or more only highway counts, below 20% only city, and in between
            // both.
            if (m_PercentageCityHighway >= 80)
            {
                requiredPower = CalculatePower(80, m_GradeData.RoadTerrainData.GradeForHighway);
                if (requiredPower > tmppower)
                    tmppower = requiredPower;
            }
            if (m_PercentageCityHighway < 80 && m_PercentageCityHighway >= 20)
            {
                requiredPower = CalculatePower(80, m_GradeData.RoadTerrainData.GradeForHighway);
                if (requiredPower > tmppower)
                    tmppower = requiredPower;
                requiredPower = CalculatePower(35, m_GradeData.RoadTerrainData.GradeForCity);
                if (requiredPower > tmppower)
                    tmppower = requiredPower;
            }
            if (m_PercentageCityHighway < 20)
            {
                requiredPower = CalculatePower(35, m_GradeData.RoadTerrainData.GradeForCity);
                if (requiredPower > tmppower)
                    tmppower = requiredPower;
            }

            // On a nominal-speed profile the cruise speed is 0, so this power is 0 and cannot
            // raise the maximum; the same holds for the nominal point on a cruise-speed profile.
            requiredPower = CalculatePower(m_CruiseSpeed_kmh, m_GradeData.GradeForTargetSpeed);
            if (requiredPower > tmppower)
                tmppower = requiredPower;
            requiredPower = CalculatePower(m_NominalSpeed_kmh, m_GradeData.GradeForMaxSpeed);
            if (requiredPower > tmppower)
                tmppower = requiredPower;
            maxPower = tmppower;
            return true;
        }

        /// <summary>
        /// Calcuate power with we need to climb at certian grade and speed
        /// </summary>
        /// <param name="velocity">  Road speed </param> 
        /// <param name="grade">  Road grade </param>
        /// <returns> Needed power </returns>
        private double CalculatePower(double velocity, double grade)
        {
            //Aerodynamic Force
            double aero = (0.6 * m_Area * m_DragCoeficient * (velocity / 3.6 * velocity / 3.6 * velocity / 3.6)) / 1000;
            // rolling exper formula
            double rolling = (m_RollingFactor * m_Weight_kg * 9.81 * velocity / 3.6) / 1000;
            // Uses the same drag, rolling and climb terms as CheckAtRatios, rounded to whole kW;
            // the 80 km/h, 0.5% example there gives 77.
            return Math.Round((m_Weight_kg * 9.81 * Math.Sin(Math.Atan(grade / 100))) * (velocity / 3.6 / 1000)
                + (aero + rolling), 0);
        }

        /// <summary>
        /// RPM based on engine and gauges
        /// </summary>
        private void SetRPMRange()
        {
            m_RPM_Range = new int[2];
            // The array from GetRPMForEngineAndGuage replaces the one created on the line before.
            m_RPM_Range = GetRPMForEngineAndGuage(m_SelectedEngine, m_Gauge);
        }

        /// <summary>
        /// Matches fixed engine names as substrings, then the gauge setting; a name that matches
        /// none, or an unmatched gauge, leaves {0, 0}. If a name matched several blocks, the last
        /// one would win. E.g. an "ISB6.7" engine with the Balanced gauge gets 1800–2000.
        /// </summary>
        public int[] GetRPMForEngineAndGuage(string Engine, BrazilUserGauge.UserGaugeType guage)
        {
            int[] arr = new int[2];
            if (Engine.Contains("ISB6.7"))
            {
                if (guage == BrazilUserGauge.UserGaugeType.FuelEconomy)
                {
                    arr[0] = 1600;
                    arr[1] = 1800;
                }
                if (guage == BrazilUserGauge.UserGaugeType.Balanced)
                {
                    arr[0] = 1800;
                    arr[1] = 2000;
                }
                if (guage == BrazilUserGauge.UserGaugeType.Performance)
                {
                    arr[0] = 2000;
                    arr[1] = 2300;
                }
            }
            if (Engine.Contains("ISL8.9"))
            {
                if (guage == BrazilUserGauge.UserGaugeType.FuelEconomy)
                {
                    arr[0] = 1400;
                    arr[1] = 1600;
                }
                if (guage == BrazilUserGauge.UserGaugeType.Balanced)
                {
                    arr[0] = 1600;
                    arr[1] = 1800;
                }
                if (guage == BrazilUserGauge.UserGaugeType.Performance)
                {
                    arr[0] = 1800;
                    arr[1] = 2100;
                }
            }
            if (Engine.Contains("ISC8.3"))
            {
                if (guage == BrazilUserGauge.UserGaugeType.FuelEconomy)
                {
                    arr[0] = 1100;
                    arr[1] = 1500;
                }
                if (guage == BrazilUserGauge.UserGaugeType.Balanced)
                {
                    arr[0] = 1500;
                    arr[1] = 1800;
                }
                if (guage == BrazilUserGauge.UserGaugeType.Performance)
                {
                    arr[0] = 1800;
                    arr[1] = 2000;
                }
            }
            return arr;
        }

        public int[] RPMRange()
        {
            // Returns the field's own array, so changes the caller makes reach this instance.
            return m_RPM_Range;
        }

        /// <summary>
        /// Set edge speed and different requried grades
        /// This filled in form engineering calculations sheet
        /// </summary>
        private void SetVelocity()
        {
            // Each row is built as (speed km/h, tolerance, rpm 0, torque 0, required grade %, two
            // empty result texts, calculated grade 0), the same order the copy in
            // CheckBasicePerformance uses. E.g. City at 25 km/h carries tolerance 0.25 and grade
            // 3.
            var tempList = new List<CalculationData>();
            // A new dictionary is made on each call, so a caller still holding the previous one,
            // such as calData from Calculate, keeps its filled rows.
            m_VelocityList = new Dictionary<double, List<CalculationData>>();
            CalculationData calcDataVelocity;

            // A surface outside the four cases leaves the dictionary empty, so no performance row
            // is ever graded. Each speed appears once per surface, since Dictionary.Add rejects a
            // repeated key.
            switch (m_SelectedRoadSurface)
            {
                case "City":
                    calcDataVelocity = new CalculationData(45, 0, 0, 0, 1, "", "", 0);
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(45, tempList);
                    calcDataVelocity = new CalculationData(30, 0, 0, 0, 2, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(30, tempList);
                    calcDataVelocity = new CalculationData(25, 0.25, 0, 0, 3, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(25, tempList);
                    calcDataVelocity = new CalculationData(20, 0.5, 0, 0, 4, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(20, tempList);
                    break;

                case "NationalRoad":
                    // A speed of -1 marks a placeholder row: CheckBasicePerformance matches no rpm
                    // to it and leaves its results at N/A.
                    calcDataVelocity = new CalculationData(-1, -1, 0, 0, 1, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(-1, tempList);
                    calcDataVelocity = new CalculationData(45, 0.25, 0, 0, 2, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(45, tempList);
                    calcDataVelocity = new CalculationData(30, 0.5, 0, 0, 3, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(30, tempList);
                    calcDataVelocity = new CalculationData(25, 0.75, 0, 0, 4, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(25, tempList);
                    calcDataVelocity = new CalculationData(20, 1, 0, 0, 5, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(20, tempList);
                    break;

                case "OffRoad":
                    calcDataVelocity = new CalculationData(20, 0, 0, 0, 2, "", "", 0);
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(20, tempList);
                    calcDataVelocity = new CalculationData(12, 1, 0, 0, 8, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(12, tempList);
                    calcDataVelocity = new CalculationData(8, 2, 0, 0, 15, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(8, tempList);
                    break;

                case "Highway":
                    calcDataVelocity = new CalculationData(60, 0.5, 0, 0, 1, "", "", 0);
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(60, tempList);
                    calcDataVelocity = new CalculationData(30, 0.5, 0, 0, 2, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(30, tempList);
                    calcDataVelocity = new CalculationData(27.5, 0.75, 0, 0, 3, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(27.5, tempList);
                    calcDataVelocity = new CalculationData(25, 1, 0, 0, 4, "", "", 0);
                    tempList = new List<CalculationData>();
                    tempList.Add(calcDataVelocity);
                    m_VelocityList.Add(25, tempList);
                    break;
            }

        }

        /// <summary>
        /// Check all check points to potentual candididates.
        /// </summary>
        /// <param name="calData"> Potentil candidates and failed check points.  </param>
        /// <param name="checkList"> final check points. </param>
        /// <returns> The pass or failed of check points </returns> 
        public bool Calculate(out Dictionary<double, List<CalculationData>> calData, out BrazilCheckResultList checkList)
        {
            BrazilCheckResultData checkCruise,
                                  checkMax,
                                  checkStart,
                                  resAtRoadTerrain = new BrazilCheckResultData(),
                                  resFirstGear = new BrazilCheckResultData(),
                                  topGear = new BrazilCheckResultData(),
                                  gearDown = new BrazilCheckResultData(),
                                  resRoadTerrain = new BrazilCheckResultData();

            // Runs first, on the table the constructor built. It fills and grades m_VelocityList,
            // and its return value is the only one Calculate returns.
            bool result = CheckBasicePerformance(out calData, out BrazilCheckResultData checkPerformance);
            double result3;
            // Both rpm checks use the cruise and nominal speeds; whichever speed was not entered
            // is 0 km/h, which gives 0 rpm.
            checkCruise = CheckDataRPM(m_CruiseSpeed_kmh, out result3);
            checkMax = CheckDataRPM(m_NominalSpeed_kmh, out result3);
            checkStart = CheckStartability();
            // CheckGradeFirstGear calls FindPeakRPM over the current ratings before the candidate
            // checks below.
            resFirstGear = CheckGradeFirstGear();

            //Gear Check between Tolerances
            resRoadTerrain = CheckGradeRoadTerrain();
            // Both checks use the cruise speed, or the nominal speed when no cruise speed was
            // entered, with the full rated torque: first in top gear, then in the next ratio up.
            topGear = CheckGradeAtCruise(m_TopGearRatio, BrazilCheckPoint.TopGear);
            gearDown = CheckGradeAtCruise(m_GearDownRatio, BrazilCheckPoint.GearDown);
            List<BrazilCheckResultData> performancecCandidates = new List<BrazilCheckResultData>();
            // Re-applies the same engine and ratings and rebuilds m_VelocityList. calData still
            // refers to the dictionary graded above, because SetVelocity creates a new one.
            FindCandidateEnginesII(m_SelectedEngine, m_RPMRatings, out performancecCandidates);
            var tempP1 = new BrazilCheckResultData(true, 0, 0, 0, BrazilCheckPoint.Performance, 0, 0);
            var tempP2 = new BrazilCheckResultData(true, 0, 0, 0, BrazilCheckPoint.Performance, 0, 0);
            var tempP3 = new BrazilCheckResultData(true, 0, 0, 0, BrazilCheckPoint.Performance, 0, 0);
            var tempP4 = new BrazilCheckResultData(true, 0, 0, 0, BrazilCheckPoint.Performance, 0, 0);
            // tempP1 takes the first candidate. The later slots are filled only when the count is
            // exactly 2, 3 or 4, so with five or more candidates only the first is kept; unfilled
            // slots stay as passing placeholders.
            if (performancecCandidates != null)
            {
                tempP1 = performancecCandidates[0];
                if (performancecCandidates.Count == 2)
                {
                    tempP2 = performancecCandidates[1];
                }
                if (performancecCandidates.Count == 3)
                {
                    tempP2 = performancecCandidates[1];
                    tempP3 = performancecCandidates[2];
                }
                if (performancecCandidates.Count == 4)
                {
                    tempP2 = performancecCandidates[1];
                    tempP3 = performancecCandidates[2];
                    tempP4 = performancecCandidates[3];
                }
            }
           
            checkList = new BrazilCheckResultList(checkCruise, checkMax, checkStart, resAtRoadTerrain, topGear, gearDown, resFirstGear, resRoadTerrain,
                tempP1, tempP2, tempP3, tempP4);
            return result;
        }

        /// <summary>
        /// Speed in km/h from engine rpm with the tire radius in metres; 0.377 is 2π × 60 / 1000.
        /// E.g. 1800 rpm, 0.5 m, axle 4.1 and first gear 6.5 give 0.377 × 1800 × 0.5 / 26.65 = 12.7
        /// km/h.
        /// </summary>
        private double Rpm2Speed(double rpm, double axleRatio, double tire_m, double gearRatio)
        {
            return (0.377 * rpm * tire_m / (axleRatio * gearRatio));
        }

        /// <summary>
        /// Inverse of Rpm2Speed: 80 km/h with axle 4.1, ratio 1 and 0.5 m gives 328 / 0.1885 = 1740
        /// rpm, close to the 1741 from the 2 × 3.14 form used elsewhere.
        /// </summary>
        private double Speed2Rpm(double speed, double axleRatio, double tire_m, double gearRatio)
        {
            return (speed * axleRatio * gearRatio / (0.377 * tire_m));
        }

        /// <summary>
        /// Power in kW from torque in N·m and rpm; 1000 N·m at 1800 rpm gives 188.5 kW.
        /// </summary>
        private double TorqueRpm2EnginePower(double torque_nm, double rpm)
        {
            return rpm * torque_nm / 9550f;
        }

        /// <summary>
        /// The traction force at the wheel in N is torque times both ratios and both efficiencies,
        /// divided by the radius. Multiplied by speed in m/s and divided by 1000, it becomes kW.
        /// </summary>
        private double GetTracPower_Kw(double torque_nm, double rpm, double gearRatio, double gearEff, double axleRatio, double axleEff, double tire_m)
        {
            double tractionForceN = (torque_nm * gearRatio * gearEff * axleRatio * axleEff) / tire_m;
            double speed = Rpm2Speed(rpm, axleRatio, tire_m, gearRatio);
            return (tractionForceN * speed / 3.6 / 1000);
        }

        /// <summary>
        /// Scales area and coefficient by the cube of the speed in km/h; the three-argument
        /// CalculateGrade subtracts the result from the traction power in kW.
        /// </summary>
        private double GetAeroPower(double coefficiency, double speed_kmh, double area_m2)
        {
            return area_m2 * coefficiency * speed_kmh * speed_kmh * speed_kmh / 3.6 / 1000 / 21.15;
        }

        /// <summary>
        /// Rolling resistance uses a speed-dependent coefficient (rollFactorOne × speed +
        /// rollFactor), plus a grade force taken as weight × grade / 100; both are multiplied by
        /// speed in m/s and divided by 1000 to give kW.
        /// </summary>
        private double GetRollPower(double rollFactor, double rollFactorOne, double weight_kg, double grade_pct, double speed_kmh)
        {
            return ((rollFactorOne * speed_kmh + rollFactor) * weight_kg * 9.81 + weight_kg * 9.81 * grade_pct / 100) * speed_kmh / 3.6 / 1000;
        }

        /// <summary>
        /// Unlike the three-argument overload, drag uses the 0.6 form of CheckAtRatios and rolling
        /// uses fixed coefficients instead of m_RollingFactor. Surplus power divided by weight ×
        /// speed gives the sine of the slope, clamped to ±0.6, and the tangent × 100 gives the
        /// grade.
        /// </summary>
        private double CalculateGrade(double rpm, double speed_kmh, double torque_nm, int gearNum)
        {
            double tractionPower = TorqueRpm2EnginePower(torque_nm, rpm);
            double aeroPower = 0.6 * m_Area * m_DragCoeficient * (speed_kmh / 3.6 * speed_kmh / 3.6 * speed_kmh / 3.6) / 1000;
            // E.g. 78.5 kW left at 36 km/h for 8000 kg gives 78.5 / (8000 × 9.81 × 10) × 1000 =
            // 0.1, so the grade is tan(asin 0.1) × 100 = 10.05%. The clamp caps the result at
            // tan(asin 0.6) = 75%.
            double rollPower = (0.0000256 * speed_kmh + 0.0041) * m_Weight_kg * 9.81 * speed_kmh / 3.6 / 1000; // speed is in kmh, change to m/s

            //calculate possible grade skip 0.6 which is the 60%
            return Math.Round(Math.Tan(Math.Asin(Math.Max(Math.Min((tractionPower - aeroPower - rollPower) / (m_Weight_kg * 9.81 * speed_kmh / 3.6) * 1000, 0.6d), -0.6d))) * 100, 2);
        }

        /// <summary>
        /// Check if gear can driver vehichle at a desined speed(cruise and maxspeed)
        /// </summary>
        /// <param name="speed"> Speed at check point. cruse and maxspeed </param>
        /// <param name="rpm"> Return the patched rpm for gear/speed if pass  </param>
        /// <returns> The pass or failed of check point  </returns> 
        private BrazilCheckResultData CheckDataRPM(int speed, out double rpm)
        {
            // Tries each gear from the smallest ratio and passes at the first one whose rpm lies
            // inside m_RPM_Range, returning that rpm rounded along with the gear index. If no gear
            // fits, it reports the rounded rpm of index 0 and an index equal to the list length
            // plus one.
            double ratio = 0;
            double tmpSpeed;
            double tmpRPM = 0;
            int count;
            bool result = false;
            for (count = 0; count < m_TransmissionRatioList.Length; count++)
            {
                ratio = m_TransmissionRatioList[count];
                tmpSpeed = Speed2Rpm(speed, m_AxleRatio, m_TireSize_m, ratio);
                rpm = tmpSpeed;
                // E.g. 80 km/h, axle 4.1, 0.5 m and ratio 1 give about 1740 rpm: outside an
                // 1800–2000 window but inside 1600–1800. A speed of 0 gives 0 rpm, which fits only
                // the {0, 0} window of an unlisted engine.
                if (tmpSpeed < m_RPM_Range[0] || tmpSpeed > m_RPM_Range[1])
                {
                    result = false;
                    if (count == 0)
                        tmpRPM = rpm;
                    continue;
                }
                else
                {
                    rpm = tmpSpeed;
                    result = true;
                    tmpSpeed = Math.Round(tmpSpeed, 0);
                    rpm = tmpSpeed;
                    return new BrazilCheckResultData(result, m_RPM_Range[0], m_RPM_Range[1], tmpSpeed, BrazilCheckPoint.RPM, 0, count);
                }
            }
            rpm = Math.Round(tmpRPM, 0);
            return new BrazilCheckResultData(result, m_RPM_Range[0], m_RPM_Range[1], rpm, BrazilCheckPoint.RPM, 0, count + 1);
        }

        /// <summary>
        /// Get Candates of potential gear gear grade pass different grade momental excluding start and first gear
        /// These six points are performance, Nominal, Road Terrain ,Started, Cruse, Top Gear, Gear down
        /// </summary>
        /// <param name="outputs">return a list of Potential Candate engines</param>
        /// <returns>True for give engine and Gear/ planIV candidates are found</returns>
        public bool FindCandidateEnginesII(string engine, Dictionary<double, double> ratings /*rpm,nm*/, out List<BrazilCheckResultData> outputs)
        {
            // Replaces the engine, ratings, rpm window and speed table with the arguments, finds
            // the peak-torque rpm, then runs the road-surface tests and appends one result per
            // test. The return value is the outcome of the last test; an unknown surface runs
            // nothing and returns false with an empty list.
            double speed = 0;
            double ratio = 0;
            double calculatedGrade;
            bool result = false;
            outputs = new List<BrazilCheckResultData>(); // Create result data after check each speed and grades
            m_SelectedEngine = engine;
            m_RPMRatings = ratings;
            // m_RpmTorques_Nm is not rebuilt here; of the checks, only CheckGradeAtRatios reads
            // it, and none of the tests below call that method.
            SetRPMRange(); // Set m_RPM_Range for current selected engine
            SetVelocity(); // Speed and grade we need to climb at
            // The returned rpm is discarded; CheckRoad below compares against m_PeakTorque, which
            // is written during this scan.
            FindPeakRPM(); // find peak power rpm on cureve 
            // low gear down
            if (m_SelectedRoadSurface == "Highway" || m_SelectedRoadSurface == "NationalRoad")
            {
                speed = 80;
                // The value named ratio is passed as the grade argument and stored as the first
                // required figure, so this test is a 0.5% grade at 80 km/h.
                ratio = 0.5;
                result = CheckAtRatios(speed, ratio, out calculatedGrade);
                outputs.Add(new BrazilCheckResultData(result, ratio, speed, calculatedGrade, BrazilCheckPoint.Performance, speed, 0));
            }
            if (m_SelectedRoadSurface == "OffRoad")
            {
                // Every off-road speed is tested in dictionary order. The first failure appends
                // its result a second time and returns false at once, so later speeds are not
                // tested.
                foreach (double d in m_VelocityList.Keys)
                {
                    foreach (CalculationData vel in m_VelocityList[d])
                    {
                        result = CheckAtRatios(vel.Velocity_kmh, vel.RequiredGrade, out calculatedGrade);
                        outputs.Add(new BrazilCheckResultData(result, vel.RequiredGrade, vel.Velocity_kmh, calculatedGrade, BrazilCheckPoint.Performance, vel.Velocity_kmh, 0));

                        if (!result)
                        {
                            outputs.Add(new BrazilCheckResultData(result, vel.RequiredGrade, vel.Velocity_kmh, calculatedGrade, BrazilCheckPoint.Performance, vel.Velocity_kmh, 0));
                            return result;
                        }
                    }
                }
            }
            if (m_SelectedRoadSurface == "City")
            {
                // City tests depend on the city/highway percentage. Below 20: a 2.5% grade at 30
                // km/h. From 20 to under 80: a 2.5% grade at 35 km/h, followed only on success by
                // a 0.5% grade at 80 km/h in top gear. From 80 up: only the top-gear test.
                if (m_PercentageCityHighway < 20)
                {
                    speed = 30;
                    ratio = 2.5;
                    result = CheckAtRatios(speed, ratio, out calculatedGrade);
                    outputs.Add(new BrazilCheckResultData(result, ratio, speed, calculatedGrade, BrazilCheckPoint.Performance, speed, 0));
                }
                if (m_PercentageCityHighway >= 20 && m_PercentageCityHighway < 80)
                {
                    speed = 35;
                    ratio = 2.5;
                    result = CheckAtRatios(speed, ratio, out calculatedGrade);
                    if (!result)
                    {
                        outputs.Add(new BrazilCheckResultData(result, ratio, speed, calculatedGrade, BrazilCheckPoint.Performance, speed, 0));
                    }
                    if (result)
                    {
                        speed = 80;
                        ratio = 0.5;
                        double gear = m_TopGearRatio;
                        // CheckRoad takes (speed, gear ratio, grade), so ratio again carries the
                        // 0.5% grade; CheckRoad itself uses the top-gear ratio.
                        result = CheckRoad(speed, gear, ratio, out calculatedGrade);
                        outputs.Add(new BrazilCheckResultData(result, ratio, speed, calculatedGrade, BrazilCheckPoint.Performance, speed, 0));
                    }
                }
                if (m_PercentageCityHighway >= 80)
                {
                    speed = 80;
                    ratio = 0.5;
                    double gear = m_TopGearRatio;
                    result = CheckRoad(speed, gear, ratio, out calculatedGrade);
                    outputs.Add(new BrazilCheckResultData(result, ratio, speed, calculatedGrade, BrazilCheckPoint.Performance, speed, 0));
                }
            }

            return result;
        }

        /// <summary>
        /// Check RPM in Engine
        /// </summary>
        /// <param name="rpm"> rpm to checks </param>
        /// <returns> True for pass. </returns>
        private BrazilCheckResultData CheckRPMAtNominal(out double rpm)
        {
            // Works in engineering units: axle × mph × tire revolutions per mile × ratio gives
            // engine revolutions per hour, and / 60 turns that into rpm. E.g. 60 km/h is 37.5 mph;
            // with axle 4.1, 513 rev/mile and ratio 1 this gives 4.1 × 37.5 × 513 / 60 = 1315 rpm.
            Dictionary<int, double> rpmList = new Dictionary<int, double>();
            bool result = false;
            double tmpRPM = 0;
            rpm = 0;
            // Below 10 km/h only first gear is tried, and above 100 km/h only top gear. In
            // between, every gear is tried and each in-range rpm is recorded by gear index.
            if (m_NominalSpeed_kmh < 10)
            {
                rpm = m_AxleRatio * m_NominalSpeed_Eng * m_TireSize_Eng * m_FirstGearRatio / 60;
                rpm = Math.Round(rpm, 0);
                if (rpm >= m_RPM_Range[0] && rpm <= m_RPM_Range[1])
                {
                    result = true;
                }
            }
            else if (m_NominalSpeed_kmh > 100)
            {
                rpm = m_AxleRatio * m_NominalSpeed_Eng * m_TireSize_Eng * m_TopGearRatio / 60;
                rpm = Math.Round(rpm, 0);
                if (rpm >= m_RPM_Range[0] && rpm <= m_RPM_Range[1])
                {
                    result = true;
                }
            }
            else
            {
                for (int i = 0; i < m_TransmissionRatioList.Length; i++)
                {
                    // in engineering scale
                    rpm = m_AxleRatio * m_NominalSpeed_Eng * m_TireSize_Eng * m_TransmissionRatioList[i] / 60;
                    rpm = Math.Round(rpm, 0);
                    if (rpm >= m_RPM_Range[0] && rpm <= m_RPM_Range[1])
                    {
                        rpmList.Add(i, rpm);
                    }
                    if (i == 0)
                        tmpRPM = rpm;
                }
            }
            if (rpmList.Keys.Count > 0)
            {
                result = true;
                int[] keyList = new int[rpmList.Keys.Count];
                rpmList.Keys.CopyTo(keyList, 0);
                // With the Performance gauge, or with one or two matches, the rpm of the first
                // recorded gear is used; with three or more matches on another gauge, the last
                // recorded one is used.
                if (m_Gauge == BrazilUserGauge.UserGaugeType.Performance)
                {
                    rpm = rpmList[keyList[0]];
                }
                else
                {
                    rpm = rpmList[keyList[0]];
                    if (rpmList.Keys.Count > 2)
                    {
                        rpm = rpmList[keyList[keyList.Length - 1]];
                    }
                }
            }
            else
            {
                // With no match, the reported rpm is the one the loop computed for index 0, the
                // smallest ratio.
                rpm = tmpRPM;
            }
            return new BrazilCheckResultData(result, m_RPM_Range[0], m_RPM_Range[1], rpm, BrazilCheckPoint.RPMNominal, m_NominalSpeed_kmh, 0);
        }

        private BrazilCheckResultData CheckStartability()
        {
            // The rated start torque × first-gear ratio × axle × revolutions per mile is divided
            // by 10.7 × the weight in pounds. E.g. 813 × 6.5 × 4.1 × 513 / (10.7 × 35556) ≈ 29.2,
            // which Convert.ToInt16 rounds to 29. An unlisted engine has start torque -1 and so
            // gives a negative value.
            int gradability = Convert.ToInt16((GetStartTorque() * m_FirstGearRatio * m_AxleRatio * m_TireSize_Eng)
                                                            / (10.7d * m_Weight_Eng));
            bool isStartablePass = false;
            // The comparison is inclusive: a value equal to the required startability passes.
            if (gradability >= m_RequiredStartability)
                isStartablePass = true;
            return new BrazilCheckResultData(isStartablePass, m_RequiredStartability, 0, gradability, BrazilCheckPoint.Start, 0, 0);
        }

        /// <summary>
        /// Here calculatedGrade holds the test speed in km/h (80 or 35), velocityGrade the target
        /// grade, and requiredGrade the grade the vehicle reaches; the result object stores them in
        /// that order.
        /// </summary>
        private BrazilCheckResultData CheckGradeCruise()
        {
            double requiredGrade = 0;
            double calculatedGrade = 0;
            double rpm;
            int unusedControl = 0;
            bool result = false;
            double velocityGrade = 0;
            if (m_PercentageCityHighway >= 80)
            {
                calculatedGrade = 80;
                velocityGrade = m_GradeData.RoadTerrainData.GradeForHighway;
                // 80 km/h becomes 50 mph in the engineering-unit rpm formula of CheckRPMAtNominal,
                // in top gear, and the grade uses the full rated torque.
                rpm = m_AxleRatio * calculatedGrade / 1.6 * m_TireSize_Eng * m_TopGearRatio / 60;
                requiredGrade = CalculateGrade(rpm, calculatedGrade, m_Torque_Nm);
                if (requiredGrade >= velocityGrade)
                    result = true;
            }
            if (m_PercentageCityHighway < 80 && m_PercentageCityHighway >= 20)
            {
                calculatedGrade = 80;
                velocityGrade = m_GradeData.RoadTerrainData.GradeForHighway;
                rpm = m_AxleRatio * calculatedGrade / 1.6 * m_TireSize_Eng * m_TopGearRatio / 60;
                requiredGrade = CalculateGrade(rpm, calculatedGrade, m_Torque_Nm);
                if (requiredGrade >= velocityGrade)
                    result = true;
                else
                {
                    calculatedGrade = 35;
                    velocityGrade = m_GradeData.RoadTerrainData.GradeForCity;
                    // If top gear cannot hold the highway grade, the city grade at 35 km/h is
                    // tried in any gear through CheckGradeAtRatios.
                    result = CheckGradeAtRatios(calculatedGrade, velocityGrade, out requiredGrade, out unusedControl);
                }
            }
            if (m_PercentageCityHighway < 20)
            {
                calculatedGrade = 35;
                velocityGrade = m_GradeData.RoadTerrainData.GradeForCity;
                result = CheckGradeAtRatios(calculatedGrade, velocityGrade, out requiredGrade, out unusedControl);
            }

            return new BrazilCheckResultData(result, velocityGrade, 0, requiredGrade, BrazilCheckPoint.Cruise, calculatedGrade, 0);
        }

        /// <summary>
        /// Passes when the grade reachable with full rated torque at this gear's rpm is at least
        /// the highway grade, with equality passing.
        /// </summary>
        private BrazilCheckResultData CheckGradeAtCruise(double gearRatio, BrazilCheckPoint checkPnt)
        {
            double requiredGrade = m_GradeData.RoadTerrainData.GradeForHighway;
            double calculatedGrade = 0;
            double rpm;
            bool result = false;
            // A cruise speed of 0 means the profile entered a nominal speed instead.
            double speed = m_CruiseSpeed_kmh != 0 ? m_CruiseSpeed_kmh : m_NominalSpeed_kmh;
            rpm = Speed2Rpm(speed, m_AxleRatio, m_TireSize_m, gearRatio);
            calculatedGrade = CalculateGrade(rpm, speed, m_Torque_Nm);
            if (calculatedGrade >= requiredGrade)
                result = true;
            return new BrazilCheckResultData(result, requiredGrade, 0, calculatedGrade, checkPnt, speed, 0);
        }

        /// <summary>
        /// Looks for the first gear, starting from the smallest ratio, whose interpolated torque
        /// reaches requiredGrade at this speed, and reports its gear number through GetGearNumber.
        /// </summary>
        private bool CheckGradeAtRatios(double speed_kmh, double requiredGrade, out double calculatedGrade, out int numGear)
        {
            double torqueAtWheel;
            double torqueAtGear = 0;
            double rpm = 0;
            calculatedGrade = 0;
            numGear = 0;
            double aero = GetAeroPower(m_DragCoeficient, speed_kmh, m_Area);
            torqueAtWheel = GetRollPower(m_RollingFactor, m_RollingFactor, m_Weight_kg, requiredGrade, speed_kmh);
            int gear;
            // The rating keys and N·m values are copied into parallel arrays in the same
            // enumeration order, which is what InterP1 expects.
            double[] rpmList = new double[m_RpmTorques_Nm.Keys.Count];
            rpmList = m_RpmTorques_Nm.Keys.ToArray();
            double[] torquesNm = new double[m_RpmTorques_Nm.Count];
            int count = 0;
            foreach (double key in m_RpmTorques_Nm.Keys)
            {
                torquesNm[count] = m_RpmTorques_Nm[key];
                count++;
            }
            for (gear = 0; gear < m_TransmissionRatioList.Length; gear++)
            {
                rpm = Speed2Rpm(speed_kmh, m_AxleRatio, m_TireSize_m, m_TransmissionRatioList[gear]);

                // Rpm grows with the ratio, so once one gear is above the last rating rpm every
                // later gear is too, and the loop stops.
                if (rpm > rpmList[rpmList.Length - 1])
                    break;

                torqueAtGear = InterP1(rpm, rpmList, torquesNm);

                calculatedGrade = CalculateGrade(rpm, speed_kmh, torqueAtGear, gear);
                // A zero torque, which InterP1 returns outside the ratings, never passes.
                if (torqueAtGear != 0 && calculatedGrade >= requiredGrade)
                {
                    numGear = GetGearNumber(gear);
                    return true;
                }
            }
            // On failure numGear ends as GetGearNumber(gear + 1). After a full loop the
            // post-decrement leaves gear at the last index, which gives 0; after a break at index
            // g it gives length − g − 1.
            if (gear == m_TransmissionRatioList.Length)
                numGear = GetGearNumber(gear--);
            numGear = GetGearNumber(gear + 1);
            // A failed check reports grade 0, whatever the last gear reached.
            calculatedGrade = 0;
            return false;
        }

        /// <summary>
        /// Numbers gears from the largest ratio: with three ratios, index 2 is gear 1 and index 0
        /// is gear 3.
        /// </summary>
        private int GetGearNumber(int g)
        {
            return m_TransmissionRatioList.Length - g;
        }

        /// <summary>
        /// Linearly interpolates array2 at x0 over the array1 points; e.g. points (1000, 800) and
        /// (1500, 1000) give 880 at 1200. An x0 equal to the first point, below it or above the
        /// last gives 0, as do null or empty arrays.
        /// </summary>
        private double InterP1(double x0, double[] array1, double[] array2)
        {
            double outResult = 0;
            if (array1 != null && array2 != null)
            {
                if (array1.Length != 0 && array2.Length != 0)
                {
                    for (int i = 0; i < array1.Length; i++)
                    {
                        // x0 must be above array1[i] and at most array1[i + 1]; the i + 1 bound
                        // stops the last point from being paired with nothing.
                        if ((((i + 1 < array1.Length) && (x0 > array1[i])) && ((i + 1 <= array1.Length) && (x0 <= array1[i + 1]))))
                        {
                            double rpmOne = array1[i];
                            double rpmTwo = array1[i + 1];
                            double ftlbOne = array2[i];
                            double ftlbTwo = array2[i + 1];
                            outResult = ForeCast(x0, rpmOne, rpmTwo, ftlbOne, ftlbTwo);
                            break;
                        }
                    }
                }
            }
            return outResult;
        }

        /// <summary>
        /// Evaluates the straight line through (x1, y1) and (x2, y2) at x0. Equal x1 and x2 would
        /// divide by zero, but the strict bracket in InterP1 rules that out for the pairs it
        /// passes.
        /// </summary>
        private double ForeCast(double x0, double x1, double x2, double y1, double y2)
        {
            double y0 = 0;
            y0 = (((y2 - y1) / (x2 - x1)) * (x0 - x1)) + y1;
            return y0;
        }

        /// <summary>
        /// Takes the peak-torque rpm, finds the road speed it gives in first gear and the grade the
        /// full rated torque reaches there. Negative grades count as 0, and the result is rounded
        /// to a whole percent before the inclusive comparison with the first-gear target.
        /// </summary>
        private BrazilCheckResultData CheckGradeFirstGear()
        {
            double peakRPM = FindPeakRPM();
            // E.g. 1800 rpm with 0.5 m, axle 4.1 and ratio 6.5 gives 12.7 km/h.
            double speed = Rpm2Speed(peakRPM, m_AxleRatio, m_TireSize_m, m_FirstGearRatio);
            double grade = CalculateGrade(peakRPM, speed, m_Torque_Nm);
            if (grade < 0)
                grade = 0;
            bool result = false;
            grade = Math.Round(grade, 0);
            if (grade >= m_GradeData.GradeForFirstGear)
                result = true;
            return new BrazilCheckResultData(result, m_GradeData.GradeForFirstGear, 0, grade, BrazilCheckPoint.FirstGear, speed, 0);
        }

        private BrazilCheckResultData CheckGradeRoadTerrain()
        {
            double speed;
            double grade;
            double resGrade;
            int gear1;
            bool result;
            RoadTerrainData terrainData = m_GradeData.RoadTerrainData;
            // The terrain speed reaches a double through its text form, so ToString and
            // double.Parse both use the current culture.
            speed = double.Parse(terrainData.VelocityForRoadTerrain.ToString());
            grade = m_GradeData.RoadTerrainData.GradeForRoadTerrain;
            resGrade = 0;
            gear1 = 0;
            // Passes when some gear reaches the terrain grade at this speed; a failure reports 0
            // as the grade reached.
            result = CheckGradeAtRatios(speed, grade, out resGrade, out gear1);
            return new BrazilCheckResultData(result, grade, 0, resGrade, BrazilCheckPoint.RoadTerrain, speed, 0);
        }

        /// <summary>
        /// Get start torque of selected engine
        /// </summary>
        /// <returns> Start torque, -1 for an unknown engine </returns>
        private int GetStartTorque()
        {
            // Every check runs in turn, so if a name contained several keys the last matching one
            // would set the value. E.g. "ISB6.7" gives 813 and does not match "ISD6.7".
            int startTorque = -1;
            if (m_SelectedEngine.Contains("ISF2.8"))
                startTorque = 290;
            if (m_SelectedEngine.Contains("ISF3.8"))
                startTorque = 594;
            if (m_SelectedEngine.Contains("ISB3.9"))
                startTorque = 540;
            if (m_SelectedEngine.Contains("ISB5.9"))
                startTorque = 762;
            if (m_SelectedEngine.Contains("ISB6.7"))
                startTorque = 813;
            if (m_SelectedEngine.Contains("ISC8.3"))
                startTorque = 1148;
            if (m_SelectedEngine.Contains("ISD6.7"))
                startTorque = 945;
            if (m_SelectedEngine.Contains("ISD4.5"))
                startTorque = 608;
            if (m_SelectedEngine.Contains("ISL9.5"))
                startTorque = 1890;
            if (m_SelectedEngine.Contains("ISL8.9"))
                startTorque = 1377;
            if (m_SelectedEngine.Contains("ISZ13"))
                startTorque = 1450;
            if (m_SelectedEngine.Contains("ISG11"))
                startTorque = 1917;
            if (m_SelectedEngine.Contains("ISG12"))
                startTorque = 2700;
            return startTorque;
        }

        /// <summary>
        /// Check potential perforcance canddistes. If there perforcance candidates failed checked failed other wiese passed
        /// </summary>
        /// <param name="calData"></param>
        /// <param name="checkBasic"></param>
        /// <returns></returns>
        private bool CheckBasicePerformance(out Dictionary<double, List<CalculationData>> calData, out BrazilCheckResultData checkBasic)
        {
            // Runs in three steps. First it matches each test speed to the gears whose rpm falls
            // within the ratings and interpolates a torque for each. Then it grades every positive
            // speed with CalculatePerformanceGrade. Finally it returns false at the first row that
            // fails both with and without tolerance and has a required grade above 0, copying that
            // row's grade and speed into checkBasic.
            List<CalculationData> templist,
                                  tempList2;
            List<double> rpmList = new List<double>();
            double torque;
            CalculationData tempCalData, tempCalData2;
            int count = 0;
            //Next Lines sets default values until check fills it out
            checkBasic = new BrazilCheckResultData(true, 0, 0, 0, BrazilCheckPoint.None, 0, 0);


            int count2;
            // The keys are copied so the loop below can store into m_VelocityList while it
            // enumerates a different dictionary.
            Dictionary<double, List<CalculationData>> dirTemp = new Dictionary<double, List<CalculationData>>();
            foreach (double d in m_VelocityList.Keys)
            {
                dirTemp.Add(d, m_VelocityList[d]);
            }

            foreach (double d in dirTemp.Keys)
            {
                templist = dirTemp[d];
                // The first row of each speed is reused for the first matched gear, and each
                // further gear adds a row with the same speed, tolerance and required grade.
                tempCalData = templist[0];//speed
                tempCalData.ResultWithoutTolerance = "N/A";
                tempCalData.ResultWithTolerance = "N/A";
                // Rows with speed -1 keep their N/A results and get no rpm; when no gear is in
                // range, a row keeps rpm 0 and torque 0.
                if (tempCalData.Velocity_kmh != -1)
                {
                    rpmList.Clear();
                    FindMatchedRPMs(d, out rpmList);
                    if (rpmList.Count > 0)
                    {
                        for (count2 = 0; count2 < rpmList.Count; count2++)
                        {
                            // Torque is 0 when the rpm equals a rating key exactly or lies outside
                            // the keys, because FindTorqueForRPMs brackets strictly.
                            FindTorqueForRPMs((int)rpmList[count2], out torque);
                            if (count2 == 0)
                            {
                                tempCalData.RPM = rpmList[0];
                                tempCalData.Torque_nm = torque;
                                // Written back to index 0 so the list holds the updated row.
                                templist[0] = tempCalData;
                            }
                            else
                            {
                                tempCalData2 = new CalculationData(tempCalData.Velocity_kmh, tempCalData.Tolerance, rpmList[count2], torque, tempCalData.RequiredGrade,
                                                                   tempCalData.ResultWithTolerance, tempCalData.ResultWithoutTolerance, 0);
                                tempCalData2.ResultWithoutTolerance = "N/A";
                                tempCalData2.ResultWithTolerance = "N/A";
                                templist.Add(tempCalData2);
                            }
                        }
                        m_VelocityList[d] = templist;
                    }
                }
                count++;
            }

            dirTemp = new Dictionary<double, List<CalculationData>>();
            foreach (double d in m_VelocityList.Keys)
            {
                dirTemp.Add(d, m_VelocityList[d]);
            }
            foreach (double d in dirTemp.Keys)
            {
                // Only positive keys are graded, so the -1 placeholder never is.
                if (d > 0)
                {
                    tempList2 = CalculatePerformanceGrade(d, dirTemp[d]);
                    m_VelocityList[d] = tempList2;
                }
            }

            // At this point calData is the same dictionary as m_VelocityList; SetVelocity later
            // replaces the field but not this object.
            calData = m_VelocityList;//Need to fil calData and return this for performance check

            //Can be more than one
            foreach (double d in calData.Keys)
            {
                templist = calData[d];
                foreach (CalculationData data in templist)
                {
                    // Only the first such row in dictionary order is reported. A row that fails
                    // without tolerance but passes with it does not fail the check, and negative
                    // grades are reported as 0.
                    if (data.ResultWithTolerance == "Fail" &&
                        data.ResultWithoutTolerance == "Fail" &&
                        data.RequiredGrade > 0)
                    {
                        checkBasic.Required1 = data.RequiredGrade;
                        checkBasic.Required2 = data.Velocity_kmh;
                        if (data.CalculatedGrade < 0)
                            checkBasic.Calculated = 0;
                        else
                            checkBasic.Calculated = data.CalculatedGrade;

                        checkBasic.Result = false;
                        return false;
                    }
                }
            }

            return true;
        }

        #region PerformaceCheck
        /// <summary>
        /// Find max power point at certain torque and rpm.
        /// This step is for perfromance check
        /// </summary>
        /// <returns>  medal rpm </returns>
        private double FindPeakRPM()
        {
            // Scans the ratings in enumeration order for the largest ft-lb value and returns its
            // rpm. Because the test is >=, a later equal value takes over, so ties go to the later
            // rpm; with no ratings it returns 0.
            double rpm = 0;
            double ft_lbs = 0;
            double iManyElementsInF = 0;

            foreach (double d in m_RPMRatings.Keys)
            {
                if (iManyElementsInF == 0) //first element in array
                {
                    rpm = d;
                    ft_lbs = m_RPMRatings[d];
                }
                else if (m_RPMRatings[d] >= ft_lbs)
                {
                    ft_lbs = m_RPMRatings[d];
                    rpm = d;
                    m_PeakTorque = ft_lbs;
                }
                iManyElementsInF++;
            }

            return rpm;
        }

        public bool CheckRPMAtCruiseSpeed(double axleRatio, double tire, double transmissionRatio, double speed, double rpmLow, double rpmHigh)
        {
            // Uses the same 2 × 3.14 form as CheckAtRatios, with the tire as a radius in metres
            // and speed in km/h, and the rounded rpm passes when it lies between rpmLow and
            // rpmHigh inclusive. E.g. 80 km/h, axle 4.1, ratio 1 and 0.5 m give 1741.
            double patchedRPM = (axleRatio * 60 * speed * transmissionRatio) / (tire * 2 * 3.14 * 3.6);
            patchedRPM = Math.Round(patchedRPM, 0);
            if (patchedRPM < rpmLow || patchedRPM > rpmHigh)
                return false;// show red if not in range                
            return true;
        }

        private bool FindMatchedRPMs(double velocity/*kmh*/, out List<double> rpmList)
        {
            // Returns an rpm for every gear whose speed-derived rpm lies between the first and
            // last rating keys inclusive, in gear order. With fewer than two ratios it returns an
            // empty list and false.
            rpmList = new List<double>();
            // As in the China calculator, matching runs when there is a ratio list.
            if (m_TransmissionRatioList.Length < 2)
            {
                return false;
            }

            double resultRPM;
            double rpm;
            double gearRatio;

            double[] tempArray = new double[m_RPMRatings.Keys.Count];
            m_RPMRatings.Keys.CopyTo(tempArray, 0);

            // highestPeak takes the first rating key and lowestPeak the last. The test below uses
            // them as lower and upper bound, so no rpm matches if the first key is above the last.
            double highestPeak = tempArray[0];
            double lowestPeak = tempArray[tempArray.Length - 1];

            for (int i = 0; i < m_TransmissionRatioList.Length; i++)
            {
                gearRatio = m_TransmissionRatioList[i];
                // Rpm comes from the speed in km/h and the tire radius in m, as in CheckAtRatios. For
                // example, 80 × 3.7 × 1 × 60 / (0.5 × 2 × 3.14 × 3.6) = 1571.
                resultRPM = (Convert.ToDouble(velocity) * m_AxleRatio * gearRatio * 60) / (m_TireSize_m * 2 * 3.14 * 3.6);
                rpm = Convert.ToInt32(Math.Round(resultRPM, 0));
                // The bound test uses the unrounded rpm while the list gets the rounded value, so
                // 1599.6 against a 1600 bound is excluded even though it rounds to 1600.
                if (resultRPM >= highestPeak && resultRPM <= lowestPeak)
                    rpmList.Add(rpm);
            }
            return true;
        }


        private bool FindTorqueForRPMs(double rpm, out double torque)
        {
            // Interpolates the ft-lb rating between the two neighbouring keys that rpm lies
            // strictly between; on an exact key, or outside the keys, torque stays 0. It always
            // returns true. E.g. 1200 rpm between 1000 (600 ft-lb) and 1400 (700 ft-lb) gives 600
            // + 200 × 0.25 = 650.
            torque = 0;
            double rpm_one, rpm_two;
            double ftlb_one, ftlb_two;
            double rpmDif;
            double ftlbDif;

            double[] tempArray = new double[m_RPMRatings.Keys.Count];
            m_RPMRatings.Keys.CopyTo(tempArray, 0);

            if (m_RPMRatings != null)
            {
                for (int i = 0; i < tempArray.Length; i++)
                {
                    if (rpm > tempArray[i] &&
                        i + 1 < tempArray.Length &&
                        rpm < tempArray[i + 1])
                    {
                        rpm_one = tempArray[i];
                        rpm_two = tempArray[i + 1];
                        ftlb_one = m_RPMRatings[rpm_one];
                        ftlb_two = m_RPMRatings[rpm_two];
                        rpmDif = rpm_two - rpm_one;

                        // The equal, rising and falling branches give the same straight-line
                        // value; they differ only in how the slope is written.
                        if (ftlb_one == ftlb_two)
                        {
                            torque = ftlb_one;
                            break;
                        }

                        if (ftlb_one <= ftlb_two)
                        {
                            ftlbDif = (ftlb_two - ftlb_one) / rpmDif;
                            torque = ftlb_one + (rpm - rpm_one) * ftlbDif;
                            break;
                        }

                        if (ftlb_one >= ftlb_two)
                        {
                            ftlbDif = (ftlb_one - ftlb_two) / rpmDif;
                            torque = ftlb_one - (rpm - rpm_one) * ftlbDif;
                            break; //calculation
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the four-argument overload, drag comes from GetAeroPower and rolling from
        /// GetRollPower with m_RollingFactor and a fixed speed term. The sine is clamped to ±0.6,
        /// so the result stays between -75% and 75%.
        /// </summary>
        private double CalculateGrade(double rpm, double speed_kmh, double torque_nm)
        {
            double tractionPower = TorqueRpm2EnginePower(torque_nm, rpm);
            double aeroPower = GetAeroPower(m_DragCoeficient, speed_kmh, m_Area);
            // The grade_pct of 1 adds a 1% climb to the losses, so the reported grade is what
            // remains on top of that.
            double rollPower = GetRollPower(m_RollingFactor, 0.0000256, m_Weight_kg, 1, speed_kmh);

            //calculate possible grade
            return Math.Round(Math.Tan(Math.Asin(Math.Max(Math.Min((tractionPower - aeroPower - rollPower) / (m_Weight_kg * 9.81 * speed_kmh / 3.6) * 1000, 0.6d), -0.6d))) * 100, 2);
        }

        private List<CalculationData> CalculatePerformanceGrade(double velocity, List<CalculationData> inputList)
        {
            // Builds a new list of copies. For each row with a real speed, it turns rpm and torque
            // into power, removes drag and rolling losses at the speed given as velocity, and
            // converts the rest to a grade as CalculateGrade does, but without the clamp.
            CalculationData calData;
            List<CalculationData> outputList = new List<CalculationData>();
            double calculatedGradeTemp;

            foreach (CalculationData data in inputList)
            {
                calData = new CalculationData(data.Velocity_kmh, data.Tolerance, data.RPM, data.Torque_nm, data.RequiredGrade,
                                              data.ResultWithTolerance, data.ResultWithoutTolerance, data.CalculatedGrade);
                if (data.Velocity_kmh == -1)
                {
                    calData.ResultWithoutTolerance = "N/A";
                    calData.ResultWithTolerance = "N/A";
                }
                else
                {
                    calculatedGradeTemp = 0;
                    // 2π × rpm × torque / 60000 gives kW when torque is in N·m; e.g. 1800 rpm and
                    // 1000 gives 188.4.
                    double resTorque = 6.28 * data.RPM * data.Torque_nm / 60000;
                    // aero force is fixed
                    double aero = (0.6 * m_Area * m_DragCoeficient * (velocity / 3.6 * velocity / 3.6 * velocity / 3.6)) / 1000;
                    // roalling rexistance force is fixed
                    double rolling = (m_RollingFactor * m_Weight_kg * 9.81 * velocity / 3.6) / 1000;

                    // With no clamp, a ratio above 1 makes Math.Asin return NaN; comparisons with
                    // NaN are false, so such a row keeps both results as Pass.
                    calculatedGradeTemp = Math.Tan(Math.Asin((resTorque - aero - rolling) / (m_Weight_kg * 9.81 * velocity / 3.6) * 1000)) * 100;
                    calData.CalculatedGrade = Math.Round(calculatedGradeTemp, 2);
                    calData.ResultWithoutTolerance = "Pass";
                    calData.ResultWithTolerance = "Pass";
                    // Tolerance example: City at 25 km/h needs 3% with tolerance 0.25, so a
                    // computed 2.9% fails without tolerance but passes with it, since 2.9 + 0.25 =
                    // 3.15.
                    if (calculatedGradeTemp < calData.RequiredGrade)
                    {
                        calData.ResultWithoutTolerance = "Fail";
                    }
                    if ((calculatedGradeTemp + calData.Tolerance) < calData.RequiredGrade)
                    {
                        calData.ResultWithTolerance = "Fail";
                    }
                }
                outputList.Add(calData);
            }
            return outputList;
        }
        #endregion
    }
}
