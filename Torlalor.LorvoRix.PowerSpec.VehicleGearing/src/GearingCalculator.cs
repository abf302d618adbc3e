/*
 * Works out truck gearing results from gear, axle, tire, weight and cruise speed inputs: engine
 * rpm at two fixed road speeds and at cruise speed, plus a startability figure. ValidateInputs
 * checks each entry against its limits, clamps it and writes it into one shared
 * CalculationAnswerStructure, then runs the private Calculate to fill the answer values. Init must
 * run first, because loading the gearing profile there supplies every limit, flag and field list.
 * A static table of performance minimums is rebuilt by each GearingCalculator constructor and is
 * read and partly rewritten by the nested GearingCalculatorPerformanceData. That class reads
 * engine torque data from a database and steps the road grade in 0.01 increments to find the
 * grades the vehicle can hold in top gear and one gear down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.Common;

using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing.Properties;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class GearingCalculator
    {
        /// <summary>
        /// Taken from GearingManager.GearingRecommendationProvider when the object is built;
        /// GetCalculationIds reads CurrentProfile.CheckPoint from it to choose the output fields.
        /// </summary>
        private GearingRuleCheck m_GearingRuleCheck;
        /// <summary>
        /// Shared working record: ValidateInputs writes the parsed and clamped inputs here, both
        /// Calculate overloads write the rpm and startability results here, and
        /// ChangeDataToCurrentUOM converts its speed, weight and tire size in place.
        /// </summary>
        private CalculationAnswerStructure m_CalculationData;
        /// <summary>
        /// Null until Init runs. SetSmartMessageFlag, GetCalculationIds, both Calculate overloads
        /// and ValidateInputs all dereference it, so calling any of them before Init throws
        /// NullReferenceException.
        /// </summary>
        public GearingProfile m_GearingProfile;
        /// <summary>
        /// Holds the instance exposed by Calculator; only CreateGearingCalculator assigns it.
        /// </summary>
        private static GearingCalculator m_Calculator;
        /// <summary>
        /// Set in Init from the engine question's label and read only by the tire and axle limits
        /// in ValidateInputs. The Calculate overloads and SetSmartMessageFlag read
        /// m_GearingProfile.EngineType instead, so the two can differ if the profile changes after
        /// Init.
        /// </summary>
        private EngineType m_SelectedEngine;
        /// <summary>
        /// Outer key is "Others" or "Smart", inner key a weight band such as "70000", and each
        /// value a two-item ArrayList of boxed doubles. Item 0 is a fixed value; item 1 is the
        /// grade minimum that SetPerformanceMinimumRules reads, and for "Others" it is overwritten
        /// on each use. Being static, the table is shared by every instance.
        /// </summary>
        private static Dictionary<string, Dictionary<string, ArrayList>> m_PerformanceMinimums;
        
        public CalculationAnswerStructure CalculationData
        {
            get { return m_CalculationData; }
            set { m_CalculationData = value; }
        }

        /// <summary>
        /// A replacement table must contain the same outer and band keys that
        /// SetPerformanceMinimumRules indexes, or that method throws KeyNotFoundException. The next
        /// GearingCalculator constructor discards whatever was set here.
        /// </summary>
        public static Dictionary<string, Dictionary<string, ArrayList>> PerformanceMinimumRules
        {
            get { return m_PerformanceMinimums; }
            set { m_PerformanceMinimums = value; }
        }

        /// <summary>
        /// MakeMinimumRuleList runs again here, so any "Others" minimums rewritten earlier by
        /// SetPerformanceMinimumRules go back to 0.0. The profile is not loaded yet; Init must
        /// follow before anything else is called.
        /// </summary>
        public GearingCalculator()
        {
            m_GearingRuleCheck = GearingManager.GearingRecommendationProvider;
            m_CalculationData = new CalculationAnswerStructure();
            MakeMinimumRuleList();
        }

        /// <summary>
        /// Builds the table once per type load, so the nested class can index it even when no
        /// GearingCalculator instance has been built.
        /// </summary>
        static GearingCalculator()
        {
            MakeMinimumRuleList();
        }

        /// <summary>
        /// "Others" gets nine bands whose item 0 falls by 0.1 from 1.7 at "&lt;=60000" to 0.9 at
        /// "&gt;=140000", with item 1 set to 0.0. "Smart" gets three bands with item 0 of 0.85, 0.8
        /// and 0.75 and item 1 of 0.3. The key strings must match those indexed in
        /// SetPerformanceMinimumRules character for character.
        /// </summary>
        private static void MakeMinimumRuleList()
        {
            m_PerformanceMinimums = new Dictionary<string, Dictionary<string, ArrayList>>();
            Dictionary<string, ArrayList> others = new Dictionary<string, ArrayList>();
            ArrayList rules = new ArrayList();
            // Each value is added as a double literal because SetPerformanceMinimumRules unboxes
            // with (double). A value boxed as int, such as Add(0), would throw
            // InvalidCastException there.
            rules.Add(1.7);
            rules.Add(0.0);
            others.Add("<=60000", rules);
            rules = new ArrayList();
            rules.Add(1.6);
            rules.Add(0.0);
            others.Add("70000", rules);
            rules = new ArrayList();
            rules.Add(1.5);
            rules.Add(0.0);
            others.Add("80000", rules);
            rules = new ArrayList();
            rules.Add(1.4);
            rules.Add(0.0);
            others.Add("90000", rules);
            rules = new ArrayList();
            rules.Add(1.3);
            rules.Add(0.0);
            others.Add("100000", rules);
            rules = new ArrayList();
            rules.Add(1.2);
            rules.Add(0.0);
            others.Add("110000", rules);
            rules = new ArrayList();
            rules.Add(1.1);
            rules.Add(0.0);
            others.Add("120000", rules);
            rules = new ArrayList();
            rules.Add(1.0);
            rules.Add(0.0);
            others.Add("130000", rules);
            rules = new ArrayList();
            rules.Add(0.9);
            rules.Add(0.0);
            others.Add(">=140000", rules);
            m_PerformanceMinimums.Add("Others", others);

            // The Smart table stops at the 80000 band, so SetPerformanceMinimumRules finds no
            // Smart rule for a heavier weight.
            others = new Dictionary<string, ArrayList>();
            rules = new ArrayList();
            rules.Add(0.850);
            rules.Add(0.3);
            others.Add("<=60000", rules);
            rules = new ArrayList();
            rules.Add(0.8);
            rules.Add(0.3);
            others.Add("70000", rules);
            rules = new ArrayList();
            rules.Add(0.75);
            rules.Add(0.3);
            others.Add("80000", rules);
            m_PerformanceMinimums.Add("Smart", others);
        }

        /// <summary>
        /// Returns null until CreateGearingCalculator has run.
        /// </summary>
        public static GearingCalculator Calculator
        {
            get { return m_Calculator; }
        }

        /// <summary>
        /// Converts Speed always, and Weight and TireSize only when they are positive, in the
        /// direction the argument picks: English converts from metric, anything else converts to
        /// metric. Each result is rounded to two decimals and stored in place. A second call with
        /// the same setting converts the values again, so the caller must switch settings only once
        /// per real change.
        /// </summary>
        public void ChangeDataToCurrentUOM(GearingUOM uomSetting)
        {
            double value = 0;
            value = double.Parse(CalculationData.Speed.ToString());
            ValueUnitStructure convertedResultSpeed;

            if (uomSetting == GearingUOM.English)
            {
                convertedResultSpeed = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.SpeedMeterPerHour, value);
            }
            else
            {
                convertedResultSpeed = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.SpeedMeterPerHour, value);
            }

            value = Math.Round(convertedResultSpeed.Value, 2);
            CalculationData.Speed = value;

            // A zero weight, as before entry or after clearing, stays zero instead of being
            // converted.
            if (CalculationData.Weight > 0)
            {
                value = double.Parse(CalculationData.Weight.ToString());

                //convert weight 
                if (uomSetting == GearingUOM.English)
                {
                    convertedResultSpeed = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.WeightKilogram, value);
                }
                else
                {
                    convertedResultSpeed = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightKilogram, value);
                }

                value = Math.Round(convertedResultSpeed.Value, 2);
                CalculationData.Weight = value;
            }

            // ClearEquipmentData sets TireSize to 0 for a cleared tire, and this guard keeps it at
            // 0.
            if (CalculationData.TireSize > 0)
            {
                value = double.Parse(CalculationData.TireSize.ToString());

                //convert tire
                if (uomSetting == GearingUOM.English)
                {
                    convertedResultSpeed = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.TireSizeMillimeter, value);
                }
                else
                {
                    convertedResultSpeed = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TireSizeMillimeter, value);
                }

                value = Math.Round(convertedResultSpeed.Value, 2);
                CalculationData.TireSize = value;
            }
        }



        /// <summary>
        /// Both lists are filled by Init. UpdateOutputFields refreshes only the output list. Either
        /// can be null when GetCalculationIds finds no matching combination.
        /// </summary>
        private List<CalculationId> m_InputFields;
        private List<CalculationId> m_OutputFields;

        public List<CalculationId> InputFields
        {
            get { return m_InputFields; }
        }

        public List<CalculationId> OutputFields
        {
            get { return m_OutputFields; }
        }

        /// <summary>
        /// Replaces the shared instance. The new object has no profile until Init is called on it.
        /// </summary>
        public static void CreateGearingCalculator()
        {
            m_Calculator = new GearingCalculator();
        }

        /// <summary>
        /// Initializes the Calculator.  Must be called before using the Calculator.
        /// </summary>
     
        public void Init()
        {
            // The profile must be loaded first, because every later step in Init reads
            // FullProfileList.
            m_GearingProfile = GearingProfile.GetGearingProfile();
            // byte.Parse accepts only a whole number from 0 to 255; any other cruise-speed label
            // throws FormatException or OverflowException out of Init. ValidateInputs writes this
            // label back in the same whole-number form.
            m_CalculationData.Speed = byte.Parse(m_GearingProfile.FullProfileList[QuestionId.CruiseSpeed].EnglishLabel);

            SetSmartMessageFlag();
           
            // The engine type comes from the engine question's label text, not from
            // m_GearingProfile.EngineType.
            m_SelectedEngine = EngineProfile.GetEngineType(m_GearingProfile.FullProfileList[QuestionId.Engine].EnglishLabel);

            m_InputFields = GetCalculationIds(true);
            m_OutputFields = GetCalculationIds(false);
        }

        /// <summary>
        /// Sets NeedCheckForSmartMessage only for a Torlalor15L engine with the EPA2013 grade in
        /// LineHaul. That holds when rpm &lt;= 450 at under 65000, or when the weight is strictly
        /// between 65000 and 85000 with a pitch ratio above 1550. Exactly 65000 matches neither
        /// case.
        /// </summary>
        public void SetSmartMessageFlag()
        {
            Profile gradeProfile = m_GearingProfile.FullProfileList[QuestionId.GradeLevel];
            Profile torlalorControl = m_GearingProfile.FullProfileList[QuestionId.TorlalorControl];
            Profile appWeight = m_GearingProfile.FullProfileList[QuestionId.AppWeight];
            Profile pitchRatio = m_GearingProfile.FullProfileList[QuestionId.PitchRatio];
            // Cleared first, so a profile that no longer meets the conditions turns off a flag set
            // by an earlier call.
            m_CalculationData.NeedCheckForSmartMessage = false;

            int rpm = 0;
            // For the Smart powertrain, a label containing "ST2" loses its last three characters
            // and the rest is parsed; a label such as "450ST2" gives 450. Every other case parses
            // EnglishValue. Convert.ToInt16 throws on text that is not a whole number or is
            // outside the short range, and the exception leaves this method.
            if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Smart && torlalorControl.EnglishLabel.Contains("ST2"))
            {
                rpm = Convert.ToInt16(torlalorControl.EnglishLabel.Substring(0, torlalorControl.EnglishLabel.Length - 3));
            }
            else
            {
                rpm = Convert.ToInt16(torlalorControl.EnglishValue);
            }

            if (m_GearingProfile.EngineType == EngineType.Torlalor15L)
            {
                if (gradeProfile.EnglishLabel == ProfileManager.ResourceManager.GetString("EPA2013"))
                {
                    if (m_GearingProfile.GearingClass == GearingCategory.LineHaul)
                    {
                        // Traced cases: rpm 450 at weight 60000 sets the flag; rpm 500 at 60000
                        // does not; rpm 500 at weight 70000 with pitch ratio 1600 sets it through
                        // the second clause; weight 85000 fails both clauses, since the upper
                        // bound is strict.
                        if ((rpm <= 450 && appWeight.EnglishValue < 65000) || (appWeight.EnglishValue > 65000 && appWeight.EnglishValue < 85000 && pitchRatio.EnglishValue > 1550))
                        {
                            m_CalculationData.NeedCheckForSmartMessage = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// With input true, returns the input fields for the gearing category. With input false,
        /// returns the output fields for the rule checker's checkpoint and the category. Each call
        /// builds a new list from fixed arrays, so callers may change the result freely. Any
        /// combination not listed below returns null.
        /// </summary>
        private List<CalculationId> GetCalculationIds(bool input)
        {
            CalculationId[] inputsonly_signin = new CalculationId[] { CalculationId.Cruise_Speed, CalculationId.TopGear_Ratio, CalculationId.Tire_Size, CalculationId.Axle_Ratio };
            CalculationId[] inputsonly_signinlh = new CalculationId[] { CalculationId.Cruise_Speed, CalculationId.Gross_Weight, CalculationId.TopGear_Ratio, CalculationId.LowGear_Ratio, CalculationId.Tire_Size, CalculationId.Axle_Ratio };
            CalculationId[] Outputs_Intended = new CalculationId[] { CalculationId.RPMINT };
            CalculationId[] Outputs_Intended_65 = new CalculationId[] { CalculationId.RPMINT, CalculationId.RPM65 };
            CalculationId[] Outputs_IntStart = new CalculationId[] { CalculationId.RPMINT, CalculationId.RPM65, CalculationId.Startability };
            CalculationId[] Outputs_Start = new CalculationId[] { CalculationId.RPMINT, CalculationId.Startability };
            CalculationId[] Outputs_JustStart = new CalculationId[] { CalculationId.Startability };

            GearingCategory lineHaul = m_GearingProfile.GearingClass;

            if (input)
            {
                if (lineHaul == GearingCategory.LineHaul)
                {
                    // The LineHaul category gets the four-field list without gross weight or
                    // low-gear ratio. Every other category gets the six-field list that includes
                    // them.
                    return new List<CalculationId>(inputsonly_signin);
                }
                else
                {
                    return new List<CalculationId>(inputsonly_signinlh);
                }
            }
            else
            {
                // The checkpoint comes from the rule checker's current profile, not from
                // m_GearingProfile, so the two must be kept in step by their owners.
                GearingManager.GearingCheckPoint checkPoint = m_GearingRuleCheck.CurrentProfile.CheckPoint;

                // A Start checkpoint returns only Startability, whatever the category, before the
                // category is looked at.
                if (checkPoint == GearingManager.GearingCheckPoint.Start)
                {
                    return new List<CalculationId>(Outputs_JustStart);
                }
                else if (lineHaul == GearingCategory.LineHaul)
                {
                    if (checkPoint == GearingManager.GearingCheckPoint.Intended)
                    {
                        return new List<CalculationId>(Outputs_Intended);
                    }
                    else if (checkPoint == GearingManager.GearingCheckPoint.SixtyFive_Intended)
                    {
                        return new List<CalculationId>(Outputs_Intended_65);
                    }
                }

                // These three categories get Startability added to the rpm outputs. LineHaul with
                // a checkpoint other than Intended or SixtyFive_Intended falls through to here,
                // matches nothing and returns null.
                if (lineHaul == GearingCategory.LineHaulTruckLoad ||
                    lineHaul == GearingCategory.Vocational ||
                    lineHaul == GearingCategory.ConstructionRigid)
                {
                    if (checkPoint == GearingManager.GearingCheckPoint.Intended)
                    {
                        return new List<CalculationId>(Outputs_Start);
                    }
                    else if (checkPoint == GearingManager.GearingCheckPoint.SixtyFive_Intended)
                    {
                        return new List<CalculationId>(Outputs_IntStart);
                    }
                }
            }

            // Reached by any category or checkpoint not covered above; the null is stored in
            // m_OutputFields by Init or UpdateOutputFields.
            return null;
        }

        /// <summary>
        /// Forces an update of the output data fields.  Used in cases where the calculation
        /// values were modified without calling Calculate().
        /// </summary>
        public void UpdateOutputFields()
        {
            // Run this after changing the checkpoint or the gearing class so that m_OutputFields
            // matches them again.
            m_OutputFields = GetCalculationIds(false);
        }

        /// <summary>
        /// Computes only the outputs named in the answer list and writes each result as text into
        /// that answer's SelectedValue. Every output is zeroed first, so an output not in the list
        /// reads 0 afterwards. It returns true unless an exception escapes, and ValidateInputs does
        /// not catch exceptions from this call.
        /// </summary>
        private bool Calculate(List<AnswerInfo> outputQuestionInfo)
        {
            m_CalculationData.FiftyFiveRpm = 0;
            m_CalculationData.SixtyFiveRpm = 0;
            m_CalculationData.IntendedRpm = 0;
            m_CalculationData.Startability = 0;
            // Multiplying by a road speed gives engine rpm. Example: top gear 1.0, axle 3.5 and
            // tire 500 give 1750 / 60 = 29.1667; with English units 55 × 29.1667 = 1604.17, which
            // Convert.ToInt32 rounds to 1604, and 65 × 29.1667 = 1895.83 becomes 1896.
            double totalratio = (m_CalculationData.TopGearRatio * m_CalculationData.AxleRatio * m_CalculationData.TireSize) / 60;
            // The two fixed reference speeds switch with DisplayEnglishUnits. RPMINT instead uses
            // the entered Speed, which ValidateInputs has already limited in the unit on display.
            double convert = GearingManager.DisplayEnglishUnits ? 55 : 88.51;
            double convert2 = GearingManager.DisplayEnglishUnits ? 65 : 104.607;
            

            for (int counter = 0; counter < outputQuestionInfo.Count; counter++)
            {
                switch (outputQuestionInfo[counter].CalculationId)
                {
                    case CalculationId.RPM55:

                        m_CalculationData.FiftyFiveRpm = Convert.ToInt32(convert * totalratio);
                        outputQuestionInfo[counter].SelectedValue = m_CalculationData.FiftyFiveRpm.ToString();
                        break;

                    case CalculationId.RPM65:
                        m_CalculationData.SixtyFiveRpm = Convert.ToInt32(convert2 * totalratio);
                        outputQuestionInfo[counter].SelectedValue = m_CalculationData.SixtyFiveRpm.ToString();
                        break;

                    case CalculationId.RPMINT:
                        // A cruise speed of 62 with the ratio above gives 62 × 29.1667 = 1808.33,
                        // stored as 1808. Convert.ToInt32 rounds a .5 to the even whole number.
                        m_CalculationData.IntendedRpm = Convert.ToInt32(m_CalculationData.Speed * totalratio);
                        outputQuestionInfo[counter].SelectedValue = m_CalculationData.IntendedRpm.ToString();
                        break;
                    case CalculationId.Startability:
                        EngineType et = m_GearingProfile.EngineType;
                        // GetStartingTorque returns -1 for an engine type it does not list. That
                        // makes forStart negative, and the clamp below turns the result into 0.
                        int startingTorque = GetStartingTorque(et);

                        // With no weight the branch is skipped and Startability keeps the 0 set
                        // above. Without this guard the division by zero would give infinity, and
                        // Convert.ToInt16 would throw OverflowException.
                        if (m_CalculationData.Weight > 0)
                        {
                            double converttoconstant;
                            if (GearingManager.DisplayEnglishUnits)
                            {
                                converttoconstant = 10.7; //- Constant in English units
                            }
                            else
                            {
                                converttoconstant = 19.873; // Constant - in Metric system
                            }
                            // Weight is in thousands here, matching the limits ValidateInputs
                            // derives from p.Minimum / 1000. Example in English units: torque
                            // 1000, low gear 12, axle 3.5, tire 500 and weight 80 give 21,000,000
                            // / (10.7 × 80,000 = 856,000) = 24.53, which rounds to 25.
                            double forStart = (startingTorque * m_CalculationData.LowGearRatio * m_CalculationData.AxleRatio * m_CalculationData.TireSize) / (converttoconstant * m_CalculationData.Weight * 1000);

                            m_CalculationData.Startability = Convert.ToInt16(Math.Round(forStart, 0));
                            // Negative results come only from the -1 torque of an unknown engine,
                            // since the other factors have passed validation as positive values.
                            if (m_CalculationData.Startability < 0)
                            {
                                m_CalculationData.Startability = 0;
                            }
                        }
                        outputQuestionInfo[counter].SelectedValue = m_CalculationData.Startability.ToString();
                        break;
                    default:
                        break;
                }
            }

            if (GearingManager.DisplayEnglishUnits == false)
            {
                m_GearingProfile.ChangeDataToCurrentUOM(ProfileUOM.English);
            }
            if (GearingManager.DisplayEnglishUnits == false)
            {
                m_GearingProfile.ChangeDataToCurrentUOM(ProfileUOM.Metric);
            }
            return true;
        }

        /// <summary>
        /// Calculate the final output data based on the input data, and the Gearing Profile.
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool Calculate()
        {
            // Unlike the private overload, this computes all four outputs regardless of the field
            // lists. Startability is not reset first, so with zero weight it keeps the previous
            // result.
            double totalratio = (m_CalculationData.TopGearRatio * m_CalculationData.AxleRatio * m_CalculationData.TireSize) / 60;


            double convert = GearingManager.DisplayEnglishUnits ? 55 : 88.51;
            double convert2 = GearingManager.DisplayEnglishUnits ? 65 : 104.607;
            //55 rpm is calculated 
            m_CalculationData.FiftyFiveRpm = Convert.ToInt32(convert * totalratio);
            //65 rpm is calculated 
            m_CalculationData.SixtyFiveRpm = Convert.ToInt32(convert2 * totalratio);
            //cruise speed is calculated 
            m_CalculationData.IntendedRpm = Convert.ToInt32(m_CalculationData.Speed * totalratio);

            // Uses the profile's EngineType, not m_SelectedEngine, so both overloads agree on
            // which starting torque applies.
            EngineType engineType = m_GearingProfile.EngineType;
            int startingTorque = GetStartingTorque(engineType);

            // The same zero-weight guard as the private overload: it avoids an infinite quotient
            // that Convert.ToInt16 would reject.
            if (m_CalculationData.Weight > 0)
            {

                double converttoconstant;
                if (GearingManager.DisplayEnglishUnits)
                {
                    converttoconstant = 10.7; //- Constant in English units
                }
                else
                {
                    converttoconstant = 19.873; // Constant - in Metric system
                }
                double forStart = (startingTorque * m_CalculationData.LowGearRatio * m_CalculationData.AxleRatio * m_CalculationData.TireSize) / (converttoconstant * m_CalculationData.Weight * 1000);

                // Math.Round here rounds a .5 to the even number, so 24.5 becomes 24 and 25.5
                // becomes 26.
                m_CalculationData.Startability = Convert.ToInt16(Math.Round(forStart, 0));
                if (m_CalculationData.Startability < 0)
                {
                    m_CalculationData.Startability = 0;
                }
            }


            if (GearingManager.DisplayEnglishUnits == false)
            {
                m_GearingProfile.ChangeDataToCurrentUOM(ProfileUOM.English);
            }
            if (GearingManager.DisplayEnglishUnits == false)
            {
                m_GearingProfile.ChangeDataToCurrentUOM(ProfileUOM.Metric);
            }
            return true;
        }

        #region DHTML calculator methods

        /// <summary>
        /// Returns true if the new Speed will result in a different set of output
        /// data fields.  This method is used for the DHTML calculator so that we can
        /// update the fields appropriately before calling recalc.
        /// </summary>
        /// <param name="speed">The proposed new cruise speed</param>
        /// <returns>True if the output fields would change, false otherwise</returns>
        public bool OutputFieldsChanged(double speed)
        {
            // Needs Init to have run, since m_OutputFields is dereferenced below. The speed is
            // swapped in only for the field lookup and then restored, so the calculation data is
            // unchanged when the method returns.
            double oldspeed = m_CalculationData.Speed;
            bool ret = false;

            // The proposed speed is written to the shared record before GetCalculationIds runs,
            // and the line after the comparison undoes it.
            m_CalculationData.Speed = speed;
            List<CalculationId> ids = GetCalculationIds(false);
            if (!m_OutputFields.Equals(ids))
            {
                ret = true;
            }
            m_CalculationData.Speed = oldspeed;
            return ret;
        }

        /// <summary>
        /// This is used for the gearing DHTML calculator.
        /// 
        /// If you specify a profile, it will give you the min/max range for the weight or, if you
        /// don't specify a profile, it will give you the min/max range for the range specified
        /// in the range parameter.
        /// </summary>
        /// <param name="p">The weight profile.  If null, then the range will be used instead.</param>
        /// <param name="range">If profile is null, we'll use this key instead.</param>
        /// <param name="min">The minimum weight in thousands of pounds.</param>
        /// <param name="max">The maximum weight in thousands of pounds.</param>
        public static void GetMinMax(Profile p, string range, ref double min, ref double max)
        {
            // With a profile, the key is the English weight-range label found in the weight text
            // list by the profile's EnglishValue; that lookup throws if the value is missing from
            // the list. Without a profile, the caller's string is used. The switch then sets min
            // and max in thousands.
            string rangeToUse;
            if (p != null)
            {
                // if we have a profile, use the english label for the key (i.e. "Under 10,000")
                rangeToUse = ProfileManager.Instance.GetEntireWeightTextList(true)[p.EnglishValue];
            }
            else
            {
                // if we don't have a profile, we'll to use the string we're given.
                // this is a hack to get the dhtmlmain.js calculator to continue
                // displaying correctly.
                rangeToUse = range;
            }

            // A label not listed leaves min and max as the caller passed them, because they are
            // ref parameters. Open-ended bands get a fixed top: "Over 80,000" gives 80 to 140, and
            // "Over 140,000" gives 140 to 300.
            switch (rangeToUse)
            {
                case "Under 10,000":		min =   1; max =  10; break;
                case "Under 30,000":		min =   1; max =  30; break;
                case "Under 33,000":		min =   1; max =  33; break;
                case "10,001 - 25,000":		min =  10; max =  25; break;
                case "10,001 - 30,000":		min =  10; max =  30; break;
                case "25,001 - 40,000":		min =  25; max =  40; break;
                case "30,001 - 40,000":		min =  30; max =  40; break;
                case "30,001 - 50,000":		min =  30; max =  50; break;
                case "33,001 - 50,000":		min =  33; max =  50; break;
                case "40,001 - 50,000":		min =  40; max =  50; break;
                case "40,001 - 65,000":		min =  40; max =  65; break;
                case "50,001 - 65,000":		min =  50; max =  65; break;
                case "50,001 - 66,000":		min =  50; max =  66; break;
                case "Over 50,000":			min =  50; max =  80; break;
                case "Over 65,000":			min =  65; max = 110; break;
                case "65,001 - 80,000":		min =  65; max =  80; break;
                case "Over 80,000":			min =  80; max = 140; break;
                case "80,001 - 110,000":	min =  80; max = 110; break;
                case "110,001 - 140,000":	min = 110; max = 140; break;
                case "Over 140,000":		min = 140; max = 300; break;
                case "Under 50,001":        min = 1; max = 50; break;
                case "Under 65,001":        min = 1; max = 65; break;
                case "Under 66,001":        min = 1; max = 66; break;
                case "Over 66,000":         min = 66; max = 85; break;
                case "65,001 - 85,000" :    min = 65; max = 85; break;
                case "85,001 - 110,000":    min = 85; max = 110; break;
            }
        }

        /// <summary>
        /// This is used for the gearing DHTML calculator.
        /// 
        /// If you specify a profile, it will give you the min/max range for the weight or, if you
        /// don't specify a profile, it will give you the min/max range for the range specified
        /// in the range parameter.
        /// </summary>
        /// <param name="p">The weight profile.  If null, then the range will be used instead.</param>
        /// <param name="range">If profile is null, we'll use this key instead.</param>
        /// <param name="min">The minimum weight for the metric range.</param>
        /// <param name="max">The maximum weight for the metric range.</param>
        public static void GetMinMaxMetric(Profile p, string range, ref double min, ref double max)
        {
            // Same lookup as GetMinMax, but it reads the metric weight text list by passing false.
            string rangeToUse;
            if (p != null)
            {
                // if we have a profile, use the english label for the key (i.e. "Under 10,000")
                rangeToUse = ProfileManager.Instance.GetEntireWeightTextList(false)[p.EnglishValue];
            }
            else
            {
                // if we don't have a profile, we'll to use the string we're given.
                // this is a hack to get the dhtmlmain.js calculator to continue
                // displaying correctly.
                rangeToUse = range;
            }

            // Bounds are whole thousands, so a label like "Under 14,700" gives max 15, rounded up.
            // Unknown labels leave the caller's min and max untouched.
            switch (rangeToUse)
            {
                case "Under 5,000":			min =   1; max =   5; break;
                case "Under 14,000":		min =   1; max =  14; break;
                case "Under 14,700":		min =   1; max =  15; break;
                case "5,001 - 11,000":		min =   5; max =  11; break;
                case "5,001 - 14,000":		min =   5; max =  14; break;
                case "11,001 - 18,000":		min =  11; max =  18; break;
                case "14,001 - 18,000":		min =  14; max =  18; break;
                case "14,001 - 23,000":		min =  14; max =  23; break;
                case "14,701 - 23,000":		min =  14; max =  23; break;
                case "18,001 - 23,000":		min =  18; max =  23; break;
                case "18,001 - 29,000":		min =  18; max =  29; break;
                case "23,001 - 29,000":		min =  23; max =  29; break;
                case "Over 23,000":			min =  23; max =  36; break;
                case "Over 29,000":			min =  29; max =  50; break;
                case "29,001 - 36,000":		min = 29; max =  36; break;
                case "Over 36,000":			min =  36; max =  50; break;
                case "36,001 - 50,000":		min =  36; max =  50; break;
                case "50,001 - 64,000":		min =  50; max =  64; break;
                case "Over 64,000":			min = 64; max = 136; break;
                case "Under 23,001":        min = 1; max = 23; break;
                case "Under 29,001":        min = 1; max = 29; break;
                case "Under 30,001":        min = 1; max = 30; break;
                case "Over 30,000":         min = 30; max = 38; break;
                case "29,001 - 38,000":     min = 29; max = 38; break;
                case "38,001 - 50,000":     min = 38; max = 50; break;
            }
        }

        #endregion

        /// <summary>
        /// Verifies the input data is within the correct input boundaries.
        /// </summary>
        /// <param name="questionsList">List of Questions representing the input page.</param>
        /// <param name="answersList">List of Answers representing the output page.</param>
        /// <returns>The result of the validation.</returns>
        public CalculatorErrorCode ValidateInputs(List<QuestionInfo> questionsList, List<AnswerInfo> answersList)
        {
            // Each question with text is parsed, stored in m_CalculationData, clamped to its
            // limits with a modal message box when out of range, and written back as text. The
            // first parse failure returns CalculationFailed at once, and fields handled before it
            // keep their new values. Calculate runs only when every question has text; on success
            // the result is OutputDataChanged.
            string strAdjustCruiseSpeed = GearingManager.ResourceManager.GetString("GEARING_ADJUSTMENT_MSG");
            double minValue = 0;
            double maxValue = 0;
            double inputValue = 0;
            
            // Questions are handled in list order. Clamped values are written back through
            // questionsList[counter], so the caller's list shows the adjusted entries.
            for (int counter = 0; counter < questionsList.Count; counter++)
            {
                QuestionInfo questionInfo = questionsList[counter];

                // Skipping an empty field does not pass validation: the count below still treats
                // it as missing, so no calculation runs.
                if (questionInfo.SelectedValue == "")
                    continue;
                
                // A parse or conversion failure for one field fails the validation, so no
                // calculation runs on that field's previous value.
                try
                {
                if (questionInfo.SelectedValue != null)
                {
                switch (questionInfo.CalculationId)
                {
                    case CalculationId.Cruise_Speed:

                        // byte.Parse rejects decimals and values over 255, so "55.5" or "300"
                        // throws and the catch below returns CalculationFailed.
                        m_CalculationData.Speed = byte.Parse(questionInfo.SelectedValue);

                        // Parsing again as int gives the whole number used to compare against the
                        // limits.
                        int selectedCruiseSpeed = Convert.ToInt32(questionInfo.SelectedValue);

                        minValue = 30;// -- Min Value
                        maxValue = 130;// -- Max Value

                        if (!GearingManager.DisplayEnglishUnits)
                        {
                            // Limits are kept in mph and converted when metric is shown, so 30-130
                            // mph become 49-209 km/h, whole numbers inside the mph range, as a
                            // clamped speed must be whole for the parses of its label.
                            ValueUnitStructure convertMinValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.SpeedMilePerHour, minValue);
                            ValueUnitStructure convertMaxValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.SpeedMilePerHour, maxValue);
                            minValue = Math.Ceiling(convertMinValue.Value);
                            maxValue = Math.Floor(convertMaxValue.Value);
                        }

                        // Each clause reduces to a plain comparison, so a value equal to a limit
                        // is accepted. Example: with metric limits of 49 to 209, an entry of 48 is
                        // below the minimum, the lower-limit message names 49, and Speed becomes
                        // 49.
                        if (selectedCruiseSpeed != minValue && selectedCruiseSpeed < minValue || 
                            selectedCruiseSpeed != maxValue && selectedCruiseSpeed > maxValue)
                        {
                            if (selectedCruiseSpeed < minValue)
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_LOWERLIMIT"),
                                        questionInfo.QuestionString, minValue.ToString()) + System.Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.Speed = minValue;
                            }

                            else
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_UPPERLIMIT"),
                                        questionInfo.QuestionString, maxValue.ToString()) + System.Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.Speed = maxValue;
                            }
                        }

                        // The cruise speed is written into the profile's label and value as well
                        // as the question, so the next Init reads the validated speed back through
                        // byte.Parse.
                        questionsList[counter].SelectedValue = m_CalculationData.Speed.ToString();
                        m_GearingProfile.FullProfileList[QuestionId.CruiseSpeed].EnglishLabel = m_CalculationData.Speed.ToString();
                        m_GearingProfile.FullProfileList[QuestionId.CruiseSpeed].EnglishValue = Convert.ToInt32(m_CalculationData.Speed.ToString());
                        break;
                    case CalculationId.Gross_Weight:

                        // The weight is parsed as a double here, then with Convert.ToInt32 and
                        // int.Parse below. A decimal entry such as "80.5" passes this line but
                        // makes Convert.ToInt32 throw, which fails the validation.
                        m_CalculationData.Weight = Convert.ToDouble(questionInfo.SelectedValue);

                        // Min and Max value should be picked based upon the environment.
                        Profile p = m_GearingProfile.FullProfileList[QuestionId.AppWeight];
                        // The weight is entered in thousands, so a profile minimum of 65000
                        // becomes a limit of 65.
                        minValue = p.Minimum / 1000; // --- Minimum value in 1000 (pounds)
                        maxValue = p.Maximum / 1000; // -- -------Maximum value in 1000 (pounds)

                        // For the Smart powertrain, the profile limits are replaced by 40 to 80
                        // before any metric conversion.
                        if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Smart)
                        {
                            minValue = 40;
                            maxValue = 80;
                        }

                        if (!GearingManager.DisplayEnglishUnits)
                        {
                            ValueUnitStructure convertMinValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightKilogram, minValue);
                            ValueUnitStructure convertMaxValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightKilogram, maxValue);
                            // Whole limits, as a clamped weight is parsed as a whole number.
                            minValue = Math.Ceiling(convertMinValue.Value);
                            maxValue = Math.Floor(convertMaxValue.Value);
                        }

                        // This whole-number copy is what the limits are compared with; the stored
                        // weight is then replaced by the int.Parse result.
                        int selectedWeight = Convert.ToInt32(questionInfo.SelectedValue);

                        m_CalculationData.Weight = int.Parse(questionInfo.SelectedValue);

                        // As for speed, a weight equal to a limit is accepted; out-of-range
                        // entries are replaced by the limit itself, and the message shows that
                        // limit.
                        if (selectedWeight != minValue && selectedWeight < minValue || 
                            selectedWeight != maxValue && selectedWeight > maxValue)
                        {
                            if (selectedWeight < minValue)
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_LOWERLIMIT"),
                                        questionInfo.QuestionString, minValue.ToString()) + Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.Weight = minValue;
                            }
                            else
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_UPPERLIMIT"),
                                        questionInfo.QuestionString, maxValue.ToString()) + Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.Weight = maxValue;
                            }
                        }

                        questionsList[counter].SelectedValue = m_CalculationData.Weight.ToString();
                        break;
                    // The lower limit of 0.0001 makes a zero or negative ratio clamp to a small
                    // positive value. double.Parse follows the current culture's decimal
                    // separator.
                    case CalculationId.TopGear_Ratio:
                        minValue = 0.0001;
                        maxValue = 99.9;
                        inputValue = double.Parse(questionInfo.SelectedValue);
                        m_CalculationData.TopGearRatio = inputValue;

                        // Example: an entry of 120 exceeds 99.9, the upper-limit message names
                        // 99.9, and TopGearRatio becomes 99.9.
                        if (inputValue != minValue && inputValue < minValue || 
                            inputValue != maxValue && inputValue > maxValue)
                        {
                            if (inputValue < minValue)
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_LOWERLIMIT"),
                                        questionInfo.QuestionString, minValue.ToString()) + Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.TopGearRatio = double.Parse(minValue.ToString());
                            }

                            else
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_UPPERLIMIT"),
                                        questionInfo.QuestionString, maxValue.ToString()) + Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.TopGearRatio = maxValue;
                            }
                        }

                        questionsList[counter].SelectedValue = m_CalculationData.TopGearRatio.ToString();
                        break;
                    // Same limits and clamping as the top gear. This ratio feeds only the
                    // startability formula in Calculate.
                    case CalculationId.LowGear_Ratio:
                        minValue = 0.0001;      // Low Gear Min - Max Values
                        maxValue = 99.9;
                        inputValue = double.Parse(questionInfo.SelectedValue);
                        m_CalculationData.LowGearRatio = inputValue;

                        if (inputValue != minValue && inputValue < minValue || 
                            inputValue != maxValue && inputValue > maxValue)
                        {
                            if (inputValue < minValue)
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_LOWERLIMIT"),
                                        questionInfo.QuestionString, minValue.ToString()) + Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.LowGearRatio = minValue;
                            }
                            else
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_UPPERLIMIT"),
                                        questionInfo.QuestionString, maxValue.ToString()) + Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.LowGearRatio = maxValue;
                            }
                        }

                        questionsList[counter].SelectedValue = m_CalculationData.LowGearRatio.ToString();
                        break;
                    case CalculationId.Tire_Size:
                        // Convert.ToInt16 throws for a value that is not a whole number, or one
                        // outside the short range, and the validation fails.
                        int selectedTireSize = Convert.ToInt16(questionInfo.SelectedValue);

                        // selectedTireSize already holds a whole number in short range, so this
                        // parse cannot fail.
                        m_CalculationData.TireSize = short.Parse(selectedTireSize.ToString());

                        // Base limits depend on the unit system. For the Smart powertrain, the two
                        // engine types below replace them, using m_SelectedEngine from Init.
                        if(GearingManager.DisplayEnglishUnits)
                        {
                            minValue = 300;     // -- Tire Size Min and Max Values
                            maxValue = 800;
                        }
                        else
                        {
                            minValue = 188;     // -- Tire Size Min and Max Values
                            maxValue = 500;
                        }
                       
                        // The converted metric limits here are not rounded, unlike the speed and
                        // weight limits. The (short) casts in the clamp below drop any fraction
                        // when a limit is used as the new tire size.
                        if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Smart)
                        {
                            if (m_SelectedEngine == EngineType.Torlalor15L)
                            {
                                if (GearingManager.DisplayEnglishUnits)
                                {
                                    minValue = 500;
                                    maxValue = 530;
                                }
                                else
                                {
                                    ValueUnitStructure convertMinValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TireSizeMillimeter, 500);
                                    ValueUnitStructure convertMaxValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TireSizeMillimeter, 530);
                                    minValue = convertMinValue.Value;
                                    maxValue = convertMaxValue.Value;
                                }
                            }
                            if (m_SelectedEngine == EngineType.Boosted15L)
                            {
                                if (GearingManager.DisplayEnglishUnits)
                                {
                                    minValue = 490;
                                    maxValue = 560;
                                }
                                else
                                {
                                    ValueUnitStructure convertMinValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TireSizeMillimeter, 490);
                                    ValueUnitStructure convertMaxValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TireSizeMillimeter, 560);
                                    minValue = convertMinValue.Value;
                                    maxValue = convertMaxValue.Value;
                                }
                            }
                        }
                        

                        // The whole-number tire size is compared with double limits, so a
                        // fractional limit such as 200.7 admits 201 but rejects 200.
                        if (selectedTireSize != minValue && selectedTireSize < minValue || 
                            selectedTireSize != maxValue && selectedTireSize > maxValue)
                        {
                            if (selectedTireSize < minValue)
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_LOWERLIMIT"),
                                        questionInfo.QuestionString, minValue.ToString()) + Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.TireSize = (short)minValue;
                            }

                            else
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_UPPERLIMIT"),
                                        questionInfo.QuestionString, maxValue.ToString()) + Environment.NewLine +
                                    strAdjustCruiseSpeed, "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.TireSize = (short)maxValue;
                            }
                        }

                        questionsList[counter].SelectedValue = m_CalculationData.TireSize.ToString();
                        break;
                    // The broad range of 2.0 to 16.0 applies to every powertrain except the Smart
                    // cases overridden below.
                    case CalculationId.Axle_Ratio:
                        minValue = 2.0;     //Axle Ratio Min and Max Values
                        maxValue = 16.0;

                        // Smart 15L engines get narrower axle ranges. Torlalor15L narrows only at
                        // the EPA2010 emission level; Boosted15L narrows always.
                        if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Smart)
                        {
                            if (m_SelectedEngine == EngineType.Torlalor15L)
                            {
                                if (m_GearingProfile.FullProfileList[QuestionId.EmissionLevel].EnglishLabel == ProfileManager.ResourceManager.GetString(Gauge.EPA2010.ToString()))
                                {
                                    minValue = 2.64;
                                    maxValue = 2.93;
                                }
                            }

                            if (m_SelectedEngine == EngineType.Boosted15L)
                            {
                                minValue = 2.85;
                                maxValue = 3.61;
                            }
                        }

                        // The axle ratio is parsed only after its limits are fixed, so a parse
                        // failure leaves the earlier AxleRatio untouched.
                        inputValue = double.Parse(questionInfo.SelectedValue);

                        m_CalculationData.AxleRatio = inputValue;
                        if (inputValue != minValue && inputValue < minValue || 
                            inputValue != maxValue && inputValue > maxValue)
                        {
                            if (inputValue < minValue)
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_LOWERLIMIT"),
                                        questionInfo.QuestionString, minValue.ToString()) + strAdjustCruiseSpeed,
                                        "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.AxleRatio = (double)minValue;
                            }
                            else
                            {
                                MessageBox.Show(string.Format(GearingManager.ResourceManager.GetString("GEARING_UPPERLIMIT"),
                                        questionInfo.QuestionString, maxValue.ToString()) + strAdjustCruiseSpeed,
                                        "PowerSpec", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                m_CalculationData.AxleRatio = (double)maxValue;
                            }
                        }

                        questionsList[counter].SelectedValue = m_CalculationData.AxleRatio.ToString();
                        break;
                    default:
                        break;
                }
                }
                }
                catch(Exception){ return CalculatorErrorCode.CalculationFailed; }
            }

            // Only questions with non-empty text count.
            int count = 0;
            for (int counter = 0; counter < questionsList.Count; counter++)
            {
                if (!string.IsNullOrEmpty(questionsList[counter].SelectedValue))
                {
                    count++;
                }
            }           

            bool calcSuccess = false;

            // Calculation runs only when every question has text; a null SelectedValue also counts
            // as missing.
            if (count == questionsList.Count)
            {
                // The private Calculate returns true when it finishes, so after this point the
                // outcome depends on the count check. An exception it throws, such as
                // OverflowException from Convert.ToInt16, leaves ValidateInputs uncaught.
                calcSuccess = Calculate(answersList);
            }

            if (calcSuccess)
            {
                return CalculatorErrorCode.OutputDataChanged;
            }

            return CalculatorErrorCode.CalculationFailed;
        }

        /// <summary>
        /// Resets the specified equipment data information.
        /// </summary>
        /// <param name="type">The equipment data to reset.</param>
        public void ClearEquipmentData(EquipmentType type)
        {
            // Clears the text fields and sets the numeric value to 0 for one kind of equipment.
            // The zero tire size then makes ChangeDataToCurrentUOM skip the tire. Clearing a
            // transmission leaves LowGearRatio as it was. Any other EquipmentType value changes
            // nothing.
            switch (type)
            {
                case (EquipmentType.Axle):
                    m_CalculationData.AxleModelType = string.Empty;
                    m_CalculationData.AxleManufacturer = string.Empty;
                    m_CalculationData.AxleRatio = 0;
                    break;
                case (EquipmentType.Tire):
                    m_CalculationData.TireModelType = string.Empty;
                    m_CalculationData.WheelSize = string.Empty;
                    m_CalculationData.TireSize = 0;
                    break;
                case (EquipmentType.Trans):
                    m_CalculationData.TransmissionModelType = string.Empty;
                    m_CalculationData.TopGearRatio = 0;
                    break;
            }
        }
       
        /// <summary>
        /// Returns the starting torque used for the Startability calculation
        /// for the given engine type, in the current unit system.
        /// </summary>
        /// <param name="engineType">The engine type.</param>
        /// <returns>The starting torque, or -1 if the engine type is not known.</returns>
        public int GetStartingTorque(EngineType engineType)
        {          
            // The value depends on DisplayEnglishUnits as well as the engine type, so the same
            // engine gets different numbers in English and metric. The -1 default for unlisted
            // types makes both Calculate overloads report startability 0.
            int startingValue = -1;
            if (GearingManager.DisplayEnglishUnits)
            {
                switch (engineType)
                {
                    case (EngineType.Torlalor15L):
                        {
                            startingValue = 1000; break;
                        }
                    case (EngineType.Boosted15L):
                    case (EngineType.Boosted15L_EPG): 
                        { 
                            startingValue = 800; break; 
                        }                    
                    case (EngineType.Torlalor1850):
                    case (EngineType.Torlalor1832): 
                        {
                            startingValue = 550; break;
                        }               
                    case (EngineType.Torlalor13L): 
                        {
                            startingValue = 350; break;
                        }
                    case (EngineType.Torlalor1850CV): 
                        {
                            startingValue = 550; break;
                        }
                }
            }
            else
            {
                switch (engineType)
                {
                    case (EngineType.Torlalor15L): 
                        { 
                            startingValue = 1356; break; 
                        }
                    case (EngineType.Boosted15L): 
                    case (EngineType.Boosted15L_EPG): 
                        { 
                            startingValue = 1085; break; 
                        }
                    case (EngineType.Torlalor1850):
                    case (EngineType.Torlalor1832):
                        {
                            startingValue = 746; break;
                        }
                    case (EngineType.Torlalor13L): 
                        { 
                            startingValue = 475; break; 
                        }
                    case (EngineType.Torlalor1850CV): 
                        { 
                            startingValue = 746; break; 
                        }
                }
            }
            return startingValue;
        }
		
		
		/// <summary>
		/// Models the power balance of a loaded vehicle over road grade. A constructor loads the
		/// peak-torque rpm for top gear from the engine database and fixes the grade minimum.
		/// UpdatePerformanceData then runs three grade searches in a fixed order, each continuing
		/// from the speed the last one left in m_CurrentSpeed. The GetTop1Message, GetTop2Message
		/// and GetGeardownMessage methods format the results, and Reset clears the grades before
		/// another run.
		/// </summary>
		public class GearingCalculatorPerformanceData
        {
            #region Data Members

            private string m_ApplicationType;
            private double m_Tire;
            private double m_Axle;
            private double m_Torque;
            private double m_TopGearRatio;
            private double m_GearDownRatio;
            private double m_Weight;
            private double m_HorsePower;
            private int m_TopGearNumber;
            private int m_CruiseSpeed;
            private USEngines.USEnginesType m_EngineType;
            private USEmission.USEmissionType m_EmissionType;
            private GearingCategory m_GearingClass;

            private DatabaseLoader m_DatabaseLoader;

            /// <summary>
            /// These are struct fields, so the grade searches update them in place. The
            /// PerformanceDataAtTop and PerformanceDataAtGeardown properties hand out copies, and
            /// setting a member on such a copy does not reach these fields.
            /// </summary>
            private PerformanceDataStruct m_PerformanceDataAtTop;
            private PerformanceDataStruct m_PerformanceDataAtGeardown;
            /// <summary>
            /// UpdatePerformanceData clears both. A non-empty text replaces the whole message
            /// returned by GetTop1Message or GetTop2Message and sets hasError.
            /// </summary>
            private string m_Top1Error = string.Empty;
            private string m_Top2Error = string.Empty;

            private string m_CabStyle;
            private string m_Sleeper;
            private string m_Trailer;
            private string m_AccessoryPowerLost;

            /// <summary>
            /// Supplied by the constructors and keyed either by a "cab-sleeper-trailer" string or
            /// by an application name. A missing key makes GetCd or GetFA return 0.
            /// </summary>
            private Dictionary<string, double> m_CDList;
            private Dictionary<string, double> m_AreaList;

            /// <summary>
            /// Item 0 and item 1 are copied from the chosen band of the static table at
            /// construction. Item 1 is the grade minimum that FindShiftPointGrade checks.
            /// </summary>
            private double[] m_PerformanceMinimumRules;

            /// <summary>
            /// Maps each grade, rounded to 0.01, to its speed and rpm as text. The first entry
            /// written for a grade stays, because every add checks ContainsKey first.
            /// </summary>
            private Dictionary<double, string[]> m_SliderDataTrack;

            /// <summary>
            /// The speed the searches work at. FindShiftPointGrade and FindGeardownMaxGrade lower
            /// it by 1 at each step down, and CalculatePower reads it, so the three searches must
            /// run in the order UpdatePerformanceData uses.
            /// </summary>
            private double m_CurrentSpeed;

            #region Added based upon ETE values
            private double m_VehicleSpeedAtMaxGradeTopGear;
            private double m_RpmAtMaxGradeTopGear;
            private double m_GradeAtTopGear;
            private double m_GradeAtCruiseSpeed;
            private string m_FuelRatingID = string.Empty;
            #endregion
            
            #endregion
   
            #region Properties
            
            // Holds information for the Performance data that is displayed to the left of the graph.
            public PerformanceDataStruct PerformanceDataAtTop { get { return m_PerformanceDataAtTop; } }

            public PerformanceDataStruct PerformanceDataAtGeardown { get { return m_PerformanceDataAtGeardown; } }

            // Following are useful paramaters to send from Web UI
            public int CabStyle
            {
                get;
                set;
            }
            /// <summary>
            /// These int properties feed CalculateSpeed and FindFrontArea. They are separate from
            /// the string cab, sleeper and trailer fields that UpdatePerformanceData stores for
            /// GetCd and GetFA.
            /// </summary>
            public int Sleeper
            {
                get;
                set;
            }
            public int Trailer
            {
                get;
                set;
            }
            public int PowerLost
            {
                get;
                set;
            }
            /// <summary>
            /// When non-empty, CalculateSpeed uses it as the drag-list key instead of the
            /// cab-sleeper-trailer key, and FindFrontArea compares it with application resource
            /// strings to pick the frontal size.
            /// </summary>
            public string AlternativeKey
            {
                get;
                set;
            }

            // added the following properties based upon ETE (Excel) values
            public double Speed { get { return m_Speed; } }
            public double RPM { get { return m_Rpm; } }

            public double SliderValue
            {
                get;
                set;
            }

            /// <summary>
            /// Both constructors set this together with m_Weight; CalculatePower and CalculateSpeed
            /// read m_Weight.
            /// </summary>
            public double Weight
            {
                get;
                set;
            }
            #endregion
            private double m_Speed;
            private double m_Rpm;
            #region Constructor
            /// <summary>
            /// Sets only the grade results and AlternativeKey. The database loader, vehicle values,
            /// lists and performance structs keep their defaults.
            /// </summary>
            public GearingCalculatorPerformanceData()
            {
                AlternativeKey = "";

                m_VehicleSpeedAtMaxGradeTopGear = 0.0;
                m_GradeAtTopGear = 0.0;
                m_GradeAtCruiseSpeed = 0.0;
                m_RpmAtMaxGradeTopGear = 0.0;
            }

            public double VehicleSpeedAtMaxGradeTopGear
            {
                get { return m_VehicleSpeedAtMaxGradeTopGear; }
                set { m_VehicleSpeedAtMaxGradeTopGear = value; }
            }

            public double RpmAtMaxGradeTopGear
            {
                get { return m_RpmAtMaxGradeTopGear; }
                set { m_RpmAtMaxGradeTopGear = value; }
            }

            public double GradeAtTopGear
            {
                get { return m_GradeAtTopGear; }
                set { m_GradeAtTopGear = value; }
            }

            public double GradeAtCruiseSpeed
            {
                get { return m_GradeAtCruiseSpeed; }
                set { m_GradeAtCruiseSpeed = value; }
            }

            /// <summary>
            /// Steps run in order: pick the series string, load top-gear data with the top gear
            /// number, load gear-down data with one gear lower and the gear-down ratio, then fix
            /// the grade minimum. fuelRatingID goes to the lookups directly; m_FuelRatingID, which
            /// GetTorqueFromRPM reads later, is assigned only at the end.
            /// </summary>
            public GearingCalculatorPerformanceData(
                 USEngines.USEnginesType engineType,
                 string appType, bool integratedPT, double tire, double topGearRatio, double gearDownRatio,
                 double axle, double torque, double horsePower, double weight, int topGearNum, int cruiseSpeed,
                 GearingCategory gearingClass,
                 Dictionary<string, double> cdList,
                 Dictionary<string, double> areaList,
                 USEmission.USEmissionType emType,
                 string fuelRatingID,
                 int governedRPM, int roadClassD)
            {
                // GetTorqueFromRPM queries through this loader, so it must exist before any grade
                // search runs.
                m_DatabaseLoader = new DatabaseLoader();

                AlternativeKey = "";

                m_EngineType = engineType;
                m_GearingClass = gearingClass;
                m_ApplicationType = appType;
                m_Axle = axle;
                m_HorsePower = horsePower;
                m_Tire = tire;
                m_Torque = torque;
                Weight = m_Weight = weight;
                m_TopGearRatio = topGearRatio;
                m_GearDownRatio = gearDownRatio;
                m_TopGearNumber = topGearNum;
                m_CruiseSpeed = cruiseSpeed;

                m_CDList = cdList;
                m_AreaList = areaList;


                // Only governedRPM affects the result of CheckX15Series.
                string X15SeriesType = CheckX15Series(m_ApplicationType, governedRPM, roadClassD);                
                m_PerformanceDataAtTop = FindEnginePerformanceData(integratedPT, topGearNum, m_TopGearRatio, X15SeriesType, fuelRatingID);
                m_PerformanceDataAtGeardown = FindEnginePerformanceData(integratedPT, topGearNum - 1, m_GearDownRatio, X15SeriesType, fuelRatingID);
                // Rewrites item 1 of the shared static "Others" table and then copies one band
                // into this object's array. Objects built earlier keep their own copies.
                SetPerformanceMinimumRules(weight, cruiseSpeed);

                m_VehicleSpeedAtMaxGradeTopGear = 0.0;
                m_GradeAtTopGear = 0.0;
                m_GradeAtCruiseSpeed = 0.0;
                m_RpmAtMaxGradeTopGear = 0.0;

                // The search speed starts at the cruise speed; UpdatePerformanceData resets it to
                // the top-gear Speed, which FindEnginePerformanceData also filled with the cruise
                // speed.
                m_CurrentSpeed = m_CruiseSpeed;
                m_EmissionType = emType;
                m_FuelRatingID = fuelRatingID;                               
            }


            /// <summary>
            /// Builds the same state from a profile model. Unlike the other constructor, only the
            /// top-gear data is loaded, so m_PerformanceDataAtGeardown keeps its default zeros for
            /// rpm, speed and ratio.
            /// </summary>
            public GearingCalculatorPerformanceData(USGearingProfileModel gearingProfile)
            {
                m_DatabaseLoader = new DatabaseLoader();

                AlternativeKey = "";

                m_EngineType = gearingProfile.Engine.Type;
                m_GearingClass = gearingProfile.GearingClass;
                m_ApplicationType = gearingProfile.ApplicationModel.Application.Type.ToString();
                m_Axle = (double)gearingProfile.AxleRatio.AxleRatio.Value;
                m_HorsePower = gearingProfile.HP.Value;
                // The float casts narrow the tire size and the top-gear ratio to single precision
                // before they are stored as doubles.
                m_Tire = (float)gearingProfile.TireSize.Value;
                m_Torque = gearingProfile.Torque.Value;
                Weight = m_Weight = gearingProfile.SelectedWeight;
                m_TopGearRatio = (float)gearingProfile.Transmission.TopGearRatio.Value;
                m_GearDownRatio = Convert.ToDouble(gearingProfile.Transmission.GearDownRatio);
                m_TopGearNumber = Convert.ToInt32(gearingProfile.Transmission.NumberOfGears);
                m_CruiseSpeed = gearingProfile.CruiseSpeed.Value;


                m_CDList = gearingProfile.ApplicationModel.CDList;
                m_AreaList = gearingProfile.ApplicationModel.AreaList;
                m_EmissionType = gearingProfile.Emission.Type;


                m_VehicleSpeedAtMaxGradeTopGear = 0.0;
                m_GradeAtTopGear = 0.0;
                m_GradeAtCruiseSpeed = 0.0;
                m_RpmAtMaxGradeTopGear = 0.0;
                m_FuelRatingID = gearingProfile.FuelRating;

                // Computed for the lookup call below, which does not read it.
                bool integratedPT = false;
                if (gearingProfile.Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX12 ||
                    gearingProfile.Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX15)
                {
                    integratedPT = true;
                }               
                string X15SeriesType = CheckX15Series(m_ApplicationType, gearingProfile.GovernedRPM, gearingProfile.RoadClassD);
                m_PerformanceDataAtTop = FindEnginePerformanceData(integratedPT, m_TopGearNumber, m_TopGearRatio, X15SeriesType, m_FuelRatingID);                
                SetPerformanceMinimumRules(Weight, m_CruiseSpeed);
            }

            #endregion

            #region method

            #region To get RPM and Hp and Torque based upon selected engine

            /// <summary>
            /// Doubles each single quote so the value stays one quoted SQL literal; "a'b" becomes
            /// "a''b". Null comes back as null, which string.Format writes as nothing between the
            /// quotes.
            /// </summary>
            private static string EscapeSqlLiteral(string value)
            {
                return value == null ? null : value.Replace("'", "''");
            }

            /// <summary>
            /// Reads the fuel rating's rpm-torque curve, stored as "rpm,torque" pairs joined by
            /// "|". At or below the first rpm whose torque falls under m_Torque, it returns
            /// m_Torque. Above that, it returns the mapped torque or interpolates toward the next
            /// point. Any failure is logged and gives 0.
            /// </summary>
            private double GetTorqueFromRPM(double rpm)
            {
                Dictionary<double, double> rpmTorqueDictionary = new Dictionary<double, double>();
                double cappedTorque = 0;
                double minRPM = 0;
                double key = 0;

                // get the RPM and Torque Mapping for CruiseSpeed and Calculate TrueTorque
                try
                {
                    // The fuel rating id comes from the constructor and is escaped before it is
                    // placed in the quoted literal.
                    string queryfortorquemapping = string.Format("SELECT RPM_Torque_Mapping FROM Engine_RPM_Torque WHERE Fuel_Rating_ID ='{0}'", EscapeSqlLiteral(m_FuelRatingID));
                    SqlCeResultSet myResults = m_DatabaseLoader.ExecuteQuery(queryfortorquemapping);
                    if (myResults != null)
                    {
                        while (myResults.Read())
                        {
                            // Empty pieces, such as after a trailing "|", are skipped. A duplicate
                            // rpm makes Dictionary.Add throw, and a pair without a comma makes
                            // temp[1] throw; both end in the catch and return 0.
                            foreach (string rpmandvalue in myResults.GetString(0).Split('|'))
                            {
                                if (!string.IsNullOrEmpty(rpmandvalue))
                                {
                                    string[] temp = rpmandvalue.Split(',');
                                    rpmTorqueDictionary.Add(Convert.ToDouble(temp[0]), Convert.ToDouble(temp[1]));
                                }
                            }
                        }
                    }
                    // With a null result set this throws NullReferenceException, which the catch
                    // turns into a 0 torque.
                    myResults.Close();
    
                    // A deferred LINQ query: each foreach below sorts the dictionary again, so the
                    // three passes see the same ascending order.
                    var sortedDictionary = from pair in rpmTorqueDictionary
                                           orderby pair.Key ascending
                                           select pair;
                    // DArray holds the same sorted pairs by position, so the interpolation can
                    // reach the point after the current one by index.
                    double[,] DArray = new double[rpmTorqueDictionary.Count, 2];
                    int arrayindex = 0;
                    foreach (var pair in sortedDictionary)
                    {
                        DArray[arrayindex, 0] = pair.Key;
                        DArray[arrayindex, 1] = pair.Value;
                        arrayindex++;
                    }
                    if (rpmTorqueDictionary != null)
                    {
                        int i = 0;
                        // Finds minRPM, the first rpm whose torque is under m_Torque. Example:
                        // points 1000:1900, 1100:1850, 1200:1800, 1300:1700 with m_Torque 1850
                        // give minRPM 1200. If no point is lower, minRPM stays 0.
                        foreach (var pair in sortedDictionary)
                        {
                            var minRPMKey = pair.Key;
                            key = minRPMKey;
                            if (rpmTorqueDictionary[minRPMKey] < m_Torque)
                            {
                                minRPM = key;
                                break;
                            }

                            ++i;
                        }

                        // Up to minRPM, the torque is held at m_Torque.
                        if (rpm <= minRPM)
                        {
                            cappedTorque = m_Torque;
                        }
                        else
                        {
                            // arrayindex is advanced before it is read, so DArray[arrayindex, 0]
                            // is the rpm of the point after rpm1. An rpm above the highest mapped
                            // point reads past the array, and the catch returns 0.
                            arrayindex = 0;
                            foreach (var pair in sortedDictionary)
                            {
                                arrayindex++;
                                var rpm1 = pair.Key;

                                if (rpm == rpm1)
                                {
                                    cappedTorque = rpmTorqueDictionary[rpm1];
                                    break;
                                }
                                // Interpolates only in the interval containing rpm, at or above
                                // minRPM. Continuing the example, rpm 1250 lies between 1200 and
                                // 1300, so diffx = 0.5 and the torque is 1800 − 100 × 0.5 = 1750.
                                if (rpm1 >= minRPM && (rpm > rpm1 && rpm < DArray[arrayindex, 0]))
                                {
                                    var diffx = Math.Round((rpm - rpm1) / 100, 2);
                                    // When the next point lies beyond 1800 and 1800 itself is
                                    // mapped, the torque at 1800 is returned instead of an
                                    // interpolated value.
                                    if (DArray[arrayindex, 0] > 1800 && rpmTorqueDictionary.ContainsKey(1800) == true)
                                    {
                                        cappedTorque = rpmTorqueDictionary[1800];
                                        break;

                                    }
                                    else
                                    {
                                        // Dividing by 100 scales the rpm difference in hundreds,
                                        // so the result lands exactly on the next point only when
                                        // the mapped points are 100 rpm apart.
                                        cappedTorque = Math.Round(rpmTorqueDictionary[rpm1] - ((rpmTorqueDictionary[rpm1] - rpmTorqueDictionary[DArray[arrayindex, 0]]) * diffx), 0);
                                        break;
                                    }

                                }

                            }
                        }
                    }
                }

                catch (Exception ex)
                {
                    Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(LoggingLevels.LoggingLevel_Error, ("PerformanceCalculator->GetTorqueFromRPM(): caught an error: " + ex.Message + ex.StackTrace));
                    Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.WriteLogToFile();
                }
                // Stays 0 when the search finds no interval for rpm, as well as on any error.
                return cappedTorque;
            }

            #endregion
            
            #region Check For X-15 Application Selection and Governed RPM
            
            /// <summary>
            /// A governed rpm of exactly 1800 gives "Efficiency", and any other value gives
            /// "Performance"; the application and road class arguments do not affect the result.
            /// </summary>
            private string CheckX15Series(string application, int governedRPM, int roadclassD)
            {
                string returnstr;

                if (governedRPM == 1800)
                {
                    returnstr = "Efficiency";
                }
                else
                {
                    returnstr = "Performance";
                }
                return returnstr;
            }
            #endregion

            #region Post Fix for Local Instrument Services DB
            /// <summary>
            /// Later checks override earlier ones. For the Isx12 type, a Vocational or
            /// ConstructionRigid class replaces "EV" or "RV" with "VOC", and a sanitation
            /// application then gives "Ref". Application names are compared with ProfileManager
            /// resource strings, and the class check loads the global gearing profile on each call.
            /// </summary>
            private string GetPostfix()
            {
                string postFix = string.Empty;

                if (m_EngineType == USEngines.USEnginesType.Isx15)
                {
                    //Vocational
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_Dump.ToString()))
                    {
                        postFix = "EV";
                    }
                    //Recreational Vehicle
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_Motorhome.ToString()))
                    {
                        postFix = "RV";
                    }
                }
                if (m_EngineType == USEngines.USEnginesType.Isx12)
                {
                    //Vocational
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_Dump.ToString()))
                    {
                        postFix = "EV";
                    }
                    //Recreational Vehicle
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_Motorhome.ToString()))
                    {
                        postFix = "RV";
                    }
                    // GetGearingProfile is called twice here, once for each comparison.
                    if((GearingProfile.GetGearingProfile()).GearingClass == GearingCategory.Vocational ||(GearingProfile.GetGearingProfile()).GearingClass == GearingCategory.ConstructionRigid)
                    {
                        postFix = "VOC";
                    }
                    //Refuse
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_SanitationTruck.ToString()))
                    {
                        postFix = "Ref";
                    }
                }
                if (m_EngineType == USEngines.USEnginesType.Isl10_13)
                {
                    //Vocational
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_Dump.ToString()))
                    {
                        postFix = "EV";
                    }
                    //Recreational Vehicle
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_Motorhome.ToString()))
                    {
                        postFix = "RV";
                    }
                    //Transit Buses
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_TransitBus.ToString()))
                    {
                        postFix = "TB";
                    }
                    //Shuttle Buses
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_ShuttleBus.ToString()))
                    {
                        postFix = "SB";
                    }
                }
                if (m_EngineType == USEngines.USEnginesType.IslG)
                {
                    //Transit Buses
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_TransitBus.ToString()))
                    {
                        postFix = "TB";
                    }
                    //Shuttle Buses
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_ShuttleBus.ToString()))
                    {
                        postFix = "SB";
                    }
                }
                if (m_EngineType == USEngines.USEnginesType.Isx12G)
                {
                    //Refuse
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_SanitationTruck.ToString()))
                    {
                        postFix = "Ref";
                    }
                }
                if (m_EngineType == USEngines.USEnginesType.Isb10_13)
                {
                    //Recreational Vehicle
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_Motorhome.ToString()))
                    {
                        postFix = "RV";
                    }
                    //Shuttle Buses
                    if (m_ApplicationType == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.
                        PowerSpec.ProfileManagement.ApplicationType.
                        US_ShuttleBus.ToString()))
                    {
                        postFix = "SB";
                    }
                }
                return postFix;
            }
            #endregion

            #region Make Hash Values from Excel to process Grade

            /// <summary>
            /// Replaces m_CDList with fixed drag values. The "a-b-c" keys cover cab 0 to 2, sleeper
            /// 0 to 2 and trailer 0 to 3, matching the strings GetCd builds; the other keys are
            /// application type names.
            /// </summary>
            private void MakeCdList()
            {
                m_CDList = new Dictionary<string, double>();
                // The value at "0-0-0", 0.608, is the same one CalculateSpeed falls back to when
                // its key is missing.
                m_CDList.Add("0-0-0", 0.608);
                m_CDList.Add("0-0-1", 0.760);
                m_CDList.Add("0-0-2", 0.6384);
                m_CDList.Add("0-0-3", 0.6688);
                m_CDList.Add("0-1-0", 0.6004);
                m_CDList.Add("0-1-1", 0.7505);
                m_CDList.Add("0-1-2", 0.6304);
                m_CDList.Add("0-1-3", 0.6604);
                m_CDList.Add("0-2-0", 0.5928);
                m_CDList.Add("0-2-1", 0.7410);
                m_CDList.Add("0-2-2", 0.6224);
                m_CDList.Add("0-2-3", 0.6521);
                m_CDList.Add("1-0-0", 0.5624);
                m_CDList.Add("1-0-1", 0.7030);
                m_CDList.Add("1-0-2", 0.5905);
                m_CDList.Add("1-0-3", 0.6186);
                m_CDList.Add("1-1-0", 0.5548);
                m_CDList.Add("1-1-1", 0.6935);
                m_CDList.Add("1-1-2", 0.5825);
                m_CDList.Add("1-1-3", 0.6103);
                m_CDList.Add("1-2-0", 0.5472);
                m_CDList.Add("1-2-1", 0.6840);
                m_CDList.Add("1-2-2", 0.5746);
                m_CDList.Add("1-2-3", 0.6019);
                m_CDList.Add("2-0-0", 0.5320);
                m_CDList.Add("2-0-1", 0.6650);
                m_CDList.Add("2-0-2", 0.5586);
                m_CDList.Add("2-0-3", 0.5852);
                m_CDList.Add("2-1-0", 0.5244);
                m_CDList.Add("2-1-1", 0.6555);
                m_CDList.Add("2-1-2", 0.5506);
                m_CDList.Add("2-1-3", 0.5768);
                m_CDList.Add("2-2-0", 0.5168);
                m_CDList.Add("2-2-1", 0.6460);
                m_CDList.Add("2-2-2", 0.5420);
                m_CDList.Add("2-2-3", 0.5685);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_RearEngineBusChassis.ToString(), 0.7022);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_SanitationTruck.ToString(), 0.6402);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_Cement.ToString(), 0.6384);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_ConstructionRigid.ToString(), 0.6402);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_Dump.ToString(), 0.6688);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_Motorhome.ToString(), 0.4402);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_OilField.ToString(), 0.5600);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_Refrigerated.ToString(), 0.5600);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_ShuttleBus.ToString(), 0.4402);
                m_CDList.Add(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_TransitBus.ToString(), 0.5502);
            }

            #endregion

            #region Set Peformance Grade Minimum Rules

            /// <summary>
            /// Copies item 0 and item 1 of one weight band into m_PerformanceMinimumRules. For the
            /// Smart powertrain, a weight over 80000 matches no band, so rules stays empty and
            /// rules[0] throws ArgumentOutOfRangeException out of the constructor. Weights of 0 or
            /// below fall in the first band.
            /// </summary>
            private void SetPerformanceMinimumRules(double weight, int cruiseSpeed)
            {
                m_PerformanceMinimumRules = new double[2];
                Dictionary<string, ArrayList> others;
                ArrayList rules;
                if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Smart)
                {
                    others = GearingCalculator.m_PerformanceMinimums["Smart"];
                    rules = new ArrayList();
                    // The bands are upper-inclusive: 60000 uses "<=60000", and 60001 uses "70000".
                    if (weight <= 60000) { rules = others["<=60000"]; }
                    if (weight > 60000 && weight <= 70000) { rules = others["70000"]; }
                    if (weight > 70000 && weight <= 80000) { rules = others["80000"]; }
                    m_PerformanceMinimumRules[0] = (double)rules[0];
                    m_PerformanceMinimumRules[1] = (double)rules[1];
                }
                else
                {
                    // The minimum grade falls as cruise speed rises. Cruise 65 gives 39 / 65 =
                    // 0.6. A cruise speed of 0 gives infinity, which Math.Round keeps.
                    double value = 39.0 / Convert.ToDouble(cruiseSpeed);
                
                    // Writes into the static table, so every later reader, including other
                    // instances, sees the values for the most recent cruise speed.
                    GearingCalculator.m_PerformanceMinimums["Others"]["<=60000"][1] = Math.Round(value, 3);
                    GearingCalculator.m_PerformanceMinimums["Others"]["70000"][1] = Math.Round(value, 3);
                    GearingCalculator.m_PerformanceMinimums["Others"]["80000"][1] = Math.Round(value, 3);
                    // Heavier bands take 0.1 less per band. With cruise 65, bands up to 80000 get
                    // 0.6, 90000 gets 0.5, and both 130000 and ">=140000" get 0.1.
                    GearingCalculator.m_PerformanceMinimums["Others"]["90000"][1] = Math.Round(value, 3) - 0.1;
                    GearingCalculator.m_PerformanceMinimums["Others"]["100000"][1] = Math.Round(value, 3) - 0.2;
                    GearingCalculator.m_PerformanceMinimums["Others"]["110000"][1] = Math.Round(value, 3) - 0.3;
                    GearingCalculator.m_PerformanceMinimums["Others"]["120000"][1] = Math.Round(value, 3) - 0.4;
                    GearingCalculator.m_PerformanceMinimums["Others"]["130000"][1] = Math.Round(value, 3) - 0.5;
                    GearingCalculator.m_PerformanceMinimums["Others"][">=140000"][1] = Math.Round(value, 3) - 0.5;

                    others = GearingCalculator.m_PerformanceMinimums["Others"];
                    rules = new ArrayList();
                    if (weight <= 60000) { rules = others["<=60000"]; }
                    if (weight > 60000 && weight <= 70000) { rules = others["70000"]; }
                    if (weight > 70000 && weight <= 80000) { rules = others["80000"]; }
                    if (weight > 80000 && weight <= 90000) { rules = others["90000"]; }
                    if (weight > 90000 && weight <= 100000) { rules = others["100000"]; }
                    if (weight > 100000 && weight <= 110000) { rules = others["110000"]; }
                    if (weight > 110000 && weight <= 120000) { rules = others["120000"]; }
                    if (weight > 120000 && weight <= 130000) { rules = others["130000"]; }
                    // Any weight over 130000 uses the ">=140000" band. Example: weight 85000 at
                    // cruise 65 gives the rules [1.4, 0.5].
                    if (weight > 130000) { rules = others[">=140000"]; }
                    m_PerformanceMinimumRules[0] = (double)rules[0];
                    m_PerformanceMinimumRules[1] = (double)rules[1];
                }
            }

            #endregion

            #region Update Performance Data

            /// <summary>
            /// Runs the three grade searches in order: the top-gear maximum grade at cruise speed
            /// becomes top Grade1, the shift-point grade found above it becomes top Grade2, and the
            /// gear-down maximum found above that becomes gear-down Grade1. Error texts and the
            /// slider track start fresh on each call, and the returned dictionary is the new slider
            /// track.
            /// </summary>
            public Dictionary<double, string[]> UpdatePerformanceData(string cabStyle, string sleeper, string trailer, string powerLost)
            {
                double cruiseSpeedValueToInclude = 0.0;
                double cruiseSpeedGradeOutput = 0.0;
                double cruiseSpeedValueToExclude = 0.0;

                // Reset all error messages to empty string
                m_Top1Error = m_Top2Error = string.Empty;

                // Assign to local variables
                m_CabStyle = cabStyle;
                m_Sleeper = sleeper;
                m_Trailer = trailer;
                m_AccessoryPowerLost = powerLost;
                m_SliderDataTrack = new Dictionary<double, string[]>();

                // Restarts the search from the top-gear speed, so a second call does not continue
                // from the speed a previous run lowered.
                m_CurrentSpeed = m_PerformanceDataAtTop.Speed;
                // The rpm out value becomes the rpm argument of FindShiftPointGrade, which
                // overwrites it before reading it.
                FindTopGearMaxGrade(out cruiseSpeedValueToInclude, out cruiseSpeedGradeOutput, out m_GradeAtCruiseSpeed);
                m_PerformanceDataAtTop.Grade1 = m_GradeAtCruiseSpeed;
                // FindShiftPointGrade also lowers m_CurrentSpeed and stores the gear-down speed
                // and rpm that the next search compares against.
                FindShiftPointGrade(m_GradeAtCruiseSpeed, cruiseSpeedGradeOutput, out m_GradeAtTopGear);
                m_PerformanceDataAtTop.Grade2 = GradeAtTopGear;
                double geardownGrade;
                // The rpm argument is the one FindShiftPointGrade stored, but FindGeardownMaxGrade
                // overwrites its parameter before reading it.
                FindGeardownMaxGrade(GradeAtTopGear, m_PerformanceDataAtGeardown.RPM, out geardownGrade);
                m_PerformanceDataAtGeardown.Grade1 = geardownGrade;
                return m_SliderDataTrack;
            }

            /// <summary>
            /// Raises the grade from 0.01 to 9.99 at the fixed m_CurrentSpeed, recording each step
            /// in the slider track. The first grade at which the grade power exceeds the surplus
            /// power is returned. If none does, grade, speed and rpm stay 0.
            /// </summary>
            private void FindTopGearMaxGrade(out double speed, out double rpm, out double grade)
            {
                grade = 0;
                double grossPower = 0;
                double loadPower = 0;
                speed = rpm = 0;

                // Rounding the step to two decimals keeps i on exact hundredths, so the slider
                // keys match the Math.Round(i, 2) values used everywhere else.
                for (double i = 0.01; i < 10; i = Math.Round(i + 0.01, 2))
                {
                    CalculatePower(i, m_PerformanceDataAtTop.GearRatio, out grossPower, out loadPower, out rpm);
                    // grossPower is the power left after road losses and loadPower is the power
                    // the grade needs; the first shortfall marks the steepest grade held.
                    if (grossPower < loadPower)
                    {
                        // This inverts the rpm formula in CalculatePower, so speed comes back
                        // equal to m_CurrentSpeed. Example: rpm 1750 with ratio 1.0, axle 3.5 and
                        // tire 500 gives 60 × 1750 / 1750 = 60.
                        speed = (60 * rpm) / (m_PerformanceDataAtTop.GearRatio * m_Axle * m_Tire);
                        grade = Math.Round(i, 2);
                        string[] data = new string[2];
                        data[0] = m_CurrentSpeed.ToString();
                        data[1] = rpm.ToString();
                        if (!m_SliderDataTrack.ContainsKey(Math.Round(i, 2)))
                        {
                            m_SliderDataTrack.Add(Math.Round(i, 2), data);
                        }
                        break;
                    }
                    else
                    {
                        string[] data = new string[2];
                        data[0] = m_CurrentSpeed.ToString();
                        data[1] = rpm.ToString();
                        if (!m_SliderDataTrack.ContainsKey(Math.Round(i, 2)))
                        {
                            m_SliderDataTrack.Add(Math.Round(i, 2), data);
                        }
                    }
                }
            }

            /// <summary>
            /// Starts one speed step below cruise and one grade step above the cruise-speed grade.
            /// At each shortfall it drops another speed step and recomputes. Once rpm falls below
            /// the top-gear rpm, that speed and its rpm become the gear-down point, and that grade
            /// is the result. If rpm never falls below it, the grade stays 0.
            /// </summary>
            private void FindShiftPointGrade(double gradeIn, double rpm, out double grade)
            {
                // Compares the grade just stored in m_GradeAtCruiseSpeed with item 1 of the rules.
                // The error can be set here before the search begins.
                if (GradeAtCruiseSpeed < Convert.ToDouble(m_PerformanceMinimumRules[1]))
                {
                    m_Top2Error = CommonViewModel.GetLocalizedContent("UIGear_MsgTop2Error");
                }
                grade = 0;
                double grossPower = 0;
                double loadPower = 0;

                // The speed is lowered by 1 before the search, then again at each shortfall, so
                // the speed at the shift point is several steps below cruise.
                m_CurrentSpeed = m_CurrentSpeed - 1;
                for (double i = gradeIn + 0.01; i < 10; i = Math.Round(i + 0.01, 2))
                {
                    CalculatePower(i, m_PerformanceDataAtTop.GearRatio, out grossPower, out loadPower, out rpm);
                    // Power is computed again after the lower speed, so the rpm compared below
                    // belongs to the new speed.
                    if (grossPower < loadPower)
                    {
                        m_CurrentSpeed = m_CurrentSpeed - 1;
                        CalculatePower(i, m_PerformanceDataAtTop.GearRatio, out grossPower, out loadPower, out rpm);
                        // The top-gear RPM holds the peak-torque rpm read by
                        // FindEnginePerformanceData; once the recomputed rpm drops below it, the
                        // gear change is taken.
                        if (rpm < m_PerformanceDataAtTop.RPM)
                        {
                            string[] data = new string[2];
                            data[0] = m_CurrentSpeed.ToString();
                            data[1] = rpm.ToString();
                            if (!m_SliderDataTrack.ContainsKey(Math.Round(i, 2)))
                            {
                                m_SliderDataTrack.Add(Math.Round(i, 2), data);
                            }
                            // Gear-down rpm at the lowered speed: speed 50, gear-down ratio 1.3,
                            // tire 500 and axle 3.5 give 50 × 500 × 1.3 × 3.5 / 60 = 1895.8.
                            rpm = CalculateRpm(m_CurrentSpeed, m_PerformanceDataAtGeardown.GearRatio);
                            m_PerformanceDataAtGeardown.RPM = rpm;
                            m_PerformanceDataAtGeardown.Speed = m_CurrentSpeed;
                            grade = Math.Round(i, 2);
                            // A grade at or above the minimum ends the search without an error; a
                            // lower grade sets the Top2 error text before ending.
                            if (grade >= Convert.ToDouble(m_PerformanceMinimumRules[1]))
                            {
                                break;
                            }
                            m_Top2Error = CommonViewModel.GetLocalizedContent("UIGear_MsgTop2Error");
                            break;
                        }
                        else
                        {
                            string[] data = new string[2];
                            data[0] = m_CurrentSpeed.ToString();
                            data[1] = rpm.ToString();
                            if (!m_SliderDataTrack.ContainsKey(Math.Round(i, 2)))
                            {
                                m_SliderDataTrack.Add(Math.Round(i, 2), data);
                            }
                        }
                    }
                    else
                    {
                        string[] data = new string[2];
                        data[0] = m_CurrentSpeed.ToString();
                        data[1] = rpm.ToString();
                        if (!m_SliderDataTrack.ContainsKey(Math.Round(i, 2)))
                        {
                            m_SliderDataTrack.Add(Math.Round(i, 2), data);
                        }
                    }
                }
            }

            /// <summary>
            /// Searches grades above gradeIn with the gear-down ratio. It stops either when power
            /// suffices at an rpm below the stored gear-down rpm, or after a shortfall that lowers
            /// the speed by 1 and brings the recomputed rpm below it. The rpm parameter is
            /// overwritten before use. With no stop, grade stays 0.
            /// </summary>
            private void FindGeardownMaxGrade(double gradeIn, double rpm, out double grade)
            {
                grade = 0;
                double grossPower = 0;
                double loadPower = 0;

                // i is rounded again at the top of the body as well as in the step, so the keys
                // and the stored grades stay on hundredths.
                for (double i = gradeIn + 0.01; i < 10; i = Math.Round(i + 0.01, 2))
                {
                    i = Math.Round(i, 2);

                    CalculatePower(i, m_PerformanceDataAtGeardown.GearRatio, out grossPower, out loadPower, out rpm);
                    // The stored gear-down rpm is the value FindShiftPointGrade set at the shift
                    // speed.
                    if (grossPower >= loadPower)
                    {
                        if (rpm < m_PerformanceDataAtGeardown.RPM)
                        {
                            grade = Math.Round(i, 2);
                            m_PerformanceDataAtGeardown.Grade1 = grade;

                            break;
                        }
                    }
                    else
                    {
                        // Each shortfall lowers the shared speed by 1, so the speed left after
                        // this search is lower than the shift speed.
                        m_CurrentSpeed = m_CurrentSpeed - 1;
                        rpm = CalculateRpm(m_CurrentSpeed, m_PerformanceDataAtGeardown.GearRatio);
                        if (rpm < m_PerformanceDataAtGeardown.RPM)
                        {
                            grade = Math.Round(i, 2);
                            string[] data = new string[2];
                            data[0] = m_CurrentSpeed.ToString();
                            data[1] = rpm.ToString();
                            if (!m_SliderDataTrack.ContainsKey(Math.Round(i, 2)))
                            {
                                m_SliderDataTrack.Add(Math.Round(i, 2), data);
                            }
                            break;
                        }
                    }
                    string[] data2 = new string[2];
                    data2[0] = m_CurrentSpeed.ToString();
                    data2[1] = rpm.ToString();
                    if (!m_SliderDataTrack.ContainsKey(Math.Round(i, 2)))
                    {
                        m_SliderDataTrack.Add(Math.Round(i, 2), data2);
                    }
                }
            }

            /// <summary>
            /// Returns as primeG the engine power left after drag, bearing and drive losses, and as
            /// pG the power the grade needs, both at m_CurrentSpeed. Example: speed 60, ratio 1.0,
            /// tire 500 and axle 3.5 give rpm 1750. If the curve gives 1500 there, the engine term
            /// is 1500 × 1750 / 5252 = 499.8, before the accessory loss is taken off.
            /// </summary>
            private void CalculatePower(double grade, double ratio, out double primeG, out double pG, out double rpm)
            {
                primeG = 0;
                pG = 0;

                // The same speed-to-rpm product as CalculateRpm and CalculateRPM, so all three
                // give the same rpm for the same inputs.
                rpm = (m_CurrentSpeed * ratio * m_Tire * m_Axle) / 60;

                // Continuing the example, area 74.29 and Cd 0.608 give 74.29 × 0.608 × 60³ /
                // 156000 = 62.5. A missing area or Cd key makes this term 0.
                double powerForDrag = GetFA() * GetCd() * m_CurrentSpeed * m_CurrentSpeed * m_CurrentSpeed / 156000;

                // For weight 80000 at speed 60, this gives 80 × 60 / 60 = 80.
                double powerForBearings = m_Weight / 1000 * m_CurrentSpeed / 60;

                double powerForDrive = 0.08 * (powerForDrag + powerForBearings);

                // GetTorqueFromRPM runs a database query on each call, and the grade searches call
                // this method for every 0.01 step.
                double torqueFromEngine = GetTorqueFromRPM(rpm) * rpm/5252 - Convert.ToDouble(m_AccessoryPowerLost);

                // Weight 80000 at grade 1 and speed 60 need 80000 × 60 / 37500 = 128.
                pG = Convert.ToDouble(grade) * m_Weight * m_CurrentSpeed / 37500;

                double totalLoad = powerForDrag + powerForBearings + powerForDrive;

                // Continuing the example with accessory loss 20: 479.8 − (62.5 + 80 + 11.4) =
                // 325.9, which exceeds 128, so grade 1 is held.
                primeG = torqueFromEngine - totalLoad;
            }

            /// <summary>
            /// Same formula as CalculatePower's rpm line, used where only the rpm at a new speed is
            /// needed.
            /// </summary>
            private double CalculateRpm(double speed, double gearRatio)
            {
                double tire = m_Tire;
                double axle = m_Axle;
                return (speed * tire * gearRatio * axle / 60.0);
            }

            /// <summary>
            /// For the six long-haul application types, the key is built from the stored cab,
            /// sleeper and trailer strings; any other type uses its own name. A missing key, or a
            /// null list, lands in the catch and gives 0.
            /// </summary>
            private double GetCd()
            {
                string applicationString;

                // m_ApplicationType is compared here with USApplicationType enum names; GetPostfix
                // and FindFrontArea compare it with resource strings instead.
                if (m_ApplicationType == USApplication.USApplicationType.US_LineHaulTruckload.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_LessThanTruckload.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_Flatbed.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_HeavyHauler.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_BulkHauler.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_RegionalHaul.ToString())
                {
                    applicationString = m_CabStyle + "-" + m_Sleeper + "-" + m_Trailer;
                }
                else
                {
                    applicationString = m_ApplicationType;
                }

                // Indexing a Dictionary throws KeyNotFoundException on a missing key; the empty
                // catch turns that into the 0 returned below.
                try
                {
                    return m_CDList[applicationString];
                }
                catch (Exception)
                {

                }
                return 0;
            }

            /// <summary>
            /// Same key rule as GetCd, but read from the area list; a missing entry gives 0.
            /// </summary>
            private double GetFA()
            {
                string applicationString;

                if (m_ApplicationType == USApplication.USApplicationType.US_LineHaulTruckload.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_LessThanTruckload.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_Flatbed.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_HeavyHauler.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_BulkHauler.ToString()
                    || m_ApplicationType == USApplication.USApplicationType.US_RegionalHaul.ToString())
                {
                    applicationString = m_CabStyle + "-" + m_Sleeper + "-" + m_Trailer;
                }
                else
                {
                    applicationString = m_ApplicationType;
                }

                try
                {
                    return m_AreaList[applicationString];
                }
                catch (Exception)
                {

                }
                return 0;
            }

            #endregion

            #region help methods
            private ValueUnitStructure ConvertSpeedToMetric(double speed)
            {
                return UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.SpeedMilePerHour, speed);
            }

            /// <summary>
            /// Fills the message with top-gear Grade1 and speed. English output appends " mph.";
            /// metric output formats again with the converted speed, rounded to a whole number, and
            /// its unit label. A non-empty m_Top1Error replaces the whole text.
            /// </summary>
            public string GetTop1Message(out bool hasError)
            {
                string returnStr = string.Empty;
                hasError = false;
                returnStr = string.Format(CommonViewModel.GetLocalizedContent("UIGear_MsgTop1Message"), m_PerformanceDataAtTop.Grade1, m_PerformanceDataAtTop.Speed);

                if (GearingManager.DisplayEnglishUnits)
                {
                    returnStr = returnStr + " mph.";
                }
                else
                {
                    ValueUnitStructure convertedResultMPH = ConvertSpeedToMetric(m_PerformanceDataAtTop.Speed);
                    returnStr = string.Format(CommonViewModel.GetLocalizedContent("UIGear_MsgTop1Message"), m_PerformanceDataAtTop.Grade1, Math.Round(convertedResultMPH.Value)) + " " + convertedResultMPH.UnitLabel + ".";
                }

                // UpdatePerformanceData clears this error text at the start of each run.
                if (m_Top1Error != "")
                {
                    returnStr = m_Top1Error;
                    hasError = true;
                }

                return returnStr;
            }

            /// <summary>
            /// The speed shown is the gear-down speed set by FindShiftPointGrade, not the top-gear
            /// speed, while the grade is top-gear Grade2.
            /// </summary>
            public string GetTop2Message(out bool hasError)
            {
                string returnStr = string.Format( CommonViewModel.GetLocalizedContent("UIGear_MsgTop2Message"), m_PerformanceDataAtTop.Grade2, m_PerformanceDataAtGeardown.Speed);
                hasError = false;
                if (GearingManager.DisplayEnglishUnits)
                {
                    returnStr = returnStr + " mph.";
                }
                else
                {
                    ValueUnitStructure convertedResultMPH = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.SpeedMilePerHour, m_PerformanceDataAtGeardown.Speed);
                    returnStr = string.Format(CommonViewModel.GetLocalizedContent("UIGear_MsgTop2Message"), m_PerformanceDataAtTop.Grade2, Math.Round(convertedResultMPH.Value)) + " " + convertedResultMPH.UnitLabel + ".";
                }
                if (m_Top2Error != "")
                {
                    returnStr = m_Top2Error;
                    hasError = true;
                }
                return returnStr;
            }

            /// <summary>
            /// An empty string means no gear-down grade was found or Reset has cleared it. hasError
            /// is false on every path.
            /// </summary>
            public string GetGeardownMessage(out bool hasError)
            {
                hasError = false;
                if (m_PerformanceDataAtGeardown.Grade1 == 0)
                {
                    return "";
                }
                return string.Format(CommonViewModel.GetLocalizedContent("UIGear_MsgGeardownMessage"), m_PerformanceDataAtGeardown.Grade1);
            }

            #endregion

            #region FindEnginePerformanceData - Get the Cruise Speed and RPM

            /// <summary>
            /// Looks up the rpm at peak torque for the fuel rating. The first row with non-empty
            /// text returns a struct with that rpm, the cruise speed, zero grades and the given
            /// ratio. No rows, or only empty ones, give a default struct of zeros. Errors are
            /// logged and rethrown, so the constructor fails.
            /// </summary>
            private PerformanceDataStruct FindEnginePerformanceData(bool integratedPT, int gearNumber, double gearRatio, string X15SeriesType, string fuelRatingID)
            {
                try
                {
                    int rpm = 0;
                    // The fuel rating id is escaped before it goes into the quoted literal.
                    DataTable engineOptionNames = SqlEngine.GetDataTable(string.Format("SELECT RPM_At_Peak_Torque FROM Engine_Fuel_Rating WHERE Fuel_Rating_ID ='{0}'", EscapeSqlLiteral(fuelRatingID)));
                    if (engineOptionNames.Rows.Count > 0)
                    {
                        foreach (DataRow row in engineOptionNames.Rows)
                        {
                            // A database null in this column makes the string cast throw
                            // InvalidCastException, and non-numeric text makes Convert.ToInt32
                            // throw; both are logged and rethrown.
                            string tk_rpm = (string)row.ItemArray[0];
                            if (!string.IsNullOrEmpty(tk_rpm))
                            {
                                rpm = Convert.ToInt32(tk_rpm);
                                return new PerformanceDataStruct(gearNumber, rpm, m_CruiseSpeed, 0, 0, gearRatio);
                            }
                            else
                            {
                                LoggingManager.Logger.Log(LoggingLevels.LoggingLevel_Debug, ("FindEnginePerformanceData() : RPM_At_Peak_Torque for Fuel_Rating_ID -" + fuelRatingID + " is -" + tk_rpm ));
                                LoggingManager.Logger.WriteLogToFile();
     
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.LoggingLevel_Error, ("FindEnginePerformanceData() : Error while getting RPM_At_Peak_Torque from Engine_Fuel_Rating table. Exception -" + ex.ToString()));
                    LoggingManager.Logger.WriteLogToFile();
                    throw;
                }
                // With this default struct, GearRatio and RPM are 0, so later rpm comparisons in
                // the grade searches always fail.
                return new PerformanceDataStruct();
            }
            #endregion

            #region Calculate Speed and RPM for DHTML

            /// <summary>
            /// Returns the speed at which engine power balances the load on the given grade, as the
            /// positive root (√(CB² − 4·CA·CC) − CB) / (2·CA) of CA·x² + CB·x + CC = 0. A negative
            /// discriminant makes Math.Sqrt return NaN, and a zero drag area or Cd makes CA 0;
            /// neither throws, so both reach the caller as the returned value.
            /// </summary>
            public double CalculateSpeed(double grade, double gearRatio)
            {
                try
                {
                    // group 1
                    double Msfpsa = 60.0 / (m_Tire * gearRatio * m_Axle); ;	// Miles Per Hour Stepped Forward Per Second Of Engine Crankshaft Rotation
                    double engPowerConvFact = 0.9;                           // Engine power lost due to accessory loads
                    // Uses a fixed 0.9 factor for accessory loss, unlike CalculatePower, which
                    // subtracts m_AccessoryPowerLost.
                    double Et = m_Torque / 5252.0 * engPowerConvFact;		// Given Engine Torque In pound-ft ~~~ Engine Torque In Hp

                    //group 2
                    double Pb = m_Weight * 6.0 * 0.63 / 375000;		// Power For Bearings
                    double Pf = m_Weight * 0.036 * 0.63 / 375000;		// Power For Friction

                    string CdString;
                    // Cab style 1, sleeper 2 and trailer 0 build "1-2-0", the same form as the
                    // MakeCdList keys.
                    if (AlternativeKey != "")
                    {
                        CdString = AlternativeKey;
                    }
                    else
                    {
                        CdString = CabStyle + "-" + Sleeper + "-" + Trailer;
                    }

                    double value;
                    try
                    {
                        value = m_CDList[CdString];
                    }
                    catch (Exception)
                    {
                        // A setup missing from the list keeps the classic day cab's 0.608.
                        value = 0.608;
                    }

                    //group3
                    double Pd = FindFrontArea() * value / 156000.0;	// Power For Drag
                    // The grade term enters CC, so a steeper grade lowers the speed the root
                    // gives.
                    double Pg = m_Weight * grade / 37500;			// Power For Grade

                    // group 4
                    double CA = Pd * Msfpsa / Et;					// Constant A	
                    double CB = Pf * Msfpsa / Et;					// Constant B
                    double CC = (Pb + Pg) * Msfpsa / Et - 1.0;		// Constant C
                                                                    //group 5
                    return ((Math.Sqrt((CB * CB) - (4 * CA * CC))) - CB) / (2 * CA);



                }
                catch (Exception ex)
                {
                    Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(LoggingLevels.LoggingLevel_Error, ex, ex.StackTrace);
                }
                return 0;
            }

            /// <summary>
            /// Height starts at 8.5 and width at 0. An AlternativeKey compared with the application
            /// resource strings sets the width, and sometimes the height; with no AlternativeKey,
            /// Sleeper 0, 1 or 2 picks the width. An unmatched key or sleeper leaves width 0 and
            /// area 0.
            /// </summary>
            private double FindFrontArea()
            {
                double h = 8.50;
                double w = 0;
                // Checks run one after another without else, so a later match overrides an earlier
                // one.
                if (AlternativeKey != "")
                {
                    if (AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_Dump.ToString()) ||
                        AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_Motorhome.ToString()))
                    {
                        w = 12;
                        h = 8;
                    }
                    if (AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_RearEngineBusChassis.ToString()))
                    {
                        w = 13.17;
                    }
                    if (AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_SanitationTruck.ToString()))
                    {
                        w = 12.5;
                        h = 8;
                    }
                    if (AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_ConstructionRigid.ToString()))
                    {
                        w = 11.5;
                        h = 9.5;
                    }
                    if (AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_Cement.ToString()))
                    {
                        w = 8.74;
                    }

                    if (AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_BusChassis.ToString()))
                    {
                        w = 12.5;
                        h = 8;
                    }

                    if (AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_OilField.ToString()))
                    {
                        w = 9.5;
                        h = 8;
                    }
                    if (AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_Refrigerated.ToString()))
                    {
                        w = 9.28;
                        h = 8;
                    }
                    if (AlternativeKey == ProfileManager.ResourceManager.GetString(Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType.US_ShuttleBus.ToString()))
                    {
                        w = 10.0;
                        h = 8;
                    }
                }
                else
                {
                    // Sleeper 1 gives 8.5 × 9.75 = 82.875.
                    switch (Sleeper)
                    {
                        case 0:
                            w = 8.74;
                            break;
                        case 1:
                            w = 9.75;
                            break;
                        case 2:
                            w = 13.17;
                            break;
                    }
                }
                return (h * w);
            }

            /// <summary>
            /// Speed 60 with tire 500, gear ratio 1.0 and axle 3.5 gives 60 × 500 × 3.5 / 60 =
            /// 1750.
            /// </summary>
            public double CalculateRPM(double speed, double gearRatio)
            {
                try
                {
                    return (speed * m_Tire * gearRatio * m_Axle / 60);

                }
                catch (Exception ex)
                {
                    Torlalor.LorvoRix.Common.Logging.LoggingManager.Logger.Log(LoggingLevels.LoggingLevel_Error, ex, ex.StackTrace);
                }
                return 0;
            }
            #endregion

            #region Reset

            /// <summary>
            /// Clears only the grades. Speeds, rpm values, error texts and the slider track stay
            /// until the next UpdatePerformanceData. A gear-down Grade1 that is not positive is
            /// left as it is.
            /// </summary>
            public void Reset()
            {
                if (m_PerformanceDataAtGeardown.Grade1 > 0)
                {
                    m_PerformanceDataAtGeardown.Grade1 = 0;
                }
                m_PerformanceDataAtTop.Grade1 = 0;
                m_PerformanceDataAtTop.Grade2 = 0;
            }
            
            #endregion

            #endregion
        }

        #region PerformanceDataStruct
        //Structure for top speed grade
        public struct PerformanceDataStruct
        {
            //RPM
            private double rpm;
            //Speed
            private double speed;
            //Gear Number
            private int gearNumber;
            //Grade 1
            private double grade1;
            //Grade 2
            private double grade2;
            //Gear Ratio 
            private double gearRatio;

            /// <summary>
            /// Being a struct, a copy read through a property is separate from the owner's field,
            /// so grades set on the copy are lost.
            /// </summary>
            public double RPM { get { return rpm; } set { rpm = value; } }
            public double Speed { get { return speed; } set { speed = value; } }
            public int GearNumber { get { return gearNumber; } set { gearNumber = value; } }
            public double Grade1 { get { return grade1; } set { grade1 = value; } }
            public double Grade2 { get { return grade2; } set { grade2 = value; } }
            public double GearRatio { get { return gearRatio; } set { gearRatio = value; } }


            /// <summary>
            /// The argument order (gear, rpm, speed, grade 1, grade 2, ratio) differs from the
            /// field order; FindEnginePerformanceData passes them in this order.
            /// </summary>
            public PerformanceDataStruct(int gEar, double rPm, double sPeed, double g1, double g2, double ratio)
            {
                this.rpm = rPm;
                this.gearNumber = gEar;
                this.speed = sPeed;
                this.grade1 = g1;
                this.grade2 = g2;
                this.gearRatio = ratio;
            }
        }
        #endregion
    }
}
