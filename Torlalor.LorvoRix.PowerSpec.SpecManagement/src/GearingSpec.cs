/*
 * Bundles the spec information, a list of profile answers and the gearing calculation result into
 * one object, with SpecInfo written as the XML element Info.
 */
using System.Collections.Generic;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public class GearingSpec
    {
        private GearingSpecInformation m_SpecInfo;
        [XmlElement("Info")]
        public GearingSpecInformation SpecInfo
        {
            get { return m_SpecInfo; }
            set { m_SpecInfo = value; }
        }

        private List<Profile> m_Profile;
        public List<Profile> Profile
        {
            get { return m_Profile; }
            set { m_Profile = value; }
        }

        private CalculationAnswerStructure m_GearingData;

        public CalculationAnswerStructure GearingData
        {
            get { return m_GearingData; }
            set { m_GearingData = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GearingSpec"/> class.
        /// </summary>
        /// <param name="specInfo"></param>
        public GearingSpec(GearingSpecInformation specInfo)
        {
            // Only SpecInfo is set here, so GearingData and Profile stay null; the other
            // constructors create an empty CalculationAnswerStructure.
            m_SpecInfo = specInfo;
        }

        /// <summary>
        /// Profile stays null in every constructor until a caller assigns a list.
        /// </summary>
        public GearingSpec()
        {
            m_GearingData = new CalculationAnswerStructure();
            m_SpecInfo = new GearingSpecInformation();
        }

        public GearingSpec(Languages lang, MarketingSetting market)
        {
            m_GearingData = new CalculationAnswerStructure();
            m_SpecInfo = new GearingSpecInformation(lang, market);
        }
    }
}
