/*
 * Holds gearing specs in an untyped ArrayList and exposes them to XmlSerializer as repeated Spec
 * elements under a GearingSpecDB root, with CRC and Version attributes. Serializing reads items,
 * which copies the list into a new array. Deserializing writes items, which replaces the list
 * through SetData after the default constructor and field initializers have run.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Loaded gearing Spec database
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("GearingSpecDB")]
    public class GearingSpecDB
    {
        /// <summary>
        /// Database CRC
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CRC")]
        public string m_CRC = "0";

        /// <summary>
        /// Database vresion number
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Version")]
        public string m_Version = System.Windows.Forms.Application.ProductVersion;

        /// <summary>
        /// Untyped list, so every element must be a GearingSpec or the items getter throws
        /// InvalidCastException when it casts.
        /// </summary>
        private ArrayList m_Records;

        /// <summary>
        /// Default constructor
        /// </summary>
        public GearingSpecDB()
        {
            m_Records = new ArrayList();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="records"></param>
        public GearingSpecDB(GearingSpec[] records)
        {
            // A null array throws at value.Length inside SetData.
            SetData(records);
        }

        [System.Xml.Serialization.XmlElementAttribute("Spec")]
        public GearingSpec[] items
        {
            get
            {
                // A new array is built on each read, so changing the returned array does not
                // change the stored records.
                GearingSpec[] spArray = new GearingSpec[m_Records.Count];

                for (int i = 0; i < spArray.Length; i++)
                {
                    spArray[i] = (GearingSpec)this.m_Records[i];
                }
                return spArray;
            }
            set
            {
                // Null leaves the current records in place instead of clearing them.
                if (value == null)
                {
                    return;
                }
                this.SetData(value);
            }
        }

        private void SetData(GearingSpec[] value)
        {
            // Replaces rather than appends, so any records added earlier are dropped.
            this.m_Records = new ArrayList();
            for (int i = 0; i < value.Length; i++)
            {
                this.m_Records.Add(value[i]);
            }
            GearingSpec[] spArray = new GearingSpec[this.m_Records.Count];

            for (int i = 0; i < m_Records.Count; i++)
            {
                spArray[i] = (GearingSpec)this.m_Records[i];
            }
        }

        /// <summary>
        /// Add item
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(GearingSpec item)
        {
            m_Records.Add(item);
        }


        /// <summary>
        /// Get record list
        /// </summary>
        /// <returns></returns>
        public ArrayList GetRecordList()
        {
            // Returns the live list, so adding or removing through it changes what items returns
            // next.
            return m_Records;
        }
    }
}
