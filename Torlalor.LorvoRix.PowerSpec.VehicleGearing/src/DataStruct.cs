/*
 * Plain data holders for the gearing module. CurrentProfile carries the selected engine and its
 * per-profile values, limits and road-class numbers as settable properties.
 * RecommendationTextStruct bundles a master text with its arguments and per-part colors.
 * QuestionEntryStructure describes one question entry with a default value and a range.
 * EquipmentModelStruct holds the string lists for equipment choices. Only IsSmartEngine derives
 * anything; every other member just stores what the caller sets, so the code that fills and reads
 * these objects owns all validation and ordering.
 */
using System.Collections.Generic;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// This structure keep track of Current Profile values
    /// to access problem
    /// </summary>
    public struct CurrentProfile
    {
        /// <summary>
        /// CurrentProfile is a struct, so assigning it to another variable or passing it by value
        /// copies its fields. Setting CurrentEngine or Speed on that copy leaves the original
        /// unchanged, but the array fields in both copies still point at the same arrays.
        /// </summary>
        private string m_CurrentEngine;
        public string CurrentEngine
        {
            get { return m_CurrentEngine; }
            set { m_CurrentEngine = value; }
        }
        public bool IsSmartEngine
        {
            get
            {
                // The comparison is exact and case-sensitive against four fixed names.
                // "SmartAdvantage_ISX15" gives true, "smartadvantage_isx15" gives false, and a
                // null CurrentEngine, as in a default-constructed profile, also gives false. To
                // add an engine to this group, extend this expression.
                return CurrentEngine == "SmartAdvantage_ISX15" || CurrentEngine == "SmartAdvantage_ISX12" || CurrentEngine == "X15_SmartAdvantage" || CurrentEngine == "X12_SmartAdvantage";
            }
        }
        private string m_GearingEngineClass;
        public string GearingEngineClass
        {
            get { return m_GearingEngineClass; }
            set { m_GearingEngineClass = value; }
        }
        private string m_GearingClass;
        public string GearingClass
        {
            get { return m_GearingClass; }
            set { m_GearingClass = value; }
        }
        private string m_EPA;
        public string EPA
        {
            get { return m_EPA; }
            set { m_EPA = value; }
        }
        /// <summary>
        /// Each string[] getter returns the stored array itself, not a copy. Writing an element
        /// through it changes the data seen by every holder of that array. In a default-constructed
        /// profile these arrays are null, so callers must assign them before indexing.
        /// </summary>
        private string[] m_Weight;
        public string[] Weight
        {
            get { return m_Weight; }
            set { m_Weight = value; }
        }
        private string[] m_Offroad;
        public string[] Offroad
        {
            get { return m_Offroad; }
            set { m_Offroad = value; }
        }
        private string[] m_OnHighway;
        public string[] OnHighway
        {
            get { return m_OnHighway; }
            set { m_OnHighway = value; }
        }
        private string[] m_Torque;
        public string[] Torque
        {
            get { return m_Torque; }
            set { m_Torque = value; }
        }
        private string[] m_HorsePower;
        public string[] HorsePower
        {
            get { return m_HorsePower; }
            set { m_HorsePower = value; }
        }
        /// <summary>
        /// Speed and GaugeInt are plain ints that default to 0. Nothing here clamps them or keeps
        /// GaugeInt in step with GaugeString; whoever sets one must set the other if both are read.
        /// </summary>
        private int m_Speed;
        public int Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }
        private string m_GaugeString;
        public string GaugeString
        {
            get { return m_GaugeString; }
            set { m_GaugeString = value; }
        }
        private int m_GaugeInt;
        public int GaugeInt
        {
            get { return m_GaugeInt; }
            set { m_GaugeInt = value; }
        }
        private string[] m_TopGearRatio;
        public string[] TopGearRatio
        {
            get { return m_TopGearRatio; }
            set { m_TopGearRatio = value; }
        }
        private string m_GeneralComments;
        public string GeneralComments
        {
            get { return m_GeneralComments; }
            set { m_GeneralComments = value; }
        }
        /// <summary>
        /// Holds a value of the type declared in GearingManager. A default-constructed profile
        /// starts with that type's default value until a caller assigns one.
        /// </summary>
        private GearingManager.GearingCheckPoint m_CheckPoint;
        public GearingManager.GearingCheckPoint CheckPoint
        {
            get { return m_CheckPoint; }
            set { m_CheckPoint = value; }
        }
        private string[] m_Startability;
        public string[] Startability
        {
            get { return m_Startability; }
            set { m_Startability = value; }
        }
        private string[] m_HardLowLimit;
        public string[] HardLowLimit
        {
            get { return m_HardLowLimit; }
            set { m_HardLowLimit = value; }
        }
        private string[] m_SoftLowLimit;
        public string[] SoftLowLimit
        {
            get { return m_SoftLowLimit; }
            set { m_SoftLowLimit = value; }
        }
        private string[] m_MaxFuel;
        public string[] MaxFuel
        {
            get { return m_MaxFuel; }
            set { m_MaxFuel = value; }
        }
        private string[] m_Fuel;
        public string[] Fuel
        {
            get { return m_Fuel; }
            set { m_Fuel = value; }
        }
        private string[] m_SmartAdvantage;
        public string[] SmartAdvantage
        {
            get { return m_SmartAdvantage; }
            set { m_SmartAdvantage = value; }
        }
        private string[] m_Balanace;
        public string[] Balanace
        {
            get { return m_Balanace; }
            set { m_Balanace = value; }
        }
        private string[] m_Performance;
        public string[] Performance
        {
            get { return m_Performance; }
            set { m_Performance = value; }
        }
        private string[] m_SoftHighLimit;
        public string[] SoftHighLimit
        {
            get { return m_SoftHighLimit; }
            set { m_SoftHighLimit = value; }
        }
        private string[] m_HardHighLimit;
        public string[] HardHighLimit
        {
            get { return m_HardHighLimit; }
            set { m_HardHighLimit = value; }
        }
        private string[] m_Recommendation;
        public string[] Recommendation
        {
            get { return m_Recommendation; }
            set { m_Recommendation = value; }
        }
        /// <summary>
        /// The four road-class values are independent ints with no range check or total enforced
        /// here. Each defaults to 0 in a new profile.
        /// </summary>
        private int m_RoadClassA;
        public int RoadClassA
        {
            get { return m_RoadClassA; }
            set { m_RoadClassA = value; }
        }
        private int m_RoadClassB;
        public int RoadClassB
        {
            get { return m_RoadClassB; }
            set { m_RoadClassB = value; }

        }
        private int m_RoadClassC;
        public int RoadClassC
        {
            get { return m_RoadClassC; }
            set { m_RoadClassC = value; }
        }
        private int m_RoadClassD;
        public int RoadClassD
        {
            get { return m_RoadClassD; }
            set { m_RoadClassD = value; }
        }
        private string m_HPExtention;
        public string HPExtention
        {
            get { return m_HPExtention; }
            set {m_HPExtention = value;}
        }
        /// <summary>
        /// Unlike IsSmartEngine, this flag is not derived from the engine name. It stays false
        /// until a caller sets it, so it can disagree with CurrentEngine if the two are not set
        /// together.
        /// </summary>
        private bool m_IsDirectDriveSpec;
        public bool IsDirectDriveSpec
        {
            get { return m_IsDirectDriveSpec; }
            set { m_IsDirectDriveSpec = value; }
        }
    }

    /// <summary>
    /// This structure is used to send the recomedation parameters to the calling place
    /// </summary>
    public struct RecommendationTextStruct
    {
        /// <summary>
        /// colors of the text parts
        /// </summary>
        public List<AssessmentColorCode> textColors;
        /// <summary>
        /// arguments if any
        /// </summary>
        public List<string> arguments;
        /// <summary>
        /// bool indicator
        /// </summary>
        public bool isKMessage;
        public string masterText;
        /// <summary>
        /// A struct constructor must assign every field before returning, which is why all four are
        /// set here even when the caller passes nothing useful.
        /// </summary>
        public  RecommendationTextStruct(string master,List<string> arg,List<AssessmentColorCode> colors, bool isKMsg )
        {
            masterText = master;
            arguments = new List<string>();
            textColors = new List<AssessmentColorCode>();
            // The struct ends up holding the caller's own list instances, not copies. Items the
            // caller later adds to arg or colors show up through arguments and textColors, and a
            // null argument is stored as null.
            arguments = arg;
            textColors = colors;
            isKMessage = isKMsg;
        }
    }

    /// <summary>
    /// This structure will hold the possible list of questions in the run level
    /// </summary>
    public struct QuestionEntryStructure
    {
        /// <summary>
        /// EntryID, EntryType and DefaultValue can only be set through the constructor. Min and Max
        /// have setters so the range can be adjusted afterwards. Because this is a struct, changing
        /// Min or Max on a copied entry does not change the stored original.
        /// </summary>
        private QUESTIONID m_EntryID;
        private UNITID m_Unit;
        
        public QUESTIONID EntryID
        {
            get { return m_EntryID; }
        }
        private string m_EntryType;
        public string EntryType
        {
            get { return m_EntryType; }
        }
        private float m_DefaultValue;
        public float DefaultValue
        {
            get { return m_DefaultValue; }
        }

        private float m_Min;

        public float Min
        {
            get { return m_Min; }
            set { m_Min = value; }
        }
        private float m_Max;

        public float Max
        {
            get { return m_Max; }
            set { m_Max = value; }
        }
        /// <summary>
        /// Values are stored as given, with no check that min is at most max or that the default
        /// lies between them. For example, (id, type, 5, 0, 10, unit) yields DefaultValue 5, Min 0
        /// and Max 10, and (id, type, 20, 0, 10, unit) is accepted just as readily.
        /// </summary>
        public QuestionEntryStructure(QUESTIONID EntID,string EntType,float DefaultVal, float min,float max, UNITID unit)
        {
            m_EntryID = EntID;
            m_EntryType = EntType;
            m_DefaultValue = DefaultVal;
            m_Min = min;
            m_Max = max;
            m_Unit = unit;
        }
    }

    /// <summary>
    /// This structure maintains the entry list of combo boxes in Equipment Model page.
    /// This maintains the manufacturer of transmission. manufacturer of tires, manfacturer of axle.
    /// </summary>
    public  class EquipmentModelStruct
    {
        /// <summary>
        /// EquipmentModelStruct is a class despite its name, so every holder shares one instance
        /// and sees the same lists. Each list starts empty rather than null. A setter replaces the
        /// whole list reference, including with null, so other code holding the old list no longer
        /// sees the object's updates.
        /// </summary>
        private List<string> m_TransmissionManufacturer =  new List<string>();
        public List<string> TransmissionManufacturer
        {
          get { return m_TransmissionManufacturer; }
          set { m_TransmissionManufacturer = value; }
        }
        private List<string> m_TransmissionFilter =new List<string>();
        public List<string> TransmissionFilter
        {
            get { return m_TransmissionFilter; }
            set { m_TransmissionFilter = value; }
        }
        private List<string> m_TireManufacturer = new List<string>();
        public List<string> TireManufacturer
        {
            get { return m_TireManufacturer; }
            set { m_TireManufacturer = value; }
        }
        private List<string> m_TireType = new List<string>();
        public List<string> TireType
        {
            get { return m_TireType; }
            set { m_TireType = value; }
        }
        private List<string> m_AxleManufacturer = new List<string>();
        public List<string> AxleManufacturer
        {
            get { return m_AxleManufacturer; }
            set { m_AxleManufacturer = value; }
        }
        private List<string> m_AxleRating = new List<string>();
        public List<string> AxleRating
        {
            get { return m_AxleRating; }
            set { m_AxleRating = value; }
        }


    }

}
