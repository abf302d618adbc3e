/*
 * Reads the road relay tables of a SQL Server Compact database and turns their rows into the
 * objects the report manager uses. It covers the company, fleet, subfleet and vehicle hierarchy,
 * the fault, trip, snapshot trip, sudden decel, feature/parameter and change report tables, and
 * the trip group and trip template tables. Many queries go through the DatabaseOperations instance
 * given to the constructor. Others build SqlCeCommand objects on
 * ReportManager.Instance.DatabaseConnection or on a connection the caller passes in. Report
 * queries follow one path: a public method builds a SELECT string, rebuilding vehicle id or name
 * lists with FormatSqlList and date bounds with ReportManager.Instance.GetInvarientCultureDate,
 * then hands it to a Get…ReportList reader. That reader may decode each row's binary payload with
 * the shared formatter and replace its device unit id with the vehicle name through
 * UpdateDeviceInfo.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Data.SqlServerCe;
    using System.Globalization;
    using System.Text;
    using Torlalor.LorvoRix.Common.EcmDataManagement;
    using Torlalor.LorvoRix.Common.Logging;
    using Torlalor.LorvoRix.Common.Serialization;
    using MultilingualFramework.ViewModels;

    /// <summary>
    /// Besides the injected DatabaseOperations, an instance keeps only a formatter and a byte
    /// buffer, and the report readers reuse both on every row. Hierarchy lookups mostly log and
    /// return null, zero, an empty string or a default value when they fail. The Get…ReportList
    /// readers, and the report methods built on them, log and then rethrow.
    /// </summary>
    public class QueryRoadRelayReportData
    {
        /// <summary>
        /// Database operations object.
        /// </summary>
        private DatabaseOperations m_DatabaseOperations;

        /// <summary>
        /// Byte array read from the Database.
        /// </summary>
        private byte[] m_ByteData;

        /// <summary>
        /// Formmatter for the Binary Serializer.
        /// </summary>
        private BinaryFormatter m_Formatter = new BinaryFormatter();

        #region Fleet Management

        /// <summary>
        /// Creates a list object representing structure of fleet management 
        /// </summary>
        public List<FleetManagementSuperStructure> GetFleetManagementStructure()
        {
       
            // Builds one flat list of leaf entries for the company, fleet, subfleet and vehicle
            // tree. It first adds one entry per vehicle, then one placeholder per subfleet that
            // has no vehicles. Any exception discards the partial list, and the method returns
            // null.
            try
            {
                //first query gets all the vehicles per company/fleet/subfleet.
                String sqlString = "SELECT RoadRelay_Company_Table.Company_ID, RoadRelay_Company_Table.Company_Name, RoadRelay_Fleet_Table.Fleet_ID, RoadRelay_Fleet_Table.Fleet_Name, RoadRelay_Subfleet_Table.Subfleet_ID, RoadRelay_Subfleet_Table.Subfleet_Name, RoadRelay_Vehicle_Table.Vehicle_ID, RoadRelay_Vehicle_Table.Vehicle_Name, RoadRelay_Vehicle_Table.Engine_Serial_Number, RoadRelay_Vehicle_Table.Engine_Model, RoadRelay_Vehicle_Table.Calibration_Version,RoadRelay_Subfleet_Table.Password,RoadRelay_Fleet_Table.Password FROM RoadRelay_Company_Table INNER JOIN RoadRelay_Fleet_Table ON RoadRelay_Company_Table.Company_ID = RoadRelay_Fleet_Table.Company_ID INNER JOIN RoadRelay_Subfleet_Table ON RoadRelay_Fleet_Table.Fleet_ID = RoadRelay_Subfleet_Table.Fleet_ID INNER JOIN RoadRelay_Vehicle_Table ON RoadRelay_Subfleet_Table.Subfleet_ID = RoadRelay_Vehicle_Table.Subfleet_ID";
                // The inner joins drop any company, fleet or subfleet that has no child row, so
                // this first pass yields only subfleets holding at least one vehicle, with one row
                // per vehicle.
                SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);

                // Set up the TreeView SuperClass
                List<FleetManagementSuperStructure> fleetManagementStructure = new List<FleetManagementSuperStructure>();

                // Reused for both passes; each Add stores the entry just built before the variable
                // is assigned again.
                FleetManagementSuperStructure topLevelNode;

                // Rows are added in the order the database returns them; no ordering is requested
                // in the SQL.
                while (resultSet.Read())
                {
                    // Ordinals follow the SELECT list: 0 and 1 are company id and name, 2 and 3
                    // fleet, 4 and 5 subfleet, 6 vehicle id, 7 vehicle name, 8 engine serial
                    // number, 9 engine model, 10 calibration version. Ordinal 11 is the subfleet
                    // password and 12 the fleet password, so the constructor receives the subfleet
                    // password before the fleet one.
                    topLevelNode = new FleetManagementSuperStructure(resultSet.GetInt32(0), resultSet.GetString(1), resultSet.GetInt32(2), resultSet.GetString(3), resultSet.GetInt32(4), resultSet.GetString(5), resultSet.GetInt32(6), resultSet.GetString(7), resultSet.GetString(8), resultSet.GetString(9), resultSet.GetString(10), resultSet.GetString(11), resultSet.GetString(12));
                    fleetManagementStructure.Add(topLevelNode);
                }

                //Second query gets the subfleets that does not have any vehicles
                sqlString = "SELECT RoadRelay_Company_Table.Company_ID, RoadRelay_Company_Table.Company_Name, RoadRelay_Fleet_Table.Fleet_ID, RoadRelay_Fleet_Table.Fleet_Name, RoadRelay_Subfleet_Table.Subfleet_ID, RoadRelay_Subfleet_Table.Subfleet_Name FROM RoadRelay_Company_Table INNER JOIN RoadRelay_Fleet_Table ON RoadRelay_Company_Table.Company_ID = RoadRelay_Fleet_Table.Company_ID INNER JOIN RoadRelay_Subfleet_Table ON RoadRelay_Fleet_Table.Fleet_ID = RoadRelay_Subfleet_Table.Fleet_ID";
                // The second pass lists every subfleet that joins to a fleet and a company,
                // including those already covered by the first pass. The per-row vehicle query
                // below decides which of them are empty. The resultSet variable from the first
                // pass is replaced here.
                resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);
                // Walks every subfleet row and issues one extra query for each, so the query count
                // grows with the number of subfleets.
                while (resultSet.Read())
                {
                    // Subfleet_ID is read as an int from the current row and appended as a bare
                    // number, so no quoting or escaping is needed for this value.
                    string query = "SELECT RoadRelay_Vehicle_Table.Vehicle_ID, RoadRelay_Vehicle_Table.Vehicle_Name, RoadRelay_Vehicle_Table.Engine_Serial_Number, RoadRelay_Vehicle_Table.Engine_Model, RoadRelay_Vehicle_Table.Calibration_Version FROM RoadRelay_Vehicle_Table WHERE Subfleet_ID = " + resultSet.GetInt32(4);
                    // A separate result set is used so that reading it does not move the outer
                    // subfleet cursor.
                    SqlCeResultSet result = this.m_DatabaseOperations.ExecuteQuery(query);

                    // HasRows is false only when the subfleet has no vehicle rows. Subfleets that
                    // do have vehicles were already added by the first pass and are skipped here,
                    // which keeps them from being listed twice.
                    if (!result.HasRows)
                    {
                        // Placeholder entry: the company, fleet and subfleet fields come from the
                        // outer row, the vehicle id is 0, and the vehicle name is the localized
                        // Fleet_Empty text. Serial number, model, calibration version and both
                        // passwords are empty strings.
                        topLevelNode = new FleetManagementSuperStructure(resultSet.GetInt32(0), resultSet.GetString(1), resultSet.GetInt32(2), resultSet.GetString(3), resultSet.GetInt32(4), resultSet.GetString(5), 0, CommonViewModel.GetLocalizedContent("Fleet_Empty"), string.Empty, string.Empty, string.Empty, string.Empty,string.Empty);
                        fleetManagementStructure.Add(topLevelNode);
                    }
                }

                // Vehicle entries come first, in read order, followed by the placeholders for
                // empty subfleets.
                return fleetManagementStructure;
            }
            catch (Exception e)
            {
                // The log line carries the exception message and the method in which it was
                // raised. The caller then sees null rather than an exception.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetFleetManagementStructure caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }

            return null;
        }

        #endregion // Fleet Management

        #region Vehicle

        /// <summary>
        /// This function queries the data base for all the vehicles and returns list of vehicleIds 
        /// belonging to a particular company.
        /// </summary>
        /// <param name="searchColumn">Column to search</param>
        /// <param name="searchText">Company Id or name to search for</param>
        /// <returns>List of vehicles</returns>
        public List<Vehicle> GetVehiclesForCompany(QueryReportData.CompanyColumns searchColumn, string searchText)
        {
            // Null or empty search text is rejected before any SQL is built. The caller gets null,
            // the same value returned after a database failure, so the two cases look alike from
            // outside.
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehiclesForCompany : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }

            // From here on, any exception, including conversion errors while reading rows, is
            // logged and turned into null.
            try
            {
                string sqlString = string.Empty;

                ////query for search by company id
                if (searchColumn == QueryReportData.CompanyColumns.CompanyId)
                {
                    // Single quotes in the search text are doubled so the value stays inside its
                    // quoted literal; for example it's becomes 'it''s'. The company id is compared
                    // as quoted text rather than as a number.
                    sqlString = "SELECT RoadRelay_Vehicle_Table.Vehicle_ID, RoadRelay_Vehicle_Table.Subfleet_ID, RoadRelay_Vehicle_Table.Vehicle_Name, RoadRelay_Vehicle_Table.Engine_Serial_Number,"
                                       + " RoadRelay_Vehicle_Table.Engine_Model, RoadRelay_Vehicle_Table.Calibration_Version FROM RoadRelay_Company_Table INNER JOIN RoadRelay_Fleet_Table ON RoadRelay_Company_Table.Company_ID = RoadRelay_Fleet_Table.Company_ID INNER JOIN RoadRelay_Subfleet_Table ON RoadRelay_Fleet_Table.Fleet_ID = RoadRelay_Subfleet_Table.Fleet_ID INNER JOIN RoadRelay_Vehicle_Table ON RoadRelay_Subfleet_Table.Subfleet_ID = RoadRelay_Vehicle_Table.Subfleet_ID WHERE (RoadRelay_Company_Table.Company_ID ='" + searchText.Replace("'", "''") + "')";
                }
                //query for search by company name
                else if (searchColumn == QueryReportData.CompanyColumns.CompanyName)
                {
                    // Uses the same join chain as the id branch but filters on the company name.
                    // If searchColumn matches neither branch, the query text stays empty.
                    sqlString = "SELECT RoadRelay_Vehicle_Table.Vehicle_ID, RoadRelay_Vehicle_Table.Subfleet_ID, RoadRelay_Vehicle_Table.Vehicle_Name, RoadRelay_Vehicle_Table.Engine_Serial_Number,"
                                       + "RoadRelay_Vehicle_Table.Engine_Model, RoadRelay_Vehicle_Table.Calibration_Version FROM RoadRelay_Company_Table INNER JOIN RoadRelay_Fleet_Table ON RoadRelay_Company_Table.Company_ID = RoadRelay_Fleet_Table.Company_ID INNER JOIN RoadRelay_Subfleet_Table ON RoadRelay_Fleet_Table.Fleet_ID = RoadRelay_Subfleet_Table.Fleet_ID INNER JOIN RoadRelay_Vehicle_Table ON RoadRelay_Subfleet_Table.Subfleet_ID = RoadRelay_Vehicle_Table.Subfleet_ID WHERE (RoadRelay_Company_Table.Company_Name ='" + searchText.Replace("'", "''") + "')";
                }

                //execute the query
                SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);


                //store the result returned from query into a list variable
                List<Vehicle> vehicleList = new List<Vehicle>();
                // Columns are read by name, so their order in the SELECT list does not matter.
                // Vehicle_ID is selected, but this loop fills only the subfleet id and the text
                // fields.
                while (resultSet.Read())
                {
                    Vehicle vehicle = new Vehicle();
                    vehicle.VehicleName = resultSet["Vehicle_Name"].ToString();
                    // Convert.ToInt16 throws OverflowException for a subfleet id outside -32768 to
                    // 32767. The catch below then turns the whole call into null.
                    vehicle.SubFleetId = Convert.ToInt16(resultSet["Subfleet_ID"]);
                    vehicle.VehicleName = resultSet["Vehicle_Name"].ToString();
                    vehicle.EngineModel = resultSet["Engine_Model"].ToString();
                    vehicle.EngineSerialNumber = resultSet["Engine_Serial_Number"].ToString();
                    vehicle.CalibrationVersion = resultSet["Calibration_Version"].ToString();
                    vehicleList.Add(vehicle);
                }
                // An empty list means the query ran but no vehicle matched, which is distinct from
                // the null returned on failure.
                return vehicleList;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehiclesForCompany caught an exception:" + e.Message + e.TargetSite);
                 
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// This function queries the data base for all the vehicles and returns list of vehicleIds 
        /// belonging to a particular fleet.
        /// </summary>
        /// <param name="searchColumn">Column to search</param>
        /// <param name="searchText">Fleet Id or name to search for</param>
        /// <returns>List of vehicles</returns>
        public List<Vehicle> GetVehiclesForFleet(QueryReportData.FleetColumns searchColumn, string searchText)
        {
            // Same validation as the company search: null or empty text gives null before any
            // query runs.
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehiclesForFleet: input(s) are not valid. ");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }

            try
            {
                string sqlString = string.Empty;
                // Choosing by column only builds the SQL text; execution and row reading happen
                // after both branches.
                if (searchColumn == QueryReportData.FleetColumns.FleetId)
                {
                    // Joins vehicle to subfleet and subfleet to fleet, so a fleet id reaches its
                    // vehicles through their subfleets. The id is compared as quoted text with its
                    // single quotes doubled.
                    sqlString = "SELECT RoadRelay_Vehicle_Table.Vehicle_ID, RoadRelay_Vehicle_Table.Subfleet_ID, RoadRelay_Vehicle_Table.Vehicle_Name, RoadRelay_Vehicle_Table.Engine_Serial_Number, RoadRelay_Vehicle_Table.Engine_Model, RoadRelay_Vehicle_Table.Calibration_Version "
                                       + " FROM RoadRelay_Vehicle_Table INNER JOIN RoadRelay_Subfleet_Table ON RoadRelay_Vehicle_Table.Subfleet_ID = RoadRelay_Subfleet_Table.Subfleet_ID INNER JOIN RoadRelay_Fleet_Table ON RoadRelay_Subfleet_Table.Fleet_ID = RoadRelay_Fleet_Table.Fleet_ID WHERE (RoadRelay_Fleet_Table.Fleet_ID='" + searchText.Replace("'", "''") + "')";
                }
                else if (searchColumn == QueryReportData.FleetColumns.FleetName)
                {
                    // Same join, filtered on the fleet name. A column value matching neither
                    // branch leaves the query text empty.
                    sqlString = "SELECT RoadRelay_Vehicle_Table.Vehicle_ID, RoadRelay_Vehicle_Table.Subfleet_ID, RoadRelay_Vehicle_Table.Vehicle_Name, RoadRelay_Vehicle_Table.Engine_Serial_Number, RoadRelay_Vehicle_Table.Engine_Model, RoadRelay_Vehicle_Table.Calibration_Version "
                                        + " FROM RoadRelay_Vehicle_Table INNER JOIN RoadRelay_Subfleet_Table ON RoadRelay_Vehicle_Table.Subfleet_ID = RoadRelay_Subfleet_Table.Subfleet_ID INNER JOIN RoadRelay_Fleet_Table ON RoadRelay_Subfleet_Table.Fleet_ID = RoadRelay_Fleet_Table.Fleet_ID WHERE     (RoadRelay_Fleet_Table.Fleet_Name='" + searchText.Replace("'", "''") + "')";
                }

                //execute the query
                SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);

                // Set vehicle properties of the  list
                return this.SetVehicleInformation(resultSet);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehiclesForFleet caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// This function queries the data base for all the vehicles and returns list of vehicleIds 
        /// belonging to particular subfleet.
        /// </summary>
        /// <param name="searchColumn">Column to search</param>
        /// <param name="searchText">Subfleet Id or name to search for</param>
        /// <returns>List of vehicles</returns>
        public List<Vehicle> GetVehiclesForSubFleet(QueryReportData.SubFleetColumns searchColumn, string searchText)
        {
            // Null or empty search text gives null without touching the database.
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehiclesForSubFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;

            }
            try
            {
                string sqlString = string.Empty;
                // Subfleet searches need only one join, because vehicles carry their Subfleet_ID
                // directly.
                if (searchColumn == QueryReportData.SubFleetColumns.SubfleetId)
                {
                    // The subfleet id is compared as quoted text, for example '12', with any
                    // single quotes in the input doubled.
                    sqlString = "SELECT RoadRelay_Vehicle_Table.Vehicle_ID, RoadRelay_Vehicle_Table.Subfleet_ID, RoadRelay_Vehicle_Table.Vehicle_Name, RoadRelay_Vehicle_Table.Engine_Serial_Number, RoadRelay_Vehicle_Table.Engine_Model, RoadRelay_Vehicle_Table.Calibration_Version "
                                      + " FROM   RoadRelay_Subfleet_Table INNER JOIN RoadRelay_Vehicle_Table ON RoadRelay_Subfleet_Table.Subfleet_ID = RoadRelay_Vehicle_Table.Subfleet_ID WHERE  (RoadRelay_Subfleet_Table.Subfleet_ID='" + searchText.Replace("'", "''") + "')";
                }
                else if (searchColumn == QueryReportData.SubFleetColumns.SubfleetName)
                {
                    // Same join, filtered on the subfleet name instead of the id.
                    sqlString = "SELECT RoadRelay_Vehicle_Table.Vehicle_ID, RoadRelay_Vehicle_Table.Subfleet_ID, RoadRelay_Vehicle_Table.Vehicle_Name, RoadRelay_Vehicle_Table.Engine_Serial_Number, RoadRelay_Vehicle_Table.Engine_Model, RoadRelay_Vehicle_Table.Calibration_Version "
                                      + " FROM  RoadRelay_Subfleet_Table INNER JOIN RoadRelay_Vehicle_Table ON RoadRelay_Subfleet_Table.Subfleet_ID = RoadRelay_Vehicle_Table.Subfleet_ID WHERE  (RoadRelay_Subfleet_Table.Subfleet_Name ='" + searchText.Replace("'", "''") + "')";
                }

                //execute the query
                SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);

                // Set vehicle properties of the  list
                return this.SetVehicleInformation(resultSet);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehiclesForSubFleet caught an exception,exp = " + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// This funtion searchs for the Engine Serial number in vehicle level and gets the corresponding data.
        /// </summary>
        /// <param name="esn"></param>
        /// <returns></returns>
        public Vehicle GetVehicleByEngineSerialNumber(string esn)
        {
            // Uses the shared report database connection. The two-argument overload does the
            // validation, the demo-mode check and the query.
            return this.GetVehicleByEngineSerialNumber(esn, ReportManager.Instance.DatabaseConnection);
        }

        /// <summary>
        /// Lets a caller supply its own connection. The connection is used as given and is not
        /// opened by this method.
        /// </summary>
        public Vehicle GetVehicleByEngineSerialNumber(string esn, SqlCeConnection connection)
        {

            // A missing serial number or a null connection yields default(Vehicle) without a
            // query.
            if (esn == null || esn.Length == 0 || connection == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehicleByEngineSerialNumber input is not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return default(Vehicle);
            }


            // In demo mode the stored demo vehicle is returned for any serial number that passed
            // the checks above, and no query is made.
            if (ReportManager.Instance.DemoMode)
            {
                return ReportManager.Instance.DemoVehicle;
            }

            try
            {
                // Runs directly on the given connection rather than through m_DatabaseOperations.
                // The serial number has its single quotes doubled before being placed in the
                // literal.
                SqlCeCommand command = new SqlCeCommand("SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Engine_Serial_Number='" + esn.Replace("'", "''") + "')", connection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);

                // Set the vehicle from result set
                Vehicle vehicle;
                vehicle = default(Vehicle);
                if (null != resultSet)
                {
                    // When several rows share the serial number, each iteration replaces the
                    // vehicle, so the last row read wins. With no rows, the default value set
                    // above is returned.
                    while (resultSet.Read())
                    {
                        vehicle = new Vehicle();
                        // Ordinals follow the SELECT list: 0 Vehicle_ID, 1 Subfleet_ID, 2
                        // Vehicle_Name, 3 Engine_Serial_Number, 4 Engine_Model, 5
                        // Calibration_Version.
                        vehicle.VehicleId = resultSet.GetInt32(0);
                        vehicle.VehicleName = resultSet.GetString(2);
                        vehicle.SubFleetId = resultSet.GetInt32(1);
                        vehicle.EngineModel = resultSet.GetString(4);
                        vehicle.EngineSerialNumber = resultSet.GetString(3);
                        vehicle.CalibrationVersion = resultSet.GetString(5);
                    }
                }
                return vehicle;
            }
            catch (Exception e)
            {
                // A failure is logged and the method falls through to default(Vehicle), the same
                // value returned when nothing matched.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehicleByEngineSerialNumber caught an exception. Exp = " + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return default(Vehicle);
        }


        public Vehicle GetRRVehicleByEngineSerialNumber(string esn)
        {
            // Behaves like GetVehicleByEngineSerialNumber on the shared connection, except that in
            // demo mode the two-argument overload returns DemoVehicleRR.
            return this.GetRRVehicleByEngineSerialNumber(esn, ReportManager.Instance.DatabaseConnection);
        }

        public Vehicle GetRRVehicleByEngineSerialNumber(string esn, SqlCeConnection connection)
        {

            // Null or empty serial numbers and null connections give default(Vehicle) without a
            // query.
            if (esn == null || esn.Length == 0 || connection == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehicleByEngineSerialNumber input is not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return default(Vehicle);
            }


            // Demo mode returns the RR demo vehicle, which is the only behavioural difference from
            // the non-RR lookup.
            if (ReportManager.Instance.DemoMode)
            {
                return ReportManager.Instance.DemoVehicleRR;
            }

            try
            {
                // Same query and escaping as the non-RR lookup, executed on the supplied
                // connection.
                SqlCeCommand command = new SqlCeCommand("SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Engine_Serial_Number='" + esn.Replace("'", "''") + "')", connection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);

                // Set the vehicle from result set
                Vehicle vehicle;
                vehicle = default(Vehicle);
                if (null != resultSet)
                {
                    // Last matching row wins; with no match, default(Vehicle) from above is
                    // returned.
                    while (resultSet.Read())
                    {
                        vehicle = new Vehicle();
                        vehicle.VehicleId = resultSet.GetInt32(0);
                        vehicle.VehicleName = resultSet.GetString(2);
                        vehicle.SubFleetId = resultSet.GetInt32(1);
                        vehicle.EngineModel = resultSet.GetString(4);
                        vehicle.EngineSerialNumber = resultSet.GetString(3);
                        vehicle.CalibrationVersion = resultSet.GetString(5);
                    }
                }
                return vehicle;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetRRVehicleByEngineSerialNumber caught an exception. Exp = " + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return default(Vehicle);
        }
        /// <summary>
        /// This function queries the database and returns the details of a 
        /// vehicle Id given its vehicle Id.
        /// </summary>
        /// <param name="vehicleId">Vehicle Id to query for.</param>
        /// <returns>Summary detail of the vehicle.</returns>
        public Vehicle GetVehicleById(int vehicleId)
        {
            // There is no input check, so any int, including negatives, is queried; an unknown id
            // simply returns default(Vehicle).
            try
            {
                // Perform the query on database.
                string sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Vehicle_ID=" + vehicleId + ")";
                // The int is appended as a bare number; for example 42 gives WHERE
                // (Vehicle_ID=42). The command runs on the shared report connection, not through
                // m_DatabaseOperations.
                SqlCeCommand command = new SqlCeCommand(sqlString, ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);

                // Set the vehicle from result set
                Vehicle vehicle;
                vehicle = default(Vehicle);
                if (null != resultSet)
                {
                    // Ids are unique per row here only if the table makes them so. With several
                    // rows, the last one read is returned.
                    while (resultSet.Read())
                    {
                        vehicle = new Vehicle();
                        // Same ordinal layout as the serial-number lookups: 0 id, 1 subfleet id, 2
                        // name, 3 serial number, 4 model, 5 calibration version.
                        vehicle.VehicleId = resultSet.GetInt32(0);
                        vehicle.VehicleName = resultSet.GetString(2);
                        vehicle.SubFleetId = resultSet.GetInt32(1);
                        vehicle.EngineModel = resultSet.GetString(4);
                        vehicle.EngineSerialNumber = resultSet.GetString(3);
                        vehicle.CalibrationVersion = resultSet.GetString(5);
                    }
                }
                return vehicle;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehicleById caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            // Reached only after a logged exception, so failure and no match both give
            // default(Vehicle).
            return default(Vehicle);
        }

        /// <summary>
        /// This function gets the table Vehicle_Table from 
        /// MonitorDatabase and stores data to RoadRelayVehicleStructure class
        /// </summary>
        /// <returns></returns>
        public static ReportQueryStatus GetAllVehicle(ref List<Vehicle> vehicles)
        {
            // This method is static, so it cannot use m_DatabaseOperations and runs on
            // ReportManager.Instance.DatabaseConnection. vehicles is replaced before the query, so
            // the caller always gets a list back. It is empty when nothing matched and holds the
            // rows read so far if a failure occurs partway.
            vehicles = new List<Vehicle>();
            try
            {
                SqlCeCommand comm = new SqlCeCommand("SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table", ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = comm.ExecuteResultSet(ResultSetOptions.None);

                // A null result set is treated like an empty table and still reports Success.
                if (null != resultSet)
                {
                    while (resultSet.Read())
                    {
                        Vehicle vehicle;
                        // Each row starts from default(Vehicle) and is filled by ordinal in SELECT
                        // order, then appended.
                        vehicle = default(Vehicle);
                        vehicle.VehicleId = resultSet.GetInt32(0);
                        vehicle.VehicleName = resultSet.GetString(2);
                        vehicle.SubFleetId = resultSet.GetInt32(1);
                        vehicle.EngineModel = resultSet.GetString(4);
                        vehicle.EngineSerialNumber = resultSet.GetString(3);
                        vehicle.CalibrationVersion = resultSet.GetString(5);
                        vehicles.Add(vehicle);
                    }
                }
                // Success is returned even for an empty table; only an exception gives Failed.
                return ReportQueryStatus.Success;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetAllVehicle caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }
        }

        /// <summary>
        /// This function queries the database and returns list of engines
        /// depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="searchColumn">Search Criteria for engine list</param>
        /// <param name="searchText">Search parameter for Search Criteria</param>
        /// <returns>List of engines depending on the search criteria given.</returns>
        public List<Vehicle> GetVehicles(QueryReportData.VehicleColumns searchColumn, string searchText)
        {
            // Uses the shared report connection; the three-argument overload holds the logic.
            return this.GetVehicles(searchColumn, searchText, ReportManager.Instance.DatabaseConnection);
        }

        public List<Vehicle> GetVehicles(QueryReportData.VehicleColumns searchColumn, string searchText, SqlCeConnection connection)
        {
            // Null or empty search text or a null connection gives null without a query.
            if (searchText == null || searchText.Length == 0 || connection == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehicles input is not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }

            string sqlString = string.Empty;
            try
            {
                // Opens a connection the caller passed in closed and leaves it open when the
                // method returns.
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                // Query by vehicle id
                if (searchColumn == QueryReportData.VehicleColumns.VehicleId)
                {
                    // Vehicle_ID is compared with a quoted text literal here, whereas
                    // GetVehicleById appends a bare number.
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Vehicle_ID='" + searchText.Replace("'", "''") + "')";
                }

                // Query by vehicle name
                else if (searchColumn == QueryReportData.VehicleColumns.VehicleName)
                {
                    // Name, model, serial number and calibration searches differ only in the
                    // filtered column; each doubles single quotes in the search text.
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Vehicle_Name='" + searchText.Replace("'", "''") + "')";
                }

                // Query by vehicle model
                else if (searchColumn == QueryReportData.VehicleColumns.EngineModel)
                {
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Engine_Model='" + searchText.Replace("'", "''") + "')";
                }

                // Query by vehicle engine serial number
                else if (searchColumn == QueryReportData.VehicleColumns.EngineSerialNumber)
                {
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Engine_Serial_Number='" + searchText.Replace("'", "''") + "')";
                }

                // Query by vehicle calibration version
                else if (searchColumn == QueryReportData.VehicleColumns.CalibrationVersion)
                {
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Calibration_Version='" + searchText.Replace("'", "''") + "')";
                }

                // Create the command object and execute the query.
                SqlCeCommand command = new SqlCeCommand(sqlString, connection);
                // Runs on the given connection; SetVehicleInformation below reads every row by
                // column name.
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);

                // Set vehicle properties of the  list
                return this.SetVehicleInformation(resultSet);
            }
            catch (Exception e)
            {
                // The log line records the exception message and the method where it was raised;
                // the caller gets null.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehicles caught an exception. Exp = " + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        public List<Vehicle> GetRRVehicles(QueryReportData.VehicleColumns searchColumn, string searchText)
        {
            // Thin wrapper that passes the shared connection to GetRoadRelayVehicles.
            return this.GetRoadRelayVehicles(searchColumn, searchText, ReportManager.Instance.DatabaseConnection);
        }

        /// <summary>
        /// Same validation, connection opening, column choice and escaping as the three-argument
        /// GetVehicles; only the log texts differ.
        /// </summary>
        public List<Vehicle> GetRoadRelayVehicles(QueryReportData.VehicleColumns searchColumn, string searchText, SqlCeConnection connection)
        {
            if (searchText == null || searchText.Length == 0 || connection == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetRRVehicles input is not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }

            string sqlString = string.Empty;
            try
            {
                // A closed connection is opened here and left open afterwards.
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                // Query by vehicle id
                if (searchColumn == QueryReportData.VehicleColumns.VehicleId)
                {
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Vehicle_ID='" + searchText.Replace("'", "''") + "')";
                }

                // Query by vehicle name
                else if (searchColumn == QueryReportData.VehicleColumns.VehicleName)
                {
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Vehicle_Name='" + searchText.Replace("'", "''") + "')";
                }

                // Query by vehicle model
                else if (searchColumn == QueryReportData.VehicleColumns.EngineModel)
                {
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Engine_Model='" + searchText.Replace("'", "''") + "')";
                }

                // Query by vehicle engine serial number
                else if (searchColumn == QueryReportData.VehicleColumns.EngineSerialNumber)
                {
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Engine_Serial_Number='" + searchText.Replace("'", "''") + "')";
                }

                // Query by vehicle calibration version
                else if (searchColumn == QueryReportData.VehicleColumns.CalibrationVersion)
                {
                    sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Calibration_Version='" + searchText.Replace("'", "''") + "')";
                }

                // Create the command object and execute the query.
                SqlCeCommand command = new SqlCeCommand(sqlString, connection);
                // Executes on the supplied connection, then the rows are mapped by
                // SetVehicleInformation.
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);

                // Set vehicle properties of the  list
                return this.SetVehicleInformation(resultSet);
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetRRVehicles caught an exception. Exp = " + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// This function reads the vehicle details from the SQL query 
        /// and adds them to the list of vehicles.
        /// </summary>
        /// <param name="resultSet">Result from the database query.</param>
        /// <returns>List of vehicles with information.</returns>
        private List<Vehicle> SetVehicleInformation(SqlCeResultSet resultSet)
        {
            // A null result set gives null, the same value as an exception, so callers see no
            // difference between the two.
            if (resultSet == null)
            {
                return null;
            }

            try
            {
                List<Vehicle> vehicleList = new List<Vehicle>();
                // Reads by column name, so any query handed in must expose Vehicle_ID,
                // Subfleet_ID, Vehicle_Name, Engine_Model, Engine_Serial_Number and
                // Calibration_Version under those names.
                while (resultSet.Read())
                {
                    Vehicle vehicle = new Vehicle();
                    // Convert.ToInt16 throws OverflowException for ids outside -32768 to 32767.
                    // That aborts the whole list, and the method returns null.
                    vehicle.VehicleId = Convert.ToInt16(resultSet["Vehicle_ID"]);
                    vehicle.VehicleName = resultSet["Vehicle_Name"].ToString();
                    vehicle.SubFleetId = Convert.ToInt16(resultSet["Subfleet_ID"]);
                    vehicle.VehicleName = resultSet["Vehicle_Name"].ToString();
                    vehicle.EngineModel = resultSet["Engine_Model"].ToString();
                    vehicle.EngineSerialNumber = resultSet["Engine_Serial_Number"].ToString();
                    vehicle.CalibrationVersion = resultSet["Calibration_Version"].ToString();
                    vehicleList.Add(vehicle);
                }
                // An empty list means the query ran and matched nothing.
                return vehicleList;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: SetVehicleInformation caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        #endregion // Vehicle

        #region Company, Fleet and Subfleet

        /// <summary>
        /// This function queries the database and returns a list of 
        /// companies based on the searching criteria passed as parameter.
        /// </summary>
        /// <param name="searchColumns">Searching criterio for companies</param>
        /// <param name="searchText">Text to be searched for companies</param>
        /// <returns>List of companies depending on the search criteria.</returns>
        public List<Company> GetCompany(QueryReportData.CompanyColumns searchColumns, string searchText)
        {
            // Uses the DatabaseOperations given to the constructor.
            return this.GetCompany(searchColumns, searchText, m_DatabaseOperations);
        }

        public List<Company> GetCompany(QueryReportData.CompanyColumns searchColumns, string searchText, DatabaseOperations operations)
        {
            // Null or empty search text or null operations give null before any SQL is built.
            if (searchText == null || searchText.Length == 0 || operations == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetCompany : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;

            }
            string sqlString = string.Empty;
            List<Company> list = new List<Company>();
            if (operations == null)
            {
                operations = this.m_DatabaseOperations;
            }
            // Query by company id
            if (searchColumns == QueryReportData.CompanyColumns.CompanyId)
            {
                // Company_ID is compared as quoted text with single quotes doubled; for example 5
                // gives Company_ID='5'.
                sqlString = "SELECT Company_ID, Company_Name FROM RoadRelay_Company_Table Where Company_ID='" + searchText.Replace("'", "''") + "'";
            }
            // Query by company name
            else if (searchColumns == QueryReportData.CompanyColumns.CompanyName)
            {
                // Name search uses an exact equality match, so partial names return an empty list.
                sqlString = "SELECT Company_ID, Company_Name FROM RoadRelay_Company_Table Where Company_Name='" + searchText.Replace("'", "''") + "'";
            }
            // The list is created before the try and is returned only when every row has been read
            // and converted.
            try
            {
                // Execute the query.
                SqlCeResultSet resultSet = operations.ExecuteQuery(sqlString);

                // Rows are mapped in read order; no ORDER BY is used.
                while (resultSet.Read())
                {
                    Company companyInfo;
                    companyInfo = default(Company);
                    // The unboxing cast needs Company_ID to come back as an Int32. Any other type
                    // throws InvalidCastException, which the catch turns into null.
                    companyInfo.CompanyId = (int)resultSet["Company_ID"];
                    companyInfo.CompanyName = resultSet["Company_Name"].ToString();
                    list.Add(companyInfo);
                }
                return list;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetCompany caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// This function query the data from database and returns list of fleets based on the search criteria.
        /// </summary>
        /// <param name="searchColumns">Column in fleet table to search for.</param>
        /// <param name="searchText">Search text to match.</param>
        /// <returns> List of fleets </returns>
        public List<Fleet> GetFleetListByCompany(QueryReportData.CompanyColumns searchColumns, string searchText)
        {
            // Passes ReportManager.DefaultCompanyId so the default company's fleets are always
            // included alongside the requested ones.
            return this.GetFleetListByCompany(searchColumns, searchText, m_DatabaseOperations, ReportManager.DefaultCompanyId);
        }

        public List<Fleet> GetFleetListByCompany(QueryReportData.CompanyColumns searchColumns, string searchText, DatabaseOperations operations, int defaultId)
        {
            // Null or empty search text or null operations give null without a query.
            if (searchText == null || searchText.Length == 0 || operations == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetFleetListByCompany : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }

            try
            {
                string sqlString = string.Empty;
                List<Fleet> fleetList = new List<Fleet>();

                if (searchColumns == QueryReportData.CompanyColumns.CompanyId)
                {
                    // Appends the default id to the caller's list; for example searchText "5" with
                    // defaultId 1 becomes "5,1", and the filter is Company_ID IN (5,1). The ids
                    // must be numeric, because any unquoted non-numeric item makes FormatSqlList
                    // throw FormatException, which is caught and yields null.
                    searchText += string.Format(",{0}", defaultId);
                    sqlString = "SELECT Fleet_ID, Company_ID, Fleet_Name FROM RoadRelay_Fleet_Table WHERE Company_ID IN (" + FormatSqlList(searchText) + ")";
                }
                else if (searchColumns == QueryReportData.CompanyColumns.CompanyName)
                {
                    // Names must already be single-quoted, since FormatSqlList parses unquoted
                    // items as numbers: "'North'" becomes "'North','DefaultCompany'". An unquoted
                    // name throws FormatException and the method returns null.
                    searchText += ",'DefaultCompany'";
                    sqlString = "SELECT Fleet_ID, Company_ID, Fleet_Name FROM RoadRelay_Fleet_Table WHERE Company_Name IN (" + FormatSqlList(searchText) + ")";
                }
                else
                {
                    // Thrown inside the try, so an unknown column is logged and becomes null like
                    // any other failure.
                    throw new ArgumentOutOfRangeException("searchColumns");
                }

                SqlCeResultSet resultSet = operations.ExecuteQuery(sqlString);
                while (resultSet.Read())
                {
                    Fleet fleetInfo;
                    fleetInfo = default(Fleet);
                    // Only FleetId and FleetName are filled. Company_ID at ordinal 1 is selected
                    // but not copied onto the result.
                    fleetInfo.FleetId = resultSet.GetInt32(0);
                    fleetInfo.FleetName = resultSet.GetString(2);
                    fleetList.Add(fleetInfo);
                }
                return fleetList;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetFleetListByCompany caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// This function query the data from database and returns list of sub fleets based on the search criteria.
        /// </summary>
        /// <param name="searchColumns">Column in sub fleet table to search for.</param>
        /// <param name="searchText">Search text to match.</param>
        /// <returns>List of sub fleets.</returns>
        public List<SubFleet> GetSubfleetListByFleet(QueryReportData.FleetColumns searchColumns, string searchText)
        {
            // Uses the DatabaseOperations given to the constructor.
            return this.GetSubfleetListByFleet(searchColumns, searchText, m_DatabaseOperations);
        }

        public List<SubFleet> GetSubfleetListByFleet(QueryReportData.FleetColumns searchColumns, string searchText, DatabaseOperations operations)
        {
            // Null or empty search text or null operations give null without a query.
            if (searchText == null || searchText.Length == 0 || operations == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetSubfleetListByFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }

            string sqlString = string.Empty;
            List<SubFleet> subfleetList = new List<SubFleet>();
            // Unlike the fleet lookup, the column check and FormatSqlList run before the try. An
            // unknown column therefore throws ArgumentOutOfRangeException to the caller, and a
            // malformed list throws FormatException, instead of returning null.
            if (searchColumns == QueryReportData.FleetColumns.FleetId)
            {
                // Numeric ids are rebuilt as a literal list; for example "3, 4" gives Fleet_ID IN
                // (3,4).
                sqlString = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name FROM RoadRelay_Subfleet_Table WHERE Fleet_ID IN (" + FormatSqlList(searchText) + ")";
            }
            else if (searchColumns == QueryReportData.FleetColumns.FleetName)
            {
                // Names must be single-quoted items in searchText for FormatSqlList to accept
                // them.
                sqlString = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name FROM RoadRelay_Subfleet_Table WHERE Fleet_Name IN (" + FormatSqlList(searchText) + ")";
            }
            else
            {
                throw new ArgumentOutOfRangeException("searchColumns");
            }

            //execute the query
            try
            {
                // Only the query and row reading are guarded; failures here are logged and return
                // null.
                SqlCeResultSet resultSet = operations.ExecuteQuery(sqlString);
                while (resultSet.Read())
                {
                    SubFleet subFleetInfo;
                    subFleetInfo = default(SubFleet);
                    // Ordinals follow the SELECT list: 0 Subfleet_ID, 1 Fleet_ID, 2 Subfleet_Name.
                    subFleetInfo.SubFleetId = resultSet.GetInt32(0);
                    subFleetInfo.FleetId = resultSet.GetInt32(1);
                    subFleetInfo.SubFleetName = resultSet.GetString(2);
                    subfleetList.Add(subFleetInfo);
                }
                return subfleetList;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetSubfleetListByFleet caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// This function query the data from database and returns list of sub fleets.
        /// </summary>
        /// <returns>List of sub fleets.</returns>
        public List<SubFleet> GetAllSubfleetList()
        {
            string sqlString = string.Empty;
            List<SubFleet> subfleetList = new List<SubFleet>();
            // The command is built and executed before the try, so a failure to run the query
            // reaches the caller as an exception. Only errors while reading rows are logged and
            // turned into null.
            SqlCeCommand cmd = new SqlCeCommand("SELECT Subfleet_ID, Fleet_ID, Subfleet_Name FROM RoadRelay_Subfleet_Table", ReportManager.Instance.DatabaseConnection);
            SqlCeResultSet resultSet = cmd.ExecuteResultSet(ResultSetOptions.None);
            try
            {
                // Every subfleet is returned with no filter, in read order.
                while (resultSet.Read())
                {
                    SubFleet subFleetInfo;
                    subFleetInfo = default(SubFleet);
                    // Same ordinal layout as GetSubfleetListByFleet: 0 id, 1 fleet id, 2 name.
                    subFleetInfo.SubFleetId = resultSet.GetInt32(0);
                    subFleetInfo.FleetId = resultSet.GetInt32(1);
                    subFleetInfo.SubFleetName = resultSet.GetString(2);
                    subfleetList.Add(subFleetInfo);
                }
                return subfleetList;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetAllSubfleetList caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// This function query the data from database and returns list of fleet's.
        /// </summary>
        /// <returns>List of fleet's.</returns>
        public List<Fleet> GetAllfleetList()
        {
            string sqlString = string.Empty;
            List<Fleet> fleetList = new List<Fleet>();
            // As with the subfleet list, creating and executing the command happens outside the
            // try, so those failures propagate to the caller.
            SqlCeCommand cmd = new SqlCeCommand("SELECT Fleet_ID, Company_ID, Fleet_Name FROM RoadRelay_Fleet_Table", ReportManager.Instance.DatabaseConnection);
            SqlCeResultSet resultSet = cmd.ExecuteResultSet(ResultSetOptions.None);
            try
            {
                while (resultSet.Read())
                {
                    Fleet fleetInfo;
                    fleetInfo = default(Fleet);
                    // The unboxing cast needs Fleet_ID to be an Int32. The company id is selected
                    // but not stored.
                    fleetInfo.FleetId = (int)resultSet["Fleet_ID"];
                    fleetInfo.FleetName = resultSet["Fleet_Name"].ToString();
                    fleetList.Add(fleetInfo);
                }
                return fleetList;
            }
            catch (Exception e)
            {
                // Failures while reading rows are logged and give null.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetAllSubfleetList caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary> 
        /// This function query the data from database and returns list of vehicle based on the search criteria.
        /// </summary>
        /// <param name="searchColumns">Column in fleet table to search for.</param>
        /// <param name="searchText">Search text to match.</param>
        /// <returns>List of vehicles.</returns>
        public List<Vehicle> GetVehicleListBySubfleet(QueryReportData.SubFleetColumns searchColumns, string searchText)
        {
            // Null or empty search text gives null without a query.
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehicleListBySubfleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            string sqlString = string.Empty;
            List<Vehicle> vehicleList = new List<Vehicle>();
            // The column check and FormatSqlList run before the try, so an unknown column or a
            // malformed list throws to the caller.
            if (searchColumns == QueryReportData.SubFleetColumns.SubfleetId)
            {
                // Only id, subfleet id and name are selected, so engine model, serial number and
                // calibration version keep their default values on each result.
                sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name FROM RoadRelay_Vehicle_Table WHERE Subfleet_ID IN (" + FormatSqlList(searchText) + ")";
            }
            else if (searchColumns == QueryReportData.SubFleetColumns.SubfleetName)
            {
                sqlString = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name FROM RoadRelay_Vehicle_Table WHERE Subfleet_Name IN (" + FormatSqlList(searchText) + ")";
            }
            else
            {
                throw new ArgumentOutOfRangeException("searchColumns");
            }
            try
            {
                // Runs through the DatabaseOperations given to the constructor.
                SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);
                while (resultSet.Read())
                {
                    Vehicle vehicle;
                    vehicle = default(Vehicle);
                    // Ordinals follow the three-column SELECT: 0 Vehicle_ID, 1 Subfleet_ID, 2
                    // Vehicle_Name.
                    vehicle.VehicleId = resultSet.GetInt32(0);
                    vehicle.SubFleetId = resultSet.GetInt32(1);
                    vehicle.VehicleName = resultSet.GetString(2);
                    vehicleList.Add(vehicle);
                }
                return vehicleList;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetVehicleListBySubfleet caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        ///  This function queries the database and returns list of Fleets
        /// depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="searchColumns">Column in fleet table to search for.</param>
        /// <param name="searchText">Search text to match.</param>
        /// <returns>List of fleets depending the search criteria given.</returns>
        public List<Fleet> GetFleet(QueryReportData.FleetColumns searchColumns, string searchText)
        {
            // Uses the DatabaseOperations given to the constructor.
            return this.GetFleet(searchColumns, searchText, m_DatabaseOperations);
        }

        public List<Fleet> GetFleet(QueryReportData.FleetColumns searchColumns, string searchText, DatabaseOperations operations)
        {
            // Null or empty search text or null operations give null without a query.
            if (searchText == null || searchText.Length == 0 || operations == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            try
            {
                string sqlString = string.Empty;
                List<Fleet> list = new List<Fleet>();
                // Query by fleet id
                if (searchColumns == QueryReportData.FleetColumns.FleetId)
                {
                    // The formatted value follows = directly, so a single numeric id such as "7"
                    // gives Fleet_ID=7. FormatSqlList errors are thrown inside the try and become
                    // null.
                    sqlString = "SELECT Fleet_ID, Company_ID, Fleet_Name, Password FROM RoadRelay_Fleet_Table Where Fleet_ID=" + FormatSqlList(searchText);
                }
                // Query by fleet name
                else if (searchColumns == QueryReportData.FleetColumns.FleetName)
                {
                    // Exact name match with single quotes doubled.
                    sqlString = "SELECT Fleet_ID, Company_ID, Fleet_Name, Password FROM RoadRelay_Fleet_Table Where Fleet_Name='" + searchText.Replace("'", "''") + "'";
                }

                // Execute the query.
                SqlCeResultSet resultSet = operations.ExecuteQuery(sqlString);

                while (resultSet.Read())
                {
                    Fleet fleetInfo;
                    fleetInfo = default(Fleet);
                    fleetInfo.FleetId = (int)resultSet["Fleet_ID"];
                    fleetInfo.FleetName = resultSet["Fleet_Name"].ToString();
                    // A database NULL comes back from the indexer as DBNull.Value, which is not a
                    // null reference. It therefore passes this check, and ToString yields an empty
                    // string.
                    if (resultSet["Password"] != null)
                    {
                        fleetInfo.Password = resultSet["Password"].ToString();
                    }
                    list.Add(fleetInfo);
                }
                return list;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetFleet caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        ///  This function queries the database and returns list of Sub Fleets
        /// depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="searchColumns">Column in sub fleet table to search for.</param>
        /// <param name="searchText">Search text to match.</param>
        /// <returns>List of fleets depending the search criteria given.</returns>
        public List<SubFleet> GetSubFleet(QueryReportData.SubFleetColumns searchColumns, string searchText)
        {
            // Uses the DatabaseOperations given to the constructor.
            return this.GetSubFleet(searchColumns, searchText, m_DatabaseOperations);
        }

        public List<SubFleet> GetSubFleet(QueryReportData.SubFleetColumns searchColumns, string searchText, DatabaseOperations operations)
        {
            // Null or empty search text or null operations give null without a query.
            if (searchText == null || searchText.Length == 0 || operations == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetSubFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;

            }

            string sqlString = string.Empty;
            List<SubFleet> list = new List<SubFleet>();

            // A column value matching no case leaves the query text empty. The SubfleetId and
            // FleetId cases compare their ids as quoted text.
            switch (searchColumns)
            {
                case QueryReportData.SubFleetColumns.SubfleetName:
                    sqlString = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name, Password FROM RoadRelay_Subfleet_Table Where Subfleet_Name ='" + searchText.Replace("'", "''") + "'";
                    break;

                case QueryReportData.SubFleetColumns.SubfleetId:
                    sqlString = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name, Password FROM RoadRelay_Subfleet_Table Where Subfleet_ID ='" + searchText.Replace("'", "''") + "'";
                    break;

                case QueryReportData.SubFleetColumns.FleetId:
                    // Searching by FleetId returns every subfleet of that fleet rather than a
                    // single subfleet.
                    sqlString = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name , Password FROM RoadRelay_Subfleet_Table Where Fleet_ID ='" + searchText.Replace("'", "''") + "'";
                    break;
            }

            try
            {
                // Execute the query.
                SqlCeResultSet resultSet = operations.ExecuteQuery(sqlString);

                while (resultSet.Read())
                {
                    SubFleet subfleetInfo;
                    subfleetInfo = default(SubFleet);
                    // Unboxing casts need Subfleet_ID and Fleet_ID to be Int32; anything else
                    // throws InvalidCastException and the method returns null.
                    subfleetInfo.SubFleetId = (int)resultSet["Subfleet_ID"];
                    subfleetInfo.SubFleetName = resultSet["Subfleet_Name"].ToString();
                    subfleetInfo.FleetId = (int)resultSet["Fleet_ID"];
                    // As in GetFleet, a database NULL password passes this check and becomes an
                    // empty string through ToString.
                    if (resultSet["Password"] != null)
                    {
                        subfleetInfo.Password = resultSet["Password"].ToString();
                    }
                    list.Add(subfleetInfo);
                }
                return list;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetSubFleet caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        ///  This function queries the database and returns sub fleet's reset password.
        /// </summary>
        /// <param name="vehicleId"></param>
        /// <returns> subfleet reset password. </returns>
        public string GetSubFleetResetPassword(int vehicleId)
        {
            // Only negative ids are rejected. Zero or an unknown id runs the query and ends with
            // an empty string when no row matches.
            if (vehicleId < 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetSubFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }

            string sqlString = string.Empty;
            // Walks vehicle to subfleet to fleet and selects the subfleet's password. The vehicle
            // id is placed inside quotes, so 12 gives Vehicle_ID ='12'.
            sqlString = "SELECT RoadRelay_Subfleet_Table.Password FROM RoadRelay_Fleet_Table INNER JOIN RoadRelay_Subfleet_Table ON RoadRelay_Fleet_Table.Fleet_ID = RoadRelay_Subfleet_Table.Fleet_ID INNER JOIN RoadRelay_Vehicle_Table ON RoadRelay_Subfleet_Table.Subfleet_ID = RoadRelay_Vehicle_Table.Subfleet_ID WHERE RoadRelay_Vehicle_Table.Vehicle_ID ='" + vehicleId + "'";

            try
            {
                // Execute the query.
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(sqlString);

                // Only the first row is used. The string cast throws InvalidCastException if the
                // password is DBNull, and the catch turns that into an empty string.
                if (resultSet.Read())
                {
                    return (string)resultSet["Password"];
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelay_ReportData.cs: GetSubFleet caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }
            // An empty string stands for no matching vehicle, invalid input and failure alike.
            return string.Empty;
        }

        /// <summary>
        /// This function queries the database and returns fleet's reset password.
        /// </summary>
        /// <param name="vehicleId"></param>
        /// <returns> fleet's reset password. </returns>
        public string GetFleetResetPassword(int vehicleId)
        {
            // Negative ids give an empty string without a query.
            if (vehicleId < 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelay_ReportData.cs: GetSubFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }

            string sqlString = string.Empty;
            // Same join as the subfleet password lookup, but selects the fleet's Password column.
            sqlString = "SELECT RoadRelay_Fleet_Table.Password FROM RoadRelay_Fleet_Table INNER JOIN RoadRelay_Subfleet_Table ON RoadRelay_Fleet_Table.Fleet_ID = RoadRelay_Subfleet_Table.Fleet_ID INNER JOIN RoadRelay_Vehicle_Table ON RoadRelay_Subfleet_Table.Subfleet_ID = RoadRelay_Vehicle_Table.Subfleet_ID WHERE RoadRelay_Vehicle_Table.Vehicle_ID ='" + vehicleId + "'";

            try
            {
                // Execute the query.
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(sqlString);

                if (resultSet.Read())
                {
                    // First row only; a DBNull password fails the cast and ends in the catch with
                    // an empty string.
                    return (string)resultSet["Password"];
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: GetSubFleet caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }
            // Reached when no row matched.
            return string.Empty;
        }

        #endregion // Company, Fleet and Subfleet

        #region RoadRelay Reports

        /// <summary>
        /// Constructor
        /// </summary>
        public QueryRoadRelayReportData(DatabaseOperations operations)
        {
            // The value is stored as given. The overloads that take DatabaseOperations reject
            // null, while the other methods call ExecuteQuery on it directly inside their try
            // blocks.
            this.m_DatabaseOperations = operations;
        }

        /// <summary>
        /// This function gets the count of elements by type passed to it
        /// </summary>
        /// <param name="column">Type of Element(Fleet,Subfleet,Vehicle)</param>
        /// <returns>Number of Elements</returns>
        public int GetCountByType(QueryReportData.CountColumns column)
        {
            string sqlString;
            int count = 0;
            // Each count type maps to one SQL string. An unknown type returns 0 without a query.
            switch (column)
            {
                case QueryReportData.CountColumns.FleetCount:
                    sqlString = "SELECT COUNT(*) FROM RoadRelay_Fleet_Table";
                    break;

                case QueryReportData.CountColumns.SubfleetCount:
                    sqlString = "SELECT COUNT(*) FROM RoadRelay_Subfleet_Table";
                    break;

                case QueryReportData.CountColumns.VehicleCount:
                    sqlString = "SELECT COUNT(*) FROM RoadRelay_Vehicle_Table";
                    break;

                case QueryReportData.CountColumns.AllDataRecordsCount:
                    // UNION ALL keeps all four single-row counts even when two of them are equal,
                    // so the loop below reads four rows and sums them, for example 3 + 0 + 5 + 2 =
                    // 10. Plain UNION would merge equal counts.
                    sqlString = "SELECT COUNT(*) FROM RoadRelay_Fault_Table UNION ALL SELECT COUNT(*) FROM RoadRelay_Features_and_Parameters_Table UNION ALL SELECT COUNT(*) FROM RoadRelay_Sudden_Decel_Table UNION ALL SELECT COUNT(*) FROM RoadRelay_Trip_Table";
                    break;

                default:
                    return 0;
            }
            try
            {
                SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);

                // The single-table cases produce one row, so the sum is just that table's count.
                while (resultSet.Read())
                {
                    count += resultSet.GetInt32(0);
                }
                return count;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetCountByType caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            // 0 is returned both for empty tables and after a logged failure.
            return 0;
        }

        #endregion // RoadRelay Reports

        /// <summary>
        /// Gets the fault for given date.
        /// </summary>
        /// <param name="date">Date for which to query the fault.</param>
        /// <returns>Fault for the given date, or null if none is found.</returns>
        public RoadRelayFault GetFaultDataByDate(DateTime date)
        {
            try
            {
                // Matches rows whose extract date equals the given value exactly, as formatted by
                // GetInvarientCultureDate.
                string query = "SELECT Fault_ID, Vehicle_ID, Version_Number, Fault_Extract_Date,Fault_Data FROM RoadRelay_Fault_Table WHERE (Fault_Extract_Date="
                               + ReportManager.Instance.GetInvarientCultureDate(date) + ")";
                List<RoadRelayFault> faultList = null;
                // GetFaultReportList always replaces faultList with a new list, so the null start
                // is only a placeholder. Passing updateDevice true decodes each payload and
                // refreshes its unit id.
                GetFaultReportList(query, true, ref faultList);
                if (faultList != null && faultList.Count > 0)
                {
                    // Only the first matching fault is returned; any further rows for the same
                    // date are read and dropped.
                    return faultList[0];
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetFaultDataByData caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                // Rethrows after logging, unlike the hierarchy lookups above that return null.
                throw;
            }
            return null;
        }

        /// <summary>
        /// Gets the fault list for given start and end date.
        /// </summary>
        /// <param name="startDate">Start date range.</param>
        /// <param name="endDate">End date range.</param>
        /// <param name="faultList">List to store the query result.</param>
        /// <returns>Query status.</returns>
        public ReportQueryStatus GetFaultDataByDate(DateTime startDate, DateTime endDate, ref List<RoadRelayFault> faultList)
        {
            try
            {
                // Both bounds are inclusive, with no extra day added to endDate, unlike the
                // vehicle-list searches.
                string query = "SELECT Fault_ID, Vehicle_ID, Version_Number, Fault_Extract_Date,Fault_Data FROM   RoadRelay_Fault_Table WHERE  (Fault_Extract_Date >="
                               + ReportManager.Instance.GetInvarientCultureDate(startDate) + ") AND (Fault_Extract_Date <=" + ReportManager.Instance.GetInvarientCultureDate(endDate) + ")";
                // updateDevice false means the returned faults carry ids, version and date, but
                // their binary payload is left undecoded.
                GetFaultReportList(query, false, ref faultList);
                // faultList is non-null here because GetFaultReportList assigns a new list before
                // reading.
                if (faultList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }

                return ReportQueryStatus.Success;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetFaultDataByDate caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// This function gets the fault list for particular vehicle given its Id.
        /// </summary>
        /// <param name="vehicleId">Vehicle id for which to query faults.</param>
        /// <param name="faultList">List of faults from query.</param>
        /// <returns>Query Status.</returns>
        public ReportQueryStatus GetFaultDataByVehicle(int vehicleId, ref List<RoadRelayFault> faultList)
        {
            try
            {
                // The int vehicle id is appended as a bare number.
                string query = "SELECT Fault_ID, Vehicle_ID, Version_Number, Fault_Extract_Date,Fault_Data FROM   RoadRelay_Fault_Table WHERE  (Vehicle_ID=" + vehicleId + ")";
                // Payloads are decoded and each unit id is replaced with the vehicle name.
                GetFaultReportList(query, true, ref faultList);
                // faultList was set to a fresh list by the reader, so Count is safe to read even
                // when nothing matched.
                if (faultList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }

                return ReportQueryStatus.Success;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetFaultDataByVehicle caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// This function queries the database and returns the total count
        /// of engine reports by searching for vehicles
        /// depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="type">Type of engine data to query on.</param>
        /// <param name="searchColumns">Vehicle Level search criteria</param>
        /// <param name="searchText">Search Parameter text for vehicle level search criteria</param>
        /// <param name="startDate">Start date Range</param>
        /// <param name="endDate">End date Range</param>
        /// <returns>Total number of engine report count which are searched for on vehicles.</returns>
        public int GetDataTypeCountByVehicleList(TypesOfRoadRelayData type, QueryReportData.VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate)
        {
            //ensure query criteria is ok
            if (searchText == null || searchText.Length == 0)
            {
                // Null or empty search text gives 0, the same value as an empty result or a
                // failure.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetDataTypeCountByVehicleList : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return 0;
            }
            
            string sqlString = string.Empty;
            string tableName;
            string dateColumnName;

            // Chooses the table and its date column; ChangeReport shares FnP_Extract_Date with the
            // feature table. An unknown type throws ArgumentOutOfRangeException here, outside the
            // try, so it reaches the caller instead of returning 0.
            switch (type)
            {
                case TypesOfRoadRelayData.ChangeReport:
                    tableName = "RoadRelay_Change_Report_Table";
                    dateColumnName = "FnP_Extract_Date";
                    break;

                case TypesOfRoadRelayData.Fault:
                    tableName = "RoadRelay_Fault_Table";
                    dateColumnName = "Fault_Extract_Date";
                    break;

                case TypesOfRoadRelayData.FeatureParameter:
                    tableName = "RoadRelay_Features_and_Parameters_Table";
                    dateColumnName = "FnP_Extract_Date";
                    break;

                case TypesOfRoadRelayData.SuddenDecel:
                    tableName = "RoadRelay_Sudden_Decel_Table";
                    dateColumnName = "Sudden_Decel_Extract_Date";
                    break;

                case TypesOfRoadRelayData.Trip:
                    tableName = "RoadRelay_Trip_Table";
                    dateColumnName = "Trip_Extract_Date";
                    break;
                case TypesOfRoadRelayData.SnapShotTrip:
                    tableName = "RoadRelay_Trip_Snapshot_Table";
                    dateColumnName = "Trip_Extract_Date";
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type");
            }

            //build query string
            if (searchColumns == QueryReportData.VehicleColumns.VehicleId)
            {
                // Vehicle ids must be numbers or quoted texts accepted by FormatSqlList; for
                // example "4,9" gives WHERE (Vehicle_ID IN (4,9)). A malformed list throws
                // FormatException to the caller, because this runs before the try.
                sqlString = string.Format("SELECT COUNT(*) FROM {0} WHERE (Vehicle_ID IN ({1}))", tableName, FormatSqlList(searchText));
            }
            else if (searchColumns == QueryReportData.VehicleColumns.VehicleName)
            {
                // Names must be single-quoted in searchText, for example "'Unit A','Unit B'".
                // Unquoted names fail number parsing in FormatSqlList.
                sqlString = string.Format("SELECT COUNT(*) FROM {0} WHERE (Vehicle_Name IN ({1}))", tableName, FormatSqlList(searchText));
            }
            else
            {
                // Only id and name searches are supported; any other column throws to the caller.
                throw new ArgumentOutOfRangeException("searchColumns");
            }


            //append date query sub-string if needed
            try
            {
                // Both bounds, one bound or none can be given; with none, all dates are counted.
                if (startDate.HasValue && endDate.HasValue)
                {
                    // BETWEEN includes both ends, and the upper bound is set one day past endDate
                    // so that rows stamped later on the end day still count. An end date of day 5
                    // at midnight gives an upper bound of day 6 at midnight, and that instant is
                    // itself included.
                    sqlString += string.Format(" AND ({0} BETWEEN {1} AND {2})", dateColumnName, ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    // With only a start date, the filter is open-ended upward and includes the
                    // start.
                    sqlString += string.Format(" AND ({0} >= {1})", dateColumnName, ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    // With only an end date, the comparison uses endDate itself with no extra day,
                    // unlike the two-bound case.
                    sqlString += string.Format(" AND ({0} <= {1})", dateColumnName, ReportManager.Instance.GetInvarientCultureDate(endDate));
                }

                //execute query
                SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);

                // COUNT(*) returns exactly one row, so the first read returns the count.
                while (resultSet.Read())
                {
                    return resultSet.GetInt32(0);
                }
            }
            catch (Exception e)
            {
                // Query failures are logged and fall through to 0.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetDataTypeCountByVehicleList caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }

            //if an error is encountered, zero is returned
            return 0;
        }

        /// <summary>
        /// This function queries the database and returns the total count
        /// of engine reports by searching for vehicles
        /// depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="type">Type of engine data to query on.</param>
        /// <param name="searchColumns">Vehicle Level search criteria</param>
        /// <param name="searchText">Search Parameter text for vehicle level search criteria</param>
        /// <returns>Total number of engine report count which are searched for on vehicles.</returns>
        public int GetDataTypeCountByVehicleList(TypesOfRoadRelayData type, QueryReportData.VehicleColumns searchColumns, string searchText)
        {
            //ensure query criteria is ok
            if (searchText == null || searchText.Length == 0)
            {
                // Null or empty search text gives 0 without a query.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetDataTypeCountByVehicleList : input(s) are not valid");
                LoggingManager.Logger.WriteLogToFile();
                return 0;
            }
          
            string sqlString = string.Empty;
            string tableName;
            

            // Same table choice as the dated overload, without a date column. An unknown type
            // throws to the caller.
            switch (type)
            {
                case TypesOfRoadRelayData.ChangeReport:
                    tableName = "RoadRelay_Change_Report_Table";
                    break;

                case TypesOfRoadRelayData.Fault:
                    tableName = "RoadRelay_Fault_Table";
                    break;

                case TypesOfRoadRelayData.FeatureParameter:
                    tableName = "RoadRelay_Features_and_Parameters_Table";
                    break;

                case TypesOfRoadRelayData.SuddenDecel:
                    tableName = "RoadRelay_Sudden_Decel_Table";
                    break;

                case TypesOfRoadRelayData.Trip:
                    tableName = "RoadRelay_Trip_Table";
                    break;
                case TypesOfRoadRelayData.SnapShotTrip:
                    tableName = "RoadRelay_Trip_Snapshot_Table";
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type");
            }

            //build query string
            if (searchColumns == QueryReportData.VehicleColumns.VehicleId)
            {
                // With no date filter, every report of this type for the listed vehicles is
                // counted.
                sqlString = string.Format("SELECT COUNT(*) FROM {0} WHERE Vehicle_ID IN ({1})", tableName, FormatSqlList(searchText));
            }
            else if (searchColumns == QueryReportData.VehicleColumns.VehicleName)
            {
                // Names must be quoted items in searchText, as FormatSqlList expects.
                sqlString = string.Format("SELECT COUNT(*) FROM {0} WHERE Vehicle_Name IN ({1})", tableName, FormatSqlList(searchText));
            }
            else
            {
                // Only id and name searches are supported; any other column throws before the try.
                throw new ArgumentOutOfRangeException("searchColumns");
            }

            try
            {
                //execute query
                SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);

                while (resultSet.Read())
                {
                    // COUNT(*) yields one row, so the first read returns.
                    return resultSet.GetInt32(0);
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetDataTypeCountByVehicleList caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }

            //if an error is encountered, zero is returned
            return 0;
        }

        /// <summary>
        /// This function queries the database to get the list of feature settings depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="searchColumns">Vehicle Level search criteria.</param>
        /// <param name="searchText">Search Parameter text for vehicle level search criteria.</param>
        /// <param name="startDate">Start date range.</param>
        /// <param name="endDate">End date range.</param>
        /// <param name="featureList">List to store the result set.</param>
        /// <returns>Returns query status.</returns>
        public ReportQueryStatus GetFeatureSettingsListByVehicleList(QueryReportData.VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<RoadRelayFeatureParameters> featureList)
        {
            // Receives the list through an object because the shared helper serves two list types.
            object currentStatusData = null;

            //call engine feature list function and return the result
            ReportQueryStatus currentStatus = this.GetFeatureReportListByVehicleList(searchColumns, searchText, startDate, endDate, "RoadRelay_Features_and_Parameters_Table", ref currentStatusData);

            //store the passed-back object in the result variable
            featureList = (List<RoadRelayFeatureParameters>)currentStatusData;
            // The cast relies on the helper having taken the feature-table branch, which yields a
            // List<RoadRelayFeatureParameters>. On invalid input the helper returns Failed without
            // setting the object, so featureList becomes null.
            return currentStatus;
        }

        /// <summary>
        /// This function queries the database to get the list of change report depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="searchColumns">Vehicle Level search criteria.</param>
        /// <param name="searchText">Search Parameter text for vehicle level search criteria.</param>
        /// <param name="startDate">Start date range.</param>
        /// <param name="endDate">End date range.</param>
        /// <param name="changeList">List to store the result set.</param>
        /// <returns>Returns query status.</returns>
        public ReportQueryStatus GetChangeReportListByVehicleList(QueryReportData.VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<RoadRelayChangeFeature> changeList)
        {
            // Receives the list through an object, as the shared helper can return either list
            // type.
            object currentStatusData = null;
            //call engine feature list function and return the result
            ReportQueryStatus currentStatus = this.GetFeatureReportListByVehicleList(searchColumns, searchText, startDate, endDate, "RoadRelay_Change_Report_Table", ref currentStatusData);

            //store the passed-back object in the result variable
            changeList = (List<RoadRelayChangeFeature>)currentStatusData;
            // The helper sends this table to GetChangeReportList, so the object is a
            // List<RoadRelayChangeFeature>, or null when the input was invalid and Failed was
            // returned.
            return currentStatus;
        }

        /// <summary>
        /// This function gets the feature parameter report lists 
        /// based on the search type along with start and end dates
        /// </summary>
        /// <param name="searchColumns">Column to search</param>
        /// <param name="searchText">Search Parameters</param>
        /// <param name="startDate">Start Date to match</param>
        /// <param name="endDate">End Date to Match</param>
        /// <param name="tableName">Table to query upon</param>
        /// <param name="obj">List to store returned values</param>
        /// <returns>Query Status</returns>
        private ReportQueryStatus GetFeatureReportListByVehicleList(QueryReportData.VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, string tableName, ref object obj)
        {
            //ensure inputs are ok
            if (searchText == null || searchText.Length == 0)
            {
                // Null or empty search text returns Failed and leaves obj untouched.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetFeatureReportListByVehicleList : input(s) are not valid. search text=" + searchText);
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }

            
            //build base Sql Query string
            string query = "SELECT FnP_ID, Vehicle_ID, Version_Number, FnP_Extract_Date, FnP_Data FROM " + tableName + " WHERE " + (searchColumns == QueryReportData.VehicleColumns.VehicleName ? "Vehicle_Name" : "Vehicle_ID") + " IN (" + FormatSqlList(searchText) + ")";

            //append date sql segment if needed
            if (startDate.HasValue && endDate.HasValue)
            {
                // Both bounds use BETWEEN with the end pushed one day forward, as in
                // GetDataTypeCountByVehicleList. All tables handled here filter on
                // FnP_Extract_Date.
                query += string.Format(" AND (FnP_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
            }
            else if (startDate.HasValue)
            {
                // Start only: inclusive and open-ended upward.
                query += string.Format(" AND (FnP_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
            }
            else if (endDate.HasValue)
            {
                // End only: compared to endDate itself, with no extra day.
                query += string.Format(" AND (FnP_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
            }

            //execute sql query and store result in different lists depending on the table
            try
            {
                // The table name picks the reader. The features table goes to
                // GetFeatureReportList; any other name goes to GetChangeReportList, which always
                // decodes payloads.
                if (tableName == "RoadRelay_Features_and_Parameters_Table") //engine feature list
                {
                    List<RoadRelayFeatureParameters> fList = null;

                    // updateDevice true: each feature payload is decoded and its unit id replaced
                    // with the vehicle name.
                    GetFeatureReportList(query, true, ref fList);

                    //store results in 2nd return variable
                    obj = fList;
                    // fList is non-null because GetFeatureReportList assigns a new list before
                    // reading.
                    if (fList.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    else
                    {
                        return ReportQueryStatus.Success;
                    }
                }
                else //engine change list
                {
                   // Filled by the change reader below, which assigns it whenever the query text
                   // is non-empty, as it is here.
                   List<RoadRelayChangeFeature> cList = null;
                    
                    GetChangeReportList(query, ref cList);

                    //place results in 2nd return variable
                    obj = cList;
                    // Count decides the status; the reader's own status value is not used.
                    if (cList.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    else
                    {
                        return ReportQueryStatus.Success;
                    }
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetFeatureReportListByVehicleList caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
                // Failures, including FormatSqlList errors from the query built above, are
                // rethrown only when raised inside this try. The query string is built earlier and
                // throws to the caller directly.
                throw;
            }
        }

        /// <summary>
        /// This function queries the database and returns the list of faults 
        /// depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="searchColumns">Vehicle Level search criteria</param>
        /// <param name="searchText">Search parameters for the vehicle level search criteria</param>
        /// <param name="startDate">Start date range</param>
        /// <param name="endDate">End date range</param>
        /// <param name="faultList">List to store the results of the operation</param>
        /// <returns>Returns the query result status</returns>
        public ReportQueryStatus GetFaultListByVehicleList(QueryReportData.VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<RoadRelayFault> faultList)
        {
            // Ensure query inputs are valid
            if (searchText == null || searchText.Length == 0)
            {
                // Null or empty search text returns Failed and leaves faultList untouched.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetFaultListByVehicleList : input(s) are not valid");
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }

            try
            {
                string query = string.Empty;
                //build base Sql Query string if search criteria is Vehicle Id
                if (searchColumns == QueryReportData.VehicleColumns.VehicleId)
                {
                    // Vehicle ids go through FormatSqlList, for example "4,9" becomes IN (4,9).
                    // This is inside the try, so a FormatException is logged and rethrown.
                    query = "SELECT Fault_ID,Vehicle_ID,Version_Number,Fault_Extract_Date,Fault_Data FROM RoadRelay_Fault_Table WHERE Vehicle_ID IN (" + FormatSqlList(searchText) + ")";
                }

                //build base Sql Query string if search criteria is Vehicle Name
                else if (searchColumns == QueryReportData.VehicleColumns.VehicleName)
                {
                    // Names must be single-quoted items in searchText.
                    query = "SELECT Fault_ID,Vehicle_ID,Version_Number,Fault_Extract_Date,Fault_Data FROM RoadRelay_Fault_Table WHERE Vehicle_Name IN (" + FormatSqlList(searchText) + ")";
                }
                else
                {
                    // Thrown inside the try, so an unsupported column is logged and rethrown.
                    throw new ArgumentOutOfRangeException("searchColumns");
                }

                //append date sql segment if needed
                if (startDate.HasValue && endDate.HasValue)
                {
                    // Two bounds: BETWEEN with endDate plus one day, so the whole end day is
                    // covered.
                    query += string.Format(" AND (Fault_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    // Start only: inclusive lower bound.
                    query += string.Format(" AND (Fault_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    // End only: endDate itself, with no extra day.
                    query += string.Format(" AND (Fault_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
                }

                //execute sql query and store result in fault list
                GetFaultReportList(query, true, ref faultList);

                // faultList was replaced with a fresh list by GetFaultReportList, so Count is
                // valid even for no rows.
                if (faultList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }

                return ReportQueryStatus.Success;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetFaultListByVehicleList caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// This function queries the database and returns the list of trips
        /// depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="searchColumns">Vehicle Level search criteria</param>
        /// <param name="searchText">Search parameters for the vehicle level search criteria</param>
        /// <param name="startDate">Start date range</param>
        /// <param name="endDate">End date range</param>
        /// <param name="bSnapshot">True to query the snapshot trip table.</param>
        /// <param name="tripList">List to store the results of the operation</param>
        /// <returns>Returns the query result status</returns>
        public ReportQueryStatus GetTripListByVehicleList(QueryReportData.VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, bool bSnapshot, ref List<RoadRelayTrip> tripList)
        {
            string tableName = String.Empty;
            if (searchText == null || searchText.Length == 0)
            {
                // Null or empty search text returns Failed before the table is chosen.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetTripListByVehicleList : input(s) are not valid. search text=" + searchText);
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }
            // The snapshot flag switches to the snapshot trip table, which has the same columns.
            if (bSnapshot)
            {
                tableName = "RoadRelay_Trip_Snapshot_Table";
            }
            else
            {
                tableName = "RoadRelay_Trip_Table";
            }

            try
            {
                string query = string.Empty;

                //build base Sql Query string if search criteria is Vehicle Id
                if (searchColumns == QueryReportData.VehicleColumns.VehicleId)
                {
                    // Vehicle ids are rebuilt by FormatSqlList inside the try, so malformed lists
                    // are logged and rethrown.
                    query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM " + tableName + "  WHERE Vehicle_ID IN (" + FormatSqlList(searchText) + ")";
                }

                //build base Sql Query string if search criteria is Vehicle Name
                else if (searchColumns == QueryReportData.VehicleColumns.VehicleName)
                {
                    // Names must be quoted items in searchText.
                    query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM " + tableName + " WHERE Vehicle_Name IN (" + FormatSqlList(searchText) + ")";
                }
                else
                {
                    throw new ArgumentOutOfRangeException("searchColumns");
                }

                //append date sql segment if needed
                if (startDate.HasValue && endDate.HasValue)
                {
                    // Two bounds: BETWEEN with the end pushed one day forward, as in the other
                    // vehicle-list searches.
                    query += string.Format(" AND (Trip_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    // Start only: inclusive lower bound.
                    query += string.Format(" AND (Trip_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    // End only: endDate itself, with no extra day.
                    query += string.Format(" AND (Trip_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
                }

                //execute sql query
                GetTripReportList(query, true, ref tripList);

                // GetTripReportList has already set tripList to a new list, so Count is valid.
                if (tripList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }

                return ReportQueryStatus.Success;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetTripListByVehicleList caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }


        /// <summary>
        /// This function queries the database and returns the list of all trips.
        /// </summary>
        /// <param name="bSnapshot">True to query the snapshot trip table.</param>
        /// <returns>List of trips, or null on error.</returns>
        public List<RoadRelayTrip> GetAllTripsList(bool bSnapshot)
        {
            // There is no input check; the flag alone chooses the table.
            string tableName = String.Empty;
            
           
            try
            {
                string query = string.Empty;
                var tripList = new List<RoadRelayTrip>();
                
                // true reads the snapshot table, false the regular trip table.
                if (bSnapshot)
                {
                    tableName = "RoadRelay_Trip_Snapshot_Table";
                }
                else
                {
                    tableName = "RoadRelay_Trip_Table";
                }
                // No filter: every trip in the chosen table is read and decoded, each with its own
                // unit-id lookup query.
                query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data  FROM " + tableName;
                       
                // A local formatter is used instead of the shared m_Formatter, and the shared
                // m_ByteData buffer is left untouched.
                var myFormatter = new BinaryFormatter();
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                while (resultSet.Read())
                {
                    var trip = new RoadRelayTrip();
                    trip.VehicleId = resultSet.GetInt32(1);
                    trip.VersionNumber = resultSet.GetString(2);
                    trip.ExtractDate = resultSet.GetDateTime(3);

                    // Ordinal 4 is Trip_Data. The version text at ordinal 2 is parsed by new
                    // Version, which throws for text that is not a version such as "1.2"; the
                    // catch then returns null for the whole list.
                    byte[] byteData = (byte[])resultSet.GetSqlBinary(4);
                    trip.BinaryTripData = (RoadRelayBinaryTripData)myFormatter.FromByteArray(byteData, new Version(trip.VersionNumber));
                    // UpdateDeviceInfo returns the structure with UnitID set to the vehicle name.
                    // It is assigned back so the updated structure is stored on the trip data.
                    var deviceInfo = UpdateDeviceInfo(trip.BinaryTripData.DeviceInformation, trip.VehicleId);
                    trip.BinaryTripData.DeviceInformation = deviceInfo;
                    
                    tripList.Add(trip);
                }

                return tripList;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetTripListByVehicleList caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            // Null signals failure; an empty table gives an empty list.
            return null;
        }


        /// <summary>
        /// Updates the device info for given vehicle id.
        /// </summary>
        /// <param name="deviceInfo"> Already generated device info structure.</param>
        /// <param name="vehicleId">Vehicle id for device info.</param>
        /// <returns>Returns updated device info structure.</returns>
        private RoadRelayDeviceInformationStructure UpdateDeviceInfo(RoadRelayDeviceInformationStructure deviceInfo, int vehicleId)
        {
            string query = string.Empty;

            // vehicleId is an int, so it is appended as a bare number.
            query = "SELECT Vehicle_Name  FROM RoadRelay_Vehicle_Table WHERE (Vehicle_ID = " + vehicleId + ")";
            try
            {
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);

                // If several rows match, the last name wins. If none match, UnitID keeps the value
                // decoded from the payload.
                while (resultSet.Read())
                {
                    deviceInfo.UnitID = resultSet.GetString(0);
                }
                // The returned structure is what callers store back on their decoded payloads.
                return deviceInfo;
            }

            catch (Exception e)
            {
                // On failure the structure is returned as it was passed in, so callers keep the
                // decoded device info.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryRoadRelayReportData.cs: UpdateDeviceInfo caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            return deviceInfo;
        }

        /// <summary>
        /// Gets the last date of month.
        /// </summary>
        /// <param name="currentMonth">Date for which to get last day of month.</param>
        public void GetLastDateOfMonth(ref DateTime currentMonth)
        {
            // Months with 31 days move to day 31 by adding the missing days. AddDays keeps the
            // time of day, so day 12 of month 7 at 14:00 becomes day 31 at 14:00.
            if (currentMonth.Month == 1 || currentMonth.Month == 3 || currentMonth.Month == 5 || currentMonth.Month == 7 || currentMonth.Month == 8 || currentMonth.Month == 10 || currentMonth.Month == 12)
            {
                currentMonth = currentMonth.AddDays(31 - currentMonth.Day);
            }
            else if (currentMonth.Month == 2)
            {
                // February first moves to day 28, and in years divisible by 4 one more day is
                // added. Day 10 of month 2 takes AddDays(18) to day 28, then AddDays(1) to day 29.
                currentMonth = currentMonth.AddDays(28 - currentMonth.Day);
                if (currentMonth.Year % 4 == 0)
                {
                    currentMonth = currentMonth.AddDays(29 - currentMonth.Day);
                }
            }
            else
            {
                // The remaining months, 4, 6, 9 and 11, move to day 30.
                currentMonth = currentMonth.AddDays(30 - currentMonth.Day);
            }
            // Writes an info line and flushes the log on every call.
            LoggingManager.Logger.Log(LoggingLevels.LogLevelInfo, "From QueryReportData.cs: GetLastDateOfMonth : Inside function.");
            LoggingManager.Logger.WriteLogToFile();
        }

        /// <summary>
        /// This function queries the database and returns the list of Sudden Decels
        /// depending on the search criteria given in parameters.
        /// </summary>
        /// <param name="searchColumns">Vehicle search criteria for query.</param>
        /// <param name="searchText">Search text for vehicle search criteria.</param>
        /// <param name="startDate">Start date range to start query.</param>
        /// <param name="endDate">End date range to end query.</param>
        /// <param name="suddenList">List to store the quiried result.</param>
        /// <returns>Query Status</returns>
        public ReportQueryStatus GetSuddenDecelListByVehicleList(QueryReportData.VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<RoadRelaySuddenDecel> suddenList)
        {
            // Ensure all the inputs are valid else return failed.
            if (searchText == null || searchText.Length == 0)
            {
                // Null or empty search text returns Failed and leaves suddenList untouched.
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetSuddenDecelListByVehicleList : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }


            string query = string.Empty;
            try
            {
                //build base Sql Query string if search criteria is Vehicle Id
                if (searchColumns == QueryReportData.VehicleColumns.VehicleId)
                {
                    // Vehicle ids are rebuilt by FormatSqlList inside the try, so format errors
                    // are logged and rethrown.
                    query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM RoadRelay_Sudden_Decel_Table WHERE Vehicle_ID IN (" + FormatSqlList(searchText) + ")";
                }

                //build base Sql Query string if search criteria is Vehicle Name
                else if (searchColumns == QueryReportData.VehicleColumns.VehicleName)
                {
                    // Names must be quoted items in searchText.
                    query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM RoadRelay_Sudden_Decel_Table WHERE Vehicle_Name IN (" + FormatSqlList(searchText) + ")";
                }
                else
                {
                    // Only id and name searches are supported; this is thrown inside the try and
                    // rethrown after logging.
                    throw new ArgumentOutOfRangeException("searchColumns");
                }

                //append dates to query string if needed
                if (startDate.HasValue && endDate.HasValue)
                {
                    // Two bounds: BETWEEN with endDate plus one day, covering the whole end day.
                    query += string.Format(" AND (Sudden_Decel_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    // Start only: inclusive lower bound.
                    query += string.Format(" AND (Sudden_Decel_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    // End only: endDate itself, with no extra day.
                    query += string.Format(" AND (Sudden_Decel_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
                }


                // Payloads are decoded and unit ids refreshed; suddenList is replaced by the
                // reader before any rows are read.
                GetSuddenDecelReportList(query, true, ref suddenList);

                //return query status based on result.
                if (suddenList.Count == 0)
                {
                    // No_Data is returned when the reader produced an empty list.
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetSuddenDecelListByVehicleList caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Gets the sudden decel list for given start and end date.
        /// </summary>
        /// <param name="startDate">Start date range.</param>
        /// <param name="endDate">End date range.</param>
        /// <param name="suddenList">List to store the query result.</param>
        /// <returns>Query status.</returns>
        public ReportQueryStatus GetSuddenDecelDataByDate(DateTime startDate, DateTime endDate, ref List<RoadRelaySuddenDecel> suddenList)
        {
            List<RoadRelaySuddenDecel> list = new List<RoadRelaySuddenDecel>();
            // Both bounds are inclusive, with no extra day added to endDate.
            string query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM "
                           + "  RoadRelay_Sudden_Decel_Table WHERE (Sudden_Decel_Extract_Date >=" + ReportManager.Instance.GetInvarientCultureDate(startDate) + ") AND (Sudden_Decel_Extract_Date <=" + ReportManager.Instance.GetInvarientCultureDate(endDate) + ")";

            try
            {
                // Unlike the fault and trip date-range methods, this passes updateDevice true, so
                // each payload is decoded and its unit id replaced.
                GetSuddenDecelReportList(query, true, ref suddenList);

                if (suddenList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs:GetSuddenDecelDataByDate caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// This function quries the database and returns the sudden decel for the given date.
        /// </summary>
        /// <param name="date">Date on which query needs to be done.</param>
        /// <param name="sudden">Sudden decel for particular date.</param>
        /// <returns>Query status.</returns>
        public ReportQueryStatus GetSuddenDecelDataByDate(DateTime date, ref RoadRelaySuddenDecel sudden)
        {
            // Matches the extract date exactly, as formatted by GetInvarientCultureDate.
            string query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM RoadRelay_Sudden_Decel_Table WHERE (Sudden_Decel_Extract_Date ="
                           + ReportManager.Instance.GetInvarientCultureDate(date) + ")";

            try
            {
                List<RoadRelaySuddenDecel> suddenList = null;
                // The reader replaces the null list before reading, so Count below is valid.
                GetSuddenDecelReportList(query, true, ref suddenList);
                if (suddenList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    // Only the first match is handed back; sudden is left as the caller passed it
                    // when nothing matched.
                    sudden = suddenList[0];
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetSuddenDecelDataByDate caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// This function gets the Sudden decel for particular vehicle given its Id.
        /// </summary>
        /// <param name="vehicleId">Vehicle id for which to query spec report.</param>
        /// <param name="suddenList">List of sudden decels from query.</param>
        /// <returns>Query Status.</returns>
        public ReportQueryStatus GetSuddenDecelDataByVehicle(int vehicleId, ref List<RoadRelaySuddenDecel> suddenList)
        {
            // The int vehicle id is appended as a bare number.
            string query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM RoadRelay_Sudden_Decel_Table WHERE (Vehicle_ID=" + vehicleId + ")";
            try
            {
                // updateDevice true: payloads are decoded and unit ids refreshed.
                GetSuddenDecelReportList(query, true, ref suddenList);
                if (suddenList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetSuddenDecelDataByVehicle caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Gets the trip data for given day.
        /// </summary>
        /// <param name="date">Date for which to query trip.</param>
        /// <param name="trip">Trip for given date, filled by function.</param>
        /// <returns>Query status.</returns>
        public ReportQueryStatus GetTripDataByDate(DateTime date, ref RoadRelayTrip trip)
        {
            // Matches the extract date exactly, as formatted by GetInvarientCultureDate.
            string query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM RoadRelay_Trip_Table WHERE (Trip_Extract_Date ="
                           + ReportManager.Instance.GetInvarientCultureDate(date) + ")";

            try
            {
                SqlCeCommand command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                List<RoadRelayTrip> tripList = null;
                // The trip list comes from GetTripReportList through m_DatabaseOperations with
                // payloads decoded. The command built just above is not what fills it.
                GetTripReportList(query, true, ref tripList);
                if (tripList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    // trip is replaced only when at least one row matched, and then with the first
                    // row.
                    trip = tripList[0];
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetTripDataByDate caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Gets the trip List for given start and end date.
        /// </summary>
        /// <param name="startDate">Start date range.</param>
        /// <param name="endDate">End date range.</param>
        /// <param name="tripList">List to store the query result.</param>
        /// <returns>Query status.</returns>
        public ReportQueryStatus GetTripDataByDate(DateTime startDate, DateTime endDate, ref List<RoadRelayTrip> tripList)
        {
            List<RoadRelayTrip> list = new List<RoadRelayTrip>();
            // Both bounds are inclusive, with no extra day added to endDate.
            string query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM RoadRelay_Trip_Table WHERE (Trip_Extract_Date >="
              + ReportManager.Instance.GetInvarientCultureDate(startDate) + ") AND (Trip_Extract_Date <=" + ReportManager.Instance.GetInvarientCultureDate(endDate) + ")";

            try
            {
                // updateDevice false leaves BinaryTripData unset on each trip; only vehicle id,
                // version and extract date are filled.
                GetTripReportList(query, false, ref tripList);
                if (tripList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetTripDataByDate caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// This function gets the trip data for road relay.
        /// </summary>
        /// <param name="startDate">Start Date</param>
        /// <param name="endDate">End Date</param>
        /// <param name="tripList">trip list to get trips</param>
        /// <returns>report query status</returns>
        public ReportQueryStatus GetRoadRelayTripDataByDate(DateTime startDate, DateTime endDate, ref List<RoadRelayTrip> tripList)
        {
            // Same query and reader settings as the date-range GetTripDataByDate: inclusive
            // bounds, no extra day, payloads left undecoded.
            string query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM RoadRelay_Trip_Table WHERE (Trip_Extract_Date >="
              + ReportManager.Instance.GetInvarientCultureDate(startDate) + ") AND (Trip_Extract_Date <=" + ReportManager.Instance.GetInvarientCultureDate(endDate) + ")";

            try
            {
                // tripList is replaced with a fresh list by the reader.
                GetTripReportList(query, false, ref tripList);
                if (tripList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetRoadRelayTripDataByDate caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Gets the trip data for given date.
        /// </summary>
        /// <param name="date">Date for which to query the trip.</param>
        /// <returns>Trip for the given date, or null on error.</returns>
        public RoadRelayTrip GetRoadRelayTripDataByDate(DateTime date)
        {
            // Matches the extract date exactly.
            string query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM RoadRelay_Trip_Table WHERE (Trip_Extract_Date ="
                           + ReportManager.Instance.GetInvarientCultureDate(date) + ")";
            try
            {
                // Runs directly on ReportManager.Instance.DatabaseConnection rather than through
                // m_DatabaseOperations.
                SqlCeCommand command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                // One trip object is created up front and refilled by every row, so the last
                // matching row wins. With no match, this empty trip is returned rather than null.
                RoadRelayTrip trip = new RoadRelayTrip();
                // A local formatter is used, so the shared formatter and buffer fields are not
                // touched.
                BinaryFormatter myFormatter = new BinaryFormatter();
                if (null != resultSet)
                {
                    while (resultSet.Read())
                    {
                        
                        trip.VehicleId = resultSet.GetInt32(1);
                        trip.VersionNumber = resultSet.GetString(2);
                        trip.ExtractDate = resultSet.GetDateTime(3);

                        // Ordinal 4 is Trip_Data; the row's version text decides how the bytes are
                        // decoded.
                        byte[] byteData = (byte[])resultSet.GetSqlBinary(4);
                        trip.BinaryTripData = (RoadRelayBinaryTripData)myFormatter.FromByteArray(byteData, new Version(trip.VersionNumber));
                        // The decoded device info gets the vehicle name as its unit id and is
                        // stored back on the trip.
                        var deviceInfo = UpdateDeviceInfo(trip.BinaryTripData.DeviceInformation, trip.VehicleId);
                        trip.BinaryTripData.DeviceInformation = deviceInfo;
                    }
                }
                return trip;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetRoadRelayTripDataByDate caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            // Null is returned only after a logged exception.
            return null;
        }

        /// <summary>
        /// This function gets the snapshot trip data for the given vehicle
        /// </summary>
        /// <param name="vehicleId">Vehicle id for which to query the snapshot trips.</param>
        /// <param name="tripList">List of snapshot trip data</param>
        /// <returns>Status of the query</returns>
        public ReportQueryStatus GetTripDataByVehicleId(int vehicleId, ref List<RoadRelayTrip> tripList)
        {
            // Reads the snapshot trip table, not the regular one, filtered by the int vehicle id.
            string query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM RoadRelay_Trip_Snapshot_Table WHERE (Vehicle_ID=" + vehicleId + ")";

            try
            {
                // updateDevice false: trips carry id, version and date but no decoded payload.
                GetTripReportList(query, false, ref tripList);
                if (tripList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetTripDataByVehicleId caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Gets the feature parameter List for given start and end date.
        /// </summary>
        /// <param name="startDate">Start date range.</param>
        /// <param name="endDate">End date range.</param>
        /// <param name="featureList">List to store the query result.</param>
        /// <returns>Query status.</returns>
        public ReportQueryStatus GetFeatureDataDataByDate(DateTime startDate, DateTime endDate, List<RoadRelayFeatureParameters> featureList)
        {
            // Both bounds are inclusive, with no extra day added to endDate.
            string query = "SELECT FnP_ID, Vehicle_ID, Version_Number, FnP_Extract_Date, FnP_Data FROM "
                           + "  RoadRelay_Features_and_Parameters_Table WHERE (FnP_Extract_Date >=" + ReportManager.Instance.GetInvarientCultureDate(startDate) + ") AND (FnP_Extract_Date <=" + ReportManager.Instance.GetInvarientCultureDate(endDate) + ")";

            try
            {
                List<RoadRelayFeatureParameters> result = null;
                // Reads into a local list with updateDevice false. The payloads stay as raw bytes
                // in RoadRelayFeatureData, and RoadRelayBinaryFeatureData stays unset.
                GetFeatureReportList(query, false, ref result);
                // featureList is not passed by ref, so results reach the caller by clearing and
                // refilling the list it supplied. A null list is skipped, and the status still
                // reports whether rows were found.
                if (featureList != null)
                {
                    featureList.Clear();
                    featureList.AddRange(result);
                }

                // result is non-null because GetFeatureReportList assigns a new list before
                // reading.
                if (result.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetFeatureDataDataByDate caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// This function gets the Feature report list for particular vehicle given its Id.
        /// </summary>
        /// <param name="vehicleId">Vehicle id for which to query feature report.</param>
        /// <param name="featureList">List of feature parameters from query.</param>
        /// <returns>Query Status.</returns>
        public ReportQueryStatus GetFeatureDataDataVehicleId(int vehicleId, ref List<RoadRelayFeatureParameters> featureList)
        {
            // The int vehicle id is appended as a bare number.
            string query = "SELECT FnP_ID, Vehicle_ID, Version_Number, FnP_Extract_Date, FnP_Data FROM RoadRelay_Features_and_Parameters_Table WHERE (Vehicle_ID=" + vehicleId + ")";
            try
            {
                // updateDevice true: each payload is decoded and its unit id replaced.
                GetFeatureReportList(query, true, ref featureList);
                if (featureList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                else
                {
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetFeatureDataDataVehicleId caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Creates a list of the extraction dates stored for the given report type.
        /// </summary>
        /// <param name="tpesOfEngineData">Type of report data.</param>
        /// <returns>List of extraction dates, or null on error.</returns>
        public List<string> FetchReportExtractiondates(TypesOfRoadRelayData tpesOfEngineData)
        {
            // Filter by report type 
            string sqlString = string.Empty;
            string tableName = string.Empty;
            string dateColumnName = string.Empty;
            // Returned even when no rows exist; null is reserved for failures.
            List<string> fileNames = new List<string>();

            //set specific search string for each type of engine data
            switch (tpesOfEngineData)
            {

                // Each supported type maps to its table and its extract-date column.
                case TypesOfRoadRelayData.Fault:
                    tableName = "RoadRelay_Fault_Table";
                    dateColumnName = "Fault_Extract_Date";
                    break;

                case TypesOfRoadRelayData.FeatureParameter:
                    tableName = "RoadRelay_Features_and_Parameters_Table";
                  dateColumnName = "FnP_Extract_Date";
                    break;

                case TypesOfRoadRelayData.SuddenDecel:
                    tableName = "RoadRelay_Sudden_Decel_Table";
                    dateColumnName = "Sudden_Decel_Extract_Date";
                    break;

                case TypesOfRoadRelayData.Trip:
                    tableName = "RoadRelay_Trip_Table";
                  
                    dateColumnName = "Trip_Extract_Date";
                    break;
            }


            //execute query
            sqlString = string.Format("SELECT {0} FROM {1} ", dateColumnName, tableName);

            try
            {
                // Runs through the DatabaseOperations given to the constructor.
                SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);

                if (resultSet != null)
                {
                    int index = 0;
                    while (resultSet.Read())
                    {
                        // Each extract date value is turned into text with the invariant culture,
                        // so the result does not depend on the machine's regional settings. There
                        // is one entry per row, duplicates are kept, and the order is database
                        // read order.
                        string filename = Convert.ToString(resultSet[0], CultureInfo.InvariantCulture);
                        fileNames.Add(filename);
                        index++;
                    }
                }

                return fileNames;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: FetchReportExtractiondates caught an exception:" + e.Message + e.TargetSite);

                LoggingManager.Logger.WriteLogToFile();
            }
            // Null signals a logged failure; an empty table gives an empty list.
            return null;
        }

        /// <summary>
        /// Converts the date to time as per input date format
        /// </summary>
        /// <param name="date">input date</param>
        /// <returns>Date in the format as per datetimeformat and current culture</returns>
        private string ConverDateAsPerInput(DateTime date)
        {
            // Delegates to ConverDateAsPerInputCore, which holds the formatting rule.
            return ConverDateAsPerInputCore(date);
        }

        /// <summary>
        /// Rebuilds a comma separated list of integers or quoted text as SQL literals.
        /// </summary>
        /// <param name="list">Comma separated list of values.</param>
        /// <returns>List of SQL literals.</returns>
        private static string FormatSqlList(string list)
        {
            // Output items are collected first and joined with commas at the end, so separators
            // and whitespace from the input never pass through. For example "12, 'it''s',7" yields
            // "12,'it''s',7". A null list throws NullReferenceException at the first Length check.
            List<string> items = new List<string>();
            int i = 0;
            while (i < list.Length)
            {
                // Commas and whitespace between items are skipped, so empty items such as those in
                // ",,5" vanish. An input made only of separators returns an empty string.
                if (char.IsWhiteSpace(list[i]) || list[i] == ',')
                {
                    i++;
                }
                else if (list[i] == '\'')
                {
                    // Quoted item: characters are copied until the closing quote, with a doubled
                    // quote inside read as one literal quote.
                    StringBuilder text = new StringBuilder();
                    // Starts one position past the opening quote; every exit leaves i just past
                    // the closing quote or throws.
                    for (i++; ; i++)
                    {
                        if (i >= list.Length)
                        {
                            // A quote left open to the end of the input throws FormatException
                            // rather than producing an unterminated SQL literal.
                            throw new FormatException("Unterminated text value in list.");
                        }
                        if (list[i] == '\'')
                        {
                            // A doubled quote is an escaped quote. One quote is appended, and the
                            // increment here plus the loop's own step move past both halves.
                            if (i + 1 < list.Length && list[i + 1] == '\'')
                            {
                                text.Append('\'');
                                i++;
                                continue;
                            }
                            // Single closing quote: step past it and end the item.
                            i++;
                            break;
                        }
                        text.Append(list[i]);
                    }
                    // The unescaped text has its quotes doubled again, so each produced literal is
                    // closed by exactly one quote whatever the caller wrote.
                    items.Add("'" + text.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    // Unquoted item: everything up to the next comma is taken, including trailing
                    // spaces, and must parse as a whole number.
                    int start = i;
                    while (i < list.Length && list[i] != ',')
                    {
                        i++;
                    }
                    // NumberStyles.Integer allows surrounding whitespace and a leading sign, so "
                    // -7 " parses to -7. Letters or a decimal point throw FormatException, and
                    // values beyond the long range throw OverflowException.
                    long number = long.Parse(list.Substring(start, i - start), NumberStyles.Integer, CultureInfo.InvariantCulture);
                    // Printing the parsed number back with the invariant culture means only digits
                    // and an optional minus sign reach the SQL text.
                    items.Add(number.ToString(CultureInfo.InvariantCulture));
                }
            }
            // Items are joined with bare commas, so the result fits directly inside IN ( ).
            return string.Join(",", items);
        }

        private string ConverDateAsPerInputCore(DateTime date)
        {
            string returnDate = string.Empty;
            // Values at midnight, with hour, minute and second all 0, are written date-only as
            // MM-dd-yyyy. Milliseconds are not checked, so a value half a second past midnight is
            // still treated as midnight.
            if ((date.Hour.Equals(0) && date.Minute.Equals(0) && date.Second.Equals(0)))
            {
                returnDate = date.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
            }
            else
            {
                // Any other time uses the invariant culture's general date and time pattern, which
                // includes the time.
                returnDate = date.ToString(CultureInfo.InvariantCulture);
            }
            return returnDate;
        }

        #region Query Methods

        

        /// <summary>
        /// Gets the total count of Road Relay reports.
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfRoadRelayReports()
        {
            // Tables are checked in this order, and the order decides which count is returned.
            string[] tableList = new string[] 
            {
                "RoadRelay_Change_Report_Table",
                "RoadRelay_Fault_Table",
                "RoadRelay_Features_and_Parameters_Table",
                "RoadRelay_Sudden_Decel_Table",
                "RoadRelay_Trip_Table",
                "RoadRelay_Trip_Snapshot_Table"
            };
            string sqlString = string.Empty;
            int totalReports = 0;

            // Returns the count of the first table that has any rows, not a total. With 0 change
            // reports and 4 faults it returns 4 and never queries the remaining tables.
            for (int i = 0; i < tableList.Length; i++)
            {
                sqlString = "SELECT COUNT(*) FROM " + tableList[i];
                try
                {
                    SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(sqlString);

                    while (resultSet.Read())
                    {
                        // COUNT(*) yields one row, so this assignment runs once per table.
                        totalReports = resultSet.GetInt32(0);
                    }
                    // A zero count moves on to the next table rather than returning.
                    if (totalReports > 0)
                    {
                        return totalReports;
                    }
                }
                catch (Exception e)
                {
                    // A failing table is logged and skipped, and the loop moves on to the next
                    // one.
                    LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetNumberOfEngineReports caught an exception:" + e.Message + e.TargetSite);

                    LoggingManager.Logger.WriteLogToFile();
                }


            }
            //if an error is encountered, zero is returned
            return 0;

        }


        /// <summary>
        /// This function gets the last 10 reports based 
        /// on the report type passed as a parameters.
        /// </summary>
        /// <param name="reportType">Type of report data</param>
        /// <param name="reportList">List of elements with 10 reports saved</param>
        /// <returns>Report Query Status</returns>
        public ReportQueryStatus GetLastTenReports(TypesOfRoadRelayData reportType, ref object reportList)
        {
            string tableName = "";
            string columnName = "";
            string query = string.Empty;
            // Every case overwrites this value, and the default case throws, so the initial
            // Success is never returned unchanged.
            ReportQueryStatus status = ReportQueryStatus.Success;

            try
            {
                // Each case selects the ten highest ids in descending order, so the newest ten by
                // id come first. Because the query uses SELECT *, the readers' ordinal reads
                // depend on each table's column order placing the binary payload at position 4.
                switch (reportType)
                {
                    // Change list report
                    case TypesOfRoadRelayData.ChangeReport:
                        tableName = "RoadRelay_Change_Report_Table";
                        columnName = "FnP_ID";
                        // The change reader always decodes payloads and refreshes unit ids.
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + columnName + " DESC";
                        List<RoadRelayChangeFeature> changeList = null;
                        status = GetChangeReportList(query, ref changeList);
                        if (status == ReportQueryStatus.Success)
                        {
                            // reportList is set only on Success. On No_Data, the caller's object is left
                            // unchanged.
                            reportList = changeList;
                        }

                        break;

                    // Fault report
                    case TypesOfRoadRelayData.Fault:
                        tableName = "RoadRelay_Fault_Table";
                        columnName = "Fault_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + columnName + " DESC";
                        List<RoadRelayFault> faultList = null;
                        // Fault, feature, sudden decel and trip cases all pass updateDevice true,
                        // so every payload is decoded.
                        status = GetFaultReportList(query, true, ref faultList);

                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = faultList;
                        }
                        break;

                    // Feature and Parameter report
                    case TypesOfRoadRelayData.FeatureParameter:
                        // fill feature reports from the RoadRelay features reports
                        tableName = "RoadRelay_Features_and_Parameters_Table";
                        // Orders by FnP_ID, the same id column the change report table uses.
                        columnName = "FnP_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + columnName + " DESC";
                        List<RoadRelayFeatureParameters> featureList = null;
                        status = GetFeatureReportList(query, true, ref featureList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = featureList;
                        }
                        break;

                    // Sudden Decel report
                    case TypesOfRoadRelayData.SuddenDecel:
                        tableName = "RoadRelay_Sudden_Decel_Table";
                        columnName = "Sudden_Decel_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + columnName + " DESC";
                        List<RoadRelaySuddenDecel> suddenList = null;
                        status = GetSuddenDecelReportList(query, true, ref suddenList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = suddenList;
                        }
                        break;

                    // Trip report
                    case TypesOfRoadRelayData.Trip:
                        tableName = "RoadRelay_Trip_Table";
                        // Regular and snapshot trips both order by Trip_ID.
                        columnName = "Trip_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + columnName + " DESC";
                        List<RoadRelayTrip> tripList = null;
                        status = GetTripReportList(query, true, ref tripList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = tripList;
                        }
                        break;
                    // Snapshot trip report
                    case TypesOfRoadRelayData.SnapShotTrip:
                        tableName = "RoadRelay_Trip_Snapshot_Table";
                        columnName = "Trip_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + columnName + " DESC";
                        List<RoadRelayTrip> shapTripList = null;
                        status = GetTripReportList(query, true, ref shapTripList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = shapTripList;
                        }
                        break;
                    default:
                        // Thrown inside the try, so an unsupported type is logged and rethrown
                        // like a query failure.
                        throw new ArgumentOutOfRangeException("type");

                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "From QueryReportData.cs: GetLastTenReports caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            // When a reader returns No_Data, reportList is not assigned, so the caller's object
            // stays as it was passed in.
            return status;
        }

        /// <summary>
        /// This function gets the feature report list based on
        /// the query string that is passed into the function.
        /// </summary>
        /// <param name="query">Database query to match</param>
        /// <param name="updateDevice">Update device flag to check if device info needs to be updated</param>
        /// <param name="featureData">List to store engine feature list.</param>
        /// <returns>Status of the database query.</returns>
        public ReportQueryStatus GetFeatureReportList(string query, bool updateDevice, ref List<RoadRelayFeatureParameters> featureData)
        {
            // featureData is replaced first, so callers get a non-null list even when the query is
            // empty. If a row fails, the list holds the rows read before it.
            featureData = new List<RoadRelayFeatureParameters>();

            // An empty query returns Failed with an empty list and makes no database call.
            if (query.Length > 0)
            {
                try
                {
                    RoadRelayDeviceInformationStructure deviceInfo;
                    // Runs through the DatabaseOperations given to the constructor.
                    SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(query);


                    if (null != resultSet)
                    {
                        while (resultSet.Read())
                        {
                            RoadRelayFeatureParameters feature = new RoadRelayFeatureParameters();
                            // Conversion errors are logged by the catch and rethrown.
                            feature.VehicleId = Convert.ToInt32(resultSet["Vehicle_ID"]);
                            // The direct cast needs Version_Number to be text; a DBNull value
                            // throws InvalidCastException.
                            feature.VersionNumber = (string)resultSet["Version_Number"];
                            feature.RoadRelayFeatureId = Convert.ToInt32(resultSet["FnP_ID"]);
                            // The raw payload bytes are kept on every feature, whether or not
                            // updateDevice is set.
                            feature.RoadRelayFeatureData = (byte[])resultSet["FnP_Data"];
                            // The unboxing cast needs a non-NULL DateTime in FnP_Extract_Date.
                            feature.ExtractDate = (DateTime)resultSet["FnP_Extract_Date"];
                            if (updateDevice)
                            {
                                // Ordinal 4 is taken to be the payload column, and every explicit
                                // SELECT in this class lists FnP_Data fifth. The shared m_ByteData
                                // field is overwritten on every row and by the other readers.
                                m_ByteData = (byte[])resultSet.GetSqlBinary(4);
                                // The row's version text selects how the formatter decodes the
                                // bytes. new Version throws on text that is not a version, which
                                // aborts the whole list.
                                feature.RoadRelayBinaryFeatureData = (RoadRelayBinaryFeatureData)m_Formatter.FromByteArray(m_ByteData, new Version(feature.VersionNumber));
                                // The decoded device info gets the vehicle name as its unit id and
                                // is stored back on the decoded payload.
                                deviceInfo = this.UpdateDeviceInfo(feature.RoadRelayBinaryFeatureData.DeviceInformation, feature.VehicleId);
                                feature.RoadRelayBinaryFeatureData.DeviceInformation = deviceInfo;
                            }
                            featureData.Add(feature);
                        }
                    }

                    //update query status if no data is queried
                    if (featureData.Count == 0)
                    {
                        // Rows matched nothing; the caller still receives the empty list.
                        return ReportQueryStatus.No_Data;
                    }
                    else
                    {
                        return ReportQueryStatus.Success;
                    }
                }
                catch (Exception e)
                {
                    LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "QueryReportData->GetFeatureReportList() caught an exception:" + e.Message + e.StackTrace);

                    LoggingManager.Logger.WriteLogToFile();
                    throw;
                }
            }
            else
            {
                return ReportQueryStatus.Failed;
            }
        }

        /// <summary>
        /// This function gets the fault report list based on
        /// the query string that is passed into the function.
        /// </summary>
        /// <param name="query">Database query to match</param>
        /// <param name="updateDevice">Update device flag to check if device info needs to be updated</param>
        /// <param name="faultList">List to store fault records</param>
        /// <returns>Status of the database query</returns>
        public ReportQueryStatus GetFaultReportList(string query, bool updateDevice, ref List<RoadRelayFault> faultList)
        {
            // faultList is replaced before anything else, so callers always get a non-null list
            // back.
            faultList = new List<RoadRelayFault>();

            // An empty query returns Failed without a database call.
            if (query.Length > 0)
            {
                try
                {
                    SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(query);

                    RoadRelayFault fault;
                    while (resultSet.Read())
                    {
                        fault = new RoadRelayFault();
                        // Read by ordinal, so queries must list Fault_ID, Vehicle_ID,
                        // Version_Number, Fault_Extract_Date and Fault_Data in that order. Every
                        // explicit fault SELECT in this class does.
                        fault.FaultId = resultSet.GetInt32(0);
                        fault.VehicleId = resultSet.GetInt32(1);
                        fault.VersionNumber = resultSet.GetString(2);
                        fault.ExtractDate = resultSet.GetDateTime(3);

                        if (updateDevice)
                        {
                            // Payload bytes go through the shared m_ByteData field and are decoded
                            // by the version read from the same row.
                            m_ByteData = (byte[])resultSet.GetSqlBinary(4);
                            fault.RoadRelayBinaryFaultData = (RoadRelayBinaryFaultData)m_Formatter.FromByteArray(m_ByteData, new Version(fault.VersionNumber));
                            // Fault payloads keep their device info in RoadRelayDeviceInfo rather
                            // than DeviceInformation; the vehicle name is written into it as the
                            // unit id.
                            RoadRelayDeviceInformationStructure deviceInfo = this.UpdateDeviceInfo(fault.RoadRelayBinaryFaultData.RoadRelayDeviceInfo, fault.VehicleId);
                            fault.RoadRelayBinaryFaultData.RoadRelayDeviceInfo = deviceInfo;
                        }
                        // Faults are added in read order, decoded or not depending on
                        // updateDevice.
                        faultList.Add(fault);
                    }

                    //update query status if no data is queried
                    if (faultList.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    else
                    {
                        return ReportQueryStatus.Success;
                    }
                }
                catch (Exception e)
                {
                    LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "QueryReportData->GetFaultReportList() caught an exception:" + e.Message + e.StackTrace);

                    LoggingManager.Logger.WriteLogToFile();
                    throw;
                }
            }
            else
            {
                return ReportQueryStatus.Failed;
            }
        }

        /// <summary>
        /// This function gets the trip report list based on
        /// the query string that is passed into the function.
        /// </summary>
        /// <param name="query">Database query to match</param>
        /// <param name="updateDevice">Update device flag to check if device info needs to be updated</param>
        /// <param name="tripList">List to store trip records</param>
        /// <returns>Status of the database query</returns>
        public ReportQueryStatus GetTripReportList(string query, bool updateDevice, ref List<RoadRelayTrip> tripList)
        {
            // tripList is replaced first, so callers get a non-null list even for an empty query.
            tripList = new List<RoadRelayTrip>();

            // An empty query returns Failed without a database call.
            if (query.Length > 0)
            {
                try
                {
                    SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(query);

                    RoadRelayTrip trip;
                    while (resultSet.Read())
                    {
                        trip = new RoadRelayTrip();

                        // Get the vehicle id of the result
                        trip.VehicleId = resultSet.GetInt32(1);
                        // Ordinal 0 (Trip_ID) is not read. Ordinals 1 to 3 must be vehicle id,
                        // version and extract date.
                        trip.VersionNumber = resultSet.GetString(2);
                        trip.ExtractDate = resultSet.GetDateTime(3);

                        if (updateDevice)
                        {
                            // Get the root element binary data
                            m_ByteData = (byte[])resultSet.GetSqlBinary(4);
                            // Decoding uses the shared formatter and the row's own version text.
                            trip.BinaryTripData = (RoadRelayBinaryTripData)m_Formatter.FromByteArray(m_ByteData, new Version(trip.VersionNumber));

                            // Update the unit id based on the vehicle number
                            RoadRelayDeviceInformationStructure deviceInfo = this.UpdateDeviceInfo(trip.BinaryTripData.DeviceInformation, trip.VehicleId);
                            // The decoded device info, with the vehicle name as its unit id, is
                            // stored back on the trip data.
                            trip.BinaryTripData.DeviceInformation = deviceInfo;
                        }
                        tripList.Add(trip);
                    }

                    //update query status if no data is queried
                    if (tripList.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    else
                    {
                        return ReportQueryStatus.Success;
                    }
                }
                
                catch (Exception e)
                {
                    LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "QueryReportData->GetTripReportList() caught an exception:" + e.Message + e.StackTrace);

                    LoggingManager.Logger.WriteLogToFile();
                    throw;
                }
            }
            else
            {
                return ReportQueryStatus.Failed;
            }
        }

        /// <summary>
        /// This function gets the sudden decel report list based on
        /// the query string that is passed into the function. 
        /// </summary>
        /// <param name="query">Database query to match.</param>
        /// <param name="updateDevice">Update device flag to check if device info needs to be updated.</param>
        /// <param name="sdList">Sudden decel list to fill records.</param>
        /// <returns>Status of the database query.</returns>
        public ReportQueryStatus GetSuddenDecelReportList(string query, bool updateDevice, ref List<RoadRelaySuddenDecel> sdList)
        {
            // sdList is replaced first, so callers get a non-null list whatever happens next.
            sdList = new List<RoadRelaySuddenDecel>();

            // An empty query returns Failed without a database call.
            if (query.Length > 0)
            {
                try
                {
                    SqlCeResultSet resultSet = null;

                    resultSet = this.m_DatabaseOperations.ExecuteQuery(query);

                    while (resultSet.Read())
                    {
                        // Initialize 
                        RoadRelaySuddenDecel sudden = new RoadRelaySuddenDecel();
                        // Ordinals 0 to 3 are the sudden decel id, vehicle id, version and extract
                        // date, matching every explicit sudden decel SELECT in this class.
                        sudden.RoadRelaySuddenDecelId = resultSet.GetInt32(0);
                        sudden.VehicleId = resultSet.GetInt32(1);
                        sudden.VersionNumber = resultSet.GetString(2);
                        sudden.ExtractDate = resultSet.GetDateTime(3);
                        if (updateDevice)
                        {
                            // Ordinal 4 must be Sudden_Decel_Data; the bytes pass through the
                            // shared m_ByteData field.
                            m_ByteData = (byte[])resultSet.GetSqlBinary(4);
                            sudden.BinarySuddenDecelData = (RoadRelayBinarySuddenDecelData)m_Formatter.FromByteArray(m_ByteData, new Version(sudden.VersionNumber));
                            // The vehicle name replaces the unit id in the decoded device info.
                            RoadRelayDeviceInformationStructure deviceInfo = this.UpdateDeviceInfo(sudden.BinarySuddenDecelData.DeviceInformation, sudden.VehicleId);
                            sudden.BinarySuddenDecelData.DeviceInformation = deviceInfo;
                        }
                        sdList.Add(sudden);
                    }

                    //update query status if no data is queried
                    if (sdList.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    else
                    {
                        return ReportQueryStatus.Success;
                    }
                }
                
                catch (Exception e)
                {
                    LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "QueryReportData->GetSuddenDecelReportList() caught an exception:" + e.Message + e.StackTrace);

                    LoggingManager.Logger.WriteLogToFile();
                    throw;
                }
            }
            else
            {
                return ReportQueryStatus.Failed;
            }
        }

        /// <summary>
        /// This function gets the change report list based on
        /// the query string that is passed into the function.
        /// </summary>
        /// <param name="query">Database query to match.</param>
        /// <param name="changeList">Change list to fill records.</param>
        /// <returns>Status of the database query.</returns>
        public ReportQueryStatus GetChangeReportList(string query, ref List<RoadRelayChangeFeature> changeList)
        {
            // Unlike the other readers, changeList is assigned only after this check. For an empty
            // query the caller's variable is left as passed and Failed is returned.
            if (query.Length > 0)
            {
                try
                {
                    // From here the caller holds a fresh list, filled row by row, and it is kept
                    // even if a later row throws.
                    changeList = new List<RoadRelayChangeFeature>();
                   
                    RoadRelayChangeFeature changefeature = new RoadRelayChangeFeature();
                    SqlCeResultSet resultSet = this.m_DatabaseOperations.ExecuteQuery(query);

                    while (resultSet.Read())
                    {
                        changefeature = new RoadRelayChangeFeature();
                        // Ordinals 0 to 3 are the change id, vehicle id, version and extract date.
                        changefeature.Change_Id = resultSet.GetInt32(0);
                        changefeature.VehicleId = resultSet.GetInt32(1);
                        changefeature.VersionNumber = resultSet.GetString(2);
                        changefeature.ExtractDate = resultSet.GetDateTime(3);
                        // The payload is read whole.
                        m_ByteData = (byte[])resultSet.GetSqlBinary(4);
                        // Every row is decoded with the version from the same row; there is no
                        // updateDevice switch in this reader.
                        changefeature.BinaryChangeData = (RoadRelayBinaryChangeData)m_Formatter.FromByteArray(m_ByteData, new Version(changefeature.VersionNumber));
                       // The vehicle name is written into the decoded device info as its unit id.
                       RoadRelayDeviceInformationStructure deviceInfo = this.UpdateDeviceInfo(changefeature.BinaryChangeData.DeviceInformation, changefeature.VehicleId);
                        changefeature.BinaryChangeData.DeviceInformation = deviceInfo;
                       
                        changeList.Add(changefeature);
                    }

                    // Status depends only on whether any row was read.
                    if (changeList.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    else
                    {
                        return ReportQueryStatus.Success;
                    }
                }

                catch (Exception e)
                {
                    LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "QueryRoadRelayReportData->GetChangeReportList() caught an exception:" + e.Message + e.StackTrace);

                    LoggingManager.Logger.WriteLogToFile();
                    throw;
                }
            }
            else
            {
                return ReportQueryStatus.Failed;
            }
        }

        /// <summary>
        /// This function queries the data base and gets the Trip group data.
        /// </summary>
        /// <param name="tripGroupData">Returns trip group data.</param>
        /// <returns>Returns Query status.</returns>
        public ReportQueryStatus GetTripGroupData(ref ObservableCollection<TripGroup> tripGroupData)
        {
            // tripGroupData is replaced first, so callers get a non-null collection even on
            // failure.
            tripGroupData = new ObservableCollection<TripGroup>();
            try
            {
                // Vehicle_Ids holds a group's member ids as text. Membership is decided by
                // looking up each vehicle id among its comma-separated ids.
                string query = "SELECT Group_Id, Group_Name, Vehicle_Ids FROM Trip_Group_Table";
                TripGroup tripGroup;
                Vehicle vehicle;
                ObservableCollection<Vehicle> vehicleCollection;
                List<Vehicle> vehicleList = new List<Vehicle>();
                // This calls the static GetAllVehicle of QueryReportData, not the one in this
                // class, and its returned status is not checked.
                QueryReportData.GetAllVehicle(ref vehicleList);

                SqlCeCommand comm = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                // Runs directly on ReportManager.Instance.DatabaseConnection.
                SqlCeResultSet resultSet = comm.ExecuteResultSet(ResultSetOptions.None);

                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        // A fresh collection per group, so groups never share a collection.
                        vehicleCollection = new ObservableCollection<Vehicle>();
                        string idCollection = resultSet.GetString(2);
                        
                        // A group whose id text is empty gets an empty vehicle collection.
                        if (idCollection.Length > 0)
                        { 
                        // Check which all vehicles are in TripGroup and update their IsChecked property
                   
                            foreach (var item in vehicleList)
                            {
                                vehicle = item;
                                // Every known vehicle is added to the group's collection, checked
                                // or not; membership only sets IsChecked. Ids are compared as
                                // exact strings after splitting, with no trimming. Text "3,7" with
                                // vehicles 3, 5 and 7 checks 3 and 7 and adds all three, but in
                                // "3, 7" the item " 7" would not match 7.
                                if (Array.IndexOf(idCollection.Split(','), item.VehicleId.ToString()) >= 0)
                                {
                                vehicle.IsChecked = true;
                                }
                                
                                    vehicleCollection.Add(vehicle);
                                    
                             }
                         }
                        // Ordinal 0 is the group id and ordinal 1 the group name.
                        tripGroup = new TripGroup(resultSet.GetInt32(0), resultSet.GetString(1), vehicleCollection);
                        tripGroupData.Add(tripGroup);
                    }
                }
                // Success is returned even when the table holds no groups.
                return ReportQueryStatus.Success;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "QueryReportData->GetTripGroupData() caught an exception:" + e.Message + e.StackTrace);

                LoggingManager.Logger.WriteLogToFile();
                // Failures are logged and reported as Failed, leaving whatever groups were added
                // before the error.
                return ReportQueryStatus.Failed;
            }
        }

        /// <summary>
        /// This function gets the Trip template data.
        /// </summary>
        /// <param name="tripTemplateData">Returns Trip template data.</param>
        /// <returns>Query status.</returns>
        public ReportQueryStatus GetTripTemplateData(ref ObservableCollection<TripTemplate> tripTemplateData)
        {
            // tripTemplateData is replaced first, so callers get a non-null collection even on
            // failure.
            tripTemplateData = new ObservableCollection<TripTemplate>();
            try
            {
                TripTemplate tripTemplate;
                ObservableCollection<TripTemplateParameter> tripTemplateCollection;
                SystemName systemName;
                // Get all the system names for trip parameters.
                SystemName[] tripParameterSortOrder = ReportManager.Instance.TripParameterList;

                SystemName[] calculatedTripParameterList = ReportManager.Instance.CalculatedTripParameterList;

                TripTemplateParameter templateParameter;
                // Combine calculated and regular trip parameters.
                SystemName[] tripParameterList = new SystemName[tripParameterSortOrder.Length + calculatedTripParameterList.Length];
                // Calculated parameters come first, then the regular ones. With 2 calculated and 5
                // regular, the 7-entry array holds the calculated ones at 0 and 1 and the regular
                // ones at 2 to 6. This order becomes the order of every template's parameter
                // collection.
                Array.Copy(calculatedTripParameterList, 0, tripParameterList, 0, calculatedTripParameterList.Length);
                Array.Copy(tripParameterSortOrder, 0, tripParameterList, calculatedTripParameterList.Length, tripParameterSortOrder.Length);

                string query = "SELECT Template_Id, Template_Name, Template_Trip_Parameters FROM " + " Trip_Template_Table";

                // Read all the templates from database.
                SqlCeCommand command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                // Runs directly on ReportManager.Instance.DatabaseConnection.
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);

                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        tripTemplateCollection = new ObservableCollection<TripTemplateParameter>();
                        // Template_Trip_Parameters holds the selected parameter numbers as text,
                        // and each SystemName's integer value is looked up among its comma-separated ids.
                        string idCollection = resultSet.GetString(2);
                        // A template with empty parameter text gets an empty collection rather
                        // than a full unselected one.
                        if (idCollection.Length > 0)
                        {
                            foreach (var item in tripParameterList)
                            {
                                systemName = item;
                                // Text "1,4" selects the parameters whose values are 1 and 4,
                                // while every other parameter is still added unselected. Items are
                                // not trimmed, so spaces after commas prevent a match.
                                if (Array.IndexOf(idCollection.Split(','), ((int)systemName).ToString()) >= 0)
                                {
                                    // The display label comes from the resource file, keyed by the
                                    // enum member name.
                                    templateParameter = new TripTemplateParameter(item, ReportManager.Instance.ResourceFile.GetString(item.ToString()));
                                    templateParameter.IsSelected = true;
                                }
                                else
                                {
                                    // Unselected parameters get the same label and keep IsSelected
                                    // at its default.
                                    templateParameter = new TripTemplateParameter(item, ReportManager.Instance.ResourceFile.GetString(item.ToString()));
                                }
                                tripTemplateCollection.Add(templateParameter);
                            }
                        }
                        // Ordinal 0 is the template id and ordinal 1 the template name.
                        tripTemplate = new TripTemplate(resultSet.GetInt32(0), resultSet.GetString(1), tripTemplateCollection);
                        tripTemplateData.Add(tripTemplate);
                    }
                }
                
                // Success is returned even when no templates exist.
                return ReportQueryStatus.Success;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogLevelWarning, "QueryReportData->GetTripTemplateData() caught an exception:" + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                // Failures are logged and reported as Failed, keeping any templates added before
                // the error.
                return ReportQueryStatus.Failed;
            }
        }

        #endregion // Query Methods
    }
}
