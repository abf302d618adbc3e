using System;
using System.Diagnostics.CodeAnalysis;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Stores all of the logic for a feature record.
    /// </summary>
    public struct FeatureStructure
    {
        #region Private Data Members

        private string m_EcmSystemName;
        private SystemName m_SystemNameId;
        private bool m_OldValue;
        private bool m_DesiredValue;
        private bool m_NewValue;
        /// <summary>
        /// The array can be longer than the number of parsed dependencies. Trailing slots left by
        /// empty pieces keep the default DependencyFormat, whose strings are null.
        /// </summary>
        private DependencyFormat[] m_Dependency;
        private OperationTypes m_Operations;
        private int m_ErrorCode;
        private string m_ErrorMessage;
        private int m_EnableBit;
        private int m_AuditBit;
        private OperationTypes m_UIOperationTypes;

        #endregion

        #region Attribute Accessors

        /// <summary>
        /// Ecm system name id.
        /// </summary>
        public string EcmSystemName
        {
            get
            {
                return m_EcmSystemName;
            }
        }

        /// <summary>
        /// SystemName id for this feature.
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
        /// Feature old value.
        /// </summary>
        public bool OldValue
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
        /// Feature desired value.
        /// </summary>
        public bool DesiredValue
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
        /// Feature new value.
        /// </summary>
        public bool NewValue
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
        /// Feature dependencies array.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Readonly array of valid dependencies.")]
        public DependencyFormat[] Dependency
        {
            get
            {
                return m_Dependency;
            }
        }

        /// <summary>
        /// Feature possible operations.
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
        /// Feature user defined ErrorCode.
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
        /// Feature user defined description.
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
        /// Enable bit assigned in the ATL file.
        /// </summary>
        public int EnableBit
        {
            get
            {
                return m_EnableBit;
            }
            set
            {
                m_EnableBit = value;
            }
        }

        /// <summary>
        /// Audit bit assigned in the ATL file.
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

        /// <summary>
        /// Additional OperationTypes to be used by the User Interface only.
        /// </summary>
        public OperationTypes UIOperationTypes
        {
            get
            {
                //If the "No UI" flag is set, return the UI operation types
                if ((m_UIOperationTypes & OperationTypes.NoUI) > 0)
                {
                    return m_UIOperationTypes;
                }
                else
                {

                    return m_Operations;
                }
            }
            set
            {
                m_UIOperationTypes = value;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor used when there could be multiple dependencies seperated by | and a scalar
        /// </summary>
        internal FeatureStructure(string ecmSystemName, SystemName systemNameId, bool desiredValue, string dependency, OperationTypes operations, double scalar)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_OldValue = false;
            m_DesiredValue = desiredValue;
            m_NewValue = false;
            m_Operations = operations;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            // The scalar is truncated toward zero into the enable bit, so 3.9 becomes 3.
            m_EnableBit = (int)scalar;
            m_AuditBit = 0;
            m_UIOperationTypes = OperationTypes.None;

            char[] separator = { '|' };
            // Splitting "a||b" gives three pieces; the empty middle piece is skipped, so only two
            // entries are filled and the last slot stays default.
            string[] values = dependency.Split(separator);
            int x = 0;

            // The array is sized by the piece count, empty pieces included, so it matches the
            // parsed count only when no piece is empty.
            m_Dependency = new DependencyFormat[values.Length];

            foreach (string depString in values)
            {
                if (!string.IsNullOrEmpty(depString))
                {
                    m_Dependency[x] = new DependencyFormat(depString);
                    x++;
                }
            }
        }

        /// <summary>
        /// Constructor used when there could be multiple dependencies seperated by |, a scalar and an audit bit.
        /// </summary>
        /// <param name="ecmSystemName">ECM system name.</param>
        /// <param name="systemNameId">System name enum index.</param>
        /// <param name="desiredValue">Zero or one.</param>
        /// <param name="dependency">Feature dependency string which could be multiple seperated by |.</param>
        /// <param name="operations">Is it read only or read write?</param>
        /// <param name="scalar">Multiplier (stored in Enable Bit).</param>
        /// <param name="auditBit">Bit to be changed if ecm trim file is modified</param>
        internal FeatureStructure(string ecmSystemName, SystemName systemNameId, bool desiredValue, string dependency, OperationTypes operations, double scalar, int auditBit)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_OldValue = false;
            m_DesiredValue = desiredValue;
            m_NewValue = false;
            m_Operations = operations;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            m_EnableBit = (int)scalar;
            m_AuditBit = auditBit;
            m_UIOperationTypes = OperationTypes.None;

            char[] separator = { '|' };
            // The dependency string must not be null; Split on a null string throws
            // NullReferenceException.
            string[] values = dependency.Split(separator);
            int x = 0;

            m_Dependency = new DependencyFormat[values.Length];

            foreach (string depString in values)
            {
                if (!string.IsNullOrEmpty(depString))
                {
                    m_Dependency[x] = new DependencyFormat(depString);
                    x++;
                }
            }
        }

        /// <summary>
        /// Constructor used to retrieve features 
        /// </summary>
        internal FeatureStructure(string ecmSystemName, SystemName systemNameId, bool desiredValue, string dependency, OperationTypes operations)
        {
            m_EcmSystemName = ecmSystemName;
            m_SystemNameId = systemNameId;
            m_OldValue = false;
            m_DesiredValue = desiredValue;
            m_NewValue = false;
            m_Operations = operations;
            m_ErrorCode = 0;
            m_ErrorMessage = string.Empty;
            // This constructor takes no scalar, so the enable bit stays 0.
            m_EnableBit = 0;
            m_AuditBit = 0;
            m_UIOperationTypes = OperationTypes.None;

            char[] separator = { '|' };
            // Even an empty dependency string yields one empty piece, giving a one-slot array that
            // holds a default entry.
            string[] values = dependency.Split(separator);
            int x = 0;

            m_Dependency = new DependencyFormat[values.Length];

            foreach (string depString in values)
            {
                if (!string.IsNullOrEmpty(depString))
                {
                    m_Dependency[x] = new DependencyFormat(depString);
                    x++;
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Equals method.
        /// </summary>
        /// <param name="obj">Any object.</param>
        /// <returns>True or false depending on if equal.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is FeatureStructure))
            {
                return false;
            }
            return Equals((FeatureStructure)obj);
        }

        /// <summary>
        /// Equals method.
        /// </summary>
        /// <param name="other">FeatureStructure object.</param>
        /// <returns>True or false depending on if equal.</returns>
        public bool Equals(FeatureStructure other)
        {
            // Identity is the system name alone; the values and dependencies are not compared.
            if (this.m_SystemNameId != other.SystemNameId)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares two FeatureStructure objects.
        /// </summary>
        /// <param name="obj1">FeatureStructure object to be compared.</param>
        /// <param name="obj2">FeatureStructure object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator ==(FeatureStructure obj1, FeatureStructure obj2)
        {
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// Compares two FeatureStructure objects.
        /// </summary>
        /// <param name="obj1">FeatureStructure object to be compared.</param>
        /// <param name="obj2">FeatureStructure object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator !=(FeatureStructure obj1, FeatureStructure obj2)
        {
            return !obj1.Equals(obj2);
        }

        /// <summary>
        /// Gets a hash code of this object.
        /// </summary>
        /// <returns>Hash code of this object.</returns>
        public override int GetHashCode()
        {
            return m_SystemNameId.GetHashCode();
        }

        #endregion
    }
}
