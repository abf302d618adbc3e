using System;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;


namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Gearing by US Application Master and Test Defined Horsepower.
    /// </summary>
	[XmlRoot("GearingSpecDB")]
    public class USGearingSpecDB
    {
        /// <summary>
        /// Records are held untyped, so anything added through GetRecordList is not checked to be a
        /// USGearingSpec until the items getter casts it.
        /// </summary>
        private ArrayList m_Records;

		#region Properties


        /// <summary>
        /// Protect against AMSEQ and "Special Mods".
        /// </summary>
		[XmlAttribute("CRC")]
		public string m_CRC = "0";

        /// <summary>
        /// Allow for multiple versions of DB.
        /// </summary>
		[XmlAttribute("Version")]
		public string m_Version = Application.ProductVersion;

		#endregion


        /// <summary>
        /// Parameterless ctor.
        /// </summary>
        public USGearingSpecDB()
        {
            // Starts with an empty list, so items returns an empty array and not null.
            m_Records = new ArrayList();
        }

        /// <summary>
        /// Ctor built on records.
        /// </summary>
        /// <param name="records">Gearing by US Application Master and Test Defined Horsepower records.</param>
        public USGearingSpecDB(USGearingSpec[] records)
        {
            SetData(records);

        }

        /// <summary>
        /// Gearing by US Application Master and Test Defined Horsepower records.
        /// </summary>
        [XmlElement("Spec")]
        public USGearingSpec[] items
        {
            // Builds a new typed array on each call, so changes to the returned array do not reach
            // the stored list.
            get
            {
                USGearingSpec[] temp = new USGearingSpec[m_Records.Count];
                for (int i = 0; i < temp.Length; i++)
                {
                    // Throws InvalidCastException if the list holds anything that is not a
                    // USGearingSpec.
                    temp[i] = (USGearingSpec)m_Records[i];
                }

                return temp;
            }
            set
            {
                // A null assignment is ignored and the current records are kept.
                if (value == null)
                    return;
                SetData(value);
            }
        }

        /// <summary>
        /// This is used so the class will serialize and deserialize properly.
        /// </summary>
        /// <param name="value">Gearing by US Application Master and Test Defined Horsepower records.</param>
        private void SetData(USGearingSpec[] value)
        {
            // Replaces the whole list, so any earlier records are dropped and not merged.
            m_Records = new ArrayList();

            // Throws on a null array, which the items setter guards against and the array
            // constructor does not.
            for (int i = 0; i < value.Length; i++)
            {
                m_Records.Add(value[i]);
            }
        }

        /// <summary>
        /// Add an item.
        /// </summary>
        /// <param name="item">Gearing by US Application Master and Test Defined Horsepower record.</param>
        public void AddItem(USGearingSpec item)
        {
            m_Records.Add(item);
        }

        #region Builders

        /// <summary>
        /// Return a list of records.
        /// </summary>
        /// <returns>Gearing by US Application Master and Test Defined Horsepower records.</returns>
        public ArrayList GetRecordList()
        {
            // Returns the live list, so changes made by the caller change this database's records.
            return m_Records;
        }
        #endregion

    }
}
