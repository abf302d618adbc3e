/*
 * Reports a failed query using the "ADMIN_FAILED_TO_EXECUTE_QUERY" resource text by default. The
 * shorter constructors chain into the (message, innerException) overload, which stamps the current
 * local date into placeholder {0}.
 */
namespace Torlalor.LorvoRix.Common.Licensing
{
    using System;

    [Serializable]
    public class ExecuteQueryException : LicenseException
    {
        public ExecuteQueryException()
            : this(ResourceFileManager.GetString(ResourceFile, "ADMIN_FAILED_TO_EXECUTE_QUERY"), null)
        {
        }

        /// <summary>
        /// Keeps the default resource message and carries the underlying failure as InnerException.
        /// </summary>
        public ExecuteQueryException(Exception innerException)
            : this(ResourceFileManager.GetString(ResourceFile, "ADMIN_FAILED_TO_EXECUTE_QUERY"), innerException)
        {
        }

        public ExecuteQueryException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// The placeholder is filled with a month-name, day, year string built from DateTime.Now; a
        /// message lacking {0} is left as given.
        /// </summary>
        public ExecuteQueryException(string message, Exception innerException)
            : base(string.Format(ResourceFileManager.FormatProvider, message, DateTime.Now.ToString("MMMM-dd-yyyy", ResourceFileManager.FormatProvider)), innerException)
        {
        }

        protected ExecuteQueryException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
