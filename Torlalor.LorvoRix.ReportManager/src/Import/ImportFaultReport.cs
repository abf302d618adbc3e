using System;
using System.Collections.ObjectModel;

using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.ReportManager.Import
{
    /// <summary>
    /// Imports fault report files.
    /// </summary>
    public class ImportFaultReport : ImportReport
    {
        /// <summary>
        /// Replaced at the start of each import; one instance handles one file at a time.
        /// </summary>
        private BinaryFaultData m_BinaryFaultData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportFaultReport"/> class.
        /// </summary>
        public ImportFaultReport()
        {
        }         
       
        /// <summary>
        /// Imports the fault report data.
        /// </summary>
        /// <param name="file">The file.</param>
        public BinaryFaultData ImportFaultReportData(string file)
        {
            try
            {
                m_BinaryFaultData = new BinaryFaultData();

                m_XDocumentLoader = System.Xml.Linq.XDocument.Load(file);
                m_BinaryFaultData.DeviceInformation = this.extractDeviceInformation();

                ExtractFaultParameters();

                CheckAndUpdateVehicle(m_BinaryFaultData.DeviceInformation);

                // Uses m_Vehicle, m_Version and m_ExtractionDate, which CheckAndUpdateVehicle sets
                // just before.
                ReportManager.Instance.Input.AddFaultData(m_Vehicle.VehicleId, m_BinaryFaultData, m_Version, m_ExtractionDate );

                return m_BinaryFaultData;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(
                    LoggingLevels.MINIMAL_LOGGING,
                    ex,
                    "ImportFaultReportData failed. Exp=" + ex.Message + ex.StackTrace);
                // Rethrows after logging so the caller sees the failure.
                throw;
            }
        } 

        /// <summary>
        /// Extracts the fault parameters.
        /// </summary>
        private void ExtractFaultParameters()
        {
            ConstructFaultParameters();
        }

        /// <summary>
        /// Constructs the active and inactive fault collections.
        /// </summary>
        private void ConstructFaultParameters()
        {
            FaultData faultDataStructre = new FaultData();
            Collection<FaultData> collectionOfActiveFaults = new Collection<FaultData>();
            Collection<FaultData> collectionOfInActiveFaults = new Collection<FaultData>();
            // Root must have an Active child; if it is missing, Element returns null and the loop
            // throws, aborting the import.
            foreach (System.Xml.Linq.XElement faultElement in m_XDocumentLoader.Root.Element("Active").Elements("Fault"))
            {
                // Convert to DTC Data Struct and add to collection.    
                collectionOfActiveFaults.Add(AddFaultInformation(faultElement, faultDataStructre));
            }
            // Root must likewise have an Inactive child, even when it holds no Fault elements.
            foreach (System.Xml.Linq.XElement faultElement in m_XDocumentLoader.Root.Element("Inactive").Elements("Fault"))
            {
                // Convert to DTC Data Struct and add to collection.    
                collectionOfInActiveFaults.Add(AddFaultInformation(faultElement, faultDataStructre));
            }

            m_BinaryFaultData.ActiveFaults = collectionOfActiveFaults;
            m_BinaryFaultData.InActiveFaults = collectionOfInActiveFaults;
        }

        /// <summary>
        /// Adds the fault information.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="faultDataStructre">The fault data structre.</param>
        private FaultData AddFaultInformation(System.Xml.Linq.XElement element, FaultData faultDataStructre)
        {
            // A new object is built for each fault, so entries in the collections never share
            // state; the second argument is not read.
            FaultData m_ActiveFaultInformation = new FaultData();

            m_ActiveFaultInformation.TorlalorFaultCode = int.Parse(element.Attribute("CFC").Value);
            m_ActiveFaultInformation.Count = int.Parse(element.Attribute("Count").Value);
            // FMI is parsed as an unsigned 16-bit value and cast to byte, so values above 255 keep
            // only their low byte, e.g. 300 becomes 44.
            m_ActiveFaultInformation.FaultModeIdentifier = (byte)Convert.ToUInt16(element.Attribute("FMI").Value);
              
            return m_ActiveFaultInformation;
        }

    }
}
