namespace Torlalor.LorvoRix.Common.EcmDataManagement.CGas
{
    /// <summary>
    /// Librarian for the CGas configuration, bound to the "CGasParameterConfig" source. CGas has
    /// only special functions of its own; its auxiliary steps, algorithms and calculations do nothing.
    /// </summary>
    public class Librarian : LibraryBaseClass
    {
        public Librarian(long phase, EcmId module, ProductId product)
            : base(phase, module, product, "CGasParameterConfig")
        {
            AuxiliaryFunctions = new VirtualEcm.AuxiliaryFunctions(this);
            m_SpecialFunctions = new SpecialFunctions(this);
            m_SpecialAlgorithms = new SpecialAlgorithms(this);
            m_RequiredCalculations = new RequiredCalculations(this);
        }
    }

    public class SpecialAlgorithms : SpecialAlgorithmsBaseClass
    {
        public SpecialAlgorithms(Librarian library) : base(library) { }

        public override void Execute()
        {
        }
    }

    public class RequiredCalculations : RequiredCalculationsBaseClass
    {
        public RequiredCalculations(Librarian library) : base(library) { }

        public override bool Execute()
        {
            return true;
        }
    }
}
