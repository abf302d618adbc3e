/*
 * Runs the sync command through StartFixture against the Handheld folder in the data folder, with
 * the device registry read from Handheld.reg in .reg text form. Each test first writes the device
 * side (registry text, report XML, licence file, QuickCheck stores or nothing at all) and then
 * checks the result: imported reports, archived and deleted device files, QuickReport trip XML,
 * hot spec files pushed to the device and the activity logs. Write and Spec build the files. The
 * tests that pass --quickreport delete the QuickReport key under HKLM in a finally block, even
 * when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Microsoft.Win32;
using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	/// <summary>The sync host from the start, against the handheld stand-in (the folder Handheld in the data folder).</summary>
	public class SyncTests
	{
		/// <summary>
		/// The device's FeatureSpecDB and Reports folders map to eMMC below Handheld; the PCID
		/// 12345678 of the pushed spec in OnlyHotSpecs matches the digits after QC in DeviceID.
		/// </summary>
		private const string Registry = "[HKEY_LOCAL_MACHINE\\Software\\Torlalor\\QC5100]\nFeatureSpecDB=\\eMMC\\FeatureSpecs\nReports=\\eMMC\\Reports\\\nSyncVersion=2.0\nDeviceID=QC12345678\n";

		/// <summary>
		/// EngineSerialNumber 79000001 shows up in the report list and in the trip file name;
		/// UnitNumber U7 becomes VEHUNITNUM, and the rewritten-trip test replaces it.
		/// </summary>
		private const string EngineInfo = "<EngineInfo ApplicationID=\"1\" BootPhase=\"1\" SoftwarePhase=\"1\" Location=\"L\" CustomerName=\"C\" ECMCode=\"E\" ModuleID=\"1\" EngineBuildDate=\"2020-01-01\" EngineSerialNumber=\"79000001\" ECMPartNumber=\"P\" ECMSerialNumber=\"1\" ProductId=\"4276545\" UnitNumber=\"U7\" VehicleNumber=\"V7\" ReportDate=\"2024-05-01\" />";

		private static void Write(string path, string text)
		{
			// Creates the parent folders first, so that nested device paths can be written in one
			// call.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
		}

		private static string Spec(string pcid, string expiration)
		{
			// Expiration holds two parts split by |, and only the second part, the date, varies
			// between the specs.
			return "<SpecDB>\n<Spec>\n<Info Name=\"S\" PCIDs=\"" + pcid + "\" Expiration=\"0|" + expiration + "\" />\n</Spec>\n</SpecDB>";
		}

		[Fact]
		public void SyncImportsArchivesAndDeletesReportsAndConvertsTheTrip()
		{
			using (StartFixture start = new StartFixture())
			{
				// The reports sit under eMMC\Reports, the Reports folder named in the registry
				// text.
				string engine = Path.Combine(start.DataPath, "Handheld", "eMMC", "Reports", "A", "engine");
				Write(Path.Combine(start.DataPath, "Handheld.reg"), Registry);
				Write(Path.Combine(engine, "eng-info.xml"), "<Report>" + EngineInfo + "</Report>");
				Write(Path.Combine(engine, "TripInfo", "t1.xml"), "<Report>" + EngineInfo + "<TripInfo Name=\"D\" Value=\"120\" SystemID=\"TI_Vehicle_Trip_ECM_Distance\" Unit=\"UT_MILES\" Precision=\"1\" /></Report>");
				Write(Path.Combine(engine, "Faults", "f1.xml"), "<Report>" + EngineInfo + "<Active><Fault CFC=\"111\" Count=\"2\" FMI=\"3\" /></Active><Inactive /></Report>");
				string quickReport = Path.Combine(start.DataPath, "QuickReport");
				try
				{
					var run = start.Run("--quickreport", quickReport, "sync");

					Assert.Equal(0, run.Code);
					Assert.DoesNotContain("not synched", run.Output);
					// The three reports are the engine info, the trip and the faults; only the
					// trip counts as a trip.
					Assert.Contains("PowerSpecConduit: 3 report(s) (1 trip, 0 measurement)", run.Output);
					string list = start.Run("report", "list").Output;
					Assert.Contains("Fault 1 vehicle 1 79000001", list);
					Assert.Contains("Trip 1 vehicle 1 79000001", list);
					// The engine info stays on the device, and the trip and fault files are
					// removed from it.
					Assert.True(File.Exists(Path.Combine(engine, "eng-info.xml")));
					Assert.False(File.Exists(Path.Combine(engine, "TripInfo", "t1.xml")) || File.Exists(Path.Combine(engine, "Faults", "f1.xml")));
					// The fault file is archived under PowerSpec5\SyncReports with its path below
					// Reports kept.
					Assert.True(File.Exists(Path.Combine(start.DataPath, "PowerSpec5", "SyncReports", "A", "engine", "Faults", "f1.xml")));
					// Single asserts that exactly one trip file exists for the serial; its DIST is
					// the TripInfo value 120.
					XDocument trip = XDocument.Load(Directory.GetFiles(quickReport, "psptrip-79000001-*.xml").Single());
					Assert.Equal("120", trip.Root.Element("TRIP").Element("DIST").Value);
					Assert.Equal("U7", trip.Root.Element("VEH").Element("VEHUNITNUM").Value);
				}
				finally
				{
					// Passing false here means no exception when the key is missing.
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"Software\Torlalor\QuickReport", false);
				}
			}
		}

		[Fact]
		public void ATripRewrittenUnderTheSameNameIsConvertedFromEachVersionWithItsEngineInfo()
		{
			using (StartFixture start = new StartFixture())
			{
				string engine = Path.Combine(start.DataPath, "Handheld", "eMMC", "Reports", "A", "engine");
				string quickReport = Path.Combine(start.DataPath, "QuickReport");
				Write(Path.Combine(start.DataPath, "Handheld.reg"), Registry);
				try
				{
					// Each pass rewrites trip.xml under the same name with its own unit number and
					// distance, and then syncs.
					foreach (string version in new[] { "U7|111.1", "U8|222.2" })
					{
						string info = EngineInfo.Replace("U7", version.Split('|')[0]);
						Write(Path.Combine(engine, "eng-info.xml"), "<Report>" + info + "</Report>");
						Write(Path.Combine(engine, "TripInfo", "trip.xml"), "<Report>" + info + "<TripInfo Name=\"D\" Value=\"" + version.Split('|')[1] + "\" SystemID=\"TI_Vehicle_Trip_ECM_Distance\" Unit=\"UT_MILES\" Precision=\"1\" /></Report>");
						Assert.Equal(0, start.Run("--quickreport", quickReport, "sync").Code);
					}

					var trips = Directory.GetFiles(quickReport).Select(XDocument.Load).Select(d => d.Root.Element("TRIP").Element("DIST").Value + " " + d.Root.Element("VEH").Element("VEHUNITNUM").Value);
					// Both conversions remain, and each is paired with the engine info written in
					// its own pass (111.1 with U7, 222.2 with U8).
					Assert.Equal(new[] { "111.1 U7", "222.2 U8" }, trips.OrderBy(t => t));
				}
				finally
				{
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"Software\Torlalor\QuickReport", false);
				}
			}
		}

		[Fact]
		public void SyncCopiesTheHandheldsLicenceFileToTheLicenceFolderAndTheLicenceStaysRefused()
		{
			using (StartFixture start = new StartFixture())
			{
				// InstallDir points the sync at the Program Files\PowerSpec folder, which holds
				// License.bin.
				Write(Path.Combine(start.DataPath, "Handheld.reg"), Registry + "InstallDir=\\Program Files\\PowerSpec\n");
				Write(Path.Combine(start.DataPath, "Handheld", "Program Files", "PowerSpec", "License.bin"), "handheld licence");

				Assert.Equal(0, start.Run("sync").Code);

				Assert.Equal("handheld licence", File.ReadAllText(Path.Combine(start.DataPath, "Licence", "License.bin")));
				// The copied file is only a text, so the licence check still refuses it.
				Assert.Contains("Not licensed", start.Run("licence").Output);
			}
		}

		[Fact]
		public void OnlyHotSpecsForThisHandheldThatHaveNotExpiredArePushed()
		{
			using (StartFixture start = new StartFixture())
			{
				Write(Path.Combine(start.DataPath, "Handheld.reg"), Registry);
				Directory.CreateDirectory(Path.Combine(start.DataPath, "Handheld", "eMMC"));
				string specs = Path.Combine(start.DataPath, "Common", "HotSpecs");
				Write(Path.Combine(specs, "mine.xml"), Spec("12345678", "2099-12-31"));
				Write(Path.Combine(specs, "expired.xml"), Spec("12345678", "2001-01-01"));
				Write(Path.Combine(specs, "other.xml"), Spec("87654321", "2099-12-31"));

				// Of the three specs, expired.xml has a past date and other.xml another PCID, so
				// one file is pushed.
				Assert.Contains("PowerSpecConduit: 0 report(s) (0 trip, 0 measurement), 1 file(s) to the device", start.Run("sync").Output);
				Assert.Equal(new[] { "mine.xml" }, Directory.GetFiles(Path.Combine(start.DataPath, "Handheld", "eMMC", "FeatureSpecs")).Select(Path.GetFileName));
			}
		}

		[Fact]
		public void QuickCheckAddsOnlyNewDateRecordsWithTheirOwnTripAndFaults()
		{
			using (StartFixture start = new StartFixture())
			{
				// The registry section has no values; the argument QC5600 runs the QuickCheck
				// conduit.
				Write(Path.Combine(start.DataPath, "Handheld.reg"), "[HKEY_LOCAL_MACHINE\\Software\\Torlalor\\QC5100]\n");
				string device = Path.Combine(start.DataPath, "Handheld", "eMMC", "Reports", "DataStore", "qc.xml");
				string pc = Path.Combine(start.DataPath, "Common", "QuickCheck", "Reports", "qc.xml");
				Write(pc, "<ROOT><DATE TimeStamp=\"A\"><TRIP TOTALFUELUSED=\"10\" /><FAULT FAULTID=\"1\" /></DATE></ROOT>");
				// Record A is already on the PC; B brings a trip and two faults, and C only a
				// fault.
				Write(device, "<ROOT><DATE TimeStamp=\"A\"><TRIP TOTALFUELUSED=\"10\" /><FAULT FAULTID=\"1\" /></DATE>"
					+ "<DATE TimeStamp=\"B\"><TRIP TOTALFUELUSED=\"25\" /><FAULT FAULTID=\"2\" /><FAULT FAULTID=\"3\" /></DATE><DATE TimeStamp=\"C\"><FAULT FAULTID=\"4\" /></DATE></ROOT>");

				// The device's qc.xml counts as one measurement report, whatever number of new
				// records it holds.
				Assert.Contains("QuickCheckConduit: 1 report(s) (0 trip, 1 measurement)", start.Run("sync", "QC5600").Output);

				XDocument merged = XDocument.Load(pc);
				Assert.Equal(new[] { "A", "B", "C" }, merged.Descendants("DATE").Select(d => (string)d.Attribute("TimeStamp")));
				XElement added = merged.Descendants("DATE").ElementAt(1);
				Assert.Equal("25", (string)added.Element("TRIP").Attribute("TOTALFUELUSED"));
				Assert.Equal(new[] { "2", "3" }, added.Elements("FAULT").Select(f => (string)f.Attribute("FAULTID")));
				// A fault-only record takes no trip values from the record before it.
				Assert.Null(merged.Descendants("DATE").Last().Element("TRIP"));
				// The device file is deleted after the merge.
				Assert.False(File.Exists(device));
				Assert.Contains("appended with new records: qc.xml", File.ReadAllText(Path.Combine(Path.GetDirectoryName(pc), "ActivityLog.xml")));

				// A log over 512 KB in fewer than 50 runs is trimmed to 256 KB.
				string log = Path.Combine(Path.GetDirectoryName(pc), "ActivityLog.xml");
				// Three descriptions of 200000 characters each make about 600000 bytes, more than
				// 512 KB, after a single run.
				Write(log, "<ActivityLog>" + string.Concat(Enumerable.Repeat("<Date Time=\"T\"><Log Description=\"" + new string('y', 200000) + "\" /></Date>", 3)) + "</ActivityLog>");
				Assert.Equal(0, start.Run("sync", "QC5600").Code);
				Assert.True(new FileInfo(log).Length <= 256000);
			}
		}

		[Fact]
		public void ActivityLogRollsPastItsSizeAndNoHandheldIsReported()
		{
			using (StartFixture start = new StartFixture())
			{
				// Without a Handheld folder the sync exits with code 1.
				Assert.Equal(1, start.Run("sync").Code);

				Directory.CreateDirectory(Path.Combine(start.DataPath, "Handheld"));
				string log = Path.Combine(start.DataPath, "PowerSpec5", "ActivityLog.txt");
				Write(log, new string('x', 100001));
				// An empty Handheld folder exits with 0 and logs that the CE application was not
				// found.
				Assert.Equal(0, start.Run("sync").Code);

				Assert.Contains("PowerSpec CE application could not be found", File.ReadAllText(log));
				// The 100001-character log is over its size, so it moves to ActivityLogOld.txt
				// with its old text at the start.
				Assert.StartsWith(new string('x', 100001), File.ReadAllText(Path.Combine(start.DataPath, "PowerSpec5", "ActivityLogOld.txt")));
			}
		}
	}
}
