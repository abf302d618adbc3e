/*
 * Abstract base for special algorithms: a derived class passes the library to the protected
 * constructor, reads it back through Library, and implements Execute.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    public abstract class SpecialAlgorithmsBaseClass : ISpecialAlgorithmsInterface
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

        protected SpecialAlgorithmsBaseClass(LibraryBaseClass library)
        {
            // The reference is stored as given, without a null check.
            m_Library = library;
        }
        #endregion

        public abstract void Execute();
    }
}
