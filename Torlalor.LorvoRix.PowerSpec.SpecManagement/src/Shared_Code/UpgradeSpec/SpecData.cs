using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Store the spec data
    /// </summary>
    public class SpecData
    {
        [XmlElement("Value")]
        public SpecValueStructure[] m_Records;

        public SpecData()
        {
        }

        /// <summary>
        /// Stores the caller's array itself.
        /// </summary>
        public SpecData(SpecValueStructure[] records)
        {
            this.m_Records = records;
        }
    }
}
