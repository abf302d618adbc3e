/*
 * Holds the engine questionnaire for one profile. FullProfileList keeps every question by
 * QuestionId, while Profile and CurrentProfileList hold only the questions currently shown, in
 * display order. An answer arrives through an UpdateProfile overload, which stores the label and
 * value on the FullProfileList entry, recomputes m_EngineType when the Engine question changes,
 * and then calls UpdateProfileList. UpdateProfileList picks the follow-up questions from the
 * answered question, the engine type, the emission label and the model-year flags, and calls the
 * Set*Selections helpers to refill each question's choices before adding it. CreateProfile builds
 * the shared static instance that GetEngineProfile returns, and several rebuild paths read
 * PCC_Data through that shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Resources;
using System.Runtime.CompilerServices;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.Common.Logging;
using MultilingualFramework.ViewModels;
using System.Text.RegularExpressions;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    /// <summary>
    /// FullProfileList starts as null and the constructor does not fill it. It must be assigned
    /// before ValidateInput, any UpdateProfile overload or the selection helpers run, for example
    /// by the database initialiser that CreateProfile calls; otherwise those calls throw
    /// NullReferenceException.
    /// </summary>
    public class EngineProfile : IDisposable
    {
        #region Fields
        /// <summary>
        /// Decides which list logic runs. UpdateProfileList hands Gearing profiles to
        /// UpdateGearingList, and ChangeDataToCurrentUOM does nothing unless the type is Engine.
        /// CreateProfile sets it from its argument after construction.
        /// </summary>
        ProfileType m_ProfileType = ProfileType.Engine;
        /// <summary>
        /// The ordered list of questions shown to the user. UpdateProfileList replaces the whole
        /// list on each rebuild instead of editing it, so a reference taken earlier keeps the old
        /// order, while its Profile objects are still the ones shared with FullProfileList.
        /// </summary>
        List<Profile> m_Profile = new List<Profile>();
        /// <summary>
        /// Set from the Engine label by SetProfileEngineType. UpdateProfileList also rewrites it
        /// when an EPA2017 emission or a horsepower answer switches between a base type and its EX
        /// variant. Until an Engine answer arrives it holds the enum's default value.
        /// </summary>
        EngineType m_EngineType;

        /// <summary>
        /// When true, the rebuild takes the short paths that show Emission, horsepower, Adept, PCC
        /// and gauge, with the gauge reset to its first choice, and the SmartAdvantage relabelling
        /// of the engine answer can run. CreateProfile clears it.
        /// </summary>
        bool m_IsFromDirectEngineEdit;

        /// <summary>
        /// These flags are static, so every EngineProfile instance shares them.
        /// </summary>
        static bool m_IsChangeReport_2013 = false;
        /// <summary>
        /// Written by the horsepower branches of UpdateProfileList. It becomes true when an EX
        /// rating is chosen or the type is already EX, false when a plain rating is chosen, and
        /// false again from ResetProfileData after a horsepower change.
        /// </summary>
        static bool m_IsEfficiencyEX = false;

        /// <summary>
        /// Every question the engine flow can show, keyed by QuestionId. This class indexes it
        /// directly for Engine, Application, Emission, GVW, the road classes, HoursePower,
        /// MaxPeakTorque, EngineGauge, Adept_Usage, Predictive_Cruise_Control, Equip_GPS and
        /// Driveline_Configuration. If the dictionary lacks one of them, the path that reads it
        /// throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<QuestionId, Profile> m_FullProfileList = null;

        #region View Profile Decission
        /// <summary>
        /// Only AddQuestionList reads these three flags. They persist between calls, so a question
        /// revealed by an earlier answer, such as horsepower after OffRoadTime, stays in the list
        /// on later rebuilds. A rebuild with an EPA_Engine value of 1 clears all three, and a new
        /// OffRoadTime or horsepower answer clears the later ones.
        /// </summary>
        bool m_ShowHorsePower = false;
        bool m_ShowTorque = false;
        bool m_ShowGauge = false;
        /// <summary>
        /// True only when the Emission label is EPA2013 and the engine type is Isx12 or Isx15. It
        /// sends the Emission answer down the GVW and road-class path, lets SetGaugeSelections use
        /// the rating-based ISX15 gauge list, and widens what ResetProfileData clears. The Emission
        /// rebuild clears it first.
        /// </summary>
        bool m_IsISX_2013 = false;
        /// <summary>
        /// Set in the Application rebuild for the four SmartAdvantage types and cleared at the
        /// start of that rebuild. While it is true, SetGaugeSelections offers only a read-only
        /// MaxFuelEconomy gauge, and ResetProfileData keeps later answers when the application
        /// changes.
        /// </summary>
        bool m_IsSmartEngine = false;
        /// <summary>
        /// Set for EPA2017 on X15 Efficiency, X15 Performance and X12. The Emission rebuild also
        /// sets it for the two EX types, and the Application rebuild sets it when EPA2017 is the
        /// only emission offered. It selects the road-class and GVW path and the X15 2017 gauge
        /// list.
        /// </summary>
        bool m_IsX15_X12_2017 = false;
        /// <summary>
        /// Set in the Emission rebuild when the label is EPA2021 and the type is X12 or
        /// X12_Efficiency_EX. It leads to the horsepower question.
        /// </summary>
        bool m_X12_2021 = false;
        /// <summary>
        /// Set for EPA2020 on X15 Efficiency, Productivity and Efficiency EX. The Application
        /// rebuild also sets it when Productivity or Efficiency EX has only one emission choice. It
        /// leads to horsepower, widens the gauge list to three choices except for EX, and makes
        /// ResetProfileData call ResetData2020.
        /// </summary>
        bool m_X15_2020 = false;
        /// <summary>
        /// Set for EPA2021 on the X15 Efficiency, Productivity, Efficiency EX and Performance
        /// types. The Efficiency types go to horsepower and Performance goes straight to driveline.
        /// While it is set, ResetProfileData calls ResetData2021.
        /// </summary>
        bool m_X15_2021 = false;
        /// <summary>
        /// Set when the Emission label is E6 and the type is X15, X15_Efficiency or
        /// X15_Performance. In the Emission rebuild only the last fallback branch reads it, to add
        /// the Adept question. SetGaugeSelections treats it like the other model-year flags.
        /// </summary>
        bool m_IsX15_E6 = false;
        #endregion

        /// <summary>
        /// Built by the constructor from m_ST2HorsePowerList. The key is the rating text before the
        /// first comma, and the value is the list of torque strings after it.
        /// </summary>
        protected Dictionary<string, List<string>> m_ST2TorqueList = new Dictionary<string, List<string>>();

        /// <summary>
        /// Each entry is the engine key, a bar, and that engine's GVW bands in order, lightest
        /// first.
        /// </summary>
        protected string[] m_GearingWeightList = {"Isx12|WeightUnder65001,Weight65001To85000,Weight85001To110000,WeightOver110000",
                                        "Isx15|WeightUnder65001,Weight65001To85000,Weight85001To110000,Weight110001To140000,WeightOver140000",
                                        "Isl10_13|WeightUnder66001,WeightOver66000",
                                        "Isb10_13|WeightUnder33000,Weight33001To50000,WeightOver50000",
                                        "IslG|WeightUnder66001,WeightOver66000",
                                        "Isx12G|WeightUnder65001,Weight65001To80000,WeightOver80000",
        };

        /// <summary>
        /// Field initialisers run before the constructor body, so this array is already filled when
        /// the constructor splits it. Each entry is a rating followed by its torque values,
        /// separated by commas.
        /// </summary>
        protected string[] m_ST2HorsePowerList = { "415ST2,1450, 1650",
                                         "450ST2,1550,1750" };


        #endregion

        #region Properties
        /// <summary>
        /// Changing this after the lists are built changes the branch the next UpdateProfileList
        /// takes. Lists that were already built are left untouched.
        /// </summary>
        public ProfileType ProfileType
        {
            get { return m_ProfileType; }
            set { m_ProfileType = value; }
        }

        /// <summary>
        /// Virtual, and UpdateProfileList assigns each new visible list through this property, so
        /// an override sees every rebuild. The Count check in UpdateProfileList also reads through
        /// it.
        /// </summary>
        public virtual List<Profile> Profile
        {
            get { return m_Profile; }
            set { m_Profile = value; }
        }

        /// <summary>
        /// Setting this directly bypasses GetEngineType. The selection helpers pass this.EngineType
        /// to the database and gearing lookups, so the value set here decides their choices.
        /// </summary>
        public EngineType EngineType
        {
            get { return m_EngineType; }
            set { m_EngineType = value; }
        }

        /// <summary>
        /// Must be in place before the Engine answer, because the Engine rebuild uses it to choose
        /// between the direct-edit path, which goes to Emission and gauge, and the normal path
        /// through Application or Emission.
        /// </summary>
        public bool IsFromDirectEngineEdit
        {
            get { return m_IsFromDirectEngineEdit; }
            set { m_IsFromDirectEngineEdit = value; }
        }

        /// <summary>
        /// Backed by a static field, so a write through any instance changes the value that every
        /// instance reads.
        /// </summary>
        public bool IsChangeReportFor_2013
        {
            get { return m_IsChangeReport_2013; }
            set { m_IsChangeReport_2013 = value; }
        }

        /// <summary>
        /// Shares its static backing in the same way. ResetProfileData writes false through this
        /// property after a horsepower change.
        /// </summary>
        public bool IsEfficiencyEX
        {
            get { return m_IsEfficiencyEX; }
            set { m_IsEfficiencyEX = value; }
        }

        /// <summary>
        /// The setter swaps the whole dictionary. The visible lists keep pointing at Profile
        /// objects from the old dictionary until the next UpdateProfileList rebuild.
        /// </summary>
        public Dictionary<QuestionId, Profile> FullProfileList
        {
            get { return m_FullProfileList; }
            set { m_FullProfileList = value; }
        }

        /// <summary>
        /// A keyed view of the same Profile objects that m_Profile holds. It is replaced together
        /// with m_Profile.
        /// </summary>
        protected Dictionary<QuestionId, Profile> m_CurrentProfileList = null;
        /// <summary>
        /// Null until the first rebuild that gets past the early return, or until the first gearing
        /// update. After that it holds exactly the ids of the shown list.
        /// </summary>
        public Dictionary<QuestionId, Profile> CurrentProfileList
        {
            get { return m_CurrentProfileList; }
            set { m_CurrentProfileList = value; }
        }

        /// <summary>
        /// The shared instance. CreateProfile and SetProfile write it and GetEngineProfile reads
        /// it. Some paths of the Application, Emission, HoursePower and MaxPeakTorque rebuilds read
        /// m_EngineProfile.PCC_Data, so those paths throw NullReferenceException while it is null.
        /// </summary>
        protected static EngineProfile m_EngineProfile = null;

        /// <summary>
        /// Null until set. The EngineName getter asks the controller only when this holds the empty
        /// string, so assigning "" makes every later read do a fresh lookup.
        /// </summary>
        string m_EngineName;
        /// <summary>
        /// Follows the same convention as m_EngineName: "" makes the Emission getter ask the
        /// controller on every read.
        /// </summary>
        string m_Emission;

        #endregion

        /// <summary>
        /// Splits each ST2 entry at its commas. The first part becomes the key and the rest become
        /// its torque list. Example: "415ST2,1450, 1650" gives the key "415ST2" with the values
        /// "1450" and " 1650", keeping the leading space.
        /// </summary>
        public EngineProfile()
        {
            m_Profile = new List<Profile>();
            m_ProfileType = ProfileType.Engine;

            List<string> horsePowerList;
            string[] torqueList;
            // Example: "450ST2,1550,1750" splits into three parts, so the key is "450ST2" and the
            // list holds "1550" and "1750".
            for (int i = 0; i < m_ST2HorsePowerList.Length; i++)
            {
                horsePowerList = new List<string>();
                torqueList = m_ST2HorsePowerList[i].Split(',');
                // Starts at 1 so the rating itself is not added to its own torque list.
                for (int j = 1; j < torqueList.Length; j++)
                {
                    horsePowerList.Add(torqueList[j]);
                }
                // Dictionary.Add throws ArgumentException if two entries share a rating text.
                m_ST2TorqueList.Add(torqueList[0], horsePowerList);
                // Every new profile puts the global power-train setting back to Conventional.
                ProfileManager.CurrentPowerTrain = ProfileManager.PowerTrainSetting.Conventional;
            }
        }

        #region Public Methods
        /// <summary>
        /// The range is checked against the question's Minimum and Maximum. The road-class total is
        /// checked only when all four road labels are filled.
        /// </summary>
        public ProfileManager.ProfileErrorCode ValidateInput(QuestionId id, string value, out string rightValue, out string min, out string max)
        {
            // Every return path leaves rightValue empty, so callers get only min, max and the
            // error code.
            rightValue = string.Empty;
            // An id missing from FullProfileList throws KeyNotFoundException here, before any
            // output is set apart from rightValue.
            Profile p = FullProfileList[id];
            // The bounds are filled before any check, so every error code reaches the caller
            // together with the limits to show.
            min = p.Minimum.ToString();
            max = p.Maximum.ToString();

            // Only ASCII digits pass, so signs, decimals and spaces are Invalid_Input. A digit
            // string too long for Int64 makes Convert.ToInt64 throw OverflowException.
            Regex regex = new Regex(@"(^[0-9]*$)");
            // The pattern also matches the empty string, so the separate empty test is needed.
            // Example: "12a" and "-5" fail the pattern, while "" passes it but fails the second
            // test.
            if (!(regex.Match(value).Success) || value == string.Empty)
            {
                return ProfileManager.ProfileErrorCode.Error_Invalid_Input;
            }
            else if ((Convert.ToInt64(value) > p.Maximum) && (Convert.ToInt64(value) != p.Maximum))
            {
                // Example: with Maximum 100, the value "150" gives Error_OverMax, and "100" passes
                // because the bound itself is allowed.
                return ProfileManager.ProfileErrorCode.Error_OverMax;
            }
            else if ((Convert.ToInt64(value) < p.Minimum) && (Convert.ToInt64(value) != p.Minimum))
            {
                // Example: with Minimum 30, the value "25" gives Error_BelowMin and "30" passes.
                return ProfileManager.ProfileErrorCode.Error_BelowMin;
            }
            else if (id == QuestionId.RoadClass_A || id == QuestionId.RoadClass_B ||
                id == QuestionId.RoadClass_C || id == QuestionId.RoadClass_D)
            {
                // The total below uses the stored EnglishLabel and EnglishValue of the four
                // road-class questions, not the value being validated, so it reflects what was
                // saved before this input.
                string ladDRoadA = FullProfileList[QuestionId.RoadClass_A].EnglishLabel;
                string ladDRoadB = FullProfileList[QuestionId.RoadClass_B].EnglishLabel;
                string ladDRoadC = FullProfileList[QuestionId.RoadClass_C].EnglishLabel;
                string ladDRoadD = FullProfileList[QuestionId.RoadClass_D].EnglishLabel;
                if ((ladDRoadA.Length > 0) && (ladDRoadB.Length > 0) && (ladDRoadC.Length > 0) && (ladDRoadD.Length > 0))
                {
                    int a = FullProfileList[QuestionId.RoadClass_A].EnglishValue;
                    int b = FullProfileList[QuestionId.RoadClass_B].EnglishValue;
                    int c = FullProfileList[QuestionId.RoadClass_C].EnglishValue;
                    int d = FullProfileList[QuestionId.RoadClass_D].EnglishValue;
                    // Only a total under 100 is rejected here. Example: stored values A=50, B=20,
                    // C=20, D=5 total 95 and give Error_Road_Data_Not100, while a total over 100
                    // is not rejected by this check.
                    if (a + b + c + d < 100)
                    {
                        return ProfileManager.ProfileErrorCode.Error_Road_Data_Not100;
                    }
                }
            }
            // Also reached when any road label is still empty, so a partial road split passes
            // validation.
            return ProfileManager.ProfileErrorCode.Success;
        }

        /// <summary>
        /// Returns whatever CreateProfile or SetProfile last stored, and null before either of them
        /// runs.
        /// </summary>
        public static EngineProfile GetEngineProfile()
        {
            return m_EngineProfile;
        }

        /// <summary>
        /// Only an exact empty string triggers the lookup from controller data. A name that was
        /// never set stays null and is returned as null.
        /// </summary>
        public string EngineName
        {
            get
            {
                if (m_EngineName == "")
                {
                    // Reads EcmManager.Instance.DeviceInfo on each call and does not store the
                    // result, so the name follows whichever controller is connected at the time of
                    // the read.
                    return GetEngineNameFromDeviceInfo(EcmManager.Instance.DeviceInfo.EngineModel,
                                                       EcmManager.Instance.DeviceInfo.EngineDisplacement);
                }
                else
                {
                    return m_EngineName;
                }
            }
            set { m_EngineName = value; }
        }

        /// <summary>
        /// Maps the controller's engine model string to the engine key used in the profile. Unknown
        /// models and models with no mapping give "Unknown".
        /// </summary>
        public static string GetEngineNameFromDeviceInfo(string model, float displacement)
        {
            // The switch compares exact, case-sensitive strings, and a null model matches no case
            // and returns "Unknown". Several model strings share one key; for example, "ISM 02"
            // and "ISM Euro IV" both give "Ism".
            switch (model)
            {
                case "M11 / N14":
                    return "Unknown";
                case "ISM":
                case "ISM 02":
                case "ISM 04":
                case "ISM 07":
                case "ISM Euro IV":
                    return "Ism";
                case "ISC":
                case "ISC 03":
                case "ISC 07":
                case "ISC 2010":
                    return "Isc";
                case "ISC8.3":
                case "ISC8.3 CM2880":
                    return "ISC8.3";
                case "C8.3G+":
                    return "Isc";
                case "ISB":
                case "ISBe":
                case "ISB 02":
                case "ISB 07":
                case "ISB 2010":
                case "ISB Euro IV":
                case "ISB Euro 4.5":
                case "ISB Euro 5":
                case "ISB 2013":
                    return "Isb";
                case "ISB5.9":
                case "ISB5.9 NS 5":
                    return "ISB5.9";
                case "ISB3.9":
                    return "ISB3.9";
                case "B5.9G+":
                    return "ISBGasPlus";
                case "ISB6.7 G CM2180":
                    return "IsbG";
                case "ISX":
                case "ISX 02":
                case "ISX 07":
                case "ISX 2010":
                    return "Isx";
                // For ISX 2013 the displacement decides the name. A displacement of 0 is read as
                // unknown and gives Isx15.
                case "ISX 2013":
                    // Example: "ISX 2013" with displacement 15 gives "Isx15", with 12 gives
                    // "Isx12", and with 11.9 gives "Isx".
                    if (displacement != 0)
                    {
                        string engineName = "";
                        // GetEngineNameFromDisplacement assigns its out value on every path, so
                        // the empty starting value is never returned.
                        GetEngineNameFromDisplacement(displacement, out engineName);
                        return engineName;
                    }
                    else
                        return "Isx15";
                case "ISX15 CM2250 SN":
                    return "Isx15";
                case "X15 2017":
                    return "X15";
                case "X15 Efficiency":
                case "X15 Efficiency 2020":
                case "X15 Efficiency 2021":
                    return "X15_Efficiency";
                case "X15 Efficiency EX":
                case "X15 Efficiency EX 2020":
                case "X15 Efficiency EX 2021":
                    return "X15_Efficiency_EX";
                case "X15 Performance":
                case "X15 Performance 2021":
                    return "X15_Performance";
                case "X15 Productivity 2021":
                case "X15 Productivity 2020":
                    return "X15_Productivity";
                case "ISX12 Gas":
                    return "ISX12 G";
                case "ISL 03":
                case "ISL Euro":
                case "ISL Euro IV":
                case "ISL Euro 5":
                case "ISL 07":
                case "ISL 2010":
                case "ISL 2013":
                    return "Isl";
                case "ISB Euro/ISDe":
                    return "isd_e3";
                case "ISL8.9 CM2880":
                case "ISL8.9 CM2150 SN":
                case "ISL 9 NS 5":
                case "ISL8.9 Euro5":
                    return "ISL8.9";
                case "ISL9.5 CM2150 SN":
                    return "ISL9.5";
                case "ISZ 13":
                case "ISZ13 NS5":
                    return "ISZ13";
                case "ISL Gas":
                    return "ISL G";
                case "L8.9G+":
                    return "Isl";
                case "ISD6.7 CM2150 SN":
                case "ISD6.7 CM2880":
                case "ISD 6.7":
                    return "ISD6.7";
                case "ISD4.5 CM2880":
                case "ISD4.5 CM2150 SN":
                case "ISD 4.5":
                    return "ISD4.5";
                case "ISF2.8 CM2220 LD":
                case "ISF2.8 CM2220 F117":
                case "ISF2.8 CM2220":
                case "ISF2.8 CM2220 IAN":
                    return "ISF2.8";
                case "ISF3.8 CM2220 IAN":
                case "ISF3.8 CM2220":
                    return "ISF3.8";
                case "ISF 2.8LD Euro IV":
                    return "Isf28";
                case "ISF 2.8HD Euro IV":
                    return "Isf28";
                case "ISF 3.8L Euro IV":
                    return "Isf38";
                case "ISG 11":
                    return "Isg11";
                case "ISG 12":
                    return "Isg12";
                case "ISD Euro":
                case "ISF 3.8L Euro III":
                    return "Unknown";
                case "ISV5.0 CM3230":
                    return "Isv";
                case "ISF3.8 Proconve P7":
                    return "ISF3.8";
                case "ISF2.8 Proconve P7":
                    return "ISF2.8";
                case "ISB6.7 Proconve P7":
                case "ISB 6.7":
                    return "Isb67";
                case "ISL9 Proconve P7":
                    return "Isl9";
                case "ISG12 Proconve P7":
                    return "Isg12";
                case "L9 2017":
                case "L9 2021":
                    return "L9";
                case "B6.7 2017":
                case "B6.7 2021":
                    return "B67";
                case "ISD NS 5":
                    return "ISD4.5";
                case "X12 CM2350":
                case "X12 2021":
                    return "X12";
                case "B6.7N CM2380":
                case "B6.7N 2021":
                    return "B67N";
                case "L9N CM2380":
                case "L9N 2021":
                    return "L9N";
                case "ISX12N CM2380":
                    return "ISX12N";
                // The E6 model shares the "X15" key with "X15 2017". GetEmissionFromDeviceInfo
                // tells them apart, giving E6 for this model and EPA2017 for the other.
                case "X15 E6 CM2350":
                    return "X15";
                // Any model string not listed above falls here, including newer model-year names
                // that have no case.
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// As with EngineName, only "" triggers the controller lookup. A value that was never set
        /// stays null.
        /// </summary>
        public string Emission
        {
            get {
                if (m_Emission == "")
                {
                    return GetEmissionFromDeviceInfo(EcmManager.Instance.DeviceInfo, EcmManager.Instance.DeviceInfo.ProductId);
                }
                else
                {
                    return m_Emission;
                }
            }
            set { m_Emission = value; }
        }

        /// <summary>
        /// Maps the controller's engine model to an emission key. The product id is consulted only
        /// for the Euro 4.5 and ISL8.9 group.
        /// </summary>
        public static string GetEmissionFromDeviceInfo(DeviceInformationStructure deviceInfo, string prodId)
        {
            // Matches EngineModel exactly and case-sensitively, and unlisted models give
            // "Unknown". The groups differ from GetEngineNameFromDeviceInfo: for example, "ISB
            // 2013" gives "Isb" there and "EPA2013" here.
            switch (deviceInfo.EngineModel)
            {
                case "M11 / N14":
                    return "Unknown";
                case "ISM 02":
                case "ISC 03":
                case "ISX 02":
                case "ISL 03":
                case "ISB 02":
                case "ISB":
                case "ISC":
                case "ISX":
                case "ISM":
                case "ISM 04":
                    return "EPA2002";
                case "ISM 07":
                case "ISC 07":
                case "ISX 07":
                case "ISL 07":
                case "ISB 07":
                    return "EPA2007";
                case "ISC 2010":
                case "ISB 2010":
                case "ISX 2010":
                case "ISL 2010":
                case "ISX15 CM2250 SN":
                    return "EPA2010";
                case "ISC8.3":
                    return "Euro4_NS4";
                case "ISC8.3 CM2880":
                    return "NS4";
                case "ISD4.5 CM2880":
                case "ISD4.5 CM2150 SN":
                case "ISD 4.5":
                    return "NS5";
                case "ISB 2013":
                case "ISX 2013":
                case "ISL 2013":
                case "ISV5.0 CM3230":
                    return "EPA2013";
                case "ISB Euro IV":
                case "ISL Euro IV":
                case "ISF 2.8LD Euro IV":
                case "ISF 2.8HD Euro IV":
                case "ISF 3.8L Euro IV":
                case "ISM Euro IV":
                    return "Euro4";
                case "ISB Euro 5":
                case "ISL Euro 5":
                case "ISD Euro":
                    return "Euro5";
                case "ISB Euro 4.5":
                case "ISL8.9 CM2880":
                case "ISL8.9 CM2150 SN":
                    // In this group, product id "BBY" reports Euro5 and every other id reports
                    // Euro45.
                    if (prodId == "BBY")
                    {
                        // Example: model "ISL8.9 CM2880" with product id "BBY" gives "Euro5", and
                        // the same model with any other id, including null, gives "Euro45".
                        return "Euro5";
                    }
                    else
                    {
                        return "Euro45";
                    }
                case "ISBe":
                case "ISL Euro":
                    return "Euro";
                case "ISB5.9":
                case "ISB3.9":
                case "ISD6.7 CM2150 SN":
                case "ISD6.7 CM2880":
                case "ISD 6.7":
                case "ISL9.5 CM2150 SN":
                    return "NS4";
                case "B5.9G+":
                    return "None";
                case "X15 Efficiency":
                case "X15 Performance":
                case "X15 2017":
                case "L9 2017":
                case "X12 CM2350":
                case "B6.7 2017":
                    return "EPA2017";
                case "ISX12 Gas":
                case "ISL Gas":
                case "ISB6.7 G CM2180":
                    return "EPA2016";
                case "C8.3G+":
                case "L8.9G+":
                    return "None";
                case "L9N CM2380":
                case "ISX12N CM2380":
                case "B6.7N CM2380":
                    return "EPA2018";
                case "L9N 2021":
                case "B6.7N 2021":
                    return "EPA2021";
                case "ISL8.9 Euro5":
                case "ISF2.8 CM2220 IAN":
                case "ISF3.8 CM2220 IAN":
                case "ISF2.8 CM2220 LD":
                case "ISF2.8 CM2220 F117":
                case "ISF2.8 CM2220":
                case "ISG 11":
                case "ISG 12":
                case "ISZ 13":
                    return "Euro5";
                case "ISF3.8 Proconve P7":
                case "ISF2.8 Proconve P7":
                case "ISB6.7 Proconve P7":
                case "ISL9 Proconve P7":
                case "ISG12 Proconve P7":
                    return "ProconveP7";
                case "ISL 9 NS 5":
                case "ISZ13 NS5":
                case "ISD NS 5":
                case "ISB5.9 NS 5":
                    return "NS5";
                case "ISB 6.7":
                    return "NS6";
                case "X15 Efficiency 2020":
                case "X15 Efficiency EX 2020":
                case "X15 Productivity 2020":
                case "X15 Performance 2020":
                    return "EPA2020";
                case "X15 Efficiency 2021":
                case "X15 Efficiency EX 2021":
                case "X15 Productivity 2021":
                case "X15 Performance 2021":
                    return "EPA2021";
                case "X12 2021":
                case "L9 2021":
                case "B6.7 2021":
                    return "EPA2021";
                case "X15 E6 CM2350":
                    return "E6";
                case "ISB Euro/ISDe":
                case "ISF 3.8L Euro III":
                    return "Euro3";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Gives the localized Yes or No depending on whether the connected calibration is an Adept
        /// one.
        /// </summary>
        public string AdeptData
        {
            get
            {
                // Starts as the localized No, and only a true result from IsAdeptCal swaps in Yes.
                // It is worked out again from the connected controller on every read.
                string answer = CommonViewModel.GetLocalizedContent("Profile_" + Selection.No.ToString());
                if (EcmManager.Instance.IsAdeptCal())
                {
                    answer = CommonViewModel.GetLocalizedContent("Profile_" + Selection.Yes.ToString());
                }
                return answer;
            }
        }

        public string PCC_Data
        {
            get
            {
                // Follows the same pattern as AdeptData, using IsPredictiveCruiseControlCal.
                // UpdateProfileList prefixes the result with "Profile_" and localizes it again
                // before storing it as the PCC label.
                string answer = CommonViewModel.GetLocalizedContent("Profile_" + Selection.No.ToString());
                if (EcmManager.Instance.IsPredictiveCruiseControlCal())
                {
                    answer = CommonViewModel.GetLocalizedContent("Profile_" + Selection.Yes.ToString());
                }
                return answer;
            }
        }

        /// <summary>
        /// The displacement must equal 15 or 12 exactly, because float equality is used. A value
        /// such as 14.9 falls through to "Isx".
        /// </summary>
        public static void GetEngineNameFromDisplacement(float displacement, out string engineName)
        {
            engineName = "";
            // Example: 15f gives "Isx15", 12f gives "Isx12", and 0 gives "Isx" when called
            // directly. GetEngineNameFromDeviceInfo handles 0 before it ever calls this method.
            if (displacement == 15)
            {
                engineName = "Isx15";
            }
            else if (displacement == 12)
            {
                engineName = "Isx12";
            }
            else
            {
                engineName = "Isx";
            }
        }

        /// <summary>
        /// Always uses English units, unlike the label overload, which follows
        /// ProfileManager.DisplayEnglishUnits. The work is done by the synchronized three-argument
        /// overload.
        /// </summary>
        public virtual void UpdateProfile(int questionId, int answerValue)
        {
            UpdateProfile(questionId, answerValue, ProfileUOM.English);
        }

        /// <summary>
        /// Replays saved answers for the known engine questions through UpdateProfile, in list
        /// order. Each replay rebuilds the visible list, so the saved list should keep the
        /// questions in the order they were answered.
        /// </summary>
        public void SetEngineProfile(List<Profile> profile)
        {
            // The Profile objects in the argument are changed in place. East Asia emission values
            // and other emission labels are rewritten on the caller's objects before their values
            // are replayed.
            foreach (var p in profile)
            {
                // Saved answers for question ids outside this set are skipped and are not copied
                // into FullProfileList.
                if (p.QuestionId == (int)QuestionId.Engine ||
                    p.QuestionId == (int)QuestionId.Application ||
                    p.QuestionId == (int)QuestionId.Emission ||
                    p.QuestionId == (int)QuestionId.RoadClass_A ||
                    p.QuestionId == (int)QuestionId.RoadClass_B ||
                    p.QuestionId == (int)QuestionId.RoadClass_C ||
                    p.QuestionId == (int)QuestionId.RoadClass_D ||
                    p.QuestionId == (int)QuestionId.GVW ||
                    p.QuestionId == (int)QuestionId.HoursePower ||
                    p.QuestionId == (int)QuestionId.MaxPeakTorque ||
                    p.QuestionId == (int)QuestionId.EngineGauge ||
                    p.QuestionId == (int)QuestionId.Driveline_Configuration ||
                    p.QuestionId == (int)QuestionId.Equip_GPS ||
                    p.QuestionId == (int)QuestionId.Adept_Usage ||
                    p.QuestionId == (int)QuestionId.Predictive_Cruise_Control)
                {
                    // In East Asia, saved emission answers are folded into two fixed values. NS4
                    // and E4 share one value; NS5, E5 and E6 share the other.
                    if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia && p.QuestionId == (int)QuestionId.Emission)
                    {
                        // Reads the saved emission value as an English-unit label, the same way
                        // the replay below reads it.
                        var label = FindLabel(p, p.EnglishValue, ProfileUOM.English);
                        if (label == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.NS4.ToString()) || label == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.E4.ToString()))
                        {
                            p.EnglishValue = (int)EmissionType.Euro4_NS4;
                        }
                        if ((label == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.NS5.ToString())) || label == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.E5.ToString()) || label == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.E6.ToString()))
                        {
                            p.EnglishValue = (int)EmissionType.Euro5_NS5;
                        }
                    }
                    else if (p.QuestionId == (int)QuestionId.Emission)
                    {
                        // Elsewhere the emission label is refreshed from the stored value, unless
                        // the value has no label.
                        string localizedString = FindLabel(p, p.EnglishValue, ProfileUOM.English);
                        if (!string.IsNullOrEmpty(localizedString))
                        {
                            p.EnglishLabel = localizedString;
                        }
                    }
                    // Only the number is replayed. UpdateProfile(int, int) finds the
                    // FullProfileList entry for the id, writes the value there and derives the
                    // label again, so the saved object is not inserted into the full list. Each
                    // call also rebuilds the visible lists, which throws if that rebuild needs a
                    // question missing from FullProfileList.
                    this.UpdateProfile(p.QuestionId, p.EnglishValue);
                }
            }
        }

        public static void SetProfile(EngineProfile engProfile)
        {
            // Replaces the shared instance without touching the power-train setting or the profile
            // type. CreateProfile is the path that constructs a fresh one.
            m_EngineProfile = engProfile;
        }

        /// <summary>
        /// Replaces the shared static profile. The database initialiser receives it by ref and may
        /// replace it before returning its profile list.
        /// </summary>
        public static void CreateProfile(ProfileType type)
        {
            // Constructing the instance also sets ProfileManager.CurrentPowerTrain to
            // Conventional.
            m_EngineProfile = new EngineProfile();
            // Written on the field directly so that the Engine or Gearing choice is in place
            // before InitProfile runs.
            m_EngineProfile.m_ProfileType = type;
            m_EngineProfile.IsFromDirectEngineEdit = false;
            m_EngineProfile.Profile = new List<Profile>();

            m_EngineProfile.Profile = ProfileManager.ProfileDatabase.InitProfile(type, ref m_EngineProfile);
        }

        private static List<Profile> CreateEngineProfileList()
        {
            List<Profile> defaultProfileList = new List<Profile>();

            bool isDiesel = ProfileManager.IsDiesel;

            return defaultProfileList;
        }

        /// <summary>
        /// Converts speed and GVW answers between unit systems in place. Each result is rounded to
        /// a whole number, and the label and value are both set to it. The converted numbers stay
        /// in the fields named English. Empty labels are skipped, and a label that is not numeric
        /// makes Double.Parse throw.
        /// </summary>
        public virtual void ChangeDataToCurrentUOM(ProfileUOM uomSetting)
        {
            // Gearing profiles are left unchanged; only Engine profiles convert.
            if (this.m_ProfileType == ProfileType.Engine)
            {
                double convertValue = 0;
                double convertValueResult = 0;
                int nConvertValueResult = 0;
                ValueUnitStructure resultValue = new ValueUnitStructure();
                Profile p;

                //Convert MaxVehicleSpeedAcceleratol
                if (FullProfileList.ContainsKey(QuestionId.MaxVehicleSpeedAcceleratol))
                {
                    // The three blocks below follow one pattern. Each skips a question that is
                    // absent or has an empty label, parses the label, converts it in the requested
                    // direction, and writes the rounded whole number to both label and value.
                    p = FullProfileList[QuestionId.MaxVehicleSpeedAcceleratol];
                    if (p.EnglishLabel != string.Empty)
                    {
                        // Double.Parse uses the current culture, so the decimal separator it
                        // accepts follows the UI culture.
                        convertValue = Double.Parse(p.EnglishLabel);
                        // uomSetting names the target system. English converts a metric label to
                        // English, and any other setting converts an English label to metric.
                        if (uomSetting == ProfileUOM.English)
                        {
                            resultValue = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.SPEED, convertValue);
                        }
                        else
                        {
                            resultValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.SPEED, convertValue);
                        }
                        // Math.Round with no mode rounds halves to even.
                        convertValueResult = Math.Round(resultValue.Value, 0);
                        // The rounded double is printed and parsed back as Int32. Example: a
                        // conversion result of 62.14 rounds to 62, giving the label "62" and the
                        // value 62. A result outside the Int32 range makes the parse throw.
                        nConvertValueResult = Int32.Parse(convertValueResult.ToString());
                        FullProfileList[QuestionId.MaxVehicleSpeedAcceleratol].EnglishLabel = nConvertValueResult.ToString();
                        // Writes through FullProfileList instead of p, but both refer to the same
                        // Profile object, so the effect is the same.
                        FullProfileList[QuestionId.MaxVehicleSpeedAcceleratol].EnglishValue = nConvertValueResult;
                    }
                }

                //Convert MaxVehicleSpeedCruiseControl
                if (FullProfileList.ContainsKey(QuestionId.MaxVehicleSpeedCruiseControl))
                {
                    p = FullProfileList[QuestionId.MaxVehicleSpeedCruiseControl];
                    if (p.EnglishLabel != string.Empty)
                    {
                        // Follows the same parse and direction rule as the acceleration speed
                        // above.
                        convertValue = Double.Parse(p.EnglishLabel);
                        if (uomSetting == ProfileUOM.English)
                        {
                            resultValue = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.SPEED, convertValue);
                        }
                        else
                        {
                            resultValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.SPEED, convertValue);
                        }
                        convertValueResult = Math.Round(resultValue.Value, 0);
                        nConvertValueResult = Int32.Parse(convertValueResult.ToString());
                        FullProfileList[QuestionId.MaxVehicleSpeedCruiseControl].EnglishLabel = nConvertValueResult.ToString();
                        FullProfileList[QuestionId.MaxVehicleSpeedCruiseControl].EnglishValue = nConvertValueResult;
                    }
                }

                //Convert GVW
                if (FullProfileList.ContainsKey(QuestionId.GVW))
                {
                    p = FullProfileList[QuestionId.GVW];
                    if (p.EnglishLabel != string.Empty)
                    {
                        // GVW converts with Unit.Weight instead of Unit.SPEED, and the rounded
                        // result of that conversion replaces the stored label and value.
                        convertValue = Double.Parse(p.EnglishLabel);
                        if (uomSetting == ProfileUOM.English)
                        {
                            resultValue = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.Weight, convertValue);
                        }
                        else
                        {
                            resultValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.Weight, convertValue);
                        }
                        convertValueResult = Math.Round(resultValue.Value, 0);
                        nConvertValueResult = Int32.Parse(convertValueResult.ToString());
                        FullProfileList[QuestionId.GVW].EnglishLabel = nConvertValueResult.ToString();
                        FullProfileList[QuestionId.GVW].EnglishValue = nConvertValueResult;
                    }
                }
            }
        }

        /// <summary>
        /// MethodImplOptions.Synchronized locks on this instance. UpdateProfile overloads on the
        /// same profile therefore never run at the same time.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual void UpdateProfile(int questionId, string answerLabel)
        {
            // The unit system comes from the global display setting, not from a parameter.
            if (ProfileManager.DisplayEnglishUnits)
            {
                UpdateProfile(questionId, answerLabel, ProfileUOM.English);
            }
            else
            {
                UpdateProfile(questionId, answerLabel, ProfileUOM.Metric);
            }
        }

        /// <summary>
        /// Monitor locks are re-entrant, so the two-argument label overload can call this one while
        /// it already holds the lock on this instance. UpdateProfileList also runs inside the same
        /// lock.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual void UpdateProfile(int questionId, string answerLabel, ProfileUOM uomSetting)
        {
            try
            {
                int index = -1;
                // A missing id throws KeyNotFoundException inside the try, so it is logged and
                // rethrown like any other failure.
                Profile p = FullProfileList[(QuestionId)questionId];

                // The label is stored before it is parsed. If the parse below throws, the entry
                // keeps the new label next to its old value.
                FullProfileList[(QuestionId)questionId].EnglishLabel = answerLabel;

                if (p.DataType == DataType.Value || p.DataType == DataType.Slider)
                {
                    // The label is parsed as a double and then converted to int. Convert.ToInt32
                    // rounds to even, so "2.5" becomes 2 and "3.5" becomes 4. A non-numeric label
                    // throws FormatException.
                    index = Convert.ToInt32(Convert.ToDouble(answerLabel));
                }
                else
                {
                    // FindIndex reads p.EnglishLabel, which is the label just stored, because p
                    // and the FullProfileList entry are the same object. Example: for a
                    // list-backed question, a label that matches the second SelectionsText entry
                    // gives 1.
                    index = FindIndex(p, uomSetting);
                    // A driveline label that is not in the list throws the marker exception. The
                    // catch below recognises it by its message, skips logging, and rethrows it to
                    // the caller.
                    if (index == -1 && questionId == (int)QuestionId.Driveline_Configuration)
                    {
                        throw new Exception("UISpec_EndurantMessage");
                    }
                }

                // For questions other than the driveline, an unmatched label stores -1, the value
                // the rest of the code treats as unanswered.
                FullProfileList[(QuestionId)questionId].EnglishValue = index;

                // An engine change resets the engine type and engine class before the follow-up
                // questions are rebuilt, because the rebuild depends on m_EngineType.
                if (questionId == (int)QuestionId.Engine)
                {
                    // Runs before UpdateProfileList because the rebuild branches on m_EngineType.
                    SetProfileEngineType(answerLabel);
                    ProfileManager.ProfileDatabase.GetEngineClass("", this);
                }

                // A gauge answer leaves the question list unchanged.
                if (questionId != (int)QuestionId.EngineGauge)
                {

                    // If the type is still EX but the new answer carries no "EX", the type is
                    // worked out again from the engine label. This clears the EX state.
                    if (m_EngineType == EngineType.X15_Efficiency_EX && !answerLabel.Contains("EX"))
                    {
                        // Example: with m_EngineType at X15_Efficiency_EX and an Emission answer
                        // whose label has no "EX", the type is taken again from the stored Engine
                        // label before the rebuild.
                        SetProfileEngineType(FullProfileList[QuestionId.Engine].EnglishLabel);
                    }
                    // Also runs for questions whose rebuild returns early, such as Equip_GPS, and
                    // in that case the visible lists stay as they were.
                    UpdateProfileList(questionId);
                }
            }
            catch (Exception ex)
            {
                //Log the error if it is not from UISpec with an answerLabel as "endurant"
                if (ex.Message != "UISpec_EndurantMessage")
                {
                    LoggingManager.Logger.Log(LoggingLevels.ERROR_LOG_LEVEL, "From GetGovernedSpeeds(): caught an exception. exp=" + ex.Message + ex.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                }
                // Every exception is rethrown after logging, including the driveline marker, so
                // callers must handle it.
                throw;
            }
        }

        /// <summary>
        /// Reverse of the label overload: the value is stored first and the label is derived from
        /// it. Value and Slider questions show the number itself as the label.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public virtual void UpdateProfile(int questionId, int answerValue, ProfileUOM uomSetting)
        {
            try
            {
                // p is the FullProfileList entry itself, so the writes below change the stored
                // question directly.
                Profile p = FullProfileList[(QuestionId)questionId];

                p.EnglishValue = answerValue;

                if (p.DataType == DataType.Value || p.DataType == DataType.Slider)
                {
                    // Example: a Slider answer of 45 stores the value 45 and the label "45".
                    p.EnglishLabel = p.EnglishValue.ToString();
                }
                else
                {
                    // An index that FindLabel cannot place gives an empty label, except that a
                    // list-backed question given -1 gets its first selection as its label.
                    p.EnglishLabel = FindLabel(p, answerValue, uomSetting);
                }

                if (questionId == (int)QuestionId.Engine)
                {
                    // Unlike the label overload, this path does not call GetEngineClass and does
                    // not skip the rebuild for gauge answers. The rebuild itself returns early for
                    // a gauge answer.
                    SetProfileEngineType(p.EnglishLabel);
                }
                UpdateProfileList(questionId);
            }
            catch
            {
                // Rethrows with the original stack trace, and nothing is logged on this path.
                throw;
            }
        }

        private void SetProfileEngineType(string engine)
        {
            // Recomputed from the label on each call, so a label that matches no check in
            // GetEngineType sets the type to Isx.
            m_EngineType = GetEngineType(engine);
        }

        /// <summary>
        /// Every check runs in turn, so a later match overrides an earlier one, and the
        /// market-specific checks at the end win over the general ones. Labels that match nothing
        /// give Isx.
        /// </summary>
        public static EngineType GetEngineType(string engine)
        {
            // Labels that match none of the checks below keep this default.
            EngineType type = EngineType.Isx;
            // Each check does its own resource lookup, and later checks still run after an earlier
            // one has matched.
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.SmartAdvantage_X12.ToString()))
            {
                type = EngineType.SmartAdvantage_X12;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.SmartAdvantage_ISX12.ToString()))
            {
                type = EngineType.SmartAdvantage_ISX12;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isx12.ToString()))
            {
                type = EngineType.Isx12;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.SmartAdvantage_ISX15.ToString()))
            {
                type = EngineType.SmartAdvantage_ISX15;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isx15.ToString()))
            {
                type = EngineType.Isx15;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.SmartAdvantage_X15.ToString()))
            {
                type = EngineType.SmartAdvantage_X15;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.X15.ToString()))
            {
                type = EngineType.X15;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.X15_Efficiency.ToString()))
            {
                type = EngineType.X15_Efficiency;
            }
            // X15_Efficiency_EX is checked twice, here and again near the end. Both matches set
            // the same type, so the result is X15_Efficiency_EX either way.
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.X15_Efficiency_EX.ToString()))
            {
                type = EngineType.X15_Efficiency_EX;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.X15_Performance.ToString()))
            {
                type = EngineType.X15_Performance;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.L9.ToString()))
            {
                type = EngineType.L9;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.X12.ToString()))
            {
                type = EngineType.X12;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.B67.ToString()))
            {
                type = EngineType.B67;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isb.ToString()))
            {
                type = EngineType.Isb;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isc.ToString()))
            {
                type = EngineType.Isc;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isf28.ToString()))
            {
                type = EngineType.Isf28;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isf38.ToString()))
            {
                type = EngineType.Isf38;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isl.ToString()))
            {
                type = EngineType.Isl;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Ism.ToString()))
            {
                type = EngineType.Ism;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isx.ToString()))
            {
                type = EngineType.Isx;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.IslG.ToString()))
            {
                type = EngineType.IslG;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isx12G.ToString()))
            {
                type = EngineType.Isx12G;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.IsbG.ToString()))
            {
                type = EngineType.IsbG;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isl10_13.ToString()))
            {
                type = EngineType.Isl10_13;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isb10_13.ToString()))
            {
                type = EngineType.Isb10_13;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isv.ToString()))
            {
                type = EngineType.Isv;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.ISBGasPlus.ToString()))
            {
                type = EngineType.ISBGasPlus;
            }
            // china_isl89 is matched here through the localized "Profile_" key in every market,
            // and again in East Asia through the raw resource key.
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.china_isl89.ToString()))
            {
                type = EngineType.china_isl89;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.ISX12N.ToString()))
            {
                type = EngineType.ISX12N;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.L9N.ToString()))
            {
                type = EngineType.L9N;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.B67N.ToString()))
            {
                type = EngineType.B67N;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.X15_Productivity.ToString()))
            {
                type = EngineType.X15_Productivity;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.X15_Efficiency_EX.ToString()))
            {
                type = EngineType.X15_Efficiency_EX;
            }
            if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.isd_e3.ToString()))
            {
                type = EngineType.isd_e3;
            }
            // East Asia engines are matched against raw resource strings, not "Profile_"-prefixed
            // localized content.
            if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia)
            {
                // Example: in East Asia, a label equal to the raw resource text for china_isd45
                // gives china_isd45, even if an earlier localized check had matched.
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isb39.ToString()))
                {
                    type = EngineType.china_isb39;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isb59.ToString()))
                {
                    type = EngineType.china_isb59;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isc83.ToString()))
                {
                    type = EngineType.china_isc83;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isd_E5.ToString()))
                {
                    type = EngineType.china_isd_E5;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isd45.ToString()))
                {
                    type = EngineType.china_isd45;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isd67.ToString()))
                {
                    type = EngineType.china_isd67;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isf28.ToString()))
                {
                    type = EngineType.china_isf28;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isf38.ToString()))
                {
                    type = EngineType.china_isf38;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isg11.ToString()))
                {
                    type = EngineType.china_isg11;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isg12.ToString()))
                {
                    type = EngineType.china_isg12;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isl89.ToString()))
                {
                    type = EngineType.china_isl89;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isl89_E5.ToString()))
                {
                    type = EngineType.china_isl89_E5;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isl95.ToString()))
                {
                    type = EngineType.china_isl95;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isz13.ToString()))
                {
                    type = EngineType.china_isz13;
                }
                if (engine == ProfileManager.ResourceManager.GetString(EngineType.china_isb67.ToString()))
                {
                    type = EngineType.china_isb67;
                }
            }
            // Isb67, Isl9 and Isg12 are checked only here, so outside South America those labels
            // keep the default Isx unless an earlier check matched them. The Isf28 and Isf38
            // checks repeat ones made above and give the same type.
            if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.South_America)
            {
                if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isf38.ToString()))
                {
                    type = EngineType.Isf38;
                }
                if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isf28.ToString()))
                {
                    type = EngineType.Isf28;
                }
                if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isb67.ToString()))
                {
                    type = EngineType.Isb67;
                }
                if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isl9.ToString()))
                {
                    type = EngineType.Isl9;
                }
                if (engine == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isg12.ToString()))
                {
                    type = EngineType.Isg12;
                }
            }
            return type;
        }

        /// <summary>
        /// East Asia classes are tried first. Classes with no mapping there fall through to the
        /// common mapping, and anything still unmapped gives Isx.
        /// </summary>
        public static EngineType ConvertEngineClassToType(EngineClass engClass)
        {
            // Example: in East Asia, EngineClass.Isf28 gives china_isf28, while EngineClass.Isb
            // has no case here, breaks out, and gets Isb from the common switch below.
            if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia)
            {
                switch (engClass)
                {
                    case EngineClass.Isb39:
                        return EngineType.china_isb39;
                    case EngineClass.Isb59:
                        return EngineType.china_isb59;
                    case EngineClass.Isc83:
                        return EngineType.china_isc83;
                    case EngineClass.Isd45:
                        return EngineType.china_isd45;
                    case EngineClass.Isd67:
                        return EngineType.china_isd67;
                    case EngineClass.Isf28:
                        return EngineType.china_isf28;
                    case EngineClass.Isf38:
                        return EngineType.china_isf38;
                    case EngineClass.Isg11:
                        return EngineType.china_isg11;
                    case EngineClass.Isg12:
                        return EngineType.china_isg12;
                    case EngineClass.Isl89:
                        return EngineType.china_isl89;
                    case EngineClass.Isl95:
                        return EngineType.china_isl95;
                    case EngineClass.Isz13:
                        return EngineType.china_isz13;
                    default:
                        break;
                }
            }
            // Outside East Asia only this switch runs. Several class generations collapse to one
            // type; for example, Isx119, Isx12 and Isx12_2013 all give Isx12.
            switch (engClass)
            {
                case EngineClass.Isb:
                case EngineClass.Isb7:
                case EngineClass.Isb_Enc:
                    return EngineType.Isb;
                case EngineClass.Isb10:
                    return EngineType.Isb;
                case EngineClass.Isc:
                case EngineClass.Isc7:
                case EngineClass.Isc_Enc:
                    return EngineType.Isc;
                case EngineClass.Isc10:
                    return EngineType.Isc;
                case EngineClass.Isf28:
                    return EngineType.Isf28;
                case EngineClass.Isf38:
                    return EngineType.Isf38;
                case EngineClass.Isl:
                case EngineClass.Isl7:
                case EngineClass.Isl_Enc:
                    return EngineType.Isl;
                // Isl_2013 is the one Isl class that maps to Isl10_13 instead of Isl.
                case EngineClass.Isl_2013:
                    return EngineType.Isl10_13;
                case EngineClass.Isl10:
                    return EngineType.Isl;
                case EngineClass.Ism:
                case EngineClass.Ism7:
                case EngineClass.Ism_Apx:
                    return EngineType.Ism;
                case EngineClass.Isx:
                case EngineClass.Isx7:
                case EngineClass.Isx_Apx:
                    return EngineType.Isx;
                case EngineClass.Isx119:
                case EngineClass.Isx12:
                case EngineClass.Isx12_2013:
                    return EngineType.Isx12;
                case EngineClass.Isx15:
                    return EngineType.Isx15;
                case EngineClass.ISX15_2013:
                    return EngineType.Isx15;
                case EngineClass.IslG:
                    return EngineType.IslG;
                case EngineClass.Isx12G:
                    return EngineType.Isx12G;
                case EngineClass.IsbG:
                    return EngineType.IsbG;
                case EngineClass.Isv:
                    return EngineType.Isv;
                default:
                    break;
            }
            // Classes with no case in either switch give Isx.
            return EngineType.Isx;
        }

        /// <summary>
        /// Gives the label for a stored value. For enum-backed questions, the index is the position
        /// in the enum's declared order. Yes/No questions treat 0 as Yes and anything else as No.
        /// Any index that is not found gives "".
        /// </summary>
        public static string FindLabel(Profile p, int index, ProfileUOM uomSetting)
        {
            // Returned when no case finds the index, so callers cannot tell an unknown index from
            // an empty resource text.
            string resultLabel = string.Empty;
            int i = 0;
            int questionId = p.QuestionId;
            switch (questionId)
            {
                case (int)QuestionId.Engine:
                    // Enum.GetValues returns the values ordered by their numeric value, and the
                    // loop counts positions. A stored number such as (int)EmissionType.EPA2020
                    // therefore round-trips through FindLabel only while the enum values run 0, 1,
                    // 2 and so on without gaps.
                    foreach (EngineType en in Enum.GetValues(typeof(EngineType)))
                    {
                        if (i == index)
                        {
                            return CommonViewModel.GetLocalizedContent("Profile_" + en.ToString());
                        }
                        i++;
                    }
                    break;
                case (int)QuestionId.GVW:
                    foreach (WeightType w in Enum.GetValues(typeof(WeightType)))
                    {
                        if (i == index)
                        {
                            // Example: index 0 on GVW returns the label of the first WeightType
                            // value, from its plain key in English units and from its key with "m"
                            // appended otherwise.
                            if (uomSetting == ProfileUOM.English)
                            {
                                return CommonViewModel.GetLocalizedContent("Profile_" + w.ToString());
                            }
                            else
                            {
                                // Metric GVW labels use the same resource key with "m" appended.
                                return CommonViewModel.GetLocalizedContent("Profile_" + w.ToString() + "m");
                            }
                        }
                        i++;
                    }
                    break;
                case (int)QuestionId.Application:
                    foreach (ApplicationType a in Enum.GetValues(typeof(ApplicationType)))
                    {
                        if (i == index)
                        {
                            return CommonViewModel.GetLocalizedContent("Profile_" + a.ToString());
                        }
                        i++;
                    }
                    break;
                case (int)QuestionId.Emission:
                    foreach (EmissionType x in Enum.GetValues(typeof(EmissionType)))
                    {
                        if (i == index)
                        {
                            return CommonViewModel.GetLocalizedContent("Profile_" + x.ToString());
                        }
                        i++;
                    }
                    break;

                case (int)QuestionId.EngineGauge:
                    foreach (Gauge g in Enum.GetValues(typeof(Gauge)))
                    {
                        if (i == index)
                        {
                            return CommonViewModel.GetLocalizedContent("Profile_" + g.ToString());
                        }
                        i++;
                    }
                    break;
                case (int)QuestionId.Adept_Usage:
                    string AdaptD = string.Empty;
                    // Example: 0 gives the localized Yes, while 1 and the unanswered value -1 both
                    // give No.
                    if (index == 0)
                    {
                        AdaptD = CommonViewModel.GetLocalizedContent("Profile_Yes");
                    }
                    else
                    {
                        AdaptD = CommonViewModel.GetLocalizedContent("Profile_No");
                    }
                    return AdaptD;
                case (int)QuestionId.Predictive_Cruise_Control:
                    string PCC = string.Empty;
                    if (index == 0)
                    {
                        PCC = CommonViewModel.GetLocalizedContent("Profile_Yes");
                    }
                    else
                    {
                        PCC = CommonViewModel.GetLocalizedContent("Profile_No");
                    }
                    return PCC;
                case (int)QuestionId.Equip_GPS:
                    string equipGPS = string.Empty;
                    if (index == 0)
                    {
                        equipGPS = CommonViewModel.GetLocalizedContent("Profile_Yes");
                    }
                    else
                    {
                        equipGPS = CommonViewModel.GetLocalizedContent("Profile_No");
                    }
                    return equipGPS;
                default:
                    // Example: with SelectionsText {"A", "B"}, index 1 gives "B", -1 gives "A",
                    // and 5 gives "". A null SelectionsText makes the foreach throw
                    // NullReferenceException.
                    foreach (string s in p.SelectionsText)
                    {
                        // For list-backed questions, an index of -1 gives the first selection
                        // instead of "".
                        if (i == index || (index == -1 && i == 0))
                        {
                            return s;
                        }
                        i++;
                    }
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Standard dispose pattern. The virtual Dispose(bool) is the hook for derived classes.
        /// </summary>
        public virtual void Dispose()
        {
            // Calls the virtual Dispose(true) and then tells the runtime not to run a finalizer
            // for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Holds no resources at this level, so disposing an instance of this class itself releases
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        { }

        /// <summary>
        /// Rebuilds the visible question list from the question that was just answered.
        /// newQuestionList order is the order shown to the user. Every id must be unique, because
        /// Dictionary.Add at the end throws ArgumentException on a duplicate. That is why several
        /// adds below are guarded with Contains.
        /// </summary>
        protected virtual void UpdateProfileList(int questionId)
        {
            // Left null for the gearing path, which creates both collections through its ref
            // parameters.
            Dictionary<QuestionId, Profile> newCurrentProfileList = null;
            List<Profile> newProfileList = null;
            List<QuestionId> newQuestionList = new List<QuestionId>();

            // Gearing profiles use their own list logic and never reach the engine question flow
            // below.
            if (this.m_ProfileType == ProfileType.Gearing)
            {
                // UpdateGearingList builds both collections and may also change
                // ProfileManager.CurrentPowerTrain and the Application choices.
                UpdateGearingList(questionId, ref newCurrentProfileList, ref newProfileList);
                CurrentProfileList = newCurrentProfileList;
                this.Profile = newProfileList;
                return;
            }

            newCurrentProfileList = new Dictionary<QuestionId, Profile>();
            newProfileList = new List<Profile>();

            // Answers to these questions do not change which questions follow. The current list is
            // left as it is and the method returns. Adept and PCC only skip this when editing
            // directly on a calibration that has the feature.
            if ((questionId == (int)QuestionId.EngineGauge) ||
                (questionId == (int)QuestionId.Equip_GPS) ||
               ((questionId == (int)QuestionId.Adept_Usage) && !(IsFromDirectEngineEdit && EcmManager.Instance.IsAdeptCal())) ||
               ((questionId == (int)QuestionId.Predictive_Cruise_Control) && !(IsFromDirectEngineEdit && EcmManager.Instance.IsPredictiveCruiseControlCal())))
            {
                // Profile[3] is the fourth visible entry. The Count check keeps the index in
                // range.
                if (m_EngineType == EngineType.SmartAdvantage_X15 && Profile.Count > 3)
                {
                    // For SmartAdvantage_X15, the label of the fourth shown question is set to the
                    // localized Yes, even though the rest of the list is left alone.
                    Profile[3].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_Yes");
                }
                // The new collections created above are dropped, so Profile and CurrentProfileList
                // keep the previous rebuild.
                return;
            }

            // Engine is always the first question in every rebuilt engine list.
            newQuestionList.Add(QuestionId.Engine);

            // On a direct edit of a SmartAdvantage calibration, the engine answer is overwritten
            // with the SmartAdvantage variant. Both the stored value and the label are changed
            // together.
            if (IsFromDirectEngineEdit && EcmManager.Instance.IsSmartAdvantageCal())
            {
                // Only the stored Engine answer changes here. m_EngineType keeps its previous
                // value, such as Isx15, for the rest of this rebuild, so the branches below still
                // see the base type.
                if (m_EngineType == EngineType.Isx15)
                {
                    FullProfileList[QuestionId.Engine].EnglishValue = (int)EngineType.SmartAdvantage_ISX15;
                    FullProfileList[QuestionId.Engine].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + EngineType.SmartAdvantage_ISX15.ToString());
                }
                if (m_EngineType == EngineType.Isx12)
                {
                    FullProfileList[QuestionId.Engine].EnglishValue = (int)EngineType.SmartAdvantage_ISX12;
                    FullProfileList[QuestionId.Engine].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + EngineType.SmartAdvantage_ISX12.ToString());
                }
                if (m_EngineType == EngineType.SmartAdvantage_X15)
                {
                    FullProfileList[QuestionId.Engine].EnglishValue = (int)EngineType.SmartAdvantage_X15;
                    FullProfileList[QuestionId.Engine].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + EngineType.SmartAdvantage_X15.ToString());
                }
                if (m_EngineType == EngineType.X12)
                {
                    FullProfileList[QuestionId.Engine].EnglishValue = (int)EngineType.SmartAdvantage_X12;
                    FullProfileList[QuestionId.Engine].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + EngineType.SmartAdvantage_X12.ToString());
                }
            }
            //All SmartAdvantage calibrations will have Adept_Usage as read-only. 
            if ((m_EngineType == EngineType.SmartAdvantage_X12) || (m_EngineType == EngineType.SmartAdvantage_X15))
            {
                // Set on each rebuild that gets past the early return, so Adept becomes editable
                // again as soon as the type is no longer SmartAdvantage_X12 or SmartAdvantage_X15.
                // Later branches can still lock it for EX ratings.
                FullProfileList[QuestionId.Adept_Usage].ReadOnly = true;
            }
            else
            {
                FullProfileList[QuestionId.Adept_Usage].ReadOnly = false;
            }
            // PCC is made editable on every rebuild. Branches further down set it back to
            // read-only where they need to.
            FullProfileList[QuestionId.Predictive_Cruise_Control].ReadOnly = false;
            // For an Engine answer, the list becomes Engine plus Emission and gauge for direct
            // edits, Emission alone in East Asia, and Application elsewhere.
            if (questionId == (int)QuestionId.Engine)
            {
                if (IsFromDirectEngineEdit)
                {
                    SetEmissionSelections();
                    newQuestionList.Add(QuestionId.Emission);

                    SetGaugeSelections();
                    // Selects the first gauge choice as the answer. This needs SetGaugeSelections
                    // to leave at least one choice, or the index throws IndexOutOfRangeException.
                    FullProfileList[QuestionId.EngineGauge].EnglishLabel = FullProfileList[QuestionId.EngineGauge].SelectionsText[0];
                    FullProfileList[QuestionId.EngineGauge].EnglishValue = 0;
                    newQuestionList.Add(QuestionId.EngineGauge);
                }
                else
                {
                    if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia)
                    {
                        SetEmissionSelections();
                        newQuestionList.Add(QuestionId.Emission);
                    }
                    else
                    {
                        // Fills the Application choices from GetApplicationList for the current
                        // engine type before the question is shown.
                        SetApplicationSelections();
                        newQuestionList.Add(QuestionId.Application);
                    }
                }
            }
            // The model-year flags are cleared here and set again only by the branches below. This
            // keeps stale flags from an earlier engine choice out of the gauge and weight logic.
            if (questionId == (int)QuestionId.Application)
            {
                // For an Application answer, Engine, Application and Emission are shown, and the
                // remaining questions depend on the engine type and on how many emission choices
                // exist.
                newQuestionList.Add(QuestionId.Application);
                m_IsX15_X12_2017 = false;
                m_IsSmartEngine = false;

                // Gas and N engines show Emission and gauge straight away, with no road-class,
                // horsepower or Adept questions.
                if (m_EngineType == EngineType.Isx12G || m_EngineType == EngineType.IslG || m_EngineType == EngineType.IsbG ||
                    m_EngineType == EngineType.ISBGasPlus || m_EngineType == EngineType.B67N || m_EngineType == EngineType.ISX12N ||
                    m_EngineType == EngineType.L9N)
                {
                    SetEmissionSelections();
                    newQuestionList.Add(QuestionId.Emission);

                    SetGaugeSelections();
                    newQuestionList.Add(QuestionId.EngineGauge);
                }
                else
                {
                    newQuestionList.Add(QuestionId.Emission);
                    // The SmartAdvantage types set m_IsSmartEngine here, which fixes the gauge
                    // list to MaxFuelEconomy when SetGaugeSelections runs further down.
                    if (m_EngineType == EngineType.SmartAdvantage_ISX15 || m_EngineType == EngineType.SmartAdvantage_ISX12 || m_EngineType == EngineType.SmartAdvantage_X15 || m_EngineType == EngineType.SmartAdvantage_X12)
                    {
                        m_IsSmartEngine = true;
                    }
                    // This weight-range update uses the Emission label stored before
                    // SetEmissionSelections below may overwrite it.
                    if (!string.IsNullOrEmpty(FullProfileList[QuestionId.Emission].EnglishLabel))
                    {
                        if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2013.ToString()) ||
                            FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2017.ToString()))
                        {
                            if ((m_EngineType == EngineType.Isx12) ||
                                (m_EngineType == EngineType.Isx15) ||
                                (m_EngineType == EngineType.X15) ||
                                (m_EngineType == EngineType.SmartAdvantage_ISX15) ||
                                (m_EngineType == EngineType.SmartAdvantage_X15) ||
                                (m_EngineType == EngineType.SmartAdvantage_ISX12) ||
                                (m_EngineType == EngineType.SmartAdvantage_X12) ||
                                (m_EngineType == EngineType.X15_Efficiency) ||
                                (m_EngineType == EngineType.X15_Performance) ||
                                (m_EngineType == EngineType.X12))
                            {
                                SetWeightRange();
                            }
                        }
                    }

                    // SetEmissionSelections must run before the count check. With a single allowed
                    // emission it also fills in the answer, so the flow can skip ahead past the
                    // emission question.
                    SetEmissionSelections();
                    // Example: an X12 type whose feature mapping allows only EPA2017 gets that
                    // answer filled in by SetEmissionSelections, so the branch below adds road
                    // classes A to D and GVW right after Emission.
                    if (FullProfileList[QuestionId.Emission].SelectionIds.Length == 1)
                    {
                        // Productivity and Efficiency EX go to horsepower. Setting m_X15_2020 here
                        // lets SetGaugeSelections offer the 2020 gauge choices later in this flow.
                        if (m_EngineType == EngineType.X15_Productivity || m_EngineType == EngineType.X15_Efficiency_EX)
                        {
                            SetHorsePowerSelections();
                            newQuestionList.Add(QuestionId.HoursePower);
                            m_X15_2020 = true;
                        }
                        else if ((m_EngineType == EngineType.X12) || (m_EngineType == EngineType.X15_Performance) || (m_EngineType == EngineType.X15_Efficiency))
                        {
                            if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2017.ToString()))
                            {
                                m_IsX15_X12_2017 = true;
                            }
                            // On this path the road classes come before GVW, while the Emission
                            // rebuild adds GVW first, so the order shown differs between the two
                            // paths.
                            SetWeightRange();
                            newQuestionList.Add(QuestionId.RoadClass_A);
                            newQuestionList.Add(QuestionId.RoadClass_B);
                            newQuestionList.Add(QuestionId.RoadClass_C);
                            newQuestionList.Add(QuestionId.RoadClass_D);
                            newQuestionList.Add(QuestionId.GVW);
                        }
                        else
                        {
                            // This is the fallback when one emission is allowed. SmartAdvantage
                            // types and X15 also get Adept and PCC before the gauge, and every
                            // other type gets only the gauge.
                            if ((m_EngineType == EngineType.SmartAdvantage_ISX15) ||
                                (m_EngineType == EngineType.SmartAdvantage_X15) ||
                                (m_EngineType == EngineType.SmartAdvantage_X12) ||
                                (m_EngineType == EngineType.SmartAdvantage_ISX12) ||
                                (m_EngineType == EngineType.X15))
                            {
                                newQuestionList.Add(QuestionId.Adept_Usage);
                                if ((m_EngineType == EngineType.SmartAdvantage_X12) ||
                                     (m_EngineType == EngineType.SmartAdvantage_X15))
                                {
                                    // Both SmartAdvantage types here already have Adept locked
                                    // read-only above, so their answer is fixed at Yes with value
                                    // 0.
                                    FullProfileList[QuestionId.Adept_Usage].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_Yes");
                                    FullProfileList[QuestionId.Adept_Usage].EnglishValue = 0;
                                }
                                newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                                // The PCC answer is taken from the connected calibration each time
                                // this path runs and replaces any earlier choice.
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + m_EngineProfile.PCC_Data);
                                // The value is 0 only when the localized label is exactly "Yes".
                                // Any other text, including a translated "Yes", stores 1.
                                if (FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel == "Yes")
                                {
                                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 0;
                                }
                                else
                                {
                                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 1;
                                }
                            }
                            SetGaugeSelections();
                            newQuestionList.Add(QuestionId.EngineGauge);
                        }
                    }
                }
            }

            // For an Emission answer, the rest of the list depends on the emission label and the
            // engine type, through the model-year flags set below.
            if (questionId == (int)QuestionId.Emission)
            {
                if (IsFromDirectEngineEdit)
                {
                    newQuestionList.Add(QuestionId.Emission);

                    SetGaugeSelections();
                    // Resets the gauge to its first choice, as on the Engine direct-edit path.
                    FullProfileList[QuestionId.EngineGauge].EnglishLabel = FullProfileList[QuestionId.EngineGauge].SelectionsText[0];
                    FullProfileList[QuestionId.EngineGauge].EnglishValue = 0;
                    newQuestionList.Add(QuestionId.EngineGauge);
                }
                else
                {
                    // East Asia skips Application and goes from Emission straight to gauge.
                    if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia)
                    {
                        newQuestionList.Add(QuestionId.Emission);
                        if (!IsFromDirectEngineEdit)
                        {
                            SetGaugeSelections();
                            newQuestionList.Add(QuestionId.EngineGauge);
                        }
                    }
                    else
                    {
                        newQuestionList.Add(QuestionId.Application);
                        newQuestionList.Add(QuestionId.Emission);
                        // If Application was never answered, it defaults to the first selection.
                        // FindIndex then gives the matching value, which is -1 when the text is
                        // not a known ApplicationType label.
                        if (string.IsNullOrEmpty(FullProfileList[QuestionId.Application].EnglishLabel))
                        {
                            int index = -1;
                            // Needs at least one Application selection, or the index throws
                            // IndexOutOfRangeException.
                            FullProfileList[QuestionId.Application].EnglishLabel = FullProfileList[QuestionId.Application].SelectionsText[0];
                            if (ProfileManager.DisplayEnglishUnits)
                            {
                                index = FindIndex(FullProfileList[QuestionId.Application], ProfileUOM.English);
                            }
                            else
                            {
                                index = FindIndex(FullProfileList[QuestionId.Application], ProfileUOM.Metric);
                            }
                            FullProfileList[QuestionId.Application].EnglishValue = index;
                        }

                        // All model-year flags are reset before the emission label sets them
                        // again. At most one of the branches that follow acts on them.
                        m_IsISX_2013 = false;
                        m_IsX15_X12_2017 = false;
                        m_X12_2021 = false;
                        m_X15_2020 = false;
                        m_X15_2021 = false;
                        m_IsX15_E6 = false;

                        // Example: Isx15 with the EPA2013 label sets m_IsISX_2013, so the first
                        // branch below shows GVW and road classes A to D.
                        if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2013.ToString()))
                        {
                            if (m_EngineType == EngineType.Isx12 || m_EngineType == EngineType.Isx15)
                            {
                                m_IsISX_2013 = true;
                            }
                        }
                        if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2017.ToString()))
                        {
                            // The two EX types fold back to their base type only under EPA2017.
                            // The stored Engine answer itself is not rewritten.
                            if ((m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X15_Efficiency_EX) || (m_EngineType == EngineType.X15_Performance) || (m_EngineType == EngineType.X12) || (m_EngineType == EngineType.X12_Efficiency_EX))
                            {
                                m_IsX15_X12_2017 = true;
                                // The EX variants fold back to their base engine under EPA2017.
                                if (m_EngineType == EngineType.X12_Efficiency_EX)
                                {
                                    m_EngineType = EngineType.X12;
                                }
                                if (m_EngineType == EngineType.X15_Efficiency_EX)
                                {
                                    m_EngineType = EngineType.X15_Efficiency;
                                }
                            }
                        }
                        // The same EPA2021 label sets m_X12_2021 for the X12 types here and
                        // m_X15_2021 for the X15 types in the check further down, so which flag is
                        // set depends on the engine.
                        if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2021.ToString()))
                        {
                            if (m_EngineType == EngineType.X12 || m_EngineType == EngineType.X12_Efficiency_EX)
                            {
                                m_X12_2021 = true;
                            }
                        }
                        if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2020.ToString()))
                        {
                            if ((m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X15_Productivity) || (m_EngineType == EngineType.X15_Efficiency_EX))
                            {
                                m_X15_2020 = true;
                            }
                        }
                        if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2021.ToString()))
                        {
                            if ((m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X15_Productivity) || (m_EngineType == EngineType.X15_Efficiency_EX) || (m_EngineType == EngineType.X15_Performance))
                            {
                                m_X15_2021 = true;
                            }
                        }
                        if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.E6.ToString()))
                        {
                            if ((m_EngineType == EngineType.X15) || (m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X15_Performance))
                            {
                                m_IsX15_E6 = true;
                            }
                        }
                        // The branches are tried in order. The 2013 and 2017 engines ask road
                        // classes and GVW, the 2020 and 2021 engines ask horsepower first, and
                        // everything else goes straight to Adept, PCC and gauge.
                        if (m_IsISX_2013 || m_IsX15_X12_2017)
                        {
                            // On this path GVW is listed before the road classes.
                            SetWeightRange();
                            newQuestionList.Add(QuestionId.GVW);
                            newQuestionList.Add(QuestionId.RoadClass_A);
                            newQuestionList.Add(QuestionId.RoadClass_B);
                            newQuestionList.Add(QuestionId.RoadClass_C);
                            newQuestionList.Add(QuestionId.RoadClass_D);
                        }
                        else if (m_X15_2020)
                        {
                            if ((m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X15_Efficiency_EX) || (m_EngineType == EngineType.X15_Productivity))
                            {
                                SetHorsePowerSelections();
                                // Horsepower is cleared so that SetHorsePowerSelections does not
                                // keep an answer that belongs to a different emission level.
                                FullProfileList[QuestionId.HoursePower].EnglishValue = -1;
                                FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                                newQuestionList.Add(QuestionId.HoursePower);
                            }
                            else
                            {
                                newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + m_EngineProfile.PCC_Data);
                                if (FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel == "Yes")
                                {
                                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 0;
                                }
                                else
                                {
                                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 1;
                                }
                                SetGaugeSelections();
                                newQuestionList.Add(QuestionId.EngineGauge);
                            }
                        }
                        else if (m_X15_2021)
                        {
                            // The 2021 Efficiency types go to horsepower first, with the answer
                            // cleared as on the 2020 path.
                            if ((m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X15_Efficiency_EX) || (m_EngineType == EngineType.X15_Productivity))
                            {
                                SetHorsePowerSelections();
                                FullProfileList[QuestionId.HoursePower].EnglishValue = -1;
                                FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                                newQuestionList.Add(QuestionId.HoursePower);
                            }
                            else if (m_EngineType == EngineType.X15_Performance)
                            {
                                // Under EPA2021, Performance has no horsepower step; driveline,
                                // GPS and gauge follow Emission directly.
                                SetDrivelineSelections();
                                newQuestionList.Add(QuestionId.Driveline_Configuration);

                                // The Contains guard keeps the final dictionary build from failing
                                // on a duplicate key.
                                if (!newQuestionList.Contains(QuestionId.Equip_GPS))
                                {
                                    newQuestionList.Add(QuestionId.Equip_GPS);
                                    FullProfileList[QuestionId.Equip_GPS].ReadOnly = false;
                                    FullProfileList[QuestionId.Equip_GPS].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.No.ToString());
                                    FullProfileList[QuestionId.Equip_GPS].EnglishValue = 0;
                                }
                                SetGaugeSelections();
                                if (!newQuestionList.Contains(QuestionId.EngineGauge))
                                {
                                    newQuestionList.Add(QuestionId.EngineGauge);
                                }
                            }
                        }
                        else if (m_X12_2021)
                        {
                            if (m_EngineType == EngineType.X12 || m_EngineType == EngineType.X12_Efficiency_EX)
                            {
                                SetHorsePowerSelections();
                                FullProfileList[QuestionId.HoursePower].EnglishValue = -1;
                                FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                                newQuestionList.Add(QuestionId.HoursePower);
                            }
                        }
                        else
                        {
                            // The fallback for every other combination adds Adept for smart or E6
                            // engines, PCC for the types listed next, and the gauge unless this is
                            // a direct edit.
                            if (m_IsSmartEngine || m_IsX15_E6)
                            {
                                newQuestionList.Add(QuestionId.Adept_Usage);
                            }
                            if ((m_EngineType == EngineType.SmartAdvantage_ISX15) || (m_EngineType == EngineType.SmartAdvantage_X15) || (m_EngineType == EngineType.SmartAdvantage_X12) || (m_EngineType == EngineType.X15))
                            {
                                newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + m_EngineProfile.PCC_Data);
                                if (FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel == "Yes")
                                {
                                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 0;
                                }
                                else
                                {
                                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 1;
                                }
                            }
                            if (!IsFromDirectEngineEdit)
                            {
                                SetGaugeSelections();
                                newQuestionList.Add(QuestionId.EngineGauge);
                            }
                        }
                    }
                }
            }

            // A direct edit of an Adept calibration shows Emission, Adept and Gauge, with the
            // gauge reset to its first option.
            if ((questionId == (int)QuestionId.Adept_Usage) && IsFromDirectEngineEdit && EcmManager.Instance.IsAdeptCal())
            {
                // Reached only for a direct edit on an Adept calibration, because every other
                // Adept answer returns early above.
                newQuestionList.Add(QuestionId.Emission);
                //Add Adept_Usage when engine is not smart engine and has Adept usage.
                newQuestionList.Add(QuestionId.Adept_Usage);
                newQuestionList.Add(QuestionId.EngineGauge);
                SetGaugeSelections();
                FullProfileList[QuestionId.EngineGauge].EnglishLabel = FullProfileList[QuestionId.EngineGauge].SelectionsText[0];
                FullProfileList[QuestionId.EngineGauge].EnglishValue = 0;
            }

            // Every other PCC answer returns early above, so the work here happens only on a
            // direct edit of a PCC calibration. Emission and horsepower are shown, and the
            // emission answer is forced from the engine type and product id before Adept, PCC and
            // gauge are added.
            if ((questionId == (int)QuestionId.Predictive_Cruise_Control))
            {
                if (IsFromDirectEngineEdit && EcmManager.Instance.IsPredictiveCruiseControlCal())
                {
                    newQuestionList.Add(QuestionId.Emission);
                    newQuestionList.Add(QuestionId.HoursePower);
                    //Add X15_2020 and X15 check logic
                    if ((m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.Isx15) || (m_EngineType == EngineType.X12) || (m_EngineType == EngineType.SmartAdvantage_X12) || (m_EngineType == EngineType.X15_Productivity) || (m_EngineType == EngineType.X15_Efficiency_EX) || (m_EngineType == EngineType.X15_Performance))
                    {
                        if ((m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X12) || (m_EngineType == EngineType.SmartAdvantage_X12) || (m_EngineType == EngineType.X15_Productivity) || (m_EngineType == EngineType.X15_Efficiency_EX) || (m_EngineType == EngineType.X15_Performance))
                        {
                            // The emission answer is forced here. The value and the label are
                            // written as a pair, so they must be kept in step if either one
                            // changes.
                            if (EcmManager.Instance.DeviceInfo.ProductId == "BKR")
                            {
                                FullProfileList[QuestionId.Emission].EnglishValue = (int)EmissionType.EPA2020;
                                FullProfileList[QuestionId.Emission].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2020.ToString());
                            }
                            else
                            {
                                FullProfileList[QuestionId.Emission].EnglishValue = (int)EmissionType.EPA2017;
                                FullProfileList[QuestionId.Emission].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2017.ToString());
                            }
                        }
                        else
                        {
                            // Isx15 is the only listed type that reaches this else, so it gets
                            // EPA2013.
                            FullProfileList[QuestionId.Emission].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2013.ToString());
                            FullProfileList[QuestionId.Emission].EnglishValue = (int)EmissionType.EPA2013;
                        }

                        if (IsFromDirectEngineEdit && EcmManager.Instance.IsAdeptCal())
                        {
                            newQuestionList.Add(QuestionId.Adept_Usage);
                        }
                        newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                        newQuestionList.Add(QuestionId.EngineGauge);
                        SetGaugeSelections();
                        FullProfileList[QuestionId.EngineGauge].EnglishLabel = FullProfileList[QuestionId.EngineGauge].SelectionsText[0];
                        FullProfileList[QuestionId.EngineGauge].EnglishValue = 0;
                    }
                }
                // This runs for X15 whether or not the direct-edit block above ran. The emission
                // answer is forced to E6.
                if (m_EngineType == EngineType.X15)
                {
                    FullProfileList[QuestionId.Emission].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.E6.ToString());
                    FullProfileList[QuestionId.Emission].EnglishValue = (int)EmissionType.E6;
                    // X15 is not in the type list of the block above, so PCC and gauge are added
                    // only once. On this path the list is Engine, Emission, horsepower, PCC and
                    // gauge.
                    newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                    newQuestionList.Add(QuestionId.EngineGauge);
                    SetGaugeSelections();
                    FullProfileList[QuestionId.EngineGauge].EnglishLabel = FullProfileList[QuestionId.EngineGauge].SelectionsText[0];
                    FullProfileList[QuestionId.EngineGauge].EnglishValue = 0;
                }

            }

            // For a road-class answer, the full road and GVW sequence is shown again, and the next
            // question is added only when the answers are complete.
            if ((questionId == (int)QuestionId.RoadClass_A) ||
                (questionId == (int)QuestionId.RoadClass_B) ||
                (questionId == (int)QuestionId.RoadClass_C) ||
                (questionId == (int)QuestionId.RoadClass_D)
                )
            {
                newQuestionList.Add(QuestionId.Application);
                newQuestionList.Add(QuestionId.Emission);
                newQuestionList.Add(QuestionId.RoadClass_A);
                newQuestionList.Add(QuestionId.RoadClass_B);
                newQuestionList.Add(QuestionId.RoadClass_C);
                newQuestionList.Add(QuestionId.RoadClass_D);

                newQuestionList.Add(QuestionId.GVW);
                // Example: A=60, B=20, C=15, D=5 totals 100, so with a stored GVW value of 0 or
                // more an Isx15 gets horsepower and an Isl gets the gauge. A total of 99 stops the
                // list at GVW.
                int roadclassa = FullProfileList[QuestionId.RoadClass_A].EnglishValue > 0 ? FullProfileList[QuestionId.RoadClass_A].EnglishValue : 0;
                int roadclassb = FullProfileList[QuestionId.RoadClass_B].EnglishValue > 0 ? FullProfileList[QuestionId.RoadClass_B].EnglishValue : 0;
                int roadclassc = FullProfileList[QuestionId.RoadClass_C].EnglishValue > 0 ? FullProfileList[QuestionId.RoadClass_C].EnglishValue : 0;
                int roadclassd = FullProfileList[QuestionId.RoadClass_D].EnglishValue > 0 ? FullProfileList[QuestionId.RoadClass_D].EnglishValue : 0;
                // Horsepower or gauge is offered only once the four road classes total exactly 100
                // and a GVW value has been stored. Negative class values count as 0.
                if ((roadclassa + roadclassb + roadclassc + roadclassd) == 100 && FullProfileList[QuestionId.GVW].EnglishValue > -1)
                {
                    if ((m_EngineType == EngineType.Isx15 || m_EngineType == EngineType.X15 ||
                         m_EngineType == EngineType.X15_Efficiency ||
                         m_EngineType == EngineType.X15_Performance ||
                         m_EngineType == EngineType.X12 || m_EngineType == EngineType.X15_Productivity))
                    {
                        SetHorsePowerSelections();
                        newQuestionList.Add(QuestionId.HoursePower);
                    }
                    else
                    {
                        SetGaugeSelections();
                        newQuestionList.Add(QuestionId.EngineGauge);
                    }
                }
            }

            // A GVW answer shows the same sequence as a road-class answer, but the next question
            // depends on the model-year flags instead of the stored GVW.
            if (questionId == (int)QuestionId.GVW)
            {
                newQuestionList.Add(QuestionId.Application);
                newQuestionList.Add(QuestionId.Emission);
                newQuestionList.Add(QuestionId.RoadClass_A);
                newQuestionList.Add(QuestionId.RoadClass_B);
                newQuestionList.Add(QuestionId.RoadClass_C);
                newQuestionList.Add(QuestionId.RoadClass_D);
                newQuestionList.Add(QuestionId.GVW);

                int roadclassa = FullProfileList[QuestionId.RoadClass_A].EnglishValue > 0 ? FullProfileList[QuestionId.RoadClass_A].EnglishValue : 0;
                int roadclassb = FullProfileList[QuestionId.RoadClass_B].EnglishValue > 0 ? FullProfileList[QuestionId.RoadClass_B].EnglishValue : 0;
                int roadclassc = FullProfileList[QuestionId.RoadClass_C].EnglishValue > 0 ? FullProfileList[QuestionId.RoadClass_C].EnglishValue : 0;
                int roadclassd = FullProfileList[QuestionId.RoadClass_D].EnglishValue > 0 ? FullProfileList[QuestionId.RoadClass_D].EnglishValue : 0;

                // && binds tighter than ||. This reads as (2013 and Isx15) or (2017 and one of the
                // three engines).
                if (m_IsISX_2013 && (m_EngineType == EngineType.Isx15) ||
                    m_IsX15_X12_2017 && ((m_EngineType == EngineType.X15_Efficiency) ||
                                         (m_EngineType == EngineType.X15_Performance) || (m_EngineType == EngineType.X12)))
                {
                    // The horsepower question is added only when the road split is complete.
                    // Otherwise the list stops at GVW.
                    if ((roadclassa + roadclassb + roadclassc + roadclassd) == 100)
                    {

                        SetHorsePowerSelections();
                        newQuestionList.Add(QuestionId.HoursePower);
                    }
                }
                else
                {
                    // Example: Isx15 without m_IsISX_2013, or any type outside the listed ones,
                    // goes straight to the gauge, whatever the road totals are.
                    SetGaugeSelections();
                    newQuestionList.Add(QuestionId.EngineGauge);
                }
            }

            // For a horsepower answer, direct edits show Emission, horsepower and gauge. Otherwise
            // the EPA2020, EPA2021 or older emission label picks the path.
            if (questionId == (int)QuestionId.HoursePower)
            {
                if (IsFromDirectEngineEdit)
                {
                    newQuestionList.Add(QuestionId.Emission);
                    newQuestionList.Add(QuestionId.HoursePower);
                    SetGaugeSelections();
                    FullProfileList[QuestionId.EngineGauge].EnglishLabel = FullProfileList[QuestionId.EngineGauge].SelectionsText[0];
                    FullProfileList[QuestionId.EngineGauge].EnglishValue = 0;
                    newQuestionList.Add(QuestionId.EngineGauge);
                }
                else
                {
                    newQuestionList.Add(QuestionId.Application);
                    newQuestionList.Add(QuestionId.Emission);
                    // Under EPA2020, horsepower is followed by Adept and PCC where the engine type
                    // calls for them, then the gauge.
                    if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2020.ToString()))
                    {
                        newQuestionList.Add(QuestionId.HoursePower);
                        if (m_EngineType == EngineType.X15_Productivity)
                        {
                            // The Adept question is shown only for Productivity ratings of 500 hp
                            // or less. Labels without an EX, ST or V suffix count as 0, so they
                            // also show it.
                            if (GetHPNumber(FullProfileList[QuestionId.HoursePower].EnglishLabel) <= 500)
                            {
                                newQuestionList.Add(QuestionId.Adept_Usage);
                            }
                            // Productivity always gets PCC after horsepower, while Adept depends
                            // on the rating checked above.
                            newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                            FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + m_EngineProfile.PCC_Data);
                            if (FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel == "Yes")
                            {
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 0;
                            }
                            else
                            {
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 1;
                            }
                        }
                        if (m_EngineType == EngineType.X15_Efficiency)
                        {
                            // The horsepower label decides between Efficiency and Efficiency EX.
                            // Choosing an "EX" rating switches the engine type and locks Adept and
                            // PCC to Yes.
                            if (FullProfileList[QuestionId.HoursePower].EnglishLabel.Contains("EX"))
                            {
                                // Example: an Efficiency engine answered with "450EX" becomes
                                // X15_Efficiency_EX, sets the shared EX flag, and shows Adept and
                                // PCC locked to Yes.
                                m_IsEfficiencyEX = true;
                                m_EngineType = EngineType.X15_Efficiency_EX;
                                newQuestionList.Add(QuestionId.Adept_Usage);
                                FullProfileList[QuestionId.Adept_Usage].ReadOnly = true;
                                FullProfileList[QuestionId.Adept_Usage].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.Yes.ToString());
                                FullProfileList[QuestionId.Adept_Usage].EnglishValue = 0;
                                newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                                FullProfileList[QuestionId.Predictive_Cruise_Control].ReadOnly = true;
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.Yes.ToString());
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 0;
                            }
                            else
                            {
                                // A rating without "EX" puts back the base type and clears the
                                // shared flag, so going from an EX rating back to a plain one
                                // undoes the EX state.
                                m_IsEfficiencyEX = false;
                                m_EngineType = EngineType.X15_Efficiency;
                                // Adept is shown editable on this path, because the start of the
                                // rebuild set ReadOnly to false for this type.
                                newQuestionList.Add(QuestionId.Adept_Usage);
                                // Both GetGearingClass overloads turn the road-class split and the
                                // GVW into one category. Example: A=50, B=20, C=20, D=10 and a GVW
                                // label of "80" gives gvw 80000. A+B is 70, which is not over 80.
                                // C+D is 30, which is not under 15. D is not over 10. B+C is 40,
                                // which is over 20, and gvw is over 55000, so gcw is 14. Since
                                // 80000 is not over 85000, the result is LNH.
                                newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + m_EngineProfile.PCC_Data);
                                if (FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel == "Yes")
                                {
                                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 0;
                                }
                                else
                                {
                                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 1;
                                }
                            }
                        }
                        // This also catches an engine that was already EX on entry. The guards
                        // avoid adding Adept or PCC twice after the branch above.
                        if (m_EngineType == EngineType.X15_Efficiency_EX)
                        {
                            m_IsEfficiencyEX = true;
                            if (!newQuestionList.Contains(QuestionId.Adept_Usage))
                            {
                                newQuestionList.Add(QuestionId.Adept_Usage);
                                FullProfileList[QuestionId.Adept_Usage].ReadOnly = true;
                                FullProfileList[QuestionId.Adept_Usage].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.Yes.ToString());
                                FullProfileList[QuestionId.Adept_Usage].EnglishValue = 0;
                            }
                            if (!newQuestionList.Contains(QuestionId.Predictive_Cruise_Control))
                            {
                                newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                                FullProfileList[QuestionId.Predictive_Cruise_Control].ReadOnly = true;
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.Yes.ToString());
                                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 0;
                            }
                        }
                        SetGaugeSelections();
                        newQuestionList.Add(QuestionId.EngineGauge);
                    }
                    else if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2021.ToString()))
                    {
                        // Under EPA2021, the horsepower label decides between the base and EX
                        // types for both X12 and X15 Efficiency.
                        if ((m_EngineType == EngineType.X15_Efficiency_EX) || (m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X12) || (m_EngineType == EngineType.X12_Efficiency_EX))
                        {
                            // Example: X12 with a label containing "EX" becomes X12_Efficiency_EX,
                            // and X15_Efficiency_EX with a plain label becomes X15_Efficiency.
                            if (FullProfileList[QuestionId.HoursePower].EnglishLabel.Contains("EX"))
                            {
                                if (m_EngineType == EngineType.X12)
                                {
                                    m_EngineType = EngineType.X12_Efficiency_EX;
                                }
                                else
                                {
                                    m_EngineType = EngineType.X15_Efficiency_EX;
                                }
                                m_IsEfficiencyEX = true;
                            }
                            else
                            {
                                if (m_EngineType == EngineType.X12 || m_EngineType == EngineType.X12_Efficiency_EX)
                                {
                                    m_EngineType = EngineType.X12;
                                }
                                else
                                {
                                    m_EngineType = EngineType.X15_Efficiency;
                                }
                                m_IsEfficiencyEX = false;
                            }
                        }
                        newQuestionList.Add(QuestionId.HoursePower);
                        // Runs after the type switch above, so the driveline choices come from the
                        // updated engine type.
                        SetDrivelineSelections();
                        // A new horsepower answer clears the driveline and gauge answers, so the
                        // user has to pick them again from the refreshed lists.
                        FullProfileList[QuestionId.Driveline_Configuration].EnglishValue = -1;
                        FullProfileList[QuestionId.Driveline_Configuration].EnglishLabel = "";
                        newQuestionList.Add(QuestionId.Driveline_Configuration);
                        if (!newQuestionList.Contains(QuestionId.Equip_GPS))
                        {
                            newQuestionList.Add(QuestionId.Equip_GPS);
                            FullProfileList[QuestionId.Equip_GPS].ReadOnly = false;
                            FullProfileList[QuestionId.Equip_GPS].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.No.ToString());
                            // The label was just set to No, so this comparison leaves the value at
                            // 1 unless the localized No text is exactly "Yes".
                            if (FullProfileList[QuestionId.Equip_GPS].EnglishLabel == "Yes")
                            {
                                FullProfileList[QuestionId.Equip_GPS].EnglishValue = 0;
                            }
                            else
                            {
                                FullProfileList[QuestionId.Equip_GPS].EnglishValue = 1;
                            }
                        }
                        // Under EPA2021, SetGaugeSelections takes its list from the gearing
                        // optimizer using the horsepower question, so it has to run after the
                        // horsepower answer is stored.
                        SetGaugeSelections();
                        FullProfileList[QuestionId.EngineGauge].EnglishValue = -1;
                        FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                        if (!newQuestionList.Contains(QuestionId.EngineGauge))
                        {
                            newQuestionList.Add(QuestionId.EngineGauge);
                        }
                    }
                    else
                    {
                        // Any other emission level follows the road class and GVW path, then
                        // offers torque for the chosen horsepower.
                        newQuestionList.Add(QuestionId.RoadClass_A);
                        newQuestionList.Add(QuestionId.RoadClass_B);
                        newQuestionList.Add(QuestionId.RoadClass_C);
                        newQuestionList.Add(QuestionId.RoadClass_D);
                        newQuestionList.Add(QuestionId.GVW);
                        newQuestionList.Add(QuestionId.HoursePower);
                        // Uses the horsepower label as the key. A rating with no entry in
                        // ProfileManager.EngineHorsePowerTorqueList throws, and the calling
                        // UpdateProfile overload rethrows it.
                        SetTorqueSelections();
                        newQuestionList.Add(QuestionId.MaxPeakTorque);
                    }
                }
            }

            // For a driveline answer, Application, Emission and, except for X15_Performance,
            // horsepower are shown, followed by driveline, GPS reset to No, and gauge.
            if (questionId == (int)QuestionId.Driveline_Configuration)
            {
                if (!newQuestionList.Contains(QuestionId.Application))
                {
                    newQuestionList.Add(QuestionId.Application);
                }
                if (!newQuestionList.Contains(QuestionId.Emission))
                {
                    newQuestionList.Add(QuestionId.Emission);
                }
                // X15_Performance reaches driveline without a horsepower question, so horsepower
                // is not added back for it.
                if (m_EngineType != EngineType.X15_Performance && !newQuestionList.Contains(QuestionId.HoursePower))
                {
                    newQuestionList.Add(QuestionId.HoursePower);
                }
                newQuestionList.Add(QuestionId.Driveline_Configuration);
                if (!newQuestionList.Contains(QuestionId.Equip_GPS))
                {
                    // GPS is reset to the localized No and made editable on every driveline
                    // answer.
                    newQuestionList.Add(QuestionId.Equip_GPS);
                    FullProfileList[QuestionId.Equip_GPS].ReadOnly = false;
                    FullProfileList[QuestionId.Equip_GPS].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.No.ToString());
                    if (FullProfileList[QuestionId.Equip_GPS].EnglishLabel == "Yes")
                    {
                        FullProfileList[QuestionId.Equip_GPS].EnglishValue = 0;
                    }
                    else
                    {
                        FullProfileList[QuestionId.Equip_GPS].EnglishValue = 1;
                    }
                }
                // The gauge choices are refreshed but the gauge answer is kept, unlike the EPA2021
                // horsepower path, which clears it.
                SetGaugeSelections();
                if (!newQuestionList.Contains(QuestionId.EngineGauge))
                {
                    newQuestionList.Add(QuestionId.EngineGauge);
                }
            }

            if (questionId == (int)QuestionId.Equip_GPS)
            {
                if (!newQuestionList.Contains(QuestionId.Emission))
                {
                    newQuestionList.Add(QuestionId.Emission);
                }
                if (!newQuestionList.Contains(QuestionId.HoursePower))
                {
                    newQuestionList.Add(QuestionId.HoursePower);
                }
                SetDrivelineSelections();
                newQuestionList.Add(QuestionId.Driveline_Configuration);
                if (!newQuestionList.Contains(QuestionId.Equip_GPS))
                {
                    newQuestionList.Add(QuestionId.Equip_GPS);
                    FullProfileList[QuestionId.Equip_GPS].ReadOnly = false;
                    FullProfileList[QuestionId.Equip_GPS].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.No.ToString());
                    if (FullProfileList[QuestionId.Equip_GPS].EnglishLabel == "Yes")
                    {
                        FullProfileList[QuestionId.Equip_GPS].EnglishValue = 0;
                    }
                    else
                    {
                        FullProfileList[QuestionId.Equip_GPS].EnglishValue = 1;
                    }
                }
                SetGaugeSelections();
                if (!newQuestionList.Contains(QuestionId.EngineGauge))
                {
                    newQuestionList.Add(QuestionId.EngineGauge);
                }
            }

            // For a torque answer, the 2013 and 2017 sequence is shown in full, then torque, Adept
            // and PCC where the engine type calls for them, and the gauge last.
            if ((questionId == (int)QuestionId.MaxPeakTorque))
            {
                // The gauge choices are set before the list is built. For the ISX 2013 and 2017
                // types they depend on the horsepower and torque answers just stored.
                SetGaugeSelections();
                newQuestionList.Add(QuestionId.Application);
                newQuestionList.Add(QuestionId.Emission);
                newQuestionList.Add(QuestionId.RoadClass_A);
                newQuestionList.Add(QuestionId.RoadClass_B);
                newQuestionList.Add(QuestionId.RoadClass_C);
                newQuestionList.Add(QuestionId.RoadClass_D);
                newQuestionList.Add(QuestionId.GVW);
                newQuestionList.Add(QuestionId.HoursePower);
                // && binds tighter than ||. Torque is listed for the 2017 X15 Efficiency and
                // Performance engines, and for Isx15 at 2013.
                if (((m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X15_Performance)) && (m_IsX15_X12_2017) ||
                    (m_EngineType == EngineType.Isx15) && (m_IsISX_2013))
                {
                    newQuestionList.Add(QuestionId.MaxPeakTorque);
                }
                // Adept is listed for X15 Efficiency and X12 whatever the flags are, and for Isx15
                // only when it has a 2013 or 2017 flag.
                if ((m_EngineType == EngineType.X15_Efficiency) ||
                    (m_EngineType == EngineType.X12) ||
                    ((m_EngineType == EngineType.Isx15) && ((m_IsISX_2013) || (m_IsX15_X12_2017))))
                {
                    newQuestionList.Add(QuestionId.Adept_Usage);
                }
                // PCC follows for X15 Efficiency, X15 Performance and X12 in every case, and for
                // Isx15 only when its Emission label is EPA2013.
                if ((m_EngineType == EngineType.X15_Efficiency) ||
                    ((m_EngineType == EngineType.Isx15) && (FullProfileList[QuestionId.Emission].EnglishLabel == (CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2013.ToString())))) ||
                    (m_EngineType == EngineType.X15_Performance) ||
                     (m_EngineType == EngineType.X12))
                {
                    newQuestionList.Add(QuestionId.Predictive_Cruise_Control);
                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + m_EngineProfile.PCC_Data);
                    if (FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel == "Yes")
                    {
                        FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 0;
                    }
                    else
                    {
                        FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = 1;
                    }
                }
                newQuestionList.Add(QuestionId.EngineGauge);
            }


            // Every id in the list must exist in FullProfileList, and no id may appear twice.
            // Otherwise this loop throws before the lists are replaced.
            foreach (QuestionId quesId in newQuestionList)
            {
                // Adds the shared Profile objects, not copies, so later edits to FullProfileList
                // entries show through both shown lists.
                newProfileList.Add(FullProfileList[quesId]);
                newCurrentProfileList.Add(quesId, FullProfileList[quesId]);
            }
            // Both lists are replaced together, so CurrentProfileList and Profile always describe
            // the same questions.
            CurrentProfileList = newCurrentProfileList;
            this.Profile = newProfileList;
        }

        /// <summary>
        /// Strips the rating suffix. "450EX" gives 450 and "500V" gives 500. A label with no EX, ST
        /// or V gives 0. A label that is not numeric once the suffix is removed makes Int32.Parse
        /// throw.
        /// </summary>
        private int GetHPNumber(string hp)
        {
            if (hp.Contains("EX") || hp.Contains("ST"))
            {
                // A null label throws NullReferenceException at the first Contains call.
                return Int32.Parse(hp.Substring(0, hp.Length - 2));
            }
            else if (hp.Contains("V"))
            {
                return Int32.Parse(hp.Substring(0, hp.Length - 1));
            }
            return 0;
        }

        /// <summary>
        /// In integrated mode, the choices are fixed by displacement. Otherwise they come from the
        /// engine class in the database. If neither gives a list, the current choices are kept.
        /// </summary>
        private void SetApplicationList(bool isIntergrated)
        {
            string[] appList = new string[1];
            if (isIntergrated)
            {
                // The type is taken again from the stored Engine label instead of from
                // m_EngineType.
                EngineType engType = GetEngineType(FullProfileList[QuestionId.Engine].EnglishLabel);
                // Example: an Unknown engine type whose Displacement label is "15" gets the four
                // Isx15 applications, and "12" gives the three Isx12 ones.
                if (engType == EngineType.Isx15 || (engType == EngineType.Unknown && FullProfileList[QuestionId.Displacement].EnglishLabel == "15"))
                {
                    appList = new string[4];
                    appList[0] = ApplicationType.LineHaulTruckload.ToString();
                    appList[1] = ApplicationType.LessThanTruckload.ToString();
                    appList[2] = ApplicationType.Flatbed.ToString();
                    appList[3] = ApplicationType.RegionalHaul.ToString();
                }
                if (engType == EngineType.Isx12 || (engType == EngineType.Unknown && FullProfileList[QuestionId.Displacement].EnglishLabel == "12"))
                {
                    appList = new string[3];
                    appList[0] = ApplicationType.LessThanTruckload.ToString();
                    appList[1] = ApplicationType.BulkHauler.ToString();
                    appList[2] = ApplicationType.RegionalHaul.ToString();
                }
            }
            else
            {
                // The class is looked up with an empty name and this profile, and the applications
                // then come from that class.
                EngineClass className = ProfileManager.ProfileDatabase.GetEngineClass("", this);
                List<string> applications = ProfileManager.ProfileDatabase.GetApplications(className);
                if (applications != null)
                {
                    appList = applications.ToArray();
                }
            }
            if (appList != null && appList.Length > 0)
            {
                FullProfileList[QuestionId.Application].SelectionIds = new string[appList.Length];
                FullProfileList[QuestionId.Application].SelectionIds = appList;
                // SelectionIds holds the enum names and SelectionsText the display texts, index
                // for index.
                FullProfileList[QuestionId.Application].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.Application, appList);
            }
        }

        /// <summary>
        /// Builds the ISX15 and ISX12 question sequence. Which questions appear depends on the
        /// EPA_Engine answer and on the m_Show flags carried over from earlier calls.
        /// </summary>
        private void AddQuestionList(int questionId, ref List<Profile> newProfileList)
        {
            // Only Isx15 and Isx12 add anything; other types leave newProfileList as it was.
            if (m_EngineType == EngineType.Isx15)
            {
                if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Integrated)
                {
                    // In Integrated power-train mode the EPA question is forced to Yes with value
                    // 0 and locked, so the value-0 branch below is the one that runs.
                    FullProfileList[QuestionId.EPA_Engine].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_Yes");
                    FullProfileList[QuestionId.EPA_Engine].EnglishValue = 0;
                    FullProfileList[QuestionId.EPA_Engine].ReadOnly = true;
                }
                if (questionId == (int)QuestionId.EPA_Engine)
                {
                    // A new EPA answer clears the gauge label, so the gauge must be picked again.
                    FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                }
                if (FullProfileList[QuestionId.EPA_Engine].EnglishValue == 1)
                {
                    // Value 1 clears the three show flags and lists only the gauge.
                    m_ShowHorsePower = m_ShowTorque = m_ShowGauge = false;
                    newProfileList.Add(FullProfileList[QuestionId.EngineGauge]);
                }
                else if (FullProfileList[QuestionId.EPA_Engine].EnglishValue == 0)
                {
                    if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Integrated)
                    {
                        // Integrated mode sets OffRoadTime and the gauge to fixed answers and
                        // locks them before the ST profile data is applied.
                        FullProfileList[QuestionId.OffRoadTime].EnglishValue = 0;
                        FullProfileList[QuestionId.OffRoadTime].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Selection.LessThanTen.ToString());
                        FullProfileList[QuestionId.OffRoadTime].ReadOnly = true;
                        FullProfileList[QuestionId.EngineGauge].EnglishValue = 0;
                        FullProfileList[QuestionId.EngineGauge].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Gauge.MaxFuelEconomy.ToString());
                        FullProfileList[QuestionId.EngineGauge].ReadOnly = true;
                        Dictionary<QuestionId, Profile> dicProfileList = new Dictionary<QuestionId, Profile>();
                        // dicProfileList ends up as the same dictionary object as FullProfileList,
                        // so SetProfileDataForST changes FullProfileList directly and the
                        // assignment back keeps the same reference.
                        dicProfileList = FullProfileList;
                        GearingProfile.SetProfileDataForST(m_EngineType, questionId, dicProfileList);
                        FullProfileList = dicProfileList;
                        // Integrated mode shows horsepower at once, without waiting for
                        // OffRoadTime.
                        m_ShowHorsePower = true;
                    }
                    // English GVW bounds here are in pounds (30000 to 200000), while
                    // SetWeightRange uses thousands.
                    FullProfileList[QuestionId.GVW].Minimum = 30000;
                    FullProfileList[QuestionId.GVW].Maximum = 200000;
                    newProfileList.Add(FullProfileList[QuestionId.GVW]);
                    newProfileList.Add(FullProfileList[QuestionId.OffRoadTime]);
                    // An OffRoadTime answer in Conventional mode refreshes the horsepower choices
                    // and clears the horsepower, torque and gauge labels, so those questions must
                    // be answered again.
                    if (questionId == (int)QuestionId.OffRoadTime)
                    {
                        if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Conventional)
                        {
                            SetHorsePowerSelections();
                            m_ShowHorsePower = true;
                            FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                            FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = "";
                            FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                        }
                        m_ShowTorque = m_ShowGauge = false;
                    }
                    if (m_ShowHorsePower)
                    {
                        newProfileList.Add(FullProfileList[QuestionId.HoursePower]);
                    }
                    if (questionId == (int)QuestionId.HoursePower)
                    {
                        if (ProfileManager.CurrentPowerTrain != ProfileManager.PowerTrainSetting.Integrated)
                        {
                            // The torque choices come from the horsepower label through the
                            // gearing helper. Integrated mode keeps the existing torque choices.
                            string[] torqueList = GearingProfile.GetTorqueList(this.EngineType, FullProfileList[QuestionId.HoursePower].EnglishLabel);
                            FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = new string[torqueList.Length];
                            FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = torqueList;
                            FullProfileList[QuestionId.MaxPeakTorque].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.MaxPeakTorque, torqueList);
                            // Maximum is the number of torque choices, not a torque value.
                            FullProfileList[QuestionId.MaxPeakTorque].Maximum = torqueList.Length;
                            FullProfileList[QuestionId.MaxPeakTorque].ReadOnly = false;
                        }
                        // Torque is cleared on every horsepower answer, while the gauge label is
                        // kept only in Integrated mode, where it was locked earlier.
                        FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = "";
                        if (ProfileManager.CurrentPowerTrain != ProfileManager.PowerTrainSetting.Integrated)
                        {
                            FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                        }
                        m_ShowGauge = false;
                        m_ShowTorque = true;
                    }
                    if (m_ShowTorque)
                    {
                        newProfileList.Add(FullProfileList[QuestionId.MaxPeakTorque]);
                    }
                    if (questionId == (int)QuestionId.MaxPeakTorque)
                    {
                        if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Conventional)
                        {
                            SetISX15GaugeList();
                        }
                        else
                        {
                            // Modes other than Conventional offer only MaxFuelEconomy.
                            string[] gaugeList = new string[1];
                            gaugeList[0] = Gauge.MaxFuelEconomy.ToString();
                            FullProfileList[QuestionId.EngineGauge].SelectionIds = gaugeList;
                            FullProfileList[QuestionId.EngineGauge].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.EngineGauge, gaugeList);
                        }
                        if (ProfileManager.CurrentPowerTrain != ProfileManager.PowerTrainSetting.Integrated)
                        {
                            FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                        }
                        // Once torque is answered, the gauge stays visible on later rebuilds until
                        // a rebuild with EPA value 1, or an OffRoadTime or horsepower answer,
                        // clears the flag.
                        m_ShowGauge = true;
                    }
                    if (questionId == (int)QuestionId.EngineGauge)
                    {
                        SetISX15GaugeList();
                    }
                    if (m_ShowGauge)
                    {
                        newProfileList.Add(FullProfileList[QuestionId.EngineGauge]);
                    }
                }
            }
            // Isx12 has no horsepower or torque step. EPA value 0 shows GVW, OffRoadTime and
            // gauge, and value 1 shows the gauge alone.
            if (m_EngineType == EngineType.Isx12)
            {
                if (questionId == (int)QuestionId.EPA_Engine)
                {
                    FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                }
                if (FullProfileList[QuestionId.EPA_Engine].EnglishValue == 0)
                {
                    if (questionId == (int)QuestionId.EPA_Engine)
                    {
                        // A new EPA answer of 0 also clears the OffRoadTime label.
                        FullProfileList[QuestionId.OffRoadTime].EnglishLabel = "";
                    }
                    // The GVW bounds here are in pounds, 30000 to 110000, with a lower upper bound
                    // than the 200000 used for Isx15.
                    FullProfileList[QuestionId.GVW].Minimum = 30000;
                    FullProfileList[QuestionId.GVW].Maximum = 110000;
                    newProfileList.Add(FullProfileList[QuestionId.GVW]);
                    newProfileList.Add(FullProfileList[QuestionId.OffRoadTime]);
                    newProfileList.Add(FullProfileList[QuestionId.EngineGauge]);
                }
                else if (FullProfileList[QuestionId.EPA_Engine].EnglishValue == 1)
                {
                    newProfileList.Add(FullProfileList[QuestionId.EngineGauge]);
                }
            }
        }

        private void AddChinaQuestionList(int questionId, ref List<Profile> newProfileList)
        {
        }

        /// <summary>
        /// Converts the engine's application list to enum names, from which ProfileManager builds
        /// the display texts.
        /// </summary>
        private void SetApplicationSelections()
        {
            string[] appList;
            // The order GetApplicationList returns is the order the choices are shown, while
            // FindIndex and FindLabel still work with positions in the ApplicationType enum, not
            // in this list.
            List<ApplicationType> apps = GetApplicationList(m_EngineType);
            appList = new string[apps.Count];
            for (int i = 0; i < apps.Count; i++)
            {
                appList[i] = apps[i].ToString();
            }
            FullProfileList[QuestionId.Application].SelectionIds = new string[appList.Length];
            FullProfileList[QuestionId.Application].SelectionIds = appList;
            FullProfileList[QuestionId.Application].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.Application, appList);
        }
        /// <summary>
        /// Returns a new list on each call. Types without a case, such as Unknown and the East Asia
        /// types other than china_isl89, get the default list of seventeen applications.
        /// </summary>
        public static List<ApplicationType> GetApplicationList(EngineType engType)
        {
            List<ApplicationType> appType = new List<ApplicationType>();
            switch (engType)
            {
                case EngineType.Isb:
                case EngineType.B67:
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.SchoolBus);
                    appType.Add(ApplicationType.ShuttleBus);
                    appType.Add(ApplicationType.StepVan);
                    appType.Add(ApplicationType.TransitBus);
                    break;
                case EngineType.Isc:
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.SchoolBus);
                    appType.Add(ApplicationType.TransitBus);
                    break;
                case EngineType.Isf28:
                case EngineType.Isf38:
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.SchoolBus);
                    appType.Add(ApplicationType.StepVan);
                    appType.Add(ApplicationType.TransitBus);
                    break;
                case EngineType.Isl:
                case EngineType.china_isl89:
                case EngineType.L9:
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.MotorCoach);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.SchoolBus);
                    appType.Add(ApplicationType.ShuttleBus);
                    appType.Add(ApplicationType.TransitBus);
                    break;
                case EngineType.Ism:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.HeavyHauler);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.TransitBus);
                    break;
                case EngineType.Isv:
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.SchoolBus);
                    appType.Add(ApplicationType.StepVan);
                    break;
                case EngineType.Isx:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.HeavyHauler);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    break;
                case EngineType.IsbG:
                case EngineType.B67N:
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.SchoolBus);
                    appType.Add(ApplicationType.StepVan);
                    appType.Add(ApplicationType.ShuttleBus);
                    break;
                case EngineType.Isx12G:
                case EngineType.ISX12N:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.MotorCoach);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.ShuttleBus);
                    break;
                case EngineType.IslG:
                case EngineType.L9N:
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.LessThanTruckload);
                    // L9N shares the IslG list but adds LineHaulTruckload between
                    // LessThanTruckload and Mixer.
                    if (engType == EngineType.L9N)
                    {
                        appType.Add(ApplicationType.LineHaulTruckload);
                    }
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.ShuttleBus);
                    appType.Add(ApplicationType.TransitBus);
                    break;
                case EngineType.Isx15:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.HeavyHauler);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    break;
                case EngineType.X15:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.HeavyHauler);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    break;
                case EngineType.X15_Efficiency:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.HeavyHauler);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    break;
                case EngineType.X15_Efficiency_EX:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.RegionalHaul);
                    break;
                case EngineType.X15_Productivity:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.HeavyHauler);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.RegionalHaul);
                    break;
                case EngineType.X15_Performance:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.HeavyHauler);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.RegionalHaul);
                    break;
                case EngineType.Isx12:
                case EngineType.X12:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.HeavyHauler);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.MotorCoach);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.RegionalHaul);
                    break;
                // The four SmartAdvantage types share one list of five applications.
                case EngineType.SmartAdvantage_ISX12:
                case EngineType.SmartAdvantage_ISX15:
                case EngineType.SmartAdvantage_X15:
                case EngineType.SmartAdvantage_X12:
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.RegionalHaul);
                    break;
                case EngineType.ISBGasPlus:
                    appType.Add(ApplicationType.SchoolBus);
                    appType.Add(ApplicationType.ShuttleBus);
                    appType.Add(ApplicationType.TransitBus);
                    break;
                default:
                    appType.Add(ApplicationType.BTrainDouble);
                    appType.Add(ApplicationType.BulkHauler);
                    appType.Add(ApplicationType.Dump);
                    appType.Add(ApplicationType.FireTruck);
                    appType.Add(ApplicationType.Flatbed);
                    appType.Add(ApplicationType.HeavyHauler);
                    appType.Add(ApplicationType.LessThanTruckload);
                    appType.Add(ApplicationType.LineHaulTruckload);
                    appType.Add(ApplicationType.Mixer);
                    appType.Add(ApplicationType.Logger);
                    appType.Add(ApplicationType.PickupAndDelivery);
                    appType.Add(ApplicationType.RegionalHaul);
                    appType.Add(ApplicationType.RecreationalVehicle);
                    appType.Add(ApplicationType.Refuse);
                    appType.Add(ApplicationType.SchoolBus);
                    appType.Add(ApplicationType.StepVan);
                    appType.Add(ApplicationType.TransitBus);
                    break;
            }
            return appType;
        }

        /// <summary>
        /// The allowed emissions come from the feature mapping. When exactly one is allowed, it is
        /// written in as a read-only answer.
        /// </summary>
        private void SetEmissionSelections()
        {
            string[] emissionList = null;//removing the hard coding for emission profile - e4645,e45
            // Unlocked first, so an emission locked by an earlier single-choice call becomes
            // editable when the new engine allows more than one.
            FullProfileList[QuestionId.Emission].ReadOnly = false;

            // The allowed list depends on the current m_EngineType, market and engine
            // manufacturer, so m_EngineType must already reflect the latest Engine answer.
            var emissionTypes = FeatureMappingHandler.GetEmissionList(m_EngineType, ProfileManager.Instance.MarketSetting, ProfileManager.Instance.EngineManufacturer);
            emissionList = emissionTypes.Select(x => x.ToString()).ToArray();
            if (emissionTypes.Count == 1)
            {
                FullProfileList[QuestionId.Emission].ReadOnly = true;
                // Example: if the mapping returns only EPA2017, the answer becomes
                // (int)EmissionType.EPA2017 with its localized label and the question is locked.
                // With two or more choices the existing answer is left as it is.
                FullProfileList[QuestionId.Emission].EnglishValue = (int)emissionTypes[0];
                FullProfileList[QuestionId.Emission].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + emissionTypes[0].ToString());
            }
            FullProfileList[QuestionId.Emission].SelectionIds = new string[emissionList.Length];
            FullProfileList[QuestionId.Emission].SelectionIds = emissionList;
            FullProfileList[QuestionId.Emission].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.Emission, emissionList);
        }

        /// <summary>
        /// East Asia always gets a single read-only FuelEconomy gauge. Elsewhere, the model-year
        /// flags narrow the options.
        /// </summary>
        private void SetGaugeSelections()
        {
            string[] gaugeList = new string[1];
            // Unlocked first. Only the East Asia and smart-engine cases lock it again.
            FullProfileList[QuestionId.EngineGauge].ReadOnly = false;

            if (ProfileManager.Instance.MarketSetting == ProfileManager.MarketingSetting.East_Asia)
            {
                gaugeList = new string[1];
                gaugeList[0] = Gauge.FuelEconomy.ToString();
                FullProfileList[QuestionId.EngineGauge].ReadOnly = true;
                FullProfileList[QuestionId.EngineGauge].EnglishValue = 0;
                FullProfileList[QuestionId.EngineGauge].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Gauge.FuelEconomy.ToString());
            }
            else
            {
                // The default outside East Asia is FuelEconomy and Balance, used when no
                // model-year flag is set.
                gaugeList = new string[2];
                gaugeList[0] = Gauge.FuelEconomy.ToString();
                gaugeList[1] = Gauge.Balance.ToString();
                if (m_IsSmartEngine || m_IsISX_2013 || m_IsX15_X12_2017 || m_X15_2020 || m_IsX15_E6)
                {
                    if (m_IsSmartEngine)
                    {
                        gaugeList = new string[1];
                        gaugeList[0] = Gauge.MaxFuelEconomy.ToString();
                        FullProfileList[QuestionId.EngineGauge].ReadOnly = true;
                        // The smart-engine default gauge uses a fixed value alongside its label.
                        FullProfileList[QuestionId.EngineGauge].EnglishValue = 3;
                        FullProfileList[QuestionId.EngineGauge].EnglishLabel = CommonViewModel.GetLocalizedContent("Profile_" + Gauge.MaxFuelEconomy.ToString());
                    }
                    else
                    {
                        gaugeList = new string[2];
                        gaugeList[0] = Gauge.FuelEconomy.ToString();
                        gaugeList[1] = Gauge.Balance.ToString();
                        // Isx15 with one of the flags uses the rating-based list, while X15 and
                        // any type with the 2017 flag use the series-based list instead.
                        if (m_EngineType == EngineType.Isx15)
                        {
                            gaugeList = SetISX15GaugeList();
                        }
                        if (m_EngineType == EngineType.X15 || m_IsX15_X12_2017)
                        {
                            gaugeList = SetX15GaugeList();
                        }
                        if (m_X15_2020)
                        {
                            if ((m_EngineType == EngineType.X15_Productivity))
                            {
                                int hp;
                                if (IsFromDirectEngineEdit == false)
                                {
                                    hp = GetHPNumber(FullProfileList[QuestionId.HoursePower].EnglishLabel);
                                }
                                else
                                {
                                    hp = Int32.Parse(EcmManager.Instance.DeviceInfo.EngineHorsePower.ToString());
                                }
                            }
                            // With the 2020 flag, Efficiency EX keeps two gauges and every other
                            // type gets FuelEconomy, Balance and Performance.
                            if ((m_EngineType == EngineType.X15_Efficiency_EX))
                            {
                                gaugeList = new string[2];
                                gaugeList[0] = Gauge.FuelEconomy.ToString();
                                gaugeList[1] = Gauge.Balance.ToString(); ;
                            }
                            else
                            {
                                gaugeList = new string[3];
                                gaugeList[0] = Gauge.FuelEconomy.ToString();
                                gaugeList[1] = Gauge.Balance.ToString();
                                gaugeList[2] = Gauge.Performance.ToString();
                            }
                        }
                    }
                }
            }
            
            // For EPA2021, the gearing optimizer's list replaces any list chosen above.
            if (FullProfileList[QuestionId.Emission].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EmissionType.EPA2021.ToString()))
            {
                // The gearing optimizer receives the engine type, the emission value and the
                // horsepower question, so the gauge choices follow the stored horsepower answer.
                Profile p = FullProfileList[QuestionId.HoursePower];
                gaugeList = GearingProfile.GetOperationalObjective(this.EngineType, FullProfileList[QuestionId.Emission].EnglishValue, p);
            }
            // The gauge answer is not cleared here; callers that need a fresh choice reset it
            // themselves.
            FullProfileList[QuestionId.EngineGauge].SelectionIds = new string[gaugeList.Length];
            FullProfileList[QuestionId.EngineGauge].SelectionIds = gaugeList;
            FullProfileList[QuestionId.EngineGauge].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.EngineGauge, gaugeList);
        }

        /// <summary>
        /// Refreshes the horsepower options for the current engine, application, gearing class and
        /// emission. The emission value is passed to the database first. The answer is kept and
        /// Maximum is set to the option count.
        /// </summary>
        private void SetHorsePowerSelections()
        {
            // The gearing class comes from the stored road-class, GVW and Application labels, so
            // those answers shape the rating list.
            GearingCategory gearingClass = GetGearingClass();

            ProfileManager.ProfileDatabase.EmissionId = FullProfileList[QuestionId.Emission].EnglishValue;
            // An unanswered emission value of -1 is cast to EmissionType as an out-of-range value,
            // and the cast does not throw.
            string[] hpList = GearingProfile.GetHorsePowerList(this.EngineType, FullProfileList[QuestionId.Application].EnglishLabel, gearingClass, (EmissionType)FullProfileList[QuestionId.Emission].EnglishValue);

            FullProfileList[QuestionId.HoursePower].SelectionIds = hpList;
            FullProfileList[QuestionId.HoursePower].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.HoursePower, hpList);

            // An empty label gets the unanswered value -1. A non-empty label keeps its value, even
            // if that rating is no longer in the new list.
            if (FullProfileList[QuestionId.HoursePower].EnglishLabel == "")
            {
                FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                FullProfileList[QuestionId.HoursePower].EnglishValue = -1;
            }

            // Maximum holds the number of ratings, not a horsepower figure.
            FullProfileList[QuestionId.HoursePower].Maximum = hpList.Length;
            FullProfileList[QuestionId.HoursePower].ReadOnly = false;
        }

        /// <summary>
        /// Looks up torque by the horsepower label. A label with no entry throws
        /// KeyNotFoundException.
        /// </summary>
        private void SetTorqueSelections()
        {
            string[] torqueList = new string[1];
            torqueList = ProfileManager.EngineHorsePowerTorqueList[FullProfileList[QuestionId.HoursePower].EnglishLabel.ToString()].ToArray();

            FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = new string[torqueList.Length];
            FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = torqueList;
            FullProfileList[QuestionId.MaxPeakTorque].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.MaxPeakTorque, torqueList);
        }

        private void SetDrivelineSelections()
        {
            string[] drivelineList = new string[1];
            // The database receives the whole FullProfileList, so its driveline choices can depend
            // on any stored answer.
            drivelineList = ProfileManager.ProfileDatabase.SetDriveline(this.EngineType, FullProfileList[QuestionId.Emission].EnglishValue, FullProfileList);
            FullProfileList[QuestionId.Driveline_Configuration].SelectionIds = new string[drivelineList.Length];
            FullProfileList[QuestionId.Driveline_Configuration].SelectionIds = drivelineList;
            FullProfileList[QuestionId.Driveline_Configuration].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.Driveline_Configuration, drivelineList);
        }

        public static string[] GetDrivelineList(EngineType engineType, int emissionId, Dictionary<QuestionId, Profile> profileDic)
        {
            // The static form of SetDrivelineSelections, for callers without an instance. It
            // returns the list instead of storing it.
            return ProfileManager.ProfileDatabase.SetDriveline(engineType, emissionId, profileDic);
        }

        /// <summary>
        /// Chooses gauges from the X15 2017 series that the database reports. Only "Efficiency"
        /// offers MaxFuelEconomy. Convert.ToInt16 limits the horsepower and torque labels to 32767.
        /// </summary>
        private string[] SetX15GaugeList()
        {
            string applicationType = string.Empty;
            int RatioD = 0;
            int appId = 0;
            int horsePower = 0;
            int maxPeakTorque = 0;


            // Each read is guarded with ContainsKey, so a missing question leaves its default of
            // "" or 0.
            if (FullProfileList.ContainsKey(QuestionId.Application))
            {
                applicationType = FullProfileList[QuestionId.Application].EnglishLabel;
            }

            if (FullProfileList.ContainsKey(QuestionId.RoadClass_D))
            {
                // RatioD is the stored value of road class D, passed to the series check.
                RatioD = FullProfileList[QuestionId.RoadClass_D].EnglishValue;
            }

            if (FullProfileList.ContainsKey(QuestionId.GVW))
            {
                appId = FullProfileList[QuestionId.GVW].EnglishValue;
            }

            if (FullProfileList.ContainsKey(QuestionId.HoursePower))
            {
                if (!string.IsNullOrEmpty(FullProfileList[QuestionId.HoursePower].EnglishLabel))
                {
                    // Convert.ToInt16 throws FormatException for a label with a suffix such as
                    // "450EX", and OverflowException above 32767.
                    horsePower = Convert.ToInt16(FullProfileList[QuestionId.HoursePower].EnglishLabel);
                }
            }

            if (FullProfileList.ContainsKey(QuestionId.MaxPeakTorque))
            {
                if (!string.IsNullOrEmpty(FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel))
                {
                    maxPeakTorque = Convert.ToInt16(FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel);
                }
            }

            string engName = "X15-2017";
            // The RPM is looked up under the fixed key "X15-2017", whatever the actual X15 variant
            // is.
            int RPM = ProfileManager.ProfileDatabase.GetEngineRPM(engName, horsePower, maxPeakTorque);
            string seriesResult = string.Empty; ;

            seriesResult = ProfileManager.ProfileDatabase.CheckX15Series(applicationType, RPM, RatioD);

            string[] gaugeList;
            // String.Equals here is ordinal and case-sensitive, so only the exact text
            // "Efficiency" gives the three-choice list. Example: "Performance" or "" gives Balance
            // and Performance.
            if (String.Equals(seriesResult, "Efficiency"))
            {
                gaugeList = new string[3] { Gauge.MaxFuelEconomy.ToString(),
                                       Gauge.FuelEconomy.ToString(),
                                       Gauge.Balance.ToString() };
            }
            else
            {
                gaugeList = new string[2] { Gauge.Balance.ToString(),
                                       Gauge.Performance.ToString() };
            }
            return gaugeList;
        }

        /// <summary>
        /// The gauges depend on rated RPM and horsepower. RPM of 0 or less keeps FuelEconomy and
        /// Balance. RPM up to 1800 adds MaxFuelEconomy. Above 1800, 451 to 500 hp gives FuelEconomy
        /// and Balance, over 500 gives Balance and Performance, and 450 or less keeps the default.
        /// Empty labels convert to 0.
        /// </summary>
        private string[] SetISX15GaugeList()
        {
            int hp = Convert.ToInt16(FullProfileList[QuestionId.HoursePower].EnglishLabel);
            int torque = Convert.ToInt16(FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel);
            // Example: Isx15 gives the key "ISX15-2013", while Isx12 gives "ISX12" with no suffix.
            string engName = m_EngineType.ToString().ToUpper();
            // The database key for Isx15 carries the 2013 suffix.
            if (engName == "ISX15")
            {
                engName += "-2013";
            }
            int RPM = ProfileManager.ProfileDatabase.GetEngineRPM(engName, hp, torque);
            string[] gaugeList = new string[2] { Gauge.FuelEconomy.ToString(), Gauge.Balance.ToString() };
            // Example: RPM 1700 gives MaxFuelEconomy, FuelEconomy and Balance. RPM 1900 with 475
            // hp gives FuelEconomy and Balance, with 550 hp Balance and Performance, and with 400
            // hp the starting two.
            if (RPM > 0)
            {
                if (RPM <= 1800)
                {
                    gaugeList = new string[3] { Gauge.MaxFuelEconomy.ToString(),
                                                Gauge.FuelEconomy.ToString(),
                                                Gauge.Balance.ToString() };
                }
                else
                {
                    if (hp > 450 && hp <= 500)
                    {
                        gaugeList = new string[2] { Gauge.FuelEconomy.ToString(), 
                                                   Gauge.Balance.ToString() };
                    }
                    if (hp > 500)
                    {
                        gaugeList = new string[2] { Gauge.Balance.ToString(), 
                                                   Gauge.Performance.ToString() };
                    }
                }
            }
            return gaugeList;
        }

        /// <summary>
        /// Adds the power-train question for diesel ISX15 and switches the application list when
        /// that question is answered. dicProfileList and newProfileList arrive as null from
        /// UpdateProfileList, so the Add calls below need them to be created first.
        /// </summary>
        private void UpdateGearingList(int id, ref Dictionary<QuestionId, Profile> dicProfileList, ref List<Profile> newProfileList)
        {
            dicProfileList = new Dictionary<QuestionId, Profile>();
            newProfileList = new List<Profile>();
            // Only diesel Isx15 gets the power-train question; otherwise the shown gearing list is
            // empty.
            if (ProfileManager.IsDiesel)
            {
                if (m_EngineType == EngineType.Isx15)
                {
                    // Sets the global flag saying the power-train question is asked. It is not
                    // cleared here for other engines.
                    ProfileManager.AskPowerTrain = true;
                    newProfileList.Add(FullProfileList[QuestionId.PowerTrain]);
                    dicProfileList.Add(QuestionId.PowerTrain, FullProfileList[QuestionId.PowerTrain]);
                }
            }

            if (id == (int)QuestionId.PowerTrain)
            {
                // The label is compared with localized texts. A label matching neither text leaves
                // the power-train setting and the application list unchanged.
                if (FullProfileList[QuestionId.PowerTrain].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_Integrated"))
                {
                    ProfileManager.CurrentPowerTrain = ProfileManager.PowerTrainSetting.Integrated;
                    // Integrated picks the fixed displacement-based application list, and
                    // Conventional picks the database list.
                    SetApplicationList(true);
                }
                if (FullProfileList[QuestionId.PowerTrain].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_Conventional"))
                {
                    ProfileManager.CurrentPowerTrain = ProfileManager.PowerTrainSetting.Conventional;
                    SetApplicationList(false);
                }
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// The inverse of FindLabel: gives the position of the label, or -1 when it is not found.
        /// Yes/No questions compare against "Common_LblYes", while FindLabel writes "Profile_Yes".
        /// </summary>
        public static int FindIndex(Profile p, ProfileUOM uomSetting)
        {
            int i = 0;
            int questionId = p.QuestionId;
            string label = p.EnglishLabel;

            switch (questionId)
            {
                case (int)QuestionId.Engine:
                    // Returns the enum position, counted the same way as in FindLabel. Example: a
                    // label equal to the localized text of the third EmissionType value gives 2.
                    foreach (EngineType en in Enum.GetValues(typeof(EngineType)))
                    {
                        if (label == CommonViewModel.GetLocalizedContent("Profile_" + en.ToString()))
                        {
                            return i;
                        }
                        i++;
                    }
                    break;
                case (int)QuestionId.Application:
                    foreach (ApplicationType a in Enum.GetValues(typeof(ApplicationType)))
                    {
                        if (label == CommonViewModel.GetLocalizedContent("Profile_" + a.ToString()))
                        {
                            return i;
                        }
                        i++;
                    }
                    break;
                case (int)QuestionId.Emission:
                    foreach (EmissionType x in Enum.GetValues(typeof(EmissionType)))
                    {
                        if (label == CommonViewModel.GetLocalizedContent("Profile_" + x.ToString()))
                        {
                            return i;
                        }
                        i++;
                    }
                    break;
                // The label is compared with the unit-specific key, so a metric label looked up
                // with English units returns -1.
                case (int)QuestionId.GVW:
                    string localizedString;
                    foreach (WeightType w in Enum.GetValues(typeof(WeightType)))
                    {
                        if (uomSetting == ProfileUOM.English)
                        {
                            localizedString = CommonViewModel.GetLocalizedContent("Profile_" + w.ToString());
                        }
                        else
                        {
                            localizedString = CommonViewModel.GetLocalizedContent("Profile_" + w.ToString() + "m");
                        }
                        if (localizedString == label)
                        {
                            return i;
                        }
                        i++;
                    }
                    break;
                case (int)QuestionId.EngineGauge:
                    foreach (Gauge g in Enum.GetValues(typeof(Gauge)))
                    {
                        if (label == CommonViewModel.GetLocalizedContent("Profile_" + g.ToString()))
                        {
                            return i;
                        }
                        i++;
                    }
                    break;
                case (int)QuestionId.Adept_Usage:
                    // Any label other than the Common_LblYes text, including "" and the Profile_No
                    // text, gives 1.
                    if (p.EnglishLabel == CommonViewModel.GetLocalizedContent("Common_LblYes"))
                        return 0;
                    else
                        return 1;
                case (int)QuestionId.Predictive_Cruise_Control:
                    if (p.EnglishLabel == CommonViewModel.GetLocalizedContent("Common_LblYes"))
                        return 0;
                    else
                        return 1;
                default:
                    // Example: with SelectionsText {"A", "B", "C"}, the label "C" gives 2 and a
                    // label not in the list gives -1. A null SelectionsText throws
                    // NullReferenceException.
                    foreach (string s in p.SelectionsText)
                    {
                        if (label == s)
                        {
                            return i;
                        }
                        i++;
                    }
                    break;
            }
            return -1;
        }

        /// <summary>
        /// The English GVW range is in thousands, matching GetGearingClass, which multiplies by
        /// 1000. The metric bounds are kept in lb (30000, 110000 and 200000), which the Minimum
        /// and Maximum getters convert through the GVW unit. Engines outside these two groups keep
        /// their Maximum.
        /// </summary>
        private void SetWeightRange()
        {
            //GVW values for RXX
            FullProfileList[QuestionId.GVW].Minimum = 30;
            // Example: X12 gets 30 to 110, in thousands of pounds, in English units, and 30000 to
            // 110000 in metric units.
            if ((m_EngineType == EngineType.Isx12) || (m_EngineType == EngineType.SmartAdvantage_ISX12) || (m_EngineType == EngineType.X12) || (m_EngineType == EngineType.SmartAdvantage_X12))
            {
                FullProfileList[QuestionId.GVW].Maximum = 110;
                if (!ProfileManager.DisplayEnglishUnits)
                {
                    FullProfileList[QuestionId.GVW].Minimum = 30000;
                    FullProfileList[QuestionId.GVW].Maximum = 110000;
                }
            }
            // The X15 family and Isx15 get 30 to 200 in English units and 30000 to 200000 in
            // metric units.
            if ((m_EngineType == EngineType.Isx15) || (m_EngineType == EngineType.SmartAdvantage_ISX15) || (m_EngineType == EngineType.X15) || (m_EngineType == EngineType.SmartAdvantage_X15) || (m_EngineType == EngineType.X15_Efficiency) || (m_EngineType == EngineType.X15_Performance) || (m_EngineType == EngineType.X15_Productivity))
            {
                FullProfileList[QuestionId.GVW].Maximum = 200;
                if (!ProfileManager.DisplayEnglishUnits)
                {
                    FullProfileList[QuestionId.GVW].Minimum = 30000;
                    FullProfileList[QuestionId.GVW].Maximum = 200000;
                }
            }
        }

        /// <summary>
        /// Gives the database engine key. Types not listed give "".
        /// </summary>
        public static string GetEngineKey(EngineType engineType)
        {
            // Each check is a separate if, but the types are distinct, so at most one assignment
            // happens.
            string engineKey = string.Empty;

            if (engineType == EngineType.Isx15)
            {
                // Example: Isx15 gives "ISX15-2013", the same key SetISX15GaugeList builds.
                engineKey = "ISX15-2013";
            }
            if (engineType == EngineType.Isx12G)
            {
                engineKey = "ISX11.9 G";
            }
            if (engineType == EngineType.IslG)
            {
                engineKey = "ISL G";
            }
            if (engineType == EngineType.Isb10_13)
            {
                engineKey = "ISB6.7-2013";
            }
            if (engineType == EngineType.Isx12)
            {
                engineKey = "ISX12-2013";
            }
            if (engineType == EngineType.Isl10_13)
            {
                engineKey = "ISL8.9-2013";
            }

            return engineKey;
        }

        #region Set new equipment configuration when parent change
        /// <summary>
        /// Clears the answers that depend on the question that just changed, so the later questions
        /// must be answered again. A value of -1 means unanswered, and road classes reset to 0.
        /// </summary>
        public void ResetProfileData(QuestionId id)
        {
            // An Engine change always clears Application and Emission. Which later answers go
            // depends on the model-year flags as they stand when this runs; the Engine rebuild
            // does not recompute them, but the Application and Emission rebuilds do.
            if (id == QuestionId.Engine)
            {
                FullProfileList[QuestionId.Application].EnglishLabel = "";
                FullProfileList[QuestionId.Application].EnglishValue = -1;
                FullProfileList[QuestionId.Emission].EnglishLabel = "";
                FullProfileList[QuestionId.Emission].EnglishValue = -1;

                // Road classes go back to "0" and 0 instead of empty, which the later totals treat
                // as a zero split.
                if (m_IsISX_2013 || m_IsX15_X12_2017)
                {
                    FullProfileList[QuestionId.RoadClass_A].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_A].EnglishValue = 0;
                    FullProfileList[QuestionId.RoadClass_B].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_B].EnglishValue = 0;
                    FullProfileList[QuestionId.RoadClass_C].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_C].EnglishValue = 0;
                    FullProfileList[QuestionId.RoadClass_D].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_D].EnglishValue = 0;
                    // Only the GVW label is cleared here; its stored value stays.
                    FullProfileList[QuestionId.GVW].EnglishLabel = "";
                    if ((m_EngineType == EngineType.Isx15) ||
                        (m_EngineType == EngineType.X15_Efficiency) ||
                        (m_EngineType == EngineType.X15_Performance))
                    {
                        FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                        FullProfileList[QuestionId.HoursePower].EnglishValue = -1;
                        FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = "";
                        FullProfileList[QuestionId.MaxPeakTorque].EnglishValue = -1;
                        FullProfileList[QuestionId.Adept_Usage].EnglishLabel = "";
                        FullProfileList[QuestionId.Adept_Usage].EnglishValue = -1;
                        FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = "";
                        FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = -1;
                    }
                }
                if (m_X15_2020)
                {
                    ResetData2020();
                }
                if (m_X15_2021)
                {
                    ResetData2021();
                }
                // SmartAdvantage ISX15 and X15 lose their Adept and PCC answers on any engine
                // change.
                if (m_EngineType == EngineType.SmartAdvantage_ISX15 || m_EngineType == EngineType.SmartAdvantage_X15)
                {
                    FullProfileList[QuestionId.Adept_Usage].EnglishLabel = "";
                    FullProfileList[QuestionId.Adept_Usage].EnglishValue = -1;
                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = "";
                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = -1;
                }
                // The gauge value is set to 0 here, while the resets below use -1.
                FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                FullProfileList[QuestionId.EngineGauge].EnglishValue = 0;
            }

            if (id == QuestionId.Application)
            {
                // Smart engines keep their later answers when the application changes.
                if (m_IsSmartEngine)
                {
                    // Returns before the gauge is cleared as well, so a smart engine keeps its
                    // fixed gauge.
                    return;
                }
                FullProfileList[QuestionId.Emission].EnglishLabel = "";
                FullProfileList[QuestionId.Emission].EnglishValue = -1;
                if (m_IsISX_2013 || m_IsX15_X12_2017)
                {
                    FullProfileList[QuestionId.RoadClass_A].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_A].EnglishValue = 0;
                    FullProfileList[QuestionId.RoadClass_B].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_B].EnglishValue = 0;
                    FullProfileList[QuestionId.RoadClass_C].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_C].EnglishValue = 0;
                    FullProfileList[QuestionId.RoadClass_D].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_D].EnglishValue = 0;
                    FullProfileList[QuestionId.GVW].EnglishLabel = "";
                    // An application change sets the GVW value to 0, while an emission change sets
                    // it to -1. The road-class rebuild checks for a value above -1, so it treats 0
                    // as stored.
                    FullProfileList[QuestionId.GVW].EnglishValue = 0;
                    if (m_EngineType == EngineType.Isx15 || m_EngineType == EngineType.X15_Efficiency || m_EngineType == EngineType.X15_Performance)
                    {
                        FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                        FullProfileList[QuestionId.HoursePower].EnglishValue = -1;
                        FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = "";
                        FullProfileList[QuestionId.MaxPeakTorque].EnglishValue = -1;
                        FullProfileList[QuestionId.Adept_Usage].EnglishLabel = "";
                        FullProfileList[QuestionId.Adept_Usage].EnglishValue = -1;
                    }
                }
                FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                FullProfileList[QuestionId.EngineGauge].EnglishValue = -1;
            }

            if (id == QuestionId.Emission)
            {
                if (m_IsISX_2013 || m_IsX15_X12_2017)
                {
                    FullProfileList[QuestionId.RoadClass_A].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_A].EnglishValue = 0;
                    FullProfileList[QuestionId.RoadClass_B].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_B].EnglishValue = 0;
                    FullProfileList[QuestionId.RoadClass_C].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_C].EnglishValue = 0;
                    FullProfileList[QuestionId.RoadClass_D].EnglishLabel = "0";
                    FullProfileList[QuestionId.RoadClass_D].EnglishValue = 0;
                    // With -1 here, the road-class rebuild holds back the next question until GVW
                    // is answered again.
                    FullProfileList[QuestionId.GVW].EnglishValue = -1;
                    FullProfileList[QuestionId.GVW].EnglishLabel = "";
                    if ((m_EngineType == EngineType.Isx15) ||
                        (m_EngineType == EngineType.X15_Efficiency) ||
                         (m_EngineType == EngineType.X15_Performance))
                    {
                        FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                        FullProfileList[QuestionId.HoursePower].EnglishValue = -1;
                        FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = "";
                        FullProfileList[QuestionId.MaxPeakTorque].EnglishValue = -1;
                        FullProfileList[QuestionId.Adept_Usage].EnglishLabel = "";
                        FullProfileList[QuestionId.Adept_Usage].EnglishValue = -1;
                    }
                }
                if (m_X15_2020)
                {
                    ResetData2020();
                }
                if (m_X15_2021)
                {
                    ResetData2021();
                }
                
                FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                FullProfileList[QuestionId.EngineGauge].EnglishValue = -1;
            }

            // A road-class or GVW change makes the X15 family and Isx15 lose horsepower, torque
            // and PCC, and every type loses the gauge.
            if ((id == QuestionId.RoadClass_A) ||
                 (id == QuestionId.RoadClass_B) ||
                 (id == QuestionId.RoadClass_C) ||
                 (id == QuestionId.RoadClass_D) ||
                (id == QuestionId.GVW))
            {
                if ((m_EngineType == EngineType.Isx15) ||
                    (m_EngineType == EngineType.X15) ||
                    (m_EngineType == EngineType.X15_Efficiency) ||
                    (m_EngineType == EngineType.X15_Performance) || (m_EngineType == EngineType.X15_Productivity))
                {
                    FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                    FullProfileList[QuestionId.HoursePower].EnglishValue = -1;
                    FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = "";
                    FullProfileList[QuestionId.MaxPeakTorque].EnglishValue = -1;
                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = "";
                    FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = -1;
                }
                FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                FullProfileList[QuestionId.EngineGauge].EnglishValue = -1;
            }

            // A horsepower change clears torque, gauge and Adept, and resets the shared EX flag
            // through the property.
            if ((id == QuestionId.HoursePower))
            {
                FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = "";
                FullProfileList[QuestionId.MaxPeakTorque].EnglishValue = -1;
                FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                FullProfileList[QuestionId.EngineGauge].EnglishValue = -1;
                FullProfileList[QuestionId.Adept_Usage].EnglishLabel = "";
                FullProfileList[QuestionId.Adept_Usage].EnglishValue = -1;
                IsEfficiencyEX = false;
            }

            // A torque change clears the answers shown after torque: gauge, Adept and PCC.
            if ((id == QuestionId.MaxPeakTorque))
            {
                FullProfileList[QuestionId.EngineGauge].EnglishLabel = "";
                FullProfileList[QuestionId.EngineGauge].EnglishValue = -1;
                FullProfileList[QuestionId.Adept_Usage].EnglishLabel = "";
                FullProfileList[QuestionId.Adept_Usage].EnglishValue = -1;
                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = "";
                FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = -1;
            }
        }
        /// <summary>
        /// Clears PCC, Adept and, for Productivity and Efficiency, horsepower. These options depend
        /// on the 2020 emission path.
        /// </summary>
        private void ResetData2020()
        {
            FullProfileList[QuestionId.Adept_Usage].EnglishLabel = "";
            FullProfileList[QuestionId.Adept_Usage].EnglishValue = -1;
            FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishLabel = "";
            FullProfileList[QuestionId.Predictive_Cruise_Control].EnglishValue = -1;

            // Efficiency EX and the remaining types keep their horsepower answer.
            if (m_EngineType == EngineType.X15_Productivity || m_EngineType == EngineType.X15_Efficiency)
            {
                FullProfileList[QuestionId.HoursePower].EnglishLabel = "";
                FullProfileList[QuestionId.HoursePower].EnglishValue = -1;
            }
        }

        private void ResetData2021()
        {
            // Clears the EPA2021 follow-up answers, GPS and driveline.
            FullProfileList[QuestionId.Equip_GPS].EnglishLabel = "";
            FullProfileList[QuestionId.Equip_GPS].EnglishValue = -1;
            FullProfileList[QuestionId.Driveline_Configuration].EnglishLabel = "";
            FullProfileList[QuestionId.Driveline_Configuration].EnglishValue = -1;
        }
        #endregion
        /// <summary>
        /// Works out the gearing category from the live FullProfileList. GVW labels are in
        /// thousands and are multiplied by 1000 here, so "60" becomes 60000; metric labels are in
        /// the GVW unit (kg) and are converted to lb. Empty labels count as 0. The result is LNH
        /// unless the weight or the gcw rules pick HVH, VOCSTRAIGHT or VOCTRACTOR.
        /// </summary>
        public GearingCategory GetGearingClass()
        {
            // Road classes and GVW are read from the labels, not the values, and Convert.ToInt32
            // throws FormatException for a non-numeric label.
            int roadclassa = 0, roadclassb = 0, roadclassc = 0, roadclassd = 0;
            int gvw = 0;
            GearingCategory gearing = GearingCategory.None;
            bool isMixerDumpRefuse = false;

            if (!string.IsNullOrEmpty(FullProfileList[QuestionId.RoadClass_A].EnglishLabel))
            {
                roadclassa = Convert.ToInt32(FullProfileList[QuestionId.RoadClass_A].EnglishLabel);
            }
            if (!string.IsNullOrEmpty(FullProfileList[QuestionId.RoadClass_B].EnglishLabel))
            {
                roadclassb = Convert.ToInt32(FullProfileList[QuestionId.RoadClass_B].EnglishLabel);
            }
            if (!string.IsNullOrEmpty(FullProfileList[QuestionId.RoadClass_C].EnglishLabel))
            {
                roadclassc = Convert.ToInt32(FullProfileList[QuestionId.RoadClass_C].EnglishLabel);
            }
            if (!string.IsNullOrEmpty(FullProfileList[QuestionId.RoadClass_D].EnglishLabel))
            {
                roadclassd = Convert.ToInt32(FullProfileList[QuestionId.RoadClass_D].EnglishLabel);
            }
            if (!string.IsNullOrEmpty(FullProfileList[QuestionId.GVW].EnglishLabel))
            {
                gvw = Convert.ToInt32(FullProfileList[QuestionId.GVW].EnglishLabel);
                // Example: the English label "60" gives 60000. In metric, the number is converted
                // from the GVW unit to English through the unit manager before the thresholds
                // below apply.
                gvw = ProfileManager.DisplayEnglishUnits ? gvw * 1000 : Convert.ToInt32(UnitConversionManager.Instance.ConvertFromMetricToEnglish(FullProfileList[QuestionId.GVW].UnitId, gvw).Value);
            }
            // gcw starts at 14, which maps to LNH. Only the values 28 and 20 change the category
            // below.
            int gcw = 14;
            if (!string.IsNullOrEmpty(FullProfileList[QuestionId.Application].EnglishLabel))
            {
                // The Application label is compared with localized texts, so it must be stored in
                // the current UI language for the vocational rule to apply.
                if ((FullProfileList[QuestionId.Application].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + ApplicationType.Dump.ToString())) ||
                    (FullProfileList[QuestionId.Application].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + ApplicationType.Mixer.ToString())) ||
                    (FullProfileList[QuestionId.Application].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + ApplicationType.Refuse.ToString())) ||
                    (FullProfileList[QuestionId.Application].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + ApplicationType.FireTruck.ToString())))
                {
                    isMixerDumpRefuse = true;
                }
            }
            // For Dump, Mixer, Refuse and FireTruck, weight alone decides and road classes are
            // ignored. Example: a Mixer at 60000 gives gcw 28, which becomes VOCSTRAIGHT. The same
            // Mixer at 70000 gives gcw 20, and then VOCTRACTOR unless the weight is over 85000.
            if (isMixerDumpRefuse)
            {
                // Example: a Dump at exactly 66000 gives gcw 28, and at 66001 gives 20.
                if (gvw <= 66000)
                {
                    gcw = 28;
                }
                else
                {
                    gcw = 20;
                }
            }
            else
            {
                // The branches are tried in order, and the first match wins. A route with A at 90
                // or more stays at gcw 14 even when D is large.
                if (roadclassa >= 90)
                {
                    gcw = 14;
                }
                else if ((roadclassa + roadclassb) > 80 || (roadclassc + roadclassd) < 15)
                {
                    // Example: A=50, B=35 gives an A+B of 85, which is over 80, so gcw stays at
                    // 14.
                    gcw = 14;
                }
                else if (roadclassd > 10)
                {
                    // With D over 10, only the middle weight band gives 28. Examples: 40000 gives
                    // 28, while 20000 and 60000 both give 20.
                    if (gvw < 33000)
                    { gcw = 20; }
                    if (gvw >= 33000 && gvw < 55000)
                    { gcw = 28; }
                    if (gvw >= 55000)
                    { gcw = 20; }

                }
                else if ((roadclassb + roadclassc) > 20)
                {
                    // Example: A=60, B=15, C=15, D=10 gives A+B 75 and C+D 25, and D is not over
                    // 10. B+C is 30, so gcw is 20 below 55000 and 14 above it.
                    if (m_EngineType == EngineType.Isx12G)
                    { gcw = 20; }
                    else
                    {
                        // A gvw of exactly 55000 matches neither test, so gcw stays at 14.
                        if (gvw < 55000)
                        { gcw = 20; }
                        if (gvw > 55000)
                        { gcw = 14; }
                    }
                }
            }
            // Weight checks come before gcw, so a heavy vehicle is HVH whatever its road mix. The
            // Isx12G threshold is 80000; every other engine uses 85000.
            gearing = GearingCategory.LNH;
            // Example: Isx12G at 82000 gives HVH, while any other engine at 82000 falls through to
            // the gcw checks and at 86000 gives HVH.
            if (m_EngineType == EngineType.Isx12G && gvw > 80000)
            {
                gearing = GearingCategory.HVH;
            }
            else if (gvw > 85000)
            {
                gearing = GearingCategory.HVH;
            }
            else if (gcw == 28)
            {
                gearing = GearingCategory.VOCSTRAIGHT;
            }
            else if (gcw == 20)
            {
                gearing = GearingCategory.VOCTRACTOR;
            }

            // None is only the starting value; every path sets LNH before this return.
            return gearing;
        }

        /// <summary>
        /// Same rules as the instance overload, but it reads a standalone list and recognises
        /// Isx12G by its localized engine label instead of m_EngineType. The list must hold
        /// RoadClass_A to D, GVW, Application and Engine, or the lookups below throw
        /// KeyNotFoundException. A QuestionId that appears twice makes the Add below throw.
        /// </summary>
        public static GearingCategory GetGearingClass(List<Profile> profileList)
        {
            GearingCategory gearing = GearingCategory.None;
            // Built from the argument only, so FullProfileList and m_EngineType are not read.
            Dictionary<QuestionId, Profile> profileFullList = new Dictionary<QuestionId, Profile>();
            bool isMixerRefuseDump = false;

            foreach (Profile p in profileList)
            {
                profileFullList.Add((QuestionId)p.QuestionId, p);
            }

            int roadclassa = 0, roadclassb = 0, roadclassc = 0, roadclassd = 0;
            int gvw = 0;

            if (!string.IsNullOrEmpty(profileFullList[QuestionId.RoadClass_A].EnglishLabel))
            {
                roadclassa = Convert.ToInt32(profileFullList[QuestionId.RoadClass_A].EnglishLabel);
            }
            if (!string.IsNullOrEmpty(profileFullList[QuestionId.RoadClass_B].EnglishLabel))
            {
                roadclassb = Convert.ToInt32(profileFullList[QuestionId.RoadClass_B].EnglishLabel);
            }
            if (!string.IsNullOrEmpty(profileFullList[QuestionId.RoadClass_C].EnglishLabel))
            {
                roadclassc = Convert.ToInt32(profileFullList[QuestionId.RoadClass_C].EnglishLabel);
            }
            if (!string.IsNullOrEmpty(profileFullList[QuestionId.RoadClass_D].EnglishLabel))
            {
                roadclassd = Convert.ToInt32(profileFullList[QuestionId.RoadClass_D].EnglishLabel);
            }

            // The default of LNH is set before the GVW is read. The branches at the end only
            // override it.
            gearing = GearingCategory.LNH;
            if (!string.IsNullOrEmpty(profileFullList[QuestionId.GVW].EnglishLabel))
            {
                gvw = Convert.ToInt32(profileFullList[QuestionId.GVW].EnglishLabel);
                // Uses the same conversion as the instance overload: "60" gives 60000 in English
                // units.
                gvw = ProfileManager.DisplayEnglishUnits ? gvw * 1000 : Convert.ToInt32(UnitConversionManager.Instance.ConvertFromMetricToEnglish(profileFullList[QuestionId.GVW].UnitId, gvw).Value);
            }

            int gcw = 14;
            if (!string.IsNullOrEmpty(profileFullList[QuestionId.Application].EnglishLabel))
            {
                if ((profileFullList[QuestionId.Application].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + ApplicationType.Dump.ToString())) ||
                    (profileFullList[QuestionId.Application].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + ApplicationType.Mixer.ToString())) ||
                    (profileFullList[QuestionId.Application].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + ApplicationType.Refuse.ToString())) ||
                    (profileFullList[QuestionId.Application].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + ApplicationType.FireTruck.ToString())))
                {
                    isMixerRefuseDump = true;
                }
            }
            if (isMixerRefuseDump)
            {
                if (gvw <= 66000)
                {
                    gcw = 28;
                }
                else
                {
                    gcw = 20;
                }
            }
            else
            {
                // Follows the same gcw rules as the instance overload. Example: a Mixer at 70000
                // gives gcw 20 and, unless the Isx12G rule applies, VOCTRACTOR.
                if (roadclassa >= 90)
                {
                    gcw = 14;
                }
                else if ((roadclassa + roadclassb) > 80 || (roadclassc + roadclassd) < 15)
                {
                    gcw = 14;
                }
                else if (roadclassd > 10)
                {
                    if (gvw < 33000)
                    { gcw = 20; }
                    if (gvw >= 33000 && gvw < 55000)
                    { gcw = 28; }
                    if (gvw >= 55000)
                    { gcw = 20; }

                }
                else if ((roadclassb + roadclassc) > 20)
                {
                    // The Isx12G check compares against the localized label, so it matches only
                    // when the profile label is in the current UI language.
                    if (profileFullList[QuestionId.Engine].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isx12G.ToString()))
                    { gcw = 20; }
                    else
                    {
                        if (gvw < 55000)
                        { gcw = 20; }
                        if (gvw > 55000)
                        { gcw = 14; }
                    }
                }
            }
            // Example: an Engine label equal to the localized Isx12G text with GVW 81000 gives
            // HVH, while another engine at 81000 falls through to the gcw result.
            if ((profileFullList[QuestionId.Engine].EnglishLabel == CommonViewModel.GetLocalizedContent("Profile_" + EngineType.Isx12G.ToString())) && gvw > 80000)
            {
                gearing = GearingCategory.HVH;
            }
            else if (gvw > 85000)
            {
                gearing = GearingCategory.HVH;
            }
            else if (gcw == 28)
            {
                gearing = GearingCategory.VOCSTRAIGHT;
            }
            else if (gcw == 20)
            {
                gearing = GearingCategory.VOCTRACTOR;
            }
            return gearing;
        }
        #endregion
    }
}
