using System.Xml;
using System.Xml.Serialization;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Class used to serialize and describe a gearing spec.
    /// </summary>    
    public class ChinaGearingSpec
    {
        /// <summary>
        /// China gearing information required by the core level spec.
        /// </summary>
        private GearingSpecInformation m_SpecInfo = null;

        /// <summary>
        /// Holds the profile model; only the parameterless and language/market constructors create
        /// it.
        /// </summary>
        private GearingProfileModel m_GearingProfileModel = null;

        /// <summary>
        /// China gearing information required by the core level spec.
        /// </summary>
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
        /// Gets or sets the GearingProfileModelData property.
        /// </summary>
        public GearingProfileModel GearingProfileModelData
        {
            get
            {
                return m_GearingProfileModel;
            }

            set
            {
                m_GearingProfileModel = value;
            }
        }

        /// <summary>
        /// Creates an instance of gearing spec object.
        /// </summary>
        /// <param name="specInfo">Generic gearing information.</param>
        public ChinaGearingSpec(GearingSpecInformation specInfo)
        {
            // This constructor leaves the profile model null, so callers must set
            // GearingProfileModelData before using it.
            m_SpecInfo = specInfo;
        }

        /// <summary>
        /// Creates an instance of gearing spec object.
        /// </summary>
        public ChinaGearingSpec()
        {
            m_GearingProfileModel = new GearingProfileModel();
            // Both members are created so a freshly built spec has no null parts.
            m_SpecInfo = new GearingSpecInformation();
        }

        /// <summary>
        /// Creates an instance of gearing spec object.
        /// </summary>
        public ChinaGearingSpec(Languages lang, MarketingSetting market)
        {
            m_GearingProfileModel = new GearingProfileModel();
            // The spec information is built from the given language and market.
            m_SpecInfo = new GearingSpecInformation(lang, market);
        }
    }
}
