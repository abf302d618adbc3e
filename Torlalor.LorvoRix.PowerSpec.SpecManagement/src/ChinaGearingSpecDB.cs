/*
 * Holds ChinaGearingSpec records in an XML-serializable container: XmlSerializer reads and writes
 * them as repeated Spec elements through the items property, with CRC and Version stored as root
 * attributes. Records live in one ArrayList that AddItem appends to and GetRecordList exposes
 * directly.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Forms;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    [XmlRoot("ChinaGearingSpecDB")]
    public class ChinaGearingSpecDB
    {
        [XmlAttribute("CRC")]
        public string m_CRC = "0";
        [XmlAttribute("Version")]
        public string m_Version = Application.ProductVersion;
        private ArrayList m_Records;

        public ChinaGearingSpecDB()
        {
            this.m_Records = new ArrayList();
        }

        public ChinaGearingSpecDB(ChinaGearingSpec[] records)
        {
            this.SetData(records);
        }

        [XmlElement("Spec")]
        public ChinaGearingSpec[] items
        {
            // Copies into a new array on each read, so changing the returned array does not change
            // the stored records.
            get
            {
                ChinaGearingSpec[] oData = new ChinaGearingSpec[m_Records.Count];
                for (int index = 0; index < oData.Length; index++)
                {
                    oData[index] = (ChinaGearingSpec)this.m_Records[index];
                }
                return oData;
            }
            set
            {
                // A null assignment is ignored and keeps the current records.
                if (value == null) return;
                this.SetData(value);
            }
        }

        private void SetData(ChinaGearingSpec[] value)
        {
            this.m_Records = new ArrayList();
            for (int index = 0; index < value.Length; index++)
            {
                this.m_Records.Add(value[index]);
            }

            ChinaGearingSpec[] oData = new ChinaGearingSpec[m_Records.Count];
            for (int index = 0; index < m_Records.Count; index++)
            {
                oData[index] = (ChinaGearingSpec) this.m_Records[index];
            }
        }

        public void AddItem(ChinaGearingSpec item)
        {
            this.m_Records.Add(item);
        }

        /// <summary>
        /// Returns the live list itself, so edits through it show up in items and in later
        /// serialization.
        /// </summary>
        public ArrayList GetRecordList()
        {
            return m_Records;
        }
    }// public class ChinaGearingSpecDB
}
