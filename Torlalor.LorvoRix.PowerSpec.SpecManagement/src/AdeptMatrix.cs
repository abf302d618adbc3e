using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// This class holds number of transmissions by type for creating the adept matrix.
    /// </summary>
    public class AdeptMatrix
    {
        /// <summary>
        /// Each count starts at zero and accepts any int, including negatives, since the setters do
        /// no checking.
        /// </summary>
        private int m_GPS;
        private int m_Manual;
        private int m_Automatic;
        private int m_AMT;
        private int m_Endurant;
        private int m_Emission;

        private SystemName m_SystemName;

        /// <summary>
        /// Number of GPS transmissions.
        /// </summary>
        public int GPS
        {
            get { return m_GPS; }
            set { m_GPS = value; }
        }

        /// <summary>
        /// Number of Manual transmissions.
        /// </summary>
        public int Manual
        {
            get { return m_Manual; }
            set { m_Manual = value; }
        }

        /// <summary>
        /// Number of Automatic transmissions.
        /// </summary>
        public int Automatic
        {
            get { return m_Automatic; }
            set { m_Automatic = value; }
        }

        /// <summary>
        /// Numer of AMT transmissions.
        /// </summary>
        public int AMT
        {
            get { return m_AMT; }
            set { m_AMT = value; }
        }

        /// <summary>
        /// Number of Endurant transmissions.
        /// </summary>
        public int Endurant
        {
            get { return m_Endurant; }
            set { m_Endurant = value; }
        }

        /// <summary>
        /// Number of Emission transmissions.
        /// </summary>
        public int Emission
        {
            get { return m_Emission; }
            set { m_Emission = value; }
        }

        /// <summary>
        /// The system name these counts belong to; it stays at its default until assigned.
        /// </summary>
        public SystemName SystemName
        {
            get { return m_SystemName; }
            set { m_SystemName = value; }
        }
    }
}
