/*
 * Runs the gearing check for the engine and vehicle profile held by a ListViewModel and turns its
 * results into values a view can bind to. PerformCalculations looks up the engine rating and
 * builds a ChinaGearingCalculator. It hands the speed/gear table back to the ListViewModel, then
 * copies each check's calculated figure, requirement text and pass flag into properties that raise
 * change notifications. The road surface and the city share decide which numbered performance
 * slots get filled. AssesMentText combines four pass flags into one of sixteen localized messages
 * and a colour, and the image properties turn flags into pass or fail icon paths. The Result
 * properties, the seven check-based image properties and AssesMentText all read the check list, so
 * PerformCalculations has to run before any of them is read; ResultData separately holds one row's
 * display strings.
 */
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Performance Page View Model
    /// </summary>
    public class ChinaAssesment : BaseModel
    {
        #region Member variables

        /// <summary>
        /// Shared with the caller. It supplies the gearing profile, the engine lookup
        /// (FindEngineRating) and the sink for the speed/gear table (SetResultData), and every
        /// profile read below goes through it.
        /// </summary>
        public ListViewModel m_Viewlist;

        /// <summary>
        /// Caches the message last built by the AssesMentText getter; it stays empty until that
        /// getter first runs.
        /// </summary>
        private string m_Assesment = string.Empty;
        /// <summary>
        /// Holds the calculator's check results. It is replaced on every PerformCalculations call,
        /// and the Result properties, the image properties and the assessment text read their pass
        /// flags from here rather than from stored booleans.
        /// </summary>
        CheckResultList m_CheckList;
        /// <summary>
        /// A new calculator is built for each run, so it reflects only the most recent profile and
        /// rating list; the Calculator property returns null before the first run.
        /// </summary>
        ChinaGearingCalculator m_Calculator;

        /// <summary>
        /// Holds the enum's default value until AssesMentText is first read, which sets it to
        /// Yellow, Green or Red.
        /// </summary>
        private AssesmentColors m_AssesMentBrush;
        /// <summary>
        /// Both icon paths are returned unchanged by every image property below, one for a passing
        /// flag and one for a failing flag.
        /// </summary>
        private const string m_Pass = @"..\Images\pass.jpg";
        private const string m_Fail = @"..\Images\failed.png";

        bool m_GradeAtBasicPerformanceResult;
        /// <summary>
        /// Backing flags for the four performance slots. Unlike the requirement results, these are
        /// stored copies, so a slot that a run does not fill keeps the value from an earlier run
        /// (or false).
        /// </summary>
        bool m_GradeAtPerformanceResult_1;
        bool m_GradeAtPerformanceResult_2;
        bool m_GradeAtPerformanceResult_3;
        bool m_GradeAtPerformanceResult_4;
        /// <summary>
        /// Nullable so that ResetResult can clear them to null. RPMNominalCalculated and
        /// StartabilityInSecondGearCalculated are not among the values it clears.
        /// </summary>
        double? m_GradeAtPerformanceCalculated_1;
        double? m_GradeAtPerformanceCalculated_2;
        double? m_GradeAtPerformanceCalculated_3;
        double? m_GradeAtPerformanceCalculated_4;
        double? m_RPMCalculated;
        double? m_RPMNominalCalculated;
        double? m_StartabilityCalculated;
        double? m_StartabilityInSecondGearCalculated;
        double? m_GradeForCruiseCalculated;
        double? m_GradeForTopGearCalculated;
        double? m_GradeForGearDownCalculated;
        double? m_GradeForFirstGearCalculated;
        double? m_GradeForRoadTerrainCalculated;
        /// <summary>
        /// A plain int, so it stays 0 until a run sets it, and ResetResult leaves it unchanged.
        /// </summary>
        int m_GearNumberOfRoadTerrainGradeCalculated;

        /// <summary>
        /// These four public fields back the GradeAtPerformanceRequired properties; writing a field
        /// directly skips the change notification that the property setter raises.
        /// </summary>
        public string m_GradeAtPerformanceRequired_1;
        public string m_GradeAtPerformanceRequired_2;
        public string m_GradeAtPerformanceRequired_3;
        public string m_GradeAtPerformanceRequired_4;
        /// <summary>
        /// Set from the calculator's range text with " rpm" appended, e.g. a range text of
        /// "1100-1400" becomes "1100-1400 rpm".
        /// </summary>
        private string m_EngineRPMRange;
        private string m_StartabilityRequired;
        private string m_StartabilityInSecondGearRequired;
        private string m_GradeForCruiseRequired;
        public string m_GradeForFirstGearRequired;
        public string m_GradeForRoadTerrainRequired;
        private bool m_ResultVisible;
        #endregion

        #region Properties
        /// <summary>
        /// Each read of this property assigns AssesmentBrush at least once, so a read raises one or
        /// two brush notifications even when the colour does not change: Yellow first, then Green
        /// or Red if a branch sets it.
        /// </summary>
        public string AssesMentText
        {
            get
            {
                // The getter also sets AssesmentBrush as a side effect, so reading the text is
                // what updates the colour. Yellow is the default and is kept by every branch that
                // does not set Green or Red.
                AssesmentBrush = AssesmentColors.Yellow;
                // Starting ability and the first-gear grade count as one criterion here, so the
                // sixteen branches cover four inputs: road terrain, start/first gear, cruise RPM
                // and cruise grade.
                bool start_FirstGear = false;
                // Example: StartResult true and GradeForFirstGearResult false gives
                // start_FirstGear false, so if road terrain, cruise RPM and cruise grade all pass,
                // the result is case 05 and stays Yellow.
                if (StartResult && GradeForFirstGearResult)
                    start_FirstGear = true;

                // Green only when all four criteria pass. With road terrain passing, the rating is
                // Red only if the other three all fail (case 08). Every other mix is Yellow.
                if (GradeForRoadTerrainResult && start_FirstGear && RPMAtCruiseResult && GradeForCruiseResult)
                {
                    // Case 01 is the only branch that sets Green, reached when all four inputs are
                    // true.
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_01");
                    AssesmentBrush = AssesmentColors.Green;
                }
                else if (GradeForRoadTerrainResult && start_FirstGear && RPMAtCruiseResult && !GradeForCruiseResult)
                {
                    // Cases 02 to 07 keep the Yellow set at the top, because none of them assigns
                    // the brush.
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_02");
                }
                else if (GradeForRoadTerrainResult && start_FirstGear && !RPMAtCruiseResult && GradeForCruiseResult)
                {
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_03");
                }
                else if (GradeForRoadTerrainResult && start_FirstGear && !RPMAtCruiseResult && !GradeForCruiseResult)
                {
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_04");
                }
                else if (GradeForRoadTerrainResult && !start_FirstGear && RPMAtCruiseResult && GradeForCruiseResult)
                {
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_05");
                }
                else if (GradeForRoadTerrainResult && !start_FirstGear && RPMAtCruiseResult && !GradeForCruiseResult)
                {
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_06");
                }
                else if (GradeForRoadTerrainResult && !start_FirstGear && !RPMAtCruiseResult && GradeForCruiseResult)
                {
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_07");
                }
                else if (GradeForRoadTerrainResult && !start_FirstGear && !RPMAtCruiseResult && !GradeForCruiseResult)
                {
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_08");
                    AssesmentBrush = AssesmentColors.Red;
                }
                else if (!GradeForRoadTerrainResult && start_FirstGear && RPMAtCruiseResult && GradeForCruiseResult)
                {
                    // With road terrain failing, Yellow remains only in case 09, where every other
                    // criterion passes; any further failure (cases 10 to 16) sets Red.
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_09");
                }
                else if (!GradeForRoadTerrainResult && start_FirstGear && RPMAtCruiseResult && !GradeForCruiseResult)
                {
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_10");
                    AssesmentBrush = AssesmentColors.Red;
                }
                else if (!GradeForRoadTerrainResult && start_FirstGear && !RPMAtCruiseResult && GradeForCruiseResult)
                {
                    // Here the brush is assigned before the text; the order has no effect because
                    // both are written before the value is returned.
                    AssesmentBrush = AssesmentColors.Red;
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_11");
                }
                else if (!GradeForRoadTerrainResult && start_FirstGear && !RPMAtCruiseResult && !GradeForCruiseResult)
                {
                    AssesmentBrush = AssesmentColors.Red;
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_12");
                }
                else if (!GradeForRoadTerrainResult && !start_FirstGear && RPMAtCruiseResult && GradeForCruiseResult)
                {
                    AssesmentBrush = AssesmentColors.Red;
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_13");
                }
                else if (!GradeForRoadTerrainResult && !start_FirstGear && RPMAtCruiseResult && !GradeForCruiseResult)
                {
                    AssesmentBrush = AssesmentColors.Red;
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_14");
                }
                else if (!GradeForRoadTerrainResult && !start_FirstGear && !RPMAtCruiseResult && GradeForCruiseResult)
                {
                    AssesmentBrush = AssesmentColors.Red;
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_15");
                }
                else if (!GradeForRoadTerrainResult && !start_FirstGear && !RPMAtCruiseResult && !GradeForCruiseResult)
                {
                    AssesmentBrush = AssesmentColors.Red;
                    m_Assesment = CommonViewModel.GetLocalizedContent("China_Assesment_16");
                }
                // The sixteen branches cover every combination, so m_Assesment is always replaced
                // here. It is read only after PerformCalculations, because the Result properties
                // read m_CheckList.
                return m_Assesment;
            }
            // Assigned values are ignored. The text is always derived from the check results.
            set { }
        }
        /// <summary>
        /// Reads m_CheckList, which is null until PerformCalculations has run.
        /// </summary>
        public CheckPoint CheckPointAtRoad
        {
            get { return m_CheckList.mGradeRoadTerrain.CheckPoint; }
        }
        /// <summary>
        /// Returns null until PerformCalculations has run, because only that method creates the
        /// calculator.
        /// </summary>
        public ChinaGearingCalculator Calculator
        {
            get { return m_Calculator; }
        }
        public AssesmentColors AssesmentBrush
        {
            get { return m_AssesMentBrush; }
            // The notification is raised on every assignment, even when the same colour is set
            // again.
            set { m_AssesMentBrush = value; OnPropertyChanged("AssesmentBrush"); }
        }

        #region GradeAtPerformance
        /// <summary>
        /// This one raises no change notification, unlike the numbered results below.
        /// </summary>
        public bool GradeAtBasicPerformanceResult { get { return m_GradeAtBasicPerformanceResult; } set { m_GradeAtBasicPerformanceResult = value; } }
        /// <summary>
        /// Raising PerformanceImage_1 alongside lets the bound pass/fail icon refresh together with
        /// the flag.
        /// </summary>
        public bool GradeAtPerformanceResult_1
        {
            get { return m_GradeAtPerformanceResult_1; }
            set
            {
                m_GradeAtPerformanceResult_1 = value;
                OnPropertyChanged("GradeAtPerformanceResult_1");
                OnPropertyChanged("PerformanceImage_1");
            }
        }
        public bool GradeAtPerformanceResult_2
        {
            get { return m_GradeAtPerformanceResult_2; }
            set { m_GradeAtPerformanceResult_2 = value; OnPropertyChanged("GradeAtPerformanceResult_2"); OnPropertyChanged("PerformanceImage_2"); }
        }
        public bool GradeAtPerformanceResult_3
        {
            get { return m_GradeAtPerformanceResult_3; }
            set { m_GradeAtPerformanceResult_3 = value; OnPropertyChanged("GradeAtPerformanceResult_3"); OnPropertyChanged("PerformanceImage_3"); }
        }
        public bool GradeAtPerformanceResult_4
        {
            get { return m_GradeAtPerformanceResult_4; }
            set { m_GradeAtPerformanceResult_4 = value; OnPropertyChanged("GradeAtPerformanceResult_4"); OnPropertyChanged("PerformanceImage_4"); }
        }
        #endregion GradeAtPerformance

        #region Requirement Results
        /// <summary>
        /// The getter dereferences m_CheckList, so reading before the first run throws
        /// NullReferenceException. The setter only re-raises the flag and its icon name, and any
        /// value assigned, true or false, has the same effect.
        /// </summary>
        public bool RPMAtCruiseResult { get { return m_CheckList.mRPM.Result; } set { OnPropertyChanged("RPMAtCruiseResult"); OnPropertyChanged("RPMImage"); } }
        /// <summary>
        /// PerformCalculations never assigns this property, so after a run neither it nor
        /// RPMNominalImage receives a notification; a binding picks up the new value only when it
        /// reads the property again for another reason.
        /// </summary>
        public bool RPMAtNominalResult { get { return m_CheckList.mRPMNominal.Result; } set { OnPropertyChanged("RPMAtNominalResult"); OnPropertyChanged("RPMNominalImage"); } }
        public bool StartResult { get { return m_CheckList.mStart.Result; } set { OnPropertyChanged("StartResult"); OnPropertyChanged("StartImage"); } }
        /// <summary>
        /// This flag and its icon are shown, but AssesMentText does not use them; the overall
        /// rating combines only the start, first-gear, cruise RPM, cruise grade and road terrain
        /// results.
        /// </summary>
        public bool StartInSecondGearResult { get { return m_CheckList.mStartInSecondGear.Result; } set { OnPropertyChanged("StartInSecondGearResult"); OnPropertyChanged("StartInSecondGearImage"); } }
        public bool GradeForCruiseResult { get { return m_CheckList.mGradeCruise.Result; } set { OnPropertyChanged("GradeForCruiseResult"); OnPropertyChanged("GradeForCruiseImage"); } }
        public bool GradeForFirstGearResult { get { return m_CheckList.mGradeFirstGear.Result; } set { OnPropertyChanged("GradeForFirstGearResult"); OnPropertyChanged("GradeForFirstGearImage"); } }
        public bool GradeForRoadTerrainResult { get { return m_CheckList.mGradeRoadTerrain.Result; } set { OnPropertyChanged("GradeForRoadTerrainResult"); OnPropertyChanged("GradeForRoadTerrainImage"); } }
        #endregion Requirement Results

        /// <summary>
        /// Setting one of these values to null, as ResetResult does, raises the same notification
        /// as setting a number.
        /// </summary>
        public double? GradeAtPerformanceCalculated_1 { get { return m_GradeAtPerformanceCalculated_1; } set { m_GradeAtPerformanceCalculated_1 = value; OnPropertyChanged("GradeAtPerformanceCalculated_1"); } }
        public double? GradeAtPerformanceCalculated_2 { get { return m_GradeAtPerformanceCalculated_2; } set { m_GradeAtPerformanceCalculated_2 = value; OnPropertyChanged("GradeAtPerformanceCalculated_2"); } }
        public double? GradeAtPerformanceCalculated_3 { get { return m_GradeAtPerformanceCalculated_3; } set { m_GradeAtPerformanceCalculated_3 = value; OnPropertyChanged("GradeAtPerformanceCalculated_3"); } }
        public double? GradeAtPerformanceCalculated_4 { get { return m_GradeAtPerformanceCalculated_4; } set { m_GradeAtPerformanceCalculated_4 = value; OnPropertyChanged("GradeAtPerformanceCalculated_4"); } }
        public double? RPMCalculated { get { return m_RPMCalculated; } set { m_RPMCalculated = value; OnPropertyChanged("RPMCalculated"); } }
        public double? RPMNominalCalculated { get { return m_RPMNominalCalculated; } set { m_RPMNominalCalculated = value; OnPropertyChanged("RPMNominalCalculated"); } }
        public double? StartabilityCalculated { get { return m_StartabilityCalculated; } set { m_StartabilityCalculated = value; OnPropertyChanged("StartabilityCalculated"); } }
        public double? StartabilityInSecondGearCalculated { get { return m_StartabilityInSecondGearCalculated; } set { m_StartabilityInSecondGearCalculated = value; OnPropertyChanged("StartabilityInSecondGearCalculated"); } }
        public double? GradeForCruiseCalculated { get { return m_GradeForCruiseCalculated; } set { m_GradeForCruiseCalculated = value; OnPropertyChanged("GradeForCruiseCalculated"); } }
        public double? GradeForTopGearCalculated { get { return m_GradeForTopGearCalculated; } set { m_GradeForTopGearCalculated = value; OnPropertyChanged("GradeForTopGearCalculated"); } }
        public double? GradeForGearDownCalculated { get { return m_GradeForGearDownCalculated; } set { m_GradeForGearDownCalculated = value; OnPropertyChanged("GradeForGearDownCalculated"); } }
        public double? GradeForFirstGearCalculated { get { return m_GradeForFirstGearCalculated; } set { m_GradeForFirstGearCalculated = value; OnPropertyChanged("GradeForFirstGearCalculated"); } }
        public double? GradeForRoadTerrainCalculated { get { return m_GradeForRoadTerrainCalculated; } set { m_GradeForRoadTerrainCalculated = value; OnPropertyChanged("GradeForRoadTerrainCalculated"); } }
        /// <summary>
        /// The notification carries the gear number of the road-terrain grade; it is set right
        /// after the road-terrain result in PerformCalculations.
        /// </summary>
        public int GearNumberOfRoadTerrainGradeCalculated { get { return m_GearNumberOfRoadTerrainGradeCalculated; } set { m_GearNumberOfRoadTerrainGradeCalculated = value; OnPropertyChanged("GearNumberOfRoadTerrainGradeCalculated"); } }

        /// <summary>
        /// The Required strings are display text built in PerformCalculations, e.g. "8%, 30 "
        /// followed by the speed unit, or "8%" alone.
        /// </summary>
        public string GradeAtPerformanceRequired_1 { get { return m_GradeAtPerformanceRequired_1; } set { m_GradeAtPerformanceRequired_1 = value; OnPropertyChanged("GradeAtPerformanceRequired_1"); } }
        public string GradeAtPerformanceRequired_2 { get { return m_GradeAtPerformanceRequired_2; } set { m_GradeAtPerformanceRequired_2 = value; OnPropertyChanged("GradeAtPerformanceRequired_2"); } }
        public string GradeAtPerformanceRequired_3 { get { return m_GradeAtPerformanceRequired_3; } set { m_GradeAtPerformanceRequired_3 = value; OnPropertyChanged("GradeAtPerformanceRequired_3"); } }
        public string GradeAtPerformanceRequired_4 { get { return m_GradeAtPerformanceRequired_4; } set { m_GradeAtPerformanceRequired_4 = value; OnPropertyChanged("GradeAtPerformanceRequired_4"); } }
        /// <summary>
        /// The value already has " rpm" appended when PerformCalculations assigns it.
        /// </summary>
        public string EngineRPMRange { get { return m_EngineRPMRange; } set { m_EngineRPMRange = value; OnPropertyChanged("EngineRPMRange"); } }
        public string StartabilityRequired { get { return m_StartabilityRequired; } set { m_StartabilityRequired = value; OnPropertyChanged("StartabilityRequired"); } }
        public string StartabilityInSecondGearRequired { get { return m_StartabilityInSecondGearRequired; } set { m_StartabilityInSecondGearRequired = value; OnPropertyChanged("StartabilityInSecondGearRequired"); } }
        public string GradeForCruiseRequired { get { return m_GradeForCruiseRequired; } set { m_GradeForCruiseRequired = value; OnPropertyChanged("GradeForCruiseRequired"); } }
        public string GradeForFirstGearRequired { get { return m_GradeForFirstGearRequired; } set { m_GradeForFirstGearRequired = value; OnPropertyChanged("GradeForFirstGearRequired"); } }
        public string GradeForRoadTerrainRequired { get { return m_GradeForRoadTerrainRequired; } set { m_GradeForRoadTerrainRequired = value; OnPropertyChanged("GradeForRoadTerrainRequired"); } }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Nothing is calculated here. m_CheckList and m_Calculator stay null until
        /// PerformCalculations runs.
        /// </summary>
        public ChinaAssesment(ListViewModel viewlist)
        {
            // Only the reference is kept. Its GeraingProfilevm and the GearingProfile with Engine
            // and Emission values must be filled before PerformCalculations, which reads them
            // through this field.
            m_Viewlist = viewlist;
        }

        /// <summary>
        /// Perform Assesment based on inputs
        /// </summary>
        public void PerformCalculations()
        {
            // SelectedEngine is set before FindEngineRating so the lookup and the calculator see
            // the same engine.
            m_Viewlist.GeraingProfilevm.GearingProfile.SelectedEngine = m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Value;

            // Declared without a value because FindEngineRating is the only thing that assigns it,
            // through its out parameter.
            Dictionary<double, double> list;

            // The torque is scaled and then rounded to a whole number before being passed as text,
            // e.g. 2000 / 1.356 = 1474.93, which rounds to 1475.
            double HP_Kw = double.Parse(((m_Viewlist.GeraingProfilevm.GearingProfile.Torque / 1.356)).ToString());

            // Math.Round with zero digits rounds midpoints to the even neighbour, e.g. 1474.5
            // becomes 1474 and 1475.5 becomes 1476.
            HP_Kw = Math.Round(HP_Kw, 0);

            // FindEngineRating fills list through an out parameter, and the calculator below
            // depends on it.
            m_Viewlist.FindEngineRating(m_Viewlist.GeraingProfilevm.GearingProfile.Engine.Value, m_Viewlist.GeraingProfilevm.GearingProfile.Emission.Value, m_Viewlist.GeraingProfilevm.GearingProfile.HP.ToString(), HP_Kw.ToString(), out list);

            // The calculator gets the whole profile view model plus the rating dictionary just
            // filled, so both must be current at this point in the sequence.
            m_Calculator = new ChinaGearingCalculator(m_Viewlist.GeraingProfilevm, list);

            // This writes the field directly, so no notification is raised for this reset.
            m_GradeAtPerformanceResult_1 = false;
            // Calculate replaces this instance through its out parameter.
            m_CheckList = new CheckResultList();

            // The calculator fills this table of calculation rows keyed by a double; it is passed
            // straight to SetResultData and is not kept in this class.
            Dictionary<double, List<CalculationData>> mSpeedGearData;
            // From here on, every Result property and image property reads the check list produced
            // by this call.
            m_Calculator.Calculate(out mSpeedGearData, out m_CheckList);
            // Passes the table to the list view model before any property notification below, so
            // that model receives the same run's data as these fields.
            m_Viewlist.SetResultData(mSpeedGearData);

            #region RPM At Cruise Results Calculations
            // Only the calculated value and the range text are stored; the pass flag stays in
            // m_CheckList and is just announced by the assignment two lines down.
            RPMCalculated = m_CheckList.mRPM.Calculated;
            // The range text comes from the calculator, not the check list, and " rpm" is appended
            // for display.
            EngineRPMRange = m_Calculator.EngineRPMRange + " rpm";
            // The assigned value is ignored by the setter. This only raises notifications for the
            // value already in m_CheckList.
            RPMAtCruiseResult = m_CheckList.mRPM.Result;
            #endregion RPM At Cruise Results Calculations

            // The speed unit is appended after Required2 in the performance requirement strings
            // below.
            string speedunit = m_Viewlist.GeraingProfilevm.GearingProfile.SpeedUnit;

            #region Startability Results Calculations
            // Each block below follows the same order: calculated value, then requirement text,
            // then the result assignment that notifies the flag and its icon.
            StartabilityCalculated = m_CheckList.mStart.Calculated;
            // Required1 is shown as a percentage, e.g. 12 becomes "12%".
            StartabilityRequired = m_CheckList.mStart.Required1.ToString() + "%";
            // As with the RPM result, this assignment only tells bindings to re-read StartResult
            // and StartImage from m_CheckList.
            StartResult = m_CheckList.mStart.Result;
            #endregion Startability Results Calculations

            #region StartabilityInSecondGear Results Calculations
            // Second-gear start uses the same calculated/required/result pattern but is not part
            // of the overall assessment.
            StartabilityInSecondGearCalculated = m_CheckList.mStartInSecondGear.Calculated;
            StartabilityInSecondGearRequired = m_CheckList.mStartInSecondGear.Required1.ToString() + "%";
            StartInSecondGearResult = m_CheckList.mStartInSecondGear.Result;
            #endregion StartabilityInSecondGear Results Calculations

            #region GradeForCruise Results Calculations
            GradeForCruiseCalculated = m_CheckList.mGradeCruise.Calculated;
            GradeForCruiseRequired = m_CheckList.mGradeCruise.Required1.ToString() + "%";
            GradeForCruiseResult = m_CheckList.mGradeCruise.Result;
            #endregion GradeForCruise Results Calculations

            #region GradeForTopGear Results Calculations
            // Top-gear and gear-down grades are shown only as calculated values. They have no
            // requirement or result flag here.
            GradeForTopGearCalculated = m_CheckList.mGradeTopGear.Calculated;
            #endregion GradeForTopGear Results Calculations

            #region GradeForGearDown Results Calculations
            // Like the top-gear grade, this stores only a calculated value, with no requirement
            // text or flag.
            GradeForGearDownCalculated = m_CheckList.mGradeGearDown.Calculated;
            #endregion GradeForGearDown Results Calculations

            #region GradeForFirstGear Results Calculations
            // The first-gear flag set here is combined with StartResult in AssesMentText, so both
            // must pass for the start/first-gear criterion.
            GradeForFirstGearCalculated = m_CheckList.mGradeFirstGear.Calculated;
            GradeForFirstGearRequired = m_CheckList.mGradeFirstGear.Required1.ToString() + "%";
            GradeForFirstGearResult = m_CheckList.mGradeFirstGear.Result;
            #endregion GradeForFirstGear Results Calculations

            #region GradeForRoadTerrain Results Calculations
            // The road-terrain check feeds this row and also slot 2 of the performance table on
            // most surfaces below.
            GradeForRoadTerrainCalculated = m_CheckList.mGradeRoadTerrain.Calculated;
            GradeForRoadTerrainRequired = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%";
            GradeForRoadTerrainResult = m_CheckList.mGradeRoadTerrain.Result;
            // This is the gear in which the road-terrain grade was reached, shown next to the
            // grade.
            GearNumberOfRoadTerrainGradeCalculated = m_CheckList.mGradeRoadTerrain.GearNumber;
            #endregion GradeForRoadTerrain Results Calculations

            #region GradeAtPerformance Results Calculations
            // The surface type selects which checks fill the numbered slots; each slot holds a
            // calculated value, a requirement text and a pass flag taken from the same check.
            if (m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Type == RoadSurface.SurfaceType.City)
            {
                // The city share bands are below 20, from 20 up to but not including 50, and 50
                // and above. Only the middle band fills slot 3. Slot 4 is never assigned here.
                if (m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw < 20)
                {
                    // Below 20 only slot 1 is written, so slots 2 and 3 keep any values from a
                    // previous run.
                    GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                    // Format is Required1 as a percent, then Required2 with the speed unit, e.g.
                    // "8%, 30 " plus the unit.
                    GradeAtPerformanceRequired_1 = m_CheckList.mGradeCruise.Required1.ToString() + "%, " + m_CheckList.mGradeCruise.Required2.ToString() + " " + speedunit;
                    GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;
                }
                // Example: a share of 35 falls in this band and fills slots 1 to 3, from the
                // cruise, road-terrain and first performance checks.
                if (m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw >= 20 && m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw < 50)
                {
                    GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                    GradeAtPerformanceRequired_1 = m_CheckList.mGradeCruise.Required1.ToString() + "%, " + m_CheckList.mGradeCruise.Required2.ToString() + " " + speedunit;
                    GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;

                    GradeAtPerformanceCalculated_2 = m_CheckList.mGradeRoadTerrain.Calculated;
                    GradeAtPerformanceRequired_2 = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%, " + m_CheckList.mGradeRoadTerrain.Required2.ToString() + " " + speedunit;
                    GradeAtPerformanceResult_2 = m_CheckList.mGradeRoadTerrain.Result;

                    // Slot 3 comes from mGradeAtPerformance_1, the only place in this class that
                    // reads that check.
                    GradeAtPerformanceCalculated_3 = m_CheckList.mGradeAtPerformance_1.Calculated;
                    GradeAtPerformanceRequired_3 = m_CheckList.mGradeAtPerformance_1.Required1.ToString() + "%, " + m_CheckList.mGradeAtPerformance_1.Required2.ToString() + " " + speedunit;
                    GradeAtPerformanceResult_3 = m_CheckList.mGradeAtPerformance_1.Result;
                }
                // Example: a share of 50 or 80 fills slots 1 and 2 from the same checks as the
                // middle band, and leaves slot 3 as it was.
                if (m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw >= 50)
                {
                    GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                    GradeAtPerformanceRequired_1 = m_CheckList.mGradeCruise.Required1.ToString() + "%, " + m_CheckList.mGradeCruise.Required2.ToString() + " " + speedunit;
                    GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;

                    GradeAtPerformanceCalculated_2 = m_CheckList.mGradeRoadTerrain.Calculated;
                    GradeAtPerformanceRequired_2 = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%, " + m_CheckList.mGradeRoadTerrain.Required2.ToString() + " " + speedunit;
                    GradeAtPerformanceResult_2 = m_CheckList.mGradeRoadTerrain.Result;
                }
            }
            // These are separate ifs, not else-ifs. A surface type other than the four checked
            // leaves every performance slot unchanged.
            if (m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Type == RoadSurface.SurfaceType.OffRoad)
            {
                // The calculated value and the pass flag still come from the cruise check; only
                // the requirement text is blanked.
                GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                // For off-road and highway surfaces, the cruise slot shows no requirement text,
                // only the calculated grade and the result.
                GradeAtPerformanceRequired_1 = "";
                GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;

                GradeAtPerformanceCalculated_2 = m_CheckList.mGradeRoadTerrain.Calculated;
                GradeAtPerformanceRequired_2 = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%, " + m_CheckList.mGradeRoadTerrain.Required2.ToString() + " " + speedunit;
                GradeAtPerformanceResult_2 = m_CheckList.mGradeRoadTerrain.Result;
            }
            // Highway and national road share one branch and fill slots 1 and 2 exactly as
            // off-road does.
            if ((m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Type == RoadSurface.SurfaceType.Highway)
                || (m_Viewlist.GeraingProfilevm.GearingProfile.ApplicationModel.RoadSurface.Type == RoadSurface.SurfaceType.NationalRoad))
            {
                GradeAtPerformanceCalculated_1 = m_CheckList.mGradeCruise.Calculated;
                GradeAtPerformanceRequired_1 = "";
                GradeAtPerformanceResult_1 = m_CheckList.mGradeCruise.Result;

                GradeAtPerformanceCalculated_2 = m_CheckList.mGradeRoadTerrain.Calculated;
                GradeAtPerformanceRequired_2 = m_CheckList.mGradeRoadTerrain.Required1.ToString() + "%, " + m_CheckList.mGradeRoadTerrain.Required2.ToString() + " " + speedunit;
                GradeAtPerformanceResult_2 = m_CheckList.mGradeRoadTerrain.Result;
            }
            #endregion GradeAtPerformance Results Calculations

            // This is raised last because the getter reads all four result flags and recolours
            // AssesmentBrush from them.
            OnPropertyChanged("AssesMentText");
        }
        /// <summary>
        /// Reset Assessment results
        /// </summary>
        public void ResetResult()
        {
            // Only calculated numbers are cleared. The pass flags, the requirement texts,
            // m_CheckList and the assessment text keep the last run's values.
            RPMCalculated = null;

            StartabilityCalculated = null;

            GradeForCruiseCalculated = null;

            GradeForTopGearCalculated = null;

            GradeForGearDownCalculated = null;

            GradeForFirstGearCalculated = null;

            GradeForRoadTerrainCalculated = null;

            GradeAtPerformanceCalculated_1 = null;

            GradeAtPerformanceCalculated_2 = null;

            GradeAtPerformanceCalculated_3 = null;

            GradeAtPerformanceCalculated_4 = null;
        }
        #endregion Methods

        #region Result Visibility
        /// <summary>
        /// The icon paths are relative and are used as given by the binding.
        /// </summary>
        public string GradeForCruiseImage
        {
            // Like the Result property it reads, this getter needs m_CheckList, so a binding that
            // reads it before the first run throws.
            get
            {
                if (GradeForCruiseResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        /// <summary>
        /// Changes together with GradeForFirstGearResult, because that property's setter also
        /// raises this property's name.
        /// </summary>
        public string GradeForFirstGearImage
        {
            get
            {
                if (GradeForFirstGearResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        /// <summary>
        /// Refreshed by the GradeForRoadTerrainResult assignment in PerformCalculations.
        /// </summary>
        public string GradeForRoadTerrainImage
        {
            get
            {
                if (GradeForRoadTerrainResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        /// <summary>
        /// Follows the cruise RPM flag, which the RPM block in PerformCalculations announces
        /// together with this icon.
        /// </summary>
        public string RPMImage
        {
            get
            {
                if (RPMAtCruiseResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        /// <summary>
        /// This reads mRPMNominal, which is not copied into RPMNominalCalculated by
        /// PerformCalculations.
        /// </summary>
        public string RPMNominalImage
        {
            get
            {
                if (RPMAtNominalResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        /// <summary>
        /// Follows StartResult only; the first-gear grade that AssesMentText pairs with it has its
        /// own icon.
        /// </summary>
        public string StartImage
        {
            get
            {
                if (StartResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        /// <summary>
        /// Follows the second-gear start flag, which has no effect on the overall assessment.
        /// </summary>
        public string StartInSecondGearImage
        {
            get
            {
                if (StartInSecondGearResult)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        /// <summary>
        /// This reads a stored flag rather than m_CheckList, so it can be read before any run and
        /// then returns m_Fail, because the flag is false by default.
        /// </summary>
        public string PerformanceImage_1
        {
            get
            {
                if (GradeAtPerformanceResult_1)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        /// <summary>
        /// Shows the slot-2 flag, which city shares below 20 leave unchanged, so it can still show
        /// a previous run's result.
        /// </summary>
        public string PerformanceImage_2
        {
            get
            {
                if (GradeAtPerformanceResult_2)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        /// <summary>
        /// Slot 3 is written only for city surfaces with a share from 20 up to but not including
        /// 50, so on other surfaces this shows whatever the slot held before.
        /// </summary>
        public string PerformanceImage_3
        {
            get
            {
                if (GradeAtPerformanceResult_3)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }
        public string PerformanceImage_4
        {
            get
            {
                if (GradeAtPerformanceResult_4)
                {
                    return m_Pass;
                }
                else
                {
                    return m_Fail;
                }
            }
        }

        /// <summary>
        /// Every assignment raises the notification, whether or not the value changed.
        /// </summary>
        public bool ResultVisible { get { return m_ResultVisible; } set { m_ResultVisible = value; OnPropertyChanged("ResultVisible"); } }


        #endregion Result Visibility

        #region Extra Changes

        /// <summary>
        /// Shown only when the city/highway share is strictly above 20. At exactly 20 it is hidden,
        /// even though the performance bands above treat 20 as the start of the middle band. It
        /// reads the profile on every access and raises no notification of its own.
        /// </summary>
        public bool HighwayGradeVisible
        {
            get
            {
               // Example: a share of 20 returns false and 20.5 returns true; the value is
               // recomputed from the profile on every read.
               if(m_Viewlist.GeraingProfilevm.GearingProfile.PercentCityHw>20)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion Extra Changes
    }
    #region ResultData
    /// <summary>
    /// A plain holder of display strings for one result row. No conversion or validation is done.
    /// </summary>
    public class ResultData
    {
        /// <summary>
        /// All eight values are strings, so any numbers and units are formatted by whoever builds
        /// the row.
        /// </summary>
        public string Velocity { get; set; }
        public string Tolerance { get; set; }
        public string RPM { get; set; }
        public string Torque { get; set; }
        public string RequiredGrade { get; set; }
        public string CalculatedGrade { get; set; }
        public string ResultWithoutTolerance { get; set; }
        public string ResultWithTolerance { get; set; }
        /// <summary>
        /// The parameter order differs from the property order. resWTol comes before resNoTol, and
        /// calculatedGrade comes last, so callers must pass arguments by this position.
        /// </summary>
        public ResultData(string vel, string tol, string rpm, string torque, string grade, string resWTol, string resNoTol, string calculatedGrade)
        {
            // Example: new ResultData("30", "5", "1200", "1500", "8", "Pass", "Fail", "9.2")
            // stores "Pass" in ResultWithTolerance, "Fail" in ResultWithoutTolerance and "9.2" in
            // CalculatedGrade.
            Velocity = vel;
            Tolerance = tol;
            RPM = rpm;
            Torque = torque;
            RequiredGrade = grade;
            ResultWithTolerance = resWTol;
            ResultWithoutTolerance = resNoTol;
            CalculatedGrade = calculatedGrade;
        }
    }
    #endregion ResultData

}
