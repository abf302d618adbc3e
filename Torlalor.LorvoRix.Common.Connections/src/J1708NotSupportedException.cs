using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.Connections
{
    /// <summary>
    /// Exception generated when J1708 is not supported.
    /// </summary>
    [Serializable]
    public class J1708NotSupportedException : BaseException
    {
		/// <summary>
		/// Default constructor
		/// </summary>
        public J1708NotSupportedException()
			: this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "J1708NotSupportedExceptionSuggestionString"), null)
		{ }

		/// <summary>
		/// Default constructor with an inner exception
		/// </summary>
		/// <param name="innerException">Associated inner exception</param>
        public J1708NotSupportedException(Exception innerException)
            : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "J1708NotSupportedExceptionSuggestionString"), innerException)
        { } 

		/// <summary>
		/// Constructor with an custom message
		/// </summary>
		/// <param name="message">custom message</param>
        public J1708NotSupportedException(string message)
			: this(message, null)
		{ }

		/// <summary>
		/// Constructor with an custom message and an inner exception
		/// </summary>
		/// <param name="message">custom message</param>
		/// <param name="innerException">associated inner exception</param>
        public J1708NotSupportedException(string message, Exception innerException)
			: base(message, innerException)
		{
			// The error id is used to create a tracking number associated with the message in the log file.
			// The other strings are loaded from the resource file.
			ErrorId = 100;
			// Title, heading and suggestion all read the same resource key, so the three show
			// identical text.
			TitleId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "J1708NotSupportedExceptionSuggestionString");
			HeadingId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "J1708NotSupportedExceptionSuggestionString");
			// No image is shown for this error.
			ImageId = string.Empty;
			SuggestionId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "J1708NotSupportedExceptionSuggestionString");
		}
		
		/// <summary>
		/// Serialization Constructor
		/// The serialization constructor is used to deserialize the exception if it is moved across an "appdomain" 
		/// boundary or a remoting boundary.
		/// </summary>
		/// <param name="info">Serialization Info</param>
		/// <param name="context">Serialization Context</param>
        protected J1708NotSupportedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
