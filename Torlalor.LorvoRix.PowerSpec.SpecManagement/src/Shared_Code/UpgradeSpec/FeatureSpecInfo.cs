using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// All the attributes and functions that the spec needs in previous SPEC. 
    /// This is basically whatever done for the old FeatureSpec structure
    /// </summary>
    public class FeatureSpecInfo : SpecInfo
    {
        #region Old FeatureSpec Data [m_TripPath, m_ReadTrip, m_Engine, m_EngineId, m_Password, m_AppId]
        [XmlAttribute("TripPath")]
        public string m_TripPath;
        [XmlAttribute("ReadTrip")]
        public bool m_ReadTrip;
        [XmlAttribute("Engine")]
        public string m_Engine;
        /// <summary>
        /// -1 is the default when no engine id is present.
        /// </summary>
        [XmlAttribute("EngineId")]
        public int m_EngineId = -1;
        /// <summary>
        /// Not XML-serialized because it is private, but the Passwords property exposes it. SetData
        /// resets it to three empty strings.
        /// </summary>
        private string[] m_Passwords = new string[3];
        [XmlAttribute("Expiration")]
        public string m_ExpirationDate;
        [XmlAttribute("AppId")]
        public int m_AppId = -1;

        public string[] Passwords
        {
            get { return m_Passwords; }
            set { m_Passwords = value; }
        }
        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public FeatureSpecInfo()
        {
            this.m_IsHotSpec = false;
            this.SetData();      
        }

        /// <summary>
        /// Constructor for Feature Spec
        /// </summary>
        /// <param name="engine"></param>
        /// <param name="pcID"></param>
        /// <param name="hotSpec"></param>
        /// <param name="ver"></param>
        public FeatureSpecInfo(string engine, string pcID, string hotSpec, string ver)
            : base(pcID, ver)
        {
            m_Engine = engine;
            if (hotSpec == "1")
            {
                this.IsHotSpec = true;               
            }
            else
            {
                this.IsHotSpec = false;                
            }
            this.SetData();
        }

        /// <summary>
        /// Information that the spec need in old 'FeatureSpec' structure, set default values
        /// </summary>
        private void SetData()
        {
            m_TripPath = "";
            m_ReadTrip = false;
            m_Passwords = new string[3];
            m_Passwords[0] = "";
            m_Passwords[1] = "";
            m_Passwords[2] = "";
            m_ExpirationDate = "";
        }
    }
}
