/*
 * Holds plain data carriers for gradeability and engine checks: grade targets with road-terrain
 * settings, per-speed calculation inputs and results, pass/fail records per check, and an engine
 * rating set. GradeDataStruct is a class with properties, while the other types are structs with
 * public fields. Assigning one of the structs copies its field values, but its array and
 * dictionary fields still refer to the same objects. None of the types computes anything; they
 * only store what their constructors or callers put in.
 */
using System.Xml.Serialization;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class GradeDataStruct
    {
        private double m_GradeForTargetSpeed;
        private double m_GradeForMaxSpeed;
        private double m_GradeForFirstGear;
        private RoadTerrainData m_RoadTerrainData;

        public double GradeForTargetSpeed
        {
            get { return m_GradeForTargetSpeed; }
            set { m_GradeForTargetSpeed = value; }
        }

        public double GradeForMaxSpeed
        {
            get { return m_GradeForMaxSpeed; }
            set { m_GradeForMaxSpeed = value; }
        }

        public double GradeForFirstGear
        {
            get { return m_GradeForFirstGear; }
            set { m_GradeForFirstGear = value; }
        }

        public RoadTerrainData RoadTerrainData
        {
            get { return m_RoadTerrainData; }
            set { m_RoadTerrainData = value; }
        }

        /// <summary>
        /// Sets only the terrain data and the target and maximum grades; GradeForFirstGear stays 0
        /// until it is assigned through its property.
        /// </summary>
        public GradeDataStruct(RoadTerrainData roadData, double targetGrade, double maxGrade)
        {
            this.RoadTerrainData = roadData;
            this.GradeForTargetSpeed = targetGrade;
            this.GradeForMaxSpeed = maxGrade;
        }

        /// <summary>
        /// Leaves every grade at 0 and RoadTerrainData at its struct default, whose grade list is
        /// null.
        /// </summary>
        public GradeDataStruct()
        { }
    }

    public struct RoadTerrainData
    {
        #region Class Members

        /// <summary>
        /// Stored as an int: the constructor takes a double speed and truncates it toward zero, so
        /// 59.9 becomes 59.
        /// </summary>
        public int VelocityForRoadTerrain;

        public double GradeForRoadTerrain;
        public double GradeToleranceForRoadTerrain;
        public double GradeForHighway;
        public double GradeForCity;

        /// <summary>
        /// Keeps the array reference passed in rather than a copy, so later changes to the caller's
        /// array show up here; it is null in a default-constructed value.
        /// </summary>
        public double[] GradeForRoadTerrainList;

        #endregion

        #region Constructors

        public RoadTerrainData(double[] gradeForRoadList, double gradeForRoad, double speed,
                                double gradeTolerance, double gradeForHighway, double gradeForCity)
        {
            GradeForRoadTerrain = gradeForRoad;
            VelocityForRoadTerrain = (int)speed;
            GradeForRoadTerrainList = gradeForRoadList;
            GradeToleranceForRoadTerrain = gradeTolerance;
            GradeForHighway = gradeForHighway;
            GradeForCity = gradeForCity;
        }

        #endregion
    }

    public struct CalculationData
    {
        #region Class Members

        public double Velocity_kmh;
        public double Tolerance;
        public double RPM;
        public double Torque_nm;
        public double RequiredGrade;
        public double CalculatedGrade;
        public string ResultWithoutTolerance;
        public string ResultWithTolerance;

        #endregion

        #region Constructors

        /// <summary>
        /// The argument order differs from the field order: the sixth argument goes to
        /// ResultWithTolerance, the seventh to ResultWithoutTolerance, and calculatedGrade comes
        /// last.
        /// </summary>
        public CalculationData(double vel, double tol, double rpm, double torque_nm, double grade,
                                string resWTol, string resNoTol, double calculatedGrade)
        {
            Velocity_kmh = vel;
            Tolerance = tol;
            RPM = rpm;
            Torque_nm = torque_nm;
            RequiredGrade = grade;
            ResultWithTolerance = resWTol;
            ResultWithoutTolerance = resNoTol;
            CalculatedGrade = calculatedGrade;
        }

        #endregion
    }

    public struct CheckResultData
    {
        public bool Result;
        public double Calculated;
        public double Required1;
        public double Required2;
        public CheckPoint CheckPoint;
        public int GearNumber;

        /// <summary>
        /// The arguments run required1, required2, then calculated, which is not the field order;
        /// gearNumber is 0 when omitted.
        /// </summary>
        public CheckResultData(bool result, double required1, double required2, double calculated, CheckPoint checkPnt, int gearNumber = 0)
        {
            Result = result;
            Required1 = required1;
            Required2 = required2;
            Calculated = calculated;
            CheckPoint = checkPnt;
            GearNumber = gearNumber;
        }
    }

    public struct CheckResultList
    {
        public CheckResultData mRPM;
        public CheckResultData mRPMNominal;
        public CheckResultData mStart;
        public CheckResultData mStartInSecondGear;
        public CheckResultData mGradeCruise;
        public CheckResultData mGradeTopGear;
        public CheckResultData mGradeGearDown;
        public CheckResultData mGradeFirstGear;
        public CheckResultData mGradeRoadTerrain;
        public CheckResultData mGradeAtPerformance_1;
        public CheckResultData mGradeAtPerformance_2;
        public CheckResultData mGradeAtPerformance_3;
        public CheckResultData mGradeAtPerformance_4;

        /// <summary>
        /// Takes all thirteen check results by position in field order; since every parameter has
        /// the same type, two swapped arguments still compile and silently land in the wrong
        /// fields.
        /// </summary>
        public CheckResultList(CheckResultData rpm, CheckResultData rpmNominal, CheckResultData start, CheckResultData startInSecondGear, CheckResultData gradeCruise, CheckResultData gradeTop, CheckResultData gradeGearDown, CheckResultData gradeFirst, CheckResultData gradeRoad, CheckResultData perf1, CheckResultData perf2, CheckResultData perf3, CheckResultData perf4)
        {
            mRPM = rpm;
            mRPMNominal = rpmNominal;
            mStart = start;
            mStartInSecondGear = startInSecondGear;
            mGradeCruise = gradeCruise;
            mGradeTopGear = gradeTop;
            mGradeGearDown = gradeGearDown;
            mGradeFirstGear = gradeFirst;
            mGradeRoadTerrain = gradeRoad;
            mGradeAtPerformance_1 = perf1;
            mGradeAtPerformance_2 = perf2;
            mGradeAtPerformance_3 = perf3;
            mGradeAtPerformance_4 = perf4;
        }
    }

    public struct EngineRatingData
    {
        #region Data Members

        public string Engine;
        public string Emission;
        public double EngineRPM;
        public double VehicleSpeed;
        public double HorsePower;
        public double Torque;
        public double GradeForFirstGear;

        // For Engine Power Check.
        public double EnginePower;
        public bool IsGreen;
        public string ModelName;

        /// <summary>
        /// XmlSerializer cannot serialize a Dictionary, so this attribute makes it skip Ratings;
        /// after XML deserialization Ratings is null and has to be filled again.
        /// </summary>
        [XmlIgnore]
        public System.Collections.Generic.Dictionary<double, double> Ratings;
        #endregion

        #region Constructors

        public EngineRatingData(string eng, string emission, System.Collections.Generic.Dictionary<double, double> ratings,
                            double engPower, double engRpm, double speed, double hp, double torque, double firstGrade, bool isGreen, string modelName)
        {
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

        #endregion
    }
}
