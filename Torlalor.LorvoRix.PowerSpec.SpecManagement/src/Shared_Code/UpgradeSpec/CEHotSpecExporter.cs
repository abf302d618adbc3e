/*
 * Turns one 5.x FeatureSpec into a single-spec FeatureSpecDB in the 4.3 layout and writes it as an
 * XML .par file into HotSpecFolder. ExportHotSpecForCE drives the steps in order.
 * CreateFeatureSpecInfo copies the header. CreateProfileForCE converts the profile answers and
 * also sets the engine and application ids in that header. CreateSpecData maps each parameter
 * through the 4.3 system name table and encrypts passwords into the header. SerializeObject writes
 * the file and passes it to CrcFile. The answer conversions here mirror the ones
 * SpecUpgradeManager uses to read such files back.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Globalization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    public class CEHotSpecExporter
    {
        /// <summary>
        /// Connection to the ECM configuration database, taken from SpecManager when the exporter
        /// is constructed; GetSysNameIdFor50 runs its 4.3 map lookups on it.
        /// </summary>
        private SqlCeConnection m_DBConnection = SpecManager.Instance.EcmConfigDatabaseConnection;
        /// <summary>
        /// Used both to encrypt the password values in CreateSpecData and to pass the finished file
        /// to CrcFile.
        /// </summary>
        private SecurityService m_securityService = new SecurityService();
        /// <summary>
        /// used to map APPLICATION TYPE and values for multiple 4.x spec support
        /// </summary>
        private Dictionary<int, int> m_MappAplicationType;
        /// <summary>
        /// holder of selected spec
        /// </summary>
        private Torlalor.LorvoRix.PowerSpec.SpecManagement.FeatureSpec m_Spec5x;
        /// <summary>
        /// The folder the hot specs are written to: Common\HotSpecs in the Torlalor folder of the common
        /// application data, beside the PowerSpec5 folder whose sync takes them to the handheld. A host
        /// whose data folder lies elsewhere (under Mono the common application data is /usr/share) sets it.
        /// </summary>
        public static string HotSpecFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Torlalor\\Common\\HotSpecs";

        /// <summary>
        /// constructor, calls the mapp function
        /// </summary>
        public CEHotSpecExporter()
        {
            // The map has to exist before any export, because GetProfileAnswer reads it for
            // question 2.
            ApplicationMappinigForCE();
        }

        /// <summary>
        /// maps the application value   
        /// {OnHighway_2Axle = 0,OnHighway_3Axle, OnHighway_4_5Axle, OnHighway_6AxleAndUp, Coach, Bus_Transit, OnHighway_Severe, OffHighway_DumpTruckST55, OffHighway_DumpTruckST75, 
        ///OffHighway_DumpTruckST90,  OilField, SideDump, BoxVan, Rail, UtilityVocational}
        /// </summary>
        private void ApplicationMappinigForCE()
        {
            // Keys are 5.x application values and values are the 4.x ones, so a 5.x value of 5 is
            // written as 0. Keys 0 to 15 are all present, so only 16 or more, or a negative value,
            // finds no entry; TryGetValue then leaves 0. The 4.x values 3 and 10 are never
            // produced.
            m_MappAplicationType = new Dictionary<int, int>();
            m_MappAplicationType.Add(5, 0);
            m_MappAplicationType.Add(6, 1);
            m_MappAplicationType.Add(8, 2);

            m_MappAplicationType.Add(10, 4);
            m_MappAplicationType.Add(2, 5);
            m_MappAplicationType.Add(3, 6);

            m_MappAplicationType.Add(0, 7);
            m_MappAplicationType.Add(1, 8);
            m_MappAplicationType.Add(4, 9);

            m_MappAplicationType.Add(9, 11);
            m_MappAplicationType.Add(14, 12);
            m_MappAplicationType.Add(12, 13);

            m_MappAplicationType.Add(7, 14);
            m_MappAplicationType.Add(15, 15);
            m_MappAplicationType.Add(13, 16);

            m_MappAplicationType.Add(11, 17);
        }

        /// <summary>
        /// exports the 4.x version .par file for CE back end
        /// </summary>
        public bool ExportHotSpecForCE(Torlalor.LorvoRix.PowerSpec.SpecManagement.FeatureSpec specToExport)
        {
            bool isExportSucceed = false;
            FeatureSpecDB fsdb = new FeatureSpecDB();
            m_Spec5x = specToExport;

            try
            {
                fsdb = new FeatureSpecDB();

                FeatureSpec spec = new FeatureSpec();
                // The header is built and attached to spec before CreateProfileForCE runs, because
                // that method writes the engine and application ids into spec.m_Info.
                FeatureSpecInfo specInfo = CreateFeatureSpecInfo(m_Spec5x);
                spec.m_Info = specInfo;

                spec.m_ProfileAnswer = new ProfileAnswer(CreateProfileForCE(m_Spec5x, spec));
                // specInfo goes in by ref so CreateSpecData can put the encrypted master, new
                // master and new reset passwords into its Passwords slots 0, 1 and 2.
                spec.m_SpecData = new SpecData(CreateSpecData(m_Spec5x, ref specInfo));
                fsdb.AddItem(spec);

                // Replaces the default, which FeatureSpecDB takes from the running product
                // version, so the file declares the 4.3 format.
                fsdb.m_Version = "4.3.0.0";
                
                // A failure anywhere above, including a title that cannot form a file name, lands
                // in the catch, which logs it and makes the method return false instead of
                // throwing.
                SerializeObject(fsdb);

                isExportSucceed = true;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "ExportHot Spec for QC caught an exception. exp= " + ex.Message + ex.StackTrace);
                isExportSucceed = false;
            }
            return isExportSucceed;
        }

        /// <summary>
        /// serializes the objects in to .par file
        /// </summary>
        /// <param name="fSpecDb">list of Feature spec</param>
        private void SerializeObject(FeatureSpecDB fSpecDb)
        {
            XmlSerializer serializeObject = new XmlSerializer(typeof(FeatureSpecDB));
            // The same object is serialized; no copy is made.
            FeatureSpecDB featureSpecDB = fSpecDb;

            // Creates the folder on first export, so a fresh machine needs no setup step.
            if (!Directory.Exists(HotSpecFolder))
            {
                Directory.CreateDirectory(HotSpecFolder);
            }

            // The name comes from the title of the first spec, which is the only one
            // ExportHotSpecForCE adds. XmlWriter.Create overwrites an existing file, so exporting
            // another spec with the same title replaces the earlier file.
            String fileName = HotSpecFolder + "\\" + fSpecDb.items[0].m_Info.m_SpecTitle + ".par";

            XmlWriter sw = System.Xml.XmlWriter.Create(fileName);
            serializeObject.Serialize(sw, featureSpecDB);
            // The writer is closed before the file is handed to CrcFile, so the complete XML is on
            // disk at that point.
            sw.Close();
            m_securityService.CrcFile(fileName,"FeatureSpecDB");
        }

        private FeatureSpecInfo CreateFeatureSpecInfo(Torlalor.LorvoRix.PowerSpec.SpecManagement.FeatureSpec spec5x)
        {
            // Only the version is taken from the 5.x spec at construction; the other header fields
            // start empty and are set below.
            FeatureSpecInfo specInfo = new FeatureSpecInfo(string.Empty, string.Empty, string.Empty, spec5x.SpecInfo.SpecVersion);
            specInfo.IsHotSpec = spec5x.SpecInfo.HotSpec;
            // Start and expiration are joined with '|' in invariant format. UpgradeSpecInfo splits
            // on '|' and reads part 0 as the start and part 1 as the expiration.
            specInfo.m_ExpirationDate = spec5x.SpecInfo.StartDate.ToString(CultureInfo.InvariantCulture) + "|" + spec5x.SpecInfo.Expiration.ToString(CultureInfo.InvariantCulture);
            specInfo.m_PCID = spec5x.SpecInfo.PCID;
            specInfo.m_ReadTrip = spec5x.SpecInfo.ReadTrip;
            // The creator comes first in this id, and UpgradeSpecInfo reads only its first eight
            // characters back as the creator.
            specInfo.m_SpecID = spec5x.SpecInfo.Creator + spec5x.SpecInfo.StartDate.ToString();
            specInfo.m_CreationDateTime = spec5x.SpecInfo.TimeStampString;
            specInfo.m_SpecTitle = spec5x.SpecInfo.Title;
            specInfo.m_TripPath = spec5x.SpecInfo.TripPath;

            return specInfo;
        }

        /// <summary>
        /// GenerateSpecPCID
        /// </summary>
        private string GenerateSpecPCID(Torlalor.LorvoRix.PowerSpec.SpecManagement.FeatureSpec spec5x)
        {
            // A DateTimeFormatInfo made with new is culture-independent, so the month abbreviation
            // does not depend on the machine's culture.
            DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
            string month = dateTimeFormat.GetAbbreviatedMonthName(spec5x.SpecInfo.StartDate.Month);
            // Year, day, hour, minute and second are written without zero padding. The commas and
            // dashes in the format string appear literally after the PCID.
            return string.Format("{0},{1}-,{2}-{3}{4}{5}{6}", spec5x.SpecInfo.PCID, spec5x.SpecInfo.StartDate.Year.ToString(), month, spec5x.SpecInfo.StartDate.Day.ToString(),
                spec5x.SpecInfo.StartDate.Hour.ToString(), spec5x.SpecInfo.StartDate.Minute.ToString(), spec5x.SpecInfo.StartDate.Second.ToString());
        }

        private QuestionAnswerStructure[] CreateProfileForCE(Torlalor.LorvoRix.PowerSpec.SpecManagement.FeatureSpec spec5x, FeatureSpec spec)
        {
            List<QuestionAnswerStructure> profilelist = new List<QuestionAnswerStructure>();
            int answer;
            // Each kept answer becomes one QuestionAnswerStructure whose id is the 5.x question id
            // cast to the 4.x ProfileQuestion enum, so the two numberings are taken to agree for
            // every id that the enum defines.
            foreach (Torlalor.LorvoRix.PowerSpec.ProfileManagement.Profile item in spec5x.Profile)
            {
                // Question 38 is left out of the exported profile entirely, as are the questions the
                // older format has no id for (the serializer refuses them, and no file was written).
                if (item.QuestionId != 38 && Enum.IsDefined(typeof(ProfileQuestion), item.QuestionId)) // no need for the rev_flag in RB
                {


                ProfileQuestion ParameterId = (ProfileQuestion)item.QuestionId;
                // EnglishValue is converted by GetProfileAnswer, which switches on the same 5.x
                // question id.
                answer = GetProfileAnswer(item.QuestionId, item.EnglishValue);
                QuestionAnswerStructure profile = new QuestionAnswerStructure();
                profile.ProfileQuestionID = ParameterId;
                profile.Answer = answer;

                profilelist.Add(profile);
                    // Engine (1) and application (2) answers are also copied into the header in
                    // their converted form. This is why spec.m_Info must already be set when this
                    // method runs.
                    if (item.QuestionId == 1)  // engine id
                    {
                        spec.m_Info.m_EngineId = answer;
                    }
                    else if (item.QuestionId == 2)  // application
                    {
                        spec.m_Info.m_AppId = answer;
                    }
                }

            }

            return profilelist.ToArray();
        }

        private SpecValueStructure[] CreateSpecData(Torlalor.LorvoRix.PowerSpec.SpecManagement.FeatureSpec spec5x, ref FeatureSpecInfo specInfo)
        {
            List<SpecValueStructure> speclist = new List<SpecValueStructure>();
            int sysid;
            string paramType;
            foreach (TemplateStructure item in spec5x.Parameters)
            {
                sysid = -1;
                SpecValueStructure spec = new SpecValueStructure();

                // Presentation features get their id corrected first, because the lookup below
                // works on the corrected id. Assigning a property of a foreach variable only
                // compiles for a reference type, so the corrected id is written onto the caller's
                // parameter and stays there after export.
                if (item.UiType == UiTypes.Presentation_Feature)
                {
                    item.SystemNameId = FixWrongPresentationFeature(item);
                }
                // Returns -1 when the 5.x id has no row in the 4.3 map or when the query fails.
                sysid = GetSysNameIdFor50(item.SystemNameId);
                paramType = item.UiType.ToString();

                // An unmapped parameter is still exported, with value -1, its category id as type
                // and its ECM system name. Both branches write the 5.x id into m_SystemID; the
                // looked-up 4.3 id only decides which branch runs.
                if (sysid == -1)
                {
                    spec.m_SystemID = item.SystemNameId.ToString();
                    spec.m_Type = item.CategoryId.ToString();
                    spec.m_SystemName = item.EcmSystemName.ToString();
                    spec.m_Value = "-1";
                }
                else
                {
                    // Password_Master_New is tested before Password_Master because the longer name
                    // contains the shorter one; in the reverse order a new master password would
                    // land in slot 0. A password name that matches none of the three leaves
                    // PWResult empty.
                    if (item.EcmSystemName.ToString().Contains("Password"))
                    {
                        StringBuilder PWResult = new StringBuilder();
                        if (item.EcmSystemName.ToString().Contains("Password_Master_New"))  //added onFeature.NewMasterPassword 
                        {
                            StringBuilder PasswordToEncrypt = new StringBuilder(spec5x.SpecInfo.NewMasterPassword);
                            m_securityService.EncryptString(PasswordToEncrypt.ToString(), out PWResult);
                            specInfo.Passwords[1] = PWResult.ToString();
                        }
                        else if (item.EcmSystemName.ToString().Contains("Password_Master")) //added onFeature.MasterPassword 
                        {
                            StringBuilder PasswordToEncrypt = new StringBuilder(spec5x.SpecInfo.MasterPassword);
                            m_securityService.EncryptString(PasswordToEncrypt.ToString(), out PWResult);
                            specInfo.Passwords[0] = PWResult.ToString();
                        }
                        else if (item.EcmSystemName.ToString().Contains("Password_Reset_New")) //added feature.NewResetPassword
                        {
                            StringBuilder PasswordToEncrypt = new StringBuilder(spec5x.SpecInfo.NewResetPassword);
                            m_securityService.EncryptString(PasswordToEncrypt.ToString(), out PWResult);
                            specInfo.Passwords[2] = PWResult.ToString();
                        }

                        // both password will be in systemname field so only add the reset password to spec data
                        if (paramType == UiTypes.Text_Field.ToString())
                        {
                            // An id that the SystemName enum does not define becomes its digits,
                            // because Enum.ToString falls back to the number; the normal path
                            // below names parameters the same way.
                            spec.m_SystemName = ((SystemName)item.SystemNameId).ToString();
                            spec.m_SystemID = item.SystemNameId.ToString();
                            spec.m_Value = PWResult.ToString();
                            spec.m_Type = Get4xParameterType(paramType);
                            speclist.Add(spec);
                            PWResult.Clear();
                            continue;
                        }
                    }
                    // normal parameters
                    spec.m_SystemName = ((SystemName)item.SystemNameId).ToString();
                    spec.m_SystemID = item.SystemNameId.ToString();
                    spec.m_Value = item.Value.ToString();
                    // Get4xParameterType returns an empty type for any UI type other than the four
                    // it knows.
                    spec.m_Type = Get4xParameterType(paramType);
                    speclist.Add(spec);
                }
            }
            return speclist.ToArray();
        }

        /// <summary>
        /// hard-coded because the 5.x templates have wrong sysid for presentation_features
        /// </summary>
        /// <param name="tempstruct"></param>
        /// <returns></returns>
        private int FixWrongPresentationFeature(TemplateStructure tempstruct)
        {
            // Only ids 1081 to 1084 are moved, each to a fixed id: 1081 becomes 1153, and so on up
            // to 1084, which becomes 1156. Every other id is returned unchanged.
            if (tempstruct.SystemNameId == 1081)  // oldsysid= 6181
            {
                return 1153;
            }
            else if (tempstruct.SystemNameId == 1082) //oldsysid= 6182
            {
                return 1154;
            }
            else if (tempstruct.SystemNameId == 1083) //oldsysid= 6183
            {
                return 1155;
            }
            else if (tempstruct.SystemNameId == 1084)   //oldsysid= 6184
            {
                return 1156;
            }
            else
            {
                return tempstruct.SystemNameId;
            }
        }

        private int GetProfileAnswer(int questionID, int answer)
        {

            int ECMValue = 0;
            // Questions 3, 4, 5, 9, 12 and 14 turn an answer of 0 into 1 and any other answer into
            // 0. Question 2 goes through the application map, 8 through MapGrossWeight and 19 is
            // raised by one. All other questions pass through unchanged.
            switch (questionID)
            {
                case 1:
                    ECMValue = answer;
                    break;
                case 2:
                    // A miss leaves ECMValue at 0, because TryGetValue sets its out value to the
                    // default when the key is absent.
                    m_MappAplicationType.TryGetValue(answer, out ECMValue);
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
                    // For example, a 5.x answer of 2 is written as 3; SpecUpgradeManager subtracts
                    // one on the way back.
                    ECMValue = answer + 1;       // how=0; trip=1; odo=2; both=3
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

        private int GetSysNameIdFor50(int sysNameId5x)
        {
            int sysNameId50 = -1;
            try
            {
                SqlCeCommand _newCommand = new SqlCeCommand("SELECT DISTINCT SystemName_ID_4_3  FROM [4_3SpecSystemNameMap] where SystemName_ID_5 = @sysNameId5x", m_DBConnection);
                _newCommand.Parameters.AddWithValue("@sysNameId5x", sysNameId5x.ToString());
                // With no matching row, ExecuteScalar returns null and unboxing it to int throws.
                // The catch turns that into -1, the same result as a failed query.
                sysNameId50 = (int)_newCommand.ExecuteScalar();
            }
            catch (Exception exp)
            {
                sysNameId50 = -1;
                LoggingManager.Logger.Log(LoggingLevels.Error, "GetSysNameIdFor50 caught an exception. System Name ID= " + sysNameId5x + " exp=" + exp.Message + exp.StackTrace);
            }

            return sysNameId50;
        }

        private string GetParameterType(int sysNameId5x)
        {
            string paramType = string.Empty;
            try
            {
                // Reads the UI type from the program data database, not the ECM configuration
                // database used by GetSysNameIdFor50.
                SqlCeCommand _newCommand = new SqlCeCommand("SELECT DISTINCT UI_Type FROM EngineSpecTemplates where System_Name_Id = @sysNameId5x", SpecManager.Instance.DatabaseConnection_Program_Data);
                _newCommand.Parameters.AddWithValue("@sysNameId5x", sysNameId5x.ToString());
                // With no matching row, the null result passes the string cast, so the method
                // returns null; only a failing query gives the empty string.
                paramType = (string)_newCommand.ExecuteScalar();
            }
            catch (Exception exp)
            {
                paramType = string.Empty;
                LoggingManager.Logger.Log(LoggingLevels.Error, "GetParameterType caught an exception. System Name ID= " + sysNameId5x + " exp=" + exp.Message + exp.StackTrace);
            }

            return paramType;
        }
        private int MapGrossWeight(int answer)
        {
            // Only the 5.x answers 0, 2, 5, 11 and 12 have 4.x codes, which are 0 to 4 in that
            // order; any other answer becomes -1. For example, 11 becomes 3.
            switch (answer)
            {
                case 0: return 0;//    1. Unrestricted
                case 2: return 1;//    2. 31,000 lbs
                case 5: return 2;//    3. 35,000 lbs  
                case 11: return 3;//    4. 65,000 lbs
                case 12: return 4;//    5. 80,000 lbs
                default: return -1;
            }
        }

        private string Get4xParameterType(string parameter5xtype)
        {
            string paramType = string.Empty;
            // The cases match the UiTypes member names that CreateSpecData passes in via ToString.
            switch (parameter5xtype)
            {
                case "Text_Field":
                    paramType = "16";
                    break;
                case "Enable_Disable":
                    paramType = "1";
                    break;
                case "Combo_Selection":
                    paramType = "272";
                    break;
                case "Presentation_Feature":
                    paramType = "257";
                    break;
            }

            return paramType;
        }
    }
}
