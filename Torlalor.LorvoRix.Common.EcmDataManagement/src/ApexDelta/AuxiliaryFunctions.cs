/*
 * Adjusts which feature and trim records are available and keeps one feature from being turned
 * off. AuxiliaryFunction1 reads the library's SoftwarePhase and disables records by phase. Bits 24
 * to 31 form phase3 and bits 16 to 23 form phase2, and the high nibble of the low byte is compared
 * with 0x20. AuxiliaryFunction2 makes Alternate_AFC_Fueling_Table_Enable one-way: it writes the
 * feature back enabled whenever a request would clear it. The other three hooks are empty
 * overrides.
 */
using System;
using System.Collections.Generic;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.ApexDelta
{
    public class AuxiliaryFunctions : AuxiliaryFunctionsBaseClass
    {
        #region CONSTANTS

        private const long PHASE_3_MASK = 0xFF000000;
        private const long PHASE_2_MASK = 0x00FF0000;
        private const long DELTA_AUTOMOTIVE_MASK = 0xF0;
        private const long PHASE_DELTA_AUTOMOTIVE = 0x20;

        #endregion

        public AuxiliaryFunctions(LibraryBaseClass library) : base(library)
        {
        }

        public override void AuxiliaryFunction1()
        {
            DisableTrim(SystemName.Fuel_Used_Adjustment_Factor);
            DisableTrim(SystemName.Trip_Average_Tank_Fuel_Economy); // OBE

            DisableFeature(SystemName.Alternate_AFC_Fueling_Table_Enable);

            // Only the upper nibble of the low byte counts, so a phase whose low byte is 0x25
            // matches while 0x35 does not.
            if ((Library.SoftwarePhase & DELTA_AUTOMOTIVE_MASK) == PHASE_DELTA_AUTOMOTIVE)
            {
                DisableFeature(SystemName.EB_Rate_Limit_Enable);
                DisableTrim(SystemName.EB_Max_Level_Step);
            }

            // Example: SoftwarePhase 0x09020025 gives phase3 9 and phase2 2. It also passes the
            // check above, skips the adaptive cruise block and disables the load-based speed
            // control records below.
            UInt16 phase3 = (UInt16)((Library.SoftwarePhase & PHASE_3_MASK) >> 24);
            UInt16 phase2 = (UInt16)((Library.SoftwarePhase & PHASE_2_MASK) >> 16);

            // Any phase3 of 9 or more with phase2 0 disables adaptive cruise, so phase3 10 with
            // phase2 0 is caught but phase3 10 with phase2 1 is not.
            if (phase3 >= 9 && phase2 < 1)
            {
                DisableFeature(SystemName.Adaptive_Cruise_Control_Enable);
                DisableTrim(SystemName.Adaptive_Cruise_Control_Recovery);
            }

            if (phase3 == 9 && phase2 < 3)
            {
                DisableFeature(SystemName.LoadBased_Speed_Control);
            }
            if (phase3 == 9 && phase2 < 3)
            {
                DisableTrim(SystemName.LBSC_High_RPM_Breakpoint);
                DisableTrim(SystemName.LBSC_Low_RPM_Breakpoint);
            }
       }
        
        public override void AuxiliaryFunction2()
        {
            Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Bottom_Droop_Width);
            Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Start_Braking_Speed_Delta);
            Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Max_Braking_Speed_Delta);

            FeatureStructure LongTermFuelImageEOTFeatureNameRec = Library.FeatureData.RetrieveFeatureRecord(SystemName.Alternate_AFC_Fueling_Table_Enable);

            // When the request is off but the stored value is on, NewValue is forced back to true
            // with error code 4. The old message is emptied before the fixed text is appended, so
            // the text replaces it.
            if ((LongTermFuelImageEOTFeatureNameRec.DesiredValue == false) && (LongTermFuelImageEOTFeatureNameRec.OldValue == true))
            {
                LongTermFuelImageEOTFeatureNameRec.NewValue = true;
                LongTermFuelImageEOTFeatureNameRec.ErrorCode = 4;
                LongTermFuelImageEOTFeatureNameRec.ErrorMessage = LongTermFuelImageEOTFeatureNameRec.ErrorMessage.Remove(0, LongTermFuelImageEOTFeatureNameRec.ErrorMessage.Length);
                LongTermFuelImageEOTFeatureNameRec.ErrorMessage += "Once Enabled, this parameter cannot be Disabled";

                Library.FeatureData.SetFeatureRecord(LongTermFuelImageEOTFeatureNameRec);
            }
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
