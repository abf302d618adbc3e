namespace Torlalor.LorvoRix.Common.Connections
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Management;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;
    using Microsoft.Win32;
    using OSWrapper;

    /// <summary>
    /// This serves as an API that allows a RP1210 Client application to do the following:
    /// 1. Communicate with a user-selected vehicle network interface device.
    /// 2. Establish a J1939 or J1708 connection.
    /// 3. Send and receive J1939 or J1708 messages.
    /// </summary>
    public sealed class ConnectionManager : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Holds object instance to this class.
        /// </summary>
        private static volatile ConnectionManager uniqueInstance;

        /// <summary>
        /// Serializes the first creation in Instance. A Mutex created without a name is visible
        /// only inside this process.
        /// </summary>
        private static Mutex instanceMutex = new Mutex();
        /// <summary>
        /// Static, so once VerifyIpclIntegrity has run its file check, later calls anywhere in the
        /// process skip it while the companion file still exists.
        /// </summary>
        private static bool m_IPCLBTIVvalidated = false;

        /// <summary>
        /// When true, USB arrivals may add and report adapters in UsbCallbackHandler, and the
        /// hardware poller runs discovery again once no device is detected in ECM mode.
        /// </summary>
        private bool m_IsAutoConnectEnabled;

        /// <summary>
        /// The entry every discovery and connect path works from. It is assigned only in the
        /// ManualConnectionSettings setter, which stores the matching entry from the installed
        /// list.
        /// </summary>
        private InstalledDeviceInformation m_ManualConnectionSettings;

        /// <summary>
        /// Created in the constructor and closed in Dispose; elsewhere it is only handed out
        /// through the LightBox property.
        /// </summary>
        private LightBox m_LightBox;

        /// <summary>
        /// Read through Instance.DemoMode by the pollers and the USB arrival handler, which skip
        /// their hardware work while it is true.
        /// </summary>
        private bool m_DemoMode;

        /// <summary>
        /// The road-relay checks read this and skip their read while it is set; the
        /// IsRRReadDataInProgress setter also waits for any read in progress.
        /// </summary>
        private bool m_IsRRReadDataInProgress;

        /// <summary>
        /// Compared with "J1939", "J1587" and "Auto Detect"; other values take the J1708 path in
        /// OpenConnection, TryConnectingWithAvailableSettings and GetProtocolBasedConnection.
        /// </summary>
        private string m_ProtocolSettings;

        /// <summary>
        /// Holds exception text file details
        /// </summary>
        private ResourceManager m_ResourceManager;

        /// <summary>
        /// Filled once by LoadInstalledDevices from the native list; it stays null when the native
        /// count is negative.
        /// </summary>
        private List<InstalledDeviceInformation> m_InstalledDevices;

        /// <summary>
        /// The installed entries usable now. OpenConnection refuses any device not in this list and
        /// also uses the list as its lock object.
        /// </summary>
        private List<InstalledDeviceInformation> m_AvailableDevices;

        /// <summary>
        /// Maps an open client handle, or the road-relay client id, to the device it belongs to.
        /// Entries are added under m_Sync, and the hardware poller walks a snapshot taken under the
        /// same lock.
        /// </summary>
        private Dictionary<int, InstalledDeviceInformation> m_DetectedDevices;

        /// <summary>
        /// Holds the delegate passed to SetInstructionListener, so it stays reachable while the
        /// native library may still call it.
        /// </summary>
        private ResponseCallback m_InstructionListener;

        /// <summary>
        /// Unset until LoadAvailableHardware ends; the device-list properties and every poller wait
        /// on it before reading the lists.
        /// </summary>
        private ManualResetEvent m_InstalledDevicesEvent;

        /// <summary>
        /// Set after both load steps; SelectedDeviceChanged tests it without waiting to decide
        /// whether discovery may run now.
        /// </summary>
        private ManualResetEvent m_InitializationCompleteEvent;

        /// <summary>
        /// Loop condition of PollingHardwareCallback. SelectedDeviceChanged sets it; StopAllPolling
        /// and Dispose clear it.
        /// </summary>
        private bool m_HardwareThreadRunning;

        /// <summary>
        /// Lock for road-relay activation and for adds to and snapshots of m_DetectedDevices.
        /// </summary>
        private readonly object m_Sync = new object();

        /// <summary>
        /// -1 means no road-relay client. Activation stores the id returned by the native call,
        /// which may itself be negative.
        /// </summary>
        private sbyte m_RoadRelayClientId = -1;
        /// <summary>
        /// Overlap guards for the COM, road-relay COM and Wi-Fi pollers; a run that finds its flag
        /// set returns at once.
        /// </summary>
        private bool m_ComportPollingisRunning;
        private bool m_ComportRRPollingisRunning;
        private bool m_WifiPollingisRunning;
        /// <summary>
        /// Chooses between the ECM and road-relay paths in the pollers, AddDetectedDevices,
        /// RemoveDetectedDevices and RemoveAllDetectedDevices.
        /// </summary>
        private ConnectedDeviceType m_DeviceConnectionSetting = ConnectedDeviceType.ECM;

        /// <summary>
        /// Last active-datalink result for each client handle, written by HardwareStatusForECM and
        /// cleared together with the detected devices.
        /// </summary>
        private Dictionary<int, bool> m_DatalinkActiveDictionary;

        private Dictionary<int, bool> m_DatalinkRRDictionary;

        /// <summary>
        /// Result of the last road-relay tag read in HardwareStatusForRoadRelay; it keeps its
        /// previous value when a read throws.
        /// </summary>
        private bool m_DatalinRRStatus;

        /// <summary>
        /// Edge memory for road-relay datalink events, so active or removed is raised only when the
        /// read result changes.
        /// </summary>
        private bool m_PreviousRRDatalinkStatus;

        /// <summary>
        /// Result of the last ECM status check; one field shared by every detected handle.
        /// </summary>
        private bool m_DatalinkStatus;

        /// <summary>
        /// Edge memory for ECM datalink events. StopAllPolling clears it so the next active link is
        /// reported again.
        /// </summary>
        private bool m_PreviousDatalinkStatus;

        /// <summary>
        /// Reset while a road-relay read runs and set when it ends; the constructor sets it so the
        /// first waits on it do not block.
        /// </summary>
        private ManualResetEvent m_RRReadIsInProgresEvent = new ManualResetEvent(false);

        /// <summary>
        /// WMI watchers for USB arrival and removal; Dispose stops and disposes both.
        /// </summary>
        private ManagementEventWatcher m_EventCreationWatcher;

        private ManagementEventWatcher m_EventDeletionWatcher;

        /// <summary>
        /// Known adapters keyed by driver prefix. UsbCallbackHandler picks an entry by device name,
        /// and RemoveAllDetectedDevices looks up entries to report removals.
        /// </summary>
        private Dictionary<string, HardwareRaisedEventArgs> m_KnownHardwareConfigurations;

        #endregion Private Fields

        #region Events
        public event EventHandler OnQuickCheckDetected;

        public event EventHandler OnQuickCheckRemoved;

        public event EventHandler<HardwareRaisedEventArgs> OnRoadRelayDetected;

        public event EventHandler<HardwareRaisedEventArgs> OnRoadRelayRemoved;

        /// <summary>
        /// Event indicating the detection of a datalink adapter.
        /// </summary>
        public event EventHandler<HardwareRaisedEventArgs> OnDatalinkAdapterDetected;

        /// <summary>
        /// Raised when a removal closes a detected adapter: on USB removal, after a failed COM or
        /// Wi-Fi add, and from RemoveAllDetectedDevices.
        /// </summary>
        public event EventHandler<HardwareRaisedEventArgs> OnDatalinkAdapterRemoved;

        /// <summary>
        /// Event indicating we have received one or more messages/faults
        /// </summary>
        public event EventHandler<DataEventArgs> OnDataReceived;

        /// <summary>
        /// Event indicating the detection of a Active Data link.
        /// </summary>
        public event EventHandler<HardwareRaisedEventArgs> OnActiveDatalinkDetected;

        /// <summary>
        /// Event indicating the Removal of a Active Data link.
        /// </summary>
        public event EventHandler<HardwareRaisedEventArgs> OnActiveDatalinkRemoved;

        /// <summary>
        /// Raised by LoadAvailableHardware when the native installed list is empty or could not be
        /// read.
        /// </summary>
        public event EventHandler OnDriverDetectionFailed;

        #endregion Events

        #region Private Methods
        private void EstablishComMonitor()
        {

        }

        /// <summary>
        /// Queued by DiscoverComDevices. Tries to add the manual COM device and reports it
        /// detected; for the RoadRelay 5 driver prefix the run is handed to
        /// PollingComPortsRRCallback while that poller is idle.
        /// </summary>
        private void PollingComPortsCallback(Object threadContext)
        {
            // Blocks until the installed and available lists are loaded, so
            // ManualConnectionSettings refers to a loaded entry.
            m_InstalledDevicesEvent.WaitOne();
            // Guards against overlapping runs from repeated queueing. The check and the set
            // are not atomic, and StopAllPolling sets this flag to true to stop new runs. It
            // stands before the try, so that a run turned away here leaves the flag set.
            if (m_ComportPollingisRunning)
            {
                return;
            }

            m_ComportPollingisRunning = true;
            try
            {
                // Demo mode skips all hardware work; the finally still clears the running flag.
                if (Instance.DemoMode)
                {
                    return;
                }

                // Only a manual device with a description is polled, and only when that
                // description names a COM port, checked through the upper-cased copy so case does
                // not matter.
                if (string.IsNullOrEmpty(ManualConnectionSettings.DeviceDescription) == false)
                {
                    string portUpper = ManualConnectionSettings.DeviceDescription.ToUpperInvariant();
                    HardwareRaisedEventArgs hardwarePluggedIn = null;

                    if (portUpper.Contains(@"COM"))
                    {
                        if (ManualConnectionSettings.DriverPrefix == "CMNSIP32")
                        {
                            hardwarePluggedIn = new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, "RoadRelay 5");
                            if (m_ComportRRPollingisRunning == false)
                            {
                                // Runs the road-relay poll on this same thread and returns; the
                                // finally below still clears the COM running flag.
                                PollingComPortsRRCallback(threadContext);
                                return;
                            }
                        }

                        hardwarePluggedIn = GetHardwareArguments(ManualConnectionSettings.DriverPrefix);
                        bool connectionEstablishedWithClientId;

                        try
                        {
                            // In ECM mode this opens a client connection when the driver prefix
                            // matches; in road-relay mode it activates the relay instead.
                            connectionEstablishedWithClientId = AddDetectedDevices(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription);
                        }
                        catch
                        {
                            // A failed add closes any handle still held for this prefix and port,
                            // and only then is the adapter reported removed.
                            connectionEstablishedWithClientId = false;
                            if (RemoveDetectedDevices(ManualConnectionSettings.DriverPrefix, portUpper))
                            {
                                OnDatalinkAdapterRemoved(this, hardwarePluggedIn);
                            }
                        }

                        // Detection is reported only when the add returned true and display
                        // arguments were built.
                        if ((connectionEstablishedWithClientId == true) && hardwarePluggedIn != null)
                        {
                            OnDatalinkAdapterDetected(this, hardwarePluggedIn);
                        }
                    }
                }
                // The one-second pause keeps the running flag set, so a run queued again within
                // that second returns at once.
                Thread.Sleep(1000);
            }
            finally
            {
                m_ComportPollingisRunning = false;
            }
        }

        /// <summary>
        /// Checks a road relay on the manual COM device: when no client id is held it activates the
        /// relay, otherwise it reads a two-byte type tag, and it raises datalink events by whether
        /// the tag reads as R5 or R4.
        /// </summary>
        private void PollingComPortsRRCallback(Object threadContext)
        {
            // Receives the two-byte type tag read from the relay.
            byte[] ntType = new byte[2];

            bool isConnected = false;

            bool previousStatus = true;

            m_InstalledDevicesEvent.WaitOne();
            if (m_ComportRRPollingisRunning)
            {
                return;
            }

            m_ComportRRPollingisRunning = true;
            try
            {
                bool isJ1587 = false;

                // J1587 selects the 1587 activate, read and deactivate calls; any other setting
                // uses the J1939 ones.
                if (ProtocolSettings.Equals("J1587", StringComparison.InvariantCultureIgnoreCase))
                {
                    isJ1587 = true;
                }
                else
                {
                    isJ1587 = false;
                }

                if (Instance.DemoMode)
                {
                    return;
                }
                    

                if (string.IsNullOrEmpty(ManualConnectionSettings.DeviceDescription) == false)
                {
                    string portUpper = ManualConnectionSettings.DeviceDescription.ToUpperInvariant();
                    HardwareRaisedEventArgs hardwarePluggedIn = null;

                    if (portUpper.Contains(@"COM"))
                    {
                        string driverName = ManualConnectionSettings.DriverPrefix;
                        switch (driverName)
                        {
                            case "CMNSIP32":
                                {
                                    hardwarePluggedIn = new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, "RoadRelay 5");
                                    break;
                                }
                            default:
                                {
                                    hardwarePluggedIn = new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, ManualConnectionSettings.DriverName);
                                    break;
                                }
                        }

                        // Exceptions from activation, reads or event handlers inside this block
                        // are swallowed, so a failing relay shows up only as a missing event.
                        try
                        {
                            // An id below 0 or above 125 is treated as no active client, so the
                            // relay is activated first. For example -1 leads to activation, while
                            // 3 goes straight to reading.
                            if (RoadRelayClientId < 0 || RoadRelayClientId > 125)
                            {
                                // While this event is reset, IsRRReadDataInProgress setters wait;
                                // the finally sets it again.
                                m_RRReadIsInProgresEvent.Reset();

                                if (isJ1587 == true)
                                {
                                    ActivateRoadRelay1587((byte)(ManualConnectionSettings.ChannelId), ManualConnectionSettings.DriverPrefix);
                                    
                                }
                                else
                                {
                                    ActivateRoadRelay1939((byte)ManualConnectionSettings.ChannelId, (ManualConnectionSettings.DriverPrefix));
                                
                                }
                                
                                // After activation the stored id is tested; a non-negative value
                                // means the native call produced a client, so the adapter is
                                // reported detected.
                                if ((RoadRelayClientId >= 0))
                                {
                                    //if first r5 call successed do not call continuously
                                    OnDatalinkAdapterDetected(this, hardwarePluggedIn);
                                    isConnected = true;
                                }
                                     
                                else
                                {
                                    isConnected = false;
                                }
                                     
                            }
                            else
                            {
                                // Up to three reads, stopping at the first one that returns a
                                // known tag.
                                for (int RRreadSendIndex = 0; RRreadSendIndex < 3; RRreadSendIndex++)
                                {
                                    // USB event handling has claimed the relay, so this run pauses
                                    // two seconds and leaves without reading; the finally still
                                    // releases the event and flag.
                                    if (m_IsRRReadDataInProgress)
                                    {
                                        Thread.Sleep(2000);
                                        return;
                                    }
                                    if (isJ1587 == true)
                                    {
                                        // Reads two bytes at offset 0 into ntType.
                                        NativeMethods.ReadRoadRelay1587Data((byte)RoadRelayClientId, (short)(00), (short)(00), (2), ntType);
                                        VerifyIpclIntegrity();

                                    }
                                    else
                                    {
                                        NativeMethods.ReadRoadRelay1939Data((byte)RoadRelayClientId, (short)(00), (short)(00), (2), ntType);
                                        VerifyIpclIntegrity();
                                    }
                                    // The tag is decoded as ASCII; text R5 or R4 counts as
                                    // connected, anything else, two zero bytes included, does not.
                                    string ntTypeRead = Encoding.ASCII.GetString(ntType);

                                    if (ntTypeRead == "R5" || ntTypeRead == "R4")
                                    {
                                        isConnected = true;
                                    }
                                    else
                                    {
                                        isConnected = false;
                                    }

                                    // Zeroed so the next try cannot reuse a stale tag.
                                    ntType[0] = 0;
                                    ntType[1] = 0;
                                    if (isConnected == true)
                                    {
                                        break;
                                    }

                                }
                            }
                            if (isConnected == true)
                            {
                                if (previousStatus == false && OnActiveDatalinkDetected != null)
                                {
                                    OnActiveDatalinkDetected(this, new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, ConnectedDeviceType.RoadRelay));
                                }
                                    
                            }
                            else  // if r5 is not connected remove all the connections
                            {
                                if (previousStatus == true && OnActiveDatalinkRemoved != null)
                                {
                                    // A held client is deactivated through the protocol chosen
                                    // above before removal is reported.
                                    if (RoadRelayClientId != -1)
                                    {
                                        if (isJ1587 == true)
                                        {
                                            DeActivateRoadRelay1587(RoadRelayClientId);
                                        }
                                        else
                                        {
                                             DeActivateRoadRelay1939(RoadRelayClientId);
                                        }
                                       
                                    }
                                    OnActiveDatalinkRemoved(this, new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, ConnectedDeviceType.RoadRelay));
                                }
                            }
                            previousStatus = isConnected;

                        }
                        catch
                        {

                        }
                        

                    }
                }
                Thread.Sleep(1000);
            }
            finally
            {
                // Runs on every exit, early returns included, and releases any
                // IsRRReadDataInProgress setter that waited for this read.
                m_RRReadIsInProgresEvent.Set();
                m_ComportRRPollingisRunning = false;
            }
        }
        /// <summary>
        /// Only clears the hardware poller flag and creates the per-handle datalink maps; the
        /// poller itself is started by SelectedDeviceChanged.
        /// </summary>
        private void EstablishHardwareMonitor()
        {
            m_HardwareThreadRunning = false;
             m_DatalinkActiveDictionary = new Dictionary<int, bool>();

                    m_DatalinkRRDictionary = new Dictionary<int, bool>();
        }

        /// <summary>
        /// Reset when PollingHardwareCallback starts and set when its loop ends;
        /// WaitTillHardwareStatusStops waits on it.
        /// </summary>
        private ManualResetEvent m_HardwareStatusStopped = new ManualResetEvent(false);

        /// <summary>
        /// Background loop started by SelectedDeviceChanged. Every two seconds it checks the
        /// datalink of each detected device, or, with auto-connect on and nothing detected in ECM
        /// mode, runs discovery again by the kind of manual device.
        /// </summary>
        private void PollingHardwareCallback(Object threadContext)
        {
            // Recreated only if the field was cleared, and created set, so road-relay readers do
            // not wait on it.
            if (m_RRReadIsInProgresEvent == null)
            {
                m_RRReadIsInProgresEvent = new ManualResetEvent(true);
            }

            // Reset before the wait so WaitTillHardwareStatusStops cannot see a signal left by an
            // earlier loop.
            m_HardwareStatusStopped.Reset();
            m_InstalledDevicesEvent.WaitOne();
            while (m_HardwareThreadRunning)
            {
                if (!Instance.DemoMode)
                {
                    if (m_DetectedDevices.Count > 0)
                    {
                        // Works on a snapshot, because the handlers below can remove entries from
                        // m_DetectedDevices during the loop. The snapshot is taken under the lock
                        // that AddDetectedDevices adds under, as the COM poller can add meanwhile.
                        List<KeyValuePair<int, InstalledDeviceInformation>> eachItem;
                        lock (m_Sync)
                        {
                            eachItem = m_DetectedDevices.ToList();
                        }
                        foreach (KeyValuePair<int, InstalledDeviceInformation> pair in eachItem)
                        {
                            try
                            {
                                // In road-relay mode, entries whose description lacks "RoadRelay"
                                // are checked through the relay tag read; the others, and every
                                // entry in ECM mode, use the RP1210 hardware status.
                                if (Instance.DeviceConnectionSetting == ConnectedDeviceType.RoadRelay)
                                {
                                    if (!pair.Value.DeviceDescription.Contains("RoadRelay"))
                                    {
                                        HardwareStatusForRoadRelay(pair);

                                        // The road-relay check removes the manual device's entries
                                        // on a lost link, so the snapshot is abandoned once the
                                        // map is empty.
                                        if (m_DetectedDevices.Count == 0)//To Break out from the foreach
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        HardwareStatusForECM(pair);
                                    }
                                }
                                else
                                {
                                    HardwareStatusForECM(pair);
                                }

                            }
                            catch
                            {
                                //Do Nothing
                            }
                        }
                    }
                    // From connected to disconnected Scenario where the device should automatically detect when it is connected to the vehicle.
                    else if (IsAutoConnectEnabled && m_DetectedDevices.Count == 0 && Instance.DeviceConnectionSetting == ConnectedDeviceType.ECM)
                    {
                        // The manual description picks the transport: COM queues the COM poller,
                        // USB scans plug-and-play names now, anything else queues the Wi-Fi
                        // poller.
                        if (ManualConnectionSettings.DeviceDescription.Contains("COM"))
                        {
                            DiscoverComDevices();
                        }
                        else if (ManualConnectionSettings.DeviceDescription.Contains("USB"))
                        {
                            DiscoverUsbDevices();
                        }
                        else
                        {
                            DiscoverWifiDevice();
                        }
                    }
                }
                // Two seconds between passes; clearing m_HardwareThreadRunning ends the loop after
                // the current pass and this sleep.
                Thread.Sleep(2000);
            }

            // Tells WaitTillHardwareStatusStops that the loop has ended.
            m_HardwareStatusStopped.Set();
        }

        /// <summary>
        /// Reads the hardware status of one client handle, which is the key of kvp, and raises
        /// active or removed datalink events when the shared status changes.
        /// </summary>
        private void HardwareStatusForECM(KeyValuePair<int, InstalledDeviceInformation> kvp)
        {
            byte[] hardwareStatus = new byte[32];
            bool retryHWStatus = false;

            // A handle seen for the first time starts as active in the per-handle map.
            if (!m_DatalinkActiveDictionary.ContainsKey(kvp.Key))
            {
                m_DatalinkActiveDictionary.Add(kvp.Key, true);
            }

            // True only when the native status call returns 0; the 32-byte buffer receives the
            // status bytes.
            retryHWStatus = GetHardwareStatus((short)kvp.Key, hardwareStatus);

            // Up to three re-reads one second apart. For example, if bytes 2 and 4 both stay below
            // 2, the loop sleeps three times, adding about three seconds to this pass.
            for (int hardwareStatusCounter = 0; hardwareStatusCounter < 3;
                hardwareStatusCounter++) //To wait until J1939 or J1708 is turned On
            {
                // A value of 2 or more in byte 2 or byte 4 ends the wait early.
                if ((hardwareStatus[2] >= 2) || (hardwareStatus[4] >= 2)) //To wait until J1939 or J1708 is turned On
                {
                    break;
                }
                else
                {
                    Thread.Sleep(1000);
                    retryHWStatus = GetHardwareStatus((short)kvp.Key, hardwareStatus);
                }
            }


            #region Current Approach
            // Only a successful status call updates the stored result; a failed call leaves
            // m_DatalinkStatus as it was.
            if (retryHWStatus)
            {
                if ((hardwareStatus[2] >= 2) || (hardwareStatus[4] >= 2)) //To match application requirement
                {
                    m_DatalinkStatus = true;
                }
                else
                {
                    m_DatalinkStatus = false;
                }

                m_DatalinkActiveDictionary[kvp.Key] = m_DatalinkStatus;

            }
            // Events fire only on changes of m_PreviousDatalinkStatus, so a steady link raises
            // nothing on later passes.
            if (retryHWStatus)
            {
                if (m_DatalinkStatus)
                {
                    if (m_PreviousDatalinkStatus == false && OnActiveDatalinkDetected != null)
                    {
                        OnActiveDatalinkDetected(this,
                            new HardwareRaisedEventArgs(kvp.Value.DriverPrefix, kvp.Value.DeviceDescription,
                                ConnectedDeviceType.ECM));
                        m_PreviousDatalinkStatus = true;
                    }
                }
                else
                {
                    if (m_PreviousDatalinkStatus == true && OnActiveDatalinkRemoved != null)
                    {
                        OnActiveDatalinkRemoved(this,
                            new HardwareRaisedEventArgs(kvp.Value.DriverPrefix, kvp.Value.DeviceDescription,
                                ConnectedDeviceType.ECM));
                        m_PreviousDatalinkStatus = false;
                    }
                }
            }
            else
            {
                // A failed status call counts as a lost link and raises removal if the link was
                // last seen active.
                if (m_PreviousDatalinkStatus == true && OnActiveDatalinkRemoved != null)
                {
                    OnActiveDatalinkRemoved(this,
                        new HardwareRaisedEventArgs(kvp.Value.DriverPrefix, kvp.Value.DeviceDescription,
                            ConnectedDeviceType.ECM));
                    m_PreviousDatalinkStatus = false;
                }
            }

            hardwareStatus[2] = 0;
            hardwareStatus[4] = 0;
            #endregion
        }

        /// <summary>
        /// Checks the road-relay datalink through the native connection queries and a two-byte tag
        /// read, then raises active or removed datalink events when the result changes.
        /// </summary>
        private void HardwareStatusForRoadRelay(KeyValuePair<int, InstalledDeviceInformation> kvp)
        {
            byte[] ntType = new byte[2];

            // USB event handling holds the relay, so this pass waits two seconds and returns
            // without changing any status.
            if (m_IsRRReadDataInProgress)
            {
                Thread.Sleep(2000);
                return;
            }

            // Zeroed first, so a path that reads nothing leaves a tag matching neither R5 nor R4.
            ntType[0] = 0;
            ntType[1] = 0;

            try
            {
                // Reset for the read; it is set again only at the end of this method.
                m_RRReadIsInProgresEvent.Reset();
                if (NativeMethods.IsRoadrelayConnected())
                {
                    VerifyIpclIntegrity();
                    // When the J1578 query answers true, no tag is read in this branch.
                    if (NativeMethods.IsRoadrelayJ1578Connected())
                    {
                        VerifyIpclIntegrity();
                    }
                    else
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            // Reads only while a client id is held; up to three tries, stopping
                            // once the first byte is non-zero.
                            if (m_RoadRelayClientId >= 0)
                            {
                                NativeMethods.ReadRoadRelay1939Data((byte)m_RoadRelayClientId, (short)(00), (short)(00),
                                    (2), ntType);
                                VerifyIpclIntegrity();
                                
                            }

                            if (ntType[0] != 0)
                            {
                                break;
                            }
                        }
                    }
                }

                string ntTypeRead = Encoding.ASCII.GetString(ntType);

                if (ntTypeRead == "R5" || ntTypeRead == "R4")
                {
                    m_DatalinRRStatus = true;
                }
                else
                {
                    m_DatalinRRStatus = false;
                }
            }
            catch
            {
            }

            // On a false-to-true change the active event is raised; on true-to-false the manual
            // device's detected entries are removed first and removal is raised after.
            if (m_DatalinRRStatus)
            {
                if (m_PreviousRRDatalinkStatus == false && OnActiveDatalinkDetected != null)
                {
                    OnActiveDatalinkDetected(this,
                        new HardwareRaisedEventArgs(kvp.Value.DriverPrefix, kvp.Value.DeviceDescription,
                            ConnectedDeviceType.RoadRelay));
                }
            }
            else
            {
                if (m_PreviousRRDatalinkStatus == true && OnActiveDatalinkRemoved != null)
                {
                    RemoveDetectedDevices(ManualConnectionSettings.DriverPrefix,
                        ManualConnectionSettings.DeviceDescription);
                    OnActiveDatalinkRemoved(this, new HardwareRaisedEventArgs(kvp.Value.DriverPrefix,
                        kvp.Value.DeviceDescription, ConnectedDeviceType.RoadRelay));
                }
            }

            // Stored last, so the next call compares against this result.
            m_PreviousRRDatalinkStatus = m_DatalinRRStatus;
            m_RRReadIsInProgresEvent.Set();
        }
        /// <summary>
        /// Sets up WMI event watchers for USB devices arriving and leaving, and builds the table of
        /// known adapters keyed by driver prefix. Any failure is logged and rethrown, which fails
        /// the constructor.
        /// </summary>
        private void EstablishUsbMonitor()
        {
            try
            {

            // WMI namespace root\CIMV2, with privileges enabled for the event queries.
            ManagementScope scope = new ManagementScope(@"root\CIMV2");
            scope.Options.EnablePrivileges = true;

            WqlEventQuery wqlEventQuery = new WqlEventQuery();
            wqlEventQuery.EventClassName = "__InstanceCreationEvent";
                // A ten-second WITHIN interval makes WMI poll for instance changes, so arrivals
                // and removals can be reported up to ten seconds late.
                wqlEventQuery.WithinInterval = new TimeSpan(0, 0, 10);                

            try
            {
                // First choice is the USB controller-device association class; if creating or
                // starting that watcher fails, the query falls back to Win32_USBHub.
                wqlEventQuery.Condition = @"TargetInstance ISA 'Win32_USBControllerDevice' ";
                
                m_EventCreationWatcher = new ManagementEventWatcher(scope, wqlEventQuery);
                m_EventCreationWatcher.EventArrived += new EventArrivedEventHandler(UsbCreationEventArrived);
                m_EventCreationWatcher.Start();
            }
                catch(Exception ex)
            {
                    Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, ex, "Error in EstablishUsbMonitor() - ManagementEventWatcher-Win32_USBControllerDevice or m_EventCreationWatcher.Start()");
                try
                {
                    wqlEventQuery.Condition = @"TargetInstance ISA 'Win32_USBHub' ";
                    m_EventCreationWatcher = new ManagementEventWatcher(scope, wqlEventQuery);
                    m_EventCreationWatcher.EventArrived += new EventArrivedEventHandler(UsbCreationEventArrived);
                    m_EventCreationWatcher.Start();
                }
                    catch(Exception exc)
                {
                        Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, exc, "Error in EstablishUsbMonitor() - ManagementEventWatcher-Win32_USBHub or m_EventCreationWatcher.Start()");
                        // Both conditions failed, so the error goes up to the constructor.
                        throw;
                }
                }
                // The deletion watcher reuses the same query object, so it watches whichever class
                // the creation watcher ended up with.
                wqlEventQuery.EventClassName = "__InstanceDeletionEvent";
            m_EventDeletionWatcher = new ManagementEventWatcher(scope, wqlEventQuery);
            m_EventDeletionWatcher.EventArrived += new EventArrivedEventHandler(UsbDeletionEventArrived);
            m_EventDeletionWatcher.Start();

            // Each value carries prefix, port text and display name, and is raised as-is in
            // detected and removed events.
            m_KnownHardwareConfigurations = new Dictionary<string, HardwareRaisedEventArgs>();
                m_KnownHardwareConfigurations.Add("CMNSI632",
                    new HardwareRaisedEventArgs("CMNSI632", "INLINE6,USB", "INLINE 6"));
                m_KnownHardwareConfigurations.Add("CMNS32",
                    new HardwareRaisedEventArgs("CMNS32", "INLINE5, USB", "INLINE 5"));
                m_KnownHardwareConfigurations.Add("NXULNK32",
                    new HardwareRaisedEventArgs("NXULNK32", "USB-Link", "NEXIQ"));
                m_KnownHardwareConfigurations.Add("NORCAN32",
                    new HardwareRaisedEventArgs("NORCAN32", "DLA+, USB", "JPRO DLA+"));
                m_KnownHardwareConfigurations.Add("NORWIR32",
                    new HardwareRaisedEventArgs("NORWIR32", "DLA+Wireless, USB", "JPro DLA+ Wireless"));
                m_KnownHardwareConfigurations.Add("NORPLC32",
                    new HardwareRaisedEventArgs("NORPLC32", "DLA+PLC, USB", "DLA+PLC"));
                m_KnownHardwareConfigurations.Add("DGDPA5MA",
                    new HardwareRaisedEventArgs("DGDPA5MA", "DG DPA 5 Dual-CAN (MA) USB,USB",
                        "Dearborn Group DPA 5"));
                m_KnownHardwareConfigurations.Add("GES32",
                    new HardwareRaisedEventArgs("GES32", "Vehicle Network Bridge,USB-CAN1",
                        "Grandview Engineering Solutions"));
                m_KnownHardwareConfigurations.Add("CIL7R32",
                    new HardwareRaisedEventArgs("CIL7R32",
                        "INLINE7, USB",
                        "Torlalor Inc. INLINE7"));


            }
            catch (Exception ex)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, ex, "Error in EstablishUsbMonitor()");
                throw;
            }
        }
        /// <summary>
        /// WMI callback for a USB arrival; handles it as connected unless demo mode is on.
        /// </summary>
        private void UsbCreationEventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                // The flag is set before handling, which waits for any road-relay status read to
                // finish. It is cleared afterwards, also when the handler throws.
                IsRRReadDataInProgress = true;
                bool connected = true;
                if (!Instance.DemoMode)
                {
                    UsbEventHandler(e, connected);
                }
                IsRRReadDataInProgress = false;
            }
            catch (Exception ex)
            {
                IsRRReadDataInProgress = false;
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, ex, "Failed in UsbCreationEventArrived(object sender, EventArrivedEventArgs e)");
                throw;
            }

       }

        /// <summary>
        /// WMI callback for a USB removal; unlike arrival it runs in demo mode too, and always
        /// passes false.
        /// </summary>
        private void UsbDeletionEventArrived(object sender, EventArrivedEventArgs e)
        {
             // The setter waits for any road-relay read to end, and the finally clears the flag on
             // every exit.
             IsRRReadDataInProgress = true;
            try
            {
                UsbEventHandler(e, false);
            }
            finally
            {
                IsRRReadDataInProgress = false;
            }
        }

        /// <summary>
        /// Walks the WMI event's embedded object, takes a device id from each quoted property
        /// value, reads that device's description from the registry, and passes it on with the
        /// connected state chosen below.
        /// </summary>
        private void UsbEventHandler(EventArrivedEventArgs e, bool isConnected)
        {
            try
            {
                foreach (PropertyData pd in e.NewEvent.Properties)
                {
                    bool status = isConnected;
                    ManagementBaseObject MO = null;

                    // Only properties holding an embedded object, such as the target instance, are
                    // searched.
                    if ((MO = pd.Value as ManagementBaseObject) != null)
                    {
                        foreach (PropertyData p in MO.Properties)
                        {
                            status = isConnected;
                            if (p.Value != null)
                            {
                                string computerName = p.Value.ToString();

                                // Takes the text after the first double quote and drops the last
                                // character. For example X="AB" has length 6 and index 3, so the
                                // length taken is 6 - 3 - 1 = 2, giving AB; values without a quote
                                // are skipped.
                                int index = computerName.IndexOf('"') + 1;
                                if (index > 0)
                                {
                                    computerName = computerName.Substring(index, computerName.Length - index - 1);

                                    RegistryKey regLocalMachine = Registry.LocalMachine;
                                    // The id is used as a path under
                                    // HKLM\System\ControlSet001\Enum; that key's DeviceDesc value
                                    // is the name matched later.
                                    RegistryKey subKeyForUsbID =
                                        regLocalMachine.OpenSubKey(@"System\ControlSet001\Enum\" + computerName);
                                    // In ECM mode an arrival counts as connected when the manual
                                    // device is not on COM. For a COM manual device, and on any
                                    // other path, it counts only when the description contains
                                    // "USB Sync" and the event is an arrival, so a removal is
                                    // always passed as false.
                                    if (status && (ConnectionManager.Instance.DeviceConnectionSetting == ConnectedDeviceType.ECM))
                                    {
                                        InstalledDeviceInformation device = ManualConnectionSettings;
                                        if (!device.DeviceDescription.Contains(@"COM"))
                                        {
                                            status = true;
                                        }
                                        else
                                        {
                                            if (subKeyForUsbID.GetValue("DeviceDesc").ToString().Contains("USB Sync") &
                                                status)
                                            {
                                                status = true;
                                            }
                                            else
                                            {
                                                status = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (subKeyForUsbID.GetValue("DeviceDesc").ToString().Contains("USB Sync") &
                                            status)
                                        {
                                            status = true;
                                        }
                                        else
                                        {
                                            status = false;
                                        }
                                    }
                                    // Runs for every quoted property, so one event can reach
                                    // UsbCallbackHandler more than once.
                                    UsbCallbackHandler(subKeyForUsbID.GetValue("DeviceDesc").ToString(), status);
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, ex, "Failed in UsbEventHandler(EventArrivedEventArgs e, bool isConnected)");
                throw;
            }
        }

        /// <summary>
        /// Maps a device name to a known adapter by substring, then adds and reports it on connect
        /// or removes and reports it on disconnect. A name matching none of the substrings does
        /// nothing.
        /// </summary>
        private void UsbCallbackHandler(string device, bool isConnected)
        {
            try
            {
                // Waits for any road-relay read to finish before touching the detected devices.
                IsRRReadDataInProgress = true;
                HardwareRaisedEventArgs hardwarePluggedIn = null;

                // The order of these checks matters. "TORLALOR RoadRelay5" and "TORLALOR Inline 6"
                // must be tested before the plain "TORLALOR" fallback, and "DLA+PLC" before the
                // other DLA+ names, or the broader match wins.
                if (device.Contains("TORLALOR RoadRelay5"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("CMNSIP32", out hardwarePluggedIn);
                }
                else if (device.Contains("TORLALOR Inline 6"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("CMNSI632", out hardwarePluggedIn);
                }
                else if (device.Contains("TORLALOR"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("CMNS32", out hardwarePluggedIn);
                }
                else if (device.Contains("USB-Link"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("NXULNK32", out hardwarePluggedIn);
                }
                else if (device.Contains("DLA+PLC"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("NORPLC32", out hardwarePluggedIn);
                }
                else if (device.Contains("JPRO DLA+ W"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("NORWIR32", out hardwarePluggedIn);
                }
                else if (device.Contains("JPRO DLA+ A"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("NORCAN32", out hardwarePluggedIn);
                }
                else if (device.Contains("Dearborn"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("DGDPA5MA", out hardwarePluggedIn);
                }
                else if (device.Contains("Grandview"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("GES32", out hardwarePluggedIn);
                }
                else if (device.Contains("INLINE7"))
                {
                    m_KnownHardwareConfigurations.TryGetValue("CIL7R32", out hardwarePluggedIn);
                }

                if (hardwarePluggedIn != null)
                {
                    // Arrivals are handled only with a detected listener attached and auto-connect
                    // on.
                    if (isConnected && (OnDatalinkAdapterDetected != null) && (m_IsAutoConnectEnabled == true))
                    {
                        // If the manual device is already detected, detection is reported again
                        // without opening anything.
                        if (m_DetectedDevices.ContainsValue(m_ManualConnectionSettings))
                        {
                            OnDatalinkAdapterDetected(this, hardwarePluggedIn);
                        }
                        else
                        {
                            // In ECM mode the add opens a connection only when this adapter's
                            // prefix equals the manual device's prefix; another adapter returns
                            // false and nothing is raised.
                            if (AddDetectedDevices(hardwarePluggedIn.DriverPrefix, hardwarePluggedIn.Port))
                            {
                                OnDatalinkAdapterDetected(this, hardwarePluggedIn);
                            }
                        }
                    }
                    else if (!isConnected && OnDatalinkAdapterRemoved != null)
                    {
                        // A disconnected RoadRelay 5 is removed from the hardware section too.
                        if (device.Contains("TORLALOR RoadRelay5"))
                        {
                            // Dropping the id makes a later activation start a new client instead
                            // of reusing the old one.
                            m_RoadRelayClientId = -1;
                        }

                        // Closes the detected handles of this prefix and port; removal is reported
                        // only if something was closed.
                        if (RemoveDetectedDevices(hardwarePluggedIn.DriverPrefix, hardwarePluggedIn.Port))
                        {
                            OnDatalinkAdapterRemoved(this, hardwarePluggedIn);
                        }
                    }
                }
                IsRRReadDataInProgress = false;
            }
            catch (Exception e)
            {
                IsRRReadDataInProgress = false;
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in UsbCallbackHandler(string device, bool isConnected)");
                throw;
            }
        }

        private void EstablishWifiMonitor()
        {

        }

        /// <summary>
        /// Queued by DiscoverWifiDevice. Tries to add the manual device when its description names
        /// WIRELESS or WIFI, then reports it detected or, after a failed add, removed.
        /// </summary>
        private void PollingWifiCallback(Object threadContext)
        {
            m_InstalledDevicesEvent.WaitOne();

            if (m_WifiPollingisRunning)
            {
                return;
            }

            m_WifiPollingisRunning = true;
            try
            {
                if (Instance.DemoMode)
                {
                    return;
                }

                if (string.IsNullOrEmpty(ManualConnectionSettings.DeviceDescription) == false)
                {
                    string portUpper = ManualConnectionSettings.DeviceDescription.ToUpperInvariant();
                    HardwareRaisedEventArgs hardwarePluggedIn = null;

                    
                        // Display arguments come from the manual settings and are built before the
                        // transport check.
                        hardwarePluggedIn = GetHardwareArguments(ManualConnectionSettings.DriverPrefix);                    

                    if (portUpper.ToUpper().Contains(@"WIRELESS") || portUpper.ToUpper().Contains(@"WIFI"))
                    {
                       

                        bool connectionEstablishedWithClientId;

                        try
                        {

                            connectionEstablishedWithClientId = AddDetectedDevices(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription);
                        }
                        catch
                        {
                            connectionEstablishedWithClientId = false;
                            if (RemoveDetectedDevices(ManualConnectionSettings.DriverPrefix, portUpper))
                            {
                                OnDatalinkAdapterRemoved(this, hardwarePluggedIn);
                            }
                        }

                        if (connectionEstablishedWithClientId == true && hardwarePluggedIn != null)
                        {
                            OnDatalinkAdapterDetected(this, hardwarePluggedIn);
                        }
                    }
                }
                // Same one-second hold on the running flag as the COM poller, turning away runs
                // queued during it.
                Thread.Sleep(1000);
            }
            finally
            {
                m_WifiPollingisRunning = false;
            }
        }

        #endregion Private Methods
        #region Public Properties
        /// <summary>
        /// Holds object instance to this class.
        /// </summary>
        public static ConnectionManager Instance
        {
            get
            {
                // Double-checked creation under a named-less Mutex.
                if (uniqueInstance == null)
                {
                    // WaitOne with no timeout blocks until the mutex is free; the second null test
                    // stops a thread that waited from creating another instance.
                    if (instanceMutex.WaitOne())
                    {
                        if (uniqueInstance == null)
                        {
                            uniqueInstance = new ConnectionManager();
                        }
                        instanceMutex.ReleaseMutex();
                    }
                }

                // The field is volatile, so a thread that skips the lock reads the fully assigned
                // reference.
                return uniqueInstance;
            }
        }
        /// <summary>
        /// -1 means no road-relay client is active.
        /// </summary>
        public sbyte RoadRelayClientId
        {
            get
            {
                return m_RoadRelayClientId;
            }
        }
        /// <summary>
        /// Gets the resources.
        /// </summary>
        public ResourceManager ResourceFile
        {
            // Created on first use from the ExceptionText resources in this assembly; Dispose
            // releases it.
            get
            {
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.Common.Connections.Resources.ExceptionText", System.Reflection.Assembly.GetExecutingAssembly());
                }

                return m_ResourceManager;
            }
        }

        public ReadOnlyCollection<InstalledDeviceInformation> InstalledDevices
        {
            get
            {
                // Blocks until the background load has finished.
                m_InstalledDevicesEvent.WaitOne();

                if (m_InstalledDevices != null)
                {
                    // Need to make it read only or adding/removing an item from the list will unwantedly change some behavior.
                    return (new ReadOnlyCollection<InstalledDeviceInformation>(m_InstalledDevices));
                }

                // Null when the native installed list could not be read.
                return null;
            }
        }

        public ConnectedDeviceType DeviceConnectionSetting
        {
            get { return m_DeviceConnectionSetting; }
            set { m_DeviceConnectionSetting = value; }
        }

        public ReadOnlyCollection<InstalledDeviceInformation> AvailableDevices
        {
            get
            {
                m_InstalledDevicesEvent.WaitOne();
                // The wrapper is a view over the same list, not a copy, so a later clear and
                // refill in LoadAvailableHardware shows through it.
                if (m_AvailableDevices != null)
                {
                    // Need to make it read only or adding/removing an item from the list will unwantedly change some behavior.
                    return (new ReadOnlyCollection<InstalledDeviceInformation>(m_AvailableDevices));
                }

                return null;
            }
        }

        public ReadOnlyCollection<InstalledDeviceInformation> DetectedDevices
        {
            get
            {
                // Demo mode returns one fixed INLINE 5 USB entry on channel 90 at once, without
                // waiting for the load.
                if (DemoMode)
                {
                    InstalledDeviceInformation demoDevice = new InstalledDeviceInformation()
                    {
                        ChannelId = 90,
                        DeviceName = "INLINE 5 USB",
                        DriverName = "CMNS32",
                        DriverPrefix = "CMNS32",

                    };

                    return (new ReadOnlyCollection<InstalledDeviceInformation>(new List<InstalledDeviceInformation> { demoDevice }));
                }

                m_InstalledDevicesEvent.WaitOne();
                if (m_DetectedDevices != null)
                {
                    // The values are copied into a new list, so later adds and removals do not
                    // show through.
                    return (new ReadOnlyCollection<InstalledDeviceInformation>(new List<InstalledDeviceInformation>(m_DetectedDevices.Values)));
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is auto connect enabled.
        /// </summary>
        /// <value>true if this instance is auto connect enabled; otherwise, false.</value>
        public bool IsAutoConnectEnabled
        {
            get { return m_IsAutoConnectEnabled; }
            set { m_IsAutoConnectEnabled = value; }
        }

        /// <summary>
        /// Gets the manual connection settings.
        /// </summary>
        /// <value>The manual connection settings.</value>
        public InstalledDeviceInformation ManualConnectionSettings
        {
            get
            {
                return m_ManualConnectionSettings;
            }
            // Stores the installed entry equal to value by description and driver name, not value
            // itself. If no installed entry matches, the previous setting stays. Reading
            // InstalledDevices here blocks until the load ends.
            set
            {
                if ((InstalledDevices != null) && (InstalledDevices.Count > 0))
                {
                    foreach (var device in InstalledDevices)
                    {
                        if (device.DeviceDescription == value.DeviceDescription && device.DriverName == value.DriverName)
                        {
                            m_ManualConnectionSettings = device;
                            return;
                        }
                    }
                }
            }
        }

        public LightBox LightBox
        {
            get
            {
                return m_LightBox;
            }
        }

        public bool DemoMode
        {
            get
            {
                return m_DemoMode;
            }
            set
            {
                // Turning demo mode on also drops detected devices. Because the flag is already
                // true, RemoveAllDetectedDevices takes its demo branch, raising the fixed INLINE5
                // removal event and returning.
                if (!m_DemoMode &&
                    value == true)
                {
                    //Set the value early on so the working thread will see it.
                    m_DemoMode = value;
                    RemoveAllDetectedDevices();
                    return;
                }

                m_DemoMode = value;
            }
        }

        public bool IsRRReadDataInProgress
        {
            get
            {
                return m_IsRRReadDataInProgress;
            }

            // Both setting and clearing wait until no road-relay read holds the event reset, so
            // the USB handlers and the relay readers take turns.
            set
            {
                m_IsRRReadDataInProgress = value;
                m_RRReadIsInProgresEvent.WaitOne();
            }
        }

        public string ProtocolSettings
        {
            get
            {
                return m_ProtocolSettings;
            }
            set
            {
                m_ProtocolSettings = value;
            }
        }

        /// <summary>
        /// Process-wide flag read and set by VerifyIpclIntegrity; once true, the file check is
        /// skipped.
        /// </summary>
        public static Boolean IPCLBTIVvalidated { get { return m_IPCLBTIVvalidated; } set { m_IPCLBTIVvalidated = value; } }
        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionManager"/> class.
        /// </summary>
        private ConnectionManager()
        {
            try
            {
                // The lists and events exist before the monitors start and before the load is
                // queued, and the road-relay event is set so the first IsRRReadDataInProgress set
                // does not block.
                m_AvailableDevices = new List<InstalledDeviceInformation>();
                m_DetectedDevices = new Dictionary<int, InstalledDeviceInformation>();
                m_InstalledDevicesEvent = new ManualResetEvent(false);
                m_InitializationCompleteEvent = new ManualResetEvent(false);
                m_RRReadIsInProgresEvent.Set();
                m_LightBox = new LightBox();
                // A failure here is rethrown, so no instance is created.
                EstablishUsbMonitor();
                EstablishComMonitor();
                EstablishWifiMonitor();
                EstablishHardwareMonitor();

                // The load runs on the thread pool, so the constructor returns before the lists
                // exist; readers wait on m_InstalledDevicesEvent.
                ThreadPool.QueueUserWorkItem(new WaitCallback(LoadAvailableHardwareCallback), null);
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in ConnectionManager() Constructor");
                throw;
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ConnectionManager"/> class.
        /// </summary>
        ~ConnectionManager()
        {
            // From the finalizer only the resource release and poller stop are skipped; watchers,
            // events, LightBox, detected devices and the native shutdown are still handled.
            Dispose(false);
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Loads the available hardware callback.
        /// </summary>
        /// <param name="threadContext">Thread context - not used by this method.</param>
        /// <exception cref="Exception">General Catch Exception</exception>
        private void LoadAvailableHardwareCallback(object threadContext)
        {
            try
            {
                if (m_InstalledDevicesEvent == null)
                {
                    m_InstalledDevicesEvent = new ManualResetEvent(false);
                }
                else
                {
                    // Reset so readers block during a reload.
                    m_InstalledDevicesEvent.Reset();
                }
                // Installed entries must exist before the available list can be derived from them.
                // If either step throws, m_InstalledDevicesEvent stays unset and
                // m_InitializationCompleteEvent is not set.
                LoadInstalledDevices();
                LoadAvailableHardware();
                m_InitializationCompleteEvent.Set();
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Error in LoadAvailableHardwareCallback()");
                throw;
            }
        }
        

        /// <summary>
        /// Loads the installed devices.
        /// </summary>
        /// <exception cref="Exception">General Catch Exception</exception>
        private void LoadInstalledDevices()
        {
            try
            {
                IntPtr pointer;
                long currentOffset;
                InstalledDeviceInformation devices;

                // Returns the entry count and an allocated array through pointer; a negative count
                // means failure.
                sbyte iSize = NativeMethods.RetrieveInstalledDevices(out pointer);

                if (iSize < 0)
                {
                    // On failure the native error type and description are logged and
                    // m_InstalledDevices stays null, which makes LoadAvailableHardware raise
                    // OnDriverDetectionFailed.
                    var errorInformation = new IpclErrorInformation();
                    NativeMethods.GetLastErrorInformation(ref errorInformation);
                    var error = "Error Code: " + errorInformation.ErrorType + "\r\n" + errorInformation.ErrorDescription;
                    Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error,
                        "ConnectionManager: LoadInstalledDevice caught excepion: " + error);
                }
                else
                {
                    // A count of zero gives an empty list, which LoadAvailableHardware also treats
                    // as no drivers.
                    m_InstalledDevices = new List<InstalledDeviceInformation>(iSize);

                    // Walks the native array returned by RetrieveInstalledDevices in fixed steps
                    // of 786 bytes per entry. For example, entry 2 is read at the base address
                    // plus 1572. The stride must match the native size of
                    // InstalledDeviceInformation, or every entry after the first is read from the
                    // wrong place.
                    currentOffset = pointer.ToInt64();
                    IntPtr pNext = new System.IntPtr(currentOffset);
                    for (int count = 0; count < iSize; count++)
                    {
                        devices = (InstalledDeviceInformation)Marshal.PtrToStructure(pNext, typeof(InstalledDeviceInformation));
                        m_InstalledDevices.Add(devices);
                        currentOffset = currentOffset + 786;
                        pNext = new System.IntPtr(currentOffset);
                    }
                    // The native array is released with the COM task allocator, after every entry
                    // has been copied into managed structures.
                    Marshal.FreeCoTaskMem(pointer);
                }
            }
            catch (Exception ex)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, ex, "Error in LoadInstalledDevices()");
                throw;
            }
            // Runs after both the success path and the logged error path.
            VerifyIpclIntegrity();
        }

        /// <summary>
        /// Loads the available hardware.
        /// </summary>
        /// <exception cref="Exception">General Catch Exception</exception>
        private void LoadAvailableHardware()
        {
            try
            {
                bool foundDevice = false;
                // Rebuilt from scratch on each load.
                m_AvailableDevices.Clear();

                if ((m_InstalledDevices != null) && (m_InstalledDevices.Count > 0))
                {
                    // Serial port names present now, such as COM3.
                    var serialPort = SerialPort.GetPortNames();

                    foreach (var installedDevice in m_InstalledDevices)
                    {
                        foreach (string port in serialPort)
                        {
                            // An entry whose name or description contains a present port name is
                            // available. For example with COM3 present, a description naming COM3
                            // is added, while one naming only COM7 is not.
                            if (installedDevice.DeviceName.Contains(port) || installedDevice.DeviceDescription.Contains(port))
                            {
                                m_AvailableDevices.Add(installedDevice);
                                foundDevice = true;
                                break;
                            }

                            // Reset after each non-matching port, so after the loop foundDevice is
                            // true only when a match ended it.
                            foundDevice = false;
                        }

                        // Entries that name no COM port at all, with both name and description
                        // set, are added without a port check.
                        if (foundDevice == false &&
                            !installedDevice.DeviceName.Contains(@"COM") && !installedDevice.DeviceDescription.Contains(@"COM") &&
                            !string.IsNullOrEmpty(installedDevice.DeviceName) && !string.IsNullOrEmpty(installedDevice.DeviceDescription))
                        {
                            m_AvailableDevices.Add(installedDevice);
                        }
                    }

                    // Now that ports have been identified, add USB devices.
                    DiscoverUsbDevices();
                }
                else if(OnDriverDetectionFailed != null)
                {
                    EventArgs eventArgs = new EventArgs();
                    OnDriverDetectionFailed(this, eventArgs);
                }
                // Set on every path that does not throw, including after OnDriverDetectionFailed,
                // so waiting readers are released.
                m_InstalledDevicesEvent.Set();
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in LoadAvailableHardware()");
                throw;
            }
        }
        /// <exception cref="Exception">General Catch Exception</exception>
        private void DiscoverUsbDevices()
        {
            try
            {
                // Queries every plug-and-play entity and passes each Name to UsbCallbackHandler as
                // connected, so any present device whose name matches a known adapter is handled
                // as if it had just arrived.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_PnPEntity");

                foreach (ManagementObject wmiHD in searcher.Get())
                {
                    foreach (System.Management.PropertyData pd in wmiHD.Properties)
                    {
                        if ((pd.Value != null) && (pd.Name == "Name"))
                        {
                            UsbCallbackHandler(pd.Value.ToString(), true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in DiscoverUsbDevices()");
                throw;
            }
        }

        private void DiscoverComDevices()
        {
            // Queued rather than run inline; the poller's running flag turns away a second queued
            // run while one is active.
            ThreadPool.QueueUserWorkItem(new WaitCallback(PollingComPortsCallback), null);
        }

        private void DiscoverWifiDevice()
        {
            // Queued like the COM poller, with its own running flag.
            ThreadPool.QueueUserWorkItem(new WaitCallback(PollingWifiCallback), null);
        }

        /// <summary>
        /// Setting the COM and Wi-Fi running flags to true makes later polling runs return at once,
        /// until SelectedDeviceChanged starts the polling again. The hardware loop ends after its
        /// current pass.
        /// </summary>
        public void StopAllPolling()
        {
            m_HardwareThreadRunning = false;
            m_ComportPollingisRunning = true;
            m_WifiPollingisRunning = true;
            // Clearing the ECM edge memory makes the next active link raise
            // OnActiveDatalinkDetected again.
            m_PreviousDatalinkStatus = false;
        }

        /// <summary>
        /// Rebinds to the current ManualConnectionSettings: drops all detected devices, adds and
        /// reports the manual one, starts the hardware poller if it is idle and, once
        /// initialization is complete, runs discovery for its transport.
        /// </summary>
        public void SelectedDeviceChanged()
        {
            try
            {
                // Closes every open handle and clears the road-relay id before the new device is
                // added.
                RemoveAllDetectedDevices();
                AddDetectedDevices(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription);

                // THIS MUST BE DONE TO PREVENT  TOO EARLY OF AN ACCESS
                HardwareRaisedEventArgs hardwarePluggedIn = null;
                {
                    hardwarePluggedIn = GetHardwareArguments(ManualConnectionSettings.DriverPrefix);
                    // Raised whatever the add returned.
                    OnDatalinkAdapterDetected(this, hardwarePluggedIn);

                    // Starts the hardware poller only once. StopAllPolling or Dispose clear the
                    // flag so it can be started again; the COM and Wi-Fi polling that
                    // StopAllPolling stopped starts again with it.
                    if (m_HardwareThreadRunning == false)
                    {
                        m_HardwareThreadRunning = true;
                        m_ComportPollingisRunning = false;
                        m_WifiPollingisRunning = false;
                        ThreadPool.QueueUserWorkItem(new WaitCallback(PollingHardwareCallback), null);
                    }

                    // A zero timeout only tests the event. Before the load ends discovery is
                    // skipped here, and the hardware poller's auto-connect branch can run it
                    // later.
                    if (m_InitializationCompleteEvent.WaitOne(0))
                    {
                        if (ManualConnectionSettings.DeviceDescription.Contains(@"COM"))
                        {
                            // In road-relay mode on COM, a held client id is reported again;
                            // without one nothing is queued here.
                            if (ConnectionManager.Instance.DeviceConnectionSetting == ConnectedDeviceType.RoadRelay)
                            {
                                if (RoadRelayClientId >= 0)
                                {
                                    HardwareRaisedEventArgs hardwareArgs = null;
                                    hardwareArgs = GetHardwareArguments(ManualConnectionSettings.DriverPrefix);
                                    OnDatalinkAdapterDetected(this, hardwareArgs);
                                }
                            }
                            else
                            {
                                // ECM over COM queues the COM poller.
                                DiscoverComDevices();
                            }
                        }
                        else if (ManualConnectionSettings.DeviceDescription.Contains(@"USB"))
                        {
                            DiscoverUsbDevices();
                        }
                        else
                        {
                            DiscoverWifiDevice();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in SelectedDeviceChanged()");
                throw;
            }
        }

        /// <summary>
        /// This Method will first check For RoadRelay Connect of Not
        /// If RoadRelay is not connected Based of the liick 1250 or 1939 RR will be Connected
        /// If RoadRelay is Connected it will return the clientID
        /// </summary>
        /// <param name="device">For Inline Device - 90: Inline USB; 91: Inline RS-232; 92: Inline
        /// Bluetooth TAC: For TAC Device with vendor connection''
        /// For Roadrelay '0' - 125:Road-Relay instance id
        /// </param>
        public sbyte TryConnectingWithAvailableSettings(short device, string devicePrefix) // will try to connect with roadrelay and returns the client id.Retruns -1 if roadRelay is not found. 
        {
            sbyte returnValue = -1;
            string protocol;

            // Only "J1939" selects the J1939 relay protocol; "J1587", "Auto Detect" and any other
            // value use the 1587 activation.
            protocol = (Instance.ProtocolSettings == "J1939" ? "J1939" : "J1708");

            try
            {
                // With a client id already held, it is returned without a native call.
                if (RoadRelayClientId < 0)
                {
                
                    if (protocol == "J1939")
                    {
                        returnValue = Instance.ActivateRoadRelay1939((byte)device, devicePrefix);
                    }
                    else
                    {
                        returnValue = Instance.ActivateRoadRelay1587((byte)device, devicePrefix);
                    }

                }
                else
                {
                   returnValue = RoadRelayClientId;
                }
            }
            catch (Exception ex)
            {
                // A failed activation is logged as a warning and -1 is returned.
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Warning, ex, "Warning - Ignored in TryConnectingWithAvailableSettings(short device, string devicePrefix)");
               
            }
            

            return returnValue;
        }

        /// <summary>
        /// Deactivates the held road-relay client, choosing the 1587 or 1939 call by asking the
        /// native library whether the J1578 link is up; with no id held it does nothing.
        /// </summary>
        public void DisconnectRoadRelay()
        {
            try
            {
                sbyte roadrelayClientId = Instance.RoadRelayClientId;
                if (roadrelayClientId > -1)
                {
                    if (NativeMethods.IsRoadrelayJ1578Connected())
                    {
                        Instance.DeActivateRoadRelay1587(roadrelayClientId);
                    }
                    else
                    {
                        Instance.DeActivateRoadRelay1939(roadrelayClientId);
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Error in DisconnectRoadRelay()");
                throw;
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Opens the connection.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="LicenseDigitalSignatureException">Nonspecific Exception Catch</exception>
        /// <exception cref="ClientConnectException">Nonspecific Exception Catch</exception>
        /// <exception cref="Exception">General Catch Exception</exception>
        public short OpenConnection(InstalledDeviceInformation device, string protocol, int txBufferSize, int rxBufferSize, short packetizeMessages)
        {
            try
            {
                // The list is locked so the membership test and the open see the same state.
                lock (m_AvailableDevices)
                {
                    if (!(m_AvailableDevices.Contains(device)))
                    {
                        throw new DeviceNotFoundException(device.ToString());
                    }

                    short clientHandle, vehicleNetworkMode;


                    // RP1210 mode value: J1939 gives 1; J1708 and any other protocol string give
                    // 3.
                    vehicleNetworkMode = (short)((protocol == "J1939") ? 1 : 3);

                    clientHandle = NativeMethods.RP1210OpenConnection((short)device.ChannelId, device.DriverPrefix, vehicleNetworkMode, txBufferSize, rxBufferSize, packetizeMessages);
                    VerifyIpclIntegrity();

                    // -2 is reported as a license signature failure; any other value outside 0 to
                    // 127 as a failed connect.
                    if (clientHandle == -2)
                    {
                        throw new Licensing.LicenseDigitalSignatureException();
                    }
                    else if (clientHandle < 0 || clientHandle >= 128)
                    {
                        throw new ClientConnectException();
                    }

                    return clientHandle;
                }
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in OpenConnection(InstalledDeviceInformation device, string protocol, int txBufferSize, int rxBufferSize, short packetizeMessages)");
                throw;
            }
        }

        /// <summary>
        /// Opens a CLIP connection with loader and encryption level 1 and registers
        /// InstructionListener for native notifications. The native return code is passed back
        /// unchecked.
        /// </summary>
        public sbyte OpenConnection(string applicationPath, InstalledDeviceInformation device, byte[] toolContext, int toolContextLength, string connectionMetadata)
        {
            try
            {
                byte loader = 1;
                byte encryptionLevel = 1;

                sbyte returnCode = NativeMethods.ClipOpenConnection((byte)loader,
                (short)device.ChannelId, encryptionLevel, device.DriverPrefix, connectionMetadata, applicationPath, toolContext, toolContextLength);

                // The delegate is kept in a field so the garbage collector cannot reclaim it while
                // the native library holds the callback.
                m_InstructionListener = new ResponseCallback(InstructionListener);
                NativeMethods.SetInstructionListener(m_InstructionListener);
                VerifyIpclIntegrity();
                return returnCode;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in OpenConnection(string applicationPath, InstalledDeviceInformation device, byte[] toolContext, Int32 toolContextLength, string connectionMetadata)");
                throw;
            }
        }

        /// <summary>
        /// Same as the CLIP overload but through the CPP open call, with a fixed six-byte ASCII
        /// tool context and connectionMetadata passed as the cbfPath argument.
        /// </summary>
        public sbyte OpenConnection(InstalledDeviceInformation device, string connectionMetadata)
        {
            try
            {
                byte loader = 1;
                byte encryptionLevel = 1;
                byte[] toolContext = System.Text.Encoding.ASCII.GetBytes("ABCDEF".ToCharArray());
                sbyte returnCode = NativeMethods.CppOpenConnection((byte)loader,
                (short)device.ChannelId, encryptionLevel, device.DriverPrefix, connectionMetadata, toolContext);

                m_InstructionListener = new ResponseCallback(InstructionListener);
                NativeMethods.SetInstructionListener(m_InstructionListener);
                VerifyIpclIntegrity();
                return returnCode;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in OpenConnection(InstalledDeviceInformation device, string connectionMetadata)");
                throw;
            }
        }


        /// <summary>
        /// Activates the J1939 road-relay protocol only when no client id is held and returns the
        /// stored id either way; the native result is stored even when negative.
        /// </summary>
        public sbyte ActivateRoadRelay1939(byte device, string devicePrefix)
        {
            try
            {
                if (m_RoadRelayClientId < 0)
                {
                    lock (m_Sync)
                    {
                        m_RoadRelayClientId = NativeMethods.ActivateRoadRelay1939Protocol((byte)device, devicePrefix);
                        VerifyIpclIntegrity();
                    }
                }

                return m_RoadRelayClientId;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in ActivateRoadRelay1939(byte device, string devicePrefix)");
                throw;
            }
        }

        /// <summary>
        /// Deactivates the J1939 road relay only while an id is held. The stored id is cleared
        /// before the native call, and the clientId argument, not the field, is passed to it.
        /// </summary>
        public void DeActivateRoadRelay1939(sbyte clientId)
        {
            try
            {
                if (m_RoadRelayClientId >= 0)
                {
                    // Byte 255 cast to sbyte wraps to -1 under the default unchecked arithmetic,
                    // the value the class uses for no client.
                    m_RoadRelayClientId = (sbyte)Convert.ToByte(0xff);
                    NativeMethods.DeActivateRoadRelay1939Protocol(clientId);
                    VerifyIpclIntegrity();
                }
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in DeActivateRoadRelay1939(sbyte clientId)");
                throw;
            }
        }

        /// <summary>
        /// Same as ActivateRoadRelay1939 for the 1587 protocol, with both the test and the store
        /// inside the lock.
        /// </summary>
        public sbyte ActivateRoadRelay1587(byte device, string devicePrefix)
        {
            try
            {
                lock (m_Sync)
                {
                    if (m_RoadRelayClientId < 0)
                    {
                        m_RoadRelayClientId = NativeMethods.ActivateRoadRelay1587Protocol((byte)device, devicePrefix);
                        VerifyIpclIntegrity();
                    }
                }
                return m_RoadRelayClientId;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in ActivateRoadRelay1587(byte device, string devicePrefix)");
                throw;
            }
        }

        /// <summary>
        /// Calls the native J1578 deactivation only while an id is held, but always runs the
        /// integrity check and sets the id to -1.
        /// </summary>
        public void DeActivateRoadRelay1587(sbyte clientId)
        {
            try
            {
                if (m_RoadRelayClientId != -1)
                {
                    NativeMethods.DeActivateRoadRelayJ1578Protocol(clientId);
                }
                VerifyIpclIntegrity();
                m_RoadRelayClientId = (sbyte)Convert.ToByte(0xff);
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in DeActivateRoadRelay1587(sbyte clientId)");
                throw;
            }
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        /// <param name="clientId">Identifier value indicating the application client.</param>
        /// <returns></returns>
        public sbyte CloseConnection(short clientId)
        {
            try
            {
                // RP1210 close, for handles from the RP1210 OpenConnection overload.
                return NativeMethods.RP1210CloseConnection(clientId);
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in CloseConnection(short clientId)");
                throw;
            }
        }

        public sbyte CloseProprietaryConnection(short clientId)
        {
            // For clients from the CLIP or CPP opens; the short is narrowed to sbyte.
            return NativeMethods.CloseConnection((sbyte)clientId);
        }

        /// <summary>
        /// Reads the message.
        /// </summary>
        /// <param name="clientId">Identifier value indicating the application client.</param>
        /// <param name="buffer">Data buffer.</param>
        /// <param name="blockOnRead">Flag indicating whether the function call returns immediately.</param>
        /// <returns></returns>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public int ReadMessage(short clientId, byte[] buffer, short blockOnRead)
        {
            try
            {
                // The array is pinned for the native call, so the garbage collector cannot move it
                // while the native code writes to its address. The copy afterwards copies the
                // buffer onto itself.
                GCHandle pin = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                try
                {
                    IntPtr msg = pin.AddrOfPinnedObject();
                    // The native result is the byte count. Only a positive count is copied, and
                    // zero or a negative code is passed back as-is.
                    int retVal = NativeMethods.RP1210ReadMessage(clientId, msg, (short)buffer.Length, blockOnRead);
                    VerifyIpclIntegrity();
                    if (retVal > 0)
                    {
                        Marshal.Copy(msg, buffer, 0, retVal);
                    }
                    return retVal;
                }
                finally
                {
                    pin.Free();
                }
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in ReadMessage(short clientId, byte[] buffer, short blockOnRead)");
                throw;
            }
        }

        /// <summary>
        /// Returns true only when the native call returns 0; the last argument 1 asks it to block
        /// until the status is returned.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public bool GetHardwareStatus(short clientId, byte[] hardwareStatus)
        {
            try
            {
                byte retVal = NativeMethods.RP1210GetHardwareStatus(clientId, hardwareStatus, (short)hardwareStatus.Length, 1);
                VerifyIpclIntegrity();
                if (retVal == 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in GetHardwareStatus(short clientId, byte[] hardwareStatus)");
                throw;
            }
        }

        /// <summary>
        /// Reads the version.
        /// </summary>
        /// <returns></returns>
        public string ReadVersion()
        {
            try
            {
                StringBuilder dllMajorVersion = new StringBuilder(4);
                StringBuilder dllMinorVersion = new StringBuilder(4);
                StringBuilder apiMajorVersion = new StringBuilder(4);
                StringBuilder apiMinorVersion = new StringBuilder(4);

                NativeMethods.RP1210ReadVersion(dllMajorVersion, dllMinorVersion, apiMajorVersion, apiMinorVersion);
                VerifyIpclIntegrity();
                return (string.Format("{0}.{1}.{2}.{3}", dllMajorVersion, dllMinorVersion, apiMajorVersion, apiMinorVersion));
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in ReadVersion()");
                throw;
            }
        }

        public uint ReadData(sbyte clientId, string parameter, int length)
        {
            try
            {
                length = 1;
                // Returns the native result for the named parameter on a CLIP or CPP client.
                return NativeMethods.ReadData(clientId, parameter);
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in ReadData(sbyte clientId, string parameter, int length)");
                throw;
            }
        }

        /// <summary>
        /// Native notification callback registered by the CLIP and CPP opens. Only code 1 is
        /// handled: up to 16 bytes for the handle are fetched and raised through OnDataReceived
        /// with their length and the native result.
        /// </summary>
        private void InstructionListener(uint handle, uint code)
        {
            try
            {
                byte[] data = new byte[16];
                // Passed by reference: goes in as the buffer size 16 and comes back as the number
                // of bytes written.
                ushort dataLength = (ushort)(data.Length);

                if (code == 1)
                {
                    // The array is pinned while the native call writes to its address.
                    GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned);
                    sbyte result;
                    try
                    {
                        IntPtr dt = pin.AddrOfPinnedObject();
                        result = NativeMethods.GetData(handle, dt, ref dataLength);
                        VerifyIpclIntegrity();
                        Marshal.Copy(data, 0, dt, dataLength);
                    }
                    finally
                    {
                        pin.Free();
                    }

                    if (OnDataReceived != null)
                    {
                        var dtArgs = new DataEventArgs(data, dataLength, result);
                        OnDataReceived(this, dtArgs);
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in InstructionListener(uint handle, uint code)");
                throw;
            }
        }

        /// <summary>
        /// Registers the manual device as detected. In road-relay mode it activates the relay and
        /// maps the client id to the manual device, returning true only when an entry was added. In
        /// ECM mode it acts only when driverPrefix equals the manual prefix, opens a client by
        /// protocol and maps a handle in 0 to 127, then returns true even when no handle was found.
        /// Any other prefix returns false.
        /// </summary>
        private bool AddDetectedDevices(string driverPrefix, string port)
        {
            short clientHandle = -1;
            bool closeAfterDetection = false;

            try
            {
                if (Instance.DeviceConnectionSetting == ConnectedDeviceType.RoadRelay)
                {
                    // The method's arguments play no part here; the manual settings supply channel
                    // and prefix.
                    TryConnectingWithAvailableSettings((short)Instance.ManualConnectionSettings.ChannelId, Instance.ManualConnectionSettings.DriverPrefix);

                    if (m_RoadRelayClientId != -1 &&
                        (!m_DetectedDevices.ContainsKey(m_RoadRelayClientId) || !m_DetectedDevices.ContainsValue(ManualConnectionSettings)))
                    {
                        lock (m_Sync)
                        {
                            m_DetectedDevices.Add(m_RoadRelayClientId, ManualConnectionSettings);
                        }
                        return true;
                    }
                }
                else if (string.CompareOrdinal(ManualConnectionSettings.DriverPrefix, driverPrefix) == 0)
                {
                    // Throws when the open fails; the exception is logged below and rethrown to
                    // the caller.
                    clientHandle = GetProtocolBasedConnection();

                    if (ManualConnectionSettings.DriverPrefix.Contains("CMNSIP32") && Instance.DeviceConnectionSetting == ConnectedDeviceType.RoadRelay)
                    {
                        closeAfterDetection = true;
                    }

                    if (clientHandle >= 0 && clientHandle < 128)
                    {
                        if (!m_DetectedDevices.ContainsKey(clientHandle) || !m_DetectedDevices.ContainsValue(ManualConnectionSettings))
                        {
                            lock (m_Sync)
                            {
                                m_DetectedDevices.Add(clientHandle, ManualConnectionSettings);
                            }
                        }
                    }

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in AddDetectedDevices(string driverPrefix, string port)");
                throw;
            }
            finally
            {
                if (clientHandle > -1 & closeAfterDetection)
                {
                    CloseConnection(clientHandle);
                }
            }
        }

        /// <summary>
        /// Opens a client for the configured protocol, trying a second protocol when the first
        /// attempt yields -1, and returns the handle or -1.
        /// </summary>
        private short GetProtocolBasedConnection()
        {
            try
            {
                string protocol = string.Empty;

                // For example "J1939" tries J1939 then J1708, and "J1708" tries J1708 then J1939;
                // "Auto Detect" starts with J1939.
                if (ProtocolSettings == "Auto Detect")
                {
                    protocol = "J1939";
                }
                else
                {
                    protocol = (ProtocolSettings == "J1939" ? "J1939" : "J1708");
                }

                short clientHandle;
                if ((clientHandle = CheckHwStatus(protocol)) == -1)
                {
                    protocol = (ProtocolSettings == "J1939" ? "J1708" : "J1939");
                    clientHandle = CheckHwStatus(protocol);
                }

                if (clientHandle < 0)
                {
                    return -1;
                }

                return clientHandle;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in GetProtocolBasedConnection()");
                throw;
            }
        }

        /// <summary>
        /// Opens an RP1210 client with 1024-byte buffers and packetizing on, reads its hardware
        /// status, and returns the handle when byte 2 or byte 4 has the bit of value 2 set;
        /// otherwise it closes the handle and returns -1.
        /// </summary>
        private short CheckHwStatus(string protocol)
        {
            try
            {
                short clientHandle;
                byte[] hardwareStatus = new byte[18];

                // OpenConnection throws rather than returning an out-of-range handle, so
                // clientHandle here is 0 to 127.
                clientHandle = OpenConnection(ManualConnectionSettings, protocol, 1024, 1024, 1);
                Instance.GetHardwareStatus(clientHandle, hardwareStatus);

                if (!string.IsNullOrEmpty(protocol))
                {
                    // For a non-empty protocol these bytes are set from its name: J1939 puts 2 in
                    // byte 2, J1708 puts 2 in byte 4, and any other name clears both.
                    hardwareStatus[2] = (byte)(protocol == "J1939" ? 2 : 0);
                    hardwareStatus[4] = (byte)(protocol == "J1708" ? 2 : 0);
                }

                if ((hardwareStatus[2] & 2) > 0 || (hardwareStatus[4] & 2) > 0)
                {
                    return clientHandle;
                }

                CloseConnection(clientHandle);
                return -1;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in CheckHwStatus(string protocol)");
                throw;
            }
        }

        /// <summary>
        /// Closes and forgets every detected handle whose prefix equals driverPrefix and whose
        /// description contains port, ignoring case, and returns whether any were removed. In
        /// road-relay mode with a held id it only deactivates the relay and returns true, leaving
        /// the map as it is.
        /// </summary>
        private bool RemoveDetectedDevices(string driverPrefix, string port)
        {
            try
            {
                short clientHandle = -1;
                List<int> removedHandles = new List<int>();

                if (Instance.DeviceConnectionSetting == ConnectedDeviceType.RoadRelay && m_RoadRelayClientId >= 0)
                {
                    DisconnectRoadRelay();
                    return true;
                }

                foreach (KeyValuePair<int, InstalledDeviceInformation> pair in m_DetectedDevices)
                {
                    if (string.CompareOrdinal(pair.Value.DriverPrefix, driverPrefix) == 0)
                    {
                        // For example port "com3" matches a description "INLINE 5, COM3".
                        if (pair.Value.DeviceDescription.ToUpperInvariant().Contains(port.ToUpperInvariant()))
                        {
                            clientHandle = (short)pair.Key;
                            if (clientHandle >= 0)
                            {
                                CloseConnection(clientHandle);
                                removedHandles.Add(clientHandle);
                            }
                        }
                    }
                }

                // Removal waits until the loop ends because a Dictionary cannot change while it is
                // being enumerated.
                if (removedHandles.Count > 0)
                {
                    for (int index = 0; index < removedHandles.Count; index++)
                    {
                        m_DetectedDevices.Remove(removedHandles[index]);
                    }

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in RemoveDetectedDevices(string driverPrefix, string port)");
                throw;
            }
        }

        /// <summary>
        /// Deactivates a held road relay, closes every detected handle, reports each known adapter
        /// removed, and clears the detected and datalink maps and the client id. Errors are logged
        /// and never rethrown.
        /// </summary>
        public void RemoveAllDetectedDevices()
        {
            try
            {
                short clientHandle = -1;
                HardwareRaisedEventArgs hardwareRemoved;

                // In demo mode only the fixed INLINE5 removal is raised; nothing is closed or
                // cleared.
                if (Instance.DemoMode)
                {
                    hardwareRemoved = new HardwareRaisedEventArgs("CMNS32", "USB", "INLINE5");
                    OnDatalinkAdapterRemoved(this, hardwareRemoved);
                    return;
                }

                if (Instance.DeviceConnectionSetting == ConnectedDeviceType.RoadRelay && m_RoadRelayClientId >= 0)
                {
                    DisconnectRoadRelay();
                    if (m_KnownHardwareConfigurations.TryGetValue(ManualConnectionSettings.DriverPrefix, out hardwareRemoved) && OnDatalinkAdapterRemoved != null)
                    {
                        OnDatalinkAdapterRemoved(this, hardwareRemoved);
                    }
                }

                // Negative keys are not closed but are still reported removed when their prefix is
                // in the known table.
                foreach (KeyValuePair<int, InstalledDeviceInformation> pair in m_DetectedDevices)
                {
                    clientHandle = (short)pair.Key;
                    if (clientHandle >= 0)
                    {
                        CloseConnection(clientHandle);
                    }

                    if (m_KnownHardwareConfigurations.TryGetValue(pair.Value.DriverPrefix, out hardwareRemoved) && OnDatalinkAdapterRemoved != null)
                    {
                        OnDatalinkAdapterRemoved(this, hardwareRemoved);
                    }
                }

                m_DetectedDevices.Clear();
                m_DatalinkActiveDictionary.Clear();
                m_DatalinkRRDictionary.Clear();
                // Set after the relay has already been deactivated above.
                m_RoadRelayClientId = -1;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in RemoveAllDetectedDevices()");
            }
        }

        public int ConfigurePcl(string metadataFilePathName)
        {
            try
            {
                // StartIpcl returns 0 on success and non-zero on error; the value is passed back
                // unchanged.
                return NativeMethods.StartIpcl(metadataFilePathName);
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in ConfigurePcl(string metadataFilePathName)");
                throw;
            }
        }

        /// <summary>
        /// Builds detected or removed event arguments from the manual settings; driverPrefix only
        /// chooses the display name. For example NORWIR32 gives JPro DLA+, and an unknown prefix
        /// uses the manual DriverName.
        /// </summary>
        private HardwareRaisedEventArgs GetHardwareArguments(string driverPrefix)
        {
            try
            {
                HardwareRaisedEventArgs hardwareArgs;

                switch (driverPrefix)
                {
                    case "CMNS32":
                        hardwareArgs = new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, "INLINE 5");
                        break;
                    case "CMNSI632":
                        hardwareArgs = new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, "INLINE 6");
                        break;
                    case "NXULNK32":
                        hardwareArgs = new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, "NEXIQ");
                        break;
                    case "NORWIR32":
                        hardwareArgs = new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, "JPro DLA+");
                        break;
                    default:
                        hardwareArgs = new HardwareRaisedEventArgs(ManualConnectionSettings.DriverPrefix, ManualConnectionSettings.DeviceDescription, ManualConnectionSettings.DriverName);
                        break;
                }

                return hardwareArgs;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in GetHardwareArguments(string driverPrefix)");
                throw;
            }
        }

        public bool WaitTillHardwareStatusStops()
        {
            try
            {
                // Waits up to five seconds for the hardware loop to end. If the loop was never
                // started, the event is still unset and this returns false after the full wait.
                if (m_HardwareStatusStopped.WaitOne(5000))
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, e, "Failed in WaitTillHardwareStatusStops()");
                throw;
            }
        }

        #endregion Public Methods

        #region IDisposable Members

        /// <summary>
        /// Dispose of this object and its resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization keeps Dispose(false) from running the same release steps
            // again.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        /// <remarks>
        /// <para>This Method will dispose unmanaged resource no matter the value of <i>disposing</i>.</para>
        /// </remarks>
        /// <param name="disposing">Indicates whether or not managed resources should be released.</param>
        /// <exception cref="Exception">General Catch Exception</exception>
        void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (m_ResourceManager != null)
                    {
                        m_ResourceManager.ReleaseAllResources();
                    }
                    // Ends the hardware loop after its current pass; Dispose does not wait for it.
                    m_HardwareThreadRunning = false;
                }

                if (m_EventCreationWatcher != null)
                {
                    m_EventCreationWatcher.Stop();
                    m_EventCreationWatcher.Dispose();
                    m_EventCreationWatcher = null;
                }

                if (m_EventDeletionWatcher != null)
                {
                    m_EventDeletionWatcher.Stop();
                    m_EventDeletionWatcher.Dispose();
                    m_EventDeletionWatcher = null;
                }

                if (m_InstalledDevicesEvent != null)
                {
                    m_InstalledDevicesEvent.Close();
                    m_InstalledDevicesEvent = null;
                    m_InstalledDevices = null;
                }

                if (m_InitializationCompleteEvent != null)
                {
                    m_InitializationCompleteEvent.Close();
                    m_InitializationCompleteEvent = null;
                }

                if (m_LightBox != null)
                {
                    m_LightBox.Close();
                }

                // Detected handles are closed before the native library is shut down.
                RemoveAllDetectedDevices();
                ConnectionManager.NativeMethods.ShutDownIpcl();
                // The integrity check runs once more after shutdown.
                VerifyIpclIntegrity();


            }
            catch (Exception ex)
            {
                Logging.LoggingManager.Logger.Log(Logging.LoggingLevels.Error, ex, "Failed in ConnectionManager-Dispose(bool disposing)");
                throw;
            }
        }

        /// <summary>
        /// Checks the native library against a companion file named PATH plus .v, for example
        /// IPCL(PC).dll.v; File.Exists resolves this relative name against the current directory.
        /// When the file exists the check runs once per process; when it is missing or anything
        /// throws, the current process is killed.
        /// </summary>
        private static void VerifyIpclIntegrity()
        {
            try
            {
                string actualBili = ConnectionManager.NativeMethods.PATH;          
                string BILI = actualBili;
                BILI += ".v";
                if (File.Exists(BILI))
                {
                    if (!IPCLBTIVvalidated)
                    {
                        // The flag is set only after checkIntegrityByFile returns without
                        // throwing; an exception goes to the catch, which kills the process.
                        OSAntiTampering.checkIntegrityByFile(actualBili, BILI);
                        IPCLBTIVvalidated = true;
                    }
                }
                else
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill(); //NOSONAR
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();//NOSONAR
            }
        }

        

    #endregion IDisposable Members
        #region DllImports

        /// <summary>
        /// P/Invoke declarations for the native library; the private constructor leaves only its
        /// static members usable.
        /// </summary>
        private class NativeMethods
        {
            /// <summary>
            /// Every import below and VerifyIpclIntegrity use this library name.
            /// </summary>
            internal const string PATH = "IPCL(PC).dll";

            private NativeMethods() { }

            #region Public Methods

            /// <summary>
            /// The callback stays registered on the native side, so the managed delegate must stay
            /// referenced; the OpenConnection overloads keep it in m_InstructionListener.
            /// </summary>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern void SetInstructionListener(ResponseCallback cb);

            /// <summary>
            /// Retrieve Installed Devices
            /// This function will be called once to get the devices details.
            /// No need to call this function everytime for every call.
            /// </summary>
            /// <param name="deviceInfo">Parameter that will have all devices.</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte RetrieveInstalledDevices(out IntPtr deviceInfo);

            /// <summary>
            /// The specified deviceId must be in the range of 0 (zero) through 255.
            /// This function returns a pointer to a table of pointers to function, which are defined after this call.
            /// These functions are the heart of the J1939 and J1708 API's and will be called for such things as sending and getting messages.
            /// This function is to be called once and the return value can be saved and used throughout the applications execution.
            /// </summary>
            /// <param name="device">Identifier value.</param>
            /// <param name="devicePrefix"></param>
            /// <param name="protocol">Parameter to specify Protocol.</param>
            /// <param name="txBufferSize"></param>
            /// <param name="rxBufferSize">Transmit buffer size in the range of 0 (zero) and 65525.</param>
            /// <param name="packetizingInMessages">Parameter to specify whether transport layer packetizes incoming messages</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern sbyte RP1210OpenConnection(short device, string devicePrefix, short protocol, int txBufferSize, int rxBufferSize, short packetizingInMessages);

            /// <summary>
            /// Close connection between the user prescribed device and the application.
            /// </summary>
            /// <param name="clientId">The clientId must be a valid client ID returned from the RP1210OpenConnection call.</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte RP1210CloseConnection(short clientId);

            /// <summary>
            /// Read messages from the vehicle network to application.
            /// </summary>
            /// <param name="clientID">Client ID of the device.</param>
            /// <param name="message">Will return the message, data received from the vehicle network
            /// will be parsed and fit into appropriate format suitable for application
            /// to interpret and process.</param>
            /// <param name="bufferSize">Size of the message in Buffer.</param>
            /// <param name="blockOnRead">Flag to Checking BLOCK_IO. If not set the call will return</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern int RP1210ReadMessage(short clientID, IntPtr message, short bufferSize, short blockOnRead);

            /// <summary>
            /// Read the version of RP1210
            /// This function can be called bt the Client application to obtain version of the RP1210
            /// Vendor Dynamic Link Library(DLL) RP1210.
            /// If version is 2.4 then value of DLLMajorVersion = 2 & DLLMinorVersion = 4.
            /// Full StringBuilder for precision.
            /// </summary>
            /// <param name="dllMajorVersion">It will contain the DLL Major version</param>
            /// <param name="dllMinorVersion">It will contain the DLL Minor version</param>
            /// <param name="apiMajorVersion">It will contain API version field</param>
            /// <param name="apiMinorVersion">It will contain API minor version</param>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern void RP1210ReadVersion(StringBuilder dllMajorVersion, StringBuilder dllMinorVersion, StringBuilder apiMajorVersion, StringBuilder apiMinorVersion);

            /// <summary>
            /// Returns the state of the J1708, J1939 CAN-A and CAN-B ( J1939) data links.
            /// </summary>
            /// <param name="clientId">Client Id</param>
            /// <param name="clientInfo">message buffer</param>
            /// <param name="infoSize">message size</param>
            /// <param name="blockOnRequest">block if thread has to wait till response</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern byte RP1210GetHardwareStatus(short clientId, byte[] clientInfo, short infoSize, short blockOnRequest);

            /// <summary>
            /// Sends message
            /// </summary>
            /// <param name="clientID">Client Id</param>
            /// <param name="message">message buffer</param>
            /// <param name="messageSize">message size</param>
            /// <param name="notifyStatus">flag to check if notification message should or should not be
            /// sent to every client when transmit has occurred.</param>
            /// <param name="blockOnSend">block if thread has to wait until the message is sent</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte RP1210SendMessage(short clientID, IntPtr message, short messageSize, short notifyStatus, short blockOnSend);

            /// <summary>
            /// Sends commands
            /// </summary>
            /// <param name="clientID">Client Id</param>
            /// <param name="commandNumber">Specifies which command to run.</param>
            /// <param name="commandMessage">Message(s) for the command</param>
            /// <param name="messageSize">Message(s) length.</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte RP1210SendCommand(short clientID, short commandNumber, IntPtr commandMessage, short messageSize);

            /// <summary>
            /// ANSI strings with best-fit mapping off, so a character outside the code page throws
            /// instead of being replaced.
            /// </summary>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern sbyte ClipOpenConnection(byte loader, short deviceId, byte encryptionLevel, string devicePrefix, string configurationUrl, string applicationPath, byte[] toolContext, int toolContextLength);

            /// <summary>
            /// Same string marshalling as the CLIP open; the tool context array is passed without a
            /// length.
            /// </summary>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern sbyte CppOpenConnection(byte loader, short deviceID, byte encryptLevel, string devicePrefix, string cbfPath, byte[] toolContext);

            /// <summary>
            /// Takes an sbyte client id, unlike RP1210CloseConnection, which takes a short.
            /// </summary>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte CloseConnection(sbyte clientId);

            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern uint ReadData(sbyte clientId, string strParamName);

            /// <summary>
            /// length is passed by reference, in as the buffer size and out as the bytes written,
            /// as InstructionListener uses it.
            /// </summary>
            [DllImport(NativeMethods.PATH, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte GetData(uint requestId, IntPtr data, ref ushort length);


            #region LynksApiImplementation
            /// <summary>
            /// Retrieves available {device, driver} combinations using installed drivers on the host.
            /// </summary>
            /// <param name="devices">(out) array to store available device IDs, i.e. {75590, 75500}</param>
            /// <param name="nSize">(in/out) array length. If array is insufficient, nSize will contain the attempted length.</param>
            /// <param name="dlaChannelID">the channel ID for DLA devices, send IPCL_DEVICE_ID_CHANNEL_DYNAMIC to dynamically assign (preferred)</param>
            /// <param name="devicePrefix">the DLL prefix for the driver, if NULL, DetectDevices will query all drivers (slow)</param>
            /// <returns>
            /// numerical status of the call (success, failure, etc).
            /// see: IpclReturnCode.
            /// </returns>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern byte DetectDevices(
                [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            uint[] devices,
                ref UInt16 nSize,
                UInt16 dlaChannelID,
                    string devicePrefix);

            /// <summary>
            /// Fills the struct in place, so its field layout must match the native error record.
            /// </summary>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern void GetLastErrorInformation(ref IpclErrorInformation error);

            /// <summary>
            /// Its result becomes m_RoadRelayClientId in ActivateRoadRelay1939.
            /// </summary>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte ActivateRoadRelay1939Protocol(byte device, string devicePrefix);

            /// <summary>
            /// This function deactivates the RoadRelay and closes all open connections on the roadrelay module.
            /// </summary>
            /// <param name="clientId">reference to the client instance.</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte DeActivateRoadRelayJ1578Protocol(sbyte clientId);


            /// <summary>
            /// This function deactivates the RoadRelay and closes all open connections on the roadrelay module.
            /// </summary>
            /// <param name="clientId">reference to the client instance.</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte DeActivateRoadRelay1939Protocol(sbyte clientId);
            /// <summary>
            /// This function extracts and complete RR response from returned message buffer
            /// </summary>
            /// <param name="clientId">reference to the client instance.</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern byte ReadRoadRelay1939Data(byte clientId, short ntn, short offset, short length, byte[] dataBuffer);
            
            /// <summary>
            /// This function extracts and complete RR response from returned message buffer
            /// </summary>
            /// <param name="clientId">reference to the client instance.</param>
            /// <returns></returns>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
            public static extern byte ReadRoadRelay1587Data(byte clientId, short ntn, short offset, short length, byte[] dataBuffer);

            /// <summary>
            /// Its result becomes m_RoadRelayClientId in ActivateRoadRelay1587.
            /// </summary>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern sbyte ActivateRoadRelay1587Protocol(byte device, string devicePrefix);

            /// <summary>
            /// Queried before the road-relay reads in HardwareStatusForRoadRelay and
            /// ReadRoadRelayData.
            /// </summary>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern bool IsRoadrelayConnected();

            /// <summary>
            /// Chooses between the 1587 and 1939 calls in DisconnectRoadRelay and
            /// ReadRoadRelayData.
            /// </summary>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern bool IsRoadrelayJ1578Connected();
            #endregion
            #endregion Public Methods

            #region CLIP - Customer Loader Interface Protocol

            /// <summary>
            /// Starts CLIP service
            /// </summary>
            /// <param name="metadataFilePathName">metadata file path name.</param>
            /// <returns>0 - if API is successfully initialized; Non Zero value for error</returns>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int StartIpcl(string metadataFilePathName);

            #endregion CLIP - Customer Loader Interface Protocol

            #region Library Maintenence

            /// <summary>
            /// This function should be called at the conclusion of CLIPLoader application execution to
            /// clean up any resources needed to be released.
            /// </summary>
            [DllImport(NativeMethods.PATH)]
            public static extern void ShutDownIpcl();

            /// <summary>
            /// This function returns cached module ID for specified hardware.
            /// </summary>
            /// <param name="moduleIdBuffer">ModuleID of 8 bytes</param>
            /// <param name="devicePrefix">Type of hardware/Driver Prefix</param>
            /// <param name="deviceId">DLAChannel or Serial Number</param>
            /// <returns>1 if critical error</returns>
            [DllImport(NativeMethods.PATH, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern byte GetModuleId(byte[] moduleIdBuffer, string devicePrefix, int deviceId);

            #endregion Library Maintenence

            #region Other Methods
            /// <summary>
            /// Reads through the 1587 or 1939 call according to which link the native library
            /// reports, and returns 255 without reading when no road relay is connected.
            /// </summary>
            public static byte ReadRoadRelayData(byte clientId, short ntn, short offset, short length,
            ref byte[] dataBuffer)
            {
                if (IsRoadrelayConnected())
                {
                    VerifyIpclIntegrity();
                    return (IsRoadrelayJ1578Connected() ? ReadRoadRelay1587Data(clientId, ntn, offset, length, dataBuffer) :
                        ReadRoadRelay1939Data(clientId, ntn, offset, length, dataBuffer));
                }

                // 0xff converted to byte is 255.
                return Convert.ToByte(0xff);
            }
            #endregion
        }
        #endregion DllImports

        /// <summary>
        /// Structure
        /// </summary>
        internal struct IpclErrorInformation
        {
            /// <summary>
            /// A struct gets sequential layout by default, so this field order sets the native
            /// layout: two shorts, then the fixed text field.
            /// </summary>
            short m_ErrorType;
            short m_ErrorCode;
            /// <summary>
            /// Marshalled inline as a fixed buffer of 2560 characters and read back as a string up
            /// to the first null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2560)]
            string m_ErrorDescription;

            public short ErrorType { get { return m_ErrorType; } set { m_ErrorType = value; } }

            public short ErrorCode { get { return m_ErrorCode; } set { m_ErrorCode = value; } }

            public string ErrorDescription { get { return m_ErrorDescription; } set { m_ErrorDescription = value; } }
        }

        /// <summary>
        /// Holds information related to the physical device.
        /// </summary>
        public struct IdentifiedDeviceInfo
        {
            /// <summary>
            /// 42
            /// </summary>
            public byte AcmEcuInstance;

            /// <summary>
            /// 66
            /// </summary>
            public uint BootLoaderVersion;

            /// <summary>
            /// 46
            /// </summary>
            public byte ByteOrder;

            /// <summary>
            /// 48
            /// </summary>
            public int CalibrationVersion;

            /// <summary>
            /// 51 : ECM 1 or Target Configuration specific off the Barcode
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string ECMCode;

            /// <summary>
            /// 56
            /// </summary>
            public short ECMID;

            /// <summary>
            /// 58
            /// </summary>
            public byte ECMStatus;

            /// <summary>
            /// 76
            /// </summary>
            public short ModuleFootPrint;

            /// <summary>
            /// 70
            /// </summary>
            public int ModulePartNumber;

            /// <summary>
            /// 72
            /// </summary>
            public int ModuleSerialNumber;

            /// <summary>
            /// 34
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string ProductId;

            /// <summary>
            /// 59
            /// </summary>
            public byte RunLocation;

            /// <summary>
            /// 78
            /// </summary>
            public byte Identified;

            /// <summary>
            /// 79
            /// </summary>
            public byte SupportsClip;

            /// <summary>
            /// 83
            /// </summary>
            public byte SupportsCpp;

            /// <summary>
            /// 80
            /// </summary>
            public byte SupportsJ1939;

            /// <summary>
            /// 81
            /// </summary>
            public byte SupportsUDS;
        }

        /// <summary>
        /// Signature of the native notification callback; instances are passed to
        /// SetInstructionListener and must stay referenced while registered.
        /// </summary>
        private delegate void ResponseCallback(uint handle, uint code);
    }
}
