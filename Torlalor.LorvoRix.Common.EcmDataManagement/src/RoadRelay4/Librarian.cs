using System.Data.SqlClient;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay4
{
    /// <summary>
    /// RoadRelay ECM library singleton instace. 
    /// It stores constants, variables, methods and provides them to other classes as a service
    /// </summary>
    public class Librarian : LibraryBaseClass
    {   
        /// <summary>
        /// Passes the product's parameter configuration name to the base library.
        /// </summary>
        public Librarian(long phase, EcmId module, ProductId product) : base(phase, module, product, "RoadRelay4ParameterConfig")
        {
            // The helpers take this library, so they are built only after the base constructor has
            // run.
            AuxiliaryFunctions = new AuxiliaryFunctions(this);            
            m_SpecialFunctions = new SpecialFunctions(this);
            m_SpecialAlgorithms = new SpecialAlgorithms(this);
            m_RequiredCalculations = new RequiredCalculations(this);
        }
    }
}
