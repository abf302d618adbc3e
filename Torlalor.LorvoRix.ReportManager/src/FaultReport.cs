/*
 * Holds the data objects behind fault, feature/parameter and change-feature reports. All of them
 * share vehicle id, engine serial, extract date and version through ReportBase. Each report class
 * owns a Binary…Data object that does the actual filling. In demo mode with a successful query,
 * fault and feature data come from a stored report of the demo vehicle; otherwise they come from
 * the live EcmManager singleton. Feature data can also be built from a spec, which turns each spec
 * parameter into an on/off feature record or a numeric trim record. Filters based on calibration
 * flags and dependency rules decide which ECM feature and trim records reach the report.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Xml.Serialization;
using MultilingualFramework.ViewModels;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    #region Parent Class ReportBase
    /// <summary>
    /// Class for storing base report information
    /// </summary>
    [Serializable()]
    public class ReportBase
    {
        #region Private Properties
        int m_VehicleId;
        string m_EngineSerialNumber;
        DateTime m_ExtractDate;
        /// <summary>
        /// Starts as an empty string, so a default-constructed report has a non-null VersionNumber
        /// until something assigns null.
        /// </summary>
        private string m_VersionNumber = string.Empty;

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public ReportBase()
        {
        }

        /// <summary>
        /// Initializing constructor
        /// </summary>
        /// <param name="version">report version</param>
        public ReportBase(string version)
        {
            this.m_VersionNumber = version;
        }


        /// <summary>
        /// Get/Set Property for Version Number
        /// </summary>
        public string VersionNumber
        {
            get { return m_VersionNumber; }
            set { m_VersionNumber = value; }
        }
        /// <summary>
        /// Get/Set Property for Vehicle ID
        /// </summary>
        public int VehicleId
        {
            get { return m_VehicleId; }
            set { m_VehicleId = value; }
        }
        /// <summary>
        /// Get/Set Property for Engine Serial Number
        /// </summary>
        public string EngineSerialNumber
        {
            get { return m_EngineSerialNumber; }
            set { m_EngineSerialNumber = value; }
        }
        /// <summary>
        /// Get/Set Property for Extract Date
        /// </summary>
        public DateTime ExtractDate
        {
            get { return m_ExtractDate; }
            set { m_ExtractDate = value; }
        }
        /// <summary>
        /// Read-only display text: the localized format string stored under Common_FormatEcmTime is
        /// applied with ExtractDate as its single argument, so the date layout follows the current
        /// language resources and is recomputed on every read.
        /// </summary>
        public string ReportDate
        {
            get
            {
                return string.Format(CommonViewModel.GetLocalizedContent("Common_FormatEcmTime"), m_ExtractDate);
            }
        }
    }
   
    #endregion
    #region Fault Classes
    /// <summary>
    /// Fault Class to store Fault Report Information
    /// </summary>
    [Serializable()]
    public class Fault : ReportBase
    {

        #region Private Properties
        int m_Fault_Id;
        /// <summary>
        /// Holds the active and inactive fault lists plus device information; it is null until
        /// assigned, because neither constructor creates it.
        /// </summary>
        BinaryFaultData m_BinaryFaultData;
        #endregion
        /// <summary>
        /// Default Constructor for Fault class
        /// </summary>
        public Fault()
            : base()
        {
           
        }
        /// <summary>
        /// Initializing Constructor for the Fault Class.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="applicationName"></param>
        public Fault(string version, string applicationName)
            : base(version)
        {
           
            this.VehicleId = this.VehicleId;
            
        }
        public int Fault_Id
        {
            get { return m_Fault_Id; }
            set { m_Fault_Id = value; }
        }
        public BinaryFaultData BinaryFaultData
        {
            get { return m_BinaryFaultData; }
            set { m_BinaryFaultData = value; }
        }
    }
    /// <summary>
    /// class for Storing Binary Fault Data
    /// </summary>
    [Serializable()]
    public class BinaryFaultData
    {
        #region Private Properties
        Collection<FaultData> m_ActiveFaults;
        Collection<FaultData> m_InActiveFaults;
        DeviceInformationStructure m_DeviceInformation;
        /// <summary>
        /// Relative path of the image shown with fault reports; one value shared by all instances
        /// and exposed through the static ReportImage.
        /// </summary>
        static readonly string m_ReportImage = "..\\Images\\CheckEngine.png";
        #endregion
        #region Public Properties
        public static string ReportImage
        {
            get { return BinaryFaultData.m_ReportImage; }
        }
        public Collection<FaultData> ActiveFaults
        {
            get
            {
                return m_ActiveFaults;
            }
            set
            {
                m_ActiveFaults = value;
            }
        }
        public Collection<FaultData> InActiveFaults
        {
            get
            {
                return m_InActiveFaults;
            }
            set
            {
                m_InActiveFaults = value;
            }
        }
        public DeviceInformationStructure DeviceInformation
        {
            get
            {
                return m_DeviceInformation;
            }
            set
            {
                m_DeviceInformation = value;
            }
        }

        #endregion
        /// <summary>
        /// Fills the three properties from one of two sources. In demo mode it asks the
        /// stored-report query for the demo vehicle's faults and, on Success, takes the lists and
        /// device information of the first returned Fault and stops. Otherwise, including when the
        /// demo query returns anything but Success, it reads the current ECM data. The collection
        /// objects are shared with their source, not copied.
        /// </summary>
        public void CopyFaultDatafromECM()
        {
            if (ReportManager.Instance.DemoMode)
            {
                // Starts null and is filled by the query through the ref parameter.
                List<Fault> faultList = null;

                if ((ReportManager.Instance.Query.GetFaultDataByVehicle(ReportManager.Instance.DemoVehicle.VehicleId,ref faultList) == ReportQueryStatus.Success))
                {
                    // Only the first stored fault report of the demo vehicle is used.
                    this.ActiveFaults = faultList[0].BinaryFaultData.ActiveFaults;
                    this.InActiveFaults = faultList[0].BinaryFaultData.InActiveFaults;
                    this.DeviceInformation = faultList[0].BinaryFaultData.DeviceInformation;
                    return;
                }
            }

            ActiveFaults = EcmManager.Instance.ReadData.ActiveFaults;
            InActiveFaults = EcmManager.Instance.ReadData.InactiveFaults;

            DeviceInformation = EcmManager.Instance.DeviceInfo;
        }
    }
    #endregion
	
	#region Features and Parameter Reports
    /// <summary>
    /// FeaturesParameters class for storing feature report information
    /// </summary>
    public class FeaturesParameters : ReportBase
    {
        #region Private properties
        int m_FeatureParameterId;
        byte[] m_FeatureData;
        BinaryFeatureData m_BinaryFeatureData;
        /// <summary>
        /// Stored together with the spec by CopyFeatureDataFromSpec; this class does not read it
        /// itself.
        /// </summary>
        bool m_PrintSpec;
        PowerSpec.SpecManagement.FeatureSpec m_Spec;
        #endregion
        public int FeatureParameterId
        {
            get
            {
                return m_FeatureParameterId;
            }
            set
            {
                m_FeatureParameterId = value;
            }
        }
        public byte[] FeatureData
        {
            get
            {
                return m_FeatureData;
            }
            set
            {
                m_FeatureData = value;
            }
        }
        public BinaryFeatureData BinaryFeatureData
        {
            get
            {
                return m_BinaryFeatureData;
            }
            set
            {
                m_BinaryFeatureData = value;
            }
        }
        public bool PrintSpec
        {
            get
            {
                return m_PrintSpec;
            }
            set
            {
                m_PrintSpec = value;
            }
        }
        public PowerSpec.SpecManagement.FeatureSpec Spec
        {
            get
            {
                return m_Spec;
            }
            set
            {
                m_Spec = value;
            }
        }
        /// <summary>
        /// Builds the report from a spec instead of the ECM. It records the spec and the print
        /// flag, and takes ExtractDate and VersionNumber from the spec's own timestamp and version.
        /// It then converts the spec parameters into feature and trim records. The binary data
        /// object is created on first use; an existing one is reused, so records are appended to
        /// any already present.
        /// </summary>
        public void CopyFeatureDataFromSpec(PowerSpec.SpecManagement.FeatureSpec spec, bool printingSpec)
        {
            if (this.BinaryFeatureData == null)
            {
                this.BinaryFeatureData = new BinaryFeatureData();
            }
            this.Spec = spec;
            this.PrintSpec = printingSpec;

            this.ExtractDate = spec.SpecInfo.TimeStamp;
            this.VersionNumber = spec.SpecInfo.SpecVersion;
            this.BinaryFeatureData.CopyFeatureDataFromSpec(spec);


        }
        /// <summary>
        /// Reads feature data from the ECM or the demo store into the binary data object, creating
        /// that object first if it is absent. Report header fields such as ExtractDate are left
        /// unchanged here.
        /// </summary>
        public void CopyFeatureDataFromEcm()
        {
            if (this.BinaryFeatureData == null)
            {
                this.BinaryFeatureData = new BinaryFeatureData();
            }
            this.BinaryFeatureData.CopyFeatureDataFromEcm();

        }
    }
    /// <summary>
    /// Class for storing Binary Feature Data
    /// </summary>
    public class BinaryFeatureData
    {
        #region Private Properties
        Collection<FeatureStructure> m_FeatureCollection;
        Collection<TrimStructure> m_TrimCollection;
        DeviceInformationStructure m_DeviceInformation;
        DependencyTest m_DependencyTest;
        static readonly string m_ReportImage = "..\\Images\\FeatureSettings.png";
        #endregion

        #region Publiec Properties

        public static string ReportImage
        {
            get { return BinaryFeatureData.m_ReportImage; }
        }


        /// <summary>
        /// Created lazily on first read, so callers can Add without a null check. Assigning null
        /// makes the next read start a fresh empty collection; TrimCollection behaves the same way.
        /// </summary>
        public Collection<FeatureStructure> FeatureCollection
        {
            get
            {
                if (m_FeatureCollection == null)
                {
                    m_FeatureCollection = new Collection<FeatureStructure>();
                }
                return m_FeatureCollection;
            }
            set
            {
                m_FeatureCollection = value;
            }
        }
        public Collection<TrimStructure> TrimCollection
        {
            get
            {
                if (m_TrimCollection == null)
                {
                    m_TrimCollection = new Collection<TrimStructure>();
                }
                return m_TrimCollection;
            }
            set
            {
                m_TrimCollection = value;
            }
        }
        /// <summary>
        /// Each instance gets its own DependencyTest, which ShouldExcludeFeatureParameter uses to
        /// evaluate feature dependencies.
        /// </summary>
        public BinaryFeatureData()
        {
            m_DependencyTest = new DependencyTest();
        }
        public DeviceInformationStructure DeviceInformation
        {
            get
            {
                return m_DeviceInformation;
            }
            set
            {
                m_DeviceInformation = value;
            }
        }
        public DependencyTest DependencyTest
        {
            get
            {
                return m_DependencyTest;
            }
            set
            {
                m_DependencyTest = value;
            }
        }

        #endregion
        /// <summary>
        /// Collects feature and trim records for the report. Demo mode works as in the fault
        /// report: the first stored feature report of the demo vehicle supplies both collections
        /// and the device information, and a failed query falls back to the live path. The live
        /// path reads three calibration flags once and filters every ECM feature and trim record by
        /// them. It then appends the password-level trim records and the device information.
        /// Records are added to whatever the collections already hold.
        /// </summary>
        public void CopyFeatureDataFromEcm()
        {
            if (ReportManager.Instance.DemoMode)
            {
                List<FeaturesParameters> featurelist = null;

                if ((ReportManager.Instance.Query.GetFeatureDataDataVehicleId(ReportManager.Instance.DemoVehicle.VehicleId, ref featurelist) == ReportQueryStatus.Success))
                {
                    this.TrimCollection = featurelist[0].BinaryFeatureData.TrimCollection;
                    this.FeatureCollection = featurelist[0].BinaryFeatureData.FeatureCollection;
                    this.DeviceInformation = featurelist[0].BinaryFeatureData.DeviceInformation;
                    return;
                }
            }

            FeatureStructure featureRecord;
            TrimStructure trimRecord;
            // The calibration flags are read once and passed to the filter for every record, so
            // all records are judged against the same calibration.
            bool isSmartAdvantage = false, isForAdept = false,hasPredictiveCruiseControlCal = false;
            if (EcmManager.Instance.IsSmartAdvantageCal())
            {
                isSmartAdvantage = true;
            }
            else
            {
                isSmartAdvantage = false;
            }
            if (EcmManager.Instance.IsAdeptCal())
            {
                isForAdept = true;
            }
            else
            {
                isForAdept = false;
            }

            if (EcmManager.Instance.IsPredictiveCruiseControlCal())
            {
                hasPredictiveCruiseControlCal = true;
            }
            else
            {
                hasPredictiveCruiseControlCal = false;
            }

            // Feature records pass three filters in turn: the calibration exclusion list, the
            // predictive cruise password rule, and finally the dependency rule together with a
            // nonzero Operations value.
            for (int featureRecNo = 0; featureRecNo < EcmManager.Instance.LibraryInterface.FeatureData.Count; featureRecNo++)
            {
                featureRecord = EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(featureRecNo);
                if (!this.ShouldExcludeparameter(isSmartAdvantage, isForAdept, featureRecord.SystemNameId))
                {
                    // Without a predictive cruise control calibration, the
                    // SecurityAccess8BytePassword, D and E records are skipped.
                    if (!hasPredictiveCruiseControlCal && (featureRecord.SystemNameId == SystemName.SecurityAccess8BytePassword 
                        || featureRecord.SystemNameId == SystemName.SecurityAccess8BytePasswordD || featureRecord.SystemNameId == SystemName.SecurityAccess8BytePasswordE))
                    {
                        continue;
                    }

                    // Records whose Operations value is zero are dropped, as are records that
                    // ShouldExcludeFeatureParameter rejects.
                    if (!this.ShouldExcludeFeatureParameter(featureRecord) && featureRecord.Operations != 0)
                    {
                        this.FeatureCollection.Add(featureRecord);
                    }
                }
            }

            for (int trimRecNo = 0; trimRecNo < EcmManager.Instance.LibraryInterface.TrimData.Count;
                trimRecNo++)
            {
                trimRecord = EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(trimRecNo);

                // Trim records use only the calibration filter and the nonzero Operations check;
                // no dependency test is applied to them.
                if (!this.ShouldExcludeparameter(isSmartAdvantage, isForAdept, trimRecord.SystemNameId)
                    && trimRecord.Operations != 0)
                {
                    this.TrimCollection.Add(trimRecord);
                }
            }
            // Runs after the trim loop, so the two password-level records always come after the
            // ECM trim records.
            this.CopyPasswordData();
            DeviceInformation = EcmManager.Instance.DeviceInfo;
        }
        /// <summary>
        /// The two calibration flags together decide which SystemName values are dropped. With
        /// neither flag set, EngineTotalFuelUsed, AftTreatment1DPFFuelledRegenEnable,
        /// AeroSwitchEnable, AuxInput, AuxIODShortCutConfiguration,
        /// CruiseControlMultiSpeedIncrement and CruiseControlMultiSpeedPriorityLevel are excluded.
        /// SmartAdvantage alone excludes the last six but keeps EngineTotalFuelUsed. Adept, with or
        /// without SmartAdvantage, excludes only SpecificCALIDEntryID7. Example: AeroSwitchEnable
        /// with isForAdept true returns false.
        /// </summary>
        private bool ShouldExcludeparameter(bool isSmartAdvantage, bool isForAdept, SystemName systemName)
        {
            bool shouldExclude = false;
            if (!isForAdept && !isSmartAdvantage)
            {
                if (systemName == SystemName.EngineTotalFuelUsed && !isSmartAdvantage ||
                    (systemName == SystemName.AftTreatment1DPFFuelledRegenEnable ||
                     systemName == SystemName.AeroSwitchEnable ||
                    systemName == SystemName.AuxInput ||
                    systemName == SystemName.AuxIODShortCutConfiguration ||
                    systemName == SystemName.CruiseControlMultiSpeedIncrement ||
                    systemName == SystemName.CruiseControlMultiSpeedPriorityLevel))
                {
                    shouldExclude = true;
                }
            }
            else if (isForAdept && !isSmartAdvantage)
            {
                if (systemName == SystemName.SpecificCALIDEntryID7)
                {
                    shouldExclude = true;
                }
            }
            else if (isSmartAdvantage && !isForAdept)
            {
                if (systemName == SystemName.AftTreatment1DPFFuelledRegenEnable
                    || systemName == SystemName.AeroSwitchEnable
                    || systemName == SystemName.AuxInput
                    || systemName == SystemName.AuxIODShortCutConfiguration
                    || systemName == SystemName.CruiseControlMultiSpeedIncrement
                    || systemName == SystemName.CruiseControlMultiSpeedPriorityLevel)
                {
                    shouldExclude = true;
                }
            }
            else if (isForAdept & isSmartAdvantage)
            {
                if (systemName == SystemName.SpecificCALIDEntryID7)
                {
                    shouldExclude = true;
                }
            }
            else
            {
                shouldExclude = false;
            }
            return shouldExclude;
        }
        /// <summary>
        /// Converts every spec parameter into a report record according to its UI type. Checkbox
        /// and Switch parameters become feature records whose old and new values are both true only
        /// when Value is 1, so 0 or 2 give false. Dropdown and Textbox parameters become trim
        /// records that carry Value as both old and new value. Parameters of any other UI type are
        /// skipped, and records are appended to the existing collections.
        /// </summary>
        public void CopyFeatureDataFromSpec(PowerSpec.SpecManagement.FeatureSpec fs)
        {
            FeatureStructure featureRecord = new FeatureStructure();
            TrimStructure trimRecord = new TrimStructure();
            for (int featureIndex = 0; featureIndex < fs.Parameters.Count; featureIndex++)
            {
                if (fs.Parameters[featureIndex].UiType == PowerSpec.SpecManagement.UiTypes.Checkbox
                    || fs.Parameters[featureIndex].UiType == PowerSpec.SpecManagement.UiTypes.Switch)
                {
                    if (fs.Parameters[featureIndex].Value == 1)
                    {
                        featureRecord.OldValue = true;
                        featureRecord.NewValue = true;
                    }
                    else
                    {
                        featureRecord.OldValue = false;
                        featureRecord.NewValue = false;

                    }
                    featureRecord.SystemNameId = (SystemName)fs.Parameters[featureIndex].SystemNameId;
                               
                    this.FeatureCollection.Add(featureRecord);
                }
                else if (fs.Parameters[featureIndex].UiType == PowerSpec.SpecManagement.UiTypes.Dropdown
                    || fs.Parameters[featureIndex].UiType == PowerSpec.SpecManagement.UiTypes.Textbox)
                {
                    trimRecord.OldValue = fs.Parameters[featureIndex].Value;
                    trimRecord.NewValue = fs.Parameters[featureIndex].Value;
                    trimRecord.SystemNameId = (SystemName)fs.Parameters[featureIndex].SystemNameId;


                    // For these four password-related names, OldValue records only whether the
                    // spec has text: an empty EnglishValue gives 0 and anything else gives 1,
                    // while NewValue keeps the raw Value. Example: Value 42 with an empty
                    // EnglishValue gives OldValue 0 and NewValue 42.
                    if (trimRecord.SystemNameId == SystemName.SecurityAccess8BytePasswordC 
                        || trimRecord.SystemNameId == SystemName.SecurityAccess4Byte8SetByte ||
trimRecord.SystemNameId == SystemName.SecurityAccess4Byte8C ||
trimRecord.SystemNameId == SystemName.SecurityAccess8BytePasswordB)
                    {
                        if (fs.Parameters[featureIndex].EnglishValue == string.Empty)
                        {
                            trimRecord.OldValue = 0;
                        }
                        else
                        {
                            trimRecord.OldValue = 1;
                        }
                    }
                    this.TrimCollection.Add(trimRecord);
                }
            }
        }

        /// <summary>
        /// Appends exactly two trim records, for SecurityAccess8BytePasswordB and
        /// SecurityAccess8BytePasswordC, whose OldValue flags encode the ECM password security
        /// level. OemDt11ByteInODMode gives C=1 and B=0, Gcs16BytePasswordInAnyMode gives both 1,
        /// and any other level gives both 0. NewValue stays at the record's default. C is added
        /// first for the OEM level and B first otherwise.
        /// </summary>
        private void CopyPasswordData()
        {
            TrimStructure trimRecord = new TrimStructure();
            if (EcmManager.Instance.PasswordSecurityLevels == PasswordSecurityLevels.OemDt11ByteInODMode)
            {
                trimRecord.SystemNameId = SystemName.SecurityAccess8BytePasswordC;
                trimRecord.OldValue = 1;
                TrimCollection.Add(trimRecord);

                // A fresh record, so the second entry starts from default values instead of the
                // first entry's.
                trimRecord = new TrimStructure();
                trimRecord.SystemNameId = SystemName.SecurityAccess8BytePasswordB;
                trimRecord.OldValue = 0;
                TrimCollection.Add(trimRecord);

            }
            else if (EcmManager.Instance.PasswordSecurityLevels ==
                PasswordSecurityLevels.Gcs16BytePasswordInAnyMode)
            {
                trimRecord.SystemNameId = SystemName.SecurityAccess8BytePasswordB;
                trimRecord.OldValue = 1;
                TrimCollection.Add(trimRecord);

                trimRecord = new TrimStructure();
                trimRecord.SystemNameId = SystemName.SecurityAccess8BytePasswordC;
                trimRecord.OldValue = 1;
                TrimCollection.Add(trimRecord);
            }
            else
            {
                trimRecord.SystemNameId = SystemName.SecurityAccess8BytePasswordB;
                trimRecord.OldValue = 0;
                TrimCollection.Add(trimRecord);

                trimRecord = new TrimStructure();
                trimRecord.SystemNameId = SystemName.SecurityAccess8BytePasswordC;
                trimRecord.OldValue = 0;
                 TrimCollection.Add(trimRecord);
            }
        }
        /// <summary>
        /// Returns true when any dependency rejects the feature. Only features whose NewValue is
        /// false are checked. For those, a dependency counts when DependencyTest passes
        /// CheckCriteria1 with value 0 and also CheckCriteria2, and the dependency's SystemNameC2
        /// name contains user_selectable in any letter case. A feature whose NewValue is true, or
        /// whose Dependency array is empty, is never excluded.
        /// </summary>
        private bool ShouldExcludeFeatureParameter(FeatureStructure featureRecord)
        {
            bool shouldExclude = false;
            for (int i = 0; i < featureRecord.Dependency.Length; i++)
            {
                int featureValue = 1;
                if (featureRecord.NewValue == false)
                {
                    featureValue = 0;
                }
                if (
                    featureValue == 0)
                {
                    if (m_DependencyTest.CheckCriteria1(featureRecord.Dependency[i], featureValue))
                    {
                        if (m_DependencyTest.CheckCriteria2(featureRecord.Dependency[i]))
                        {
                            if (featureRecord.Dependency[i].SystemNameC2.ToString().ToLower().Contains("user_selectable"))
                            {
                                shouldExclude = true;

                            }
                        }
                    }
                }
            }
            return shouldExclude;
        }
    }
    #endregion
    #region ChangeFeatureStatus Report Classes
    /// <summary>
    /// Class for storing Change Feature Status Report Information
    /// </summary>
    public class ChangeFeature : ReportBase
    {
        #region Private Properties
        int m_Change_Id;
        BinaryChangeData m_BinaryChangeData;
        #endregion

        public int Change_Id
        {
            get { return m_Change_Id; }
            set { m_Change_Id = value; }
        }
        public BinaryChangeData BinaryChangeData
        {
            get { return m_BinaryChangeData; }
            set { m_BinaryChangeData = value; }
        }

        /// <summary>
        /// Creates an empty BinaryChangeData when none is set and keeps an existing one unchanged.
        /// </summary>
        public void CopyChangeDataFromEcm()
        {
            if (this.BinaryChangeData == null)
            {
                this.BinaryChangeData = new BinaryChangeData();
            }
           
        }
    }
    #endregion
}
