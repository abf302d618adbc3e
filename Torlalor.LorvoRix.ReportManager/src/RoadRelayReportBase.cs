using System;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Basic class for the RoadRelay Report Classes.
    /// </summary>
    [Serializable]
    public class RoadRelayReportBase
    {

        #region Variables

        private string m_VersionNumber;
        private string m_EngineSerialNumber;
        private int m_VehicleId;
        private DateTime m_ExtractDate;

        #endregion

        #region Access Methods

        /// <summary>
        /// Gets/Sets the Version Number
        /// </summary>
        public string VersionNumber
        {
            get
            {
                return m_VersionNumber;
            }
            set
            {
                m_VersionNumber = value;
            }
        }

        /// <summary>
        /// Gets/Sets the Engine Serial Number
        /// </summary>
        public string EngineSerialNumber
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

        /// <summary>
        /// Gets/Sets the VehicleID
        /// </summary>
        public int VehicleId
        {
            get
            {
                return m_VehicleId;
            }
            set
            {
                m_VehicleId = value;
            }
        }        

        /// <summary>
        /// Gets/Sets the Extract Date
        /// </summary>
        public DateTime ExtractDate
        {
            get
            {
                return m_ExtractDate;
            }
            set
            {
                m_ExtractDate = value;
            }
        }

        /// <summary>
        /// Gets the Date As a String
        /// </summary>
        public string ReportDate
        {
            get
            {
                // Formatted with the current culture, so the text depends on the machine's
                // regional settings.
                return m_ExtractDate.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the RoadRelayReportBase class
        /// </summary>
        public RoadRelayReportBase()
        {
        }

        /// <summary>
        /// Creates a new instance of the RoadRelayReportBase class
        /// </summary>
        /// <param name="version"></param>
        public RoadRelayReportBase(string version)
        {
            // Only the version is set; the other fields keep their defaults.
            m_VersionNumber = version;
        }
        #endregion

    }
}
