using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Represents the Brazil Spec Record Database.
    /// </summary>
    [XmlRoot("BrazilGearingSpecDB")]    
    public class BrazilGearingSpecDB
    {        
        /// <summary>
        /// Spec record list.
        /// </summary>
        private ArrayList m_Records = null;

        /// <summary>
        /// CRC code for spec file.
        /// </summary>
        [XmlAttribute("CRC")]
        public string m_CRC = "0";

        /// <summary>
        /// PowerSpec version number.
        /// </summary>
        [XmlAttribute("Version")]
        public string m_Version = Application.ProductVersion;

        /// <summary>
        /// Creates a new instance of the BrazilGearingSpecDB class.
        /// </summary>
        public BrazilGearingSpecDB()
        {
            // The parameterless constructor leaves the list empty, ready for the XML serializer or
            // AddItem.
            m_Records = new ArrayList();
        }

        /// <summary>
        /// Creates a new instance of the BrazilGearingSpecDB class.
        /// </summary>
        /// <param name="records">Spec record list.</param>
        public BrazilGearingSpecDB(BrazilGearingSpec[] records)
        {
            // SetData replaces the list wholesale; a null array throws inside it.
            SetData(records);
        }
        
        /// <summary>
        /// Exposes the gear spec list as an array.
        /// </summary>
        [XmlElement("Spec")]
        public BrazilGearingSpec[] items
        {
            get
            {
                // A fresh array is built on each get, so changes to the returned array do not
                // reach the stored list.
                BrazilGearingSpec[] records = new BrazilGearingSpec[m_Records.Count];
                for (int i = 0; i < records.Length; i++)
                {
                    records[i] = (BrazilGearingSpec)m_Records[i];
                }

                return records;
            }

            set
            {
                // The null check comes first so SetData never sees a null array.
                if (value == null)
                {
                    // Due to an anomoly in the XML serializer a blank record is written out to the
                    // XML file for each empty array element. We need to check for and ignore all
                    // empty array elements here or we will end up with many, many blank spec
                    // records.
                    return;
                }

                // The ArrayList has already been initialized by this point, so we call our helper
                // function to populate the list.
                SetData(value);
            }
        }

        /// <summary>
        /// Adds the passed in spec records to the array list of spec records.
        /// </summary>
        /// <param name="value">An array of SpecRecords to be added.</param>
        private void SetData(BrazilGearingSpec[] value)
        {
            //Create the array list that will be used to hold spec records.
            m_Records = new ArrayList();

            //Convert the array sent into individual items that will be added to 
            //the array list.
            int i = 0;
            // Order is kept, and duplicates or null elements are copied as they are.
            for (i = 0; i < value.Length; i++)
            {
                m_Records.Add(value[i]);
            }
        }

        /// <summary>
        /// Adds specified BrazilGearingSpec to the existing spec record list.
        /// </summary>
        /// <param name="item">BrazilGearingSpec to add.</param>
        public void AddItem(BrazilGearingSpec item)
        {
            // No duplicate or null check is made; the list accepts both.
            m_Records.Add(item);
        }

        /// <summary>
        /// Gets the list of BrazilGearingSpec records.
        /// </summary>
        /// <returns>List of BrazilGearingSpec records.</returns>
        public ArrayList GetRecordList()
        {
            // The live list is returned, not a copy, so callers can change the stored records.
            return m_Records;
        }
    }
}
