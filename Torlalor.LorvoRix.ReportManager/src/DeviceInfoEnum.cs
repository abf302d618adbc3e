/*
 * Names the device and engine fields a report can show, such as serial numbers, calibration
 * versions, customer details and the extraction date.
 */
using System;

namespace Torlalor.LorvoRix.ReportManager
{
    public enum DeviceInfoEnum
    {
        /// <summary>
        /// none is 0, so a default or unset value maps to none rather than to a real field.
        /// </summary>
        none,
        AcuEcmInstance,
        ApplicationId,
        BootLoaderVersion,
        ByteOrder,
        CalibrationVersion,
        CalibrationVersionRaw,
        CustomerLocation,
        CustomerName,
        DOOption,
        EcmCode,
        EcmId,
        EcmStatus,
        EngineBuildDate,
        EngineFamily,
        EngineModel,
        EngineSerialNumber,
        EngineSerialNumberRaw,
        FaultLookupId,
        ModulePartNumber,
        ModuleSerialNumber,
        ModuleSerialNumberRaw,
        ProductId,     
        RunLocation,
        SCOption,
        UnitID,
        VehicleIdentificationNumber,
        ExtractionDate
    }
}
