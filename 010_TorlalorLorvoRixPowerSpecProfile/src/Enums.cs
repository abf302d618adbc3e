using System;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    /// <summary>
    /// None is zero, so an uninitialised or default ProfileType reads as None.
    /// </summary>
    public enum ProfileType
    {
        None,
        Engine,
        Gearing
    }

    /// <summary>
    /// Enumeration of the engine types supported by the E-Profile.
    /// </summary>
    public enum EngineType
    {
        /// <summary>
        /// Isx is value 0, so default(EngineType) and an unassigned field read as Isx, not None.
        /// </summary>
        Isx,
        Ism,
        Isl,
        Isc,
        Isb,
        Isx15,
        Isx12,
        Isl10_13,
        IslG,
        Isc10,
        Isb10_13,
        Isx12G,
        china_isb39,
        china_isb59,
        china_isd67,
        china_isd45,
        china_isc83,
        china_isl89,
        china_isl95,
        china_isl89_E5,
        china_isd_E5,
        china_isg11,
        china_isg12,
        china_isf28,
        china_isf38,
        mexico_isx15_E5,
        IsbG,
        Isv,
        Isf28,
        Isf38,
        SmartAdvantage_ISX12,
        SmartAdvantage_ISX15,
        /// <summary>
        /// None sits mid-list with value 32, so a check for "no engine" must compare against None
        /// and not against zero.
        /// </summary>
        None,
        Isb67,
        Isl9,
        Isg12,
        china_isz13,
        X15,
        SmartAdvantage_X15,
        L9,
        B67,
        X15_Efficiency,
        X15_Performance,
        china_isb67,
        ISBGasPlus,
        X12,
        ISX12N,
        L9N,
        B67N,
        SmartAdvantage_X12,
        X15_Productivity,
        X15_Efficiency_EX,
        isd_e3,
        X12_Efficiency_EX,
        Unknown,
        EngineUnknown = Unknown,
        Torlalor15L,
        Torlalor13L,
        Torlalor1832,
        Torlalor1850,
        Torlalor1850CV,
        Boosted15L,
        Boosted15L_EPG,
    }

    /// <summary>
    /// Enumeration for Selection type
    /// </summary>
    public enum Selection
    {
        Automotive,
        CarHauler,
        Classic,
        Conventional,
        DayCab,
        ElevenHundred,
        ElevenLiter,
        EnclosedVan,
        EPA2010,
        EPA2013,
        Fifteen,
        FifteenLiter,
        FourFiftyFiveToFiveHundred,
        Flatbed,
        GreaterOrEqualToFifteenFifty,
        GreaterThanFifty,
        GreaterThanFiveHundred,
        GreaterThanFourFifty,
        GreaterThanNineHundred,
        GreaterThanNinety,
        GreaterThanSixHundred,
        RaisedRoof,
        HiredDriver,
        Integrated,
        LessOrEqualToFourFifty,
        LessOrEqualToNineHundred,
        LessOrEqualToTwenty,
        LessOrEqualToSixHundred,
        LessThanFifteenFifty,
        LessThanFifty,
        LessThanTen,
        MidRoof,
        ModernFront,
        NinetyToFifty,
        No,
        Owner,
        Seven,
        Tank,
        TenToFifty,
        TwelveHundred,
        VeryAeroDynamic,
        Variable,
        Yes,
        Twenty
    }

    /// <summary>
    /// Enumeration for Gauge
    /// </summary>
    public enum Gauge
    {
        FuelEconomy,
        Balance,
        Performance,
        MaxFuelEconomy,
        MaxPerformance,
        EPA2010
    }

    /// <summary>
    /// Enumeration for Unit Of Measure
    /// </summary>
    public enum ProfileUOM
    {
        English,
        Metric
    }

    /// <summary>
    /// Enumeration for PowerTrain
    /// </summary>
    public enum PowerTrain
    { 
        LessThanTruckload,
        LineHaulTruckload,
        Flatbed
    }

    /// <summary>
    /// Enumeration for Quetion ID
    /// </summary>
    public enum QuestionId
    {
        None,
        Engine,
        Application,
        Operator,
        Aftertreatment,
        DEF,
        Displacement,
        GovernedSpeed,
        GVW,
        LimitMaxVehicleSpeed,
        MaxVehicleSpeedAcceleratol,
        MaxVehicleSpeedCruiseControl,
        PTO,
        GovernerAcc,
        EnableSecurity,
        MaxPeakTorque,
        OffRoadTime,
        OnHighway,
        CruiseSpeed,
        EngineGauge,
        Gauge,
        HoursePower,
        TorquePeakSpeed,
        EPA_Gearing,
        EPA_Engine,
        PowerTrain,
        MaxVehicleWeight,
        Cab_Style,
        Sleeper,
        Trailer,
        Automatic_Transmission,
        Accessory_Power_Lost,
        RoadClass_A,
        RoadClass_B,
        RoadClass_C,
        RoadClass_D,
        Emission,
        Adept_Usage,
        Predictive_Cruise_Control,
        RoadClass,
        Driveline_Configuration,
        Equip_GPS,
        IsForEV,
        EX_Usage,
        GradeLevel,
        TorlalorControl,
        AppWeight,
        PitchRatio,
        EmissionLevel
    }

    /// <summary>
    /// Enumeration for Gearing Engine Class
    /// </summary>
    public enum GearingEngineClass
    {
        None,
        ISX,
        ISX12,
        ISX15,
        ISX12G,
        ISX15_2013_F1,
        ISL,
        ISL2010,
        ISLG,
        ISL2013,
        ISC2010,
        ISB,
        ISX15_2010_F1,
        ISX15_F2_F3,
        ISX15_2013_F1_Automatic,
        ISX15_2010_F1_Automatic,
        ISX15_F2_F3_Automatic,
        ISX12_Automatic,
        ISL_Automatic,
        ISB_Automatic,
        ISX12G_Automatic,
        ISLG_Automatic,
        ISX15_2013_F1_Smart,
        ISX15_2013_F2_F3_Smart,
        ISX15_04_07,
        ISX15_04_07_Automatic,
        ISX15_Euro_4_5,
        ISX15_Euro_4_5_Automatic,
        ISX12_Smart,
        ISB_Euro_5_6,
        ISB_Euro_5_6_Automatic,
        ISV5,
        ISV5_Automatic,
        ISM_Euro_4_5,
        ISM_Euro_4_5_Automatic,
        ISM_04_07,
        ISM_04_07_Automatic,
        ISBG,
        ISBG_Automatic,
        X15_2017_Eff,
        X15_2017_Eff_Automatic,
        X15_2017_Perf,
        X15_2017_Perf_Automatic,
        L9,
        L9_Automatic,
        B67,
        B67_Automatic,
        X15_2017_Eff_Smart,
        X15_2017_Eff_Endurant,
        X12_2017,
        X12_2017_Automatic,
        ISX12N,
        ISX12N_Automatic,
        B67N,
        B67N_Automatic,
        L9N,
        L9N_Automatic,
        X12_2017_Smart,
        X12_2017_Endurant,
        ISD_E6,
        X15_2020_Perf,
        X15_2020_Eff,
        X15_2020_Prod,
        X12_2020,
        X15_Productivity_Efficiency_Hardware,
        X15_Productivity_Performance_Hardware,
        X15_2020_Eff_Automatic,
        ISX15_EPA_13,
        ISX15_EPA_13_EPG,
        ISX15_EPA_13_Integrator,
        ISX15_EPA_13_TCAMT,
        ISX15_EPA_13_TCEPG,
        ISX15_EPA_04_07,
        ISX15_EPA_04_07_TCAMT,
        ISX15_Euro_04_05,
        ISX15_Euro_04_05_TCAMT,
        ISX12_EPA_13,
        ISX12_EPA_13_Integrator,
        ISX12_EPA_13_TCAMT,
        ISX12_G_Gov,
        ISX12_G_Gov_TCAMT,
        ISX12N_TCAMT,
        ISB_10_13,
        ISB_10_13_TCAMT,
        ISB_Euro_05_06,
        ISB_Euro_05_06_TCAMT,
        ISB_G,
        ISB_G_TCAMT,
        ISL_10_13,
        ISL_10_13_TCAMT,
        ISL_G_Gov,
        ISL_G_Gov_TCAMT,
        ISM_EPA_04_07,
        ISM_EPA_04_07_TCAMT,
        ISM_EuroIV_V,
        ISM_EuroIV_V_TCAMT,
        ISV5_TCAMT,
        L9_2017,
        L9_TCAMT_2017,
        L9N_TCAMT,
        B67_2017,
        B67_TCAMT_2017,
        B67N_TCAMT,
        X12_2017_Integrator,
        X12_2017_TCAMT,
        X15_2017_Efficiency,
        X15_2017_Efficiency_Endurant,
        X15_2017_Efficiency_TCAMT,
        X15_2017_Performance,
        X15_2017_Performance_TCAMT,
        X15_2017_SmartAdvantage,
        X15_2020_Efficiency,
        X15_2020_Efficiency_ManualGearbox,
        X15_2020_Performance,
        X15_2020_Prod_Hardware_Eff,
        X15_2020_Prod_Hardware_Perf,
        Other
    }


    /// <summary>
    /// Enumeration of the Gearing categories.
    /// </summary>
    public enum GearingCategory
    {
        VOCSTRAIGHT,
        VOCTRACTOR,
        HVH,
        LNH,
        None,
        RH,
        HVH_LNH,
        HVH_RH,
        LineHaul,
        LineHaulTruckLoad,
        Vocational,
        ConstructionRigid,
        LNH_H,
        LVH,
        LVH_H,
        LVH_L9_VOC_9sp_HL,
        LVH_L9_VOC_9sp_LL,
        CLASS8_LINEHAUL,
        CLASS8_REGIONALHAUL,
        HighwayClass7,
        HighwayClass8,
        RegionalClass7,
        RegionalClass8,
        HeavyOnOffHighway
    }

    /// <summary>
    /// Enumeration for Torque
    /// </summary>
    public enum Torque
    {
        GearingTorqueIsxLT1650,
        GearingTorqueIsx1650,
        GearingTorqueIsx1,
        GearingTorqueIsx2
    }

    /// <summary>
    /// Enumeration for Governed Speed
    /// </summary>
    public enum GovernedSpeed
    {
        GearingGovernedSpeed1,
        GearingGovernedSpeed2,
        GearingGovernedSpeed3
    }

    /// <summary>
    /// Enumeration for Weight Type
    /// </summary>
    [Flags]
    public enum WeightType
    {
        /// <summary>
        /// New members need a bit not yet used. The next free bit is 0x00008000.
        /// </summary>
        WeightUnder33000 = 0x00000001,
        Weight33001To50000 = 0x00000002,
        WeightUnder50001 = 0x00000004,
        WeightOver50000 = 0x00000008,
        WeightUnder65001 = 0x00000010,
        Weight65001To80000 = 0x00000020,
        WeightOver80000 = 0x00000040,
        WeightUnder66001 = 0x00000080,
        WeightOver66000 = 0x00000100,
        Weight65001To85000 = 0x00000200,
        Weight85001To110000 = 0x00000400,
        Weight110001To140000 = 0x00000800,
        WeightOver85000 = 0x00001000,
        WeightOver110000 = 0x00002000,
        WeightOver140000 = 0x00004000
    }

    /// <summary>
    /// Enumeration for Weight Type For 5.3
    /// </summary>
    [Flags]
    public enum WeightTypeFor5_2And5_3
    {
        /// <summary>
        /// For example, WeightUnder10 | Weight10To25 = 0x3, and HasFlag(Weight10To25) is true for
        /// it.
        /// </summary>
        WeightUnder10 = 0x00000001,
        Weight10To25 = 0x00000002,
        Weight10To30 = 0x00000004,
        Weight25To40 = 0x00000008,
        WeightUnder30 = 0x00000010,
        Weight30To40 = 0x00000020,
        Weight30To50 = 0x00000040,
        Weight40To50 = 0x00000080,
        Weight40To65 = 0x00000100,
        WeightOver50 = 0x00000200,
        Weight50To65 = 0x00000400,
        WeightOver65 = 0x00000800,
        Weight65To80 = 0x00001000,
        WeightOver80 = 0x00002000,
        Weight80To110 = 0x00004000,
        Weight110To140 = 0x00008000,
        WeightOver140 = 0x00010000,
        /// <summary>
        /// Weight50To66 takes the next free bit, 0x20000, even though it is listed out of range
        /// order. The next free bit is 0x40000.
        /// </summary>
        Weight50To66 = 0x00020000
    }
}
