namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Base for module-specific functions chosen by name. Library gives access to the loaded
    /// tables.
    /// </summary>
    public abstract class SpecialFunctionsBaseClass : ISpecialFunctionsInterface
    {
        #region Private Members

        private LibraryBaseClass m_Library;

        #endregion

        #region Public Properties

        public LibraryBaseClass Library
        {
            get { return m_Library; }
        }
        #endregion

        #region Constructor

        protected SpecialFunctionsBaseClass(LibraryBaseClass library)
        {
            m_Library = library;
        }
        #endregion

        /// <summary>
        /// Executes a given function based on the function name.
        /// </summary>
        /// <param name="functionName">The name of the function to execute</param>
        /// <param name="operations">The operation types of the function to execute</param>
        /// <param name="message">A message returned by the function</param>
        /// <returns>false if no function match</returns>
        public abstract bool Execute(string functionName, OperationTypes operations, ref string message);
    }
}
