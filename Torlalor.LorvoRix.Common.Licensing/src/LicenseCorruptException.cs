/*
 * Reports corrupt license data, defaulting to the "LicenseCorruptExceptionMessageString" resource.
 * The parameterless and inner-exception constructors supply that text, and all paths except
 * deserialization reach the overload that inserts today's local date at {0}.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class LicenseCorruptException : LicenseException
    {
        public LicenseCorruptException()
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseCorruptExceptionMessageString"), null)
        {
        }

        public LicenseCorruptException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseCorruptExceptionMessageString"), innerException)
        {
        }

        public LicenseCorruptException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// The month name and digit order come from ResourceFileManager.FormatProvider. Caller text
        /// is treated as a format string, so a literal brace needs doubling.
        /// </summary>
        public LicenseCorruptException(string message, Exception innerException)
            : base(string.Format(ResourceFileManager.FormatProvider, message, DateTime.Now.ToString("MMMM-dd-yyyy", ResourceFileManager.FormatProvider)), innerException)
        {
        }

        /// <summary>
        /// The runtime calls this when deserializing; the class adds no fields, so the base
        /// restores everything.
        /// </summary>
        protected LicenseCorruptException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
