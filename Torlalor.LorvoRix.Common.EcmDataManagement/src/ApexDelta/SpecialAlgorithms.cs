/*
 * Enforces programmable power rating limits and rebuilds the reconfigurable I/O code word, with
 * Execute running the two steps in that order. ProgrammablePower rejects a rating that the
 * availability and OEM blocking tables rule out. It then looks up the chosen rating's lower and
 * upper breakpoint speeds in two dataplate strings, clamps HSG_Governed_Speed into that band and
 * stores the clamped speed plus an offset as BreakpointSpeed. ReconfigurableIO forces TAS off on
 * ISX_APX products that lack the alternate harness. It then sets or clears four bits in
 * IOConfigureCode from feature states and keeps the word's other bits.
 */
using System;
using System.Collections.Generic;

using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.Common.EcmDataManagement.ApexDelta
{
    public class SpecialAlgorithms : SpecialAlgorithmsBaseClass
    {
        /// <summary>
        /// Sizes the two 32-character buffers at two characters per rating entry.
        /// </summary>
        private const ushort PP_TABLE_LENGTH = 16;
        /// <summary>
        /// These masks are the bit positions in the IOConfigureCode word that ReconfigurableIO sets
        /// or clears from the matching feature records.
        /// </summary>
        private const short TOP2_ENABLE_MASK = 1;
        private const short IS_TAS_ENABLE_MASK = 128;
        private const short SAC_ENABLE_MASK = 8;
        private const short WIF_ENABLE_MASK = 4;
        private const short NON_TOP2 = 0;
        private const short EATON = 1;
        private const short SPICER = 2;
        private const ushort APEX = 0x4150;
        private const ushort DELTA = 0x4445;
        private const ushort hnALTERNATE = 1;

        public SpecialAlgorithms(Librarian library) : base(library)
        {
        }

        public override void Execute()
        {
            ProgrammablePower();
            ReconfigurableIO();
        }

        private void ProgrammablePower()
        {
            ushort ppAvailability, ppSelection;
            double breakpointSpeed;
            char[] bkSpeedLL = new char[PP_TABLE_LENGTH*2];
            char[] bkSpeedUL = new char[PP_TABLE_LENGTH*2];
            ushort lowerLimitBP, upperLimitBP;
            
            TrimStructure blockRec, availabilityRec, ppSelectionRec, hsgRate, bkSpeedOffsetRec, bkSpeedRec;

            DataplateStructure bpSpeedLLRec, bpSpeedULRec;
            
            
            availabilityRec = Library.TrimData.RetrieveTrimRecord(SystemName.PP_Availability_Table);
            blockRec = Library.TrimData.RetrieveTrimRecord(SystemName.OEM_Blocking_Table);

            // A rating is available only if its bit is set in PP_Availability_Table and clear in
            // OEM_Blocking_Table. For example, availability 0x000F with blocking 0x0004 leaves
            // 0x000B.
            ppAvailability = (ushort)blockRec.OldValue;
            ppAvailability = (ushort)((~ppAvailability) & (ushort)availabilityRec.OldValue);
            
            ppSelectionRec = Library.TrimData.RetrieveTrimRecord(SystemName.PP_Tool_Rating_Selection);
            // Rating n maps to bit n, so selection 2 tests 0x0004. A selection of 16 to 31 shifts
            // past the 16 bits and is always rejected.
            ppSelection = (ushort)(1 << (ushort)ppSelectionRec.NewValue);
            if ((ppSelection & ppAvailability) == 0)
            {
                ppSelectionRec.ErrorCode = (int)TrimStructure.Error.Error_Parameter_Value_Not_Allowed;
                ppSelectionRec.ErrorMessage = ppSelectionRec.ErrorMessage.Remove(0, ppSelectionRec.ErrorMessage.Length);
                ppSelectionRec.ErrorMessage += "Rating Selection is either not available or is blocked.";
                // A rejected rating reverts to OldValue, and the breakpoint lookup below then uses
                // that reverted value.
                ppSelectionRec.NewValue = ppSelectionRec.OldValue;
                Library.TrimData.SetTrimRecord(ppSelectionRec);
            }

            bpSpeedLLRec = Library.DataplateData.RetrieveDataplateRecord(SystemName.BreakpointSpeedLowerLimTable);
            bkSpeedLL = bpSpeedLLRec.OldValue.ToCharArray();
            bpSpeedULRec = Library.DataplateData.RetrieveDataplateRecord(SystemName.BreakpointSpeedUpperLimTable);
            bkSpeedUL = bpSpeedULRec.OldValue.ToCharArray();

            bkSpeedOffsetRec = Library.TrimData.RetrieveTrimRecord(SystemName.BreakpointSpeedOffset);
            hsgRate = Library.TrimData.RetrieveTrimRecord(SystemName.HSG_Governed_Speed);
            ppSelection = (ushort)ppSelectionRec.NewValue;
            // Each entry is a big-endian 16-bit value built from two characters, divided by 8 in
            // integer arithmetic and then reduced by the offset. Characters 0x0F and 0xA0 give
            // 4000 / 8 = 500, and an offset of 0 leaves 500.
            lowerLimitBP = (ushort)((((bkSpeedLL[ppSelection * 2] << 8) + bkSpeedLL[ppSelection * 2 + 1]) / 8) - bkSpeedOffsetRec.OldValue);
            upperLimitBP = (ushort)((((bkSpeedUL[ppSelection * 2] << 8) + bkSpeedUL[ppSelection * 2 + 1]) / 8) - bkSpeedOffsetRec.OldValue);

            // The upper limit is checked first, so if the lower limit exceeds the upper one the
            // speed is clamped to the upper limit. A speed between the limits passes unchanged.
            if (upperLimitBP < hsgRate.NewValue)
            {
                hsgRate.ErrorCode = (int)TrimStructure.Error.Warning_Could_Not_Be_Fixed;
                hsgRate.ErrorMessage = hsgRate.ErrorMessage.Remove(0, hsgRate.ErrorMessage.Length);
                hsgRate.ErrorMessage += hsgRate.EcmSystemName;
                hsgRate.ErrorMessage += " must be less than or equal to ";
                hsgRate.ErrorMessage += upperLimitBP.ToString(ResourceFileManager.FormatProvider);
                hsgRate.NewValue = upperLimitBP;
                Library.TrimData.SetTrimRecord(hsgRate);
            }
            else if (hsgRate.NewValue < lowerLimitBP)
            {
                hsgRate.ErrorCode = (int)TrimStructure.Error.Warning_Could_Not_Be_Fixed;
                hsgRate.ErrorMessage = hsgRate.ErrorMessage.Remove(0, hsgRate.ErrorMessage.Length);
                hsgRate.ErrorMessage += hsgRate.EcmSystemName;
                hsgRate.ErrorMessage += " must be greater than or equal to ";
                hsgRate.ErrorMessage += lowerLimitBP.ToString(ResourceFileManager.FormatProvider);
                hsgRate.NewValue = lowerLimitBP;
                Library.TrimData.SetTrimRecord(hsgRate);
            }

            // The offset is added back to the governed speed, and BreakpointSpeed is written
            // whether or not a clamp happened.
            breakpointSpeed = hsgRate.NewValue + bkSpeedOffsetRec.OldValue;

            bkSpeedRec = Library.TrimData.RetrieveTrimRecord(SystemName.BreakpointSpeed);
            bkSpeedRec.NewValue = breakpointSpeed;
            Library.TrimData.SetTrimRecord(bkSpeedRec);
        }

        private void ReconfigurableIO()
        {
            long accumulator;
            TrimStructure harnessTrimRec = Library.TrimData.RetrieveTrimRecord(SystemName.Harness);
            TrimStructure retarderConfig = Library.TrimData.RetrieveTrimRecord(SystemName.IOConfigureCode);

            // Starts from the stored code word so that bits other than the four handled below keep
            // their current values. The short cast sign-extends bit 15 into the long.
            accumulator = (short)retarderConfig.OldValue;

            //Dont allow TAS (TOP2 APU SHUTDOWN) to become active if Engine Brake Harness is not Alternate
            FeatureStructure TAS_ForceDisable_feature = Library.FeatureData.RetrieveFeatureRecord(SystemName.IS_TAS_Enable);
            // Harness value 1 is required here. Any other harness value on ISX_APX clears the TAS
            // feature with error 975 before the code word is built.
            if (Library.ProductId == ProductId.ISX_APX && harnessTrimRec.NewValue != 1.0 && TAS_ForceDisable_feature.NewValue == true)
            {
                TAS_ForceDisable_feature.NewValue = false;
                TAS_ForceDisable_feature.ErrorCode = 975;
                TAS_ForceDisable_feature.ErrorMessage = TAS_ForceDisable_feature.ErrorMessage.Remove(0, TAS_ForceDisable_feature.ErrorMessage.Length);
                TAS_ForceDisable_feature.ErrorMessage += "Engine Brake Harness must be ALTERNATE in order to enable Idle Shutdown TAS enable (22881)";
                Library.FeatureData.SetFeatureRecord(TAS_ForceDisable_feature);
            }

            // Each bit is set when its feature record exists and is enabled; a disabled feature or
            // an ArgumentException from the lookup clears that bit.
            try
            {
                // The record is retrieved again so that the bit reflects the value just forced off
                // above.
                TAS_ForceDisable_feature = Library.FeatureData.RetrieveFeatureRecord(SystemName.IS_TAS_Enable);
                accumulator = TAS_ForceDisable_feature.NewValue ? (accumulator | IS_TAS_ENABLE_MASK) : (accumulator & ~IS_TAS_ENABLE_MASK);
            }
            catch (ArgumentException e)
            {
                accumulator = accumulator & ~IS_TAS_ENABLE_MASK;
            }

            try
            {
                accumulator = Library.FeatureData.RetrieveFeatureRecord(SystemName.T2_Enable).NewValue ? (accumulator | TOP2_ENABLE_MASK) : (accumulator & ~TOP2_ENABLE_MASK);
            }
            catch (ArgumentException e)
            {
                accumulator = accumulator & ~TOP2_ENABLE_MASK;
            }

            try
            {
                accumulator = Library.FeatureData.RetrieveFeatureRecord(SystemName.AC_Smart_Enable).NewValue ? (accumulator | SAC_ENABLE_MASK) : (accumulator & ~SAC_ENABLE_MASK);
            }
            catch (ArgumentException e)
            {
                accumulator = accumulator & ~SAC_ENABLE_MASK;
            }

            try
            {
                accumulator = Library.FeatureData.RetrieveFeatureRecord(SystemName.Water_In_Fuel_Enable).NewValue ? (accumulator | WIF_ENABLE_MASK) : (accumulator & ~WIF_ENABLE_MASK);
            }
            catch (ArgumentException e)
            {
                accumulator = accumulator & ~WIF_ENABLE_MASK;
            }

            // The ushort cast drops the high bits added by sign extension, so the stored word
            // keeps only the low 16 bits.
            retarderConfig.NewValue = (ushort)accumulator;
            Library.TrimData.SetTrimRecord(retarderConfig);
        }
    }
}
