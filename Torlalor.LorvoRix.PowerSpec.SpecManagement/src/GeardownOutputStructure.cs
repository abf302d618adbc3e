/*
 * Holds nine double values, gear-down speeds and top-gear and gear-down RPMs, split into heavy and
 * light cases with "03" variants, as one value type. Each property is a plain get and set over its
 * own field with no checks or conversions, so any double, including a negative value or NaN, is
 * stored as given.
 */
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Because this is a struct, each assignment or method argument copies all nine values, so
    /// setting a property on a copy leaves the original unchanged.
    /// </summary>
    public struct GeardownOutputStructure
    {
        double m_GeardownHigh;
        double m_GeardownLow;
        double m_GeardownLow03;
        double m_HeavyTopGearRpm;
        double m_HeavyGearDownRpm;
        double m_LightTopGearRpm;
        double m_LightGearDownRpm;
        double m_LightTopGearRpm03;
        double m_LightGearDownRpm03;

        /// <summary>
        /// Like the eight properties after it, this is a direct field accessor with no validation.
        /// </summary>
        public double GeardownHighSpeed
        {
            set
            {
                m_GeardownHigh = value;
            }
            get
            {
                return m_GeardownHigh;
            }
        }

        public double GeardownLowSpeed
        {
            set
            {
                m_GeardownLow = value;
            }
            get
            {
                return m_GeardownLow;
            }
        }

        public double GeardownLowSpeed03
        {
            set
            {
                m_GeardownLow03 = value;
            }
            get
            {
                return m_GeardownLow03;
            }
        }

        public double HeavyTopGearRpm
        {
            set
            {
                m_HeavyTopGearRpm = value;
            }
            get
            {
                return m_HeavyTopGearRpm;
            }
        }

        public double HeavyGearDownRpm
        {
            set
            {
                m_HeavyGearDownRpm = value;
            }
            get
            {
                return m_HeavyGearDownRpm;
            }
        }

        public double LightTopGearRpm
        {
            set
            {
                m_LightTopGearRpm = value;
            }
            get
            {
                return m_LightTopGearRpm;
            }
        }

        public double LightGearDownRpm
        {
            set
            {
                m_LightGearDownRpm = value;
            }
            get
            {
                return m_LightGearDownRpm;
            }
        }

        public double LightTopGearRpm03
        {
            set
            {
                m_LightTopGearRpm03 = value;
            }
            get
            {
                return m_LightTopGearRpm03;
            }
        }

        public double LightGearDownRpm03
        {
            set
            {
                m_LightGearDownRpm03 = value;
            }
            get
            {
                return m_LightGearDownRpm03;
            }
        }

        /// <summary>
        /// Parameters map to fields in the order given. heavyTopGearRPM comes before
        /// heavyGearDownRPM, and the light pairs keep the same top-then-gear-down order, so
        /// swapping arguments silently swaps values.
        /// </summary>
        public GeardownOutputStructure(double geardownHigh, double geardownLow, double geardownLow03, double heavyTopGearRPM, double heavyGearDownRPM, double lightTopGearRPM, 
                                        double lightGearDownRPM, double lightTopGearRPM03, double lightGearDownRPM03)
        {
            this.m_GeardownHigh = geardownHigh;
            this.m_GeardownLow = geardownLow;
            this.m_GeardownLow03 = geardownLow03;
            this.m_HeavyTopGearRpm = heavyTopGearRPM;
            this.m_HeavyGearDownRpm = heavyGearDownRPM;
            this.m_LightTopGearRpm = lightTopGearRPM;
            this.m_LightGearDownRpm = lightGearDownRPM;
            this.m_LightTopGearRpm03 = lightTopGearRPM03;
            this.m_LightGearDownRpm03 = lightGearDownRPM03;
        }

        /// <summary>
        /// Sets all nine fields to zero, which is the same state as
        /// default(GeardownOutputStructure).
        /// </summary>
        public GeardownOutputStructure(string output)
        {
            this.m_GeardownHigh = 0;
            this.m_GeardownLow = 0; 
            this.m_GeardownLow03 = 0; 
            this.m_HeavyGearDownRpm =0; 
            this.m_HeavyTopGearRpm =0; 
            this.m_LightGearDownRpm=0; 
            this.m_LightTopGearRpm=0; 
            this.m_LightTopGearRpm03=0;
            this.m_LightGearDownRpm03=0; 
        }
    }
}
