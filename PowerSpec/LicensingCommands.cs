using System;
using System.Globalization;
using System.IO;

using Torlalor.LorvoRix.Common.Licensing;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>
		/// Initializes licensing on the licence folder in the data folder, as the host did on every
		/// start, and reports its answer; the answer is never bypassed.
		/// </summary>
		static partial void StartLicensing()
		{
			string licencePath = Path.Combine(DataPath, "Licence");
			Directory.CreateDirectory(licencePath);
			string portal;
			LicenseManager licensing = LicenseManager.LicenseInstance;
			licensing.PortalUrl = Options.TryGetValue("--portal", out portal) ? portal : "http://127.0.0.1:8089/powerspec";
			// Registration data of an earlier start in this process belongs to another data folder.
			licensing.RegistrationDetail = null;
			try
			{
				licensing.Initialize(licencePath, typeof(Program).Assembly.GetName().Version.ToString(), LicensingEnvironment());
				Console.Error.WriteLine("Licence: " + (licensing.LicenseList.Count > 0 ? licensing.LicenseList[0].StatusMessage : string.Empty));
			}
			catch (LicenseException exception)
			{
				LoggingManager.Logger.Log(LoggingLevels.Error, exception);
				Console.Error.WriteLine("Licence: " + exception.Message);
			}

			Add("licence", "licence [key KEY | online | verify | registration USERID EXPIRY | admin web|oracle CRITERIA TEXT]: the licence list (PCID, type, status); "
				+ "enters a key, fetches the licence or the registration's licence from the portal, or searches the licence administration (CRITERIA: Pcid, UserId, Name, Region)", Licence);
			Add("register", "register [USERID FIRST LAST EMAIL COMPANY PHONE]: writes the registration of this PC, then shows it as read back", Register);
		}

		private static int Licence(string[] args)
		{
			LicenseManager licensing = LicenseManager.LicenseInstance;
			switch (args.Length == 0 ? string.Empty : args[0])
			{
				case "":
					break;
				case "key":
					licensing.GetLicenseManually(args[1]);
					break;
				case "online":
					licensing.GetLicenseOnline();
					break;
				case "verify":
					Console.WriteLine("Verified: " + licensing.VerifyLicensePeriodically());
					break;
				case "registration":
					licensing.GetRegistrationLicense(args[1], DateTime.Parse(args[2], CultureInfo.InvariantCulture));
					break;
				case "admin":
					return Admin(args[1], (SearchCriteria)Enum.Parse(typeof(SearchCriteria), args[2], true), args[3]);
				default:
					return Usage("licence");
			}
			foreach (License license in licensing.LicenseList)
			{
				Console.WriteLine((license.Pcid + "  " + license.LicenseTypeForDisplay + "  " + license.StatusMessage + "  " + license.ExpirationdateForDisplay).TrimEnd());
			}
			return 0;
		}

		/// <summary>Searches the licence administration through the access point named, created as LicenseManager creates it.</summary>
		private static int Admin(string accessPoint, SearchCriteria criteria, string text)
		{
			string environment = LicensingEnvironment();
			IDataAccessPoint dataAccess = accessPoint == "oracle"
				? (IDataAccessPoint)new OracleDataAccess(environment, LicenseManager.RetrieveServerInfo(
					environment == "Dev" ? PowerspecStringType.DevelopmentServerConnectionString
					: environment == "Stage" ? PowerspecStringType.StagingServerConnectionString : PowerspecStringType.ProductionServerConnectionString))
				: new WebDataAccess(Path.Combine(DataPath, "Licence"), Path.Combine(DataPath, "Licence"), environment);
			UserInfo[] found = dataAccess.SearchLicense(criteria, text);
			Console.WriteLine(found == null ? "No licences found" : found.Length + " licences found");
			foreach (UserInfo user in found ?? new UserInfo[0])
			{
				Console.WriteLine(user.Pcid + "  " + user.EmailId + "  " + user.LicenseType + "  " + user.Owner);
			}
			return found == null ? 1 : 0;
		}

		/// <summary>The licence back end's environment: --environment Dev, Stage or Prod (the default).</summary>
		private static string LicensingEnvironment()
		{
			string environment;
			return Options.TryGetValue("--environment", out environment) ? environment : "Prod";
		}

		/// <summary>register USERID FIRST LAST EMAIL COMPANY PHONE writes Registration.xml; then (or alone) reads it back.</summary>
		private static int Register(string[] args)
		{
			LicenseManager licensing = LicenseManager.LicenseInstance;
			if (args.Length >= 6)
			{
				UserInfo user = new UserInfo(true);
				user.UserId = args[0];
				user.FirstName = args[1];
				user.LastName = args[2];
				user.EmailId = args[3];
				user.Company = args[4];
				user.PhoneNumber = args[5];
				user.Pcid = licensing.LicenseList.Count > 0 ? licensing.LicenseList[0].Pcid : string.Empty;
				user.PC_Identifiers = licensing.GetPC_IdentifiersID();
				user.StartDate = DateTime.Today;
				user.Version = typeof(Program).Assembly.GetName().Version.ToString();
				licensing.WriteUserInforamtionToXML(user, false);
			}
			else if (args.Length > 0)
			{
				return Usage("register");
			}
			UserInfo registered;
			licensing.GetUserDataFromLicenseFile(null, out registered);
			if (registered == null)
			{
				Console.WriteLine("Not registered");
				return 1;
			}
			Console.WriteLine(registered.UserId + "  " + registered.FirstName + " " + registered.LastName + "  " + registered.EmailId + "  "
				+ registered.Company + "  " + registered.PhoneNumber + "  " + registered.Pcid);
			return 0;
		}
	}
}
