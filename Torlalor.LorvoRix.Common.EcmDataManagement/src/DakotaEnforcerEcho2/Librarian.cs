using System.Linq;
using System.IO;


namespace Torlalor.LorvoRix.Common.EcmDataManagement.DakotaEnforcerEcho2
{
    /// <summary>
    /// The Librarian class is the class use
    /// by the Ecm File Data Management library task
    /// It inherets from the Library base class.
    /// </summary>
    public class Librarian : LibraryBaseClass
    {
        #region Public Methods
        /// <summary>
        /// Constructor for the Librarian Class.
        /// </summary>
        /// <param name="phase">Phase of the calibration</param>
        /// <param name="module">Module to be programmed</param>
        public Librarian(long phase, EcmId module, ProductId product) : base(phase, module, product, "DE02ParameterConfig")
        {
            // All four helpers get this librarian, so they share its phase, module, product and
            // its DE02ParameterConfig database.
            AuxiliaryFunctions = new AuxiliaryFunctions(this);
            m_SpecialFunctions = new SpecialFunctions(this);
            m_SpecialAlgorithms = new SpecialAlgorithms(this);
            m_RequiredCalculations = new RequiredCalculations(this);
        }


        #endregion
    }
}
