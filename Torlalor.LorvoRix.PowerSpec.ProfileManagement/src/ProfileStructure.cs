/*
 * Defines the value sets for driveline, question data type and emission standard, and
 * ProfileStructure, a value type that holds one set of profile answers. Most members are plain
 * stored fields. The only derived value is EngineType: the Engine setter picks it from a fixed
 * list of engine names, and the constructor first seeds a fallback and then calls that setter.
 * ToString flattens the answers into one string.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.ProfileManagement
{
    /// <summary>
    /// The names take implicit values from 0, so AMT is the default, and reordering them changes
    /// the number behind each name.
    /// </summary>
    public enum DrivelineType
    {
        AMT,
        Endurant,
        Manual,
        Automatic
    }

    /// <summary>
    /// None comes first, so it is the value 0 and the default for an unset field of this type.
    /// </summary>
    public enum DataType
    {
        None,
        Selection,
        EnableDisable,
        Value,
        Slider
    }

    /// <summary>
    /// Values are implicit and run by position, so NS3 is 0 and the default. None sits in the
    /// middle with the value 15, not 0.
    /// </summary>
    public enum EmissionType
    {
        NS3,
        NS4,
        NS5,
        E4,
        E5,
        E6,
        EPA,
        Euro,
        EPA2013,
        EPA2010,
        EPA2007,
        Euro4_NS4,
        Euro5_NS5,
        Euro5,
        ProconveP7,
        None,
        EPA2017,
        EPA2020,
        Euro6,
        Euro3,
        EPA2021,
        EPA2016,
        EPA2018,
        EPA2002,
        // Names part 005 uses.
        EPA_2020,
        EPA_2021,
        PTOOption2010,
        Option2010,
        EPA_2013,
        EPA_2017,
        EPA_2016,
        EPA200CSI,
        NATURAL_GAS_EPA17_CERT,
        CHINAIV,
        Tier3,
        EURO2010,
        StageV,
        PCC20132016,
        PCC2013,
        PCC2017,
        EPA17_GHG17,
        STANDARD,
        US10,
        US07,
        /// <summary>
        /// Counting NS3 as 0, Certified is 44, so the explicit 45 below follows straight on. Adding
        /// a name above it would move Certified onto 45 and give two names the same value.
        /// </summary>
        Certified,
        // Emission part 003 names.
        PCC2021 = 45
    }

    /// <summary>
    /// One set of answers to the profile questions, kept as a value type.
    /// </summary>
    public struct ProfileStructure
    {
        //Create fields for each of the 11 answer questions
        private string m_Engine;
        private EngineType m_EngineType;
        /// <summary>
        /// Application is stored only as true or false, not as an ApplicationType value.
        /// </summary>
        private Boolean m_Application;
        private Boolean m_IsAutomaticTransmission; //Add automatic as a member
        private Int32 m_Weight;
        private Int32 m_MaxPeakTorque;
        private Int32 m_TorquePeakSpeed;
        private Int32 m_HorsePower;
        private Int32 m_OnHighway;
        private Int32 m_OffRoad;
        private Int32 m_IntendedCruiseSpeed;
        private Int32 m_GovernedSpeed;
        private string m_GearingDesired;

        /// <summary>
        /// Because ProfileStructure is a struct, setting Engine on a copy, such as one read from a
        /// list or returned by a property, changes only that copy, and its EngineType with it.
        /// </summary>
        public string Engine
        {
            get { return m_Engine; }
            set
            {
                m_Engine = value;

                // Only these engine names set EngineType. For any other name, the previous
                // EngineType stays as it was.
                switch (value)
                {
                    // Names must match exactly, including case, so "isx15" or a name with extra
                    // spaces leaves EngineType unchanged. For example, "ISL9" maps to Isl10_13.
                    case "ISX15":
                        m_EngineType = EngineType.Isx15;
                        break;
                    case "ISX12":
                        m_EngineType = EngineType.Isx12;
                        break;
                    case "ISL9":
                        m_EngineType = EngineType.Isl10_13;
                        break;
                    case "ISLG":
                        m_EngineType = EngineType.IslG;
                        break;
                    case "ISB":
                        m_EngineType = EngineType.Isb10_13;
                        break;
                    case "ISC":
                        m_EngineType = EngineType.Isc10;
                        break;
                }
            }
        }

        public EngineType EngineType
        {
            get { return m_EngineType; }
            set { m_EngineType = value; }
        }

        public Boolean Application
        {
            get { return m_Application; }
            set { m_Application = value; }
        }

        public Boolean IsAutomaticTransmission
        {
            get { return m_IsAutomaticTransmission; }
            set { m_IsAutomaticTransmission = value; }
        }

        public Int32 Weight
        {
            get { return m_Weight; }
            set { m_Weight = value; }
        }

        public Int32 MaxPeakTorque
        {
            get { return m_MaxPeakTorque; }
            set { m_MaxPeakTorque = value; }
        }

        public Int32 TorquePeakSpeed
        {
            get { return m_TorquePeakSpeed; }
            set { m_TorquePeakSpeed = value; }
        }

        public Int32 HorsePower
        {
            get { return m_HorsePower; }
            set { m_HorsePower = value; }
        }

        public Int32 OnHighway
        {
            get { return m_OnHighway; }
            set { m_OnHighway = value; }
        }

        public Int32 OffRoad
        {
            get { return m_OffRoad; }
            set { m_OffRoad = value; }
        }

        public Int32 IntendedCruiseSpeed
        {
            get { return m_IntendedCruiseSpeed; }
            set { m_IntendedCruiseSpeed = value; }
        }

        public Int32 GovernedSpeed
        {
            get { return m_GovernedSpeed; }
            set { m_GovernedSpeed = value; }
        }

        public string GearingDesired
        {
            get { return m_GearingDesired; }
            set { m_GearingDesired = value; }
        }

        public ProfileStructure(string engine, Boolean application, Int32 weight, Int32 maxPeakTorque,
            Int32 torquePeakSpeed, Int32 horsePower, Int32 onHighway, Int32 offRoad,
            Int32 intendedCruiseSpeed, Int32 governedSpeed, string gearingDesired, Boolean isAutomatic)
        {
            // EngineType starts as Isb and the Engine setter, called once every field is
            // assigned, derives it from the engine name; a name it does not list keeps Isb.
            m_EngineType = EngineType.Isb;
            m_Engine = engine;
            m_Application = application;
            m_Weight = weight;
            m_MaxPeakTorque = maxPeakTorque;
            m_TorquePeakSpeed = torquePeakSpeed;
            m_HorsePower = horsePower;
            m_OnHighway = onHighway;
            m_OffRoad = offRoad;
            m_IntendedCruiseSpeed = intendedCruiseSpeed;
            m_GovernedSpeed = governedSpeed;
            m_GearingDesired = gearingDesired;
            m_IsAutomaticTransmission = isAutomatic;
            // The setter runs on this, which a struct constructor may do only after every field is
            // assigned, so this call has to stay last. With "ISC" it sets Isc10, and with a name
            // not in the list, Isb stays.
            Engine = engine;
        }

        //Used by TraceWriter for Unit Testing
        public override string ToString()
        {
            // The fields are joined with no separator, and IsAutomaticTransmission is left out.
            // Two different profiles can therefore give the same text.
            return this.m_Engine + this.m_Application + this.m_Weight + this.m_MaxPeakTorque + m_TorquePeakSpeed +
                this.m_HorsePower + this.m_OnHighway + this.m_OffRoad + this.m_IntendedCruiseSpeed +
                this.m_GovernedSpeed + this.m_GearingDesired;
        }
    }
}
