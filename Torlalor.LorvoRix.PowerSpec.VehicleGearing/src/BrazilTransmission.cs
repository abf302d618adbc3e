/*
 * Holds one transmission choice: manufacturer, model, low-gear ratio, torque, gear count,
 * gear-down and top-gear ratios and a list of per-gear ratios, plus a
 * BrazilTransmissionModelStruct manufacturer and filter pair. Setters for the nullable values
 * raise change notifications through BaseModel, and TopGearRatio also raises TransmissionInfo.
 * Display strings are computed on read: the manufacturer is localized through the "Gearing_" key
 * prefix, and the ratio list is flattened into one pipe-separated string.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class BrazilTransmission : BaseModel
    {
        private BrazilTransmissionModelStruct m_TransmissionModel = new BrazilTransmissionModelStruct();
        private string m_ManufacturerDisplay;
        private int? m_NumberOfGears;
        private float? m_GearDownRatio;
        private float? m_TopGearRatio;
        /// <summary>
        /// May be null; RatioListDisplay treats null and empty alike.
        /// </summary>
        private List<float> mRatioList;
        private string mTransmissionInfo;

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

        public float LowGearRatio { get; set; }

        public int Torque { get; set; }

        public int? NumberOfGears
        {
            get
            {
                return this.m_NumberOfGears;
            }

            set
            {
                this.m_NumberOfGears = value;
                this.OnPropertyChanged("NumberOfGears");
            }
        }

        public float? GearDownRatio
        {
            get
            {
                return this.m_GearDownRatio;
            }

            set
            {
                this.m_GearDownRatio = value;
                this.OnPropertyChanged("GearDownRatio");
            }
        }

        public float? TopGearRatio
        {
            get
            {
                return this.m_TopGearRatio;
            }

            set
            {
                this.m_TopGearRatio = value;
                this.OnPropertyChanged("TopGearRatio");
                this.OnPropertyChanged("TransmissionInfo");
            }
        }

        public BrazilTransmissionModelStruct TransmissionModel
        {
            get
            {
                return this.m_TransmissionModel;
            }

            set
            {
                this.m_TransmissionModel = value;
            }
        }

        /// <summary>
        /// The setter stores the caller's list itself, so later edits to that list show up here; no
        /// change notification is raised.
        /// </summary>
        public List<float> RatioList
        {
            get
            {
                return this.mRatioList;
            }

            set
            {
                this.mRatioList = value;
            }
        }

        public string RatioListDisplay
        {
            get
            {
                // Appends each ratio followed by "|" and then drops the final separator, e.g.
                // {4.5, 2.1, 1} gives "4.5|2.1|1". float.ToString() uses the current culture, so
                // the decimal mark follows it. A null or empty list yields "".
                if (this.mRatioList != null && this.mRatioList.Count > 0)
                {
                    string str = string.Empty;
                    foreach (float mRatio in this.mRatioList)
                        str = str + mRatio.ToString() + "|";
                    return str.Substring(0, str.Length - 1);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Leaves RatioList null and every nullable value unset.
        /// </summary>
        public BrazilTransmission()
        {
        }

        [XmlIgnore]
        public string TransmissionInfo
        {
            get
            {
                // With Manufacturer "X" and Model "Y" the text is the localized "Gearing_X"
                // followed by ", Y"; a null manufacturer gives "".
                if (this.Manufacturer != null)
                    return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_" + this.Manufacturer) + ", " + this.Model;
                return "";
            }

            set
            {
                this.mTransmissionInfo = value;
                this.OnPropertyChanged("TransmissionInfo");
            }
        }
    }

    /// <summary>
    /// Both strings default to empty rather than null.
    /// </summary>
    public class BrazilTransmissionModelStruct
    {
        private string m_TransmissionManufacturer = string.Empty;
        private string m_TransmissionFilter = string.Empty;

        public string TransmissionManufacturer
        {
            get
            {
                return this.m_TransmissionManufacturer;
            }

            set
            {
                this.m_TransmissionManufacturer = value;
            }
        }

        public string TransmissionFilter
        {
            get
            {
                return this.m_TransmissionFilter;
            }

            set
            {
                this.m_TransmissionFilter = value;
            }
        }
    }
}
