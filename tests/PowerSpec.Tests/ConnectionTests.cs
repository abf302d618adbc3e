/*
 * Each test runs the program's connection commands against a scratch data folder from its own
 * StartFixture and checks the exit code and the printed lines. "devices" and "datalink" read an
 * adapter list that the test writes to Adapters.txt first. The light box test joins two
 * pseudo-terminals with socat, so the program writes to one end while the test reads, and replies,
 * at the other. It runs the program under mono with PtySerial.so preloaded, and it returns early,
 * counting as passed, when /usr/bin/socat is absent.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Xunit;

namespace Torlalor.LorvoRix.PowerSpec.Tests
{
	public class ConnectionTests
	{
		/// <summary>Writes the adapter stand-in's list (channel|driver|device|description|prefix[|datalinks up]).</summary>
		private static void Adapters(StartFixture start, params string[] lines)
		{
			// Any earlier list is replaced. With no lines given, the file is empty, and
			// AnEmptyAdapterListIsAFailedDriverDetection relies on that.
			File.WriteAllLines(Path.Combine(start.DataPath, "Adapters.txt"), lines);
		}

		[Fact]
		public void DevicesGivesTheLibraryVersionAndListsInstalledAdaptersAndOnlyThoseWhosePortExistsAsAvailable()
		{
			using (StartFixture start = new StartFixture())
			{
				// Both adapters are installed, but only the USB one is expected under Available;
				// the RS232 one names COM7, which this machine does not have.
				Adapters(start, "90|Torlalor INLINE 5|INLINE 5 USB|INLINE5, USB|CMNS32", "91|Torlalor INLINE 5|INLINE 5 RS232|INLINE5, COM7|CMNS32");
				var run = start.Run("devices");
				Assert.Equal(0, run.Code);
				// The trimmed output is split on Environment.NewLine, so the line order is checked
				// as well as the text.
				Assert.Equal(new[] { "Adapter library version: 1.0.3.0", "Installed adapters:", "  INLINE 5 USB: INLINE5, USB, Channel ID=90, CMNS32", "  INLINE 5 RS232: INLINE5, COM7, Channel ID=91, CMNS32",
					"Available adapters:", "  INLINE 5 USB: INLINE5, USB, Channel ID=90, CMNS32" }, run.Output.Trim().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
			}
		}

		[Fact]
		public void AnEmptyAdapterListIsAFailedDriverDetection()
		{
			using (StartFixture start = new StartFixture())
			{
				Adapters(start);
				var run = start.Run("devices");
				Assert.Equal(1, run.Code);
				Assert.StartsWith("Adapter driver detection failed", run.Output);
			}
		}

		[Fact]
		public void DatalinkOnASelectedUsbAdapterIsReportedUp()
		{
			using (StartFixture start = new StartFixture())
			{
				// The sixth field, J1939, is the datalink the list reports as up for this adapter.
				Adapters(start, "90|Torlalor INLINE 5|INLINE 5 USB|INLINE5, USB|CMNS32|J1939");
				Assert.Equal("Datalink up: INLINE 5 USB, J1939", start.Run("datalink", "INLINE 5 USB", "J1939").Output.Trim());
			}
		}

		[Fact]
		public void DatalinkIsDownWhenTheAdapterReportsItDownAndAnUnavailableAdapterIsNotFound()
		{
			using (StartFixture start = new StartFixture())
			{
				// "none" in the sixth field leaves USB-Link with no datalink up. The RS232 entry
				// has no sixth field and is installed but not available.
				Adapters(start, "1|NEXIQ USB-Link|USB-Link|USB-Link, USB|NXULNK32|none", "91|Torlalor INLINE 5|INLINE 5 RS232|INLINE5, COM7|CMNS32");
				Assert.Equal("Datalink down: USB-Link, J1708", start.Run("datalink", "USB-Link", "J1708").Output.Trim());
				// Because the adapter is not available, the result is "not found" whatever
				// protocol arguments follow it.
				Assert.Equal("Error: The selected adapter was not found.", start.Run("datalink", "INLINE 5 RS232", "Auto", "Detect").Output.Trim());
			}
		}

		[Fact]
		public void LightBoxCommandWritesTheReadyCommandsAndTestTakesTheRepeatedAnswerOrReportsNone()
		{
			if (!File.Exists("/usr/bin/socat"))
			{
				return;
			}
			using (StartFixture start = new StartFixture())
			{
				string port = Path.Combine(start.DataPath, "port"), box = Path.Combine(start.DataPath, "box");
				// Both ends are raw and have echo off. The program opens the "port" link and the
				// test plays the box on the "box" link.
				using (Process socat = Process.Start("socat", "pty,raw,echo=0,link=" + port + " pty,raw,echo=0,link=" + box))
				{
					try
					{
						// Waits up to 50 × 100 ms = 5 s for socat to create the box link; if the
						// link is still missing, the FileStream below throws.
						for (int i = 0; i < 50 && !File.Exists(box); i++)
						{
							Thread.Sleep(100);
						}
						// This stream stays open across every run, so each Sent call carries on
						// from the byte where the previous one stopped.
						using (FileStream reader = new FileStream(box, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						{
							// The working directory is the test's base directory, so the relative
							// PowerSpec.exe and PtySerial.so are found there.
							Process LightBox(string word)
							{
								// Linux ptys have no modem lines: PtySerial.so answers for them (see stubs/native/ptyserial.c).
								ProcessStartInfo info = new ProcessStartInfo("mono", "PowerSpec.exe --data \"" + start.DataPath + "\" lightbox \"" + port + "\" " + word)
								{
									UseShellExecute = false,
									RedirectStandardOutput = true,
									WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
								};
								info.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PtySerial.so");
								return Process.Start(info);
							}
							// Loops because a pty read may return fewer bytes than asked for; each
							// read must finish within 5 s or the test fails.
							byte[] Sent(int count)
							{
								byte[] sent = new byte[count];
								for (int read = 0; read < sent.Length;)
								{
									Task<int> next = reader.ReadAsync(sent, read, sent.Length - read);
									Assert.True(next.Wait(5000));
									read += next.Result;
								}
								return sent;
							}
							using (Process run = LightBox("Ready"))
							{
								Assert.Equal("Sent Ready to " + port, run.StandardOutput.ReadToEnd().Trim());
								run.WaitForExit();
							}
							// 36 bytes: four three-byte commands, each sent three times.
							Assert.Equal(new byte[] { 0xAC, 0x0E, 0x0C, 0xAC, 0x0E, 0x0C, 0xAC, 0x0E, 0x0C, 0xAC, 0x0C, 0x00, 0xAC, 0x0C, 0x00, 0xAC, 0x0C, 0x00,
								0xAC, 0x0D, 0x00, 0xAC, 0x0D, 0x00, 0xAC, 0x0D, 0x00, 0xAC, 0x0B, 0x01, 0xAC, 0x0B, 0x01, 0xAC, 0x0B, 0x01 }, Sent(36));
							// The run's end sends the clear signal.
							Sent(9);
							foreach (bool answer in new[] { true, false })
							{
								using (Process run = LightBox("Test"))
								{
									if (answer)
									{
										// The test command goes out three times; the box answers each one, all at once.
										Sent(9);
										// The box end is opened a second time, for writing; the
										// reply is one three-byte frame repeated three times.
										using (FileStream reply = new FileStream(box, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
										{
											reply.Write(new byte[] { 0xAC, 0x10, 0x00, 0xAC, 0x10, 0x00, 0xAC, 0x10, 0x00 }, 0, 9);
										}
									}
									// The output is read asynchronously before waiting, so a full
									// stdout pipe cannot stall the child process.
									Task<string> output = run.StandardOutput.ReadToEndAsync();
									// After 20 s the run is killed so that no process outlives the
									// test, and only then does the assertion fail.
									bool ended = run.WaitForExit(20000);
									if (!ended)
									{
										run.Kill();
									}
									Assert.True(ended);
									Assert.Equal(answer ? "Light box answered" : "Light box did not answer", output.Result.Trim());
								}
							}
						}
					}
					finally
					{
						// Killing socat in finally removes the pty pair even when an assertion has
						// failed.
						socat.Kill();
					}
				}
			}
		}
	}
}
