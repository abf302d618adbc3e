/*
 * Virtual ECM special-algorithms hook; Execute is empty, so this step changes nothing.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.VirtualEcm
{
    public class SpecialAlgorithms : SpecialAlgorithmsBaseClass
    {
        public SpecialAlgorithms(Librarian library)
            : base(library)
        {
        }

        public override void Execute()
        {
        }
    }
}
