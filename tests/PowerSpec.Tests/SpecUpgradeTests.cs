using System.IO;
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec;
using Xunit;
using FeatureSpec42 = Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.FeatureSpec;
using SystemName42 = Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.SystemName;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class SpecUpgradeTests
	{
		/// <summary>A 4.2 spec file (root Version below 5.0, 4.2 system and question names) goes through
		/// SpecUpgradeManager: its names are mapped by SystemNameMap.SystemNameId_42 and
		/// ProfileConfiguration.Question_Text_42, and the upgraded spec is stored with the file's value
		/// (Idle_Shutdown_Enable 0; the template's default is 1).</summary>
		[Fact]
		public void A42SpecFileIsUpgradedStoredAndListed()
		{
			using (StartFixture start = new StartFixture())
			{
				SpecTests.PutInTemplate(start);
				ProfileQuestion[] names = { ProfileQuestion.ENGINE_TYPE, ProfileQuestion.EMISSION, ProfileQuestion.EPA_2013 };
				QuestionId[] questions = { QuestionId.SPEC_FOR_DELIVERY, QuestionId.SPEC_FOR_EMISSION, QuestionId.EmissionType };
				QuestionAnswerStructure[] answers = new QuestionAnswerStructure[names.Length];
				for (int i = 0; i < names.Length; i++)
				{
					SpecTests.Sql(start, "PowerSpec_Program_Data.sdf", "UPDATE ProfileConfiguration SET Question_Text_42 = '" + names[i] + "' WHERE Question_Id = " + (int)questions[i]);
					answers[i] = new QuestionAnswerStructure { ProfileQuestionID = names[i], Answer = 0 };
				}
				// The emission type is a choice, as the 4.2 answer is (the first: NS3).
				SpecTests.Sql(start, "PowerSpec_Program_Data.sdf", "UPDATE ProfileConfiguration SET Data_Type = 1, Selections = 'NS3' WHERE Question_Id = " + (int)QuestionId.EmissionType);
				SpecTests.Sql(start, "EcmConfig.sdf", "UPDATE SystemNameMap SET SystemNameId_42 = " + (int)SystemName42.Idle_Shutdown_Enable + " WHERE System_Name_ID = 70");
				FeatureSpecDB file42 = new FeatureSpecDB { m_Version = "4.2.0.0" };
				file42.AddItem(new FeatureSpec42
				{
					m_Info = new FeatureSpecInfo { m_SpecTitle = "Old", m_SpecID = "PC000001-1", m_PSVersion = "4.2.0.0" },
					m_ProfileAnswer = new ProfileAnswer(answers),
					m_SpecData = new SpecData(new[] { new SpecValueStructure(SystemName42.Idle_Shutdown_Enable.ToString(), ((int)SystemName42.Idle_Shutdown_Enable).ToString(), "0", "0") }),
				});
				string file = Path.Combine(start.DataPath, "old.par");
				using (StreamWriter writer = new StreamWriter(file))
				{
					new XmlSerializer(typeof(FeatureSpecDB)).Serialize(writer, file42);
				}
				new SecurityService().CrcFile(file, "FeatureSpecDB");

				Assert.Equal("Imported: Old", start.Run("--market", "US_Canada", "spec", "import", file).Output.Trim());
				Assert.StartsWith("1\tOld\tB67N_2018\t9.1.0.24", start.Run("spec", "list").Output);
				Assert.Contains("  Idle_Shutdown_Enable = 0", start.Run("spec", "show", "1").Output);
			}
		}
	}
}
