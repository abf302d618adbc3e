/*
 * Keeps the gearing questionnaire built on EngineProfile. Answers are stored per QuestionId in
 * FullProfileList, and the choices that depend on them (horsepower, torque, weight range, locked
 * fields) are recomputed after each answer and converted when the display unit changes.
 * CreateProfile must run first: it builds the static instance from the base profile, and
 * GetGearingProfile returns null until then. UpdateProfileList recomputes the gearing class, runs
 * UpdateProfileData and rebuilds the ordered Profile list. ProfileManager.CurrentPowerTrain steers
 * the flow: Integrated uses hard-coded lists, and anything else uses database lookups that share
 * state through ProfileManager dictionaries.
 */
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    /// <summary>
    /// Derives from EngineProfile and works on the FullProfileList that CreateProfile takes from
    /// the base profile. Most of what it adds is the derivation of gearing-specific choices and
    /// classes from those answers.
    /// </summary>
    public class GearingProfile : EngineProfile
    {
        #region Fields

        /// <summary>
        /// Backing store for the Profile override. It is the ordered list of questions for gearing,
        /// replaced with a fresh list at the start of every UpdateProfileList run and then filled
        /// in a fixed order.
        /// </summary>
        private List<Profile> m_Profile;

        /// <summary>
        /// Gearing class of this instance, recomputed by UpdateProfileList from the weight,
        /// application and off-road answers. UpdateProfileData reads the class through the static
        /// instance instead, so the two agree only when this object is the one CreateProfile made.
        /// </summary>
        private GearingCategory m_GearingClass;

        /// <summary>
        /// Static, so a single flag is shared by every instance. It is cleared by the constructor
        /// and by CreateProfile, set from the transmission answer at the end of UpdateProfileData,
        /// and read by GetGearingEngineClass to pick the _Automatic variants.
        /// </summary>
        private static bool m_IsAutomaticTransmission;

        /// <summary>
        /// The instance built by CreateProfile. It stays null until CreateProfile has run, so
        /// GetGearingProfile and UpdateProfileData, which reads its GearingClass, depend on that
        /// call coming first.
        /// </summary>
        private static GearingProfile m_GearingProfile;

        #endregion Fields

        #region Properties

        public override List<Profile> Profile
        {
            get
            {
                return m_Profile;
            }

            set
            {
                m_Profile = value;
            }
        }

        public GearingCategory GearingClass
        {
            get
            {
                return m_GearingClass;
            }

            set
            {
                m_GearingClass = value;
            }
        }

        public static bool IsAutomaticTransmission
        {
            get
            {
                return m_IsAutomaticTransmission;
            }

            set
            {
                m_IsAutomaticTransmission = value;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Besides tagging the profile type, construction resets global state. Creating any
        /// GearingProfile clears the automatic-transmission flag for all instances and puts
        /// ProfileManager back on the conventional power train.
        /// </summary>
        public GearingProfile()
        {
            this.ProfileType = ProfileType.Gearing;
            IsAutomaticTransmission = false;
            ProfileManager.CurrentPowerTrain = ProfileManager.PowerTrainSetting.Conventional;
        }
        #endregion Constructors

        #region Public Methods

        public static GearingProfile GetGearingProfile()
        {
            return m_GearingProfile;
        }

        /// <summary>
        /// Replays saved answers one by one in list order, feeding each entry's QuestionId and
        /// EnglishValue to the integer UpdateProfile overload; the labels on the entries are not
        /// read.
        /// </summary>
        public void SetGearingProfile(List<Profile> profile)
        {
            foreach (var p in profile)
            {
                this.UpdateProfile(p.QuestionId, p.EnglishValue);
            }
        }

        /// <summary>
        /// Forwards integer answers unchanged to EngineProfile.
        /// </summary>
        public override void UpdateProfile(int questionId, int answerValue)
        {
            base.UpdateProfile(questionId, answerValue);
        }

        /// <summary>
        /// Order matters here. The instance is created first, and its constructor clears the
        /// transmission flag and the power train. EngineProfile.CreateProfile then builds the base
        /// profile into EngineProfile.m_EngineProfile, and only after that can the gearing instance
        /// take that profile's FullProfileList and Profile. Calling this again replaces the static
        /// instance.
        /// </summary>
        public static void CreateProfile()
        {
            m_GearingProfile = new GearingProfile();

            EngineProfile.CreateProfile(ProfileType.Gearing);
            m_GearingProfile.FullProfileList = EngineProfile.m_EngineProfile.FullProfileList;

            IsAutomaticTransmission = false;

            // Customize the short question text for standard compensation to include full question texts
            m_GearingProfile.FullProfileList[QuestionId.Gauge].ShortQuestionText = ProfileManager.ResourceManager.GetString("qGauge");
            // Each of these keys must already exist in the dictionary built by
            // EngineProfile.CreateProfile, because the indexer reads the entry before its
            // ShortQuestionText is set.
            m_GearingProfile.FullProfileList[QuestionId.EPA_Gearing].ShortQuestionText = ProfileManager.ResourceManager.GetString("qEPA");
            m_GearingProfile.FullProfileList[QuestionId.GVW].ShortQuestionText = ProfileManager.ResourceManager.GetString("qGVW");
            m_GearingProfile.FullProfileList[QuestionId.HoursePower].ShortQuestionText = ProfileManager.ResourceManager.GetString("qHorsePower");
            m_GearingProfile.FullProfileList[QuestionId.MaxPeakTorque].ShortQuestionText = ProfileManager.ResourceManager.GetString("qPeakTorque");
            m_GearingProfile.FullProfileList[QuestionId.OnHighway].ShortQuestionText = ProfileManager.ResourceManager.GetString("qOnHighway");
            m_GearingProfile.FullProfileList[QuestionId.OffRoadTime].ShortQuestionText = ProfileManager.ResourceManager.GetString("qOffRoad");
            m_GearingProfile.FullProfileList[QuestionId.PowerTrain].ShortQuestionText = ProfileManager.ResourceManager.GetString("qPowerTrain");
            m_GearingProfile.FullProfileList[QuestionId.Automatic_Transmission].ShortQuestionText = ProfileManager.ResourceManager.GetString("qAutoTransmission");

            // Takes the base profile's Profile list as the starting list; UpdateProfileList later
            // swaps in a new one.
            m_GearingProfile.Profile = EngineProfile.m_EngineProfile.Profile;
        }

        /// <summary>
        /// uomSetting is the target unit system. English means stored values are treated as metric
        /// and converted to English, and Metric means the reverse. Every converted value is rounded
        /// to a whole number with Math.Round, whose default midpoint rule rounds to even, so a
        /// converted 64.5 becomes 64 and 65.5 becomes 66.
        /// </summary>
        public override void ChangeDataToCurrentUOM(ProfileUOM uomSetting)
        {
            // Integrated setups keep their own hard-coded weight range and torque lists, so they
            // are handled by SetProfileDataForSTMetric and none of the steps below run.
            if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Integrated)
            {
                SetProfileDataForSTMetric(uomSetting);
                return;
            }

            ValueUnitStructure convertedValue;
            var prof = FullProfileList[QuestionId.CruiseSpeed];
            double value = 0;
            // An empty label means no cruise speed has been chosen yet, so there is nothing to
            // convert and the stored value is left alone.
            if (prof.EnglishLabel != string.Empty)
            {
                // The label, not EnglishValue, is the source here. It must hold a plain number, or
                // double.Parse throws.
                value = double.Parse(prof.EnglishLabel);
                if (uomSetting == ProfileUOM.English)
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.VelocityMetric, value);
                }
                else
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.VelocityMetric, value);
                }

                value = Math.Round(convertedValue.Value, 0);

                // Math.Round left a whole-number double, so its text has no fractional part and
                // Int32.Parse turns it back into an int. Label and value are then set to the same
                // number; for example, a converted 104.6 becomes 105 in both.
                int valueT = Int32.Parse(value.ToString());
                FullProfileList[QuestionId.CruiseSpeed].EnglishLabel = valueT.ToString();
                FullProfileList[QuestionId.CruiseSpeed].EnglishValue = valueT;
            }

            // Since units for max torque have changed now need to update the available selection lists with the correct values
            prof = FullProfileList[QuestionId.MaxPeakTorque];

            // Every torque choice is converted one by one so the offered list matches the new
            // unit. The order of the choices is kept, and an empty SelectionIds array gives an
            // empty list.
            List<string> convertedStrings = new List<string>();
            for (int i = 0; i < prof.SelectionIds.Length; i++)
            {
                value = Convert.ToDouble(prof.SelectionIds[i]);
                if (uomSetting == ProfileUOM.English)
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.TorqueMetric, value);
                }
                else
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TorqueMetric, value);
                }

                value = Math.Round(convertedValue.Value, 0);
                convertedStrings.Add(value.ToString());
            }

            var selectionIds = convertedStrings.ToArray<string>();

            FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = new string[selectionIds.Length];
            FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = selectionIds;
            // SelectionsText is rebuilt from the converted ids by
            // ProfileManager.GetSelectionsText, so display text and ids describe the same figures.
            FullProfileList[QuestionId.MaxPeakTorque].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.MaxPeakTorque, selectionIds);

            // Update selected values
            if (prof.EnglishLabel != string.Empty)
            {
                // If the chosen label equals one of the old ids, converting and rounding it the
                // same way yields the matching new id in the list just built.
                value = double.Parse(prof.EnglishLabel);

                if (uomSetting == ProfileUOM.English)
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.TorqueMetric, value);
                }
                else
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TorqueMetric, value);
                }

                value = Math.Round(convertedValue.Value, 0);

                int valueT = Int32.Parse(value.ToString());
                FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = valueT.ToString();
            }

            // Since units for weight have changed now need to update the available weight ranges to display and also update the selected values
            SetWeightRange(uomSetting);

            // SetWeightRange has already reset the GVW range for the new unit at this point. For
            // this question the source of the conversion is EnglishValue, while the label only
            // serves as the check that a weight was chosen.
            prof = FullProfileList[QuestionId.GVW];

            value = prof.EnglishValue;

            if (prof.EnglishLabel != string.Empty)
            {
                if (uomSetting == ProfileUOM.English)
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.WeightMetric, value);
                }
                else
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, value);
                }

                value = Math.Round(convertedValue.Value, 0);

                int valueT = Int32.Parse(value.ToString());
                FullProfileList[QuestionId.GVW].EnglishLabel = valueT.ToString();
                FullProfileList[QuestionId.GVW].EnglishValue = valueT;
            }
        }

        /// <summary>
        /// Synchronized on an instance method locks this object for the whole call, so concurrent
        /// updates to the same profile run one at a time. The lock is reentrant for the calling
        /// thread. The method itself only forwards to the base class.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateProfile(int questionId, string answerLabel, ProfileUOM uomSetting)
        {
            base.UpdateProfile(questionId, answerLabel, uomSetting);
        }

        /// <summary>
        /// Recomputes the answers and choice lists that depend on the question just answered. The
        /// checks run in a fixed order and more than one can fire in a call: a question-specific
        /// branch first, then the Integrated overrides, then the transmission flag, which is
        /// refreshed on every call whatever questionId is.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void UpdateProfileData(int questionId)
        {
            // list holds whichever selection array the current branch builds. The engine type read
            // just below comes from the engine answer's label and is passed only to
            // SetProfileDataForST; the other lookups here use the EngineType property.
            string[] list;

            // Get the engine type
            EngineType engineType = EngineProfile.GetEngineType(FullProfileList[QuestionId.Engine].EnglishLabel);

            if (questionId == (int)QuestionId.Gauge)
            {
                // Set the EPA Emissions gearing profile setting to not changeable
                FullProfileList[QuestionId.EPA_Gearing].ReadOnly = true;
                // Value and label are set together so both name EPA2013. The label is the resource
                // text stored under the enum member's name, which is also what
                // GetGearingEngineClass compares against.
                FullProfileList[QuestionId.EPA_Gearing].EnglishValue = (int)Selection.EPA2013;  // Force EPA Emssions gearing profile to EPA2013
                FullProfileList[QuestionId.EPA_Gearing].EnglishLabel = ProfileManager.ResourceManager.GetString(Selection.EPA2013.ToString());
                // SetWeightRange is given English here, so Minimum and Maximum get the English
                // bounds for the current engine type.
                SetWeightRange(ProfileUOM.English);
            }

            if (questionId == (int)QuestionId.EPA_Gearing)
            {
                // Update horse power select list
                list = GetHorsePowerList(this.EngineType, FullProfileList[QuestionId.Application].EnglishLabel, GearingProfile.GetGearingProfile().GearingClass, (EmissionType)FullProfileList[QuestionId.Emission].EnglishValue);
                // GetHorsePowerList triggers a reload in ProfileManager and returns the keys of
                // EngineHorsePowerTorqueList. The HoursePower branch below reads torque lists from
                // that dictionary as the latest such call left it. The gearing class passed in is
                // the static instance's, not necessarily this object's.
                FullProfileList[QuestionId.HoursePower].SelectionIds = list;
                FullProfileList[QuestionId.HoursePower].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.HoursePower, list);
                FullProfileList[QuestionId.HoursePower].ReadOnly = false;
            }

            if (questionId == (int)QuestionId.HoursePower && ProfileManager.CurrentPowerTrain != ProfileManager.PowerTrainSetting.Integrated)
            {
                // Update max peak torque select list
                list = GetTorqueList(this.EngineType, FullProfileList[QuestionId.HoursePower].EnglishLabel);

                // The horsepower label must be a key of ProfileManager.EngineHorsePowerTorqueList.
                // The torque list it maps to replaces the torque choices, and the question is
                // unlocked. Integrated setups skip this step, because SetProfileDataForST supplies
                // their torque list.
                FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = new string[list.Length];
                FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = list;
                FullProfileList[QuestionId.MaxPeakTorque].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.MaxPeakTorque, list);
                FullProfileList[QuestionId.MaxPeakTorque].ReadOnly = false;
            }

            // Check if fuel economy then check if power train has changed (only applicable for fuel economy)
            if (ProfileManager.CurrentPowerTrain == ProfileManager.PowerTrainSetting.Integrated)
            {
                // With an Integrated power train, the gauge and EPA answers are forced and locked
                // on every call whatever question changed, while horsepower stays editable.
                FullProfileList[QuestionId.Gauge].ReadOnly = true;
                FullProfileList[QuestionId.Gauge].EnglishValue = (int)Gauge.MaxFuelEconomy;
                FullProfileList[QuestionId.Gauge].EnglishLabel = ProfileManager.ResourceManager.GetString(Gauge.MaxFuelEconomy.ToString());

                FullProfileList[QuestionId.EPA_Gearing].ReadOnly = true;
                FullProfileList[QuestionId.EPA_Gearing].EnglishValue = (int)Selection.EPA2013;  // Force EPA Emssions gearing profile to EPA2013
                FullProfileList[QuestionId.EPA_Gearing].EnglishLabel = ProfileManager.ResourceManager.GetString(Selection.EPA2013.ToString());

                FullProfileList[QuestionId.HoursePower].ReadOnly = false;

                Dictionary<QuestionId, Profile> templist = new Dictionary<QuestionId, Profile>();

                templist = FullProfileList;

                // SetProfileDataForST edits entries of the dictionary passed in, which is the one
                // read from FullProfileList, and the result is assigned back afterwards.
                SetProfileDataForST(engineType, questionId, templist);

                FullProfileList = templist;
            }

            // Automatic transmission
            if (FullProfileList[QuestionId.Automatic_Transmission].EnglishLabel == ProfileManager.ResourceManager.GetString("Yes"))
            {
                // The label is compared with the "Yes" resource text. Any label that differs from
                // it, including an empty one, gives false. Because the flag is static, the result
                // applies to every instance.
                IsAutomaticTransmission = true;
            }
            else
            {
                IsAutomaticTransmission = false;
            }
        }

        /// <summary>
        /// Sets the allowed GVW range for the current engine type. The bounds are fixed in English
        /// units, and for Metric each bound is converted and turned into an int. Engine types
        /// matched by none of the branches keep whatever range they had. The branches test distinct
        /// engine types, so at most one applies.
        /// </summary>
        private void SetWeightRange(ProfileUOM uomSetting)
        {
            // The 30000 lower bound shared by four of the branches is converted once up front. It
            // is computed even when the setting is English or when no branch matches.
            var minWeightInMetric = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, 30000);

            if ((this.EngineType == EngineType.Isx15) || (this.EngineType == EngineType.X15))
            {
                FullProfileList[QuestionId.GVW].Minimum = 30000;
                FullProfileList[QuestionId.GVW].Maximum = 200000;

                if (uomSetting == ProfileUOM.Metric)
                {
                    // Convert.ToInt32 on a double rounds to the nearest integer rather than
                    // truncating, with halves going to the even neighbour.
                    FullProfileList[QuestionId.GVW].Minimum = Convert.ToInt32(minWeightInMetric.Value);
                    var convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, 200000);
                    FullProfileList[QuestionId.GVW].Maximum = Convert.ToInt32(convertedValue.Value);
                }
            }

            if (this.EngineType == EngineType.Isx12)
            {
                FullProfileList[QuestionId.GVW].Minimum = 30000;
                FullProfileList[QuestionId.GVW].Maximum = 110000;

                if (uomSetting == ProfileUOM.Metric)
                {
                    FullProfileList[QuestionId.GVW].Minimum = Convert.ToInt32(minWeightInMetric.Value);
                    var convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, 110000);
                    FullProfileList[QuestionId.GVW].Maximum = Convert.ToInt32(convertedValue.Value);
                }
            }

            if (this.EngineType == EngineType.Isx12G)
            {
                FullProfileList[QuestionId.GVW].Minimum = 30000;
                FullProfileList[QuestionId.GVW].Maximum = 80000;

                if (uomSetting == ProfileUOM.Metric)
                {
                    FullProfileList[QuestionId.GVW].Minimum = Convert.ToInt32(minWeightInMetric.Value);
                    var convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, 80000);
                    FullProfileList[QuestionId.GVW].Maximum = Convert.ToInt32(convertedValue.Value);
                }
            }

            if ((this.EngineType == EngineType.Isl10_13) || (this.EngineType == EngineType.IslG))
            {
                FullProfileList[QuestionId.GVW].Minimum = 30000;
                FullProfileList[QuestionId.GVW].Maximum = 66000;

                if (uomSetting == ProfileUOM.Metric)
                {
                    FullProfileList[QuestionId.GVW].Minimum = Convert.ToInt32(minWeightInMetric.Value);
                    var convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, 66000);
                    FullProfileList[QuestionId.GVW].Maximum = Convert.ToInt32(convertedValue.Value);
                }
            }

            // This range starts lower, so the branch converts its own minimum instead of reusing
            // the shared 30000 conversion.
            if (this.EngineType == EngineType.Isb10_13)
            {
                FullProfileList[QuestionId.GVW].Minimum = 10000;
                FullProfileList[QuestionId.GVW].Maximum = 50000;

                if (uomSetting == ProfileUOM.Metric)
                {
                    var convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, 10000);
                    FullProfileList[QuestionId.GVW].Minimum = Convert.ToInt32(convertedValue.Value);

                    convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, 50000);
                    FullProfileList[QuestionId.GVW].Maximum = Convert.ToInt32(convertedValue.Value);
                }
            }
        }

        /// <summary>
        /// Unit switch for the Integrated power train. The GVW range is fixed at 40000 to 80000 in
        /// English units and is converted and rounded for Metric. The chosen weight and torque
        /// labels are converted as in ChangeDataToCurrentUOM. The torque choices are rebuilt from
        /// hard-coded English figures rather than from the current ones, so switching units back
        /// and forth never accumulates rounding drift in the choices.
        /// </summary>
        private void SetProfileDataForSTMetric(ProfileUOM uomSetting)
        {
            ValueUnitStructure convertedValue, convertedValueMax;
            string[] list;
            double value = 0;

            if (uomSetting == ProfileUOM.English)
            {
                FullProfileList[QuestionId.GVW].Minimum = 40000;
                FullProfileList[QuestionId.GVW].Maximum = 80000;
            }
            else
            {
                convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, 40000);
                convertedValueMax = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, 80000);
                
                // The bound is rounded with Math.Round before Convert.ToInt32; both use
                // round-half-to-even, so the result is the same nearest integer either way.
                value = Math.Round(convertedValue.Value, 0);
                FullProfileList[QuestionId.GVW].Minimum = Convert.ToInt32(value);

                value = Math.Round(convertedValueMax.Value, 0);
                FullProfileList[QuestionId.GVW].Maximum = Convert.ToInt32(value);
            }

            value = 0;
            // As in the other conversions, an empty label means no weight was chosen and nothing
            // is converted. Otherwise label and value are both set to the rounded result.
            if (FullProfileList[QuestionId.GVW].EnglishLabel != string.Empty)
            {
                value = double.Parse(FullProfileList[QuestionId.GVW].EnglishLabel);
                if (uomSetting == ProfileUOM.English)
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.WeightMetric, value);
                }
                else
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.WeightMetric, value);
                }

                value = Math.Round(convertedValue.Value, 0);

                int valueT = Int32.Parse(value.ToString());
                FullProfileList[QuestionId.GVW].EnglishLabel = valueT.ToString();
                FullProfileList[QuestionId.GVW].EnglishValue = valueT;
            }

            if (this.EngineType == EngineType.Isx12)
            {
                // The torque choices are the ones SetProfileDataForST offers for the horsepower
                // (none before one is chosen); in metric each one is converted.
                list = new string[0];
                // Each check compares against the English horsepower label and the checks are
                // exclusive, so at most one sets the list. "420" and "450" share the same single
                // choice.
                if (FullProfileList[QuestionId.HoursePower].EnglishLabel == "370")
                {
                    list = new string[] { "1450" };
                }

                if (FullProfileList[QuestionId.HoursePower].EnglishLabel == "400")
                {
                    list = new string[] { "1650", "1750" };
                }

                if (FullProfileList[QuestionId.HoursePower].EnglishLabel == "420" || FullProfileList[QuestionId.HoursePower].EnglishLabel == "450")
                {
                    list = new string[] { "1750" };
                }

                if (uomSetting == ProfileUOM.Metric)
                {
                    for (int i = 0; i < list.Length; i++)
                    {
                        // Convert.ToInt16 parses the English figure. For example, "1750" is
                        // converted with TorqueMetric and rounded, and the rounded text replaces
                        // the entry in place.
                        convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TorqueMetric, Convert.ToInt16(list[i]));
                        value = Math.Round(convertedValue.Value, 0);
                        list[i] = value.ToString();
                    }
                }

                // The same array is used as the ids and as the input to GetSelectionsText, so ids
                // and display text describe the same figures.
                FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = new string[list.Length];
                FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = list;
                FullProfileList[QuestionId.MaxPeakTorque].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.MaxPeakTorque, list);
            }
            else
            {
                // Only horsepower 415 sets a maximum and only 450 sets a minimum. The slot that is
                // not set stays empty, in metric as well.
                string isxMin = "", isxMax = "";
                if (FullProfileList[QuestionId.HoursePower].EnglishLabel == "415")
                {
                    isxMax = "1650";
                }

                if (FullProfileList[QuestionId.HoursePower].EnglishLabel == "450")
                {
                    isxMin = "1750";
                }

                // list always has two slots: index 0 for the minimum and index 1 for the maximum.
                // For example, label 415 gives { "", "1650" }, label 450 gives { "1750", "" }, and
                // any other label gives two empty strings.
                list = new string[2];

                if (uomSetting == ProfileUOM.English)
                {
                    list[0] = isxMin;
                    list[1] = isxMax;
                }
                else
                {
                    list[0] = isxMin;
                    list[1] = isxMax;
                    // Empty slots are skipped because Convert.ToInt16 cannot parse an empty
                    // string.
                    if (isxMin != string.Empty)
                    {
                        convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TorqueMetric, Convert.ToInt16(isxMin));
                        value = Math.Round(convertedValue.Value, 0);
                        list[0] = value.ToString();
                    }

                    if (isxMax != string.Empty)
                    {
                        convertedValueMax = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TorqueMetric, Convert.ToInt16(isxMax));
                        value = Math.Round(convertedValueMax.Value, 0);
                        list[1] = value.ToString();
                    }
                }

                FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = new string[list.Length];
                FullProfileList[QuestionId.MaxPeakTorque].SelectionIds = list;
                FullProfileList[QuestionId.MaxPeakTorque].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.MaxPeakTorque, list);
            }

            // Update selected values
            value = 0;
            // The chosen torque label is converted and rounded the same way, and both label and
            // value are set; for example, a converted 2372.6 becomes 2373 in each.
            if (FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel != string.Empty)
            {
                value = double.Parse(FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel);
                if (uomSetting == ProfileUOM.English)
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromMetricToEnglish(Unit.TorqueMetric, value);
                }
                else
                {
                    convertedValue = UnitConversionManager.Instance.ConvertFromEnglishToMetric(Unit.TorqueMetric, value);
                }

                value = Math.Round(convertedValue.Value, 0);

                int valueT = Int32.Parse(value.ToString());
                FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel = valueT.ToString();
                FullProfileList[QuestionId.MaxPeakTorque].EnglishValue = valueT;
            }
        }

        /// <summary>
        /// Fills choice lists for the Integrated power train from hard-coded figures. Only Isx12 is
        /// handled; other engine types leave the dictionary untouched. The horsepower texts are set
        /// on every call, and the torque list only when the question just answered is horsepower.
        /// The method is static and works on whatever dictionary is passed in.
        /// </summary>
        public static void SetProfileDataForST(EngineType engineType, int questionId, Dictionary<QuestionId, Profile> fullProfileList)
        {
            if (engineType == EngineType.Isx12)
            {
                string[] list = new string[4];
                list[0] = "370";
                list[1] = "400";
                list[2] = "420";
                list[3] = "450";
                fullProfileList[QuestionId.HoursePower].SelectionsText = new string[list.Length];
                fullProfileList[QuestionId.HoursePower].SelectionsText = list;
                fullProfileList[QuestionId.HoursePower].QuestionText = ProfileManager.ResourceManager.GetString("HorsePowerQuestionText");

                // Torque choices for 370, 400, 420 and 450 are one, two, one and one entries. They
                // match the English figures that SetProfileDataForSTMetric uses for Isx12, which
                // converts them for Metric.
                if (questionId == (int)QuestionId.HoursePower)
                {
                    if (fullProfileList[QuestionId.HoursePower].EnglishLabel == "370")
                    {
                        list = new string[1];
                        list[0] = "1450";
                    }

                    if (fullProfileList[QuestionId.HoursePower].EnglishLabel == "400")
                    {
                        list = new string[2];
                        list[0] = "1650";
                        list[1] = "1750";
                    }

                    if (fullProfileList[QuestionId.HoursePower].EnglishLabel == "420")
                    {
                        list = new string[1];
                        list[0] = "1750";
                    }

                    if (fullProfileList[QuestionId.HoursePower].EnglishLabel == "450")
                    {
                        list = new string[1];
                        list[0] = "1750";
                    }

                    fullProfileList[QuestionId.MaxPeakTorque].SelectionIds = new string[list.Length];
                    fullProfileList[QuestionId.MaxPeakTorque].SelectionIds = list;
                    fullProfileList[QuestionId.MaxPeakTorque].SelectionsText = ProfileManager.GetSelectionsText(QuestionId.MaxPeakTorque, list);
                }
            }
        }

        /// <summary>
        /// Writes EmissionId on the shared ProfileDatabase, so that value stays set for later
        /// database calls. After SetHorsePowerTorque runs, the keys of
        /// ProfileManager.EngineHorsePowerTorqueList are copied into a new array in the
        /// dictionary's enumeration order; an empty dictionary yields an empty array.
        /// </summary>
        public static string[] GetHorsePowerList(EngineType engineType, string appLabel, GearingCategory gearingClass, EmissionType emission)
        {
            string[] hpList;
            string key = string.Empty;

            ProfileManager.ProfileDatabase.EmissionId = (int)emission;
            key = ProfileManager.ProfileDatabase.GetEngineKey(engineType);

            ProfileManager.ProfileDatabase.SetHorsePowerTorque(engineType, key, appLabel, gearingClass, emission);

            hpList = new string[ProfileManager.EngineHorsePowerTorqueList.Keys.Count];
            ProfileManager.EngineHorsePowerTorqueList.Keys.CopyTo(hpList, 0);

            return hpList;
        }

        /// <summary>
        /// Same pattern: the database call runs first, and the keys of
        /// ProfileManager.OperationalObjectiveList are copied into a new array afterwards, so the
        /// result reflects that shared dictionary after the call.
        /// </summary>
        public static string[] GetOperationalObjective(EngineType engineType, int emissionId, Profile horsePower)
        {
            ProfileManager.ProfileDatabase.SetOperationalObjective(engineType, emissionId, horsePower);

            string[] selectionsList = new string[ProfileManager.OperationalObjectiveList.Keys.Count];
            ProfileManager.OperationalObjectiveList.Keys.CopyTo(selectionsList, 0);

            return selectionsList;
        }

        /// <summary>
        /// Looks up the torque list for a horsepower label in
        /// ProfileManager.EngineHorsePowerTorqueList, the dictionary whose keys GetHorsePowerList
        /// returns, so hp must be one of those keys. The entries are copied into a new array, so
        /// callers can change the result without altering the shared list.
        /// </summary>
        public static string[] GetTorqueList(EngineType engineType, string hp)
        {
            List<string> hpTorqueList = new List<string>();

            string key = EngineProfile.GetEngineKey(engineType);

            hpTorqueList = ProfileManager.EngineHorsePowerTorqueList[hp];

            string[] torList = new string[hpTorqueList.Count];
            hpTorqueList.CopyTo(torList, 0);
            return torList;
        }

        /// <summary>
        /// Picks the unit system from ProfileManager.DisplayEnglishUnits at call time, then passes
        /// the label and that unit to the three-argument base overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateProfile(int questionId, string answerLabel)
        {
            if (ProfileManager.DisplayEnglishUnits)
            {
                base.UpdateProfile(questionId, answerLabel, ProfileUOM.English);
            }
            else
            {
                base.UpdateProfile(questionId, answerLabel, ProfileUOM.Metric);
            }
        }

        /// <summary>
        /// Rebuilds the gearing question list after an answer. The steps run in this order: start a
        /// new Profile list, let the base class do its update, recompute m_GearingClass, run
        /// UpdateProfileData, then append nine questions in a fixed order. The gearing class is
        /// refreshed before UpdateProfileData, which reads it through the static instance when the
        /// EPA answer changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void UpdateProfileList(int questionId)
        {
            // Fill the definition list for the dependent engine/rating list
            this.Profile = new List<Profile>();

            base.UpdateProfileList(questionId);

            // Update gearing class
            m_GearingClass = UpdateGearingClass(FullProfileList[QuestionId.GVW].EnglishValue, FullProfileList[QuestionId.Application].EnglishLabel, FullProfileList[QuestionId.OffRoadTime].EnglishValue);
            UpdateProfileData(questionId);

            // Update profile list used for Gearing.
            this.Profile.Add(FullProfileList[QuestionId.Application]);
            Profile prof;
            // Each question is appended to Profile unconditionally, but CurrentProfileList gains
            // it only when the key is missing, so an existing entry there is kept as is. Only
            // TryGetValue's boolean result is used.
            if (CurrentProfileList.TryGetValue(QuestionId.Application, out prof) == false)
            {
                CurrentProfileList.Add(QuestionId.Application, FullProfileList[QuestionId.Application]);
            }

            this.Profile.Add(FullProfileList[QuestionId.Gauge]);
            if (CurrentProfileList.TryGetValue(QuestionId.Gauge, out prof) == false)
            {
                CurrentProfileList.Add(QuestionId.Gauge, FullProfileList[QuestionId.Gauge]);
            }

            this.Profile.Add(FullProfileList[QuestionId.EPA_Gearing]);
            if (CurrentProfileList.TryGetValue(QuestionId.EPA_Gearing, out prof) == false)
            {
                CurrentProfileList.Add(QuestionId.EPA_Gearing, FullProfileList[QuestionId.EPA_Gearing]);
            }

            this.Profile.Add(FullProfileList[QuestionId.GVW]);
            CurrentProfileList.Add(QuestionId.GVW, FullProfileList[QuestionId.GVW]);
            this.Profile.Add(FullProfileList[QuestionId.OffRoadTime]);
            if (CurrentProfileList.TryGetValue(QuestionId.OffRoadTime, out prof) == false)
            {
                CurrentProfileList.Add(QuestionId.OffRoadTime, FullProfileList[QuestionId.OffRoadTime]);
            }

            this.Profile.Add(FullProfileList[QuestionId.HoursePower]);
            if (CurrentProfileList.TryGetValue(QuestionId.HoursePower, out prof) == false)
            {
                CurrentProfileList.Add(QuestionId.HoursePower, FullProfileList[QuestionId.HoursePower]);
            }

            this.Profile.Add(FullProfileList[QuestionId.MaxPeakTorque]);
            if (CurrentProfileList.TryGetValue(QuestionId.MaxPeakTorque, out prof) == false)
            {
                CurrentProfileList.Add(QuestionId.MaxPeakTorque, FullProfileList[QuestionId.MaxPeakTorque]);
            }

            this.Profile.Add(FullProfileList[QuestionId.OnHighway]);
            if (CurrentProfileList.TryGetValue(QuestionId.OnHighway, out prof) == false)
            {
                CurrentProfileList.Add(QuestionId.OnHighway, FullProfileList[QuestionId.OnHighway]);
            }

            // Cruise speed is the ninth and last entry. The resulting Profile order is
            // application, gauge, EPA, GVW, off-road time, horsepower, max torque, on-highway,
            // cruise speed.
            this.Profile.Add(FullProfileList[QuestionId.CruiseSpeed]);
            if (CurrentProfileList.TryGetValue(QuestionId.CruiseSpeed, out prof) == false)
            {
                CurrentProfileList.Add(QuestionId.CruiseSpeed, FullProfileList[QuestionId.CruiseSpeed]);
            }
        }

        /// <summary>
        /// Weight above 85000 gives HVH whatever else is set. Otherwise the application label
        /// decides, compared with the enum member names. One of the four vocational applications
        /// gives VOCSTRAIGHT, any other application with offRoad of at least 1 gives VOCTRACTOR,
        /// and the rest stay LNH. Examples: 90000 gives HVH, 85000 with "Mixer" gives VOCSTRAIGHT,
        /// and 60000 with another application gives LNH at offRoad 0 but VOCTRACTOR at 5.
        /// </summary>
        public static GearingCategory UpdateGearingClass(int weight, string appLabel, int offRoad)
        {
            GearingCategory gearingClass = GearingCategory.LNH;
            if (weight > 85000)
            {
                gearingClass = GearingCategory.HVH;
            }
            else
            {
                if (appLabel == ApplicationType.Dump.ToString() || appLabel == ApplicationType.FireTruck.ToString() || appLabel == ApplicationType.Refuse.ToString() || appLabel == ApplicationType.Mixer.ToString())
                {
                    gearingClass = GearingCategory.VOCSTRAIGHT;
                }

                // The two conditions are exact opposites on the application, so at most one of the
                // two assignments runs.
                if (appLabel != ApplicationType.Dump.ToString() && appLabel != ApplicationType.FireTruck.ToString() && appLabel != ApplicationType.Refuse.ToString() && appLabel != ApplicationType.Mixer.ToString() && offRoad >= 1)
                {
                    gearingClass = GearingCategory.VOCTRACTOR;
                }
            }

            return gearingClass;
        }

        /// <summary>
        /// Maps the engine type, EPA answer and transmission flag to a GearingEngineClass. Checks
        /// run in order and return at the first match: ISB, then engine names containing a
        /// lowercase "l", then Isx12G, Isx12 and Isx15. Any other type, such as X15, gives None.
        /// Each family has an _Automatic variant chosen when IsAutomaticTransmission is set.
        /// </summary>
        public GearingEngineClass GetGearingEngineClass()
        {
            GearingEngineClass gEngineClass = GearingEngineClass.ISX;
            string epaLabel = FullProfileList[QuestionId.EPA_Gearing].EnglishLabel;
            bool is2013 = false;

            // The EPA label is compared with the EPA2013 resource text, the same text
            // UpdateProfileData writes when it forces EPA2013. Only the Isx15 branch uses the
            // result.
            if (epaLabel == ProfileManager.ResourceManager.GetString(Selection.EPA2013.ToString()))
            {
                is2013 = true;
            }

            if (this.EngineType == EngineType.Isb10_13)
            {
                gEngineClass = GearingEngineClass.ISB;

                if (IsAutomaticTransmission)
                {
                    gEngineClass = GearingEngineClass.ISB_Automatic;
                }

                return gEngineClass;
            }

            // string.Contains is ordinal and case-sensitive. Of the engine types shown here,
            // Isl10_13 and IslG contain a lowercase "l", while Isx12, Isx12G and Isx15 do not.
            // IslG is tested first inside so it gets its own class.
            if (this.EngineType.ToString().Contains("l"))
            {
                if (this.EngineType == EngineType.IslG)
                {
                    gEngineClass = GearingEngineClass.ISLG;
                    if (IsAutomaticTransmission)
                    {
                        gEngineClass = GearingEngineClass.ISLG_Automatic;
                    }
                }
                else
                {
                    gEngineClass = GearingEngineClass.ISL;
                    if (IsAutomaticTransmission)
                    {
                        gEngineClass = GearingEngineClass.ISL_Automatic;
                    }
                }

                return gEngineClass;
            }

            if (this.EngineType == EngineType.Isx12G)
            {
                gEngineClass = GearingEngineClass.ISX12G;

                if (IsAutomaticTransmission)
                {
                    gEngineClass = GearingEngineClass.ISX12G_Automatic;
                }

                return gEngineClass;
            }

            if (this.EngineType == EngineType.Isx12)
            {
                gEngineClass = GearingEngineClass.ISX12;

                if (IsAutomaticTransmission)
                {
                    gEngineClass = GearingEngineClass.ISX12_Automatic;
                }

                return gEngineClass;
            }

            if (this.EngineType == EngineType.Isx15)
            {
                var hpProf = FullProfileList[QuestionId.HoursePower];
                string hpString = hpProf.EnglishLabel;

                // A horsepower label containing "ST2" is trimmed before parsing; for example,
                // "450ST2" becomes "450". The trim always drops the last three characters.
                if (hpString.Contains("ST2"))
                {
                    hpString = hpString.Substring(0, hpString.Length - 3);
                }

                // Both labels must be plain whole numbers within the short range for
                // Convert.ToInt16.
                int hpList = Convert.ToInt16(hpString);
                int torqueList = Convert.ToInt16(FullProfileList[QuestionId.MaxPeakTorque].EnglishLabel);
                var panelRating = ProfileManager.ProfileDatabase.GetEngineRPM(this.EngineType.ToString(), hpList, torqueList);

                // The value GetEngineRPM returns for this horsepower and torque pair splits the
                // classes. Up to and including 1800 gives the F1 classes, split by the EPA 2013
                // label; above 1800 gives ISX15_F2_F3 regardless of EPA. For example, 1800 gives
                // F1 and 1801 gives F2_F3.
                if (panelRating <= 1800)
                {
                    if (is2013)
                    {
                        gEngineClass = GearingEngineClass.ISX15_2013_F1;
                        if (IsAutomaticTransmission)
                        {
                            gEngineClass = GearingEngineClass.ISX15_2013_F1_Automatic;
                        }
                    }
                    else
                    {
                        gEngineClass = GearingEngineClass.ISX15_2010_F1;
                        if (IsAutomaticTransmission)
                        {
                            gEngineClass = GearingEngineClass.ISX15_2010_F1_Automatic;
                        }
                    }
                }
                else
                {
                    gEngineClass = GearingEngineClass.ISX15_F2_F3;
                    if (IsAutomaticTransmission)
                    {
                        gEngineClass = GearingEngineClass.ISX15_F2_F3_Automatic;
                    }
                }

                return gEngineClass;
            }

            return GearingEngineClass.None;
        }

        /// <summary>
        /// Static variant that works on any answer dictionary and uses engine answer values rather
        /// than the EngineType property. Without an Application entry it returns LNH at once. A
        /// missing GVW entry never gives HVH. Anything that passes all the vocational checks below
        /// without a match stays LNH.
        /// </summary>
        public static GearingCategory GetGearingClass(Dictionary<QuestionId, Profile> profileDiction)
        {
            GearingCategory gearingClass = GearingCategory.LNH;

            if (!profileDiction.ContainsKey(QuestionId.Application))
            {
                return gearingClass;
            }

            // HVH needs GVW strictly above 80000 for engine value 11 and above 85000 for any
            // other. For example, engine 11 with GVW 82000 gives HVH, while engine 41 with the
            // same weight falls through to the vocational checks.
            if ((profileDiction[QuestionId.Engine].EnglishValue == 11 && profileDiction.ContainsKey(QuestionId.GVW) && profileDiction[QuestionId.GVW].EnglishValue > 80000) ||
                (profileDiction[QuestionId.Engine].EnglishValue != 11 && profileDiction.ContainsKey(QuestionId.GVW) && profileDiction[QuestionId.GVW].EnglishValue > 85000))
            {
                gearingClass = GearingCategory.HVH;
            }
            else
            {
                bool isHpDl = true;
                // Only engine values 41, 51 and 53 clear the flag. The application and road class D
                // checks below apply only to those engines; the road class B and C check to engine 11.
                int eType = profileDiction[QuestionId.Engine].EnglishValue;
                if (eType == 41 || eType == 51 || eType == 53)
                {
                    isHpDl = false;
                }

                // The ContainsKey test is always true here because of the early return above. The
                // label must match one of four exact English names, such as "Mixer".
                if (!isHpDl && profileDiction.ContainsKey(QuestionId.Application))
                {
                    if (profileDiction[QuestionId.Application].EnglishLabel == "Dump" || profileDiction[QuestionId.Application].EnglishLabel == "Refuse" || profileDiction[QuestionId.Application].EnglishLabel == "Mixer" || profileDiction[QuestionId.Application].EnglishLabel == "FireTruck")
                    {
                        return GearingCategory.VOCSTRAIGHT;
                    }
                }

                // For engines 41, 51 and 53, a road class D value above 10 is enough: 11 gives
                // VOCSTRAIGHT and 10 does not.
                if (!isHpDl && profileDiction.ContainsKey(QuestionId.RoadClass_D) && profileDiction[QuestionId.RoadClass_D].EnglishValue > 10)
                {
                    return GearingCategory.VOCSTRAIGHT;
                }

                // Applies only to engine 11 under 55000 GVW. Road classes B and C summed above 20,
                // for example 15 + 6 = 21, give VOCSTRAIGHT, while 10 + 10 = 20 does not. Unlike
                // the returns above, this one assigns and falls through to the final return.
                if (profileDiction.ContainsKey(QuestionId.RoadClass_B) && (profileDiction[QuestionId.RoadClass_B].EnglishValue + profileDiction[QuestionId.RoadClass_C].EnglishValue) > 20 && (profileDiction[QuestionId.Engine].EnglishValue == 11) && profileDiction[QuestionId.GVW].EnglishValue < 55000)
                {
                    gearingClass = GearingCategory.VOCSTRAIGHT;
                }
            }

            return gearingClass;
        }
        #endregion Public Methods

        /// <summary>
        /// Runs the base cleanup and this class's Dispose(bool) path, then SuppressFinalize tells
        /// the runtime not to run a finalizer for this instance.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose(true);
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
