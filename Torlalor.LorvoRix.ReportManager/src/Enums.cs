/*
 * Gathers the report manager's status, format, message and report-type enums, plus an import
 * namespace with a second soot-fill status enum and the Unit codes. Several enums pin explicit
 * numbers so that stored integers map back to the same member. Some names recur across enums with
 * different numbers, so converting between those enums must go by name, not by integer.
 */
#region Using_Directives

using C1.WPF.C1Report;
using C1.WPF.C1Chart;
using Torlalor.LorvoRix.Common.EcmDataManagement;

using Torlalor.LorvoRix.ReportManager.Import;


#endregion

namespace Torlalor.LorvoRix.ReportManager
{
    public enum AFTDPFSootStatus
    {
        Normal = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Severe = 4
    }

    public enum AFTMaintenanceResetStatus
    {
        All = 0,
        Face_Plugging = 1,
        Ash_Load = 2,
        Doser = 3
    }

    public enum PeakSootFillMonitorStatus
    {
        Normal = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Severe = 4
    }

    /// <summary>
    /// Numbering starts at 1, running from PDF at 1 to XML at 4, so a default value of 0 names no
    /// member.
    /// </summary>
    public enum ReportFormatEnum
    {
        PDF = 1,
        Excel,
        Text,
        XML
    }
 
    public enum ReportQueryStatus
    {
        Success,
        Failed,
        No_Data
    }

    public enum ShortReportMessageType
    {
        None,
        AMessage,
        CommonError,
        MismatchedEngineApplication,
        MismatchedTransmissionType,
        RPM_OutofRange,
        RetiredTransmissionType,
        EndurantWeightError,
        NotSupporteEngine,
        ObsoleteTransmission,
        NoRecommendationFound,
        SpecVersionMismatch
    }

    public enum TypesOfEngineData
    {
        ChangeReport,
        Fault,
        Trip,
        SuddenDecel,
        FeatureParameter,
        SnapShotTrip,
        Dataplate,
        FuelEconomy,
        ReportComparison,
        History,
        DutyCycle,
        AfterTreatment
    }

    /// <summary>
    /// Shares names but not numbers with TypesOfEngineData: ChangeReport is 3 here and 0 there, and
    /// Fault is 0 here and 1 there.
    /// </summary>
    public enum TypesOfRoadRelayData
    {
        Fault,
        FeatureParameter,
        Trip,
        ChangeReport,
        SnapShotTrip,
        SuddenDecel
    }
}

namespace Torlalor.LorvoRix.ReportManager.Import
{
    /// <summary>
    /// Same names and values as the outer soot-fill enum; inside Torlalor.LorvoRix.ReportManager
    /// the unqualified name resolves to the outer copy.
    /// </summary>
    public enum PeakSootFillMonitorStatus
    {
        Normal = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Severe = 4
    }

    public enum Unit
    {
        UT_ANGLE = 1,
        UT_CC_SPEED_DELTA,
        UT_CURRENT,
        UT_DISTANCE,
        UT_ENGINE_SPEED,
        UT_FREQUENCY,
        UT_FREQUENCY_MICROSEC,
        UT_FREQUENCY_MILLISEC,
        UT_FREQUENCY_SEC,
        UT_FUEL_USED,
        UT_HOURS,
        UT_MICRO_SEC,
        UT_MILES,
        UT_MINUTES,
        UT_MPG,
        UT_MPH_PER_SEC,
        /// <summary>
        /// The explicit 0 leaves the run untouched: members above run 1 to 16, UT_PERCENT restarts
        /// at 18 so 17 has no name, and after UT_WEIGHT at 33 the last member jumps to 35.
        /// </summary>
        UT_NONE = 0,
        UT_PERCENT = 18,
        UT_PRESSURE,
        UT_PRESSURE_BAR,
        UT_PRESSURE_MPA,
        UT_PULSES_PER_MILE,
        UT_RATIO,
        UT_RPM_PER_SEC,
        UT_SECONDS,
        UT_SECONDS_TO_HOURS,
        UT_TEMPERATURE,
        UT_TIRE_REV,
        UT_TORQUE,
        UT_VDC,
        UT_VEHICLE_SPEED,
        UT_VOLUME,
        UT_WEIGHT,
        UT_FUEL_ECONOMY_GAS = 35
    }
}
