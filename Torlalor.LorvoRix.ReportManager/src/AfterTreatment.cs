namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Parent class for after treatment.
    /// </summary>
    public class AfterTreatment : ReportBase
    {
        /// <summary>
        /// After tretment Id.
        /// </summary>
		private int m_AfterTreatmentId;
        /// <summary>
        /// Gets and Sets the after tretment Id.
        /// </summary>
        public int AfterTreatmentId
        {
            // Stored form of an after-treatment report. The constructor sets nothing, so the id is
            // 0 and BinaryAfterTreatmentData is null until a caller assigns them.
            get
            {
                return m_AfterTreatmentId;
            }
            set
            {
                m_AfterTreatmentId = value;
            }
        }
        /// <summary>
        /// Binary after treatment structure object.
        /// </summary>
        private BinaryAfterTreatmentData m_BinaryAfterTreatmentData;
        /// <summary>
        /// Gets and Sets the Binary after treatment structure object.
        /// </summary>
        public BinaryAfterTreatmentData BinaryAfterTreatmentData
        {
            get
            {
                return m_BinaryAfterTreatmentData;
            }
            set
            {
                m_BinaryAfterTreatmentData = value;
            }
        }
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AfterTreatment()
        {
        }
    }
}
