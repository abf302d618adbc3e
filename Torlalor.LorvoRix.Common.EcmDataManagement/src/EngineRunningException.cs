/*
 * Builds an exception carrying resource-file texts under EngineRunningException keys, looked up in
 * the file that EcmManager.Instance names at the time of construction. Constructors without a
 * message supply the default message key and chain into the (message, innerException) constructor.
 * That constructor is the only place ErrorId and the display fields are set.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable, with the protected constructor passing serialized data straight to
    /// BaseException.
    /// </summary>
    [Serializable]
	public class EngineRunningException : BaseException
	{
		#region Constructor

		public EngineRunningException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "EngineRunningExceptionMessageString"), (Exception)null)
        {
        }

        /// <summary>
        /// Wraps a lower-level exception as its inner exception while using the default resource
        /// message.
        /// </summary>
        public EngineRunningException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "EngineRunningExceptionMessageString"), innerException)
        {
        }

        public EngineRunningException(string message) : this(message, (Exception)null)
        {
        }

        public EngineRunningException(string message, Exception innerException) : base(message, innerException)
        {
			// ErrorId is fixed at 100, so callers must catch this exception by its type.
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "EngineRunningExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "EngineRunningExceptionHeadingString");
            this.ImageId = string.Empty;
            // The suggestion comes from its own key, separate from the title and heading keys.
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "EngineRunningExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected EngineRunningException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
