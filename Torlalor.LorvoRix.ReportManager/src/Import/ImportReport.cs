/*
 * Shared base for report importers: it holds the loaded XML document, the device information
 * parsed from its EngineInfo element, the resolved vehicle and the report date. A derived importer
 * loads m_XDocumentLoader, calls extractDeviceInformation, then CheckAndUpdateVehicle, which finds
 * the vehicle by engine serial number or inserts it under a default sub fleet. The other methods
 * query the ECM config database at ReportManager.EcmConfigDatabase to map older system name ids to
 * newer ones, read parameter types and turn selection labels into indexes; each opens its own
 * connection and throws when the database file is missing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Text;
using System.Xml.Linq;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.PowerSpec.SpecManagement.Shared_Code.UpgradeSpec;
using Torlalor.LorvoRix.ReportManager.Properties;
using System.IO;
namespace Torlalor.LorvoRix.ReportManager.Import
{
    /// <summary>
    /// Parent class for other instances of ImportReport (ImportDiagnosticReport, ImportFeatureReport)
    /// </summary>
    public class ImportReport
    {
        /// <summary>
        /// This Document consists of import Feature report Data
        /// </summary>
        protected XDocument m_XDocumentLoader;

        /// <summary>
        /// This holds the Vehicle related details
        /// </summary>
        protected Vehicle m_Vehicle;

        /// <summary>
        /// This holds the Device information details
        /// </summary>
        private DeviceInformationStructure m_DeviceInfoStruct;

        /// <summary>
        /// This holds the extraction date details
        /// </summary>
        protected DateTime m_ExtractionDate;

        /// <summary>
        /// Sets the Value of the QC version
        /// </summary>
        public string QCVersion
        {
            // Write-only; derived importers pass the stored text on when saving their data, and it
            // is an empty string until set.
            set { m_Version = value; }
        }

        /// <summary>
        /// Holds the current QC Version
        /// </summary>
        protected string m_Version = "";

        /// <summary>
        /// Dictionary holding system names having multiple TIS and single TIS
        /// </summary>
        protected Dictionary<string, string> m_AlternateTISNameDictionary =
            new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportReport" /> class
        /// </summary>
        public ImportReport()
        {
        }

        /// <summary>
        /// Check the vehicle already exists else update the vehicle details for the 
        /// Device Information
        /// </summary>
        /// <param name="DeviceInformation">DeviceInformation attribute in XML</param>
        /// <returns>Vehicle met</returns>
        protected Vehicle CheckAndUpdateVehicle(DeviceInformationStructure DeviceInformation)
        {
            // The returned object is read straight away; a null EngineSerialNumber on it sends the
            // device data down the insert path, otherwise the found vehicle is used.
            m_Vehicle = ReportManager.Instance.Query.GetVehicleByEngineSerialNumber(DeviceInformation.EngineSerialNumber);

            if (m_Vehicle.EngineSerialNumber == null)
            {
                UpdateVehicleData(DeviceInformation);
            }
            else
            {
                // A known vehicle is handed back to AddVehicleData as found, keeping its stored
                // details rather than the report's.
                ReportManager.Instance.Input.AddVehicleData(m_Vehicle);
            }

            return m_Vehicle;
        }

        /// <summary>
        /// Update the vehicle information with device info details
        /// </summary>
        /// <param name="DeviceInformation">Device information detials</param>
        /// <returns>Returns if the update is successful</returns>
        public bool UpdateVehicleData(DeviceInformationStructure DeviceInformation)
        {
            // A null connection makes the overload take the default sub fleet id from
            // ReportManager instead of looking it up.
            return UpdateVehicleData(null, DeviceInformation);
        }

        /// <summary>
        /// Updates the vehicle in database
        /// </summary>
        /// <param name="connection">database connection</param>
        /// <param name="DeviceInformation">Device Info details of vehicle</param>
        /// <returns>Return if the update is successful or not</returns>
        public bool UpdateVehicleData(SqlCeConnection connection, DeviceInformationStructure DeviceInformation)
        {
            bool bRet = false;

            // m_Vehicle must already be set, normally by CheckAndUpdateVehicle, because its fields
            // are overwritten in place; the report's unit number becomes the vehicle name.
            m_Vehicle.EngineSerialNumber = DeviceInformation.EngineSerialNumber;
            m_Vehicle.EngineModel = DeviceInformation.EngineModel;
            m_Vehicle.CalibrationVersion = DeviceInformation.CalibrationVersion;
            m_Vehicle.VehicleName = DeviceInformation.UnitID;
            List<Vehicle> VehicleData = null;

            if (connection == null)
            {
                // Without a connection, ReportManager's stored default sub fleet id is used and
                // the insert and read-back go through its own database access.
                m_Vehicle.SubFleetId = ReportManager.DefaultSubFleetId;
                ReportManager.Instance.Input.AddVehicleData(m_Vehicle);
                VehicleData = ReportManager.Instance.Query.GetVehicles(QueryReportData.VehicleColumns.EngineSerialNumber, DeviceInformation.EngineSerialNumber);
            }
            else
            {
                // With a connection, the sub fleet named DefaultSubFleet is looked up through it
                // and its first result is used; an empty result throws here.
                m_Vehicle.SubFleetId = ReportManager.Instance.Query.GetSubFleet(QueryReportData.SubFleetColumns.SubfleetName, "DefaultSubFleet", new DatabaseOperations(connection))[0].SubFleetId;
                ReportManager.Instance.Input.AddVehicleData(m_Vehicle,connection);
                VehicleData = ReportManager.Instance.Query.GetVehicles(QueryReportData.VehicleColumns.EngineSerialNumber, DeviceInformation.EngineSerialNumber, connection);
            }

            // The vehicle is read back by engine serial number to learn the id it was stored
            // under; the first match supplies VehicleId, and false is returned when none is found,
            // leaving VehicleId unchanged.
            if (VehicleData.Count > 0)
            {
                bRet = true;
                m_Vehicle.VehicleId = VehicleData[0].VehicleId;
            }

            return bRet;
        }

        /// <summary>
        /// Extracts information about device from the information stored in XML file
        /// </summary>
        /// <returns>Device information structure</returns>
        protected DeviceInformationStructure extractDeviceInformation()
        {
            // A new structure each call, kept in m_DeviceInfoStruct;
            // GetIndexForSelectionParameters later reads its module id from there, so this method
            // must run before any selection lookup.
            m_DeviceInfoStruct = new DeviceInformationStructure();

            // Each attribute read below must be present or .Value throws NullReferenceException;
            // fields the report does not carry are set to fixed defaults.
            XElement DeviceInformation = m_XDocumentLoader.Root.Element("EngineInfo");

            m_DeviceInfoStruct.AcuEcmInstance = 10;
            m_DeviceInfoStruct.ApplicationId = (Torlalor.LorvoRix.Common.EcmDataManagement.ApplicationId)Convert.ToInt32(DeviceInformation.Attribute("ApplicationID").Value);
            m_DeviceInfoStruct.BootLoaderVersion = Convert.ToInt32(DeviceInformation.Attribute("BootPhase").Value);
            m_DeviceInfoStruct.ByteOrder = 0;
            m_DeviceInfoStruct.CalibrationVersionRaw = Convert.ToInt32(DeviceInformation.Attribute("SoftwarePhase").Value);
            m_DeviceInfoStruct.CustomerLocation = DeviceInformation.Attribute("Location").Value;
            m_DeviceInfoStruct.CustomerName = DeviceInformation.Attribute("CustomerName").Value;
            m_DeviceInfoStruct.DOOption = "0";
            m_DeviceInfoStruct.EcmCode = DeviceInformation.Attribute("ECMCode").Value;
            m_DeviceInfoStruct.EcmId = Convert.ToInt16(DeviceInformation.Attribute("ModuleID").Value);
            m_DeviceInfoStruct.EcmStatus = 0;
            // Dates are parsed with the invariant culture so the report reads the same under any
            // machine locale, while the integer fields use Convert with the current culture.
            m_DeviceInfoStruct.EngineBuildDate = Convert.ToDateTime(DeviceInformation.Attribute("EngineBuildDate").Value, System.Globalization.CultureInfo.InvariantCulture);
            m_DeviceInfoStruct.EngineSerialNumber = DeviceInformation.Attribute("EngineSerialNumber").Value;
            // The engine serial number must be a whole number that fits in an int, or Convert
            // throws FormatException or OverflowException; the module serial number below follows
            // the same rule.
            m_DeviceInfoStruct.EngineSerialNumberRaw = Convert.ToInt32(m_DeviceInfoStruct.EngineSerialNumber);
            m_DeviceInfoStruct.FaultLookupId = "";
            m_DeviceInfoStruct.Identified = 0;
            m_DeviceInfoStruct.ModuleFootprint = 1;
            m_DeviceInfoStruct.ModulePartNumber = Convert.ToString(DeviceInformation.Attribute("ECMPartNumber").Value);
            m_DeviceInfoStruct.ModuleSerialNumber = DeviceInformation.Attribute("ECMSerialNumber").Value;
            m_DeviceInfoStruct.ModuleSerialNumberRaw = Convert.ToInt32(m_DeviceInfoStruct.ModuleSerialNumber);
            string strProdId = DeviceInformation.Attribute("ProductId").Value;
            string ProductId = string.Empty;
            if (!string.IsNullOrEmpty(strProdId))
            {
                // The decimal product id is written as lowercase hex and each pair of hex digits
                // becomes one character, e.g. 16706 gives 4142 and then AB; an empty attribute
                // leaves ProductId empty.
                ProductId = ToHex(int.Parse(strProdId).ToString("x"));
            }
            m_DeviceInfoStruct.ProductId = ProductId;
            m_DeviceInfoStruct.RunLocation = 0;
            m_DeviceInfoStruct.SCOption = "0";
            m_DeviceInfoStruct.SupportsClip = 0;
            m_DeviceInfoStruct.SupportsCpp = 0;
            m_DeviceInfoStruct.SupportsJ1939 = 0;
            m_DeviceInfoStruct.SupportsUds = 0;
            m_DeviceInfoStruct.UnitID = DeviceInformation.Attribute("UnitNumber").Value;
            m_DeviceInfoStruct.VehicleIdentificationNumber = DeviceInformation.Attribute("VehicleNumber").Value;
            // Side effect: the report date is kept in m_ExtractionDate for the derived importer to
            // store with its data.
            m_ExtractionDate = Convert.ToDateTime(DeviceInformation.Attribute("ReportDate").Value, System.Globalization.CultureInfo.InvariantCulture);

            return (m_DeviceInfoStruct);
        }

        /// <summary>
        /// Converts the integer value to Hex string
        /// </summary>
        /// <param name="hexString">Input string</param>
        /// <returns>Converted Hex value</returns>
        public static string ToHex(string hexString)
        {
            var sb = new StringBuilder();
            // Reads the input two characters at a time as hex bytes and appends each as a char;
            // with an odd length the last digit is dropped, so a product id of 10 (hex a) yields
            // an empty string.
            for (int i = 0; i <= hexString.Length - 2; i += 2)
            {
                sb.Append(Convert.ToString(Convert.ToChar(int.Parse(hexString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber))));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the system name that is equivalent to the given input system name id
        /// </summary>
        /// <param name="systemNameId">Input system name id</param>
        /// <returns>System name map details</returns>
        public systemNameMap Get5XSystemName(Int32 systemNameId)
        {
            // The connection is declared outside the try so the finally block can close it on
            // success or failure, including when the database is missing and it is still null.
            SqlCeConnection PowerSpecDBConnection = null;
            systemNameMap systemNameMapOut = new systemNameMap();
            try
            {
                systemNameMapOut.Systemname4x = (PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.SystemName)systemNameId;
                //now do the mapping and filling logic here
                string strConn = string.Empty;
                // The connection string is the config database path plus the text from
                // LicenseManager.RetrieveServerInfo; GetParameterType and
                // GetIndexForSelectionParameters build it the same way.
                if (System.IO.File.Exists(ReportManager.EcmConfigDatabase))
                {
                    strConn = "Data Source=" + ReportManager.EcmConfigDatabase + ";Max Database Size=4091;" + Common.Licensing.LicenseManager.RetrieveServerInfo(Common.Licensing.PowerspecStringType.COMMON_Q);
                }
                else
                {
                    throw new Exception("DatabaseNotFound");
                }

                PowerSpecDBConnection = new SqlCeConnection(strConn);
                PowerSpecDBConnection.Open();
                SqlCeCommand cmd = new SqlCeCommand();
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = PowerSpecDBConnection;
                SqlCeResultSet resultSet;
                StringBuilder cmdText = new StringBuilder(@"SELECT SystemName_ID_5 FROM  [4_3_SystemNameMap] WHERE SystemName_ID_4_3 = @SystemNameId");
                cmd.CommandText = cmdText.ToString();
                // The old id goes in as a query parameter, not as part of the SQL text.
                cmd.Parameters.AddWithValue("@SystemNameId", (int)systemNameMapOut.Systemname4x);
                resultSet = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                // If several rows map the same id the last one read wins; with no rows
                // SystemName5x keeps whatever a new systemNameMap holds.
                while (resultSet.Read())
                {
                    systemNameMapOut.SystemName5x = (Common.EcmDataManagement.SystemName)resultSet.GetInt32(0);
                }
                

                return systemNameMapOut;
            }
            finally
            {
                if (PowerSpecDBConnection != null)
                {
                    PowerSpecDBConnection.Close();
                }
            }
        }

        /// <summary>
        /// Gets the system name that is equivalent to the given input system name id
        /// </summary>
        /// <param name="systemNameId">Input system name id</param>
        /// <param name="moduleId">Module Id</param>
        /// <returns>System name map details with the parameter type</returns>
        public systemNameMap GetParameterType(Int32 systemNameId, Int16 moduleId)
        {
            string strConn = string.Empty;
            string tableName = string.Empty;
            systemNameMap systemNameMapOut = new systemNameMap();
            systemNameMapOut.Systemname4x = (PowerSpec.SpecManagement.Shared_Code.UpgradeSpec.SystemName)systemNameId;
            if (System.IO.File.Exists(ReportManager.EcmConfigDatabase))
            {
                strConn = "Data Source=" + ReportManager.EcmConfigDatabase + ";Max Database Size=4091;" + Common.Licensing.LicenseManager.RetrieveServerInfo(Common.Licensing.PowerspecStringType.COMMON_Q);
            }
            else
            {
                throw new Exception("DatabaseNotFound");
            }

            SqlCeConnection PowerSpecDBConnection = new SqlCeConnection(strConn);
            // The module id picks the per-module parameter table, and its name is joined into the
            // SQL text because a table name cannot be passed as a parameter.
            tableName = GetTableNameFromModuleID(moduleId);
            using (PowerSpecDBConnection)
            {
                PowerSpecDBConnection.Open();
                SqlCeCommand cmd = new SqlCeCommand();
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = PowerSpecDBConnection;
                SqlCeResultSet resultSet;
                // Joins the old-to-new id map to the module table for the parameter Type, and to
                // SystemNameMap, whose System_Name_ID is returned as the new id.
                StringBuilder cmdText = new StringBuilder(@"SELECT SystemNameMap.System_Name_ID, " + tableName + 
                    @".Type FROM [4_3_SystemNameMap] INNER JOIN " + tableName + 
                    @" ON [4_3_SystemNameMap].SystemName_ID_5 = " + tableName + @".System_Name_ID INNER JOIN SystemNameMap ON " + tableName +
                    @".System_Name_ID = SystemNameMap.System_Name_ID WHERE ([4_3_SystemNameMap].SystemName_ID_4_3 = @SystemNameId)");
                cmd.CommandText = cmdText.ToString();
                cmd.Parameters.AddWithValue("@SystemNameId", systemNameId);
                resultSet = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);
                // Both fields start at 0 so an id with no row comes back as 0 and 0, which
                // ExtractFeatureParameters treats as unknown: it retries the id mapping and skips
                // the record.
                systemNameMapOut.SystemName5x = 0;
                systemNameMapOut.ParameterType = 0;
                while (resultSet.Read())
                {
                    systemNameMapOut.SystemName5x = (Common.EcmDataManagement.SystemName)resultSet.GetInt32(0);
                    systemNameMapOut.ParameterType = (ParameterTypes)resultSet.GetInt16(1);
                    // Only the first row is used.
                    break;
                }
            }


            return systemNameMapOut;
        }

        /// <summary>
        /// Gets the table name corresponding to the given module
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <returns>corresponding table name</returns>
        protected string GetTableNameFromModuleID(Int16 moduleId)
        {
            // Several module ids share one table; any id not listed returns an empty string.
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

        /// <summary>
        /// Maps the system names having single TISId with multiple TIS defined. This dictionary is used while parsing QC report or Survey report
        /// </summary>
        protected void AddmappingForMultiTISParameters()
        {
            //This dictionary maps the TIS corresponding Single TIs as key and Multiple TIS as value to Individual TIS and 
            // Single TIs as value. ex: "Driver_Reward2_Enable" is the old TIS name for "Driver_Reward_Enable"
            m_AlternateTISNameDictionary.Add("Driver_Reward2_Enable", "Driver_Reward_Enable");
            // Keys are the versioned report names and values the base names; several keys share
            // one value, e.g. Idle_Shutdown2_Enable and Idle_Shutdown3_Enable both map to
            // Idle_Shutdown_Enable. Add throws on a repeated key, so this must run once on an
            // empty dictionary.
            m_AlternateTISNameDictionary.Add("Idle_Shutdown2_Enable", "Idle_Shutdown_Enable");
            m_AlternateTISNameDictionary.Add("Idle_Shutdown3_Enable", "Idle_Shutdown_Enable");
            m_AlternateTISNameDictionary.Add("Idle_Shutdown2_Period", "Idle_Shutdown_Period");
            m_AlternateTISNameDictionary.Add("Idle_Shutdown2_User_Selectable", "Idle_Shutdown_User_Selectable");
            m_AlternateTISNameDictionary.Add("Idle_Shutdown3_User_Selectable", "Idle_Shutdown_User_Selectable");
            m_AlternateTISNameDictionary.Add("LBSC2_Enable", "LBSC_Enable");
            m_AlternateTISNameDictionary.Add("LBSC2_User_Selectable", "LBSC_User_Selectable");
            m_AlternateTISNameDictionary.Add("Idle_Shutdown2_Warning_Period", "Idle_Shutdown_Warning_Period");
            m_AlternateTISNameDictionary.Add("Idle_Shutdown_Temperature_Enable_ver2", "Idle_Shutdown_Temperature_Enable");
            m_AlternateTISNameDictionary.Add("Rear_Axle_Ratio_High_Ver2", "Rear_Axle_Ratio_High");
            m_AlternateTISNameDictionary.Add("Idle_Shutdown_PTO_Enable_ver2", "Idle_Shutdown_PTO_Enable");
            m_AlternateTISNameDictionary.Add("DR2_Fuel_Economy_Threshold1", "DR_Fuel_Economy_Threshold1");
            m_AlternateTISNameDictionary.Add("DR2_Fuel_Economy_Threshold2", "DR_Fuel_Economy_Threshold2");
            m_AlternateTISNameDictionary.Add("DR2_Fuel_Economy_Threshold3", "DR_Fuel_Economy_Threshold3");
            m_AlternateTISNameDictionary.Add("Idle_Shutdown_Parking_Brake_Switch_Enable_ver2", "Idle_Shutdown_Parking_Brake_Switch_Enable");
            m_AlternateTISNameDictionary.Add("LBSC_Ver3_Enable", "LBSC_Enable");
            m_AlternateTISNameDictionary.Add("LBSC_Ver3_User_Selectable", "LBSC_User_Selectable");
            m_AlternateTISNameDictionary.Add("Top_Gear_Ratio_Ver2", "Top_Gear_Ratio");
            m_AlternateTISNameDictionary.Add("Gear_Down_Gear_Ratio_Ver2", "Gear_Down_Gear_Ratio");
        }

        /// <summary>
        /// Select format parameters
        /// </summary>
        /// <param name="systemmap">System Name map details</param>
        /// <param name="value">value</param>
        /// <returns>returns index</returns>
        protected double GetIndexForSelectionParameters(systemNameMap systemmap, string value)
        {
            string tableName;
            string conneciton = string.Empty;
            string selectionValue = string.Empty;
            // Relies on extractDeviceInformation having run for this report, since the module id
            // comes from the device info it stored.
            short moduleId = (short)m_DeviceInfoStruct.EcmId;
            tableName = GetTableNameFromModuleID(moduleId);
            if (System.IO.File.Exists(ReportManager.EcmConfigDatabase))
            {
                conneciton = "Data Source=" + ReportManager.EcmConfigDatabase + ";Max Database Size=4091;" + Common.Licensing.LicenseManager.RetrieveServerInfo(Common.Licensing.PowerspecStringType.COMMON_Q);
            }
            else
            {
                throw new Exception("DatabaseNotFound");
            }

            SqlCeConnection PowerSpecDBConnection = new SqlCeConnection(conneciton);
            using (PowerSpecDBConnection)
            {
                PowerSpecDBConnection.Open();
                SqlCeCommand cmd = new SqlCeCommand();
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.Connection = PowerSpecDBConnection;
                SqlCeResultSet resultSet;

                // Only rows whose Type is 64, the same value as ImportFeatureReport's
                // TrimParameterType, with a non-empty Selections list are searched; if several
                // rows match, the last one's list is used.
                StringBuilder cmdText = new StringBuilder(@"SELECT Ecm_System_Name, System_Name_ID, Selections FROM " + tableName +
                                                    @" WHERE  (Type = 64) AND (LEN(Selections) > 0) AND System_Name_ID=@SystemNameId");

                cmd.CommandText = cmdText.ToString();
                cmd.Parameters.AddWithValue("@SystemNameId", (int)systemmap.SystemName5x);
                resultSet = cmd.ExecuteResultSet(ResultSetOptions.Scrollable);

                while (resultSet.Read())
                {
                    selectionValue = resultSet.GetString(2);
                }
            }

            // Selections is a |-separated list of index/label entries in which + stands for /.
            // Each entry's + is turned into /, the text after the first / is compared
            // case-sensitively with the value, and the number before the first / is returned: for
            // 3/On+Off and value On/Off the result is 3. No matching entry returns -1.
            string[] selectionArray = selectionValue.Split('|');
            for (int i = 0; i < selectionArray.Length; i++)
            {
                selectionArray[i] = selectionArray[i].Replace('+', '/');
                if (selectionArray[i].Substring(selectionArray[i].IndexOf('/') + 1).Equals(value))
                {
                    return Convert.ToDouble(selectionArray[i].Split('/')[0]);
                }
            }
            return -1;
        }

        /// <summary>
        /// Select format parameters
        /// </summary>
        /// <param name="selection">selection</param>
        /// <returns>feature selection</returns>
        protected int SelectionFormat(string selection)
        {
            // Expects exactly one /, as in 2/Low; any other count throws FormatException. The part
            // before the / is parsed as a base-10 int and returned, so 2/Low gives 2 and x/Low
            // gives 0.
            char[] splitter = { '/' };
            string[] result = selection.Split(splitter);

            if (result.Length > 1 && result[1].Contains("+"))
            {
                result[1] = result[1].Replace("+", "/");
            }

            int featureSelection = 0;

            if (result.Length != 2)
            {
                throw new FormatException();
            }
            else
            {
                // Null, non-numeric and out-of-range text are all swallowed here, leaving the
                // result at 0.
                try
                {
                    featureSelection = Convert.ToInt32(result[0], 10);
                }
                catch (ArgumentNullException) { }
                catch (FormatException) { }
                catch (OverflowException) { }
            }

            return featureSelection;
        }
    }
}
