using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.Connections
{
    /// <summary>
    /// Exception generated from a data link down error.
    /// </summary>
    [Serializable]
    public class DatalinkDownException : BaseException
    {
      /// <summary>
      /// Default constructor
      /// </summary>
        public DatalinkDownException()
          : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DatalinkDownExceptionMessageString"), null)
      { }

      /// <summary>
      /// Default constructor with an inner exception
      /// </summary>
      /// <param name="innerException">Associated inner exception</param>
        public DatalinkDownException(Exception innerException)
            : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DatalinkDownExceptionMessageString"), innerException)
        { } 

      /// <summary>
      /// Constructor with an custom message
      /// </summary>
      /// <param name="message">custom message</param>
        public DatalinkDownException(string message)
          : this(message, null)
      { }

      /// <summary>
      /// Constructor with an custom message and an inner exception
      /// </summary>
      /// <param name="message">custom message</param>
      /// <param name="innerException">associated inner exception</param>
        public DatalinkDownException(string message, Exception innerException)
          : base(message, innerException)
      {
          // The error id is used to create a tracking number associated with the message in the log file.
          // The other strings are loaded from the resource file.
          ErrorId = 100;
          // Text lookups depend on ConnectionManager.Instance being available when the exception
          // is built.
          TitleId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DatalinkDownExceptionTitleString");
          HeadingId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DatalinkDownExceptionHeadingString");
          // No image is shown for this error.
          ImageId = string.Empty;
          SuggestionId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DatalinkDownExceptionSuggestionString");
      }

      /// <summary>
      /// Serialization Constructor
      /// The serialization constructor is used to deserialize the exception if it is moved across an "appdomain" 
      /// boundary or a remoting boundary.
      /// </summary>
      /// <param name="info">Serialization Info</param>
      /// <param name="context">Serialization Context</param>
        protected DatalinkDownException(SerializationInfo info, StreamingContext context)
          : base(info, context)
      {  }
   }
}
