/*
 * Reports a bad license path using "LicensePathExceptionMessageString" by default. All public
 * constructors reach the two-argument overload, which hands the message to the base unchanged, so
 * no date formatting happens here.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class LicensePathException : LicenseException
    {
        public LicensePathException()
            : this(ResourceFileManager.GetString(ResourceFile, "LicensePathExceptionMessageString"), null)
        {
        }

        public LicensePathException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "LicensePathExceptionMessageString"), innerException)
        {
        }

        public LicensePathException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Braces in the message need no escaping because the message is not passed to
        /// string.Format.
        /// </summary>
        public LicensePathException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected LicensePathException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
