/*
 * Holds three hardware identifiers for a machine, written as XML attributes when serialized inside
 * LicenseXml.
 */
using System.Xml.Serialization;
namespace Torlalor.LorvoRix.Common.Licensing
{
    public class PCIdentfier
    {
        [XmlAttribute("CPU_ID")]
        public string CPUId { get; set; }
        [XmlAttribute("BIOS_ID")]
        public string BIOSId { get; set; }
        [XmlAttribute("C_DRIVE_VOLUME")]
        public string CdriveVolume { get; set; }
    }
}
