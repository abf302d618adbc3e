/*
 * Starts licensing for the data folder and adds the licence and register commands. StartLicensing
 * makes the Licence folder, sets the portal address (--portal or a default), clears the
 * registration detail and initializes licensing, printing the first licence's status or the
 * LicenseException message to standard error. Licence first checks the argument count against
 * s_LicenceArguments, then dispatches to the licence manager, to a WebDataAccess for registration
 * keys, hot specs and DO options, to SignUp, or to Admin. Sub-commands that leave the switch with
 * break end by printing the licence list. --environment picks the back end for each access point
 * created here.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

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
			// CreateDirectory does nothing when the folder exists, so this is harmless on each
			// start.
			Directory.CreateDirectory(licencePath);
			string portal;
			LicenseManager licensing = LicenseManager.LicenseInstance;
			licensing.PortalUrl = Options.TryGetValue("--portal", out portal) ? portal : "http://127.0.0.1:8089/powerspec";
			// Registration data of an earlier start in this process belongs to another data folder.
			licensing.RegistrationDetail = null;
			try
			{
				// The program assembly's version is the version licensing is given.
				licensing.Initialize(licencePath, typeof(Program).Assembly.GetName().Version.ToString(), LicensingEnvironment());
				// An empty licence list prints "Licence: " with nothing after it.
				Console.Error.WriteLine("Licence: " + (licensing.LicenseList.Count > 0 ? licensing.LicenseList[0].StatusMessage : string.Empty));
			}
			catch (LicenseException exception)
			{
				// Only a LicenseException is caught; the commands below are still added after one,
				// while any other exception leaves startup before they are.
				LoggingManager.Logger.Log(LoggingLevels.Error, exception);
				Console.Error.WriteLine("Licence: " + exception.Message);
			}

			Add("licence", "licence [key KEY | online | verify | registration USERID EXPIRY | recover | default | unregister | hardware | oldpcid | user USERID | pcuser [PC_IDENTIFIERS] "
				+ "| signup USERID FIRST LAST EMAIL COMPANY PHONE [OLDUSERID|OLD,PC,IDENTIFIERS] | confirm KEY | hotspec SOURCE TITLE TARGET DATE SEED | hotspec delete PCID TARGET | dooptions "
				+ "| admin web|oracle CRITERIA TEXT | admin web|oracle list|count|contact ADMINID | insert ADMINID PCID EMAIL TYPE EXPIRY | update ADMINID PCID USERID TYPE NEWPCID | delete ADMINID PCID TYPE "
				+ "| transfer FROM TO | pcid NEWPCID OLDPCID | isadmin ADMINID PCID | info FIRST LAST [PCID] | region DISTRIBUTOR | global]: the licence list (PCID, type, status); "
				+ "enters a key, fetches the licence or the registration's licence from the portal, recovers, rewrites or reads the licence files, registers online by a key sent by e-mail, "
				+ "enters or removes a hot spec's PCID on the web, downloads the engine DO options, or runs the licence administration (CRITERIA: Pcid, UserId, Name, Region)", Licence);
			Add("register", "register [USERID FIRST LAST EMAIL COMPANY PHONE]: writes the registration of this PC, then shows it as read back", Register);
		}

		private static int Licence(string[] args)
		{
			LicenseManager licensing = LicenseManager.LicenseInstance;
			string licencePath = Path.Combine(DataPath, "Licence");
			// No arguments gives the empty command, which is not in the table, passes the check
			// and prints the licence list.
			string command = args.Length == 0 ? string.Empty : args[0];
			int needed;
			// Only the first word is looked up here: "licence key" alone has 1 of the 2 words
			// needed. The table's admin job names also match as a first word, such as "licence
			// list a b c", but those then fall to the default and usage.
			if (s_LicenceArguments.TryGetValue(command, out needed) && args.Length < needed)
			{
				return Usage("licence");
			}
			UserInfo user;
			switch (command)
			{
				case "":
					break;
				case "key":
					// Key and online fall through to the list, so the new licence's status is
					// shown.
					licensing.GetLicenseManually(args[1]);
					break;
				case "online":
					licensing.GetLicenseOnline();
					break;
				case "verify":
					Console.WriteLine("Verified: " + licensing.VerifyLicensePeriodically());
					break;
				case "registration":
					// The expiry is parsed with the invariant culture; a date it cannot read
					// throws.
					licensing.GetRegistrationLicense(args[1], DateTime.Parse(args[2], CultureInfo.InvariantCulture));
					break;
				case "recover":
					licensing.TryToRecoverLicense();
					// Prints whether License.xml survived the recovery attempt.
					Console.WriteLine("License.xml " + (File.Exists(Path.Combine(licencePath, "License.xml")) ? "kept" : "removed"));
					break;
				case "default":
					licensing.CreateDefaultLicenseFile();
					return LicenceFile(licensing);
				case "unregister":
					licensing.DeleteRegistrationFile();
					Console.WriteLine("Registration.xml " + (File.Exists(Path.Combine(licencePath, "Registration.xml")) ? "kept" : "removed"));
					return 0;
				case "hardware":
					LicenseXml updated;
					// The Licence folder is passed with a trailing backslash; LicenceFile then
					// shows the file as reread.
					licensing.UpdateHardwareId(licencePath + "\\", out updated);
					return LicenceFile(licensing);
				case "oldpcid":
					Console.WriteLine("Old PCID: " + licensing.GetOldPCID());
					return 0;
				case "user":
					return Registered(licensing.GetRegistartionDetailsByUserID(args[1], out user), user);
				case "pcuser":
					// Without an argument, this PC's own identifiers are looked up.
					return Registered(licensing.GetUserInformationByPC_Identifiers(args.Length > 1 ? args[1] : licensing.GetPC_IdentifiersID(), out user), user);
				case "signup":
					return SignUp(licensing, args);
				case "confirm":
					WebDataAccess registration = new WebDataAccess(licencePath, licencePath, LicensingEnvironment());
					// Both the key against this PC's identifiers and the user by its PCID must
					// pass; a refused key skips ValidateUser.
					bool confirmed = registration.VerifyRegistrationKey(licensing.GetPC_IdentifiersID(), args[1]) && registration.ValidateUser(LicensedPcid());
					Console.WriteLine(confirmed ? "Registration key verified" : "Registration key not verified");
					return confirmed ? 0 : 1;
				case "hotspec":
					// The table only guarantees args[1]; a delete needs PCID TARGET (4 words), an
					// entry SOURCE TITLE TARGET DATE SEED (6).
					if (args.Length < (args[1] == "delete" ? 4 : 6))
					{
						return Usage("licence");
					}
					WebDataAccess hotSpecs = new WebDataAccess(licencePath, licencePath, LicensingEnvironment());
					bool entered = args[1] == "delete" ? hotSpecs.DeleteHotSpecPcid(args[2], args[3]) : hotSpecs.WebHotSpecEntry(args[1], args[2], args[3], args[4], args[5]);
					Console.WriteLine(entered ? "Done" : "Refused");
					return entered ? 0 : 1;
				case "dooptions":
					string ecmConfig = Path.Combine(DataPath, "EcmConfig.sdf");
					// Unlike the other access points, this one is given the data folder first. It
					// is told whether EcmConfig.sdf exists and when it was last written.
					bool downloaded = new WebDataAccess(DataPath, licencePath, LicensingEnvironment()).GetEngineDoOptions(File.Exists(ecmConfig), File.GetLastWriteTime(ecmConfig));
					Console.WriteLine(downloaded ? "DO options saved to EcmConfig.sdf" : "No DO options downloaded");
					return downloaded ? 0 : 1;
				case "admin":
					return Admin(args);
				default:
					return Usage("licence");
			}
			foreach (License license in licensing.LicenseList)
			{
				// TrimEnd drops the spaces left when the expiry display is empty.
				Console.WriteLine((license.Pcid + "  " + license.LicenseTypeForDisplay + "  " + license.StatusMessage + "  " + license.ExpirationdateForDisplay).TrimEnd());
			}
			return 0;
		}

		/// <summary>The fewest arguments each licence sub-command takes (with its name).</summary>
		private static readonly System.Collections.Generic.Dictionary<string, int> s_LicenceArguments = new System.Collections.Generic.Dictionary<string, int>
		{
			{ "key", 2 }, { "registration", 3 }, { "user", 2 }, { "signup", 7 }, { "confirm", 2 }, { "hotspec", 2 }, { "admin", 3 },
			{ "list", 4 }, { "count", 4 }, { "contact", 4 }, { "insert", 8 }, { "update", 8 }, { "delete", 6 }, { "transfer", 5 }, { "pcid", 5 },
			{ "isadmin", 5 }, { "info", 5 }, { "region", 4 }, { "global", 3 },
		};

		/// <summary>Prints License.xml as licensing reads it back (CRC checked): its devices and hardware ids.</summary>
		private static int LicenceFile(LicenseManager licensing)
		{
			LicenseXml file;
			// The file is read through licensing, not directly, so what prints is what licensing
			// accepts.
			licensing.LoadUserDatabase(out file);
			foreach (License device in file.Devices)
			{
				Console.WriteLine((device.Pcid + "  " + device.DeviceType + "  " + (string.IsNullOrEmpty(device.LicenseContents) ? "no licence" : "licence held")).TrimEnd());
			}
			Console.WriteLine("Hardware: " + file.PCIdentfier.CPUId + "," + file.PCIdentfier.BIOSId + "," + file.PCIdentfier.CdriveVolume);
			return 0;
		}

		/// <summary>Prints a user the licence portal found.</summary>
		private static int Registered(bool found, UserInfo user)
		{
			// A lookup reported found with a null user prints "No registration found" but still
			// returns 0.
			Console.WriteLine(found && user != null ? user.UserId + "  " + user.FirstName + " " + user.LastName + "  " + user.EmailId + "  " + user.Pcid : "No registration found");
			return found ? 0 : 1;
		}

		/// <summary>
		/// Registers this PC online, in the order the registration steps imply: a new user ID must be unique, a known PCID
		/// updates its record (by the old user ID or old PC identifiers, when given) where a new one adds it; then a
		/// registration key is made and sent by e-mail (entered with "licence confirm KEY").
		/// </summary>
		private static int SignUp(LicenseManager licensing, string[] args)
		{
			string licencePath = Path.Combine(DataPath, "Licence");
			WebDataAccess web = new WebDataAccess(licencePath, licencePath, LicensingEnvironment());
			// USERID through PHONE are args[1] to args[6]; args[7], when present, is the old user
			// id or old PC identifiers.
			UserInfo user = NewUser(licensing, args.Skip(1).ToArray());
			string old = args.Length > 7 ? args[7] : string.Empty;
			// Uniqueness is checked only without an old value, so a re-registration may keep its
			// user id.
			if (old.Length == 0 && !web.IsUserIdUniqe(user.UserId))
			{
				Console.WriteLine("The user ID is taken.");
				return 1;
			}
			bool stored;
			// An unknown PCID is added; for a known one a value with a comma, such as "a,b,c", is
			// old PC identifiers, other text an old user id, and none updates by the current
			// identifiers.
			if (!web.IsPCIDIdExit(user.Pcid))
			{
				stored = web.AddRegistrationRecord(user);
			}
			else if (old.Contains(","))
			{
				user.OldPC_Identifier = old;
				stored = web.UpdateRegistrationRecordByPC_Identifier(user);
			}
			else if (old.Length > 0)
			{
				user.OldUserID = old;
				stored = web.UpdateRegistrationRecord(user);
			}
			else
			{
				stored = web.UpdateRegistrationRecordWithPC_Identifiers(user);
			}
			// The e-mail is tried only after the record was stored, with a fresh number from
			// GenerateRandomNumber as the key.
			bool sent = stored && web.SendEmailWithKey(user.PC_Identifiers, user.EmailId, licensing.GenerateRandomNumber());
			Console.WriteLine(!stored ? "Registration not stored" : sent ? "Registration key sent to " + user.EmailId : "Registration key not sent");
			return sent ? 0 : 1;
		}

		/// <summary>
		/// Runs the licence administration through the access point named (web or oracle), created as LicenseManager
		/// creates it: a search (CRITERIA TEXT) or one of the administration's jobs.
		/// </summary>
		private static int Admin(string[] args)
		{
			SearchCriteria criteria = SearchCriteria.Pcid;
			// "admin" needs three words in the table, so args[1] and args[2] exist here.
			bool job = Array.IndexOf(s_AdminJobs, args[2]) >= 0;
			// A job needs its table count; a search needs TEXT (4 words) and a criterion parsed
			// without case, so "admin web userid smith" searches by UserId.
			if ((args[1] != "web" && args[1] != "oracle") || (job ? args.Length < s_LicenceArguments[args[2]] : args.Length < 4 || !Enum.TryParse(args[2], true, out criteria)))
			{
				return Usage("licence");
			}
			string environment = LicensingEnvironment();
			string licencePath = Path.Combine(DataPath, "Licence");
			// The oracle point's connection string follows the environment: exactly "Dev" or
			// "Stage" pick those servers, and any other value the production one.
			IDataAccessPoint dataAccess = args[1] == "oracle"
				? (IDataAccessPoint)new OracleDataAccess(environment, LicenseManager.RetrieveServerInfo(
					environment == "Dev" ? PowerspecStringType.DevelopmentServerConnectionString
					: environment == "Stage" ? PowerspecStringType.StagingServerConnectionString : PowerspecStringType.ProductionServerConnectionString))
				: new WebDataAccess(licencePath, licencePath, environment);
			System.Collections.ArrayList found = new System.Collections.ArrayList();
			System.Collections.ArrayList other = new System.Collections.ArrayList();
			// Lookups fill admin and found by ref; the result line adds them only when
			// admin.UserId is not null or found has entries.
			UserInfo admin = new UserInfo(true);
			bool done;
			switch (args[2])
			{
				case "list":
					return Licences(dataAccess.SelectLicensesForAdmin(args[3]));
				case "global":
					return Licences(dataAccess.GetGlobalAdminList());
				case "count":
					Console.WriteLine(dataAccess.NumberOfLicenses(args[3]) + " licences");
					return 0;
				case "transfer":
					Console.WriteLine(dataAccess.TransferLicense(args[3], args[4]) + " licences transferred");
					return 0;
				case "pcid":
					// The pcid job runs only on the web point and counts as done only when
					// UpdatePCID returns 1; the oracle point refuses it.
					done = dataAccess is WebDataAccess && ((WebDataAccess)dataAccess).UpdatePCID(args[3], args[4]) == 1;
					break;
				case "insert":
					// insert ADMINID PCID EMAIL TYPE EXPIRY maps to AdminRecord(PCID, TYPE, EMAIL,
					// EXPIRY, ADMINID).
					done = dataAccess.InsertNewLicense(args[3], AdminRecord(args[4], args[6], args[5], args[7], args[3]), ref found);
					break;
				case "update":
					// For update ADMINID PCID USERID TYPE NEWPCID, the new record has NEWPCID, the
					// old one PCID; both carry USERID in the e-mail field and expire today.
					UserInfo changed = AdminRecord(args[7], args[6], args[5], null, args[3]);
					done = dataAccess.UpdateLicense(AdminRecord(args[4], args[6], args[5], null, args[3]), changed, ref found);
					break;
				case "delete":
					// delete ADMINID PCID TYPE gives a record with no e-mail.
					done = dataAccess.DeleteLicense(AdminRecord(args[4], args[5], null, null, args[3]));
					break;
				case "isadmin":
					done = dataAccess.IsUserAdmin(args[3], args[4], ref admin);
					break;
				case "info":
					// A sixth word (PCID) selects the three-value GetAdminInfo overload.
					done = args.Length > 5 ? dataAccess.GetAdminInfo(args[3], args[4], args[5], ref admin) : dataAccess.GetAdminInfo(args[3], args[4], ref admin);
					break;
				case "contact":
					done = dataAccess.GetAdminContactDetails(args[3], ref admin);
					break;
				case "region":
					done = dataAccess.GetLicensesUnderSameRegion(args[3], ref found, ref other);
					break;
				default:
					return Licences(dataAccess.SearchLicense(criteria, args[3]));
			}
			Console.WriteLine((done ? "Done" : "Refused") + (admin.UserId == null ? string.Empty : "  " + admin.UserId + "  " + admin.FirstName + " " + admin.LastName + "  " + admin.EmailId)
				+ (found.Count == 0 ? string.Empty : "  " + found.Count + " licences"));
			return done ? 0 : 1;
		}

		/// <summary>The administration's jobs (any other word is a search criterion).</summary>
		private static readonly string[] s_AdminJobs = { "list", "global", "count", "transfer", "pcid", "insert", "update", "delete", "isadmin", "info", "contact", "region" };

		/// <summary>A licence record of the administration, under the admin ADMINID (its user id, the e-mail, where given).</summary>
		private static UserInfo AdminRecord(string pcid, string type, string email, string expiry, string adminId)
		{
			UserInfo license = new UserInfo(true);
			license.AdminId = adminId;
			license.Pcid = pcid;
			license.LicenseType = type;
			license.EmailId = email;
			license.StartDate = DateTime.Today;
			// Without an expiry the record starts and expires on the same day.
			license.ExpirationDate = expiry == null ? DateTime.Today : DateTime.Parse(expiry, CultureInfo.InvariantCulture);
			return license;
		}

		/// <summary>Prints licences the administration found.</summary>
		private static int Licences(UserInfo[] found)
		{
			// A null result prints "No licences found" and returns 1; an empty array prints "0
			// licences found" and returns 0.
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
			// The value is passed on unchecked to every access point.
			return Options.TryGetValue("--environment", out environment) ? environment : "Prod";
		}

		/// <summary>The registration of this PC from USERID FIRST LAST EMAIL COMPANY PHONE, as the registration screen filled it.</summary>
		private static UserInfo NewUser(LicenseManager licensing, string[] args)
		{
			// Callers ensure six values: signup through its table count of 7, register by its own
			// check.
			UserInfo user = new UserInfo(true);
			user.UserId = args[0];
			user.FirstName = args[1];
			user.LastName = args[2];
			user.EmailId = args[3];
			user.Company = args[4];
			user.PhoneNumber = args[5];
			user.Pcid = LicensedPcid();
			user.PC_Identifiers = licensing.GetPC_IdentifiersID();
			user.StartDate = DateTime.Today;
			user.Version = typeof(Program).Assembly.GetName().Version.ToString();
			return user;
		}

		/// <summary>register USERID FIRST LAST EMAIL COMPANY PHONE writes Registration.xml; then (or alone) reads it back.</summary>
		private static int Register(string[] args)
		{
			LicenseManager licensing = LicenseManager.LicenseInstance;
			// Six or more words register, with extra words ignored; one to five are refused; none
			// only reads the registration back.
			if (args.Length >= 6)
			{
				licensing.WriteUserInforamtionToXML(NewUser(licensing, args), false);
			}
			else if (args.Length > 0)
			{
				return Usage("register");
			}
			UserInfo registered;
			// A null registration after the read means no readable Registration.xml data.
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
