/*
 * Builds the Core2 library on the base library under the configuration name
 * "Core2ParameterConfig", then creates four helper objects, each given this instance.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.Core2
{
    public class Librarian : LibraryBaseClass
    {
        public Librarian(long phase, EcmId module, ProductId product) : base(phase, module, product, "Core2ParameterConfig")
        {
            AuxiliaryFunctions = new AuxiliaryFunctions(this);
            m_SpecialFunctions = new SpecialFunctions(this);
            m_SpecialAlgorithms = new SpecialAlgorithms(this);
            m_RequiredCalculations = new RequiredCalculations(this);
        }
    }
}
