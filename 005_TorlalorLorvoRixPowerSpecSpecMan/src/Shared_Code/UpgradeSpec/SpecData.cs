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
        /// Stores the caller's array itself; the array created on the line before it is thrown
        /// away.
        /// </summary>
        public SpecData(SpecValueStructure[] records)
        {
            this.m_Records = new SpecValueStructure[records.Length];
            this.m_Records = records;
        }
    }
}
