using System.Xml.Serialization;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// The custom license structure to be serialized and encrypted and used in every file.
    /// This class includes a collection of devices and related properties.
    /// </summary>
    [XmlRootAttribute("LicenseInformation")]
    public class LicenseXml
    {
        #region Private Declarations

        /// <summary>
        /// Starts as "0" so a newly built object serializes a CRC attribute before any real
        /// checksum is set.
        /// </summary>
        private string m_Crc = "0";
        private string m_Version;
        /// <summary>
        /// Lists are created up front so deserialization and callers can add entries without null
        /// checks.
        /// </summary>
        private CustomLicenseList m_Device = new CustomLicenseList();
        private UserInfoList m_UserData = new UserInfoList();
        /// <summary>
        /// Created empty so the PCIdentfier element is always present when serializing, even with
        /// no attributes set.
        /// </summary>
        private PCIdentfier m_PCidentifier = new PCIdentfier();
        #endregion

        /// <summary>
        /// Gets or sets CRC of the file.
        /// This is used to validate the total file contents before applying the license.
        /// </summary>
        [XmlAttribute("CRC")]
        public string Crc
        {
            get { return m_Crc; }
            set { m_Crc = value; }
        }

        /// <summary>
        /// Gets or sets the tool version. It is used to determine if the incoming license file from is compatible.
        /// </summary>
        [XmlAttribute("Version")]
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        /// <summary>
        /// Gets or sets collection of devices. This is the primary member of this class.
        /// </summary>
        [XmlArrayItem(ElementName = "Devices", NestingLevel = 1), XmlArrayItem(typeof(License), ElementName = "Device", NestingLevel = 0)]
        public CustomLicenseList Devices
        {
            get { return m_Device; }
            set { m_Device = value; }
        }


        /// <summary>
        /// Has no attribute, so XmlSerializer writes it as a UserData element named after the
        /// property.
        /// </summary>
        public UserInfoList UserData
        {
            get { return m_UserData; }
            set { m_UserData = value; }
        }

        /// <summary>
        /// Because the XmlSerializer fills lists through Add, duplicate PCIDs in a file collapse to
        /// the last one read.
        /// </summary>
        [XmlElement(Type = typeof(PCIdentfier))]
        public PCIdentfier PCIdentfier
        {
            get { return m_PCidentifier; }
            set { m_PCidentifier = value; }
        }



    }
}
