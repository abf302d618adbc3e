using System;
using System.Globalization;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Recommendation Assessment Structure
    /// </summary>
    public struct RecommendationAssessmentStructure
    {
        private EngineType m_EngineType;
        private GearingCategory m_GearingClass;
        private string m_RecommendationList;
        private Int16 m_HardMaximum;
        private Int16 m_SoftMaximum;
        private Int16 m_HardMinimum;
        private Int16 m_SoftMinimum;
        private Int16 m_StandardRPM;
        private string m_speedExpression;
        private string m_gaugeExpression;
        private string m_weightExpression;
        private string m_onHighWayExpression;
        private string m_MaxTorquePeakExpression;
        private string m_horsePowerExpression;
        private string m_topGearExpression;
        private int m_dbId;
        private GearingEngineClass m_GearingEngineClass;

        /// <summary>
        /// Gets or sets the Engine Type
        /// </summary>
        public EngineType EngineType
        {
            get { return m_EngineType; }
            set { m_EngineType = value; }
        }

        /// <summary>
        /// Gets the Gearing Category
        /// </summary>
        public GearingCategory GearingClass
        {
            get { return m_GearingClass; }
        }

        /// <summary>
        /// Gets the Gearing Engine class
        /// </summary>
        public GearingEngineClass GearingEngineClass
        {
            get { return m_GearingEngineClass; }
        }

        /// <summary>
        /// Gets or Sets the recommendation list
        /// </summary>
        public string RecommendationList
        {
            get { return m_RecommendationList; }
            set { m_RecommendationList = value; }
        }

        /// <summary>
        /// Gets or sets the Hard Minimum
        /// </summary>
        public Int16 HardMinimum
        {
            get { return m_HardMinimum; }
            set { m_HardMinimum = value; }
        }

        /// <summary>
        /// Gets or sets the Soft Minimum
        /// </summary>
        public Int16 SoftMinimum
        {
            get { return m_SoftMinimum; }
            set { m_SoftMinimum = value; }
        }

        /// <summary>
        /// Gets or sets the Standard RPM
        /// </summary>
        public Int16 StandardRpm
        {
            get { return m_StandardRPM; }
            set { m_StandardRPM = value; }
        }

        /// <summary>
        /// Gets or sets the SoftMaximum
        /// </summary>
        public Int16 SoftMaximum
        {
            get { return m_SoftMaximum; }
            set { m_SoftMaximum = value; }
        }

        /// <summary>
        /// Gets or sets the HardMaximum
        /// </summary>
        public Int16 HardMaximum
        {
            get { return m_HardMaximum; }
            set { m_HardMaximum = value; }
        }

        /// <summary>
        /// Gets the Speed expression
        /// </summary>
        public string SpeedExpression
        {
            get { return m_speedExpression; }
        }

        /// <summary>
        /// Gets the guage expression
        /// </summary>
        public string GaugeExpression
        {
            get { return m_gaugeExpression; }
        }

        /// <summary>
        /// Gets the weight expression
        /// </summary>
        public string WeightExpression
        {
            get { return m_weightExpression; }
        }

        /// <summary>
        /// Gets the OnHighWay expression
        /// </summary>
        public string OnHighWayExpression
        {
            get { return m_onHighWayExpression; }
        }

        /// <summary>
        /// Gets the MaxTorque expression
        /// </summary>
        public string MaxTorqueExpression
        {
            get { return this.m_MaxTorquePeakExpression; }
        }

        /// <summary>
        /// Gets the HP expression
        /// </summary>
        public string HPExpression
        {
            get { return this.m_horsePowerExpression; }
        }

        /// <summary>
        /// Gets the TopGear expression
        /// </summary>
        public string TopGearExpression
        {
            get { return m_topGearExpression; }
        }

        /// <summary>
        /// Gets the Id
        /// </summary>
        public int DbId
        {
            get { return m_dbId; }
        }

        /// <summary>
        /// Initializes a new instance of the RecommendationAssessmentStructure struct
        /// </summary>
        /// <param name="gearingClass">gearingClass</param>
        /// <param name="engine">engine</param>
        /// <param name="recommendationList">recommendationList</param>
        /// <param name="hardMaximum">hardMaximum</param>
        /// <param name="softMaximum">softMaximum</param>
        /// <param name="hardMinimum">hardMinimum</param>
        /// <param name="softMinimum">softMinimum</param>
        /// <param name="standardRpm">standardrpm</param>        
        public RecommendationAssessmentStructure
                                    (GearingCategory gearingClass,
                                    EngineType engine,
                                    string recommendationList,
                                    Int16 hardMinimum,
                                    Int16 softMinimum,
                                    Int16 standardRpm,
                                    Int16 softMaximum,
                                    Int16 hardMaximum)
        {
            // A dbId of -1 marks a structure built in memory rather than read from the database;
            // expression fields start empty and the engine class defaults to Other.
            m_dbId = -1;
            m_EngineType = engine;
            m_GearingClass = gearingClass;
            m_GearingEngineClass = GearingEngineClass.Other;
            m_RecommendationList = recommendationList;
            m_HardMinimum = hardMinimum;
            m_SoftMinimum = softMinimum;
            m_StandardRPM = standardRpm;
            m_HardMaximum = hardMaximum;
            m_SoftMaximum = softMaximum;
            m_topGearExpression = String.Empty;
            m_horsePowerExpression = String.Empty;
            m_MaxTorquePeakExpression = String.Empty;
            m_onHighWayExpression = String.Empty;
            m_weightExpression = String.Empty;
            m_gaugeExpression = String.Empty;
            m_speedExpression = String.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the RecommendationAssessmentStructure struct
        /// </summary>
        /// <param name="dbID">dbID</param>
        /// <param name="gearingClass">gearingClass</param>
        /// <param name="engine">engine</param>        
        /// <param name="speedExpression">speedExpression</param>
        /// <param name="gaugeExpression">gaugeExpression</param>
        /// <param name="weightExpression">weightExpression</param>
        /// <param name="onHighWayExp">onHighWayExp</param>
        /// <param name="horsePowerExp">horsePowerExp</param>
        /// <param name="maxTorquePeakExp">maxTorquePeakExp</param>
        /// <param name="topGearExp">topGearExp</param>
        /// <param name="recommendationList">recommendationList</param>
        /// <param name="hardMaximum">hardMaximum</param>
        /// <param name="softMaximum">softMaximum</param>
        /// <param name="hardMinimum">hardMinimum</param>
        /// <param name="softMinimum">softMinimum</param>
        /// <param name="standardRpm">standardrpm</param>
        public RecommendationAssessmentStructure
                                    (
                                    int dbID,
                                    GearingCategory gearingClass,
                                    GearingEngineClass engine,
                                    string speedExpression,
                                    string gaugeExpression,
                                    string weightExpression,
                                    string onHighWayExp,
                                    string horsePowerExp,
                                    string maxTorquePeakExp,
                                    string topGearExp,
                                    string recommendationList,
                                    Int16 hardMinimum,
                                    Int16 softMinimum,
                                    Int16 standardRpm,
                                    Int16 softMaximum,
                                    Int16 hardMaximum)
        {
            m_dbId = dbID;
            // Records read from the database carry a GearingEngineClass instead of an EngineType,
            // so EngineType is left at EngineUnknown here.
            m_EngineType = EngineType.EngineUnknown;
            m_GearingClass = gearingClass;
            m_GearingEngineClass = engine;
            m_RecommendationList = recommendationList;
            m_HardMinimum = hardMinimum;
            m_SoftMinimum = softMinimum;
            m_StandardRPM = standardRpm;
            m_HardMaximum = hardMaximum;
            m_SoftMaximum = softMaximum;
            m_topGearExpression = topGearExp;
            m_horsePowerExpression = horsePowerExp;
            m_MaxTorquePeakExpression = maxTorquePeakExp;
            m_onHighWayExpression = onHighWayExp;
            m_weightExpression = weightExpression;
            m_gaugeExpression = gaugeExpression;
            m_speedExpression = speedExpression;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override String ToString()
        {
            // Numbers are written with the invariant culture so the comma-separated text does not
            // change with the user's locale. A null recommendation list throws here.
            String recommandationStruct = m_EngineType.ToString() + "," + m_GearingClass.ToString()
                                          + "," + m_RecommendationList.ToString(CultureInfo.InvariantCulture) + "," + m_HardMinimum.ToString(CultureInfo.InvariantCulture)
                                          + "," + m_SoftMinimum.ToString(CultureInfo.InvariantCulture) + "," + m_StandardRPM.ToString(CultureInfo.InvariantCulture)
                                          + "," + m_HardMaximum.ToString(CultureInfo.InvariantCulture) + "," + m_SoftMaximum.ToString(CultureInfo.InvariantCulture);
            return recommandationStruct;
        }
    }

    /// <summary>
    /// AssessmentRuleStructure
    /// </summary>
    public struct AssessmentRuleStructure
    {
        private string m_Rule1;
        private string m_Rule2;
        private string m_Rule3;
        private Int32 m_dbId;

        /// <summary>
        /// Cached engine speeds parsed from Rule1; zero means not yet parsed, so a parsed value of
        /// zero is looked up again on every read.
        /// </summary>
        private Int16 RPM55;
        private Int16 RPM65;
        private Int16 RPMInt;

        /// <summary>
        /// Gets the Id
        /// </summary>
        public int DbId
        {
            get { return m_dbId; }
        }

        /// <summary>
        /// Gets the Rule3
        /// </summary>
        public string Rule3
        {
            get { return m_Rule3; }
        }

        /// <summary>
        /// Gets the Rule1
        /// </summary>
        public string Rule1
        {
            get { return m_Rule1; }
        }

        /// <summary>
        /// Gets the Rule2
        /// </summary>
        public string Rule2
        {
            get { return m_Rule2; }
        }

        /// <summary>
        /// Initializes a new instance of the AssessmentRuleStructure struct
        /// </summary>
        /// <param name="dbId">dbId</param>
        /// <param name="rule1">rule1</param>
        /// <param name="rule2">rule2</param>
        /// <param name="rule3">rule3</param>
        public AssessmentRuleStructure
            (
                int dbId,
                string rule1,
                string rule2,
                string rule3)
        {
            m_dbId = dbId;
            m_Rule1 = rule1;
            m_Rule2 = rule2;
            m_Rule3 = rule3;
            RPM55 = 0;
            RPM65 = 0;
            RPMInt = 0;
        }

        /// <summary>
        /// Initializes a new instance of the AssessmentRuleStructure struct
        /// </summary>
        /// <param name="rule1">rule1</param>
        /// <param name="rule2">rule2</param>
        /// <param name="rule3">rule3</param>
        public AssessmentRuleStructure
            (
                string rule1,
                string rule2,
                string rule3)
        {
            m_dbId = -1;
            m_Rule1 = rule1;
            m_Rule2 = rule2;
            m_Rule3 = rule3;
            RPM55 = 0;
            RPM65 = 0;
            RPMInt = 0;
        }

        /// <summary>
        /// Initializes a new instance of the AssessmentRuleStructure struct
        /// </summary>
        /// <param name="rule1">rule1</param>
        /// <param name="rule2">rule2</param>
        public AssessmentRuleStructure
            (
                string rule1,
                string rule2)
        {
            m_dbId = -1;
            m_Rule1 = rule1;
            m_Rule2 = rule2;
            m_Rule3 = "";
            RPM55 = 0;
            RPM65 = 0;
            RPMInt = 0;
        }

        private Int16 GetRPM(string speed)
        {
            Int16 rpm = 0;

            Int16 initRPM = 0;

            if (speed == "@55")
            {
                initRPM = this.RPM55;
            }

            if (speed == "@65")
            {
                initRPM = this.RPM65;
            }

            if (speed == "@int")
            {
                initRPM = this.RPMInt;
            }

            if (!string.IsNullOrEmpty(m_Rule1))
            {
                // Skips parsing once the cache is filled; callers only reach this with a zero
                // cache, so the returned 0 is never stored over a cached value.
                if (initRPM == 0)
                {
                    string[] ruleExpression = m_Rule1.Split(new char[] { ',' });
                    foreach (string item in ruleExpression)
                    {
                        // Substring matching means a tag such as "@55" also matches an item like
                        // "1500@550"; the first match wins.
                        if (item.IndexOf(speed, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // Parses as Int32 and then casts, so values above 32767 wrap instead
                            // of throwing. Text before '@' that is not an integer, including
                            // surrounding spaces, throws FormatException.
                            rpm = (Int16)Int32.Parse(item.Split('@')[0], CultureInfo.InvariantCulture);
                            break;
                        }
                    }
                }
            }
            return rpm;
        }

        /// <summary>
        /// Gets the gets RPm at 55
        /// </summary>
        public Int16 GetRpmAt55
        {
            get
            {
                // Because this is a struct, the cache is stored only in the instance the getter
                // runs on; reading through a copy or a readonly field parses Rule1 again.
                if (RPM55 == 0)
                {
                    this.RPM55 = GetRPM("@55");
                }
                return this.RPM55;
            }
        }

        /// <summary>
        /// Gets the GetRPm at65
        /// </summary>
        public Int16 GetRpmAt65
        {
            get
            {
                if (RPM65 == 0)
                {
                    this.RPM65 = GetRPM("@65");
                }
                return this.RPM65;
            }
        }

        /// <summary>
        /// Gets the GetRPm atIntended
        /// </summary>
        public Int16 GetRpmAtIntended
        {
            get
            {
                if (RPMInt == 0)
                {
                    this.RPMInt = GetRPM("@int");
                }
                return this.RPMInt;
            }
        }

        /// <summary>
        /// Returns a string that represents the current AssessmentRuleStructure
        /// </summary>
        /// <returns>
        /// A string that represents the current AssessmentRuleStructure
        /// </returns>
        public override String ToString()
        {
            // Null rules are joined as empty text, so the result always has two commas.
            String assessmentString = m_Rule1 + "," + m_Rule2 + "," + m_Rule3;

            return assessmentString;
        }
    }
}
