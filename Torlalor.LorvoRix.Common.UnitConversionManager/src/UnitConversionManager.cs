/*
 * Converts numeric readings between English and metric units and resolves a localized label for
 * each result. A lazily created singleton holds a table that maps each Unit to a label key, a
 * multiplicative factor and an optional SpecialConversion. English-to-metric multiplies by the
 * factor and metric-to-English divides by it. Either way the special function runs on the scaled
 * value, and the label key is then looked up as "UnitConversion_" plus the label, whose
 * comma-separated text is split. ConvertFromEcm applies only the non-temperature special
 * functions, and ConvertDataToTime formats a duration as hours, minutes and seconds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.Common.UnitConversionManager
{
    /// <summary>
    /// One lookup-table entry; the three fields are read together by every conversion method, never
    /// changed after construction.
    /// </summary>
    public struct UnitStructure
    {
        /// <summary>
        /// Constructor for structure
        /// </summary>
        public UnitStructure(string unitsLabel, double conversionFactor, SpecialConversion convertUnitsFunction)
        {
            this.UnitLabel = unitsLabel;
            this.ConversionFactor = conversionFactor;
            this.ConvertUnitsFunction = convertUnitsFunction;
        }

        /// <summary>
        /// A resource key suffix, not display text; several units share one suffix (Distance and
        /// Miles both use "Distance"), so they get the same label.
        /// </summary>
        public string UnitLabel;
        /// <summary>
        /// Multiplied in for English-to-metric, divided out for metric-to-English, and ignored by
        /// ConvertFromEcm; every table entry is nonzero, so the division cannot hit zero.
        /// </summary>
        public double ConversionFactor;
        /// <summary>
        /// Applied after the factor, so for a special conversion the factor acts on the input, not
        /// the output.
        /// </summary>
        public SpecialConversion ConvertUnitsFunction;
    }

    /// <summary>
    /// Result of a conversion; after any conversion method returns, UnitLabel holds the localized
    /// text, not the table key.
    /// </summary>
    public struct ValueUnitStructure
    {
        /// <summary>
        /// Gets or sets the unit label.
        /// </summary>
        /// <value>
        /// The unit label.
        /// </value>
        public string UnitLabel
        {
            get { return this.m_UnitLabel; }
            set { this.m_UnitLabel = value; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public double Value
        {
            get { return this.m_Value; }
            set { this.m_Value = value; }
        }

        private string m_UnitLabel;
        private double m_Value;
    }

    public class UnitConversionManager
    {
        /// <summary>
        /// Volatile so the unlocked null check in Instance sees a fully built object written by
        /// another thread.
        /// </summary>
        private static volatile UnitConversionManager uniqueInstance;

        /// <summary>
        /// Keyed by enum value, so alias names with the same number hit the same entry; Unit.None
        /// and values 37 to 48 have no entry and take the NoneType branch.
        /// </summary>
        private Dictionary<Unit, UnitStructure> m_UnitLookup;
        private ResourceManager m_ResourceManager;

        /// <summary>
        /// Private so Instance is the only way in; Dictionary.Add throws on a repeat key, so adding
        /// an alias such as Unit.LBS here would throw because it equals Unit.Weight.
        /// </summary>
        private UnitConversionManager()
        {
            this.m_UnitLookup = new Dictionary<Unit, UnitStructure>();

            this.m_UnitLookup.Add(Unit.Angle, new UnitStructure("Angle", 1, SpecialConversion.None));
            // Scaled like VehicleSpeed; its special case in ExecuteSpecialFunction returns the
            // value unchanged, so the result equals plain speed scaling.
            this.m_UnitLookup.Add(Unit.CruiseControlSpeedDelta, new UnitStructure("VehicleSpeed", 1.609344, SpecialConversion.ConvertCCSpeedDelta));
            this.m_UnitLookup.Add(Unit.Current, new UnitStructure("Current", 1.0, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Distance, new UnitStructure("Distance", 1.609344, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.EngineSpeed, new UnitStructure("EngineSpeed", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Frequency, new UnitStructure("Frequency", 1, SpecialConversion.None));
            // Period-to-frequency: factor 1, then a reciprocal, e.g. 2000 microseconds gives
            // 1000000 / 2000 = 500.
            this.m_UnitLookup.Add(Unit.FrequencyMicroseconds, new UnitStructure("Frequency", 1, SpecialConversion.ConvertFrequencyMicroSec));
            this.m_UnitLookup.Add(Unit.FrequencyMilliseconds, new UnitStructure("Frequency", 1, SpecialConversion.ConvertFrequencyMilliSec));
            this.m_UnitLookup.Add(Unit.FrequencySeconds, new UnitStructure("Frequency", 1, SpecialConversion.ConvertFrequencySec));
            this.m_UnitLookup.Add(Unit.FuelUsed, new UnitStructure("Volume", 3.78544, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Hours, new UnitStructure("Hours", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Microseconds, new UnitStructure("Microseconds", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Miles, new UnitStructure("Distance", 1.609344, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Minutes, new UnitStructure("Minutes", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Mpg, new UnitStructure("Mpg", 0.42514, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Acceleration, new UnitStructure("Acceleration", 1.609344, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.NoUnit, new UnitStructure("None", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Percent, new UnitStructure("Percent", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Pressure, new UnitStructure("Pressure", 6.89476, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.PressureBar, new UnitStructure("PressureBar", 100, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.PressureMpa, new UnitStructure("PressureMpa", 10, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.PulsesPerMile, new UnitStructure("PulsesPerMile", 0.62137, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Ratio, new UnitStructure("Ratio", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.RpmPerSecond, new UnitStructure("RpmPerSecond", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Seconds, new UnitStructure("Seconds", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.SecondsToHours, new UnitStructure("SecondsToHours", 1, SpecialConversion.ConvertSecondsToHours));
            // Factor 1, so only the special function changes the value; English-to-metric sends
            // 212 through (212 - 32) * 5 / 9 = 100.
            this.m_UnitLookup.Add(Unit.Temperature, new UnitStructure("Temperature", 1, SpecialConversion.ConvertTemperature));
            this.m_UnitLookup.Add(Unit.TireRevolution, new UnitStructure("TireRevolution", 0.62137, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Torque, new UnitStructure("Torque", 1.35582, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Vdc, new UnitStructure("Vdc", 1, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.VehicleSpeed, new UnitStructure("VehicleSpeed", 1.609344, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Volume, new UnitStructure("Volume", 3.78544, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.Weight, new UnitStructure("Weight", 0.45359, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.HorsePower, new UnitStructure("HorsePower", 1.0, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.FuelEconomyGas, new UnitStructure("FuelEconomyGas", 3.548, SpecialConversion.None));
            this.m_UnitLookup.Add(Unit.TorquePerSecond, new UnitStructure("TorquePerSecond", 1.35582, SpecialConversion.None));
        }

        /// <summary>
        /// An unnamed Mutex, so it serializes creation only within this process.
        /// </summary>
        private static Mutex instanceMutex = new Mutex();
        public static UnitConversionManager Instance
        {
            get
            {
                // The first null check skips the mutex once the instance exists; WaitOne with no
                // timeout blocks until the mutex is acquired.
                if (UnitConversionManager.uniqueInstance == null && instanceMutex.WaitOne())
                {
                    try
                    {
                        // Rechecked under the mutex because another thread may have created the
                        // instance while this one waited.
                        if (UnitConversionManager.uniqueInstance == null)
                        {
                            UnitConversionManager.uniqueInstance = new UnitConversionManager();
                        }
                    }
                    finally
                    {
                        // Released in finally so a throwing constructor does not leave the mutex
                        // held and block later callers.
                        instanceMutex.ReleaseMutex();
                    }
                }
                return UnitConversionManager.uniqueInstance;
            }
        }

        public ResourceManager ResourceFile
        {
            get
            {
                // Created on first access without locking; the base name must match an embedded
                // resource in the executing assembly.
                if (this.m_ResourceManager == null)
                {
                    this.m_ResourceManager = new System.Resources.ResourceManager("Torlalor.LorvoRix.Common.UnitConversionManager.Resources.UnitNames", Assembly.GetExecutingAssembly());
                }
                return this.m_ResourceManager;
            }
        }

        /// <summary>
        /// Convert from English to Metric.
        /// </summary>
        public ValueUnitStructure ConvertFromEnglishToMetric(Unit unitType, double value)
        {
            ValueUnitStructure returnValue = new ValueUnitStructure();
            // Preset to the input so an unknown unit comes back with its value unchanged.
            returnValue.Value = value;
            UnitStructure unit;

            if (this.m_UnitLookup.ContainsKey(unitType))
            {
                unit = this.m_UnitLookup[unitType];
                // For example, VehicleSpeed 60 becomes 1.609344 * 60 = 96.56064.
                returnValue.Value = unit.ConversionFactor * value;
                returnValue.UnitLabel = unit.UnitLabel;
                if (unit.ConvertUnitsFunction != SpecialConversion.None)
                {
                    returnValue.Value = ExecuteSpecialFunction(unit.ConvertUnitsFunction, returnValue.Value, false);
                }
            }
            else
            {
                // This localized text then becomes the suffix of a second lookup below.
                returnValue.UnitLabel = CommonViewModel.GetLocalizedContent("UnitConversion_NoneType");
            }

            // Localized text may hold "english,metric"; the metric form is the second part,
            // falling back to the whole text when there is no comma.
            string[] keyValues = CommonViewModel.GetLocalizedContent("UnitConversion_" + returnValue.UnitLabel).Split(',');
            returnValue.UnitLabel = (keyValues.Length > 1) ? keyValues[1] : keyValues[0];

            return returnValue;
        }

        /// <summary>
        /// Convert from Metric to English.
        /// </summary>
        public ValueUnitStructure ConvertFromMetricToEnglish(Unit unitType, double value)
        {
            ValueUnitStructure returnValue = new ValueUnitStructure();
            returnValue.Value = value;
            UnitStructure unit;

            if (this.m_UnitLookup.ContainsKey(unitType))
            {
                unit = this.m_UnitLookup[unitType];
                // Inverse of the multiply in ConvertFromEnglishToMetric, e.g. Pressure 68.9476 /
                // 6.89476 = 10.
                returnValue.Value = value / unit.ConversionFactor;
                returnValue.UnitLabel = unit.UnitLabel;
                if (unit.ConvertUnitsFunction != SpecialConversion.None)
                {
                    // toEnglish true selects Celsius-to-Fahrenheit, so Temperature 100 becomes 9 *
                    // 100 / 5 + 32 = 212.
                    returnValue.Value = ExecuteSpecialFunction(unit.ConvertUnitsFunction, returnValue.Value, true);
                }
            }
            else
            {
                returnValue.UnitLabel = CommonViewModel.GetLocalizedContent("UnitConversion_NoneType");
            }

            // Takes the first comma-separated part, the English form.
            returnValue.UnitLabel = CommonViewModel.GetLocalizedContent("UnitConversion_" + returnValue.UnitLabel).Split(',')[0];

            return returnValue;
        }

        /// <summary>
        /// Converts the data to time.
        /// </summary>
        /// <param name="time">The value.</param>
        /// <param name="type">The convert time type.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>Convert value to a time value.</returns>
        public string ConvertDataToTime(double time, ConvertTimeType type, out string unit)
        {
            // Set before any work, so the caller gets the unit label even when the error text is
            // returned.
            unit = CommonViewModel.GetLocalizedContent("UnitConversion_Time");

            // For ConvertSecondsToTime this value is used as is, in seconds.
            double value = Convert.ToDouble(time, CultureInfo.InvariantCulture);
            int hours = 0;
            int minutes = 0;
            int seconds = 0;
            string time24Hours = string.Empty;

            try
            {
                // Hours and minutes are turned into seconds first so one split below serves all
                // three types.
                if (type == ConvertTimeType.ConvertHoursToTime)
                {
                    value = time * 3600;
                }

                if (type == ConvertTimeType.ConverMinutesToTime)
                {
                    value = time * 60;
                }

                // Example: ConvertHoursToTime with 1.5 gives 5400 s, so 1 hour, 5400 % 3600 = 1800
                // / 60 = 30 minutes, 0 seconds, "01:30:00". Hours do not wrap at 24, and casts
                // truncate toward zero, so negative input gives negative parts such as
                // "-01:-30:00".
                hours = (int)(value / 3600);
                minutes = (int)((value % 3600) / 60);
                seconds = (int)(value % 60);

                // D2 pads each part to two digits; hours above 99 print more digits.
                time24Hours = Convert.ToInt32(hours).ToString("D2") + ":" + Convert.ToInt32(minutes).ToString("D2") + ":"
                    + Convert.ToInt32(seconds).ToString("D2");
            }
            catch (Exception)
            {
                // On any exception the localized error text replaces the time string.
                time24Hours = CommonViewModel.GetLocalizedContent("UnitConversion_TimeError");
            }

            return time24Hours;
        }

        /// <summary>
        /// Convert objects to all SAE Units
        /// Used for calibration
        /// </summary>
        public ValueUnitStructure ConvertFromEcm(Unit unitType, double value)
        {
            // Labels and special functions only; the factor is never applied, so values stay in
            // the units they arrive in.
            ValueUnitStructure returnValue = new ValueUnitStructure();
            returnValue.Value = value;
            UnitStructure unit;

            if (this.m_UnitLookup.ContainsKey(unitType))
            {
                unit = this.m_UnitLookup[unitType];
                returnValue.UnitLabel = unit.UnitLabel;
                // Temperature is excluded, so it passes through unscaled; SecondsToHours 7200
                // becomes 2 and frequency units are inverted.
                if ((unit.ConvertUnitsFunction != SpecialConversion.None) && (unit.ConvertUnitsFunction != SpecialConversion.ConvertTemperature))
                {
                    returnValue.Value = ExecuteSpecialFunction(unit.ConvertUnitsFunction, returnValue.Value, false);
                }
            }
            else
            {
                returnValue.UnitLabel = CommonViewModel.GetLocalizedContent("UnitConversion_NoneType");
            }

            // First comma-separated part, as in ConvertFromMetricToEnglish.
            returnValue.UnitLabel = CommonViewModel.GetLocalizedContent("UnitConversion_" + returnValue.UnitLabel).Split(',')[0];

            return returnValue;
        }

        /// <summary>
        /// Executes the special function.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="value">The value.</param>
        /// <param name="toEnglish">if set to <c>true</c> [to English].</param>
        private double ExecuteSpecialFunction(SpecialConversion function, double value, bool toEnglish)
        {
            // Preset to the input so cases without a formula return it unchanged.
            double returnValue = value;

            switch (function)
            {
                case SpecialConversion.ConvertFrequencyMicroSec:
                    // A zero period returns 0 instead of dividing to infinity.
                    if (value != 0.0)
                    {
                        returnValue = 1000000.0 / value;
                    }

                    break;
                case SpecialConversion.ConvertFrequencyMilliSec:
                    if (value != 0.0)
                    {
                        returnValue = 1000.0 / value;
                    }

                    break;
                case SpecialConversion.ConvertFrequencySec:
                    if (value != 0.0)
                    {
                        returnValue = 1.0 / value;
                    }

                    break;
                // Same in both directions; toEnglish is not read here.
                case SpecialConversion.ConvertSecondsToHours:
                    returnValue = value / 3600.0;
                    break;
                case SpecialConversion.ConvertTemperature:
                    // Only this case reads toEnglish: true is Celsius-to-Fahrenheit, false is
                    // Fahrenheit-to-Celsius.
                    if (toEnglish)
                    {
                        returnValue = (((9.0 * value) / 5.0) + 32.0);
                    }
                    else
                    {
                        returnValue = (((value - 32.0) * 5.0) / 9.0);
                    }

                    break;
                // No formula: the value already scaled by the factor is returned unchanged.
                case SpecialConversion.ConvertCCSpeedDelta:
                    break;
                case SpecialConversion.None:
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Each helper rounds the product to three decimals, e.g. InchToMeter(10) is 0.254; the
        /// float product is widened to double for Math.Round, then narrowed back.
        /// </summary>
        public static class ValueConversion
        {
            public static float InchToMeter(float _input)
            {
                return Convert.ToSingle(Math.Round((_input * 0.0254f), 3));
            }

            public static float MeterToInch(float _input)
            {
                return Convert.ToSingle(Math.Round((_input * 39.3701f), 3));
            }

            public static float PoundToKg(float _input)
            {
                return Convert.ToSingle(Math.Round((_input * 0.4536f), 3));
            }

            public static float KgToPound(float _input)
            {
                // The literal is a double, so this product is computed in double, unlike the float
                // multiplies above.
                return Convert.ToSingle(Math.Round(_input * 2.205, 3));
            }
        }
    }

    /// <summary>
    /// Selects how ConvertDataToTime reads its input; ConvertSecondsToTime needs no scaling there.
    /// </summary>
    public enum ConvertTimeType
    {
        ConvertHoursToTime = 0,
        ConverMinutesToTime = 1,
        ConvertSecondsToTime = 2
    }

    /// <summary>
    /// None is 6, not 0, so a default UnitStructure carries ConvertCCSpeedDelta rather than None.
    /// </summary>
    public enum SpecialConversion
    {
        ConvertCCSpeedDelta = 0,
        ConvertFrequencyMicroSec = 1,
        ConvertFrequencyMilliSec = 2,
        ConvertFrequencySec = 3,
        ConvertSecondsToHours = 4,
        ConvertTemperature = 5,
        None = 6
    }

    /// <summary>
    /// Lookup keys for the conversion table; names assigned another member share its number and its
    /// entry.
    /// </summary>
    public enum Unit
    {
        None = 0,
        Angle = 1,
        CruiseControlSpeedDelta = 2,
        Current = 3,
        Distance = 4,
        EngineSpeed = 5,
        Frequency = 6,
        FrequencyMicroseconds = 7,
        FrequencyMilliseconds = 8,
        FrequencySeconds = 9,
        FuelUsed = 10,
        Hours = 11,
        Microseconds = 12,
        Miles = 13,
        Minutes = 14,
        Mpg = 15,
        Acceleration = 16,
        NoUnit = 17,
        Percent = 18,
        Pressure = 19,
        PressureBar = 20,
        PressureMpa = 21,
        PulsesPerMile = 22,
        Ratio = 23,
        RpmPerSecond = 24,
        Seconds = 25,
        SecondsToHours = 26,
        Temperature = 27,
        TireRevolution = 28,
        Torque = 29,
        Vdc = 30,
        VehicleSpeed = 31,
        Volume = 32,
        Weight = 33,
        HorsePower = 34,
        FuelEconomyGas = 35,
        TorquePerSecond = 36,
        /// <summary>
        /// Alias of Weight, so it converts with factor 0.45359 and label "Weight".
        /// </summary>
        LBS = Weight,
        SPEED = VehicleSpeed,
        SpeedMeterPerHour = VehicleSpeed,
        SpeedMilePerHour = VehicleSpeed,
        TireSizeMillimeter = TireRevolution,
        TorqueMetric = Torque,
        VelocityMetric = VehicleSpeed,
        WeightKilogram = Weight,
        WeightMetric = Weight,
        unit_none = None,
        // Names part 005 uses.
        seconds = 37,
        // Units part 003 names that none above is.
        GPH = 38,
        /// <summary>
        /// Values 37 to 48 have no table entry, so conversions return the input with the NoneType
        /// label.
        /// </summary>
        LBhr = 39,
        Mileskwh = 40,
        Counts = 41,
        m3 = 42,
        InchesHg = 43,
        ppmVol = 44,
        K = 45,
        GAS_PRESSURE = 46,
        DIFFERENTIAL_PRESSURE = 47,
        DistanceInMeter = 48
    }
}
