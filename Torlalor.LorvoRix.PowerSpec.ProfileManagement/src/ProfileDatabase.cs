/*
 * Serves the profile wizard's questions and rating data from a SQL Server Compact database,
 * through one connection that each constructor opens and keeps open. The Set methods run rating,
 * driveline and operational-objective queries and replace dictionaries on ProfileManager that
 * callers read afterwards. Most failures are logged and swallowed, leaving those dictionaries
 * empty or partly filled. The GetConditionString methods build SQL fragments that are pasted into
 * those queries, so their leading AND, or lack of one, must suit the query they join.
 * GetEngineClass, GetGearingClass and the bitmask readers map wizard answers and ProfileConditions
 * rows to classes, categories and allowed choices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Resources;
using System.Text;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using static Torlalor.LorvoRix.Common.Logging.LoggingManager;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    /// <summary>
    /// This class maintains the database of questions and possible choices for
    /// the profile wizard. All of the profile selection data should reside in the database. No other
    /// code should contain hard coded profile selection data.
    /// </summary>
    public class ProfileDatabase
    {
        #region Private Data

        /// <summary>
        /// The single connection behind every SqlCeCommand in this class. Commands are created
        /// against it directly and never open their own, so it must stay open between calls. The
        /// horsepower lists in SetHorsePowerTorque are the exception and go through
        /// SqlEngine.GetDataTable instead.
        /// </summary>
        private SqlCeConnection m_Connection = null;
        /// <summary>
        /// Built once in the constructor from the settings template. In the password constructors
        /// it ends with the password, so it holds that text for as long as the object lives.
        /// </summary>
        private string m_ConnectionString = null;

        // Added for GearingClass
        private EngineType m_EngineType;			// Hold Engine_Type_ID
        /// <summary>
        /// The selection fields below are written by SetProfileSelections and read by
        /// GetGearingClass. They live on the instance, so every profile classified on the same
        /// object shares them. The application text is compared against ApplicationType enum names
        /// rather than resource strings.
        /// </summary>
        private string m_ApplicationSelection = null;	// Hold Application_Type_ID
        /// <summary>
        /// Holds the English label of the GVW answer. GetGearingClass compares it with the
        /// weight-range resource strings and picks the English or the metric keys by
        /// ProfileManager.DisplayEnglishUnits.
        /// </summary>
        private string m_WeightSelection = null;		// Hold Application_Weight_ID
        private int m_GaugeSelection = 0;				// Hold Vechicle_Gauge_ID
        /// <summary>
        /// Starts at 0, so GetGearingClass cannot return VOCTRACTOR from this instance until a
        /// rough-road answer is copied in.
        /// </summary>
        private int m_OffRoadSelection = 0;				// Hold Operation_On_Rough_Road_ID
        private int m_SpeedSelection = 0;				// Hold Vechicle_Speed

        #endregion Private Data 

        /// <summary>
        /// Read only by GetEngineKey, which pastes it into its query. SetDriveline and
        /// SetOperationalObjective take an emission id argument instead, so setting this property
        /// does not affect them.
        /// </summary>
        private int m_EmissionId = 0;
        public int EmissionId
        {
            get { return m_EmissionId; }
            set { m_EmissionId = value; }
        }

        #region Methods

        /// <summary>
        /// Opens the database in ProfileManager.PowerSpecDataPath without a password. The
        /// connection is opened here rather than per query, so a missing, locked or protected
        /// database file makes construction throw and no instance is created.
        /// </summary>
        public ProfileDatabase()
        {
            // The stored connection string has a placeholder for the data folder, which gets a
            // trailing backslash. The connection stays open for the life of this object until
            // Dispose.
            m_ConnectionString = String.Format(Properties.Settings.Default.Program_Data_DatabaseConnectionString, ProfileManager.PowerSpecDataPath + "\\");
            m_Connection = new SqlCeConnection(m_ConnectionString);
            m_Connection.Open();
        }

        /// <summary>
        /// Returns the shared connection itself, not a copy. Closing or disposing it from outside
        /// makes every later query on this object fail, and the methods that catch will log those
        /// failures.
        /// </summary>
        public SqlCeConnection DatabaseConnection
        {
            get { return m_Connection; }
        }

        /// <summary>
        /// Uses the same folder as the parameterless constructor, for a password-protected database
        /// file.
        /// </summary>
        public ProfileDatabase(string password)
        {
            m_ConnectionString = String.Format(Properties.Settings.Default.Program_Data_DatabaseConnectionString, ProfileManager.PowerSpecDataPath + "\\");
            // The password is appended to the connection string as plain text.
            m_ConnectionString = m_ConnectionString + ";password=" + password;
            m_Connection = new SqlCeConnection(m_ConnectionString);
            m_Connection.Open();
        }

        /// <summary>
        /// The folder gets a backslash appended, so a path that already ends in one produces a
        /// doubled separator in the data source.
        /// </summary>
        public ProfileDatabase(string path, string password)
        {
            // This is the same as the other constructors, but with a caller-supplied folder in
            // place of the program data path.
            m_ConnectionString = String.Format(Properties.Settings.Default.Program_Data_DatabaseConnectionString, path + "\\");

            m_ConnectionString = m_ConnectionString + ";password=" + password;
            m_Connection = new SqlCeConnection(m_ConnectionString);
            m_Connection.Open();
        }

        /// <summary>
        /// Fills ProfileManager.EngineHorsePowerTorqueList for one engine. The keys are horsepower
        /// labels and the values are lists of peak torque. Errors are logged and never rethrown.
        /// </summary>
        public void SetHorsePowerTorque(EngineType engineType, string engineKey, string appType, GearingCategory gearingClass, EmissionType emission)
        {
            // Holds the fuel-rating filter from GetConditionStringForHPandFR, which never starts
            // with AND. Each query below decides whether and how to join it.
            string condition = "";
            string strGetHorsepowers = string.Empty;
            List<string> lstHorsePower = new List<string>();
            SqlCeCommand dbCommand;
            // Declared outside the loop so the finally block can close the last torque result set
            // when a read throws partway through the ratings.
            SqlCeResultSet resultSet = null;
            List<string> lstTorque;
            int torque = 0;

            // Set to true when the query with the HP_Display column is built. It later selects
            // column 2 over column 0 when rows are copied, so it must agree with the query shape.
            bool status_emission_sql = false;
            // These are extra model names that the 2020 and 2021 queries OR together with
            // engineKey. Names that a case does not set stay empty and still appear in the SQL as
            // Model_Name = '' terms.
            string strx15_2020_Model_Key = "";
            string strx15_2021_Eff_Model_Key = "";
            string strx15_2021_Eff_X0_Model_Key = "";
            string strx12_2021_Eff_Model_Key = "";
            string strx12_2021_Eff_X0_Model_Key = "";
            string strx12_2021_Prod_Model_Key = "";

            try
            {
                // The shared list is replaced before any query runs. After a failure, callers see
                // an empty or partial dictionary instead of the previous engine's ratings.
                ProfileManager.EngineHorsePowerTorqueList = new Dictionary<string, List<string>>();
                // The 2020 and 2021 emission levels skip the fuel-rating filter, so the condition
                // stays empty. This matters because the queries below append it directly after a
                // closing quote with no AND.
                switch (emission)
                {
                    case EmissionType.EPA2020:
                    case EmissionType.EPA2021:
                        break;
                    default:
                        // For other emission levels, the filter can come back empty, as one
                        // positive LIKE, as the full exclusion list, or as a chain of NOT LIKE
                        // terms. The branches below test which one it is.
                        condition = GetConditionStringForHPandFR(engineType, engineKey, appType, gearingClass);
                        break;
                }

                // In this branch the query returns a third column, HP_Display, which is the rated
                // horsepower followed by any extension. Example: 450 with extension "X" gives
                // "450X". That column becomes the list key further down.
                if ((emission == EmissionType.EPA2020 || emission == EmissionType.EPA2021) &&
                    (engineType == EngineType.X15_Productivity || engineType == EngineType.X15_Efficiency || engineType == EngineType.X12))
                {
                    status_emission_sql = true;
                    // Under EPA2020 only the two X15 types get a second model name. X12 keeps it
                    // empty, so its EPA2020 query matches engineKey and the empty model name.
                    if (emission == EmissionType.EPA2020)
                    {
                        if (engineType == EngineType.X15_Productivity)
                        {
                            strx15_2020_Model_Key = "X15-2020-Prod-Perf";
                        }

                        if (engineType == EngineType.X15_Efficiency)
                        {
                            strx15_2020_Model_Key = "X15-2020-Eff-EX";
                        }
                    }

                    if (emission == EmissionType.EPA2021)
                    {
                        if (engineType == EngineType.X15_Efficiency)
                        {
                            strx15_2021_Eff_Model_Key = "X15-2021-Eff-ST";
                            strx15_2021_Eff_X0_Model_Key = "X15-2021-Eff-EX";
                        }
                        if (engineType == EngineType.X15_Productivity)
                        {
                            // The passed engine key is replaced, so the productivity query always
                            // looks up this fixed model name.
                            engineKey = "X15-2021-Prod";
                        }

                        if (engineType == EngineType.X12)
                        {
                            strx12_2021_Eff_X0_Model_Key = "X12-2021-Eff-EX";
                            strx12_2021_Eff_Model_Key = "X12-2021-Eff-ST";
                            strx12_2021_Prod_Model_Key = "X12-2021-Prod";
                        }
                    }

                    // Under EPA2021, an X15_Efficiency call whose engineKey lacks "Eff" matches
                    // none of these branches. The horsepower query text then stays empty when it
                    // reaches SqlEngine.GetDataTable.
                    if (emission == EmissionType.EPA2021)
                    {
                        // Get Prod HP
                        if (engineType == EngineType.X15_Productivity)
                        {
                            // DISTINCT covers value, extension and display together, so one
                            // horsepower with two extensions yields two keys, for example 450 and
                            // 450X.
                            strGetHorsepowers = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + " +
                                                "CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display " +
                                                "FROM Engine_Fuel_Rating WHERE Model_Name='" + engineKey + "'" + condition;
                        }

                        // Get X15-Eff/X15-Eff-ST/X15-Eff-EX HP List
                        else if ((engineKey.Contains("Eff")) && (engineType == EngineType.X15_Efficiency))
                        {
                            // engineKey is matched alongside the fixed ST and EX names, so ratings
                            // stored under the passed key join the same list.
                            strGetHorsepowers = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + " +
                                                "CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display " +
                                                "FROM Engine_Fuel_Rating WHERE Model_Name='" + strx15_2021_Eff_Model_Key + "' or Model_Name = '" + engineKey + "' or Model_Name = '" + strx15_2021_Eff_X0_Model_Key + "'" + condition;
                        }

                        // Get X12-Eff/X12-Eff-ST/X12-Eff-EX HP List.
                        // For vocational applications only the X12 production ratings are fetched.
                        else if (engineType == EngineType.X12)
                        {
                            // Vocational applications are compared against their localized
                            // resource strings. A change in resource text moves an application
                            // into the wider rating list.
                            if ((appType == ProfileManager.ResourceManager.GetString(ApplicationType.Dump.ToString())) ||
                                  (appType == ProfileManager.ResourceManager.GetString(ApplicationType.FireTruck.ToString())) ||
                                  (appType == ProfileManager.ResourceManager.GetString(ApplicationType.Logger.ToString())) ||
                                  (appType == ProfileManager.ResourceManager.GetString(ApplicationType.Mixer.ToString())) ||
                                  (appType == ProfileManager.ResourceManager.GetString(ApplicationType.RecreationalVehicle.ToString())) ||
                                  (appType == ProfileManager.ResourceManager.GetString(ApplicationType.Refuse.ToString()))
                                    )
                            {

                                strGetHorsepowers = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + " +
                                                    "CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display " +
                                                    "FROM Engine_Fuel_Rating WHERE Model_Name='" + strx12_2021_Prod_Model_Key + "'" + condition;
                            }
                            else
                            {
                                // Non-vocational X12 selections combine the standard, EX and
                                // production model names, plus the passed key, in one query.
                                strGetHorsepowers = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + " +
                                                    "CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display " +
                                                    "FROM Engine_Fuel_Rating WHERE Model_Name='" + strx12_2021_Eff_Model_Key + "' or Model_Name = '" + engineKey + "' or Model_Name = '" + strx12_2021_Eff_X0_Model_Key + "' or Model_Name = '" + strx12_2021_Prod_Model_Key + "'" + condition;
                            }
                        }
                    }
                    else
                    {
                        // This is the EPA2020 query. condition is always empty here because the
                        // switch above skips the filter for EPA2020.
                        strGetHorsepowers = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + " +
                        "CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display " +
                        "FROM Engine_Fuel_Rating WHERE Model_Name='" + strx15_2020_Model_Key + "' or Model_Name = '" + engineKey + "'" + condition;
                    }
                }

                else if ((condition.Contains("VOC") && !condition.Contains("NOT LIKE")) || String.IsNullOrEmpty(condition))
                {
                    // A positive VOC filter, or no filter, drops the condition, so the model's
                    // ratings are listed whole. Example: "Fuel_Rating_ID LIKE '%VOC%'" takes this
                    // branch, while a NOT LIKE chain that mentions VOC does not.
                    strGetHorsepowers = "SELECT DISTINCT Rated_HorsePower FROM Engine_Fuel_Rating WHERE Model_Name='" + engineKey + "'";
                }
                else
                {
                    // Every other filter is joined with AND. Example: ISL8.9-2013 with FireTruck
                    // under LNH gives "... WHERE Model_Name='ISL8.9-2013' AND Fuel_Rating_ID LIKE
                    // '%EV%'".
                    strGetHorsepowers = "SELECT DISTINCT Rated_HorsePower FROM Engine_Fuel_Rating WHERE Model_Name='" + engineKey + "' AND " + condition;
                }

                lstHorsePower = new List<string>();

                // A null table adds nothing, so the dictionary stays empty for this engine and no
                // torque queries run.
                DataTable table = SqlEngine.GetDataTable(strGetHorsepowers);

                if (table != null)
                {
                    // The emission path takes column 2, the display text. The other path takes
                    // column 0, the bare horsepower. Column 2 is cast directly to string, so a
                    // NULL display value throws.
                    if (status_emission_sql == true)
                    {
                        foreach (var row in table.Rows)
                        {
                            lstHorsePower.Add((string)((DataRow)row).ItemArray[2]);
                        }
                    }
                    else
                    {
                        foreach (var row in table.Rows)
                        {
                            // The bare horsepower is turned into text here and later bound as
                            // @horsePower in the torque query, so the dictionary keys and the
                            // parameters share one format.
                            lstHorsePower.Add(((DataRow)row).ItemArray[0].ToString());
                        }
                    }
                }

                // X12 with EPA2021 runs a second query against the base "X12-2021" model and the
                // production model. Its results are appended to the first list. The middle term
                // compares against an empty model name.
                if (engineType == EngineType.X12 && emission == EmissionType.EPA2021)
                {
                    // The efficiency key variable is reused for the base model name. The
                    // production key keeps the value set above.
                    strx12_2021_Eff_Model_Key = "X12-2021";
                    strGetHorsepowers = "SELECT DISTINCT Rated_HorsePower as HP_Value, HP_Extension, CAST(Rated_HorsePower AS nvarchar) + " +
                            "CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END as HP_Display " +
                            "FROM Engine_Fuel_Rating WHERE Model_Name='" + strx12_2021_Eff_Model_Key + "' or Model_Name = '" + "" + "' or Model_Name = '" + strx12_2021_Prod_Model_Key + "'" + condition;

                    // The first table's rows are already copied into lstHorsePower, so overwriting
                    // table loses nothing.
                    table = SqlEngine.GetDataTable(strGetHorsepowers);

                    if (table != null)
                    {
                        if (status_emission_sql == true)
                        {
                            foreach (var row in table.Rows)
                            {
                                lstHorsePower.Add((string)((DataRow)row).ItemArray[2]);
                            }
                        }
                        else
                        {
                            foreach (var row in table.Rows)
                            {
                                lstHorsePower.Add(((DataRow)row).ItemArray[0].ToString());
                            }
                        }
                    }
                }

                // For the 2020 and 2021 levels the torque list is left null. Callers must accept a
                // null value for these keys. A repeated horsepower key is kept only once.
                if (emission == EmissionType.EPA2020 || emission == EmissionType.EPA2021)
                {
                    for (int i = 0; i < lstHorsePower.Count; i++)
                    {
                        ProfileManager.EngineHorsePowerTorqueList[lstHorsePower[i]] = null;
                    }
                }
                else
                {
                    // Runs one torque query per horsepower on the shared connection. Each result
                    // set is closed before the next one is opened.
                    for (int i = 0; i < lstHorsePower.Count; i++)
                    {
                        // A new list is made for each rating, because each list becomes a separate
                        // dictionary value.
                        lstTorque = new List<string>();

                        // The torque query reuses the same rule as the horsepower query, so that
                        // each torque belongs to a horsepower the user could see. Model and
                        // horsepower are bound as parameters, and the filter condition is appended
                        // as SQL text.
                        if ((condition.Contains("VOC") && !condition.Contains("NOT LIKE")) || String.IsNullOrEmpty(condition))
                        {
                            dbCommand = new SqlCeCommand("SELECT distinct Peak_Torque FROM Engine_Fuel_Rating " +
                            "where (Model_Name=@modelName AND Rated_HorsePower=@horsePower)", m_Connection);
                        }
                        else
                        {
                            dbCommand = new SqlCeCommand("SELECT distinct Peak_Torque FROM Engine_Fuel_Rating " +
                            "where (Model_Name=@modelName AND Rated_HorsePower=@horsePower " +
                            " AND " + condition + ")", m_Connection);
                        }
                        // engineKey reaches here unchanged, because the 2021 productivity
                        // replacement happens only on the EPA2020/EPA2021 path, which skips this
                        // loop. Binding a null key as an empty string keeps AddWithValue from
                        // getting null.
                        dbCommand.Parameters.AddWithValue("@modelName", engineKey ?? string.Empty);
                        // The horsepower text is bound as a parameter and compared with
                        // Rated_HorsePower by the database, so keys taken from column 0 match
                        // their own rows.
                        dbCommand.Parameters.AddWithValue("@horsePower", lstHorsePower[i] ?? string.Empty);

                        // ResultSetOptions.None gives a forward-only read over the matching torque
                        // rows.
                        resultSet = dbCommand.ExecuteResultSet(ResultSetOptions.None);

                        while (resultSet.Read())
                        {
                            // Peak_Torque is read as Int32. A NULL value throws and ends the whole
                            // fill.
                            torque = resultSet.GetInt32(0);
                            lstTorque.Add(torque.ToString());
                        }
                        if (resultSet != null && !resultSet.IsClosed)
                        {
                            resultSet.Close();
                        }
                        // Add is used here rather than the indexer. The single DISTINCT query
                        // above gives one row per horsepower, so keys do not repeat on this path.
                        ProfileManager.EngineHorsePowerTorqueList.Add(lstHorsePower[i], lstTorque);
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller gets no signal of the failure. An empty dictionary looks the same as
                // an engine with no ratings.
                Logger.Log(LoggingLevels.Error, "From ProfileDatabase-SetHorsePowerTorque(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                Logger.WriteLogToFile();
            }
            finally
            {
                // Covers the case where an exception left the current torque result set open
                // before its own Close ran.
                if (resultSet != null)
                {
                    resultSet.Close();
                }
            }
        }

        /// <summary>
        /// The last row read wins. When no mapping exists the key defaults to "X15-2017". If the
        /// query throws, an empty key is returned instead.
        /// </summary>
        public string GetEngineKey(EngineType engineType)
        {
            string strEngineKey = string.Empty;
            // The enum's numeric value is used directly as EngineId, so the EngineType numbering
            // must match the mapping table.
            int type = 0;
            type = (int)engineType;
            // This query depends on EmissionId being set on this instance beforehand. The default
            // of 0 matches only rows whose id is 0.
            SqlCeCommand dbCommand = new SqlCeCommand("SELECT [ModelName] FROM [EngineEmissionToModelNameMapping_Feature] where EngineId = " +
    type + " and EmissionId = " + EmissionId, m_Connection);
            try
            {
                // The command is created before the try but runs only here, so database errors are
                // caught and logged.
                SqlCeResultSet resultSet = dbCommand.ExecuteResultSet(ResultSetOptions.None);
                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        strEngineKey = resultSet.GetString(0);
                    }
                }
                if (string.IsNullOrEmpty(strEngineKey))
                    strEngineKey = "X15-2017";
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevels.Error, "From GetEngineKey(): Error in fetching Engine Key from database " + ex.Message + ex.StackTrace);
                Logger.WriteLogToFile();
            }
            return strEngineKey;
        }


        /// <summary>
        /// Builds a WHERE fragment with no leading AND that narrows Engine_Fuel_Rating rows for
        /// SetHorsePowerTorque. X15 efficiency and performance are bounded by rated speed. Other
        /// engines are filtered on Fuel_Rating_ID families chosen by model key, application and
        /// gearing class. The result is empty, one positive LIKE, the full exclusion list, or a
        /// chain of NOT LIKE terms. appType is compared with ProfileManager.ResourceManager
        /// strings, so it must be the localized application text.
        /// </summary>
        public string GetConditionStringForHPandFR(EngineType engineType, string engineKey, string appType, GearingCategory gearingClass)
        {
            // An empty application means no filter at all. Both callers treat "" as "no
            // condition".
            if (appType == "")
                return "";

            string str_Fuel_Rating_ID;
            string refuseCondition = "";
            string recreationalCondition = "";
            string schoolCondition = "";
            string fireTruckCondition = "";
            string transitbus = ""; //TB
            string vocStraight = "";	// Currently only ISX 11.9 (G&14L) and ISX12.9 (G) use this.

            // This fragment excludes every special-purpose rating family. It is the fallback
            // whenever the selected application has no dedicated family for this engine.
            string torlalor_Fuel_Rating_ID = "Fuel_Rating_ID NOT LIKE '%EV%' AND Fuel_Rating_ID NOT LIKE '%RV%' AND Fuel_Rating_ID NOT LIKE '%SB%' AND Fuel_Rating_ID NOT LIKE '%TB%' AND Fuel_Rating_ID NOT LIKE '%Ref%' AND Fuel_Rating_ID NOT LIKE '%VOC%'";
            // Every family string below starts empty. A non-empty value is a quoted LIKE pattern
            // ready to drop straight into SQL, and emptiness is how later steps tell that a family
            // does not apply.
            string noRows = string.Empty;

            str_Fuel_Rating_ID = noRows;
            vocStraight = noRows;
            transitbus = noRows;
            schoolCondition = noRows;
            recreationalCondition = noRows;
            refuseCondition = noRows;
            fireTruckCondition = noRows;


            // X15 efficiency and performance are split only by rated speed. The 1800 rpm boundary
            // matches the Efficiency/Performance split in CheckX15Series.
            if (engineType == EngineType.X15_Efficiency)
            {
                // Example: X15_Efficiency returns "Rated_Speed <= 1800" as it is, because the else
                // below is skipped. Application and gearing class therefore do not affect X15
                // ratings.
                str_Fuel_Rating_ID = "Rated_Speed <= 1800";
            }
            else if (engineType == EngineType.X15_Performance)
            {
                str_Fuel_Rating_ID = "Rated_Speed > 1800";
            }
            // The conditions below are meant to be filter some engines which do not have 
            // single constant fuel rating ID value.

            else
            {
                // Only these model keys carry special rating families. For any other key all the
                // family strings stay empty, and the result is either the exclusion fragment or a
                // NOT LIKE list with nothing in it.
                if (engineKey == "ISX15-2013" || engineKey == "ISX12-2013" || engineKey == "ISB6.7-2013" || engineKey == "ISL8.9-2013")
                {
                    // Each of these four 2013 keys has RV and EV rating families.
                    recreationalCondition = "'%RV%'";
                    fireTruckCondition = "'%EV%'";

                    if (engineKey == "ISB6.7-2013" || engineKey == "ISL8.9-2013")
                    {
                        // School bus ratings exist only for the two smaller 2013 keys, and transit
                        // bus ratings only for ISL8.9-2013.
                        schoolCondition = "'%SB%'";

                        if (engineKey == "ISL8.9-2013")
                        {
                            transitbus = "'%TB%'";
                        }
                    }
                    if (engineKey == "ISX15-2013" || engineKey == "ISX12-2013")
                    {
                        if (engineKey == "ISX12-2013")
                        {
                            refuseCondition = "'%Ref%'";
                        }

                        // ISX15 refuse uses the full exclusion list. Every other ISX15 or ISX12
                        // application gets a VOC family, except ISX12 refuse, which clears it
                        // again below.
                        if (engineKey == "ISX15-2013" && appType == ProfileManager.ResourceManager.GetString(ApplicationType.Refuse.ToString()))
                        {
                            // Both gearing branches later replace this value. Under LNH or HVH the
                            // NOT LIKE chain starts again from the EV family, so ISX15-2013 refuse
                            // ends with only the EV and RV exclusions.
                            str_Fuel_Rating_ID = torlalor_Fuel_Rating_ID;
                        }
                        else
                        {
                            vocStraight = "'%VOC%'";
                        }

                        if (engineKey == "ISX12-2013")
                        {
                            if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.Refuse.ToString()))
                            {
                                // ISX12-2013 refuse keeps its Ref family and loses VOC. Outside
                                // LNH and HVH it therefore reaches the Ref check and returns
                                // "Fuel_Rating_ID LIKE '%Ref%'".
                                vocStraight = "";
                            }
                        }
                    }
                }
                // Handle G special cases
                if ((engineKey == "ISX11.9 G") || engineKey == "ISL G")
                {
                    // The gas keys get one family each: Ref for ISX11.9 G and TB for ISL G. Their
                    // RV, EV, SB and VOC strings stay empty.
                    if (engineKey == "ISX11.9 G")
                    {
                        refuseCondition = "'%Ref%'";
                    }

                    if (engineKey == "ISL G")
                    {
                        transitbus = "'%TB%'";
                    }
                }

                // Handle special cases
                if ((gearingClass == GearingCategory.LNH) || (gearingClass == GearingCategory.HVH))
                {
                    // Any key containing "G" qualifies here. The transit bus case is then decided
                    // again below with the same result.
                    if (engineKey.Contains("G"))
                    {
                        if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.TransitBus.ToString()))
                        {
                            if (!string.IsNullOrEmpty(transitbus))
                                str_Fuel_Rating_ID = "Fuel_Rating_ID LIKE " + transitbus;
                            else
                            {
                                str_Fuel_Rating_ID = torlalor_Fuel_Rating_ID;
                            }
                        }
                    }

                    // Positive-family applications come first. When the engine has that family,
                    // only its ratings remain; otherwise every special family is excluded.
                    // Example: ISX12-2013 with RecreationalVehicle gives "Fuel_Rating_ID LIKE
                    // '%RV%'".
                    if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.RecreationalVehicle.ToString()))
                    {
                        if (!string.IsNullOrEmpty(recreationalCondition))
                            str_Fuel_Rating_ID = "Fuel_Rating_ID LIKE " + recreationalCondition;
                        else
                        {
                            str_Fuel_Rating_ID = torlalor_Fuel_Rating_ID;
                        }
                    }
                    else if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.SchoolBus.ToString()))
                    {
                        // Example: ISB6.7-2013 with SchoolBus gives "Fuel_Rating_ID LIKE '%SB%'".
                        // ISX15-2013 with SchoolBus has no SB family and gets the full exclusion
                        // list.
                        if (!string.IsNullOrEmpty(schoolCondition))
                            str_Fuel_Rating_ID = "Fuel_Rating_ID LIKE " + schoolCondition;
                        else
                        {
                            str_Fuel_Rating_ID = torlalor_Fuel_Rating_ID;
                        }
                    }
                    else if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.FireTruck.ToString()))
                    {
                        if (!string.IsNullOrEmpty(fireTruckCondition))
                            str_Fuel_Rating_ID = "Fuel_Rating_ID LIKE " + fireTruckCondition;
                        else
                        {
                            str_Fuel_Rating_ID = torlalor_Fuel_Rating_ID;
                        }
                    }
                    else if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.TransitBus.ToString()))
                    {
                        if (!string.IsNullOrEmpty(transitbus))
                            str_Fuel_Rating_ID = "Fuel_Rating_ID LIKE " + transitbus;
                        else
                        {
                            str_Fuel_Rating_ID = torlalor_Fuel_Rating_ID;
                        }
                    }
                    else
                    {
                        // Each non-empty family is added with AND NOT LIKE. Example for
                        // ISL8.9-2013 on a line haul: "Fuel_Rating_ID NOT LIKE '%EV%' AND
                        // Fuel_Rating_ID NOT LIKE '%RV%' AND ...". When no family applies, an
                        // empty string is returned.
                        string mainCondition = " Fuel_Rating_ID NOT LIKE ";
                        // mainCondition starts with a space, so joined terms carry a double space,
                        // which SQL ignores.
                        string innerCondition = " AND " + mainCondition;

                        // Families are appended in the order EV, RV, TB, SB, Ref, VOC. The first
                        // non-empty one opens the chain without AND, and the rest follow with AND.
                        if (fireTruckCondition != "")
                            str_Fuel_Rating_ID = mainCondition + fireTruckCondition;

                        if (recreationalCondition != "")
                        {
                            if (str_Fuel_Rating_ID == "")
                                str_Fuel_Rating_ID = mainCondition + recreationalCondition;
                            else
                                str_Fuel_Rating_ID = str_Fuel_Rating_ID + innerCondition + recreationalCondition;
                        }
                        if (transitbus != "")
                        {
                            if (str_Fuel_Rating_ID == "")
                                str_Fuel_Rating_ID = mainCondition + transitbus;
                            else
                                str_Fuel_Rating_ID = str_Fuel_Rating_ID + innerCondition + transitbus;
                        }
                        if (schoolCondition != "")
                        {
                            if (str_Fuel_Rating_ID == "")
                                str_Fuel_Rating_ID = mainCondition + schoolCondition;
                            else
                                str_Fuel_Rating_ID = str_Fuel_Rating_ID + innerCondition + schoolCondition;
                        }
                        if (refuseCondition != "")
                        {
                            if (str_Fuel_Rating_ID == "")
                                str_Fuel_Rating_ID = mainCondition + refuseCondition;
                            else
                                str_Fuel_Rating_ID = str_Fuel_Rating_ID + innerCondition + refuseCondition;
                        }
                        // Example: ISX15-2013 line haul under LNH ends as NOT LIKE '%EV%' AND NOT
                        // LIKE '%RV%' AND NOT LIKE '%VOC%'. SetHorsePowerTorque then joins it with
                        // AND, and vocational ratings are hidden.
                        if (vocStraight != "")
                        {
                            if (str_Fuel_Rating_ID == "")
                                str_Fuel_Rating_ID = mainCondition + vocStraight;
                            else
                                str_Fuel_Rating_ID = str_Fuel_Rating_ID + innerCondition + vocStraight;
                        }
                    }
                }
                else
                {
                    // Outside LNH and HVH, a family is picked positively: by application, or by
                    // gearing class for VOC. The order of the checks below sets precedence when
                    // several apply.
                    string mainCondition = "Fuel_Rating_ID LIKE ";

                    // This prefix is overwritten by every later exit. It only shows if nothing
                    // else assigns the value, which never happens because both final branches set
                    // the exclusion fragment.
                    str_Fuel_Rating_ID = mainCondition + str_Fuel_Rating_ID;

                    // Example: ISX12-2013 FireTruck under VOCSTRAIGHT returns "Fuel_Rating_ID LIKE
                    // '%EV%'" here, before the VOC check could match.
                    if (fireTruckCondition != "")
                    {
                        if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.FireTruck.ToString()))
                        {
                            str_Fuel_Rating_ID = mainCondition + fireTruckCondition;
                            return str_Fuel_Rating_ID;
                        }
                    }

                    if (recreationalCondition != "")
                    {
                        if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.RecreationalVehicle.ToString()))
                        {
                            str_Fuel_Rating_ID = mainCondition + recreationalCondition;
                            return str_Fuel_Rating_ID;
                        }
                    }

                    if (schoolCondition != "")
                    {
                        if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.SchoolBus.ToString()))
                        {
                            str_Fuel_Rating_ID = mainCondition + schoolCondition;
                            return str_Fuel_Rating_ID;
                        }
                    }
                    if (transitbus != "")
                    {
                        if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.TransitBus.ToString()))
                        {
                            str_Fuel_Rating_ID = mainCondition + transitbus;
                            return str_Fuel_Rating_ID;
                        }
                    }

                    if (vocStraight != "")
                    {
                        // The VOC family is chosen by gearing class rather than by application, so
                        // a vocational tractor also gets it.
                        if ((gearingClass == GearingCategory.VOCSTRAIGHT) || (gearingClass == GearingCategory.VOCTRACTOR))
                        {
                            str_Fuel_Rating_ID = mainCondition + vocStraight;
                            return str_Fuel_Rating_ID;
                        }
                    }

                    // Ref is reached only when VOC has not returned, which is why ISX12-2013
                    // clears VOC for refuse.
                    if (refuseCondition != "")
                    {
                        if (appType == ProfileManager.ResourceManager.GetString(ApplicationType.Refuse.ToString()))
                        {
                            str_Fuel_Rating_ID = mainCondition + refuseCondition;
                            return str_Fuel_Rating_ID;
                        }
                    }

                    // Any case that reaches this point, with or without a matching refuse key,
                    // gets the full exclusion list of every special family.
                    if ((((engineKey == "ISX15-2013") || (engineKey == "ISL8.9-2013") || (engineKey == "ISL G")) && (appType == ProfileManager.ResourceManager.GetString(ApplicationType.Refuse.ToString())))
                        || ((engineKey == "ISX11.9 G") && (appType == ProfileManager.ResourceManager.GetString(ApplicationType.Refuse.ToString()))))
                    {
                        str_Fuel_Rating_ID = torlalor_Fuel_Rating_ID;
                    }
                    else
                    {
                        str_Fuel_Rating_ID = torlalor_Fuel_Rating_ID;
                    }
                }
            }
            // Reached by the X15 speed bounds, the LNH and HVH results, and the final fallback.
            // Every early return above skips it.
            return str_Fuel_Rating_ID;
        }

        /// <summary>
        /// Lists the driveline keys mapped to an engine and emission id in display order, then
        /// drops Endurant when its stored condition excludes the selected horsepower or
        /// application. The filtered keys are returned and also copied into
        /// ProfileManager.DrivelineList with null values. When the condition is non-empty,
        /// profileDic must hold the needed answers. A missing key throws and is logged, which
        /// leaves the dictionary empty while the array returns what was filtered so far.
        /// </summary>
        public string[] SetDriveline(EngineType engineType, int emissionId, Dictionary<QuestionId, Profile> profileDic)
        {
            SqlCeResultSet resultSet = null;

            // Get the drivelines
            List<string> drivelines = new List<string>();
            List<string> filteredDrivelines = new List<string>();
            string condition = "";
            string[] conditions = null;
            // Replaced before the try, so a failure leaves an empty dictionary rather than the
            // previous engine's drivelines.
            ProfileManager.DrivelineList = new Dictionary<string, List<string>>();
            // This flag is set once for the whole call and never reset inside the loop. Once one
            // exclusion fires, it stays false for the rest of the call.
            bool status = true;

            try
            {
                int eid = (int)engineType;
                // The ids are pasted into the SQL as integers, and ORDER BY DisplayOrder fixes the
                // order that filtering keeps. Column 1, DrivelineKey, is what gets listed.
                resultSet = new SqlCeCommand("SELECT[MasterDriveline_Feature].[DrivelineId], [MasterDriveline_Feature].[DrivelineKey], " +
                                                "[MasterDriveline_Feature].[DrivelineName_EN] " +
                                                "FROM[MasterDriveline_Feature] inner join[EngineEmissionToDrivelineMapping_Feature] " +
                                                 "on[EngineEmissionToDrivelineMapping_Feature].[DrivelineId] = [MasterDriveline_Feature].[DrivelineId] " +
                                                 "where[EngineEmissionToDrivelineMapping_Feature].[EngineId] = " + eid + " and [EngineEmissionToDrivelineMapping_Feature].[EmissionId] = " + emissionId + " Order by [MasterDriveline_Feature].[DisplayOrder]", m_Connection).ExecuteResultSet(ResultSetOptions.None);
                while (resultSet.Read())
                {
                    // A NULL DrivelineKey makes GetString throw, which ends the call with empty
                    // results.
                    drivelines.Add(resultSet.GetString(1));
                }
                if (resultSet != null && !resultSet.IsClosed)
                {
                    resultSet.Close();
                }

                // The condition is always read from the row with DrivelineId 1, whichever
                // driveline is being tested. Only the driveline named "Endurant" consults it.
                string engineConditionquery = "SELECT Condition from EngineEmissionToDrivelineMapping_Feature WHERE EngineId = "
                                                + eid + " and EmissionId = " + emissionId + " and DrivelineId =1";
                // Only the exact key "Endurant" is tested. Every other key passes straight through
                // in display order.
                for (int i = 0; i < drivelines.Count; i++)
                {
                    if (drivelines[i] == "Endurant")
                    {
                        // The condition query runs once for each Endurant entry. condition is
                        // reset first, so an empty result counts as no condition.
                        resultSet = new SqlCeCommand(engineConditionquery, m_Connection).ExecuteResultSet(ResultSetOptions.None);
                        condition = "";
                        while (resultSet.Read())
                        {
                            // If several rows match, the last one read wins. A NULL Condition
                            // column throws in GetString.
                            condition = resultSet.GetString(0);
                        }

                        // An empty condition always keeps Endurant. A non-empty condition without
                        // '|' matches neither branch, so Endurant is left out.
                        if (condition.Length == 0)
                        {
                            filteredDrivelines.Add(drivelines[i]);
                        }
                        else if(condition!= null && condition.Length > 0 && condition.Contains('|'))
                        {
                            // A non-numeric first part is treated as an application label, because
                            // the else also catches p == 0 when TryParse fails.
                            conditions = condition.Split('|');
                            for (int p = 0; p < conditions.Length; p++)
                            {
                                int horsepower;
                                // The condition text is '|'-separated. Its first element, if it is
                                // numeric, is a horsepower ceiling. Every other element is an
                                // application label that excludes Endurant. Example: "450|Dump"
                                // drops Endurant for a 455 HP selection or for the Dump
                                // application.
                                if (p == 0 && int.TryParse(conditions[p], out horsepower))
                                {
                                    // Only the first three characters of the horsepower label are
                                    // parsed. A label such as "505X" reads as 505. A label shorter
                                    // than three characters throws, and the method then returns
                                    // the drivelines gathered so far.
                                    if (int.TryParse(profileDic[QuestionId.HoursePower].EnglishLabel.Substring(0, 3), out horsepower))
                                    {
                                        // int.Parse cannot fail here, since TryParse already
                                        // accepted the same text. Only a larger horsepower
                                        // excludes Endurant. Example: with a ceiling of 500, a 500
                                        // selection keeps it and a 510 selection drops it.
                                        if (horsepower > int.Parse(conditions[p]))
                                        {
                                            status = false;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // The comparison is exact and case-sensitive against the
                                    // English label, so the condition text must match it character
                                    // for character.
                                    if (profileDic[QuestionId.Application].EnglishLabel == conditions[p])
                                    {
                                        status = false;
                                        break;
                                    }
                                }
                            }
                            if (status)
                            {
                                filteredDrivelines.Add(drivelines[i]);
                            }

                        }

                    }
                    else
                    {
                        filteredDrivelines.Add(drivelines[i]);
                    }
                }

                // The driveline choices also fill the list created above, as SetOperationalObjective fills its list.
                for (int i = 0; i < filteredDrivelines.Count; i++)
                {
                    // Add throws on a repeated driveline key. The catch then leaves the dictionary
                    // partly filled, while the returned array still has every filtered entry.
                    ProfileManager.DrivelineList.Add(filteredDrivelines[i], null);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevels.Error, "From ProfileDatabase-SetDriveline(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                Logger.WriteLogToFile();
            }
            finally
            {
                if (resultSet != null)
                {
                    resultSet.Close();
                }
            }

            // Returned even after an exception, holding whatever was filtered before it.
            return filteredDrivelines.ToArray();
        }

        /// <summary>
        /// Lists the operational objective keys mapped to an engine and emission id, narrowed by
        /// the horsepower rule from GetConditionStringForOperationalObjective. They are stored as
        /// keys with null values in ProfileManager.OperationalObjectiveList. Nothing is returned,
        /// so callers read the dictionary afterwards.
        /// </summary>
        public void SetOperationalObjective(EngineType engineType, int emissionId, Profile horsePower)
        {
            SqlCeResultSet resultSet = null;
            string condition = string.Empty;
            List<string> operationalObjective = new List<string>();
            // Replaced before the condition is built, so even a thrown parse error leaves an empty
            // dictionary behind.
            ProfileManager.OperationalObjectiveList = new Dictionary<string, List<string>>();
            // The condition is built outside the try, so a parse failure there reaches the caller.
            condition = GetConditionStringForOperationalObjective(engineType, emissionId, horsePower);

            try
            {
                int eid = (int)engineType;
                // The condition fragment starts with " and", so it follows the emission test
                // directly; an empty fragment leaves the list unfiltered by horsepower. There is
                // no ORDER BY, so the order is whatever the database returns.
                resultSet = new SqlCeCommand("SELECT [MasterOperationalObjective_Feature].[OperationalObjectiveId], [MasterOperationalObjective_Feature].[OperationalObjectiveKey], " +
                                                "[MasterOperationalObjective_Feature].[OperationalObjectiveName_EN] " +
                                                "FROM [MasterOperationalObjective_Feature] inner join" +
                                                "[EngineEmissionToOperationalObjectiveMapping_Feature] " +
                                                "on[EngineEmissionToOperationalObjectiveMapping_Feature].[OperationalObjectiveId] = [MasterOperationalObjective_Feature].[OperationalObjectiveId] " +
                                                "where[EngineEmissionToOperationalObjectiveMapping_Feature].[EngineId] = " + eid + " and" +
                                                "[EngineEmissionToOperationalObjectiveMapping_Feature].[EmissionId] = " + emissionId + " " + condition,
                                               m_Connection).ExecuteResultSet(ResultSetOptions.None);
                while (resultSet.Read())
                {
                    // Column 1, OperationalObjectiveKey, becomes the dictionary key.
                    operationalObjective.Add(resultSet.GetString(1));
                }
                if (resultSet != null && !resultSet.IsClosed)
                {
                    resultSet.Close();
                }

                for (int i = 0; i < operationalObjective.Count; i++)
                {
                    // Add throws on a repeated key, and the catch then leaves only the entries
                    // added before it.
                    ProfileManager.OperationalObjectiveList.Add(operationalObjective[i], null);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevels.Error, "From ProfileDatabase-SetOperationalObjective(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                Logger.WriteLogToFile();
            }
            finally
            {
                if (resultSet != null)
                {
                    resultSet.Close();
                }
            }
        }

        /// <summary>
        /// Returns a fragment with a leading " and" that filters the mapping table's Condition
        /// column by the selected horsepower. It returns an empty string when horsePower is null or
        /// no rule fits. The three rules test different engine types, so at most one of them sets
        /// the result.
        /// </summary>
        public string GetConditionStringForOperationalObjective(EngineType engineType, int emissionId, Profile horsePower)
        {
            string condition = string.Empty;
            // The emission ids and horsepower ceilings must match the Condition values stored in
            // the mapping table. int.Parse throws on labels that carry an extension, and the
            // caller does not catch that exception.
            if (engineType == EngineType.Isx15 && emissionId == 8 && horsePower != null)
            {
                // Example: label "485" yields Condition <= 500, and "525" yields Condition > 500.
                if (int.Parse(horsePower.EnglishLabel) <= 500)
                {
                    condition = " and [EngineEmissionToOperationalObjectiveMapping_Feature].[Condition] <= 500";
                }
                else
                {
                    condition = " and [EngineEmissionToOperationalObjectiveMapping_Feature].[Condition] > 500";
                }
            }

            if (engineType == EngineType.X15_Productivity && emissionId == 17 && horsePower != null)
            {
                // Example: "505" stays in the <= 505 group, while "565" moves to > 505.
                if ((int.Parse(horsePower.EnglishLabel) <= 505))
                {
                    condition = " and [EngineEmissionToOperationalObjectiveMapping_Feature].[Condition] <= 505";
                }
                else
                {
                    condition = " and [EngineEmissionToOperationalObjectiveMapping_Feature].[Condition] > 505";
                }
            }

            if (engineType == EngineType.X15_Efficiency && emissionId == 17 && horsePower != null)
            {
                // Efficiency ratings are told apart by an "EX" suffix in the label, not by the
                // number. Rows without a condition match only non-EX ratings.
                if (horsePower.EnglishLabel.Contains("EX"))
                {
                    // The test is a substring match, so "EX" anywhere in the label selects the
                    // rows marked 'EX'.
                    condition = " and [EngineEmissionToOperationalObjectiveMapping_Feature].[Condition] = 'EX'";
                }
                else
                {
                    condition = " and [EngineEmissionToOperationalObjectiveMapping_Feature].[Condition] IS NULL";
                }
            }

            return condition;
        }

        private void LoadEngineData(List<string> list)
        {
            string curKey = string.Empty;
            string tempKey = string.Empty;
            List<string> arrEngineLabels;
            foreach (string str in list)
            {
                string[] records = str.Split(',');
                tempKey = records[0];
                arrEngineLabels = new List<string>();

                if (curKey == string.Empty)
                {
                    curKey = tempKey;
                }

                if (tempKey != curKey)
                {
                    LoadEngineData(list);
                }
                else
                {
                    arrEngineLabels.Add(records[1]);
                }
            }
        }

        /// <summary>
        /// Reads every ProfileConfiguration row in wizard order for the given profile type and
        /// builds a Profile for each question with a non-zero sequence. These are stored by
        /// QuestionId in profile.FullProfileList. Several questions take their choices from enums
        /// or other managers instead of the Selections column. The engine question is appended to
        /// profile.Profile, which is not cleared first, and that list is returned. After any
        /// exception the method returns null and FullProfileList keeps its previous value.
        /// </summary>
        public List<Profile> InitProfile(ProfileType profileType, ref EngineProfile profile)
        {
            Dictionary<QuestionId, Profile> dictProfile = new Dictionary<QuestionId, Profile>();
            // The chosen sequence column name goes into ORDER BY, so rows arrive in the order the
            // wizard shows them for this profile type.
            string engine_Gearing_Sequence = profileType == ProfileType.Engine ? "Engine_Sequence" : "Gearing_Sequence";
            try
            {
                // The read indices below follow this column order: 0 id, 1 data type, 2
                // selections, 3 default, 4 min, 5 max, 6 unit, 11 system name.
                SqlCeResultSet resultSet = new SqlCeCommand("SELECT Question_Id,Data_Type,Selections,Default_Value,Min,Max," +
                    "Unit_Name,Engine_Dependency,Engine_Sequence,Gearing_Sequence,Gearing_Dependency,System_Name_ID FROM " +
                    "ProfileConfiguration ORDER BY " + engine_Gearing_Sequence, m_Connection).ExecuteResultSet(ResultSetOptions.None);
                if (resultSet != null)
                {
                    // One list is shared by all rows. It is cleared for each question and copied
                    // with ToArray before the next row reuses it.
                    List<string> selections = new List<string>();
                    ValueUnitStructure outValuestruct;
                    DataType dataType;
                    Profile objProfile;
                    Unit unitVale;
                    string[] defSelection;

                    string hmiLabel;


                    string value;
                    string min;
                    string max;
                    int defval;
                    int sequence;
                    int questionId;
                    bool _isMHDProfileQuestion = false;
                    string _strMHDProfileDataType = string.Empty;
                    while (resultSet.Read())
                    {
                        // A sequence of 0 hides the question for this profile type. Columns 8 and
                        // 9 hold the engine and gearing sequences, and 7 and 10 hold the matching
                        // dependency text.
                        sequence = profileType == ProfileType.Engine ? resultSet.GetInt32(8) : resultSet.GetInt32(9);
                        if (sequence != 0)
                        {
                            // Reset for each row, so only question 21 in a gearing profile sets
                            // this flag.
                            _isMHDProfileQuestion = false;
                            questionId = resultSet.GetInt32(0);
                            dataType = (DataType)resultSet.GetInt32(1);
                            // Default, min and max must be non-NULL integers. min and max become
                            // text so that individual cases can override them, and they go back
                            // through int.Parse when the Profile is built.
                            defval = resultSet.GetInt32(3);
                            // GetString throws if the chosen dependency column is NULL for a shown
                            // question. That ends the read and makes the method return null.
                            _strMHDProfileDataType = profileType == ProfileType.Engine ? resultSet.GetString(7) : resultSet.GetString(10);
                            min = resultSet.GetInt32(4).ToString();
                            max = resultSet.GetInt32(5).ToString();
                            value = string.Empty;
                            selections.Clear();
                            defSelection = null;
                            outValuestruct = new ValueUnitStructure();
                            string displayValue = string.Empty;
                            unitVale = Unit.unit_none;
                            // The resource key is "Profile_" plus the QuestionId name. An id with
                            // no matching enum member gives just "Profile_".
                            hmiLabel = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_" + Enum.GetName(typeof(QuestionId), questionId));
                            switch (questionId)
                            {
                                ////EngineType
                                case 1:
                                    // Enum.GetValues orders the values by numeric value, so the
                                    // positions skipped below are the five lowest values.
                                    var Values = Enum.GetValues(typeof(EngineType));

                                    if (profileType == ProfileType.Engine)
                                    {
                                        // Engine profiles take their engine list from
                                        // FeatureMappingHandler for the current market and
                                        // manufacturer. This replaces the shared list object.
                                        selections = FeatureMappingHandler.GetEngineList(ProfileManager.Instance.MarketSetting, ProfileManager.Instance.EngineManufacturer).Select(x => x.ToString()).ToList();
                                    }
                                    else
                                    {
                                        // Gearing profiles outside US_Canada get no engine
                                        // choices; the cleared list stays empty.
                                        string marketingSetting = ProfileManager.Instance.MarketSetting.ToString();
                                        if (marketingSetting == ProfileManager.MarketingSetting.US_Canada.ToString())
                                        {
                                            int index = 0;
                                            foreach (EngineType val in Values)
                                            {
                                                // The first five EngineType values are skipped by
                                                // position, along with None, Isc10 and the regional
                                                // types. Inserting enum members earlier in the list
                                                // shifts which ones are skipped.
                                                if (index > 4 && val != EngineType.None && val != EngineType.Isc10 &&
                                                    !val.ToString().Contains("china") && !val.ToString().Contains("mexico"))
                                                {
                                                    // Diesel mode lists names without "G", and gas mode
                                                    // lists only names containing "G".
                                                    if ((ProfileManager.IsDiesel && val.ToString().Contains("G") == false) ||
                                                        (ProfileManager.IsDiesel == false && val.ToString().Contains("G")))
                                                    {
                                                        selections.Add(val.ToString());
                                                    }
                                                }
                                                index++;
                                            }
                                        }
                                    }
                                    break;
                                ////Application
                                case 2:
                                    // Every ApplicationType name is offered here. GetApplications
                                    // can narrow them per engine class.
                                    foreach (var val in Enum.GetValues(typeof(ApplicationType)))
                                    {
                                        selections.Add(val.ToString());
                                    }
                                    break;
                                //EmissionType
                                case 36:
                                    foreach (var val in Enum.GetValues(typeof(EmissionType)))
                                    {
                                        selections.Add(val.ToString());
                                    }
                                    break;
                                //GVW
                                case 8:
                                    // Forced to a value question whatever the table says, so the
                                    // selection copy after the switch does not apply.
                                    dataType = DataType.Value;
                                    if (!resultSet.IsDBNull(6))
                                    {
                                        unitVale = (Unit)resultSet.GetInt32(6);
                                    }

                                    // The database default is discarded, so GVW starts from 0
                                    // before any conversion.
                                    defval = 0;

                                    // English units use the fixed range 40 to 200. Metric units
                                    // keep 20000 and 200000 lb, which the Minimum and Maximum getters
                                    // convert through the GVW unit (limits are stored in English units).
                                    if (ProfileManager.DisplayEnglishUnits)
                                    {
                                        max = "200";
                                        min = "40";
                                    }
                                    else
                                    {
                                        outValuestruct = UnitConversionManager.Instance.ConvertFromEnglishToMetric(unitVale, Convert.ToDouble(defval));
                                        defval = Convert.ToInt32(outValuestruct.Value);
                                        min = "20000";
                                        max = "200000";
                                    }

                                    // value carries the default as text. In metric mode,
                                    // displayValue is also filled from a second conversion.
                                    value = defval.ToString();

                                    if (!ProfileManager.DisplayEnglishUnits)
                                    {
                                        outValuestruct = UnitConversionManager.Instance.ConvertFromEnglishToMetric(unitVale, Convert.ToDouble(defval));
                                        int tmpval = Convert.ToInt32(outValuestruct.Value);
                                        // displayValue is the converted default as double text,
                                        // and it stays empty in English mode.
                                        displayValue = outValuestruct.Value.ToString();
                                    }
                                    break;

                                case 10:
                                case 11:
                                case 18:
                                    // With a NULL unit column, these questions keep Unit.unit_none
                                    // and leave the database default untouched.
                                    if (!resultSet.IsDBNull(6))
                                    {
                                        unitVale = (Unit)resultSet.GetInt32(6);

                                        // Only the English-to-metric result is used. Metric
                                        // display replaces the default with the truncated
                                        // converted value.
                                        outValuestruct = UnitConversionManager.Instance.ConvertFromMetricToEnglish(unitVale, Convert.ToDouble(defval));
                                        outValuestruct = UnitConversionManager.Instance.ConvertFromEnglishToMetric(unitVale, Convert.ToDouble(defval));
                                        if (dataType == DataType.Value)
                                        {
                                            if (!ProfileManager.DisplayEnglishUnits)
                                            {
                                                defval = (int)outValuestruct.Value;
                                            }
                                        }
                                    }
                                    break;
                                case 15:
                                    // Two fixed choices are offered, regardless of the Selections
                                    // column.
                                    selections.Add(Selection.LessThanFifteenFifty.ToString());
                                    selections.Add(Selection.GreaterOrEqualToFifteenFifty.ToString());

                                    if (!resultSet.IsDBNull(6))
                                    {
                                        unitVale = (Unit)resultSet.GetInt32(6);
                                    }
                                    break;
                                case 32:
                                case 33:
                                case 34:
                                case 35:
                                    if (!resultSet.IsDBNull(6))
                                    {
                                        unitVale = (Unit)resultSet.GetInt32(6);
                                        // With a unit set, the default becomes 0 and is copied
                                        // into value. With a NULL unit, the database default stays
                                        // and value stays empty.
                                        defval = 0;
                                        value = defval.ToString();
                                    }
                                    break;
                                case 21:
                                    if (!resultSet.IsDBNull(6))
                                    {
                                        unitVale = (Unit)resultSet.GetInt32(6);
                                    }
                                    selections.Add(Selection.LessOrEqualToFourFifty.ToString());
                                    selections.Add(Selection.GreaterThanFourFifty.ToString());

                                    if (profileType == ProfileType.Gearing)
                                    {
                                        // Sets the flag passed to Profile only when a gearing
                                        // profile is being built.
                                        _isMHDProfileQuestion = true;
                                    }
                                    break;

                                default:
                                    if (!resultSet.IsDBNull(2))
                                    {
                                        // The Selections text is '|'-separated, so "A|B|C" gives
                                        // three choices. For value questions this split array
                                        // itself is passed to Profile, since the copy below
                                        // applies only to selection questions.
                                        defSelection = resultSet.GetString(2).Split('|');
                                        foreach (string sel in defSelection)
                                        {
                                            selections.Add(sel);
                                        }
                                    }
                                    break;
                            };
                            // For selection questions, the choices built in the switch replace the
                            // split database list, so the cases above decide what is shown.
                            if (dataType == DataType.Selection)
                            {
                                defSelection = selections.ToArray();
                            }
                            // min and max came from GetInt32 or fixed text, so int.Parse succeeds
                            // here. The system name is read from column 11 as an int and cast to
                            // SystemName.
                            objProfile = new Profile(questionId, hmiLabel, defSelection, defval, value, 0, displayValue, int.Parse(min), int.Parse(max), unitVale, sequence, dataType, _strMHDProfileDataType, _isMHDProfileQuestion, (SystemName)resultSet.GetInt32(11));
                            // Only the engine type question goes into the ordered profile list.
                            // Every question is kept in FullProfileList.
                            if (questionId == (int)QuestionId.Engine)
                                profile.Profile.Add(objProfile);
                            // A repeated Question_Id throws here. The method then returns null
                            // without updating the profile.
                            dictProfile.Add((QuestionId)questionId, objProfile);
                        }
                    }
                    resultSet.Close();
                    resultSet = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevels.Error, "From ProfileDatabase:InitProfile(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                Logger.WriteLogToFile();
                return null;
            }
            // FullProfileList is replaced whole, so questions from an earlier call do not carry
            // over.
            profile.FullProfileList = dictProfile;
            return profile.Profile;
        }

        /// <summary>
        /// Reads the Application_Conditions bitmask for an engine class from ProfileConditions and
        /// returns the names of the ApplicationType flags it sets. No matching row gives an empty
        /// list, and any exception gives null.
        /// </summary>
        public List<string> GetApplications(EngineClass engineClass)
        {
            List<string> allValidSelections = new List<string>();

            try
            {
                // The enum name goes into the WHERE clause as quoted text, so Engine_Class_Id must
                // hold EngineClass names exactly.
                SqlCeResultSet resultSet = new SqlCeCommand("SELECT Application_Conditions FROM ProfileConditions WHERE Engine_Class_Id='" +
                                                            engineClass.ToString() + "'", m_Connection).ExecuteResultSet(ResultSetOptions.None);

                if (resultSet != null)
                {
                    int appBits;
                    // Every matching row adds its own applications, so two rows for one class can
                    // list the same application twice.
                    while (resultSet.Read())
                    {
                        // A NULL mask makes GetInt32 throw, and the method returns null.
                        appBits = resultSet.GetInt32(0);
                        // ApplicationType values are used as single-bit flags. The cast to int[]
                        // requires the enum's underlying type to be int. The loop walks the bits
                        // 1, 2, 4 and so on up to the largest defined value. Example: appBits 5
                        // yields the types whose values are 1 and 4. A set bit with no matching
                        // enum member is added as its number in text form.
                        int[] applicationValues = (int[])Enum.GetValues(typeof(ApplicationType));
                        // After sorting, the last element is the largest value, which bounds the
                        // bit loop.
                        Array.Sort(applicationValues);
                        for (int maxValue = applicationValues[applicationValues.Length - 1], bit = 1; bit <= maxValue; bit <<= 1)
                        {
                            if ((appBits & bit) > 0)
                            {
                                allValidSelections.Add(((ApplicationType)bit).ToString());
                            }
                        }
                    }
                    resultSet.Close();
                    resultSet = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevels.Error, "From ProfileDatabase:GetApplications(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                Logger.WriteLogToFile();
                return null;
            }

            return allValidSelections;
        }

        /// <summary>
        /// Looks up the rated speed for one model, horsepower and torque. engineType is bound to
        /// the Model_Name parameter.
        /// </summary>
        public int GetEngineRPM(string engineType, int hp, int torque)
        {
            int RPM = 0;
            try
            {
                // Horsepower and torque go into the SQL text as quoted numbers. If several rows
                // match, the last Rated_Speed read wins, and 0 means no row matched or an error
                // occurred.
                SqlCeCommand dbCommand = new SqlCeCommand("SELECT Rated_Speed FROM Engine_Fuel_Rating WHERE Rated_HorsePower='" +
                                                            hp + "' AND Peak_Torque='" + torque + "' AND Model_Name=@modelName", m_Connection);
                dbCommand.Parameters.AddWithValue("@modelName", engineType ?? string.Empty);
                SqlCeResultSet resultSet = dbCommand.ExecuteResultSet(ResultSetOptions.None);

                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        // A NULL Rated_Speed makes GetInt32 throw, and the method returns 0.
                        RPM = resultSet.GetInt32(0);
                    }
                    resultSet.Close();
                    resultSet = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevels.Error, "From ProfileDatabase:GetEngineRPM(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                Logger.WriteLogToFile();
                return 0;
            }

            return RPM;
        }

        /// <summary>
        /// Example: 1800 gives "Efficiency", while 1799 and 1850 both give "Performance".
        /// </summary>
        public string CheckX15Series(string application, int governedRPM, int roadclassD)
        {
            string key;
            // Only exactly 1800 rpm counts as Efficiency. The application and road class arguments
            // do not affect the result.
            if (governedRPM == 1800)
            {
                key = "Efficiency";
            }
            else
                key = "Performance";

            return key;
        }

        /// <summary>
        /// Finds the ProfileConditions row for an engine class and turns its Torque_Conditions mask
        /// into Torque enum names. The whole table is scanned in code, and the first matching row
        /// wins. Any exception gives null.
        /// </summary>
        public List<string> GetTorques(EngineClass engineClass)
        {
            int torqueHex = 0;
            List<string> allValidTorques = new List<string>();

            try
            {
                SqlCeResultSet resultSet = new SqlCeCommand("Select Engine_Class_Id,Torque_Conditions from ProfileConditions", m_Connection).ExecuteResultSet(ResultSetOptions.None);

                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        // Engine_Class_Id is compared with the enum name in code rather than in
                        // SQL, and the loop stops at the first match.
                        if (resultSet.GetString(0) == engineClass.ToString())
                        {
                            // When no row matches the engine class, the mask stays 0 and the
                            // method returns an empty list instead of null.
                            torqueHex = Convert.ToInt32(resultSet.GetInt32(1), ProfileManager.m_Format.NumberFormat);
                            break;
                        }
                    }
                    resultSet.Close();
                }

                // The torque mask is read as binary text with the lowest bit on the right. The
                // first Torque value maps to bit 0, the second to bit 1, and so on. Example with 4
                // torques: the value 5 pads to "0101", which selects the first and third Torque
                // values.
                string temp = Convert.ToString(torqueHex, 2);
                // Padding only lengthens the text. Indexing from the left matches the low bits
                // only when the binary text is no longer than the Torque count.
                if (temp.Length < Enum.GetValues(typeof(Torque)).GetLength(0))
                {
                    temp = temp.PadLeft(Enum.GetValues(typeof(Torque)).GetLength(0), '0');
                }

                int torqueCount = Enum.GetValues(typeof(Torque)).GetLength(0);
                foreach (Torque torques in Enum.GetValues(typeof(Torque)))
                {
                    // The index counts down from the enum count, so enum order must follow bit
                    // order. Reordering or inserting Torque values shifts which database bit each
                    // one reads.
                    if (temp.Substring(torqueCount - 1, 1) == "1")
                    {
                        allValidTorques.Add(torques.ToString());
                    }
                    torqueCount--;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevels.Error, "From GetTorques(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                Logger.WriteLogToFile();
                return null;
            }

            return allValidTorques;
        }

        /// <summary>
        /// Scans ProfileConditions the same way as GetTorques, but reads Governed_Speed_Conditions
        /// and maps it to GovernedSpeed names. Any exception gives null.
        /// </summary>
        public List<string> GetGovernedSpeeds(EngineClass engineClass)
        {
            int RPMHex = 0;
            List<string> allValidRPMs = new List<string>();

            try
            {
                SqlCeResultSet resultSet = new SqlCeCommand("Select Engine_Class_Id,Governed_Speed_Conditions from ProfileConditions", m_Connection).ExecuteResultSet(ResultSetOptions.None);

                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        if (resultSet.GetString(0) == engineClass.ToString())
                        {
                            // As in GetTorques, the conversion returns the stored int unchanged,
                            // and a class with no row leaves the mask at 0, giving an empty list.
                            RPMHex = Convert.ToInt32(resultSet.GetInt32(1), ProfileManager.m_Format.NumberFormat);
                            break;
                        }
                    }
                    resultSet.Close();
                }

                string temp = Convert.ToString(RPMHex, 2);
                // The padded width is the speed count plus the torque count, but only the leftmost
                // speed-count digits are read. Example with 4 torques and 3 speeds: the width is 7
                // and the first speed reads bit 4, so a mask of 16 pads to "0010000" and selects
                // the first speed.
                if (temp.Length < (Enum.GetValues(typeof(GovernedSpeed)).GetLength(0) + Enum.GetValues(typeof(Torque)).GetLength(0)))
                {
                    temp = temp.PadLeft((Enum.GetValues(typeof(GovernedSpeed)).GetLength(0) + Enum.GetValues(typeof(Torque)).GetLength(0)), '0');
                }

                // The speed count also works as a string index. The first enum value reads
                // position count-1 and each later value reads one place further left. This holds
                // only while the binary text is no longer than the padded width.
                int RPMCount = Enum.GetValues(typeof(GovernedSpeed)).GetLength(0);
                foreach (GovernedSpeed RPMs in Enum.GetValues(typeof(GovernedSpeed)))
                {
                    if (temp.Substring(RPMCount - 1, 1) == "1")
                        allValidRPMs.Add(RPMs.ToString());
                    RPMCount--;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LoggingLevels.Error, "From GetGovernedSpeeds(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                Logger.WriteLogToFile();
                return null;
            }
            return allValidRPMs;
        }

        /// <summary>
        /// Used to get an engine class to pass back to the engine call file with for the get call list command.
        /// </summary>
        /// <param name="productId">Product id of the engine</param>
        /// <param name="profile">Items retrieved from previous profile</param>
        /// <returns></returns>
        public EngineClass GetEngineClass(string productId, EngineProfile profile)
        {
            EngineType type = profile.EngineType;
            EngineClass engine = EngineClass.None;
            if (profile.ProfileType == ProfileType.Engine)
            {

                // FullProfileList must contain the Emission question. Nothing here catches, so a
                // missing entry throws to the caller.
                bool status2013 = false, status2017 = false, status_E6 = false, status_EPA2020 = false, status_emission_2021 = false;

                // The emission is recognized by comparing the English label with localized
                // content. The status flags are exclusive, and no flag is set for an unknown
                // label.
                if (profile.FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2013.ToString()))
                    status2013 = true;
                else if (profile.FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2017.ToString()))
                    status2017 = true;
                else if (profile.FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.E6.ToString()))
                    status_E6 = true;
                else if (profile.FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2020.ToString()))//added for EPA2020 logic.
                    status_EPA2020 = true;
                else if (profile.FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2021.ToString()))
                    status_emission_2021 = true;

                //to include New tp state of engines
                if (productId != "")
                {
                    // A product id match takes precedence over the emission level. Any class found
                    // here is returned at once. The ISB and ISBGasPlus checks run as separate ifs
                    // before the else-if chain.
                    if ((type == EngineType.Isb) && (productId == "ENC"))
                    {
                        engine = EngineClass.Isb_Enc;
                    }

                    if ((type == EngineType.Isb) && (productId == "EC2"))
                    {
                        engine = EngineClass.Isb;
                    }

                    if ((type == EngineType.ISBGasPlus) && (productId == "NGG"))
                    {
                        engine = EngineClass.ISBGasPlus;
                    }
                    else if ((type == EngineType.Isb10_13) && (profile.FullProfileList[QuestionId.Emission].EnglishLabel.Contains("2010")) && (productId == "BBN"))
                    {
                        engine = EngineClass.Isb10;
                    }
                    else if ((type == EngineType.Isb10_13) && (profile.FullProfileList[QuestionId.Emission].EnglishLabel.Contains("2013")) && (productId == "BDH"))
                    {
                        engine = EngineClass.Isb_2013;
                    }
                    else if ((type == EngineType.IsbG) && (productId == "BGH"))
                    {
                        engine = EngineClass.IsbG;
                    }
                    else if ((type == EngineType.Isc) && (productId == "ENC"))
                    {
                        engine = EngineClass.Isc_Enc;
                    }
                    else if ((type == EngineType.Isc) && (productId == "PE1"))
                    {
                        engine = EngineClass.Isc_Enc;
                    }

                    else if ((type == EngineType.Isc10) && (profile.FullProfileList[QuestionId.Emission].EnglishLabel.Contains("2010")) && (productId == "BBO"))
                    {
                        engine = EngineClass.Isc10;
                    }

                    else if ((type == EngineType.Isl) && (productId == "ENC"))
                    {
                        engine = EngineClass.Isl_Enc;
                    }
                    else if ((type == EngineType.Isl) && (productId == "PE2"))
                    {
                        engine = EngineClass.Isl;
                    }

                    else if ((type == EngineType.Isl) && (productId == "BAF"))
                    {
                        engine = EngineClass.Isl7;
                    }

                    else if ((type == EngineType.Isl10_13) && (productId == "BBP"))
                    {
                        engine = EngineClass.Isl10;
                    }
                    else if ((type == EngineType.Isl10_13) && (productId == "BDO"))
                    {
                        engine = EngineClass.Isl_2013;
                    }

                    else if ((type == EngineType.IslG) && (productId == "BAG"))
                    {
                        engine = EngineClass.IslG;
                    }

                    else if ((type == EngineType.Ism) && (productId == "IS2"))
                    {
                        engine = EngineClass.Ism;
                    }

                    else if ((type == EngineType.Ism) && (productId == "BAB"))
                    {
                        engine = EngineClass.Ism7;
                    }
                    else if ((type == EngineType.Isx) && (productId == "APX"))
                    {
                        engine = EngineClass.Isx_Apx;
                    }
                    else if ((type == EngineType.Isx) && (productId == "ENF"))
                    {
                        engine = EngineClass.Isx;
                    }
                    else if ((type == EngineType.Isx) && (productId == "BAC"))
                    {
                        engine = EngineClass.Isx7;
                    }
                    else if ((type == EngineType.Isx) && (productId == "BBZ"))
                    {
                        engine = EngineClass.Isx10;
                    }
                    else if ((type == EngineType.Isx) && (productId == "BDR"))
                    {
                        engine = EngineClass.Isx12_2013;
                    }
                    else if ((type == EngineType.Isv) && (productId == "BFY"))
                    {
                        engine = EngineClass.Isv;
                    }
                    else if (productId == "BGT")
                    {
                        // BGT matches any engine type: X15_Performance gets X15, and every other
                        // type gets X15_2017_Efficiency.
                        engine = (type == EngineType.X15_Performance) ? EngineClass.X15 : EngineClass.X15_2017_Efficiency;
                    }
                    else if ((type == EngineType.L9) && (productId == "BGV"))
                    {
                        engine = EngineClass.L9_2017;
                    }
                    else if ((type == EngineType.X12) && (productId == "BII"))
                    {
                        engine = EngineClass.X12_2017;
                    }
                    else if ((type == EngineType.B67) && (productId == "BGU"))
                    {
                        engine = EngineClass.B67_2017;
                    }
                    else if (productId == "BKR")
                    {
                        // An unlisted type, or an emission other than 2020 and 2021, leaves None
                        // here, so the method carries on to the emission-based checks.
                        if (status_EPA2020)
                        {
                            if (type == EngineType.X15_Efficiency)
                            {
                                engine = EngineClass.X15_2020_Efficiency;
                            }
                            else if (type == EngineType.X15_Productivity)
                            {
                                engine = EngineClass.X15_2020_Productivity;
                            }
                            else if (type == EngineType.X15_Efficiency_EX)
                            {
                                engine = EngineClass.X15_2020_Efficiency_EX;
                            }
                        }

                        if (status_emission_2021)
                        {
                            if (type == EngineType.X15_Efficiency)
                            {
                                engine = EngineClass.X15_2021_Efficiency;
                            }
                            else if (type == EngineType.X15_Productivity)
                            {
                                engine = EngineClass.X15_2021_Productivity;
                            }
                            else if (type == EngineType.X15_Efficiency_EX)
                            {
                                engine = EngineClass.X15_2021_Efficiency_EX;
                            }
                        }
                    }
                    else if (type == EngineType.X15 && productId == "BJS")
                    {
                        engine = EngineClass.X15;
                    }
                    else if (type == EngineType.X12 && productId == "BMF")
                    {
                        engine = EngineClass.X12_2021;
                    }
                    else if (type == EngineType.L9 && productId == "BKK")
                    {
                        engine = EngineClass.L9_2021;
                    }
                    else if (type == EngineType.B67 && productId == "BLO")
                    {
                        engine = EngineClass.B67_2021;
                    }

                    if (engine != EngineClass.None) /* return immediately if an engine was found */
                        return engine;
                }

                // For 2017 the listed types return at once. Any other type falls through to the
                // later checks.
                if (status2017)
                {
                    if (type == EngineType.X15)
                    {
                        return EngineClass.X15;
                    }
                    else if (type == EngineType.X15_Efficiency || type == EngineType.SmartAdvantage_X15)
                    {
                        return EngineClass.X15_2017_Efficiency;
                    }
                    else if (type == EngineType.X15_Performance)
                    {
                        return EngineClass.X15_2017_Performance;
                    }
                    else if (type == EngineType.L9)
                    {
                        return EngineClass.L9_2017;
                    }
                    else if (type == EngineType.X12 || type == EngineType.SmartAdvantage_X12)
                    {
                        return EngineClass.X12_2017;
                    }
                    else if (type == EngineType.B67)
                    {
                        return EngineClass.B67_2017;
                    }
                }

                // For E6 only X15 is mapped here. Other types go on to the type-based defaults
                // below.
                if (status_E6)
                {
                    if (type == EngineType.X15)
                    {
                        return EngineClass.X15;
                    }
                }

                // These blocks assign without returning. The final return still gives the class,
                // because the later type checks do not match these engine types.
                if (status_EPA2020)
                {
                    if (type == EngineType.X15_Efficiency)
                    {
                        engine = EngineClass.X15_2020_Efficiency;
                    }
                    else if (type == EngineType.X15_Productivity)
                    {
                        engine = EngineClass.X15_2020_Productivity;
                    }
                    else if (type == EngineType.X15_Efficiency_EX)
                    {
                        engine = EngineClass.X15_2020_Efficiency_EX;
                    }
                }

                if (status_emission_2021)
                {
                    if (type == EngineType.X15_Efficiency)
                    {
                        engine = EngineClass.X15_2021_Efficiency;
                    }
                    else if (type == EngineType.X15_Productivity)
                    {
                        engine = EngineClass.X15_2021_Productivity;
                    }
                    else if (type == EngineType.X15_Efficiency_EX)
                    {
                        engine = EngineClass.X15_2021_Efficiency_EX;
                    }
                    else if (type == EngineType.X15_Performance)
                    {
                        engine = EngineClass.X15_2021_Performance;
                    }
                    else if (type == EngineType.X12_Efficiency_EX)
                    {
                        engine = EngineClass.X12_2021_Efficiency_EX;
                    }
                    else if (type == EngineType.X12)
                    {
                        engine = EngineClass.X12_2021;
                    }
                    else if (type == EngineType.L9)
                    {
                        engine = EngineClass.L9_2021;
                    }
                    else if (type == EngineType.B67)
                    {
                        engine = EngineClass.B67_2021;
                    }
                }

                else if (status2013)
                {
                    // The SmartAdvantage variants share the plain 2013 classes.
                    if ((type == EngineType.Isx15) || (type == EngineType.SmartAdvantage_ISX15))
                    {
                        return EngineClass.ISX15_2013;
                    }
                    else if ((type == EngineType.Isx12) || (type == EngineType.SmartAdvantage_ISX12))
                    {
                        return EngineClass.Isx12_2013;
                    }
                    else if (type == EngineType.Isl)
                    {
                        return EngineClass.Isl_2013;
                    }
                    else if (type == EngineType.Isb)
                    {
                        return EngineClass.Isb_2013;
                    }
                }

                // These defaults run when nothing returned earlier, and they overwrite engine only
                // for their own types. Example: Isb with an unrecognized emission and an empty
                // product id ends as Isb10.
                if (type == EngineType.isd_e3)
                {
                    engine = EngineClass.isd_e3;
                }
                else
                {
                    if (type == EngineType.Isb)
                    {
                        engine = EngineClass.Isb10;
                    }

                    if (type == EngineType.Isc)
                    {
                        engine = EngineClass.Isc10;
                    }

                    if (type == EngineType.Isf28)
                    {
                        engine = EngineClass.Isf28;
                    }

                    if (type == EngineType.Isf38)
                    {
                        engine = EngineClass.Isf38;
                    }

                    // Isl under 2013 already returned Isl_2013, so only other emission labels
                    // reach Isl10.
                    if (type == EngineType.Isl)
                    {
                        engine = EngineClass.Isl10;
                    }

                    // Ism returns at once, so none of the later overrides apply to it.
                    if (type == EngineType.Ism)
                    {
                        return EngineClass.Ism7;
                    }

                    if (type == EngineType.Isx)
                    {
                        engine = EngineClass.Isx10;
                    }

                    if (type == EngineType.Isx15)
                    {
                        engine = EngineClass.Isx15;
                    }

                    if (type == EngineType.Isx12)
                    {
                        engine = EngineClass.Isx12;
                    }

                    if (type == EngineType.Isb67)
                    {
                        engine = EngineClass.Isb67;
                    }

                    if (type == EngineType.Isg12)
                    {
                        engine = EngineClass.Isg12;
                    }

                    if (type == EngineType.Isl9)
                    {
                        engine = EngineClass.Isl9;
                    }
                }

                // Isv and Isx12G come after the isd_e3 test, so they apply on both sides of it.
                if (type == EngineType.Isv)
                {
                    engine = EngineClass.Isv;
                }

                if (type == EngineType.Isx12G)
                {
                    engine = EngineClass.Isx12G;
                }

                // The gas and N types return at once, bypassing the regional mappings below.
                if (type == EngineType.IslG)
                {
                    return EngineClass.IslG;
                }

                if (type == EngineType.IsbG)
                {
                    return EngineClass.IsbG;
                }

                if (type == EngineType.ISBGasPlus)
                {
                    return EngineClass.ISBGasPlus;
                }

                if (type == EngineType.ISX12N)
                {
                    return EngineClass.ISX12N_2018;
                }

                if (type == EngineType.L9N)
                {
                    return EngineClass.L9N_2018;
                }

                if (type == EngineType.B67N)
                {
                    return EngineClass.B67N_2018;
                }

                // Regional types map onto plain classes. china_isf28, china_isf38, china_isg12 and
                // china_isb67 share their classes with non-regional types.
                if ((type == EngineType.china_isb39))
                {
                    engine = EngineClass.Isb39;
                }

                if ((type == EngineType.china_isb59))
                {
                    engine = EngineClass.Isb59;
                }

                if ((type == EngineType.china_isc83))
                {
                    engine = EngineClass.Isc83;
                }

                if ((type == EngineType.china_isd45))
                {
                    engine = EngineClass.Isd45;
                }

                if ((type == EngineType.china_isd67))
                {
                    engine = EngineClass.Isd67;
                }

                if ((type == EngineType.china_isf28))
                {
                    engine = EngineClass.Isf28;
                }

                if ((type == EngineType.china_isf38))
                {
                    engine = EngineClass.Isf38;
                }

                if ((type == EngineType.china_isg11))
                {
                    engine = EngineClass.Isg11;
                }

                if ((type == EngineType.china_isg12))
                {
                    engine = EngineClass.Isg12;
                }

                if ((type == EngineType.china_isl89))
                {
                    engine = EngineClass.Isl89;
                }

                if ((type == EngineType.china_isl95))
                {
                    engine = EngineClass.Isl95;
                }

                if ((type == EngineType.china_isz13))
                {
                    engine = EngineClass.Isz13;
                }

                if ((type == EngineType.china_isb67))
                {
                    engine = EngineClass.Isb67;
                }
            }
            else
            {
                // Gearing profiles ignore the emission level and product id and map only the
                // listed types. Any other type returns None.
                if (type == EngineType.Isx12)
                {
                    return EngineClass.Isx12;
                }

                if (type == EngineType.Isx15)
                {
                    return EngineClass.Isx15;
                }

                if (type == EngineType.Isx12G)
                {
                    return EngineClass.Isx12G;
                }

                // For gearing, the 10_13 types map to Isl10 and Isb10, whatever the emission
                // answer.
                if (type == EngineType.Isl10_13)
                {
                    return EngineClass.Isl10;
                }

                if (type == EngineType.IslG)
                {
                    return EngineClass.IslG;
                }

                if (type == EngineType.Isb10_13)
                {
                    return EngineClass.Isb10;
                }

                if (type == EngineType.Isc10)
                {
                    return EngineClass.Isc10;
                }

                if (type == EngineType.X15)
                {
                    return EngineClass.X15;
                }

                // L9, X12 and B67 map to their _2017 classes, and X15 maps to X15.
                if (type == EngineType.L9)
                {
                    return EngineClass.L9_2017;
                }

                if (type == EngineType.X12)
                {
                    return EngineClass.X12_2017;
                }

                if (type == EngineType.B67)
                {
                    return EngineClass.B67_2017;
                }
            }

            // Returns None when nothing matched; otherwise returns the last class assigned in the
            // engine branch.
            return engine;
        }

        /// <summary>
        /// Does a linear search for the first profile with the given question id and returns null
        /// when none has it. The list itself must not be null.
        /// </summary>
        private Profile FindProfileById(QuestionId id, List<Profile> profile)
        {
            foreach (Profile p in profile)
            {
                if (p.QuestionId == (int)id)
                    return p;
            }

            return null;
        }

        /// <summary>
        /// Delegates to EngineProfile.GetGearingClass with the current gearing profile, not to the
        /// overload below, so this object's selection fields are left alone.
        /// </summary>
        public GearingCategory GetGearingClass()
        {
            return EngineProfile.GetGearingClass(ProfileManager.Instance.GearingProfile.Profile);
        }

        /// <summary>
        /// Classifies a profile as HVH, VOCSTRAIGHT, VOCTRACTOR or LNH, tested in that order, after
        /// copying its answers into this object's fields. Example: Isx15 with WeightOver110000
        /// under English units gives HVH even when the application is Dump. A null profile is
        /// logged and returns None.
        /// </summary>
        public GearingCategory GetGearingClass(List<Profile> profile)
        {
            if (profile == null)
            {
                Logger.Log(LoggingLevels.Error, "From GetGearingClass(): caught an error: profile = null");
                Logger.WriteLogToFile();
                return GearingCategory.None;
            }
            // Must run first, since every test below reads the fields it fills.
            SetProfileSelections(profile);
            // Heavy weights force HVH only for Isx12 and Isx15. The labels compared are English or
            // metric resource keys, chosen by the unit setting.
            if ((m_EngineType == EngineType.Isx12) || (m_EngineType == EngineType.Isx15))
            {
                // The English and metric tests are separate ifs on opposite conditions, so exactly
                // one of them runs.
                if (ProfileManager.DisplayEnglishUnits)
                {
                    if ((m_WeightSelection == ProfileManager.ResourceManager.GetString("Weight85001To110000")) ||
                        (m_WeightSelection == ProfileManager.ResourceManager.GetString("WeightOver110000")) ||
                        (m_WeightSelection == ProfileManager.ResourceManager.GetString("WeightOver140000")) ||
                        (m_WeightSelection == ProfileManager.ResourceManager.GetString("Weight110001To140000")))
                    {
                        return GearingCategory.HVH;
                    }
                }
                if (ProfileManager.DisplayEnglishUnits == false)
                {
                    if ((m_WeightSelection == ProfileManager.ResourceManager.GetString("Weight85001To110000m")) ||
                        (m_WeightSelection == ProfileManager.ResourceManager.GetString("WeightOver110000m")) ||
                        (m_WeightSelection == ProfileManager.ResourceManager.GetString("WeightOver140000m")) ||
                        (m_WeightSelection == ProfileManager.ResourceManager.GetString("Weight110001To140000m")))
                    {
                        return GearingCategory.HVH;
                    }
                }
            }
            // Application is compared with the enum name, not with a resource string as elsewhere.
            // The label must equal the enum name exactly.
            if ((m_ApplicationSelection == ApplicationType.Dump.ToString()) ||
                (m_ApplicationSelection == ApplicationType.FireTruck.ToString()) ||
                (m_ApplicationSelection == ApplicationType.Refuse.ToString()) ||
                (m_ApplicationSelection == ApplicationType.Mixer.ToString()))
            {
                return GearingCategory.VOCSTRAIGHT;
            }

            // Any rough-road answer of 1 or more on a non-vocational application gives VOCTRACTOR.
            // Everything else is LNH.
            if ((m_ApplicationSelection != ApplicationType.Dump.ToString()) &&
                (m_ApplicationSelection != ApplicationType.FireTruck.ToString()) &&
                (m_ApplicationSelection != ApplicationType.Refuse.ToString()) &&
                (m_ApplicationSelection != ApplicationType.Mixer.ToString()) &&
                (m_OffRoadSelection >= 1))
            {
                // After the VOCSTRAIGHT return, the four inequality tests always hold, so only
                // m_OffRoadSelection decides this case.
                return GearingCategory.VOCTRACTOR;
            }

            // Example: a non-vocational application with a rough-road value of 0 and a weight
            // below the HVH ranges gives LNH.
            return GearingCategory.LNH;
        }

        /// <summary>
        /// Fields are only assigned when their question is present. Values from an earlier call
        /// remain when a question is missing. The engine type is set only for the seven labels
        /// checked here.
        /// </summary>
        private void SetProfileSelections(List<Profile> profile)
        {
            if (profile == null)
            {
                Logger.Log(LoggingLevels.Error, "From SetProfileSelection(): caught an error: profile = null");
                Logger.WriteLogToFile();
                return;
            }
            foreach (Profile p in profile)
            {
                if (p.QuestionId == (int)QuestionId.Engine)
                {
                    if (p.EnglishLabel == ProfileManager.ResourceManager.GetString(EngineType.Isx12.ToString()))
                    {
                        m_EngineType = EngineType.Isx12;
                    }

                    if (p.EnglishLabel == ProfileManager.ResourceManager.GetString(EngineType.Isx15.ToString()))
                    {
                        m_EngineType = EngineType.Isx15;
                    }

                    if (p.EnglishLabel == ProfileManager.ResourceManager.GetString(EngineType.Isx12G.ToString()))
                    {
                        m_EngineType = EngineType.Isx12G;
                    }

                    if (p.EnglishLabel == ProfileManager.ResourceManager.GetString(EngineType.Isl10_13.ToString()))
                    {
                        m_EngineType = EngineType.Isl10_13;
                    }

                    if (p.EnglishLabel == ProfileManager.ResourceManager.GetString(EngineType.IslG.ToString()))
                    {
                        m_EngineType = EngineType.IslG;
                    }

                    if (p.EnglishLabel == ProfileManager.ResourceManager.GetString(EngineType.Isb10_13.ToString()))
                    {
                        m_EngineType = EngineType.Isb10_13;
                    }

                    if (p.EnglishLabel == ProfileManager.ResourceManager.GetString(EngineType.Isc10.ToString()))
                    {
                        m_EngineType = EngineType.Isc10;
                    }

                }


                if (p.QuestionId == (int)QuestionId.Application)
                {
                    // The English label is stored unchanged for the enum-name comparisons in
                    // GetGearingClass.
                    m_ApplicationSelection = p.EnglishLabel;
                }

                if (p.QuestionId == (int)QuestionId.CruiseSpeed)
                {
                    m_SpeedSelection = p.EnglishValue;
                }

                if (p.QuestionId == (int)QuestionId.Gauge)
                {
                    m_GaugeSelection = p.EnglishValue;
                }

                if (p.QuestionId == (int)QuestionId.OffRoadTime)
                {
                    m_OffRoadSelection = p.EnglishValue;
                }

                if (p.QuestionId == (int)QuestionId.GVW)
                {
                    // The label, not the value, is kept, because GetGearingClass matches
                    // weight-range resource strings.
                    m_WeightSelection = p.EnglishLabel;
                }
            }
        }

        #region IDispose

        /// <summary>
        /// This closes and releases the shared connection. Result sets still open on it become
        /// unusable.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Nothing is released when disposing is false.
            if (disposing)
            {
                if (m_Connection != null)
                {
                    m_Connection.Close();
                    // The field is not cleared, so m_Connection still refers to the disposed
                    // connection afterwards.
                    m_Connection.Dispose();
                }
            }
        }

        #endregion

        #endregion Methods
    }
}
