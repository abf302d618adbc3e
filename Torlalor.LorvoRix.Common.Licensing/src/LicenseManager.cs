using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Management;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.ComponentModel;
using System.Threading;
using MultilingualFramework.ViewModels;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.SecurityServices;
using System.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OSWrapper;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// Finally the singleton class to access the License manager
    /// </summary>
    public class LicenseManager : ILicenseInterface
    {
        /// <summary>
        /// Path of the installed License info file.
        /// </summary>
        private string m_LicensePath;

        /// <summary>
        /// Path of the License xml, where all license information is stored.
        /// </summary>
        private string m_LicenseXmlPath;

        /// <summary>
        /// Path of the Registration xml, where all user registration information is stored.
        /// </summary>
        private string m_RegistrationPath;

        /// <summary>
        /// Version numner of the current build, sent for Licence update checking in web.
        /// </summary>
        private string m_Version;

        /// <summary>
        /// Path to which Web Output is redirected
        /// </summary>
        private string m_WebOutputPath;

        /// <summary>
        /// For which Environment the Product it targeted [CPLP]
        /// </summary>
        private string m_Environment;

        /// <summary>
        /// Indicates whether the PCID has changed
        /// </summary>
        private bool m_PcidChanged;

        /// <summary>
        /// delegate 
        /// </summary>
        public delegate void LicenseUpdated();

        /// <summary>
        /// Event to update the license when a period license has been implemented
        /// </summary>
        public event LicenseUpdated NotifyLicenseUpdate;

        /// <summary>
        /// clears OAM cookie
        /// </summary>
        public void clearOAMcookie()
        {
            LdapValidation.OAMAuthnCookie = string.Empty;
        }

        /// <summary>
        /// Initializes the native license manager for a non PC device
        /// </summary>
        /// <param name="param">pcid and device type</param>
        private void InitializeForOtherLicense(object param)
        {
            // Runs on the thread started by CallCELicenseInitOnThread, so param must be the object
            // array built there: element 0 is the PCID string and element 1 the device type number
            // (3 or 2). The native result is stored in the static ShortCEResult field, and the
            // caller reads that field only after Join has returned.
            object[] parameters = (object[])param;
            NativeMethods.ShortCEResult = NativeMethods.InitializeCELicenseManager(m_LicensePath, (string)parameters[0], Convert.ToInt32(parameters[1]));
            CheckNativeLibraryIntegrity();
        }

        /// <summary>
        /// Event raised when the PCID has changed
        /// </summary>
        public event EventHandler PcidChangedEvent;

        /// <summary>
        /// LdapUserName used Provide data to Launcher Control
        /// </summary>
        public string LDAPUserName = "";

        /// <summary>
        /// LdapPassword used Provide data to Launcher Control
        /// </summary>
        public string LDAPPassword = "";

        /// <summary>
        /// Base address of the licence portal, set by the host; when empty, the environment's own.
        /// </summary>
        public string PortalUrl = "";

        #region Resource file singleton

        /// <summary>
        /// The resource manager is created on the first read of ResourceFile and reused afterwards.
        /// It looks up the LicensingResources base name inside the executing assembly.
        /// </summary>
        static ResourceManager resourceManager = null;
        /// <summary>
        /// Resource Manager
        /// </summary>
        public static ResourceManager ResourceFile
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager(
                        "Torlalor.LorvoRix.Common.Licensing.LicensingResources",
                        Assembly.GetExecutingAssembly()
                    );
                }
                return resourceManager;
            }
        }
        #endregion

        #region Singleton Methods

        /// <summary>
        /// private contructor
        /// </summary>
        private LicenseManager()
        {
        }
        /// <summary>
        /// volatile makes the write of the new instance visible to threads that run the unlocked
        /// first null check in LicenseInstance.
        /// </summary>
        private static volatile LicenseManager uniqueInstance;
        private static Mutex instanceMutex = new Mutex();
        /// <summary>
        /// Property to access the singleton instance
        /// </summary>
        public static LicenseManager LicenseInstance
        {
            get
            {
                if (uniqueInstance == null)
                {
                    // The second null check runs after WaitOne, so a thread that waited while
                    // another thread was constructing does not replace the instance built
                    // meanwhile.
                    if (instanceMutex.WaitOne() && uniqueInstance == null)
                    {
                        uniqueInstance = new LicenseManager();
                    }
                }
                return uniqueInstance;
            }
        }

        #endregion Singleton Methods

        #region License Instance Methods
        /// <summary>
        /// Every write of License.xml or Registration.xml in this class is followed by CrcFile
        /// under the key LicenseInformation or Registration. The loaders and the registration check
        /// call ValidateFileCrc with the same keys and reject the file when it fails.
        /// </summary>
        private ISecurityService m_SecurityService = new SecurityService();

        /// <summary>
        /// PCID beforeENCT 9/16/2010 Release.
        /// </summary>
        private string m_OldPCID = string.Empty;

        /// <summary>
        /// property for accessing Registration information
        /// </summary>
        private RegistrationXml m_RegistrationDetail;

        /// <summary>
        /// Filled by GetPC_IdentifiersID and compared against the stored values by both security
        /// checks. m_CPU_Id actually holds the baseboard serial numbers reported by WMI.
        /// </summary>
        private string m_CPU_Id = string.Empty;
        private string m_BIOS_Id = string.Empty;
        private string m_CDrive_VolumeNumber = string.Empty;

        /// <summary>
        /// Property for accessing Registration information
        /// </summary>
        public RegistrationXml RegistrationDetail
        {
            get
            {
                // Loads lazily. LoadRegistrationData assigns m_RegistrationDetail itself, and when
                // Registration.xml is missing it writes an empty RegistrationXml file to disk as a
                // side effect of this read.
                if (m_RegistrationDetail == null)
                {
                    LoadRegistrationData();
                }
                return m_RegistrationDetail;
            }
            set
            {
                m_RegistrationDetail = value;
            }
        }

        /// <summary>
        /// People are not allowed to simply ‘create’ a license without integrity checks
        /// </summary>
        /// <param name="licensePath">The install location of the license file</param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public bool Initialize(string licensePath, string version, string environment)
        {
            // Paths are joined with a backslash, so licensePath is expected without a trailing
            // separator: a folder D gives D\License.xml. UpdateHardwareId joins without a
            // separator and so expects the opposite.
            m_LicenseXmlPath = licensePath + "\\License.xml";
            m_WebOutputPath = licensePath + "\\WebOutput.html";
            m_RegistrationPath = licensePath + "\\Registration.xml";
            m_Environment = environment;
            m_LicensePath = licensePath;
            m_Version = version;

            // Returns the result of InitializePS. InitializeLicenses throws instead of returning
            // false when either security check reports a mismatch.
            return InitializeLicenses();
        }

        /// <summary>
        /// method to initialize licenses from hardware or xml
        /// </summary>
        /// <returns></returns>
        public bool InitializeLicenses()
        {
            // The new object is replaced by the out value of LoadLicenseDatabase. That value is
            // either the parsed License.xml or a freshly written file holding only this machine's
            // hardware identifiers.
            LicenseXml licenseInformation = new LicenseXml();
            //
            //Read information from the License xml and check that information generated hasn’t been switched from a known license manager file
            //
            LoadLicenseDatabase(out licenseInformation);
            // CheckLicenseSecurity returns true when any non-empty current hardware identifier
            // differs from the one stored in License.xml, or when the check itself throws. Either
            // case stops initialisation here, before any native call.
            if (CheckLicenseSecurity(licenseInformation))
            {
                throw new LicenseCorruptException();
            }
            //
            //Load network location of the Registraion file and remove data in License file if location changed.
            //
            ChangeRegistrationLocation(licenseInformation);
            //
            //Check the security of the Registration xml
            //
            LoadRegistrationData();
            // Registration data must be loaded before this check because the check reads
            // m_RegistrationDetail. A checksum failure inside the check is caught there and
            // reported as true, so it surfaces here as RegistrationCorruptException. Afterwards
            // InitializeCE handles indexes 1 and up before InitializePS handles index 0, so the
            // native library is left initialised for the PC.
            if (CheckRegistrationSecurity())
            {
                throw new RegistrationCorruptException();
            }
            //
            //Init all licenses except PowerSpec
            //
            InitializeCE(licenseInformation, false);
            //
            //Init the PowerSpec license
            //
            return InitializePS(licenseInformation);
        }

        /// <summary>
        /// ChangeRegistrationLocation
        /// </summary>
        /// <param name="licenseInformation"></param>
        private void ChangeRegistrationLocation(LicenseXml licenseInformation)
        {
            // Only the first UserData entry is looked at. When License.xml still carries one,
            // WriteUserInforamtionToXML copies it into Registration.xml if that file has no user
            // yet, and then rewrites License.xml without it.
            if ((licenseInformation.UserData.Count > 0) && (licenseInformation.UserData[0] != null))
            {
                WriteUserInforamtionToXML(licenseInformation);
            }
        }

        /// <summary>
        /// Generate random number from native license manager
        /// </summary>
        /// <returns></returns>
        public string GenerateRandomNumber()
        {
            // Capacity 7 is one more than the length 6 passed to the native call. The returned
            // string is whatever the native side wrote into the buffer.
            StringBuilder RandomNumber = new StringBuilder(7);
            NativeMethods.GenerateRandomNumber(RandomNumber, 6);
            CheckNativeLibraryIntegrity();
            return RandomNumber.ToString();
        }

        /// <summary>
        /// Initialize the PowerSpec license
        /// </summary>
        /// <param name="licenseInformation"></param>
        /// <returns></returns>
        private bool InitializePS(LicenseXml licenseInformation)
        {
            // statusMessage starts empty. On the existing-license path nothing sets it before the
            // finally block, which then fills it from AccessLevel.
            string statusMessage = "";
            bool licenseSuccess = false;
            string licenseContent = string.Empty;

            // licenseCount stays 0 throughout, because this method only deals with the PC entry at
            // index 0 of both the XML device list and m_Licenses.
            int licenseCount = 0;

            // First-run path. With no device entries in License.xml, the native library
            // initialises from the folder alone, and its result is then written into License.xml
            // as the first device.
            if (licenseInformation == null || licenseInformation.Devices == null || licenseInformation.Devices.Count == 0)
            {
                //
                //There is no license file in the xml, try license manager
                //
                try
                {
                    // Initialisation runs on a separate thread that is joined at once. Its return
                    // code is available only through NativeMethods.ShortResult, which is read on
                    // the next line.
                    CallLicenseInitOnThread(m_LicensePath);
                    // CheckReturnCodes throws a typed LicenseException for a known error code. The
                    // catch below logs it and lets only the expired and pending-expiration kinds
                    // escape.
                    CheckReturnCodes(NativeMethods.ShortResult);
                    CheckNativeLibraryIntegrity();
                    //
                    // generate new pcid.
                    //
                    Thread SETA = new Thread(GenerateLicenseWithUniquePCID);
                    // CheckForUniquePcid runs on its own single-threaded-apartment thread and is
                    // joined. Any PCID it regenerates is therefore settled before DeviceId is read
                    // for the XML write below.
                    SETA.SetApartmentState(ApartmentState.STA);
                    SETA.Start();
                    SETA.Join();
                    // License.xml has no devices on this path. WriteLicenseToXML therefore appends
                    // a new device holding the native PCID and the Base64 of the native license
                    // bytes, whatever index is passed.
                    WriteLicenseToXML(DeviceId, GetLicenseContents(), licenseCount);
                }
                catch (Exception exception)
                {
                    LoggingManager.Logger.Log(
                                        LoggingLevels.ERROR,
                                        "LicenseManger-InitializePS() caught an exception, exp ="
                                        + exception.Message + exception.StackTrace
                                       );
                    LoggingManager.Logger.WriteLogToFile();
                    // Expired and pending-expiration licenses are still saved, so that License.xml
                    // matches the native state, and are then rethrown. Any other exception is only
                    // logged, and the method goes on to report success.
                    if (exception is LicenseExpiredException || exception is LicensePendingExpirationException)
                    {
                        WriteLicenseToXML(DeviceId, GetLicenseContents(), licenseCount);
                        throw;
                    }
                }
                finally
                {
                    // The finally block runs on success, on swallowed errors and before a rethrow,
                    // so m_Licenses gains a PC entry on this path even when an exception escapes.
                    // An AccessLevel of 0 or Veps gives the NotLicensed text and anything else
                    // gives Licensed. A level below 2 is stored as LicenseTypes.Default.
                    if (AccessLevel == 0 || AccessLevel == LicenseTypes.Veps)
                    {
                        statusMessage = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed");
                    }
                    else
                    {
                        statusMessage = CommonViewModel.GetLocalizedContent("Licensing_Licensed");
                    }
                    License tempLicense = new License(DeviceId, AccessLevel, statusMessage, ExpirationDate, "PC");
                    if ((int)AccessLevel < 2) tempLicense.LicenseType = LicenseTypes.Default;
                    m_Licenses.Add(tempLicense);
                    licenseSuccess = true;
                }
                return licenseSuccess;
            }
            // Existing-license path. The stored PC entry replaces slot 0 of m_Licenses, or becomes
            // slot 0 when the list is still empty, and its LicenseContents supply the bytes for
            // the temporary binary file.
            if (licenseInformation.Devices.Count > 0)
            {
                if (m_Licenses.Count == 0)
                {
                    m_Licenses.Add(licenseInformation.Devices[licenseCount]);
                }
                else
                {
                    m_Licenses[licenseCount] = licenseInformation.Devices[licenseCount];
                }
                licenseContent = m_Licenses[licenseCount].LicenseContents;
            }
            // LicenseContents must be Base64 as written by WriteLicenseToXML. A null value makes
            // Convert.FromBase64String throw ArgumentNullException, and an empty string gives a
            // zero-length file.
            byte[] decodedString = Convert.FromBase64String(licenseContent);
            // The decoded bytes go to TempLicense.bin in the license folder before the native
            // initialiser is pointed at that same folder.
            if (WriteTemporaryBinfile(m_LicensePath, decodedString))
            {
                //
                //Check licenses in the xml file and update
                //
                try
                {
                    CallLicenseInitOnThread(m_LicensePath);
                    CheckReturnCodes(NativeMethods.ShortResult);
                    CheckNativeLibraryIntegrity();
                    // When the native PCID differs from the stored one, the old entry is removed
                    // and a fresh entry is appended. With more than one entry the fresh one ends
                    // up at the end of the list, and slot 0 is overwritten by the finally block in
                    // any case.
                    if (m_Licenses[licenseCount].Pcid != DeviceId)
                    {
                        m_Licenses.RemoveAt(licenseCount);
                        License tempLicense = new License(DeviceId, AccessLevel, statusMessage, ExpirationDate, "PC");
                        if ((int)AccessLevel < 2) tempLicense.LicenseType = LicenseTypes.Default;
                        m_Licenses.Add(tempLicense);
                    }
                    // Saves the current native PCID and the native license bytes into device 0 of
                    // License.xml.
                    WriteLicenseToXML(DeviceId, GetLicenseContents(), licenseCount);
                }
                finally
                {
                    // This path has no catch, so native errors propagate to the caller, but only
                    // after this block has rebuilt slot 0. The rebuilt entry keeps the PCID and
                    // LastValidation stored in the XML and takes the access level and expiration
                    // from the native library.
                    if (String.IsNullOrEmpty(statusMessage))
                    {
                        if (AccessLevel == 0 || AccessLevel == LicenseTypes.Veps)
                        {
                            statusMessage = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed");
                        }
                        else
                        {
                            statusMessage = CommonViewModel.GetLocalizedContent("Licensing_Licensed");
                        }
                    }
                    License tempLicense = new License(
                        licenseInformation.Devices[licenseCount].Pcid.ToString(CultureInfo.InvariantCulture),
                        AccessLevel,
                        statusMessage,
                        ExpirationDate,
                        "PC");
                    tempLicense.LastValidation = licenseInformation.Devices[licenseCount].LastValidation;
                    // This checks the LicenseType that the License constructor set on the new
                    // entry rather than AccessLevel itself. Values below 2 become
                    // LicenseTypes.Default.
                    if ((int)tempLicense.LicenseType < 2) tempLicense.LicenseType = LicenseTypes.Default;
                    m_Licenses[licenseCount] = tempLicense;
                }
                licenseSuccess = true;
            }
            return licenseSuccess;
        }

        /// <summary>
        /// Initialize all CE licenses
        /// </summary>
        private bool InitializeCE(LicenseXml licenseInformation, bool isObtainingLicense)
        {
            // isObtainingLicense is false when called from InitializeLicenses and true from
            // GetLicenseOnline and GetRegistrationLicense. Only when it is true does a device
            // without stored contents get its native contents saved and an entry built from native
            // state.
            string statusMessage = "";
            bool licenseSuccess = false;
            string licenseContent = string.Empty;
            byte[] licenseBytes;
            bool isLicenseExpired = false;

            if (licenseInformation != null || licenseInformation.Devices != null)
            {
                // Index 0 is the PC and is handled by InitializePS, so device entries are
                // processed only when there are at least two. With a single device the method
                // returns false.
                if (licenseInformation.Devices.Count > 1)
                {
                    //starting COunt from one since first device always be PC and
                    //will be initializaed with PowerSpec initialization
                    for (int licenseCount = 1; licenseCount < licenseInformation.Devices.Count; licenseCount++)
                    {
                        isLicenseExpired = false;
                        // Device with no stored license. The native library is initialised for
                        // this device's PCID. The continue statements skip the Base64 block below,
                        // but only after the finally block has appended an entry to m_Licenses.
                        if (licenseInformation.Devices[licenseCount].LicenseContents == null ||
                            licenseInformation.Devices[licenseCount].LicenseContents == string.Empty)
                        {
                            //
                            //There is no license file in the xml, try license manager
                            //
                            try
                            {
                                // A DeviceType of QC5600 maps to native device type 3, and every
                                // other type maps to 2. The same mapping is used wherever a device
                                // is initialised in this class.
                                int ceDeviceType = licenseInformation.Devices[licenseCount].DeviceType.ToString() ==
                                    "QC5600" ? 3 : 2;
                                CallCELicenseInitOnThread(licenseInformation.Devices[licenseCount].Pcid, ceDeviceType);
                                if (isObtainingLicense)
                                {
                                    licenseBytes = GetLicenseContents();
                                    // The first argument is the PCID that the native library
                                    // reports after this initialisation, not the PCID stored for
                                    // the entry. WriteLicenseToXML stores it at licenseCount.
                                    WriteLicenseToXML(DeviceId, licenseBytes, licenseCount);
                                }
                                continue;
                            }
                            catch (Exception exception)
                            {
                                LoggingManager.Logger.Log(
                                                    LoggingLevels.ERROR,
                                                    "LicenseManger-InitializeCE() caught an exception, exp ="
                                                    + exception.Message + exception.StackTrace
                                                   );
                                LoggingManager.Logger.WriteLogToFile();
                                // Expired and pending licenses are still saved. Only an expired
                                // one sets the flag that selects the expired status text in the
                                // finally block. Other failures are logged and the device is
                                // skipped.
                                if (exception is LicenseExpiredException || exception is LicensePendingExpirationException)
                                {
                                    licenseBytes = GetLicenseContents();
                                    WriteLicenseToXML(DeviceId, licenseBytes, licenseCount);
                                    if (exception is LicenseExpiredException)
                                    {
                                        isLicenseExpired = true;
                                    }
                                }
                                continue;
                            }
                            finally
                            {
                                // The entry is chosen as follows. When obtaining, it is built from
                                // native state and typed Default below access level 2. When not
                                // obtaining and the stored contents are exactly an empty string,
                                // it is a NotLicensed PowerSpec entry with no expiration.
                                // Otherwise it is an expired entry if flagged, or else an empty
                                // License.
                                License tempLicense = new License();
                                if (isObtainingLicense)
                                {
                                    if (AccessLevel == 0 || AccessLevel == LicenseTypes.Veps)
                                    {
                                        statusMessage = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed");
                                    }
                                    else
                                    {
                                        statusMessage = CommonViewModel.GetLocalizedContent("Licensing_Licensed");
                                    }
                                    tempLicense = new License(DeviceId, AccessLevel, statusMessage, ExpirationDate, licenseInformation.Devices[licenseCount].DeviceType);
                                    if ((int)AccessLevel < 2) tempLicense.LicenseType = LicenseTypes.Default;
                                }
                                else
                                    if (!isObtainingLicense && licenseInformation.Devices[licenseCount].LicenseContents == string.Empty)
                                    {
                                        statusMessage = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed");
                                        tempLicense = new License(
                                        DeviceId, LicenseTypes.PowerSpec, statusMessage, "", 
                                        licenseInformation.Devices[licenseCount].DeviceType);
                                    }
                                    else if (isLicenseExpired)
                                    {
                                        statusMessage = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed") +
                                            ", " +
                                            CommonViewModel.GetLocalizedContent("Licensing_LicenseExpiredStatusString");
                                        tempLicense = new License(DeviceId, LicenseTypes.PowerSpec, 
                                            statusMessage, ExpirationDate, licenseInformation.Devices[licenseCount].DeviceType);
                                    }
                                //
                                //License present in the xml, add device to license list
                                //
                                m_Licenses.Add(tempLicense);
                                licenseSuccess = true;
                            }

                        }
                        // From here on m_Licenses is the same list object deserialised from
                        // License.xml. The RemoveAt, Add and slot writes that follow therefore
                        // also change licenseInformation.Devices, and entries added earlier by
                        // this method are no longer in m_Licenses.
                        m_Licenses = licenseInformation.Devices;
                        if (m_Licenses.Count > 1)
                        {
                            // The loop guarantees at least two entries here, so licenseContent is
                            // this device's stored Base64 contents.
                            licenseContent = m_Licenses[licenseCount].LicenseContents;
                        }
                        byte[] decodedString = Convert.FromBase64String(licenseContent);
                        // As for the PC, the decoded bytes are written to TempLicense.bin before
                        // the device initialiser runs.
                        if (WriteTemporaryBinfile(m_LicensePath, decodedString))
                        {
                            //
                            //Check licenses in the xml file and update
                            //
                            try
                            {
                                int ceDeviceType = m_Licenses[licenseCount].DeviceType.ToString() ==
                                    "QC5600" ? 3 : 2;
                                CallCELicenseInitOnThread(licenseInformation.Devices[licenseCount].Pcid, ceDeviceType);
                                // In this branch the device result code is checked. Any exception
                                // in this try block, whatever its kind, sets isLicenseExpired in
                                // the bare catch below.
                                CheckReturnCodes(NativeMethods.ShortCEResult);
                                CheckNativeLibraryIntegrity();
                                // If the native PCID differs, the stored entry is dropped and an
                                // entry built from native state is appended. This shifts later
                                // devices down by one in the shared list.
                                if (m_Licenses[licenseCount].Pcid != DeviceId)
                                {
                                    m_Licenses.RemoveAt(licenseCount);
                                    License tempLicense = new License(
                                        DeviceId, AccessLevel, statusMessage, ExpirationDate, 
                                        licenseInformation.Devices[licenseCount].DeviceType);
                                    if ((int)AccessLevel < 2) tempLicense.LicenseType = LicenseTypes.Default;
                                    m_Licenses.Add(tempLicense);
                                }
                                licenseBytes = GetLicenseContents();
                                WriteLicenseToXML(DeviceId, licenseBytes, licenseCount);
                            }
                            catch
                            {
                                isLicenseExpired = true;
                            }
                            finally
                            {
                                // The entry finally written to the slot is built from DeviceId and
                                // LicenseTypes.PowerSpec. Its status is chosen from AccessLevel,
                                // and it is replaced by the NotLicensed-plus-expired text when any
                                // failure occurred above.
                                License tempLicense = new License(licenseInformation.Devices[licenseCount].Pcid.ToString(CultureInfo.InvariantCulture),
                                    AccessLevel,
                                    statusMessage,
                                    ExpirationDate,
                                    licenseInformation.Devices[licenseCount].DeviceType);
                                if (AccessLevel == 0 || AccessLevel == LicenseTypes.Veps)
                                {
                                    statusMessage = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed");
                                }
                                else
                                {
                                    statusMessage = CommonViewModel.GetLocalizedContent("Licensing_Licensed");
                                }
                                if (isLicenseExpired)
                                {
                                    statusMessage = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed") +
                                            ", " +
                                            CommonViewModel.GetLocalizedContent("Licensing_LicenseExpiredStatusString");
                                }
                                tempLicense = new License(DeviceId, LicenseTypes.PowerSpec, statusMessage, ExpirationDate, licenseInformation.Devices[licenseCount].DeviceType);
                                if ((int)tempLicense.LicenseType < 2) tempLicense.LicenseType = LicenseTypes.Default;
                                m_Licenses[licenseCount] = tempLicense;
                            }
                            licenseSuccess = true;
                        }
                    }
                }
            }
            return licenseSuccess;
        }

        /// <summary>
        /// Checks for unique pcid, create a new pcid and license if pcid is a duplicate in PEWeb
        /// </summary>
        /// <returns>is pcid unique or not</returns>
        private bool CheckForUniquePcid()
        {
            // Does nothing unless the native library reports that it has just created a new PCID.
            // The method returns true on every path, so its callers get no signal from the result.
            WebDataAccess webdataAccess = new WebDataAccess(m_LicensePath, m_LicensePath, m_Environment);
            if (NativeMethods.IsNewPcidCreated())
            {
                CheckNativeLibraryIntegrity();
                try
                {
                    if (!String.IsNullOrEmpty(DeviceId))
                    {
                        // The PCID is upper-cased and trimmed before the web lookup. A null
                        // result, or a null OwnerList, is treated the same as no owner.
                        PcidDataList pcidDataList = webdataAccess.SearchPcidData(DeviceId.ToUpper().Trim());
                        if ((pcidDataList != null) && (pcidDataList.OwnerList != null))
                        {

                            // Any owner for this PCID means it is already taken. The native
                            // manager is disposed, License.xml and TempLicense.bin are deleted and
                            // the native library is re-initialised. The recursive call then
                            // repeats the IsNewPcidCreated check and the lookup for whatever PCID
                            // results. For example, if the first PCID has one owner and the second
                            // has none, the loop body runs once.
                            if (pcidDataList.OwnerList.Count > 0)
                            {
                                do
                                {
                                    DeleteNativeLicenseManager();
                                    File.Delete(m_LicenseXmlPath);
                                    if (File.Exists(m_LicensePath + "\\TempLicense.bin"))
                                        File.Delete(m_LicensePath + "\\TempLicense.bin");
                                    CallLicenseInitOnThread(m_LicensePath);
                                } while (!CheckForUniquePcid());
                                return true;
                            }
                            return true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    
                }
                catch (Exception exception)
                {
                    // Lookup and file errors are logged and reported as true, so a failing web
                    // service leaves the current PCID in place.
                    LoggingManager.Logger.Log(
                                        LoggingLevels.ERROR,
                                        "CheckForUniuePcid caught an exception, ex =" + exception.Message + exception.StackTrace
                                       );
                    LoggingManager.Logger.WriteLogToFile();
                    return true;
                }
                
            }
            return true;
        }

        /// <summary>
        /// Call native License Manager to get old PCID.
        /// </summary>
        /// <returns></returns>
        public string GetOldPCID()
        {
            // Buffer handling matches DeviceId, but an empty result is returned before the newline
            // search. A non-empty result must contain a newline, because IndexOf otherwise returns
            // -1 and Substring(0, -1) throws.
            StringBuilder id = new StringBuilder(16);
            NativeMethods.GetOldDeviceID(id, (short)id.Capacity);
            CheckNativeLibraryIntegrity();
            string deviceID = id.ToString();

            if (string.IsNullOrEmpty(deviceID))
            {
                return deviceID;
            }

            int listendingChar = deviceID.IndexOf('\n');
            deviceID = deviceID.Substring(0, listendingChar);
            // Upper-casing uses ResourceFileManager.CurrentUICulture, so the returned ID follows
            // that culture's casing rules.
            deviceID = deviceID.ToUpper(ResourceFileManager.CurrentUICulture);
            return deviceID;
        }
        /// <summary>
        /// Get the device ID
        /// </summary>
        private static string DeviceId
        {
            get
            {
                // Capacity 16 is passed as the buffer length. The native string is cut at its
                // first newline and upper-cased, so ABC123 followed by a newline gives ABC123. The
                // string must contain a newline: without one, IndexOf gives -1 and Substring
                // throws ArgumentOutOfRangeException.
                StringBuilder id = new StringBuilder(16);
                NativeMethods.GetDeviceID(id, (short)id.Capacity);
                CheckNativeLibraryIntegrity();
                string deviceID = id.ToString();

                int listendingChar = deviceID.IndexOf('\n');
                deviceID = deviceID.Substring(0, listendingChar);
                deviceID = deviceID.ToUpper(ResourceFileManager.CurrentUICulture);
                return deviceID;
            }
        }
        /// <summary>
        /// Gets the access levels
        /// </summary>
        private static LicenseTypes AccessLevel
        {
            get
            {
                uint accessLevel = NativeMethods.GetAccessLevel();
                CheckNativeLibraryIntegrity();

                // Takes the second-lowest byte of the native value and reads it as two decimal
                // digits of four bits each. For example, native 0x1200 gives the byte 0x12, which
                // is 18; 18 / 16 = 1, times 10 is 10, plus 18 % 16 = 2, so level 12 is cast to
                // LicenseTypes.
                accessLevel = (accessLevel & 0xFF00) >> 8;
                accessLevel = (accessLevel / 16) * 10 + accessLevel % 16;
                return (LicenseTypes)accessLevel;
            }
        }
        /// <summary>
        /// Gets the expiration dates
        /// </summary>
        private static string ExpirationDate
        {
            get
            {
                StringBuilder expirationDate = new StringBuilder(16);
                NativeMethods.GetExpirationDate(expirationDate, (short)expirationDate.Capacity);
                CheckNativeLibraryIntegrity();
                // Newlines at either end of the native buffer are trimmed. ProcessExcpionMessage
                // later parses this text with the invariant culture.
                return expirationDate.ToString().Trim(new char[] { '\n' });
            }
        }



        /// <summary>
        /// Gets the license manager status
        /// </summary>
        private CustomLicenseList m_Licenses = new CustomLicenseList();
        /// <summary>
        /// Gets List of licenses
        /// </summary>
        public ReadOnlyCollection<License> LicenseList
        {
            get
            {
                // Wraps whatever list object m_Licenses holds at the time of the call.
                // InitializeCE can reassign the field afterwards to the list read from
                // License.xml.
                if (m_Licenses != null)
                {
                    return m_Licenses.AsReadOnly();
                }
                else
                {
                    return null;
                }
            }
        }




        /// <summary>
        /// Gets the license manager status
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public License GetLicense(DeviceType deviceType)
        {
            // For the PC type, every iteration overwrites retVal, so only the last entry decides
            // the result: if its DeviceType is PC that entry is returned, otherwise entry 0 is.
            // For example, PC then device gives entry 0, and device then PC gives entry 1. An
            // empty list gives null.
            License retVal = null;
            if (deviceType == DeviceType.PC)
            {
                for (int licenseCount = 0; licenseCount < m_Licenses.Count; licenseCount++)
                {
                    if (m_Licenses[licenseCount].DeviceType == "PC")
                    {
                        retVal = m_Licenses[licenseCount];
                    }
                    else
                    {
                        retVal = m_Licenses[0];
                    }
                }
            }
            else
            {
                // Other device types get entry 0 only when the list holds exactly one license.
                // With zero or several entries the result is null.
                if (m_Licenses.Count == 1)
                {
                    retVal = m_Licenses[0];
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gets registartion license
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void GetRegistrationLicense(string userId, DateTime ExpDate)
        {
            string pcIdentifier = string.Empty;
            //Load license database into object
            LicenseXml licenseInformation;
            // License.xml is reloaded and InitializeCE runs in obtaining mode before the PCID
            // array is built. The array therefore mirrors m_Licenses after any reassignment done
            // there.
            LoadLicenseDatabase(out licenseInformation);
            InitializeCE(licenseInformation, true);
            string[] pcidArray = new string[m_Licenses.Count];
            for (int i = 0; i < m_Licenses.Count; i++)
            {
                pcidArray[i] = m_Licenses[i].Pcid;
            }

            // The PCID array follows the order of m_Licenses, and the loop below assumes those
            // indexes also match the XML device indexes.
            using (FetchLicense fetchLicense = new FetchLicense(pcidArray, m_WebOutputPath, m_Environment))
            {
                if (fetchLicense.GetRegistrationLicenseContentsFromWeb(userId))
                {
                    // Devices are walked from the last index down to 0. Index 0 is treated as the
                    // PC and every other index as a device when choosing status texts.
                    for (int licenseCount = licenseInformation.Devices.Count - 1; licenseCount >= 0; licenseCount--)
                    {
                        pcIdentifier = ((licenseCount == 0) ? "PC" : "CE");
                        // For each device, only the UID and the registration expiration (in the
                        // invariant culture) are written. The license bytes are still read from
                        // the native library to make the call, so a native read failure ends up in
                        // one of the catch blocks.
                        try
                        {
                            //Update the license definition defined into xml file.
                            WriteLicenseToXML(
                                licenseInformation.Devices[licenseCount].Pcid,
                                userId,
                                ExpDate,
                                GetLicenseContents(),
                                licenseCount);
                        }
                        catch (LicenseException exception)
                        {
                            // A pending expiration still counts as licensed. The slot is replaced
                            // when the PCIDs match, the XML is written again and
                            // LicenseUpdatedEvent is raised, all before the status text is set
                            // from the exception.
                            if (exception is LicensePendingExpirationException)
                            {
                                License tempLicense = new License(
                                    licenseInformation.Devices[licenseCount].Pcid,
                                    AccessLevel,
                                    CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                                    ExpirationDate,
                                    "PC");
                                if (licenseInformation.Devices[licenseCount].Pcid == m_Licenses[licenseCount].Pcid)
                                {
                                    m_Licenses[licenseCount] = tempLicense;
                                }
                                //Update the license definition defined into xml file.
                                WriteLicenseToXML(
                                    licenseInformation.Devices[licenseCount].Pcid,
                                    userId,
                                    ExpDate,
                                    GetLicenseContents(),
                                    licenseCount);

                                if (LicenseUpdatedEvent != null)
                                {
                                    LicenseUpdatedEvent(this, null);
                                }
                            }
                            // For a pending expiration this gives the plain Licensed text. Other
                            // mapped license exceptions give NotLicensed with a reason, and
                            // unmapped kinds give an empty string.
                            m_Licenses[licenseCount].StatusMessage
                                = ProcessExcpionMessage(exception, pcIdentifier);
                        }
                        catch (Exception)
                        {
                            m_Licenses[licenseCount].StatusMessage
                                = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed");
                        }
                    }
                }
                else
                {
                    // When the web fetch fails, only the PC entry's status text changes. The
                    // native state and License.xml stay as they were.
                    m_Licenses[0].StatusMessage
                        = CommonViewModel.GetLocalizedContent("Licensing_LicenseNotFound");
                }
            }
        }

        /// <summary>
        /// Gets registartion details by user id in online mode
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public bool GetRegistartionDetailsByUserID(string userid, out UserInfo userInfo)
        {
            // The placeholder UserInfo is overwritten by the out argument of the fetch.
            // LoadLicenseDatabase creates License.xml when it is missing and throws
            // LicenseCorruptException when its checksum fails, so this call can fail before any
            // web access.
            userInfo = new UserInfo(true);
            //Load license database into object
            LicenseXml licenseInformation;
            LoadLicenseDatabase(out licenseInformation);

            //Create array of PC Identifiers
            string[] pcidArray = new string[m_Licenses.Count];
            for (int i = 0; i < m_Licenses.Count; i++)
            {
                pcidArray[i] = m_Licenses[i].Pcid;
            }

            FetchLicense fetchLicense = new FetchLicense(pcidArray, m_WebOutputPath, m_Environment);
            // Returns whatever the fetch returns. The PCIDs passed to FetchLicense come from
            // m_Licenses, so the array is empty if no initialisation has filled the list yet.
            if (fetchLicense.GetRegistartionDetailsByUserId(userid, out userInfo))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets registartion details by user id in online mode
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public bool GetUserInformationByPC_Identifiers(string PC_Identifier, out UserInfo userInfo)
        {
            // License.xml is not loaded here. The lookup uses only the in-memory PCIDs and the
            // given identifier string; GetUserDataFromLicenseFile builds a value of this name as
            // the three hardware serials joined by commas.
            userInfo = new UserInfo(true);

            //Create array of PC Identifiers
            string[] pcidArray = new string[m_Licenses.Count];
            for (int i = 0; i < m_Licenses.Count; i++)
            {
                pcidArray[i] = m_Licenses[i].Pcid;
            }

            FetchLicense fetchLicense = new FetchLicense(pcidArray, m_WebOutputPath, m_Environment);
            if (fetchLicense.GetUserInformationByPC_Identifiers(PC_Identifier, out userInfo))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Event to update the license when a period license has been implemented
        /// </summary>
        public event EventHandler LicenseUpdatedEvent;

        /// <summary>
        /// Gets the license from online
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void GetLicenseOnline()
        {
            string pcIdentifier = string.Empty;
            //Load license database into object
            LicenseXml licenseInformation;
            // Reloads License.xml and runs InitializeCE in obtaining mode, so that m_Licenses
            // holds the device entries before their PCIDs are sent to the web service.
            LoadLicenseDatabase(out licenseInformation);
            InitializeCE(licenseInformation, true);
            string[] pcidArray = new string[m_Licenses.Count];
            for (int i = 0; i < m_Licenses.Count; i++)
            {
                pcidArray[i] = m_Licenses[i].Pcid;
            }
            using (FetchLicense fetchLicense = new FetchLicense(pcidArray, m_WebOutputPath, m_Environment))
            {
                // On a successful fetch, the loop visits devices from the last index down to the
                // PC at index 0. It initialises the native library for each device and then sets
                // that device's key.
                if (fetchLicense.GetLicenseContentsFromWeb())
                {
                    for (int licenseCount = licenseInformation.Devices.Count - 1; licenseCount >= 0; licenseCount--)
                    {
                        pcIdentifier = ((licenseCount == 0) ? "PC" : "CE");
                        try
                        {
                            //If there are two or more devices & pc is the ID, PS photo part fix
                            if ((m_Licenses.Count > 1) && (pcIdentifier == "PC"))
                            {
                                // When devices are present, the earlier iterations left the native
                                // library initialised for a device. The PC path is therefore
                                // rebuilt from a fresh load of License.xml and the PCID is
                                // re-checked. Failures here are swallowed, and processing
                                // continues with the key.
                                try
                                {
                                    LicenseXml licenseInformationForPS;
                                    LoadLicenseDatabase(out licenseInformationForPS);
                                    InitializePS(licenseInformationForPS);
                                    CheckForUniquePcid();
                                }
                                catch{}
                            }

                            //If CE license, initialize native license manager
                            if(m_Licenses.Count >= 2 && pcIdentifier == "CE")
                            {
                                // Each device re-initialises the native library for its own PCID,
                                // so that the key below is applied to that device. A failing
                                // result code throws into the LicenseException handler.
                                int ceDeviceType = m_Licenses[licenseCount].DeviceType.ToString() ==
                                    "QC5600" ? 3 : 2;
                                CallCELicenseInitOnThread(pcidArray[licenseCount], ceDeviceType);
                                CheckReturnCodes(NativeMethods.ShortCEResult);
                            }

                            //If Valid License key is got from Web, set it into native license manager
                            if (SetLicenseKey(FetchLicense.GetIrreversibleLicenseKey(fetchLicense.PCIDLicenseTable[m_Licenses[licenseCount].Pcid], true)))
                            {
                                // The key comes from the web result for this entry's PCID. On
                                // success the entry is rebuilt as Licensed from native state,
                                // replacing the slot only when the XML and in-memory PCIDs match.
                                // The native bytes are then saved and LicenseUpdatedEvent is
                                // raised.
                                License tempLicense = new License();
                                if (pcIdentifier == "CE")
                                    tempLicense = new License(
                                        licenseInformation.Devices[licenseCount].Pcid,
                                        AccessLevel,
                                        CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                                        ExpirationDate,
                                        licenseInformation.Devices[licenseCount].DeviceType);
                                else if (pcIdentifier == "PC")
                                    tempLicense = new License(
                                        licenseInformation.Devices[licenseCount].Pcid,
                                        AccessLevel,
                                        CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                                        ExpirationDate,
                                        "PC");
                                if (licenseInformation.Devices[licenseCount].Pcid == m_Licenses[licenseCount].Pcid)
                                {
                                    m_Licenses[licenseCount] = tempLicense;
                                }
                                //Update the license definition defined into xml file.
                                WriteLicenseToXML(
                                    licenseInformation.Devices[licenseCount].Pcid,
                                    GetLicenseContents(),
                                    licenseCount);

                                if (LicenseUpdatedEvent != null)
                                {
                                    LicenseUpdatedEvent(this, null);
                                }
                            }
                            else
                            {
                                // SetLicenseKey returns false only for a non-zero native code that
                                // CheckReturnCodes does not map. The entry then becomes
                                // NotLicensed, with no XML write and no event.
                                License tempLicense = new License();
                                if (pcIdentifier == "CE")
                                    tempLicense = new License(
                                        m_Licenses[licenseCount].Pcid,
                                        AccessLevel,
                                        CommonViewModel.GetLocalizedContent("Licensing_NotLicensed"),
                                        ExpirationDate,
                                        licenseInformation.Devices[licenseCount].DeviceType);
                                else if (pcIdentifier == "PC")
                                    tempLicense = new License(
                                        m_Licenses[licenseCount].Pcid,
                                        AccessLevel,
                                        CommonViewModel.GetLocalizedContent("Licensing_NotLicensed"),
                                        ExpirationDate,
                                        "PC");
                                m_Licenses[licenseCount] = tempLicense;
                            }
                        }
                        catch (LicenseException exception)
                        {
                            // An expired key marks the slot NotLicensed in all cases. A pending
                            // one marks it Licensed only when the PCIDs match, and other license
                            // exceptions keep the current entry. In every case the native bytes
                            // are saved, the event is raised and the status text is replaced from
                            // the exception.
                            License tempLicense = new License();
                            if (exception is LicenseExpiredException)
                            {
                                if (pcIdentifier == "CE")
                                    tempLicense = new License(
                                        m_Licenses[licenseCount].Pcid,
                                        AccessLevel,
                                        CommonViewModel.GetLocalizedContent("Licensing_NotLicensed"),
                                        ExpirationDate,
                                        licenseInformation.Devices[licenseCount].DeviceType);
                                else if (pcIdentifier == "PC")
                                    tempLicense = new License(
                                        m_Licenses[licenseCount].Pcid,
                                        AccessLevel,
                                        CommonViewModel.GetLocalizedContent("Licensing_NotLicensed"),
                                        ExpirationDate,
                                        "PC");
                                m_Licenses[licenseCount] = tempLicense;
                            }
                            if (exception is LicensePendingExpirationException)
                            {
                                if (pcIdentifier == "CE")
                                    tempLicense = new License(
                                        licenseInformation.Devices[licenseCount].Pcid,
                                        AccessLevel,
                                        CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                                        ExpirationDate,
                                        licenseInformation.Devices[licenseCount].DeviceType);
                                else if (pcIdentifier == "PC")
                                    tempLicense = new License(
                                        licenseInformation.Devices[licenseCount].Pcid,
                                        AccessLevel,
                                        CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                                        ExpirationDate,
                                        "PC");
                                if (licenseInformation.Devices[licenseCount].Pcid == m_Licenses[licenseCount].Pcid)
                                {
                                    m_Licenses[licenseCount] = tempLicense;
                                }
                            }
                            //Update the license definition defined into xml file.
                            WriteLicenseToXML(
                                licenseInformation.Devices[licenseCount].Pcid,
                                GetLicenseContents(),
                                licenseCount);

                            if (LicenseUpdatedEvent != null)
                            {
                                LicenseUpdatedEvent(this, null);
                            }

                            m_Licenses[licenseCount].StatusMessage
                                = ProcessExcpionMessage(exception, pcIdentifier);
                        }
                        catch (Exception)
                        {
                            // Any other exception leaves the entry object in place and only sets
                            // its status to the NotLicensed text.
                            m_Licenses[licenseCount].StatusMessage
                                = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed");
                        }
                    }
                }
                else
                {
                    // The web fetch failed. Unless the PC entry is already of type 0, a default
                    // key derived from the PC's PCID is applied, the entry becomes NotLicensed,
                    // the bytes are saved and the event is raised. The LicenseNotFound status is
                    // set afterwards whether or not that succeeded.
                    if (m_Licenses[0].LicenseType != 0)
                    {
                        try
                        {
                            LicenseDetails licenseDetails = new LicenseDetails();
                            licenseDetails.DeviceID = m_Licenses[0].Pcid;
                            if (SetLicenseKey(FetchLicense.GetDefaultLicenseKey(licenseDetails)))
                            {
                                License tempLicense = new License();
                                tempLicense = new License(
                                    licenseInformation.Devices[0].Pcid,
                                    AccessLevel,
                                    CommonViewModel.GetLocalizedContent("Licensing_NotLicensed"),
                                    ExpirationDate,
                                    "PC");
                                if (licenseInformation.Devices[0].Pcid == m_Licenses[0].Pcid)
                                {
                                    m_Licenses[0] = tempLicense;
                                }
                                //Update the license definition defined into xml file.
                                WriteLicenseToXML(
                                    licenseInformation.Devices[0].Pcid,
                                    GetLicenseContents(),
                                    0);

                                if (LicenseUpdatedEvent != null)
                                {
                                    LicenseUpdatedEvent(this, null);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            LoggingManager.Logger.Log(
                                            LoggingLevels.ERROR,
                                            "Failed to set default license from GetLicenseOnline(). Exception : " +
                                            exception.Message + exception.StackTrace
                                           );
                        }
                    }
                    m_Licenses[0].StatusMessage
                        = CommonViewModel.GetLocalizedContent("Licensing_LicenseNotFound");
                }
            }
        }

        /// <summary>
        /// function to verify license periodically in online mode
        /// </summary>
        /// <returns></returns>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public bool VerifyLicensePeriodically()
        {
            // retVal never changes, so the method returns true unless a LicenseExpiredException
            // escapes through the outer handler.
            bool retVal = true;
            //
            //Online verification is only done to keep embedded license up to date
            //
            try
            {
                //
                //Load license database into object
                //
                LicenseXml licenseInformation;
                // The load validates the checksum of License.xml and can create the file. A
                // failure is logged and swallowed by the outer handler.
                LoadLicenseDatabase(out licenseInformation);
                string[] pcidArray = new string[m_Licenses.Count];
                for (int i = 0; i < m_Licenses.Count; i++)
                {
                    pcidArray[i] = m_Licenses[i].Pcid;
                }
                // Only the PC entry at index 0 is verified. With an empty list nothing happens and
                // true is returned, and a Default (0) or Veps entry returns early without
                // contacting the web.
                if (m_Licenses.Count > 0)
                {
                    //
                    //Default and VEPS licenses are not verified online
                    if (m_Licenses[0].LicenseType == 0 || m_Licenses[0].LicenseType == LicenseTypes.Veps)
                    {
                        return retVal;
                    }
                    using (FetchLicense fetchLicense = new FetchLicense(pcidArray, m_WebOutputPath, m_Environment))
                    {
                        //
                        //Get license contents defined for user from server.
                        //
                        if (fetchLicense.GetLicenseContentsFromWeb())
                        {
                            // On a successful fetch, the web key for the PC's PCID is applied. If
                            // the key is accepted, slot 0 is rebuilt as Licensed, the native bytes
                            // are saved and LicenseUpdatedEvent is raised.
                            if (licenseInformation.Devices.Count > 0)
                            {
                                try
                                {

                                    //
                                    //Set the license contents to native methods for validation
                                    //
                                    if (SetLicenseKey(FetchLicense.GetIrreversibleLicenseKey(fetchLicense.PCIDLicenseTable[m_Licenses[0].Pcid], false)))
                                    {
                                        License tempLicense = new License();
                                        tempLicense = new License(
                                            licenseInformation.Devices[0].Pcid,
                                            AccessLevel,
                                            CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                                            ExpirationDate,
                                            "PC");
                                        if (licenseInformation.Devices[0].Pcid == m_Licenses[0].Pcid)
                                        {
                                            m_Licenses[0] = tempLicense;
                                        }
                                        //
                                        //Update the license definition defined into xml file.
                                        //
                                        WriteLicenseToXML(
                                            licenseInformation.Devices[0].Pcid,
                                            GetLicenseContents(),
                                            0);

                                        if (LicenseUpdatedEvent != null)
                                        {
                                            LicenseUpdatedEvent(this, null);
                                        }
                                    }
                                }
                                catch (LicenseException exception)
                                {
                                    License tempLicense = new License();
                                    // A pending expiration keeps the PC Licensed in memory without
                                    // writing License.xml. Any other license exception falls back
                                    // to the default key. If that key is accepted and the original
                                    // exception was an expiry, the rethrow below passes through
                                    // the nested catch and the outer handler on its way to the
                                    // caller.
                                    if (exception is LicensePendingExpirationException)
                                    {
                                        tempLicense = new License(
                                            licenseInformation.Devices[0].Pcid,
                                            AccessLevel,
                                            CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                                            ExpirationDate,
                                            "PC");
                                        if (licenseInformation.Devices[0].Pcid == m_Licenses[0].Pcid)
                                        {
                                            m_Licenses[0] = tempLicense;
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            LicenseDetails licenseDetails = new LicenseDetails();
                                            licenseDetails.DeviceID = m_Licenses[0].Pcid;
                                            if (SetLicenseKey(FetchLicense.GetDefaultLicenseKey(licenseDetails)))
                                            {
                                                tempLicense = new License();
                                                tempLicense = new License(
                                                    licenseInformation.Devices[0].Pcid,
                                                    AccessLevel,
                                                    CommonViewModel.GetLocalizedContent("Licensing_NotLicensed"),
                                                    ExpirationDate,
                                                    "PC");
                                                if (licenseInformation.Devices[0].Pcid == m_Licenses[0].Pcid)
                                                {
                                                    m_Licenses[0] = tempLicense;
                                                }
                                                //
                                                //Update the license definition defined into xml file.
                                                //
                                                WriteLicenseToXML(
                                                    licenseInformation.Devices[0].Pcid,
                                                    GetLicenseContents(),
                                                    0);

                                                if (LicenseUpdatedEvent != null)
                                                {
                                                    LicenseUpdatedEvent(this, null);
                                                }
                                                if (exception is LicenseExpiredException)
                                                {
                                                    throw;
                                                }
                                            }
                                        }
                                        catch (Exception exception2)
                                        {
                                            // A throw inside a catch block is not caught by the
                                            // sibling catch clauses of the same try. This rethrow
                                            // therefore skips the handler just below and reaches
                                            // the outer one, which swallows everything except
                                            // LicenseExpiredException.
                                            LoggingManager.Logger.Log(
                                                                LoggingLevels.ERROR,
                                                                "Failed to set default license. Exception : " +
                                                                exception2.Message + exception2.StackTrace
                                                               );
                                            throw;
                                        }
                                    }
                                }
                                catch (Exception exception)
                                {
                                    LoggingManager.Logger.Log(
                                                        LoggingLevels.ERROR,
                                                        "Failed to set default license. Exception : " +
                                                        exception.Message + exception.StackTrace
                                                       );
                                }
                            }
                        }
                        else
                        {
                            // The fetch failed. The default key is applied as in GetLicenseOnline,
                            // and the PC status is set to LicenseNotFound afterwards whether or
                            // not that succeeded.
                            try
                            {
                                LicenseDetails licenseDetails = new LicenseDetails();
                                licenseDetails.DeviceID = m_Licenses[0].Pcid;
                                if (SetLicenseKey(FetchLicense.GetDefaultLicenseKey(licenseDetails)))
                                {
                                    License tempLicense = new License();
                                    tempLicense = new License(
                                        licenseInformation.Devices[0].Pcid,
                                        AccessLevel,
                                        CommonViewModel.GetLocalizedContent("Licensing_NotLicensed"),
                                        ExpirationDate,
                                        "PC");
                                    if (licenseInformation.Devices[0].Pcid == m_Licenses[0].Pcid)
                                    {
                                        m_Licenses[0] = tempLicense;
                                    }
                                    //
                                    //Update the license definition defined into xml file.
                                    //
                                    WriteLicenseToXML(
                                        licenseInformation.Devices[0].Pcid,
                                        GetLicenseContents(),
                                        0);

                                    if (LicenseUpdatedEvent != null)
                                    {
                                        LicenseUpdatedEvent(this, null);
                                    }
                                }
                            }
                            catch (Exception exception)
                            {
                                LoggingManager.Logger.Log(
                                                    LoggingLevels.ERROR,
                                                    "Failed to set default license. Exception : " +
                                                    exception.Message + exception.StackTrace
                                                   );
                            }
                            m_Licenses[0].StatusMessage = CommonViewModel.GetLocalizedContent("Licensing_LicenseNotFound");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                    LoggingLevels.ERROR,
                                    "VerifyLicensePeridically caught Exception : " +
                                    exception.Message + exception.StackTrace
                                   );
                if (exception is LicenseExpiredException)
                {
                    throw;
                }
            }
            return retVal;
        }

        /// <summary>
        /// function to update last validation time upon successful online verification
        /// </summary>
        public void UpdateLastValidation()
        {
            try
            {
                // Reads License.xml, changes only device 0's LastValidation and writes the file
                // back. It then refreshes the checksum so the next LoadLicenseDatabase accepts the
                // file. With no devices, the data is rewritten unchanged. Any error is logged and
                // swallowed.
                LicenseXml licenseInformation = new LicenseXml();
                //
                //Load license database into object
                //
                XmlSerializer serializer = new XmlSerializer(typeof(LicenseXml));
                using (TextReader reader = new StreamReader(m_LicenseXmlPath))
                {
                    licenseInformation = (LicenseXml)serializer.Deserialize(reader);
                }

                if (licenseInformation.Devices.Count != 0)
                {
                    licenseInformation.Devices[0].LastValidation = DateTime.Now;
                }

                using (TextWriter textWriter = new StreamWriter(m_LicenseXmlPath))
                {
                    serializer.Serialize(textWriter, licenseInformation);
                    textWriter.Flush();
                }
                m_SecurityService.CrcFile(m_LicenseXmlPath, "LicenseInformation");
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                                    LoggingLevels.ERROR,
                                                    "UpdateLastValidation() caught an exception, exp="+exception.Message + exception.StackTrace);
                LoggingManager.Logger.WriteLogToFile();

            }
        }

        /// <summary>
        /// Gets license manually
        /// </summary>
        /// <param name="licenseKey"></param>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void GetLicenseManually(string licenseKey)
        {
            string pcIdentifier = string.Empty;
            //
            //Load license database into object
            //
            LicenseXml licenseInformation;
            LoadLicenseDatabase(out licenseInformation);
            // Devices are tried from the last index down to 0. The loop stops at the first device
            // whose PCID reproduces the entered key and whose key the native library accepts.
            for (int licenseCount = licenseInformation.Devices.Count - 1; licenseCount >= 0; licenseCount--)
            {
                try
                {
                    pcIdentifier = ((licenseCount == 0) ? "PC" : "CE");
                    // ReconstructLicenseKey keeps the key's first 14 characters and appends a
                    // value computed from the PCID and those characters. Equality therefore means
                    // the key was issued for this PCID. A key shorter than 14 characters makes
                    // Substring throw, and the LicenseException handler does not catch that.
                    if (ReconstructLicenseKey(licenseKey, licenseInformation.Devices[licenseCount].Pcid) == licenseKey)
                    {
                        if (pcIdentifier == "CE")
                        {
                            // A device key needs the native library initialised for that device
                            // before the key is set. The result code is checked, so a failed
                            // initialisation goes to the handler.
                            int ceDeviceType = licenseInformation.Devices[licenseCount].DeviceType ==
                                "QC5600" ? 3 : 2;
                            CallCELicenseInitOnThread(licenseInformation.Devices[licenseCount].Pcid,
                                ceDeviceType);
                            CheckReturnCodes(NativeMethods.ShortCEResult);
                            CheckNativeLibraryIntegrity();
                        }
                    }

                    if (ReconstructLicenseKey(licenseKey, licenseInformation.Devices[licenseCount].Pcid) == licenseKey)
                    {
                        if (SetLicenseKey(licenseKey))
                        {
                            License tempLicense;
                            if (pcIdentifier == "CE")
                                tempLicense = new License(
                                    licenseInformation.Devices[licenseCount].Pcid,
                                    AccessLevel,
                                    CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                                    ExpirationDate,
                                    licenseInformation.Devices[licenseCount].DeviceType);
                            else if (pcIdentifier == "PC")
                                tempLicense = new License(
                                    licenseInformation.Devices[licenseCount].Pcid,
                                    AccessLevel,
                                    CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                                    ExpirationDate,
                                    "PC");
                            else
                                tempLicense = new License();

                            // The slot is replaced only when the in-memory PCID matches the one in
                            // the XML. Otherwise the old entry stays, and only License.xml is
                            // updated.
                            if (m_Licenses[licenseCount].Pcid == licenseInformation.Devices[licenseCount].Pcid)
                            {
                                m_Licenses[licenseCount] = tempLicense;
                            }
                            //
                            //Update the license definition defined into xml file.
                            //
                            WriteLicenseToXML(
                                licenseInformation.Devices[licenseCount].Pcid,
                                GetLicenseContents(),
                                licenseCount);

                            if (LicenseUpdatedEvent != null)
                            {
                                LicenseUpdatedEvent(this, null);
                            }

                            // After a device key has been applied, InitializePS re-initialises the
                            // native library for the PC. It uses the licenseInformation loaded at
                            // the start of this method.
                            if (pcIdentifier == "CE")
                            {
                                InitializePS(licenseInformation);
                            }
                            break;
                        }
                        else
                        {
                            // A rejected key for a matching PCID replaces the slot with a
                            // NotLicensed PC entry built from native state, even when the slot
                            // held a device entry. The loop then moves on to lower indexes.
                            License tempLicense = new License(
                                    DeviceId.ToString(CultureInfo.InvariantCulture),
                                    AccessLevel,
                                    CommonViewModel.GetLocalizedContent("Licensing_NotLicensed"),
                                    ExpirationDate,
                                    "PC");
                            m_Licenses[licenseCount] = tempLicense;
                        }
                    }
                }
                catch (LicenseException exception)
                {
                    // Expired and pending exceptions both first write a Licensed entry and save
                    // the native bytes. The status text is then replaced from the exception:
                    // Licensed for a pending expiration, and NotLicensed with the expired reason
                    // for an expiry.
                    if (exception is LicensePendingExpirationException || exception is LicenseExpiredException)
                    {
                        License tempLicense = new License(
                              DeviceId.ToString(CultureInfo.InvariantCulture),
                              AccessLevel,
                              CommonViewModel.GetLocalizedContent("Licensing_Licensed"),
                              ExpirationDate,
                              "PC");
                        if (m_Licenses[licenseCount].Pcid == licenseInformation.Devices[licenseCount].Pcid)
                        {
                            m_Licenses[licenseCount] = tempLicense;
                        }
                        //
                        //Update the license definition defined into xml file.
                        //
                        WriteLicenseToXML(
                            licenseInformation.Devices[licenseCount].Pcid,
                            GetLicenseContents(),
                            licenseCount);

                        if (LicenseUpdatedEvent != null)
                        {
                            LicenseUpdatedEvent(this, null);
                        }
                    }
                    m_Licenses[licenseCount].StatusMessage = ProcessExcpionMessage(exception, "PC");
                }
            }
        }

        /// <summary>
        /// Retrieves server information
        /// </summary>
        /// <returns></returns>
        public static string RetrieveServerInfo(PowerspecStringType stringType)
        {
            // The native call fills a 300-character buffer with the string selected by stringType,
            // and that buffer's text is returned.
            StringBuilder retVal = new StringBuilder(300);
            NativeMethods.GetPowerSpecEncryptedString(stringType, retVal);
            CheckNativeLibraryIntegrity();

            if (retVal != null)
            {
                return retVal.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Destructor called from license manager on windows form
        /// </summary>
        public void DeleteNativeLicenseManager()
        {
            // CheckForUniquePcid and TryToRecoverLicense call this before deleting the license
            // files, and CheckForUniquePcid re-initialises the native library right after.
            NativeMethods.DisposeLicenseManager();
            CheckNativeLibraryIntegrity();
        }
        /// <summary>
        /// Tries to recover License if it's messed up for some reason.
        /// </summary>
        public bool TryToRecoverLicense()
        {
            try
            {
                // File.Delete does not throw for a missing file, so this also succeeds on a partly
                // cleaned folder. The method returns false on success and rethrows any exception
                // unchanged. Afterwards m_Licenses stays empty until InitializeLicenses runs
                // again.
                File.Delete(m_LicensePath + "\\License.xml");
                File.Delete(m_LicensePath + "\\templicense.bin");
                DeleteNativeLicenseManager();
                m_Licenses.Clear();
            }
            catch
            {                
                throw;
            }

            return false;
        }

        /// <summary>
        /// Delets Registration file if any exist
        /// </summary>
        /// <returns></returns>
        public bool DeleteRegistrationFile()
        {
            try
            {
                // Removes only Registration.xml. m_RegistrationDetail keeps its cached data, so
                // LoadRegistrationData keeps returning that object without recreating the file.
                // The method returns false on success.
                File.Delete(m_LicensePath + "\\Registration.xml");
            }
            catch
            {
                throw;
            }

            return false;
        }

        /// <summary>
        /// Sets the license key
        /// </summary>
        /// <param name="licenseKey">The license key</param>
        /// <returns>whether license key has been set</returns>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        private bool SetLicenseKey(string licenseKey)
        {
            // The key is passed as an ANSI buffer, and a zero result means the key was accepted. A
            // non-zero code goes through CheckReturnCodes, which throws for every code it maps, so
            // false comes back only for codes it does not recognise.
            short licenseResult = NativeMethods.UserEnteredLicenseKey(new StringBuilder(licenseKey));
            CheckNativeLibraryIntegrity();

            if (licenseResult != 0)
            {
                CheckReturnCodes(licenseResult);
                return false;
            }

            return true;
        }

        private void CallLicenseInitOnThread(string licensePath)
        {
            // The native initialiser runs on a fresh thread that is joined at once, so the call is
            // synchronous for the caller. Its result is left in NativeMethods.ShortResult rather
            // than returned.
            Thread initThread = new Thread(new ParameterizedThreadStart(NativeMethods.CallInitLicenseManager));
            initThread.Start(licensePath);
            initThread.Join();
        }

        private void CallCELicenseInitOnThread(string pcid, int deviceType)
        {
            // The PCID and device type are packed into one object array because
            // ParameterizedThreadStart takes a single object. InitializeForOtherLicense unpacks
            // them in this order.
            object parameters = new object[] { pcid, deviceType };
            Thread initThread = new Thread(new ParameterizedThreadStart(InitializeForOtherLicense));
            initThread.Start(parameters);
            initThread.Join();
        }

        /// <summary>
        /// Anti-tampering
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        private static void CheckNativeLibraryIntegrity()
        {
            // The library and its .v companion are looked up by relative name, so both resolve
            // against the process's current directory. A missing companion file, or any exception
            // from the check, terminates the process at once, and no exception reaches the caller.
            string nativeLibraryPath = "LicenseManager(PC)_PowerSpec.dll";
            string verificationFilePath = nativeLibraryPath + ".v";

            try
            {
                if (File.Exists(verificationFilePath))
                    OSAntiTampering.checkIntegrityByFile(nativeLibraryPath, verificationFilePath);
                else Process.GetCurrentProcess().Kill();
            }
            catch (Exception)
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Gets the license contents as a byte array
        /// </summary>
        /// <returns>byte array of License file contents</returns>
        private static byte[] GetLicenseContents()
        {
            byte[] licenseContents = null;
            GCHandle pointer = GCHandle.Alloc(licenseContents);
            try
            {
                int licenseContLength = 0;
                // Two-call pattern. The first call with a null pointer only reports the size in
                // licenseContLength. The second call fills a buffer of that size, pinned so the
                // garbage collector cannot move it during the native write.
                NativeMethods.GetLicenseFileContents(IntPtr.Zero, ref licenseContLength);

                licenseContents = new byte[licenseContLength];
                pointer = GCHandle.Alloc(licenseContents, GCHandleType.Pinned);
                NativeMethods.GetLicenseFileContents(pointer.AddrOfPinnedObject(), ref licenseContLength);
                CheckNativeLibraryIntegrity();
                return licenseContents;
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                    LoggingLevels.ERROR,
                                    "LicenseManger-GetLcienseContents() caught an exception, exp =" + exception.Message + exception.StackTrace
                                   );
                LoggingManager.Logger.WriteLogToFile();
                // If the failure happens before the buffer exists, the caller gets
                // LicenseCorruptException. After allocation, the buffer is returned as it is,
                // possibly only partly filled.
                if (licenseContents == null)
                {
                    throw new LicenseCorruptException();
                }
            }
            finally
            {
                pointer.Free();
            }
            return licenseContents;
        }

        /// <summary>
        /// Writes the license into a file
        /// </summary>
        /// <param name="byteArray">the license as a byte stream</param>
        private static bool WriteTemporaryBinfile(string licensePath, byte[] byteArray)
        {
            bool retVal = false;
            // Writes TempLicense.bin in the given folder, and FileMode.Create truncates any older
            // file. The method returns true or throws, so callers never see false.
            licensePath = licensePath + "\\TempLicense.bin";
            using (FileStream fileStream = new FileStream(licensePath, FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(fileStream);
                writer.Write(byteArray);
                fileStream.Close();
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Checks the native library return code and converts to exception
        /// </summary>
        /// <param name="result">Native method return code</param>
        private static void CheckReturnCodes(short result)
        {
            // Maps native codes to exceptions. NativeLicenseErrorCode.None and any unmapped value
            // return normally, which is how SetLicenseKey can see a non-zero code without an
            // exception. LicenseException and NonAuthorized both become the base LicenseException.
            switch ((NativeLicenseErrorCode)result)
            {
                case NativeLicenseErrorCode.LicenseException:
                case NativeLicenseErrorCode.NonAuthorized:
                    throw new LicenseException();
                case NativeLicenseErrorCode.LicenseInvalidException:
                    throw new LicenseInvalidException();
                case NativeLicenseErrorCode.LicenseCorruptException:
                    throw new LicenseCorruptException();
                case NativeLicenseErrorCode.LicensePathException:
                    throw new LicensePathException();
                case NativeLicenseErrorCode.LicenseExpiredException:
                    throw new LicenseExpiredException();
                case NativeLicenseErrorCode.LicensePendingExpirationWarning:
                    throw new LicensePendingExpirationException();
                case NativeLicenseErrorCode.DigitalSignatureException:
                    throw new LicenseDigitalSignatureException();
                case NativeLicenseErrorCode.None:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// This function loads hardware ids to license or read from license xml.
        /// </summary>
        /// <param name="LicensePath">License Path location onn localmachine to store license.xml</param>
        /// <param name="Licenses">Out parameter is of type Liencese xml.</param>
        public void UpdateHardwareId(string LicensePath, out LicenseXml Licenses)
        {
            // The folder is concatenated without a separator here, so LicensePath must end with
            // one. This assignment also changes m_LicenseXmlPath for every later call.
            m_LicenseXmlPath = LicensePath + "License.xml";
            LoadLicenseDatabase(out Licenses);
            // Hardware identifiers are written only when all three stored values are empty, and a
            // file holding at least one identifier is left as it is. A missing file is created by
            // LoadLicenseDatabase with the identifiers already filled in.
            if (String.IsNullOrEmpty(Licenses.PCIdentfier.BIOSId) 
                && String.IsNullOrEmpty(Licenses.PCIdentfier.CdriveVolume) 
                && String.IsNullOrEmpty(Licenses.PCIdentfier.CPUId))
            {
                GetPC_IdentifiersID();
                WriteLicenseFile(Licenses);
            }
        }

        /// <summary>
        /// Write hardware id into license file
        /// </summary>
        /// <param name="Licenses">License Xmls that contains cpu, bios and cdrive</param>
        private void WriteLicenseFile(LicenseXml Licenses)
        {
            // Copies the identifiers last read by GetPC_IdentifiersID, rewrites License.xml and
            // refreshes its checksum, so LoadLicenseDatabase accepts the file.
            Licenses.PCIdentfier.BIOSId = m_BIOS_Id;
            Licenses.PCIdentfier.CdriveVolume = m_CDrive_VolumeNumber;
            Licenses.PCIdentfier.CPUId = m_CPU_Id;
            XmlSerializer serializer = new XmlSerializer(typeof(LicenseXml));
            TextWriter tw = null;
            using (StreamWriter textWriter = new StreamWriter(m_LicenseXmlPath))
            {
                tw = textWriter;
                serializer.Serialize(tw, Licenses);
                tw.Flush();
            }
            m_SecurityService.CrcFile(m_LicenseXmlPath, "LicenseInformation");
        }
        /// <summary>
        /// Loads the license information from the License xml to the license object.
        /// </summary>
        /// <param name="licenseInformation">machine independent License information</param>
        /// <returns></returns>
        private void LoadLicenseDatabase(out LicenseXml Licenses)
        {
            try
            {
                //
                //Initialize the output
                //
                Licenses = null;
                // An existing file is parsed as it is. For a missing file, a new LicenseXml
                // holding this machine's three identifiers is written and given a checksum, so it
                // passes the validation that follows.
                if (File.Exists(m_LicenseXmlPath))
                {
                    //
                    //Read the license database from the xml file
                    //
                    XmlSerializer serializer = new XmlSerializer(typeof(LicenseXml));
                    TextReader textReader = new StreamReader(m_LicenseXmlPath);
                    Licenses = (LicenseXml)serializer.Deserialize(textReader);
                    textReader.Close();
                }
                else
                {
                    Licenses = new LicenseXml();
                    GetPC_IdentifiersID();
                    Licenses.PCIdentfier.BIOSId = m_BIOS_Id;
                    Licenses.PCIdentfier.CdriveVolume = m_CDrive_VolumeNumber;
                    Licenses.PCIdentfier.CPUId = m_CPU_Id;
                    XmlSerializer serializer = new XmlSerializer(typeof(LicenseXml));
                    TextWriter tw = null;
                    using (StreamWriter textWriter = new StreamWriter(m_LicenseXmlPath))
                    {
                        tw = textWriter;
                        serializer.Serialize(tw, Licenses);
                        tw.Flush();
                    }
                    m_SecurityService.CrcFile(m_LicenseXmlPath, "LicenseInformation");
                }
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                    LoggingLevels.ERROR,
                                    "LicenseManger-LoadLcienseDatabase() caught an exception, exp =" + exception.Message + exception.StackTrace
                                   );
                LoggingManager.Logger.WriteLogToFile();
                // Parse and write errors are logged and rethrown unchanged. The out parameter has
                // already been set to null at that point.
                throw;
            }

            // Runs for both branches. A file whose contents changed without its checksum being
            // refreshed through the security service is rejected with LicenseCorruptException.
            if (!m_SecurityService.ValidateFileCrc(m_LicenseXmlPath, "LicenseInformation"))
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "LicenseManger-LoadLicenseDatabase(): validate CRC failed");
                LoggingManager.Logger.WriteLogToFile();
                throw new LicenseCorruptException();
            }
        }

        /// <summary>
        /// Loads the user information from the to license install directory.
        /// </summary>
        /// <param name="licenseInformation">machine independent User information</param>
        /// <returns></returns>
        public void LoadUserDatabase(out LicenseXml userdata)
        {
            // Reads License.xml without creating it, so userdata stays null when the file is
            // missing. Any read or parse error becomes LicenseReadXmlException, and the checksum
            // is then validated under the same key that LoadLicenseDatabase uses.
            try
            {
                //
                //Initialize the output
                //
                userdata = null;
                if (File.Exists(m_LicenseXmlPath))
                {
                    //
                    //Read the license database from the xml file
                    //
                    XmlSerializer serializer = new XmlSerializer(typeof(LicenseXml));
                    TextReader textReader = new StreamReader(m_LicenseXmlPath);
                    userdata = (LicenseXml)serializer.Deserialize(textReader);
                    textReader.Close();
                }
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                    LoggingLevels.ERROR,
                                    "LicenseManger-LoadUserDatabase() caught an exception, exp =" + exception.Message + exception.StackTrace
                                   );
                LoggingManager.Logger.WriteLogToFile();
                throw new LicenseReadXmlException();
            }

            if (!m_SecurityService.ValidateFileCrc(m_LicenseXmlPath, "LicenseInformation"))
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "LicenseManger-LoadUserDatabase(): validate CRC failed");
                LoggingManager.Logger.WriteLogToFile();
                throw new LicenseCorruptException();
            }
        }

        /// <summary>
        /// Get User Data from License file located at Web-Install location C:\Program Files\Common Files\LicenseManager
        /// </summary>
        /// <param name="path">not in use</param>
        /// <param name="userinfo">returning userdata</param>
        public void GetUserDataFromLicenseFile(string path, out UserInfo userinfo)
        {
            // Reads Registration.xml, not License.xml, and replaces m_RegistrationDetail with its
            // content. userinfo stays null when the file is missing or holds no user.
            try
            {
                //
                //Initialize the output
                //
                userinfo = null;
                //
                //Check if license file pre-exist.
                //
                if (File.Exists(m_RegistrationPath))
                {
                    //
                    //Read the user database from License.xml file
                    //
                    XmlSerializer serializer = new XmlSerializer(typeof(RegistrationXml));
                    TextReader textReader = new StreamReader(m_RegistrationPath);
                    m_RegistrationDetail = (RegistrationXml)serializer.Deserialize(textReader);
                    textReader.Close();
                    // Only the first user is copied. Dates are parsed with the current UI culture.
                    // AdminRegion goes through Convert.ToInt32, so a null string gives 0, and a
                    // non-numeric one throws and ends as LicenseReadXmlException.
                    if (m_RegistrationDetail.UserData.Count > 0)
                    {
                        User user = m_RegistrationDetail.UserData[0];
                        //
                        //Copy user data to output
                        //
                        userinfo = new UserInfo(true);
                        userinfo.UserId = user.UID;
                        userinfo.Pcid = user.Pcid;
                        userinfo.FirstName = user.FirstName;
                        userinfo.LastName = user.LastName;
                        userinfo.PhoneNumber = user.PhoneNumber;
                        userinfo.EmailId = user.EmailId;
                        userinfo.Company = user.Company;
                        userinfo.GlobalRegion = user.GlobalRegion;
                        userinfo.PrimaryApplication = user.PrimaryApplication;
                        userinfo.AdminId = user.AdminId;
                        userinfo.LicenseType = user.LicenseType;
                        userinfo.StartDate = Convert.ToDateTime(user.StartDate, CultureInfo.CurrentUICulture);
                        userinfo.ExpirationDate = Convert.ToDateTime(user.ExpirationDate, CultureInfo.CurrentUICulture);
                        userinfo.UserLanguage = user.UserLanguage;
                        userinfo.OS = user.OS;
                        userinfo.AdminRegion = Convert.ToInt32(user.AdminRegion);
                        userinfo.PCDescription = user.PCDescription;
                        userinfo.Role = user.Role;
                        userinfo.EngineFamily = user.EngineFamily;
                        // The identifiers are joined in the same order that GetPC_IdentifiersID
                        // returns them: baseboard serial, BIOS serial, then the C: volume serial.
                        userinfo.PC_Identifiers = user.CPU_ID + "," + user.BIOS_ID + "," + user.C_DRIVE_VOLUME;
                        userinfo.Version = user.Version;
                        userinfo.IsEmailAvailable = user.EmailAvailable;
                    }
                }

            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                    LoggingLevels.ERROR,
                                    "LicenseManger-LoadLcienseDatabase() caught an exception, exp =" + exception.Message + exception.StackTrace
                                   );
                LoggingManager.Logger.WriteLogToFile();
                throw new LicenseReadXmlException();
            }

            // A registered user is only handed out from a Registration.xml whose CRC is valid.
            if (userinfo != null && !m_SecurityService.ValidateFileCrc(m_RegistrationPath, "Registration"))
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "LicenseManger-LoadLicenseDatabase(): validate CRC failed");
                LoggingManager.Logger.WriteLogToFile();
                throw new RegistrationCorruptException();
            }
        }

        /// <summary>
        /// Write the License information to xml file from the license object.
        /// </summary>
        /// <param name="pcid">machine independent License information</param>
        /// <param name="byteArray">machine independent License information</param>
        /// <param name="index">index value of the license into the license list</param>
        /// <returns>success</returns>
        private bool WriteLicenseToXML(string pcid, byte[] byteArray, int index)
        {
            // Reads License.xml, changes it and writes it back. An empty device list gets a new
            // entry appended whatever index says; otherwise slot index is overwritten with the
            // PCID and the Base64 bytes, and an index past the end throws. Any error, including a
            // missing file, becomes LicenseWriteXmlException.
            try
            {
                LicenseXml licenseInformation = new LicenseXml();
                License license;
                //
                //Read the license database from the xml file
                //
                XmlSerializer serializer = new XmlSerializer(typeof(LicenseXml));
                using (TextReader reader = new StreamReader(m_LicenseXmlPath))
                {
                    licenseInformation = (LicenseXml)serializer.Deserialize(reader);
                }
                if (licenseInformation.Devices.Count == 0)
                {
                    //
                    //Adding new PC to the xml
                    //
                    license = new License(pcid, Convert.ToBase64String(byteArray));
                    licenseInformation.Devices.Add(license);
                }
                else if ((licenseInformation.Devices.Count >= 1))
                {
                    licenseInformation.Devices[index].Pcid = pcid;
                    licenseInformation.Devices[index].LicenseContents = Convert.ToBase64String(byteArray);
                }
                using (TextWriter textWriter = new StreamWriter(m_LicenseXmlPath))
                {
                    serializer.Serialize(textWriter, licenseInformation);
                    textWriter.Flush();
                }
                // The checksum is refreshed after every write so that LoadLicenseDatabase keeps
                // accepting the file.
                m_SecurityService.CrcFile(m_LicenseXmlPath, "LicenseInformation");
                return true;
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                                    LoggingLevels.ERROR,
                                                    "WriteLicenseToXML() caught an exception, exp="+exception.Message+exception.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw new LicenseWriteXmlException();
            }
        }

        /// <summary>
        /// Write the License information to xml file from the license object.
        /// </summary>
        /// <param name="pcid">machine independent License information</param>
        /// <param name="Userid">machine independent User Registration number</param>
        /// <param name="expDate">machine independent register expiration date</param>
        /// <param name="byteArray">machine independent License information</param>
        /// <param name="index">index value of the license into the license list</param>
        /// <returns>success</returns>
        private bool WriteLicenseToXML(string pcid, string Userid, DateTime expDate, byte[] byteArray, int index)
        {
            // Same read, change and write as the other overload, but only UID and the registration
            // expiration (in the invariant culture) are set on slot index, and the byte array
            // argument is not stored. With no devices, the file is rewritten unchanged.
            try
            {
                LicenseXml licenseInformation = new LicenseXml();
                //
                //Read the license database from the xml file
                //
                XmlSerializer serializer = new XmlSerializer(typeof(LicenseXml));
                using (TextReader reader = new StreamReader(m_LicenseXmlPath))
                {
                    licenseInformation = (LicenseXml)serializer.Deserialize(reader);
                }
                if (licenseInformation.Devices.Count >= 1)
                {
                    licenseInformation.Devices[index].UID = Userid;
                    licenseInformation.Devices[index].RegistrationExpirationDate = expDate.ToString(CultureInfo.InvariantCulture);
                }
                using (TextWriter textWriter = new StreamWriter(m_LicenseXmlPath))
                {
                    serializer.Serialize(textWriter, licenseInformation);
                    textWriter.Flush();
                }
                m_SecurityService.CrcFile(m_LicenseXmlPath, "LicenseInformation");
                return true;
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                                    LoggingLevels.ERROR,
                                                    "WriteLicenseToXML() caught an exception, exp=" + exception.Message + exception.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw new LicenseWriteXmlException();
            }
        }

        /// <summary>
        /// Write the user and license information to xml file from the userinfo object.
        /// </summary>
        /// <param name="itemType">Login info usually machine independent</param>
        public bool WriteUserInforamtionToXML(UserInfo userinfo, bool userIsOnline)
        {
            try
            {
                // Loads or creates Registration.xml, and reads the hardware identifiers when the
                // BIOS or volume serial is still empty, because both branches below copy them into
                // the user record.
                m_RegistrationDetail = LoadRegistrationData();
                if (string.IsNullOrEmpty(m_BIOS_Id) || string.IsNullOrEmpty(m_CDrive_VolumeNumber))
                {
                    GetPC_IdentifiersID();
                }
                User user = new User();
                // Online, the first user is replaced by a record holding only UID, expiration and
                // identifiers, so the count stays as before, or becomes 1 if it was empty.
                // Offline, the first user is removed, and a full record is then added only if no
                // user remains. For example, offline with one stored user, removal leaves 0 and
                // the full record is added; with two stored users, one remains and nothing is
                // added.
                if (userIsOnline)
                {
                    user.UID = userinfo.UserId;
                    user.ExpirationDate = userinfo.ExpirationDate.ToString(CultureInfo.InvariantCulture);
                    user.CPU_ID = m_CPU_Id;
                    user.BIOS_ID = m_BIOS_Id;
                    user.C_DRIVE_VOLUME = m_CDrive_VolumeNumber;
                    if (m_RegistrationDetail.UserData.Count != 0)
                    {
                        m_RegistrationDetail.UserData.RemoveAt(0);
                    }
                    m_RegistrationDetail.UserData.Add(user);
                }
                else if (m_RegistrationDetail.UserData.Count != 0)
                {
                    m_RegistrationDetail.UserData.RemoveAt(0);
                }
                if (m_RegistrationDetail.UserData.Count == 0)
                {
                    user.UID = userinfo.UserId;
                    user.Pcid = userinfo.Pcid;
                    user.FirstName = userinfo.FirstName;
                    user.LastName = userinfo.LastName;
                    user.PhoneNumber = userinfo.PhoneNumber;
                    user.EmailId = userinfo.EmailId;
                    user.Company = userinfo.Company;
                    user.GlobalRegion = userinfo.GlobalRegion;
                    user.PrimaryApplication = userinfo.PrimaryApplication;
                    user.AdminId = userinfo.AdminId;
                    user.LicenseType = userinfo.LicenseType;
                    user.StartDate = userinfo.StartDate.ToString(CultureInfo.InvariantCulture);
                    user.ExpirationDate = userinfo.ExpirationDate.ToString(CultureInfo.InvariantCulture);
                    user.UserLanguage = userinfo.UserLanguage;
                    user.OS = userinfo.OS;
                    user.AdminRegion = Convert.ToString(userinfo.AdminRegion);
                    user.PCDescription = userinfo.PCDescription;
                    user.Role = userinfo.Role;
                    user.EngineFamily = userinfo.EngineFamily;
                    user.CPU_ID = m_CPU_Id;
                    user.BIOS_ID = m_BIOS_Id;
                    user.C_DRIVE_VOLUME = m_CDrive_VolumeNumber;
                    user.EmailAvailable = userinfo.IsEmailAvailable;
                    user.Version = userinfo.Version;
                    m_RegistrationDetail.UserData.Add(user);
                }

                //
                //Write the user database in to registration xml file
                //
                using (TextWriter textWriter = new StreamWriter(m_RegistrationPath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(RegistrationXml));
                    serializer.Serialize(textWriter, m_RegistrationDetail);
                    textWriter.Flush();
                }
                // The registration checksum is refreshed under the Registration key, which
                // CheckRegistrationSecurity and GetUserDataFromLicenseFile validate.
                m_SecurityService.CrcFile(m_RegistrationPath, "Registration");
                return true;
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                                    LoggingLevels.ERROR,
                                                    "WriteLicenseToXML() caught an exception, exp=" + exception.Message + exception.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw new LicenseWriteXmlException();
            }
        }

        /// <summary>
        /// Moves the first user of License.xml into Registration.xml. The record gets this
        /// machine's identifiers and is added only when Registration.xml has no user yet.
        /// License.xml is then rewritten without that user in either case, and its checksum is
        /// refreshed. At least one UserData entry is required, which ChangeRegistrationLocation
        /// checks before calling.
        /// </summary>
        public bool WriteUserInforamtionToXML(LicenseXml licenseInformation)
        {
            try
            {
                bool success = false;

                m_RegistrationDetail = LoadRegistrationData();
                if (string.IsNullOrEmpty(m_BIOS_Id) || string.IsNullOrEmpty(m_CDrive_VolumeNumber))
                {
                    GetPC_IdentifiersID();
                }
                // user is the same object as UserData[0], so these assignments change the entry
                // that licenseInformation still holds.
                User user = licenseInformation.UserData[0];
                user.UID = licenseInformation.UserData[0].UID;
                user.ExpirationDate = licenseInformation.UserData[0].ExpirationDate.ToString(CultureInfo.InvariantCulture);
                user.CPU_ID = m_CPU_Id;
                user.BIOS_ID = m_BIOS_Id;
                user.C_DRIVE_VOLUME = m_CDrive_VolumeNumber;

                if (m_RegistrationDetail.UserData.Count <= 0 || m_RegistrationDetail.UserData == null)
                {
                    m_RegistrationDetail.UserData.Add(user);

                    //
                    //Write the user database in to registration xml file
                    //
                    using (TextWriter textWriter = new StreamWriter(m_RegistrationPath))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(RegistrationXml));
                        serializer.Serialize(textWriter, m_RegistrationDetail);
                        textWriter.Flush();
                    }

                    m_SecurityService.CrcFile(m_RegistrationPath, "Registration");
                    success = true;
                }

                // The StreamWriter truncates License.xml when it opens, before the user is removed
                // and the object is serialised again.
                using (TextWriter textWriter = new StreamWriter(m_LicenseXmlPath))
                {
                    licenseInformation.UserData.RemoveAt(0);
                    XmlSerializer serializer = new XmlSerializer(typeof(LicenseXml));
                    serializer.Serialize(textWriter, licenseInformation);
                    textWriter.Flush();
                    success = true;
                }

                m_SecurityService.CrcFile(m_LicenseXmlPath, "LicenseInformation");
                return success;
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                                    LoggingLevels.ERROR,
                                                    "WriteLicenseToXML() caught an exception, exp=" + exception.Message + exception.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw new LicenseWriteXmlException();
            }
        }

        /// <summary>
        /// Load the registration information from the save location to the object.
        /// </summary>
        /// <param name="licenseInformation">user registration information</param>
        /// <returns></returns>
        private RegistrationXml LoadRegistrationData()
        {
            //
            //Read the license database from the xml file
            //
            XmlSerializer serializer = new XmlSerializer(typeof(RegistrationXml));
            // An existing file is parsed into m_RegistrationDetail. A missing file with nothing
            // cached gets an empty RegistrationXml written to disk without a checksum. A missing
            // file with a cached object returns the cache, and no file is written.
            if (File.Exists(m_RegistrationPath))
            {
                using (TextReader textReader = new StreamReader(m_RegistrationPath))
                {
                    m_RegistrationDetail = (RegistrationXml)serializer.Deserialize(textReader);
                }
            }
            else if (m_RegistrationDetail == null)
            {
                using (TextWriter textWriter = new StreamWriter(m_RegistrationPath))
                {
                    m_RegistrationDetail = new RegistrationXml();
                    serializer.Serialize(textWriter, m_RegistrationDetail);
                }
            }
            return m_RegistrationDetail;
        }

        /// <summary>
        /// Fetches the CPUID of the user's pc.
        /// </summary>
        /// <returns>CPUID of the machine.</returns>
        public string GetPC_IdentifiersID()
        {
            try
            {
                string cpuID = string.Empty;
                // Every baseboard that WMI reports has its serial appended, and this concatenation
                // is what ends up in m_CPU_Id. For the BIOS, the last reported serial wins.
                ManagementObjectSearcher mbs = new ManagementObjectSearcher("Select * From Win32_BaseBoard");
                foreach (ManagementObject mo in mbs.Get())
                {
                    cpuID += mo["SerialNumber"].ToString();
                }
                string biosId = string.Empty;
                ManagementObjectSearcher win32ComputerSys = new ManagementObjectSearcher(" Select * From Win32_BIOS ");
                foreach (ManagementObject mo in win32ComputerSys.Get())
                {
                    biosId = mo["SerialNumber"].ToString();
                }
                m_BIOS_Id = biosId;

                // A value containing slashes is reduced to its last non-empty segment. For
                // example, /ABC123/ splits into an empty string, ABC123 and another empty string,
                // so ABC123 is kept.
                if (cpuID.Contains("/"))
                {
                    string tempCPUId = string.Empty;
                    string[] tempSplitCPUId = cpuID.Split(new char[] { '/' });
                    for (int i = 0; i < tempSplitCPUId.Length; i++)
                    {
                        if (tempSplitCPUId[i] != string.Empty)
                        {
                            tempCPUId = tempSplitCPUId[i];
                        }
                    }
                    cpuID = tempCPUId;
                }
                m_CPU_Id = cpuID;

                string driveLetter = "C";
                // The C: drive's volume serial is read directly through its WMI object path.
                ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + driveLetter + ":\"");
                disk.Get();
                string volumeSerial = disk["VolumeSerialNumber"].ToString();
                m_CDrive_VolumeNumber = volumeSerial;
                return cpuID + "," + biosId + "," + volumeSerial ?? string.Empty;
            }
            catch (Exception)
            {
                // On any WMI failure the method returns an empty string. Fields assigned before
                // the failure keep their new values, and later ones keep their old values.
                return string.Empty;
            }
        }

        /// <summary>
        /// Matches the pc identities available in to the Registration.xml. If they are not match then new
        /// CPUID will be put into Registration.xml and it will entitle the user for 30 more days to do the 
        /// online registration.
        /// </summary>
        /// <returns>is pc identities are matched or not</returns>
        private bool CheckRegistrationSecurity()
        {
            try
            {
                bool retVal = true;
                // With nothing loaded yet, GetUserDataFromLicenseFile reads Registration.xml into
                // m_RegistrationDetail as a side effect, and its out value is discarded.
                if (m_RegistrationDetail == null)
                {
                    UserInfo userInfo = null;
                    GetUserDataFromLicenseFile(m_LicenseXmlPath, out userInfo);
                }
                if (m_RegistrationDetail != null)
                {
                    if (m_RegistrationDetail.UserData.Count > 0)
                    {
                        // Fresh WMI reads refresh the three fields. The result is true when any
                        // current, non-empty identifier differs from the first registered user's,
                        // and an identifier WMI could not read never counts as a mismatch. For
                        // example, the same baseboard and BIOS with a different volume serial
                        // gives true.
                        string[] pcIDs = GetPC_IdentifiersID().Split(new char[] { ',' });
                        if (((m_CPU_Id != m_RegistrationDetail.UserData[0].CPU_ID) && !string.IsNullOrEmpty(m_CPU_Id)) ||
                            ((m_BIOS_Id != m_RegistrationDetail.UserData[0].BIOS_ID) && !string.IsNullOrEmpty(m_BIOS_Id)) ||
                            ((m_CDrive_VolumeNumber != m_RegistrationDetail.UserData[0].C_DRIVE_VOLUME) && !string.IsNullOrEmpty(m_CDrive_VolumeNumber)))
                        {
                            retVal = true;

                        }
                        else
                        {
                            retVal = false;
                        }
                        // The checksum is validated even when the identifiers match. A failure
                        // throws RegistrationCorruptException, which the catch below turns into
                        // true, so InitializeLicenses raises RegistrationCorruptException either
                        // way.
                        if (!m_SecurityService.ValidateFileCrc(m_RegistrationPath, "Registration"))
                        {
                            LoggingManager.Logger.Log(LoggingLevels.ERROR, "CheckRegistrationSecurity: validate CRC failed");
                            LoggingManager.Logger.WriteLogToFile();
                            throw new RegistrationCorruptException();
                        }
                    }
                    else
                    {
                        retVal = false;
                    }
                }
                else
                {
                    retVal = false;
                }
                return retVal;
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "LicenseSecurityCheck:  caught exception: " + exception.StackTrace);
                // Any error, including an unreadable Registration.xml, is reported as a mismatch.
                return true;
            }
        }

        /// <summary>
        /// Matches the pc identities available in to the License.xml. If they are not match then
        /// LicenseManager will throw an exception.
        /// </summary>
        /// <returns>is pc identities are matched or not</returns>
        private bool CheckLicenseSecurity(LicenseXml licenseInformation)
        {
            try
            {
                bool retVal = true;
                if (licenseInformation != null)
                {
                    // Same comparison as CheckRegistrationSecurity, but against the PCIdentfier
                    // block of License.xml, and without a checksum step because
                    // LoadLicenseDatabase has already validated that file. Null input gives false,
                    // and any exception gives true.
                    string[] pcIDs = GetPC_IdentifiersID().Split(new char[] { ',' });
                    if (((m_CPU_Id != licenseInformation.PCIdentfier.CPUId) && !string.IsNullOrEmpty(m_CPU_Id)) ||
                        ((m_BIOS_Id != licenseInformation.PCIdentfier.BIOSId) && !string.IsNullOrEmpty(m_BIOS_Id)) ||
                        ((m_CDrive_VolumeNumber != licenseInformation.PCIdentfier.CdriveVolume) && !string.IsNullOrEmpty(m_CDrive_VolumeNumber)))
                    {
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                    }
                }
                else
                {
                    retVal = false;
                }
                return retVal;
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "LicenseSecurityCheck:  caught exception: " + exception.StackTrace);
                return true;
            }
        }

        /// <summary>
        /// Delete the license file if it exits and initialize the default license
        /// </summary>
        public void CreateDefaultLicenseFile()
        {
            try
            {
                // Deletes License.xml and TempLicense.bin and reruns the full initialisation,
                // which writes a new License.xml with the current identifiers. m_Licenses is not
                // cleared first, so InitializePS appends its PC entry to whatever the list already
                // holds. Errors are only logged.
                File.Delete(m_LicensePath + "\\License.xml");
                File.Delete(m_LicensePath + "\\TempLicense.bin");
                InitializeLicenses();
            }
            catch (Exception exception)
            {
                LoggingManager.Logger.Log(
                                                    LoggingLevels.ERROR,
                                                    "CreateDefaultLicenseFile() caught an exception, exp="
                                                    + exception.Message + exception.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
        }

        /// <summary>
        /// constructs the license key based on the partial key passed
        /// </summary>
        /// <param name="key">partial key</param>
        /// <param name="pcid">the original PCID of the machine</param>
        /// <returns></returns>
        private string ReconstructLicenseKey(string key, string pcid)
        {
            string pcidForCrc;
            // A 6-character PCID is used whole; for any other length, the six characters from
            // position 2 are used, so a PCID shorter than 8 characters that is not 6 long throws.
            // For example, PCID XY123456 gives 123456 followed by the key's first 14 characters.
            if (pcid.Length == 6)
            {
                pcidForCrc = pcid + key.Substring(0, 14);
            }
            else
            {
                pcidForCrc = pcid.Substring(2, 6) + key.Substring(0, 14);
            }
            StringBuilder outdigit;
            m_SecurityService.CrcLicenseKey(pcidForCrc, out outdigit);
            // The result is the key's first 14 characters followed by the computed digits.
            // Comparing it with the entered key therefore checks that the key's tail equals those
            // digits.
            return key.Substring(0, 14) + outdigit.ToString();
        }

        /// <summary>
        /// Method to process the exceptions
        /// </summary>
        /// <param name="ex">System.Exception</param>
        private string ProcessExcpionMessage(Exception ex, string licenseObtainer)
        {
            String msg = "";
            // Invalid, corrupt, expired and access exceptions give NotLicensed plus a reason, a
            // pending expiration gives Licensed, and any other exception gives an empty string.
            if (ex is LicenseInvalidException)
            {
                msg = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed") + ", " +
                    CommonViewModel.GetLocalizedContent("Licensing_LicenseInvalidStatusString");
            }
            else if (ex is LicenseCorruptException)
            {
                msg = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed") + ", " +
                    CommonViewModel.GetLocalizedContent("Licensing_LicenseCorruptStatusString");
            }
            else if (ex is LicenseExpiredException)
            {
                msg = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed") + ", " +
                    CommonViewModel.GetLocalizedContent("Licensing_LicenseExpiredStatusString");
            }
            else if (ex is LicensePendingExpirationException)
            {
                // ExpirationDate is parsed with the invariant culture, so a native date text that
                // does not parse makes this method throw FormatException.
                TimeSpan timeRemaining = DateTime.Parse(ExpirationDate, CultureInfo.InvariantCulture).Subtract(DateTime.Now);
                msg = CommonViewModel.GetLocalizedContent("Licensing_Licensed");
            }
            else if (ex is LicenseAccessException)
            {
                msg = CommonViewModel.GetLocalizedContent("Licensing_NotLicensed") + ", " +
                    CommonViewModel.GetLocalizedContent("Licensing_UnabletoaccessStatus");
            }
            return msg;
        }

        /// <summary>
        /// Call open license manager / CPL license manager
        /// </summary>
        private void GenerateLicenseWithUniquePCID()
        {
            // Has a ThreadStart-compatible signature so that InitializePS can run
            // CheckForUniquePcid on its single-threaded-apartment thread. The boolean result is
            // dropped.
            CheckForUniquePcid();
        }

        /// <summary>
        /// The methods exported from the native DLL
        /// </summary>
        internal static class NativeMethods
        {
            #region Instance variable
            /// <summary>
            /// Path to the native method DLL
            /// </summary>
            internal const string PATH = "LicenseManager(PC)_PowerSpec.dll";
            /// <summary>
            /// Written by the initialisation threads and read by callers after Join. Because they
            /// are static, each field holds only the result of the latest initialisation of its
            /// kind.
            /// </summary>
            internal static short ShortResult;
            internal static short ShortCEResult;
            /// <summary>
            /// Initializes the license manager
            /// </summary>
            /// <param name="path">The path to the License file</param>
            /// <returns>The return value 1 if successful 0 on failure</returns>
            [DllImport(PATH, CharSet = CharSet.Unicode, EntryPoint = "InitializeLicenseManager", CallingConvention = CallingConvention.Cdecl)]
            internal static extern short InitializeLicenseManager(string licensePath);

            /// <summary>
            /// Initializes the license manager for cplx pc
            /// </summary>
            /// <param name="path">The path to the License file</param>
            /// <returns>The return value 1 if successful 0 on failure</returns>
            [DllImport(PATH, CharSet = CharSet.Unicode, EntryPoint = "InitializeCELicenseManager", CallingConvention = CallingConvention.Cdecl)]
            internal static extern short InitializeCELicenseManager(string licensePath, string pcid, int ceDeviceType);

            /// <summary>
            /// Gets the Device ID
            /// </summary>
            /// <param name="buffer">Buffer</param>
            /// <param name="length">Length of the array</param>
            /// <returns>throws exceptions</returns>
            [DllImport(PATH, CharSet = CharSet.Unicode, EntryPoint = "GetDeviceID", CallingConvention = CallingConvention.Cdecl)]
            internal static extern short GetDeviceID(
                    StringBuilder buffer,
                    int length);

            /// <summary>
            /// Gets the Device ID
            /// </summary>
            /// <param name="buffer">Buffer</param>
            /// <param name="length">Length of the array</param>
            /// <returns>throws exceptions</returns>
            [DllImport(PATH, CharSet = CharSet.Unicode, EntryPoint = "GetOldDeviceID", CallingConvention = CallingConvention.Cdecl)]
            internal static extern short GetOldDeviceID(
                    StringBuilder buffer,
                    int length);
            /// <summary>
            /// Gets the access level
            /// </summary>
            /// <returns></returns>
            [DllImport(PATH, EntryPoint = "GetAccessLevel")]
            internal static extern uint GetAccessLevel();
            /// <summary>
            /// Gets the expiration date
            /// </summary>
            /// <param name="buffer">Buffer</param>
            /// <param name="length">Length of the array</param>
            /// <returns>throws exceptions</returns>
            [DllImport(PATH, CharSet = CharSet.Ansi, EntryPoint = "GetExpirationDate", CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern short GetExpirationDate(
                                StringBuilder buffer,
                                short length);
            /// <summary>
            /// Sets the license string
            /// </summary>
            /// <param name="license">The license</param>
            /// <returns>throws exceptions</returns>
            [DllImport(PATH, CharSet = CharSet.Ansi, EntryPoint = "UserEnteredLicenseKey", CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern short UserEnteredLicenseKey(StringBuilder license);
            /// <summary>
            /// GetPowerSpecEncryptedString
            /// </summary>
            /// <param name="stringType"></param>
            /// <param name="encyptedString"></param>
            /// <returns></returns>
            [DllImport(PATH, EntryPoint = "GetPowerSpecEncryptedString", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool GetPowerSpecEncryptedString(PowerspecStringType stringType, StringBuilder encyptedString);

            /// <summary>
            /// Gets the license file contents as a byte array
            /// </summary>
            /// <param name="data">The license contents</param>
            /// <param name="length">The length of the license</param>
            /// <returns>The return value 1 if successful 0 on failure</returns>
            [DllImport(PATH, CharSet = CharSet.Unicode, EntryPoint = "GetLicenseFileContents", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.U1)]
            internal static extern bool GetLicenseFileContents(
                IntPtr data, ref int length);

            /// <summary>
            /// Disposes the license manager
            /// </summary>
            [DllImport(PATH, EntryPoint = "DisposeLicenseManager")]
            internal static extern void DisposeLicenseManager();

            /// <summary>
            /// Checks whether a new Pcid is created for the machine 
            /// </summary>
            /// <returns>boolean indicating the status</returns>
            [DllImport(PATH, EntryPoint = "IsNewPcidCreated")]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool IsNewPcidCreated();

            /// <summary>
            /// Generates a Random number
            /// </summary>
            /// <param name="buffer">Buffer</param>
            /// <param name="length">Length of the array</param>
            /// <returns>throws exceptions</returns>
            [DllImport(PATH, CharSet = CharSet.Ansi, EntryPoint = "GenerateRandomNumber", CallingConvention = CallingConvention.Cdecl)]
            internal static extern short GenerateRandomNumber(
                StringBuilder buffer,
                int length);

            #endregion Instance variable

            /// <summary>
            /// CallInitLicenseManager Method to call InitializeLicenseManager
            /// </summary>
            /// <param name="licensePath"></param>
            internal static void CallInitLicenseManager(object licensePath)
            {
                // Entry point for CallLicenseInitOnThread. licensePath is the folder string passed
                // as an object and must not be null, since ToString is called on it.
                ShortResult = InitializeLicenseManager(licensePath.ToString());
                CheckNativeLibraryIntegrity();
            }
        }

        #endregion License Instance Methods
    }
}
