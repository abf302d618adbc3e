/*
 * Holds one trip value as text, together with its unit and name, as three plain settable strings
 * with no checks.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    public struct TripValue
    {
        private string m_Value;
        private string m_Unit;
        private string m_Name;

        public string Value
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

        public string Unit
        {
            get
            {
                return m_Unit;
            }

            set
            {
                m_Unit = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// The arguments come in name, value, unit order. A default TripValue built without this
        /// constructor leaves all three strings null.
        /// </summary>
        public TripValue(string name, string value, string unit)
        {
            m_Name = name;
            m_Unit = unit;
            m_Value = value;
        }
    }
}
