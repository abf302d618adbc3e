/*
 * Computes truck gearing answers from a saved gearing profile: cruise rpm, startability, a
 * smart-cruise flag, grade ability in top gear and transmission efficiency. Both constructors copy
 * the profile into fields through SetProfileData, and only the first also takes an rpm-to-torque
 * rating table. Calculate and GetStartingTorque need only the profile. The grade and efficiency
 * methods read the rating table through FindTorqueForRPMs, so they need the first constructor.
 * CalculateGrade is the shared physics step: the top-gear searches sweep rpms, turn each into a
 * road speed and keep the best grade it returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class USGearingCalculator
    {
        /// <summary>
        /// Filled only by the ratings constructor; Calculate compares it, together with
        /// m_EngineType, against Isx15 for the smart-cruise check.
        /// </summary>
        private USEngines.USEnginesType m_SelectedEngine;
        private string m_TransmissionRatioList;
        private USUserGauge.USUserGaugeType m_Gauge;
        /// <summary>
        /// Tire revolutions per mile, so ratio × axle × this / 60 converts mph to engine rpm.
        /// </summary>
        private double m_TireSize;
        private double m_AxleRatio;
        private int m_Weight;
        private int m_HorsePower;
        private int m_Torque;
        private int m_CruiseSpeed;
        private double m_PeakTorque;
        private USEngines.USEnginesType m_EngineType;
        private USEmission m_Emission;
        private string m_FuelRating;

        /// <summary>
        /// Separate dictionary filled with the same entries as the ratings passed in, so later
        /// changes to the caller's dictionary reach m_RPMRatings but not this copy.
        /// </summary>
        private Dictionary<double, double> m_RpmTorques;
        private double m_Area;
        private double m_DragCoeficient;

        /// <summary>
        /// The caller's dictionary itself, kept by reference; the peak and max-grade searches walk
        /// it in its enumeration order.
        /// </summary>
        private Dictionary<double, double> m_RPMRatings;

        private double m_TopGearRatio;
        private double m_FirstGearRatio;

        /// <summary>
        /// Horsepower subtracted from engine output before drag and grade power are taken out in
        /// CalculateGrade.
        /// </summary>
        private double m_accesoryLost;

        public USGearingCalculator(USGearingProfileViewModel gearingModel, Dictionary<double, double> ratings)
        {
            SetProfileData(gearingModel);

            m_SelectedEngine = gearingModel.GearingProfile.Engine.Type;
            m_HorsePower = gearingModel.GearingProfile.HP.Value;
            m_Torque = gearingModel.GearingProfile.Torque.Value;

            m_Emission = gearingModel.GearingProfile.Emission;

            m_accesoryLost = gearingModel.GearingProfile.ApplicationModel.AccessoryPowerLost.Value;
            m_FuelRating = gearingModel.GearingProfile.FuelRating;

            // Kept by reference, while the loop below builds an independent copy for torque
            // lookup.
            m_RPMRatings = ratings;
            m_RpmTorques = new Dictionary<double, double>();

            foreach (double d in ratings.Keys)
            {
                m_RpmTorques.Add(d, ratings[d]);
            }
        }

        /// <summary>
        /// Leaves both rating tables null, so FindTorqueForRPMs then returns torque 0 and the grade
        /// searches cannot walk a table.
        /// </summary>
        public USGearingCalculator(USGearingProfileViewModel gearingModel)
        {
            SetProfileData(gearingModel);
        }

        private void SetProfileData(USGearingProfileViewModel gearingModel)
        {
            m_Weight = gearingModel.GearingProfile.SelectedWeight;
            m_CruiseSpeed = gearingModel.GearingProfile.CruiseSpeed.Value;
            m_Gauge = gearingModel.GearingProfile.UserGauge.Type;

            m_Area = gearingModel.GearingProfile.ApplicationModel.Area;
            m_DragCoeficient = gearingModel.GearingProfile.ApplicationModel.DragCoefficient;

            if (gearingModel.GearingProfile.TransmissionRatios != null)
            {
                // Only trailing commas are removed; a null ratio string leaves the field null.
                m_TransmissionRatioList = gearingModel.GearingProfile.TransmissionRatios.TrimEnd(new char[] { ',' });
            }

            m_TireSize = (float)gearingModel.GearingProfile.TireSize.Value;
            m_AxleRatio = (double)gearingModel.GearingProfile.RearAxleRatio.Value;

            m_EngineType = gearingModel.GearingProfile.Engine.Type;

            m_TopGearRatio = (float)gearingModel.GearingProfile.Transmission.TopGearRatio.Value;
            m_FirstGearRatio = Convert.ToDouble(gearingModel.GearingProfile.FirstGearRatio);
        }

        /// <summary>
        /// Every answer comes from the fields set at construction; apart from the starting-torque
        /// database read it changes no state.
        /// </summary>
        public CalculationAnswerStructure Calculate()
        {
            CalculationAnswerStructure rv = new CalculationAnswerStructure();

            //Calculate At Cruise
            double totalGearing = (m_TopGearRatio * m_AxleRatio * m_TireSize) / 60.0;
            // Engine rpm at a road speed is mph × top ratio × axle ratio × tire revs per mile /
            // 60, e.g. 1.0 × 3.0 × 500 / 60 = 25 rpm per mph, so 55 mph gives 1375 rpm.
            rv.FiftyFiveRpm = Convert.ToInt32(55.0 * totalGearing);
            rv.IntendedRpm = Convert.ToInt32(m_CruiseSpeed * totalGearing);
            rv.SixtyFiveRpm = Convert.ToInt32(65.0 * totalGearing);

            // Calculate starting torque
            int startTorque = GetStartingTorque(m_EngineType);

            // A weight of zero or less skips startability and leaves it at its default, avoiding a
            // division by zero.
            if (m_Weight > 0)
            {
                // Starting force against the load, e.g. 1000 lb-ft × 12 × 3.0 × 500 / (10.7 ×
                // 80000 lb) ≈ 21.03, which rounds to 21. An engine outside the torque switch gives
                // -1 torque and so a negative value, which the next check clamps to 0.
                rv.Startability = Convert.ToInt16((startTorque * m_FirstGearRatio * m_AxleRatio * m_TireSize) / (10.7 * m_Weight));

                if (rv.Startability < 0)
                {
                    rv.Startability = 0;
                }
            }

            //SmartCruise check
            if (m_EngineType == USEngines.USEnginesType.Isx15 && m_HorsePower < 450 && m_SelectedEngine == USEngines.USEnginesType.Isx15 && m_Emission.Type == USEmission.USEmissionType.Epa10)
            {
                // Sets the flag for weights under 65001 lb, or above 65001 and below 85000 lb when
                // rated torque is at least 1550.
                if (m_Weight < 65001 || (m_Weight > 65001 && m_Weight < 85000 && m_Torque >= 1550))
                {
                    rv.NeedCheckForSmartMessage = true;
                }
            }
            return rv;
        }

        /// <summary>
        /// A database value other than -1 wins; otherwise the per-engine default in lb-ft, the unit
        /// of the answers Calculate works in (lb, revolutions per mile, the constant 10.7) whatever
        /// the display. Engines missing from the switch give -1.
        /// </summary>
        public int GetStartingTorque(USEngines.USEnginesType engineType)
        {
            int startingTorque = -1;

            // Single quotes in the rating id are doubled before it is placed in the SQL text, and
            // a null rating is looked up as an empty id.
            object data = SqlEngine.GetDataScalar("Select Start_Torque from Engine_Fuel_Rating where Fuel_Rating_ID='" + (m_FuelRating ?? string.Empty).Replace("'", "''") + "'");

            if (data != null)
            {
                // The cast assumes the column comes back as a boxed int.
                startingTorque = (int)data;

                if (startingTorque != -1)
                {
                    return startingTorque;
                }
            }

            switch (engineType)
            {
                case USEngines.USEnginesType.Isx15:
                case USEngines.USEnginesType.SmartAdvantage_ISX15:
                case USEngines.USEnginesType.X15:
                case USEngines.USEnginesType.X15_SmartAdvantage:
                case USEngines.USEnginesType.X15_Efficiency:
                case USEngines.USEnginesType.X15_Performace:
                case USEngines.USEnginesType.X12: //rms-x12new
                    startingTorque = 1000;      // STARTING_TORQUE_1000LB_FT;
                    break;

                case USEngines.USEnginesType.Isx12:
                case USEngines.USEnginesType.SmartAdvantage_ISX12:
                    startingTorque = 800;       // STARTING_TORQUE_800LB_FT;
                    break;

                case USEngines.USEnginesType.Isx12G:
                    startingTorque = 800;       // STARTING_TORQUE_800LB_FT;
                    break;

                case USEngines.USEnginesType.Isl10_13:
                    startingTorque = 550;       // STARTING_TORQUE_550LB_FT;
                    break;
                case USEngines.USEnginesType.IslG:
                    startingTorque = 550;
                    break;

                case USEngines.USEnginesType.Isb10_13:
                    startingTorque = 350;       // 350 lbft (mgpsdd-2071);	// DEF_STARTING_TORQUE_350LB_FT;
                    break;

                case USEngines.USEnginesType.Ism:
                    startingTorque = 700;       // STARTING_TORQUE_700LB_FT;
                    break;

                case USEngines.USEnginesType.IsbG:
                    startingTorque = 295;
                    break;

                case USEngines.USEnginesType.Isv:       // mdrfe-658 Offical FE
                    startingTorque = 200;
                    break;

                case USEngines.USEnginesType.L9:
                    startingTorque = 500;
                    break;

                case USEngines.USEnginesType.B67:
                    startingTorque = 400;
                    break;
            }

            return startingTorque;
        }

        /// <summary>
        /// Keeps the last rpm whose rating is at or above the highest seen so far, recording that
        /// rating in m_PeakTorque. The first entry only seeds the search and does not set
        /// m_PeakTorque.
        /// </summary>
        private double FindPeakRPM()
        {
            double dPkRpm = 0.0;
            double dPoint = 0.0;
            int count = 0;
            foreach (double d in m_RPMRatings.Keys)
            {
                if (count == 0)
                {
                    dPkRpm = d;
                    dPoint = m_RPMRatings[d];
                }
                else if (m_RPMRatings[d] >= dPoint)
                {
                    dPoint = m_RPMRatings[d];
                    dPkRpm = d;
                    m_PeakTorque = dPoint;
                }
                count++;
            }
            return dPkRpm;
        }

        /// <summary>
        /// Uses the same rpm-from-speed formula as Calculate at the profile's cruise speed; the rpm
        /// is not rounded.
        /// </summary>
        public double CalculateGradeAtCruiseSpeed()
        {
            double currentRPM = 0.0;
            currentRPM = m_CruiseSpeed * m_TopGearRatio * m_TireSize * m_AxleRatio / 60.0;
            return CalculateGrade(m_CruiseSpeed, currentRPM);
        }

        /// <summary>
        /// Ties go to the higher rpm, so a flat-topped curve such as 1000→1650 and 1200→1650
        /// returns 1200. An empty table returns 0.
        /// </summary>
        public double FindMaxRPMAtPeakTorque()
        {
            double dPkRpm = 0.0;
            double dPoint = 0.0;
            int count = 0;
            foreach (double d in m_RPMRatings.Keys)
            {
                if (count == 0)
                {
                    dPkRpm = d;
                    dPoint = m_RPMRatings[d];
                }
                else if (m_RPMRatings[d] > dPoint)
                {
                    dPkRpm = d;
                    dPoint = m_RPMRatings[d];
                }
                else if (m_RPMRatings[d] == dPoint)
                {
                    if (d > dPkRpm)
                    {
                        dPkRpm = d;
                        dPoint = m_RPMRatings[d];
                    }
                }
                count++;
            }
            return dPkRpm;
        }

        /// <summary>
        /// This function calculates the maximum grade ability in top gear up to the engine rpm at which peak torque occurs.
        /// </summary>
        /// <remarks> 
        /// Algo - We step from the minimum rpm to the peak torque rpm in steps of 10 rpm,
        /// find the maximum grade, and the corresponding speed, rpm for which this max is reached.
        /// </remarks>
        public double CalculateGradeInTopGear(out double newSpeed, out double newRpm)
        {
            double currentRPM = 0.0;
            double currentGrade = 0.0;
            double maxGrade = 0.0;

            double currentSpeed;
            double peakTorRPM = FindMaxRPMAtPeakTorque();

            // Always 0 here, so the sweep starts at 0 rpm.
            double minRpm = FindMininumRpmAtPeakTorque();
            if (minRpm >= peakTorRPM) //there is something wrong with peak torque calculation, go to a default peak torque.
            {
                // Guarantees the loop below runs exactly one step at minRpm.
                peakTorRPM = minRpm + 1;
            }

            newSpeed = newRpm = 0.0;
            for (double dStep = minRpm; dStep < peakTorRPM; dStep += 10)
            {
                // Speed is rounded to whole mph and the rpm is then recomputed from that rounded
                // speed, so the rpm passed to CalculateGrade is the one matching the reported
                // speed, not dStep itself.
                currentSpeed = Math.Round((dStep * 60) / (m_TopGearRatio * m_TireSize * m_AxleRatio), 0);
                currentRPM = m_TopGearRatio * m_TireSize * m_AxleRatio * currentSpeed / 60.0;

                currentGrade = CalculateGrade(currentSpeed, currentRPM);
                //to store the minimum so that max shoudn't be affected
                if (dStep == minRpm)
                {
                    maxGrade = currentGrade;
                    newSpeed = currentSpeed;
                    newRpm = currentRPM;
                }
                if (currentGrade > maxGrade)
                {
                    maxGrade = currentGrade;
                    newSpeed = currentSpeed;
                    newRpm = currentRPM;
                }
            }

            return maxGrade;
        }


        /// <summary>
        /// This function calculates the maximum grade ability in top gear over the rated engine rpms.
        /// </summary>
        /// <remarks> 
        /// Algo - We calculate the grade for every rated rpm and keep the maximum, with its rpm and speed.
        /// </remarks>
        public double CalculateMaxGradeAtTopGear(out double maxRPM, out double mphAtMaxRPM)
        {
            double currentGrade = 0.0;
            double maxGrade = 0.0;
            double currentSpeed;

            maxRPM = 0.0;
            mphAtMaxRPM = 0.0;

            int count = 0;
            foreach (double d in m_RPMRatings.Keys)
            {
                double dPoint = m_RPMRatings[d];

                // Here the speed is rounded to two decimals and the rated rpm itself is passed on,
                // unlike the sweep above.
                currentSpeed = Math.Round((d * 60) / (m_TopGearRatio * m_TireSize * m_AxleRatio), 2);
                currentGrade = CalculateGrade(currentSpeed, d);

                // The first rated point seeds the maximum; after that only a strictly higher grade
                // replaces it, so ties keep the lower-indexed point.
                if (count == 0)
                {
                    maxGrade = currentGrade;
                    maxRPM = d;
                    mphAtMaxRPM = currentSpeed;
                }
                else if (currentGrade > maxGrade)
                {
                    maxGrade = currentGrade;
                    maxRPM = d;
                    mphAtMaxRPM = currentSpeed;
                }
                count++;
            }
            return maxGrade;
        }

        /// <summary>
        /// This internal method finds the grade ability of the vehicle for the given speed and rpm.
        /// </summary>
        /// <remarks> Algo: 
        /// We find the torque at the specified rpm.
        /// Engine power available = (rpm * torque / 5252 - accessory power lost)
        /// Drag losses = (area * drag coefficient * speed * speed * speed / 1.47e+05)
        /// PTO (and/or accessory mount) power = (0.0832 * engine power available)
        /// Power required = (0.00624 * w * g * V * Cos(theta) / 745.7 )
        /// Vehicles grade Ability = tan(asin ((power available - drag - PTO - power required) * 745.7 / (w * 9.81 * V))) * 100
        /// The grade is iterated until it converges.
        /// </remarks>
        private double CalculateGrade(double speed, double rpm)
        {
            double theta = 0.0;
            double efficiency = 0.0832;
            double gradeThreshold = 0.01;
            double nLoop = 3;

            double error;
            double dfGrade;
            double normalSpeed;

            // CFP 5.0 PSDB Engine update, 11/Feb/2020
            // Covert MPH into m/s -- METRIC FIX
            double s = 0.00624;
            double torque;
            double fgravity = 9.81;
            double normalWeight;
            double dDragLoss;
            double dPowerReq;
            double normalKW;
            double pto;
            double Flag;
            double iParameter;


            // Initialize the theta with 0 degree and loop again
            iParameter = 0;
            Flag = 1;
            error = 0;
            dfGrade = 0;

            // The grade equation runs in SI units: kilograms, metres per second and watts.
            normalWeight = m_Weight / 2.20462; // Convert weight from pounds to kilos   w2lb;
            normalSpeed = speed * 0.44704;   // Convert mph to m/s 

            /* The velocity components - V cos(angle) and v sin(angle) are already calculated in the flow chart*/
            FindTorqueForRPMs(rpm, out torque);
            // rpm × lb-ft / 5252 is horsepower, from which the accessory loss is subtracted.
            normalKW = (rpm * torque / 5252.0) - m_accesoryLost;

            // Drag is computed in horsepower from speed in mph, before the metric conversion.
            dDragLoss = (m_Area * m_DragCoeficient * speed * speed * speed / 147000);   //changed area calculation to match XXL Drag Area
            // The PTO allowance is 8.32% of the net engine power.
            pto = efficiency * normalKW;

            while (Flag == 1)
            {
                iParameter++;

                // theta keeps the previous pass's grade so the change between passes can be
                // measured.
                theta = dfGrade;
                // On the first pass error is 0, so Cos gives 1; later passes use the angle found
                // on the previous pass.
                dPowerReq = (s * normalWeight * fgravity * normalSpeed * Math.Cos(error)) / 745.7;
                // Spare power in watts divided by weight force times speed gives the sine of the
                // climbable angle.
                error = Math.Asin(((normalKW - dDragLoss - pto - dPowerReq) * 745.7) / (normalWeight * fgravity * normalSpeed));
                dfGrade = (Math.Tan(error)) * 100.0;

                //mdrfe-6806
                if ((Math.Abs(dfGrade - theta)) < gradeThreshold || iParameter > nLoop)
                {
                    Flag = 0;
                }
            }

            // Two decimals, e.g. 2.3456 becomes 2.35 percent.
            dfGrade = Math.Round(dfGrade, 2);
            return dfGrade;
        }

        /// <summary>
        /// Linear interpolation between the two neighbouring table rpms that bracket the requested
        /// rpm. For example 1000→1500 and 1200→1700 at 1100 rpm gives 0.5 × 200 + 1500 = 1600. An
        /// rpm below the first key, at or above the last key, or with no table leaves torque 0. The
        /// return value is always true.
        /// </summary>
        internal bool FindTorqueForRPMs(double rpm, out double torque)
        {
            double torqueDiff;
            double rpmDiff;
            double previousRpm;
            double nextRpm;
            double rpmTorqueForNextRpm;
            double rpmTorqueForPreviousRpm;

            torque = 0.0;
            if (m_RpmTorques != null)
            {
                double[] keys = new double[m_RpmTorques.Keys.Count];
                // Brackets are taken between consecutive keys in enumeration order, so the table
                // must have been filled in ascending rpm order for a match to be found.
                m_RpmTorques.Keys.CopyTo(keys, 0);
                for (int i = 0; i < keys.Length; i++)
                {
                    if (rpm >= keys[i] && ((i + 1) < keys.Length) && rpm < keys[i + 1])
                    {
                        previousRpm = keys[i];
                        nextRpm = keys[i + 1];
                        rpmTorqueForPreviousRpm = m_RpmTorques[previousRpm];
                        rpmTorqueForNextRpm = m_RpmTorques[nextRpm];
                        rpmDiff = nextRpm - previousRpm;
                        // Equal neighbours return that torque directly; the rising and falling
                        // branches below use the same formula, with a signed torque difference.
                        if (rpmTorqueForPreviousRpm == rpmTorqueForNextRpm)
                        {
                            torque = rpmTorqueForPreviousRpm;
                            break;
                        }
                        else if (rpmTorqueForPreviousRpm < rpmTorqueForNextRpm)
                        {
                            torqueDiff = rpmTorqueForNextRpm - rpmTorqueForPreviousRpm;
                            torque = (((rpm - previousRpm) / rpmDiff) * torqueDiff) + rpmTorqueForPreviousRpm;
                            break;
                        }
                        else if (rpmTorqueForPreviousRpm > rpmTorqueForNextRpm)
                        {
                            torqueDiff = rpmTorqueForNextRpm - rpmTorqueForPreviousRpm;
                            torque = (((rpm - previousRpm) / rpmDiff) * torqueDiff) + rpmTorqueForPreviousRpm;
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This function returns the engine rpm from which the grade search starts.
        /// </summary>
        private double FindMininumRpmAtPeakTorque()
        {
            return 0;
        }

        public double CalculateTransmissionEfficiency(double cmc, int tm, double k1, double k2, double meshAtTop)
        {
            double rv = 0.0;

            double driveLoss = 0.0;
            double meshWatts;
            // Cruise-speed engine rpm, rounded to an integer before it is used in the loss terms.
            int rpm = Convert.ToInt32((m_CruiseSpeed * m_TireSize * m_AxleRatio * m_TopGearRatio) / 60.0);

            driveLoss = cmc * Math.Pow(tm, 0.5) * 1.35;

            // 0.10471975511966 is 2π/60, turning rpm into rad/s, so k2 scales the loss by the
            // square of angular speed.
            meshWatts = k1 * driveLoss + k2 * driveLoss * Math.Pow(rpm * 0.10471975511966, 2);

            double currentTorque;
            FindTorqueForRPMs(rpm, out currentTorque);

            rv = meshWatts + ((currentTorque * meshAtTop) / 100.0);

            // Losses are expressed as a fraction of the engine torque at cruise rpm and subtracted
            // from 1, so zero loss gives an efficiency of 1.0.
            rv = 1.0 - (rv / currentTorque);
            return rv;

        }
    }
}
