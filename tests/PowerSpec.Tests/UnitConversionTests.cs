/*
 * Checks unit conversion through the convert command and, for temperature, through the shared
 * UnitConversionManager instance directly.
 */
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Xunit;
using Converter = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class UnitConversionTests
	{
		[Fact]
		public void ConvertCommandGivesValueAndEnglishText()
		{
			using (StartFixture start = new StartFixture())
			{
				// 60 mph × 1.609344 = 96.56064, shown as 96.56 km/h. 1000 pulses per mile ÷
				// 1.609344 ≈ 621.37 per km. 3725 s = 3600 + 120 + 5, so 01:02:05.
				Assert.Equal("96.56 km/h", start.Run("convert", "60", "VehicleSpeed", "english").Output.Trim());
				Assert.Equal("621.37 pulses/km", start.Run("convert", "1000", "PulsesPerMile", "english").Output.Trim());
				Assert.Equal("01:02:05 hh:mm:ss", start.Run("convert", "3725", "seconds").Output.Trim());
			}
		}

		[Fact]
		public void MetricToEnglishDividesAndTakesTheFirstLabel()
		{
			using (StartFixture start = new StartFixture())
			{
				Assert.Equal("60 mph", start.Run("convert", "96.56064", "VehicleSpeed", "metric").Output.Trim());
			}
		}

		[Fact]
		public void TemperatureUsesItsSpecialFunctionBothWays()
		{
			using (StartFixture start = new StartFixture())
			{
				start.Run("help");
				// (212 − 32) × 5/9 = 100, compared to six decimal places.
				Assert.Equal(100, Converter.Instance.ConvertFromEnglishToMetric(Unit.Temperature, 212).Value, 6);
				Assert.Equal(212, Converter.Instance.ConvertFromMetricToEnglish(Unit.Temperature, 100).Value, 6);
			}
		}

		[Fact]
		public void HoursAndMinutesBecomeTimeAndAUnitOutsideTheTableKeepsItsValue()
		{
			using (StartFixture start = new StartFixture())
			{
				// 1.5 h = 5400 s and 2.5 min = 150 s before formatting as time.
				Assert.Equal("01:30:00 hh:mm:ss", start.Run("convert", "1.5", "hours").Output.Trim());
				Assert.Equal("00:02:30 hh:mm:ss", start.Run("convert", "2.5", "minutes").Output.Trim());
				Assert.Equal("5", start.Run("convert", "5", "None").Output.Trim());
			}
		}
	}
}
