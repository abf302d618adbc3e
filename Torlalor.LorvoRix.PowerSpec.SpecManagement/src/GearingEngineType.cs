/*
 * Engine families used for gearing, with None as the first member.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// List of GearingEngineTypes in the power suite.
    /// </summary>
    public enum GearingEngineType
    {
        /// <summary>
        /// None takes the value 0 because no member sets an explicit value; each later member
        /// counts up by one from here, so inserting a member anywhere but the end changes the
        /// numbers of those after it.
        /// </summary>
        None,
        Isx15,
        SmartAdvantage_ISX15,
        Isx12,
        SmartAdvantage_ISX12,
        Isb10_13,
        Isl10_13,
        IsbG,
        IslG,
        Isx12G,
        Ism,
        Isv,
        Isb39,
        Isb59,
        Isb67,
        Isd67,
        Isd45,
        Isc83,
        Isl89,
        Isl95,
        Isg11,
        Isg12,
        Isf28,
        Isf38,
        Isz13,
        X15,
        X15_SmartAdvantage,
        L9,
        B67,
        X15_Efficiency,
        X15_Performance,
        X12,
        ISX12N,
        B67N,
        L9N,
        X12_SmartAdvantage,
        X15_Efficiency_EX,
        X15_Productivity
    };
}
