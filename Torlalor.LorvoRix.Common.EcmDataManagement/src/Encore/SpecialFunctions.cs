using System;
using MultilingualFramework;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Encore {
    /// <summary>
    /// Cross-setting checks for Encore. Each check puts its rule text in message when flags equal
    /// 0xABBA, and otherwise runs the rule on the loaded records.
    /// </summary>
    public class SpecialFunctions : SpecialFunctionsBaseClass {

        public SpecialFunctions(Librarian library) : base(library) {
        }

        /// <summary>
        /// Returns false for an unknown name; otherwise returns the rule result, false when a value
        /// was corrected.
        /// </summary>
        public override bool Execute(string functionName, OperationTypes operations, ref string message) {
            uint flags = (uint)operations;

            switch (functionName) {
                case "SpecialRngPTPLugback":
                    return SpecialRangePTPLugback(flags, ref message);
                case "SpecialDepVSSpulse":
                    return SpecialDependencyVSSpulse(flags, ref message);
                case "SpecialDepTailshaftTeeth":
                    return SpecialDependencyTailshaftTeeth(flags, ref message);
                case "SpecialDepTwoSpeedRearAxle":
                    // This rule takes neither flags nor message, so the 0xABBA text request is
                    // answered here and only other requests run the check.
                    if (flags == 0xABBA) {
                        message = "If Rear Axle (22051) is not two speed then Rear Axle Ratio High (12800) = Rear Axle Ratio Low (10050).";
                        return true;
                    }
                    return SpecialDependencyTwoSpeedRearAxle();
                default:
                    return false;
            }
        }


        /// <summary>
        /// With lugback on, limit 2 is capped at limit 1; for example, 900 and 1000 store 900 in
        /// limit 2 with error code 2.
        /// </summary>
        private bool SpecialRangePTPLugback(uint flags, ref string message) {
            //just so PTP Max Torque Allowed by Local Gear Range 2 and 3 is not programmed to probably a lower number from .msk file
            bool returnValue = true;
            if (flags == 0xABBA) {
                message = "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";
            }
            else {
                //if lugback is enabled
                if (Library.FeatureData.RetrieveFeatureRecord(SystemName.PTP_Lugback_Enable).NewValue) {
                    //get the two torque values from Library.TrimData
                    TrimStructure PTP_Torque_Limit_1 = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_1);
                    TrimStructure PTP_Torque_Limit_2 = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_2);
                    // Equal values pass, since the rule allows less than or equal.
                    if (PTP_Torque_Limit_1.NewValue < PTP_Torque_Limit_2.NewValue) {
                        PTP_Torque_Limit_2.NewValue = PTP_Torque_Limit_1.NewValue;
                        PTP_Torque_Limit_2.ErrorCode = 2;
                        PTP_Torque_Limit_2.ErrorMessage = PTP_Torque_Limit_2.ErrorMessage.Remove(0, PTP_Torque_Limit_2.ErrorMessage.Length);
                        PTP_Torque_Limit_2.ErrorMessage += "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";
                        Library.TrimData.SetTrimRecord(PTP_Torque_Limit_2);
                        returnValue = false;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// VSS type 2 from the file needs pulses per mile also from the file; if it is absent the
        /// type drops to 1 with error 960.
        /// </summary>
        private bool SpecialDependencyVSSpulse(uint flags, ref string message) {
            bool returnValue = true;

            if (flags == 0xABBA) {
                message = "Cannot program VSS Type(10080) = 'Other'(2) without supplying Pulses Per Mile(10200)";
            }
            else {
                //we need to refer to settings that we don't want to binary compare, but could be needed for future calcs
                TrimStructure trimData_PulsesPerMile = Library.TrimData.RetrieveTrimRecord(SystemName.Pulses_Per_Mile);
                TrimStructure trimDat_VSStype = Library.TrimData.RetrieveTrimRecord(SystemName.RSC_Sensor_Type);

                //VSS Type 'Other' is 2
                if (trimDat_VSStype.NewValue == 2 &&
                    (trimDat_VSStype.Operations & OperationTypes.InFile) == OperationTypes.InFile &&
                    (trimData_PulsesPerMile.Operations & OperationTypes.InFile) != OperationTypes.InFile) {
                    
                    trimDat_VSStype.ErrorCode = 960;
                    trimDat_VSStype.ErrorMessage = trimDat_VSStype.ErrorMessage.Remove(0, trimDat_VSStype.ErrorMessage.Length);
                    trimDat_VSStype.ErrorMessage += "Cannot program VSS Type(10080) = 'Other'(2) without supplying Pulses Per Mile(10200)";
                    //change the VSS Type as it can not be set to "other" without Pulses Per Mile
                    trimDat_VSStype.NewValue = 1;
                    Library.TrimData.SetTrimRecord(trimDat_VSStype);

                    //we need to turn the InFile bit off
                    trimData_PulsesPerMile.Operations = trimData_PulsesPerMile.Operations & ~OperationTypes.InFile;  //IN_FILE is at 0x200
                    Library.TrimData.SetTrimRecord(trimData_PulsesPerMile);

                    returnValue = false;
                }
                else {
                    //if the VSS Sensor Type is not Other PulsesPerMile doesn't have to be included in the file
                    //PulsesPerMile will be loaded with a blank if it was not read in.  On a new module from Manufacturing Dealer rostering or nonRP1210 reflash
                    //it will be loaded with the default value which might be nonzero. 
                    //Library code should not parse empty strings, so TrimReader should set it to the default value.
                }
            }
            return returnValue;
        }

        /// <summary>
        /// With VSS type 2 this value is derived, so a teeth count from the file is rejected with
        /// error 960 and its InFile bit is cleared.
        /// </summary>
        private bool SpecialDependencyTailshaftTeeth(uint flags, ref string message) {
            bool returnValue = true;

            if (flags == 0xABBA) {
                message = "Tailshaft Teeth Per Rev(10070) is calculated when attempting to set VSS Type(10080) to 'Other'(2)";
            }
            else {
                //VSS Type 'Other' is 2
                if (Library.TrimData.RetrieveTrimRecord(SystemName.RSC_Sensor_Type).NewValue == 2) {
                    TrimStructure vssTeethPerRev = Library.TrimData.RetrieveTrimRecord(SystemName.Teeth_Per_Rev);

                    // The file value is kept but flagged; it is not overwritten here.
                    if ((vssTeethPerRev.Operations & OperationTypes.InFile) == OperationTypes.InFile) {
                        vssTeethPerRev.ErrorCode = 960;
                        vssTeethPerRev.ErrorMessage = vssTeethPerRev.ErrorMessage.Remove(0, vssTeethPerRev.ErrorMessage.Length);
                        vssTeethPerRev.ErrorMessage += "Tailshaft Teeth Per Rev(10070) is calculated when attempting to set VSS Type(10080) to 'Other'(2)";
                        //we need to turn the InFile bit off
                        vssTeethPerRev.Operations = vssTeethPerRev.Operations & ~OperationTypes.InFile;  //IN_FILE is at 0x200
                        Library.TrimData.SetTrimRecord(vssTeethPerRev);

                        returnValue = false;
                    }
                }
            }          
            return returnValue;
        }

        /// <summary>
        /// On a single-speed axle (switch 0), a high ratio from the file that differs from the low
        /// ratio is set to the low ratio with error 971.
        /// </summary>
        private bool SpecialDependencyTwoSpeedRearAxle() {
            bool returnValue = true;
            TrimStructure Switch = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Switch);
            if (Switch.NewValue == 0) {
                TrimStructure High = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_High);
                TrimStructure Low = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Low);

                if ((High.Operations & OperationTypes.InFile) == OperationTypes.InFile) {
                    if (High.NewValue != Low.NewValue) {
                        High.NewValue = Low.NewValue;
                        High.ErrorCode = 971;
                        High.ErrorMessage = High.ErrorMessage.Remove(0, High.ErrorMessage.Length);
                        High.ErrorMessage += "If Rear Axle (22051) is not two speed then Rear Axle Ratio High (12800) = Rear Axle Ratio Low (10050).";
                        returnValue = false;
                        //we need to turn the InFile bit off
                        Switch.Operations = Switch.Operations & ~OperationTypes.InFile;  //IN_FILE is at 0x200
                        High.Operations = High.Operations & ~OperationTypes.InFile;  //IN_FILE is at 0x200
                        Low.Operations = Low.Operations & ~OperationTypes.InFile;  //IN_FILE is at 0x200

                        Library.TrimData.SetTrimRecord(Switch);
                        Library.TrimData.SetTrimRecord(High);
                        Library.TrimData.SetTrimRecord(Low);
                    }
                }
            }
            return returnValue;
        }
    }
}
