using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Calculation Data Definition.
    /// </summary>
    public class BrazilCalculationDataDef
    {
        #region Constructor
        /// <summary>
        /// Empty holder with only a default constructor; it keeps no state.
        /// </summary>
        public BrazilCalculationDataDef() { }
        #endregion
    }

    #region Structures
    /// <summary>
    /// Stores the grade data, containing grade for target speed, grade for max speed and road terrain data.
    /// </summary>
    public class BrazilGradeDataStruct
    {
        #region Variables
        /// <summary>
        /// Grade for the target speed.
        /// </summary>
        private double m_GradeForTargetSpeed;

        /// <summary>
        /// Grade for the max speed.
        /// </summary>
        private double m_GradeForMaxSpeed;

        /// <summary>
        /// Grade for the first gear.
        /// </summary>
        private double m_GradeForFirstGear;

        /// <summary>
        /// Road terrain data.
        /// </summary>
        private BrazilRoadTerrainData m_RoadTerrainData;
        #endregion

        #region Accessor
        /// <summary>
        /// Get and set Grade for the target speed.
        /// </summary>
        public double GradeForTargetSpeed
        {
            // Plain field-backed value with no range check; any double, negative included, is
            // stored as given.
            get { return m_GradeForTargetSpeed; }
            set { m_GradeForTargetSpeed = value; }
        }

        /// <summary>
        /// Get and set Grade for the max speed.
        /// </summary>
        public double GradeForMaxSpeed
        {
            get { return m_GradeForMaxSpeed; }
            set { m_GradeForMaxSpeed = value; }
        }

        /// <summary>
        /// Get and set Grade for the first gear.
        /// </summary>
        public double GradeForFirstGear
        {
            // The three-argument constructor never sets this, so it stays 0 unless it is assigned
            // afterwards.
            get { return m_GradeForFirstGear; }
            set { m_GradeForFirstGear = value; }
        }

        /// <summary>
        /// Get and set road terrain data.
        /// </summary>
        public BrazilRoadTerrainData RoadTerrainData
        {
            // BrazilRoadTerrainData is a struct, so this getter returns a copy; changing a field
            // on the returned value does not change what this object holds.
            get { return m_RoadTerrainData; }
            set { m_RoadTerrainData = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="roadData">Road terrain data reference.</param>
        /// <param name="targetGrade">Grade for target speed.</param>
        /// <param name="maxGrade">Grade for max speed.</param>
        public BrazilGradeDataStruct(BrazilRoadTerrainData roadData, double targetGrade, double maxGrade) 
        { 
            // Only target and max grades are set here; GradeForFirstGear keeps its default of 0.
            this.RoadTerrainData = roadData;
            GradeForTargetSpeed = targetGrade;
            GradeForMaxSpeed = maxGrade;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BrazilGradeDataStruct() { }
        #endregion
    }

    /// <summary>
    /// Stores road input parameter list.
    /// </summary>
    public struct BrazilRoadTerrainData
    {
        #region Variables
        //Velocity to calculate the track slope.
        public int VelocityForRoadTerrain;          

        //Track Slope permitted
        public double[] GradeForRoadTerrainList;    

        //Track Slope for specified Speed.
        public double GradeForRoadTerrain;          
        
        //Grade Tolerance
        public double GradeToleranceForRoadTerrain; 

        //Grade for Highway.
        public double GradeForHighway;
        
        //Grade for City.
        public double GradeForCity;                 
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="gradeForRoadList">Grade list.</param>
        /// <param name="gradeForRoad">Grade for specified speed.</param>
        /// <param name="speed">Speed.</param>
        /// <param name="gradeTolerance">Grade tolerance.</param>
        /// <param name="gradeForHighway">Highway grade.</param>
        /// <param name="gradeForCity">City grade.</param>
        public BrazilRoadTerrainData(double[] gradeForRoadList, double gradeForRoad, int speed, double gradeTolerance, 
                                     double gradeForHighway, double gradeForCity)
        {
            // Every field is assigned because a struct constructor must initialise all fields
            // before it returns.
            GradeForRoadTerrain = gradeForRoad;
            VelocityForRoadTerrain = speed;
            // The array reference is stored as given, so later changes by the caller to that array
            // show through here.
            GradeForRoadTerrainList = gradeForRoadList;
            GradeToleranceForRoadTerrain = gradeTolerance;
            GradeForHighway = gradeForHighway;
            GradeForCity = gradeForCity;
        }
        #endregion
    }

    /// <summary>
    /// Holds the values of various output values that are calculated
    /// during the analysis.
    /// </summary>
    public struct BrazilCalculationData
    {
        #region loaded variables
        /// <summary>
        /// Stores velocity.
        /// </summary>
        public double Velocity;
       
        /// <summary>
        /// Stores tolerance.
        /// </summary>
        public double Tolerance;
        
        /// <summary>
        /// Stores RPM.
        /// </summary>
        public double RPM;
       
        /// <summary>
        /// Stores torque.
        /// </summary>
        public double Torque;

        /// <summary>
        /// Stores required grade percentage.
        /// </summary>
        public double RequiredGrade;

        //Stores calculated Grade in percentage.
        public double CalculatedGrade;

        /// <summary>
        /// Required percentage for result without tolerance.
        /// </summary>
        public string ResultWithoutTolerance;

        /// <summary>
        /// Required percentage for result with tolerance.
        /// </summary>
        public string ResultWithTolerance;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="vel">Velocity.</param>
        /// <param name="tol">Tolerance.</param>
        /// <param name="rpm">RPM.</param>
        /// <param name="torque">Torque.</param>
        /// <param name="grade">Required grade percentage.</param>
        /// <param name="resWTol">Result with tolerance.</param>
        /// <param name="resNoTol">Result without tolerance.</param>
        /// <param name="calculatedGrade">Calculated Grade.</param>
        public BrazilCalculationData(double vel, double tol, double rpm, double torque, double grade,
                               string resWTol, string resNoTol, double calculatedGrade)
        {
            // All eight fields are assigned because a struct constructor must initialise every
            // field.
            Velocity = vel;
            Tolerance = tol;
            RPM = rpm;
            Torque = torque;

            RequiredGrade = grade;
            // The with-tolerance result comes before the without-tolerance one in the parameter
            // list, the reverse of the field order; swapping these two arguments still compiles.
            ResultWithTolerance = resWTol;
            ResultWithoutTolerance = resNoTol;
            CalculatedGrade = calculatedGrade;
        }
    }

    /// <summary>
    /// Structure to hold the analysis results.
    /// </summary>
    public struct BrazilCheckResultData
    {
        /// <summary>
        /// A default instance of this struct has Result false, zero numbers and the default check
        /// point.
        /// </summary>
        public bool Result;    //Result of the testing.
        public double Calculated;   //Calculated data.
        public double Required1;    //Required data 1.
        public double Required2;    //Required data 2.
        public BrazilCheckPoint CheckPoint; //Check point.
        public double NumberGear;   //Gear number.

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="result">Result of the testing.</param>
        /// <param name="required1">Required data 1.</param>
        /// <param name="required2">Required data 2.</param>
        /// <param name="calculated">Calculated data.</param>
        /// <param name="checkPnt">Check point.</param>
        /// <param name="numGear">Gear number.</param>
        public BrazilCheckResultData(bool result, double required1, double required2, double calculated, BrazilCheckPoint checkPnt, double speed, int numGear)
        {
            // The speed argument is accepted but not stored in any field.
            Result = result;
            Required1 = required1;
            Required2 = required2;
            Calculated = calculated;
            CheckPoint = checkPnt;
            // The int gear number is widened to the double field, so whole gear numbers are stored
            // without loss.
            NumberGear = numGear;
        }
    }

    /// <summary>
    /// This structure is used to hold the Results for all the 
    /// tests done.
    /// </summary>
    public struct BrazilCheckResultList
    {
        /// <summary>
        /// Stores result for RPM.
        /// </summary>
        public BrazilCheckResultData mRPM;

        /// <summary>
        /// Stores result for RPM vs Nominal RPM
        /// </summary>
        public BrazilCheckResultData mRPMNominal;

        /// <summary>
        /// Stores result for start.
        /// </summary>
        public BrazilCheckResultData mStart; 

        /// <summary>
        /// Stores result for grade cruise.
        /// </summary>
        public BrazilCheckResultData mGradeCruise;

        /// <summary>
        /// Stores result for top gear.
        /// </summary>
        public BrazilCheckResultData mGradeTopGear;

        /// <summary>
        /// Stores result for gear down.
        /// </summary>
        public BrazilCheckResultData mGradeGearDown;

        /// <summary>
        /// Stores result for first gear.
        /// </summary>
        public BrazilCheckResultData mGradeFirstGear; 

        /// <summary>
        /// Stores result for road terrain.
        /// </summary>
        public BrazilCheckResultData mGradeRoadTerrain;

        /// <summary>
        /// Stores result for performance 1.
        /// </summary>
        public BrazilCheckResultData mGradeAtPerformance_1; 

        /// <summary>
        /// Stores result for performance 2.
        /// </summary>
        public BrazilCheckResultData mGradeAtPerformance_2;

        /// <summary>
        /// Stores result for performance 3.
        /// </summary>
        public BrazilCheckResultData mGradeAtPerformance_3; 

        /// <summary>
        /// Stores result for performance 4.
        /// </summary>
        public BrazilCheckResultData mGradeAtPerformance_4;

        /// <summary>
        /// Argument Constructor.
        /// </summary>
        /// <param name="rpm">Results for RPM.</param>
        /// <param name="rpmNominal">Results for RPM vs Nominal RPM.</param>
        /// <param name="start">Results for Start.</param>
        /// <param name="gradeCruise">Results for grade cruise.</param>
        /// <param name="gradeTop">Results for top gear.</param>
        /// <param name="gradeGearDown">Results for gear down.</param>
        /// <param name="gradeFirst">Results for first gear.</param>
        /// <param name="gradeRoad">Results for road terrain.</param>
        /// <param name="perf1">Results for performance 1.</param>
        /// <param name="perf2">Results for performance 2.</param>
        /// <param name="perf3">Results for performance 3.</param>
        /// <param name="perf4">Results for performance 4.</param>
        public BrazilCheckResultList(BrazilCheckResultData rpm,
                                     BrazilCheckResultData rpmNominal,
                                     BrazilCheckResultData start,
                                     BrazilCheckResultData gradeCruise,
                                     BrazilCheckResultData gradeTop,
                                     BrazilCheckResultData gradeGearDown,
                                     BrazilCheckResultData gradeFirst,
                                     BrazilCheckResultData gradeRoad,
                                     BrazilCheckResultData perf1,
                                     BrazilCheckResultData perf2,
                                     BrazilCheckResultData perf3,
                                     BrazilCheckResultData perf4
                                     )
        {
            // Each argument is a struct and is copied here, so later changes to the caller's
            // values do not reach this list.
            mRPM = rpm;
            mRPMNominal = rpmNominal;
            mStart = start;
            mGradeCruise = gradeCruise;
            mGradeTopGear = gradeTop;
            mGradeGearDown = gradeGearDown;
            mGradeFirstGear = gradeFirst;
            mGradeRoadTerrain = gradeRoad;
            // The four performance slots are filled from perf1, perf2, perf3 and perf4 in
            // that order.
            mGradeAtPerformance_1 = perf1;
            mGradeAtPerformance_2 = perf2;
            mGradeAtPerformance_3 = perf3;
            mGradeAtPerformance_4 = perf4;
        }
    }

    /// <summary>
    /// Engine rating record for one engine choice, holding the rating text, emission label,
    /// operating point and the rpm-to-value rating map.
    /// </summary>
    public struct BrazilEngineRatingData
    {
        /// <summary>
        /// Variable that holds the Engine HP Rating given in the database.
        /// </summary>
        public string Engine;

        /// <summary>
        /// Emission label passed through from the constructor; this code does not interpret it.
        /// </summary>
        public string Emission;

        //Variable that holds the Engine rpm rating.
        public double EngineRPM;

        //Varibale that holds the vehicle speed.
        public double VehicleSpeed;

        //Variable that holds the horse power.
        public double HorsePower;

        //Variable that holds the torque.
        public double Torque;

        //First Gear trap grade number.
        public double GradeForFirstGear;

        //Variable that holds the horse power for other engine type.
        public double EnginePower;


        /// <summary>
        /// Variable that section engine is green type or not.
        /// </summary>
        public bool IsGreen;

        /// <summary>
        /// Varaible that holds the route power.
        /// </summary>
        [XmlIgnore]
        public Dictionary<double, double> Ratings;

        /// <summary>
        /// Model name stored as given; it may be null if the caller passes null.
        /// </summary>
        public string ModelName;

        /// <summary>
        /// Argument constructor.
        /// </summary>
        /// <param name="eng">HP Rating.</param>
        /// <param name="ratings">Rating.</param>
        /// <param name="engPower">Engine power.</param>
        /// <param name="engRpm">Engine prm.</param>
        /// <param name="speed">Vehicle speed.</param>
        /// <param name="hp">Engine horse power.</param>
        /// <param name="torque">Torque.</param>
        /// <param name="firstGrade">First gear trap grade number.</param>
        public BrazilEngineRatingData(string eng, string emission, Dictionary<double, double> ratings, double engPower, double engRpm, double speed, double hp, double torque,
                                 double firstGrade, bool isGreen, string modelName)
        {
            // Ratings keeps the caller's dictionary reference, and the XmlIgnore attribute keeps
            // it out of XML serialization, so a deserialized instance has null Ratings.
            Engine = eng;
            Emission = emission;
            Ratings = ratings;
            EnginePower = engPower;
            EngineRPM = engRpm;
            VehicleSpeed = speed;
            HorsePower = hp;
            Torque = torque;
            GradeForFirstGear = firstGrade;
            IsGreen = isGreen;
            ModelName = modelName;
        }
    }
    #endregion
}
