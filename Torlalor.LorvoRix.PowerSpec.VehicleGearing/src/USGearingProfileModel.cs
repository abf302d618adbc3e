/*
 * Holds a US vehicle gearing profile as a bindable model: engine, driveline, emission,
 * application, gross weight, cruise speed, road-class percentages and the tire, axle and
 * transmission objects, raising PropertyChanged so views can refresh. The class listens to its own
 * PropertyChanged. Road-class and MaxWeight edits recompute GearingClass through
 * UpdateGearingClass, but only once ValidateValuesForHorsePower passes. Those edits, and engine,
 * driveline, gauge and cruise-speed edits, also rerun ValidationForDirectDrive. SetWeightRange
 * derives the allowed weight range from engine, driveline and application, using metric
 * conversions when DisplayEnglishUnits is false. MaxWeight is kept in thousands, and
 * SelectedWeight multiplies it by 1000 for the fixed thresholds the gearing and direct-drive rules
 * compare against.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.Common.UnitConversionManager;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// OnPropertyChanged and the PropertyChanged event used throughout come from BaseModel; every
    /// notifying setter here passes a literal property name, and the constructor-attached handler
    /// matches those literals.
    /// </summary>
    public class USGearingProfileModel : BaseModel
    {
        private USEngines mEngine;
        private USDriveLines mDriveline;
        private USEmission mEmission;
        /// <summary>
        /// Receives the last value built by EngineEmission; the getter rebuilds it on every read,
        /// so the field never holds anything the getter has not just computed.
        /// </summary>
        private string mEngineEmission;

        /// <summary>
        /// Raises EngineEmission as well as Engine because that value is built from mEngine. The
        /// name Engine is one that USGearingProfileModel_PropertyChanged reacts to by rerunning
        /// ValidationForDirectDrive.
        /// </summary>
        public USEngines Engine
        {
            get { return mEngine; }
            set
            {
                mEngine = value;
                OnPropertyChanged("Engine");
                OnPropertyChanged("EngineEmission");
            }

        }

        /// <summary>
        /// Gets or sets the Powertrain details.
        /// </summary>
        /// <value>The powertrain.</value>
        public USDriveLines DriveLine
        {
            get { return mDriveline; }

            set
            {
                mDriveline = value;
                // The raised name is spelled Driveline, with a lower-case l, which is the spelling
                // USGearingProfileModel_PropertyChanged matches; changing the string to the
                // property's own casing would stop the direct-drive recheck on driveline changes.
                OnPropertyChanged("Driveline");
            }
        }

        /// <summary>
        /// Tire, Axle and Transmission are created up front so TireSize, RearAxleRatio and the
        /// other delegating properties can dereference them without null checks; they rely on these
        /// objects staying non-null.
        /// </summary>
        private Transmission mTransmission = new Transmission();

        private Tire mTire = new Tire();

        private Axle mAxleRatio = new Axle();

        /// <summary>
        /// Gross weight in thousands: SelectedWeight multiplies it by 1000, so 80 stands for 80000
        /// in the fixed thresholds. Null means no weight entered, which ValidateValuesForHorsePower
        /// rejects.
        /// </summary>
        private int? mMaxWeight;

        private int? mCruiseSpeed;

        private string mTireSizelable;

        /// <summary>
        /// Road-class percentages A to D. ValidateRoadClassValues requires them to add up to
        /// exactly 100, and UpdateGearingClass and SetRoadClassData compare them against fixed
        /// thresholds such as 72, 80 and 20.
        /// </summary>
        private int m_RoadClassA;
        private int m_RoadClassB;
        private int m_RoadClassC;
        private int m_RoadClassD;
        private string mRoadClassLabel;
        private string mRoadClassValue;

        private string m_SelectedEngine;
        private int m_SelectedWeight;
        /// <summary>
        /// Backing fields for the Selected* ratio properties; they are plain storage, raise no
        /// notifications, and the XmlIgnore attributes on those properties keep them out of
        /// serialized profiles.
        /// </summary>
        private double m_prevAxleRatio;
        private double m_prevTransmission;
        private double m_prevTransLowgear;
        private double m_prevTransGearDown;
        private int m_prevNumberOfGears;
        private double m_prevTire;
        private double? m_FirstGearRatio;
        /// <summary>
        /// Created in the constructor and replaced only through ApplicationModel;
        /// UpdateGearingClass and SetWeightRange read its Application and USApplicationCategory
        /// directly, so it needs a non-null Application by the time either runs.
        /// </summary>
        private USApplicationModel mApplicationModel;
        private GearingCategory m_GearingClass;
        private string m_SelectedPowerTrainType;

        private int? mMaximumWeight;
        private int? mMinimumWeight;
        private string m_TransmissionRatios;
        private USUserGauge mUserGauge;
        /// <summary>
        /// Overwritten on every SpeedUnit read; it only keeps the last computed label.
        /// </summary>
        private string m_SpeedUnit = string.Empty;
        private bool m_IsDirectDriveSpec;
        private bool m_AskDownSpeedQuestion;
        string m_WeightUnit;
        string m_VehicleSpeedUnit;
        string m_TorqueUnit;
        private bool m_IsEngineSelfPicked;
        string m_SelectedSuggestedEngine;
        /// <summary>
        /// HP and Torque read and write through these two objects, so replacing either object
        /// through its setter changes what HP or Torque report.
        /// </summary>
        private USHorsePower mUSHorsePower = new USHorsePower();
        private USTorque mUSTorque = new USTorque();
        // Slider for new HP Core GUI
        private double m_SliderValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="USGearingProfileModel"/> class.
        /// </summary>
        public USGearingProfileModel() : base()
        {
            // UpdateGearingClass and SetWeightRange dereference this model, so it is put in place
            // before anything else in the constructor.
            mApplicationModel = new USApplicationModel();
            // Subscribing to its own notifications keeps GearingClass, AskDownSpeedQuestion and
            // IsDirectDriveSpec in step with edits made through the setters.
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(USGearingProfileModel_PropertyChanged);
            // Runs after the subscription, so the handler fires once here: the road classes are
            // all 0, the sum check fails and GearingClass keeps its default, while
            // ValidationForDirectDrive finds no engine and sets both direct-drive flags to false.
            // A non-null MaxWeight also lets SelectedWeight be read.
            MaxWeight = 0;
        }

        /// <summary>
        /// Dispatches on property-name strings, so renaming a property or its OnPropertyChanged
        /// argument disconnects it from these rules. GearingClass is set through a setter that
        /// raises nothing, and AskDownSpeedQuestion and IsDirectDriveSpec are not in either list,
        /// so the handler does not re-enter itself.
        /// </summary>
        private void USGearingProfileModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RoadClassA" || e.PropertyName == "RoadClassB" || e.PropertyName == "RoadClassC" || e.PropertyName == "RoadClassD" || e.PropertyName == "MaxWeight")
            {
                // GearingClass is recomputed only when the four road classes total 100 (or the
                // engine is a SmartAdvantage type) and MaxWeight has a value; otherwise the
                // previous class is kept.
                if (ValidateValuesForHorsePower())
                {
                    this.GearingClass = UpdateGearingClass();
                }
                // Runs even when validation failed, so the direct-drive flags are refreshed on
                // every road-class or weight edit, using whatever GearingClass is current at that
                // moment.
                ValidationForDirectDrive();
            }
            if (e.PropertyName == "Engine" || e.PropertyName == "Driveline" || e.PropertyName == "UserGauge" || e.PropertyName == "CruiseSpeed")
            {
                // Engine, driveline, gauge and cruise-speed edits rerun only the direct-drive
                // check; they do not recompute GearingClass.
                ValidationForDirectDrive();
            }
        }

        /// <summary>
        /// Resets horsepower, the horsepower extension, torque and the gauge. Setting UserGauge to
        /// null raises UserGauge, which reruns ValidationForDirectDrive; the gauge condition then
        /// fails and both direct-drive flags go false.
        /// </summary>
        private void Clear_HP_Torque_Guage()
        {
            HP = null;
            USHorsePower.HPExtension = Torlalor.LorvoRix.PowerSpec.VehicleGearing.HP.HPExtension.None;
            Torque = null;
            UserGauge = null;
        }

        public string HPUnit
        {
            get
            {
                // Returns the same localized text in both unit systems; unlike the other unit
                // labels it does not consult DisplayEnglishUnits.
                return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UnitConversion_HorsePower");
            }
        }

        public string SpeedUnit
        {
            get
            {
                // The VehicleSpeed resource holds comma-separated labels, English first and metric
                // second. The metric branch needs at least one comma in that string, or indexing
                // [1] throws IndexOutOfRangeException.
                if (GearingManager.DisplayEnglishUnits)
                {
                    m_SpeedUnit = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ResourceFile.GetString("VehicleSpeed").Split(',')[0];
                }
                else
                {
                    m_SpeedUnit = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ResourceFile.GetString("VehicleSpeed").Split(',')[1];
                }
                return m_SpeedUnit;
            }
        }

        public int MaxWeightInPound
        {
            get
            {
                // Passes MaxWeight through ValueConversion.KgToPound and Convert.ToInt32, so the
                // result stays in the same thousands scale as MaxWeight; a null MaxWeight gives 0
                // instead of throwing.
                if (mMaxWeight.HasValue)
                {
                    return Convert.ToInt32(ValueConversion.KgToPound(mMaxWeight.Value));
                }
                return 0;
            }
        }

        public string WeightUnit
        {
            get
            {
                // Written to follow the MaxWeight number, which is in thousands: MaxWeight 80
                // shown with this suffix reads as 80,000 followed by the localized weight word for
                // the active unit system.
                if (GearingManager.DisplayEnglishUnits)
                {
                    return ",000 " + MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UnitConversion_Ponds");
                }
                return ",000 " + MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UnitConversion_Kg");
            }
            set
            {
                m_WeightUnit = value;
            }
        }


        public string VehicleSpeedUnit
        {
            get
            {
                // The localized content is a comma-separated pair, English label at index 0 and
                // metric at index 1; it is re-read and split on every get.
                string[] speedUnits = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UnitConversion_CruiseControlSpeedDelta").Split(',');
                if (GearingManager.DisplayEnglishUnits)
                {
                    return speedUnits[0];
                }
                return speedUnits[1];

            }
            set
            {
                m_VehicleSpeedUnit = value;
            }
        }

        public string TorqueUnit
        {
            get
            {
                // Chooses between the UnitConversion_LBFT and UnitConversion_NM localized labels
                // by DisplayEnglishUnits, checked on each get.
                if (GearingManager.DisplayEnglishUnits)
                {
                    return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UnitConversion_LBFT");
                }
                return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UnitConversion_NM");

            }
            set
            {
                m_TorqueUnit = value;
            }
        }

        /// <summary>
        /// Plain flags and strings with no change notification, so bindings to them do not refresh
        /// when code assigns them.
        /// </summary>
        public bool IsEngineSelfPicked
        {
            get { return m_IsEngineSelfPicked; }
            set { m_IsEngineSelfPicked = value; }
        }

        public string SelectedSuggestedEngine
        {
            get { return m_SelectedSuggestedEngine; }
            set { m_SelectedSuggestedEngine = value; }
        }

        /// <summary>
        /// Gets or sets the selected engine.
        /// </summary>
        /// <value>The selected engine.</value>
        public string SelectedEngine
        {
            get { return m_SelectedEngine; }
            set
            {
                m_SelectedEngine = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected weight.
        /// </summary>
        /// <value>The selected weight.</value>
        [XmlIgnore]
        public int SelectedWeight
        {
            get
            {
                // Derives the weight from MaxWeight on every read and overwrites the backing
                // field, so a value written through the setter is replaced at the next read.
                // MaxWeight must not be null here, since Value on an empty int? throws
                // InvalidOperationException. Example: MaxWeight 66 gives 66000.
                m_SelectedWeight = MaxWeight.Value * 1000;
                return m_SelectedWeight;
            }
            set { m_SelectedWeight = value; }
        }

        /// <summary>
        /// Gets or sets the selected axle ratio.
        /// </summary>
        /// <value>The selected axle ratio.</value>
        [XmlIgnore]
        public double SelectedAxleRatio
        {
            // The Selected* ratio properties are storage only: no notification, no validation, and
            // excluded from XML.
            get { return m_prevAxleRatio; }
            set { m_prevAxleRatio = value; }
        }

        /// <summary>
        /// Gets or sets the selected transmission ratio.
        /// </summary>
        /// <value>The selected transmission ratio.</value>
        [XmlIgnore]
        public double SelectedTransTopGearRatio
        {
            get { return m_prevTransmission; }
            set { m_prevTransmission = value; }
        }

        /// <summary>
        /// Selected transmission slip gear.
        /// </summary>
        /// <value>The selected transmission lowgear.</value>
        [XmlIgnore]
        public double SelectedTransLowgearRatio
        {
            get { return m_prevTransLowgear; }
            set { m_prevTransLowgear = value; }
        }

        /// <summary>
        /// Selected transmission gear down ratio
        /// </summary>
        /// <value>The selected transmission gear down ratio.</value>
        [XmlIgnore]
        public double SelectedTransGearDownRatio
        {
            get { return m_prevTransGearDown; }
            set { m_prevTransGearDown = value; }
        }

        /// <summary>
        /// Gets or sets the selected number of gears.
        /// </summary>
        /// <value>The selected number of gears.</value>
        [XmlIgnore]
        public int SelectedNumberOfGears
        {
            get { return m_prevNumberOfGears; }
            set { m_prevNumberOfGears = value; }
        }


        /// <summary>
        /// Gets or sets the selected tire ratio.
        /// </summary>
        /// <value>The selected tire ratio.</value>
        [XmlIgnore]
        public double SelectedTire
        {
            get { return m_prevTire; }
            set { m_prevTire = value; }
        }

        /// <summary>
        /// Gets or sets the first gear ratio.
        /// </summary>
        /// <value>The first gear ratio.</value>
        public double? FirstGearRatio
        {
            get { return m_FirstGearRatio; }
            set
            {
                // Raises FirstGearRatio, which is not a name USGearingProfileModel_PropertyChanged
                // reacts to, so it triggers no recalculation.
                m_FirstGearRatio = value;
                OnPropertyChanged("FirstGearRatio");
            }
        }

        /// <summary>
        /// Gets or sets the gearing class.
        /// </summary>
        /// <value>The gearing class.</value>
        public GearingCategory GearingClass
        {
            get
            {
                return this.m_GearingClass;
            }
            // The setter raises no notification, so views bound to GearingClass or
            // GearingClassLabel are not told when the handler or SetWeightRange recompute it.
            set
            {
                this.m_GearingClass = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the selected power train.
        /// </summary>
        /// <value>The type of the selected power train.</value>
        public string SelectedPowerTrainType
        {
            get
            {
                return m_SelectedPowerTrainType;
            }
            set
            {
                m_SelectedPowerTrainType = value;
            }
        }


        public USEmission Emission
        {
            get { return mEmission; }
            set
            {
                // Raises EngineEmission as well, because that value combines the engine with this
                // emission.
                mEmission = value;
                OnPropertyChanged("Emission");
                OnPropertyChanged("EngineEmission");
            }
        }

         public string EngineEmission
        {
            get
            {
                // Example: an engine whose Display is X with emission type US_10 gives "X_US_10",
                // since the enum contributes its member name; if either part is null the result is
                // an empty string. Having only a getter, it is skipped by XmlSerializer.
                if (mEngine != null && mEmission != null)
                {
                    mEngineEmission = this.mEngine.Display + "_" + this.mEmission.Type;
                }
                else
                {
                    mEngineEmission = string.Empty;
                }
                return mEngineEmission;
               
            } 
            
        }
        /// <summary>
        /// Gets or sets the HP.
        /// </summary>
        /// <value>The HP.</value>
        [XmlIgnore]
        public int? HP
        {
            // Reads USHorsePower.HPValue; ValidationForDirectDrive checks USHorsePower.HP and its
            // Extension instead, which is a separate member of the same object.
            get { return USHorsePower.HPValue; }
            set
            {
                USHorsePower.HPValue = value;
                OnPropertyChanged("HP");
            }
        }

        [XmlIgnore]
        public int? Torque
        {
            // Reads and writes USTorque.TorqueDisplay; XmlIgnore keeps this wrapper out of XML,
            // and the value itself lives on the USTorque object.
            get { return USTorque.TorqueDisplay; }
            set
            {
                USTorque.TorqueDisplay = value;
                OnPropertyChanged("Torque");
            }
        }


        /// <summary>
        /// SetWeightRange writes mMaximumWeight and mMinimumWeight directly, so these setters'
        /// notifications fire only when outside code assigns through the properties.
        /// </summary>
        [XmlIgnore]
        public int? MaximumWeight
        {
            get { return mMaximumWeight; }
            set
            {
                mMaximumWeight = value;
                OnPropertyChanged("MaximumWeight");
            }
        }


        [XmlIgnore]
        public int? MinimumWeight
        {
            get { return mMinimumWeight; }
            set
            {
                mMinimumWeight = value;
                OnPropertyChanged("MinimumWeight");
            }
        }

        public USApplicationModel ApplicationModel
        {
            get { return mApplicationModel; }
            set
            {
                mApplicationModel = value;
                OnPropertyChanged("ApplicationModel");
            }
        }

        /// <summary>
        /// Max weight in unit selected by the user.
        /// </summary>
        public int? MaxWeight
        {
            get { return mMaxWeight; }
            set
            {
                // Raising MaxWeight makes USGearingProfileModel_PropertyChanged recompute the
                // gearing class and rerun the direct-drive check; MaxWeightLabel is raised too so
                // the text form refreshes.
                mMaxWeight = value;
                OnPropertyChanged("MaxWeight");
                OnPropertyChanged("MaxWeightLabel");
            }
        }

        /// <summary>
        /// Gets or sets the max weight label.
        /// </summary>
        /// <value>The max weight label.</value>
        public string MaxWeightLabel
        {

            get
            {
                // A null weight shows as an empty string; otherwise this is the plain integer in
                // thousands, such as "80".
                if (mMaxWeight.HasValue)
                {
                    return mMaxWeight.ToString();
                }
                return string.Empty;
            }

            set
            {
                // Convert.ToInt32 on a string returns 0 for null, so a null label sets MaxWeight
                // to 0. Text that is not an integer or exceeds the int range throws
                // FormatException or OverflowException, which is swallowed, leaving MaxWeight and
                // its notifications untouched. Example: "82" sets 82, while "8 2" or "" changes
                // nothing.
                try
                {
                    int val = Convert.ToInt32(value);
                    MaxWeight = val;
                }
                catch
                {
                }
            }
        }

        [XmlIgnore]
        public string FuelRating { get; set; }


        /// <summary>
        /// Gets or sets the GovernedRPM.
        /// </summary>
        /// <value>The GovernedRPM.</value>
        [XmlIgnore]
        public int GovernedRPM { get; set; }


        /// <summary>
        /// Matched by exact string in SetWeightRange for X15_Productivity; any other name, or null,
        /// leaves that engine's maximum weight unassigned there.
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// Gets or sets the current cruise speed MPH.
        /// </summary>
        /// <value>The current cruise speed.</value>
        public int? CruiseSpeed
        {
            get { return mCruiseSpeed; }
            set
            {
                // Raising CruiseSpeed reruns ValidationForDirectDrive, which tests this value
                // against a 62 to 65 window.
                mCruiseSpeed = value;
                OnPropertyChanged("CruiseSpeed");
            }
        }

        public double? RearAxleRatio
        {
            get { return AxleRatio.AxleRatio; }
            set
            {
                // Delegates to the Axle object, and raises AxleInfo too so any display built from
                // the axle refreshes.
                AxleRatio.AxleRatio = value;
                OnPropertyChanged("RearAxleRatio");
                OnPropertyChanged("AxleInfo");
            }
        }

        /// <summary>
        /// Indicates, If user selected DirectDrive  is valid or not.
        /// </summary>
        public bool IsDirectDriveSpec
        {
            get { return m_IsDirectDriveSpec; }
            set
            {
                // ValidationForDirectDrive only ever sets this to false, so a true value has to
                // come from code outside this class.
                m_IsDirectDriveSpec = value;
                OnPropertyChanged("IsDirectDriveSpec");
            }
        }

        [XmlIgnore]
        public bool AskDownSpeedQuestion
        {
            get { return m_AskDownSpeedQuestion; }
            set
            {
                m_AskDownSpeedQuestion = value;
                OnPropertyChanged("AskDownSpeedQuestion");
            }
        }

        public int RoadClassA
        {
            get { return m_RoadClassA; }
            set
            {
                // Each road-class setter raises its own name, which makes
                // USGearingProfileModel_PropertyChanged try a gearing-class recompute and rerun
                // the direct-drive check. Setting all four in turn runs that sequence four times,
                // and intermediate sums usually fail the 100 check until the last one is set.
                m_RoadClassA = value;
                OnPropertyChanged("RoadClassA");
            }
        }

        public int RoadClassB
        {
            get { return m_RoadClassB; }
            set
            {
                m_RoadClassB = value;
                OnPropertyChanged("RoadClassB");
            }
        }

        public int RoadClassC
        {
            get { return m_RoadClassC; }
            set
            {
                m_RoadClassC = value;
                OnPropertyChanged("RoadClassC");
            }
        }

        public int RoadClassD
        {
            get { return m_RoadClassD; }
            set
            {
                m_RoadClassD = value;
                OnPropertyChanged("RoadClassD");
            }
        }

        public string RoadClassLabel
        {
            // Filled by SetRoadClassData, which writes the backing fields directly, so neither
            // label nor value raises a notification.
            get { return mRoadClassLabel; }
            set
            {
                mRoadClassLabel = value;
            }
        }

        public string RoadClassValue
        {
            get { return mRoadClassValue; }
            set
            {
                mRoadClassValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the tire size.
        /// </summary>
        /// <value>The size of the tire.</value>
        public float? TireSize
        {
            get
            {
                // Returns Tire.TireSize as a float?, keeping null as null.
                return (Tire.TireSize == null) ? (float?)null : (float?)Tire.TireSize;
            }
            set
            {
                // Raises every tire-size name, including TireInfo, because all of them read the
                // same Tire.TireSize.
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
                    return (float)Tire.TireSize;
                }
                return null;

            }
            set
            {
                // A null assignment leaves Tire.TireSize as it was but still raises the
                // notifications, so a binding that clears this field is redrawn with the stored
                // size.
                if (value != null)
                {
                    Tire.TireSize = value;
                }
                OnPropertyChanged("TireSize");
                OnPropertyChanged("TireSizeLabel");
                OnPropertyChanged("TireSizeInMeter");
            }
        }

        /// <summary>
        /// Sets the tire size label.
        /// </summary>
        public string TireSizeLabel
        {
            get
            {
                // Storage only and independent of Tire.TireSize; TireSize raises this name, but
                // nothing in this class writes a new label from the size.
                return mTireSizelable;
            }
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
                // Returns Tire.TireSize as stored; no unit conversion happens in this getter.
                return Tire.TireSize;
            }
        }

        /// <summary>
        /// Gets or sets the user gauge.
        /// </summary>
        /// <value>The user gauge.</value>
        public USUserGauge UserGauge
        {
            get { return mUserGauge; }
            set
            {
                // Raising UserGauge reruns ValidationForDirectDrive, which requires a
                // DataLinkWiper gauge.
                mUserGauge = value;
                OnPropertyChanged("UserGauge");
            }
        }

        /// <summary>
        /// Gets or sets the tire.
        /// </summary>
        public Tire Tire
        {
            get { return mTire; }
            set
            {
                // Replaces the object that TireSize, TireSizeDisplay and TireSizeInMeter read
                // from; those properties assume it is non-null.
                mTire = value;
                OnPropertyChanged("Tire");
            }
        }

        /// <summary>
        /// Gets or sets the axle ratio.
        /// </summary>
        /// <value>The axle ratio.</value>
        public Axle AxleRatio
        {
            get { return mAxleRatio; }
            set
            {
                // Replaces the object RearAxleRatio reads through, and raises AxleInfo along with
                // AxleRatio.
                mAxleRatio = value;
                OnPropertyChanged("AxleRatio");
                OnPropertyChanged("AxleInfo");
            }
        }

        /// <summary>
        /// Gets or sets the transmission ratio.
        /// </summary>
        /// <value>The transmission ratio.</value>
        public Transmission Transmission
        {
            get { return mTransmission; }
            set
            {
                // Raises TransmissionInfo along with Transmission so any transmission summary
                // refreshes.
                mTransmission = value;
                OnPropertyChanged("Transmission");
                OnPropertyChanged("TransmissionInfo");
            }
        }

        /// <summary>
        /// Gets the Gearing Class content.
        /// </summary>
        /// <value>The Gearing Class content.</value>
        public string GearingClassLabel
        {
            get
            {
                // HVH, LNH and the two LVH_L9 VOC classes map to localized text; every other
                // class, such as LNH_H, LVH or LVH_H, gives an empty string.
                if (GearingClass == GearingCategory.HVH)
                {
                    return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Hvh");
                }
                if (GearingClass == GearingCategory.LNH)
                {
                    return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Lnh");
                }

                if (GearingClass == GearingCategory.LVH_L9_VOC_9sp_LL || GearingClass == GearingCategory.LVH_L9_VOC_9sp_HL)
                {
                    return MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Gearing_VOCTRACTOR");
                }

                return "";

            }
        }

        /// <summary>
        /// Gets or sets the transmission ratios.
        /// </summary>
        /// <value>The transmission ratios.</value>
        public string TransmissionRatios
        {
            get
            {
                return m_TransmissionRatios;
            }
            set
            {
                this.m_TransmissionRatios = value;
            }
        }

        // Slider for new HP Core GUI    
        public double SliderValue
        {
            get { return m_SliderValue; }
            set
            {
                m_SliderValue = value;
                OnPropertyChanged("SliderValue");
            }
        }

        public USHorsePower USHorsePower
        {
            get { return mUSHorsePower; }
            set
            {
                mUSHorsePower = value;
                OnPropertyChanged("USHorsePower");
            }
        }

        public USTorque USTorque
        {
            get { return mUSTorque; }
            set
            {
                mUSTorque = value;
                OnPropertyChanged("USTorque");
            }
        }
        /// <summary>
        /// Validation for the direct drive spec.
        /// </summary>
        public bool ValidationForDirectDrive()
        {
            // Every condition must hold: Isx15 engine, GovernedRPM at most 1800, US_10 emission,
            // automated single-clutch driveline, DataLinkWiper gauge, SelectedWeight under 80000
            // (MaxWeight 79 or less), a horsepower rating whose extension is not SA, and
            // GearingClass LNH. Each null check comes before its Type read and && short-circuits,
            // so a missing part fails without throwing.
            if (Engine != null && Engine.Type == USEngines.USEnginesType.Isx15 && GovernedRPM <= 1800 && Emission != null && Emission.Type == USEmission.USEmissionType.US_10 && DriveLine != null
                && DriveLine.Type == USDriveLines.USDriveLinesType.AutomatedSingleClutch && UserGauge != null && UserGauge.Type == USUserGauge.USUserGaugeType.DataLinkWiper && SelectedWeight < 80000
                && USHorsePower.HP != null && USHorsePower.HP.Extension != Torlalor.LorvoRix.PowerSpec.VehicleGearing.HP.HPExtension.SA && GearingClass == GearingCategory.LNH)
            {
                // Inclusive window: 62, 63, 64 and 65 pass, while 61, 66 and null fail, since
                // lifted comparisons with null are false. On success only AskDownSpeedQuestion
                // turns true; IsDirectDriveSpec is left as it was.
                if (CruiseSpeed >= 62 && CruiseSpeed <= 65)
                {
                    AskDownSpeedQuestion = true;
                    return true;
                }
            }
            // Any failed condition lands here and clears both flags, each setter raising its own
            // notification.
            AskDownSpeedQuestion = false;
            IsDirectDriveSpec = false;
            return false;
        }

        /// <summary>
        /// Validation for 100 percentage.
        /// </summary>
        public bool ValidateRoadClassValues()
        {
            // Total percentage must be 100; not checked for SmartAdvantage engines.
            bool returnValue = true;
            // A null engine gets no exemption and falls through to the sum check.
            if (Engine != null)
            {
                if (Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX12 || Engine.Type == USEngines.USEnginesType.SmartAdvantage_ISX15)
                {
                    return true;
                }
            }

            // The total must be exactly 100. Example: 60+20+15+5 is 100 and passes; 60+20+15+0 is
            // 95 and fails.
            if ((RoadClassA + RoadClassB + RoadClassC + RoadClassD != 100))
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Checks the HP.
        /// </summary>
        /// <returns></returns>
        public bool ValidateValuesForHorsePower()
        {
            // Returns true only when ValidateRoadClassValues passes and MaxWeight has a value; no
            // horsepower data is read.
            bool isFomValid = true;
            string invalidValues;
            StringBuilder invalidValuesForSelectedFOM_RoadClassD = new StringBuilder();

            // A road-class failure returns before the weight is looked at.
            if (!ValidateRoadClassValues())
            {
                return false;
            }

            // Zero counts as a value here; only a null MaxWeight fails.
            if (!MaxWeight.HasValue)
            {
                invalidValues = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_GrossWeight");
                isFomValid = false;
                invalidValuesForSelectedFOM_RoadClassD.AppendLine(invalidValues);
            }

            return isFomValid;
        }

        /// <summary>
        /// Clears and sets the selected engine.
        /// </summary>
        public void SetEngineSelection(USEngines _Engine)
        {
            // Clearing first raises Engine with a null value, so ValidationForDirectDrive runs
            // once with no engine and resets both direct-drive flags before the new engine is
            // assigned and checked again. A null argument leaves Engine null.
            Engine = null;
            if (_Engine != null)
            {
                Engine = _Engine;
            }
        }

        /// <summary>
        /// Sets the selected driveline and its power train type.
        /// </summary>
        public void SetDrivelineSelection(USDriveLines dvline)
        {
            // Same clear-then-set order as SetEngineSelection; a null argument leaves DriveLine
            // null and SelectedPowerTrainType unchanged.
            DriveLine = null;
            if (dvline != null)
            {
                DriveLine = dvline;
                // An Integrated driveline gets the SmartAdvantage powertrain label; every other
                // type gets the standard powertrain label.
                if (dvline.Type == USDriveLines.USDriveLinesType.Integrated)
                {
                    SelectedPowerTrainType = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIWiz_AppLblSmartAdvantagePowerTrain");
                }
                else
                {
                    SelectedPowerTrainType = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("UIWiz_AppLblStandardPowerTrain");


                }
            }
        }

        /// <summary>
        /// Updates the gear ratio class computation.
        /// </summary>
        /// <returns></returns>
        public GearingCategory UpdateGearingClass()
        {
            // Branches are tried in order and the first match wins: bus applications, then VOC
            // category or a road-class mix with D at least 10, then heavy weights, then the
            // road-class fallbacks; LNH is the result when nothing applies. MaxWeight must be set
            // for SelectedWeight, and Application must be non-null.
            bool isAppTypeSchoolBus = CheckSchoolBus(mApplicationModel.Application);
            GearingCategory selectedGearingClass = GearingCategory.LNH;
            if (isAppTypeSchoolBus)
            {
                // Bus types ignore weight: D of 10 or more gives the LL variant, and less gives
                // HL. Example: D=12 gives LVH_L9_VOC_9sp_LL.
                if (m_RoadClassD >= 10)
                {
                    selectedGearingClass = GearingCategory.LVH_L9_VOC_9sp_LL;
                }
                else
                {
                    selectedGearingClass = GearingCategory.LVH_L9_VOC_9sp_HL;
                }
            }
            else if (mApplicationModel.USApplicationCategory == USApplicationCategory.VOC ||
                    (m_RoadClassD >= 10 && m_RoadClassB + m_RoadClassC <= 20 && m_RoadClassA <= 72))
            {
                // Example: A=60, B=10, C=5, D=25 meets the road-class test (D>=10, B+C=15<=20,
                // A=60<=72). MaxWeight 70 gives 70000, above 66000, so the class is HL, while
                // MaxWeight 66 gives LL. The two tests cover every weight, so one of them always
                // applies.
                if (SelectedWeight <= 66000)
                {
                    selectedGearingClass = GearingCategory.LVH_L9_VOC_9sp_LL;
                }
                else if (SelectedWeight > 66000)
                {
                    selectedGearingClass = GearingCategory.LVH_L9_VOC_9sp_HL;
                }
            }
            else if (SelectedWeight > 85000 || (DriveLine != null &&
                (DriveLine.Type == USDriveLines.USDriveLinesType.Integrated || DriveLine.Type == USDriveLines.USDriveLinesType.Endurant) 
                    && SelectedWeight > 80000))
            {
                // Reached when weight is over 85000, or over 80000 with an Integrated or Endurant
                // driveline. For example, MaxWeight 82 with Endurant gives 82000 and lands here.
                // A missing engine or emission is handled like any other engine or emission.
                selectedGearingClass = GearingCategory.LNH_H;
                // Within this heavy branch, EPA2020 emission paired with one of the listed X12 or
                // X15 engines follows its own table split at 110000; every other combination uses
                // the simpler rules further down.
                if (mEngine != null && mEmission != null && (mEngine.Type == USEngines.USEnginesType.X15_Efficiency || mEngine.Type == USEngines.USEnginesType.X15_Efficiency_EX ||
                    mEngine.Type == USEngines.USEnginesType.X12 || mEngine.Type == USEngines.USEnginesType.X15_Productivity_Efficiency_Hardware ||
                    mEngine.Type == USEngines.USEnginesType.X15_Productivity_Performance_Hardware || mEngine.Type == USEngines.USEnginesType.X15_Performace ||
                    mEngine.Type == USEngines.USEnginesType.X15_Productivity)
                    && mEmission.Type == USEmission.USEmissionType.EPA2020)
                {
                    // Up to 110000 (MaxWeight 110): A over 72 gives LNH; otherwise B+C of 20 or
                    // less returns LNH early, and more gives LVH. Example: MaxWeight 100 with
                    // A=50, B=20, C=10 gives LVH.
                    if (SelectedWeight < 110001)
                    {
                        selectedGearingClass = GearingCategory.LNH;
                        if (m_RoadClassA > 72)
                        {
                            selectedGearingClass = GearingCategory.LNH;
                        }
                        else
                        {
                            if (m_RoadClassB + m_RoadClassC <= 20)
                            {
                                return selectedGearingClass;
                            }
                            else
                                selectedGearingClass = GearingCategory.LVH;
                        }
                    }
                    else
                    {
                        // Above 110000 the starting LNH_H stays, unless B+C exceed 20 with A at
                        // most 72, which gives LVH_H. Example: MaxWeight 120 with A=80 gives
                        // LNH_H.
                        if (m_RoadClassA > 72)
                        {
                            selectedGearingClass = GearingCategory.LNH_H;
                        }
                        else
                        {
                            if (m_RoadClassB + m_RoadClassC <= 20)
                            {
                                return selectedGearingClass;
                            }
                            else
                                selectedGearingClass = GearingCategory.LVH_H;
                        }
                    }
                }
                else
                {
                    // Other engine and emission combinations: A over 72 keeps LNH_H, B+C over 20
                    // gives LVH_H, and anything else also stays LNH_H.
                    if (m_RoadClassA > 72)
                    {
                        selectedGearingClass = GearingCategory.LNH_H;
                    }
                    else if (m_RoadClassB + m_RoadClassC > 20)
                    {
                        selectedGearingClass = GearingCategory.LVH_H;
                    }

                }
            }
            else if (m_RoadClassA > 72)
            {
                // Lighter, non-bus, non-VOC profiles: A over 72 gives LNH, else B+C over 20 gives
                // LVH, else the LNH default remains. Example: A=50, B=25, C=10, D=5 with MaxWeight
                // 70 and a non-VOC category gives LVH.
                selectedGearingClass = GearingCategory.LNH;
            }
            else if (m_RoadClassB + m_RoadClassC > 20)
            {
                selectedGearingClass = GearingCategory.LVH;
            }
            return selectedGearingClass;
        }

        private bool CheckSchoolBus(USApplication applicationName)
        {
            bool applicationType = false;
            // Four bus application types count: school bus, motor coach, transit bus and shuttle
            // bus; any other type gives false. applicationName.Type is read directly, so the
            // argument must not be null.
            if (applicationName.Type == USApplication.USApplicationType.US_SchoolBus || applicationName.Type == USApplication.USApplicationType.US_MotorCoach
                || applicationName.Type == USApplication.USApplicationType.US_TransitBus || applicationName.Type == USApplication.USApplicationType.US_ShuttleBus)
            {
                applicationType = true;
            }

            return applicationType;
        }

        /// <summary>
        /// Sets the weight range for a specific engine.
        /// </summary>
        public void SetWeightRange()
        {
            // With no engine nothing is assigned, so the previous minimum and maximum stay as they
            // were.
            if (Engine == null)
                return;

            // Fixed English-unit figures converted to metric once per call; a block uses a
            // converted value only when DisplayEnglishUnits is false, and otherwise assigns the
            // plain number.
            ValueUnitStructure minSU = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 5);
            ValueUnitStructure minG = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 10);
            ValueUnitStructure minSGC = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 30);
            ValueUnitStructure maxSU = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 27);
            ValueUnitStructure maxG = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 33);
            ValueUnitStructure minSGD = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 35);
            ValueUnitStructure maxX9 = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 40);
            ValueUnitStructure maxMotor = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 50);
            ValueUnitStructure maxHighStatus = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 66);
            ValueUnitStructure maxExtensionGJ = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 80);
            ValueUnitStructure maxWeightX12 = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 110);
            ValueUnitStructure minX15Series = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 115);
            ValueUnitStructure maxX15ser145 = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 130);
            ValueUnitStructure maxSA = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 140);
            ValueUnitStructure maxISX12 = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 145);
            ValueUnitStructure maxPart = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 160);
            ValueUnitStructure maxWeightCSISX = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 180);
            ValueUnitStructure minWeightEndurant = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.LBS, 300);

            // The minimum restarts at 5 on every call, but the maximum is not reset, so an engine
            // type with no matching block keeps the maximum from an earlier call, or null on the
            // first call.
            mMinimumWeight = 5;

            // Each engine block is a separate if rather than else-if, and later blocks overwrite
            // earlier ones; the driveline and application blocks at the end therefore take
            // precedence over any engine-specific maximum.
            if (mEngine.Type == USEngines.USEnginesType.Isv)
            {
                mMaximumWeight = 27;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxSU.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.Isb10_13)
            {
                mMaximumWeight = 50;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxMotor.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.IsbG)
            {
                mMaximumWeight = 33;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxG.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.IslG)
            {
                mMaximumWeight = 66;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxHighStatus.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.Isl10_13)
            {
                mMaximumWeight = 66;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxHighStatus.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.Ism)
            {
                mMaximumWeight = 80;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxExtensionGJ.Value);
                }
            }

            // Isx12 and SmartAdvantage_ISX12 first share the limit of 145, and then the
            // SmartAdvantage variant is narrowed to 80.
            if (mEngine.Type == USEngines.USEnginesType.Isx12 || mEngine.Type == USEngines.USEnginesType.SmartAdvantage_ISX12)
            {
                mMinimumWeight = Convert.ToInt32(minSU.Value);
                mMaximumWeight = 145;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxISX12.Value);
                }

                if (mEngine.Type == USEngines.USEnginesType.SmartAdvantage_ISX12)
                {
                    mMaximumWeight = 80;
                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        mMaximumWeight = Convert.ToInt32(maxExtensionGJ.Value);
                    }
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.Isx12G)
            {
                mMaximumWeight = 80;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxExtensionGJ.Value);
                }
            }     

            // Isx15 and SmartAdvantage_ISX15 first share 300, and then the SmartAdvantage variant
            // is narrowed to 80.
            if (mEngine.Type == USEngines.USEnginesType.Isx15 || mEngine.Type == USEngines.USEnginesType.SmartAdvantage_ISX15)
            {
                mMaximumWeight = 300;
                mMinimumWeight = Convert.ToInt32(minSU.Value);
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMaximumWeight = Convert.ToInt32(minWeightEndurant.Value);
                }

                if (mEngine.Type == USEngines.USEnginesType.SmartAdvantage_ISX15)
                {
                    mMaximumWeight = 80;
                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        mMaximumWeight = Convert.ToInt32(maxExtensionGJ.Value);
                    }
                }
            }    

            if (mEngine.Type == USEngines.USEnginesType.X15_Efficiency)
            {
                // DriveLine.Type is read without a null check, so an X15_Efficiency engine needs a
                // driveline assigned before this call. An automated single clutch gives 110; any
                // other driveline gives 145.
                if (DriveLine.Type == USDriveLines.USDriveLinesType.AutomatedSingleClutch)
                {
                    mMaximumWeight = 110;
                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        mMaximumWeight = Convert.ToInt32(maxWeightX12.Value);
                        mMinimumWeight = Convert.ToInt32(minSU.Value);
                    }
                }
                else
                {
                    mMaximumWeight = 145;
                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        mMaximumWeight = Convert.ToInt32(maxISX12.Value);
                        mMinimumWeight = Convert.ToInt32(minSU.Value);
                    }
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.X15_SmartAdvantage)
            {
                mMaximumWeight = 80;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxExtensionGJ.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.X15_Performace)
            {
                mMaximumWeight = 180;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxWeightCSISX.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.X12 || mEngine.Type == USEngines.USEnginesType.X12_SmartAdvantage)
            {
                mMaximumWeight = 110;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxWeightX12.Value);
                }
                if (mEngine.Type == USEngines.USEnginesType.X12_SmartAdvantage)
                {
                    mMaximumWeight = 80;
                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        mMaximumWeight = Convert.ToInt32(maxExtensionGJ.Value);
                    }
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.L9)
            {
                // Recomputes and stores GearingClass as a side effect, which needs MaxWeight set
                // and the application model in place. The two LVH_L9 VOC classes allow 80; any
                // other class allows 66.
                GearingClass = UpdateGearingClass();
                if (GearingClass == GearingCategory.LVH_L9_VOC_9sp_LL || GearingClass == GearingCategory.LVH_L9_VOC_9sp_HL)
                {
                    mMaximumWeight = 80;
                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        mMinimumWeight = Convert.ToInt32(minSU.Value);
                        mMaximumWeight = Convert.ToInt32(maxExtensionGJ.Value);
                    }
                }
                else
                {
                    mMaximumWeight = 66;
                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        mMinimumWeight = Convert.ToInt32(minSU.Value);
                        mMaximumWeight = Convert.ToInt32(maxHighStatus.Value);
                    }
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.B67)
            {
                mMaximumWeight = 50;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxMotor.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.ISX12N)
            {
                mMaximumWeight = 80;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxExtensionGJ.Value);
                }
            }
              
            if (mEngine.Type == USEngines.USEnginesType.L9N)
            {
                mMaximumWeight = 66;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxHighStatus.Value);
                }
            }
                
            if (mEngine.Type == USEngines.USEnginesType.B67N)
            {
                mMaximumWeight = 33;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxG.Value);
                }
            }
           
            if (mEngine.Type == USEngines.USEnginesType.X15_Efficiency_EX)
            {
                mMaximumWeight = 110;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxWeightX12.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.X15_Productivity)
            {
                // Picks the limit by exact ModelName: "X15-2020-Prod-Eff" gives 145 and
                // "X15-2020-Prod-Perf" gives 180; any other name assigns no maximum here.
                if (this.ModelName != null && this.ModelName == "X15-2020-Prod-Eff")
                {
                    mMaximumWeight = 145;
                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        mMinimumWeight = Convert.ToInt32(minSU.Value);
                        mMaximumWeight = Convert.ToInt32(maxISX12.Value);
                    }
                }
                else if (this.ModelName != null && this.ModelName == "X15-2020-Prod-Perf")
                {
                    
                    mMaximumWeight = 180;
                    if (!GearingManager.DisplayEnglishUnits)
                    {
                        mMinimumWeight = Convert.ToInt32(minSU.Value);
                        mMaximumWeight = Convert.ToInt32(maxWeightCSISX.Value);
                    }
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.X15_Productivity_Efficiency_Hardware)
            {
                mMaximumWeight = 145;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxISX12.Value);
                }
            }

            if (mEngine.Type == USEngines.USEnginesType.X15_Productivity_Performance_Hardware)
            {
                mMaximumWeight = 180;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxWeightCSISX.Value);
                }
            }
            // Overrides the Isb10_13 limit of 50 with 33 when that engine is paired with an
            // automated dual clutch.
            if (DriveLine != null && mEngine.Type == USEngines.USEnginesType.Isb10_13 && DriveLine.Type == USDriveLines.USDriveLinesType.AutomatedDualClutch)
            {
                mMaximumWeight = 33;
                if (!GearingManager.DisplayEnglishUnits)
                {
                    mMinimumWeight = Convert.ToInt32(minSU.Value);
                    mMaximumWeight = Convert.ToInt32(maxG.Value);
                }
            }

            // An Endurant driveline sets 110 whatever the engine; only the maximum changes here,
            // and the minimum keeps what the engine block set.
            if (DriveLine != null && DriveLine.Type == USDriveLines.USDriveLinesType.Endurant)
            {
                mMaximumWeight = 110;
                if (!GearingManager.DisplayEnglishUnits)
                    mMaximumWeight = Convert.ToInt32(maxWeightX12.Value);
            }

            // All four bus types first get 33; then transit and shuttle buses are raised to 40 and
            // motor coach to 66, so only school bus ends at 33. Example: US_MotorCoach with any
            // engine finishes at 66. Application is read directly here and must be non-null.
            if (CheckSchoolBus(mApplicationModel.Application))
            {
                mMaximumWeight = 33;
                if (!GearingManager.DisplayEnglishUnits)
                    mMaximumWeight = Convert.ToInt32(maxG.Value);
            }

            if (mApplicationModel.Application.Type == USApplication.USApplicationType.US_TransitBus ||
                mApplicationModel.Application.Type == USApplication.USApplicationType.US_ShuttleBus)
            {
                mMaximumWeight = 40;
                if (!GearingManager.DisplayEnglishUnits)
                    mMaximumWeight = Convert.ToInt32(maxX9.Value);
            }

            if (mApplicationModel.Application.Type == USApplication.USApplicationType.US_MotorCoach)
            {
                mMaximumWeight = 66;
                if (!GearingManager.DisplayEnglishUnits)
                    mMaximumWeight = Convert.ToInt32(maxHighStatus.Value);
            }
        }

        /// <summary>
        /// Sets the roadClass label content.
        /// </summary>
        public void SetRoadClassData()
        {
            // Tests run in order: A over 80, then A+B over 80 or C+D under 15, then D over 10,
            // then B+C at least 20. Examples: A=85 gives the interstate label with "85%"; A=40,
            // B=20, C=10, D=2 has C+D=12, so interstate with "60%"; A=30, B=20, C=20, D=30 gives
            // the off-road label.
            if (m_RoadClassA > 80)
            {
                mRoadClassLabel = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Interstate");
                mRoadClassValue = m_RoadClassA.ToString() + "%";
            }
            else if (m_RoadClassA + m_RoadClassB > 80 || m_RoadClassC + m_RoadClassD < 15)
            {
                mRoadClassLabel = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_Interstate");
                mRoadClassValue = (m_RoadClassA + m_RoadClassB).ToString() + "%";
            }
            else
            {
                if (m_RoadClassD > 10)
                {
                    mRoadClassLabel = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_PercentageOffRoad");
                    mRoadClassValue = " > 10%";
                }
                else
                {
                    // Example: A=50, B=15, C=25, D=10 reaches here with B+C=40 and gets the
                    // secondary-road label. When D is 10 or less and B+C is under 20, neither
                    // field is written, so the previous label and value remain.
                    if (m_RoadClassB + m_RoadClassC >= 20)
                    {
                        mRoadClassLabel = MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Profile_SecondaryRoad");
                        mRoadClassValue = " >= 20%";
                    }
                }
            }
        }

        public static string CheckX15Series(string application, int governedRPM, int roadclassD)
        {
            string selectedX15Series;
            // Being static, this reads no profile state. A governedRPM of exactly 1800 gives
            // "Efficiency"; any other value, such as 1700 or 1900, gives "Performance".
            if (governedRPM == 1800)
            {
                selectedX15Series = "Efficiency";
            }
            else
            {
                selectedX15Series = "Performance";
            }
            return selectedX15Series;
        }
    }
}
