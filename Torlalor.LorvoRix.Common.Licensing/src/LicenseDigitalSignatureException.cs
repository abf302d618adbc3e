/*
 * Reports a digital signature problem on a license, using
 * "LicenseDigitalSignatureExceptionMessageString" unless a message is given. Each public
 * constructor chains to the (message, innerException) overload, where string.Format puts the
 * current local date into placeholder {0}.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class LicenseDigitalSignatureException : LicenseException
    {
        public LicenseDigitalSignatureException()
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseDigitalSignatureExceptionMessageString"), null)
        {
        }

        public LicenseDigitalSignatureException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseDigitalSignatureExceptionMessageString"), innerException)
        {
        }

        public LicenseDigitalSignatureException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// The date is month name, two-digit day and four-digit year with hyphens. Without {0} the
        /// text is unchanged; unmatched braces throw FormatException.
        /// </summary>
        public LicenseDigitalSignatureException(string message, Exception innerException)
            : base(string.Format(ResourceFileManager.FormatProvider, message, DateTime.Now.ToString("MMMM-dd-yyyy", ResourceFileManager.FormatProvider)), innerException)
        {
        }

        protected LicenseDigitalSignatureException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
