/*
 * Builds an exception whose texts come from PasswordNotSetException keys in the resource file
 * named by EcmManager.Instance. Unlike the plain pattern, the single-string constructor keeps the
 * default resource message as Message. It then replaces the suggestion with a lookup that also
 * receives the caller's string. All overloads pass through the (message, innerException)
 * constructor, which sets the other display fields.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable, with the protected constructor forwarding to BaseException.
    /// </summary>
    [Serializable]
	public class PasswordNotSetException : BaseException
	{
		#region Constructor

		public PasswordNotSetException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "PasswordNotSetExceptionMessageString"), (Exception)null)
        {
        }

        public PasswordNotSetException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "PasswordNotSetExceptionMessageString"), innerException)
        {
        }

        /// <summary>
        /// The caller's string does not become Message. The chained constructor runs first and sets
        /// a plain suggestion, then this body overwrites SuggestionId with a lookup that receives
        /// the string as an extra argument. Worked count: five GetString calls in total, one for
        /// the message, three in the chain and this one.
        /// </summary>
        public PasswordNotSetException(string message) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "PasswordNotSetExceptionMessageString"), (Exception)null)
        {
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "PasswordNotSetExceptionSuggestionString", message);
        }

        /// <summary>
        /// Called directly, this constructor uses the caller's message as Message and gives
        /// SuggestionId the plain lookup without any extra argument.
        /// </summary>
        public PasswordNotSetException(string message, Exception innerException) : base(message, innerException)
        {
            this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "PasswordNotSetExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "PasswordNotSetExceptionHeadingString");
            // ImageId is the empty string here.
            this.ImageId = String.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "PasswordNotSetExceptionSuggestionString");
        }

        #endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected PasswordNotSetException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
