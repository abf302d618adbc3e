/*
 * Metric unit labels, numbered explicitly from 0 to 32, stored as
 * ProfileTemplateStructure.MetricLabel beside the parameter's MetricValue.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Unique identifier of a Profile Answer parameter's metric UOM label.
    /// </summary>
    public enum MetricUnit
    {
        MUT_ANGLE = 0,
        MUT_CC_SPEED_DELTA = 1,
        MUT_CURRENT = 2,
        MUT_DISTANCE = 3,
        MUT_ENGINE_SPEED = 4,
        MUT_FREQUENCY = 5,
        MUT_FREQUENCY_MICROSEC = 6,
        MUT_FREQUENCY_MILLISEC = 7,
        MUT_FREQUENCY_SEC = 8,
        MUT_FUEL_USED = 9,
        MUT_HOURS = 10,
        MUT_MICRO_SEC = 11,
        MUT_MILES = 12,
        MUT_MINUTES = 13,
        MUT_MPG = 14,
        MUT_MPH_PER_SEC = 15,
        /// <summary>
        /// MUT_NONE is 16, sitting in alphabetical position rather than first or last, so a
        /// default-initialised MetricUnit reads MUT_ANGLE and not MUT_NONE.
        /// </summary>
        MUT_NONE = 16,
        MUT_PERCENT = 17,
        MUT_PRESSURE = 18,
        MUT_PRESSURE_BAR = 19,
        MUT_PRESSURE_MPA = 20,
        MUT_PULSES_PER_MILE = 21,
        MUT_RATIO = 22,
        MUT_RPM_PER_SEC = 23,
        MUT_SECONDS = 24,
        MUT_SECONDS_TO_HOURS = 25,
        MUT_TEMPERATURE = 26,
        MUT_TIRE_REV = 27,
        MUT_TORQUE = 28,
        MUT_VDC = 29,
        MUT_VEHICLE_SPEED = 30,
        MUT_VOLUME = 31,
        MUT_WEIGHT = 32,
    }
}
