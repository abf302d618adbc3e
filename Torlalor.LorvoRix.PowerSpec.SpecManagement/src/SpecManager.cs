/*
 * Keeps the program-wide spec session in one shared SpecManager. It holds three SQL Server Compact
 * connections, the engine and road-relay spec managers, and settings such as market, tool name,
 * spec version, language and mode flags. The first access to Instance builds the object under a
 * mutex, and its constructor registers the binary serialization surrogates with
 * TypeSurrogateSelector. That must happen before those types are serialized through the selector.
 * Init must then be called with the data folder to create the sub-managers and open the
 * connections; until then, those properties return null. The surrogates read MarketSetting,
 * ToolName and SpecVersion from here while deserializing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;


using System.Data.SqlServerCe;
using System.Data;
using System.Resources;
using System.Reflection;

using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This class manages the spec databases and the settings of the current spec session.
    /// </summary>
    /// <remarks> This class is Singleton so only one instance of SpecManager exists at a time.</remarks>
    public sealed class SpecManager : IDisposable
    {
        #region Private Methods
        /// <summary>
        /// Volatile, so a thread that sees a non-null reference in the unlocked check in Instance
        /// also sees a fully constructed object.
        /// </summary>
        private static volatile SpecManager m_UniqueInstance;
        /// <summary>
        /// Both sub-managers stay null until Init runs.
        /// </summary>
        private EngineSpecManager m_EngineSpecManager = null;
        private RoadRelaySpecManager m_RoadRelaySpecManager = null;

        /// <summary>
        /// Opened by Init and handed out directly by the connection properties, so every caller
        /// shares the same open connection.
        /// </summary>
        private SqlCeConnection m_Connection_User_Data;
        private SqlCeConnection m_Connection_Program_Data;
        SqlCeConnection m_EcmConfigConnection;
        /// <summary>
        /// Created on the first call to GetDisplayNameFromSystemName; it is static, so it is shared
        /// across the process rather than tied to the instance.
        /// </summary>
        static private ResourceManager m_SystemTextManager;
        private bool m_DisplayEnglishUnits;
        /// <summary>
        /// Static, so the path set by Init or by the PowerSpecDataPath setter can be read before
        /// any instance exists.
        /// </summary>
        private static string m_PowerSpecDataPath;
        private bool m_DemoMode = false;
        private string m_selectedEngineSpecDatabase;
        private bool m_IsDrivelineConfiguration = false;

        private string m_SelectedGearingSpecDatabase;
        private MarketingSetting m_MarketSetting;
        private string m_SpecVersion;
        private Languages m_Language;
        /// <summary>
        /// When the market is East_Asia, SpecInfoDataSurrogate checks whether this contains "C-Dr"
        /// to choose the 6.0 layout.
        /// </summary>
        private string m_ToolName;
        private EngineManufacturerSetting m_EngineManufacturerSetting;

        /// <summary>
        /// Property to identify Smart Torque Calibration for SJR/SVK
        /// </summary>
        private bool m_IsSmartTorqueCal = false;

        /// <summary>
        /// Property to identify that spec file is descriptive Email spec
        /// </summary>
        private bool m_IsFromDEE = false;

        private bool m_IsFromReport = false;

        private bool m_IsFromEdit = false;

        /// <summary>
        /// Contructs a static instance of the SpecManager.
        /// </summary>
        private SpecManager()
        {
            // Registers the surrogates for the types serialized in FeatureSpec.cs: Profile,
            // SpecInformation, List<Profile>, TemplateStructure and List<TemplateStructure>. The
            // private constructor is called only from Instance, so this runs once per process.
            TypeSurrogateSelector.Instance.Register(new ProfileDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new SpecInfoDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new GenericCollectionSerializationSurrogate<Profile>(typeof(List<Profile>)));
            TypeSurrogateSelector.Instance.Register(new ParameterDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new GenericCollectionSerializationSurrogate<TemplateStructure>(typeof(List<TemplateStructure>)));

            //Registering Gearing Spec file serializing components
            TypeSurrogateSelector.Instance.Register(new GearingProfileDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new GearingSpecInfoDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new GenericCollectionSerializationSurrogate<Profile>(typeof(List<Profile>)));
            TypeSurrogateSelector.Instance.Register(new GearingDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new RoadRelaySpecInfoDataSurrogate(), 42);

            // The US, China and Brazil gearing models stored by GearingSpecManager.
            TypeSurrogateSelector.Instance.Register(new BrazilApplicationModelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilBrazilApplicationModelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilCabStyleDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilGearingAxelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilGearingAxleModelStructDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilGearingProfileModelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilGearingTireDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilGearingTireModelStructDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilGearingTransmissionDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilGearingTransmissionModelStructDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilListItemDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilRoadSurfaceDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilTopographyDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new BrazilUserGaugeDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaApplicationModelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaCabStyleDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaChinaApplicationModelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaChinaListItemDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaGearingAxelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaGearingAxleModelStructDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaGearingTireDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaGearingTireModelStructDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaGearingTransmissionDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaGearingTransmissionModelStructDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaRoadSurfaceDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaTopographyDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new ChinaUserGaugeDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new GearingProfileModelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USApplicationDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USApplicationModelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USCabStyleDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USDriveLinesDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USEmissionDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USEnginesDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USGearingAxelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USGearingAxleModelStructDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USGearingProfileModelDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USGearingTireDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USGearingTireModelStructDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USGearingTransmissionDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USGearingTransmissionModelStructDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USRoadSurfaceDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USSleeperDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USTrailerDataSurrogate());
            TypeSurrogateSelector.Instance.Register(new USUserGaugeDataSurrogate());


        }

        /// <summary>
        /// Initializes the SpecManager.
        /// </summary>
        /// <param name="appDataPath">Specify to add a search path to the db.</param>      
        public void Init(string appDataPath)
        {
            // Stored in the static field, so PowerSpecDataPath reports this path after Init.
            m_PowerSpecDataPath = appDataPath;

            // Create the spec managers.
            m_EngineSpecManager = new EngineSpecManager();
            // The two sub-managers are created before any connection is opened, so they exist even
            // if one of the Open calls below throws.
            m_RoadRelaySpecManager = new RoadRelaySpecManager();

            //  Get the user data database.
            m_User_Data_ConnectionString = string.Format(global::Torlalor.LorvoRix.PowerSpec.SpecManagement.Properties.Settings.Default.User_Data_DatabaseConnectionString, appDataPath + "\\");
            // string.Format fills the setting's {0} placeholder with appDataPath plus a trailing
            // backslash, so appDataPath is expected without one.
            m_Connection_User_Data = new SqlCeConnection(m_User_Data_ConnectionString);
            // The connections are opened one after another, so a failure here leaves the
            // Program_Data and ECM configuration connections unset.
            m_Connection_User_Data.Open();

            // Get the Program databse.
            m_Program_Data_ConnectionString = string.Format(global::Torlalor.LorvoRix.PowerSpec.SpecManagement.Properties.Settings.Default.Program_Data_DatabaseConnectionString, appDataPath + "\\");
            m_Connection_Program_Data = new SqlCeConnection(m_Program_Data_ConnectionString);
            m_Connection_Program_Data.Open();

            // Get the ECM Configuation Database.
            m_EcmConfig_ConnectionString = string.Format(global::Torlalor.LorvoRix.PowerSpec.SpecManagement.Properties.Settings.Default.EcmConfig_DatabaseConnectionString, appDataPath + "\\");
            m_EcmConfigConnection = new SqlCeConnection(m_EcmConfig_ConnectionString);
            m_EcmConfigConnection.Open();


        }

        /// <summary>
        /// Ensures a singleton instance of the spec manager.
        /// </summary>
        public static SpecManager Instance
        {
            // Double-checked locking: the first null test skips the mutex once the instance
            // exists. The second test, inside the lock, stops two threads that both saw null from
            // each constructing an instance.
            get
            {
                if (m_UniqueInstance == null)
                {
                    // WaitOne without a timeout blocks until the mutex is acquired; an unnamed
                    // Mutex is local to this process.
                    if (m_InstanceMutex.WaitOne())
                    {
                        try
                        {
                            if (m_UniqueInstance == null)
                            {
                                m_UniqueInstance = new SpecManager();
                            }
                        }
                        finally
                        {
                            // Released in finally, so an exception from the constructor does not
                            // leave the mutex held and block later callers.
                            m_InstanceMutex.ReleaseMutex();
                        }
                    }
                }
                return m_UniqueInstance;
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// An instance to the spec manager to manage specs.
        /// </summary>
        public ISpecManager EngineSpecManager
        {
            // Exposed through the ISpecManager interface; returns null before Init.
            get
            {
                return m_EngineSpecManager;
            }
        }

        public RoadRelaySpecManager RoadRelaySpecManager
        {
            get
            {
                return m_RoadRelaySpecManager;
            }

        }

        /// <summary>
        /// Gets the active connection to the compact sql database.
        /// </summary>
        public SqlCeConnection DatabaseConnection_User_Data
        {
            // Null before Init. The returned connection is shared, so closing or disposing it
            // affects every other user of SpecManager.
            get
            {
                return m_Connection_User_Data;
            }
        }


        /// <summary>
        /// Gets the active connection to the compact sql database.
        /// </summary>
        public SqlCeConnection DatabaseConnection_Program_Data
        {
            get
            {
                return m_Connection_Program_Data;
            }
        }



        /// <summary>
        /// Gets the active connection to the compact sql database.
        /// </summary>
        public SqlCeConnection EcmConfigDatabaseConnection
        {
            get
            {
                return m_EcmConfigConnection;
            }
        }


        /// <summary>
        /// Flag to determine the units to use in the spec.
        /// </summary>
        public bool DisplayEnglishUnits
        {
            get { return m_DisplayEnglishUnits; }
            set { m_DisplayEnglishUnits = value; }
        }

        /// <summary>
        /// Allows the user to specify their path for the ECM and template and sqlce db's.
        /// </summary>
        public static string PowerSpecDataPath
        {
            // Static setter; Init overwrites this value with its appDataPath argument.
            set { m_PowerSpecDataPath = value; }
            get { return m_PowerSpecDataPath; }
        }

        public bool DemoMode
        {
            set { this.m_DemoMode = value; }
            get { return this.m_DemoMode; }
        }

        public string SelectedEngineSpecDatabase
        {
            get { return m_selectedEngineSpecDatabase; }
            set { m_selectedEngineSpecDatabase = value; }
        }



        public bool IsDrivelineConfiguration
        {
            get { return m_IsDrivelineConfiguration; }
            set { m_IsDrivelineConfiguration = value; }
        }

        public string SelectedGearingSpecDatabase
        {
            get { return m_SelectedGearingSpecDatabase; }
            set { m_SelectedGearingSpecDatabase = value; }
        }

        /// <summary>
        /// Marrketing Setting for spec
        /// </summary>
        public MarketingSetting MarketSetting
        {
            // SpecInfoDataSurrogate compares this with East_Asia and South_America to pick the
            // field layout when reading spec information.
            set { this.m_MarketSetting = value; }
            get { return this.m_MarketSetting; }
        }

        /// <summary>
        /// Store Spec Version
        /// </summary>
        public string SpecVersion
        {
            // Must be set before ParameterDataSurrogate.Read(r) runs, because that method parses
            // the first three characters and fails on null or on a shorter string.
            set { this.m_SpecVersion = value; }
            get { return this.m_SpecVersion; }
        }

        /// <summary>
        /// Store Langauge selection
        /// </summary>
        public Languages Langauge
        {
            set { this.m_Language = value; }
            get { return this.m_Language; }
        }


        /// <summary>
        /// Store tool name
        /// </summary>
        public string ToolName
        {
            set { this.m_ToolName = value; }
            get { return this.m_ToolName; }
        }

        /// <summary>
        /// Store Engine Manufacturer
        /// </summary>
        public EngineManufacturerSetting EngineManufacturerSetting
        {
            set { this.m_EngineManufacturerSetting = value; }
            get { return this.m_EngineManufacturerSetting; }
        }

        /// <summary>
        /// Gets current version of the application.
        /// </summary>
        public static string CurrentVersion
        {
            get
            {
                // Returns the executing assembly's four-part version text, such as 1.2.3.4.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Property to identify Smart Torque Calibration for SJR/SVK
        /// </summary>
        public bool IsSmartTorqueCal
        {
            set { this.m_IsSmartTorqueCal = value; }
            get { return this.m_IsSmartTorqueCal; }
        }

        /// <summary>
        /// Property to identify that spec file is descriptive Email spec
        /// </summary>
        public bool IsFromDEE
        {
            set { this.m_IsFromDEE = value; }
            get { return this.m_IsFromDEE; }
        }

        public bool IsFromReport
        {
            set { this.m_IsFromReport = value; }
            get { return this.m_IsFromReport; }
        }

        public bool IsFromEdit
        {
            set { this.m_IsFromEdit = value; }
            get { return this.m_IsFromEdit; }
        }

        #endregion

        #region Disposable

        string m_User_Data_ConnectionString;
        string m_Program_Data_ConnectionString;
        string m_EcmConfig_ConnectionString;



        /// <summary>
        /// Implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) releases the connection, then SuppressFinalize stops the finalizer
            // from running cleanup again.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Use C# destructor syntax for finalization code.
        /// </summary>
        ~SpecManager()
        {
            // Simply call Dispose(false).
            Dispose(false);
        }

        /// <summary>
        /// Dispose of the db connection
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Connections are managed objects, so they are touched only on the disposing path;
            // when called from the finalizer with false, they may already have been finalized.
            if (disposing)
            {
                // The null check covers Dispose being called before Init has opened this
                // connection.
                if (m_Connection_User_Data != null)
                {
                    m_Connection_User_Data.Close();
                    m_Connection_User_Data.Dispose();
                }
            }
        }
        #endregion

        #region Resources
        private static ResourceManager m_ResourceManager;
        public static ResourceManager ResourceFile
        {
            get
            {
                // Created on first access and then reused; it loads the SpecResources resources
                // embedded in this assembly.
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.SpecResources",
                                                                Assembly.GetExecutingAssembly());
                }

                return m_ResourceManager;
            }
        }

        #endregion

        /// <summary>
        /// A static field initializer, so the mutex exists before Instance first uses it.
        /// </summary>
        static private Mutex m_InstanceMutex = new Mutex();

        /// <summary>
        /// Looks up a localized display name by the enum member's name in this namespace's
        /// Resources.SystemNames resources, building the resource manager on the first call. A
        /// value with no named member makes Enum.GetName return null.
        /// </summary>
        public static string GetDisplayNameFromSystemName(SystemName systemName)
        {
            if (m_SystemTextManager == null)
            {
                m_SystemTextManager = new System.Resources.ResourceManager(typeof(SpecManager).Namespace + ".Resources.SystemNames",
                                 System.Reflection.Assembly.GetExecutingAssembly());
            }
            return ResourceFileManager.GetString(m_SystemTextManager, Enum.GetName(typeof(SystemName), systemName));
        }

        /// <summary>
        /// Creating check expiration date functionality for PS 8.9.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static bool CheckExpirationDate(DateTime startDate, DateTime endDate)
        {
            // Starts as valid, and either test below can clear it, so the result is true only when
            // startDate <= now <= endDate; equal times count as valid.
            bool status = true;

            // Uses local time, and DateTime.Compare compares ticks only, ignoring Kind, so both
            // dates should be local too. For example, a start one day ago and an end one hour
            // ahead gives true, while an end one minute ago gives false.
            DateTime currentDateTime = System.DateTime.Now;

            if (System.DateTime.Compare(endDate, currentDateTime) < 0)
            {
                status = false;
            }

            if (System.DateTime.Compare(startDate, currentDateTime) > 0)
            {
                status = false;
            }

            return status;

        }// end CheckExpirationDate

    }
}
