using System.Xml.Serialization;

namespace Torlalor.LorvoRix.ReportManager
{
    // The following is used to store Description information based upon ID from
    // RoadRelayFaultInfo.XML file.
    // This class is loaded by serialization - note the XML members are named differently
    // but mapped back into internal representation with XML attributes

    /// <summary>
    /// XML File definition
    /// </summary>
    public class RoadRelayFaultInfo
    {
        /// <summary>
        /// Failure Mode Indicator List
        /// </summary>
        [XmlElement("FMI_Info")]
        public RRFaultInfo m_FMIList;
        /// <summary>
        /// Parameter Identifier List
        /// </summary>
        [XmlElement("PID_Info")]
        public RRFaultInfo m_PIDList;
        /// <summary>
        /// Suspect Parameter Number List
        /// </summary>
        [XmlElement("SPN_Info")]
        public RRFaultInfo m_SPNList;
        /// <summary>
        /// Message Identifier List
        /// </summary>
        [XmlElement("MID_Info")]
        public RRFaultInfo m_MIDList;
        /// <summary>
        /// Sub-Identifier List
        /// </summary>
        [XmlElement("SID_Info")]
        public SIDInfo m_SIDList;
    }

    /// <summary>
    /// Road Relay Fault Information
    /// </summary>
    public class RRFaultInfo
    {
        /// <summary>
        /// List of Data Description Descriptor Items
        /// </summary>
        [XmlElement("DDDInfo")]
        public DDDInfo[] items;
    }

    /// <summary>
    /// Sub-Identifier Information
    /// </summary>
    public class SIDInfo
    {
        /// <summary>
        /// List of MID information items
        /// </summary>
        [XmlElement("MID_Info")]
        public MIDInfo[] items;

    }

    /// <summary>
    /// MID Information
    /// </summary>
    public class MIDInfo
    {
        /// <summary>
        /// Message ID
        /// </summary>
        [XmlAttribute("ID")]
        public string MID;
        /// <summary>
        /// List of Data Descriptor Descriptions
        /// </summary>
        [XmlElement("DDDInfo")]
        public DDDInfo[] items;
    }

    /// <summary>
    /// Data Description Decriptor Information
    /// </summary>
    public struct DDDInfo
    {
        /// <summary>
        /// ID Identifier
        /// </summary>
        [XmlAttribute("ID")]
        public string ID;
        /// <summary>
        /// Description
        /// </summary>
        [XmlAttribute("Descp")]
        public string Descp;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">ID identifier</param>
        /// <param name="descp">Description</param>
        public DDDInfo(string id, string descp)
        {
            // A struct constructor must assign every field before it returns.
            ID = id;
            Descp = descp;
        }
    }
}
