/*
 * Defines the enumerations shared by the gearing calculator: question and calculation ids, data
 * and equipment kinds, units, result codes, check points, assessment images and colours,
 * comparison kinds and US application categories. Where no value is given, members count up from
 * 0, and an unset field of any of these types reads as 0.
 */
namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Implicit values run from NONE = 0 to STARTABILITY = 10, so they do not line up with
    /// CalculationId. For example, TOPGEARRATIO is 2 here and TopGear_Ratio is also 2, but RPM55 is
    /// 7 here and 6 there.
    /// </summary>
    public enum QUESTIONID { NONE, INTENDEDSPEED, TOPGEARRATIO, LOWGEARRATIO, TIRESIZE, REARAXLERATIO, GROSSWEIGHT, RPM55, RPMINT, RPM65, STARTABILITY };

    /// <summary>
    /// GEARING DATA TYPE
    /// </summary>
    public enum GearingDataType
    {
        Category = 0,  
        Profile = 1,
        Recommendations = 2,
        Guidelines = 3,
        Declaimer = 4,
    }

    /// <summary>
    /// Calculation Type
    /// </summary>
    public enum CalculationId
    {
        Cruise_Speed = 0,
        Gross_Weight = 1,
        TopGear_Ratio = 2,
        LowGear_Ratio = 3,
        Tire_Size = 4,
        Axle_Ratio = 5,
        RPM55 = 6,
        RPM65 = 7,
        RPMINT = 8,
        Startability = 9
    }

    public enum  EquipmentType
    {
        Axle = 0,
        Tire = 1,
        Trans = 2,
    }

    public enum GearingUOM
    {
        English = 0,
        Metric = 1,
    }

    public enum  CalculatorErrorCode
    {
        Success = 0,
        OutputFieldChanged = 1,
        OutputData_FieldChanged = 2,
        OutputDataChanged = 3,
        CalculationPassed = 4,
        CalculationFailed =5
    }

    /// <summary>
    /// RPMNominal, Start and TopGear have different numbers here than in CheckPoint. An integer
    /// cast of Brazil Start (10) gives CheckPoint.RPMNominal.
    /// </summary>
    public enum BrazilCheckPoint
    {
        None = 0,
        City = 1,
        CityAndHighway = 2,
        Cruise = 3,
        FirstGear = 4,
        GearDown = 5,
        Highway = 6,
        Performance = 7,
        RoadTerrain = 8,
        RPM = 9,
        Start = 10,
        TopGear = 11,
        RPMNominal = 12
    } 

    /// <summary>
    /// Shares names with BrazilCheckPoint, but after RPM the order changes, so convert between the
    /// two by name rather than by value.
    /// </summary>
    public enum CheckPoint
    {
        None = 0,
        City = 1,
        CityAndHighway = 2,
        Cruise = 3,
        FirstGear = 4,
        GearDown = 5,
        Highway = 6,
        Performance = 7,
        RoadTerrain = 8,
        RPM = 9,
        RPMNominal = 10,
        Start = 11,
        TopGear = 12
    }

    public enum UNITID {
        NONE,
        LBS,
        LBS1,
        MPH,
        PCNT,
        REVPM,
        RPM,
        UT_FEET_POND
    }

    /// <summary>
    /// Implicit values: NONE = 0, OK = 1, WARN = 2, NEWWARN = 3 and NEWOK = 4.
    /// </summary>
    public enum ASSESSMENTIMAGE {
         NONE,
        OK,
        WARN,
        NEWWARN,
        NEWOK,
    }
	
	   public enum AssessmentColorCode
    {
        None=0,
        Green=1,
        Yellow=2,
        Red=3,        
        White=4,
        Black=5,
        BlackBold=6,
        Orange=7
    }

    /// <summary>
    /// Defines the colors used by the colored stop-light icon in the gearing assessments.
    /// </summary>
    public enum AssesmentColors
    {
        /// <summary>
        /// These values match Green, Yellow and Red in AssessmentColorCode, so integer casts
        /// between the two keep the colour.
        /// </summary>
        Green = 1,
        Yellow = 2,
        Red = 3
    }

    public enum BrazilAssesmentColors
    {
        Green = 1,
        Yellow = 2,
        Red = 3
    }

    public enum CheckExpression
    {
        None,
        Lower,
        Equal,
        Greater
    }

    public enum USApplicationCategory
    {
        None = 0,
        LNH = 1,
        HVH = 2,
        VOC = 3,
        RH = 4
    }
}
