using System.Globalization;   // For CultureInfo


namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Every property is a plain get and set with no validation, so any range checks on weight,
    /// speed or ratios must happen where the values are computed.
    /// </summary>
    public class CalculationAnswerStructure : System.ICloneable
    {
        #region Private Data Members
        private string m_RecommendationList;
        private double m_Weight;
        private double m_Speed;
        private double m_TopGearRatio;
        private double m_GearDownRatio;
        private double m_LowGearRatio;
        private double m_TireSize;
        private double m_AxleRatio;
        /// <summary>
        /// The engine speeds and Startability are whole numbers; any rounding happens in the code
        /// that sets them.
        /// </summary>
        private int m_FiftyFiveRPM;
        private int m_SixtyFiveRPM;
        private int m_IntendedRpm;
        private int m_Startability;
        private AssessmentStructure m_Assessment;
        /// <summary>
        /// The descriptive strings start empty rather than null so they can be shown or
        /// concatenated before a selection is made. RecommendationList and CheckPoint get no
        /// default and stay null until set.
        /// </summary>
        private string m_TransmissionModelType = string.Empty;
        private string m_TransmissionManufacturer = string.Empty;
        private string m_NumberOfGear = string.Empty;
        private string m_TireModelType = string.Empty;
        private string m_WheelSize = string.Empty;
        private string m_TireId = string.Empty;
        private string m_TireManufacturer = string.Empty;
        private string m_AxleModelType = string.Empty;
        private string m_AxleManufacturer = string.Empty;
        private string m_AxleRating = string.Empty;
        private EquipmentModelStruct m_EquipmentSelection;
        private bool m_NeedCheckSmartMessage;
        private string m_CheckPoint;
        private GearingCalculator.GearingCalculatorPerformanceData m_GearingPerformanceData;
        /// <summary>
        /// Invariant culture keeps ToString output the same on every machine, for example 3.7
        /// rather than 3,7 under a comma-decimal locale. Changing it would change the text for
        /// identical answers.
        /// </summary>
        private CultureInfo m_Format = CultureInfo.InvariantCulture;
        #endregion

        #region Public Accessor Methods
        /// <summary>
        /// Gets or sets RecommendationList.
        /// </summary>
        public string RecommendationList
        {
            get { return m_RecommendationList; }
            set { m_RecommendationList = value; }
        }

        /// <summary>
        /// Gets or sets Weight.
        /// </summary>
        public double Weight
        {
            get { return m_Weight; }
            set { m_Weight = value; }
        }
        /// <summary>
        /// Gets or sets Speed.
        /// </summary>
        public double Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        /// <summary>
        /// Gets or sets the TopGearRatio.
        /// </summary>
        public double TopGearRatio
        {
            get { return m_TopGearRatio; }
            set { m_TopGearRatio = value; }
        }
        /// <summary>
        /// Gets or sets the GearDownRatio.
        /// </summary>
        public double GearDownRatio
        {
            get { return m_GearDownRatio; }
            set { m_GearDownRatio = value; }
        }
        /// <summary>
        /// Gets or sets the LowGearRatio.
        /// </summary>

        public double LowGearRatio
        {
            get { return m_LowGearRatio; }
            set { m_LowGearRatio = value; }
        }

        /// <summary>
        /// Gets or sets the TireSize.
        /// </summary>
        public double TireSize
        {
            get { return m_TireSize; }
            set { m_TireSize = value; }
        }
        /// <summary>
        /// Gets or sets the AxleRatio.
        /// </summary>
        public double AxleRatio
        {
            get { return m_AxleRatio; }
            set { m_AxleRatio = value; }
        }

        /// <summary>
        /// Gets or sets the FiftyFiveRpm.
        /// </summary>
        public int FiftyFiveRpm
        {
            get { return m_FiftyFiveRPM; }
            set { m_FiftyFiveRPM = value; }
        }

        /// <summary>
        /// Gets or sets the SixtyFiveRpm.
        /// </summary>
        public int SixtyFiveRpm
        {
            get { return m_SixtyFiveRPM; }
            set { m_SixtyFiveRPM = value; }
        }
        /// <summary>
        /// Gets or sets the IntendedRpm.
        /// </summary>
        public int IntendedRpm
        {
            get { return m_IntendedRpm; }
            set { m_IntendedRpm = value; }
        }

        /// <summary>
        /// Gets or sets the Startability.
        /// </summary>
        public int Startability
        {
            get { return m_Startability; }
            set { m_Startability = value; }
        }

        /// <summary>
        /// Gets or sets the AssessmentData (A1-J, B1-J AND C1-J).
        /// </summary>
        public AssessmentStructure AssessmentData
        {
            get { return m_Assessment; }
            set { m_Assessment = value; }
        }
        /// <summary>
        /// Gets or sets the TransmissionModelType.
        /// </summary>
        public string TransmissionModelType
        {
            get { return m_TransmissionModelType; }
            set { m_TransmissionModelType = value; }
        }
        /// <summary>
        /// Gets or sets the TransmissionManufacturer.
        /// </summary>
        public string TransmissionManufacturer
        {
            get { return m_TransmissionManufacturer; }
            set { m_TransmissionManufacturer = value; }
        }
        /// <summary>
        /// Gets or sets the NumberOfGear.
        /// </summary>
        public string NumberOfGear
        {
            get { return m_NumberOfGear; }
            set { m_NumberOfGear = value; }
        }
        /// <summary>
        /// Gets or sets the TireModelType.
        /// </summary>
        public string TireModelType
        {
            get { return m_TireModelType; }
            set { m_TireModelType = value; }
        }
        /// <summary>
        /// Gets or sets the WheelSize.
        /// </summary>
        public string WheelSize
        {
            get { return m_WheelSize; }
            set { m_WheelSize = value; }
        }
        /// <summary>
        /// Gets or sets the TireId.
        /// </summary>
        public string TireId
        {
            get { return m_TireId; }
            set { m_TireId = value; }
        }

        /// <summary>
        /// Gets or sets the TireManufacturer.
        /// </summary>
        public string TireManufacturer
        {
            get { return m_TireManufacturer; }
            set { m_TireManufacturer = value; }
        }
        /// <summary>
        /// Gets or sets the AxleModelType.
        /// </summary>
        public string AxleModelType
        {
            get { return m_AxleModelType; }
            set { m_AxleModelType = value; }
        }
        /// <summary>
        /// Gets or sets the AxleManufacturer.
        /// </summary>
        public string AxleManufacturer
        {
            get { return m_AxleManufacturer; }
            set { m_AxleManufacturer = value; }
        }
        ///<summary>
        /// Gets or sets the AxleRating.
        /// </summary>
        public string AxleRating
        {
            get { return m_AxleRating; }
            set { m_AxleRating = value; }
        }

        ///<summary>
        /// Gets or sets the EquipmentSelection {EquipmentModelStruct}.
        /// </summary>
        public EquipmentModelStruct EquipmentSelection
        {
            get { return m_EquipmentSelection; }
            set { m_EquipmentSelection = value;}
        }

        ///<summary>
        /// Gets or sets whether a check for a smart message is needed.
        /// </summary>
        public bool NeedCheckForSmartMessage
        {
            get { return m_NeedCheckSmartMessage; }
            set { m_NeedCheckSmartMessage = value; }
        }

        public string CheckPoint
        {
            get { return m_CheckPoint; }
            set { m_CheckPoint = value; }
        }

        /// <summary>
        /// The property name is spelled "Perfromance"; it is public, so renaming it changes every
        /// caller that uses it.
        /// </summary>
        public GearingCalculator.GearingCalculatorPerformanceData GearingPerfromanceData
        {
            get { return m_GearingPerformanceData; }
            set { m_GearingPerformanceData = value;}
        }
        #endregion Public Accessor Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculationAnswerStructure" /> class.
        /// Constructor CalculationAnswerStructure
        ///
        /// </summary>
        public CalculationAnswerStructure()
        {
            // These members are created here so that a new answer never starts with null
            // assessment, equipment or performance data. Callers can read them before any
            // calculation has filled them in.
            m_Assessment = new AssessmentStructure();
            m_EquipmentSelection = new EquipmentModelStruct();
            m_GearingPerformanceData = new GearingCalculator.GearingCalculatorPerformanceData();
        }

        #region Public Methods
        /// <summary>
        /// Method Clone
        ///   Clone this instance.
        ///
        /// </summary>
        /// <returns> return a shallow copy of this instance. </returns>
        public object Clone()
        {
            // MemberwiseClone copies field values only, so the copy shares the same
            // AssessmentData, EquipmentSelection and GearingPerfromanceData instances (if they are
            // classes) and changes through one object show in the other. Strings are immutable, so
            // sharing them is harmless. If those types are structs they are copied by value
            // instead.
            return MemberwiseClone();

        }   // End Clone

        #region ToString
        /// <summary>
        ///   A string that represents the current object.
        /// </summary>

        public override string ToString()
        {
           // Values are joined with no separator, so different answers can produce the same text;
           // for example an AxleRatio of 3.7 followed by a FiftyFiveRpm of 1450 reads "3.71450",
           // the same as an AxleRatio of 3.71 followed by 450. Treat the result as a fingerprint
           // for comparing answers, not as something to parse back. Only the numeric members are
           // included, so two answers that differ only in chosen equipment, assessment or strings
           // give the same text.
           return (AxleRatio.ToString(m_Format) + FiftyFiveRpm.ToString(m_Format)
                  + GearDownRatio.ToString(m_Format) + LowGearRatio.ToString(m_Format)
                  + IntendedRpm.ToString(m_Format) + SixtyFiveRpm.ToString(m_Format)
                  + Speed.ToString(m_Format) + Startability.ToString(m_Format)
                  + TireSize.ToString(m_Format) + TopGearRatio.ToString(m_Format)
                  + Weight.ToString(m_Format));
        }
        #endregion ToString

        #endregion Public Methods

    }  //End of CalculationAnswerStructure
}
