/*
 * Describes the kind of device attached to an adapter and holds one installed-device record laid
 * out as fixed-size fields for native marshaling. A record's identity is its description text
 * alone: Equals, the == and != operators and GetHashCode all use it. Channel id, driver name,
 * device name and driver prefix play no part in comparison.
 */
using System;
using System.Globalization;

namespace Torlalor.LorvoRix.Common.Connections
{
    /// <summary>
    /// Type of device connected to the adapter
    /// </summary>
    public enum ConnectedDeviceType
    {
        None = 0,
        ECM = 1,
        RoadRelay = 2
    }

    /// <summary>
    /// Return value from ADMTool32 SERVER_HardwareGetInstalled
    /// </summary>
    public struct InstalledDeviceInformation
    {
        /// <summary>
        /// Byte size of one record: the 2-byte channel id plus 256 + 256 + 256 + 16 characters for
        /// the four fixed strings, 786 in all.
        /// </summary>
        public const int Size = 786;

        private ushort m_ChannelId;

        /// <summary>
        /// ByValTStr with SizeConst 256 makes this string an inline 256-character buffer inside the
        /// record rather than a pointer, which is what keeps the record at a fixed size.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
        private string m_DriverName;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
        private string m_DeviceName;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
        private string m_DeviceDescription;

        /// <summary>
        /// A shorter 16-character inline buffer, and the last field of the record.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 16)]
        private string m_DriverPrefix;

        public ushort ChannelId
        {
            get { return m_ChannelId; }
            set { m_ChannelId = value; }
        }

        public string DriverName
        {
            get { return m_DriverName; }
            set { m_DriverName = value; }
        }

        public string DeviceName
        {
            get { return m_DeviceName; }
            set { m_DeviceName = value; }
        }

        public string DeviceDescription
        {
            get { return m_DeviceDescription; }
            set { m_DeviceDescription = value; }
        }

        public string DriverPrefix
        {
            get { return m_DriverPrefix; }
            set { m_DriverPrefix = value; }
        }

        /// <summary>
        /// Output is the description, then the channel id, formatted with the invariant culture so
        /// it reads the same on every machine locale.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, Channel ID={1}", m_DeviceDescription, m_ChannelId);
        }

        public override int GetHashCode()
        {
            return m_DeviceDescription.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is InstalledDeviceInformation))
            {
                return false;
            }
            else
            {
                return Equals((InstalledDeviceInformation)obj);
            }
        }

        /// <summary>
        /// Compares descriptions ordinally, so case counts and nothing else is checked. For
        /// example, two records that both have description "X" but channel ids 1 and 2 are equal.
        /// </summary>
        public bool Equals(InstalledDeviceInformation obj)
        {
            if (string.CompareOrdinal(m_DeviceDescription, obj.DeviceDescription) != 0)
            {
                return false;
            }

            // Match
            return true;
        }

        /// <summary>
        /// Both operators go through Equals, so they follow the same description-only rule.
        /// </summary>
        public static bool operator ==(InstalledDeviceInformation obj1, InstalledDeviceInformation obj2)
        {
            return obj1.Equals(obj2);
        }

        public static bool operator !=(InstalledDeviceInformation obj1, InstalledDeviceInformation obj2)
        {
            return !obj1.Equals(obj2);
        }
    }
}
