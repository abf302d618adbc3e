/*
 * Derives three vehicle speed trims and writes each back as NewValue, from axle ratio, tire size,
 * shaft teeth, sensor type and engine speed sensor trims. Teeth_Per_Interrupt is computed first
 * because VSS_Tailshaft_Degrees divides by it, while Cruise_RSG_Gain does not depend on it. The
 * gain multiplier and the ESS values are read from OldValue, and the other inputs come from
 * NewValue.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.ApexDelta
{
    public class RequiredCalculations : RequiredCalculationsBaseClass
    {
        private enum VSSType : int
        {
            None = 0,
            Magnetic = 1,
            MiniGen = 2,
            Tachograph = 3,
            DatalinkTailshaft = 4,
            DatalinkRoadSpeed = 5,
        }

        public RequiredCalculations(Librarian library) : base(library)
        {
        }

        public override bool Execute()
        {
            TrimStructure rearAxleRatioRec, shaftTeethRec, tireSizeRec, vssTypeRec, rsgGainMultRec, teethPerCamRevRec, teethPerSampleRec;
            TrimStructure teethPerInterruptRec, rsgGainRec, tailshaftDegreesRec;
            double teethPerInterrupt = 0.0;

            // Start with the required fields.
            rearAxleRatioRec = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Low);
            shaftTeethRec = Library.TrimData.RetrieveTrimRecord(SystemName.Number_of_Shaft_Teeth);
            tireSizeRec = Library.TrimData.RetrieveTrimRecord(SystemName.Tire_Size);
            vssTypeRec = Library.TrimData.RetrieveTrimRecord(SystemName.RSC_Sensor_Type);
            rsgGainMultRec = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_RSG_Gain_Mult);
            teethPerCamRevRec = Library.TrimData.RetrieveTrimRecord(SystemName.ESS_Teeth_Per_Cam_Rev);
            teethPerSampleRec = Library.TrimData.RetrieveTrimRecord(SystemName.ESS_Teeth_Per_Sample);

            // Calculate Teeth_Per_Interrupt
            switch ((VSSType)(int)vssTypeRec.NewValue)
            {
                case VSSType.None:
                case VSSType.DatalinkRoadSpeed:
                    teethPerInterrupt = 0.0;
                    break;
                case VSSType.Magnetic:
                case VSSType.Tachograph:
                case VSSType.DatalinkTailshaft:
                    // The result is truncated to a whole number. Shaft teeth 16, tire size 500 and
                    // ratio 3.55 give 28400 / 3000 = 9.47, which is stored as 9.
                    teethPerInterrupt = (int)(shaftTeethRec.NewValue * tireSizeRec.NewValue * rearAxleRatioRec.NewValue / 3000.0);
                    break;
                case VSSType.MiniGen:
                    // Uses a fixed 30 teeth in place of the shaft teeth trim. Tire 500 and ratio
                    // 3.55 give 17.75, which is stored as 17.
                    teethPerInterrupt = (int)(30.0 * tireSizeRec.NewValue * rearAxleRatioRec.NewValue / 3000.0);
                    break;
            }

            // Calculate Cruise_RSG_Gain
            double rsgGain = rearAxleRatioRec.NewValue * tireSizeRec.NewValue * rsgGainMultRec.OldValue / 60.0;

            // Calculate VSS_Tailshaft_Degrees
            double tailshaftDegrees;
            // Teeth per interrupt is 0 for a datalink road speed sensor, for no sensor, or when
            // truncation leaves a small product at 0. Dividing by it would divide by zero, so the
            // result is set to 0 instead.
            if (teethPerInterrupt == 0.0)
            {
                tailshaftDegrees = 0.0;
            }
            else
            {
                tailshaftDegrees = 2.0 * teethPerSampleRec.OldValue * shaftTeethRec.NewValue / (teethPerCamRevRec.OldValue * teethPerInterrupt);
            }

            teethPerInterruptRec = Library.TrimData.RetrieveTrimRecord(SystemName.Teeth_Per_Interrupt);
            rsgGainRec = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_RSG_Gain);
            tailshaftDegreesRec = Library.TrimData.RetrieveTrimRecord(SystemName.VSS_Tailshaft_Degrees);

            teethPerInterruptRec.NewValue = teethPerInterrupt;
            rsgGainRec.NewValue = rsgGain;
            tailshaftDegreesRec.NewValue = tailshaftDegrees;

            Library.TrimData.SetTrimRecord(teethPerInterruptRec);
            Library.TrimData.SetTrimRecord(rsgGainRec);
            Library.TrimData.SetTrimRecord(tailshaftDegreesRec);

            return true;
        }
    }
}
