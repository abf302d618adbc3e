/*
 * Decides which Echo settings stay visible from the librarian's software phase. The first
 * auxiliary function always hides cruise auto resume. It then splits the phase into a major
 * number, a minor number and a four-bit field, and hides two more settings for early 1.5 phases.
 * The other four auxiliary functions have empty bodies.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Echo
{
    /// <summary>
    /// Hides Echo settings the software phase cannot take.
    /// </summary>
    public class AuxiliaryFunctions : AuxiliaryFunctionsBaseClass
    {
        private const uint PHASE_0_MASK = 0xff000000;
        private const uint PHASE_1_MASK = 0x00ff0000;
        /// <summary>
        /// Covers only bits 8-11, not the whole second-lowest byte.
        /// </summary>
        private const uint PHASE_2_MASK = 0x00000F00;

        public AuxiliaryFunctions(LibraryBaseClass library) : base(library) { }

        public override void AuxiliaryFunction1()
        {
            // Cruise auto resume is hidden on every phase.
            this.DisableFeature(SystemName.Cruise_Control_Auto_Resume_Enable);
            // For example, phase 0x01050300 gives major 1, minor 5 and 3 from bits 8-11, so both
            // settings below are hidden; 0x01050400 keeps them.
            uint majorRevision  = (uint)((Library.SoftwarePhase & PHASE_0_MASK) >> 24);
            uint minorRevision  = (uint)((Library.SoftwarePhase & PHASE_1_MASK) >> 16);
            uint minorRevision2 = (uint)((Library.SoftwarePhase & PHASE_2_MASK) >> 8);
            // Only 1.5 phases with bits 8-11 below 4 lose these two; 1.4 and 1.6 keep them.
            if (majorRevision == 1 && minorRevision == 5 && minorRevision2 < 4)
            {
                this.DisableTrim(SystemName.RMG_User_Entered_Accel_Reference);
                this.DisableFeature(SystemName.Clutch_Switch_Inversion);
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
