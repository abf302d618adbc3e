/*
 * Evaluates a US vehicle gearing setup and exposes the results as properties a view can bind to.
 * PerformCalculations reads the gearing profile held by the USListViewModel given to the
 * constructor. It builds a USGearingCalculator from that profile and the engine rating curve, then
 * fetches recommendation texts and a rule-based assessment list from GearingManager. It copies the
 * RPMs, grades and formatted messages into the properties. Minimum grade rules come from
 * weight-banded tables chosen by emission standard, engine type and horsepower extension, and
 * AdditionalPerformanceCheck compares the calculated grades against those minimums plus a 20
 * percent band. ResetResult clears the result values and messages between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Holds state across calls: the calculator, assessment list, flags and message strings keep
    /// their values until the next PerformCalculations or ResetResult changes them.
    /// </summary>
    public class USAssesment : BaseModel
    {
      

        #region Private Members
        
        /// <summary>
        /// Stays null until PerformCalculations runs, which replaces it with a new calculator on
        /// every run.
        /// </summary>
        private USGearingCalculator m_Calculator;
        private string m_DebugErrorMsg;
        private double? m_RPMCalculated;
        private int? m_Startability;
        private double? m_RPM_At_65;
        private int? m_RPM_At_55;
        /// <summary>
        /// This is non-nullable, so ResetResult cannot clear it and it keeps the last intended RPM.
        /// </summary>
        private int m_RPM_At_Intended;
        
        private int? m_RPM_At_GearDown;
        private List<AssessmentStructure> m_AssessmentList;
        private string m_MinimumRequirementAssessment;
        private string m_MinimumRequirementAssessmentColor;
        private string m_CustomerGoalAssessment;
        private string m_CustomerGoalAssessmentColor;
        private string m_GearingGuidance;
        private bool m_MeetRecommendation;
        private bool m_IsGeardownGradeBig;
        private double? m_GradeAtCruiseSpeedCalculated;
        private double? m_GradeInTopGearCalculated;
        private string m_EngineRPMRange;
        private string m_Top1Message;
        private string m_Top2Message;
        private string m_GeardownMessage;
        private double m_VehicleSpeedAtMaxGradeTopGear;
        private double m_RpmAtMaxGradeTopGear;
        private double m_TransmissionEfficiency;
        private bool m_ShowD6ForAutomaticTransmission;
        private string m_Assesment = string.Empty;
        /// <summary>
        /// Every calculation reads its inputs through this view model's
        /// GeraingProfilevm.GearingProfile, so it must be set before PerformCalculations or any
        /// grade rule method is called.
        /// </summary>
        public USListViewModel m_Viewlist;
        private string m_MinimumStart;
        private string m_RPMBand;
        private string m_MinimumGradeAtCruise;
        private string m_MinimumGradeOnTop;
        private bool m_ResultVisible;
        private bool m_ShowAssessment;

        #endregion
        /// <summary>
        /// Returns null before the first PerformCalculations call.
        /// </summary>
        public USGearingCalculator Calculator
        {
            get { return m_Calculator; }
        }

        #region Public Members

        /// <summary>
        /// Only stores the view model; nothing is calculated until PerformCalculations is called.
        /// </summary>
        public USAssesment(USListViewModel viewlist)
        {
            m_Viewlist = viewlist;
        }
       
        public string DebugErrorMsg
        {
            get { return m_DebugErrorMsg; }
            set { m_DebugErrorMsg = value; }
        }

        public double? RPMCalculated
        {
            get { return m_RPMCalculated; }
            set { m_RPMCalculated = value; OnPropertyChanged("RPMCalculated"); }
        }

        public int? Startability
        {
            get { return m_Startability; }
            set { m_Startability = value; OnPropertyChanged("Startability"); }
        }

        public double? RPM_At_65
        {
            get { return m_RPM_At_65; }
            set { m_RPM_At_65 = value; OnPropertyChanged("RPM_At_65"); }
        }

        /// <summary>
        /// Unlike RPM_At_65, this setter does not raise OnPropertyChanged, so a bound view sees a
        /// new value only when it reads the property again.
        /// </summary>
        public int? RPM_At_55
        {
            get { return m_RPM_At_55; }
            set { m_RPM_At_55 = value; }
        }
        public int RPM_At_Intended
        {
            get { return m_RPM_At_Intended; }
            set { m_RPM_At_Intended = value; }
        }
        
        public int? RPM_At_GearDown
        {
            get { return m_RPM_At_GearDown; }
            set { m_RPM_At_GearDown = value; OnPropertyChanged("RPM_At_GearDown"); }
        }
        /// <summary>
        /// Set to null at the start of PerformCalculations and left null when the recommendation
        /// flag causes an early return.
        /// </summary>
        public List<AssessmentStructure> AssessmentList
        {
            get { return m_AssessmentList; }
            set { m_AssessmentList = value; }
        }

        

        public string MinimumRequirementAssessment
        {
            get { return m_MinimumRequirementAssessment; }
            set { m_MinimumRequirementAssessment = value; }
        }

        public string MinimumRequirementAssessmentColor
        {
            get { return m_MinimumRequirementAssessmentColor; }
            set { m_MinimumRequirementAssessmentColor = value; }
        }

        public string CustomerGoalAssessment
        {
            get { return m_CustomerGoalAssessment; }
            set { m_CustomerGoalAssessment = value; }
        }

        public string CustomerGoalAssessmentColor
        {
            get { return m_CustomerGoalAssessmentColor; }
            set { m_CustomerGoalAssessmentColor = value; }
        }
        public string GearingGuidance
        {
            get { return m_GearingGuidance; }
            set { m_GearingGuidance = value; }
        }

        public bool MeetRecommendation
        {
            get { return m_MeetRecommendation; }
            set { m_MeetRecommendation = value; }
        }

        /// <summary>
        /// Set true by PerformCalculations when the calculated top-gear grade exceeds 10; a null
        /// grade leaves it false.
        /// </summary>
        public bool  IsGeardownGradeBig
        {
            get { return m_IsGeardownGradeBig; }
            set { m_IsGeardownGradeBig = value; }
        }

        public double? GradeAtCruiseSpeedCalculated
        {
            get { return m_GradeAtCruiseSpeedCalculated; }
            set { m_GradeAtCruiseSpeedCalculated = value; OnPropertyChanged("GradeAtCruiseSpeedCalculated"); }
        }
        public double? GradeInTopGearCalculated
        {
            get { return m_GradeInTopGearCalculated; }
            set { m_GradeInTopGearCalculated = value; OnPropertyChanged("GradeInTopGearCalculated"); }
        }

        public string EngineRPMRange
        {
            get { return m_EngineRPMRange; }
            set { m_EngineRPMRange = value; OnPropertyChanged("EngineRPMRange"); }
        }
        public string Top1Message
        {
            get { return m_Top1Message; }
            set { m_Top1Message = value; OnPropertyChanged("Top1Message"); }
        }
        public string Top2Message
        {
            get { return m_Top2Message; }
            set { m_Top2Message = value; OnPropertyChanged("Top2Message"); }
        }
        public string GeardownMessage
        {
            get { return m_GeardownMessage; }
            set { m_GeardownMessage = value; OnPropertyChanged("GeardownMessage"); }
        }
        public double VehicleSpeedAtMaxGradeTopGear
        {
            get { return m_VehicleSpeedAtMaxGradeTopGear; }
            set { m_VehicleSpeedAtMaxGradeTopGear = value; OnPropertyChanged("VehicleSpeedAtMaxGradeTopGear"); }
        }
        public double RpmAtMaxGradeTopGear
        {
            get { return m_RpmAtMaxGradeTopGear; }
            set { m_RpmAtMaxGradeTopGear = value; OnPropertyChanged("RpmAtMaxGradeTopGear"); }
        }
        public double TransmissionEfficiency
        {
            get { return m_TransmissionEfficiency; }
            set { m_TransmissionEfficiency = value; OnPropertyChanged("TransmissionEfficiency"); }
        }

        /// <summary>
        /// Set true only when the B0 assessment is reached on a torque-converter automatic with
        /// EPA2020 emission.
        /// </summary>
        public bool ShowD6ForAutomaticTransmission
        {
            get { return m_ShowD6ForAutomaticTransmission; }
            set { m_ShowD6ForAutomaticTransmission = value; }
        }


        /// <summary>
        /// MinimumStartability comes from the rule check, and the two gradeability strings hold the
        /// weight-banded minimum grades, formatted with double.ToString.
        /// </summary>
        public string MinimumStartability { get { return m_MinimumStart; } set { m_MinimumStart = value; } }

        public string RPMBand { get { return m_RPMBand; } set { m_RPMBand = value; } }

        public string MinimumGradeabilityAtCruise { get { return m_MinimumGradeAtCruise; } set { m_MinimumGradeAtCruise = value; } }

        public string MinimumGradeabilityOnTop { get { return m_MinimumGradeOnTop; } set { m_MinimumGradeOnTop = value; } }

        #endregion Public Members

        #region Public Methods

        /// <summary>
        /// Runs the full assessment and writes every result property. It gets the engine curve,
        /// runs the calculator and fetches recommendations. It may stop early for the database flag
        /// or for invalid results, and otherwise turns the assessment list into message strings and
        /// colors.
        /// </summary>
        public void PerformCalculations()
        {
            double torqueAtIntendedRPM = 0;
            //Actual Calculation 

            USListViewModel uslist = m_Viewlist;
            Dictionary<double, double> rpm = null;
            // FindEngineRating takes the profile's HP and torque as strings and fills the rpm
            // dictionary through the out parameter; the calculator is built on that dictionary.
            uslist.FindEngineRating((m_Viewlist.GeraingProfilevm.GearingProfile.HP).ToString(), (m_Viewlist.GeraingProfilevm.GearingProfile.Torque).ToString(), out rpm);
            m_Calculator = new USGearingCalculator(m_Viewlist.GeraingProfilevm, rpm);
            int? cruiseSpeedValue = m_Viewlist.GeraingProfilevm.GearingProfile.CruiseSpeed;
            // Calling .Value on a null CruiseSpeed throws InvalidOperationException, so a cruise
            // speed must be set before this method runs.
            double cruiseSpeed1 = (double)cruiseSpeedValue.Value;
            CalculationAnswerStructure calculatedResult = m_Calculator.Calculate();
            // These profile values overwrite what Calculate returned, so GetAssessment receives
            // the profile's axle ratio, tire size and top gear ratio.
            calculatedResult.AxleRatio = (double)m_Viewlist.GeraingProfilevm.GearingProfile.AxleRatio.AxleRatio;
            calculatedResult.TireSize = m_Viewlist.GeraingProfilevm.GearingProfile.TireSizeDisplay.Value;
            calculatedResult.TopGearRatio = Convert.ToDouble(m_Viewlist.GeraingProfilevm.GearingProfile.Transmission.TopGearRatio);

            // The minimum grade strings are filled before any early return, so they show even when
            // no assessment is calculated.
            MinimumGradeabilityAtCruise = GetGradeRuleAtCruiseSpeed().ToString();
            MinimumGradeabilityOnTop = GetGradeRuleInTopGear().ToString();
            
            // These are cleared before the recommendation lookup, so an early return does not
            // leave the previous run's list or flags in place.
            m_AssessmentList = null;
            IsGeardownGradeBig = false;
            MeetRecommendation = false;
            m_ShowD6ForAutomaticTransmission = false;

            #region Recommendation

            List<RecommendationTextStruct> FgfFormd1View = new List<RecommendationTextStruct>();

            // The list is filled through the ref parameter; with the -1 database flag only its
            // first entry is used.
            GearingManager.Instance.GetGearingRecommendation(ref FgfFormd1View, m_Viewlist.GeraingProfilevm.GearingProfile);

           


            #region Variations

            // When the recommendation database flag is -1, only the first recommendation text is
            // shown, in yellow, and nothing else is calculated; with no text, the no-recommendation
            // message is shown.
            if (GearingManager.DbiDformdatabase == -1)
            {
                MinimumRequirementAssessment = (FgfFormd1View.Count > 0 ? FgfFormd1View[0].masterText : MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_NoRecommendationMsg")) + System.Environment.NewLine;
                MinimumRequirementAssessmentColor = "Yellow";
                return;
            }

            #endregion
            // The assessment rules come from this shared provider on GearingManager, and its
            // CurrentProfile and Startability are read later in the loop.
            GearingRuleCheck rulecheck = GearingManager.GearingRecommendationProvider;


            string errorMessage = null;
            // errorMessage is filled by GetAssessment but is not read afterwards in this method.
            m_AssessmentList = rulecheck.GetAssessment(m_Viewlist, calculatedResult, out errorMessage);
            MinimumStartability = rulecheck.MinimumStartability;
            Startability = calculatedResult.Startability;
            RPM_At_55 = calculatedResult.FiftyFiveRpm;
            RPM_At_65 = calculatedResult.SixtyFiveRpm;
            RPM_At_Intended = calculatedResult.IntendedRpm;
            RPMCalculated = calculatedResult.IntendedRpm;
            // Geardown RPM is cruise speed times geardown ratio times axle ratio times tire size,
            // divided by 60, then rounded by Convert.ToInt32. For example, 65 × 0.78 × 3.36 × 500
            // / 60 = 1419.6, which becomes 1420. The ratio and tire size pass through float first,
            // so the product carries float precision.
            RPM_At_GearDown = Convert.ToInt32(Convert.ToInt32(m_Viewlist.GeraingProfilevm.GearingProfile.CruiseSpeed) * (Convert.ToSingle(m_Viewlist.GeraingProfilevm.GearingProfile.Transmission.GearDownRatio) * Convert.ToDouble(m_Viewlist.GeraingProfilevm.GearingProfile.AxleRatio.AxleRatio) * Convert.ToSingle(m_Viewlist.GeraingProfilevm.GearingProfile.TireSize) / 60));

            // A zero torque at the intended RPM is one of the conditions that hides the results
            // below.
            m_Calculator.FindTorqueForRPMs(RPM_At_Intended, out torqueAtIntendedRPM);
            GradeAtCruiseSpeedCalculated = m_Calculator.CalculateGradeAtCruiseSpeed();
            double rpmAtMaxGradeTopGear = 0;
            double vehicleSpeedAtMaxGradeTopGear = 0;
            // The out values give the RPM and vehicle speed at which the top-gear grade was found,
            // and they are copied into properties just below.
            GradeInTopGearCalculated = m_Calculator.CalculateMaxGradeAtTopGear(out rpmAtMaxGradeTopGear, out vehicleSpeedAtMaxGradeTopGear);
            // A null grade makes this lifted comparison false.
            if (GradeInTopGearCalculated > 10)
            {
                IsGeardownGradeBig = true;
            }
            VehicleSpeedAtMaxGradeTopGear = vehicleSpeedAtMaxGradeTopGear;
            RpmAtMaxGradeTopGear = rpmAtMaxGradeTopGear;
            // Only the LNH application category calculates transmission efficiency; for other
            // categories TransmissionEfficiency keeps its previous value.
            if (m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.USApplicationCategory == USApplicationCategory.LNH)
            {
                double transmissionTorque = 0.0;
                int transmissionRpm = 0;
                double transmissionHP = 0.0;
                double cruiseSpeed = 0.0;
                double gradeInTopGear = 0f;
                // to get the top gear transmissionTorque

                m_Viewlist.FindTransmissionRating(out transmissionTorque, out transmissionRpm, out transmissionHP, out cruiseSpeed, out gradeInTopGear);

                // The torque, RPM, HP, cruise speed and top-gear grade from FindTransmissionRating
                // are passed straight to the calculator.
                TransmissionEfficiency = m_Calculator.CalculateTransmissionEfficiency(transmissionTorque, transmissionRpm, transmissionHP, cruiseSpeed, gradeInTopGear);

            }

            // Zero torque or a negative grade hides both the assessment and the results, and
            // resets the max-grade speed and RPM to 0 before returning. A null grade compares
            // false here and does not trigger the reset.
            if (torqueAtIntendedRPM == 0 || GradeAtCruiseSpeedCalculated < 0.0 || GradeInTopGearCalculated < 0.0)
            {
                ShowAssessment = false;
                ResultVisible = false;
                VehicleSpeedAtMaxGradeTopGear = 0.0;
                RpmAtMaxGradeTopGear = 0.0;
                return;
            }
            ShowAssessment = true;
            // At the Start checkpoint the assessment is shown but the result values stay hidden.
            if (rulecheck.CurrentProfile.CheckPoint == GearingManager.GearingCheckPoint.Start)
            {
                ResultVisible = false;
            }
            else
            {
                ResultVisible = true;
            }

            // Messages are built in list order, so the A entries must come before the B entries
            // that append to the same string.
            for (int i = 0; i < m_AssessmentList.Count; i++)
            {
                // The checks run in order A, B, C, D. A key containing several of these letters
                // takes the first matching branch.
                if (m_AssessmentList[i].MessageKey.Contains("A"))
                {
                    // An A entry replaces the minimum-requirement text instead of appending to it,
                    // discarding anything built so far.
                    MinimumRequirementAssessment = m_AssessmentList[i].Assessment + System.Environment.NewLine;
                    MinimumRequirementAssessmentColor = m_AssessmentList[i].ColorCode.ToString();
                }
                else if (m_AssessmentList[i].MessageKey.Contains("B"))
                {
                    // B3 formats its text with the rule check's startability as {0}; every other B
                    // key uses the profile's user gauge display.
                    if (m_AssessmentList[i].MessageKey.Trim() == "B3")
                        MinimumRequirementAssessment += string.Format((m_AssessmentList[i].Assessment), rulecheck.Startability.ToString()) + System.Environment.NewLine;
                    else
                        MinimumRequirementAssessment += string.Format((m_AssessmentList[i].Assessment), m_Viewlist.GeraingProfilevm.GearingProfile.UserGauge.Display) + System.Environment.NewLine;

                    MinimumRequirementAssessmentColor = m_AssessmentList[i].ColorCode.ToString();
                    // B0 marks that the recommendation is met. AdditionalPerformanceCheck then
                    // overwrites the minimum-requirement text and color with its own grade
                    // comparison.
                    if (m_AssessmentList[i].MessageKey.Trim() == "B0")
                    {

                        AdditionalPerformanceCheck();
                        MeetRecommendation = true;
                        if (m_Viewlist.GeraingProfilevm.GearingProfile.DriveLine.Type == USDriveLines.USDriveLinesType.PowerShiftTorqueConvertorAutomatic && m_Viewlist.GeraingProfilevm.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2020)
                        {
                            m_ShowD6ForAutomaticTransmission = true;
                        }
                    }

                }
                else if (m_AssessmentList[i].MessageKey.Contains("C"))
                {
                    // C and D texts are appended with +=, and only ResetResult clears them.
                    // Appending to a null string yields just the new text.
                    CustomerGoalAssessment += string.Format((m_AssessmentList[i].Assessment), m_Viewlist.GeraingProfilevm.GearingProfile.UserGauge.Display) + System.Environment.NewLine;
                }
                else if (m_AssessmentList[i].MessageKey.Contains("D"))
                {
                    // Guidance entries are joined without a newline, and the last D entry sets the
                    // customer goal color.
                    GearingGuidance += string.Format((m_AssessmentList[i].Assessment), m_Viewlist.GeraingProfilevm.GearingProfile.UserGauge.Display);
                    CustomerGoalAssessmentColor = m_AssessmentList[i].ColorCode.ToString();
                }
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Grades the calculated cruise and top-gear grades against the minimum rules. Below either
        /// minimum is orange. Both within the minimum to 20 percent above is green "exact", and
        /// anything else is green "20 percent above". It also refreshes the minimum gradeability
        /// strings.
        /// </summary>
        private void AdditionalPerformanceCheck()
        {
            #region Grade
            double gradeAtCruiseSpeed;
            double gradeInTopGear;

            gradeAtCruiseSpeed = GetGradeRuleAtCruiseSpeed();
            MinimumGradeabilityAtCruise = gradeAtCruiseSpeed.ToString();
            gradeInTopGear = GetGradeRuleInTopGear();
            MinimumGradeabilityOnTop = gradeInTopGear.ToString();

            double newGrade1, newGrade2;
            // The upper bound is the minimum plus 20 percent. For example, a rule of 0.6 gives
            // 0.72 and a rule of 1.5 gives 1.8; calculated grades of 0.65 and 1.7 then land in the
            // exact-requirement branch.
            newGrade1 = gradeAtCruiseSpeed + ((gradeAtCruiseSpeed * 20) / 100);
            newGrade2 = gradeInTopGear + ((gradeInTopGear * 20) / 100);

            // If a calculated grade is null, every lifted comparison is false and the final branch
            // is taken. A rule of 0.0 makes both bounds 0, so any positive grade counts as above
            // the minimum.
            if (GradeAtCruiseSpeedCalculated < gradeAtCruiseSpeed || GradeInTopGearCalculated < gradeInTopGear)
            {
                MinimumRequirementAssessment = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_BelowMinRequirement");
                MinimumRequirementAssessmentColor = "Orange";
            }
            else if (GradeAtCruiseSpeedCalculated >= gradeAtCruiseSpeed && GradeAtCruiseSpeedCalculated <= newGrade1 && (GradeInTopGearCalculated >= gradeInTopGear) && (GradeInTopGearCalculated <= newGrade2))
            {
                // Both grades must sit inside their own band for this branch; one grade above its
                // band while the other is inside falls to the final branch.
                MinimumRequirementAssessment = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_ExactRequirement");
                MinimumRequirementAssessmentColor = "Green";
            }
            else
            {
                MinimumRequirementAssessment = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("US_Gearing_20PercentAboveMinRequirement");
                MinimumRequirementAssessmentColor = "Green";
            }
            #endregion
        }

        #region Private methods

        /// <summary>
        /// Steps a trial grade from 0.1 in 0.1 increments and returns the first value that reaches
        /// the top-gear Grade1 from the performance data. If none is reached, it returns the value
        /// that ended the loop, about 10. Repeated 0.1 additions are inexact, so the result can
        /// differ slightly from a round tenth.
        /// </summary>
        private double CalculateGradeInTopGear()
        {
            double calculatedGrade = 0.0;
            GearingCalculator.GearingCalculatorPerformanceData performanceData = new GearingCalculator.GearingCalculatorPerformanceData(m_Viewlist.GeraingProfilevm.GearingProfile);
            double testVal = 0;

            testVal = 0.1;
            // Performance data is recomputed on every iteration with the same cab, sleeper,
            // trailer and accessory power inputs.
            for (calculatedGrade = testVal; calculatedGrade < 10; calculatedGrade += testVal)
            {
                performanceData.UpdatePerformanceData(m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.CabStyle.Display, m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.Sleeper.Display, m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.Trailer.Display, m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.AccessoryPowerLost.ToString());

                // Only the top-gear data is used for the break test; the geardown data is read but
                // not used.
                GearingCalculator.PerformanceDataStruct topGearData = performanceData.PerformanceDataAtTop;
                GearingCalculator.PerformanceDataStruct geardownGearData = performanceData.PerformanceDataAtGeardown;
                //INPLACE CALCULATION to see if the chosen grade can be met
                if (calculatedGrade >= topGearData.Grade1)
                {
                    break;
                }
            }
            return calculatedGrade;
        }
        /// <summary>
        /// Grade Rule depends upon the emission, the engine and the max weight
        /// </summary>
        private double GetGradeRuleInTopGear()
        {
            
            // EPA2017, EPA2018 and EPA2020 all use the weight-banded 2020 table. Older emission
            // types fall back to the engine-based rules below.
            if (m_Viewlist.GeraingProfilevm.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2020 || m_Viewlist.GeraingProfilevm.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2018 || m_Viewlist.GeraingProfilevm.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2017)
            {
                return GetGradeRuleInTopGear2020();
            }
            


            if (m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type == USEngines.USEnginesType.Isx12G || m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type == USEngines.USEnginesType.IsbG || m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type == USEngines.USEnginesType.IslG)
            {



                // The weight bands are 1.7 up to 60, 1.6 up to 70 and 1.5 up to 80, except that
                // IsbG gets no 80 band. For example, an IsbG at 75 returns 0.0.
                if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 60)
                    return 1.7;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 70)
                    return 1.6;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 80 && m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type != USEngines.USEnginesType.IsbG)
                    return 1.5;
            }
            else
            {
                return 0.0;
            }
            // Reached when the weight exceeds every band, so the minimum rule becomes 0.0.
            return 0.0;
        }

        /// <summary>
        /// Returns the top-gear minimum grade for the newer emission types, banded by maximum
        /// weight in steps of 10.
        /// </summary>
        private double GetGradeRuleInTopGear2020()
        {
            // X15_Efficiency with the EX extension has lower minimums, from 0.85 down to 0.6.
            // Weights above 110 match no band and reach the final return of 0.0.
            if (m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency && m_Viewlist.GeraingProfilevm.GearingProfile.USHorsePower.HPExtension == HP.HPExtension.EX)
            {
                if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 60)
                    return 0.85;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 70)
                    return 0.8;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 80)
                    return 0.75;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 90)
                    return 0.7;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 100)
                    return 0.65;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 110)
                    return 0.6;
            }
            
            else
            {
                // All other engines step from 1.7 at 60 or less down by 0.1 per band, to 1.0 at
                // 130 or less and 0.9 above 130. Every weight is covered here.
                if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 60)
                    return 1.7;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 70)
                    return 1.6;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 80)
                    return 1.5;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 90)
                    return 1.4;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 100)
                    return 1.3;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 110)
                    return 1.2;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 120)
                    return 1.1;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 130)
                    return 1.0;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight > 130)
                    return 0.9;
            }

            
            // Reached only by X15_Efficiency EX profiles heavier than 110.
            return 0.0;
        }

        /// <summary>
        /// Returns the minimum grade at cruise speed, using the same emission and engine selection
        /// as GetGradeRuleInTopGear.
        /// </summary>
        private double GetGradeRuleAtCruiseSpeed()
        {
            if (m_Viewlist.GeraingProfilevm.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2020 || m_Viewlist.GeraingProfilevm.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2018 || m_Viewlist.GeraingProfilevm.GearingProfile.Emission.Type == USEmission.USEmissionType.EPA2017)
            {
                return GetGradeRuleAtCruiseSpeed2020();
            }
            if (m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type == USEngines.USEnginesType.Isx12G || m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type == USEngines.USEnginesType.IsbG || m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type == USEngines.USEnginesType.IslG)
            {



                // The three legacy weight bands all give 0.6. An IsbG above 70, or any of these
                // engines above 80, gets 0.0.
                if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 60)
                    return 0.6;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 70)
                    return 0.6;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 80 && m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type != USEngines.USEnginesType.IsbG)
                    return 0.6;
            }
            else
            {
                return 0.0;
            }
            return 0.0;
        }

        /// <summary>
        /// For X15_Efficiency with EX, the cruise minimum is 0.3 up to 80, then 0.25, 0.2 and 0.15
        /// up to 110, and 0.0 above 110.
        /// </summary>
        private double GetGradeRuleAtCruiseSpeed2020()
        {

            if (m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Type == USEngines.USEnginesType.X15_Efficiency && m_Viewlist.GeraingProfilevm.GearingProfile.USHorsePower.HPExtension == HP.HPExtension.EX)
            {
                if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 60)
                    return 0.3;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 70)
                    return 0.3;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 80)
                    return 0.3;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 90)
                    return 0.25;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 100)
                    return 0.2;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 110)
                    return 0.15;
            }
            
            else
            {
                // Other engines get 0.6 up to 80, then 0.1 less per band down to 0.1 at 130 or
                // less, and 0.09 above 130.
                if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 60)
                    return 0.6;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 70)
                    return 0.6;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 80)
                    return 0.6;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 90)
                    return 0.5;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 100)
                    return 0.4;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 110)
                    return 0.3;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 120)
                    return 0.2;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight <= 130)
                    return 0.1;
                else if (m_Viewlist.GeraingProfilevm.GearingProfile.MaxWeight > 130)
                    return 0.09;

            }
           
            return 0.0;
        }
        #endregion
        #region " Result "
        /// <summary>
        /// Clears the calculated values and message strings so the appended C and D texts start
        /// empty. It leaves RPM_At_Intended, the flags, the visibility properties, the top-gear
        /// speed and RPM, and the gradeability strings unchanged.
        /// </summary>
        public void ResetResult()
        {
            #region To Set Output

            RPM_At_55 = null;

            RPM_At_65 = null;

            RPM_At_GearDown = null;

            Startability = null;

            RPMCalculated = null;

            GradeAtCruiseSpeedCalculated = null;

            GradeInTopGearCalculated = null;
            MinimumRequirementAssessment = null;


            CustomerGoalAssessment = null;
            CustomerGoalAssessmentColor = null;

            GearingGuidance = null;
            MinimumRequirementAssessmentColor = null;
            #endregion To Set Output
        }

        /// <summary>
        /// Controls whether the result values are shown; PerformCalculations sets it false at the
        /// Start checkpoint or when the results are invalid.
        /// </summary>
        public bool ResultVisible
        {
            get
            {
                return m_ResultVisible;
            }
            set
            {
                m_ResultVisible = value;
                OnPropertyChanged("ResultVisible");
            }

        }

        /// <summary>
        /// Controls whether the assessment area is shown; PerformCalculations sets it false when
        /// torque is zero or a calculated grade is negative.
        /// </summary>
        public bool ShowAssessment
        {
            get
            {
                return m_ShowAssessment;
            }
            set
            {
                m_ShowAssessment = value;
                OnPropertyChanged("ShowAssessment");
            }
        }
        #endregion
    }
}
