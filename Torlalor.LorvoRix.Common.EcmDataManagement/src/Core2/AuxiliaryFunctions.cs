/*
 * Reconciles ECM parameter definitions when a calibration carries newer TIS versions of a feature.
 * AuxiliaryFunction1 edits the Library's tables in several ways. ChangeTisId points older-named
 * parameters at a newer TIS id. ChangeDependency and RemoveDependency rewrite their Dependency
 * entries to the newer switches. Base-class Disable helpers turn off whichever version is not
 * used, and several trim selection lists are cut down to tool options read through
 * EcmManager.Instance. AuxiliaryFunction2, 3 and 4 then move values between paired old and new
 * parameters through CopyValues, each pair gated by the same Library.IsTisSupported check that
 * AuxiliaryFunction1 uses. All state lives in Library and the EcmManager singleton; the class
 * keeps none of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torlalor.LorvoRix.Common.EcmDataManagement.Core2;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Core2
{
    /// <summary>
    /// Auxiliary functions that reconcile parameters of different TIS versions.
    /// </summary>
    public class AuxiliaryFunctions : AuxiliaryFunctionsBaseClass
    {
        /// <summary>
        /// TIS ids that are tested with Library.IsTisSupported and written into
        /// Library.TisIdDictionary by ChangeTisId. Where a feature has several versions,
        /// AuxiliaryFunction1 mostly tests them in an if/else chain, so only one branch applies.
        /// AuxiliaryFunction2 to 4 test each version on its own, so when two versions of one
        /// feature are both supported, both copy blocks run and the later one decides the old
        /// parameter's values.
        /// </summary>
        private const short DRIVER_REWARD_2_TIS = 4812;
        private const short DRIVER_REWARD_1_TIS = 12;
        private const short LOAD_BASED_SPEED_CONTROL_1_TIS = 117;
        private const short LOAD_BASED_SPEED_CONTROL_2_TIS = 4789;
        private const short LOAD_BASED_SPEED_CONTROL_3_TIS = 5050;
        private const short IDLE_SHUTDOWN_VER_3_TIS = 4936;
        private const short IDLE_SHUTDOWN_VER_2_TIS = 4629;
        private const short IDLE_SHUTDOWN_VER_1_TIS = 119;
        private const short IDLE_SHUTDOWN_PTO_VER_1_TIS = 4524;
        private const short IDLE_SHUTDOWN_PTO_VER_2_TIS = 4937;
        private const short IDLE_SHUTDOWN_TEMPERATURE_VER_1_TIS = 4523;
        private const short IDLE_SHUTDOWN_TEMPERATURE_VER_2_TIS = 4940;
        private const short REAR_AXLE_RATIO_SWITCH_VER_1_TIS = 101;
        private const short REAR_AXLE_RATIO_SWITCH_VER_2_TIS = 4958;
        private const short TRIP_INFORMATION_BASE_EXTENSION_1_TIS = 4638;
        private const short Trip_Information_Gas_Vehicle_TIS = 4733;
        /// <summary>
        /// Trip_Information_Gas_Cruise_Control and Trip_Information_Gas_RSG hold the same value.
        /// The RSG and cruise-control trip blocks in AuxiliaryFunction1 are therefore gated by one
        /// and the same support check and run together or not at all.
        /// </summary>
        private const short Trip_Information_Gas_Cruise_Control = 4730;
        private const short Trip_Information_Gas_RSG = 4730;
        /// <summary>
        /// AuxiliaryFunction1 tests the three anti-tamper versions newest first.
        /// VSS_Anti_Tamper_Sensitivity is tested separately after that chain and can replace the
        /// sensitivity TIS id set by the version 2 branch.
        /// </summary>
        private const short VSS_ANTI_TAMPER_VERSION_1 = 99;
        private const short VSS_ANTI_TAMPER_VERSION_2 = 4947;
        private const short VSS_ANTI_TAMPER_VERSION_3 = 5038;
        private const short VSS_Anti_Tamper_Sensitivity = 5037;
        private const short TRANSMISSION_SETUP_VERSION_1 = 80;
        private const short TRANSMISSION_SETUP_VERSION_2 = 5136;
        private const short POWER_TRAIN_PROTECTION_VER_1 = 115;
        private const short POWER_TRAIN_PROTECTION_VER_2 = 4948;
        private const short POWER_TRAIN_PROTECTION_VER_3 = 5039;
        private const short Trip_Information_Gas_Base_TIS = 4728;
        private const short POWERSPEC_TIS = 4501;
        /// <summary>
        /// These three are used only together: when none of them is supported, AuxiliaryFunction1
        /// sets the two GHG password records to OperationTypes.None.
        /// </summary>
        private const short ECM_Multi_Level_Security2 = 4492;
        private const short ECM_Multi_Level_Security3 = 4473;
        private const short ECM_Multi_Level_Security4 = 4927;
        private const short Idle_Shutdown_Parking_Brake_Switch_Interaction_Ver1_TIS = 4693;
        private const short Idle_Shutdown_Parking_Brake_Switch_Interaction_Ver2_TIS = 4938;
        private const short Parking_Brake_Switch_Enable_TIS = 4794;
        private const short Engine_Control_TIS = 17;
        private const short OTIS_Engine_TIS = 4826;
        private const short Customer_Information_Ver2 = 5069;         //TIS is added to Dash 5, 6, 9 and 10 ECM, SAE J1939-73 targeted site-replaceable elements
        private const short Customer_Information = 5035;              //TIS is added to Dash 11 ECM, SAE J1939-73 targeted site-replaceable elements
        private const short Engine_Control_module_Ver2 = 5034;        //TIS is added to Dash 5, 6, 9 and 10 ECM, AADF IDs
        private const short Speed_Torque_Options = 5730;              //TIS is added to Dash 5, 6, 9 and 10 ECM, Speed Torque Options

        /// <summary>
        /// If either of these two ids is supported, AuxiliaryFunction1 disables the Speed and
        /// Torque Options feature and trim on calibrations where IsAdeptCal is false.
        /// Non_ADEPT_Smart_Torque_2 also gates the Smart Torque 2 factor copies in
        /// AuxiliaryFunction2 to 4 and one branch of the factor-trim choice.
        /// </summary>
        private const short SmartAdv_ADEPT_Smart_Torque_2 = 5478;     //TIS is added to all Dash 5, 6, 9 and 10 ECM, Smart Torque 2 parameter for ADEPT and Smart Advantage
        private const short Non_ADEPT_Smart_Torque_2 = 5479;          //TIS is added to all Dash 5, 6, 9 and 10 ECM, Smart Torque 2 parameter for None(Standard) and PowerSpec
        /// <summary>
        /// Gates both the definition changes for Intelligent_Coast_Management_Enable and the later
        /// rebuild of the ICM operating mode selection list from the ECM tool option.
        /// </summary>
        private const short INTELLIGENT_COAST_MANAGEMENT_VER_2 = 6153;//TIS is added to Dash 10 ECM, ICM Configuration parameters
        private const short INTELLIGENT_COAST_MANAGEMENT_EXTENSION_VER_2 = 6156;//TIS is added to Dash 10 ECM, ICM Extension Configuration parameters
        /// <summary>
        /// Gates the rebuild of the MVSC_Control_Mode selection list from the control mode tool
        /// option read through EcmManager.
        /// </summary>
        private const short MAXIMUM_VEHICLE_SPEED_CONTROL_TIS = 6196;
        /// <summary>
        /// Gates the rebuild of the Predictive_Gear_Shifting_Configuration_Type selection list.
        /// Unlike the ICM and MVSC lists, the tool option values mapped for it start at 1, not 0.
        /// </summary>
        private const short Predictive_Gear_Shifting_Configuration_Type = 6184;
        /// <summary>
        /// Initializes a new instance of the <see cref="AuxiliaryFunctions"/> class.
        /// </summary>
        /// <param name="library">The library.</param>
        public AuxiliaryFunctions(LibraryBaseClass library) : base(library)
        {
        }

        /// <summary>
        /// Remaps TIS ids and dependencies, disables superseded parameters and restricts selections.
        /// </summary>
        public override void AuxiliaryFunction1()
        {
            // Exception to the general rule that trims from unsupported systems do not appear in the set part number
            // leave floored trim in set part number for backwards compatibility.
            MakeTrimReadOnly(SystemName.PTP_Axle_Torque_Limit);

            // Functions below the same as existing FDL content
            DisableTrim(SystemName.ECM_Real_Time);

            #region Intelligent Coast Management and Extension

            // With the newer ICM TIS present, the old Enable parameter is kept but retargeted. It
            // is looked up under the Ver2 TIS id, and its dependency on the old user-selectable
            // switch is moved to the Ver2 one. The old user-selectable parameter is then disabled
            // outright. The old Enable is disabled with the flag set, and AuxiliaryFunction2 and 4
            // later fill its values from Intelligent_Coast_Management_Ver2_Enable.
            if (Library.IsTisSupported(INTELLIGENT_COAST_MANAGEMENT_VER_2))
            {
                // ChangeTisId only edits Library.TisIdDictionary. The Enable's record, its
                // dependencies and its values are left as they are by this call.
                ChangeTisId(SystemName.Intelligent_Coast_Management_Enable, INTELLIGENT_COAST_MANAGEMENT_VER_2);

                // ChangeDependency rewrites only Dependency entries whose SystemNameC2 equals the
                // old switch. If the Enable had no such entry, its record is written back
                // unchanged.
                ChangeDependency(SystemName.Intelligent_Coast_Management_Enable,
                    SystemName.Intelligent_Coast_Management_User_Selectable, SystemName.Intelligent_Coast_Management_Ver2_User_Selectable);
                DisableFeature(SystemName.Intelligent_Coast_Management_User_Selectable);
                DisableFeature(SystemName.Intelligent_Coast_Management_Enable, true);
            }

            // Same pattern for the ICM extension: both old parameters move to the extension Ver2
            // TIS id. Coast_Idle_Speed is rewired twice, once for its user-selectable dependency
            // and once for its Enable dependency, so neither of those two entries points at an old
            // switch afterwards.
            if (Library.IsTisSupported(INTELLIGENT_COAST_MANAGEMENT_EXTENSION_VER_2))
            {
                ChangeTisId(SystemName.ICM_Extension_Enable, INTELLIGENT_COAST_MANAGEMENT_EXTENSION_VER_2);
                ChangeTisId(SystemName.ICM_Extension_Coast_Idle_Speed, INTELLIGENT_COAST_MANAGEMENT_EXTENSION_VER_2);

                ChangeDependency(SystemName.ICM_Extension_Enable,
                    SystemName.ICM_Extension_User_Selectable, SystemName.Intelligent_Coast_Management_Extension_Ver2_User_Selectable);

                ChangeDependency(SystemName.ICM_Extension_Coast_Idle_Speed,
                    SystemName.ICM_Extension_User_Selectable, SystemName.Intelligent_Coast_Management_Extension_Ver2_User_Selectable);

                ChangeDependency(SystemName.ICM_Extension_Coast_Idle_Speed,
                    SystemName.ICM_Extension_Enable, SystemName.Intelligent_Coast_Management_Extension_Ver2_Enable);

                // The old user-selectable switch is disabled after the dependencies that named it
                // have been redirected to the Ver2 switch. The old Enable is disabled with the
                // flag set and receives Ver2 values in AuxiliaryFunction2 and 4.
                DisableFeature(SystemName.ICM_Extension_User_Selectable);
                DisableFeature(SystemName.ICM_Extension_Enable, true);
            }
            #endregion

            // Version 2 is tested first. On an ECM supporting both Driver Reward ids only this
            // branch runs, and the version 1 cleanup below is skipped.
            if (Library.IsTisSupported(DRIVER_REWARD_2_TIS))
            {
                // Eight Driver Reward trims shared by both versions move to the version 2 TIS id.
                // Each is then rewired below from the old Enable and User_Selectable switches to
                // the Driver_Reward2 ones, with two ChangeDependency calls per trim.
                ChangeTisId(SystemName.DR_CC_RSG_Both_Option, DRIVER_REWARD_2_TIS);
                ChangeTisId(SystemName.DR_RSG_CC_Reward1, DRIVER_REWARD_2_TIS);
                ChangeTisId(SystemName.DR_RSG_CC_Reward2, DRIVER_REWARD_2_TIS);
                ChangeTisId(SystemName.DR_RSG_CC_Reward3, DRIVER_REWARD_2_TIS);
                ChangeTisId(SystemName.DR_RSG_CC_Reward4, DRIVER_REWARD_2_TIS);
                ChangeTisId(SystemName.DR_ZVS_Percent1, DRIVER_REWARD_2_TIS);
                ChangeTisId(SystemName.DR_ZVS_Percent2, DRIVER_REWARD_2_TIS);
                ChangeTisId(SystemName.DR_ZVS_Percent3, DRIVER_REWARD_2_TIS);


                ChangeDependency(SystemName.DR_CC_RSG_Both_Option, SystemName.Driver_Reward_Enable, SystemName.Driver_Reward2_Enable);
                ChangeDependency(SystemName.DR_CC_RSG_Both_Option, SystemName.Driver_Reward_User_Selectable, SystemName.Driver_Reward2_User_Selectable);
                    
                ChangeDependency(SystemName.DR_RSG_CC_Reward1, SystemName.Driver_Reward_Enable, SystemName.Driver_Reward2_Enable);
                ChangeDependency(SystemName.DR_RSG_CC_Reward1, SystemName.Driver_Reward_User_Selectable, SystemName.Driver_Reward2_User_Selectable);
                
                ChangeDependency(SystemName.DR_RSG_CC_Reward2, SystemName.Driver_Reward_Enable, SystemName.Driver_Reward2_Enable);
                ChangeDependency(SystemName.DR_RSG_CC_Reward2, SystemName.Driver_Reward_User_Selectable, SystemName.Driver_Reward2_User_Selectable);
                
                ChangeDependency(SystemName.DR_RSG_CC_Reward3, SystemName.Driver_Reward_Enable, SystemName.Driver_Reward2_Enable);
                ChangeDependency(SystemName.DR_RSG_CC_Reward3, SystemName.Driver_Reward_User_Selectable, SystemName.Driver_Reward2_User_Selectable);

                ChangeDependency(SystemName.DR_RSG_CC_Reward4, SystemName.Driver_Reward_Enable, SystemName.Driver_Reward2_Enable);
                ChangeDependency(SystemName.DR_RSG_CC_Reward4, SystemName.Driver_Reward_User_Selectable, SystemName.Driver_Reward2_User_Selectable);
        
                ChangeDependency(SystemName.DR_ZVS_Percent1, SystemName.Driver_Reward_Enable, SystemName.Driver_Reward2_Enable);
                ChangeDependency(SystemName.DR_ZVS_Percent1, SystemName.Driver_Reward_User_Selectable, SystemName.Driver_Reward2_User_Selectable);

                ChangeDependency(SystemName.DR_ZVS_Percent2, SystemName.Driver_Reward_Enable, SystemName.Driver_Reward2_Enable);
                ChangeDependency(SystemName.DR_ZVS_Percent2, SystemName.Driver_Reward_User_Selectable, SystemName.Driver_Reward2_User_Selectable);

                ChangeDependency(SystemName.DR_ZVS_Percent3, SystemName.Driver_Reward_Enable, SystemName.Driver_Reward2_Enable);
                ChangeDependency(SystemName.DR_ZVS_Percent3, SystemName.Driver_Reward_User_Selectable, SystemName.Driver_Reward2_User_Selectable);

                // The old Enable also depended on the old user-selectable switch. Redirecting it
                // ties the old Enable, which AuxiliaryFunction2 and 4 fill from
                // Driver_Reward2_Enable, to the version 2 user-selectable switch.
                ChangeDependency(SystemName.Driver_Reward_Enable, SystemName.Driver_Reward_User_Selectable, SystemName.Driver_Reward2_User_Selectable);

                // The old switches and the three old thresholds are disabled. The thresholds and
                // the Enable, disabled with the flag set, are the parameters AuxiliaryFunction2
                // and 4 fill from their Driver_Reward2 and DR2 counterparts.
                DisableFeature(SystemName.Driver_Reward_Enable,true);
                DisableFeature(SystemName.Driver_Reward_User_Selectable);
                DisableTrim(SystemName.DR_Fuel_Economy_Threshold1,true);
                DisableTrim(SystemName.DR_Fuel_Economy_Threshold2, true);
                DisableTrim(SystemName.DR_Fuel_Economy_Threshold3, true);
            }
            else if (Library.IsTisSupported(DRIVER_REWARD_1_TIS))
            {
                // Version 1 only: the version 2 switches and DR2 thresholds are turned off. No TIS
                // id or dependency is changed in this branch.
                DisableFeature(SystemName.Driver_Reward2_Enable);
                DisableFeature(SystemName.Driver_Reward2_User_Selectable);
                DisableTrim(SystemName.DR2_Fuel_Economy_Threshold1);
                DisableTrim(SystemName.DR2_Fuel_Economy_Threshold2);
                DisableTrim(SystemName.DR2_Fuel_Economy_Threshold3);
            }
            #region Dataplate
            // Customer_Information_Ver2 takes priority, and seven dataplate fields move to its TIS
            // id. Only five of them are disabled below; Vehicle_Or_Equipment_Year and
            // VIN_Or_Equipment_Serial_Number change TIS id but keep their state.
            if (Library.IsTisSupported(Customer_Information_Ver2))
            {
                ChangeTisId(SystemName.Customer_Name, Customer_Information_Ver2);
                ChangeTisId(SystemName.Customer_Location, Customer_Information_Ver2);
                ChangeTisId(SystemName.OEM_Name, Customer_Information_Ver2);
                ChangeTisId(SystemName.OEM_Vehicle_Or_Equipment_Model, Customer_Information_Ver2);
                ChangeTisId(SystemName.Unit_Number, Customer_Information_Ver2);
                ChangeTisId(SystemName.Vehicle_Or_Equipment_Year, Customer_Information_Ver2);
                ChangeTisId(SystemName.VIN_Or_Equipment_Serial_Number, Customer_Information_Ver2);


                // These five are the dataplates that AuxiliaryFunction2 and 4 overwrite from their
                // _Ver2 counterparts and that AuxiliaryFunction3 copies back into those
                // counterparts.
                DisableDataplate(SystemName.Customer_Name, true);
                DisableDataplate(SystemName.Customer_Location, true);
                DisableDataplate(SystemName.OEM_Name, true);
                DisableDataplate(SystemName.OEM_Vehicle_Or_Equipment_Model, true);
                DisableDataplate(SystemName.Unit_Number, true);
            }
            // Runs for either older dataplate source. When Customer_Information_Ver2 is also
            // supported, the inner check skips everything, so the ids set by the block above stay
            // in place. Otherwise the _Ver2 dataplates are disabled. The fields move to another
            // TIS id only when Engine_Control_module_Ver2 is supported; with Customer_Information
            // alone, their ids are left as they were.
            if (Library.IsTisSupported(Customer_Information)
                    || Library.IsTisSupported(Engine_Control_module_Ver2))
            {
                //when both new version and old version supported, should apply new version.
                if (!Library.IsTisSupported(Customer_Information_Ver2))
                {
                    // The _Ver2 dataplates are turned off here because, without
                    // Customer_Information_Ver2, no copy block in AuxiliaryFunction2 to 4 touches
                    // them. The old-named dataplates remain the active ones.
                    DisableDataplate(SystemName.Customer_Name_Ver2, true);
                    DisableDataplate(SystemName.Customer_Location_Ver2, true);
                    DisableDataplate(SystemName.OEM_Name_Ver2, true);
                    DisableDataplate(SystemName.OEM_Vehicle_Or_Equipment_Model_Ver2, true);
                    DisableDataplate(SystemName.Unit_Number_Ver2, true);


                    // Vehicle_Or_Equipment_Year moves to this id as well, but
                    // VIN_Or_Equipment_Serial_Number does not, unlike the
                    // Customer_Information_Ver2 branch.
                    if (Library.IsTisSupported(Engine_Control_module_Ver2))
                    {
                        ChangeTisId(SystemName.Customer_Name, Engine_Control_module_Ver2);
                        ChangeTisId(SystemName.Customer_Location, Engine_Control_module_Ver2);
                        ChangeTisId(SystemName.Unit_Number, Engine_Control_module_Ver2);
                        ChangeTisId(SystemName.OEM_Name, Engine_Control_module_Ver2);
                        ChangeTisId(SystemName.OEM_Vehicle_Or_Equipment_Model, Engine_Control_module_Ver2);
                        ChangeTisId(SystemName.Vehicle_Or_Equipment_Year, Engine_Control_module_Ver2);
                    }
                }
                
            }
            #endregion
            // Ver1 is tested first here, the reverse of most chains in this method. An ECM
            // reporting both ids therefore keeps the Ver1 layout, and only the _ver2 parking-brake
            // switches are disabled.
            if (Library.IsTisSupported(Idle_Shutdown_Parking_Brake_Switch_Interaction_Ver1_TIS))
            {
                DisableFeature(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable_ver2,true);
                DisableFeature(SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable_ver2, true);
            }
            else if (Library.IsTisSupported(Idle_Shutdown_Parking_Brake_Switch_Interaction_Ver2_TIS))
            {

                // Both old parking-brake parameters move to the Ver2 TIS id. The Enable is rewired
                // from Idle_Shutdown_Enable to Idle_Shutdown3_Enable, not to an Idle_Shutdown2
                // switch. It is also rewired from the old user-selectable switch to the _ver2 one.
                ChangeTisId(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable, Idle_Shutdown_Parking_Brake_Switch_Interaction_Ver2_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable, Idle_Shutdown_Parking_Brake_Switch_Interaction_Ver2_TIS);
                ChangeDependency(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable, SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown3_Enable);
                ChangeDependency(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable, SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable, SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable_ver2);

                // Both old parking-brake parameters are disabled with the flag set.
                // AuxiliaryFunction2 and 4 copy both _ver2 parameters into them, including the
                // user-selectable one.
                DisableFeature(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable, true);
                DisableFeature(SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable, true);

                // Without the parking brake switch TIS, the _ver2 Enable would still list
                // Parking_Brake_Switch_Enable, whose TIS this ECM does not support. That entry is
                // cleared by RemoveDependency, and the cleared slot stays in the Dependency array.
                if (!Library.IsTisSupported(Parking_Brake_Switch_Enable_TIS))
                {
                    RemoveDependency(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable_ver2, SystemName.Parking_Brake_Switch_Enable);
                }
            }

            // Version 2 is tested before version 3, so if both are supported only the version 2
            // branch runs here. AuxiliaryFunction2 to 4 still run both LBSC copy blocks in that
            // case.
            if (Library.IsTisSupported(LOAD_BASED_SPEED_CONTROL_2_TIS))
            {
                // The breakpoints and their tool lower and upper limits move to the version 2 TIS
                // id. Only the High and Low breakpoints themselves are rewired to LBSC2 switches
                // below; the six limit parameters keep their dependencies.
                ChangeTisId(SystemName.LBSC_High_RPM_Breakpoint, LOAD_BASED_SPEED_CONTROL_2_TIS);
                ChangeTisId(SystemName.LBSC_Low_RPM_Breakpoint, LOAD_BASED_SPEED_CONTROL_2_TIS);
                ChangeTisId(SystemName.LBSC_High_RPM_Breakpoint_Tool_Lower_Limit, LOAD_BASED_SPEED_CONTROL_2_TIS);
                ChangeTisId(SystemName.LBSC_Low_RPM_Breakpoint_Tool_Lower_Limit, LOAD_BASED_SPEED_CONTROL_2_TIS);
                ChangeTisId(SystemName.LBSC_High_RPM_Breakpoint_Tool_Upper_Limit, LOAD_BASED_SPEED_CONTROL_2_TIS);
                ChangeTisId(SystemName.LBSC_Low_RPM_Breakpoint_Tool_Upper_Limit, LOAD_BASED_SPEED_CONTROL_2_TIS);

                ChangeDependency(SystemName.LBSC_High_RPM_Breakpoint, SystemName.LBSC_Enable, SystemName.LBSC2_Enable);
                ChangeDependency(SystemName.LBSC_High_RPM_Breakpoint, SystemName.LBSC_User_Selectable, SystemName.LBSC2_User_Selectable);
                ChangeDependency(SystemName.LBSC_Low_RPM_Breakpoint, SystemName.LBSC_Enable, SystemName.LBSC2_Enable);
                ChangeDependency(SystemName.LBSC_Low_RPM_Breakpoint, SystemName.LBSC_User_Selectable, SystemName.LBSC2_User_Selectable);
                ChangeDependency(SystemName.LBSC_Enable, SystemName.LBSC_User_Selectable, SystemName.LBSC2_User_Selectable);

                // Disables the old switches, every version 3 switch and the single RPM breakpoint
                // configuration and trim. The High and Low breakpoint pair remains the active one.
                DisableFeature(SystemName.LBSC_User_Selectable);
                DisableFeature(SystemName.LBSC_Enable,true);
                DisableFeature(SystemName.LBSC_Ver3_User_Selectable);
                DisableFeature(SystemName.LBSC_Ver3_Enable);
                DisableFeature(SystemName.LBSC_RPM_Breakpoint_Configuration);
                DisableTrim(SystemName.LBSC_RPM_Breakpoint);
            }
            else if (Library.IsTisSupported(LOAD_BASED_SPEED_CONTROL_3_TIS))
            {
                // Same six parameters as the version 2 branch, here moved to the version 3 id and
                // rewired to the LBSC_Ver3 switches.
                ChangeTisId(SystemName.LBSC_High_RPM_Breakpoint, LOAD_BASED_SPEED_CONTROL_3_TIS);
                ChangeTisId(SystemName.LBSC_Low_RPM_Breakpoint, LOAD_BASED_SPEED_CONTROL_3_TIS);
                ChangeTisId(SystemName.LBSC_High_RPM_Breakpoint_Tool_Lower_Limit, LOAD_BASED_SPEED_CONTROL_3_TIS);
                ChangeTisId(SystemName.LBSC_Low_RPM_Breakpoint_Tool_Lower_Limit, LOAD_BASED_SPEED_CONTROL_3_TIS);
                ChangeTisId(SystemName.LBSC_High_RPM_Breakpoint_Tool_Upper_Limit, LOAD_BASED_SPEED_CONTROL_3_TIS);
                ChangeTisId(SystemName.LBSC_Low_RPM_Breakpoint_Tool_Upper_Limit, LOAD_BASED_SPEED_CONTROL_3_TIS);

                ChangeDependency(SystemName.LBSC_High_RPM_Breakpoint, SystemName.LBSC_Enable, SystemName.LBSC_Ver3_Enable);
                ChangeDependency(SystemName.LBSC_High_RPM_Breakpoint, SystemName.LBSC_User_Selectable, SystemName.LBSC_Ver3_User_Selectable);
                ChangeDependency(SystemName.LBSC_Low_RPM_Breakpoint, SystemName.LBSC_Enable, SystemName.LBSC_Ver3_Enable);
                ChangeDependency(SystemName.LBSC_Low_RPM_Breakpoint, SystemName.LBSC_User_Selectable, SystemName.LBSC_Ver3_User_Selectable);
                ChangeDependency(SystemName.LBSC_Enable, SystemName.LBSC_User_Selectable, SystemName.LBSC_Ver3_User_Selectable);

                // Only the old switches and the version 2 switches are disabled here.
                // LBSC_RPM_Breakpoint stays enabled: AuxiliaryFunction2 and 4 copy its value into
                // LBSC_High_RPM_Breakpoint, and AuxiliaryFunction3 copies the High breakpoint back
                // into it.
                DisableFeature(SystemName.LBSC_User_Selectable);
                DisableFeature(SystemName.LBSC_Enable, true);
                DisableFeature(SystemName.LBSC2_User_Selectable);
                DisableFeature(SystemName.LBSC2_Enable);
            }
            else if (Library.IsTisSupported(LOAD_BASED_SPEED_CONTROL_1_TIS))
            {
                // Version 1: every version 2 and version 3 switch is turned off, plus the single
                // breakpoint configuration and its trim.
                DisableFeature(SystemName.LBSC2_User_Selectable);
                DisableFeature(SystemName.LBSC2_Enable);
                DisableFeature(SystemName.LBSC_Ver3_User_Selectable);
                DisableFeature(SystemName.LBSC_Ver3_Enable);
                DisableFeature(SystemName.LBSC_RPM_Breakpoint_Configuration);
                DisableTrim(SystemName.LBSC_RPM_Breakpoint);
            }


            // Version 3 is tested first. The Idle_Shutdown2 period trims move to the version 3 id
            // and are rewired from Idle_Shutdown2 switches to Idle_Shutdown3 ones. Version 3
            // therefore reuses those timing trims, while the old Idle_Shutdown_Period and
            // Warning_Period are disabled.
            if (Library.IsTisSupported(IDLE_SHUTDOWN_VER_3_TIS))
            {
                ChangeTisId(SystemName.Idle_Shutdown_Relay_Enable, IDLE_SHUTDOWN_VER_3_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_Relay_User_Selectable, IDLE_SHUTDOWN_VER_3_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_Override_Enable, IDLE_SHUTDOWN_VER_3_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_Loading_Threshold, IDLE_SHUTDOWN_VER_3_TIS);
                ChangeTisId(SystemName.Idle_Shutdown2_Period, IDLE_SHUTDOWN_VER_3_TIS);
                ChangeTisId(SystemName.Idle_Shutdown2_Warning_Period, IDLE_SHUTDOWN_VER_3_TIS);
                
                // Each moved parameter gets two rewrites, one for its user-selectable dependency
                // and one for its Enable dependency. Without both, one entry would still name a
                // switch that this branch disables below.
                ChangeDependency(SystemName.Idle_Shutdown_Relay_Enable, SystemName.Idle_Shutdown_User_Selectable, SystemName.Idle_Shutdown3_User_Selectable);
                ChangeDependency(SystemName.Idle_Shutdown_Relay_Enable, SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown3_Enable);

                ChangeDependency(SystemName.Idle_Shutdown_Override_Enable, SystemName.Idle_Shutdown_User_Selectable, SystemName.Idle_Shutdown3_User_Selectable);
                ChangeDependency(SystemName.Idle_Shutdown_Override_Enable, SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown3_Enable);
                
                ChangeDependency(SystemName.Idle_Shutdown_Loading_Threshold, SystemName.Idle_Shutdown_User_Selectable, SystemName.Idle_Shutdown3_User_Selectable);
                ChangeDependency(SystemName.Idle_Shutdown_Loading_Threshold, SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown3_Enable);
                
                ChangeDependency(SystemName.Idle_Shutdown2_Period, SystemName.Idle_Shutdown2_User_Selectable, SystemName.Idle_Shutdown3_User_Selectable);
                ChangeDependency(SystemName.Idle_Shutdown2_Period, SystemName.Idle_Shutdown2_Enable, SystemName.Idle_Shutdown3_Enable);
                
                ChangeDependency(SystemName.Idle_Shutdown2_Warning_Period, SystemName.Idle_Shutdown2_User_Selectable, SystemName.Idle_Shutdown3_User_Selectable);
                ChangeDependency(SystemName.Idle_Shutdown2_Warning_Period, SystemName.Idle_Shutdown2_Enable, SystemName.Idle_Shutdown3_Enable);

                ChangeDependency(SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown_User_Selectable, SystemName.Idle_Shutdown3_User_Selectable);

                // The Idle_Shutdown2 switches and the old switches are turned off, leaving
                // Idle_Shutdown3 as the live pair. AuxiliaryFunction2 fills the old period and
                // warning period from the Idle_Shutdown2 timing trims; AuxiliaryFunction4 fills
                // only the period.
                DisableFeature(SystemName.Idle_Shutdown2_Enable);
                DisableFeature(SystemName.Idle_Shutdown2_User_Selectable);
                DisableFeature(SystemName.Idle_Shutdown_Enable, true);
                DisableFeature(SystemName.Idle_Shutdown_User_Selectable);
                DisableTrim(SystemName.Idle_Shutdown_Period,true);
                DisableTrim(SystemName.Idle_Shutdown_Warning_Period, true);
                DisableTrim(SystemName.Idle_Shutdown_Coolant_Temperature_Threshold, true);
            }
            else if (Library.IsTisSupported(IDLE_SHUTDOWN_VER_2_TIS))
            {
                // Version 2 also moves Idle_Shutdown_Coolant_Temperature_Threshold to its id and
                // rewires it, whereas version 3 disables that trim. Here the _ver2 coolant
                // threshold is the one disabled instead.
                ChangeTisId(SystemName.Idle_Shutdown_Relay_Enable, IDLE_SHUTDOWN_VER_2_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_Relay_User_Selectable, IDLE_SHUTDOWN_VER_2_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_Override_Enable, IDLE_SHUTDOWN_VER_2_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_Loading_Threshold, IDLE_SHUTDOWN_VER_2_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_Coolant_Temperature_Threshold, IDLE_SHUTDOWN_VER_2_TIS);
                
                ChangeDependency(SystemName.Idle_Shutdown_Relay_Enable, SystemName.Idle_Shutdown_User_Selectable, SystemName.Idle_Shutdown2_User_Selectable);
                ChangeDependency(SystemName.Idle_Shutdown_Relay_Enable, SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown2_Enable);

                ChangeDependency(SystemName.Idle_Shutdown_Override_Enable, SystemName.Idle_Shutdown_User_Selectable, SystemName.Idle_Shutdown2_User_Selectable);
                ChangeDependency(SystemName.Idle_Shutdown_Override_Enable, SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown2_Enable);
                
                ChangeDependency(SystemName.Idle_Shutdown_Loading_Threshold, SystemName.Idle_Shutdown_User_Selectable, SystemName.Idle_Shutdown2_User_Selectable);
                ChangeDependency(SystemName.Idle_Shutdown_Loading_Threshold, SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown2_Enable);
                
                ChangeDependency(SystemName.Idle_Shutdown_Coolant_Temperature_Threshold, SystemName.Idle_Shutdown_User_Selectable, SystemName.Idle_Shutdown2_User_Selectable);
                ChangeDependency(SystemName.Idle_Shutdown_Coolant_Temperature_Threshold, SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown2_Enable);
                
                ChangeDependency(SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown_User_Selectable, SystemName.Idle_Shutdown2_User_Selectable);

                // The version 3 switches and the _ver2 coolant threshold are off. The
                // Idle_Shutdown2 Enable and User_Selectable switches remain the live ones, and the
                // old Enable is disabled with the flag set.
                DisableFeature(SystemName.Idle_Shutdown3_Enable);
                DisableFeature(SystemName.Idle_Shutdown3_User_Selectable);
                DisableTrim(SystemName.Idle_Shutdown_Coolant_Temperature_Threshold_ver2);
                DisableFeature(SystemName.Idle_Shutdown_Enable,true);
                DisableFeature(SystemName.Idle_Shutdown_User_Selectable);
                DisableTrim(SystemName.Idle_Shutdown_Period, true);
                DisableTrim(SystemName.Idle_Shutdown_Warning_Period, true);
            }
            else if (Library.IsTisSupported(IDLE_SHUTDOWN_VER_1_TIS))
            {
                // Version 1 disables every version 2 and version 3 switch, the Idle_Shutdown2
                // timing trims and the _ver2 coolant threshold.
                DisableFeature(SystemName.Idle_Shutdown2_Enable);
                DisableFeature(SystemName.Idle_Shutdown2_User_Selectable);
                DisableTrim(SystemName.Idle_Shutdown2_Period);
                DisableTrim(SystemName.Idle_Shutdown2_Warning_Period);
                DisableFeature(SystemName.Idle_Shutdown3_Enable);
                DisableFeature(SystemName.Idle_Shutdown3_User_Selectable);
                DisableTrim(SystemName.Idle_Shutdown_Coolant_Temperature_Threshold_ver2);
            }

            // The PTO Enable moves to the version 2 TIS id, and its user-selectable dependency is
            // redirected before the old switches are disabled. AuxiliaryFunction2 and 4 fill the
            // old Enable from Idle_Shutdown_PTO_Enable_ver2.
            if (Library.IsTisSupported(IDLE_SHUTDOWN_PTO_VER_2_TIS))
            {
                ChangeTisId(SystemName.Idle_Shutdown_PTO_Enable, IDLE_SHUTDOWN_PTO_VER_2_TIS);
                ChangeDependency(SystemName.Idle_Shutdown_PTO_Enable, SystemName.Idle_Shutdown_PTO_User_Selectable, SystemName.Idle_Shutdown_PTO_User_Selectable_ver2);
                
                DisableFeature(SystemName.Idle_Shutdown_PTO_Enable, true);
                DisableFeature(SystemName.Idle_Shutdown_PTO_User_Selectable);

            }
            else if (Library.IsTisSupported(IDLE_SHUTDOWN_PTO_VER_1_TIS))
            {
                // Version 1: both _ver2 PTO switches are disabled, and no TIS id or dependency is
                // touched.
                DisableFeature(SystemName.Idle_Shutdown_PTO_Enable_ver2);
                DisableFeature(SystemName.Idle_Shutdown_PTO_User_Selectable_ver2);
            }

            // Three temperature thresholds move to version 2, and each has both its
            // user-selectable and its Enable dependency redirected. The old Enable is itself
            // redirected to the _ver2 user-selectable switch before both old switches are
            // disabled.
            if (Library.IsTisSupported(IDLE_SHUTDOWN_TEMPERATURE_VER_2_TIS))
            {
                ChangeTisId(SystemName.Idle_Shutdown_Minimum_Ambient_Air_Temperature, IDLE_SHUTDOWN_TEMPERATURE_VER_2_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_No_Override_High_Threshold, IDLE_SHUTDOWN_TEMPERATURE_VER_2_TIS);
                ChangeTisId(SystemName.Idle_Shutdown_No_Override_Low_Threshold, IDLE_SHUTDOWN_TEMPERATURE_VER_2_TIS);
                
                ChangeDependency(SystemName.Idle_Shutdown_Minimum_Ambient_Air_Temperature, SystemName.Idle_Shutdown_Temperature_User_Selectable, SystemName.Idle_Shutdown_Temperature_User_Selectable_ver2);
                ChangeDependency(SystemName.Idle_Shutdown_Minimum_Ambient_Air_Temperature, SystemName.Idle_Shutdown_Temperature_Enable, SystemName.Idle_Shutdown_Temperature_Enable_ver2);
                
                ChangeDependency(SystemName.Idle_Shutdown_No_Override_High_Threshold, SystemName.Idle_Shutdown_Temperature_User_Selectable, SystemName.Idle_Shutdown_Temperature_User_Selectable_ver2);
                ChangeDependency(SystemName.Idle_Shutdown_No_Override_High_Threshold, SystemName.Idle_Shutdown_Temperature_Enable, SystemName.Idle_Shutdown_Temperature_Enable_ver2);
                
                ChangeDependency(SystemName.Idle_Shutdown_No_Override_Low_Threshold, SystemName.Idle_Shutdown_Temperature_User_Selectable, SystemName.Idle_Shutdown_Temperature_User_Selectable_ver2);
                ChangeDependency(SystemName.Idle_Shutdown_No_Override_Low_Threshold, SystemName.Idle_Shutdown_Temperature_Enable, SystemName.Idle_Shutdown_Temperature_Enable_ver2);

                ChangeDependency(SystemName.Idle_Shutdown_Temperature_Enable, SystemName.Idle_Shutdown_Temperature_User_Selectable, SystemName.Idle_Shutdown_Temperature_User_Selectable_ver2);

                DisableFeature(SystemName.Idle_Shutdown_Temperature_Enable, true);
                DisableFeature(SystemName.Idle_Shutdown_Temperature_User_Selectable);
            }
            else if (Library.IsTisSupported(IDLE_SHUTDOWN_TEMPERATURE_VER_1_TIS))
            {
                // Version 1: the _ver2 temperature switches are turned off.
                DisableFeature(SystemName.Idle_Shutdown_Temperature_Enable_ver2);
                DisableFeature(SystemName.Idle_Shutdown_Temperature_User_Selectable_ver2);
            }

            // Only the switch parameter changes TIS id, and nothing is rewired. The old Enable,
            // user-selectable and high-ratio parameters are disabled, and AuxiliaryFunction2 and 4
            // fill the high ratio from Rear_Axle_Ratio_High_Ver2.
            if (Library.IsTisSupported(REAR_AXLE_RATIO_SWITCH_VER_2_TIS))
            {
                ChangeTisId(SystemName.Rear_Axle_Ratio_Switch, REAR_AXLE_RATIO_SWITCH_VER_2_TIS);

                DisableFeature(SystemName.Rear_Axle_Ratio_Switch_Enable, true);
                DisableFeature(SystemName.Rear_Axle_Ratio_Switch_User_Selectable);
                DisableTrim(SystemName.Rear_Axle_Ratio_High, true);
            }
            else if (Library.IsTisSupported(REAR_AXLE_RATIO_SWITCH_VER_1_TIS))
            {
                // Version 1: the Ver2 switch and Ver2 high ratio are turned off.
                DisableFeature(SystemName.Rear_Axle_Ratio_Switch_Ver2_Enable);
                DisableFeature(SystemName.Rear_Axle_Ratio_Switch_Ver2_User_Selectable);
                DisableTrim(SystemName.Rear_Axle_Ratio_High_Ver2);
            }

            // The base trip-information counters move to the extension TIS id. This block is not
            // chained with the gas base block below. ChangeTisId is a plain dictionary assignment,
            // so where both ids are supported the later calls overwrite most of these entries.
            if (Library.IsTisSupported(TRIP_INFORMATION_BASE_EXTENSION_1_TIS))
            {
                ChangeTisId(SystemName.TI_Base_ECM_Trip_Run_Time, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Key_Activations, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Idle_Shutdowns, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Idle_Shutdown_Overrides, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Total_Number_Of_Trip_Resets, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Average_Load, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Drive_Average_Load_Factor, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Average_Engine_Speed, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Drive_Average_Engine_Speed, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Drive_Average_Power, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Total_Drive_Fuel_Used, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Total_Drive_Time, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Total_Average_Load, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Total_Average_Engine_Speed, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
                ChangeTisId(SystemName.TI_Base_Total_Drive_Average_Power, TRIP_INFORMATION_BASE_EXTENSION_1_TIS);
            }

            // Runs after the block above and overwrites the same dictionary keys.
            // TI_Base_Trip_Average_Load and TI_Base_Total_Drive_Fuel_Used are not listed here, so
            // with both ids supported those two keep the extension id.
            if(Library.IsTisSupported(Trip_Information_Gas_Base_TIS))
            {
                ChangeTisId(SystemName.TI_Base_ECM_Trip_Run_Time, Trip_Information_Gas_Base_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Average_Engine_Speed, Trip_Information_Gas_Base_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Drive_Average_Engine_Speed, Trip_Information_Gas_Base_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Key_Activations, Trip_Information_Gas_Base_TIS);
                
                ChangeTisId(SystemName.TI_Base_Trip_Idle_Shutdowns, Trip_Information_Gas_Base_TIS);
                ChangeTisId(SystemName.TI_Base_Total_Number_Of_Trip_Resets, Trip_Information_Gas_Base_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Idle_Shutdown_Overrides, Trip_Information_Gas_Base_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Drive_Average_Load_Factor, Trip_Information_Gas_Base_TIS);
                
                ChangeTisId(SystemName.TI_Base_Trip_Drive_Average_Power, Trip_Information_Gas_Base_TIS);               
                ChangeTisId(SystemName.TI_Base_Total_Drive_Time, Trip_Information_Gas_Base_TIS);              
                ChangeTisId(SystemName.TI_Base_Total_Average_Load, Trip_Information_Gas_Base_TIS);
                ChangeTisId(SystemName.TI_Base_Total_Average_Engine_Speed, Trip_Information_Gas_Base_TIS);              
                ChangeTisId(SystemName.TI_Base_Total_Drive_Average_Power, Trip_Information_Gas_Base_TIS);
            }


            // Retargets the vehicle trip counters and the remaining base time counters to the gas
            // vehicle TIS id. Only TIS ids change here; no dependency or disable call is involved.
            if (Library.IsTisSupported(Trip_Information_Gas_Vehicle_TIS))
            {
                ChangeTisId(SystemName.TI_Vehicle_Overspeed_1_Threshold, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Overspeed_2_Threshold, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Base_Engine_Trip_Run_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Base_Total_Idle_Time, Trip_Information_Gas_Vehicle_TIS);

                ChangeTisId(SystemName.TI_Base_Trip_Drive_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Idle_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Base_Trip_Max_Engine_Speed, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Fan_Trip_Time_Due_To_Manual_Switch, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_PTO_Total_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_PTO_Trip_Drive_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_PTO_Trip_Drive_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_PTO_Trip_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Overspeed_1_Threshold, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Overspeed_2_Threshold, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Total_ECM_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Total_ECM_Distance_Offset, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Total_Engine_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Total_Engine_Distance_Offset, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Average_Vehicle_Speed, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Drive_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_ECM_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Engine_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Gear_Down_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Gear_Down_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Max_Vehicle_Speed, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Number_of_Sudden_Decels, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Out_of_Gear_Coast_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Out_of_Gear_Number_of_Coasts, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Overspeed_1_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Overspeed_1_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Overspeed_2_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Overspeed_2_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Service_Brake_Applications, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Service_Brake_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Top_Gear_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Top_Gear_Time, Trip_Information_Gas_Vehicle_TIS);

                ChangeTisId(SystemName.TI_Vehicle_Trip_Coast_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Trip_Coast_Distance, Trip_Information_Gas_Vehicle_TIS);
                
                ChangeTisId(SystemName.TI_Vehicle_Total_Top_Gear_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Total_Gear_Down_Distance, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Total_Gear_Down_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Total_Top_Gear_Time, Trip_Information_Gas_Vehicle_TIS);
                ChangeTisId(SystemName.TI_Vehicle_Total_Coast_Time, Trip_Information_Gas_Vehicle_TIS);
            }

            // Only the TIS id changes for the RSG trip distance and time. The check tests the same
            // value as the cruise-control block below.
            if (Library.IsTisSupported(Trip_Information_Gas_RSG))
            {
                ChangeTisId(SystemName.Trip_RSG_Distance, Trip_Information_Gas_RSG);
                ChangeTisId(SystemName.Trip_RSG_Time, Trip_Information_Gas_RSG);
            }

            if (Library.IsTisSupported(Trip_Information_Gas_Cruise_Control))
            {
                ChangeTisId(SystemName.Trip_CC_Distance, Trip_Information_Gas_Cruise_Control);
                ChangeTisId(SystemName.Trip_CC_Time, Trip_Information_Gas_Cruise_Control);
            }

            // Version 2 moves VSS_Transmission to the new id and redirects its user-selectable
            // dependency. The old gear ratio trims are disabled with the flag set, and
            // AuxiliaryFunction2 and 4 later fill them from their _Ver2 trims.
            if (Library.IsTisSupported(TRANSMISSION_SETUP_VERSION_2))
            {
                ChangeTisId(SystemName.VSS_Transmission, TRANSMISSION_SETUP_VERSION_2);
                ChangeDependency(SystemName.VSS_Transmission, SystemName.Transmission_Setup_User_Selectable, SystemName.Transmission_Setup_Ver2_User_Selectable);
                DisableTrim(SystemName.Top_Gear_Ratio,true);
                DisableTrim(SystemName.Gear_Down_Gear_Ratio, true);

            }
            else if (Library.IsTisSupported(TRANSMISSION_SETUP_VERSION_1))
            {
                // Version 1: the two _Ver2 gear ratio trims are turned off.
                DisableTrim(SystemName.Top_Gear_Ratio_Ver2);
                DisableTrim(SystemName.Gear_Down_Gear_Ratio_Ver2);
            }

            // Version 3 changes no TIS id here and redirects only the old Enable's user-selectable
            // dependency. It disables the version 2 switches, the old switches and the sensitivity
            // trim.
            if (Library.IsTisSupported(VSS_ANTI_TAMPER_VERSION_3))
            {
                ChangeDependency(SystemName.VSS_Tamper_Enable, SystemName.VSS_Tamper_User_Selectable, SystemName.VSS_Tamper_Ver3_User_Selectable);
                DisableFeature(SystemName.VSS_Tamper_Ver2_Enable);
                DisableFeature(SystemName.VSS_Tamper_Ver2_User_Selectable);
                DisableFeature(SystemName.VSS_Tamper_Enable,true); 
                DisableFeature(SystemName.VSS_Tamper_User_Selectable);
                DisableTrim(SystemName.VSS_Tamper_Sensitivity);
            }
            else if (Library.IsTisSupported(VSS_ANTI_TAMPER_VERSION_2))
            {
                // Version 2 moves the sensitivity trim to its id and rewires it to both Ver2
                // switches, then redirects the old Enable to the Ver2 user-selectable switch.
                ChangeTisId(SystemName.VSS_Tamper_Sensitivity, VSS_ANTI_TAMPER_VERSION_2);

                ChangeDependency(SystemName.VSS_Tamper_Sensitivity, 
                    SystemName.VSS_Tamper_Enable, SystemName.VSS_Tamper_Ver2_Enable);
                ChangeDependency(SystemName.VSS_Tamper_Sensitivity, 
                    SystemName.VSS_Tamper_User_Selectable, SystemName.VSS_Tamper_Ver2_User_Selectable);
                ChangeDependency(SystemName.VSS_Tamper_Enable, 
                    SystemName.VSS_Tamper_User_Selectable, SystemName.VSS_Tamper_Ver2_User_Selectable);

                DisableFeature(SystemName.VSS_Tamper_Enable,true);
                DisableFeature(SystemName.VSS_Tamper_User_Selectable);
                DisableFeature(SystemName.VSS_Tamper_Ver3_Enable); 
                DisableFeature(SystemName.VSS_Tamper_Ver3_User_Selectable);
            }
            else if (Library.IsTisSupported(VSS_ANTI_TAMPER_VERSION_1))
            {
                DisableFeature(SystemName.VSS_Tamper_Ver2_Enable);
                DisableFeature(SystemName.VSS_Tamper_Ver2_User_Selectable);
                DisableFeature(SystemName.VSS_Tamper_Ver3_Enable); 
                DisableFeature(SystemName.VSS_Tamper_Ver3_User_Selectable);
            }

            // Runs after the version chain. With this id supported, it replaces the sensitivity
            // TIS id set by the version 2 branch. Under version 3 the trim was disabled above, and
            // only its id changes here.
            if (Library.IsTisSupported(VSS_Anti_Tamper_Sensitivity))
            {
                ChangeTisId(SystemName.VSS_Tamper_Sensitivity, VSS_Anti_Tamper_Sensitivity);
            }

            // Version 3 moves eleven powertrain protection parameters to its id. For each one, it
            // redirects the user-selectable and Enable dependencies to the PTP_Ver3 switches.
            // PTP_Axle_Torque_Limit is also the trim made read-only at the start of this method.
            if (Library.IsTisSupported(POWER_TRAIN_PROTECTION_VER_3))
            {
                ChangeTisId(SystemName.PTP_Axle_Torque_Limit,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Gear_Ratio_1,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Gear_Ratio_2,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Gear_Ratio_3,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Torque_Limit_1,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Torque_Limit_2,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Torque_Limit_3,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Torque_Limit_4,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Torque_Limit_Switch_Enable,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Torque_Limit_Switch_Logic,POWER_TRAIN_PROTECTION_VER_3);
                ChangeTisId(SystemName.PTP_Switched_Torque_Limit, POWER_TRAIN_PROTECTION_VER_3);

                ChangeDependency(SystemName.PTP_Axle_Torque_Limit, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Axle_Torque_Limit, 
                    SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Gear_Ratio_1, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Gear_Ratio_1, 
                    SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Gear_Ratio_2, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Gear_Ratio_2, 
                    SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Gear_Ratio_3, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Gear_Ratio_3, 
                    SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Torque_Limit_1, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_1, 
                    SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Torque_Limit_2, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_2, 
                    SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Torque_Limit_3, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_3, 
                    SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Torque_Limit_4, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_4, SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Torque_Limit_Switch_Enable, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_Switch_Enable, 
                    SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Torque_Limit_Switch_Logic, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_Switch_Logic, 
                    SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                ChangeDependency(SystemName.PTP_Switched_Torque_Limit, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);
                ChangeDependency(SystemName.PTP_Switched_Torque_Limit, SystemName.PTP_Enable, SystemName.PTP_Ver3_Enable);

                // The old Enable is redirected too, so its user-selectable dependency names the
                // Ver3 switch.
                ChangeDependency(SystemName.PTP_Enable, SystemName.PTP_User_Selectable, SystemName.PTP_Ver3_User_Selectable);

                // The old switches are disabled, the Enable with the flag set; AuxiliaryFunction2
                // and 4 copy PTP_Ver3_Enable into PTP_Enable. The Ver2 switches are turned off
                // entirely.
                DisableFeature(SystemName.PTP_Enable, true);
                DisableFeature(SystemName.PTP_User_Selectable);
                DisableFeature(SystemName.PTP_Ver2_Enable);
                DisableFeature(SystemName.PTP_Ver2_User_Selectable);
            }
            else if (Library.IsTisSupported(POWER_TRAIN_PROTECTION_VER_2))
            {
                // Version 2 mirror of the block above. It points the same eleven parameters at the
                // Ver2 id and PTP_Ver2 switches, and disables the Ver3 switches.
                ChangeTisId(SystemName.PTP_Axle_Torque_Limit,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Gear_Ratio_1,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Gear_Ratio_2,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Gear_Ratio_3,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Torque_Limit_1,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Torque_Limit_2,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Torque_Limit_3,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Torque_Limit_4,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Torque_Limit_Switch_Enable,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Torque_Limit_Switch_Logic,POWER_TRAIN_PROTECTION_VER_2);
                ChangeTisId(SystemName.PTP_Switched_Torque_Limit, POWER_TRAIN_PROTECTION_VER_2);
                
                ChangeDependency(SystemName.PTP_Axle_Torque_Limit, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Axle_Torque_Limit, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
                
                ChangeDependency(SystemName.PTP_Gear_Ratio_1, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Gear_Ratio_1, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
                
                ChangeDependency(SystemName.PTP_Gear_Ratio_2, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Gear_Ratio_2, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
                
                ChangeDependency(SystemName.PTP_Gear_Ratio_3, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Gear_Ratio_3, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
                
                ChangeDependency(SystemName.PTP_Torque_Limit_1, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_1, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
                
                ChangeDependency(SystemName.PTP_Torque_Limit_2, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_2, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
                
                ChangeDependency(SystemName.PTP_Torque_Limit_3, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_3, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
               
                ChangeDependency(SystemName.PTP_Torque_Limit_4, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_4, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
                
                ChangeDependency(SystemName.PTP_Torque_Limit_Switch_Enable, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_Switch_Enable, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
                
                ChangeDependency(SystemName.PTP_Torque_Limit_Switch_Logic, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Torque_Limit_Switch_Logic, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);
                
                ChangeDependency(SystemName.PTP_Switched_Torque_Limit, 
                    SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                ChangeDependency(SystemName.PTP_Switched_Torque_Limit, SystemName.PTP_Enable, SystemName.PTP_Ver2_Enable);

                ChangeDependency(SystemName.PTP_Enable, SystemName.PTP_User_Selectable, SystemName.PTP_Ver2_User_Selectable);
                
                DisableFeature(SystemName.PTP_Enable, true);
                DisableFeature(SystemName.PTP_User_Selectable);
                DisableFeature(SystemName.PTP_Ver3_Enable);
                DisableFeature(SystemName.PTP_Ver3_User_Selectable);
            }
            else if (Library.IsTisSupported(POWER_TRAIN_PROTECTION_VER_1))
            {
                // Version 1 disables only the Ver2 and Ver3 switches.
                DisableFeature(SystemName.PTP_Ver2_Enable);
                DisableFeature(SystemName.PTP_Ver2_User_Selectable);
                DisableFeature(SystemName.PTP_Ver3_Enable);
                DisableFeature(SystemName.PTP_Ver3_User_Selectable);
            }

            // When the ECM supports none of the three multi-level security ids, both GHG password
            // records get OperationTypes.None. Each edited record is written back with
            // SetPasswordRecord.
            if (!Library.IsTisSupported(ECM_Multi_Level_Security2) &&
                !Library.IsTisSupported(ECM_Multi_Level_Security3) &&
                !Library.IsTisSupported(ECM_Multi_Level_Security4))
            {
                PasswordStructure passWord = Library.PasswordData.RetrievePasswordRecord(SystemName.GHG_Idle_Shutdown_Password);
                //Disable GHG_Idle_Shutdown_Password
                passWord.Operations = OperationTypes.None;
                // The first record is stored before the same local is reused for the speed limiter
                // record.
                Library.PasswordData.SetPasswordRecord(passWord);
                passWord = Library.PasswordData.RetrievePasswordRecord(SystemName.GHG_Vehicle_Speed_Limiter_Password);
                //Disable GHG_Vehicle_Speed_Limiter_Password
                passWord.Operations = OperationTypes.None;
                Library.PasswordData.SetPasswordRecord(passWord);
            }

            #region Speed and Torque Options.
            // The Speed_Torque_Options_Selection list is rebuilt so that it keeps only selections
            // matching tool option values stored in the ECM.
            if (Library.IsTisSupported(Speed_Torque_Options))
            {
                //Convert tool option value to trim option.
                //Read Speed and Torque Options Tool Option 
                //from ECM data, 4 bytes (DWORD) per tool option.
                byte[] rawData = EcmManager.Instance.ReadRoadSpeedToolOption();
                // Slots not filled from rawData stay 0, so value 0 is mapped below whenever fewer
                // than eight values are read. An empty rawData leaves all eight slots at 0, and
                // the list shrinks to Selection[0] alone.
                int[] toolOptionValues = new int[8];//pre-allocate it to maximum possible.
                // i walks rawData in 4-byte steps while j counts values. With 40 bytes, j reaches
                // 7 at i = 28; that value is stored and the break stops the loop, so bytes 32 to
                // 39 are ignored. A trailing group shorter than 4 bytes makes BitConverter.ToInt32
                // throw.
                for (int i = 0, j = 0; i < rawData.Length; i += 4, j++)
                {
                    // BitConverter.ToInt32 reads the four bytes in the machine's byte order. On a
                    // little-endian machine, bytes 04 00 00 00 give 4.
                    toolOptionValues[j] = BitConverter.ToInt32(rawData, i);
                    if (j >= 7) break;//Considering maximum to 8 values as max speed or pre-sets is 8.
                }

                //from there, value as ToolOption and ...
                TrimStructure trim = Library.TrimData.RetrieveTrimRecord(SystemName.Speed_Torque_Options_Selection);
                //create selection just add values from tool option.
                Dictionary<int, SelectionFormat> dic = new Dictionary<int, SelectionFormat>();
                // Maps each distinct tool option value to one existing selection. Values 0, 1 and
                // 2 pick Selection[0] to Selection[2], value 4 picks Selection[3], and any other
                // value, such as 3, is dropped. When a 4 appears, the trim record must hold at
                // least four selections.
                for (int k = 0; k < toolOptionValues.Length; k++)
                {
                    // Duplicates are skipped, so Dictionary.Add never sees the same key twice.
                    // Example: values 1, 4, 1, 0, 0, 0, 0, 0 add keys 1, 4 and 0, and the result
                    // keeps Selection[1], Selection[3] and Selection[0].
                    if (dic.ContainsKey(toolOptionValues[k]) == false)
                    {
                        switch (toolOptionValues[k])
                        {
                            case 0:
                                dic.Add(toolOptionValues[k], trim.Selection[0]);
                                break;
                            case 1:
                                dic.Add(toolOptionValues[k], trim.Selection[1]);
                                break;
                            case 2:
                                dic.Add(toolOptionValues[k], trim.Selection[2]);
                                break;
                            case 4:
                                dic.Add(toolOptionValues[k], trim.Selection[3]);
                                break;
                        }
                    }
                }
                // The new array replaces the whole Selection list. If every value was unmapped,
                // for instance all eight equal to 3, Selection becomes empty. The record is then
                // written back with SetTrimRecord.
                trim.Selection = dic.Values.ToArray();//put Selection.
                //then write it to Library.
                Library.TrimData.SetTrimRecord(trim);
            }
            #endregion

            #region Smart Torque 2 (Percent of fuel savings)
            //By the requirement, do not force to read ... value. ADEPT and Smart Advantage is exception.
            if (!EcmManager.Instance.IsAdeptCal() && !EcmManager.Instance.IsSmartAdvantageCal())
            {
                // With IsAdeptCal and IsSmartAdvantageCal both false, both Smart Torque 2 factor
                // trims are disabled with the flag false. Otherwise exactly one of them is
                // disabled. The next branch keeps ST2_Fuel_Economy_Adjustment_Factor when
                // IsAdeptCal is false and Non_ADEPT_Smart_Torque_2 is supported. The last branch
                // keeps the V2 trim in every remaining case, including an IsSmartAdvantageCal
                // calibration without that TIS.
                DisableTrim(SystemName.ST2_Type_Fuel_Economy_Adjustment_Factor_V2, false);
                DisableTrim(SystemName.ST2_Fuel_Economy_Adjustment_Factor, false);
            }
            else if (Library.IsTisSupported(Non_ADEPT_Smart_Torque_2) && !EcmManager.Instance.IsAdeptCal())
            {
                //since non-ADEPT or Smart advantage, not adept, disable ADEPT parameter.
                DisableTrim(SystemName.ST2_Type_Fuel_Economy_Adjustment_Factor_V2, true);
            }
            else
            {
                //since ADEPT non-ADEPT parameter, disable non-ADEPT parameter.
                DisableTrim(SystemName.ST2_Fuel_Economy_Adjustment_Factor, true);
            }

            // For calibrations where IsAdeptCal is false, the Speed and Torque Options feature and
            // trim are disabled when either Smart Torque 2 TIS is supported. This runs after the
            // selection rebuild above, so that rebuild still happens, but the trim ends up
            // disabled.
            if (!EcmManager.Instance.IsAdeptCal())
            {
                //since not adept, remove Speed & Torque Options
                if ((Library.IsTisSupported(SmartAdv_ADEPT_Smart_Torque_2))
                    || (Library.IsTisSupported(Non_ADEPT_Smart_Torque_2)))
                {
                    // The feature is disabled with the flag set and the selection trim with it
                    // cleared, the same split used for the Smart Torque 2 feature below.
                    DisableFeature(SystemName.Speed_Torque_Options_Enable, true);
                    DisableTrim(SystemName.Speed_Torque_Options_Selection, false);
                }
            }

            // The Smart_Torque_2_Enable feature stays enabled only for calibrations where
            // IsSmartAdvantageCal is true.
            if (!EcmManager.Instance.IsSmartAdvantageCal())
            {
                //since not smart advantage, remove Smart Torque 2 feature
                DisableFeature(SystemName.Smart_Torque_2_Enable, false);
            }
            #endregion Smart Torque 2 (Percent of fuel savings)
            #region Intelligent Coast Management

            //Convert tool option value to trim option.
            //Read ICM Operating Mode Tool Option 
            //from ECM data
            if (Library.IsTisSupported(INTELLIGENT_COAST_MANAGEMENT_VER_2))
            {
                // The ICM tool option arrives already as ints, with no byte decoding and no
                // eight-value cap. An empty array skips the block and leaves the trim's Selection
                // untouched.
                int cntICM = 0;
                int[] toolOptionICMValues = EcmManager.Instance.ReadICMOperatingModeToolOption();
                if (toolOptionICMValues.Length != 0)
                {

                    //from there, value as ToolOption and ...
                    TrimStructure trim = Library.TrimData.RetrieveTrimRecord(SystemName.Intelligent_Coast_Management_Operating_Mode);
                    //create selection just add values from tool option.
                    Dictionary<int, SelectionFormat> dic = new Dictionary<int, SelectionFormat>();
                    // Distinct values 0, 1 and 2 pick Selection[0] to Selection[2], and other
                    // values are ignored. Example: values 2, 0, 2 add keys 2 and 0, so the list
                    // keeps Selection[2] and Selection[0] and drops Selection[1].
                    for (cntICM = 0; cntICM < toolOptionICMValues.Length; cntICM++)
                    {
                        if (dic.ContainsKey(toolOptionICMValues[cntICM]) == false)
                        {
                            switch (toolOptionICMValues[cntICM])
                            {

                                case 0:
                                    dic.Add(toolOptionICMValues[cntICM], trim.Selection[0]);
                                    break;

                                case 1:
                                    dic.Add(toolOptionICMValues[cntICM], trim.Selection[1]);
                                    break;

                                case 2:
                                    dic.Add(toolOptionICMValues[cntICM], trim.Selection[2]);
                                    break;
                            }
                        }
                    }
                    // Replaces Selection wholesale. A non-empty tool option array with no value
                    // from 0 to 2 leaves an empty selection list.
                    trim.Selection = dic.Values.ToArray();//put Selection.
                                                          //then write it to Library.
                    Library.TrimData.SetTrimRecord(trim);
                }
            }
            #endregion Intelligent Coast Management
            #region Maximum Vehicle Speed Control
            // Same rebuild for MVSC_Control_Mode. Values 0, 1 and 2 map to Selection[0] to
            // Selection[2], duplicates and other values are skipped, and an empty tool option
            // array leaves the record untouched.
            if (Library.IsTisSupported(MAXIMUM_VEHICLE_SPEED_CONTROL_TIS))
            {
                int cntMVSC = 0;
                int[] toolOptionMVSCValues = EcmManager.Instance.ReadMVSCControlModeToolOption();
                if (toolOptionMVSCValues.Length != 0)
                {

                    //from there, value as ToolOption and ...
                    TrimStructure trim = Library.TrimData.RetrieveTrimRecord(SystemName.MVSC_Control_Mode);
                    //create selection just add values from tool option.
                    Dictionary<int, SelectionFormat> dic = new Dictionary<int, SelectionFormat>();
                    // Example: values 1, 1, 5 add only key 1, so the control mode list ends with
                    // Selection[1] alone.
                    for (cntMVSC = 0; cntMVSC < toolOptionMVSCValues.Length; cntMVSC++)
                    {
                        if (dic.ContainsKey(toolOptionMVSCValues[cntMVSC]) == false)
                        {
                            switch (toolOptionMVSCValues[cntMVSC])
                            {

                                case 0:
                                    dic.Add(toolOptionMVSCValues[cntMVSC], trim.Selection[0]);
                                    break;

                                case 1:
                                    dic.Add(toolOptionMVSCValues[cntMVSC], trim.Selection[1]);
                                    break;

                                case 2:
                                    dic.Add(toolOptionMVSCValues[cntMVSC], trim.Selection[2]);
                                    break;
                            }
                        }
                    }
                    // The record is written back only when at least one tool option value was
                    // read.
                    trim.Selection = dic.Values.ToArray();//put Selection.
                                                          //then write it to Library.
                    Library.TrimData.SetTrimRecord(trim);
                }
            }

            #endregion

            #region Predictive Gear Shifting Configuration Type
            // Same rebuild for the predictive gear shifting configuration, with the mapping offset
            // by one. Values 1, 2 and 3 pick Selection[0] to Selection[2], and 0 is ignored.
            // Example: values 3, 1 keep Selection[2] and Selection[0].
            if (Library.IsTisSupported(Predictive_Gear_Shifting_Configuration_Type))
            {
                int cntPGS = 0;
                int[] toolOptionValues = EcmManager.Instance.ReadPredictiveGearShiftingConfigurationToolOption();
                if (toolOptionValues.Length != 0)
                {
                    //from there, value as ToolOption and ...
                    TrimStructure trim = Library.TrimData.RetrieveTrimRecord(SystemName.Predictive_Gear_Shifting_Configuration_Type);
                    //create selection just add values from tool option.
                    Dictionary<int, SelectionFormat> dic = new Dictionary<int, SelectionFormat>();
                    for (cntPGS = 0; cntPGS < toolOptionValues.Length; cntPGS++)
                    {
                        if (dic.ContainsKey(toolOptionValues[cntPGS]) == false)
                        {
                            switch (toolOptionValues[cntPGS])
                            {
                                case 1:
                                    dic.Add(toolOptionValues[cntPGS], trim.Selection[0]);
                                    break;

                                case 2:
                                    dic.Add(toolOptionValues[cntPGS], trim.Selection[1]);
                                    break;

                                case 3:
                                    dic.Add(toolOptionValues[cntPGS], trim.Selection[2]);
                                    break;
                            }
                        }
                    }
                    // Selection is replaced with only the mapped entries. If the ECM reports only
                    // 0, the list becomes empty.
                    trim.Selection = dic.Values.ToArray();//put Selection.
                                                          //then write it to Library.
                    Library.TrimData.SetTrimRecord(trim);
                }
            }
            #endregion
        }



        /// <summary>
        /// Copies old and new values from the new version parameters to the old ones, unless in demo mode.
        /// </summary>
        public override void AuxiliaryFunction2()
        {
            // In demo mode nothing is copied. Otherwise each supported newer version copies
            // OldValue and NewValue, with error code and message, from its new parameter into the
            // old-named one that AuxiliaryFunction1 remapped and disabled. The old parameter then
            // mirrors the live version.
            if (!EcmManager.Instance.DemoMode)
            {

                // The ICM Ver2 Enable feeds the old Enable. When the destination carries
                // AlternateTisAvailable, its UI operations also follow the source, as handled in
                // CopyValues.
                if (Library.IsTisSupported(INTELLIGENT_COAST_MANAGEMENT_VER_2))
                {
                    //copy value of new version TIS trim to old.
                    CopyValues(SystemName.Intelligent_Coast_Management_Ver2_Enable, SystemName.Intelligent_Coast_Management_Enable, true, true);
                }
                if (Library.IsTisSupported(INTELLIGENT_COAST_MANAGEMENT_EXTENSION_VER_2))
                {
                    CopyValues(SystemName.Intelligent_Coast_Management_Extension_Ver2_Enable, SystemName.ICM_Extension_Enable, true, true);
                }
                // The Driver_Reward2 switch and the three DR2 thresholds feed the old-named ones.
                // The user-selectable switches are not copied.
                if (Library.IsTisSupported(DRIVER_REWARD_2_TIS))
                {
                    CopyValues(SystemName.Driver_Reward2_Enable, SystemName.Driver_Reward_Enable, true, true);
                    CopyValues(SystemName.DR2_Fuel_Economy_Threshold1, SystemName.DR_Fuel_Economy_Threshold1, true, true);
                    CopyValues(SystemName.DR2_Fuel_Economy_Threshold2, SystemName.DR_Fuel_Economy_Threshold2, true, true);
                    CopyValues(SystemName.DR2_Fuel_Economy_Threshold3, SystemName.DR_Fuel_Economy_Threshold3, true, true);

                    
                }
                // Only the five dataplates that AuxiliaryFunction1 disabled are filled; year and
                // VIN are not copied.
                if (Library.IsTisSupported(Customer_Information_Ver2))
                {
                    CopyValues(SystemName.Customer_Name_Ver2, SystemName.Customer_Name, true, true);
                    CopyValues(SystemName.Customer_Location_Ver2, SystemName.Customer_Location, true, true);
                    CopyValues(SystemName.OEM_Name_Ver2, SystemName.OEM_Name, true, true);
                    CopyValues(SystemName.OEM_Vehicle_Or_Equipment_Model_Ver2, SystemName.OEM_Vehicle_Or_Equipment_Model, true, true);
                    CopyValues(SystemName.Unit_Number_Ver2, SystemName.Unit_Number, true, true);

                }
                // For parking-brake interaction, both the Enable and the user-selectable parameter
                // are copied, whereas most other features copy only their Enable.
                if (Library.IsTisSupported(Idle_Shutdown_Parking_Brake_Switch_Interaction_Ver2_TIS))
                {
                    CopyValues(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable_ver2, SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable, true, true);
                    CopyValues(SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable_ver2, SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable, true, true);
                }


                // The LBSC checks are independent here. If both TIS ids are supported, the version
                // 3 copy runs second, so LBSC_Enable ends with LBSC_Ver3_Enable's values.
                if (Library.IsTisSupported(LOAD_BASED_SPEED_CONTROL_2_TIS))
                {

                    CopyValues(SystemName.LBSC2_Enable, SystemName.LBSC_Enable, true, true);
                }
                if (Library.IsTisSupported(LOAD_BASED_SPEED_CONTROL_3_TIS))
                {
                    CopyValues(SystemName.LBSC_Ver3_Enable, SystemName.LBSC_Enable, true, true);
                    // The single version 3 breakpoint is copied into LBSC_High_RPM_Breakpoint.
                    // LBSC_Low_RPM_Breakpoint receives nothing.
                    CopyValues(SystemName.LBSC_RPM_Breakpoint, SystemName.LBSC_High_RPM_Breakpoint, true, true);
                }
                // Both idle shutdown blocks copy the Idle_Shutdown2 timing trims and differ only
                // in the Enable source. With both ids supported, the version 2 Enable wins because
                // it is copied last.
                if (Library.IsTisSupported(IDLE_SHUTDOWN_VER_3_TIS))
                {
                    CopyValues(SystemName.Idle_Shutdown3_Enable, SystemName.Idle_Shutdown_Enable, true, true);
                    CopyValues(SystemName.Idle_Shutdown2_Period, SystemName.Idle_Shutdown_Period, true, true);
                    CopyValues(SystemName.Idle_Shutdown2_Warning_Period, SystemName.Idle_Shutdown_Warning_Period, true, true);
                }
                if (Library.IsTisSupported(IDLE_SHUTDOWN_VER_2_TIS))
                {
                    CopyValues(SystemName.Idle_Shutdown2_Enable, SystemName.Idle_Shutdown_Enable, true, true);
                    CopyValues(SystemName.Idle_Shutdown2_Period, SystemName.Idle_Shutdown_Period, true, true);
                    CopyValues(SystemName.Idle_Shutdown2_Warning_Period, SystemName.Idle_Shutdown_Warning_Period, true, true);
                }

                if (Library.IsTisSupported(IDLE_SHUTDOWN_PTO_VER_2_TIS))
                {
                    CopyValues(SystemName.Idle_Shutdown_PTO_Enable_ver2, SystemName.Idle_Shutdown_PTO_Enable, true, true);

                }


                if (Library.IsTisSupported(IDLE_SHUTDOWN_TEMPERATURE_VER_2_TIS))
                {
                    CopyValues(SystemName.Idle_Shutdown_Temperature_Enable_ver2, SystemName.Idle_Shutdown_Temperature_Enable, true, true);
                }

                if (Library.IsTisSupported(REAR_AXLE_RATIO_SWITCH_VER_2_TIS))
                {
                    CopyValues(SystemName.Rear_Axle_Ratio_High_Ver2, SystemName.Rear_Axle_Ratio_High, true, true);
                }

                if (Library.IsTisSupported(TRANSMISSION_SETUP_VERSION_2))
                {
                    CopyValues(SystemName.Top_Gear_Ratio_Ver2, SystemName.Top_Gear_Ratio, true, true);
                    CopyValues(SystemName.Gear_Down_Gear_Ratio_Ver2, SystemName.Gear_Down_Gear_Ratio, true, true);
                }

                // With both anti-tamper ids supported, the version 2 block below runs after this
                // one and overwrites VSS_Tamper_Enable.
                if (Library.IsTisSupported(VSS_ANTI_TAMPER_VERSION_3))
                {
                    CopyValues(SystemName.VSS_Tamper_Ver3_Enable, SystemName.VSS_Tamper_Enable, true, true);
                }
                if (Library.IsTisSupported(VSS_ANTI_TAMPER_VERSION_2))
                {
                    CopyValues(SystemName.VSS_Tamper_Ver2_Enable, SystemName.VSS_Tamper_Enable, true, true);
                }

                // Likewise for powertrain protection: the version 2 copy below runs last when both
                // ids are supported.
                if (Library.IsTisSupported(POWER_TRAIN_PROTECTION_VER_3))
                {
                    CopyValues(SystemName.PTP_Ver3_Enable, SystemName.PTP_Enable, true, true);
                }

                if (Library.IsTisSupported(POWER_TRAIN_PROTECTION_VER_2))
                {
                    CopyValues(SystemName.PTP_Ver2_Enable, SystemName.PTP_Enable, true, true);
                }
                // The direction is reversed here: ST2_Fuel_Economy_Adjustment_Factor, the trim
                // kept when IsAdeptCal is false, feeds the V2 trim.
                if ((Library.IsTisSupported(Non_ADEPT_Smart_Torque_2)) && (false == EcmManager.Instance.IsAdeptCal()))
                {
                    //this TIS is for alternate for new version, sync only required when not adept.
                    CopyValues(SystemName.ST2_Fuel_Economy_Adjustment_Factor, 
                        SystemName.ST2_Type_Fuel_Economy_Adjustment_Factor_V2, true, true);
                }
            }
        }

        /// <summary>
        /// Copies values from the old version parameters to the new ones.
        /// </summary>
        public override void AuxiliaryFunction3()
        {
            // Copies from the old-named parameters into the newer ones. Most calls pass copyOld
            // false, so only NewValue, error code and message move and each new parameter keeps
            // its own OldValue. The two ICM pairs and the LBSC_Enable to LBSC_Ver3_Enable copy
            // also move OldValue. There is no demo-mode check here.
            if (Library.IsTisSupported(INTELLIGENT_COAST_MANAGEMENT_VER_2))
            {
                CopyValues(SystemName.Intelligent_Coast_Management_Enable, SystemName.Intelligent_Coast_Management_Ver2_Enable, true, true);
            }

            if (Library.IsTisSupported(INTELLIGENT_COAST_MANAGEMENT_EXTENSION_VER_2))
            {
                CopyValues(SystemName.ICM_Extension_Enable, SystemName.Intelligent_Coast_Management_Extension_Ver2_Enable, true, true);
            }

            if (Library.IsTisSupported(DRIVER_REWARD_2_TIS))
            {
                // The old Driver Reward switch and thresholds feed the version 2 ones, the reverse
                // of AuxiliaryFunction2.
                CopyValues(SystemName.Driver_Reward_Enable, SystemName.Driver_Reward2_Enable, false, true);
                CopyValues(SystemName.DR_Fuel_Economy_Threshold1, SystemName.DR2_Fuel_Economy_Threshold1, false, true);
                CopyValues(SystemName.DR_Fuel_Economy_Threshold2, SystemName.DR2_Fuel_Economy_Threshold2, false, true);
                CopyValues(SystemName.DR_Fuel_Economy_Threshold3, SystemName.DR2_Fuel_Economy_Threshold3, false, true);
            }
            if (Library.IsTisSupported(Customer_Information_Ver2))
            {
                // The old-named dataplates feed the five _Ver2 dataplates; year and VIN are again
                // left out.
                CopyValues(SystemName.Customer_Name, SystemName.Customer_Name_Ver2, false, true);
                CopyValues(SystemName.Customer_Location, SystemName.Customer_Location_Ver2, false, true);
                CopyValues(SystemName.OEM_Name, SystemName.OEM_Name_Ver2, false, true);
                CopyValues(SystemName.OEM_Vehicle_Or_Equipment_Model, SystemName.OEM_Vehicle_Or_Equipment_Model_Ver2, false, true);
                CopyValues(SystemName.Unit_Number, SystemName.Unit_Number_Ver2, false, true);
            }

            if (Library.IsTisSupported(Idle_Shutdown_Parking_Brake_Switch_Interaction_Ver2_TIS))
            {
                CopyValues(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable, SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable_ver2, false, true);
                CopyValues(SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable, SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable_ver2, false, true);
            }

            if (Library.IsTisSupported(LOAD_BASED_SPEED_CONTROL_2_TIS))
            {
                CopyValues(SystemName.LBSC_Enable, SystemName.LBSC2_Enable, false, true);
            }
            if (Library.IsTisSupported(LOAD_BASED_SPEED_CONTROL_3_TIS))
            {
                // Unlike the version 2 LBSC copy just above, this one passes copyOld true, so
                // LBSC_Ver3_Enable's OldValue is overwritten too.
                CopyValues(SystemName.LBSC_Enable, SystemName.LBSC_Ver3_Enable, true, true);
                // The reverse of the breakpoint copy in AuxiliaryFunction2: the High breakpoint
                // feeds the single version 3 breakpoint.
                CopyValues(SystemName.LBSC_High_RPM_Breakpoint, SystemName.LBSC_RPM_Breakpoint, false, true);
            }
            if (Library.IsTisSupported(IDLE_SHUTDOWN_VER_3_TIS))
            {
                // The old Enable and period feed the version 3 Enable and Idle_Shutdown2_Period.
                // With version 2 also supported, the block below writes the same period trim
                // again.
                CopyValues(SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown3_Enable, false, true);
                CopyValues(SystemName.Idle_Shutdown_Period, SystemName.Idle_Shutdown2_Period, false, true);
            }
            if (Library.IsTisSupported(IDLE_SHUTDOWN_VER_2_TIS))
            {
                CopyValues(SystemName.Idle_Shutdown_Enable, SystemName.Idle_Shutdown2_Enable, false, true);
                CopyValues(SystemName.Idle_Shutdown_Period, SystemName.Idle_Shutdown2_Period, false, true);

            }
            if (Library.IsTisSupported(IDLE_SHUTDOWN_PTO_VER_2_TIS))
            {
                CopyValues(SystemName.Idle_Shutdown_PTO_Enable, SystemName.Idle_Shutdown_PTO_Enable_ver2, false, true);
            }

            if (Library.IsTisSupported(IDLE_SHUTDOWN_TEMPERATURE_VER_2_TIS))
            {
                CopyValues(SystemName.Idle_Shutdown_Temperature_Enable, SystemName.Idle_Shutdown_Temperature_Enable_ver2, false, true);
            }

            if (Library.IsTisSupported(REAR_AXLE_RATIO_SWITCH_VER_2_TIS))
            {
                CopyValues(SystemName.Rear_Axle_Ratio_High, SystemName.Rear_Axle_Ratio_High_Ver2, false, true);
            }


            if (Library.IsTisSupported(TRANSMISSION_SETUP_VERSION_2))
            {
                CopyValues(SystemName.Top_Gear_Ratio, SystemName.Top_Gear_Ratio_Ver2, false, true);
                CopyValues(SystemName.Gear_Down_Gear_Ratio, SystemName.Gear_Down_Gear_Ratio_Ver2, false, true);
            }

            if (Library.IsTisSupported(VSS_ANTI_TAMPER_VERSION_3))
            {
                CopyValues(SystemName.VSS_Tamper_Enable, SystemName.VSS_Tamper_Ver3_Enable, false, true);
            }
            if (Library.IsTisSupported(VSS_ANTI_TAMPER_VERSION_2))
            {
                CopyValues(SystemName.VSS_Tamper_Enable, SystemName.VSS_Tamper_Ver2_Enable, false, true);
            }

            // The reverse of the Smart Torque 2 copy in AuxiliaryFunction2: the V2 trim feeds
            // ST2_Fuel_Economy_Adjustment_Factor.
            if ((Library.IsTisSupported(Non_ADEPT_Smart_Torque_2)) && (false == EcmManager.Instance.IsAdeptCal()))
            {
                //this TIS is for alternate for new version, sync only required when not adept.
                CopyValues(SystemName.ST2_Type_Fuel_Economy_Adjustment_Factor_V2, 
                    SystemName.ST2_Fuel_Economy_Adjustment_Factor, false, true);
            }
        }
        /// <summary>
        /// Copies new values from the new version parameters to the old ones.
        /// </summary>
        public override void AuxiliaryFunction4()
        {
            // Same direction and pairs as AuxiliaryFunction2, but with copyOld false. Only
            // NewValue, error code and message move into the old-named parameters, and their
            // OldValue is kept. There is no demo-mode check, and the idle shutdown warning period
            // is not copied.
            if (Library.IsTisSupported(INTELLIGENT_COAST_MANAGEMENT_VER_2))
            {
                CopyValues(SystemName.Intelligent_Coast_Management_Ver2_Enable, SystemName.Intelligent_Coast_Management_Enable, false, true);
            }

            if (Library.IsTisSupported(INTELLIGENT_COAST_MANAGEMENT_EXTENSION_VER_2))
            {
                CopyValues(SystemName.Intelligent_Coast_Management_Extension_Ver2_Enable, SystemName.ICM_Extension_Enable, false, true);
            }

            if (Library.IsTisSupported(DRIVER_REWARD_2_TIS))
            {
                // The version 2 Driver Reward switch and thresholds feed the old-named ones.
                CopyValues(SystemName.Driver_Reward2_Enable, SystemName.Driver_Reward_Enable, false, true);
                CopyValues(SystemName.DR2_Fuel_Economy_Threshold1, SystemName.DR_Fuel_Economy_Threshold1, false, true);
                CopyValues(SystemName.DR2_Fuel_Economy_Threshold2, SystemName.DR_Fuel_Economy_Threshold2, false, true);
                CopyValues(SystemName.DR2_Fuel_Economy_Threshold3, SystemName.DR_Fuel_Economy_Threshold3, false, true);
            }
            if (Library.IsTisSupported(Customer_Information_Ver2))
            {
                CopyValues(SystemName.Customer_Name_Ver2, SystemName.Customer_Name, false, true);
                CopyValues(SystemName.Customer_Location_Ver2, SystemName.Customer_Location, false, true);
                CopyValues(SystemName.OEM_Name_Ver2, SystemName.OEM_Name, false, true);
                CopyValues(SystemName.OEM_Vehicle_Or_Equipment_Model_Ver2, SystemName.OEM_Vehicle_Or_Equipment_Model, false, true);
                CopyValues(SystemName.Unit_Number_Ver2, SystemName.Unit_Number, false, true);
            }

            if (Library.IsTisSupported(Idle_Shutdown_Parking_Brake_Switch_Interaction_Ver2_TIS))
            {
                CopyValues(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable_ver2, SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable, false, true);
                CopyValues(SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable_ver2, SystemName.Idle_Shutdown_Parking_Brake_Switch_User_Selectable, false, true);
            }

            if (Library.IsTisSupported(LOAD_BASED_SPEED_CONTROL_2_TIS))
            {
                CopyValues(SystemName.LBSC2_Enable, SystemName.LBSC_Enable, false, true);
            }
            if (Library.IsTisSupported(LOAD_BASED_SPEED_CONTROL_3_TIS))
            {
                CopyValues(SystemName.LBSC_Ver3_Enable, SystemName.LBSC_Enable, false, true);
                // The single version 3 breakpoint's new value feeds LBSC_High_RPM_Breakpoint.
                CopyValues(SystemName.LBSC_RPM_Breakpoint, SystemName.LBSC_High_RPM_Breakpoint, false, true);
            }

            if (Library.IsTisSupported(IDLE_SHUTDOWN_VER_3_TIS))
            {
                CopyValues(SystemName.Idle_Shutdown3_Enable, SystemName.Idle_Shutdown_Enable, false, true);
                CopyValues(SystemName.Idle_Shutdown2_Period, SystemName.Idle_Shutdown_Period, false, true);
            }
            if (Library.IsTisSupported(IDLE_SHUTDOWN_VER_2_TIS))
            {
                CopyValues(SystemName.Idle_Shutdown2_Enable, SystemName.Idle_Shutdown_Enable, false, true);
                CopyValues(SystemName.Idle_Shutdown2_Period, SystemName.Idle_Shutdown_Period, false, true);
            }

            if (Library.IsTisSupported(IDLE_SHUTDOWN_PTO_VER_2_TIS))
            {
                CopyValues(SystemName.Idle_Shutdown_PTO_Enable_ver2, SystemName.Idle_Shutdown_PTO_Enable, false, true);
            }

            if (Library.IsTisSupported(IDLE_SHUTDOWN_TEMPERATURE_VER_2_TIS))
            {
                CopyValues(SystemName.Idle_Shutdown_Temperature_Enable_ver2, SystemName.Idle_Shutdown_Temperature_Enable, false, true);
            }

            if (Library.IsTisSupported(REAR_AXLE_RATIO_SWITCH_VER_2_TIS))
            {
                CopyValues(SystemName.Rear_Axle_Ratio_High_Ver2, SystemName.Rear_Axle_Ratio_High, false, true);
            }

            if (Library.IsTisSupported(TRANSMISSION_SETUP_VERSION_2))
            {
                CopyValues(SystemName.Top_Gear_Ratio_Ver2, SystemName.Top_Gear_Ratio, false, true);
                CopyValues(SystemName.Gear_Down_Gear_Ratio_Ver2, SystemName.Gear_Down_Gear_Ratio, false, true);
            }

            if (Library.IsTisSupported(VSS_ANTI_TAMPER_VERSION_3))
            {
                CopyValues(SystemName.VSS_Tamper_Ver3_Enable, SystemName.VSS_Tamper_Enable, false, true);
            }
            if (Library.IsTisSupported(VSS_ANTI_TAMPER_VERSION_2))
            {
                CopyValues(SystemName.VSS_Tamper_Ver2_Enable, SystemName.VSS_Tamper_Enable, false, true);
            }

            // ST2_Fuel_Economy_Adjustment_Factor feeds the V2 trim, matching the direction used in
            // AuxiliaryFunction2.
            if ((Library.IsTisSupported(Non_ADEPT_Smart_Torque_2)) && (false == EcmManager.Instance.IsAdeptCal()))
            {
                //this TIS is for alternate for new version, sync only required when not adept.
                CopyValues(SystemName.ST2_Fuel_Economy_Adjustment_Factor, 
                    SystemName.ST2_Type_Fuel_Economy_Adjustment_Factor_V2, false, true);
            }
        }
        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void AuxiliaryFunction5()
        {

        }

        /// <summary>
        /// Methods to change TIS ID of a parameter
        /// </summary>
        /// <param name="systemName">SystemName</param>
        /// <param name="tisId">New TIS ID</param>
        private void ChangeTisId(SystemName systemName, Int16 tisId)
        {

            // The indexer assignment adds the key if it is missing and overwrites it otherwise, so
            // repeated calls for one parameter leave the last id. In AuxiliaryFunction1 the later
            // of two overlapping blocks decides, as with trip information and VSS sensitivity.
            Library.TisIdDictionary[systemName] = tisId;

        }

        /// <summary>
        /// Redirects a parameter's dependencies: every Dependency entry whose SystemNameC2 equals
        /// originalId is renamed to newId, and the record is written back. Example: if a trim
        /// listed PTP_User_Selectable and PTP_Enable, calling with PTP_Enable and PTP_Ver3_Enable
        /// leaves PTP_User_Selectable and PTP_Ver3_Enable.
        /// </summary>
        private void ChangeDependency(SystemName parameter, SystemName originalId, SystemName newId)
        {
            // The type decides which table holds the record. The switch below compares for
            // equality, so only a type that is exactly Feature or exactly Trim is handled. Any
            // other value, Dataplate included, leaves the parameter unchanged.
            ParameterTypes pType = Library.GetTypeBySystemName(parameter);

            switch (pType)
            {
                case ParameterTypes.Feature:
                    {
                        FeatureStructure tmp = Library.FeatureData.RetrieveFeatureRecord(parameter);
                        // Every match is renamed, not just the first, so duplicate entries for
                        // originalId all move. If nothing matches, the record is stored back as it
                        // was.
                        for (int i = 0; i < tmp.Dependency.Length; i++)
                        {
                            if (tmp.Dependency[i].SystemNameC2 == originalId)
                            {
                                tmp.Dependency[i].SystemNameC2 = newId;
                            }
                        }
                        // The edited record is stored through SetFeatureRecord whether or not any
                        // entry matched.
                        Library.FeatureData.SetFeatureRecord(tmp);
                        break;
                    }
                case ParameterTypes.Trim:
                    {
                        TrimStructure tmp = Library.TrimData.RetrieveTrimRecord(parameter);
                        for (int i = 0; i < tmp.Dependency.Length; i++)
                        {
                            if (tmp.Dependency[i].SystemNameC2 == originalId)
                            {
                                tmp.Dependency[i].SystemNameC2 = newId;
                            }
                        }
                        Library.TrimData.SetTrimRecord(tmp);
                        break;
                    }
            }


        }

        /// <summary>
        /// Remove Param Dependency
        /// </summary>
        /// <param name="parameter">SystemName</param>
        /// <param name="removeId">removeId</param>
        private void RemoveDependency(SystemName parameter, SystemName removeId)
        {
            // Uses the same type lookup and matching as ChangeDependency, but each matching slot
            // is cleared instead of renamed. The Dependency array keeps its length and its other
            // entries.
            ParameterTypes pType = Library.GetTypeBySystemName(parameter);

            switch (pType)
            {
                case ParameterTypes.Feature:

                    {
                        FeatureStructure structure = Library.FeatureData.RetrieveFeatureRecord(parameter);
                        for (int i = 0; i < structure.Dependency.Length; i++)
                        {
                            if (structure.Dependency[i].SystemNameC2 == removeId)
                            {
                                // Array.SetValue(null, i) clears slot i in place, so later loops
                                // over this array still visit the slot.
                                structure.Dependency.SetValue(null, i);

                            }
                        }
                        Library.FeatureData.SetFeatureRecord(structure);
                        break;
                    }
                case ParameterTypes.Trim:
                    {
                        TrimStructure tStructure = Library.TrimData.RetrieveTrimRecord(parameter);
                        for (int i = 0; i < tStructure.Dependency.Length; i++)
                        {
                            if (tStructure.Dependency[i].SystemNameC2 == removeId)
                            {
                                tStructure.Dependency.SetValue(null, i);

                            }
                        }
                        Library.TrimData.SetTrimRecord(tStructure);
                        break;
                    }
            }

        }

        /// <summary>
        /// Copies values between two parameters of the same kind. The kind is taken from the source
        /// only, so the destination must be in the same table. copyOld moves OldValue; copyNew
        /// moves NewValue together with ErrorCode and ErrorMessage, so a copied new value always
        /// carries the source's error state. Example: AuxiliaryFunction4 passes false, true,
        /// leaving the destination's OldValue as it was.
        /// </summary>
        private void CopyValues(SystemName source, SystemName destination, bool copyOld, bool copyNew)
        {
            // The tests are bit masks checked in the order Feature, Trim, Dataplate. A type
            // carrying several flags is handled by the first that matches, and a type with none of
            // them copies nothing.
            if ((Library.GetTypeBySystemName(source) & ParameterTypes.Feature) == ParameterTypes.Feature)
            {

                FeatureStructure s = Library.FeatureData.RetrieveFeatureRecord(source);
                FeatureStructure d = Library.FeatureData.RetrieveFeatureRecord(destination);
                if (copyOld)
                {
                    d.OldValue = s.OldValue;
                }

                if (copyNew)
                {
                    d.NewValue = s.NewValue;
                    d.ErrorCode = s.ErrorCode;
                    d.ErrorMessage = s.ErrorMessage;
                }

                // When the destination's Operations include AlternateTisAvailable, its
                // UIOperationTypes become the source's Operations plus that flag. The old
                // parameter's UI operations thus follow its source. Example: source Operations of
                // None give destination UIOperationTypes equal to AlternateTisAvailable alone.
                if ((d.Operations & OperationTypes.AlternateTisAvailable) > 0)
                {
                    d.UIOperationTypes = s.Operations | OperationTypes.AlternateTisAvailable;
                }

                // The destination is written back in every case, even when both copy flags are
                // false and no UI flag applies.
                Library.FeatureData.SetFeatureRecord(d);
            }
            else if ((Library.GetTypeBySystemName(source) & ParameterTypes.Trim) == ParameterTypes.Trim)
            {

                // Trim branch: same steps as the feature branch, on TrimData records.
                TrimStructure s = Library.TrimData.RetrieveTrimRecord(source);
                TrimStructure d = Library.TrimData.RetrieveTrimRecord(destination);
                
                if (copyOld)
                {
                    d.OldValue = s.OldValue;
                }

                if (copyNew)
                {
                    d.NewValue = s.NewValue;
                    d.ErrorCode = s.ErrorCode;
                    d.ErrorMessage = s.ErrorMessage;
                }

                if ((d.Operations & OperationTypes.AlternateTisAvailable) > 0)
                {
                    d.UIOperationTypes = s.Operations | OperationTypes.AlternateTisAvailable;
                }

                Library.TrimData.SetTrimRecord(d);
            }
            else if ((Library.GetTypeBySystemName(source) & ParameterTypes.Dataplate) == ParameterTypes.Dataplate)
            {
                // The dataplate branch copies values only; there is no AlternateTisAvailable
                // handling for dataplates.
                DataplateStructure s = Library.DataplateData.RetrieveDataplateRecord(source);
                DataplateStructure d = Library.DataplateData.RetrieveDataplateRecord(destination);                

                if (copyOld)
                {
                    d.OldValue = s.OldValue;
                }

                if (copyNew)
                {
                    d.NewValue = s.NewValue;
                    d.ErrorCode = s.ErrorCode;
                    d.ErrorMessage = s.ErrorMessage;
                }
                Library.DataplateData.SetDataplateRecord(d);
            }

        }


    }



}
