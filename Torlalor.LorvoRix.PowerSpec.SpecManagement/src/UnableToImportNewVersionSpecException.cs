namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    using System;
    using System.Text;
    using Torlalor.LorvoRix.Common.Exceptions;

    /// <summary>
    /// This exception is thrown when Import a new verison 
    /// </summary>
    [Serializable]
    public class UnableToImportNewVersionSpecException : BaseException
    {
        /// <summary>
        /// This default constructor for the UnableToImportNewVersionSpecException class.
        /// </summary>
        public UnableToImportNewVersionSpecException()
            : this(SpecManager.ResourceFile.GetString("UnableToImportNewVersionSpec"), (Exception)null)
        { }

        /// <summary>
        /// This constructor for the UnableToImportNewVersionSpecException class that takes an inner exception.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public UnableToImportNewVersionSpecException(Exception innerException)
            : this(SpecManager.ResourceFile.GetString("UnableToImportNewVersionSpec"), innerException)
        { }

        /// <summary>
        /// This constructor for the UnableToImportNewVersionSpecException class that takes a message
        /// </summary>
        public UnableToImportNewVersionSpecException(string message)
            : this(message, (Exception)null)
        { }

        /// <summary>
        /// This constructor for the UnableToImportNewVersionSpecException class that takes a message and an inner exception.
        /// </summary>
        public UnableToImportNewVersionSpecException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
