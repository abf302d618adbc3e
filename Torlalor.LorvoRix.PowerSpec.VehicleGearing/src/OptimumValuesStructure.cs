/*
 * Carries one set of optimum gearing results (a startability value, a minimum and a maximum, and
 * two display strings) as a value type whose properties store values with no checks. Nothing keeps
 * the minimum at or below the maximum.
 */
using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public struct OptimumValuesStructure
    {
        private Double m_OptimumStartability;
        private String m_OptimumString;
        private Double m_OptimumMaximum;
        private Double m_OptimumMinimum;
        private String m_OptimumRange;

        public Double OptimumStartability
        {
            get { return m_OptimumStartability; }
            set { m_OptimumStartability = value; }
        }

        public Double OptimumMinimum
        {
            get { return m_OptimumMinimum; }
            set { m_OptimumMinimum = value;}
        }

        public Double OptimumMaximum
        {
            get { return m_OptimumMaximum; }
            set { m_OptimumMaximum = value; }
        }

        public String OptimumString
        {
            get { return m_OptimumString; }
            set { m_OptimumString = value; } 
        }

        public String OptimumRange
        {
            get { return m_OptimumRange; }
            set { m_OptimumRange = value; }
        }

        /// <summary>
        /// Arguments run start, min, max, text, range; because min and max are both Double,
        /// swapping them at a call site still compiles and silently stores reversed bounds.
        /// </summary>
        public OptimumValuesStructure(Double OptStart, Double OptMin, Double OptMax, String OptStr, String range)
        {
            m_OptimumStartability = OptStart;
            m_OptimumMaximum = OptMax;
            m_OptimumMinimum = OptMin;
            m_OptimumString = OptStr;
            m_OptimumRange = range;
        }
    }
}
