/*
 * Feature identifiers with explicit hexadecimal values from 0x00 to 0x1A, used as a parameter's
 * FeatureID in ProfileTemplateStructure.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    public enum Feature
    {
        ACCELERATOR_CONTROL = 0x0000,
        ADAPTIVE_CRUISE_CONTROL = 0x0001,
        AFTER_TREATMENT = 0x0002,
        ANTI_TAMPERING_MEASURES = 0x0003,
        CRANKCASE_VENTILATOR_HEATER = 0x0004,
        CRUISE_CONTROL = 0x0005,
        CRUISE_CONTROL_SWITCH = 0x0006,
        DRIVELINE_CONFIGURATION = 0x0007,
        DRIVER_INITIATED_OVERRIDE_RSG = 0x0008,
        DRIVER_REWARD = 0x0009,
        ENGINE_BRAKES = 0x000A,
        ENGINE_PROTECTION = 0x000B,
        FAN_CONTROL = 0x000C,
        GEAR_DOWN_PROTECTION = 0x000D,
        IDLE_SHUTDOWN = 0x000E,
        IDLE_SPEED_CONTROL = 0x000F,
        LOAD_BASED_SPEED_CONTROL = 0x0010,
        OEM_AMBIENT_AIR_TEMPERATURE_SENSOR = 0x0011,
        OTHER_PARAMETERS = 0x0012,
        /// <summary>
        /// FeatureSpec.SetSpecValueStructure tests for PASSWORDS: such parameters, except
        /// Presentation_Feature_Password, export their Password string instead of their numeric
        /// Value.
        /// </summary>
        PASSWORDS = 0x0013,
        PTO = 0x0014,
        ROAD_SPEED_GOVERNOR = 0x0015,
        SMART_ROAD_SPEED_GOVERNOR = 0x0016,
        SWITCHED_MAXIMUM_ENGINE_SPEED = 0x0017,
        TRIP_INFORMATION = 0x0018,
        MAINTENANCE_MONITOR = 0x0019,
        /// <summary>
        /// NONE is 0x1A, one past MAINTENANCE_MONITOR, so a default Feature field reads
        /// ACCELERATOR_CONTROL and not NONE.
        /// </summary>
        NONE = 0x001A,
    }
}
