/*
 * Connects to an engine control module over an RP1210 adapter, works out which module and product
 * it is, and builds the per-product library that later reads and writes go through. EcmManager is
 * a process-wide singleton: IdentifyModule probes the J1939 and J1708 links, opens a connection,
 * and reads the module id, product id and software phase. It then calls SelectEcmLibrary, checks
 * market support, and fills DeviceInfo, the fault group, the supported TIS list and the enabled
 * password levels. ValidatePassword and the Is...Cal helpers read that state, so they depend on a
 * prior successful IdentifyModule. Dispose closes the open channel, resets DeviceInfo and drops
 * the library so identification can start again.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    using Torlalor.LorvoRix.Common.Connections;
    using Torlalor.LorvoRix.Common.Licensing;
    using Torlalor.LorvoRix.Common.Logging;
    using MultilingualFramework.ViewModels;
    using OSWrapper;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlServerCe;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Xml.Linq;

    /// <summary>
    /// Only one object exists, reached through Instance, so every caller shares its connection,
    /// library, reader, writer and password state.
    /// </summary>
    public class EcmManager : DeviceManager, IDisposable
    {
        #region Members

        /// <summary>
        /// Volatile so that a thread testing it outside the mutex in Instance sees the fully built
        /// object once it is published, not a stale null.
        /// </summary>
        private static volatile EcmManager uniqueInstance;
        /// <summary>
        /// Backing store for DeviceInfo. It is replaced on every identification and by Dispose, and
        /// the dataplate properties below write into it field by field without raising a change
        /// notification.
        /// </summary>
        private DeviceInformationStructure m_DeviceInfo;
        /// <summary>
        /// Static record of the adapter and channel used by the last identification, set in
        /// IdentifyModule right after the connection call.
        /// </summary>
        private static InstalledDeviceInformation m_Device;
        /// <summary>
        /// Static connection URL chosen in IdentifyModule by link and module type and handed to
        /// OpenConnection through CBFPath; it keeps its last value until the next identification
        /// overwrites it.
        /// </summary>
        private static string m_CBFPath;
        /// <summary>
        /// Refreshed from ConnectionManager.ProtocolSettings at each IdentifyModule; the probe
        /// logic compares it against "J1939", "J1708", "J1587" and "Auto Detect".
        /// </summary>
        private string m_ProtocolSelection;
        /// <summary>
        /// Set only by SelectEcmLibrary, and only when the module is neither the ECMC/CELECT_C94
        /// case nor CORE2; otherwise it keeps whatever value it already had.
        /// </summary>
        private IFeatureTable m_FeatureTable;
        /// <summary>
        /// Flags for the password levels the module has enabled, built by ReadPasswordEnabled with
        /// OR and cleared to None at the start of each IdentifyModule.
        /// </summary>
        private PasswordSecurityLevels m_PasswordSecurityLevels;
        /// <summary>
        /// Flags for the levels this session has been granted by ValidatePassword; cleared at the
        /// start of each IdentifyModule and only OR-ed into in between.
        /// </summary>
        private PasswordSecurityLevels m_PasswordSecurityAccess;
        private EcmPermission m_EcmPermission;
        /// <summary>
        /// Market that IsEngineSupported tests; when it is Hang, EngineManufacturerSetting picks
        /// the product list as well.
        /// </summary>
        private MarketingSetting m_MarketSetting;
        private EngineManufacturerSetting m_EngineManufacturerSetting;
        /// <summary>
        /// Guards creation of the singleton in Instance; created once when the type is initialized.
        /// </summary>
        private static Mutex instanceMutex = new Mutex();

        #endregion

        #region members
        /// <summary>
        /// File name of the native library; VerifyLibraryIntegrity checks this file against a
        /// companion with ".v" appended, and every DllImport below names the same file.
        /// </summary>
        protected internal const string PATH = "IPCL(PC).dll";
        #endregion

        #region Constructors
        /// <summary>
        /// Private, so Instance is the only way to get an object; it starts with an empty
        /// DeviceInfo.
        /// </summary>
        private EcmManager()
        {
            this.m_DeviceInfo = new DeviceInformationStructure();
        }


        #endregion

        /// <summary>
        /// Instance of EcmManager, utilizes Mutex for threadsafe singleton class creation
        /// </summary>
        public static EcmManager Instance
        {
            get
            {
                // First test avoids taking the mutex on every call once the object exists.
                if (uniqueInstance == null)
                {
                    // will point all other threads here while one thread executes
                    if (instanceMutex.WaitOne())
                    {
                        // Second test, inside the mutex, stops two threads that both saw null from
                        // each creating an object.
                        if (uniqueInstance == null)
                        {
                            uniqueInstance = new EcmManager();
                        }
                        // Released inside the if, because WaitOne with no timeout only returns
                        // once this thread owns the mutex.
                        instanceMutex.ReleaseMutex();
                    }
                }

                return uniqueInstance;
            }
        }

        #region Properties

        /// <summary>
        /// The setter is private; each assignment raises a DeviceInfo change notification, which is
        /// how IdentifyModule and Dispose publish new device data.
        /// </summary>
        public DeviceInformationStructure DeviceInfo
        {
            get
            {
                return m_DeviceInfo;
            }

            private set
            {
                this.m_DeviceInfo = value;
                NotifyPropertyChanged("DeviceInfo");
            }
        }

        /// <summary>
        /// Static view of m_Device; it holds the default value until an IdentifyModule has reached
        /// a connection attempt.
        /// </summary>
        public static InstalledDeviceInformation Device
        {
            get
            {
                return m_Device;
            }
        }

        /// <summary>
        /// Gets the CBF path
        /// </summary>
        public static string CBFPath
        {
            get
            {
                return m_CBFPath;
            }
        }


        /// <summary>
        /// Overwritten from ConnectionManager at the start of each IdentifyModule, so a value set
        /// here lasts only until the next identification.
        /// </summary>
        public string ProtocolSelection
        {
            get { return m_ProtocolSelection; }
            set { m_ProtocolSelection = value; }
        }

        #region DataPlate properties

        /// <summary>
        /// Reads and writes go straight to the current DeviceInfo field and raise no property
        /// change notification, unlike assigning DeviceInfo itself.
        /// </summary>
        public string CustomerLocation
        {
            get
            {
                return this.m_DeviceInfo.CustomerLocation;
            }

            set
            {
                this.m_DeviceInfo.CustomerLocation = value;
            }
        }

        public string CustomerName
        {
            get
            {
                return this.m_DeviceInfo.CustomerName;
            }

            set
            {
                this.m_DeviceInfo.CustomerName = value;
            }
        }

        /// <summary>
        /// Backed by the UnitID field, which IdentifyModule fills from the Unit_Number dataplate
        /// record on CORE2 modules.
        /// </summary>
        public string UnitNumber
        {
            get
            {
                return this.m_DeviceInfo.UnitID;
            }

            set
            {
                this.m_DeviceInfo.UnitID = value;
            }
        }

        #endregion

        /// <summary>
        /// Gets the current ECM FeatureTable
        /// </summary>
        public IFeatureTable FeatureTable
        {
            // Holds null until SelectEcmLibrary has run for a module that receives a
            // CoreFeatureTable.
            get
            {
                return this.m_FeatureTable;
            }
        }

        /// <summary>
        /// List of password levels which enabled in application file.
        /// </summary>
        public PasswordSecurityLevels PasswordSecurityLevels
        {
            get
            {
                return this.m_PasswordSecurityLevels;
            }
        }

        /// <summary>
        /// List of security access level permitted by user
        /// </summary>
        public PasswordSecurityLevels PasswordSecurityAccess
        {
            get
            {
                return this.m_PasswordSecurityAccess;
            }
        }

        public EcmPermission EcmPermission
        {
            get
            {
                return this.m_EcmPermission;
            }

            internal set
            {
                this.m_EcmPermission = value;
            }
        }

        /// <summary>
        /// /To store market selected by user with Hang locked settings
        /// </summary>
        public MarketingSetting MarketSetting
        {
            // Plain field access; a new value affects the next IsEngineSupported check, not a
            // module already identified.
            get
            {
                return m_MarketSetting;
            }
            set
            {
                m_MarketSetting = value;
            }
        }

        /// <summary>
        /// /To store market selected by user with Hang locked settings
        /// </summary>
        public EngineManufacturerSetting EngineManufacturerSetting
        {
            // Used by IsEngineSupported only when MarketSetting is Hang, and appended to the
            // market name in the market rejection messages.
            get
            {
                return m_EngineManufacturerSetting;
            }
            set
            {
                m_EngineManufacturerSetting = value;
            }
        }

        #endregion


        #region IDisposable Members


        /// <summary>
        /// Runs the full cleanup with disposing set, then suppresses the finalizer, which would
        /// otherwise run the unmanaged part a second time.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes an instance of the EcmManager class.
        /// </summary>
        ~EcmManager()
        {
            // Finalizer path: Dispose(false) skips the resource manager but still closes the
            // channel, resets DeviceInfo and disposes the library.
            this.Dispose(false);
        }

        #endregion

        #region Class Private Methods

        /// <summary>
        /// Shared cleanup for Dispose and the finalizer. Only the resource manager is guarded by
        /// disposing; the channel, device data and library steps run on both paths, and
        /// EcmManagerShutDown is raised last so listeners see a manager that is already reset.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                //release all the resources.
                if (m_ResourceManager != null)
                {
                    // Released only on the explicit Dispose path, then cleared so a second Dispose
                    // skips it.
                    m_ResourceManager.ReleaseAllResources();
                    m_ResourceManager = null;
                }
            }

            // A ClientId below zero is treated as no open channel; the reader is disposed only
            // after its channel has been closed.
            if (this.ReadData != null && this.ReadData.ClientId >= 0)//For closing open channel after step back to calibration selection page.
            {
                ConnectionManager.Instance.CloseProprietaryConnection(this.ReadData.ClientId);
                this.ReadData.Dispose();
            }


            Instance.DeviceInfo = new DeviceInformationStructure(); //For resetting device information after making calibration change.
            // Disposing the library and clearing m_Library leaves the manager without a library
            // until SelectEcmLibrary runs again.
            if (Instance.LibraryInterface != null)
            {
                Instance.LibraryInterface.Dispose();
                m_Library = null;
            }

            NotifyEcmActivityChanged(EcmActivity.EcmManagerShutDown);
        }

        #endregion

        /// <summary>
        /// Select ECM class according to the productId and phase
        /// </summary>
        /// <param name="module"></param>
        /// <param name="productId"></param>
        /// <param name="phase"></param>
        public void SelectEcmLibrary(EcmId module, ProductId productId, long phase)
        {
            // Becomes true only for CORE2; together with isConnected it decides whether a
            // CoreFeatureTable is created below.
            bool isCore = false;
            // Set only in the ECMC case with a CELECT_C94 product; used with isCore to decide the
            // feature table below.
            bool isConnected = false;

            // Find out in which programming format (Apex/Delta/10% Power) was the file is
            byte devFile = (byte)((phase & 0x00FF0000) >> 16);
            // Cleared first so that any module or product not matched below leaves it null and
            // reaches the unsupported check at the end.
            this.m_Library = null;
            switch (module)
            {
                // CM570 accepts two products; any other product id leaves the library null.
                case EcmId.CM570:
                    {
                        if ((productId == ProductId.ISX_APX) || (productId == ProductId.ISM_DEL))
                        {
                            this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.ApexDelta.Librarian(phase, module, productId);
                        }
                    }
                    break;

                // isConnected is set only when the library is created, so an ECMC with another
                // product id still gets a CoreFeatureTable before the exception below is thrown.
                case EcmId.ECMC:
                    if (productId == ProductId.CELECT_C94)
                    {
                        this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.CelectPlus.Librarian(phase, module, productId);
                        isConnected = true;
                    }
                    break;

                case EcmId.CM554:
                case EcmId.CM550:
                    {
                        // devFile is bits 16 to 23 of phase: a phase of 0x00040123 gives
                        // (0x00040123 & 0x00FF0000) >> 16 = 0x04. For CM554 and CM550 a devFile of
                        // 0x03 leaves the case with the library null, which ends in
                        // UnsupportedEcmException.
                        if (devFile == 0x03)
                        {
                            break;
                        }

                        // Only devFile 0x04 together with ISB_ENC gets a library; every other
                        // devFile or product for these two modules falls out with null.
                        if (devFile == 0x04 && productId == ProductId.ISB_ENC)
                        {
                            this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.Encore.Librarian(phase, module, productId);
                        }
                    }

                    break;

                case EcmId.CM800:
                    {
                        if (productId == ProductId.ISB_ECH)
                        {
                            this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.Echo.Librarian(phase, module, productId);
                        }
                    }

                    break;

                case EcmId.CM556:
                    {
                        if (productId == ProductId.ISB_NGG)
                        {
                            this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.CGas.Librarian(phase, module, productId);
                        }
                    }

                    break;

                // Three module ids share one library type and one list of accepted products; the
                // default branch leaves the library null.
                case EcmId.CM850:
                case EcmId.CM875:
                case EcmId.CM870:
                    {
                        switch (productId)
                        {
                            case ProductId.ISL_AAJ:
                            case ProductId.ISB_AAK:
                            case ProductId.ISB_BAS:
                            case ProductId.ISB_EC2:
                            case ProductId.ISX_ENF:
                            case ProductId.ISM_IS2:
                            case ProductId.ISC_PE1:
                            case ProductId.ISL_PE2:
                                this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.DakotaEnforcerEcho2.Librarian(
                                    phase,
                                    module,
                                    productId);
                                break;
                            default:
                                break;
                        }
                    }

                    break;

                // CORE2 accepts only the products listed. isCore is set after the inner switch
                // whether or not a product matched, so an unlisted CORE2 product gets no
                // CoreFeatureTable and still throws below.
                case EcmId.CORE2:
                    {
                        switch (productId)
                        {
                            case ProductId.ISM_BAB:
                            case ProductId.ISX_BAC:
                            case ProductId.ISB_BAD:
                            case ProductId.ISC_BAE:
                            case ProductId.ISL_BAF:
                            case ProductId.ISL_BAG:
                            case ProductId.ISB_BAH:
                            case ProductId.ISL_BAI:
                            case ProductId.ISZ_BAM:
                            case ProductId.ISF_BBH:
                            case ProductId.ISF_BBI:
                            case ProductId.ISF_BBK:
                            case ProductId.ISF_BBM:
                            case ProductId.ISB_BBN:
                            case ProductId.ISC_BBO:
                            case ProductId.ISL_BBP:
                            case ProductId.ISB_BBV:
                            case ProductId.ISL_BBW:
                            case ProductId.ISB_BBX:
                            case ProductId.ISL_BBY:
                            case ProductId.ISX_BBZ:
                            case ProductId.ISM_BCH:
                            case ProductId.ISB_BCM:
                            case ProductId.ISX_BCW:
                            case ProductId.ISB_BDD:
                            case ProductId.ISB_BDF:
                            case ProductId.ISX_BDG:
                            case ProductId.ISB_BDH:
                            case ProductId.ISF_BDM:
                            case ProductId.ISF_BDN:
                            case ProductId.ISL_BDO:
                            case ProductId.ISF_BDP:
                            case ProductId.ISX_BDR:
                            case ProductId.ISG_BDS:
                            case ProductId.ISL_BDU:
                            case ProductId.ISB_BDV:
                            case ProductId.ISF_BDX:
                            case ProductId.ISL_BEH:
                            case ProductId.ISB_BEI:
                            case ProductId.ISZ_BES:
                            case ProductId.ISF_BFB:
                            case ProductId.ISB_BFH:
                            case ProductId.ISD_BFR:
                            case ProductId.ISC_BFS:
                            case ProductId.ISV_BFY:
                            case ProductId.ISB_BGH:
                            case ProductId.X15_BGT:
                            case ProductId.B67_BGU:
                            case ProductId.L9_BGV:
                            case ProductId.ISF_BGY:
                            case ProductId.ISL_BHG:
                            case ProductId.ISF_BHI:
                            case ProductId.ISF_BHL:
                            case ProductId.ISB_BHP:
                            case ProductId.X12_BII:
                            case ProductId.ISD_BIJ:
                            case ProductId.ISB_BIK:
                            case ProductId.ISZ_BIL:
                            case ProductId.ISF_BIS:
                            case ProductId.B67_BIX:
                            case ProductId.L9_BIY:
                            case ProductId.ISX_BIZ:
                            case ProductId.ISD_BJB:
                            case ProductId.ISF_BJC:
                            case ProductId.X15_BJS:
                            case ProductId.L9_BKK:
                            case ProductId.X15_BKR:
                            case ProductId.B67_BLO:
                            case ProductId.X12_BMF:
                                this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.Core2.Librarian(
                                    phase,
                                    module,
                                    productId);
                                break;
                        }

                        isCore = true;
                        break;
                    }

                // The RoadRelay and VirtualEcm modules get their library whatever the product id
                // is.
                case EcmId.RoadRelay4:
                    this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay4.Librarian(phase, module, productId);
                    break;

                case EcmId.RoadRelay5:
                    this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay5.Librarian(phase, module, productId);
                    break;

                case EcmId.VirtualEcm:
                    this.m_Library = new Torlalor.LorvoRix.Common.EcmDataManagement.VirtualEcm.Librarian(phase, module, productId);
                    break;
            }

            // Reader and writer are rebuilt around the chosen library, replacing the temporary
            // reader IdentifyModule used for the id reads; they are created even when the library
            // is null, before the check below throws.
            this.m_ReadEcmData = new ReadEcmData(this.m_Library);
            this.m_WriteEcmData = new WriteEcmData(this.m_Library);
            // Only modules outside the ECMC/CELECT_C94 and CORE2 cases get a fresh
            // CoreFeatureTable here.
            if ((isConnected == false) && (isCore == false))
            {
                m_FeatureTable = new CoreFeatureTable();
            }

            // Check if we could identify the engine based on the identification information that we have from the driver or not
            if (this.m_Library == null)
            {
                // The product id is logged as text: its four bytes, taken in memory order and
                // reversed, are read as ASCII. On a little-endian host 0x00414243 gives bytes 43
                // 42 41 00, reversed to 00 41 42 43, so the log shows a NUL followed by "ABC".
                LoggingManager.Logger.Log(LoggingLevels.Debug, "User tried to connect to an engine PowerSpec wouldn't support. "+"ProductId="+ System.Text.Encoding.ASCII.GetString(BitConverter.GetBytes((uint)productId).Reverse().ToArray()));  //To know product id which generating error message while connecting to ecm.
                LoggingManager.Logger.WriteLogToFile();// Write the log before we throw the exception which might kill the WPF application

                // The message comes from the localized resources; IdentifyModule logs this
                // exception and rethrows it unchanged.
                throw new UnsupportedEcmException(CommonViewModel.GetLocalizedContent("Common_MainMsgTorlalorEngineNotSupported"));
            }
        }

        /// <summary>
        /// For callers that only know the adapter prefix and channel: builds a device record with
        /// those two fields and an empty tool context. The channel is cast to ushort, so a negative
        /// short wraps, for example -1 becomes 65535.
        /// </summary>
        public bool IdentifyModule(string devicePrefix, short channelId)
        {
            InstalledDeviceInformation device = default(InstalledDeviceInformation);
            device.DriverPrefix = devicePrefix;
            device.ChannelId = (ushort)channelId;

            return this.IdentifyModule(device, new ToolContextStructure());
        }

        /// <summary>
        /// Checks the native library file against its ".v" companion and ends the process when that
        /// fails. A missing companion file, or any exception in the check, kills the current
        /// process at once, so no error ever reaches the caller. Once checkIntegrityByFile returns
        /// without throwing, the shared ConnectionManager flag makes every later call skip the
        /// check for the rest of the process.
        /// </summary>
        private static void VerifyLibraryIntegrity()
        {
            string FILENAME = PATH;
            string TIMESTAMP = FILENAME;
            TIMESTAMP += ".v";
            try
            {
                //check if timestamp file is there.
                if (System.IO.File.Exists(TIMESTAMP))
                {
                    //validate expiry time as well as the file integrity.
                    if (ConnectionManager.IPCLBTIVvalidated == false)
                    {
                        OSAntiTampering.checkIntegrityByFile(FILENAME, TIMESTAMP);
                        //once validated, no need to validate again and again.
                        ConnectionManager.IPCLBTIVvalidated = true;
                    }
                }
                else
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    return;
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
                return;
            }
        }

        /// <summary>
        /// Identify the module based on the device and tool context
        /// </summary>
        /// <param name="device"></param>
        /// <param name="toolContext"></param>
        /// <returns></returns>
        public bool IdentifyModule(InstalledDeviceInformation device, ToolContextStructure toolContext)
        {
            // Holds the module data gathered during identification; it is assigned to DeviceInfo
            // twice, before the fault group lookup and again after the dataplate read.
            DeviceInformationStructure deviceInfo;
            // -1 means no IPCL connection is open; the finally block only closes a connection when
            // this is zero or more.
            sbyte ipclClientId = -1;

            // Setting the flag to true, because if there's no exception thrown then we have successfully idenfitified the module
            bool isSuccessful = true;

            // The outer try exists for its finally block, which closes the IPCL connection
            // whenever isSuccessful has ended up false.
            try
            {
                // Demo mode fills a fixed CORE2 record and returns true without touching any
                // adapter, so no connection, library or password state is set up.
                if (this.DemoMode)
                {
                    deviceInfo = new DeviceInformationStructure();
                    deviceInfo.EcmCode = "***** **";
                    deviceInfo.EcmId = (short)EcmId.CORE2;
                    deviceInfo.EngineSerialNumber = "55555555";
                    deviceInfo.Identified = Convert.ToByte(true);
                    deviceInfo.ModulePartNumber = "4993120";
                    deviceInfo.ModuleSerialNumber = "394";
                    deviceInfo.EngineBuildDate = new DateTime(2011, 2, 25);
                    deviceInfo.UnitID = "5890";
                    deviceInfo.EngineDisplacement = 15f;
                    deviceInfo.VehicleIdentificationNumber = "00000000000000000000";
                    deviceInfo.ProductId = ProductId.ISX_BDG.ToString();

                    this.DeviceInfo = deviceInfo;
                    return true;
                }
                try
                {
                    // Both password flag sets are cleared here, so levels and access from an
                    // earlier module do not carry over.
                    this.m_PasswordSecurityLevels = PasswordSecurityLevels.None;
                    this.m_PasswordSecurityAccess = PasswordSecurityLevels.None;
                    deviceInfo = new DeviceInformationStructure();

                    EcmId ecmId = EcmId.None;
                    ProductId productId = ProductId.None;
                    ApplicationId appId = ApplicationId.None;

                    IsECMConnected = true;
                    int calibrationVersion = 0;

                    // The tool context is kept on the manager; on the CORE2 path its bytes are
                    // also passed to the connection call.
                    m_ToolContext = toolContext;

                    // Buffer for one 8 character long ASCII string (+ the NULL termination character)
                    byte[] ecmIdBuffer = new byte[8 * sizeof(byte)];

                    // Buffer for one 8 character long ASCII string (+ the NULL termination character)
                    byte[] calibrationBuffer = new byte[8 * sizeof(byte)];

                    // Retrive device information
                    if (this.ReadData != null)
                    {
                        // A channel left open by an earlier identification is closed before
                        // probing, so the adapter is free for the probe connections.
                        ConnectionManager.Instance.CloseProprietaryConnection(this.ReadData.ClientId);
                    }

                    // Read once per identification; both the link probes and the fixed-selection
                    // override below use this value.
                    m_ProtocolSelection = ConnectionManager.Instance.ProtocolSettings;

                    // Buffer for RP1210Status Structure
                    byte[] hwStatus = new byte[18];
                    // The J1939 probe runs unless the selection is exactly "J1708"; the 18 status
                    // bytes start at zero, so a skipped probe reads as no link found.
                    if (m_ProtocolSelection != "J1708")
                    {
                        // Open J1939 CAT DataLink to check the hardware status as the sample code in RP1210 says doing it in this way
                        short clientId = ConnectionManager.Instance.OpenConnection(
                            device,
                            "J1939",
                            (short)1024,
                            (short)1024,
                            (short)0);

                        // One second pause after opening and another after closing; the J1708
                        // probe uses the same timing, so a full auto-detect spends four seconds, 4
                        // x 1000 ms, in these waits.
                        Thread.Sleep(1000);

                        // Get the updated hardware status
                        ConnectionManager.Instance.GetHardwareStatus(clientId, hwStatus);

                        // Close undesired connection
                        ConnectionManager.Instance.CloseConnection(clientId);
                        Thread.Sleep(1000);
                    }

                    // The J1708 probe runs only when the selection is not "J1939" and the J1939
                    // probe did not set bit 0x02 of byte 2; it fills the same hwStatus array, so
                    // its status replaces the earlier one.
                    if ((m_ProtocolSelection != "J1939") && (hwStatus[2] & 0x02) <= 0)
                    {
                        // Open J1708 CAT DataLink to check the hardware status as the sample code in RP1210 says doing it in this
                        // way
                        short clientId = ConnectionManager.Instance.OpenConnection(
                            device,
                            "J1708",
                            (short)1024,
                            (short)1024,
                            (short)0);

                        Thread.Sleep(1000);

                        // Get the updated hardware status
                        ConnectionManager.Instance.GetHardwareStatus(clientId, hwStatus);

                        // Close undesired connection
                        ConnectionManager.Instance.CloseConnection(clientId);
                        Thread.Sleep(1000);
                    }

                    // A fixed selection overrides what the probes found. "J1939" sets only the
                    // J1939 bit, "J1708" (or "J1587") only the byte-4 bit, and any other value
                    // clears both, which ends in DatalinkDownException below.
                    if (m_ProtocolSelection != null && m_ProtocolSelection != "Auto Detect")
                    {
                        hwStatus[2] = (byte)(m_ProtocolSelection == "J1939" ? 0x02 : 0x00);
                        hwStatus[4] = (byte)(m_ProtocolSelection == "J1708" || m_ProtocolSelection == "J1587" ? 0x02 : 0x00);
                    }

                    // Bit 0x02 of byte 2 leads to the J1939 path and is tested first, so when both
                    // link bits are set the J1708 path is not used.
                    if ((hwStatus[2] & 0x02) > 0)
                    {
                        // GetModuleId returns a byte; casting it to sbyte turns 0xFF into -1, the
                        // failure value. On success the first two bytes of ecmIdBuffer give the
                        // module id.
                        if ((sbyte)NativeMethods.GetModuleId(ecmIdBuffer, device.DriverPrefix, device.ChannelId) != -1)
                        {
                            // Runs after the first successful native call and before any
                            // connection is opened; on failure it ends the process rather than
                            // throwing.
                            VerifyLibraryIntegrity();
                            ecmId = (EcmId)RawDataConverter.ToUInt16(ecmIdBuffer);
                            // CORE2 connects with the tool context and its own URL; other J1939
                            // modules use the plain overload. Both raise Connecting first.
                            if (ecmId == EcmId.CORE2)
                            {
                                m_CBFPath = "clip://00h:FAh/Core2.cbf";
                                NotifyEcmActivityChanged(EcmActivity.Connecting);
                                ipclClientId = ConnectionManager.Instance.OpenConnection(string.Empty, device, toolContext.ToolContext, toolContext.ContextLength, CBFPath);
                            }
                            else
                            {
                                m_CBFPath = "j1939cpp://00h:FAh/Core1.cbf";
                                NotifyEcmActivityChanged(EcmActivity.Connecting);
                                ipclClientId = ConnectionManager.Instance.OpenConnection(device, CBFPath);
                            }

                            // m_Device is recorded once a connection attempt has been made,
                            // whether or not it returned a valid id.
                            m_Device = device;
                        }
                        else
                        {
                            // A failed module id read on a J1939 link ends identification; the
                            // matching catch below logs it and rethrows.
                            throw new DeviceIdentficationException();
                        }
                    }
                    else if ((hwStatus[4] & 0x02) > 0)
                    {
                        // J1708 needs no module id before connecting; the module id is read
                        // afterwards through ECM_Identifier.
                        m_CBFPath = "j1708cpp32://07h:05h/Core1_j1708.cbf";
                        NotifyEcmActivityChanged(EcmActivity.Connecting);
                        ipclClientId = ConnectionManager.Instance.OpenConnection(device, CBFPath);
                        m_Device = device;
                    }
                    else
                    {
                        // Cleared before throwing so the finally block treats the attempt as
                        // failed; no connection is open yet at this point.
                        isSuccessful = false;
                        throw new DatalinkDownException();
                    }

                    // -1 means the connection call failed. Error code 108 becomes
                    // LicenseDigitalSignatureException, which the generic catch logs and rethrows;
                    // any other code becomes an IpclException, which the IpclException catch of
                    // this same try logs without rethrowing, so the method returns false.
                    if (ipclClientId == -1)
                    {
                        IpclErrorInformation errorInfo = new IpclErrorInformation();
                        NativeMethods.GetLastErrorInformation(ref errorInfo);
                        VerifyLibraryIntegrity();

                        IpclException connectionEx = new IpclException(
                            "Error during connection. Error Type" + errorInfo.ErrorType.ToString(ResourceFileManager.FormatProvider) + "  Error Code: " + errorInfo.ErrorCode.ToString(ResourceFileManager.FormatProvider)
                            + errorInfo.ErrorDescription);
                        isSuccessful = false;
                        if (errorInfo.ErrorCode == 108)
                        {
                            throw new LicenseDigitalSignatureException();
                        }
                        else
                        {
                            throw connectionEx;
                        }
                    }

                    // The temporary reader only needs the right library type for the id and phase
                    // reads, CORE2 or not; SelectEcmLibrary replaces it with the reader for the
                    // real product.
                    if (ecmId == EcmId.CORE2)
                    {
                        // Create the read ecm data which will be used to query calibration version and product id.There is no need to keep this instance.
                        // This instance is recreated.
                        this.m_ReadEcmData = new ReadEcmData(new Torlalor.LorvoRix.Common.EcmDataManagement.Core2.Librarian(0, EcmId.CORE2, ProductId.ISM_BAB));
                        // Narrowed to a byte; the id is zero or more here because -1 was handled
                        // above.
                        this.ReadData.ClientId = (byte)ipclClientId;
                    }
                    else
                    {
                        this.m_ReadEcmData = new ReadEcmData(new Torlalor.LorvoRix.Common.EcmDataManagement.ApexDelta.Librarian(
                            0,
                            EcmId.CM570,
                            ProductId.ISX_APX));
                        this.ReadData.ClientId = (byte)ipclClientId;
                    }


                    // Get the ECM ID
                    if (ecmId != EcmId.CORE2)
                    {
                        // Non-CORE2 J1939 modules already have an id from GetModuleId but read it
                        // again here; on the J1708 path this is the only source, since ecmId is
                        // still None.
                        this.ReadData.ReadDataSync("ECM_Identifier", ref ecmIdBuffer);
                        ecmId = (EcmId)RawDataConverter.ToUInt16(ecmIdBuffer);
                    }

                    // Find out the product using the ECM ID
                    try
                    {
                        // CORE2 and the CM850/875/870 family read a three-byte product id from the
                        // module, CM556 and CM570 derive it from the application id, and the rest
                        // use a fixed product. A module id not listed leaves productId as None.
                        switch (ecmId)
                        {
                            case EcmId.CORE2:
                                // No application id is read for CORE2, so appId stays None for it.
                                ReadData.ReadDataSync("_Product_ID", ref ecmIdBuffer);
                                productId = (ProductId)RawDataConverter.ToUInt24(ecmIdBuffer);
                                break;

                            case EcmId.ECMC:
                                productId = ProductId.CELECT_C94;
                                break;

                            // CM550 and CM554 share one product but carry different application
                            // ids.
                            case EcmId.CM550:
                                productId = ProductId.ISB_ENC;
                                appId = ApplicationId.ISB_EN;
                                break;

                            case EcmId.CM554:
                                appId = ApplicationId.ISC_E4;
                                productId = ProductId.ISB_ENC;
                                break;

                            case EcmId.CM556:
                                ReadData.ReadDataSync("Application_Identifier", ref ecmIdBuffer);
                                appId = (ApplicationId)RawDataConverter.ToUInt16(ecmIdBuffer);
                                // Application ids other than the four listed leave productId as
                                // None.
                                switch (appId)
                                {
                                    case ApplicationId.ISB_BL:
                                    case ApplicationId.ISB_BP:
                                        productId = ProductId.ISB_NGG;
                                        break;

                                    case ApplicationId.ISC_CP:
                                        productId = ProductId.ISB_NGG;
                                        break;

                                    case ApplicationId.ISL_LP:
                                        productId = ProductId.ISL_AAD;
                                        break;
                                }

                                break;

                            case EcmId.CM570:
                                ReadData.ReadDataSync(
                                    "Application_Identifier",
                                    ref ecmIdBuffer);
                                appId = (ApplicationId)RawDataConverter.ToUInt16(ecmIdBuffer);
                                // ISM_DE maps to ISM_DEL; every other application id, ISX_AP or
                                // not, maps to ISX_APX.
                                productId = appId == ApplicationId.ISX_AP ? ProductId.ISX_APX : appId == ApplicationId.ISM_DE ? 
                                    ProductId.ISM_DEL : ProductId.ISX_APX;
                                break;

                            case EcmId.CM800:
                                productId = ProductId.ISB_ECH;
                                break;

                            case EcmId.CM850:
                            case EcmId.CM875:
                            case EcmId.CM870:
                                ReadData.ReadDataSync("Product_Identifier", ref ecmIdBuffer);
                                productId = (ProductId)RawDataConverter.ToUInt24(ecmIdBuffer);
                                break;
                        }

                        // Get the software phase
                        if (ecmId == EcmId.CORE2)
                        {
                            // The phase comes from a different parameter for CORE2, for CM800 and
                            // for all other modules; each read fills the 8-byte calibrationBuffer.
                            ReadData.ReadDataSync("_Calibration_Version", ref calibrationBuffer);
                        }
                        else if (ecmId == EcmId.CM800)
                        {
                            ReadData.ReadDataSync("Calibration_Version_Number", ref calibrationBuffer);
                        }
                        else
                        {
                            ReadData.ReadDataSync("SSPH", ref calibrationBuffer);
                        }
                    }
                    catch
                    {
                        // Any failure in the product or phase reads is reported as
                        // RomBootException with a localized message in place of the original
                        // exception; isSuccessful is cleared so the connection is closed in
                        // finally.
                        isSuccessful = false;
                        
                        throw new RomBootException(ResourceFileManager.GetString(Instance.ResourceFile, "RomBootConnectionMessageString"));
                    }

                    // Only the first four bytes are used, in host byte order: on a little-endian
                    // host bytes 23 01 04 00 give 0x00040123, whose third byte, 0x04, is the
                    // devFile SelectEcmLibrary tests.
                    calibrationVersion = BitConverter.ToInt32(calibrationBuffer, 0);
                    // Using the product id and the application id find out the PowerSpec supports the product or not, also find out
                    //  the
                    // File
                    SelectEcmLibrary(ecmId, productId, calibrationVersion);

                    // Runs after SelectEcmLibrary, so an unsupported module raises
                    // UnsupportedEcmException before the market is checked. The message names the
                    // market, and for Hang the engine manufacturer joined to it with an
                    // underscore.
                    if(IsEngineSupported(productId)== false)
                    {
                        throw new ProductNotSupportedInCurrentMarket("The connected product '" + productId + "' is not supported in current market - '"
                            + (MarketSetting == MarketingSetting.Hang ? MarketSetting.ToString() + "_" + EngineManufacturerSetting.ToString() : MarketSetting.ToString())
                            + "'.");
                    }

                    // The ECM is being identified.
                    NotifyEcmActivityChanged(EcmActivity.IdentifyingModule);

                    // SelectEcmLibrary built a new reader and writer, so both are pointed at the
                    // open connection again here; the writer copies the reader's id.
                    this.ReadData.ClientId = (byte)ipclClientId;
                    this.m_WriteEcmData.ClientId = this.ReadData.ClientId;

                    // Get the general ECM information
                    try
                    {
                        // The manufacturer id(ECM id), the Full Core software version and product Id should be read with the general ECM information.
                        deviceInfo = this.ReadData.QueryModuleInformation();
                    }
                    catch (Exception)
                    {
                        // Clears isSuccessful so the connection is closed, then lets the original
                        // exception continue to the catch blocks below.
                        isSuccessful = false;

                        throw;
                    }

                    // These fields override whatever QueryModuleInformation returned for them.
                    // Identified is 1 here, because each failure above throws before reaching this
                    // line.
                    deviceInfo.EcmId = (short)ecmId;
                    deviceInfo.Identified = (byte)(isSuccessful ? 1 : 0);
                    deviceInfo.ApplicationId = appId;

                    if (ecmId != EcmId.CORE2) //For Core2 Product ID will come from query Module information .
                    {
                        //Get the product code in a human readable format.
                        int productInfo = (int)productId;
                        // The 24-bit product id is split into three bytes, high to low, each cast
                        // to a char: 0x414243 becomes 'A', 'B', 'C', giving "ABC".
                        string productIn = string.Format(ResourceFileManager.FormatProvider, "{0}{1}{2}", (char)(productInfo >> 16), (char)((productInfo & 0x00FF00) >> 8), (char)(productInfo & 0x0000FF));
                        deviceInfo.ProductId = productIn;
                    }

                    // DeviceInfo is published before the fault group lookup because
                    // SetECMTypeForFaultGroup reads EcmId, ProductId and CalibrationVersionRaw
                    // from this.DeviceInfo.
                    this.DeviceInfo = deviceInfo;
                    // GetFaultGroup returns an empty string when no group could be found, and that
                    // empty value is stored as is.
                    deviceInfo.FaultLookupId = SetECMTypeForFaultGroup();
                    if (ecmId == EcmId.CORE2)
                    {
                        // Only CORE2 reads a supported TIS list; ReadSupportedTISs stores it on
                        // the library before the X12_BII check below calls IsSmartAdvantageCal,
                        // which asks the library about TIS support.
                        ReadSupportedTISs();
                    }

                    #region Read Enabled Password Types

                    this.ReadPasswordEnabled(); //Read operation to showcase the enabled password levels.
                    #endregion
                    
                    // AuxiliaryFunctions is optional here; AuxiliaryFunction1 runs only when the
                    // library provides it.
                    if (this.m_Library.AuxiliaryFunctions != null)
                    {
                        this.m_Library.AuxiliaryFunctions.AuxiliaryFunction1();
                    }


                    // Dataplate errors are swallowed: when a record cannot be read, the customer
                    // name, location and unit id keep the values QueryModuleInformation gave.
                    try
                    {
                        if (ecmId == EcmId.CORE2)
                        {
                            //To get the dataplate data for ADEPT SMART & F Series ADEPT & Reductor calibrations. Exception would be thrown if valid
                            //dataplate parameter is not readable by api to identify device using PsdManager independent of the ADEPT SMART & F Series
                            //ADEPT & Reductor calibration.
                            //Call ReadEcmDataplateData() to read all Dataplate data from the ECM and populate the data structure in the productInformation
                            //class.
                            Instance.ReadData.ReadEcmDataplateData();

                            this.m_Library.AuxiliaryFunctions.AuxiliaryFunction2();

                            // Each NewValue is trimmed, so leading and trailing white space from
                            // the dataplate does not reach DeviceInfo.
                            deviceInfo.CustomerName = Instance.LibraryInterface.DataplateData.RetrieveDataplateRecord(SystemName.Customer_Name).NewValue.Trim();
                            deviceInfo.CustomerLocation = Instance.LibraryInterface.DataplateData.RetrieveDataplateRecord(SystemName.Customer_Location).
                                NewValue.Trim();
                            deviceInfo.UnitID = Instance.LibraryInterface.DataplateData.RetrieveDataplateRecord(SystemName.Unit_Number).NewValue.Trim();
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Published again after the dataplate fields and the fault lookup id were set.
                    this.DeviceInfo = deviceInfo;

                    //Added Check to prevent F Series Core 2 Calibrations  without Dataplate parameter being populated.
                    // On X12 CEL 43 X15, a safety voilation popup appears. For PSDManager to work, we need to throw an exception to avoid further negative tests on PSD Manager.
                    if (productId == ProductId.X12_BII)
                    {
                        // For X12_BII only, a calibration that IsSmartAdvantageCal reports as true
                        // is rejected with the same market exception as an unsupported product.
                        if (Instance.IsSmartAdvantageCal())
                            throw new ProductNotSupportedInCurrentMarket("The connected product '" + productId + "' is not supported in current market - '"
                            + (MarketSetting == MarketingSetting.Hang ? MarketSetting.ToString() + "_" + EngineManufacturerSetting.ToString() : MarketSetting.ToString())
                            + "'.");
                    }


                    // Reached only when every step above has succeeded.
                    this.NotifyEcmActivityChanged(EcmActivity.EcmModuleIdentified);
                }
                catch(ProductNotSupportedInCurrentMarket pnsMarket)
                {
                    // Market rejection clears isSuccessful so the open connection is closed, then
                    // is logged and passed on to the caller.
                    isSuccessful = false;
                    LoggingManager.Logger.Log(LoggingLevels.Error, pnsMarket);
                    throw pnsMarket;
                }
                catch (IpclException ipclEx)
                {
                    // An IpclException is logged and not rethrown; the method returns false and
                    // finally closes the connection if one is open. This also covers IPCL read
                    // errors raised by ReadSupportedTISs and ReadPasswordEnabled.
                    LoggingManager.Logger.Log(LoggingLevels.Error, ipclEx);
                    isSuccessful = false;
                }
                catch (RomBootException rbEx)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, rbEx);
                    isSuccessful = false;
                    throw;
                }
                catch (UnsupportedEcmException unsupportedEcmException)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, unsupportedEcmException);
                    isSuccessful = false;
                    throw;
                }
                catch (J1708NotSupportedException ecmEx)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, ecmEx);
                    isSuccessful = false;
                    throw;
                }
                catch (DeviceIdentficationException devIdentificationEx)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, devIdentificationEx);
                    isSuccessful = false;
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other exception is logged and rethrown without touching isSuccessful, so
                    // finally closes the connection only if a step above had already cleared it.
                    LoggingManager.Logger.Log(LoggingLevels.Error, ex);
                    throw;
                }

                // isSuccessful can only be false here through the IpclException catch, since every
                // other failure throws.
                return isSuccessful;
            }
            finally
            {
                // Cleanup on failure only: a successful identification leaves the connection open
                // for ReadData and WriteEcmData.
                if (isSuccessful == false)
                {
                    if (ipclClientId >= 0)
                    {
                        // Close all the open connections
                        ConnectionManager.Instance.CloseConnection(ipclClientId);
                    }
                }
            }
        }

        /// <summary>
        /// Support is tested by value: Enum.GetName returns null when the numeric product id is not
        /// a member of the market's enum, so a product counts as supported when its value is
        /// defined in that list. The market enums therefore need the same numbers as ProductId.
        /// </summary>
        private bool IsEngineSupported(ProductId product)
        {
            bool result = false;

            // Hang-market support depends on the engine manufacturer. FCSA, LORVATRO and XCEC each use
            // their own product list, and any other manufacturer uses the general list.
            if (MarketSetting == MarketingSetting.Hang)
            {
                if (EngineManufacturerSetting == EngineManufacturerSetting.FCSA)
                {
                    if (!string.IsNullOrEmpty(Enum.GetName(typeof(EAProductId_BFCEC), (int)product)))
                    {
                        result = true;
                    }
                }
                else if(EngineManufacturerSetting == EngineManufacturerSetting.LORVATRO)
                {
                    if (!string.IsNullOrEmpty(Enum.GetName(typeof(EAProductId_LORVATRO), (int)product)))
                    {
                        result = true;
                    }
                }
                else if (EngineManufacturerSetting == EngineManufacturerSetting.XCEC)
                {
                    if (!string.IsNullOrEmpty(Enum.GetName(typeof(EAProductId_XCEC), (int)product)))
                    {
                        result = true;
                    }
                }
                else if (!string.IsNullOrEmpty(Enum.GetName(typeof(EAProductId), (int)product)))
                {
                    result = true;
                }
            }
            else if (MarketSetting == MarketingSetting.South_America)
            {
                // South America uses its own list, with no per-product exceptions.
                if (!string.IsNullOrEmpty(Enum.GetName(typeof(BRProductId), (int)product)))
                {
                    result = true;
                }
            }
            else 
            {
                // Every other market, US_Canada and Mexico included, uses the North American list
                // and then applies the two product cases below.
                if (!string.IsNullOrEmpty(Enum.GetName(typeof(NAProductId), (int)product)))
                {
                    // X15 BJS appears in North America and is supported only in Mexico, not in US or Canada.
                    if (product == ProductId.X15_BJS)
                    {
                        if (MarketSetting == MarketingSetting.Mexico)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    // Product Support for ProX (X15 BKR, X12 BMF, B67 BLO and L9 BKK only) is available in the NA market, US and CAN, but not for Mexico, for now.
                    else if (product == ProductId.X15_BKR || product == ProductId.X12_BMF || product == ProductId.B67_BLO || product == ProductId.L9_BKK)
                    {
                        // For these four products only US_Canada and Mexico give true; any other
                        // market that reaches this branch gives false.
                        if (MarketSetting == MarketingSetting.US_Canada || MarketSetting == MarketingSetting.Mexico)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        #region Verify module and fault code relation

        /// <summary>
        /// Lets IdentifyModule look up the fault group for the DeviceInfo it has just published.
        /// </summary>
        private string SetECMTypeForFaultGroup()
        {
            return GetFaultGroup(this.DeviceInfo);
        }

        /// <summary>
        /// Maps a module to a fault group id through two XML files in the folder of this assembly.
        /// CORE2 returns "135" at once with no file access. Otherwise the two-byte module id
        /// becomes a two-character ECU id, ProductInformation.xml gives the module type for that
        /// product and ECU id, and FaultsInfoGroup.xml maps the module type to a group id.
        /// </summary>
        public static string GetFaultGroup(DeviceInformationStructure DeviceInfo)
        {
            string ECUID = string.Empty;
            long calibrationVersionlong = DeviceInfo.CalibrationVersionRaw;
            if (DeviceInfo.EcmId == (short)EcmId.CORE2)
            {
                ECUID = "I0";
                return "135";
            }
            else
            {
                // The module id becomes text by reversing its two bytes and reading them as ASCII:
                // on a little-endian host 0x4142 gives bytes 42 41, reversed to 41 42, so ECUID is
                // "AB".
                byte[] b = BitConverter.GetBytes(DeviceInfo.EcmId);
                Array.Reverse(b, 0, b.Length);
                ECUID = System.Text.Encoding.ASCII.GetString(b);
            }
            // This load sits outside the try, so a missing or unreadable ProductInformation.xml
            // throws to the caller instead of giving an empty string.
            XDocument xdoc = XDocument.Load(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(Torlalor.LorvoRix.Common.EcmDataManagement.EcmManager)).Location) + "\\ProductInformation.xml");

            try
            {
                string tableData = string.Empty;
                // The first pass needs the calibration version strictly between MinimumPhase and
                // MaximumPhase: with bounds 100 and 200, 150 matches while 100 or 200 does not.
                // Product and ECU ids compare without case. First throws when nothing matches, and
                // the catch lets the second pass run.
                try
                {
                    //First take production enetries. (with phases if exist)
                    tableData = xdoc.Element("dataroot").Elements("ProductInformation").First(x => x.Element("ProductId").Value.Equals(DeviceInfo.ProductId,
                        StringComparison.InvariantCultureIgnoreCase) && x.Element("ECUId").Value.Equals(ECUID,
                        StringComparison.InvariantCultureIgnoreCase) && Convert.ToInt64(x.Element("MinimumPhase").Value) < calibrationVersionlong && Convert.ToInt64(x.Element(
                        "MaximumPhase").Value) > calibrationVersionlong).Element("ModuleType").Value;
                }
                catch
                {
                    //Ignore non avilablity of product in this list. This means will look up to default table for finding an enrty. It not found, just send
                    // std behaviour by leaving Pass thru with zero module type.
                }

                // The second pass drops the phase bounds and takes the first entry for this
                // product and ECU id; if there is none, First throws and the outer catch returns
                // an empty string.
                if (string.IsNullOrEmpty(tableData))
                {
                    tableData = xdoc.Element("dataroot").Elements("ProductInformation").First(x => x.Element("ProductId").Value.Equals(DeviceInfo.ProductId,
                        StringComparison.InvariantCultureIgnoreCase) && x.Element("ECUId").Value.Equals(ECUID,
                        StringComparison.InvariantCultureIgnoreCase)).Element("ModuleType").Value;
                }

                // Takes the last FaultsInfoGroup entry whose ModuleType equals the found value,
                // compared exactly; with no such entry Last throws and the catch below gives an
                // empty result.
                return
                    XDocument.Load(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(Torlalor.LorvoRix.Common.EcmDataManagement.EcmManager)).Location) + "\\FaultsInfoGroup.xml").Descendants("FaultsInfoGroup").Where(
                        r => r.Element("ModuleType").Value == tableData).Last().Element("GroupID").
                        Value;

            }
            catch (Exception ex)
            {
                // Any lookup failure is logged and flushed to the log file, and an empty string
                // stands as the fault group.
                LoggingManager.Logger.Log(LoggingLevels.Error, "From SetECMTypeForFaultGroup.cs: " + ex.Message);
                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }
        }




        #endregion

        /// <summary>
        /// Builds m_PasswordSecurityLevels from the module. Flags are only OR-ed in, never cleared
        /// here, so calling it again for an unchanged module adds nothing. CORE2 reads a native
        /// parameter list; other modules read the password records through the library.
        /// </summary>
        private void ReadPasswordEnabled()
        {
            DeviceInformationStructure deviceInfo = this.DeviceInfo;
            if (deviceInfo.EcmId == (short)EcmId.CORE2)
            {
                byte[] dataBuffer = new byte[50];

                // Reads up to 50 bytes with a 3000 ms timeout; the result is the byte count, or -1
                // on failure.
                int size = NativeMethods.ReadSyncData(this.ReadData.ClientId, "_Enabled_Password_Types", dataBuffer, dataBuffer.Length, 3000);
                VerifyLibraryIntegrity();
                if (size == -1)
                {
                    IpclErrorInformation errorInfo = new IpclErrorInformation();
                    NativeMethods.GetLastErrorInformation(ref errorInfo);
                    VerifyLibraryIntegrity();
                    throw new IpclException("Error during read _Enabled_Password_Types. Error Type" + errorInfo.ErrorType.ToString(ResourceFileManager.FormatProvider)
                        + "  Error Code: " + errorInfo.ErrorCode.ToString(ResourceFileManager.FormatProvider)
                        + errorInfo.ErrorDescription);
                }
                else
                {
                    // Each entry is 4 bytes and only its first byte is the password type. With
                    // size 8 and bytes 1,0,0,0,4,0,0,0 the loop sees types 1 and 4 and sets
                    // MasterPassword and ResetPassword; unknown type codes are ignored.
                    for (int i = 0; i < size; i = i + 4)
                    {
                        switch (dataBuffer[i])
                        {
                            case 1: this.m_PasswordSecurityLevels |= PasswordSecurityLevels.MasterPassword; break;
                            case 4: this.m_PasswordSecurityLevels |= PasswordSecurityLevels.ResetPassword; break;
                            case 3: this.m_PasswordSecurityLevels |= PasswordSecurityLevels.AdjustablePassword; break;
                            case 2: this.m_PasswordSecurityLevels |= PasswordSecurityLevels.OemPassword; break;
                            case 7: this.m_PasswordSecurityLevels |= PasswordSecurityLevels.GHGIdleShutDownPassword; break;
                            case 8: this.m_PasswordSecurityLevels |= PasswordSecurityLevels.GHGVehicleSpeedLimiterPassword; break;
                        }
                    }
                }
            }
            else
            {
                // For other modules a stored value of "000000" means that level is not set.
                ReadData.ReadEcmPasswordData();
                PasswordStructure passwordStructure = this.m_Library.PasswordData.RetrievePasswordRecord(SystemName.Password_Master);
                // When a master password is set, its encrypted value is sent to the module with
                // the setSessionAccess operation as part of this read.
                if (passwordStructure.NewValue != "000000")
                {
                    this.m_PasswordSecurityLevels |= PasswordSecurityLevels.MasterPassword;
                    byte[] dataToWrite = Cryptography.EncryptPassword(passwordStructure.NewValue, (uint)passwordStructure.Operations);

                    this.WriteEcmData.ExecuteOperation("setSessionAccess", dataToWrite, dataToWrite.Length);
                }

                passwordStructure = this.m_Library.PasswordData.RetrievePasswordRecord(SystemName.Password_OEM);
                if (passwordStructure.NewValue != "000000")
                {
                    this.m_PasswordSecurityLevels |= PasswordSecurityLevels.OemPassword;
                }

                passwordStructure = this.m_Library.PasswordData.RetrievePasswordRecord(SystemName.Password_Adjustment);
                if (passwordStructure.NewValue != "000000")
                {
                    this.m_PasswordSecurityLevels |= PasswordSecurityLevels.AdjustablePassword;
                }

                passwordStructure = this.m_Library.PasswordData.RetrievePasswordRecord(SystemName.Password_Reset);
                if (passwordStructure.NewValue != "000000")
                {
                    this.m_PasswordSecurityLevels |= PasswordSecurityLevels.ResetPassword;
                }
            }
        }

        /// <summary>
        /// Validate the password based on the type and password with total checks in it.
        /// </summary>
        /// <param name="systemName">Type of password.</param>
        /// <param name="strPassword">Actual password used for validation.</param>
        /// <returns>A <see cref="System.Boolean"/> value, that returns True, if validation succeeds else returns False.</returns>
        public bool ValidatePassword(SystemName systemName, string strPassword)
        {
            byte[] dataToWrite = new byte[7]; // [first byte] => password type, [2 to 7 bytes] => password.
            byte[] dataCompare;
            string password = string.Empty;
            if (Instance.DemoMode)
            {
                return true;//For disabling password validation in demo mode.
            }

            // More than six characters is rejected before any module access; null or empty goes on
            // as six zero bytes.
            if (strPassword != null && strPassword.Length > 6)
            {
                return false;
            }

            if (strPassword != null && strPassword.Length > 0)
            {
                // Upper-cased before conversion, so "ab12" becomes "AB12" and, once the type byte
                // is set below, a master check sends 1, 'A', 'B', '1', '2', 0, 0.
                password = strPassword.ToUpper();
                dataCompare = System.Text.Encoding.ASCII.GetBytes(password);
            }
            else // For, ECM password
            {
                dataCompare = new byte[6];
            }

            Array.Copy(dataCompare, 0, dataToWrite, 1, dataCompare.Length);
            // Enabled levels are re-read on every call; for non-CORE2 modules with a master
            // password this also sends setSessionAccess again.
            this.ReadPasswordEnabled();// Read enabled password types to validate passwords.
            PasswordSecurityLevels p;

            // Type codes 3, 1, 2 and 4 match the codes ReadPasswordEnabled maps. A level the
            // module has not enabled passes at once; for Master and Reset that also records
            // access, for Adjustable and OEM it does not.
            switch (systemName)
            {
                case SystemName.Password_Adjustment:
                case SystemName.Password_Adjustment_New:
                    if ((this.m_PasswordSecurityLevels & PasswordSecurityLevels.AdjustablePassword) == 0)
                    {
                        return true;
                    }

                    dataToWrite[0] = 3;
                    p = PasswordSecurityLevels.AdjustablePassword;
                    break;

                case SystemName.Password_Master:
                case SystemName.Password_Master_New:
                    if ((this.m_PasswordSecurityLevels & PasswordSecurityLevels.MasterPassword) == 0)
                    {
                        this.m_PasswordSecurityAccess |= PasswordSecurityLevels.MasterPassword;
                        return true;
                    }

                    dataToWrite[0] = 1;
                    p = PasswordSecurityLevels.MasterPassword;
                    break;

                case SystemName.Password_OEM:
                case SystemName.Password_OEM_New:
                    if ((this.m_PasswordSecurityLevels & PasswordSecurityLevels.OemPassword) == 0)
                    {
                        return true;
                    }

                    dataToWrite[0] = 2;
                    p = PasswordSecurityLevels.OemPassword;
                    break;

                case SystemName.Password_Reset:
                case SystemName.Password_Reset_New:
                    if ((this.m_PasswordSecurityLevels & PasswordSecurityLevels.ResetPassword) == 0)
                    {
                        this.m_PasswordSecurityAccess |= PasswordSecurityLevels.ResetPassword;
                        return true;
                    }

                    dataToWrite[0] = 4;
                    p = PasswordSecurityLevels.ResetPassword;
                    break;
                default:
                    // Any other system name ends in an IpclException, after the enabled levels
                    // have already been re-read.
                    throw new IpclException("Input parameter is not a valid password type.") { TitleId = "ERROR!" };
            }

            // Non-CORE2 modules compare against the stored password: an exact ordinal match with
            // the upper-cased input, or a stored "000000", grants the level.
            if (this.LibraryInterface.ModuleId != EcmId.CORE2)// Apex DELTA methodology
            {
                string storedPassword = string.Empty;
                ReadData.ReadEcmPasswordData(systemName, ref storedPassword);
                if (string.CompareOrdinal(storedPassword, password) == 0 || storedPassword == "000000")
                {
                    this.m_PasswordSecurityAccess |= p;
                    return true;
                }
            }
            else if (LibraryInterface.ModuleId == EcmId.CORE2)
            {
                // Second method of password validation, using combination of byte 0=password type and 1-6=password data to validate.
                if (systemName == SystemName.Password_Master || systemName == SystemName.Password_Master_New)
                {
                    // The module answers 1 for a valid password; anything else falls through to
                    // false. On CORE2 only Master and Reset are sent to the module, so an enabled
                    // Adjustable or OEM level gives false.
                    if (this.WriteEcmData.ExecuteOperation("validatePassword", dataToWrite, dataToWrite.Length) == 1)
                    {
                        this.m_PasswordSecurityAccess |= p;
                        return true;
                    }
                }
                else if (systemName == SystemName.Password_Reset || systemName == SystemName.Password_Reset_New)
                {
                    if (this.WriteEcmData.ExecuteOperation("validatePassword", dataToWrite, dataToWrite.Length) == 1)
                    {
                        this.m_PasswordSecurityAccess |= p;
                        return true;
                    }
                }
            }

            // Reached when no check above granted access.
            return false;
        }

        /// <summary>
        /// Reads the TIS ids the CORE2 module supports, filters them through
        /// CheckTisUserSelectableValues and stores the result on the library. A read failure throws
        /// IpclException, which IdentifyModule logs and turns into a false result.
        /// </summary>
        private void ReadSupportedTISs()
        {
            byte[] dataBuffer = new byte[2048];
            int index = 0;

            // Up to 2048 bytes with a 3000 ms timeout; the result is a byte count or -1.
            int size = NativeMethods.ReadSyncData(this.ReadData.ClientId, "_Supported_TIS_IDs", dataBuffer, dataBuffer.Length, 3000);

            if (size == -1)
            {
                IpclErrorInformation errorInfo = new IpclErrorInformation();
                NativeMethods.GetLastErrorInformation(ref errorInfo);
                throw new IpclException(
                    "Error during read _Supported_TIS_IDs. Error Type" + errorInfo.ErrorType.ToString(ResourceFileManager.FormatProvider) +
                    "  Error Code: " + errorInfo.ErrorCode.ToString(ResourceFileManager.FormatProvider)
                    + errorInfo.ErrorDescription);
            }
            else
            {
                Int16 tisCount = (Int16)(size / 4); //size is in bytes and each TIS value is 4 bytes hence we divide size by 4 to get the
                //number of TIS present in byte
                Int16[] supportedTISarray = new Int16[tisCount];

                for (int i = 0; i < tisCount; i++)
                {
                    // Each TIS id is the first two bytes of its 4-byte entry, little-endian: bytes
                    // 34 12 00 00 give 0x34 + (0x12 << 8) = 0x1234. The upper two bytes are
                    // skipped, and 2048 bytes hold at most 512 ids.
                    supportedTISarray[i] = (short)(dataBuffer[index] + (dataBuffer[index + 1] << 8));
                    index = index + 4;
                }

                this.m_Library.SupportedTisIds = CheckTisUserSelectableValues(supportedTISarray);
            }

            // Runs only after a successful read; the error path throws before reaching it.
            VerifyLibraryIntegrity();
        }

        /// <summary>
        /// Reads the user selectable  value corresponding to  user selectable name for each tis.
        /// </summary>
        /// <param name="supportedTISs">array of all supported TIS id's for the particular calibration input when loaded</param>
        /// <returns>returns only those tis id's which are defined in the List</returns>
        public Int16[] CheckTisUserSelectableValues(Int16[] supportedTISs)
        {
            SqlCeResultSet resultSet = null;
            SystemName userSelectableNames;
            List<int> systemName;
            List<short> sufidyTisList = new List<short>();
            // Opens its own connection to the local SQL Server Compact database named by
            // ReadData.ConnectionString; finally closes it on every path.
            SqlCeConnection connection = new SqlCeConnection(this.ReadData.ConnectionString);
            connection.Open();
            try
            {
                foreach (short tisSupported in supportedTISs)
                {
                    // Fetches only rows of Type 2 for this TIS; the TIS id goes in as a parameter
                    // rather than into the SQL text.
                    SqlCeCommand command = new SqlCeCommand("SELECT System_Name_ID, Type FROM Core2ParameterConfig where Tis_ID = @TisId AND (Type = 2)", connection);
                    command.Parameters.AddWithValue("@TisId", tisSupported);
                    resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                    systemName = new List<int>();
                    bool userSelValue = false;
                    bool isUserSelectableName = false;
                    if (resultSet != null)
                    {
                        while (resultSet.Read())
                        {
                            systemName.Add((int)resultSet.GetInt32(0));
                        }

                        // Per TIS: no Type 2 rows keeps it; rows with no user_selectable name keep
                        // it; rows with user_selectable names keep it only if one of those
                        // features reads true from the module, stopping at the first true.
                        if (systemName.Count == 0)
                        {
                            sufidyTisList.Add(tisSupported);
                        }
                        else
                        {
                            foreach (int user in systemName)
                            {
                                userSelectableNames = (SystemName)user;
                                // The match is on the enum name of the id, without case through
                                // ToLower; an id with no enum name turns into its number as text
                                // and never matches.
                                if (userSelectableNames.ToString().ToLower().Contains("user_selectable"))
                                {
                                    isUserSelectableName = true;
                                    // Reads the feature's on/off state from the module through the
                                    // shared reader; userSelValue starts false for each TIS and
                                    // carries over between names.
                                    Instance.ReadData.ReadEcmFeatureData((SystemName)user, ref userSelValue);
                                    if (userSelValue)
                                    {
                                        sufidyTisList.Add(tisSupported);
                                        break;
                                    }
                                }

                            }
                            if (!isUserSelectableName && systemName.Count > 0)
                            {
                                sufidyTisList.Add(tisSupported);
                            }
                        }
                    }
                    else
                    {
                        LoggingManager.Logger.Log(LoggingLevels.Debug, "From FindUserSelectableNameForTis(): a system name for an user selectable name can't be found.");
                    }
                }
                return sufidyTisList.ToArray();
            }
            catch (Exception ex)
            {
                // On error the TIS ids accepted so far are still returned, so a failure part way
                // drops the rest of the list rather than all of it.
                LoggingManager.Logger.Log(LoggingLevels.Error, "FindUserSelectableNameForTis(): getting user selectable for a TIS  encountered an error: " + ex.Message + ex.StackTrace);
            }
            finally
            {
                connection.Close();
            }

            return sufidyTisList.ToArray();
        }

        /// <summary>
        /// Checks whether the Core2 cal is ADEPT cal or not
        /// </summary>
        /// <returns> true if the cal is adept cal, else false. </returns>
        public bool IsAdeptCal()
        {
            // True only for a CORE2 module with a library, when at least one of the two TIS ids is
            // supported and the user-selectable feature read for a supported one is true. Features
            // are read only for supported TIS ids, and any read error is logged and gives false.
            bool smartProCruiseCtrlUserSelectable = false;
            bool intelCoastMgmntUserSelectable = false;

            try
            {
                // Instance is this same object, so Instance.DeviceInfo and this.m_Library describe
                // the same module.
                if (Instance.DeviceInfo.EcmId == (short)EcmId.CORE2 && this.m_Library != null)
                {
                    if (this.m_Library.IsTisSupported(6153) || this.m_Library.IsTisSupported(5652))
                    {
                        if (this.m_Library.IsTisSupported(6153))
                        {
                            Instance.ReadData.ReadEcmFeatureData(SystemName.Intelligent_Coast_Management_Ver2_User_Selectable, ref smartProCruiseCtrlUserSelectable);
                        }

                        if (this.m_Library.IsTisSupported(5652))
                        {
                            Instance.ReadData.ReadEcmFeatureData(SystemName.Intelligent_Coast_Management_User_Selectable, ref intelCoastMgmntUserSelectable);
                        }

                        if (smartProCruiseCtrlUserSelectable || intelCoastMgmntUserSelectable)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Error occurred while checking for Adept TIS. Exception : " + ex.Message + ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Checks whether the Core2 cal is Smart Advantage or not
        /// </summary>
        /// <returns> true if the cal is Smart Advantage, else false. </returns>
        public bool IsSmartAdvantageCal()
        {
            // One TIS id leads to the Smart_Torque_2_Enable feature read, the other to the IsSmart
            // trim check; either being true makes the result true, and any exception gives false.
            bool isSmartEnabled = false;
            bool isSmart2Enabled = false;

            try
            {
                if (Instance.DeviceInfo.EcmId == (short)EcmId.CORE2 && this.m_Library != null)
                {
                    if (this.m_Library.IsTisSupported(5478) || this.m_Library.IsTisSupported(5730))
                    {
                        if (this.m_Library.IsTisSupported(5478))
                        {
                            Instance.ReadData.ReadEcmFeatureData(SystemName.Smart_Torque_2_Enable, ref isSmart2Enabled);
                        }

                        if (this.m_Library.IsTisSupported(5730))
                        {
                            isSmartEnabled = IsSmart();
                        }

                        if (isSmartEnabled || isSmart2Enabled)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Error occurred while checking for Smart Advantage TIS. Exception : " + ex.Message + ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Checks whether the Core2 cal is Predictive Cruise Control or not
        /// </summary>
        /// <returns> true if the cal is Predictive Cruise Control, else false. </returns>
        public bool IsPredictiveCruiseControlCal()
        {
            // Both TIS ids must be supported and all four cruise control type features, user
            // selectable and enabled for both the base and the extension, must read true; any
            // error is logged and gives false.
            bool isCctMultiUserSelect = false, isCctMultiEnableSelect = false, isCctExtUserSelect = false, isCctExtEnableSelect = false;

            try
            {
                if (Instance.DeviceInfo.EcmId == (short)EcmId.CORE2 && this.m_Library != null)
                {
                    if (this.m_Library.IsTisSupported(5651) && this.m_Library.IsTisSupported(5793))
                    {
                        Instance.ReadData.ReadEcmFeatureData(SystemName.Cruise_Control_Type_User_Selectable, ref isCctMultiUserSelect);
                        Instance.ReadData.ReadEcmFeatureData(SystemName.Cruise_Control_Type_Enable, ref isCctMultiEnableSelect);
                        Instance.ReadData.ReadEcmFeatureData(SystemName.Cruise_Control_Type_Extension_User_Selectable, ref isCctExtUserSelect);
                        Instance.ReadData.ReadEcmFeatureData(SystemName.Cruise_Control_Type_Extension_Enable, ref isCctExtEnableSelect);

                        // finalize the Predictive Cruise Control Type for the calibration
                        if (isCctMultiUserSelect && isCctMultiEnableSelect && isCctExtUserSelect && isCctExtEnableSelect)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Error occurred while checking for PCC TIS. Exception : " + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Checks whether the Smart Torque option is the only selected speed torque option
        /// </summary>
        /// <returns> true if Smart Torque is selected, else false. </returns>
        public bool IsSmart()
        {
            // True only when the Speed_Torque_Options_Selection trim has exactly one selection and
            // its value is 2; two selections give false even if one of them is 2. A missing record
            // or library error is logged and gives false.
            bool isSmartTorque = false;
            try
            {
                TrimStructure trimStructure = Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.Speed_Torque_Options_Selection);

                if (trimStructure.Selection.Length == 1 && trimStructure.Selection[0].Value == 2)
                {
                    isSmartTorque = true;
                }
                else
                {
                    isSmartTorque = false;
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Error occurred while checking SMART_TORQUE_2 selection : " + ex.Message + ex.StackTrace);
                isSmartTorque = false;
            }

            return isSmartTorque;
        }

        #region Native methods

        /// <summary>
        /// P/Invoke declarations for the IPCL native library. Declarations without a
        /// CallingConvention use the platform default, StdCall on Windows, while the others are
        /// Cdecl; each must match how the native export is built. GetModuleId's byte result is
        /// compared as sbyte against -1 by IdentifyModule.
        /// </summary>
        protected class NativeMethods
        {
            /// <summary>
            /// Strings are marshalled as ANSI; BestFitMapping off with ThrowOnUnmappableChar makes
            /// a character with no ANSI form raise an exception instead of being replaced.
            /// </summary>
            [DllImport("IPCL(PC).dll", EntryPoint = "IdentifyDevice", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte IdentifyDevice(string devicePrefix, short dlaChannelId, ref DeviceInformationStructure di);

            [DllImport("IPCL(PC).dll", EntryPoint = "GetModuleId", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl,
               BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte GetModuleId(byte[] moduleIdBuffer, string devicePrefix, int deviceId);

            [DllImport("IPCL(PC).dll", EntryPoint = "GetProductIdCpp", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte GetProductIdCpp(byte[] productIdBuffer, string dvicePrefix, int channelId);

            [DllImport("IPCL(PC).dll", EntryPoint = "GetApplicationIdCpp", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte GetApplicationIdCpp(byte[] appIdBuffer, string devicePrefix, int channelId);

            [DllImport("IPCL(PC).dll", EntryPoint = "GetSoftwarePhaseCpp", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte GetSoftwarePhaseCpp(byte[] appIdBuffer, string devicePrefix, int channelId, [MarshalAs(UnmanagedType.Bool)] bool isCm500);

            // RP1210APIs
            [DllImport("IPCL(PC).dll", EntryPoint = "RP1210OpenConnection", CharSet = System.Runtime.InteropServices.CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte RP1210OpenConnection(short device, string devicePrefix, short protocol, int txBufferSize, int rxBufferSize, short packetizingInMessages);

            [DllImport("IPCL(PC).dll", EntryPoint = "RP1210CloseConnection")]
            public static extern byte RP1210CloseConnection(short clientId);

            [DllImport("IPCL(PC).dll", EntryPoint = "GetLastErrorInformation", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern void GetLastErrorInformation(ref IpclErrorInformation error);

            #region Protected interfaces

            /// <summary>
            /// Callers above treat the result as the number of bytes written to value, or -1 on
            /// failure, after which GetLastErrorInformation gives details; timeoutMsec is in
            /// milliseconds.
            /// </summary>
            [DllImport("IPCL(PC).dll", EntryPoint = "ReadSyncData", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern int ReadSyncData(byte clientId, string strParamName, byte[] value, int bufferSize, int timeoutMsec);

            [DllImport("IPCL(PC).dll", EntryPoint = "ReadSyncArrayData", CharSet = System.Runtime.InteropServices.CharSet.Ansi, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern int ReadSyncArrayData(byte clientId, string strParamName, byte[] value, ref int elementCount, int bufferSize);

            [DllImport("IPCL(PC).dll", EntryPoint = "ReadRoadRelay1939Data", CharSet = System.Runtime.InteropServices.CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
            public static extern byte ReadRoadRelay1939Data(byte clientId, short ntn, short offset, short length, byte[] dataBuffer);

            [DllImport("IPCL(PC).dll", EntryPoint = "ClipOpenConnection", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
            public static extern byte ClipOpenConnection(byte loader, short deviceId, byte encryptionLevel, string devicePrefix, string configurationUrl, string applicationPath, byte[] toolContext, int toolContextLength);

            [DllImport("IPCL(PC).dll", EntryPoint = "CloseConnection")]
            public static extern sbyte CloseConnection(byte clientId);

            [DllImport("IPCL(PC).dll", EntryPoint = "ShutDownIpcl")]
            public static extern void ShutDownIpcl();

            #endregion

            /// <summary>
            /// Private constructor, since the class only holds static declarations.
            /// </summary>
            private NativeMethods()
            {
            }
        }
        #endregion

        /// <summary>
        /// Filled by GetLastErrorInformation by reference. As a C# struct its fields are laid out
        /// in declaration order, so the two shorts and the inline string must keep this order and
        /// size to match the native record.
        /// </summary>
        public struct IpclErrorInformation
        {
            #region Member Fields

            private short m_ErrorType;
            private short m_ErrorCode;
            /// <summary>
            /// An inline character buffer of 2560 characters rather than a pointer; the marshaller
            /// reads the text up to the first null within it, and the native record must reserve
            /// the same size.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2560)]
            private string m_ErrorDescription;

            #endregion

            #region Properties

            public short ErrorType
            {
                get
                {
                    return this.m_ErrorType;
                }

                set
                {
                    this.m_ErrorType = value;
                }
            }

            public short ErrorCode
            {
                get
                {
                    return this.m_ErrorCode;
                }

                set
                {
                    this.m_ErrorCode = value;
                }
            }

            public string ErrorDescription
            {
                get
                {
                    return this.m_ErrorDescription;
                }

                set
                {
                    this.m_ErrorDescription = value;
                }
            }

            #endregion
        }
    }
}
