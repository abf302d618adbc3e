/*
 * Maps a registration XML document onto objects: a RegistrationInformation root holds one
 * QCDevice, which holds repeated Device elements carrying PCID and License attributes.
 */
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;


namespace Torlalor.LorvoRix.SyncManger
{
	[XmlRoot(ElementName = "RegistrationInformation", IsNullable = false)]
	public class RegistrationInformation
	{
		[XmlElement ("QCDevice")]
		public  QCDevice m_QCDevice;
		
		public RegistrationInformation()
		{
			m_QCDevice = new QCDevice();
		}
	}
	
	public class QCDevice
	{
		private List<Device> m_DeviceInfo;
		
		public QCDevice()
		{
			
		}
		
		[XmlElement ("Device")]
		public Device[] Records
		{
			get
			{
				// Returns a new array on each call, so editing it leaves the stored devices
				// unchanged.
				return m_DeviceInfo.ToArray();
			}
			set
			{
				// A null array keeps the current list rather than clearing it.
				if(value == null)
					return;
				
				// Copies the array, so later changes to the caller's array don't reach this
				// object.
				m_DeviceInfo = new List<Device> (value);
			}
		}
	}
	
	public class Device
	{
		private string m_PcId;
		private string m_License;
		
		[XmlAttribute ("PCID")]
		public string PCId
		{
			get{ return m_PcId;} 
			set{ m_PcId = value;}
		}
		[XmlAttribute ("License")]
		public string License
		{
			get{ return m_License;} 
			set{  m_License = value;}
		}
		
		public Device()
		{
			
		}
		 
		public Device( string pcId, string license)
		{
			m_PcId = pcId;
			m_License = license;
		}
	}
}
