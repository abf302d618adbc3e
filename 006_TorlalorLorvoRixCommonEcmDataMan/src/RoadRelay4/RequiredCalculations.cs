using Torlalor.LorvoRix.Common.LoggingManagement.DataTrace;
using Torlalor.LorvoRix.Common.EcmDataManagement.Database;
using Torlalor.LorvoRix.Common.ExceptionManagement;
using PCLWrapper;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay4
{
    public class RequiredCalculations : RequiredCalculationsBaseClass
    {       
        public RequiredCalculations(Librarian library) : base(library) { }

        /// <summary>
        /// Always reports success, as this product has no required calculation.
        /// </summary>
        public override bool Execute()
        {
            return true;
        }
        
    }
}
