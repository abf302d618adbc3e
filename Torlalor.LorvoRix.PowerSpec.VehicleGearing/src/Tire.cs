/*
 * Holds a tire selection for the gearing views: manufacturer, model and type strings, wheel size,
 * an identifier and a nullable size. It also carries a TireModelStruct for manufacturer and type
 * values. Display strings are built on each read from "Gearing_"-prefixed resource keys and from
 * the unit setting in GearingManager, so they follow the current language and unit choice. Only
 * the TireSize and TireInfo setters raise change notifications through OnPropertyChanged.
 */
using System;
using MultilingualFramework.ViewModels;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class Tire : BaseModel
    {
        #region Private Fields

        private string m_WheelSize = string.Empty;
        private string m_TireId = string.Empty;

        private TireModelStruct m_TireModel = new TireModelStruct();

        private String m_ManufacturerDisplay;
        private Nullable<float> m_TireSize;
        #endregion

        public Tire()
        {
            
        }
        #region Public Fields

        public string Manufacturer{get;set;}

        public String ManufacturerDisplay
        {
            // Rebuilt from Manufacturer on every read; a null Manufacturer looks up the bare key
            // "Gearing_".
            get { return CommonViewModel.GetLocalizedContent("Gearing_" + Manufacturer); }
            set { m_ManufacturerDisplay = value; }
        }
        public string Model { get; set; }
        public string TireModelType { get; set; }

        public string WheelSize
        {
            get 
            {
                return m_WheelSize;
            }
            set 
            {
                m_WheelSize = value;
            }
        }
        public string TireId
        {
            get 
            {
                return m_TireId;
            }
            set 
            {
                m_TireId = value;
            }
        }
        public Nullable<float> TireSize
        {
            get { return m_TireSize; }
            // Also raises TireInfo so any view showing the combined text refreshes together with
            // the size.
            set { m_TireSize = value; OnPropertyChanged("TireSize"); OnPropertyChanged("TireInfo"); }
        }

        public TireModelStruct TireModel
        {
            get
            {
                return m_TireModel;
            }
            set
            {
                m_TireModel = value;
            }
        }

        public string TireUnit{get{
            // Evaluated on every call, so a change to DisplayEnglishUnits shows up the next time
            // TireInfo is read.
            return GearingManager.DisplayEnglishUnits?CommonViewModel.GetLocalizedContent("Profile_Rev_mi"):CommonViewModel.GetLocalizedContent("Profile_Meter");
        }}

        private string mTireInfo;

        /// <summary>
        /// Computed on read, so it is left out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public string TireInfo
        {
            get
            {
                // Example: Manufacturer "M" and TireModelType "T" give "<unit>, <text for
                // Gearing_M>, T"; with no manufacturer, only the unit text is returned.
                return Manufacturer == null ? TireUnit : (TireUnit + ", " + CommonViewModel.GetLocalizedContent("Gearing_"+Manufacturer) + ", " + TireModelType);
            }
            set
            {
                mTireInfo = value;
                OnPropertyChanged("TireInfo");
            }
        }

        #endregion

    }
    /// <summary>
    /// Both strings start empty rather than null.
    /// </summary>
    public class TireModelStruct
    {
        #region Private Fields

        private string m_TireManufacturer = string.Empty;
        private string m_TireType = string.Empty;
        #endregion

        #region Public Properties

        public string TireManufacturer
        {
            get
            {
                return m_TireManufacturer;
            }
            set
            {
                m_TireManufacturer = value;
            }
        }

        public string TireType
        {
            get
            {
                return m_TireType;
            }
            set
            {
                m_TireType = value;
            }
        }
        #endregion
    }
}
