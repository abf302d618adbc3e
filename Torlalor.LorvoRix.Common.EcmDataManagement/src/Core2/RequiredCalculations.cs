/*
 * Core2 hook for required calculations: the constructor only hands the library to the base class,
 * and Execute does no work and always returns true.
 */
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Core2
{
    public class RequiredCalculations : RequiredCalculationsBaseClass
    {
        public RequiredCalculations(Librarian library) : base(library)
        {
        }

        public override bool Execute()
        {
           return true;
        }
    }
}
