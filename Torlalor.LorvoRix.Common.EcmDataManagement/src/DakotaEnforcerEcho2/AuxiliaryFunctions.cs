/*
 * Applies per-build restrictions to the configuration loaded for one calibration. After the
 * configuration database loads, AuxiliaryFunction1 disables feature and trim entries, makes some
 * read-only and narrows one trim range, based on the library's software phase, product and module.
 * AuxiliaryFunction5 separately disables a block of CBD, speed, temperature and fuel-system trims
 * for three modules. Both read only the Library passed to the base constructor and act through
 * base-class helpers, so their result depends entirely on the phase, product and module the
 * library was built with. The other three hooks are left empty.
 */
using System.Data.SqlServerCe;
using System.Linq;
using System.Windows.Forms;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.DakotaEnforcerEcho2
{
    /// <summary>
    /// Holds no state of its own. Every decision reads Library.SoftwarePhase, Library.ProductId or
    /// Library.ModuleId, and every change goes through the inherited DisableFeature, DisableTrim,
    /// MakeFeatureReadOnly, MakeTrimReadOnly and ChangeTrimRange helpers.
    /// </summary>
    public class AuxiliaryFunctions : AuxiliaryFunctionsBaseClass
    {
        /// <summary>
        /// The top byte of the software phase, bits 24 to 31, is treated as the major phase.
        /// Masking with this value and shifting right by 24 leaves a number from 0 to 255, which
        /// fits the ushort it is cast to. Example: phase 0x04120000 masks to 0x04000000 and shifts
        /// to 4.
        /// </summary>
        const long MAJOR_PHASE_MASK = 0xff000000;  /* Major Phase Bits Mask */
        /// <summary>
        /// Keeps the next byte, bits 16 to 23. For phase 0x04120000 this yields 0x00120000.
        /// </summary>
        const long MINOR_PHASE_MASK = 0x00ff0000; /* Minor Phase Bits Mask */


        #region Main Method Handlers

        /// <summary>
        /// Main constructor for Aux Functions.
        /// The constructor initializes all objects and
        /// variables for the AuxFunctions class.  All initial
        /// variable and registry work should be done here.
        /// </summary>
        /// <param name="library"></param>
        public AuxiliaryFunctions(LibraryBaseClass library)
            : base(library)
        {

        }


        /// <summary>
        /// Function called after the Configuration database
        /// is loaded.  Maintains the same format as most
        /// OI menu items.
        /// </summary>
        public override void AuxiliaryFunction1()
        {
            // These disables run for every product, module and phase, before any of the
            // conditional blocks below.
            DisableFeature(SystemName.Oil_Level_Enable);
            DisableTrim(SystemName.Oil_Level_Power_Angle_Known);
            DisableTrim(SystemName.Oil_Level_Power_Angle);
            DisableTrim(SystemName.Oil_Level_Sump_Configuration);
            DisableFeature(SystemName.Coolant_Level_Sensor_Enable);
            DisableFeature(SystemName.Ether_Injection_Enable);
            DisableTrim(SystemName.Ether_Injection_System_Type);
            DisableTrim(SystemName.HSG_Governed_Speed);
            DisableTrim(SystemName.Tool_HSG_OEM_Breakpoint_Speed_Min);
            DisableTrim(SystemName.Tool_HSG_OEM_Breakpoint_Speed_Max);
            DisableTrim(SystemName.HSG_Breakpoint_Speed);
            DisableTrim(SystemName.HSG_Governed_Speed_Offset);

            // Extract major software phase from software phase number
            long majorPhase = Library.SoftwarePhase & MAJOR_PHASE_MASK;

            // Extract minor software phase from software phase
            long minorPhase = Library.SoftwarePhase & MINOR_PHASE_MASK;

            // Isolate major phase to make testing easier
            ushort tempPhase = (ushort)(majorPhase >> 24);


            // The phase thresholds below are cumulative, so a lower major phase falls into every
            // block whose limit is above it. Example: major phase 4 meets only tempPhase < 5,
            // while major phase 2 meets all three. This adaptive cruise block is the only phase
            // block that exempts the ISB_AAK, ISL_AAJ and ISM_BCH products.
            if ((tempPhase < 3) && (Library.ProductId != ProductId.ISB_AAK) && (Library.ProductId != ProductId.ISL_AAJ) && (Library.ProductId != ProductId.ISM_BCH))
            {
                DisableFeature(SystemName.Adaptive_Cruise_Control_Enable);
                DisableTrim(SystemName.Adaptive_Cruise_Control_Recovery);
            }
            // There is no product exemption here. Shift Manager, PTP and FIW entries are disabled
            // for any build below major phase 4.
            if (tempPhase < 4)
            {
                DisableFeature(SystemName.Shift_Manager_Enable);
                DisableTrim(SystemName.LBSC_Low_RPM_Breakpoint);
                DisableTrim(SystemName.LBSC_High_RPM_Breakpoint);
                DisableTrim(SystemName.Clutch_Switch);
                DisableFeature(SystemName.STCG_ASG_Droop_Switch_Enable);
                DisableTrim(SystemName.Accelerator_Interlock_Switch);
                DisableTrim(SystemName.HSG_Speed_2_Select_Sw_Close);
                DisableFeature(SystemName.PTP_Enable);
                DisableTrim(SystemName.PTP_Torque_Limit_Switch_Enable);
                DisableFeature(SystemName.FIW_Enable);
                DisableTrim(SystemName.FIW_Desired_Reference_Speed);
                DisableTrim(SystemName.FIW_PTO_Load_Threshold);
            }
            // Applies to any major phase from 0 to 4.
            if (tempPhase < 5)
            {
                DisableFeature(SystemName.Fire_Truck_Remote_Throttle_Override_Enable);
                DisableTrim(SystemName.Pulses_Per_Mile);
            }

            // Unconditional again, whatever the phase, product or module.
            DisableFeature(SystemName.Expanded_Fan_Type_Enable);
            DisableTrim(SystemName.Variable_Speed_Fan_Type);
            DisableTrim(SystemName.Expanded_Fan_Type_Tool_Options);

            // Only these two products get a range change here, with the same value 1 but opposite
            // flags. Other products keep the range as loaded unless the module switch below
            // changes it.
            if (Library.ProductId == ProductId.ISB_AAK)
            {
                ChangeTrimRange(SystemName.EB_Driveline_Brake_Type, 1, false);
            }
            else if (Library.ProductId == ProductId.ISM_BCH)
            {
                ChangeTrimRange(SystemName.EB_Driveline_Brake_Type, 1, true);
            }

            //if not isl, isb and ism then disable these trims
            if ((Library.ProductId != ProductId.ISB_AAK) && (Library.ProductId != ProductId.ISL_AAJ) && (Library.ProductId != ProductId.ISM_BCH))
            {
                // Every product other than ISB_AAK, ISL_AAJ and ISM_BCH loses this whole set. That
                // includes the urea tank table of six volume points and six level-percent points.
                DisableTrim(SystemName.Max_Road_Speed_Trim_2);
                DisableTrim(SystemName.Switched_RSG_Min_Road_Speed);
                DisableTrim(SystemName.T_RMG_Rate_Limit_Breakpoint_Axis1);
                DisableTrim(SystemName.T_RMG_Rate_Limit_Table1);
                DisableTrim(SystemName.T_RMG_Rate_Limit_Breakpoint_Axis2);
                DisableTrim(SystemName.T_RMG_Rate_Limit_Table2);
                DisableTrim(SystemName.IS_Minimum_Coolant_Temperature);
                DisableTrim(SystemName.RTC_Datalink_Source_Address);
                DisableTrim(SystemName.HSG_Modified_Speed_Type);
                DisableFeature(SystemName.RTC_Conversion_Enable);
                DisableFeature(SystemName.ECM_Time_State);
                DisableFeature(SystemName.Idle_Shutdown_Coolant_Temperature_Enable);
                DisableFeature(SystemName.Parking_Brake_PTO_Enable);
                DisableFeature(SystemName.RTC_From_Datalink_Enable);
                DisableFeature(SystemName.Euro_SR_Enable);
                DisableFeature(SystemName.Electrical_System_Voltage_Enable);
                DisableFeature(SystemName.Switched_RSG_Enable);
                DisableFeature(SystemName.Parking_Brake_Cruise_Enable);
                DisableFeature(SystemName.PPS_Throttle_Enable);
                DisableFeature(SystemName.SDM_Tank_Heater_Control_Enable);
                DisableFeature(SystemName.T_RMG_Variable_Rate_Enable);
                DisableFeature(SystemName.T_NL_Urea_Tank_Enable);
                DisableTrim(SystemName.T_Urea_Tank_Volume);
                DisableTrim(SystemName.T_Urea_Tank_NL_Volume0);
                DisableTrim(SystemName.T_Urea_Tank_NL_Volume1);
                DisableTrim(SystemName.T_Urea_Tank_NL_Volume2);
                DisableTrim(SystemName.T_Urea_Tank_NL_Volume3);
                DisableTrim(SystemName.T_Urea_Tank_NL_Volume4);
                DisableTrim(SystemName.T_Urea_Tank_NL_Volume5);
                DisableTrim(SystemName.T_Urea_Tank_Level_Percent0);
                DisableTrim(SystemName.T_Urea_Tank_Level_Percent1);
                DisableTrim(SystemName.T_Urea_Tank_Level_Percent2);
                DisableTrim(SystemName.T_Urea_Tank_Level_Percent3);
                DisableTrim(SystemName.T_Urea_Tank_Level_Percent4);
                DisableTrim(SystemName.T_Urea_Tank_Level_Percent5);
                

            }

            // Module-specific rules run last. CM875 and CM870 share one branch and CM850 has its
            // own; any other module gets no further changes.
            switch (Library.ModuleId)
            {
                case EcmId.CM875:
                case EcmId.CM870:
                    DisableTrim(SystemName.Transmission_Output_Type); //  must be set to use mag pickup for calibrations with RMG
                    DisableFeature(SystemName.IAH_Control_Enable);
                    // FIW entries are disabled here whatever the phase, so these modules lose them
                    // even at major phase 4 and above.
                    DisableFeature(SystemName.FIW_Enable);
                    DisableTrim(SystemName.FIW_Desired_Reference_Speed);
                    DisableTrim(SystemName.FIW_PTO_Load_Threshold);
                    DisableFeature(SystemName.RMG_Enable);
                    DisableTrim(SystemName.RMG_User_Entered_Accel_Reference);
                    DisableTrim(SystemName.Rear_Axle_Ratio_Switch);
                    DisableTrim(SystemName.Rear_Axle_Ratio_High);
                    DisableFeature(SystemName.Rear_Axle_Ratio_Switch_Configuration);
                    DisableTrim(SystemName.Rear_Axle_Ratio_Switch_Mux_Address);
                    // This runs after the product check above. For CM875 and CM870 it is therefore
                    // the last range change this method makes to the trim, whatever the product.
                    ChangeTrimRange(SystemName.EB_Driveline_Brake_Type, 1, true);
                    DisableFeature(SystemName.CBD_s_Compensation_c);
                    DisableTrim(SystemName.CBD_q_TrimLimitTable_c);
                    DisableTrim(SystemName.CBD_q_max_c);
                    DisableTrim(SystemName.CBD_s_LimitsExceededDisable_c);
                    DisableTrim(SystemName.CBD_x_05Phase16Norm_c);
                    DisableTrim(SystemName.CBD_x_10Phase16Norm_c);
                    DisableTrim(SystemName.CBD_x_15Phase123Norm_c);
                    break;
                case EcmId.CM850:
                    // On CM850 these two entries are made read-only instead of being disabled.
                    MakeTrimReadOnly(SystemName.Electrical_System_Voltage);
                    MakeFeatureReadOnly(SystemName.Water_In_Fuel_Enable);
                    DisableFeature(SystemName.Idle_Shutdown_Relay_Enable);
                    DisableFeature(SystemName.Idle_Shutdown_Temperature_Enable);
                    DisableTrim(SystemName.Idle_Shutdown_No_Override_High_Threshold);
                    DisableTrim(SystemName.Idle_Shutdown_No_Override_Low_Threshold);
                    DisableTrim(SystemName.Idle_Shutdown_Minimum_Ambient_Air_Temperature);
                    DisableFeature(SystemName.Driver_Reward_Enable);
                    DisableTrim(SystemName.DR_CC_RSG_Both_Option);
                    DisableTrim(SystemName.DR_Fuel_Economy_Threshold1);
                    DisableTrim(SystemName.DR_Fuel_Economy_Threshold2);
                    DisableTrim(SystemName.DR_Fuel_Economy_Threshold3);
                    DisableTrim(SystemName.DR_RSG_CC_Reward1);
                    DisableTrim(SystemName.DR_RSG_CC_Reward2);
                    DisableTrim(SystemName.DR_RSG_CC_Reward3);
                    DisableTrim(SystemName.DR_RSG_CC_Reward4);
                    DisableTrim(SystemName.DR_ZVS_Percent1);
                    DisableTrim(SystemName.DR_ZVS_Percent2);
                    DisableTrim(SystemName.DR_ZVS_Percent3);
                    DisableFeature(SystemName.TWA_Enable);
                    DisableTrim(SystemName.resetTireWear);
                    DisableTrim(SystemName.TWA_Expected_Life_Of_Tires);
                    DisableTrim(SystemName.TWA_Expected_Tire_Size_Change);
                    DisableTrim(SystemName.Tool_Pct_Tire_Size_Change_UL);
                    DisableTrim(SystemName.TW_Exp_Final_Tire_Size);
                    //if not isl, isb and ism then disable these trims
                    if ((Library.ProductId != ProductId.ISB_AAK) && (Library.ProductId != ProductId.ISL_AAJ) && (Library.ProductId != ProductId.ISM_BCH))
                    {
                        // Uses the same product exemption as the general block above, but applies
                        // only on CM850.
                        DisableFeature(SystemName.Parking_Brake_Switch_Configuration);
                        DisableTrim(SystemName.Parking_Brake_Switch_Mux_Address);
                    }

                    // For ISB_EC2 on CM850 these entries are disabled whatever the phase. That
                    // includes the adaptive cruise pair, which the phase check above removes only
                    // below major phase 3.
                    if (Library.ProductId == ProductId.ISB_EC2)
                    {
                        DisableFeature(SystemName.Adaptive_Cruise_Control_Enable);
                        DisableTrim(SystemName.Adaptive_Cruise_Control_Recovery);
                        DisableFeature(SystemName.CORS_Enable);
                        DisableFeature(SystemName.CORS_Remote_Oil_Level_Enable);
                        DisableTrim(SystemName.CORS_Oil_Blend_Fuel_Limit);
                        DisableFeature(SystemName.Shift_Manager_Enable);
                        DisableTrim(SystemName.LBSC_Low_RPM_Breakpoint);
                        DisableTrim(SystemName.LBSC_High_RPM_Breakpoint);
                    }

                    if (Library.ProductId == ProductId.ISB_EC2 | Library.ProductId == ProductId.ISC_PE1)
                    {
                        // ISB_EC2 or ISC_PE1 on CM850 gets the same call that ISB_AAK gets above.
                        ChangeTrimRange(SystemName.EB_Driveline_Brake_Type, 1, false);
                    }

                    break;
            }
        }
        /// <summary>
        /// Function called after the calibration Settings data has
        /// been loaded from the SetFile.txt file. This function can be
        /// used to modify any of the loaded settings.
        /// </summary>      
        public override void AuxiliaryFunction2()
        {

        }
        /// <summary>
        /// Function called after the Data Plate data has been brought up to date and
        /// after the special algorithms are executed.  This function allows additional special algorithm type functions.
        /// </summary>
        public override void AuxiliaryFunction3()
        {

        }

        /// <summary>
        /// Function called after the Auxiliary Function 3.
        /// calls the save function of that driver.
        /// </summary>
        public override void AuxiliaryFunction4()
        {

        }
        /// <summary>
        /// Function called to disable read only features and trims for  CBD
        /// </summary>
        public override void AuxiliaryFunction5()
        {
            // Only these three modules are affected; for any other module this hook changes
            // nothing. The list overlaps the CBD entries that AuxiliaryFunction1 disables for
            // CM875 and CM870, and extends them to CM850.
            if (Library.ModuleId == EcmId.CM875 || Library.ModuleId == EcmId.CM870 || Library.ModuleId == EcmId.CM850)
            {
                DisableTrim(SystemName.CBD_q_TrimLimitTable_c);
                DisableTrim(SystemName.CBD_s_Compensation_c);
                DisableTrim(SystemName.CBD_s_LimitsExceededDisable_c);
                DisableTrim(SystemName.CBD_q_max_c);
                DisableTrim(SystemName.CBD_x_05Phase16Norm_c);
                DisableTrim(SystemName.CBD_x_10Phase16Norm_c);
                DisableTrim(SystemName.CBD_x_15Phase123Norm_c);
                DisableTrim(SystemName.Coolant_Temperature);
                DisableTrim(SystemName.EPS_ct_cylinders_c);
                DisableTrim(SystemName.Engine_Speed);
                DisableTrim(SystemName.FSI_hp_cmd_v);
                DisableTrim(SystemName.FSI_q_cbdTotalAdj_v);
                DisableTrim(SystemName.FSI_s_StopPressure_c);
                DisableTrim(SystemName.FSI_x_ActiveCyls_v);
                DisableTrim(SystemName.FSI_x_ExtCylMask_c);
                DisableTrim(SystemName.J1939_PGN_EEC2_Timeout);
                DisableTrim(SystemName.Mux_Module_Priority);
                DisableTrim(SystemName.Road_Speed);
                DisableTrim(SystemName.Sampled_Throttle_Priority);
                DisableTrim(SystemName.Sampled_Throttle_User_Value);
                DisableTrim(SystemName.Cruise_Min_Road_Speed);
                DisableTrim(SystemName.Tool_HSG_Breakpoint_Speed_Maximum);
                
                DisableTrim(SystemName.LL_GD_Gear_Down_High_Load_Speed);
                DisableTrim(SystemName.Cruise_RSG_Gain);
                DisableTrim(SystemName.Max_Road_Speed_InLower_Gear_Upp_Lim);

            }
        }
        #endregion

    }
}
