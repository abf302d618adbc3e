/*
 * Result codes for spec manager operations; GetTorquePeakRPM reports through an out parameter of
 * this type.
 */
namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This enum is used to determine the return status of any function performed from SpecManager class before continuing.
    /// </summary>
    public enum SpecManagerReturnCode
    {
        Failed_Deserialize_GearingSpec,
        Failed_Save_Gearing_Spec,
        Failed_Upgrade_Old_GearingSpec,
        Failed_Load_Old_GearingSpec,
        File_Corrupted_Or_NotExist,
        Invalid_CRC,
        Invalid_XML,
        Not_Gearing_Spec,
        Not_Feature_Spec,
        Not_RoadRelay_Spec,
        /// <summary>
        /// Success is not the first member, so its value is 10 and a default-initialised code reads
        /// Failed_Deserialize_GearingSpec; checks must test for Success explicitly rather than for
        /// zero.
        /// </summary>
        Success,
        Version_Not_Support,
        ISC_Not_Support,
        TwentyTen_Engine_Not_Support,  
        Not_Created_In_USCanada_market,
        Not_Created_In_SouthAmerica_market,
        Not_Created_In_SouthAfrica_market,
        Not_Created_In_SouthPcific_market,
        Not_Created_In_Mexico_market,
        Not_Created_In_East_Asia_market,
        Not_FromCurrentApplication,
        Not_CreatedInCurrentMarket,
        ApplicationNotSupportedByEngine,
        Spec_ContainsA18Message,
        Spec_ContainsA19Message,
        Spec_ContainsA24Message,
        Spec_ContainsA25Message,
        Spec_ContainsA3Message,
        NotSupporteEngine,
        ObsoleteTransmission,
        /// <summary>
        /// This member is last, so adding new members after it leaves every earlier value
        /// unchanged.
        /// </summary>
        GDPCalc_Err_Failed_GetRPMList
    }
}
