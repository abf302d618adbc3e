/*
 * Declares the single native import verifySign, which takes an ANSI path and returns a one-byte
 * value marshaled as bool.
 */
using System.Runtime.InteropServices;
using System.Security;
namespace Torlalor.LorvoRix.Security
{
    [SuppressUnmanagedCodeSecurity]
    internal static class IPCLNativeMethods
    {
        internal const string PATH = "IPCL(PC).dll";

        [DllImport(PATH, BestFitMapping = false,
             CharSet = CharSet.Ansi, EntryPoint = "verifySign",
             CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool verifySign(string filePath);
    }
}
