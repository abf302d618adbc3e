/*
 * Holds a list of 4.x FeatureSpec records for XmlSerializer, with CRC and Version attributes on
 * the FeatureSpecDB root and one Spec element per record. Records live in an untyped ArrayList.
 * Reading items copies them into a fresh array each time, and writing a non-null array replaces
 * them.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec
{
    /// <summary>
    /// FeatureSpecDB
    /// used in the deserialization in upgrade manager, needed to be in this namespace for the structure check
    /// </summary>
    [XmlRoot("FeatureSpecDB")]
    public class FeatureSpecDB
    {
        [XmlAttribute("CRC")]
        public string m_CRC = "0";

        [XmlAttribute("Version")]
        public string m_Version = System.Windows.Forms.Application.ProductVersion;
        private ArrayList m_Records;

        /// <summary>
        /// XmlSerializer calls this constructor, so the list exists before items is assigned or
        /// AddItem is called.
        /// </summary>
        public FeatureSpecDB()
        {
            m_Records = new ArrayList();
        }

        public FeatureSpecDB(FeatureSpec[] records)
        {
            SetData(records);
        }

        [XmlElement("Spec")]
        public FeatureSpec[] items
        {
            get
            {
                FeatureSpec[] _Records = new FeatureSpec[m_Records.Count];
                for (int i = 0; i < _Records.Length; i++)
                {
                    _Records[i] = (FeatureSpec)m_Records[i];
                }
                return _Records;
            }
            set
            {
                // Assigning null keeps the current records instead of clearing them.
                if (value == null) return;
                SetData(value);
            }
        }

        private void SetData(FeatureSpec[] value)
        {
            m_Records = new ArrayList();
            for (int i = 0; i < value.Length; i++)
            {
                m_Records.Add(value[i]);
            }
            FeatureSpec[] _Entries = new FeatureSpec[m_Records.Count];
            for (int i = 0; i < m_Records.Count; i++)
            {
                _Entries[i] = (FeatureSpec)m_Records[i];
            }
        }

        public void AddItem(FeatureSpec item)
        {
            m_Records.Add(item);
        }

        /// <summary>
        /// Returns the live list, so changes made through it appear the next time items is read.
        /// </summary>
        public ArrayList GetRecordList()
        {
            return m_Records;
        }
    }
}
