/*
 * Builds the change snapshot for a report: feature and trim change lists, device information and
 * two password-change flags. CheckifNewPasswordAreMatchingWithExisting sets the flags from the
 * ECM's password validation, and CopyChangeDataFromEcm reads them when it builds the password
 * list, so the check must run first for the flags to appear. CopyChangeDataFromEcm maps the
 * feature spec's parameters by system id, converting text-box values between unit systems, and
 * uses that map to set target values on the feature and trim records read through EcmManager and
 * to filter them. It appends to the feature and trim collections without clearing them, while it
 * rebuilds the password collection on every call.
 */
using System;
using System.Collections.ObjectModel;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using System.Collections.Generic;
namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Parent class for Bilog reditect/calibrate.
    /// </summary>
    public class BinaryChangeData
    {
        /// <summary>
        /// ECM id of the CM850 controller.
        /// </summary>
        private const int Cm850EcmId = 22616;
        /// <summary>
        /// Collection of ChangeFeatureStructure that contains all features.
        /// </summary>
        private Collection<ChangeFeatureStructure> m_FeatureCollection;
        /// <summary>
        /// Collection of ChangeTrimStructure that contains all the Trims.
        /// </summary>
        private Collection<ChangeTrimStructure> m_TrimCollection;
        /// <summary>
        /// Device information from ECM.
        /// </summary>
        private DeviceInformationStructure m_DeviceInformation;
        /// <summary>
        /// Collection of ChangeFeatureStructure that contains all passwords.
        /// </summary>
        private Collection<ChangeFeatureStructure> m_PasswordCollection;
        /// <summary>
        /// To check whether reset password is changed.
        /// </summary>
        public bool m_IsResetPasswordNew;
        /// <summary>
        /// To check whether master password is changed.
        /// </summary>
        public bool m_IsMasterPasswordNew;
        /// <summary>
        /// Gets and Sets the Collection of ChangeFeatureStructure that contains all features.
        /// </summary>
        public Collection<ChangeFeatureStructure> FeatureCollection
        {
            get
            {
                // A null backing field, whether it was never set or was set to null through the
                // setter, is replaced by an empty collection, so this getter never returns null.
                if (m_FeatureCollection == null)
                {
                    m_FeatureCollection = new Collection<ChangeFeatureStructure>();
                }
                return m_FeatureCollection;
            }
            set
            {
                m_FeatureCollection = value;
            }
        }
        /// <summary>
        /// Gets and Sets the Collection of ChangeTrimStructure that contains all the Trims.
        /// </summary>
        public Collection<ChangeTrimStructure> TrimCollection
        {
            get
            {
                // Same lazy creation as FeatureCollection, so the trim list is never null when
                // read.
                if (m_TrimCollection == null)
                {
                    m_TrimCollection = new Collection<ChangeTrimStructure>();
                }
                return m_TrimCollection;
            }
            set
            {
                m_TrimCollection = value;
            }
        }
        /// <summary>
        /// Gets and Sets the Device information from ECM.
        /// </summary>
        public DeviceInformationStructure DeviceInformation
        {
            get
            {
                return m_DeviceInformation;
            }
            set
            {
                m_DeviceInformation = value;
            }
        }
        /// <summary>
        /// Gets and Sets the Collection of ChangeFeatureStructure that contains all passwords.
        /// </summary>
        public Collection<ChangeFeatureStructure> PaswordCollection
        {
            get
            {
                // Same lazy creation; CopyChangeDataFromEcm replaces this field directly instead
                // of going through the property.
                if (m_PasswordCollection == null)
                {
                    m_PasswordCollection = new Collection<ChangeFeatureStructure>();
                }
                return m_PasswordCollection;
            }
            set
            {
                m_PasswordCollection = value;
            }
        }
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public BinaryChangeData()
        {
        }
        /// <summary>
        /// Check whether new password are present.
        /// </summary>
        /// <param name="newMaster">Master password.</param>
        /// <param name="newReset">Reset Password.</param>
        public void CheckifNewPasswordAreMatchingWithExisting(string newMaster, string newReset)
        {
            // A null or empty new master password leaves m_IsMasterPasswordNew at its previous
            // value, which is false unless it was set earlier.
            if (!string.IsNullOrEmpty(newMaster))
            {
                // When the ECM validates an empty string as the master password, the flag is set
                // outright; otherwise it is true only when ValidatePassword rejects newMaster.
                if (EcmManager.Instance.ValidatePassword(SystemName.MasterPassword,
                           ""))
                {
                    m_IsMasterPasswordNew = true;
                }
                else
                {
                    m_IsMasterPasswordNew =
                    !EcmManager.Instance.ValidatePassword(SystemName.MasterPassword,
                          newMaster);
                }

            }
            // The reset password follows the same rule, independent of the master check.
            if (!string.IsNullOrEmpty(newReset))
            {

                if (EcmManager.Instance.ValidatePassword(SystemName.ResetPassword,
                           ""))
                {
                    m_IsResetPasswordNew = true;
                }
                else
                {
                    m_IsResetPasswordNew =
                    !EcmManager.Instance.ValidatePassword(SystemName.ResetPassword,
                          newReset);
                }

            }

        }
        /// <summary>
        /// To copy change data from ECM
        /// </summary>
        /// <param name="spec">Feature spec</param>
        public void CopyChangeDataFromEcm(FeatureSpec spec)
        {
            int index;
            FeatureStructure feature;
            TrimStructure trim;
            ChangeFeatureStructure newFeature;
            double newValue;
            ChangeTrimStructure newTrim;
            // The template built from the engine profile and the ECM product id is used only as a
            // lookup list: a spec parameter enters the map below only if some template entry has
            // the same EcmSystemName.
            EngineProfile engineProfile = EngineProfile.GetEngineProfile();
            List<TemplateStructure> templateStructureList = SpecManager.Instance.EngineSpecManager.CreateNewSpecTemplate(engineProfile, EcmManager.Instance.DeviceInfo.ProductId).Parameters;
            // Maps a spec SystemNameId to a copied parameter; the feature and trim loops below
            // read the dependency, the transfer flags and the target values from it.
            Dictionary<int, TemplateStructure> updatedparameterCollection = new Dictionary<int, TemplateStructure>();
            TemplateStructure parameter = new TemplateStructure();
            for (index = 0; index < spec.Parameters.Count; index++)
            {
                // Check-box parameters from the spec become feature entries whose new, old and
                // target values are all equal; any Value above 0 counts as on, so 2 gives true,
                // and 0 or -1 give false. Because ECM records are appended later, the same
                // SystemId can appear twice in FeatureCollection.
                if (spec.Parameters[index].UiType == UiTypes.CheckBox)
                {
                    newFeature = new ChangeFeatureStructure();
                    newFeature.SystemId = (SystemName)spec.Parameters[index].SystemNameId;
                    bool value;
                    if (spec.Parameters[index].Value > 0)
                    {
                        value = true;
                    }
                    else
                    {
                        value = false;
                    }
                    newFeature.NewFeature =value;
                    newFeature.OldFeature = value;
                    newFeature.TargetFeature = value;
                    newFeature.DepndancyId = spec.Parameters[index].DependencyId;
                    FeatureCollection.Add(newFeature);
                }

                // The parameter is copied field by field, so the unit conversion below changes
                // only the copy and never the spec's own Value.
                parameter = new TemplateStructure();
                parameter.SystemNameId = spec.Parameters[index].SystemNameId;
                parameter.EcmSystemName = spec.Parameters[index].EcmSystemName;
                parameter.Value = spec.Parameters[index].Value;
                parameter.UiType = spec.Parameters[index].UiType;
                parameter.UnitId = spec.Parameters[index].UnitId;
                parameter.UnitText = spec.Parameters[index].UnitText;
                parameter.Precision = spec.Parameters[index].Precision;
                parameter.AllowTransfer = spec.Parameters[index].AllowTransfer;
                parameter.IsTransferrable = spec.Parameters[index].IsTransferrable;
                parameter.DependencyId = spec.Parameters[index].DependencyId;

                TemplateStructure parameterTemplate = templateStructureList[0];
                foreach (TemplateStructure parameterTempTemplate in templateStructureList)
                {
                    // The first template entry with a matching EcmSystemName adds the copy and
                    // breaks the loop, so each spec parameter adds at most one entry. Two spec
                    // parameters with the same SystemNameId make Dictionary.Add throw
                    // ArgumentException, which this method does not catch.
                    if (parameterTempTemplate.EcmSystemName == parameter.EcmSystemName)
                    {
                        if (parameter.UiType == UiTypes.TextBox)
                        {
                            // Text-box values are converted from English to metric when English
                            // display is on and the ECM id equals Cm850EcmId. They are converted
                            // from metric to English when metric display is on and the ECM id is
                            // anything else. In every other case the value stays as the spec gives
                            // it.
                            if (ReportManager.Instance.DisplayEnglishUnits == true && EcmManager.Instance.DeviceInfo.EcmId == Cm850EcmId)
                            {
                                parameter.Value = UnitConversionManager.Instance.ConvertFromEnglishToMetric(parameter.UnitId, parameter.Value).Value;
                            }
                            else if (ReportManager.Instance.DisplayMetricUnits == true && EcmManager.Instance.DeviceInfo.EcmId != Cm850EcmId)
                            {
                                parameter.Value = UnitConversionManager.Instance.ConvertFromMetricToEnglish(parameter.UnitId, parameter.Value).Value;
                            }
                        }

                        updatedparameterCollection.Add(parameter.SystemNameId, parameter);
                        break;
                    }
                }
            }

            // Only ECM feature records with nonzero Operations are reported. The target starts at
            // the old value, so a record that is not transferrable shows no change.
            for (index = 0; index < EcmManager.Instance.LibraryInterface.FeatureData.Count; index++)
            {
                feature = EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(index);
                if (feature.Operations !=0)
                {
                    newFeature = new ChangeFeatureStructure();
                    newFeature.SystemId = feature.SystemNameId;
                    newFeature.NewFeature = feature.NewValue;
                    newFeature.OldFeature = feature.OldValue;
                    newFeature.TargetFeature = feature.OldValue;
                    newFeature.ErrorMessage = feature.ErrorMessage;
                    // The dependency comes from the spec map, or 0 when the id has no entry.
                    if (updatedparameterCollection.ContainsKey(((int)feature.SystemNameId)))
                    {
                        newFeature.DepndancyId = updatedparameterCollection[((int)feature.SystemNameId)].DependencyId;
                    }
                    else
                    {
                        newFeature.DepndancyId = 0;
                    }
                    // Indexing the map throws KeyNotFoundException for an id with no entry, and
                    // the catch then drops the record. Only features present in the map reach
                    // FeatureCollection, so the 0 dependency set above is never kept.
                    try
                    {
                        // A transferrable spec value sets the target to true only when it is
                        // exactly 1. Any other value, even 2, gives false, unlike the check-box
                        // rule above.
                        if (updatedparameterCollection[((int)feature.SystemNameId)].IsTransferrable)
                        {
                            newValue = updatedparameterCollection[((int)feature.SystemNameId)].Value;
                            newFeature.TargetFeature = (newValue == 1 ? true : false);
                        }
						
						//HotFix -allow all features in target device
                        if (!(spec.SpecInfo.HotSpec) || (updatedparameterCollection[((int)feature.SystemNameId)].AllowTransfer))
                        {
                            // Reached for every mapped record of a non-hot spec, and for a hot
                            // spec only when its parameter has AllowTransfer.
                            FeatureCollection.Add(newFeature);
                        }
                    }
                    catch (Exception)
                    {
                        //do nothing
                    }
                }
            }

            // Trim records follow the same rules as features: they need nonzero Operations, the
            // target defaults to the old value, and a failed map lookup skips the record.
            for (index = 0; index < EcmManager.Instance.LibraryInterface.TrimData.Count; index++)
            {
                trim = EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(index);
                if (trim.Operations !=0)
                {
                    newTrim = new ChangeTrimStructure();
                    newTrim.SystemId = trim.SystemNameId;
                    newTrim.NewTrim = trim.NewValue;
                    newTrim.OldTrim = trim.OldValue;
                    newTrim.TargetTrim = trim.OldValue;
                    newTrim.ErrorMessage = trim.ErrorMessage;

                    if (updatedparameterCollection.ContainsKey(((int)newTrim.SystemId)))
                    {
                        newTrim.DepndancyId = updatedparameterCollection[((int)trim.SystemNameId)].DependencyId;
                    }
                    else
                    {
                        newTrim.DepndancyId = 0;
                    }
                    try
                    {
                        // A transferrable spec value becomes the target trim unchanged, so 62.4
                        // stays 62.4.
                        if (updatedparameterCollection[((int)trim.SystemNameId)].IsTransferrable)
                        {
                            newValue = updatedparameterCollection[((int)trim.SystemNameId)].Value;
                            newTrim.TargetTrim = newValue;
                        }
					// For DerateRpmOffsetTrim and VehicleSpeedLimit, the target is then replaced
					// by the value rounded with Convert.ToInt32, which rounds halves to even: 62.4
					// gives 62, 62.5 gives 62, and 63.5 gives 64.
					if (trim.SystemNameId == SystemName.DerateRpmOffsetTrim)
                        {
                            if (updatedparameterCollection[((int)trim.SystemNameId)].IsTransferrable)
                            {
                                newValue = Convert.ToInt32(updatedparameterCollection[((int)trim.SystemNameId)].Value);
                                newTrim.TargetTrim = newValue;
                            }
                        }
                        else if (trim.SystemNameId == SystemName.VehicleSpeedLimit)
                        {
                            if (updatedparameterCollection[((int)trim.SystemNameId)].IsTransferrable)
                            {
                                newValue = Convert.ToInt32(updatedparameterCollection[((int)trim.SystemNameId)].Value);
                                newTrim.TargetTrim = newValue;
                            }
                        }
						
						//HotFix -allow all trims in target device
                        if (!(spec.SpecInfo.HotSpec) || (updatedparameterCollection[((int)trim.SystemNameId)].AllowTransfer))
                            TrimCollection.Add(newTrim);
                    }
                    catch (Exception)
                    {
                        //do nothing
                    }
                }
            }

            // Device information is taken from the ECM after the lists are filled and overwrites
            // any earlier value.
            DeviceInformation = EcmManager.Instance.DeviceInfo;
            // The password list is rebuilt on each call with two entries, master first and reset
            // second, and their NewFeature values mirror the flags set by
            // CheckifNewPasswordAreMatchingWithExisting.
            m_PasswordCollection = new Collection<ChangeFeatureStructure>();
            newFeature = new ChangeFeatureStructure();
            newFeature.SystemId = SystemName.NewMasterPassword;
            if (m_IsMasterPasswordNew)
            {
                newFeature.NewFeature = true;
            }
            else
            {
                newFeature.NewFeature = false;
            }
            m_PasswordCollection.Add(newFeature);
            newFeature = new ChangeFeatureStructure();
            newFeature.SystemId = SystemName.NewResetPassword;
            if (m_IsResetPasswordNew)
            {
                newFeature.NewFeature = true;
            }
            else
            {
                newFeature.NewFeature = false;
            }

            m_PasswordCollection.Add(newFeature);
        }

    }
}
