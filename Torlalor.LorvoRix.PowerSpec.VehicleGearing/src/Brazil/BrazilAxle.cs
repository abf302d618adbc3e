/*
 * Models a Brazil-market axle for data binding and XML serialization. It keeps plain manufacturer,
 * model, rating and type strings, and an axle ratio that raises change notifications. Display
 * strings are localized through CommonViewModel with a "Gearing_" plus manufacturer key.
 */
using MultilingualFramework.ViewModels;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing.Brazil
{
    public class BrazilAxle : BrazilBaseModel
    {
       /// <summary>
       /// Left out of XML because the value is rebuilt from other properties on every read.
       /// </summary>
       [XmlIgnore]
        public string AxleInfo
        {
            // The getter ignores the stored field and recomputes from Manufacturer and
            // AxleModelType, giving "" while Manufacturer is null.
            get { return Manufacturer != null ? CommonViewModel.GetLocalizedContent("Gearing_" + Manufacturer) + ", " + AxleModelType : ""; }
            set { mAxleInfo = value; OnPropertyChanged("AxleInfo"); }
        }

        public string Manufacturer { get; set; }
        private string m_ManufacturerDisplay;
        public string ManufacturerDisplay
        {

            // With a null Manufacturer, the concatenation still runs, so the lookup key is just
            // "Gearing_".
            get { return CommonViewModel.GetLocalizedContent("Gearing_" + Manufacturer); }
            set { m_ManufacturerDisplay = value; }
        }
        public string Model { get; set; }
        public string AxleRatings { get; set; }
        public string AxleModelType { get; set; }
        private double? m_AxleRatio = null;

        public double? AxleRatio
        {
            get { return m_AxleRatio; }
            // Raises AxleInfo as well, so bindings on the summary text refresh along with the
            // ratio.
            set { m_AxleRatio = value; OnPropertyChanged("AxleRatio"); OnPropertyChanged("AxleInfo"); }
        }
        /// <summary>
        /// Starts as an instance, not null, so callers can read its empty manufacturer and rating
        /// at once.
        /// </summary>
        private BrazilAxleModelStruct m_AxleModel = new BrazilAxleModelStruct();
        public BrazilAxleModelStruct AxleModel
        {
            get { return m_AxleModel; }
            set { m_AxleModel = value; }
        }

        string mAxleInfo;
    }

    public class BrazilAxleModelStruct
    {
        private string m_AxleManufacturer = string.Empty;
        private string m_AxleRating = string.Empty;

        public string AxleManufacturer
        {
            get { return m_AxleManufacturer; }
            set { m_AxleManufacturer = value; }
        }

        public string AxleRating
        {
            get { return m_AxleRating; }
            set { m_AxleRating = value; }
        }
    }
}
