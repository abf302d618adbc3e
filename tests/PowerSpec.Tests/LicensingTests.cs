using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>Licensing from the start: the licence library stand-in refuses everything, and the code's own paths report it.</summary>
	public class LicensingTests
	{
		private static string LicenceFile(StartFixture start, string name)
		{
			return Path.Combine(start.DataPath, "Licence", name);
		}

		[Fact]
		public void EveryStartInitializesLicensingAndListsThisPcNotLicensed()
		{
			using (StartFixture start = new StartFixture())
			{
				var result = start.Run("licence");
				Assert.Equal(0, result.Code);
				// The output begins with the PCID, which is PS followed by six uppercase hex
				// digits, then two spaces and the licence state.
				Assert.Matches(@"^PS[0-9A-F]{6}  Default  Not licensed", result.Output);
				// The first 8 characters of the output are the PCID, and the same PCID is written
				// into License.xml.
				Assert.Contains("PCID=\"" + result.Output.Substring(0, 8) + "\"", File.ReadAllText(LicenceFile(start, "License.xml")));
			}
		}

		[Fact]
		public void AKeyIsRefusedAndOneOfTheWrongLengthOrCheckDigitsNeverReachesTheLibrary()
		{
			using (StartFixture start = new StartFixture())
			{
				string licence = start.Run("licence").Output;
				// A 10-digit key is rejected with exit code 1.
				var tooShort = start.Run("licence", "key", "2401012501");
				Assert.Equal(1, tooShort.Code);
				Assert.StartsWith("Error: ", tooShort.Output);
				// An 18-digit key exits with 0 and the plain listing, unchanged, so the key was
				// not applied.
				var tooLong = start.Run("licence", "key", "240101250101020099");
				Assert.Equal(0, tooLong.Code);
				Assert.Equal(licence, tooLong.Output);
				// A key with this PC's check digits reaches the licence library, which refuses it.
				string digits = start.Run("keycrc", licence.Substring(2, 6) + "24010125010102").Output.Trim();
				Assert.StartsWith(licence.Substring(0, 8) + "  Default  Not licensed, licence invalid", start.Run("licence", "key", "24010125010102" + digits).Output);
			}
		}

		[Fact]
		public void OnlineLicenceAndRegistrationFailOnThisMachineAndLeaveTheLicenceFile()
		{
			using (StartFixture start = new StartFixture())
			{
				start.Run("licence");
				// The bytes are captured before the online calls so they can be compared
				// afterwards.
				byte[] licence = File.ReadAllBytes(LicenceFile(start, "License.xml"));
				var online = start.Run("licence", "online");
				var registration = start.Run("licence", "registration", "jdoe", "2030-01-01");
				Assert.Equal(1, online.Code);
				Assert.Contains("ConnectFailure", online.Output);
				Assert.Equal(1, registration.Code);
				Assert.Contains("ConnectFailure", registration.Output);
				// Byte-for-byte equality shows that the failed calls did not rewrite the file.
				Assert.Equal(licence, File.ReadAllBytes(LicenceFile(start, "License.xml")));
			}
		}

		[Fact]
		public void RegistrationIsWrittenWithItsCrcReadBackAndAChangedFileIsCorrupt()
		{
			using (StartFixture start = new StartFixture())
			{
				// The output lists the six fields separated by two spaces, followed by the PCID.
				var written = start.Run("register", "jdoe", "John", "Doe", "john@example.com", "ACME", "555-0100");
				Assert.Equal(0, written.Code);
				Assert.StartsWith("jdoe  John Doe  john@example.com  ACME  555-0100  PS", written.Output);
				Assert.Equal(written.Output, start.Run("register").Output);

				string registration = LicenceFile(start, "Registration.xml");
				File.WriteAllText(registration, File.ReadAllText(registration).Replace("John", "Jane"));
				// Standard error is redirected in this process; the assertion on report below only
				// holds if start.Run runs the program in this same process.
				TextWriter error = Console.Error;
				StringWriter report = new StringWriter();
				Console.SetError(report);
				try
				{
					var changed = start.Run("register");
					Assert.Equal(1, changed.Code);
					Assert.Equal("Error: The licence or registration is invalid.", changed.Output.Trim());
				}
				finally
				{
					// Restored in finally so that later tests write to the real standard error.
					Console.SetError(error);
				}
				Assert.Equal("Licence: The licence or registration is invalid.", report.ToString().Trim());
			}
		}

		[Fact]
		public void AHandheldEntryInLicenseXmlOpensNoLicenceGate()
		{
			using (StartFixture start = new StartFixture())
			{
				SpecTests.PutInTemplate(start);
				start.Run(new[] { "spec", "new", "Plain" }.Concat(SpecTests.Answers).ToArray());
				string file = LicenceFile(start, "License.xml");
				// A device entry for PS123456 is inserted before the closing Devices tag.
				File.WriteAllText(file, File.ReadAllText(file).Replace("</Devices>", "<Device PCID=\"PS123456\" Machine=\"QC5200\" License=\"AAAA\" LastValidation=\"0001-01-01T00:00:00\" /></Devices>"));
				// Without this recomputed check, the edited file would be rejected as corrupt, as
				// the registration test shows.
				Assert.Equal(0, start.Run("crc", file, "LicenseInformation").Code);
				// Splitting on '\n' may leave '\r' at the line ends, which is why the second line
				// is trimmed.
				string[] licences = start.Run("licence").Output.Trim().Split('\n');
				Assert.Equal(2, licences.Length);
				// The second line is expected to start with this PC's PCID, not with the PS123456
				// written into the entry.
				Assert.Equal(licences[0].Substring(0, 8) + "  PowerSpec  Not licensed, licence expired", licences[1].Trim());
				Assert.Equal("This spec may not be transferred without a licence.", start.Run("--demo", "spec", "transfer", "1").Output.Trim());
			}
		}

		[Fact]
		public void RecoveryRewritesReadsAndRemovesTheLicenceFiles()
		{
			using (StartFixture start = new StartFixture())
			{
				string pcid = start.Run("licence").Output.Substring(0, 8);
				start.Run("register", "jdoe", "John", "Doe", "john@example.com", "ACME", "555-0100");
				File.Delete(LicenceFile(start, "License.xml"));
				var written = start.Run("licence", "default");
				Assert.Equal(0, written.Code);
				// Carriage returns are removed so the check holds with either newline style.
				Assert.StartsWith(pcid + "    no licence\nHardware: ", written.Output.Replace("\r", string.Empty));
				Assert.Equal(written.Output, start.Run("licence", "hardware").Output);
				Assert.Equal("Registration.xml removed", start.Run("licence", "unregister").Output.Trim());
				Assert.Equal("License.xml removed", start.Run("licence", "recover").Output.Trim());
				Assert.False(File.Exists(LicenceFile(start, "License.xml")));
				Assert.Equal(1, start.Run("licence", "key").Code);
			}
		}

		[Fact]
		public void OnlineRegistrationByKeyIsRefusedByTheWebPortal()
		{
			using (StartFixture start = new StartFixture())
			{
				var signup = start.Run("licence", "signup", "jdoe", "John", "Doe", "john@example.com", "ACME", "555-0100");
				Assert.Equal(1, signup.Code);
				Assert.Contains("ConnectFailure", signup.Output);
				Assert.Contains("ConnectFailure", start.Run("licence", "user", "jdoe").Output);
				// Without the expiry date, the command prints its usage and exits with 1.
				var missing = start.Run("licence", "registration", "jdoe");
				Assert.Equal(1, missing.Code);
				Assert.StartsWith("Usage: licence ", missing.Output);
			}
		}

		[Fact]
		public void LicenceAdministrationIsRefusedByOracleAndByTheWebPortal()
		{
			using (StartFixture start = new StartFixture())
			{
				var oracle = start.Run("licence", "admin", "oracle", "Name", "Doe");
				Assert.Equal(1, oracle.Code);
				Assert.Contains("ORA-12541", oracle.Output);
				var web = start.Run("licence", "admin", "web", "Pcid", "PS000000");
				Assert.Equal(1, web.Code);
				Assert.Contains("ConnectFailure", web.Output);
				Assert.Contains("ORA-12541", start.Run("licence", "admin", "oracle", "insert", "adm", "PS000000", "j@example.com", "2", "2030-01-01").Output);
				Assert.Contains("ConnectFailure", start.Run("licence", "admin", "web", "delete", "adm", "PS000000", "2").Output);
				Assert.Equal(1, start.Run("licence", "admin", "web", "list").Code);
			}
		}

		[Fact]
		public void WebDeleteAndUpdateSendTheAdminsIdThePcidsAndTheVersionEachUnderItsName()
		{
			using (StartFixture start = new StartFixture())
			using (HttpListener listener = new HttpListener())
			{
				// The back end where the access point's configuration puts it: it records each request and answers the
				// duplicate check with no content (no licences on the new PCID), the rest with an error, so no page is awaited.
				listener.Prefixes.Add("http://127.0.0.1:8089/");
				// The listener must be running before the first command so that no request is
				// refused.
				listener.Start();
				List<string> requests = new List<string>();
				Task.Run(() =>
				{
					while (listener.IsListening)
					{
						HttpListenerContext context = listener.GetContext();
						// RawUrl includes both the path and the query string, which the assertions
						// below compare.
						requests.Add(context.Request.RawUrl);
						// 204 answers the duplicate check with no content; every other request
						// gets 500.
						context.Response.StatusCode = context.Request.RawUrl.Contains("pcid_information") ? 204 : 500;
						context.Response.Close();
					}
				});
				var delete = start.Run("licence", "admin", "web", "delete", "adm1", "PS000001", "2");
				Assert.Equal(1, delete.Code);
				// "(500)" appears in the WebException message the program prints.
				Assert.Contains("(500)", delete.Output);
				// The delete URL carries only adminid and pcid; the licence type "2" is not sent.
				Assert.EndsWith("/admin_delete_license.jsp?adminid=adm1&pcid=PS000001", requests.Last());
				Assert.Equal(1, start.Run("licence", "admin", "web", "update", "adm1", "PS000001", "jdoe@example.com", "2", "PS000002").Code);
				// The e-mail's @ is encoded as %40. pcid is the new PCID and oldpcid the old one;
				// owner and distributor go out empty; expdate may take any non-empty value.
				Assert.Matches(@"/admin_update_license\.jsp\?uid=jdoe%40example\.com&pcid=PS000002&adminid=adm1&owner=&distributor=&lictype=2&expdate=[^&]+"
					+ @"&version=[0-9]+\.[0-9.]+&oldadminid=adm1&oldpcid=PS000001$", requests.Last());
			}
		}
	}
}
