/*
 * Acts as the single shared entry point to the report database. It keeps the data folder and opens
 * the report connection, then builds the query, input and remove helpers over it for both standard
 * and road-relay data. It makes sure default company, fleet and subfleet rows exist and keeps
 * their ids in static fields. Trip databases are opened per folder, and trip data is saved to them
 * on pool threads. It also supplies fixed trip-parameter lists and lookup maps, fault texts, demo
 * vehicles and text formatting helpers. Callers get the object through Instance and must call Init
 * before any helper property returns non-null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using System.Globalization;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Built only through the private constructor via Instance; most connection and default-id
    /// state lives in static fields, so it is shared process-wide rather than per object.
    /// </summary>
    public class ReportManager : IDisposable
    {
        /// <summary>
        /// Shared by the query and remove helpers built in CreateDatabaseClasses; replaced each
        /// time that method runs.
        /// </summary>
        static DatabaseOperations m_DatabaseOperations;

        #region Fields
        /// <summary>
        /// Folder holding every .sdf file; the name properties below join it with a fixed file
        /// name, and Init only overwrites it when given a non-empty path.
        /// </summary>
        static string m_PowerSpecDataPath;
        /// <summary>
        /// Default ids stay 0 until AddDefaultDataToReportDatabase succeeds, and each later call
        /// overwrites them, including calls made for a trip database, so they hold the ids from the
        /// connection seeded last.
        /// </summary>
        static int m_DefaultCompanyId;
        static int m_DefaultFleetId;
        static int m_DefaultSubFleetId;
        static int m_DefaultRoadRelayCompanyId;
        static int m_DefaultRoadRelayFleetId;
        static int m_DefaultRoadRelaySubFleetId;

        /// <summary>
        /// volatile so the unlocked null check in Instance sees a fully published object from
        /// another thread.
        /// </summary>
        private static volatile ReportManager uniqueInstance;

        /// <summary>
        /// The report database connection opened by CreateDatabaseClasses and closed by Dispose;
        /// being static, closing it affects every helper built over it.
        /// </summary>
        private static SqlCeConnection m_Connection;
        /// <summary>
        /// Opened only by LoadFaultDescriptions and read by the SQL overload of
        /// GetFaultDescription; null before the first load.
        /// </summary>
        private static SqlCeConnection m_ProgramDBConnection;
        /// <summary>
        /// Chooses which connection-string setting CreateDatabaseClasses formats; set through
        /// DemoMode, which reinitialises everything.
        /// </summary>
        private bool m_DemoMode = false;
        /// <summary>
        /// DemoVehicle fills this object in place the first time it is read with a VehicleId below
        /// 1; it must be assigned before that property is read.
        /// </summary>
        public Vehicle objVehicle;
        public Vehicle objVehicleRR;

        /// <summary>
        /// Filled once in the constructor from the executing assembly's version.
        /// </summary>
        private string m_VersionNumber;

        /// <summary>
        /// These helpers are null until Init runs; the query and remove helpers are rebuilt on
        /// every CreateDatabaseClasses call, the rest on every Init call.
        /// </summary>
        private ReportDataInput m_Input;
        private ReportRoadRelayDataInput m_RoadRelayInput;

        private QueryRoadRelayReportData m_QueryRoadRelay;
        private QueryReportData m_Query;

        private ReportDataRemove m_Remove;
        private ReportRoadRelayDataRemove m_RemoveRoadRelay;

        /// <summary>
        /// Init calls BackupDatabase on this helper after the default rows are added.
        /// </summary>
        private DatabaseUtilities m_Utilities;

        private ConfigureTripGroups m_ConfigureTripGroup;
        private ConfigureTripTemplates m_ConfigureTripTemplates;
        #endregion
        #region Properties

        /// <summary>
        /// With PowerSpecDataPath unset the concatenation yields just the backslash and file name,
        /// since a null string concatenates as empty.
        /// </summary>
        public static string ReportDatabaseName
        {
            get { return m_PowerSpecDataPath + "\\PowerSpec_User_Data.sdf"; }
        }

        public static string TripDatabaseName
        {
            get { return m_PowerSpecDataPath + "\\PowerSpec_Blank_Data.sdf"; }
        }

        public static string EcmConfigDatabase
        {
            get { return m_PowerSpecDataPath + "\\EcmConfig.sdf"; }
        }

        /// <summary>
        /// Setting this alone reconnects nothing; the new folder is used only by the next
        /// CreateDatabaseClasses, OpenTripDatabaseConnection or LoadFaultDescriptions call.
        /// </summary>
        public static string PowerSpecDataPath
        {
            get { return m_PowerSpecDataPath; }
            set { m_PowerSpecDataPath = value; }
        }
        #endregion

        #region Temporary Report Parameter Lists

        //The following parameter list is set for the report.  It contains all the parameters a
        //template can support. Actual reports contain a subset of this list. This is for
        //temporary reports only and not saved.
        private SystemName[] m_TripParameterList = new SystemName[]
        { SystemName.CntVirtualGearingEcuDataTripId,
            SystemName.AvgVegNetFuelEcoVlv,
            SystemName.CntPtoTime,
            SystemName.CntService,
            SystemName.CntSpeedOverMaxPwrTripId,
            SystemName.CntTripRelSpeedAcc,
            SystemName.MaxAftrTrmtRegenAvgLngTemp1,
            SystemName.CntPtoActive,
            SystemName.CntClutchActive,
            SystemName.MaxEngineSpeedTripId,
            SystemName.MaxAftrTrmtRegenAvgLngTemp,
            SystemName.MaxEngTimeSpeedOverMaxAllwTripId,
            SystemName.MaxEngTimePrntGovMax,
            SystemName.AvgFanRpmTripId,
            SystemName.MaxFuelEconomyTripIdCalc,
            SystemName.CntBrakeActive,
            SystemName.MinIntakeManifold1Temp,
            SystemName.MaxEngineSpeed,
            SystemName.MinAftrTrmtRegenAvgLngTemp2,
            SystemName.MinEngTimePrnGovMax,
            SystemName.MinVegCurrentGear,
            SystemName.MaxVegCurrentGear,
            SystemName.MinAmbientAirTempMetric,
            SystemName.MaxEngTimeCntrlDbdEnhVlv,
            SystemName.MaxEngTimeCntrlDbdEnhKey1,
            SystemName.MaxCruiseSetSpeed,
            SystemName.MinCruiseSetSpeed,
            SystemName.AvgCruiseSetSpeed,
            SystemName.MaxCruiseSetSpeedTripId,
            SystemName.MinCruiseSetSpeedTripId,
            SystemName.MaxPtoSetSpeed,
            SystemName.MinPtoSetSpeed,
            SystemName.AvgPtoSetSpeed,
            SystemName.MaxPtoSetSpeedTripId,
            SystemName.MinPtoSetSpeedTripId,
            SystemName.MaxEngAccelPrnGovMax,
            SystemName.MinAverageEngineSpeed,
            SystemName.MaxIntakeManifold1Temp,
            SystemName.MinCntTripRelSpeedDec,
            SystemName.MaxEngAccelPrnGovMaxCount,
            SystemName.CntDerateTorqueVal,
            SystemName.CntDerateTorqueTime,
            SystemName.CntDerateTorqueKey1,
            SystemName.CntDerateTorqueKey2,
            SystemName.CntDerateHostWarnVal,
            SystemName.CntDerateHostWarnTime,
            SystemName.CntDerateHostWarnKey1,
            SystemName.CntDerateHostWarnKey2,
            SystemName.MaxAverageRegenectedPt2,
            SystemName.AverageInstantFuelEconomy,
            SystemName.CntSppSwtMomLow,
            SystemName.CntSppSwtMomHigh,
            SystemName.CntSppSwtSet,
            SystemName.CntSppSwtResume,
            SystemName.AvgAmbientAirTempMetric,
            SystemName.CntSppSwtHold,
            SystemName.CntSppSwtAccelerate,
            SystemName.MinAftrTrmtRegenAvgLngTemp,
            SystemName.CntCrzCntrlOnDeactSwitch,
            SystemName.CntCrzCntrlSwtBasedSpdAdj,
            SystemName.CntOnSwitch,
            SystemName.MaxAmbientAirTempMetric,
            SystemName.CntVsgSwtAutoEfan,
            SystemName.CntVsgSwtAutoFanDelay,
            SystemName.MinFuelEconomyTripIdCalc,
            SystemName.CntVsgSwtEfan,
            SystemName.CntVsgSwtEfanDelay,
            SystemName.AvgIntakeManifold1Temp,
            SystemName.CntCruiseActive
        };

        /// <summary>
        /// Calculated parameters offered for standard trip reports; the property below returns this
        /// very array, so a caller that changes an element changes it for all later readers.
        /// </summary>
        private SystemName[] m_CalculatedTripParameterList = new SystemName[] 
        { SystemName.CalcTripVegAvgFuelEcoNum,
            SystemName.CalcTripVegAvgLvlOneFuelEcoNum,
	        SystemName.CalcTripVegAvgTrSchNumr,
	        SystemName.CalcTripVegAvgTrStNum,
	        SystemName.CalcTripVegMaxFuelEcoNum,
	        SystemName.CalcTripVegMinFuelEcoNum,
	        SystemName.CalcTripVegNumrSamples,
	        SystemName.CalcTripVegNumrSchSamples,
	        SystemName.CalcTripVegNumrStSamples,
            SystemName.DsrpVehicleWheelBaseCalc,
            SystemName.DsrpStrgShftSlopeAlgCalc,
            SystemName.DsrpStrgShftInterceptAlgCalc,
            SystemName.CalcTripWaterInFuelPcnd,
            SystemName.CalcTripEngTimePrntGovMax,
            SystemName.CalcTripKeySwitchCranks_SoftRules,
            SystemName.CalcTripTestMode,
            SystemName.CalcTripActualGear,
            SystemName.CalcTripCurrentGear,
            SystemName.CalcTripTripCrzCntrlHld,
            SystemName.CalcTripTripCntrlDbdEnhAbs,
            SystemName.CalcTripEcuSpeedCal,
            SystemName.CalcTripSpdCalibFctrExt,
            SystemName.CalcTripSppSwtAcc,
            SystemName.CalcTripMachineSecSysStActive,
            SystemName.CalcTripAlarmSwStActive,
            SystemName.CalcTripIntrlckStActive,
            SystemName.CalcTripCylAnalysisStatus,
            SystemName.CalcTripTripCurShowEndOfTrip,
            SystemName.CalcTripPercentTimeAtFullRegenStep,
            SystemName.CalcTripPercentTimeAtNoRegenStep,
            SystemName.CalcTripPercentTimeAtHalfRegenStep,
            SystemName.CalcTripPercentTimeAtHighestRegenStep };

        /// <summary>
        /// Calculated parameter set used for road-relay trips; like the standard list it is handed
        /// out by reference, not copied.
        /// </summary>
        private SystemName[] m_CalculatedRRTripParameterList = new SystemName[] 
        { SystemName.CalcTripVegAvgFuelEcoNum,
            SystemName.CalcTripVegAvgLvlOneFuelEcoNum,
	        SystemName.CalcTripVegMaxFuelEcoNum,
	        SystemName.CalcTripVegMinFuelEcoNum,
	        SystemName.CalcTripVegNumrSamples,
	        SystemName.CalcTripVegNumrSchSamples,
	        SystemName.CalcTripVegNumrStSamples,
            SystemName.CalcTripPercentTimeAtLowestRegenStep,
            SystemName.CalcTripPercentTotalTimeAtEcoRoll,
            SystemName.DsrpVehicleWheelBaseCalc,
            SystemName.DsrpStrgShftSlopeAlgCalc,
            SystemName.DsrpStrgShftInterceptAlgCalc,
            SystemName.CalcTripWaterInFuelPcnd,
            SystemName.CalcTripEngTimePrntGovMax,
            SystemName.CalcTripKeySwitchCranks_SoftRules,
            SystemName.CalcTripTestMode,
            SystemName.CalcTripActualGear,
            SystemName.CalcTripCurrentGear,
            SystemName.CalcTripTripCrzCntrlHld,
            SystemName.CalcTripTripCntrlDbdEnhAbs,
            SystemName.NUMAVAILSPEEDLIMIT,
            SystemName.NUMAVAILSPEEDLIMITALT1,
            SystemName.NUMAVAILSPEEDLIMITALT2,
            SystemName.CalcTripEcuSpeedCal,
            SystemName.CalcTripSpdCalibFctrExt,
            SystemName.PLIMCALCULATIONPERRORMODE,
            SystemName.NUMAVAILSAVGFUELECONOMY,
            SystemName.NUMAVAILSAVGFUELECONOMYALT1,
            SystemName.NUMTIMEATYREFUELECOLEVEL,
            SystemName.NUMTIMEATYREFUELECOLEVELALT1,
            SystemName.NUMTIMEATYREFUELECOLEVELALT2,
            SystemName.NUMTIMEATYREFUELECOLEVELALT3,
            SystemName.MaxAftrTrmtRegenAvgLngTemp,
            SystemName.MinVegCurrentGear,
            SystemName.CalcTripSppSwtAcc,
            SystemName.NUMTIMEATGREENENFUELECOLEVEL,
            SystemName.NUMTIMEATYELLOWENFUELECOLEVEL,
            SystemName.NUMTIMEATREDENFUELECOLEVEL,
            SystemName.NUMTIMEATYREFUELECOLEVEL,
            SystemName.NUMTIMEATREDFUELECOLEVEL,
            SystemName.PBAKEROUTPUTACC,
            SystemName.NUMADAPTPACTS,
            SystemName.NUMSPTACTS,
            SystemName.NUMTACDDATAUNAVAIL,
            SystemName.CalcTripMachineSecSysStActive,
            SystemName.NUMTACDDATAUNAVAILALT1,
            SystemName.NUMTACDDATAUNAVAILALT2,
            SystemName.NUMTACDDATAUNAVAILALT3,
            SystemName.NUMTACDDATAUNAVAILALT4,
            SystemName.CalcTripAlarmSwStActive,
            SystemName.CalcTripIntrlckStActive,
            SystemName.QUALPASSENGERBRAKING };

        #endregion

        #region "Constructor"
        /// <summary>
        /// Private so objects can only come from Instance; the version string is read here once and
        /// exposed through VersionNumber.
        /// </summary>
        private ReportManager()
        {
            System.Reflection.Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            m_VersionNumber = thisExe.GetName().Version.ToString();
        }

        #endregion

        #region "Public and Internal Methods"

        /// <summary>
        /// Must run before the helper properties are used. The order matters: the connection and
        /// query helpers are created first, the default rows are then seeded on that open
        /// connection, and the backup is taken last so it includes them.
        /// </summary>
        public void Init(string dataPath)
        {
            // A null or empty argument keeps the current folder, which is how the DemoMode setter
            // reinitialises without changing the path.
            if (!string.IsNullOrEmpty(dataPath))
                m_PowerSpecDataPath = dataPath;
            // Opens a new report connection and rebuilds the query and remove helpers before the
            // input and utility helpers are created.
            CreateDatabaseClasses();
            m_Input = new ReportDataInput();
            m_RoadRelayInput = new ReportRoadRelayDataInput();
            m_Utilities = new DatabaseUtilities();
            m_ConfigureTripGroup = new ConfigureTripGroups();
            m_ConfigureTripTemplates = new ConfigureTripTemplates();
            // Seeds DefaultCompany, DefaultFleet and DefaultSubFleet rows if missing and caches
            // their ids; its boolean result is ignored here, so a failure only shows in the log.
            AddDefaultDataToReportDatabase();
            m_Utilities.BackupDatabase();
        }
        /// <summary>
        /// Formats the chosen connection-string setting with the data folder plus a trailing
        /// backslash, opens it, and builds every query and remove helper over one shared
        /// DatabaseOperations object.
        /// </summary>
        private void CreateDatabaseClasses()
        {
            string connectionString = string.Empty;
            // Reads the flag through Instance, which is this same singleton once construction has
            // finished.
            if (Instance.DemoMode)
            {
                connectionString = string.Format(Properties.Settings.Default.ReportDatabaseInDemoMode, m_PowerSpecDataPath + @"\");
            }
            else
            {
                connectionString = string.Format(Properties.Settings.Default.ReportDatabaseConnectionString, m_PowerSpecDataPath + @"\");
            }
            
            // Open throws on failure and nothing here catches it, so the exception reaches the
            // Init or DemoMode caller.
            m_Connection = new SqlCeConnection(connectionString);
            m_Connection.Open();
            m_DatabaseOperations = new DatabaseOperations(m_Connection);
            m_Query = new QueryReportData(m_DatabaseOperations);
            m_Remove = new ReportDataRemove(m_DatabaseOperations);
            m_QueryRoadRelay = new QueryRoadRelayReportData(m_DatabaseOperations);
            m_RemoveRoadRelay = new ReportRoadRelayDataRemove(m_DatabaseOperations);
        }

        /// <summary>
        /// Returns an open connection to PowerSpec_Network_Data.sdf in the given folder, or null
        /// when the folder is invalid, no database file can be provided or opening fails. The
        /// caller owns the returned connection; StoreTripData's worker closes it after a successful
        /// save.
        /// </summary>
        public SqlCeConnection OpenTripDatabaseConnection(string tripDataPath)
        {
            // Directory.Exists returns false for null or empty strings, so these inputs also fail
            // the existence test.
            if (tripDataPath == null || tripDataPath.Length == 0 || !System.IO.Directory.Exists(tripDataPath))
            {
                string errorMessage = string.Empty;
                if (tripDataPath == null || tripDataPath.Length == 0)
                {
                    errorMessage = "Alternative path is not valid";
                }

                // Runs even after the first message was set; for a null path both tests are true,
                // so the logged text ends up as the not-exist message.
                if (!System.IO.Directory.Exists(tripDataPath))
                {
                    errorMessage = "Alternative path is not exist";
                }

                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportManager.cs: OpenTripDatabaseConnection failed: " + errorMessage);
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            try
            {
                String DatabaseTemplate = Properties.Settings.Default.ReportDatabaseConnectionString;
                // Example: a folder of C:\Trips gives C:\Trips\PowerSpec_Network_Data.sdf as the
                // database the returned connection opens.
                string SourceFilePath = tripDataPath + @"\" + "PowerSpec_Network_Data.sdf";
                string DestinationFilePath = TripDatabaseName;
                // When the folder has no network database yet, the blank template from the data
                // folder is copied in under the network name, so each folder gets its own writable
                // copy.
                if (System.IO.File.Exists(SourceFilePath) == false)
                {
                    if (System.IO.File.Exists(DestinationFilePath))
                    {
                        // File.Copy without overwrite is safe here because the target was just
                        // checked to be absent; a race with another writer would throw and be
                        // logged below.
                        System.IO.File.Copy(DestinationFilePath, SourceFilePath);
                    }
                    else
                    {
                        // Without either file there is nothing to open, and this path returns null
                        // without writing a log entry.
                        return null;
                    }
                }
                // The connection string is built directly from the file path and does not use the
                // configured report template.
                SourceFilePath = "Data Source=" + SourceFilePath;
                SqlCeConnection objectConnection = new SqlCeConnection(SourceFilePath);
                if (objectConnection != null)
                {
                    objectConnection.Open();
                    // Seeds default company, fleet and subfleet rows into the trip database too,
                    // which also overwrites the cached default ids with this database's ids.
                    AddDefaultDataToReportDatabase(objectConnection);
                }
                // Reached only after Open succeeded; an exception from Open or seeding goes to the
                // catch and yields null.
                return objectConnection;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportManager.cs: OpenTripDatabaseConnection caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Returns at once; the save runs later on a thread-pool thread. Null trip data or a null
        /// connection makes the call do nothing, with no log entry.
        /// </summary>
        public void StoreTripData(int vehicleId, BinaryTripData tripData, SqlCeConnection connection)
        {
            if (connection != null && tripData != null)
            {
                // The vehicle id and connection are handed to the worker together with the trip,
                // so each queued save keeps its own values.
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From ReportManager.cs: StoreTripData started");
                ThreadPool.QueueUserWorkItem(new WaitCallback(SaveTripData), new object[] { vehicleId, tripData, connection });
            }
        }
        /// <summary>
        /// Thread-pool callback for StoreTripData; it expects a three-element object array in the
        /// order vehicle id, trip data, connection.
        /// </summary>
        private void SaveTripData(object data)
        {
            try
            {
                // The casts match the array built in StoreTripData; changing that array's order or
                // types there breaks these lines at run time.
                object[] args = (object[])data;
                BinaryTripData tripData = (BinaryTripData)args[1];
                SqlCeConnection connection = (SqlCeConnection)args[2];
                // The save goes through the singleton's Input helper, so Init must have run before
                // the work item executes or Input is null.
                Instance.Input.AddTripData((int)args[0], tripData, connection, false, "", null);
                // The connection is closed only after a successful save. If AddTripData throws,
                // the connection stays open.
                connection.Close();
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From ReportManager.cs: StoreTripData ended");
            }
            catch(Exception ex)
            {
                // Catching everything here keeps an exception on the pool thread from ending the
                // process, since unhandled exceptions on pool threads terminate it.
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportManager.cs: SaveTripData caught an exception:" + ex.Message + ex.TargetSite);
            }
            // Runs on both the success and failure paths so each queued save flushes its log
            // entries.
            LoggingManager.Logger.WriteLogToFile();
        }

        /// <summary>
        /// Guards the one-time creation in Instance; a Mutex is used as the lock object.
        /// </summary>
        private static Mutex instanceMutex = new Mutex();

        /// <summary>
        /// Double-checked creation: the outer test skips the mutex once the object exists, and the
        /// inner test stops a second thread that waited on the mutex from building another object.
        /// </summary>
        public static ReportManager Instance
        {
            get
            {
                if (uniqueInstance == null)
                {
                    // WaitOne with no timeout blocks until the mutex is acquired and returns true,
                    // so the creation block always runs once a waiting thread gets in.
                    if (instanceMutex.WaitOne())
                    {
                        try
                        {
                            // A thread that waited here while another created the object finds it
                            // set and creates nothing.
                            if (uniqueInstance == null)
                            {
                                uniqueInstance = new ReportManager();
                            }
                        }
                        finally
                        {
                            instanceMutex.ReleaseMutex();
                        }
                    }
                }
                return uniqueInstance;
            }
        }

        /// <summary>
        /// Seeds the report database through the static connection; called from Init after
        /// CreateDatabaseClasses has opened it.
        /// </summary>
        private static void AddDefaultDataToReportDatabase()
        {
            AddDefaultDataToReportDatabase(m_Connection);
        }
        /// <summary>
        /// Makes sure a DefaultCompany, DefaultFleet and DefaultSubFleet chain exists in the
        /// standard tables and again in the road-relay tables, then caches all six ids in the
        /// static fields. Returns false for a null connection or when any step throws (logged);
        /// true when both chains were found or created.
        /// </summary>
        public static bool AddDefaultDataToReportDatabase(SqlCeConnection connection)
        {
            DatabaseOperations ops = null;
            // A null connection is rejected before anything is opened or logged.
            if (connection == null)
            {
                return false;
            }
            // Opens a closed connection and leaves it open afterwards, so the caller still owns
            // closing it.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            try
            {
                ops = new DatabaseOperations(connection);
                QueryReportData query = new QueryReportData(ops);
                ReportDataInput input = new ReportDataInput();
                // The presence check only looks for the company name; if the company exists but
                // its fleet or subfleet rows do not, the else branch's [0] lookups throw and the
                // method returns false.
                if (query.GetCompany(QueryReportData.CompanyColumns.CompanyName, @"DefaultCompany", ops).Count == 0)
                {
                    // Compares the connection string with the raw configured setting to choose
                    // between input overloads without and with an explicit connection; the second
                    // set writes through the supplied connection.
                    if (ops.ConnectionString == Properties.Settings.Default.ReportDatabaseConnectionString)
                    {
                        input.AddCompany(@"DefaultCompany");
                        // Each id is read back by name right after its insert, and the next insert
                        // uses it, so the order company, fleet, subfleet must stay as is.
                        m_DefaultCompanyId = query.GetCompany(QueryReportData.CompanyColumns.CompanyName, "DefaultCompany")[0].CompanyId;
                        input.AddFleet(DefaultCompanyId, @"DefaultFleet", @"");
                        m_DefaultFleetId = query.GetFleet(QueryReportData.FleetColumns.FleetName, "DefaultFleet")[0].FleetId;
                        input.AddSubFleet(DefaultFleetId, @"DefaultSubFleet", "");
                        m_DefaultSubFleetId = query.GetSubFleet(QueryReportData.SubFleetColumns.SubfleetName, "DefaultSubFleet")[0].SubFleetId;
                    }
                    else
                    {
                        input.AddCompany("DefaultCompany", connection);
                        m_DefaultCompanyId = query.GetCompany(QueryReportData.CompanyColumns.CompanyName, "DefaultCompany", ops)[0].CompanyId;
                        input.AddFleet(m_DefaultCompanyId, "DefaultFleet", "", connection);
                        m_DefaultFleetId = query.GetFleet(QueryReportData.FleetColumns.FleetName, "DefaultFleet")[0].FleetId;
                        input.AddSubFleet(m_DefaultFleetId, "DefaultSubFleet", "", connection);
                        m_DefaultSubFleetId = query.GetSubFleet(QueryReportData.SubFleetColumns.SubfleetName, "DefaultSubFleet")[0].SubFleetId;
                    }
                }
                else
                {
                    // Existing rows are only looked up, never duplicated; if several rows share a
                    // default name, the first returned one supplies the id.
                    m_DefaultCompanyId = query.GetCompany(QueryReportData.CompanyColumns.CompanyName, "DefaultCompany")[0].CompanyId;
                    m_DefaultFleetId = query.GetFleet(QueryReportData.FleetColumns.FleetName, "DefaultFleet")[0].FleetId;
                    m_DefaultSubFleetId = query.GetSubFleet(QueryReportData.SubFleetColumns.SubfleetName, "DefaultSubFleet")[0].SubFleetId;
                }

                // Same sequence as above against the road-relay helpers; the road-relay query is
                // still given the standard column enums.
                QueryRoadRelayReportData queryRR = new QueryRoadRelayReportData(ops);
                ReportRoadRelayDataInput inputRR = new ReportRoadRelayDataInput();
                if (queryRR.GetCompany(QueryReportData.CompanyColumns.CompanyName, @"DefaultCompany", ops).Count == 0)
                {
                    if (ops.ConnectionString == Properties.Settings.Default.ReportDatabaseConnectionString)
                    {
                        inputRR.AddCompany(@"DefaultCompany");
                        m_DefaultRoadRelayCompanyId = queryRR.GetCompany(QueryReportData.CompanyColumns.CompanyName, "DefaultCompany")[0].CompanyId;
                        inputRR.AddFleet(DefaultRoadRelayCompanyId, @"DefaultFleet", @"");
                        m_DefaultRoadRelayFleetId = queryRR.GetFleet(QueryReportData.FleetColumns.FleetName, "DefaultFleet")[0].FleetId;
                        inputRR.AddSubFleet(DefaultRoadRelayFleetId, @"DefaultSubFleet", "");
                        m_DefaultRoadRelaySubFleetId = queryRR.GetSubFleet(QueryReportData.SubFleetColumns.SubfleetName, "DefaultSubFleet")[0].SubFleetId;
                    }
                    else
                    {
                        inputRR.AddCompany("DefaultCompany", connection);
                        m_DefaultRoadRelayCompanyId = queryRR.GetCompany(QueryReportData.CompanyColumns.CompanyName, "DefaultCompany", ops)[0].CompanyId;
                        inputRR.AddFleet(DefaultRoadRelayCompanyId, "DefaultFleet", "", connection);
                        m_DefaultRoadRelayFleetId = queryRR.GetFleet(QueryReportData.FleetColumns.FleetName, "DefaultFleet")[0].FleetId;
                        inputRR.AddSubFleet(DefaultRoadRelayFleetId, "DefaultSubFleet", "", connection);
                        m_DefaultRoadRelaySubFleetId = queryRR.GetSubFleet(QueryReportData.SubFleetColumns.SubfleetName, "DefaultSubFleet")[0].SubFleetId;
                    }
                }
                else
                {
                    m_DefaultRoadRelayCompanyId = queryRR.GetCompany(QueryReportData.CompanyColumns.CompanyName, "DefaultCompany")[0].CompanyId;
                    m_DefaultRoadRelayFleetId = queryRR.GetFleet(QueryReportData.FleetColumns.FleetName, "DefaultFleet")[0].FleetId;
                    m_DefaultRoadRelaySubFleetId = queryRR.GetSubFleet(QueryReportData.SubFleetColumns.SubfleetName, "DefaultSubFleet")[0].SubFleetId;
                }
                // True only after both the standard and the road-relay ids have been set.
                return true;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportManager.cs: AddDefaultDataToReportDatabase caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            // Reached only through the catch; ids set before the failure keep their new values.
            return false;
        }

        /// <summary>
        /// These ids are cached copies and read 0 until AddDefaultDataToReportDatabase has
        /// succeeded at least once.
        /// </summary>
        public static int DefaultCompanyId
        {
            get { return m_DefaultCompanyId; }
        }

        public static int DefaultFleetId
        {
            get { return m_DefaultFleetId; }
        }

        public static int DefaultSubFleetId
        {
            get { return m_DefaultSubFleetId; }
        }

        public static int DefaultRoadRelayCompanyId
        {
            get { return m_DefaultRoadRelayCompanyId; }
        }

        public static int DefaultRoadRelayFleetId
        {
            get { return m_DefaultRoadRelayFleetId; }
        }

        public static int DefaultRoadRelaySubFleetId
        {
            get { return m_DefaultRoadRelaySubFleetId; }
        }

        /// <summary>
        /// Null before Init; the same connection object every query and remove helper uses.
        /// </summary>
        internal SqlCeConnection DatabaseConnection
        {
            get { return m_Connection; }
        }

        internal SqlCeConnection ProgramDatabaseConnection
        {            
            get { return m_ProgramDBConnection; }
        }

        /// <summary>
        /// Setting the flag reinitialises the whole manager so the report connection is opened with
        /// the connection string for the new mode.
        /// </summary>
        public bool DemoMode
        {
            get { return this.m_DemoMode; }
            set
            {
                this.m_DemoMode = value;
                // An empty path keeps the current folder, while Init reopens the connection,
                // rebuilds every helper, reseeds the defaults and takes a backup.
                Instance.Init(string.Empty);
                // Runs after Init has already rebuilt the connection, so the query and remove
                // helpers end up on the connection opened by this call.
                CreateDatabaseClasses();
            }
        }
        /// <summary>
        /// Fills objVehicle with fixed demo values the first time its VehicleId is below 1, picked
        /// by the current market and engine-manufacturer settings of EcmManager, and returns the
        /// same object each time.
        /// </summary>
        public Vehicle DemoVehicle
        {
            get
            {
                // Reading this before objVehicle has been assigned throws NullReferenceException;
                // later reads skip the block once a positive id is set.
                if (objVehicle.VehicleId < 1)
                {
                    objVehicle.SubFleetId = 1;
                    objVehicle.CalibrationVersion = "6.16.0.5";

                    // Mexico and any unlisted market get the same id 6 values; only the Latin
                    // America market looks at the engine manufacturer.
                    switch (EcmManager.Instance.MarketSetting)
                    {
                        case MarketingSetting.Latin_America:
                            if (EcmManager.Instance.EngineManufacturerSetting == EngineManufacturerSetting.LORVATRO)
                            {
                                objVehicle.CalibrationVersion = "6.16.0.5";
                                objVehicle.VehicleId = 7;
                                objVehicle.VehicleName = "CM2880";
                                objVehicle.EngineSerialNumber = "77777777";
                                objVehicle.EngineModel = "ISD NS 5";
                                break;
                            }

                            if (EcmManager.Instance.EngineManufacturerSetting == EngineManufacturerSetting.Torlalor_USA)
                            {
                                objVehicle.CalibrationVersion = "6.16.0.5";
                                objVehicle.VehicleId = 8;
                                objVehicle.VehicleName = "CM2220";
                                objVehicle.EngineSerialNumber = "88888888";
                                objVehicle.EngineModel = "ISF2.8 CM2220 IAN";
                                break;
                            }

                            // Reached when neither manufacturer test matched; only the subfleet
                            // and calibration are set, VehicleId stays below 1, and the next read
                            // runs this block again.
                            break;

                        // Identical assignments to the default case below.
                        case MarketingSetting.Mexico:
                            objVehicle.VehicleId = 6;
                            objVehicle.VehicleName = "CM2250";
                            objVehicle.EngineSerialNumber = "55555555";
                            objVehicle.EngineModel = "ISX 2010";
                            break;

                        default:
                            objVehicle.VehicleId = 6;
                            objVehicle.VehicleName = "CM2250";
                            objVehicle.EngineSerialNumber = "55555555";
                            objVehicle.EngineModel = "ISX 2010";
                            break;
                    }
                }
                return objVehicle;
            }
        }

        /// <summary>
        /// Road-relay demo vehicle, filled once with id 6 whatever the market; unlike DemoVehicle
        /// it does not set SubFleetId.
        /// </summary>
        public Vehicle DemoVehicleRR
        {
            get
            {
                // Requires objVehicleRR to be assigned beforehand, as DemoVehicle does for
                // objVehicle.
                if (objVehicleRR.VehicleId < 1)
                {
                    objVehicleRR.VehicleId = 6;
                    objVehicleRR.VehicleName = "RR5";
                    objVehicleRR.EngineSerialNumber = "55555555";
                    objVehicleRR.EngineModel = "ISX 2010";
                    objVehicleRR.CalibrationVersion = "6.16.0.5";
                }
                return objVehicleRR;
            }
        }
        
        internal string VersionNumber
        {
            get { return m_VersionNumber; }
        }

        /// <summary>
        /// The helper properties hand out the objects made by Init and CreateDatabaseClasses; a
        /// caller that keeps one sees no replacement after a later Init.
        /// </summary>
        public ReportDataInput Input
        {
            get { return m_Input; }
        }

        public ReportRoadRelayDataInput RoadRelayInput
        {
            get { return m_RoadRelayInput; }
        }

        public QueryRoadRelayReportData QueryRoadRelay
        {
            get { return m_QueryRoadRelay; }
        }

        public QueryReportData Query
        {
            get { return m_Query; }
        }

        public ReportDataRemove Remove
        {
            get { return m_Remove; }
        }

        public ReportRoadRelayDataRemove RemoveRoadRelay
        {
            get { return m_RemoveRoadRelay; }
        }

        public DatabaseUtilities Utilities
        {
            get { return m_Utilities; }
        }

        public ConfigureTripGroups ConfigureTripData
        {
            get { return m_ConfigureTripGroup; }
        }

        public ConfigureTripTemplates ConfigureTripTemplates
        {
            get { return m_ConfigureTripTemplates; }
        }

        /// <summary>
        /// The two unit flags are kept opposite by both setters; before either setter runs, both
        /// read false.
        /// </summary>
        private bool m_DisplayMetricUnits;
        public bool DisplayMetricUnits
        {
            get { return m_DisplayMetricUnits; }
            set
            {
                m_DisplayMetricUnits = value;
                m_DisplayEnglishUnits = !value;
            }
        }

        /// <summary>
        /// Setting English units true sets metric false and the reverse, so the last setter called
        /// wins.
        /// </summary>
        private bool m_DisplayEnglishUnits;
        public bool DisplayEnglishUnits
        {
            get { return m_DisplayEnglishUnits; }
            set
            {
                m_DisplayEnglishUnits = value;
                m_DisplayMetricUnits = !value;
            }
        }

        /// <summary>
        /// Returns the field arrays themselves, not copies.
        /// </summary>
        public SystemName[] TripParameterList
        {
            get { return m_TripParameterList; }
        }

        public SystemName[] CalculatedTripParameterList
        {
            get { return m_CalculatedTripParameterList; }
        }

        public SystemName[] CalculatedRRTripParameterList
        {
            get { return m_CalculatedRRTripParameterList; }
        }

        /// <summary>
        /// Written by both dictionary getters below, so it holds whichever dictionary was built
        /// last.
        /// </summary>
        private Dictionary<SystemName, SystemName[]> m_CalculatedTripParameterWithActualParametersUsed;

        /// <summary>
        /// Maps each calculated parameter to the measured parameters it is derived from, as 27
        /// entries. A new dictionary is built on every read, so callers may change it freely, but
        /// Add throws ArgumentException if a key is ever listed twice.
        /// </summary>
        public Dictionary<SystemName, SystemName[]> CalculatedTripParameterWithActualParametersUsed
        {
            get
            {
                // Rebuilt each time rather than cached, so every read returns a fresh dictionary
                // with the same contents.
                m_CalculatedTripParameterWithActualParametersUsed = new Dictionary<SystemName, SystemName[]>();
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.DsrpStrgShftSlopeAlgCalc,
                    new SystemName[] { SystemName.CntVsgSwtAutoFanDelay, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripWaterInFuelPcnd,
                    new SystemName[] { SystemName.MaxAverageRegenectedPt2, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripKeySwitchCranks_SoftRules,
                    new SystemName[] { SystemName.CntVsgSwtEfanDelay, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripTestMode,
                    new SystemName[] { SystemName.CntSppSwtResume, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripCurrentGear,
                    new SystemName[] { SystemName.CntSppSwtHold, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripEcuSpeedCal,
                    new SystemName[] { SystemName.CntOnSwitch, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.DsrpStrgShftInterceptAlgCalc,
                    new SystemName[] { SystemName.CntHighVehicleSpeedActive, SystemName.MaxAftrTrmtRegenAvgLngTemp1 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripEngTimePrntGovMax,
                    new SystemName[] { SystemName.MinEngTimePrnGovMax, SystemName.MaxAftrTrmtRegenAvgLngTemp1 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripActualGear,
                    new SystemName[] { SystemName.CntSppSwtAccelerate, SystemName.CntBrakeActive });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripTripCrzCntrlHld,
                    new SystemName[] { SystemName.CntCrzCntrlOnDeactSwitch, SystemName.CntBrakeActive });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripTripCntrlDbdEnhAbs,
                    new SystemName[] { SystemName.MaxEngAccelPrnGovMaxCount, SystemName.MaxAftrTrmtRegenAvgLngTemp1 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegAvgFuelEcoNum,
                    new SystemName[] { SystemName.AvgFanRpmTripId });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegAvgLvlOneFuelEcoNum,
                    new SystemName[] { SystemName.CntDerateHostWarnKey2, SystemName.MaxAftrTrmtRegenAvgLngTemp1 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegAvgTrSchNumr,
                    new SystemName[] { SystemName.CntDerateHostWarnKey2, SystemName.CntDerateTorqueVal, SystemName.CntBrakeActive });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegAvgTrStNum,
                    new SystemName[] { SystemName.CntOnSwitch, SystemName.CntBrakeActive });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegMaxFuelEcoNum,
                    new SystemName[] { SystemName.CntVsgSwtAutoFanDelay, SystemName.MinFuelEconomyTripIdCalc });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegMinFuelEcoNum,
                    new SystemName[] { SystemName.CntDerateHostWarnKey1, SystemName.MaxFuelEconomyTripIdCalc });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegNumrSamples,
                    new SystemName[] { SystemName.MaxAverageRegenectedPt2, SystemName.AverageInstantFuelEconomy });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegNumrSchSamples,
                    new SystemName[] { SystemName.MinIntakeManifold1Temp, SystemName.MinEngTimePrnGovMax });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripSpdCalibFctrExt,
                    new SystemName[] { SystemName.MaxIntakeManifold1Temp, SystemName.MaxEngAccelPrnGovMaxCount });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegNumrStSamples,
                    new SystemName[] { SystemName.CntVsgSwtEfanDelay, SystemName.AvgIntakeManifold1Temp });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.DsrpVehicleWheelBaseCalc,
                    new SystemName[] { SystemName.CntDerateHostWarnKey2, SystemName.MinAmbientAirTempMetric });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripMachineSecSysStActive,
                    new SystemName[] { SystemName.CntOnSwitch, SystemName.MaxAmbientAirTempMetric });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripAlarmSwStActive,
                    new SystemName[] { SystemName.CntSppSwtResume, SystemName.AvgAmbientAirTempMetric });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripIntrlckStActive,
                    new SystemName[] { SystemName.CntSppSwtHold, SystemName.MinAftrTrmtRegenAvgLngTemp });
                // This entry and the next list their own key among their inputs.
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripSppSwtAcc,
                    new SystemName[] { SystemName.CalcTripSppSwtAcc, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.MinVegCurrentGear,
                    new SystemName[] { SystemName.MinVegCurrentGear, SystemName.CntDerateHostWarnKey2 });
                return m_CalculatedTripParameterWithActualParametersUsed;
            }
        }

        /// <summary>
        /// Same 27 keys as the standard map, but ten inputs are replaced by gas counterparts, each
        /// exactly the replacement given by EngineToGasTripParameterMappingList. A change to one of
        /// these two maps usually needs the matching change in the other.
        /// </summary>
        public Dictionary<SystemName, SystemName[]> CalculatedTripParameterWithActualParametersUsedForGasEngines
        {
            get
            {
                m_CalculatedTripParameterWithActualParametersUsed = new Dictionary<SystemName, SystemName[]>();
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.DsrpStrgShftSlopeAlgCalc,
                    new SystemName[] { SystemName.CntVsgSwtAutoFanDelay, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripWaterInFuelPcnd,
                    new SystemName[] { SystemName.MaxAverageRegenectedPt2, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripKeySwitchCranks_SoftRules,
                    new SystemName[] { SystemName.CntVsgSwtEfanDelay, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripTestMode,
                    new SystemName[] { SystemName.CntSppSwtResume, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripCurrentGear,
                    new SystemName[] { SystemName.CntSppSwtHold, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripEcuSpeedCal,
                    new SystemName[] { SystemName.CntOnSwitch, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.DsrpStrgShftInterceptAlgCalc,
                    new SystemName[] { SystemName.CntHighVehicleSpeedActive, SystemName.MaxAftrTrmtRegenAvgLngTemp1 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripEngTimePrntGovMax,
                    new SystemName[] { SystemName.MinEngTimePrnGovMax, SystemName.MaxAftrTrmtRegenAvgLngTemp1 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripActualGear,
                    new SystemName[] { SystemName.CntSppSwtAccelerate, SystemName.CntBrakeActive });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripTripCrzCntrlHld,
                    new SystemName[] { SystemName.CntCrzCntrlOnDeactSwitch, SystemName.CntBrakeActive });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripTripCntrlDbdEnhAbs,
                    new SystemName[] { SystemName.MaxEngAccelPrnGovMaxCount, SystemName.MaxAftrTrmtRegenAvgLngTemp1 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegAvgFuelEcoNum,
                    new SystemName[] { SystemName.AvgFanRpmTripId });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegAvgLvlOneFuelEcoNum,
                    new SystemName[] { SystemName.CntDerateHostWarnKey2, SystemName.MaxAftrTrmtRegenAvgLngTemp1 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegAvgTrSchNumr,
                    new SystemName[] { SystemName.CntDerateHostWarnKey2, SystemName.CntDerateTorqueVal, SystemName.CntBrakeActive });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegAvgTrStNum,
                    new SystemName[] { SystemName.CntOnSwitch, SystemName.CntBrakeActive });
                // Example of the swap: the standard map uses MinFuelEconomyTripIdCalc here, and
                // the mapping list turns that into GASMINENGFUELEFF.
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegMaxFuelEcoNum,
                    new SystemName[] { SystemName.CntVsgSwtAutoFanDelay, SystemName.GASMINENGFUELEFF });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegMinFuelEcoNum,
                    new SystemName[] { SystemName.CntDerateHostWarnKey1, SystemName.GASMAXENGFUELEFF });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegNumrSamples,
                    new SystemName[] { SystemName.MaxAverageRegenectedPt2, SystemName.GASAVGENGFUELEFF });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegNumrSchSamples,
                    new SystemName[] { SystemName.GASMINMANTEMP, SystemName.MinEngTimePrnGovMax });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripSpdCalibFctrExt,
                    new SystemName[] { SystemName.GASMAXMANTEMP, SystemName.MaxEngAccelPrnGovMaxCount });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripVegNumrStSamples,
                    new SystemName[] { SystemName.CntVsgSwtEfanDelay, SystemName.GASAVGMANTEMP });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.DsrpVehicleWheelBaseCalc,
                    new SystemName[] { SystemName.CntDerateHostWarnKey2, SystemName.GASMINAIRTEMP });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripMachineSecSysStActive,
                    new SystemName[] { SystemName.CntOnSwitch, SystemName.GASMAXAIRTEMP });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripAlarmSwStActive,
                    new SystemName[] { SystemName.CntSppSwtResume, SystemName.GASAVGAIRTEMP });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripIntrlckStActive,
                    new SystemName[] { SystemName.CntSppSwtHold, SystemName.GASMINAFTRTRMTTEMP });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.CalcTripSppSwtAcc,
                    new SystemName[] { SystemName.CalcTripSppSwtAcc, SystemName.CntDerateHostWarnKey2 });
                m_CalculatedTripParameterWithActualParametersUsed.Add(SystemName.MinVegCurrentGear,
                    new SystemName[] { SystemName.MinVegCurrentGear, SystemName.CntDerateHostWarnKey2 });
                return m_CalculatedTripParameterWithActualParametersUsed;
            }
        }


        /// <summary>
        /// Written only by the getter below; each read replaces it with a newly built dictionary.
        /// </summary>
        private Dictionary<SystemName, SystemName> m_EngineToGasTripParametersMappingList;

        /// <summary>
        /// Ten one-to-one pairs from a standard trip parameter to its gas-engine equivalent, built
        /// fresh on each read; they match the substitutions in the gas variant of the
        /// calculated-parameter map.
        /// </summary>
        public Dictionary<SystemName, SystemName> EngineToGasTripParameterMappingList
        {
            get
            {
                m_EngineToGasTripParametersMappingList = new Dictionary<SystemName, SystemName>();
                m_EngineToGasTripParametersMappingList.Add(SystemName.MinFuelEconomyTripIdCalc, SystemName.GASMINENGFUELEFF);
                m_EngineToGasTripParametersMappingList.Add(SystemName.MaxFuelEconomyTripIdCalc, SystemName.GASMAXENGFUELEFF);
                m_EngineToGasTripParametersMappingList.Add(SystemName.AverageInstantFuelEconomy, SystemName.GASAVGENGFUELEFF);
                m_EngineToGasTripParametersMappingList.Add(SystemName.MinIntakeManifold1Temp, SystemName.GASMINMANTEMP);
                m_EngineToGasTripParametersMappingList.Add(SystemName.MaxIntakeManifold1Temp, SystemName.GASMAXMANTEMP);
                m_EngineToGasTripParametersMappingList.Add(SystemName.AvgIntakeManifold1Temp, SystemName.GASAVGMANTEMP);
                m_EngineToGasTripParametersMappingList.Add(SystemName.MinAmbientAirTempMetric, SystemName.GASMINAIRTEMP);
                m_EngineToGasTripParametersMappingList.Add(SystemName.MaxAmbientAirTempMetric, SystemName.GASMAXAIRTEMP);
                m_EngineToGasTripParametersMappingList.Add(SystemName.AvgAmbientAirTempMetric, SystemName.GASAVGAIRTEMP);
                m_EngineToGasTripParametersMappingList.Add(SystemName.MinAftrTrmtRegenAvgLngTemp, SystemName.GASMINAFTRTRMTTEMP);
                return m_EngineToGasTripParametersMappingList;
            }
        }

        #endregion  //Public Methods

        #region IDisposible methods and members
        /// <summary>
        /// Standard dispose pattern; suppressing finalization stops the destructor from running
        /// Dispose(false) later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ReportManager()
        {
            Dispose(false);
        }
        /// <summary>
        /// Closes and disposes the static report connection whether called from Dispose or the
        /// finalizer; because it is static, the singleton's helpers can no longer use it.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_Connection != null)
            {
                //End making connection to report database
                m_Connection.Close();
                m_Connection.Dispose();
            }
        }

        #endregion

        #region Extension methods from earlier versions of the Serial Service

        /// <summary>
        /// Two-step XML lookup: the fault code gives a resource id in the group for the lookup id,
        /// and that id selects a STRING element in the other document. Any miss or parse failure
        /// ends in the catch and returns null.
        /// </summary>
        private string GetFaultDescription(string faultLookUpId, int faultCode, XDocument doc, XDocument resourceDoc)
        {

            try
            {
                // FirstOrDefault yields null when no element has a matching FaultCode, and the
                // following .Element call then throws, which the catch turns into a null result.
                string tableData = resourceDoc.Element("PowerSpecFaultInfo").Elements("FaultInfoGroup_" + faultLookUpId).
                                    FirstOrDefault(x => (int?)x.Element("FaultCode") == faultCode).Element("ResourceID").Value;

                // int.Parse is evaluated inside the lambda for each STRING element; a non-numeric
                // resource id throws FormatException, which is logged.
                return doc.Descendants("PowerSpecFaultInfo").Elements("RESOURCE")
                    .Elements("STRING").FirstOrDefault(x => (int?)x.Attribute("ID") == int.Parse(tableData)).Value;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GetFaultDescription.cs: " + ex.Message);
                LoggingManager.Logger.WriteLogToFile();
            }

            return null;
        }

        /// <summary>
        /// Looks up the English description for a fault code in the program database;
        /// LoadFaultDescriptions must have opened m_ProgramDBConnection first, or the command fails
        /// and null is returned.
        /// </summary>
        private string GetFaultDescription(string faultLookUpId, int faultCode)
        {
            try
            {
                // The join links a fault code to its description through Resource_Id; the integer
                // code is concatenated into the SQL as its decimal text.
                SqlCeCommand command = new SqlCeCommand("SELECT Fault_Description.Description_EN "
                                                          + " FROM Fault_Description"
                                                          + " INNER JOIN Fault_Codes"
                                                          + " ON Fault_Codes.Resource_Id = Fault_Description.Resource_Id"
                                                          + " WHERE Fault_Codes.FaultCode_Id = " + faultCode, m_ProgramDBConnection);
                // ExecuteScalar gives the first column of the first row, or null when no row
                // matches, which the cast passes through as null.
                return (string)command.ExecuteScalar();
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From GetFaultDescription.cs: " + ex.Message);
                LoggingManager.Logger.WriteLogToFile();
            }

            return null;
        }

        /// <summary>
        /// Fills in Description for every active and inactive fault of the given data. A new
        /// program-database connection is opened, replacing any earlier one, and it stays open
        /// afterwards.
        /// </summary>
        internal void LoadFaultDescriptions(BinaryFaultData bfd)
        {
            try
            {
                // Prepare the faults
                if (m_ProgramDBConnection != null)
                    m_ProgramDBConnection.Dispose();
                // Always built from the ReportDatabaseInDemoMode setting with the data folder,
                // whatever DemoMode is currently set to.
                m_ProgramDBConnection = new SqlCeConnection(string.Format(Properties.Settings.Default.ReportDatabaseInDemoMode, m_PowerSpecDataPath + @"\"));
                m_ProgramDBConnection.Open();
                // Only entries whose Count is above 0 are looked up; the rest get the fixed text
                // below.
                for (int i = 0; i < bfd.ActiveFaults.Count; i++)
                {
                    FaultData fd = bfd.ActiveFaults.ElementAt(i);
                    // The fault lookup id is passed along, but the SQL overload selects by fault
                    // code alone.
                    if (fd.Count > 0)    // ageing
                    {
                        fd.Description = GetFaultDescription(bfd.DeviceInformation.FaultLookupId, fd.TorlalorFaultCode);
                    }
                    else
                    {
                        fd.Description = "Unknown description";
                    }

                    // Removing and re-inserting at the same index writes the changed item back in
                    // place and keeps list order; this also makes the change stick if FaultData is
                    // a value type.
                    bfd.ActiveFaults.RemoveAt(i);
                    bfd.ActiveFaults.Insert(i, fd);
                }

                for (int i = 0; i < bfd.InActiveFaults.Count; i++)
                {
                    FaultData fd = bfd.InActiveFaults.ElementAt(i);
                    if (fd.Count > 0)    // ageing
                    {
                        fd.Description = GetFaultDescription(bfd.DeviceInformation.FaultLookupId, fd.TorlalorFaultCode);
                    }
                    else
                    {
                        fd.Description = "Unknown description";
                    }

                    bfd.InActiveFaults.RemoveAt(i);
                    bfd.InActiveFaults.Insert(i, fd);
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From LoadFaultDescriptions.cs: " + ex.Message);
                LoggingManager.Logger.WriteLogToFile();
            }
        }
        #endregion

        #region Resource Handling

        /// <summary>
        /// Created on first read and reused; the lazy creation is not locked.
        /// </summary>
        private System.Resources.ResourceManager m_ResourceManager;
        public System.Resources.ResourceManager ResourceFile
        {
            get
            {
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new System.Resources.ResourceManager("Torlalor.LorvoRix.ReportManager.ReportResources", System.Reflection.Assembly.GetExecutingAssembly());
                }
                return m_ResourceManager;
            }
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Turns a count of seconds into h:m:s text with no zero padding. Example: 3725 gives hours
        /// 1, remainder 125 gives minutes 2 and seconds 5, so "1:2:5". Values Convert.ToInt32
        /// cannot take, such as NaN or numbers beyond the int range, end in the error string.
        /// </summary>
        public static string GetFormattedTimeString(double time)
        {
            double timeDouble = Convert.ToDouble(time, CultureInfo.InvariantCulture);   // variable for processing

            double hours;
            double minutes;
            double seconds;
            String timeString = string.Empty;

            try
            {
                // Truncate drops the fraction from hours and minutes, while seconds keep their
                // fraction until Convert.ToInt32 rounds to the nearest whole number, e.g. 61.4
                // gives 1.4 and then 1.
                hours = Math.Truncate(timeDouble / 3600);
                minutes = Math.Truncate((timeDouble % 3600) / 60);
                seconds = (timeDouble % 3600) % 60;
                // Each part is written with plain ToString, so 3605 seconds prints as "1:0:5", not
                // "01:00:05".
                timeString = Convert.ToInt32(hours).ToString()
                        + ":" + Convert.ToInt32(minutes).ToString()
                        + ":" + Convert.ToInt32(seconds).ToString();
                TimeSpan ts = new TimeSpan(Convert.ToInt32(hours), Convert.ToInt32(minutes), Convert.ToInt32(seconds));
            }
            catch (Exception)
            {
                // Any exception in the split, the conversions or the TimeSpan construction yields
                // this fixed text instead of propagating.
                timeString = "00:00:00 ERROR";
            }

            return timeString;
        }

        //To get the GPS as String values
        internal void ConvertDegreeToGPS(double latDegree, double longDegree, out string latVal, out string longVal)
        {
            // Formats signed decimal degrees as hemisphere letter, whole degrees, whole minutes,
            // then rounded seconds after a dot. Example: 12.5125 gives 12, 0.5125×60 = 30.75 so 30
            // minutes, 0.75×60 = 45 seconds, so "N 12° 30.45\"". Errors are logged and rethrown,
            // not swallowed.
            latVal = string.Empty;
            longVal = string.Empty;
            try
            {
                // The sign is dropped here and restored below as a hemisphere letter.
                double latDegreeVal = Math.Abs(latDegree);
                double latHour = Math.Truncate(latDegreeVal);
                double latMint = Math.Truncate((latDegreeVal - latHour) * 60);
                double latSec = Math.Round((((latDegreeVal - latHour) * 60 - latMint) * 60), 0);
                if (latSec >= 60)  //In some cases it was going beyond 59 because of double calculation.so,resetting to 59
                    latSec = 59;
                // Seconds are appended without padding, so 5 seconds prints as "30.5" after 30
                // minutes.
                latVal = latHour.ToString() + "° " + latMint.ToString() + "." + latSec.ToString() + "\"";

                double longDegreeVal = Math.Abs(longDegree);
                double longHour = Math.Truncate(longDegreeVal);
                double longMint = Math.Truncate((longDegreeVal - longHour) * 60);
                double longSec = Math.Round((((longDegreeVal - longHour) * 60 - longMint) * 60), 0);
                if (longSec >= 60) //In some cases it was going beyond 59 because of double calculation.so,resetting to 59
                    longSec = 59;
                longVal = longHour.ToString() + "° " + longMint.ToString() + "." + longSec.ToString() + "\"";


                // Zero counts as north and as east; only negative values become S or W.
                if (latDegree >= 0)
                    latVal = "N " + latVal;
                else
                    latVal = "S " + latVal;
                if (longDegree >= 0)
                    longVal = "E " + longVal;
                else
                    longVal = "W " + longVal;

            }
            catch (Exception exGPS)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "ReportManager-ConvertDegreeToGPS failed." + exGPS.Message + exGPS.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                // Rethrows after logging, so callers must handle failures, unlike the other
                // helpers here that return a fallback.
                throw;
            }
        }

        /// <summary>
        /// Wraps a date in the ODBC timestamp escape form {ts 'yyyy-MM-dd HH:mm:ss'}, with a
        /// 24-hour clock and invariant culture, so the text does not depend on the machine's
        /// regional settings.
        /// </summary>
        internal StringBuilder GetInvarientCultureDate(DateTime? date)
        {
            // The date must have a value; casting a null DateTime? throws
            // InvalidOperationException, which is not caught here.
            DateTime dateVal = (DateTime)date;
            StringBuilder strDate = new StringBuilder();
            // Milliseconds are not part of the format, so any sub-second part is dropped from the
            // result.
            strDate.Append("{ts '");
            strDate.Append(dateVal.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            strDate.Append("'}");
            return strDate;
        }
        #endregion
    }
}
