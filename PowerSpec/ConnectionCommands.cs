using System;
using System.IO;
using System.Text;

using Torlalor.LorvoRix.Common.SecurityServices;

namespace Torlalor.LorvoRix.PowerSpec
{
	public static partial class Program
	{
		/// <summary>
		/// Sets parts 011 and 001 going as the host did: the program runs in its own folder (the
		/// integrity checks look for "&lt;library&gt;.v" in the current folder, next to the native
		/// libraries), and the stand-ins find their files through POWERSPEC_DATA.
		/// </summary>
		static partial void StartConnections()
		{
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			Environment.SetEnvironmentVariable("POWERSPEC_DATA", DataPath);

			Add("crc", "crc FILE NODE: stamps the XML node of FILE with its CRC; crc check FILE NODE: validates it", SecurityCrc);
			Add("keycrc", "keycrc TEXT: the licence-key check digits of TEXT", a => SecurityResult(new SecurityService().CrcLicenseKey(a[0], out StringBuilder digits), digits));
			Add("encrypt", "encrypt TEXT: encrypts a string", a => SecurityResult(new SecurityService().EncryptString(a[0], out StringBuilder text), text));
			Add("decrypt", "decrypt TEXT: decrypts a string", a => SecurityResult(new SecurityService().DecryptString(a[0], out StringBuilder text), text));
		}

		private static int SecurityCrc(string[] args)
		{
			SecurityService security = new SecurityService();
			if (args.Length == 3 && args[0] == "check")
			{
				bool valid = security.ValidateFileCrc(args[1], args[2]);
				Console.WriteLine(valid ? "CRC valid" : "CRC invalid");
				return valid ? 0 : 1;
			}
			security.CrcFile(args[0], args[1]);
			Console.WriteLine("CRC stamped");
			return 0;
		}

		private static int SecurityResult(bool done, StringBuilder text)
		{
			Console.WriteLine(done ? text.ToString() : "failed");
			return done ? 0 : 1;
		}
	}
}
