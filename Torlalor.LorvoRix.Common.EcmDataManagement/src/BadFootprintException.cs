/*
 * Produces an exception whose default message and its title, heading and suggestion texts are
 * looked up by BadFootprintException keys in the resource file that EcmManager.Instance names. The
 * lookups run at construction time, so whatever that resource file holds at that moment is what
 * the exception carries. All constructors funnel into the (message, innerException) one, which
 * sets the fixed ErrorId and the display fields.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable, with deserialization handled by the protected constructor that forwards to
    /// BaseException.
    /// </summary>
    [Serializable]
	public class BadFootprintException : BaseException
	{
		#region Constructor

		public BadFootprintException() : this( ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadFootprintExceptionMessageString"), (Exception)null)
        {
        }

        public BadFootprintException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadFootprintExceptionMessageString"), innerException)
        {
        }

        /// <summary>
        /// A supplied message replaces only the default message string; the display texts are still
        /// read from the keys in the two-argument constructor.
        /// </summary>
        public BadFootprintException(string message) : this(message, (Exception)null)
        {
        }

        public BadFootprintException(string message, Exception innerException) : base(message, innerException)
        {
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadFootprintExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadFootprintExceptionHeadingString");
            // ImageId is always the empty string for this type, never null.
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "BadFootprintExceptionSuggestionString");
        }
        #endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected BadFootprintException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
