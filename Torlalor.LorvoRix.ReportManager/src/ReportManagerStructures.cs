/*
 * Defines value types for a vehicle row, carrying ids, engine details and a check flag, and for
 * mapping one system name between two SystemName enums together with its parameter type.
 */
#region Using_Directives
using Torlalor.LorvoRix.Common.EcmDataManagement;
using C1.WPF.C1Report;
using MultilingualFramework;
using Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec;
using C1.WPF.C1Chart;
#endregion

namespace Torlalor.LorvoRix.ReportManager
{
    public struct Vehicle
    {
        #region Public_Members
        public int VehicleId;
        public int SubFleetId;
        public string VehicleName;
        public string EngineSerialNumber;
        public string EngineModel;
        public string CalibrationVersion;
        public bool IsChecked;
        #endregion
    }

    public struct systemNameMap
    {
        /// <summary>
        /// Both imported namespaces declare SystemName, so each field spells out its type in full
        /// to avoid an ambiguous reference.
        /// </summary>
        public Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.SystemName Systemname4x;
        public Torlalor.LorvoRix.Common.EcmDataManagement.SystemName SystemName5x;
        public Common.EcmDataManagement.ParameterTypes ParameterType;

        
    }

   
}
