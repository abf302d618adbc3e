/*
 * Imports gearing spec files from disk for the active market. It checks each file's kind, market
 * and version, turns the XML into spec objects, and hands accepted specs to a manager that stores
 * them. FindSpecVersion is the shared first step for Validate and all three GenerateSpecList
 * variants: it reads the file, matches the root element name on its second line against the
 * market, and pulls the Version, ToolName and EAManufacturer attributes. The list builders then
 * deserialize per market type and drop specs whose Market string differs from the current setting,
 * keying each failure by return code. Each Save method checks version compatibility before
 * delegating to the GearingSpecManager field built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeGearingSpec;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Holds one GearingSpecManager per instance for the Save methods. Also provides stateless
    /// helpers for validating, filtering and checking engine support, plus a static list shared by
    /// all instances.
    /// </summary>
    public class ImportGearingSpec
    {
        /// <summary>
        /// Created in both constructor branches, so every Save method can call it without a null
        /// check.
        /// </summary>
        GearingSpecManager m_GearingSpecManager;
        /// <summary>
        /// Created only when the profile market is East_Asia; in every other market it stays null.
        /// </summary>
        ChinaGearingSpec m_GearingSpecManager_China;

        /// <summary>
        /// Static, so every instance and every import shares one list. It is assigned only through
        /// the property, so a caller sets it before any import can reach the manufacturer check in
        /// GenerateSpecList_China or GenerateSpecList_Brazil, which append to it.
        /// </summary>
        static List<string> m_UnImportedSpecEATitles;
        public static List<string> UnImportedSpecEATitles
        {
            get { return ImportGearingSpec.m_UnImportedSpecEATitles; }
            set { ImportGearingSpec.m_UnImportedSpecEATitles = value; }
        }

        #region Constructor
        /// <summary>
        /// The market is read from ProfileManager, while the ChinaGearingSpec arguments come from
        /// SpecManager's language and market settings.
        /// </summary>
        public ImportGearingSpec()
        {
            if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia)
            {
                m_GearingSpecManager = new GearingSpecManager();
                m_GearingSpecManager_China = new ChinaGearingSpec(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
            }
            else
            {
                m_GearingSpecManager = new GearingSpecManager();
            }
        }
        #endregion Constructor

        #region Method
        /// <summary>
        /// Returns the first failing code in this order: file and market checks from
        /// FindSpecVersion, then per-market version limits, then a CRC check for major version 5
        /// and up. The message is always overwritten by FindSpecVersion's msg output. On success it
        /// is therefore empty rather than the file name, unless the CRC step later replaces it with
        /// XML error text.
        /// </summary>
        public SpecManagerReturnCode Validate(string fileName, out string message)
        {
            SpecManagerReturnCode code;
            double dSpecVersion;

            int version = 5;
            message = "";
            message = fileName;
            string toolName = string.Empty;

            var version1 = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            Version specVersion;
            string EAManufacturer = string.Empty;

            code = FindSpecVersion(fileName, out specVersion, out toolName, out EAManufacturer, out message);
            if (code != SpecManagerReturnCode.Success)
            {
                return code;
            }

            dSpecVersion = Double.Parse(specVersion.ToString().Substring(0, 3));
            if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia)
            {
                if (!toolName.Contains("C-Dr") && new Version(specVersion.ToString().Substring(0, 5)) < new Version("1.0.0"))  //need support spec, version is 1.0.0
                {
                    return SpecManagerReturnCode.Version_Not_Support;
                }
                if (toolName.Equals("PowerSpec") && new Version(specVersion.ToString().Substring(0,5)) < new Version("6.1.0"))
                {
                    return SpecManagerReturnCode.Not_FromCurrentApplication;
                }
            }
            else if (SpecManager.Instance.MarketSetting == MarketingSetting.US_Canada) // spec.version < 5.4
            {
                if (dSpecVersion < 5.4)
                {
                    return SpecManagerReturnCode.Version_Not_Support;
                }
            }

			version = 5;
            // Files with a major version below 5 pass without any CRC check. Only XmlException is
            // turned into a return code here; any other exception from IsCrcValid goes to the
            // caller.
            if (specVersion.Major >= version)
            {
                try
                {
                    if (!ImportSpecs.IsCrcValid(fileName, true, false))
                        return SpecManagerReturnCode.Invalid_CRC;
                }
                catch (System.Xml.XmlException exp)
                {
                    // Joins the localized text, the exception message and the stack trace with no
                    // separator between them.
                    message = SpecManager.ResourceFile.GetString("XmlNotinformat") + exp.Message + exp.StackTrace;
                    return SpecManagerReturnCode.Invalid_XML;
                }
            }

            return SpecManagerReturnCode.Success;
        }

        /// <summary>
        /// Works in two guarded phases so callers can tell the failures apart. I/O problems while
        /// reading the raw text give File_Corrupted_Or_NotExist, and anything thrown while loading
        /// or inspecting the XML gives Invalid_XML. The file is opened three times: whole text,
        /// first two lines, then the XML reader. The out values are set to null or empty first, so
        /// every early return leaves them defined.
        /// </summary>
        SpecManagerReturnCode FindSpecVersion(string fileName, out Version version, out string toolName, out string EAManufacturer, out string msg)
        {
            version = null;
            msg = string.Empty;
            toolName = string.Empty;
            string head = string.Empty;
            string content = string.Empty;
            EAManufacturer = string.Empty;

            try
            {
                //check whether file is normal
                using (System.IO.StreamReader reader_spec = new System.IO.StreamReader(fileName))
                {
                    content = reader_spec.ReadToEnd();
                }
                // This is a case-sensitive substring test on the whole text, not a structural
                // check. Any file containing "Gearing" anywhere passes this step.
                if (!content.Contains("Gearing"))
                {
                    // The resource string is used as a format pattern with the file name as
                    // argument {0}.
                    msg = SpecManager.ResourceFile.GetString("Not_Gearing_Spec");
                    msg = String.Format(msg, fileName);
                    return SpecManagerReturnCode.Not_Gearing_Spec;
                }

                //check if file was created in current market          
                using (System.IO.StreamReader reader = new System.IO.StreamReader(fileName))
                {
                    // The second ReadLine overwrites the first, so head keeps line two, which the
                    // market checks expect to hold the root element. A file with only one line
                    // leaves head null. The Contains calls below then throw, and the second catch
                    // reports that as Invalid_XML.
                    head = reader.ReadLine();
                    head = reader.ReadLine();
                }
            }
            catch (Exception e)
            {
                msg = String.Format(GearingSpecManager.ResourceManager.GetString("File_Corrupted_Or_NotExist"), fileName);
                LoggingManager.Logger.Log(LoggingLevels.Error, "FindSpecVersion: caught exception=" + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return SpecManagerReturnCode.File_Corrupted_Or_NotExist;
            }

            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fileName))
                {
                    // The whole document is loaded before any market check. A file that is not
                    // well-formed XML therefore fails as Invalid_XML even if its head would also
                    // fail the market test.
                    doc.Load(reader);
                }

                // The order of the tests matters because "ChinaGearingSpecDB" and
                // "BrazilGearingSpecDB" both contain "GearingSpecDB". Here the China name is ruled
                // out first, so a plain GearingSpecDB head or a Brazil head is rejected as
                // Not_CreatedInCurrentMarket. A China head passes.
                if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia)
                {
                    if (!head.Contains("ChinaGearingSpecDB"))
                    {
                        if (head.Contains("GearingSpecDB") || head.Contains("BrazilGearingSpecDB"))
                            return SpecManagerReturnCode.Not_CreatedInCurrentMarket;
                    }
                    // content is reused as the element name to search for. For example, a head
                    // naming ChinaGearingSpecDB selects that element, and a head naming none of
                    // the known roots falls back to the ChinaGearingSpec element.
                    content = "ChinaGearingSpec";
                    if (head.Contains("ChinaGearingSpecDB"))
                    {
                        content = "ChinaGearingSpecDB";
                    }
                }
                else if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.South_America)
                {
                    // Mirrors the East_Asia branch for the Brazil names. A head naming
                    // GearingSpecDB or ChinaGearingSpecDB is rejected, and a head naming
                    // BrazilGearingSpecDB passes.
                    if (!head.Contains("BrazilGearingSpecDB"))
                    {
                        if (head.Contains("GearingSpecDB") || head.Contains("ChinaGearingSpecDB"))
                            return SpecManagerReturnCode.Not_CreatedInCurrentMarket;
                    }
                    content = "BrazilGearingSpec";
                    if (head.Contains("BrazilGearingSpecDB"))
                    {
                        content = "BrazilGearingSpecDB";
                    }
                }
                else
                {
                    // Covers every market other than East_Asia and South_America. The Brazil and
                    // China names are tested before GearingSpecDB because each of them also
                    // contains that substring. For example, a head of BrazilGearingSpecDB under
                    // US_Canada returns Not_CreatedInCurrentMarket.
                    if (head.Contains("BrazilGearingSpecDB") || head.Contains("ChinaGearingSpecDB"))
                        return SpecManagerReturnCode.Not_CreatedInCurrentMarket;
                    content = "GearingSpec";
                    if (head.Contains("GearingSpecDB"))
                    {
                        content = "GearingSpecDB";
                    }
                }
                               
                /*find version*/
                System.Xml.XmlNode rootNode = doc.ImportNode(doc.SelectSingleNode("//" + content), true);
                // SelectSingleNode with "//" takes the first element of that name anywhere in the
                // document. A missing Version attribute makes the indexer null, and reading Value
                // then throws, which ends as Invalid_XML. An empty attribute is treated as version
                // 4.2.4.
                string str = rootNode.Attributes["Version"].Value;
                if (str.Length == 0)
                {
                    str = "4.2.4";
                }
                // A string that Version cannot parse throws here and is reported as Invalid_XML.
                version = new Version(str);
                
                /*Tool Name*/
                string tool = string.Empty;
                string EATool = string.Empty;
                if (version > new Version("6.1.0.0") || (version > new Version("1.0.0.1") && SpecManager.Instance.ToolName.Contains("C-Dr")))
                {
                    System.Xml.XmlNode rootNode1 = doc.ImportNode(doc.SelectSingleNode("//" + "Info"), true);
                    if (rootNode1.Attributes["ToolName"] != null)
                    {
                        tool = rootNode1.Attributes["ToolName"].Value;
                    }
                    // The manufacturer attribute is read only in the East_Asia profile market; in
                    // other markets EAManufacturer stays empty.
                    if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia && rootNode1.Attributes["EAManufacturer"] != null)
                    {
                        EATool = rootNode1.Attributes["EAManufacturer"].Value;
                    }
                }
                // A missing or empty ToolName becomes "PowerSpec", which Validate's East_Asia
                // check then holds to the 6.1.0 minimum.
                if (tool.Length == 0)
                {
                    tool = "PowerSpec";
                }
                toolName = tool;
                EAManufacturer = EATool;
            }
            catch (Exception e)
            {
                msg = e.Message + e.StackTrace;
                LoggingManager.Logger.Log(LoggingLevels.Error, "FindGearingSpecVersion: caught exception=" + msg);
                LoggingManager.Logger.WriteLogToFile();
                return SpecManagerReturnCode.Invalid_XML;
            }

            return SpecManagerReturnCode.Success;
        }
                
        public bool GenerateSpecList(string[] fileNames, out List<Torlalor.LorvoRix.PowerSpec.SpecManagement.USGearingSpec> specList, out Dictionary<SpecManagerReturnCode, List<string>> errorList)
        {
            Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecManagerReturnCode code = Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecManagerReturnCode.Success;
            StringBuilder failedFileMsg = new StringBuilder();
            StringBuilder totalMsg = new StringBuilder();

            UpgradeGearingSpec upgradGearingSpecHelper;
            System.IO.FileStream reader;
            bool bRet = true;

            specList = null;
            // Every key is added up front so the errorList[key].Add calls below never hit a
            // missing key. This includes all four failure codes FindSpecVersion can return:
            // File_Corrupted_Or_NotExist, Not_Gearing_Spec, Not_CreatedInCurrentMarket and
            // Invalid_XML.
            errorList = new Dictionary<SpecManagerReturnCode, List<string>>();
            errorList.Add(SpecManagerReturnCode.Failed_Deserialize_GearingSpec, new List<string>());
            errorList.Add(SpecManagerReturnCode.ISC_Not_Support, new List<string>());
            errorList.Add(SpecManagerReturnCode.TwentyTen_Engine_Not_Support, new List<string>());
            errorList.Add(SpecManagerReturnCode.Failed_Load_Old_GearingSpec, new List<string>());
            errorList.Add(SpecManagerReturnCode.Failed_Upgrade_Old_GearingSpec, new List<string>());

            errorList.Add(SpecManagerReturnCode.Not_Created_In_East_Asia_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_Mexico_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_SouthAfrica_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_SouthAmerica_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_SouthPcific_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_USCanada_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_FromCurrentApplication, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_CreatedInCurrentMarket, new List<string>());
            errorList.Add(SpecManagerReturnCode.ApplicationNotSupportedByEngine, new List<string>());

            errorList.Add(SpecManagerReturnCode.Spec_ContainsA18Message, new List<string>());
            errorList.Add(SpecManagerReturnCode.Spec_ContainsA19Message, new List<string>());
            errorList.Add(SpecManagerReturnCode.Spec_ContainsA24Message, new List<string>());
            errorList.Add(SpecManagerReturnCode.Spec_ContainsA25Message, new List<string>());
            errorList.Add(SpecManagerReturnCode.Spec_ContainsA3Message, new List<string>());

            errorList.Add(SpecManagerReturnCode.NotSupporteEngine, new List<string>());
            errorList.Add(SpecManagerReturnCode.ObsoleteTransmission, new List<string>());
            
            errorList.Add(SpecManagerReturnCode.Invalid_CRC, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Gearing_Spec, new List<string>());
            errorList.Add(SpecManagerReturnCode.Version_Not_Support, new List<string>());
            errorList.Add(SpecManagerReturnCode.Invalid_XML, new List<string>());
            errorList.Add(SpecManagerReturnCode.File_Corrupted_Or_NotExist, new List<string>());

            string msg;
            int i;
            Version specVersion = null;
            specList = new List<USGearingSpec>();

            upgradGearingSpecHelper = new UpgradeGearingSpec();

            for (i = 0; i < fileNames.Length; i++)
            {
                USGearingSpecDB u_specDB = null;
                GearingSpecDB specDB = null;

                string toolString = string.Empty;
                string EAManuString = string.Empty;

                code = FindSpecVersion(fileNames[i], out specVersion, out toolString, out EAManuString, out msg);
                if (code != SpecManagerReturnCode.Success)
                {
                    bRet = false;
                    // File-level failures record the file name; market mismatches further down
                    // record spec titles instead.
                    errorList[code].Add(fileNames[i]);
                    continue;
                }
                double dSpecVersion = Double.Parse(specVersion.ToString().Substring(0, 3));

                if (specVersion < new Version("6.0.0.0"))
                {
                    try
                    {
                        reader = new System.IO.FileStream(fileNames[i], System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(typeof(GearingSpecDB));
                        specDB = (GearingSpecDB)s.Deserialize(reader);
                    }
                    catch (Exception exp)
                    {
                        bRet = false;
                        // On a deserialization failure both spec databases stay null, so neither
                        // item loop below runs for this file.
                        errorList[SpecManagerReturnCode.Failed_Deserialize_GearingSpec].Add(fileNames[i]);
                        LoggingManager.Logger.Log(LoggingLevels.Error, "Deserialize 5.0 gearing spec caught an exception, exp =" + exp.Message + exp.StackTrace);
                        LoggingManager.Logger.WriteLogToFile();
                    }
                }
                else
                {
                    try
                    {
                        reader = new System.IO.FileStream(fileNames[i], System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        System.Xml.Serialization.XmlSerializer u = new System.Xml.Serialization.XmlSerializer(typeof(USGearingSpecDB));
                        u_specDB = (USGearingSpecDB)u.Deserialize(reader);
                    }
                    catch (Exception exp)
                    {
                        bRet = false;
                        errorList[SpecManagerReturnCode.Failed_Deserialize_GearingSpec].Add(fileNames[i]);
                        LoggingManager.Logger.Log(LoggingLevels.Error, "Deserialize 6.0 gearing spec caught an exception, exp =" + exp.Message + exp.StackTrace);
                        LoggingManager.Logger.WriteLogToFile();
                    }
                }

                if (code == SpecManagerReturnCode.Success && u_specDB != null && u_specDB.items.Length != 0)
                {
                    foreach (USGearingSpec spec in u_specDB.items)
                    {
                        // Compares the spec's Market string with the name of the current market
                        // enum value. A spec from another known market has its title filed under
                        // the matching Not_Created_In key. A market string matching none of the
                        // branches records nothing, but the result still becomes false.
                        if (spec.SpecInfo.Market != SpecManager.Instance.MarketSetting.ToString())
                        {
                            if (spec.SpecInfo.Market == MarketingSetting.US_Canada.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_USCanada_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.East_Asia.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_East_Asia_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.South_Africa.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_SouthAfrica_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.South_America.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_SouthAmerica_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.South_Pacific.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_SouthPcific_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.Mexico.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_Mexico_market].Add(spec.SpecInfo.Title);
                            }
                            bRet = false;
                        }
                        else
                        {
                            // A generic X15_Integrated engine is turned into a concrete variant.
                            // The governed RPM from engine, emission, HP and torque goes with the
                            // application type and RoadClassD into CheckX15Series. Only the exact
                            // result "Efficiency" gives X15_Efficiency; any other string gives
                            // X15_Performance. Both SpecInfo and the model data are set, so later
                            // saving sees the same type.
                            if (spec.GearingProfileModelData.Engine.Type == USEngines.USEnginesType.X15_Integrated)
                            {
                                int ratedRpm = GearingSpecManager.GetGovernedRPM(spec.GearingProfileModelData.Engine.Type, spec.GearingProfileModelData.Emission.Type, spec.GearingProfileModelData.HP.ToString(), spec.GearingProfileModelData.Torque.ToString());
                                string result = USGearingProfileModel.CheckX15Series(spec.GearingProfileModelData.ApplicationModel.Application.Type.ToString(), ratedRpm, spec.GearingProfileModelData.RoadClassD);
                                if (result == "Efficiency")
                                {
                                    spec.SpecInfo.GearingEngineType = GearingEngineType.X15_Efficiency;
                                    spec.GearingProfileModelData.Engine.Type = USEngines.USEnginesType.X15_Efficiency;
                                }
                                else
                                {
                                    spec.SpecInfo.GearingEngineType = GearingEngineType.X15_Performance;
                                    spec.GearingProfileModelData.Engine.Type = USEngines.USEnginesType.X15_Performance;
                                }
                            }

                            specList.Add(spec);
                        }
                    }
                }

                if (code == SpecManagerReturnCode.Success && specDB != null && specDB.items.Length != 0)
                {
                    foreach (GearingSpec spec in specDB.items)
                    {
                        // A fresh USGearingSpec is created for each old spec and filled by
                        // UpgradeTo6_0Spec through the ref argument. It is added to the list only
                        // after the upgrade returns without throwing.
                        USGearingSpec newSpec = new USGearingSpec(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);

                        if (spec.SpecInfo.Market != SpecManager.Instance.MarketSetting.ToString())
                        {
                            if (spec.SpecInfo.Market == MarketingSetting.US_Canada.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_USCanada_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.East_Asia.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_East_Asia_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.South_Africa.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_SouthAfrica_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.South_America.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_SouthAmerica_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.South_Pacific.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_SouthPcific_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.Mexico.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_Mexico_market].Add(spec.SpecInfo.Title);
                            }
                            bRet = false;
                        }
                        else
                        {
                            try
                            {
                                upgradGearingSpecHelper.UpgradeTo6_0Spec(spec, ref newSpec);
                            }
                            catch (Exception exp)
                            {
                                bRet = false;
                                // Upgrade failures are keyed as "file: title" so the same title in
                                // two files can be told apart. The continue skips adding the
                                // half-filled newSpec.
                                errorList[SpecManagerReturnCode.Failed_Upgrade_Old_GearingSpec].Add(fileNames[i] + ": " + spec.SpecInfo.Title);
                                LoggingManager.Logger.Log(LoggingLevels.Error, "ImportGearingSpec:GenerateSpecList: upgrade old gearing spec caught an exception, exp =" + exp.Message + exp.StackTrace);
                                LoggingManager.Logger.WriteLogToFile();
                                continue;
                            }

                            specList.Add(newSpec);
                        }
                    }
                }
            }

            return bRet;
        }
        public bool CheckEngineSupport(List<Torlalor.LorvoRix.PowerSpec.SpecManagement.USGearingSpec> listSpec)
        {
            return true;
        }
        /// <summary>
        /// Runs the spec's profile through the recommendation engine after refreshing its gearing
        /// class. It returns true exactly when GetGearingRecommendation sets a non-empty message,
        /// and passes that message out. The filled recommendation list does not affect the result.
        /// </summary>
        public static bool StopEfficiencySpec(USGearingSpec spec, out string msg)
        {
            bool retvalue = false;

            USListViewModel listViewModel = new USListViewModel(new USGearingProfileViewModel() { GearingProfile = spec.GearingProfileModelData });
            List<RecommendationTextStruct> recommendation_list = new List<RecommendationTextStruct>();
            
            listViewModel.GeraingProfilevm.GearingProfile.UpdateGearingClass();

            msg = string.Empty;
            GearingManager.Instance.GetGearingRecommendation(ref recommendation_list, listViewModel.GeraingProfilevm.GearingProfile, out msg);
            if (msg.Length > 0)
                return true;

            return retvalue;
        }
        /// <summary>
        /// Returns false when either argument is null. Otherwise it checks whether the application
        /// type appears in the list mapped for the gearing market and the engine type.
        /// </summary>
        public bool IsApplicationSupportedByEngine(USApplication application, USEngines engine)
        {
            bool ret = false;

            if (engine != null && application != null)
            {
                ret = GearingMappingHandler.GetApplicationList(GearingManager.Instance.MarketSetting, engine.Type).Any(x => x == application.Type);
            }

            return ret;
        }
        /// <summary>
        /// Nine engine types are rejected with NotSupporteEngine. Every other value returns true
        /// with retCode left at Success.
        /// </summary>
        public bool IsEngineSupported(USEngines.USEnginesType engine, out SpecManagerReturnCode retCode)
        {
            retCode = SpecManagerReturnCode.Success;

            if (engine == USEngines.USEnginesType.X10_Efficiency_Integrated ||
                engine == USEngines.USEnginesType.X10_Efficiency_Unchained ||
                engine == USEngines.USEnginesType.ISC_Electronic ||
                engine == USEngines.USEnginesType.ISC_Mechanical ||
                engine == USEngines.USEnginesType.X12_Magnum ||
                engine == USEngines.USEnginesType.ISL_Electronic_CM2250 ||
                engine == USEngines.USEnginesType.X15_Series_Efficiency ||
                engine == USEngines.USEnginesType.X10_Performance_Integrated ||
                engine == USEngines.USEnginesType.X10_Performance_Unchained)
            {
                retCode = SpecManagerReturnCode.NotSupporteEngine;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does the same job as GenerateSpecList for East_Asia files, reading every file as
        /// ChinaGearingSpecDB whatever its version, with no upgrade step. errorList is created
        /// without the FindSpecVersion failure codes, so those keys are added the first time each
        /// one occurs. Specs skipped for a manufacturer mismatch go into the static
        /// UnImportedSpecEATitles and leave the result true.
        /// </summary>
        public bool GenerateSpecList_China(string[] fileNames, out List<ChinaGearingSpec> specList, out Dictionary<SpecManagerReturnCode, List<string>> errorList)
        {
            Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecManagerReturnCode code = Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecManagerReturnCode.Success;
            StringBuilder failedFileMsg = new StringBuilder();
            StringBuilder totalMsg = new StringBuilder();

            System.IO.FileStream reader;
            bool bRet = true;

            specList = null;
            errorList = new Dictionary<SpecManagerReturnCode, List<string>>();
            errorList.Add(SpecManagerReturnCode.Failed_Deserialize_GearingSpec, new List<string>());
            errorList.Add(SpecManagerReturnCode.ISC_Not_Support, new List<string>());
            errorList.Add(SpecManagerReturnCode.TwentyTen_Engine_Not_Support, new List<string>());
            errorList.Add(SpecManagerReturnCode.Failed_Load_Old_GearingSpec, new List<string>());
            errorList.Add(SpecManagerReturnCode.Failed_Upgrade_Old_GearingSpec, new List<string>());

            errorList.Add(SpecManagerReturnCode.Not_Created_In_East_Asia_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_Mexico_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_SouthAfrica_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_SouthAmerica_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_SouthPcific_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_USCanada_market, new List<string>());

            string msg;
            int i;
            Version specVersion = null;
            specList = new List<ChinaGearingSpec>();

            UpgradeGearingSpec upgradGearingSpecHelper;
            upgradGearingSpecHelper = new UpgradeGearingSpec();
            
            for (i = 0; i < fileNames.Length; i++)
            {
                string toolString = string.Empty;
                string EAManuString = string.Empty;

                code = FindSpecVersion(fileNames[i], out specVersion, out toolString, out EAManuString, out msg);
                if (code != SpecManagerReturnCode.Success)
                {
                    bRet = false;
                    if (!errorList.ContainsKey(code))
                        errorList.Add(code, new List<string>());
                    errorList[code].Add(fileNames[i]);
                    continue;
                }
                // The parsed value is computed per file, but nothing later in this loop reads it.
                double dSpecVersion = Double.Parse(specVersion.ToString().Substring(0, 3));

                ChinaGearingSpecDB specDB = null;
                {
                    try
                    {
                        reader = new System.IO.FileStream(fileNames[i], System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        System.Xml.Serialization.XmlSerializer dbSerializer = new System.Xml.Serialization.XmlSerializer(typeof(ChinaGearingSpecDB));
                        specDB = (ChinaGearingSpecDB)dbSerializer.Deserialize(reader);
                    }
                    catch (Exception exp)
                    {
                        bRet = false;
                        errorList[SpecManagerReturnCode.Failed_Deserialize_GearingSpec].Add(fileNames[i]);
                        LoggingManager.Logger.Log(LoggingLevels.Error, "Deserialize 5.0 gearing spec caught an exception, exp =" + exp.Message + exp.StackTrace);
                        LoggingManager.Logger.WriteLogToFile();
                    }
                }

                if (code == SpecManagerReturnCode.Success && specDB != null && specDB.items.Length != 0)
                {
                    foreach (ChinaGearingSpec spec in specDB.items)
                    {
                        // A spec from another market sets the result to false. A title is recorded
                        // only when the market matches a branch below.
                        if (spec.SpecInfo.Market != SpecManager.Instance.MarketSetting.ToString())
                        {
                            if (spec.SpecInfo.Market == MarketingSetting.US_Canada.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_USCanada_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.US_Canada.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_East_Asia_market].Add(spec.SpecInfo.Title);
                            }
                            bRet = false;
                        }
                        else
                        {
                            // Runs only in the East_Asia market and only for specs that carry a
                            // manufacturer. The spec is skipped when that string differs from the
                            // name of the current engine manufacturer setting. Its engine Value,
                            // not its title, is added to the shared list.
                            if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia && spec.SpecInfo.EAManufacturer != null)
                            {
                                if (!spec.SpecInfo.EAManufacturer.Equals(SpecManager.Instance.EngineManufacturerSetting.ToString()))
                                {
                                    UnImportedSpecEATitles.Add(spec.GearingProfileModelData.Engine.Value);
                                    continue;
                                }
                            }
                            try
                            {
                                specList.Add(spec);
                            }
                            catch (Exception exp)
                            {
                                bRet = false;
                                errorList[SpecManagerReturnCode.Failed_Load_Old_GearingSpec].Add(fileNames[i] + ": " + spec.SpecInfo.Title);
                                LoggingManager.Logger.Log(LoggingLevels.Error, "ImportGearingSpec:GenerateSpecList: load 5.4.1+ gearing spec caught an exception, exp =" + exp.Message + exp.StackTrace);
                                LoggingManager.Logger.WriteLogToFile();
                            }
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Does the same job as GenerateSpecList_China but for BrazilGearingSpecDB files and
        /// BrazilGearingSpec items, with the same on-demand error keys and the same manufacturer
        /// filter.
        /// </summary>
        public bool GenerateSpecList_Brazil(string[] fileNames, out List<BrazilGearingSpec> specList, out Dictionary<SpecManagerReturnCode, List<string>> errorList)
        {
            Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecManagerReturnCode code = Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecManagerReturnCode.Success;
            StringBuilder failedFileMsg = new StringBuilder();
            StringBuilder totalMsg = new StringBuilder();

            System.IO.FileStream reader;
            bool bRet = true;

            specList = null;
            errorList = new Dictionary<SpecManagerReturnCode, List<string>>();
            errorList.Add(SpecManagerReturnCode.Failed_Deserialize_GearingSpec, new List<string>());
            errorList.Add(SpecManagerReturnCode.ISC_Not_Support, new List<string>());
            errorList.Add(SpecManagerReturnCode.TwentyTen_Engine_Not_Support, new List<string>());
            errorList.Add(SpecManagerReturnCode.Failed_Load_Old_GearingSpec, new List<string>());
            errorList.Add(SpecManagerReturnCode.Failed_Upgrade_Old_GearingSpec, new List<string>());

            errorList.Add(SpecManagerReturnCode.Not_Created_In_East_Asia_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_Mexico_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_SouthAfrica_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_SouthAmerica_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_SouthPcific_market, new List<string>());
            errorList.Add(SpecManagerReturnCode.Not_Created_In_USCanada_market, new List<string>());

            string msg;
            int i;
            Version specVersion = null;
            specList = new List<BrazilGearingSpec>();

            UpgradeGearingSpec upgradGearingSpecHelper;
            upgradGearingSpecHelper = new UpgradeGearingSpec();

            for (i = 0; i < fileNames.Length; i++)
            {
                string toolString = string.Empty;
                string EAManuString = string.Empty;

                code = FindSpecVersion(fileNames[i], out specVersion, out toolString, out EAManuString, out msg);
                if (code != SpecManagerReturnCode.Success)
                {
                    bRet = false;
                    if (!errorList.ContainsKey(code))
                        errorList.Add(code, new List<string>());
                    errorList[code].Add(fileNames[i]);
                    continue;
                }
                double dSpecVersion = Double.Parse(specVersion.ToString().Substring(0, 3));

                BrazilGearingSpecDB specDB = null;
                {
                    try
                    {
                        reader = new System.IO.FileStream(fileNames[i], System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        System.Xml.Serialization.XmlSerializer dbSerializer = new System.Xml.Serialization.XmlSerializer(typeof(BrazilGearingSpecDB));
                        specDB = (BrazilGearingSpecDB)dbSerializer.Deserialize(reader);
                    }
                    catch (Exception exp)
                    {
                        bRet = false;
                        errorList[SpecManagerReturnCode.Failed_Deserialize_GearingSpec].Add(fileNames[i]);
                        LoggingManager.Logger.Log(LoggingLevels.Error, "Deserialize 5.0 gearing spec caught an exception, exp =" + exp.Message + exp.StackTrace);
                        LoggingManager.Logger.WriteLogToFile();
                    }
                }

                if (code == SpecManagerReturnCode.Success && specDB != null && specDB.items.Length != 0)
                {
                    foreach (BrazilGearingSpec spec in specDB.items)
                    {
                        // A spec from another market sets the result to false; titles are recorded
                        // only for the markets the branches below test.
                        if (spec.SpecInfo.Market != SpecManager.Instance.MarketSetting.ToString())
                        {
                            if (spec.SpecInfo.Market == MarketingSetting.US_Canada.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_USCanada_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.US_Canada.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_East_Asia_market].Add(spec.SpecInfo.Title);
                            }
                            else if (spec.SpecInfo.Market == MarketingSetting.South_America.ToString())
                            {
                                errorList[SpecManagerReturnCode.Not_Created_In_SouthAfrica_market].Add(spec.SpecInfo.Title);
                            }
                            bRet = false;
                        }
                        else
                        {
                            // Because this filter requires the East_Asia market setting, it
                            // changes nothing while the market is South_America.
                            if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia && spec.SpecInfo.EAManufacturer != null)
                            {
                                if (!spec.SpecInfo.EAManufacturer.Equals(SpecManager.Instance.EngineManufacturerSetting.ToString()))
                                {
                                    UnImportedSpecEATitles.Add(spec.GearingProfileModelData.Engine.Value);
                                    continue;
                                }
                            }
                            try
                            {
                                specList.Add(spec);
                            }
                            catch (Exception exp)
                            {
                                bRet = false;
                                errorList[SpecManagerReturnCode.Failed_Load_Old_GearingSpec].Add(fileNames[i] + ": " + spec.SpecInfo.Title);
                                LoggingManager.Logger.Log(LoggingLevels.Error, "ImportGearingSpec:GenerateSpecList: load 5.4.1+ gearing spec caught an exception, exp =" + exp.Message + exp.StackTrace);
                                LoggingManager.Logger.WriteLogToFile();
                            }
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Checks the spec's version string first and throws UnableToImportNewVersionSpecException,
        /// carrying the title and version, when it is not compatible. Callers must catch that
        /// exception, since it is not turned into a return code. A false result from the manager's
        /// save becomes Version_Not_Support.
        /// </summary>
        public SpecManagerReturnCode SaveUSSpecToDatabase(Torlalor.LorvoRix.PowerSpec.SpecManagement.USGearingSpec spec)
        {
            if (!Torlalor.LorvoRix.PowerSpec.SpecManagement.ImportSpecs.CheckVersionCompatibility(Convert.ToString(spec.SpecInfo.Version)))
            {
                throw new Torlalor.LorvoRix.PowerSpec.SpecManagement.UnableToImportNewVersionSpecException(
                    string.Format(SpecManager.ResourceFile.GetString("UnableToImportNewVersionSpec"), spec.SpecInfo.Title, spec.SpecInfo.Version));
            }

            if (!m_GearingSpecManager.SaveUSSpecToDatabase(spec))
            {
                return SpecManagerReturnCode.Version_Not_Support;
            }

            return SpecManagerReturnCode.Success;
        }
        
        /// <summary>
        /// Follows the same two steps as SaveUSSpecToDatabase, storing through the China save
        /// method of the same GearingSpecManager.
        /// </summary>
        public SpecManagerReturnCode SaveChinaSpecToDatabase(Torlalor.LorvoRix.PowerSpec.SpecManagement.ChinaGearingSpec spec)
        {
            if (!Torlalor.LorvoRix.PowerSpec.SpecManagement.ImportSpecs.CheckVersionCompatibility(Convert.ToString(spec.SpecInfo.Version)))
            {
                throw new Torlalor.LorvoRix.PowerSpec.SpecManagement.UnableToImportNewVersionSpecException(
                    string.Format(SpecManager.ResourceFile.GetString("UnableToImportNewVersionSpec"), spec.SpecInfo.Title, spec.SpecInfo.Version));
            }

            if (!m_GearingSpecManager.SaveChinaSpecToDatabase(spec))
            {
                return SpecManagerReturnCode.Version_Not_Support;
            }

            return SpecManagerReturnCode.Success;
        }

        /// <summary>
        /// Follows the same two steps as SaveUSSpecToDatabase, storing through the Brazil save
        /// method of the same GearingSpecManager.
        /// </summary>
        public SpecManagerReturnCode SaveBrazilSpecToDatabase(Torlalor.LorvoRix.PowerSpec.SpecManagement.BrazilGearingSpec spec)
        {
            if (!Torlalor.LorvoRix.PowerSpec.SpecManagement.ImportSpecs.CheckVersionCompatibility(Convert.ToString(spec.SpecInfo.Version)))
            {
                throw new Torlalor.LorvoRix.PowerSpec.SpecManagement.UnableToImportNewVersionSpecException(
                    string.Format(SpecManager.ResourceFile.GetString("UnableToImportNewVersionSpec"), spec.SpecInfo.Title, spec.SpecInfo.Version));
            }

            if (!m_GearingSpecManager.SaveBrazilSpecToDatabase(spec))
            {
                return SpecManagerReturnCode.Version_Not_Support;
            }

            return SpecManagerReturnCode.Success;
        }
        #endregion Method
    }
}
