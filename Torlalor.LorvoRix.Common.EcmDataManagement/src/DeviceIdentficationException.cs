/*
 * Creates an exception whose message, title, heading and suggestion are all the same text, read
 * under the single key "DeviceIdentficationExceptionMessageString". The lookup goes to the
 * resource file named by EcmManager.Instance. Each shorter constructor chains to the (message,
 * innerException) constructor, which fills the display fields after BaseException stores the
 * message.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable; the protected constructor below rebuilds it through BaseException, as this
    /// class holds no fields of its own.
    /// </summary>
    [Serializable]
	public class DeviceIdentficationException : BaseException
	{
		#region Constructor

		public DeviceIdentficationException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DeviceIdentficationExceptionMessageString"), (Exception)null)
        {
        }

        public DeviceIdentficationException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DeviceIdentficationExceptionMessageString"), innerException)
        {
        }

        public DeviceIdentficationException(string message) : this(message, (Exception)null)
        {
        }

        /// <summary>
        /// When a caller passes its own message, title, heading and suggestion still use the
        /// default key, so they can differ from Message.
        /// </summary>
        public DeviceIdentficationException(string message, Exception innerException) : base(message, innerException)
        {
			this.ErrorId = 100;
            // Title, heading and suggestion share one key, so editing that one resource entry
            // changes all three.
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DeviceIdentficationExceptionMessageString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DeviceIdentficationExceptionMessageString");
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "DeviceIdentficationExceptionMessageString");
        }

		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected DeviceIdentficationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
