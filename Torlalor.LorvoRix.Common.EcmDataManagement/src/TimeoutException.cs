/*
 * Builds an exception whose default message and display texts are resource lookups under
 * TimeOutException keys in the file EcmManager.Instance points to. The shorter constructors chain
 * into the (message, innerException) constructor, which sets ErrorId and the display fields after
 * BaseException stores the message.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Inside this namespace the name TimeoutException refers to this class, not
    /// System.TimeoutException, because types in the enclosing namespace take precedence over using
    /// directives. Use the full name to reach the System type.
    /// </summary>
    [Serializable]
	public class TimeoutException : BaseException
	{
		#region Constructor

		public TimeoutException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TimeOutExceptionMessageString"), (Exception)null)
        {
        }

        public TimeoutException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TimeOutExceptionMessageString"), innerException)
        {
        }

        /// <summary>
        /// A custom message changes Message only; title, heading and suggestion still come from
        /// fixed keys.
        /// </summary>
        public TimeoutException(string message) : this(message, (Exception)null)
        {
        }

        public TimeoutException(string message, Exception innerException) : base(message, innerException)
        {
			// ErrorId is the fixed value 100, so callers distinguish this exception by type.
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TimeOutExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TimeOutExceptionHeadingString");
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "TimeOutExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected TimeoutException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
