/*
 * Creates an exception whose message, title, heading and suggestion are read under
 * TripNotSupportedException keys from the resource file that EcmManager.Instance names. The
 * parameterless and inner-exception constructors fetch the default message and chain to the
 * two-argument constructor. That constructor sets ErrorId and the display fields once
 * BaseException has stored the message and inner exception.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable, with the protected constructor forwarding deserialization to BaseException.
    /// </summary>
    [Serializable]
	public class TripNotSupportedException : BaseException
	{
		#region Constructor

		public TripNotSupportedException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TripNotSupportedExceptionMessageString"), (Exception)null)
        {
        }

        /// <summary>
        /// Wraps the given inner exception while using the default resource message.
        /// </summary>
        public TripNotSupportedException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TripNotSupportedExceptionMessageString"), innerException)
        {
        }

        public TripNotSupportedException(string message) : this(message, (Exception)null)
        {
        }

        /// <summary>
        /// Every overload ends here, so the display fields below are set the same way on every
        /// path.
        /// </summary>
        public TripNotSupportedException(string message, Exception innerException) : base(message, innerException)
        {
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TripNotSupportedExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TripNotSupportedExceptionHeadingString");
            // ImageId is set to the empty string rather than null.
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TripNotSupportedExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected TripNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
