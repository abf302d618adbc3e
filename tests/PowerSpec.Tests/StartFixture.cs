using System;
using System.IO;

using Torlalor.LorvoRix.PowerSpec;
using Xunit;

// The start keeps its state in statics and the console, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>A data folder of the test's own, and runs of the start in it with the output caught.</summary>
	public sealed class StartFixture : IDisposable
	{
		public string DataPath { get; } = Path.Combine(Path.GetTempPath(), "PowerSpecTests", Guid.NewGuid().ToString("N"));

		public StartFixture()
		{
			Directory.CreateDirectory(DataPath);
		}

		/// <summary>Runs the start with --data and the arguments; returns its exit code and output.</summary>
		public (int Code, string Output) Run(params string[] args)
		{
			string[] all = new string[args.Length + 2];
			all[0] = "--data";
			all[1] = DataPath;
			args.CopyTo(all, 2);
			TextWriter old = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				int code = Program.Run(all);
				return (code, output.ToString());
			}
			finally
			{
				Console.SetOut(old);
			}
		}

		public void Dispose()
		{
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}
	}
}
