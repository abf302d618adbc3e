/*
 * Supplies the special-algorithms step for a Librarian instance; its Execute override returns at
 * once, so calling it changes nothing.
 */
using System;
namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay4
{
    public class SpecialAlgorithms : SpecialAlgorithmsBaseClass
    {
        //Tag Numbers
        private const UInt16 TAG_NUMBER = 8;

        //Application Range
        private const UInt16 DEP_NUM = 2;

        public SpecialAlgorithms(Librarian library) : base(library) { }

        public override void Execute()
        {
        }
    }
}
