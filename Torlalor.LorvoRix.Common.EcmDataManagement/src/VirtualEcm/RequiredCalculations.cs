/*
 * Virtual ECM required-calculations step; Execute does no work and always reports success.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.VirtualEcm
{
    public class RequiredCalculations : RequiredCalculationsBaseClass
    {
        public RequiredCalculations(Librarian library)
            : base(library)
        {
        }

        public override bool Execute()
        {
            return true;
        }
    }
}
