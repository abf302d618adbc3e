/*
 * Wraps a failure in an exception whose message and display texts are read from the resource file
 * named by EcmManager.Instance, each under its own BadAuditTrailFormatException key. Constructors
 * without a message fetch the default message key and chain to the two-argument constructor.
 * BaseException stores the message and inner exception there before the display fields are filled.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Marked serializable; the protected serialization constructor defers entirely to
    /// BaseException because this type declares no extra state.
    /// </summary>
    [Serializable]
	public class BadAuditTrailFormatException : BaseException
	{
		#region Constructor

		public BadAuditTrailFormatException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadAuditTrailFormatExceptionMessageString"), (Exception)null)
        {
        }

        public BadAuditTrailFormatException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadAuditTrailFormatExceptionMessageString"), innerException)
        {
        }

        public BadAuditTrailFormatException(string message) : this(message, (Exception)null)
        {
        }

        /// <summary>
        /// Every other constructor ends here, so a caller's own message changes only Message;
        /// title, heading and suggestion always come from the fixed keys below.
        /// </summary>
        public BadAuditTrailFormatException(string message, Exception innerException) : base(message, innerException)
        {
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadAuditTrailFormatExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadAuditTrailFormatExceptionHeadingString");
            // ImageId is set to an empty string rather than left null.
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadAuditTrailFormatExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected BadAuditTrailFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
