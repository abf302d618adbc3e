
/*
 * Encore special-algorithm step whose Execute does nothing, leaving trim and feature data
 * untouched.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.Encore
{
    public class SpecialAlgorithms : SpecialAlgorithmsBaseClass
    {
        public SpecialAlgorithms(Librarian library) : base(library) { }

        public override void Execute()
        {
        }
    }
}
