using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.Connections
{
    /// <summary>
    /// Exception generated from a timeout error.
    /// </summary>
    [Serializable]
    public class TimeoutException : BaseException
    {
      /// <summary>
      /// Default constructor
      /// </summary>
        public TimeoutException()
          : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "TimeOutExceptionMessageString"), null)
      { }

      /// <summary>
      /// Default constructor with an inner exception
      /// </summary>
      /// <param name="innerException">Associated inner exception</param>
        public TimeoutException(Exception innerException)
            : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "TimeOutExceptionMessageString"), innerException)
        { } 

      /// <summary>
      /// Constructor with an custom message
      /// </summary>
      /// <param name="message">custom message</param>
        public TimeoutException(string message)
          : this(message, null)
      { }

      /// <summary>
      /// Constructor with an custom message and an inner exception
      /// </summary>
      /// <param name="message">custom message</param>
      /// <param name="innerException">associated inner exception</param>
        public TimeoutException(string message, Exception innerException)
          : base(message, innerException)
      {
          // The error id is used to create a tracking number associated with the message in the log file.
          // The other strings are loaded from the resource file.
          ErrorId = 100;
          // The resource keys spell "TimeOut" with a capital O, unlike the class name; the lookup
          // uses these keys as written.
          TitleId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "TimeOutExceptionTitleString");
          HeadingId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "TimeOutExceptionHeadingString");
          // No image is shown for this error.
          ImageId = string.Empty;
          SuggestionId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "TimeOutExceptionSuggestionString");
      }

      /// <summary>
      /// Serialization Constructor
      /// The serialization constructor is used to deserialize the exception if it is moved across an "appdomain" 
      /// boundary or a remoting boundary.
      /// </summary>
      /// <param name="info">Serialization Info</param>
      /// <param name="context">Serialization Context</param>
        protected TimeoutException(SerializationInfo info, StreamingContext context)
          : base(info, context)
      { }
   }
}
