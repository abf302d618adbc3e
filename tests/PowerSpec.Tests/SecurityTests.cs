/*
 * Runs the program's security commands in a data folder of the test's own and checks the same
 * services in-process: CRC stamping and checking of XML and text files, string encryption, check
 * digits for keys, usage answers to wrong arguments, and library integrity. Each Run puts the data
 * folder in front of the arguments and returns the exit code with the captured console text.
 */
using System;
using System.IO;
using System.Security;
using System.Text;

using OSWrapper;
using Torlalor.LorvoRix.Common.SecurityServices;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class SecurityTests
	{
		[Fact]
		public void CommandsStampAndValidateCrcAndEncryptDecryptAndGiveCheckDigits()
		{
			using (StartFixture start = new StartFixture())
			{
				string file = Path.Combine(start.DataPath, "License.xml");
				// The CRC attribute starts empty; crc fills it for LicenseInformation and crc
				// check reads it back from the same file, so these two runs must stay in this
				// order.
				File.WriteAllText(file, "<Root><LicenseInformation CRC=\"\"><Key>A1</Key></LicenseInformation></Root>");
				Assert.Equal(0, start.Run("crc", file, "LicenseInformation").Code);
				Assert.Equal("CRC valid", start.Run("crc", "check", file, "LicenseInformation").Output.Trim());

				string cipher = start.Run("encrypt", "Secret 1").Output.Trim();
				Assert.NotEqual("Secret 1", cipher);
				Assert.Equal("Secret 1", start.Run("decrypt", cipher).Output.Trim());
				// Only the form is checked: six digits for this twenty-digit key text.
				Assert.Matches("^[0-9]{6}$", start.Run("keycrc", "12345620261213202612").Output.Trim());
			}
		}

		[Fact]
		public void PcidCrcIsTheCrc32OfTheTextPaddedToTenDigits()
		{
			using (StartFixture start = new StartFixture())
			{
				// Reflected CRC-32: start at all ones, XOR in each byte and shift eight times,
				// folding in 0xEDB88320 when the low bit was set, then invert. A uint has at most
				// ten digits (4294967295), so D10 only adds leading zeros.
				uint crc = 0xFFFFFFFF;
				foreach (byte b in Encoding.ASCII.GetBytes("PS000003"))
				{
					crc ^= b;
					for (int bit = 0; bit < 8; bit++)
					{
						crc = (crc >> 1) ^ ((crc & 1) != 0 ? 0xEDB88320 : 0);
					}
				}
				Assert.Equal((~crc).ToString("D10"), start.Run("crc", "pcid", "PS000003").Output.Trim());
			}
		}

		[Fact]
		public void CommandsGivenWronglyPrintTheirUsageAndAnswerOne()
		{
			using (StartFixture start = new StartFixture())
			{
				foreach (string[] command in new[] { new[] { "keycrc" }, new[] { "encrypt" }, new[] { "decrypt" }, new[] { "crc", "/tmp/spec.xml" }, new[] { "crc", "check", "/tmp/spec.xml" },
					new[] { "convert", "60" }, new[] { "register", "a", "b", "c" }, new[] { "licence", "bogus" },
					new[] { "licence", "admin", "oracle", "Name" }, new[] { "licence", "admin", "web", "delete", "PS000001", "2" } })
				{
					var run = start.Run(command);
					Assert.Equal(1, run.Code);
					Assert.StartsWith("Usage: " + command[0] + " ", run.Output);
				}
			}
		}

		[Fact]
		public void ChangedXmlOrMissingCrcFailsValidationAndWrongCipherFailsDecryption()
		{
			using (StartFixture start = new StartFixture())
			{
				start.Run("help");
				ISecurityService security = new SecurityService();
				string file = Path.Combine(start.DataPath, "Spec.xml");
				File.WriteAllText(file, "<Root><FeatureSpecDB CRC=\"\"><Rating>400</Rating></FeatureSpecDB></Root>");
				security.CrcFile(file, "FeatureSpecDB");
				Assert.True(security.ValidateFileCrc(file, "FeatureSpecDB"));
				// Changing the rating after stamping breaks the CRC; stamping again makes the
				// edited file valid.
				File.WriteAllText(file, File.ReadAllText(file).Replace("400", "450"));
				Assert.False(security.ValidateFileCrc(file, "FeatureSpecDB"));
				Assert.True(security.CrcFile(file, "FeatureSpecDB"));
				Assert.True(security.ValidateFileCrc(file, "FeatureSpecDB"));
				string plain = Path.Combine(start.DataPath, "Spec.txt");
				File.WriteAllText(plain, "#CRC=0\nRating 400\n");
				// A text file keeps its CRC in the #CRC= header line, and stamping leaves the
				// lines after it as they were.
				Assert.True(security.CrcFile(plain));
				Assert.True(security.ValidateFileCrc(plain));
				Assert.EndsWith("\nRating 400\n", File.ReadAllText(plain));
				File.WriteAllText(file, "<Root><FeatureSpecDB><Rating>400</Rating></FeatureSpecDB></Root>");
				Assert.False(security.ValidateFileCrc(file, "FeatureSpecDB"));

				StringBuilder text;
				Assert.False(security.DecryptString("not hex", out text));
			}
		}

		[Fact]
		public void IntegrityCheckRejectsAChangedLibrary()
		{
			using (StartFixture start = new StartFixture())
			{
				start.Run("help");
				string library = Path.Combine(start.DataPath, "PowerSpecLibrary(PC).dll");
				File.Copy("PowerSpecLibrary(PC).dll", library);
				OSAntiTampering.checkIntegrityByFile(library, "PowerSpecLibrary(PC).dll.v");
				byte[] bytes = File.ReadAllBytes(library);
				// Flipping every bit of the middle byte (byte 500 of a 1000-byte file) changes the
				// content but not the length, and checkIntegrityByFile then throws.
				bytes[bytes.Length / 2] ^= 0xFF;
				File.WriteAllBytes(library, bytes);
				Assert.Throws<SecurityException>(() => OSAntiTampering.checkIntegrityByFile(library, "PowerSpecLibrary(PC).dll.v"));
			}
		}
	}
}
