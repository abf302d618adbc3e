/*
 * Builds, checks, converts and stores road relay specifications. GetParametersForRoadRelay
 * assembles a spec's parameter list from the template tables in the program data database and the
 * per-parameter settings in the ECM config database. CreateNewSpec and GetSpecFromDatabase both
 * use that list, so a loaded spec takes its parameters from the current template and then has its
 * stored values copied on by LoadParameterData. A saved spec is two serialized blobs, the
 * parameter list and the spec info, plus the executing assembly's version, which is used to read
 * them back. GetSpecListFromDatabase refills one shared observable collection in place and raises
 * a change notice, and saving and deleting call it afterwards.
 */
using System;
using System.ComponentModel;
using Torlalor.LorvoRix.Common.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlServerCe;
using Torlalor.LorvoRix.Common.Logging;
using System.Windows.Forms;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using System.Reflection;
using System.Resources;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Raises PropertyChanged only for RoadRelaySpecCollection, and only after
    /// GetSpecListFromDatabase has finished a refill.
    /// </summary>
    public class RoadRelaySpecManager : INotifyPropertyChanged
    {

        #region Constructors
        /// <summary>
        /// The list instance created here is never replaced, so anything bound to
        /// RoadRelaySpecCollection keeps seeing the same collection through every Clear and Add.
        /// </summary>
        public RoadRelaySpecManager()
        {
            m_RoadRelaySpec = new RoadRelaySpec();
            m_RoadRelaySpecList = new ObservableCollection<RoadRelaySpecInfo>();
        }
        #endregion

        #region Prperties
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        // Don't Remove this property, Used during UOM switching. Sets only value of this variable.
        public bool DisplayEnglishUnits { get { return m_DisplayEnglishUnits; } set { m_DisplayEnglishUnits = value; } }

        /// <summary>
        /// This is the same instance as m_RoadRelaySpecList, so it holds whatever the most recent
        /// GetSpecListFromDatabase call loaded.
        /// </summary>
        public ObservableCollection<RoadRelaySpecInfo> RoadRelaySpecCollection { get { return m_RoadRelaySpecList; } }

        /// <summary>
        /// Created on first access and then cached in a static field, so all instances share one
        /// lookup for the SpecResources strings. RoadRelayUtility's int-based lookups also read
        /// from it.
        /// </summary>
        public static ResourceManager ResourceManager 
        {
            get
            {
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources", Assembly.GetExecutingAssembly());
                }
                return m_ResourceManager;
            }
        }
        #endregion
        #region Member Variables
        private ObservableCollection<RoadRelaySpecInfo> m_RoadRelaySpecList;
        /// <summary>
        /// Reused by every CreateNewSpec call, which overwrites its contents and returns the same
        /// object each time. A reference handed out earlier therefore sees the next new spec's
        /// contents.
        /// </summary>
        private RoadRelaySpec m_RoadRelaySpec;
        private static ResourceManager m_ResourceManager;
        /// <summary>
        /// Supplies the banner splitting, fuel factor scaling and localized driver selection texts
        /// used while loading and checking parameters.
        /// </summary>
        private RoadRelayUtility m_RoadRelayUtility = new RoadRelayUtility();

        bool m_DisplayEnglishUnits;
        #endregion

        #region Actions

        /// <summary>
        /// create a new empty RoadRelay spec with default parameter values
        /// </summary>
        /// <param name="rrType">RoadRelayType</param>
        /// <returns></returns>
        public RoadRelaySpec CreateNewSpec(RoadRelayType rrType)
        {
            // A fresh info object is created on each call so no title or id from the previous spec
            // survives. The parameter list is rebuilt from the template, and it is null for any
            // type other than RoadRelay4 or RoadRelay5.
            m_RoadRelaySpec.SpecInfo = new RoadRelaySpecInfo();
            m_RoadRelaySpec.SpecInfo.RoadRelayId = rrType;
            m_RoadRelaySpec.CurrentSpecUnit = FeatureSpecUOM.English;
            m_RoadRelaySpec.ParameterList = GetParametersForRoadRelay(rrType);
            return m_RoadRelaySpec;
        }

        /// <summary>
        /// Processes associated SpecElements when an existing dependent SpecElement is directly modified.
        /// </summary>
        /// <param name="roadRelaySpec">CurrentRoadRelay Spec</param>
        /// <param name="specElement">Changed SpecElement</param>
        /// <param name="newValue">New Value</param>
        /// <returns></returns>
        public string EvaluateDependency(ref RoadRelaySpec roadRelaySpec, TemplateStructure specElement, ref double newValue)
        {
            // Returns an empty string when the change is acceptable, otherwise the first localized
            // message found. newValue is passed by reference and is clamped to the violated bound
            // before the message is returned.
            foreach (TemplateStructure param in roadRelaySpec.ParameterList)
            {
                //To check if  badge fields are blank
                if (param.UiType == UiTypes.MultiText_Fields)
                {
                    // The banner text must split on '|' into at least four pieces, and pieces 1 to
                    // 3 must be non-empty. For example "X|A|B|C" passes and "X|A||C" returns the
                    // empty-field message.
                    string[] value = m_RoadRelayUtility.SplitPowerUpBannerString(param.EnglishValue);
                    if (value[1] == string.Empty || value[2] == string.Empty || value[3] == string.Empty)
                    {
                        //Badge Fields cannot be blank.
                        return string.Format(Common.ResourceFileManager.GetString(ResourceManager, "CANNOTBEEMPTY_MSG"), specElement.DisplayText, param.DisplayText);
                    }
                }

                // The range checks below depend only on specElement, so an out-of-range text value
                // is reported on the first loop pass, before the later parameters are examined.
                if (specElement.UiType == UiTypes.Text_Field)
                {
                    // Convert from Value to % value
                    if (specElement.EcmSystemName == SystemName.Fuel_Adjustment_Factor)
                    {
                        // Value and both bounds are rescaled together so the comparison with
                        // newValue uses one scale. RoadRelayUtility.FuelAdjustmentRange divides
                        // anything of 80 or more by 100, so 95 becomes 0.95.
                        specElement.Value = m_RoadRelayUtility.FuelAdjustmentRange(specElement.Value);
                        specElement.Maximum = m_RoadRelayUtility.FuelAdjustmentRange(specElement.Maximum);
                        specElement.Minimum = m_RoadRelayUtility.FuelAdjustmentRange(specElement.Minimum);
                    }

                    // Leaves the loop at once, so EvaluateDependency returns an empty string and
                    // skips both the range checks and the enable/disable checks for this element.
                    if (specElement.EcmSystemName == SystemName.Driver_ID_With_Antitheft_Password)
                    {
                        break;
                    }

                    //For Date & Time's settings
                    if (specElement.EcmSystemName == SystemName.Short_Stop_Time || specElement.EcmSystemName == SystemName.Extended_Idle_Threshold || specElement.EcmSystemName == SystemName.Antitheft_Lockout_Time || specElement.EcmSystemName == SystemName.Vehicle_Stop_Definition)
                    {
                        // The value incooming by seconds from Seconds to Minutes conversion
                        if (specElement.Maximum < newValue && specElement.Maximum != -2)
                        {
                            // For these time settings the bound is shown divided by 60 in the
                            // message. For example, a Maximum of 3600 is reported as 60, while
                            // newValue is clamped to the undivided 3600. A bound equal to -2 is
                            // not enforced here.
                            newValue = specElement.Maximum;
                            return string.Format(Common.ResourceFileManager.GetString(ResourceManager, "UPPERLIMIT"), specElement.DisplayText, specElement.Maximum / 60);
                        }
                        else if (specElement.Minimum > newValue && specElement.Minimum != -2)
                        {
                            newValue = specElement.Minimum;
                            return string.Format(Common.ResourceFileManager.GetString(ResourceManager, "LOWERLIMIT"), specElement.DisplayText, specElement.Minimum / 60);
                        }
                    }
                    // The general range check for every other text field, with the same clamping
                    // of newValue. An upper bound of -2 is skipped, as in the time branch.
                    if (specElement.Maximum < newValue && specElement.Maximum != -2)
                    {
                        newValue = specElement.Maximum;
                        return string.Format(Common.ResourceFileManager.GetString(ResourceManager, "UPPERLIMIT"), specElement.DisplayText, specElement.Maximum);
                    }
                    else if (specElement.Minimum > newValue)
                    {
                        newValue = specElement.Minimum;
                        return string.Format(Common.ResourceFileManager.GetString(ResourceManager, "LOWERLIMIT"), specElement.DisplayText, specElement.Minimum);
                    }
                }


                // MaxSymbol and MinSymbol link two enable/disable settings by SystemNameId, and
                // the check runs in both directions. If the edited element's MaxSymbol names a
                // disabled setting, it cannot be enabled. If its MinSymbol names an enabled
                // setting, it cannot be disabled. The two reversed cases apply when another
                // setting's symbols name the edited element.
                if (param.UiType == UiTypes.Enable_Disable)
                {
                    if (specElement.MaxSymbol == param.SystemNameId && param.Value == 0.0 && newValue == 1.0)
                    {
                        return string.Format(Common.ResourceFileManager.GetString(ResourceManager, "CANNOTBEENABLED"), specElement.DisplayText, param.DisplayText);
                    }
                    else if (specElement.MinSymbol == param.SystemNameId && param.Value == 1.0 && newValue == 0.0)
                    {
                        return string.Format(Common.ResourceFileManager.GetString(ResourceManager, "CANNOTBEDISABLED"), specElement.DisplayText, param.DisplayText);
                    }
                    else if (param.MinSymbol == specElement.SystemNameId && param.Value == 0.0 && newValue == 1.0)
                    {
                        return string.Format(Common.ResourceFileManager.GetString(ResourceManager, "CANNOTBEENABLED"), specElement.DisplayText, param.DisplayText);
                    }
                    else if (param.MaxSymbol == specElement.SystemNameId && param.Value == 1.0 && newValue == 0.0)
                    {
                        return string.Format(Common.ResourceFileManager.GetString(ResourceManager, "CANNOTBEDISABLED"), specElement.DisplayText, param.DisplayText);
                    }
                }
            }
            // Reached when every parameter passed the checks, or straight away when the password
            // element caused the break above.
            return "";
        }

        /// <summary>
        /// Converts every parameter in place and returns the same spec object. The code does not
        /// compare uomSetting with spec.CurrentSpecUnit, so calling it twice with the same setting
        /// converts the values twice.
        /// </summary>
        public RoadRelaySpec ChangeSpecDataToCurrentUOM(RoadRelaySpec spec, FeatureSpecUOM uomSetting)
        {
            ValueUnitStructure valueUnitStructure;
            for (int idx = 0; idx < spec.ParameterList.Count; idx++)
            {
                if (uomSetting == FeatureSpecUOM.English)
                    valueUnitStructure = UnitConversionManager.Instance.ConvertFromMetricToEnglish(spec.ParameterList[idx].UnitId, spec.ParameterList[idx].Value);
                else
                    valueUnitStructure = UnitConversionManager.Instance.ConvertFromEnglishToMetric(spec.ParameterList[idx].UnitId, spec.ParameterList[idx].Value);

                // Rounds to the parameter's own number of decimals. With Precision 1, a converted
                // 10.26 is stored as 10.3. Math.Round's default rounds midpoints to the even
                // digit.
                spec.ParameterList[idx].Value = Math.Round(valueUnitStructure.Value, spec.ParameterList[idx].Precision);
            }
            spec.CurrentSpecUnit = uomSetting;
            return spec;
        }

        /// <summary>
        /// Reloads the list from the database, which also refills RoadRelaySpecCollection.
        /// Dictionary.Add throws ArgumentException if two stored specs share a title. The result is
        /// empty when the list is empty or could not be read.
        /// </summary>
        public Dictionary<string, int> GetExistingSpecTitles()
        {
            Dictionary<string, int> dicSpec = new Dictionary<string, int>();
            ObservableCollection<RoadRelaySpecInfo> specList = GetSpecListFromDatabase();
            if (specList != null && specList.Count > 0)
            {
                for (int idx = 0; idx < specList.Count; idx++)
                {
                    dicSpec.Add(specList[idx].Title, specList[idx].SpecId);
                }
            }
            return dicSpec;
        }
        #endregion

        #region RoadRelaySpec Database Related

        /// <summary>
        /// Works in two phases. The first reads the template rows enabled for this relay type, in
        /// feature order and then sequence order. The second looks up each template row's unit,
        /// precision, limits, symbols and selections. Only parameters found in the second phase are
        /// returned. If an exception occurs, the method logs it and returns whatever had been
        /// completed so far.
        /// </summary>
        public List<TemplateStructure> GetParametersForRoadRelay(RoadRelayType rrType)
        {
            List<TemplateStructure> templateStructureList = new List<TemplateStructure>();
            List<TemplateStructure> finalList = new List<TemplateStructure>();
            string baseTableName = null;
            string templateTableName = null;
            string defaultValueColumnName = null;

            // Only RoadRelay4 and RoadRelay5 have template columns and configuration tables, so
            // every other type gets null instead of an empty list.
            if (rrType != RoadRelayType.RoadRelay4 && rrType != RoadRelayType.RoadRelay5)
            {
                return null;
            }

            try
            {
                // clear and load templateStructureList by executing a select command
                if (rrType == RoadRelayType.RoadRelay4)
                {
                    baseTableName = "RoadRelay4ParameterConfig";
                    templateTableName = "RoadRelaySpecTemplates.RoadRelay_4";
                    defaultValueColumnName = "RoadRelaySpecTemplates.Default_Value_4";
                }
                else if (rrType == RoadRelayType.RoadRelay5)
                {
                    baseTableName = "RoadRelay5ParameterConfig";
                    templateTableName = "RoadRelaySpecTemplates.RoadRelay_5";
                    defaultValueColumnName = "RoadRelaySpecTemplates.Default_Value_5";
                }

                // The template column, the default value column and the config table are picked by
                // relay type and spliced into the SQL text. Because the results are later read by
                // position, the column order in this SELECT must match the GetXxx indexes below.
                SqlCeResultSet queryResult = new SqlCeCommand("SELECT " + 
                    "RoadRelaySpecTemplates.Ecm_system_Name, " +
                    "RoadRelaySpecTemplates.System_Name_Id, " +
                    "RoadRelaySpecTemplates.UI_Type, " +
                    "RoadRelaySpecTemplates.Feature_Id, " +
                    "RoadRelaySpecTemplates.Sequence, " +
                    "RoadRelayTemplateFeatures.Feature_Sequence, " +
                    "RoadRelayTemplateFeatures.Feature_Name, " +
                    defaultValueColumnName +
                    ", RoadRelaySpecTemplates.Dependency_Id" +
                    " FROM RoadRelaySpecTemplates " +
                    "INNER JOIN RoadRelayTemplateFeatures ON RoadRelaySpecTemplates.Feature_Id = RoadRelayTemplateFeatures.Feature_Id " +
                    "WHERE ("+ templateTableName + " = 'TRUE') ORDER BY RoadRelayTemplateFeatures.Feature_Sequence, RoadRelaySpecTemplates.Sequence",
                    SpecManager.Instance.DatabaseConnection_Program_Data).ExecuteResultSet(ResultSetOptions.None);

                if (queryResult != null)
                {
                    while (queryResult.Read())
                    {
                        TemplateStructure ts = new TemplateStructure();
                        // The database stores these values as enum member names. A name that does
                        // not parse throws and ends the load in the outer catch.
                        ts.EcmSystemName = (SystemName)Enum.Parse(typeof(SystemName), queryResult.GetString(0));
                        ts.SystemNameId = (int)queryResult.GetInt32(1);


                        ts.UiType = (UiTypes)Enum.Parse(typeof(UiTypes), queryResult.GetString(2));
                        // CategoryId and FeatureId are both taken from Feature_Id, column 3.
                        ts.CategoryId = (SystemName)Enum.Parse(typeof(SystemName), queryResult.GetString(3));
                        ts.FeatureId = (SystemName)Enum.Parse(typeof(SystemName), queryResult.GetString(3));
                        ts.DependencyId = queryResult.GetInt32(8);
                        // These settings are loaded and saved like the rest but are flagged as not
                        // shown.
                        if (ts.EcmSystemName == SystemName.UART1_Baud_Rate || ts.EcmSystemName == SystemName.UART1_Data_Bits || ts.EcmSystemName == SystemName.UART1_Stop_Bits || ts.EcmSystemName == SystemName.UART1_Flow_Control_RR || ts.EcmSystemName == SystemName.Driver_ID_With_Antitheft_Password)
                            ts.Show = false;
                        else
                            ts.Show = true;

                        // The banner default is kept as raw text in EnglishValue, because it is
                        // the '|'-separated string that EvaluateDependency splits. Every other
                        // default is parsed as a number with the current culture.
                        if (ts.EcmSystemName == SystemName.Power_Up_Banner) // powerup banner
                        {
                            ts.EnglishValue = queryResult.GetString(7);
                        }
                        else if (ts.EcmSystemName == SystemName.Fuel_Adjustment_Factor)
                        {
                            // The stored fuel factor default is rescaled the same way the value is
                            // during editing, so a default of 100 becomes 1.
                            double temp = Double.Parse(queryResult.GetString(7));
                            ts.Value = m_RoadRelayUtility.FuelAdjustmentRange(temp);
                        }
                        else
                        {
                            ts.Value = Double.Parse(queryResult.GetString(7));
                        }
                        templateStructureList.Add(ts);
                    }
                }

                short minLenth = 0; short maxLenth = 0;
                foreach (TemplateStructure parameter in templateStructureList)
                {
                    // The config row must match this parameter's System_Name_ID and have at least
                    // one of the two Type bits set. Rows that match neither bit are not returned,
                    // so that parameter never reaches finalList.
                    queryResult = new SqlCeCommand("SELECT SystemNameMap.System_Name, " + baseTableName + ".Unit_Name, " + baseTableName + ".Dependencies, " + baseTableName + ".Precision," + baseTableName + ".Selections, SystemNameMap.Token_Number," + baseTableName + ".Min," + baseTableName + ".Max," + baseTableName + ".Min_Symbol," + baseTableName + ".Max_Symbol," + baseTableName + ".Length FROM SystemNameMap INNER JOIN " + baseTableName + " ON SystemNameMap.System_Name_ID = " + baseTableName + ".System_Name_ID and " + baseTableName + ".System_Name_ID = " + parameter.SystemNameId + " and ((" + baseTableName + ".Type & " + 0x40 + ") > 0 OR (" + baseTableName + ".Type & " + 0x02 + ") > 0)", SpecManager.Instance.EcmConfigDatabaseConnection).ExecuteResultSet(ResultSetOptions.None);
                    if (queryResult != null)
                    {
                        while (queryResult.Read())
                        {
                            parameter.UnitId = (Unit)queryResult.GetInt32(1);
                            parameter.Dependency = queryResult.GetString(2);
                            parameter.Precision = queryResult.GetByte(3);
                            // These columns are read by name and cast directly, so the database
                            // column types must be int and double.
                            parameter.TokenNumber = (int)queryResult["Token_Number"];
                            parameter.Minimum = (double)queryResult["Min"];
                            parameter.Maximum = (double)queryResult["Max"];
                            parameter.MinSymbol = (int)queryResult["Min_Symbol"];
                            parameter.MaxSymbol = (int)queryResult["Max_Symbol"];
                            // Length is the longer of the two bounds written as strings. For
                            // example, Min 0 gives "0" (1 character) and Max 65535 gives "65535"
                            // (5 characters), so Length is 5.
                            minLenth = (short)parameter.Minimum.ToString().Length;
                            maxLenth = (short)parameter.Maximum.ToString().Length;

                            if (minLenth > maxLenth)
                            {
                                parameter.Length = minLenth;
                            }
                            else
                            {
                                parameter.Length = maxLenth;
                            }

                            //Need to populate Selections Property if only UiType is ComboSelection
                            if (parameter.UiType == UiTypes.Combo_Selection)
                            {
                                // The selections are stored as one '|'-separated string. For the
                                // two driver ID behaviours, the first three entries are replaced
                                // with localized "index/text" labels.
                                string tempString = (string)queryResult.GetString(4);
                                char[] splitter = { '|' };
                                String[] items = tempString.Split(splitter);

                                if (parameter.EcmSystemName == SystemName.Driver_ID_Display_Behavior)
                                {
                                    items = m_RoadRelayUtility.GetDriverDisplayValue(items);
                                }
                                if (parameter.EcmSystemName == SystemName.Driver_ID_Reset_Behavior)
                                {
                                    items = m_RoadRelayUtility.GetDriverResetValue(items);
                                }

                                // The array is sized to the raw piece count, but empty pieces are
                                // skipped. If the string contains empty pieces, the trailing slots
                                // stay null.
                                parameter.Selections = new SelectionFormat[items.Length];
                                int idx = 0;
                                foreach (string item in items)
                                {
                                    if (!String.IsNullOrEmpty(item))
                                    {
                                        parameter.Selections[idx] = new SelectionFormat(item);
                                        idx++;
                                    }
                                }
                            }
                            // The parameter is added once for each config row that matches it, so
                            // finalList keeps template order.
                            finalList.Add(parameter);
                        }
                    }
                    else
                    {
                        LoggingManager.Logger.Log(LoggingLevels.LEVEL_3, "From GetParametersForRoadRelay(): a trim (name=" + parameter.EcmSystemName.ToString() + " is not available from " + baseTableName + " table.");
                    }
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LEVEL_1, "From GetParametersForRoadRelay(): getting parameters for a spec from the database encountered an error: " + e.Message + e.StackTrace);
            }
            // A count mismatch means some template rows had no matching config row. The lists are
            // compared only to log that.
            if (templateStructureList.Count != finalList.Count)
                LoggingManager.Logger.Log(LoggingLevels.LEVEL_3, "From GetParametersForRoadRelay(): finalList total= " + finalList.Count + " parameterList total = " + templateStructureList.Count);
            LoggingManager.Logger.Log(LoggingLevels.LEVEL_3, "From GetParametersForRoadRelay(): baseTableName =" + baseTableName);
            LoggingManager.Logger.WriteLogToFile();
            return finalList;
        }


        /// <summary>
        /// A SpecId of -1 marks a spec that has never been saved, so it is inserted; otherwise the
        /// existing row is updated. The new or current id is then found by reloading the list and
        /// matching on title. If several specs share the title the last one wins, and if none
        /// matches specId is -1.
        /// </summary>
        public bool SaveSpecToDatabase(RoadRelaySpec spec, ref int specId)
        {
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                byte[] paramArray = formatter.ToByteArray(spec.ParameterList);
                byte[] specInfoArray = formatter.ToByteArray(spec.SpecInfo);

                SqlCeCommand command;

                if (spec.SpecInfo.SpecId == -1)
                {
                    command = new SqlCeCommand("INSERT INTO RoadRelaySpecDatabase (Parameters,Spec_Info,Version) VALUES(@Parameters,@Spec_Info,@version)");
                }
                else
                {
                    command = new SqlCeCommand("UPDATE RoadRelaySpecDatabase SET Parameters=@Parameters,Spec_Info=@Spec_Info WHERE Spec_Id=@Spec_Id");
                    command.Parameters.AddWithValue("@Spec_Id", spec.SpecInfo.SpecId);
                }
                // The executing assembly's version is stored with the blobs.
                // GetSpecListFromDatabase and GetSpecFromDatabase pass it back to FromByteArray
                // when reading.
                Version specVersion = Assembly.GetExecutingAssembly().GetName().Version;
                string version = specVersion.ToString();

                // The parameters blob is bound as VarBinary and the spec info blob as Image, and
                // each parameter's size is set to the exact byte length.
                command.Parameters.Add("@Parameters", System.Data.SqlDbType.VarBinary, paramArray.Length).Value = paramArray;
                command.Parameters.Add("@Spec_Info", System.Data.SqlDbType.Image, specInfoArray.Length).Value = specInfoArray;
                command.Parameters.Add("@version", System.Data.SqlDbType.NVarChar, version.Length).Value = version;
                command.Connection = SpecManager.Instance.DatabaseConnection_User_Data;
                command.ExecuteNonQuery();

                // Refreshes RoadRelaySpecCollection so the id lookup below, and any bound view,
                // includes the row just written.
                GetSpecListFromDatabase();

                specId = -1;
                for (int i = 0; i < RoadRelaySpecCollection.Count; i++)
                {
                    if (RoadRelaySpecCollection[i].Title == spec.SpecInfo.Title)
                    {
                        specId = RoadRelaySpecCollection[i].SpecId;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LEVEL_1, "From SaveSpecToDatabase(): Save RoadRelay spec to the database encountered an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Clears the shared collection first. If the database query fails the collection is left
        /// empty and null is returned. Otherwise each readable, version-compatible row is added,
        /// and a failing row is logged and skipped. The ordinals below assume SELECT * returns
        /// Spec_Id, Spec_Info, Parameters and Version in that order.
        /// </summary>
        public ObservableCollection<RoadRelaySpecInfo> GetSpecListFromDatabase()
        {
            m_RoadRelaySpecList.Clear();
            string version = string.Empty;
            byte[] binSpecInfo = null;
            SqlCeResultSet specResultSet = null;
            int specMaxSize = 0;
            specResultSet = null;
            try
            {
                SqlCeCommand countCommand = new SqlCeCommand("SELECT COUNT(Spec_Id) FROM RoadRelaySpecDatabase", SpecManager.Instance.DatabaseConnection_User_Data);
                // The size of the largest Spec_Info blob is taken as one buffer size large enough
                // for any row. With no rows, it stays 0 and nothing is read.
                if ((int)countCommand.ExecuteScalar() > 0)
                {
                    SqlCeCommand sizeCommand = new SqlCeCommand("SELECT MAX(DATALENGTH (Spec_Info)) FROM RoadRelaySpecDatabase", SpecManager.Instance.DatabaseConnection_User_Data);
                    specMaxSize = (int)sizeCommand.ExecuteScalar();
                }
                specResultSet = new SqlCeCommand("SELECT * FROM RoadRelaySpecDatabase", SpecManager.Instance.DatabaseConnection_User_Data).ExecuteResultSet(ResultSetOptions.None);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LEVEL_1, "From GetSpecListFromDatabase(): RoadRelay database open operation encountered an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }

            if (specResultSet != null)
            {
                while (specResultSet.Read())
                {
                    try
                    {
                        version = string.Empty;
                        if (!specResultSet.IsDBNull(1))
                        {
                            RoadRelaySpecInfo roadRelaySpecInfo = new RoadRelaySpecInfo();
                            // A new buffer is used for each row because it is handed to
                            // deserialization. Rows shorter than the maximum leave trailing zero
                            // bytes in it.
                            binSpecInfo = new byte[specMaxSize];
                            specResultSet.GetBytes(1, 0, binSpecInfo, 0, binSpecInfo.Length);
                            BinaryFormatter formatter = new BinaryFormatter();
                            if (!specResultSet.IsDBNull(3))
                            {
                                version = specResultSet.GetString(3);
                            }
                            // If it has no version information
                            if (String.IsNullOrEmpty(version))
                            {
                                // Rows without a version string are read with this fixed default
                                // version.
                                version = "5.0.0.0";
                            }
                            roadRelaySpecInfo = (RoadRelaySpecInfo)formatter.FromByteArray(binSpecInfo, new Version(version));
                            roadRelaySpecInfo.SpecId = specResultSet.GetInt32(0);
                            // Specs whose stored version fails
                            // ImportSpecs.CheckVersionCompatibility are left out of the list
                            // without any log entry.
                            if (ImportSpecs.CheckVersionCompatibility(roadRelaySpecInfo.Version))
                                m_RoadRelaySpecList.Add(roadRelaySpecInfo);
                        }
                    }
                    catch (GetSpecListFromDatabseFailedException)
                    {
                        // This exception type is thrown again, as a new instance, instead of being
                        // logged and skipped like the other per-row errors.
                        throw new GetSpecListFromDatabseFailedException();
                    }
                    catch (Exception e)
                    {
                        LoggingManager.Logger.Log(LoggingLevels.LEVEL_1, "From GetSpecListFromDatabase(): get spec list from RoadRelay database encountered an error: " + e.Message + e.StackTrace);
                        LoggingManager.Logger.WriteLogToFile();
                    }
                }

                specResultSet.Dispose();
                specResultSet = null;
                // Raised only after the full refill, so listeners see the finished collection.
                NotifyPropertyChanged("RoadRelaySpecCollection");

                return m_RoadRelaySpecList;
            }
            else
            {
                // Null here means the query failed. An empty database still returns the empty
                // collection.
                return null;
            }

        }

        /// <summary>
        /// Returns null if the query failed, and a new, empty RoadRelaySpec if no row has this id.
        /// Otherwise the spec's parameters are rebuilt from the current template, and stored values
        /// are copied onto those with the same SystemNameId.
        /// </summary>
        public RoadRelaySpec GetSpecFromDatabase(int specId)
        {
            RoadRelaySpec spec = null;
            string version = string.Empty;
            int specMaxSize = 0;
            int parameterMaxSize = 0;
            byte[] binSpecInfo = null;
            SqlCeResultSet specResultSet = null;

            try
            {
                try
                {
                    SqlCeCommand countCommand = new SqlCeCommand("SELECT COUNT(Spec_Id) FROM RoadRelaySpecDatabase", SpecManager.Instance.DatabaseConnection_User_Data);
                    // Buffer sizes are taken from this row's own blob lengths, not from a maximum
                    // across all rows.
                    if ((int)countCommand.ExecuteScalar() > 0)
                    {
                        SqlCeCommand infoSizeCommand = new SqlCeCommand("SELECT DATALENGTH (Spec_Info) FROM RoadRelaySpecDatabase WHERE " + "Spec_Id = @Spec_Id", SpecManager.Instance.DatabaseConnection_User_Data);
                        infoSizeCommand.Parameters.AddWithValue("@Spec_Id", specId);
                        specMaxSize = (int)infoSizeCommand.ExecuteScalar();

                        SqlCeCommand paramSizeCommand = new SqlCeCommand("SELECT DATALENGTH (Parameters) FROM RoadRelaySpecDatabase WHERE " + "Spec_Id = @Spec_Id", SpecManager.Instance.DatabaseConnection_User_Data);
                        paramSizeCommand.Parameters.AddWithValue("@Spec_Id", specId);
                        parameterMaxSize = (int)paramSizeCommand.ExecuteScalar();
                    }
                    SqlCeCommand specCommand = new SqlCeCommand("SELECT * FROM RoadRelaySpecDatabase WHERE " + "Spec_Id = @Spec_Id", SpecManager.Instance.DatabaseConnection_User_Data);
                    specCommand.Parameters.AddWithValue("@Spec_Id", specId);
                    specResultSet = specCommand.ExecuteResultSet(ResultSetOptions.None);
                }
                catch (Exception e)
                {
                    LoggingManager.Logger.Log(LoggingLevels.LEVEL_1, "From GetSpecFromDatabase(): open the database encountered an error: " + e.Message + e.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                }

                if (specResultSet != null)
                {
                    spec = new RoadRelaySpec();
                    while (specResultSet.Read())
                    {
                        version = string.Empty;
                        RoadRelaySpecInfo info = new RoadRelaySpecInfo();
                        if (!specResultSet.IsDBNull(3))
                        {
                            version = specResultSet.GetString(3);
                        }
                        // If it has no version information
                        if (String.IsNullOrEmpty(version))
                        {
                            version = "5.0.0.0";
                        }
                        // Spec info must be read before the parameters, because the template
                        // lookup below uses its RoadRelayId.
                        if (!specResultSet.IsDBNull(1))
                        {
                            binSpecInfo = new byte[specMaxSize];
                            specResultSet.GetBytes(1, 0, binSpecInfo, 0, binSpecInfo.Length);
                            BinaryFormatter formatter = new BinaryFormatter();
                            info = (RoadRelaySpecInfo)formatter.FromByteArray(binSpecInfo, new Version(version));
                            info.SpecId = specResultSet.GetInt32(0);
                            spec.SpecInfo = info;
                        }
                        if (!specResultSet.IsDBNull(2))
                        {
                            // Parameters that exist in the template but not in the stored list
                            // keep their template defaults. Stored parameters that are no longer
                            // in the template are dropped.
                            spec.ParameterList = GetParametersForRoadRelay(spec.SpecInfo.RoadRelayId);
                            byte[] binParamInfo = new byte[parameterMaxSize];
                            specResultSet.GetBytes(2, 0, binParamInfo, 0, binParamInfo.Length);
                            BinaryFormatter formatter = new BinaryFormatter();
                            List<TemplateStructure> parameters = (List<TemplateStructure>)formatter.FromByteArray(binParamInfo, new Version(version));
                            // info is passed so the banner and password texts, which are kept in
                            // the spec info rather than in the parameter blob, can be copied onto
                            // their parameters.
                            LoadParameterData(parameters, ref info, ref spec);
                        }
                    }
                    specResultSet.Dispose();
                    specResultSet = null;
                }
            }
            catch (GetSpecFromDatabseFailedException)
            {
                // This exception type is thrown again as a new instance; every other failure is
                // logged and the partly built spec is returned.
                throw new GetSpecFromDatabseFailedException();
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LEVEL_1, "From GetSpecFromDatabase(): get RoadRelay spec from the database encountered an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return spec;
        }

        /// <summary>
        /// Matches by SystemNameId and copies only Value and AllowTransfer. All other fields, such
        /// as limits and selections, stay as the current template defines them.
        /// </summary>
        internal void LoadParameterData(List<TemplateStructure> parameters, ref RoadRelaySpecInfo specInfo, ref RoadRelaySpec spec)
        {
            foreach (TemplateStructure specParameter in spec.ParameterList)
            {
                foreach (TemplateStructure parameter in parameters)
                {
                    if (parameter.SystemNameId == specParameter.SystemNameId)
                    {
                        specParameter.Value = parameter.Value;
                        specParameter.AllowTransfer = parameter.AllowTransfer;
                        // Parameter 925 takes its text from specInfo.PowerUpBannerText. Parameter
                        // 1030 takes specInfo.DriverPassword as both its value and its
                        // confirmation.
                        if (parameter.SystemNameId == 925)
                        {
                            specParameter.EnglishValue = specInfo.PowerUpBannerText;
                        }
                        if (parameter.SystemNameId == 1030)
                        {
                            specParameter.EnglishValue = specInfo.DriverPassword;
                            specParameter.ConfirmPasswordValue = specInfo.DriverPassword;
                        }
                        // Only the first stored parameter with a matching id is used.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Returns true only when a row was actually deleted, after refreshing the collection. It
        /// returns false when no row had the id or the command failed.
        /// </summary>
        public bool DeleteSpecFromDatabase(int specId)
        {
            try
            {
                SqlCeCommand command = new SqlCeCommand("DELETE FROM RoadRelaySpecDatabase WHERE Spec_Id=@Spec_Id", SpecManager.Instance.DatabaseConnection_User_Data);
                command.Parameters.AddWithValue("@Spec_Id", specId);
                if (command.ExecuteNonQuery() > 0)
                {
                    GetSpecListFromDatabase();
                    return true;

                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LEVEL_1, "From DeleteSpecFromDatabase(): delete spec from the RoadRelaySpecDatabase encountered an error: " + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
            return false;
        }
        #endregion

    }
}
