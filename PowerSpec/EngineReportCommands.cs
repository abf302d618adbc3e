using System;
using System.IO;

using Torlalor.LorvoRix.Common.Connections;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Licensing;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Torlalor.LorvoRix.ReportManager;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>The stored engine spec (part 005) that --spec ID names; null without the option.</summary>
		private static FeatureSpec SpecOption()
		{
			string id;
			if (!Options.TryGetValue("--spec", out id))
			{
				return null;
			}
			return StoredSpec(id);
		}

		/// <summary>The stored engine spec ID (part 005); one that is not there is the start's error.</summary>
		private static FeatureSpec StoredSpec(string id)
		{
			string msg;
			FeatureSpec spec = SpecManager.Instance.EngineSpecManager.GetSpecFromDatabase(int.Parse(id), out msg);
			// With no row of that id the spec manager answers an empty spec.
			if (spec == null || spec.SpecInfo == null)
			{
				throw new ArgumentException("No spec " + id + ". " + msg);
			}
			return spec;
		}

		/// <summary>The stored feature report ID printed over the parameters of the spec --spec ID, all of them shown.</summary>
		private static BaseReportTemplate FeatureReport(ReportManager.ReportManager reports, int id)
		{
			FeatureSpec spec = SpecOption();
			if (spec == null)
			{
				throw new ArgumentException("The feature report is printed over a stored spec: --spec ID");
			}
			FormatFeatureReport feature = new FormatFeatureReport(Find<FeaturesParameters>(reports, TypesOfEngineData.FeatureParameter, id), spec);
			feature.FormatAsSummaryReport(true, true, true);
			return feature;
		}

		/// <summary>The dataplate of the engine module on the adapter (--demo: the demo module), read as "ecm read dataplate" reads it.</summary>
		private static BaseReportTemplate DataplateReport()
		{
			BaseReportTemplate report = null;
			Ended(EcmManager.Instance.Dispose, () =>
			{
				EcmManager ecm = EcmManager.Instance;
				if (!ecm.IdentifyModule(ecm.DemoMode ? default(InstalledDeviceInformation) : ChosenDevice(), new ToolContextStructure(0, "000000", 0, 0, 0, new byte[6])))
				{
					throw new InvalidOperationException("No engine module identified (see the log).");
				}
				ecm.ReadData.ReadEcmDataplateData();
				FormatDataplateReport dataplate = new FormatDataplateReport(new DataPlate { EcmManagerinstance = ecm, DeviceInformation = ecm.DeviceInfo,
					ExtractDate = DateTime.Now, VersionNumber = System.Windows.Forms.Application.ProductVersion });
				dataplate.FormatAsSummaryReport();
				report = dataplate;
				return 0;
			});
			return report;
		}

		/// <summary>The licence administration's entries for a PCID (searched on the web back end, as "licence admin web" searches).</summary>
		private static int PcidReport(string pcid, string file, string format)
		{
			string licence = Path.Combine(DataPath, "Licence");
			PcidDataList found = new WebDataAccess(licence, licence, LicensingEnvironment()).SearchPcidData(pcid);
			if (found == null)
			{
				Console.WriteLine("No licences found");
				return 1;
			}
			FormatSearchPcidReport report = new FormatSearchPcidReport(found, pcid);
			report.FormatAsSummaryReport();
			return Written(report.ReportDocument, file, format);
		}
	}
}
