/*
 * Writes settings and reset commands to an engine control module for the four record tables the
 * injected library holds (passwords, dataplate, features, trims), choosing one of three paths by
 * ModuleId. CORE2 writes go through named operations under a change lock, batch changed records
 * into one WriteMultipleData call and, after a transport failure, retry record by record.
 * RoadRelay4 and RoadRelay5 writes look up each parameter's NTN and offset in a local SQL Server
 * Compact table, send scaled values with WriteRRData, and are bracketed by reading and writing the
 * module's audit trail. Other modules write record by record between PrepareForEcmWriteCpp, which
 * checks access, footprint, status and engine speed, and CompleteEcmWriteCpp, which stores the
 * audit trail and restores the footprint. Record writes generally need the WriteToEcm flag and a
 * NewValue that differs from OldValue, and transport failures are mostly stored on a record as
 * ErrorCode 2005 rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Text;
using Torlalor.LorvoRix.Common.Exceptions;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Connections;
using MultilingualFramework.ViewModels;
using RangeLimitTypes = Torlalor.LorvoRix.Common.EcmDataManagement.RangeTypes;
using UIOperationTypes = Torlalor.LorvoRix.Common.EcmDataManagement.OperationTypes;
using SystemOperationTypes = Torlalor.LorvoRix.Common.EcmDataManagement.OperationTypes;



namespace Torlalor.LorvoRix.Common.EcmDataManagement
{
    /// <summary>
    /// This class provides methods for writing to the ecm
    /// </summary>
    public class WriteEcmData : EcmDatabaseClass, IWriteEcmDataInterface
    {
        /// <summary>
        /// Supplies the ModuleId that picks the write path, and the password, dataplate, feature
        /// and trim tables. Their records carry NewValue, OldValue, Operations flags and the
        /// ErrorCode and ErrorMessage fields that failed writes fill in.
        /// </summary>
        private ILibraryInterface iLibrary;
        /// <summary>
        /// Starts as true and is read and set only through the WriteAuditTrail property.
        /// </summary>
        private bool m_WriteAuditTrail = true;
        /// <summary>
        /// Starts as false and is read and set only through the WriteWithEngineSpeed property.
        /// </summary>
        private bool m_WriteWithEngineSpeed;
        /// <summary>
        /// The range and dependency validators are built once per writer in the constructor and are
        /// run only by ValidateNewSettings.
        /// </summary>
        private RangeTest m_RangeTest;
        private DependencyTest m_DependencyTest;
        /// <summary>
        /// Raised by PrepareForEcmWriteCpp when the module has a security level but none of the
        /// master, adjustable or reset access bits is held. It fires just before
        /// PasswordNotSetException is thrown, so subscribers run first and the write still stops.
        /// </summary>
        public event EventHandler OnPasswordRequired;

        /// <summary>
        /// Stores the library and builds the two validators. No module traffic happens until a
        /// write, reset or prepare method is called.
        /// </summary>
        public WriteEcmData(ILibraryInterface library)
        {
            this.iLibrary = library;
            this.m_RangeTest = new RangeTest();
            this.m_DependencyTest = new DependencyTest();
        }

        #region public interface to write

        /// <summary>
        /// Writes all dataplate data to the ECM
        /// </summary>
        public void WriteEcmDataplateData()
        {
            // Every public write here routes by ModuleId the same way: CORE2 goes to the Clip
            // methods, RoadRelay4 and RoadRelay5 go to the RR methods or to an empty block, and
            // any other id goes to the Cpp methods. Dataplate writes do nothing on RoadRelay
            // modules, and this overload sends without saving.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmDataplateDataClip(false);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
            { }
            else
                WriteEcmDataplateDataCpp(false);
        }
        /// <summary>
        /// This method writes a single segment to the ecm.
        /// </summary>
        /// <param name="systemName">an integer representing a segment</param>
        /// <param name="theValue">a string representing the number to be written</param>
        public void WriteEcmDataplateData(SystemName systemName, string theValue)
        {
            // In demo mode the call returns before any module is touched. Only this overload and
            // the two-argument password overload carry this guard; the other public writes reach
            // the module whatever the mode.
            if (EcmManager.Instance.DemoMode)
                return;


            // The single-segment write passes true, so on CORE2 and on other modules the change is
            // saved right after it is written.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmDataplateDataClip(systemName, theValue, true);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
            { }
            else
                WriteEcmDataplateDataCpp(systemName, theValue, true);
        }
        /// <summary>
        /// Writes all dataplate data to the ECM
        /// </summary>
        /// <param name="saveSettings">true = save the setting,false = just send the setting to ECM</param>
        public void WriteEcmDataplateData(bool saveSettings)
        {
            // saveSettings only decides whether the Clip or Cpp bulk write ends with a save.
            // RoadRelay modules get no dataplate write at all.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmDataplateDataClip(saveSettings);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
            { }
            else
                WriteEcmDataplateDataCpp(saveSettings);
        }
        /// <summary>
        /// This method writes a single segment to the ecm.
        /// </summary>
        /// <param name="systemName">an integer representing a segment</param>
        /// <param name="theValue">a string representing the number to be written</param>
        /// <param name="saveSettings">true = save the setting,false = just send the setting to ECM</param>
        public void WriteEcmDataplateData(SystemName systemName, string theValue, bool saveSettings)
        {
            // Same routing as the other dataplate overloads, with the caller choosing whether the
            // single segment is saved.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmDataplateDataClip(systemName, theValue, saveSettings);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
            { }
            else
                WriteEcmDataplateDataCpp(systemName, theValue, saveSettings);
        }
        /// <summary>
        /// Write all features to ECM
        /// </summary>
        public void WriteEcmFeatureData()
        {
            // Bulk feature write without a save. On RoadRelay modules the false argument means the
            // RR write runs no PrepareForEcmWrite before it sends the feature array.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmFeatureDataClip(false);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                WriteEcmFeatureDataRR(false);
            else
                WriteEcmFeatureDataCpp(false);
        }
        /// <summary>
        /// Write a single feature to the ecm. Checks the OperationType for possible protection.
        /// you can overload this method. The second overload will save the setting in NVRAM after
        /// the feature is written to the ECM.
        /// </summary>
        /// <param name="systemName">the featuring selected</param>
        /// <param name="theValue">the value of the feature</param>
        public void WriteEcmFeatureData(SystemName systemName, bool theValue)
        {
            // Writes and saves one feature. On RoadRelay modules the true argument makes the RR
            // write call PrepareForEcmWrite first.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmFeatureDataClip(systemName, theValue, true);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                WriteEcmFeatureDataRR(systemName, theValue, true);
            else
                WriteEcmFeatureDataCpp(systemName, theValue, true);
        }
        /// <summary>
        /// Write a single feature to the ecm. Checks the OperationType for possible protection.
        /// you can overload this method. The second overload will save the setting in NVRAM after
        /// the feature is written to the ECM.
        /// </summary>
        /// <param name="saveSettings">true = save the setting,false = just send the setting to ECM</param>
        public void WriteEcmFeatureData(bool saveSettings)
        {
            // On RoadRelay modules the flag is passed to the RR write, where it decides whether
            // PrepareForEcmWrite runs. On the other families it decides whether the write is
            // saved.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmFeatureDataClip(saveSettings);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                WriteEcmFeatureDataRR(saveSettings);
            else
                WriteEcmFeatureDataCpp(saveSettings);
        }
        /// <summary>
        /// Write a single feature to the ecm. Checks the OperationType for possible protection.
        /// you can overload this method. The second overload will save the setting in NVRAM after
        /// the feature is written to the ECM.
        /// </summary>
        /// <param name="systemName">the featuring selected</param>
        /// <param name="theValue">the value of the feature</param>
        /// <param name="saveSettings">true = save the setting,false = just send the setting to ECM</param>
        public void WriteEcmFeatureData(SystemName systemName, bool theValue, bool saveSettings)
        {
            // For RoadRelay modules the last argument is fixed at true, so saveSettings changes
            // behaviour only on CORE2 and other modules, and an RR write here is always prepared
            // first.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmFeatureDataClip(systemName, theValue, saveSettings);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                WriteEcmFeatureDataRR(systemName, theValue, true);
            else
                WriteEcmFeatureDataCpp(systemName, theValue, saveSettings);

        }
        /// <summary>
        /// Writes all passwords to the ECM
        /// </summary>
        public void WriteEcmPasswordData()
        {
            // Passwords are written only on CORE2 and other modules. The CORE2 bulk path takes no
            // flag, and the other path gets false, so it runs without PrepareForEcmWriteCpp and
            // CompleteEcmWriteCpp around its loop.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmPasswordDataClip();
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
            { }
            else
                WriteEcmPasswordDataCpp(false);
        }
        /// <summary>
        /// This method writes a single segment to the ecm.
        /// </summary>
        /// <param name="systemName">an integer representing a segment</param>
        /// <param name="theValue">a string representing the number to be written</param>
        public void WriteEcmPasswordData(SystemName systemName, string theValue)
        {
            if (EcmManager.Instance.DemoMode)
                return;


            // Both single-password paths prepare the module themselves before they write, so the
            // caller need not call PrepareForEcmWrite first.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmPasswordDataClip(systemName, theValue);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
            { }
            else
                WriteEcmPasswordDataCpp(systemName, theValue);
        }
        /// <summary>
        /// Write all trim data to the ECM
        /// </summary>
        public void WriteEcmTrimData()
        {
            // Writes all trims without a save on CORE2 and other modules. RoadRelay modules get
            // the prepared RR bulk write, which ends by writing the audit trail and reading it
            // back.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmTrimDataClip(false);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                WriteEcmTrimDataRR(true);
            else
                WriteEcmTrimDataCpp(false);
        }
        /// <summary>
        /// This method writes a single trim value to the ecm.
        /// </summary>
        /// <param name="systemName">the trim targeted for write</param>
        /// <param name="theValue">the trim value you want to change to</param>
        public void WriteEcmTrimData(SystemName systemName, double theValue)
        {
            // This overload does not save on CORE2 or other modules. The RR path with true runs
            // PrepareForEcmWrite and completes the write itself.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmTrimDataClip(systemName, theValue, false);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                WriteEcmTrimDataRR(systemName, theValue, true);
            else
                WriteEcmTrimDataCpp(systemName, theValue, false);
        }
        /// <summary>
        /// Write all trim data to the ECM
        /// </summary>
        /// <param name="saveSettings">true = save the setting,false = just send the setting to ECM</param>
        public void WriteEcmTrimData(bool saveSettings)
        {
            // saveSettings has no effect on RoadRelay modules, which always take the prepared RR
            // bulk write.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmTrimDataClip(saveSettings);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                WriteEcmTrimDataRR(true);
            else
                WriteEcmTrimDataCpp(saveSettings);
        }
        /// <summary>
        /// This method writes a single trim value to the ecm.
        /// </summary>
        /// <param name="systemName">the trim targeted for write</param>
        /// <param name="theValue">the trim value you want to change to</param>
        /// <param name="saveSettings">true = save the setting,false = just send the setting to ECM</param>
        public void WriteEcmTrimData(SystemName systemName, double theValue, bool saveSettings)
        {
            // On RoadRelay modules the value is scaled by the record's Scalar and written to its
            // configured NTN and offset, whatever saveSettings says.
            if (iLibrary.ModuleId == EcmId.CORE2)
                WriteEcmTrimDataClip(systemName, theValue, saveSettings);
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                WriteEcmTrimDataRR(systemName, theValue, true);
            else
                WriteEcmTrimDataCpp(systemName, theValue, saveSettings);
        }
        /// <summary>
        /// This reset the fault codes in an ECM.
        /// </summary>
        public void ResetFaultCodes()
        {
            // Each family resets faults its own way. CORE2 issues RESET_FAULTS under a change
            // lock, RoadRelay sets a bit in a 4-byte parameter, and other modules write the
            // Reset_Inactive_Fault_Core1 trim while the password check is bypassed.
            if (iLibrary.ModuleId == EcmId.CORE2)
                ResetFaultCodesClip();
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                ResetRRInactiveFaults();
            else
                ResetFaultCodesCpp();
        }
        /// <summary>
        /// This reset the trip information in an ECM
        /// </summary>
        public void ResetTripInformation()
        {
            // CORE2 issues RESET_TRIP_INFO, RoadRelay sets a different bit in the same parameter
            // the fault reset uses, and other modules write Trip_Info_Reset_Flag as a saved trim.
            if (iLibrary.ModuleId == EcmId.CORE2)
                ResetTripInformationClip();
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                ResetRRTripInformation();
            else
                ResetTripInformationCpp();
        }
        /// <summary>
        /// This reset the duty cycle information in an ECM
        /// </summary>
        public void ResetDutyCycleInformation(int m_MapNumber)
        {

            // Only CORE2 has a duty-cycle reset. For any other module id the call returns without
            // sending anything.
            if (iLibrary.ModuleId == EcmId.CORE2)
                ResetDutyCycleInformationClip(m_MapNumber);
        }
        /// <summary>
        /// Returns false only when ExecuteOperation throws IpclException. Any other exception
        /// passes to the caller, and a normal return gives true.
        /// </summary>
        public bool ResetMaintenanceMonitor()
        {
          
            try
            {
                // The reset carries no payload, so an empty array and length 0 are sent.
                byte[] data = new byte[0];
                ExecuteOperation(RESET_MONITOR, data, data.Length);
            }
            catch (IpclException)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Allows all UI items to be initally verified
        /// </summary>
        public void ValidateNewSettings()
        {
            // The four steps run in this fixed order, range limits first and the library's
            // required calculations last. Nothing is written to the module here.
            m_RangeTest.CheckParameterRanges();
            m_DependencyTest.CheckDependencies();
            iLibrary.SpecialAlgorithms.Execute();
            iLibrary.RequiredCalculations.Execute();
        }
        /// <summary>
        /// This method prepares the ecm for writing to flash.
        /// </summary>
        public void PrepareForEcmWrite()
        {
            // Preparation differs per family. CORE2 only refuses while the engine turns, RoadRelay
            // reads the module's audit trail, and other modules run the full access, footprint,
            // status and engine-speed checks and then mark the module as being written.
            if (iLibrary.ModuleId == EcmId.CORE2)
                PrepareForEcmWriteClip();
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                PrepareForRRWriteCpp();
            else
                PrepareForEcmWriteCpp();
        }

        /// <summary>
        /// Loads the current audit trail from the RoadRelay module, so that CompleteEcmWriteRR has
        /// the module's trail to write back after the change.
        /// </summary>
        public void PrepareForRRWriteCpp()
        {
            RoadRelayManager.Instance.AuditTrail.ReadFromECM();
        }
        /// <summary>
        /// This method performs the function of 'Save Changes' to the ecm.
        /// </summary>
        public void CompleteEcmWrite()
        {
            // On other modules this must follow a PrepareForEcmWrite, because CompleteEcmWriteCpp
            // writes the footprint bytes back that preparation replaced. On RoadRelay it writes
            // the audit trail read during preparation.
            if (iLibrary.ModuleId == EcmId.CORE2)
                CompleteEcmWriteClip();
            else if (iLibrary.ModuleId == EcmId.RoadRelay4 || iLibrary.ModuleId == EcmId.RoadRelay5)
                CompleteEcmWriteRR();
            else
                CompleteEcmWriteCpp();
        }
        #endregion

        /// <summary>
        /// This method creates a 4-byte data stream to be written to the ECM
        /// </summary>
        /// <param name="length">the number of bytes used in theValue</param>
        /// <param name="theValue">the data to eventually be written to the ECM</param>
        /// <returns>a 4-byte data stream to be written to the ECM</returns>
        private byte[] CreateDataStream(ushort length, uint theValue)
        {
            // Left-aligns a value of 'length' significant bytes in a 4-byte array, most
            // significant byte first. Example: length 2 and 0x1234 are shifted twice to
            // 0x12340000, giving 12 34 00 00. Bits pushed past the top by the shift are lost.
            byte[] data = new byte[4];
            // One 8-bit shift for each byte short of four. Length 4 or more leaves the value
            // unshifted, and length 0 shifts four times, so every byte comes out 0.
            for (int i = length; i < 4; i++)
                theValue <<= 8;

            // Bytes are picked out by mask and shift, so the order does not depend on the
            // machine's byte order, unlike the BitConverter paths.
            data[0] = (byte)((theValue & 0xff000000) >> 24);
            data[1] = (byte)((theValue & 0x00ff0000) >> 16);
            data[2] = (byte)((theValue & 0x0000ff00) >> 8);
            data[3] = (byte)((theValue & 0x000000ff));

            return data;
        }

        public bool WriteWithEngineSpeed
        {
            get { return m_WriteWithEngineSpeed; }
            set { m_WriteWithEngineSpeed = value; }
        }

        public bool WriteAuditTrail
        {
            get { return m_WriteAuditTrail; }
            set { m_WriteAuditTrail = value; }
        }

        /// <summary>
        /// Saves the changes written to the ECM
        /// </summary>
        /// <returns>true if the ECM accepted the save</returns>
        public bool SaveSettings()
        {
            // SAVE_CHANGES carries no payload. A return of 0 from ExecuteOperation counts as
            // acceptance, and any other value gives false.
            byte[] rxData = new byte[0];
            return ExecuteOperation(SAVE_CHANGES, rxData, rxData.Length) == 0;
        }

        #region private interface to write

        /// <summary>
        /// Write all passwords to the ECM based on being different than the old values.
        /// </summary>
        private void WriteEcmPasswordDataClip()
        {
            PasswordStructure currentPassword;
            int record;
            // Number of password records to scan, read once before the loop starts.
            int ctr = iLibrary.PasswordData.Count;
            // Holds the six password bytes and is reused for every record; the loop overwrites all
            // six positions each time.
            byte[] dataStream = new byte[6];

            /* * Passwords can only be written with the highest level of access
             * Establish master password
             */

            PrepareForEcmWrite();

            // PrepareForEcmWrite runs just above; on CORE2 it only checks engine speed. A changed
            // master password is then sent first, through the public single-password overload and
            // so also past its demo-mode guard, and its OldValue is synced and the record stored
            // afterward.
            PasswordStructure pwdItem = new PasswordStructure();
            pwdItem = iLibrary.PasswordData.RetrievePasswordRecord(SystemName.Password_Master_New);
            if (pwdItem.NewValue != pwdItem.OldValue)
            {
                WriteEcmPasswordData(SystemName.Password_Master_New, pwdItem.NewValue);
                pwdItem.OldValue = pwdItem.NewValue;
                iLibrary.PasswordData.SetPasswordRecord(pwdItem);
            }


            // Each remaining password is checked in table order. A failure in the lock-to-release
            // steps ends the whole loop.
            for (record = 0; record < ctr; record++)
            {
                currentPassword = iLibrary.PasswordData.RetrievePasswordRecord(record);
                /// <summary>
                /// NewValue is uppercased before the compare, so a lowercase entry counts as
                /// changed against an uppercase OldValue.
                /// </summary>
                currentPassword.NewValue = currentPassword.NewValue.ToUpper();
                if (currentPassword.OldValue != currentPassword.NewValue &&
                    (currentPassword.Operations & OperationTypes.WriteToEcm) > 0)
                {
                    // Layout: one slot byte, then six password bytes. Example: the adjustment
                    // password AB12 becomes 03 41 42 31 32 00 00. A value longer than six
                    // characters makes the copy into dataStream throw IndexOutOfRangeException.
                    byte[] buffer = new byte[7];  // holds a header byte
                    for (int i = 0; i < currentPassword.NewValue.Length; i++)
                    {
                        // Each char is cast to a byte, so only its low eight bits are kept.
                        dataStream[i] = (byte)currentPassword.NewValue[i];
                    }
                    // The rest is zeroed so that a shorter password does not carry bytes left from
                    // the previous record.
                    for (int i = currentPassword.NewValue.Length; i < 6; i++)
                    {
                        dataStream[i] = 0x00;
                    }

                    // The six password bytes go after the slot byte, at index 1 of buffer.
                    Array.Copy(dataStream, 0, buffer, 1, 6);

                    // The slot byte selects which password is set: 1 master, 2 OEM, 3 adjustment,
                    // 4 reset. Any other SystemNameId hits the continue, which moves the for loop
                    // on to the next record.
                    switch (currentPassword.SystemNameId)
                    {
                        case SystemName.Password_Adjustment_New:
                            buffer[0] = 0x03;
                            break;
                        case SystemName.Password_Master_New:
                            buffer[0] = 0x01;
                            break;
                        case SystemName.Password_OEM_New:
                            buffer[0] = 0x02;
                            break;
                        case SystemName.Password_Reset_New:
                            buffer[0] = 0x04;
                            break;
                        default:
                            continue;
                    }

                    // Lock, set, save and release run as one unit. Any exception in them, of any
                    // type, becomes PasswordNotSetException without the original, and it ends the
                    // loop, so later passwords are not written.
                    try
                    {
                        byte[] rxData = new byte[0];
                        ExecuteOperation(REQUEST_CHANGE_LOCK, rxData, 0);
                        
                        ExecuteOperation(SET_PASSORD_OPERATION, buffer, buffer.Length);

                        ExecuteOperation(SAVE_CHANGES, rxData, 0);
                        ExecuteOperation(RELEASE_CHANGE_LOCK, rxData, 0);
                    }
                    catch
                    {
                        throw new PasswordNotSetException();
                    }

                    try
                    {
                        // The same seven-byte buffer is then sent for validation.
                        ExecuteOperation(VALIDATE_PASSWORD, buffer, buffer.Length);
                    }
                    catch (IpclException exp)
                    {
                        // A transport failure in validation is rethrown with a localized message,
                        // and the original is kept as the inner exception.
                        throw new IpclException(CommonViewModel.GetLocalizedContent("Ecm_MsgEcmNotValidatePassword"), exp);
                    }
                    catch (Exception exp)
                    {
                        // Any other validation failure is only logged, and the loop goes on to the
                        // next password.
                        LoggingManager.Logger.Log(LoggingLevels.Error, "Write password caught an exception. Exp=" + exp.Message + exp.StackTrace);
                    }

                }
            }


        }
        /// <summary>
        /// This method writes a single password to the ecm.
        /// </summary>
        /// <param name="systemName">The password to be changed</param>
        /// <param name="theValue">the password value to write</param>
        private void WriteEcmPasswordDataClip(SystemName systemName, string theValue)
        {
            PasswordStructure currentPassword;


            // A new array is all zeros, so short values end in zero bytes without an explicit
            // padding loop.
            byte[] dataStream = new byte[6];
            currentPassword = iLibrary.PasswordData.RetrievePasswordRecord(systemName);
            currentPassword.NewValue = theValue.ToUpper();
            // Only records flagged WriteToEcm are sent. There is no OldValue comparison, so an
            // unchanged password is written again.
            if ((currentPassword.Operations & OperationTypes.WriteToEcm) > 0)
            {
                /* Passwords can only be written with the highest level of access
                 * Establish master password first
                 */
                PrepareForEcmWrite();
                byte[] buffer;
                if (theValue == null)
                {
                    buffer = new byte[2];
                }
                else
                {
                    // One slot byte followed by six password bytes, the same layout as the bulk
                    // write.
                    buffer = new byte[7];  // holds 1 header byte
                    for (int i = 0; i < currentPassword.NewValue.Length; i++)
                    {
                        dataStream[i] = (byte)currentPassword.NewValue[i];
                    }
                    Array.Copy(dataStream, 0, buffer, 1, 6);
                }

                // Slot numbers match the bulk write; an unknown password id returns without
                // sending anything.
                switch (currentPassword.SystemNameId)
                {
                    case SystemName.Password_Adjustment_New:
                        buffer[0] = 0x03;
                        break;
                    case SystemName.Password_Master_New:
                        buffer[0] = 0x01;
                        break;
                    case SystemName.Password_OEM_New:
                        buffer[0] = 0x02;
                        break;
                    case SystemName.Password_Reset_New:
                        buffer[0] = 0x04;
                        break;
                    default:
                        return;
                }

                // Any failure in the four lock-to-release steps is reported as
                // PasswordNotSetException.
                try
                {
                    byte[] rxData = new byte[0];
                    ExecuteOperation(REQUEST_CHANGE_LOCK, rxData, 0);
                    
                    ExecuteOperation(SET_PASSORD_OPERATION, buffer, buffer.Length);

                    ExecuteOperation(SAVE_CHANGES, rxData, 0);
                    ExecuteOperation(RELEASE_CHANGE_LOCK, rxData, 0);

                }
                catch
                {
                    throw new PasswordNotSetException();
                }

                #region Validating written password
                try
                {
                    // A transport failure in validation is rethrown with a localized message and
                    // the original as inner exception. Other exceptions are only logged.
                    ExecuteOperation(VALIDATE_PASSWORD, buffer , buffer.Length);
                }
                catch (IpclException exp)
                {
                    throw new IpclException(CommonViewModel.GetLocalizedContent("Ecm_MsgEcmNotValidatePassword"), exp);
                }
                catch (Exception exp)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write password caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }
                #endregion
            }
        }
        /// <summary>
        /// Write all dataplate information to the ECM based on being different than the old values.
        /// </summary>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>
        private void WriteEcmDataplateDataClip(bool saveSettings)
        {
            // Collects every supported, writable and changed dataplate record into one
            // WriteMultipleData call: the names as a comma list, the values back to back, and a
            // parallel list with each value's byte count.
            DataplateStructure currentRecord = new DataplateStructure();

            StringBuilder recordCommaString = new StringBuilder();
            List<byte> valueString = new List<byte>();
            List<short> lengthString = new List<short>();
            // Resized to each record's MaximumLength before use, so its starting size does not
            // limit any record.
            byte[] dataStream = new byte[60];
            char[] setting;
            int dstIndex, ctr = iLibrary.DataplateData.Count;

            // Called directly rather than through the dispatcher. A turning engine throws
            // EngineRunningException before any record is read.
            PrepareForEcmWriteClip();
            for (int record = 0; record < ctr; record++)
            {
                currentRecord = iLibrary.DataplateData.RetrieveDataplateRecord(record);

                /// <summary>
                /// Resize keeps earlier bytes, but every position up to MaximumLength is rewritten
                /// below before the array is copied into valueString.
                /// </summary>
                Array.Resize(ref dataStream, currentRecord.MaximumLength);

                /// <summary>
                /// TisIdDictionary is indexed directly, so a SystemNameId missing from it throws
                /// KeyNotFoundException. That exception is not caught in this loop and ends the
                /// method.
                /// </summary>
                if (iLibrary.IsTisSupported(iLibrary.TisIdDictionary[currentRecord.SystemNameId]) &&
                    (currentRecord.Operations & OperationTypes.WriteToEcm) != 0 && currentRecord.NewValue != currentRecord.OldValue)
                {
                    setting = currentRecord.NewValue.ToCharArray();
                    // Characters are copied as their low byte, and the rest up to MaximumLength is
                    // padded with spaces. Example: MaximumLength 8 and AB give 41 42 20 20 20 20
                    // 20 20. A value longer than MaximumLength throws IndexOutOfRangeException.
                    for (dstIndex = 0; dstIndex < setting.Length; dstIndex++)
                    {
                        dataStream[dstIndex] = (byte)setting[dstIndex];
                    }
                    for (dstIndex = setting.Length; dstIndex < currentRecord.MaximumLength; dstIndex++)
                    {
                        dataStream[dstIndex] = 0x20;
                    }

                    // Each name gets a trailing comma, and the last comma is trimmed before
                    // splitting. So the i-th name lines up with the i-th length and the i-th slice
                    // of valueString; a name that itself held a comma would break that match.
                    recordCommaString.Append(currentRecord.EcmSystemName + ",");
                    valueString.AddRange(dataStream);
                    lengthString.Add((short)dataStream.Length);
                }
            }
            // When no record changed, nothing is sent, not even the change lock.
            if (valueString.Count > 0)
            {
                string[] itemArray = recordCommaString.Remove(recordCommaString.Length - 1, 1).ToString().Split(',');

                try
                {
                    byte[] empty = new byte[0];
                    // The change lock is requested before the bulk write. The save to flash
                    // follows only when saveSettings is true; otherwise the values are written but
                    // not saved.
                    ExecuteOperation(REQUEST_CHANGE_LOCK, empty, 0);

                    WriteMultipleData(itemArray, itemArray.Length, valueString.ToArray(), lengthString.ToArray());

                    if (saveSettings)
                    {
                        ExecuteOperation(SAVE_CHANGES, empty, empty.Length);
                    }
                }
                catch (IpclException exp)
                {
                    // currentRecord here is the last record the loop read, which need not be one
                    // that was sent. The 2005 code, the transport message and the suggestion id
                    // are stored on that record.
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.DataplateData.SetDataplateRecord(currentRecord);
                }
                catch (Exception exp)
                {
                    // Non-transport exceptions are only logged, and the caller receives no error.
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write dataplate caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }
            }
        }

        /// <summary>
        /// This method writes a single segment of dataplate to the ECM.
        /// </summary>
        /// <param name="systemName">An enum for the specific segment to be written</param>
        /// <param name="theValue">a string for the segment value to be written</param>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>
        private void WriteEcmDataplateDataClip(SystemName systemName, string theValue, bool saveSettings)
        {
            DataplateStructure currentRecord;
            // Starts at 30 bytes but is resized to the record's MaximumLength before it is used.
            byte[] dataStream = new byte[30];

            currentRecord = iLibrary.DataplateData.RetrieveDataplateRecord(systemName);
            Array.Resize(ref dataStream, currentRecord.MaximumLength);

            // Unsupported or non-writable segments return quietly, before theValue is applied.
            if (!iLibrary.IsTisSupported(iLibrary.TisIdDictionary[currentRecord.SystemNameId]) ||
                (currentRecord.Operations & OperationTypes.WriteToEcm) == 0)
            {
                return;
            }
            

            currentRecord.NewValue = theValue;
            // Nothing is sent when theValue equals the record's OldValue.
            if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
            {
                // Preparation runs only once a change is found, so an unchanged value needs no
                // engine-speed check.
                PrepareForEcmWrite();
                char[] setting = currentRecord.NewValue.ToCharArray();
                int i;
                for (i = 0; i < setting.Length; i++)
                {
                    // Same encoding as the bulk write: low byte of each char, space padded to
                    // MaximumLength, and a throw for values that are too long.
                    dataStream[i] = (byte)setting[i];
                }
                for (i = setting.Length; i < currentRecord.MaximumLength; i++)
                {
                    dataStream[i] = 0x20;
                }

                try
                {
                    byte[] empty = new byte[0];
                    ExecuteOperation(REQUEST_CHANGE_LOCK, empty, 0);

                    // MaximumLength bytes are written under the change lock. With saveSettings the
                    // change is saved to flash at once.
                    WriteData(currentRecord.EcmSystemName, dataStream, (short)dataStream.Length);
                    if (saveSettings)
                    {
                        ExecuteOperation(SAVE_CHANGES, empty, empty.Length);
                    }
                }
                catch (IpclException exp)
                {
                    // A transport failure is stored on this record as 2005 with the message and
                    // suggestion id. Other exceptions are only logged.
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.DataplateData.SetDataplateRecord(currentRecord);
                }
                catch (Exception exp)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write dataplate caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }
            }
        }
        /// <summary>
        /// This method writes all features to the ecm.
        /// </summary>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>

        private void WriteEcmFeatureDataClip(bool saveSettings)
        {
            // Same batching as the dataplate write, with each feature encoded as an 8-byte double
            // 1.0 or 0.0. systemNameIds, featureValue and recordArr note each batched feature for
            // the one-by-one retry.
            FeatureStructure currentRecord = new FeatureStructure();

            StringBuilder recordCommaString = new StringBuilder();
            List<byte> valueString = new List<byte>();
            List<short> lengthString = new List<short>();
            int record;
            int ctr = iLibrary.FeatureData.Count;
            byte[] data = new byte[8];
            List<int> systemNameIds = new  List<int>();
            List<bool> featureValue = new List<bool>();
            List<int> recordArr = new List<int>();

            // The engine-speed check runs first; a turning engine stops the method before any
            // record is read.
            PrepareForEcmWriteClip();
            for (record = 0; record < ctr; record++)
            {
                /// <summary>
                /// A failure while reading or checking one record, such as a missing TIS id, is
                /// logged at debug level and skips only that record.
                /// </summary>
                try
                {
                    currentRecord = iLibrary.FeatureData.RetrieveFeatureRecord(record);

                    // Unsupported or non-writable features are left out of the batch.
                    if (!iLibrary.IsTisSupported(iLibrary.TisIdDictionary[currentRecord.SystemNameId]) ||
                        (currentRecord.Operations & OperationTypes.WriteToEcm) == 0)
                    {
                        continue;
                    }
                    if (currentRecord.NewValue != currentRecord.OldValue)
                    {
                        // BitConverter uses the machine's byte order, so on a little-endian host
                        // 1.0 is sent as 00 00 00 00 00 00 F0 3F and 0.0 as eight zero bytes.
                        data = BitConverter.GetBytes((double)(currentRecord.NewValue == true ? 1 : 0));

                        recordCommaString.Append(currentRecord.EcmSystemName + ",");
                        valueString.AddRange(data);
                        // Every feature value is 8 bytes, matching the double above.
                        lengthString.Add(8);
                        featureValue.Add(currentRecord.NewValue);
                        systemNameIds.Add((int)currentRecord.SystemNameId);
                        recordArr.Add(record);
                    }
                }
                catch(Exception exp) 
                {
                    LoggingManager.Logger.Log(LoggingLevels.Debug, "From  WriteEcmDataClip.cs -  WriteEcmFeatureDataClip: write feature caught an exception. Trim ecm name=" + 
                        currentRecord.EcmSystemName + "; exp=" + exp.Message + exp.StackTrace);
                }
            }
            // Cleared only on an IpclException from the bulk write. It triggers a record-by-record
            // retry using the parallel lists systemNameIds, featureValue and recordArr.
            bool bWriteMultipleW = true;
            byte[] empty = new byte[0];
            // Entered only when at least one feature changed.
            if (recordCommaString.Length>0)
            {
                string[] itemArray = recordCommaString.Remove(recordCommaString.Length - 1, 1).ToString().Split(',');

                try
                {
                    //unlock eng memory
                    ExecuteOperation(REQUEST_CHANGE_LOCK, empty, 0);

                    // The three arrays are sent together and must stay the same length and order.
                    WriteMultipleData(itemArray, itemArray.Length, valueString.ToArray(), lengthString.ToArray());
                    if (saveSettings)
                    {
                        ExecuteOperation(SAVE_CHANGES, empty, empty.Length);
                    }
                }
                catch (IpclException exp)
                {
                    // On a transport failure the last record read gets error 2005.
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.FeatureData.SetFeatureRecord(currentRecord);
                    bWriteMultipleW = false;
                }
                catch (Exception exp)
                {
                    // Other exceptions are logged and start no retry.
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write features caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }

                //if writing multiple features failed, try writing the all records one by one
                if (!bWriteMultipleW)
                {
                    // itemArray, systemNameIds, featureValue and recordArr were filled together,
                    // so index i names the same feature in each.
                    for (int i = 0; i < itemArray.Length; i++)
                    {
                        try
                        {
                            // The single write reloads the record, repeats the support and change
                            // checks, runs PrepareForEcmWrite again and does not save. It handles
                            // its own transport errors, so what reaches the catch comes from
                            // outside its try, such as preparation or the record lookups.
                            WriteEcmFeatureDataClip((SystemName)systemNameIds[i], featureValue[i], false);
                        }
                        catch (Exception)
                        {
                            // recordArr gives the table index of the failed feature. Its message
                            // is emptied by the full-length Remove, then set to a localized text,
                            // with error code 3.
                            currentRecord = iLibrary.FeatureData.RetrieveFeatureRecord(recordArr[i]);
                            currentRecord.ErrorCode = 3;
                            currentRecord.ErrorMessage = currentRecord.ErrorMessage.Remove(0, currentRecord.ErrorMessage.Length);
                            currentRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgPowerSpecEncounterErrorCannotWriteFeature");
                            iLibrary.FeatureData.SetFeatureRecord(currentRecord);

                        }

                    }
                }
            }
            // The log is flushed to file at the end, whether or not anything was written.
            LoggingManager.Logger.WriteLogToFile();
        }
        /// <summary>
        /// This method writes a single feature to the ecm.
        /// </summary>
        /// <param name="systemName">the feature number</param>
        /// <param name="theValue">true = on; false = off</param>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>
        private void WriteEcmFeatureDataClip(SystemName systemName, bool theValue, bool saveSettings)
        {
            FeatureStructure currentRecord;
            byte[] data = new byte[8];

            currentRecord = iLibrary.FeatureData.RetrieveFeatureRecord(systemName);
            // NewValue is set before the support check, but an unsupported or non-writable feature
            // returns without writing.
            currentRecord.NewValue = theValue;
            if(!iLibrary.IsTisSupported(iLibrary.TisIdDictionary[currentRecord.SystemNameId]) ||
                (currentRecord.Operations & OperationTypes.WriteToEcm) == 0)
            {
                return;
            }
            if (currentRecord.NewValue != currentRecord.OldValue)
            {
                // Preparation runs only when the value differs from OldValue.
                PrepareForEcmWrite();
                // Same 8-byte double encoding as the bulk feature write.
                data = BitConverter.GetBytes((double)(currentRecord.NewValue == true ? 1 : 0));
                try
                {
                    byte[] empty = new byte[0];
                    //unlock eng memory
                    ExecuteOperation(REQUEST_CHANGE_LOCK, empty, 0);

                    // Written under the change lock; saveSettings decides whether SAVE_CHANGES
                    // follows.
                    WriteData(currentRecord.EcmSystemName, data, (short)data.Length);
                    if (saveSettings)
                    {
                        ExecuteOperation(SAVE_CHANGES, empty, empty.Length);
                    }
                }
                catch (IpclException exp)
                {
                    // A transport failure is stored on the record as 2005; other exceptions are
                    // only logged.
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.FeatureData.SetFeatureRecord(currentRecord);
                }
                catch (Exception exp)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write feature caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }
            }
        }
        /// <summary>
        /// This method writes all trim data based on whether it has a null SystemName_ID (trim table
        /// is not structured enough to not the internal write) to the ECM based on being different than
        /// the old value.  Also, the trim data is checked for a EngineSpeed = 0 dependency.
        /// </summary>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>
        private void WriteEcmTrimDataClip(bool saveSettings)
        {
            // Batches changed trims like the feature write. The tire-wear reset, though, is sent
            // at once as its own operation and never batched.
            TrimStructure currentRecord = new TrimStructure();
            StringBuilder ecmSystemNameString = new StringBuilder();
            List<byte> valueString = new List<byte>();
            List<short> lengthString = new List<short>();
            byte[] data;
            uint tempValue;

            int ctr = iLibrary.TrimData.Count;
            List<int> systemNameIds = new List<int>();
            List<double> trimValue = new List<double>();
            List<int> recordArr = new List<int>();

            // Engine speed must be zero; otherwise EngineRunningException leaves before any trim
            // is read.
            PrepareForEcmWriteClip();

            for (int record = 0; record < ctr; record++)
            {
                try
                {
                    // Each record is handled inside the try, so one bad record is logged and
                    // skipped without stopping the loop.
                    currentRecord = iLibrary.TrimData.RetrieveTrimRecord(record);

                    if (!iLibrary.IsTisSupported(iLibrary.TisIdDictionary[currentRecord.SystemNameId]) ||
                        (currentRecord.Operations & OperationTypes.WriteToEcm) == 0)
                    {
                        continue;
                    }

                    // resetTireWear works as a trigger. A NewValue of exactly 1 sends
                    // RESET_TIRE_WEAR with no payload and no change lock, whatever OldValue is;
                    // any other value does nothing.
                    if (currentRecord.SystemNameId.Equals(SystemName.resetTireWear))
                    {
                        if (currentRecord.NewValue == 1)
                        {
                            byte[] rxData = new byte[0];
                            try
                            {
                                ExecuteOperation(RESET_TIRE_WEAR, rxData, rxData.Length);
                            }
                            catch (IpclException exp)
                            {
                                // A failed tire-wear reset is stored on its record as 2005, and
                                // the loop goes on.
                                currentRecord.ErrorCode = 2005;
                                currentRecord.ErrorMessage = exp.Message;
                                currentRecord.ErrorMessage += exp.SuggestionId;
                                iLibrary.TrimData.SetTrimRecord(currentRecord);
                            }
                        }
                    }
                    else if (Math.Round(currentRecord.NewValue, 5) != Math.Round(currentRecord.OldValue, 5))
                    {
                        // Other trims are compared after rounding both values to five decimals, so
                        // 1.000001 and 1.000004 both become 1.00000 and are not sent.
                        // PTP_Axle_Torque_Limit is never written here.
                        if (currentRecord.SystemNameId == SystemName.PTP_Axle_Torque_Limit)
                            continue;
                        // PreserveCachedDSPByte0 trims read their current bytes first and combine
                        // them with the new value: NewValue times 256 plus the read byte at index
                        // 1. Example: NewValue 3 and a read byte 0x05 give 0x0305, and a read
                        // length of 2 then yields 03 05 00 00.
                        if ((currentRecord.RangeLimits & RangeLimitTypes.PreserveCachedDSPByte0) > 0)
                        {
                            // The read buffer is sized from the record's Length. The length
                            // ReadDataSync returns decides how far CreateDataStream shifts.
                            byte[] value = new byte[(int)currentRecord.Length];
                            int length = ReadDataSync(currentRecord.EcmSystemName, ref value);

                            tempValue = (uint)(currentRecord.NewValue * 256 + value[1]);
                            data = this.CreateDataStream((ushort)length, tempValue);
                        }
                        else
                        {
                            // All other trims are sent as 8-byte doubles in machine byte order.
                            data = BitConverter.GetBytes(currentRecord.NewValue);
                        }
                        // Name, bytes and length are appended together so that the three lists
                        // stay aligned.
                        ecmSystemNameString.Append(currentRecord.EcmSystemName + ",");
                        valueString.AddRange(data);
                        lengthString.Add((short)data.Length);

                        // The retry lists hold the value, id and table index of every batched
                        // trim.
                        trimValue.Add(currentRecord.NewValue);
                        systemNameIds.Add((int)currentRecord.SystemNameId);
                        recordArr.Add(record);
                    }
                }
                catch (Exception exp)
                {
                    // Per-record failures are logged at debug level and skip that trim only.
                    LoggingManager.Logger.Log(LoggingLevels.Debug, "From  WriteEcmDataClip.cs -  WriteEcmTrimDataClip: write trim caught an exception. Trim ecm name=" +
                        currentRecord.EcmSystemName + "; exp=" + exp.Message + exp.StackTrace);
                }
            }

            // Cleared only by a transport error from the bulk write, which then triggers the
            // one-by-one retry below.
            bool bWriteMultipleW = true;
            if (valueString.Count > 0)
            {
                string[] itemArray = ecmSystemNameString.Remove(ecmSystemNameString.Length - 1, 1).ToString().Split(',');

                try
                {
                    //unlock eng memory
                    byte[] rxData = new byte[0];
                    // The change lock is requested before the bulk write; SAVE_CHANGES follows
                    // only when saveSettings is true.
                    ExecuteOperation(REQUEST_CHANGE_LOCK, rxData, 0);

                    WriteMultipleData(itemArray, itemArray.Length, valueString.ToArray(), lengthString.ToArray());

                    if (saveSettings)
                    {
                        ExecuteOperation(SAVE_CHANGES, rxData, rxData.Length);
                    }
                }
                catch (IpclException exp)
                {
                    // The last record read gets error 2005, and the failure is also logged at
                    // error level.
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.TrimData.SetTrimRecord(currentRecord);
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write trim caught an exception. Exp=" + exp.Message + exp.StackTrace);
                    bWriteMultipleW = false;
                }
                catch (Exception exp)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write trim caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }

                //if writing multiple trims failed, try writing the all records one by one
                if (!bWriteMultipleW)
                {
                    // Each retry passes the saved value through the single-trim write, which
                    // stores it, checks it again and writes it without saving.
                    for (int i = 0; i < itemArray.Length; i++)
                    {
                        try
                        {
                            WriteEcmTrimDataClip((SystemName)systemNameIds[i], trimValue[i], false);
                        }
                        catch (Exception)
                        {
                            // A retry that throws marks its own record, found through recordArr,
                            // with error 3 and a localized message.
                            currentRecord = iLibrary.TrimData.RetrieveTrimRecord(recordArr[i]);
                            currentRecord.ErrorCode = 3;
                            currentRecord.ErrorMessage = currentRecord.ErrorMessage.Remove(0, currentRecord.ErrorMessage.Length);
                            currentRecord.ErrorMessage += CommonViewModel.GetLocalizedContent("Ecm_MsgPowerSpecEncounterErrorCannotWriteFeature");
                            iLibrary.TrimData.SetTrimRecord(currentRecord);

                        }

                    }
                }
            }
            LoggingManager.Logger.WriteLogToFile();
        }
        /// <summary>
        /// This method writes a single trim value to the ecm.
        /// </summary>
        /// <param name="systemName">the trim targeted for write</param>
        /// <param name="theValue">the proposed trim value</param>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>
        private void WriteEcmTrimDataClip(SystemName systemName, double theValue, bool saveSettings)
        {
            // The single-trim write looks up one record and returns quietly when its TIS id is
            // unsupported or it lacks WriteToEcm.
            TrimStructure currentRecord = iLibrary.TrimData.RetrieveTrimRecord(systemName);

            if (!iLibrary.IsTisSupported(iLibrary.TisIdDictionary[currentRecord.SystemNameId]) ||
                (currentRecord.Operations & OperationTypes.WriteToEcm) == 0)
            {
                return;
            }

            // The record is stored with the new value right after the support check, so the table
            // keeps the request even if nothing is sent or the send fails.
            currentRecord.NewValue = theValue;
            iLibrary.TrimData.SetTrimRecord(currentRecord);
            byte[] data;
            uint tempValue;

            // A tire-wear value of 1 triggers the reset operation. Unlike other trims, it is not
            // compared with OldValue and runs without preparation.
            if (currentRecord.SystemNameId == SystemName.resetTireWear && currentRecord.NewValue == 1)
            {
                try
                {
                    byte[] rxData = new byte[0];
                    ExecuteOperation(RESET_TIRE_WEAR, rxData, rxData.Length);
                }
                catch (IpclException exp)
                {
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.TrimData.SetTrimRecord(currentRecord);
                }
            }
            else if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
            {
                // An exact comparison, with no five-decimal rounding as in the bulk write.
                // PrepareForEcmWrite runs only for a changed value.
                PrepareForEcmWrite();
                // Same byte-preserving encoding as the bulk trim write: NewValue times 256 plus
                // the read byte at index 1, left-aligned by CreateDataStream.
                if ((currentRecord.RangeLimits & RangeLimitTypes.PreserveCachedDSPByte0) > 0)
                {
                    byte[] value = new byte[(int)currentRecord.Length];
                    int length = ReadDataSync(currentRecord.EcmSystemName, ref value);

                    tempValue = (uint)(currentRecord.NewValue * 256 + value[1]);
                    data = this.CreateDataStream((ushort)length, tempValue);
                }
                else
                {
                    data = BitConverter.GetBytes(currentRecord.NewValue);
                }
                try
                {
                    // Written under the change lock; saveSettings decides whether SAVE_CHANGES
                    // follows.
                    byte[] rxData = new byte[0];
                    ExecuteOperation(REQUEST_CHANGE_LOCK, rxData, 0);

                    WriteData(currentRecord.EcmSystemName, data, (short)data.Length);
                    if (saveSettings)
                    {
                        rxData = new byte[0];
                        ExecuteOperation(SAVE_CHANGES, rxData, rxData.Length);
                    }
                }
                catch (BaseException exp)
                {
                    // BaseException failures store 2005 with the message and suggestion id, and
                    // are also logged.
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.TrimData.SetTrimRecord(currentRecord);
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write trim caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }
                catch (Exception exp)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write trim caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }
            }
        }
        /// <summary>
        /// This method performs steps required before writing data to the ECM. It checks that the engine is not running.
        /// </summary>
        private void PrepareForEcmWriteClip()
        {
            // Reads the engine-speed monitor value. Any speed above zero refuses the write by
            // throwing EngineRunningException; this is the only check made before a CORE2 write.
            double speed = 0.0;
            EcmManager.Instance.ReadData.ReadEcmMonitorData(SystemName.Engine_Speed, ref speed);
            if (speed > 0)
            {
                throw new EngineRunningException();
            }
        }
        /// <summary>
        /// This method performs the function of 'Save Changes' to the ecm.
        /// </summary>
        private void CompleteEcmWriteClip()
        {

            byte[] rxData = new byte[0];
            // Sends SAVE_CHANGES with no payload, the same operation the Clip writes send when
            // saveSettings is true.
            ExecuteOperation(SAVE_CHANGES, rxData, rxData.Length);

        }
        /// <summary>
        /// This method resets faults codes in the ECM
        /// </summary>
        private void ResetFaultCodesClip()
        {
            // Lock, reset, save and release run in this order. Any exception is logged and
            // rethrown to the caller.
            try
            {
                byte[] rxData = new byte[0];
                byte[] data = new byte[] { 0x02 };  // reset inactive faults

                ExecuteOperation(REQUEST_CHANGE_LOCK, rxData, 0);
                ExecuteOperation(RESET_FAULTS, data, data.Length);
                ExecuteOperation(SAVE_CHANGES, rxData, 0);
                ExecuteOperation(RELEASE_CHANGE_LOCK, rxData, 0);
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Reset faults caught an exception. Exp=" + exp.Message + exp.StackTrace);
                throw;
            }
        }
        /// <summary>
        /// This method resets all trip information in ECM.
        /// </summary>
        private void ResetTripInformationClip()
        {
            // Same lock, operation, save and release sequence as the fault reset, with no payload
            // for RESET_TRIP_INFO.
            try
            {
                byte[] rxData = new byte[0];

                ExecuteOperation(REQUEST_CHANGE_LOCK, rxData, 0);
                ExecuteOperation(RESET_TRIP_INFO, rxData, 0);
                ExecuteOperation(SAVE_CHANGES, rxData, 0);
                ExecuteOperation(RELEASE_CHANGE_LOCK, rxData, 0);
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Reset trip caught an exception. Exp=" + exp.Message + exp.StackTrace);
                throw;
            }
        }
       
        /// <summary>
        /// This method resets duty cycle information in ECM.
        /// </summary>
        private void ResetDutyCycleInformationClip(int m_MapNumber)
        {
            try
            {
                byte[] rxData = new byte[0];
                // byte.Parse of the number's text gives the same value for 0 to 255. A map number
                // outside that range throws, and the exception is logged and rethrown.
                byte[] data = new byte[] { byte.Parse(m_MapNumber.ToString()) };  

                ExecuteOperation(REQUEST_CHANGE_LOCK, rxData, 0);
                // The single map-number byte tells RESET_DUTY_CYCLE which map to reset.
                ExecuteOperation(RESET_DUTY_CYCLE, data, data.Length);
                ExecuteOperation(SAVE_CHANGES, rxData, 0);
                ExecuteOperation(RELEASE_CHANGE_LOCK, rxData, 0);
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Reset Duty cycle caught an exception. Exp=" + exp.Message + exp.StackTrace);
                throw;
            }
        }
        #endregion  //*******************End for Core2 ECM*************

        /// <summary>
        /// While true, PrepareForEcmWriteCpp skips its password-access check. ResetFaultCodesCpp
        /// sets it and clears it again on both success and failure.
        /// </summary>
        public bool bIgnorePasswordToResetFault { get; set; }

        #region private interface to write c++ ECM
        /// <summary>
        /// This method writes the new password settings to the ECM
        /// </summary>
        /// <param name="saveSettings">true: save to flash; false: write to DSP</param>
        private void WriteEcmPasswordDataCpp(bool saveSettings)
        {
            // Changed, writable passwords are uppercased, encrypted with the record's Operations
            // value as the second argument, written, and then have their audit bit set.
            PasswordStructure currentRecord;
            byte[] data;
            int record;
            int ctr = iLibrary.PasswordData.Count;

            // Prepare and complete bracket the loop only when saveSettings is true. The public
            // bulk call passes false.
            if (saveSettings)
                this.PrepareForEcmWriteCpp();

            for (record = 0; record < ctr; record++)
            {
                currentRecord = iLibrary.PasswordData.RetrievePasswordRecord(record);
                if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
                {
                    data = Cryptography.EncryptPassword(currentRecord.NewValue.ToUpper(), (uint)currentRecord.Operations);

                    // The encrypted bytes are written under the record's ECM name, and the audit
                    // bit is set only after WriteData returns.
                    WriteData(currentRecord.EcmSystemName, data, (short)data.Length);
                    AuditTrail.Instance.SetBit(currentRecord.AuditBit);

                    //Set security level
                    if (currentRecord.SystemNameId == SystemName.Password_Master || currentRecord.SystemNameId == SystemName.Password_Master_New)
                    {
                        // After a master password is written, the same encrypted bytes are also
                        // sent with the setSessionAccess operation.
                        ExecuteOperation("setSessionAccess", data, data.Length);
                    }
                }
            }

            // Completion writes the audit trail, which now holds the bits set in the loop, and
            // restores the footprint.
            if (saveSettings)
                this.CompleteEcmWriteCpp();
        }
        /// <summary>
        /// This method writes a single password to the ECM
        /// </summary>
        /// <param name="systemName">the single password change</param>
        /// <param name="theValue">the new password</param>
        private void WriteEcmPasswordDataCpp(SystemName systemName, string theValue)
        {
            PasswordStructure currentRecord;
            byte[] data;

            // Unlike the bulk path, a changed password is always bracketed by the public
            // PrepareForEcmWrite and CompleteEcmWrite, which on these modules reach the Cpp
            // preparation and completion.
            currentRecord = iLibrary.PasswordData.RetrievePasswordRecord(systemName);
            // The value is uppercased before the compare with OldValue, matching the bulk write.
            currentRecord.NewValue = theValue.ToUpper();
            if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
            {
                this.PrepareForEcmWrite();
                data = Cryptography.EncryptPassword(currentRecord.NewValue, (uint)currentRecord.Operations);

                WriteData(currentRecord.EcmSystemName, data, (short)data.Length);
                AuditTrail.Instance.SetBit(currentRecord.AuditBit);

                //Set security level
                if (currentRecord.SystemNameId == SystemName.Password_Master || currentRecord.SystemNameId == SystemName.Password_Master_New)
                {
                    ExecuteOperation("setSessionAccess", data, data.Length);
                }

                this.CompleteEcmWrite();
            }
        }
        /// <summary>
        /// This method writes the entire set of dataplate data to the ECM and optionally saves it.
        /// </summary>
        /// <param name="saveSettings">true: save to flash; false: write to DSP</param>
        private void WriteEcmDataplateDataCpp(bool saveSettings)
        {
            // Dataplate values are written one per record into a shared 30-byte buffer, space
            // padded to MaximumLength, and only the first MaximumLength bytes are sent. A
            // MaximumLength above 30, or a longer value, makes the copy throw.
            DataplateStructure currentRecord;
            byte[] data = new byte[30];
            char[] setting;
            int dstIndex;
            int record;
            int ctr = iLibrary.DataplateData.Count;

            if (saveSettings)
                this.PrepareForEcmWriteCpp();

            for (record = 0; record < ctr; record++)
            {
                currentRecord = iLibrary.DataplateData.RetrieveDataplateRecord(record);
                /// <summary>
                /// Records without WriteToEcm, or whose value is unchanged, are skipped; there is
                /// no TIS support check on this path.
                /// </summary>
                if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
                {
                    setting = currentRecord.NewValue.ToCharArray();
                    for (dstIndex = 0; dstIndex < setting.Length; dstIndex++)
                    {
                        data[dstIndex] = (byte)setting[dstIndex];
                    }
                    for (dstIndex = setting.Length; dstIndex < currentRecord.MaximumLength; dstIndex++)
                    {
                        data[dstIndex] = 0x20;
                    }

                    // Each write goes out on its own, with no change lock and no batching. An
                    // exception here stops the loop and is passed to the caller.
                    WriteData(currentRecord.EcmSystemName, data, (short)currentRecord.MaximumLength);
                    // The audit bit is set only after the record's write returns.
                    AuditTrail.Instance.SetBit(currentRecord.AuditBit);
                }
            }

            if (saveSettings)
                this.CompleteEcmWriteCpp();
        }
        /// <summary>
        /// This method writes a single value to the specified dataplate segment.
        /// </summary>
        /// <param name="systemName">the targeted dataplate segment</param>
        /// <param name="theValue">the updated dataplate segment value</param>
        /// <param name="saveSettings">true: save to flash; false: write to DSP</param>
        private void WriteEcmDataplateDataCpp(SystemName systemName, string theValue, bool saveSettings)
        {
            // With saveSettings, preparation runs before the record lookup even when the value
            // then turns out to be unchanged, and completion runs afterward in either case.
            DataplateStructure currentRecord;
            byte[] data = new byte[30];
            char[] setting;
            int dstIndex;

            if (saveSettings)
                PrepareForEcmWrite();

            currentRecord = iLibrary.DataplateData.RetrieveDataplateRecord(systemName);
            // theValue replaces NewValue before the WriteToEcm and change tests below.
            currentRecord.NewValue = theValue;
            if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
            {
                setting = currentRecord.NewValue.ToCharArray();
                for (dstIndex = 0; dstIndex < setting.Length; dstIndex++)
                {
                    data[dstIndex] = (byte)setting[dstIndex];
                }
                for (dstIndex = setting.Length; dstIndex < currentRecord.MaximumLength; dstIndex++)
                {
                    data[dstIndex] = 0x20;
                }

                // Same encoding as the bulk dataplate write: low bytes, space padded,
                // MaximumLength bytes sent.
                WriteData(currentRecord.EcmSystemName, data, (short)currentRecord.MaximumLength);
                AuditTrail.Instance.SetBit(currentRecord.AuditBit);

            }


            if (saveSettings)
                CompleteEcmWrite();
        }
        /// <summary>
        /// This method writes all of the feature settings to the ECM.
        /// </summary>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>
        private void WriteEcmFeatureDataCpp(bool saveSettings)
        {
            // Two kinds of record. Those flagged NotFeature are written as their own 8-byte double
            // parameter; the rest only set or clear a bit in the shared feature enable table,
            // which is written once after the loop.
            IFeatureTable enableTable = EcmManager.Instance.FeatureTable;
            FeatureStructure currentRecord = new FeatureStructure();
            int record;

            int ctr = iLibrary.FeatureData.Count;
            byte[] data = new byte[4];

            if (saveSettings)
                PrepareForEcmWriteCpp();

            for (record = 0; record < ctr; record++)
            {
                currentRecord = iLibrary.FeatureData.RetrieveFeatureRecord(record);
                if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
                {
                    // NotFeature records get the same double encoding as the CORE2 feature write,
                    // one WriteData each.
                    if ((currentRecord.Operations & OperationTypes.NotFeature) > 0)
                    {
                        data = BitConverter.GetBytes((double)(currentRecord.NewValue == true ? 1 : 0));
                        try
                        { 
                            WriteData(currentRecord.EcmSystemName, data, (short)data.Length);
                        }
                        catch (IpclException exp)
                        {
                            // A transport failure is stored on this record as 2005, and the loop
                            // goes on.
                            currentRecord.ErrorCode = 2005;
                            currentRecord.ErrorMessage = exp.Message;
                            currentRecord.ErrorMessage += exp.SuggestionId;
                            iLibrary.FeatureData.SetFeatureRecord(currentRecord);
                        }
                        catch (Exception exp)
                        {
                            LoggingManager.Logger.Log(LoggingLevels.Error, "Write feature caught an exception. Exp=" + exp.Message + exp.StackTrace);
                        }
                    }
                    else
                    {
                        // Enable-table changes are only staged here; nothing reaches the module
                        // until WriteToEcm below.
                        if (currentRecord.NewValue)
                            enableTable.SetEnable(currentRecord);
                        else
                            enableTable.ClearEnable(currentRecord);
                    }
                    // The audit bit is set for every changed record, also when its own write
                    // failed and was recorded or logged.
                    AuditTrail.Instance.SetBit(currentRecord.AuditBit);
                }
            }

            // The enable table is written even when no feature record changed. Any exception from
            // it is not caught here and reaches the caller.
            enableTable.WriteToEcm();

            if (saveSettings)
                this.CompleteEcmWriteCpp();

        }
        /// <summary>
        /// This method writes a single feature to the ECM.
        /// </summary>
        /// <param name="systemName">the feature selection</param>
        /// <param name="theValue">the feature newValue</param>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>
        private void WriteEcmFeatureDataCpp(SystemName systemName, bool theValue, bool saveSettings)
        {

            // Unlike the bulk write, the enable table is written straight after this one bit
            // changes.
            IFeatureTable enableTable = EcmManager.Instance.FeatureTable;
            FeatureStructure currentRecord;
            byte[] data = new byte[8];

            currentRecord = iLibrary.FeatureData.RetrieveFeatureRecord(systemName);
            currentRecord.NewValue = theValue;
            if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
            {
                // Preparation and completion bracket the write only when saveSettings is true; the
                // public single-feature overloads pass true by default.
                if (saveSettings)
                {
                    this.PrepareForEcmWrite();
                }

                try
                {
                    // NotFeature records go out as an 8-byte double; the others change one bit in
                    // the shared enable table.
                    if ((currentRecord.Operations & OperationTypes.NotFeature) > 0)
                    {
                        data = BitConverter.GetBytes((double)(currentRecord.NewValue == true ? 1 : 0));
                        WriteData(currentRecord.EcmSystemName, data, (short)data.Length);
                    }
                    else
                    {
                        if (currentRecord.NewValue)
                            enableTable.SetEnable(currentRecord);
                        else
                            enableTable.ClearEnable(currentRecord);

                        enableTable.WriteToEcm();
                    }

                    // The audit bit is set only when the write did not throw.
                    AuditTrail.Instance.SetBit(currentRecord.AuditBit);
                }
                catch (IpclException exp)
                {
                    // A transport failure is stored on the record as 2005; other exceptions are
                    // only logged.
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.FeatureData.SetFeatureRecord(currentRecord);

                }
                catch (Exception exp)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write feature caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }
                // Completion runs even after a caught write failure.
                if (saveSettings)
                {
                    this.CompleteEcmWrite();
                }
            }
        }
        /// <summary>
        /// This method writes all of the trim data to the ECM.
        /// </summary>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>
        private void WriteEcmTrimDataCpp(bool saveSettings)
        {
            // Uses the same encoding rules as the CORE2 bulk trim write, but each changed trim is
            // written and audited on its own, with no TIS support check, no batching and no retry.
            TrimStructure currentRecord = new TrimStructure();
            byte[] data;
            uint tempValue;
            int record;
            int ctr = iLibrary.TrimData.Count;

            if (saveSettings)
                this.PrepareForEcmWriteCpp();

            for (record = 0; record < ctr; record++)
            {
                currentRecord = iLibrary.TrimData.RetrieveTrimRecord(record);

                /// <summary>
                /// The tire-wear trigger is handled before the WriteToEcm test, so a value of 1
                /// sends the reset even for a record without that flag.
                /// </summary>
                if (currentRecord.SystemNameId.Equals(SystemName.resetTireWear))
                {
                    if (currentRecord.NewValue == 1)
                    {
                        byte[] rxData = new byte[0];
                        try
                        {
                            ExecuteOperation(RESET_TIRE_WEAR, rxData, rxData.Length);
                        }
                        catch (IpclException exp)
                        {
                            currentRecord.ErrorCode = 2005;
                            currentRecord.ErrorMessage = exp.Message;
                            currentRecord.ErrorMessage += exp.SuggestionId;
                            iLibrary.TrimData.SetTrimRecord(currentRecord);
                        }
                    }
                }
                else if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && Math.Round(currentRecord.NewValue, 5) != Math.Round(currentRecord.OldValue, 5))
                {
                    // PTP_Axle_Torque_Limit is never written here, as in the other trim writes.
                    if (currentRecord.SystemNameId == SystemName.PTP_Axle_Torque_Limit)
                        continue;
                    // Byte-preserving trims read their current bytes first: NewValue times 256
                    // plus the read byte at index 1, then left-aligned in the read length.
                    if ((currentRecord.RangeLimits & RangeLimitTypes.PreserveCachedDSPByte0) > 0)
                    {
                        byte[] value = new byte[(int)currentRecord.Length];
                        int length = this.ReadDataSync(currentRecord.EcmSystemName, ref value);

                        tempValue = (uint)(currentRecord.NewValue * 256 + value[1]);
                        data = this.CreateDataStream((ushort)length, tempValue);
                    }
                    else
                    {
                        data = BitConverter.GetBytes(currentRecord.NewValue);
                    }

                    try
                    {
                        // BaseException failures store 2005 on this record and the loop moves on.
                        // The audit bit is set only for writes that succeed.
                        WriteData(currentRecord.EcmSystemName, data, (short)data.Length);
                        AuditTrail.Instance.SetBit(currentRecord.AuditBit);
                    }
                    catch (BaseException exp)
                    {
                        currentRecord.ErrorCode = 2005;
                        currentRecord.ErrorMessage = exp.Message;
                        currentRecord.ErrorMessage += exp.SuggestionId;
                        iLibrary.TrimData.SetTrimRecord(currentRecord);
                    }
                    catch (Exception exp)
                    {
                        LoggingManager.Logger.Log(LoggingLevels.Error, "Write trim caught an exception. Exp=" + exp.Message + exp.StackTrace);
                    }
                }
            }

            // Completion writes the audit trail with the collected bits and restores the
            // footprint.
            if (saveSettings)
                this.CompleteEcmWriteCpp();

        }
        /// <summary>
        /// This method writes the specified trim value to the ECM
        /// </summary>
        /// <param name="systemName">targeted value</param>
        /// <param name="theValue">new value to set targeted value to</param>
        /// <param name="saveSettings">true: write to flash; false: write to DSP</param>
        private void WriteEcmTrimDataCpp(SystemName systemName, double theValue, bool saveSettings)
        {
            // Stores the new value first, so the table holds the request even when nothing is
            // sent.
            TrimStructure currentRecord = iLibrary.TrimData.RetrieveTrimRecord(systemName);
            currentRecord.NewValue = theValue;
            iLibrary.TrimData.SetTrimRecord(currentRecord);
            byte[] data;
            uint tempValue;

            // A tire-wear value of 1 triggers the reset operation, with no preparation or save
            // even when saveSettings is true.
            if (currentRecord.SystemNameId == SystemName.resetTireWear && currentRecord.NewValue == 1)
            {
                try
                {
                    byte[] rxData = new byte[0];
                    ExecuteOperation(RESET_TIRE_WEAR, rxData, rxData.Length);
                }
                catch (IpclException exp)
                {
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.TrimData.SetTrimRecord(currentRecord);
                }
            }
            else if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
            {
                // For a changed, writable trim, saveSettings brackets the write with
                // PrepareForEcmWrite and CompleteEcmWrite.
                if (saveSettings)
                {
                    this.PrepareForEcmWrite();
                }

                // Same byte-preserving and double encodings as the bulk trim write.
                if ((currentRecord.RangeLimits & RangeLimitTypes.PreserveCachedDSPByte0) > 0)
                {
                    byte[] value = new byte[(int)currentRecord.Length];
                    int length = this.ReadDataSync(currentRecord.EcmSystemName, ref value);

                    tempValue = (uint)(currentRecord.NewValue * 256 + value[1]);
                    data = this.CreateDataStream((ushort)length, tempValue);
                }
                else
                {
                    data = BitConverter.GetBytes(currentRecord.NewValue);
                }

                try
                {
                    WriteData(currentRecord.EcmSystemName, data, (short)data.Length);
                    AuditTrail.Instance.SetBit(currentRecord.AuditBit);
                }
                catch (BaseException exp)
                {
                    // A BaseException is stored as 2005 on the record rather than thrown, so
                    // callers such as the reset methods read ErrorCode back to detect it.
                    currentRecord.ErrorCode = 2005;
                    currentRecord.ErrorMessage = exp.Message;
                    currentRecord.ErrorMessage += exp.SuggestionId;
                    iLibrary.TrimData.SetTrimRecord(currentRecord);
                }
                catch (Exception exp)
                {
                    LoggingManager.Logger.Log(LoggingLevels.Error, "Write trim caught an exception. Exp=" + exp.Message + exp.StackTrace);
                }
                // Completion runs even after a caught write failure.
                if (saveSettings)
                {
                    this.CompleteEcmWrite();
                }
            }
        }

        /// <summary>
        /// This method performs any preparation necessary to write data to the ECM
        /// </summary>
        private void PrepareForEcmWriteCpp()
        {
            // The checks run in order and each one throws to stop the write: password access,
            // footprint, ECM status, engine speed. Tool info and the in-progress footprint are
            // written only after all of them pass.
            byte[] data;
            double speed;

            // When the module has a security level above zero and the fault-reset bypass is off,
            // at least one of master, adjustable or reset access must be held.
            if ((int)EcmManager.Instance.PasswordSecurityLevels > 0 && !bIgnorePasswordToResetFault)
            {
                PasswordSecurityLevels requiredAccess = PasswordSecurityLevels.MasterPassword |
                                                                PasswordSecurityLevels.AdjustablePassword |
                                                                PasswordSecurityLevels.ResetPassword;
                // Without any of the three bits, OnPasswordRequired subscribers are notified and
                // PasswordNotSetException is thrown.
                if (((EcmManager.Instance.PasswordSecurityAccess & requiredAccess) == 0))
                {
                    if (OnPasswordRequired != null)
                        OnPasswordRequired(this, EventArgs.Empty);

                    throw new PasswordNotSetException();
                }

            }

            // The audit trail is read here so that CompleteEcmWriteCpp writes back this copy along
            // with the audit bits set during the writes.
            AuditTrail.Instance.ReadFromECM();

            data = new byte[2];
            // FOOTPRNT must read as 0x600D unless the audit trail's program version matches.
            // Preparation writes 1D 0A to it, and only completion writes 60 0D back, so a session
            // that prepared but never completed leaves a value that fails this check next time,
            // unless the versions match.
            this.ReadDataSync("FOOTPRNT", ref data);
            if (RawDataConverter.ToUInt16(data) != 0x600D && !AuditTrail.Instance.ProgramVersionMatch())
            {
                throw new BadFootprintException();
            }

            data = new byte[4];
            // ECMSTATUS is read into four bytes, but only the converted 16-bit value is compared
            // with 0x600D; any other value throws RomBootException.
            this.ReadDataSync("ECMSTATUS", ref data);
            if (RawDataConverter.ToUInt16(data) != 0x600D)
            {
                throw new RomBootException();
            }

            speed = 0.0;
            // Any engine speed above zero stops the write with EngineRunningException, the same
            // rule as the CORE2 preparation.
            EcmManager.Instance.ReadData.ReadEcmMonitorData(SystemName.Engine_Speed, ref speed);
            if (speed > 0)
            {
                throw new EngineRunningException();
            }

            // Tool information is written to the module before the footprint is changed.
            AuditTrail.Instance.WriteToolInfoToECM();

            data = new byte[] { 0x1D, 0x0A };
            // Marks the module as being written; CompleteEcmWriteCpp replaces these bytes.
            WriteData("FOOTPRNT", data, (short)data.Length);
        }
        /// <summary>
        /// This method performs any required cleanup operations after writing to the ECM
        /// </summary>
        private void CompleteEcmWriteCpp()
        {
            // The audit trail, holding the bits set during the writes, is stored before the
            // footprint is restored, so the footprint returns to 60 0D only after the trail is
            // written.
            AuditTrail.Instance.WriteToECM();

            byte[] data = new byte[] { 0x60, 0x0D };
            WriteData("FOOTPRNT", data, (short)data.Length);


        }
        /// <summary>
        /// This method resets faults codes in the ECM
        /// </summary>
        private void ResetFaultCodesCpp()
        {
            try
            {
                // The bypass lets the preparation inside the trim write skip the password check.
                // The trim write stores transport errors on the record instead of throwing, so the
                // stored ErrorCode is read back below.
                bIgnorePasswordToResetFault = true;
                this.WriteEcmTrimDataCpp(SystemName.Reset_Inactive_Fault_Core1, 1.0, true);
                TrimStructure record = iLibrary.TrimData.RetrieveTrimRecord(SystemName.Reset_Inactive_Fault_Core1);
                // A stored 2005 is turned into an exception that carries the record's message.
                if (record.ErrorCode == 2005)
                    throw new Exception(record.ErrorMessage);
                bIgnorePasswordToResetFault = false;
            }
            catch (Exception exp)
            {
                // The bypass is cleared on failure too; then the exception is logged and rethrown.
                bIgnorePasswordToResetFault = false;
                LoggingManager.Logger.Log(LoggingLevels.Error, "Reset faults caught an exception. Exp=" + exp.Message + exp.StackTrace);
                throw;
            }
        }
        /// <summary>
        /// This method resets all trip information in ECM.
        /// </summary>
        private void ResetTripInformationCpp()
        {
            // Writes 1.0 with a save. As with every trim write, nothing is sent when the record's
            // OldValue already equals the requested 1.0.
            this.WriteEcmTrimDataCpp(SystemName.Trip_Info_Reset_Flag, 1.0, true);
            TrimStructure record = iLibrary.TrimData.RetrieveTrimRecord(SystemName.Trip_Info_Reset_Flag);
            // The trim write records transport errors rather than throwing them, so a stored 2005
            // is turned into an exception here.
            if (record.ErrorCode == 2005)
                throw new Exception(record.ErrorMessage);
        }
        #endregion

        #region Private interface to write RR ECM

        #region Core 3 Requirement
        /// <summary>
        /// Write all features to ECM
        /// </summary>
        public void WriteEcmFeatureDataRR(bool isPrepareRequired)
        {
            // Changed, writable features set or clear bits in the shared RoadRelay feature array,
            // which is then written to the module once.
            FeatureStructure currentRecord = new FeatureStructure();

            int record;
            int ctr = iLibrary.FeatureData.Count;
            // Passed to WriteToECM as the module argument, while the single-feature write passes
            // the connection's RoadRelay client id.
            sbyte connectedModule = -1;
            RoadRelayFeatureArray featurearray = RoadRelayManager.Instance.FeatureArray;
            // Selects the connected RoadRelay before any preparation or write.
            RoadRelayManager.Instance.UseConnectedRoadRelay();
            if (isPrepareRequired)
                PrepareForEcmWrite();
            for (record = 0; record < ctr; record++)
            {
                currentRecord = iLibrary.FeatureData.RetrieveFeatureRecord(record);
                #region This is added based on configuration reading from RP1210 setting files
                /// <summary>
                /// On RoadRelay4, Fleet_Mode is stored inverted. Both OldValue and NewValue are
                /// flipped, so the change test is unaffected but the bit set is the opposite of the
                /// UI value. Example: NewValue true and OldValue false become false and true, and
                /// ClearEnable is called.
                /// </summary>
                if (currentRecord.SystemNameId == SystemName.Fleet_Mode)
                {
                    if (RoadRelayManager.Instance.DeviceInfo.EcmId == (short)EcmId.RoadRelay4)
                    {
                        if (currentRecord.OldValue == true)
                            currentRecord.OldValue = false;
                        else
                            currentRecord.OldValue = true;

                        if (currentRecord.NewValue == true)
                            currentRecord.NewValue = false;
                        else
                            currentRecord.NewValue = true;
                    }
                }
                #endregion
               
                /// <summary>
                /// Only bits of changed, writable features are touched; the rest of the array is
                /// sent as it stands.
                /// </summary>
                if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
                {
                    if (currentRecord.NewValue)
                        featurearray.SetEnable(currentRecord);
                    else
                        featurearray.ClearEnable(currentRecord);
                }
            }

            try
            {
                // The array is written even when no feature changed.
                featurearray.WriteToECM(connectedModule);
            }
            catch (IpclException exp)
            {
                // Only transport errors are caught, and they are stored on the last record read;
                // other exceptions reach the caller.
                currentRecord.ErrorCode = 2005;
                currentRecord.ErrorMessage = exp.Message;
                currentRecord.ErrorMessage += exp.SuggestionId;
                iLibrary.FeatureData.SetFeatureRecord(currentRecord);
            }

        }
        /// <summary>
        /// Write a single feature to the ecm. Checks the OperationType for possible protection.
        /// you can overload this method. The second overload will save the setting in NVRAM after
        /// the feature is written to the ECM.
        /// </summary>
        /// <param name="systemName">the featuring selected</param>
        /// <param name="theValue">the value of the feature</param>
        public void WriteEcmFeatureDataRR(SystemName systemName, bool theValue, bool isPrepareRequired)
        {
            FeatureStructure currentRecord;
            RoadRelayFeatureArray featurearray = RoadRelayManager.Instance.FeatureArray;
            // Sets the requested value on the record before the WriteToEcm and change tests.
            currentRecord = iLibrary.FeatureData.RetrieveFeatureRecord(systemName);
            currentRecord.NewValue = theValue;
            RoadRelayManager.Instance.UseConnectedRoadRelay();
            // Preparation runs before the change test, so it happens even for an unchanged
            // feature.
            if (isPrepareRequired)
                PrepareForEcmWrite();
            if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 && currentRecord.NewValue != currentRecord.OldValue)
            {
                if (currentRecord.NewValue)
                    featurearray.SetEnable(currentRecord);
                else
                    featurearray.ClearEnable(currentRecord);
            }

            // The array is written even when this feature was unchanged or not writable.
            try
            {
                // A transport failure is stored on this feature's record as 2005.
                featurearray.WriteToECM(ConnectionManager.Instance.RoadRelayClientId);
            }
            catch (IpclException exp)
            {
                currentRecord.ErrorCode = 2005;
                currentRecord.ErrorMessage = exp.Message;
                currentRecord.ErrorMessage += exp.SuggestionId;
                iLibrary.FeatureData.SetFeatureRecord(currentRecord);
            }
        }

        /// <summary>
        /// Write all trim data to the ECM based on being different than the old values.
        /// </summary>
        public void WriteEcmTrimDataRR(bool isPrepareRequired)
        {
            // Builds a map from system name id to NTN and offset for every parameter in the
            // module's config table flagged IsNonUIScalingStaticArray. Each changed, writable trim
            // found in that map is then written to its location.
            Dictionary<int, RoadRelayParameterInfo> dictSystemNameID = new Dictionary<int, RoadRelayParameterInfo>();
            // Holds the largest Length seen for each NTN.
            Dictionary<int, int> NTNvsBytesInfo = new Dictionary<int, int>();
            TrimStructure currentRecord = new TrimStructure();
            int index = 0;
            int ctr = iLibrary.TrimData.Count;
            // RoadRelay5 uses its own table; any other module id reaching this point uses the
            // RoadRelay4 table.
            string parameterTable = (iLibrary.ModuleId == EcmId.RoadRelay5) ? "RoadRelay5ParameterConfig" : "RoadRelay4ParameterConfig";
            SqlCeConnection conn = new SqlCeConnection(ConnectionString);
            conn.Open();
            // The flag test is done in SQL with a bitwise AND on the Type column, using the
            // numeric value of IsNonUIScalingStaticArray.
            SqlCeCommand cmd = new SqlCeCommand("SELECT System_Name_ID, NTN, Offset_Data, Length FROM " +
                   parameterTable + " WHERE Type & " + (int)SystemOperationTypes.IsNonUIScalingStaticArray + " > 0");
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Connection = conn;
            SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);

            int length = 0;
            while (rs.Read())
            {
                // Rows that fail to read, for example because of null columns, are skipped without
                // notice by the empty catch.
                try
                {
                    int nSystemName_ID = rs.GetInt32(0);
                    int nNtn = rs.GetInt32(1);
                    length = rs.GetInt16(3);
                    // Parameters longer than four bytes are left out of the map, so they are never
                    // written here; four bytes is also the most CreateDataStream produces.
                    if (length > 4)
                        continue;
                    // The first row for a system name id wins; later rows for it only update the
                    // per-NTN length.
                    if (!dictSystemNameID.ContainsKey(nSystemName_ID))
                    {
                        dictSystemNameID.Add(nSystemName_ID, new RoadRelayParameterInfo(rs.GetInt32(1), rs.GetInt32(2)));
                    }
                    if (!NTNvsBytesInfo.ContainsKey(nNtn))
                    {
                        NTNvsBytesInfo.Add(nNtn, length);
                    }
                    else
                    {
                        if (length > NTNvsBytesInfo[nNtn])
                            NTNvsBytesInfo[nNtn] = length;
                    }
                }
                catch
                { }
            }
            //Closing the reader
            rs.Close();
            // Reader, command and connection are released before any module traffic starts.
            rs.Dispose();
            cmd.Dispose();
            //Closing the connection
            conn.Close();
            conn.Dispose();

            // The connected RoadRelay is selected, and prepared if asked, only after the config is
            // loaded.
            RoadRelayManager.Instance.UseConnectedRoadRelay();
            if (isPrepareRequired)
                PrepareForEcmWrite();
            for (index = 0; index < ctr; index++)
            {
                currentRecord = iLibrary.TrimData.RetrieveTrimRecord(index);
                // An exact comparison with no rounding. Trims missing from the map are skipped.
                if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 &&
                    currentRecord.NewValue != currentRecord.OldValue &&
                    dictSystemNameID.ContainsKey((int)currentRecord.SystemNameId))
                {

                    // The ±0.5 factor makes the truncating cast round to the nearest whole number.
                    // Example: NewValue 1.237 and Scalar 100 give 123.7 + 0.5 = 124.2, which is
                    // cast to 124.
                    double factor = 0;
                    if (currentRecord.NewValue >= 0)
                        factor = 0.5;
                    else
                        factor = -0.5;

                    byte[] data;
                    uint tempValue;
                    // PTP_Axle_Torque_Limit is never written.
                    if (currentRecord.SystemNameId != SystemName.PTP_Axle_Torque_Limit)
                    {
                        // Both branches scale, round and left-align the value into a Length-byte,
                        // most-significant-first stream in the same way.
                        if ((currentRecord.UIOperationTypes & UIOperationTypes.IsDriverIDArrayPresent) > 0)
                        {
                            tempValue = (uint)((currentRecord.NewValue * currentRecord.Scalar) + factor);
                            data = this.CreateDataStream((ushort)currentRecord.Length, tempValue);
                        }
                        else
                        {
                            tempValue = (uint)((currentRecord.NewValue * currentRecord.Scalar) + factor);
                            data = this.CreateDataStream((ushort)currentRecord.Length, tempValue);
                        }
                        try
                        {
                            // A failure ends the write with the last transport error, as the single
                            // trim write does.
                            WriteRRData((short)dictSystemNameID[(int)currentRecord.SystemNameId].m_NTN,
                                (short)dictSystemNameID[(int)currentRecord.SystemNameId].m_Offset,
                                currentRecord.Length, data);
                        }
                        catch
                        {
                            // The transport layer's last error description becomes the message of
                            // the new IpclException; the caught exception is not attached.
                            EcmManager.IpclErrorInformation errorInfo = new EcmManager.IpclErrorInformation();
                            GetLastErrorInformation(ref errorInfo);
                            throw new IpclException(errorInfo.ErrorDescription);
                        }
                    }
                }
            }
            // The audit trail is written once after all records were written. It is then read back
            // so the tool holds the module's latest state.
            CompleteEcmWriteRR();
            RoadRelayManager.Instance.ReadLatestAudittrailInformation(RoadRelayManager.Instance.DeviceInfo);
        }

        /// <summary>
        /// This method writes a single trim value to the ecm.
        /// </summary>
        /// <param name="systemName">the trim targeted for write</param>
        /// <param name="theValue">the proposed trim value</param>
        public void WriteEcmTrimDataRR(SystemName systemName, double theValue, bool isPrepareRequired)
        {
            // Rejects PTP_Axle_Torque_Limit, and unchanged or non-writable values, before touching
            // the database or the module.
            TrimStructure currentRecord = iLibrary.TrimData.RetrieveTrimRecord(systemName);
            currentRecord.NewValue = theValue;
            if (currentRecord.SystemNameId == SystemName.PTP_Axle_Torque_Limit)
                return;
            if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0 &&
                currentRecord.NewValue != currentRecord.OldValue)
            {
                Dictionary<int, RoadRelayParameterInfo> dictSystemNameID = new Dictionary<int, RoadRelayParameterInfo>();
                Dictionary<int, int> NTNvsBytesInfo = new Dictionary<int, int>();
                string parameterTable = (iLibrary.ModuleId == EcmId.RoadRelay5) ? 
                    "RoadRelay5ParameterConfig" : "RoadRelay4ParameterConfig";
                SqlCeConnection conn = new SqlCeConnection(ConnectionString);
                conn.Open();
                // Only rows for this one system name id are read; the id is formatted with the
                // application's format provider.
                SqlCeCommand cmd = new SqlCeCommand("SELECT System_Name_ID, NTN, Offset_Data, Length FROM " +
               parameterTable + " WHERE System_Name_ID = " + ((int)systemName).ToString(ResourceFileManager.FormatProvider));
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = conn;
                SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                while (rs.Read())
                {
                    try
                    {
                        int nSystemName_ID = rs.GetInt32(0);
                        int nNtn = rs.GetInt32(1);
                        if (!dictSystemNameID.ContainsKey(nSystemName_ID))
                        {
                            dictSystemNameID.Add(nSystemName_ID, new RoadRelayParameterInfo(rs.GetInt32(1), rs.GetInt32(2)));
                        }
                        // Here the per-NTN entry records the end position, offset plus length,
                        // rather than the length alone.
                        int length = rs.GetInt32(2) + rs.GetInt16(3);
                        if (!NTNvsBytesInfo.ContainsKey(nNtn))
                        {
                            NTNvsBytesInfo.Add(nNtn, length);
                        }
                        else
                        {
                            if (length > NTNvsBytesInfo[nNtn])
                                NTNvsBytesInfo[nNtn] = length;
                        }
                    }
                    catch
                    { }
                }
                //Closing the reader
                rs.Close();
                rs.Dispose();
                cmd.Dispose();
                //Closing the connection
                conn.Close();
                conn.Dispose();

                // The connected RoadRelay is selected, and prepared if asked, only after the
                // lookup is finished.
                RoadRelayManager.Instance.UseConnectedRoadRelay();
                if (isPrepareRequired)
                    PrepareForEcmWrite();

                // Same rounding as the bulk RR trim write. Example: NewValue 2.5 and Scalar 10
                // give 25 + 0.5 = 25.5, which is cast to 25.
                double correctionFactor = 0;
                if(currentRecord.NewValue >= 0)
                    correctionFactor = 0.5;
                else
                    correctionFactor = -0.5;
                
                byte[] data;
                uint tempValue;
                if ((currentRecord.UIOperationTypes & UIOperationTypes.IsDriverIDArrayPresent) > 0)
                {
                    tempValue = (uint)((currentRecord.NewValue * currentRecord.Scalar) + correctionFactor);
                    data = this.CreateDataStream((ushort)currentRecord.Length, tempValue);
                }
                else
                {
                    tempValue = (uint)((currentRecord.NewValue * currentRecord.Scalar) + correctionFactor);
                    data = this.CreateDataStream((ushort)currentRecord.Length, tempValue);
                }
                try
                {
                    // A system name id with no config row makes the dictionary lookup throw inside
                    // this try, so it also surfaces as an IpclException carrying the last
                    // transport error.
                    WriteRRData((short)dictSystemNameID[(int)currentRecord.SystemNameId].m_NTN,
                        (short)dictSystemNameID[(int)currentRecord.SystemNameId].m_Offset,
                        currentRecord.Length, data);
                    // The audit trail is written after each successful single write.
                    CompleteEcmWriteRR();
                }
                catch
                {
                    EcmManager.IpclErrorInformation errorInfo = new EcmManager.IpclErrorInformation();
                    GetLastErrorInformation(ref errorInfo);
                    throw new IpclException(errorInfo.ErrorDescription);
                }
            }
        }
        /// <summary>
        /// This method writes a single trim value to the ecm.
        /// </summary>
        /// <param name="systemName">the trim targeted for write</param>
        /// <param name="data">the proposed trim value as raw bytes</param>
        public void WriteEcmTrimDataRR(SystemName systemName, byte[] data, bool isPrepareRequired)
        {

            // Sends the caller's bytes as they are, using the record's Length as the count, with
            // no comparison against OldValue.
            TrimStructure currentRecord = iLibrary.TrimData.RetrieveTrimRecord(systemName);

            if (currentRecord.SystemNameId == SystemName.PTP_Axle_Torque_Limit)
                return;
            if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0)
            {
                Dictionary<int, RoadRelayParameterInfo> dictSystemNameID = new Dictionary<int, RoadRelayParameterInfo>();
                Dictionary<int, int> NTNvsBytesInfo = new Dictionary<int, int>();
                string parameterTable = (iLibrary.ModuleId == EcmId.RoadRelay5) ? "RoadRelay5ParameterConfig" : "RoadRelay4ParameterConfig";
                SqlCeConnection conn = new SqlCeConnection(ConnectionString);
                conn.Open();
                SqlCeCommand cmd = new SqlCeCommand("SELECT System_Name_ID, NTN, Offset_Data, Length FROM " +
               parameterTable + " WHERE System_Name_ID = " + ((int)systemName).ToString(ResourceFileManager.FormatProvider));
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = conn;
                SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                while (rs.Read())
                {
                    try
                    {
                        int nSystemName_ID = rs.GetInt32(0);
                        int nNtn = rs.GetInt32(1);
                        if (!dictSystemNameID.ContainsKey(nSystemName_ID))
                        {
                            dictSystemNameID.Add(nSystemName_ID, new RoadRelayParameterInfo(rs.GetInt32(1), rs.GetInt32(2)));
                        }
                        // The per-NTN end position is gathered as in the other single RR writes.
                        int length = rs.GetInt32(2) + rs.GetInt16(3);
                        if (!NTNvsBytesInfo.ContainsKey(nNtn))
                        {
                            NTNvsBytesInfo.Add(nNtn, length);
                        }
                        else
                        {
                            if (length > NTNvsBytesInfo[nNtn])
                                NTNvsBytesInfo[nNtn] = length;
                        }
                    }
                    catch
                    { }
                }
                //Closing the reader
                rs.Close();
                rs.Dispose();
                cmd.Dispose();
                //Closing the connection
                conn.Close();
                conn.Dispose();

                RoadRelayManager.Instance.UseConnectedRoadRelay();
                if (isPrepareRequired)
                    PrepareForEcmWrite();
                try
                {
                    // A failed write, or a missing config row, becomes an IpclException with the
                    // last transport error; the audit trail is written only on success.
                    WriteRRData((short)dictSystemNameID[(int)currentRecord.SystemNameId].m_NTN,
                        (short)dictSystemNameID[(int)currentRecord.SystemNameId].m_Offset,
                        currentRecord.Length, data);
                    CompleteEcmWriteRR();
                }
                catch
                {
                    EcmManager.IpclErrorInformation errorInfo = new EcmManager.IpclErrorInformation();
                    GetLastErrorInformation(ref errorInfo);
                    throw new IpclException(errorInfo.ErrorDescription);
                }
            }
        }
        /// <summary>
        /// This method writes a single trim value to the ecm.
        /// </summary>
        /// <param name="systemName">the trim targeted for write</param>
        /// <param name="value">the proposed trim value as string</param>
        public void WriteEcmTrimDataRR(SystemName systemName, string value, bool isPrepareRequired)
        {
            // Writes a text parameter as ASCII bytes after the same single-row config lookup;
            // Encoding.ASCII turns characters outside ASCII into question marks. There is no
            // comparison with OldValue.
            TrimStructure currentRecord = iLibrary.TrimData.RetrieveTrimRecord(systemName);
            if (currentRecord.SystemNameId == SystemName.PTP_Axle_Torque_Limit)
                return;
            if ((currentRecord.Operations & OperationTypes.WriteToEcm) > 0)
            {
                byte[] data;
                Dictionary<int, RoadRelayParameterInfo> dictSystemNameID = new Dictionary<int, RoadRelayParameterInfo>();
                Dictionary<int, int> NTNvsBytesInfo = new Dictionary<int, int>();
                string parameterTable = (iLibrary.ModuleId == EcmId.RoadRelay5) ? "RoadRelay5ParameterConfig" : "RoadRelay4ParameterConfig";
                SqlCeConnection conn = new SqlCeConnection(ConnectionString);
                conn.Open();
                SqlCeCommand cmd = new SqlCeCommand("SELECT System_Name_ID, NTN, Offset_Data, Length FROM " +
               parameterTable + " WHERE System_Name_ID = " + ((int)systemName).ToString(ResourceFileManager.FormatProvider));
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = conn;
                SqlCeResultSet rs = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                while (rs.Read())
                {
                    try
                    {
                        int nSystemName_ID = rs.GetInt32(0);
                        int nNtn = rs.GetInt32(1);
                        if (!dictSystemNameID.ContainsKey(nSystemName_ID))
                        {
                            dictSystemNameID.Add(nSystemName_ID, new RoadRelayParameterInfo(rs.GetInt32(1), rs.GetInt32(2)));
                        }
                        int length = rs.GetInt32(2) + rs.GetInt16(3);
                        if (!NTNvsBytesInfo.ContainsKey(nNtn))
                        {
                            NTNvsBytesInfo.Add(nNtn, length);
                        }
                        else
                        {
                            if (length > NTNvsBytesInfo[nNtn])
                                NTNvsBytesInfo[nNtn] = length;
                        }
                    }
                    catch
                    { }
                }
                //Closing the reader
                rs.Close();
                rs.Dispose();
                cmd.Dispose();
                //Closing the connection
                conn.Close();
                conn.Dispose();
                // The connected RoadRelay is selected, and prepared if asked, before the text is
                // encoded and sent.
                RoadRelayManager.Instance.UseConnectedRoadRelay();
                if (isPrepareRequired)
                    PrepareForEcmWrite();

                //No encryption required to the string value
                data = System.Text.Encoding.ASCII.GetBytes(value);
                //Keeping the same length as CALID as we will encounter to a ECM write error of maximum length
                if (data.Length < 1770)
                {
                    try
                    {
                        // Text under 1770 bytes goes out in one write at the configured offset,
                        // and CompleteEcmWriteRR is not called on this path.
                        WriteRRData((short)dictSystemNameID[(int)currentRecord.SystemNameId].m_NTN,
                            (short)dictSystemNameID[(int)currentRecord.SystemNameId].m_Offset,
                            (short)data.Length, data);
                    }
                    catch
                    {
                        EcmManager.IpclErrorInformation errorInfo = new EcmManager.IpclErrorInformation();
                        GetLastErrorInformation(ref errorInfo);
                        throw new IpclException(errorInfo.ErrorDescription);
                    }
                }
                else
                {
                    // Text of 1770 bytes or more is written only for Antitheft_DriverID_Array, in
                    // two parts: the first 1770 bytes at the offset, the rest at offset plus 1770.
                    // Example: 2000 bytes go out as 1770 and then 230. Any other parameter of that
                    // size is not written.
                    if (currentRecord.SystemNameId == SystemName.Antitheft_DriverID_Array)
                    {
                        byte[] data1 = new byte[1770];
                        Array.Copy(data, data1, 1770);
                        try
                        {
                            WriteRRData((short)dictSystemNameID[(int)currentRecord.SystemNameId].m_NTN,
                            (short)dictSystemNameID[(int)currentRecord.SystemNameId].m_Offset,
                            (short)data1.Length, data1);
                        }
                        catch
                        {
                            EcmManager.IpclErrorInformation errorInfo = new EcmManager.IpclErrorInformation();
                            GetLastErrorInformation(ref errorInfo);
                            throw new IpclException(errorInfo.ErrorDescription);
                        }
                        // The second part takes every byte after index 1770, whatever its length.
                        byte[] data2 = new byte[data.Length - 1770];
                        Array.Copy(data, 1770, data2, 0, data2.Length);
                        try
                        {
                            WriteRRData((short)dictSystemNameID[(int)currentRecord.SystemNameId].m_NTN,
                            (short)(dictSystemNameID[(int)currentRecord.SystemNameId].m_Offset + 1770),
                            (short)data2.Length, data2);
                            // The audit trail is written only after the second part succeeds.
                            CompleteEcmWriteRR();
                        }
                        catch
                        {
                            EcmManager.IpclErrorInformation errorInfo = new EcmManager.IpclErrorInformation();
                            GetLastErrorInformation(ref errorInfo);
                            throw new IpclException(errorInfo.ErrorDescription);
                        }
                    }
                }
            }
        }
        #endregion


        #region Core 2 Requirement
        /// <summary>
        /// This method resets trip information in an RR.
        /// </summary>
        public bool ResetRRTripInformation()
        {
            // Reads the audit trail, sets byte 2 of a 4-byte payload to 64 (0x40), writes it at
            // offset 0 of NTN 13056, then writes the audit trail back. Returns true whenever no
            // exception is thrown.
            byte[] buff = new byte[4];
            
            PrepareForRRWriteCpp();
            buff[2] = 64;

            WriteRRData(13056, 0, 4, buff);

            CompleteEcmWriteRR();

            return true;
        }

        public bool ResetRRInactiveFaults()
        {
            // Writes the same NTN and offset as the trip reset, with only byte 1 set to 0x10. No
            // audit trail is read or written, and the result is true unless the write throws.
            byte[] buff = new byte[4];
            
            buff[1] = 0x10;
            WriteRRData(13056, 0, 4, buff);
            
            return true;
        }

        /// <summary>
        /// This method performs the function of 'Save Changes' to the ecm.
        /// </summary>
        public void CompleteEcmWriteRR()
        {
            // Writes the RoadRelay audit trail that RoadRelayManager holds back to the module;
            // PrepareForRRWriteCpp is where it is read.
            RoadRelayManager.Instance.AuditTrail.WriteToECM();
        }

        #endregion

        #endregion



    }
}
