/*
 * Names rules as consecutive codes 0 through 32 in declaration order. Numbered families, such as
 * the PTO speed limits, give each variant its own member and code.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    public enum Rule
    {
        /// <summary>
        /// As the zero member this is also default(Rule), so an unset Rule reads as this rule
        /// rather than as no rule.
        /// </summary>
        Adaptive_Cruise_Control_Dependency = 0,
        Driver_Reward_FE_1 = 1,
        Driver_Reward_FE_2 = 2,
        Driver_Reward_Idle_1 = 3,
        Driver_Reward_Idle_2 = 4,
        Driver_Reward_Speed_1 = 5,
        Driver_Reward_Speed_2 = 6,
        Engine_Brake_Cruise_Control_Dependency = 7,
        GDP_Heavy_Max = 8,
        GDP_Light_Max = 9,
        Idle_Shutdown_Temp_1 = 10,
        Idle_Shutdown_Temp_2 = 11,
        LBSC_Breakpoints = 12,
        /// <summary>
        /// The five PTO minimum-speed variants take 13 to 17. The remote max and remote min groups
        /// follow at 18 to 22 and 23 to 27.
        /// </summary>
        PTO_Minimum_Speed_1 = 13,
        PTO_Minimum_Speed_2 = 14,
        PTO_Minimum_Speed_3 = 15,
        PTO_Minimum_Speed_4 = 16,
        PTO_Minimum_Speed_5 = 17,
        PTO_Remote_Speed_Max_1 = 18,
        PTO_Remote_Speed_Max_2 = 19,
        PTO_Remote_Speed_Max_3 = 20,
        PTO_Remote_Speed_Max_4 = 21,
        PTO_Remote_Speed_Max_5 = 22,
        PTO_Remote_Speed_Min_1 = 23,
        PTO_Remote_Speed_Min_2 = 24,
        PTO_Remote_Speed_Min_3 = 25,
        PTO_Remote_Speed_Min_4 = 26,
        PTO_Remote_Speed_Min_5 = 27,
        PTO_Resume_Speed_Max = 28,
        PTO_Set_Resume_Speed_Max = 29,
        PTO_Set_Speed_Max = 30,
        Transmission_Ratio = 31,
        /// <summary>
        /// At 32 this is the highest code, so casting a larger integer gives an unnamed value.
        /// </summary>
        Trip_MPH_Overspeed = 32
    }
}
