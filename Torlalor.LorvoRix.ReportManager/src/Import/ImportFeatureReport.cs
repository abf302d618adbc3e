/*
 * Reads an exported ECM feature settings XML report into a BinaryFeatureData holding device
 * information plus feature and trim values. ImportFeatureReportData loads the document and fills
 * device information through the base class. It then walks each FeatureSettings record, renames
 * its SystemID through the alternate TIS dictionary and parses it to the older SystemName enum.
 * The ECM config database supplies the record's SystemName5x id and parameter type, whose bit
 * flags make it a feature (an Enabled flag) or a trim (a number or selection index). Finally the
 * vehicle is matched or created and the data is stored under its id.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.SqlServerCe;
using System.Linq;
using System.Xml.Linq;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.UnitConversionManager;
using Torlalor.LorvoRix.ReportManager.Properties;
using Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec;

namespace Torlalor.LorvoRix.ReportManager.Import
{
    /// <summary>
    /// Instance of ImportReport that handles the details involved in importing ECM Feature Settings reports to the .NET Powerspec Application
    /// </summary>
    public class ImportFeatureReport : ImportReport
    {
        /// <summary>
        /// Parameter type flag of feature parameters
        /// </summary>
        private const int FeatureParameterType = 2;

        /// <summary>
        /// Parameter type flag of trim parameters
        /// </summary>
        private const int TrimParameterType = 64;

        /// <summary>
        /// Binary Feature Data
        /// </summary>
        private BinaryFeatureData m_BinaryFeatureData;

        /// <summary>
        /// Holder of feature parameters
        /// </summary>
        Collection<FeatureStructure> featureParameters = new Collection<FeatureStructure>();

        /// <summary>
        /// Holder of Trim parameters
        /// </summary>
        Collection<TrimStructure> trimParameters = new Collection<TrimStructure>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportFeatureReport" /> class
        /// </summary>
        public ImportFeatureReport()
            : base()
        {
            // The dictionary is emptied before the mappings are added, since Dictionary.Add throws
            // on a key already present.
            m_AlternateTISNameDictionary.Clear();
            AddmappingForMultiTISParameters();
        }

        /// <summary>
        /// Imports report data from the given XML file
        /// </summary>
        /// <param name="fileName">XML file path</param>
        /// <returns>Imported feature data</returns>
        public BinaryFeatureData ImportFeatureReportData(string fileName)
        {
            try
            {
                // A fresh result object per call, so records from an earlier import on this
                // instance are not carried over; the document field is replaced as well.
                m_BinaryFeatureData = new BinaryFeatureData();
                m_XDocumentLoader = XDocument.Load(fileName);

                // Device information has to come first: ExtractFeatureParameters reads its EcmId
                // to pick the config table, and this call also sets the extraction date and the
                // device info that selection lookups read.
                m_BinaryFeatureData.DeviceInformation = extractDeviceInformation();
                ExtractFeatureParameters();

                // CheckAndUpdateVehicle sets m_Vehicle, whose VehicleId the next call needs;
                // m_Version comes from the QCVersion setter and stays empty if it was never set.
                CheckAndUpdateVehicle(m_BinaryFeatureData.DeviceInformation);
                ReportManager.Instance.Input.AddFeaturesParamaters(m_Vehicle.VehicleId, m_BinaryFeatureData, m_Version, m_ExtractionDate);

                return m_BinaryFeatureData;
            }
            catch (Exception Ex)
            {
                // The failure is logged with its message and stack trace, then rethrown with a
                // bare throw so callers still see the original exception and stack.
                LoggingManager.Logger.Log(LoggingLevels.LEVEL_2,Ex, "ImportFeatureReportData failed. Exp=" + Ex.Message + Ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Extracts information about feature parameters from XD document loader
        /// </summary>
        private void ExtractFeatureParameters()
        {
            systemNameMap systemMap = new systemNameMap();
            string system;
            FeatureStructure feature = new FeatureStructure();
            TrimStructure trim = new TrimStructure();
            foreach (XElement element in m_XDocumentLoader.Root.Element("FeatureSettings").Elements("Record"))
            {
                // A record without a SystemID attribute throws NullReferenceException here, which
                // ends the whole import through the caller's catch.
                system = element.Attribute("SystemID").Value;
                if (m_AlternateTISNameDictionary.ContainsKey(system))
                {
                    // A versioned name is swapped for its base name, e.g. Idle_Shutdown3_Enable
                    // becomes Idle_Shutdown_Enable; an empty mapped value falls back to the name
                    // in the report.
                    m_AlternateTISNameDictionary.TryGetValue(system, out system);
                    if (string.IsNullOrEmpty(system))
                    {
                        system = element.Attribute("SystemID").Value;
                    }
                }

                PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.SystemName systemN = 0;

                // A name the enum does not define is ignored and leaves systemN at 0, so the
                // record still goes through the database lookups with id 0.
                try
                {
                    systemN = (PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.SystemName)System.Enum.Parse(typeof(PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.SystemName), system);
                }
                catch
                {
                }

                short modId = m_BinaryFeatureData.DeviceInformation.EcmId;
                
                // GetParameterType returns 0 for both SystemName5x and ParameterType when no row
                // joins; the 5x id then gets a second try through the plain mapping table, while a
                // ParameterType with neither flag set drops the record.
                systemMap = GetParameterType((int)systemN, modId);
                if (systemMap.SystemName5x == 0)
                {
                    systemMap.SystemName5x = Get5XSystemName((int)systemN).SystemName5x;
                }
                // ParameterType is tested as bit flags and the feature check comes first, so a
                // type with both bits set is stored only as a feature.
                if (((int)systemMap.ParameterType & FeatureParameterType) > 0)
                {
                    feature = CreateFeatureParameters(element, systemMap);
                    m_BinaryFeatureData.FeatureCollection.Add(feature);
                }
                else if (((int)systemMap.ParameterType & TrimParameterType) > 0)
                {
                    trim = CreateTrimParametrs(element, systemMap);
                    m_BinaryFeatureData.TrimCollection.Add(trim);
                }
            }
        }

        /// <summary>
        /// Create feature parameters
        /// </summary>
        /// <param name="element">XElement</param>
        /// <param name="systemmap">System Name map details</param>
        /// <returns>feature parameters structure</returns>
        private FeatureStructure CreateFeatureParameters(XElement element, systemNameMap systemmap)
        {
            FeatureStructure feature = new FeatureStructure();

            string value = element.Attribute("Value").Value;
            try
            {
                // Only the exact, case-sensitive text Enabled gives true; Disabled, any other word
                // or a differently cased Enabled gives false.
                feature.OldValue = (value == "Enabled") ? true : false;
                feature.SystemNameId = systemmap.SystemName5x;
            }
            catch (Exception Ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.LEVEL_2,Ex);
            }

            return (feature);
        }

        /// <summary>
        /// Create trim parameters
        /// </summary>
        /// <param name="element">XElement</param>
        /// <param name="systemmap">System Name map details</param>
        /// <returns>trim parameters structure</returns>
        private TrimStructure CreateTrimParametrs(XElement element, systemNameMap systemmap)
        {
            double value;
            TrimStructure trim = new TrimStructure();

            try
            {
                // Unit must name a Unit member and Value must parse as a double in the current
                // culture; any failure in this block, including the metric conversion, sets value
                // to -1.
                Unit unit = (Unit)System.Enum.Parse(typeof(Unit), element.Attribute("Unit").Value);
                value = Convert.ToDouble(element.Attribute("Value").Value);

                if (unit == Unit.UT_MINUTES)
                {
                    // Minutes become seconds, so 5 minutes is stored as 300.
                    value = value * 60.0;
                }
                Torlalor.LorvoRix.Common.UnitConversionManager.Unit id = (Torlalor.LorvoRix.Common.UnitConversionManager.Unit)unit;
                // Only for the module id held by GearingManager.EcmIdWCM2007 is the English value
                // converted to metric; other modules keep the report's figure.
                if (m_BinaryFeatureData.DeviceInformation.EcmId == Torlalor.LorvoRix.PowerSpec.VehicleGearing.GearingManager.Instance.EcmIdWCM2007)
                {
                    value = Torlalor.LorvoRix.Common.UnitConversionManager.UnitConversionManager.Instance.
                                                ConvertFromEnglishToMetric(id, value).Value;
                }


            }
            catch
            {
                value = -1;
            }

            // for selection format
            if (value == -1)
            {
                // Text that is not a number, such as a selection label, is turned into its
                // selection index from the ECM config database; -1 remains when no selection
                // matches.
                value = GetIndexForSelectionParameters(systemmap, element.Attribute("Value").Value);
            }

            trim.OldValue = value;
            trim.SystemNameId = systemmap.SystemName5x;
            return (trim);
        }
    }
}
