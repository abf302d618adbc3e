/*
 * Checks requested configuration values for conflicts and rolls back the offending entries,
 * attaching an error code and message. Execute runs the PTO label check first, then the
 * accelerator-interlock check. Each check reads records from Library.FeatureData or
 * Library.DataplateData, edits the returned structure and writes it back with the matching Set
 * call. A rejected entry has its NewValue reset to its OldValue, so what gets stored is the prior
 * value plus an error rather than the requested value.
 */
using System.Collections.Generic;


namespace Torlalor.LorvoRix.Common.EcmDataManagement.DakotaEnforcerEcho2
{
    public class SpecialAlgorithms : SpecialAlgorithmsBaseClass
    {
        #region Private Data Member

        /// <summary>
        /// Sizes the tag array in CheckTagDependency. A C# array created with an explicit size and
        /// an initializer must list exactly that many elements, so this constant and the eight tags
        /// must change together.
        /// </summary>
        private const ushort TAG_NUMBER = 8;	// Maximum number of tags to check
        /// <summary>
        /// Sizes the dependency array in PTOSpeedTags, where index 0 is PTO_Enable and index 1 is
        /// Fuel_Log_Enable. CheckTagDependency uses that index to choose its message.
        /// </summary>
        private const ushort DEP_NUM =  2;				// Number of dependent parameters

        #endregion
        #region Public Methods

        public SpecialAlgorithms(Librarian library) : base(library)
        {
        }

        public override void Execute()
        {
            // The PTO tag checks run before the interlock check.
            PTOSpeedTags();
            AcceleratorInterlockPTPInterlock();
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// If PTO Enable or Fuel Log Enable are disabled, then dataplate parameters dependent on those
        /// parameters are checked to see if any values are being programmed that don't make sense.
        /// If values are found, that do not make sense, an error is produced.
        /// </summary>
        private void PTOSpeedTags()
        {
            FeatureStructure depend1;
            SystemName[] dependency = new SystemName[DEP_NUM]
            {
                SystemName.PTO_Enable,
                SystemName.Fuel_Log_Enable
            };

            // Each dependency is tested on its own, so when both are false the tag check runs
            // twice, once with each index.
            for (int i = 0; i < DEP_NUM; i++)
            {
                depend1 = Library.FeatureData.RetrieveFeatureRecord(dependency[i]);
                // The tag check runs only when the requested value of this feature is false.
                if (!depend1.NewValue)
                {
                    CheckTagDependency(i);
                }
            }

        }

        private void AcceleratorInterlockPTPInterlock()
        {
            FeatureStructure accelerator_interlock_switch_config_ptr;
            FeatureStructure torque_limit_switch_config_ptr;
            FeatureStructure accelerator_interlock_enable_ptr;
            FeatureStructure ptp_torque_limit_switch_enable_ptr;

            accelerator_interlock_switch_config_ptr = Library.FeatureData.RetrieveFeatureRecord(SystemName.Accelerator_Interlock_Switch_Configuration);
            torque_limit_switch_config_ptr = Library.FeatureData.RetrieveFeatureRecord(SystemName.Torque_Derate_Switch_Configuration);
            accelerator_interlock_enable_ptr = Library.FeatureData.RetrieveFeatureRecord(SystemName.Accelerator_Interlock_Enable);
            ptp_torque_limit_switch_enable_ptr = Library.FeatureData.RetrieveFeatureRecord(SystemName.PTP_Torque_Limit_Switch_Enable);

            // This is the conflict case: neither switch configuration is requested on, yet both
            // the accelerator interlock enable and the PTP torque limit switch enable are
            // requested on. Any other combination passes through unchanged.
            if (!accelerator_interlock_switch_config_ptr.NewValue
                && !torque_limit_switch_config_ptr.NewValue
                && accelerator_interlock_enable_ptr.NewValue
                && ptp_torque_limit_switch_enable_ptr.NewValue)
            {

                // Both enables are reverted to their old values, and both get error 960 with the
                // same message, so the conflict is reported on each entry.
                accelerator_interlock_enable_ptr.NewValue = accelerator_interlock_enable_ptr.OldValue;
                ptp_torque_limit_switch_enable_ptr.NewValue = ptp_torque_limit_switch_enable_ptr.OldValue;

                accelerator_interlock_enable_ptr.ErrorCode = 960;
                accelerator_interlock_enable_ptr.ErrorMessage.Remove(0, accelerator_interlock_enable_ptr.ErrorMessage.Length);
                accelerator_interlock_enable_ptr.ErrorMessage += "Accelerator Interlock and PTP Torque Limit Switch can not both be active.";

                ptp_torque_limit_switch_enable_ptr.ErrorCode = 960;
                ptp_torque_limit_switch_enable_ptr.ErrorMessage.Remove(0, ptp_torque_limit_switch_enable_ptr.ErrorMessage.Length);
                ptp_torque_limit_switch_enable_ptr.ErrorMessage += "Accelerator Interlock and PTP Torque Limit Switch can not both be active.";

                // The edited records are written back so that the rollback and the errors are
                // stored.
                Library.FeatureData.SetFeatureRecord(accelerator_interlock_enable_ptr);
                Library.FeatureData.SetFeatureRecord(ptp_torque_limit_switch_enable_ptr);
            }
        }
        /// <summary>
        /// If the features deemed to be active, are not
        /// then make sure that the dependent DP entries are not populated.
        /// If they are, and error will be reported
        /// </summary>

        private void CheckTagDependency(int depType)
        {
            DataplateStructure ptr;

            SystemName[] tags = new SystemName[TAG_NUMBER]
            {
                SystemName.PTO_Speed_1_Tag,
                SystemName.PTO_Speed_2_Tag,
                SystemName.PTO_Speed_3_Tag,
                SystemName.PTO_Speed_4_Tag,
                SystemName.PTO_Speed_5_Tag,
                SystemName.PTO_Speed_6_Tag,
                SystemName.PTO_Speed_7_Tag,
                SystemName.PTO_Speed_8_Tag
            };

            for (int i = 0; i < TAG_NUMBER; ++i)
            {
                ptr = Library.DataplateData.RetrieveDataplateRecord(tags[i]);

                // string.Compare treats two nulls as equal and null as less than any string, so a
                // change from null to an empty string also counts as a programmed label.
                if ((string.Compare(ptr.NewValue, ptr.OldValue)) != 0) // not equal
                {
                    // Any label whose requested value differs from its old value is rejected: the
                    // value is reverted and error 959 is set.
                    ptr.NewValue = ptr.OldValue;
                    ptr.ErrorCode = 959;
                    ptr.ErrorMessage.Remove(0, ptr.ErrorMessage.Length);

                    // depType 0 comes from PTO_Enable. Index 1, from Fuel_Log_Enable, gets the
                    // generic message.
                    if (depType == 0)
                    {
                        ptr.ErrorMessage += "PTO Device Labels can not be programmed if PTO Enable (20011) is disabled";
                    }
                    else
                    {
                        ptr.ErrorMessage += "PTO Device Labels can not be programmed in this calibration.";
                    }
                    // Only changed records are written back; unchanged tags are not stored again.
                    Library.DataplateData.SetDataplateRecord(ptr);
                }
            }
        }

        #endregion
    }
}
