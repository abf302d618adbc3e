using Torlalor.LorvoRix.Common.EcmDataManagement;


namespace Torlalor.LorvoRix.Common.EcmDataManagement.Echo
{
    public class RequiredCalculations : RequiredCalculationsBaseClass
    {
        private enum VSSType { vssNONE, vssMAGNETIC, vssOTHER, vssTACHOGRAPH, vssDATALINK_TAILSHAFT, vssDATALINK_ROADSPEED, vssJ1939_TACHOGRAPH };

        public RequiredCalculations(Librarian library) : base(library) { }

        //Called MEASURED Tailshaft Teeth Per Rev (10070) RRULE activity
        //At the end of this routine the Tailshaft Teeth Per Rev trim record should contain a value that is 
        //either legacy or adjusted (artifical)
        public override bool Execute()
        {
            //we need to refer to settings that we don't want to bin compare, but could be needed for future calcs
            TrimStructure Rear_Axle_Ratio_Low = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Low);
            TrimStructure Number_of_Shaft_Teeth = Library.TrimData.RetrieveTrimRecord(SystemName.Number_of_Shaft_Teeth);
            TrimStructure Tire_Size = Library.TrimData.RetrieveTrimRecord(SystemName.Tire_Size);
            TrimStructure artRefPeriod = Library.TrimData.RetrieveTrimRecord(SystemName.Teeth_Per_Interrupt);
            TrimStructure sumsPerCyl = Library.TrimData.RetrieveTrimRecord(SystemName.Sums_Per_Cylinder);
            TrimStructure numCylinders = Library.TrimData.RetrieveTrimRecord(SystemName.Engine_Cylinders);
            TrimStructure vssSensorType = Library.TrimData.RetrieveTrimRecord(SystemName.RSC_Sensor_Type);
            TrimStructure Periods_Per_Sum = Library.TrimData.RetrieveTrimRecord(SystemName.Periods_Per_Sum);

            double roadSpeedScalingFactor;
            // For every type except 2 the shaft teeth value is written back unchanged.
            double tailshaftTeethPerRev = (double)Number_of_Shaft_Teeth.NewValue;

            //Legacy Calcs
            switch ((VSSType)vssSensorType.NewValue)
            {
                case VSSType.vssNONE:
                    //no statement here, because we don't have to set either Required Calc here...unlike J1587_TACHOGRAPH
                    roadSpeedScalingFactor = 0.0;
                    break;
                case VSSType.vssMAGNETIC:
                case VSSType.vssDATALINK_TAILSHAFT:
                    // Truncated to a whole number; for example, 500 × 4.0 × 16 / 3600 = 8.89 gives
                    // 8.
                    roadSpeedScalingFactor = (int)(Tire_Size.NewValue * Rear_Axle_Ratio_Low.NewValue * (double)tailshaftTeethPerRev / 3600.0);
                    //this works as long as both values are whole numbers
                    double artRefPeriod1 = (2.0 * tailshaftTeethPerRev) / (roadSpeedScalingFactor * (double)sumsPerCyl.NewValue * (double)numCylinders.NewValue);
                    break;
                case VSSType.vssOTHER:
                    roadSpeedScalingFactor = (int)(Tire_Size.NewValue * Rear_Axle_Ratio_Low.NewValue * (double)tailshaftTeethPerRev / 3600.0);
                    double artRefPeriod2 = (2.0 * tailshaftTeethPerRev) / (roadSpeedScalingFactor * (double)sumsPerCyl.NewValue * (double)numCylinders.NewValue);
                    //Redefine Tailshaft Teeth Per Rev to never to be less then 30,000.0/(Tire Size*Rear Axle Ratio Low)
                    //to guarantee an artificial (adjusted) range
                    //Calculated Minimum Tailshaft Teeth Per Rev
                    tailshaftTeethPerRev = System.Math.Max(tailshaftTeethPerRev, 30000.0 / (Tire_Size.NewValue * Rear_Axle_Ratio_Low.NewValue));
                    break;
                case VSSType.vssTACHOGRAPH:
                    roadSpeedScalingFactor = 1.0;
                    double artRefPeriod3 = ((double)Periods_Per_Sum.NewValue * tailshaftTeethPerRev) / (60.0 * roadSpeedScalingFactor);
                    break;
                case VSSType.vssJ1939_TACHOGRAPH:
                    roadSpeedScalingFactor = 1.0;
                    break;
                default:
                    //error condition cannot occur
                    roadSpeedScalingFactor = 0.0;
                    break;
            }

            //set the ECM Tailshaft Teeth
            Number_of_Shaft_Teeth.NewValue = tailshaftTeethPerRev;
            // The Teeth_Per_Interrupt record receives the road speed scaling factor, not any of
            // the period values computed above.
            artRefPeriod.NewValue = roadSpeedScalingFactor;
            Library.TrimData.SetTrimRecord(Number_of_Shaft_Teeth);
            Library.TrimData.SetTrimRecord(artRefPeriod);

            //---------------------------------------------------------------
            TrimStructure High = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_High);
            TrimStructure TwoSpeed = Library.TrimData.RetrieveTrimRecord(SystemName.Rear_Axle_Ratio_Switch);
            // A single-speed axle always gets high equal to low, written before the clutch and IAH
            // steps.
            if (TwoSpeed.NewValue == 0)
            {
                High.NewValue = Rear_Axle_Ratio_Low.NewValue;
                Library.TrimData.SetTrimRecord(High);
            }

            FeatureStructure Clutch = Library.FeatureData.RetrieveFeatureRecord(SystemName.Clutch_Switch_Inversion);
            TrimStructure vssTransType = Library.TrimData.RetrieveTrimRecord(SystemName.VSS_Transmission);
            // Transmission type 0 turns clutch switch inversion on; any other value turns it off.
            if (vssTransType.NewValue == 0)
            {
                Clutch.NewValue = true; // "DISABLED";
            }
            else        //it's an auto transmission
            {
                Clutch.NewValue = false; // "ENABLED";
            }
            Library.FeatureData.SetFeatureRecord(Clutch);

            #region IAH 24V enable fix
            //---------------------------------------------------------------
            //Disable IAH_Use_24V if the truck is not using 24v. Fix for an attempt to program the IAH parameters
            FeatureStructure iah_Enable = Library.FeatureData.RetrieveFeatureRecord(SystemName.IAH_Control_Enable);
            FeatureStructure iah_24vEnable; //use as a reference later
            //we need to refer to settings that we don't want to binary compare, but could be needed for future calcs
            TrimStructure sys_ElecVolts = Library.TrimData.RetrieveTrimRecord(SystemName.Electrical_System_Voltage);

            iah_24vEnable = Library.FeatureData.RetrieveFeatureRecord(SystemName.IAH_24V_Enable);
            if (iah_Enable.NewValue == true)
            {
                // Uses the old voltage value, so 24V follows what the module had, not a new entry;
                // old 0 turns it off.
                if (sys_ElecVolts.OldValue == 0)
                {
                    iah_24vEnable.NewValue = false;
                }
                else
                {
                    iah_24vEnable.NewValue = true;
                }
                // Only written when IAH is on; otherwise the 24V setting is left as loaded.
                Library.FeatureData.SetFeatureRecord(iah_24vEnable);
            }
            #endregion
            //---------------------------------------------------------------
            
            return true;
        }
    }
}
