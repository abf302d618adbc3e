using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.VirtualEcm
{
    /// <summary>
    /// Runs the named cross-parameter checks for the Virtual ECM. In check mode each check only
    /// supplies its message; otherwise it corrects the offending trim and reports false.
    /// </summary>
    public class SpecialFunctions : SpecialFunctionsBaseClass
    {
        public SpecialFunctions(Librarian library)
            : base(library)
        {
        }

        /// <summary>
        /// Returns false for any unknown function name, which is indistinguishable from a check
        /// that found and corrected a mismatch.
        /// </summary>
        public override bool Execute(string function, OperationTypes operationType, ref string message)
        {
            //cast OperationTypes flags to uint
            uint flags = (uint)operationType;   
            switch (function)
            {
                case "CC_EB_Max_Braking_SD_Additional_Check":
                    return CC_EB_Max_Braking_SD_Additional_Check(flags, ref message);
                case "CC_EB_Start_Braking_SD_Additional_Check":
                    return CC_EB_Start_Braking_SD_Additional_Check(flags, ref message);
                case "Cruise_Set_MustEqual_Resume":
                    return Cruise_Set_MustEqual_Resume(flags, ref message);
                case "Cruise_Set_Addr_MustEqual_Resume":
                    return Cruise_Set_Addr_MustEqual_Resume(flags, ref message);
                case "Cruise_Resume_MustEqual_Set":
                    // This check takes an int rather than a uint, so the flags are cast again
                    // here.
                    return Cruise_Resume_MustEqual_Set((int)flags, ref message);
                case "Cruise_Resume_Addr_MustEqual_Set":
                    return Cruise_Resume_Addr_MustEqual_Set(flags, ref message);
                case "Gear_Down_Heavy_Load_Speed_Min_Check":
                    return Gear_Down_Heavy_Load_Speed_Min_Check(flags, ref message);
                case "Gear_Down_Light_Load_Speed_Max_Check":
                    return Gear_Down_Light_Load_Speed_Max_Check(flags, ref message);
                case "Increment_MustEqual_Decrement":
                    return Increment_MustEqual_Decrement(flags, ref message);
                case "Increment_Addr_MustEqual_Decrement":
                    return Increment_Addr_MustEqual_Decrement(flags, ref message);
                case "Decrement_MustEqual_Increment":
                    return Decrement_MustEqual_Increment(flags, ref message);
                case "Decrement_Addr_MustEqual_Increment":
                    return Decrement_Addr_MustEqual_Increment(flags, ref message);
                case "PTO_Max_Reference_Speed_Additional_Limits":
                    return PTO_Max_Reference_Speed_Additional_Limits(flags, ref message);
                case "PTO_Set_MustEqual_Resume":
                    return PTO_Set_MustEqual_Resume(flags, ref message);
                case "PTO_Set_Addr_MustEqual_Resume":
                    return PTO_Set_Addr_MustEqual_Resume(flags, ref message);
                case "PTO_Resume_MustEqual_Set":
                    return PTO_Resume_MustEqual_Set(flags, ref message);
                case "PTO_Resume_Addr_MustEqual_Set":
                    return PTO_Resume_Addr_MustEqual_Set(flags, ref message);
                case "SpecialRngMaxGlobCruiseSpeed":
                    return SpecialRngMaxGlobCruiseSpeed(flags, ref message);
                default:
                    return false;
            }
        }
        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that
        /// "Start Maximum Engine Braking in Cruise Control (12410)" is equal or greater than
        /// "Start Minimum Engine Braking in Cruise Control (12420) before running the commonality
        /// check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool CC_EB_Max_Braking_SD_Additional_Check(uint flags, ref string message)
        {
            // In every check below, only the trim that ends up corrected gets the error code, the
            // message and a new value. The reference trim is never written.
            TrimStructure maxBrakingSD, startBrakingSD;
            bool returnStatus = true;

            maxBrakingSD = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Max_Braking_Speed_Delta);
            startBrakingSD = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Start_Braking_Speed_Delta);

            // OP_CHECK compares for exact equality, so a flag value combining OP_CHECK with other
            // bits takes the correction branch.
            if (flags == (uint)OperationTypes.OP_CHECK)
                message = "Start Maximum Engine Braking in Cruise Control (12410) must be greater than or equal to Start Minimum Engine Braking in Cruise Control (12420)";
            else if (maxBrakingSD.NewValue < startBrakingSD.NewValue)
            {
                maxBrakingSD.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                // Removing the full length clears any earlier message, so only this rule's text
                // remains.
                maxBrakingSD.ErrorMessage = maxBrakingSD.ErrorMessage.Remove(0, maxBrakingSD.ErrorMessage.Length);
                maxBrakingSD.ErrorMessage += "Start Maximum Engine Braking in Cruise Control (12410) must be greater than or equal to Start Minimum Engine Braking in Cruise Control (12420)";
                // Clamps up to the lower bound. For example, if max is 5 and start is 8, max
                // becomes 8.
                maxBrakingSD.NewValue = startBrakingSD.NewValue;
                this.Library.TrimData.SetTrimRecord(maxBrakingSD);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that
        /// "Start Minimum Engine Braking in Cruise Control (12420)" is equal or greater than
        /// "Cruise Control Lower Droop (10880)" before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool CC_EB_Start_Braking_SD_Additional_Check(uint flags, ref string msg)
        {
            TrimStructure startBrakingSD, bottomDroop;
            bool returnStatus = true;

            startBrakingSD = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_EB_Start_Braking_Speed_Delta);
            bottomDroop = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Bottom_Droop_Width);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Start Minimum Engine Braking in Cruise Control (12420) must be greater than or equal to Cruise Control Lower Droop (10880)";
            else if (startBrakingSD.NewValue < bottomDroop.NewValue)
            {
                startBrakingSD.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                startBrakingSD.ErrorMessage = startBrakingSD.ErrorMessage.Remove(0, startBrakingSD.ErrorMessage.Length);
                startBrakingSD.ErrorMessage += "Start Minimum Engine Braking in Cruise Control (12420) must be greater than or equal to Cruise Control Lower Droop (10880)";
                // Example: if start is 3 and the droop is 6, start becomes 6.
                startBrakingSD.NewValue = bottomDroop.NewValue;
                this.Library.TrimData.SetTrimRecord(startBrakingSD);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that (30016) is equal to (30014) 
        /// before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool Cruise_Set_MustEqual_Resume(uint flags, ref string msg)
        {
            TrimStructure theSetTrim, theResumeTrim;
            bool returnStatus = true;

            theSetTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Control_Set_Switch_Configuration);
            theResumeTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Control_Resume_Switch_Configuration);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed Cruise Control Set Switch (30016) must be equal to Multiplexed Cruise Control Resume Switch (30014)";
            else if (theSetTrim.NewValue != theResumeTrim.NewValue)
            {
                theSetTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                theSetTrim.ErrorMessage = theSetTrim.ErrorMessage.Remove(0, theSetTrim.ErrorMessage.Length);
                theSetTrim.ErrorMessage += "Multiplexed Cruise Control Set Switch (30016) must be equal to Multiplexed Cruise Control Resume Switch (30014)";
                // The Resume switch is the reference here. The mirror check
                // Cruise_Resume_MustEqual_Set copies in the opposite direction, so the value that
                // wins depends on which check runs.
                theSetTrim.NewValue = theResumeTrim.NewValue;
                this.Library.TrimData.SetTrimRecord(theSetTrim);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that (30114) is equal to (30116) 
        /// before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool Cruise_Set_Addr_MustEqual_Resume(uint flags, ref string msg)
        {
            TrimStructure onTrim, resumeTrim;
            bool returnStatus = true;

            // Compares the Set switch address with the Resume switch address, and the Set address
            // is the one overwritten.
            resumeTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Control_Resume_Switch_Mux_Address);
            onTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Control_Set_Switch_Mux_Address);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed Cruise Control Set Switch Multiplexed Address (30114) must be equal to Multiplexed Cruise Control Resume Switch Multiplexed Address (30116)";
            else if (onTrim.NewValue != resumeTrim.NewValue)
            {
                onTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                onTrim.ErrorMessage = onTrim.ErrorMessage.Remove(0, onTrim.ErrorMessage.Length);
                onTrim.ErrorMessage += "Multiplexed Cruise Control Set Switch Multiplexed Address (30114) must be equal to Multiplexed Cruise Control Resume Switch Multiplexed Address (30116)";
                onTrim.NewValue = resumeTrim.NewValue;
                this.Library.TrimData.SetTrimRecord(onTrim);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that (30014) is equal to (30016) 
        /// before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        public bool Cruise_Resume_MustEqual_Set(int flags, ref string msg)
        {
            TrimStructure theSetTrim;
            TrimStructure theResumeTrim;
            bool returnStatus = true;

            theSetTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Control_Set_Switch_Configuration);
            theResumeTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Control_Resume_Switch_Configuration);

            // This is the only check taking an int; OP_CHECK is cast to int to match.
            if (flags == (int)OperationTypes.OP_CHECK)
                msg = "Multiplexed Cruise Control Resume Switch (30014) must be equal to Multiplexed Cruise Control Set Switch (30016)";
            else if (theSetTrim.NewValue != theResumeTrim.NewValue)
            {
                theResumeTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                theResumeTrim.ErrorMessage = theResumeTrim.ErrorMessage.Remove(0, theResumeTrim.ErrorMessage.Length);
                theResumeTrim.ErrorMessage += "Multiplexed Cruise Control Resume Switch (30014) must be equal to Multiplexed Cruise Control Set Switch (30016)";
                theResumeTrim.NewValue = theSetTrim.NewValue;
                this.Library.TrimData.SetTrimRecord(theResumeTrim);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that (30116) is equal to (30114) 
        /// before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool Cruise_Resume_Addr_MustEqual_Set(uint flags, ref string msg)
        {
            TrimStructure theResumeTrim, resumeTrim;
            bool returnStatus = true;

            resumeTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Control_Resume_Switch_Mux_Address);
            // The variable named theResumeTrim holds the Set switch address and serves as the
            // reference. The Resume address is the one overwritten.
            theResumeTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Control_Set_Switch_Mux_Address);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed Cruise Control Resume Switch Multiplexed Address (30116) must be equal to Multiplexed Cruise Control Set Switch Multiplexed Address (30114)";
            else if (theResumeTrim.NewValue != resumeTrim.NewValue)
            {
                resumeTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                resumeTrim.ErrorMessage = resumeTrim.ErrorMessage.Remove(0, resumeTrim.ErrorMessage.Length);
                resumeTrim.ErrorMessage += "Multiplexed Cruise Control Resume Switch Multiplexed Address (30116) must be equal to Multiplexed Cruise Control Set Switch Multiplexed Address (30114)";
                resumeTrim.NewValue = theResumeTrim.NewValue;
                this.Library.TrimData.SetTrimRecord(resumeTrim);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that
        /// "Gear-Down Protection Heavy Load Vehicle Speed (11440)" is equal or greater than
        /// "Gear-Down Protection Light Load Vehicle Speed (11430) before running the commonality
        /// check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool Gear_Down_Heavy_Load_Speed_Min_Check(uint flags, ref string msg)
        {
            TrimStructure heavyLoadSpeed, lightLoadSpeed;
            bool returnStatus = true;

            heavyLoadSpeed = this.Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Heavy_Load_Speed);
            lightLoadSpeed = this.Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Light_Load_Speed);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Gear-Down Protection Heavy Load Vehicle Speed (11440) must be greater than or equal to Gear-Down Protection Light Load Vehicle Speed (11430)";
            else if ((heavyLoadSpeed.NewValue < lightLoadSpeed.NewValue)&&
                     (lightLoadSpeed.NewValue < heavyLoadSpeed.Maximum))
            {
                heavyLoadSpeed.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                heavyLoadSpeed.ErrorMessage = heavyLoadSpeed.ErrorMessage.Remove(0, heavyLoadSpeed.ErrorMessage.Length);
                heavyLoadSpeed.ErrorMessage += "Gear-Down Protection Heavy Load Vehicle Speed (11440) must be greater than or equal to Gear-Down Protection Light Load Vehicle Speed (11430)";
                // Use the Light Load speed to set the Heavy load speed to
                heavyLoadSpeed.NewValue = lightLoadSpeed.NewValue;
                this.Library.TrimData.SetTrimRecord(heavyLoadSpeed);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that
        /// "Gear-Down Protection Light Load Vehicle Speed (11430)" is equal or less than 
        /// "Gear-Down Protection Heavy Load Vehicle Speed (11440) before running the commonality 
        /// check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool Gear_Down_Light_Load_Speed_Max_Check(uint flags, ref string msg)
        {
            TrimStructure heavyLoadSpeed, lightLoadSpeed;
            bool returnStatus = true;

            heavyLoadSpeed = this.Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Heavy_Load_Speed);
            lightLoadSpeed = this.Library.TrimData.RetrieveTrimRecord(SystemName.Gear_Down_Light_Load_Speed);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Gear-Down Protection Light Load Vehicle Speed (11430) must be less than or equal to Gear-Down Protection Heavy Load Vehicle Speed (11440)";
            else if (lightLoadSpeed.NewValue > heavyLoadSpeed.NewValue)
            {
                lightLoadSpeed.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                lightLoadSpeed.ErrorMessage = lightLoadSpeed.ErrorMessage.Remove(0, lightLoadSpeed.ErrorMessage.Length);
                lightLoadSpeed.ErrorMessage += "Gear-Down Protection Light Load Vehicle Speed (11430) must be less than or equal to Gear-Down Protection Heavy Load Vehicle Speed (11440)";
                // Use the Heavy Load speed to set the Light load speed
                lightLoadSpeed.NewValue = heavyLoadSpeed.NewValue;
                this.Library.TrimData.SetTrimRecord(lightLoadSpeed);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// This is a local check to verify the Increment is the same as the Decrement
        /// in the Idle Speed Change system
        /// </summary>
        /// <param name="flags">Flags used for special function</param>
        /// <param name="msg">message to be returned if flags are show message</param>
        /// <returns>returns true if passes check</returns>
        private bool Increment_MustEqual_Decrement(uint flags, ref string msg)
        {
            TrimStructure incTrim, decTrim;
            bool returnStatus = true;

            incTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Increment_Switch_Configuration);
            decTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Decrement_Switch_Configuration);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed Idle Increment Switch (30028) must be equal to Multiplexed Idle Decrement Switch (30026)";
            else
            {
                if (incTrim.NewValue != decTrim.NewValue)
                {
                    incTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                    incTrim.ErrorMessage = incTrim.ErrorMessage.Remove(0, incTrim.ErrorMessage.Length);
                    incTrim.ErrorMessage += "Multiplexed Idle Increment Switch (30028) must be equal to Multiplexed Idle Decrement Switch (30026)";
                    // The Decrement switch is the reference here; Decrement_MustEqual_Increment
                    // copies the other way.
                    incTrim.NewValue = decTrim.NewValue;
                    this.Library.TrimData.SetTrimRecord(incTrim);
                    returnStatus = false;
                }
            }
            // returns the status of the check
            return (returnStatus);
        }// f

        /// <summary>
        /// This is a local check to verify that your Idle Increment Switch Multiplexed address
        /// is the same as your Idle Decerement Switch multiplexed address.
        /// </summary>
        /// <param name="flags">Flags used for special function</param>
        /// <param name="msg">message to be returned if flags are show message</param>
        /// <returns>returns true if passes check</returns>
        private bool Increment_Addr_MustEqual_Decrement(uint flags, ref string msg)
        {
            TrimStructure theIncAddr, theDecAddr;
            bool returnStatus = true;
            theIncAddr = this.Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Increment_Switch_Mux_Address);
            theDecAddr = this.Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Decrement_Switch_Mux_Address);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed Idle Increment Switch Multiplexed Address (30028) must be equal to Multiplexed Idle Decrement Switch Multiplexed Address (30026)";
            else
            {
                if (theIncAddr.NewValue != theDecAddr.NewValue)
                {
                    theIncAddr.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                    theIncAddr.ErrorMessage = theIncAddr.ErrorMessage.Remove(0, theIncAddr.ErrorMessage.Length);
                    theIncAddr.ErrorMessage += "Multiplexed Idle Increment Switch Multiplexed Address (30028) must be equal to Multiplexed Idle Decrement Switch Multiplexed Address (30026)";
                    // The Decrement address is the reference here;
                    // Decrement_Addr_MustEqual_Increment copies the other way.
                    theIncAddr.NewValue = theDecAddr.NewValue;
                    this.Library.TrimData.SetTrimRecord(theIncAddr);
                    returnStatus = false;
                }
            }
            // returns the status of the check
            return (returnStatus);
        }// f

        /// <summary>
        /// This is a local check to verify the Decrement is the same as the Increment
        /// in the Idle Speed Change system
        /// </summary>
        /// <param name="flags">Flags used for special function</param>
        /// <param name="msg">message to be returned if flags are show message</param>
        /// <returns>returns true if passes check</returns>
        private bool Decrement_MustEqual_Increment(uint flags, ref string msg)
        {
            TrimStructure incTrim, decTrim;
            bool returnStatus = true;

            incTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Increment_Switch_Configuration);
            decTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.Decrement_Switch_Configuration);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed Idle Decrement Switch (30026) must be equal to Multiplexed Idle Increment Switch (30028)";
            else
            {
                if (incTrim.NewValue != decTrim.NewValue)
                {
                    decTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                    decTrim.ErrorMessage = decTrim.ErrorMessage.Remove(0, decTrim.ErrorMessage.Length);
                    decTrim.ErrorMessage += "Multiplexed Idle Decrement Switch (30026) must be equal to Multiplexed Idle Increment Switch (30028)";
                    // The Increment switch is the reference here.
                    decTrim.NewValue = incTrim.NewValue;
                    this.Library.TrimData.SetTrimRecord(decTrim);
                    returnStatus = false;
                }
            }
            // returns the status of the check
            return (returnStatus);
        }// f

        /// <summary>
        /// This is a local check to verify that your Idle Decrement Switch Multiplexed address
        /// is the same as your Idle Increment Switch multiplexed address.
        /// </summary>
        /// <param name="flags">Flags used for special function</param>
        /// <param name="msg">message to be returned if flags are show message</param>
        /// <returns>returns true if passes check</returns>
        private bool Decrement_Addr_MustEqual_Increment(uint flags, ref string msg)
        {
            TrimStructure theIncAddr, theDecAddr;
            bool returnStatus = true;
            theIncAddr = this.Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Increment_Switch_Mux_Address);
            theDecAddr = this.Library.TrimData.RetrieveTrimRecord(SystemName.Idle_Decrement_Switch_Mux_Address);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed Idle Decrement Switch Multiplexed Address (30124) must be equal to Multiplexed Idle Increment Switch Multiplexed Address (30126)";
            else
            {
                if (theIncAddr.NewValue != theDecAddr.NewValue)
                {
                    theDecAddr.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                    theDecAddr.ErrorMessage = theDecAddr.ErrorMessage.Remove(0, theDecAddr.ErrorMessage.Length);
                    theDecAddr.ErrorMessage += "Multiplexed Idle Decrement Switch Multiplexed Address (30124) must be equal to Multiplexed Idle Increment Switch Multiplexed Address (30126)";
                    // The Increment address is the reference here.
                    theDecAddr.NewValue = theIncAddr.NewValue;
                    this.Library.TrimData.SetTrimRecord(theDecAddr);
                    returnStatus = false;
                }
            }
            // returns the status of the check
            return (returnStatus);
        }// f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that "PTO
        /// Maximum Reference Speed" is between the "PTO Minimum Reference Speed" and "PTO
        /// Accelator Override Max Speed" before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool PTO_Max_Reference_Speed_Additional_Limits(uint flags, ref string msg)
        {
            TrimStructure rpmTrim, minRpmTrim, acceleratoreOverrideTrim;
            bool returnStatus = true;

            rpmTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Max_Reference_Speed);
            minRpmTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Min_Reference_Speed);
            acceleratoreOverrideTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Accelerator_Override_Max_RPM);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "PTO Maximum Speed (10130) must be >= PTO Minimum Speed (11390) and it must be <= PTO Accelerator Override Maximum Engine Speed (11830).";
            else
            {
                // The lower bound is applied first, then the upper. If the minimum exceeds the
                // override speed, the second step wins. Example: min 1200 and override 1000 give
                // 1000.
                if (rpmTrim.NewValue < minRpmTrim.NewValue)
                {
                    rpmTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                    rpmTrim.ErrorMessage = rpmTrim.ErrorMessage.Remove(0, rpmTrim.ErrorMessage.Length);
                    rpmTrim.ErrorMessage += "PTO Maximum Speed (10130) must be greater than or equal to PTO Minimum Speed (11390)";
                    rpmTrim.NewValue = minRpmTrim.NewValue;
                    this.Library.TrimData.SetTrimRecord(rpmTrim);
                    returnStatus = false;
                }

                // This tests the value already raised by the first step, and the record may be
                // written twice with only this message kept.
                if (rpmTrim.NewValue > acceleratoreOverrideTrim.NewValue)
                {
                    rpmTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                    rpmTrim.ErrorMessage = rpmTrim.ErrorMessage.Remove(0, rpmTrim.ErrorMessage.Length);
                    rpmTrim.ErrorMessage += "PTO Maximum Speed (10130) must be less than or equal to PTO Accelerator Override Maximum Engine Speed (11830)";
                    rpmTrim.NewValue = acceleratoreOverrideTrim.NewValue;
                    this.Library.TrimData.SetTrimRecord(rpmTrim);
                    returnStatus = false;
                }
            }
            
            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that (30022) is equal to (30020) 
        /// before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool PTO_Set_MustEqual_Resume(uint flags, ref string msg)
        {
            TrimStructure theSetTrim, theResumeTrim;
            bool returnStatus = true;

            theSetTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Set_Switch_Configuration);
            theResumeTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Resume_Switch_Configuration);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed PTO Set Switch (30022) must be equal to Multiplexed PTO Resume Switch (30020)";
            else if (theSetTrim.NewValue != theResumeTrim.NewValue)
            {
                theSetTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                theSetTrim.ErrorMessage = theSetTrim.ErrorMessage.Remove(0, theSetTrim.ErrorMessage.Length);
                theSetTrim.ErrorMessage += "Multiplexed PTO Set Switch (30022) must be equal to Multiplexed PTO Resume Switch (30020)";
                // The Resume switch is the reference here; PTO_Resume_MustEqual_Set copies the
                // other way.
                theSetTrim.NewValue = theResumeTrim.NewValue;
                this.Library.TrimData.SetTrimRecord(theSetTrim);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that (30120) is equal to (30118) 
        /// before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool PTO_Set_Addr_MustEqual_Resume(uint flags, ref string msg)
        {
            TrimStructure onTrim, resumeTrim;
            bool returnStatus = true;

            onTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Set_Switch_Mux_Address);
            resumeTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Resume_Switch_Mux_Address);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed PTO Set Switch Multiplexed Address (30120) must be equal to Multiplexed PTO Resume Switch Multiplexed Address (30118)";
            else if (onTrim.NewValue != resumeTrim.NewValue)
            {
                onTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                onTrim.ErrorMessage = onTrim.ErrorMessage.Remove(0, onTrim.ErrorMessage.Length);
                onTrim.ErrorMessage += "Multiplexed PTO Set Switch Multiplexed Address (30120) must be equal to Multiplexed PTO Resume Switch Multiplexed Address (30118)";
                // The Resume address is the reference here.
                onTrim.NewValue = resumeTrim.NewValue;
                this.Library.TrimData.SetTrimRecord(onTrim);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that (30020) is equal to (30022) 
        /// before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool PTO_Resume_MustEqual_Set(uint flags, ref string msg)
        {
            TrimStructure theSetTrim, theResumeTrim;
            bool returnStatus = true;

            theSetTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Set_Switch_Configuration);
            theResumeTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Resume_Switch_Configuration);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed PTO Resume Switch (30020) must be equal to Multiplexed PTO Set Switch (30022)";
            else if (theSetTrim.NewValue != theResumeTrim.NewValue)
            {
                theResumeTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                theResumeTrim.ErrorMessage = theResumeTrim.ErrorMessage.Remove(0, theResumeTrim.ErrorMessage.Length);
                theResumeTrim.ErrorMessage += "Multiplexed PTO Resume Switch (30020) must be equal to Multiplexed PTO Set Switch (30022)";
                // The Set switch is the reference here.
                theResumeTrim.NewValue = theSetTrim.NewValue;
                this.Library.TrimData.SetTrimRecord(theResumeTrim);
                returnStatus = false;
            }

            return (returnStatus);
        }//f

        /// <summary>
        /// Check function that performs an additional commonality check and makes sure that (30118) is equal to (30120) 
        /// before running the commonality check.
        /// </summary>
        /// <param name="flags">Flavor of callback utility that called this function</param>
        /// <param name="message">Diagnostic message to be returned to the callback utility that
        /// called this function.</param>
        /// <returns>TRUE if the data is within range.</returns>
        private bool PTO_Resume_Addr_MustEqual_Set(uint flags, ref string msg)
        {
            TrimStructure theSetTrim, theResumeTrim;
            bool returnStatus = true;

            theSetTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Set_Switch_Mux_Address);
            theResumeTrim = this.Library.TrimData.RetrieveTrimRecord(SystemName.PTO_Resume_Switch_Mux_Address);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Multiplexed PTO Resume Switch Multiplexed Address (30118) must be equal to Multiplexed PTO Set Switch Multiplexed Address (30120)";
            else if (theSetTrim.NewValue != theResumeTrim.NewValue)
            {
                theResumeTrim.ErrorCode = (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                theResumeTrim.ErrorMessage = theResumeTrim.ErrorMessage.Remove(0, theResumeTrim.ErrorMessage.Length);
                theResumeTrim.ErrorMessage += "Multiplexed PTO Resume Switch Multiplexed Address (30118) must be equal to Multiplexed PTO Set Switch Multiplexed Address (30120)";
                // The Set address is the reference here.
                theResumeTrim.NewValue = theSetTrim.NewValue;
                this.Library.TrimData.SetTrimRecord(theResumeTrim);
                returnStatus = false;
            }

            return (returnStatus);
        }//f
        
        /// <summary>
        /// Clamps the cruise maximum road speed down to the global maximum. Equal values pass
        /// unchanged.
        /// </summary>
        private bool SpecialRngMaxGlobCruiseSpeed(uint flags, ref string msg)
        {
            TrimStructure theMaxSpeed, theRng;
            bool returnStatus = true;

            theMaxSpeed =   this.Library.TrimData.RetrieveTrimRecord(SystemName.Global_Road_Speed_Maximum);
            theRng =        this.Library.TrimData.RetrieveTrimRecord(SystemName.Cruise_Max_Road_Speed_Trim);

            if (flags == (uint)OperationTypes.OP_CHECK)
                msg = "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
            else if (theRng.NewValue > theMaxSpeed.NewValue)
            {
                theRng.ErrorCode =  (int)TrimErrorValues.ERROR_CODE_FCE_ERROR;
                theRng.ErrorMessage =   theRng.ErrorMessage.Remove(0, theRng.ErrorMessage.Length);
                theRng.ErrorMessage +=  "Cruise Control Max Vehicle Speed (10090) must be less than Global Max Vehicle Speed (13590)";
                // Example: cruise 110 and global 105 gives cruise 105.
                theRng.NewValue = theMaxSpeed.NewValue;
                this.Library.TrimData.SetTrimRecord(theRng);
                returnStatus = false;
            }

            return (returnStatus);
    }//f

    }
}
