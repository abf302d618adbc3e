/*
 * Stores engine feature specs as rows of serialized byte arrays in the SQL Server Compact table
 * named by SpecManager.Instance.SelectedEngineSpecDatabase, and reads template and parameter
 * metadata from the program-data and ECM-config connections. The write methods share one pattern:
 * build a parameterized command, attach the shared user-data connection, execute it, and on any
 * exception log, flush the log to file and return false. Saving and deleting reload the spec list
 * through GetSpecListFromDatabase, and SaveSpecToDatabase then searches SpecCollection by title to
 * report the stored id. Loading a spec form takes two calls in order: GetSpecTemplate turns a
 * product-adjusted engine class into a template name, and GetParametersForTemplate uses that name
 * to build a dictionary of TemplateStructure entries keyed by system name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Data.SqlClient;

using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Serialization;

using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

using Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec;
using SystemName = Torlalor.LorvoRix.Common.EcmDataManagement.SystemName;

using System.ComponentModel;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public partial class EngineSpecManager : ISpecManager, INotifyPropertyChanged
    {
        #region Public Methods

        /// <summary>
        /// This method is called from two contexts - one is from saving profile spec; the other is from save a field spec
        /// Save a spec to the database 
        /// </summary>
        public bool SaveSpecToDatabase(FeatureSpec spec, ref int specId)
        {
            bool ret = true;
            try
            {

                //Serialize objects into byte[]
                BinaryFormatter formatter = new BinaryFormatter();
                // Profile, parameters and spec info are serialized into separate byte arrays for
                // separate columns, so UpdateSpecInfoToDatabase and UpdateProfileDataToDatabase
                // can later rewrite one column without touching the others.
                byte[] profileBytes = formatter.ToByteArray(spec.Profile);
                byte[] parameterBytes = formatter.ToByteArray(spec.Parameters);
                byte[] specInfoBytes = formatter.ToByteArray(spec.SpecInfo);
                bool HotSpec = spec.SpecInfo.HotSpec;
                Boolean ReadTrip = spec.SpecInfo.ReadTrip;
                //there are two forms of save spec function. One is insert new spec; one is update the old spec
                SqlCeCommand command; // for CE database
                
                // A SpecId of -1 marks a spec with no stored row, so it takes the INSERT path;
                // Spec_Id is not supplied there, and the new id is only learned afterwards from
                // the title lookup at the end.
                if (spec.SpecInfo.SpecId == -1)
                {
                    //get EngineId from spec.SpecInfo.EngineId
                    string EngineId = Convert.ToString((int)spec.SpecInfo.EngineId);

                    //db write
                    command = new SqlCeCommand("INSERT INTO " + SpecManager.Instance.SelectedEngineSpecDatabase + " (Profile,Parameters,Spec_Info,Version) VALUES(@Profile,@Parameters,@Spec_Info,@version)");
                }
                else
                {
                    String EnginseId = string.Empty;

                    // Reads the first three characters of SpecManager.Instance.SpecVersion as a
                    // number: "9.0.2" gives 9.0, which is below 9.1, so the update also rewrites
                    // Version; "9.1.0" gives 9.1, and the stored Version is left as it was. A
                    // version string shorter than three characters throws, which the catch turns
                    // into a false result.
                    if (double.Parse(SpecManager.Instance.SpecVersion.ToString().Substring(0, 3)) < 9.1)
                    {
                        command = new SqlCeCommand("UPDATE " + SpecManager.Instance.SelectedEngineSpecDatabase + " SET Parameters=@Parameters,Spec_Info=@Spec_Info, Profile=@Profile, Version = @version WHERE Spec_Id=@Spec_Id");
                    }
                    else {
                        command = new SqlCeCommand("UPDATE " + SpecManager.Instance.SelectedEngineSpecDatabase + " SET Parameters=@Parameters,Spec_Info=@Spec_Info, Profile=@Profile WHERE Spec_Id=@Spec_Id");
                    }
                    // Spec_Id is bound only on the update path, because the INSERT text has no
                    // @Spec_Id placeholder.
                    command.Parameters.AddWithValue("@Spec_Id", spec.SpecInfo.SpecId);
                }
                string global_variable_version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Each size is the exact byte length of its array. Spec_Info is bound as Image,
                // while Profile and Parameters are bound as VarBinary.
                command.Parameters.Add("@Profile", System.Data.SqlDbType.VarBinary, profileBytes.Length).Value = profileBytes;
                command.Parameters.Add("@Parameters", System.Data.SqlDbType.VarBinary, parameterBytes.Length).Value = parameterBytes;
                command.Parameters.Add("@Spec_Info", System.Data.SqlDbType.Image, specInfoBytes.Length).Value = specInfoBytes;
                command.Parameters.Add("@version", System.Data.SqlDbType.NVarChar, global_variable_version.Length).Value = global_variable_version;

                // The command does not open the shared user-data connection, so the connection
                // must already be open before ExecuteNonQuery runs.
                command.Connection = SpecManager.Instance.DatabaseConnection_User_Data;
                
                command.ExecuteNonQuery();

                //update the spec list after UI selections have changed
                GetSpecListFromDatabase();

                // Specs flagged for QC are also exported after the database write. An exception
                // from the export is caught below, so the method returns false even though the row
                // has already been written.
                if(spec.SpecInfo.IsForQC)
                {
                    CEHotSpecExporter exporter = new CEHotSpecExporter();
                    exporter.ExportHotSpecForCE(spec);
                }


                // specId is reset to -1 and then set to the Spec_Id of the last SpecCollection
                // entry whose Title matches. With two entries titled the same, the later one wins;
                // with no match, the result stays -1.
                specId = -1;
                //get specId for new spec
                for (int n = 0; n < SpecCollection.Count; n++) {
                    if (SpecCollection[n].Title == spec.SpecInfo.Title) {
                        specId = SpecCollection[n].SpecId;
                    }
                }
            }
            catch (Exception Ex)
            {
                // On any failure the message and stack trace are logged and flushed to file. If
                // the failure comes before the lookup above, the caller's specId keeps the value
                // it had on entry.
                LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_ERROR, "From SaveSpecToDatabase(): save spec to the database encountered an error: " + Ex.Message + Ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
            return ret;
        }

        /// <summary>
        /// Update spec info to the database
        /// </summary>
        /// <param name="specInformation"></param>
        public bool UpdateSpecInfoToDatabase(SpecInformation specInformation)
        {
            // -1 marks a spec that has never been stored, so there is no row to update and the
            // method returns false without touching the database.
            if (specInformation.SpecId == -1)
            {
                return false;
            }

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                byte[] specInfoBytes = formatter.ToByteArray(specInformation);
                // Only the Spec_Info column changes; Profile, Parameters and Version keep their
                // stored values. Unlike SaveSpecToDatabase, no spec list reload follows.
                SqlCeCommand command = new SqlCeCommand("UPDATE " + SpecManager.Instance.SelectedEngineSpecDatabase + " SET Spec_Info=@Spec_Info WHERE Spec_Id=@Spec_Id");

                command.Parameters.Add("@Spec_Info", System.Data.SqlDbType.Image, specInfoBytes.Length).Value = specInfoBytes;
                command.Parameters.AddWithValue("@Spec_Id", specInformation.SpecId);
                command.Connection = SpecManager.Instance.DatabaseConnection_User_Data;
                // The affected-row count is not checked, so an id with no matching row still
                // returns true.
                command.ExecuteNonQuery();
            }
            catch (Exception Ex)
            {
                LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_ERROR, "From UpdateSpecInfoToDatabase(): Update SpecInfo to the database encountered an error: " + Ex.Message + Ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }

            return true;


        }

        /// <summary>
        /// Update profile object to the database
        /// </summary>
        public bool UpdateProfileDataToDatabase(List<Profile> profileList, int specId)
        {
            // -1 marks an unsaved spec and returns false without a database call, as in
            // UpdateSpecInfoToDatabase.
            if (specId == -1)
            {
                return false;
            }

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The whole list is serialized into one blob that replaces the stored Profile
                // column for that row.
                byte[] profileListBytes = formatter.ToByteArray(profileList);
                SqlCeCommand command = new SqlCeCommand("UPDATE " + SpecManager.Instance.SelectedEngineSpecDatabase + " SET Profile=@Profile WHERE Spec_Id=@Spec_Id");
                command.Parameters.Add("@Profile", System.Data.SqlDbType.VarBinary, profileListBytes.Length).Value = profileListBytes;
                command.Parameters.AddWithValue("@Spec_Id", specId);
                command.Connection = SpecManager.Instance.DatabaseConnection_User_Data;
                command.ExecuteNonQuery();
            }
            catch (Exception Ex)
            {
                LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_ERROR, "From UpdateProfileDataToDatabase(): Update profile data to database encountered an error: " + Ex.Message + Ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update spec version to the database
        /// </summary>
        public bool UpdateSpecVersionToDatabase(String specVersion, int specId)
        {
            if (specId == -1)
            {
                return false;
            }

            try
            {
                SqlCeCommand command = new SqlCeCommand("UPDATE " + SpecManager.Instance.SelectedEngineSpecDatabase + " SET Version=@version WHERE Spec_Id=@Spec_Id");
                // A null version is stored as an empty string rather than a database null;
                // AddWithValue infers both parameter types from the values.
                command.Parameters.AddWithValue("@version", specVersion ?? string.Empty);
                command.Parameters.AddWithValue("@Spec_Id", specId);
                command.Connection = SpecManager.Instance.DatabaseConnection_User_Data;
                command.ExecuteNonQuery();

            }
            catch (Exception Ex)
            {
                LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_ERROR, "From UpdateSpecVersionToDatabase(): Update spec version to database encountered an error: " + Ex.Message + Ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }

            return true;
        }


        /// <summary>
        /// Delete spec with Specid from the database
        /// </summary>
        /// <param name="specId"></param>
        public bool DeleteSpecFromDatabase(int specId)
        {
            try
            {
                // There is no -1 guard here: deleting an id with no row simply affects zero rows.
                // The connection is passed through the constructor rather than assigned
                // afterwards.
                SqlCeCommand command = new SqlCeCommand("DELETE FROM " + SpecManager.Instance.SelectedEngineSpecDatabase + " WHERE Spec_Id=@Spec_Id", SpecManager.Instance.DatabaseConnection_User_Data);
                command.Parameters.AddWithValue("@Spec_Id", specId);

                // Only a positive affected-row count counts as success and reloads the spec list.
                // An id with no row falls through to the final return false without a reload.
                if (command.ExecuteNonQuery() > 0)
                {
                    //update the speclist after delete a spec from the list.
                    GetSpecListFromDatabase();

                    return true;
                }

            }
            catch (Exception Ex)
            {
                LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_ERROR, "From DeleteSpecFromDatabase(): delete spec from the database encountered an error: " + Ex.Message + Ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return false;

            }

            return false;
        }

        /// <summary>
        /// Map profile engine class to spec engine class
        /// </summary>
        /// <param name="engineclass"></param>
        EngineClass GetSpecEngineClass(EngineClass engineclass, string productId)
        {

            // An empty product id, or one not listed in the switch, returns the engine class
            // unchanged.
            if (productId != "")
            {
                // In the PE1/PE2, NGG and EC2 cases each test assigns the value it just matched,
                // so for those products the result always equals the input.
                switch (productId)
                {
                    case "PE1":
                    case "PE2":
                        if (engineclass == EngineClass.ELEC_EIM_DE0206)
                            engineclass = EngineClass.ELEC_EIM_DE0206;
                        if (engineclass == EngineClass.ELEC_DYNAMIC_POWER_DENSITY)
                            engineclass = EngineClass.ELEC_DYNAMIC_POWER_DENSITY;
                        break;
                    case "NGG":
                        if (engineclass == EngineClass.ELEC_EIM_DE0206)
                            engineclass = EngineClass.ELEC_EIM_DE0206;
                        break;
                    case "EC2":
                        if (engineclass == EngineClass.ELEC_DYNAMIC_ENCORE_GAS)
                            engineclass = EngineClass.ELEC_DYNAMIC_ENCORE_GAS;
                        break;
                    // The tests run one after another on the updated value, but no new value
                    // matches a later test, so each input is remapped at most once; for example,
                    // ELEC_DYNAMIC_ENCORE_GAS becomes ELEC_GAS_PREMIUM.
                    case "ENC":
                        if (engineclass == EngineClass.ELEC_DYNAMIC_ENCORE_GAS)
                            engineclass = EngineClass.ELEC_GAS_PREMIUM;
                        if (engineclass == EngineClass.ELEC_EIM_DE0206)
                            engineclass = EngineClass.ELEC_MECHANICAL_IN_HD;
                        if (engineclass == EngineClass.ELEC_DYNAMIC_POWER_DENSITY)
                            engineclass = EngineClass.ELEC_DENSITY_GAS_PREMIUM;
                        break;
                    // For DEL and APX only ELEC_APEX and ELEC_ECHO are remapped, to their
                    // _DELTA_MECH forms; any other class passes through.
                    case "DEL":
                    case "APX":
                        if (engineclass == EngineClass.ELEC_APEX)
                            engineclass = EngineClass.ELEC_APEXDELTA_MECH;
                        if (engineclass == EngineClass.ELEC_ECHO)
                            engineclass = EngineClass.ELEC_ECHODELTA_MECH;
                        break;
                    // From here on the cases ignore the incoming class and return a fixed class
                    // for each product id.
                    case "BDR":
                        engineclass = EngineClass.ELEC_BULLDOG_DEC;
                        break;
                    case "BDH":
                    case "BDF":
                        engineclass = EngineClass.ELEC_BULLDOG;
                        break;
                    case "BAH":
                        engineclass = EngineClass.ELEC_BULLDOG_HYBRID;
                        break;
                    case "BDO":
                        engineclass = EngineClass.ELEC_BULLDOG_DEO;
                        break;
                    default:
                        break;
                }  // End switch
            }

            return engineclass;

        }

        /// <summary>
        /// get spec template for this engine
        /// </summary>
        /// <param name="engineclass"></param>
        public string GetSpecTemplate(EngineClass engineclass, string productId)
        {
            try
            {
                SqlCeResultSet result = null;
                // The product remap happens before the lookup, so the key is the remapped name in
                // upper case: ELEC_APEX with product "DEL" queries "ELEC_APEXDELTA_MECH".
                engineclass = GetSpecEngineClass(engineclass, productId);
                string engine_class_str = engineclass.ToString().ToUpper();

                //get template name from SpecTemplateMapping table for the engine class
                SqlCeCommand command = new SqlCeCommand("SELECT Engine_Class,Template_Name FROM SpecTemplateMapping WHERE Engine_Class=@Engine_Class", SpecManager.Instance.DatabaseConnection_Program_Data);
                command.Parameters.AddWithValue("@Engine_Class", engine_class_str);
                // The mapping is read from the program-data connection, not the user-data
                // connection that the spec writes use.
                result = command.ExecuteResultSet(ResultSetOptions.None);

                if (result != null)
                {
                    while (result.Read())
                    {
                        // The method returns from inside the loop, so the first matching row
                        // decides the template name. No row, a null result set or an exception all
                        // lead to the empty string at the end.
                        return result.GetString(1);
                    }
                }
            }
            catch (Exception Ex)
            {
                LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_ERROR, "From GetSpecTemplate(): get template encountered an error: " + Ex.Message + Ex.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }

            return string.Empty;

        }

        /// <summary>
        /// get parameters from database and put them in a dictionary
        /// </summary>
        /// <param name="template"> spec template name</param>
        public Dictionary<string, TemplateStructure> GetParametersForTemplate(string template, bool fromReadReport, bool excludeDynamicPower, EmissionType emissionType, Dictionary<QuestionId, Profile> profileDic, bool m_DEESpec)
        {
            Dictionary<String, TemplateStructure> PreTemplateit_list = null;
            string baseTableName = string.Empty;
            Dictionary<string, TemplateStructure> mTemplateItList;
            SqlCeResultSet result = null;


            // A null or empty name, or any name not listed in the switch, returns null before any
            // database access.
            if (string.IsNullOrEmpty(template))
                return null;

            // The template name only picks the ECM config table that the second pass queries; many
            // template names share Core2ParameterConfig.
            switch (template)
            {
                case "2017_L9":
                case "2017_B67":
                case "2017_X15":
                case "2017_ISX15":
                case "2013_ISX15":
                case "2013_ISX12":
                case "2013_ISL":
                case "2013_ISB":
                case "2013_ISLG":
                case "2013_ISX12G":
                case "2010_ISX":
                case "2010_ISB":
                case "2010_ISL":
                case "2010_ISC":
                case "2007_ISX":
                case "2007_ISM":
                case "2007_ISB":
                case "2007_ISL":
                case "2007_ISC":
                case "2013_ISC83":
                case "2010_ISD":
                case "2010_ISF":
                case "2010_ISG":
                case "2013_ISV":
                case "2017_X15_Efficiency":
                case "2017_X15_Performance":
                case "2017_X12":
                case "2018_ISX12N":
                case "2018_L9N":
                case "2018_B67N":
                case "2020_X15":
                case "2020_X15_Efficiency":
                case "2020_X15_Efficiency_EX":
                case "2020_X15_Productivity":
                case "2350_X15":
                case "China_ISD":
                case "2021_X15_Efficiency":
                case "2021_X15_Efficiency_EX":
                case "2021_X15_Productivity":
                case "2021_X15_Performance":
                case "2021_X12":
                case "2021_L9":
                case "2021_B67":
                    baseTableName = "Core2ParameterConfig";
                    break;
                case "Core1_HD":
                case "Core1_MR":
                    baseTableName = "DE02ParameterConfig";
                    break;
                case "Apex_Delta":
                    baseTableName = "ApexDeltaParameterConfig";
                    break;
                case "Encore":
                    baseTableName = "EncoreParameterConfig";
                    break;
                case "Echo":
                    baseTableName = "EchoParameterConfig";
                    break;
				case "Celect_Plus":
                    baseTableName = "CelectPlusParameterConfig";
                    break;
                case "CGas_ISB":
                    baseTableName = "CGasParameterConfig";
                    break;
                default:
                    return null;
            }

            try
            {
                // There is no WHERE clause, so every row of the three-table join becomes a
                // candidate, ordered by category, feature and row sequence.
                result = (new SqlCeCommand("SELECT Ecm_System_Name, System_Name_Id, UI_Type,EngineSpecTemplates.Feature_Id,Sequence, Supported_Template,Feature_Sequence,Category_Sequence,EngineTemplateFeatures.Category_Name,Dependency_Id,Min_Dependency,Max_Dependency,Min,Max FROM EngineSpecTemplates INNER JOIN EngineTemplateFeatures ON EngineSpecTemplates.Feature_Id = EngineTemplateFeatures.Feature_Id INNER JOIN EngineTemplateCategories ON EngineTemplateFeatures.Category_Id = EngineTemplateCategories.Category_Id ORDER BY Category_Sequence,Feature_Sequence,Sequence", SpecManager.Instance.DatabaseConnection_Program_Data)).ExecuteResultSet(ResultSetOptions.None);

                //this list contains all the parameters needed for this spec 
                PreTemplateit_list = new Dictionary<string, TemplateStructure>();
                if (result != null)
                {
                    // this is used to set the max length of a value
                    short minLen = 0;
                    short maxLen = 0;
                    while (result.Read())
                    {
                        int supportedTemplate = result.GetInt32(5);

                        TemplateStructure aStruct = new TemplateStructure();
                        // Three text columns are parsed as SystemName names. A value that is not
                        // an enum member throws, which ends the whole first pass and returns null
                        // from the catch below.
                        aStruct.EcmSystemName = (SystemName)Enum.Parse(typeof(SystemName), result.GetString(0));
                        aStruct.FeatureId = (SystemName)Enum.Parse(typeof(SystemName), result.GetString(3));
                        aStruct.CategoryId = (SystemName)Enum.Parse(typeof(SystemName), result.GetString(8));
                        aStruct.DependencyId = result.GetInt32(9);
                        // For the two breakpoint names under the listed templates, DependencyId is
                        // forced to 0, which makes them visible by the rule that follows.
                        if (aStruct.EcmSystemName.ToString() == "LBSC_High_RPM_Breakpoint" || aStruct.EcmSystemName.ToString() == "LBSC_Low_RPM_Breakpoint")
                        {
                            if (template == "2007_HD" || template == "2010_HD" || template == "Core1_MR")
                            { aStruct.DependencyId = 0; }
                        }
                        // Any nonzero DependencyId starts the entry hidden; only entries with no
                        // dependency are shown at first.
                        if (aStruct.DependencyId != 0)
                            aStruct.Show = false;
                        else
                            aStruct.Show = true;
                        aStruct.MinSymbol = result.GetInt32(10);
                        aStruct.MaxSymbol = result.GetInt32(11);

                        // A null Min or Max becomes -2.0, which the length rule below treats as
                        // meaning no range.
                        if (!result.IsDBNull(12))
                            aStruct.Minimum = result.GetDouble(12);
                        else
                            aStruct.Minimum = -2.0;

                        if (!result.IsDBNull(13))
                            aStruct.Maximum = result.GetDouble(13);
                        else
                            aStruct.Maximum = -2.0;

                        // Length is the longer of the two bounds' string forms: Min 0 and Max
                        // 65535 give lengths 1 and 5, so the length is 5. A missing Max gives a
                        // default of 3, even when Min is present.
                        if (aStruct.Maximum != -2.0)
                        {
                            minLen = (short)aStruct.Minimum.ToString().Length;
                            maxLen = (short)aStruct.Maximum.ToString().Length;
                            if (minLen > maxLen)
                                aStruct.Length = minLen;
                            else
                                aStruct.Length = maxLen;
                        }
                        else
                        {
                            aStruct.Length = 3;

                        }

                        aStruct.SystemNameId = result.GetInt32(1);
                        aStruct.UiType = (UiTypes)Enum.Parse(typeof(UiTypes), result.GetString(2));
                        // The key is the SystemName name of System_Name_Id, not EcmSystemName. A
                        // repeated id throws on Add, which the catch below turns into a null
                        // result.
                        PreTemplateit_list.Add(((SystemName)aStruct.SystemNameId).ToString(), aStruct);

                    }
                }

            }
            catch (Exception Ex)
            {
                LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_ERROR, "From GetParametersForTemplate(): getting parameters for a spec from the database encountered an error: " + Ex.Message + Ex.StackTrace);
                return null;
            }
            finally
            {
                // The result set is closed whether or not the first pass succeeded. The same
                // variable is then reused for each per-parameter query below.
                if (result != null)
                {
                    result.Close();
                }
            }

            mTemplateItList = new Dictionary<string, TemplateStructure>();

            // The second pass fills in each candidate from the ECM config database. Only entries
            // found there, or exempt from lookup, reach the returned dictionary.
            foreach (TemplateStructure mparam in PreTemplateit_list.Values)
            {
                try
                {
                    // this UI type have no value to retrieve from database, it's captions 
                    // this SystemNameId are user login in and out about label, which doesn't need to retrieve from database 
                    if (mparam.UiType == UiTypes.Presentation_Feature || mparam.EcmSystemName.ToString().Contains("Password"))
                    {
                        if (mparam.UiType == UiTypes.Presentation_Feature)
                            mparam.Value = 0;
                        mTemplateItList.Add(((SystemName)mparam.SystemNameId).ToString(), mparam);

                        continue;
                    }
                    else
                        mparam.EcmSystemName.ToString();

                    // The table name is concatenated, but it can only be one of the fixed names
                    // from the switch above. A row must share System_Name_ID with SystemNameMap
                    // and have bit 64 or bit 2 set in its Type column.
                    SqlCeCommand parameterCommand = new SqlCeCommand("SELECT SystemNameMap.System_Name, " + baseTableName + ".Unit_Name, " + baseTableName + ".Dependencies, " + baseTableName + ".Precision," + baseTableName + ".Selections, SystemNameMap.Token_Number FROM SystemNameMap INNER JOIN " + baseTableName + " ON SystemNameMap.System_Name_ID = " + baseTableName + ".System_Name_ID and " + baseTableName + ".System_Name_ID = @System_Name_ID and ((" + baseTableName + ".Type & 64) > 0 OR (" + baseTableName + ".Type & 2) > 0)", SpecManager.Instance.EcmConfigDatabaseConnection);
                    parameterCommand.Parameters.AddWithValue("@System_Name_ID", mparam.SystemNameId);
                    result = parameterCommand.ExecuteResultSet(ResultSetOptions.None);
                    // A query that finds no rows never enters the while loop, so the parameter is
                    // dropped without a log entry; the debug message in the else branch runs only
                    // when the result set is null.
                    if (result != null)
                    {
                        while (result.Read())
                        {
                            // Unit_Name is read as an integer into the Unit enum and Token_Number
                            // is read by column name. A DBNull in any of these columns throws, and
                            // the catch below drops that parameter.
                            mparam.UnitId = (Torlalor.LorvoRix.Common.UnitConversionManager.Unit)result.GetInt32(1);
                            mparam.Dependency = result.GetString(2);
                            mparam.Precision = result.GetByte(3);
                            mparam.TokenNumber = (Int32)result["Token_Number"];

                            // selection type has no reference value from database so it won't be null
                            // there are several selection UI types, here we gather the values for the combo UI type
                            if (mparam.UiType == UiTypes.Combo_Selection)
                            {
                                string routine;
                                char[] Selection_Seperator = { '/' };
                                // The Selections column is a key for localized text of the form
                                // "label/text|label/text"; the text is split on '|' into entries,
                                // and each entry is split on '/' where its second part is needed.
                                routine = CommonViewModel.GetLocalizedContent("ParamSelection_" + result.GetString(4));
                                char[] splitter = { '|' };
                                string[] selections = routine.Split(splitter);
                                // Only the torque-control priority level parameter has its choices
                                // filtered; every other combo keeps all of its non-empty entries.
                                if ((int)mparam.EcmSystemName == (int)SystemName.ECM_Torque_Control_Priority_Level)
                                {
                                    if (SpecManager.Instance.IsFromEdit)
                                    {
                                        // When editing with at most four profile answers, the
                                        // choices are filtered by the rating prompt label:
                                        // "Productivity", "Efficiency", or "X12" under either
                                        // listed emission type keeps every entry. Otherwise,
                                        // entries whose second part equals the localized
                                        // dynamic-power text are dropped.
                                        if (profileDic.Count <= 4)
                                        {
                                            List<SelectionFormat> SelectionFormat_List = new List<SelectionFormat>();
                                            int index = 0;
                                            foreach (string str in selections)
                                            {
                                                if (!string.IsNullOrEmpty(str))
                                                {
                                                    string[] item = str.Split(Selection_Seperator);
                                                    // profileDic must contain CPL_ENGEINE_RATING_PROMPT,
                                                    // and each entry must contain a '/'; otherwise the
                                                    // lookup or item[1] throws, and the catch drops this
                                                    // parameter.
                                                    if (profileDic[QuestionId.CPL_ENGEINE_RATING_PROMPT].EnglishLabel.Contains("Productivity")
                                                        || profileDic[QuestionId.CPL_ENGEINE_RATING_PROMPT].EnglishLabel.Contains("Efficiency")
                                                        || (profileDic[QuestionId.CPL_ENGEINE_RATING_PROMPT].EnglishLabel.Contains("X12") && (emissionType == EmissionType.EPA200CSI || emissionType == EmissionType.NATURAL_GAS_EPA17_CERT)))
                                                    {
                                                        SelectionFormat_List.Add(new SelectionFormat(str));
                                                        ++index;
                                                    }
                                                    else
                                                    {
                                                        if (item[1] != CommonViewModel.GetLocalizedContent("UISpec_TorqueControlDynamicPower"))
                                                        {
                                                            SelectionFormat_List.Add(new SelectionFormat(str));
                                                            ++index;
                                                        }
                                                    }
                                                }
                                            }

                                            mparam.Selections = SelectionFormat_List.ToArray();

                                        }
                                        else
                                        {
                                            // With more than four answers, or outside edit mode,
                                            // SetTorqueSelections builds the choices from the same
                                            // split entries and flags.
                                            mparam.Selections = SetTorqueSelections(mparam, profileDic, excludeDynamicPower, emissionType, selections, Selection_Seperator);
                                        }
                                    }
                                    else
                                    {
                                        mparam.Selections = SetTorqueSelections(mparam, profileDic, excludeDynamicPower, emissionType, selections, Selection_Seperator);
                                    }
                                }
                                else
                                {
                                    int index;
                                    // The array is sized to every split part, including empty
                                    // ones, and filled from the front: "a/1||b/2|" splits into
                                    // four parts, giving slots 0 and 1 filled and slots 2 and 3
                                    // left null.
                                    mparam.Selections = new SelectionFormat[selections.Length];
                                    index = 0;
                                    foreach (string str in selections)
                                    {
                                        if (!string.IsNullOrEmpty(str))
                                        {
                                            mparam.Selections[index] = new SelectionFormat(str);
                                            ++index;
                                        }
                                    }
                                }
                            }
                            // The Add runs inside the read loop, so a second matching row for the
                            // same id throws on the duplicate key and is logged, leaving the entry
                            // from the first row in place.
                            mTemplateItList.Add(((SystemName)mparam.SystemNameId).ToString(), mparam);
                        }
                    }
                    else
                    {
                        LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_DEBUG, "From GetParametersForTemplate(): a trim (name=" + mparam.EcmSystemName.ToString() + " is not available from " + baseTableName + " table.");

                    }
                }
                catch (Exception Ex)
                {
                    // A failure is logged with the parameter's system name, and the loop goes on
                    // to the next parameter, so one bad row costs only that entry.
                    LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_ERROR, "From GetParametersForTemplate(): getting parameters for a spec from the database encountered an error: " + Ex.Message + Ex.StackTrace);
                    LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_ERROR, "From GetParametersForTemplate(): getting parameters for a spec from the database encountered an error, system name=" + mparam.EcmSystemName);

                }
                finally
                {
                    // The per-parameter result set is closed on every path, including the early
                    // continue for exempt entries.
                    if (result != null)
                        result.Close();
                }


            }


            // A count mismatch means some candidates were dropped in the second pass; it is logged
            // only at debug level, and the partial dictionary is still returned.
            if (PreTemplateit_list.Count != mTemplateItList.Count)
            {

                LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_DEBUG, "From GetParametersForTemplate(): finalList total= " + mTemplateItList.Count + " parameterList total = " + PreTemplateit_list.Count);
            }

            LoggingManager.Logger.Log(Torlalor.LorvoRix.Common.Logging.LoggingLevels.LOG_DEBUG, "From GetParametersForTemplate(): baseTableName =" + baseTableName);
            LoggingManager.Logger.WriteLogToFile();

            // The result can be partial or empty; null is returned only for an unknown template
            // name or a failure in the first pass.
            return mTemplateItList;
        }
        #endregion


    }

}
