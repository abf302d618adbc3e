/*
 * Runs a named check or calculation on engine parameters. Execute sends each name to a private
 * method, which fetches its trim and feature records through the inherited Library, compares or
 * derives values, and saves changed records with SetTrimRecord. Most checks take the operation
 * flags. When the flags equal 0xABBA, the value OperationTypes.OP_CHECK also has, a check only
 * fills message with its rule text. Otherwise it enforces the rule, writing a corrected value, an
 * error code and the rule text onto the offending record. The tire wear calculation instead
 * chooses its direction by whether the flags equal NoVerification, and the fuel factor adjustment
 * takes no flags at all.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;
using System;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.ApexDelta
{
    public class SpecialFunctions : SpecialFunctionsBaseClass
    {
        /// <summary>
        /// Codes held by the Fan_Clutch_Type trim. SpecDepAPEX3SpeedFan compares the record's
        /// NewValue with THREE_SPEED_FAN and writes TWO_SPEED_FAN in its place.
        /// </summary>
        private const ushort TWO_SPEED_FAN = 0;
        private const ushort THREE_SPEED_FAN = 1;
        private const ushort VARIABLE_SPEED_FAN = 2;

        private const ushort MANUAL = 0;
        private const ushort AUTOMATIC = 1;
        private const ushort FULLY_AUTOMATED = 2;
        private const ushort PARTIALLY_AUTOMATED = 3;

        private const ushort NON_TOP2 = 0;
        private const ushort EATON = 1;
        private const ushort SPICER = 2;

        /// <summary>
        /// Bit masks tested against Library.SoftwarePhase; only the automotive mask of the first
        /// family and the industrial mask of the other family are checked here.
        /// </summary>
        private const long APEX_AUTOMOTIVE_MASK = 0x10;
        private const long DELTA_AUTOMOTIVE_MASK = 0x20;
        private const long APEX_INDUSTRIAL_MASK = 0x60;
        private const long DELTA_INDUSTRIAL_MASK = 0x50;

        /// <summary>
        /// Passes the library to the base class. Every method here reaches its trim and feature
        /// records through the inherited Library property, and this class keeps no fields of its
        /// own beyond constants.
        /// </summary>
        public SpecialFunctions(Librarian library) : base(library)
        {
        }

        /// <summary>
        /// The check is chosen by an exact, case-sensitive string match on functionName. An unknown
        /// name returns false and leaves message untouched. The flags are passed on as a uint so
        /// each check can compare them with the raw value 0xABBA. What true or false means is left
        /// to each called method.
        /// </summary>
        public override bool Execute(string functionName, OperationTypes operations, ref string message)
        {
            uint flags = (uint)operations;
            switch (functionName)
            {
                case "SpecialRngTireWearCalculation":
                    return SpecialRangeTireWearCalculation(flags);

                case "SpecialRngMaxGlobAccelSpeed":
                    return SpecialRangeMaxGlobalAccelSpeed(flags, ref message);

                case "SpecialRngMaxGlobCruiseSpeed":
                    return SpecialRangeMaxGlobalCruiseSpeed(flags, ref message);

                case "SpecialRngTopGearRatio":
                    return SpecialRangeTopGearRatio(flags, ref message);

                case "SpecialRngOneGearDwnGearRatio":
                    return SpecialRangeOneGearDownGearRatio(flags, ref message);

                case "SpecialRngShiftManagerRefSpeed":
                    return SpecialRangeShiftManagerRefSpeed(flags, ref message);

                case "SpecialRngPTPLugback":
                    return SpecialRangePTPLugback(flags, ref message);

                case "SpecDepAPEX3SpeedFan":
                    return SpecDepAPEX3SpeedFan(flags, ref message);

                // This is the only entry that ignores the operation flags.
                case "FuelFactorAdjustment":
                    return FuelFactorAdjustment();

                default:
                    return false;
            }
        }

        /// <summary>
        /// Works in two directions. With flags exactly equal to NoVerification, it derives the
        /// expected percent change from the two tire sizes. With any other flags, including 0xABBA,
        /// it rebuilds the final size from the percent change, but only when tire wear is enabled
        /// and the reset trim is 1. It returns true in every case.
        /// </summary>
        private bool SpecialRangeTireWearCalculation(uint flags)
        {
            bool returnCode = true;
            FeatureStructure tireWearEnable = Library.FeatureData.RetrieveFeatureRecord(SystemName.TWA_Enable);
            TrimStructure resetTireWear = Library.TrimData.RetrieveTrimRecord(SystemName.resetTireWear);
            TrimStructure tireWearChange = Library.TrimData.RetrieveTrimRecord(SystemName.TWA_Expected_Tire_Size_Change);
            TrimStructure originalTireSize = Library.TrimData.RetrieveTrimRecord(SystemName.Tire_Size);
            TrimStructure newTireSize = Library.TrimData.RetrieveTrimRecord(SystemName.TW_Exp_Final_Tire_Size);
            OperationTypes operations = (OperationTypes)flags;

            // This is an equality test, not a bit test, so flags that carry NoVerification
            // together with other bits take the else branch.
            if (operations == OperationTypes.NoVerification)
            {
                // Percent change of the final size over the original. For example, original 100
                // and final 103 give ((103 / 100) - 1) * 100 = 3.
                tireWearChange.NewValue = ((newTireSize.NewValue / originalTireSize.NewValue) - 1) * 100;
                Library.TrimData.SetTrimRecord(tireWearChange);
            }
            else
            {
                if (tireWearEnable.NewValue == true)
                {
                    if(resetTireWear.NewValue == 1)
                    {
                        // Inverse of the calculation branch. Original 100 and change 3 give 100 +
                        // 100 * (3 / 100) = 103, so both directions agree for the same inputs.
                        newTireSize.NewValue = originalTireSize.NewValue + (originalTireSize.NewValue * (tireWearChange.NewValue / 100));
                        Library.TrimData.SetTrimRecord(newTireSize);
                    }
                }
            }


            return returnCode;
        }

        /// <summary>
        /// Clamps the accelerator speed limit down to the global maximum, and equal values pass. On
        /// a clamp the record gets error code 2 and the rule text, is saved, and false is returned.
        /// </summary>
        private bool SpecialRangeMaxGlobalAccelSpeed(uint flags, ref string message)
        {
            bool returnCode = true;
            TrimStructure maxVehicleSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
            TrimStructure accelMaxVehicleSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed_Trim);
            if (flags == 0xABBA)
            {
                // Message-only mode: the records were fetched, but none is compared or written.
                message = "Accelerator Max Vehicle Speed (10000) must be less than or equal to Global Max Vehicle Speed (13590)";
            }
            else
            {
                if (accelMaxVehicleSpeed.NewValue > maxVehicleSpeed.NewValue)
                {
                    accelMaxVehicleSpeed.ErrorCode = 2;
                    // Removing the whole string and then appending leaves ErrorMessage holding
                    // only this rule's text. ErrorMessage must be non-null here, since Remove is
                    // called on it.
                    accelMaxVehicleSpeed.ErrorMessage = accelMaxVehicleSpeed.ErrorMessage.Remove(0, accelMaxVehicleSpeed.ErrorMessage.Length);
                    accelMaxVehicleSpeed.ErrorMessage += "Accelerator Max Vehicle Speed (10000) must be less than or equal to Global Max Vehicle Speed (13590)";

                    // For example, an accelerator limit of 70 against a global maximum of 65
                    // stores 65.
                    accelMaxVehicleSpeed.NewValue = maxVehicleSpeed.NewValue;
                    Library.TrimData.SetTrimRecord(accelMaxVehicleSpeed);

                    returnCode = false;
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Same clamp as the accelerator check, applied to the cruise control limit. A value above
        /// the global maximum is lowered to it, an equal value passes, and false is returned when
        /// the value is lowered.
        /// </summary>
        private bool SpecialRangeMaxGlobalCruiseSpeed(uint flags, ref string message)
        {
            bool returnCode = true;
            TrimStructure maxVehicleSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
            TrimStructure cruiseMaxVehicleSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);
            if (flags == 0xABBA)
            {
                message = "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
            }
            else
            {
                if (cruiseMaxVehicleSpeed.NewValue > maxVehicleSpeed.NewValue)
                {
                    cruiseMaxVehicleSpeed.ErrorCode = 2;
                    cruiseMaxVehicleSpeed.ErrorMessage = cruiseMaxVehicleSpeed.ErrorMessage.Remove(0, cruiseMaxVehicleSpeed.ErrorMessage.Length);
                    cruiseMaxVehicleSpeed.ErrorMessage += "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";

                    cruiseMaxVehicleSpeed.NewValue = maxVehicleSpeed.NewValue;
                    Library.TrimData.SetTrimRecord(cruiseMaxVehicleSpeed);

                    returnCode = false;
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Requires the top gear ratio to be strictly below the gear down ratio. On a breach it
        /// restores the top ratio's OldValue rather than clamping, sets error code 2 and saves the
        /// record. The result stays true, so the breach shows only on the record.
        /// </summary>
        private bool SpecialRangeTopGearRatio(uint flags, ref string message)
        {
            bool returnCode = true;
            TrimStructure topGearRatio = Library.TrimData.RetrieveTrimRecord(SystemName.Top_Gear_Ratio);
            TrimStructure gearDownRatio = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Gear_Ratio);

            if (flags == 0xABBA)
            {
                message = "Transmission Top Gear Ratio (10300) must be less than Transmission Gear Down Gear Ratio (11340).";
            }
            else
            {
                // The negated less-than makes equal ratios fail too. For example, 0.73 against
                // 0.73 triggers the restore.
                if (!(topGearRatio.NewValue < gearDownRatio.NewValue))
                {
                    topGearRatio.NewValue = topGearRatio.OldValue;
                    topGearRatio.ErrorCode = 2;
                    topGearRatio.ErrorMessage = topGearRatio.ErrorMessage.Remove(0, topGearRatio.ErrorMessage.Length);
                    topGearRatio.ErrorMessage += "Transmission Top Gear Ratio (10300) must be less than One Gear Down Ratio (11340).";
                    Library.TrimData.SetTrimRecord(topGearRatio);
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Mirror of the top gear check over the same pair and the same condition. Here the gear
        /// down ratio's OldValue is restored instead, so the parameter this entry checks is the one
        /// put back.
        /// </summary>
        private bool SpecialRangeOneGearDownGearRatio(uint flags, ref string message)
        {
            bool returnCode = true;
            TrimStructure topGearRatio = Library.TrimData.RetrieveTrimRecord(SystemName.Top_Gear_Ratio);
            TrimStructure gearDownRatio = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Gear_Ratio);

            if (flags == 0xABBA)
            {
                message = "Transmission Gear Down Gear Ratio (11340) must be greater than Transmission Top Gear Ratio (10300).";
            }
            else
            {
                if (!(topGearRatio.NewValue < gearDownRatio.NewValue))
                {
                    gearDownRatio.NewValue = gearDownRatio.OldValue;
                    gearDownRatio.ErrorCode = 2;
                    gearDownRatio.ErrorMessage = gearDownRatio.ErrorMessage.Remove(0, gearDownRatio.ErrorMessage.Length);
                    gearDownRatio.ErrorMessage += "Transmission Gear Down Gear Ratio (11340) must be greater than Transmission Top Gear Ratio (10300).";
                    Library.TrimData.SetTrimRecord(gearDownRatio);
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Keeps the low RPM breakpoint at or below the high one. For example, low 1500 with high
        /// 1400 sets low to 1400 with error code 2. Returns true even after that change.
        /// </summary>
        private bool SpecialRangeShiftManagerRefSpeed(uint flags, ref string message)
        {
            bool returnCode = true;
            TrimStructure highEngine = Library.TrimData.RetrieveTrimRecord(SystemName.LBSC_High_RPM_Breakpoint);
            TrimStructure lowEngine = Library.TrimData.RetrieveTrimRecord(SystemName.LBSC_Low_RPM_Breakpoint);
            if (flags == 0xABBA)
            {
                message = "Low Engine Speed Breakpoint(14490) must be less than or equal to High Engine Speed Breakpoint(14500).";
            }
            else
            {
                if (lowEngine.NewValue > highEngine.NewValue)
                {
                    lowEngine.NewValue = highEngine.NewValue;
                    lowEngine.ErrorCode = 2;
                    lowEngine.ErrorMessage = lowEngine.ErrorMessage.Remove(0, lowEngine.ErrorMessage.Length);
                    lowEngine.ErrorMessage += "Low Engine Speed Breakpoint(14490) must be less than or equal to High Engine Speed Breakpoint(14500).";
                    Library.TrimData.SetTrimRecord(lowEngine);
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Applies only when PTP lugback is enabled. The intermediate gear torque limit may not
        /// exceed the top gear limit and is lowered to it when it does: top 1000 with intermediate
        /// 1200 stores 1000 and returns false. With lugback off, nothing is compared.
        /// </summary>
        private bool SpecialRangePTPLugback(uint flags, ref string message)
        {
            bool returnCode = true;
            FeatureStructure lugback = Library.FeatureData.RetrieveFeatureRecord(SystemName.PTP_Lugback_Enable);
            TrimStructure torqueLimitTopGear = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_1);
            TrimStructure torqueLimitIntermediateGear = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_2);
            if (flags == 0xABBA)
            {
                message = "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";
            }
            else
            {
                if (lugback.NewValue == true)
                {
                    if (torqueLimitTopGear.NewValue < torqueLimitIntermediateGear.NewValue)
                    {
                        torqueLimitIntermediateGear.NewValue = torqueLimitTopGear.NewValue;
                        torqueLimitIntermediateGear.ErrorCode = 2;
                        torqueLimitIntermediateGear.ErrorMessage = torqueLimitIntermediateGear.ErrorMessage.Remove(0, torqueLimitIntermediateGear.ErrorMessage.Length);
                        torqueLimitIntermediateGear.ErrorMessage += "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";
                        Library.TrimData.SetTrimRecord(torqueLimitIntermediateGear);
                        returnCode = false;
                    }
                }
            }

            return returnCode;
        }

        /// <summary>
        /// For software phases that have every bit of the automotive mask set, but not every bit of
        /// the other family's industrial mask, a three speed fan setting is changed to two speed
        /// with error code 960. Other phases are not checked.
        /// </summary>
        private bool SpecDepAPEX3SpeedFan(uint flags, ref string message)
        {
            bool returnCode = true;
            if (flags == 0xABBA)
            {
                message = "APEX does not support three speed fans - check parameter 12490.";
            }
            else
            {
                // Worked phases: 0x10 passes both tests, and 0x30 also passes (0x30 & 0x50 =
                // 0x10). Phase 0x50 fails the second test (0x50 & 0x50 = 0x50), and 0x20 fails the
                // first (0x20 & 0x10 = 0).
                if ((Library.SoftwarePhase & APEX_AUTOMOTIVE_MASK) == APEX_AUTOMOTIVE_MASK
                    && (Library.SoftwarePhase & DELTA_INDUSTRIAL_MASK) != DELTA_INDUSTRIAL_MASK)
                {
                    // The fan record is fetched only inside the phase test, so other phases never
                    // read or write it.
                    TrimStructure fanSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Fan_Clutch_Type);
                    if (fanSpeed.NewValue == THREE_SPEED_FAN)
                    {
                        fanSpeed.NewValue = TWO_SPEED_FAN;
                        fanSpeed.ErrorCode = 960;
                        fanSpeed.ErrorMessage = fanSpeed.ErrorMessage.Remove(0, fanSpeed.ErrorMessage.Length);
                        fanSpeed.ErrorMessage += "APEX does not support three speed fans - check parameter 12490.";
                        Library.TrimData.SetTrimRecord(fanSpeed);
                        returnCode = false;
                    }
                }
            }
            return returnCode;
        }

        /// <summary>
        /// A stored OldValue of exactly 0.0 gets a NewValue of 1.0, which is saved. Any other
        /// OldValue leaves the record as read and unsaved. Always returns true.
        /// </summary>
        private bool FuelFactorAdjustment()
        {
            bool returnCode = true;
            TrimStructure fuelEconomyTank = Library.TrimData.RetrieveTrimRecord(SystemName.Trip_Average_Tank_Fuel_Economy);
            if(fuelEconomyTank.OldValue == 0.0)
            {
                fuelEconomyTank.NewValue = 1.0;
                Library.TrimData.SetTrimRecord(fuelEconomyTank);
            }
            return returnCode;
        }
    }
}
