using System;
using System.Linq;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay4
{
    /// <summary>
    /// Class for calling into a library of specialized range algorithms.  All specialized range functions must throw a "boolean" value as a return result
    /// and can accept one parameter.  The boolean return value shall be TRUE if the execution was successful; that is, the executed method did not
    /// generate an exception.  If the function failed to execute properly, then the result is false.
    /// </summary>
    public class SpecialFunctions : SpecialFunctionsBaseClass
    {
        #region SpecialFunctions constructors
        /// <summary>
        /// Constructor for SpecialFunctions.
        /// </summary>
        /// <param name="library">The specialized range function library.</param>
        public SpecialFunctions(Librarian library)
            : base(library)
        {
        }
        #endregion

        #region Execute method
        /// <summary>
        /// Execute a specialized range function by name.  The special function is expected to execute only.
        /// </summary>
        /// <param name="functionName">The name of the special function to execute.  The name can be an empty or null string.</param>
        /// <param name="operations">The operations.</param>
        /// <param name="message">A message. The method can return null.</param>
        /// <returns>Boolean value representing (False) has been aborted and (True) execution is successful.</returns>
        public override bool Execute(string functionName, OperationTypes operations, ref string message)
        {
            bool success = false;

            // Each check compares this value for equality with a single operation type, so a
            // combination of flags matches no branch except the final else.
            uint flags = (uint)operations;            // short-hand to operation "flags"

            // An unknown, empty or null name matches no case and falls through to default, so the
            // call returns false without running anything.
            switch (functionName)
            {
                case "SpecialRngTireWearCalculation":
                    success = SpecialRangeTireWearCalculation(flags);
                    break;

                case "SpecialRngMaxGlobAccelSpeed":
                    success = SpecialRangeMaxGlobalAccelSpeed(flags, ref message);
                    break;

                case "SpecialRngMaxGlobCruiseSpeed":
                    success = SpecialRangeMaxGlobalCruiseSpeed(flags, ref message);
                    break;

                case "SpecialRngTopGearRatio":
                    success = SpecialRangeTopGearRatio(flags, ref message);
                    break;

                case "SpecialRngOneGearDownGearRatio":
                    success = SpecialRangeOneGearDownGearRatio(flags, ref message);
                    break;

                case "SpecialRngCcSpeedDelta":       // cruise max brake speed delta and cruise econ brake max speed delta
                    success = SpecialRangeCCSpeedDelta(flags, ref message);
                    break;

                case "SpecialRngPTOMaxRdSpeed":      // PTO Max Road Speed Range
                    success = SpecialRangePTOMaxRoadSpeed(flags, ref message);
                    break;

                case "SpecialRngRearAxleRatio":      // if Rear Axle Switch is high or low
                    success = SpecialRangeRearAxleRatio(flags, ref message);
                    break;

                case "SpecialRngGearDnProtection":
                    success = SpecialRangeGearDownProtection(flags, ref message);
                    break;

                case "SpecialRngGearDnProtectionLL":
                    success = SpecialRangeGearDownProtectionLL(flags, ref message);
                    break;

                case "SpecialRngPTPLugback":
                    success = SpecialRangePTPLugback(flags, ref message);
                    break;

                case "SpecialRngSpeedReward":
                    success = SpecialRangeSpeedReward(flags, ref message);
                    break;

                case "SpecialRngAcceleratorType":
                    success = SpecialRangeAcceleratorType(flags, ref message);
                    break;

                case "SpecialRngShiftManagerRefSpeed":
                    success = SpecialRangeShiftManagerRefSpeed(flags, ref message);
                    break;

                case "SpecialRngPTOMaximumRefSpeed":
                    success = SpecialRangePTOMaximumRefSpeed(flags, ref message);
                    break;

                case "OCM_CORS_Option":
                    success = OCM_CORS_Option(flags, ref message);
                    break;

                case "HSG_Governed_SpeedConversion":
                    success = HSG_Governed_SpeedConversion(flags, ref message);
                    break;

                case "ClutchSwitchEngineProtectionInterlock":
                    success = ClutchSwitchEngineProtectionInterlock(flags, ref message);
                    break;

                case "SpecialRngIdleShutdown":
                    success = SpecialRangeIdleShutdown(flags, ref message);
                    break;

                case "Remove0FromEuro4VssRange":
                    success = Remove0FromEuro4VssRange(flags, ref message);
                    break;

                case "VariableSpeedFanTypeToolOptions":
                    success = VariableSpeedFanTypeToolOptions(flags, ref message);
                    break;

                case "RemoveOption1From15480":
                    success = RemoveOption1From15480(flags, ref message);
                    break;

                default:
                    break;
            }

            return success;
        }
        #endregion

        #region private methods
        /// <summary>
        /// When a new value is applied, calculate the expected tire size change (10552) from the expected final tire size.
        /// Otherwise, if tire wear is enabled and reset, calculate the expected final tire size (10553) from the tire size change.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeTireWearCalculation(uint flags)
        {
            bool success = true;

            FeatureStructure feature_structure = Library.FeatureData.RetrieveFeatureRecord(SystemName.TWA_Enable);
            TrimStructure trim_structure0 = Library.TrimData.RetrieveTrimRecord(SystemName.resetTireWear);
            TrimStructure trim_structure1 = Library.TrimData.RetrieveTrimRecord(SystemName.TWA_Expected_Tire_Size_Change);
            TrimStructure trim_structure2 = Library.TrimData.RetrieveTrimRecord(SystemName.Tire_Size);
            TrimStructure trim_structure3 = Library.TrimData.RetrieveTrimRecord(SystemName.TW_Exp_Final_Tire_Size);

            #region flags

            // The flags are compared by equality, not masked, so a combined flag value never takes
            // this branch.
            if (flags == (uint)OperationTypes.APPLY_NEW_VALUE)
            {
                // Derives the percentage tire size change from the expected final size. For
                // example, a final size of 505 with a tire size of 500 gives (505 / 500 - 1) * 100
                // = 1.
                trim_structure1.NewValue = ((trim_structure3.NewValue / trim_structure2.NewValue) - 1) * 100;
                Library.TrimData.SetTrimRecord(trim_structure1);        // need tp save/commit 10552 value
            }
            else if (feature_structure.NewValue &&
                trim_structure0.NewValue == 1)
            {
                // The inverse of the calculation above. For example, 500 + 500 * (1 / 100) = 505,
                // so the two values agree whichever one was edited last.
                trim_structure3.NewValue = (trim_structure2.NewValue + (trim_structure2.NewValue * (trim_structure1.NewValue / 100)));
                Library.TrimData.SetTrimRecord(trim_structure3);        // need tp save/commit 10553 value
            }
            #endregion flags
            return success;
        }

        /// <summary>
        /// Do not allow Accelerator Max Road Speed (10000) > Global Max Road Speed (13590).
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeMaxGlobalAccelSpeed(uint flags, ref string message)
        {
            TrimStructure global_max, accel_max;
            bool success = true;
            const string msg1 = "Accelerator Max Vehicle Speed (10000) must be less than or equal to Global Max Vehicle Speed (13590)";

            global_max = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);    // 13590      
            accel_max = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed);     // 10000   

            // On the initial apply, only the message is set. No record is read for validation or
            // written.
            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = msg1;
            }
            else if (accel_max.NewValue > global_max.NewValue)
            {
                accel_max.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                // Clears any earlier text before appending, so only this rule's message remains on
                // the record.
                accel_max.ErrorMessage = accel_max.ErrorMessage.Remove(0, accel_max.ErrorMessage.Length);
                accel_max.ErrorMessage += msg1;
                // Clamps the accelerator speed down to the global maximum instead of reverting it,
                // so the edit is kept as far as the global limit allows.
                accel_max.NewValue = global_max.NewValue;
                Library.TrimData.SetTrimRecord(accel_max);
                // Returns false whenever a correction was made, which the caller sees the same way
                // as a failed run.
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Do not allow Cruise Control Max Road Speed (10090) > Global Max Road Speed (13590).
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeMaxGlobalCruiseSpeed(uint flags, ref string message)
        {
            TrimStructure global_max, cruise_max;
            bool success = true;
            const string msg1 = "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";

            global_max = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);    // 13590      
            cruise_max = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);     // 10090   

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = msg1;
            }
            else if (cruise_max.NewValue > global_max.NewValue)
            {
                cruise_max.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                cruise_max.ErrorMessage = cruise_max.ErrorMessage.Remove(0, cruise_max.ErrorMessage.Length);
                cruise_max.ErrorMessage += msg1;
                // Equal values pass this check. Only a cruise speed above the global maximum is
                // clamped.
                cruise_max.NewValue = global_max.NewValue;
                Library.TrimData.SetTrimRecord(cruise_max);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Make sure that topGearRatio (10300) < one gearRatio (11340).
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeTopGearRatio(uint flags, ref string message)
        {
            bool success = true;

            TrimStructure top_gear_ratio, gear_down_gear_ratio;
            const string msg1 = "Transmission Top Gear Ratio (10300) must be less than Transmission Gear Down Gear Ratio (11340).";

            top_gear_ratio = Library.TrimData.RetrieveTrimRecord(SystemName.Top_Gear_Ratio);                 //10300      
            gear_down_gear_ratio = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Gear_Ratio);     // 11340   

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = msg1;
            }
            else if (top_gear_ratio.NewValue >= gear_down_gear_ratio.NewValue)
            {
                // Reverts to the previous value instead of clamping, because no single valid ratio
                // can be derived from the other one. Success stays true even though the edit was
                // rejected.
                top_gear_ratio.NewValue = top_gear_ratio.OldValue;
                top_gear_ratio.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                top_gear_ratio.ErrorMessage = top_gear_ratio.ErrorMessage.Remove(0, top_gear_ratio.ErrorMessage.Length);
                top_gear_ratio.ErrorMessage += "Transmission Top Gear Ratio (10300) must be less than One Gear Down Ratio (11340).";
                Library.TrimData.SetTrimRecord(top_gear_ratio);
            }
            return success;
        }

        /// <summary>
        /// Make sure that oneGearDownGearRatio (11340) > topGearRatio (10300).
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeOneGearDownGearRatio(uint flags, ref string message)
        {
            bool success = true;

            TrimStructure top_gear_ratio, gear_down_gear_ratio;
            const string msg1 = "Transmission Gear Down Gear Ratio (11340) must be greater than Transmission Top Gear Ratio (10300).";

            top_gear_ratio = Library.TrimData.RetrieveTrimRecord(SystemName.Top_Gear_Ratio);                 //10300      
            gear_down_gear_ratio = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Gear_Ratio);     // 11340   

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = msg1;
            }
            else if (top_gear_ratio.NewValue >= gear_down_gear_ratio.NewValue)
            {
                gear_down_gear_ratio.NewValue = gear_down_gear_ratio.OldValue;
                gear_down_gear_ratio.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                gear_down_gear_ratio.ErrorMessage = gear_down_gear_ratio.ErrorMessage.Remove(0, gear_down_gear_ratio.ErrorMessage.Length);
                gear_down_gear_ratio.ErrorMessage += msg1;
                Library.TrimData.SetTrimRecord(gear_down_gear_ratio);
            }
            return success;
        }

        /// <summary>
        /// Fix Cruise Control max and min road speeds so they do not overlap at instantiation.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeCCSpeedDelta(uint flags, ref string message)
        {
            TrimStructure cmb_struct, cebms_struct;     // cmb=cruise max brake, cebms=cruise engine brake max speed
            bool success = true;
            const string msg1 = "Cruise Control Speed Delta for Max Brake (12410) must be greater than Cruise Control Speed Delta for Min Engine Brake (12420)";

            cmb_struct = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Max_Braking_Speed_Delta);     // 12410      
            cebms_struct = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Start_Braking_Speed_Delta);     // 12420   

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = msg1;
            }
            else if (cebms_struct.NewValue >= cmb_struct.NewValue)
            {
                cmb_struct.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                cmb_struct.ErrorMessage = cmb_struct.ErrorMessage.Remove(0, cmb_struct.ErrorMessage.Length);
                cmb_struct.ErrorMessage += msg1;
                // The smallest whole step above the start braking delta. For example, a start
                // delta of 5 sets the max brake delta to 6.
                cmb_struct.NewValue = cebms_struct.NewValue + 1;     // 12410
                Library.TrimData.SetTrimRecord(cmb_struct);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Do not allow the PTO maximum road speed to be greater than cruise min road speed - 30.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangePTOMaxRoadSpeed(uint flags, ref string message)
        {
            TrimStructure pto_max, cruise_min, rsg_gain, vss_trans;
            bool success = true;
            const string msg1 = "PTO Maximum Vehicle Speed (11570) must be less than Cruise Min Road Speed (11573) - PTO Cruise MPH Buffer.  PTO Max Road Speed must be <= 2 MPH when Transmission Type is equal to Automated Without Clutch(4).";

            pto_max = Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Max_Road_Speed);       // 11570      
            cruise_min = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Min_Road_Speed); // 11573   
            rsg_gain = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_RSG_Gain);         // 11030
            vss_trans = Library.TrimData.RetrieveTrimRecord(SystemName.VSS_Transmission);        // 11410

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = msg1;
            }
            else
            {
                // The limit uses the old buffer value, so a buffer edited in the same pass does
                // not affect this limit yet. For example, a cruise minimum of 30 with a buffer of
                // 5 caps the PTO speed just below 25.
                if (pto_max.NewValue >= (cruise_min.NewValue - rsg_gain.OldValue))   // min set speed - pto band
                {
                    pto_max.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    pto_max.ErrorMessage = pto_max.ErrorMessage.Remove(0, pto_max.ErrorMessage.Length);
                    pto_max.ErrorMessage += "PTO Maximum Vehicle Speed (11570) must be less than Cruise Min Road Speed (11573) - PTO Cruise MPH Buffer";
                    // Clamps to the boundary value itself, although the check above also rejects
                    // that value.
                    pto_max.NewValue = cruise_min.NewValue - rsg_gain.OldValue;
                    Library.TrimData.SetTrimRecord(pto_max);

                }
                // Runs after the cruise clamp and sees its result, so for transmission type 4 the
                // final value is at most 2.
                if(vss_trans.NewValue == 4 && pto_max.NewValue > 2)  // transmission type 4 is AWC
                {
                    pto_max.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    // Overwrites any message set by the cruise check, so only the last rule
                    // applied is reported.
                    pto_max.ErrorMessage = pto_max.ErrorMessage.Remove(0, pto_max.ErrorMessage.Length);
                    pto_max.ErrorMessage += "PTO Maximum Vehicle Speed (11570) must be less than 2 MPH when Transmission Type (11410) is set to Automated Without Clutch(4)";
                    pto_max.NewValue = 2;
                    Library.TrimData.SetTrimRecord(pto_max);

                }
            }
            return success;
        }

        /// <summary>
        /// If the rear axle ratio switch config is calibrated to one speed; then, make sure that 10050 = 12800.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeRearAxleRatio(uint flags, ref string message)
        {
            TrimStructure ratio_low, ratio_high, ratio_switch;
            bool success = true;
            const string msg1 = "If Two Speed Rear Axle Switch Present (22051) is set to one speed then Rear Axle Ratio Low (10050) should equal Rear Axle Ratio High (12800)";

            ratio_low = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Low);       // 10050      
            ratio_high = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_High); // 12800
            ratio_switch = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Switch); // 22051         

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = msg1;
            }
            else if (ratio_switch.NewValue == 0 && (ratio_high.NewValue != ratio_low.NewValue))   // if one speed and a change in high
            {
                ratio_high.NewValue = ratio_low.NewValue;
                // Unlike most checks here, this one reports a verify problem instead of a warning,
                // but success still stays true.
                ratio_high.ErrorCode = (int)OperationCodes.VERIFYPROBLEM;
                ratio_high.ErrorMessage = ratio_high.ErrorMessage.Remove(0, ratio_high.ErrorMessage.Length);
                ratio_high.ErrorMessage += "If Rear Axle (22051) is not two speed then Rear Axle Ratio High (12800) = Rear Axle Ratio Low (10050).";
                Library.TrimData.SetTrimRecord(ratio_high);
            }
            return success;
        }

        /// <summary>
        /// Gear down speed 11440>=11430 and 11420.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeGearDownProtection(uint flags, ref string message)
        {
            TrimStructure gd_light_load, gd_high_load, gd_heavy_load;
            bool success = true;

            gd_light_load = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Light_Load_Speed);       // 11420      
            gd_high_load = Library.TrimData.RetrieveTrimRecord(SystemName.LL_GD_Gear_Down_High_Load_Speed);    // 11430
            gd_heavy_load = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Heavy_Load_Speed);        // 11440         

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = " ";
            }
            else
            {
                // Takes the larger of the light and high load speeds as the floor for the heavy
                // load speed. For example, values of 40 and 45 give a floor of 45.
                double new_val = gd_high_load.NewValue;
                if (gd_light_load.NewValue > gd_high_load.NewValue)
                {
                    new_val = gd_light_load.NewValue;
                }
                if (gd_heavy_load.NewValue < new_val)
                {
                    gd_heavy_load.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    gd_heavy_load.ErrorMessage = gd_heavy_load.ErrorMessage.Remove(0, gd_heavy_load.ErrorMessage.Length);
                    gd_heavy_load.ErrorMessage += "Gear-Down Protection Heavy Load Vehicle Speed (11440) must be >= both 11430 and 11440's lower limit.";
                    gd_heavy_load.NewValue = new_val;
                    Library.TrimData.SetTrimRecord(gd_heavy_load);
                }
            }
            return success;
        }

        /// <summary>
        /// Gear down speed 11430<=11440 and 12490.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeGearDownProtectionLL(uint flags, ref string message)
        {
            TrimStructure gd_light_load, gd_max_high_load, gd_heavy_load;
            bool success = true;

            gd_heavy_load = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Heavy_Load_Speed);     // 11440    
            gd_max_high_load = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed_InLower_Gear_Upp_Lim);    // 12490
            gd_light_load = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Light_Load_Speed);       // 11430         

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = " ";
            }
            else
            {
                // Takes the smaller of the heavy load speed and the upper limit as the ceiling for
                // the light load speed. For example, values of 50 and 55 give a ceiling of 50.
                double new_val = gd_max_high_load.NewValue;
                if (gd_heavy_load.NewValue < gd_max_high_load.NewValue)
                {
                    new_val = gd_heavy_load.NewValue;
                }
                if (gd_light_load.NewValue > new_val)
                {
                    gd_light_load.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    gd_light_load.ErrorMessage = gd_light_load.ErrorMessage.Remove(0, gd_light_load.ErrorMessage.Length);
                    gd_light_load.ErrorMessage += "Gear-Down Protection Light Load Vehicle Speed (11440) must be less than the max of (GD_Gear_Down_High_Load_Speed & Max_Road_Speed_InLower_Gear_Upp_Lim)";
                    gd_light_load.NewValue = new_val;
                    Library.TrimData.SetTrimRecord(gd_light_load);
                }
            }
            return success;
        }

        /// <summary>
        /// Check to see if PTP Lugback is enabled and make sure that trqIntermediate <= trqTop
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangePTPLugback(uint flags, ref string message)
        {
            FeatureStructure lugback;
            TrimStructure trq_top, trq_int;
            bool success = true;

            #region Retrieve

            lugback = Library.FeatureData.RetrieveFeatureRecord(SystemName.PTP_Lugback_Enable);
            trq_top = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_1);       // 12310      
            trq_int = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_2);       // 12860

            #endregion Retrieve
            #region flags

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";
            }
            else if (lugback.NewValue &&
                trq_top.NewValue < trq_int.NewValue)
            {
                // Lowers the intermediate torque to the top torque instead of reverting it, so
                // after this runs the intermediate torque is never above the top torque.
                trq_int.NewValue = trq_top.NewValue;
                trq_int.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                trq_int.ErrorMessage = trq_int.ErrorMessage.Remove(0, trq_int.ErrorMessage.Length);
                trq_int.ErrorMessage += "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";
                Library.TrimData.SetTrimRecord(trq_int);
                success = false;
            }
            #endregion flags
            return success;
        }

        /// <summary>
        /// If Driver Reward Enable (21421) is enabled, make sure that none of the Driver Reward Parameters plus Cruise Control Maximum Vehicle Speed (10090) or Accelerator Maximum Road Speed (10000) is greater than Global Maximum Road Speed (13590).
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeSpeedReward(uint flags, ref string message)
        {
            FeatureStructure driver_reward;
            TrimStructure reward1, reward2, reward3, reward4, global, accel, cruise;
            bool success = true;

            driver_reward = Library.FeatureData.RetrieveFeatureRecord(SystemName.Driver_Reward_Enable);       // 21421      
            reward1 = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward1);       // 12120
            reward2 = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward2);       // 12130
            reward3 = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward3);             // 12140         
            reward4 = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward4);             // 12150 
            global = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);    // 13590             
            accel = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed);                // 10000
            cruise = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);   // 10090
            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = " ";
            }
            else if (driver_reward.NewValue)
            {
                // For example, a reward of 3 with a cruise maximum of 65 and a global maximum of
                // 67 gives 68, which is over the limit, so the reward reverts.
                if (reward1.NewValue + cruise.NewValue > global.NewValue)
                {
                    reward1.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    reward1.ErrorMessage = reward1.ErrorMessage.Remove(0, reward1.ErrorMessage.Length);
                    reward1.ErrorMessage += "Best Speed Reward (12120) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
                    reward1.NewValue = reward1.OldValue;
                    Library.TrimData.SetTrimRecord(reward1);
                }
                // Runs after the cruise check and may revert again, so this record's final message
                // names the accelerator rule.
                if (reward1.NewValue + accel.NewValue > global.NewValue)
                {
                    reward1.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    reward1.ErrorMessage = reward1.ErrorMessage.Remove(0, reward1.ErrorMessage.Length);
                    reward1.ErrorMessage += "Best Speed Reward (12120) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
                    reward1.NewValue = reward1.OldValue;
                    Library.TrimData.SetTrimRecord(reward1);
                }
                if (reward2.NewValue + cruise.NewValue > global.NewValue)
                {
                    reward2.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    reward2.ErrorMessage = reward2.ErrorMessage.Remove(0, reward2.ErrorMessage.Length);
                    reward2.ErrorMessage += "Good Speed Reward (12130) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
                    reward2.NewValue = reward2.OldValue;
                    Library.TrimData.SetTrimRecord(reward2);
                }
                if (reward2.NewValue + accel.NewValue > global.NewValue)
                {
                    reward2.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    reward2.ErrorMessage = reward2.ErrorMessage.Remove(0, reward2.ErrorMessage.Length);
                    reward2.ErrorMessage += "Good Speed Reward (12130) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
                    reward2.NewValue = reward2.OldValue;
                    Library.TrimData.SetTrimRecord(reward2);
                }
                if (reward3.NewValue + cruise.NewValue > global.NewValue)
                {
                    reward3.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    reward3.ErrorMessage = reward3.ErrorMessage.Remove(0, reward3.ErrorMessage.Length);
                    reward3.ErrorMessage += "Expected Speed Reward (12140) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
                    reward3.NewValue = reward3.OldValue;
                    Library.TrimData.SetTrimRecord(reward3);
                }
                if (reward3.NewValue + accel.NewValue > global.NewValue)
                {
                    reward3.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    reward3.ErrorMessage = reward3.ErrorMessage.Remove(0, reward3.ErrorMessage.Length);
                    reward3.ErrorMessage += "Expected Speed Reward (12140) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
                    reward3.NewValue = reward3.OldValue;
                    Library.TrimData.SetTrimRecord(reward3);
                }
                if (reward4.NewValue + cruise.NewValue > global.NewValue)
                {
                    reward4.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    reward4.ErrorMessage = reward4.ErrorMessage.Remove(0, reward4.ErrorMessage.Length);
                    reward4.ErrorMessage += "Penalty Speed Reward (12150) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
                    reward4.NewValue = reward4.OldValue;
                    Library.TrimData.SetTrimRecord(reward4);
                }
                if (reward4.NewValue + accel.NewValue > global.NewValue)
                {
                    reward4.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    reward4.ErrorMessage = reward4.ErrorMessage.Remove(0, reward4.ErrorMessage.Length);
                    reward4.ErrorMessage += "Penalty Speed Reward (12150) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
                    reward4.NewValue = reward4.OldValue;
                    Library.TrimData.SetTrimRecord(reward4);
                }
            }
            return success;
        }

        /// <summary>
        /// If Enhanced IS Engine Shutdown is enabled, set the droop flag opposite to the Accelerator type (0 gives 1, 1 gives 0).
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeAcceleratorType(uint flags, ref string message)
        {
            FeatureStructure engine_shutdown;
            TrimStructure accel, droop;
            bool success = true;

            engine_shutdown = Library.FeatureData.RetrieveFeatureRecord(SystemName.IS_TAS_Restart_Battery_Voltage);          // 21531      
            accel = Library.TrimData.RetrieveTrimRecord(SystemName.User_Selected_Throttle_Control);                     // 12090
            droop = Library.TrimData.RetrieveTrimRecord(SystemName.ASG_Droop_Flag_Trim);                                // 10910
            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = " ";
            }
            else if (engine_shutdown.NewValue)
            {
                // Only accelerator types 0 and 1 change the droop flag. Any other value leaves the
                // flag as it is.
                if (accel.NewValue == 0)
                {
                    droop.NewValue = 1;
                    Library.TrimData.SetTrimRecord(droop);
                }
                if (accel.NewValue == 1)
                {
                    droop.NewValue = 0;
                    Library.TrimData.SetTrimRecord(droop);
                }
            }
            return success;
        }

        /// <summary>
        /// Make sure that the Shift Manager Reference Speed Low breakpoint value is less than or equal to the Shift Manager Reference Speed High value.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeShiftManagerRefSpeed(uint flags, ref string message)
        {
            TrimStructure speed_high, speed_low;
            bool success = true;
            const string msg1 = "Shift Manager Min Reference Speed (14490) must be less than or equal to Shift Manager Max Reference Speed (14500).";

            speed_high = Library.TrimData.RetrieveTrimRecord(SystemName.LBSC_High_RPM_Breakpoint);          //  14500    
            speed_low = Library.TrimData.RetrieveTrimRecord(SystemName.LBSC_Low_RPM_Breakpoint);            //  14490

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = msg1;
            }
            else if (speed_low.NewValue > speed_high.NewValue)
            {
                // Clamps the low breakpoint to the high one instead of reverting it, so the two
                // may end up equal.
                speed_low.NewValue = speed_high.NewValue;
                speed_low.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                speed_low.ErrorMessage = speed_low.ErrorMessage.Remove(0, speed_low.ErrorMessage.Length);
                speed_low.ErrorMessage += msg1;
                Library.TrimData.SetTrimRecord(speed_low);
            }
            return success;
        }

        /// <summary>
        /// Make sure that the PTO Maximum Reference Speed value is less than or equal to the Tool HSG Breakpoint Speed maximum value.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangePTOMaximumRefSpeed(uint flags, ref string message)
        {
            TrimStructure breakpoint, pto;
            bool success = true;

            pto = Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Maximum_Reference_Speed);         //  10130   
            breakpoint = Library.TrimData.RetrieveTrimRecord(SystemName.Tool_HSG_Breakpoint_Speed_Maximum);     //15390

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = " ";
            }
            else if (pto.NewValue > breakpoint.OldValue)
            {
                pto.NewValue = breakpoint.OldValue;
                pto.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                pto.ErrorMessage = pto.ErrorMessage.Remove(0, pto.ErrorMessage.Length);
                pto.ErrorMessage += "PTO Maximum Reference Speed (10130) must be less than or equal to Tool HSG Breakpoint Speed Maximum.";
                Library.TrimData.SetTrimRecord(pto);
            }
            return success;
        }

        /// <summary>
        /// If CORS (21941) is enable, set maintenance monitor to CORS.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool OCM_CORS_Option(uint flags, ref string message)
        {
            FeatureStructure cors, ocm;
            TrimStructure mode;
            bool success = true;

            #region Retrieve
            cors = Library.FeatureData.RetrieveFeatureRecord(SystemName.CORS_Enable);
            ocm = Library.FeatureData.RetrieveFeatureRecord(SystemName.OCM_Enable);
            mode = Library.TrimData.RetrieveTrimRecord(SystemName.OCM_Mode);     // 10730      
            #endregion Retrieve
            #region flags

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = "If Centinal(22071) is Enabled, Maintanence Monitor Mode must be set to CORS(4).";
            }
            else if (cors.NewValue && ocm.NewValue)
            {
                if (mode.NewValue != 4)
                {
                    mode.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    mode.ErrorMessage = mode.ErrorMessage.Remove(0, mode.ErrorMessage.Length);
                    mode.ErrorMessage += "If Centinal(22071) is Enabled, Maintanence Monitor Mode must be set to CORS(4).";
                }
                // Set and written whenever both features are on, even when the mode is already 4.
                // The warning is attached only when the mode had to change.
                mode.NewValue = 4;       // always  
                Library.TrimData.SetTrimRecord(mode);       // 10730 - maintenance monitor mode
            }
            #endregion flags
            return success;
        }

        /// <summary>
        /// Function calculates and sets the correct value of HSG Breakpoint Speed based on Governed Speed value, and Governed Speed Offset value.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool HSG_Governed_SpeedConversion(uint flags, ref string message)
        {
            TrimStructure governed_speed, breakpoint, offset;
            bool success = true;

            #region Retrieve
            governed_speed = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Governed_Speed);
            breakpoint = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Breakpoint_Speed);
            offset = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Governed_Speed_Offset);     // 12460      
            #endregion Retrieve
            #region flags

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = " ";  // no message
            }
            else if (governed_speed.NewValue != governed_speed.OldValue)
            {
                // Uses the offset's old value. For example, a governed speed of 2100 with an
                // offset of 50 gives a breakpoint of 2150.
                breakpoint.NewValue = governed_speed.NewValue + offset.OldValue;
                Library.TrimData.SetTrimRecord(breakpoint);       // calculate new bp and send 
            }
            #endregion flags
            return success;
        }

        /// <summary>
        /// Function ensures that Clutch Switch (10790) and Engine Protection Override (22911) are not activated at the same time.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool ClutchSwitchEngineProtectionInterlock(uint flags, ref string message)
        {
            FeatureStructure on_off, config, epf;     // -- epf - Engine protection feature
            TrimStructure enable;
            bool success = true;

            #region Retrieve
            on_off = Library.FeatureData.RetrieveFeatureRecord(SystemName.EPF_Shutdown_Override_Enable);
            config = Library.FeatureData.RetrieveFeatureRecord(SystemName.Clutch_Switch_Configuration);
            epf = Library.FeatureData.RetrieveFeatureRecord(SystemName.EPF_Shutdown_Override_Switch);
            enable = Library.TrimData.RetrieveTrimRecord(SystemName.Clutch_Switch_Enable);     // 10790 
            #endregion Retrieve
            #region flags

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = " ";  // no message
            }
            else if (config.NewValue && epf.NewValue &&
                enable.NewValue == 1 && on_off.NewValue)
            {
                enable.NewValue = enable.OldValue;                    // do not use both          
                on_off.NewValue = on_off.OldValue;
                enable.ErrorCode = (int)OperationCodes.VERIFYPROBLEM;
                enable.ErrorMessage = enable.ErrorMessage.Remove(0, enable.ErrorMessage.Length);
                enable.ErrorMessage += "Clutch Switch(10790) and Engine Protection Override(22911) can not both be active.";
                on_off.ErrorCode = (int)OperationCodes.VERIFYPROBLEM;
                on_off.ErrorMessage = on_off.ErrorMessage.Remove(0, on_off.ErrorMessage.Length);
                on_off.ErrorMessage += "Clutch Switch(10790) and Engine Protection Override(22911) can not both be active.";
                // Both records carry the same message, so the conflict is shown on whichever one
                // the technician is looking at.
                Library.FeatureData.SetFeatureRecord(on_off);
                Library.TrimData.SetTrimRecord(enable);
            }
            #endregion flags
            return success;
        }

        /// <summary>
        /// Function set idle shutdown low and high speed thresholds to be >= and <= into or from Minimum_Ambient_Air_Temperature threshold.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool SpecialRangeIdleShutdown(uint flags, ref string message)
        {
            TrimStructure high_struct, low_struct, air_struct;
            string error_text;
            bool success = true;

            #region Retrieve
            high_struct = Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Shutdown_No_Override_High_Threshold);     //  11700    
            low_struct = Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Shutdown_No_Override_Low_Threshold); //  11710
            air_struct = Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Shutdown_Minimum_Ambient_Air_Temperature);      // 11720            
            #endregion Retrieve
            #region flags

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = "Need a message here.";
            }
            else
            {
                // Which record gets corrected depends on which one the technician changed. If the
                // low threshold moved, the low threshold is pulled to the air temperature.
                // Otherwise the air temperature is pulled back to the low threshold.
                if (air_struct.NewValue > air_struct.Maximum)
                {
                    if (low_struct.NewValue != low_struct.OldValue)
                    {
                        error_text = String.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be greater than or equal to {2} ({3}).", 
                                low_struct.EcmSystemName, low_struct.EcmSystemName, air_struct.EcmSystemName, air_struct.EcmSystemName);
                        low_struct.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                        low_struct.ErrorMessage = low_struct.ErrorMessage.Remove(0, low_struct.ErrorMessage.Length);
                        low_struct.ErrorMessage += error_text;
                        low_struct.NewValue = air_struct.NewValue;     // must be greater than     
                        Library.TrimData.SetTrimRecord(low_struct);
                    }
                    else
                    {
                        error_text = String.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be less than or equal to {2} ({3}).",
                                air_struct.EcmSystemName, air_struct.EcmSystemName, low_struct.EcmSystemName, low_struct.EcmSystemName);
                        air_struct.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                        air_struct.ErrorMessage = air_struct.ErrorMessage.Remove(0, air_struct.ErrorMessage.Length);
                        air_struct.ErrorMessage += error_text;
                        air_struct.NewValue = low_struct.NewValue;  // must be lower than
                        Library.TrimData.SetTrimRecord(air_struct);

                        // Keeps the low threshold's own lower bound in step with the lowered air
                        // temperature, rounded to the air record's precision, so that a later
                        // range check on the low threshold accepts the value just written.
                        low_struct.Minimum = Math.Round(air_struct.NewValue, (int)air_struct.Precision);
                        Library.TrimData.SetTrimRecord(low_struct);
                    }
                }
                else if (air_struct.NewValue < air_struct.Minimum)
                {
                    error_text = String.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be greater than or equal to {2:f0}.",
                            air_struct.EcmSystemName, air_struct.EcmSystemName, air_struct.Minimum);
                    air_struct.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    air_struct.ErrorMessage = air_struct.ErrorMessage.Remove(0, air_struct.ErrorMessage.Length);
                    air_struct.ErrorMessage += error_text;
                    // Rounds to the record's precision so the stored value matches a value the
                    // record can hold. For example, a minimum of -17.777 with precision 1 is
                    // stored as -17.8.
                    air_struct.NewValue = Math.Round(air_struct.Minimum, (int)air_struct.Precision);
                    Library.TrimData.SetTrimRecord(air_struct);
                }

                // This second pass runs after the air temperature correction above, so it sees any
                // low threshold value already rewritten there.
                if (high_struct.NewValue < high_struct.Minimum)
                {
                    // As above, the record that did not change is taken as fixed, and the one that
                    // changed is corrected to match it.
                    if (low_struct.NewValue != low_struct.OldValue)
                    {
                        error_text = String.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be less than or equal to {2} ({3}).",
                                low_struct.EcmSystemName, low_struct.EcmSystemName, high_struct.EcmSystemName, high_struct.Minimum);
                        low_struct.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                        low_struct.ErrorMessage = low_struct.ErrorMessage.Remove(0, low_struct.ErrorMessage.Length);
                        low_struct.ErrorMessage += error_text;
                        low_struct.NewValue = high_struct.NewValue; // must be less than or equal     
                        Library.TrimData.SetTrimRecord(low_struct);
                    }
                    else
                    {
                        error_text = String.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be greater than or equal to {2} ({3}).",
                                high_struct.EcmSystemName, high_struct.EcmSystemName, low_struct.EcmSystemName, low_struct.EcmSystemName);
                        high_struct.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                        high_struct.ErrorMessage = high_struct.ErrorMessage.Remove(0, high_struct.ErrorMessage.Length);
                        high_struct.ErrorMessage += error_text;
                        high_struct.NewValue = low_struct.NewValue; // must be greater than or equal     
                        Library.TrimData.SetTrimRecord(high_struct);

                        // Caps the low threshold at the new high value so the low threshold cannot
                        // later be raised above it.
                        low_struct.Maximum = high_struct.NewValue;     // make sure low is less
                        Library.TrimData.SetTrimRecord(low_struct);
                    }
                }
                else if (high_struct.NewValue > high_struct.Maximum)
                {
                    error_text = String.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be less than or equal to {2:f0}.",
                             high_struct.EcmSystemName, high_struct.EcmSystemName, high_struct.Maximum);
                    high_struct.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                    high_struct.ErrorMessage = high_struct.ErrorMessage.Remove(0, high_struct.ErrorMessage.Length);
                    high_struct.ErrorMessage += error_text;
                    // Clamps the high threshold to its own maximum only. The low threshold is not
                    // checked against it here.
                    high_struct.NewValue = high_struct.Maximum;     // make sure low is less and high is greater
                    Library.TrimData.SetTrimRecord(high_struct);
                }
            }
            #endregion flags
            return success;
        }

        /// <summary>
        /// Reject any change of Variable Speed Fan Type (12495) as an invalid tool option and restore the old value.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool VariableSpeedFanTypeToolOptions(uint flags, ref string message)
        {
            TrimStructure vssType;
            bool success = true;

            vssType = Library.TrimData.RetrieveTrimRecord(SystemName.Variable_Speed_Fan_Type);

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = "The new value must be defined in the expanded fan type tool options array.";
            }
            else if (vssType.NewValue != vssType.OldValue)
            {
                vssType.NewValue = vssType.OldValue;
                vssType.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                vssType.ErrorMessage = vssType.ErrorMessage.Remove(0, vssType.ErrorMessage.Length);
                vssType.ErrorMessage += "Invalid tool option for Variable Speed Fan Type (12495)";
                success = false;
                // Clears the child apply flag so the rejected value is not passed on to dependent
                // records.
                vssType.Operations &= ~OperationTypes.APPLY_CHILDREN2;
                Library.TrimData.SetTrimRecord(vssType);
            }

            return success;
        }

        /// <summary>
        /// HSG_Modified_Speed_Type can be set to "Droop Added to Engine Speed" or "Droop NOT Added to Engine Speed" already, just
        /// make sure it isn't set to "Droop NOT Removed from Engine Speed" (option 1).
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool RemoveOption1From15480(uint flags, ref string message)
        {
            TrimStructure hsgDroopCompensationIncluded;
            bool success = true;

            hsgDroopCompensationIncluded = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Modified_Speed_Type);

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = " ";
            }
            else if (hsgDroopCompensationIncluded.NewValue == 1)
            {
                hsgDroopCompensationIncluded.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                hsgDroopCompensationIncluded.ErrorMessage = hsgDroopCompensationIncluded.ErrorMessage.Remove(0, hsgDroopCompensationIncluded.ErrorMessage.Length);
                hsgDroopCompensationIncluded.ErrorMessage += "Maximum Engine Speed Droop Option (15480) must be Droop Added to Engine Speed (0) or Droop NOT Added to Engine Speed (2)";

                // Reverts only to a previous value that is itself allowed. Otherwise it falls back
                // to 0, so option 1 is never written back.
                if (hsgDroopCompensationIncluded.OldValue == 0.0 || hsgDroopCompensationIncluded.OldValue == 2.0)
                { hsgDroopCompensationIncluded.NewValue = hsgDroopCompensationIncluded.OldValue; }
                else
                { hsgDroopCompensationIncluded.NewValue = 0.0; }

                Library.TrimData.SetTrimRecord(hsgDroopCompensationIncluded);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Indexed tool options cannot be set to 0 when "Vehicle Speed Sensor Type (10080)" is Broadcast via CAN in 
        /// ODB II certified calibrations because the array only starts at 1[for Rdslim option] and the expanded VSS option is 2.
        /// 
        /// ODB II certified means, for now, ISM and ISB_ENC.
        /// </summary>
        /// <param name="flags">Operation flags.</param>
        /// <param name="message">A diagnostic message returned from the special function.  Message may be null.</param>
        /// <returns>Boolean value representing (False) non-successful execution and (True) successful execution.</returns>
        private bool Remove0FromEuro4VssRange(uint flags, ref string message)
        {
            TrimStructure vsstype;
            bool success = true;

            vsstype = Library.TrimData.RetrieveTrimRecord(SystemName.RSC_Sensor_Type);

            if (flags == (uint)OperationTypes.APPLY_AM_INITIAL)
            {
                message = "Vehicle Speed Sensor Type (10080) cannot be None (0) in ODB II certified calibrations";
            }
            else if (vsstype.NewValue == 0.0)
            {
                // A sensor type of 0 is rejected only for these two products. For every other
                // product it is accepted.
                if (Library.ProductId == ProductId.ISM_IS2 ||
                    Library.ProductId == ProductId.ISB_ENC)
                {
                vsstype.ErrorCode = (int)VerificationResult.VR_WarningOrInformation;
                vsstype.ErrorMessage = vsstype.ErrorMessage.Remove(0, vsstype.ErrorMessage.Length);
                vsstype.ErrorMessage += "Vehicle Speed Sensor Type (10080) cannot be None (0) in ODB II certified calibrations";

                // Falls back to 1 when the old value is also 0, so the record never keeps 0 for
                // these products.
                if (vsstype.OldValue != 0)
                { vsstype.NewValue = vsstype.OldValue; }
                else
                { vsstype.NewValue = 1; }

                Library.TrimData.SetTrimRecord(vsstype);
                // Returns false only after a correction. A 0 value on other products still returns
                // true.
                success = false;
                }
            }

            return success;
        }
        #endregion
    }
}
