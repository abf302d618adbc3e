/*
 * Reports a failure writing license XML, using "LicenseWriteXmlExceptionMessageString" unless a
 * message is supplied. The public constructors chain into the (message, innerException) overload,
 * which inserts today's local date at {0}.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class LicenseWriteXmlException : LicenseException
    {
        public LicenseWriteXmlException()
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseWriteXmlExceptionMessageString"), null)
        {
        }

        public LicenseWriteXmlException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseWriteXmlExceptionMessageString"), innerException)
        {
        }

        public LicenseWriteXmlException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// A message without {0} comes out unchanged. One with stray braces throws FormatException,
        /// so the exception is never built.
        /// </summary>
        public LicenseWriteXmlException(string message, Exception innerException)
            : base(string.Format(ResourceFileManager.FormatProvider, message, DateTime.Now.ToString("MMMM-dd-yyyy", ResourceFileManager.FormatProvider)), innerException)
        {
        }

        /// <summary>
        /// Used by the runtime when deserializing; the base restores the message and inner
        /// exception.
        /// </summary>
        protected LicenseWriteXmlException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
