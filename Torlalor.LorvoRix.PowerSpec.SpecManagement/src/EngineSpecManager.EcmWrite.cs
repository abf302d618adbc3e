/*
 * Copies a feature spec's parameters into the ECM library's feature, trim and password records and
 * then drives the ECM write sequence: prepare, stage each parameter, validate, write features,
 * write trims, complete. Before staging, some trim and feature records get their dependency slots
 * rewritten based on engine type, emission, and an Operations bit on the cruise control record.
 * IsParentEnabled walks each parameter's dependency chain through m_FeatureDictionary to decide
 * whether the parameter is staged at all. WriteEcmPasswords reads
 * m_IsConfigureEcmPasswordDisabled, which WriteEcmData sets from the ConfigurePasswords parameter,
 * so password writing follows the spec only after WriteEcmData has run. Outcomes become
 * TransferReturnCode values, and GetErrorText turns those into localized text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Resources;
using Torlalor.LorvoRix.Common.Exceptions;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using UnitConversionManager = Torlalor.LorvoRix.Common.UnitConversionManager;
using System.Windows.Forms;
using Torlalor.LorvoRix.Common.Licensing;
using MultilingualFramework.ViewModels;
using System.Collections.Concurrent;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public partial class EngineSpecManager : ISpecManager, INotifyPropertyChanged
    {

        #region private methods
        /// <summary>
        /// Returns the localized outcome text and the matching code through returnCode. Early
        /// failures in validation, feature writing or trim writing return at once, so the later
        /// steps, including CompleteEcmWrite, are skipped. Exceptions escaping the staging loop or
        /// the prepare and complete calls reach the outer catches, which map RomBootException to
        /// ECM_Footprinted, EngineRunningException to Engine_In_Running_Mode and anything else to
        /// Xfer_Failed.
        /// </summary>
        private string WriteEcmData(out TransferReturnCode returnCode)
        {
            Dictionary<string, double> targetValueDic = new Dictionary<string, double>();
            // The singleton's LibraryInterface holds the feature, trim and password record stores
            // that every step below reads and writes back.
            EcmManager ecmManager = ((EcmManager)EcmManager.Instance);
            ILibraryInterface libraryInterface = ecmManager.LibraryInterface;
            string errorMessage = string.Empty;
            // Stays Xfer_Success unless a failure path overwrites it before returning.
            returnCode = TransferReturnCode.Xfer_Success;

            // Set when the loop reaches Code_TIS_Fault_Code_Severity_Level and read by the area 2
            // to 5 severity cases. Parameter order matters: an area parameter met before the level
            // parameter sees 0 and is skipped. Example: level 3 lets areas 2 and 3 through and
            // skips areas 4 and 5.
            short tisFaultCodeSeverityLevelValue = 0;
            // Holds whether the last Identification_Mode_Inhibited parameter whose parent chain is
            // enabled had DisplayValue 1. It gates TorqueRampRateValidation before
            // ValidateNewSettings.
            bool torqueRampRateFeature = false;
            try
            {
                // Must run before any record is staged, because the loop edits the library records
                // that the later write calls send.
                ecmManager.WriteEcmData.PrepareForEcmWrite();

                // Each parameter passes through three stages in order: dependency rewiring for a
                // few system names, the parent-enabled check, and staging as a feature or trim
                // record.
                foreach (TemplateStructure parameter in m_FeatureSpec.Parameters)
                {
                    if (parameter.EcmSystemName == SystemName.IMS_Engine_Performance_Tracking ||
                        parameter.EcmSystemName == SystemName.IMS_New_Power_Tracking ||
                        parameter.EcmSystemName == SystemName.IMS_New_Power_Tracking_Secondary_Switch)
                    {
                        // The record is looked up by the parameter's SystemNameId, not by its
                        // EcmSystemName, and is written back only when at least two dependency
                        // slots exist.
                        TrimStructure trimRecord = libraryInterface.TrimData.RetrieveTrimRecord((SystemName)parameter.SystemNameId);
                        // Rewiring happens only when the same spec also carries an
                        // Injector_Drift_Compensation parameter; otherwise the tracking trim keeps
                        // its stored dependencies.
                        if (m_FeatureSpec.Parameters.Any(x => x.EcmSystemName == SystemName.Injector_Drift_Compensation))
                        {
                            // For the six listed engine types the emission is never read,
                            // isEmission2010 stays false, and the non-2010 dependencies further
                            // down are applied.
                            EngineType engineType = EngineProfile.GetEngineProfile().EngineType;
                            string emissionType = null;
                            bool isEmission2010 = false;
                            if ((engineType != EngineType.QSX15) && (engineType != EngineType.QSM11) && (engineType != EngineType.ISM) &&
                                (engineType != EngineType.X11DriveOn) && (engineType != EngineType.X15DriveOn) && (engineType != EngineType.B67DriveOn))
                            {
                                // The engine profile's emission is used first; the spec's own
                                // emission answer is only a fallback when this is null.
                                emissionType = EngineProfile.GetEngineProfile().Emission;
                                if (emissionType == null)
                                {
                                    // If the engine profile has no emission value, the answer to
                                    // the emission profile question in the spec is used instead;
                                    // without one, the non-2010 dependencies below are applied.
                                    Profile emissionData = GetEmissionData(m_FeatureSpec.Profile);
                                    // A missing emission answer gives an empty string, which
                                    // matches neither 2010 option and so leads to the non-2010
                                    // dependencies.
                                    emissionType = emissionData != null ? emissionData.EnglishLabel : string.Empty;
                                }
                            }
                            if ((engineType != EngineType.QSX15) && (engineType != EngineType.QSM11) && (engineType != EngineType.ISM) &&
                                (engineType != EngineType.X11DriveOn) && (engineType != EngineType.X15DriveOn) && (engineType != EngineType.B67DriveOn))
                            {
                                // Compares against the enum member names through ToString with a
                                // case-sensitive Equals, so the label must spell Option2010 or
                                // PTOOption2010 exactly.
                                if ((emissionType.Equals(EmissionType.Option2010.ToString())) || (emissionType.Equals(EmissionType.PTOOption2010.ToString())))
                                {
                                    isEmission2010 = true;
                                    // Fewer than two dependency slots leaves both the record and
                                    // DependencyId unchanged, even on the 2010 path.
                                    if (trimRecord.Dependency != null && trimRecord.Dependency.Length > 1)
                                    {
                                        // Slot 0 and slot 1 are overwritten in place on the
                                        // retrieved record, and SetTrimRecord stores the changed
                                        // record back in the library.
                                        trimRecord.Dependency[0].SystemNameC2 = SystemName.Injector_Release_Pressure_Adjustment;
                                        trimRecord.Dependency[1].SystemNameC2 = SystemName.Injector_Drift_Compensation;
                                        libraryInterface.TrimData.SetTrimRecord(trimRecord);
                                        // Makes Injector_Drift_Compensation the parent that
                                        // IsParentEnabled checks for this same parameter a few
                                        // lines later.
                                        parameter.DependencyId = (int)SystemName.Injector_Drift_Compensation;
                                    }
                                }
                            }
                            // Applies to every non-2010 case, including the skipped engine types
                            // and an empty emission label.
                            if (!isEmission2010 && trimRecord.Dependency != null && trimRecord.Dependency.Length > 1)
                            {
                                trimRecord.Dependency[0].SystemNameC2 = SystemName.Mating_Number_of_Teeth;
                                trimRecord.Dependency[1].SystemNameC2 = SystemName.Charge_Air_Cooler_Ambient_Delta_TD1;
                                libraryInterface.TrimData.SetTrimRecord(trimRecord);
                                // The parent now checked by IsParentEnabled is
                                // Charge_Air_Cooler_Ambient_Delta_TD1, even though slot 0 points
                                // to Mating_Number_of_Teeth.
                                parameter.DependencyId = (int)SystemName.Charge_Air_Cooler_Ambient_Delta_TD1;
                            }
                        }
                    }

                    // The cruise control parameter triggers cleanup on three records: its own
                    // feature record, Engine_Brake_Control and
                    // Vehicle_Speed_Drivetrain_Protection.
                    if (parameter.EcmSystemName == SystemName.Cruise_Control_Set_Speed_Control_Intervention)
                    {
                        try
                        {
                            // The cleanup runs only when bit 0x20000000 of the record's Operations
                            // is set; otherwise all three records keep their dependencies.
                            FeatureStructure featureRecord = libraryInterface.FeatureData.RetrieveFeatureRecord((SystemName)parameter.SystemNameId);
                            //Id="Cruise_Control_Set_Speed_Control_Intervention" TIS_2188='Smart_Coast'
                            if (((int)featureRecord.Operations & 0x20000000) > 0)
                            {
                                //remove cruise control dependency on smart coast parameters if Smart Coast V2 TIS is active
                                if (featureRecord.Dependency != null &&
                                    featureRecord.Dependency.Length > 1 &&
                                    featureRecord.Dependency[1].SystemNameC2 == (SystemName)SystemName.Engine_Brake_Status)
                                {
                                    // A slot is cleared only when it currently points to
                                    // Engine_Brake_Status; any other value in slot 1 is left as
                                    // is.
                                    featureRecord.Dependency[1].SystemNameC2 = (SystemName)SystemName.Undefined;
                                    libraryInterface.FeatureData.SetFeatureRecord(featureRecord);
                                }

                                // The same variable is reused for a different record, and here
                                // slot index 2 is the one checked.
                                featureRecord = libraryInterface.FeatureData.RetrieveFeatureRecord((SystemName)SystemName.Engine_Brake_Control);
                                //Id="Engine_Brake_Control" TIS_2188='Smart_Coast'
                                //remove engine brake control dependency on smart coast parameters if Smart Coast V2 TIS is active
                                if (featureRecord.Dependency != null &&
                                    featureRecord.Dependency.Length > 2 &&
                                    featureRecord.Dependency[2].SystemNameC2 == (SystemName)SystemName.Engine_Brake_Status)
                                {
                                    featureRecord.Dependency[2].SystemNameC2 = (SystemName)SystemName.Undefined;
                                    libraryInterface.FeatureData.SetFeatureRecord(featureRecord);
                                }

                                // This one is a trim record, so it goes back through TrimData
                                // rather than FeatureData.
                                TrimStructure trimRecord = libraryInterface.TrimData.RetrieveTrimRecord((SystemName)SystemName.Vehicle_Speed_Drivetrain_Protection);
                                //Id="Vehicle_Speed_Drivetrain_Protection" TIS_2188='Smart_Coast'
                                //remove vehicle speed control dependency on smart coast parameters if Smart Coast V2 TIS is active
                                if (trimRecord.Dependency != null &&
                                    trimRecord.Dependency.Length > 1 &&
                                    trimRecord.Dependency[1].SystemNameC2 == (SystemName)SystemName.Engine_Brake_Status)
                                {
                                    trimRecord.Dependency[1].SystemNameC2 = (SystemName)SystemName.Undefined;
                                    libraryInterface.TrimData.SetTrimRecord(trimRecord);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure here is only logged; the cruise control parameter still
                            // goes on to the parent check and staging below.
                            LoggingManager.Logger.Log(LoggingLevels.ERROR, "Failed to remove Cruise Control dependency on Smart Coast parameters when Smart Coast V2 TIS is active. Error : " + ex.Message + ex.StackTrace);
                        }
                    }

                    // When a parent in the chain is off, the parameter is neither staged nor
                    // allowed to update the password or torque ramp flags, so those flags keep
                    // their earlier values.
                    if (IsParentEnabled(parameter.DependencyId))
                    {
                        if (parameter.SystemNameId == (int)FeatureDataId.ConfigurePasswords)
                        {
                            if (parameter.DisplayValue == 0)
                            {
                                // Makes WriteEcmPasswords return success at once without touching
                                // the ECM passwords.
                                m_IsConfigureEcmPasswordDisabled = true;
                            }
                            else
                            {
                                m_IsConfigureEcmPasswordDisabled = false;
                            }
                        }
                        else if (parameter.SystemNameId == (int)FeatureDataId.Identification_Mode_Inhibited)
                        {
                            if (parameter.DisplayValue == 1)
                            {
                                // Only DisplayValue 1 turns the flag on; any other value,
                                // including 2, turns it off.
                                torqueRampRateFeature = true;
                            }
                            else
                            {
                                torqueRampRateFeature = false;
                            }
                        }
                        // Enable_Disable parameters become boolean feature records: Value 0 gives
                        // false and any other value gives true.
                        if (parameter.UiType == UiTypes.Enable_Disable)
                        {
                            try
                            {
                                if (parameter.AllowTransfer && parameter.IsTransferrable)
                                {
                                    libraryInterface.FeatureData.SetFeatureRecord((SystemName)parameter.SystemNameId, parameter.Value == 0 ? false : true);
                                }
                            }
                            catch
                            {
                                // A failed set is logged at INFO, and continue skips the rest of
                                // this parameter, including the trim block below.
                                LoggingManager.Logger.Log(LoggingLevels.INFO, string.Format("Set Feature {0} to {1} failed.", (SystemName)parameter.SystemNameId, parameter.Value.ToString()));
                                continue;
                            }
                            // Reached whenever no exception was thrown, including when
                            // AllowTransfer or IsTransferrable is false and nothing was set.
                            LoggingManager.Logger.Log(LoggingLevels.LOG, string.Format("Set Feature {0} to {1}", (SystemName)parameter.SystemNameId, parameter.Value.ToString()));

                        }
                        // Only Text_Field and Combo_Selection parameters become trim records, and
                        // only when both transfer flags are true.
                        if (parameter.AllowTransfer && parameter.IsTransferrable)
                        {
                            if (parameter.UiType == UiTypes.Text_Field || parameter.UiType == UiTypes.Combo_Selection)
                            {
                                // Master_Passcode and Reset_Passcode are excluded here because
                                // WriteEcmPasswords sets those system names as password records.
                                // Code_Percent_Full_Torque_High_Idle_Boost is also never staged as
                                // a trim.
                                if (parameter.SystemNameId != (int)SystemName.Reset_Passcode &&
                                    parameter.SystemNameId != (int)SystemName.Master_Passcode &&
                                    parameter.SystemNameId != (int)SystemName.Code_Percent_Full_Torque_High_Idle_Boost)
                                {
                                    // Inside this switch, continue goes to the next parameter of
                                    // the foreach, so a skipped area severity is never converted
                                    // or set.
                                    switch ((SystemName)parameter.SystemNameId)
                                    {
                                        case SystemName.Code_TIS_Fault_Code_Severity_Level:
                                            // The short cast truncates the value, so 3.0 becomes 3
                                            // and 3.7 also becomes 3.
                                            tisFaultCodeSeverityLevelValue = (short)parameter.Value;
                                            break;
                                        case SystemName.Code_TIS_Fault_Code_Area_2_Severity:
                                            if (tisFaultCodeSeverityLevelValue < 2)
                                            {
                                                continue;
                                            }
                                            break;
                                        case SystemName.Code_TIS_Fault_Code_Area_3_Severity:
                                            if (tisFaultCodeSeverityLevelValue < 3)
                                            {
                                                continue;
                                            }
                                            break;
                                        case SystemName.Code_TIS_Fault_Code_Area_4_Severity:
                                            if (tisFaultCodeSeverityLevelValue < 4)
                                            {
                                                continue;
                                            }
                                            break;
                                        case SystemName.Code_TIS_Fault_Code_Area_5_Severity:
                                            if (tisFaultCodeSeverityLevelValue < 5)
                                            {
                                                continue;
                                            }
                                            break;
                                    }

                                    // The raw Value is converted in two cases only. With English
                                    // display on Core2 it goes from English to metric; with metric
                                    // display on non-Core2 it goes from metric to English. In
                                    // every other case the value passes through unchanged.
                                    UnitConversionManager.ValueUnitStructure newtempValue = default(UnitConversionManager.ValueUnitStructure);
                                    newtempValue.Value = parameter.Value;

                                    if (SpecManager.Instance.DisplayEnglishUnits)
                                    {
                                        // For updating (writing) to ECM, we need to convert SI to Default
                                        if (m_IsCore2)
                                        {
                                            newtempValue = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(parameter.UnitId, newtempValue.Value);
                                        }
                                    }
                                    else
                                    {
                                        // If user selected Metric units to display, we need to convert Metric value to English value
                                        // before updating it to ECM because all ECM value are English values
                                        if (!m_IsCore2)
                                            newtempValue = UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(parameter.UnitId, newtempValue.Value);
                                    }

                                    try
                                    {
                                        // The severity level trim is written from the truncated
                                        // short, rounded to the parameter's Precision, not from
                                        // the possibly converted value.
                                        if (parameter.SystemNameId == (int)SystemName.Code_TIS_Fault_Code_Severity_Level)
                                        {
                                            {
                                                libraryInterface.TrimData.SetTrimRecord((SystemName)parameter.SystemNameId, Math.Round(Convert.ToDouble(tisFaultCodeSeverityLevelValue), parameter.Precision));
                                            }
                                        }
                                        else
                                        {
                                            // Every other trim receives the value after the unit
                                            // conversion above.
                                            libraryInterface.TrimData.SetTrimRecord((SystemName)parameter.SystemNameId, newtempValue.Value);
                                        }

                                        //there is an additional record in the trim table set by the UI code check version record below to see if createadditonal record needed
                                        if (parameter.SystemNameId == (int)SystemName.TrimNewValue_SPN_3050_Source || parameter.SystemNameId == (int)SystemName.Diesel_Particulate_Filter_Exhaust_Fluid_Level_Source_Address || parameter.SystemNameId == (int)SystemName.DEF_Tank_Level_Sensor || parameter.SystemNameId == (int)SystemName.Power_Loss_Sensor_Diagnostic_Data_Source_Address)
                                        {
                                            // For these four source parameters, the record is
                                            // fetched again after the set. Its NewValue is then
                                            // overwritten with the integer cast of the unconverted
                                            // Value, truncating, so 0.9 becomes 0, and the record
                                            // is stored back.
                                            TrimStructure updatetrimRecord = libraryInterface.TrimData.RetrieveTrimRecord((SystemName)parameter.SystemNameId);
                                            updatetrimRecord.NewValue = (int)parameter.Value;
                                            libraryInterface.TrimData.SetTrimRecord(updatetrimRecord);
                                        }

                                    }
                                    catch
                                    {
                                        // A failed trim set is logged, and continue skips the
                                        // trace line, so the loop moves on to the next parameter.
                                        LoggingManager.Logger.Log(LoggingLevels.LOG, string.Format("Set trim {0} to {1} failed.", (SystemName)parameter.SystemNameId, parameter.Value.ToString()));
                                        continue;
                                    }
                                    LoggingManager.Logger.Log(LoggingLevels.TRACE, string.Format("Set trim {0} to {1}", (SystemName)parameter.SystemNameId, parameter.Value.ToString()));
                                }

                            }
                        }
                    }
                }

                ((EcmManager)ecmManager).LibraryInterface.AuxiliaryFunctions.AuxiliaryFunction3();

                // A failure in this block returns Validata_New_Settings_Failed before any feature
                // or trim is written to the ECM.
                try
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From TrasnferSpec.cs - WriteEcmData: validate new settings started");
                    // TIS functionality is not available in non-DCA4 devices and WriteEcmData.ValidateNewSettings is not meant to check these features.
                    if (torqueRampRateFeature && ((EcmManager)EcmManager.Instance).LibraryInterface.IsTisSupported((short)TISChecksumId.TIS_ChecksumId_5836))
                    {
                        // The boolean result is ignored; the method corrects the library records
                        // in place. Any exception it rethrows lands in the catch below and is
                        // reported as a validation failure.
                        TorqueRampRateValidation();
                    }
                    // Runs whether or not the torque ramp check ran.
                    ecmManager.WriteEcmData.ValidateNewSettings();
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From TrasnferSpec.cs - WriteEcmData: validate new settings passed");
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.ERROR, "From TrasnferSpec.cs - WriteEcmData: validate new settings encountered an error: " + ex.Message + ex.StackTrace);
                    // The log is flushed to file before returning, so the failure details survive
                    // even though the write stops here.
                    LoggingManager.Logger.WriteLogToFile();
                    //let the user know that the write did not happen because the speed control trims are invalid
                    returnCode = TransferReturnCode.Validata_New_Settings_Failed;
                    return GetErrorText(TransferReturnCode.Validata_New_Settings_Failed);
                }
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From TrasnferSpec.cs - WriteEcmData: write features started");
               
                try
                {
                    // Features are written before trims; a failure here returns
                    // Write_Features_Failed with no trim write attempted.
                    ecmManager.WriteEcmData.WriteEcmFeatureData(false);
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.ERROR, "From TrasnferSpec.cs - WriteEcmData: write feature encountered an error: " + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                    returnCode = TransferReturnCode.Write_Features_Failed;
                    return GetErrorText(returnCode);
                }
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From TrasnferSpec.cs - WriteEcmData: write features ended");
                
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From TrasnferSpec.cs - WriteEcmData: write trims started");
                try
                {
                    // Because this catch takes any exception, a RomBootException or
                    // EngineRunningException thrown here is reported as Write_Trims_Failed, not by
                    // the outer specific catches. The same holds for the validation and feature
                    // blocks above.
                    ecmManager.WriteEcmData.WriteEcmTrimData(false);
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.ERROR, "From TrasnferSpec.cs - WriteEcmData: write trim encountered an error: " + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                    returnCode = TransferReturnCode.Write_Trims_Failed;
                    return GetErrorText(returnCode);
                }
                // Reached only after both writes succeed. The auxiliary call and CompleteEcmWrite
                // that follow close the write sequence.
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From TrasnferSpec.cs - WriteEcmData: write trims passeded");
                ((EcmManager)ecmManager).LibraryInterface.AuxiliaryFunctions.AuxiliaryFunction4();

                ((EcmManager)EcmManager.Instance).WriteEcmData.CompleteEcmWrite();
            }
            catch (RomBootException ex)
            {
                // Only exceptions from outside the inner catch blocks reach here, for example from
                // PrepareForEcmWrite, a record lookup in the loop, or CompleteEcmWrite.
                returnCode = TransferReturnCode.ECM_Footprinted;
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From TrasnferSpec.cs - WriteEcmData: ECM footprinted." + ex.Message + ex.StackTrace);
                return GetErrorText(TransferReturnCode.ECM_Footprinted);
            }
            catch (EngineRunningException ex)
            {
                // Maps to Engine_In_Running_Mode, which has its own localized text key.
                returnCode = TransferReturnCode.Engine_In_Running_Mode;
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From TrasnferSpec.cs - WriteEcmData: ECM footprinted." + ex.Message + ex.StackTrace);
                return GetErrorText(TransferReturnCode.Engine_In_Running_Mode);
            }
            catch (Exception ex)
            {
                // These outer catches return without calling WriteLogToFile, unlike the inner
                // failure paths.
                returnCode = TransferReturnCode.Xfer_Failed;
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From TrasnferSpec.cs - WriteEcmData: caught an excetion" + ex.Message + ex.StackTrace);
                return GetErrorText(TransferReturnCode.Xfer_Failed);
            }

            // On success the log is flushed before the success text is returned.
            LoggingManager.Logger.WriteLogToFile();
            return GetErrorText(TransferReturnCode.Xfer_Success);
        }

        /// <summary>
        /// Returns the first profile whose QuestionId is the emission question, or null for an
        /// empty list or no match. A null list throws from foreach, which WriteEcmData reports as
        /// Xfer_Failed.
        /// </summary>
        private Profile GetEmissionData(List<Profile> proList)
        {
            foreach (Profile item in proList)
            {
                if (item.QuestionId == (int)ProfileQuestionId.Emission)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// A dependencyId of 0 or less, or one missing from m_FeatureDictionary, counts as enabled.
        /// A parent with Value 0 counts as disabled. Enable_Disable and Presentation_Feature
        /// parents are followed up their own DependencyId; parents of other UI types with a nonzero
        /// value end the walk as enabled. Example: A depends on B (Enable_Disable, 1), which
        /// depends on C (Enable_Disable, 0); IsParentEnabled(B) recurses to C and returns false. A
        /// chain that loops back through enabled features would recurse without end.
        /// </summary>
        private bool IsParentEnabled(int dependencyId)
        {
            if (dependencyId > 0)
            {
                TemplateStructure dependencyFeature;
                if (m_FeatureDictionary.TryGetValue(dependencyId, out dependencyFeature))
                {
                    if (dependencyFeature.Value == 0)
                    {
                        return false;
                    }
                    if (dependencyFeature.UiType == UiTypes.Enable_Disable ||
                        dependencyFeature.UiType == UiTypes.Presentation_Feature)
                    {
                        if (dependencyFeature.DependencyId > 0)
                        {
                            // The result comes entirely from the next parent up; this parent's own
                            // nonzero value has already been checked.
                            return IsParentEnabled(dependencyFeature.DependencyId);
                        }
                        else
                        {
                            //Last element in dependency chain, base on this value return;
                            if (dependencyFeature.Value == 0) //Means feature is 'OFF'so don't transfer this element                                   
                            {
                                return false;
                            }
                            else
                            {
                                // The top of the chain has a nonzero value, so the whole chain is
                                // on.
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // A nonzero parent that is not an on/off feature, such as a text field,
                        // enables the child without looking further up its chain.
                        return true;
                    }
                }
                else
                {
                    // An unknown parent id does not block the transfer.
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        #endregion private methods

        /// <summary>
        /// Static, so a single list is shared by every EngineSpecManager instance.
        /// </summary>
        public static List<NewParameterStructure> m_Newparameter = new List<NewParameterStructure>();
        /// <summary>
        /// Static and false by default; it chooses which unit conversion WriteEcmData applies.
        /// While false, only the metric display path converts, from metric to English.
        /// </summary>
        private static bool m_IsCore2 = false;

        /// <summary>
        /// Returns a TransferReturnCode rather than text. Master and reset passwords are staged
        /// only when their new value is non-empty, and WriteEcmPasswordData runs once if either was
        /// staged. A null password string throws on Length and is reported as
        /// Write_Passwords_Failed.
        /// </summary>
        private TransferReturnCode WriteEcmPasswords()
        {
            EcmManager ecmManager = (EcmManager)EcmManager.Instance;
            bool toBeRecorded = false;
            try
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From TrasnferSpec.cs - WriteEcmPasswords: write passwords started");
                // This early return also skips the log flush at the end of the method.
                if (m_IsConfigureEcmPasswordDisabled)
                {
                    return TransferReturnCode.Xfer_Success;
                }
                if (m_FeatureSpec.SpecInfo.NewMasterPassword.Length > 0)
                {
                    ecmManager.LibraryInterface.PasswordData.SetPasswordRecord(SystemName.Master_Passcode, m_FeatureSpec.SpecInfo.NewMasterPassword);
                    toBeRecorded = true;
                }
                if (m_FeatureSpec.SpecInfo.NewResetPassword.Length > 0)
                {
                    ecmManager.LibraryInterface.PasswordData.SetPasswordRecord(SystemName.Reset_Passcode, m_FeatureSpec.SpecInfo.NewResetPassword);
                    toBeRecorded = true;
                }
                // When both new passwords are empty, nothing is sent to the ECM and the result is
                // still success.
                if (toBeRecorded)
                {
                    ecmManager.WriteEcmData.WriteEcmPasswordData();
                }

                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From TrasnferSpec.cs - WriteEcmPasswords: write passwords passeded");
            }
            catch (EngineRunningException ex)
            {
                // Unlike WriteEcmData's trim and feature blocks, an engine-running error gets its
                // own return code here.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From TrasnferSpec.cs - WriteEcmPasswords: write passwords encountered an error because Engine Running." + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return TransferReturnCode.Engine_In_Running_Mode;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From TrasnferSpec.cs - WriteEcmPasswords: write passwords encountered an error: " + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return TransferReturnCode.Write_Passwords_Failed;
            }
            LoggingManager.Logger.WriteLogToFile();
            return TransferReturnCode.Xfer_Success;
        }

        /// <summary>
        /// Builds the resource key from the enum member name, so Write_Trims_Failed looks up
        /// "XferMessage_Write_Trims_Failed". Success codes are looked up the same way.
        /// </summary>
        public string GetErrorText(TransferReturnCode code)
        {
            return CommonViewModel.GetLocalizedContent("XferMessage_" + code.ToString());
        }

        /// <summary>
        /// Runs two checks on the staged library records and returns false if either one corrected
        /// something. First, Identification_Mode_Inhibited changing to false is reverted and
        /// flagged, and the method returns before the ramp check. Otherwise the staged high idle
        /// speed, rounded to 2 decimals, chooses the expected torque ramp rate, and a different
        /// staged rate is replaced and flagged.
        /// </summary>
        private bool TorqueRampRateValidation()
        {
            bool validityFlag = true;

            double? torqueRampRateValue = null;
            try
            {
                FeatureStructure humanThreatFeatureRecord = ((EcmManager)EcmManager.Instance).LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.Identification_Mode_Inhibited);
                // Triggers only on a change to false; an unchanged value, or a change to true,
                // goes on to the ramp rate check.
                if (humanThreatFeatureRecord.NewValue != humanThreatFeatureRecord.OldValue && humanThreatFeatureRecord.NewValue == false)
                {
                    //trim rate will not change if the feature is turned off
                    humanThreatFeatureRecord.ErrorCode = 2;
                    humanThreatFeatureRecord.ErrorMessage = CommonViewModel.GetLocalizedContent("UISpec_Smart_Accel_WarningMSG");
                    // Restores the old value so the feature is not turned off, then stores the
                    // record with error code 2 and the localized warning.
                    humanThreatFeatureRecord.NewValue = humanThreatFeatureRecord.OldValue;
                    ((EcmManager)EcmManager.Instance).LibraryInterface.FeatureData.SetFeatureRecord(humanThreatFeatureRecord);
                    return false;
                }


                TrimStructure highIdleSpeedTrimRecord = ((EcmManager)EcmManager.Instance).LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.Code_High_Idle_Engine_Speed);
                TrimStructure torqueRampRateTrimRecord = ((EcmManager)EcmManager.Instance).LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.Torque_Ramp_Rate);

                double newHighIdleValue = Math.Round(highIdleSpeedTrimRecord.NewValue, 2);
                double currentRampRateValue = torqueRampRateTrimRecord.NewValue;
                // The staged ramp rate is converted from metric to English and rounded to a whole
                // number before comparison. Example: a value converting to 552.6 compares as 553.
                currentRampRateValue = Math.Round(UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(torqueRampRateTrimRecord.Units, (double)torqueRampRateTrimRecord.NewValue).Value, 0);

                // The bands are below 2.47, from 2.47 to 3.91 inclusive, and above 3.91. Example:
                // a staged high idle of 3.0 expects 553, and 3.915 rounds to 3.92 and expects 737.
                if(newHighIdleValue < 2.47)
                {
                    torqueRampRateValue = 370;
                }
                else if(newHighIdleValue >= 2.47 && newHighIdleValue <= 3.91)
                {
                    torqueRampRateValue = 553;
                }
                else
                {
                    torqueRampRateValue = 737;
                }
                

                if (torqueRampRateValue != null)
                {
                    // An exact match after rounding leaves the record untouched, and the method
                    // returns true.
                    if (currentRampRateValue != (double)torqueRampRateValue)
                    {
                        torqueRampRateTrimRecord.ErrorCode = 2;
                        torqueRampRateTrimRecord.ErrorMessage = CommonViewModel.GetLocalizedContent("UISpec_Torque_Ramp_Rate_Warning");
                        // The expected English value is converted back to metric before being
                        // stored, because the record's NewValue is compared in metric form above.
                        torqueRampRateValue = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(torqueRampRateTrimRecord.Units, (double)torqueRampRateValue).Value;
                        torqueRampRateTrimRecord.NewValue = (double)torqueRampRateValue;
                        ((EcmManager)EcmManager.Instance).LibraryInterface.TrimData.SetTrimRecord(torqueRampRateTrimRecord);
                        // The corrected record now carries error code 2 and the localized warning,
                        // and validityFlag becomes false.
                        validityFlag = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From TransferSpec.cs - TorqueRampRateValidation() encountered an error: " + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                // Rethrows after logging, so WriteEcmData reports the failure as
                // Validata_New_Settings_Failed.
                throw;
            }
            return validityFlag;
        }
    }

    /// <summary>
    /// A plain value holder: a system name id, three ProfileTemplateClass values and five doubles.
    /// As a struct it is copied on assignment, so changing a copy does not affect the original.
    /// </summary>
    public struct GaugeProfileElement
    {
        /// <summary>
        /// Off, On and Sug are the short values 0, 1 and 2.
        /// </summary>
        public const short Off = 0;
        public const short On = 1;
        public const short Sug = 2;
        public int SystemNameId;
        public ProfileTemplateClass ClassID;
        public ProfileTemplateClass ApplicationType;
        public ProfileTemplateClass Engine;
        public double One;
        public double Two;
        public double Three;
        public double Four;
        public double Five;
        /// <summary>
        /// Assigns all nine fields directly from the arguments in the order given, with no checks.
        /// </summary>
        public GaugeProfileElement(int systemNameId, ProfileTemplateClass classID, ProfileTemplateClass applicationType, ProfileTemplateClass engine, double one, double two, double three, double four, double five)
        {
            this.SystemNameId = systemNameId;
            this.ClassID = classID;
            this.ApplicationType = applicationType;
            this.Engine = engine;
            this.One = one;
            this.Two = two;
            this.Three = three;
            this.Four = four;
            this.Five = five;
        }
    }

    /// <summary>
    /// Custom exception class for Xfer to throw if no pc-id registered in the database for this installation.
    /// </summary>
    [Serializable()]
    public class PcidNotRegisterdException : BaseException
    {
        #region constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PcidNotRegisterdException()
            : this(SpecManager.ResourceFile.GetString("PcidNotRegisterd"), null)
        {
        }
        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="innerException">inner exception causing this exception</param>
        public PcidNotRegisterdException(Exception innerException)
            : this(SpecManager.ResourceFile.GetString("PcidNotRegisterd"), innerException)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">error message</param>
        public PcidNotRegisterdException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="message">error message</param>
        /// <param name="innerException">inner exception causing this exception</param>
        public PcidNotRegisterdException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion
    }

    /// <summary>
    /// Custom exception class, if save to database failes
    /// </summary>
    [Serializable()]
    public class SaveSpecToDatabseFailedException : BaseException
    {
        #region constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SaveSpecToDatabseFailedException()
            : this(SpecManager.ResourceFile.GetString("SaveSpecFailed"), null)
        {
        }
        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="innerException">inner exception causing this exception</param>
        public SaveSpecToDatabseFailedException(Exception innerException)
            : this(SpecManager.ResourceFile.GetString("SaveSpecFailed"), innerException)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">error message</param>
        public SaveSpecToDatabseFailedException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="message">error message</param>
        /// <param name="innerException">inner exception causing this exception</param>
        public SaveSpecToDatabseFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion
    }

    /// <summary>
    /// Custom exception class, if ECM Spec save to database failes
    /// </summary>
    [Serializable()]
    public class SaveSpecInfoToDatabseFailedException : BaseException
    {
        #region constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SaveSpecInfoToDatabseFailedException()
            : this(SpecManager.ResourceFile.GetString("SaveSpecInfoFailed"), null)
        {
        }
        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="innerException">inner exception causing this exception</param>
        public SaveSpecInfoToDatabseFailedException(Exception innerException)
            : this(SpecManager.ResourceFile.GetString("SaveSpecInfoFailed"), innerException)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">error message</param>
        public SaveSpecInfoToDatabseFailedException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="message">error message</param>
        /// <param name="innerException">inner exception causing this exception</param>
        public SaveSpecInfoToDatabseFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion
    }

    /// <summary>
    /// Custom exception class, if GetSpecList failes
    /// </summary>
    [Serializable()]
    public class GetSpecListFromDatabseFailedException : BaseException
    {
        #region constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetSpecListFromDatabseFailedException()
            : this(SpecManager.ResourceFile.GetString("GetSpecListFromDatabaseFailed"), null)
        {
        }
        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="innerException">inner exception causing this exception</param>
        public GetSpecListFromDatabseFailedException(Exception innerException)
            : this(SpecManager.ResourceFile.GetString("GetSpecListFromDatabaseFailed"), innerException)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">error message</param>
        public GetSpecListFromDatabseFailedException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="message">error message</param>
        /// <param name="innerException">inner exception causing this exception</param>
        public GetSpecListFromDatabseFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion
    }

    /// <summary>
    /// Custom exception class, if Get Featuresfromdatabase failes
    /// </summary>
    [Serializable()]
    public class GetSpecFromDatabseFailedException : BaseException
    {
        #region constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetSpecFromDatabseFailedException()
            : this(SpecManager.ResourceFile.GetString("GetSpecFromDatabaseFailed"), null)
        {
        }
        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="innerException">inner exception causing this exception</param>
        public GetSpecFromDatabseFailedException(Exception innerException)
            : this(SpecManager.ResourceFile.GetString("GetSpecFromDatabaseFailed"), innerException)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">error message</param>
        public GetSpecFromDatabseFailedException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="message">error message</param>
        /// <param name="innerException">inner exception causing this exception</param>
        public GetSpecFromDatabseFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion
    }

    /// <summary>
    /// Custom exception class, if a hot spec has expired
    /// </summary>
    [Serializable()]
    public class HotSpecExpiredException : BaseException
    {
        #region constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public HotSpecExpiredException()
            : this(SpecManager.ResourceFile.GetString("PcidNotRegisterd"), null)
        {
        }
        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="innerException">inner exception causing this exception</param>
        public HotSpecExpiredException(Exception innerException)
            : this(SpecManager.ResourceFile.GetString("PcidNotRegisterd"), innerException)
        {
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">error message</param>
        public HotSpecExpiredException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// constructor with inner exception.
        /// </summary>
        /// <param name="message">error message</param>
        /// <param name="innerException">inner exception causing this exception</param>
        public HotSpecExpiredException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        #endregion
    }
}
