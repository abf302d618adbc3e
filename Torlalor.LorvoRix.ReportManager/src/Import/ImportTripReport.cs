/*
 * Reads a trip-report XML file into a BinaryTripData and registers it with ReportManager's input
 * for the vehicle found from the device information, flagged as snapshot or not. Each TripInfo
 * element under the root becomes a TripStructure. Its SystemID is parsed to a SystemName and
 * mapped to the 5x system name. Its value is read as a number, as a peak-soot-fill status name, or
 * from ValueMetric for ECM 22616. Its unit is then applied, with seconds-to-hours values scaled by
 * 3600.
 */
using System;
using System.Collections.ObjectModel;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec;
using SystemName = Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.SystemName;

namespace Torlalor.LorvoRix.ReportManager.Import
{
    /// <summary>
    /// Imports trip report files.
    /// </summary>
    public class ImportTripReport : ImportReport
    {
        private BinaryTripData m_BinaryTripData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportTripReport"/> class.
        /// </summary>
        public ImportTripReport()
        {
        }

        /// <summary>
        /// Imports the trip report data.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public BinaryTripData ImportTripReportData( string fileName, bool isSnapShot)
        {
            try
            {
                // New result per call, so repeated imports on one instance do not share trip
                // lists.
                m_BinaryTripData = new BinaryTripData();
                m_XDocumentLoader = System.Xml.Linq.XDocument.Load(fileName);
                // Must precede extractTripParameters, which reads DeviceInformation.EcmId for each
                // element.
                m_BinaryTripData.DeviceInformation = this.extractDeviceInformation();

                this.extractTripParameters();

                // Runs before AddTripData, which reads m_Vehicle.VehicleId.
                CheckAndUpdateVehicle(m_BinaryTripData.DeviceInformation);
                ReportManager.Instance.Input.AddTripData(m_Vehicle.VehicleId, m_BinaryTripData,  isSnapShot, m_Version, m_ExtractionDate);
                return m_BinaryTripData;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(
                    LoggingLevels.MINIMAL_LOGGING,
                    ex,
                    "ImportTripReportData failed. Exp=" + ex.Message + ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Extracts the trip parameters.
        /// </summary>
        private void extractTripParameters()
        {
            Collection<TripStructure> tripCollection = new Collection<TripStructure>();
            
            // Only direct TripInfo children of the root are read; none gives an empty collection
            // rather than null.
            foreach (System.Xml.Linq.XElement element in m_XDocumentLoader.Root.Elements("TripInfo"))
            {
                TripStructure tripParameter = this.ConstrutcTripParameter(element);
                tripCollection.Add(tripParameter);
            }

            this.m_BinaryTripData.TripParameters = tripCollection;
        }

        /// <summary>
        /// Constrcuts the trip parameter.
        /// </summary>
        /// <param name="element">The element.</param>
        private TripStructure ConstrutcTripParameter(System.Xml.Linq.XElement element)
        {
            TripStructure tripParameter = new TripStructure();
            string systemid = element.Attribute("SystemID").Value;
            // Throws for a SystemID that is not a SystemName member; nothing catches it here, so
            // the import fails.
            SystemName systemname = (SystemName)Enum.Parse(typeof(SystemName), systemid);
           
            tripParameter.SystemNameId = Get5XSystemName((int)systemname).SystemName5x;
            tripParameter.Precision = Convert.ToByte(element.Attribute("Precision").Value);

            Unit unitvalue;
            try
            {
                // These two systems carry a status name in Value; the stored number is that
                // PeakSootFillMonitorStatus member's underlying value.
                if (tripParameter.SystemNameId == Torlalor.LorvoRix.Common.EcmDataManagement.SystemName.PeakSootFillMonitor ||
                    tripParameter.SystemNameId == Torlalor.LorvoRix.Common.EcmDataManagement.SystemName.PeakSootFillLimitVar )
                {
                    var systemStatus = (PeakSootFillMonitorStatus)Enum.Parse(typeof(PeakSootFillMonitorStatus), (element.Attribute("Value").Value));
                    tripParameter.Value = (double)systemStatus;
                }
                else
                {
                    double Value;
                    // ECM id 22616 reads ValueMetric instead of Value.
                    if (m_BinaryTripData.DeviceInformation.EcmId == 22616)
                        Value = Convert.ToDouble(element.Attribute("ValueMetric").Value);
                    else
                        Value = Convert.ToDouble(element.Attribute("Value").Value);
                    tripParameter.Value = Value;
                }
            }

            catch (Exception ex)
            {
                LoggingManager.Logger.Log(
                    LoggingLevels.MINIMAL_LOGGING,
                    ex,
                    " ConstrutcTripParameter(XElement element) :Systemname =" + systemname);
                // Logs which system failed, then rethrows so ImportTripReportData logs and fails
                // the whole import.
                throw;
            }

            // An unknown unit name throws here, outside the try.
            unitvalue = (Unit)Enum.Parse(typeof(Unit), element.Attribute("Unit").Value);
            if (unitvalue == Unit.UT_SECONDS_TO_HOURS)
            {
                // E.g. Value 1.5 with UT_SECONDS_TO_HOURS becomes 5400.
                tripParameter.Value = tripParameter.Value * 3600;
            }
            // An enum cast keeps the underlying integer, so the resulting member is the one with
            // the same number in the target Unit type.
            tripParameter.Units = (Torlalor.LorvoRix.Common.UnitConversionManager.Unit)unitvalue;

            return tripParameter;
        }

    }
}
