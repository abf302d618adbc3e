/*
 * Holds the gearing choices a UI binds to: engine rating values, emission, tire, axle,
 * transmission and unit labels. Most setters raise change notices through the inherited
 * OnPropertyChanged. Several also raise notices for derived properties, such as EngineEmission
 * when Engine or Emission changes, because those getters compute from other fields and raise no
 * notice of their own. Tire, axle and transmission start as fresh objects, and RearAxleRatio and
 * the tire size properties read and write through them. Unit labels are rebuilt on each read from
 * GearingManager.DisplayEnglishUnits and localized resources, and most carry XmlIgnore so
 * XmlSerializer leaves them out.
 */
using Torlalor.LorvoRix.Common.UnitConversionManager;
using MultilingualFramework.ViewModels;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Pairs a text shown to the user with a separate value string. Engine, Emission and ModelName
    /// hold these, and EngineEmission takes Display from the engine but Value from the emission.
    /// </summary>
    public class ChinaListItem
    {
        public string Display { get; set; }
        public string Value { get; set; }

        public ChinaListItem(string _display, string _value)
        {
            Display = _display;
            Value = _value;
        }

        /// <summary>
        /// A public parameterless constructor lets XmlSerializer, whose attributes this model uses,
        /// create instances; both strings stay null until set.
        /// </summary>
        public ChinaListItem()
        {
            //Initializes a new instance of ChinaListItem
        }    
    }

    public class EngineModel
    {
        public EngineModel()
        {
        }
    }

    /// <summary>
    /// This will act as a model class for UI to interact with.
    /// </summary>
    public class GearingProfileModel : BaseModel
    {
        #region Class Scope Variables

        private string m_SelectedEngine;
        /// <summary>
        /// These back SelectedTire and SelectedAxleRatio, start at 0, and are stored apart from the
        /// Tire and AxleRatio objects.
        /// </summary>
        private double m_prevTire = 0;
        private double m_prevAxleRatio = 0;
        private ChinaListItem mEngine;
        private ChinaListItem mEngineSuggested;
        private ChinaListItem mEmission;
        private ChinaListItem mModelName;
        private string mEngineEmission;
        /// <summary>
        /// Null means no value is set; MaxWeightLabel turns null into an empty string and
        /// MaxWeightInPound turns it into 0.
        /// </summary>
        private int? mHP, mTorque, mMaxWeight,mCruiseSpeed,mMaximumVehicleSpeed;
        private string mTireSizelable;
        private UserGauge mUserGauge;
        int mPercentCityHw = 0;
        private string m_TransmissionRatios;

        private ApplicationModel mApplicationModel;
        /// <summary>
        /// Created at field initialization because RearAxleRatio, TireSize, TireSizeDisplay and
        /// TireSizeInMeter dereference these objects directly and would throw if they were null.
        /// </summary>
        private Transmission mTransmission = new Transmission();
        private Tire mTire =  new Tire();
        private Axle mAxleRatio = new Axle();

        /// <summary>
        /// Starts empty but is overwritten on every SpeedUnit read.
        /// </summary>
        private string m_SpeedUnit = string.Empty;
        private string m_WeightUnit;
        private string m_VehicleSpeedUnit;
        private string m_TorqueUnit;

        private List<EngineRatingData> m_SuggestedEngines;
        private bool m_IsEngineSelfPicked = false;
        private string m_SelectedSuggestedEngine = null;
     
        private GradeDataStruct m_GradeData;
        #endregion
        #region Constructor

        /// <summary>
        /// Field initializers have already created the tire, axle and transmission objects before
        /// this body runs; here the application model and grade data are added.
        /// </summary>
        public GearingProfileModel()
        {
            mApplicationModel = new ApplicationModel();
            m_GradeData = new GradeDataStruct();
        }
        #endregion
        #region Data For Bindings

        //The Engine property represents Rating column of ENGINE_RATINGS table.
        public ChinaListItem Engine
        {
            get
            {
                return mEngine;
            }
            set
            {
                mEngine = value;

                OnPropertyChanged("Engine");
                // EngineEmission is raised as well because its getter joins Engine and Emission,
                // so its shown text changes with either.
                OnPropertyChanged("EngineEmission");
            }
        }

        public ChinaListItem EngineSuggested
        {
            get
            {
                return mEngineSuggested;
            }
            set
            {

                mEngineSuggested = value;

                OnPropertyChanged("EngineSuggested");
            }
        }

        public ChinaListItem ModelName
        {
            get
            {
                return mModelName;
            }
            set
            {
               
                mModelName = value;
                OnPropertyChanged("ModelName");
            }
        }

        /// <summary>
        /// Raises no change notice, so views bound to it do not see updates made from code.
        /// </summary>
        public string SelectedEngine 
        {
            get { return m_SelectedEngine; }
            set { m_SelectedEngine = value; }
        }

        //The Emission property represents Emission column of ENGINE_RATINGS table.
        public ChinaListItem Emission
        {
            get
            {
                return mEmission;
            }
            set
            {
                mEmission = value;
                
                OnPropertyChanged("Emission");
                // Same reason as in Engine: EngineEmission depends on both values.
                OnPropertyChanged("EngineEmission");
            }
        }

        public string EngineEmission
        {
            get
            {
                // Both parts must be set, or the result is empty. Example: Engine.Display "A400"
                // and Emission.Value "E5" give "A400_E5". The field is rewritten on each read, and
                // the property has no setter.
                if (mEngine != null && mEmission != null)
                {   
                    string _strEmission= mEmission.Value;
                    mEngineEmission = mEngine.Display + "_" + _strEmission;
                }
                else 
                {
                    mEngineEmission = string.Empty;
                }
                return mEngineEmission;
            }
        }

        //The HP property represents Rated Horse Power column of ENGINE_RATINGS table.
        public int? HP
        {
            get
            {
                return mHP;
            }
            set
            {
                mHP = value;
                OnPropertyChanged("HP");
            }
        }

        //The Torque property represents Rated Torque column of ENGINE_RATINGS table.
        public int? Torque
        {
            get
            {
                return mTorque;
            }
            set
            {
                mTorque = value;
                OnPropertyChanged("Torque");
            }
        }

        //The MaxWeight property represents Max Loaded Vehicle Wt. column of ENGINE_RATINGS table.
        public int? MaxWeight
        {
            get
            {
                return mMaxWeight;
            }
            set
            {
                mMaxWeight = value;
                OnPropertyChanged("MaxWeight");
                OnPropertyChanged("MaxWeightLabel");
            }
        }

        public string MaxWeightLabel
        {
            get
            {
                if (mMaxWeight!=null)
                {
                    return mMaxWeight.ToString();
                }

                return string.Empty;
            }
            set
            {
                try
                {
                    // Convert.ToInt32 turns null into 0 and throws on text that is not a whole
                    // number in int range; the catch then drops the input and MaxWeight keeps its
                    // old value. Example: "12000" sets MaxWeight to 12000 and raises both
                    // MaxWeight notices; "12.5" leaves it unchanged.
                    int weight = Convert.ToInt32(value);
                    MaxWeight = weight;
                }
                catch
                {
                }
            }
        }

        public int MaxWeightInPound
        {
            get 
            {
                // With no weight set this returns 0, so callers cannot tell a missing weight from
                // a zero one.
                if (mMaxWeight != null)
                {
                    return Convert.ToInt32(ValueConversion.KgToPound(mMaxWeight.Value));
                }
                return 0;
            }
        }

        //The CruiseSpeed property represents Cruise Control Speed MPH column of ENGINE_RATINGS table.
        public int? CruiseSpeed
        {
            get
            {
                return mCruiseSpeed;
            }
            set
            {
                mCruiseSpeed = value;
                OnPropertyChanged("CruiseSpeed");

            }
        }

        //The MaximumVehicleSpeed property represents Maximum Vehicle Speed MPH column of ENGINE_RATINGS table.
        public int? MaximumVehicleSpeed
        {
            get
            {
                return mMaximumVehicleSpeed;
            }
            set
            {
                mMaximumVehicleSpeed = value;
                OnPropertyChanged("MaximumVehicleSpeed");
            }
        }

        /// <summary>
        /// The RearAxleRatio property represents the ratio held by the AxleRatio object.
        /// </summary>
        public double? RearAxleRatio
        {
            get
            {

                // Reads and writes through the AxleRatio object, so the two share one value;
                // replacing AxleRatio raises AxleRatio and AxleInfo but not RearAxleRatio.
                return AxleRatio.AxleRatio;
            }
            set
            {      
                AxleRatio.AxleRatio = value;
                OnPropertyChanged("RearAxleRatio");
                OnPropertyChanged("AxleInfo");
            }
        }

        public int PercentCityHw
        {
            get
            {
                return mPercentCityHw;
            }
            set
            {
                mPercentCityHw = value;
                OnPropertyChanged("PercentCityHw");
            }
        }

        public float? TireSize
        {
            get
            {
                //if A condition true then it will return null otherwise will return Tire.TireSize value
                return Tire.TireSize == null ? (float?)null : Tire.TireSize.Value;
            }
            set
            {
                // Tire.TireSize is the single store, and TireSizeInMeter and TireSizeDisplay read
                // it, so their notices are raised together here. TireSizeLabel is raised too, but
                // its getter returns its own field rather than the tire size.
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
                {
                    return (float)Tire.TireSize.Value;
                }
                return null;
            }
            set
            {
                // A null value leaves the tire size as it was, so this setter cannot clear it,
                // while TireSize can. The three notices are raised either way; TireSizeDisplay and
                // TireInfo are not.
                if(value.HasValue)
                Tire.TireSize = value;

                OnPropertyChanged("TireSize");
                OnPropertyChanged("TireSizeLabel");
                OnPropertyChanged("TireSizeInMeter");
              

            }
        }

        public string TireSizeLabel
        {
            get
            {
                return mTireSizelable;
            }
            // Only stores the text; it does not change Tire.TireSize and raises no notice.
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
                // Returns the stored Tire.TireSize as it is, with no unit conversion in this
                // getter.
                return Tire.TireSize;
            }
        }

        public UserGauge UserGauge
        {
            get
            {
                return mUserGauge;
            }
            set
            {
                mUserGauge = value;
                OnPropertyChanged("UserGauge");
            }
        }

        public Tire Tire
        {
            get
            {
                return mTire;
            }
            set 
            {
                // Replacing the Tire object raises only Tire, so views bound to TireSize or its
                // derived names refresh only after one of those setters runs.
                mTire = value;
                OnPropertyChanged("Tire");            
            }
        }
           
        public double SelectedTire
        {
            get
            {
                // A stored value with no notice; reading or writing it does not touch Tire.
                return m_prevTire;
            }
            set
            {
                m_prevTire = value;

            }
        }

        public double SelectedAxleRatio
        {
            get
            {
                // Likewise stored apart from AxleRatio and RearAxleRatio, with no notice.
                return m_prevAxleRatio;
            }
            set
            {
                m_prevAxleRatio = value;

            }
        }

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

        /// <summary>
        /// Represents any information related to the Transmission in the Application
        /// </summary>
        public Transmission Transmission
        {
            get
            {
                return mTransmission;
            }
            set
            {
                // TransmissionInfo is raised along with Transmission so views bound to either
                // refresh.
                mTransmission = value;
                OnPropertyChanged("Transmission");
                OnPropertyChanged("TransmissionInfo");
            }
        }

        public ApplicationModel ApplicationModel
        {
            get
            {
                return mApplicationModel;
            }
            set
            {
                mApplicationModel = value;
                OnPropertyChanged("ApplicationModel");
            }
        }

        public string TransmissionRatios
        {
           get
            {
                return m_TransmissionRatios;
            }
           set
           {
               // A stored string with no notice, kept apart from the Transmission object.
               m_TransmissionRatios = value;
           }
        
        }

        /// <summary>
        /// It represents the HP unit
        /// </summary>
        public string HPUnit
        {
            get
            {
                // Looked up on each read, so it follows the current localized content.
                return CommonViewModel.GetLocalizedContent("UnitConversion_HorsePower");
            }
        }
        /// <summary>
        /// It represents the Speed unit
        /// </summary>
        [XmlIgnore]
        public string SpeedUnit
        {
            get
            {
                // The VehicleSpeed resource holds a comma-separated pair: part 0 is used for
                // English units and part 1 otherwise, so it needs at least two parts when metric
                // units are shown.
                if (GearingManager.DisplayEnglishUnits)
                {
                    m_SpeedUnit = UnitConversionManager.Instance.ResourceFile.GetString("VehicleSpeed").Split(',')[0];
                }
                else
                {
                    m_SpeedUnit = UnitConversionManager.Instance.ResourceFile.GetString("VehicleSpeed").Split(',')[1];
                }
                return m_SpeedUnit;
            }
        }
        /// <summary>
        /// It represents the weight unit
        /// </summary>
        [XmlIgnore]
        public string WeightUnit
        {
            get
            {
                

                // Takes the first character of the current culture's group separator, so the label
                // reads as thousands of a unit. Example: with a comma separator and English units
                // it returns ",000 " followed by the UnitConversion_Ponds text.
                char mtenThousandSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
                if (GearingManager.DisplayEnglishUnits)
                {
                    return mtenThousandSeparator.ToString() + "000 " + CommonViewModel.GetLocalizedContent("UnitConversion_Ponds");
                }
                else
                {
                    return mtenThousandSeparator.ToString() + "000 " + CommonViewModel.GetLocalizedContent("UnitConversion_Kg");
                }
            }
            set
            {
                m_WeightUnit = value;
            }
        }

        /// <summary>
        /// It represents the vehicle speed unit
        /// </summary>
        [XmlIgnore]
        public string VehicleSpeedUnit
        {
            get
            {
                // Same pair rule as SpeedUnit: part 0 for English units and part 1 otherwise,
                // taken from a different resource key.
                string[] _strUnitResources = CommonViewModel.GetLocalizedContent("UnitConversion_CruiseControlSpeedDelta").Split(',');
                if (GearingManager.DisplayEnglishUnits)
                {
                    return _strUnitResources[0];
                }
                else
                {
                    return _strUnitResources[1];
                }
            }
            set
            {
                m_VehicleSpeedUnit = value;
            }
        }

        /// <summary>
        /// It represents the torque unit
        /// </summary>
        [XmlIgnore]
        public string TorqueUnit
        {
            get
            {
                // Chosen on each read from the display mode, using the UnitConversion_LBFT key for
                // English units and UnitConversion_NM otherwise.
                if (GearingManager.DisplayEnglishUnits)
                {
                    return CommonViewModel.GetLocalizedContent("UnitConversion_LBFT");
                }
                else
                {
                    return CommonViewModel.GetLocalizedContent("UnitConversion_NM");
                }
            }
            set
            {
                m_TorqueUnit = value;
            }
        }

        /// <summary>
        /// It represents the suggested engines
        /// </summary>
        public List<EngineRatingData> SuggestedEngines
        {
            get
            {
                return m_SuggestedEngines;
            }
            set
            {
                // Keeps the caller's list reference, so later changes to that list show here; no
                // notice is raised.
                m_SuggestedEngines = value;
            }

        }

        /// <summary>
        /// It represents if Engine is self picked or not
        /// </summary>
        public bool IsEngineSelfPicked
        {
            get
            {
                return m_IsEngineSelfPicked;
            }
            set
            {
                // No notice is raised, so bound views are not told of changes.
                m_IsEngineSelfPicked = value;
            }
        }

        /// <summary>
        /// It represents selected suggested engine
        /// </summary>
        public string SelectedSuggestedEngine
        {
            get
            {
                return m_SelectedSuggestedEngine;
            }
            set
            {
                // Stored as given, without notice; it starts as null.
                m_SelectedSuggestedEngine = value;
            }
        }

        /// <summary>
        /// Excluded from XML output by XmlIgnore, though the constructor still creates a default
        /// instance.
        /// </summary>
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

        #endregion
    }
}
