using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Attributes in spec
    /// This contains all attributes of the feature and gearing spec
    /// </summary>
    public class SpecInfo
    {
        [XmlAttribute("Title")]
        public string m_SpecTitle;
        [XmlAttribute("SpecID")]
        public string m_SpecID;
        [XmlAttribute("PSVersion")]
        public string m_PSVersion;
        [XmlAttribute("TimeStamp")]
        public string m_CreationDateTime;
        [XmlAttribute("PCID")]
        public string m_PCID;
        [XmlAttribute("HotSpec")]
        public bool m_IsHotSpec;

        /// <summary>
        /// Set or get the values that show if the spec is a hotspec
        /// </summary>
        public bool IsHotSpec
        {
            set { m_IsHotSpec = value; }
            get { return m_IsHotSpec; }
        }


        /// <summary>
        /// Default Constructor
        /// </summary>
        public SpecInfo()
        {
            //to construct gearing spec
            SetData();
        }

        /// <summary>
        /// Constructor for Gearing Spec
        /// </summary>
        /// <param name="pcID"></param>
        /// <param name="version"></param>
        public SpecInfo(string pcID, string version)
        {
            this.m_PCID = pcID;
            this.m_PSVersion = version;
            SetData();
        }

        /// <summary>
        ///Set the data the FeatureSpec needs
        /// </summary>
        private void SetData()
        {
            this.m_SpecTitle = "";
            this.m_SpecID = "";
            this.m_CreationDateTime = "";
        }
    }
}
