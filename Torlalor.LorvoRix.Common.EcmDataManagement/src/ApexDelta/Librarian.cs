/*
 * Builds the ApexDelta library on the base class with the ApexDeltaParameterConfig name. It then
 * creates its four helper objects and passes each this library so they can read and write records.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.ApexDelta
{
    public class Librarian : LibraryBaseClass
    {
        public Librarian(long phase, EcmId module, ProductId product) : base(phase, module, product, "ApexDeltaParameterConfig")
        {
            this.AuxiliaryFunctions = new AuxiliaryFunctions(this);
            m_SpecialFunctions = new SpecialFunctions(this);
            m_SpecialAlgorithms = new SpecialAlgorithms(this);
            m_RequiredCalculations = new RequiredCalculations(this);
        }
    }
}
