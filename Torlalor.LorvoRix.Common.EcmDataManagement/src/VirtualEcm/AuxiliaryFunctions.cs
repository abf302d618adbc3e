/*
 * Virtual ECM overrides of the five auxiliary-function hooks. Every body is empty, so calling any
 * of them changes nothing in the library.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.VirtualEcm
{
    public class AuxiliaryFunctions : AuxiliaryFunctionsBaseClass
    {
        public AuxiliaryFunctions(LibraryBaseClass library)
            : base(library)
        {
        }

        public override void AuxiliaryFunction1()
        {
        }

        public override void AuxiliaryFunction2() 
        {
        }

        public override void AuxiliaryFunction3() 
        {
        }

        public override void AuxiliaryFunction4() 
        {
        }

        public override void AuxiliaryFunction5() 
        {
        }
    }
}
