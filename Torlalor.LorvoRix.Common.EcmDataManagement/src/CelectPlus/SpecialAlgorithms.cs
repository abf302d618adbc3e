/*
 * Gives the CelectPlus library a special-algorithms object whose Execute makes no checks and
 * changes no records.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;



namespace Torlalor.LorvoRix.Common.EcmDataManagement.CelectPlus
{
    public class SpecialAlgorithms : SpecialAlgorithmsBaseClass
    {
        public SpecialAlgorithms(Librarian library) : base(library)
        {
        }

        public override void Execute()
        {
        }
    }
}
