/*
 * Round-trips gearing specs through the gearingspec command of the program that StartFixture
 * starts. One test saves, lists, shows, exports, deletes and re-imports a spec under the East_Asia
 * market. The other builds a 5.5-version spec file by hand, serializes it as XML, stamps its CRC
 * and imports it, so that the upgrade path runs. Both tests check only the trimmed console output,
 * so any change to the wording or tab layout of these commands breaks them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class GearingSpecTests
	{
		/// <summary>The China assessment of "gearing china" is stored in GearingSpecDatabase_China, listed
		/// for the session's engine manufacturer, read back through the China surrogates, exported, deleted and imported.</summary>
		[Fact]
		public void ChinaGearingSpecIsSavedLoadedAndDeleted()
		{
			using (StartFixture start = new StartFixture())
			{
				// Every call below repeats these market arguments. Specs are kept per market, so
				// the same list run without them comes back empty, as the check further down
				// shows.
				string[] china = { "--market", "East_Asia", "gearingspec" };
				var saved = start.Run(china.Concat(new[] { "save", "Tractor", "application=LORVATRO_TractorFlatbed", "emission=NS5", "weight=49", "maxspeed=100" }).Concat(GearingTests.Chassis).ToArray());
				Assert.Equal("Gearing spec saved: Tractor", saved.Output.Trim());
				// The list line holds id, name, market and program version, tab-separated. Show,
				// export and delete below all use this id 1.
				Assert.Equal("1\tTractor\tEast_Asia\t9.1.0.24", start.Run(china.Concat(new[] { "list" }).ToArray()).Output.Trim());
				Assert.Equal("Tractor\tISL8.9\t375 hp\t1500 N-m\t9.1.0.24", start.Run(china.Concat(new[] { "show", "1" }).ToArray()).Output.Trim());
				Assert.Equal(string.Empty, start.Run("gearingspec", "list").Output.Trim());
				string file = Path.Combine(start.DataPath, "Tractor.par");
				Assert.Equal("Specs exported to " + file, start.Run(china.Concat(new[] { "export", "1", file }).ToArray()).Output.Trim());
				Assert.Equal("Gearing spec 1 deleted.", start.Run(china.Concat(new[] { "delete", "1" }).ToArray()).Output.Trim());
				Assert.Equal(string.Empty, start.Run(china.Concat(new[] { "list" }).ToArray()).Output.Trim());
				// The China file's CRC is checked under its own root (ChinaGearingSpecDB).
				Assert.Equal("Tractor: Success", start.Run(china.Concat(new[] { "import", file }).ToArray()).Output.Trim());
			}
		}

		/// <summary>A 5.5 gearing spec file (GearingSpecDB, its profile answers and calculation data, with its
		/// CRC) is imported through UpgradeGearingSpec.UpgradeTo6_0Spec: the old answers become the 6.x US
		/// model, the rating and torque taken by their places in the 5.5 rating list.</summary>
		[Fact]
		public void FiveFiveGearingSpecFileIsUpgradedOnImport()
		{
			using (StartFixture start = new StartFixture())
			{
				ProfileTests.Seed(start, new[]
				{
					"INSERT INTO Engine_Fuel_Rating_5_5 VALUES('ISV5.0',250,650,'FR8')",
					"INSERT INTO Engine_Fuel_Rating_5_5 VALUES('ISV5.0',300,860,'FR9')",
					"INSERT INTO Engine_Fuel_Rating VALUES('ISV5.0',300,'Original',860,2600,'FR9',800,'1800')",
				});
				// Builds one stored answer from a question id and its English-unit value.
				Func<QuestionId, int, Profile> answer = (id, value) => new Profile { QuestionId = (int)id, EnglishValue = value };
				GearingSpec old = new GearingSpec(new GearingSpecInformation("Van55", DateTime.Now, "5.5.0.1", "US_Canada", "EN"))
				{
					Profile = new List<Profile>
					{
						answer(QuestionId.Engine, (int)EngineType.Isv), answer(QuestionId.ApplicationType, 1), answer(QuestionId.VehicleWeight, 30000),
						answer(QuestionId.Offroad, 1), answer(QuestionId.Highway, 1), answer(QuestionId.EngineRating, 1), answer(QuestionId.EngineTorque, 0),
						answer(QuestionId.IntendedCruiseSpeed, 60), answer(QuestionId.Gauge, 1), answer(QuestionId.TransmissionStatus, 0),
					},
					GearingData = new CalculationAnswerStructure { AxleRatio = 4.1, TopGearRatio = 1, GearDownRatio = 1.2, TireSize = 500, NumberOfGear = "6" },
				};
				GearingSpecDB file = new GearingSpecDB { m_Version = "5.5.0.1" };
				file.AddItem(old);
				string path = Path.Combine(start.DataPath, "Van55.par");
				// The writer is closed before CrcFile runs, so the CRC is taken over the complete
				// XML. Serializing after stamping would rewrite the file the import checks.
				using (StreamWriter writer = new StreamWriter(path))
				{
					new XmlSerializer(typeof(GearingSpecDB)).Serialize(writer, file);
				}
				new SecurityService().CrcFile(path, "GearingSpecDB");
				var run = start.Run("gearingspec", "import", path);
				Assert.Equal("Van55: Success", run.Output.Trim());
				// The answer EngineRating=1 comes out as 300 hp and 860 lb-ft. That is the second
				// of the two seeded 5.5 rows, and the current Engine_Fuel_Rating row holds the
				// same values.
				Assert.Equal("Van55\tIsv\t300 hp\t860 lb-ft\t9.1.0.24", start.Run("gearingspec", "show", "1").Output.Trim());
			}
		}
	}
}
