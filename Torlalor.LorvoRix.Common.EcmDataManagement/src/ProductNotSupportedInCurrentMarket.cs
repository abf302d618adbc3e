/*
 * Builds an exception whose message, title, heading and suggestion all come from the single
 * resource key "ProductNotSupported". The text is read from the file EcmManager.Instance names.
 * The parameterless and inner-exception constructors fetch that text as the message and chain to
 * the two-argument constructor, which sets ErrorId and the display fields after BaseException
 * stores the message.
 */
using System;
using System.Runtime.Serialization;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Exceptions;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Serializable; the protected constructor rebuilds it through BaseException since the class
    /// has no fields of its own.
    /// </summary>
    [Serializable]
    public class ProductNotSupportedInCurrentMarket : BaseException
    {
        #region Constructor

        public ProductNotSupportedInCurrentMarket() : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "ProductNotSupported"), (Exception)null)
        {
        }

        public ProductNotSupportedInCurrentMarket(Exception innerException) : this(ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "ProductNotSupported"), innerException)
        {
        }

        /// <summary>
        /// A caller's message changes only Message; the three display texts still come from the
        /// single shared key.
        /// </summary>
        public ProductNotSupportedInCurrentMarket(string message) : this(message, (Exception)null)
        {
        }

        public ProductNotSupportedInCurrentMarket(string message, Exception innerException) : base(message, innerException)
        {
            this.ErrorId = 100;
            // Title, heading and suggestion read the same key, so one resource entry controls all
            // three.
            this.TitleId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "ProductNotSupported");
            this.HeadingId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "ProductNotSupported");
            this.ImageId = string.Empty;
            this.SuggestionId = ResourceFileManager.GetString(EcmManager.Instance.ResourceFile, "ProductNotSupported");
        }
        #endregion

        #region Serialization Constructor

        /// <summary>
        /// Instantiates an instance of this class from the serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected ProductNotSupportedInCurrentMarket(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
