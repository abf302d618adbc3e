/*
 * Converts one number, either into a time for hours, minutes or seconds, or between English and
 * metric for a named unit. Both go through the shared conversion manager and print the result
 * followed by its unit label.
 */
using System;
using System.Globalization;

using Torlalor.LorvoRix.Common.UnitConversionManager;
using Converter = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>convert VALUE UNIT english|metric, or convert VALUE hours|minutes|seconds.</summary>
		private static int Convert(string[] args)
		{
			if (args.Length < 2)
			{
				return Usage("convert");
			}
			double value = double.Parse(args[0], CultureInfo.InvariantCulture);
			string unit;
			// Time names are checked first, so "hours", "minutes" and "seconds" are never parsed
			// as a Unit.
			switch (args[1].ToLowerInvariant())
			{
				case "hours":
					Console.WriteLine(Converter.Instance.ConvertDataToTime(value, ConvertTimeType.ConvertHoursToTime, out unit) + " " + unit);
					return 0;
				case "minutes":
					Console.WriteLine(Converter.Instance.ConvertDataToTime(value, ConvertTimeType.ConverMinutesToTime, out unit) + " " + unit);
					return 0;
				case "seconds":
					Console.WriteLine(Converter.Instance.ConvertDataToTime(value, ConvertTimeType.ConvertSecondsToTime, out unit) + " " + unit);
					return 0;
			}
			// An unknown unit name makes Enum.Parse throw; Run's catch prints the error and
			// returns 1.
			Unit unitType = (Unit)Enum.Parse(typeof(Unit), args[1], true);
			// Without a third argument, or with anything but "metric", the value is taken as
			// English and converted to metric.
			bool toMetric = args.Length < 3 || args[2].ToLowerInvariant() != "metric";
			ValueUnitStructure result = toMetric
				? Converter.Instance.ConvertFromEnglishToMetric(unitType, value)
				: Converter.Instance.ConvertFromMetricToEnglish(unitType, value);
			// The value is rounded to two decimals in invariant culture, so 3.14159 prints as
			// "3.14" followed by the label.
			Console.WriteLine(Math.Round(result.Value, 2).ToString(CultureInfo.InvariantCulture) + " " + result.UnitLabel);
			return 0;
		}
	}
}
