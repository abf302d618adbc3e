/*
 * Builds the RoadRelay 5 library by passing phase, module, product and "RoadRelay5ParameterConfig"
 * to the base. It then attaches this ECM's four helper objects, each bound to this library.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay5
{
    public class Librarian : LibraryBaseClass
    {
        public Librarian(long phase, EcmId module, ProductId product)
            : base(phase, module, product, "RoadRelay5ParameterConfig")
        {
            AuxiliaryFunctions = new AuxiliaryFunctions(this);
            m_SpecialFunctions = new SpecialFunctions(this);
            m_SpecialAlgorithms = new SpecialAlgorithms(this);
            m_RequiredCalculations = new RequiredCalculations(this);
        }
    }
}
