using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Torlalor.LorvoRix.Common.Connections;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Licensing;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.ProfileManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using CEHotSpecExporter = Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.CEHotSpecExporter;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using MarketingSetting = Torlalor.LorvoRix.PowerSpec.SpecManagement.MarketingSetting;

// The product version the spec files carry (Application.ProductVersion): the version of the specs part.
[assembly: System.Reflection.AssemblyInformationalVersion("9.1.0.24")]

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>
		/// Part 005: creates the user database from its schema when missing, opens the spec databases
		/// and sets the session the missing host set (spec tables, market, language, tool name).
		/// </summary>
		static partial void StartSpecs()
		{
			// The commands are added before the try, so they stay registered even where the
			// databases fail to open.
			Add("spec", "spec new TITLE [PRODUCTID] [qc=PCID[|PCID..] expires=DATE] [QUESTION=ANSWER..] | set ID [qc=.. expires=..] NAME=VALUE.. | update ID | list | show ID | delete ID | pcid add|remove ID PCID[|PCID..] | transfer ID [MASTERPASSWORD] | import FILE.. | export ID[,ID..] par|hot|csv|veps FILE", Spec);
			Add("pcid", "pcid list | add PCID DESCRIPTION VERSION | remove PCID VERSION: the register of PCIDs", Pcid);
			Add("rrspec", "rrspec new TITLE 4|5 | set ID NAME=VALUE.. | list | show ID | delete ID | export ID FILE | import FILE: RoadRelay specs", RoadRelaySpecs);
			Add("gearingspec", "gearingspec save TITLE ENGINE HP TORQUE WEIGHT CRUISESPEED | update ID | list | show ID | delete ID | export ID FILE | import FILE: US gearing specs (an assessment of the engine and rating given); --market East_Asia|South_America: gearingspec save TITLE NAME=VALUE.. (as gearing china|brazil) | list | show ID | delete ID | export ID FILE | import FILE", GearingSpecs);
			Add("geardown", "geardown TOPGEAR GEARDOWN AXLE TIRESIZE ROADSPEED TORQUEPEAKRPM [metric]: gear-down RPM and speed figures", Geardown);
			try
			{
				CreateDatabase(Path.Combine(DataPath, "PowerSpec_User_Data.sdf"), typeof(SpecManager).Assembly.GetManifestResourceStream("PowerSpec_User_Data.sql"));
				string market;
				// The market is read first; it picks the gearing database below as well as the
				// spec manager's setting.
				MarketingSetting marketSetting = ParseEnum<MarketingSetting>(Options["--market"]);
				SpecManager.Instance.Init(DataPath);
				// The data folder stands for the common application data's Torlalor folder: the hot specs for
				// QuickCheck go to its Common\HotSpecs, beside the PowerSpec5 folder that sync reads.
				CEHotSpecExporter.HotSpecFolder = DataPath + @"\Common\HotSpecs";
				SpecManager.Instance.MarketSetting = marketSetting;
				// The manufacturer name is matched ignoring case, and without --manufacturer all
				// are taken. An unknown name throws, and the catch below logs it.
				SpecManager.Instance.EngineManufacturerSetting = Options.TryGetValue("--manufacturer", out market)
					? (SpecManagement.EngineManufacturerSetting)Enum.Parse(typeof(SpecManagement.EngineManufacturerSetting), market, true) : SpecManagement.EngineManufacturerSetting.All;
				SpecManager.Instance.Langauge = Languages.EN;
				SpecManager.Instance.ToolName = "PowerSpec";
				SpecManager.Instance.SpecVersion = SpecManager.CurrentVersion;
				SpecManager.Instance.DemoMode = Options.ContainsKey("--demo");
				// English units are used unless --metric is given.
				SpecManager.Instance.DisplayEnglishUnits = !Options.ContainsKey("--metric");
				SpecManager.Instance.SelectedEngineSpecDatabase = "EngineSpecDatabase";
				// East Asia and South America each keep their own gearing database; every other
				// market uses the common one.
				SpecManager.Instance.SelectedGearingSpecDatabase = marketSetting == MarketingSetting.East_Asia ? "GearingSpecDatabase_China"
					: marketSetting == MarketingSetting.South_America ? "GearingSpecDatabase_Brazil" : "GearingSpecDatabase";
				// The import's static title lists start empty for the run.
				ImportSpecs.UnImportedSpecTitles = new List<string>();
				ImportSpecs.UnImportedSpecEATitles = new List<string>();
				ImportSpecs.UnImportedSpecTitlesForSmartEngine = new List<string>();
				ImportSpecs.UnImportedSpecNoneSupports = new List<string>();
				ImportSpecs.UnImportedSpecEngines = new List<string>();
			}
			catch (Exception exception)
			{
				// Any failure here is only logged; the commands then run against whatever was set
				// up before it.
				LoggingManager.Logger.Log(LoggingLevels.Error, exception, "The spec databases cannot be opened.");
			}
		}

		/// <summary>The PCID of this PC as licensing found it.</summary>
		private static string LicensedPcid()
		{
			// The first licence entry gives the PCID; with no entry, the answer is an empty
			// string.
			return LicenseManager.LicenseInstance.LicenseList.Count > 0 ? LicenseManager.LicenseInstance.LicenseList[0].Pcid : string.Empty;
		}

		/// <summary>True where this PC's own licence is a PowerSpec licence that licensing holds as licensed (a handheld's entry counts not).</summary>
		private static bool IsLicensedForSpecs()
		{
			License license = LicenseManager.LicenseInstance.GetLicense(Torlalor.LorvoRix.Common.Licensing.DeviceType.PC);
			// The status is compared as the localized "Licensing_Licensed" text, not as a code.
			return license != null && (license.LicenseType & LicenseTypes.PowerSpec) != 0
				&& license.StatusMessage == MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Licensing_Licensed");
		}

		private static int Spec(string[] args)
		{
			ISpecManager specs = SpecManager.Instance.EngineSpecManager;
			// No arguments give an empty command, which ends in the usage.
			string command = args.Length > 0 ? args[0] : string.Empty;
			string msg;
			switch (command)
			{
				case "new":
					if (args.Length < 2)
					{
						break;
					}
					// The engine profile as the profile screen leaves it: the default answers, then the answers given.
					EngineProfile.CreateProfile(ProfileType.Engine);
					// CreateProfile comes first; GetEngineProfile answers the profile it made.
					EngineProfile profile = EngineProfile.GetEngineProfile();
					List<QuestionId> answered = new List<QuestionId>();
					// Answers are the NAME=VALUE pairs other than qc= and expires=; an unknown
					// question name throws from Enum.Parse.
					foreach (string answer in args.Skip(2).Where(a => a.Contains("=") && !IsQuickCheck(a)))
					{
						// Only the text between the first and second '=' is taken, so "a=b=c"
						// answers b.
						string[] pair = answer.Split('=');
						answered.Add((QuestionId)Enum.Parse(typeof(QuestionId), pair[0]));
						profile.UpdateProfile((int)answered.Last(), pair[1], ProfileUOM.English);
					}
					// The spec's profile is the answers given, in their order.
					profile.Profile = answered.Select(q => profile.FullProfileList[q]).ToList();
					// The product id is the third argument only where that argument holds no '='.
					string productId = args.Length > 2 && !args[2].Contains("=") ? args[2] : string.Empty;
					FeatureSpec spec = specs.CreateNewSpecTemplate(profile, productId);
					if (spec == null)
					{
						Console.WriteLine("No template for the engine profile.");
						return 1;
					}
					// The QuickCheck check comes before the title is set or anything is saved, so
					// a bad date stores nothing.
					if (!SetQuickCheck(spec.SpecInfo, args))
					{
						return 1;
					}
					spec.SpecInfo.Title = args[1];
					spec.SpecInfo.Market = SpecManager.Instance.MarketSetting.ToString();
					spec.SpecInfo.SpecVersion = SpecManager.CurrentVersion;
					spec.SpecInfo.TimeStamp = DateTime.Now;
					// The saved spec's id comes back through the ref.
					int id = 0;
					if (!specs.SaveSpecToDatabase(spec, ref id))
					{
						Console.WriteLine("The spec cannot be saved.");
						return 1;
					}
					Console.WriteLine("Spec " + id + " saved: " + spec.SpecInfo.Title + " (" + spec.SpecInfo.EngineId + ", " + spec.Parameters.Count + " parameters)");
					return 0;
				case "list":
					// A null list is treated as empty.
					foreach (SpecInformation info in specs.GetSpecListFromDatabase() ?? new System.Collections.ObjectModel.ObservableCollection<SpecInformation>())
					{
						Console.WriteLine(info.SpecId + "\t" + info.Title + "\t" + info.EngineId + "\t" + info.SpecVersion + (info.HotSpec ? "\thot" : string.Empty) + (string.IsNullOrEmpty(info.PCID) ? string.Empty : "\t" + info.PCID));
					}
					return 0;
				case "show":
					if (args.Length < 2)
					{
						break;
					}
					// StoredSpec prints "No spec" itself; the read below can still fail for a spec
					// that is listed.
					if (StoredSpec(specs, args[1]) == null)
					{
						return 1;
					}
					// StoredSpec matched this text to a SpecId, so int.Parse here cannot fail.
					FeatureSpec shown = specs.GetSpecFromDatabase(int.Parse(args[1]), out msg);
					if (shown == null || shown.SpecInfo == null)
					{
						Console.WriteLine("Spec " + args[1] + " cannot be read. " + msg);
						return 1;
					}
					Console.WriteLine(shown.SpecInfo.Title + "\t" + shown.SpecInfo.EngineId + "\t" + shown.SpecInfo.SpecVersion);
					foreach (Profile answer in shown.Profile)
					{
						Console.WriteLine("  profile " + (QuestionId)answer.QuestionId + " = " + answer.EnglishValue);
					}
					ShowParameters(shown.Parameters);
					return 0;
				case "set":
					if (args.Length < 3)
					{
						break;
					}
					return StoredSpec(specs, args[1]) == null ? 1 : SetSpec(specs, specs.GetSpecFromDatabase(int.Parse(args[1]), out msg), args.Skip(2).ToArray());
				case "update":
					if (args.Length < 2)
					{
						break;
					}
					if (StoredSpec(specs, args[1]) == null)
					{
						return 1;
					}
					bool updated = specs.UpdateFeatureSpecFromDatabase(int.Parse(args[1]));
					// The spec is read again after the update to show its new engine and version.
					SpecInformation now = StoredSpec(specs, args[1]);
					Console.WriteLine(updated ? "Spec " + args[1] + " updated: " + now.Title + " (" + now.EngineId + ", " + now.SpecVersion + ")"
						: "Spec " + args[1] + " is not updated: only 6.1.0.46 and 6.1.1.0 specs of the X15 and X12 platforms are.");
					return updated ? 0 : 1;
				case "delete":
					if (args.Length < 2)
					{
						break;
					}
					// Delete has no existence check; the manager's answer alone decides the
					// message.
					bool deleted = specs.DeleteSpecFromDatabase(int.Parse(args[1]));
					Console.WriteLine(deleted ? "Spec " + args[1] + " deleted." : "Spec " + args[1] + " cannot be deleted.");
					return deleted ? 0 : 1;
				case "pcid":
					if (args.Length < 4)
					{
						break;
					}
					EngineSpecManager engineSpecs = (EngineSpecManager)specs;
					string message = string.Empty;
					// Messages are gathered from the event and printed after the call. The exit
					// code is 0 whatever they say.
					engineSpecs.AddRemovePCIDsCompleted += (sender, e) => message += e.AddRemoveMessage + Environment.NewLine;
					SpecInformation target = StoredSpec(specs, args[2]);
					if (target == null)
					{
						return 1;
					}
					// Any word other than "add" removes.
					if (args[1] == "add")
					{
						engineSpecs.AddNewPCIDsToHotSpec(args[3], target);
					}
					else
					{
						engineSpecs.RemovePCIDsFromHotSpec(args[3], target);
					}
					Console.Write(message);
					return 0;
				case "transfer":
					if (args.Length < 2)
					{
						break;
					}
					if (StoredSpec(specs, args[1]) == null)
					{
						return 1;
					}
					// The engine manager's Dispose goes to Ended together with the transfer, which
					// connects the module. The master password is empty where none is given.
					return Ended(EcmManager.Instance.Dispose, () => Transfer(specs, int.Parse(args[1]), args.Length > 2 ? args[2] : string.Empty));
				case "import":
					if (args.Length < 2)
					{
						break;
					}
					return Import(args.Skip(1).ToArray());
				case "export":
					if (args.Length < 4)
					{
						break;
					}
					// Every id in the list must be stored before anything is exported; "1,x" stops
					// at x with "No spec x.".
					if (args[1].Split(',').Any(i => StoredSpec(specs, i) == null))
					{
						return 1;
					}
					return Export(specs, args[1].Split(',').Select(int.Parse).ToList(), args[2], args[3]);
			}
			return Usage("spec");
		}

		/// <summary>The stored spec of the id given, from the spec list; where there is none, says so and answers null.</summary>
		private static SpecInformation StoredSpec(ISpecManager specs, string id)
		{
			// The id is matched as text against SpecId.ToString(), so "05" does not find spec 5.
			SpecInformation info = (specs.GetSpecListFromDatabase() ?? new System.Collections.ObjectModel.ObservableCollection<SpecInformation>()).FirstOrDefault(i => i.SpecId.ToString() == id);
			if (info == null)
			{
				Console.WriteLine("No spec " + id + ".");
			}
			return info;
		}

		private static void ShowParameters(IEnumerable<TemplateStructure> parameters)
		{
			foreach (TemplateStructure parameter in parameters)
			{
				// Values are printed in the invariant culture, so 1.5 shows as "1.5" on every
				// machine.
				Console.WriteLine("  " + parameter.EcmSystemName + " = " + parameter.Value.ToString(CultureInfo.InvariantCulture) + (parameter.Show ? string.Empty : " (hidden)"));
			}
		}

		/// <summary>The QuickCheck choice of the spec screen: qc=PCID[|PCID..] (the handhelds' ids) and expires=DATE.</summary>
		private static bool IsQuickCheck(string arg)
		{
			return arg.StartsWith("qc=") || arg.StartsWith("expires=");
		}

		/// <summary>
		/// qc= makes the spec a hot spec for QuickCheck (IsForQC) for the PCIDs given, from now; expires= is its end.
		/// SaveSpecToDatabase exports such a spec as a hot spec for the handhelds, which sync takes to them.
		/// False at a date that is not valid (with the message) and at qc= for a spec with no end (with the usage).
		/// </summary>
		private static bool SetQuickCheck(SpecInformation info, IEnumerable<string> args)
		{
			// Each argument is split into two at the first '=', so a value keeps any later '='.
			foreach (string[] pair in args.Where(IsQuickCheck).Select(a => a.Split(new[] { '=' }, 2)))
			{
				if (pair[0] == "qc")
				{
					// A spec becomes QuickCheck and hot together, and its start is the moment of
					// the command.
					info.IsForQC = info.HotSpec = true;
					info.PCID = pair[1];
					info.StartDate = DateTime.Now;
				}
				else
				{
					DateTime expiration;
					// Dates are read in the invariant culture, so the same text reads the same on
					// every machine.
					if (!DateTime.TryParse(pair[1], CultureInfo.InvariantCulture, DateTimeStyles.None, out expiration))
					{
						Console.WriteLine("The date " + pair[1] + " is not valid.");
						return false;
					}
					info.Expiration = expiration;
				}
			}
			// qc= without an end fails, unless the spec already held an expiration from before.
			if (args.Any(a => a.StartsWith("qc=")) && info.Expiration == default(DateTime))
			{
				Usage("spec");
				return false;
			}
			return true;
		}

		/// <summary>A spec screen's check of one value: the refusal's message, empty where the value is allowed.</summary>
		private delegate string EvaluateValue(TemplateStructure parameter, ref double value);

		/// <summary>
		/// Sets each NAME=VALUE on the spec's parameter of that ECM system name, each value through the spec screen's
		/// EvaluateDependency; false (with the message) at an unknown name or a refused value.
		/// </summary>
		private static bool SetValues(IEnumerable<TemplateStructure> parameters, IEnumerable<string> values, string specName, EvaluateValue evaluate)
		{
			// Each pair is split at the first '=' only. A pair without '=' has one part and is
			// reported as no such parameter.
			foreach (string[] pair in values.Select(v => v.Split(new[] { '=' }, 2)))
			{
				// Names match ignoring case.
				TemplateStructure parameter = parameters.FirstOrDefault(p => string.Equals(p.EcmSystemName.ToString(), pair[0], StringComparison.OrdinalIgnoreCase));
				if (parameter == null || pair.Length < 2)
				{
					Console.WriteLine("No parameter " + pair[0] + " in " + specName + ".");
					return false;
				}
				// A value that is not a number in the invariant culture throws FormatException.
				double value = double.Parse(pair[1], CultureInfo.InvariantCulture);
				// The check may change the value through ref, and the changed value is the one
				// set.
				string refused = evaluate(parameter, ref value);
				if (refused.Length > 0)
				{
					Console.WriteLine(parameter.EcmSystemName + ": " + refused.Trim());
					return false;
				}
				// Values are set one by one, so those before a refused one are already on the spec
				// in memory, though the caller then saves nothing.
				parameter.Value = value;
			}
			return true;
		}

		/// <summary>
		/// spec set: the spec screen's edit. Each value goes through EvaluateDependency (which shows or hides the
		/// parameters depending on it); a value it refuses is answered with its message and nothing is stored.
		/// Then the spec is stored under its id (SaveSpecToDatabase) and its parameters shown.
		/// </summary>
		private static int SetSpec(ISpecManager specs, FeatureSpec spec, string[] values)
		{
			// QuickCheck is checked first, and qc=/expires= are kept out of the parameter names.
			// The lambda captures spec, so a spec that EvaluateDependency replaces through ref is
			// the one saved below.
			if (!SetQuickCheck(spec.SpecInfo, values) || !SetValues(spec.Parameters, values.Where(v => !IsQuickCheck(v)), "spec " + spec.SpecInfo.Title,
				(TemplateStructure parameter, ref double value) => specs.EvaluateDependency(ref spec, parameter, ref value)))
			{
				return 1;
			}
			// The spec's own id goes in, so it is stored under that id.
			int id = spec.SpecInfo.SpecId;
			if (!specs.SaveSpecToDatabase(spec, ref id))
			{
				Console.WriteLine("The spec cannot be saved.");
				return 1;
			}
			Console.WriteLine("Spec " + spec.SpecInfo.SpecId + " saved: " + spec.SpecInfo.Title);
			ShowParameters(spec.Parameters);
			return 0;
		}

		/// <summary>The transfer as the spec screen made it: the licence and spec gate it, then the master password.</summary>
		private static int Transfer(ISpecManager specs, int id, string masterPassword)
		{
			string msg;
			FeatureSpec spec = specs.GetSpecFromDatabase(id, out msg);
			// The spec screen transfers to the module it is connected to (connected as the ecm commands connect).
			EcmManager ecm = EcmManager.Instance;
			// In demo mode no device is chosen, and the default one goes to IdentifyModule.
			if (!ecm.IdentifyModule(ecm.DemoMode ? default(InstalledDeviceInformation) : ChosenDevice(), new ToolContextStructure(0, "000000", 0, 0, 0, new byte[6])))
			{
				Console.WriteLine("No engine module identified (see the log).");
				return 1;
			}
			TransferReturnCode code;
			// There are three gates in order: licence and spec, master password, then the
			// transfer. Each answer replaces the one before, so the last step reached is the one
			// printed.
			string answer = specs.AllowTransfer(spec, LicensedPcid(), IsLicensedForSpecs(), out code);
			if (code == TransferReturnCode.Allow_Trasnfer)
			{
				code = specs.CheckPassword(spec.SpecInfo, masterPassword);
				answer = specs.GetErrorText(code);
				if (code == TransferReturnCode.Allow_Trasnfer)
				{
					answer = specs.TransferFeatureSpec(spec, out code);
				}
			}
			Console.WriteLine(answer);
			// Only Xfer_Success exits 0; passing the gates without a successful transfer exits 1.
			return code == TransferReturnCode.Xfer_Success ? 0 : 1;
		}

		private static int Import(string[] files)
		{
			string msg = string.Empty;
			ImportSpecs import = new ImportSpecs();
			// Each file maps to true where its CRC holds, else to an Exception or some other
			// value. Those files are reported and left out of the import.
			Dictionary<string, object> crcs = ImportSpecs.ValidateCRC(files);
			// true.Equals holds only for a boxed true, so null or any other value counts as
			// failed.
			foreach (KeyValuePair<string, object> checkedFile in crcs.Where(c => !true.Equals(c.Value)))
			{
				Console.WriteLine(checkedFile.Key + ": " + (checkedFile.Value is Exception ? ((Exception)checkedFile.Value).Message : SpecManager.ResourceFile.GetString("ImportedSpecCorrupted")));
			}
			List<FeatureSpec> imported = import.DeserializeSpecs(crcs.Where(c => true.Equals(c.Value)).Select(c => c.Key).ToArray(), LicensedPcid(), out msg);
			foreach (FeatureSpec spec in imported ?? new List<FeatureSpec>())
			{
				// As the import screen did: a new row, under a title not yet taken.
				spec.SpecInfo.SpecId = -1;
				// Titles are fetched again for each spec, so a spec saved just before counts as
				// taken.
				spec.SpecInfo.Title = ImportSpecs.GetNewNameForSpec(spec.SpecInfo.Title, SpecManager.Instance.EngineSpecManager.GetExistingSpecTitles());
				Console.WriteLine((import.CheckAndSaveSpec(spec) ? "Imported: " : "Not imported: ") + spec.SpecInfo.Title);
			}
			if (!string.IsNullOrEmpty(msg))
			{
				Console.WriteLine(msg);
			}
			// The exit code follows the reading: 0 when any spec was read, whether or not each one
			// was saved.
			return imported != null && imported.Count > 0 ? 0 : 1;
		}

		/// <summary>spec export: SpecExportManager asks for the file in its save dialog; the user's part
		/// (typing the file given and pressing Save) is played by a timer of the dialog's message loop.</summary>
		private static int Export(ISpecManager specs, List<int> ids, string format, string file)
		{
			string msg;
			List<FeatureSpec> list = ids.Select(id => specs.GetSpecFromDatabase(id, out msg)).ToList();
			SpecExportManager exporter = new SpecExportManager();
			ExportState? state = null;
			exporter.ExportCompleted += (sender, e) => state = e.ExportState;
			string kind = format.ToLowerInvariant();
			string path = Path.GetFullPath(file);
			// A Windows Forms timer ticks on the UI message loop, so it fires every 300 ms while
			// the dialog's modal loop runs inside ExportFeatureSpec.
			using (Timer user = new Timer { Interval = 300 })
			{
				user.Tick += (sender, e) => TypeFileName(user, path);
				user.Start();
				// Any format but csv and veps goes as PAR; "hot" also sets the hot-spec flag.
				exporter.ExportFeatureSpec(list, kind == "csv" ? SpecFileFormat.CSV : kind == "veps" ? SpecFileFormat.VEPS : SpecFileFormat.PAR, kind == "hot", false);
			}
			// Where no ExportCompleted event came, state stays null and the export is reported as
			// cancelled.
			Console.WriteLine(state == null ? "Export cancelled." : state.Value.Message.ToString());
			return state != null && state.Value.Status == ExportStatus.ExportSpec_Success ? 0 : 1;
		}

		/// <summary>Runs an export that names its file itself and prints its answer.</summary>
		private static int ExportSpecFile(Action<SpecExportManager> export)
		{
			SpecExportManager exporter = new SpecExportManager();
			ExportState? state = null;
			exporter.ExportCompleted += (sender, e) => state = e.ExportState;
			export(exporter);
			Console.WriteLine(state == null ? "Nothing exported." : state.Value.Message.ToString());
			return state != null && state.Value.Status == ExportStatus.ExportSpec_Success ? 0 : 1;
		}

		private static void TypeFileName(Timer user, string path)
		{
			foreach (Form form in Application.OpenForms)
			{
				// The save dialog is taken to be the open form with an accept button and an
				// editable drop-down box, which is its file name box.
				ComboBox name = form.AcceptButton == null ? null : Descendants(form).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
				if (name != null)
				{
					// The timer stops before the click so the name is typed only once.
					user.Stop();
					name.Text = path;
					form.AcceptButton.PerformClick();
					return;
				}
			}
		}

		private static IEnumerable<Control> Descendants(Control control)
		{
			// Walks the whole control tree, each control before its children.
			return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
		}

		private static int Pcid(string[] args)
		{
			// The register is disposed when the switch is left, before the usage is printed.
			using (RegisterPcidDBOperation register = new RegisterPcidDBOperation())
			{
				switch (args.Length > 0 ? args[0] : string.Empty)
				{
					case "list":
						foreach (PCIDDetails details in register.FetchAllPCIDs())
						{
							Console.WriteLine(details.PCID + "\t" + details.Description + "\t" + details.Version);
						}
						return 0;
					case "add":
						if (args.Length < 4)
						{
							break;
						}
						int added = register.AddPCID(args[1], args[2], args[3]);
						Console.WriteLine(added > 0 ? "PCID " + args[1] + " registered." : "PCID " + args[1] + " cannot be registered.");
						// AddPCID answers a count, and a count above 0 is taken as registered.
						return added > 0 ? 0 : 1;
					case "remove":
						if (args.Length < 3)
						{
							break;
						}
						int removed = register.RemovePCID(args[1], args[2]);
						Console.WriteLine(removed > 0 ? "PCID " + args[1] + " removed." : "PCID " + args[1] + " is not registered.");
						return removed > 0 ? 0 : 1;
				}
			}
			return Usage("pcid");
		}

		private static int RoadRelaySpecs(string[] args)
		{
			RoadRelaySpecManager specs = SpecManager.Instance.RoadRelaySpecManager;
			switch (args.Length > 0 ? args[0] : string.Empty)
			{
				case "new":
					// && binds before ||, so there must be a title and a type of exactly "4" or
					// "5".
					if (args.Length < 3 || args[2] != "4" && args[2] != "5")
					{
						break;
					}
					RoadRelaySpec spec = specs.CreateNewSpec(args[2] == "4" ? RoadRelayType.RoadRelay4 : RoadRelayType.RoadRelay5);
					spec.SpecInfo.Title = args[1];
					spec.SpecInfo.Version = SpecManager.CurrentVersion;
					int id = 0;
					bool saved = specs.SaveSpecToDatabase(spec, ref id);
					Console.WriteLine(saved ? "RoadRelay spec " + id + " saved: " + args[1] + " (" + spec.ParameterList.Count + " parameters)" : "The RoadRelay spec cannot be saved.");
					return saved ? 0 : 1;
				case "export":
					if (args.Length < 3)
					{
						break;
					}
					return ExportSpecFile(exporter => exporter.ExportRoadRelaySpecs(new List<RoadRelaySpec> { specs.GetSpecFromDatabase(int.Parse(args[1])) }, Path.GetFullPath(args[2]), false));
				case "import":
					if (args.Length < 2)
					{
						break;
					}
					ImportRoadRelaySpec relayImport = new ImportRoadRelaySpec();
					string relayMessage;
					List<RoadRelaySpec> relaySpecs;
					SpecManagerReturnCode relayCode = relayImport.Validate(args[1], out relayMessage);
					if (relayCode == SpecManagerReturnCode.Success)
					{
						// GenerateSpecList runs only after Validate succeeds.
						relayCode = relayImport.GenerateSpecList(new[] { args[1] }, out relaySpecs, out relayMessage);
					}
					else
					{
						// This gives relaySpecs a value on the failed path; the code check below
						// returns before it is used.
						relaySpecs = new List<RoadRelaySpec>();
					}
					if (relayCode != SpecManagerReturnCode.Success)
					{
						Console.WriteLine(args[1] + ": " + relayCode + " " + relayMessage);
						return 1;
					}
					foreach (RoadRelaySpec imported in relaySpecs)
					{
						// -1 makes each imported spec save as a new row.
						imported.SpecInfo.SpecId = -1;
						Console.WriteLine(imported.SpecInfo.Title + ": " + relayImport.SaveSpecToDatabase(imported));
					}
					return 0;
				case "list":
					foreach (RoadRelaySpecInfo info in specs.GetSpecListFromDatabase())
					{
						Console.WriteLine(info.SpecId + "\t" + info.Title + "\t" + info.RoadRelayId + "\t" + info.Version);
					}
					return 0;
				case "show":
					if (args.Length < 2)
					{
						break;
					}
					RoadRelaySpec shown = StoredRoadRelaySpec(specs, args[1]);
					if (shown == null)
					{
						return 1;
					}
					Console.WriteLine(shown.SpecInfo.Title + "\t" + shown.SpecInfo.RoadRelayId + "\t" + shown.SpecInfo.Version);
					ShowRoadRelayParameters(shown);
					return 0;
				case "set":
					if (args.Length < 3)
					{
						break;
					}
					RoadRelaySpec edited = StoredRoadRelaySpec(specs, args[1]);
					return edited == null ? 1 : SetRoadRelaySpec(specs, edited, args.Skip(2).ToArray());
				case "delete":
					if (args.Length < 2)
					{
						break;
					}
					bool deleted = specs.DeleteSpecFromDatabase(int.Parse(args[1]));
					Console.WriteLine(deleted ? "RoadRelay spec " + args[1] + " deleted." : "RoadRelay spec " + args[1] + " cannot be deleted.");
					return deleted ? 0 : 1;
			}
			return Usage("rrspec");
		}

		/// <summary>The stored RoadRelay spec of the id given; where there is none, says so and answers null.</summary>
		private static RoadRelaySpec StoredRoadRelaySpec(RoadRelaySpecManager specs, string id)
		{
			// An id that is not a number throws from int.Parse. An unknown id answers null or a
			// spec without info, and both are reported.
			RoadRelaySpec spec = specs.GetSpecFromDatabase(int.Parse(id));
			if (spec == null || spec.SpecInfo == null)
			{
				Console.WriteLine("No RoadRelay spec " + id + ".");
				return null;
			}
			return spec;
		}

		private static void ShowRoadRelayParameters(RoadRelaySpec spec)
		{
			foreach (TemplateStructure parameter in spec.ParameterList)
			{
				// The English value is shown where there is one, otherwise the number.
				Console.WriteLine("  " + parameter.EcmSystemName + " = " + (string.IsNullOrEmpty(parameter.EnglishValue) ? parameter.Value.ToString(CultureInfo.InvariantCulture) : parameter.EnglishValue));
			}
		}

		/// <summary>rrspec set: the RoadRelay spec screen's edit, each value through EvaluateDependency (a refused value:
		/// its message, nothing stored), then the spec stored under its id.</summary>
		private static int SetRoadRelaySpec(RoadRelaySpecManager specs, RoadRelaySpec spec, string[] values)
		{
			if (!SetValues(spec.ParameterList, values, "RoadRelay spec " + spec.SpecInfo.Title,
				(TemplateStructure parameter, ref double value) => specs.EvaluateDependency(ref spec, parameter, ref value)))
			{
				return 1;
			}
			int id = spec.SpecInfo.SpecId;
			bool saved = specs.SaveSpecToDatabase(spec, ref id);
			Console.WriteLine(saved ? "RoadRelay spec " + spec.SpecInfo.SpecId + " saved: " + spec.SpecInfo.Title : "The RoadRelay spec cannot be saved.");
			ShowRoadRelayParameters(spec);
			return saved ? 0 : 1;
		}

		private static int GearingSpecs(string[] args)
		{
			GearingSpecManager specs = new GearingSpecManager();
			MarketingSetting market = SpecManager.Instance.MarketSetting;
			bool regional = market == MarketingSetting.East_Asia || market == MarketingSetting.South_America;
			// These four subcommands first check that the id exists; an id that is not a number
			// throws.
			if (args.Length > 1 && new[] { "show", "delete", "update", "export" }.Contains(args[0]) && specs.GetSpecInfoFromDatabase(int.Parse(args[1])) == null)
			{
				Console.WriteLine("No gearing spec " + args[1] + ".");
				return 1;
			}
			switch (args.Length > 0 ? args[0] : string.Empty)
			{
				case "save":
					// In the regional markets save takes NAME=VALUE answers, not the positional US
					// form.
					if (regional && args.Length > 1)
					{
						return SaveRegionalGearingSpec(specs, args[1], Answers(args.Skip(2)));
					}
					if (args.Length < 7)
					{
						break;
					}
					// A US assessment as the gearing screen leaves it: engine, rating and the equipment chosen.
					USGearingProfileModel model = new USGearingProfileModel();
					model.Engine = new USEngines((USEngines.USEnginesType)Enum.Parse(typeof(USEngines.USEnginesType), args[2]));
					model.Emission = new USEmission();
					model.DriveLine = new USDriveLines();
					model.UserGauge = new USUserGauge();
					model.AxleRatio = new Axle();
					model.Tire = new Tire();
					model.Transmission = new Transmission();
					model.ApplicationModel.Application = new USApplication();
					// The ratios and sizes are zero because no transmission, axle or tire from the
					// catalogue is chosen.
					model.Transmission.NumberOfGears = 0;
					model.Transmission.GearDownRatio = 0;
					model.Transmission.TopGearRatio = 0;
					model.Tire.TireSize = 0;
					model.AxleRatio.AxleRatio = 0;
					model.ApplicationModel.AccessoryPowerLost = 0;
					// int.Parse throws on a decimal such as "450.5".
					model.HP = int.Parse(args[3]);
					model.Torque = int.Parse(args[4]);
					model.MaxWeight = int.Parse(args[5]);
					model.CruiseSpeed = int.Parse(args[6]);
					model.RearAxleRatio = 0;
					model.TireSize = 0;
					// -1 marks a new row.
					USGearingSpec gearingSpec = new USGearingSpec(new GearingSpecInformation(Languages.EN, SpecManager.Instance.MarketSetting) { Title = args[1], Version = SpecManager.CurrentVersion, SpecId = -1 });
					gearingSpec.GearingProfileModelData = model;
					bool saved = specs.SaveUSSpecToDatabase(gearingSpec);
					Console.WriteLine(saved ? "Gearing spec saved: " + args[1] : "The gearing spec cannot be saved.");
					return saved ? 0 : 1;
				case "show":
					if (args.Length < 2)
					{
						break;
					}
					if (regional)
					{
						return ShowRegionalGearingSpec(specs, int.Parse(args[1]));
					}
					USGearingSpec shown = specs.GetUSSpecFromDatabase(int.Parse(args[1]));
					if (shown == null || shown.GearingProfileModelData == null)
					{
						Console.WriteLine("No gearing spec " + args[1] + ".");
						return 1;
					}
					Console.WriteLine(shown.SpecInfo.Title + "\t" + shown.GearingProfileModelData.Engine.Type + "\t" + shown.GearingProfileModelData.HP + " hp\t" + shown.GearingProfileModelData.Torque + " lb-ft\t" + shown.SpecInfo.Version);
					return 0;
				case "update":
					// Update is for US specs only; in the regional markets it falls to the usage.
					if (args.Length < 2 || regional)
					{
						break;
					}
					// A 6.1.0.46 or 6.1.1.0 spec of the ISX15 (EPA 2013) is reclassified as X15 Efficiency or Performance;
					// then its gearing engine type is set from its engine.
					bool updated = specs.UpdateGearingSpecFromDatabase(int.Parse(args[1]));
					if (updated)
					{
						// The engine type is set only after a spec was reclassified.
						specs.UpdateEngineType(int.Parse(args[1]));
					}
					USGearingSpec now = specs.GetUSSpecFromDatabase(int.Parse(args[1]));
					Console.WriteLine(updated ? "Gearing spec " + args[1] + " updated: " + now.SpecInfo.Title + " (" + now.GearingProfileModelData.Engine.Type + ", " + now.SpecInfo.GearingEngineType + ", " + now.SpecInfo.Version + ")"
						: "Gearing spec " + args[1] + " is not updated: only 6.1.0.46 and 6.1.1.0 specs of the ISX15 (EPA 2013) are.");
					return updated ? 0 : 1;
				case "export":
					if (args.Length < 3)
					{
						break;
					}
					if (regional)
					{
						return market == MarketingSetting.East_Asia
							? ExportSpecFile(exporter => exporter.ExportChinaGearingSpecs(new List<ChinaGearingSpec> { specs.GetChinaSpecFromDatabase(int.Parse(args[1])) }, Path.GetFullPath(args[2]), false))
							: ExportSpecFile(exporter => exporter.ExportBrazilGearingSpecs(new List<BrazilGearingSpec> { specs.GetBrazilSpecFromDatabase(int.Parse(args[1])) }, Path.GetFullPath(args[2]), false));
					}
					return ExportSpecFile(exporter => exporter.ExportUSGearingSpecs(new List<USGearingSpec> { specs.GetUSSpecFromDatabase(int.Parse(args[1])) }, Path.GetFullPath(args[2]), false));
				case "import":
					if (args.Length < 2)
					{
						break;
					}
					ImportGearingSpec gearingImport = new ImportGearingSpec();
					string gearingMessage;
					SpecManagerReturnCode gearingCode = gearingImport.Validate(args[1], out gearingMessage);
					// Only a validated file takes the regional path. A failed validation in any
					// market ends in the message below, before GenerateSpecList runs.
					if (regional && gearingCode == SpecManagerReturnCode.Success)
					{
						return ImportRegionalGearingSpecs(gearingImport, args[1]);
					}
					List<USGearingSpec> gearingSpecs;
					Dictionary<SpecManagerReturnCode, List<string>> gearingErrors;
					if (gearingCode != SpecManagerReturnCode.Success || !gearingImport.GenerateSpecList(new[] { args[1] }, out gearingSpecs, out gearingErrors))
					{
						Console.WriteLine(args[1] + ": " + gearingCode + " " + gearingMessage);
						return 1;
					}
					foreach (USGearingSpec imported in gearingSpecs)
					{
						imported.SpecInfo.SpecId = -1;
						Console.WriteLine(imported.SpecInfo.Title + ": " + gearingImport.SaveUSSpecToDatabase(imported));
					}
					return 0;
				case "list":
					foreach (GearingSpecInformation info in specs.GetSpecListFromDatabase())
					{
						Console.WriteLine(info.SpecId + "\t" + info.Title + "\t" + info.Market + "\t" + info.Version);
					}
					return 0;
				case "delete":
					if (args.Length < 2)
					{
						break;
					}
					bool deleted = specs.DeleteSpecFromDatabase(int.Parse(args[1]));
					Console.WriteLine(deleted ? "Gearing spec " + args[1] + " deleted." : "Gearing spec " + args[1] + " cannot be deleted.");
					return deleted ? 0 : 1;
			}
			return Usage("gearingspec");
		}

		/// <summary>gearingspec save in the East Asia or South America market: the China or Brazil assessment
		/// of the answers given (as "gearing china|brazil" takes them) stored as the gearing screen did.</summary>
		private static int SaveRegionalGearingSpec(GearingSpecManager specs, string title, Dictionary<string, string> answers)
		{
			string[] needed = { "application", "cab", "topography", "surface", "engine", "hp", "torque", "weight", "speed", "gauge", "ratios", "axle", "tire" };
			// East Asia adds emission and maxspeed; South America adds nominalspeed.
			string[] market = SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia ? new[] { "emission", "maxspeed" } : new[] { "nominalspeed" };
			// Only the first missing answer is named.
			string missing = needed.Concat(market).FirstOrDefault(n => !answers.ContainsKey(n));
			if (missing != null)
			{
				Console.WriteLine("The answer " + missing + "= is missing.");
				return Usage("gearingspec");
			}
			GearingSpecInformation info = new GearingSpecInformation(Languages.EN, SpecManager.Instance.MarketSetting) { Title = title, Version = SpecManager.CurrentVersion, SpecId = -1, EAManufacturer = SpecManager.Instance.EngineManufacturerSetting.ToString() };
			// The ratios are typed, no transmission of the catalogue is chosen: its ratios stay 0, as in the US save.
			bool saved;
			if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia)
			{
				GearingProfileModel china = ChinaGearing(answers).GeraingProfilevm.GearingProfile;
				china.Transmission.NumberOfGears = 0;
				china.Transmission.GearDownRatio = china.Transmission.TopGearRatio = 0;
				saved = specs.SaveChinaSpecToDatabase(new ChinaGearingSpec(info) { GearingProfileModelData = china });
			}
			else
			{
				BrazilGearingProfileModel brazil = BrazilGearing(answers).GeraingProfilevm.GearingProfile;
				brazil.Transmission.NumberOfGears = 0;
				brazil.Transmission.GearDownRatio = brazil.Transmission.TopGearRatio = 0;
				saved = specs.SaveBrazilSpecToDatabase(new BrazilGearingSpec(info) { GearingProfileModelData = brazil });
			}
			Console.WriteLine(saved ? "Gearing spec saved: " + title : "The gearing spec cannot be saved.");
			return saved ? 0 : 1;
		}

		/// <summary>gearingspec import in the East Asia or South America market: the market's spec file read and its specs stored as new rows.</summary>
		private static int ImportRegionalGearingSpecs(ImportGearingSpec import, string file)
		{
			// Both lists start empty, so the loop of the market not read adds nothing.
			List<ChinaGearingSpec> china = new List<ChinaGearingSpec>();
			List<BrazilGearingSpec> brazil = new List<BrazilGearingSpec>();
			Dictionary<SpecManagerReturnCode, List<string>> errors;
			if (!(SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia ? import.GenerateSpecList_China(new[] { file }, out china, out errors) : import.GenerateSpecList_Brazil(new[] { file }, out brazil, out errors)))
			{
				Console.WriteLine(file + ": " + string.Join(" ", errors.Where(e => e.Value.Count > 0).Select(e => e.Key + " " + string.Join(",", e.Value))));
				return 1;
			}
			foreach (ChinaGearingSpec spec in china)
			{
				spec.SpecInfo.SpecId = -1;
				Console.WriteLine(spec.SpecInfo.Title + ": " + import.SaveChinaSpecToDatabase(spec));
			}
			foreach (BrazilGearingSpec spec in brazil)
			{
				spec.SpecInfo.SpecId = -1;
				Console.WriteLine(spec.SpecInfo.Title + ": " + import.SaveBrazilSpecToDatabase(spec));
			}
			return 0;
		}

		private static int ShowRegionalGearingSpec(GearingSpecManager specs, int id)
		{
			if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia)
			{
				GearingProfileModel china = specs.GetChinaSpecFromDatabase(id).GearingProfileModelData;
				// GearingSpecs has already checked that the spec exists; here only a null engine
				// is guarded.
				return ShowRegionalGearingSpec(id, specs.GetSpecInfoFromDatabase(id), china.Engine?.Value, china.HP, china.Torque);
			}
			BrazilGearingProfileModel brazil = specs.GetBrazilSpecFromDatabase(id).GearingProfileModelData;
			return ShowRegionalGearingSpec(id, specs.GetSpecInfoFromDatabase(id), brazil?.Engine?.Value, brazil?.HP, brazil?.Torque);
		}

		private static int ShowRegionalGearingSpec(int id, GearingSpecInformation info, string engine, int? hp, int? torque)
		{
			if (info == null || engine == null)
			{
				Console.WriteLine("No gearing spec " + id + ".");
				return 1;
			}
			// Regional torque is shown in N-m, while US torque is shown in lb-ft.
			Console.WriteLine(info.Title + "\t" + engine + "\t" + hp + " hp\t" + torque + " N-m\t" + info.Version);
			return 0;
		}

		/// <summary>geardown: each value is checked with ValidateValue before the calculation.</summary>
		private static int Geardown(string[] args)
		{
			if (args.Length < 6)
			{
				return Usage("geardown");
			}
			// Units are English unless the seventh argument is "metric".
			bool english = !(args.Length > 6 && args[6] == "metric");
			// The order of these types is the order of the arguments.
			Geardown_Input_Type[] types = { Geardown_Input_Type.Top_Gear_Ratio, Geardown_Input_Type.Gear_Down_Ratio, Geardown_Input_Type.Rear_Axle_Ratio, Geardown_Input_Type.Tire_Size, Geardown_Input_Type.Road_Speed, Geardown_Input_Type.Torque_Peak_RPM };
			GeardownInputStrcture input = new GeardownInputStrcture(string.Empty);
			for (int i = 0; i < types.Length; i++)
			{
				double value = double.Parse(args[i], CultureInfo.InvariantCulture);
				string answer = GeardownCalculator.ValidateValue(types[i], value, english);
				// The first refused value stops the command, and later values are not checked.
				if (answer.Length > 0)
				{
					Console.WriteLine(types[i] + ": " + answer);
					return 1;
				}
				if (types[i] == Geardown_Input_Type.Road_Speed)
				{
					// Road speed goes to the road governor speed, not through SetValue.
					input.RoadGovernerSpeed = value;
				}
				else
				{
					input.SetValue(types[i], value);
				}
			}
			GeardownOutputStructure output;
			string error = new GeardownCalculator().Calculate(input, out output);
			if (error.Length > 0)
			{
				Console.WriteLine(error);
				return 1;
			}
			// The format 0.# gives at most one decimal: 52.36 shows as 52.4 and 52.0 as 52.
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "gear-down speeds: low {0:0.#}, high {1:0.#}", output.GeardownLowSpeed, output.GeardownHighSpeed));
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "light load RPM: top gear {0:0.#}, gear-down {1:0.#}", output.LightTopGearRpm, output.LightGearDownRpm));
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "heavy load RPM: top gear {0:0.#}, gear-down {1:0.#}", output.HeavyTopGearRpm, output.HeavyGearDownRpm));
			return 0;
		}
	}
}
