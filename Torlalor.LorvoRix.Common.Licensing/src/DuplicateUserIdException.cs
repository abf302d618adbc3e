/*
 * Signals a duplicate user id. All the non-serialization constructors route through the
 * two-argument overload, where the "DUPLICATE_USERID" text or a caller's message becomes a format
 * string with today's local date as {0}.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class DuplicateUserIdException : LicenseException
    {
        public DuplicateUserIdException()
            : this(ResourceFileManager.GetString(ResourceFile, "DUPLICATE_USERID"), null)
        {
        }

        public DuplicateUserIdException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "DUPLICATE_USERID"), innerException)
        {
        }

        public DuplicateUserIdException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Callers passing their own message must write literal braces as {{ and }}, or
        /// string.Format throws. The date uses ResourceFileManager.FormatProvider, so month names
        /// follow that provider.
        /// </summary>
        public DuplicateUserIdException(string message, Exception innerException)
            : base(string.Format(ResourceFileManager.FormatProvider, message, DateTime.Now.ToString("MMMM-dd-yyyy", ResourceFileManager.FormatProvider)), innerException)
        {
        }

        protected DuplicateUserIdException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
