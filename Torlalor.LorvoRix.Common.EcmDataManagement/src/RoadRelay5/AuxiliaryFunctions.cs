/*
 * RoadRelay 5 overrides of the auxiliary-function hooks. Only the first hook does any work: it
 * disables the fuel adjustment trim for early software phases.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.RoadRelay5
{
    /// <summary>
    /// This class provides RoadRelay 5 specific algorithms.
    /// </summary>
    public class AuxiliaryFunctions : AuxiliaryFunctionsBaseClass
    {
        public const int VERSION_5052 = 83887362;

        public AuxiliaryFunctions(LibraryBaseClass library)
            : base(library)
        {
        }

        public override void AuxiliaryFunction1()
        {
            // The comparison is inclusive, so VERSION_5052 itself and every lower phase get the
            // trim disabled.
            if (this.Library.SoftwarePhase <= VERSION_5052)
            {
                DisableTrim(SystemName.Fuel_Adjustment_Factor);   // Function in 5052 to disable this parameter
            }
        }

        public override void AuxiliaryFunction2() 
        {
        }

        public override void AuxiliaryFunction3() 
        {
        }

        public override void AuxiliaryFunction4() 
        {
        }

        public override void AuxiliaryFunction5() 
        {
        }
    }
}
