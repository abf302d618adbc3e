/*
 * Reads a change-report XML file into a BinaryChangeData and registers it with ReportManager's
 * input against the vehicle found from the report's device information. ImportChangeReportData
 * loads the document into the inherited m_XDocumentLoader, fills DeviceInformation, then walks the
 * Changes/Record elements. Each record's SystemID is resolved, optionally through the inherited
 * alternate-name dictionary, into a system map. The map's parameter-type flags decide whether the
 * record becomes a feature entry (Enabled/other text turned into booleans) or a trim entry
 * (numbers, or selection indexes when the text is not numeric). The m_BinaryChangeData field is
 * shared state between these steps, so each import must start from ImportChangeReportData.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;


namespace Torlalor.LorvoRix.ReportManager.Import
{
    /// <summary>
    /// Imports change report files.
    /// </summary>
    public class ImportChangeReport : ImportReport
    {
        /// <summary>
        /// Result of the current import; rebuilt on each ImportChangeReportData call and read by
        /// the extraction helpers for the ECM id.
        /// </summary>
        private BinaryChangeData m_BinaryChangeData;
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportChangeReport"/> class.
        /// </summary>
        public ImportChangeReport()
        {
            // Empties the inherited alternate-name dictionary before the mapping call;
            // ExtractFeatureParameters later looks up each record's SystemID in it.
            m_AlternateTISNameDictionary.Clear();
            this.AddmappingForMultiTISParameters();
        }

        /// <summary>
        /// Imports the change report data.
        /// </summary>
        /// <returns></returns>
        public BinaryChangeData ImportChangeReportData(string fileName)
        {
            try
            {

                // A fresh object per call keeps records from an earlier import on this instance
                // from being added again.
                m_BinaryChangeData = new BinaryChangeData(); 
                m_XDocumentLoader = System.Xml.Linq.XDocument.Load(fileName);
                // Must come before ExtractFeatureParameters, which reads DeviceInformation.EcmId
                // for every record.
                m_BinaryChangeData.DeviceInformation = this.extractDeviceInformation();                    
                ExtractFeatureParameters();
                // Runs before AddChangeData, which reads m_Vehicle.VehicleId.
                CheckAndUpdateVehicle(m_BinaryChangeData.DeviceInformation);
                ReportManager.Instance.Input.AddChangeData(m_Vehicle.VehicleId, m_BinaryChangeData,  m_Version, m_ExtractionDate);
                return m_BinaryChangeData;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(
                    LoggingLevels.MINIMAL_LOGGING,
                    ex,
                    "ImportChangeReportData failed. Exp=" + ex.Message + ex.StackTrace);
                // A bare throw rethrows the original exception with its stack, so the caller still
                // sees the failure after it is logged.
                throw;
            }
        }

        private Collection<ChangeFeatureStructure> featureParameters = new Collection<ChangeFeatureStructure>();
        private Collection<ChangeTrimStructure> trimParameters = new Collection<ChangeTrimStructure>();
        /// <summary>
        /// Extracts from feature parameters.
        /// </summary>
        private void ExtractFeatureParameters()
        {
            systemNameMap systemMap = new systemNameMap();
            string systemid;  
            ChangeFeatureStructure changedFeatureparameter =  new ChangeFeatureStructure();
            ChangeTrimStructure trimparameters = new ChangeTrimStructure();
           

            // If the root has no Changes element, Element returns null and the loop throws; the
            // exception is logged and rethrown by ImportChangeReportData.
            foreach (System.Xml.Linq.XElement element in m_XDocumentLoader.Root.Element("Changes").Elements("Record"))
            {
                systemid = element.Attribute("SystemID").Value;
                // When a mapping exists its value replaces the SystemID; a null or empty mapped
                // value falls back to the attribute text.
                if (m_AlternateTISNameDictionary.ContainsKey(systemid))
                {
                    m_AlternateTISNameDictionary.TryGetValue(systemid, out systemid);
                    if (string.IsNullOrEmpty(systemid))
                    {
                        systemid = element.Attribute("SystemID").Value;
                    }
                }
                // Enum.Parse is case-sensitive and throws for a name that is not a SystemName
                // member, which aborts the whole import.
                SystemName systemname = (SystemName)Enum.Parse(typeof(SystemName), systemid );                
                short moduleId = m_BinaryChangeData.DeviceInformation.EcmId;
               
                
                    systemMap = GetParameterType((int)systemname, moduleId);

                    // Feature is tested first, so a type carrying both flags becomes a feature
                    // entry only; a record with neither flag is skipped.
                    if ((systemMap.ParameterType & Torlalor.LorvoRix.Common.EcmDataManagement.ParameterTypes.Feature) > 0)
                    {
                        changedFeatureparameter = CreateFeatureParameters(element, systemMap);
                        m_BinaryChangeData.FeatureCollection.Add(changedFeatureparameter);
                    }
                    else if ((systemMap.ParameterType & Torlalor.LorvoRix.Common.EcmDataManagement.ParameterTypes.Trim) > 0)
                    {
                        trimparameters = CreateTrimParametrs(element, systemMap);
                        m_BinaryChangeData.TrimCollection.Add(trimparameters); 
                    }
                                     

            }
        }

        /// <summary>
        /// Creates the feature parameters.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="systemmap">The systemmap.</param>
        private ChangeFeatureStructure CreateFeatureParameters(System.Xml.Linq.XElement element, systemNameMap systemmap)
        {
            ChangeFeatureStructure changedFeatureparameter = new ChangeFeatureStructure();
            try
            {

                string value = element.Attribute("Value").Value;
                // Only the exact, case-sensitive text "Enabled" yields true; "Disabled", "enabled"
                // or an empty string all yield false.
                changedFeatureparameter.OldFeature = value == "Enabled" ? true : false;

                value = element.Attribute("NewValue").Value;
                changedFeatureparameter.NewFeature = value == "Enabled" ? true : false;

                value = element.Attribute("TargetValue").Value;
                changedFeatureparameter.TargetFeature = value == "Enabled" ? true : false;

                changedFeatureparameter.SystemId = systemmap.SystemName5x;
                changedFeatureparameter.ErrorMessage = element.Attribute("ErrorNote").Value;
                changedFeatureparameter.DepndancyId = 0;
                // If this lookup throws, the 0 set just above remains; the partly filled structure
                // is still returned and added by the caller.
                changedFeatureparameter.DepndancyId = SpecManager.Instance.EngineSpecManager.GetDependancyIdForTemplateParameter((int)systemmap.SystemName5x);


                if (string.IsNullOrEmpty(changedFeatureparameter.ErrorMessage))
                {
                    changedFeatureparameter.ErrorMessage = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(
                    LoggingLevels.MINIMAL_LOGGING,
                    ex,
                    "CreateFeatureParameters: Systemname: " + systemmap.SystemName5x);
            }


            return changedFeatureparameter;
        }
        /// <summary>
        /// Creates the trim parametrs.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="systemmap">The systemmap.</param>
        private ChangeTrimStructure CreateTrimParametrs(System.Xml.Linq.XElement element, systemNameMap systemmap)
        {
            Double value;           
            // Parsed outside the try, so an unknown unit name propagates and aborts the import
            // instead of reaching the selection fallback.
            Unit unitvalue = (Unit)Enum.Parse(typeof(Unit), element.Attribute("Unit").Value);
            ChangeTrimStructure changedTrimParameter = new ChangeTrimStructure();

            try
            {
                if( m_BinaryChangeData.DeviceInformation.EcmId == 22616)
                {
                    value = Convert.ToDouble(element.Attribute("ValueMetric").Value);
                    // Minutes are stored as seconds, e.g. 5 becomes 300.
                    if (unitvalue == Unit.UT_MINUTES)
                    {
                        value = value * 60;
                    }
                    changedTrimParameter.OldTrim = value;
                    value = Convert.ToDouble(element.Attribute("NewValueMetric").Value);
                    if (unitvalue == Unit.UT_MINUTES)
                    {
                        value = value * 60;
                    }
                    changedTrimParameter.NewTrim = value;
                    value = Convert.ToDouble(element.Attribute("TargetValueMetric").Value);
                    // Same minutes-to-seconds rule as the two values above, e.g. TargetValueMetric
                    // "2" with UT_MINUTES gives 120.
                    changedTrimParameter.TargetTrim = unitvalue == Unit.UT_MINUTES ? value * 60 : value;
                }
                else
                {
                    value = Convert.ToDouble(element.Attribute("Value").Value);
                    if (unitvalue == Unit.UT_MINUTES)
                    {
                        value = value * 60;
                    }
                    changedTrimParameter.OldTrim = value;
                    value = Convert.ToDouble(element.Attribute("NewValue").Value);
                    if (unitvalue == Unit.UT_MINUTES)
                    {
                        value = value * 60;
                    }
                    changedTrimParameter.NewTrim = value;
                    value = Convert.ToDouble(element.Attribute("TargetValue").Value);
                    changedTrimParameter.TargetTrim = unitvalue == Unit.UT_MINUTES ? value * 60 : value;
                }
            }
            catch
            {
                // Any failure (non-numeric text, missing attribute) routes the record to the
                // selection fallback below; fields set before the failure keep their values unless
                // overwritten there.
                value = -1;
            }
            if (value == -1)
            {
                try
                {
                    value = GetIndexForSelectionParameters(systemmap, element.Attribute("Value").Value);
                    changedTrimParameter.OldTrim = value;
                    value = GetIndexForSelectionParameters(systemmap, element.Attribute("NewValue").Value);
                    changedTrimParameter.NewTrim = value;
                    value = GetIndexForSelectionParameters(systemmap, element.Attribute("TargetValue").Value);
                    changedTrimParameter.TargetTrim = value;
                }
                catch
                { }
            }

            // Outside any try: a record without ErrorNote makes XAttribute null and throws to
            // ImportChangeReportData.
            changedTrimParameter.ErrorMessage = element.Attribute("ErrorNote").Value;
            if (string.IsNullOrEmpty(changedTrimParameter.ErrorMessage))
            {
                changedTrimParameter.ErrorMessage = string.Empty;
            }
            changedTrimParameter.DepndancyId = 0;
            // Overwrites the 0 above; the structure is only returned if this call succeeds.
            changedTrimParameter.DepndancyId = SpecManager.Instance.EngineSpecManager.GetDependancyIdForTemplateParameter((int)systemmap.SystemName5x);
            changedTrimParameter.SystemId = systemmap.SystemName5x;
            return changedTrimParameter;
        }

        /// <summary>
        /// Gets the name of the table from module ID.
        /// </summary>
        /// <param name="moduleId">The module ID.</param>
        /// <returns></returns>
        private string GetTableNameFromModuleID(short moduleId)
        {
            // Returned unchanged (empty) for any module id not listed in the switch.
            string tableName = string.Empty;
            switch (moduleId)
            {
                case 17716:
                case 17718:
                case 17742:
                    tableName = "EncoreParameterConfig";
                    break;
                case 21586:
                    tableName = "ApexDeltaParameterConfig";
                    break;
                case 17480:
                case 17730:
                case 21587:
                    tableName = "DE02ParameterConfig";
                    break;
                case 22616:
                    tableName = "Core2ParameterConfig";
                    break;
                case 14644:
                    tableName = "CelectPlusParameterConfig";
                    break;
            }
            return tableName;
        }
    }
}
