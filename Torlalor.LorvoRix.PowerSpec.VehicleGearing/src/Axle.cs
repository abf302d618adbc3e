/*
 * Holds one axle choice for the gearing screens: manufacturer, model, rating text, model type and
 * a nullable ratio, plus an AxleModelStruct pair of manufacturer and rating strings. Display text
 * is built on each read by prefixing the manufacturer with "Gearing_" and looking that key up in
 * the localization layer, so it follows the current language rather than any stored value.
 * Changing AxleRatio raises change notifications through BaseModel for both AxleRatio and
 * AxleInfo, so bound views refresh the summary as well.
 */
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class Axle : BaseModel
    {
        private AxleModelStruct m_AxleModel = new AxleModelStruct();
        private string m_ManufacturerDisplay;
        private double? m_AxleRatio;
        private string mAxleInfo;

        public string Manufacturer { get; set; }

        public string ManufacturerDisplay
        {
            get
            {
                // Recomputed on every read from Manufacturer; a null Manufacturer yields the key
                // "Gearing_".
                return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_" + this.Manufacturer);
            }

            set
            {
                this.m_ManufacturerDisplay = value;
            }
        }

        public string Model { get; set; }

        public string AxleRatings { get; set; }

        public string AxleModelType { get; set; }

        public double? AxleRatio
        {
            get
            {
                return this.m_AxleRatio;
            }

            set
            {
                this.m_AxleRatio = value;
                this.OnPropertyChanged("AxleRatio");
                this.OnPropertyChanged("AxleInfo");
            }
        }

        public AxleModelStruct AxleModel
        {
            get
            {
                return this.m_AxleModel;
            }

            set
            {
                this.m_AxleModel = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this derived text out of serialized output.
        /// </summary>
        [XmlIgnore]
        public string AxleInfo
        {
            get
            {
                // A null manufacturer gives an empty summary; with Manufacturer "X" and
                // AxleModelType "Y" the result is the localized "Gearing_X" text followed by ",
                // Y".
                if (this.Manufacturer != null)
                    return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_" + this.Manufacturer) + ", " + this.AxleModelType;
                return "";
            }

            set
            {
                this.mAxleInfo = value;
                this.OnPropertyChanged("AxleInfo");
            }
        }
    }

    /// <summary>
    /// Both strings start empty, so readers see "" rather than null unless a caller assigns null.
    /// </summary>
    public class AxleModelStruct
    {
        private string m_AxleManufacturer = string.Empty;
        private string m_AxleRating = string.Empty;

        public string AxleManufacturer
        {
            get
            {
                return this.m_AxleManufacturer;
            }

            set
            {
                this.m_AxleManufacturer = value;
            }
        }

        public string AxleRating
        {
            get
            {
                return this.m_AxleRating;
            }

            set
            {
                this.m_AxleRating = value;
            }
        }
    }
}
