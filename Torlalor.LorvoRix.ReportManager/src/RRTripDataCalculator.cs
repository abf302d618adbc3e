/*
 * Combines the trip records of several RoadRelay drivers into fleet-wide figures and turns each
 * requested figure into a labelled, unit-tagged display value. The caller first hands over the
 * per-driver trip dictionaries with InitRRTripData, then runs GetDriversCombinedData to fill the
 * shared running totals and per-driver lists, and only then asks GetTripValue or
 * GetCalculatedValue for single system names. Most numeric outputs are built as small
 * space-separated reverse polish expressions and evaluated by ReversePolishNotationCalculator,
 * which also fixes the number of decimals. Labels come from the resource manager and unit labels
 * from the unit conversion manager, chosen by the English or metric setting read when the object
 * is built.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    #region Using Directivies

    using System;
    using System.Windows;
    using System.Data.SqlServerCe;
    using System.Collections.Generic;
    using Torlalor.LorvoRix.Common.EcmDataManagement;
    using Torlalor.LorvoRix.Common.Logging;
    using Torlalor.LorvoRix.Common.UnitConversionManager;
    using System.Data;
    using System.Resources;
    using Torlalor.LorvoRix.Common;
    using Microsoft.Win32;
    #endregion Using Directivies

    // handles the calculations for the RR settings on the summary and individual driver page
    #region RRTripCalculations

    /// <summary>
    /// This class serves to calculate all the non-exact displayed driving characteristics
    /// on the summary and individual driver pages
    /// </summary>
    [CatchException()]
    public class RRTripDataCalculator
    {

        #region Private Members

        // keeps track of which RoadRelay driver trips have been calculated
        private List<SystemName> m_CalculatedRRTripNameList = new List<SystemName>();

        // used to store the RoadRelay driver trips data
        private List<object> m_DriversTrips = new List<object>();

        // trip dictionary handed in for the current calculation
        private Dictionary<SystemName, TripStructure> m_RRTripDictionary;

        // used to state whether or not the displayed units are English or Metric
        private bool m_IsEnglish;

        // keeps track of if the roadrelay file being decoded is of the new format
        private bool m_IsRoadRelay5 = false;

        // resource manager to get the description of systems
        private ResourceManager m_ResourceManager;

        // total distance is inclusive of all trips for all drivers
        private double m_TotalDistance = 0;

        // total fuel is inclusive of all trips for all drivers
        private double m_TotalFuel = 0;

        // inclusive of all trip driving distances for all drivers
        private double m_TotalDrivingDistance = 0;

        // inclusive of all trip driving fuel for all drivers
        private double m_TotalDrivingFuel = 0;

        // inclusive of all trip top gear distances for all drivers
        private double m_TotalTopGearDistance = 0;

        // inclusive of all trip top gear fuel for all drivers
        private double m_TotalTopGearFuel = 0;

        // inclusive of all gear down distances for all drivers
        private double m_TotalGearDownDistance = 0;

        // inclusive of all gear down fuel for all drivers
        private double m_TotalGearDownFuel = 0;

        // inclusive of all cruise distances for all drivers
        private double m_TotalCruiseDistance = 0;

        // inclusive of all cruise fuel for all drivers
        private double m_TotalCruiseFuel = 0;

        // inclusive of all sweet spot distances for all drivers
        private double m_TotalSweetSpotDistance = 0;

        // inclusive of all sweet spot fuel for all drivers
        private double m_TotalSweetSpotFuel = 0;

        // inclusive of all Road Speed Governor distances for all drivers
        private double m_TotalRSGDistance = 0;

        // inclusive of all RSG fuel for all drivers
        private double m_TotalRSGFuel = 0;

        // inclusive of all idle fuel for all drivers
        private double m_TotalIdleFuel = 0;

        // inclusive of all idle time for all drivers
        private double m_TotalIdleTime = 0;

        // inclusive of all moving nonmoving Pto Fuel for all drivers
        private double m_TotalMovingNonMovingPTOFuel = 0;

        // inclusive of all moving nonmoving Pto Time for all drivers
        private double m_TotalMovingNonMovingPTOTime = 0;

        // inclusive of all trip times for all drivers
        private double m_AllDriversTotalTripTime = 0;

        // inclusive of all driving time for all drivers
        private double m_AllDriversTripDrivingTime = 0;

        // inclusive of all engine brake time for all drivers
        private double m_TotalEngineBrakeTime = 0;

        // inclusive of all pto time for all drivers
        private double m_TotalPTOTime = 0;

        // inclusive of all sweet spot time for all drivers
        private double m_TotalSweetSpotTime = 0;

        // inclusive of all Road Speed Governor time for all drivers
        private double m_TotalRSGTime = 0;

        // inclusive of all fan on time for all drivers if so equipped
        private double m_TotalFanOntime = 0;

        // stores the overall max VSS
        private double m_TotalMaxVehSpeed = 0;

        // stores timestamp to go with the overall max VSS
        private double m_TotalTimeStampMaxVehSpeed = 0;

        // stores Engine speed to go with the overall max VSS
        private double m_TotalEngineSpeedMaxVehSpeed = 0;

        // stores the overall Max Engine Speed
        private double m_TotalMaxEngineSpeed = 0;

        // stores timestamp to go with the overall Max Engine Speed
        private double m_TotalTimeStampMaxEngineSpeed = 0;

        // stores vehicle speed to go with the overall Max Engine Speed
        private double m_TotalVehSpeedMaxEngineSpeed = 0;

        // inclusive of all coasts out of gear for all drivers
        private double m_TotalCoastsOutOfGear = 0;

        // total SD count for all drivers
        private double m_TotalSDCount = 0;

        // total average engine load for all drivers
        private double m_TotalAvgEngineLoad = 0;

        // total service brake for all drivers
        private double m_TotalServiceBrakes = 0;

        // inclusive of all idle shutdowns for all drivers
        private double m_TotalIdleShutdowns = 0;

        // inclusive of all idle overrides for all drivers
        private double m_TotalIdleShutdownOverrides = 0;

        // inclusive of all hot shutdowns for all drivers
        private double m_TotalHotShutdownCount = 0;

        // inclusive of all warm up violation for all drivers
        private double m_TotalWarmUpViolationCount = 0;

        // total load factor during driving for all drivers
        private double m_TotalDrivingAvgLoadFactor = 0;

        // total engine speed during driving for all drivers
        private double m_TotalDrivingAvgEngineSpeed = 0;

        // total engine power during driving for all drivers
        private double m_TotalDrivingAvgEnginePower = 0;

        // total Vehicle Overpseed1 distance for all drivers
        private double m_TotalVehOverspeed1Distance = 0;

        // total Vehicle Overspeed1 fuel for all drivers
        private double m_TotalVehOverspeed1Fuel = 0;

        // total Vehicle Overspeed1 time for all drivers
        private double m_TotalVehOverspeed1Time = 0;

        // total Vehicle Overspeed2 distance for all drivers
        private double m_TotalVehOverspeed2Distance = 0;

        // total Vehicle Overpeed2 fuel for all drivers
        private double m_TotalVehOverspeed2Fuel = 0;

        // total Vehicle Overspeed2 time for all drivers
        private double m_TotalVehOverspeed2Time = 0;

        // latitude at the overall max vehicle speed
        private double m_MaxVehSpeedLat = 0;

        // longitude at the overall max vehicle speed
        private double m_MaxVehSpeedLong = 0;

        // latitude at the overall max engine speed
        private double m_MaxEngineSpeedLat = 0;

        // longitude at the overall max engine speed
        private double m_MaxEngineSpeedLong = 0;

        // stores seocond/hours of all trips for each driver
        private List<double> m_VehicleTripTime = new List<double>();

        // stores seocond/hours of all driving trips for each driver
        private List<double> m_VehicleDrivingTime = new List<double>();

        // store individual average load factor
        private List<double> m_AvgLoadFactor = new List<double>();

        // store individual driving average load factor
        private List<double> m_DrivingAvgLoadFactor = new List<double>();

        // store individual driving average engin espeed
        private List<double> m_DrivingAvgEngineSpeed = new List<double>();

        // store individual driving average power
        private List<double> m_DrivingAvgPower = new List<double>();

        // stores individual avg vehicle speed
        private List<double> m_AvgVehicleSpeedDriver = new List<double>();
        #endregion Private Members

        #region Constructor

        /// <summary>
        /// parameterized constructor for RoadRelay report generation
        /// </summary>
        public RRTripDataCalculator()
        {
            // gets all the mandatory roadrelay trip parameters
            foreach (SystemName actualRRTripParameter in ReportManager.Instance.CalculatedRRTripParameterList)
            {
                // The names are copied one by one into this instance's own list, so only the names
                // present at construction are computed by GetTripValue; anything added to the
                // manager's list later is not picked up.
                m_CalculatedRRTripNameList.Add(actualRRTripParameter);
            }
            // The bool is copied, so the choice between English and metric labels is fixed for the
            // life of this instance even if the manager's display setting changes afterwards.
            m_IsEnglish = ReportManager.Instance.DisplayEnglishUnits;
            // Display labels are looked up here either by the SystemName text or, for a few values
            // such as the RSG and overspeed economies, by a fixed resource key.
            m_ResourceManager = ReportManager.Instance.ResourceFile;
        }
        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Sets the trips of all drivers and the RoadRelay format
        /// </summary>
        public void InitRRTripData(List<object> driverTrips, bool isRR5)
        {
            // The list is stored by reference, not copied. Each element must be a
            // Dictionary<SystemName, TripStructure> for one driver, because GetDriversCombinedData
            // and ReversePolishNotationCalculator cast elements to that type. This method clears
            // neither the totals nor the per-driver lists.
            m_DriversTrips = driverTrips;
            // The flag is passed along to RoadRelayManager.ConvertSecondToRTC when the timestamps
            // of the maximum speeds are turned into dates.
            m_IsRoadRelay5 = isRR5;
        }

        /// <summary>
        /// Gets the calculated trip value of the given system name
        /// </summary>
        public string GetTripValue(Dictionary<SystemName, TripStructure> tripDictionary, SystemName sysName, int index, out TripValue tripValue)
        {
            // The out value must be assigned on every path, the exception path included, so it
            // starts at the default and is replaced only when GetCalculatedValue assigns a result.
            tripValue = default(TripValue);
            try
            {
                m_RRTripDictionary = tripDictionary;
                // Names outside the list built by the constructor are skipped silently: tripValue
                // stays at its default and the method still returns an empty string.
                if (m_CalculatedRRTripNameList.Contains(sysName))
                {
                    // The result travels only through tripValue. The string returned by
                    // GetCalculatedValue is always empty and is discarded here.
                    GetCalculatedValue(sysName, out tripValue, index);
                }
            }
            catch (Exception ex)
            {
                // Any failure during the calculation is logged with the exception message and the
                // method that threw, and is not rethrown. Examples are a missing dictionary key, a
                // malformed expression, or per-driver lists shorter than the driver count.
                LoggingManager.Logger.Log(LoggingLevels.Error, "From RRTripCalculator.cs: GetTripValue() caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                // Both paths return an empty string, so the return value cannot show success. A
                // default tripValue is what tells the caller that nothing was produced, whether
                // because of a failure or an unsupported name.
                return "";
            }
            return "";
        }

        /// <summary>
        /// Calculates the summary value of the given system name over all drivers
        /// </summary>
        public string GetCalculatedValue(SystemName sysName, out TripValue tripValue, int index)
        {
            string expression;
            string percentExpression;
            string unit;
            string result;
            string description = string.Empty;
            // Total trip time is turned into text with two decimals once, up front, because the
            // time-percentage expressions below embed it as a token. For example, 12345.678 s
            // becomes "12345.68". This runs on every call, even for names that never use it.
            string totalTripTime = ReversePolishNotationCalculator(string.Format("{0}", m_AllDriversTotalTripTime), 2, index);
            // A name that no case below handles keeps this default, and the method still returns
            // an empty string.
            tripValue = default(TripValue);

            // total distance
            if (sysName == SystemName.TripDistance)
            {
                // The label comes from converting 0 in the direction that matches the display
                // setting; only UnitLabel is read, so the numeric result of that conversion is
                // irrelevant. The distance value itself is not converted here.
                unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Distance, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Distance, 0).UnitLabel;
                expression = string.Format("{0}", m_TotalDistance);
                // A lone number is a valid expression: it is pushed and popped unchanged, and
                // precision 0 rounds it to a whole number, so 1234.6 is shown as "1235".
                result = ReversePolishNotationCalculator(expression, 0, index);
                tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
            }

            // times
            if (sysName == SystemName.DrivingTime || sysName == SystemName.EngineBrakeTime)
            {
                // The label assigned here is overwritten through the out parameter of
                // ConvertDataToTime in both branches below.
                unit = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Hours, 0).UnitLabel;
                if (sysName == SystemName.DrivingTime)
                {
                    // Driving time is rounded to whole seconds with Math.Round's default
                    // half-to-even rule before being formatted as time text, so 3598.5 s becomes
                    // 3598 s. Engine brake time in the other branch is passed unrounded.
                    result = UnitConversionManager.Instance.ConvertDataToTime(Math.Round(m_AllDriversTripDrivingTime), ConvertTimeType.ConvertSecondsToTime, out unit);
                }
                else
                {
                    result = UnitConversionManager.Instance.ConvertDataToTime(m_TotalEngineBrakeTime, ConvertTimeType.ConvertSecondsToTime, out unit);
                }
                // The time text and the unit label both come from ConvertDataToTime; these values
                // never go through ReversePolishNotationCalculator.
                tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
            }

            // percentages of distance
            if (sysName == SystemName.PercentTopGearDistance || sysName == SystemName.PercentGearDownDistance || sysName == SystemName.PercentCruiseDistance
                || sysName == SystemName.PercentSweetSpotDistance || sysName == SystemName.PercentRSGDistance
                || sysName == SystemName.PercentVehicleOverspeed1Distance || sysName == SystemName.PercentVehicleOverspeed2Distance)
            {
                // All distance shares use the percent label, picked in the same display-dependent
                // way as the other unit labels.
                unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;
                switch (sysName)
                {
                    case SystemName.PercentTopGearDistance:
                        // Each distance share is 100 * (part / total) in postfix form. With 450
                        // top-gear distance out of 600 total, the stack holds 100, 450 and 600;
                        // "/" gives 0.75, "*" gives 75, and one decimal shows "75.0". A zero total
                        // yields 0 instead of an error.
                        expression = string.Format("100 {0} {1} / *", m_TotalTopGearDistance, m_TotalDistance);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentGearDownDistance:
                        expression = string.Format("100 {0} {1} / *", m_TotalGearDownDistance, m_TotalDistance);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentCruiseDistance:
                        expression = string.Format("100 {0} {1} / *", m_TotalCruiseDistance, m_TotalDistance);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentSweetSpotDistance:
                        expression = string.Format("100 {0} {1} / *", m_TotalSweetSpotDistance, m_TotalDistance);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentRSGDistance:
                        expression = string.Format("100 {0} {1} / *", m_TotalRSGDistance, m_TotalDistance);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        // RSG reads its label through a fixed resource key rather than the enum
                        // name, unlike the neighbouring cases.
                        tripValue = new TripValue(m_ResourceManager.GetString("Percentage_RSG_Distance"), result, unit);
                        break;
                    case SystemName.PercentVehicleOverspeed1Distance:
                        // Both overspeed shares are measured against total driving distance rather
                        // than total trip distance, so their denominator excludes distance that
                        // was not counted as driving.
                        expression = string.Format("100 {0} {1} / *", m_TotalVehOverspeed1Distance, m_TotalDrivingDistance);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentVehicleOverspeed2Distance:
                        expression = string.Format("100 {0} {1} / *", m_TotalVehOverspeed2Distance, m_TotalDrivingDistance);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                }
            }

            // percentages of time
            if (sysName == SystemName.PercentIdleTime || sysName == SystemName.PercentPTOTime || sysName == SystemName.PercentSweetSpotTime
                || sysName == SystemName.PercentRSGTime || sysName == SystemName.PercentFanOnTime
                || sysName == SystemName.PercentVehicleOverspeed1Time || sysName == SystemName.PercentVehicleOverspeed2Time)
            {
                // All time shares use the percent label. Most divide by the two-decimal
                // totalTripTime text; the overspeed ones divide by total driving time.
                unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;
                switch (sysName)
                {
                    case SystemName.PercentIdleTime:
                        // For example, 900 s of idle time over a total of "3600.00" gives 100 *
                        // 0.25, shown as "25.0". A zero total trip time makes the division return
                        // 0.
                        expression = string.Format("100 {0} {1} / *", m_TotalIdleTime, totalTripTime);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentPTOTime:
                        // PTO time is first turned into a text token and then spliced into the
                        // percentage expression. The result equals formatting the number straight
                        // into the expression.
                        expression = string.Format("{0}", m_TotalPTOTime);
                        percentExpression = string.Format("100 {0} {1} / *", expression, totalTripTime);
                        result = ReversePolishNotationCalculator(percentExpression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentSweetSpotTime:
                        // Sweet-spot and RSG time shares follow the same 100 * part / total
                        // pattern, with the same two-decimal trip-time divisor as idle time.
                        expression = string.Format("100 {0} {1} / *", m_TotalSweetSpotTime, totalTripTime);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentRSGTime:
                        expression = string.Format("100 {0} {1} / *", m_TotalRSGTime, totalTripTime);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentFanOnTime:
                        // This expression multiplies the fan-on time by 3600 before dividing: 100 *
                        // (fan * 3600) / trip. The fan-on time is taken to be in hours and the trip
                        // time in seconds.
                        expression = string.Format("100 {0} 3600 * {1} / *", m_TotalFanOntime, totalTripTime);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentVehicleOverspeed1Time:
                        // Overspeed time shares divide by the unrounded total driving time, not by
                        // total trip time. This matches the overspeed distance shares above, which
                        // use driving distance.
                        expression = string.Format("100 {0} {1} / *", m_TotalVehOverspeed1Time, m_AllDriversTripDrivingTime);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PercentVehicleOverspeed2Time:
                        expression = string.Format("100 {0} {1} / *", m_TotalVehOverspeed2Time, m_AllDriversTripDrivingTime);
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                }
            }

            // averages weighted by the trip and driving time of each driver
            if (sysName == SystemName.AverageVehicleSpeed || sysName == SystemName.AverageDrivingPower || sysName == SystemName.AverageLoadFactor
                || sysName == SystemName.DrivingAverageLoadFactor || sysName == SystemName.DrivingAverageEngineSpeed || sysName == SystemName.DrivingAveragePower)
            {
                // Each figure is a weighted mean of per-driver values, where a driver's weight is
                // its share of the total time. The loop reads the lists filled by
                // GetDriversCombinedData at the same index as m_DriversTrips.
                double avgVehicleSpeed = 0;
                double avgLoadFactor = 0;
                double drivingAvgLoadFactor = 0;
                double drivingAvgEngineSpeed = 0;
                double drivingAvgPower = 0;
                // The per-driver lists must hold at least as many entries as m_DriversTrips. If
                // GetDriversCombinedData has not run, indexing them throws, and GetTripValue logs
                // the failure.
                for (int driver = 0; driver < m_DriversTrips.Count; driver++)
                {
                    // Speed and overall load factor are weighted by whole trip time. For example,
                    // speeds of 50 and 60 over trip times of 3600 s and 7200 s give 50 * 1/3 + 60
                    // * 2/3 = 56.67, shown as "57".
                    avgVehicleSpeed += m_AvgVehicleSpeedDriver[driver] * (m_VehicleTripTime[driver] / m_AllDriversTotalTripTime);
                    avgLoadFactor += m_AvgLoadFactor[driver] * (m_VehicleTripTime[driver] / m_AllDriversTotalTripTime);
                    // The three driving figures are weighted by driving time only. This is plain
                    // double division, so a zero total time yields non-finite values instead of
                    // the 0 that ReversePolishNotationCalculator gives for division by zero.
                    drivingAvgLoadFactor += m_DrivingAvgLoadFactor[driver] * (m_VehicleDrivingTime[driver] / m_AllDriversTripDrivingTime);
                    drivingAvgEngineSpeed += m_DrivingAvgEngineSpeed[driver] * (m_VehicleDrivingTime[driver] / m_AllDriversTripDrivingTime);
                    drivingAvgPower += m_DrivingAvgPower[driver] * (m_VehicleDrivingTime[driver] / m_AllDriversTripDrivingTime);
                }
                // All five weighted sums are computed for every name in this group, but only the
                // requested one is formatted; each is shown with no decimals.
                switch (sysName)
                {
                    case SystemName.AverageVehicleSpeed:
                        // Average speed is shown with the vehicle-speed label for the current unit
                        // setting; the number itself is not converted here.
                        unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
                        expression = string.Format("{0}", avgVehicleSpeed);
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.AverageLoadFactor:
                        // Load factor values are labelled as percentages. The two load-factor
                        // cases differ only in which weighted sum they format.
                        unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;
                        expression = string.Format("{0}", avgLoadFactor);
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.DrivingAverageLoadFactor:
                        unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Percent, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Percent, 0).UnitLabel;
                        expression = string.Format("{0}", drivingAvgLoadFactor);
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.DrivingAverageEngineSpeed:
                        unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
                        expression = string.Format("{0}", drivingAvgEngineSpeed);
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.AverageDrivingPower:
                        // The power label is fixed text and does not follow the English or metric
                        // setting.
                        unit = "hp";
                        expression = string.Format("{0}", drivingAvgPower);
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                }
            }

            // fuel economies and fuel rates
            if (sysName == SystemName.FuelEconomy || sysName == SystemName.DrivingFuelEconomy || sysName == SystemName.TopGearFuelEconomy
                || sysName == SystemName.GearDownFuelEconomy || sysName == SystemName.CruiseFuelEconomy || sysName == SystemName.SweetSpotFuelEconomy
                || sysName == SystemName.RSGFuelEconomy || sysName == SystemName.IdleFuelRate || sysName == SystemName.PTOFuelRate
                || sysName == SystemName.VehicleOverspeed1FuelEconomy || sysName == SystemName.VehicleOverspeed2FuelEconomy)
            {
                // The economy label is the default for this group. The two fuel-rate cases below
                // replace it with a per-hour label.
                unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Mpg, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Mpg, 0).UnitLabel;
                switch (sysName)
                {
                    case SystemName.FuelEconomy:
                        // Only this case rounds total fuel to one decimal before dividing; the
                        // other economies use the raw totals. For example, 1000 distance over
                        // 162.46 fuel becomes 1000 / 162.5 = 6.1538, shown as "6.15".
                        expression = string.Format("{0} {1} /", m_TotalDistance, Math.Round(m_TotalFuel, 1));
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.DrivingFuelEconomy:
                        // A zero fuel total gives "0.00" rather than an error, because
                        // ReversePolishNotationCalculator maps division by zero to 0.
                        expression = string.Format("{0} {1} /", m_TotalDrivingDistance, m_TotalDrivingFuel);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.TopGearFuelEconomy:
                        expression = string.Format("{0} {1} /", m_TotalTopGearDistance, m_TotalTopGearFuel);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.GearDownFuelEconomy:
                        expression = string.Format("{0} {1} /", m_TotalGearDownDistance, m_TotalGearDownFuel);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.CruiseFuelEconomy:
                        expression = string.Format("{0} {1} /", m_TotalCruiseDistance, m_TotalCruiseFuel);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.SweetSpotFuelEconomy:
                        expression = string.Format("{0} {1} /", m_TotalSweetSpotDistance, m_TotalSweetSpotFuel);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.RSGFuelEconomy:
                        expression = string.Format("{0} {1} /", m_TotalRSGDistance, m_TotalRSGFuel);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString("RSG_Fuel_Economy"), result, unit);
                        break;
                    case SystemName.IdleFuelRate:
                        // Idle seconds are turned into hours before dividing, which gives fuel per
                        // hour. For example, 5 units of fuel over 7200 s is 5 / 2, shown as
                        // "2.50".
                        unit = m_IsEnglish ? "gal/hr" : "L/hr";
                        expression = string.Format("{0} {1} /", m_TotalIdleFuel, m_TotalIdleTime / 3600);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.PTOFuelRate:
                        unit = m_IsEnglish ? "gal/hr" : "L/hr";
                        // The PTO rate uses the fuel and time that GetDriversCombinedData summed
                        // over both moving and non-moving PTO, with the time converted from
                        // seconds to hours.
                        expression = string.Format("{0} {1} /", m_TotalMovingNonMovingPTOFuel, m_TotalMovingNonMovingPTOTime / 3600);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.VehicleOverspeed1FuelEconomy:
                        expression = string.Format("{0} {1} /", m_TotalVehOverspeed1Distance, m_TotalVehOverspeed1Fuel);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        // Both overspeed economies take their labels from fixed resource keys
                        // instead of the enum names.
                        tripValue = new TripValue(m_ResourceManager.GetString("RR_Vehicle_OverSpeed1_Fuel_Economy"), result, unit);
                        break;
                    case SystemName.VehicleOverspeed2FuelEconomy:
                        expression = string.Format("{0} {1} /", m_TotalVehOverspeed2Distance, m_TotalVehOverspeed2Fuel);
                        result = ReversePolishNotationCalculator(expression, 2, index);
                        tripValue = new TripValue(m_ResourceManager.GetString("RR_Vehicle_OverSpeed2_Fuel_Economy"), result, unit);
                        break;
                }
            }

            // counts
            if (sysName == SystemName.ServiceBrakeActuationsPerDistance || sysName == SystemName.SDCount || sysName == SystemName.NumberOfDrivers
                || sysName == SystemName.CoastsOutOfGear || sysName == SystemName.IdleShutdowns || sysName == SystemName.IdleShutdownOverrides
                || sysName == SystemName.HotShutdowns || sysName == SystemName.WarmUpViolations)
            {
                // Counts carry no unit label. The distance word is kept in description instead and
                // is only used by the brake case.
                unit = "";
                // description starts empty, so this yields " mi" or " km". Every case except the
                // service brake one replaces it with its own resource label.
                description = m_IsEnglish ? " mi" : description + " km";
                switch (sysName)
                {
                    case SystemName.NumberOfDrivers:
                        description = m_ResourceManager.GetString(sysName.ToString());
                        // The driver count is the number of trip entries handed to InitRRTripData
                        // and does not go through expression evaluation.
                        tripValue = new TripValue(description, m_DriversTrips.Count.ToString(), "");
                        break;
                    case SystemName.CoastsOutOfGear:
                        expression = string.Format("{0}", m_TotalCoastsOutOfGear);
                        description = m_ResourceManager.GetString(sysName.ToString());
                        // Counts are summed as doubles in GetDriversCombinedData and shown here
                        // with no decimals.
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(description, result, unit);
                        break;
                    case SystemName.SDCount:
                        expression = string.Format("{0}", m_TotalSDCount);
                        description = m_ResourceManager.GetString(sysName.ToString());
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(description, result, unit);
                        break;
                    case SystemName.ServiceBrakeActuationsPerDistance:
                        // This computes brake actuations per thousand distance units as brakes /
                        // (distance / 1000): 150 actuations over 30000 gives 150 / 30 = "5". With
                        // zero distance, the inner division gives 0 and the outer division by 0
                        // also gives 0.
                        expression = string.Format("{0} {1} 1000 / /", m_TotalServiceBrakes, m_TotalDistance);
                        // The " mi" or " km" suffix held in description is appended to the
                        // resource label, so the rate names its distance unit.
                        description = m_ResourceManager.GetString("ServiceBrakeActuationsPer1000") + description;
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(description, result, unit);
                        break;
                    case SystemName.IdleShutdowns:
                        expression = string.Format("{0}", m_TotalIdleShutdowns);
                        description = m_ResourceManager.GetString(sysName.ToString());
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(description, result, unit);
                        break;
                    case SystemName.IdleShutdownOverrides:
                        expression = string.Format("{0}", m_TotalIdleShutdownOverrides);
                        description = m_ResourceManager.GetString(sysName.ToString());
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(description, result, unit);
                        break;
                    case SystemName.HotShutdowns:
                        expression = string.Format("{0}", m_TotalHotShutdownCount);
                        description = m_ResourceManager.GetString(sysName.ToString());
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(description, result, unit);
                        break;
                    case SystemName.WarmUpViolations:
                        expression = string.Format("{0}", m_TotalWarmUpViolationCount);
                        description = m_ResourceManager.GetString(sysName.ToString());
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(description, result, unit);
                        break;
                }
            }

            // maximum speeds with their time stamps and locations
            if (sysName == SystemName.MaxVehicleSpeedTimeStamp || sysName == SystemName.MaxEngineSpeedTimeStamp || sysName == SystemName.MaxVehicleSpeedLocation
                || sysName == SystemName.MaxEngineSpeedLocation || sysName == SystemName.MaxVehicleSpeed || sysName == SystemName.EngineSpeedAtMaxVehicleSpeed
                || sysName == SystemName.MaxEngineSpeed || sysName == SystemName.VehicleSpeedAtMaxEngineSpeed)
            {
                // The timestamp cases report this format text as their unit; the location and
                // speed cases below replace it.
                unit = "mm/dd/yyyy hh:mm:ss";
                DateTime timeStamp;
                string latitude;
                string longitude;
                switch (sysName)
                {
                    case SystemName.MaxVehicleSpeedTimeStamp:
                        // The stored timestamp is a double count of seconds, truncated to whole
                        // seconds by the cast. The RoadRelay format flag set in InitRRTripData is
                        // passed along with it.
                        timeStamp = RoadRelayManager.ConvertSecondToRTC((long)m_TotalTimeStampMaxVehSpeed, m_IsRoadRelay5);
                        timeStamp = timeStamp.ToLocalTime();
                        // The date is rendered by DateTime.ToString() in the current culture's
                        // default format.
                        result = string.Format("{0}", timeStamp.ToString());
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.MaxEngineSpeedTimeStamp:
                        timeStamp = RoadRelayManager.ConvertSecondToRTC((long)m_TotalTimeStampMaxEngineSpeed, m_IsRoadRelay5);
                        timeStamp = timeStamp.ToLocalTime();
                        result = string.Format("{0}", timeStamp.ToString());
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.MaxVehicleSpeedLocation:
                        unit = "lat/long";
                        // ConvertDegreeToGPS turns the stored coordinates into two strings, which
                        // are then joined with a line break so latitude and longitude appear one
                        // above the other.
                        ReportManager.Instance.ConvertDegreeToGPS(m_MaxVehSpeedLat, m_MaxVehSpeedLong, out latitude, out longitude);
                        result = latitude + Environment.NewLine + longitude;
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.MaxEngineSpeedLocation:
                        unit = "lat/long";
                        ReportManager.Instance.ConvertDegreeToGPS(m_MaxEngineSpeedLat, m_MaxEngineSpeedLong, out latitude, out longitude);
                        result = latitude + Environment.NewLine + longitude;
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.MaxVehicleSpeed:
                        unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
                        expression = string.Format("{0}", m_TotalMaxVehSpeed);
                        // Maximum vehicle speed keeps one decimal, while the engine speeds below
                        // are shown as whole numbers.
                        result = ReversePolishNotationCalculator(expression, 1, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.EngineSpeedAtMaxVehicleSpeed:
                        unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
                        // Math.Round uses round-half-to-even by default, so 2500.5 becomes 2500
                        // before the zero-decimal formatting.
                        expression = string.Format("{0}", Math.Round(m_TotalEngineSpeedMaxVehSpeed));
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.MaxEngineSpeed:
                        unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.EngineSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.EngineSpeed, 0).UnitLabel;
                        expression = string.Format("{0}", Math.Round(m_TotalMaxEngineSpeed));
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                    case SystemName.VehicleSpeedAtMaxEngineSpeed:
                        unit = m_IsEnglish ? UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VehicleSpeed, 0).UnitLabel : UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VehicleSpeed, 0).UnitLabel;
                        // Vehicle speed at maximum engine speed is not pre-rounded; only the
                        // zero-decimal format rounds it.
                        expression = string.Format("{0}", m_TotalVehSpeedMaxEngineSpeed);
                        result = ReversePolishNotationCalculator(expression, 0, index);
                        tripValue = new TripValue(m_ResourceManager.GetString(sysName.ToString()), result, unit);
                        break;
                }
            }

            // Always empty; callers read the result from tripValue.
            return string.Empty;
        }

        /// <summary>
        /// Builds the percentage expression of an individual driver for the summary page
        /// </summary>
        public string GetIndividualDriverDataOnSummaryPage(double param1, double param2, bool isFuelParameter)
        {
            // Returns an expression, not a number; the caller evaluates it with
            // ReversePolishNotationCalculator. Non-fuel inputs are rounded to two decimals.
            int precision = 2;
            if (isFuelParameter)
            {
                precision = 1;
            }
            // Both inputs are rounded with midpoints going away from zero. For example, fuel
            // values 12.34 and 50 give "100 12.3 50 / *", which evaluates to 24.6.
            return string.Format("100 {0} {1} / *", Math.Round(param1, precision, MidpointRounding.AwayFromZero), Math.Round(param2, precision, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Evaluates an expression in reverse polish notation; tokens starting with @ are
        /// system names looked up in the trips of the driver at the given index
        /// </summary>
        public string ReversePolishNotationCalculator(string param, int precision, int index)
        {
            // Operands and intermediate results share one stack of boxed doubles. Each operator
            // pops two entries and pushes one, so a well-formed expression ends with exactly one
            // entry.
            Stack<object> stack = new Stack<object>();
            // Holds the last successful parameter lookup of this call. A failed lookup reuses it,
            // and before any success it is default(TripStructure).
            TripStructure tripStructure = default(TripStructure);
            double result = 0;
            char[] operators = new char[] { '+', '-', '*', '/' };
            foreach (string token in param.Split(' '))
            {
                // A token containing @ names a trip parameter by the numeric value of its
                // SystemName, read from the dictionary of the driver at index.
                if (token.Contains("@"))
                {
                    // The number is parsed outside the try block, so a malformed parameter token
                    // throws FormatException to the caller instead of being swallowed.
                    SystemName tokenSysName = (SystemName)Convert.ToInt32(token.TrimStart('@'));
                    try
                    {
                        // The lookup fails on an index beyond the driver list, an element that is
                        // not a dictionary, or a missing key. The catch below swallows every one
                        // of these.
                        tripStructure = ((Dictionary<SystemName, TripStructure>)m_DriversTrips[index])[tokenSysName];
                    }
                    catch
                    {
                        // the last known value is used when the parameter is not available
                    }
                    // After a failed lookup, the pushed value belongs to whichever parameter was
                    // last found, which may not be the one this token names.
                    stack.Push(tripStructure.Value);
                }
                else if (token.IndexOfAny(operators) == -1)
                {
                    // Any token without an operator character is read as a number using the
                    // current culture's format rules.
                    stack.Push(Convert.ToDouble(token));
                }
                else
                {
                    // Fewer than two operands means the expression is malformed. The
                    // FormatException is caught and logged by GetTripValue's handler when the call
                    // comes through it.
                    if (stack.Count < 2)
                    {
                        throw new FormatException();
                    }
                    // The right operand is popped first, so "a b -" computes a - b and "a b /"
                    // computes a / b.
                    double right = (double)stack.Pop();
                    double left = (double)stack.Pop();
                    switch (token)
                    {
                        case "+":
                            result = left + right;
                            break;
                        case "-":
                            result = left - right;
                            break;
                        case "*":
                            result = left * right;
                            break;
                        case "/":
                            // Division by zero yields 0 rather than infinity, so percentages,
                            // economies and rates with an empty total display as zero.
                            if (right == 0)
                            {
                                result = 0;
                            }
                            else
                            {
                                result = left / right;
                            }
                            break;
                    }
                    // The result is pushed back so that a later operator can use it, as the "*" in
                    // "100 a b / *" uses the quotient.
                    stack.Push(result);
                }
            }
            // Leftover operands, as in "1 2", also mark the expression as malformed.
            if (stack.Count == 1)
            {
                result = (double)stack.Pop();
            }
            else
            {
                throw new FormatException();
            }
            // precision sets the number of fixed-point decimals: 75 at precision 1 becomes "75.0",
            // and at precision 2 it becomes "75.00".
            string format = string.Format("F{0}", precision);
            return result.ToString(format);
        }

        /// <summary>
        /// Totals the trip data of all drivers
        /// </summary>
        public void GetDriversCombinedData()
        {
            // Totals are only added to, never reset here, and the per-driver lists are appended
            // to. Run this once for each set of trips handed to InitRRTripData, before asking for
            // any value.
            for (int driver = 0; driver < m_DriversTrips.Count; driver++)
            {
                // Every key read below must exist in each driver's dictionary. A missing key
                // throws KeyNotFoundException, which this method does not catch.
                Dictionary<SystemName, TripStructure> trip = (Dictionary<SystemName, TripStructure>)m_DriversTrips[driver];

                // Distance is kept in a local variable because it also feeds this driver's average
                // speed below.
                double distance = trip[SystemName.TripDistance].Value;
                m_TotalDistance += distance;
                m_TotalFuel += trip[SystemName.TripFuelUsed].Value;
                m_TotalDrivingDistance += trip[SystemName.DrivingDistance].Value;
                m_TotalDrivingFuel += trip[SystemName.DrivingFuelUsed].Value;
                m_TotalTopGearDistance += trip[SystemName.TopGearDistance].Value;
                m_TotalTopGearFuel += trip[SystemName.TopGearFuelUsed].Value;
                m_TotalGearDownDistance += trip[SystemName.GearDownDistance].Value;
                m_TotalGearDownFuel += trip[SystemName.GearDownFuelUsed].Value;
                m_TotalCruiseDistance += trip[SystemName.CruiseDistance].Value;
                m_TotalCruiseFuel += trip[SystemName.CruiseFuelUsed].Value;
                m_TotalSweetSpotDistance += trip[SystemName.SweetSpotDistance].Value;
                m_TotalSweetSpotFuel += trip[SystemName.SweetSpotFuelUsed].Value;
                m_TotalRSGDistance += trip[SystemName.RoadSpeedGovernorDistance].Value;
                m_TotalRSGFuel += trip[SystemName.RoadSpeedGovernorFuelUsed].Value;
                m_TotalIdleFuel += trip[SystemName.IdleFuelUsed].Value;
                m_TotalIdleTime += trip[SystemName.IdleTime].Value;
                // Moving and non-moving PTO are combined into one fuel total and one time total
                // for the PTO fuel rate.
                m_TotalMovingNonMovingPTOFuel += trip[SystemName.MovingPTOFuelUsed].Value + trip[SystemName.NonMovingPTOFuelUsed].Value;
                m_TotalMovingNonMovingPTOTime += trip[SystemName.MovingPTOTime].Value + trip[SystemName.NonMovingPTOTime].Value;

                // A driver's trip time is the sum of driving, idle and both PTO times. It weights
                // the trip-time averages, and its total over all drivers is the divisor for the
                // time percentages.
                double tripTime = trip[SystemName.DrivingTime].Value + trip[SystemName.IdleTime].Value + trip[SystemName.MovingPTOTime].Value + trip[SystemName.NonMovingPTOTime].Value;
                m_AllDriversTotalTripTime += tripTime;
                m_VehicleTripTime.Add(tripTime);
                // Average speed is distance per hour, since tripTime is in seconds: 120 distance
                // over 7200 s gives 120 / 2 = 60. A zero trip time gives a non-finite value,
                // because this is plain double division.
                m_AvgVehicleSpeedDriver.Add(distance / (tripTime / 3600));

                double drivingTime = trip[SystemName.DrivingTime].Value;
                m_AllDriversTripDrivingTime += drivingTime;
                // The per-driver lists grow in step, one entry per driver in the order of
                // m_DriversTrips. GetCalculatedValue relies on this when it indexes them together.
                m_VehicleDrivingTime.Add(drivingTime);

                double avgEngineLoad = trip[SystemName.AverageEngineLoad].Value;
                m_TotalAvgEngineLoad += avgEngineLoad;
                // The per-driver load, engine speed and power values stored here feed the
                // time-weighted averages in GetCalculatedValue.
                m_AvgLoadFactor.Add(avgEngineLoad);

                double drivingAvgLoadFactor = trip[SystemName.DrivingAverageLoadFactor].Value;
                m_TotalDrivingAvgLoadFactor += drivingAvgLoadFactor;
                m_DrivingAvgLoadFactor.Add(drivingAvgLoadFactor);

                double drivingAvgEngineSpeed = trip[SystemName.DrivingAverageEngineSpeed].Value;
                m_TotalDrivingAvgEngineSpeed += drivingAvgEngineSpeed;
                m_DrivingAvgEngineSpeed.Add(drivingAvgEngineSpeed);

                double drivingAvgPower = trip[SystemName.DrivingAveragePower].Value;
                m_TotalDrivingAvgEnginePower += drivingAvgPower;
                m_DrivingAvgPower.Add(drivingAvgPower);

                m_TotalEngineBrakeTime += trip[SystemName.EngineBrakeTime].Value;
                // This total is the numerator of the PTO time percentage.
                m_TotalPTOTime += trip[SystemName.MovingPTOTime].Value + trip[SystemName.NonMovingPTOTime].Value;
                m_TotalSweetSpotTime += trip[SystemName.SweetSpotTime].Value;
                m_TotalRSGTime += trip[SystemName.RoadSpeedGovernorTime].Value;
                m_TotalFanOntime += trip[SystemName.FanOnTime].Value;

                double maxVehicleSpeed = trip[SystemName.MaxVehicleSpeed].Value;
                // Because the test is >=, a tie lets the later driver's timestamp, location and
                // engine speed replace the earlier ones. The companion values always come from the
                // same trip as the stored maximum.
                if (maxVehicleSpeed >= m_TotalMaxVehSpeed)
                {
                    m_TotalMaxVehSpeed = maxVehicleSpeed;
                    m_TotalTimeStampMaxVehSpeed = trip[SystemName.MaxVehicleSpeedTimeStamp].Value;
                    m_MaxVehSpeedLat = trip[SystemName.MaxVehicleSpeedLatitude].Value;
                    m_MaxVehSpeedLong = trip[SystemName.MaxVehicleSpeedLongitude].Value;
                    m_TotalEngineSpeedMaxVehSpeed = trip[SystemName.EngineSpeedAtMaxVehicleSpeed].Value;
                }

                double maxEngineSpeed = trip[SystemName.MaxEngineSpeed].Value;
                // The engine-speed maximum is tracked separately, so its timestamp and location
                // can come from a different driver than the vehicle-speed maximum.
                if (maxEngineSpeed >= m_TotalMaxEngineSpeed)
                {
                    m_TotalMaxEngineSpeed = maxEngineSpeed;
                    m_TotalTimeStampMaxEngineSpeed = trip[SystemName.MaxEngineSpeedTimeStamp].Value;
                    m_MaxEngineSpeedLat = trip[SystemName.MaxEngineSpeedLatitude].Value;
                    m_MaxEngineSpeedLong = trip[SystemName.MaxEngineSpeedLongitude].Value;
                    m_TotalVehSpeedMaxEngineSpeed = trip[SystemName.VehicleSpeedAtMaxEngineSpeed].Value;
                }

                // Event counts and overspeed figures are plain sums over all drivers. The
                // overspeed distance, fuel and time totals feed the overspeed shares and economies
                // in GetCalculatedValue.
                m_TotalCoastsOutOfGear += trip[SystemName.CoastsOutOfGear].Value;
                m_TotalSDCount += trip[SystemName.SDCount].Value;
                m_TotalServiceBrakes += trip[SystemName.ServiceBrakeActuations].Value;
                m_TotalIdleShutdowns += trip[SystemName.IdleShutdowns].Value;
                m_TotalIdleShutdownOverrides += trip[SystemName.IdleShutdownOverrides].Value;
                m_TotalHotShutdownCount += trip[SystemName.HotShutdowns].Value;
                m_TotalWarmUpViolationCount += trip[SystemName.WarmUpViolations].Value;
                m_TotalVehOverspeed1Distance += trip[SystemName.VehicleOverspeed1Distance].Value;
                m_TotalVehOverspeed1Fuel += trip[SystemName.VehicleOverspeed1FuelUsed].Value;
                m_TotalVehOverspeed1Time += trip[SystemName.VehicleOverspeed1Time].Value;
                m_TotalVehOverspeed2Distance += trip[SystemName.VehicleOverspeed2Distance].Value;
                m_TotalVehOverspeed2Fuel += trip[SystemName.VehicleOverspeed2FuelUsed].Value;
                m_TotalVehOverspeed2Time += trip[SystemName.VehicleOverspeed2Time].Value;
            }
        }
        #endregion Public Methods
    }
    #endregion RRTripCalculations
}
