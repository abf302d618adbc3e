
/*
 * Supplies the required-calculations step for a Librarian; Execute does no calculation and always
 * reports success by returning true.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay4
{
    public class RequiredCalculations : RequiredCalculationsBaseClass
    {       
        public RequiredCalculations(Librarian library) : base(library) { }

        public override bool Execute()
        {
            return true;
        }
        
    }
}
