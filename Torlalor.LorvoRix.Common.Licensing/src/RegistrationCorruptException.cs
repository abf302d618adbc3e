/*
 * Reports an invalid registration, using the "LicenseInvalidExceptionMessageString" resource by
 * default. All public constructors reach the two-argument overload, which passes the message to
 * LicenseException untouched, with no date inserted.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class RegistrationCorruptException : LicenseException
    {
        public RegistrationCorruptException()
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseInvalidExceptionMessageString"), null)
        {
        }

        /// <summary>
        /// Uses the default registration text and keeps the underlying failure as InnerException.
        /// </summary>
        public RegistrationCorruptException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseInvalidExceptionMessageString"), innerException)
        {
        }

        public RegistrationCorruptException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// The message is not run through string.Format, so braces in caller text are kept
        /// literally.
        /// </summary>
        public RegistrationCorruptException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected RegistrationCorruptException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
