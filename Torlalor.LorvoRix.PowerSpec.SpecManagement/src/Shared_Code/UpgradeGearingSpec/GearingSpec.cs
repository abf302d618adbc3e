/*
 * Maps an XML spec document onto plain classes for XmlSerializer. GearingSpec carries the title,
 * id, time stamp, PCID and version as attributes, plus three child elements: ProfileAnswers,
 * CalculationData and EquipmentData. Each child wraps a list of entries that hold only a Name and
 * a Value attribute. Every value is kept as a string, so any conversion is left to whoever reads
 * these objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;

using Torlalor.LorvoRix.Common.Logging;


namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeGearingSpec
{
    public class GearingSpec
    {
        [XmlAttribute("Title")]
        public string m_Title;

        [XmlAttribute("ID")]
        public string m_SpecId;

        [XmlAttribute("TimeStamp")]
        public string m_TimeStamp;

        [XmlAttribute("PCID")]
        public string m_PCID;
        
        [XmlAttribute("Version")]
        public string m_Version;

        [XmlElement("ProfileAnswers")]
        public ProfileAnswers m_ProfileAnswer;

        [XmlElement("CalculationData")]
        public CalculationData m_CalculationData;

        [XmlElement("EquipmentData")]
        public EquipmentData m_EquipmentData;

 

    }
    public class ProfileAnswers
    {
        /// <summary>
        /// Not created in a constructor, so it stays null until something assigns it through items.
        /// </summary>
        private List<OldProfile> m_Records;

        /// <summary>
        /// XmlElement on the list property puts each ProfileQuestion element directly inside
        /// ProfileAnswers, with no extra wrapper element; CalculationData and EquipmentData expose
        /// their lists the same way.
        /// </summary>
        [XmlElement("ProfileQuestion")]
        public List<OldProfile> items
        {
            get { return m_Records; }
            set { m_Records = value; }
        }

    }

    public class OldProfile
    {
        [XmlAttribute("Name")]
        public string m_Name;

        [XmlAttribute("Value")]
        public string m_Value;

    }


    public class CalculationData
    {
        private List<Entries> m_Records;

        [XmlElement("Entries")]
        public List<Entries> items
        {
            get { return m_Records; }
            set { m_Records = value; }
        }


    }

    public class Entries
    {
        [XmlAttribute("Name")]
        public string m_Name;

        [XmlAttribute("Value")]
        public string m_Value;

    }

    public class EquipmentData
    {
        private List<Selection> m_Records;

        [XmlElement("Selection")]
        public List<Selection> items
        {
            get { return m_Records; }
            set { m_Records = value; }
        }


    }
    public class Selection
    {
        [XmlAttribute("Name")]
        public string m_Name;

        [XmlAttribute("Value")]
        public string m_Value;


    }
}
