/*
 * Disables parameters and rewrites a few values for the Encore library. AuxiliaryFunction1 always
 * disables the alternate fueling table. It then splits SoftwarePhase into byte and nibble fields
 * with the masks below and disables further features and trims by those fields and by module id.
 * AuxiliaryFunction2 keeps that fueling table on if it was already on, then flips Governor_Type in
 * both its new and old values, exactly as functions 3 and 4 do.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.Encore {
   public class AuxiliaryFunctions : AuxiliaryFunctionsBaseClass {
      /// <summary>
      /// SoftwarePhase is read as fields: bits 24-31 give the major revision and bits 16-23 the
      /// minor, through these two masks.
      /// </summary>
      private const uint PHASE_0_MASK = 0xff000000;

      private const uint PHASE_1_MASK = 0x00ff0000;

      /// <summary>
      /// Bits 4-7 of SoftwarePhase, masked here, must equal 0xe0 for the four parameters in the
      /// first check to stay enabled.
      /// </summary>
      private const uint PHASE_ENFORCER_MASK = 0xf0;

      private const uint PHASE_ENFORCER = 0xe0;

      public AuxiliaryFunctions(LibraryBaseClass library) : base(library) {
      }

      /// <summary>
      /// The same parameter may be disabled by more than one check below; the end state is every
      /// trim and feature matched by any check.
      /// </summary>
      public override void AuxiliaryFunction1() {
         // This feature must be disable for the updateSOFT
         DisableFeature(SystemName.Alternate_AFC_Fueling_Table_Enable);

         //Only call out the following 2 parameters where the phase is 224, The phase enforcer = 224, 
         //it would be phase 7.0.0 and under 
         if ((Library.SoftwarePhase & PHASE_ENFORCER_MASK) != PHASE_ENFORCER) {
            //These two parameters don't exist at this phase 
            DisableTrim(SystemName.PWM_Frequency);

            DisableTrim(SystemName.Accelerator_Interlock_Switch_Mux_Address);

            //below don't exist in less than phase 224
            //they were introduced in 224 or later
            DisableFeature(SystemName.Accelerator_Interlock_Switch);
            DisableFeature(SystemName.EPF_Shutdown_Override_Enable);
         }

         //major 7 minor 0.x
         uint minorRevision = (uint)((Library.SoftwarePhase & PHASE_1_MASK) >> 16);

         //major revision
         uint majorRevision = (uint)((Library.SoftwarePhase & PHASE_0_MASK) >> 24);

         //in phase 7.0 and 7.1 the min value was 1250
         if ((majorRevision == 7 && minorRevision < 3) || majorRevision < 7) {
            // Example: phase 0x07020000 gives major 7, minor 2, so this trim is disabled;
            // 0x07030000 keeps it.
            DisableTrim(SystemName.Idle_Shutdown_Loading_Threshold);
         }

         //CM550 Accelerator Interlock Enable is disabled
         if (Library.ModuleId == EcmId.CM550) {
            DisableFeature(SystemName.Accelerator_Interlock_Enable);
         }

         //SYSTN_LFTS_SSF_IS_USED trim added in 7.1.10
         if (Library.ModuleId != EcmId.CM550) {
            // Every module other than CM550 loses these whatever the phase; CM550 instead loses
            // Accelerator_Interlock_Enable and keeps these unless the phase test below disables
            // its FIW ones.
            DisableFeature(SystemName.Light_Fuel_Enable);
            // FIW parameters added in 7.4.7
            DisableFeature(SystemName.FIW_Enable);
            DisableTrim(SystemName.FIW_PTO_Load_Threshold);
            DisableTrim(SystemName.FIW_Desired_Reference_Speed);
            DisableTrim(SystemName.FIW_Force_Inactive);
         }

         // Bits 8-11 and bits 0-3 of SoftwarePhase, used only by the FIW and RMG test below.
         uint minorAndBuildRevision = (uint)((Library.SoftwarePhase & 0xf00) >> 8);

         uint buildRevision = (uint)(Library.SoftwarePhase & 0xf);

         // Example: 0x070403E7 gives major 7, minor 4, bits 8-11 = 3, build 7, so nothing here is
         // disabled; 0x070402E7 or 0x07040006 disables FIW and RMG.
         if (majorRevision < 7 || (majorRevision == 7 && minorRevision < 4) || (majorRevision == 7 && minorRevision == 4 && buildRevision < 7) 
                 || (majorRevision == 7 && minorRevision == 4 && minorAndBuildRevision < 3 && buildRevision == 7)) {
            //FIW parameters added in 7.4.7
            DisableTrim(SystemName.FIW_Desired_Reference_Speed);
            DisableFeature(SystemName.FIW_Enable);
            DisableTrim(SystemName.FIW_PTO_Load_Threshold);
            DisableTrim(SystemName.FIW_Desired_Reference_Speed);
            DisableTrim(SystemName.FIW_Force_Inactive);

            //RMG parameters added in 7.4.7
            DisableFeature(SystemName.RMG_Enable);
            DisableTrim(SystemName.RMG_User_Entered_Accel_Reference);
            DisableTrim(SystemName.HSG_Droop_Select);
            DisableTrim(SystemName.HSG_Isochronous_Speed);
         }
      }

      /// <summary>
      /// A feature already enabled on the module is forced back on with error code 4, whatever new
      /// value was requested.
      /// </summary>
      public override void AuxiliaryFunction2() {
         FeatureStructure feature = Library.FeatureData.RetrieveFeatureRecord(
               SystemName.Alternate_AFC_Fueling_Table_Enable);

         if (feature.OldValue == true) {
            feature.NewValue = true;
            feature.ErrorCode = 4;
            feature.ErrorMessage = feature.ErrorMessage.Remove(0, feature.ErrorMessage.Length);
            feature.ErrorMessage += "Once Enabled, this parameter cannot be Disabled";
            Library.FeatureData.SetFeatureRecord(feature);
         }

         TrimStructure trim = Library.TrimData.RetrieveTrimRecord(SystemName.Governor_Type);

         // Flip rule shared with functions 3 and 4: 1 becomes 0 and any other value becomes 1, so
         // a 2 turns into 1 and then 0 over two calls.
         if (trim.NewValue == 1)
            trim.NewValue = 0;
         else
            trim.NewValue = 1;

         if (trim.OldValue == 1)
            trim.OldValue = 0;
         else
            trim.OldValue = 1;

         Library.TrimData.SetTrimRecord(trim);
      }

      public override void AuxiliaryFunction3() {
         TrimStructure trim = Library.TrimData.RetrieveTrimRecord(SystemName.Governor_Type);

         if (trim.NewValue == 1)
            trim.NewValue = 0;
         else
            trim.NewValue = 1;

         if (trim.OldValue == 1)
            trim.OldValue = 0;
         else
            trim.OldValue = 1;

         Library.TrimData.SetTrimRecord(trim);
      }

      public override void AuxiliaryFunction4() {
         TrimStructure trim = Library.TrimData.RetrieveTrimRecord(SystemName.Governor_Type);

         if (trim.NewValue == 1)
            trim.NewValue = 0;
         else
            trim.NewValue = 1;

         if (trim.OldValue == 1)
            trim.OldValue = 0;
         else
            trim.OldValue = 1;

         Library.TrimData.SetTrimRecord(trim);
      }

      /// <summary>
      /// No action for this library.
      /// </summary>
      public override void AuxiliaryFunction5() {
      }
   }
}
