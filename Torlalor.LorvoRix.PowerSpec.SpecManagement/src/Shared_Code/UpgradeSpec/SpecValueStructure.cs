/*
 * One exported parameter value, with every field kept as a string and written as an XML attribute.
 */
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// Store spec structure 
    /// </summary>
    public class SpecValueStructure
    {
        [XmlAttribute("SystemID")]
        public string m_SystemID;
        [XmlAttribute("SystemName")]
        public string m_SystemName;       
        [XmlAttribute("Value")]
        public string m_Value;
        [XmlAttribute("Type")]
        public string m_Type;

        public SpecValueStructure() { }

        /// <summary>
        /// Arguments come in name, id, value, type order, unlike the field order; FeatureSpec
        /// passes the system name text, its numeric id, the value and the flags.
        /// </summary>
        public SpecValueStructure(string name, string id, string value, string ftype)
        {
            this.m_SystemName = name;
            this.m_SystemID = id;
            this.m_Value = value;
            this.m_Type = ftype;
        }
    }
}
