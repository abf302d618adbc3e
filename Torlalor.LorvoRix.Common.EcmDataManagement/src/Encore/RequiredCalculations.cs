/*
 * Encore required-calculation step; Execute reads and writes no trim or feature records and always
 * returns true, so this stage always reports success.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Encore {
    public class RequiredCalculations : RequiredCalculationsBaseClass {
        private enum VSSType {
            vssNONE,
            vssMAGNETIC,
            vssOTHER,
            vssTACHOGRAPH,
            vssDATALINK_TAILSHAFT,
            vssDATALINK_ROADSPEED
        };

        public RequiredCalculations(Librarian library) : base(library) { }

        public override bool Execute() {
            return true;
        }
    }
}
