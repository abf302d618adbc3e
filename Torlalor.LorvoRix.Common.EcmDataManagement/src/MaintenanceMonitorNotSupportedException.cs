/*
 * Creates an exception filled with resource-file text under
 * MaintenanceMonitorNotSupportedException keys, read from whatever file EcmManager.Instance names
 * when the exception is built. The shorter constructors provide the default message and chain to
 * the two-argument constructor. That constructor hands the message and inner exception to
 * BaseException, then sets ErrorId and the title, heading, image and suggestion fields.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable; deserialization goes through the protected constructor, which only forwards to
    /// BaseException.
    /// </summary>
    [Serializable]
	public class MaintenanceMonitorNotSupportedException : BaseException
	{
		#region Constructor

		public MaintenanceMonitorNotSupportedException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorNotSupportedExceptionMessageString"), (Exception)null)
        {
        }

        /// <summary>
        /// Uses the default resource message while keeping the caller's inner exception for the
        /// chain.
        /// </summary>
        public MaintenanceMonitorNotSupportedException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorNotSupportedExceptionMessageString"), innerException)
        {
        }

        public MaintenanceMonitorNotSupportedException(string message) : this(message, (Exception)null)
        {
        }

        /// <summary>
        /// Every constructor ends here, which is why a custom message never changes the display
        /// texts below.
        /// </summary>
        public MaintenanceMonitorNotSupportedException(string message, Exception innerException) : base(message, innerException)
        {
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorNotSupportedExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorNotSupportedExceptionHeadingString");
            // ImageId is set to an empty string rather than null.
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorNotSupportedExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected MaintenanceMonitorNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
