using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using System.Resources;
using System.Reflection;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// Validates every trim record against its minimum and maximum, where either limit may come
    /// from a fixed value or from another record's current value. Corrections are written back
    /// through the library interface; the caller refreshes the UI.
    /// </summary>
    public class RangeTest
    {
        #region Data members

        /// <summary>
        /// Interface to Ecm database
        /// </summary>
        ILibraryInterface iLibrary;
        /// <summary>
        /// Flag to break out of infinite loop
        /// </summary>
        private bool m_InfiniteLoopFlag;
        /// <summary>
        /// Flag to indicate if any value was adjusted to stay within range
        /// </summary>
        private bool errorFlag;
        /// <summary>
        /// Instance of the resource manager used to retrieve localized strings
        /// </summary>
        private ResourceManager m_ResourceManager;

        #endregion


        #region Properties

        /// <summary>
        /// Created on first use and then reused for every error message built by this instance.
        /// </summary>
        public ResourceManager SystemNameResourceFile
        {
            get
            {
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.Common.EcmDataManagement.SystemNames", Assembly.GetExecutingAssembly());
                }
                return m_ResourceManager;
            }
        }

        #endregion


        #region Constructors and destructors

        /// <summary>
        /// Captures the library interface once, so every method here works on the trim data held by
        /// the EcmManager singleton at construction time.
        /// </summary>
        public RangeTest()
        {
            this.iLibrary = EcmManager.Instance.LibraryInterface;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// This method is called after any user initiated change to a value on the user interface or via a macro.  It updates
        /// any min or max parameter values which change based upon that value changing and makes sure that all values are within 
        /// their allowable ranges, updating them if they are not.  It adjusts the trim records only and assumes the caller will
        /// take care of updating all UI elements.
        /// </summary>
        /// <returns>Always returns true</returns>
        public bool CheckParameterRanges()
        {
            this.m_InfiniteLoopFlag = false;
            // Two passes because a range test can change a value that another record uses as its
            // limit. The second pass reloads those limits and checks again, so records earlier in
            // the list see values corrected later in the first pass.
            for (int pass = 0; pass < 2; pass++)
            {
                this.GetParameterRanges();
                this.PerformRangeTest();
            }
            return true;
        }

        /// <summary>
        /// This method will go through each parameter one at a time.  If the trim record uses a special function
        /// in its min/max determination it will execute it.  Next, if it has communication in its min/max determination
        /// and is limited by ECM it will update the min/max value accordingly.  This method uses special function infrastructure
        /// in its implementation - which should not be used elsewhere.
        /// </summary>
        public void GetParameterRanges()
        {
            TrimStructure trimRecord;
            TrimStructure detTrimRecord;
            int i;
            int trimRecordCount;
            bool changeFlag;
            string specialFunctionErrorMessage = string.Empty;

            // Retrieve the number of trim records in the ECM being edited
            trimRecordCount = this.iLibrary.TrimData.Count;

            // Get each trim record and call its special function and/or get its Min/Max from ECM if necessary
            for (i = 0; i < trimRecordCount; i++)
            {
                changeFlag = false;
                trimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(i);
                // Special range dependency functions run before the limits are copied, so any
                // value they change is picked up by the lookups below in the same iteration.
                if (trimRecord.SpecialFunction != null && (trimRecord.Operations & OperationTypes.SpecialRangeDependancy) == OperationTypes.SpecialRangeDependancy)
                {
                    this.iLibrary.SpecialFunctions.Execute(trimRecord.SpecialFunction, trimRecord.Operations, ref specialFunctionErrorMessage);
                }

                if ((trimRecord.RangeLimits & RangeTypes.MinEcm) == RangeTypes.MinEcm
                    || (trimRecord.RangeLimits & RangeTypes.MinTable) == RangeTypes.MinTable)
                {
                    // UnknownParameter means the limit is fixed and stays as stored; only a named
                    // symbol pulls the limit from another record.
                    if (trimRecord.MinimumSymbol != SystemName.UnknownParameter)
                    {
                        try
                        {
                            detTrimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(trimRecord.MinimumSymbol);
                            // The limit is rounded to the precision of the record it comes from,
                            // not this record. For example, a source value of 12.3456 with
                            // precision 2 gives a limit of 12.35.
                            trimRecord.Minimum = Math.Round(detTrimRecord.NewValue, detTrimRecord.Precision);
                            changeFlag = true;
                        }
                        catch
                        {
                            // Any failure to find the limiting record is reported as
                            // IndexOutOfRangeException, and the original exception is dropped.
                            throw new IndexOutOfRangeException();
                        }
                    }
                }

                if ((trimRecord.RangeLimits & RangeTypes.MaxEcm) == RangeTypes.MaxEcm
                    || (trimRecord.RangeLimits & RangeTypes.MaxTable) == RangeTypes.MaxTable)
                {
                    if (trimRecord.MaximumSymbol != SystemName.UnknownParameter)
                    {
                        try
                        {
                            detTrimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(trimRecord.MaximumSymbol);
                            trimRecord.Maximum = Math.Round(detTrimRecord.NewValue, detTrimRecord.Precision);
                            changeFlag = true;
                        }
                        catch
                        {
                            throw new IndexOutOfRangeException();
                        }
                    }
                }

                // Records are written back only when a limit was copied, which avoids needless
                // writes for fixed-range records.
                if (changeFlag)
                {
                    this.iLibrary.TrimData.SetTrimRecord(trimRecord);
                }
            }
        }

        #endregion


        #region Protected methods

        /// <summary>
        /// This method will go through each parameter one at a time and make sure the parameter is within it's legal range.
        /// It will adjust the parameter if it is within range and flag the record with an error if it is out of range.  
        /// It will then create an appropriate error string and change that error string to what the parameter is set to.  If the
        /// legal range is dependent on another parameter (Min/Max ranges) it will adjust the associated parameter if the 
        /// dependent parameter changes to out of range.  At the end of execution, if any value (dependent or independent) was 
        /// out of range and needed to be corrected this method will return true for that record in the error arguments.
        /// </summary>
        /// <returns>Returns status indicating if any value was adjusted to stay within range</returns>
        protected bool PerformRangeTest()
        {
            return this.PerformRangeTest(false);
        }

        /// <summary>
        /// This method will go through each parameter one at a time and make sure the parameter is within it's legal range.
        /// It will adjust the parameter if it is within range and flag the record with an error if it is out of range.  
        /// It will then create an appropriate error string and change that error string to what the parameter is set to.  If the
        /// legal range is dependent on another parameter (Min/Max ranges) it will adjust the associated parameter if the 
        /// dependent parameter changes to out of range.  At the end of execution, if any value (dependent or independent) was 
        /// out of range and needed to be corrected this method will return true for that record in the error arguments.
        /// </summary>
        /// <param name="isNotFirstPass">Flag to indicate if this is a multipass range test</param>
        /// <returns>Returns status indicating if any value was adjusted to stay within range</returns>
        protected bool PerformRangeTest(bool isNotFirstPass)
        {
            TrimStructure trimRecord;
            int recordIndex;
            int recordCount;
            double maximum;
            double minimum;
            double value;
            double scalar;
            string specialFunctionErrorMessage = string.Empty;

            // Retrieve the number of trim records
            recordCount = this.iLibrary.TrimData.Count;

            // Check each record...
            // The for loop will check all parameters.  It may be required to check all parametrs multiple times.  The
            // m_InfiniteLoopFlag allows parameters to have a second chance they may not previously have had in determining
            // the minimum and maximum values.
            for (recordIndex = 0; recordIndex < recordCount; recordIndex++)
            {
                trimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(recordIndex);
                // Records marked NoAvailable, and records whose minimum and maximum are both zero,
                // count as having no range and are skipped entirely.
                if ((trimRecord.Operations & OperationTypes.NoAvailable) != OperationTypes.NoAvailable
                    && (trimRecord.Minimum != 0 || trimRecord.Maximum != 0))
                {
                    // A record that can be neither written to the ECM nor altered through an
                    // alternate route is read-only. Any edit is reverted to the old value and the
                    // message is replaced with the read-only text.
                    if ((trimRecord.Operations & OperationTypes.WriteToEcm) != OperationTypes.WriteToEcm
                        && (trimRecord.Operations & OperationTypes.AlternateTisAvailable) != OperationTypes.AlternateTisAvailable)
                    {
                        trimRecord.NewValue = trimRecord.OldValue;
                        trimRecord.ErrorCode = LibraryErrorCodes.InvalidRange;
                        // This clears the message before appending, so the read-only text is the
                        // only message left.
                        trimRecord.ErrorMessage = trimRecord.ErrorMessage.Remove(0, trimRecord.ErrorMessage.Length);
                        trimRecord.ErrorMessage += MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Ecm_MsgReadOnly");
                        this.iLibrary.TrimData.SetTrimRecord(trimRecord);
                    }
                    else
                    {
                        if (trimRecord.MinimumSymbol != SystemName.UnknownParameter)
                        {
                            // The records that supply this record's limits are corrected first, so
                            // the limits read below are already in range.
                            this.CheckDependentParameterRange(trimRecord, true);
                        }
                        if (trimRecord.MaximumSymbol != SystemName.UnknownParameter)
                        {
                            this.CheckDependentParameterRange(trimRecord, false);
                        }

                        // CheckDependentParameterRange changed the trim record, go get it again from the ECM
                        trimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(recordIndex);

                        minimum = trimRecord.Minimum;
                        maximum = trimRecord.Maximum;
                        scalar = trimRecord.Scalar;
                        // If the values are integers (have no decimal value) posted min/max sometimes allows for a 
                        // fractional value to be sent to the webserver.  This will keep that from happening.
                        if ((trimRecord.Operations & OperationTypes.Signed) == OperationTypes.Signed)
                        {
                            if((trimRecord.Minimum * scalar) != (int)((trimRecord.Minimum * scalar)))
                            {
                                minimum = (int)(trimRecord.Minimum * scalar);
                                minimum = minimum / scalar;
                            }
                            if((trimRecord.Maximum * scalar) != (int)((trimRecord.Maximum * scalar)))
                            {
                                maximum = (int)(trimRecord.Maximum * scalar) + 1;
                                maximum = maximum / scalar;
                            }
                        }
                        else
                        {
                            // Unsigned records cast through uint, so a negative scaled limit here
                            // does not take the signed path.
                            if((trimRecord.Minimum * scalar) != (uint)((trimRecord.Minimum * scalar)))
                            {
                                minimum = (uint)(trimRecord.Minimum * scalar);
                                minimum = minimum / scalar;
                            }
                            if((trimRecord.Maximum * scalar) != (uint)((trimRecord.Maximum * scalar)))
                            {
                                maximum = (uint)(trimRecord.Maximum * scalar) + 1;
                                maximum = maximum / scalar;
                            }
                        }
                        // If min > max, swap them
                        if(maximum < minimum)
                        {
                            double tempdouble;
                            tempdouble = minimum;
                            minimum = maximum;
                            maximum = tempdouble;
                        }

                        value = trimRecord.NewValue;
                        // Only values the user changed are checked. A value still equal to
                        // OldValue is left alone even if it is out of range.
                        if(trimRecord.NewValue != trimRecord.OldValue && value > maximum)
                        {
                            trimRecord.ErrorCode = LibraryErrorCodes.ErrorInNewValues;
                            // The error text is built before NewValue is clamped. The clamp uses
                            // the stored Maximum, not the grid-adjusted local maximum.
                            trimRecord = this.FormatErrorMessage(trimRecord, false);
                            this.errorFlag = true;
                            trimRecord.NewValue = trimRecord.Maximum;
                            // If the loop flag is true and a re-adjustment is happening turn off error field in trim record
                            // leave it in reset mode and set back loop flag
                            if(this.m_InfiniteLoopFlag)
                            {
                                String errorString = string.Format(ResourceFileManager.FormatProvider,
                                                                    MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Ecm_MsgInvalidRange"),
                                                                    trimRecord.EcmSystemName);
                                trimRecord.ErrorMessage = trimRecord.ErrorMessage.Insert(0, errorString);
                                trimRecord.NewValue = trimRecord.OldValue;
                                // Subtracting the flag value assumes AttemptReadOnly is currently
                                // set; if it is not, this arithmetic changes other bits of
                                // Operations.
                                trimRecord.Operations -= OperationTypes.AttemptReadOnly;     // Turn off error flag
                                this.m_InfiniteLoopFlag = false;
                            }
                            this.iLibrary.TrimData.SetTrimRecord(trimRecord);
                            // If this was a min or max param update table with new values
                            this.UpdateTable(trimRecord.SystemNameId, trimRecord.Maximum);
                        }
                        else
                        {
                            if(trimRecord.NewValue != trimRecord.OldValue && value < minimum)
                            {
                                trimRecord.ErrorCode = LibraryErrorCodes.ErrorInNewValues;
                                trimRecord = this.FormatErrorMessage(trimRecord, true);
                                this.errorFlag = true;
                                trimRecord.NewValue = trimRecord.Minimum;
                                // If the loop flag is true and a re-adjustment is happening turn off error field in trim record
                                // leave it in reset mode and set back loop flag
                                if(this.m_InfiniteLoopFlag)
                                {
                                    String errorString = string.Format(ResourceFileManager.FormatProvider,
                                                                        MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Ecm_MsgInvalidRange"),
                                                                        trimRecord.EcmSystemName);
                                    trimRecord.ErrorMessage = trimRecord.ErrorMessage.Insert(0, errorString);
                                    trimRecord.NewValue = trimRecord.OldValue;
                                    trimRecord.Operations -= OperationTypes.AttemptReadOnly;     // Turn off error flag
                                    this.m_InfiniteLoopFlag = false;
                                }
                                this.iLibrary.TrimData.SetTrimRecord(trimRecord);
                                // If this was a min or max param update table with new values
                                this.UpdateTable(trimRecord.SystemNameId, trimRecord.Minimum);
                            }

                            // A special range function runs only when the value passed the minimum
                            // check without an error. If it fails, the record is read again
                            // because the function may have rewritten it, and its current value is
                            // pushed out to dependent limits.
                            if (trimRecord.SpecialFunction != null && (trimRecord.Operations & OperationTypes.SpecialRange) == OperationTypes.SpecialRange)
                            {
                                if (!this.iLibrary.SpecialFunctions.Execute(trimRecord.SpecialFunction, trimRecord.Operations, ref specialFunctionErrorMessage))
                                {
                                    this.errorFlag = true;
                                    trimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(recordIndex);
                                    this.UpdateTable(trimRecord.SystemNameId, trimRecord.NewValue);
                                }
                            }
                        }
                    }
                }
            }
            // errorFlag is never reset in this class, so once any correction happens it stays true
            // for the life of this instance.
            return this.errorFlag;
        }

        /// <summary>
        /// Updates the trim records min/max values when the value they base min/max on is updated.
        /// </summary>
        /// <param name="systemName">The system name of the modified value</param>
        /// <param name="value">The new value of the modified parameter</param>
        protected void UpdateTable(SystemName systemName, double value)
        {
            TrimStructure trimRecord;
            int i;
            int j;

            i = this.iLibrary.TrimData.Count;

            // Go through each record
            for(j = 0;j < i;j++)
            {
                bool changeFlag = false;
                trimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(j);

                // If min and we need to change the minimum value in this record, change it
                if((trimRecord.RangeLimits & RangeTypes.MinEcm) == RangeTypes.MinEcm
                    || (trimRecord.RangeLimits & RangeTypes.MinTable) == RangeTypes.MinTable)
                {
                    if (trimRecord.MinimumSymbol == systemName)
                    {
                        trimRecord.Minimum = Math.Round(value, trimRecord.Precision);
                        changeFlag = true;
                    }
                }
                // If max and we need to change the maximum value in this record, change it
                if((trimRecord.RangeLimits & RangeTypes.MaxEcm) == RangeTypes.MaxEcm
                    || (trimRecord.RangeLimits & RangeTypes.MaxTable) == RangeTypes.MaxTable)
                {
                    if (trimRecord.MaximumSymbol == systemName)
                    {
                        trimRecord.Maximum = Math.Round(value, trimRecord.Precision);
                        changeFlag = true;
                    }
                }
                if (changeFlag)
                {
                    this.iLibrary.TrimData.SetTrimRecord(trimRecord);
                }
            }                
        }

        /// <summary>
        /// This method is called from within PerformRangeTest.  It grabs the trim record of the minimum/maximum range and updates
        /// it if the value it is dependent upon is outside of its range.
        /// </summary>
        /// <param name="trimRecord">The trim record to check dependencies for</param>
        /// <param name="minimumSymbol">A flag indicating if this is for the upper or lower range</param>
        private void CheckDependentParameterRange(TrimStructure trimRecord, bool minimumSymbol)
        {
            TrimStructure detTrimRecord;

            // Get correct trim record
            if(minimumSymbol)
            {
                detTrimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(trimRecord.MinimumSymbol);
            }
            else
            {
                detTrimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(trimRecord.MaximumSymbol);
            }

            // Do the check
            if((detTrimRecord.Operations & OperationTypes.NoAvailable) != OperationTypes.NoAvailable)
            {
                if (detTrimRecord.Minimum != 0 || detTrimRecord.Maximum != 0)
                {
                    if ((detTrimRecord.Operations & OperationTypes.WriteToEcm) == OperationTypes.WriteToEcm
                        || (detTrimRecord.Operations & OperationTypes.AlternateTisAvailable) == OperationTypes.AlternateTisAvailable)
                    {
                        if (detTrimRecord.NewValue < detTrimRecord.Minimum)
                        {
                            detTrimRecord.ErrorCode = LibraryErrorCodes.ErrorInNewValues;
                            detTrimRecord = this.FormatErrorMessage(detTrimRecord, true);
                            this.errorFlag = true;
                            detTrimRecord.NewValue = detTrimRecord.Minimum;

                            this.UpdateTable(detTrimRecord.SystemNameId, detTrimRecord.Minimum);
                        }
                        else if (detTrimRecord.NewValue > detTrimRecord.Maximum)
                        {
                            detTrimRecord.ErrorCode = LibraryErrorCodes.ErrorInNewValues;
                            detTrimRecord = this.FormatErrorMessage(detTrimRecord, false);
                            this.errorFlag = true;
                            detTrimRecord.NewValue = detTrimRecord.Maximum;

                            this.UpdateTable(detTrimRecord.SystemNameId, detTrimRecord.Maximum);
                        }
                        // The record is written back even when nothing was clamped, which stores
                        // it unchanged.
                        this.iLibrary.TrimData.SetTrimRecord(detTrimRecord);
                    }
                }
            }
        }


        /// <summary>
        /// Replaces the record's error message with its localized system name, then "must be
        /// greater or equal" or "must be less or equal", then the limit. The limit is converted
        /// when the display unit system differs from the ECM's native system, which this code takes
        /// to be metric only for EcmId 22616 and English otherwise.
        /// </summary>
        protected TrimStructure FormatErrorMessage(TrimStructure trimRecord, bool failMin)
        {
            TrimStructure detTrimRecord;
            string errorMessage;
            string tempString;
            // Precision to round error messages to
            UInt16 precision = trimRecord.Precision;
            double range = 0;

            // Make error message
            tempString = this.SystemNameResourceFile.GetString(trimRecord.SystemNameId.ToString());
            errorMessage = string.Format(ResourceFileManager.FormatProvider, "{0}", tempString);

            // Add range...
            trimRecord.ErrorMessage = trimRecord.ErrorMessage.Remove(0, trimRecord.ErrorMessage.Length);
            trimRecord.ErrorMessage += errorMessage;

            // Failed min or failed max?
            if(failMin)
            {
                trimRecord.ErrorMessage += MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Ecm_MsgMustBeGreaterOrEqual");

                // Check to see if min range had a parameter associated with it that was linked to an ECM parameter, only use the <> version of the validation failure statement if it is associated with an ECM parameter
                if((trimRecord.RangeLimits & RangeTypes.MinEcm) == RangeTypes.MinEcm)
                {
                    // This branch covers a fixed limit on a MinEcm record. It is shown with
                    // Precision digits and no fixed format. It is followed by a period.
                    if(trimRecord.MinimumSymbol == SystemName.UnknownParameter)
                    {
                        range = trimRecord.Minimum;

                        //English to Metric handling
                        if (DeviceManager.DisplayEnglishUnits)
                        {
                            if (EcmManager.Instance.DeviceInfo.EcmId == (short)EcmId.CORE2)
                            {
                                ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(
                                trimRecord.Units, trimRecord.Minimum);
                                range = Math.Round(res.Value, trimRecord.Precision);
                            }
                        }

                        else if (!DeviceManager.DisplayEnglishUnits)
                        {
                            if (EcmManager.Instance.DeviceInfo.EcmId != 22616)
                            {
                                ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(
                                trimRecord.Units, trimRecord.Minimum);
                                range = Math.Round(res.Value, trimRecord.Precision);
                            }
                        }

                        
                        tempString = string.Format(ResourceFileManager.FormatProvider, "{0}.", Math.Round(range, trimRecord.Precision));
                        trimRecord.ErrorMessage += tempString;
                    }
                    else
                    {
                        // The limit comes from another record. It is shown in parentheses and
                        // rounded to 2 digits regardless of precision, converted using this
                        // record's Units.
                        detTrimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(trimRecord.MinimumSymbol);
                        range = detTrimRecord.NewValue;

                        //English to Metric handling
                        if (DeviceManager.DisplayEnglishUnits)
                        {
                            if (EcmManager.Instance.DeviceInfo.EcmId == 22616)
                            {
                                ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(
                                trimRecord.Units, detTrimRecord.NewValue);
                                range = Math.Round(res.Value, 2);
                            }
                        }

                        else if (!DeviceManager.DisplayEnglishUnits)
                        {
                            if (EcmManager.Instance.DeviceInfo.EcmId != 22616)
                            {
                                ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(
                                trimRecord.Units, detTrimRecord.NewValue);
                                range = Math.Round(res.Value, 2);
                            }
                        }

                        tempString = string.Format(ResourceFileManager.FormatProvider, "({0}).", Math.Round(range, 2));
                        trimRecord.ErrorMessage += tempString;
                    }
                }
                else
                {
                    range = trimRecord.Minimum;

                    //English to Metric handling
                    if (DeviceManager.DisplayEnglishUnits)
                    {
                        if (EcmManager.Instance.DeviceInfo.EcmId == 22616)
                        {
                            ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(
                            trimRecord.Units, trimRecord.Minimum);
                            range = Math.Round(res.Value, trimRecord.Precision);
                        }
                    }

                    else if (!DeviceManager.DisplayEnglishUnits)
                    {
                        if (EcmManager.Instance.DeviceInfo.EcmId != 22616)
                        {
                            ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(
                            trimRecord.Units, trimRecord.Minimum);
                            range = Math.Round(res.Value, trimRecord.Precision);
                        }
                    }


                    // Any precision above 2 is shown with four decimals, so a precision of 3 shows
                    // one extra digit, and 5 or more are truncated in display.
                    switch(precision)
                    {
                        case 0: tempString = string.Format(ResourceFileManager.FormatProvider, "{0:f0}.", range);
                            break;
                        case 1: tempString = string.Format(ResourceFileManager.FormatProvider, "{0:f1}.", range);
                            break;
                        case 2: tempString = string.Format(ResourceFileManager.FormatProvider, "{0:f2}.", range);
                            break;
                        default: tempString = string.Format(ResourceFileManager.FormatProvider, "{0:f4}.", range);
                            break;
                    }
                    trimRecord.ErrorMessage += tempString;
                }
            }

            else
            {
                trimRecord.ErrorMessage += MultilingualFramework.ViewModels.CommonViewModel.GetLocalizedContent("Ecm_MsgMustBeLessOrEqual");

                // Check to see if max range had a parameter associated with it that was linked to an ECM parameter, only use the <> version of the validation failure statement if it is associated with an ECM parameter
                if((trimRecord.RangeLimits & RangeTypes.MaxEcm) == RangeTypes.MaxEcm)
                {
                    // This mirrors the minimum branch above, but with the maximum symbol and
                    // value.
                    if(trimRecord.MaximumSymbol == SystemName.UnknownParameter)
                    {
                        range = trimRecord.Maximum;

                        //English to Metric handling
                        if (DeviceManager.DisplayEnglishUnits)
                        {
                            if (EcmManager.Instance.DeviceInfo.EcmId == 22616)
                            {
                                ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(
                                trimRecord.Units, trimRecord.Maximum);
                                range = Math.Round(res.Value, trimRecord.Precision);
                            }
                        }

                        else if (!DeviceManager.DisplayEnglishUnits)
                        {
                            if (EcmManager.Instance.DeviceInfo.EcmId != 22616)
                            {
                                ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(
                                trimRecord.Units, trimRecord.Maximum);
                                range = Math.Round(res.Value, trimRecord.Precision);
                            }
                        }

                        tempString = string.Format(ResourceFileManager.FormatProvider, "{0}.", Math.Round(range, trimRecord.Precision));
                        trimRecord.ErrorMessage += tempString;
                    }
                    else
                    {
                        detTrimRecord = this.iLibrary.TrimData.RetrieveTrimRecord(trimRecord.MaximumSymbol);
                        range = detTrimRecord.NewValue;

                        //English to Metric handling
                        if (DeviceManager.DisplayEnglishUnits)
                        {
                            if (EcmManager.Instance.DeviceInfo.EcmId == 22616)
                            {
                                ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(
                                trimRecord.Units, detTrimRecord.NewValue);
                                range = Math.Round(res.Value, 2);
                            }
                        }

                        else if (!DeviceManager.DisplayEnglishUnits)
                        {
                            if (EcmManager.Instance.DeviceInfo.EcmId != 22616)
                            {
                                ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(
                                trimRecord.Units, detTrimRecord.NewValue);
                                range = Math.Round(res.Value, 2);
                            }
                        }

                        tempString = string.Format(ResourceFileManager.FormatProvider, "({0}).", Math.Round(range, 2));
                        trimRecord.ErrorMessage += tempString;
                    }
                }
                else
                {
                    range = trimRecord.Maximum;

                    //English to Metric handling
                    if (DeviceManager.DisplayEnglishUnits)
                    {
                        if (EcmManager.Instance.DeviceInfo.EcmId == 22616)
                        {
                            ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromMetricToEnglish(
                            trimRecord.Units, trimRecord.Maximum);
                            range = Math.Round(res.Value, trimRecord.Precision);
                        }
                    }

                    else if (!DeviceManager.DisplayEnglishUnits)
                    {
                        if (EcmManager.Instance.DeviceInfo.EcmId != 22616)
                        {
                            ValueUnitStructure res = UnitConversionManager.UnitConversionManager.Instance.ConvertFromEnglishToMetric(
                            trimRecord.Units, trimRecord.Maximum);
                            range = Math.Round(res.Value, trimRecord.Precision);
                        }
                    }

                    switch(precision)
                    {
                        case 0: tempString = string.Format(ResourceFileManager.FormatProvider, "{0:f0}.", range);
                            break;
                        case 1: tempString = string.Format(ResourceFileManager.FormatProvider, "{0:f1}.", range);
                            break;
                        case 2: tempString = string.Format(ResourceFileManager.FormatProvider, "{0:f2}.", range);
                            break;
                        default: tempString = string.Format(ResourceFileManager.FormatProvider, "{0:f4}.", range);
                            break;
                    }
                    trimRecord.ErrorMessage += tempString;
                }
            }

            return trimRecord;
        }

        #endregion
    }
}
