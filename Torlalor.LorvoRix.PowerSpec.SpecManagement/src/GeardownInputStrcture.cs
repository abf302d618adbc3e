/*
 * Holds the engine, transmission and vehicle inputs for geardown as a mutable value type, and
 * derives the torque-peak RPM from the engine type. A constructor seeds the ratios, tire size and
 * road governor speed, either from arguments or by parsing a string array. SetTorquePeakRPM or
 * SetTorquePeakRPM_FeatureSpec then fills TorquePeakRPM; the first also sets EngineYear, IsISX15
 * and IsFamily1 from the current engine profile before choosing. SetValue updates one input at a
 * time by kind. Because this is a struct, a change made through a copy, such as one returned by a
 * property getter or a list indexer, does not reach the stored value.
 */
using System;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    public struct GeardownInputStrcture
    {
        #region private fields

        //engine specfic data
        private EngineType m_EngineType;
        /// <summary>
        /// Every constructor leaves this at 0.0, and only the property or SetValue with
        /// Engine_Govener_Speed changes it; the first constructor's speed argument goes to the road
        /// governor speed instead.
        /// </summary>
        private double m_EngineGovernerSpeed;
        private bool m_IsISX15;
        /// <summary>
        /// Set by the first constructor, then by SetTorquePeakRPM for ISX15 engines and by
        /// SetTorquePeakRPM_FeatureSpec for ISX15 under US07; in those ISX15 paths it picks 1000
        /// rather than 1200 as the torque-peak RPM.
        /// </summary>
        private bool m_IsFamily1;
        /// <summary>
        /// Exposed through the property named Question, and set by SetValue with Question_Id.
        /// </summary>
        private int m_QuestionId;
        private int m_TorquePeakRPM;
        /// <summary>
        /// Zero from every constructor except the first; SetTorquePeakRPM overwrites it with one of
        /// two fixed year values before choosing the RPM.
        /// </summary>
        private int m_EngineYear;

        //transmission specific data
        private Transmission_Type m_TransmissionType;

        //vehicle specific data
        private double m_TopGearRatio;
        private double m_GearDownRatio;
        private double m_RoadGovernerSpeed;
        private double m_RearAxleRatio;
        private double m_TireSize;
        /// <summary>
        /// Empty from every constructor except the one taking gearingClass, so it is not null
        /// unless a caller assigns null through the property.
        /// </summary>
        private string m_GearingClass;
        /// <summary>
        /// Every constructor starts this at English.
        /// </summary>
        private FeatureSpecUOM m_UomSetting;

        #endregion private fields

        #region public propeties

        /// <summary>
        /// Get or Set property for the field EngineType
        /// </summary>
        public EngineType EngineType
        {
            get { return m_EngineType; }
            set { m_EngineType = value; }
        }

        /// <summary>
        /// Get or Set property for the field EngineGovernerSpeed
        /// </summary>
        public double EngineGovernerSpeed
        {
            get { return m_EngineGovernerSpeed; }
            set { m_EngineGovernerSpeed = value; }
        }

        /// <summary>
        /// Get or Set property for the field TransmissionType
        /// </summary>
        public Transmission_Type TransmissionType
        {
            get { return m_TransmissionType; }
            set { m_TransmissionType = value; }
        }

        /// <summary>
        /// Get or Set property for the field TopGearRatio
        /// </summary>
        public double TopGearRatio
        {
            get { return m_TopGearRatio; }
            set { m_TopGearRatio = value; }
        }

        /// <summary>
        /// Get or Set property for the field GearDownRatio
        /// </summary>
        public double GearDownRatio
        {
            get { return m_GearDownRatio; }
            set { m_GearDownRatio = value; }
        }

        /// <summary>
        /// Get or Set property for the field RoadGovernerSpeed
        /// </summary>
        public double RoadGovernerSpeed
        {
            get { return m_RoadGovernerSpeed; }
            set { m_RoadGovernerSpeed = value; }
        }

        /// <summary>
        /// Get or Set property for the field RearAxleRatio
        /// </summary>
        public double RearAxleRatio
        {
            get { return m_RearAxleRatio; }
            set { m_RearAxleRatio = value; }
        }

        /// <summary>
        /// Get or Set property for the field TireSize
        /// </summary>
        public double TireSize
        {
            get { return m_TireSize; }
            set { m_TireSize = value; }
        }

        /// <summary>
        /// Get or Set property for the field IsFamily1
        /// </summary>
        public bool IsFamily1
        {
            get { return m_IsFamily1; }
            set { m_IsFamily1 = value; }
        }

        /// <summary>
        /// Get or Set property for the field Question
        /// </summary>
        public int Question
        {
            get { return m_QuestionId; }
            set { m_QuestionId = value; }
        }

        /// <summary>
        /// Get or Set property for the field TorquePeakRPM
        /// </summary>
        public int TorquePeakRPM
        {
            get { return m_TorquePeakRPM; }
            set { m_TorquePeakRPM = value; }
        }

        /// <summary>
        /// Get or Set property for the field IsISX15
        /// </summary>
        public bool IsISX15
        {
            get { return m_IsISX15; }
            set { m_IsISX15 = value; }
        }

        /// <summary>
        /// Get or Set property for the field EngineYear
        /// </summary>
        public int EngineYear
        {
            get { return m_EngineYear; }
            set { m_EngineYear = value; }
        }

        /// <summary>
        /// Get or Set property for the field GearingClass
        /// </summary>
        public string GearingClass
        {
            get { return m_GearingClass; }
            set { m_GearingClass = value; }
        }

        /// <summary>
        /// Get or Set property for the field UOM_Setting
        /// </summary>
        public FeatureSpecUOM UOM_Setting
        {
            get { return m_UomSetting; }
            set { m_UomSetting = value; }
        }

        #endregion public propeties

        #region constructor

        /// <summary>
        /// Constructor for the GeardownInputStrcture
        /// </summary>
        public GeardownInputStrcture(EngineType engine, double speed, double topGear, double gearDown,
                                     double axle, double tire, bool isISX15, int qnid, bool isFamily1, int engineYear)
        {
            // A struct constructor has to assign every field before it returns, so each field gets
            // a value here, even where a later line overwrites it.
            m_EngineGovernerSpeed = 0.0;
            m_RoadGovernerSpeed = 0.0;
            m_TopGearRatio = 0.0;
            m_GearDownRatio = 0.0;
            m_RearAxleRatio = 0.0;
            m_TireSize = 0.0;
            m_TransmissionType = Transmission_Type.NONE;
            m_EngineType = engine;
            m_RoadGovernerSpeed = speed;
            m_TopGearRatio = topGear;
            m_GearDownRatio = gearDown;
            m_RearAxleRatio = axle;
            m_TireSize = tire;
            m_GearingClass = String.Empty;
            m_UomSetting = FeatureSpecUOM.English;
            m_IsISX15 = isISX15;
            m_QuestionId = qnid;
            m_IsFamily1 = isFamily1;
            m_TorquePeakRPM = 0;
            // TorquePeakRPM stays zero here; SetTorquePeakRPM or
            // SetTorquePeakRPM_FeatureSpec fills it later.
            m_EngineYear = engineYear;
        }

        public void SetTorquePeakRPM(EngineType engineType)
        {
            // The profile type chooses which rules set the engine year and the ISX15 flags. Both
            // branches first reset the year to the base value, so whatever year the constructor
            // was given is replaced.
            EngineProfile engineProfile = EngineProfile.GetEngineProfile();
            // On a Basic profile, an emission-level English value of 8 moves the year to the later
            // value for any engine type. The ISX15 flags are only ever set to true here, so a true
            // value left by the constructor stays.
            if (engineProfile.ProfileType == ProfileType.Basic)
            {
                m_EngineYear = 2010;
                if (engineType == EngineType.ISX15)
                {
                    m_IsISX15 = true;
                }
                // On a Basic profile, Family1 depends only on the horsepower answer's English
                // value being 0, not on a parsed horsepower.
                if ((engineType == EngineType.ISX15) && (engineProfile.FullProfileList[QuestionId.Horsepower].EnglishValue == 0))
                {
                    m_IsFamily1 = true;
                }
                if (engineProfile.FullProfileList[QuestionId.EmissionLevel].EnglishValue == 8)
                {
                    m_EngineYear = 2013;
                }
            }
            else
            {
                // Other profiles change the flags only for ISX15, and move the year only when that
                // engine also has emission value 8; every other engine keeps the base year.
                m_EngineYear = 2010;
                if ((engineType != EngineType.Unknown) && (engineType == EngineType.ISX15))
                {
                    m_IsISX15 = true;
                    if (engineProfile.FullProfileList[QuestionId.EmissionLevel].EnglishValue == 8)
                    {
                        m_EngineYear = 2013;
                        int horsepower;
                        // The horsepower label is parsed as an int. For example, "450" gives 450,
                        // which is at or under 475, so IsFamily1 becomes true, while "500" leaves
                        // IsFamily1 as it was. A label that does not parse falls back to the
                        // English value being 0, and that fallback can also set the flag to false.
                        if (int.TryParse(engineProfile.FullProfileList[QuestionId.Horsepower].EnglishLabel, out horsepower))
                        {
                            if (horsepower <= 475)
                            {
                                m_IsFamily1 = true;
                            }
                        }
                        else
                        {
                            m_IsFamily1 = (engineProfile.FullProfileList[QuestionId.Horsepower].EnglishValue == 0);
                        }
                    }
                }
            }

            // Most groups below test the stored EngineType, but ISM_423, X15, X14 and the year
            // fallback test the engineType argument. When the two differ, the result depends on
            // which test comes first; the first matching group wins.
            if ((EngineType == EngineType.ISM_500) || (EngineType == EngineType.ISM_400))
            {
                m_TorquePeakRPM = 1000;
            }
            else if (EngineType == EngineType.ISX425F)
            {
                m_TorquePeakRPM = 1150;
            }
            else if (EngineType == EngineType.C450)
            {
                m_TorquePeakRPM = 1400;
            }
            else if (EngineType == EngineType.ISL9_450)
            {
                m_TorquePeakRPM = 1600;
            }
            else if ((EngineType == EngineType.ISC_260) || (EngineType == EngineType.ISC_380) || (EngineType == EngineType.ISC_285) ||
                     (EngineType == EngineType.ISC_270) || (EngineType == EngineType.ISG_12) || (EngineType == EngineType.ISX_WH) ||
                     (EngineType == EngineType.ISC8_9_270))
            {
                m_TorquePeakRPM = 1400;
            }
            else if ((EngineType == EngineType.ISX_400) || (EngineType == EngineType.ISX_500) || (EngineType == EngineType.ISX_425) ||
                     (EngineType == EngineType.ISX_475))
            {
                m_TorquePeakRPM = 1600;
            }
            else if ((EngineType == EngineType.ISL450_400) || (EngineType == EngineType.ISL340_240))
            {
                m_TorquePeakRPM = 1200;
            }
            else if ((EngineType == EngineType.ISC_335) || (EngineType == EngineType.ISL_330) || (EngineType == EngineType.ISC_360) ||
                     (EngineType == EngineType.ISL_350) || (EngineType == EngineType.ISC_400))
            {
                m_TorquePeakRPM = 1100;
            }
            else if ((EngineType == EngineType.ISC_375) || (EngineType == EngineType.ISL_375))
            {
                m_TorquePeakRPM = 1300;
            }
            else if (engineType == EngineType.ISM_423)
            {
                m_TorquePeakRPM = 1000;
            }
            else if ((engineType == EngineType.X15) || (engineType == EngineType.X14))
            {
                m_TorquePeakRPM = 1000;
            }
            else if (((engineType != EngineType.Unknown) && (EngineYear == 2010)) || (EngineYear == 2013))
            {
                if (m_IsISX15)
                {
                    if (EngineYear == 2010)
                    {
                        m_TorquePeakRPM = 1100;
                    }
                    else
                    {
                        if (IsFamily1)
                        {
                            m_TorquePeakRPM = 1000;
                        }
                        else
                        {
                            m_TorquePeakRPM = 1200;
                        }
                    }
                }
                else
                {
                    // Any engine not matched above and not flagged ISX15 gets 1100, in either
                    // year.
                    m_TorquePeakRPM = 1100;
                }
            }
            else
            {
                m_TorquePeakRPM = 1200;
            }
        }

        /// <summary>
        /// Unlike SetTorquePeakRPM, this reads no profile and leaves EngineType and EngineYear
        /// untouched. The RPM comes only from the engineType and emissionType arguments, and iHP is
        /// used only for ISX15 under US07.
        /// </summary>
        public void SetTorquePeakRPM_FeatureSpec(EngineType engineType, EmissionType emissionType, int iHP = 0)
        {
            switch (engineType)
            {
                case EngineType.ISX15:
                    {
                        switch (emissionType)
                        {
                            case EmissionType.US10:
                                {
                                    m_TorquePeakRPM = 1100;
                                    break;
                                }
                            case EmissionType.US07:
                                {
                                    // Only a value strictly below 475 counts as Family1 here, so
                                    // iHP 475 gives 1200, while a horsepower label of "475" in
                                    // SetTorquePeakRPM does give Family1. The default iHP of 0
                                    // gives 1000.
                                    m_IsFamily1 = (iHP < 475);
                                    if (IsFamily1)
                                    {
                                        m_TorquePeakRPM = 1000;
                                    }
                                    else
                                    {
                                        m_TorquePeakRPM = 1200;
                                    }
                                    break;
                                }
                            // ISX15 under any other emission type gets 1200 and leaves IsFamily1
                            // unchanged.
                            default:
                                {
                                    m_TorquePeakRPM = 1200;
                                    break;
                                }
                        }
                        break;
                    }
                case EngineType.ISC_330:
                case EngineType.ISM_423:
                case EngineType.ISL9_345:
                case EngineType.ISM_500:
                case EngineType.ISM_400:
                case EngineType.X15:
                case EngineType.X14:
                    {
                        m_TorquePeakRPM = 1000;
                        break;
                    }
                case EngineType.ISB6_7_200:
                case EngineType.ISC_360:
                case EngineType.ISL_350:
                case EngineType.ISC_400:
                case EngineType.ISL_330:
                case EngineType.ISC_335:
                case EngineType.ISB6_7_230:
                    m_TorquePeakRPM = 1100;
                    break;
                case EngineType.ISX425F:
                    m_TorquePeakRPM = 1150;
                    break;
                case EngineType.NONE:
                case EngineType.Unknown:
                case EngineType.ISL450_400:
                case EngineType.ISL340_240:
                case EngineType.ISL450_400_B:
                case EngineType.ISL340:
                case EngineType.ISF5_9_240:
                case EngineType.ISX_485_NH:
                    m_TorquePeakRPM = 1200;
                    break;
                case EngineType.ISC_375:
                case EngineType.ISL_375:
                case EngineType.ISL_360:
                case EngineType.ISL_340:
                    m_TorquePeakRPM = 1300;
                    break;
                case EngineType.ISC_260:
                case EngineType.ISC_285:
                case EngineType.ISC_380:
                case EngineType.ISC_270:
                case EngineType.ISX_WH:
                case EngineType.ISG_12:
                case EngineType.ISC8_9_270:
                case EngineType.C400_I6_L10_GB:
                case EngineType.C450:
                    m_TorquePeakRPM = 1400;
                    break;
                case EngineType.ISX_400:
                case EngineType.ISX_500:
                case EngineType.ISX_425:
                case EngineType.ISX_475:
                case EngineType.ISBE4_5_185:
                case EngineType.ISB6_7_250:
                case EngineType.ISB6_7_280:
                case EngineType.ISB6_7_340:
                case EngineType.ISL9_450:
                case EngineType.ISC8_9_320:
                case EngineType.ISCXRd:
                case EngineType.ISF3_8_152:
                    m_TorquePeakRPM = 1600;
                    break;
                // NV_Industrial leaves TorquePeakRPM as it was, which is zero if nothing earlier
                // set it.
                case EngineType.NV_Industrial:
                    break;
                default:
                    // Unknown has its own case above, so here only the emission type matters: US10
                    // or US07 gives 1100, and anything else gives 1200.
                    if (((engineType != EngineType.Unknown) && (emissionType == EmissionType.US10)) || (emissionType == EmissionType.US07))
                    {
                        m_TorquePeakRPM = 1100;
                    }
                    else
                    {
                        m_TorquePeakRPM = 1200;
                    }
                    break;
            }
        }

        /// <summary>
        /// Alternate constructor for the GeardownInputStrcture
        /// </summary>
        public GeardownInputStrcture(EngineType engine, String[] gcQnData)
        {
            // gcQnData must hold at least six parseable numbers: element 0 is the road governor
            // speed, 2 the top gear ratio, 3 the geardown ratio, 4 the tire size and 5 the rear
            // axle ratio; element 1 is not read. Double.Parse follows the current culture and
            // throws on a null or malformed entry, and a shorter array throws
            // IndexOutOfRangeException.
            m_EngineGovernerSpeed = 0.0;
            m_RoadGovernerSpeed = 0.0;
            m_TopGearRatio = 0.0;
            m_GearDownRatio = 0.0;
            m_RearAxleRatio = 0.0;
            m_TireSize = 0.0;
            m_TransmissionType = Transmission_Type.NONE;
            m_EngineType = engine;
            m_RoadGovernerSpeed = System.Double.Parse(gcQnData[0]);
            m_TopGearRatio = System.Double.Parse(gcQnData[2]);
            m_GearDownRatio = System.Double.Parse(gcQnData[3]);
            m_TireSize = System.Double.Parse(gcQnData[4]);
            m_RearAxleRatio = System.Double.Parse(gcQnData[5]);
            m_GearingClass = String.Empty;
            m_UomSetting = FeatureSpecUOM.English;
            m_IsISX15 = false;
            m_QuestionId = 0;
            m_IsFamily1 = false;
            m_TorquePeakRPM = 0;
            m_EngineYear = 0;
        }

        /// <summary>
        /// Alternate constructor for the GeardownInputStrcture
        /// </summary>
        public GeardownInputStrcture(EngineType engine)
        {
            // Every numeric input starts at zero, so callers fill the ratios and tire size through
            // the properties or SetValue before the value is used.
            m_EngineGovernerSpeed = 0.0;
            m_RoadGovernerSpeed = 0.0;
            m_TopGearRatio = 0.0;
            m_GearDownRatio = 0.0;
            m_RearAxleRatio = 0.0;
            m_TireSize = 0.0;
            m_TransmissionType = Transmission_Type.NONE;
            m_EngineType = engine;
            m_GearingClass = String.Empty;
            m_UomSetting = FeatureSpecUOM.English;
            m_QuestionId = 0;
            m_IsISX15 = false;
            m_IsFamily1 = false;
            m_TorquePeakRPM = 0;
            m_EngineYear = 0;
        }

        /// <summary>
        /// Alternate constructor for the GeardownInputStrcture
        /// </summary>
        public GeardownInputStrcture(string input)
        {
            // Produces the same defaults as the engine-only constructor, with EngineType set to
            // NONE.
            m_EngineGovernerSpeed = 0.0;
            m_RoadGovernerSpeed = 0.0;
            m_TopGearRatio = 0.0;
            m_GearDownRatio = 0.0;
            m_RearAxleRatio = 0.0;
            m_TireSize = 0.0;
            m_TransmissionType = Transmission_Type.NONE;
            m_EngineType = EngineType.NONE;
            m_GearingClass = String.Empty;
            m_UomSetting = FeatureSpecUOM.English;
            m_QuestionId = 0;
            m_IsISX15 = false;
            m_IsFamily1 = false;
            m_TorquePeakRPM = 0;
            m_EngineYear = 0;
        }

        /// <summary>
        /// Alternate constructor for the GeardownInputStrcture
        /// </summary>
        public GeardownInputStrcture(string gearingClass, String[] gcQnData)
        {
            // Uses the same array layout as the engine-and-array constructor, but fixes EngineType
            // to NV_Industrial and keeps the gearing class. SetTorquePeakRPM_FeatureSpec leaves
            // the RPM at zero for NV_Industrial.
            m_EngineGovernerSpeed = 0.0;
            m_RoadGovernerSpeed = 0.0;
            m_TopGearRatio = 0.0;
            m_GearDownRatio = 0.0;
            m_RearAxleRatio = 0.0;
            m_TireSize = 0.0;
            m_TransmissionType = Transmission_Type.NONE;
            m_EngineType = EngineType.NV_Industrial;
            m_RoadGovernerSpeed = System.Double.Parse(gcQnData[0]);
            m_TopGearRatio = System.Double.Parse(gcQnData[2]);
            m_GearDownRatio = System.Double.Parse(gcQnData[3]);
            m_TireSize = System.Double.Parse(gcQnData[4]);
            m_RearAxleRatio = System.Double.Parse(gcQnData[5]);
            m_GearingClass = gearingClass;
            m_UomSetting = FeatureSpecUOM.English;
            m_QuestionId = 0;
            m_IsISX15 = false;
            m_IsFamily1 = false;
            m_TorquePeakRPM = 0;
            m_EngineYear = 0;
        }
        #endregion constructor


        /// <summary>
        /// Routes a numeric input to its field by kind. Transmission_Type, IsFamily1 and any
        /// unlisted kind do nothing here; Engine_Type and Transmission_Type take effect only
        /// through the object overload.
        /// </summary>
        public void SetValue(Geardown_Input_Type input, double value)
        {
            switch (input)
            {
                case Geardown_Input_Type.Top_Gear_Ratio:
                    this.TopGearRatio = value;
                    break;
                case Geardown_Input_Type.Gear_Down_Ratio:
                    this.GearDownRatio = value;
                    break;
                case Geardown_Input_Type.Rear_Axle_Ratio:
                    this.RearAxleRatio = value;
                    break;
                case Geardown_Input_Type.Tire_Size:
                    this.TireSize = value;
                    break;
                case Geardown_Input_Type.Engine_Govener_Speed:
                    this.EngineGovernerSpeed = value;
                    break;
                case Geardown_Input_Type.Torque_Peak_RPM:
                    // int.Parse on the double's string form accepts only whole values: 1100.0
                    // prints as "1100" and parses, but 1100.5 prints as "1100.5" and throws
                    // FormatException.
                    m_TorquePeakRPM = int.Parse(value.ToString());
                    break;
                case Geardown_Input_Type.Question_Id:
                    this.Question = int.Parse(value.ToString());
                    break;
                case Geardown_Input_Type.Transmission_Type:
                case Geardown_Input_Type.IsFamily1:
                default:
                    break;
            }
        }
        /// <summary>
        /// Object overload for enum inputs: the engine type and the transmission type. The value
        /// must be unboxable to the target enum or the cast throws.
        /// </summary>
        public void SetValue(Geardown_Input_Type input, Object value)
        {
            // Any kind other than these two is ignored without error.
            switch (input)
            {
                case Geardown_Input_Type.Engine_Type:
                    EngineType = ((EngineType)value);
                    break;
                case Geardown_Input_Type.Transmission_Type:
                    TransmissionType = ((Transmission_Type)value);
                    break;
            }
        }
    }
}
