/*
 * Enforces edit rules on the pending values of the library's feature and trim records. Execute
 * reads the shared EcmManager instance: each greenhouse-gas password flag that is set makes one
 * domain's listed parameters read-only, by putting any pending change back to its old value and
 * marking the record with error code 4 and a protection message. For product "BGT" it then runs
 * the MVSC threshold rules, which clamp braking speeds, road speed trims and droop widths so they
 * keep their required order, and attach a localized message to each clamped record. Every change
 * is written back through SetFeatureRecord or SetTrimRecord on the library's data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Core2
{
    public class SpecialAlgorithms : SpecialAlgorithmsBaseClass
    {
        /// <summary>
        /// Text that replaces a record's error message when a protected change is reverted.
        /// </summary>
        private string GHGSecurityDomainInvalidOperationErrorMsg = "This parameter cannot be programmed. It is protected by Greenhouse Gas Security Domain.";

        public SpecialAlgorithms(Librarian library) : base(library)
        {
        }

        /// <summary>
        /// Each password flag is tested on its own bit, so both protection domains can apply in one
        /// run, and the MVSC check runs whatever the flags are.
        /// </summary>
        public override void Execute()
        {
            if((EcmManager.Instance.PasswordSecurityLevels &
                   PasswordSecurityLevels.GHGIdleShutDownPassword) != 0)
            {
                MakeGHGIdleShutdownDomainProtectedParametersReadOnly();
            }
            if((EcmManager.Instance.PasswordSecurityLevels & PasswordSecurityLevels.GHGVehicleSpeedLimiterPassword) != 0)
            {
                MakeGHGVehicleSpeedLimiterDomainProtectedParametersReadOnly();
            }
            if (EcmManager.Instance.DeviceInfo.ProductId.Equals("BGT"))
            {
                CheckMVSCRules();
            }
        }

        /// <summary>
        /// Protects one feature parameter and three trim parameters for the vehicle speed limiter
        /// domain, using the same revert steps as the idle shutdown method.
        /// </summary>
        private void MakeGHGVehicleSpeedLimiterDomainProtectedParametersReadOnly()
        {
            Collection<SystemName> featureParameterList = new Collection<SystemName>();
            featureParameterList.Add(SystemName.Driver_Initiated_Override_Enable);

            Collection<SystemName> trimParameterList = new Collection<SystemName>
            {
                SystemName.Driver_Initiated_Override_Max_Distance,
                SystemName.Driver_Initiated_Override_Max_Road_Speed_Delta,
                SystemName.Number_of_Shaft_Teeth
            };



            FeatureStructure featureData;
            foreach (SystemName systemName in featureParameterList)
            {
                featureData = Library.FeatureData.RetrieveFeatureRecord(systemName);
                // Only records whose new value differs from the old one are touched; unchanged
                // records keep their error code and message.
                if (featureData.OldValue != featureData.NewValue)
                {
                    // Putting the new value back to the old one undoes the pending edit for this
                    // parameter.
                    featureData.NewValue = featureData.OldValue;

                    featureData.ErrorCode = 4;
                    // Clears the existing message so that the protection text replaces it rather
                    // than being added to it; this needs ErrorMessage to be non-null.
                    featureData.ErrorMessage = featureData.ErrorMessage.Remove(0, featureData.ErrorMessage.Length);
                    featureData.ErrorMessage += GHGSecurityDomainInvalidOperationErrorMsg;
                    // The reverted record is stored back through the library's feature data.
                    Library.FeatureData.SetFeatureRecord(featureData);
                }
            }

            TrimStructure trimData;
            foreach (SystemName parameter in trimParameterList)
            {
                trimData = Library.TrimData.RetrieveTrimRecord(parameter);
                // Trim values are compared exactly here, with no rounding, so any difference at
                // all counts as a change.
                if (trimData.OldValue != trimData.NewValue)
                {
                    trimData.NewValue = trimData.OldValue;

                    trimData.ErrorCode = 4;
                    trimData.ErrorMessage = trimData.ErrorMessage.Remove(0, trimData.ErrorMessage.Length);
                    trimData.ErrorMessage += GHGSecurityDomainInvalidOperationErrorMsg;
                    // The reverted trim record is stored back through the library's trim data.
                    Library.TrimData.SetTrimRecord(trimData);
                }
            }
        }

        /// <summary>
        /// Protects six feature parameters and six trim parameters for the idle shutdown domain, by
        /// reverting each pending change, setting error code 4 and the protection message.
        /// </summary>
        private void MakeGHGIdleShutdownDomainProtectedParametersReadOnly()
        {
            Collection<SystemName> featureParameterList = new Collection<SystemName>();
            featureParameterList.Add(SystemName.ISD_Manual_Override_Inhibit_Zone_Enable);
            featureParameterList.Add(SystemName.Idle_Shutdown3_Enable);
            featureParameterList.Add(SystemName.Idle_Shutdown_Override_Enable);
            featureParameterList.Add(SystemName.Idle_Shutdown_PTO_Enable_ver2);
            featureParameterList.Add(SystemName.Idle_Shutdown_Parking_Brake_Switch_Enable_ver2);
            featureParameterList.Add(SystemName.Idle_Shutdown_Temperature_Enable_ver2);

            Collection<SystemName> trimParameterList = new Collection<SystemName>
            {
                SystemName.Idle_Shutdown2_Period,
                SystemName.Idle_Shutdown_Coolant_Temperature_Threshold_ver2,
                SystemName.Idle_Shutdown_Loading_Threshold,
                SystemName.Idle_Shutdown_Minimum_Ambient_Air_Temperature,
                SystemName.Idle_Shutdown_No_Override_High_Threshold,
                SystemName.Idle_Shutdown_No_Override_Low_Threshold
            };



            FeatureStructure featureData;
            foreach (SystemName systemName in featureParameterList)
            {
                featureData = Library.FeatureData.RetrieveFeatureRecord(systemName);
                // A feature whose new value equals its old value is skipped.
                if (featureData.OldValue != featureData.NewValue)
                {
                    featureData.NewValue = featureData.OldValue;

                    featureData.ErrorCode = 4;
                    featureData.ErrorMessage = featureData.ErrorMessage.Remove(0, featureData.ErrorMessage.Length);
                    featureData.ErrorMessage += GHGSecurityDomainInvalidOperationErrorMsg;
                    Library.FeatureData.SetFeatureRecord(featureData);
                }
            }

            TrimStructure trimData;
            foreach (SystemName parameter in trimParameterList)
            {
                trimData = Library.TrimData.RetrieveTrimRecord(parameter);
                // Any trim whose new value differs from its old one is reverted to the old value.
                if (trimData.OldValue != trimData.NewValue)
                {
                    trimData.NewValue = trimData.OldValue;

                    trimData.ErrorCode = 4;
                    trimData.ErrorMessage = trimData.ErrorMessage.Remove(0, trimData.ErrorMessage.Length);
                    trimData.ErrorMessage += GHGSecurityDomainInvalidOperationErrorMsg;
                    Library.TrimData.SetTrimRecord(trimData);
                }
            }
        }

        /// <summary>
        /// Each rule below checks one parameter only if its own value changed, and it corrects that
        /// parameter alone. A clamp is saved at once with SetTrimRecord, so clamps made before an
        /// exception stay saved.
        /// </summary>
        private void CheckMVSCRules()
        {
            try
            {
                // Values are rounded to five decimal places before they are compared, so that
                // floating-point noise is not treated as a change or a violation; for example 0.1
                // + 0.2 gives 0.30000000000000004, which rounds to 0.3.
                int decimalPoints = 5;
                // No rules run unless the pending value of MVSC_Enable is true.
                if (Library.FeatureData.RetrieveFeatureRecord(SystemName.MVSC_Enable).NewValue)
                {
                    FeatureStructure mvscFeature = Library.FeatureData.RetrieveFeatureRecord(SystemName.RSG_Enable);
                    FeatureStructure ccFeature = Library.FeatureData.RetrieveFeatureRecord(SystemName.Cruise_Control_Enable);
                    // Mode 2 runs both the RSG rules and the Cruise rules, so in that mode the
                    // start and maximum braking speeds must satisfy both sets of limits.
                    TrimStructure controlModeTrim = Library.TrimData.RetrieveTrimRecord(SystemName.MVSC_Control_Mode);
                    TrimStructure rsgStartTrim = Library.TrimData.RetrieveTrimRecord(SystemName.MVSC_Start_Braking_Speed);
                    TrimStructure rsgMaxTrim = Library.TrimData.RetrieveTrimRecord(SystemName.MVSC_Maximum_Braking_Speed);
                    TrimStructure rsgMaxRoadSpeedTrim = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Road_Speed_Trim);
                    TrimStructure rsgBottomDroop = Library.TrimData.RetrieveTrimRecord(SystemName.RSG_Bottom_Droop_Width);
                    TrimStructure ccMaxRoadSpeedTrim = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);
                    TrimStructure ccBottomDroop = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Bottom_Droop_Width);

                    //RSG feature Rules
                    if (mvscFeature.NewValue)
                    {
                        //RSG_Vehicle_Speed_Limiting_Mode = Limit RSG Speed or Limit RSG and Road_Speed_Governor
                        if (controlModeTrim.NewValue == 0 || controlModeTrim.NewValue == 2)
                        {
                            //if MVSC_Start_Braking_Speed is  changed , need to verify Threshold Rule                            
                            if (Math.Round(rsgStartTrim.NewValue, decimalPoints) != Math.Round(rsgStartTrim.OldValue, decimalPoints) && Math.Round(rsgStartTrim.NewValue, decimalPoints) < Math.Round(rsgMaxRoadSpeedTrim.NewValue + rsgBottomDroop.NewValue, decimalPoints))
                            {
                                // The start braking speed is raised to at least max road speed
                                // plus droop. For example, with max road speed 60 and droop 2, a
                                // new start of 58 is below 62 and becomes 62. If the max road
                                // speed also changed, this rule runs first, so the start speed
                                // moves to fit the new max road speed and the next rule then
                                // passes.
                                rsgStartTrim.NewValue = Math.Round(rsgMaxRoadSpeedTrim.NewValue + rsgBottomDroop.NewValue, decimalPoints);
                                // The localized template is filled with the localized names of the
                                // clamped parameter and of the two parameters that set its limit.
                                rsgStartTrim.ErrorMessage = string.Format(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTBEGREATERTHAN1"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgStartTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgMaxRoadSpeedTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgBottomDroop.SystemNameId.ToString()));
                                Library.TrimData.SetTrimRecord(rsgStartTrim);
                            }
                            //if Max_Road_Speed_Trim  is  changed , need to verify Threshold Rule
                            if (Math.Round(rsgMaxRoadSpeedTrim.NewValue, decimalPoints) != Math.Round(rsgMaxRoadSpeedTrim.OldValue, decimalPoints) && Math.Round(rsgMaxRoadSpeedTrim.NewValue, decimalPoints) > Math.Round(rsgStartTrim.NewValue - rsgBottomDroop.NewValue, decimalPoints))
                            {
                                // This uses the start speed as it stands after the previous rule
                                // may have raised it. For example, with start 70 and droop 2, a
                                // new max road speed of 69 is above 68 and becomes 68.
                                rsgMaxRoadSpeedTrim.NewValue = Math.Round(rsgStartTrim.NewValue - rsgBottomDroop.NewValue, decimalPoints);
                                rsgMaxRoadSpeedTrim.ErrorMessage = string.Format(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTBELESSTHAN1"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgMaxRoadSpeedTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgStartTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgBottomDroop.SystemNameId.ToString()));
                                Library.TrimData.SetTrimRecord(rsgMaxRoadSpeedTrim);
                            }
                            //if RSG_Bottom_Droop_Width  is  changed , need to verify Threshold Rule
                            if (Math.Round(rsgBottomDroop.NewValue, decimalPoints) != Math.Round(rsgBottomDroop.OldValue, decimalPoints) && Math.Round(rsgBottomDroop.NewValue, decimalPoints) > Math.Round(rsgStartTrim.NewValue - rsgMaxRoadSpeedTrim.NewValue, decimalPoints))
                            {
                                // The droop width may not exceed the gap between start speed and
                                // max road speed. For example, with start 70 and max road speed
                                // 65, a new droop of 6 is above 5 and becomes 5.
                                rsgBottomDroop.NewValue = Math.Round(rsgStartTrim.NewValue - rsgMaxRoadSpeedTrim.NewValue, decimalPoints);
                                rsgBottomDroop.ErrorMessage = string.Format(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTBELESSTHAN1"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgBottomDroop.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgStartTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgMaxRoadSpeedTrim.SystemNameId.ToString()));
                                Library.TrimData.SetTrimRecord(rsgBottomDroop);
                            }
                            //if MVSC_Maximum_Braking_Speed  is  changed , need to verify Threshold Rule
                            if (Math.Round(rsgMaxTrim.NewValue, decimalPoints) != Math.Round(rsgMaxTrim.OldValue, decimalPoints) && Math.Round(rsgMaxTrim.NewValue, decimalPoints) < Math.Round(rsgMaxRoadSpeedTrim.NewValue + rsgBottomDroop.NewValue, decimalPoints))
                            {
                                // The maximum braking speed has the same lower limit as the start
                                // speed: max road speed plus droop, using the values left by the
                                // earlier rules.
                                rsgMaxTrim.NewValue = Math.Round(rsgMaxRoadSpeedTrim.NewValue + rsgBottomDroop.NewValue, decimalPoints);
                                rsgMaxTrim.ErrorMessage = string.Format(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTBEGREATERTHAN1"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgMaxTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgMaxRoadSpeedTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgBottomDroop.SystemNameId.ToString()));
                                Library.TrimData.SetTrimRecord(rsgMaxTrim);
                            }
                        }
                    }
                    //Cruise feature Rules
                    if (ccFeature.NewValue)
                    {
                        //RSG_Vehicle_Speed_Limiting_Mode = Limit CC Speed or Limit CC and Road_Speed_Governor
                        if (controlModeTrim.NewValue == 1 || controlModeTrim.NewValue == 2)
                        {
                            //if MVSC_Start_Braking_Speed is  changed , need to verify Threshold Rule         

                            if (Math.Round(rsgStartTrim.NewValue, decimalPoints) != Math.Round(rsgStartTrim.OldValue, decimalPoints) && Math.Round(rsgStartTrim.NewValue, decimalPoints) < Math.Round(ccMaxRoadSpeedTrim.NewValue + ccBottomDroop.NewValue, decimalPoints))
                            {
                                // The Cruise rules reuse the same start and maximum braking speeds
                                // as the RSG rules, but check them against the cruise max road
                                // speed and the cruise droop. In mode 2 the start speed may be
                                // raised again here after the RSG rules have run.
                                rsgStartTrim.NewValue = Math.Round(ccMaxRoadSpeedTrim.NewValue + ccBottomDroop.NewValue, decimalPoints);
                                rsgStartTrim.ErrorMessage = string.Format(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTBEGREATERTHAN1"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgStartTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + ccMaxRoadSpeedTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + ccBottomDroop.SystemNameId.ToString()));
                                Library.TrimData.SetTrimRecord(rsgStartTrim);
                            }
                            //if Cruise_Max_Road_Speed_Trim  is  changed , need to verify Threshold Rule
                            if (Math.Round(ccMaxRoadSpeedTrim.NewValue, decimalPoints) != Math.Round(ccMaxRoadSpeedTrim.OldValue, decimalPoints) && Math.Round(ccMaxRoadSpeedTrim.NewValue, decimalPoints) > Math.Round(rsgStartTrim.NewValue - ccBottomDroop.NewValue, decimalPoints))
                            {
                                // The cruise max road speed is lowered to start speed minus cruise
                                // droop. For example, with start 70 and droop 3, a new value of 68
                                // becomes 67.
                                ccMaxRoadSpeedTrim.NewValue = Math.Round(rsgStartTrim.NewValue - ccBottomDroop.NewValue, decimalPoints);
                                ccMaxRoadSpeedTrim.ErrorMessage = string.Format(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTBELESSTHAN1"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + ccMaxRoadSpeedTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgStartTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + ccBottomDroop.SystemNameId.ToString()));
                                Library.TrimData.SetTrimRecord(ccMaxRoadSpeedTrim);
                            }
                            //if Cruise_Bottom_Droop_Width  is  changed , need to verify Threshold Rule
                            if (Math.Round(ccBottomDroop.NewValue, decimalPoints) != Math.Round(ccBottomDroop.OldValue, decimalPoints) && Math.Round(ccBottomDroop.NewValue, decimalPoints) > Math.Round(rsgStartTrim.NewValue - ccMaxRoadSpeedTrim.NewValue, decimalPoints))
                            {

                                // The cruise droop width is capped at start speed minus cruise max
                                // road speed, using any value clamped just above.
                                ccBottomDroop.NewValue = Math.Round(rsgStartTrim.NewValue - ccMaxRoadSpeedTrim.NewValue, decimalPoints);
                                ccBottomDroop.ErrorMessage = string.Format(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTBELESSTHAN1"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + ccBottomDroop.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgStartTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + ccMaxRoadSpeedTrim.SystemNameId.ToString()));
                                Library.TrimData.SetTrimRecord(ccBottomDroop);
                            }
                            //if MVSC_Maximum_Braking_Speed  is  changed , need to verify Threshold Rule
                            if (Math.Round(rsgMaxTrim.NewValue, decimalPoints) != Math.Round(rsgMaxTrim.OldValue, decimalPoints) && Math.Round(rsgMaxTrim.NewValue, decimalPoints) < Math.Round(ccMaxRoadSpeedTrim.NewValue + ccBottomDroop.NewValue, decimalPoints))
                            {
                                // The maximum braking speed is raised to at least cruise max road
                                // speed plus cruise droop, and may overwrite an error message set
                                // by the RSG rule.
                                rsgMaxTrim.NewValue = Math.Round(ccMaxRoadSpeedTrim.NewValue + ccBottomDroop.NewValue, decimalPoints);
                                rsgMaxTrim.ErrorMessage = string.Format(MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTBEGREATERTHAN1"), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + rsgMaxTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + ccMaxRoadSpeedTrim.SystemNameId.ToString()), MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("SystemName_" + ccBottomDroop.SystemNameId.ToString()));
                                Library.TrimData.SetTrimRecord(rsgMaxTrim);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its message and stack trace and is not rethrown, so
                // Execute still returns normally after a failed check.
                LoggingManager.Logger.Log(LoggingLevels.LEVEL_ERROR, "MVSC Rule Check from ECM Manager failed. Exception : " + ex.Message + ex.StackTrace);
            }
        }

    }
}
