using System;

namespace Torlalor.LorvoRix.PowerSpec.VehicleGearing
{
    public static class ValueConversion
    {
        // factor to convert length measurement from inch to meter
        public static Single InchToMeter(Single _input)
        {
            // All conversions round to 3 decimals, e.g. 22.5 inches gives 0.572 m.
            return Convert.ToSingle(Math.Round((_input * 0.0254f), 3));
        }

        // factor to convert length measurement from meter to inch
        public static Single MeterToInch(Single _input)
        {
            return Convert.ToSingle(Math.Round((_input * 39.3701f), 3));
        }

        // factor to convert force measurement from pound to kg
        public static Single PoundToKg(Single _input)
        {
            return Convert.ToSingle(Math.Round((_input * 0.4536f), 3));
        }

        public static Single KgToPound(Single _input)
        {
            // The factor is a double, so the product is double before rounding, unlike the float
            // factors above.
            return Convert.ToSingle(Math.Round((_input *  2.205), 3));
        }
    }
}
