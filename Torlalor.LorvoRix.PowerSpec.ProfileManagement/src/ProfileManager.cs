/*
 * Holds the profile questions' process-wide settings as static properties, with a resource manager
 * and a database that are created on first use. Init stores the path and units, swaps in a new
 * ProfileDatabase and fills per-instance index-to-name dictionaries from several enums, which
 * GetSelectionIds returns as a question's selection ids. Other helpers turn ids into displayed
 * text and back through localisation or resource keys, adding an "m" suffix for metric variants.
 * VerifyCondition tests one "question operator value" dependency against the answered profiles,
 * and Evaluate and EvaluatewithBrackets reduce strings of 0 and 1 joined by && and || to one
 * boolean.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    /// <summary>
    /// Members through ShuttleBus are single bits except MotorCoach, 0x201, which holds the same
    /// bits as Mixer and LessThanTruckload together. From US_BusChassis on, the values step by
    /// 0x1000000, so US_ConstructionRigid 0x3000000 has the bits of US_BusChassis and US_Cement.
    /// Combining values with | only keeps them apart for the single-bit members.
    /// </summary>
    [Flags]
    public enum ApplicationType
    {
        LessThanTruckload = 0x001,
        LineHaulTruckload = 0x002,
        Flatbed = 0x004,
        HeavyHauler = 0x008,
        Logger = 0x010,
        BTrainDouble = 0x020,
        BulkHauler = 0x040,
        Refuse = 0x080,
        Dump = 0x100,
        Mixer = 0x200,
        MotorCoach = 0x201,
        FireTruck = 0x400,
        TransitBus = 0x800,
        RecreationalVehicle = 0x1000,
        StepVan = 0x2000,
        PickupAndDelivery = 0x4000,
        SchoolBus = 0x8000,
        RegionalHaul = 0x10000,
        Tractor = 0x20000,
        Van = 0x40000,
        LightDutyTruck = 0x80000,
        CitySanitationTruck = 0x100000,
        ConstructionVehicle = 0x200000,
        ExpressLogistics = 0x400000,
        ShuttleBus = 0x800000,
        US_BusChassis = 0x1000000,
        US_Cement = 0x2000000,
        US_ConstructionRigid = 0x3000000,
        US_Dump = 0x4000000,
        US_Motorhome = 0x5000000,
        US_OilField = 0x6000000,
        US_RearEngineBusChassis = 0x7000000,
        US_Refrigerated = 0x8000000,
        US_SanitationTruck = 0x9000000,
        US_ShuttleBus = 0xA000000,
        US_TransitBus = 0xB000000,
        // Names part 005 uses.
        RV = 184549377,
        EMERGENCY = 184549378,
        Emergency = 184549379,
        RECVEHICLE = 184549380,
        AsTestedBarrel = 184549381,
        BuildingMaterialsLikeConcreteOrAsphaltMixer = 184549382,
        Bulk = 184549383,
        DumpTruck = 184549384,
        OversizeOrOverweight = 184549385,
        HeavyHaulerAgriculturalOilField = 184549386,
        LessTruckload = 184549387,
        Regional = 184549388,
        Recreational = 184549389,
        StepVanUtility = 184549390
    }

    /// <summary>
    /// Static members are shared by the whole process, while the selection dictionaries and
    /// MarketSetting belong to one instance. The constructor is public, so an instance made with
    /// new has its own dictionaries, separate from Instance and empty until its own Init runs.
    /// </summary>
    public class ProfileManager
    {
        #region Enum
        /// <summary>
        /// Profile Error Code 
        ///  
        /// </summary>
        public enum ProfileErrorCode
        {
            Success = 0,
            Error_Invalid_Input = 1,
            Error_Road_Data_Not100 = 2,
            Error_Data_OutOfRange = 3,
            Error_OverMax = 4,
            Error_BelowMin = 5
        }


        //The MarketingSetting enum dictates several things....
        //  #1 What is shown the UI:
        //      - The Question: Marketing, Area of Service, as well as the selections it presents
        //  #2 What base data gets pulled from the database
        //      - So knowing the selection Asia Pac would give you Asia Pac specific base database information.
        /// <summary>
        /// MarketingSetting Enum hold several items... 
        ///  What UI Application to display - Controls what is shown in the UI for the Marketing > Area of Service > Marketing settings
        ///  What engine data to pull from the database
        ///    ...as well as a few other items...
        /// </summary>
        public enum MarketingSetting
        {
            /// <summary>
            /// None is 0, so MarketSetting stays None until it is set, and the password overload of
            /// Init never sets it.
            /// </summary>
            None,
            East_Asia,
            Mexico,
            South_America,
            South_Pacific,
            South_Africa,
            US_Canada,
            // Names part 005 uses.
            CHINA,
            BRAZIL,
            DOMESTIC
        }

        public enum EngineManufacturerSetting
        {
            /// <summary>
            /// BFCEC is 0, so it is the value of EngineManufacturer until the property is set.
            /// </summary>
            BFCEC,
            LORVATRO,
            All,
            XCEC,
            DalreTor,
            ChinaTorlalorJV,
            LanmenexISLBJV
        }

        public enum PowerTrainSetting
        {
            /// <summary>
            /// None is 0, the value of CurrentPowerTrain until something sets it.
            /// </summary>
            None,
            Integrated,
            Conventional,
            Smart,
            SmartAdvantage
        }

        #endregion

        #region Public Variables

        /// <summary>
        /// Set the path for PowerSpecData
        /// </summary>
        private static string m_PowerSpecDataPath;
        /// <summary>
        /// Both Init overloads set this. The ProfileDatabase getter reads its Length, so it has to
        /// hold a string before that getter is used, and an empty string makes the getter return
        /// null.
        /// </summary>
        public static string PowerSpecDataPath
        {
            set { m_PowerSpecDataPath = value; }
            get { return m_PowerSpecDataPath; }
        }

        /// <summary>
        /// Display Engineering or Standard units
        /// </summary>
        private static bool m_DisplayEnglishUnits;
        /// <summary>
        /// Switching units converts the live gearing profile, and the engine profile when its type
        /// is Engine, to the new system; setting the same value again converts nothing.
        /// </summary>
        public static bool DisplayEnglishUnits
        {
            set
            {
                {
                    //make sure to convert gearing data if gerring unit is not null
                    //this will help avoid null reference exception when trying to activate canceled aet 
                    GearingProfile mGearProfile = GearingProfile.GetGearingProfile();

                    // Captured before the store below, because the comparisons need the previous
                    // value to tell a real switch from a repeated set.
                    Boolean oldVal = m_DisplayEnglishUnits;

                    m_DisplayEnglishUnits = value;

                    // Either profile may not exist yet, so each is converted only when present;
                    // true selects English and false selects Metric.
                    if (oldVal != value && mGearProfile != null)
                    {
                        if (value)
                            mGearProfile.ChangeDataToCurrentUOM(ProfileUOM.English);
                        else
                            mGearProfile.ChangeDataToCurrentUOM(ProfileUOM.Metric);
                    }

                    EngineProfile engineProfile = EngineProfile.GetEngineProfile();
                    //data in the database is always stored in english units
                    if (oldVal != value && engineProfile != null && engineProfile.ProfileType == ProfileType.Engine)
                    {
                        if (value)
                            engineProfile.ChangeDataToCurrentUOM(ProfileUOM.English);
                        else
                            engineProfile.ChangeDataToCurrentUOM(ProfileUOM.Metric);
                    }
                }
            }
            get { return m_DisplayEnglishUnits; }
        }

        /// <summary>
        /// False until Init runs, and every Init call sets it back to true whatever was set before.
        /// </summary>
        private static Boolean m_IsDiesel;
        public static Boolean IsDiesel
        {
            set { m_IsDiesel = value; }
            get { return m_IsDiesel; }
        }

        private static PowerTrainSetting m_PowerTrainSetting;
        public static PowerTrainSetting CurrentPowerTrain
        {
            set { m_PowerTrainSetting = value; }
            get { return m_PowerTrainSetting; }
        }

        //Set a flag to show or not to show the panels
        private static Boolean m_AskPowerTrain;
        public static Boolean AskPowerTrain
        {
            set { m_AskPowerTrain = value; }
            get { return m_AskPowerTrain; }
        }

        /// <summary>
        /// Invariant culture for every Convert.ToInt32 and ToInt16 parse of the dependency and
        /// condition strings below, so digits parse the same under any current culture.
        /// </summary>
        public static CultureInfo m_Format = CultureInfo.InvariantCulture;

        //PowerSpec resource manager, used for everything referencing code strings.
        //Removes reference from parent assembly and just pulls resources from this.
        private static ResourceManager m_ResourceManager;
        /// <summary>
        /// Built on first read for the EditorResources base name in this assembly and reused
        /// afterwards; GetSelectionIndex looks up option texts through it.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (m_ResourceManager == null)
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.PowerSpec.ProfileManagement.EditorResources",
                        Assembly.GetExecutingAssembly());
                return m_ResourceManager;
            }
        }

        //Profile Gearing setting
        private static GearingProfile m_GearingProfile = null;
        /// <summary>
        /// Returns whatever GearingProfile.GetGearingProfile() returns on each read rather than a
        /// stored reference; Dispose goes through this property.
        /// </summary>
        public GearingProfile GearingProfile
        {
            get { return GearingProfile.GetGearingProfile(); }
        }

        //Profile database setting
        private static ProfileDatabase m_ProfileDatabase = null;
        /// <summary>
        /// An empty PowerSpecDataPath makes this null, so callers must handle null. Otherwise the
        /// database is made once with the parameterless constructor, unless an Init overload has
        /// already set it.
        /// </summary>
        public static ProfileDatabase ProfileDatabase
        {
            get
            {
                //restricts db access to avoid authorized access
                if (PowerSpecDataPath.Length == 0)
                    return null;

                if (m_ProfileDatabase == null)
                    m_ProfileDatabase = new ProfileDatabase();
                return m_ProfileDatabase;
            }
        }

        #endregion

        #region Public Methods & Functions
        /// <summary>
        /// Keys are 0-based positions in Enum.GetValues order and values are member names. Init
        /// fills the engine, application, weight, governed speed and torque maps, and
        /// GetSelectionIds copies their values out.
        /// </summary>
        private Dictionary<Int32, string> m_EngineDictionary = new Dictionary<int, string>();
        private Dictionary<Int32, string> m_ApplicationDictionary = new Dictionary<int, string>();
        private Dictionary<Int32, string> m_OperatorDictionary = new Dictionary<int, string>();
        private Dictionary<Int32, string> m_GovernorSpeedDictionary = new Dictionary<Int32, string>();
        private Dictionary<Int32, string> m_WeightDictionary = new Dictionary<Int32, string>();
        private Dictionary<Int32, string> m_TorqueDictionary = new Dictionary<Int32, string>();

        /// <summary>
        /// Process-wide lookups assigned from outside through the properties below; they stay null
        /// until then.
        /// </summary>
        private static Dictionary<string, List<string>> m_EngineHorsePowerTorqueList;
        private static Dictionary<string, List<string>> m_DrivelineList;
        private static Dictionary<string, List<string>> m_OperationalObjectiveList;



        public static Dictionary<string, List<string>> EngineHorsePowerTorqueList 
        {
            get { return m_EngineHorsePowerTorqueList; }
            set { m_EngineHorsePowerTorqueList = value; }
        }

        public static Dictionary<string, List<string>> DrivelineList
        {
            get { return m_DrivelineList; }
            set { m_DrivelineList = value; }
        }

        public static Dictionary<string, List<string>> OperationalObjectiveList
        {
            get { return m_OperationalObjectiveList; }
            set { m_OperationalObjectiveList = value; }
        }

        private MarketingSetting m_MarketSetting;
        public MarketingSetting MarketSetting
        {
            get { return m_MarketSetting; }
            set { m_MarketSetting = value; }
        }

        private EngineManufacturerSetting m_EngineManufacturer;
        public EngineManufacturerSetting EngineManufacturer
        {
            get { return m_EngineManufacturer; }
            set { m_EngineManufacturer = value; }
        }

        #endregion

        #region Singleton Constructor

        /// <summary>
        /// Volatile so that a thread which skips the mutex in Instance sees a fully published
        /// reference.
        /// </summary>
        private static volatile ProfileManager m_UniqueInstance;
        public ProfileManager() { }
        /// <summary>
        /// Unnamed, so it only serialises threads within this process.
        /// </summary>
        private static Mutex m_InstanceMutex = new Mutex();

        //Thread safe
        public static ProfileManager Instance
        {
            // The outer null test lets reads after creation skip the mutex. The inner test catches
            // a thread that created the instance while this one waited, so only one instance is
            // stored, and finally releases the mutex even if the constructor throws.
            get
            {
                if (m_UniqueInstance == null && m_InstanceMutex.WaitOne())
                {
                    try
                    {
                        if (m_UniqueInstance == null)
                            m_UniqueInstance = new ProfileManager();
                    }
                    finally
                    {
                        m_InstanceMutex.ReleaseMutex();
                    }
                }

                return m_UniqueInstance;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// For buttons Ids, for instance, on AverageVehicleSpeedView, get all the selections texts as
        /// apparent on the screen when showing
        /// </summary>
        /// <param name="questionId"></param>
        /// <param name="selectionIds"></param>
        /// <returns></returns>
        public static string[] GetSelectionsText(QuestionId questionId, string[] selectionIds)
        {
            // The result keeps the input's order and length. For MaxPeakTorque and HoursePower,
            // plain ids are shown as they are and only ids containing Less or Greater are
            // localised, so "400" stays "400" while "Less300" looks up "Profile_Less300"; every
            // other question localises all ids.
            string[] resultArray = new string[selectionIds.Length];
            string tempString = string.Empty;
            for (int i = 0; i < selectionIds.Length; i++)
            {
                tempString = selectionIds[i];
                if (questionId == QuestionId.MaxPeakTorque || questionId == QuestionId.HoursePower)
                {
                    if (tempString.Contains("Less") || tempString.Contains("Greater"))
                        resultArray[i] = CommonViewModel.GetLocalizedContent("Profile_" + tempString);
                    else
                        resultArray[i] = tempString;
                }
                else
                { 
                    resultArray[i] = CommonViewModel.GetLocalizedContent("Profile_" + tempString);
                }
            }
            return resultArray;
        }


        /// <summary>
        /// Get the string text by provided the resource id
        /// it returns the empty string if the id does not exist
        /// </summary>
        /// <param name="textId"></param>
        /// <returns></returns>
        public static string GetProfileLabel(string textId)
        {
            return CommonViewModel.GetLocalizedContent("Profile_" + textId);
        }

        /// <summary>
        /// Initializes the required database dependencies
        /// </summary>
        public void Init(string appDataPath, Boolean displayEnglishUnit, string password)
        {
            // Going through the DisplayEnglishUnits property rather than the field runs its unit
            // conversion when the value changes. The database made here with the path and password
            // replaces any earlier one, and MarketSetting is left as it was.
            PowerSpecDataPath = appDataPath;
            DisplayEnglishUnits = displayEnglishUnit;
            m_ProfileDatabase = new ProfileDatabase(appDataPath, password);

            // The dictionaries below are filled by index, so Init can run again on one instance.
            Init();
        }

        /// <summary>
        /// Initializes the required database dependencies along with engine marketing
        /// </summary>
        public void Init(string appDataPath, Boolean displayEnglishUnit, MarketingSetting engineMarket)
        {
            // Writes the field directly, which matches the property because its setter only stores
            // the value; the database below is made without a path or password.
            m_PowerSpecDataPath = appDataPath;
            DisplayEnglishUnits = displayEnglishUnit;
            m_ProfileDatabase = new ProfileDatabase();
            this.m_MarketSetting = engineMarket;

            Init();
        }

        //Helper will be used for nonstatic code setups
        private void Init()
        {
            //Fill up dictionaries for easy mapping between Ids
            Int32 sequence = 0;

            //Iterate Engines
            foreach (EngineType engine in Enum.GetValues(typeof(EngineType)))
            {
                // Enum.GetValues returns members sorted by their values, so each key is a member's
                // rank by value, not necessarily its place in the source.
                m_EngineDictionary[sequence] = engine.ToString();
                sequence++;
            }

            sequence = 0;

            //Iterate Application Types
            foreach (ApplicationType application in Enum.GetValues(typeof(ApplicationType)))
            {
                // ApplicationType is declared in ascending order, so ranks follow the source:
                // LessThanTruckload is 0, Mixer is 9 and MotorCoach is 10.
                m_ApplicationDictionary[sequence] = application.ToString();
                sequence++;
            }

            sequence = 0;

            //Iterate Weight Types

            sequence = 0;
            foreach (WeightType weight in Enum.GetValues(typeof(WeightType)))
            {
                m_WeightDictionary[sequence] = weight.ToString();
                sequence++;
            }

            sequence = 0;
            foreach (GovernedSpeed speed in Enum.GetValues(typeof(GovernedSpeed)))
            {
                m_GovernorSpeedDictionary[sequence] = speed.ToString();
                sequence++;
            }

            sequence = 0;
            foreach (Torque torque in Enum.GetValues(typeof(Torque)))
            {
                m_TorqueDictionary[sequence] = torque.ToString();
                sequence++;
            }

            m_IsDiesel = true;

        }
        #endregion

        //this function gets the the list of words for each select button and returns it in the array format
        public string[] GetSelectionIds(QuestionId id)
        {
            // Only Engine, Application, GVW and MaxPeakTorque have lists here, and any other
            // question id gets null. Before Init these lists are empty arrays, not null.
            List<string> listValues = null;
            switch (id)
            {
                case QuestionId.Engine:
                    listValues = new List<string>(m_EngineDictionary.Values);
                    break;

                case QuestionId.Application:
                    listValues = new List<string>(m_ApplicationDictionary.Values);
                    break;

                case QuestionId.GVW:
                    listValues = new List<string>(m_WeightDictionary.Values);
                    break;

                case QuestionId.MaxPeakTorque:
                    listValues = new List<string>(m_TorqueDictionary.Values);
                    break;
            }

            if (listValues != null)
            {
                return listValues.ToArray();
            }
            return null;
        }

        //Searches the list of IDs and compares the index of the answer provided
        public Int32 GetSelectionIndex(QuestionId id, string[] selectionIds, string answer)
        {
            // Each id becomes its resource text, taken from the id plus "m" when metric units are
            // shown for GVW or MaxPeakTorque, and the answer is matched exactly against those
            // texts. The first match's position is returned; no match also returns 0, the same as
            // a match on the first option.
            string[] options = null;

            options = new string[selectionIds.Length];

            for (int i = 0; i < selectionIds.Length; ++i)
            {
                // ResourceManager.GetString yields null for a missing key, so a null answer
                // matches the first id that has no resource.
                options[i] = ProfileManager.ResourceManager.GetString(selectionIds[i]);

                if (!ProfileManager.DisplayEnglishUnits)
                {
                    if (id == QuestionId.GVW || id == QuestionId.MaxPeakTorque)
                    {
                        options[i] = ProfileManager.ResourceManager.GetString(selectionIds[i] + "m");
                    }
                }
            }
            int index = 0;
            foreach (string option in options)
            {
                if (answer == option)
                    return index;
                index++;
            }

            return 0;
        }

        public string[] GetEntireWeightTextList(Boolean forEnglish)
        {
            List<string> texts = new List<string>();

            foreach (WeightType weight in Enum.GetValues(typeof(WeightType)))
            {
                // forEnglish chooses the key independently of DisplayEnglishUnits. Texts follow
                // the Enum.GetValues order of WeightType, the same order Init uses for the weight
                // dictionary, and metric texts use the key with "m" appended.
                if (forEnglish)
                    texts.Add(CommonViewModel.GetLocalizedContent("Profile_" + weight.ToString()));
                else
                    texts.Add(CommonViewModel.GetLocalizedContent("Profile_" + weight.ToString() + "m"));
            }

            return texts.ToArray();
        }

        public static string GetUnitText(Unit id)
        {
            // Converts a zero value only to read the unit label. In English mode the conversion
            // runs metric to English, so the label is the English unit; otherwise it runs English
            // to metric and gives the metric unit.
            ValueUnitStructure tempUnitStructure;

            if (DisplayEnglishUnits)
            {
                //assuming we don't have to convert anything to get the Unit text
                tempUnitStructure = UnitConversionManager.Instance.ConvertFromMetricToEnglish(id, 0);
            }
            else
            {
                tempUnitStructure = UnitConversionManager.Instance.ConvertFromEnglishToMetric(id, 0);
            }

            return tempUnitStructure.UnitLabel;
        }

        /// <summary>
        /// A dependency is a question id, one operator and a number, such as "12&gt;=40". Split
        /// takes the first array entry that matches at each position, so listing the two-character
        /// operators before &lt; and &gt; makes "&gt;=" split into "12" and "40" instead of leaving
        /// "=40".
        /// </summary>
        public static Boolean VerifyCondition(string dependency, List<Profile> profile)
        {
            string[] operators = { "==", "!=", ">=", "<=", "<", ">" };

            string[] operands = dependency.Split(operators, StringSplitOptions.None);

            int valueToCompare = -1;
            Boolean containOperand1 = false;
            int counter = 0;
            // Question 23 is matched against gearing instead of answers. The number is a 1-based
            // position in the Enum.GetValues order of GearingCategory, and the result is true when
            // that category's name equals the profile's gearing class name; the operator is not
            // consulted on this path.
            if (Convert.ToInt32(operands[0], m_Format) == 23)
            {
                foreach(GearingCategory ty in Enum.GetValues(typeof(GearingCategory)))
                {
                    counter++;
                    if(Convert.ToInt32(operands[1], m_Format) == counter && ProfileDatabase.GetGearingClass(profile).ToString() == ty.ToString())
                    {
                        return true;
                    }
                }
            }
            else
            { 
                // Only the first profile with a matching QuestionId is used.
                foreach (Profile p in profile)
                { 
                    if (p.QuestionId == Convert.ToInt32(operands[0], m_Format))
                    {
                        containOperand1 = true;

                        //Dependency questions are always specified in English not metric since data is always (?)
                        //stored and compared in English values
                        valueToCompare = p.EnglishValue;
                        break;
                    }
                }

                //this is to make the condition false when one of the criteria is not provided
                if (!containOperand1)
                {
                    // An unanswered question makes every comparison fail.
                    return false;
                }

                // Operators are found with Contains on the whole string, so the order of tests
                // matters: ">=" is tested before ">", which keeps "12>=40" out of the ">" branch.
                // Each test puts the dependency's number on the left, so with an answer of 45,
                // "12>=40" checks 40 <= 45 and returns true.
                if (dependency.Contains("=="))
                {
                    if (Convert.ToInt32(operands[1], m_Format) == valueToCompare)
                        return true;
                }
                else if (dependency.Contains("!="))
                {
                    if (Convert.ToInt32(operands[1], m_Format) != valueToCompare)
                        return true;
                }
                else if (dependency.Contains(">="))
                {
                    if (Convert.ToInt32(operands[1], m_Format) <= valueToCompare)
                        return true;
                }
                else if (dependency.Contains("<="))
                {
                    if (Convert.ToInt32(operands[1], m_Format) >= valueToCompare)
                        return true;
                }
                else if (dependency.Contains(">"))
                {
                    if (Convert.ToInt32(operands[1], m_Format) < valueToCompare)
                        return true;
                }
                else if (dependency.Contains("<"))
                {
                    if (Convert.ToInt32(operands[1], m_Format) > valueToCompare)
                        return true;
                }
                else
                {
                    // No operator was found, so there is nothing to compare and the result is
                    // false.
                    return false;
                }
            }
            return false;
        }

        #region Logical Expression Evaluator
        /// <summary>
        /// Recursive Logical Expression Evaluator
        /// Used for ProfileManager.VerifyCondition
        /// </summary>
        public static Boolean Evaluate(string conditions)
        {
            // Expects single-character 0/1 operands directly next to && or ||, with no spaces or
            // brackets. True and False are mapped first so that the text of a bool can be fed back
            // in. All && are reduced before any ||, which gives && the higher precedence:
            // "1||0&&0" becomes "1||0" and then "1".
            conditions = conditions.Replace("False", "0");
            conditions = conditions.Replace("True", "1");

            while (conditions.Contains("&&"))
            {
                // Takes the four characters "a&&b" around the first &&, evaluates them with eval
                // and replaces every copy of that text, which is consistent because identical text
                // gives the same result.
                conditions = conditions.Replace(conditions.Substring(conditions.IndexOf("&&", StringComparison.Ordinal) - 1, 4), eval(conditions.Substring(conditions.IndexOf("&&", StringComparison.Ordinal) - 1, 4)));
            }

            while (conditions.Contains("||"))
            {
                conditions = conditions.Replace(conditions.Substring(conditions.IndexOf("||", StringComparison.Ordinal) - 1, 4), eval(conditions.Substring(conditions.IndexOf("||", StringComparison.Ordinal) - 1, 4)));
            }

            // The string is now one number, and any value other than 0 counts as true.
            if (Convert.ToBoolean(Convert.ToInt16(conditions, m_Format)) == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reads characters 0 and 3 of a four-character "a&amp;&amp;b" or "a||b" window as numbers,
        /// with non-zero meaning true, and returns "1" or "0"; a window with neither operator
        /// yields "0".
        /// </summary>
        public static string eval(string asd)
        {

            Boolean operand1 = Convert.ToBoolean(Convert.ToInt16((asd.Substring(0, 1)), m_Format));
            Boolean operand2 = Convert.ToBoolean(Convert.ToInt16((asd.Substring(3, 1)), m_Format));

            if (asd.Contains("||") == true)
            {
                if (operand1 || operand2)
                    return "1";
                else
                    return "0";
            }

            if (asd.Contains("&&") == true)
            {
                if (operand1 && operand2)
                    return "1";
                else
                    return "0";
            }
            return "0";
        }
        
        /// <summary>
        /// Groups must use doubled brackets; single brackets are not recognised. Each pass takes
        /// the last "((" and the text up to the next "))", evaluates it with Evaluate and puts the
        /// result back, so nested groups resolve innermost first: "1&amp;&amp;((0||1))" becomes
        /// "1&amp;&amp;True", then "1&amp;&amp;1", then true.
        /// </summary>
        public static Boolean EvaluatewithBrackets(string conditions)
        {
            conditions = conditions.Replace("False", "0");
            conditions = conditions.Replace("True", "1");

            while (conditions.Contains("(("))
            {
                string res = conditions.Substring(conditions.LastIndexOf("((") + 2, conditions.Substring(conditions.LastIndexOf("((") + 2).IndexOf("))"));

                // Evaluate returns a bool, and its "True" or "False" text is mapped back to 1 or 0
                // right afterwards so the outer reductions can read it.
                conditions = conditions.Replace("((" + res + "))", Evaluate(res).ToString());
                conditions = conditions.Replace("False", "0");
                conditions = conditions.Replace("True", "1");

            }

            while (conditions.Contains("&&"))
            {
                conditions = conditions.Replace(conditions.Substring(conditions.IndexOf("&&", StringComparison.Ordinal) - 1, 4), eval(conditions.Substring(conditions.IndexOf("&&", StringComparison.Ordinal) - 1, 4)));
            }

            while (conditions.Contains("||"))
            {
                conditions = conditions.Replace(conditions.Substring(conditions.IndexOf("||", StringComparison.Ordinal) - 1, 4), eval(conditions.Substring(conditions.IndexOf("||", StringComparison.Ordinal) - 1, 4)));
            }


            if (Convert.ToBoolean(Convert.ToInt16(conditions, m_Format)) == true)
                return true;
            else
                return false;
        }
        #endregion

        #region Dispose Methods

        /// <summary>
        /// Disposes whatever GearingProfile.GetGearingProfile() returns, which is not an object
        /// this instance created, then skips finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (this.GearingProfile != null)
                    this.GearingProfile.Dispose();
            }
        }

        #endregion
    }
}
