/*
 * Builds an exception whose message, title, heading and suggestion are resource strings under
 * SuddenDecelDisabledException keys in the file named by EcmManager.Instance. The three shorter
 * constructors reach the (message, innerException) constructor through this(...). That constructor
 * sets ErrorId and the display texts, so those never depend on which overload was used.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable, with the protected constructor rebuilding instances through BaseException; no
    /// fields of its own need saving.
    /// </summary>
    [Serializable]
	public class SuddenDecelDisabledException : BaseException
	{
		#region Constructor

		public SuddenDecelDisabledException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelDisabledExceptionMessageString"), (Exception)null)
        {
        }

        /// <summary>
        /// Keeps the caller's inner exception and takes the default resource message.
        /// </summary>
        public SuddenDecelDisabledException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelDisabledExceptionMessageString"), innerException)
        {
        }

        public SuddenDecelDisabledException(string message) : this(message, (Exception)null)
        {
        }

        /// <summary>
        /// The end of every constructor chain; BaseException receives the message first, then the
        /// fields below are set.
        /// </summary>
        public SuddenDecelDisabledException(string message, Exception innerException) : base(message, innerException)
        {
			// ErrorId is the same fixed 100 for this exception on every path.
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelDisabledExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelDisabledExceptionHeadingString");
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelDisabledExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected SuddenDecelDisabledException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
