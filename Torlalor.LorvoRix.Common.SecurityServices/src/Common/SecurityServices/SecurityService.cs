/*
 * Implements ISecurityService and adds JSON encryption, handing most of the work to the native
 * library declared in NativeMethods. After each native call, a method runs CheckLibraryIntegrity,
 * which ends the whole process unless a signature file lies beside the library and the OSWrapper
 * check completes without throwing. The file CRC methods come in pairs. CrcFile writes a CRC
 * either into a first-line "CRC=" header of a text file or into the CRC attribute of a named XML
 * element, and ValidateFileCrc recomputes it the same way and compares. EncryptJson and
 * DecryptJson use managed AES, with the key and IV taken from the class constants and the
 * ciphertext carried as Base64.
 */
using Torlalor.LorvoRix.Common.Exceptions;
using System.Text;
using System.Xml;
using System.Resources;
using Torlalor.LorvoRix.Common.SecurityServices;
using System.IO;
using System.Globalization;
using System;
using System.Security.Cryptography;

namespace Torlalor.LorvoRix.Common.SecurityServices
{
    /// <summary>
    /// Exception for file not found.
    /// </summary>
    internal class FileNotFoundException : BaseException
    {
        /// <summary>
        /// All four constructors lead into the two-argument one. Inside this namespace the name
        /// resolves to this class rather than System.IO.FileNotFoundException, so the throws below
        /// raise a BaseException.
        /// </summary>
        public FileNotFoundException() : this(string.Empty, null) { }
        public FileNotFoundException(Exception innerException) : this(string.Empty, innerException) { }
        public FileNotFoundException(string message) : this(message, null) { }
        public FileNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Exception for crc not found.
    /// </summary>
    internal class CrcNotFoundException : BaseException
    {
        /// <summary>
        /// As above, the shorter constructors default to an empty message and a null inner
        /// exception.
        /// </summary>
        public CrcNotFoundException() : this(string.Empty, null) { }
        public CrcNotFoundException(Exception innerException) : this(string.Empty, innerException) { }
        public CrcNotFoundException(string message) : this(message, null) { }
        public CrcNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// The class for common security service functions.
    /// </summary>
    public class SecurityService : ISecurityService
    {
        /// <summary>
        /// These are UTF-8 encoded into AES key and IV bytes: 32 characters give a 32-byte
        /// (256-bit) key and 16 give a 16-byte IV, matching KeySize and BlockSize in EncryptJson.
        /// Changing either one makes data that was already encrypted impossible to decrypt.
        /// </summary>
        private const string CRYPT_STRING_KEY = "ABCDEFGHIJKLMNOPQRSTUVWXYZABCDEF";
        private const string CRYPT_IV = "ABCDEFGHIJKLMNOP";
		/// <summary>
		/// Looks for the library and its ".v" signature file by relative path, so they resolve
		/// against the current working directory. A missing signature file or any exception from
		/// the check kills the current process at once, so callers never see a failure result from
		/// it.
		/// </summary>
		private static void CheckLibraryIntegrity()
		{
			string libraryFile = "PowerSpecLibrary(PC)";
libraryFile += ".dll";
string signatureFile = libraryFile;
signatureFile += ".v";
try
{
	 if (System.IO.File.Exists(signatureFile))
	 {
		 OSWrapper.OSAntiTampering.checkIntegrityByFile(libraryFile, signatureFile);
	 }
	 else
	 {
		 System.Diagnostics.Process.GetCurrentProcess().Kill();
	 }
}
catch(System.Exception)
{
	System.Diagnostics.Process.GetCurrentProcess().Kill();
}
		}
        /// <summary>
        /// This is a singleton member for accessing the Resource Manager.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// Built on first access and reused afterwards. The base name must match the embedded
        /// resource that holds CrcNotFoundMessage and FileNotFoundMessage.
        /// </summary>
        public static ResourceManager ResourceFile
        {
            get
            {
                if (resourceManager == null)
                {
                    ResourceManager rm = new ResourceManager("Torlalor.LorvoRix.Common.Common.SecurityServices", System.Reflection.Assembly.GetExecutingAssembly());
                    resourceManager = rm;

                }
                return resourceManager;

            }
        }

