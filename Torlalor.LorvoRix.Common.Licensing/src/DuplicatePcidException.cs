/*
 * Signals a duplicate PCID. Every constructor except the serialization one ends in the (message,
 * innerException) overload, so the "DUPLICATE_PCID" resource text and caller text both get the
 * current local date as argument {0}.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class DuplicatePcidException : LicenseException
    {
        public DuplicatePcidException()
            : this(ResourceFileManager.GetString(ResourceFile, "DUPLICATE_PCID"), null)
        {
        }

        public DuplicatePcidException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "DUPLICATE_PCID"), innerException)
        {
        }

        public DuplicatePcidException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// The date reads as month name, two-digit day and four-digit year joined by hyphens. Text
        /// without {0} passes through unchanged, but unescaped literal braces make string.Format
        /// throw FormatException.
        /// </summary>
        public DuplicatePcidException(string message, Exception innerException)
            : base(string.Format(ResourceFileManager.FormatProvider, message, DateTime.Now.ToString("MMMM-dd-yyyy", ResourceFileManager.FormatProvider)), innerException)
        {
        }

        protected DuplicatePcidException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
