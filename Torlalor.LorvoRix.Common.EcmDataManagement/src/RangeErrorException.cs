/*
 * Creates an exception carrying text looked up under RangeErrorException keys in the resource file
 * that EcmManager.Instance points to. Constructors without a message supply the default message
 * key and chain into the (message, innerException) constructor. That constructor is the single
 * place where ErrorId and the title, heading, image and suggestion fields are assigned.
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
    public class RangeErrorException : BaseException
    {
        #region Constructor
        /// <summary>
        /// Worked count: four lookups run for a parameterless construction, the message here plus
        /// title, heading and suggestion in the chain.
        /// </summary>
        public RangeErrorException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RangeErrorExceptionMessageString"), (Exception)null)
        {
        }

        public RangeErrorException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RangeErrorExceptionMessageString"), innerException)
        {
        }

        public RangeErrorException(string message) : this(message, (Exception)null)
        {
        }

        public RangeErrorException(string message, Exception innerException) : base(message, innerException)
        {
			// ErrorId is a fixed 100, not specific to this type, so catch it by type.
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RangeErrorExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RangeErrorExceptionHeadingString");
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "RangeErrorExceptionSuggestionString");
        }
        #endregion

        #region Serialization Constructor

        /// <summary>
        /// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected RangeErrorException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