		/// <summary>
		/// Returns the native XML-file CRC as a string of at least 10 characters, padded on the
		/// left with zeros; for example "12345" becomes "0000012345". Only the buffer is read, and
		/// the string the native call returns is ignored.
		/// </summary>
		public string CalculateCRCPcidXml(string beforeKey)
		{
			StringBuilder lstrKey = new StringBuilder(10);
			beforeKey += "\0";
			NativeMethods.CalculateCRCPcidXmlFile(beforeKey, lstrKey);

			// The check runs after the native call and before the result is used; if it fails, the
			// process ends and nothing is returned.
			CheckLibraryIntegrity();

			string lstrCRCValue = lstrKey.ToString();
			// An empty result is returned without padding, so callers can tell that no CRC was
			// produced.
			if (lstrCRCValue == string.Empty)
			{
				return lstrCRCValue;
			}
			// Values of 10 or more characters pass through unchanged and are never truncated.
			if (lstrCRCValue.Length < 10)
			{
				lstrCRCValue = lstrCRCValue.PadLeft(10, '0');
			}

			return lstrCRCValue;
		}


        /// <summary>
        /// Returns true only when the native Encrypt reports a positive result. Null or empty input
        /// gives an empty builder and false without calling native code.
        /// </summary>
        public bool EncryptString(string beforeString, out StringBuilder afterString)
        {
            bool lReturnValue = false;
            if (string.IsNullOrEmpty(beforeString))
            {
                afterString = new StringBuilder("");
                return lReturnValue;
            }

            // The native side writes into this capacity: four times the input length plus 10, for
            // example 50 for a 10-character input.
            afterString = new StringBuilder((beforeString.Length * 4) + 10);
            long lResult = NativeMethods.Encrypt(beforeString, afterString);


			CheckLibraryIntegrity();

			if (lResult <= 0)
            {
                lReturnValue = false;
            }
            else
            {
                lReturnValue = true;
            }
            return lReturnValue;
        }

        /// <summary>
        /// Follows EncryptString, but the output buffer is sized to the input length, for example
        /// 40 for a 40-character input, and only a positive native result counts as success.
        /// </summary>
        public bool DecryptString(string beforeString, out StringBuilder afterString)
        {
            bool lReturnValue = false;
            if (string.IsNullOrEmpty(beforeString))
            {
                afterString = new StringBuilder("");
                return lReturnValue;
            }

            afterString = new StringBuilder(beforeString.Length);
            int lResult = NativeMethods.Decrypt(beforeString, afterString);


			CheckLibraryIntegrity();

			if (lResult <= 0)
            {
                lReturnValue = false;
            }
            else
            {
                lReturnValue = true;
            }
            return lReturnValue;
        }


        /// <summary>
        /// Returns true whenever it returns at all, because the native CrcLicenseKey has no return
        /// value. The only output is what it writes into the 20-capacity buffer.
        /// </summary>
        public bool CrcLicenseKey(string beforeKey, out StringBuilder afterKey)
        {
            afterKey = new StringBuilder(20);

            NativeMethods.CrcLicenseKey(beforeKey, afterKey);


			CheckLibraryIntegrity();

			return true;
        }


        /// <summary>
        /// Rewrites a text file with a CRC computed over its body. The first line counts as a
        /// header only when "CRC=" appears after position 0; otherwise the first line stays in the
        /// body and no header is written, so a file without a header never gains one. Returns false
        /// only when the file does not exist.
        /// </summary>
        public bool CrcFile(string path)
        {
            bool lResult = false;
            if (File.Exists(path))
            {
                string originalCrc = string.Empty;
                StringBuilder sb = new StringBuilder();
                StringBuilder newCrc = new StringBuilder(20);
                StreamReader sr = new StreamReader(path);
                StreamWriter sw;
                string crcHeader = string.Empty;
                sb = new StringBuilder();
                originalCrc = sr.ReadLine();
                // For example "#CRC=123" gives the header "#CRC=" and the old value "123". A line
                // that starts with "CRC=" gives index 0 and is not treated as a header. An empty
                // file makes ReadLine return null, which throws here.
                if (originalCrc.IndexOf("CRC=", 0, StringComparison.Ordinal) > 0)
                {
                    crcHeader = originalCrc.Split('=')[0] + "=";
                    originalCrc = originalCrc.Split('=')[1];
                }
                else
                {
                    // AppendLine adds Environment.NewLine, so the hashed body ends its first line
                    // with the platform line ending whatever the file used.
                    sb.AppendLine(originalCrc);
                }

                sb.Append(sr.ReadToEnd());
                sr.Close();
                // Only the body is hashed, never the header. ValidateFileCrc likewise hashes
                // everything after the first line.
                NativeMethods.CRCString(sb.ToString(), newCrc);

				CheckLibraryIntegrity();

				sw = new StreamWriter(path);
				if (crcHeader.Length > 0)
                {
                    sw.WriteLine(crcHeader + newCrc.ToString());
                }
                sw.Write(sb.ToString());
                sw.Close();
                sb.Append(sb);
                lResult = true;
            }
            else
            {
                lResult = false;
            }
            return lResult;
        }

