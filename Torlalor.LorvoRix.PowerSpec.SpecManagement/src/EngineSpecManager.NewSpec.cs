/*
 * Builds new feature specifications from an engine profile and answers lookups against the
 * program-data database. Both CreateNewSpecTemplate overloads call CreateNewSpec. CreateNewSpec
 * indexes the profile answers by question id, derives flags for DEE, smart advantage, advantage
 * shaft, SP2017 and the PCC condition, and loads the template parameters. For direct engine edits
 * it overwrites some selections with ECM trim data, then loads default values and passes
 * everything to AddTemplateParametersAndDefaultValuesToSpec, which filters and marks each
 * parameter with ShouldExcludeParameter. GetShortDescription, GetTorquePeakRPM and
 * EvaluateCondition are separate lookups that log failures instead of throwing.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Text;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using MultilingualFramework.ViewModels;

#endregion

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    #region EngineSpecManager

    public partial class EngineSpecManager : ISpecManager, System.ComponentModel.INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Initializes an instance of the EngineSpecManager
        /// </summary>
        public EngineSpecManager()
        {
            // The collection is created once per manager, and SpecCollection hands out this same
            // instance, so views bound to it see later additions and removals.
            this.m_SpecList = new System.Collections.ObjectModel.ObservableCollection<SpecInformation>();
            m_SecurityService = new SecurityService();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the resource manager for the spec engine.
        /// </summary>
        public System.Resources.ResourceManager ResourceFile
        {
            get
            {
                if (m_ResourceManager == null)
                {
                    // The base name selects the SpecResources table embedded in the assembly that
                    // contains this code.
                    m_ResourceManager = new System.Resources.ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources",
                        System.Reflection.Assembly.GetExecutingAssembly());
                }
                // After the first call the cached manager is returned, so every caller shares one
                // instance.
                return m_ResourceManager;
            }
        }

        /// <summary>
        /// Get a list of spec names.
        /// </summary>
        public ObservableCollection<SpecInformation> SpecCollection
        {
            get
            {
                // Returns the live collection, not a copy, so a caller that adds or removes items
                // changes the manager's own list.
                return this.m_SpecList;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determine which short description should be shown based on the language and feature that is passed into it
        /// </summary>
        /// <param name="featureName">The feature whose description is requested.</param>
        /// <param name="language">The language of the description.</param>
        /// <param name="readMore">The "read more" text.</param>
        /// <param name="noInternet">The "no internet" text.</param>
        /// <param name="shortDesc">The short description of the feature.</param>
        /// <returns>Returns "" if the description was read successfully; otherwise error message is returned.</returns>
        public string GetShortDescription(string featureName, string language, out string readMore, out string noInternet, out FeatureDescription shortDesc)
        {
            // All out values are set before the try, so they are defined even when the method
            // returns the error message early. In that case shortDesc stays null if the failure
            // happens before it is first assigned.
            readMore = "";
            noInternet = "";
            shortDesc = null;
            string featureID = "";
            string featureDescription = "";
            string featureLink = "";
            string queryColumns = "";
            string descriptionColumn = "";

            try
            {
                // Column names come from the language argument, so it must match a column prefix
                // in Short_Feature_Descriptions. An unknown language makes the query throw, and
                // the method returns the error message with readMore and noInternet still empty.
                queryColumns = language + "_Name";
                SqlCeCommand cmd = new SqlCeCommand("SELECT " + queryColumns + " FROM " +
                                                            "Short_Feature_Descriptions WHERE Feature_ID = 'Read_More'",
                                                            SpecManager.Instance.DatabaseConnection_Program_Data);
                SqlCeResultSet queryResult = cmd.ExecuteResultSet(new ResultSetOptions());
                if (queryResult != null)
                {
                    // If several rows match, the last row's value wins; with no matching row
                    // readMore stays empty.
                    while (queryResult.Read())
                    {
                        readMore = queryResult.GetString(0);
                    }
                }

                // Same pattern as above for the No_Internet row, reusing the name column for the
                // requested language.
                cmd = new SqlCeCommand("SELECT " + queryColumns + " FROM " +
                                                            "Short_Feature_Descriptions WHERE Feature_ID = 'No_Internet'",
                                                            SpecManager.Instance.DatabaseConnection_Program_Data);
                queryResult = cmd.ExecuteResultSet(new ResultSetOptions());
                if (queryResult != null)
                {
                    while (queryResult.Read())
                    {
                        noInternet = queryResult.GetString(0);
                    }
                }

                // Get actual description of the specific feature
                featureID = "";
                featureDescription = "";
                featureLink = "";
                // shortDesc gets an empty description before the feature query, so the caller
                // still receives a non-null object when the query returns no result set.
                shortDesc = new FeatureDescription(featureID, featureDescription, featureLink);
                descriptionColumn = language + "_Description";
                // The column order here is name, description, link; the GetString indexes 0, 1 and
                // 2 below depend on it.
                cmd = new SqlCeCommand("SELECT " + queryColumns + ", " + descriptionColumn + ", Feature_Link FROM " +
                                                            "Short_Feature_Descriptions WHERE Feature_ID = @featureId", SpecManager.Instance.DatabaseConnection_Program_Data);
                // A null feature name is sent as an empty string, so it matches only a row whose
                // Feature_ID is empty.
                cmd.Parameters.AddWithValue("@featureId", featureName ?? "");
                queryResult = cmd.ExecuteResultSet(new ResultSetOptions());
                if (queryResult != null)
                {
                    // With no matching row the three strings stay empty and shortDesc is rebuilt
                    // with empty values; with several rows the last one is kept.
                    while (queryResult.Read())
                    {
                        featureID = queryResult.GetString(0);
                        featureDescription = queryResult.GetString(1);
                        featureLink = queryResult.GetString(2);
                    }
                    shortDesc = new FeatureDescription(featureID, featureDescription, featureLink);
                }
            }
            catch (Exception e)
            {
                // The failure is logged at fatal level and flushed to the log file before the user
                // message is returned.
                LoggingManager.Logger.Log(LoggingLevels.enmFatal, "From GetShortDescription(): getting short description causes an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return "Get short feature description caused an error, please try again.";
            }
            // An empty string is the success signal; callers must compare against "" to tell
            // success from failure.
            return "";
        }

        /// <summary>
        /// Get Torque Peak RPM data from SQL
        /// </summary>
        /// <param name="engineKey">Engine Key</param>
        /// <param name="emissionKey">Emission CAtegory Key</param>
        /// <param name="retCode">Return code</param>
        public List<RPMStruct> GetTorquePeakRPM(string engineKey, string emissionKey, out SpecManagerReturnCode retCode)
        {
            // retCode changes only in the catch, so a null return with Success means the query
            // gave no result set rather than an error.
            retCode = SpecManagerReturnCode.Success;
            try
            {
                // Run query
                SqlCeCommand cmd = new SqlCeCommand("SELECT * FROM GDP_Calculator_RPM Where EngineKey=@engineKey and EmissionKey=@emissionKey",
                                                     SpecManager.Instance.DatabaseConnection_Program_Data);
                // Null keys become empty strings, which only match rows stored with empty keys.
                cmd.Parameters.AddWithValue("@engineKey", engineKey ?? "");
                cmd.Parameters.AddWithValue("@emissionKey", emissionKey ?? "");
                SqlCeResultSet queryResult = cmd.ExecuteResultSet(new ResultSetOptions());

                List<RPMStruct> rpmList = new List<RPMStruct>();
                if (queryResult != null)
                {
                    while (queryResult.Read())
                    {
                        // SELECT * is read by ordinal, so minimum RPM must be the fourth column
                        // and maximum the fifth; both are kept as strings.
                        string MinRPM = queryResult.GetString(3);
                        string MaxRPM = queryResult.GetString(4);
                        rpmList.Add(new RPMStruct(MinRPM, MaxRPM));
                    }
                    // No matching rows gives an empty list, which differs from the null returned
                    // on an error.
                    return rpmList;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.enmFatal, "From GeardownInputStructure:GetPeakTorqueRPM(): Error in fetching RPM list from GDP calculator database, ex= " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                // The specific return code lets a caller tell a failed read from an engine with no
                // RPM rows.
                retCode = SpecManagerReturnCode.GDPCalc_Err_Failed_GetRPMList;
            }
            return null;
        }

        /// <summary>
        /// Evaluate condition
        /// </summary>
        /// <param name="condition">condition</param>
        /// <param name="value">Value</param>
        public bool EvaluateCondition(string condition, int value)
        {            
            try
            {
                // The condition has the form "operator,bound". For example, "<=,1200" with value
                // 1100 splits into "<=" and "1200", the bound becomes 1200, and 1100 <= 1200
                // returns true.
                string[] splitString = condition.Split(',');
                // An empty bound such as "=," returns false without comparing. A condition with no
                // comma throws on the index, is logged, and also returns false.
                if (splitString[1] != "")
                {
                    // A bound that is not an integer makes Convert throw, which is logged and
                    // yields false.
                    int broundValue = Convert.ToInt32(splitString[1]);
                    // Operators are matched exactly, so "<" and "<=" never clash. An operator with
                    // spaces or any other symbol falls through every branch and returns false.
                    if (splitString[0] == "=")
                    {
                        if (value == broundValue)
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                    else if (splitString[0] == "<")
                    {
                        if (value < broundValue)
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                    else if (splitString[0] == ">")
                    {
                        if (value > broundValue)
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                    else if (splitString[0] == "<=")
                    {
                        if (value <= broundValue)
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                    else if (splitString[0] == ">=")
                    {
                        if (value >= broundValue)
                        {
                            return true;
                        }
                        else
                            return false;
                    }

                }
            }
            catch (Exception e)
            {
                // Errors are logged and reported as false, so a caller cannot tell a malformed
                // condition from one that simply fails.
                LoggingManager.Logger.Log(LoggingLevels.enmFatal, "From GeardownInputStructure:EvaluateCondition(): Error run evaluation, ex= " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;   
        }

        /// <summary>
        /// Create the new specTemplate using the powerStudio
        /// </summary>
        /// <returns></returns>
        public FeatureSpec CreateNewSpecTemplate()
        {
            // The profile comes from EngineProfile.GetEngineProfile and the product id is empty,
            // so CreateNewSpec builds a non-DEE spec in English units.
            EngineProfile engineProfile = EngineProfile.GetEngineProfile();
            FeatureSpec spec = CreateNewSpec(engineProfile, "");
            return spec;
        }

        /// <summary>
        /// Create the new specTemplate for the DEE
        /// </summary>
        /// <param name="engineProfile"></param>
        /// <param name="productId"></param>
        /// <returns></returns>
        public FeatureSpec CreateNewSpecTemplate(EngineProfile engineProfile, string productId)
        {
            // A non-empty productId makes CreateNewSpec treat the spec as a DEE spec and enables
            // the ECM-based unit and trim checks.
            return CreateNewSpec(engineProfile, productId);
        }

        /// <summary>
        /// Create the new Spec from the engine profile.
        /// </summary>
        /// <param name="engineProfile"></param>
        /// <param name="productId"></param>
        /// <returns></returns>
        private FeatureSpec CreateNewSpec(EngineProfile engineProfile, string productId)
        {
            // Template parameters keyed by the SystemName string of each parameter; this same key
            // is used for defaults and selections below.
            Dictionary<string, TemplateStructure> suportingDataforParameters = new Dictionary<string, TemplateStructure>();
            Dictionary<QuestionId, Profile> dictTemplateLableToValues = new Dictionary<QuestionId, Profile>();
            Dictionary<string, double> templateWithDefaultValue;
            bool isSmartAdvantage = false;
            bool isISX15Smart = false;
            FeatureSpec spec = new FeatureSpec();
            FeatureSpec newSpec = null;
            spec.SpecInfo = new SpecInformation();

            // Runs outside the try, so a null profile or a duplicate question id throws straight
            // to the caller instead of being logged.
            foreach (Profile p in engineProfile.Profile)
            {
                dictTemplateLableToValues.Add((QuestionId)p.QuestionId, p);
            }

            // Every lookup below indexes dictTemplateLableToValues directly, so a missing ECMType
            // or PCCEditionLevel answer throws, is logged, and the method returns null. For 2013
            // change reports, the AdvantageShaft and PCCEditionLevel answers are relabelled first,
            // so the advantage-shaft check below sees the Sec label.
            try
            {

                // Advantage Difference
                if (engineProfile.IsChangeReportFor_2013)
                {
                    //Change answer for Advantage Shaft
                    dictTemplateLableToValues[QuestionId.AdvantageShaft].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Torlalor.LorvoRix.PowerSpec.ProfileManagement.Selection.Sec);

                    // Change answer for PCC 1.1
                    dictTemplateLableToValues[QuestionId.PCCEditionLevel].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Torlalor.LorvoRix.PowerSpec.ProfileManagement.EmissionType.PCC20132016);
                }

                //Get Engine key
                spec.SpecInfo.EngineId = ProfileManager.ProfileDatabase.GetEngineClass(productId, engineProfile);

                //initialize UOM
                spec.SpecCurrentUnit = FeatureSpecUOM.English;
                // Units default to English; metric is chosen only when a product id is given and
                // the connected ECM reports id 22616.
                if (productId != string.Empty)
                {
                    if (Torlalor.LorvoRix.Common.EcmDataManagement.EcmManager.Instance.DeviceInfo.EcmId == Convert.ToUInt16(22616))
                    {
                        spec.SpecCurrentUnit = FeatureSpecUOM.Metric;
                    }
                }
                //Copy Profile to Spec
                spec.Profile = engineProfile.Profile;

                // m_DEESpec is reassigned on every call, so no flag from an earlier spec carries
                // over. It is read again below and passed down as isForDEE.
                if (!string.IsNullOrEmpty(productId))
                {
                    m_DEESpec = true;
                }
                else
                {
                    m_DEESpec = false;
                }
                // For a DEE spec opened by direct engine edit, smart advantage comes from the ECM
                // calibration; otherwise it comes from the ECMType answer.
                if (m_DEESpec & engineProfile.IsFromDirectEngineEdit)
                {
                    if (EcmManager.Instance.IsSmartAdvantageCal())
                    {
                        isSmartAdvantage = true;
                    }
                    else
                    {
                        isSmartAdvantage = false;
                    }
                }
                else
                {
                    // Labels are compared with localized text, so the stored answer must be in the
                    // current UI language to match any of the four names.
                    if (dictTemplateLableToValues[QuestionId.ECMType].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_ISX15") ||
                        dictTemplateLableToValues[QuestionId.ECMType].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_X15") ||
                        dictTemplateLableToValues[QuestionId.ECMType].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_ISX12") ||
                        dictTemplateLableToValues[QuestionId.ECMType].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_X12"))
                    {
                        isSmartAdvantage = true;
                        // isISX15Smart is set only for the ISX15 and X15 names; the ISX12 and X12
                        // names give smart advantage without it.
                        if (dictTemplateLableToValues[QuestionId.ECMType].EnglishLabel != CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_ISX12") &&
                            dictTemplateLableToValues[QuestionId.ECMType].EnglishLabel != CommonViewModel.GetLocalizedContent("Profile_SmartAdvantage_X12"))
                        {
                            isISX15Smart = true;
                        }
                    }
                    else
                    {
                        isSmartAdvantage = false;
                    }
                }

                // True only when the AdvantageShaft question exists and is answered with the
                // localized Sec label; a missing question leaves it false.
                bool isAdvantageShaft = false;
                // Advantage Shaft
                if (dictTemplateLableToValues.ContainsKey(QuestionId.AdvantageShaft))
                {
                    if (dictTemplateLableToValues[QuestionId.AdvantageShaft].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + Torlalor.LorvoRix.PowerSpec.ProfileManagement.Selection.Sec))
                    {
                        isAdvantageShaft = true;
                    }
                }

                // Uses the same localized Sec label, but on the SP2017 question.
                bool isSP2017 = false;
                // Advantage Difference
                if (dictTemplateLableToValues.ContainsKey(QuestionId.SP2017))
                {
                    if (dictTemplateLableToValues[QuestionId.SP2017].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + Torlalor.LorvoRix.PowerSpec.ProfileManagement.Selection.Sec))
                    {
                        isSP2017 = true;
                    }
                }

                // The engine class is refined with the product id first, because the template is
                // chosen from the refined class.
                spec.SpecInfo.EngineId = GetSpecEngineClass(spec.SpecInfo.EngineId, productId);
                EmissionType emiCat = (EmissionType)dictTemplateLableToValues[QuestionId.PCCEditionLevel].EnglishValue;
                string template = GetSpecTemplate(spec.SpecInfo.EngineId, productId);
                Dictionary<SystemName, AdeptMatrix> adeptData = null;
                // Starts true; a DEE spec can clear it through two ECM feature checks, and a
                // non-DEE PCC2017 spec takes it from ShouldExcludeParameter2021.
                bool isForPCCCondition = true;
                if (emiCat == EmissionType.PCC2013 || emiCat == EmissionType.PCC2017)
                {
                    // IsSmartTorqueCal lives on the shared SpecManager instance and is only ever
                    // set to true here, never reset, so it stays set for later specs.
                    if (SpecManager.Instance.IsFromDEE)
                    {
                        if (EcmManager.Instance.LibraryInterface.IsTisSupported(6290) || EcmManager.Instance.LibraryInterface.IsTisSupported(6184))
                        {
                            isForPCCCondition = false;
                        }
                        if (EcmManager.Instance.LibraryInterface.IsTisSupported(5478) || EcmManager.Instance.LibraryInterface.IsTisSupported(5480))
                        {
                            SpecManager.Instance.IsSmartTorqueCal = true;
                        }
                    }
                    else if (emiCat == EmissionType.PCC2017)
                    {
                        // adeptData is loaded only on this branch; on every other path it stays
                        // null when passed on.
                        adeptData = GetAdeptMatrixData();
                        isForPCCCondition = ShouldExcludeParameter2021(engineProfile, adeptData, SystemName.PCCCM2350Download);
                        // Outside report mode, smart torque is enabled when the ECM type contains
                        // one of the three words and the gearbox label contains one of the two
                        // words.
                        if (SpecManager.Instance.IsFromReport == false)
                        {
                            if (dictTemplateLableToValues[QuestionId.ECMType].EnglishLabel.Contains("Efficiency")
                                || dictTemplateLableToValues[QuestionId.ECMType].EnglishLabel.Contains("Productivity")
                                || dictTemplateLableToValues[QuestionId.ECMType].EnglishLabel.Contains("X12")
                                )
                            {
                                if (dictTemplateLableToValues[QuestionId.GearboxType].EnglishLabel.Contains("Endurant")
                                    || dictTemplateLableToValues[QuestionId.GearboxType].EnglishLabel.Contains("AMT"))
                                    SpecManager.Instance.IsSmartTorqueCal = true;
                            }
                        }
                    }
                }

                // isForPCCCondition, the emission type and the indexed answers decide which
                // template rows come back.
                suportingDataforParameters = GetParametersForTemplate(template, false, isForPCCCondition, emiCat, 
                    dictTemplateLableToValues, m_DEESpec);
                // For direct engine edits, selections come from the ECM trim table instead of the
                // template. Direct indexing means a key missing from the template throws and the
                // spec comes back null.
                if (m_DEESpec & engineProfile.IsFromDirectEngineEdit)
                {
                    // For DEE spec usage, get the selections from the trim table.
                    if (isAdvantageShaft)
                    {
                        if (EcmManager.Instance.LibraryInterface.IsTisSupported(5730))
                        {
                            suportingDataforParameters[SystemName.PccLimitingTorque.ToString()].Selections = EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.PccLimitingTorque).Selection;
                        }
                        if (EcmManager.Instance.LibraryInterface.IsTisSupported(5652) || EcmManager.Instance.LibraryInterface.IsTisSupported(6156))
                        {
                            suportingDataforParameters[SystemName.OpSpdLim.ToString()].Selections = EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.OpSpdLim).Selection;
                        }
                    }

                    if (isSP2017 && EcmManager.Instance.LibraryInterface.IsTisSupported(5651))
                    {
                        suportingDataforParameters[SystemName.SmartTorque.ToString()].Selections = EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.SmartTorque).Selection;
                    }

                    // Unlike the entries above, ECMFamilyName is overwritten only when the
                    // template has that key and the ECM supports the feature.
                    bool isSP2017Exist = suportingDataforParameters.Keys.Contains(SystemName.ECMFamilyName.ToString());
                    bool isSP17TisSupported=true;
                    if (EcmManager.Instance.LibraryInterface != null)
                    {
                        isSP17TisSupported = EcmManager.Instance.LibraryInterface.IsTisSupported(6196);
                        if (isSP2017Exist && isSP17TisSupported)
                            suportingDataforParameters[SystemName.ECMFamilyName.ToString()].Selections = EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.ECMFamilyName).Selection;
                    }
                }

                // Defaults are keyed by the same parameter strings; the next step uses presence in
                // this dictionary to decide which parameters enter the spec.
                templateWithDefaultValue = GetEngineDefaultValues(spec, engineProfile.EngineType, m_DEESpec);

                // isAdvantageShaft is passed as isForAdept and isSP2017 as isForPCC, and report
                // mode is off for new specs.
                newSpec = AddTemplateParametersAndDefaultValuesToSpec(templateWithDefaultValue, suportingDataforParameters, spec, isAdvantageShaft, adeptData, isSmartAdvantage, isISX15Smart, isSP2017, false, m_DEESpec);

            }
            catch (Exception e)
            {
                // Any failure after indexing is logged, and newSpec stays null.
                LoggingManager.Logger.Log(LoggingLevels.enmFatal, "CreateNewSpec(EngineProfile engineProfile, string productId) got exception:" + e.Message + e.StackTrace);
            }
            // Null tells the caller that creating the spec failed.
            return newSpec;
        }

        /// <summary>
        /// Add template parameters and default values to the spec.
        /// </summary>
        /// <param name="templateWithDefaultValue"></param>
        /// <param name="suportingDataforParameters"></param>
        /// <param name="spec"></param>
        /// <param name="isForAdept"></param>
        /// <param name="adeptData"></param>
        /// <param name="isSmartAdvantage"></param>
        /// <param name="isISX15Smart"></param>
        /// <param name="isForPCC"></param>
        /// <param name="isForReport"></param>
        /// <param name="isForDEE"></param>
        /// <returns></returns>
        private FeatureSpec AddTemplateParametersAndDefaultValuesToSpec(Dictionary<string, double> templateWithDefaultValue,
            Dictionary<string, TemplateStructure> suportingDataforParameters, FeatureSpec spec, bool isForAdept,
            Dictionary<SystemName, AdeptMatrix> adeptData, bool isSmartAdvantage, bool isISX15Smart, bool isForPCC,
            bool isForReport, bool isForDEE)
        {
            TemplateStructure param;
            double val;
            Dictionary<string, TemplateStructure> tempParameters = new Dictionary<string, TemplateStructure>();
            // The list is replaced, so any parameters already on the spec are dropped before the
            // template is applied.
            spec.Parameters = new List<TemplateStructure>();
            bool isECMDefinition = false;
            EmissionType emType = EmissionType.None;
            // The engine type comes from the label of the first profile answer, so an empty
            // profile throws here.
            EngineType engType = EngineProfile.GetEngineType(spec.Profile[0].EnglishLabel);
            // If an answer appears more than once, the last one sets the emission type or the
            // ECM-definition flag.
            foreach (Profile p in spec.Profile)
            {
                if (p.QuestionId == (int)QuestionId.PCCEditionLevel)
                {
                    emType = (EmissionType)p.EnglishValue;
                }
                if (p.QuestionId == (int)QuestionId.SpecifyECMDefinition)
                {
                    // Compared with the literal "Yes", not with localized text.
                    isECMDefinition = p.EnglishLabel == "Yes" ? true : false;
                }
            }
            // A freshly loaded profile, not spec.Profile, is what the 2021 exclusion check
            // receives.
            EngineProfile tempEngineProfile = EngineProfile.GetEngineProfile();
            // Holds the SmartRatioTorque parameter so that excluding AdvanSpeed can remove it.
            // This works only if SmartRatioTorque is enumerated first; otherwise Remove is given
            // null and removes nothing.
            TemplateStructure smartRatio = null;
            foreach (string keyword in suportingDataforParameters.Keys)
            {
                // A key enters this branch if it has a default value or its name contains one of
                // the three words. Other keys can be added only in report mode.
                if(templateWithDefaultValue.ContainsKey(keyword) || keyword.Contains("Password") || keyword.Contains("Presentation") ||
                    keyword.Contains("Configure_Smart_Acceleration"))
                {
                    param = new TemplateStructure();
                    // The key comes from the dictionary's own Keys, so this lookup always finds a
                    // parameter.
                    suportingDataforParameters.TryGetValue(keyword, out param);
                    if (param.SystemNameId == (int)SystemName.SmartRatioTorque)
                    {
                        smartRatio = param;
                    }
                    // When there is no default, TryGetValue leaves val at 0, so password and
                    // presentation entries keep their template Value and pass the -9999 check.
                    val = 0;
                    if (templateWithDefaultValue.TryGetValue(keyword, out val))
                    {
                        param.Value = val;
                    }
                    // Smart acceleration is kept only for the engine types listed in the second
                    // check; every other engine skips the parameter.
                    if (keyword.Contains("Configure_Smart_Acceleration"))
                    {
                        if (engType == EngineType.QSBCM8514_60 && emType != EmissionType.PCC20132016)
                        {
                            continue;
                        }
                        // RLDS, Update SPEC to include +-25 and above platforms.
                        if (engType != EngineType.X15Clean500EA &&
                            engType != EngineType.X11Bar450E &&
                            engType != EngineType.X15Bar500E &&
                            engType != EngineType.X15Bar500G &&
                            engType != EngineType.X12Clean400E &&
                            engType != EngineType.X12Bar450E &&
                            engType != EngineType.QSLCM8562 &&
                            engType != EngineType.QSLCM8563 &&
                            engType != EngineType.QSL9450E9
                            )
                        {
                            continue;
                        }
                    }

                    // A default of -9999 drops the parameter. For example, a default of 2.7
                    // truncates to 2, differs from -9999, and the parameter goes on to filtering.
                    if ((int)val != Convert.ToInt32("-9999"))
                    {
                        // Exclude 2021 Advanced Parameters
                        if (emType == EmissionType.PCC2017 && isForDEE == false && ShouldExcludeParameter2021(tempEngineProfile, adeptData, param.EcmSystemName))
                        {
                            // A parameter excluded by the 2021 rules is never added; excluding
                            // AdvanSpeed also removes an already added SmartRatioTorque.
                            if (param.SystemNameId == (int)SystemName.AdvanSpeed)
                            {
                                spec.Parameters.Remove(smartRatio);
                            }
                        }
                        else if ((emType == EmissionType.PCC2017 || !ShouldExcludeParameter(isSmartAdvantage, isForAdept, param, engType)) &&
                            (emType == EmissionType.PCC2017 || isForPCC || (int)param.EcmSystemName != (int)SystemName.SmartTorque &&
                            (int)param.EcmSystemName != (int)SystemName.SmartLimiter && (int)param.EcmSystemName != (int)SystemName.VarableGain) &&
                            !((int)param.EcmSystemName == (int)SystemName.SmartAccelDerating && (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia ||
                            SpecManager.Instance.MarketSetting == MarketingSetting.South_Africa || SpecManager.Instance.MarketSetting == MarketingSetting.Mexico)) &&
                            (param.UiType != UiTypes.Presentation_Feature || param.SystemNameId == (int)SystemName.PresentationElectricBrake ||
                            param.SystemNameId == (int)SystemName.PresentationAuxiliaryBrake || param.SystemNameId == (int)SystemName.Presentation48V))
                        {
                            // Reached when PCC2017 applies or ShouldExcludeParameter keeps the
                            // parameter. SmartTorque, SmartLimiter and VarableGain also need
                            // PCC2017 or isForPCC, SmartAccelDerating is dropped in three market
                            // settings, and presentation features pass only for the three listed
                            // ids.
                            if ((int)param.EcmSystemName == (int)SystemName.AdvantageShaftMaxSpeed)
                            {
                                param.ReadOnly = true;
                            }
                            if ((int)param.EcmSystemName == (int)SystemName.CCSCM2350PccMinimumTorqueRPM)
                            {
                                param.ReadOnly = true;
                            }
                            // For spec usage, set Sets Max RPM (Advantage Production) etc as read-only.
                            if (isSmartAdvantage)
                            {
                                // && binds tighter than ||, so PccLimitingTorque becomes read-only
                                // only for Adept, while MaxGov, AdvanMax and MaxDerate always do.
                                if ((int)param.EcmSystemName == (int)SystemName.MaxGov || (int)param.EcmSystemName == (int)SystemName.AdvanMax ||
                                    (int)param.EcmSystemName == (int)SystemName.MaxDerate || (int)param.EcmSystemName == (int)SystemName.PccLimitingTorque && isForAdept)
                                {
                                    param.ReadOnly = true;
                                }

                                // ISX15 only
                                if (isISX15Smart)
                                {
                                    if ((int)param.EcmSystemName == (int)SystemName.GradeBrakeMax || (int)param.EcmSystemName == (int)SystemName.GradeDerateMax ||
                                        (int)param.EcmSystemName == (int)SystemName.GradeBrakeMaxRPM || (int)param.EcmSystemName == (int)SystemName.GradeDerateMaxRPM)
                                    {
                                        param.ReadOnly = true;
                                    }
                                }
                            }
                            // The maximum is raised to 6 only when the value is exactly 6.0, so
                            // that value stays within range.
                            if (param.Value == 6.0 && (int)param.EcmSystemName == (int)SystemName.PowertrainControlType)
                            {
                                param.Maximum = 6.0;
                            }
                            // Advantage Difference
                            if (!(emType == EmissionType.PCC2017) && isForAdept)
                            {
                                if ((int)param.EcmSystemName == (int)SystemName.MaxDerate)
                                {
                                    param.ReadOnly = true;
                                }
                                if ((int)param.EcmSystemName == (int)SystemName.AdvanMax)
                                {
                                    param.ReadOnly = false;
                                }
                            }
                            if (emType == EmissionType.PCC2017 && (int)param.EcmSystemName == (int)SystemName.PccLimitingTorque)
                            {
                                // Display value 4 needs the ECM-definition answer "Yes" and
                                // exactly four selections; any other case shows 0.
                                if (isECMDefinition && param.Selections.Length == 4)
                                {
                                    param.DisplayValue = 4;
                                }
                                else
                                {
                                    param.DisplayValue = 0;
                                }
                            }
                            // Dependencies are checked against the defaults and the parameters
                            // already added, so the key order can decide whether a dependent
                            // parameter gets in.
                            if (IsDependentParamaterAvailable(param, templateWithDefaultValue, tempParameters))
                            {
                                param.IsTransferrable = true;
                                // Parameters are marked transferable except in DEE specs, where
                                // the flag is cleared again.
                                if (isForDEE)
                                {
                                    param.IsTransferrable = false;
                                }
                                spec.Parameters.Add(param);
                                tempParameters.Add(keyword, param);
                            }
                        }
                    }
                }
                else if (isForReport)
                {
                    // In report mode, keys with no default are added only if their feature id is
                    // in the fixed list, except when the ECM system is PccM2Enable.
                    param = new TemplateStructure();
                    suportingDataforParameters.TryGetValue(keyword, out param);
                    if (param.FeatureId == SystemName.SpecName || param.FeatureId == SystemName.SpecPassword
                        || param.FeatureId == SystemName.SpecificationInformationNotes || param.FeatureId == SystemName.EmissionCategory
                        || param.FeatureId == SystemName.GearBoxType || param.FeatureId == SystemName.PartnerEngineModelKey
                        || param.FeatureId == SystemName.Regulatory || param.FeatureId == SystemName.ECMType
                        || param.FeatureId == SystemName.EnginePowerRating || param.FeatureId == SystemName.FuelControlType
                        || param.FeatureId == SystemName.FuelEconomySelector || param.FeatureId == SystemName.Sleep
                        || param.FeatureId == SystemName.WebLink || param.FeatureId == SystemName.IdleShutdownTimer
                        || param.FeatureId == SystemName.LowIdleLimitMinimum || param.FeatureId == SystemName.SPNotes
                        || param.FeatureId == SystemName.HighIdleAdderManual || param.FeatureId == SystemName.HighIdleAdderProduction
                        || param.FeatureId == SystemName.HighIdleAdderManualAChoice || param.FeatureId == SystemName.AdditionalMapping
                        || param.FeatureId == SystemName.CruiseLimitSet || param.FeatureId == SystemName.TorqueEnabled
                        || param.FeatureId == SystemName.ManualandProductionAdvantageQuestionnaire || param.FeatureId == SystemName.ProductionAdvantageQuestionnaire
                        || param.FeatureId == SystemName.AutomaticTransmissionWarmup || param.FeatureId == SystemName.BrakeApplyOver300RPM
                        || param.FeatureId == SystemName.DPFRegenerationHarniss || param.FeatureId == SystemName.ExhaustECUType
                        || param.FeatureId == SystemName.BrakeLightSignalType || param.FeatureId == SystemName.ClutchSlipAutoResPlus
                        || param.FeatureId == SystemName.SpecificationNotes)
                    {
                        if(param.EcmSystemName != SystemName.PccM2Enable)
                            spec.Parameters.Add(param);
                    }
                }
            }
            // Returns the same spec instance it was given, now holding the filtered parameter
            // list.
            return spec;
        }

        /// <summary>
        /// Determines whether the specified paramater should be included or not.
        /// </summary>
        /// <param name="isSmartAdvantage">if set to <c>true</c> if it is smart advatage, otherwise <c>false</c>.</param>
        /// <param name="isForAdept">if set to <c>true</c> if it is for Adept.</param>
        /// <param name="parameter">Profile setting.</param>
        /// <param name="engType">The engine type.</param>
        /// <returns></returns>
        private bool ShouldExcludeParameter(bool isSmartAdvantage, bool isForAdept, TemplateStructure parameter, EngineType engType)
        {
            // Four cases. Smart advantage with Adept drops MaxGov for every engine, and on
            // X15Clean500EA also AdvanMax and the three OpSpdLim parameters. Smart advantage
            // without Adept drops only those four on X15Clean500EA. Adept without smart advantage
            // drops only MaxGov. Neither drops every parameter in the long list below.
            bool exclude = false;
            if (isSmartAdvantage)
            {
                // ISX15: the equivalent condition for the ECM check.
                if (isForAdept)
                {
                    if (EngineType.X15Clean500EA == engType)
                    {
                        if ((int)parameter.EcmSystemName == (int)SystemName.AdvanMax || (int)parameter.EcmSystemName == (int)SystemName.OpSpdLimSet
                            || (int)parameter.EcmSystemName == (int)SystemName.OpSpdLimAdv || (int)parameter.EcmSystemName == (int)SystemName.OpSpdLim)
                        {
                            exclude = true;
                        }
                    }
                    if ((int)parameter.EcmSystemName == (int)SystemName.MaxGov)
                    {
                        exclude = true;
                    }
                }
                else
                {
                    if (EngineType.X15Clean500EA == engType && ((int)parameter.EcmSystemName == (int)SystemName.AdvanMax || (int)parameter.EcmSystemName == (int)SystemName.OpSpdLimSet
                        || (int)parameter.EcmSystemName == (int)SystemName.OpSpdLimAdv || (int)parameter.EcmSystemName == (int)SystemName.OpSpdLim))
                    {
                        exclude = true;
                    }
                }
            }
            else
            {
                if (isForAdept)
                {
                    if ((int)parameter.EcmSystemName == (int)SystemName.MaxGov)
                    {
                        exclude = true;
                    }
                }
                else
                {
                    // For example, a non-smart, non-Adept AdvanSpeed parameter returns true here
                    // and is left out of the spec unless the emission type is PCC2017.
                    if ((int)parameter.EcmSystemName == (int)SystemName.AdvanSpeed || (int)parameter.EcmSystemName == (int)SystemName.MaxDerate
                        || (int)parameter.EcmSystemName == (int)SystemName.PccLimitingTorque || (int)parameter.EcmSystemName == (int)SystemName.AdvanMax
                        || (int)parameter.EcmSystemName == (int)SystemName.OpSpdLimSet || (int)parameter.EcmSystemName == (int)SystemName.OpSpdLimAdv
                        || (int)parameter.EcmSystemName == (int)SystemName.OpSpdLim || (int)parameter.EcmSystemName == (int)SystemName.RPMDown
                        || (int)parameter.EcmSystemName == (int)SystemName.VarableGain || (int)parameter.EcmSystemName == (int)SystemName.SmartLimiter
                        || (int)parameter.EcmSystemName == (int)SystemName.FDkSetPtSettingEntry || (int)parameter.EcmSystemName == (int)SystemName.RPMDownKarbSetEntry
                        || (int)parameter.EcmSystemName == (int)SystemName.URGEnable || (int)parameter.EcmSystemName == (int)SystemName.AlmADKICheck
                        || (int)parameter.EcmSystemName == (int)SystemName.PCCCM2350Download || (int)parameter.EcmSystemName == (int)SystemName.AlmConfigLoadManagement
                        || (int)parameter.EcmSystemName == (int)SystemName.ExhaustOxygenSetPtEntry || (int)parameter.EcmSystemName == (int)SystemName.CCSModeSetEntry
                        || (int)parameter.EcmSystemName == (int)SystemName.CoolingFanModeSetEntry)
                    {
                        exclude = true;
                    }
                }
            }

            // The caller consults this result only when the emission type is not PCC2017.
            return exclude;
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised through NotifyPropertyChanged for bound views.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string prop)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }
        #endregion

    }
    #endregion
}
