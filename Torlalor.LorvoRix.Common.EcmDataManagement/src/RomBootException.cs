/*
 * Produces an exception whose default message and display texts are read by RomBootException keys
 * from EcmManager.Instance's resource file at construction time. The parameterless and
 * inner-exception constructors chain to the two-argument constructor with the default message.
 * That constructor lets BaseException store the message and inner exception, then sets ErrorId and
 * the display fields.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable; the protected serialization constructor forwards everything to BaseException.
    /// </summary>
    [Serializable]
	public class RomBootException : BaseException
	{
		#region Constructor

        public RomBootException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RomBootExceptionMessageString"), (Exception)null)
        {
        }

        public RomBootException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RomBootExceptionMessageString"), innerException)
        {
        }

        /// <summary>
        /// A supplied message overrides Message only; the display texts come from fixed keys.
        /// </summary>
        public RomBootException(string message) : this(message, (Exception)null)
        {
        }

        public RomBootException(string message, Exception innerException) : base(message, innerException)
        {
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RomBootExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RomBootExceptionHeadingString");
            // ImageId is always the empty string for this type.
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RomBootExceptionSuggestionString");
		}
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected RomBootException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
