/*
 * Derives this family's vehicle speed constants from the current trim records and writes each
 * result back through ChangeTrimValue. Execute reads its inputs first, then computes the two gain
 * ratios, and then lets the speed sensor type pick how the pulse count, GR constant and road speed
 * constant are formed. The remaining values are computed from those. Results whose divisor is zero
 * are skipped, so those records keep whatever value they already held.
 */
namespace Torlalor.LorvoRix.Common.EcmDataManagement.CelectPlus
{
    /// <summary>
    /// Works out this family's vehicle speed constants; the results are written even when they are
    /// zero.
    /// </summary>
    public class RequiredCalculations : RequiredCalculationsBaseClass
    {
        public RequiredCalculations(Librarian library) : base(library)
        {
        }
        /// <summary>
        /// Always returns true; a zero input yields zero results or skipped writes rather than a
        /// false return.
        /// </summary>
        public override bool Execute()
        {
            double cruiseRSGGain, engineVSSRatio, pulsesPerInterrupt, pulsesPerTenthMile;
            double vssMaxTime, vssMinTime, grConstant, tpsErCon, roadSpeedConstant;

            // Start with the required fields.
            double rearAxleRatio = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio).NewValue;
            double tireSize = Library.TrimData.RetrieveTrimRecord(SystemName.Tire_Size).NewValue;
            double vssType = Library.TrimData.RetrieveTrimRecord(SystemName.RSC_Sensor_Type).NewValue;
            double teethPerRev = Library.TrimData.RetrieveTrimRecord(SystemName.Teeth_Per_Rev).NewValue;
            double PROG_SHF_CRVE_MAX_VSS_RPM = Library.TrimData.RetrieveTrimRecord(SystemName.Prog_Shift_Curve_Max_Vss_RPM).NewValue;
            double PROG_SHF_CRVE_ZERO_VSS_RPM = Library.TrimData.RetrieveTrimRecord(SystemName.Prog_Shift_Curve_Zero_Vss_RPM).NewValue;
            double progShfMaxVss = Library.TrimData.RetrieveTrimRecord(SystemName.Prog_Shift_Max_Vehicle_Speed).NewValue;
            double cruiseRSGGainMult = Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_RSG_Gain_Mult).NewValue;
            double VSS_HI_ERR_LIM = Library.TrimData.RetrieveTrimRecord(SystemName.VSS_High_Error_Limit).NewValue;
            double timer1Resolution = Library.TrimData.RetrieveTrimRecord(SystemName.Timer1_Resolution).NewValue;
        
            // Calculate Cruise_RSG_Gain
            cruiseRSGGain = (rearAxleRatio * tireSize * cruiseRSGGainMult) / 60.0;
            // For example, rear axle ratio 4, tire size 500 and multiplier 1 give 2000 / 60 =
            // 33.33.
            ChangeTrimValue(SystemName.Cruise_RSG_Gain, cruiseRSGGain);
 
            // Calculate Engine_VSS_Ratio 
            engineVSSRatio = (rearAxleRatio * tireSize) / 60.0;
            // This is the same ratio as Cruise_RSG_Gain without the multiplier.
            ChangeTrimValue(SystemName.Engine_VSS_Ratio , engineVSSRatio);

