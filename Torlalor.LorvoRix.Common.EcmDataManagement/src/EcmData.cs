/*
 * Holds value types for vehicle-module data: fault records from engine modules and RoadRelay
 * units, a RoadRelay unit's identity and version details, and a tool's login context. The two
 * fault structs decide equality by fault kind, matching only the identifying fields for that kind,
 * and hash on the fault mode byte so equal faults share a hash. The device struct keeps raw
 * numbers beside display strings and builds the display forms when read, choosing a version format
 * from EcmId. The tool context struct packs its fields into a fixed 20-byte block, and both its
 * equality and its hash are computed from that block.
 */
using System;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{


    /// <summary>
    /// One fault record. Count, Description, occurrence times and position are carried along but
    /// never take part in equality, so two records of the same fault with different counts or times
    /// compare equal.
    /// </summary>
    [Serializable]
    public struct FaultData
    {
        private string m_Description;
        public string Description { get { return m_Description; } set { m_Description = value; } }

        private int m_CFC;
        public int TorlalorFaultCode { get { return m_CFC; } set { m_CFC = value; } }

        private int m_Count;
        public int Count { get { return m_Count; } set { m_Count = value; } }

        private int m_FaultId;
        public int FaultId { get { return m_FaultId; } set { m_FaultId = value; } }

        private byte m_FMI;
        public byte FaultModeIdentifier { get { return m_FMI; } set { m_FMI = value; } }

        private int m_FirstOccurrenceSeconds;
        public int FirstOccurrenceSeconds { get { return m_FirstOccurrenceSeconds; } set { m_FirstOccurrenceSeconds = value; } }

        private int m_LastOccurrenceSeconds;
        public int LastOccurrenceSeconds { get { return m_LastOccurrenceSeconds; } set { m_LastOccurrenceSeconds = value; } }

        private double m_LatitudeDegrees;
        public double LatitudeDegrees { get { return m_LatitudeDegrees; } set { m_LatitudeDegrees = value; } }

        private double m_LongitudeDegrees;
        public double LongitudeDegrees { get { return m_LongitudeDegrees; } set { m_LongitudeDegrees = value; } }

        private short m_MID;
        public short MessageId { get { return m_MID; } set { m_MID = value; } }

        private short m_SourceAddress;
        public short SourceAddress { get { return m_SourceAddress; } set { m_SourceAddress = value; } }

        /// <summary>
        /// Selects which identifying fields Equals compares; a value outside the five handled kinds
        /// never equals anything, not even itself.
        /// </summary>
        private FaultType m_Type;
        public FaultType Type { get { return m_Type; } set { m_Type = value; } }

        public override int GetHashCode()
        {
            // Every kind compared by Equals includes FMI, so the hash uses FMI alone.
            return this.m_FMI;
        }

        public override bool Equals(object obj)
        {
            // The exact type check means a boxed RoadRelayFaultData never equals a FaultData, even
            // when every shared field matches.
            if (obj == null || obj.GetType() != typeof(FaultData))
                return false;
            FaultData comp = (FaultData)obj;
            // The rule is chosen from this value's Type alone; the other value's Type is not
            // compared. For example, an EcmJ1939 record equals another when SourceAddress,
            // TorlalorFaultCode and FaultModeIdentifier match, whatever its MessageId or FaultId.
            switch (m_Type)
            {
                case FaultType.EcmJ1587:
                    if (this.MessageId == comp.MessageId &&
                        this.TorlalorFaultCode == comp.TorlalorFaultCode &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                case FaultType.EcmJ1939:
                    if (this.SourceAddress == comp.SourceAddress &&
                        this.TorlalorFaultCode == comp.TorlalorFaultCode &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                case FaultType.RoadRelay1587:
                    if (this.MessageId == comp.MessageId &&
                        this.FaultId == comp.FaultId &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                case FaultType.RoadRelay1939:
                    if (this.SourceAddress == comp.SourceAddress &&
                        this.FaultId == comp.FaultId &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                // This kind matches on code and mode only, so records from different sources or
                // message ids count as the same fault.
                case FaultType.RoadRelayCfc:
                    if (this.TorlalorFaultCode == comp.TorlalorFaultCode &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                default:
                    return false;
            }
            return false;
        }

        public static bool operator ==(FaultData fd1, FaultData fd2)
        {
            // Both operands are boxed through Equals(object), so the operators follow the same
            // per-kind rule, including the unknown-kind case where a value is unequal to itself.
            return fd1.Equals(fd2);
        }

        public static bool operator !=(FaultData fd1, FaultData fd2)
        {
            return !fd1.Equals(fd2);
        }
    }

    /// <summary>
    /// Same fault record as FaultData, with driver fields added. The driver fields are not compared
    /// either, so one fault reported under two drivers compares equal.
    /// </summary>
    [Serializable]
    public struct RoadRelayFaultData
    {
        private string m_Description;
        public string Description { get { return m_Description; } set { m_Description = value; } }

        private int m_CFC;
        public int TorlalorFaultCode { get { return m_CFC; } set { m_CFC = value; } }

        private int m_Count;
        public int Count { get { return m_Count; } set { m_Count = value; } }

        private short m_DriverIdIndex;
        public short DriverIdIndex { get { return m_DriverIdIndex; } set { m_DriverIdIndex = value; } }

        private string m_DriverId;
        public string DriverId { get { return m_DriverId; } set { m_DriverId = value; } }

        private int m_FaultId;
        public int FaultId { get { return m_FaultId; } set { m_FaultId = value; } }

        private byte m_FMI;
        public byte FaultModeIdentifier { get { return m_FMI; } set { m_FMI = value; } }

        private int m_FirstOccurrenceSeconds;
        public int FirstOccurrenceSeconds { get { return m_FirstOccurrenceSeconds; } set { m_FirstOccurrenceSeconds = value; } }

        private int m_LastOccurrenceSeconds;
        public int LastOccurrenceSeconds { get { return m_LastOccurrenceSeconds; } set { m_LastOccurrenceSeconds = value; } }

        private double m_LatitudeDegrees;
        public double LatitudeDegrees { get { return m_LatitudeDegrees; } set { m_LatitudeDegrees = value; } }

        private double m_LongitudeDegrees;
        public double LongitudeDegrees { get { return m_LongitudeDegrees; } set { m_LongitudeDegrees = value; } }

        private short m_MID;
        public short MessageId { get { return m_MID; } set { m_MID = value; } }

        private short m_SourceAddress;
        public short SourceAddress { get { return m_SourceAddress; } set { m_SourceAddress = value; } }

        private FaultType m_Type;
        public FaultType Type { get { return m_Type; } set { m_Type = value; } }

        public override int GetHashCode()
        {
            // This uses the same rule as FaultData: FMI alone.
            return this.m_FMI;
        }

        public override bool Equals(object obj)
        {
            // As in FaultData, only a boxed RoadRelayFaultData can match; a boxed FaultData with
            // identical fields returns false.
            if (obj == null || obj.GetType() != typeof(RoadRelayFaultData))
                return false;
            RoadRelayFaultData comp = (RoadRelayFaultData)obj;
            // Uses the same five per-kind rules as FaultData, keyed on this value's Type.
            switch (m_Type)
            {
                case FaultType.EcmJ1587:
                    if (this.MessageId == comp.MessageId &&
                        this.TorlalorFaultCode == comp.TorlalorFaultCode &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                case FaultType.EcmJ1939:
                    if (this.SourceAddress == comp.SourceAddress &&
                        this.TorlalorFaultCode == comp.TorlalorFaultCode &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                case FaultType.RoadRelay1587:
                    if (this.MessageId == comp.MessageId &&
                        this.FaultId == comp.FaultId &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                case FaultType.RoadRelay1939:
                    if (this.SourceAddress == comp.SourceAddress &&
                        this.FaultId == comp.FaultId &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                case FaultType.RoadRelayCfc:
                    if (
                        this.TorlalorFaultCode == comp.TorlalorFaultCode &&
                        this.FaultModeIdentifier == comp.FaultModeIdentifier)
                        return true;
                    break;
                default:
                    return false;
            }
            return false;
        }

        public static bool operator ==(RoadRelayFaultData fd1, RoadRelayFaultData fd2)
        {
            return fd1.Equals(fd2);
        }

        public static bool operator !=(RoadRelayFaultData fd1, RoadRelayFaultData fd2)
        {
            return !fd1.Equals(fd2);
        }
    }

    /// <summary>
    /// Identity and version details read from a RoadRelay unit. Several display properties are
    /// derived when read from raw fields, and equality and hashing rest only on the module serial
    /// number.
    /// </summary>
    public struct RoadRelayDeviceInformationStructure
    {
        /// <summary>
        /// EcmId is compared with these two values to pick the version format and the model name.
        /// Both are below 0x8000, so they can equal the short EcmId.
        /// </summary>
        public const ushort ROAD_RELAY_4 = 0x5234;
        public const ushort ROAD_RELAY_5 = 0x5235;

        private byte m_AcuEcmInstance;

        private int m_BootLoaderVersion;

        private byte m_ByteOrder;


        private string m_CalibrationVersionstring;
        private int m_CalibrationVersion;

        /// <summary>
        /// Applies only when the struct is marshaled to unmanaged memory, where the string becomes
        /// an inline buffer of 20 characters.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr,
            SizeConst = 20)]
        private string m_EcmCode;

        private short m_EcmId;

        private short m_EngineEcmId;

        private byte m_EcmStatus;

        private short m_ModuleFootprint;

        private int m_ModulePartNumber;

        private string m_PowerUpBanner;

        private string m_ModuleSerialNumberString;
        private int m_ModuleSerialNumber;


        private string m_EngineSerialNumberString;
        private int m_EngineSerialNumber;

        private DateTime m_EngineBuildDate;

        private string m_UnitID;

        private string m_VIN;

        private string m_Model;

        private ApplicationId m_ApplicationId;

        private string m_FaultLookupId;

        private DateTime m_RoadRelayClock;

        private DateTime m_LastToolUsedDate;
        private string m_LastToolUsed;
        private string m_LastPcidUsed;
        private string m_FaultAdjstFactor;

        public byte AcuEcmInstance
        {
            get
            {
                return m_AcuEcmInstance;
            }
            set
            {
                m_AcuEcmInstance = value;
            }
        }

        public int BootLoaderVersion
        {
            get
            {
                return m_BootLoaderVersion;
            }
            set
            {
                m_BootLoaderVersion = value;
            }
        }

        public byte ByteOrder
        {
            get
            {
                return m_ByteOrder;
            }
            set
            {
                m_ByteOrder = value;
            }
        }


        /// <summary>
        /// Read-only text form of CalibrationVersionRaw. The getter also stores its result in
        /// m_CalibrationVersionstring, so that field holds whatever was last computed.
        /// </summary>
        public string CalibrationVersion
        {
            get
            {

                // BitConverter gives the bytes in the machine's order; on a little-endian machine
                // the reverse puts the most significant byte first, which is the order both
                // converters read.
                byte[] calibByte = BitConverter.GetBytes(CalibrationVersionRaw);
                Array.Reverse(calibByte);
                // In demo mode a fixed version is returned whatever the raw value or EcmId.
                if (EcmManager.Instance.DemoMode == true)
                    return "5.0.0.0";
                // Unit ids other than the two known ones give an empty string here, while
                // RoadRelayModel reports any non-5 id as a RoadRelay 4.
                if (EcmId == RoadRelayDeviceInformationStructure.ROAD_RELAY_4)
                {

                    m_CalibrationVersionstring = ConvertRR4SoftwareVersion(calibByte);
                }
                else if (EcmId == RoadRelayDeviceInformationStructure.ROAD_RELAY_5)
                {
                    m_CalibrationVersionstring = ConvertRR5SoftwareVersion(calibByte);
                }
                else

                    m_CalibrationVersionstring = string.Empty;
                return m_CalibrationVersionstring;
            }
        }

        public int CalibrationVersionRaw
        {
            get
            {
                return m_CalibrationVersion;
            }

            set
            {
                m_CalibrationVersion = value;
            }
        }

        public string EcmCode
        {
            get
            {
                return m_EcmCode;
            }
            set
            {
                m_EcmCode = value;
            }
        }

        public short EcmId
        {
            get
            {
                return m_EcmId;
            }
            set
            {
                m_EcmId = value;
            }
        }

        /// <summary>
        /// The setter stores a code and the getter returns a mapped value, so a read does not
        /// return what was written: setting 2 then reading gives 21586.
        /// </summary>
        public short EngineEcmId
        {
            get
            {
                // Codes 11, 12, 13 and 15 share one result; every code not listed, including 0, 1,
                // 6 and 14, reads back as 0.
                switch (m_EngineEcmId)
                {
                    case 11:
                    case 12:
                    case 13:
                    case 15:
                        return 22616;
                    case 2:
                        return 21586;
                    case 3:
                        return 20303;
                    case 4:
                        return 17742;
                    case 5:
                        return 17716;
                    case 7:
                        return 14644;
                    case 8:
                        return 17480;
                    case 9:
                        return 21587;
                    case 10:
                        return 17730;
                    default:
                        return 0;
                }
            }
            set
            {
                m_EngineEcmId = value;
            }

        }

        public byte EcmStatus
        {
            get
            {
                return m_EcmStatus;
            }
            set
            {
                m_EcmStatus = value;
            }
        }

        public short ModuleFootprint
        {
            get
            {
                return m_ModuleFootprint;
            }
            set
            {
                m_ModuleFootprint = value;
            }
        }

        public int ModulePartNumber
        {
            get
            {
                return m_ModulePartNumber;
            }
            set
            {
                m_ModulePartNumber = value;
            }
        }

        public string PowerUpBanner
        {
            get
            {
                return m_PowerUpBanner;
            }
            set
            {
                m_PowerUpBanner = value;
            }
        }

        /// <summary>
        /// Prefers the string set through this property; only when it is null or empty is the
        /// numeric ModuleSerialNumberRaw formatted instead. With no string and a raw value of 12345
        /// it returns "12345". It never returns null.
        /// </summary>
        public string ModuleSerialNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(m_ModuleSerialNumberString))
                    return m_ModuleSerialNumberString;
                return m_ModuleSerialNumber.ToString(ResourceFileManager.FormatProvider);
            }
            set
            {
                m_ModuleSerialNumberString = value;
            }
        }

        public int ModuleSerialNumberRaw
        {
            get
            {
                return m_ModuleSerialNumber;
            }
            set
            {
                m_ModuleSerialNumber = value;
            }
        }

        /// <summary>
        /// Same rule as ModuleSerialNumber, with the test written the other way round: a non-empty
        /// string wins, otherwise EngineSerialNumberRaw is formatted.
        /// </summary>
        public string EngineSerialNumber
        {
            get
            {
                if (string.IsNullOrEmpty(m_EngineSerialNumberString))
                    return m_EngineSerialNumber.ToString(ResourceFileManager.FormatProvider);
                return m_EngineSerialNumberString;
            }
            set
            {
                m_EngineSerialNumberString = value;
            }
        }

        public int EngineSerialNumberRaw
        {
            get
            {
                return m_EngineSerialNumber;
            }
            set
            {
                m_EngineSerialNumber = value;
            }
        }

        public DateTime EngineBuildDate
        {
            get
            {
                return m_EngineBuildDate;
            }
            set
            {
                m_EngineBuildDate = value;
            }
        }


        /// <summary>
        /// True only when EcmId equals ROAD_RELAY_5; every other id, known or not, is false.
        /// </summary>
        public bool IsRoadRelay5
        {
            get
            {
                if (EcmId != ROAD_RELAY_5)
                    return false;
                else
                    return true;
            }
        }

        public string UnitID
        {
            get
            {
                return m_UnitID;
            }
            set
            {
                m_UnitID = value;
            }
        }

        public string VehicleIdentificationNumber
        {
            get
            {
                return m_VIN;
            }
            set
            {
                m_VIN = value;
            }
        }

        /// <summary>
        /// Any unit that is not a RoadRelay 5 is named RoadRelay 4, even when EcmId matches neither
        /// constant.
        /// </summary>
        public string RoadRelayModel
        {
            get
            {
                if (IsRoadRelay5)
                    return "RoadRelay 5";
                else
                    return "RoadRelay 4";
            }
        }

        public ApplicationId ApplicationId
        {
            get
            {
                return m_ApplicationId;
            }

            set
            {
                m_ApplicationId = value;
            }
        }

        public string FaultLookupId
        {
            get
            {
                return m_FaultLookupId;
            }

            set
            {
                m_FaultLookupId = value;
            }
        }

        public DateTime RoadRelayClock
        {
            get
            {
                return m_RoadRelayClock;
            }
            set
            {
                m_RoadRelayClock = value;
            }
        }

        public string LocalRTC
        {
            get
            {
                // ToLocalTime treats a value whose Kind is Unspecified as UTC and leaves a Local
                // value unchanged, so the result depends on how RoadRelayClock was set. Both clock
                // strings use the current culture's format.
                return m_RoadRelayClock.ToLocalTime().ToString();
            }
        }
        public string UTCRTC
        {
            get
            {
                // Formats the stored value as it is, with no conversion to UTC.
                return m_RoadRelayClock.ToString();
            }
        }

        public DateTime LastToolUsedDate
        {
            get
            {
                return m_LastToolUsedDate;
            }
            set
            {
                m_LastToolUsedDate = value;
            }
        }


        #region Public Methods


        /// <summary>
        /// Reads four bytes, most significant first. Byte 0 gives two hex digits with a dot between
        /// them, bytes 1 and 3 are taken as characters, and byte 2 gives two hex digits. For {0x12,
        /// 0x41, 0x05, 0x42} the result is "1.2A05B".
        /// </summary>
        private string ConvertRR4SoftwareVersion(byte[] data)
        {
            string string1 = data[0].ToString("X2");
            // A byte below 0x10 is padded with a leading zero, so string1 always has two digits.
            string1 = string1[0] + "." + string1[1];
            char char1 = (char)data[1];
            // Plain "X" drops the leading zero, so a single digit is padded by hand; 0x05 becomes
            // "05".
            string string2 = data[2].ToString("X");
            if (string2.Length == 1)
                string2 = "0" + string2[0];
            char char2 = (char)data[3];
            // Casting the chars to object makes the concatenation append them as text instead of
            // adding them as numbers.
            return (string1 + (object)char1 + string2 + (object)char2);
        }

        /// <summary>
        /// Writes each of four bytes as two uppercase hex digits, dot-separated. For {0x05, 0x00,
        /// 0x1A, 0xFF} the result is "05.00.1A.FF".
        /// </summary>
        private string ConvertRR5SoftwareVersion(byte[] data)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(16);

            for (int i = 0; i < 4; i++)
            {
                // High 4 bits of byte
                byte hex = (byte)((data[i] & 0xF0) >> 4);
                // Adding 0x37 maps 10 to 15 onto 'A' to 'F', and adding 0x30 maps 0 to 9 onto '0'
                // to '9'.
                if (hex > 9)
                    sb.Append((char)(hex + 0x37));
                else
                    sb.Append((char)(hex + 0x30));

                // Low 4 bits of byte
                hex = (byte)(data[i] & 0x0F);
                if (hex > 9)
                    sb.Append((char)(hex + 0x37));
                else
                    sb.Append((char)(hex + 0x30));

                // No dot is added after the fourth byte, so the result has exactly three dots.
                if (i != 3)
                    sb.Append('.');
            }

            return sb.ToString();
        }


        public override bool Equals(object obj)
        {
            // The type test also rejects null, so null always returns false.
            if (!(obj is RoadRelayDeviceInformationStructure))
                return false;

            return this.Equals((RoadRelayDeviceInformationStructure)obj);
        }

        public bool Equals(RoadRelayDeviceInformationStructure other)
        {

            // Compares the ModuleSerialNumber strings, so a unit whose serial was set as text
            // "12345" equals one whose raw serial is 12345 with no text set.
            if (this.ModuleSerialNumber == other.ModuleSerialNumber)
                return true;
            return false;
        }

        public static bool operator ==(RoadRelayDeviceInformationStructure obj1, RoadRelayDeviceInformationStructure obj2)
        {
            return obj1.Equals(obj2);
        }

        public static bool operator !=(RoadRelayDeviceInformationStructure obj1, RoadRelayDeviceInformationStructure obj2)
        {
            return !obj1.Equals(obj2);
        }


        #endregion



        public string LastToolUsed
        {
            get
            {
                return m_LastToolUsed;
            }

            set
            {
                m_LastToolUsed = value;
            }
        }

        public string LastPcidUsed
        {
            get
            {
                return m_LastPcidUsed;
            }

            set
            {
                m_LastPcidUsed = value;
            }
        }


        public string FaultAdjstFactor
        {
            get
            {
                return m_FaultAdjstFactor;
            }
            set
            {
                m_FaultAdjstFactor = value;
            }
        }


        /// <summary>
        /// Hashes the same string Equals compares, so equal units share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ModuleSerialNumber.GetHashCode();
        }
    }

    /// <summary>
    /// Login context that a tool presents to a unit, packed on demand into a 20-byte block by
    /// ToolContext.
    /// </summary>
    public struct ToolContextStructure
    {
        private byte m_PasswordType;

        private string m_Password;

        private byte m_ToolFamily;

        private short m_ToolId;

        private int m_ToolVersion;

        private byte[] m_ToolInstance;

        private byte[] m_ToolContext;

        public byte PasswordType
        {
            get
            {
                return m_PasswordType;
            }

            set
            {
                m_PasswordType = value;
            }
        }

        public string Password
        {
            get
            {
                return m_Password;
            }

            set
            {
                m_Password = value;
            }
        }

        public byte ToolFamily
        {
            get
            {
                return m_ToolFamily;
            }

            set
            {
                m_ToolFamily = value;
            }
        }

        public short ToolId
        {
            get
            {
                return m_ToolId;
            }

            set
            {
                m_ToolId = value;
            }
        }

        public int ToolVersion
        {
            get
            {
                return m_ToolVersion;
            }

            set
            {
                m_ToolVersion = value;
            }
        }

        public byte[] ToolInstance
        {
            get
            {
                return m_ToolInstance;
            }

            set
            {
                // Copies into the array the constructor allocated rather than replacing it, so
                // value must hold at least six bytes; any bytes past six are ignored.
                Array.Copy(value, m_ToolInstance, 6);
            }
        }

        /// <summary>
        /// Builds a fresh 20-byte block on each read: byte 0 is PasswordType, bytes 1 to 6 are the
        /// password, byte 7 is ToolFamily, bytes 8 to 9 are ToolId, bytes 10 to 13 are ToolVersion
        /// and bytes 14 to 19 are ToolInstance.
        /// </summary>
        public byte[] ToolContext
        {
            get
            {
                byte[] toolContext = new byte[20];
                toolContext[0] = m_PasswordType;
                // Takes exactly the first six password characters, so the password needs at least
                // six characters or GetBytes throws. Longer passwords are cut to six, and
                // characters outside ASCII are encoded as '?'.
                System.Text.Encoding.ASCII.GetBytes(m_Password.ToCharArray(), 0, 6, toolContext, 1);
                toolContext[7] = m_ToolFamily;
                // Multi-byte values go high byte first; a ToolId of 0x1234 gives 0x12 then 0x34.
                toolContext[8] = (byte)(m_ToolId >> 8);
                toolContext[9] = (byte)(m_ToolId & 0xFF);

                // A ToolVersion of 0x01020304 gives bytes 0x01, 0x02, 0x03 and 0x04 in that order.
                toolContext[10] = (byte)(m_ToolVersion >> 24);
                toolContext[11] = (byte)((m_ToolVersion & 0x00FF0000) >> 16);
                toolContext[12] = (byte)((m_ToolVersion & 0x0000FF00) >> 8);
                toolContext[13] = (byte)(m_ToolVersion & 0x000000FF);

                Array.Copy(m_ToolInstance, 0, toolContext, 14, 6);
                return toolContext;
            }
        }

        /// <summary>
        /// Reports the length of the buffer the constructor allocates, which is 20, not the length
        /// of a block built by ToolContext.
        /// </summary>
        public int ContextLength
        {
            get
            {
                return m_ToolContext.Length;
            }
        }

        /// <summary>
        /// Copies at most six bytes of toolInstance; a shorter array leaves the remaining bytes
        /// zero, and the caller's array is not kept.
        /// </summary>
        public ToolContextStructure(byte passwordType, string password, byte toolFamily, short toolId, int toolVersion, byte[] toolInstance)
        {
            m_PasswordType = passwordType;
            m_Password = password;
            m_ToolFamily = toolFamily;
            m_ToolId = toolId;
            m_ToolVersion = toolVersion;
            m_ToolInstance = new byte[6];
            Array.Copy(toolInstance, m_ToolInstance, toolInstance.Length >= m_ToolInstance.Length ? 6 : toolInstance.Length);
            m_ToolContext = new byte[20];
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ToolContextStructure))
                return false;

            return this.Equals((ToolContextStructure)obj);
        }

        public bool Equals(ToolContextStructure other)
        {
            // This compares the bytes of the two context blocks.
            byte[] mine = this.ToolContext;
            byte[] theirs = other.ToolContext;
            // Both blocks come from ToolContext and are always 20 bytes long, so the length test
            // does not fail between built blocks.
            if (mine.Length != theirs.Length)
                return false;
            // Since only six password characters are packed, two contexts whose passwords differ
            // only after the sixth character compare equal.
            for (int i = 0; i < mine.Length; i++)
            {
                if (mine[i] != theirs[i])
                    return false;
            }
            return true;
        }

        public static bool operator ==(ToolContextStructure obj1, ToolContextStructure obj2)
        {
            return obj1.Equals(obj2);
        }

        public static bool operator !=(ToolContextStructure obj1, ToolContextStructure obj2)
        {
            return !obj1.Equals(obj2);
        }

        public override int GetHashCode()
        {
            // This hashes the bytes of the context block that Equals compares.
            int hash = 17;
            foreach (byte b in this.ToolContext)
                hash = unchecked(hash * 31 + b);
            return hash;
        }
    }
}
