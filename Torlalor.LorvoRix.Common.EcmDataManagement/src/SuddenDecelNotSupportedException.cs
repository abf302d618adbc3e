/*
 * Creates an exception filled with text stored under SuddenDecelNotSupportedException keys in the
 * resource file EcmManager.Instance names when the exception is built. Constructors without a
 * message look up the default message and chain to the two-argument constructor. There
 * BaseException stores message and inner exception, and then ErrorId, title, heading, image and
 * suggestion are set.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable; deserialization goes through the protected constructor, which only forwards to
    /// BaseException.
    /// </summary>
    [Serializable]
	public class SuddenDecelNotSupportedException : BaseException
	{
		#region Constructor

		/// <summary>
		/// Worked count: a parameterless construction runs four resource lookups, one here and
		/// three in the two-argument constructor.
		/// </summary>
		public SuddenDecelNotSupportedException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelNotSupportedExceptionMessageString"), (Exception)null)
        {
        }

        public SuddenDecelNotSupportedException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelNotSupportedExceptionMessageString"), innerException)
        {
        }

        /// <summary>
        /// The caller's message replaces only Message; the display texts stay tied to their keys.
        /// </summary>
        public SuddenDecelNotSupportedException(string message) : this(message, (Exception)null)
        {
        }

        public SuddenDecelNotSupportedException(string message, Exception innerException) : base(message, innerException)
        {
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelNotSupportedExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelNotSupportedExceptionHeadingString");
            // ImageId is the empty string, never null, for this type.
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "SuddenDecelNotSupportedExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected SuddenDecelNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }
		#endregion
    }
}
