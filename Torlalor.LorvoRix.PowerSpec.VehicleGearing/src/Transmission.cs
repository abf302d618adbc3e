/*
 * Holds a transmission selection for the gearing views: manufacturer and model, low, top and
 * gear-down ratios, torque, gear count and the list of individual ratios. It also carries a
 * TransmissionModelStruct for manufacturer and filter values. Display strings are composed on read
 * from "Gearing_" resource keys, so they track the current language. NumberOfGears, GearDownRatio,
 * TopGearRatio and TransmissionInfo raise change notifications through OnPropertyChanged; the
 * other setters do not.
 */
using System;
using System.Collections.Generic;
using MultilingualFramework.ViewModels;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class Transmission : BaseModel
    {
        public Transmission()
        {
            
        }
        #region Data Field

        private TransmissionModelStruct m_TransmissionModel = new TransmissionModelStruct();

        private String m_ManufacturerDisplay;
        private Nullable<Int32> m_NumberOfGears;

        private Nullable<Single> m_GearDownRatio;

        private Nullable<Single> m_TopGearRatio;

        private List<Single> mRatioList;

        #endregion

        #region Public Properties

        public string Manufacturer{get;set;}
        
        public String ManufacturerDisplay
        {
            get { return CommonViewModel.GetLocalizedContent("Gearing_" + Manufacturer); }
            set { m_ManufacturerDisplay = value; }
        }
        public string Model { get; set; }

        public float LowGearRatio{get;set;}

        public int Torque { get; set; }

        public Nullable<Int32> NumberOfGears 
        {
            get { return m_NumberOfGears; }
            set { m_NumberOfGears = value; OnPropertyChanged("NumberOfGears"); }
        }

        public Nullable<Single> GearDownRatio 
        {
            get { return m_GearDownRatio; }
            set { m_GearDownRatio = value; OnPropertyChanged("GearDownRatio"); }
        }

        public Nullable<Single> TopGearRatio
        {
            get { return m_TopGearRatio; }
            // Also raises TransmissionInfo so bound views refresh the combined text, although that
            // text is built from Manufacturer and Model only.
            set { m_TopGearRatio = value; OnPropertyChanged("TopGearRatio");OnPropertyChanged("TransmissionInfo"); }
        }

        public List<Single> RatioList
        {
            // The list is shared by reference; editing it raises no notification, and
            // RatioListDisplay shows the edits on its next read.
            get { return mRatioList; }
            set { mRatioList = value; }
        }

        public string RatioListDisplay
        {
            get
            {
                // Joins the ratios with "|" and then cuts the trailing separator, so {3.5, 2.1, 1}
                // gives "3.5|2.1|1". Each ToString uses the current culture, so the decimal mark
                // may be a comma. A null or empty list gives an empty string, which also keeps
                // Substring from receiving a negative length.
                if (mRatioList != null && mRatioList.Count > 0)
                {
                    string ret = string.Empty;
                    foreach (float g in mRatioList)
                    {
                        ret += g.ToString() + "|";
                    }
                    return ret.Substring(0, ret.Length - 1);
                }
                else
                    return string.Empty;
            }
        }

        public TransmissionModelStruct TransmissionModel
        {
            get
            {
                return m_TransmissionModel;
            }
            set
            {
                m_TransmissionModel = value;
            }
        }

        private string mTransmissionInfo;

        /// <summary>
        /// Computed on read, so it is left out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public string TransmissionInfo
        {
            get
            {
                // Example: Manufacturer "M" and Model "A1" give "<text for Gearing_M>, A1"; a null
                // Manufacturer gives an empty string even when Model is set.
                return Manufacturer == null ? "" : (CommonViewModel.GetLocalizedContent("Gearing_" + Manufacturer) + ", " + Model);
            }
            set
            {
                mTransmissionInfo = value;
                OnPropertyChanged("TransmissionInfo");
            }
        }
        #endregion
    }
    public class TransmissionModelStruct
    {
        #region Data Field

        private string m_TransmissionManufacturer = string.Empty;
        private string m_TransmissionFilter = string.Empty;

        #endregion

        #region Public Properties


        public string TransmissionManufacturer
        {
            get
            {
                return m_TransmissionManufacturer;
            }
            set
            {
                m_TransmissionManufacturer = value;
            }
        }

        public string TransmissionFilter
        {
            get
            {
                return m_TransmissionFilter;
            }
            set
            {
                m_TransmissionFilter = value;
            }

        }
        #endregion
    }
}
