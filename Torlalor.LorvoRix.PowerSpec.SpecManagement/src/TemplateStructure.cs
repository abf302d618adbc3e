using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Resources;
using System.Globalization;
using System.Reflection;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.UnitConversionManager;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    // Class to hold information about individual Metadata to put in the spec file....
    public class TemplateStructure
    {
        SystemName                          m_SystemNameId;     // Holds a unique int key that identifies a particular metadata. (for 2013 spec only)
        SystemName                          m_EcmSystemName;    // The systen name provided by the ecm object used to look this parameter up.
        short                               m_Length;
        double                              m_Minimum;
        double                              m_Maximum;
        SelectionFormat[]                   m_Selections;
        Unit                                m_UnitId;
        short                               m_Precision;
        UiTypes                             m_UiType;
        SystemName                          m_FeatureId;        // For display and validation purposes.  Same as Emcsystem where a field does not allow markteting to specify a select value.
        SystemName                          m_CategoryId;       // For display purposes only.  Contains Feature Id if supported.
        string                              m_Dependency;       // A query grabbed from the DB to determine min and max values
        int                                 m_MinSymbol;
        int                                 m_MaxSymbol;
        int                                 m_DependencyId;
        
        string m_EnglishValue = String.Empty;
        string m_ConfirmPasswordValue = String.Empty;
        /// <summary>
        /// Starts at -2 rather than zero, so a value that was never set can be told apart from a
        /// real zero setting.
        /// </summary>
        double m_Value = -2;

        bool m_Show;                                            // Display field (on edit template screen)

        /// <summary>
        /// Builds a setting from ECM metadata. The precision arrives as a byte and is widened to
        /// short. The setting is marked as not being a 2013 spec entry, so DisplayText looks it up
        /// by system name.
        /// </summary>
        public TemplateStructure(SystemName sysName, SystemName sysID, short length, double min, double max, SelectionFormat[] selections, Unit unitId, byte precision)
        {
            m_EcmSystemName = sysName;
            m_SystemNameId = sysID;
            m_Length = length;
            m_Minimum = min;
            m_Maximum = max;
            m_Selections = selections;
            m_UnitId = unitId;
            m_Precision = precision;
            m_IsFor2013Spec = false;
        }
        
        private bool m_IsFor2013Spec;
        private string m_DisplayText;
        private string m_UnitText;
        private int m_TokenNumber;
        private bool m_Read_Only;
        bool m_AllowTransfer;
        bool m_IsTransferrable;

        private ResourceManager m_SystemNameManager = null;

        // Accessor to the Xml attribute that contains the systemname sysid

        [XmlAttribute("SystemID")]
        public int SystemNameId
        {
            // SystemName is written to XML as a plain integer. On read the value must fit in
            // Int16, otherwise Convert throws OverflowException.
            get { return Convert.ToInt32(m_SystemNameId); }
            set { m_SystemNameId = (SystemName) Convert.ToInt16(value); }
        }

        [XmlIgnore]
        public string EnglishValue
        {
            get { return m_EnglishValue; }
            set { m_EnglishValue = value; }
        }

        [XmlIgnore]
        public string ConfirmPasswordValue
        {
            get { return m_ConfirmPasswordValue; }
            set { m_ConfirmPasswordValue = value; }
        }

        // Accessors to Xml attributes...
        [XmlAttribute("SystemName")]
        public SystemName  EcmSystemName
        {
            get { return m_EcmSystemName; }
            set { m_EcmSystemName = value; }
        }

        [XmlIgnore]
        public Int16 Length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }

        [XmlIgnore]
        public double Minimum
        {
            // m_Minimum is held in English units. In metric display it is converted first and then
            // rounded to the setting's precision, so the bound shown matches the displayed value's
            // decimals.
            get { if (SpecManager.Instance.DisplayEnglishUnits)
                    return Math.Round(m_Minimum, m_Precision);
                else
                    return Math.Round(UnitConversionManager.Instance.ConvertFromEnglishToMetric(m_UnitId, m_Minimum).Value, m_Precision);
            }
            set { m_Minimum = value; }
        }

        [XmlIgnore]
        public double Maximum
        {
            // This follows the same rule as Minimum: the English-unit bound is converted only for
            // metric display and is always rounded to m_Precision.
            get { if (SpecManager.Instance.DisplayEnglishUnits)
                    return Math.Round(m_Maximum, m_Precision);
                else
                    return Math.Round(UnitConversionManager.Instance.ConvertFromEnglishToMetric(m_UnitId, m_Maximum).Value, m_Precision);
            }
            set { m_Maximum = value; }
        }

        [XmlIgnore]
        public SelectionFormat[] Selections
        {
            get { return m_Selections; }
            set { m_Selections = value; }
        }

        [XmlIgnore]
        public Unit UnitId
        {
            get { return m_UnitId; }
            set { m_UnitId = value; }
        }

        [XmlIgnore]
        public Int16 Precision
        {
            get { return m_Precision; }
            set { m_Precision = value; }
        }
        /// <summary>
        /// The DisplayValue is a rounded value. Primarily used for display
        /// </summary>
        [XmlIgnore]
        public double DisplayValue
        {
            // Rounding is for display only. For example, with precision 1, 12.46 shows as 12.5
            // while Value still keeps 12.46.
            get { return Math.Round(m_Value,m_Precision); }
            set { m_Value = value; }
        }

        /// <summary>
        /// Accessor to the Xml attribute keeps the full value
        /// </summary>
        [XmlAttribute("Value")]
        public double Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        /// Minutes value
        /// </summary>
        public double MinuteValue
        {
            get
            {
                // A setting stored in seconds is shown in minutes, so 90 stored gives 1.5. Any
                // other unit passes through unchanged.
                if (UnitId == Unit.seconds)
                    return m_Value / 60;
                else
                    return m_Value;
            }
            set
            {
                // The setter only writes for second-based settings. For any other unit the
                // assignment is silently ignored.
                if (UnitId == Unit.seconds)
                    m_Value = value * 60;
            }
        }

        [XmlIgnore]
        public UiTypes UiType
        {
            get { return m_UiType; }
            set { m_UiType = value; }
        }

        [XmlIgnore]
        public SystemName FeatureId
        {
            get { return m_FeatureId; }
            set { m_FeatureId = value; }
        }

        public bool AllowTransfer
        {
            get { return m_AllowTransfer; }
            set { m_AllowTransfer = value; }
        }

        public bool IsTransferrable
        {
            get { return m_IsTransferrable; }
            set { m_IsTransferrable = value; }
        }

        [XmlIgnore]
        public SystemName CategoryId
        {
            get { return m_CategoryId; }
            set { m_CategoryId = value; }
        }

        [XmlIgnore]
        public string Dependency
        {
            get { return m_Dependency; }
            set { m_Dependency = value; }
        }

        [XmlIgnore]
        public int MinSymbol
        {
            get { return m_MinSymbol; }
            set { m_MinSymbol = value; }
        }

        [XmlIgnore]
        public int MaxSymbol
        {
            get { return m_MaxSymbol; }
            set { m_MaxSymbol = value; }
        }

        [XmlIgnore]
        public int DependencyId
        {
            get { return m_DependencyId; }
            set { m_DependencyId = value; }
        }

        // Used to determine if a setting shows up on the
        // available settings dialog.....
        [XmlIgnore]
        public bool Show
        {
            get { return m_Show; }
            set { m_Show = value; }
        }

        [XmlIgnore]
        public bool IsFor2013Spec
        {
            get { return m_IsFor2013Spec;}
            set { m_IsFor2013Spec = value;}
            
        }

        [XmlIgnore]
        public string DisplayText
        {
            get
            {
                // Every 2013 spec entry shares one fixed label. Other settings use their ECM
                // system name as the resource key.
                if (m_IsFor2013Spec)
                    return SpecManager.ResourceFile.GetString("RPM_Breakpoint");
                else
                    return
                      ResourceFileManager.GetString(SystemNameResourceFile,
                                                    Enum.GetName(typeof (SystemName), m_EcmSystemName));
            }
            private set
            {
                m_DisplayText = value;
            }
        }
        // The spec management screen and the Laden View screen require
        // the units to be displayed in English or Metric.  This
        // value accessor manages the conversions between English
        // and Metric.  The underlying Value keeps the units
        // in their native Unit.
        [XmlIgnore]
        public string UnitText
        {
            get
            {
                // The unit label comes from the converter's result for the current display mode.
                // Only its label is used here, and m_Value itself stays unchanged.
                if (SpecManager.Instance.DisplayEnglishUnits)
                    return UnitConversionManager.Instance.ConvertFromMetricToEnglish(m_UnitId, m_Value).UnitLabel;
                else
                    return UnitConversionManager.Instance.ConvertFromEnglishToMetric(m_UnitId, m_Value).UnitLabel;
            }
            set
            {
                m_UnitText = value;
            }
        }

        // For mapping meta-data field to template token
        [XmlIgnore]
        public int TokenNumber
        {
            get { return m_TokenNumber; }
            set { m_TokenNumber = value; }
        }

        [XmlIgnore]
        public bool ReadOnly
        {
            get { return m_Read_Only; }
            set { m_Read_Only = value; }
        } 

        [XmlIgnore]
        public  ResourceManager SystemNameResourceFile
        {
            get
            {
                // The resource manager is created once per instance, on first use.
                if (m_SystemNameManager == null)
                {
                    m_SystemNameManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.Resources.SystemNames", Assembly.GetExecutingAssembly());
                }
                return m_SystemNameManager;
            }
        }

        private ResourceManager m_UnitNameManager = null;
        [XmlIgnore]
        public ResourceManager UnitNameResourceFile
        {
            get
            {
                if (m_UnitNameManager == null)
                {
                    m_UnitNameManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.SpecManagement.Resources.UnitNames", Assembly.GetExecutingAssembly());
                }
                return m_UnitNameManager;
            }
        }

        /// <summary>
        /// This is the parameterless constructor used by XML deserialization. Settings default to
        /// transferable.
        /// </summary>
        public TemplateStructure()
        {
            AllowTransfer = true;
        }
        
        // Convert an index to a string using the
        // selection format for "trim" types...
        /// <summary>
        /// convert a selected index value into its appropriate string
        /// </summary>
        /// <param name="record"></param>
        /// <param name="getNewValue"></param>
        /// <returns></returns>
        /// In [OFFICIAL] Spec Management screen, display Unknown for broken settings Allowed Selection values
        ///         
        public static string GetTrimSelectionText(TrimStructure record, bool getNewValue)
        {
            Int32 Value;
            
            //Exception has been occurring while double click the spec file to open 
            //some values comes in negative like "-273" need to add validations.
            try
            {
              // NewValue or OldValue is picked by getNewValue. A value outside the Int32 range
              // becomes "Unknown" instead of throwing.
              if (getNewValue)
              {
                  Value = Convert.ToInt32(record.NewValue);
              }
              else
              {
                  Value = Convert.ToInt32(record.OldValue);
              }
            }
            catch (OverflowException)
            {
                return "Unknown";
            }
            
            // The first selection whose Value matches wins. If nothing matches, the raw integer is
            // returned as invariant-culture text. For example, -273 with no matching entry gives
            // "-273".
            for (int i = 0; i < record.Selection.Length; i ++)
            {
                if (record.Selection[i].Value == Value)
                {
                    return record.Selection[i].SelectionTextId;
                }
            }
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
