using Torlalor.LorvoRix.Common.UnitConversionManager;


namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Stores all of the logic for an Duty Cycle record.
    /// </summary>
    public struct DutyCycleStructure
    {
        #region Private Data Members

        private string m_EcmSystemName;
        private SystemName m_SystemNameId;
        private short m_Length;
        private double m_Scalar;
        /// <summary>
        /// The value is typed as object because it holds either a double or a double[] depending on
        /// the system name.
        /// </summary>
        private object m_Value;
        private OperationTypes m_Operations;
        private Unit m_Units;
        private byte m_Precision;
        private int m_ErrorCode;
        private string m_ErrorMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// Loads all of the data nessesary for the Duty cycle in runtime values
        /// </summary>
        /// <param name="ecmSystemName"></param>
        /// <param name="systemNameId"></param>
        /// <param name="length"></param>
        /// <param name="scalar"></param>
        /// <param name="operations"></param>
        /// <param name="units"></param>
        /// <param name="precision"></param>
        public DutyCycleStructure(string ecmSystemName, SystemName systemNameId, short length,
                                    double scalar, OperationTypes operations, Unit units, byte precision)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_Length = length;
            m_Scalar = scalar;
            m_Operations = operations;
            m_Units = units;
            m_Precision = precision;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;

            // The map and axis names hold arrays and start as an empty double[]; every other name
            // holds a single double that starts at 0.0.
            if (systemNameId == SystemName.DC_Mon_RPM_Axis || systemNameId == SystemName.DC_Mon_Load_Axis || systemNameId == SystemName.DC_Mon_Short_Process_1 || systemNameId == SystemName.DC_Mon_Short_Process_2 ||
                systemNameId == SystemName.DC_Mon_Long_Term_Map || systemNameId == SystemName.DC_Inf_Bin_Hist || systemNameId == SystemName.DC_Inf_NRegn_Hist || systemNameId == SystemName.DC_Inf_NRegn_Re_Part_Hist)
            {
                // The array starts empty so that readers can take Length without a null check
                // before data arrives.
                m_Value = new double[0];
            }
            else
            {
                m_Value = 0.0;
            }


        }

        #endregion

        #region Public Properties

        /// <summary>
        /// ECM system name of the record.
        /// </summary>
        public string EcmSystemName
        {
            get
            {
                return m_EcmSystemName;
            }
        }

        /// <summary>
        /// System name id of the record.
        /// </summary>
        public SystemName SystemNameId
        {
            get
            {
                return m_SystemNameId;
            }
            set
            {
                m_SystemNameId = value;
            }
        }

        /// <summary>
        /// Duty cycle length.
        /// </summary>
        public short Length
        {
            get
            {
                return m_Length;
            }
        }

        /// <summary>
        /// Duty cycle scalar.
        /// </summary>
        public double Scalar
        {
            get
            {
                return m_Scalar;
            }
        }

        /// <summary>
        /// Duty cycle value.
        /// </summary>
        public object Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        /// <summary>
        /// Duty cycle supported operations.
        /// </summary>
        public OperationTypes Operations
        {
            get
            {
                return m_Operations;
            }
            set
            {
                m_Operations = value;
            }
        }

        /// <summary>
        /// Duty cycle units.
        /// </summary>
        public Unit Units
        {
            get
            {
                return m_Units;
            }
        }

        /// <summary>
        /// Duty cycle display precision.
        /// </summary>
        public byte Precision
        {
            get
            {
                return m_Precision;
            }
        }

        /// <summary>
        /// Duty Cycle ErrorCode.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
            set
            {
                m_ErrorCode = value;
            }
        }

        /// <summary>
        /// Duty Cycle Description.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return m_ErrorMessage;
            }
            set
            {
                m_ErrorMessage = value;
            }
        }
        

        #endregion
    }
}
