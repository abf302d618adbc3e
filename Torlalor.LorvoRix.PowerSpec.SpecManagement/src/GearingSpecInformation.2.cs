using System;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// EngC1: This class contain the Information of Spec file.
    /// </summary>
    public class GearingSpecInformation
    {
        #region | -- PRIVATE VARIABLES -- |

        private int m_SpecId;
        private string m_Title;
        private DateTime m_TimeStamp;
        private string m_Version;
        private string m_ToolName;
        private string m_EAManufacturer;
        private string m_Market;
        /// <summary>
        /// The field initializer defaults the language to EN. The parameterized constructor
        /// overwrites it with whatever it is given, including null.
        /// </summary>
        private string m_Language = Languages.EN.ToString();
        private GearingEngineType m_GearingEngineType;
        private string m_DispEngNm;

        private FeatureSpecUOM m_SpecUnit;

        #endregion

        #region | -- PUBLIC PROPERTIES -- |

        /// <summary>
        /// EngC2: This Property provides the access to the Xml Attribute SpecID.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("SpecID")]
        public int SpecId
        {
            get { return m_SpecId; }
            set { m_SpecId = value; }
        }

        /// <summary>
        /// EngC3: This Property provides the access to the Xml Attribute Title.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Title")]
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        /// <summary>
        /// EngC4: This Property provides the access to the Xml Attribute TimeStamp.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("TimeStamp")]
        public DateTime TimeStamp
        {
            get { return m_TimeStamp; }
            set { m_TimeStamp = value; }
        }

        /// <summary>
        /// EngC5: This Property provides the access to the Xml Attribute Version.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Version")]
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        /// <summary>
        /// EngC6: This Property provides the access to the Xml Attribute ToolName.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("ToolName")]
        public string ToolName
        {
            get { return m_ToolName; }
            set { m_ToolName = value; }
        }

        /// <summary>
        /// EngC11: This Property provides the access to the Xml Attribute EAManufacturer.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("EAManufacturer")]
        public string EAManufacturer
        {
            get { return m_EAManufacturer; }
            set { m_EAManufacturer = value; }
        }

        /// <summary>
        /// Provides access to the Xml attribute Language
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Language")]
        public string Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }

        //EngC21:This provides access to the Xml attribute Market.
        [System.Xml.Serialization.XmlAttribute("Market")]
        public string Market
        {
            get { return m_Market; }
            set { m_Market = value; }
        }

        /// <summary>
        /// Setting the engine type also refreshes the localized display name, using the key
        /// "Profile_" followed by the enum name. The value None clears the display name.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("GearingEngineType")]
        public GearingEngineType GearingEngineType
        {
            get { return m_GearingEngineType; }
            set
            {
                m_GearingEngineType = value;
                if (m_GearingEngineType == GearingEngineType.None)
                    m_DispEngNm = null;
                else
                    m_DispEngNm = CommonViewModel.GetLocalizedContent("Profile_" + m_GearingEngineType.ToString());
            }
        }


        /// <summary>
        /// Not serialized. It is rebuilt when the XML deserializer sets GearingEngineType.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string DispEngNm
        {
            get { return m_DispEngNm; }
        }

        /// <summary>
        /// EngC30: This property used to access and set the Spec unit.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public FeatureSpecUOM SpecCurrentUnit
        {
            get { return m_SpecUnit; }
            set { m_SpecUnit = value; }
        }

        #endregion

        #region |-- Constructors --|
        /// <summary>
        /// This constructor does not set ToolName, so it stays null here, unlike in the other two
        /// constructors.
        /// </summary>
        public GearingSpecInformation(string title, DateTime timeStamp, string version, string market, string language)
        {
            m_Title = title;
            m_TimeStamp = timeStamp;
            m_Version = version;
            m_SpecUnit = FeatureSpecUOM.English;
            m_Market = market;
            m_Language = language;
            m_EAManufacturer = "US";
        }
        
        /// <summary>
        /// Depends on SpecManager.Instance being available at construction time. That includes
        /// parameterless construction by XmlSerializer.
        /// </summary>
        public GearingSpecInformation()
        {
            Init();
            m_Language = Languages.EN.ToString();
            m_Market = MarketingSetting.US_Canada.ToString();
            // Taken from the running SpecManager. When a file is deserialized, the stored ToolName
            // attribute then overwrites it.
            m_ToolName = SpecManager.Instance.ToolName;
        }
        public GearingSpecInformation(Languages lang, MarketingSetting market)
        {
            Init();
            m_Language = lang.ToString();
            m_Market = market.ToString();
            m_ToolName = SpecManager.Instance.ToolName;
        }

        private void Init()
        {
            m_Title = string.Empty;
            m_TimeStamp = DateTime.Now;
            m_Version = string.Empty;
            m_EAManufacturer = "US";
        }
        #endregion
    }
}
