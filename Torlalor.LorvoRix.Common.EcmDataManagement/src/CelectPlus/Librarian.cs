/*
 * Builds the CelectPlus library on the base class with the CelectPlusParameterConfig name. It then
 * creates its four helper objects and passes each this library so they can read and write records.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.CelectPlus
{
    public class Librarian : LibraryBaseClass
    {
        public Librarian(long phase, EcmId module, ProductId product) : base(phase, module, product, "CelectPlusParameterConfig")
        {
            this.AuxiliaryFunctions = new AuxiliaryFunctions(this);
            m_SpecialFunctions = new SpecialFunctions(this);
            m_SpecialAlgorithms = new SpecialAlgorithms(this);
            m_RequiredCalculations = new RequiredCalculations(this);
        }
    }
}
