/*
 * Defines named integer codes for profile questions. Every member has an explicit value, so casts,
 * comparisons and any stored form depend on the number, not on the declaration order. Reordering
 * these lines changes nothing, but changing a value does.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    public enum ProfileQuestion
    {
        /// <summary>
        /// Because NO_PARENT is zero, default(ProfileQuestion) and an unassigned field of this type
        /// both read as NO_PARENT.
        /// </summary>
        NO_PARENT = 0,
        AFTERTREAT_DEVICE = 4,
        APPLICATION_TYPE = 2,
        CC_MAX_SPEED = 11,
        DIESEL_EXHAUST_FLUID = 5,
        ENGINE_DISPLACEMENT = 6,
        ENGINE_TYPE = 1,
        ENGINERATING_TORQUE = 15,
        GAUGE = 19,
        GOVERNOR_RPM = 7,
        GOVERNOR_TYPE = 13,
        GROSS_WEIGHT = 8,
        INTENDED_CRUISESPEED = 18,
        MAX_SPEED = 10,
        OFFROAD_PERCENTAGE = 16,
        ONHIGHWAY_PERCENTAGE = 17,
        PTO_ENABLE = 12,
        RSG_ENABLE = 9,
        SECURITY_ENABLE = 14,
        VEHICLE_OPERATOR = 3,
        /// <summary>
        /// This is the only negative code, so a cast from -1 gives VEHICLE_WEIGHT.
        /// </summary>
        VEHICLE_WEIGHT = -1,
        EPA_2013=24,
        HORSE_POWER = 21,
        POWERTRAIN = 25,
        MAX_VEHICLE_WEIGHT= 26,
        CAB_STYLE = 27,
        SLEEPER = 28,
        TRAILER = 29,
        AUTOMATIC_TRANSMISSION = 30,
        ACCESSORY_POWER_LOST = 31,
        /// <summary>
        /// EMISSION is 36 but is declared before the road classes numbered 32 to 35. No member
        /// takes 20, 22 or 23, so casting one of those gives an unnamed value.
        /// </summary>
        EMISSION = 36,
        ROAD_ClASS_A = 32,
        ROAD_ClASS_B = 33,
        ROAD_ClASS_C = 34,
        ROAD_ClASS_D = 35,
        ADEPT = 37,
        PCC = 38
    }
}
