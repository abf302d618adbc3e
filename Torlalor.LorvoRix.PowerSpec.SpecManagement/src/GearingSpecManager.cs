/*
 * Reads, lists, saves and deletes gearing spec records in a SQL Server Compact user-data database.
 * Each row holds serialized blobs for the profile or model (column 1) and the spec information
 * (column 3), plus a version string (column 5) that picks how the blobs are read back. Shared
 * settings come from SpecManager.Instance: the selected table name, market, language and the two
 * connections. GetSpecListFromDatabase refills the cached list exposed as SpecCollection, and
 * every save, or any delete that removes a row, calls it afterwards. Per-market loaders rebuild
 * one record, and the US loader upgrades records older than 6.0. Static helpers read governed
 * speed and equipment details from the program-data database.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Reflection;
using System.Resources;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using HP = Torlalor.LorvoRix.PowerSpec.VehicleGearing.HP;
using SqlEngine = Torlalor.LorvoRix.PowerSpec.VehicleGearing.SqlEngine;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// PropertyChanged is raised from only one place, GetSpecListFromDatabase, and only with the
    /// name "SpecCollection". Assigning SpecCollection directly raises nothing.
    /// </summary>
    public class GearingSpecManager : INotifyPropertyChanged
    {
        #region Data
        /// <summary>
        /// Created once in Init. GetSpecListFromDatabase clears and refills this same instance
        /// rather than replacing it, so a reference a caller got earlier follows later refreshes.
        /// </summary>
        private ObservableCollection<GearingSpecInformation> m_GearingSpecList;
        private SecurityService m_SecurityService;
        /// <summary>
        /// Each constructor sets at most one of these spec fields. Each save method then stores the
        /// spec it was given in the field for its market, so a field holds the last spec saved for
        /// that market.
        /// </summary>
        private USGearingSpec m_USGearingSpec;
        private ChinaGearingSpec m_ChinaGearingSpec;
        private BrazilGearingSpec m_BrazilGearingSpec;

        /// <summary>
        /// This is static, so it is shared by every manager instance. GetUSSpecFromDatabase resets
        /// it for each row it reads, which means it reflects only the last row loaded by any
        /// instance.
        /// </summary>
        public static bool IsSpecFrom5_5 = false;

        private static ResourceManager m_ResourceManager;
        public static ResourceManager ResourceManager
        {
            get
            {
                // Created on first access and then reused for the life of the process.
                if (m_ResourceManager == null)
                {
                    // The base name must match an embedded resource in this same assembly, because
                    // the lookup uses the executing assembly.
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources", Assembly.GetExecutingAssembly());
                }
                return m_ResourceManager;
            }
        }

        #endregion

        #region Data Properties
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String prop)
        {
            // The handler is checked for null first because invoking an event with no subscribers
            // would throw a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public GearingSpecManager()
        {
            //Need to check mrketing selection is East Asia or not
            if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia)
                m_ChinaGearingSpec = new ChinaGearingSpec(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
            else
                m_USGearingSpec = new USGearingSpec(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
            // Init runs after the market check, so exactly one of the US and China spec fields is
            // set and the other stays null.
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gearingSpec"></param>
        public GearingSpecManager(GearingSpec gearingSpec)
        {
            // This overload builds a US spec with its parameterless constructor whatever the
            // market setting is, and does not consult SpecManager for language or market.
            m_USGearingSpec = new USGearingSpec();
            Init();
        }

        /// <summary>
        /// Both constructors call this. The list must exist before any query method runs, because
        /// GetSpecListFromDatabase calls Clear on it before entering its try block.
        /// </summary>
        private void Init()
        {
            m_GearingSpecList = new ObservableCollection<GearingSpecInformation>();
            m_SecurityService = new SecurityService();
        }

        #endregion

        /// <summary>
        /// This rebuilds the cached list from the currently selected table on every call. The East
        /// Asia market filters by engine manufacturer, and other markets list every row whose
        /// Spec_Info is not null. It returns null on any failure.
        /// </summary>
        public ObservableCollection<GearingSpecInformation> GetSpecListFromDatabase()
        {
            // Clearing first means a failed refresh leaves the list empty rather than stale. Bound
            // views receive the collection's reset notification at this point.
            m_GearingSpecList.Clear();
            try
            {
                SqlCeResultSet results = null;
                string strVersion = string.Empty;
                try
                {
                    // SELECT * is read by column position below (3 for Spec_Info, 5 for Version),
                    // so these indexes depend on the table's column order.
                    results = (new SqlCeCommand("SELECT * FROM " + SpecManager.Instance.SelectedGearingSpecDatabase,
                                                  SpecManager.Instance.DatabaseConnection_User_Data)).ExecuteResultSet(ResultSetOptions.None);
                }
                catch (Exception ex)
                {
                    // The error is only logged, and execution continues with results still null.
                    LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                }
                if (results != null)
                {
                    while (results.Read())
                    {
                        // Rows whose Spec_Info is null are skipped entirely and never appear in
                        // the list.
                        if (!results.IsDBNull(3))
                        {
                            GearingSpecInformation gearingSpecInformation = new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
                            // get data from Spec_Info column
                            byte[] specInfoByteArray = new byte[results.GetBytes(3, 0, null, 0, 0)];
                            // The earlier GetBytes call with a null buffer returns the field
                            // length, which sizes the array. This second call copies the bytes
                            // into it.
                            results.GetBytes(3, 0, specInfoByteArray, 0, specInfoByteArray.Length);
                            BinaryFormatter bFormatter = new BinaryFormatter();

                            if (!results.IsDBNull(5))
                                strVersion = results.GetString(5);
                            if (string.IsNullOrEmpty(strVersion))
                                strVersion = "5.0.0.0";

                            // The stored version string, not the running assembly's version,
                            // selects how the bytes are read. This lets blobs written by older
                            // builds still deserialize.
                            gearingSpecInformation = (GearingSpecInformation)bFormatter.FromByteArray(specInfoByteArray, new Version(strVersion));
                            // Here the id is read by column name, whereas the single-record
                            // loaders read it by index 0.
                            gearingSpecInformation.SpecId = Convert.ToInt32(results["Spec_Id"]);

                            if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia)
                            {
                                if (new Version(strVersion) < new Version("6.0.3.0") && !SpecManager.Instance.ToolName.Contains("C-Dr"))
                                {
                                    // This runs a second query by id and replaces the object
                                    // deserialized above with the one GetSpecInfoFromDatabase
                                    // builds.
                                    gearingSpecInformation = GetSpecInfoFromDatabase(gearingSpecInformation.SpecId);
                                    m_GearingSpecList.Add(gearingSpecInformation);
                                }
                                else
                                {
                                    ChinaGearingSpec cSpec = new ChinaGearingSpec();
                                    // This reads the whole China spec again for each row, and
                                    // GetChinaSpecFromDatabase rethrows on failure. One bad row
                                    // therefore sends the whole listing to the outer catch, which
                                    // returns null.
                                    string strEngine = GetChinaSpecFromDatabase(gearingSpecInformation.SpecId).GearingProfileModelData.Engine.Value;
                                    // A China row with no EAManufacturer is left out of the list.
                                    // Otherwise it appears only when its manufacturer string
                                    // equals the current engine manufacturer setting exactly, case
                                    // included.
                                    if (gearingSpecInformation.EAManufacturer != null)
                                        if (gearingSpecInformation.EAManufacturer.Equals(SpecManager.Instance.EngineManufacturerSetting.ToString()))  // Engine Manufacturrer Ex) QSK19_Xian 
                                            m_GearingSpecList.Add(gearingSpecInformation);

                                }
                            }
                            else
                            {
                                // Outside East Asia, every row with Spec_Info is listed, with no
                                // version or manufacturer check.
                                m_GearingSpecList.Add(gearingSpecInformation);
                            }
                        }
                    }
                }
                // If the SELECT failed, results is still null here. Dispose then throws, and the
                // outer catch turns it into a logged null return rather than an empty list.
                results.Dispose();
                results = null;

                // Listeners are told about "SpecCollection", the public property that exposes this
                // same list. The property name must stay in step with that string.
                NotifyPropertyChanged("SpecCollection");
                // The field itself is returned, so the caller holds the instance that the next
                // refresh will clear and refill.
                return m_GearingSpecList;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                // A failure partway through leaves the rows read so far in the list, even though
                // null is returned.
                return null;
            }
        }

        /// <summary>
        /// Returns true only when a record matched the version and engine checks below and was then
        /// saved. Otherwise it returns false, both when nothing needed changing and when an error
        /// was logged.
        /// </summary>
        public bool UpdateGearingSpecFromDatabase(int specId)
        {
            bool returnVal = false;
            try
            {
                
                // GetUSSpecFromDatabase returns null only when its query fails. Its other errors
                // are rethrown and land in the catch below.
                USGearingSpec spec = GetUSSpecFromDatabase(specId);
                
                if (spec != null)
                {
                    //Fix for the previous gears generated with X15 productivity miss classified as X15EFF.
                    if (new Version(spec.SpecInfo.Version) == new Version(6, 1, 0, 46) || new Version(spec.SpecInfo.Version) == new Version(6, 1, 1, 0))
                    {
                        // Only ISX15_EPA2013 engines are reclassified. Any other engine falls
                        // through, and the method returns false.
                        if (spec.GearingProfileModelData.Engine.Type == USEngines.USEnginesType.ISX15_EPA2013)
                        {
                            // The governed speed comes from the program data rating table. If no
                            // rating row matches, it is 0, and CheckX15Series decides with that
                            // value.
                            int GovRpm = GetGovernedRPM(spec.GearingProfileModelData.Engine.Type,
                                spec.GearingProfileModelData.Emission.Type,
                                spec.GearingProfileModelData.HP.ToString(),
                                spec.GearingProfileModelData.Torque.ToString());

                            // Only the exact result "Efficiency" selects the efficiency type. Any
                            // other string returned, including an empty one, selects Performance.
                            if (USGearingProfileModel.CheckX15Series(spec.GearingProfileModelData.ApplicationModel.Application.Type.ToString(), GovRpm, spec.GearingProfileModelData.RoadClassD) == "Efficiency")
                            {
                                spec.SpecInfo.GearingEngineType = GearingEngineType.X15_Efficiency;
                                spec.GearingProfileModelData.Engine = new USEngines(USEngines.USEnginesType.ISX15_Efficiency);
                            }

                            else
                            {
                                spec.SpecInfo.GearingEngineType = GearingEngineType.X15_Performance;
                                spec.GearingProfileModelData.Engine = new USEngines(USEngines.USEnginesType.ISX15_Performance);
                            }
                            // The version is bumped to the running assembly so that a second call
                            // no longer matches the two versions above. This makes the correction
                            // a one-time change per record.
                            spec.SpecInfo.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                            // The save's result becomes this method's result. The save also
                            // refreshes the cached list.
                            returnVal = SaveUSSpecToDatabase(spec);
                            if (returnVal)
                            {
                                LoggingManager.Logger.Log(LoggingLevels.Information, "Successfully updated gearingSpec with SpecId : " + specId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnVal = false;
                LoggingManager.Logger.Log(LoggingLevels.Error, "From UpdateGearingSpecFromDatabase():  SpecID : " + specId + " Exception : " + ex.Message + ex.StackTrace);
                // The log is written to file immediately here, unlike the save methods, which only
                // log.
                LoggingManager.Logger.WriteLogToFile();
            }
            return returnVal;
        }

        /// <summary>
        /// This stamps the time, version, language and market on the spec before saving. Failures
        /// are swallowed because SaveUSSpecToDatabase's boolean result is discarded.
        /// </summary>
        public void SaveSpecToDatabae(USGearingSpec spec)
        {
            // This uses local time, not UTC.
            spec.SpecInfo.TimeStamp = DateTime.Now;
            spec.SpecInfo.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Language and market come from the current global settings. Saving therefore relabels
            // the spec with the current market even if it was created under another.
            spec.SpecInfo.Language = SpecManager.Instance.Langauge.ToString();
            spec.SpecInfo.Market = SpecManager.Instance.MarketSetting.ToString();
            spec.SpecInfo.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            
            // SaveUSSpecToDatabase writes to the GearingSpecDatabase table by name, not to
            // SpecManager.Instance.SelectedGearingSpecDatabase.
            SaveUSSpecToDatabase(spec);
        }

        /// <summary>
        /// This recomputes GearingEngineType from the stored engine type name and saves the record.
        /// If the spec cannot be found, GetUSSpecFromDatabase may return null and the next line
        /// throws.
        /// </summary>
        public void UpdateEngineType(int specID)
        {
            // There is no try block here, so exceptions that GetUSSpecFromDatabase rethrows reach
            // the caller.
            USGearingSpec spec = GetUSSpecFromDatabase(specID);

            // The engine type is passed as its enum member name, which is the text that
            // GetGearingEngineType compares against.
            spec.SpecInfo.GearingEngineType = GetGearingEngineType(spec.GearingProfileModelData.Engine.Type.ToString());
            // The Version column is set to the assembly version by the save anyway. This line
            // keeps SpecInfo.Version, inside the serialized blob, in step with it.
            spec.SpecInfo.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            SaveUSSpecToDatabase(spec);
        }

        /// <summary>
        /// This maps an engine type name to a GearingEngineType by exact, case-sensitive
        /// comparison. Null, empty or unknown names give None. Some entries compare against literal
        /// strings instead of enum names, so those names must match the stored text exactly.
        /// </summary>
        public static GearingEngineType GetGearingEngineType(string engine)
        {
            if (String.IsNullOrEmpty(engine))
                return GearingEngineType.None;

            // String.Equals with two strings is an ordinal comparison. Each branch returns at
            // once, so the first match decides.
            if (String.Equals(engine, USEngines.USEnginesType.ISX15.ToString()))
                return GearingEngineType.Isx15;

            if (String.Equals(engine, USEngines.USEnginesType.ISX15_SmartAdvantage.ToString()))
                return GearingEngineType.SmartAdvantage_ISX15;

            if (String.Equals(engine, USEngines.USEnginesType.ISX12.ToString()))
                return GearingEngineType.Isx12;

            if (String.Equals(engine, USEngines.USEnginesType.ISX12_SmartAdvantage.ToString()))
                return GearingEngineType.SmartAdvantage_ISX12;

            if (String.Equals(engine, USEngines.USEnginesType.ISB1013.ToString()))
                return GearingEngineType.Isb10_13;

            if (String.Equals(engine, USEngines.USEnginesType.ISL1013.ToString()))
                return GearingEngineType.Isl10_13;

            if (String.Equals(engine, USEngines.USEnginesType.ISBG.ToString()))
                return GearingEngineType.IsbG;

            if (String.Equals(engine, USEngines.USEnginesType.ISLG.ToString()))
                return GearingEngineType.IslG;

            if (String.Equals(engine, USEngines.USEnginesType.ISX12G.ToString()))
                return GearingEngineType.Isx12G;

            if (String.Equals(engine, USEngines.USEnginesType.ISM.ToString()))
                return GearingEngineType.Ism;

            if (String.Equals(engine, USEngines.USEnginesType.ISV.ToString()))
                return GearingEngineType.Isv;

            // These literals contain dots, which enum member names cannot, so they are compared as
            // plain text. For example, "ISB6.7" gives Isb67, while the enum spelling B6_7 further
            // down gives B67.
            if (String.Equals(engine, "ISB3.9"))
                return GearingEngineType.Isb39;

            if (String.Equals(engine, "ISB5.9"))
                return GearingEngineType.Isb59;

            if (String.Equals(engine, "ISB6.7"))
                return GearingEngineType.Isb67;

            if (String.Equals(engine, "ISD6.7"))
                return GearingEngineType.Isd67;

            if (String.Equals(engine, "ISD4.5"))
                return GearingEngineType.Isd45;

            if (String.Equals(engine, "ISC8.3"))
                return GearingEngineType.Isc83;

            if (String.Equals(engine, "ISL8.9"))
                return GearingEngineType.Isl89;

            if (String.Equals(engine, "ISL9.5"))
                return GearingEngineType.Isl95;

            if (String.Equals(engine, "ISG11"))
                return GearingEngineType.Isg11;

            if (String.Equals(engine, "ISG12"))
                return GearingEngineType.Isg12;

            if (String.Equals(engine, "ISF2.8"))
                return GearingEngineType.Isf28;

            if (String.Equals(engine, "ISF3.8"))
                return GearingEngineType.Isf38;

            if (String.Equals(engine, "ISZ13"))
                return GearingEngineType.Isz13;

            // ISX15_EPA2013 maps to the plain X15 type. UpdateGearingSpecFromDatabase exists to
            // split such records into Efficiency or Performance.
            if (String.Equals(engine, USEngines.USEnginesType.ISX15_EPA2013.ToString()))
                return GearingEngineType.X15;

            if (String.Equals(engine, USEngines.USEnginesType.ISX15_Efficiency.ToString()))
                return GearingEngineType.X15_Efficiency;

            if (String.Equals(engine, USEngines.USEnginesType.ISX15_Performance.ToString()))
                return GearingEngineType.X15_Performance;

            if (String.Equals(engine, USEngines.USEnginesType.ISX15_Productivity.ToString()))
                return GearingEngineType.X15_Productivity;

            if (String.Equals(engine, USEngines.USEnginesType.ISX15_Efficiency_EX.ToString()))
                return GearingEngineType.X15_Efficiency_EX;

            if (String.Equals(engine, USEngines.USEnginesType.L9.ToString()))
                return GearingEngineType.L9;

            if (String.Equals(engine, USEngines.USEnginesType.B6_7.ToString()))
                return GearingEngineType.B67;

            if (String.Equals(engine, USEngines.USEnginesType.X15_SmartAdvantage.ToString()))
                return GearingEngineType.X15_SmartAdvantage;

            if (String.Equals(engine, USEngines.USEnginesType.X12.ToString()))
                return GearingEngineType.X12;

            if (String.Equals(engine, USEngines.USEnginesType.ISX12N.ToString()))
                return GearingEngineType.ISX12N;

            if (String.Equals(engine, USEngines.USEnginesType.B6_7N.ToString()))
                return GearingEngineType.B67N;

            if (String.Equals(engine, USEngines.USEnginesType.L9N.ToString()))
                return GearingEngineType.L9N;

            if (String.Equals(engine, USEngines.USEnginesType.X12_SmartAdvantage.ToString()))
                return GearingEngineType.X12_SmartAdvantage;

            // Any name not matched above, including a correct name in different case, ends here as
            // None.
            return GearingEngineType.None;
        }

        public ObservableCollection<GearingSpecInformation> SpecCollection
        {
            get { return m_GearingSpecList; }
            // The setter replaces the list without raising PropertyChanged. A later refresh then
            // clears and fills the new instance. If the new value is null, that refresh throws at
            // Clear, outside its try block.
            set { m_GearingSpecList = value; }
        }
        // GetUSSpecFromDatabase - for US. Not China/BR
        public USGearingSpec GetUSSpecFromDatabase(int specId)
        {
            // This object is returned even when no row matches, so it must be fully usable in its
            // default state.
            USGearingSpec spec = new USGearingSpec(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
            // This holds the legacy pre-6.0 data, which is used only as input to the upgrade
            // below.
            GearingSpec uSGearingSpec = new GearingSpec(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
            try
            {
                SqlCeResultSet results = null;
                string strVersion = string.Empty;
                try
                {
                    // The integer id is written into the SQL text inside quotes and compared with
                    // Spec_Id.
                    results = (new SqlCeCommand("SELECT * FROM " + SpecManager.Instance.SelectedGearingSpecDatabase + " WHERE Spec_Id = '" + specId + "'",  //specId is same as a key - id
                                                  SpecManager.Instance.DatabaseConnection_User_Data)).ExecuteResultSet(ResultSetOptions.None);
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "From GetSpecFromDatabase(): getting template from database encountered an error: " + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                    // A failed query returns null. Any later failure is logged and rethrown
                    // instead.
                    return null;
                }
                if (results != null)
                {
                    // If several rows matched, each one overwrites the fields of spec in turn, and
                    // the last row wins.
                    while (results.Read())
                    {
                        // A fresh info object is created for each row, so a row with a null
                        // Spec_Info does not inherit the previous row's info.
                        GearingSpecInformation specInfo = new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
                        if (!results.IsDBNull(3))
                        {
                            // get data from Spec_Info column
                            byte[] specInfoByteArray = new byte[results.GetBytes(3, 0, null, 0, 0)];
                            results.GetBytes(3, 0, specInfoByteArray, 0, specInfoByteArray.Length);
                            BinaryFormatter bFormatter = new BinaryFormatter();
                            if (!results.IsDBNull(5))
                                strVersion = results.GetString(5);
                            if (string.IsNullOrEmpty(strVersion))
                                strVersion = "5.0.0.0";
                            specInfo = (GearingSpecInformation)bFormatter.FromByteArray(specInfoByteArray, new Version(strVersion));
                            // Here the id comes from column 0 by position, not by the Spec_Id
                            // name.
                            specInfo.SpecId = results.GetInt32(0);
                            spec.SpecInfo = specInfo;


                        }
                        IsSpecFrom5_5 = false;
                        // When Spec_Info is null, specInfo keeps the Version that the
                        // GearingSpecInformation constructor gave it. The version comparisons
                        // below then run on that value.
                        if ((new Version(specInfo.Version) < new Version("6.0.0.0")) && (new Version(specInfo.Version) > new Version("5.4.1.0")))
                        {
                            IsSpecFrom5_5 = true;
                        }

                        // i.e., Old spec
                        if (new Version(specInfo.Version) < new Version("6.0.0.0"))
                        {
                            // The legacy container gets the same info object, so the upgrade sees
                            // the stored version and id.
                            uSGearingSpec.SpecInfo = specInfo;
                            if (!results.IsDBNull(1))
                            {
                                byte[] profileByteArray = new byte[results.GetBytes(1, 0, null, 0, 0)];
                                results.GetBytes(1, 0, profileByteArray, 0, profileByteArray.Length);
                                BinaryFormatter bFormatter1 = new BinaryFormatter();
                                List<Profile> listProfile = new List<Profile>();
                                // strVersion is set only when Spec_Info was present. For a row
                                // with null Spec_Info it is still empty here, and new Version
                                // throws. The outer catch then logs and rethrows.
                                listProfile = (List<Profile>)bFormatter1.FromByteArray(profileByteArray, new Version(strVersion));
                                uSGearingSpec.Profile = listProfile;
                            }
                            if (!results.IsDBNull(2))
                            {
                                byte[] gearingByteArray = new byte[results.GetBytes(2, 0, null, 0, 0)];
                                results.GetBytes(2, 0, gearingByteArray, 0, gearingByteArray.Length);
                                BinaryFormatter bFormatter1 = new BinaryFormatter();
                                // Column 2 holds the old calculation data and is read only on this
                                // legacy path. Records at 6.0 or later never read it.
                                uSGearingSpec.GearingData = (CalculationAnswerStructure)bFormatter1.FromByteArray(gearingByteArray, new Version(strVersion));
                            }
                            Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeGearingSpec.UpgradeGearingSpec upgrade = new Shared_Code.UpgradeGearingSpec.UpgradeGearingSpec();

                            // The upgrade writes into spec through ref. It may replace the object
                            // built above, so later code must use spec after this call, not the
                            // earlier reference.
                            upgrade.UpgradeTo6_0Spec(uSGearingSpec, ref spec);
                        }
                        else
                        {
                            spec.SpecInfo = specInfo;
                            if (!results.IsDBNull(1))
                            {
                                byte[] profileModelByteArray = new byte[results.GetBytes(1, 0, null, 0, 0)];
                                results.GetBytes(1, 0, profileModelByteArray, 0, profileModelByteArray.Length);
                                BinaryFormatter bFormatter1 = new BinaryFormatter();
                                spec.GearingProfileModelData = (USGearingProfileModel)bFormatter1.FromByteArray(profileModelByteArray, new Version(strVersion));
                            }
                        }
                    }
                }

                if (new Version(spec.SpecInfo.Version) > new Version("6.0.0.0") && new Version(spec.SpecInfo.Version) < new Version("6.0.3.0") || new Version(spec.SpecInfo.Version) > new Version("8.0.1.0"))
                {
                    // A VariableRatio driveline takes precedence over the ISX15_Productivity
                    // engine check. Only one HP extension is ever set.
                    if (spec.GearingProfileModelData.DriveLine.Type == USDriveLines.USDriveLinesType.VariableRatio)
                    {
                        spec.GearingProfileModelData.USHorsePower.HPExtension = HP.HPExtension.HPLessThanEqual525;
                    }
                    else if (spec.GearingProfileModelData.Engine.Type == USEngines.USEnginesType.ISX15_Productivity)
                    {
                        spec.GearingProfileModelData.USHorsePower.HPExtension = HP.HPExtension.X12_Block;
                    }
                }
                // If no row matched, spec is returned with default contents rather than null.
                // Callers cannot tell a missing id from an empty spec by a null check.
                results.Dispose();
                results = null;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                LoggingManager.Logger.WriteLogToFile();
                // Rethrowing means callers must handle exceptions as well as the null that a
                // failed query returns.
                throw;
            }
            return spec;
        }


        /// <summary>
        /// This returns the rated speed of the first Engine_Fuel_Rating row that matches the engine
        /// key, horsepower text and peak torque. The horsepower text is the rated horsepower
        /// followed by its optional extension, for example "450" plus "A" gives "450A". It returns
        /// 0 when nothing matches or the table comes back null.
        /// </summary>
        public static int GetGovernedRPM(USEngines.USEnginesType engType, USEmission.USEmissionType emType, string hp, string torque)
        {
            int q_gov = 0;
            string sql = "";
            DataTable engTable = null;

            // The Model_Name match uses a key built from both the engine and the emission type,
            // not the engine type alone.
            string enginekey = USHorsePower.GetEngineKey(engType, emType);

            sql = "SELECT Fuel_Rating_ID, Rated_Speed FROM Engine_Fuel_Rating WHERE" +
            "(Model_Name = '" + EscapeSqlValue(enginekey) + "') AND " +
            "(CAST(Rated_HorsePower AS nvarchar) + CASE WHEN HP_Extension IS NULL THEN '' ELSE HP_Extension END = '" + EscapeSqlValue(hp) + "') AND " +
            "(Peak_Torque = '" + EscapeSqlValue(torque) + "')";

            // Each interpolated value passes through EscapeSqlValue, so an apostrophe in the key
            // or the ratings cannot end the quoted literal early.
            engTable = SqlEngine.GetDataTable(sql);

            if (engTable != null && engTable.Rows.Count > 0)
            {
                // Column 1 is Rated_Speed. Only the first matching row is used. If that field were
                // null, Convert.ToInt32 would throw, and this method has no catch.
                q_gov = Convert.ToInt32(engTable.Rows[0].ItemArray[1]);
            }
            return q_gov;
        }

        /// <summary>
        /// Single quotes are doubled so that the value can sit inside a quoted SQL literal; for
        /// example, O'Neil becomes O''Neil. Null gives an empty string.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            if (value == null)
                return string.Empty;
            string text = value.ToString();
            // This checks for null again because an arbitrary object's ToString may itself return
            // null.
            return text == null ? string.Empty : text.Replace("'", "''");
        }

        /// <summary>
        /// Brazil specs have no legacy upgrade path. Every row's profile blob is read directly as a
        /// BrazilGearingProfileModel using the stored version.
        /// </summary>
        public BrazilGearingSpec GetBrazilSpecFromDatabase(int specId)
        {
            // Returned in its default state when no row matches. A failed query returns null
            // instead.
            BrazilGearingSpec spec = new BrazilGearingSpec(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
            GearingSpec uSGearingSpec = new GearingSpec(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
            try
            {
                SqlCeResultSet results = null;
                string strVersion = string.Empty;
                try
                {
                    results = (new SqlCeCommand("SELECT * FROM " + SpecManager.Instance.SelectedGearingSpecDatabase + " WHERE Spec_Id = '" + specId + "'",
                                                  SpecManager.Instance.DatabaseConnection_User_Data)).ExecuteResultSet(ResultSetOptions.None);
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "From GetSpecFromDatabase(): getting template from database encountered an error: " + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                    return null;
                }
                if (results != null)
                {
                    while (results.Read())
                    {
                        GearingSpecInformation specInfo = new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
                        if (!results.IsDBNull(3))
                        {
                            // get data from Spec_Info column
                            byte[] specInfoByteArray = new byte[results.GetBytes(3, 0, null, 0, 0)];
                            results.GetBytes(3, 0, specInfoByteArray, 0, specInfoByteArray.Length);
                            BinaryFormatter bFormatter = new BinaryFormatter();
                            if (!results.IsDBNull(5))
                                strVersion = results.GetString(5);
                            if (string.IsNullOrEmpty(strVersion))
                                strVersion = "5.0.0.0";
                            specInfo = (GearingSpecInformation)bFormatter.FromByteArray(specInfoByteArray, new Version(strVersion));
                            specInfo.SpecId = results.GetInt32(0);
                            spec.SpecInfo = specInfo;
                           
                        }

                        // This runs even when Spec_Info was null, so such a row replaces any
                        // earlier info with a fresh default GearingSpecInformation.
                        spec.SpecInfo = specInfo;
                        if (!results.IsDBNull(1))
                        {
                            byte[] profileModelByteArray = new byte[results.GetBytes(1, 0, null, 0, 0)];
                            results.GetBytes(1, 0, profileModelByteArray, 0, profileModelByteArray.Length);
                            BinaryFormatter bFormatter1 = new BinaryFormatter();
                            // When Spec_Info is null, strVersion is still empty here, so new
                            // Version throws. The outer catch then logs and rethrows.
                            spec.GearingProfileModelData = (BrazilGearingProfileModel)bFormatter1.FromByteArray(profileModelByteArray, new Version(strVersion));
                        }
                       
                   }
                }
                results.Dispose();
                results = null;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                LoggingManager.Logger.WriteLogToFile();
                // As in the US loader, errors after the query are rethrown to the caller.
                throw;
            }
            return spec;
        }

        /// <summary>
        /// This returns an empty ChinaGearingSpec when the id has no row, and null only when the
        /// query itself fails. GetSpecListFromDatabase dereferences the result without a null
        /// check.
        /// </summary>
        public ChinaGearingSpec GetChinaSpecFromDatabase(int specId)
        {
            // Unlike the US and Brazil loaders, this uses the parameterless constructor, so the
            // current language and market are not passed in.
            ChinaGearingSpec chinaGearingSpec = new ChinaGearingSpec();
            try
            {
                SqlCeResultSet results = null;
                string strVersion = string.Empty;
                try
                {
                    results = (new SqlCeCommand("SELECT * FROM " + SpecManager.Instance.SelectedGearingSpecDatabase + " WHERE Spec_Id = '" + specId + "'",
                                                  SpecManager.Instance.DatabaseConnection_User_Data)).ExecuteResultSet(ResultSetOptions.None);
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "From GetSpecFromDatabase(): getting template from database encountered an error: " + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                    return null;
                }
                if (results != null)
                {
                    while (results.Read())
                    {
                        GearingSpecInformation specInfo = new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
                        if (!results.IsDBNull(3))
                        {
                            // get data from Spec_Info column
                            byte[] specInfoByteArray = new byte[results.GetBytes(3, 0, null, 0, 0)];
                            results.GetBytes(3, 0, specInfoByteArray, 0, specInfoByteArray.Length);
                            BinaryFormatter bFormatter = new BinaryFormatter();
                            if (!results.IsDBNull(5))
                                strVersion = results.GetString(5);
                            if (string.IsNullOrEmpty(strVersion))
                                strVersion = "5.0.0.0";
                            specInfo = (GearingSpecInformation)bFormatter.FromByteArray(specInfoByteArray, new Version(strVersion));
                            specInfo.SpecId = results.GetInt32(0);
                            // If Spec_Info is null, SpecInfo keeps whatever the ChinaGearingSpec
                            // constructor gave it. The per-row specInfo object is not assigned.
                            chinaGearingSpec.SpecInfo = specInfo;

                        }
                        if (!results.IsDBNull(1))
                        {
                            byte[] profileModelByteArray = new byte[results.GetBytes(1, 0, null, 0, 0)];
                            results.GetBytes(1, 0, profileModelByteArray, 0, profileModelByteArray.Length);
                            BinaryFormatter bFormatter1 = new BinaryFormatter();
                            GearingProfileModel profileModel = new GearingProfileModel();
                            // The model is deserialized as the base GearingProfileModel type. As
                            // in the other loaders, an empty strVersion at this point makes new
                            // Version throw.
                            profileModel = (GearingProfileModel)bFormatter1.FromByteArray(profileModelByteArray, new Version(strVersion));
                            chinaGearingSpec.GearingProfileModelData = profileModel;
                        }

                    }
                }
                results.Dispose();
                results = null;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            return chinaGearingSpec;
        }
        // GetSpecInfoFromDatabase(US/China)
        public GearingSpecInformation GetSpecInfoFromDatabase(int specId)
        {
            // Stays null when no row matches, so callers must check for null. A failed query also
            // returns null.
            GearingSpecInformation specInfo = null;
            try
            {
                SqlCeResultSet results = null;
                string strVersion = string.Empty;
                try
                {
                    results = (new SqlCeCommand("SELECT * FROM " + SpecManager.Instance.SelectedGearingSpecDatabase + " WHERE Spec_Id = '" + specId + "'",
                                                  SpecManager.Instance.DatabaseConnection_User_Data)).ExecuteResultSet(ResultSetOptions.None);
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "From GetSpecInfoFromDatabase(): getting spec info from database encountered an error: " + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                    return null;
                }
                if (results != null)
                {
                    while (results.Read())
                    {
                        // A row with null Spec_Info yields a default object whose SpecId was never
                        // set from the database.
                        specInfo = new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
                        if (!results.IsDBNull(3))
                        {
                            // get data from Spec_Info column
                            byte[] specByteArray = new byte[results.GetBytes(3, 0, null, 0, 0)];
                            results.GetBytes(3, 0, specByteArray, 0, specByteArray.Length);

                            
                            BinaryFormatter bFormatter = new BinaryFormatter();
                            if (!results.IsDBNull(5))
                                strVersion = results.GetString(5);
                            if (string.IsNullOrEmpty(strVersion))
                                strVersion = "5.0.0.0";
                            specInfo = (GearingSpecInformation)bFormatter.FromByteArray(specByteArray, new Version(strVersion));
                            // The id comes from column 0 after deserialization, overriding any id
                            // stored inside the blob.
                            specInfo.SpecId = results.GetInt32(0);
                        }
                    }
                }
                results.Dispose();
                results = null;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            return specInfo;
        }

        // GetSpecVersionFromDatabase(US/China)
        public string GetSpecVersionFromDatabase(int specId)
        {
            // Returns an empty string when no row matches or when every matching row has a null
            // Spec_Info. Returns null when the query fails.
            string version = String.Empty;
            try
            {
                SqlCeResultSet results = null;
                try
                {
                    results = (new SqlCeCommand("SELECT * FROM " + SpecManager.Instance.SelectedGearingSpecDatabase + " WHERE Spec_Id = '" + specId + "'",
                                                  SpecManager.Instance.DatabaseConnection_User_Data)).ExecuteResultSet(ResultSetOptions.None);
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "From GetSpecVersionFromDatabase(): getting spec version from database encountered an error: " + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                    return null;
                }
                if (results != null)
                {
                    while (results.Read())
                    {
                        GearingSpecInformation specInfo = new GearingSpecInformation(SpecManager.Instance.Langauge, SpecManager.Instance.MarketSetting);
                        if (!results.IsDBNull(3))
                        {
                            // get data from Spec_Info column
                            byte[] specInfoByteArray = new byte[results.GetBytes(3, 0, null, 0, 0)];
                            results.GetBytes(3, 0, specInfoByteArray, 0, specInfoByteArray.Length);
                            BinaryFormatter bFormatter = new BinaryFormatter();

                            // The Version column is consulted only when Spec_Info is present, even
                            // though the version lives in column 5.
                            if (!results.IsDBNull(5))
                                version = results.GetString(5);
                            if (string.IsNullOrEmpty(version))
                                version = "5.0.0.0";
                        }
                    }
                }
                results.Dispose();
                results = null;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            return version;
        }

        //GertExistingSpecTitles(US/China)
        public Dictionary<string, int> GetExistingSpecTitles()
        {
            Dictionary<string, int> titleCollection = new Dictionary<string, int>();
            // This refreshes the shared list and raises PropertyChanged as a side effect. A failed
            // refresh returns null, which gives an empty dictionary here.
            ObservableCollection<GearingSpecInformation> specCollection = GetSpecListFromDatabase();
            if (specCollection != null && specCollection.Count > 0)
            {
                for (int i = 0; i < specCollection.Count; i++)
                {
                    // Dictionary.Add throws on a duplicate or null title, and nothing here catches
                    // it. Titles in the table must therefore be unique and non-null.
                    titleCollection.Add(specCollection[i].Title, specCollection[i].SpecId);
                }
            }
            return titleCollection;
        }

        // SavegearingSpecToDatabase(US) 
        public bool SaveUSSpecToDatabase(USGearingSpec spec)
        {
            try
            {
                // Stored before serialization, so the field is updated even when the save then
                // fails.
                m_USGearingSpec = spec;
                BinaryFormatter bFormatter = new BinaryFormatter();

                byte[] profileByteArray = bFormatter.ToByteArray(spec.GearingProfileModelData);
                // The model and the info are serialized into separate blobs, matching columns
                // Profile and Spec_Info.
                byte[] specInfo = bFormatter.ToByteArray(spec.SpecInfo);

                SqlCeCommand saveToDatabaseCommand;
                // A negative SpecId means the spec was never saved and becomes an INSERT. Zero and
                // positive ids update the existing row, and an id with no row silently updates
                // nothing and still returns true.
                if (spec.SpecInfo.SpecId < 0)// new entry
                {
                    // The database assigns the new Spec_Id. spec.SpecInfo.SpecId stays negative
                    // afterwards, so saving the same object again inserts another row.
                    saveToDatabaseCommand = new SqlCeCommand(
                        "INSERT INTO GearingSpecDatabase (Profile,Spec_Info,Version) VALUES(@Profile,@Spec_Info,@version)");
                }
                else
                {
                    saveToDatabaseCommand = new SqlCeCommand(
                        "UPDATE GearingSpecDatabase SET Spec_Info=@Spec_Info,Profile=@Profile, Version=@version WHERE Spec_Id='" +
                        spec.SpecInfo.SpecId + "'");
                }

                // Each parameter's size is set from the byte length, so the full blob is sent.
                saveToDatabaseCommand.Parameters.Add("@Spec_Info", System.Data.SqlDbType.VarBinary, specInfo.Length).Value = specInfo;
                saveToDatabaseCommand.Parameters.Add("@Profile", System.Data.SqlDbType.VarBinary, profileByteArray.Length).Value = profileByteArray;
                string strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // The Version column always records the running assembly version, even when the
                // caller set SpecInfo.Version to something else. Loads pick their deserialization
                // path from this column.
                saveToDatabaseCommand.Parameters.Add("@version", System.Data.SqlDbType.NVarChar, strVersion.Length).Value = strVersion;

                // The command is bound to the user-data connection just before execution. The
                // Program_Data connection is used only for lookups.
                saveToDatabaseCommand.Connection = SpecManager.Instance.DatabaseConnection_User_Data;
                saveToDatabaseCommand.ExecuteNonQuery();
                // The list is refreshed after every save so that SpecCollection reflects the
                // write. A refresh failure is logged inside that method and does not make the save
                // return false.
                GetSpecListFromDatabase();
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                return false;
            }
            return true;
        }

        // SavegearingSpecToDatabase(China) 
        public bool SaveChinaSpecToDatabase(ChinaGearingSpec spec)
        {
            try
            {
                // As in the US save, the field keeps the last spec passed in, even if the save
                // then fails.
                m_ChinaGearingSpec = spec;
                BinaryFormatter bFormatter = new BinaryFormatter();

                byte[] profileByteArray = bFormatter.ToByteArray(spec.GearingProfileModelData);
                byte[] specInfo = bFormatter.ToByteArray(spec.SpecInfo);

                SqlCeCommand saveToDatabaseCommand;
                if (spec.SpecInfo.SpecId < 0)// new entry
                {
                    // China specs go to GearingSpecDatabase_China, whatever table is selected in
                    // SpecManager. The refresh that follows lists the selected table.
                    saveToDatabaseCommand = new SqlCeCommand(
                    "INSERT INTO GearingSpecDatabase_China (Profile,Spec_Info,Version) VALUES(@Profile,@Spec_Info,@version)");
                }
                else
                {
                    saveToDatabaseCommand = new SqlCeCommand(
                        "UPDATE GearingSpecDatabase_China SET Spec_Info=@Spec_Info,Profile=@Profile, Version=@version WHERE Spec_Id='" +
                        spec.SpecInfo.SpecId + "'");
                }

                saveToDatabaseCommand.Parameters.Add("@Spec_Info", System.Data.SqlDbType.VarBinary, specInfo.Length).Value = specInfo;
                saveToDatabaseCommand.Parameters.Add("@Profile", System.Data.SqlDbType.VarBinary, profileByteArray.Length).Value = profileByteArray;
                string strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                saveToDatabaseCommand.Parameters.Add("@version", System.Data.SqlDbType.NVarChar, strVersion.Length).Value = strVersion;

                saveToDatabaseCommand.Connection = SpecManager.Instance.DatabaseConnection_User_Data;
                saveToDatabaseCommand.ExecuteNonQuery();
                // As in the US save, a refresh failure does not change the true result.
                GetSpecListFromDatabase();
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                return false;
            }
            return true;
        }

        //SavegearingSpecToDatabase(Brazil) 
        public bool SaveBrazilSpecToDatabase(BrazilGearingSpec spec)
        {
            try
            {
                // Kept as the last Brazil spec passed in, even if the save then fails.
                m_BrazilGearingSpec = spec;
                BinaryFormatter bFormatter = new BinaryFormatter();

                byte[] profileByteArray = bFormatter.ToByteArray(spec.GearingProfileModelData);
                byte[] specInfo = bFormatter.ToByteArray(spec.SpecInfo);

                SqlCeCommand saveToDatabaseCommand;
                if (spec.SpecInfo.SpecId < 0)// new entry
                {
                    // A negative SpecId inserts into GearingSpecDatabase_Brazil. Any other id
                    // updates the row with that id, as in the US save.
                    saveToDatabaseCommand = new SqlCeCommand(
                        "INSERT INTO GearingSpecDatabase_Brazil (Profile,Spec_Info,Version) VALUES(@Profile,@Spec_Info,@version)");
                }
                else
                {
                    saveToDatabaseCommand = new SqlCeCommand(
                        "UPDATE GearingSpecDatabase_Brazil SET Spec_Info=@Spec_Info,Profile=@Profile, Version=@version WHERE Spec_Id='" +
                        spec.SpecInfo.SpecId + "'");
                }

                saveToDatabaseCommand.Parameters.Add("@Spec_Info", System.Data.SqlDbType.VarBinary, specInfo.Length).Value = specInfo;
                saveToDatabaseCommand.Parameters.Add("@Profile", System.Data.SqlDbType.VarBinary, profileByteArray.Length).Value = profileByteArray;
                string strVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                saveToDatabaseCommand.Parameters.Add("@version", System.Data.SqlDbType.NVarChar, strVersion.Length).Value = strVersion;

                saveToDatabaseCommand.Connection = SpecManager.Instance.DatabaseConnection_User_Data;
                saveToDatabaseCommand.ExecuteNonQuery();
                GetSpecListFromDatabase();
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                return false;
            }
            return true;
        }

        // DeleteSpecFromDatabase(US/China)
        public bool DeleteSpecFromDatabase(int specId)
        {
            try
            {
                // Unlike the save methods, this deletes from the currently selected table.
                SqlCeCommand deleteFromDatabaseCommand = new SqlCeCommand("DELETE FROM " + SpecManager.Instance.SelectedGearingSpecDatabase +
                                                                           " WHERE Spec_Id='" + specId + "'",
                                                                            SpecManager.Instance.DatabaseConnection_User_Data);
                int rowsAffected = deleteFromDatabaseCommand.ExecuteNonQuery();
                // When no row matched the id, the method returns false and the list is not
                // refreshed.
                if (rowsAffected > 0)
                {
                    GetSpecListFromDatabase();
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// This gathers axle, transmission and tire details for the given calculation from the
        /// program data database. Query errors are swallowed, and the previous result set is reused
        /// as-is when a later query fails.
        /// </summary>
        public EquipmentModelStruct GetEquipmentData(CalculationAnswerStructure CalcAnswerStructure)
        {
            EquipmentModelStruct equip = new EquipmentModelStruct();
            SqlCeResultSet results = null;
            try
            {
                // Each of the three queries runs on the program-data connection, and an exception
                // in any of them is ignored.
                results = new SqlCeCommand("SELECT Weight,DriveAxle,Manufacturers FROM Axle_Model WHERE Model = '" + EscapeSqlValue(CalcAnswerStructure.AxleModelType) + "' AND Manufacturers='" + EscapeSqlValue(CalcAnswerStructure.AxleManufacturer) + "'",
                     SpecManager.Instance.DatabaseConnection_Program_Data).ExecuteResultSet(ResultSetOptions.None);
            }
            catch
            {
            }
            if (results != null)
            {
                // Every matching axle row adds one manufacturer and one rating, so the two lists
                // stay the same length.
                while (results.Read())
                {
                    equip.AxleManufacturer.Add(results.GetString(2));
                    // The axle rating is built as weight "/" drive axle, for example "40000" and
                    // "6x4 " give "40000/6x4".
                    equip.AxleRating.Add(results.GetString(0) + "/" + results.GetString(1).Trim());
                }
            }
            try
            {
                // If this query throws, results still points to the axle result set read above.
                results = new SqlCeCommand("SELECT Manufacturers,NumberOfGears FROM Trans_Ratios WHERE Model = '" + EscapeSqlValue(CalcAnswerStructure.TransmissionModelType) + "'", SpecManager.Instance.DatabaseConnection_Program_Data).ExecuteResultSet(ResultSetOptions.None);
            }
            catch
            {
            }
            if (results != null)
            {
                while (results.Read())
                {
                    equip.TransmissionManufacturer.Add(results.GetString(0));
                    // NumberOfGears is read with GetString, so the column must hold text; a
                    // numeric column would make GetString throw.
                    equip.TransmissionFilter.Add(results.GetString(1));
                }
            }

            try
            {
                // WheelSize is converted to an integer and compared with TyreID. A fractional size
                // is rounded by Convert.ToInt32, and a null value converts to 0.
                results = new SqlCeCommand("SELECT Manufacturers,WheelSize,Type FROM Tire_Sizes WHERE Model = '" + EscapeSqlValue(CalcAnswerStructure.TireModelType) + "' AND TyreID='" + Convert.ToInt32(CalcAnswerStructure.WheelSize) + "'", SpecManager.Instance.DatabaseConnection_Program_Data).ExecuteResultSet(ResultSetOptions.None);
            }
            catch
            {
            }
            if (results != null)
            {
                while (results.Read())
                {
                    equip.TireManufacturer.Add(results.GetString(0));
                    // TireType receives the WheelSize column (index 1). The Type column is used
                    // only for the suffix below.
                    equip.TireType.Add(results.GetString(1));
                    // Any type other than "STD" is appended to the first tire type entry, not the
                    // current one. With several matching rows, every suffix lands on entry 0.
                    if (results.GetString(2) != "STD")
                    {
                        equip.TireType[0] = equip.TireType[0] + " " + results.GetString(2);
                    }
                }
            }
            // The lists are filled only by rows that matched. If every query failed or matched
            // nothing, equip is returned as constructed.
            return equip;
        }

    }
}
