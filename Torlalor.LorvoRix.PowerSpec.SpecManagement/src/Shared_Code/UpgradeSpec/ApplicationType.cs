/*
 * Vehicle application kinds with fixed integer values from 0 to 18.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    public enum ApplicationType
    {
        // These are for legacy support
        B_TRAIN_DOUBLE = 0,
        /// <summary>
        /// Each value is set explicitly, so a name stays tied to its number even if members are
        /// reordered.
        /// </summary>
        BULK_HAULER = 1,
        DUMP = 2,
        ENGREAD = 3,
        FIRE_TRUCK = 4,
        FLATBED = 5,
        HEAVY_HAULER = 6,
        LESS_THAN_TRUCKLOAD = 7,
        LINE_HAUL_TRUCKLOAD = 8,
        LOGGER = 9,
        MIDRANGE_FLATBED = 10,
        MIXER = 11,
        PICKUP_AND_DELIVERY = 12,
        RECREATIONAL_VEHICLE = 13,
        REFUSE = 14,
        SCHOOL_BUS = 15,
        STEP_VAN = 16,
        TRANSIT_BUS = 17,
        /// <summary>
        /// NONE is 18 rather than 0, so a default-initialised field of this type reads
        /// B_TRAIN_DOUBLE, not NONE.
        /// </summary>
        NONE = 18
    }
}