            // The sensor type is cast to int, so a fractional value is truncated before matching;
            // 0 and any unlisted type zero all three constants.
            switch ((int)vssType)
            {
                case 0:
                    {
                        // Calculate Teeth_Per_Interrupt
                        pulsesPerInterrupt = 0;
                        // Calculate GR_Constant
                        grConstant = 0;
                        // Calculate Road_Speed_Constant
                        roadSpeedConstant = 0;
                        break;
                    }
                // The product is cast to uint and divided by 3000 as an integer, so the fraction
                // is dropped: 4.1 × 500 × 16 = 32800 gives 10, and a product below 3000 gives 0.
                case 1:
                    {
                        // Calculate Teeth_Per_Interrupt
                        pulsesPerInterrupt = (uint)(rearAxleRatio * tireSize * teethPerRev) / 3000;
                        // Calculate GR_Constant
                        grConstant = (pulsesPerInterrupt != 0.0) ? (2 * teethPerRev) / (24 * pulsesPerInterrupt) : 0;
                        // Calculate Road_Speed_Constant
                        roadSpeedConstant = 3600000000.0 / (rearAxleRatio * tireSize * teethPerRev *  timer1Resolution);
                        // Scaled by 256 and then by the pulse count, so roadSpeedConstant grows in
                        // step with pulsesPerInterrupt.
                        roadSpeedConstant = roadSpeedConstant * 256;
                        roadSpeedConstant = roadSpeedConstant * pulsesPerInterrupt;
                        break;
                    }
                // 30720000 × 30 = 921600000 still fits in an int before the division by the timer
                // resolution.
                case 2:
                    {
                        // Calculate Teeth_Per_Interrupt
                        pulsesPerInterrupt = 30;
                        // Calculate GR_Constant
                        grConstant = 60000.0 / (24 * pulsesPerInterrupt * tireSize * rearAxleRatio);
                        // Calculate Road_Speed_Constant
                        roadSpeedConstant = 30720000 * pulsesPerInterrupt / timer1Resolution;
                        // The mini-generator always uses 30 pulses.
                        break;
                    }
                default:
                    {
                        // Calculate Teeth_Per_Interrupt
                        pulsesPerInterrupt = 0;
                        // Calculate GR_Constant
                        grConstant = 0;
                        // Calculate Road_Speed_Constant
                        roadSpeedConstant = 0;
                        break;
                    }
            }
            // All three are written even when they are zero, which overwrites any earlier value.
            ChangeTrimValue(SystemName.Teeth_Per_Interrupt, pulsesPerInterrupt);
            ChangeTrimValue(SystemName.GR_Constant, grConstant);
            ChangeTrimValue(SystemName.Road_Speed_Constant, roadSpeedConstant);
            
            // Calculate Prog_Shift_Curve_Slope
            if (progShfMaxVss != 0.0)
            {
                 // The slope is the rpm rise per unit of maximum speed, e.g. (2000 − 1200) / 80 =
                 // 10.
                 tpsErCon = ((PROG_SHF_CRVE_MAX_VSS_RPM) - (PROG_SHF_CRVE_ZERO_VSS_RPM)) / (progShfMaxVss);
                ChangeTrimValue(SystemName.Prog_Shift_Curve_Slope, tpsErCon);
            }
            
            // Calculate Pulses_Per_Tenth_Mile
            if (pulsesPerInterrupt != 0.0)
            {
                // This is written only when pulsesPerInterrupt is nonzero, e.g. 32800 / (10 × 10)
                // = 328.
                pulsesPerTenthMile = ( rearAxleRatio * tireSize * teethPerRev ) / (10 * (pulsesPerInterrupt));
                ChangeTrimValue(SystemName.Pulses_Per_Tenth_Mile, pulsesPerTenthMile);
            }

            // Calculate VSS_MAX_TIME
            vssMaxTime = roadSpeedConstant / 512.0 ;
            // Unlike the guarded results, this is always written and becomes 0 when
            // roadSpeedConstant is 0.
            ChangeTrimValue(SystemName.VSS_Max_Time, vssMaxTime);

            // Calculate VSS_MIN_TIME
            if (VSS_HI_ERR_LIM != 0.0)
            {
                // This is skipped when the high error limit is 0, leaving the old VSS_Min_Time in
                // place.
                vssMinTime = roadSpeedConstant / (256 * (VSS_HI_ERR_LIM));
                ChangeTrimValue(SystemName.VSS_Min_Time, vssMinTime);
            }

            return true;
        }

        /// <summary>
        /// Overwrites only NewValue and writes the whole record back.
        /// </summary>
        private void ChangeTrimValue(SystemName systemName, double val)
        {
            // Only NewValue changes; the error code, message and operations of the fetched record
            // go back unchanged.
            TrimStructure trimRec = Library.TrimData.RetrieveTrimRecord(systemName);
            trimRec.NewValue = val;
            Library.TrimData.SetTrimRecord(trimRec);
        }
    }
}
