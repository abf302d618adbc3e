/*
 * Enforces the dependency rules attached to trim and feature records in the library that
 * EcmManager holds. Any new value that breaks a rule is reset, and an error code and a localized
 * message are written into the record. CheckDependencies starts a new session number and
 * repeatedly runs CheckTrimTable and CheckFeatureTable. These walk every record and test each
 * dependency with CheckCriteria1 (this record's new value) and CheckCriteria2 (the referenced
 * parameter's new value). On a match they apply GetFailValue and FormatErrorMessage before storing
 * the record back. The session number is shared state, and a rule stamped with the current session
 * is skipped for the rest of that call.
 */
using System;
using System.Collections.Generic;
using Librarian = Torlalor.LorvoRix.Common.EcmDataManagement;
using MultilingualFramework.ViewModels;
using System.Resources;
using System.Windows;

namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    public class DependencyTest
    {
        #region Private Members
        /// <summary>
        /// Taken from EcmManager in the constructor and used for every record read and write here,
        /// though CheckCriteria2 and FormatErrorMessage also reach the library through
        /// EcmManager.Instance directly for type lookups.
        /// </summary>
        private ILibraryInterface iLibrary;
        /// <summary>
        /// Raised by one at the start of each CheckDependencies call, so the first call uses
        /// session 1; dependency entries stamped with the current value are skipped by both table
        /// checks, which means a stamp only holds for the call that set it.
        /// </summary>
        private short m_SessionNumber;
        /// <summary>
        /// Set once from the device's EcmId; when true, CheckTrimTable also adjusts the
        /// UserSelectableCheck operation flag and the ToolOptions range flag.
        /// </summary>
        private bool m_IsCore2; // Workaround for some code shared between Core1 and Core2
        private ResourceManager m_ResourceManager;
        private const int MAX_SELECTIONS = 10;
        #endregion
        /// <summary>
        /// Created on first read from the SystemNames resources of the executing assembly and
        /// reused afterwards; the message builders below take their text from
        /// CommonViewModel.GetLocalizedContent.
        /// </summary>
        public ResourceManager SystemNameResourceFile
        {
            get
            {
                if (m_ResourceManager == null)
                {
                    m_ResourceManager = new ResourceManager("Torlalor.LorvoRix.Common.EcmDataManagement.SystemNames", System.Reflection.Assembly.GetExecutingAssembly());
                }
                return m_ResourceManager;
            }
        }

        #region Constructor
        /// <summary>
        /// Reads the library and device id from the EcmManager singleton once, so later changes
        /// there are not seen by this instance.
        /// </summary>
        public DependencyTest()
        {
            iLibrary = EcmManager.Instance.LibraryInterface;
            m_IsCore2 = EcmManager.Instance.DeviceInfo.EcmId == (short)EcmId.CORE2;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Always passes true to both table checks so dependencies are evaluated. Example: pass 1
        /// resets a trim (count 1), pass 2 changes nothing, and the loop ends returning true.
        /// </summary>
        public bool CheckDependencies()
        {
            bool retVal = true;
            int count = 0;
            m_SessionNumber++;

            // The loop runs until the trim pass reports no change and the feature pass reports no
            // change, since resetting one value can break a rule on another. Every pass that
            // changes either table adds to count, so the 15-pass limit guards against values
            // that keep resetting each other.
            while (retVal)
            {
                retVal = CheckTrimTable(true);
                // Both checks run on every pass, even when the trim check already reported a
                // change, so the feature table is also brought in line before the next pass.
                if(CheckFeatureTable(true))
                {
                    retVal = true;
                }
                if (retVal)
                {
                    count++;
                }

                // Reaching 15 changing passes throws DependencyErrorException instead of
                // returning, so callers never see a false result from this method.
                if (count >= 15)
                {
                    throw new DependencyErrorException();
                }
            }

            return true;
        }        
        #endregion        

        #region Protected Methods

        /// <summary>
        /// Walks every trim record in index order and skips records that have all NoAvailable bits
        /// set. Returns true only when a dependency reset a value or a special function returned
        /// false. The read-only reset and the Core2 flag updates are written back without counting
        /// as a change, so by themselves they never keep CheckDependencies looping.
        /// </summary>
        protected bool CheckTrimTable(bool overrideDependency)
        {
            TrimStructure trimRecord;
            bool dataChanged = false;
            string specError = string.Empty;
            int trimCount = iLibrary.TrimData.Count;
            for (int trimIndex = 0; trimIndex < trimCount; trimIndex++)
            {
                trimRecord = iLibrary.TrimData.RetrieveTrimRecord(trimIndex);
                if ((trimRecord.Operations & OperationTypes.NoAvailable) != OperationTypes.NoAvailable)
                {
                    // A record that can be neither written to the ECM nor supplied another way
                    // gets its old value back with error code 3 and the read-only message; its
                    // dependencies, special function and Core2 flags are not examined.
                    if ((trimRecord.Operations & OperationTypes.WriteToEcm  ) == 0 && (trimRecord.Operations & OperationTypes.AlternateTisAvailable) == 0)
                    {
                        trimRecord.NewValue = trimRecord.OldValue;
                        trimRecord.ErrorCode = 3;
                        // Remove(0, Length) empties the message so the read-only text replaces any
                        // earlier message instead of following it.
                        trimRecord.ErrorMessage = trimRecord.ErrorMessage.Remove(0, trimRecord.ErrorMessage.Length);
                        trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgReadOnly");

                        iLibrary.TrimData.SetTrimRecord(trimRecord);
                        continue;
                    }
                    //Check all Trims for Dependencies
                    for (int dependencyIndex = 0; dependencyIndex < trimRecord.Dependency.Length; dependencyIndex++)
                    {
                        //Only check dependency if its not already checked
                        if (trimRecord.Dependency[dependencyIndex].SessionNumber != m_SessionNumber)
                        {

                            // With false no dependency is evaluated at all; CheckDependencies
                            // always passes true.
                            if (overrideDependency)
                            {
                                //Check Dependencies Against Their New Values
                                if (CheckCriteria1(trimRecord.Dependency[dependencyIndex], (int)trimRecord.NewValue))
                                {
                                    // Both conditions must hold; e.g. a rule "> 5 if other = 1"
                                    // fires for a NewValue of 7 only while the referenced
                                    // parameter's new value is 1.
                                    if (CheckCriteria2(trimRecord.Dependency[dependencyIndex]))
                                    {
                                        trimRecord.NewValue = GetFailValue(trimRecord.Dependency[dependencyIndex].FailValue, trimRecord.OldValue);
                                        trimRecord.ErrorCode = 959;
                                        // FormatErrorMessage rebuilds ErrorMessage from scratch
                                        // and stamps the session for an "@" rule; the returned
                                        // record replaces the local one so those changes reach
                                        // SetTrimRecord.
                                        trimRecord = FormatErrorMessage(trimRecord, dependencyIndex);

                                        // Later dependencies in this same loop test the reset
                                        // NewValue, so several rules on one record can fire in
                                        // turn, and the last one to fire decides the stored value
                                        // and message.
                                        dataChanged = true;
                                        iLibrary.TrimData.SetTrimRecord(trimRecord);
                                    }
                                }
                            }
                        }
                    }
                    // Runs only for records with a non-empty SpecialFunction and the
                    // SpecialDependency flag; a false result counts as a change, so another pass
                    // follows. specError is shared by all records and is not read here.
                    if (trimRecord.SpecialFunction.Length > 0 && (trimRecord.Operations & OperationTypes.SpecialDependency) == OperationTypes.SpecialDependency)
                    {
                        if (!iLibrary.SpecialFunctions.Execute(trimRecord.SpecialFunction, trimRecord.Operations, ref specError))
                        {
                            dataChanged = true;
                        }
                    }

                    // On Core2, a record without EcmOperation gets UserSelectableCheck added and,
                    // while it carries no error, loses the ToolOptions range flag; each change is
                    // written back at once.
                    if (m_IsCore2 && (trimRecord.Operations & OperationTypes.EcmOperation) == 0)
                    {
                        if ((trimRecord.Operations & OperationTypes.UserSelectableCheck) == 0)
                        {
                            trimRecord.Operations = trimRecord.Operations | OperationTypes.UserSelectableCheck;
                            iLibrary.TrimData.SetTrimRecord(trimRecord);
                        }

                        // ErrorCode is read after this pass's dependency checks, so a record given
                        // 959 just above, or holding any nonzero code, keeps its ToolOptions flag.
                        if ((trimRecord.RangeLimits & RangeTypes.ToolOptions) == RangeTypes.ToolOptions && trimRecord.ErrorCode == 0)
                        {
                            trimRecord.RangeLimits = trimRecord.RangeLimits & ~(RangeTypes.ToolOptions);
                            iLibrary.TrimData.SetTrimRecord(trimRecord);
                        }
                    }
                }
            }
            return dataChanged;
        }

        /// <summary>
        /// Feature counterpart of CheckTrimTable with the same skip, read-only and session rules.
        /// Values are booleans mapped to 0 and 1 for comparison, and there is no special-function
        /// or Core2 step.
        /// </summary>
        protected bool CheckFeatureTable(bool overrideDependency)
        {
            FeatureStructure featureRecord;
            bool dataChanged = false;
            int numOfFeatures = iLibrary.FeatureData.Count;
            for (int featureCount = 0; featureCount < numOfFeatures; featureCount++)
            {
                featureRecord = iLibrary.FeatureData.RetrieveFeatureRecord(featureCount);
                if ((featureRecord.Operations & OperationTypes.NoAvailable) != OperationTypes.NoAvailable)
                {
                    // Same read-only handling as for trims: the old state is restored with code 3
                    // and the read-only message, and no change is reported.
                    if ((featureRecord.Operations & OperationTypes.WriteToEcm) == 0 && (featureRecord.Operations & OperationTypes.AlternateTisAvailable) == 0)
                    {
                        featureRecord.NewValue = featureRecord.OldValue;
                        featureRecord.ErrorCode = 3;
                        featureRecord.ErrorMessage = featureRecord.ErrorMessage.Remove(0, featureRecord.ErrorMessage.Length);
                        featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgReadOnly");

                        iLibrary.FeatureData.SetFeatureRecord(featureRecord);
                        continue;
                    }
                    //Check all Features for Dependencies
                    for (int dependencyIndex = 0; dependencyIndex < featureRecord.Dependency.Length; dependencyIndex++)
                    {
                        //Only check dependency if its not already checked
                        if (featureRecord.Dependency[dependencyIndex].SessionNumber != m_SessionNumber)
                        {
                            if (overrideDependency)
                            {
                                //Check Dependencies Against Their New Values

                                int cmpValue = (featureRecord.NewValue) ? 1 : 0;

                                if (CheckCriteria1(featureRecord.Dependency[dependencyIndex], cmpValue))
                                {
                                    if (CheckCriteria2(featureRecord.Dependency[dependencyIndex]))
                                    {
                                        cmpValue = (featureRecord.OldValue) ? 1 : 0;
                                        // The fail value is compared with exactly 1: "Old" gives
                                        // back the old state, "1" enables, and any other number,
                                        // such as 0 or 2, disables.
                                        featureRecord.NewValue = GetFailValue(featureRecord.Dependency[dependencyIndex].FailValue, cmpValue) == 1;
                                        featureRecord.ErrorCode = 959;
                                        featureRecord = FormatErrorMessage(featureRecord, dependencyIndex);

                                        dataChanged = true;
                                        iLibrary.FeatureData.SetFeatureRecord(featureRecord);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return dataChanged;
        }

        /// <summary>
        /// Tests this parameter's own value against the rule's first condition. A fractional
        /// C1Value is rounded by Convert.ToInt32 to the nearest whole number, with halves going to
        /// even (2.5 gives 2). "@" always matches, "~" never does, and an unknown operator string
        /// counts as no match.
        /// </summary>
        public bool CheckCriteria1(DependencyFormat dependency, int parameterValue)
        {
            bool retVal = false;

            // With C1Value 5: "=" matches only 5, "!=" anything else, ">" 6 and up, "<" 4 and
            // down.
            switch (dependency.C1Operator)
            {
                case "=":
                    if (parameterValue == Convert.ToInt32(dependency.C1Value))
                        retVal = true;
                    break;
                case "!=":
                    if (parameterValue != Convert.ToInt32(dependency.C1Value))
                        retVal = true;
                    break;
                case ">":
                    if (parameterValue > Convert.ToInt32(dependency.C1Value))
                        retVal = true;
                    break;
                case "<":
                    if (parameterValue < Convert.ToInt32(dependency.C1Value))
                        retVal = true;
                    break;
                case "@":
                    retVal = true;
                    break;
                case "~":
                    break;
                default:
                    retVal = false;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Evaluates the rule's second condition against the parameter named by SystemNameC2. A
        /// SystemNameC2 of 0, or an ArgumentException during the type or record lookup, makes the
        /// condition false, so the rule cannot fire. The trim table is used when the type carries
        /// the Trim flag and the feature table otherwise, with a feature's state read as 0 or 1.
        /// </summary>
        public bool CheckCriteria2(DependencyFormat dependency)
        {
            bool retVal = false;
            double tempValue = 0.0;
            OperationTypes tempOperations;        
            try
            {
                if (dependency.SystemNameC2 != 0)
                {
                    if (((EcmManager.Instance.LibraryInterface.GetTypeBySystemName(dependency.SystemNameC2)) & ParameterTypes.Trim) == ParameterTypes.Trim)
                    {
                        TrimStructure trim = iLibrary.TrimData.RetrieveTrimRecord(dependency.SystemNameC2);
                        tempValue = trim.NewValue;
                        tempOperations = trim.Operations;
                    }
                    else
                    {
                        FeatureStructure feature = iLibrary.FeatureData.RetrieveFeatureRecord(dependency.SystemNameC2);
                        tempValue = (feature.NewValue) ? 1 : 0;
                        tempOperations = feature.Operations;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            // Unlike criterion 1 the value is not truncated: a trim at 4.9 fails "= 4" but passes
            // "> 4".
            switch (dependency.C2Operator)
            {
                case "=":
                    if (tempValue == Convert.ToInt32(dependency.C2Value))
                        retVal = true;
                    break;
                case "!=":
                    if (tempValue != Convert.ToInt32(dependency.C2Value))
                        retVal = true;
                    break;
                case ">":
                    if (tempValue > Convert.ToInt32(dependency.C2Value))
                        retVal = true;
                    break;
                case "<":
                    if (tempValue < Convert.ToInt32(dependency.C2Value))
                        retVal = true;
                    break;
                // "@" here tests whether the referenced parameter has the InFile flag rather than
                // its value; "~" and unknown operators never match.
                case "@":
                    if ((tempOperations & OperationTypes.InFile) == OperationTypes.InFile)
                        retVal = true;
                    break;
                case "~":
                    break;
                default:
                    retVal = false;
                    break;
            }
            return retVal;
        }

        protected double GetFailValue(string failValue, double oldValue)
        {
            double tempValue;
            if (failValue == "Old")
            {
                tempValue = oldValue;
            }
            else
            {
                //Convert fail value to correct number depending on number format
                tempValue = Convert.ToDouble(failValue, ResourceFileManager.FormatProvider);
            }

            return tempValue;
        }

        /// <summary>
        /// Rebuilds the trim record's ErrorMessage from the dependency at dependencyIndex in this
        /// order: parameter name, phrase for the first operator, required value, the "if" text,
        /// referenced name, phrase for the second operator, then its value. The first phrase states
        /// the opposite of the matched condition; e.g. a rule that fired on "=" reads "cannot be".
        /// </summary>
        protected TrimStructure FormatErrorMessage(TrimStructure trimRecord, int dependencyIndex)
        {
            string text = string.Empty;
            string selectionNameText = string.Empty;
            bool selectionFound = true;
            trimRecord.ErrorMessage = trimRecord.ErrorMessage.Remove(0, trimRecord.ErrorMessage.Length);

            //Populate left side parameter name
            string resourceName = "SystemName_";
            SystemName systemName = trimRecord.SystemNameId;
            // Names are looked up under "SystemName_" followed by the enum member's name, e.g. a
            // member X gives the key "SystemName_X".
            selectionNameText = CommonViewModel.GetLocalizedContent(resourceName + systemName.ToString());
            trimRecord.ErrorMessage += string.Format(ResourceFileManager.FormatProvider, "{0}", selectionNameText);
            switch (trimRecord.Dependency[dependencyIndex].C1Operator)
            {
                case "=":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgCannotBe");
                    break;
                case "!=":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgMustBe");
                    break;
                case ">":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgMustBeLess");
                    break;
                case "<":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgMustBeGreater");
                    break;
                case "@":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgCannotBeProgrammed");
                    // Setting the current session number here marks an "@" rule on this copy of the
                    // record; the change is stored with the record when the caller writes it back.
                    trimRecord.Dependency[dependencyIndex].SessionNumber = m_SessionNumber;
                    break;
            }

            // For "@" and "~" no value follows the phrase. Otherwise the selection whose Value
            // equals C1Value supplies "set to "text"(value)"; selectionFound stays true when none
            // matches, and the raw C1Value is appended instead.
            if (!trimRecord.Dependency[dependencyIndex].C1Operator.Equals("@", StringComparison.CurrentCulture) &&
                !trimRecord.Dependency[dependencyIndex].C1Operator.Equals("~", StringComparison.CurrentCulture))
            {
                for (int count = 0; count < trimRecord.Selection.Length; count++)
                {
                    if (trimRecord.Selection[count].Value == Convert.ToInt32(trimRecord.Dependency[dependencyIndex].C1Value))
                    {
                        trimRecord.ErrorMessage += string.Format(ResourceFileManager.FormatProvider, CommonViewModel.GetLocalizedContent("Ecm_MsgSetTo") + "\"{0}\"({1})", trimRecord.Selection[count].SelectionTextId, trimRecord.Selection[count].Value);
                        selectionFound = false;
                        break;
                    }
                }

                if (selectionFound)
                {
                    trimRecord.ErrorMessage += trimRecord.Dependency[dependencyIndex].C1Value; ;
                }
            }
            //Add IF
            trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIf");
            //=========================================
            //Populate right side parameter name
            //=========================================
            text = string.Empty;
            selectionFound = true;

            // Three cases follow. A Feature shows its name and enabled or disabled by C2Value. A
            // type equal to Trim shows its name and a selection or raw value. Any other type adds
            // neither, leaving only the operator phrase. This is an equality test, while
            // CheckCriteria2 tests for the Trim flag.
            Librarian.ParameterTypes paramType = EcmManager.Instance.LibraryInterface.GetTypeBySystemName(trimRecord.Dependency[dependencyIndex].SystemNameC2);
            if (paramType != Librarian.ParameterTypes.Feature)
            {
                if (paramType == Librarian.ParameterTypes.Trim)
                {
                    TrimStructure tempTrimRecord;
                    tempTrimRecord = iLibrary.TrimData.RetrieveTrimRecord(trimRecord.Dependency[dependencyIndex].SystemNameC2);
                    resourceName = "SystemName_";
                    systemName = tempTrimRecord.SystemNameId;
                    selectionNameText = CommonViewModel.GetLocalizedContent(resourceName + systemName.ToString());
                    trimRecord.ErrorMessage += string.Format(ResourceFileManager.FormatProvider, "{0}", selectionNameText);
                    // "@" and "~" leave text empty, so nothing follows the operator phrase.
                    if (!trimRecord.Dependency[dependencyIndex].C2Operator.Equals("@", StringComparison.CurrentCulture) && !trimRecord.Dependency[dependencyIndex].C2Operator.Equals("~", StringComparison.CurrentCulture))
                    {
                        for (int count = 0; count < tempTrimRecord.Selection.Length; count++)
                        {
                            if (tempTrimRecord.Selection[count].Value == Convert.ToInt32(trimRecord.Dependency[dependencyIndex].C2Value))
                            {
                                text = string.Format(ResourceFileManager.FormatProvider, CommonViewModel.GetLocalizedContent("Ecm_MsgSetTo") + "\"{0}\"({1}).", tempTrimRecord.Selection[count].SelectionTextId, tempTrimRecord.Selection[count].Value);
                                selectionFound = false;    
                                break;
                            }
                        }

                        if (selectionFound)
                        {
                            text = trimRecord.Dependency[dependencyIndex].C2Value.ToString(ResourceFileManager.FormatProvider);
                        }
                    }
                }
            }
            else //its a Feature
            {
                FeatureStructure tempFeatureRecord;
                tempFeatureRecord = iLibrary.FeatureData.RetrieveFeatureRecord(trimRecord.Dependency[dependencyIndex].SystemNameC2);
                resourceName = "SystemName_";
                systemName = tempFeatureRecord.SystemNameId;
                selectionNameText = CommonViewModel.GetLocalizedContent(resourceName + systemName.ToString());
                trimRecord.ErrorMessage += string.Format(ResourceFileManager.FormatProvider, "{0}  ", selectionNameText);

                // C2Value 0 reads as disabled and any other value as enabled.
                text = trimRecord.Dependency[dependencyIndex].C2Value == 0 ? CommonViewModel.GetLocalizedContent("Ecm_MsgDisabled") : CommonViewModel.GetLocalizedContent("Ecm_MsgEnabled");
            }
            // "~" and unknown operators add no phrase, so the value text follows the name
            // directly.
            switch (trimRecord.Dependency[dependencyIndex].C2Operator)
            {
                case "=":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIs");
                    break;
                case "!=":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIsNot");
                    break;
                case ">":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIsGreaterThan");
                    break;
                case "<":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIsLessThan");
                    break;
                case "@":
                    trimRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIsSupplied");
                    break;
            }
            trimRecord.ErrorMessage += text;
            
            return trimRecord;
        }

        /// <summary>
        /// Feature version of the message builder with the same layout. The required value on the
        /// left is shown as enabled or disabled, with C1Value 0 meaning disabled, rather than as a
        /// selection, and the name is followed by a space.
        /// </summary>
        protected FeatureStructure FormatErrorMessage(FeatureStructure featureRecord, int dependencyIndex)
        {
            string text = string.Empty;
            string selectionNameText = string.Empty;
            bool selectionFound = true;
            featureRecord.ErrorMessage = featureRecord.ErrorMessage.Remove(0, featureRecord.ErrorMessage.Length);
            //Populate left side parameter name
            string resourceName = "SystemName_";
            SystemName systemName = featureRecord.SystemNameId;
            selectionNameText = CommonViewModel.GetLocalizedContent(resourceName + systemName.ToString());
            featureRecord.ErrorMessage += string.Format(ResourceFileManager.FormatProvider, "{0} ", selectionNameText);
            switch (featureRecord.Dependency[dependencyIndex].C1Operator)
            {
                case "=":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgCannotBe");
                    break;
                case "!=":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgMustBe");
                    break;
                case ">":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgMustBeLess");
                    break;
                case "<":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgMustBeGreater");
                    break;
                case "@":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgCannotBeProgrammed");
                    featureRecord.Dependency[dependencyIndex].SessionNumber = m_SessionNumber;
                    break;
            }

            if (!featureRecord.Dependency[dependencyIndex].C1Operator.Equals("@", StringComparison.CurrentCulture) &&
                !featureRecord.Dependency[dependencyIndex].C1Operator.Equals("~", StringComparison.CurrentCulture))
            {
                featureRecord.ErrorMessage += featureRecord.Dependency[dependencyIndex].C1Value == 0 ? CommonViewModel.GetLocalizedContent("Ecm_MsgDisabled") : CommonViewModel.GetLocalizedContent("Ecm_MsgEnabled");
            }
            //Add IF
            featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIf");
            //=========================================
            //Populate right side parameter name
            //=========================================

            Librarian.ParameterTypes paramType = EcmManager.Instance.LibraryInterface.GetTypeBySystemName(featureRecord.Dependency[dependencyIndex].SystemNameC2);
            if (paramType != Librarian.ParameterTypes.Feature)
            {
                if (paramType == Librarian.ParameterTypes.Trim)
                {
                    TrimStructure tempTrimRecord;
                    tempTrimRecord = iLibrary.TrimData.RetrieveTrimRecord(featureRecord.Dependency[dependencyIndex].SystemNameC2);
                    resourceName = "SystemName_";
                    systemName = tempTrimRecord.SystemNameId;
                    selectionNameText = CommonViewModel.GetLocalizedContent(resourceName + systemName.ToString());
                    featureRecord.ErrorMessage += string.Format(ResourceFileManager.FormatProvider, "{0} ", selectionNameText);
                    text = string.Empty;
                    if (!featureRecord.Dependency[dependencyIndex].C2Operator.Equals("@", StringComparison.CurrentCulture) &&
                        !featureRecord.Dependency[dependencyIndex].C2Operator.Equals("~", StringComparison.CurrentCulture))
                    {
                        // This loop does not stop at a match, so if several selections share
                        // C2Value the last one's text is used; the text has no quotes or
                        // parentheses, unlike the trim version.
                        for (int count = 0; count < tempTrimRecord.Selection.Length; count++)
                        {
                            if (tempTrimRecord.Selection[count].Value == Convert.ToInt32(featureRecord.Dependency[dependencyIndex].C2Value))
                            {
                                text = string.Format(ResourceFileManager.FormatProvider, CommonViewModel.GetLocalizedContent("Ecm_MsgSetTo") + "{0} {1}.", tempTrimRecord.Selection[count].SelectionTextId, tempTrimRecord.Selection[count].Value);
                                selectionFound = false;
                            }
                        }

                        if (selectionFound)
                        {
                            text = featureRecord.Dependency[dependencyIndex].C2Value.ToString(ResourceFileManager.FormatProvider);
                        }
                    }
                }
            }
            else //its a Feature
            {
                FeatureStructure tempFeatureRecord;
                tempFeatureRecord = iLibrary.FeatureData.RetrieveFeatureRecord(featureRecord.Dependency[dependencyIndex].SystemNameC2);
                resourceName = "SystemName_";
                systemName = tempFeatureRecord.SystemNameId;
                selectionNameText = CommonViewModel.GetLocalizedContent(resourceName + systemName.ToString());
                featureRecord.ErrorMessage += string.Format(ResourceFileManager.FormatProvider, "{0}  ", selectionNameText);

                text = featureRecord.Dependency[dependencyIndex].C2Value == 0 ? CommonViewModel.GetLocalizedContent("Ecm_MsgDisabled") : CommonViewModel.GetLocalizedContent("Ecm_MsgEnabled");
            }
            switch (featureRecord.Dependency[dependencyIndex].C2Operator)
            {
                case "=":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIs");
                    break;
                case "!=":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIsNot");
                    break;
                case ">":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIsGreaterThan");
                    break;
                case "<":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIsLessThan");
                    break;
                case "@":
                    featureRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgIsSupplied");
                    break;
            }
            featureRecord.ErrorMessage += text;
            return featureRecord;
        }
        #endregion
    }
}
