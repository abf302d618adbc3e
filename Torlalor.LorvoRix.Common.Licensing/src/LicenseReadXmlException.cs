/*
 * Reports a failure reading license XML, defaulting to "LicenseReadXmlExceptionMessageString".
 * Every public constructor ends in the two-argument overload, which formats the message with the
 * current local date as argument {0} before calling the base.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class LicenseReadXmlException : LicenseException
    {
        public LicenseReadXmlException()
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseReadXmlExceptionMessageString"), null)
        {
        }

        public LicenseReadXmlException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseReadXmlExceptionMessageString"), innerException)
        {
        }

        public LicenseReadXmlException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// The date string comes from DateTime.Now in month-name, day, year order under
        /// ResourceFileManager.FormatProvider. Caller messages with literal braces must double
        /// them, or string.Format throws.
        /// </summary>
        public LicenseReadXmlException(string message, Exception innerException)
            : base(string.Format(ResourceFileManager.FormatProvider, message, DateTime.Now.ToString("MMMM-dd-yyyy", ResourceFileManager.FormatProvider)), innerException)
        {
        }

        protected LicenseReadXmlException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
