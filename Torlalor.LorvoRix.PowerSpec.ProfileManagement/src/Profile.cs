/*
 * Profile holds one profile question: its id, text, selection ids, paired English and metric
 * values with labels, a range, a unit, a sequence, a data type, a dependency and a read-only flag.
 * Both full constructors go through Init, which copies the arguments and, for data types other
 * than Value and Slider, fetches display texts for the selections from ProfileManager. The
 * parameterless constructor and the Xml attributes let XmlSerializer handle Name, ID, Value and
 * TopGearRatio, while every property marked XmlIgnore is skipped. Minimum, Maximum and Unit read
 * the shared ProfileManager.DisplayEnglishUnits flag on every get, so their results follow that
 * setting.
 */
using System;
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
	public class Profile
	{ 
		/// <summary>
		/// Single backing field behind both the int view SystemNameId and the enum view SystemName.
		/// </summary>
		private SystemName	m_SystemNameId;

		private int			m_QuestionId;
		private string		m_QuestionText;
		private string		m_ShortQuestionText;
		private string[]	m_SelectionIds;
		private string[]	m_SelectionsText;
		/// <summary>
		/// English and metric values are stored as given; Init and the value properties never
		/// convert one into the other.
		/// </summary>
		private int			m_EnglishValue;
		private string		m_EnglishLabel;
		private int			m_MetricValue;
		private string		m_MetricLabel;
		private int			m_Minimum;
		private int			m_Maximum;
		private Unit		m_UnitId;
		private int			m_Sequence;
		private DataType	m_DataType;
		private string		m_Dependency;
		private bool		m_ReadOnly;
		private int			m_TopGearRatio;

		public Profile(
			int questionId,
			string questionText,
			string[] selectionIds,
			int englishValue, 
			string englishLabel, 
			int metricValue, 
			string metricLabel, 
			int minimum, 
			int maximum, 
			Unit unitId, 
			int sequence,
			DataType dataType, 
			string dependency, 
			bool readOnly,
			SystemName sysNameId)
		{
			// Init does not touch m_SystemNameId, so the system name is assigned only after it
			// returns.
			Init(questionId, questionText, selectionIds, englishValue, englishLabel, metricValue, metricLabel, minimum, maximum, unitId, sequence, dataType, dependency, readOnly);
			m_SystemNameId = sysNameId;
		}

		public Profile(
			int questionId,
			string questionText,
			string[] selectionIds,
			int englishValue, 
			string englishLabel, 
			int metricValue, 
			string metricLabel, 
			int minimum, 
			int maximum, 
			Unit unitId, 
			int sequence,
			DataType dataType, 
			string dependency, 
			bool readOnly)
		{
			// Without a system name argument, m_SystemNameId keeps the enum's default (zero)
			// value.
			Init(questionId, questionText, selectionIds, englishValue, englishLabel, metricValue, metricLabel, minimum, maximum, unitId, sequence, dataType, dependency, readOnly);
		}

		public void Init(
			int questionId,
			string questionText,
			string[] selectionIds,
			int englishValue, 
			string englishLabel, 
			int metricValue, 
			string metricLabel, 
			int minimum, 
			int maximum, 
			Unit unitId, 
			int sequence,
			DataType dataType, 
			string dependency, 
			bool readOnly)
		{
			m_QuestionId	= questionId;
			m_QuestionText	= questionText;
			m_SelectionIds	= selectionIds;
			m_EnglishValue	= englishValue;
			m_EnglishLabel	= englishLabel;
			// The metric label parameter is stored alongside the metric value.
			m_MetricLabel	= metricLabel;
			m_MetricValue	= metricValue;
			m_Minimum		= minimum;
			m_Maximum		= maximum;
			m_UnitId		= unitId;
			m_Sequence		= sequence;
			m_DataType		= dataType;
			m_Dependency	= dependency;
			m_ReadOnly		= readOnly;
			// For Value and Slider types m_SelectionsText is left untouched, so it stays null on a
			// new object but keeps earlier texts if Init is called again.
			if((m_DataType != DataType.Value) &&
				(m_DataType != DataType.Slider))
			{
				// The stored int question id is cast to the QuestionId enum for the lookup.
				m_SelectionsText = ProfileManager.GetSelectionsText((QuestionId)m_QuestionId, m_SelectionIds);
			}
		}

		/// <summary>
		/// Required by XmlSerializer; all fields stay at their defaults and no selection texts are
		/// looked up.
		/// </summary>
		public Profile()
		{ }

        [XmlIgnore]
		public int SystemNameId
		{
			get { return (int)m_SystemNameId;	}
			// Convert.ToInt16 throws OverflowException for values outside the Int16 range, for
			// example 40000.
			set	{ m_SystemNameId = (SystemName) Convert.ToInt16 (value); }
		}

        [XmlAttribute(AttributeName="Name")]
		public SystemName SystemName
		{
			get { return m_SystemNameId; }
			set { m_SystemNameId = (SystemName) Convert.ToInt16 (value); }
		}
		
        [XmlAttribute(AttributeName="ID")]
		public int QuestionId
		{
			get{ return m_QuestionId; }
			set{ m_QuestionId = value; }
		}

        [XmlIgnore]
		public string QuestionText
		{
			get{ return m_QuestionText; }
			set{ m_QuestionText = value; }
		}

        [XmlIgnore]
		public string ShortQuestionText
		{
			get{ return m_ShortQuestionText; }
			set{ m_ShortQuestionText = value; }
		}

        [XmlIgnore]
		public string[] SelectionIds
		{
			get{ return m_SelectionIds; }
			set{ m_SelectionIds = value; }
		}

        [XmlIgnore]
		public string[] SelectionsText
		{
			get{ return m_SelectionsText; }
			set{ m_SelectionsText = value; }
		}

        [XmlAttribute(AttributeName="Value")]
		public int EnglishValue
		{
			get{ return m_EnglishValue; }
			set{ m_EnglishValue = value; }
		}

        [XmlIgnore]
		public string EnglishLabel
		{
			get{ return m_EnglishLabel; }
			set{ m_EnglishLabel = value; }
		}

        [XmlIgnore]
		public int MetricValue
		{
			get{ return m_MetricValue; }
			set{ m_MetricValue = value; }
		}

        [XmlIgnore]
		public string MetricLabel
		{
			get{ return m_MetricLabel; }
			set{ m_MetricLabel = value; }
		}

        [XmlIgnore]
		public int Minimum
		{
			get
			{
				int returnValue = m_Minimum;
				// m_Minimum is kept in English units; in metric display it is converted and
				// rounded with Math.Round's default to-even rule, so 2.5 becomes 2. The setter
				// stores its value unconverted.
				if(!ProfileManager.DisplayEnglishUnits)
				{
					returnValue = Convert.ToInt32(Math.Round(UnitConversionManager.Instance.ConvertFromEnglishToMetric(m_UnitId, m_Minimum).Value,0));
				}
				return returnValue;
			}
			set{ m_Minimum = value; }
		}

        [XmlIgnore]
		public int Maximum
		{
			get
			{
				int returnValue = m_Maximum;
				// Same conversion as Minimum: the stored English maximum is converted to metric
				// and rounded only when metric display is on.
				if(!ProfileManager.DisplayEnglishUnits)
				{
					returnValue = Convert.ToInt32(Math.Round(UnitConversionManager.Instance.ConvertFromEnglishToMetric(m_UnitId, m_Maximum).Value,0));
				}
				return returnValue;
			}
			set{ m_Maximum = value; }
		}

        [XmlIgnore]
		public string Unit
		{
			get
			{
				ValueUnitStructure valUnit;
				if(ProfileManager.DisplayEnglishUnits)
				{
					// A value of 0 is converted only to obtain the unit label for the current
					// display system; the numeric result is discarded.
					valUnit = UnitConversionManager.Instance.ConvertFromMetricToEnglish(m_UnitId, 0);
				}
				else
				{
					valUnit = UnitConversionManager.Instance.ConvertFromEnglishToMetric(m_UnitId, 0);
				}
				return valUnit.UnitLabel;
			}
		}

        [XmlIgnore]
		public Unit UnitId
		{
			get{ return m_UnitId; }
			set{ m_UnitId = value; }
		}

        [XmlIgnore]
		public int Sequence
		{
			get{ return m_Sequence;	}
			set{ m_Sequence = value; }
		}

        [XmlIgnore]
		public DataType DataType
		{
			get{ return m_DataType; }
			set{ m_DataType = value; }
		}

        [XmlIgnore]
		public string Dependency
		{
			get{ return m_Dependency; }
			set{ m_Dependency = value; }
		}

        [XmlIgnore]
		public bool ReadOnly
		{
			get{ return m_ReadOnly; }
			set{ m_ReadOnly = value; }
		}

		/// <summary>
		/// Having no Xml attribute, this property is serialized by XmlSerializer as a child element
		/// rather than an attribute.
		/// </summary>
		public int TopGearRatio
		{
			get { return m_TopGearRatio; }
			set	{ m_TopGearRatio = value; }
		}
   }
}
