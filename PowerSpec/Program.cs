using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ConfigurationManager.ViewModels;
using MultilingualFramework.ViewModels;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.PowerSpec
{
	/// <summary>
	/// The start of the program: sets each part's data path, loads the language, sets the parts
	/// going as the host program did, and runs one command.
	/// </summary>
	public static partial class Program
	{
		private class Command
		{
			public string Usage;
			public Func<string[], int> Run;
		}

		private static readonly SortedDictionary<string, Command> s_Commands = new SortedDictionary<string, Command>();

		/// <summary>Options that take no value; every other option takes the next argument.</summary>
		private static readonly string[] s_Flags = { "--demo", "--metric" };

		/// <summary>The data folder: databases, settings, log and the stand-ins' files.</summary>
		public static string DataPath { get; private set; }

		/// <summary>The options given before the command, e.g. "--demo" or "--market".</summary>
		public static Dictionary<string, string> Options { get; private set; }

		public static int Main(string[] args)
		{
			try
			{
				return Run(args);
			}
			finally
			{
				LoggingManager.Logger.WriteLogToFile();
			}
		}

		/// <summary>Starts the program on the arguments given and runs its command.</summary>
		public static int Run(string[] args)
		{
			Options = new Dictionary<string, string>();
			int i = 0;
			for (; i < args.Length && args[i].StartsWith("--"); i++)
			{
				Options[args[i]] = s_Flags.Contains(args[i]) || i + 1 == args.Length ? string.Empty : args[++i];
			}
			string[] rest = args.Skip(i).ToArray();
			// Every part runs under one market: the one given, else US_Canada.
			if (!Options.ContainsKey("--market"))
			{
				Options["--market"] = "US_Canada";
			}
			// The parts parse the market as they start, outside the command's catch: a name none knows is the usage.
			string[] markets = Enum.GetNames(typeof(SpecManagement.MarketingSetting));
			if (!markets.Contains(Options["--market"], StringComparer.OrdinalIgnoreCase))
			{
				Console.WriteLine("Usage: PowerSpec [--data DIR] [--market " + string.Join("|", markets) + "] [options] COMMAND [ARGS]");
				return 1;
			}

			string dataPath;
			DataPath = Path.GetFullPath(Options.TryGetValue("--data", out dataPath) ? dataPath : "PowerSpecData");
			Directory.CreateDirectory(DataPath);
			LoggingManager.LogFilePath = Path.Combine(DataPath, "PowerSpec.log");

			new LanguageViewModel(new ConfigurationSettingsViewModel(Path.Combine(DataPath, "Settings.xml")));

			s_Commands.Clear();
			Add("help", "help: lists the commands", a => Help());
			Add("convert", "convert VALUE UNIT [english|metric]: converts from the system named to the other; convert VALUE hours|minutes|seconds: to hh:mm:ss", Convert);
			StartConnections();
			StartLicensing();
			StartEcmData();
			StartProfiles();
			StartSpecs();
			StartReports();
			StartSync();

			Command command;
			if (rest.Length == 0 || !s_Commands.TryGetValue(rest[0], out command))
			{
				Help();
				return rest.Length == 0 ? 0 : 2;
			}
			try
			{
				return command.Run(rest.Skip(1).ToArray());
			}
			catch (Exception exception)
			{
				LoggingManager.Logger.Log(LoggingLevels.Error, exception);
				Console.WriteLine("Error: " + exception.Message);
				return 1;
			}
			finally
			{
				StopConnections();
			}
		}

		static partial void StartConnections();
		static partial void StartLicensing();
		static partial void StartEcmData();
		static partial void StartProfiles();
		static partial void StartSpecs();
		static partial void StartReports();
		static partial void StartSync();
		static partial void StopConnections();

		private static void Add(string name, string usage, Func<string[], int> run)
		{
			s_Commands[name] = new Command { Usage = usage, Run = run };
		}

		/// <summary>Prints the usage of the command named and answers 1: the command was given wrongly.</summary>
		private static int Usage(string name)
		{
			Console.WriteLine("Usage: " + s_Commands[name].Usage);
			return 1;
		}

		private static int Help()
		{
			Console.WriteLine("PowerSpec [--data DIR] [options] COMMAND [ARGS]");
			foreach (Command command in s_Commands.Values)
			{
				Console.WriteLine("  " + command.Usage);
			}
			return 0;
		}
	}
}
