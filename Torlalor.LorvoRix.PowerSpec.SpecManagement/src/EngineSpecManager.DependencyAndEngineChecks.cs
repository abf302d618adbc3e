/*
 * Decides which engine-spec parameters are shown or valid, and whether a spec may be sent to the
 * connected controller. Visibility comes from two sources: a per-system matrix of transmission and
 * GPS flags, and each parameter's DependencyId, which points at another parameter by its
 * SystemNameId. EvaluateDependency walks those links recursively, shows or hides children, and
 * clamps a proposed value against linked parameters and the element's own Minimum and Maximum.
 * CheckSupportedEngine builds an id from the device's engine model and product id and tests it
 * against a list chosen by market setting. TransferFeatureSpec fills the shared m_FeatureSpec and
 * m_FeatureDictionary fields before handing control to StartTransfer.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using MultilingualFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{    
    /// <summary>
    /// SpecManagement provides functional methods to support spec related activities.
    /// </summary>
    public partial class EngineSpecManager : ISpecManager, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// To exclude any 2021 Engine parameters
        /// </summary>
        public static bool ShouldExcludeParameter2021(EngineProfile engineProfile, Dictionary<SystemName, AdeptMatrix> adeptDataList, SystemName sysName)
        {
            // Result used when the key is present but no flag rule fires, and also when an
            // exception is caught below.
            bool toDisplay = true;
            // A system name with no matrix row yields false, the same result as a matched
            // transmission flag.
            if (!adeptDataList.Keys.Contains(sysName))
            {
                return false;
            }
            try
            {
                // Dictionary keys are unique, so at most one pass through this loop does any work:
                // the pass whose key equals sysName.
                foreach (var key in adeptDataList.Keys)
                {
                    if (key == sysName)
                    {
                        var adeptMatrix = adeptDataList[key];

                        // With neutral noise mitigation answered "Yes", the transmission flags
                        // always decide, and the GPS flag is never read. The labels are the
                        // localized selection texts, so each is compared with its localized text.
                        if (engineProfile.FullProfileList[QuestionId.Transmission_Has_Neutral_Noise_Mitigation].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_Yes"))
                        {
                            // We are showing/Hiding the parameter based on 'Transmission_Has_Neutral_Noise_Mitigation' as 'Yes'

                            if (engineProfile.FullProfileList[QuestionId.Transmission_Type].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_Manual") && adeptMatrix.Manual == 1)
                            {
                                // Example: the profile's transmission is Manual and the row has
                                // Manual == 1, so false is returned. With Manual == 0, the other
                                // three types are tried, and if none matches, the loop ends and
                                // true is returned.
                                return false;
                            }

                            // Only the column whose localized label equals the profile's
                            // Transmission_Type label can take effect; each type is tested against
                            // its own matrix column.
                            if (engineProfile.FullProfileList[QuestionId.Transmission_Type].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_AMT") && adeptMatrix.AMT == 1)
                            {
                                return false;
                            }

                            if (engineProfile.FullProfileList[QuestionId.Transmission_Type].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_Endurant") && adeptMatrix.Endurant == 1)
                            {
                                return false;
                            }
                            if (engineProfile.FullProfileList[QuestionId.Transmission_Type].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_Automatic") && adeptMatrix.Automatic == 1)
                            {
                                return false;
                            }

                        }
                        else
                        {
                            // Based on ADEPT Matrix Parameter 'GPS' flag decide the Parameter should be shown or not.
                            if (adeptMatrix.GPS == 0)
                            {
                                // With GPS == 0, the same four transmission tests as in the branch
                                // above decide the result.
                                if (engineProfile.FullProfileList[QuestionId.Transmission_Type].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_Manual") && adeptMatrix.Manual == 1)
                                {
                                    return false;
                                }

                                if (engineProfile.FullProfileList[QuestionId.Transmission_Type].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_AMT") && adeptMatrix.AMT == 1)
                                {
                                    return false;
                                }

                                if (engineProfile.FullProfileList[QuestionId.Transmission_Type].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_Endurant") && adeptMatrix.Endurant == 1)
                                {
                                    return false;
                                }

                                if (engineProfile.FullProfileList[QuestionId.Transmission_Type].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_Automatic") && adeptMatrix.Automatic == 1)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // A non-zero GPS flag returns true at once, whatever the
                                // transmission columns hold. Example: GPS == 1 with Manual == 1
                                // and a Manual profile still gives true.
                                return true;
                            }
                        }
                    }
                }
                // Reached when the row exists and no transmission rule returned false.
                return toDisplay;
            }
            catch (Exception ex)
            {
                // Any exception raised while reading the profile or the matrix is logged with its
                // stack trace and flushed to file; the method then falls through to return true.
                LoggingManager.Logger.Log(LoggingLevels.ERROR_LEVEL, "From ShouldExcludeParameter2021(): error while excluding Parameter of 2021: " + ex.Message + ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return toDisplay;
        }


        /// <summary>
        /// This function is to check the parameters whether the dependent parameter present
        /// Added as part of fixing BG-29352
        /// </summary>
        private bool IsDependentParamaterAvailable(TemplateStructure parameter, Dictionary<string, double> templateWithDefaultValue, Dictionary<string, TemplateStructure> temp)
        {

            // DependencyId 0 means the parameter has no parent, so it is always available.
            if (parameter.DependencyId == 0)
            {
                return true;
            }

            var dependancyId = parameter.DependencyId;
            // The numeric id is turned into its SystemName member name, so it can be matched
            // against the string keys of both dictionaries.
            string dependentParameterName = Enum.GetName(typeof(SystemName), dependancyId);

            //This if else block is to fix SmartAccelarayionDown issue
            if ((templateWithDefaultValue.ContainsKey(dependentParameterName))
                || (dependentParameterName.Contains("Password"))
                || (dependentParameterName.Contains("Presentation"))
                || (dependentParameterName.Contains("Configure_Smart_Acceleration")))
            {
                // Names containing Password, Presentation or Configure_Smart_Acceleration pass
                // without any dictionary lookup. Example: a dependent whose name contains Password
                // is accepted even if neither dictionary holds it.
                if ((dependentParameterName.Contains("Password")) || (dependentParameterName.Contains("Presentation")) || (dependentParameterName.Contains("Configure_Smart_Acceleration")))
                {
                    return true;
                }
                else if (temp.ContainsKey(dependentParameterName))
                {
                    // For other names, the dependent must be in templateWithDefaultValue (outer
                    // test) and also in temp; being in only one of them gives false.
                    return true;
                }
                else return false;
            }
            else
            {
                // The name is neither in templateWithDefaultValue nor one of the special
                // substrings, so the parameter counts as unavailable.
                return false;
            }

        }

        /// <summary>
        /// This function will ensure that for any parameter which is fetched from DLL has its dependent id prsent in the template
        /// </summary>
        public static bool IsDependentParamaterAvailable(TemplateStructure parameter, Dictionary<int, TemplateStructure> temp)
        {

            if (parameter.DependencyId == 0)
            {
                //for some spec which we have saved in older version for e.g ISL 800 it has dependency id 0 for new oil change parameter as it is added as hidden parameter in template
                // so showed a null in the value to avoid this return true
                return true;
            }

            var dependancyId = parameter.DependencyId;

            // temp is keyed by SystemNameId, so the dependency id is used directly as the key.
            // Unlike the string-keyed overload, no name-based exceptions apply here.
            if (temp.ContainsKey(dependancyId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Recursively evaluate dependent specs on ui type "Spec", "Payload set point" and "Air Intake Throttle Position"
        /// </summary>
        public string EvaluateDependency(ref FeatureSpec featureSpec, TemplateStructure specElement, ref double newValue)
        {
            // Only on/off style elements take part in the pairing and child-visibility pass.
            // Numeric elements go straight to the limit checks further down.
            if (specElement.UiType == UiTypes.Enable_Disable || specElement.UiType == UiTypes.Presentation_Feature)
            {
                // enableState holds the value of a Cruise_Set_Speed_Mode child met earlier in this
                // loop. It decides how many cruise set-speed children stay visible, so its effect
                // depends on that child preceding them in featureSpec.Parameters.
                double enableState = 0;
                foreach (TemplateStructure spec in featureSpec.Parameters)
                {
                    if (spec.UiType == UiTypes.Enable_Disable || spec.UiType == UiTypes.Presentation_Feature)
                    {
                        // MinSymbol and MaxSymbol on switch-type parameters link two switches.
                        // Example: element A has MaxSymbol equal to B's SystemNameId and B is 0,
                        // so turning A to 1 is refused, newValue goes back to 0 and the message
                        // names A and B.
                        if (specElement.MaxSymbol == spec.SystemNameId &&
                            spec.Value == 0 && newValue == 1)
                        {
                            newValue = spec.Value;
                            // Each refusal writes the blocking switch's current value into
                            // newValue so the caller can restore the control. It returns the
                            // formatted localized message at once, which skips the rest of the
                            // method.
                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblCANNOTBEENABLED"), specElement.DisplayText, spec.DisplayText);
                        }

                        //spec's feature cannot be disabled when high idle feature is enabled
                        if (specElement.MinSymbol == spec.SystemNameId && spec.Value == 1
                            && newValue == 0)
                        {
                            newValue = spec.Value;
                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblCANNOTBEDISABLED"), specElement.DisplayText, spec.DisplayText);
                        }

                        //high idle cannot be enabled when spec feature is disabled
                        if (spec.MinSymbol == specElement.SystemNameId && spec.Value == 0 && newValue == 1)
                        {
                            newValue = spec.Value;
                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblCANNOTBEENABLED"), specElement.DisplayText, spec.DisplayText);
                        }

                        //high idle cannot be diabled when spec feature is enabled
                        if (spec.MaxSymbol == specElement.SystemNameId && spec.Value == 1 && newValue == 0)
                        {
                            // Together, the four tests treat MinSymbol and MaxSymbol as links in
                            // both directions. The linked switch's current value is checked
                            // against the requested 0 to 1 or 1 to 0 change.
                            newValue = spec.Value;
                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblCANNOTBEDISABLED"), specElement.DisplayText, spec.DisplayText);
                        }
                    }

                    //re set show/hide properties of any child parameter
                    if (specElement.SystemNameId == spec.DependencyId)
                    {
                        if (spec.UiType != UiTypes.Presentation_Feature || spec.UiType != UiTypes.Enable_Disable)
                        {
                            //added the below line of code as we need to enable or disbale all the cruise set parameter

                            if (spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Lower_Limit ||
                                spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Upper_Limit ||
                                spec.EcmSystemName == SystemName.Cruise_Set_Speed_Min_Lower_Limit ||
                                spec.EcmSystemName == SystemName.Cruise_Set_Speed_Min_Upper_Limit ||
                                spec.EcmSystemName == SystemName.Cruise_Set_Speed_Step
                                )
                            {
                                // only 1 should be shown if enableState is 1
                                if (enableState == 1 && spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Lower_Limit)
                                {
                                    // Cruise set-speed children form a group: enableState N shows
                                    // the first N of Max_Lower, Max_Upper, Min_Lower, Min_Upper
                                    // and Step, and continue skips the hide at the bottom.
                                    // Example: enableState 3 shows Max_Lower, Max_Upper and
                                    // Min_Lower and hides Min_Upper and Step.
                                    spec.Show = true;
                                    continue;
                                }
                                else if (enableState == 2)//2 parameter should be shown
                                {
                                    if (spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Lower_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Upper_Limit
                                         )
                                    {
                                        spec.Show = true;
                                        continue;//pointing outside no more scope to show
                                    }
                                }
                                else if (enableState == 3)//3 parameter should be shown
                                {
                                    if (spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Lower_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Upper_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Min_Lower_Limit
                                         )
                                    {
                                        spec.Show = true;
                                        continue;
                                    }
                                }
                                else if (enableState == 4)//4 parameter should be shown
                                {
                                    if (spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Lower_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Upper_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Min_Lower_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Min_Upper_Limit
                                         )
                                    {
                                        spec.Show = true;
                                        continue;
                                    }
                                }
                                else if (enableState == 5)//All  parameter should be shown
                                {
                                    if (spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Lower_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Max_Upper_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Min_Lower_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Min_Upper_Limit ||
                                         spec.EcmSystemName == SystemName.Cruise_Set_Speed_Step
                                         )
                                    {
                                        spec.Show = true;
                                        continue;
                                    }
                                }
                                // Reached for a cruise child beyond the current count, or for
                                // every cruise child when enableState is outside 1 to 5, including
                                // 0. This branch ignores newValue.
                                spec.Show = false;
                            }
                            else if (newValue == 1)
                            {
                                // Turning the parent on shows each direct child of this element.
                                spec.Show = true;

                                if (spec.Value == 1)
                                {
                                    if (spec.UiType == UiTypes.Enable_Disable || spec.UiType == UiTypes.Presentation_Feature)
                                    {
                                        // An enabled switch child is evaluated recursively so its
                                        // own children are shown as well. newValue is passed by
                                        // ref, so a refusal inside the call can change it for
                                        // later children; the message the call returns is
                                        // discarded.
                                        EvaluateDependency(ref featureSpec, spec, ref newValue);
                                    }
                                }

                                //the below line is added as we need to enable or disbale all the cruise set parameter
                                if (spec.EcmSystemName == SystemName.Cruise_Set_Speed_Mode)
                                {
                                    // Records the mode child's value for the cruise set-speed
                                    // children met later in this loop.
                                    enableState = spec.Value;
                                }
                            }
                            else
                            {
                                // Turning the parent off hides each direct child. For switch
                                // children it recurses, so the hiding cascades down the dependency
                                // tree with the current newValue.
                                spec.Show = false;

                                //Usecase: spec parameter disabled with its dependent parameter(P) that has Values 0,1.
                                //On disabling spec parameter first enabled dependent parameter(P) group is disabled and group containg Value 0 is made visible.
                                //then parameter P group is disabled and group containg Value 1 is made visible.
                                //flow:EvaluateDependency is being called on on spec parameter and on P..
                                //since EvaluateDependency called on spec parameter then EvaluateDepedency for each parameter that has UiType Enable_Disable or Presentation_Feature is being called.
                                //But on spec parameter disabled,EvaluateDependency of P should not be called as only after povert group Value parameter is visible and hidden.
                                if (spec.UiType == UiTypes.Enable_Disable || spec.UiType == UiTypes.Presentation_Feature)
                                {
                                    EvaluateDependency(ref featureSpec, spec, ref newValue);
                                }
                            }
                        }
                    }
                }
            }

            //check the max and min symbol, if is selected, make sure the new value is less than or equal to the max symbol value
            if (specElement.MinSymbol != 0 || specElement.MaxSymbol != 0)
            {
                // Limit pass: it runs for any element, switch or numeric, that has a MinSymbol or
                // MaxSymbol link. The first violation found returns.
                foreach (TemplateStructure spec in featureSpec.Parameters)
                {
                    if (specElement.MaxSymbol == spec.SystemNameId && specElement.MaxSymbol != 0)
                    {
                        // The upper link is enforced only while the element's own Maximum is at or
                        // above the linked value. Example: linked DisplayValue 60, element
                        // DisplayValue 50, newValue 70 gives newValue 50 and a message citing 60;
                        // with element DisplayValue 65, newValue becomes 60.
                        if (specElement.Maximum >= spec.DisplayValue && newValue > spec.DisplayValue)
                        {
                            //fix on spec7 program reports - toggling values from mandatory to sopecifc causes apply button not to work
                            if (specElement.DisplayValue > spec.DisplayValue)
                                newValue = spec.DisplayValue;
                            else
                                newValue = specElement.DisplayValue;

                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTNOTBEGREATERTHAN"),
                                specElement.DisplayText, spec.DisplayText, spec.DisplayValue);
                        }
                    }
                    if (specElement.MinSymbol == spec.SystemNameId && specElement.MinSymbol != 0)
                    {
                        // The lower link has no Minimum guard. Example: linked DisplayValue 20,
                        // newValue 10, element DisplayValue 30 gives newValue 30; with element
                        // DisplayValue 15, newValue becomes 20.
                        if (newValue < spec.DisplayValue)
                        {
                            //fix on spec7 program reports - toggling values from mandatory to sopecifc causes apply button not to work
                            if (specElement.DisplayValue < spec.DisplayValue)
                                newValue = spec.DisplayValue;
                            else
                                newValue = specElement.DisplayValue;

                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblMUSTNOTBELESSTHAN"),
                                specElement.DisplayText, spec.DisplayText, spec.DisplayValue);
                        }
                    }
                }
            }


            // The element's own range is checked only for non-switch elements. A bound equal to -2
            // is not enforced.
            if (specElement.UiType != UiTypes.Enable_Disable && specElement.UiType != UiTypes.Presentation_Feature)
            {
                // The enum member name is matched as a string, so only Idle_Shutdown_Period gets
                // special reporting.
                string ecmName = specElement.EcmSystemName.ToString();
                switch (ecmName)
                {
                    case "Idle_Shutdown_Period":
                        if (specElement.Maximum < newValue && specElement.Maximum != -2/*TOKEN_TOLERANCE*/)
                        {
                            newValue = specElement.Maximum;
                            // Idle_Shutdown_Period clamps in stored units but reports every bound
                            // divided by 60. Example: Maximum 3600 and newValue 4000 give newValue
                            // 3600, and the message shows 60 as the limit.
                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblUPPERLIMIT"),
                                specElement.DisplayText, (specElement.Minimum / 60.0), (specElement.Maximum / 60.0), (specElement.Maximum / 60.0));
                        }
                        if (specElement.Minimum > newValue && specElement.Minimum != -2/*TOKEN_TOLERANCE*/)
                        {
                            newValue = specElement.Minimum;
                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblLOWERLIMIT"),
                                specElement.DisplayText, (specElement.Minimum / 60.0), (specElement.Maximum / 60.0), (specElement.Minimum / 60.0));
                        }
                        break;
                    default:
                        // Other elements report bounds as stored. Example: Minimum 0, Maximum 100
                        // and newValue 120 give newValue 100, and UPPERLIMIT is formatted with 0,
                        // 100, 100.
                        if (specElement.Maximum < newValue && specElement.Maximum != -2/*TOKEN_TOLERANCE*/)
                        {
                            newValue = specElement.Maximum;
                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblUPPERLIMIT"),
                                specElement.DisplayText, specElement.Minimum, specElement.Maximum, specElement.Maximum);
                        }
                        // The lower bound is tested only after the upper bound passed, so at most
                        // one clamp happens per call.
                        if (specElement.Minimum > newValue && specElement.Minimum != -2/*TOKEN_TOLERANCE*/)
                        {
                            newValue = specElement.Minimum;
                            return string.Format(CommonViewModel.GetLocalizedContent("Spec_EngLblLOWERLIMIT"),
                                specElement.DisplayText, specElement.Minimum, specElement.Maximum, specElement.Minimum);
                        }
                        break;
                }
            }
            // An empty string means the value was accepted; the dependency pass may still have
            // changed child visibility. Callers tell success from refusal by this result.
            return "";
        }

        /// <summary>
        /// Maps gauge numbers 1 to 5 onto the element's five fields; any other number gives -1.
        /// </summary>
        private double GetGaugeValue(GaugeProfileElement element, int gauge)
        {
            switch (gauge)
            {
                case 1: return element.One;
                case 2: return element.Two;
                case 3: return element.Three;
                case 4: return element.Four;
                case 5: return element.Five;
                default: return -1;
            }
        }

        /// <summary>
        /// Check whether the dependent parmeter is enabled or not
        /// </summary>
        public bool IsParentEnabled(Dictionary<int, TemplateStructure> featureDictionary, TemplateStructure child)
        {
            // A child with no dependency counts as enabled.
            if (child.DependencyId == 0)
            {
                return true;
            }
            TemplateStructure parent;
            featureDictionary.TryGetValue(child.DependencyId, out parent);
            // A parent id that is not in the dictionary leaves parent null, and the child counts
            // as enabled.
            if (parent == null)
            {
                return true;
            }
            else
            {
                // A parent value of 0 disables the child. A value of 1 defers to the parent's own
                // parent. Any other value gives false. Example: chain C to B to A with A = 1 and B
                // = 1 gives true; B = 0 gives false.
                if (parent.Value == 0)
                {
                    return false;
                }
                else if (parent.Value == 1)
                {
                    if (IsParentEnabled(featureDictionary, parent)) { return true; }
                    else { return false; }
                }
                return false;
            }
        }

        public Dictionary<string, int> GetExistingSpecTitles()
        {
            // Builds a title-to-id map of the saved specs. The first spec with a given title wins,
            // and later duplicates are skipped.
            Dictionary<string, int> specNames = new Dictionary<string, int>();
            ObservableCollection<SpecInformation> specList = GetSpecListFromDatabase();
            // A null or empty list returns an empty dictionary.
            if (specList != null && specList.Count > 0)
            {
                try
                {
                    for (int i = 0; i < specList.Count; i++)
                    {
                        if (!specNames.ContainsKey(specList[i].Title))
                        {
                            specNames.Add(specList[i].Title, specList[i].SpecId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and flushed, and the dictionary filled so far is
                    // returned.
                    LoggingManager.Logger.Log(LoggingLevels.ERROR_LEVEL, " GetExistingSpecTitles() got exception:" + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                }
            }
            return specNames;
        }

        public FeatureSpec ChangeSpecDataToCurrentUOM(FeatureSpec spec, FeatureSpecUOM uomSetting)
        {
            // Converts every parameter value in place by its UnitId. English as the target
            // converts from metric; any other setting converts from English to metric. The spec's
            // current unit is not read first, so callers must pass a target different from
            // SpecCurrentUnit or the values are converted twice.
            for (int i = 0; i < spec.Parameters.Count; i++)
            {
                ValueUnitStructure returnParam;

                if (uomSetting == FeatureSpecUOM.English)
                {
                    returnParam = UnitConversionManager.Instance.ConvertFromMetricToEnglish(spec.Parameters[i].UnitId, spec.Parameters[i].Value);
                }
                else
                {
                    returnParam = UnitConversionManager.Instance.ConvertFromEnglishToMetric(spec.Parameters[i].UnitId, spec.Parameters[i].Value);
                }

                // Only Value is taken from the conversion result; UnitId stays as it was.
                spec.Parameters[i].Value = returnParam.Value;
            }
            spec.SpecCurrentUnit = uomSetting;

            // Returns the same object it was given, now modified.
            return spec;
        }

        private TransferReturnCode CheckSupportedChinaEngine(string id)
        {
            // Some ids are first rewritten to another engine prefix before the list check.
            // Example: ISD_BBX becomes ISB_BBX.
            if (id == "ISD_BBX")
                id = "ISB_BBX";
            else if (id == "ISL_BFS")
                id = "ISC_BFS";
            else if (id == "ISC_BBW")
                id = "ISL_BBW";
            else if (id == "ISD_BBV")
                id = "ISB_BBV";
            else if (id == "ISD_BDX")
                id = "ISF_BDX";

            // The id is compared with the name of each listed ProductId member; any other id is
            // reported as not supported.
            if ((id == ProductId.BBV.ToString()) ||
                (id == ProductId.BBW.ToString()) ||
                (id == ProductId.BFR.ToString()) ||
                (id == ProductId.BFS.ToString()) ||
                (id == ProductId.BFH.ToString()) ||
                (id == ProductId.BDU.ToString()) ||
                (id == ProductId.BDS.ToString()) ||
                (id == ProductId.BDM.ToString()) ||
                (id == ProductId.BDN.ToString()) ||
                (id == ProductId.BDX.ToString()) ||
                (id == ProductId.BBX.ToString()) ||
                (id == ProductId.BBY.ToString()) ||
                (id == ProductId.BDV.ToString()) ||
                (id == ProductId.BBI.ToString()) ||
                (id == ProductId.BBM.ToString()) ||
                (id == ProductId.BBH.ToString()) ||
                (id == ProductId.BES.ToString()) ||
                (id == ProductId.BAM.ToString()) ||
                (id == ProductId.BCH.ToString()) ||
                (id == ProductId.BGY.ToString()) ||
                (id == ProductId.BIS.ToString()) ||
                (id == ProductId.BHG.ToString()) ||
                (id == ProductId.BIL.ToString()) ||
                (id == ProductId.BIJ.ToString()) ||
                (id == ProductId.BJB.ToString()) ||
                (id == ProductId.BHP.ToString()) ||
                (id == ProductId.BIK.ToString()) ||
                (id == ProductId.BJC.ToString()))
                return TransferReturnCode.Allow_Trasnfer;
            else
                return TransferReturnCode.Engine_Not_Supported;
        }

        private TransferReturnCode CheckSupportedBREngine(string id)
        {
            // The South America market accepts just these two ProductId members.
            if (id == ProductId.BEI.ToString() || id == ProductId.BEH.ToString())
                return TransferReturnCode.Allow_Trasnfer;
            else
                return TransferReturnCode.Engine_Not_Supported;
        }

        //When trying to download spec without calibrating the controller the error message shows Transfer to device rather than Read from device         
        private TransferReturnCode CheckSupportedNAEngine(string id)
        {
            //ISB engine with Chassis application id(17742) needs to be allowed.

            if (EcmManager.Instance.DeviceInfo.EngineModel.Contains("ISB") && (int)EcmManager.Instance.DeviceInfo.ApplicationId == 17742
                || (id == ProductId.APX.ToString()) ||
                (id == ProductId.BAB.ToString()) ||
                (id == ProductId.BAC.ToString()) ||
                (id == ProductId.BAD.ToString()) ||
                (id == ProductId.BAE.ToString()) ||
                (id == ProductId.BAF.ToString()) ||
                (id == ProductId.BAG.ToString()) ||
                (id == ProductId.BAH.ToString()) ||
                (id == ProductId.BBH.ToString()) ||
                (id == ProductId.BBI.ToString()) ||
                (id == ProductId.BBM.ToString()) ||
                (id == ProductId.BBN.ToString()) ||
                (id == ProductId.BBO.ToString()) ||
                (id == ProductId.BBP.ToString()) ||
                (id == ProductId.BBV.ToString()) ||
                (id == ProductId.BBW.ToString()) ||
                (id == ProductId.BBX.ToString()) ||
                (id == ProductId.BBY.ToString()) ||
                (id == ProductId.BBZ.ToString()) ||
                (id == ProductId.BCH.ToString()) ||
                (id == ProductId.BCW.ToString()) ||
                (id == ProductId.BDG.ToString()) ||
                (id == ProductId.BDH.ToString()) ||
                (id == ProductId.BDM.ToString()) ||
                (id == ProductId.BDO.ToString()) ||
                (id == ProductId.BDP.ToString()) ||
                (id == ProductId.BDS.ToString()) ||
                (id == ProductId.BDR.ToString()) ||
                (id == ProductId.BDU.ToString()) ||
                (id == ProductId.BDV.ToString()) ||
                (id == ProductId.BFH.ToString()) ||
                (id == ProductId.BFR.ToString()) ||
                (id == ProductId.BFS.ToString()) ||
                (id == ProductId.BFY.ToString()) ||
                (id == ProductId.BGH.ToString()) ||
                (id == ProductId.BGT.ToString()) ||
                (id == ProductId.BGU.ToString()) ||
                (id == ProductId.BGV.ToString()) ||
                (id == ProductId.BKR.ToString()) ||
                (id == ProductId.BJS.ToString()) ||
                (id == ProductId.BII.ToString()) ||
                (id == ProductId.BHI.ToString()) ||
                (id == ProductId.BIX.ToString()) ||
                (id == ProductId.BIY.ToString()) ||
                (id == ProductId.BIZ.ToString()) ||
                (id == ProductId.DEL.ToString()) ||
                (id == ProductId.EC2.ToString()) ||
                (id == ProductId.ENF.ToString())
                //Added the below engine and appid 17716
                || (EcmManager.Instance.DeviceInfo.EngineModel.Contains("ISC") && (int)EcmManager.Instance.DeviceInfo.ApplicationId == 17716)
                || (id == ProductId.IS2.ToString())
                || (id == ProductId.NGG.ToString())
                || (id == ProductId.PE1.ToString())
                || (EcmManager.Instance.DeviceInfo.EngineModel.Contains("ISL") && (int)EcmManager.Instance.DeviceInfo.ApplicationId == 17716)
                 || (id == ProductId.PE2.ToString())
                 || (id == ProductId.BLO.ToString())//ISL_BLO_NHC
                 || (id == ProductId.BKK.ToString())//ISL_BKK_NHC
                 || (id == ProductId.BMF.ToString()))
            {
                // The device itself can also qualify, whatever id is passed: an engine model
                // containing ISB with application id 17742, or ISC or ISL with 17716. These read
                // EcmManager device info directly, and && binds tighter than ||, so each
                // model-and-id pair forms its own term.
                return TransferReturnCode.Allow_Trasnfer;
            }
            else
            {
                return TransferReturnCode.Engine_Not_Supported;
            }
        }

        public TransferReturnCode CheckSupportedEngine()
        {
            try
            {
                // Demo mode allows the transfer without reading any device info.
                if (SpecManager.Instance.DemoMode)
                {
                    return TransferReturnCode.Allow_Trasnfer;
                }

                string idString = EcmManager.Instance.DeviceInfo.ProductId;

                //As per customer request we are supporting ISL BGV fot NA, ISL BGU for Azerbaijan
                if (idString == "BGV")
                {
                    idString = ProductId.BGV.ToString();
                }
                else if (idString == "BGU")
                {
                    idString = ProductId.BGU.ToString();
                }
                else if (idString == "NGG")
                {
                    idString = ProductId.NGG.ToString();
                }
                //Adding for support : CCS 731, 1071 across 2019 for the engines : ISB_BIX, ISB_BIY
                else if (idString == "BIX")
                {
                    idString = ProductId.BIX.ToString();
                }
                else if (idString == "BIY")
                {
                    idString = ProductId.BIY.ToString();
                }
                else if (idString == "BKK") //ISL_BKK_NHC
                {
                    idString = ProductId.BKK.ToString();
                }
                else if (idString == "BLO")//ISL_BLO_NHC
                {
                    idString = ProductId.BLO.ToString();
                }
                else
                {
                    // All other ids get the first three characters of the engine model and an
                    // underscore. Example: model ISX15 and id ABC give ISX_ABC. A model shorter
                    // than three characters throws, and the exception is reported as a connection
                    // error.
                    idString = EcmManager.Instance.DeviceInfo.EngineModel.Substring(0, 3) + "_" + idString;
                }

                // East Asia and South America have their own lists; every other market setting
                // uses the NA list.
                if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia)
                {
                    return CheckSupportedChinaEngine(idString);
                }

                if (SpecManager.Instance.MarketSetting == MarketingSetting.South_America)
                {
                    return CheckSupportedBREngine(idString);
                }

                return CheckSupportedNAEngine(idString);
            }
            catch (Exception ex)
            {
                // Any exception is logged without a flush to file and mapped to Connection_Error.
                LoggingManager.Logger.Log(LoggingLevels.ERROR_LEVEL, "From transferSpec: check product id encountered an error: " + ex.Message + ex.StackTrace);
                return TransferReturnCode.Connection_Error;
            }
        }

        /// <summary>
        /// Begin the "Transfer to Device" process, for A-EPT
        /// </summary>
        public string TransferFeatureSpec(int specId, out TransferReturnCode returnCode)
        {
            string title = "";
            FeatureSpec spec = GetSpecFromDatabase(specId, out title);
            // returnCode starts as Invalid_Spec and is replaced only when the spec loads. A failed
            // load returns a fixed English message rather than a localized one.
            returnCode = TransferReturnCode.Invalid_Spec;
            if (spec != null)
            {
                return TransferFeatureSpec(spec, out returnCode);
            }
            return "PowerSpec encountered a problem while access the Spec database. Please try again.";
        }


        /// <summary>
        /// Transfer the spec to device
        /// </summary>
        public string TransferFeatureSpec(FeatureSpec spec, out TransferReturnCode returnCode)
        {
            // Assumed success here; StartTransfer sets the final code through its own out
            // parameter.
            returnCode = TransferReturnCode.Xfer_Success;

            if (spec == null)
            {
                returnCode = TransferReturnCode.Invalid_Spec;
                return GetErrorText(TransferReturnCode.Invalid_Spec);
            }
            // The spec and an id-indexed dictionary are stored in fields, replacing any earlier
            // transfer's. StartTransfer runs after both are set.
            m_FeatureSpec = spec;

            m_FeatureDictionary = new Dictionary<int, TemplateStructure>();
            for (int i = 0; i < m_FeatureSpec.Parameters.Count; i++)
            {
                // Dictionary.Add throws on a repeated SystemNameId, so every parameter in the spec
                // needs a distinct id. The exception is not caught in this method.
                m_FeatureDictionary.Add(m_FeatureSpec.Parameters[i].SystemNameId, m_FeatureSpec.Parameters[i]);
            }
            return StartTransfer(out returnCode);
        }
    }

}
