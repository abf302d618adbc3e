/*
 * Reports an INI read failure with the "FAILED_TO_READ_INI" resource text, the same key
 * IniFileReaderException uses. The public constructors route through the two-argument overload,
 * which puts the current local date into {0}.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class ReadIniFileException : LicenseException
    {
        public ReadIniFileException()
            : this(ResourceFileManager.GetString(ResourceFile, "FAILED_TO_READ_INI"), null)
        {
        }

        public ReadIniFileException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "FAILED_TO_READ_INI"), innerException)
        {
        }

        public ReadIniFileException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// The date is month name, two-digit day and four-digit year, separated by hyphens. Caller
        /// text is a format string, so literal braces must be escaped as {{ and }}.
        /// </summary>
        public ReadIniFileException(string message, Exception innerException)
            : base(string.Format(ResourceFileManager.FormatProvider, message, DateTime.Now.ToString("MMMM-dd-yyyy", ResourceFileManager.FormatProvider)), innerException)
        {
        }

        protected ReadIniFileException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
