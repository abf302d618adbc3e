/*
 * Yields an exception whose message and display texts come from IpclException keys in the resource
 * file that EcmManager.Instance points to. The parameterless and inner-exception overloads fetch
 * the default message and chain to the two-argument constructor. There the base constructor stores
 * message and inner exception first, then ErrorId and the display fields are set.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable; it declares no fields, so the protected serialization constructor only
    /// forwards to BaseException.
    /// </summary>
    [Serializable]
	public class IpclException : BaseException
	{
		#region Constructor
		public IpclException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "IpclExceptionMessageString"), (Exception)null)
        { 
        }

        public IpclException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "IpclExceptionMessageString"), innerException)
        { 
        }

        public IpclException(string message) : this(message, (Exception)null)
        { 
        }

        /// <summary>
        /// The final constructor of every chain; a null innerException from the shorter overloads
        /// is passed through to BaseException.
        /// </summary>
        public IpclException(string message, Exception innerException) : base(message, innerException)
        {
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "IpclExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "IpclExceptionHeadingString");
            // ImageId is the empty string, not null.
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "IpclExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected IpclException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
