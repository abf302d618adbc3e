using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.Connections
{
    /// <summary>
    /// Exception generated from a address claim error.
    /// </summary>
    [Serializable]
    public class AddressClaimException : BaseException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public AddressClaimException()
            : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "AddressClaimExceptionMessageString"), null)
        { }

        /// <summary>
        /// Default constructor with an inner exception
        /// </summary>
        /// <param name="innerException">Associated inner exception</param>
        public AddressClaimException(Exception innerException)
            : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "AddressClaimExceptionMessageString"), innerException)
        { }

        /// <summary>
        /// Constructor with an custom message
        /// </summary>
        /// <param name="message">custom message</param>
        public AddressClaimException(string message)
            : this(message, null)
        { }

        /// <summary>
        /// Constructor with an custom message and an inner exception
        /// </summary>
        /// <param name="message">custom message</param>
        /// <param name="innerException">associated inner exception</param>
        public AddressClaimException(string message, Exception innerException)
            : base(message, innerException)
        {
            // The error id is used to create a tracking number associated with the message in the log file.
            // The other strings are loaded from the resource file.
            ErrorId = 100;
            // Each displayed string is looked up by key at construction, so
            // ConnectionManager.Instance must be available before any of these exceptions is
            // created.
            TitleId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "AddressClaimExceptionTitleString");
            HeadingId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "AddressClaimExceptionHeadingString");
            // No image is shown for this error.
            ImageId = string.Empty;
            SuggestionId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "AddressClaimExceptionSuggestionString");
        }

        /// <summary>
        /// Serialization Constructor
        /// The serialization constructor is used to deserialize the exception if it is moved across an "appdomain" 
        /// boundary or a remoting boundary.
        /// </summary>
        /// <param name="info">Serialization Info</param>
        /// <param name="context">Serialization Context</param>
        protected AddressClaimException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
