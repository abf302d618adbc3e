/*
 * Reports an expired license. Unlike most sibling exceptions, the two-argument overload passes the
 * message through unformatted. Only the parameterless constructor adds a value: the Pcid of the
 * first entry in the shared license instance's list.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class LicenseExpiredException : LicenseException
    {
        /// <summary>
        /// This reads LicenseManager.LicenseInstance.LicenseList[0], so it depends on that instance
        /// existing and holding a first entry. The Pcid goes to GetString as an extra argument.
        /// </summary>
        public LicenseExpiredException()
             : this(ResourceFileManager.GetString(ResourceFile, "LicenseExpiredExceptionMessageString", LicenseManager.LicenseInstance.LicenseList[0].Pcid), null)
        {
        }

        /// <summary>
        /// This overload looks up the same key without the Pcid argument.
        /// </summary>
        public LicenseExpiredException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "LicenseExpiredExceptionMessageString"), innerException)
        {
        }

        public LicenseExpiredException(string message)
            : this(message, null)
        {
        }

        public LicenseExpiredException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected LicenseExpiredException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
