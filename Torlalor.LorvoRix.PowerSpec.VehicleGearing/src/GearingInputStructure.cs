
/*
 * Carries one vehicle's gearing inputs (gear ratios, axle ratio, tire size, weight and intended
 * cruise speed) as a value type whose properties read and write their fields with no range checks.
 */
namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    /// <summary>
    /// Being a struct, assigning or passing it copies all six values, so changing a property on a
    /// copy leaves the original unchanged.
    /// </summary>
    public struct GearingInputStructure
    {
        private int m_IntendedCruiseSpeed;
        private double m_TopGearRatio;
        private double m_LowGearRatio;
        private double m_AxleRatio;
        private int m_TireSize;
        private int m_Weight;

        public int IntendedCruiseSpeed
        {
            get { return m_IntendedCruiseSpeed; }
            set { m_IntendedCruiseSpeed = value; }
        }

        public double TopGearRatio
        {
            get { return m_TopGearRatio; }
            set { m_TopGearRatio = value; }
        }

        public double LowGearRatio
        {
            get { return m_LowGearRatio; }
            set { m_LowGearRatio = value; }
        }

        public double AxleRatio
        {
            get { return m_AxleRatio; }
            set { m_AxleRatio = value; }
        }

        public int TireSize
        {
            get { return m_TireSize; }
            set { m_TireSize = value; }
        }

        public int Weight
        {
            get { return m_Weight; }
            set { m_Weight = value; }
        }

        /// <summary>
        /// Parameter order differs from field order: intendedSpeed comes last, after weight, so
        /// callers must follow this order rather than the property order.
        /// </summary>
        public GearingInputStructure(double topGearRatio, double lowGearRatio, double axleRatio, int tireSize, int weight, int intendedSpeed)
        {
            m_TopGearRatio = topGearRatio;
            m_LowGearRatio = lowGearRatio;
            m_AxleRatio = axleRatio;
            m_TireSize = tireSize;
            m_Weight = weight;
            m_IntendedCruiseSpeed = intendedSpeed;
        }

        /// <summary>
        /// Shorter form for when only the drivetrain is known; weight and cruise speed are set to
        /// 0, the same values a default-constructed struct holds.
        /// </summary>
        public GearingInputStructure(double topGearRatio, double lowGearRatio, double axleRatio, int tireSize)
        {
            m_TopGearRatio = topGearRatio;
            m_LowGearRatio = lowGearRatio;
            m_AxleRatio = axleRatio;
            m_TireSize = tireSize;
            m_Weight = 0;
            m_IntendedCruiseSpeed = 0;
        }
    }
}
