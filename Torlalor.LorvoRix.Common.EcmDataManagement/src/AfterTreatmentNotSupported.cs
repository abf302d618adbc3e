/*
 * Builds an exception whose message, title, heading and suggestion all come from the single
 * resource key "AfertreatmentNotSupported". The text is read through ResourceFileManager from the
 * resource file that EcmManager.Instance currently names. The three shorter constructors chain
 * into the (message, innerException) constructor, so every path ends with the same ErrorId and
 * display fields.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable together with the protected (info, context) constructor lets the type be
    /// rebuilt from serialized data; the class adds no fields of its own to save.
    /// </summary>
    [Serializable]
	public class AfterTreatmentNotSupported : BaseException
	{
		#region Constructor

		/// <summary>
		/// With no arguments, one key is looked up four times: once here for the message and three
		/// times in the two-argument constructor.
		/// </summary>
		public AfterTreatmentNotSupported() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "AfertreatmentNotSupported"), (Exception)null)
        {
        }

        public AfterTreatmentNotSupported(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "AfertreatmentNotSupported"), innerException)
        {
        }

        public AfterTreatmentNotSupported(string message) : this(message, (Exception)null)
        {
        }

        public AfterTreatmentNotSupported(string message, Exception innerException) : base(message, innerException)
        {
			// ErrorId is a fixed 100 here, so code that must tell this exception apart has to test
			// its type, not ErrorId.
			this.ErrorId = 100;
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "AfertreatmentNotSupported");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "AfertreatmentNotSupported");
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "AfertreatmentNotSupported");
        }
		#endregion

        #region Serialization Constructor

        /// <summary>
		/// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
		protected AfterTreatmentNotSupported(SerializationInfo info, StreamingContext context) : base(info, context)
		{
        }

		#endregion
    }
}
