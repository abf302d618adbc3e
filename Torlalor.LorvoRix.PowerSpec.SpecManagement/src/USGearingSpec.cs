/*
 * Serializable holder for a gearing spec, pairing its information block, stored in XML as the
 * "Info" element, with a US gearing profile model.
 */
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class USGearingSpec
    {
        private GearingSpecInformation m_SpecInfo;

        private USGearingProfileModel m_GearingProfileModel;

        [XmlElement("Info")]
        public GearingSpecInformation SpecInfo
        {
            get
            {
                return m_SpecInfo;
            }
            set
            {
                m_SpecInfo = value;
            }
        }

        /// <summary>
        /// With no XML attribute, XmlSerializer writes this public property as an element under its
        /// own name.
        /// </summary>
        public USGearingProfileModel GearingProfileModelData
        {
            get { return m_GearingProfileModel; }
            set {m_GearingProfileModel = value; }
        }

        /// <summary>
        /// Only the information is set here; GearingProfileModelData stays null until it is
        /// assigned.
        /// </summary>
        public USGearingSpec(GearingSpecInformation specInfo)
        {
            m_SpecInfo = specInfo;
        }

        public USGearingSpec()
        {
            // Both members start as new objects, so a deserialized spec that lacks an element
            // keeps this default instead of null.
            m_GearingProfileModel = new USGearingProfileModel();
            //required for serialization, zero args....
            m_SpecInfo = new GearingSpecInformation();
        }

        public USGearingSpec(Languages lang, MarketingSetting market)
        {
            m_GearingProfileModel = new USGearingProfileModel();

            m_SpecInfo = new GearingSpecInformation(lang, market);
        }
    }
}