        /// <summary>
        /// Compares the value in the first-line header with a fresh CRC of everything after that
        /// line. A missing header throws CrcNotFoundException and a missing file throws this
        /// namespace's FileNotFoundException; both reach the caller, while the finally block still
        /// closes the reader.
        /// </summary>
        public bool ValidateFileCrc(string path)
        {
            bool lValid = false;
            StreamReader sr = null;
            try
            {

                if (File.Exists(path))
                {
                    string originalCrc = string.Empty;
                    StringBuilder newCrc = new StringBuilder(20);
                    sr = new StreamReader(path);
                    originalCrc = sr.ReadLine();
                    if (originalCrc.IndexOf("CRC=", StringComparison.Ordinal) > 0)
                    {
                        // Takes the text between the first and second '=', for example "ABC" from
                        // "CRC=ABC".
                        originalCrc = originalCrc.Split('=')[1];
                    }
                    else
                    {
                        throw new CrcNotFoundException(string.Format(ResourceFile.GetString("CrcNotFoundMessage"), path));
                    }

                    NativeMethods.CRCString(sr.ReadToEnd(), newCrc);

					CheckLibraryIntegrity();

					if (originalCrc == newCrc.ToString())
                    {
                        lValid = true;
                    }
                }
                else
                {
                    lValid = false;
                    throw new FileNotFoundException(string.Format(ResourceFile.GetString("FileNotFoundMessage"), path));
                }
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            return lValid;
        }
        /// <summary>
        /// Stores the CRC of the first element named node, found anywhere by the "//" XPath, in
        /// that element's CRC attribute and saves the document back to path. The attribute must
        /// already exist, because Attributes["CRC"] returns null when it is absent and the
        /// assignment then throws; a missing element also throws.
        /// </summary>
        public bool CrcFile(string path, string node)
        {
            bool lResult = false;
            XmlReader reader = null;
            if (File.Exists(path))
            {
                XmlDocument doc = new XmlDocument();
                reader = XmlReader.Create(path);
                doc.Load(reader);
                reader.Close();
                StringBuilder tempCrc = new StringBuilder(15);

                // InnerXml covers the element's content but not its own attributes, so writing the
                // CRC attribute afterwards does not change the value that ValidateFileCrc
                // recomputes.
                NativeMethods.CRCString(doc.SelectSingleNode("//" + node).InnerXml, tempCrc);


				CheckLibraryIntegrity();

				doc.SelectSingleNode("//" + node).Attributes["CRC"].Value = tempCrc.ToString();
                doc.Save(path);
                lResult = true;
            }
            else
            {
                lResult = false;
                throw new FileNotFoundException(string.Format(ResourceFile.GetString("FileNotFoundMessage"), path));
            }
            return lResult;
        }

        /// <summary>
        /// Unlike CrcFile, every failure here, such as a missing file, element or CRC attribute, is
        /// caught by the bare catch and reported as false, so no exception reaches the caller.
        /// </summary>
        public bool ValidateFileCrc(string path, string node)
        {
            XmlReader reader = null;
            bool lValid = false;
            try
            {
                if (File.Exists(path))
                {
                    XmlDocument doc = new XmlDocument();
                    reader = XmlReader.Create(path);
                    doc.Load(reader);

                    StringBuilder tempCrc = new StringBuilder(15);
                    // The CRC is computed and the library checked before the method looks for the
                    // attribute.
                    NativeMethods.CRCString(doc.SelectSingleNode("//" + node).InnerXml, tempCrc);


					CheckLibraryIntegrity();

					if (doc.SelectSingleNode("//" + node).Attributes["CRC"] == null)
                    {
                        lValid = false;
                        throw new CrcNotFoundException(string.Format(ResourceFile.GetString("CrcNotFoundMessage"), path));
                    }
                    if (tempCrc.ToString() == doc.SelectSingleNode("//" + node).Attributes["CRC"].Value)
                    {
                        lValid = true;
                    }
                }
                else
                {
                    throw new FileNotFoundException(string.Format(ResourceFile.GetString("FileNotFoundMessage"), path));
                }
            }
            catch
            {
                lValid = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return lValid;
        }

		/// <summary>
		/// Encrypts the UTF-8 bytes of jsonData with AES-256 in CBC mode with PKCS7 padding, then
		/// Base64-encodes the result. PKCS7 always adds at least one byte, so the output is never
		/// empty and the method returns true whenever it completes; for example, a 20-byte input
		/// pads to 32 bytes and gives 44 Base64 characters.
		/// </summary>
		public bool EncryptJson(string jsonData, out string afterEncryptionString)
		{
			bool lReturnValue = false;
			var aesProvider = new AesCryptoServiceProvider();
			aesProvider.BlockSize = 128;
			aesProvider.KeySize = 256;
			aesProvider.IV = System.Text.Encoding.UTF8.GetBytes(CRYPT_IV);
			aesProvider.Key = System.Text.Encoding.UTF8.GetBytes(CRYPT_STRING_KEY);
			aesProvider.Mode = CipherMode.CBC;
			aesProvider.Padding = PaddingMode.PKCS7;
			var jsonDataToBytes = System.Text.Encoding.UTF8.GetBytes(jsonData);
			using (var encryptor = aesProvider.CreateEncryptor())
			{
				var encryptedBytes = encryptor.TransformFinalBlock(jsonDataToBytes, 0, jsonDataToBytes.Length);
				afterEncryptionString = Convert.ToBase64String(encryptedBytes);
				if (afterEncryptionString != "" && !string.IsNullOrEmpty(afterEncryptionString))
				{ lReturnValue = true; }
				else
				{ lReturnValue = false; }
			}
			return lReturnValue;
		}

		/// <summary>
		/// Reverses EncryptJson with AesManaged, whose defaults are CBC and PKCS7, using the same
		/// key and IV constants. Input that is not valid Base64 throws FormatException. An empty
		/// plaintext returns false.
		/// </summary>
		public bool DecryptJson(string encrypteJsonData, out string afterDecryptString)
		{
			bool lReturnValue = false;
			using (var aesAlg = new AesManaged())
			{
				var encDataBytes = Convert.FromBase64String(encrypteJsonData);
				var iv = System.Text.Encoding.UTF8.GetBytes(CRYPT_IV);
				var key = System.Text.Encoding.UTF8.GetBytes(CRYPT_STRING_KEY);
				var decryptor = aesAlg.CreateDecryptor(key, iv);
				using (MemoryStream memStream = new MemoryStream(encDataBytes))
				using (CryptoStream cryptoStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Read))
				using (StreamReader strmReader = new StreamReader(cryptoStream))
				{
					afterDecryptString = strmReader.ReadToEnd();
					if (afterDecryptString != "" && !string.IsNullOrEmpty(afterDecryptString))
					{ lReturnValue = true; }
					else
					{
						lReturnValue = false;
					}
				}
			}
			return lReturnValue;
		}

		/// <summary>
		/// Takes the characters at positions 2–3, 5–6 and 8–9, so a yyyy-MM-dd string becomes
		/// yyMMdd. Input shorter than 10 characters throws ArgumentOutOfRangeException.
		/// </summary>
		private static string ConvertSQLDate(string sqlData)
		{
			return sqlData.Substring(2, 2) + sqlData.Substring(5, 2) +
				sqlData.Substring(8, 2);
		}
		/// <summary>
		/// Builds a yyMMdd integer from the last two digits of the year, month and day. Prefixing
		/// "0" and keeping the last two characters pads with zeros, so month 7 becomes "07" and 12
		/// stays "12". A leading zero is lost in the parse: a year ending in 05 with month 3 and
		/// day 9 gives 50309.
		/// </summary>
		private static int IntegerDate(DateTime now)
		{
			string year = now.Year.ToString(CultureInfo.InvariantCulture);
			if (year.Length < 2)
			{
				year = "0" + year;
			}

			string day = "0" + now.Day.ToString(CultureInfo.InvariantCulture);
			string month = "0" + now.Month.ToString(CultureInfo.InvariantCulture);
			return int.Parse((year.Substring(year.Length - 2, 2) +
				month.Substring(month.Length - 2, 2) +
				day.Substring(day.Length - 2, 2)), CultureInfo.InvariantCulture);
		}
    }
}
