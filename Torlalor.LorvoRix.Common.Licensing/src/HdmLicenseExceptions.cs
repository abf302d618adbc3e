using System;
using System.Resources;
using System.Text;
using System.Reflection;

using Torlalor.LorvoRix.Common.Logging;

using MultilingualFramework;
using MultilingualFramework.ViewModels;

namespace Torlalor.LorvoRix.Common.Licensing
{
    /// <summary>
    /// Exception for various license exceptions
    /// </summary>
    [Serializable]
    public class LicenseException : Exception, System.Runtime.Serialization.ISerializable
    {
        #region Variable Declarations
        /// <summary>
        /// Holds the one ResourceManager shared by every license exception type. It stays null
        /// until ResourceFile is first read, so nothing is built unless a message is looked up.
        /// Only LicenseInvalidException reads messages through it. LicenseException and
        /// LicenseAccessException take their default text from CommonViewModel.GetLocalizedContent,
        /// so keys for those must live there, not here.
        /// </summary>
        static ResourceManager resourceManager;
        #endregion

        #region Properties
        /// <summary>
        /// Singleton instance of Resource Manager
        /// </summary>
        public static ResourceManager ResourceFile
        {
            get
            {
                // Builds the manager on first access. Constructing a ResourceManager does not load
                // any resources; a missing resource shows up only when a string is looked up.
                if (resourceManager == null)
                {
                    // The base name must match the namespace-qualified name of the embedded
                    // resource file. Renaming the namespace or the resource file breaks the
                    // "LicenseInvalidExceptionMessageString" lookup. GetExecutingAssembly gives
                    // the assembly holding this code, so lookups resolve against the licensing
                    // assembly even when the calling code lives in another assembly.
                    resourceManager = new ResourceManager("Torlalor.LorvoRix.Common.Licensing.ExceptionResources", Assembly.GetExecutingAssembly());
                }
                // After the first call, every read returns the same instance.
                return LicenseException.resourceManager;
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public LicenseException()
            : this(CommonViewModel.GetLocalizedContent("LicensingException_LicenseExceptionMessageString"), null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="innerException">Inner Exception</param>
        public LicenseException(Exception innerException)
            : this(CommonViewModel.GetLocalizedContent("LicensingException_LicenseExceptionMessageString"), innerException)
        {
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="message">Message of exception</param>
        public LicenseException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="message">Message of exception</param>
        /// <param name="innerException">Inner Exception</param>
        public LicenseException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        /// <param name="info">Serialization Info</param>
        /// <param name="context">Streaming Context</param>
        protected LicenseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception wrapper for license access failure
    /// </summary>
    [Serializable]
    public class LicenseAccessException : LicenseException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LicenseAccessException()
            : this(String.Empty, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="innerException">innerException</param>
        public LicenseAccessException(Exception innerException)
            : this(String.Empty, innerException)
        {
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="message">Message of exception</param>
        public LicenseAccessException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="message">Message of exception</param>
        /// <param name="innerException">Inner Exception</param>
        public LicenseAccessException(string message, Exception innerException)
            : base(String.Format(ResourceFileManager.FormatProvider, CommonViewModel.GetLocalizedContent("LicensingException_LicenseAccessExceptionMessageString"), message), innerException)
        {
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        /// <param name="info">Serialization Info</param>
        /// <param name="context">Streaming Context</param>
        protected LicenseAccessException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception wrapper for license invalid exception
    /// </summary>
    [Serializable]
    public class LicenseInvalidException : LicenseException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LicenseInvalidException()
            : this(ResourceFileManager.GetString(LicenseException.ResourceFile, "LicenseInvalidExceptionMessageString"), null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="innerException">innerException</param>
        public LicenseInvalidException(Exception innerException)
            : this(ResourceFileManager.GetString(LicenseException.ResourceFile, "LicenseInvalidExceptionMessageString"), innerException)
        {
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="message">Message of exception</param>
        public LicenseInvalidException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="message">Message of exception</param>
        /// <param name="innerException">Inner Exception</param>
        public LicenseInvalidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        /// <param name="info">Serialization Info</param>
        /// <param name="context">Streaming Context</param>
        protected LicenseInvalidException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
