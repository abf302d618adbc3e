using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.Connections
{
    /// <summary>
    /// Exception generated from a device not detected error.
    /// </summary>
    [Serializable]
    public class DeviceNotFoundException : BaseException
    {
      /// <summary>
      /// Default constructor
      /// </summary>
        public DeviceNotFoundException()
          : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DeviceNotFoundExceptionMessageString"), null)
      { }

      /// <summary>
      /// Default constructor with an inner exception
      /// </summary>
      /// <param name="innerException">Associated inner exception</param>
        public DeviceNotFoundException(Exception innerException)
            : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DeviceNotFoundExceptionMessageString"), innerException)
        { } 

      /// <summary>
      /// Constructor with an custom message
      /// </summary>
      /// <param name="message">custom message</param>
        public DeviceNotFoundException(string message)
            : this(ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DeviceNotFoundExceptionMessageString"), null)
        {
            // Here the caller's text is not the message; it is passed to the suggestion lookup, so
            // it replaces the suggestion set by the chained constructor.
            SuggestionId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DeviceNotFoundExceptionSuggestionString", message);
      }

      /// <summary>
      /// Constructor with an custom message and an inner exception
      /// </summary>
      /// <param name="message">custom message</param>
      /// <param name="innerException">associated inner exception</param>
        public DeviceNotFoundException(string message, Exception innerException)
          : base(message, innerException)
      {
          // The error id is used to create a tracking number associated with the message in the log file.
          // The other strings are loaded from the resource file.
          ErrorId = 100;
          // Text lookups depend on ConnectionManager.Instance being available when the exception
          // is built.
          TitleId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DeviceNotFoundExceptionTitleString");
          HeadingId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DeviceNotFoundExceptionHeadingString");
          // No image is shown for this error.
          ImageId = string.Empty;
          SuggestionId = ResourceFileManager.GetString(ConnectionManager.Instance.ResourceFile, "DeviceNotFoundExceptionSuggestionString");
      }
    
      /// <summary>
      /// Serialization Constructor
      /// The serialization constructor is used to deserialize the exception if it is moved across an "appdomain" 
      /// boundary or a remoting boundary.
      /// </summary>
      /// <param name="info">Serialization Info</param>
      /// <param name="context">Serialization Context</param>
        protected DeviceNotFoundException(SerializationInfo info, StreamingContext context)
          : base(info, context)
      {  }
   }
}
