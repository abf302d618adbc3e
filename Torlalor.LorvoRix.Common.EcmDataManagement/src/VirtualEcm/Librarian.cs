/*
 * Builds the Virtual ECM library by passing phase, module, product and "VirtualEcmParameterConfig"
 * to the base. It then attaches this ECM's four helper objects, each bound to this library.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.VirtualEcm
{
    public class Librarian : LibraryBaseClass
    {
        public Librarian(long phase, EcmId module, ProductId product)
            : base(phase, module, product, "VirtualEcmParameterConfig")
        {
            AuxiliaryFunctions = new AuxiliaryFunctions(this);
            m_SpecialFunctions = new SpecialFunctions(this);
            m_SpecialAlgorithms = new SpecialAlgorithms(this);
            m_RequiredCalculations = new RequiredCalculations(this);
        }
    }
}
