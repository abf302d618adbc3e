/*
 * Builds gearing reports from the command line: a summary report of a US, China or Brazil
 * assessment built from NAME=VALUE answers, or a compare report of two gearing specs stored in the
 * database. GearingReport reads the arguments and picks the path. Each path fills a list view
 * model and runs PerformCalculations on its assessment before the formatter is created. The
 * formatted document then goes to Written, or, for the US summary and the US compare, is exported
 * by the report itself and its path printed. The US paths also pass the recommendation texts that
 * Recommendations gets for each profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Torlalor.LorvoRix.PowerSpec.VehicleGearing;
using Torlalor.LorvoRix.ReportManager;
using Torlalor.LorvoRix.ReportManager.CustomReportFormatters;
using MarketingSetting = Torlalor.LorvoRix.PowerSpec.SpecManagement.MarketingSetting;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>
		/// report gearing us|china|brazil [short] FILE NAME=VALUE...: the gearing summary report (US: also the short one)
		/// of the assessment the gearing command makes (title= names it; else the file name);
		/// report gearing compare ID,ID FILE: the spec compare report of two stored gearing specs (the China one with --market East_Asia).
		/// Without WPF there are no chart images, so the reports are made without their graph.
		/// </summary>
		private static int GearingReport(string[] args)
		{
			// Every form needs three words, so "us FILE" with no answer is refused, while "us
			// short FILE" is accepted with no answers.
			if (args.Length < 3)
			{
				return Usage("report");
			}
			if (args[0] == "compare")
			{
				// Ids are split on commas and parsed: "12,40" compares spec 12 with spec 40,
				// further ids are ignored, and a non-number throws.
				int[] ids = args[1].Split(',').Select(int.Parse).ToArray();
				return CompareGearingSpecs(ids[0], ids[1], args[2]);
			}
			// The word "short" moves the file and the answers one place right. It is taken for
			// china and brazil too, which still make their long summary.
			bool isShort = args[1] == "short";
			string file = args[isShort ? 2 : 1];
			Dictionary<string, string> answers = Answers(args.Skip(isShort ? 3 : 2));
			// For example, "us out.pdf load=5" has no title answer, so the title is "out".
			string title = answers.ContainsKey("title") ? answers["title"] : Path.GetFileNameWithoutExtension(file);
			// Only the market word is matched without regard to case; "compare" and "short" must
			// be lower case.
			switch (args[0].ToLowerInvariant())
			{
				case "us":
					USListViewModel us = UsGearing(answers);
					// The assessment is calculated here, before the report is formatted from the
					// list.
					us.GearingAssesment.PerformCalculations();
					return isShort ? UsShortGearingReport(us, title, file) : UsGearingReport(us, title, file);
				case "china":
					ListViewModel chinaList = ChinaGearing(answers);
					chinaList.GearingAssesment.PerformCalculations();
					FormatChinaGearingSummaryReport china = new FormatChinaGearingSummaryReport(chinaList, title);
					china.FormatAsSummaryReport(false);
					return Written(china.ReportDocument, file, string.Empty);
				case "brazil":
					BrazilListViewModel brazilList = BrazilGearing(answers);
					brazilList.GearingAssesment.PerformCalculations();
					FormatBrazilGearingSummaryReport brazil = new FormatBrazilGearingSummaryReport(brazilList, title);
					brazil.FormatAsSummaryReport(false);
					return Written(brazil.ReportDocument, file, string.Empty);
			}
			return Usage("report");
		}

		private static int UsGearingReport(USListViewModel list, string title, string file)
		{
			// The summary gets the recommendation list made from the same profile; the report
			// exports itself to the file, and the path is the command's output.
			FormatGearingSummaryReport report = new FormatGearingSummaryReport(list, title, Recommendations(list));
			report.FormatAsSummaryReport(false);
			report.ExportGearingReport(file, 1);
			Console.WriteLine(file);
			return 0;
		}

		/// <summary>The short report (PSReports.xml layout); its note: no recommendation, or the assessment's first line.</summary>
		private static int UsShortGearingReport(USListViewModel list, string title, string file)
		{
			// A DbiDformdatabase of -1 picks the no-recommendation message with empty text; any
			// other value shows the assessment's MinimumRequirementAssessment as the message.
			bool none = GearingManager.DbiDformdatabase == -1;
			return Written(new FormatGearingSummaryShortReport(list, title, SpecManager.CurrentVersion, none ? string.Empty : list.GearingAssesment.MinimumRequirementAssessment,
				none ? ShortReportMessageType.NoRecommendationFound : ShortReportMessageType.AMessage).ReportDocument, file, string.Empty);
		}

		private static List<RecommendationTextStruct> Recommendations(USListViewModel list)
		{
			List<RecommendationTextStruct> recommendations = new List<RecommendationTextStruct>();
			// GetGearingRecommendation fills the list passed by ref from the list's gearing
			// profile.
			GearingManager.Instance.GetGearingRecommendation(ref recommendations, list.GeraingProfilevm.GearingProfile);
			return recommendations;
		}

		/// <summary>Opens two stored gearing specs as the gearing screen does (profile into the view model, assessment) and compares them.</summary>
		private static int CompareGearingSpecs(int first, int second, string file)
		{
			GearingSpecManager specs = new GearingSpecManager();
			// The loop returns on the first id with no spec info, so when both ids are missing
			// only the first is reported.
			foreach (int missing in new[] { first, second }.Where(id => specs.GetSpecInfoFromDatabase(id) == null))
			{
				Console.WriteLine("No gearing spec " + missing + ".");
				return 1;
			}
			// The market comes from SpecManager: East_Asia reads both ids as China specs, and
			// every other market reads them as US specs.
			if (SpecManager.Instance.MarketSetting == MarketingSetting.East_Asia)
			{
				ChinaGearingSpec china1 = specs.GetChinaSpecFromDatabase(first), china2 = specs.GetChinaSpecFromDatabase(second);
				// China profiles pass through Graded before they go into the view model; the US
				// ones below are used as stored.
				ListViewModel list1 = new ListViewModel(new GearingProfileViewModel { GearingProfile = Graded(china1.GearingProfileModelData) });
				ListViewModel list2 = new ListViewModel(new GearingProfileViewModel { GearingProfile = Graded(china2.GearingProfileModelData) });
				list1.GearingAssesment.PerformCalculations();
				list2.GearingAssesment.PerformCalculations();
				FormatChinaGearingSpecCompareReport china = new FormatChinaGearingSpecCompareReport(list1, list2, china1.SpecInfo.Title, china2.SpecInfo.Title);
				china.FormatAsGearingCompareReport(false);
				return Written(china.ReportDocument, file, string.Empty);
			}
			USGearingSpec us1 = specs.GetUSSpecFromDatabase(first), us2 = specs.GetUSSpecFromDatabase(second);
			USListViewModel us1List = new USListViewModel(new USGearingProfileViewModel { GearingProfile = us1.GearingProfileModelData });
			USListViewModel us2List = new USListViewModel(new USGearingProfileViewModel { GearingProfile = us2.GearingProfileModelData });
			us1List.GearingAssesment.PerformCalculations();
			us2List.GearingAssesment.PerformCalculations();
			// Each side's recommendations come from its own profile, after both assessments are
			// calculated.
			FormatGearingSpecCompareReport report = new FormatGearingSpecCompareReport(us1List, us2List, us1.SpecInfo.Title, us2.SpecInfo.Title, Recommendations(us1List), Recommendations(us2List));
			report.FormatAsCompareReport(false, false);
			report.ExportGearingReport(file, 1);
			Console.WriteLine(file);
			return 0;
		}
	}
}
