/*
 * Holds one vehicle gearing profile for data binding: engine and emission choices, power, weight
 * and speed figures, and the tire, axle and transmission objects. Each notifying setter stores its
 * value, then raises OnPropertyChanged for itself and for any derived property that reads it, so
 * bound views refresh together. Tire size and rear axle ratio are not stored here; they pass
 * through to the Tire and AxleRatio objects. Unit labels are rebuilt on every read from
 * GearingManager.DisplayEnglishUnits and localized resources. Properties marked XmlIgnore stay out
 * of XmlSerializer output; the other public read/write properties are written.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Globalization;
using System.Data;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using MultilingualFramework.ViewModels;


namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class BrazilGearingProfileModel : BrazilBaseModel
    {
        /// <summary>
        /// Engine, emission, model and suggested engine are display/value pairs; EngineEmission
        /// reads Display from the engine and Value from the emission.
        /// </summary>
        private BrazilListItem mEngine, mEngineSuggested, mEmission, mModelName;
        private string mEngineEmission;
        private int? mHP, mTorque, mMaxWeight, mCruiseSpeed, mNominalVehicleSpeed;
        /// <summary>
        /// These three objects are created up front because TireSize, TireSizeDisplay,
        /// TireSizeInMeter and RearAxleRatio read through them without null checks.
        /// </summary>
        private BrazilTransmission mTransmission = new BrazilTransmission();
        private BrazilTire mTire = new BrazilTire();
        private Axle mAxleRatio = new Axle();
        private string mTireSizelable;
        private BrazilUserGauge mUserGauge;
        private int mPercentCityHw;
        private BrazilApplicationModel mApplicationModel;
        /// <summary>
        /// Rewritten on every SpeedUnit read, so it only ever holds the label last computed.
        /// </summary>
        string m_SpeedUnit = string.Empty;
        string m_SelectedEngine;

        public BrazilListItem Engine
        {
            get { return this.mEngine; }
            set
            {
                this.mEngine = value;
                // EngineEmission is built from Engine and Emission, so both setters also announce
                // it.
                OnPropertyChanged("Engine");
                OnPropertyChanged("EngineEmission");
                
            }
        }

        public BrazilListItem EngineSuggested
        {
            get { return this.mEngineSuggested; }
            set
            {
                this.mEngineSuggested = value;
                OnPropertyChanged("mEngineSuggested");
            }
        }

        public BrazilListItem ModelName
        {
            get { return this.mModelName; }
            set
            {
                this.mModelName = value;
                OnPropertyChanged("mModelName");
            }
        }

        /// <summary>
        /// Plain stored string with no change notification, kept out of the XML form.
        /// </summary>
        [XmlIgnore]
        public string SelectedEngine
        {
            get { return m_SelectedEngine; }
            set { m_SelectedEngine = value; }
        }
        
        public BrazilListItem Emission
        {
            get { return this.mEmission; }
            set 
            { 
                this.mEmission = value;
                OnPropertyChanged("Emission");
                OnPropertyChanged("EngineEmission");
                
            }
        }

        public string EngineEmission
        {
            get 
            {
                // Both parts are required; if either is null the result is empty.
                if (this.mEngine != null && mEmission != null)
                {
                    string emission = this.mEmission.Value;
                    // For example, Display "A" and Value "B" give "A_B". The field is overwritten
                    // on each read, so the result always follows the current Engine and Emission.
                    mEngineEmission = this.mEngine.Display + "_" + emission;
                }
                else
                    mEngineEmission = string.Empty;

                return this.mEngineEmission; 
            }
            
        }

        public int? HP
        {
            get { return mHP; }
            set 
            { 
                mHP = value;
                OnPropertyChanged("HP");
            }
        }

        public int? Torque
        {
            get { return mTorque; }
            set 
            { 
                mTorque = value;
                OnPropertyChanged("Torque");
            }
        }

        public int? MaxWeight
        {
            get { return mMaxWeight; }
            set { mMaxWeight = value;
            OnPropertyChanged("MaxWeight");
            // MaxWeightLabel is the text form of MaxWeight, so it is announced as well.
            OnPropertyChanged("MaxWeightLabel");
            }
        }

        /// <summary>
        /// Text view of MaxWeight for input fields. It is public read/write without XmlIgnore, so
        /// XmlSerializer writes it too, and reading it back goes through MaxWeight.
        /// </summary>
        public string MaxWeightLabel
        {
            get { if (mMaxWeight != null)
                return mMaxWeight.ToString(); 
                else 
                    return string.Empty; }
            set 
            {
                // Convert.ToInt32 returns 0 for null and throws on text such as "12a" or on
                // numbers beyond Int32. The empty catch then leaves MaxWeight as it was.
                try
                {
                    int val = Convert.ToInt32(value);
                    // Assigning through the property rather than the field raises the MaxWeight
                    // and MaxWeightLabel notifications.
                    MaxWeight = val;
                }
                catch 
                { 
                
                }
            }
        }

        /// <summary>
        /// MaxWeight is converted from kilograms with ValueConversion.KgToPound. The result is 0,
        /// not null, when no weight is set.
        /// </summary>
        public int MaxWeightInPound
        {
            get
            {
                if (mMaxWeight != null)
                    return Convert.ToInt32((ValueConversion.KgToPound((int)mMaxWeight)));
                else
                    return 0;
            }
        }

        public int? CruiseSpeed
        {
            get { return mCruiseSpeed; }
            set  {
                mCruiseSpeed = value;
                OnPropertyChanged("CruiseSpeed");
            }
        }

        public int? NominalVehicleSpeed
        {
            get { return mNominalVehicleSpeed; }
            set { mNominalVehicleSpeed = value;
                OnPropertyChanged("NominalVehicleSpeed");
            }
        }

        /// <summary>
        /// The ratio lives in AxleRatio.AxleRatio. AxleInfo is announced because it depends on this
        /// value.
        /// </summary>
        public double? RearAxleRatio
        {
            get { return AxleRatio.AxleRatio; }
            set
            {
                AxleRatio.AxleRatio = value;
                OnPropertyChanged("RearAxleRatio");
                OnPropertyChanged("AxleInfo");
            }
        }

        public int PercentCityHw
        {
            get { return mPercentCityHw; }
            set { mPercentCityHw = value;
                OnPropertyChanged("PercentCityHw");
            }
        }      
   
        /// <summary>
        /// Stored in the Tire object. The setter accepts null and announces every tire-based
        /// property, including TireInfo.
        /// </summary>
        public float? TireSize
        {
            get
            {
                if (Tire.TireSize == null)
                    return null;
                else
                    return (float?)Tire.TireSize;
            }
            set
            {
                Tire.TireSize = value;
                OnPropertyChanged("TireSize");
                OnPropertyChanged("TireSizeLabel");
                OnPropertyChanged("TireSizeInMeter");
                OnPropertyChanged("TireSizeDisplay");
                OnPropertyChanged("TireInfo");
            }            
        }

        public float? TireSizeDisplay
        {
            get
            {
                if (TireSize != null)
                    return (float?)Tire.TireSize;
                else
                    return null;
            }
            set
            {
                // Unlike TireSize, a null here is ignored and the current size is kept, but the
                // notifications still fire. TireSizeDisplay and TireInfo are not announced by this
                // setter.
                if (value != null)
                    Tire.TireSize = value;
                OnPropertyChanged("TireSize");
                OnPropertyChanged("TireSizeLabel");
                OnPropertyChanged("TireSizeInMeter");
            }
        }

        public string TireSizeLabel
        {
            // Plain text that is not derived from TireSize; the setter stores whatever string it
            // is given.
            get { return mTireSizelable; }
            set
            {
                try
                {
                    mTireSizelable = value;
                }
                catch
                {
                }
            }
        }

        public float? TireSizeInMeter
        {
            get
            {
               // Returns Tire.TireSize as it is, with no conversion.
               return Tire.TireSize;
            }
        }
        
        public BrazilUserGauge UserGauge
        {
            get
            {
                return mUserGauge;
            }
            set
            {
                mUserGauge = value;
                OnPropertyChanged("BrazilUserGauge");
            }
        }

        public BrazilTire Tire
        {
            set
            {
                mTire = value;
                OnPropertyChanged("BrazilTire");
            }
            get
            {
                return mTire;
            }
        }
        /// <summary>
        /// SelectedTire and SelectedAxleRatio are stored values that start at 0. They are kept out
        /// of the XML form and raise no notifications.
        /// </summary>
        double m_prevTire = 0;
        [XmlIgnore]
        public double SelectedTire
        {
            get
            {
                return m_prevTire;
            }
            set
            {
                m_prevTire = value;
            }
        }
        double m_prevAxleRatio = 0;
        [XmlIgnore]
        public double SelectedAxleRatio
        {
            get
            {
                return m_prevAxleRatio;
            }
            set
            {
                m_prevAxleRatio = value;
            }
        }

        /// <summary>
        /// Replacing the whole Axle object changes what RearAxleRatio reads.
        /// </summary>
        public Axle AxleRatio
        {
            get
            {
                return mAxleRatio;
            }
            set
            {
                mAxleRatio = value;
                OnPropertyChanged("AxleRatio");
                OnPropertyChanged("AxleInfo");
            }
        }

        public BrazilTransmission Transmission
        {
            set
            {
                mTransmission = value;
                OnPropertyChanged("BrazilTransmission");
                OnPropertyChanged("TransmissionInfo");
            }
            get
            {
                return mTransmission;
            }
        }

        public BrazilApplicationModel ApplicationModel
        {
            set
            {
                mApplicationModel = value;
                OnPropertyChanged("BrazilApplicationModel");
            }
            get
            {
                return mApplicationModel;
            }
        }


        /// <summary>
        /// Plain string with no notification; being public read/write and not ignored, it is
        /// serialized.
        /// </summary>
        string m_TransmissionRatios;
        public string TransmissionRatios
        {
            set
            {
                m_TransmissionRatios = value;
            }
            get
            {
                return m_TransmissionRatios;
            }
        }


        /// <summary>
        /// Field initializers create the transmission, tire and axle before base() runs; this body
        /// then adds ApplicationModel and GradeData. XmlSerializer also uses this parameterless
        /// constructor to create instances.
        /// </summary>
        public BrazilGearingProfileModel()
            : base()
        {
            mApplicationModel = new BrazilApplicationModel();
            m_GradeData = new GradeDataStruct();
        }
        public string HPUnit
        {
            get
            {
                // The same localized label serves both unit systems; DisplayEnglishUnits is not
                // checked.
                return CommonViewModel.GetLocalizedContent("UnitConversion_HorsePower");
            }
        }
        string m_WeightUnit;
        [XmlIgnore]
        public string SpeedUnit
        {
            get
            {
                // The "VehicleSpeed" resource holds two comma-separated labels, index 0 for
                // English units and index 1 otherwise; for example, "x,y" yields "x" or "y". The
                // non-English branch needs at least one comma to be present.
                if (GearingManager.DisplayEnglishUnits)
                    m_SpeedUnit = UnitConversionManager.Instance.ResourceFile.GetString("VehicleSpeed").Split(',')[0];
                else
                    m_SpeedUnit = UnitConversionManager.Instance.ResourceFile.GetString("VehicleSpeed").Split(',')[1];
                return m_SpeedUnit;
            }

        }

        [XmlIgnore]
        public string WeightUnit
        {
            get
            {
                //To get localized number group seperator(based on culture).
                char seperator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0];

                if (GearingManager.DisplayEnglishUnits)
                    return seperator.ToString() +"000 "+ CommonViewModel.GetLocalizedContent("UnitConversion_Ponds");
                else
                    return seperator.ToString() + "000 " +CommonViewModel.GetLocalizedContent("UnitConversion_Kg");
            }
            set
            {
                m_WeightUnit = value;
            }
        }
        string m_VehicleSpeedUnit;
        [XmlIgnore]
        public string VehicleSpeedUnit
        {
            get
            {
                string[] tempUnit;
                // Same two-part pattern as SpeedUnit, using a different resource key.
                tempUnit = CommonViewModel.GetLocalizedContent("UnitConversion_CruiseControlSpeedDelta").Split(',');

                if (GearingManager.DisplayEnglishUnits)
                    return tempUnit[0];
                else
                    return tempUnit[1];    
            }
            set
            {
                m_VehicleSpeedUnit = value;
            }
        }

        string m_TorqueUnit;
        [XmlIgnore]
        public string TorqueUnit
        {
            get
            {
                if (GearingManager.DisplayEnglishUnits)
                    return CommonViewModel.GetLocalizedContent("UnitConversion_LBFT");
                else
                    return CommonViewModel.GetLocalizedContent("UnitConversion_NM");
            }
            set
            {
                m_TorqueUnit = value;
            }
        }

        /// <summary>
        /// Created in the constructor, kept out of the XML form, and assigned without notification.
        /// </summary>
        GradeDataStruct m_GradeData;
        [XmlIgnore]
        public GradeDataStruct GradeData
        {
            get
            {
                return m_GradeData;
            }
            set
            {
                m_GradeData = value;
            }
        }

        
    }
}
