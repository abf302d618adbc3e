/*
 * RoadRelay 5 special-algorithms hook whose Execute returns immediately, so this ECM applies no
 * extra algorithm at that step.
 */
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay5
{
    public class SpecialAlgorithms : SpecialAlgorithmsBaseClass
    {
        private const ushort TAG_NUMBER = 8;
        private const ushort DEP_NUM = 2;

        public SpecialAlgorithms(Librarian library)
            : base(library)
        {
        }
     
        public override void Execute()
        {
        }
    }
}
