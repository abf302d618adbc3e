using System;
using System.Globalization;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    ///  Breaks out the features dependency fields into components.
    /// </summary>
    public struct DependencyFormat
    {
        #region Private Data Members

        /// <summary>
        /// These are the six fields of one dependency: the C1 operator and value, then a C2 system
        /// name with its operator and value, then the fail value.
        /// </summary>
        private string m_C1Operator;
        private int m_C1Value;
        private SystemName m_SystemNameC2;
        private string m_C2Operator;
        private int m_C2Value;
        private string m_FailValue;
        private short m_SessionNumber;
        private string m_DependencyString;
        #endregion

        #region Properties

        /// <summary>
        /// C1 comparison operator.
        /// </summary>
        public string C1Operator
        {
            get
            {
                return m_C1Operator;
            }
        }

        /// <summary>
        /// C1 comparison value.
        /// </summary>
        public int C1Value
        {
            get
            {
                return m_C1Value;
            }
        }

        /// <summary>
        /// C2 SystemNameId.
        /// </summary>
        public SystemName SystemNameC2
        {
            get
            {
                return m_SystemNameC2;
            }
            set
            {
                m_SystemNameC2 = value;
            }
        }

        /// <summary>
        /// C2 comparison operator.
        /// </summary>
        public string C2Operator
        {
            get
            {
                return m_C2Operator;
            }
        }

        /// <summary>
        /// C2 comparison value.
        /// </summary>
        public int C2Value
        {
            get
            {
                return m_C2Value;
            }
        }

        /// <summary>
        /// Value used when the dependency fails.
        /// </summary>
        public string FailValue
        {
            get
            {
                return m_FailValue;
            }
        }

        /// <summary>
        /// Session number.
        /// </summary>
        public short SessionNumber
        {
            get
            {
                return m_SessionNumber;
            }
            set
            {
                m_SessionNumber = value;
            }
        }

        /// <summary>
        /// Original dependency string.
        /// </summary>
        public string DependencyString
        {
            get
            {
                return m_DependencyString;
            }
        }
        #endregion

        #region Constructors - Destructors
        /// <summary>
        /// DependencyFormat constructor.
        /// </summary>
        /// <param name="dependency">ECM/ATL file dependency string.</param>
        internal DependencyFormat(string dependency)
        {
            // Only the single space character splits the string, so two spaces in a row make an
            // empty token and shift every field after it.
            char[] whiteSpace = { ' ' };
            string[] values = null;
            // The string must hold at least six space-separated tokens; fewer throws
            // IndexOutOfRangeException, and a null string throws NullReferenceException.
            values = dependency.Split(whiteSpace);

            m_C1Operator = values[0];
            // The numeric tokens are parsed with the invariant culture; a non-numeric token throws
            // FormatException.
            m_C1Value = Convert.ToInt32(values[1], CultureInfo.InvariantCulture);
            m_SystemNameC2 = (SystemName)Convert.ToInt32(values[2], CultureInfo.InvariantCulture);
            m_C2Operator = values[3];
            m_C2Value = Convert.ToInt32(values[4], CultureInfo.InvariantCulture);
            m_FailValue = values[5];
            // The session number always starts at 0 and is assigned afterwards through its setter.
            m_SessionNumber = 0;
            m_DependencyString = dependency;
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
            if (!(obj is DependencyFormat))
            {
                return false;
            }
            return Equals((DependencyFormat)obj);
        }

        /// <summary>
        /// Equals method.
        /// </summary>
        /// <param name="other">DependencyFormat.</param>
        /// <returns>True or false depending on if equal.</returns>
        public bool Equals(DependencyFormat other)
        {
            // Equality compares the raw dependency string ignoring case, so "= 1 5 = 0 X" equals
            // "= 1 5 = 0 x" even though the fail values differ in case.
            if (String.Compare(m_DependencyString, other.DependencyString, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares two DependencyFormat objects.
        /// </summary>
        /// <param name="obj1">DependencyFormat object to be compared.</param>
        /// <param name="obj2">DependencyFormat object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator ==(DependencyFormat obj1, DependencyFormat obj2)
        {
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// Compares two DependencyFormat objects.
        /// </summary>
        /// <param name="obj1">DependencyFormat object to be compared.</param>
        /// <param name="obj2">DependencyFormat object to be compared.</param>
        /// <returns>True or false depending on if equal.</returns>
        public static bool operator !=(DependencyFormat obj1, DependencyFormat obj2)
        {
            return !obj1.Equals(obj2);
        }

        /// <summary>
        /// Gets a hash code of this object.
        /// </summary>
        /// <returns>Hash code of this object.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same case-insensitive comparer as Equals, so strings that compare
            // equal hash alike.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(m_DependencyString);
        }
        #endregion
    }
}
