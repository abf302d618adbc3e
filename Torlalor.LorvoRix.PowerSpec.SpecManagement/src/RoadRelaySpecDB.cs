/*
 * Wraps a list of RoadRelaySpec records for XML serialization as repeated Spec elements with CRC
 * and Version attributes, and lets code add and read records directly.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
	/// <summary>
	/// XML-serializable collection of road relay specifications.
	/// </summary>
	[XmlRoot("RoadRelaySpecDB")]
	public class RoadRelaySpecDB
	{	
		private ArrayList m_Records;

		[XmlElement("Spec")]
        public RoadRelaySpec[] items
		{
			// Each read copies the records into a new array, so changing that array leaves the
			// stored list unchanged.
			get
			{
				RoadRelaySpec[] ar = new RoadRelaySpec[m_Records.Count];
				for(int i=0; i<ar.Length; i++)
				{
					ar[i] = (RoadRelaySpec)m_Records[i];
				}
				return ar;
			}
			set
			{
				// A null assignment is ignored and keeps the current records; any other array
				// replaces them.
				if(value==null) return;
				SetData(value);
			}
		}
        [XmlAttribute("CRC")]
        public string m_CRC = "0";

        [XmlAttribute("Version")]
        public string m_Version = Application.ProductVersion;
        
		/// <summary>
		/// Constructor.
		/// </summary>
		public RoadRelaySpecDB()
		{
			m_Records = new ArrayList();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
        public RoadRelaySpecDB(RoadRelaySpec[] records)
		{
			SetData(records);
		}

        private void SetData(RoadRelaySpec[] specs)
		{
			m_Records = new ArrayList();
			for(int i=0; i<specs.Length; i++)
			{
				m_Records.Add(specs[i]);
			}

			RoadRelaySpec[] ar = new RoadRelaySpec[m_Records.Count];

			for(int i=0; i<m_Records.Count; i++)
			{
				ar[i] = (RoadRelaySpec)m_Records[i];
			}

		}

        public void AddItem(RoadRelaySpec item)
		{
			m_Records.Add(item);
		}

		public ArrayList GetRecordList()
		{
			// Returns the live list, so a caller's additions or removals change this object's
			// records.
			return m_Records;
		}
	}
}
