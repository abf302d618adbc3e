using System;
using System.Globalization;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Struct for audit trail information
    /// </summary>
    public struct AuditTrailRecordStructure
    {
        /// <summary>
        /// Tool ID
        /// </summary>
        public byte[] ToolID;
        /// <summary>
        /// PC ID
        /// </summary>
        public byte[] PCID;
        /// <summary>
        /// Timestamp of when the device software normally gets the updated
        /// timestamp from the logging manager.  This is seconds since a
        /// specific date (still to be determined; Jan 1, 2008 at 12:12:00 now)
        /// </summary>
        public uint TimeStamp;
        /// <summary>
        /// Default audit trail structure
        /// </summary>
        /// <param name="clear">Boolean that if true will clear out the arrays
        /// and set the TimeStamp to 0</param>
        public AuditTrailRecordStructure(bool clear)
        {
            ToolID = new byte[6];
            PCID = new byte[4];
            TimeStamp = 0;
        }
        /// <summary>
        /// Initialized audit trail structure
        /// </summary>
        /// <param name="toolID">Tool ID</param>
        /// <param name="pcid">PC ID</param>
        /// <param name="timeStamp">Time stamp</param>
        public AuditTrailRecordStructure(byte[] toolID, byte[] pcid, uint timeStamp)
        {
            ToolID = toolID;
            PCID = pcid;
            TimeStamp = timeStamp;
        }
    }

    /// <summary>
    /// Track who is using the ECM based on various identifying bits of data
    /// </summary>
    public class RoadRelayAuditTrail
    {
        private const int NUMBER_OF_RECORDS = 5;
        private const short CURRENT_RECORD_POINTER = 0x1650;
        private const short AUDIT_TRAIL_RECORD_0 = 0x1650;
        private const short AUDIT_TRAIL_RECORD_1 = 0x1651;

        private ReadEcmData m_ReadRRData;
        private AuditTrailRecordStructure[] m_AuditTrailRecords;
        private ushort m_LastRecordIndex;

        private byte[] m_PCID;

        /// <summary>
        /// PC ID
        /// </summary>
        public byte[] PCID
        {
            get { return m_PCID; }
            set
            {
                // The value is copied into the existing 4 byte array. A longer input throws, and a
                // shorter one leaves the trailing bytes unchanged. The getter hands out that same
                // live array.
                Array.Copy(value, 0, m_PCID, 0, value.Length);
            }
        }

        private byte[] m_ToolID;

        /// <summary>
        /// Tool ID
        /// </summary>
        public byte[] ToolID
        {
            get { return m_ToolID; }
            set
            {
                // The same copy rule applies here with the 6 byte tool ID array.
                Array.Copy(value, 0, m_ToolID, 0, value.Length);
            }
        }


        /// <summary>
        /// Get the last tool used
        /// </summary>
        public string LastToolUsed
        {
            get
            {
                byte[] RR_DATA = new byte[14];
                byte[] btLastDevice = new byte[6];

                if (!RoadRelayManager.Instance.DeviceInfo.IsRoadRelay5)
                {
                    // This layout holds a single record split across two addresses: the tool ID is
                    // in the first 6 bytes at AUDIT_TRAIL_RECORD_1 and the PCID is in the first 4
                    // bytes at AUDIT_TRAIL_RECORD_0.
                    m_ReadRRData.ReadRRData(AUDIT_TRAIL_RECORD_1, 0, 8, ref RR_DATA);
                    Array.Copy(RR_DATA, 0, btLastDevice, 0, 6);
                }
                else
                {
                    m_ReadRRData.ReadRRData(CURRENT_RECORD_POINTER, 0, 2, ref RR_DATA);
                    // An index of 0 means no record has been written yet, so there is no tool to
                    // name.
                    m_LastRecordIndex = RawDataConverter.ToUInt16(RR_DATA);
                    if (m_LastRecordIndex == 0)
                    {
                        return "N/A";
                    }
                    // The pointer and record 0 share an address, so pointer plus index lands one
                    // slot before that index. With an index of 3 this reads 0x1653, which is slot
                    // 2, the same slot LastAuditTrailEntry picks by subtracting one.
                    m_ReadRRData.ReadRRData((short)(CURRENT_RECORD_POINTER + m_LastRecordIndex), 0, 14, ref RR_DATA);
                    Array.Copy(RR_DATA, 0, btLastDevice, 0, 6);
                }

                // Determine last tool used
                int iLastDevice = (btLastDevice[0] << 8) + btLastDevice[1];
                // The vendor code is the upper nibble of byte 4. A value of 0x93 gives vendor 9.
                int iLastVendor = (btLastDevice[4] & 0xF0) >> 4;

                switch (iLastDevice)
                {
                    case 0xCEC0:
                        if ((btLastDevice[2] == 0x06) && (btLastDevice[3] == 0x40))
                            return "VEPS";
                        else
                            return "MANTA";
                    case 0x5053:
                    case 0xE510:
                        return "PowerSpec";
                    case 0x9705:
                        return "Inform/Inspec 2.x";
                    case 0x9839:
                        return "Inform/Inspec 3.x";
                    case 0x5153:
                        return "QuickSpec";
                    case 0x4348:
                        return "Torlalor Handheld Tool";
                    case 0xDAF0:
                        return "DAF";
                    default:
                        // The vendor table is only reached when the device code is zero and the
                        // vendor is not, or when the device code matched no case above.
                        if ((iLastDevice > 0) && (iLastVendor == 0))
                            return "Compulink";
                        else
                            if ((iLastDevice == 0) && (iLastVendor == 0))
                            return "N/A";
                        else
                            switch (iLastVendor)
                            {
                                case 0:
                                    return "Zap-It";
                                case 1:
                                    return "Echek";
                                case 2:
                                    return "Insite";
                                case 3:
                                    return "Field Test Tool";
                                case 9:
                                    return "ESDN";
                                default:
                                    return "Unknown";
                            }
                }
            } // End of LastToolUsed property
        } // End of LastToolUsed

        /// <summary>
        /// Unique ID of the last tool used
        /// </summary>
        public string LastPCIDUsed
        {
            get
            {
                return GetLastPCIDFromAuditTrail();
            }
        }

        /// <summary>
        /// Gets the PCID from the last as the last user of the audit trail
        /// with a few conditions added to make sure the data is present, when
        /// the audit trail wrapped, etc.
        /// </summary>
        /// <returns>A text string of the PCID that is displayable on the
        /// diagnostic screen</returns>
        private string GetLastPCIDFromAuditTrail()
        {
            string lastPcid = string.Empty;
            string firstByte;
            string secondByte;
            byte[] rawPcid = new byte[4];
            int digitToCheck;
            int digitToCheckAgain;
            string[] hexCharacters = { "A", "B", "C", "D", "E", "F" };
            // Every call goes through LastAuditTrailEntry, which reads the module again.
            rawPcid = LastAuditTrailEntry.PCID;
            for (int i = 0; i < 4; i++)
            {
                // Each byte becomes two uppercase hex digits, so 0x1A becomes "1A" and the full
                // result is always 8 characters.
                digitToCheck = (Convert.ToInt16(rawPcid[i], CultureInfo.InvariantCulture) & 0xF0) >> 4;
                firstByte = digitToCheck.ToString();
                if (digitToCheck > 9)
                {
                    firstByte = hexCharacters[digitToCheck - 10];
                }
                digitToCheckAgain = Convert.ToInt16(rawPcid[i], CultureInfo.InvariantCulture) & 0x0F;
                secondByte = digitToCheckAgain.ToString();
                if (digitToCheckAgain > 9)
                {
                    secondByte = hexCharacters[digitToCheckAgain - 10];
                }
                lastPcid = lastPcid + firstByte + secondByte;
            }
            // An all-zero PCID is shown as "N/A" instead of a row of zeros.
            if (lastPcid == "00000000")
            {
                lastPcid = "N/A";
            }

            return lastPcid;
        }

        /// <summary>
        /// Gets the last audit trail entry in the ECM, whether it was a wrapped
        /// or non-wrapped audit trail
        /// </summary>
        public AuditTrailRecordStructure LastAuditTrailEntry
        {
            get
            {
                ushort recordPosition = 0;
                ReadFromECM(); // get the data
                if (!RoadRelayManager.Instance.DeviceInfo.IsRoadRelay5)
                {
                    recordPosition = 0;
                }
                else
                {
                    // The cached index comes from the ReadFromECM call just above, so it reflects
                    // the module at the time of this read.
                    if (m_LastRecordIndex == 0)
                    {
                        return new AuditTrailRecordStructure(true);
                    }
                    recordPosition = m_LastRecordIndex;
                    if (recordPosition > 0)
                    {
                        recordPosition--;
                    }
                    else
                    {
                        recordPosition = NUMBER_OF_RECORDS - 1;
                    }
                }

                // The index read from the module has to be between 1 and NUMBER_OF_RECORDS here. A
                // larger value gives a position past the array and throws.
                return m_AuditTrailRecords[recordPosition];
            }
        }

        /// <summary>
        /// Initializes an object of type RoadRelayAuditTrail
        /// </summary>
        /// <param name="readRRData">A common interface from which to read data
        /// from the ECM</param>
        public RoadRelayAuditTrail(ReadEcmData readRRData)
        {
            // Every slot holds a null array until ReadFromECM fills it.
            m_AuditTrailRecords = new AuditTrailRecordStructure[NUMBER_OF_RECORDS];
            m_ReadRRData = readRRData;
            // These sizes match the record layout: a 4 byte PCID and a 6 byte tool ID.
            m_PCID = new byte[4];
            m_ToolID = new byte[6];
        }

        /// <summary>
        /// Reads the audit trail from the ECM
        /// </summary>
        public void ReadFromECM()
        {
            byte[] RR_DATA = new byte[14];
            byte[] workArray = new byte[4];

            if (!RoadRelayManager.Instance.DeviceInfo.IsRoadRelay5)
            {
                m_AuditTrailRecords[0] = new AuditTrailRecordStructure(true);
                m_LastRecordIndex = 0;

                // Read PCID
                m_ReadRRData.ReadRRData(AUDIT_TRAIL_RECORD_0, 0, 8, ref RR_DATA);
                // The bytes are split below most significant first, so the PCID array keeps the
                // order the converter assembled.
                uint iPCID = RawDataConverter.ToUInt32(RR_DATA);

                // Convert to byte array and store in Structure 
                m_AuditTrailRecords[0].PCID[0] = (byte)((iPCID & 0xFF000000) >> 24);
                m_AuditTrailRecords[0].PCID[1] = (byte)((iPCID & 0x00FF0000) >> 16);
                m_AuditTrailRecords[0].PCID[2] = (byte)((iPCID & 0x0000FF00) >> 8);
                m_AuditTrailRecords[0].PCID[3] = (byte)(iPCID & 0x000000FF);

                // Read tool ID
                m_ReadRRData.ReadRRData(AUDIT_TRAIL_RECORD_1, 0, 8, ref RR_DATA);
                Array.Copy(RR_DATA, 0, m_AuditTrailRecords[0].ToolID, 0, 6);
            }
            else
            {
                // Get the record pointer
                m_ReadRRData.ReadRRData(CURRENT_RECORD_POINTER, 0, 2, ref RR_DATA);
                m_LastRecordIndex = RawDataConverter.ToUInt16(RR_DATA);

                // Get each record
                for (int x = 0; x < NUMBER_OF_RECORDS; x++)
                {
                    // A fresh record gives each slot its own arrays, so the copies below never
                    // share storage with an earlier read.
                    m_AuditTrailRecords[x] = new AuditTrailRecordStructure(true);
                    // Slots 0 to 4 sit at 0x1651 to 0x1655. Each is 14 bytes: 6 bytes of tool ID,
                    // 4 bytes of PCID, then a 4 byte timestamp.
                    m_ReadRRData.ReadRRData((short)(AUDIT_TRAIL_RECORD_1 + x), 0, 14, ref RR_DATA);
                    Array.Copy(RR_DATA, 0, m_AuditTrailRecords[x].ToolID, 0, 6);
                    Array.Copy(RR_DATA, 6, m_AuditTrailRecords[x].PCID, 0, 4);
                    Array.Copy(RR_DATA, 10, workArray, 0, 4);
                    m_AuditTrailRecords[x].TimeStamp = RawDataConverter.ToUInt32(workArray);
                }
            }
        } // End of ReadFromECM()

        /// <summary>
        /// Writes the audit trail to the ECM
        /// </summary>
        public void WriteToECM()
        {
            byte[] RR_DATA = new byte[14];

            // Make sure we are allowed to write to the ECM
            if (!RoadRelayManager.Instance.WriteEcmData.WriteAuditTrail) return;

            // Write data
            if (!RoadRelayManager.Instance.DeviceInfo.IsRoadRelay5)
            {
                // Move tool ID to RR_DATA
                Array.Clear(RR_DATA, 0, RR_DATA.Length);
                // The buffer is cleared first so the bytes after the 6 byte tool ID go out as
                // zeros in the 8 byte write.
                Array.Copy(m_ToolID, 0, RR_DATA, 0, 6);

                // Write tool ID
                RoadRelayManager.Instance.WriteEcmData.WriteRRData(AUDIT_TRAIL_RECORD_1, 0, 8, RR_DATA);

                // Move PCID to RR_DATA
                Array.Clear(RR_DATA, 0, RR_DATA.Length);
                Array.Copy(m_PCID, 0, RR_DATA, 0, 4);

                // Write PCID
                RoadRelayManager.Instance.WriteEcmData.WriteRRData(AUDIT_TRAIL_RECORD_0, 0, 8, RR_DATA);
            }
            else
            {
                // Move Device ID and PCID to RR_DATA
                Array.Copy(m_ToolID, 0, RR_DATA, 0, 6);
                Array.Copy(m_PCID, 0, RR_DATA, 6, 4);

                // Get the current date and time in seconds since the arbitrary date/time that we use
                DateTime now = DateTime.Now;
                // The timestamp counts seconds since 12:12:00 on 1 Jan 2008, in local time because
                // DateTime.Now is used. One day after that moment gives 86400.
                TimeSpan elapsedSeconds = now - new DateTime(2008, 1, 1, 12, 12, 0);
                uint seconds = (uint)elapsedSeconds.TotalSeconds;

                // Copy it into RR_DATA
                Array.Copy(CreateDataStream(4, seconds), 0, RR_DATA, 10, 4);

                // Get new pointer
                m_LastRecordIndex %= NUMBER_OF_RECORDS;

                // Write audit trail
                RoadRelayManager.Instance.WriteEcmData.WriteRRData((short)(AUDIT_TRAIL_RECORD_1 + m_LastRecordIndex), 0, 14, RR_DATA);

                // Get the new record pointer
                m_ReadRRData.ReadRRData(CURRENT_RECORD_POINTER, 0, 2, ref RR_DATA);
                m_LastRecordIndex = RawDataConverter.ToUInt16(RR_DATA);
            }
        } // End of WriteToECM()

        /// <summary>
        /// Converts a uint into an array of byte
        /// </summary>
        /// <param name="length">Whow long the value should actually be in bytes</param>
        /// <param name="theValue">The value desired to be converted to an array
        /// of bytes for writing to the management system</param>
        /// <returns>The value of theValue as an array of bytes</returns>
        private byte[] CreateDataStream(ushort length, uint theValue)
        {
            byte[] targetArray = new byte[4];

            // shift bits based on length
            for (int x = length; x < 4; x++)
            {
                theValue <<= 8;
            }

            // The output is most significant byte first. With a length of 4, 0x12345678 yields 12
            // 34 56 78.
            for (int x = 0; x < 4; x++)
            {
                // assign byte to the arrary resultArray
                targetArray[x] = (byte)((theValue & 0xFF000000) >> 24);
                // shift 8 bits to left
                theValue <<= 8;
            }
            return targetArray;
        } // End of CreateDataStream()

        /// <summary>
        /// Checks to see if the current guy who is using the program is in 
        /// agreement with the last person who used the program by comparing
        /// the tool id values.
        /// </summary>
        /// <returns>True if the program version matches the last program
        /// version used/saved to the device, false otherwise</returns>
        public bool ProgramVersionMatch()
        {
            // This needs a prior ReadFromECM or WriteToECM to set the index, and the slot it picks
            // must be below NUMBER_OF_RECORDS or the lookup throws.
            int recordPosition = m_LastRecordIndex;
            if (RoadRelayManager.Instance.DeviceInfo.IsRoadRelay5 && recordPosition > 0)
            {
                recordPosition--;
            }
            if (CompareArrays(m_AuditTrailRecords[recordPosition].ToolID, m_ToolID))
            {
                return true;
            }
            return false;
        } // End of  ProgramVersionMatch()


        /// <summary>
        /// Compares two (2) arrarys of bytes to see if they are equal or not
        /// </summary>
        /// <param name="arr1">The first array</param>
        /// <param name="arr2">The second array</param>
        /// <returns>True if they are equal, false otherwise.</returns>
        private bool CompareArrays(byte[] arr1, byte[] arr2)
        {
            if (arr1.Length != arr2.Length)
            {  // they're not the same size (--I know the are 6 bytes each in RoadRelay 3 and 4, but this way I can beef this up if necessary
                return false;
            }
            for (int x = 0; x < 2; x++)
            {
                if (arr1[x] != arr2[x])
                {
                    return false;
                }
            }
            return true;
        } // End of CompareArrays()
    }
}
