/*
 * Reports an INI read failure with the "FAILED_TO_READ_INI" resource text, the same key
 * ReadIniFileException uses. The convenience constructors chain into the two-argument overload,
 * which formats the message with the current date as {0}.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class IniFileReaderException : LicenseException
    {
        public IniFileReaderException()
            : this(ResourceFileManager.GetString(ResourceFile, "FAILED_TO_READ_INI"), null)
        {
        }

        public IniFileReaderException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "FAILED_TO_READ_INI"), innerException)
        {
        }

        public IniFileReaderException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// string.Format substitutes DateTime.Now as month-dd-yyyy for {0}. Messages containing
        /// unescaped braces throw FormatException before the base constructor runs.
        /// </summary>
        public IniFileReaderException(string message, Exception innerException)
            : base(string.Format(ResourceFileManager.FormatProvider, message, DateTime.Now.ToString("MMMM-dd-yyyy", ResourceFileManager.FormatProvider)), innerException)
        {
        }

        protected IniFileReaderException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
