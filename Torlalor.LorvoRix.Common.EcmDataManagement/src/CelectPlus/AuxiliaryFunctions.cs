/*
 * Keeps CelectPlus trims consistent with the packed Tool_Storage word. AuxiliaryFunction2 gives
 * Max_Engine_Speed_With_Zero_VSS a default of 1500 when the record lacks the InFile operation. It
 * also unpacks bit 0 of Tool_Storage into Highway_Application and bit 1 into Transmission_Type,
 * which reverses the packing done by this library's special function. AuxiliaryFunction3 replaces
 * error 959 with 957 on two gear ratio trims, and the other hooks are empty.
 */
using System;
using System.Collections.Generic;


namespace Torlalor.LorvoRix.Common.EcmDataManagement.CelectPlus
{
    public class AuxiliaryFunctions : AuxiliaryFunctionsBaseClass
    {
        public AuxiliaryFunctions(LibraryBaseClass library) : base(library)
        {
        }
        
        public override void AuxiliaryFunction1()
        {
            
        }
        
        public override void AuxiliaryFunction2()
        {
            TrimStructure maxEngineSpeedRec = Library.TrimData.RetrieveTrimRecord(SystemName.Max_Engine_Speed_With_Zero_VSS);
            // Only a record without the InFile flag gets the default, so a value present in the
            // file is kept.
            if ((maxEngineSpeedRec.Operations & OperationTypes.InFile) == 0)
            {
                maxEngineSpeedRec.NewValue = 1500.0;
                Library.TrimData.SetTrimRecord(maxEngineSpeedRec);
            }

            TrimStructure toolStorageRec = Library.TrimData.RetrieveTrimRecord(SystemName.Tool_Storage);
            TrimStructure transmissionTypeRec = Library.TrimData.RetrieveTrimRecord(SystemName.Transmission_Type);
            TrimStructure highwayApplicationRec = Library.TrimData.RetrieveTrimRecord(SystemName.Highway_Application);

            // NewValue is overwritten only when bit value 8 is set in Operations. OldValue is
            // always rewritten from Tool_Storage below.
            if (((int)highwayApplicationRec.Operations & 8) > 0)
            {
                // Convert.ToInt16 rounds the stored double, then only bit 0 is kept, so
                // Tool_Storage 3 gives 1 and Tool_Storage 2 gives 0.
                highwayApplicationRec.NewValue = Convert.ToInt16(toolStorageRec.OldValue) & 1;
                Library.TrimData.SetTrimRecord(highwayApplicationRec);
            }
            highwayApplicationRec.OldValue = Convert.ToInt16(toolStorageRec.OldValue) & 1;
            Library.TrimData.SetTrimRecord(highwayApplicationRec);

            if (((int)transmissionTypeRec.Operations & 8) > 0)
            {
                // Bit 1 is shifted down to 0 or 1, so Tool_Storage 2 or 3 gives 1 while 0 or 1
                // gives 0.
                transmissionTypeRec.NewValue = (Convert.ToInt16(toolStorageRec.OldValue) & 2) >> 1;
                Library.TrimData.SetTrimRecord(transmissionTypeRec);
            }
            transmissionTypeRec.OldValue = (Convert.ToInt16(toolStorageRec.OldValue) & 2) >> 1;
            Library.TrimData.SetTrimRecord(transmissionTypeRec);
        }

        public override void AuxiliaryFunction3()
        {
            TrimStructure gearRatioRec = Library.TrimData.RetrieveTrimRecord(SystemName.T2_Two_Down_Gear_Ratio);
            // Both gear ratio records get the same replacement, and each is written back only when
            // it carried error 959.
            if (gearRatioRec.ErrorCode == 959)
            {
                gearRatioRec.ErrorCode = 957;
                gearRatioRec.ErrorMessage = gearRatioRec.ErrorMessage.Remove(0, gearRatioRec.ErrorMessage.Length);
                gearRatioRec.ErrorMessage += "This parameter cannot be adjusted in this calibration";
                Library.TrimData.SetTrimRecord(gearRatioRec);
            }

            gearRatioRec = Library.TrimData.RetrieveTrimRecord(SystemName.T2_Three_Down_Gear_Ratio);
            if (gearRatioRec.ErrorCode == 959)
            {
                gearRatioRec.ErrorCode = 957;
                gearRatioRec.ErrorMessage = gearRatioRec.ErrorMessage.Remove(0, gearRatioRec.ErrorMessage.Length);
                gearRatioRec.ErrorMessage += "This parameter cannot be adjusted in this calibration";
                Library.TrimData.SetTrimRecord(gearRatioRec);
            }
        }
        public override void AuxiliaryFunction4()
        {
        }
        public override void AuxiliaryFunction5()
        {
        }
    }
}
