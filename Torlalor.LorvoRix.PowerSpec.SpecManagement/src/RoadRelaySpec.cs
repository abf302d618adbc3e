/*
 * Groups a road relay spec's header information with its list of template parameters for XML
 * serialization, along with a unit setting that is kept out of the XML.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// A Road Relay specification
    /// </summary>
    public class RoadRelaySpec
    {
        #region Private Variables
        private RoadRelaySpecInfo m_SpecInfo;

        private FeatureSpecUOM m_CurrentSpecUnit;

        /// <summary>
        /// Neither constructor creates this list, so it stays null until it is set or filled by
        /// deserialization.
        /// </summary>
        private List<TemplateStructure> m_ParameterList;
        #endregion

        #region Public Properties

        /// <summary>
        /// Spec Information
        /// </summary>
        [XmlElement("Info")]
        public RoadRelaySpecInfo SpecInfo
        {
            get { return m_SpecInfo; }
            set { m_SpecInfo = value; }
        }

        [XmlIgnore]
        public FeatureSpecUOM CurrentSpecUnit
        {
            get { return m_CurrentSpecUnit; }
            set { m_CurrentSpecUnit = value; }
        }

        public List<TemplateStructure> ParameterList
        {
            get { return m_ParameterList; }
            set { m_ParameterList = value; }
        }
        #endregion

        #region Construtor

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the object.
        /// </summary>
        public RoadRelaySpec()
        {
        }

        public RoadRelaySpec(RoadRelaySpecInfo specInfo)
        {
            m_SpecInfo = specInfo;
        }
        #endregion
    }
}
