using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;

namespace OSWrapper
{
	/// <summary>
	/// Anti-tampering check of a native library against its signature file. The signature file
	/// ("&lt;library&gt;.v", written by the build next to the library) holds the SHA-256 of the
	/// library in hex.
	/// </summary>
	public static class OSAntiTampering
	{
		/// <summary>Throws when the library does not match its signature file (or either is missing).</summary>
		public static void checkIntegrityByFile(string libraryFile, string signatureFile)
		{
			string expected = File.ReadAllText(signatureFile).Trim();
			string actual;
			using (SHA256 sha = SHA256.Create())
			using (FileStream library = File.OpenRead(libraryFile))
			{
				actual = BitConverter.ToString(sha.ComputeHash(library)).Replace("-", string.Empty);
			}
			if (!string.Equals(expected, actual, StringComparison.OrdinalIgnoreCase))
			{
				throw new SecurityException("The library " + libraryFile + " does not match its signature " + signatureFile);
			}
		}
	}
}
