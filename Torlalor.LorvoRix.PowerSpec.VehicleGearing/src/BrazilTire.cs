/*
 * Holds one tire choice: manufacturer, model, type, wheel size, id and a nullable size, plus a
 * BrazilTireModelStruct pair of manufacturer and type strings. Localized names come from prefixing
 * the manufacturer with "Gearing_". The unit label switches on GearingManager.DisplayEnglishUnits,
 * so both follow the current settings at read time. Setting TireSize raises notifications for
 * TireSize and TireInfo through BaseModel.
 */
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class BrazilTire : BaseModel
    {
        private string m_ManufacturerDisplay;
        /// <summary>
        /// Wheel size and id start as empty strings, so unset values read as "" rather than null.
        /// </summary>
        private string m_WheelSize = string.Empty;
        private string m_TireId = string.Empty;
        private float? m_TireSize;
        private BrazilTireModelStruct m_TireModel = new BrazilTireModelStruct();
        private string mTireInfo;

        public string Manufacturer { get; set; }

        public string ManufacturerDisplay
        {
            get
            {
                return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_" + this.Manufacturer);
            }

            set
            {
                this.m_ManufacturerDisplay = value;
            }
        }

        public string Model { get; set; }

        public string TireModelType { get; set; }

        public string WheelSize
        {
            get
            {
                return this.m_WheelSize;
            }

            set
            {
                this.m_WheelSize = value;
            }
        }

        public string TireId
        {
            get
            {
                return this.m_TireId;
            }

            set
            {
                this.m_TireId = value;
            }
        }

        /// <summary>
        /// Evaluated on each access, so changing GearingManager.DisplayEnglishUnits changes the
        /// label without touching the tire: English units give the "Profile_Rev_mi" text, and any
        /// other setting gives "Profile_Meter".
        /// </summary>
        public string TireUnit
        {
            get
            {
                if (GearingManager.DisplayEnglishUnits)
                    return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Rev_mi");
                return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Meter");
            }
        }

        public float? TireSize
        {
            get
            {
                return this.m_TireSize;
            }

            set
            {
                this.m_TireSize = value;
                this.OnPropertyChanged("TireSize");
                this.OnPropertyChanged("TireInfo");
            }
        }

        public BrazilTireModelStruct TireModel
        {
            get
            {
                return this.m_TireModel;
            }

            set
            {
                this.m_TireModel = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this derived text out of XML in both directions.
        /// </summary>
        [XmlIgnore]
        public string TireInfo
        {
            get
            {
                // With Manufacturer "X" and TireModelType "Y" the result is the unit label, ", ",
                // the localized "Gearing_X" text, then ", Y"; a null manufacturer leaves just the
                // unit label.
                if (this.Manufacturer != null)
                    return this.TireUnit + ", " + MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_" + this.Manufacturer) + ", " + this.TireModelType;
                return this.TireUnit;
            }

            set
            {
                this.mTireInfo = value;
                this.OnPropertyChanged("TireInfo");
            }
        }
    }

    /// <summary>
    /// Both strings default to empty rather than null.
    /// </summary>
    public class BrazilTireModelStruct
    {
        private string m_TireManufacturer = string.Empty;
        private string m_TireType = string.Empty;

        public string TireManufacturer
        {
            get
            {
                return this.m_TireManufacturer;
            }

            set
            {
                this.m_TireManufacturer = value;
            }
        }

        public string TireType
        {
            get
            {
                return this.m_TireType;
            }

            set
            {
                this.m_TireType = value;
            }
        }
    }
}
