namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    using System;
    using System.Text;
    using Torlalor.LorvoRix.Common.Exceptions;

    /// <summary>
    /// This exception is thrown when loading corrupted spec file
    /// </summary>
    [Serializable]
    public class ImportedSpecCorruptedException : BaseException
    {
        /// <summary>
        /// This default constructor for the ImportedSpecCorruptedException class.
        /// </summary>
        public ImportedSpecCorruptedException()
            : this(SpecManager.ResourceFile.GetString("ImportedSpecCorrupted"),(Exception) null)
        { }

        /// <summary>
        /// This constructor for the ImportedSpecCorruptedException class that takes an inner exception.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public ImportedSpecCorruptedException(Exception innerException)
            : this(SpecManager.ResourceFile.GetString("ImportedSpecCorrupted"), innerException)
        { }

        /// <summary>
        /// This constructor for the ImportedSpecCorruptedException class that takes a message
        /// </summary>
        public ImportedSpecCorruptedException(string message)
            : this(message, (Exception)null)
        { }

        /// <summary>
        /// This constructor for the ImportedSpecCorruptedException class that takes a message and an inner exception.
        /// </summary>
        public ImportedSpecCorruptedException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
