namespace Torlalor.LorvoRix.RemoteDeviceManagement
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Root keys of the device registry.
    /// </summary>
    public enum HKey
    {
        /// <summary>
        /// unchecked is needed because 0x80000002 is above int.MaxValue, so the stored value is
        /// negative; OpenKey turns it into a handle through new IntPtr(int).
        /// </summary>
        HkeyLocalMachine = unchecked((int)0x80000002)
    }

    /// <summary>
    /// What the device fills in for each file found.
    /// </summary>
    public enum RapiFindAllFileAttributes
    {
        /// <summary>Name and attributes (FAF_ATTRIBUTES | FAF_NAME).</summary>
        Normal = 0x81
    }

    /// <summary>
    /// A file or folder found on the device.
    /// </summary>
    public class RapiFindData
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The reply of a function run on the device; Dispose frees its buffer.
    /// </summary>
    public sealed class RapiInvokeReplyData : IDisposable
    {
        public bool Result { get; set; }

        public IntPtr Buffer { get; set; }

        public void Dispose()
        {
            if (this.Buffer != IntPtr.Zero)
            {
                NativeMethods.CeRapiFreeBuffer(this.Buffer);
                // Zeroing the field makes a second Dispose a no-op instead of a second free.
                this.Buffer = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// The connection to the handheld through the Windows CE remote API (rapi.dll).
    /// </summary>
    public sealed class RapiLibrary : IDisposable
    {
        /// <summary>
        /// Connects to the handheld; throws when none is connected.
        /// </summary>
        public RapiLibrary()
        {
            int result = NativeMethods.CeRapiInit();
            if (result != 0)
            {
                // The nonzero result of CeRapiInit becomes the exception's error code.
                throw new COMException("No device connected.", result);
            }
        }

        public void Dispose()
        {
            // Pairs with the CeRapiInit call made in the constructor, once per instance.
            NativeMethods.CeRapiUninit();
        }

        /// <summary>
        /// Runs a function of a DLL on the device.
        /// </summary>
        public static RapiInvokeReplyData RapiInvoke(string dll, string function)
        {
            int size;
            IntPtr buffer;
            // No input is sent. The reply buffer belongs to the caller and is freed by
            // RapiInvokeReplyData.Dispose.
            int result = NativeMethods.CeRapiInvoke(dll, function, 0, IntPtr.Zero, out size, out buffer, IntPtr.Zero, 0);
            // Result is true only for a zero return. Buffer may be zero, and Dispose then does
            // nothing.
            return new RapiInvokeReplyData { Result = result == 0, Buffer = buffer };
        }
    }

    /// <summary>
    /// The device registry.
    /// </summary>
    public static class RapiRegistryManagement
    {
        /// <summary>
        /// Opens a key; zero when the device has no such key.
        /// </summary>
        public static IntPtr OpenKey(HKey root, string subKey)
        {
            IntPtr key;
            // Any nonzero status gives a zero handle, so a missing key and a failed open look the
            // same.
            return NativeMethods.CeRegOpenKeyEx(new IntPtr((int)root), subKey, 0, 0, out key) == 0 ? key : IntPtr.Zero;
        }

        /// <summary>
        /// A string value of an open key; null when the key has no such value.
        /// </summary>
        public static string QueryStringValue(IntPtr key, string name)
        {
            int type;
            int size = 0;
            // The first call passes no buffer and only fills in size, the value's byte length. The
            // second call reads into a buffer of that length.
            if (NativeMethods.CeRegQueryValueEx(key, name, IntPtr.Zero, out type, null, ref size) != 0)
            {
                // A missing value and any other failure both return null.
                return null;
            }
            byte[] data = new byte[size];
            if (NativeMethods.CeRegQueryValueEx(key, name, IntPtr.Zero, out type, data, ref size) != 0)
            {
                return null;
            }
            // size counts bytes, two per char, and includes the terminating null. For example,
            // "abc" comes back as 8 bytes, decodes to 4 chars, and the trim removes the '\0'.
            return Encoding.Unicode.GetString(data, 0, size).TrimEnd('\0');
        }
    }

    /// <summary>
    /// Files on the device, and copies between the device and this PC.
    /// </summary>
    public static class RapiFileManagement
    {
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const int CREATE_NEW = 1;
        private const int CREATE_ALWAYS = 2;
        private const int OPEN_EXISTING = 3;
        private const int ERROR_FILE_NOT_FOUND = 2;
        private const int ERROR_PATH_NOT_FOUND = 3;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// The file of that path; throws FileNotFoundException when it is not there.
        /// </summary>
        public static RapiFindData FindFileOnDevice(string path)
        {
            RapiFindData[] found = FindAllFilesOnDevice(path, RapiFindAllFileAttributes.Normal);
            if (found.Length == 0)
            {
                throw new FileNotFoundException("File not found on the device.", path);
            }
            // When a wildcard matches several entries, only the first one is returned.
            return found[0];
        }

        /// <summary>
        /// The files and folders matching a pattern such as "\Reports\*.*"; empty when there are none.
        /// </summary>
        public static RapiFindData[] FindAllFilesOnDevice(string pattern, RapiFindAllFileAttributes attributes)
        {
            int count;
            IntPtr list;
            if (!NativeMethods.CeFindAllFiles(pattern, (int)attributes, out count, out list))
            {
                int error = NativeMethods.CeGetLastError();
                if (error == ERROR_FILE_NOT_FOUND || error == ERROR_PATH_NOT_FOUND)
                {
                    // Only "file not found" and "path not found" count as no match.
                    // FindFileOnDevice relies on the empty array to raise FileNotFoundException.
                    return new RapiFindData[0];
                }
                throw new Win32Exception(error);
            }
            RapiFindData[] result = new RapiFindData[count];
            int size = Marshal.SizeOf(typeof(CE_FIND_DATA));
            for (int i = 0; i < count; i++)
            {
                // Entries sit back to back, so entry i starts at list + i * size. With 560-byte
                // entries, the third starts at list + 1120. ToInt64 keeps a 64-bit address from
                // being cut to 32 bits.
                CE_FIND_DATA data = (CE_FIND_DATA)Marshal.PtrToStructure(new IntPtr(list.ToInt64() + i * size), typeof(CE_FIND_DATA));
                result[i] = new RapiFindData { Name = data.cFileName };
            }
            // PtrToStructure has already copied each name into a managed string, so the device
            // buffer can be freed once the loop ends.
            NativeMethods.CeRapiFreeBuffer(list);
            return result;
        }

        public static void CopyFileFromDevice(string devicePath, string pcPath)
        {
            IntPtr handle = NativeMethods.CeCreateFile(devicePath, GENERIC_READ, 1, IntPtr.Zero, OPEN_EXISTING, 0x80, IntPtr.Zero);
            if (handle == INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(NativeMethods.CeGetLastError(), devicePath);
            }
            try
            {
                // Backslashes are swapped for the local separator so the folder part is found. A
                // relative path resolves against the current directory, and an existing folder is
                // left as it is.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(pcPath.Replace('\\', Path.DirectorySeparatorChar))));
                using (FileStream file = new FileStream(pcPath, FileMode.Create))
                {
                    byte[] buffer = new byte[0x10000];
                    int read;
                    // The loop stops on a failed read or on a zero-byte read, which marks end of
                    // file. Each call reads at most 65536 bytes.
                    while (NativeMethods.CeReadFile(handle, buffer, buffer.Length, out read, IntPtr.Zero) && read > 0)
                    {
                        file.Write(buffer, 0, read);
                    }
                }
            }
            finally
            {
                // The device handle is closed even when the local folder, file or write throws.
                NativeMethods.CeCloseHandle(handle);
            }
        }

        public static void CopyFileToDevice(string pcPath, string devicePath, bool overwrite)
        {
            // The PC file is read before the device file is opened, so a missing PC file fails
            // before anything is created on the device.
            byte[] contents = File.ReadAllBytes(pcPath);
            // With overwrite false, CREATE_NEW makes the open fail when the device file exists,
            // and that failure throws Win32Exception.
            IntPtr handle = NativeMethods.CeCreateFile(devicePath, GENERIC_WRITE, 0, IntPtr.Zero, overwrite ? CREATE_ALWAYS : CREATE_NEW, 0x80, IntPtr.Zero);
            if (handle == INVALID_HANDLE_VALUE)
            {
                throw new Win32Exception(NativeMethods.CeGetLastError(), devicePath);
            }
            try
            {
                int written;
                if (!NativeMethods.CeWriteFile(handle, contents, contents.Length, out written, IntPtr.Zero))
                {
                    throw new Win32Exception(NativeMethods.CeGetLastError(), devicePath);
                }
            }
            finally
            {
                NativeMethods.CeCloseHandle(handle);
            }
        }

        public static void DeleteFileOnDevice(string path)
        {
            if (!NativeMethods.CeDeleteFile(path))
            {
                throw new Win32Exception(NativeMethods.CeGetLastError(), path);
            }
        }

        public static bool DeviceFileExists(string path)
        {
            // 0xFFFFFFFF is the failure result. Any failure, not only absence, gives false, and a
            // folder gives true.
            return NativeMethods.CeGetFileAttributes(path) != 0xFFFFFFFF;
        }

        public static void CreateDirectory(string path)
        {
            if (!NativeMethods.CeCreateDirectory(path, IntPtr.Zero))
            {
                throw new Win32Exception(NativeMethods.CeGetLastError(), path);
            }
        }
    }

    /// <summary>
    /// The field order and the Unicode char set set the entry size that FindAllFilesOnDevice steps
    /// by: 4 + 3 * 8 + 3 * 4 + 260 * 2 = 560 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct CE_FIND_DATA
    {
        public int dwFileAttributes;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
        public int nFileSizeHigh;
        public int nFileSizeLow;
        public int dwOID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string cFileName;
    }

    internal static class NativeMethods
    {
        private const string RAPI = "rapi.dll";

        [DllImport(RAPI)]
        internal static extern int CeRapiInit();

        [DllImport(RAPI)]
        internal static extern int CeRapiUninit();

        [DllImport(RAPI)]
        internal static extern int CeGetLastError();

        [DllImport(RAPI)]
        internal static extern int CeRapiFreeBuffer(IntPtr buffer);

        [DllImport(RAPI, CharSet = CharSet.Unicode)]
        internal static extern int CeRapiInvoke(string dll, string function, int inputSize, IntPtr input, out int outputSize, out IntPtr output, IntPtr stream, int reserved);

        [DllImport(RAPI, CharSet = CharSet.Unicode)]
        internal static extern int CeRegOpenKeyEx(IntPtr key, string subKey, int options, int sam, out IntPtr result);

        [DllImport(RAPI, CharSet = CharSet.Unicode)]
        internal static extern int CeRegQueryValueEx(IntPtr key, string name, IntPtr reserved, out int type, [Out] byte[] data, ref int size);

        [DllImport(RAPI, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CeFindAllFiles(string path, int flags, out int count, out IntPtr found);

        [DllImport(RAPI, CharSet = CharSet.Unicode)]
        internal static extern uint CeGetFileAttributes(string path);

        [DllImport(RAPI, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CeCreateDirectory(string path, IntPtr security);

        [DllImport(RAPI, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CeDeleteFile(string path);

        [DllImport(RAPI, CharSet = CharSet.Unicode)]
        internal static extern IntPtr CeCreateFile(string path, uint access, int share, IntPtr security, int creation, int flags, IntPtr template);

        [DllImport(RAPI)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CeReadFile(IntPtr handle, [Out] byte[] buffer, int size, out int read, IntPtr overlapped);

        [DllImport(RAPI)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CeWriteFile(IntPtr handle, byte[] buffer, int size, out int written, IntPtr overlapped);

        [DllImport(RAPI)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool CeCloseHandle(IntPtr handle);
    }
}
