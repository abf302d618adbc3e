/*
 * Warns that a license will expire soon, defaulting to "LicensePendingExceptionMessageString". The
 * public constructors chain to the (message, innerException) overload, which forwards the text to
 * LicenseException as given, with no date substitution.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class LicensePendingExpirationException : LicenseException
    {
        public LicensePendingExpirationException()
            : this(ResourceFileManager.GetString(ResourceFile, "LicensePendingExceptionMessageString"), null)
        {
        }

        /// <summary>
        /// Keeps the default pending-expiration text and records the cause as InnerException.
        /// </summary>
        public LicensePendingExpirationException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "LicensePendingExceptionMessageString"), innerException)
        {
        }

        public LicensePendingExpirationException(string message)
            : this(message, null)
        {
        }

        public LicensePendingExpirationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; with no extra fields, the base restores all state.
        /// </summary>
        protected LicensePendingExpirationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
