using System.Xml.Serialization;
namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// The registration structure to be serialized.
    /// This class includes a collection of users and related properties.
    /// </summary>
    [XmlRootAttribute("Registration")]
    public class RegistrationXml
    {
        #region Private Declarations

        /// <summary>
        /// Default CRC of "0" is written until a caller sets a real value.
        /// </summary>
        private string m_Crc = "0";
        private string m_Version;
        /// <summary>
        /// Created up front, and it replaces entries on matching PCID, so every user in a
        /// registration file has a distinct PCID.
        /// </summary>
        private UserInfoList m_UserData = new UserInfoList();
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
        /// Written as a UserData element holding one User element per entry.
        /// </summary>
        public UserInfoList UserData
        {
            get { return m_UserData; }
            set { m_UserData = value; }
        }

    }
}
