/*
 * Defines the shared types of the ECM data layer: numeric identifiers for applications, products
 * and modules, and enums for activity, permission, manufacturer and market. It also defines flag
 * enums for parameter, operation, password and range kinds, plus the interfaces through which each
 * parameter group is reached. The record interfaces share one shape: a Count with an int-index
 * lookup for walking records, a SystemName lookup, and a setter taking a whole record or a
 * SystemName with a value. ILibraryInterface gathers one accessor per group, and the read and
 * write interfaces declare per-group transfers, either for a whole group or for one SystemName.
 * Several enums give one value to more than one name, so those names compare equal.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Two-byte codes, each distinct within this enum. Several share a value with an EcmId member;
    /// for example, ISB_EN and EcmId.CM550 are both 0x454E, so a cast between the two enums keeps
    /// the number and changes only the name.
    /// </summary>
    public enum ApplicationId
    {
        None = 0x0000,
        CELECT_94 = 0x3934,
        ISB_EN = 0x454E,
        ISB_BP = 0x4250,
        ISB_BL = 0x424C,
        ISB_B2 = 0x4232,
        ISB_EB = 0x4542,
        ISB_OO = 0x4F4F,
        ISC_E4 = 0x4534,
        ISC_CP = 0x4350,
        ISC_C3 = 0x4333,
        ISL_LP = 0x4C50,
        ISL_L3 = 0x4C33,
        ISL_EL = 0x454C,
        ISM_DE = 0x4445,
        ISM_M2 = 0x4D32,
        ISM_EM = 0x454D,
        ISX_AP = 0x4150,
        ISX_X2 = 0x5832,
        ISM_ISX_07 = 0x4241,
        Virtual_VE = 0x5645,
    }

    /// <summary>
    /// Three-byte ids. Both members have the same name and value in ProductId, so
    /// (ProductId)(int)BRProductId.ISL_BEH is ProductId.ISL_BEH.
    /// </summary>
    public enum BRProductId
    {
        None = 0x00000,
        ISB_BEI = 0x424549,
        ISL_BEH = 0x424548,
    }

    /// <summary>
    /// Every member reappears in ProductId with the same name and value, so a cast by value moves
    /// between the two enums without changing the name.
    /// </summary>
    public enum EAProductId
    {
        None = 0x00000,
        ISB_BDV = 0x424456,
        ISB_BFH = 0x424648,
        ISC_BFS = 0x424653,
        ISL_BDU = 0x424455,
        ISD_BFR = 0x424652,
        ISL_BBW = 0x424257,
        ISF_BDM = 0x42444D,
        ISF_BDN = 0x42444E,
        ISF_BDX = 0x424458,
        ISF_BBK = 0x42424B,
        ISB_BBX = 0x424258,
        ISB_BBV = 0x424256,
        ISG_BDS = 0x424453,
        ISL_BBY = 0x424259,
        ISZ_BAM = 0x42414D,
        ISZ_BES = 0x424553,
        ISM_BCH = 0x424348,
    }

    /// <summary>
    /// The per-manufacturer lists are named after EngineManufacturerSetting members. Each of their
    /// members carries the same value as the like-named ProductId member; for example, ISF_BBK is
    /// 0x42424B in this enum, in EAProductId and in ProductId.
    /// </summary>
    public enum EAProductId_BFCEC
    {
        None = 0x00000,
        ISF_BBH = 0x424248,
        ISF_BBI = 0x424249,
        ISF_BBK = 0x42424B,
        ISF_BBM = 0x42424D,
        ISF_BDM = 0x42444D,
        ISF_BDN = 0x42444E,
        ISF_BDX = 0x424458,
        ISG_BDS = 0x424453,
        ISF_BGY = 0x424759,
        ISF_BIS = 0x424953,
        ISF_BJC = 0x424A43,
    }

    public enum EAProductId_LORVATRO
    {
        None = 0x00000,
        ISB_BDV = 0x424456,
        ISB_BFH = 0x424648,
        ISC_BFS = 0x424653,
        ISL_BDU = 0x424455,
        ISD_BFR = 0x424652,
        ISL_BBW = 0x424257,
        ISB_BBX = 0x424258,
        ISB_BBV = 0x424256,
        ISL_BBY = 0x424259,
        ISZ_BAM = 0x42414D,
        ISZ_BES = 0x424553,
        ISL_BHG = 0x424847,
        ISZ_BIL = 0x42494C,
        ISD_BIJ = 0x42494A,
        ISD_BJB = 0x424A42,
        ISB_BHP = 0x424850,
        ISB_BIK = 0x42494B,
    }

    /// <summary>
    /// This enum has one product besides None. None is 0 in every product enum here, so
    /// default(...) of any of them is None.
    /// </summary>
    public enum EAProductId_XCEC
    {
        None = 0x00000,
        ISM_BCH = 0x424348,
    }

    /// <summary>
    /// With no explicit values, None is 0 and the rest count up in declared order, so
    /// default(EcmActivity) is None.
    /// </summary>
    public enum EcmActivity
    {
        None,
        IdentifyingModule,
        IdentifyingRoadRelay,
        Connecting,
        Reading,
        Writing,
        EcmManagerShutDown,
        EcmModuleIdentified,
        RoadRelayIdentified
    }

    /// <summary>
    /// Module codes. ECMC shares 0x3934 with ApplicationId.CELECT_94, and CM800 shares 0x4F4F with
    /// ApplicationId.ISB_OO. TestBench_446 is the hex value 0x0446, which is 1094 decimal, not 446.
    /// </summary>
    public enum EcmId
    {
        None = 0x0000,
        ECMC = 0x3934,
        CM800 = 0x4F4F,
        CM550 = 0x454E,
        CM554 = 0x4534,
        CM556 = 0x4536,
        CM570 = 0x5452,
        CM850 = 0x4448,
        CM870 = 0x5453,
        CM875 = 0x4542,
        CORE2 = 0x5858,
        RoadRelay4 = 0x5234,
        RoadRelay5 = 0x5235,
        VirtualEcm = 0x7999,
        TestBench_446 = 0x0446,
    }

    /// <summary>
    /// Implicit values run from 0 to 3 in declared order. The enum has no [Flags], so each level is
    /// a single value rather than a combination of bits.
    /// </summary>
    public enum EcmPermission
    {
        None,
        Read,
        ReadAndReset,
        ReadAndWrite
    }

    /// <summary>
    /// FCSA is another name for BFCEC, so both are 0 and compare equal, and parsing "FCSA" yields
    /// the BFCEC value. All is 2, lying between LORVATRO (1) and XCEC (3).
    /// </summary>
    public enum EngineManufacturerSetting
    {
        BFCEC,
        LORVATRO,
        All,
        XCEC,
        Torlalor_USA,
        FCSA = BFCEC,
    }

    /// <summary>
    /// Five fault sources, with values 0 to 4 in declared order.
    /// </summary>
    public enum FaultType
    {
        EcmJ1587,
        EcmJ1939,
        RoadRelay1587,
        RoadRelay1939,
        RoadRelayCfc
    }

    /// <summary>
    /// The int lookup is named RetrieveAfterTreatmenteRecord and the SystemName lookup
    /// RetrieveAfterTreatmentRecord. They are therefore separate methods, not overloads, and an
    /// implementer must provide both names.
    /// </summary>
    public interface IAfterTreatmentInterface
    {
        int Count { get; }
        AfterTreatmentStructure RetrieveAfterTreatmenteRecord(int index);
        AfterTreatmentStructure RetrieveAfterTreatmentRecord(SystemName systemName);
        void SetAfterTreatmentRecord(AfterTreatmentStructure record);
    }

    /// <summary>
    /// Five hooks that take no arguments and return nothing, so any effect lands on the
    /// implementer's own state.
    /// </summary>
    public interface IAuxiliaryFunctionsInterface
    {
        void AuxiliaryFunction1();
        void AuxiliaryFunction2();
        void AuxiliaryFunction3();
        void AuxiliaryFunction4();
        void AuxiliaryFunction5();
    }

    public interface IDataplateInterface
    {
        int Count { get; }
        DataplateStructure RetrieveDataplateRecord(int index);
        DataplateStructure RetrieveDataplateRecord(SystemName systemName);
        void SetDataplateRecord(DataplateStructure record);
        /// <summary>
        /// Besides the whole-record setter, this shortcut takes only the SystemName and a new
        /// string value.
        /// </summary>
        void SetDataplateRecord(SystemName systemName, string newValue);
    }

    public interface IDutyCycleInterface
    {
        int Count { get; }
        DutyCycleStructure RetrieveDutyCycleRecord(int index);
        DutyCycleStructure RetrieveDutyCycleRecord(SystemName systemName);
        void SetDutyCycleRecord(DutyCycleStructure record);
        /// <summary>
        /// Duty cycle values are arrays of doubles, set per SystemName.
        /// </summary>
        void SetDutyCycleRecord(SystemName systemName, double[] value);
    }

    public interface IFeatureInterface
    {
        int Count { get; }
        FeatureStructure RetrieveFeatureRecord(int index);
        FeatureStructure RetrieveFeatureRecord(SystemName systemName);
        void SetFeatureRecord(FeatureStructure record);
        void SetFeatureRecord(SystemName systemName, bool newValue);
    }

    /// <summary>
    /// Works on FeatureStructure records. Enabled and available are queried separately; enable can
    /// be both set and cleared, while availability can only be set.
    /// </summary>
    public interface IFeatureTable
    {
        void ReadFromEcm();
        void WriteToEcm();
        bool IsEnabled(FeatureStructure pFeature);
        bool IsAvailable(FeatureStructure pFeature);
        void SetEnable(FeatureStructure pFeature);
        void ClearEnable(FeatureStructure pFeature);
        void SetAvailable(FeatureStructure pFeature);
    }

    /// <summary>
    /// Aggregates one accessor per parameter group, plus the special function, special algorithm
    /// and required calculation hooks, the module id and TIS bookkeeping.
    /// </summary>
    public interface ILibraryInterface
    {
        void Dispose();

        IDataplateInterface DataplateData { get; }
        IFeatureInterface FeatureData { get; }
        IMaintenanceMonitorInterface MaintenanceMonitorData { get; }
        IMonitorInterface MonitorData { get; }
        IPasswordInterface PasswordData { get; }
        ISuddenDecelInterface SuddenDecelData { get; }
        ITrimInterface TrimData { get; }
        ITripInterface TripData { get; }
        IAuxiliaryFunctionsInterface AuxiliaryFunctions { get; }
        ISpecialFunctionsInterface SpecialFunctions { get; }
        ISpecialAlgorithmsInterface SpecialAlgorithms { get; }
        IRequiredCalculationsInterface RequiredCalculations { get; }
        IDutyCycleInterface DutyCycleData { get; }
        IAfterTreatmentInterface AfterTreatmentData { get; }

        /// <summary>
        /// TIS ids are shorts, and TisIdDictionary maps a SystemName to one of them.
        /// </summary>
        bool IsTisSupported(short tisId);

        EcmId ModuleId { get; }
        Dictionary<SystemName, short> TisIdDictionary { get; }
        /// <summary>
        /// Write-only: a caller can hand in the supported id list but cannot read it back through
        /// this interface.
        /// </summary>
        short[] SupportedTisIds { set; }
        /// <summary>
        /// Returns ParameterTypes, a flags enum, for the given SystemName.
        /// </summary>
        ParameterTypes GetTypeBySystemName(SystemName systemName);
    }

    public interface IMaintenanceMonitorInterface
    {
        int Count { get; }
        MaintenanceMonitorStructure RetrieveMaintenanceMonitorRecord(int index);
        MaintenanceMonitorStructure RetrieveMaintenanceMonitorRecord(SystemName systemName);
        void SetMaintenanceMonitorRecord(MaintenanceMonitorStructure record);
    }

    public interface IMonitorInterface
    {
        int Count { get; }
        MonitorStructure RetrieveMonitorRecord(int index);
        MonitorStructure RetrieveMonitorRecord(SystemName systemName);
        void SetMonitorRecord(MonitorStructure record);
        void SetMonitorRecord(SystemName systemName, double newValue);
        string GetMonitorSelectionText(MonitorStructure record, bool getNewValue);
    }

    public interface IPasswordInterface
    {
        int Count { get; }
        PasswordStructure RetrievePasswordRecord(int index);
        PasswordStructure RetrievePasswordRecord(SystemName systemName);
        void SetPasswordRecord(PasswordStructure record);
        void SetPasswordRecord(SystemName systemName, string newValue);
    }

    /// <summary>
    /// Each group has a full read, most also have a ReadType form, and several have a
    /// single-parameter read that returns bool and fills the value by ref. The trim form also fills
    /// min and max. The full monitor read returns bool and has no ReadType form, while duty cycle
    /// and after treatment have only a full read.
    /// </summary>
    public interface IReadEcmDataInterface
    {
        void ReadEcmFeatureData();
        void ReadEcmFeatureData(ReadType readType);
        bool ReadEcmFeatureData(SystemName systemName, ref bool theValue);

        void ReadEcmDataplateData();
        void ReadEcmDataplateData(ReadType readType);
        bool ReadEcmDataplateData(SystemName systemName, ref string theValue);

        void ReadEcmPasswordData();
        void ReadEcmPasswordData(ReadType readType);
        bool ReadEcmPasswordData(SystemName systemName, ref string theValue);

        bool ReadEcmMonitorData();
        bool ReadEcmMonitorData(SystemName systemName, ref double theValue);

        void ReadEcmTrimData();
        void ReadEcmTrimData(ReadType readType);
        bool ReadEcmTrimData(SystemName systemName, ref double theValue, ref double min, ref double max);

        void ReadEcmTripData();
        void ReadEcmTripData(ReadType readType);
        bool ReadEcmTripData(SystemName systemName, ref double theValue);

        void ReadEcmDutyCycleData();
        void ReadAfterTreatmentData();
    }

    /// <summary>
    /// Returns bool, unlike ISpecialAlgorithmsInterface.Execute, which returns nothing.
    /// </summary>
    public interface IRequiredCalculationsInterface
    {
        bool Execute();
    }

    public interface ISuddenDecelInterface
    {
        int Count { get; }
        SuddenDecelStructure RetrieveSuddenDecelRecord(int index);
        SuddenDecelStructure RetrieveSuddenDecelRecord(SystemName systemName);
        void SetSuddenDecelRecord(SuddenDecelStructure record);
        void SetSuddenDecelRecord(SystemName systemName, double value);
    }

    public interface ISpecialAlgorithmsInterface
    {
        void Execute();
    }

    /// <summary>
    /// Same signature as SpecialFunctions.Execute. There the check is picked by name, the flags
    /// select calculate, enforce or message-only, and message is filled by ref.
    /// </summary>
    public interface ISpecialFunctionsInterface
    {
        bool Execute(string functionName, OperationTypes operations, ref string message );
    }

    public interface ITrimInterface
    {
        int Count { get; }
        TrimStructure RetrieveTrimRecord(int index);
        TrimStructure RetrieveTrimRecord(SystemName systemName);
        void SetTrimRecord(TrimStructure record);
        void SetTrimRecord(SystemName systemName, double newValue);
        string GetTrimSelectionText(TrimStructure record, bool getNewValue);
    }

    public interface ITripInterface
    {
        int Count { get; }
        TripStructure RetrieveTripRecord(int index);
        TripStructure RetrieveTripRecord(SystemName systemName);
        void SetTripRecord(TripStructure record);
    }

    /// <summary>
    /// Each write has a plain form and a form taking saveSettings, for a whole group or one
    /// SystemName. Dataplate writes take strings, feature writes take bools and trim writes take
    /// doubles. WriteWithEngineSpeed and WriteAuditTrail are read-write properties on the writer.
    /// </summary>
    public interface IWriteEcmDataInterface
    {
        void WriteEcmDataplateData();
        void WriteEcmDataplateData(SystemName systemName, string theValue);

        void WriteEcmFeatureData();
        void WriteEcmFeatureData(SystemName systemName, bool theValue);

        void WriteEcmPasswordData();
        void WriteEcmPasswordData(SystemName systemName, string theValue);

        void WriteEcmTrimData();
        void WriteEcmTrimData(SystemName systemName, double theValue);

        void WriteEcmDataplateData(bool saveSettings);
        void WriteEcmDataplateData(SystemName systemName, string theValue, bool saveSettings);

        void WriteEcmFeatureData(bool saveSettings);
        void WriteEcmFeatureData(SystemName systemName, bool theValue, bool saveSettings);

        void WriteEcmTrimData(bool saveSettings);
        void WriteEcmTrimData(SystemName systemName, double theValue, bool saveSettings);

        void PrepareForEcmWrite();
        void CompleteEcmWrite();
        void ResetFaultCodes();
        void ResetTripInformation();
        bool ResetMaintenanceMonitor();
        void ValidateNewSettings();
        bool SaveSettings();
        bool WriteWithEngineSpeed { get; set; }
        bool WriteAuditTrail { get; set; }
    }

    /// <summary>
    /// None is 2, not 0, so default(MarketingSetting) is East_Asia. Hang and Latin_America are
    /// other names for East_Asia (0) and South_America (3).
    /// </summary>
    public enum MarketingSetting
    {
        East_Asia,
        Mexico,
        None,
        South_America,
        South_Pacific,
        South_Africa,
        US_Canada,
        Hang = East_Asia,
        Latin_America = South_America,
    }

    /// <summary>
    /// Three-byte ids. ISC_ENC and ISB_ENC are both 0x454E43, and ISB_NGG and ISC_NGG are both
    /// 0x4E4747. Each pair therefore compares equal, and ToString can return only one name per
    /// pair.
    /// </summary>
    public enum NAProductId
    {
        None = 0x000000,
        ISL_AAD = 0x414144,
        ISL_AAJ = 0x41414A,
        ISB_AAK = 0x41414B,
        ISX_APX = 0x415058,
        ISB_BAD = 0x424144,
        ISM_BAA = 0x424141,
        ISC_BAE = 0x424145,
        ISL_BAF = 0x424146,
        ISB_BAH = 0x424148,
        ISL_BAG = 0x424147,
        ISM_BAB = 0x424142,
        ISX_BAC = 0x424143,
        ISM_BAP = 0x424150,
        ISL_BAI = 0x424149,
        ISB_BBN = 0x42424E,
        ISL_BBP = 0x424250,
        ISC_BBO = 0x42424F,
        ISB_BBV = 0x424256,
        ISX_BBZ = 0x42425A,
        ISB_BBX = 0x424258,
        ISM_BCH = 0x424348,
        ISB_BCM = 0x42434D,
        ISX_BCW = 0x424357,
        ISB_BDH = 0x424448,
        ISX_BDR = 0x424452,
        ISL_BDO = 0x42444F,
        ISX_BDG = 0x424447,
        ISL_BEH = 0x424548,
        ISB_BGH = 0x424748,
        CELECT_C94 = 0x433934,
        ISM_DEL = 0x44454C,
        ISB_NGG = 0x4E4747,
        ISB_ECH = 0x454348,
        ISB_EC2 = 0x454332,
        ISC_ENC = 0x454E43,
        ISB_ENC = 0x454E43,
        ISX_ENF = 0x454E46,
        ISC_NGG = 0x4E4747,
        ISC_PE1 = 0x504531,
        ISL_PE2 = 0x504532,
        ISM_IS2 = 0x495332,
        ISF_BBI = 0x424249,
        ISF_BBM = 0x42424D,
        ISF_BBH = 0x424248,
        ISV_BFY = 0x424659,
        X15_BGT = 0x424754,
        L9_BGV = 0x424756,
        B67_BGU = 0x424755,
        ISF_BDP = 0x424450,
        X12_BII = 0x424949,
        ISL_BBY = 0x424259,
        B67_BIX = 0x424958,
        L9_BIY = 0x424959,
        ISX_BIZ = 0x42495A,
        X15_BKR = 0x424B52,
        ISF_BHI = 0x424849,
        X15_BJS = 0x424A53,
        L9_BKK = 0x424B4B,
        B67_BLO = 0x424C4F,
        X12_BMF = 0x424D46,
    }

    /// <summary>
    /// Each member is one bit, so types can be combined with OR and tested with bitwise AND.
    /// </summary>
    [Flags]
    public enum ParameterTypes
    {
        None = 0x0000,
        Dataplate = 0x0001,
        Feature = 0x0002,
        Password = 0x0004,
        MaintenanceMonitor = 0x0008,
        Monitor = 0x0010,
        SuddenDecel = 0x0020,
        Trim = 0x0040,
        Trip = 0x0080,
        DutyCycle = 0x0100,
        AfterTreatment = 0x0200
    }

    /// <summary>
    /// Most members are single bits, and the aliases below reuse them. OP_CHECK's 0xABBA spans
    /// several bits, so only an exact == test, as in SpecialFunctions, tells it apart from its
    /// component bits.
    /// </summary>
    [Flags]
    public enum OperationTypes
    {
        None = 0x0000,
        InFile = 0x0001,
        Array = 0x0002,
        EcmOperation = 0x0004,
        ReadFromEcm = 0x0008,
        ReadFromFile = 0x0010,
        WriteToEcm = 0x0020,
        WriteToFile = 0x0040,
        RangeTest = 0x0080,
        SpecialRange = 0x0100,
        SpecialDependency = 0x0200,
        UserSelectableCheck = 0x0400,
        NoVerification = 0x0800,
        ReverseLogic = 0x1000,
        ExternalTable = 0x2000,
        NoEcmBit = 0x4000,
        NotInFeatureTable = 0x8000,
        NoAvailable = 0x10000,
        Master = 0x20000,
        Adjustment = 0x40000,
        Reset = 0x80000,
        Oem = 0x100000,
        Switch = 0x200000,
        Float = 0x400000,
        Signed = 0x800000,
        Selection = 0x1000000,
        VerificationError = 0x2000000,
        ReadFailed = 0x4000000,
        WriteFailed = 0x8000000,
        NumberToString = 0x10000000,
        AlternateTisAvailable = 0x20000000,
        SpecialRangeDependancy = 0x40000000,
        // Other names the code uses for the bits above: the same meaning shares one value.
        ReadWithAlternateTis = AlternateTisAvailable,
        Set = AlternateTisAvailable,
        NoUI = AlternateTisAvailable,
        FileBasedSupport = InFile,
        NotFeature = NotInFeatureTable,
        AttemptReadOnly = VerificationError,
        IsDriverIDArrayPresent = Array,
        SetValues = WriteToEcm,
        ToolUpdate = WriteToEcm,
        APPLY_CHILDREN2 = WriteToEcm,
        // The flag values the special functions compare with for "calculate" and "message only".
        APPLY_NEW_VALUE = NoVerification,
        /// <summary>
        /// 0xABBA is not a power of two. It includes the NoVerification bit (0xABBA &amp; 0x800 =
        /// 0x800), so a bit test for NoVerification would also match OP_CHECK.
        /// </summary>
        OP_CHECK = 0xABBA,
        APPLY_AM_INITIAL = 0xABBA,
        // RoadRelay rows selected by the Type column, which holds ParameterTypes bits.
        SuddenDecel = ParameterTypes.SuddenDecel,
        PeriodicRead = ParameterTypes.Trim,
        IsNonUIScalingStaticArray = ParameterTypes.Trim,
        TripRead = ParameterTypes.Trip,
        // Record states part 003 names (values of their own, which no record is given).
        NoChange = 0x7FFFFFFE,
        NotRequired = 0x7FFFFFFD
    }

    /// <summary>
    /// Single bits, so one value can name several password levels at once.
    /// </summary>
    [Flags]
    public enum PasswordSecurityLevels
    {
        None = 0x0000,
        MasterPassword = 0x0001,
        OemPassword = 0x0002,
        AdjustablePassword = 0x0004,
        ResetPassword = 0x0008,
        GHGIdleShutDownPassword = 0x0010,
        GHGVehicleSpeedLimiterPassword = 0x0020,
        // Password schemes part 003 names.
        OemDt11ByteInODMode = 0x0040,
        Gcs16BytePasswordInAnyMode = 0x0080
    }

    public enum ProductId
    {
        None = 0x000000,
        ISL_AAD = 0x414144,
        ISL_AAJ = 0x41414A,
        ISB_AAK = 0x41414B,
        ISX_APX = 0x415058,
        ISM_BAA = 0x424141,
        ISM_BAB = 0x424142,
        ISX_BAC = 0x424143,
        ISX_BCW = 0x424357,
        ISV_BCX = 0x423458,
        ISM_BAP = 0x424150,
        ISB_BAD = 0x424144,
        ISC_BAE = 0x424145,
        ISL_BAF = 0x424146,
        ISL_BAG = 0x424147,
        ISB_BAH = 0x424148,
        ISL_BAI = 0x424149,
        ISZ_BAM = 0x42414D,
        ISZ_BES = 0x424553,
        ISB_BAS = 0x424153,
        ISF_BBH = 0x424248,
        ISB_BBN = 0x42424E,
        ISF_BBI = 0x424249,
        ISF_BBK = 0x42424B,
        ISF_BBM = 0x42424D,
        ISC_BBO = 0x42424F,
        ISL_BBP = 0x424250,
        ISB_BBV = 0x424256,
        ISB_BBX = 0x424258,
        ISL_BBW = 0x424257,
        ISL_BBY = 0x424259,
        ISX_BBZ = 0x42425A,
        ISF_BDM = 0x42444D,
        ISF_BDN = 0x42444E,
        ISF_BDX = 0x424458,
        ISL_BDO = 0x42444F,
        ISG_BDS = 0x424453,
        ISL_BDU = 0x424455,
        ISC_BCP = 0x424350,
        ISB_BDD = 0x424444,
        ISB_BDC = 0x424443,
        ISB_BDF = 0x424446,
        ISX_BDG = 0x424447,
        ISB_BDH = 0x424448,
        ISX_BDR = 0x424452,
        ISB_BDV = 0x424456,
        ISM_BCH = 0x424348,
        ISB_BCM = 0x42434D,
        ISL_BEH = 0x424548,
        ISB_BFH = 0x424648,
        ISD_BFR = 0x424652,
        ISC_BFS = 0x424653,
        ISB_BGH = 0x424748,
        ISF_BGY = 0x424759,
        ISF_BIS = 0x424953,
        ISF_BJC = 0x424A43,
        CELECT_C94 = 0x433934,
        ISM_DEL = 0x44454C,
        ISB_EC2 = 0x454332,
        ISB_ECH = 0x454348,
        ISB_ENC = 0x454E43,
        ISC_ENC = 0x454E43,
        ISX_ENF = 0x454E46,
        ISM_IS2 = 0x495332,
        ISB_NGG = 0x4E4747,
        ISC_NGG = 0x4E4747,
        ISC_PE1 = 0x504531,
        /// <summary>
        /// ISD_BAH has the same value as ISB_BAH (0x424148), as do the ISB_/ISC_ ENC and NGG pairs
        /// further down, so these names compare equal.
        /// </summary>
        ISD_BAH = 0x424148,
        ISL_PE2 = 0x504532,
        ISV_BFY = 0x424659,
        ISF_BDP = 0x424450,
        ISF_BHI = 0x424849,
        ISF_BHL = 0x42484C,
        ISF_BFB = 0x424642,
        ISB_BEI = 0x424549,
        X15_BGT = 0x424754,
        L9_BGV = 0x424756,
        B67_BGU = 0x424755,
        ISL_BHG = 0x424847,
        ISZ_BIL = 0x42494C,
        ISD_BIJ = 0x42494A,
        ISD_BJB = 0x424A42,
        ISB_BHP = 0x424850,
        ISB_BIK = 0x42494B,
        X12_BII = 0x424949,
        B67_BIX = 0x424958,
        L9_BIY = 0x424959,
        ISX_BIZ = 0x42495A,
        X15_BKR = 0x424B52,
        X15_BJS = 0x424A53,
        L9_BKK = 0x424B4B,
        B67_BLO = 0x424C4F,
        X12_BMF = 0x424D46,
        // Names part 005 uses.
        BBV = 5260595,
        BBW = 5260596,
        BFR = 5260597,
        BFS = 5260598,
        BFH = 5260599,
        BDU = 5260600,
        BDS = 5260601,
        BDM = 5260602,
        BDN = 5260603,
        BDX = 5260604,
        BBX = 5260605,
        BBY = 5260606,
        BDV = 5260607,
        BBI = 5260608,
        BBM = 5260609,
        BBH = 5260610,
        BES = 5260611,
        BAM = 5260612,
        BCH = 5260613,
        BGY = 5260614,
        BIS = 5260615,
        BHG = 5260616,
        BIL = 5260617,
        BIJ = 5260618,
        BJB = 5260619,
        BHP = 5260620,
        BIK = 5260621,
        BJC = 5260622,
        BEI = 5260623,
        BEH = 5260624,
        APX = 5260625,
        BAB = 5260626,
        BAC = 5260627,
        BAD = 5260628,
        BAE = 5260629,
        BAF = 5260630,
        BAG = 5260631,
        BAH = 5260632,
        BBN = 5260633,
        BBO = 5260634,
        BBP = 5260635,
        BBZ = 5260636,
        BCW = 5260637,
        BDG = 5260638,
        BDH = 5260639,
        BDO = 5260640,
        BDP = 5260641,
        BDR = 5260642,
        BFY = 5260643,
        BGH = 5260644,
        BGT = 5260645,
        BGU = 5260646,
        BGV = 5260647,
        BKR = 5260648,
        BJS = 5260649,
        BII = 5260650,
        BHI = 5260651,
        BIX = 5260652,
        BIY = 5260653,
        BIZ = 5260654,
        DEL = 5260655,
        EC2 = 5260656,
        ENF = 5260657,
        IS2 = 5260658,
        NGG = 5260659,
        PE1 = 5260660,
        PE2 = 5260661,
        BLO = 5260662,
        BKK = 5260663,
        BMF = 5260664
    }

    /// <summary>
    /// Combinable bits; for example, MinEcm | MaxTable is 0x09.
    /// </summary>
    [Flags]
    public enum RangeTypes
    {
        None = 0x00,
        MinEcm = 0x01,
        MaxEcm = 0x02,
        MinTable = 0x04,
        MaxTable = 0x08,
        ToolOptions = 0x10,
        MultiplexOption = 0x20,
        PreserveCachedDSPByte0 = 0x40,
    }

    /// <summary>
    /// StandardRead is 0 and therefore the default.
    /// </summary>
    public enum ReadType
    {
        StandardRead,
        VerificationRead
    }

    /// <summary>
    /// Takes a handle and a code as ints and returns nothing.
    /// </summary>
    public delegate void ResponseCallback(int handle, int code);
}
