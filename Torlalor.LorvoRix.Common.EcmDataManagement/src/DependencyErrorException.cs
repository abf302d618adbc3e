/*
 * Creates an exception whose user-facing strings are resource lookups under
 * DependencyErrorException keys in EcmManager.Instance's resource file. The parameterless and
 * inner-exception constructors supply the default message key and chain to the (message,
 * innerException) constructor. That constructor passes the message to BaseException and then sets
 * ErrorId, title, heading, image and suggestion.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    [Serializable]
	public class DependencyErrorException : BaseException
	{
		#region Constructor

		/// <summary>
		/// Worked count: this constructor triggers four GetString calls, one for the message here
		/// and three for title, heading and suggestion after the chain.
		/// </summary>
		public DependencyErrorException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DependencyErrorExceptionMessageString"), (Exception)null)
        {
        }

        public DependencyErrorException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DependencyErrorExceptionMessageString"), innerException)
        {
        }

        public DependencyErrorException(string message) : this(message, (Exception)null)
        {
        }

        public DependencyErrorException(string message, Exception innerException) : base(message, innerException)
        {
			// ErrorId is a fixed 100 and does not identify this exception by itself.
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DependencyErrorExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DependencyErrorExceptionHeadingString");
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DependencyErrorExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected DependencyErrorException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
