/*
 * Checks named cross-parameter rules against the library's trim and feature records, picking the
 * rule by name. Each rule has two modes. When the operation flags equal 0xABBA, it only puts the
 * rule's text in message and returns true. Otherwise it reads the records, and on a violation it
 * clamps the offending value, sets error code 2 and the rule text on that record, writes it back
 * and returns false.
 */
using System;
using MultilingualFramework;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Echo {
    public class SpecialFunctions : SpecialFunctionsBaseClass {

        public SpecialFunctions(Librarian library) : base(library) {
        }

        public override bool Execute(string functionName, OperationTypes operations, ref string message) {

            // Flags are compared as one whole number, so 0xABBA with any extra bit set runs the
            // check instead of returning text.
            uint flags = (uint)operations;

            switch (functionName) {
                case "SpecialRngPTPLugback":
                    return SpecialRangePTPLugback(flags, ref message);
                case "SpecialRngMaxGlobCruiseSpeed":
                    return SpecialRangeMaxGlobalCruiseSpeed(flags, ref message);
                // An unknown name changes nothing but returns false, the same result as a rule
                // that found and corrected a violation.
                default:
                    return false;
            }
        }

        /// <summary>
        /// In check mode message is left as passed in; the outcome travels through the return value
        /// and the record's error fields.
        /// </summary>
        private bool SpecialRangePTPLugback(uint flags, ref string message) {
            //just so PTP Max Torque Allowed by Local Gear Range 2 and 3 is not programmed to probably a lower number from .msk file
            bool returnValue = true;
            if (flags == 0xABBA) {
                message = "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";
            }
            else {
                FeatureStructure Lugback = Library.FeatureData.RetrieveFeatureRecord(SystemName.PTP_Lugback_Enable);
                //get the two torque values from Library.TrimData
                TrimStructure PTP_Torque_Limit_1 = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_1);
                TrimStructure PTP_Torque_Limit_2 = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_2);
                // Only enabled lugback is checked. Example: limit 1 = 1000 and limit 2 = 1200
                // lowers limit 2 to 1000 and returns false; equal values, or limit 2 below limit
                // 1, pass untouched.
                if (Lugback.NewValue) { //if lugback is enabled
                    if (PTP_Torque_Limit_1.NewValue < PTP_Torque_Limit_2.NewValue) {
                        PTP_Torque_Limit_2.NewValue = PTP_Torque_Limit_1.NewValue;
                        PTP_Torque_Limit_2.ErrorCode = 2;

                        // Clearing before appending leaves only this rule's text on the record,
                        // whatever message it held before.
                        PTP_Torque_Limit_2.ErrorMessage = PTP_Torque_Limit_2.ErrorMessage.Remove(0, PTP_Torque_Limit_2.ErrorMessage.Length);
                        PTP_Torque_Limit_2.ErrorMessage += "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";

                        // Only the clamped second limit is written back; limit 1 and the lugback
                        // feature are not stored.
                        Library.TrimData.SetTrimRecord(PTP_Torque_Limit_2);
                        returnValue = false;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Caps the cruise maximum at the lower of the global maximum and the max road speed; the
        /// two outer tests exclude each other, so at most one block fires per call.
        /// </summary>
        private bool SpecialRangeMaxGlobalCruiseSpeed(uint flags, ref string message) {
            bool returnValue = true;

            if (flags == 0xABBA) {
                message = "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
            }
            else {
                TrimStructure Global_Road_Speed_Maximum = Library.TrimData.RetrieveTrimRecord( SystemName.Global_Road_Speed_Maximum);
                TrimStructure Max_Road_Speed_Trim = Library.TrimData.RetrieveTrimRecord( SystemName.Max_Road_Speed_Trim);
                //check if the cruise max speed is set too high first
                TrimStructure Cruise_Max_Road_Speed_Trim = Library.TrimData.RetrieveTrimRecord( SystemName.Cruise_Max_Road_Speed_Trim);

                // Example: global 65, max 70, cruise 68 sets cruise to 65 with the global-speed
                // text; a cruise of exactly 65 passes.
                if( Global_Road_Speed_Maximum.NewValue < Max_Road_Speed_Trim.NewValue) {
                    if( Cruise_Max_Road_Speed_Trim.NewValue > Global_Road_Speed_Maximum.NewValue) {
                        //Range 8, Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)
                        Cruise_Max_Road_Speed_Trim.ErrorCode = 2;
                        Cruise_Max_Road_Speed_Trim.ErrorMessage = Cruise_Max_Road_Speed_Trim.ErrorMessage.Remove(0, Cruise_Max_Road_Speed_Trim.ErrorMessage.Length);
                        Cruise_Max_Road_Speed_Trim.ErrorMessage += "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
                        Cruise_Max_Road_Speed_Trim.NewValue = Global_Road_Speed_Maximum.NewValue;
                        Library.TrimData.SetTrimRecord(Cruise_Max_Road_Speed_Trim);
                        returnValue = false;
                    }
                }

                // Example: global 75, max 70, cruise 72 sets cruise to 70; whenever the first
                // block fired this test is false, so cruise is never clamped twice.
                if( Max_Road_Speed_Trim.NewValue <= Global_Road_Speed_Maximum.NewValue) {
                    if( Cruise_Max_Road_Speed_Trim.NewValue > Max_Road_Speed_Trim.NewValue) {
                        //Range 2
                        Cruise_Max_Road_Speed_Trim.ErrorCode = 2;
                        Cruise_Max_Road_Speed_Trim.ErrorMessage = Cruise_Max_Road_Speed_Trim.ErrorMessage.Remove(0, Cruise_Max_Road_Speed_Trim.ErrorMessage.Length);
                        Cruise_Max_Road_Speed_Trim.ErrorMessage += "Cruise Control Max Vehicle Speed (10090) must be less than Max Vehicle Speed (10000)";
                        Cruise_Max_Road_Speed_Trim.NewValue = Max_Road_Speed_Trim.NewValue;
                        Library.TrimData.SetTrimRecord(Cruise_Max_Road_Speed_Trim);
                        returnValue = false;
                    }
                }
            }

            return returnValue;
        }
    }
}
