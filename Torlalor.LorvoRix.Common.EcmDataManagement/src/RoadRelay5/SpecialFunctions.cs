/*
 * Enforces cross-parameter rules on calibration trim and feature records. Execute picks a private
 * rule method by its exact function-name string and passes the operation type along as a raw uint.
 * When that value equals MessageRequestFlag, most rules only fill the ref message with a
 * description and touch no records. Otherwise a rule fetches the records it compares from Library
 * and reads their NewValue, sometimes their OldValue, Minimum or Maximum. When a relation is
 * broken it sets ErrorCode, replaces ErrorMessage, clamps or reverts NewValue, and hands the
 * record to SetTrimRecord or SetFeatureRecord. Each rule fetches its records fresh on every call
 * and keeps no state in this class.
 */
using System;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay5
{
    /// <summary>
    /// Each private rule returns true unless it reports a broken relation through status. Several
    /// rules correct the data but still return true, so callers get the outcome from the record's
    /// ErrorCode and ErrorMessage as well as from the result.
    /// </summary>
    public class SpecialFunctions : SpecialFunctionsBaseClass
    {
        /// <summary>
        /// The library goes to the base class, and every rule below reaches trim and feature
        /// records through the inherited Library member.
        /// </summary>
        public SpecialFunctions(Librarian library)
            : base(library)
        { }

        #region Flag Definitions

        /// <summary>
        /// Rules compare flags to this value with ==, not with a bit test. If any other bit is set
        /// alongside it, the rule takes its data-checking path instead of returning a description.
        /// </summary>
        private const uint MessageRequestFlag = 43962;
        /// <summary>
        /// Only the tire-wear rule reads this value. It switches that rule from deriving the final
        /// tire size to deriving the percentage change.
        /// </summary>
        private const uint CalculateFlag = 2048;

        #endregion

        /// <summary>
        /// Returns the chosen rule's status. The rule decides whether message is written, and the
        /// tire-wear rule never receives it.
        /// </summary>
        public override bool Execute(string function, OperationTypes operationType, ref string message)
        {
            // The enum is cast so that each rule can compare it with the uint constants above. Its
            // value is passed on unchanged, with no masking.
            uint flags = (uint)operationType;
            // C# string switches match ordinally and case-sensitively, so each caller's name must
            // match a label exactly. For example, "SpecialRngGearDnProtection" and
            // "SpecialRngGearDnProtectionLL" select different rules.
            switch (function)
            {
                case "SpecialRngTireWearCalculation":
                    return SpecialRangeTireWearCalculation(flags);
                case "SpecialRngMaxGlobAccelSpeed":
                    return SpecialRangeMaxGlobalAccelSpeed(flags, ref message);
                case "SpecialRngMaxGlobCruiseSpeed":
                    return SpecialRangeMaxGlobalCruiseSpeed(flags, ref message);
                case "SpecialRngTopGearRatio":
                    return SpecialRangeTopGearRatio(flags, ref message);
                case "SpecialRngOneGearDownGearRatio":
                    return SpecialRangeOneGearDownGearRatio(flags, ref message);
                case "SpecialRngCcSpeedDelta":
                    return SpecialRangeCCSpeedDelta(flags, ref message);
                case "SpecialRngPTOMaxRdSpeed":
                    return SpecialRangePTOMaxRoadSpeed(flags, ref message);
                case "SpecialRngRearAxleRatio":
                    return SpecialRangeRearAxleRatio(flags, ref message);
                case "SpecialRngGearDnProtection":
                    return SpecialRangeGearDownProtection(flags, ref message);
                case "SpecialRngGearDnProtectionLL":
                    return SpecialRangeGearDownProtectionLL(flags, ref message);
                case "SpecialRngPTPLugback":
                    return SpecialRangePTPLugback(flags, ref message);
                case "SpecialRngSpeedReward":
                    return SpecialRangeSpeedReward(flags, ref message);
                case "SpecialRngAcceleratorType":
                    return SpecialRangeAcceleratorType(flags, ref message);
                case "SpecialRngShiftManagerRefSpeed":
                    return SpecialRangeShiftManagerRefSpeed(flags, ref message);
                case "SpecialRngPTOMaximumRefSpeed":
                    return SpecialRangePTOMaximumRefSpeed(flags, ref message);
                case "OCM_CORS_Option":
                    return OCM_CORS_Option(flags, ref message);
                case "HSG_Governed_SpeedConversion":
                    return HSG_Governed_SpeedConversion(flags, ref message);
                case "ClutchSwitchEngineProtectionInterlock":
                    return ClutchSwitchEngineProtectionInterlock(flags, ref message);
                case "SpecialRngIdleShutdown":
                    return SpecialRangeIdleShutdown(flags, ref message);
                case "Remove0FromEuro4VssRange":
                    return Remove0FromEuro4VssRange(flags, ref message);

                case "VariableSpeedFanTypeToolOptions":
                    return VariableSpeedFanTypeToolOptions(flags, ref message);

                case "RemoveOption1From15480":
                    return RemoveOption1From15480(flags, ref message);

                //-------------------- default case ----------------------------------
                default:
                    // An unrecognised name returns false and leaves message as it was. To the
                    // caller this looks the same as a rule that rejected its data.
                    return false;
            }
        }

        /// <summary>
        /// Links Tire_Size, TW_Exp_Final_Tire_Size and the percentage change in one of two
        /// directions. Which direction runs depends on whether flags is exactly CalculateFlag. Any
        /// other value, including MessageRequestFlag, takes the second branch. Returns true in
        /// every case.
        /// </summary>
        private bool SpecialRangeTireWearCalculation(uint flags)
        {
            bool status = true;
            FeatureStructure featuretwo = Library.FeatureData.RetrieveFeatureRecord(SystemName.TWA_Enable);
            TrimStructure trimone = Library.TrimData.RetrieveTrimRecord(SystemName.resetTireWear);
            TrimStructure trimthree = Library.TrimData.RetrieveTrimRecord(SystemName.TWA_Expected_Tire_Size_Change);
            TrimStructure trimfour = Library.TrimData.RetrieveTrimRecord(SystemName.Tire_Size);
            TrimStructure trimfive = Library.TrimData.RetrieveTrimRecord(SystemName.TW_Exp_Final_Tire_Size);
            double modval;

            // Derives the percentage from the two sizes. For example, with a current size of 500
            // and a final size of 510, (510 / 500 − 1) × 100 = 2.0. NewValue holds a double here,
            // so a current size of 0 gives an infinite or NaN percentage rather than an exception.
            if (flags == CalculateFlag)
            {
                modval = (trimfive.NewValue / trimfour.NewValue - 1) * 100;
                trimthree.NewValue = modval;
                Library.TrimData.SetTrimRecord(trimthree);
            }
            else
            {

                // Runs only when the TWA_Enable feature is on and resetTireWear is exactly 1. It
                // then works the other way from the branch above: a current size of 500 with a
                // change of 2 gives 500 + 500 × (2 / 100) = 510 as the new final size.
                if (featuretwo.NewValue && trimone.NewValue == 1)
                {
                    modval = trimfour.NewValue + (trimfour.NewValue * (trimthree.NewValue / 100));
                    trimfive.NewValue = modval;
                    Library.TrimData.SetTrimRecord(trimfive);
                }
            }
            return status;
        }

        /// <summary>
        /// Max_Road_Speed may equal Global_Road_Speed_Maximum but may not exceed it. With a global
        /// maximum of 65 and an accelerator maximum of 70, the accelerator value is lowered to 65
        /// and the rule returns false.
        /// </summary>
        private bool SpecialRangeMaxGlobalAccelSpeed(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                // Only the description is set on this path, and no record is read.
                message = "Accelerator Max Vehicle Speed (10000) must be less than or equal to Global Max Vehicle Speed (13590)";
            }
            else
            {
                TrimStructure globspdmax = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
                TrimStructure maxspdmax = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed);

                if (maxspdmax.NewValue > globspdmax.NewValue)
                {
                    maxspdmax.ErrorCode = 0x02;
                    // Remove(0, Length) empties the existing text so that the += below leaves only
                    // this rule's message. ErrorMessage must therefore be non-null, because
                    // string.Remove cannot be called on a null reference. The same
                    // empty-then-append pattern appears in every rule below.
                    maxspdmax.ErrorMessage = maxspdmax.ErrorMessage.Remove(0, maxspdmax.ErrorMessage.Length);
                    maxspdmax.ErrorMessage += "Accelerator Max Vehicle Speed (10000) must be less than or equal to Global Max Vehicle Speed (13590)";
                    // Clamps to the global value instead of reverting to OldValue, so the stored
                    // value lands on the largest value the rule allows.
                    maxspdmax.NewValue = globspdmax.NewValue;
                    Library.TrimData.SetTrimRecord(maxspdmax);
                    status = false;
                }
            }
            return status;


        }

        /// <summary>
        /// Follows the same pattern as the accelerator rule, applied to Cruise_Max_Road_Speed_Trim.
        /// Only a value strictly greater than the global maximum is rejected, so equal values pass.
        /// </summary>
        private bool SpecialRangeMaxGlobalCruiseSpeed(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
            }
            else
            {
                TrimStructure globspdmax = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
                TrimStructure maxspdmax = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);

                if (maxspdmax.NewValue > globspdmax.NewValue)
                {
                    maxspdmax.ErrorCode = 0x02;
                    maxspdmax.ErrorMessage = maxspdmax.ErrorMessage.Remove(0, maxspdmax.ErrorMessage.Length);
                    maxspdmax.ErrorMessage += "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
                    // For example, a cruise maximum of 68 against a global maximum of 66 becomes
                    // 66, and the method returns false.
                    maxspdmax.NewValue = globspdmax.NewValue;
                    Library.TrimData.SetTrimRecord(maxspdmax);
                    status = false;
                }
            }
            return status;

        }

        /// <summary>
        /// Top_Gear_Ratio must be strictly below Gear_Down_Gear_Ratio. On a violation the top gear
        /// ratio is restored to its OldValue rather than clamped. The method returns true in both
        /// outcomes.
        /// </summary>
        private bool SpecialRangeTopGearRatio(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "Transmission Top Gear Ratio (10300) must be less than Transmission Gear Down Gear Ratio (11340).";
            }
            else
            {
                TrimStructure topGear = Library.TrimData.RetrieveTrimRecord(SystemName.Top_Gear_Ratio);
                TrimStructure gd_gear = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Gear_Ratio);

                // Written as a negated less-than, so equal ratios are rejected. For example, 0.73
                // against 0.73 fails. A NaN on either side also fails, because every comparison
                // with NaN is false.
                if (!(topGear.NewValue < gd_gear.NewValue))
                {
                    topGear.NewValue = topGear.OldValue;
                    topGear.ErrorCode = 0x02;
                    topGear.ErrorMessage = topGear.ErrorMessage.Remove(0, topGear.ErrorMessage.Length);
                    topGear.ErrorMessage += "Transmission Top Gear Ratio (10300) must be less than One Gear Down Ratio (11340).";
                    Library.TrimData.SetTrimRecord(topGear);
                }
            }

            return status;
        }

        /// <summary>
        /// Checks the same relation as the top-gear rule and uses the same test, but restores
        /// Gear_Down_Gear_Ratio instead. Each of the two names therefore reverts only the record it
        /// is attached to.
        /// </summary>
        private bool SpecialRangeOneGearDownGearRatio(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "Transmission Gear Down Gear Ratio (11340) must be greater than Transmission Top Gear Ratio (10300).";
            }
            else
            {
                TrimStructure topGear = Library.TrimData.RetrieveTrimRecord(SystemName.Top_Gear_Ratio);
                TrimStructure gd_gear = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Gear_Ratio);

                if (!(topGear.NewValue < gd_gear.NewValue))
                {
                    gd_gear.NewValue = gd_gear.OldValue;
                    gd_gear.ErrorCode = 0x02;
                    gd_gear.ErrorMessage = gd_gear.ErrorMessage.Remove(0, gd_gear.ErrorMessage.Length);
                    gd_gear.ErrorMessage += "Transmission Gear Down Gear Ratio (11340) must be greater than Transmission Top Gear Ratio (10300).";
                    Library.TrimData.SetTrimRecord(gd_gear);
                }
            }

            return status;
        }

        /// <summary>
        /// The max-braking delta must be strictly greater than the start-braking delta. A tie or a
        /// lower value is repaired by setting the max delta to one more than the start delta.
        /// </summary>
        private bool SpecialRangeCCSpeedDelta(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "Cruise Control Speed Delta for Max Brake (12410) must be greater than Cruise Control Speed Delta for Min Engine Brake (12420)";
            }
            else
            {
                TrimStructure cc_max_eb = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Max_Braking_Speed_Delta);
                TrimStructure cc_min_eb = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Start_Braking_Speed_Delta);

                if (cc_min_eb.NewValue >= cc_max_eb.NewValue)
                {
                    cc_max_eb.ErrorCode = 0x02;
                    cc_max_eb.ErrorMessage = cc_max_eb.ErrorMessage.Remove(0, cc_max_eb.ErrorMessage.Length);
                    cc_max_eb.ErrorMessage += "Cruise Control Speed Delta for Max Brake (12410) must be greater than Cruise Control Speed Delta for Min Engine Brake (12420)";
                    // For example, a start delta of 5 with a max delta of 4 (or 5) leaves the max
                    // delta at 6, and the rule returns false.
                    cc_max_eb.NewValue = cc_min_eb.NewValue + 1;
                    Library.TrimData.SetTrimRecord(cc_max_eb);
                    status = false;
                }
            }
            return status;
        }

        /// <summary>
        /// Applies two successive limits to PTO_Max_Road_Speed. The rule returns true even when
        /// either limit changes the value.
        /// </summary>
        private bool SpecialRangePTOMaxRoadSpeed(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "PTO Maximum Vehicle Speed (11570) must be less than Cruise Min Road Speed (11573) - PTO Cruise MPH Buffer.  PTO Max Road Speed must be <= 2 MPH when Transmission Type is equal to Automated Without Clutch(4).";
            }
            else
            {
                TrimStructure pto_Max_Road_Speed_Trim = Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Max_Road_Speed);
                TrimStructure cruise_Min_Road_Speed_Trim = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Min_Road_Speed);
                TrimStructure cruise_RSG_Gain_Trim = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_RSG_Gain);
                TrimStructure transtrim = Library.TrimData.RetrieveTrimRecord(SystemName.VSS_Transmission);

                // The bound is Cruise_Min_Road_Speed's new value minus Cruise_RSG_Gain's OldValue,
                // so a pending edit to the gain is not yet taken into account. With a cruise
                // minimum of 30 and an old gain of 5, a PTO speed of 28 fails the strict less-than
                // test and is set to 25.
                if (!(pto_Max_Road_Speed_Trim.NewValue < (cruise_Min_Road_Speed_Trim.NewValue - cruise_RSG_Gain_Trim.OldValue)))
                {
                    pto_Max_Road_Speed_Trim.ErrorCode = 0x02;
                    pto_Max_Road_Speed_Trim.ErrorMessage = pto_Max_Road_Speed_Trim.ErrorMessage.Remove(0, pto_Max_Road_Speed_Trim.ErrorMessage.Length);
                    pto_Max_Road_Speed_Trim.ErrorMessage += "PTO Maximum Vehicle Speed (11570) must be less than Cruise Min Road Speed (11573) - PTO Cruise MPH Buffer";
                    pto_Max_Road_Speed_Trim.NewValue = (cruise_Min_Road_Speed_Trim.NewValue - cruise_RSG_Gain_Trim.OldValue);
                    Library.TrimData.SetTrimRecord(pto_Max_Road_Speed_Trim);
                }

                // Runs after the first check and sees its result. With VSS_Transmission at 4, the
                // 25 from the example above is lowered again to 2, and this message replaces the
                // earlier one.
                if ((transtrim.NewValue == 4) && (pto_Max_Road_Speed_Trim.NewValue > 2))
                {
                    pto_Max_Road_Speed_Trim.ErrorCode = 0x02;
                    pto_Max_Road_Speed_Trim.ErrorMessage = pto_Max_Road_Speed_Trim.ErrorMessage.Remove(0, pto_Max_Road_Speed_Trim.ErrorMessage.Length);
                    pto_Max_Road_Speed_Trim.ErrorMessage += "PTO Maximum Vehicle Speed (11570) must be less than 2 MPH when Transmission Type (11410) is set to Automated Without Clutch(4)";
                    pto_Max_Road_Speed_Trim.NewValue = 2;
                    Library.TrimData.SetTrimRecord(pto_Max_Road_Speed_Trim);
                }
            }
            return status;
        }

        /// <summary>
        /// Only acts when Rear_Axle_Ratio_Switch is 0. In that case a differing high ratio is
        /// overwritten with the low ratio, and the low ratio is never changed. This rule uses error
        /// code 0x03c0 instead of 0x02.
        /// </summary>
        private bool SpecialRangeRearAxleRatio(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "If Two Speed Rear Axle Switch Present (22051) is set to one speed then Rear Axle Ratio Low (10050) should equal Rear Axle Ratio High (12800)";
            }
            else
            {

                TrimStructure t_swpres = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Switch); //22051
                if (t_swpres.NewValue == 0) // (10050,12800)
                {
                    TrimStructure t_ratiolo = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Low);
                    TrimStructure t_ratiohi = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_High);
                    if (t_ratiohi.NewValue != t_ratiolo.NewValue)
                    {
                        t_ratiohi.NewValue = t_ratiolo.NewValue;
                        t_ratiohi.ErrorCode = 0x03c0;
                        t_ratiohi.ErrorMessage = t_ratiohi.ErrorMessage.Remove(0, t_ratiohi.ErrorMessage.Length);
                        t_ratiohi.ErrorMessage += "If Rear Axle (22051) is not two speed then Rear Axle Ratio High (12800) = Rear Axle Ratio Low (10050).";
                        Library.TrimData.SetTrimRecord(t_ratiohi);
                    }
                }

            }
            return status;
        }


        /// <summary>
        /// Gives Gear_Down_Heavy_Load_Speed a lower bound equal to the larger of
        /// Gear_Down_Light_Load_Speed and LL_GD_Gear_Down_High_Load_Speed. The message request
        /// returns a single space rather than a description.
        /// </summary>
        private bool SpecialRangeGearDownProtection(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = " ";
            }
            else
            {
                double ssbrakeupperlim;
                TrimStructure t_ld_gear_down_vs = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Light_Load_Speed);
                TrimStructure t_ssbrakeupperlim = Library.TrimData.RetrieveTrimRecord(SystemName.LL_GD_Gear_Down_High_Load_Speed);
                TrimStructure t_hl_gear_down_vs = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Heavy_Load_Speed);

                // Takes the larger of the two limits. For example, a light-load speed of 40 and a
                // limit trim of 45 give a bound of 45, so a heavy-load speed of 42 is raised to
                // 45. Equal values are accepted.
                ssbrakeupperlim = t_ssbrakeupperlim.NewValue;
                if (t_ld_gear_down_vs.NewValue > t_ssbrakeupperlim.NewValue)
                {
                    ssbrakeupperlim = t_ld_gear_down_vs.NewValue;
                }

                if (t_hl_gear_down_vs.NewValue < ssbrakeupperlim)
                {
                    t_hl_gear_down_vs.ErrorCode = 0x02;
                    t_hl_gear_down_vs.ErrorMessage = t_hl_gear_down_vs.ErrorMessage.Remove(0, t_hl_gear_down_vs.ErrorMessage.Length);
                    t_hl_gear_down_vs.ErrorMessage += "Gear-Down Protection Heavy Load Vehicle Speed (11440) must be >= both 11430 and 11440's lower limit.";
                    t_hl_gear_down_vs.NewValue = ssbrakeupperlim;
                    Library.TrimData.SetTrimRecord(t_hl_gear_down_vs);
                }
            }
            return status;
        }

        /// <summary>
        /// The counterpart of the heavy-load rule. It gives Gear_Down_Light_Load_Speed an upper
        /// bound equal to the smaller of Gear_Down_Heavy_Load_Speed and
        /// Max_Road_Speed_InLower_Gear_Upp_Lim, so the pair keeps light-load speed at or below
        /// heavy-load speed from either side.
        /// </summary>
        private bool SpecialRangeGearDownProtectionLL(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = " ";
            }
            else
            {
                double ssbrakeupperlim;
                TrimStructure t_hl_gear_down_vs = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Heavy_Load_Speed);
                TrimStructure t_ssbrakeupperlim = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed_InLower_Gear_Upp_Lim);

                TrimStructure t_ld_gear_down_vs = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Light_Load_Speed);

                // Takes the smaller of the two limits. For example, a heavy-load speed of 50 and a
                // limit of 55 give 50, so a light-load speed of 52 is lowered to 50, while exactly
                // 50 passes.
                ssbrakeupperlim = t_ssbrakeupperlim.NewValue;
                if (t_hl_gear_down_vs.NewValue < t_ssbrakeupperlim.NewValue)
                {
                    ssbrakeupperlim = t_hl_gear_down_vs.NewValue;
                }

                if (!(t_ld_gear_down_vs.NewValue <= ssbrakeupperlim))
                {
                    t_ld_gear_down_vs.ErrorCode = 0x02;
                    t_ld_gear_down_vs.ErrorMessage = t_ld_gear_down_vs.ErrorMessage.Remove(0, t_ld_gear_down_vs.ErrorMessage.Length);
                    t_ld_gear_down_vs.ErrorMessage += "Gear-Down Protection Light Load Vehicle Speed (11440) must be less than the max of (GD_Gear_Down_High_Load_Speed & Max_Road_Speed_InLower_Gear_Upp_Lim)";
                    t_ld_gear_down_vs.NewValue = ssbrakeupperlim;
                    Library.TrimData.SetTrimRecord(t_ld_gear_down_vs);
                }
            }
            return status;
        }

        /// <summary>
        /// While the PTP_Lugback_Enable feature is on, PTP_Torque_Limit_2 may not exceed
        /// PTP_Torque_Limit_1. When the feature is off, nothing is checked and the method returns
        /// true.
        /// </summary>
        private bool SpecialRangePTPLugback(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "PTP Max Torque Allowed by Intermediate Gear Range(12860) " +
                    "must be less than or equal to PTP Max Torque Allowed by " +
                    "Top Gear Range(12310) when PTP Lugback(21791) is enabled";
            }
            else
            {
                FeatureStructure t_ptpenable = Library.FeatureData.RetrieveFeatureRecord(SystemName.PTP_Lugback_Enable);
                if (t_ptpenable.NewValue == true)
                {
                    TrimStructure t_torquelim1 = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_1);
                    TrimStructure t_torquelim2 = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_2);

                    // For example, with limit 1 at 1000 and limit 2 at 1200, limit 2 is lowered to
                    // 1000 and the method returns false. Equal limits pass.
                    if (t_torquelim1.NewValue < t_torquelim2.NewValue)
                    {
                        t_torquelim2.NewValue = t_torquelim1.NewValue;
                        t_torquelim2.ErrorCode = 0x02;
                        t_torquelim2.ErrorMessage = t_torquelim2.ErrorMessage.Remove(0, t_torquelim2.ErrorMessage.Length);
                        t_torquelim2.ErrorMessage += "PTP Max Torque Allowed by Intermediate Gear Range(12860) " +
                        "must be less than or equal to PTP Max Torque Allowed by " +
                        "Top Gear Range(12310) when PTP Lugback(21791) is enabled";
                        Library.TrimData.SetTrimRecord(t_torquelim2);
                        status = false;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// While Driver_Reward_Enable is on, each of the four reward offsets is added in turn to
        /// the cruise maximum and to the accelerator maximum, and each sum must not exceed
        /// Global_Road_Speed_Maximum. A failing reward is restored to its OldValue. The method
        /// returns true regardless.
        /// </summary>
        private bool SpecialRangeSpeedReward(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = " ";
            }
            else
            {
                FeatureStructure t_driverreward = Library.FeatureData.RetrieveFeatureRecord(SystemName.Driver_Reward_Enable);
                if (t_driverreward.NewValue == true)
                {
                    TrimStructure t_spdrw1 = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward1);
                    TrimStructure t_spdrw2 = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward2);
                    TrimStructure t_spdrw3 = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward3);
                    TrimStructure t_spdrw4 = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward4);
                    TrimStructure t_maxrdspd = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
                    TrimStructure t_maxspdmax = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed);
                    TrimStructure t_ccmaxspdmax = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);

                    // The cruise check runs first. For example, with a reward of 5, a cruise
                    // maximum of 65 and a global maximum of 70, 5 + 65 = 70 is not greater than
                    // 70, so it passes.
                    if ((t_spdrw1.NewValue + t_ccmaxspdmax.NewValue) > t_maxrdspd.NewValue)
                    {
                        t_spdrw1.ErrorCode = 0x02;
                        t_spdrw1.ErrorMessage = t_spdrw1.ErrorMessage.Remove(0, t_spdrw1.ErrorMessage.Length);
                        t_spdrw1.ErrorMessage += "Best Speed Reward (12120) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
                        t_spdrw1.NewValue = t_spdrw1.OldValue;
                        Library.TrimData.SetTrimRecord(t_spdrw1);
                    }

                    // Sees any revert made just above. Continuing the example, with an accelerator
                    // maximum of 68, 5 + 68 = 73 fails and the reward returns to its old value. If
                    // both checks fail, the accelerator message is the one left in ErrorMessage.
                    if ((t_spdrw1.NewValue + t_maxspdmax.NewValue) > t_maxrdspd.NewValue)
                    {
                        t_spdrw1.ErrorCode = 0x02;
                        t_spdrw1.ErrorMessage = t_spdrw1.ErrorMessage.Remove(0, t_spdrw1.ErrorMessage.Length);
                        t_spdrw1.ErrorMessage += "Best Speed Reward (12120) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
                        t_spdrw1.NewValue = t_spdrw1.OldValue;
                        Library.TrimData.SetTrimRecord(t_spdrw1);
                    }

                    // The second reward follows the same two-step pattern. Each reward is checked
                    // on its own, and the rewards are never compared with each other.
                    if ((t_spdrw2.NewValue + t_ccmaxspdmax.NewValue) > t_maxrdspd.NewValue)
                    {
                        t_spdrw2.ErrorCode = 0x02;
                        t_spdrw2.ErrorMessage = t_spdrw2.ErrorMessage.Remove(0, t_spdrw2.ErrorMessage.Length);
                        t_spdrw2.ErrorMessage += "Good Speed Reward (12130) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
                        t_spdrw2.NewValue = t_spdrw2.OldValue;
                        Library.TrimData.SetTrimRecord(t_spdrw2);
                    }

                    if ((t_spdrw2.NewValue + t_maxspdmax.NewValue) > t_maxrdspd.NewValue)
                    {
                        t_spdrw2.ErrorCode = 0x02;
                        t_spdrw2.ErrorMessage = t_spdrw2.ErrorMessage.Remove(0, t_spdrw2.ErrorMessage.Length);
                        t_spdrw2.ErrorMessage += "Good Speed Reward (12130) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
                        t_spdrw2.NewValue = t_spdrw2.OldValue;
                        Library.TrimData.SetTrimRecord(t_spdrw2);
                    }
                    // The third reward uses the same two checks against the cruise and accelerator
                    // maxima.
                    if ((t_spdrw3.NewValue + t_ccmaxspdmax.NewValue) > t_maxrdspd.NewValue)
                    {
                        t_spdrw3.ErrorCode = 0x02;
                        t_spdrw3.ErrorMessage = t_spdrw3.ErrorMessage.Remove(0, t_spdrw3.ErrorMessage.Length);
                        t_spdrw3.ErrorMessage += "Expected Speed Reward (12140) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
                        t_spdrw3.NewValue = t_spdrw3.OldValue;
                        Library.TrimData.SetTrimRecord(t_spdrw3);
                    }

                    if ((t_spdrw3.NewValue + t_maxspdmax.NewValue) > t_maxrdspd.NewValue)
                    {
                        t_spdrw3.ErrorCode = 0x02;
                        t_spdrw3.ErrorMessage = t_spdrw3.ErrorMessage.Remove(0, t_spdrw3.ErrorMessage.Length);
                        t_spdrw3.ErrorMessage += "Expected Speed Reward (12140) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
                        t_spdrw3.NewValue = t_spdrw3.OldValue;
                        Library.TrimData.SetTrimRecord(t_spdrw3);
                    }
                    // The fourth reward uses the same two checks.
                    if ((t_spdrw4.NewValue + t_ccmaxspdmax.NewValue) > t_maxrdspd.NewValue)
                    {
                        t_spdrw4.ErrorCode = 0x02;
                        t_spdrw4.ErrorMessage = t_spdrw4.ErrorMessage.Remove(0, t_spdrw4.ErrorMessage.Length);
                        t_spdrw4.ErrorMessage += "Penalty Speed Reward (12150) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
                        t_spdrw4.NewValue = t_spdrw4.OldValue;
                        Library.TrimData.SetTrimRecord(t_spdrw4);
                    }

                    if ((t_spdrw4.NewValue + t_maxspdmax.NewValue) > t_maxrdspd.NewValue)
                    {
                        t_spdrw4.ErrorCode = 0x02;
                        t_spdrw4.ErrorMessage = t_spdrw4.ErrorMessage.Remove(0, t_spdrw4.ErrorMessage.Length);
                        t_spdrw4.ErrorMessage += "Penalty Speed Reward (12150) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
                        t_spdrw4.NewValue = t_spdrw4.OldValue;
                        Library.TrimData.SetTrimRecord(t_spdrw4);
                    }

                }
            }
            return status;
        }

        /// <summary>
        /// While IS_TAS_Restart_Battery_Voltage is on, ASG_Droop_Flag_Trim is set to the opposite
        /// of User_Selected_Throttle_Control: a selection of 0 gives 1 and a selection of 1 gives
        /// 0. Any other selection leaves the flag unchanged. No error is ever raised.
        /// </summary>
        private bool SpecialRangeAcceleratorType(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = " ";
            }
            else
            {
                FeatureStructure t_restartbatt = Library.FeatureData.RetrieveFeatureRecord(SystemName.IS_TAS_Restart_Battery_Voltage);
                if (t_restartbatt.NewValue == true)
                {
                    TrimStructure t_userselectedthrotcontrol = Library.TrimData.RetrieveTrimRecord(SystemName.User_Selected_Throttle_Control);
                    TrimStructure t_aciddroopflag = Library.TrimData.RetrieveTrimRecord(SystemName.ASG_Droop_Flag_Trim);

                    if (t_userselectedthrotcontrol.NewValue == 0) //User selected throttle control  = Droop Standard
                    {
                        t_aciddroopflag.NewValue = 1;
                        Library.TrimData.SetTrimRecord(t_aciddroopflag);
                    }
                    if (t_userselectedthrotcontrol.NewValue == 1) //User selected throttle control  = Droop Acid
                    {
                        t_aciddroopflag.NewValue = 0;
                        Library.TrimData.SetTrimRecord(t_aciddroopflag);
                    }
                }

            }
            return status;
        }

        /// <summary>
        /// LBSC_Low_RPM_Breakpoint may equal LBSC_High_RPM_Breakpoint but may not exceed it. For
        /// example, a low breakpoint of 1500 against a high breakpoint of 1400 is lowered to 1400.
        /// The method returns true either way.
        /// </summary>
        private bool SpecialRangeShiftManagerRefSpeed(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "Shift Manager Min Reference Speed (14490) must be less than or equal to Shift Manager Max Reference Speed (14500).";
            }
            else
            {
                TrimStructure t_sm_rpm_hi = Library.TrimData.RetrieveTrimRecord(SystemName.LBSC_High_RPM_Breakpoint);
                TrimStructure t_sm_rpm_lo = Library.TrimData.RetrieveTrimRecord(SystemName.LBSC_Low_RPM_Breakpoint);

                if (t_sm_rpm_lo.NewValue > t_sm_rpm_hi.NewValue)
                {
                    t_sm_rpm_lo.NewValue = t_sm_rpm_hi.NewValue;
                    t_sm_rpm_lo.ErrorCode = 0x02;
                    t_sm_rpm_lo.ErrorMessage = t_sm_rpm_lo.ErrorMessage.Remove(0, t_sm_rpm_lo.ErrorMessage.Length);
                    t_sm_rpm_lo.ErrorMessage += "Shift Manager Min Reference Speed (14490) must be less than or equal to Shift Manager Max Reference Speed (14500).";
                    Library.TrimData.SetTrimRecord(t_sm_rpm_lo);
                }
            }
            return status;
        }

        /// <summary>
        /// PTO_Maximum_Reference_Speed is limited by Tool_HSG_Breakpoint_Speed_Maximum's OldValue,
        /// so a pending edit to that limit is ignored here. For example, a new reference of 2300
        /// with a stored limit of 2200 becomes 2200.
        /// </summary>
        private bool SpecialRangePTOMaximumRefSpeed(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = " ";
            }
            else
            {
                TrimStructure t_pto_ref = Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Maximum_Reference_Speed);
                TrimStructure t_hsg_bsm = Library.TrimData.RetrieveTrimRecord(SystemName.Tool_HSG_Breakpoint_Speed_Maximum);

                if (t_pto_ref.NewValue > t_hsg_bsm.OldValue)
                {
                    t_pto_ref.NewValue = t_hsg_bsm.OldValue;
                    t_pto_ref.ErrorCode = 0x02;
                    t_pto_ref.ErrorMessage = t_pto_ref.ErrorMessage.Remove(0, t_pto_ref.ErrorMessage.Length);
                    t_pto_ref.ErrorMessage += "PTO Maximum Reference Speed (10130) must be less than or equal to Tool HSG Breakpoint Speed Maximum.";
                    Library.TrimData.SetTrimRecord(t_pto_ref);
                }
            }
            return status;
        }

        /// <summary>
        /// Only when both CORS_Enable and OCM_Enable are on, OCM_Mode is forced to 4.
        /// </summary>
        private bool OCM_CORS_Option(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "If Centinal(22071) is Enabled, Maintanence Monitor Mode must be set to CORS(4).";
            }
            else
            {
                FeatureStructure t_cors = Library.FeatureData.RetrieveFeatureRecord(SystemName.CORS_Enable);
                FeatureStructure t_centinel = Library.FeatureData.RetrieveFeatureRecord(SystemName.OCM_Enable);
                if (t_cors.NewValue == true && t_centinel.NewValue == true)
                {
                    TrimStructure t_maint_mode = Library.TrimData.RetrieveTrimRecord(SystemName.OCM_Mode);
                    // The error is recorded only when the mode was something other than 4. A
                    // record that already held 4 comes through with its ErrorCode and ErrorMessage
                    // unchanged.
                    if (t_maint_mode.NewValue != 4)
                    {
                        t_maint_mode.ErrorCode = 0x02;
                        t_maint_mode.ErrorMessage = t_maint_mode.ErrorMessage.Remove(0, t_maint_mode.ErrorMessage.Length);
                        t_maint_mode.ErrorMessage += "If Centinal(22071) is Enabled, Maintanence Monitor Mode must be set to CORS(4).";
                    }
                    // This line sits outside the inner if, so the mode is assigned and the record
                    // written on every call that reaches here, even when nothing changed.
                    t_maint_mode.NewValue = 4;
                    Library.TrimData.SetTrimRecord(t_maint_mode);
                }
            }
            return status;
        }

        /// <summary>
        /// Keeps HSG_Breakpoint_Speed tied to HSG_Governed_Speed, but only when the governed speed
        /// has a pending change. The breakpoint becomes the new governed speed plus the offset's
        /// OldValue. For example, 2100 + 100 gives 2200. No error is ever set.
        /// </summary>
        private bool HSG_Governed_SpeedConversion(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = " ";
            }
            else
            {
                TrimStructure t_hsg_gov = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Governed_Speed);
                if (t_hsg_gov.NewValue != t_hsg_gov.OldValue)
                {
                    TrimStructure t_hsg_break = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Breakpoint_Speed);
                    TrimStructure t_off_setoffset = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Governed_Speed_Offset);
                    t_hsg_break.NewValue = t_hsg_gov.NewValue + t_off_setoffset.OldValue;
                    Library.TrimData.SetTrimRecord(t_hsg_break);
                }
            }

            return status;
        }

        /// <summary>
        /// The rule applies only when both the Clutch_Switch_Configuration and
        /// EPF_Shutdown_Override_Switch features are present. Clutch_Switch_Enable equal to 1 and
        /// EPF_Shutdown_Override_Enable on are then treated as incompatible.
        /// </summary>
        private bool ClutchSwitchEngineProtectionInterlock(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = " ";
            }
            else
            {
                FeatureStructure t_clutchsw_config = Library.FeatureData.RetrieveFeatureRecord(SystemName.Clutch_Switch_Configuration);
                FeatureStructure t_EPF_sw_override = Library.FeatureData.RetrieveFeatureRecord(SystemName.EPF_Shutdown_Override_Switch);
                if (t_clutchsw_config.NewValue == true && t_EPF_sw_override.NewValue == true)
                {
                    TrimStructure t_clutchsw_enable = Library.TrimData.RetrieveTrimRecord(SystemName.Clutch_Switch_Enable);
                    FeatureStructure t_EPF_sw_override_enable = Library.FeatureData.RetrieveFeatureRecord(SystemName.EPF_Shutdown_Override_Enable);
                    if (t_clutchsw_enable.NewValue == 1 && t_EPF_sw_override_enable.NewValue == true)
                    {
                        // Both the trim and the feature record return to their OldValue, and both
                        // are flagged with 0x03c0. The feature record is written before the trim
                        // record. The method returns true even in this case.
                        t_clutchsw_enable.NewValue = t_clutchsw_enable.OldValue;
                        t_EPF_sw_override_enable.NewValue = t_EPF_sw_override_enable.OldValue;
                        t_clutchsw_enable.ErrorCode = 0x03c0;
                        t_clutchsw_enable.ErrorMessage = t_clutchsw_enable.ErrorMessage.Remove(0, t_clutchsw_enable.ErrorMessage.Length);
                        t_clutchsw_enable.ErrorMessage += "Clutch Switch(10790) and Engine Protection Override(22911) can not both be active.";
                        t_EPF_sw_override_enable.ErrorCode = 0x03c0;
                        t_EPF_sw_override_enable.ErrorMessage = t_EPF_sw_override_enable.ErrorMessage.Remove(0, t_EPF_sw_override_enable.ErrorMessage.Length);
                        t_EPF_sw_override_enable.ErrorMessage += "Clutch Switch(10790) and Engine Protection Override(22911) can not both be active.";
                        Library.FeatureData.SetFeatureRecord(t_EPF_sw_override_enable);
                        Library.TrimData.SetTrimRecord(t_clutchsw_enable);
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Checks Idle_Shutdown_Minimum_Ambient_Air_Temperature against its own Minimum and
        /// Maximum, then checks Idle_Shutdown_No_Override_High_Threshold against its own bounds.
        /// When the low threshold has a pending change (NewValue differs from OldValue), the low
        /// threshold is the record adjusted. Otherwise the other record is adjusted and the low
        /// threshold's bound is moved. The method always returns true.
        /// </summary>
        private bool SpecialRangeIdleShutdown(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "Need a message here.";
            }
            else
            {
                string mymessage;

                TrimStructure maxt_trim = Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Shutdown_No_Override_High_Threshold);
                TrimStructure mint_trim = Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Shutdown_No_Override_Low_Threshold);
                TrimStructure amb_trim = Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Shutdown_Minimum_Ambient_Air_Temperature);

                //Check to see the minimum ambient air temp is withing the range 
                if (amb_trim.NewValue > amb_trim.Maximum)
                {
                    // Ambient is above its Maximum here. If the low threshold was just edited, it
                    // takes ambient's value. Otherwise ambient takes the low threshold's value,
                    // and the low threshold's Minimum is set to that value.
                    if (mint_trim.NewValue != mint_trim.OldValue)
                    {
                        // The message is formatted with ResourceFileManager.FormatProvider. Each
                        // record's EcmSystemName fills both the name slot and the bracketed slot.
                        mymessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be greater than or equal to {2} ({3}).", mint_trim.EcmSystemName, mint_trim.EcmSystemName, amb_trim.EcmSystemName, amb_trim.EcmSystemName);

                        mint_trim.ErrorCode = 0x02;
                        mint_trim.ErrorMessage = mint_trim.ErrorMessage.Remove(0, mint_trim.ErrorMessage.Length);
                        mint_trim.ErrorMessage = mint_trim.ErrorMessage + mymessage;

                        mint_trim.NewValue = amb_trim.NewValue;
                        Library.TrimData.SetTrimRecord(mint_trim);
                    }
                    else
                    {
                        mymessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be less than or equal to {2} ({3}).", amb_trim.EcmSystemName, amb_trim.EcmSystemName, mint_trim.EcmSystemName, mint_trim.EcmSystemName);

                        amb_trim.ErrorCode = 0x02;
                        amb_trim.ErrorMessage = amb_trim.ErrorMessage.Remove(0, amb_trim.ErrorMessage.Length);
                        amb_trim.ErrorMessage = amb_trim.ErrorMessage + mymessage;

                        amb_trim.NewValue = mint_trim.NewValue;
                        Library.TrimData.SetTrimRecord(amb_trim);

                        // Math.Round uses Precision as the number of decimal digits. For example,
                        // 12.36 with a Precision of 1 gives 12.4. Math.Round throws if that digit
                        // count falls outside 0–15.
                        mint_trim.Minimum = Math.Round(amb_trim.NewValue, (int)(amb_trim.Precision));
                        Library.TrimData.SetTrimRecord(mint_trim);
                    }
                }
                else if (amb_trim.NewValue < amb_trim.Minimum)
                {
                    // Ambient is below its Minimum here. It is snapped to that Minimum rounded to
                    // Precision, and {2:f0} prints the Minimum with no decimals. For example, a
                    // Minimum of −10 with a value of −15 gives −10.
                    mymessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be greater than or equal to {2:f0}.", amb_trim.EcmSystemName, amb_trim.EcmSystemName, amb_trim.Minimum);
                    amb_trim.ErrorCode = 0x02;
                    amb_trim.ErrorMessage = amb_trim.ErrorMessage.Remove(0, amb_trim.ErrorMessage.Length);
                    amb_trim.ErrorMessage = amb_trim.ErrorMessage + mymessage;

                    amb_trim.NewValue = Math.Round(amb_trim.Minimum, (int)(amb_trim.Precision));
                    Library.TrimData.SetTrimRecord(amb_trim);
                }


                // The high threshold is below its Minimum here. If the low threshold was just
                // edited, it takes the high threshold's value. Otherwise the high threshold takes
                // the low threshold's value, and the low threshold's Maximum is set to the result.
                if (maxt_trim.NewValue < maxt_trim.Minimum)
                {
                    if (mint_trim.NewValue != mint_trim.OldValue)
                    {
                        // The fourth format argument is the high threshold's Minimum, not its
                        // name, so the bracket shows a number.
                        mymessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be less than or equal to {2} ({3}).", mint_trim.EcmSystemName, mint_trim.EcmSystemName, maxt_trim.EcmSystemName, maxt_trim.Minimum);

                        mint_trim.ErrorCode = 0x02;
                        mint_trim.ErrorMessage = mint_trim.ErrorMessage.Remove(0, mint_trim.ErrorMessage.Length);
                        mint_trim.ErrorMessage = mint_trim.ErrorMessage + mymessage;

                        mint_trim.NewValue = maxt_trim.NewValue;
                        Library.TrimData.SetTrimRecord(mint_trim);
                    }
                    else
                    {
                        mymessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be greater than or equal to {2} ({3}).", maxt_trim.EcmSystemName, maxt_trim.EcmSystemName, mint_trim.EcmSystemName, mint_trim.EcmSystemName);

                        maxt_trim.ErrorCode = 0x02;
                        maxt_trim.ErrorMessage = maxt_trim.ErrorMessage.Remove(0, maxt_trim.ErrorMessage.Length);
                        maxt_trim.ErrorMessage = maxt_trim.ErrorMessage + mymessage;

                        maxt_trim.NewValue = mint_trim.NewValue;
                        Library.TrimData.SetTrimRecord(maxt_trim);

                        mint_trim.Maximum = maxt_trim.NewValue;
                        Library.TrimData.SetTrimRecord(mint_trim);
                    }
                }
                else if (maxt_trim.NewValue > maxt_trim.Maximum)
                {

                    // The high threshold is above its Maximum here. It is clamped to that Maximum
                    // without rounding, unlike the ambient Minimum branch above.
                    mymessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be less than or equal to {2:f0}.", maxt_trim.EcmSystemName, maxt_trim.EcmSystemName, maxt_trim.Maximum);
                    maxt_trim.ErrorCode = 0x02;
                    maxt_trim.ErrorMessage = maxt_trim.ErrorMessage.Remove(0, maxt_trim.ErrorMessage.Length);
                    maxt_trim.ErrorMessage = maxt_trim.ErrorMessage + mymessage;

                    maxt_trim.NewValue = maxt_trim.Maximum;
                    Library.TrimData.SetTrimRecord(maxt_trim);
                }
            }
            return status;
        }

        // Check to see if the trim value is within the range contained in the expanded fan type tool options array
        private bool VariableSpeedFanTypeToolOptions(uint flags, ref string message)
        {
            // The code does not consult any options array here. Any pending change to
            // Variable_Speed_Fan_Type is rejected, while an unchanged value passes with true.
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "The new value must be defined in the expanded fan type tool options array.";
            }
            else
            {
                TrimStructure t_type = Library.TrimData.RetrieveTrimRecord(SystemName.Variable_Speed_Fan_Type);

                if (t_type.NewValue != t_type.OldValue)
                {
                    // The change is reverted to OldValue, the record is flagged, and the method
                    // returns false.
                    t_type.NewValue = (t_type.OldValue);
                    t_type.ErrorCode = 0x02;
                    t_type.ErrorMessage = t_type.ErrorMessage.Remove(0, t_type.ErrorMessage.Length);
                    t_type.ErrorMessage += "Invalid tool option for Variable Speed Fan Type (12495)";
                    status = false;
                    // Bitwise AND with the complement clears only the ToolUpdate bit from the
                    // record's Operations and leaves every other bit as it was.
                    t_type.Operations = t_type.Operations & ~OperationTypes.ToolUpdate;
                    Library.TrimData.SetTrimRecord(t_type);
                }
            }

            return status;
        }

        /// <summary>
        /// HSG_Modified_Speed_Type may not be 1. Other values pass with true.
        /// </summary>
        private bool RemoveOption1From15480(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = " ";
            }
            else
            {
                TrimStructure t_hsg_type = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Modified_Speed_Type);

                if (t_hsg_type.NewValue == 1)
                {
                    t_hsg_type.ErrorCode = 0x02;
                    t_hsg_type.ErrorMessage = t_hsg_type.ErrorMessage.Remove(0, t_hsg_type.ErrorMessage.Length);
                    t_hsg_type.ErrorMessage += "Maximum Engine Speed Droop Option (15480) must be Droop Added to Engine Speed (0) or Droop NOT Added to Engine Speed (2)";

                    // A rejected 1 falls back to the old value when that was 0 or 2, and to 0
                    // otherwise. For example, an old value of 2 restores 2, while an old value of
                    // 1 gives 0. The method then returns false.
                    if (t_hsg_type.OldValue == 0 || t_hsg_type.OldValue == 2)
                    {
                        t_hsg_type.NewValue = t_hsg_type.OldValue;
                    }
                    else
                    {
                        t_hsg_type.NewValue = 0;
                    }

                    Library.TrimData.SetTrimRecord(t_hsg_type);
                    status = false;
                }
            }
            return status;
        }



        /// <summary>
        /// RSC_Sensor_Type 0 is rejected, but only for the products checked below. For any other
        /// product, 0 passes with true.
        /// </summary>
        private bool Remove0FromEuro4VssRange(uint flags, ref string message)
        {
            bool status = true;
            if (flags == MessageRequestFlag)
            {
                message = "Vehicle Speed Sensor Type (10080) cannot be None (0) in ODB II certified calibrations";
            }
            else
            {
                TrimStructure t_vss = Library.TrimData.RetrieveTrimRecord(SystemName.RSC_Sensor_Type);

                if (t_vss.NewValue == 0)
                {
                    // Only these two ProductId values enforce the rule, and Library.ProductId is
                    // read afresh on each call.
                    if ((Library.ProductId == ProductId.ISM_IS2) || (Library.ProductId == ProductId.ISB_ENC))
                    {
                        t_vss.ErrorCode = 0x02;
                        t_vss.ErrorMessage = t_vss.ErrorMessage.Remove(0, t_vss.ErrorMessage.Length);
                        t_vss.ErrorMessage += "Vehicle Speed Sensor Type (10080) cannot be None (0) in ODB II certified calibrations";

                        // Restores a non-zero old value. If the old value was also 0, the type
                        // becomes 1. For example, old 3 restores 3, and old 0 gives 1.
                        if (t_vss.OldValue != 0)
                        {
                            t_vss.NewValue = t_vss.OldValue;
                        }
                        else
                        {
                            t_vss.NewValue = 1;
                        }

                        Library.TrimData.SetTrimRecord(t_vss);
                        status = false;
                    }
                }
            }
            return status;
        }
    }

}
