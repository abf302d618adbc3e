using System;
using System.Text;
using System.Xml.Serialization;

using Torlalor.LorvoRix.Common.SecurityServices;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Spec file information
    /// </summary>
    public class RoadRelaySpecInfo
    {
        #region Private Variables
        
        /// <summary>
        /// Spec identifier
        /// </summary>
        private int m_SpecId;

        /// <summary>
        /// Road Relay type
        /// </summary>
        private RoadRelayType m_RoadRelayId;

        /// <summary>
        /// Spec title
        /// </summary>
        private string m_Title;

        /// <summary>
        /// Spec version
        /// </summary>
        private string m_Version;

        /// <summary>
        /// Powerup banner text
        /// </summary>
        private string m_PowerUpBannerText;
        
        /// <summary>
        /// Driver password
        /// </summary>
        private string m_DriverPassword;

        /// <summary>
        /// Spec created timestamp
        /// </summary>
        private DateTime m_TimeStamp;

        /// <summary>
        /// Spec unit type
        /// </summary>
        private FeatureSpecUOM m_SpecUnit;

        private string m_Creator = string.Empty;
        private string m_DriverIdList = string.Empty;

        /// <summary>
        /// Each instance holds its own security service and buffers for the encrypted driver list.
        /// </summary>
        private SecurityService securityService = new SecurityService();

        /// <summary>
        /// These builders are passed by ref to the security service and persist between property
        /// calls.
        /// </summary>
        private StringBuilder m_DcodedString = new StringBuilder();
        private StringBuilder m_encodedString = new StringBuilder();

        #endregion        

        #region Public Properties

        /// <summary>
        /// Spec identification number
        /// </summary>
        [XmlAttribute("SpecID")]
        public int SpecId
        {
            get { return m_SpecId; }
            set { m_SpecId = value; }
        }

        /// <summary>
        /// Spec title
        /// </summary>
        [XmlAttribute("Title")]
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        /// <summary>
        /// Spec time stamp
        /// </summary>
        [XmlAttribute("TimeStamp")]
        public DateTime TimeStamp
        {
            get { return m_TimeStamp; }
            set { m_TimeStamp = value; }
        }

        /// <summary>
        /// Spec version
        /// </summary>
        [XmlAttribute("Version")]
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        /// <summary>
        /// Determines the Road Relay type
        /// </summary>
        [XmlAttribute("AppId")]
        public RoadRelayType RoadRelayId
        {
            get { return m_RoadRelayId; }
            set { m_RoadRelayId = value; }
        }

        /// <summary>
        /// Road Relay type as string
        /// </summary>
        public string RoadRelayIdText
        {
            get
            {
                // Only the two known types have display text. Any other value gives an empty
                // string.
                if (m_RoadRelayId == RoadRelayType.RoadRelay4)
                    return "RoadRelay 4";
                else if (m_RoadRelayId == RoadRelayType.RoadRelay5)
                    return "RoadRelay 5";
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Determines the Powerup banner text
        /// </summary>
        [XmlAttribute("PowerUpBanner")]
        public string PowerUpBannerText
        {
            get { return m_PowerUpBannerText; }
            set { m_PowerUpBannerText = value; }
        }
        
        /// <summary>
        /// Determines the encrypted value of driver password
        /// </summary>
        [XmlAttribute("DriverIdAntiTheftPassword")]
        public string DriverPassword
        {
            get { return m_DriverPassword; }
            set { m_DriverPassword = value; }
        }

        /// <summary>
        /// Spec creator
        /// </summary>
        [XmlAttribute("Creator")]
        public string Creator
        {
            get { return m_Creator; }
            set { m_Creator = value; }
        }

        /// <summary>
        /// Driver Identifications list, delimited by commas (,).
        /// </summary>
        [XmlIgnore]
        public string DriverIdList { get { return m_DriverIdList; } set { m_DriverIdList = value; } }
        
        /// <summary>
        /// Driver Identifications list (Encoded)
        /// </summary>
        [XmlAttribute("DriverIdList")]
        public string EncodedDriverIDList
        {
            // The list is encrypted on every read of this property, so the XML serializer always
            // writes the current DriverIdList.
            get
            {
                securityService.EncryptString(m_DriverIdList, out m_encodedString);
                return m_encodedString.ToString();
            }

            // Decrypts the attribute into DriverIdList when the XML is loaded. The incoming value
            // is appended to m_encodedString rather than replacing it.
            set
            {
                m_encodedString.Append(value);
                securityService.DecryptString(m_encodedString.ToString(), out m_DcodedString);
                m_DriverIdList = m_DcodedString.ToString();
            }

        }

        /// <summary>
        /// Specification unit of measurement setting
        /// </summary>
        [XmlIgnore]
        public FeatureSpecUOM SpecCurrentUnit
        {
            get { return m_SpecUnit; }
            set { m_SpecUnit = value; }
        }
        #endregion        

        /// <summary>
        /// Default constructor
        /// </summary>
        public RoadRelaySpecInfo()
        {
            m_Title = string.Empty;
            m_TimeStamp = DateTime.Now;
            m_Version = string.Empty;
            // -1 marks a spec that has no identifier assigned yet.
            m_SpecId = -1;

            m_PowerUpBannerText = string.Empty;            
            m_DriverPassword = string.Empty ;
        }
    }
}
