using System.Collections.Generic;

namespace Torlalor.LorvoRix.PowerSpec.SpecManagement
{
    /// <summary>
    /// Every generator returns an ExportState; the summaries saying "return true" describe an older
    /// bool result.
    /// </summary>
    interface ISpecExport
    {
        /// <summary>
        /// Generates a .txt spec file to be written on USB storage device
        /// </summary>
        /// <returns></returns>
        ExportState GenerateExportFile(List<FeatureSpec> specList, string fileName);

        /// <summary>
        /// Generates the .txt spec file to be written on USB storage device
        /// </summary>
        /// <returns></returns>
        ExportState GenerateExportFile(List<FeatureSpec> specList, List<string> fileNames);

        /// <summary>
        /// return true if generating gearing spec file, otherwise false.
        /// </summary>
        /// <returns></returns>
        ExportState GenerateGearingSpecFile(List<GearingSpec> specList, string fileName);

        /// <summary>
        /// return true if generating gearing spec file, otherwise false.
        /// </summary>
        /// <returns></returns>
        ExportState GenerateChinaGearingSpecFile(List<ChinaGearingSpec> specList, string fileName);

        /// <summary>
        /// return true if generating gearing spec file, otherwise false.
        /// </summary>
        /// <returns></returns>
        ExportState GenerateBrazilGearingSpecFile(List<BrazilGearingSpec> specList, string fileName);

        /// <summary>
        /// Generates a .txt gearing spec file to be written on a USB storage device
        /// </summary>
        /// <returns></returns>
        ExportState GenerateUSGearingSpecFile(List<USGearingSpec> specList, string fileName);

        /// <summary>
        /// Generates a / .txt road relay spec file to be written on a USB storage device
        /// </summary>
        /// <returns></returns>
        ExportState GenerateRoadRelaySpecFile(List<RoadRelaySpec> specList, string fileName);
    }
}
