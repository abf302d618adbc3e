namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    using System;
    using System.Text;
    using Torlalor.LorvoRix.Common.Exceptions;

    /// <summary>
    /// This exception is thrown when trying to update a previous version
    /// </summary>
    [Serializable]
    public class SpecUpgradeException : BaseException
    {
        /// <summary>
        /// This default constructor for the SpecUpgradeException class.
        /// </summary>
        public SpecUpgradeException()
            : this(SpecManager.ResourceFile.GetString( "ImportSpec_FailedUpgradeSpec"), null)
        { }

        /// <summary>
        /// This constructor for the SpecUpgradeException class that takes an inner exception.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public SpecUpgradeException(Exception innerException)
            : this(SpecManager.ResourceFile.GetString("ImportSpec_FailedUpgradeSpec"), innerException)
        { }

        /// <summary>
        /// This constructor for the SpecUpgradeException class that takes a message
        /// </summary>
        public SpecUpgradeException(string message)
            : this(message, null)
        { }

        /// <summary>
        /// This constructor for the SpecUpgradeException class that takes a message and an inner exception.
        /// </summary>
        public SpecUpgradeException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
