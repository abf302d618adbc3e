

/*
 * Provides the required-calculations step for this library; Execute does no work and always
 * returns true.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.DakotaEnforcerEcho2
{
    public class RequiredCalculations : RequiredCalculationsBaseClass
    {
        #region Public Methods

        public RequiredCalculations(Librarian library)
            : base(library)
        {

        }

        public override bool Execute()
        {
            return true;
        }

        #endregion
    }
}
