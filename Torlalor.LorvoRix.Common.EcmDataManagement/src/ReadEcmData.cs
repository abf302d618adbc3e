/*
 * Reads parameter values, fault lists, logs and module details from a connected ECM or RoadRelay
 * device and stores them in the record tables of the ILibraryInterface passed to the constructor.
 * Most public IReadEcmDataInterface methods do nothing, or return true, in demo mode; otherwise
 * they pick a decoder by ModuleId: Clip for CORE2, RR for RoadRelay4/5 and Cpp for the other
 * modules. Clip bulk reads go through MultipleReadRequest, which registers each returned handle in
 * m_RequestReturnStatus and waits until InstructionListener and ProcessIpclCallbackData, on a pool
 * thread, fill in the entry and set its event. Cpp reads and most single reads call ReadDataSync
 * directly. RR reads first look up NTN numbers and offsets in a local SQL Server Compact config
 * table and then call ReadRRData. Callers read the results afterwards from the library tables, the
 * fault collections or the trip arrays.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlServerCe;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Exceptions;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// This object handles all the read operations from ECM
    /// </summary>
    public class ReadEcmData:EcmDatabaseClass,IReadEcmDataInterface,IDisposable
    {
        #region Structures
        /// <summary>
        /// Structure holding the request information
        /// </summary>
        private struct RequestInformation
        {
            /// <summary>
            /// Request received event
            /// </summary>
            public int count;
            /// <summary>
            /// One entry per outstanding multi-parameter request. count is the number of parameters
            /// asked for and sizes the callback's buffers at 20 data bytes each. ready is set when
            /// data arrives or the request ends without data. ParameterData maps each returned
            /// parameter id to its bytes and stays null when nothing came back. ParameterHandleMap
            /// maps those ids back to SystemName values for the Clip bulk reads. Because this is a
            /// struct, a copy taken from the dictionary does not see later changes, so waiters
            /// fetch the entry again after the wait.
            /// </summary>
            public AutoResetEvent ready;
            public Dictionary<int, byte[]> ParameterData;
            public Dictionary<int, SystemName> ParameterHandleMap;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Pending requests, keyed by the handle that ReadMultipleData returns. The requesting
        /// thread adds and removes entries while the callback fills them on a thread-pool thread,
        /// so every access in this class takes a lock on this dictionary. An entry lives from
        /// registration until the waiter takes it back after its event is set.
        /// </summary>
        private Dictionary<int, RequestInformation> m_RequestReturnStatus = new Dictionary<int,RequestInformation>();
        /// <summary>
        /// Supplies ModuleId, which selects the decoder, and the record tables that receive every
        /// value read. The read methods use it without a null check, so it must be non-null before
        /// any read is started.
        /// </summary>
        private ILibraryInterface iLibrary = null;
        private string m_EcmId = string.Empty;
        /// <summary>
        /// Filled by ReadFaultCodesClip and ReadFaultCodesCpp. Each read clears these same
        /// instances and refills them, so they only ever hold the latest read.
        /// </summary>
        private Collection<FaultData> m_ActiveFaults = null;
        private Collection<FaultData> m_InactiveFaults = null;
        /// <summary>
        /// RoadRelay fault lists, cleared and refilled only by ReadFaultCodesRR.
        /// </summary>
        private Collection<RoadRelayFaultData> m_RoadRelayActiveFaults = null;
        private Collection<RoadRelayFaultData> m_RoadRelayInactiveFaults = null;
        /// <summary>
        /// Trip count reported by the device in the last ReadEcmTripDataRR; stays 0 until that read
        /// runs.
        /// </summary>
        private int m_NumTrips = 0;
        /// <summary>
        /// Rows are trips and columns are trip record indexes: element [t, i] is a copy of trip
        /// record i taken right after trip t was decoded. Null until ReadEcmTripDataRR runs.
        /// </summary>
        private TripStructure[,] m_TripData2D = null;
        /// <summary>
        /// Driver id strings in record order. ReadEcmTripDataRR and ReadRRDriverIdData both replace
        /// the array, and ReadFaultCodesRR indexes into it to name the driver of RoadRelay4 faults.
        /// </summary>
        private string[] m_DriverIDs = null;
        #endregion

        #region Properties
        /// <summary>
        /// Gets ecm id representation
        /// </summary>
        public string EcmIdString
        {
            get { return m_EcmId; }
        }

        /// <summary>
        /// Gets the active faults
        /// </summary>
        public Collection<FaultData> ActiveFaults
        {
            // Returns the field itself, not a copy. ReadFaultCodes clears and refills the same
            // instance, so a reference a caller keeps always shows the newest contents, including
            // an empty list while a read is running.
            get { return m_ActiveFaults; }
        }

        /// <summary>
        /// Gets the inactive faults
        /// </summary>
        public Collection<FaultData> InactiveFaults
        {
            get { return m_InactiveFaults; }
        }

        /// <summary>
        /// Gets the active faults
        /// </summary>
        public Collection<RoadRelayFaultData> RoadRelayActiveFaults
        {
            get { return m_RoadRelayActiveFaults; }
        }

        /// <summary>
        /// Gets the inactive faults
        /// </summary>
        public Collection<RoadRelayFaultData> RoadRelayInactiveFaults
        {
            get { return m_RoadRelayInactiveFaults; }
        }
        #endregion

        #region Methods
        #region Constructors/Destructor
        /// <summary>
        /// Creates an instance of this object
        /// </summary>
        /// <param name="library">Library the object is associated with</param>
        public ReadEcmData(ILibraryInterface library)
        {
            // The library is stored before anything else because every read method dispatches on
            // its ModuleId and writes into its tables.
            iLibrary = library;
            // InstructionListener is assigned as Listener so that completions of asynchronous
            // reads reach this object. It is the only code here that leads to the events of
            // pending requests being set, so without it MultipleReadRequest and the
            // module-information reads would always wait until their time limits ran out.
            Listener = InstructionListener;
            // The four fault collections are created once here; the fault reads afterwards only
            // clear and refill them, so the property values never change identity.
            m_ActiveFaults = new Collection<FaultData>();
            m_InactiveFaults = new Collection<FaultData>();
            m_RoadRelayActiveFaults = new Collection<RoadRelayFaultData>();
            m_RoadRelayInactiveFaults = new Collection<RoadRelayFaultData>();
            // A null library skips the ClientId choice. For any module other than RoadRelay4 and
            // RoadRelay5, ClientId is set to 255; RoadRelay modules leave ClientId as it already
            // stands.
            if (library != null)
            {
                if (library.ModuleId != EcmId.RoadRelay4 && library.ModuleId != EcmId.RoadRelay5)
                {
                    ClientId = 255;
                }
            }
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~ReadEcmData()
        {
            // Passes false, so the finalizer does not touch the request events; only Dispose()
            // closes them.
            Dispose(false);
        }
        #endregion

        #region IReadEcmDataInterface Members
        /// <summary>
        /// Reads feature data from the ECM
        /// </summary>
        public void ReadEcmFeatureData()
        {
            // In demo mode nothing is read and the feature table keeps its current values.
            // Otherwise CORE2 takes the Clip bulk read, RoadRelay4/5 the RR read and any other
            // module the Cpp read. Exceptions from these reads, such as IpclException for a failed
            // bulk request, reach the caller unchanged.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmFeatureDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    ReadEcmFeatureDataRR();
                }
                else
                {
                    ReadEcmFeatureDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads feature data from the ECM
        /// </summary>
        /// <param name="readType">What type of read should be performed</param>
        public void ReadEcmFeatureData(ReadType readType)
        {
            // Routes to the same readers as the parameterless overload above.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmFeatureDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    ReadEcmFeatureDataRR();
                }
                else
                {
                    ReadEcmFeatureDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads feature data from the ECM
        /// </summary>
        /// <param name="systemName">Name of the feature to read</param>
        /// <param name="theValue">TheValue read from the ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        public bool ReadEcmFeatureData(SystemName systemName, ref bool theValue)
        {
            // Demo mode returns true without reading. Otherwise the result comes from the module's
            // single-feature reader: for Clip and Cpp it is false for a feature flagged
            // NoAvailable and else the feature's OldValue after the read, and for RR it is true
            // once the feature array loads. The value read is also returned through theValue.
            if (!EcmManager.Instance.DemoMode)
            {
                bool canRead = false;
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    canRead = ReadEcmFeatureDataClip(systemName, ref theValue);
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    canRead = ReadEcmFeatureDataRR(systemName, ref theValue);
                }
                else
                {
                    canRead = ReadEcmFeatureDataCpp(systemName, ref theValue);
                }

                return canRead;
            }
            return true;
        }

        /// <summary>
        /// Reads dataplate data from the ECM
        /// </summary>
        public void ReadEcmDataplateData()
        {
            // RoadRelay4/5 have no dataplate reader, so for them the call changes nothing. CORE2
            // and the other modules refresh every readable dataplate record.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmDataplateDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                }
                else
                {
                    ReadEcmDataplateDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads dataplate data from the ECM
        /// </summary>
        /// <param name="readType">What type of read should be performed</param>
        public void ReadEcmDataplateData(ReadType readType)
        {
            // Routes to the same readers as the parameterless overload above.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmDataplateDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                }
                else
                {
                    ReadEcmDataplateDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads dataplate data from the ECM
        /// </summary>
        /// <param name="systemName">Name of the dataplate to read</param>
        /// <param name="theValue">TheValue read from the ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        public bool ReadEcmDataplateData(SystemName systemName, ref string theValue)
        {
            // Demo mode returns true. RoadRelay4/5 return false without any read; CORE2 and the
            // other modules return their single reader's flag.
            if (!EcmManager.Instance.DemoMode)
            {
                bool canRead = false;
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    canRead = ReadEcmDataplateDataClip(systemName, ref theValue);
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    canRead = false;
                }
                else
                {
                    canRead = ReadEcmDataplateDataCpp(systemName, ref theValue);
                }
                return canRead;
            }
            return true;
        }

        /// <summary>
        /// Reads password data from the ECM
        /// </summary>
        public void ReadEcmPasswordData()
        {
            // Non-CORE2, non-RoadRelay modules go through ReadEcmPasswordDataCpp, which reads,
            // converts and decrypts each readable password into the password table. RoadRelay does
            // nothing.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmPasswordDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                }
                else
                {
                    ReadEcmPasswordDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads password data from the ECM
        /// </summary>
        /// <param name="readType">What type of read should be performed</param>
        public void ReadEcmPasswordData(ReadType readType)
        {
            // Routes to the same readers as the parameterless overload above.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmPasswordDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                }
                else
                {
                    ReadEcmPasswordDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads password data from the ECM
        /// </summary>
        /// <param name="systemName">Name of the password to read</param>
        /// <param name="theValue">TheValue read from the ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        public bool ReadEcmPasswordData(SystemName systemName, ref string theValue)
        {
            // Demo mode returns true; RoadRelay4/5 return false without a read.
            if (!EcmManager.Instance.DemoMode)
            {
                bool canRead = false;
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    canRead = ReadEcmPasswordDataClip(systemName, ref theValue);
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    canRead = false;
                }
                else
                {
                    canRead = ReadEcmPasswordDataCpp(systemName, ref theValue);
                }
                return canRead;
            }
            return true;
        }

        /// <summary>
        /// Reads monitor data from the ECM
        /// </summary>
        public bool ReadEcmMonitorData()
        {
            // canRead starts false, but demo mode returns true before it is used. RoadRelay4/5
            // return false. The Clip and Cpp bulk reads return true on success and throw on
            // failure, so false is only seen for RoadRelay.
            bool canRead = false;
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    canRead = ReadEcmMonitorDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    canRead = false;
                }
                else
                {
                    canRead = ReadEcmMonitorDataCpp();
                }
                return canRead;
            }
            return true;
        }

        /// <summary>
        /// Reads monitor data from the ECM
        /// </summary>
        /// <param name="systemName">Name of the monitor to read</param>
        /// <param name="theValue">TheValue read from the ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        public bool ReadEcmMonitorData(SystemName systemName, ref double theValue)
        {
            // Demo mode returns true; RoadRelay4/5 return false. Clip and Cpp return false only
            // for a monitor flagged NoAvailable, and otherwise true together with the value in
            // theValue when the monitor is readable.
            if (!EcmManager.Instance.DemoMode)
            {
                bool canRead = false;
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    canRead = ReadEcmMonitorDataClip(systemName, ref theValue);
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    canRead = false;
                }
                else
                {
                    canRead = ReadEcmMonitorDataCpp(systemName, ref theValue);
                }
                return canRead;
            }
            return true;
        }

        /// <summary>
        /// Reads Maintenance monitor data from the ECM
        /// </summary>
        public void ReadEcmMaintenanceMonitorData()
        {
            // Both readers throw MaintenanceMonitorNotSupportedException when the library holds no
            // maintenance records, and the Cpp reader also throws
            // MaintenanceMonitorDisabledException when the feature is switched off. RoadRelay does
            // nothing.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmMaintenanceMonitorDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                }
                else
                {
                    ReadEcmMaintenanceMonitorDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads trim data from the ECM
        /// </summary>
        public void ReadEcmTrimData()
        {
            // Each module family has a trim reader here; RoadRelay4/5 read only the periodic
            // parameters listed in the config table.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmTrimDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    ReadEcmTrimDataRR();
                }
                else
                {
                    ReadEcmTrimDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads trim data from the ECM
        /// </summary>
        /// <param name="readType">What type of read should be performed</param>
        public void ReadEcmTrimData(ReadType readType)
        {
            // Routes to the same readers as the parameterless overload above.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmTrimDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    ReadEcmTrimDataRR();
                }
                else
                {
                    ReadEcmTrimDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads trim data from the ECM
        /// </summary>
        /// <param name="systemName">Name of the trim to read</param>
        /// <param name="theValue">TheValue read from the ECM</param>
        /// <param name="min">min Allowed value</param>
        /// <param name="max">max Allowed value</param>
        /// <returns>Flag denoting if the read was performed</returns>
        public bool ReadEcmTrimData(SystemName systemName, ref double theValue, ref double min, ref double max)
        {
            // For the Clip and Cpp readers min and max change only when the trim is actually read
            // from the ECM; otherwise the caller's values stay. The RR reader always sets them
            // from the trim record. In demo mode nothing changes and true is returned.
            if (!EcmManager.Instance.DemoMode)
            {
                bool canRead = false;
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    canRead = ReadEcmTrimDataClip(systemName, ref theValue, ref min, ref max);
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    canRead = ReadEcmTrimDataRR(systemName, ref theValue, ref min, ref max);
                }
                else
                {
                    canRead = ReadEcmTrimDataCpp(systemName, ref theValue, ref min, ref max);
                }
                return canRead;
            }
            return true;
        }

        /// <summary>
        /// Reads trip data from the ECM
        /// </summary>
        public void ReadEcmTripData()
        {
            // Each module family has a trip reader; the RR reader also fills the per-trip arrays
            // returned by GetTripData and GetDriverIDs.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmTripDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    ReadEcmTripDataRR();
                }
                else
                {
                    ReadEcmTripDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads trip data from the ECM
        /// </summary>
        /// <param name="readType">What type of read should be performed</param>
        public void ReadEcmTripData(ReadType readType)
        {
            // Routes to the same readers as the parameterless overload above.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmTripDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    ReadEcmTripDataRR();
                }
                else
                {
                    ReadEcmTripDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads trip data from the ECM
        /// </summary>
        /// <param name="systemName">Name of the trim to read</param>
        /// <param name="theValue">TheValue read from the ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        public bool ReadEcmTripData(SystemName systemName, ref double theValue)
        {
            // Demo mode returns true. The Clip, RR and Cpp single readers all return true unless
            // they throw, and pass the value back through theValue.
            if (!EcmManager.Instance.DemoMode)
            {
                bool canRead = false;
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    canRead = ReadEcmTripDataClip(systemName, ref theValue);
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    canRead = ReadEcmTripDataRR(systemName, ref theValue);
                }
                else
                {
                    canRead = ReadEcmTripDataCpp(systemName, ref theValue);
                }
                return canRead;
            }
            return true;
        }

        /// <summary>
        /// Reads sudden decel data from the ECM
        /// </summary>
        public void ReadEcmSuddenDecelData()
        {
            // The Clip and Cpp readers throw SuddenDecelNotSupportedException when the library has
            // no sudden-decel records and SuddenDecelDisabledException when the log enable flag is
            // off; the RR reader has neither check.
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmSuddenDecelDataClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    ReadEcmSuddenDecelDataRR();
                }
                else
                {
                    ReadEcmSuddenDecelDataCpp();
                }
            }
        }

        /// <summary>
        /// Reads the current faults
        /// </summary>
        /// <returns>True of False indicating if the command was processed</returns>
        public bool ReadFaultCodes()
        {
            // True means the fault collections were refreshed. The Clip reader returns false when
            // the ECM reports no fault records; the RR and Cpp readers return true after filling
            // their lists or throw on a failed read.
            bool canRead = false;
            if (!EcmManager.Instance.DemoMode)
            {
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    canRead = ReadFaultCodesClip();
                }
                else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    canRead = ReadFaultCodesRR();
                }
                else
                {
                    canRead = ReadFaultCodesCpp();
                }
                return canRead;
            }
            return true;
        }

        /// <summary>
        /// This is for reading CORE data from ECM
        /// </summary>
        public void ReadEcmDutyCycleData()
        {
            // Only CORE2 has a duty cycle reader; every other module leaves the duty cycle table
            // unchanged.
            if (!EcmManager.Instance.DemoMode)
            {
                //Analyze if software is connected to an Interface Module
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadEcmDutyCycleDataClip();
                }
            }
        }

        /// <summary>
        /// This is for reading CORE data from ECM
        /// </summary>
        public void ReadAfterTreatmentData()
        {
            // Only CORE2 has an after-treatment reader; every other module leaves the
            // after-treatment table unchanged.
            if (!EcmManager.Instance.DemoMode)
            {
                //Analyze if software is connected to an Interface Module
                if (iLibrary.ModuleId == EcmId.CORE2)
                {
                    ReadAfterTreatmentDataClip();
                }
            }
        }

        /// <summary>
        /// Reads the module information from the connected module
        /// </summary>
        /// <returns>Device information structure</returns>
        public DeviceInformationStructure QueryModuleInformation()
        {
            // Every module other than CORE2, RoadRelay included, goes through the Cpp module read.
            // Demo mode is not checked here, unlike the other public reads.
            if (iLibrary.ModuleId != EcmId.CORE2)
            {
                return ReadModuleDataCpp();
            }
            return ReadModuleDataClip();
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Releases the resources held by this object
        /// </summary>
        public void Dispose()
        {
            // Closes the request events once; GC.SuppressFinalize then stops the finalizer from
            // running, whose Dispose(false) would do nothing anyway.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the wait handles of pending requests
        /// </summary>
        /// <param name="disposing">True when called from Dispose</param>
        private void Dispose(bool disposing)
        {
            // Only the events of requests still in the dictionary are closed. A request that has
            // already been taken back by its waiter was removed and is not touched here.
            if (disposing)
            {
                lock (m_RequestReturnStatus)
                {
                    foreach (KeyValuePair<int, RequestInformation> kvp in m_RequestReturnStatus)
                    {
                        kvp.Value.ready.Close();
                    }
                }
            }
        }
        #endregion

        #region IPCL Callback handler
        /// <summary>
        /// Method gets invoked when the asynchronous read completes.
        /// </summary>
        /// <param name="handle">Handle returned from ECM</param>
        /// <param name="code">TheValue returned from callback</param>
        private void InstructionListener(int handle, int code)
        {
            // Any completion code other than 222 queues the data fetch to the thread pool with the
            // handle boxed as the state object, so the listener returns quickly. Code 222 sets the
            // waiter's event at once without any data, so its ParameterData stays null and the
            // requester takes its no-data path; in MultipleReadRequest that path asks
            // GetLastErrorInformation which names to drop and repeats the request.
            if ((code != 222))
            {
                ThreadPool.QueueUserWorkItem(ProcessIpclCallbackData, handle);
            }
            else
            {
                // A handle that nobody registered, or one already removed, is ignored because of
                // the ContainsKey check under the lock.
                lock (m_RequestReturnStatus)
                {
                    if (m_RequestReturnStatus.ContainsKey(handle))
                    {
                        m_RequestReturnStatus[handle].ready.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Processes IPCL callback data onto a UI thread
        /// </summary>
        /// <param name="handle">Handle returned from ECM</param>
        private void ProcessIpclCallbackData(object handle)
        {
            // The state object is the boxed int queued by InstructionListener, turned back into
            // the handle.
            int currHandle = Convert.ToInt32(handle, ResourceFileManager.FormatProvider);

            // The callback runs on a pool thread, so the dictionary is only used under its lock.
            lock (m_RequestReturnStatus)
            {
                // TryGetValue returns a copy of the struct; the entry is only changed when the
                // copy is written back further down.
                if (m_RequestReturnStatus.TryGetValue(currHandle,out RequestInformation request))
                {
                    // Buffers are sized from the requested parameter count at 20 data bytes per
                    // parameter: a request for 3 parameters gets a 60-byte data buffer and 3-slot
                    // length and id arrays.
                    byte[] dataBuffer = new byte[request.count * 20];
                    short[] lengthBuffer = new short[request.count];
                    short numParamsReturned = 0;
                    int[] idReturnBuffer = new int[request.count];
                    int currBytePos = 0;

                    // A non-zero result from GetDataEx leaves the entry without data and without a
                    // signal, so the waiting thread reaches the end of its WaitOne limit and
                    // throws TimeoutException.
                    if (GetDataEx(currHandle, ref numParamsReturned, idReturnBuffer, lengthBuffer, dataBuffer) != 0)
                    {
                        return;
                    }

                    request.ParameterData = new Dictionary<int, byte[]>();
                    // Values arrive packed back to back in dataBuffer, and lengthBuffer[i] gives
                    // how many bytes belong to idReturnBuffer[i]. With lengths 4, 8 and 4 the
                    // slices start at 0, 4 and 12. A repeated id keeps its first slice, but
                    // currBytePos still moves past the repeat so the slices after it stay aligned.
                    for (int i = 0; i < numParamsReturned; i++)
                    {
                        if (!request.ParameterData.ContainsKey(idReturnBuffer[i]))
                        {
                            byte[] data = new byte[lengthBuffer[i]];
                            Array.Copy(dataBuffer, currBytePos, data, 0, lengthBuffer[i]);
                            request.ParameterData.Add(idReturnBuffer[i], data);
                        }
                        currBytePos += lengthBuffer[i];
                    }

                    // Writes the updated struct copy back so the waiter sees ParameterData; a handle
                    // not found stores nothing, so its later registration is not blocked.
                    m_RequestReturnStatus[currHandle] = request;
                    // Every registered entry carries its event; the check keeps an entry without one
                    // from throwing.
                    if (m_RequestReturnStatus[currHandle].ready != null)
                    {
                        m_RequestReturnStatus[currHandle].ready.Set();
                    }
                }
            }
        }

        #endregion

        #region Read methods for clip protocol specification

        /// <summary>
        /// Reads feature information from ECM
        /// </summary>
        private void ReadEcmFeatureDataClip()
        {
            // Collects every feature whose TIS is supported and which is readable into one
            // name-to-SystemName map, fetches them all with a single MultipleReadRequest and
            // writes the decoded states back. Features with an unsupported TIS lose all operations
            // unless AlternateTisAvailable is set, so later reads skip them. A failed bulk read
            // surfaces as an IpclException carrying the last IPCL error description.
            FeatureStructure feature;
            Dictionary<string, SystemName> systemNamesToLookup = new Dictionary<string, SystemName>();
            RequestInformation requestInfo;

            for (int i = 0; i < iLibrary.FeatureData.Count; i++)
            {
                feature = iLibrary.FeatureData.RetrieveFeatureRecord(i);
                // ErrorMessage is cleared and stored before the support check, so a message left
                // from an earlier read is removed even for features that are then skipped.
                feature.ErrorMessage = string.Empty;
                iLibrary.FeatureData.SetFeatureRecord(feature);
                // TisIdDictionary must contain every feature's SystemNameId; a missing key throws
                // KeyNotFoundException and aborts the whole read before anything is requested.
                if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[feature.SystemNameId]))
                {
                    if ((feature.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        // The map is keyed by ECM name, so two features with the same
                        // EcmSystemName make Add throw ArgumentException.
                        systemNamesToLookup.Add(feature.EcmSystemName, feature.SystemNameId);
                    }
                }
                else
                {
                    if (((feature.Operations & OperationTypes.AlternateTisAvailable) == 0))
                    {
                        feature.Operations = OperationTypes.None;
                    }
                    iLibrary.FeatureData.SetFeatureRecord(feature);
                }
            }

            // The map may be split into batches of 255 names inside MultipleReadRequest; the
            // returned structure holds the merged results of all batches that succeeded.
            requestInfo = MultipleReadRequest(systemNamesToLookup);

            // MultipleReadRequest catches its own exceptions, so a null ParameterData is the only
            // sign that no data came back. That includes an empty request map, for example when no
            // feature is readable.
            if (requestInfo.ParameterData != null)
            {
                foreach (KeyValuePair<int, byte[]> kvp in requestInfo.ParameterData)
                {
                    // ParameterHandleMap turns the numeric id returned by the ECM back into the
                    // SystemName used to find the record.
                    feature = iLibrary.FeatureData.RetrieveFeatureRecord(requestInfo.ParameterHandleMap[kvp.Key]);
                    // A feature counts as enabled only when its first four bytes hold exactly 1; 0
                    // or any other number reads as disabled. New, Old and Desired values are all
                    // set, so the record starts with no pending change.
                    bool state = BitConverter.ToUInt32(kvp.Value, 0) == 1;
                    feature.NewValue = state;
                    feature.OldValue = state;
                    feature.DesiredValue = state;
                    iLibrary.FeatureData.SetFeatureRecord(feature);
                }
            }
            else
            {
                EcmManager.IpclErrorInformation errorInformation = new EcmManager.IpclErrorInformation();
                GetLastErrorInformation(ref errorInformation);
                throw new IpclException(errorInformation.ErrorDescription);
            }
        }

        /// <summary>
        /// Reads feature information from ECM
        /// </summary>
        /// <param name="systemName">Id of the feature to read</param>
        /// <returns><paramref name="theValue"/>TheValue read</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmFeatureDataClip(SystemName systemName, ref bool theValue)
        {
            // Returns false straight away for features flagged NoAvailable. Otherwise the result
            // is the feature's OldValue: freshly read when ReadFromEcm is set, or the stored value
            // when it is not.
            FeatureStructure feature = iLibrary.FeatureData.RetrieveFeatureRecord(systemName);
            feature.ErrorMessage = string.Empty;
            iLibrary.FeatureData.SetFeatureRecord(feature);

            if ((feature.Operations & OperationTypes.NoAvailable) == OperationTypes.NoAvailable)
            {
                return false;
            }

            if ((feature.Operations & OperationTypes.ReadFromEcm) == OperationTypes.ReadFromEcm)
            {
                // Four bytes hold the 32-bit value; in this single read any non-zero number counts
                // as enabled, so a stored 2 reads as true.
                byte[] data = new byte[4];
                
                try
                {
                    // An IpclException is logged at debugging level and thrown again wrapped in a
                    // new IpclException, so callers get one fixed message with the original as the
                    // inner exception.
                    ReadDataSync(feature.EcmSystemName, ref data);
                }
                catch (IpclException ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Debugging, ex);
                    throw new IpclException("Error occurred during feature parameter read", ex);
                }

                theValue = BitConverter.ToUInt32(data, 0) != 0;
                feature.NewValue = theValue;
                feature.OldValue = theValue;
                feature.DesiredValue = theValue;
                iLibrary.FeatureData.SetFeatureRecord(feature);
            }
            return feature.OldValue;
        }

        /// <summary>
        /// Reads Dataplate information from ECM
        /// </summary>
        private void ReadEcmDataplateDataClip()
        {
            // customerInfoAware records whether any of the five Ver2 customer fields is readable.
            // Those fields are kept out of the bulk request and read one at a time after it.
            bool customerInfoAware = false;
            DataplateStructure dataplate;
            Dictionary<string, SystemName> systemNamesToLookup = new Dictionary<string, SystemName>();
            RequestInformation requestInfo;

            for (int i = 0; i < iLibrary.DataplateData.Count; i++)
            {
                dataplate = iLibrary.DataplateData.RetrieveDataplateRecord(i);
                dataplate.ErrorMessage = string.Empty;
                iLibrary.DataplateData.SetDataplateRecord(dataplate);
                // Dataplates with an unsupported TIS get Operations None unconditionally, unlike
                // features and trims, which keep theirs when an alternate TIS is available.
                if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[dataplate.SystemNameId]))
                {
                    if ((dataplate.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        if (dataplate.SystemNameId == SystemName.Customer_Location_Ver2 || 
                            SystemName.Customer_Name_Ver2 == dataplate.SystemNameId || 
                            SystemName.OEM_Vehicle_Or_Equipment_Model_Ver2 == dataplate.SystemNameId || 
                            SystemName.Unit_Number_Ver2 == dataplate.SystemNameId || 
                            SystemName.OEM_Name_Ver2 == dataplate.SystemNameId)
                        {
                            customerInfoAware = true;
                        }
                        else
                        {
                            systemNamesToLookup.Add(dataplate.EcmSystemName, dataplate.SystemNameId);
                        }
                    }
                }
                else
                {
                    dataplate.Operations = OperationTypes.None;
                    iLibrary.DataplateData.SetDataplateRecord(dataplate);
                }
            }

            // The Ver2 customer fields are not part of this request; all other readable dataplates
            // come back in the one merged result.
            requestInfo = MultipleReadRequest(systemNamesToLookup);

            if (requestInfo.ParameterData != null)
            {
                foreach (KeyValuePair<int, byte[]> kvp in requestInfo.ParameterData)
                {
                    dataplate = iLibrary.DataplateData.RetrieveDataplateRecord(requestInfo.ParameterHandleMap[kvp.Key]);

                    string state;
                    // With the Float flag the first four bytes are printed as an unsigned integer,
                    // so a value of 1234 is stored as the text "1234". Otherwise the whole slice
                    // is decoded as ASCII, including any NUL padding the ECM returns.
                    if ((dataplate.Operations & OperationTypes.Float) > 0)
                    {
                        state = BitConverter.ToUInt32(kvp.Value, 0).ToString(ResourceFileManager.FormatProvider);
                    }
                    else
                    {
                        state = Encoding.ASCII.GetString(kvp.Value);
                    }

                    dataplate.OldValue = state;
                    dataplate.NewValue = state;
                    dataplate.DesiredValue = state;
                    
                    iLibrary.DataplateData.SetDataplateRecord(dataplate);
                }
            }
            else
            {
                EcmManager.IpclErrorInformation errorInformation = new EcmManager.IpclErrorInformation();
                GetLastErrorInformation(ref errorInformation);
                throw new IpclException(errorInformation.ErrorDescription);
            }

            // Each Ver2 field goes through the single read. The first exception stops the
            // remaining fields and is only logged, so a failing customer field never fails the
            // dataplate read as a whole. value is only a scratch argument; the results land in the
            // records.
            if (customerInfoAware)
            {
                try
                {
                    string value = string.Empty;
                    ReadEcmDataplateDataClip(SystemName.Customer_Name_Ver2, ref value);
                    ReadEcmDataplateDataClip(SystemName.Customer_Location_Ver2, ref value);
                    ReadEcmDataplateDataClip(SystemName.OEM_Vehicle_Or_Equipment_Model_Ver2, ref value);
                    ReadEcmDataplateDataClip(SystemName.OEM_Name_Ver2, ref value);
                    ReadEcmDataplateDataClip(SystemName.Unit_Number_Ver2, ref value);
                }
                catch (Exception e)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Debugging, e);
                }
            }
        }

        /// <summary>
        /// Reads dataplate information from ECM
        /// </summary>
        /// <param name="systemName">Id of the Dataplate to read</param>
        /// <returns><paramref name="theValue"/>Value read</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmDataplateDataClip(SystemName systemName, ref string theValue)
        {
            // Unlike the bulk read, this checks TIS support itself. An unsupported dataplate is
            // switched to None and false is returned; a supported one returns true even when
            // ReadFromEcm is not set and nothing is read.
            DataplateStructure dataplate = iLibrary.DataplateData.RetrieveDataplateRecord(systemName);
            dataplate.ErrorMessage = string.Empty;
            iLibrary.DataplateData.SetDataplateRecord(dataplate);
            if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[dataplate.SystemNameId]))
            {
                if ((dataplate.Operations & OperationTypes.ReadFromEcm) > 0)
                {
                    // The buffer is the record's MaximumLength, so the ASCII text has exactly that
                    // many characters before NULs are removed.
                    byte[] data = new byte[dataplate.MaximumLength];
                    try
                    {
                        ReadDataSync(dataplate.EcmSystemName, ref data);
                    }
                    catch (IpclException ex)
                    {
                        LoggingManager.Logger.Log(LoggingLevels.Debugging, ex);
                        throw new IpclException("Error occurred during Dataplate parameter read", ex);
                    }
                    theValue = Encoding.ASCII.GetString(data);
                    // Only OldValue has its NUL characters removed; theValue, NewValue and
                    // DesiredValue keep the padded text as decoded.
                    dataplate.OldValue = (theValue).Replace("\0", "");
                    dataplate.NewValue = theValue;
                    dataplate.DesiredValue = theValue;
                    iLibrary.DataplateData.SetDataplateRecord(dataplate);
                }
                return true;
            }
            dataplate.Operations = OperationTypes.None;
            iLibrary.DataplateData.SetDataplateRecord(dataplate);
            return false;
        }

        /// <summary>
        /// Reads password information from ECM
        /// </summary>
        private void ReadEcmPasswordDataClip()
        {
        }

        /// <summary>
        /// Reads password information from ECM
        /// </summary>
        /// <param name="systemName">Id of the password to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmPasswordDataClip(SystemName systemName, ref string theValue)
        {
            return false;
        }

        /// <summary>
        /// Reads monitor information from ECM
        /// </summary>
        private bool ReadEcmMonitorDataClip()
        {
            // Same bulk pattern as the feature read, but ErrorMessage is not cleared and a monitor
            // record is written back only when its TIS is unsupported or when data arrives for it.
            // Returns true after storing the values; a null result throws with the last IPCL error
            // description.
            MonitorStructure monitor;
            Dictionary<string, SystemName> systemNamesToLookup = new Dictionary<string, SystemName>();
            RequestInformation requestInfo;

            for (int i = 0; i < iLibrary.MonitorData.Count; i++)
            {
                monitor = iLibrary.MonitorData.RetrieveMonitorRecord(i);
                // A SystemNameId missing from TisIdDictionary throws KeyNotFoundException before
                // any request is made.
                if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[monitor.SystemNameId]))
                {
                    if ((monitor.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        systemNamesToLookup.Add(monitor.EcmSystemName, monitor.SystemNameId);
                    }
                }
                else
                {
                    monitor.Operations = OperationTypes.None;
                    iLibrary.MonitorData.SetMonitorRecord(monitor);
                }
            }

            requestInfo = MultipleReadRequest(systemNamesToLookup);

            if (requestInfo.ParameterData != null)
            {
                foreach (KeyValuePair<int, byte[]> kvp in requestInfo.ParameterData)
                {
                    monitor = iLibrary.MonitorData.RetrieveMonitorRecord(requestInfo.ParameterHandleMap[kvp.Key]);
                    double state = 0.0;

                    // The order of tests matters: the Float flag wins and reads an 8-byte double;
                    // otherwise a 4-byte slice, or any Selection monitor, is read as UInt32; an
                    // 8-byte slice without Float is also a double. Any other length leaves state
                    // at 0.0. A 4-byte slice holding 7 stores 7.0.
                    if ((monitor.Operations & OperationTypes.Float) == OperationTypes.Float)
                    {
                        state = BitConverter.ToDouble(kvp.Value, 0);
                    }
                    else if ((kvp.Value.Length == 4) || ((monitor.Operations & OperationTypes.Selection) == OperationTypes.Selection))
                    {
                        state = BitConverter.ToUInt32(kvp.Value, 0);
                    }
                    else if (kvp.Value.Length == 8)
                    {
                        state = BitConverter.ToDouble(kvp.Value, 0);
                    }
                    monitor.OldValue = state;
                    monitor.NewValue = state;
                    monitor.DesiredValue = state;
                    iLibrary.MonitorData.SetMonitorRecord(monitor);
                }
            }
            else
            {
                EcmManager.IpclErrorInformation errorInformation = new EcmManager.IpclErrorInformation();
                GetLastErrorInformation(ref errorInformation);
                throw new IpclException(errorInformation.ErrorDescription);
            }
            return true;
        }

        /// <summary>
        /// Reads monitor information from ECM
        /// </summary>
        /// <param name="systemName">Id of the monitor to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmMonitorDataClip(SystemName systemName, ref double theValue)
        {
            // Monitors flagged NoAvailable return false; every other monitor returns true, whether
            // or not ReadFromEcm caused a read.
            MonitorStructure monitor = iLibrary.MonitorData.RetrieveMonitorRecord(systemName);

            if ((monitor.Operations & OperationTypes.NoAvailable) == OperationTypes.NoAvailable)
            {
                return false;
            }

            // Only a monitor with the ReadFromEcm bit set is read; others return true with
            // theValue unchanged.
            if ((monitor.Operations & OperationTypes.ReadFromEcm) == OperationTypes.ReadFromEcm)
            {
                byte[] data = new byte[8];

                try
                {
                    ReadDataSync(monitor.EcmSystemName, ref data);
                }
                catch (IpclException ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Debugging, ex);
                    throw new IpclException("Error occurred during feature parameter read", ex);
                }

                // The 8-byte buffer is always decoded as a double, whatever the record's flags,
                // and stored through the SetMonitorRecord overload that takes a SystemName and a
                // value.
                theValue = BitConverter.ToDouble(data, 0);
                iLibrary.MonitorData.SetMonitorRecord(monitor.SystemNameId, theValue);
            }
            return true;
        }

        /// <summary>
        /// Reads maintenance monitor information from ECM
        /// </summary>
        private void ReadEcmMaintenanceMonitorDataClip()
        {
            // Reads the four interval totals, the operating mode and the three reset logs one
            // parameter at a time and stores them together as the Tag of the
            // OCM_Distance_Reset_Log record. Any IpclException from these reads is rethrown
            // wrapped, and then nothing is stored.
            MaintenanceMonitorStructure maintenanceMonitor;
            MaintenanceMonitorData maintenanceMonitorData = new MaintenanceMonitorData(0);
            double theMinimum = 0.0;
            double theMaximum = 0.0;
            double theValue = 0.0;
            // One 256-byte buffer is reused for every read; each read overwrites its start, so
            // every value is decoded right after its own read.
            byte[] dataBytes = new byte[256];

            // A missing or empty maintenance table is refused before any ECM traffic.
            if ((iLibrary.MaintenanceMonitorData == null) || (iLibrary.MaintenanceMonitorData.Count == 0))
            {
                throw new MaintenanceMonitorNotSupportedException();
            }

            try
            {
                // The record is fetched first so that its Tag can be replaced at the end; the
                // reads below do not depend on it.
                maintenanceMonitor = iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Distance_Reset_Log);
                ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Percent_Interval_Used).EcmSystemName, ref dataBytes);
                maintenanceMonitorData.IntervalUsed = BitConverter.ToDouble(dataBytes, 0);
                ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Distance_Since_Last_Reset).EcmSystemName, ref dataBytes);
                maintenanceMonitorData.DistanceUsed = BitConverter.ToDouble(dataBytes, 0);
                ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Time_Since_Last_Reset).EcmSystemName, ref dataBytes);
                maintenanceMonitorData.TimeUsed = BitConverter.ToDouble(dataBytes, 0);
                ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Fuel_Since_Last_Reset).EcmSystemName, ref dataBytes);
                maintenanceMonitorData.FuelUsed = BitConverter.ToDouble(dataBytes, 0);

                // The mode goes through the Cpp trim reader so that TrimData holds the new value
                // before GetTrimSelectionText turns it into display text; theMinimum and
                // theMaximum are scratch.
                ReadEcmTrimDataCpp(SystemName.OCM_Mode, ref theValue, ref theMinimum, ref theMaximum);
                TrimStructure trimStructure = iLibrary.TrimData.RetrieveTrimRecord(SystemName.OCM_Mode);
                maintenanceMonitorData.OperatingMode = iLibrary.TrimData.GetTrimSelectionText(trimStructure, false);

                ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Distance_Reset_Log).EcmSystemName, ref dataBytes);
                // Each reset log holds three 36-byte entries: four doubles at offsets 0, 8, 16 and
                // 24 and an int at 32. Entry 2 starts at 72 and ends at 108, inside the 256-byte
                // buffer. The fuel and time logs below use the same layout.
                for (int i = 0; i < 3; i++)
                {
                    int start = i * 36;
                    maintenanceMonitorData.TotalVehicleDistance.Add(BitConverter.ToDouble(dataBytes, start));
                    maintenanceMonitorData.DistanceSinceLastReset.Add(BitConverter.ToDouble(dataBytes, start + 8));
                    maintenanceMonitorData.DistanceMaxThreshold.Add(BitConverter.ToDouble(dataBytes, start + 16));
                    maintenanceMonitorData.DistanceAdjThreshold.Add(BitConverter.ToDouble(dataBytes, start + 24));
                    maintenanceMonitorData.DistanceFaultStatusElement.Add(BitConverter.ToInt32(dataBytes, start + 32));                    
                }

                ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Fuel_Reset_Log).EcmSystemName, ref dataBytes);
                for (int i = 0; i < 3; i++)
                {
                    int start = i * 36;
                    maintenanceMonitorData.TotalFuelUsed.Add(BitConverter.ToDouble(dataBytes, start));
                    maintenanceMonitorData.FuelSinceLastReset.Add(BitConverter.ToDouble(dataBytes, start + 8));
                    maintenanceMonitorData.FuelMaxThreshold.Add(BitConverter.ToDouble(dataBytes, start + 16));
                    maintenanceMonitorData.FuelAdjThreshold.Add(BitConverter.ToDouble(dataBytes, start + 24));
                    maintenanceMonitorData.FuelFaultStatusElement.Add(BitConverter.ToInt32(dataBytes, start + 32));
                }

                ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Time_Reset_Log).EcmSystemName, ref dataBytes);
                for (int i = 0; i < 3; i++)
                {
                    int start = i * 36;
                    maintenanceMonitorData.EngineRunTime.Add(BitConverter.ToDouble(dataBytes, start));
                    maintenanceMonitorData.TimeSinceLastReset.Add(BitConverter.ToDouble(dataBytes, start + 8));
                    maintenanceMonitorData.TimeMaxThreshold.Add(BitConverter.ToDouble(dataBytes, start + 16));
                    maintenanceMonitorData.TimeAdjThreshold.Add(BitConverter.ToDouble(dataBytes, start + 24));
                    maintenanceMonitorData.TimeFaultStatusElement.Add(BitConverter.ToInt32(dataBytes, start + 32));
                }

                maintenanceMonitor.Tag = maintenanceMonitorData;
                iLibrary.MaintenanceMonitorData.SetMaintenanceMonitorRecord(maintenanceMonitor);
            }
            catch (IpclException ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Debugging, ex);
                throw new IpclException("Error occurred during Maintenance Monitor parameter read", ex);
            }
        }

        /// <summary>
        /// Reads trim information from ECM
        /// </summary>
        private void ReadEcmTrimDataClip()
        {
            // Same flow as the feature bulk read: ErrorMessage is cleared, unsupported trims
            // without AlternateTisAvailable lose all operations, readable ones are fetched with
            // one MultipleReadRequest, and a null result throws with the last IPCL error
            // description.
            TrimStructure trim;
            Dictionary<string, SystemName> systemNamesToLookup = new Dictionary<string, SystemName>();
            RequestInformation requestInfo;

            for (int i = 0; i < iLibrary.TrimData.Count; i++)
            {
                trim = iLibrary.TrimData.RetrieveTrimRecord(i);
                trim.ErrorMessage = string.Empty;
                iLibrary.TrimData.SetTrimRecord(trim);
                // A SystemNameId missing from TisIdDictionary throws KeyNotFoundException and
                // stops the read.
                if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[trim.SystemNameId]))
                {
                    if ((trim.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        systemNamesToLookup.Add(trim.EcmSystemName, trim.SystemNameId);
                    }
                }
                else
                {
                    if ((trim.Operations & OperationTypes.AlternateTisAvailable) == 0)
                    {
                        trim.Operations = OperationTypes.None;
                    }
                    iLibrary.TrimData.SetTrimRecord(trim);
                }
            }

            requestInfo = MultipleReadRequest(systemNamesToLookup);

            if (requestInfo.ParameterData != null)
            {
                foreach (KeyValuePair<int, byte[]> kvp in requestInfo.ParameterData)
                {
                    trim = iLibrary.TrimData.RetrieveTrimRecord(requestInfo.ParameterHandleMap[kvp.Key]);
                    double state = 0.0;

                    // Float trims are read as a 4-byte single here, where Float monitors are
                    // doubles. Otherwise a 4-byte or Selection trim is UInt32 and an 8-byte one a
                    // double. A 2-byte slice without these flags stores 0.0. For example a 4-byte
                    // slice holding 3 stores 3.0.
                    if ((trim.Operations & OperationTypes.Float) == OperationTypes.Float)
                    {
                        state = BitConverter.ToSingle(kvp.Value, 0);
                    }
                    else if ((kvp.Value.Length == 4) || ((trim.Operations & OperationTypes.Selection) == OperationTypes.Selection))
                    {
                        state = BitConverter.ToUInt32(kvp.Value, 0);
                    }
                    else if(kvp.Value.Length == 8)
                    {
                        state = BitConverter.ToDouble(kvp.Value, 0);
                    }
                    trim.OldValue = state;
                    trim.NewValue = state;
                    trim.DesiredValue = state;
                    iLibrary.TrimData.SetTrimRecord(trim);
                }
            }
            else
            {
                EcmManager.IpclErrorInformation errorInformation = new EcmManager.IpclErrorInformation();
                GetLastErrorInformation(ref errorInformation);
                throw new IpclException(errorInformation.ErrorDescription);
            }
        }

        /// <summary>
        /// Reads trim information from ECM
        /// </summary>
        /// <param name="systemName">Id of the trim to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmTrimDataClip(SystemName systemName, ref double theValue, ref double min, ref double max)
        {
            // Returns false only when the TIS is unsupported and no alternate exists, after
            // switching the trim to None. Otherwise returns true, with theValue, min and max
            // changed only when ReadFromEcm is set.
            TrimStructure trim = iLibrary.TrimData.RetrieveTrimRecord(systemName);
            trim.ErrorMessage = string.Empty;
            iLibrary.TrimData.SetTrimRecord(trim);

            if (!iLibrary.IsTisSupported(iLibrary.TisIdDictionary[trim.SystemNameId]) && ((trim.Operations & OperationTypes.AlternateTisAvailable) == 0))
            {
                trim.Operations = OperationTypes.None;
                iLibrary.TrimData.SetTrimRecord(trim);
                return false;
            }

            if ((trim.Operations & OperationTypes.ReadFromEcm) == OperationTypes.ReadFromEcm)
            {
                byte[] data = new byte[8];

                try
                {
                    ReadDataSync(trim.EcmSystemName, ref data);
                }
                catch (IpclException ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Debugging, ex);
                    throw new IpclException("Error occurred during Dataplate parameter read", ex);
                }

                // The single read always decodes 8 bytes as a double, whatever the Float flag
                // says; min and max come from the library record, not the ECM.
                theValue = BitConverter.ToDouble(data, 0);
                trim.NewValue = theValue;
                trim.OldValue = theValue;
                trim.DesiredValue = theValue;
                iLibrary.TrimData.SetTrimRecord(trim);
                min = trim.Minimum;
                max = trim.Maximum;
            }
            return true;
        }

        /// <summary>
        /// Reads trip information from ECM
        /// </summary>
        private void ReadEcmTripDataClip()
        {
            // Bulk trip read. ErrorMessage is not touched, and a trip record is written back only
            // when its TIS is unsupported or when data arrives for it.
            TripStructure trip;
            Dictionary<string, SystemName> systemNamesToLookup = new Dictionary<string, SystemName>();
            RequestInformation requestInfo;

            for (int i = 0; i < iLibrary.TripData.Count; i++)
            {
                trip = iLibrary.TripData.RetrieveTripRecord(i);
                if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[trip.SystemNameId]))
                {
                    if ((trip.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        systemNamesToLookup.Add(trip.EcmSystemName, trip.SystemNameId);
                    }
                }
                else
                {
                    trip.Operations = OperationTypes.None;
                    iLibrary.TripData.SetTripRecord(trip);
                }
            }

            requestInfo = MultipleReadRequest(systemNamesToLookup);

            if (requestInfo.ParameterData != null)
            {
                foreach (KeyValuePair<int, byte[]> kvp in requestInfo.ParameterData)
                {
                    trip = iLibrary.TripData.RetrieveTripRecord(requestInfo.ParameterHandleMap[kvp.Key]);

                    // Float means a 4-byte single; otherwise the slice length picks UInt32 for 4
                    // bytes or a double for 8. Any other length leaves trip.Value as it was,
                    // though the record is still written back.
                    if ((trip.Operations & OperationTypes.Float) == OperationTypes.Float)
                    {
                        trip.Value = BitConverter.ToSingle(kvp.Value, 0);
                    }
                    else if (kvp.Value.Length == 4)
                    {
                        trip.Value = BitConverter.ToUInt32(kvp.Value, 0);
                    }
                    else if (kvp.Value.Length == 8)
                    {
                        trip.Value = BitConverter.ToDouble(kvp.Value, 0);
                    }
                    iLibrary.TripData.SetTripRecord(trip);
                }
            }
            else
            {
                EcmManager.IpclErrorInformation errorInformation = new EcmManager.IpclErrorInformation();
                GetLastErrorInformation(ref errorInformation);
                throw new IpclException(errorInformation.ErrorDescription);
            }
        }

        /// <summary>
        /// Reads trip information from ECM
        /// </summary>
        /// <param name="systemName">Id of the trip to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmTripDataClip(SystemName systemName, ref double theValue)
        {
            // An unsupported TIS switches the trip to None and still returns true; the method
            // returns true on every path that does not throw.
            TripStructure trip = iLibrary.TripData.RetrieveTripRecord(systemName);
            if (!iLibrary.IsTisSupported(iLibrary.TisIdDictionary[trip.SystemNameId]))
            {
                trip.Operations = OperationTypes.None;
                iLibrary.TripData.SetTripRecord(trip);
            }
            else if ((trip.Operations & OperationTypes.ReadFromEcm) == OperationTypes.ReadFromEcm)
            {
                // The buffer is trip.Length bytes, decoded by flags and length as the bulk read
                // does.
                byte[] data = new byte[trip.Length];

                try
                {
                    ReadDataSync(trip.EcmSystemName, ref data);
                }
                catch (IpclException ex)
                {
                    throw new IpclException("Error occurred during trip parameter read", ex);
                }

                if ((trip.Operations & OperationTypes.Float) == OperationTypes.Float)
                {
                    theValue = BitConverter.ToSingle(data, 0);
                }
                else if (data.Length == 4)
                {
                    theValue = BitConverter.ToUInt32(data, 0);
                }
                else if (data.Length == 8)
                {
                    theValue = BitConverter.ToDouble(data, 0);
                }
                trip.Value = theValue;
                iLibrary.TripData.SetTripRecord(trip);
            }
            return true;
        }

        /// <summary>
        /// Reads sudden decel information from ECM
        /// </summary>
        private void ReadEcmSuddenDecelDataClip()
        {
            // Reads the ECM run time and the threshold trim, checks the log enable flag, then
            // decodes the supported sudden-decel records into SuddenDecelValueStructure values
            // stored as their Tag. One 4000-byte buffer is reused for all reads.
            SuddenDecelStructure sdRecord;
            int recordCount = 0;
            byte[] buffer = new byte[4000];
            double value = 0.0;
            double min = 0.0;
            double max = 0.0;
            double panicStopThreshold = 0.0;
            // records is the number of sudden-decel records in the library; zero means the module
            // has none and the read is refused.
            long records = iLibrary.SuddenDecelData.Count;

            if (records == 0)
            {
                throw new SuddenDecelNotSupportedException();
            }

            /* If ECM Run Time is not support then skip getting it...*/
            try
            {
                // Only the run-time read may fail silently; a failure reading the threshold on the
                // next line propagates to the caller.
                ReadEcmTrimData(SystemName.ECM_Run_Time, ref value, ref min, ref max);
            }
            catch { }

            // Goes through the public trim router, which for CORE2 ends in ReadEcmTrimDataClip and
            // stores the threshold in TrimData.
            ReadEcmTrimData(SystemName.Sudden_Deceleration_Rate_Threshold, ref panicStopThreshold, ref min, ref max);

            sdRecord = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Sudden_Decel_Log_Enable);
            // The enable value is read into the shared buffer; the records below overwrite it.
            ReadDataSync(sdRecord.EcmSystemName, ref buffer);

            // Only the first byte of the enable value is tested; 0 means logging is off.
            if (buffer[0] == 0)
            {
                throw new SuddenDecelDisabledException();
            }

            // Visits record indexes 1 to records − 1; index 0 is not decoded. With 5 records the
            // loop reads indexes 1, 2, 3 and 4, unless the threshold record comes earlier and ends
            // the method.
            while ((recordCount + 1) < records)
            {
                sdRecord = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(recordCount + 1);
                // A record with an unsupported TIS is skipped and keeps its old Tag.
                if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[sdRecord.SystemNameId]))
                {
                    SuddenDecelValueStructure sdValue = new SuddenDecelValueStructure(0);
                    ReadDataSync(sdRecord.EcmSystemName, ref buffer);
                    // Reaching the threshold record stores its double and returns at once, so
                    // records after it in the table are not decoded.
                    if (sdRecord.SystemNameId == SystemName.Sudden_Deceleration_Rate_Threshold)
                    {
                        sdRecord.Value = BitConverter.ToDouble(buffer, 0);
                        iLibrary.SuddenDecelData.SetSuddenDecelRecord(sdRecord);
                        return;
                    }
                    sdValue.EcmRuntime = BitConverter.ToDouble(buffer, 0);

                    // Bytes 8 to 19 are twelve ASCII digits in the order month, day, two-digit
                    // year, hour, minute, second. A non-digit makes Convert.ToInt32 throw and ends
                    // the whole read.
                    string theDate = Encoding.ASCII.GetString(buffer, 8, 12);

                    int month = Convert.ToInt32(theDate.Substring(0, 2));
                    int day = Convert.ToInt32(theDate.Substring(2, 2));
                    int year = Convert.ToInt32(theDate.Substring(4, 2));
                    int hour = Convert.ToInt32(theDate.Substring(6, 2));
                    int minute = Convert.ToInt32(theDate.Substring(8, 2));
                    int second = Convert.ToInt32(theDate.Substring(10, 2));

                    // One fixed month/day/year combination marks an unset clock and gives a
                    // default DateTime. Two-digit years of 85 or more become 1900 + year, lower
                    // ones 2000 + year, so 90 becomes 1900 + 90 and 7 becomes 2000 + 7.
                    if ((month == 12) && (day == 31) && (year == 84))
                    {
                        sdValue.EcmRealTime = new DateTime();
                    }
                    else if (year >= 85)
                    {
                        sdValue.EcmRealTime = new DateTime(1900 + year, month, day, hour, minute, second, DateTimeKind.Utc);
                    }
                    else
                    {
                        sdValue.EcmRealTime = new DateTime(2000 + year, month, day, hour, minute, second, DateTimeKind.Utc);
                    }

                    // Ten 4-byte flags starting at offset 20 are packed most significant first:
                    // flag 0 ends in bit 9 and flag 9 in bit 0. If only flag 0 is non-zero,
                    // Validity is 512 and Valid is true.
                    for (int i = 0; i < 10; i++)
                    {
                        sdValue.Validity = sdValue.Validity << 1;
                        sdValue.Validity |= (BitConverter.ToUInt32(buffer, 20 + (i * 4)) < 1) ? 0 : 1;
                    }
                    sdValue.Valid = sdValue.Validity != 0;
                    // Air temperature at 60 and distance at 68 are doubles, ending at 76 where the
                    // samples start.
                    sdValue.AmbientAirTemperature = BitConverter.ToDouble(buffer, 60);
                    sdValue.VehicleTotalEngineDistance = BitConverter.ToDouble(buffer, 68);

                    SuddenDecelSample sample;
                    // 75 samples of 48 bytes start at offset 76: road speed 76, engine speed 84,
                    // brake 92, clutch 96, throttle 100, load 108, cruise 116, lamp 120. The last
                    // sample ends at 76 + 75 × 48 = 3676, inside the 4000-byte buffer.
                    for (int j = 0; j < 75; j++)
                    {
                        sample = new SuddenDecelSample();
                        sample.BrakeSwitchStatus = BitConverter.ToInt32(buffer, 92 + (j * 48));
                        sample.ClutchSwitchStatus = BitConverter.ToInt32(buffer, 96 + (j * 48));
                        sample.CruiseControlStatus = BitConverter.ToInt32(buffer, 116 + (j * 48));
                        sample.LampStatus = BitConverter.ToInt32(buffer, 120 + (j * 48));
                        sample.RoadSpeed = BitConverter.ToDouble(buffer, 76 + (j * 48));
                        sample.EngineSpeed = BitConverter.ToDouble(buffer, 84 + (j * 48));

                        sample.CommandedThrottle = BitConverter.ToDouble(buffer, 100 + (j * 48));
                        sample.PercentLoad = BitConverter.ToDouble(buffer, 108 + (j * 48));

                        sdValue.Samples.Add(sample);
                    }
                    sdRecord.Tag = sdValue;
                    iLibrary.SuddenDecelData.SetSuddenDecelRecord(sdRecord);
                }
                recordCount += 1;
            }
        }
        #endregion

        #region Methods for reading faults from an ECM
        /// <summary>
        /// Reads fault data using clip protocol specification
        /// </summary>
        private bool ReadFaultCodesClip()
        {
            // Both lists are cleared first, so a false return still leaves them empty.
            ActiveFaults.Clear();
            InactiveFaults.Clear();

            byte[] data = new byte[256*10];
            // _ECM_Faults is read as 12-byte records; the returned byte count divided by 12 gives
            // the record count, so 36 bytes mean 3 records. Bytes of an incomplete last record are
            // dropped by the integer division.
            int records = ReadDataSync("_ECM_Faults", ref data)/12;

            if (records <= 0)
            {
                return false;
            }

            StringBuilder configurationStringBuilder = new StringBuilder();
            configurationStringBuilder.Append(EcmManager.Instance.DeviceInfo.EcmId);
            configurationStringBuilder.Append(EcmManager.Instance.DeviceInfo.ProductId.Substring(0, 2));

            FaultData tempFault = new FaultData();
            byte[] dataBuffer = new byte[12];

            for (int i = 0; i < records; i++)
            {
                // Each record is copied into its own 12-byte buffer so the offsets below are
                // relative to the record.
                Array.Copy(data, i * 12, dataBuffer, 0, 12);

                // Each record holds the fault code at offset 0, the occurrence count at 4 and an
                // active flag at 8; FaultId repeats the code. Any non-zero flag puts the fault in
                // ActiveFaults.
                tempFault.TorlalorFaultCode = BitConverter.ToInt32(dataBuffer, 0);
                tempFault.FaultId = tempFault.TorlalorFaultCode;
                tempFault.Count = BitConverter.ToInt32(dataBuffer, 4);
                if (BitConverter.ToInt32(dataBuffer, 8) != 0)
                {
                    ActiveFaults.Add(tempFault);
                }
                else
                {
                    InactiveFaults.Add(tempFault);
                }
            }

            return true;
        }
        #endregion

        #region Methods for reading features from an ECM
        /// <summary>
        /// Reads feature information from ECM
        /// </summary>
        private void ReadEcmFeatureDataCpp()
        {
            // Loads the whole feature table once with ReadFromEcm and then asks it per feature.
            // Only FileBasedSupport features take a separate parameter read. Throws when the
            // library has no features.
            FeatureStructure feature;
            int i = 0;
            int count = iLibrary.FeatureData.Count;
            bool canRead = false;

            IFeatureTable featureTable = EcmManager.Instance.FeatureTable;

            /*
             * The call to readFromEcm will update all the data in the
             * boolean array for the ECM. First load all the data then check
             * what was returned.
             */
            featureTable.ReadFromEcm();

            if (count != 0)
            {
                do
                {
                    feature = iLibrary.FeatureData.RetrieveFeatureRecord(i);
                    feature.ErrorMessage = string.Empty;
                    iLibrary.FeatureData.SetFeatureRecord(feature);
                    // Features without ReadFromEcm are skipped after their ErrorMessage is
                    // cleared.
                    if ((feature.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        if ((feature.Operations & OperationTypes.FileBasedSupport) > 0)
                        {
                            // canRead only receives the value; the single read updates the record
                            // itself.
                            ReadEcmFeatureDataCpp(feature.SystemNameId, ref canRead);
                        }
                        else
                        {
                            // DesiredValue is not changed on this path, while the single read sets
                            // it too.
                            feature.OldValue = featureTable.IsEnabled(feature);
                            feature.NewValue = feature.OldValue;
                            iLibrary.FeatureData.SetFeatureRecord(feature);
                        }
                    }
                    i += 1;
                } while (i < count);
            }
            else
            {
                throw new IpclException("No valid feature parameters were found");
            }
        }

        /// <summary>
        /// Reads feature information from ECM
        /// </summary>
        /// <param name="systemName">Id of the feature to read</param>
        /// <returns><paramref name="theValue"/>TheValue read</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmFeatureDataCpp(SystemName systemName, ref bool theValue)
        {
            // Features flagged NoAvailable return false. FileBasedSupport features are read as a
            // 4-byte parameter; the others reload the whole feature table and ask it, which is a
            // full table read for each call.
            FeatureStructure feature = iLibrary.FeatureData.RetrieveFeatureRecord(systemName);
            feature.ErrorMessage = string.Empty;
            iLibrary.FeatureData.SetFeatureRecord(feature);

            if ((feature.Operations & OperationTypes.NoAvailable) == OperationTypes.NoAvailable)
            {
                return false;
            }

            if ((feature.Operations & OperationTypes.ReadFromEcm) == OperationTypes.ReadFromEcm)
            {
                if ((feature.Operations & OperationTypes.FileBasedSupport) > 0)
                {
                    byte[] data = new byte[4];

                    try
                    {
                        ReadDataSync(feature.EcmSystemName, ref data);
                    }
                    catch (IpclException ex)
                    {
                        /* LookupAll data reads when readFromEcm has been called will result in not found exception 'Not found: 'Chrtstc_Number_Of_Ctct_Engine_Speed''.  Ignore them...*/
                        LoggingManager.Logger.Log(LoggingLevels.Debugging, "Read feature (name=" + systemName + ") caught exception. Exp=" + ex.Message + ex.StackTrace);
                        // Checks for a not-found message: when the prefix is absent IndexOf gives
                        // −1, startIndex becomes 11, below the 12-character prefix length, and the
                        // error is rethrown. When the message starts with the prefix, startIndex
                        // is 12 and the error is swallowed.
                        string strNotFoundError = "Not found: '";
                        int startIndex = ex.Message.IndexOf(strNotFoundError, StringComparison.Ordinal) + strNotFoundError.Length;
                        if (startIndex < strNotFoundError.Length)
                        {
                            throw new IpclException("Error occurred during feature parameter read", ex);
                        }
                    }

                    // When the parameter was not found and the read was swallowed, the buffer is
                    // still zero and the feature reads as disabled.
                    theValue = BitConverter.ToUInt32(data, 0) != 0;
                    feature.OldValue = theValue;
                    feature.NewValue = theValue;
                    feature.DesiredValue = theValue;
                    iLibrary.FeatureData.SetFeatureRecord(feature);
                }
                else
                {
                    EcmManager.Instance.FeatureTable.ReadFromEcm();
                    feature.OldValue = EcmManager.Instance.FeatureTable.IsEnabled(feature);
                    feature.NewValue = feature.OldValue;
                    feature.DesiredValue = feature.OldValue;
                    iLibrary.FeatureData.SetFeatureRecord(feature);
                }
            }
            return feature.OldValue;
        }
        #endregion

        #region Methods for reading Dataplate information from an ECM
        /// <summary>
        /// Reads Dataplate information from ECM (C++ only)
        /// </summary>
        private void ReadEcmDataplateDataCpp()
        {
            // Reads each readable dataplate through the single Cpp read, which stores the value;
            // throws when the library has no dataplates.
            DataplateStructure dataplate;
            int i = 0;
            int count = iLibrary.DataplateData.Count;
            string theValue = string.Empty;

            if (count != 0)
            {
                do
                {
                    dataplate = iLibrary.DataplateData.RetrieveDataplateRecord(i);
                    dataplate.ErrorMessage = string.Empty;
                    iLibrary.DataplateData.SetDataplateRecord(dataplate);
                    if ((dataplate.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        ReadEcmDataplateDataCpp(dataplate.SystemNameId, ref theValue);
                    }
                    i += 1;
                } while (i < count);
            }
            else
            {
                throw new IpclException("No valid Dataplate parameters were found");
            }
        }

        /// <summary>
        /// Reads Dataplate information from ECM (C++ only)
        /// </summary>
        /// <param name="systemName">Id of the Dataplate to read</param>
        /// <param name="theValue"><paramref name="theValue"/>Value read</param>
        /// <returns>Indicator if the dataplate is enabled on the ECM and can be read</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmDataplateDataCpp(SystemName systemName, ref string theValue)
        {
            // No TIS check is made here; only the ReadFromEcm bit decides whether the ECM is
            // asked. True is returned on every path that does not throw.
            DataplateStructure dataplate = iLibrary.DataplateData.RetrieveDataplateRecord(systemName);
            dataplate.ErrorMessage = string.Empty;
            iLibrary.DataplateData.SetDataplateRecord(dataplate);
            if ((dataplate.Operations & OperationTypes.ReadFromEcm) > 0)
            {
                // 64 bytes are read; the text is cut at the first NUL or at MaximumLength,
                // whichever comes first.
                byte[] data = new byte[64];

                try
                {
                    ReadDataSync(dataplate.EcmSystemName, ref data);
                }
                catch (IpclException ex)
                {
                    /* LookupAll data reads when readFromEcm has been called will result in not found exception 'Not found: 'Chrtstc_Number_Of_Ctct_Engine_Speed''.  Ignore them...*/
                    LoggingManager.Logger.Log(LoggingLevels.Debugging, "Read dataplate (name=" + systemName + ") caught exception. Exp =" + ex.Message + ex.StackTrace);
                    // Same not-found test as the Cpp feature read: only messages containing the
                    // not-found prefix are swallowed.
                    string strNotFoundError = "Not found: '";
                    int startIndex = ex.Message.IndexOf(strNotFoundError, StringComparison.Ordinal) + strNotFoundError.Length;
                    if (startIndex < strNotFoundError.Length)
                    {
                        throw new IpclException("Error occurred during dataplate parameter read", ex);
                    }
                }

                // An empty value, with a first byte of 0, becomes five spaces instead of an empty
                // string. Otherwise bytes 'A', 'B', 0 give "AB".
                if ((data.Length == 0) || (data[0] == 0))
                {
                    theValue = "     ";
                }
                else
                {
                    int length = 0;
                    for (; length < (dataplate.MaximumLength); length++)
                    {
                        if (data[length] == 0)
                        {
                            break;
                        }
                    }
                    theValue = Encoding.ASCII.GetString(data, 0, length);
                }
                dataplate.OldValue = theValue;
                dataplate.NewValue = theValue;
                dataplate.DesiredValue = theValue;
                iLibrary.DataplateData.SetDataplateRecord(dataplate);
            }
            return true;
        }
        #endregion

        #region Methods for reading passwords from an ECM
        /// <summary>
        /// Reads password information from ECM (C++ only)
        /// </summary>
        private void ReadEcmPasswordDataCpp()
        {
            // Each readable password is read into one shared 48-byte buffer, converted using the
            // length the read returns, decrypted in place with the record's Operations bits passed
            // to DecryptPassword, and stored. Records without ReadFromEcm are still written back
            // with their cleared ErrorMessage.
            int i = 0;
            int count = iLibrary.PasswordData.Count;
            int length;
            byte[] data = new byte[48];
            string password;

            for (; i < count; i++)
            {
                PasswordStructure passwordStructure = iLibrary.PasswordData.RetrievePasswordRecord(i);
                passwordStructure.ErrorMessage = string.Empty;
                iLibrary.PasswordData.SetPasswordRecord(passwordStructure);
                if ((passwordStructure.Operations & OperationTypes.ReadFromEcm) > 0)
                {
                    // The returned length is passed to the converter, so only the bytes of this
                    // read are converted, not leftovers from an earlier, longer password in the
                    // same buffer.
                    length = ReadDataSync(passwordStructure.EcmSystemName, ref data);
                    passwordStructure.OldValue = RawDataConverter.ToString(data, (ushort)length);

                    password = passwordStructure.OldValue;

                    Cryptography.DecryptPassword(ref password, (uint)passwordStructure.Operations);
                    passwordStructure.OldValue = password;
                    passwordStructure.NewValue = passwordStructure.OldValue;
                }
                iLibrary.PasswordData.SetPasswordRecord(passwordStructure);
            }
        }

        /// <summary>
        /// Reads password information from ECM (C++ only)
        /// </summary>
        /// <param name="systemName">Id of the password to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmPasswordDataCpp(SystemName systemName, ref string theValue)
        {
            // theValue starts as the stored OldValue, so without ReadFromEcm the caller gets the
            // cached password; true is returned either way.
            PasswordStructure password = iLibrary.PasswordData.RetrievePasswordRecord(systemName);
            password.ErrorMessage = string.Empty;
            iLibrary.PasswordData.SetPasswordRecord(password);
            theValue = password.OldValue;
            if ((password.Operations & OperationTypes.ReadFromEcm) > 0)
            {
                byte[] data = new byte[48];
                int length = ReadDataSync(password.EcmSystemName, ref data);
                theValue = RawDataConverter.ToString(data, (ushort)length);
                Cryptography.DecryptPassword(ref theValue, (uint)password.Operations);
                password.OldValue = theValue;
                password.NewValue = password.OldValue;
            }
            iLibrary.PasswordData.SetPasswordRecord(password);
            return true;
        }
        #endregion

        #region Methods for reading monitors from an ECM
        /// <summary>
        /// Reads monitor information from ECM (C++ Only)
        /// </summary>
        private bool ReadEcmMonitorDataCpp()
        {
            // Reads each readable monitor through the single Cpp read; throws when the library has
            // no monitors and otherwise returns true.
            MonitorStructure monitor;
            int i = 0;
            int count = iLibrary.MonitorData.Count;
            double theValue = 0.0;

            if (count != 0)
            {
                do
                {
                    monitor = iLibrary.MonitorData.RetrieveMonitorRecord(i);
                    if ((monitor.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        ReadEcmMonitorDataCpp(monitor.SystemNameId, ref theValue);
                    }
                    i += 1;
                } while (i < count);
            }
            else
            {
                throw new IpclException("No valid monitor parameters were found");
            }
            return true;
        }

        /// <summary>
        /// Reads monitor information from ECM (C++ Only)
        /// </summary>
        /// <param name="systemName">Id of the monitor to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmMonitorDataCpp(SystemName systemName, ref double theValue)
        {
            // Returns false only for NoAvailable monitors; all others return true.
            MonitorStructure monitor = iLibrary.MonitorData.RetrieveMonitorRecord(systemName);

            if ((monitor.Operations & OperationTypes.NoAvailable) == OperationTypes.NoAvailable)
            {
                return false;
            }

            if ((monitor.Operations & OperationTypes.ReadFromEcm) == OperationTypes.ReadFromEcm)
            {
                byte[] data = new byte[8];
                try
                {
                    ReadDataSync(monitor.EcmSystemName, ref data);
                }
                catch (IpclException ex)
                {
                    /* LookupAll data reads when readFromEcm has been called will result in not found exception 'Not found: 'Chrtstc_Number_Of_Ctct_Engine_Speed''.  Ignore them...*/
                    LoggingManager.Logger.Log(LoggingLevels.Debugging, "Read monitor data (name=" + systemName + ") caught exception. Exp=" + ex.Message + ex.StackTrace);
                    // Same not-found test as the Cpp feature read.
                    string strNotFoundError = "Not found: '";
                    int startIndex = ex.Message.IndexOf(strNotFoundError, StringComparison.Ordinal) + strNotFoundError.Length;
                    if (startIndex < strNotFoundError.Length)
                    {
                        throw new IpclException("Error occurred during monitor parameter read", ex);
                    }
                }

                // The record's declared Length, not the bytes received, picks the decoding; the
                // Float flag wins and reads a double.
                if ((monitor.Operations & OperationTypes.Float) == OperationTypes.Float)
                {
                    theValue = BitConverter.ToDouble(data, 0);
                }
                else if ((monitor.Length == 4) || ((monitor.Operations & OperationTypes.Selection) == OperationTypes.Selection))
                {
                    theValue = BitConverter.ToUInt32(data, 0);
                }
                else if (monitor.Length == 8)
                {
                    theValue = BitConverter.ToDouble(data, 0);
                }
                // Math.Round(double, int) rounds midpoints to even, so 2.5 at Precision 0 becomes
                // 2; the Cpp trip read uses AwayFromZero instead and would give 3.
                theValue = Math.Round(theValue, monitor.Precision);
                monitor.OldValue = theValue;
                monitor.NewValue = theValue;
                monitor.DesiredValue = theValue;
                iLibrary.MonitorData.SetMonitorRecord(monitor);
            }
            return true;
        }

        /// <summary>
        /// Reads Maintenance monitor information from ECM (C++ only)
        /// </summary>
        private void ReadEcmMaintenanceMonitorDataCpp()
        {
            // Table entries are 50 bytes apart; the four floats used sit at offsets 0, 4, 8 and 12
            // inside each entry, so entry 2's maximum threshold is at 8 + 2 × 50 = 108.
            UInt16 incr = 50;

            #region Exceptions
            if ((iLibrary.MaintenanceMonitorData == null) || (iLibrary.MaintenanceMonitorData.Count == 0))
            {
                throw new MaintenanceMonitorNotSupportedException();
            }
            #endregion /* Exceptions */

            // The 12-byte buffer is shared by the enable flag and the scalar reads; doubles use
            // its first 8 bytes.
            byte[] dataBytes = new byte[12];
            // The enable flag is read through the OCM_Enable feature record's ECM name, not a
            // maintenance record; a first byte of 0 means disabled.
            int count = ReadDataSync(iLibrary.FeatureData.RetrieveFeatureRecord(SystemName.OCM_Enable).EcmSystemName, ref dataBytes);
            if (dataBytes[0] == 0)
            {
                throw new MaintenanceMonitorDisabledException();
            }
            MaintenanceMonitorData maintenanceMonitorData = new MaintenanceMonitorData(0);
            count = ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Percent_Interval_Used).EcmSystemName, ref dataBytes);
            maintenanceMonitorData.IntervalUsed = BitConverter.ToDouble(dataBytes, 0);
            count = ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Miles_Since_Last_Reset).EcmSystemName, ref dataBytes);
            maintenanceMonitorData.DistanceUsed = BitConverter.ToDouble(dataBytes, 0);
            count = ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Hours_Since_Last_Reset).EcmSystemName, ref dataBytes);
            maintenanceMonitorData.TimeUsed = BitConverter.ToDouble(dataBytes, 0);
            count = ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Fuel_Since_Last_Reset).EcmSystemName, ref dataBytes);
            maintenanceMonitorData.FuelUsed = BitConverter.ToDouble(dataBytes, 0);
            count = ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Mode).EcmSystemName, ref dataBytes);
            // The mode is the 4-byte selection value; this record carries no selection texts, so
            // it is shown as its number, as a trim selection without a text is.
            maintenanceMonitorData.OperatingMode = BitConverter.ToUInt32(dataBytes, 0).ToString(ResourceFileManager.FormatProvider);
            // Each table is read into a 1000-byte scratch buffer and copied out at its returned
            // length, so the next read can reuse the scratch buffer.
            byte[] tempArrayBytes = new byte[1000];
            count = ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.Total_Distance_Table).EcmSystemName, ref tempArrayBytes);
            byte[] totalDistDataBytes = new byte[count];
            Array.Copy(tempArrayBytes, totalDistDataBytes, count);
            count = ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.Total_Fuel_Usage_Table).EcmSystemName, ref tempArrayBytes);
            byte[] totalFuelDataBytes = new byte[count];
            Array.Copy(tempArrayBytes, totalFuelDataBytes, count);
            count = ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.Total_Time_Table).EcmSystemName, ref tempArrayBytes);
            byte[] totalTimeDataBytes = new byte[count];
            Array.Copy(tempArrayBytes, totalTimeDataBytes, count);
            count = ReadDataSync(iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.OCM_Error_Log_Table).EcmSystemName, ref tempArrayBytes);
            byte[] faultElementDataBytes = new byte[count];
            Array.Copy(tempArrayBytes, faultElementDataBytes, count);
            // Three entries are decoded from each table; each table must return at least 2 × 50 +
            // 16 = 116 bytes for entry 2's fields.
            for (int i = 0; i < 3; i++)
            {
                maintenanceMonitorData.TotalVehicleDistance.Add(BitConverter.ToSingle(totalDistDataBytes, incr * i));
                maintenanceMonitorData.DistanceSinceLastReset.Add(BitConverter.ToSingle(totalDistDataBytes, 4 + incr * i));
                maintenanceMonitorData.DistanceMaxThreshold.Add(BitConverter.ToSingle(totalDistDataBytes, 8 + incr * i));
                maintenanceMonitorData.DistanceAdjThreshold.Add(BitConverter.ToSingle(totalDistDataBytes, 12 + incr * i));
                maintenanceMonitorData.TotalFuelUsed.Add(BitConverter.ToSingle(totalFuelDataBytes, incr * i));
                maintenanceMonitorData.FuelSinceLastReset.Add(BitConverter.ToSingle(totalFuelDataBytes, 4 + incr * i));
                maintenanceMonitorData.FuelMaxThreshold.Add(BitConverter.ToSingle(totalFuelDataBytes, 8 + incr * i));
                maintenanceMonitorData.FuelAdjThreshold.Add(BitConverter.ToSingle(totalFuelDataBytes, 12 + incr * i));
                maintenanceMonitorData.EngineRunTime.Add(BitConverter.ToSingle(totalTimeDataBytes, incr * i));
                maintenanceMonitorData.TimeSinceLastReset.Add(BitConverter.ToSingle(totalTimeDataBytes, 4 + incr * i));
                maintenanceMonitorData.TimeMaxThreshold.Add(BitConverter.ToSingle(totalTimeDataBytes, 8 + incr * i));
                maintenanceMonitorData.TimeAdjThreshold.Add(BitConverter.ToSingle(totalTimeDataBytes, 12 + incr * i));
                // The time fault status is filled from 16-bit values at offsets 2, 4 and 6 of the
                // error log.
                maintenanceMonitorData.TimeFaultStatusElement.Add(BitConverter.ToUInt16(faultElementDataBytes, (i * 2) + 2));
            }
            // Kept on the distance table's record, as the Clip read keeps it on the distance log's.
            MaintenanceMonitorStructure maintenanceMonitor = iLibrary.MaintenanceMonitorData.RetrieveMaintenanceMonitorRecord(SystemName.Total_Distance_Table);
            maintenanceMonitor.Tag = maintenanceMonitorData;
            iLibrary.MaintenanceMonitorData.SetMaintenanceMonitorRecord(maintenanceMonitor);
        }
        #endregion

        #region Methods for reading trims from an ECM
        /// <summary>
        /// Reads trim information from ECM (C++ only)
        /// </summary>
        private void ReadEcmTrimDataCpp()
        {
            // Reads each readable trim through the single Cpp read; throws when the library has no
            // trims.
            TrimStructure trim;
            int i = 0;
            int count = iLibrary.TrimData.Count;
            double value = 0.0;
            double min = 0.0;
            double max = 0.0;

            if (count != 0)
            {
                do
                {
                    trim = iLibrary.TrimData.RetrieveTrimRecord(i);
                    trim.ErrorMessage = string.Empty;
                    iLibrary.TrimData.SetTrimRecord(trim);
                    if ((trim.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        ReadEcmTrimDataCpp(trim.SystemNameId, ref value, ref min, ref max);
                    }
                    i += 1;
                } while (i < count);
            }
            else
            {
                throw new IpclException("No valid trim parameters were found");
            }
        }

        /// <summary>
        /// Reads trim information from ECM (C++ only)
        /// </summary>
        /// <param name="systemName">Id of the trim to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmTrimDataCpp(SystemName systemName, ref double theValue, ref double min, ref double max)
        {
            TrimStructure trim = iLibrary.TrimData.RetrieveTrimRecord(systemName);
            trim.ErrorMessage = string.Empty;
            iLibrary.TrimData.SetTrimRecord(trim);
            // Without ReadFromEcm the method returns true with theValue, min and max unchanged.
            if ((trim.Operations & OperationTypes.ReadFromEcm) == OperationTypes.ReadFromEcm)
            {
                byte[] data = new byte[8];

                try
                {
                    ReadDataSync(trim.EcmSystemName, ref data);
                }
                catch (IpclException ex)
                {
                    /* LookupAll data reads when readFromEcm has been called will result in not found exception 'Not found: 'Chrtstc_Number_Of_Ctct_Engine_Speed''.  Ignore them...*/
                    LoggingManager.Logger.Log(LoggingLevels.Debugging, "Read trim (name=" + systemName + ") caught exception. Exp = " + ex.Message + ex.StackTrace);
                    // Same not-found test as the Cpp feature read.
                    string strNotFoundError = "Not found: '";
                    int startIndex = ex.Message.IndexOf(strNotFoundError, StringComparison.Ordinal) + strNotFoundError.Length;
                    if (startIndex < strNotFoundError.Length)
                    {
                        throw new IpclException("Error occurred during trim parameter read", ex);
                    }
                }

                // When the parameter was not found and the read was swallowed, the zeroed buffer
                // stores 0.0 as the trim value.
                theValue = BitConverter.ToDouble(data, 0);
                trim.OldValue = theValue;
                trim.NewValue = theValue;
                trim.DesiredValue = theValue;
                iLibrary.TrimData.SetTrimRecord(trim);
                // min and max come from the library record, not from the ECM.
                min = trim.Minimum;
                max = trim.Maximum;
            }
            return true;
        }
        #endregion

        #region Methods for reading trips from an ECM
        /// <summary>
        /// Reads trip information from ECM (C++ Only)
        /// </summary>
        private void ReadEcmTripDataCpp()
        {
            // Each readable trip goes through the public ReadEcmTripData overload, which checks
            // demo mode and module again before reaching ReadEcmTripDataCpp; theValue is only
            // scratch. Throws when the library has no trips.
            TripStructure trip;
            int i = 0;
            int count = iLibrary.TripData.Count;
            double theValue = 0.0;

            if (count != 0)
            {
                do
                {
                    trip = iLibrary.TripData.RetrieveTripRecord(i);
                    if ((trip.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        ReadEcmTripData(trip.SystemNameId, ref theValue);
                    }
                    i += 1;
                } while (i < count);
            }
            else
            {
                throw new IpclException("No valid trip parameters were found");
            }
        }

        /// <summary>
        /// Reads trip information from ECM (C++ Only)
        /// </summary>
        /// <param name="systemName">Id of the trip to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private bool ReadEcmTripDataCpp(SystemName systemName, ref double theValue)
        {
            TripStructure trip = iLibrary.TripData.RetrieveTripRecord(systemName);

            // Without ReadFromEcm the trip is not read and theValue is unchanged; true is returned
            // either way.
            if ((trip.Operations & OperationTypes.ReadFromEcm) == OperationTypes.ReadFromEcm)
            {
                byte[] data = new byte[8];

                try
                {
                    ReadDataSync(trip.EcmSystemName, ref data);
                }
                catch (IpclException ex)
                {
                    /* LookupAll data reads when readFromEcm has been called will result in not found exception 'Not found: 'Chrtstc_Number_Of_Ctct_Engine_Speed''.  Ignore them...*/
                    LoggingManager.Logger.Log(LoggingLevels.Debugging, "Read trip (name=" + systemName + ") caught exception. Exp = " + ex.Message + ex.StackTrace);
                    // Same not-found test as the Cpp feature read.
                    string strNotFoundError = "Not found: '";
                    int startIndex = ex.Message.IndexOf(strNotFoundError, StringComparison.Ordinal) + strNotFoundError.Length;
                    if (startIndex < strNotFoundError.Length)
                    {
                        throw new IpclException("Error occurred during trip parameter read", ex);
                    }
                }

                // The 8-byte buffer is a double, rounded with AwayFromZero, so 2.5 at Precision 0
                // becomes 3. A not-found parameter that was swallowed stores 0.
                theValue = BitConverter.ToDouble(data, 0);
                theValue = Math.Round(theValue, trip.Precision, MidpointRounding.AwayFromZero);
                trip.Value = theValue;
                iLibrary.TripData.SetTripRecord(trip);
            }
            return true;
        }
        #endregion

        #region Methods for reading sudden decels from an ECM
        /// <summary>
        /// Reads sudden decel information from ECM (Cpp Only)
        /// </summary>
        public void ReadEcmSuddenDecelDataCpp()
        {
            // Checks support and the log enable flag, then reads the three fixed sudden-decel
            // records, each into a buffer of its declared Length, and unpacks them field by field
            // with ReadSuddenDecelData, which scales each raw field using its own library record.
            byte[] buffer = new byte[4];
            SuddenDecelStructure sdRecord;
            double value = 0.0;
            double min = 0.0;
            double max = 0.0;

            if ((iLibrary.SuddenDecelData == null) || (iLibrary.SuddenDecelData.Count == 0))
            {
                throw new SuddenDecelNotSupportedException();
            }

            /* If ECM Run Time is not support then skip getting it...*/
            try
            {
                // Only the run-time read may fail silently.
                ReadEcmTrimData(SystemName.ECM_Run_Time, ref value, ref min, ref max);
            }
            catch { }


            ReadDataSync(iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Sudden_Decel_Log_Enable).EcmSystemName, ref buffer);

            // The enable value is taken as 16 bits; 0 means logging is off.
            if (RawDataConverter.ToUInt16(buffer) == 0) /* Sudden Decel Log Enable is false...throw exception...*/
            {
                throw new SuddenDecelDisabledException();
            }

            for (int i = 0; i < 3; i++)  /* There are only 3 possible sudden decel records...*/
            {
                SuddenDecelValueStructure sdValue = new SuddenDecelValueStructure(0);
                switch (i)
                {
                    case 0:
                        sdRecord = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Sudden_Decel_Record_1);
                        break;
                    case 1:
                        sdRecord = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Sudden_Decel_Record_2);
                        break;
                    case 2:
                        sdRecord = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Sudden_Decel_Record_3);
                        break;
                    default:
                        continue;
                }

                // Record layout: validity at 0–1, timestamp at 2–5, air temperature at 6–7,
                // distance at 8–11, then 75 samples of 14 bytes from offset 12. A full record is
                // 12 + 75 × 14 = 1062 bytes.
                byte[] recordBuffer = new byte[(int)sdRecord.Length];
                ReadDataSync(sdRecord.EcmSystemName, ref recordBuffer, 30000);
                byte[] temp = new byte[2];

                Array.Copy(recordBuffer, 0, temp, 0, 2);
                sdValue.Validity = (int)ReadSuddenDecelData(SystemName.Sd_Validity, temp);
                sdValue.Valid = sdValue.Validity != 0;
                
                temp = new byte[4];
                Array.Copy(recordBuffer, 2, temp, 0, 4);
                sdValue.EcmRuntime = ReadSuddenDecelData(SystemName.Sd_Timestamp, temp);

                temp = new byte[2];
                Array.Copy(recordBuffer, 6, temp, 0, 2);
                // Temperature is converted directly by RawDataConverter.ToFloat instead of being
                // scaled through a record.
                sdValue.AmbientAirTemperature = RawDataConverter.ToFloat(temp);
                
                temp = new byte[4];
                Array.Copy(recordBuffer, 8, temp, 0, 4);
                sdValue.VehicleTotalEngineDistance = ReadSuddenDecelData(SystemName.Sd_Total_Distance, temp);

                SuddenDecelSample sample = new SuddenDecelSample();
                for (int j = 0; j < 75; j++)
                {
                    temp = new byte[2];
                    // Sample j starts at 12 + 14 × j; one 2-byte temp buffer is reused for every
                    // field of the sample.
                    Array.Copy(recordBuffer, 12 + (j * 14), temp, 0, 2);
                    // Brake is bit 0 and clutch bit 1, kept in place: a status of 3 gives brake 1
                    // and clutch 2.
                    ushort status = (ushort)ReadSuddenDecelData(SystemName.Sd_Brake_Clutch_Discretes, temp);
                    sample.BrakeSwitchStatus = status & 0x01;
                    sample.ClutchSwitchStatus = status & 0x02;

                    Array.Copy(recordBuffer, 14 + (j * 14), temp, 0, 2);
                    sample.RoadSpeed = ReadSuddenDecelData(SystemName.Sd_Vehicle_Speed, temp);
                    Array.Copy(recordBuffer, 16 + (j * 14), temp, 0, 2);
                    sample.EngineSpeed = ReadSuddenDecelData(SystemName.Sd_Engine_Speed, temp);
                    Array.Copy(recordBuffer, 18 + (j * 14), temp, 0, 2);
                    sample.CommandedThrottle = ReadSuddenDecelData(SystemName.Sd_Throttle, temp);
                    Array.Copy(recordBuffer, 20 + (j * 14), temp, 0, 2);
                    sample.PercentLoad = ReadSuddenDecelData(SystemName.Sd_Load, temp);
                    Array.Copy(recordBuffer, 22 + (j * 14), temp, 0, 2);
                    sample.CruiseControlStatus = (int)ReadSuddenDecelData(SystemName.Sd_Cruise_Status, temp);
                    Array.Copy(recordBuffer, 24 + (j * 14), temp, 0, 2);
                    sample.LampStatus = (int)ReadSuddenDecelData(SystemName.Sd_Lamp_Status, temp);
                    sdValue.Samples.Add(sample);
                }
                sdRecord.Tag = sdValue;
                iLibrary.SuddenDecelData.SetSuddenDecelRecord(sdRecord);
            }
        }

        /// <summary>
        /// This reads the value of the data and converts it into the readable format
        /// </summary>
        /// <param name="systemName">System Name</param>
        /// <param name="data">The raw data</param>
        /// <returns>The value to use</returns>
        private double ReadSuddenDecelData(SystemName systemName, byte[] data)
        {
            // Looks up the field's record; a SystemNameId of 0 means the table has no such record
            // and gives 0.0. Otherwise the bytes become an unsigned value of the record's Length
            // and are divided by its Scalar, so raw 480 with Scalar 8 gives 60.
            SuddenDecelStructure sdStructure;

            if (iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(systemName).SystemNameId != 0)
            {
                sdStructure = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(systemName);
                return ((double)(this.ShiftBytes(data, sdStructure.Length) / sdStructure.Scalar));
            }
            return 0.0;
        }

        /// <summary>
        /// Converts raw data of the given length into an unsigned value.
        /// </summary>
        /// <param name="data">The raw data.</param>
        /// <param name="length">The length of the parameter.</param>
        /// <returns>A uint32_t value containing the converted data.</returns>
        uint ShiftBytes(byte[] data, short length)
        {
            // Lengths 1 to 4 pick the RawDataConverter width of the same size; any other length
            // returns 0.
            uint Mask = 0;

            switch (length)
            {
                case 1:
                    Mask = RawDataConverter.ToUInt8(data);
                    break;
                case 2:
                    Mask = RawDataConverter.ToUInt16(data);
                    break;
                case 3:
                    Mask = RawDataConverter.ToUInt24(data);
                    break;
                case 4:
                    Mask = RawDataConverter.ToUInt32(data);
                    break;
            }

            return Mask;
        }
        #endregion

        #region Methods for reading faults from an ECM
        /// <summary>
        /// Reads fault data using C++ protocol specification
        /// </summary>
        private bool ReadFaultCodesCpp()
        {
            // Reads the fault buffer, the two count-table parts and, by size, one occurrence
            // table, then builds one FaultData per active and inactive fault code. Both lists are
            // cleared first and filled in ECM order.
            ActiveFaults.Clear();
            InactiveFaults.Clear();

            int bytesRead;
            byte[] intFaultBuffer = new byte[1024];
            byte[] arrOcurranceCounters;
            byte[] arrFaultCountTablePart1 = new byte[1024 + 512 + 256];
            ushort numberOfActiveRecords;
            ushort numberOfInactiveRecords;
            ushort torlalorFaultCode;
            ushort torlalorFmi;
            ushort occurenceCounter;
            ushort faultId;
            ushort faultModeIdentifier;
            FaultData tempFault = new FaultData();

            bytesRead = ReadDataSync("Fault_Data_Length", ref intFaultBuffer);
            // Fault_Data_Length is a double whose integer part picks the occurrence table: up to
            // 500 selects the 500-byte table, 501 to 726 the 726-byte one, 727 to 1024 the
            // 1024-byte one. Above 1024 no table is read and every fault gets FaultId and mode 0.
            // For example 700 selects Fault_Data_726.
            int value = (int)(BitConverter.ToDouble(intFaultBuffer, 0));

            if (value <= 500)
            {
                arrOcurranceCounters = new byte[500];
                bytesRead = ReadDataSync("Fault_Data_500", ref arrOcurranceCounters, 10000);
            }
            else if (value <= 726)
            {
                arrOcurranceCounters = new byte[726];
                bytesRead = ReadDataSync("Fault_Data_726", ref arrOcurranceCounters, 10000);
            }
            else if (value <= 1024)
            {
                arrOcurranceCounters = new byte[1024];
                bytesRead = ReadDataSync("Fault_Data_1024", ref arrOcurranceCounters, 10000);
            }
            else
            {
                arrOcurranceCounters = null;
            }        

            // Fault buffer layout: active count as big-endian 16 bits at 64–65 with codes from 66,
            // inactive count at 128–129 with codes from 130, two bytes per code. Bytes 0x00, 0x02
            // at 64 mean two active faults with codes at 66–67 and 68–69.
            bytesRead = ReadDataSync("Fault_Buffer", ref intFaultBuffer, 5000);
            byte[] faultDataBytes = new byte[bytesRead];
            Array.Copy(intFaultBuffer, faultDataBytes, bytesRead);
            numberOfActiveRecords = (ushort)((faultDataBytes[64] << 8) + faultDataBytes[65]);
            numberOfInactiveRecords = (ushort)((faultDataBytes[128] << 8) + faultDataBytes[129]);
            byte[] activeTorlalorFaultCodeBytes = new byte[numberOfActiveRecords * 2];
            Array.Copy(faultDataBytes, 66, activeTorlalorFaultCodeBytes, 0, activeTorlalorFaultCodeBytes.Length);
            // The two count-table parts are joined into one 1792-byte array, part 2 starting right
            // after part 1's returned length.
            bytesRead = ReadDataSync("Fault_Count_Table_Part1", ref intFaultBuffer, 10000);
            Array.Copy(intFaultBuffer, arrFaultCountTablePart1, bytesRead);
            int part1Length = bytesRead;
            bytesRead = ReadDataSync("Fault_Count_Table_Part2", ref intFaultBuffer, 10000);
            Array.Copy(intFaultBuffer, 0, arrFaultCountTablePart1, part1Length, bytesRead);

            for (int i = 0; i < numberOfActiveRecords; i++)
            {
                torlalorFaultCode = (ushort)((activeTorlalorFaultCodeBytes[2 * i] << 8) + activeTorlalorFaultCodeBytes[2 * i + 1]);
                // The active fault's table index comes from byte i + 1 of the fault buffer;
                // inactive faults use byte i + 33.
                torlalorFmi = (ushort)faultDataBytes[i + 1];

                // Four module ids use 7-byte count rows with the counter in the last byte; the
                // others use 10-byte rows. Index 3 reads byte 27 or byte 39.
                switch (iLibrary.ModuleId)
                {
                    case EcmId.ECMC:
                    case EcmId.TestBench_446:
                    case EcmId.CM870:
                    case EcmId.CM850:
                        occurenceCounter = arrFaultCountTablePart1[torlalorFmi * 7 + 6];
                        break;
                    default:
                        occurenceCounter = arrFaultCountTablePart1[torlalorFmi * 10 + 9];
                        break;
                }

                // Each occurrence entry is read as 4 bytes at index × 4 + 2. For bytes 0x12, 0x34,
                // 0xE5 the id is (0x12 << 11) | (0x34 << 3) | ((0xE5 & 0xE0) >> 5) = 0x91A7 and
                // the mode is 0xE5 & 31 = 5. The ushort cast keeps only the low 16 bits of the
                // shifted first byte.
                byte[] veryTemporaryBuffer = new byte[4];
                if (arrOcurranceCounters != null)
                    Array.Copy(arrOcurranceCounters, torlalorFmi * 4 + 2, veryTemporaryBuffer, 0, 4);

                faultId = (ushort)(veryTemporaryBuffer[0] << 11);
                faultId |= (ushort)(veryTemporaryBuffer[1] << 3);
                faultId |= (ushort)((veryTemporaryBuffer[2] & 224) >> 5);

                faultModeIdentifier = (ushort)(veryTemporaryBuffer[2] & 31);

                tempFault.TorlalorFaultCode = torlalorFaultCode;
                tempFault.FaultId = faultId;
                tempFault.Count = occurenceCounter;
                tempFault.FaultModeIdentifier = (byte)faultModeIdentifier;

                ActiveFaults.Add(tempFault);
            }

            // The same array variable is reused for the inactive codes, read from offset 130;
            // counters and ids are decoded as for active faults.
            activeTorlalorFaultCodeBytes = new byte[numberOfInactiveRecords * 2];
            Array.Copy(faultDataBytes, 130, activeTorlalorFaultCodeBytes, 0, activeTorlalorFaultCodeBytes.Length);

            for (int i = 0; i < numberOfInactiveRecords; i++)
            {
                torlalorFaultCode = (ushort)((activeTorlalorFaultCodeBytes[2 * i] << 8) + activeTorlalorFaultCodeBytes[2 * i + 1]);
                torlalorFmi = (ushort)faultDataBytes[i + 33];

                switch (iLibrary.ModuleId)
                {
                    case EcmId.ECMC:
                    case EcmId.TestBench_446:
                    case EcmId.CM870:
                    case EcmId.CM850:
                        occurenceCounter = arrFaultCountTablePart1[torlalorFmi * 7 + 6];
                        break;
                    default:
                        occurenceCounter = arrFaultCountTablePart1[torlalorFmi * 10 + 9];
                        break;
                }

                byte[] veryTemporaryBuffer = new byte[4];
                if (arrOcurranceCounters != null)
                    Array.Copy(arrOcurranceCounters, torlalorFmi * 4 + 2, veryTemporaryBuffer, 0, 4);

                faultId = (ushort)(veryTemporaryBuffer[0] << 11);
                faultId |= (ushort)(veryTemporaryBuffer[1] << 3);
                faultId |= (ushort)((veryTemporaryBuffer[2] & 224) >> 5);

                faultModeIdentifier = (ushort)(veryTemporaryBuffer[2] & 31);

                tempFault.TorlalorFaultCode = torlalorFaultCode;
                tempFault.FaultId = faultId;
                tempFault.Count = occurenceCounter;
                tempFault.FaultModeIdentifier = (byte)faultModeIdentifier;
                InactiveFaults.Add(tempFault);
            }

            return true;
        }
        #endregion

        #region Methods for reading module information
        /// <summary>
        /// Reads module information (C++ Only)
        /// </summary>
        /// <returns>Device information structure</returns>
        /// <remarks>Method will throw execptions if an error occurred during the read process</remarks>
        private DeviceInformationStructure ReadModuleDataCpp()
        {
            // Builds a module-specific parameter list, sends it as one multi-read, waits up to 50
            // seconds for the callback to deliver the data and decodes each returned value by the
            // name it was requested under.
            DeviceInformationStructure dInformation = new DeviceInformationStructure();
            RequestInformation requestInfo = new RequestInformation();
            requestInfo.ready = new AutoResetEvent(false);
            Dictionary<int, string> idsToVariableName = new Dictionary<int, string>();
            StringBuilder builder = new StringBuilder();
            int i;

            // This base list is requested from every module; the module family adds more names
            // below.
            builder.Append("ECMSTATUS,ECM_Code,Engine_Serial_Number,Engine_Build_Date,Vehicle_Identification_Number,UnitId,CustomerName,CustomerLocation");

            /*
            * These parameters are special...they will return a 
            * P_NODATA if they are not supported on the ECM...
            * Append temp, then if successful append to the
            * string being read
            */
            if ((iLibrary.ModuleId == EcmId.CM870) || (iLibrary.ModuleId == EcmId.CM800) || (iLibrary.ModuleId == EcmId.CM850) || (iLibrary.ModuleId == EcmId.CM875))
            {
                builder.Append(",ECM_Part_Number,DOOption,SCOption,ECM_Serial_Number");
            }
            else
            {
                if (iLibrary.ModuleId == EcmId.ECMC)
                {
                    builder.Append(",ECMCModuleSerial");
                }
                else
                {
                    builder.Append(",ModuleSerial,ECM_PN,BootloaderPhase");
                }

                builder.Append(",DOOption2,SCOption2");
            }

            if (iLibrary.ModuleId == EcmId.CM800)
            {
                builder.Append(",Calibration_Version_Number");
            }
            else
            {
                builder.Append(",SSPH");
            }

            string[] parameterIdentifiers = builder.ToString().Split(',');
            int[] ids = new int[parameterIdentifiers.Length];
            int handle = 0;

            // Repeats until a handle above 0 comes back. A not-found error names the missing
            // parameter between the localized prefix and the last quote; that name is cut out and
            // the request sent again. Appending a comma first lets the last name match "name,"
            // too: "A,B,C" with C missing becomes "A,B,C," then "A,B," then "A,B".
            while (handle < 1 && parameterIdentifiers.Length != 0)
            {
                try
                {
                    handle = ReadMultipleData(parameterIdentifiers, parameterIdentifiers.Length, ids);
                }
                catch (IpclException ex)
                {
                    string strNotFoundError = CommonViewModel.GetLocalizedContent("Ecm_MsgNotFound");
                    int startIndex = ex.Message.IndexOf(strNotFoundError, StringComparison.Ordinal) + strNotFoundError.Length;
                    string parameter = ex.Message.Substring(startIndex, ex.Message.LastIndexOf("'", StringComparison.Ordinal) - startIndex);
                    builder.Append(",");
                    builder.Replace(parameter + ",", "");
                    builder.Remove(builder.Length - 1, 1);
                    parameterIdentifiers = builder.ToString().Split(',');
                    ids = new int[parameterIdentifiers.Length];
                }
            }

            // The entry is registered only once the handle is known; the callback fills it and
            // sets ready.
            requestInfo.count = ids.Length;
            lock (m_RequestReturnStatus)
            {
                m_RequestReturnStatus.Add(handle, requestInfo);
            }

            // Waits up to 50 seconds for the data; on timeout the entry is left in the dictionary.
            if (!requestInfo.ready.WaitOne(50000))
            {
                throw new TimeoutException();
            }

            /* Create map of return ids to description */
            Thread.Sleep(10);
            lock (m_RequestReturnStatus)
            {
                // The entry is read again because the local struct copy does not hold the
                // ParameterData the callback stored; it is then removed so the handle slot is
                // freed.
                requestInfo = m_RequestReturnStatus[handle];
                m_RequestReturnStatus.Remove(handle);
            }

            // ids[i] is the id returned for parameterIdentifiers[i]; a repeated id keeps the first
            // name.
            for (i = 0; i < ids.Length; i++)
            {
                if (!idsToVariableName.ContainsKey(ids[i]))
                {
                    idsToVariableName.Add(ids[i], parameterIdentifiers[i]);
                }
            }

            // Each value is decoded by the name it was requested under; names not listed in the
            // switch are ignored.
            foreach (KeyValuePair<int, byte[]> kvp in requestInfo.ParameterData)
            {
                string parameterName = idsToVariableName[kvp.Key];
                switch (parameterName)
                {
                    case "Calibration_Version_Number":
                    case "SSPH":
                        dInformation.CalibrationVersionRaw = (int)BitConverter.ToDouble(kvp.Value, 0);
                        break;
                    case "Boot_Loader_Version":
                    case "BootloaderPhase":
                        dInformation.BootLoaderVersion = (int)RawDataConverter.ToUInt32(kvp.Value);
                        break;
                    case "Product_ID":
                        dInformation.ProductId = (Encoding.ASCII.GetString(kvp.Value));
                        break;
                    case "ECM_Serial_Number":
                    case "ECMCModuleSerial":
                    case "ModuleSerial":
                        dInformation.ModuleSerialNumberRaw = (int)RawDataConverter.ToUInt32(kvp.Value);
                        break;
                    case "ECM_Part_Number":
                        try
                        {
                            dInformation.ModulePartNumber = Convert.ToString(BitConverter.ToDouble(kvp.Value, 0));
                        }
                        catch (FormatException)
                        {
                            dInformation.ModulePartNumber = "0";
                        }
                        break;
                    case "ECM_PN":
                        dInformation.ModulePartNumber = Convert.ToString(Encoding.ASCII.GetString(kvp.Value), ResourceFileManager.FormatProvider);
                        break;
                    case "Engine_Build_Date":
                        UInt32 tempDate = RawDataConverter.ToUInt32(kvp.Value);
                        try
                        {
                            // The number is formatted to at least six digits and split into
                            // two-digit month, day and year, so a five-digit value gets its
                            // leading zero back. Years of 80 or more get 1900 added, lower ones
                            // 2000. A zero month or day leaves the date unset, and an invalid date
                            // is swallowed.
                            string bldDate = tempDate.ToString("D6", ResourceFileManager.FormatProvider);
                            int month = Convert.ToInt32(bldDate.Substring(0, 2), ResourceFileManager.FormatProvider);
                            int day = Convert.ToInt32(bldDate.Substring(2, 2), ResourceFileManager.FormatProvider);
                            int year = Convert.ToInt32(bldDate.Substring(4, 2), ResourceFileManager.FormatProvider);
                            if (day != 0 && month != 0)
                            {
                                if (year >= 80)  // 1980 is rollover
                                {
                                    year += 1900;
                                }
                                else
                                    year += 2000;

                                dInformation.EngineBuildDate = new DateTime(year, month, day);
                            }
                        }
                        catch { }
                        break;
                    case "ECM_Code":
                        // Cuts at the first NUL: on finding one, i is set to Length and the loop's
                        // i++ leaves it at Length + 1, so the check below fails and the cut text
                        // stays. With no NUL the loop ends at Length and the whole buffer is used.
                        // Bytes 'A', 'B', 0, 0 give "AB".
                        for (i = 0; i < kvp.Value.Length; i++)
                        {
                            if (kvp.Value[i] == 0)
                            {
                                dInformation.EcmCode = Encoding.ASCII.GetString(kvp.Value, 0, i);
                                i = kvp.Value.Length;
                            }
                        }
                        if (i == kvp.Value.Length)
                            dInformation.EcmCode = Encoding.ASCII.GetString(kvp.Value);
                        break;
                    case "Unit_Number":
                    case "UnitId":
                        // Same NUL cut as ECM_Code.
                        for (i = 0; i < kvp.Value.Length; i++)
                        {
                            if (kvp.Value[i] == 0)
                            {
                                dInformation.UnitID = Encoding.ASCII.GetString(kvp.Value, 0, i);
                                i = kvp.Value.Length;
                            }
                        }
                        if (i == kvp.Value.Length)
                            dInformation.UnitID = Encoding.ASCII.GetString(kvp.Value);
                        break;
                    case "Customer_Name":
                    case "CustomerName":
                        // Same NUL cut as ECM_Code.
                        for (i = 0; i < kvp.Value.Length; i++)
                        {
                            if (kvp.Value[i] == 0)
                            {
                                dInformation.CustomerName = Encoding.ASCII.GetString(kvp.Value, 0, i);
                                i = kvp.Value.Length;
                            }
                        }
                        if (i == kvp.Value.Length)
                            dInformation.CustomerName = Encoding.ASCII.GetString(kvp.Value);
                        break;
                    case "Location":
                    case "CustomerLocation":
                        // Same NUL cut as ECM_Code.
                        for (i = 0; i < kvp.Value.Length; i++)
                        {
                            if (kvp.Value[i] == 0)
                            {
                                dInformation.CustomerLocation = Encoding.ASCII.GetString(kvp.Value, 0, i);
                                i = kvp.Value.Length;
                            }
                        }
                        if (i == kvp.Value.Length)
                            dInformation.CustomerLocation = Encoding.ASCII.GetString(kvp.Value);
                        break;
                    case "VIN_Or_Equipment_Serial_Number":
                    case "Vehicle_Identification_Number":
                        // Same NUL cut as ECM_Code.
                        for (i = 0; i < kvp.Value.Length; i++)
                        {
                            if (kvp.Value[i] == 0)
                            {
                                dInformation.VehicleIdentificationNumber = Encoding.ASCII.GetString(kvp.Value, 0, i);
                                i = kvp.Value.Length;
                            }
                        }
                        if (i == kvp.Value.Length)
                            dInformation.VehicleIdentificationNumber = Encoding.ASCII.GetString(kvp.Value);
                        break;
                    case "System_Serial_Number":
                        dInformation.EngineSerialNumberRaw = (int)RawDataConverter.ToUInt32(kvp.Value);
                        break;
                    case "ECM_Status":
                        dInformation.EcmStatus = (byte)RawDataConverter.ToUInt8(kvp.Value);
                        break;
                    case "DOOption":
                        dInformation.DOOption = Convert.ToString(RawDataConverter.ToUInt32(kvp.Value));
                        break;
                    case "DOOption2":
                        dInformation.DOOption = Convert.ToString(RawDataConverter.ToUInt16(kvp.Value));
                        break;
                    case "SCOption":
                        dInformation.SCOption = Convert.ToString(RawDataConverter.ToUInt32(kvp.Value));
                        break;
                    case "SCOption2":
                        dInformation.SCOption = Convert.ToString(RawDataConverter.ToUInt16(kvp.Value));
                        break;
                    case "ECMSTATUS":
                        {
                            dInformation.EcmStatus = (byte)RawDataConverter.ToUInt16(kvp.Value);
                            break;
                        }
                    case "Engine_Serial_Number":
                        {
                            // 8-byte values are doubles, shorter ones 32-bit unsigned.
                            if (kvp.Value.Length == 8)
                            {
                                dInformation.EngineSerialNumberRaw = (int)BitConverter.ToDouble(kvp.Value, 0);
                            }
                            else
                            {
                                dInformation.EngineSerialNumberRaw = (int)RawDataConverter.ToUInt32(kvp.Value);
                            }
                            break;
                        }
                }
            }
            return dInformation;
        }
        #endregion - Methods for reading module information

        #region Duty cycle Clip 

        /// <summary>
        /// This method is to read CORE data from ECM
        /// </summary>
        private void ReadEcmDutyCycleDataClip()
        {
            // Reads every duty-cycle record. The runtime type of its current Value picks the form:
            // a double means a single value read with ReadDataSync, anything else an array of
            // doubles read with ReadSyncArrayData. One 1600-byte buffer is reused.
            int elementCount = 0;
            DutyCycleStructure dutyCycleRecord;
            byte[] theBuffer = new byte[1600];
            for (int i = 0; i < iLibrary.DutyCycleData.Count; i++)
            {
                dutyCycleRecord = iLibrary.DutyCycleData.RetrieveDutyCycleRecord(i);
                if (typeof(double) == dutyCycleRecord.Value.GetType())
                {
                    ReadDataSync(dutyCycleRecord.EcmSystemName, ref theBuffer);
                    /*
                    * DC_Mon_Enable and DC_Data and DC_Time returns a
                    * value in the array while all other are doubles...
                    * Need to decode the value based upon the return type...
                    */
                    if (SystemName.DC_Mon_Enable == dutyCycleRecord.SystemNameId)
                    {
                        // DC_Mon_Enable holds a 32-bit integer and is stored as a uint; every
                        // other single value is a double.
                        dutyCycleRecord.Value = BitConverter.ToUInt32(theBuffer, 0);
                    }
                    else
                    {
                        dutyCycleRecord.Value = BitConverter.ToDouble(theBuffer, 0);
                    }
                }
                else
                {
                    ReadSyncArrayData(dutyCycleRecord.EcmSystemName, ref elementCount, ref theBuffer);
                    dutyCycleRecord.Value = GetDutyCycleArrayParameters(elementCount, theBuffer);
                }
                iLibrary.DutyCycleData.SetDutyCycleRecord(dutyCycleRecord);
            }
        }

        /// <summary>
        /// Function to get Data from Duty cycle Array data
        /// </summary>
        /// <param name="elementCount"> number of Elments in the Data</param>
        /// <param name="rawData"> duty cycle raw data</param>
        /// <returns>Return Duty cycle Raw Data</returns>
        private double[] GetDutyCycleArrayParameters(int elementCount, byte[] rawData)
        {
            // Element i is the double at byte i × 8, so 3 elements use bytes 0 to 23; the
            // 1600-byte buffer holds at most 200 of them.
            int intialValue = 0;
            List<double> dutyCycleData = new List<double>();
            for (int i = 0; i < elementCount; i++)
            {
                dutyCycleData.Add(BitConverter.ToDouble(rawData, intialValue));
                /*each message contains 8 bytes of buffer*/
                intialValue = intialValue + 8;
            }
            return dutyCycleData.ToArray();
        }
        #endregion 

        #region AfterTreatment clip

         /// <summary>
        /// This method is to check if the functionality is supported
        /// </summary>
        /// <returns></returns>
        public bool IsAfterTreatmentSupported()
        {
            // True only when the table has at least one record and every record's TIS is
            // supported; the first unsupported record stops the loop with false, and an empty
            // table also gives false.
            bool afterTreatmentSupported = false;
            int elementCount = iLibrary.AfterTreatmentData.Count;

            byte[] theBuffer;
            AfterTreatmentStructure afterTreatment;
            for (int i = 0; i < elementCount; i++)
            {
                theBuffer = new byte[4000];
                afterTreatment = iLibrary.AfterTreatmentData.RetrieveAfterTreatmenteRecord(i);

                /*
                * Analyse if the  supports any of TIsIds
                */

                if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[afterTreatment.SystemNameId]))
                {
                    afterTreatmentSupported = true;
                }
                else
                {
                    afterTreatmentSupported = false;
                    break;
                }
            }

            return afterTreatmentSupported;
        }

        /// <summary>
        /// This method is to check if the functionality is supported
        /// </summary>
        /// <returns></returns>
        public bool IsDutyCycleSupported()
        {
            bool dutyCycleSupported = false;
             
            // Support is decided by TIS 13 alone.
            if (iLibrary.IsTisSupported(13))
            {
                dutyCycleSupported = true;
            }
            else
            {
                dutyCycleSupported = false;
            }

            return dutyCycleSupported;
        }

        /// <summary>
        /// This method is to read CORE data
        /// </summary>
        private void ReadAfterTreatmentDataClip()
        {
            // Reads each after-treatment log record, splits it into fixed-size entries by record
            // type and stores the entries as a collection in the record's Tag.
            int elementCount = iLibrary.AfterTreatmentData.Count;
            AfterTreatmentStructure afterTreatment;
            Collection<AfterTreatmentValueStructure> afterTreatmentData;
            AfterTreatmentValueStructure afterTreatmentValue;
            // Each entry starts with an 8-byte run time and a 12-character date, so the
            // type-specific data begins 20 bytes into the entry.
            int byteOffset = 20;
            int TmaxRecordLen = 0;

            for (int i = 0; i < elementCount; i++)
            {
                int across = 0;
                byte[] theBuffer = new byte[4000];
                afterTreatment = iLibrary.AfterTreatmentData.RetrieveAfterTreatmenteRecord(i);

                /*
                * Analyse if the  supports any of TIsIds
                */

                if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[afterTreatment.SystemNameId]))
                {
                    ReadDataSync(afterTreatment.EcmSystemName, ref theBuffer);
                }
                else
                {
                    // An unsupported record stops the read with AfterTreatmentNotSupported;
                    // records handled before it keep their new Tag.
                    throw new AfterTreatmentNotSupported();
                }

                // TmaxRecordLen + 1 entries are decoded. It starts at 0, meaning one entry,
                // becomes 9, meaning ten entries, once one of these two log records is met, and is
                // declared outside the loop.
                if (afterTreatment.SystemNameId == SystemName.Aftertreatment_History_Regeneration_Log || afterTreatment.SystemNameId == SystemName.AFT_Maintenance_Log)
                {
                    TmaxRecordLen = 9;
                }

                afterTreatmentData = new Collection<AfterTreatmentValueStructure>();
                // across moves by the entry size of the record type: 40 bytes for the two max
                // records, 44 for the regeneration log and 24 for the maintenance log. Ten
                // regeneration entries cover 440 bytes of the 4000-byte buffer.
                for (int j = 0; j <= TmaxRecordLen; j++)
                {
                    afterTreatmentValue = new AfterTreatmentValueStructure();

                    afterTreatmentValue.EcmRuntime = BitConverter.ToDouble(theBuffer, across);

                    // The date is twelve ASCII digits in the order month, day, two-digit year,
                    // hour, minute, second; a non-digit makes Convert.ToInt32 throw and ends the
                    // read.
                    string theDate = Encoding.ASCII.GetString(theBuffer, across + 8, 12);

                    int month = Convert.ToInt32(theDate.Substring(0, 2));
                    int day = Convert.ToInt32(theDate.Substring(2, 2));
                    int year = Convert.ToInt32(theDate.Substring(4, 2));
                    int hour = Convert.ToInt32(theDate.Substring(6, 2));
                    int minute = Convert.ToInt32(theDate.Substring(8, 2));
                    int second = Convert.ToInt32(theDate.Substring(10, 2));

                    // The same year rule as the sudden-decel log: one fixed combination gives a
                    // default DateTime, years of 85 or more become 1900 + year and lower ones 2000
                    // + year.
                    if ((month == 12) && (day == 31) && (year == 84))
                    {
                        afterTreatmentValue.EcmRealTime = new DateTime();
                    }
                    else if (year >= 85)
                    {
                        afterTreatmentValue.EcmRealTime = new DateTime(1900 + year, month, day,
                            hour, minute, second, DateTimeKind.Utc);
                    }
                    else
                    {
                        afterTreatmentValue.EcmRealTime = new DateTime(2000 + year, month, day,
                            hour, minute, second, DateTimeKind.Utc);
                    }
                    /* For Max DPF Out let Temperature and Max Soot Load Record parameter*/
                    if ((afterTreatment.SystemNameId == SystemName.Aftertreatment_History_Max_DPF_Outlet_Tmptr_Record) || (afterTreatment.SystemNameId == SystemName.Aftertreatment_History_Max_Soot_Load_Record))
                    {
                        // Max records: four floats and an int status after the 20-byte header.
                        afterTreatmentValue.DOCInletTemperature = BitConverter.ToSingle(theBuffer, across + byteOffset);
                        afterTreatmentValue.DOCOutletTemperature = BitConverter.ToSingle(theBuffer, across + byteOffset + 4);
                        afterTreatmentValue.DPFOutletTemperature = BitConverter.ToSingle(theBuffer, across + byteOffset + 8);
                        afterTreatmentValue.DPFDeltaPressure = BitConverter.ToSingle(theBuffer, across + byteOffset + 12);
                        afterTreatmentValue.SootFillMonitorStatus = BitConverter.ToInt32(theBuffer, across + byteOffset + 16);
                        across += 40;
                    }
                    /* For Aftertreatment History Regeneration Log*/
                    if (afterTreatment.SystemNameId == SystemName.Aftertreatment_History_Regeneration_Log)
                    {
                        // Regeneration log: start and end soot status ints, then four floats.
                        afterTreatmentValue.SootFillMonitorStatus = BitConverter.ToInt32(theBuffer, across + byteOffset);
                        afterTreatmentValue.EndSootFillMonitorStatus = BitConverter.ToInt32(theBuffer, across + byteOffset + 4);
                        afterTreatmentValue.DOCInletTemperature = BitConverter.ToSingle(theBuffer, across + byteOffset + 8);
                        afterTreatmentValue.DOCOutletTemperature = BitConverter.ToSingle(theBuffer, across + byteOffset + 12);
                        afterTreatmentValue.DPFOutletTemperature = BitConverter.ToSingle(theBuffer, across + byteOffset + 16);
                        afterTreatmentValue.DPFDeltaPressure = BitConverter.ToSingle(theBuffer, across + byteOffset + 20);
                        across += 44;
                    }
                    /* For AFT Maintenace Log*/
                    if (afterTreatment.SystemNameId == SystemName.AFT_Maintenance_Log)
                    {
                        afterTreatmentValue.SootFillMonitorStatus = BitConverter.ToInt32(theBuffer, across + byteOffset);
                        across += 24;
                    }
                    afterTreatmentData.Add(afterTreatmentValue);
                }


                afterTreatment.Tag = afterTreatmentData;
                iLibrary.AfterTreatmentData.SetAfterTreatmentRecord(afterTreatment);
            }
        }
        #endregion --For AfterTreatment
        /// <summary>
        /// Reads multiple systemNames with one call to ECM using clip protocol specification
        /// </summary>
        /// <param name="systemNamesToLookup"></param>
        /// <returns></returns>
        private RequestInformation MultipleReadRequest(Dictionary<string, SystemName> systemNamesToLookup)
        {
            // Fetches many named parameters with one call per batch. Each batch is sent with
            // ReadMultipleData, its handle registered in m_RequestReturnStatus, and the thread
            // waits for the callback. Names that are not found or rejected are removed and the
            // batch is sent again. Results of all batches are merged into one RequestInformation.
            RequestInformation requestInfo = new RequestInformation();

            // Requests are split into batches of at most 255 names: 600 names are sent as 255, 255
            // and 90, starting at indexes 0, 255 and 510.
            int batchSize = 255;
            Dictionary<string, SystemName> currentBatch = new Dictionary<string, SystemName>();
            try
            {
                for (int i = 0; i < systemNamesToLookup.Count; i += batchSize)
                {
                    // Skip and Take follow the dictionary's enumeration order, which stays the
                    // same because the dictionary is not changed between batches.
                    currentBatch = systemNamesToLookup.Skip(i).Take(batchSize).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                    StringBuilder parameterIdentifiers = new StringBuilder();
                    string[] currentSystemNameIdList = null;
                    SystemName systemNameId;
                    RequestInformation currentRequestInfo;
                    foreach (KeyValuePair<string, SystemName> kvp in currentBatch)
                    {
                        parameterIdentifiers.Append(kvp.Key + ",");
                    }

                    if (parameterIdentifiers.Length > 0)
                    {
                        // Drops the trailing comma so the list splits into exactly the batch's
                        // names.
                        parameterIdentifiers.Remove(parameterIdentifiers.Length - 1, 1);
                    }
                    int count = currentBatch.Count;
                    int[] ids = new int[count];

                    while (true)
                    {
                        int handle = 0;

                        // Same not-found retry as the module reads, except that count is lowered
                        // by one with each removed name so ReadMultipleData is asked for one fewer
                        // and ids shrinks to match.
                        while (handle < 1 && count > 0)
                        {
                            try
                            {
                                currentSystemNameIdList = parameterIdentifiers.ToString().Split(',');
                                handle = ReadMultipleData(currentSystemNameIdList, count, ids);
                            }
                            catch (IpclException ex)
                            {
                                string strNotFoundError = CommonViewModel.GetLocalizedContent("Ecm_MsgNotFound");
                                int startIndex = ex.Message.IndexOf(strNotFoundError, StringComparison.CurrentCulture) + strNotFoundError.Length;
                                string parameter = ex.Message.Substring(startIndex, ex.Message.LastIndexOf("'", StringComparison.CurrentCulture) - startIndex);
                                parameterIdentifiers.Append(",");
                                parameterIdentifiers.Replace(parameter + ",", "");
                                LoggingManager.Logger.Log(LoggingLevels.Debugging, $"MultipleReadRequest debug info, len={parameterIdentifiers.Length}");
                                parameterIdentifiers.Remove(parameterIdentifiers.Length - 1, 1);
                                count--;
                                ids = new int[count];
                            }
                        }

                        // If every name was rejected, the localized no-parameter error is thrown;
                        // the outer catch logs it and the method returns what earlier batches
                        // gathered.
                        if((count == 0) && (currentSystemNameIdList != null))
                        {
                            throw new IpclException(CommonViewModel.GetLocalizedContent("Ecm_MsgNoParamFound"));
                        }

                        Dictionary<int, SystemName> parameterIdMap = new Dictionary<int, SystemName>();
                        // ids[j] is paired with the j-th name still in the list; a repeated id
                        // keeps the first name.
                        for (int j = 0; j < count; j++)
                        {
                            if (!parameterIdMap.TryGetValue(ids[j], out systemNameId))
                            {
                                parameterIdMap.Add(ids[j], currentBatch[currentSystemNameIdList[j]]);
                            }
                        }

                        currentRequestInfo = new RequestInformation();
                        currentRequestInfo.ready = new AutoResetEvent(false);
                        currentRequestInfo.count = count;
                        currentRequestInfo.ParameterHandleMap = parameterIdMap;
                        lock (m_RequestReturnStatus)
                        {
                            if (!m_RequestReturnStatus.ContainsKey(handle))
                            {
                                m_RequestReturnStatus.Add(handle, currentRequestInfo);
                            }
                        }

                        // Waits up to 5 seconds. A timeout is thrown, caught below and logged, and
                        // the batches gathered so far are returned.
                        if (!currentRequestInfo.ready.WaitOne(5000))
                        {
                            throw new TimeoutException();
                        }

                        lock (m_RequestReturnStatus)
                        {
                            // The stored struct is read back because only it carries the
                            // ParameterData written by the callback.
                            currentRequestInfo = m_RequestReturnStatus[handle];

                            /* Remove handle from dict so we know all request was handled...*/
                            if (m_RequestReturnStatus.ContainsKey(handle))
                            {
                                m_RequestReturnStatus.Remove(handle);
                            }
                        }

                        // Data present ends the retry loop for this batch. Without data, the last
                        // error's description is split on commas as rejected names; each one found
                        // in the batch is cut from the list and count lowered, and the batch is
                        // sent again.
                        if (currentRequestInfo.ParameterData != null)
                        {
                            break;
                        }

                        EcmManager.IpclErrorInformation errorInformation = new EcmManager.IpclErrorInformation();
                        GetLastErrorInformation(ref errorInformation);

                        string[] invalidParamIds = errorInformation.ErrorDescription.Split(',');
                        foreach (string invalidId in invalidParamIds)
                        {
                            if (currentBatch.TryGetValue(invalidId, out systemNameId))
                            {
                                // A comma is put in front first so the first name in the list
                                // also matches ",name"; the extra leading comma is removed afterwards.
                                parameterIdentifiers.Insert(0, ",");
                                parameterIdentifiers.Replace("," + invalidId, "");
                                parameterIdentifiers.Remove(0, Math.Min(1, parameterIdentifiers.Length));
                                count -= 1;
                            }
                        }
                        ids = new int[count];
                    }

                    // The first batch becomes the result; later batches are merged into it, adding
                    // their counts and joining the id-to-data and id-to-SystemName maps.
                    if (i == 0)
                    {
                        requestInfo = currentRequestInfo;
                        continue;
                    }

                    requestInfo.count += currentRequestInfo.count;
                    requestInfo.ParameterData = requestInfo.ParameterData.Union(currentRequestInfo.ParameterData).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                    requestInfo.ParameterHandleMap = requestInfo.ParameterHandleMap.Union(currentRequestInfo.ParameterHandleMap).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                }
            }
            catch (Exception ex)
            {
                // Every exception ends here, so the method never throws. Callers see failure as a
                // null ParameterData, which also happens when systemNamesToLookup is empty. A
                // failure in a later batch returns the earlier batches' data with no error signal.
                LoggingManager.Logger.Log(LoggingLevels.Debugging, "MultipleReadRequest cought an excception, exp=" + ex.Message + ex.StackTrace);
            }
            return requestInfo;
        }

        /// <summary>
        /// Using clip protocol specification for standard doc 4.5
        /// </summary>
        /// <returns>DeviceInformationStructure </returns>
        private DeviceInformationStructure ReadModuleDataClip()
        {
            // Reads the product options and part number with the helper for the module's interface
            // level, then the main module parameters in one multi-read with a 5-second wait, and
            // decodes each value by its requested name. Any failure becomes an exception.
            RequestInformation requestInfo = new RequestInformation();
            requestInfo.ready = new AutoResetEvent(false);
            Dictionary<int, string> idsToVariableName = new Dictionary<int, string>();

            DeviceInformationStructure dInformation = new DeviceInformationStructure();

            Exception exception;
            bool isSuccess;
            byte[] buffer = new byte[4];

            ReadDataSync("_Interface_Level", ref buffer);

            // The third byte of _Interface_Level chooses the option layout: 6 uses the Ver2
            // parameters with 8-byte text values, any other value the 4-byte numeric ones.
            if (buffer[2] == 6)
            {
                isSuccess = Read_GTIS4_6_Data(ref dInformation, out exception);
            }
            else
            {
                isSuccess = Read_GTIS4_5_Data(ref dInformation, out exception);
            }

            if (!isSuccess)
            {
                // The helper's exception is thrown again as is, before the main parameter request
                // is sent.
                throw exception;
            }

            StringBuilder builder = new StringBuilder("_Calibration_Version,_Boot_Loader_Version,_Product_ID,_System_Serial_Number,_ECM_Serial_Number,_Engine_Build_Date,_ECM_Code,_Unit_Number,_Customer_Name,_Location,_VIN_Or_Equipment_Serial_Number,_Advertised_Engine_Power,_System_Model");
            string[] parameterIdentifiers = builder.ToString().Split(',');
            int[] ids = new int[parameterIdentifiers.Length];
            int handle = 0;

            // Not-found names are dropped by the same retry used in ReadModuleDataCpp.
            while (handle < 1 && parameterIdentifiers.Length != 0)
            {
                try
                {
                    handle = ReadMultipleData(parameterIdentifiers, parameterIdentifiers.Length, ids);
                }
                catch (IpclException ex)
                {
                    string strNotFoundError = CommonViewModel.GetLocalizedContent("Ecm_MsgNotFound");
                    int startIndex = ex.Message.IndexOf(strNotFoundError, StringComparison.Ordinal) + strNotFoundError.Length;
                    string parameter = ex.Message.Substring(startIndex, ex.Message.LastIndexOf("'", StringComparison.Ordinal) - startIndex);
                    builder.Append(",");
                    builder.Replace(parameter + ",", "");
                    builder.Remove(builder.Length - 1, 1);
                    parameterIdentifiers = builder.ToString().Split(',');
                    ids = new int[parameterIdentifiers.Length];
                }
            }

            requestInfo.count = ids.Length;
            lock (m_RequestReturnStatus)
            {
                // A handle already present keeps its old entry.
                if (!m_RequestReturnStatus.ContainsKey(handle))
                {
                    m_RequestReturnStatus.Add(handle, requestInfo);
                }
            }

            /* No response return error... */
            if (!requestInfo.ready.WaitOne(5000))
            {
                throw new TimeoutException();
            }

            try
            {

                /* Create map of return ids to description */
                Thread.Sleep(10);
                lock (m_RequestReturnStatus)
                {
                    // Read back for the ParameterData the callback stored, then removed to free
                    // the handle slot.
                    requestInfo = m_RequestReturnStatus[handle];
                    m_RequestReturnStatus.Remove(handle);
                }

                if (requestInfo.ParameterData != null)
                {
                    // ids[i] is the id returned for parameterIdentifiers[i]; a repeated id keeps
                    // the first name.
                    for (int i = 0; i < ids.Length; i++)
                    {
                        if (!idsToVariableName.ContainsKey(ids[i]))
                        {
                            idsToVariableName.Add(ids[i], parameterIdentifiers[i]);
                        }
                    }

                    foreach (KeyValuePair<int, byte[]> kvp in requestInfo.ParameterData)
                    {
                        switch (idsToVariableName[kvp.Key])
                        {
                            case "_Calibration_Version":
                                dInformation.CalibrationVersionRaw = BitConverter.ToInt32(kvp.Value, 0);
                                break;
                            case "_Boot_Loader_Version":
                                dInformation.BootLoaderVersion = BitConverter.ToInt32(kvp.Value, 0);
                                break;
                            case "_Product_ID":
                                dInformation.ProductId = Encoding.ASCII.GetString(kvp.Value);
                                break;
                            case "_ECM_Serial_Number":
                                dInformation.ModuleSerialNumberRaw = BitConverter.ToInt32(kvp.Value, 0);
                                break;
                            case "_Engine_Build_Date":
                                try
                                {
                                    // The build date here is ASCII text: the first six characters
                                    // are split into month, day and two-digit year with the same
                                    // 80 rollover as the Cpp read; a zero month or day, or any
                                    // parse error, leaves the date unset.
                                    string bldDate = Encoding.ASCII.GetString(kvp.Value);
                                    int month = Convert.ToInt32(bldDate.Substring(0, 2), ResourceFileManager.FormatProvider);
                                    int day = Convert.ToInt32(bldDate.Substring(2, 2), ResourceFileManager.FormatProvider);
                                    int year = Convert.ToInt32(bldDate.Substring(4, 2), ResourceFileManager.FormatProvider);

                                    if (day != 0 && month != 0)
                                    {
                                        if(year >= 80)  // 1980 is rollover
                                        {
                                            year += 1900;
                                        }
                                        else
                                            year += 2000;

                                        dInformation.EngineBuildDate = new DateTime(year, month, day);
                                    }
                                }
                                catch { }
                                break;
                            case "_ECM_Code":
                                dInformation.EcmCode = Encoding.ASCII.GetString(kvp.Value);
                                break;
                            case "_Unit_Number":
                            case "Unit_Number":
                                dInformation.UnitID = Encoding.ASCII.GetString(kvp.Value);
                                break;
                            case "_Customer_Name":
                                dInformation.CustomerName = Encoding.ASCII.GetString(kvp.Value);
                                break;
                            case "_Location":
                                dInformation.CustomerLocation = Encoding.ASCII.GetString(kvp.Value);
                                break;
                            case "_VIN_Or_Equipment_Serial_Number":
                                dInformation.VehicleIdentificationNumber = Encoding.ASCII.GetString(kvp.Value);
                                break;
                            case "_System_Serial_Number":
                                dInformation.EngineSerialNumberRaw = BitConverter.ToInt32(kvp.Value, 0);
                                break;
                            case "ECM_Status":
                                dInformation.EcmStatus = (byte)BitConverter.ToInt16(kvp.Value, 0);
                                break;
                            case "_Advertised_Engine_Power":
                                dInformation.EngineHorsePower = BitConverter.ToDouble(kvp.Value, 0);
                                break;
                            case "_System_Model":
                                try
                                {
                                    // Characters 7, 8 and 9 form a number divided by 10, so "150"
                                    // gives 15.0; the family type is the two characters at 1 and
                                    // 2. Any parse or range error sets the displacement to 0.
                                    string temp = Encoding.ASCII.GetString(kvp.Value, 7, 1);
                                    temp += Encoding.ASCII.GetString(kvp.Value, 8, 1);
                                    temp += Encoding.ASCII.GetString(kvp.Value, 9, 1);
                                    dInformation.EngineDisplacement = ((float)Convert.ToSingle(temp) / 10.0f);
                                    dInformation.EngineFamilyType = Encoding.ASCII.GetString(kvp.Value, 1, 2);
                                }
                                catch (Exception)
                                {
                                    dInformation.EngineDisplacement = 0.0f;
                                }
                                break;
                        }
                    }
                }
                else
                {
                    throw new IpclException(CommonViewModel.GetLocalizedContent("Ecm_MsgFailedToReadModuleInfo"));
                }
            }
            catch (Exception)
            {
                throw;
            }

            return dInformation;
        }

        /// <summary>
        /// GTIS 4.5 read support
        /// </summary>
        /// <param name="dInformation">Module Information</param>
        /// <param name="exception">Excpetion triggered if unsuccessful</param>
        /// <returns>Returns the boolean flag for success or failure</returns>
        private bool Read_GTIS4_5_Data(ref DeviceInformationStructure dInformation, out Exception exception)
        {
            // Option block layout: a 16-bit count, that many id bytes, then one 4-byte value per
            // id in the same order. With count 2 and ids 1 and 2 the values sit at offsets 4 and
            // 8. Id 1 fills SCOption and id 2 DOOption; other ids are skipped but still move the
            // offset.
            try
            {
                exception = null;
                byte[] data = new byte[1028];
                byte[] option = new byte[4];

                ReadDataSync("_Product_Structure_Options", ref data);

                int count = RawDataConverter.ToUInt16(data);
                byte[] ids = new byte[count];
                Array.Copy(data, 2, ids, 0, count);

                int offset = 2 + count;
                for (int i = 0; i < ids.Length; i++, offset += 4)
                {
                    switch (ids[i])
                    {
                        case 1:
                            Array.Copy(data, offset, option, 0, 4);
                            dInformation.SCOption = Convert.ToString(RawDataConverter.ToUInt32(option));
                            break;
                        case 2:
                            Array.Copy(data, offset, option, 0, 4);
                            dInformation.DOOption = Convert.ToString(RawDataConverter.ToUInt32(option));
                            break;
                    }
                }

                data = new byte[8];
                ReadDataSync("_ECM_Part_Number", ref data);
                // The part number is the 32-bit integer at the start of the 8-byte read, written
                // as decimal text.
                dInformation.ModulePartNumber = Convert.ToString(BitConverter.ToInt32(data, 0));

                return true;
            }
            catch (IpclException exp)
            {
                // Only IpclException is caught and handed back; other exception types propagate.
                LoggingManager.Logger.Log(LoggingLevels.Debugging, "Read_GTIS4_5_Data cought an excception, exp=" + exp.Message + exp.StackTrace);
                exception = exp;
                return false;
            }
        }

        /// <summary>
        /// GTIS 4.6 read support
        /// </summary>
        /// <param name="dInformation">Module Information</param>
        /// <param name="exception">Excpetion triggered if unsuccessful</param>
        /// <returns>Returns the boolean flag for success or failure</returns>
        private bool Read_GTIS4_6_Data(ref DeviceInformationStructure dInformation, out Exception exception)
        {
            // exception is assigned before the try so every return path has set it.
            exception = null;
            try
            {
                byte[] data = new byte[1028];
                byte[] option = new byte[8];
                _ = ReadDataSync("_Product_Structure_Options_Ver2", ref data);

                int count = RawDataConverter.ToUInt16(data);
                byte[] ids = new byte[count];

                Array.Copy(data, 2, ids, 0, count);

                int offset = 2 + count;
                string value;
                // Same block layout as the 4.5 read, but each value is 8 bytes of text, so with
                // count 2 the values sit at offsets 4 and 12.
                for (int i = 0; i < ids.Length; i++, offset += 8)
                {
                    switch (ids[i])
                    {
                        case 1:
                            Array.Copy(data, offset, option, 0, 8);
                            value = RawDataConverter.ToString(option, (ushort)option.Length);
                            dInformation.SCOption = Convert.ToString(value);
                            break;
                        case 2:
                            Array.Copy(data, offset, option, 0, 8);
                            value = RawDataConverter.ToString(option, (ushort)option.Length);
                            dInformation.DOOption = Convert.ToString(value);
                            break;
                    }
                }

                data = new byte[8];
                ReadDataSync("_ECM_Part_Number_Ver2", ref data);
                value = RawDataConverter.ToString(data, (ushort)data.Length);
                dInformation.ModulePartNumber = Convert.ToString(value);

                return true;
            }
            catch (Exception exp)
            {
                // Catches every exception type, unlike the 4.5 read.
                LoggingManager.Logger.Log(LoggingLevels.Debugging, "Read_GTIS4_6_Data cought an excception, exp=" + exp.Message + exp.StackTrace);
                exception = exp;
                return false;
            }
        }

        #region Methods for Trip reading in RR

        public int NumOfTripRecords
        {
            // Matches the row count of GetTripData after ReadEcmTripDataRR; GetDriverIDs can
            // differ once ReadRRDriverIdData replaces the driver list.
            get { return m_NumTrips; }
        }

        //You might be asking why I pass a 2-D array of TripStructure objects instead of a 2-D array of ints
        //the reason is that the TripStructure object contains the scalar and unit conversion that ar crucial
        //for the UDM and the trip csv emit, this way the decision is left up to the caller whether it wants
        //a raw value or a value in proper units
        public TripStructure[,] GetTripData()
        {
            // Returns the field itself; the next trip read allocates a new array instead of
            // changing this one.
            return m_TripData2D;
        }

        public string[] GetDriverIDs()
        {
            // Holds whichever list was stored last, by the trip read or by ReadRRDriverIdData;
            // null before either runs.
            return m_DriverIDs;
        }
        #endregion

        #region Methods for RR
        // Looks up all feature parameters
        private void ReadEcmFeatureDataRR()
        {
            // Loads the RoadRelay feature array once and copies each readable feature's state into
            // the feature table. A ReadFromECM result of −1 means the load failed and a localized
            // error is thrown.
            FeatureStructure feature;
            int i = 0;
            int count = iLibrary.FeatureData.Count;
            RoadRelayFeatureArray roadRelayFeatureArray = RoadRelayManager.Instance.FeatureArray;
            //the call to readFromEcm will update all the data in the
            //boolean array for the ECM, first load all the data then check
            //what was returned

            RoadRelayManager.Instance.UseConnectedRoadRelay();

            if (roadRelayFeatureArray.ReadFromECM() != -1)
            {
                while (i < count)
                {
                    feature = iLibrary.FeatureData.RetrieveFeatureRecord(i);
                    if ((feature.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        feature.NewValue = roadRelayFeatureArray.IsEnabled(feature);
                        feature.OldValue = feature.NewValue;
                    }

                    // On RoadRelay5 Fleet_Mode is stored inverted in both OldValue and NewValue,
                    // so true from the array becomes false. The device check uses
                    // DeviceInfo.EcmId, not the library's ModuleId.
                    if(feature.SystemNameId == SystemName.Fleet_Mode)
                    {
                        if(RoadRelayManager.Instance.DeviceInfo.EcmId == (int)EcmId.RoadRelay5)
                        {
                            if(feature.OldValue)
                            {
                                feature.OldValue = false;
                            }
                            else
                            {
                                feature.OldValue = true;
                            }

                            if (feature.NewValue)
                            {
                                feature.NewValue = false;
                            }
                            else
                            {
                                feature.NewValue = true;
                            }
                        }
                    }
                    iLibrary.FeatureData.SetFeatureRecord(feature);
                    i += 1;
                }
            }
            else
            {
                throw new IpclException(CommonViewModel.GetLocalizedContent("Ecm_MsgFailedToReadFeatures"));
            }
        }

        //looks up a single feature parameter
        private bool ReadEcmFeatureDataRR(SystemName systemName, ref bool theValue)
        {
            // Reloads the whole feature array for one feature and returns true; the feature's
            // value comes back through theValue.
            byte[] data = new byte[4];
            FeatureStructure feature;
            RoadRelayFeatureArray roadRelayFeatureArray = RoadRelayManager.Instance.FeatureArray;
            RoadRelayManager.Instance.UseConnectedRoadRelay();

            if (roadRelayFeatureArray.ReadFromECM() != -1)
            {
                feature = iLibrary.FeatureData.RetrieveFeatureRecord(systemName);
                if ((feature.Operations & OperationTypes.ReadFromEcm) > 0)
                {
                    feature.NewValue = roadRelayFeatureArray.IsEnabled(feature);
                    feature.OldValue = feature.NewValue;
                }
                iLibrary.FeatureData.SetFeatureRecord(feature);
                theValue = feature.NewValue;
            }
            else
            {
                throw new IpclException(CommonViewModel.GetLocalizedContent("Ecm_MsgFailedToReadFeatures"));
            }

            return true;
        }

        private void ReadEcmTrimDataRR()
        {
            // Builds an NTN lookup from the config table for periodic-read parameters, reads each
            // NTN once, then decodes every readable trim from its NTN buffer.
            Dictionary<int, RoadRelayParameterInfo> ParameterInfo = new Dictionary<int, RoadRelayParameterInfo>();
            Dictionary<int, int> NTNLengths = new Dictionary<int, int>();
            TrimStructure trim;
            int i = 0;
            int count = iLibrary.TrimData.Count;
            // RoadRelay5 and RoadRelay4 use separate config tables with the same columns.
            string configTable = (iLibrary.ModuleId == EcmId.RoadRelay5 ? "RoadRelay5ParameterConfig" : "RoadRelay4ParameterConfig");

            SqlCeConnection conn = new SqlCeConnection(ConnectionString);
            conn.Open();
            // Selects rows whose Type has the PeriodicRead bit set.
            SqlCeCommand cmd = new SqlCeCommand("SELECT System_Name_ID, NTN, Offset_Data, Length FROM " + configTable + " WHERE Type & " + (int)OperationTypes.PeriodicRead + " > 0");
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Connection = conn;
            SqlCeResultSet rset = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);

            while (rset.Read())
            {
                try
                {
                    int systemNameId = rset.GetInt32(0);
                    int ntn = rset.GetInt32(1);
                    // offset here is the end of the parameter, Offset_Data + Length; rows ending
                    // past byte 4 are skipped, so NTN reads here never exceed 4 bytes.
                    int offset = rset.GetInt32(2) + rset.GetInt16(3);

                    if (offset > 4)
                    {
                        continue;
                    }

                    if (!ParameterInfo.ContainsKey(systemNameId))
                    {
                        ParameterInfo.Add(systemNameId, new RoadRelayParameterInfo(rset.GetInt32(1), rset.GetInt32(2)));
                    }

                    // NTNLengths keeps the largest end per NTN: parameters at 0 with length 2 and
                    // at 2 with length 2 give 4, so one 4-byte read covers both.
                    if (!NTNLengths.ContainsKey(ntn))
                    {
                        NTNLengths.Add(ntn, offset);
                    }
                    else
                    {
                        if (offset > NTNLengths[ntn])
                        {
                            NTNLengths[ntn] = offset;
                        }
                    }
                }
                catch
                {
                    // A row with unreadable columns is skipped rather than failing the read.
                    continue;
                }
            }

            // Result set, command and connection are released in order before any device read.
            rset.Close();
            rset.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();

            RoadRelayManager.Instance.UseConnectedRoadRelay();  /* IOR data session is for periodic data...switch to IOR data session for trip data reads...*/
            Dictionary<int, byte[]> ntnReadData = new Dictionary<int, byte[]>(NTNLengths.Count);

            foreach (KeyValuePair<int, int> kvp in NTNLengths)
            {
                try
                {
                    byte[] dataBuffer = new byte[kvp.Value];
                    // Each NTN is read from offset 0 with its collected length; a −1 result or an
                    // exception leaves it out of ntnReadData, so its trims keep their old values.
                    if (ReadRRData((short)kvp.Key, 0, (short)kvp.Value, ref dataBuffer) != -1)
                    {
                        ntnReadData.Add(kvp.Key, dataBuffer);
                    }
                }
                catch
                {
                    continue;
                }
            }

            while (i < count)
            {
                trim = iLibrary.TrimData.RetrieveTrimRecord(i);
                // Trims longer than 4 bytes are not handled by this read and are left untouched,
                // not even written back.
                if (trim.Length > 4)
                {
                    i++;
                    continue;
                }

                if (((trim.Operations & OperationTypes.ReadFromEcm) > 0) && (ParameterInfo.ContainsKey((int)trim.SystemNameId) && (ntnReadData.ContainsKey(ParameterInfo[(int)trim.SystemNameId].m_NTN))))
                {
                    // Each trim is decoded from its own offset in its NTN's buffer.
                    byte[] readBuffer = ntnReadData[ParameterInfo[(int)trim.SystemNameId].m_NTN].Skip(ParameterInfo[(int)trim.SystemNameId].m_Offset).ToArray();
                    // Lengths 4, 1 and 3 use the matching width; every other length reads 16 bits.
                    // The raw value is divided by Scalar, so raw 250 with Scalar 10 gives 25.
                    switch (trim.Length)
                    {
                        case 4:
                            trim.NewValue = RawDataConverter.ToUInt32(readBuffer) / trim.Scalar;
                            break;
                        case 1:
                            trim.NewValue = RawDataConverter.ToUInt8(readBuffer) / trim.Scalar;
                            break;
                        case 3:
                            trim.NewValue = RawDataConverter.ToUInt24(readBuffer) / trim.Scalar;
                            break;
                        default:
                            trim.NewValue = RawDataConverter.ToUInt16(readBuffer) / trim.Scalar;
                            break;
                    }
                    trim.OldValue = trim.NewValue;
                }

                iLibrary.TrimData.SetTrimRecord(trim);
                i++;
            }
        }

        /// <summary>
        /// Reads trim information from ECM (Clip) for the RoadRelay system.
        /// </summary>
        /// <param name="systemName">Id of the trim to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        private bool ReadEcmTrimDataRR(SystemName systemName, ref double theValue, ref double min, ref double max)
        {
            // Looks up one parameter's NTN and offset, reads from that offset and decodes from the
            // start of the buffer. Without ReadFromEcm nothing is read and the stored NewValue is
            // returned. min, max and theValue are always set and the value stored.
            TrimStructure trim = iLibrary.TrimData.RetrieveTrimRecord(systemName);
            if ((trim.Operations & OperationTypes.ReadFromEcm) > 0)
            {
                Dictionary<int, RoadRelayParameterInfo> ParameterInfo = new Dictionary<int, RoadRelayParameterInfo>();
                Dictionary<int, int> NTNLengths = new Dictionary<int, int>();
                string configTable = (iLibrary.ModuleId == EcmId.RoadRelay5 ? "RoadRelay5ParameterConfig" : "RoadRelay4ParameterConfig");

                SqlCeConnection conn = new SqlCeConnection(ConnectionString);
                conn.Open();
                SqlCeCommand cmd = new SqlCeCommand("SELECT System_Name_ID, NTN, Offset_Data, Length FROM " + configTable + " WHERE System_Name_ID = " + ((int)systemName).ToString(ResourceFileManager.FormatProvider));
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = conn;
                SqlCeResultSet rset = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);

                while (rset.Read())
                {
                    try
                    {
                        int systemNameId = rset.GetInt32(0);
                        int ntn = rset.GetInt32(1);

                        if (!ParameterInfo.ContainsKey(systemNameId))
                        {
                            ParameterInfo.Add(systemNameId, new RoadRelayParameterInfo(rset.GetInt32(1), rset.GetInt32(2)));
                        }

                        int offset = rset.GetInt32(2) + rset.GetInt16(3);
                        if (!NTNLengths.ContainsKey(ntn))
                        {
                            NTNLengths.Add(ntn, offset);
                        }
                        else
                        {
                            if (offset > NTNLengths[ntn])
                            {
                                NTNLengths[ntn] = offset;
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }

                rset.Close();
                rset.Dispose();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();

                // The buffer is the NTN's end position plus 10 bytes and the read starts at the
                // parameter's offset, so the value sits at index 0. A system name with no config
                // row makes the ParameterInfo lookup throw KeyNotFoundException.
                byte[] data = new byte[NTNLengths[ParameterInfo[(int)systemName].m_NTN] + 10];
                ReadRRData((short)ParameterInfo[(int)systemName].m_NTN, (short)ParameterInfo[(int)systemName].m_Offset, (short)data.Length, ref data);
                
                if (ParameterInfo.ContainsKey((int)trim.SystemNameId))
                {
                    switch (trim.Length)
                    {
                        case 4:
                            trim.NewValue = RawDataConverter.ToUInt32(data) / trim.Scalar;
                            break;
                        case 1:
                            trim.NewValue = RawDataConverter.ToUInt8(data) / trim.Scalar;
                            break;
                        case 3:
                            trim.NewValue = RawDataConverter.ToUInt24(data) / trim.Scalar;
                            break;
                        default:
                            trim.NewValue = RawDataConverter.ToUInt16(data) / trim.Scalar;
                            break;
                    }
                    trim.OldValue = trim.NewValue;
                }
            }
            min = trim.Minimum;
            max = trim.Maximum;
            theValue = trim.NewValue;
            iLibrary.TrimData.SetTrimRecord(trim.SystemNameId, theValue);
            return true;
        }

        /// <summary>
        /// Reads trip data from a RoadRelay device (RR4/RR5)
        /// </summary>
        private void ReadEcmTripDataRR()
        {
            // Reads the trip count, then for each trip its driver id and its parameter record,
            // decodes every readable trip parameter into the trip table and copies the table row
            // into m_TripData2D.
            Dictionary<int, RoadRelayParameterInfo> ParameterInfo = new Dictionary<int, RoadRelayParameterInfo>();
            TripStructure trip;
            int i = 0;
            int count = iLibrary.TripData.Count;
            string configTable = (iLibrary.ModuleId == EcmId.RoadRelay5 ? "RoadRelay5ParameterConfig" : "RoadRelay4ParameterConfig");

            SqlCeConnection conn = new SqlCeConnection(ConnectionString);
            conn.Open();
            // Selects rows with the TripRead bit; only NTN and offset are kept, since all trip
            // values are sliced from one parameter record per trip.
            SqlCeCommand cmd = new SqlCeCommand("SELECT System_Name_ID, NTN, Offset_Data, Length FROM " + configTable + " WHERE Type & " + (int)OperationTypes.TripRead + " > 0");
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Connection = conn;
            SqlCeResultSet rset = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
            while (rset.Read())
            {
                try
                {
                    int systemNameId = rset.GetInt32(0);
                    int ntn = rset.GetInt32(1);
                    if (!ParameterInfo.ContainsKey(systemNameId))
                    {
                        ParameterInfo.Add(systemNameId, new RoadRelayParameterInfo(rset.GetInt32(1), rset.GetInt32(2)));
                    }
                }
                catch
                {
                    continue;
                }
            }

            rset.Close();
            rset.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();

            RoadRelayManager.Instance.UseConnectedRoadRelay();  /* IOR data session is for periodic data...switch to IOR data session for trip data reads...*/
            byte[] data = new byte[4];
            ReadRRData((short)RoadRelayTripLogIndex.NumOfTrips, 0, 2, ref data);
            // The trip count is big-endian 16 bits: bytes 0x00, 0x03 mean three trips. Zero trips
            // give empty arrays and the loop below does nothing.
            m_NumTrips = (UInt16)((data[0] << 8) + data[1]);

            //initialize the trip array to the size of the number of trip logs
            //by the number of parameters -With Multi-Buffering the number of records can equal zero.
            m_DriverIDs = new string[m_NumTrips];
            m_TripData2D = new TripStructure[m_NumTrips, count];


            byte[] buf = new byte[10];
            for (uint currTrip = 0; currTrip < m_NumTrips; ++currTrip)
            {
                //Read the driver id
                short nRecordIndex = (short)((short)RoadRelayTripLogIndex.DriverID | (short)(currTrip + 1));
                // The record index combines the log kind with the 1-based trip number by OR: trip
                // 0 uses number 1.
                ReadRRData(nRecordIndex, 0, 10, ref buf);
                m_DriverIDs[currTrip] = ToString(buf, 10);

                //Read the Trips
                nRecordIndex = (short)((short)RoadRelayTripLogIndex.Parameters | (short)(currTrip + 1));
                i = 0;

                byte[] paramBuf = new byte[512];
                // 342 bytes of parameters are read into a 512-byte buffer; each trip value's slice
                // starts at its config offset and is trip.Length bytes long.
                ReadRRData(nRecordIndex, 0, 342, ref paramBuf);

                while (i < count)
                {
                    trip = iLibrary.TripData.RetrieveTripRecord(i);

                    if ((trip.Operations & OperationTypes.ReadFromEcm) > 0)
                    {
                        if (ParameterInfo.ContainsKey((int)trip.SystemNameId))
                        {
                            byte[] theParameter = new byte[trip.Length];
                            Array.Copy(paramBuf, ParameterInfo[(int)trip.SystemNameId].m_Offset, theParameter, 0, trip.Length);


                            switch (trip.Length)
                            {
                                case 4:
                                    // The four place-stamp values are signed big-endian 32-bit
                                    // numbers in millionths of a degree: raw 45123456 gives
                                    // 45.123456. Other 4-byte trips are unsigned, divided by
                                    // Scalar and rounded to Precision away from zero.
                                    if (trip.SystemNameId == SystemName.TMaxEngineSpeedPlaceStampLat)
                                    {
                                        int value = (theParameter[0] << 24) + (theParameter[1] << 16) + (theParameter[2] << 8) + theParameter[3];
                                        trip.Value = value * 1e-06;
                                    }
                                    else if (trip.SystemNameId == SystemName.TMaxEngineSpeedPlaceStampLong)
                                    {
                                        int value = (theParameter[0] << 24) + (theParameter[1] << 16) + (theParameter[2] << 8) + theParameter[3];
                                        trip.Value = value * 1e-06;
                                    }
                                    else if (trip.SystemNameId == SystemName.TMaxVehSpeedPlaceStampLat)
                                    {
                                        int value = (theParameter[0] << 24) + (theParameter[1] << 16) + (theParameter[2] << 8) + theParameter[3];
                                        trip.Value = value * 1e-06;
                                    }
                                    else if (trip.SystemNameId == SystemName.TMaxVehSpeedPlaceStampLong)
                                    {
                                        int value = (theParameter[0] << 24) + (theParameter[1] << 16) + (theParameter[2] << 8) + theParameter[3];
                                        trip.Value = value * 1e-06;
                                    }
                                    else
                                    {
                                        trip.Value = Math.Round(RawDataConverter.ToUInt32(theParameter) / trip.Scalar, trip.Precision, System.MidpointRounding.AwayFromZero);
                                    }
                                    break;
                                case 3:
                                    trip.Value = Math.Round(RawDataConverter.ToUInt24(theParameter) / trip.Scalar, trip.Precision, MidpointRounding.AwayFromZero);
                                    break;
                                default:
                                    // Lengths other than 4 and 3 are decoded as 16 bits.
                                    trip.Value = Math.Round(RawDataConverter.ToUInt16(theParameter) / trip.Scalar, trip.Precision, MidpointRounding.AwayFromZero);
                                    break;
                            }
                        }

                        iLibrary.TripData.SetTripRecord(trip);
                    }

                    // The copy is taken after the update, so it holds this trip's value; records
                    // without ReadFromEcm are copied as they stand.
                    m_TripData2D[(int)currTrip, i] = iLibrary.TripData.RetrieveTripRecord(i);
                    i++;
                }
            }//for (int currTrip = 0
        }

        /// <summary>
        /// Reads trip information from ECM (Clip) for RR4
        /// </summary>
        /// <param name="systemName">Id of the trip to read</param>
        /// <param name="theValue">TheValue read from ECM</param>
        /// <returns>Flag denoting if the read was performed</returns>
        private bool ReadEcmTripDataRR(SystemName systemName, ref double theValue)
        {
            // Reads the whole NTN from offset 0 and decodes at the parameter's offset. Place-stamp
            // values come from bytes 0 to 3 as signed big-endian millionths of a degree; other
            // 4-byte and 2-byte trips use BitConverter at the offset and divide by Scalar. Other
            // lengths keep the stored Value.
            TripStructure trip = iLibrary.TripData.RetrieveTripRecord(systemName);
            if ((trip.Operations & OperationTypes.ReadFromEcm) > 0)
            {
                Dictionary<int, RoadRelayParameterInfo> ParameterInfo = new Dictionary<int, RoadRelayParameterInfo>();
                Dictionary<int, int> NTNLengths = new Dictionary<int, int>();
                string configTable = (iLibrary.ModuleId == EcmId.RoadRelay5 ? "RoadRelay5ParameterConfig" : "RoadRelay4ParameterConfig");

                SqlCeConnection conn = new SqlCeConnection(ConnectionString);
                conn.Open();
                SqlCeCommand cmd = new SqlCeCommand("SELECT System_Name_ID, NTN, Offset_Data, Length FROM " + configTable + " WHERE System_Name_ID = " + ((int)systemName).ToString(ResourceFileManager.FormatProvider));
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = conn;
                SqlCeResultSet rset = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                while (rset.Read())
                {
                    try
                    {
                        int systemNameId = rset.GetInt32(0);
                        int ntn = rset.GetInt32(1);

                        if (!ParameterInfo.ContainsKey(systemNameId))
                        {
                            ParameterInfo.Add(systemNameId, new RoadRelayParameterInfo(rset.GetInt32(1), rset.GetInt32(2)));
                        }

                        int offset = rset.GetInt32(2) + rset.GetInt16(3);
                        if (!NTNLengths.ContainsKey(ntn))
                        {
                            NTNLengths.Add(ntn, offset);
                        }
                        else
                        {
                            if (offset > NTNLengths[ntn])
                            {
                                NTNLengths[ntn] = offset;
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }

                rset.Close();
                rset.Dispose();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();

                RoadRelayManager.Instance.UseConnectedRoadRelay();  /* IOR data session is for periodic data...switch to IOR data session for trip data reads...*/
                // A system name with no config row makes the ParameterInfo lookup throw
                // KeyNotFoundException.
                byte[] data = new byte[NTNLengths[ParameterInfo[(int)systemName].m_NTN]];
                ReadRRData((short)ParameterInfo[(int)systemName].m_NTN, 0, (short)data.Length, ref data);

                if (ParameterInfo.ContainsKey((int)trip.SystemNameId))
                {
                    if (trip.Length == 4)
                    {
                        if (trip.SystemNameId == SystemName.TMaxEngineSpeedPlaceStampLat)
                        {
                            int value = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
                            trip.Value = value * 1e-06;
                        }
                        else if (trip.SystemNameId == SystemName.TMaxEngineSpeedPlaceStampLong)
                        {
                            int value = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
                            trip.Value = value * 1e-06;
                        }
                        else if (trip.SystemNameId == SystemName.TMaxVehSpeedPlaceStampLat)
                        {
                            int value = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
                            trip.Value = value * 1e-06;
                        }
                        else if (trip.SystemNameId == SystemName.TMaxVehSpeedPlaceStampLong)
                        {
                            int value = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
                            trip.Value = value * 1e-06;
                        }
                        else
                        {
                            trip.Value = BitConverter.ToInt32(data, ParameterInfo[(int)trip.SystemNameId].m_Offset) / trip.Scalar;
                        }
                    }
                    else if (trip.Length == 2)
                    {
                        trip.Value = BitConverter.ToInt16(data, ParameterInfo[(int)trip.SystemNameId].m_Offset) / trip.Scalar;
                    }
                }
            }
            theValue = trip.Value;
            iLibrary.TripData.SetTripRecord(trip);
            return true;
        }

        //Reads sudden decel info for CORE and RR4 (added support for RR5)
        //C++ and Clip will need to be modfied differently, hence/ two sections
        //Sudden Decels are only able to be collected in RR4 & RR5 

        /// <summary>
        /// Reads sudden decel information from ECM (Clip)
        /// </summary>
        private void ReadEcmSuddenDecelDataRR()
        {
            //Used as a LUT of the NTNs & Length
            Dictionary<int, RoadRelayParameterInfo> ParameterInfo = new Dictionary<int, RoadRelayParameterInfo>();
            // Builds the NTN lookup for sudden-decel parameters from the config table, reads the
            // record count and the panic stop threshold, then decodes up to three RoadRelay
            // sudden-decel records into SuddenDecelRRValueStructure tags, using the RR4 or RR5
            // byte layout by module.
            Dictionary<int, int> NTNLengths = new Dictionary<int, int>();

            //Used to 'retireve' the LUT
            SqlCeConnection conn = new SqlCeConnection(ConnectionString);
            conn.Open();
            string configTable = (iLibrary.ModuleId == EcmId.RoadRelay5 ? "RoadRelay5ParameterConfig" : "RoadRelay4ParameterConfig");

            // Selects rows whose Type has the SuddenDecel bit set.
            SqlCeCommand cmd = new SqlCeCommand("SELECT System_Name_ID, NTN, Offset_Data, Length FROM " + configTable + " WHERE Type & " + (int)OperationTypes.SuddenDecel + " > 0");
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Connection = conn;
            SqlCeResultSet rset = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);

            while (rset.Read())
            {
                try
                {
                    int systemNameId = rset.GetInt32(0);
                    int ntn = rset.GetInt32(1);

                    if (!ParameterInfo.ContainsKey(systemNameId))
                    {
                        ParameterInfo.Add(systemNameId, new RoadRelayParameterInfo(rset.GetInt32(1), rset.GetInt32(2)));
                    }

                    int offset = rset.GetInt32(2) + rset.GetInt16(3);
                    if (!NTNLengths.ContainsKey(ntn))
                    {
                        NTNLengths.Add(ntn, offset);
                    }
                    else
                    {
                        if (offset > NTNLengths[ntn])
                        {
                            NTNLengths[ntn] = offset;
                        }
                    }
                }
                catch
                {
                    continue;
                }
            }

            rset.Close();
            rset.Dispose();
            cmd.Dispose();
            conn.Close();
            conn.Dispose();

            byte[] data = new byte[1084];
            RoadRelayManager.Instance.UseConnectedRoadRelay();  /* IOR data session is for periodic data...switch to IOR data session for sudden decel data reads...*/

            //Reads the n# of Sudden Decels
            SuddenDecelStructure suddenDecelStructure = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Number_Of_Sudden_Decel_Records);
            byte[] numRecords = new byte[suddenDecelStructure.Length];
            // Every ParameterInfo lookup needs a config row for that SystemNameId; a missing row
            // throws KeyNotFoundException. The count is read from offset 0 of its NTN with the
            // record's Length.
            ReadRRData((short)ParameterInfo[(int)suddenDecelStructure.SystemNameId].m_NTN, 0, suddenDecelStructure.Length, ref numRecords);
            uint nNumRecords = RawDataConverter.ToUInt16(numRecords);

            //Reads the panic stop threshold
            SuddenDecelStructure pthStructure = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Panic_Stop_Threshold);
            numRecords = new byte[pthStructure.Length];
            ReadRRData((short)ParameterInfo[(int)pthStructure.SystemNameId].m_NTN, 0, pthStructure.Length, ref numRecords);
            // The threshold is 16 bits divided by Scalar and stored back in the threshold record.
            pthStructure.Value = RawDataConverter.ToUInt16(numRecords) / pthStructure.Scalar;
            iLibrary.SuddenDecelData.SetSuddenDecelRecord(pthStructure);

            for (int i = 0; i < 3; i++)  /* There are only 3 possible sudden decel records...*/
            {
                SuddenDecelRRValueStructure sdValue = new SuddenDecelRRValueStructure(0);

                // Records beyond the reported count are still stored, with an empty tag marked
                // invalid, so all three slots are refreshed on every read. The slots are library
                // records 4, 5 and 6.
                if ((i + 1) <= nNumRecords)
                {
                    suddenDecelStructure = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(i + 4);
                    sdValue.Valid = true;
                }
                else
                {
                    suddenDecelStructure = iLibrary.SuddenDecelData.RetrieveSuddenDecelRecord(i + 4);
                    sdValue.Valid = false;
                    suddenDecelStructure.Tag = sdValue;
                    iLibrary.SuddenDecelData.SetSuddenDecelRecord(suddenDecelStructure);
                    continue;
                }
                double theValue = 0.0;
                ReadRRData((short)ParameterInfo[(int)suddenDecelStructure.SystemNameId].m_NTN, 0, suddenDecelStructure.Length, ref data);

                int position = 0;
                long timestamp;
                DateTime d;
                sdValue.EcmRuntime = 0;

                if (iLibrary.ModuleId == EcmId.RoadRelay4)  /* RR4 parsing data...*/
                {
                    // RR4 layout: validity at 0–1, inverted and kept to 7 bits, so raw 0x0005
                    // gives 0x7A; seconds timestamp at 4–7; latitude and longitude at 8–15 as
                    // signed millionths of a degree; samples from 16, six bytes each, ending at 16
                    // + 75 × 6 = 466.
                    sdValue.Validity = (data[0] << 8) + data[1];
                    sdValue.Validity = ~sdValue.Validity & 0x7F;    /* Invert valid bits...RR4...*/
                    timestamp = (data[4] << 24) + (data[5] << 16) + (data[6] << 8) + data[7];
                    d = new DateTime(1996, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    theValue = ((data[8] << 24) + (data[9] << 16) + (data[10] << 8) + data[11]) * 1e-6;
                    sdValue.OccurrenceLatitude = theValue;
                    theValue = ((data[12] << 24) + (data[13] << 16) + (data[14] << 8) + data[15]) * 1e-6;
                    sdValue.OccurrenceLongitude = theValue;
                    sdValue.AmbientAirTemperature = 0.0;
                    sdValue.VehicleTotalEngineDistance = 0.0;
                    position = 16;
                }
                else           /* RR5 parsing data...*/
                {
                    // RR5 layout: validity at 0–3, inverted and kept to 13 bits; timestamp at 6–9;
                    // position at 10–17; air temperature at 18–19 in quarters, raw 400 giving 100;
                    // distance at 20–23 in sixty-fourths, raw 6400 giving 100; driver id at 24–33;
                    // samples from 34, fourteen bytes each, ending at 34 + 75 × 14 = 1084, the
                    // size of data.
                    sdValue.Validity = (data[0] << 24) + (data[1] << 16) + (data[2] << 8) + data[3];
                    sdValue.Validity = ~sdValue.Validity & 0x1FFF;    /* Invert valid bits...RR5...*/
                    timestamp = (data[6] << 24) + (data[7] << 16) + (data[8] << 8) + data[9];
                    d = new DateTime(2008, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    theValue = ((data[10] << 24) + (data[11] << 16) + (data[12] << 8) + data[13]) * 1e-6;
                    sdValue.OccurrenceLatitude = theValue;
                    theValue = ((data[14] << 24) + (data[15] << 16) + (data[16] << 8) + data[17]) * 1e-6;
                    sdValue.OccurrenceLongitude = theValue;
                    theValue = ((data[18] << 8) + data[19]) * 0.25;
                    sdValue.AmbientAirTemperature = theValue;
                    theValue = ((data[20] << 24) + (data[21] << 16) + (data[22] << 8) + data[23]) * 0.015625;
                    sdValue.VehicleTotalEngineDistance = theValue;
                    byte[] thisValue = new byte[10];
                    Array.Copy(data, 24, thisValue, 0, 10);
                    sdValue.DriverId = RawDataConverter.ToString(thisValue, 10);
                    position = 34;
                }
                // Seconds become 100-ns ticks by multiplying by 10,000,000, are added to the
                // model's fixed UTC base, then converted to local time and stored as short-date
                // plus long-time text; 3600 seconds lands one hour after the base.
                timestamp *= 10000000L;
                TimeSpan ts = new TimeSpan(timestamp);
                d = d.Add(ts);
                d = d.ToLocalTime();
                sdValue.EcmRealTime = String.Format(ResourceFileManager.FormatProvider, "{0} {1}", d.ToShortDateString(), d.ToLongTimeString());
                for (int j = 0; j < 75; j++)
                {
                    SuddenDecelSample sample = new SuddenDecelSample();
                    // Brake is bit 0 and clutch bit 1 of the sample's second byte, so a byte of 3
                    // gives 1 and 2. Road and engine speed are big-endian 16-bit values in
                    // eighths: raw 480 gives 60.
                    sample.BrakeSwitchStatus = data[position + 1] & 0x01;
                    sample.ClutchSwitchStatus = data[position + 1] & 0x02;
                    theValue = ((data[position + 2] << 8) + data[position + 3]) * 0.125;
                    sample.RoadSpeed = theValue;
                    theValue = ((data[position + 4] << 8) + data[position + 5]) * 0.125;
                    sample.EngineSpeed = theValue;
                    position += 6;

                    // RR5 samples add load and throttle as raw 16-bit values, cruise status from
                    // the sixth byte and lamp status from the eighth; RR4 samples end after the
                    // speeds.
                    if (iLibrary.ModuleId == EcmId.RoadRelay5)
                    {
                        theValue = ((data[position + 0] << 8) + data[position + 1]);
                        sample.PercentLoad = theValue;
                        theValue = ((data[position + 2] << 8) + data[position + 3]);
                        sample.CommandedThrottle = theValue;
                        sample.CruiseControlStatus = data[position + 5];
                        sample.LampStatus = data[position + 7];
                        position += 8;
                    }

                    sdValue.Samples.Add(sample);
                }
                suddenDecelStructure.Tag = sdValue;
                iLibrary.SuddenDecelData.SetSuddenDecelRecord(suddenDecelStructure);
            }
        }

        /// <summary>
        /// Method to read the fault code buffer from the Road Relay into a Collection
        /// </summary>
        /// <returns></returns>
        private bool ReadFaultCodesRR()
        {
            // Reads the fault count, refreshes the driver list, then decodes each 38-byte fault
            // record and sorts it into the active or inactive RoadRelay list by the flag at byte
            // 27.
            RoadRelayActiveFaults.Clear();
            RoadRelayInactiveFaults.Clear();

            byte[] data = new byte[40];
            RoadRelayManager.Instance.UseConnectedRoadRelay();
            ReadRRData((short)RoadRelayFaultLogIndex.NumOfFaults, 0, 2, ref data);
            // The count is big-endian 16 bits; the same 40-byte buffer is reused for every record.
            ushort nFaults = (ushort)((data[0] << 8) + data[1]);

            // read the driver ID data
            ReadRRDriverIdData();

            RoadRelayFaultData tempFault;

            for (int currFault = 0; currFault < nFaults; ++currFault)
            {
                tempFault = new RoadRelayFaultData();

                // The record index combines the fault log kind with the 1-based fault number by
                // OR.
                short nRecordIndex = (short)((short)RoadRelayFaultLogIndex.FaultParameters | (short)(currFault + 1));
                ReadRRData(nRecordIndex, 0, 38, ref data); // 38 bytes

                // Fault type bit
                if ((data[0] & 0x08) == 0x00)
                {
                    // Bit 3 of byte 0 clear means a Cfc fault with its code at 28–29. Otherwise
                    // byte 1 decides: bit 4 clear gives J1939 with a 32-bit id at 20–23, source
                    // address at 14–15 and mode at 24; else bit 3 clear gives J1587 with the
                    // message id at 12–13.
                    tempFault.Type = FaultType.RoadRelayCfc;
                    tempFault.TorlalorFaultCode = (ushort)((data[28] << 8) + data[29]);
                }

                // J1939 or J1587?
                else if ((data[1] & 0x10) == 0x00)
                {
                    tempFault.Type = FaultType.RoadRelay1939;
                    tempFault.FaultId = (data[20] << 24) + (data[21] << 16) + (data[22] << 8) + data[23];
                    tempFault.SourceAddress = (short)((data[14] << 8) + data[15]);

                    // Fault Mode Indicator is always there on 1939
                    tempFault.FaultModeIdentifier = data[24];
                }
                else if ((data[1] & 0x08) == 0x00)
                {
                    tempFault.Type = FaultType.RoadRelay1587;
                    tempFault.MessageId = (short)((data[12] << 8) + data[13]);

                    // is FMI there
                    if ((data[1] & 0x20) == 0x00)
                    {
                        // J1587 id: bit 5 of byte 1 clear takes the id from 16–17; else bit 6
                        // clear takes it from 18–19 and negates it, so raw 25 is stored as −25.
                        // With both bits set no id or mode is filled.
                        tempFault.FaultId = (ushort)((data[16] << 8) + data[17]);
                        tempFault.FaultModeIdentifier = data[24];
                    }
                    else if ((data[1] & 0x40) == 0x00)
                    {
                        tempFault.FaultId = (ushort)((data[18] << 8) + data[19]);
                        tempFault.FaultId *= -1;
                        tempFault.FaultModeIdentifier = data[24];
                    }
                }

                // time bits
                if ((data[1] & 0x01) == 0x00 && (data[1] & 0x02) == 0x00)
                {
                    // Times are filled only when bits 0 and 1 of byte 1 are both clear; both are
                    // big-endian 32-bit second counts.
                    tempFault.FirstOccurrenceSeconds = (data[2] << 24) + (data[3] << 16) + (data[4] << 8) + data[5];
                    tempFault.LastOccurrenceSeconds = (data[6] << 24) + (data[7] << 16) + (data[8] << 8) + data[9];
                }

                tempFault.DriverIdIndex = (short)((data[10] << 8) + data[11]);
                tempFault.Count = data[25];

                // GPS
                if ((data[0] & 0x10) == 0x00)
                {
                    // Position is read when bit 4 of byte 0 is clear: signed millionths of a
                    // degree at 30–33 and 34–37.
                    int lat = (data[30] << 24) + (data[31] << 16) + (data[32] << 8) + data[33];
                    int lon = (data[34] << 24) + (data[35] << 16) + (data[36] << 8) + data[37];
                    tempFault.LatitudeDegrees = lat * 1e-06;
                    tempFault.LongitudeDegrees = lon * 1e-06;
                }

                if (iLibrary.ModuleId == EcmId.RoadRelay5)
                {
                    /* In RR5 DriverID length is '10'. */
                    short len = (short)10;
                    // RoadRelay5 keeps the driver id in the fault record itself: 10 more bytes
                    // from offset 38, cut at the first NUL.
                    byte[] dataBuffer = new byte[len];
                    char[] charConvertVal = new char[len];
                    ReadRRData(nRecordIndex, 38, len, ref dataBuffer);

                    for (short val = 0; val < len; val++)
                    {
                        if ((char)dataBuffer[val] == 0)
                        {
                            len = val;
                            break;
                        }
                        else
                        {
                            charConvertVal[val] = (char)dataBuffer[val];
                        }
                    }
                    tempFault.DriverId = new string(charConvertVal, 0, len);
                }
                else
                {
                    // RoadRelay4 maps the index into m_DriverIDs filled above. With 3 ids: index 3
                    // gives the text "3", index 5 gives the first id and index 1 the second. An
                    // index equal to the list length, or a missing list, gives the index as text.
                    if (tempFault.DriverId == null)
                    {
                        int val = System.Convert.ToInt32(tempFault.DriverIdIndex);
                        if (m_DriverIDs == null || (val == m_DriverIDs.Length))
                        {
                            tempFault.DriverId = tempFault.DriverIdIndex.ToString();
                        }
                        else if (((m_DriverIDs.Length == 1) && (tempFault.DriverIdIndex > 0)) || (val >= m_DriverIDs.Length))
                        {
                            tempFault.DriverId = m_DriverIDs[0];
                        }
                        else
                        {
                            tempFault.DriverId = m_DriverIDs[val];
                        }
                    }
                }

                // Active or Inactive?
                if (data[27] != 0)
                {
                    RoadRelayActiveFaults.Add(tempFault);
                }
                else
                {
                    RoadRelayInactiveFaults.Add(tempFault);
                }
            }
            return true;
        }

        /// <summary>
        /// Method to read the driver ID data.
        /// </summary>
        public void ReadRRDriverIdData()
        {
            // Replaces m_DriverIDs with the device's list: a big-endian 16-bit count, then one
            // 10-byte record per driver, read by 1-based number. A count of zero leaves an empty
            // array.
            byte[] data = new byte[4];
            byte[] driverIdBytes = new byte[10];

            // read out the number of driver IDs...
            ReadRRData((short)RoadRelayTripLogIndex.NumOfDriverId, 0, 2, ref data);
            short nNumDrivers = (short)((data[0] << 8) + data[1]);
            m_DriverIDs = new string[nNumDrivers];

            // loop through to read out driver ids...
            for (short currDriver = 0; currDriver < nNumDrivers; ++currDriver)
            {
                short nRecordIndex = (short)((short)RoadRelayTripLogIndex.DriverID | (short)(currDriver + 1));
                ReadRRData(nRecordIndex, 0, 10, ref driverIdBytes); //10 is the number of bytes
                m_DriverIDs[currDriver] = ToString(driverIdBytes, 10);  /* 10 is for length buffer size...*/
            }
        }

        /// <summary>
        /// Method that calls the ReadRRData to see if the RoadRelay is connected
        /// </summary>
        /// <returns></returns>
        public bool CheckIfRoadRelayIsAlive()
        {
            // Reads 2 bytes of record 0 and compares the first with 0x52; any other byte,
            // including a buffer left at zero, gives false.
            byte[] data = new byte[4];
            ReadRRData(0, 0, 2, ref data);
            if (data[0] == 0x52)
            {
                return true;
            }
            return false;
        }

        #region reading strings from RR
        /// <summary>
        /// Creates a string from the byte data...simple hack...
        /// </summary>
        /// <param name="data">Byte data to convert</param>
        /// <param name="length">Length of data in bytes</param>
        /// <returns></returns>
        private string ToString(byte[] data, ushort length)
        {
            // Copies bytes one per char until the first NUL or length, so 'A', 'B', 0 with length
            // 10 gives "AB"; bytes above 127 become the char with the same code.
            char[] charConvertVal = new char[(int)length];
            for (int val = 0; val < length; val++)
            {
                if (data[val] == 0)
                {
                    length = (ushort)val;
                    break;
                }
                else
                {
                    charConvertVal[val] = (char)data[val];
                }
            }
            string strConvertVal = new string(charConvertVal, 0, (int)length);
            strConvertVal.Trim();
            return (strConvertVal);
        }
        #endregion reading strings from RR
        #endregion
        #region ReadModuleData RR
        /// <summary>
        /// Returns DeviceInformationStructure for RoadRelay
        /// </summary>
        /// <returns></returns>
        private DeviceInformationStructure ReadModuleDataRR()
        {
            DeviceInformationStructure dInformation = new DeviceInformationStructure();

            return (dInformation);
        }
        #endregion - ReadModuleData RR
        #endregion
    }
}
