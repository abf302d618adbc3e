/*
 * Names the engine classes as one enum with no explicit values, so every member's integer is its
 * position in declaration order. Adding a member anywhere but at the end shifts the numbers of all
 * members after it.
 */
namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    public enum EngineClass
    {
        /// <summary>
        /// Isx is 0, so a default or zero-initialised EngineClass reads as Isx, not None.
        /// </summary>
        Isx, Ism, Isl, Isc, Isb, Isx7, Isx119, Isx15, Isx12, Isx12G, IslG, IsbG, Ism7, Isl7, Isl10, Isc7, Isc10, Isb7, Isb10, Isx151, Isx10, //V 8.5.0
        Isc_Enc, Isl_Enc, Isb_Enc, Isx_Apx, Ism_Apx, //V9
        Isx_2013, Isl_2013, Isb_2013, ISX15_2013, Isx12_2013, //V9
        Isb39, Isb59, Isb67, Isc83, Isd67, Isd45, Isf28, Isf38, Isg11, Isg12, Isl89, Isl95, Isz13, Isv, Isl9, //V9.1
        /// <summary>
        /// None is 46, the count of members declared above it, so it is not the default value.
        /// </summary>
        None,
        X15_2017,
        L9_2017,
        B67_2017,
        X15_2017_Efficiency,
        X15_2017_Performance,
        ISBGasPlus,
        X12_2017,
        ISX12N_2018,
        L9N_2018,
        B67N_2018,
        X15_2020,
        X15_2020_Efficiency_EX,
        X15_2020_Efficiency,
        X15_2020_Productivity,
        X15,
        X15_CM2350,
        X15_E6_CM2350,
        isd_e3,
        X15_2021_Efficiency,
        X15_2021_Efficiency_EX,
        X15_2021_Productivity,
        X15_2021_Performance,
        X12_2021,
        L9_2021,
        B67_2021,
        X12_2021_Efficiency_EX,
        // Names part 005 uses.
        X15_Efficiency,
        X15_Performance,
        X12_Easi_Power,
        X12_Low_Displacement,
        X15_Productivity,
        X15_Efficiency_EX,
        QST30_C27_DUAL_FUEL_ECYCLE,
        QST30_C27_DUAL_FUEL,
        QST30_C27_SINGLE_FUEL_ECYCLE,
        QST30_C27_SINGLE_FUEL,
        QSK45_G3_C30_SPECIAL,
        ELEC_EIM_DE0206,
        ELEC_DYNAMIC_POWER_DENSITY,
        ELEC_DYNAMIC_ENCORE_GAS,
        ELEC_GAS_PREMIUM,
        ELEC_MECHANICAL_IN_HD,
        ELEC_DENSITY_GAS_PREMIUM,
        ELEC_APEX,
        ELEC_APEXDELTA_MECH,
        ELEC_ECHO,
        ELEC_ECHODELTA_MECH,
        ELEC_BULLDOG_DEC,
        ELEC_BULLDOG,
        ELEC_BULLDOG_HYBRID,
        ELEC_BULLDOG_DEO,
        X15_EF,
        /// <summary>
        /// Invalid is an ordinary member with its own value, separate from None.
        /// </summary>
        Invalid,
        X15_Perfect_Power_EX,
        X15_Smart_Efficiency
    }
}
