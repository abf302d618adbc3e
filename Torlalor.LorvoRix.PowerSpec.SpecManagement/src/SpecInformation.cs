using System;
using System.Linq;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// EngC1: This class contain the Information of Spec file.
    /// </summary>
    public class SpecInformation : ICloneable
    {
        #region | -- PRIVATE VARIABLES -- |
        /// <summary>
        ///  Holds the Spec id.
        /// </summary>
        private int m_SpecId;
        /// <summary>
        /// Holds the Spec title.
        /// </summary>
        private string m_Title;
        /// <summary>
        /// Holds the Spec related SpecTool version.
        /// </summary>
        private string m_SpecVersion;
        /// <summary>
        /// Holds the time stamp of Spec file.
        /// </summary>
        private DateTime m_TimeStamp;

        /// <summary>
        /// Holds the Profile Compatibility ID(PCID)
        /// </summary>
        private string m_PCID;
        /// <summary>
        /// Holds the creator of the spec.
        /// </summary>
        private string m_Creator;
        /// <summary>
        /// Holds the speed and torqe option selected by the user.
        /// </summary>
        private string m_SpeedTorqueOptionSelection;

        /// <summary>
        /// Specifies whether Spec is Hot Spec or not. If Hot Spec then TRUE else FALSE.
        /// </summary>
        private bool m_HotSpec;

        /// <summary>
        /// Specifies whether the trip value is configurable or not.. If configurable then TRUE else FALSE.
        /// </summary>
        private bool m_ReadTrip;
        /// <summary>
        /// Specifies whether the trip value if configurable in the engine reset to 0 or not.. If configurable then TRUE else FALSE.
        /// </summary>
        private bool m_ResetTrip;

        /// <summary>
        /// Specifies whether the trip value if configurable in the application saved or not.. If configurable then TRUE else FALSE.
        /// </summary>
        private bool m_SaveTrip;

        /// <summary>
        /// Unlike most string fields, TripPath starts as empty rather than null under both
        /// constructors.
        /// </summary>
        private string m_TripPath = string.Empty;
        /// <summary>
        ///  Holds the expiration date of Spec file.
        /// </summary>
        private DateTime m_Expiration;
        /// <summary>
        ///  Holds the Start date of Spec file.
        /// </summary>
        private DateTime m_StartDate;
        /// <summary>
        /// Holds the Master Password of Spec file, if other than default password.
        /// </summary>
        private string m_MasterPassword;

        /// <summary>
        ///  Holds the New Master Password of Spec file, if other than default password.
        /// </summary>
        private string m_NewMasterPassword;

        /// <summary>
        ///  Holds the New Reset Password of Spec file, if other than default password.
        /// </summary>
        private string m_NewResetPassword;

        /// <summary>
        /// Specifies whether Spec is for QC or not. If for QC then TRUE else FALSE.
        /// </summary>
        private bool m_IsForQC;

        /// <summary>
        /// Holds the Engine ID of Spec file.
        /// </summary>
        private EngineClass m_EngineId;

        /// <summary>
        /// Derived from EngineId in its setter and not serialized.
        /// </summary>
        private string m_DispEngNm;

        /// <summary>
        /// Sets the Language.
        /// </summary>
        private string m_Language = string.Empty;

        /// <summary>
        /// Sets the marketing setting.
        /// </summary>
        private string m_Market = string.Empty;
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
        /// EngC4: This Property provides the access to the Xml Attribute SpecVersion.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("PSVersion")]
        public string SpecVersion
        {
            get { return m_SpecVersion; }
            set { m_SpecVersion = value; }
        }

        /// <summary>
        /// EngC5: This Property provides the access to the Xml Attribute TimeStamp.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("TimeStamp")]
        public DateTime TimeStamp
        {
            get { return m_TimeStamp; }
            set { m_TimeStamp = value; }
        }
        /// <summary>
        /// EngC5: This Property returns the short date of Spec.
        /// </summary>
        public string TimeStampString
        {
            // The text is in the current culture's short date format, so it differs between
            // machines.
            get { return m_TimeStamp.ToShortDateString(); }
        }
        /// <summary>
        /// EngC7: This Property provides the access to the Xml Attribute PCID.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("PCID")]
        public string PCID
        {
            get { return m_PCID; }
            set { m_PCID = value; }
        }

        /// <summary>
        /// EngC8: This Property provides the access to the Xml Attribute Creator.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Creator")]
        public string Creator
        {
            get { return m_Creator; }
            set { m_Creator = value; }
        }

        /// <summary>
        /// EngC9: This Property provides the access to the Xml Attribute SpeedTorqueOptionSelection.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("SpeedTorqueOptionSelection")]
        public string SpeedTorqueOptionSelection
        {
            get { return m_SpeedTorqueOptionSelection; }
            set { m_SpeedTorqueOptionSelection = value; }
        }


        /// <summary>
        /// EngC13: This Property provides the access to the Xml Attribute HotSpec.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("HotSpec")]
        public bool HotSpec
        {
            get { return m_HotSpec; }
            set { m_HotSpec = value; }
        }

        /// <summary>
        /// EngC14: This Property provides the access to the Xml Attribute ReadTrip.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("ReadTrip")]
        public bool ReadTrip
        {
            get { return m_ReadTrip; }
            set { m_ReadTrip = value; }
        }


        /// <summary>
        /// Access Xml Attribute ResetTrip.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("ResetTrip")]
        public bool ResetTrip
        {
            get { return m_ResetTrip; }
            set { m_ResetTrip = value; }
        }

        /// <summary>
        /// Access Xml Attribute SaveTrip.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("SaveTrip")]
        public bool SaveTrip
        {
            get { return m_SaveTrip; }
            set { m_SaveTrip = value; }
        }


        [System.Xml.Serialization.XmlAttribute("TripPath")]
        public string TripPath
        {
            get { return m_TripPath; }
            set { m_TripPath = value; }
        }

        /// <summary>
        /// EngC15: This Property provides the access to the Xml Attribute Expiration.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Expiration")]
        public DateTime Expiration
        {
            get { return m_Expiration; }
            set { m_Expiration = value; }
        }

        /// <summary>
        /// True only for a hot spec whose expiration is strictly earlier than now. An expiration
        /// exactly equal to now, or any non-hot spec, counts as not expired.
        /// </summary>
        public bool IsHotSpecExpired
        {
            get
            {
                // DateTime.Now is read separately in each comparison, so the two branches can see
                // slightly different times.
                if (m_HotSpec && DateTime.Compare(m_Expiration, DateTime.Now) > 0)
                    return false;
                else if (m_HotSpec && DateTime.Compare(m_Expiration, DateTime.Now) < 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// EngC15: This Property provides string value of Expiration date .
        /// </summary>
        public string ExpirationString
        {
            // For example, an expired hot spec might show "Expired (1/2/2020)" depending on
            // culture. A non-hot spec shows an empty string whatever its expiration value.
            get
            {
                if (IsHotSpecExpired)
                    return "Expired (" + m_Expiration.ToShortDateString() + ")";
                else if (HotSpec)
                    return m_Expiration.ToShortDateString();
                else
                    return "";
            }
        }
        /// <summary>
        /// EngC16: This Property provides the access to the Xml Attribute StartDate.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("StartDate")]
        public DateTime StartDate
        {
            get { return m_StartDate; }
            set { m_StartDate = value; }
        }

        /// <summary>
        /// EngC3: This Property returns the Start Date in string format.
        /// </summary>
        public string StartDateString
        {
            get
            {
                // The start date is shown only for hot specs.
                if (m_HotSpec)
                    return m_StartDate.ToShortDateString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// EngC20: This Property provides the master password if there is any.
        /// </summary>
        public string MasterPassword
        {
            // The password properties have no XmlAttribute, so the serializer writes them as
            // elements when they are public and non-null.
            get { return m_MasterPassword; }
            set { m_MasterPassword = value; }
        }

        /// <summary>
        /// This Property provides the New Master password if there is any.
        /// </summary>
        public string NewMasterPassword
        {
            get { return m_NewMasterPassword; }
            set { m_NewMasterPassword = value; }
        }

        /// <summary>
        /// This Property provides the New Reset password if there is any.
        /// </summary>
        public string NewResetPassword
        {
            get { return m_NewResetPassword; }
            set { m_NewResetPassword = value; }
        }

        /// <summary>
        /// EngC19: This Property provides the access to the Xml Attribute IsForQC.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("IsForQC")]
        public bool IsForQC
        {
            get { return m_IsForQC; }
            set { m_IsForQC = value; }
        }

        /// <summary>
        /// EngC19: This Property provides the access to the Xml Attribute EngineId.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("EngineId")]
        public EngineClass EngineId
        {
            get { return m_EngineId; }
            // Setting the engine also recomputes DispEngNm. Because the XML deserializer calls
            // this setter, the display name is restored on load.
            set
            {
                m_EngineId = value;
                if (m_EngineId == EngineClass.None)
                    m_DispEngNm = null;
                else
                {
                    string name = m_EngineId.ToString();
                    // For these names the display name is the first three characters, so "Isc_Enc"
                    // gives "Isc".
                    if (name.Equals("Isc_Enc") || name.Equals("Isl_Enc") || name.Equals("Isb_Enc") || name.Equals("Isx_Apx") || name.Equals("Ism_Apx"))
                        m_DispEngNm = name.Substring(0, 3);
                    else if (name.Equals("Isl10") || name.Equals("Isc10") || name.Equals("Isb10") || name.Equals("Isx10"))
                        m_DispEngNm = name.Substring(0, 3).Trim() + " 2010";
                    else
                        if (name.Contains("_"))
                            m_DispEngNm = name.Replace("_", " ");
                        else
                            m_DispEngNm = name;
                }
            }
        }

        /// <summary>
        /// EngC35: This Property returns the display name of the engine.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string DispEngNm
        {
            get { return m_DispEngNm; }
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

        /// <summary>
        /// Provides access to the Xml attribute Market
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Market")]
        public string Market
        {
            get { return m_Market; }
            set { m_Market = value; }
        }

        public string ImagePath
        {
            get
            {
                // QC takes priority, so a QC spec uses the QC image even when it is also a hot
                // spec.
                if (IsForQC)
                    return "../Images/HotSpecQC.png";
                else if (HotSpec)
                    return "../Images/HotSpec.png";
                else
                    return string.Empty;
            }
        }

        #endregion

        #region | -- CONSTRUCTOR 1 -- |

        /// <summary>
        /// This constructor is used to initilize the properties with the corresponding the parameters
        /// constructed. This constructor will be used only by SPEC MANAGER.
        /// </summary>
        /// <param name="title">EngC4: Spec title</param>
        /// <param name="specID">EngC7: Spec identification number</param>
        /// <param name="ver">EngC5: Spec version of the present Spec file</param>
        /// <param name="stamp">EngC6: Spec creation timestamp </param>
        /// <param name="pcid">EngC3: PCID of the Spec file</param>
        /// <param name="hot">EngC14: Whether this is an Hot spec</param>
        /// <param name="trip">EngC15: Whether this is reading trip</param>
        /// <param name="expire">EngC18: Expiry date(in case of Hotspec)</param>
        /// <param name="engId">EngC21: Engine Id</param>
        /// <param name="master">EngC22: MasterPassword</param>
        /// <param name="newMaster">EngC23: NewMasterPassword</param>
        /// <param name="NewReset">EngC24: NewResetPassword </param>
        /// <param name="marketSetting">EngC25: Market setting </param>
        /// <param name="language">EngC26: Languages </param>
        /// <param name="resetTrip">EngC16: Whether this is resting trip</param>
        /// <param name="saveTrip">EngC17: Whether this is saving trip</param>
        /// <param name="lbtcData">Speed and torque option selection</param>
        public SpecInformation(string title, int specID, string ver, DateTime stamp, string pcid,
            bool hot, bool trip, DateTime expire, EngineClass engId,
            string master, string newMaster, string NewReset, string marketSetting, string language, bool resetTrip, bool saveTrip, string lbtcData)
        {
            m_Title = title;
            m_SpecId = specID;
            m_SpecVersion = ver;
            m_TimeStamp = stamp;
            // PCID is taken from pcid. Expiration is
            // taken from expire, but StartDate, IsForQC and TripPath keep their defaults.
            m_PCID = pcid;
            m_HotSpec = hot;
            m_ReadTrip = trip;
            EngineId = engId;
            m_Expiration = expire;
            m_MasterPassword = master;
            m_NewMasterPassword = newMaster;
            m_NewResetPassword = NewReset;
            m_Market = marketSetting;
            m_Language = language;
            m_ResetTrip = resetTrip;
            m_SaveTrip = saveTrip;
            m_SpeedTorqueOptionSelection = lbtcData;
        }

        #endregion

        #region | -- CONSTRUCTOR 2 -- |

        /// <summary>
        /// This constructor is used to initlize the properties with default values.
        /// </summary>
        public SpecInformation()
        {
            m_Title =string.Empty;
            m_SpecId = -1;
            m_SpecVersion = string.Empty;
            m_PCID = string.Empty;
            m_HotSpec = false;
            m_ReadTrip = false;
            m_EngineId = EngineClass.None;
            m_MasterPassword = string.Empty;
            m_NewMasterPassword = string.Empty;
            m_NewResetPassword = string.Empty;
            m_IsForQC = false;
            m_Market = string.Empty;
            m_Language = string.Empty;
            m_ResetTrip=false;
            m_SaveTrip = false;
            m_SpeedTorqueOptionSelection = string.Empty;
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // A shallow copy. Every field is a value type or an immutable string, so the clone
            // shares no mutable state with the original.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
