using System;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// This class wraps the license related properties of the tool.
    /// </summary>
    public class License
    {
        /// <summary>
        /// Written as an XML attribute; a null value means the attribute is left out.
        /// </summary>
        private string m_UID;

        /// <summary>
        /// Gets the UID for the license. This UID must validate to the digital signature in the license string.
        /// </summary>
        [XmlAttribute("UID")]
        public string UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }
        private string m_Pcid;
        private string m_RegistrationExpirationDate;
        /// <summary>
        /// Marked XmlIgnore below, so the license type is not kept in the file and falls back to
        /// Default (0) on reading.
        /// </summary>
        private LicenseTypes m_LicenseType;
        private string m_StatusMessage;

        private string m_ExpirationDate = string.Empty;

        private string m_DeviceType = string.Empty;
        private string m_LicenseContents = string.Empty;
        /// <summary>
        /// A DateTime attribute is always written, even if never set, as DateTime.MinValue.
        /// </summary>
        private DateTime m_LastValidation;

        #region Public Properties

        /// <summary>
        /// Gets the PC Identifier.
        /// </summary>
        [XmlAttribute("PCID")]
        public string Pcid
        {
            get
            {
                return m_Pcid;
            }
            set
            {
                m_Pcid = value;
            }
        }

        /// <summary>
        /// Gets the RegistrationExpirationDate
        /// </summary>
        [XmlAttribute("REGISTRATIONEXPIRATIONDATE")]
        public string RegistrationExpirationDate
        {
            get { return m_RegistrationExpirationDate; }
            set { m_RegistrationExpirationDate = value; }
        }
        /// <summary>
        /// Gets the license types.
        /// </summary>
        [XmlIgnore]
        public LicenseTypes LicenseType
        {
            get
            {
                return m_LicenseType;
            }
            set
            {
                m_LicenseType = value;
            }
        }

        /// <summary>
        /// Gets the localized license type name.
        /// </summary>
        public string LicenseTypeForDisplay
        {
            get
            {
                // The resource key is the numeric enum value, so a combined flag value such as 10
                // needs its own resource entry.
                return ResourceFileManager.GetString(LicenseManager.ResourceFile, Convert.ToString((int)m_LicenseType));
            }
        }
        /// <summary>
        /// Gets user-friendly status message dedscribing license status.
        /// </summary>
        [XmlIgnore]
        public string StatusMessage
        {
            get
            {
                return m_StatusMessage;
            }
            set
            {
                m_StatusMessage = value;
            }
        }

        /// <summary>
        /// Gets license expiration date
        /// </summary>
        [XmlIgnore]
        public string ExpirationDate
        {
            get
            {
                return m_ExpirationDate;
            }
            set
            {
                m_ExpirationDate = value;
            }
        }

        /// <summary>
        /// Gets ExpirationDEte For Display
        /// </summary>
        public string ExpirationdateForDisplay
        {
            get
            {
                // Any expiration text containing "2099" is shown as blank; the stored value is
                // kept as is.
                if (m_ExpirationDate.Contains("2099"))
                {
                    // This getter throws if m_ExpirationDate is null, which the first two
                    // constructors allow when given null.
                    return string.Empty;
                }
                else
                {
                    return m_ExpirationDate;
                }
            }
        }

        /// <summary>
        /// Gets or sets the device type the license applies to.
        /// </summary>
        [XmlAttribute("Machine")]
        public string DeviceType
        {
            get { return m_DeviceType; }
            set { m_DeviceType = value; }
        }




        /// <summary>
        /// Gets raw license key string. This is not useful for PC based tools that have the license key in a file.
        /// But for CE based hanheld tools, this is the only state that needs to be preserved.
        /// </summary>
        [XmlAttribute("License")]
        public string LicenseContents
        {
            get { return m_LicenseContents; }
            set { m_LicenseContents = value; }
        }



        /// <summary>
        /// Gets the last validation date.
        /// </summary>
        [XmlAttribute("LastValidation")]
        public DateTime LastValidation
        {
            get { return m_LastValidation; }
            set { m_LastValidation = value; }
        }



        #endregion

        #region Constructors

        /// <summary>
        /// License constructor.
        /// </summary>
        /// <param name="pcId"></param>
        /// <param name="licenseType"></param>
        /// <param name="statusMessage"></param>
        /// <param name="expirationDate"></param>
        /// <param name="deviceType"></param>
        public License(string pcId, LicenseTypes licenseType, string statusMessage, string expirationDate, string deviceType)
        {
            m_Pcid = pcId;
            m_LicenseType = licenseType;
            m_StatusMessage = statusMessage;
            m_ExpirationDate = expirationDate;
            m_DeviceType = deviceType;
        }

        /// <summary>
        /// Same as the first constructor and also sets UID and the registration expiration date.
        /// </summary>
        public License(string pcId, LicenseTypes licenseType, string statusMessage, string expirationDate, string deviceType, string UID, string ExpDate)
        {
            m_Pcid = pcId;
            m_LicenseType = licenseType;
            m_StatusMessage = statusMessage;
            m_ExpirationDate = expirationDate;
            m_DeviceType = deviceType;
            m_UID = UID;
            m_RegistrationExpirationDate = ExpDate;
        }

        /// <summary>
        /// License constructor.
        /// </summary>
        /// <param name="pcId"></param>
        /// <param name="licenseContents"></param>
        public License(string pcId, string licenseContents)
        {
            m_Pcid = pcId;
            m_LicenseContents = licenseContents;
            // Only the PCID and the raw key are known here; the other text fields are set to empty
            // strings, not null.
            m_LicenseType = LicenseTypes.Default;
            m_StatusMessage = "";
            m_ExpirationDate = "";
            m_DeviceType = "";
        }

        /// <summary>
        /// Default constructor. Mandatory for serialization.
        /// </summary>
        public License()
        {

        }
        #endregion

    }
}
