/*
 * Carries one user's registration record as flat properties, each mapped to an XML attribute so
 * XmlSerializer can write and read it inside the UserData lists of LicenseXml and RegistrationXml.
 * UserInfoList treats Pcid as the identity: adding a User whose Pcid equals an existing entry's,
 * compared case-sensitively, replaces that entry instead of appending. Every property is a plain
 * get and set with no validation, so dates, license types and identifiers stay exactly the strings
 * supplied. No constructor is declared, which leaves the public parameterless one that
 * XmlSerializer requires.
 */
using System;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.Common.Licensing
{
    public class User
    {
        private string m_UID;
        /// <summary>
        /// Key for UserInfoList.Add; a User with a null Pcid never matches another entry, so it is
        /// always appended and never replaced.
        /// </summary>
        private string m_Pcid;
        /// <summary>
        /// String fields start as null; XmlSerializer writes no attribute for a null value, so such
        /// fields read back as null rather than as empty strings.
        /// </summary>
        private string m_FirstName;
        private string m_LastName;
        private string m_PhoneNumber;
        private string m_EmailId;
        private string m_Company;
        private string m_GlobalRegion;
        private string m_PrimaryApplication;
        private string m_AdminId;
        /// <summary>
        /// Held as free text, unlike License.LicenseType, which is a LicenseTypes flag value kept
        /// out of the XML; nothing here converts between the two.
        /// </summary>
        private string m_LicenseType;
        /// <summary>
        /// Dates are strings, not DateTime, so the XML holds exactly what was assigned and no
        /// format, order or range between start and expiration is checked.
        /// </summary>
        private string m_StartDate;
        private string m_ExpirationDate;
        private string m_UserLanguage;
        private string m_OS;
        private string m_AdminRegion;
        private string m_PCDescription;
        private string m_Role;
        private string m_EngineFamily;
        /// <summary>
        /// These three repeat the PCIdentfier fields under the same attribute names, CPU_ID,
        /// BIOS_ID and C_DRIVE_VOLUME.
        /// </summary>
        private string m_CPU_ID;
        private string m_BIOS_ID;
        private string m_C_DRIVE_VOLUME;
        private string m_Version;
        /// <summary>
        /// The only non-string field: it defaults to false and is written as the attribute text
        /// true or false.
        /// </summary>
        private bool m_EmailAvailable;
        /// <summary>
        /// Each attribute name is fixed here, matching the property name except PCID for Pcid;
        /// renaming a property leaves the XML unchanged, but changing an attribute name stops XML
        /// written under the old name from filling the property.
        /// </summary>
        [XmlAttribute("UID")]
        public string UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }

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

        [XmlAttribute("FirstName")]
        public string FirstName
        {
            get
            {
                return m_FirstName;
            }
            set
            {
                m_FirstName = value;
            }
        }
        [XmlAttribute("LastName")]
        public string LastName
        {
            get
            {
                return m_LastName;
            }
            set
            {
                m_LastName = value;
            }
        }
        [XmlAttribute("PhoneNumber")]
        public string PhoneNumber
        {
            get
            {
                return m_PhoneNumber;
            }
            set
            {
                m_PhoneNumber = value;
            }
        }
        [XmlAttribute("EmailId")]
        public string EmailId
        {
            get
            {
                return m_EmailId;
            }
            set
            {
                m_EmailId = value;
            }
        }
        [XmlAttribute("Company")]
        public string Company
        {
            get
            {
                return m_Company;
            }
            set
            {
                m_Company = value;
            }
        }
        [XmlAttribute("GlobalRegion")]
        public string GlobalRegion
        {
            get
            {
                return m_GlobalRegion;
            }
            set
            {
                m_GlobalRegion = value;
            }
        }
        [XmlAttribute("PrimaryApplication")]
        public string PrimaryApplication
        {
            get
            {
                return m_PrimaryApplication;
            }
            set
            {
                m_PrimaryApplication = value;
            }
        }
        [XmlAttribute("AdminId")]
        public string AdminId
        {
            get
            {
                return m_AdminId;
            }
            set
            {
                m_AdminId = value;
            }
        }
        [XmlAttribute("LicenseType")]
        public string LicenseType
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
        [XmlAttribute("StartDate")]
        public string StartDate
        {
            get
            {
                return m_StartDate;
            }
            set
            {
                m_StartDate = value;
            }
        }
        [XmlAttribute("ExpirationDate")]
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
        [XmlAttribute("UserLanguage")]
        public string UserLanguage
        {
            get
            {
                return m_UserLanguage;
            }
            set
            {
                m_UserLanguage = value;
            }
        }
        [XmlAttribute("OS")]
        public string OS
        {
            get
            {
                return m_OS;
            }
            set
            {
                m_OS = value;
            }
        }
        [XmlAttribute("AdminRegion")]
        public string AdminRegion
        {
            get
            {
                return m_AdminRegion;
            }
            set
            {
                m_AdminRegion = value;
            }
        }
        [XmlAttribute("PCDescription")]
        public string PCDescription
        {
            get
            {
                return m_PCDescription;
            }
            set
            {
                m_PCDescription = value;
            }
        }
        [XmlAttribute("Role")]
        public string Role
        {
            get
            {
                return m_Role;
            }
            set
            {
                m_Role = value;
            }
        }
        [XmlAttribute("EngineFamily")]
        public string EngineFamily
        {
            get
            {
                return m_EngineFamily;
            }
            set
            {
                m_EngineFamily = value;
            }
        }
        /// <summary>
        /// Property names keep the underscores of their attribute names, so the C# and XML
        /// spellings match one to one.
        /// </summary>
        [XmlAttribute("CPU_ID")]
        public string CPU_ID
        {
            get
            {
                return m_CPU_ID;
            }
            set
            {
                m_CPU_ID = value;
            }
        }
        [XmlAttribute("BIOS_ID")]
        public string BIOS_ID
        {
            get
            {
                return m_BIOS_ID;
            }
            set
            {
                m_BIOS_ID = value;
            }
        }
        [XmlAttribute("C_DRIVE_VOLUME")]
        public string C_DRIVE_VOLUME
        {
            get
            {
                return m_C_DRIVE_VOLUME;
            }
            set
            {
                m_C_DRIVE_VOLUME = value;
            }
        }
        [XmlAttribute("Version")]
        public string Version
        {
            get
            {
                return m_Version;
            }
            set
            {
                m_Version = value;
            }
        }
        /// <summary>
        /// If the attribute is missing when reading, the property keeps its default of false.
        /// </summary>
        [XmlAttribute("EmailAvailable")]
        public bool EmailAvailable
        {
            get
            {
                return m_EmailAvailable;
            }
            set
            {
                m_EmailAvailable = value;
            }
        }
    }
}
