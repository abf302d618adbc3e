using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Torlalor.LorvoRix.Common.SecurityServices;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Specs = Torlalor.LorvoRix.PowerSpec.SpecManagement;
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
		/// (Idle_Shutdown_Enable 0; the template's default is 1), also after a record whose system name the 4.2 names lack,
		/// which is skipped. Without --market: every part runs as US_Canada.</summary>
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
				string pcid = Torlalor.LorvoRix.Common.Licensing.LicenseManager.LicenseInstance.LicenseList[0].Pcid;
				FeatureSpecDB file42 = new FeatureSpecDB { m_Version = "4.2.0.0" };
				file42.AddItem(new FeatureSpec42
				{
					// A hot spec for this PC and another, this PC first; the passwords, encrypted, in the slots CEHotSpecExporter writes.
					m_Info = new FeatureSpecInfo { m_SpecTitle = "Old", m_SpecID = "PC000001-1", m_PSVersion = "4.2.0.0", IsHotSpec = true, m_PCID = pcid + "|PC2",
						m_ExpirationDate = "01/01/2000 00:00:00|12/31/2099 00:00:00", Passwords = new[] { "Master", "NewMaster", "NewReset" }.Select(text => { System.Text.StringBuilder encrypted; new SecurityService().EncryptString(text, out encrypted); return encrypted.ToString(); }).ToArray() },
					m_ProfileAnswer = new ProfileAnswer(answers),
					m_SpecData = new SpecData(new[] { new SpecValueStructure("Newer_Parameter", "9999", "5", "0"), new SpecValueStructure(SystemName42.Idle_Shutdown_Enable.ToString(), ((int)SystemName42.Idle_Shutdown_Enable).ToString(), "0", "0") }),
				});
				string file = Path.Combine(start.DataPath, "old.par");
				using (StreamWriter writer = new StreamWriter(file))
				{
					new XmlSerializer(typeof(FeatureSpecDB)).Serialize(writer, file42);
				}
				new SecurityService().CrcFile(file, "FeatureSpecDB");

				Assert.Equal("Imported: Old", start.Run("spec", "import", file).Output.Trim());
				Assert.StartsWith("1\tOld\tB67N_2018\t9.1.0.24\thot\t" + pcid + "\n", start.Run("spec", "list").Output.Replace("\r", string.Empty));
				Assert.Contains("  Idle_Shutdown_Enable = 0", start.Run("spec", "show", "1").Output);
				string msg;
				Specs.SpecInformation info = Specs.SpecManager.Instance.EngineSpecManager.GetSpecFromDatabase(1, out msg).SpecInfo;
				Assert.Equal(new[] { "Master", "NewMaster", "NewReset" }, new[] { info.MasterPassword, info.NewMasterPassword, info.NewResetPassword });
			}
		}

		/// <summary>Writes blobs (@p0, @p1, ..) into the user database.</summary>
		private static void Store(StartFixture start, string sql, params byte[][] blobs)
		{
			using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + Path.Combine(start.DataPath, "PowerSpec_User_Data.sdf")))
			{
				connection.Open();
				SqlCeCommand command = new SqlCeCommand(sql, connection);
				for (int i = 0; i < blobs.Length; i++)
				{
					command.Parameters.Add("@p" + i, System.Data.SqlDbType.VarBinary, blobs[i].Length).Value = blobs[i];
				}
				command.ExecuteNonQuery();
			}
		}

		/// <summary>Specs stored by 6.1.1.0 (in its layout: the parameters without IsTransferrable, the spec information
		/// without the speed and torque option) are updated: an X12 platform spec gets the X15_EF engine and its
		/// parameters keep their values in the layout of the program's version; an ISX15 (EPA 2013) gearing spec its
		/// X15 series; both the program's version.</summary>
		[Fact]
		public void SixOneSpecsAreUpdated()
		{
			using (StartFixture start = new StartFixture())
			{
				SpecTests.PutInTemplate(start);
				SpecTests.Sql(start, "PowerSpec_Program_Data.sdf", "INSERT INTO SpecTemplateMapping VALUES ('X15_EF', '2018_B67N')");
				start.Run(new[] { "spec", "new", "Old" }.Concat(SpecTests.Answers).ToArray());
				string msg;
				Specs.FeatureSpec spec = Specs.SpecManager.Instance.EngineSpecManager.GetSpecFromDatabase(1, out msg);
				spec.SpecInfo.SpecVersion = "6.1.1.0";
				spec.Profile[0].EnglishValue = 38;
				BinaryFormatter formatter = new BinaryFormatter();
				// The 6.1 layout of the parameters: each its id, value and AllowTransfer.
				byte[] empty = formatter.ToByteArray(new List<Specs.TemplateStructure>());
				MemoryStream parameters = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(parameters);
				writer.Write(empty, 0, empty.Length - 4);
				writer.Write(spec.Parameters.Count);
				foreach (Specs.TemplateStructure parameter in spec.Parameters)
				{
					writer.Write(parameter.SystemNameId);
					writer.Write(parameter.SystemNameId == 639 ? 70.0 : parameter.Value);
					writer.Write(parameter.AllowTransfer);
				}
				Store(start, "UPDATE EngineSpecDatabase SET Spec_Info = @p0, Profile = @p1, Parameters = @p2, Version = '6.1.1.0'",
					formatter.ToByteArray(spec.SpecInfo), formatter.ToByteArray(spec.Profile), parameters.ToArray());
				Assert.Contains("  Prog_Shift_Max_Vehicle_Speed = 70", start.Run("spec", "show", "1").Output);
				Assert.Equal("Spec 1 updated: Old (X15_EF, 9.1.0.24)", start.Run("spec", "update", "1").Output.Trim());
				Assert.Contains("  Prog_Shift_Max_Vehicle_Speed = 70", start.Run("spec", "show", "1").Output);

				start.Run("gearingspec", "save", "Haul", "ISX15_EPA2013", "450", "1650", "80000", "65");
				Specs.USGearingSpec gearing = new Specs.GearingSpecManager().GetUSSpecFromDatabase(1);
				gearing.SpecInfo.Version = "6.1.1.0";
				Store(start, "UPDATE GearingSpecDatabase SET Spec_Info = @p0, Version = '6.1.1.0'", formatter.ToByteArray(gearing.SpecInfo));
				Assert.Equal("Gearing spec 1 updated: Haul (ISX15_Performance, X15_Performance, 9.1.0.24)", start.Run("gearingspec", "update", "1").Output.Trim());
			}
		}
	}
}
