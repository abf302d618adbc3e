/*
 * Holds one on/off feature change for a system and dependency: its old, new and target states,
 * plus an error message.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    public struct ChangeFeatureStructure
    {

        #region Public_Members
        public SystemName SystemId;
        public int DepndancyId;
        public bool OldFeature;
        public bool NewFeature;
        public bool TargetFeature;
        public string ErrorMessage;
        #endregion
    }
}
