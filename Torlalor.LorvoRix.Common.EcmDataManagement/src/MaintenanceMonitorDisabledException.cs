/*
 * Produces an exception whose default message, title, heading and suggestion are looked up by
 * MaintenanceMonitorDisabledException keys in EcmManager.Instance's resource file. All four public
 * constructors reach the (message, innerException) constructor, directly or through this(...).
 * That constructor sets ErrorId and the display texts, so they are the same on every path.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable, with the protected constructor rebuilding the exception through BaseException.
    /// </summary>
    [Serializable]
	public class MaintenanceMonitorDisabledException : BaseException
	{
		#region Constructor

		/// <summary>
		/// Worked count: constructing with no arguments makes four resource lookups, one for the
		/// message and three inside the two-argument constructor.
		/// </summary>
		public MaintenanceMonitorDisabledException() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorDisabledExceptionMessageString"), (Exception)null)
        {
        }

        public MaintenanceMonitorDisabledException(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorDisabledExceptionMessageString"), innerException)
        {
        }

        public MaintenanceMonitorDisabledException(string message) : this(message, (Exception)null)
        {
        }

        /// <summary>
        /// A caller's message overrides only Message; title, heading and suggestion stay tied to
        /// their keys.
        /// </summary>
        public MaintenanceMonitorDisabledException(string message, Exception innerException) : base(message, innerException)
        {
			// ErrorId is the fixed value 100 for this type.
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorDisabledExceptionTitleString");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorDisabledExceptionHeadingString");
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "MaintenanceMonitorDisabledExceptionSuggestionString");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected MaintenanceMonitorDisabledException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
