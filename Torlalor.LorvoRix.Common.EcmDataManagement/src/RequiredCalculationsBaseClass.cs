namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Base for module-specific calculations. The Library back-reference lets derived classes reach
    /// the loaded tables.
    /// </summary>
    public abstract class RequiredCalculationsBaseClass : IRequiredCalculationsInterface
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

        protected RequiredCalculationsBaseClass(LibraryBaseClass library)
        {
            m_Library = library;
        }
        #endregion

        /// <summary>
        /// Executes the required calculations.
        /// </summary>
        /// <returns>false if no match and calculations have not been executed.</returns>
        public abstract bool Execute();
    }
}
