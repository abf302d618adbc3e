/*
 * Carries the driver prefix and port of a hardware event, plus either an adapter name or a device
 * type. All values are fixed at construction and exposed read-only.
 */
using System;

namespace Torlalor.LorvoRix.Common.Connections
{
    public class HardwareRaisedEventArgs : EventArgs
    {
        private string m_DriverPrefix;
        private string m_Adapter;
        private string m_Port;
        private ConnectedDeviceType m_DeviceType;

        /// <summary>
        /// Adapter stays null here, and the device type defaults to None.
        /// </summary>
        public HardwareRaisedEventArgs(string driverPrefix, string port)
        {
            m_DriverPrefix = driverPrefix;
            m_Port = port;
            m_DeviceType = ConnectedDeviceType.None;
        }

        /// <summary>
        /// This is the only constructor that sets Adapter. The device type stays None.
        /// </summary>
        public HardwareRaisedEventArgs(string driverPrefix, string port, string adapter)
        {
            m_DriverPrefix = driverPrefix;
            m_Port = port;
            m_Adapter = adapter;
            m_DeviceType = ConnectedDeviceType.None;
        }

        /// <summary>
        /// This is the only constructor that can set a device type other than None. Adapter stays
        /// null.
        /// </summary>
        public HardwareRaisedEventArgs(string driverPrefix, string port, ConnectedDeviceType deviceType)
        {
            m_DriverPrefix = driverPrefix;
            m_Port = port;
            m_DeviceType = deviceType;
        }

        public string DriverPrefix
        {
            get { return m_DriverPrefix; }
        }

        public string Adapter
        {
            get { return m_Adapter; }
        }

        public string Port
        {
            get { return m_Port; }
        }

        public ConnectedDeviceType DeviceType
        {
            get { return m_DeviceType; }
        }
    }
}
