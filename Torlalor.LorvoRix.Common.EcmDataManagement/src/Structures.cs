using System;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.UnitConversionManager;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Obtains trim information from a specific ECM Instance and SER
    /// </summary>
    public struct TrimStructure
    {
        public enum Error
        {
            Warning_Could_Not_Be_Fixed = 2,
            Error_Parameter_Value_Not_Allowed = 957,
        }

        private string m_EcmSystemName;
        private SystemName m_SystemNameId;
        private short m_Length;
        private double m_Scalar;
        private double m_OldValue;
        private double m_DesiredValue;
        private double m_NewValue;
        private double m_Minimum;
        private double m_Maximum;
        private SystemName m_MinimumSymbol;
        private SystemName m_MaximumSymbol;
        private string m_SpecialFunction;
        private RangeTypes m_RangeLimits;
        private OperationTypes m_Operations;
        private OperationTypes m_UIOperationTypes;
        private DependencyFormat[] m_Dependency;
        private SelectionFormat[] m_Selection;
        private Unit m_Units;
        private byte m_Precision;
        private Int32 m_ErrorCode;
        private string m_ErrorMessage;
        private Int32 m_AuditBit;

        /// <summary>
        /// SER name used for file I/O
        /// </summary>
        public string EcmSystemName { get { return m_EcmSystemName; } }
        /// <summary>
        /// Main SER identifier
        /// </summary>
        public SystemName SystemNameId { get { return m_SystemNameId; } set { m_SystemNameId = value; } }
        /// <summary>
        /// Length in bytes
        /// </summary>
        public Int16 Length { get { return m_Length; } }
        /// <summary>
        /// SER value used by the ECM
        /// </summary>
        public double Scalar { get { return m_Scalar; } }
        /// <summary>
        /// Value of the SER within the ECM just before sending data to the ECM
        /// </summary>
        /// <remarks>This is primarily used for audit trail purposes</remarks>
        public double OldValue { get { return m_OldValue; } set { m_OldValue = value; } }
        /// <summary>
        /// Value desired to be written to the ECM
        /// </summary>
        /// <remarks>This is primarily used for audit trail purposes</remarks>
        public double DesiredValue { get { return m_DesiredValue; } set { m_DesiredValue = value; } }
        /// <summary>
        /// Actual value written to the ECM possibly modified after a limit violation
        /// </summary>
        /// <remarks>This is primarily used for audit trail purposes</remarks>
        public double NewValue { get { return m_NewValue; } set { m_NewValue = value; } }
        /// <summary>
        /// Produces or sets the minimum value that the ECM will accept
        /// </summary>
        /// <remarks>This may be modified by IP, or not utilized entirely</remarks>
        public double Minimum { get { return m_Minimum; } set { m_Minimum = value; } }
        /// <summary>
        /// Produces or sets the maximum value that the ECM will accpet
        /// </summary>
        /// <remarks>This may be modified by IP, or not utilized entirely</remarks>
        public double Maximum { get { return m_Maximum; } set { m_Maximum = value; } }
        /// <summary>
        /// When Minimum were obtained from another SER
        /// </summary>
        public SystemName MinimumSymbol { get { return m_MinimumSymbol; } internal set { m_MinimumSymbol = value; } }
        /// <summary>
        /// When Maximum were obtained from another SER
        /// </summary>
        public SystemName MaximumSymbol { get { return m_MaximumSymbol; } internal set { m_MaximumSymbol = value; } }
        /// <summary>
        /// Per SER specified special function, such as updating dependent ECM software properties
        /// </summary>
        public string SpecialFunction { get { return m_SpecialFunction; } }
        /// <summary>
        /// Specifies the types of range enforcement used by this SER
        /// </summary>
        /// <remarks>The user may modify these limits</remarks>
        public RangeTypes RangeLimits { get { return m_RangeLimits; } set { m_RangeLimits = value; } }
        /// <summary>
        /// Specifies the types of operations ideally available for this SER
        /// </summary>
        /// <remarks>The idea is that this used for reference, but the user can change them.  The this value is used in write operations not dependent on range, but rather by ECM SER capability</remarks>
        public OperationTypes Operations { get { return m_Operations; } set { m_Operations = value; } }
        /// <summary>
        /// Specifies the types of operations ideally available for this SER
        /// </summary>
        /// <remarks>The idea is that this used for reference, but the user can change them</remarks>
        public OperationTypes UIOperationTypes
        {
            // The UI value is used only when it includes the Set flag. Otherwise the SER's own
            // Operations apply. Both constructors start it at None, so a fresh structure reports
            // Operations until a value with Set is assigned.
            get
            {
                if ((m_UIOperationTypes & OperationTypes.Set) > 0)
                    return m_UIOperationTypes;
                return m_Operations;
            }
            set { m_UIOperationTypes = value; }
        }
        /// <summary>
        /// If this SER is depedent upon the value of others, this data describes the dependency; such ss, greater than, less than
        /// </summary>
        public DependencyFormat[] Dependency { get { return m_Dependency; } }
        /// <summary>
        /// If this SER has a condition, the condition and resulting value description
        /// </summary>
        public SelectionFormat[] Selection { get { return m_Selection; } set { m_Selection = value; } }
        /// <summary>
        /// Unit that defines the recorded Scalar value
        /// </summary>
        public Unit Units { get { return m_Units; } }
        /// <summary>
        /// The numbers behind the comma.
        /// </summary>
        public byte Precision { get { return m_Precision; } }
        /// <summary>
        /// Various error codes that may have occured
        /// </summary>
        public Int32 ErrorCode { get { return m_ErrorCode; } set { m_ErrorCode = value; } }
        /// <summary>
        /// The error that occured as text
        /// </summary>
        public string ErrorMessage { get { return m_ErrorMessage; } set { m_ErrorMessage = value; } }
        /// <summary>
        /// ECM change code that needs to be flagged
        /// </summary>
        public Int32 AuditBit { get { return m_AuditBit; } set { m_AuditBit = value; } }

        //default ctor (structs)
        internal TrimStructure(string ecmSystemName, SystemName systemNameId, short length, double scalar, double desiredValue,
            double minimum, double maximum, SystemName minimumSymbol, SystemName maximumSymbol, string specialFunction, RangeTypes rangeLimits,
            OperationTypes operations, string dependency, string selection, Unit units, byte precision)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_Length = length;
            m_Scalar = scalar;
            m_OldValue = 0.0;
            m_DesiredValue = desiredValue;
            m_NewValue = 0.0;
            m_Minimum = minimum;
            m_Maximum = maximum;
            m_MinimumSymbol = minimumSymbol;
            m_MaximumSymbol = maximumSymbol;
            m_SpecialFunction = specialFunction;
            m_RangeLimits = rangeLimits;
            m_Operations = operations;
            m_Units = units;
            m_Precision = precision;
            m_ErrorCode = 0;
            m_ErrorMessage = String.Empty;
            m_AuditBit = 0;
            m_UIOperationTypes = OperationTypes.None;

            //dependency and selection
            char[] delimiter = { '|' };
            string[] words = null;
            int index = 0;

            // Dependency must not be null, or Split throws. The array is sized by the raw word
            // count, empty words included. Filled entries are packed at the front and the rest
            // stay null. Example: "a||b|" gives 4 slots, with "a" and "b" in slots 0 and 1 and
            // slots 2 and 3 null. Readers of Dependency must skip null entries.
            words = (dependency.Split(delimiter));
            m_Dependency = new DependencyFormat[words.Length];
            foreach (string dependencyWords in words)
            {
                if (!(String.IsNullOrEmpty(dependencyWords)))
                {
                    m_Dependency[index] = new DependencyFormat(dependencyWords);
                    index++;
                }
            }

            // Selection is split the same way: it must not be null, and trailing slots are null
            // when the string has empty words.
            words = (selection.Split(delimiter));
            m_Selection = new SelectionFormat[words.Length];
            index = 0;
            foreach (string selectionWords in words)
            {
                if (!(String.IsNullOrEmpty(selectionWords)))
                {
                    m_Selection[index] = new SelectionFormat(selectionWords);
                    index++;
                }
            }
        }

        //preferred ctor (structs)
        internal TrimStructure(string ecmSystemName, SystemName systemNameId, short length, double scalar, double desiredValue,
            double minimum, double maximum, SystemName minimumSymbol, SystemName maximumSymbol, string specialFunction, RangeTypes rangeLimits,
            OperationTypes operations, string dependency, string selection, Unit units, byte precision, Int32 auditBit)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_Length = length;
            m_Scalar = scalar;
            m_OldValue = 0.0;
            m_DesiredValue = desiredValue;
            m_NewValue = 0.0;
            m_Minimum = minimum;
            m_Maximum = maximum;
            m_MinimumSymbol = minimumSymbol;
            m_MaximumSymbol = maximumSymbol;
            m_SpecialFunction = specialFunction;
            m_RangeLimits = rangeLimits;
            m_Operations = operations;
            m_Units = units;
            m_Precision = precision;
            m_ErrorCode = 0;
            m_ErrorMessage = String.Empty;
            m_AuditBit = auditBit;
            m_UIOperationTypes = OperationTypes.None;

            //dependency and selection
            char[] delimiter = { '|' };
            string[] words = null;
            int index = 0;

            // Same parsing as the other constructor. Dependency and selection must not be null,
            // and skipped empty words leave null slots at the end of each array.
            words = (dependency.Split(delimiter));
            m_Dependency = new DependencyFormat[words.Length];
            foreach (string dependencyWords in words)
            {
                if (!(String.IsNullOrEmpty(dependencyWords)))
                {
                    m_Dependency[index] = new DependencyFormat(dependencyWords);
                    index++;
                }
            }

            words = (selection.Split(delimiter));
            m_Selection = new SelectionFormat[words.Length];
            index = 0;
            foreach (string selectionWords in words)
            {
                if (!(String.IsNullOrEmpty(selectionWords)))
                {
                    m_Selection[index] = new SelectionFormat(selectionWords);
                    index++;
                }
            }
        }

        ///<summary>
        ///Overrides the Equals function from the base class
        ///</summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is TrimStructure))
                return false;

            return Equals((TrimStructure)obj); // use Equals method below
        }

        /// <summary>
        /// Returns true if the SER identifiers are equal.
        /// </summary>
        public bool Equals(TrimStructure other)
        {
            // Identity is the SystemNameId alone. Two structures with different values, limits or
            // errors still compare equal. Collections and == treat them as the same SER.
            if (m_SystemNameId != other.SystemNameId)
                return false;
            return true;
        }

        /// <summary>
        /// TrimStructure used for comparison
        /// </summary>
        public static bool operator ==(TrimStructure obj1, TrimStructure obj2)
        {
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// TrimStructure used for comparison
        /// </summary>
        public static bool operator !=(TrimStructure obj1, TrimStructure obj2)
        {
            return !obj1.Equals(obj2);
        }

        /// <summary>
        /// Obtains the hashcode for this type
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the same single field as Equals, so equal structures always hash
            // alike.
            return m_SystemNameId.GetHashCode();
        }
    }

    /// <summary>
    /// TripStructure is used to tranfer trip data to and from the ECM
    /// </summary>
    public struct TripStructure
    {
        private string m_EcmSystemName;
        private SystemName m_SystemNameId;
        private Int16 m_Length;
        private double m_Scalar;
        private double m_Value;
        private OperationTypes m_Operations;
        private SelectionFormat[] m_Selection;
        private Unit m_Units;
        private byte m_Precision;
        private Int32 m_ErrorCode;
        private string m_ErrorMessage;

        /// <summary>
        /// SER name used for file I/O
        /// </summary>
        public string EcmSystemName { get { return m_EcmSystemName; } }
        /// <summary>
        /// Main SER identifier
        /// </summary>
        public SystemName SystemNameId { get { return m_SystemNameId; } set { m_SystemNameId = value; } }
        /// <summary>
        /// Length in bytes
        /// </summary>
        public Int16 Length { get { return m_Length; } }
        /// <summary>
        /// SER value used by the ECM
        /// </summary>
        public double Scalar { get { return m_Scalar; } }
        /// <summary>
        /// Value of the SER within this structure
        /// </summary>
        public double Value { get { return m_Value; } set { m_Value = value; } }
        /// <summary>
        /// Specifies the types of operations ideally available for this SER
        /// </summary>
        /// <remarks>The idea is that this used for reference, but the user can change them</remarks>
        public OperationTypes Operations { get { return m_Operations; } set { m_Operations = value; } }
        /// <summary>
        /// Unit that defines the recorded Scalar value
        /// </summary>
        public Unit Units { get { return m_Units; } set { m_Units = value; } }
        /// <summary>
        /// The numbers behind the comma.
        /// </summary>
        public byte Precision { get { return m_Precision; } set { m_Precision = value; } }
        /// <summary>
        /// Various error codes that may have occured
        /// </summary>
        public Int32 ErrorCode { get { return m_ErrorCode; } set { m_ErrorCode = value; } }
        /// <summary>
        /// The error that occured as text
        /// </summary>
        public string ErrorMessage { get { return m_ErrorMessage; } set { m_ErrorMessage = value; } }

        internal TripStructure(string ecmSystemName, SystemName systemNameId, short length, double scalar, OperationTypes operations,
            string selection, Unit units, byte precision)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_Length = length;
            m_Scalar = scalar;
            m_Value = 0.0;
            m_Operations = operations;
            m_Units = units;
            m_Precision = precision;
            m_ErrorCode = 0;
            m_ErrorMessage = String.Empty;

            //selection
            char[] delimiter = { '|' };
            string[] words;

            // Selection must not be null. Empty words are skipped, so slots past the last parsed
            // entry stay null.
            words = (selection.Split(delimiter));
            m_Selection = new SelectionFormat[words.Length];
            int index = 0;
            foreach (string selectionWords in words)
            {
                if (!(String.IsNullOrEmpty(selectionWords)))
                {
                    m_Selection[index] = new SelectionFormat(selectionWords);
                    index++;
                }
            }
        }

        ///<summary>
        ///Overrides the Equals function from the base class
        ///</summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is TripStructure))
                return false;

            return Equals((TripStructure)obj); // use Equals method below
        }

        /// <summary>
        /// Returns true if the SER identifiers are equal.
        /// </summary>
        public bool Equals(TripStructure other)
        {
            // As with TrimStructure, equality and hashing depend only on SystemNameId.
            if (m_SystemNameId != other.SystemNameId)
                return false;
            return true;
        }

        /// <summary>
        /// TripStructure used for comparison
        /// </summary>
        public static bool operator ==(TripStructure obj1, TripStructure obj2)
        {
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// TripStructure used for comparison
        /// </summary>
        public static bool operator !=(TripStructure obj1, TripStructure obj2)
        {
            return !obj1.Equals(obj2);
        }

        /// <summary>
        /// Obtains the hashcode for this type
        /// </summary>
        public override int GetHashCode()
        {
            return m_SystemNameId.GetHashCode();
        }
    }

    /// <summary>
    /// Class that handles the interpretation and translation of audit trail data from the
    /// target ECM and populates any input audit trail data struct as specified in the interface
    /// </summary>
    /// <remarks>The Audit Trail supported is the version 3.x to 4.x</remarks>
    public class AuditTrail
    {
        /// <summary>
        /// This is the in-memory form of one record. It holds the tool serial (4 bytes), the
        /// program serial (6 bytes), the run time, and up to 64 bytes of change codes.
        /// </summary>
        private struct AuditTrailRecordStructure
        {
            public byte[] ToolSerialNumber;
            public byte[] ProgramSerialNumber;
            public byte[] ChangeCodes;
            public uint ECMRunTime;

            // Constructor, passing in false is meaningless; it simply differentiates this
            // constructor from the default constructor.
            public AuditTrailRecordStructure(bool initialize)
            {
                ToolSerialNumber = new byte[4];
                ProgramSerialNumber = new byte[6];
                ChangeCodes = new byte[MAX_CHANGE_CODE_LENGTH];
                ECMRunTime = 0;
            }
        }

        /// <summary>
        /// Maximum String Length for change code messages
        /// </summary>
        public const int MAX_CHANGE_CODE_LENGTH = 64;
        private const int TWENTY_MINUTES = 1200;
        private const int NUMBER_OF_AT_RECORDS = 4;
        private const int DEFAULT_RECORD_LENGTH = 22;
        private const int DNA = 0xFFFF;

        private ushort m_AuditTrailLength;
        private ushort m_RecordLength;
        private ushort m_RecordPtr;
        private uint m_ECMRunTime;   // 0.1 second bit
        private AuditTrailRecordStructure m_Record;
        private string m_AuditTrailName;
        private byte[] m_ProgramVersion = new byte[6];
        private byte[] m_SerialNumber = new byte[4];

        /// <summary>
        /// Program Version
        /// </summary>
        public byte[] ProgramVersion
        {
            set
            {
                // Exactly 6 bytes are copied into both the version and the current record. A
                // shorter array throws.
                Array.Copy(value, 0, m_ProgramVersion, 0, 6);
                Array.Copy(value, 0, m_Record.ProgramSerialNumber, 0, 6);
            }
            get { return m_ProgramVersion; }
        }

        /// <summary>
        /// Serial Number
        /// </summary>
        public byte[] SerialNumber
        {
            set
            {
                // The whole input is copied into 4-byte buffers. Input longer than 4 bytes throws,
                // and input shorter than 4 bytes leaves the trailing bytes unchanged.
                Array.Copy(value, 0, m_SerialNumber, 0, value.Length);
                Array.Copy(value, 0, m_Record.ToolSerialNumber, 0, value.Length);
            }
            get { return m_SerialNumber; }
        }

        /// <summary>
        /// Length of the record
        /// </summary>
        public ushort RecordLength { get { return m_RecordLength; } }

        /// <summary>
        /// Time distance since the audit trail was reset
        /// </summary>
        public uint ECMRunTime { get { return m_ECMRunTime; } }

        /// <summary>
        /// Returns the last tool used to write to the ECM
        /// </summary>
        /// <returns>String containing tool name</returns>
        /// <remarks>Returns "Unknown" if a tool cannot be deciphered</remarks>
        public string LastToolUsed
        {
            get
            {
                byte[] value = new byte[2];
                EcmManager.Instance.ReadData.ReadDataSync("Audit_Trail_Pointer", ref value);
                // The pointer names the next slot to write, so it must be below 4. Any other value
                // reports "Unknown" rather than throwing.
                ushort ptr = RawDataConverter.ToUInt8(value);
                ushort record = 0;
                int len;
                byte[] atRecord;
                AuditTrailRecordStructure at;

                if (ptr >= NUMBER_OF_AT_RECORDS)
                    return ("Unknown");

                EcmManager.Instance.ReadData.ReadDataSync("Audit_Trail_Record_Length", ref value);
                m_RecordLength = RawDataConverter.ToUInt8(value);

                // Only the three known record lengths map to a data item. Unlike ReadFromECM, this
                // property has no fallback for a zero length.
                switch (m_RecordLength)
                {
                    case 22:
                        m_AuditTrailName = "Audit_Trail_88";
                        break;
                    case 46:
                        m_AuditTrailName = "Audit_Trail_184";
                        break;
                    case 70:
                        m_AuditTrailName = "Audit_Trail_280";
                        break;
                    default:
                        return ("Unknown");
                }

                try
                {
                    value = new byte[m_RecordLength * NUMBER_OF_AT_RECORDS];
                    EcmManager.Instance.ReadData.ReadDataSync(m_AuditTrailName, ref value);
                }
                catch
                {
                    return ("Unknown");
                }

                // The pointer is stepped back one slot, modulo 4, to reach the newest written
                // record. Example: pointer 0 gives slot 3, and with length 46 the record starts at
                // byte 138.
                ptr = (ushort)((ptr + NUMBER_OF_AT_RECORDS - 1) % NUMBER_OF_AT_RECORDS);
                record = (ushort)(ptr * m_RecordLength);

                atRecord = new byte[m_RecordLength];
                Array.Copy(value, record, atRecord, 0, m_RecordLength);

                at = new AuditTrailRecordStructure(true);

                UnpackAuditTrailRecord(atRecord, ref at);
                // The first two program-serial bytes form a big-endian code, and the high nibble
                // of byte 4 forms a tool type. Example: bytes 0x51,0x53 give 0x5153.
                len = (at.ProgramSerialNumber[0] << 8) + at.ProgramSerialNumber[1];
                int pt = (at.ProgramSerialNumber[4] & 0xF0) >> 4;

                // The code is checked before the tool type, so a listed code always wins.
                switch (len)
                {
                    case 0xCEC0:
                        if (at.ProgramSerialNumber[2] == 6 && at.ProgramSerialNumber[3] == 64)
                            return ("VEPS");
                        return ("MANTA");
                    case 0x5053:
                    case 0xE510:
                        return ("PowerSpec");
                    case 0x9705:
                        return ("Inform/Inspec 2.x");
                    case 0x9839:
                        return ("Inform/Inspec 3.x");
                    case 0x5153:
                        return ("QuickSpec");
                    case 0x4348:
                        return ("Torlalor Handheld Tool");
                    case 0xDAF0:
                        return ("DAF");
                }
                // Any nonzero unlisted code with type 0 is caught here. As a result, "Zap-It"
                // below is reached only when the code is 0.
                if (len > 0 && pt == 0)
                    return ("Compulink");

                switch (pt)
                {
                    case 0:
                        return ("Zap-It");
                    case 1:
                        return ("Echek");
                    case 2:
                        return ("Insite");
                    case 3:
                        return ("Field Test Tool");
                    case 9:
                        return ("ESDN");
                    default:
                        return ("Unknown");
                }
            }
        }

        //Constructor
        private AuditTrail()
        {
            m_AuditTrailLength = 0;
            m_ECMRunTime = 0;
            m_RecordPtr = 0;
            m_RecordLength = DEFAULT_RECORD_LENGTH;

            m_Record = new AuditTrailRecordStructure(true);
        }
        private static volatile AuditTrail uniqueInstance;
        private static System.Threading.Mutex instanceMutex = new System.Threading.Mutex();

        /// <summary>
        /// Singleton access for AuditTrail
        /// </summary>
        public static AuditTrail Instance
        {
            get
            {
                // This is a double-checked creation. The second null test stops a thread that
                // waited on the mutex from building a second instance.
                if (uniqueInstance == null)
                {
                    if (instanceMutex.WaitOne())
                    {
                        if (uniqueInstance == null)
                        {
                            uniqueInstance = new AuditTrail();
                        }
                        instanceMutex.ReleaseMutex();
                    }
                }
                return uniqueInstance;
            }
        }

        /// <summary>
        /// Reads in the audit trail data from the ECM
        /// </summary>
        /// <remarks>Call this function whenever the container is connected</remarks>
        public void ReadFromECM()
        {
            ushort record = 0;
            byte[] data = new byte[8];

            EcmManager.Instance.ReadData.ReadDataSync("Audit_Trail_Length", ref data);
            m_AuditTrailLength = RawDataConverter.ToUInt16(data);

            EcmManager.Instance.ReadData.ReadDataSync("Audit_Trail_Pointer", ref data);
            m_RecordPtr = RawDataConverter.ToUInt8(data);

            EcmManager.Instance.ReadData.ReadDataSync("Audit_Trail_Record_Length", ref data);
            m_RecordLength = RawDataConverter.ToUInt8(data);

            // A zero record length is derived from the total length, minus 4 bytes, split over
            // four records. Example: a total of 92 gives 22.
            if (m_RecordLength == 0)
                m_RecordLength = (ushort)((m_AuditTrailLength - 4) / NUMBER_OF_AT_RECORDS);

            // The pointer and the length are validated before any indexing into the block.
            if (m_RecordPtr >= NUMBER_OF_AT_RECORDS)
                throw new BadAuditTrailFormatException();

            switch (m_RecordLength)
            {
                case 22:
                    m_AuditTrailName = "Audit_Trail_88";
                    break;
                case 46:
                    m_AuditTrailName = "Audit_Trail_184";
                    break;
                case 70:
                    m_AuditTrailName = "Audit_Trail_280";
                    break;
                default:
                    throw new BadAuditTrailFormatException();
            }

            try
            {
                data = new byte[m_RecordLength * NUMBER_OF_AT_RECORDS];
                EcmManager.Instance.ReadData.ReadDataSync(m_AuditTrailName, ref data);
            }
            //If this is the first time we are trying to use
            //this audit trail, there should not be any data 
            //because it has been initialized to all 'A's
            catch (IpclException ex)
            {
                throw new BadAuditTrailFormatException(ex);
            }

            // The pointer is stepped back to the newest record, as in LastToolUsed. Example:
            // pointer 2 gives slot 1.
            m_RecordPtr = (ushort)((m_RecordPtr + NUMBER_OF_AT_RECORDS - 1) % NUMBER_OF_AT_RECORDS);
            record = (ushort)(m_RecordPtr * m_RecordLength);

            byte[] atRecord = new byte[m_RecordLength];
            Array.Copy(data, record, atRecord, 0, m_RecordLength);

            UnpackAuditTrailRecord(atRecord, ref m_Record);

            //compare the ECM run time 
            byte[] value = new byte[8];
            EcmManager.Instance.ReadData.ReadDataSync("ECM_Run_Time", ref value);
            // The run time arrives as an 8-byte double and is truncated to a whole number.
            m_ECMRunTime = (uint)BitConverter.ToDouble(value, 0);


            //if runtime is later than oldest at record
            //  start a new audit trail record
            if ((m_ECMRunTime >= m_Record.ECMRunTime + TWENTY_MINUTES) ||
                (!CompareArrays(m_Record.ProgramSerialNumber, m_ProgramVersion)))
            {
                //get the newest record
                EcmManager.Instance.ReadData.ReadDataSync("Audit_Trail_Pointer", ref value);
                m_RecordPtr = RawDataConverter.ToUInt8(value);
                if (m_RecordPtr >= NUMBER_OF_AT_RECORDS)
                    throw new BadAuditTrailFormatException();

                record = (ushort)(m_RecordPtr * m_RecordLength);
                Array.Copy(data, record, atRecord, 0, m_RecordLength);
                UnpackAuditTrailRecord(atRecord, ref m_Record);

                //clear the change codes
                Array.Clear(m_Record.ChangeCodes, 0, m_Record.ChangeCodes.Length);
            }
        }

        /// <summary>
        /// Write the audit trail data from memory to the ECM
        /// </summary>
        /// <remarks>Whether the new audit trail record is appended or replaces the oldest audit trail record is determined by the program</remarks>
        public void WriteToECM()
        {
            ushort record = 0;
            // The whole four-record block is read and written back. This keeps the other three
            // records as the ECM had them, because only the slot at the pointer is replaced.
            ushort recordLen = (ushort)(m_RecordLength * NUMBER_OF_AT_RECORDS);
            byte[] data = new byte[recordLen];
            byte[] atRecord = new byte[m_RecordLength];

            if (m_RecordPtr >= NUMBER_OF_AT_RECORDS)
                throw new BadAuditTrailFormatException();
            try
            {
                data = new byte[recordLen];
                EcmManager.Instance.ReadData.ReadDataSync(m_AuditTrailName, ref data);
            }
            catch (IpclException ex)
            {
                throw new BadAuditTrailFormatException(ex);
            }

            //set the program serial number and record serial number
            Array.Copy(m_ProgramVersion, 0, m_Record.ProgramSerialNumber, 0, 6);
            Array.Copy(m_SerialNumber, 0, m_Record.ToolSerialNumber, 0, 4);

            //get the last ECM run time
            //runtime is saved in audit trail in 5 second
            //increments, so we must divide by 5 (or, multiply by 5)
            byte[] runTime = new byte[8];
            EcmManager.Instance.ReadData.ReadDataSync("ECM_Run_Time", ref runTime);
            // The run time is stored here in whole units. PackAuditTrailRecord scales it by 5 when
            // it is packed.
            m_Record.ECMRunTime = (uint)BitConverter.ToDouble(runTime, 0);

            record = (ushort)(m_RecordPtr * m_RecordLength);

            PackAuditTrailRecord(m_Record, ref atRecord);

            Array.Copy(atRecord, 0, data, record, atRecord.Length);

            EcmManager.Instance.WriteEcmData.WriteData(m_AuditTrailName, data,
                (short)data.Length);

            // The pointer advances only after the block write, modulo 4. Example: slot 3 wraps to
            // 0. The first byte of the data buffer is reused to send the single pointer byte.
            m_RecordPtr = (ushort)((m_RecordPtr + 1) % NUMBER_OF_AT_RECORDS);
            data[0] = (byte)(m_RecordPtr);
            EcmManager.Instance.WriteEcmData.WriteData("Audit_Trail_Pointer", data,
                (short)1);
        }

        /// <summary>
        /// Write the audit trail data from memory to the ECM - only to save tool info
        /// </summary>
        /// <remarks>Whether the new audit trail record is appended or replaces the oldest audit trail record is determined by the program</remarks>
        public void WriteToolInfoToECM()
        {
            ushort record = 0;
            // This follows WriteToECM, but the pointer is never advanced. Repeated calls overwrite
            // the same slot.
            ushort recordLen = (ushort)(m_RecordLength * NUMBER_OF_AT_RECORDS);
            byte[] data = new byte[recordLen];
            byte[] atRecord = new byte[m_RecordLength];

            if (m_RecordPtr >= NUMBER_OF_AT_RECORDS)
                throw new BadAuditTrailFormatException();
            try
            {
                data = new byte[recordLen];
                EcmManager.Instance.ReadData.ReadDataSync(m_AuditTrailName, ref data);
            }
            catch (IpclException ex)
            {
                throw new BadAuditTrailFormatException(ex);
            }

            //set the program serial number and record serial number
            Array.Copy(m_ProgramVersion, 0, m_Record.ProgramSerialNumber, 0, 6);
            Array.Copy(m_SerialNumber, 0, m_Record.ToolSerialNumber, 0, 4);

            //get the last ECM run time
            //runtime is saved in audit trail in 5 second
            //increments, so we must divide by 5 (or, multiply by 5)
            byte[] runTime = new byte[8];
            EcmManager.Instance.ReadData.ReadDataSync("ECM_Run_Time", ref runTime);
            m_Record.ECMRunTime = (uint)BitConverter.ToDouble(runTime, 0);

            record = (ushort)(m_RecordPtr * m_RecordLength);

            PackAuditTrailRecord(m_Record, ref atRecord);

            Array.Copy(atRecord, 0, data, record, atRecord.Length);

            EcmManager.Instance.WriteEcmData.WriteData(m_AuditTrailName, data,
                (short)data.Length);
        }

        /// <summary>
        /// Set a change code bit.  The ECM will use this bit when writing this record
        /// </summary>
        public void SetBit(int bitPosition)
        {
            // DNA and positions above 64 are ignored. A position maps to byte pos/8, bit pos%8.
            // Example: 13 sets byte 1, bit 5.
            if ((bitPosition > MAX_CHANGE_CODE_LENGTH && bitPosition != DNA) ||
                bitPosition == DNA)
                return;

            if (bitPosition != DNA)
            {
                int arrElem = bitPosition / 8;
                int bit = bitPosition % 8;

                m_Record.ChangeCodes[arrElem] |= (byte)(1 << bit);
            }
        }

        /// <summary>
        /// Clear a change code bit.  The set bit will not be included when this record is written to the ECM
        /// </summary>
        public void ClearBit(int bitPosition)
        {
            // The same bounds and mapping as SetBit apply. Example: 13 clears byte 1, bit 5.
            if ((bitPosition > MAX_CHANGE_CODE_LENGTH && bitPosition != DNA) ||
                bitPosition == DNA)
                return;

            if (bitPosition != DNA)
            {
                int arrElem = bitPosition / 8;
                int bit = bitPosition % 8;

                m_Record.ChangeCodes[arrElem] &= (byte)(~(1 << bit));
            }
        }

        /// <summary>
        /// Compare the program versions in the current record verses that in the higher layer file
        /// </summary>
        public bool ProgramVersionMatch()
        {
            // The match rests on CompareArrays, so only the first two bytes of the version decide
            // it.
            if (CompareArrays(m_Record.ProgramSerialNumber, m_ProgramVersion))
                return true;

            return false;
        }

        private void UnpackAuditTrailRecord(byte[] data, ref AuditTrailRecordStructure at)
        {
            int index;
            byte[] tmp = new byte[4];

            for (index = 0; index < 4; index++)
                at.ToolSerialNumber[index] = data[index];
            for (index = 0; index < 6; index++)
                at.ProgramSerialNumber[index] = data[index + 4];

            // Run-time bytes 10 to 13 are copied into tmp in reverse order before conversion. Pack
            // writes the least significant byte at 10, and this reversal mirrors that layout.
            for (index = 0; index < 4; index++)
                tmp[3 - index] = data[index + 10];

            at.ECMRunTime = RawDataConverter.ToUInt32(tmp);
            // The stored value is divided by 5 and truncated. Example: 600 becomes 120, and 604
            // also becomes 120.
            at.ECMRunTime = at.ECMRunTime / 5; //value is in 5 second increments

            // The change codes fill the rest of the record: 8, 32 or 56 bytes for lengths 22, 46
            // or 70.
            for (index = 0; index < m_RecordLength - 14; index++)
                at.ChangeCodes[index] = data[index + 14];
        }

        /// <summary>
        /// Data must be at least m_RecordLength bytes long.
        /// </summary>
        private void PackAuditTrailRecord(AuditTrailRecordStructure at, ref byte[] data)
        {
            int index;
            for (index = 0; index < 4; index++)
                data[index] = at.ToolSerialNumber[index];
            for (index = 0; index < 6; index++)
                data[index + 4] = at.ProgramSerialNumber[index];

            // The multiplication by 5 reverses the division in UnpackAuditTrailRecord. It changes
            // only this by-value copy of the struct, so the caller's ECMRunTime stays unscaled.
            // Example: 120 is stored as 600.
            at.ECMRunTime = at.ECMRunTime * 5; //value needs to be stored in 5 second increments
            data[10] = (byte)(at.ECMRunTime & 0x000000FF);
            data[11] = (byte)((at.ECMRunTime & 0x0000FF00) >> 8);
            data[12] = (byte)((at.ECMRunTime & 0x00FF0000) >> 16);
            data[13] = (byte)((at.ECMRunTime & 0xFF000000) >> 24);

            for (index = 0; index < m_RecordLength - 14; index++)
                data[index + 14] = at.ChangeCodes[index];
        }

        private bool CompareArrays(byte[] arr1, byte[] arr2)
        {
            // Arrays of different lengths never match. Equal-length arrays match when their first
            // two bytes agree, whatever the later bytes hold. Both arrays need at least 2
            // elements.
            if (arr1.Length != arr2.Length)
                return false;
            for (int i = 0; i < 2; i++) //only compare the first 2 elements
            {
                if (arr1[i] != arr2[i])
                    return false;
            }

            return true;
        }
    }
}
