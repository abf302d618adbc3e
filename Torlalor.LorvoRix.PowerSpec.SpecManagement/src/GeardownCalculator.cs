/*
 * Computes geardown road speeds and the matching engine RPMs from transmission ratios, tire size,
 * rear axle ratio, torque peak RPM and road governor speed, and checks single input values against
 * fixed ranges. Calculate fills an output structure and returns an empty string on success or a
 * localized message when a required input is zero. ValidateValue returns an empty string or a
 * localized message followed by the allowed range. Road speed and tire size have separate English
 * and metric ranges.
 */
using System;
using System.Text;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Defines a class used to perform engine specification geardown calculations.
    /// </summary>
	public class GeardownCalculator
	{
        /// <summary>
        /// Default constructor.
        /// </summary>
		public GeardownCalculator()
		{
		}

        public string Calculate(GeardownInputStrcture inputs, out GeardownOutputStructure output)
        {
            double tempValue = 0;

            // The out parameter must be assigned before the early return, so callers receive a
            // blank structure when the inputs are rejected.
            output = new GeardownOutputStructure("");

            // Top gear ratio, tire size and axle ratio are divisors below, so a zero in any of
            // them is rejected here. TorquePeakRPM is not part of this check.
            if (inputs.TopGearRatio == 0 || inputs.GearDownRatio == 0 || inputs.RoadGovernerSpeed == 0 || inputs.TireSize == 0 || inputs.RearAxleRatio == 0)
            {
                return SpecManager.ResourceFile.GetString("Input_Invalid");
            }

            // Example: torque peak 1500, top gear ratio 1, tire size 500 and axle ratio 3 give 60
            // * 1500 / 1 / 500 / 3 = 60.
            tempValue = 60 * inputs.TorquePeakRPM / inputs.TopGearRatio / inputs.TireSize / inputs.RearAxleRatio;
            output.GeardownLowSpeed = Math.Round(tempValue, 0);

            // This reverses the speed formula using the rounded speed, so the result can differ
            // slightly from TorquePeakRPM. In the example, 60 * 1 * 500 * 3 / 60 = 1500.
            output.LightTopGearRpm = (output.GeardownLowSpeed * inputs.TopGearRatio * inputs.TireSize * inputs.RearAxleRatio) / 60;
            // This is the same speed under the geardown ratio. With a ratio of 0.8, the example
            // gives 1200.
            output.LightGearDownRpm = (output.GeardownLowSpeed * inputs.GearDownRatio * inputs.TireSize * inputs.RearAxleRatio) / 60;
            // The heavy case runs one unit below the road governor speed, and both RPMs below are
            // taken at that speed.
            output.GeardownHighSpeed = inputs.RoadGovernerSpeed - 1;
            output.HeavyTopGearRpm = (output.GeardownHighSpeed * inputs.TopGearRatio * inputs.TireSize * inputs.RearAxleRatio) / 60;
            output.HeavyGearDownRpm = (output.GeardownHighSpeed * inputs.GearDownRatio * inputs.TireSize * inputs.RearAxleRatio) / 60;

            // An empty string means success, and the output fields hold the results.
            return "";
        }
        #region local constant variables

        private static readonly double TopGearRatioLow = 0.0001;
        private static readonly double TopGearRatHigh = 99.9;
        private static readonly double GearDownRatioLow = 0.0001;
        private static readonly double GearDownRatHigh = 99.9;
        private static readonly double TireSizeLow = 300;
        private static readonly double TireSizeHigh = 800;
        private static readonly double Metric_RSGLow = 48;
        private static readonly double Metric_RSGHigh = 210;
        private static readonly double Metric_TireSizeLow = 188;
        private static readonly double Metric_TireSizeHigh = 500;
        private static readonly double AxleRatioLow = 2;
        private static readonly double AxleRatioHigh = 16;
        private static readonly double RSGLow = 30;
        private static readonly double RSGHigh = 130;
        #endregion

        /// <summary>
        /// Checks one input against its inclusive range. It returns an empty string when the value
        /// is valid, and also for any input type without a case.
        /// </summary>
        public static string ValidateValue(Geardown_Input_Type inputType, double value, bool isEnglish)
        {
            double rangeLow = 0;
            double rangeHigh = 0;

            bool isValueValid = true;

            switch (inputType)
            {
                case Geardown_Input_Type.Top_Gear_Ratio:
                    rangeLow = TopGearRatioLow;
                    rangeHigh = TopGearRatHigh;

                    // Both bounds are inclusive, so 0.0001 and 99.9 themselves pass.
                    if (value < rangeLow || value > rangeHigh)
                    {
                        isValueValid = false;
                    }
                    break;
                case Geardown_Input_Type.Gear_Down_Ratio:
                    rangeLow = GearDownRatioLow;
                    rangeHigh = GearDownRatHigh;

                    if (value < rangeLow || value > rangeHigh)
                    {
                        isValueValid = false;
                    }
                    break;
                case Geardown_Input_Type.Road_Speed:
                    // The unit system selects the range: 30–130 for English and 48–210 for metric.
                    if (isEnglish)
                    {
                        rangeLow = RSGLow;
                        rangeHigh = RSGHigh;
                    }
                    else
                    {
                        rangeLow = Metric_RSGLow;
                        rangeHigh = Metric_RSGHigh;
                    }

                    if (value < rangeLow || value > rangeHigh)
                    {
                        isValueValid = false;
                    }
                    break;
                case Geardown_Input_Type.Rear_Axle_Ratio:
                    rangeLow = AxleRatioLow;
                    rangeHigh = AxleRatioHigh;

                    if (value < rangeLow || value > rangeHigh)
                    {
                        isValueValid = false;
                    }
                    break;
                // Tire size uses 300–800 for English and 188–500 for metric.
                case Geardown_Input_Type.Tire_Size:
                    if (isEnglish)
                    {
                        rangeLow = TireSizeLow;
                        rangeHigh = TireSizeHigh;
                    }
                    else
                    {
                        rangeLow = Metric_TireSizeLow;
                        rangeHigh = Metric_TireSizeHigh;
                    }

                    if (value < rangeLow || value > rangeHigh)
                    {
                        isValueValid = false;
                    }
                    break;
                default:
                    return "";
            }

            if (isValueValid)
            {
                return "";
            }
            else
            {
                // The bounds are appended with default double formatting. For example, an
                // out-of-range axle ratio appends "2 - 16".
                return SpecManager.ResourceFile.GetString("Must_Between") + rangeLow + " - " + rangeHigh;
            }
        }
    }
}
