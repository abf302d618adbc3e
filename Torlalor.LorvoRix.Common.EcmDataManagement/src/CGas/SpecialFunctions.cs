/*
 * Runs named range checks on CGas speed and axle ratio trims. Execute maps a function name to its
 * check and returns false for any unknown name. Each check has two modes chosen by the operations
 * flags. The value 0xABBA only fills the caller's message with the check's text. Any other value
 * reads the trim records, corrects an out-of-range value and writes it back with an error code and
 * message.
 */
using System;
using System.Collections.Generic;


namespace Torlalor.LorvoRix.Common.EcmDataManagement.CGas
{
    public class SpecialFunctions : SpecialFunctionsBaseClass
    {
        public SpecialFunctions(Librarian library) : base(library)
        {
        }

        /// <summary>
        /// Of the three checks, only the 0xABBA mode changes message; every other path leaves it as
        /// it was passed in.
        /// </summary>
        public override bool Execute(string functionName, OperationTypes operations, ref string message)
        {
            // Each check below compares the operations flags as a whole number, not bit by bit.
            UInt32 testByte = (UInt32)operations;
            switch (functionName)
            {
                case "SpecialRngMaxGlobAccelSpeed":
                    return SpecialRangeMaxGlobalAccelSpeed((UInt32)testByte, ref message);
                case "SpecialRngMaxGlobCruiseSpeed":
                    return SpecialRangeMaxGlobalCruiseSpeed((UInt32)testByte, ref message);
                case "SpecialRngRearAxleRatio":
                    return SpecialRangeRearAxleRatio((UInt32)testByte, ref message);
  
                default:
                    return false;
            }
        }

        private bool SpecialRangeMaxGlobalAccelSpeed(UInt32 flags, ref String message)
        {
            bool retVal;
            TrimStructure glob_max_speed_limit, param_speed_liimt;

            retVal = true; // Initialize

            // In this mode no records are read or written, and the method returns true.
            if (flags == 0xABBA)
            {
                // This is the special case where we need to display a custom message.
                message = "Accelerator Max Vehicle Speed (10000) must be less than or equal to Global Max Vehicle Speed (13590)";
            }
            else
            {
                glob_max_speed_limit = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
                param_speed_liimt = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed_Trim);

                // Equal values pass. For example, a trim of 70 against a global maximum of 65 is
                // lowered to 65 with a warning, and the method returns false.
                if (param_speed_liimt.NewValue > glob_max_speed_limit.NewValue)
                {
                    param_speed_liimt.ErrorCode = (int)TrimStructure.Error.Warning_Could_Not_Be_Fixed;
                    param_speed_liimt.ErrorMessage = param_speed_liimt.ErrorMessage.Remove(0, param_speed_liimt.ErrorMessage.Length);
                    param_speed_liimt.ErrorMessage += "Accelerator Max Vehicle Speed (10000) must be less than or equal to Global Max Vehicle Speed (13590)";
                    param_speed_liimt.NewValue = glob_max_speed_limit.NewValue;

                    Library.TrimData.SetTrimRecord(param_speed_liimt);
                    retVal = false;
                }
            }

            return retVal;
        }

        private bool SpecialRangeMaxGlobalCruiseSpeed(UInt32 flags, ref String message)
        {
            bool retVal;
            TrimStructure glob_max_speed_limit, param_speed_liimt;

            retVal = true; // Initialize

            if (flags == 0xABBA)
            {
                // This is the special case where we need to display a custom message.
                message = "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
            }
            else
            {
                glob_max_speed_limit = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
                param_speed_liimt = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);

                // Same rule as the accelerator check: a cruise maximum above the global maximum is
                // set equal to it and false is returned, while equal values pass.
                if (param_speed_liimt.NewValue > glob_max_speed_limit.NewValue)
                {
                    param_speed_liimt.ErrorCode = (int)TrimStructure.Error.Warning_Could_Not_Be_Fixed;
                    param_speed_liimt.ErrorMessage = param_speed_liimt.ErrorMessage.Remove(0, param_speed_liimt.ErrorMessage.Length);
                    param_speed_liimt.ErrorMessage += "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
                    param_speed_liimt.NewValue = glob_max_speed_limit.NewValue;

                    Library.TrimData.SetTrimRecord(param_speed_liimt);
                    retVal = false;
                }
            }

            return retVal;
        }

        private bool SpecialRangeRearAxleRatio(UInt32 flags, ref String message)
        {
            bool retVal;
            TrimStructure ratio_low, ratio_high, featurePresent;

            retVal = true; // Initialize

            // Only the message is set in this mode, and the ratio records are left alone.
            if (flags == 0xABBA)
            {
                // This is the special case where we need to display a custom message.
                message = "If Two Speed Rear Axle Switch Present (22051) is set to one speed then Rear Axle Ratio Low (10050) should equal Rear Axle Ratio High (12800)";
            }
            else 
            {
                ratio_low = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Low);
                ratio_high = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_High);
                featurePresent = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Switch);

                // A switch value of 0 requires the high ratio to match the low one. For example,
                // low 3.55 with high 4.10 sets high to 3.55 with error 960.
                if (featurePresent.NewValue == 0 && ratio_high.NewValue != ratio_low.NewValue)
                {
                    ratio_high.NewValue = ratio_low.NewValue;
                    ratio_high.ErrorCode = 960;
                    ratio_high.ErrorMessage = ratio_high.ErrorMessage.Remove(0, ratio_high.ErrorMessage.Length);
                    ratio_high.ErrorMessage += "If Rear Axle (22051) is not two speed then Rear Axle Ratio High (12800) = Rear Axle Ratio Low (10050).";

                    Library.TrimData.SetTrimRecord(ratio_high);
                }
            }
            // Unlike the two speed checks, this check returns true whether or not the high ratio
            // was corrected.
            return retVal;
        }
    }
}
