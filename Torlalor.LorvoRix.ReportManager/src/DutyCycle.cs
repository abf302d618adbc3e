namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Duty cycle data
    /// </summary>
    public class DutyCycle : ReportBase
    {
        /// <summary>
        /// Duty cycle id
        /// </summary>
		private int m_DutyCycleId;
        /// <summary>
        /// Gets and Sets the Duty cycle id
        /// </summary>
        public int DutyCycleId
        {
            // Stored form of a duty cycle report. In demo mode,
            // BinaryDutyCycleData.CopyDutyCycleDataFromEcm takes the data of the first one stored
            // for the demo vehicle.
            get
            {
                return m_DutyCycleId;
            }
            set
            {
                m_DutyCycleId = value;
            }
        }
        /// <summary>
        /// Binary duty cycle object
        /// </summary>
        private BinaryDutyCycleData m_BinaryDutyCycleData;
        /// <summary>
        /// Gets and sets the binary duty cycle object
        /// </summary>
        public BinaryDutyCycleData BinaryDutyCycleData
        {
            get
            {
                return m_BinaryDutyCycleData;
            }
            set
            {
                m_BinaryDutyCycleData = value;
            }
        }
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DutyCycle()
        {
        }
    }
}
