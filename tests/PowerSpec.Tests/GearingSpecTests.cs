using System.Linq;

using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class GearingSpecTests
	{
		/// <summary>The China assessment of "gearing china" is stored in GearingSpecDatabase_China, listed
		/// for the session's engine manufacturer, read back through the China surrogates and deleted.</summary>
		[Fact]
		public void ChinaGearingSpecIsSavedLoadedAndDeleted()
		{
			using (StartFixture start = new StartFixture())
			{
				string[] china = { "--market", "East_Asia", "gearingspec" };
				var saved = start.Run(china.Concat(new[] { "save", "Tractor", "application=LORVATRO_TractorFlatbed", "emission=NS5", "weight=49", "maxspeed=100" }).Concat(GearingTests.Chassis).ToArray());
				Assert.Equal("Gearing spec saved: Tractor", saved.Output.Trim());
				Assert.Equal("1\tTractor\tEast_Asia\t9.1.0.24", start.Run(china.Concat(new[] { "list" }).ToArray()).Output.Trim());
				Assert.Equal("Tractor\tISL8.9\t375 hp\t1500 N-m\t9.1.0.24", start.Run(china.Concat(new[] { "show", "1" }).ToArray()).Output.Trim());
				Assert.Equal(string.Empty, start.Run("gearingspec", "list").Output.Trim());
				Assert.Equal("Gearing spec 1 deleted.", start.Run(china.Concat(new[] { "delete", "1" }).ToArray()).Output.Trim());
				Assert.Equal(string.Empty, start.Run(china.Concat(new[] { "list" }).ToArray()).Output.Trim());
			}
		}
	}
}
