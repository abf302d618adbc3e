/*
 * Produces an exception carrying resource text under UnsupportedECMException keys, looked up in
 * the file EcmManager.Instance names at construction time. Constructors without a message supply
 * the default message key and chain to the (message, innerException) constructor. That constructor
 * is the only place ErrorId and the title, heading, image and suggestion fields are set.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable; the protected serialization constructor passes the data to BaseException, as
    /// the class declares no fields.
    /// </summary>
    [Serializable]
    public class UnsupportedEcmException : BaseException
    {
        #region Constructor

        /// <summary>
        /// Worked count: four GetString calls run for a parameterless construction, one for the
        /// message and three for title, heading and suggestion.
        /// </summary>
        public UnsupportedEcmException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "UnsupportedECMExceptionMessageString"), (Exception)null)
        {
        }

        public UnsupportedEcmException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "UnsupportedECMExceptionMessageString"), innerException)
        {
        }

        /// <summary>
        /// A caller's message overrides only Message; the display texts still come from the keys
        /// below.
        /// </summary>
        public UnsupportedEcmException(string message) : this(message, (Exception)null)
        {
        }

        public UnsupportedEcmException(string message, Exception innerException) : base(message, innerException)
        {
            // ErrorId is fixed at 100 and does not single out this exception.
            this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "UnsupportedECMExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "UnsupportedECMExceptionHeadingString");
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "UnsupportedECMExceptionSuggestionString");
        }
        #endregion

        #region Serialization Constructor

        /// <summary>
        /// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected UnsupportedEcmException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
