/*
 * Lists the unit kinds as an enum whose members take consecutive integers from zero, in
 * declaration order.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Enumeration containing the names of the unit types supported by PowerSpec.
    /// </summary>
    public enum Unit
    {
        /// <summary>
        /// Only this member has an explicit value, so UT_NONE is 16 and UT_WEIGHT is 32.
        /// </summary>
        UT_ANGLE = 0,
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
        /// Because UT_NONE is not zero, a default Unit is UT_ANGLE.
        /// </summary>
        UT_NONE,
        UT_PERCENT,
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
        /// <summary>
        /// Inserting or reordering members changes the numbers of later ones, which affects any
        /// stored numeric values.
        /// </summary>
        UT_WEIGHT
    }
}
