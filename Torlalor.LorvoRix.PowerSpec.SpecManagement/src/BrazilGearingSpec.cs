/*
 * Holds one gearing spec as two parts: descriptive GearingSpecInformation and a
 * BrazilGearingProfileModel with the gearing inputs. The parameterless and language/market
 * constructors create both parts. The constructor taking specInfo leaves the profile model null
 * until GearingProfileModelData is set.
 */
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class BrazilGearingSpec
    {
        private GearingSpecInformation m_SpecInfo;
        private BrazilGearingProfileModel m_GearingProfileModel;

        /// <summary>
        /// Under XmlSerializer this property maps to an element named Info instead of SpecInfo.
        /// </summary>
        [XmlElement("Info")]
        public GearingSpecInformation SpecInfo
        {
            get { return m_SpecInfo; }
            set { m_SpecInfo = value; }
        }

        public BrazilGearingProfileModel GearingProfileModelData
        {
            get { return m_GearingProfileModel; }
            set { m_GearingProfileModel = value; }
        }

        /// <summary>
        /// Only the spec information is stored, so m_GearingProfileModel stays null after this
        /// constructor.
        /// </summary>
        public BrazilGearingSpec(GearingSpecInformation specInfo)
        {
            m_SpecInfo = specInfo;
        }

        /// <summary>
        /// A public parameterless constructor is what XmlSerializer needs to create the object
        /// before filling its properties.
        /// </summary>
        public BrazilGearingSpec()
        {
            m_GearingProfileModel = new BrazilGearingProfileModel();
            m_SpecInfo = new GearingSpecInformation();
        }

        public BrazilGearingSpec(Languages lang, MarketingSetting market)
        {
            m_GearingProfileModel = new BrazilGearingProfileModel();
            // The language and market go only to the spec information; the profile model starts
            // empty.
            m_SpecInfo = new GearingSpecInformation(lang, market);
        }
    }
}
