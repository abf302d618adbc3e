/*
 * Serializable fault report that adds a fault id, the binary fault data and device information to
 * the version, engine serial, vehicle id and extract date kept by RoadRelayReportBase. The
 * two-argument constructor passes the version to the base constructor.
 */
using System;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Class to handle a full fault report.
    /// </summary>
    [Serializable]
    public class RoadRelayFault : RoadRelayReportBase
    {
        #region Variables

        private int m_FaultId;
        /// <summary>
        /// Holds the active and inactive fault collections. Nothing in this class fills it; callers
        /// assign it through the property.
        /// </summary>
        private RoadRelayBinaryFaultData m_RoadRelayBinaryFaultdata;
        /// <summary>
        /// Kept separately from the device information inside RoadRelayBinaryFaultData, and this
        /// class copies nothing between the two.
        /// </summary>
        private RoadRelayDeviceInformationStructure m_RoadRelayDeviceInfo;

        #endregion
        #region Constructors

        /// <summary>
        /// Creates a new FaultReport
        /// </summary>
        public RoadRelayFault()
            : base()
        {
        }

        /// <summary>
        /// Creates a new FaultReport
        /// </summary>
        public RoadRelayFault(string version, string applicationName)
            : base(version)
        {
            this.VehicleId = VehicleId;
        }

        #endregion

        #region Access Methods

        /// <summary>
        /// Gets/Sets the FaultId
        /// </summary>
        public int FaultId
        {
            get
            {
                return m_FaultId;
            }
            set
            {
                m_FaultId = value;
            }
        }

        /// <summary>
        /// Gets/Sets the RoadRelayBinaryFaultData
        /// </summary>
        public RoadRelayBinaryFaultData RoadRelayBinaryFaultData
        {
            get
            {
                return m_RoadRelayBinaryFaultdata;
            }
            set
            {
                m_RoadRelayBinaryFaultdata = value;
            }
        }

        /// <summary>
        /// Gets/Sets the RoadRelayDeviceInformation
        /// </summary>
        public RoadRelayDeviceInformationStructure RoadRelayDeviceInfo
        {
            get
            {
                return m_RoadRelayDeviceInfo;
            }
            set
            {
                m_RoadRelayDeviceInfo = value;
            }
        }
        #endregion
    }
}
