/*
 * Holds one numeric trim change for a system and dependency: its old, new and target values as
 * doubles, plus an error message.
 */
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    public struct ChangeTrimStructure
    {
        #region Public_Members
        public SystemName SystemId;
        public int DepndancyId;
        public double OldTrim;
        public double NewTrim;
        public double TargetTrim;
        public string ErrorMessage;
        #endregion
    }
}
