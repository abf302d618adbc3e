/*
 * Holds process-wide gearing settings in static fields and hands out one shared instance whose
 * Init and recommendation methods act on them. Init stores the data path and sets the unit flag
 * through its property, so loaded calculator data is converted when the flag changes. It also
 * creates the GearingRuleCheck that both GetGearingRecommendation overloads forward to. That
 * checker must be supplied, by Init or by the GearingRecommendationProvider setter, before any
 * recommendation call. The static label properties pick English or metric text from the same flag
 * each time they are read, and ResourceManager opens the assembly's embedded gearing resources on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using System.Resources;

using Torlalor.LorvoRix.Common.Logging;


namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public class GearingManager
    {
        #region values
        public static Int32 DbiDformdatabase;
        private static String m_GearingDataPath;
        private static String m_GearingEngineRegion;
        private static Boolean m_DisplayEnglishUnits;
        /// <summary>
        /// Starts false and is only read or changed through IsSavedSpecOpen; nothing in this class
        /// acts on it.
        /// </summary>
        private static Boolean m_IsSavedSpecOpen = false;
        #endregion

        #region Singleton
        /// <summary>
        /// Used only by Instance, so that one thread at a time runs the inner null test and the
        /// construction.
        /// </summary>
        private static Mutex m_InstanceMutex = new Mutex ();
        /// <summary>
        /// Marked volatile so the unlocked first test in Instance reads the latest stored reference
        /// instead of a stale cached value.
        /// </summary>
        private static volatile GearingManager m_UniqueInstance;
        #endregion

        #region code
        public enum GearingCheckPoint
        {
            None = 0,
            SixtyFive_Intended = 1,
            Intended = 2,
            Start = 3
        }

        /// <summary>
        /// Only Success and Error_Invalid_Engine have explicit values; each later member is one
        /// more than the previous, so Error_Invalid_Weight is 2 and
        /// Error_Failed_Access_Sysstem_Database is 19, and inserting a member shifts every value
        /// after it.
        /// </summary>
        public enum GearingErrorCode
        {
            Success = 0,
            Error_Invalid_Engine = 1,
            Error_Invalid_Weight,
            Error_Invalid_Horsepower,
            Error_Invalid_MaxTorquePeak,
            Error_Invalid_PeakTorqueSpeed,
            Error_Invalid_GovernedSpeed,
            Error_Invalid_CruiseSpeed,
            Error_Invalid_OffRoad,
            Error_Invalid_OnHighway,
            Error_Invalid_DesireGeaing,
            Error_Invalid_TopGearRatio,
            Error_Invalid_StartGearRatio,
            Error_Invalid_AxleRatio,
            Error_Invalid_TireSize,
            Error_Invalid_ProfileId,
            Error_Invalid_Profile,
            Error_Cant_Find_Recommendations,
            Error_Database_Not_Available,
            Error_Failed_Access_Sysstem_Database
        }

        /// <summary>
        /// GearingMappingHandler puts these member names into its SQL as Master_Markets.MarketName,
        /// so renaming a member such as US_Canada stops its market from matching any row.
        /// </summary>
        public enum MarketingSetting
        {
            None,
            East_Asia,
            Mexico,
            South_America,
            South_Pacific,
            South_Africa,
            US_Canada
        }
        #endregion

        public static String GearingDataPath
        {
            get { return m_GearingDataPath; }
            set { m_GearingDataPath = value; }
        }

        public static String GearingEngineRegion 
        {
            get { return m_GearingEngineRegion; }
            set { m_GearingEngineRegion = value; }
        }
 
        public static Boolean DisplayEnglishUnits
        {
            get { return m_DisplayEnglishUnits; }
            set 
            { 
                // The previous value is kept so data is converted only on a real change: setting
                // true when already true converts nothing, and nothing is converted while
                // GearingCalculator.Calculator is null.
                Boolean isUpdate = m_DisplayEnglishUnits;
                
                m_DisplayEnglishUnits = value;

                if (isUpdate != value && GearingCalculator.Calculator != null)
                {
                    if (value)
                        GearingCalculator.Calculator.ChangeDataToCurrentUOM (GearingUOM.English);
                    else
                        GearingCalculator.Calculator.ChangeDataToCurrentUOM (GearingUOM.Metric);
                }
            }
        }

        /// <summary>
        /// Per-instance, unlike the other settings, so it is shared only by callers that go through
        /// Instance; a GearingManager built with the public constructor has its own copy, starting
        /// at None.
        /// </summary>
        private MarketingSetting m_MarketSetting;
        public MarketingSetting MarketSetting
        {
            get { return m_MarketSetting; }
            set
            {
                m_MarketSetting = value;
            }
        }

        private static GearingRuleCheck m_GearingRuleCheck;
        public static GearingRuleCheck GearingRecommendationProvider
        {
            get { return m_GearingRuleCheck; }
            set { m_GearingRuleCheck = value; }
        }

        public static Boolean IsSavedSpecOpen
        {
            get { return m_IsSavedSpecOpen; }
            set { m_IsSavedSpecOpen = value; }
        }

        public GearingManager () { }

        /// <summary>
        /// Double-checked creation: the second null test stops two threads that passed the first
        /// test from each building an instance.
        /// </summary>
        /// <summary>Id of the engine module whose feature values are in English units (part 003 reads it; the id
        /// is not known from the project, so it is -1, which no module id equals).</summary>
        public short EcmIdWCM2007 { get { return -1; } }

        public static GearingManager Instance
        {
            get
            {
                // The first null test runs without the mutex so that, once the instance exists,
                // reads never block.
                if (m_UniqueInstance == null)
                {
                    // The mutex is released after the inner check, so a later caller that reaches
                    // this branch waits only until the instance exists.
                    if (m_InstanceMutex.WaitOne ())
                    {
                        try
                        {
                            if (m_UniqueInstance == null)
                            {
                                m_UniqueInstance = new GearingManager ();
                            }
                        }
                        finally
                        {
                            m_InstanceMutex.ReleaseMutex ();
                        }
                    }
                }

                return m_UniqueInstance;
            }
        }

        public String GetEquipmentRecommendation(Double topGearRatio, Double geardownRatio, Int32 tireSize, Double axleRatio)
        {
            return string.Empty;
        }

        /// <summary>
        /// Each label is chosen from DisplayEnglishUnits at the moment it is read, so callers that
        /// cache the text keep the old units after the flag changes.
        /// </summary>
        public static String FiftySpeed
        {
            get
            {
                if (GearingManager.DisplayEnglishUnits)
                    return "55 mph";
                else
                    return "88 km/h";
            }
        }

        public static String SixtySpeed
        {
            get
            {
                if (GearingManager.DisplayEnglishUnits)
                    return "65 mph";
                else
                    return "104 km/h";
            }
        }

        /// <summary>
        /// Fixed text rather than a conversion at run time: 1650 ft-lb times about 1.356 N·m per
        /// ft-lb gives about 2237.
        /// </summary>
        public static String Torque1650
        {
            get
            {
                if (GearingManager.DisplayEnglishUnits)
                    return "1650 ft-lb";
                else
                    return "2237 nm";
            }
        }

        public static String Torque1750
        {
            get
            {
                if (GearingManager.DisplayEnglishUnits)
                    return "1750 ft-lb";
                else
                    return "2372 nm";
            }
        }

        public static String TorqueUnit
        {
            get
            {
                if (GearingManager.DisplayEnglishUnits)
                    return "ft-lb";
                else
                    return "nm";
            }
        }

        public static String VehicleSpeedUnit
        {
            get
            {
                if (GearingManager.DisplayEnglishUnits)
                    return "mph";
                else
                    return "km/h";
            }
        }
         
        /// <summary>
        /// Steps run in order: the path is stored, then DisplayEnglishUnits goes through its setter
        /// (not the field) so a change converts any loaded calculator data, then a new
        /// GearingRuleCheck built with the password replaces any earlier one.
        /// </summary>
        public void Init(String appDataPath, Boolean displayEnglishUnit, String password)
        {
            m_GearingDataPath = appDataPath;
            DisplayEnglishUnits = displayEnglishUnit;
            m_GearingRuleCheck = new GearingRuleCheck (password);
        }

        /// <summary>
        /// Same as the other overload, but the rule checker is built with its parameterless
        /// constructor.
        /// </summary>
        public void Init (String appDataPath, Boolean displayEnglishUnit)
        {
            m_GearingDataPath = appDataPath;
            DisplayEnglishUnits = displayEnglishUnit;
            m_GearingRuleCheck = new GearingRuleCheck ();
        }

        /// <summary>
        /// Passes outputs by ref so the checker can fill or replace the caller's list; if no
        /// checker has been set, the call on m_GearingRuleCheck throws NullReferenceException.
        /// </summary>
        public Int32 GetGearingRecommendation(ref List<RecommendationTextStruct> outputs, USGearingProfileModel gearingProfile)
        {
            return m_GearingRuleCheck.GetRecommendations(ref outputs, gearingProfile);
        }

        public Int32 GetGearingRecommendation(ref List<RecommendationTextStruct> outputs, USGearingProfileModel gearingProfile, out String msg)
        {
            msg = String.Empty;
            return m_GearingRuleCheck.GetRecommendations(ref outputs, gearingProfile, out msg);
        }

        /// <summary>
        /// Only the exact text "80,000" maps, to "36,000 kg"; any other input, including "80000" or
        /// null, gives an empty string.
        /// </summary>
        public static String GetWeight(String weight)
        {
            String theWieght = String.Empty;

            if (weight == "80,000")
                theWieght = "36,000 kg";
           
            return theWieght;        
        }

        private static ResourceManager m_ResourceManager;
        public static ResourceManager ResourceManager
        {
            get
            {
                // Created on first read and then reused; the base name must match the embedded
                // resource's full name in this assembly, or lookups through it fail.
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager ("Torlalor.LorvoRix.PowerSpec.VehicleGearing.GearingResources", Assembly.GetExecutingAssembly ());
                }

                return m_ResourceManager;
            }
        }
    
    }
}
