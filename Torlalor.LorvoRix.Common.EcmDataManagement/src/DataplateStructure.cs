namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Stores all of the logic for a dataplate record.
    /// </summary>
    public struct DataplateStructure
    {
        #region Private Data Members

        /// <summary>
        /// The identifying fields have no setter and are fixed at construction, while the value
        /// fields and the error fields can be changed.
        /// </summary>
        private string m_EcmSystemName;
        private SystemName m_SystemNameId;
        private string m_OldValue;
        private string m_DesiredValue;
        private string m_NewValue;
        private OperationTypes m_Operations;
        private int m_MinimumLength;
        private int m_MaximumLength;
        private int m_ErrorCode;
        private string m_ErrorMessage;
        private int m_AuditBit;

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
        }

        /// <summary>
        /// Dataplate old value.
        /// </summary>
        public string OldValue
        {
            get
            {
                return m_OldValue;
            }
            set
            {
                m_OldValue = value;
            }
        }

        /// <summary>
        /// Dataplate desired value.
        /// </summary>
        public string DesiredValue
        {
            get
            {
                return m_DesiredValue;
            }
            set
            {
                m_DesiredValue = value;
            }
        }

        /// <summary>
        /// Dataplate new value.
        /// </summary>
        public string NewValue
        {
            get
            {
                return m_NewValue;
            }
            set
            {
                m_NewValue = value;
            }
        }

        /// <summary>
        /// Dataplate possible operations.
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
        /// Dataplate minimum length.
        /// </summary>
        public int MinimumLength
        {
            get
            {
                return m_MinimumLength;
            }
        }

        /// <summary>
        /// Dataplate maximum length.
        /// </summary>
        public int MaximumLength
        {
            get
            {
                return m_MaximumLength;
            }
        }

        /// <summary>
        /// Attribute for error code.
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
        /// Attribute for description.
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

        /// <summary>
        /// Attribute for audit bit.
        /// </summary>
        public int AuditBit
        {
            get
            {
                return m_AuditBit;
            }
            set
            {
                m_AuditBit = value;
            }
        }
        #endregion


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ecmSystemName">ECM system name.</param>
        /// <param name="systemNameId">System name enum index.</param>
        /// <param name="desiredValue">Desired value.</param>
        /// <param name="operations">Possible operations.</param>
        /// <param name="minimumLength">Minimum length.</param>
        /// <param name="maximumLength">Maximum length.</param>
        public DataplateStructure(string ecmSystemName, SystemName systemNameId, string desiredValue,
            OperationTypes operations, int minimumLength, int maximumLength)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            // The old and new values start as empty strings rather than null, so string operations
            // on them do not need a null check.
            m_OldValue = string.Empty;
            m_DesiredValue = desiredValue;
            m_NewValue = string.Empty;
            m_Operations = operations;
            m_MinimumLength = minimumLength;
            m_MaximumLength = maximumLength;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            // The six-argument constructor leaves the audit bit at 0; the seven-argument
            // constructor sets it from its last argument.
            m_AuditBit = 0;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="ecmSystemName">ECM system name.</param>
        /// <param name="systemNameId">System name enum index.</param>
        /// <param name="desiredValue">Desired value.</param>
        /// <param name="operations">Possible operations.</param>
        /// <param name="minimumLength">Minimum length.</param>
        /// <param name="maximumLength">Maximum length.</param>
        /// <param name="auditBit">Audit bit.</param>
        public DataplateStructure(string ecmSystemName, SystemName systemNameId, string desiredValue,
             OperationTypes operations, int minimumLength, int maximumLength, int auditBit)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_OldValue = string.Empty;
            m_DesiredValue = desiredValue;
            m_NewValue = string.Empty;
            m_Operations = operations;
            m_MinimumLength = minimumLength;
            m_MaximumLength = maximumLength;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            m_AuditBit = auditBit;
        }

        /// <summary>
        /// Equals method.
        /// </summary>
        /// <param name="obj">Any object.</param>
        /// <returns>True or false depending on if equal.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is DataplateStructure))
            {
                return false;
            }
            return Equals((DataplateStructure)obj);
        }

        /// <summary>
        /// Equals method.
        /// </summary>
        /// <param name="other">DataplateStructure object.</param>
        /// <returns>True or false depending on if equal.</returns>
        public bool Equals(DataplateStructure other)
        {
            // Identity is the system name alone; the string values are not compared.
            if (this.m_SystemNameId != other.SystemNameId)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares two DataplateStructure objects.
        /// </summary>
        /// <param name="obj1">DataplateStructure object to be compared.</param>
        /// <param name="obj2">DataplateStructure object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator ==(DataplateStructure obj1, DataplateStructure obj2)
        {
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// Compares two DataplateStructure objects.
        /// </summary>
        /// <param name="obj1">DataplateStructure object to be compared.</param>
        /// <param name="obj2">DataplateStructure object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator !=(DataplateStructure obj1, DataplateStructure obj2)
        {
            return !obj1.Equals(obj2);
        }

        /// <summary>
        /// Gets a hash code of this object.
        /// </summary>
        /// <returns>Hash code of this object.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same single field as Equals.
            return m_SystemNameId.GetHashCode();
        }
    }
}
