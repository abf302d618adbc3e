/*
 * Gives the answer choices as codes 0 to 43, assigned in alphabetical order of member name. A code
 * therefore says nothing about the amount a name spells: FIFTEEN is 9 while ONE is 25.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    public enum Selection
    {
        /// <summary>
        /// AUTOMATIC is zero and so is default(Selection), which means an unassigned selection
        /// reads as AUTOMATIC.
        /// </summary>
        AUTOMATIC = 0,
        AUTOMOTIVE = 1,
        BOTH_FUEL_IDLE = 2,
        BOTH_RSG_CRUISE = 3,
        CALCULATE = 4,
        CRUISE_CONTROL = 5,
        DISTANCE = 6,
        DO_NOT_CALCULATE = 7,
        ELEVEN_POINT_NINE = 8,
        FIFTEEN = 9,
        FIFTY = 10,
        FIVE = 11,
        FOUR = 12,
        FUEL = 13,
        FUEL_ECONOMY = 14,
        GREAT_50 = 15,
        GREAT_90 = 16,
        HIRED_DRIVER = 17,
        IDLE_PERCENT = 18,
        KEY_CYCLE_NOTREQUIRED = 19,
        KEY_CYCLE_REQUIRED = 20,
        LESS_10 = 21,
        LESS_50 = 22,
        /// <summary>
        /// NO (23) and YES (42) are neither adjacent nor ordered by meaning, so comparing codes
        /// with &lt; or &gt; tells nothing about the answers.
        /// </summary>
        NO = 23,
        NOTRECOVERY = 24,
        ONE = 25,
        OWNER = 26,
        RECOVERY = 27,
        ROAD_SPEED_GOVERNOR = 28,
        SET_ACCELERATE = 29,
        SET_COAST = 30,
        SINGLE_SPEED = 31,
        THREE = 32,
        TIME = 33,
        TWO = 34,
        TWO_SPEED = 35,
        VARIABLE_SPEED = 36,
        WEIGHT_1 = 37,
        WEIGHT_2 = 38,
        WEIGHT_3 = 39,
        WEIGHT_4 = 40,
        WEIGHT_5 = 41,
        YES = 42,
        /// <summary>
        /// ZERO is 43, so converting it to int does not give the number its name spells. The same
        /// holds for ONE (25), TWO (34) and the other number words.
        /// </summary>
        ZERO = 43
    }
}
