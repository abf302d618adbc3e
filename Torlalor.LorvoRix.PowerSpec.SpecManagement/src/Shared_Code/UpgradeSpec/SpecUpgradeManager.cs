/*
 * Reads a 4.x .par spec file back into 5.x FeatureSpec objects for import. UpgradeSpec
 * deserializes the file and, for each record, converts the header with UpgradeSpecInfo and drops
 * specs from another market. It then converts parameters and profile answers through lookups in
 * the ECM configuration and program data databases and passes the result to
 * ImportSpecs.UpdateParameterList. The answer maps here undo the ones CEHotSpecExporter applies on
 * export. A failed lookup for a single record is tolerated. Any exception that reaches UpgradeSpec
 * ends the whole run with SpecUpgradeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// used to upgrade the exising spec
    /// </summary>
    public class SpecUpgradeManager
    {
        /// <summary>
        /// The program data database, which holds ProfileConfiguration.
        /// </summary>
        private SqlCeConnection m_DBConnection2 = SpecManager.Instance.DatabaseConnection_Program_Data;

        /// <summary>
        /// Starts on the ECM configuration database. UpgrateProfileList switches it to the program
        /// data database and UpgrateParameterList switches it back. GetSysNameIdFor50 queries
        /// whichever one it holds at the time.
        /// </summary>
        private SqlCeConnection m_DBConnection = SpecManager.Instance.EcmConfigDatabaseConnection;

        /// <summary>
        /// used to map the RB spec running on Biggie
        /// </summary>
        private Dictionary<int, int> m_MappAplicationType;

        /// <summary>
        /// constructor that creates the mapAplicationType 
        /// </summary>
        public SpecUpgradeManager()
        {
            // Keys are 4.x application values and values are the 5.x ones, the exact inverse of
            // CEHotSpecExporter's map; for example, 4.x 0 becomes 5. The 4.x values 3 and 10, and
            // anything above 17, have no entry and read as 0 in GetProfileAnswer.
            m_MappAplicationType = new Dictionary<int, int>();
            m_MappAplicationType.Add(0, 5);
            m_MappAplicationType.Add(1, 6);
            m_MappAplicationType.Add(2, 8);

            m_MappAplicationType.Add(4, 10);
            m_MappAplicationType.Add(5, 2);
            m_MappAplicationType.Add(6, 3);

            m_MappAplicationType.Add(7, 0);
            m_MappAplicationType.Add(8, 1);
            m_MappAplicationType.Add(9, 4);

            m_MappAplicationType.Add(11, 9);
            m_MappAplicationType.Add(12, 14);
            m_MappAplicationType.Add(13, 12);

            m_MappAplicationType.Add(14, 7);
            m_MappAplicationType.Add(15, 15);
            m_MappAplicationType.Add(16, 13);

            m_MappAplicationType.Add(17, 11);

        }


        /// <summary>
        /// main function that calls all other functions, reads old spec file and returns the converted FeatureSpecDB
        /// </summary>
        /// <param name="fileName">old spec file name</param>
        /// <param name="pcid">pc id</param>
        public SpecDB UpgradeSpec(string fileName, string pcid)
        {
            try
            {
                SpecDB _Specs = new SpecDB();
                Torlalor.LorvoRix.PowerSpec.SpecManagement.FeatureSpec featureSpec5x;
                // A missing file or one that is not FeatureSpecDB XML throws here, and the catch
                // below turns that into SpecUpgradeException.
                FeatureSpecDB featureSpecDb4x = DeserializeFeatureSpecDB(fileName);
                Torlalor.LorvoRix.PowerSpec.SpecManagement.FeatureSpec onFeatureSpec;
                if (featureSpecDb4x.items != null)
                {
                    bool _isReadSpec = false;
                    // items builds a new array on every read, so the records are copied again each
                    // time the loop touches it.
                    for (int i = 0; i < featureSpecDb4x.items.Length; i++)
                    {
                        featureSpec5x = new Torlalor.LorvoRix.PowerSpec.SpecManagement.FeatureSpec();
                        featureSpec5x.SpecInfo = UpgradeSpecInfo(featureSpecDb4x.items[i]);
                        // if its from the old version of database with only column version then set default os spec db version

                        if (string.IsNullOrEmpty(featureSpec5x.SpecInfo.Market))
                        {
                            // An empty market is taken as US_Canada and an empty language as
                            // English before the market check. Such a spec is therefore imported
                            // only when the current market setting is US_Canada.
                            featureSpec5x.SpecInfo.Market = MarketingSetting.US_Canada.ToString();
                        }

                        if (string.IsNullOrEmpty(featureSpec5x.SpecInfo.Language))
                        {
                            featureSpec5x.SpecInfo.Language = Languages.EN.ToString();
                        }

                        // A spec for another market goes no further: its title is recorded in
                        // ImportSpecs.UnImportedSpecTitles and it is left out of the result,
                        // without any database lookups.
                        if (featureSpec5x.SpecInfo.Market != SpecManager.Instance.MarketSetting.ToString())
                        {
                            ImportSpecs.UnImportedSpecTitles.Add(featureSpec5x.SpecInfo.Title);
                        }
                        else
                        {
                            // A hot spec whose PCID holds several '|' separated ids and contains
                            // pcid, at any position, is narrowed to just pcid.
                            if (featureSpec5x.SpecInfo.HotSpec && featureSpec5x.SpecInfo.PCID.Split('|').Length>1 && featureSpec5x.SpecInfo.PCID.IndexOf(pcid) >= 0)
                            {
                                // For example, a PCID of A|B|C with pcid B becomes B, which then
                                // passes the exact comparison for _isReadSpec below.
                                featureSpec5x.SpecInfo.PCID = pcid;

                            }

                            featureSpec5x.Parameters = UpgrateParameterList(featureSpecDb4x.items[i]);
                            featureSpec5x.Profile = UpgrateProfileList(featureSpecDb4x.items[i]);


                            var enginespecmanager = new EngineSpecManager();
                            // The spec is passed by ref, so featureSpec5x may refer to a different
                            // object after this call.
                            enginespecmanager.UpdateProfileDataFromTemplate(featureSpec5x.Profile, ref featureSpec5x);

                            EngineProfile profile = EngineProfile.GetEngineProfile();
                            // The engine id comes from the current engine profile, not from the
                            // spec file.
                            featureSpec5x.SpecInfo.EngineId = ProfileManager.ProfileDatabase.GetEngineClass(String.Empty, profile);

                            string SpecStatusReason;
                            _isReadSpec = false;
                            // Only an exact PCID match marks the spec as read. A hot spec narrowed
                            // above matches; a multi-id PCID that does not contain pcid does not.
                            if (featureSpec5x.SpecInfo.PCID == pcid)
                            {
                                _isReadSpec = true;
                            }

                            onFeatureSpec = ImportSpecs.UpdateParameterList(featureSpec5x, _isReadSpec, out SpecStatusReason);
                            _Specs.AddItem(onFeatureSpec);
                        }                           
                    }
                }
                return _Specs;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "SpecUpgradeManager_UpdateSpec caught an exception. exp=" + exp.Message + exp.StackTrace);
                // Every failure is logged and replaced by SpecUpgradeException, from reading the
                // file to converting one spec's header. The details reach only the log, and the
                // specs converted so far are discarded.
                throw new SpecUpgradeException();
            }
        }

        /// <summary>
        /// Deserializes the old specs in to the structures
        /// </summary>
        private FeatureSpecDB DeserializeFeatureSpecDB(string fileName)
        {
            TextReader tr = null;
            try
            {
                tr = new StreamReader(fileName);
                //serializer to deserialize 4.x specs
                XmlSerializer sFeatureSpecDB = new XmlSerializer(typeof(FeatureSpecDB));
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs are refused and nothing external is resolved, so a file with a DOCTYPE
                // throws instead of being parsed.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(tr, readerSettings))
                {
                    FeatureSpecDB fSpecDB = (FeatureSpecDB)sFeatureSpecDB.Deserialize(xmlReader);
                    // No catch is used here; exceptions reach UpgradeSpec after the finally block
                    // has closed the reader.
                    return fSpecDB;
                }
            }
            finally
            {
                if (tr != null)
                {
                    tr.Close();
                }
            }
        }

        #region From old structures to 5.x structures

        /// <summary>
        /// upgrades old specInformationStructure to the new Spec information (5.x)
        /// </summary>
        /// <param name="featureSpec_4x">4.x spec Information structure</param>
        /// <returns>5.x spec Information structure</returns>
        private SpecInformation UpgradeSpecInfo(FeatureSpec featureSpec_4x)
        {
            SecurityService sService = new SecurityService();
            SpecInformation newSpecInfo = new SpecInformation();
            newSpecInfo.HotSpec = featureSpec_4x.m_Info.IsHotSpec;
            if (featureSpec_4x.m_Info.m_ExpirationDate == string.Empty || featureSpec_4x.m_Info.m_ExpirationDate == null)
            {
                // With no expiration string, StartDate keeps its initial value. A
                // 'start|expiration' pair sets both dates, and a single value sets only the
                // expiration.
                newSpecInfo.Expiration = DateTime.MinValue;
            }
            else if (featureSpec_4x.m_Info.m_ExpirationDate.Split('|').Length > 1)
            {
                newSpecInfo.Expiration = DateTime.Parse(featureSpec_4x.m_Info.m_ExpirationDate.Split('|')[1]);
                newSpecInfo.StartDate = DateTime.Parse(featureSpec_4x.m_Info.m_ExpirationDate.Split('|')[0]);
            }
            else
            {
                newSpecInfo.Expiration = DateTime.Parse(featureSpec_4x.m_Info.m_ExpirationDate);
            }
            newSpecInfo.PCID = featureSpec_4x.m_Info.m_PCID;
            newSpecInfo.ReadTrip = featureSpec_4x.m_Info.m_ReadTrip;
            newSpecInfo.SpecId = -1;
            // These are the first eight characters of the 4.x spec id, the part that
            // CEHotSpecExporter builds from the creator. A shorter or null id throws, and
            // UpgradeSpec reports that as SpecUpgradeException.
            string creator = featureSpec_4x.m_Info.m_SpecID.Substring(0, 8);
            newSpecInfo.Creator = creator;

            if (featureSpec_4x.m_Info.m_CreationDateTime == string.Empty || featureSpec_4x.m_Info.m_CreationDateTime == null)
            {
                // A missing creation time is treated the same way as a missing expiration.
                newSpecInfo.TimeStamp = DateTime.MinValue;
            }
            else
            {
                newSpecInfo.TimeStamp = DateTime.Parse(featureSpec_4x.m_Info.m_CreationDateTime);
            }
            newSpecInfo.Title = featureSpec_4x.m_Info.m_SpecTitle;
            newSpecInfo.SpecVersion = featureSpec_4x.m_Info.m_PSVersion;
            newSpecInfo.TripPath = featureSpec_4x.m_Info.m_TripPath;

            // The slots are read as the exporter writes them: master in 0, new master in 1 and
            // new reset in 2.
            newSpecInfo.MasterPassword = featureSpec_4x.m_Info.Passwords[0];
            newSpecInfo.NewMasterPassword = featureSpec_4x.m_Info.Passwords[1];
            newSpecInfo.NewResetPassword = featureSpec_4x.m_Info.Passwords[2];

            return newSpecInfo;
        }
        /// <summary>
        /// Upgrades the old spec parameterlist to the new 5.x tamplate structure list
        /// </summary>
        /// <param name="featureSpec_4x">old spec</param>
        /// <returns>5.x new list</returns>
        List<TemplateStructure> UpgrateParameterList(FeatureSpec featureSpec_4x)
        {
            List<TemplateStructure> parameterList = new List<TemplateStructure>();
            try
            {
                // Resets the connection because UpgrateProfileList, run for the previous spec,
                // switched m_DBConnection to the program data database, and GetSysNameIdFor50
                // reads from this field.
                m_DBConnection = SpecManager.Instance.EcmConfigDatabaseConnection;

                for (int i = 0; i < featureSpec_4x.m_SpecData.m_Records.Length; i++)
                {
                    // Records named Password_Adjustment_New are dropped before any lookup.
                    if (featureSpec_4x.m_SpecData.m_Records[i].m_SystemName.Equals("Password_Adjustment_New"))
                    {
                        continue;
                    }
                    TemplateStructure templateData = new TemplateStructure();
                    // A system name not in the enum has no 5.x id, so its record is skipped like
                    // an unmapped one and the loop goes on with the next.
                    SystemName systemName;
                    templateData.SystemNameId = Enum.TryParse(featureSpec_4x.m_SpecData.m_Records[i].m_SystemName, true, out systemName) ? GetSysNameIdFor50((int)systemName) : -1;
                    // Both -1 (no enum member, no map row or a failed query) and 0 drop the
                    // record.
                    if (templateData.SystemNameId > 0)
                    {
                        // the value of these parameters is not taken over
                        if (templateData.SystemNameId != 13 && templateData.SystemNameId != 17 && templateData.SystemNameId != 12)
                        {
                            templateData.Value = Convert.ToDouble(featureSpec_4x.m_SpecData.m_Records[i].m_Value);
                        }
                        templateData.AllowTransfer = true;
                        parameterList.Add(templateData);
                    }

                }
            }
            catch (Exception exp)
            {
                // A null record array or any other error is only logged, and the caller gets the
                // partial list.
                LoggingManager.Logger.Log(LoggingLevels.Error, "Upgrade parameter list caught an exception, exp=" + exp.Message + exp.StackTrace);
            }
            return parameterList;
        }

        /// <summary>
        /// upgrades the old spec profile list to the 5.x Profile structure list
        /// </summary>
        /// <param name="featureSpec_4x">old spec</param>
        /// <returns>5.x profile structure list</returns>
        List<Profile> UpgrateProfileList(FeatureSpec featureSpec_4x)
        {
            List<Profile> spec5xProfile = new List<Profile>();
            try
            {
                // This switch affects only later GetSysNameIdFor50 calls; GetProfileIdFor50 uses
                // m_DBConnection2.
                m_DBConnection = SpecManager.Instance.DatabaseConnection_Program_Data;
                for (int i = 0; i < featureSpec_4x.m_ProfileAnswer.items.Length; i++)
                {
                    Profile profile = new Profile();
                    // The 4.x question is matched by its ProfileQuestion enum name against
                    // Question_Text_42. No match gives -1, and the answer then passes through
                    // GetProfileAnswer unchanged.
                    profile.QuestionId = GetProfileIdFor50(featureSpec_4x.m_ProfileAnswer.items[i].ProfileQuestionID.ToString());
                    // Converted with the 5.x question id, the same id CEHotSpecExporter switches
                    // on, so each case undoes the export conversion.
                    profile.EnglishValue = GetProfileAnswer(profile.QuestionId, featureSpec_4x.m_ProfileAnswer.items[i].Answer);
                    // An entry whose question id is -1 is still added.
                    spec5xProfile.Add(profile);
                }
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "UpgrateProfileList caught an exception, exp=" + exp.Message + exp.StackTrace);
            }

            return spec5xProfile;
        }

        /// <summary>
        /// maps the answers before returning to the ECM
        /// </summary>
        /// <param name="questionID">profile question</param>
        /// <param name="answer">question to be mapped</param>
        /// <returns></returns>
        private int GetProfileAnswer(int questionID, int answer)
        {
            int ECMValue = 0;
            // Mirrors CEHotSpecExporter.GetProfileAnswer. The on/off questions flip the same way,
            // question 2 uses the inverse application map, 8 the inverse weight map, and 19
            // subtracts one instead of adding it.
            switch (questionID)
            {
                case 1:
                    ECMValue = answer;
                    break;
                case 2:
                    m_MappAplicationType.TryGetValue(answer,out ECMValue);
                    break;
                case 3:
                    if (answer == 0)
                    {
                        ECMValue = 1; //on
                    }
                    else
                    {
                        ECMValue = 0;
                    }
                    break;
                case 4:
                    if (answer == 0)
                    {
                        ECMValue = 1; //on
                    }
                    else
                    {
                        ECMValue = 0;
                    }
                    break;

                case 5:
                    if (answer == 0)
                    {
                        ECMValue = 1; //on
                    }
                    else
                    {
                        ECMValue = 0;
                    }
                    break;
                case 6:
                    ECMValue = answer;
                    break;
                case 9:
                    if (answer == 0)
                    {
                        ECMValue = 1; //on
                    }
                    else
                    {
                        ECMValue = 0;
                    }
                    break;
                case 10:
                    ECMValue = answer;
                    break;
                case 11:
                    ECMValue = answer;
                    break;
                case 12:
                    if (answer == 0)
                    {
                        ECMValue = 1; //on
                    }
                    else
                    {
                        ECMValue = 0;
                    }
                    break;
                case 13:
                    ECMValue = answer;
                    break;
                case 14:
                    if (answer == 0)
                    {
                        ECMValue = 1; //on
                    }
                    else
                    {
                        ECMValue = 0;
                    }
                    break;
                case 19:
                    // For example, a 4.x value of 3 comes back as 2.
                    ECMValue = answer - 1;       // how=0; trip=1; odo=2; both=3
                    break;
                case 8:
                    ECMValue = MapGrossWeight(answer);
                    break;
                default:
                    ECMValue = answer;
                    break;

            }

            return ECMValue;
        }

        
        /// <summary>
        /// MapGrossWeight
        /// </summary>
        private int MapGrossWeight(int answer)
        {
            // 4.x codes 0 to 4 turn back into the 5.x answers 0, 2, 5, 11 and 12, and any other
            // code gives -1. For example, 3 becomes 11.
            switch (answer)
            {
                case  0: return 0;//    1. Unrestricted
                case  1:return 2;//    2. 31,000 lbs
                case  2:return 5;//    3. 35,000 lbs  
                case  3:return 11;//    4. 65,000 lbs
                case  4:return 12;//    5. 80,000 lbs
                default: return -1;
            }
        }

        /// <summary>
        /// get the profile question id in 5.x
        /// </summary>
        /// <param name="sysName42"> 4.x  profile question id</param>
        /// <returns> 5.x  profile question id</returns>
        private int GetProfileIdFor50(string sysName42)
        {
            int questionId50 = -1;
            try
            {
                SqlCeCommand _newCommand = new SqlCeCommand("SELECT DISTINCT Question_ID FROM ProfileConfiguration where Question_Text_42 = @sysName42", m_DBConnection2);
                _newCommand.Parameters.AddWithValue("@sysName42", sysName42);
                // No matching row makes the int cast of a null result throw, so the method returns
                // -1, the same as for a failed query.
                questionId50 = (int)_newCommand.ExecuteScalar();
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "GetProfileIdFor50 caught an exception, exp=" + exp.Message + exp.StackTrace);
                questionId50 = -1;
            }
            return questionId50;
        }

        private int GetSysNameIdFor50(int sysNameId42)
        {
            int sysNameId50 = -1;
            try
            {
                // Looks up the 5.x id for the 4.x id in SystemNameMap, on whichever database
                // m_DBConnection points to at the time.
                SqlCeCommand _newCommand = new SqlCeCommand("SELECT DISTINCT System_Name_Id FROM SystemNameMap where SystemNameId_42 = @sysNameId42", m_DBConnection);
                _newCommand.Parameters.AddWithValue("@sysNameId42", sysNameId42.ToString());
                sysNameId50 = (int)_newCommand.ExecuteScalar();
            }
            catch (Exception exp)
            {
                sysNameId50 = -1;
                LoggingManager.Logger.Log(LoggingLevels.Error, "GetSysNameIdFor50 caught an exception. System Name ID= " + sysNameId42 + " exp=" + exp.Message + exp.StackTrace);
            }

            return sysNameId50;
        }

        #endregion From old structures to 5.x structures

     
        public void UpgradeExistingSpec()
        { 
          
        }
        
    }
}
