using System;
using System.IO;
using Microsoft.Win32;
using Torlalor.LorvoRix.UpdateRemoteDevice;
using Host = Torlalor.LorvoRix.SyncManger.SyncManger;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>
		/// The sync host's init: the PowerSpec data folder ("PowerSpec5" in the data folder, with "Common"
		/// beside it) and the handheld of the remote API stand-in (the folder "Handheld" in the data folder).
		/// </summary>
		static partial void StartSync()
		{
			Host.m_PowerSpecDataPath = DataPath + @"\PowerSpec5";
			Host.m_LicensePath = Path.Combine(DataPath, "Licence");
			Environment.SetEnvironmentVariable("RAPI_DEVICE", Path.Combine(DataPath, "Handheld"));
			Add("sync", "sync [QC5200|QC5300|QC5600|HasForsklift]: syncs the handheld (folder Handheld in the data folder): reports in, hot specs out; --quickreport DIR registers QuickReport's input folder (a relative DIR is in the data folder)", Sync);
		}

		/// <summary>sync [DEVICETYPE]: the conduits import reports through the report manager, closed after the run.
		/// --quickreport DIR registers QuickReport's input folder, as its installer did.</summary>
		private static int Sync(string[] args)
		{
			string quickReport;
			if (Options.TryGetValue("--quickreport", out quickReport))
			{
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Torlalor\QuickReport"))
				{
					key.SetValue("InputDirectory", Path.Combine(DataPath, quickReport));
				}
			}
			Host.Instance.DeviceType = args.Length > 0 ? (HandEraDeviceType)Enum.Parse(typeof(HandEraDeviceType), args[0], true) : HandEraDeviceType.QC5200;
			ReportManager.ReportManager reports = StartReportManager();
			try
			{
				return Host.Instance.Synchronize() ? 0 : 1;
			}
			finally
			{
				reports.Dispose();
			}
		}
	}
}
