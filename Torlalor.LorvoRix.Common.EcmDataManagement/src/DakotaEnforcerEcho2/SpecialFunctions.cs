/*
 * Validates and adjusts related engine calibration values (trims and feature flags) by a function
 * name. Execute takes the name and maps it to one private handler. Each handler reads the records
 * it needs from Library.TrimData and Library.FeatureData, then checks a rule that links two or
 * more values. When a value breaks the rule, the handler sets its error code, replaces its error
 * text, clamps or restores its value, and passes the record back to SetTrimRecord or
 * SetFeatureRecord. The operations value is cast to a uint flag word. Except for tire wear, every
 * handler treats 0xabba as a request to fill message with a description only, and writes nothing
 * in that case.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.DakotaEnforcerEcho2
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Class for accessing special functions
	/// </summary>
	public class SpecialFunctions : SpecialFunctionsBaseClass
	{
		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SpecialFunctions"/> class.
		/// </summary>
		/// <param name="library">library used by the class</param>
		public SpecialFunctions(Librarian library)
			: base(library)
		{
		}

		#endregion Public Constructors

		#region Public virtual methods

		/// <summary>
		/// Execute special functions
		/// </summary>
		/// <param name="functionName">the function name</param>
		/// <param name="operations">the call operation</param>
		/// <param name="message">message return</param>
		/// <returns>True if successful, false otherwise</returns>
		public override bool Execute(string functionName, OperationTypes operations, ref string message)
		{
			// The switch compares names exactly and is case-sensitive, so "specialRngTopGearRatio"
			// falls to the default branch. A null functionName also reaches default rather than
			// throwing. Execute keeps no state of its own. All reading and writing goes through
			// Library in the handlers, and each handler fetches its records fresh on every call.
			// The result therefore depends on what the stores hold at the moment of the call.
			bool result;
			// Handlers compare this raw number instead of enum members. In this class, only 0xabba
			// and 0x800 are ever tested. Any other value takes a handler's validation path.
			uint flags = (uint) operations;

			///Switch the function name and execute the apropriate special function
			switch (functionName)
			{
				// This is the only handler that takes no message parameter, so message keeps
				// whatever value the caller passed in.
				case "SpecialRngTireWearCalculation":
				///Calculate the tire wear
				result = SpecialRangeTireWearCalculation(flags);
				break;

				case "SpecialRngMaxGlobAccelSpeed":
				result = SpecialRangeMaxGlobalAccelSpeed(flags, ref message);
				break;

				case "SpecialRngMaxGlobCruiseSpeed":
				result = SpecialRangeMaxGlobalCruiseSpeed(flags, ref message);
				break;

				case "SpecialRngTopGearRatio":
				result = SpecialRangeTopGearRatio(flags, ref message);
				break;

				case "SpecialRngOneGearDownGearRatio":
				result = SpecialRangeOneGearDownGearRatio(flags, ref message);
				break;

				case "SpecialRngCcSpeedDelta":
				result = SpecialRangeCCSpeedDelta(flags, ref message);
				break;

				case "SpecialRngPTOMaxRdSpeed":
				result = SpecialRangePTOMaxRoadSpeed(flags, ref message);
				break;

				case "SpecialRngRearAxleRatio":
				result = SpecialRangeRearAxleRatio(flags, ref message);
				break;

				case "SpecialRngGearDnProtection":
				result = SpecialRangeGearDownProtection(flags, ref message);
				break;

				case "SpecialRngGearDnProtectionLL":
				result = SpecialRangeGearDownProtectionLL(flags, ref message);
				break;

				case "SpecialRngPTPLugback":
				result = SpecialRangePTPLugback(flags, ref message);
				break;

				case "SpecialRngSpeedReward":
				result = SpecialRangeSpeedReward(flags, ref message);
				break;

				case "SpecialRngAcceleratorType":
				result = SpecialRangeAcceleratorType(flags, ref message);
				break;

				case "SpecialRngShiftManagerRefSpeed":
				result = SpecialRangeShiftManagerRefSpeed(flags, ref message);
				break;

				case "SpecialRngPTOMaximumRefSpeed":
				result = SpecialRangePTOMaximumRefSpeed(flags, ref message);
				break;

				case "OCM_CORS_Option":
				result = OCM_CORS_Option(flags, ref message);
				break;

				case "HSG_Governed_SpeedConversion":
				result = HSG_Governed_SpeedConversion(flags, ref message);
				break;

				case "ClutchSwitchEngineProtectionInterlock":
				result = ClutchSwitchEngineProtectionInterlock(flags, ref message);
				break;

				case "SpecialRngIdleShutdown":
				result = SpecialRangeIdleShutdown(flags, ref message);
				break;

				case "Remove0FromEuro4VssRange":
				result = Remove0FromEuro4VssRange(flags, ref message);
				break;

				case "VariableSpeedFanTypeToolOptions":
				result = VariableSpeedFanTypeToolOptions(flags, ref message);
				break;

				case "RemoveOption1From15480":
				result = RemoveOption1From15480(flags, ref message);
				break;

				// An unknown name returns false and leaves message unchanged. Several handlers
				// also return false when they correct a value, so the return value alone does not
				// tell the two cases apart.
				default:
				result = false;
				break;
			}

			return result;
		}

		#endregion Public virtual methods

		#region Private special calculations

		/// <summary>
		/// Handles both directions of a tire size relation. With flags 0x800, it derives the
		/// percentage size change from the expected final size and the current size. With any other
		/// flags, it derives the expected final size back from the current size and that
		/// percentage. The two formulas are inverses of each other. It always returns true and
		/// never sets an error code.
		/// </summary>
		private bool SpecialRangeTireWearCalculation(uint flags)
		{
			bool result = true;

			// get the status of TWA Enable
			FeatureStructure TWA_Status = Library.FeatureData.RetrieveFeatureRecord(SystemName.TWA_Enable);

			// retrieve the trims
			TrimStructure trimTireWearResetStatus = Library.TrimData.RetrieveTrimRecord(SystemName.resetTireWear);
			TrimStructure trimTireSizeChange = Library.TrimData.RetrieveTrimRecord(SystemName.TWA_Expected_Tire_Size_Change);
			TrimStructure trimCurrentTireSize = Library.TrimData.RetrieveTrimRecord(SystemName.Tire_Size);
			TrimStructure trimExpFinalTireSize = Library.TrimData.RetrieveTrimRecord(SystemName.TW_Exp_Final_Tire_Size);

			// set the trim and transmit
			if (flags == 0x800)
			{
				// Worked example: current size 500 and expected final size 490 give (490 / 500 -
				// 1) * 100 = -2.0. A current size of 0 makes the double division produce an
				// infinity or NaN; it does not throw.
				trimTireSizeChange.NewValue = ((trimExpFinalTireSize.NewValue / trimCurrentTireSize.NewValue) - 1.0) * 100.0;
				Library.TrimData.SetTrimRecord(trimTireSizeChange);
			}
			else
			{
				// The reverse calculation runs only when the TWA feature is enabled and the reset
				// trim holds exactly 1.0. In every other case no record is written.
				if ((TWA_Status.NewValue == true) && (trimTireWearResetStatus.NewValue == 1.0))
				{
					// Worked example: current size 500 and a change of -2.0 give 500 + 500 * (-2.0
					// / 100) = 490, which matches the 0x800 example above.
					trimExpFinalTireSize.NewValue = trimCurrentTireSize.NewValue + (trimCurrentTireSize.NewValue * (trimTireSizeChange.NewValue / 100.0));
					Library.TrimData.SetTrimRecord(trimExpFinalTireSize);
				}
			}

			return result;
		}

		/// <summary>
		/// Keeps the accelerator maximum road speed at or below the global maximum. The test is
		/// strictly greater-than, so equal values pass. On a violation, the trim is clamped to the
		/// global value and the method returns false.
		/// </summary>
		private bool SpecialRangeMaxGlobalAccelSpeed(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimGlobalMaximumRoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
			TrimStructure trimMaxRoadSpeedTrim = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed_Trim);

			// In description mode both records have still been retrieved, but nothing is written.
			// The same holds in every handler below.
			if (flags == 0xabba)
			{
				message = "Accelerator Max Vehicle Speed (10000) must be less than or equal to Global Max Vehicle Speed (13590)";
			}
			else
			{
				if (trimMaxRoadSpeedTrim.NewValue > trimGlobalMaximumRoadSpeed.NewValue)
				{
					trimMaxRoadSpeedTrim.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					// Remove(0, Length) empties the previous error text, so the next line replaces
					// it instead of adding to it. Every handler uses this pattern, which needs
					// ErrorMessage to be non-null.
					trimMaxRoadSpeedTrim.ErrorMessage = trimMaxRoadSpeedTrim.ErrorMessage.Remove(0, trimMaxRoadSpeedTrim.ErrorMessage.Length);
					trimMaxRoadSpeedTrim.ErrorMessage += "Accelerator Max Vehicle Speed (10000) must be less than or equal to Global Max Vehicle Speed (13590)";
					// Clamps to the limit rather than restoring OldValue. For example, a trim of
					// 70 with a global maximum of 65 is stored as 65.
					trimMaxRoadSpeedTrim.NewValue = trimGlobalMaximumRoadSpeed.NewValue;
					Library.TrimData.SetTrimRecord(trimMaxRoadSpeedTrim);

					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Applies the same rule to the cruise maximum road speed. Only values strictly greater
		/// than the global maximum are corrected, so a value equal to it passes. On correction it
		/// returns false.
		/// </summary>
		private bool SpecialRangeMaxGlobalCruiseSpeed(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimGlobalMaximumRoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
			TrimStructure trimCruiseMaxRoadSpeedTrim = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);

			if (flags == 0xabba)
			{
				message = "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
			}
			else
			{
				if (trimCruiseMaxRoadSpeedTrim.NewValue > trimGlobalMaximumRoadSpeed.NewValue)
				{
					trimCruiseMaxRoadSpeedTrim.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimCruiseMaxRoadSpeedTrim.ErrorMessage = trimCruiseMaxRoadSpeedTrim.ErrorMessage.Remove(0, trimCruiseMaxRoadSpeedTrim.ErrorMessage.Length);
					trimCruiseMaxRoadSpeedTrim.ErrorMessage += "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
					trimCruiseMaxRoadSpeedTrim.NewValue = trimGlobalMaximumRoadSpeed.NewValue;
					Library.TrimData.SetTrimRecord(trimCruiseMaxRoadSpeedTrim);

					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Requires the top gear ratio to be strictly below the gear-down ratio. Because the test
		/// is negated, equal values and NaN both count as violations. The fix restores the top
		/// ratio's OldValue instead of clamping it. The method returns true even after a
		/// correction.
		/// </summary>
		private bool SpecialRangeTopGearRatio(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimTopGearRatio = Library.TrimData.RetrieveTrimRecord(SystemName.Top_Gear_Ratio);
			TrimStructure trimGearDownGearRatio = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Gear_Ratio);

			if (flags == 0xabba)
			{
				message = "Transmission Top Gear Ratio (10300) must be less than Transmission Gear Down Gear Ratio (11340).";
			}
			else
			{
				if (!(trimTopGearRatio.NewValue < trimGearDownGearRatio.NewValue))
				{
					// Only the top ratio is reverted. The gear-down ratio is left as it is, even
					// if that value caused the conflict.
					trimTopGearRatio.NewValue = trimTopGearRatio.OldValue;
					trimTopGearRatio.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimTopGearRatio.ErrorMessage = trimTopGearRatio.ErrorMessage.Remove(0, trimTopGearRatio.ErrorMessage.Length);
					trimTopGearRatio.ErrorMessage += "Transmission Top Gear Ratio (10300) must be less than One Gear Down Ratio (11340).";
					Library.TrimData.SetTrimRecord(trimTopGearRatio);
				}
			}

			return result;
		}

		/// <summary>
		/// Checks the same rule as the top-ratio handler. Here the gear-down ratio is the one
		/// reverted to its OldValue, so the caller decides which side is corrected by which name it
		/// passes. It always returns true.
		/// </summary>
		private bool SpecialRangeOneGearDownGearRatio(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimTopGearRatio = Library.TrimData.RetrieveTrimRecord(SystemName.Top_Gear_Ratio);
			TrimStructure trimGearDownGearRatio = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Gear_Ratio);

			if (flags == 0xabba)
			{
				message = "Transmission Gear Down Gear Ratio (11340) must be greater than Transmission Top Gear Ratio (10300).";
			}
			else
			{
				if (!(trimTopGearRatio.NewValue < trimGearDownGearRatio.NewValue))
				{
					trimGearDownGearRatio.NewValue = trimGearDownGearRatio.OldValue;
					trimGearDownGearRatio.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimGearDownGearRatio.ErrorMessage = trimGearDownGearRatio.ErrorMessage.Remove(0, trimGearDownGearRatio.ErrorMessage.Length);
					trimGearDownGearRatio.ErrorMessage += "Transmission Gear Down Gear Ratio (11340) must be greater than Transmission Top Gear Ratio (10300).";
					Library.TrimData.SetTrimRecord(trimGearDownGearRatio);
				}
			}

			return result;
		}

		/// <summary>
		/// Requires the max-brake cruise delta to be strictly greater than the min-engine-brake
		/// delta. Equal values are a violation. It returns false when it corrects.
		/// </summary>
		private bool SpecialRangeCCSpeedDelta(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimMaxBrakeCcSpeedDelta = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Max_Braking_Speed_Delta);
			TrimStructure trimMinEngBrakeCcSpeedDelta = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Start_Braking_Speed_Delta);

			if (flags == 0xabba)
			{
				message = "Cruise Control Speed Delta for Max Brake (12410) must be greater than Cruise Control Speed Delta for Min Engine Brake (12420)";
			}
			else
			{
				if (trimMinEngBrakeCcSpeedDelta.NewValue >= trimMaxBrakeCcSpeedDelta.NewValue)
				{
					trimMaxBrakeCcSpeedDelta.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimMaxBrakeCcSpeedDelta.ErrorMessage = trimMaxBrakeCcSpeedDelta.ErrorMessage.Remove(0, trimMaxBrakeCcSpeedDelta.ErrorMessage.Length);
					trimMaxBrakeCcSpeedDelta.ErrorMessage += "Cruise Control Speed Delta for Max Brake (12410) must be greater than Cruise Control Speed Delta for Min Engine Brake (12420)";
					// Moves the max-brake delta to one unit above the other delta. For example, a
					// min delta of 5 and a max of 4 set the max to 6.
					trimMaxBrakeCcSpeedDelta.NewValue = trimMinEngBrakeCcSpeedDelta.NewValue + 1.0;
					Library.TrimData.SetTrimRecord(trimMaxBrakeCcSpeedDelta);

					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Runs two corrections one after the other on the PTO maximum road speed. The second test
		/// reads the value left by the first. It always returns true.
		/// </summary>
		private bool SpecialRangePTOMaxRoadSpeed(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimPtoMaxRoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Max_Road_Speed);
			TrimStructure trimCruiseMinRoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Min_Road_Speed);
			TrimStructure trimCruiseRsgGain = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_RSG_Gain);
			TrimStructure vss = Library.TrimData.RetrieveTrimRecord(SystemName.VSS_Transmission);

			if (flags == 0xabba)
			{
				message = "PTO Maximum Vehicle Speed (11570) must be less than Cruise Min Road Speed (11573) - PTO Cruise MPH Buffer.  PTO Max Road Speed must be <= 2 MPH when Transmission Type is equal to Automated Without Clutch(4).";
			}
			else
			{
				// The limit is the cruise minimum's new value minus the RSG gain's OldValue, so a
				// pending change to the gain is ignored. Worked example: cruise minimum 30 and old
				// gain 5 give a limit of 25. A PTO speed of 27, or exactly 25, is then set to 25.
				if (!(trimPtoMaxRoadSpeed.NewValue < trimCruiseMinRoadSpeed.NewValue - trimCruiseRsgGain.OldValue))
				{
					trimPtoMaxRoadSpeed.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimPtoMaxRoadSpeed.ErrorMessage = trimPtoMaxRoadSpeed.ErrorMessage.Remove(0, trimPtoMaxRoadSpeed.ErrorMessage.Length);
					trimPtoMaxRoadSpeed.ErrorMessage += "PTO Maximum Vehicle Speed (11570) must be less than Cruise Min Road Speed (11573) - PTO Cruise MPH Buffer";
					trimPtoMaxRoadSpeed.NewValue = trimCruiseMinRoadSpeed.NewValue - trimCruiseRsgGain.OldValue;
					Library.TrimData.SetTrimRecord(trimPtoMaxRoadSpeed);
				}

				// When the transmission trim equals 4, the value is capped at 2. This can lower a
				// value the first block has just set. For example, 25 becomes 2, and the record is
				// stored a second time with the newer error text.
				if ((vss.NewValue == 4) && (trimPtoMaxRoadSpeed.NewValue > 2))
				{
					trimPtoMaxRoadSpeed.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimPtoMaxRoadSpeed.ErrorMessage = trimPtoMaxRoadSpeed.ErrorMessage.Remove(0, trimPtoMaxRoadSpeed.ErrorMessage.Length);
					trimPtoMaxRoadSpeed.ErrorMessage += "PTO Maximum Vehicle Speed (11570) must be less than 2 MPH when Transmission Type (11410) is set to Automated Without Clutch(4)";
					trimPtoMaxRoadSpeed.NewValue = 2.0;
					Library.TrimData.SetTrimRecord(trimPtoMaxRoadSpeed);
				}
			}

			return result;
		}

		/// <summary>
		/// When the two-speed switch trim is 0 and the ratios differ, the low ratio is copied into
		/// the high ratio. The low ratio is never changed. The error code used is EcmTrimDisabled
		/// rather than NumericOutOfRange. It always returns true.
		/// </summary>
		private bool SpecialRangeRearAxleRatio(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimAxleRatioLow = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Low);
			TrimStructure trimAxleRatioHigh = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_High);
			TrimStructure trimSwitchPresent = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Switch);

			if (flags == 0xabba)
			{
				message = "If Two Speed Rear Axle Switch Present (22051) is set to one speed then Rear Axle Ratio Low (10050) should equal Rear Axle Ratio High (12800)";
			}
			else
			{
				if ((trimSwitchPresent.NewValue == 0) && (trimAxleRatioHigh.NewValue != trimAxleRatioLow.NewValue))
				{
					trimAxleRatioHigh.NewValue = trimAxleRatioLow.NewValue;
					trimAxleRatioHigh.ErrorCode = (int)ErrorCodes.EcmTrimDisabled;
					trimAxleRatioHigh.ErrorMessage = trimAxleRatioHigh.ErrorMessage.Remove(0, trimAxleRatioHigh.ErrorMessage.Length);
					trimAxleRatioHigh.ErrorMessage += "If Rear Axle (22051) is not two speed then Rear Axle Ratio High (12800) = Rear Axle Ratio Low (10050).";
					Library.TrimData.SetTrimRecord(trimAxleRatioHigh);
				}
			}

			return result;
		}

		/// <summary>
		/// Raises the heavy-load speed to at least the larger of the light-load speed and the
		/// high-load speed. It returns true even after a correction, and its description is a
		/// single space.
		/// </summary>
		private bool SpecialRangeGearDownProtection(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimGearDownLightLoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Light_Load_Speed);
			TrimStructure trimGearDownHighLoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.LL_GD_Gear_Down_High_Load_Speed);
			TrimStructure trimGearDownHeavyLoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Heavy_Load_Speed);

			if (flags == 0xabba)
			{
				message = " ";
			}
			else
			{
				// LowerLimit ends up as max(light, high). For example, light 40 and high 45 give
				// 45, and a heavy-load speed of 42 is then raised to 45.
				double LowerLimit = trimGearDownHighLoadSpeed.NewValue;

				if (trimGearDownLightLoadSpeed.NewValue > trimGearDownHighLoadSpeed.NewValue)
				{
					LowerLimit = trimGearDownLightLoadSpeed.NewValue;
				}

				if (trimGearDownHeavyLoadSpeed.NewValue < LowerLimit)
				{
					trimGearDownHeavyLoadSpeed.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimGearDownHeavyLoadSpeed.ErrorMessage = trimGearDownHeavyLoadSpeed.ErrorMessage.Remove(0, trimGearDownHeavyLoadSpeed.ErrorMessage.Length);
					trimGearDownHeavyLoadSpeed.ErrorMessage += "Gear-Down Protection Heavy Load Vehicle Speed (11440) must be >= both 11430 and 11440's lower limit.";
					trimGearDownHeavyLoadSpeed.NewValue = LowerLimit;
					Library.TrimData.SetTrimRecord(trimGearDownHeavyLoadSpeed);
				}
			}

			return result;
		}

		/// <summary>
		/// Lowers the light-load speed to at most the smaller of the heavy-load speed and the
		/// lower-gear upper limit. This is the mirror of the heavy-load rule above. It always
		/// returns true.
		/// </summary>
		private bool SpecialRangeGearDownProtectionLL(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimGearDownHeavyLoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Heavy_Load_Speed);
			TrimStructure trimMaxRoadSpeedLowerGearUppLim = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed_InLower_Gear_Upp_Lim);
			TrimStructure trimGearDownLightLoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Light_Load_Speed);

			if (flags == 0xabba)
			{
				message = " ";
			}
			else
			{
				// UpperLimit ends up as min(heavy, upper limit). For example, heavy 50 and upper
				// limit 55 give 50, and a light-load speed of 52 becomes 50. Because the test is
				// negated, a NaN light-load value is also replaced.
				double UpperLimit = trimMaxRoadSpeedLowerGearUppLim.NewValue;
				if (trimGearDownHeavyLoadSpeed.NewValue < trimMaxRoadSpeedLowerGearUppLim.NewValue)
				{
					UpperLimit = trimGearDownHeavyLoadSpeed.NewValue;
				}

				if (!(trimGearDownLightLoadSpeed.NewValue <= UpperLimit))
				{
					trimGearDownLightLoadSpeed.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimGearDownLightLoadSpeed.ErrorMessage = trimGearDownLightLoadSpeed.ErrorMessage.Remove(0, trimGearDownLightLoadSpeed.ErrorMessage.Length);
					trimGearDownLightLoadSpeed.ErrorMessage += "Gear-Down Protection Light Load Vehicle Speed (11440) must be less than the max of (GD_Gear_Down_High_Load_Speed & Max_Road_Speed_InLower_Gear_Upp_Lim)";
					trimGearDownLightLoadSpeed.NewValue = UpperLimit;
					Library.TrimData.SetTrimRecord(trimGearDownLightLoadSpeed);
				}
			}

			return result;
		}

		/// <summary>
		/// Applies only while the PTP lugback feature is enabled. The intermediate-gear torque
		/// limit may not exceed the top-gear limit, and equal values are allowed. On a violation it
		/// takes the top-gear value and the method returns false.
		/// </summary>
		private bool SpecialRangePTPLugback(uint flags, ref string message)
		{
			bool result = true;

			FeatureStructure ptpLugbackStatus = Library.FeatureData.RetrieveFeatureRecord(SystemName.PTP_Lugback_Enable);
			TrimStructure ptpUpperGearTorqueLimit = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_1);
			TrimStructure ptpIntermediateGearTorqueLimit = Library.TrimData.RetrieveTrimRecord(SystemName.PTP_Torque_Limit_2);

			if (flags == 0xabba)
			{
				message = "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";
			}
			else
			{
				if ((ptpLugbackStatus.NewValue == true) && (ptpUpperGearTorqueLimit.NewValue < ptpIntermediateGearTorqueLimit.NewValue))
				{
					ptpIntermediateGearTorqueLimit.NewValue = ptpUpperGearTorqueLimit.NewValue;
					ptpIntermediateGearTorqueLimit.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					ptpIntermediateGearTorqueLimit.ErrorMessage = ptpIntermediateGearTorqueLimit.ErrorMessage.Remove(0, ptpIntermediateGearTorqueLimit.ErrorMessage.Length);
					ptpIntermediateGearTorqueLimit.ErrorMessage += "PTP Max Torque Allowed by Intermediate Gear Range(12860) must be less than or equal to PTP Max Torque Allowed by Top Gear Range(12310) when PTP Lugback(21791) is enabled";
					Library.TrimData.SetTrimRecord(ptpIntermediateGearTorqueLimit);

					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Applies only while the driver reward feature is enabled. Each of the four reward
		/// offsets, added to the cruise maximum and then to the accelerator maximum, must not
		/// exceed the global maximum. The method always returns true.
		/// </summary>
		private bool SpecialRangeSpeedReward(uint flags, ref string message)
		{
			bool result = true;

			FeatureStructure speedRewardStatus = Library.FeatureData.RetrieveFeatureRecord(SystemName.Driver_Reward_Enable);
			TrimStructure trimBestSpeedReward = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward1);
			TrimStructure trimGoodSpeedReward = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward2);
			TrimStructure trimExpectedSpeedReward = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward3);
			TrimStructure trimPenaltySpeedReward = Library.TrimData.RetrieveTrimRecord(SystemName.DR_RSG_CC_Reward4);
			TrimStructure globalMaximumRoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
			TrimStructure acceleratorMaximumRoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed_Trim);
			TrimStructure cruiseMaximumRoadSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);

			if (flags == 0xabba)
			{
				// no special function
				message = " ";
			}
			else
			{
				if (speedRewardStatus.NewValue)
				{
					// A failing reward is restored to its OldValue rather than clamped. For
					// example, a reward of 5, a cruise maximum of 62 and a global maximum of 65
					// give 67, which is over the limit, so the old reward comes back.
					if ((trimBestSpeedReward.NewValue + cruiseMaximumRoadSpeed.NewValue) > globalMaximumRoadSpeed.NewValue)
					{
						trimBestSpeedReward.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimBestSpeedReward.ErrorMessage = trimBestSpeedReward.ErrorMessage.Remove(0, trimBestSpeedReward.ErrorMessage.Length);
						trimBestSpeedReward.ErrorMessage += "Best Speed Reward (12120) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
						trimBestSpeedReward.NewValue = trimBestSpeedReward.OldValue;
						Library.TrimData.SetTrimRecord(trimBestSpeedReward);
					}

					// This check reads the value possibly just restored by the cruise check. If
					// both checks fail, the stored error text is the accelerator message, because
					// each block replaces the text before it.
					if ((trimBestSpeedReward.NewValue + acceleratorMaximumRoadSpeed.NewValue) > globalMaximumRoadSpeed.NewValue)
					{
						trimBestSpeedReward.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimBestSpeedReward.ErrorMessage = trimBestSpeedReward.ErrorMessage.Remove(0, trimBestSpeedReward.ErrorMessage.Length);
						trimBestSpeedReward.ErrorMessage += "Best Speed Reward (12120) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
						trimBestSpeedReward.NewValue = trimBestSpeedReward.OldValue;
						Library.TrimData.SetTrimRecord(trimBestSpeedReward);
					}

					if ((trimGoodSpeedReward.NewValue + cruiseMaximumRoadSpeed.NewValue) > globalMaximumRoadSpeed.NewValue)
					{
						trimGoodSpeedReward.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimGoodSpeedReward.ErrorMessage = trimGoodSpeedReward.ErrorMessage.Remove(0, trimGoodSpeedReward.ErrorMessage.Length);
						trimGoodSpeedReward.ErrorMessage += "Good Speed Reward (12130) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
						trimGoodSpeedReward.NewValue = trimGoodSpeedReward.OldValue;
						Library.TrimData.SetTrimRecord(trimGoodSpeedReward);
					}

					if ((trimGoodSpeedReward.NewValue + acceleratorMaximumRoadSpeed.NewValue) > globalMaximumRoadSpeed.NewValue)
					{
						trimGoodSpeedReward.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimGoodSpeedReward.ErrorMessage = trimGoodSpeedReward.ErrorMessage.Remove(0, trimGoodSpeedReward.ErrorMessage.Length);
						trimGoodSpeedReward.ErrorMessage += "Good Speed Reward (12130) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
						trimGoodSpeedReward.NewValue = trimGoodSpeedReward.OldValue;
						Library.TrimData.SetTrimRecord(trimGoodSpeedReward);
					}

					if ((trimExpectedSpeedReward.NewValue + cruiseMaximumRoadSpeed.NewValue) > globalMaximumRoadSpeed.NewValue)
					{
						trimExpectedSpeedReward.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimExpectedSpeedReward.ErrorMessage = trimExpectedSpeedReward.ErrorMessage.Remove(0, trimExpectedSpeedReward.ErrorMessage.Length);
						trimExpectedSpeedReward.ErrorMessage += "Expected Speed Reward (12140) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
						trimExpectedSpeedReward.NewValue = trimExpectedSpeedReward.OldValue;
						Library.TrimData.SetTrimRecord(trimExpectedSpeedReward);
					}

					if ((trimExpectedSpeedReward.NewValue + acceleratorMaximumRoadSpeed.NewValue) > globalMaximumRoadSpeed.NewValue)
					{
						trimExpectedSpeedReward.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimExpectedSpeedReward.ErrorMessage = trimExpectedSpeedReward.ErrorMessage.Remove(0, trimExpectedSpeedReward.ErrorMessage.Length);
						trimExpectedSpeedReward.ErrorMessage += "Expected Speed Reward (12140) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
						trimExpectedSpeedReward.NewValue = trimExpectedSpeedReward.OldValue;
						Library.TrimData.SetTrimRecord(trimExpectedSpeedReward);
					}

					if ((trimPenaltySpeedReward.NewValue + cruiseMaximumRoadSpeed.NewValue) > globalMaximumRoadSpeed.NewValue)
					{
						trimPenaltySpeedReward.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimPenaltySpeedReward.ErrorMessage = trimPenaltySpeedReward.ErrorMessage.Remove(0, trimPenaltySpeedReward.ErrorMessage.Length);
						trimPenaltySpeedReward.ErrorMessage += "Penalty Speed Reward (12150) + Cruise Control Maximum Vehicle Speed (10090) must be less than Global Maximum Road Speed (13590).";
						trimPenaltySpeedReward.NewValue = trimPenaltySpeedReward.OldValue;
						Library.TrimData.SetTrimRecord(trimPenaltySpeedReward);
					}

					if ((trimPenaltySpeedReward.NewValue + acceleratorMaximumRoadSpeed.NewValue) > globalMaximumRoadSpeed.NewValue)
					{
						trimPenaltySpeedReward.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimPenaltySpeedReward.ErrorMessage = trimPenaltySpeedReward.ErrorMessage.Remove(0, trimPenaltySpeedReward.ErrorMessage.Length);
						trimPenaltySpeedReward.ErrorMessage += "Penalty Speed Reward (12150) + Accelerator Maximum Road Speed (10000) must be less than Global Maximum Road Speed (13590).";
						trimPenaltySpeedReward.NewValue = trimPenaltySpeedReward.OldValue;
						Library.TrimData.SetTrimRecord(trimPenaltySpeedReward);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Updates the droop flag from the governor type, but only while the feature record named
		/// IS_TAS_Restart_Battery_Voltage is false. A governor type of 0 sets the flag to 1, and 1
		/// sets it to 0. Any other type leaves the flag untouched. No error is ever set and the
		/// method returns true.
		/// </summary>
		private bool SpecialRangeAcceleratorType(uint flags, ref string message)
		{
			bool result = true;

			FeatureStructure analogStatus = Library.FeatureData.RetrieveFeatureRecord(SystemName.IS_TAS_Restart_Battery_Voltage);
			TrimStructure trimGovernorType = Library.TrimData.RetrieveTrimRecord(SystemName.Governor_Type);
			TrimStructure trimAsgDroopFlag = Library.TrimData.RetrieveTrimRecord(SystemName.ASG_Droop_Flag_Trim);

			if (flags == 0xabba)
			{
				// no special function
				message = " ";
			}
			else
			{
				if (analogStatus.NewValue == false)
				{
					if (trimGovernorType.NewValue == 0)
					{
						trimAsgDroopFlag.NewValue = 1;
						Library.TrimData.SetTrimRecord(trimAsgDroopFlag);
					}

					if (trimGovernorType.NewValue == 1)
					{
						trimAsgDroopFlag.NewValue = 0;
						Library.TrimData.SetTrimRecord(trimAsgDroopFlag);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Keeps the minimum reference speed at or below the maximum by lowering the minimum to the
		/// maximum's value. The maximum itself is never changed. It returns true even after a
		/// correction.
		/// </summary>
		private bool SpecialRangeShiftManagerRefSpeed(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimMaxRefSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.LBSC_High_RPM_Breakpoint);
			TrimStructure trimMinRefSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.LBSC_Low_RPM_Breakpoint);

			/// Shift Manager Min Reference Speed (14490) must be less than or equal to Shift Manager Max Reference Speed (14500).

			if (flags == 0xabba)
			{
				message = "Shift Manager Min Reference Speed (14490) must be less than or equal to Shift Manager Max Reference Speed (14500).";
			}
			else
			{
				if (trimMinRefSpeed.NewValue > trimMaxRefSpeed.NewValue)
				{
					trimMinRefSpeed.NewValue = trimMaxRefSpeed.NewValue;
					trimMinRefSpeed.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimMinRefSpeed.ErrorMessage = trimMinRefSpeed.ErrorMessage.Remove(0, trimMinRefSpeed.ErrorMessage.Length);
					trimMinRefSpeed.ErrorMessage += "Shift Manager Min Reference Speed (14490) must be less than or equal to Shift Manager Max Reference Speed (14500).";
					Library.TrimData.SetTrimRecord(trimMinRefSpeed);
				}
			}

			return result;
		}

		/// <summary>
		/// Caps the PTO maximum reference speed at the HSG breakpoint maximum. It always returns
		/// true.
		/// </summary>
		private bool SpecialRangePTOMaximumRefSpeed(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimPTO_Max_Reference_Speed = Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Max_Reference_Speed);
			TrimStructure trimHSGBreakpointSpeedMax = Library.TrimData.RetrieveTrimRecord(SystemName.Tool_HSG_Breakpoint_Speed_Maximum);

			/// "PTO Maximum Reference Speed (10130) MUST BE <= Tool HSG Breakpoint Speed Maximum"),

			if (flags == 0xabba)
			{
				// no special function
				message = " ";
			}
			else
			{
				// The limit is read from the breakpoint maximum's OldValue. A new breakpoint
				// maximum set in the same edit is therefore not used until it becomes the old
				// value.
				if (trimPTO_Max_Reference_Speed.NewValue > trimHSGBreakpointSpeedMax.OldValue)
				{
					trimPTO_Max_Reference_Speed.NewValue = trimHSGBreakpointSpeedMax.OldValue;
					trimPTO_Max_Reference_Speed.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimPTO_Max_Reference_Speed.ErrorMessage = trimPTO_Max_Reference_Speed.ErrorMessage.Remove(0, trimPTO_Max_Reference_Speed.ErrorMessage.Length);
					trimPTO_Max_Reference_Speed.ErrorMessage += "PTO Maximum Reference Speed (10130) must be less than or equal to Tool HSG Breakpoint Speed Maximum.";
					Library.TrimData.SetTrimRecord(trimPTO_Max_Reference_Speed);
				}
			}

			return result;
		}

		/// <summary>
		/// OCM_CORS_Option
		/// </summary>
		/// "If Centinal(22071) is Enabled, Maintanence Monitor Mode must be set to CORS(4)"
		private bool OCM_CORS_Option(uint flags, ref string message)
		{
			// Returns true in all cases.
			bool result = true;

			// The mode is forced to 4 only when CORS is enabled and OCM is disabled. An error is
			// recorded only if the mode was not already 4.
			FeatureStructure CORS_Enable = Library.FeatureData.RetrieveFeatureRecord(SystemName.CORS_Enable);
			FeatureStructure OCM_Enable = Library.FeatureData.RetrieveFeatureRecord(SystemName.OCM_Enable);
			TrimStructure OCM_Mode = Library.TrimData.RetrieveTrimRecord(SystemName.OCM_Mode);

			if (flags == 0xabba)
			{
				message = "If Centinal(22071) is Enabled, Maintanence Monitor Mode must be set to CORS(4).";
			}
			else if (((CORS_Enable.NewValue == true) && (OCM_Enable.NewValue == false)))
			{
				if (OCM_Mode.NewValue != 4)
				{
					OCM_Mode.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					OCM_Mode.ErrorMessage = OCM_Mode.ErrorMessage.Remove(0, OCM_Mode.ErrorMessage.Length);
					OCM_Mode.ErrorMessage += "If Centinal(22071) is Enabled, Maintanence Monitor Mode must be set to CORS(4).";
				}

				// set the value no matter what to keep from leaving the range when it changes.
				OCM_Mode.NewValue = 4;
				Library.TrimData.SetTrimRecord(OCM_Mode);
			}

			return result;
		}

		/// <summary>
		/// Recomputes the breakpoint speed whenever the governed speed's new value differs from its
		/// old one. No error is set and the method returns true.
		/// </summary>
		private bool HSG_Governed_SpeedConversion(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure trimHSG_Governed_Speed = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Governed_Speed);
			TrimStructure trimHSGBreakpointSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Breakpoint_Speed);
			TrimStructure trimHSG_Governed_Speed_Offset = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Governed_Speed_Offset);

			if (flags == 0xabba)
			{
				message = " ";
			}
			else if (trimHSG_Governed_Speed.NewValue != trimHSG_Governed_Speed.OldValue)
			{
				// The breakpoint is the new governed speed plus the offset's OldValue. For
				// example, 2100 + 50 stores a breakpoint of 2150.
				trimHSGBreakpointSpeed.NewValue = trimHSG_Governed_Speed.NewValue + trimHSG_Governed_Speed_Offset.OldValue;
				Library.TrimData.SetTrimRecord(trimHSGBreakpointSpeed);
			}

			return result;
		}

		/// <summary>
		/// Stops the clutch switch and the manual engine-protection override from both being
		/// active. This is checked only when both switch-configuration features are false. The
		/// method always returns true.
		/// </summary>
		private bool ClutchSwitchEngineProtectionInterlock(uint flags, ref string message)
		{
			bool result = true;

			FeatureStructure override_Manual = Library.FeatureData.RetrieveFeatureRecord(SystemName.EPD_Shutdown_Manual_Override_Enable);
			FeatureStructure featureclutchswitchconfiguration = Library.FeatureData.RetrieveFeatureRecord(SystemName.Clutch_Switch_Configuration);
			FeatureStructure featureepdshutdowncapsoverridecconfiguration = Library.FeatureData.RetrieveFeatureRecord(SystemName.EPD_Shutdown_Override_Switch_Configuration);
			TrimStructure tsclutchswitchenable = Library.TrimData.RetrieveTrimRecord(SystemName.Clutch_Switch_Enable);

			if (flags == 0xabba)
			{
				message = " ";
			}
			else if (((!featureclutchswitchconfiguration.NewValue) && !(featureepdshutdowncapsoverridecconfiguration.NewValue)) && ((tsclutchswitchenable.NewValue == 1) && override_Manual.NewValue))
			{
				// Both values are reverted to their OldValue and both get the EcmTrimDisabled
				// code. The feature record is stored before the trim record.
				tsclutchswitchenable.NewValue = tsclutchswitchenable.OldValue;
				override_Manual.NewValue = override_Manual.OldValue;
				tsclutchswitchenable.ErrorCode = (int)ErrorCodes.EcmTrimDisabled;
				tsclutchswitchenable.ErrorMessage = tsclutchswitchenable.ErrorMessage.Remove(0, tsclutchswitchenable.ErrorMessage.Length);
				tsclutchswitchenable.ErrorMessage += "Clutch Switch(10790) and Engine Protection Override(22911) can not both be active.";
				override_Manual.ErrorCode = (int)ErrorCodes.EcmTrimDisabled;
				override_Manual.ErrorMessage = override_Manual.ErrorMessage.Remove(0, override_Manual.ErrorMessage.Length);
				override_Manual.ErrorMessage += "Clutch Switch(10790) and Engine Protection Override(22911) can not both be active.";
				Library.FeatureData.SetFeatureRecord(override_Manual);
				Library.TrimData.SetTrimRecord(tsclutchswitchenable);
			}

			return result;
		}

		/// <summary>
		/// Runs two independent blocks: one for the minimum-temperature trim against its own
		/// Minimum and Maximum, and one for the high threshold against its own bounds. Each
		/// above-maximum or below-minimum case may change the low threshold's value or its bounds.
		/// The second block reads whatever the first one left. The method always returns true.
		/// </summary>
		private bool SpecialRangeIdleShutdown(uint flags, ref string message)
		{
			bool result = true;
			string errorMessage;
			TrimStructure trimTimeBeforeIdleShutMax = Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Shutdown_No_Override_High_Threshold);
			TrimStructure trimTimeBeforeIdleShutMin = Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Shutdown_No_Override_Low_Threshold);
			TrimStructure trimTempMin = Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Shutdown_Minimum_Ambient_Air_Temperature);

			if (flags == 0xabba)
			{
				message = "Need a message here.";
			}
			else
			{
				// Above the maximum, the code picks which side to change by whether the low
				// threshold was just edited. If it was, the low threshold takes the temperature
				// trim's value. If not, the temperature trim takes the low threshold's value, and
				// that value becomes the low threshold's new Minimum.
				if (trimTempMin.NewValue > trimTempMin.Maximum)
				{
					if (trimTimeBeforeIdleShutMin.NewValue != trimTimeBeforeIdleShutMin.OldValue)
					{
						// Every message passes EcmSystemName for both {0} and {1}, so the name
						// appears twice, as "X (X)".
						errorMessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be greater than or equal to {2} ({3}).", new object[]{trimTimeBeforeIdleShutMin.EcmSystemName, trimTimeBeforeIdleShutMin.EcmSystemName, trimTempMin.EcmSystemName, trimTempMin.EcmSystemName});
						trimTimeBeforeIdleShutMin.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimTimeBeforeIdleShutMin.ErrorMessage = trimTimeBeforeIdleShutMin.ErrorMessage.Remove(0, trimTimeBeforeIdleShutMin.ErrorMessage.Length);
						trimTimeBeforeIdleShutMin.ErrorMessage = trimTimeBeforeIdleShutMin.ErrorMessage + errorMessage;
						trimTimeBeforeIdleShutMin.NewValue = trimTempMin.NewValue;
						Library.TrimData.SetTrimRecord(trimTimeBeforeIdleShutMin);
					}
					else
					{
						errorMessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be less than or equal to {2} ({3}).", new object[]{trimTempMin.EcmSystemName, trimTempMin.EcmSystemName, trimTimeBeforeIdleShutMin.EcmSystemName, trimTimeBeforeIdleShutMin.EcmSystemName});
						trimTempMin.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimTempMin.ErrorMessage = trimTempMin.ErrorMessage.Remove(0, trimTempMin.ErrorMessage.Length);
						trimTempMin.ErrorMessage = trimTempMin.ErrorMessage + errorMessage;
						trimTempMin.NewValue = trimTimeBeforeIdleShutMin.NewValue;
						Library.TrimData.SetTrimRecord(trimTempMin);
						trimTimeBeforeIdleShutMin.Minimum = trimTempMin.NewValue;
						Library.TrimData.SetTrimRecord(trimTimeBeforeIdleShutMin);
					}
				}
				else if (trimTempMin.NewValue < trimTempMin.Minimum)
				{
					errorMessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be greater than or equal to {2:f0}.", trimTempMin.EcmSystemName, trimTempMin.EcmSystemName, trimTempMin.Minimum);
					trimTempMin.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimTempMin.ErrorMessage = trimTempMin.ErrorMessage.Remove(0, trimTempMin.ErrorMessage.Length);
					trimTempMin.ErrorMessage = trimTempMin.ErrorMessage + errorMessage;
					trimTempMin.NewValue = trimTempMin.Minimum;
					Library.TrimData.SetTrimRecord(trimTempMin);
				}

				// This block mirrors the first one for the high threshold. When it falls below its
				// Minimum, either the low threshold is set equal to it or it is raised to the low
				// threshold's value, which then becomes the low threshold's Maximum.
				if (trimTimeBeforeIdleShutMax.NewValue < trimTimeBeforeIdleShutMax.Minimum)
				{
					if (trimTimeBeforeIdleShutMin.NewValue != trimTimeBeforeIdleShutMin.OldValue)
					{
						errorMessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be less than or equal to {2} ({3}).", new object[]{trimTimeBeforeIdleShutMin.EcmSystemName, trimTimeBeforeIdleShutMin.EcmSystemName, trimTimeBeforeIdleShutMax.EcmSystemName, trimTimeBeforeIdleShutMax.EcmSystemName});
						trimTimeBeforeIdleShutMin.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimTimeBeforeIdleShutMin.ErrorMessage = trimTimeBeforeIdleShutMin.ErrorMessage.Remove(0, trimTimeBeforeIdleShutMin.ErrorMessage.Length);
						trimTimeBeforeIdleShutMin.ErrorMessage = trimTimeBeforeIdleShutMin.ErrorMessage + errorMessage;
						trimTimeBeforeIdleShutMin.NewValue = trimTimeBeforeIdleShutMax.NewValue;
						Library.TrimData.SetTrimRecord(trimTimeBeforeIdleShutMin);
					}
					else
					{
						errorMessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be greater than or equal to {2} ({3}).", new object[]{trimTimeBeforeIdleShutMax.EcmSystemName, trimTimeBeforeIdleShutMax.EcmSystemName, trimTimeBeforeIdleShutMin.EcmSystemName, trimTimeBeforeIdleShutMin.EcmSystemName});
						trimTimeBeforeIdleShutMax.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
						trimTimeBeforeIdleShutMax.ErrorMessage = trimTimeBeforeIdleShutMax.ErrorMessage.Remove(0, trimTimeBeforeIdleShutMax.ErrorMessage.Length);
						trimTimeBeforeIdleShutMax.ErrorMessage = trimTimeBeforeIdleShutMax.ErrorMessage + errorMessage;
						trimTimeBeforeIdleShutMax.NewValue = trimTimeBeforeIdleShutMin.NewValue;
						Library.TrimData.SetTrimRecord(trimTimeBeforeIdleShutMax);
						trimTimeBeforeIdleShutMin.Maximum = trimTimeBeforeIdleShutMax.NewValue;
						Library.TrimData.SetTrimRecord(trimTimeBeforeIdleShutMin);
					}
				}
				else if (trimTimeBeforeIdleShutMax.NewValue > trimTimeBeforeIdleShutMax.Maximum)
				{
					errorMessage = string.Format(ResourceFileManager.FormatProvider, "{0} ({1}) must be less than or equal to {2:f0}.", trimTimeBeforeIdleShutMax.EcmSystemName, trimTimeBeforeIdleShutMax.EcmSystemName, trimTimeBeforeIdleShutMax.Maximum);
					trimTimeBeforeIdleShutMax.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					trimTimeBeforeIdleShutMax.ErrorMessage = trimTimeBeforeIdleShutMax.ErrorMessage.Remove(0, trimTimeBeforeIdleShutMax.ErrorMessage.Length);
					trimTimeBeforeIdleShutMax.ErrorMessage = trimTimeBeforeIdleShutMax.ErrorMessage + errorMessage;
					trimTimeBeforeIdleShutMax.NewValue = trimTimeBeforeIdleShutMax.Maximum;
					Library.TrimData.SetTrimRecord(trimTimeBeforeIdleShutMax);
				}
			}

			return result;
		}

		/// <summary>
		/// Rejects any change to the fan type: whenever NewValue differs from OldValue, the old
		/// value is restored and the method returns false. An unchanged value passes and returns
		/// true.
		/// </summary>
		private bool VariableSpeedFanTypeToolOptions(uint flags, ref string message)
		{
			bool result = true;

			TrimStructure muhTrim = Library.TrimData.RetrieveTrimRecord(SystemName.Variable_Speed_Fan_Type);

			if (flags == 0xabba)
			{
				message = "The new value must be defined in the expanded fan type tool options array.";
			}
			else if (muhTrim.NewValue != muhTrim.OldValue)
			{
				muhTrim.NewValue = muhTrim.OldValue;
				muhTrim.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
				muhTrim.ErrorMessage = muhTrim.ErrorMessage.Remove(0, muhTrim.ErrorMessage.Length);
				muhTrim.ErrorMessage += "Invalid tool option for Variable Speed Fan Type (12495)";
				result = false;
				//Remove set values ability
				muhTrim.Operations = muhTrim.Operations & ~OperationTypes.SetValues;
				Library.TrimData.SetTrimRecord(muhTrim);
			}

			return result;
		}

		/// <summary>
		/// RemoveOption1From15480: This function checks the value of the modified speed type trim. If 
		/// the modified speed type is one (" Option 1 Droop ADDED to 1587 Speed being sent to Ext ODIC" is not Euro IV
		/// compliant and has been removed from the list of selectable options under Emissions Strategies > HSG Enhancements section)
		/// the trim validation will give an error message to the user and change the value of the trim
		/// </summary>
		private bool RemoveOption1From15480(uint flags, ref string message)
		{
		    // Returns false only when the trim held 1.0. Any other value passes untouched and
		    // returns true.
		    bool result = true;

			TrimStructure trimModSpeedType = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Modified_Speed_Type); // Retrieve trim value

			if (flags == 0xabba)
			{
				message = " ";
			}
			else if (trimModSpeedType.NewValue == 1.0) //Check if trim value = 1 (not Euro IV compliant if = 1)
			{
				//Display error message
				trimModSpeedType.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
				trimModSpeedType.ErrorMessage = trimModSpeedType.ErrorMessage.Remove(0, trimModSpeedType.ErrorMessage.Length);
				trimModSpeedType.ErrorMessage += "Maximum Engine Speed Droop Option (15480) must be Droop Added to Engine Speed (0)" +
					" or Droop NOT Added to Engine Speed (2)";

				// Set trim value back to what it was before the change or other valid option if this trim is being added and
				// there was not a valid previous value to go back to
				if (trimModSpeedType.OldValue == 0.0 || trimModSpeedType.OldValue == 2.0)
				{
					trimModSpeedType.NewValue = trimModSpeedType.OldValue;
				}
				else
				{
					// For example, an old value of 1.0, or any value other than 0 or 2, makes the
					// trim fall back to 0.0.
					trimModSpeedType.NewValue = 0.0;
				}

				Library.TrimData.SetTrimRecord(trimModSpeedType);

				result = false;
			}

			return result;
		}

        /// <summary>
		/// Remove0FromEuro4VssRange: This function checks the value of the vehicle speed sensor type trim (Dakota)/reference cal type (Saber)
        /// when the certification type is set.  In Dakota-based applications, if the VSSR option 0 "None" is chosen for a cert type
        /// other than Not Certified, an error message is thrown.  In Saber-based applications, this option is disallowed.
		/// </summary>
		private bool Remove0FromEuro4VssRange(uint flags, ref string message)
		{
		    // A value of 0 is rejected only when the ECM reported by the EcmManager singleton has
		    // one of the three listed ids. On every other ECM, 0 is accepted and the method
		    // returns true.
		    bool result = true;

			TrimStructure vsstrim = Library.TrimData.RetrieveTrimRecord(SystemName.RSC_Sensor_Type); // Retrieve trim value

			if (flags == 0xabba)
			{
				message = "Vehicle Speed Sensor Type (10080) cannot be None (0) in ODB II certified calibrations";
			}
			//Check if trim value = 0 (not Euro IV compliant ie cert type is zero, for Not Certified if 0 is allowed)
			else if (vsstrim.NewValue == 0.0)
			{
				//ECM EcmId 17730 - NCEPA224BATM
				//ECM EcmId 17740 - NCEPA224BSRM
				//ECM EcmId 17741 - NCEPA224BSRM
				// If the ECM = "NCEPA224BSRM" or "NCEPA224BATM" always sets to that value even if BusinessOptions dictionary setting
				// set incorrectly.  These calibs are based off identical calibs from another product line and share the same hardware
				// but have different certification requirements, therefore an identified parameter is being added to avoid cal
				// development thrash.
				if (EcmManager.Instance.DeviceInfo.EcmId == 17730 || EcmManager.Instance.DeviceInfo.EcmId == 17740 || EcmManager.Instance.DeviceInfo.EcmId == 17741)
				{
					//Display error message
					vsstrim.ErrorCode = (int)ErrorCodes.NumericOutOfRange;
					vsstrim.ErrorMessage = vsstrim.ErrorMessage.Remove(0, vsstrim.ErrorMessage.Length);
					vsstrim.ErrorMessage += "Vehicle Speed Sensor Type (10080) cannot be None (0) in ODB II certified calibrations";

					// Set trim value back to what it was before the change or other valid option if none has been chosen yet (old value = 0)
					if (vsstrim.OldValue != 0.0)
					{
						vsstrim.NewValue = vsstrim.OldValue;
					}
					else
					{
						// An old value of 0 cannot be restored, because it would fail the same
						// check, so 1.0 is stored instead. Any nonzero old value is restored as it
						// was.
						vsstrim.NewValue = 1.0;
					}

					Library.TrimData.SetTrimRecord(vsstrim);

					result = false;
				}
			}

			return result;
		}

		#endregion Private special calculations
	}
}
