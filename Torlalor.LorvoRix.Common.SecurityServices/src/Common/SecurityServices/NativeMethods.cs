/*
 * Declares the P/Invoke imports from one native library, which SecurityService calls for string
 * CRCs, license-key CRCs, encryption, decryption and an XML-file CRC. Every import uses the cdecl
 * convention and writes its result into a StringBuilder that the caller allocates, so the caller
 * must set that builder's capacity before the call. The CRC, encrypt and decrypt imports marshal
 * strings as Unicode. The license-key and XML-file imports marshal them as ANSI, and an unmappable
 * character raises an exception instead of being best-fit mapped.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Torlalor.LorvoRix.Common.SecurityServices
{
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        /// <summary>
        /// Every import in this class shares this bare file name, so the library is found through
        /// the normal DLL search order the first time one of them is called.
        /// </summary>
        internal const string PATH = "PowerSpecLibrary(PC).dll";

        [DllImport(PATH, BestFitMapping = false,
        CharSet = CharSet.Unicode, EntryPoint = "CRCString",
        ThrowOnUnmappableChar = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern long CRCString(string Data, StringBuilder crc);

        [DllImport(PATH, BestFitMapping = false,
            CharSet = CharSet.Ansi, EntryPoint = "CrcLicenseKey",
            ThrowOnUnmappableChar = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void CrcLicenseKey(string beforeKey, StringBuilder afterKey);

        [DllImport(PATH, BestFitMapping = false,
            CharSet = CharSet.Unicode, EntryPoint = "Encrypt",
            ThrowOnUnmappableChar = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern long Encrypt(string beforeString, StringBuilder afterString);

        [DllImport(PATH, BestFitMapping = false,
            CharSet = CharSet.Unicode, EntryPoint = "Decrypt",
            ThrowOnUnmappableChar = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int Decrypt(string beforeString, StringBuilder afterString);

		[DllImport(PATH, BestFitMapping = false,CharSet = CharSet.Ansi, EntryPoint = "CalculateCRCPcidXmlFile",
			ThrowOnUnmappableChar = true,CallingConvention = CallingConvention.Cdecl)]
		internal static extern string CalculateCRCPcidXmlFile(string beforeString, StringBuilder afterKey);

    }
}
