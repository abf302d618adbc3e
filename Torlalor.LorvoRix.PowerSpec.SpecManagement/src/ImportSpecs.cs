/*
 * Imports spec files into the spec database and checks them before and during import.
 * DeserializeSpecs reads each path, sending files that Is42Spec flags as old through the upgrade
 * manager and the rest through XmlSerializer. In that second path each spec is filtered by market,
 * engine and manufacturer, converted from older layouts and, when older than the running assembly,
 * rebuilt against the current template by UpdateParameterList. Filtered-out specs are recorded in
 * the static lists, which callers must assign before an import because this code only adds to
 * them. Static checks cover a file's CRC, type and version, and CheckAndSaveSpec applies hot-spec
 * PCID and expiry rules and the version limit before saving.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Reflection;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using System.Linq;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec;
using Torlalor.LorvoRix.Common.Licensing;
using Torlalor.LorvoRix.Common.SecurityServices;
using MultilingualFramework.ViewModels;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using SystemName = Torlalor.LorvoRix.Common.EcmDataManagement.SystemName;
using ApplicationType = Torlalor.LorvoRix.PowerSpec.ProfileManagement.ApplicationType;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Instance methods handle deserialization, PCID checks and saving. Static methods hold the
    /// upgrade rules and the pre-import file checks, so callers can use them without an instance.
    /// </summary>
    public class ImportSpecs
    {
        #region Internal Variables
        /// <summary>
        /// Raised through OnSpecImportDone with the message wrapped in ImportEventArgs; nothing
        /// fires when no handler is attached.
        /// </summary>
        public event ImportEventHandler ImportCompleted;
        /// <summary>
        /// the list to store the unimported spec titles due to mkt setting
        /// </summary>
        static private List<string> m_UnImportedSpecTitles;
        /// <summary>
        /// Filled with the upper-cased display engine name of East Asia specs that the current
        /// manufacturer setting does not support. Like the other lists here it is static, shared by
        /// every instance and only ever added to, so a caller must assign it before an import and
        /// replace it between imports.
        /// </summary>
        static private List<string> m_UnImportedSpecEATitles;
        /// <summary>
        /// Filled with titles of US/Canada specs dropped by the smart-engine rules: the two 6.1
        /// builds with four or fewer profile entries, or versions below 6.1 whose application
        /// IsApplicationForSmartEngine does not accept.
        /// </summary>
        static private List<string> m_UnImportedSpecTitlesForSmartEngine;
        /// <summary>
        /// Filled with titles of converted specs whose application StopEfficiencySpec rejects.
        /// </summary>
        static private List<string> m_UnImportedSpecNoneSupports;
        /// <summary>
        /// Filled with the engineName text from IsEngineSupported rather than a bare title, so each
        /// entry already names both the engine type and the spec.
        /// </summary>
        static private List<string> m_UnImportedEngines;
        #endregion

        #region Properties

        /// <summary>
        /// The getter returns the live list, so additions made during an import are visible to
        /// whoever holds it; the setter is how a caller supplies a fresh list.
        /// </summary>
        public static List<string> UnImportedSpecTitles
        {
            get
            {
                return m_UnImportedSpecTitles;
            }
            set { m_UnImportedSpecTitles = value; }
        }

        public static List<string> UnImportedSpecEATitles
        {
            get
            {
                return m_UnImportedSpecEATitles;
            }
            set { m_UnImportedSpecEATitles = value; }
        }
        
        public static List<string> UnImportedSpecTitlesForSmartEngine
        {
            get
            {
                return m_UnImportedSpecTitlesForSmartEngine;
            }
            set { m_UnImportedSpecTitlesForSmartEngine = value; }
        }

        public static List<string> UnImportedSpecNoneSupports
        {
            get
            {
                return m_UnImportedSpecNoneSupports;
            }
            set { m_UnImportedSpecNoneSupports = value; }
        }
        public static List<string> UnImportedSpecEngines
        {
            get
            {
                return m_UnImportedEngines;
            }
            set { m_UnImportedEngines = value; }
        }
        
        #endregion

        #region Private Methods

        private void OnSpecImportDone(string msg)
        {
            if(ImportCompleted != null)
            {
                ImportEventArgs em = new ImportEventArgs(msg);
                ImportCompleted.Invoke(this, em);
            }
        }
        /// <summary>
        /// Runs its checks in a fixed order, hot-spec PCID, hot-spec expiry and version limit, and
        /// only then saves. Each failure throws a specific exception, so the method either returns
        /// true or throws. Expiry is judged against the StartDate read from the file, because
        /// StartDate is overwritten with the current time only after that check.
        /// </summary>
        public bool CheckAndSaveSpec(FeatureSpec spec)
        {
            /// First check and see if the spec is a Hot Spec, if so check and see if the pcid is registered in the field
            if (spec.SpecInfo.HotSpec)
            {
                // QC specs skip the PCID test but still get the expiry test.
                if (!spec.SpecInfo.IsForQC)
                {
                    // PCIDs are stored as one '|'-separated string, so 'A1|B2' becomes two
                    // entries.
                    string[] pcids = spec.SpecInfo.PCID.Split('|');
                    if (!this.IsPcidInSpec(pcids, spec.SpecInfo.Creator))
                        throw new PcidNotRegisterdException();
                }

                /// Now check and see if the spec is expired
                if (this.IsHotSpecExpired(spec.SpecInfo))
                    throw new HotSpecExpiredException(string.Format(CommonViewModel.GetLocalizedContent("Common_MainMsgHotSpecExpired"), spec.SpecInfo.Expiration.ToString(System.Globalization.CultureInfo.CurrentUICulture), spec.SpecInfo.Title));

                /// Due to the GMT -This is done so that when you close spec with a timer on it the code to check for a hot spec will be able to determine a correct start date for when to disable the spec.
                spec.SpecInfo.StartDate = DateTime.Now;
            }

            if (!CheckVersionCompatibility(spec.SpecInfo.SpecVersion))
            {
                throw new UnableToImportNewVersionSpecException(string.Format(CommonViewModel.GetLocalizedContent("Common_MainMsgUnableToImportNewVersionSpec"), spec.SpecInfo.Title, spec.SpecInfo.SpecVersion));
            }

            // Stays -1 unless SaveSpecToDatabase sets it through the ref parameter. It is copied
            // into SpecInfo only after a successful save, so a failed save never leaves a new id
            // on the spec.
            int specId = -1;

            if (!SpecManager.Instance.EngineSpecManager.SaveSpecToDatabase(spec, ref specId))
                throw new SaveSpecToDatabseFailedException();
                        
            /// Set the property that holds the Spec Id for external classes
            spec.SpecInfo.SpecId = specId;
            return true;
        }

        // Upgrade Spec Format to Binary and CRC
        public static FeatureSpec UpdateParameterList(FeatureSpec oldSpec, bool isCreator, out string msg)
        {
            // Rebuilds an older spec against the current template. The profile is pushed into the
            // shared EngineProfile, and rule checks may stop the upgrade by returning null with a
            // message key in msg. Then the template parameters and defaults are loaded and
            // LoadParameterData copies the old values in. A null return means the spec must not be
            // imported; a non-null return may still carry a warning key in msg.
            Dictionary<string, TemplateStructure> parameterList = new Dictionary<string, TemplateStructure>();
            msg = "";

            Dictionary<string, double> parameterDefValues;

            // esm serves the template lookup, the defaults and the parameter loading; a second
            // EngineSpecManager below is used only for the adept matrix.
            EngineSpecManager esm = new EngineSpecManager();

            // Without a valid engine id no template can be chosen, so the spec is treated as
            // corrupted.
            if (oldSpec.SpecInfo.EngineId == EngineClass.Invalid)
                throw new ImportedSpecCorruptedException("Engine Id");

            /// get the template based on the engine id ( note this code is only executed for the spec import mehtod )
            string templateFileName = esm.GetSpecTemplate(oldSpec.SpecInfo.EngineId, "");

            if (String.IsNullOrEmpty(templateFileName))
                throw new ImportedSpecCorruptedException("Couldn't find template");

            FeatureSpec newSpec = new FeatureSpec();
            // If no shared profile exists yet, a default one is created and initialised so that
            // SetEngineProfile below has something to write into.
            EngineProfile profile = EngineProfile.GetEngineProfile();

            if (profile == null)
            {
                EngineProfile.CreateProfile(ProfileType.CREATE_MODE_DEFAULT);
                profile = EngineProfile.GetEngineProfile();
                profile.Profile = ProfileManager.ProfileDatabase.InitProfile(ProfileType.CREATE_MODE_DEFAULT, ref profile);
            }

            newSpec.SpecInfo = oldSpec.SpecInfo;

            // A hot spec keeps its original TimeStamp unless the importing PCID is its creator;
            // with HotSpec true and isCreator false the stamp is unchanged, while every ordinary
            // spec is restamped.
            if (!newSpec.SpecInfo.HotSpec || (newSpec.SpecInfo.HotSpec & isCreator))
                newSpec.SpecInfo.TimeStamp = DateTime.Now;
            newSpec.Profile = oldSpec.Profile;

            // Indexes the profile by QuestionId. Dictionary.Add throws if two entries share a
            // QuestionId, and the indexers below throw KeyNotFoundException when EmissionType or
            // EngineModel is missing.
            Dictionary<QuestionId, Profile> oldDic = new Dictionary<QuestionId, Profile>();
            foreach (Profile p in newSpec.Profile)
            {
                oldDic.Add((QuestionId)p.QuestionId, p);
            }

            // The emission type is read from the incoming profile, before SetEngineProfile, and is
            // reused by every later emission-dependent branch.
            EmissionType emType = (EmissionType)oldDic[QuestionId.EmissionType].EnglishValue;

            //Endurant only check
            if (newSpec.SpecInfo.SpecVersion.Contains("9.0.0"))
            {
                // Only 9.0.0 certified specs for the two listed engine models get the guarded
                // call. There, a failure whose message equals the warning key ends the upgrade
                // with a null result, and any other exception from that call is caught and the
                // upgrade continues. Every other case calls SetEngineProfile unguarded, so its
                // exceptions propagate.
                if (emType == EmissionType.Certified)
                {
                    if (oldDic[QuestionId.EngineModel].EnglishValue == (int)(EngineType.X15_50) || oldDic[QuestionId.EngineModel].EnglishValue == (int)(EngineType.X15_45))
                    {
                        try
                        {
                            profile.SetEngineProfile(newSpec.Profile);
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message == "UISpec_EndurantMessage")
                            {
                                msg = "UISpec_EndurantMessage";
                                return null;
                            }
                        }
                    }
                    else
                    {
                        profile.SetEngineProfile(newSpec.Profile);
                    }
                }
                else
                {
                    profile.SetEngineProfile(newSpec.Profile);
                }
            }
            else
            {
                profile.SetEngineProfile(newSpec.Profile);
            }
            
           

            // Rebuilt from profile.Profile, so the checks and the template lookup from here on see
            // the profile as SetEngineProfile normalised it rather than the raw imported entries.
            oldDic = new Dictionary<QuestionId, Profile>();
            foreach (Profile p in profile.Profile)
            {
                oldDic.Add((QuestionId)p.QuestionId, p);
            }

            //Endurant only check
            if (newSpec.SpecInfo.SpecVersion.Contains("9.0.0"))
            {
                if (emType == EmissionType.Certified)
                {
                    if (oldDic[QuestionId.EngineModel].EnglishValue == (int)(EngineType.X15_50) || oldDic[QuestionId.EngineModel].EnglishValue == (int)(EngineType.X15_45))
                    {
                        // CheckEndurant returns an empty string when the spec passes; any
                        // non-empty key stops the upgrade and is handed back through msg.
                        msg = ImportSpecs.CheckEndurant(profile.EngineType, oldDic);
                        if (msg.Length > 0)
                            return null;
                    }
                }

                // ContainsKey guards only the first lookup, and the label must be the literal
                // English 'No'. Any change made below lands in the normalised profile entries that
                // later feed GetParametersForTemplate.
                if (emType == EmissionType.Certified
                    && oldDic.ContainsKey(QuestionId.AppLumberPressure) && oldDic[QuestionId.AppLumberPressure].EnglishValue == 0
                    && oldDic[QuestionId.AppLumberPressure].EnglishLabel == "No")
                {
                    ///Find out if Smart Compression Brake is checked -> issue warning message
                    Dictionary<SystemName, TemplateStructure> newDic = new Dictionary<SystemName, TemplateStructure>();
                    foreach (TemplateStructure ts in newSpec.Parameters)
                    {
                        // The first parameter wins for each system name, and later duplicates are
                        // ignored.
                        if (!newDic.ContainsKey(ts.EcmSystemName))  //prevent duplicate key 47065
                            newDic.Add(ts.EcmSystemName, ts);
                    }

                    if (newDic.ContainsKey(SystemName.CmprsnBrk_Smart))
                    {
                        //change AppLumberPressure to its original value
                        oldDic[QuestionId.AppLumberPressure].EnglishValue = 1;
                        oldDic[QuestionId.AppLumberPressure].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_No");
                    }
                }
            }

            // For non-certified specs adeptData stays null and ExcludeParameter2021 stays true.
            // Only certified specs decide the exclusion, from the adept matrix and the speed-limit
            // system name.
            Dictionary<SystemName, AdeptMatrix> adeptData = null;
            bool ExcludeParameter2021 = true;
            EngineSpecManager esm2 = new EngineSpecManager();
            if (emType == EmissionType.Certified)
            {
                adeptData = esm2.GetAdeptMatrixData();
                ExcludeParameter2021 = EngineSpecManager.ShouldExcludeParameter2021(profile, adeptData, SystemName.SpdLimitIso);
            }
            

            // Defaults come from the new spec and the normalised engine type. The template list
            // uses the normalised profile dictionary, so the adjustments above affect which
            // parameters are offered.
            parameterDefValues = esm.GetEngineDefaultValues(newSpec, profile.EngineType, true);
            parameterList = esm.GetParametersForTemplate(templateFileName, false, ExcludeParameter2021, emType, oldDic, false);

            // spec0 refers to the same FeatureSpec object as newSpec, so assigning its Profile
            // already updates newSpec, and the later newSpec = spec0 reassigns the same object.
            FeatureSpec spec0= newSpec;

            //version "8.0.0.43" has different rated power values on both template and late implement rule.
            if (new Version(newSpec.SpecInfo.SpecVersion) == new Version("8.0.0.43"))
            {
                if (spec0.SpecInfo.EngineId == EngineClass.X15_Efficiency_EX || spec0.SpecInfo.EngineId == EngineClass.X15_Perfect_Power_EX)
                {
                    spec0.Profile = UpdateEXHorsePower(spec0);
                    newSpec = spec0;
                }
            }

            // The version test reads oldSpec before the new version is stamped below, and only one
            // engine model is checked. CheckSmartTorque2 edits oldSpec.Parameters, which
            // LoadParameterData then reads, so it must run first. Its result replaces msg but
            // never stops the upgrade.
            if (emType == EmissionType.Certified
                && !oldSpec.SpecInfo.SpecVersion.Contains("9.1")
                && oldDic[QuestionId.EngineModel].EnglishValue == (int)(EngineType.X15_50)) ///only x15 50 needs to check smart torque 2 
            {
                msg = ImportSpecs.CheckSmartTorque2(oldDic, ref oldSpec, parameterList);
            }
            
                // Stamping the running assembly's version marks the rebuilt spec as current, so a
                // later import of it skips UpdateParameterList.
                newSpec.SpecInfo.SpecVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Fills newSpec from the old parameter values, the template list and the defaults;
            // isCreator is passed on unchanged.
            esm.LoadParameterData(oldSpec.Parameters, newSpec.SpecInfo, ref newSpec, parameterList, parameterDefValues, profile, isCreator);

            return newSpec;
        }

        public static string CheckEndurant(EngineType engType, Dictionary<QuestionId, Profile> profileDic)
        {
            // Concatenates the localized application labels into one string and tests the prime
            // rating label with Contains. A label equal to the localized mixer text therefore
            // matches, as would any label that is only a substring of the joined text.
            string list = CommonViewModel.GetLocalizedContent("Profile_Dump") + CommonViewModel.GetLocalizedContent("Profile_Mixer") + CommonViewModel.GetLocalizedContent("Profile_Refuse")
                        + CommonViewModel.GetLocalizedContent("Profile_RecreationalVehicle") + CommonViewModel.GetLocalizedContent("Profile_AppLblFireTruck");
            // Only this engine type adds the motor coach label to the list.
            if (engType == EngineType.L10_450)
                list += CommonViewModel.GetLocalizedContent("Profile_AppLblMotorCoach");

            string appType = profileDic[QuestionId.PrimeRating].EnglishLabel;
           
            if (list.Contains(appType))
            {
                // For a listed application only the PrimeMeetsCARB question decides: value 1
                // returns the warning key and any other value passes.
                if (profileDic[QuestionId.PrimeMeetsCARB].EnglishValue == 1)
                    return "UISpec_EndurantMessage";
            }
            else
            {
                // For other applications only this engine model is checked, by parsing the first
                // three characters of the cylinder head label. '505 hp' gives 505 and returns the
                // key, '450' passes, and text that is not a number makes Convert.ToInt16 throw
                // FormatException.
                if (engType == EngineType.X15_50)
                {
                    var fe = profileDic[QuestionId.ProdCylinderHead].EnglishLabel;
                    if (fe.Length > 3)
                        fe = fe.Substring(0, 3);
                    if (Convert.ToInt16(fe) > 500)
                        return "UISpec_EndurantMessage";
                }
            }
            // The empty string means no restriction applies; callers test the length or compare
            // against the key.
            return "";
           
        }

        /// <summary>
        /// Resets the spec's torque control value from 2 to 0 when the current template offers no
        /// smart torque 2 selection, returning the message key then and an empty string otherwise.
        /// Despite the names, oldTorqueControl comes from the template list and newTorqueControl
        /// from the spec being imported.
        /// </summary>
        private static string CheckSmartTorque2(Dictionary<QuestionId, Profile> profileDic, ref FeatureSpec spec, Dictionary<string, TemplateStructure> parameterList)
        {
            string msg = "";

            //check smart torque 2 of all
            TemplateStructure oldTorqueControl, newTorqueControl = null;

            var fe = profileDic[QuestionId.ProdCylinderHead].EnglishLabel;
            if (fe.Length > 3)
                fe = fe.Substring(0, 3);
            Convert.ToInt16(fe);

            /// the Cached list of system names and their parameters
            Dictionary<int, TemplateStructure> temp_smpDict = new Dictionary<int, TemplateStructure>();

            // Scans the spec's parameters up to and including the first torque control entry and
            // records its position. temp_smpDict.Add throws on a repeated SystemNameId before that
            // entry. If no entry is found, newTorqueControl stays null and nothing changes.
            int i = 0, index = 0;
            foreach (TemplateStructure param2 in spec.Parameters)
            {
                temp_smpDict.Add(param2.SystemNameId, param2);

                if (param2.SystemNameId == (int)SystemName.TorqueControl)
                {
                    index = i;
                    newTorqueControl = param2;
                    break;
                }

                i++;
            }
            // The template list is keyed by system name text, so a template lacking this entry
            // makes the indexer throw KeyNotFoundException.
            oldTorqueControl = parameterList[SystemName.TorqueControl.ToString()];

            SelectionFormat[] ss = oldTorqueControl.Selections;

            string labelString = "";
            // Selection text ids are joined into one string and searched with Contains, so the
            // test is whether the localized smart torque 2 text appears anywhere among the
            // template's selections.
            for (int j = 0; j < ss.Length; j++)
            {
                labelString += oldTorqueControl.Selections[j].SelectionTextId;
            }

            if (!labelString.Contains(CommonViewModel.GetLocalizedContent("UISpec_TorqueControlSmartTorque2")) 
                && newTorqueControl != null && newTorqueControl.Value == 2)
            {
                // The reset goes through spec.Parameters, the caller's oldSpec list, so
                // LoadParameterData later copies the value 0.
                spec.Parameters[index].Value = 0;
                msg = "UISpec_SmartTorque2Message";
            }
            return msg;
        }

        public static List<Profile> UpdateEXHorsePower(FeatureSpec spec)
         {
             // Works in place on spec.Profile and returns that same list. Values are picked up in
             // list order, so the model, family and emission entries must precede the cylinder
             // head entry for it to use them. UOM only chooses which label set FindIndex and
             // FindLabel use.
             List<Profile> profile = spec.Profile;
             string appDis = "";
             string HP = "";
             int appType;
             int emission = 0;
             int index, Hindex, i;
             bool isXEngine = false;
             ProfileUOM UOM;
             if (SpecManager.Instance.DisplayEnglishUnits)
                 UOM = ProfileUOM.ENGLISH;
             else
                 UOM = ProfileUOM.METRIC;
             foreach (Profile p in profile)
             {
                 // A model entry with no label, or with the EX model label, is relabelled as the
                 // non-EX model, and its value is reset to that label's index in the current unit
                 // system. isXEngine records whether the old value was the EX engine type.
                 if (p.QuestionId == (int)QuestionId.EngineModel)
                 {
                     if (p.EnglishLabel == null || p.EnglishLabel == "X15 Efficiency EX")
                     {
                         if (p.EnglishLabel == "X15 Efficiency" || p.EnglishValue == (int)EngineType.X15_EFFICIENCY_EX) //original EX EngineType
                             isXEngine = true;
                         p.EnglishLabel = "X15 Efficiency";
                         index = EngineProfile.FindIndex(p, UOM);
                         p.EnglishValue = index;
                     }
                 }
                 // The family label, looked up from the value when missing, selects which
                 // horsepower list is searched below.
                 if (p.QuestionId == (int)QuestionId.EngineFamily)
                 {
                     appDis = p.EnglishLabel;
                     if (appDis == null)
                     {
                         appType = p.EnglishValue;
                         appDis = EngineProfile.FindLabel(p, appType, UOM);
                     }
                 }
                 // The emission value filters the horsepower list searched for the cylinder head
                 // entry.
                 if (p.QuestionId == (int)QuestionId.EmissionType)
                 {
                     string emDis = p.EnglishLabel;
                     emission = p.EnglishValue;
                     if (emDis == null)
                     {
                         emDis = EngineProfile.FindLabel(p, emission, UOM);
                     }
                 }
                 if (p.QuestionId == (int)QuestionId.ProdCylinderHead)
                 {
                     Hindex = p.EnglishValue;
                     // With isXEngine set, old indices are spread out: 0 stays 0, 1 becomes 2 and
                     // 2 becomes 4, and other indices are left as they are.
                     if (isXEngine)
                     {
                         if (Hindex == 0) //2010.01
                             p.EnglishValue = 0;
                         if (Hindex == 1) //2010.02
                             p.EnglishValue = 2;
                         if (Hindex == 2) //2010.03
                             p.EnglishValue = 4;
                     }
                     else
                     {
                         // Otherwise the rating text is the label, or 400, 450 or 500 for indices
                         // 0 to 2 when no label exists. Its position in the horsepower list plus
                         // one becomes the value, and 'EX' is appended to the label. With no
                         // label, index 1 and a list 400, 450, 500, the value becomes 2 and the
                         // label '450EX'. The method returns at the first match.
                         HP = p.EnglishLabel;
                         if (HP == null)
                         {
                             if (Hindex == 0) //2010.01
                                 HP = "400";
                             if (Hindex == 1) //2010.02
                                 HP = "450";
                             if (Hindex == 2) //2010.03
                                 HP = "500";
                         }
                         Hindex = 0;
                         foreach (string hp in GearingProfile.GetHorsePowerList(EngineProfile.GetEngineType(CommonViewModel.GetLocalizedContent("Profile_X15_Efficiency")), appDis, GearingCategory.PROPULSION, (EmissionType)emission))
                         {
                             if (hp == HP.ToString())
                             {
                                 p.EnglishValue = Hindex + 1;
                                 if (p.EnglishLabel == null)
                                     p.EnglishLabel = HP + "EX";
                                 else
                                     p.EnglishLabel = p.EnglishLabel + "EX";
                                 return profile;
                             }
                             Hindex = Hindex + 1;
                         }
                     }
                 }
             }
             return profile;
         }

         /// <summary>
         /// A hot spec counts as expired both after its expiration and before its start date, so a
         /// StartDate one day ahead of the clock also fails.
         /// </summary>
         private bool IsHotSpecExpired(SpecInformation specInfo)
         {
             if (specInfo.Expiration < DateTime.Now || specInfo.StartDate > DateTime.Now)
                 return true;
             return false;
         }

         /// <summary>
         /// Accepts any spec whose version is at or below the running assembly's version;
         /// constructing Version from text that is not a version string throws.
         /// </summary>
         public static bool CheckVersionCompatibility(string ver)
         {
             Version v = new Version(ver);
             Version thisVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
             if (v <= thisVer)
                 return true;

             return false;
         }

         /// <summary>
         /// Returns the specs from all paths in order, with their master and reset passwords
         /// decrypted. msg collects the warning from every 5.0 file that reported one. Any
         /// exception is logged and rethrown with throw, keeping the stack trace, so one bad file
         /// aborts the whole batch and no partial list is returned.
         /// </summary>
         public List<FeatureSpec> DeserializeSpecs(String[] path, String pcid, out string msg)
         {
             List<FeatureSpec> specs = new List<FeatureSpec>();
             msg = "";

             try
             {
                 SpecDB specDb;

                 /// This must be deserialized for each file individually because it's possible that they are of Version 4.2
                 /// which signifies the need to uprade them to A Version 5.0 Spec
                 for (int i = 0; i < path.Length; i++)
                 {
                     // Old-format files go through the upgrade manager and then get the idle timer
                     // correction; only this path gets it, and it runs once per file.
                     if (this.Is42Spec(path[i]))
                     {
                         specDb = this.DeserializeVersion4_2Spec(path[i], pcid);
                         CorrectIdleTimer(specDb);
                     }
                     else
                     {
                         // Per-file messages look like key|Title|. The first is kept whole and
                         // later ones add only the part after their first '|', so 'K|A|' followed
                         // by 'K|B|' gives 'K|A|B|'.
                         string fileMsg;
                         specDb = this.DeserializeVersion5_0Spec(path[i], pcid, out fileMsg);
                         if (fileMsg.Length > 0)
                             msg = (msg.Length == 0) ? fileMsg : msg + fileMsg.Substring(fileMsg.IndexOf('|') + 1);
                     }

                     // Files that produced no records add nothing.
                     if (specDb.GetRecordList().Count != 0)
                     {
                         FeatureSpec[] specsFromFile = specDb.items;
                         String crc = specDb.m_CRC, version = specDb.m_Version;
                         String PSVersion = string.Empty;
                         if (specsFromFile != null && specsFromFile.Length != 0)
                         {
                             for (int j = 0; j < specsFromFile.Length; j++)
                             {
                                 // Null entries are skipped. DeserializeVersion5_0Spec adds a null
                                 // when UpdateParameterList refused a spec, so such specs are
                                 // dropped here.
                                 if (specsFromFile[j] != null)
                                 {
                                     // Each password field is decrypted only when present, so
                                     // empty or missing ones stay as they are.
                                     if (!String.IsNullOrEmpty(specsFromFile[j].SpecInfo.MasterPassword))
                                         specsFromFile[j].SpecInfo.MasterPassword = this.DecryptPassword(specsFromFile[j].SpecInfo.MasterPassword);

                                     if (!String.IsNullOrEmpty(specsFromFile[j].SpecInfo.NewMasterPassword))
                                         specsFromFile[j].SpecInfo.NewMasterPassword = this.DecryptPassword(specsFromFile[j].SpecInfo.NewMasterPassword);

                                     if (!String.IsNullOrEmpty(specsFromFile[j].SpecInfo.NewResetPassword))
                                         specsFromFile[j].SpecInfo.NewResetPassword = this.DecryptPassword(specsFromFile[j].SpecInfo.NewResetPassword);

                                     specs.Add(specsFromFile[j]);
                                 }
                             }
                         }
                     }
                 }

                 return specs;
             }
             catch (Exception ex)
             {
                 LoggingManager.Logger.Log(LoggingLevels.Error, "ImportSpec - DeserializeSpecs() caught exception, exp = " + ex.Message + ex.StackTrace);
                 throw;
             }
         }

         /// <summary>
         /// Multiplies every parameter with SystemNameId 205 by 60 in every spec of the upgraded
         /// database, so 5 becomes 300. A second call would scale again, so it is applied once,
         /// right after the upgrade.
         /// </summary>
         private void CorrectIdleTimer(SpecDB sdb)
         {
             FeatureSpec[] specs = sdb.items;
             for (int i = 0; i < specs.Length; i++)
             {
                 for (int j = 0; j < specs[i].Parameters.Count; j++)
                 {
                     if (specs[i].Parameters[j].SystemNameId == 205)
                     {
                         specs[i].Parameters[j].Value = specs[i].Parameters[j].Value * 60;
                     }
                 }
             }
         }
         /// <summary>
         /// This method will deserialize a version 4.2 spec and return so that the spec can be upgraded
         /// </summary>
         /// <param name="path"></param>
         /// <returns></returns>
         private SpecDB DeserializeVersion4_2Spec(string path, string pcid)
         {
             // The upgrade manager reads the file with the importing PCID and returns a SpecDB in
             // the current layout; failures are logged and rethrown.
             try
             {
                 SpecUpgradeManager specUpgradeManager = new Shared_Code.UpgradeSpec.SpecUpgradeManager();
                 return specUpgradeManager.UpgradeSpec(path, pcid);
             }
             catch (Exception ex)
             {
                 LoggingManager.Logger.Log(LoggingLevels.Error, "Deserialize version 4.x spec caught an exception. exp=" + ex.Message + ex.StackTrace);
                 throw;
             }
         }
         /// <summary>
         /// This method will deserialize a version 5.0 Spec
         /// </summary>
         /// <param name="path"></param>
         /// <returns></returns>
         private SpecDB DeserializeVersion5_0Spec(String path, string pcid, out string msg)
         {
             // Deserializes the file into roughDb and copies accepted specs, upgraded where
             // needed, into finalDb. Each spec passes the filters in order: market match, the
             // US/Canada smart-engine rules, engine support, then East Asia manufacturer support.
             // A rejected spec is recorded in one of the static lists and skipped with continue.
             msg = "";

             Version curSpecVer;
             try
             {
                 FileStream xmlFile1 = new FileStream(path, FileMode.Open, FileAccess.Read);
                 System.Xml.Serialization.XmlSerializer ser1 = new System.Xml.Serialization.XmlSerializer(typeof(SpecDB));
                 SpecDB roughDb = (SpecDB)ser1.Deserialize(xmlFile1);

                 /// final version of specs needs to be serialized
                 SpecDB finalDb = new SpecDB();

                 /// this is the version of the current spec maker
                 Version curVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                 // A file with no items returns an empty SpecDB, which DeserializeSpecs ignores.
                 if (roughDb.items != null && roughDb.items.Length != 0)
                 {
                     for (int i = 0; i < roughDb.items.Length; i++)
                     {
                         /// only check US and Canada, and EA cases
                         FeatureSpec spec = roughDb.items[i];

                         /// Marketing Setting
                         if (string.IsNullOrEmpty(spec.SpecInfo.Market) || spec.SpecInfo.Market.Equals("North_America"))
                         {
                             // Missing or North_America market values are normalised before the
                             // comparison below, so such specs count as US/Canada.
                             spec.SpecInfo.Market = MarketingSetting.US_Canada.ToString();
                         }

                         if (string.IsNullOrEmpty(spec.SpecInfo.Language))
                         {
                             spec.SpecInfo.Language = Languages.EN.ToString();
                         }
                         // Markets are compared as enum text, so a spec from another market is
                         // listed by title and skipped whatever else it contains.
                         if (!spec.SpecInfo.Market.Equals(SpecManager.Instance.MarketSetting.ToString()))
                         {
                             UnImportedSpecTitles.Add(spec.SpecInfo.Title);
                             continue;
                         }
                         if (SpecManager.Instance.MarketSetting == MarketingSetting.US_Canada)
                         {

                             if (spec.SpecInfo.EngineId == EngineClass.X15_Smart_Efficiency)
                             {
                                 // A StartsWith test on the version text: a spec from one of these
                                 // two builds with four or fewer profile entries is dropped.
                                 if (spec.SpecInfo.SpecVersion.ToString().StartsWith("6.1.0.46") || spec.SpecInfo.SpecVersion.ToString().StartsWith("6.1.1.0"))
                                 {
                                     if (spec.Profile.Count <= 4)
                                     {
                                         UnImportedSpecTitlesForSmartEngine.Add(spec.SpecInfo.Title);
                                         continue;
                                     }
                                 }
                             }
                             if ((Convert.ToDouble(spec.SpecInfo.SpecVersion.Substring(0, 3)) < Convert.ToDouble("6.1"))
                                 && !SpecManager.Instance.EngineSpecManager.IsApplicationForSmartEngine(spec.Profile))
                             {
                                 UnImportedSpecTitlesForSmartEngine.Add(spec.SpecInfo.Title);
                                 continue;
                             }
                         }
                         string engName = "";
                         // IsEngineSupported tests only the first profile entry's engine type.
                         if (!ImportSpecs.IsEngineSupported(spec, out engName))
                         {
                             UnImportedSpecEngines.Add(engName);
                             continue;
                         }
                         if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia)
                         {
                             // East Asia filtering depends on the manufacturer setting; a setting
                             // other than the two tested here lets every engine through.
                             if (SpecManager.Instance.EngineManufacturerSetting == EngineManufacturerSetting.LORVATRO)
                             {
                                 if (!IsSuppprtedInLORVATRO(spec.SpecInfo.EngineId.ToString()))
                                 {
                                     UnImportedSpecEATitles.Add(spec.SpecInfo.DispEngNm.ToUpper());
                                     continue;
                                 }
                             }
                             else if (SpecManager.Instance.EngineManufacturerSetting == EngineManufacturerSetting.BFCEC)
                             {
                                 if (!IsSuppprtedInBFCEC(spec.SpecInfo.EngineId.ToString()))
                                 {
                                     UnImportedSpecEATitles.Add(spec.SpecInfo.DispEngNm.ToUpper());
                                     continue;
                                 }
                             }

                         }

                         if (spec.SpecInfo.HotSpec)
                         {
                             String[] hotSpecPcids = spec.SpecInfo.PCID.Split('|');
                             // A multi-PCID hot spec is narrowed to the importing PCID when that
                             // PCID occurs anywhere in the list, the first entry included.
                             if (!(spec.SpecInfo.IsForQC)
                                 && hotSpecPcids.Length > 1 && spec.SpecInfo.PCID.IndexOf(pcid) >= 0)
                                 spec.SpecInfo.PCID = pcid;
                         }

                         /// added to determine if the pcid is the creator pcid
                         bool isCreator = false;
                         // Creator match is an exact string comparison. It decides the TimeStamp
                         // refresh in UpdateParameterList and is passed on to LoadParameterData.
                         if (spec.SpecInfo.Creator == pcid)
                             isCreator = true;

                         /// rev up the spec
                         curSpecVer = new Version(spec.SpecInfo.SpecVersion);


                         /// check for engine pos (for US only)
                         /// need to convert non-X15 engine data to the latest configuration
                         if (spec.SpecInfo.Market == MarketingSetting.US_Canada.ToString())
                         {
                             if (curSpecVer < new Version(6, 0, 0, 52))      //MRX version
                             {
                                 List<Profile> profiles = spec.Profile;
                                 SpecManager.Instance.EngineSpecManager.ConvertOldSpec(ref profiles, ref spec);
                                 spec.Profile = profiles;
                             }
                             else if (curSpecVer == new Version(6, 1, 0, 46) || curSpecVer == new Version(6, 1, 1, 0))
                             {
                                 if (spec.Profile[0].EnglishValue == (int)EngineType.X15_SMART)
                                 {
                                     List<Profile> profiles = SpecManager.Instance.EngineSpecManager.ConvertX15EngineBasedOnSeries(spec.Profile, ref spec);
                                     spec.Profile = profiles;
                                     // The rejection uses the converted profile: entry 0 as the
                                     // engine type and entry 1's value as the application
                                     // position.
                                     if (spec.SpecInfo.EngineId == EngineClass.X15_Efficiency_EX && StopEfficiencySpec((EngineType)spec.Profile[0].EnglishValue, spec.Profile[1].EnglishValue))
                                     {
                                         UnImportedSpecNoneSupports.Add(spec.SpecInfo.Title);
                                         continue;
                                     }
                                 }
                                 else if (spec.Profile[0].EnglishValue == (int)EngineType.X15_EFFICIENCY)
                                 {
                                     spec.SpecInfo.EngineId = EngineClass.X15_Efficiency_EX;
                                 }
                             }
                         }

                         if (curSpecVer <= new Version("6.4.0.29"))
                         {
                             //FB334501 , EN-4268605
                             ImportSpecs.ChangeIndextoValue(ref spec);
                         }

                         // Only specs older than the running assembly are rebuilt. Equal or newer
                         // ones are added unchanged, and newer ones are refused later by
                         // CheckAndSaveSpec.
                         if (curSpecVer < curVer)
                         {
                             string unSuccessMsg;
                             FeatureSpec newSpec = ImportSpecs.UpdateParameterList(spec, isCreator, out unSuccessMsg);

                             /// determine if the spec entry should or should not be placed in the ImportSpecs dialog
                             if (unSuccessMsg == "UISpec_EndurantMessage")
                             {
                                 // The message gets the key and a separator the first time, then
                                 // one 'Title|' per refused spec, such as 'key|A|B|'. The null
                                 // result is still added and is dropped by DeserializeSpecs. Other
                                 // warning keys from the rebuild are not reported.
                                 if (msg == "")
                                     msg = "UISpec_EndurantMessage|";

                                 msg += spec.SpecInfo.Title + "|";
                             }
                             /// Add feature spec to DB
                             finalDb.AddItem(newSpec);
                         }
                         else
                             finalDb.AddItem(spec);
                     }
                 }

                 return finalDb;
             }
             catch (Exception ex)
             {
                 LoggingManager.Logger.Log(LoggingLevels.Error, "Deserialize version 5.0 spec caught an exception. exp=" + ex.Message + ex.StackTrace);
                 throw;
             }
         }

         /// <summary>
         /// if it is a new X15 application ( from 2014 ), not support efficiency spec
         /// </summary>
         /// <param name="engType"></param>
         /// <param name="appType"></param>
         /// <returns></returns>
         private bool StopEfficiencySpec(EngineType engType, int appType)
         {
             // appType is taken as a position in the ApplicationType enum as Enum.GetValues
             // returns it, ordered by value, so 2 selects the third member. A position past the
             // end keeps the AsTestedBarrel default. Returns true, stopping the import, when that
             // member is missing from the engine's application list.
             List<ApplicationType> appTypeList = EngineProfile.GetApplicationList(engType);
             ApplicationType appEnum = ApplicationType.AsTestedBarrel;
             int index = 0;
             foreach (ApplicationType e in Enum.GetValues(typeof(ApplicationType)))
             {
                 if (index == appType)
                 {
                     appEnum = e;
                     break;
                 }
                 index++;
             }
             foreach (ApplicationType e in appTypeList)
             {
                 if (e == appEnum)
                     return false;

             }
             return true;
         }

         /// <spec> LORVATRO</spec>
         /// <param name="engineId"></param>
         /// <returns></returns>
         private bool IsSuppprtedInLORVATRO(string engineId)
         {
             // Matching is a case-sensitive substring test on the engine class name, so any name
             // containing either fragment is refused.
             if (engineId.Contains("Isf") || engineId.Contains("Isg"))
             {
                 return false;
             }
             return true;
         }

         /// <spec> BFCEC</spec>
         /// <param name="engineId"></param>
         /// <returns></returns>
         private bool IsSuppprtedInBFCEC(string engineId)
         {
             // Same substring rule, applied with five other name fragments.
             if (engineId.Contains("Isb") || engineId.Contains("Isl") || engineId.Contains("Isd") ||
                   engineId.Contains("Isc") || engineId.Contains("Isz"))
             {
                 return false;
             }
             return true;
         }

         /// <summary>
         /// This method determines if the spec is a 4.2 spec.
         /// </summary>
         /// <param name="path"></param>
         /// <returns></returns>
         public bool Is42Spec(string path)
         {
             try
             {
                 if (File.Exists(path))
                 {
                     XmlDocument document = new XmlDocument();
                     XmlReader reader = XmlReader.Create(path);
                     document.Load(reader);

                     if (document.SelectSingleNode("//FeatureSpecDB").Attributes["Version"] != null)
                     {
                         Version version = new Version(document.SelectSingleNode("//FeatureSpecDB").Attributes["Version"].Value);

                         if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia)
                         {
                             if (version < new Version("1.0.0.0"))
                                return true;
                         }
                         else if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.US_Canada)
                         {
                             if (version < new Version("5.0.0.0"))
                                return true;
                         }
                     }
                 }
             }
             catch
             {
                 return false;
             }

             return false;
         }

         /// <summary>
         /// This method is used to create a unique spec name to allow for importing of specs with the same name
         /// </summary>
         /// <param name="title"></param>
         /// <returns></returns>
         public static string GetNewNameForSpec(string title, Dictionary<string,int> titleDictionary)
         {
             // Appends the resource '_copy' text plus a number until the title is free in
             // titleDictionary. When the title already contains that text, the number after its
             // last occurrence is raised by one. With S standing for the text, a taken 'Truck'
             // becomes 'TruckS1', and then 'TruckS2' if that is taken too.
             int count = 1;
             while (titleDictionary.ContainsKey(title))
             {
                 if (title.Contains(SpecManager.ResourceFile.GetString("_copy")))
                 {
                     int.TryParse(title.Substring(title.LastIndexOf(SpecManager.ResourceFile.GetString("_copy")) + (SpecManager.ResourceFile.GetString("_copy")).Length), out count);
                     //we'll use part of the label from resource file to replace the _copy. Assuming labels are always correct.
                     title = title.Replace(SpecManager.ResourceFile.GetString("_copy") + count, SpecManager.ResourceFile.GetString("_copy") + (++count));
                 }
                 else
                     title = title + SpecManager.ResourceFile.GetString("_copy") + "1";
             }
             return title;
         }

         #region Check PCID
         /// <summary>
         /// This method checks if the pcid is in the spec.
         /// </summary>
         /// <param name="pcids"></param>
         /// <returns></returns>
         private bool IsPcidInSpec(string[] pcids, string creatorPCID)
         {
             // Compares against the first license's upper-cased PCID. The creator PCID is compared
             // as stored, while each list entry is upper-cased first, so 'ab12' in the list
             // matches license 'AB12'. With an empty list, only the creator match grants access.
             bool isPcidInSpec = false;
             string thisPCID = LicenseManager.LicenseInstance.LicenseList[0].Pcid.ToUpper();
             if (creatorPCID == thisPCID)
                 isPcidInSpec = true;
             else if (pcids.Length != 0)
             {
                 for (int i = 0; i < pcids.Length; i++)
                 {
                     if (pcids[i].ToUpper() == LicenseManager.LicenseInstance.LicenseList[0].Pcid.ToUpper())
                     {
                         isPcidInSpec = true;
                         break;
                     }
                 }
             }
             return isPcidInSpec;
         }
         #endregion

         #region CRC
         /// <summary>
         /// This method validates the spec against the crc stored in the database.
         /// </summary>
         /// <param name="path"></param>
         /// <returns></returns>
         public static Dictionary<string, object> ValidateCRC(String[] path)
         {

             // Maps every path to either a bool CRC result or the Exception that checking it
             // raised, so callers must test each value's type. A failing file does not stop the
             // rest, and every path is checked as a plain feature spec.
             Dictionary<string, object> pathAndCRC = new Dictionary<string, object>();
             bool isCrcValid = false;

             for (int i = 0; i < path.Length; i++)
             {
                 try
                 {
                     /// for the time being the mrx specs will be regular feature specs, but since that may change it's better to check this way instead of
                     /// checking crc with a hardcoded string that could change
                     /// second try to deserialize it as a feature spec
                     /// if that is not valid as a feature spec there is no mechanisim in place
                     /// to determine if it's either a regular spec, or mrx spec, all specs will
                     /// be treated as feature specs
                     isCrcValid = IsCrcValid(path[i], false, false);
                     pathAndCRC.Add(path[i], isCrcValid);
                 }
                 catch (Exception ex)
                 {
                     LoggingManager.Logger.Log(LoggingLevels.Error, "ImportSpec - ValidateCRC() caught exception, exp = " + ex.Message + ex.StackTrace);

                     /// this is the only exception we should handle here and not throw
                     pathAndCRC.Add(path[i], ex);
                 }
             }

             return pathAndCRC;
         }

         /// <summary>
         /// Calculates a recomputed crc and compares it against the saved binary data file
         /// </summary>
         /// <returns>true if the calculated crc matches the one already in the file, false otherwise</returns>
         public static bool IsCrcValid(String path, bool isGearing, bool isRoadRelay)
         {
             SecurityService crcChecker;

             // The name given to ValidateFileCrc depends on market and flags. Gearing without road
             // relay picks the market's gearing name, and road relay without gearing picks the
             // road relay name in every market. Every other combination, including both flags set,
             // keeps FeatureSpecDB.
             try
             {
                 /// Build the crc file name
                 string crcFileName = "FeatureSpecDB";
                 ///China version need to move spec by config
                 if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia)
                 {
                     if (isGearing && !isRoadRelay)
                         crcFileName = "ChinaGearingSpecDB";
                 }
                 ///Brazil version need to move spec by config
                 else if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.South_America)
                 {
                     if (isGearing && !isRoadRelay)
                         crcFileName = "BrazilGearingSpecDB";
                 }
                 else
                 {
                     if (isGearing && !isRoadRelay)
                         crcFileName = "GearingSpecDB";
                 }

                 if (!isGearing & isRoadRelay)
                     crcFileName = "RoadRelaySpecDB";

                 /// Check the crc
                 crcChecker = new SecurityService();
                 return crcChecker.ValidateFileCrc(path, crcFileName);
             }
             catch (Exception ex)
             {
                 LoggingManager.Logger.Log(LoggingLevels.Error, "ImportSpecs - IsCrcValid() caught exception, exp = " + ex.Message + ex.StackTrace);
                 throw;
             }
         }

         #endregion

         public static bool ValidateSpecType(string path, out string msg)
         {
             string createrPCID = string.Empty;
             string specTitle = string.Empty;
             msg = string.Empty;

             // Any readable file whose text contains 'Feature' anywhere passes; a file that cannot
             // be opened or read gets the corrupted-or-missing message.
             try
             {
                 //the target file must be a feature spec, roadrelay spec will be converted to a feature spec when isued as PR engine
                 StreamReader reader = new StreamReader(path);
                 string specText = reader.ReadToEnd();

                 //specText is either a company spec or a ecn default spec
                 if (!specText.Contains("Feature"))
                 {
                     //if the spec was DB corrupted, we won't get here, 
                     //we can say this file is not like our fine.
                     //just it is an XML file, but not an valid spec file
                     msg = CommonViewModel.GetLocalizedContent("Common_MainMsgImportNot_Feature_Spec");
                     msg = string.Format(msg, path);
                     return false;
                 }
             }
             catch
             {
                 msg = String.Format(CommonViewModel.GetLocalizedContent("Common_MainMsgFile_Corrupted_Or_NotExist"), path);
                 return false;
             }

             return true;
         }

         public static bool IsVersionSupported(string path, out string msg)
         {
             string createrPCID = string.Empty;
             string specTitle = string.Empty;
             msg = string.Empty;          

             try
             {
                 //the target file must be a feature spec, roadrelay spec will be converted to a feature spec when isued as PR engine
                 StreamReader reader = new StreamReader(path);
                 string specText = reader.ReadToEnd();

                 //specText is either a company spec or a ecn default spec
                 //company specs do not have version in spec, so we find it in 
                 string version = string.Empty;
                 string title = string.Empty;
                 string market = string.Empty;
                 double majorVer = 0;
                
                 Version spec_version_asVersion = null;

                 XmlReader reader2 = XmlReader.Create(path);
                 XmlDocument document = new XmlDocument();
                 document.Load(reader2);

                 StreamReader sr = new StreamReader(path);
                 sr.ReadLine(); //this is xml verion to be read
                 sr.ReadLine(); //this is FeatureDBSecpec to be read
                 string eleName = "Info";// return ecn default

                 // SelectSingleNode returns the first Info element anywhere in the document. When
                 // there is none, ImportNode throws and the catch below applies.
                 XmlNode info = document.ImportNode(document.SelectSingleNode("//" + eleName), true);

                 //get spec version
                 if (info.Attributes["Version"] != null)
                 {
                     // Version is preferred over PSVersion; an empty or absent value falls back to
                     // 4.2.4 below.
                     version = info.Attributes["Version"].Value;
                 }
                 else if (info.Attributes["PSVersion"] != null)
                 {
                     version = info.Attributes["PSVersion"].Value;
                 }

                 //this is for special case, recipe include version attribute, however, it is a empty string
                 //only a verry early version spec(4.2.4), which does not have version attribute.
                 if (version.Length == 0)
                     version = "4.2.4";

                 // Version text that does not parse throws into the catch.
                 spec_version_asVersion = new Version(version);

                 if (info.Attributes["Market"] != null)
                 {
                     market = info.Attributes["Market"].Value;
                 }

                 //don't add default by hard code, 5.0 spec does not have such field
                 if ((ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.DOMESTIC )
                     && market.Equals("East_Asia"))
                 {
                     // A domestic install refuses East Asia specs, naming them by title; other
                     // markets pass this check.
                     string versionTitle = string.Empty;
                     if (info.Attributes["Title"] != null)
                     {
                         versionTitle = info.Attributes["Title"].Value;
                     }

                     msg = string.Format(CommonViewModel.GetLocalizedContent("Common_MainMsgImportNotSupportedUSvsEA"), versionTitle);

                     return false;
                 }
                 if (spec_version_asVersion != null)
                    majorVer = double.Parse(spec_version_asVersion.ToString().Substring(0, 3));

                 //if in 5.0 version(ecn default version is 0.1.0), we always import all specs.
                 if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.CHINA
                     && majorVer < 1.0)
                 {
                     msg = String.Format(CommonViewModel.GetLocalizedContent("UISpec_MsgVersionNotSupported") + "\n", version, "\n" + path);
                     return false;
                 }
                 //only recieve 6.0 and later specs
                 if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.DOMESTIC
                     && majorVer < 5.0)
                 {
                     msg = String.Format(CommonViewModel.GetLocalizedContent("UISpec_MsgVersionNotSupported") + "\n", version, "\n" + path);
                     return false;
                 }
             }
             catch
             {
                 /// check to see if the exception is related to the current spec version not being supported
                 /// if msg is not empty message is being displayed in the exeption
                 if (msg.Length == 0)
                 {
                     // Every msg assignment above is immediately followed by a return, so msg is
                     // still empty whenever something throws. An unreadable or unparsable file is
                     // therefore reported as supported and left for later steps to reject.
                     msg = "";
                     return true;
                 }

                 return false;
             }

             return true;
         }

         public static bool IsEngineSupported(FeatureSpec spec, out string engineName)
         {
             // The first profile entry is read as the engine type. The two listed types are
             // refused, and engineName is set to the enum name followed by "for spec" and the
             // quoted title.
             Profile p = spec.Profile[0];

             engineName = "";
             EngineType engType = (EngineType)p.EnglishValue;
             if (engType == EngineType.X12_Plus_PremiumTechnology 
                 || engType == EngineType.X12_Plus_Natural_Gas )
             {
                 engineName = engType.ToString() + " for spec \""+spec.SpecInfo.Title+ "\"";
                return false;
             }

             return true;
         }

         #region Other Support Methods

         /// <summary>
         /// This method decrypts the master password.
         /// </summary>
         /// <param name="password"></param>
         /// <returns></returns>
         private string DecryptPassword(string password)
         {
             // Decrypts through SecurityService.DecryptString and returns the text it writes into
             // the out builder.
             StringBuilder masterPasswordStringBuilder = new StringBuilder();
             SecurityService secServObj = new SecurityService();
             secServObj.DecryptString(password, out masterPasswordStringBuilder);
             return masterPasswordStringBuilder.ToString();
         }

         #endregion
         #endregion


        //FEATURE:4241
         ///Earlier it is docuemnted that there is difference in X15 switch and idle counter engines between 563 and 565, because both are unique with 563 and 565 respectively.
         ///With fix for charger and total orque, we need to update both as unique, During  spec import, based on where the engine shows up in list, we give 563 or 564.
         ///so we swap the value. Also swappign the char is not recommended as char shall be swapped.
        public static void ChangeIndextoValue(ref FeatureSpec oldSpec)
        {
            // Charger becomes 3 when it was 1 and 1 for any other value, so 3 becomes 1 and 0
            // becomes 1, and torque control 2 is raised by one. Only the first matching parameter
            // of each name changes. The increment would repeat on a second call, so this runs
            // once, only for specs at or below 6.4.0.29.
            TemplateStructure target;
            if (oldSpec.Parameters.Exists(item => item.EcmSystemName == SystemName.Charger))
            {
                target = oldSpec.Parameters.Where(item => item.EcmSystemName == SystemName.Charger).Select(item => item).FirstOrDefault();
                if (target.Value == 1)
                {
                    target.Value = 3;
                }
                else
                {
                    target.Value = 1;
                }
            }

            if (oldSpec.Parameters.Exists(item => item.EcmSystemName == SystemName.TorqueControl2))
            {
                target = oldSpec.Parameters.Where(item => item.EcmSystemName == SystemName.TorqueControl2).Select(item => item).FirstOrDefault();
                target.Value = target.Value + 1;
            }
        }

        public static bool IsEndurantSupported(FeatureSpec spec, out string engineName)
        {
            // Applies the same engine-type test as IsEngineSupported and fills engineName in the
            // same format.
            Profile p = spec.Profile[0];

            engineName = "";
            EngineType engType = (EngineType)p.EnglishValue;
            if (engType == EngineType.X12_Plus_PremiumTechnology
                || engType == EngineType.X12_Plus_Natural_Gas)
            {
                engineName = engType.ToString() + " for spec \"" + spec.SpecInfo.Title + "\"";
                return false;
            }

            return true;
        }
    }
}
