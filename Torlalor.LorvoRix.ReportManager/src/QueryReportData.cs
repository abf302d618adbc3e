using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data;
using System.Globalization;
using Torlalor.LorvoRix.Common.Logging;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using System.Collections.ObjectModel;
using System.Windows;
using System.Text;
using Torlalor.LorvoRix.ReportManager.Properties;
using MultilingualFramework.ViewModels;



namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Responsible for query/update/delete of data which is seen in reports in the reportmanager
    /// </summary>
    public class QueryReportData
    {
        /// <summary>
        /// Query gateway taken from the constructor; every ExecuteQuery call in this class goes
        /// through it, while the methods that build their own SqlCeCommand use
        /// ReportManager.Instance.DatabaseConnection or a passed connection and bypass it.
        /// </summary>
        private DatabaseOperations m_DatabaseOperations;
        /// <summary>
        /// One formatter per instance, reused by every parsing method to turn a row's binary column
        /// into its typed payload; GetAllTripsList declares a local formatter with the same name,
        /// which hides this field inside that method.
        /// </summary>
        private BinaryFormatter m_Formatter = new BinaryFormatter();
        /// <summary>
        /// Scratch buffer holding the binary column of the row being decoded; each parser
        /// overwrites it for every row, so two report reads running at the same time on one
        /// instance would share it.
        /// </summary>
        private byte[] m_ByteData;
        /// <summary>
        /// Static cache of Vehicle_Table rows keyed by Vehicle_ID and shared by every instance; it
        /// stays null until GetAllVehicles runs, which the VehicleData getter triggers on first
        /// access.
        /// </summary>
        private static Dictionary<int, Vehicle> m_VehicleData;

        /// <summary>
        /// Stores the operations object used for every ExecuteQuery call; the overloads that take
        /// an operations argument are handed this object by their shorter forms.
        /// </summary>
        public QueryReportData(DatabaseOperations operations)
        {
            m_DatabaseOperations = operations;
        }

        /// <summary>
        /// Tells GetCompany, GetVehiclesForCompany and GetFleetListByCompany which Company_Table
        /// column the search text is compared with; the numeric values serve only as switch labels
        /// here, never as column positions.
        /// </summary>
        public enum CompanyColumns
        {
            CompanyId = 0,
            CompanyName = 1,
        }

        /// <summary>
        /// Tells GetCountByType what to count; AllDataRecordsCount adds up four report tables
        /// instead of counting one.
        /// </summary>
        public enum CountColumns
        {
            FleetCount = 0,
            SubfleetCount = 1,
            VehicleCount = 2,
            AllDataRecordsCount = 3,
        }

        /// <summary>
        /// Tells the fleet searches whether the search text is matched against Fleet_ID or
        /// Fleet_Name.
        /// </summary>
        public enum FleetColumns
        {
            FleetId = 0,
            FleetName = 1,
        }

        /// <summary>
        /// Selects the column for subfleet searches; FleetId has a case only in GetSubFleet, while
        /// GetVehicleListBySubfleet throws for it and GetVehiclesForSubFleet builds no query text
        /// for it.
        /// </summary>
        public enum SubFleetColumns
        {
            SubfleetId = 0,
            SubfleetName = 1,
            FleetId = 2,
        }

        /// <summary>
        /// Selects the vehicle column for searches; GetVehicles and GetRRVehicles handle all five
        /// values, while most of the IN-list report methods throw for anything other than VehicleId
        /// and VehicleName.
        /// </summary>
        public enum VehicleColumns
        {
            VehicleId = 0,
            VehicleName = 1,
            EngineSerialNumber = 2,
            EngineModel = 3,
            CalibrationVersion = 4,
        }

        #region VehicleInformation

        //Method to get superstructure of Fleet Management
        public List<FleetManagementSuperStructure> GetFleetManagementStructure()
        {
            string query = string.Empty;
            FleetManagementSuperStructure fleetManagementData;
            string vehicleVersion = string.Empty;
            string vehiclepasswword = string.Empty;
            try
            {
                // First pass: an inner join over all four tables yields one row per vehicle, with
                // its company, fleet and subfleet ids and names, so subfleets without vehicles
                // drop out here and are picked up by the second pass.
                query = "SELECT Company_Table.Company_ID, Company_Table.Company_Name, Fleet_Table.Fleet_ID, Fleet_Table.Fleet_Name, Subfleet_Table.Subfleet_ID, Subfleet_Table.Subfleet_Name, Vehicle_Table.Vehicle_ID, Vehicle_Table.Vehicle_Name, Vehicle_Table.Engine_Serial_Number, Vehicle_Table.Engine_Model, Vehicle_Table.Calibration_Version,Subfleet_Table.Password,Fleet_Table.Password FROM Company_Table INNER JOIN Fleet_Table ON Company_Table.Company_ID = Fleet_Table.Company_ID INNER JOIN Subfleet_Table ON Fleet_Table.Fleet_ID = Subfleet_Table.Fleet_ID INNER JOIN Vehicle_Table ON Subfleet_Table.Subfleet_ID = Vehicle_Table.Subfleet_ID";
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                List<FleetManagementSuperStructure> superStructureData = new List<FleetManagementSuperStructure>();
                // Each row becomes one FleetManagementSuperStructure in the order the database
                // returns them, because the query has no ORDER BY.
                while (resultSet.Read())                                        
                {                    
                    // Column 11 is Subfleet_Table.Password and column 12 is Fleet_Table.Password;
                    // either can be NULL, and GetString throws on a NULL, so each one becomes an
                    // empty string first.
                    if(resultSet.IsDBNull(11))
                    {
                        vehiclepasswword = string.Empty;
                    }
                    else
                    {
                        vehiclepasswword = resultSet.GetString(11);
                    }
                    if(resultSet.IsDBNull(12))
                    {
                        vehicleVersion = string.Empty;
                    }
                    else
                    {
                        vehicleVersion = resultSet.GetString(12);
                    }

                    // Columns 0 to 10 are read by position in the SELECT order above, then the
                    // subfleet password and the fleet password are passed as the last two
                    // arguments; columns 7 to 10 use GetString, so a NULL vehicle name, serial
                    // number, model or calibration throws, and the method returns null.
                    fleetManagementData = new FleetManagementSuperStructure(resultSet.GetInt32(0), resultSet.GetString(1), resultSet.GetInt32(2), resultSet.GetString(3), resultSet.GetInt32(4), resultSet.GetString(5), resultSet.GetInt32(6), resultSet.GetString(7), resultSet.GetString(8), resultSet.GetString(9),resultSet.GetString(10), vehiclepasswword,vehicleVersion);                    
                    superStructureData.Add(fleetManagementData);
                }
                // Second pass lists every subfleet with its company and fleet, so the subfleets
                // skipped by the first pass for having no vehicles can be found.
                query = "SELECT Company_Table.Company_ID, Company_Table.Company_Name, Fleet_Table.Fleet_ID, Fleet_Table.Fleet_Name, Subfleet_Table.Subfleet_ID, Subfleet_Table.Subfleet_Name FROM Company_Table INNER JOIN Fleet_Table ON Company_Table.Company_ID = Fleet_Table.Company_ID INNER JOIN Subfleet_Table ON Fleet_Table.Fleet_ID = Subfleet_Table.Fleet_ID";
                resultSet = m_DatabaseOperations.ExecuteQuery(query);
                while (resultSet.Read())
                {
                    // The subfleet id comes from the database as an integer and is added without
                    // quotes; one extra query runs per subfleet, so a database with N subfleets
                    // sends N+2 queries in total.
                    string vehicleQuery = "SELECT Vehicle_Table.Vehicle_ID, Vehicle_Table.Vehicle_Name, Vehicle_Table.Engine_Serial_Number, Vehicle_Table.Engine_Model, Vehicle_Table.Calibration_Version FROM Vehicle_Table WHERE Subfleet_ID = " + resultSet.GetInt32(4);
                    // Only HasRows is tested; the vehicle rows of this inner query are never read.
                    if (!m_DatabaseOperations.ExecuteQuery(vehicleQuery).HasRows)
                    {
                        // A subfleet with no vehicles gets a placeholder entry with vehicle id 0,
                        // the localized Fleet_Empty text as the vehicle name and empty strings for
                        // the other five values, so the empty subfleet still shows up in the
                        // returned list.
                        fleetManagementData = new FleetManagementSuperStructure(resultSet.GetInt32(0), resultSet.GetString(1), resultSet.GetInt32(2), resultSet.GetString(3), resultSet.GetInt32(4), resultSet.GetString(5), 0, CommonViewModel.GetLocalizedContent("Fleet_Empty"), string.Empty, string.Empty, string.Empty,string.Empty,string.Empty);
                        superStructureData.Add(fleetManagementData);
                    }

                }

                // The vehicle entries come first in the list, followed by the placeholders for
                // empty subfleets.
                return superStructureData;
            }
            catch (Exception exp1)
            {
                // A failure in either pass, including a NULL in a non-password text column, is
                // logged here, and the method then returns null rather than the partial list.
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFleetManagementStructure caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Returns every vehicle under one company, found through the company, fleet, subfleet and
        /// vehicle join; null on empty input or any error, and an empty list when the company has
        /// no vehicles or does not exist.
        /// </summary>
        public List<Vehicle> GetVehiclesForCompany(CompanyColumns searchColumn, string searchText)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehiclesForCompany : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            // Doubles each single quote so the value stays inside the quoted SQL literal; for
            // example A'B becomes A''B, which SQL reads back as A'B.
            searchText = searchText.Replace("'", "''");
            try
            {
                string whereClause = string.Empty;
                switch (searchColumn)
                {
                    // Company_ID is compared with a quoted literal, so the id arrives as text such
                    // as 12 and the database converts it for the comparison.
                    case CompanyColumns.CompanyId:
                    whereClause = "SELECT Vehicle_Table.Vehicle_ID, Vehicle_Table.Subfleet_ID, Vehicle_Table.Vehicle_Name, Vehicle_Table.Engine_Serial_Number, Vehicle_Table.Engine_Model, Vehicle_Table.Calibration_Version  FROM   Company_Table INNER JOIN Fleet_Table ON Company_Table.Company_ID = Fleet_Table.Company_ID INNER JOIN Subfleet_Table ON Fleet_Table.Fleet_ID = Subfleet_Table.Fleet_ID INNER JOIN Vehicle_Table ON Subfleet_Table.Subfleet_ID = Vehicle_Table.Subfleet_ID WHERE (Company_Table.Company_ID ='" + searchText + "')";                     
                    break;

                    case CompanyColumns.CompanyName:
                    whereClause = "SELECT Vehicle_Table.Vehicle_ID, Vehicle_Table.Subfleet_ID, Vehicle_Table.Vehicle_Name, Vehicle_Table.Engine_Serial_Number,Vehicle_Table.Engine_Model, Vehicle_Table.Calibration_Version FROM Company_Table INNER JOIN Fleet_Table ON Company_Table.Company_ID = Fleet_Table.Company_ID INNER JOIN Subfleet_Table ON Fleet_Table.Fleet_ID = Subfleet_Table.Fleet_ID INNER JOIN Vehicle_Table ON Subfleet_Table.Subfleet_ID = Vehicle_Table.Subfleet_ID WHERE (Company_Table.Company_Name ='" + searchText + "')"; 
                    break;
                }
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(whereClause);
                List<Vehicle> vehicleList = new List<Vehicle>();
                Vehicle tmpVehicle;
                // Columns are read by name in this loop, so the column order in the SELECT does
                // not matter here.
                while (resultSet.Read())
                {
                    tmpVehicle = new Vehicle();
                    tmpVehicle.VehicleName = resultSet["Vehicle_Name"].ToString();
                    // Convert.ToInt16 throws OverflowException for a Subfleet_ID above 32767; the
                    // catch below logs it and the whole call returns null.
                    tmpVehicle.SubFleetId = Convert.ToInt16(resultSet["Subfleet_ID"]);                    
                    tmpVehicle.VehicleName = resultSet["Vehicle_Name"].ToString();
                    tmpVehicle.EngineModel = resultSet["Engine_Model"].ToString();
                    tmpVehicle.EngineSerialNumber = resultSet["Engine_Serial_Number"].ToString();
                    tmpVehicle.CalibrationVersion = resultSet["Calibration_Version"].ToString();
                    vehicleList.Add(tmpVehicle);
                }
                return vehicleList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehiclesForCompany caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Returns the vehicles in every subfleet of one fleet, matched on Fleet_ID or Fleet_Name,
        /// with row mapping handed to SetVehicleInformation.
        /// </summary>
        public List<Vehicle> GetVehiclesForFleet(FleetColumns searchColumn, string searchText)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehiclesForFleet: input(s) are not valid. ");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            searchText = searchText.Replace("'", "''");
            try
            {
                string whereClause = string.Empty;
                switch (searchColumn)
                {
                    case FleetColumns.FleetId:
                     // Fleet_ID is compared with a quoted literal, the same way the company id is
                     // in GetVehiclesForCompany.
                     whereClause =  whereClause = "SELECT     Vehicle_Table.Vehicle_ID, Vehicle_Table.Subfleet_ID, Vehicle_Table.Vehicle_Name, Vehicle_Table.Engine_Serial_Number, Vehicle_Table.Engine_Model, Vehicle_Table.Calibration_Version   FROM         Vehicle_Table INNER JOIN Subfleet_Table ON Vehicle_Table.Subfleet_ID = Subfleet_Table.Subfleet_ID INNER JOIN Fleet_Table ON Subfleet_Table.Fleet_ID = Fleet_Table.Fleet_ID WHERE     (Fleet_Table.Fleet_ID='" + searchText + "')";                   
                     break;

                    case FleetColumns.FleetName:
                     whereClause = whereClause = "SELECT     Vehicle_Table.Vehicle_ID, Vehicle_Table.Subfleet_ID, Vehicle_Table.Vehicle_Name, Vehicle_Table.Engine_Serial_Number, Vehicle_Table.Engine_Model, Vehicle_Table.Calibration_Version  FROM         Vehicle_Table INNER JOIN Subfleet_Table ON Vehicle_Table.Subfleet_ID = Subfleet_Table.Subfleet_ID INNER JOIN Fleet_Table ON Subfleet_Table.Fleet_ID = Fleet_Table.Fleet_ID WHERE     (Fleet_Table.Fleet_Name='" + searchText + "')"; 
                     break;
                }

                // The result set goes straight to SetVehicleInformation, which returns null itself
                // for a null result set or a mapping error, so a null here does not always come
                // from this method's own catch.
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(whereClause);
                return SetVehicleInformation(resultSet);

            }
            catch (Exception exp1)
            {

                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehiclesForFleet caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Returns the vehicles of one subfleet by Subfleet_ID or Subfleet_Name;
        /// SubFleetColumns.FleetId has no case, so whereClause stays empty and the empty string is
        /// passed to ExecuteQuery.
        /// </summary>
        public List<Vehicle> GetVehiclesForSubFleet(SubFleetColumns searchColumn, string searchText)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehiclesForSubFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            searchText = searchText.Replace("'", "''");
            try
            {
                string whereClause = string.Empty;
                switch (searchColumn)
                {
                    case SubFleetColumns.SubfleetId:
                     // The join reaches Vehicle_Table through Subfleet_Table only, so no fleet or
                     // company row is needed for a vehicle to match.
                     whereClause = "SELECT Vehicle_Table.Vehicle_ID, Vehicle_Table.Subfleet_ID, Vehicle_Table.Vehicle_Name, Vehicle_Table.Engine_Serial_Number, Vehicle_Table.Engine_Model, Vehicle_Table.Calibration_Version  FROM   Subfleet_Table INNER JOIN Vehicle_Table ON Subfleet_Table.Subfleet_ID = Vehicle_Table.Subfleet_ID WHERE  (Subfleet_Table.Subfleet_ID='" + searchText + "')";                     
                     break;

                    case SubFleetColumns.SubfleetName:
                     whereClause = "SELECT Vehicle_Table.Vehicle_ID, Vehicle_Table.Subfleet_ID, Vehicle_Table.Vehicle_Name, Vehicle_Table.Engine_Serial_Number, Vehicle_Table.Engine_Model, Vehicle_Table.Calibration_Version  FROM   Subfleet_Table INNER JOIN Vehicle_Table ON Subfleet_Table.Subfleet_ID = Vehicle_Table.Subfleet_ID WHERE  (Subfleet_Table.Subfleet_Name ='" + searchText + "')";                    
                     break;
                }
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(whereClause);
                return SetVehicleInformation(resultSet);
            }
            catch (Exception exp1)
            {

                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehiclesForSubFleet caught an exception,exp = " + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }
        /// <summary>
        /// Looks the vehicle up on the application-wide connection held by ReportManager.Instance.
        /// </summary>
        public Vehicle GetVehicleByEngineSerialNumber(string esn)
        {
            return GetVehicleByEngineSerialNumber(esn, ReportManager.Instance.DatabaseConnection);
        }

        /// <summary>
        /// Looks up a vehicle by engine serial number on the given connection; bad input, no match
        /// and errors all give a new default Vehicle rather than null, so callers cannot tell those
        /// cases apart from the result alone.
        /// </summary>
        public Vehicle GetVehicleByEngineSerialNumber(string esn, SqlCeConnection connection)
        {
            // Input is checked before demo mode, so an empty serial number returns an empty
            // Vehicle even when demo mode is on.
            if (esn == null || esn.Length == 0 || connection == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehicleByEngineSerialNumber input is not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return new Vehicle();
            }
            // In demo mode the database is not queried, and the demo vehicle from ReportManager is
            // returned for any serial number.
            if (ReportManager.Instance.DemoMode)
            {
                return ReportManager.Instance.DemoVehicle;
            }
            esn = esn.Replace("'", "''");
            try
            {
                // Builds its own command on the passed connection instead of using
                // m_DatabaseOperations; the connection is not opened here, unlike in GetVehicles,
                // which opens it when needed.
                SqlCeCommand command = new SqlCeCommand("SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM Vehicle_Table WHERE (Engine_Serial_Number='" + esn + "')", connection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                Vehicle vehicle = new Vehicle();
                if (resultSet != null)
                {
                    // If several rows share the serial number, each one overwrites the previous
                    // and the last row read wins; with no rows the default Vehicle created above
                    // is returned.
                    while (resultSet.Read())
                    {
                        vehicle = new Vehicle();
                        // Positions follow the SELECT: 0 id, 1 subfleet id, 2 name, 3 serial
                        // number, 4 model, 5 calibration; a NULL in a text column makes GetString
                        // throw, and the catch then returns a default Vehicle.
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
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehicleByEngineSerialNumber caught an exception. Exp = " + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }

            return new Vehicle();
        }

        /// <summary>
        /// Looks up the road relay vehicle on ReportManager's application-wide connection.
        /// </summary>
        public Vehicle GetRRVehicleByEngineSerialNumber(string esn)
        {
            return GetRRVehicleByEngineSerialNumber(esn, ReportManager.Instance.DatabaseConnection);
        }

        /// <summary>
        /// Mirrors GetVehicleByEngineSerialNumber column for column but reads
        /// RoadRelay_Vehicle_Table, and in demo mode returns ReportManager's road relay demo
        /// vehicle instead.
        /// </summary>
        public Vehicle GetRRVehicleByEngineSerialNumber(string esn, SqlCeConnection connection)
        {
            if (esn == null || esn.Length == 0 || connection == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehicleByEngineSerialNumber input is not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return new Vehicle();
            }
            if (ReportManager.Instance.DemoMode)
            {
                return ReportManager.Instance.DemoVehicleRR;
            }
            esn = esn.Replace("'", "''");
            try
            {
                SqlCeCommand command = new SqlCeCommand("SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM RoadRelay_Vehicle_Table WHERE (Engine_Serial_Number='" + esn + "')", connection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                Vehicle vehicle = new Vehicle();
                if (resultSet != null)
                {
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
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetRRVehicleByEngineSerialNumber caught an exception. Exp = " + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }

            return new Vehicle();
        }
        /// <summary>
        /// Fetches one vehicle by id on ReportManager's connection; the integer goes into the SQL
        /// without quotes and needs no escaping, and an unknown id returns a default Vehicle rather
        /// than null.
        /// </summary>
        public Vehicle GetVehicleById(int vehicleId)
        {
            try
            {
                SqlCeCommand command = new SqlCeCommand("SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM Vehicle_Table WHERE (Vehicle_ID=" + vehicleId + ")", ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                Vehicle vehicle = new Vehicle();
                if (resultSet != null)
                {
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
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehicleById caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }

            return new Vehicle();
        }

        /// <summary>
        /// Static, so it runs without an instance; the ref list is replaced with a new list before
        /// the query, so on Failed the caller gets the rows read before the error.
        /// </summary>
        public static ReportQueryStatus GetAllVehicle(ref List<Vehicle> vehicles)
        {
            vehicles = new List<Vehicle>();
            try
            {
                SqlCeCommand command = new SqlCeCommand("SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM Vehicle_Table", ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                // A null result set or zero rows still returns Success with an empty list; only an
                // exception gives Failed.
                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        Vehicle vehicle = new Vehicle();
                        vehicle.VehicleId = resultSet.GetInt32(0);
                        vehicle.VehicleName = resultSet.GetString(2);
                        vehicle.SubFleetId = resultSet.GetInt32(1);
                        vehicle.EngineModel = resultSet.GetString(4);
                        vehicle.EngineSerialNumber = resultSet.GetString(3);
                        vehicle.CalibrationVersion = resultSet.GetString(5);
                        vehicles.Add(vehicle);
                    }
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetAllVehicle caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return ReportQueryStatus.Failed;
        }
        
        /// <summary>
        /// Refills the static cache in place: an existing dictionary is cleared rather than
        /// replaced, so any reference already handed out by VehicleData sees the new contents.
        /// </summary>
        internal static ReportQueryStatus GetAllVehicles()
        {
            if (m_VehicleData != null)
            {
                m_VehicleData.Clear();
            }
            else
            {
                // Created before the query runs, so even when the load below fails the cache is
                // non-null and the VehicleData getter will not try to load it again.
                m_VehicleData = new Dictionary<int, Vehicle>();
            }
            try
            {
                SqlCeCommand command = new SqlCeCommand("SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM Vehicle_Table", ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        Vehicle vehicle = new Vehicle();
                        vehicle.VehicleId = resultSet.GetInt32(0);
                        vehicle.VehicleName = resultSet.GetString(2);
                        vehicle.SubFleetId = resultSet.GetInt32(1);
                        vehicle.EngineModel = resultSet.GetString(4);
                        vehicle.EngineSerialNumber = resultSet.GetString(3);
                        vehicle.CalibrationVersion = resultSet.GetString(5);
                        // Dictionary.Add throws on a duplicate Vehicle_ID; that is caught below,
                        // the cache keeps the rows added so far, and Failed is returned.
                        m_VehicleData.Add(vehicle.VehicleId, vehicle);
                    }
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetAllVehicle caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return ReportQueryStatus.Failed;
        }

        /// <summary>
        /// Searches on ReportManager's application-wide connection.
        /// </summary>
        public List<Vehicle> GetVehicles(VehicleColumns searchColumn, string searchText)
        {
            return GetVehicles(searchColumn, searchText, ReportManager.Instance.DatabaseConnection);
        }

        /// <summary>
        /// Searches Vehicle_Table for an exact match on one of five columns; returns null on empty
        /// text, a null connection or any error, and otherwise the list SetVehicleInformation
        /// builds.
        /// </summary>
        public List<Vehicle> GetVehicles(VehicleColumns searchColumn, string searchText, SqlCeConnection connection)
        {
            if (searchText == null || searchText.Length == 0 || connection == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehicles input is not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            searchText = searchText.Replace("'", "''");
            string whereClause = string.Empty;

            try
            {
                 // Opens the connection when it is not open yet; this method does not close it
                 // afterwards.
                 if (connection.State != ConnectionState.Open)
                    connection.Open();

                switch (searchColumn)
                {
                    // Every column, Vehicle_ID included, is compared with a quoted literal, so an
                    // id arrives as text such as 7.
                    case VehicleColumns.VehicleId:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       Vehicle_Table WHERE     (Vehicle_ID='" + searchText + "')";
                        break;

                    case VehicleColumns.VehicleName:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       Vehicle_Table WHERE     (Vehicle_Name='" + searchText + "')";
                        break;

                    case VehicleColumns.EngineModel:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       Vehicle_Table WHERE     (Engine_Model='" + searchText + "')";
                        break;

                    case VehicleColumns.EngineSerialNumber:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       Vehicle_Table WHERE     (Engine_Serial_Number='" + searchText + "')";
                        break;
                    case VehicleColumns.CalibrationVersion:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       Vehicle_Table WHERE     (Calibration_Version='" + searchText + "')";
                        break;
                }
                // Runs on the passed connection directly rather than through m_DatabaseOperations,
                // and relies on the open step above.
                SqlCeCommand command = new SqlCeCommand(whereClause, connection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                return SetVehicleInformation(resultSet);

            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehicles caught an exception. Exp = " + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Road relay search on ReportManager's application-wide connection.
        /// </summary>
        public List<Vehicle> GetRRVehicles(VehicleColumns searchColumn, string searchText)
        {
            return GetRRVehicles(searchColumn, searchText, ReportManager.Instance.DatabaseConnection);
        }

        /// <summary>
        /// Same search as GetVehicles but over RoadRelay_Vehicle_Table; the rows go through the
        /// same SetVehicleInformation mapping, and the connection is opened if needed and left
        /// open.
        /// </summary>
        public List<Vehicle> GetRRVehicles(VehicleColumns searchColumn, string searchText, SqlCeConnection connection)
        {
            if (searchText == null || searchText.Length == 0 || connection == null)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetRRVehicles input is not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            searchText = searchText.Replace("'", "''");
            string whereClause = string.Empty;

            try
            {
                if (connection.State != ConnectionState.Open)
                    connection.Open();

                switch (searchColumn)
                {
                    case VehicleColumns.VehicleId:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       RoadRelay_Vehicle_Table WHERE     (Vehicle_ID='" + searchText + "')";
                        break;

                    case VehicleColumns.VehicleName:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       RoadRelay_Vehicle_Table WHERE     (Vehicle_Name='" + searchText + "')";
                        break;

                    case VehicleColumns.EngineModel:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       RoadRelay_Vehicle_Table WHERE     (Engine_Model='" + searchText + "')";
                        break;

                    case VehicleColumns.EngineSerialNumber:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       RoadRelay_Vehicle_Table WHERE     (Engine_Serial_Number='" + searchText + "')";
                        break;
                    case VehicleColumns.CalibrationVersion:
                        whereClause = "SELECT     Vehicle_ID, Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version FROM       RoadRelay_Vehicle_Table WHERE     (Calibration_Version='" + searchText + "')";
                        break;
                }
                SqlCeCommand command = new SqlCeCommand(whereClause, connection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                return SetVehicleInformation(resultSet);

            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetRRVehicles caught an exception. Exp = " + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Shared row mapper for the search methods: reads every column by name and returns null
        /// for a null result set or any mapping error, and an empty list when no rows match.
        /// </summary>
        private List<Vehicle> SetVehicleInformation(SqlCeResultSet resultSet)
        {
            if (resultSet == null)
                return null;
            try
            {
                List<Vehicle> vehicleList = new List<Vehicle>();
                while (resultSet.Read())
                {
                    Vehicle tmpVehicle = new Vehicle();
                    // Vehicle_ID and Subfleet_ID pass through Convert.ToInt16, so an id above
                    // 32767 throws OverflowException, the catch below logs it, and the whole list
                    // is returned as null.
                    tmpVehicle.VehicleId = Convert.ToInt16(resultSet["Vehicle_ID"]);
                    // ToString on a DBNull column gives an empty string, so a NULL name, model,
                    // serial number or calibration becomes an empty string rather than an error.
                    tmpVehicle.VehicleName = resultSet["Vehicle_Name"].ToString();
                    tmpVehicle.SubFleetId = Convert.ToInt16(resultSet["Subfleet_ID"]);
                    tmpVehicle.VehicleName = resultSet["Vehicle_Name"].ToString();
                    tmpVehicle.EngineModel = resultSet["Engine_Model"].ToString();
                    tmpVehicle.EngineSerialNumber = resultSet["Engine_Serial_Number"].ToString();
                    tmpVehicle.CalibrationVersion = resultSet["Calibration_Version"].ToString();
                    vehicleList.Add(tmpVehicle);
                }

                return vehicleList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: SetVehicleInformation caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        #endregion

        #region Structure Population of ReportManager
        /// <summary>
        /// Company search using the constructor's operations object.
        /// </summary>
        public List<Company> GetCompany(CompanyColumns searchColumns, string searchText)
        {
            return GetCompany(searchColumns, searchText, m_DatabaseOperations);
        }

        /// <summary>
        /// Returns the companies whose id or name equals the search text exactly; an empty list
        /// when none match, and null on bad input or a query error.
        /// </summary>
        public List<Company> GetCompany(CompanyColumns searchColumns, string searchText, DatabaseOperations operations)
        {
            if ((searchText == null || searchText.Length == 0)||
                (operations == null))
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetCompany : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            // Quote doubling happens before the switch, so both the Company_ID and the
            // Company_Name comparisons, each quoted, get it.
            searchText = searchText.Replace("'", "''");
            string whereClause = string.Empty;
            List<Company> companyList = new List<Company>();
            if (operations == null)
            {
                operations = m_DatabaseOperations;
            }

            switch (searchColumns)
            {
                case CompanyColumns.CompanyId:
                    whereClause = "SELECT Company_ID, Company_Name FROM Company_Table Where Company_ID='" + searchText + "'";
                    break;

                case CompanyColumns.CompanyName:
                    whereClause = "SELECT Company_ID, Company_Name FROM Company_Table Where Company_Name='" + searchText + "'";
                    break;
            }
            // The query text is built outside the try; only running it and reading rows are
            // guarded here.
            try
            {
                SqlCeResultSet resultSet = operations.ExecuteQuery(whereClause);
                while (resultSet.Read())
                {
                    Company tmpCompany = new Company();                    
                    // The unboxing cast needs Company_ID to come back as a 32-bit integer; any
                    // other stored type throws InvalidCastException, which is logged and makes the
                    // result null.
                    tmpCompany.CompanyId = (int)resultSet["Company_ID"];
                    tmpCompany.CompanyName = resultSet["Company_Name"].ToString();
                    companyList.Add(tmpCompany);
                }
                return companyList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetCompany caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Uses the constructor's operations object and ReportManager.DefaultCompanyId as the
        /// company whose fleets are always added.
        /// </summary>
        public List<Fleet> GetFleetListByCompany(CompanyColumns searchColumns, string searchText)
        {
            return GetFleetListByCompany(searchColumns, searchText, m_DatabaseOperations, ReportManager.DefaultCompanyId);
        }

        /// <summary>
        /// Returns the fleets of the listed companies plus those of the default company; searchText
        /// goes into an IN list without quoting or escaping, so it must already be a
        /// comma-separated SQL list such as 3,4 for ids.
        /// </summary>
        public List<Fleet> GetFleetListByCompany(CompanyColumns searchColumns, string searchText, DatabaseOperations operations,int defaultId)
        {
            if ((searchText == null || searchText.Length == 0)||
                (operations == null))
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFleetListByCompany : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            try
            {
                string whereClause = string.Empty;
                List<Fleet> fleetList = new List<Fleet>();
                switch (searchColumns)
                {
                    case CompanyColumns.CompanyId:
                        // Appends the default id to the list; for searchText 3,4 and defaultId 1
                        // the clause becomes Company_ID IN (3,4,1), and a fleet appears only once
                        // even if 1 was already listed, because IN matches a row once.
                        searchText += string.Format(",{0}",defaultId);
                        whereClause = "SELECT Fleet_ID, Company_ID, Fleet_Name FROM Fleet_Table WHERE Company_ID IN (" + searchText + ")";
                        break;

                    case CompanyColumns.CompanyName:
                        // For a name search the caller's text must already contain quoted names,
                        // such as 'North','South', because only the default company's name is
                        // quoted here.
                        searchText += ",'DefaultCompany'";
                        whereClause = "SELECT Fleet_ID, Company_ID, Fleet_Name FROM Fleet_Table WHERE Company_Name IN (" + searchText + ")";
                        break;

                    // This throw sits inside the try, so an undefined selector is logged and
                    // produces a null result instead of reaching the caller.
                    default:
                        throw new ArgumentOutOfRangeException("searchColumns");
                }
                SqlCeResultSet resultSet = operations.ExecuteQuery(whereClause);
                while (resultSet.Read())
                {
                    Fleet tmpFleet = new Fleet();
                    // Reads by position: 0 is Fleet_ID and 2 is Fleet_Name.
                    tmpFleet.FleetId = resultSet.GetInt32(0);                    
                    tmpFleet.FleetName = resultSet.GetString(2);
                    fleetList.Add(tmpFleet);
                }
                return fleetList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFleetListByCompany caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Subfleet list using the constructor's operations object.
        /// </summary>
        public List<SubFleet> GetSubfleetListByFleet(FleetColumns searchColumns, string searchText)
        {
            return GetSubfleetListByFleet(searchColumns, searchText, m_DatabaseOperations);
        }

        /// <summary>
        /// Returns the subfleets for a comma-separated list of fleet ids or quoted fleet names; the
        /// text goes into the IN list as given, with no quote doubling.
        /// </summary>
        public List<SubFleet> GetSubfleetListByFleet(FleetColumns searchColumns, string searchText, DatabaseOperations operations)
        {
            if ((searchText == null || searchText.Length == 0)||
                (operations == null))
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSubfleetListByFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            string whereClause = string.Empty;
            List<SubFleet> subFleetList = new List<SubFleet>();
            // This switch is outside the try, so an undefined FleetColumns value throws
            // ArgumentOutOfRangeException to the caller instead of returning null.
            switch (searchColumns)
            {
                case FleetColumns.FleetId:
                    whereClause = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name FROM Subfleet_Table WHERE Fleet_ID IN (" + searchText + ")";
                    break;

                case FleetColumns.FleetName:
                    whereClause = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name FROM Subfleet_Table WHERE Fleet_Name IN (" + searchText + ")";
                    break;

                default:
                    throw new ArgumentOutOfRangeException("searchColumns");
            }

            try
            {
                SqlCeResultSet resultSet = operations.ExecuteQuery(whereClause);
                while (resultSet.Read())
                {
                    SubFleet tmpSubFleet = new SubFleet();
                    // Reads by position: 0 Subfleet_ID, 1 Fleet_ID, 2 Subfleet_Name, matching the
                    // SELECT above.
                    tmpSubFleet.SubFleetId = resultSet.GetInt32(0);
                    tmpSubFleet.FleetId = resultSet.GetInt32(1);
                    tmpSubFleet.SubFleetName = resultSet.GetString(2);
                    subFleetList.Add(tmpSubFleet);
                }
                return subFleetList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSubfleetListByFleet caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Lists every subfleet over ReportManager's connection; the command is created and run
        /// before the try, so an execution failure reaches the caller as an exception, while errors
        /// during row reading are logged and give null.
        /// </summary>
        public List<SubFleet> GetAllSubfleetList()
        {
             string whereClause = string.Empty;
            List<SubFleet> subFleetList = new List<SubFleet>();            
                    whereClause = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name FROM Subfleet_Table";
           
            SqlCeCommand command = new SqlCeCommand(whereClause, ReportManager.Instance.DatabaseConnection);
            SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
            try
            {
                while (resultSet.Read())
                {
                    SubFleet tmpSubFleet = new SubFleet();
                    tmpSubFleet.SubFleetId = resultSet.GetInt32(0);
                    tmpSubFleet.FleetId = resultSet.GetInt32(1);
                    tmpSubFleet.SubFleetName = resultSet.GetString(2);
                    subFleetList.Add(tmpSubFleet);
                }
                return subFleetList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetAllSubfleetList caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Lists every fleet the same way, with execution outside the try; rows are read here by
        /// column name rather than by position.
        /// </summary>
        public List<Fleet> GetAllfleetList()
        {
            string whereClause = string.Empty;
            List<Fleet> subFleetList = new List<Fleet>();
            whereClause = "SELECT Fleet_ID, Company_ID, Fleet_Name FROM Fleet_Table";

            SqlCeCommand command = new SqlCeCommand(whereClause, ReportManager.Instance.DatabaseConnection);
            SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
            try
            {
                while (resultSet.Read())
                {
                    Fleet tmpSubFleet = new Fleet();
                    // The unboxing cast needs Fleet_ID stored as a 32-bit integer, otherwise
                    // InvalidCastException is logged and null is returned.
                    tmpSubFleet.FleetId = (int)resultSet["Fleet_ID"];
                    tmpSubFleet.FleetName = resultSet["Fleet_Name"].ToString();
                    subFleetList.Add(tmpSubFleet);
                }
                return subFleetList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetAllSubfleetList caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }
        /// <summary>
        /// Returns a short vehicle list for a comma-separated IN list of subfleet ids; only
        /// VehicleId, SubFleetId and VehicleName are filled, and the other fields keep their
        /// defaults.
        /// </summary>
        public List<Vehicle> GetVehicleListBySubfleet(SubFleetColumns searchColumns, string searchText)
        {
           
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehicleListBySubfleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            string whereClause = string.Empty;
            List<Vehicle> vehicleList = new List<Vehicle>();
            // Outside the try, so SubFleetColumns.FleetId reaches the default case and throws
            // ArgumentOutOfRangeException to the caller.
            switch (searchColumns)
            {
                case SubFleetColumns.SubfleetId:
                    whereClause = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name FROM Vehicle_Table WHERE Subfleet_ID IN (" + searchText + ")";
                    break;

                case SubFleetColumns.SubfleetName:
                    whereClause = "SELECT Vehicle_ID, Subfleet_ID, Vehicle_Name FROM Vehicle_Table WHERE Subfleet_Name IN (" + searchText + ")";
                    break;

                default:
                    throw new ArgumentOutOfRangeException("searchColumns");
            }

            try
            {
                // Runs on the constructor's operations object, not on a passed one, unlike the
                // neighbouring overloaded lookups.
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(whereClause);
                while (resultSet.Read())
                {
                    Vehicle tmpVehicle = new Vehicle();
                    tmpVehicle.VehicleId = resultSet.GetInt32(0);
                    tmpVehicle.SubFleetId = resultSet.GetInt32(1);
                    tmpVehicle.VehicleName = resultSet.GetString(2);
                    vehicleList.Add(tmpVehicle);
                }
                return vehicleList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetVehicleListBySubfleet caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Fleet lookup using the constructor's operations object.
        /// </summary>
        public List<Fleet> GetFleet(FleetColumns searchColumns, string searchText)
        {
            return GetFleet(searchColumns, searchText, m_DatabaseOperations);
        }
        /// <summary>
        /// Returns the fleets matching an id or an exact name, each with its password; an empty
        /// list means no match, and null means bad input or an error.
        /// </summary>
        public List<Fleet> GetFleet(FleetColumns searchColumns, string searchText, DatabaseOperations operations)
        {
            if ((searchText == null || searchText.Length == 0)||
                (operations == null))
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            searchText = searchText.Replace("'", "''");
            try
            {
                string whereClause = string.Empty;
                List<Fleet> tmpFleetList = new List<Fleet>();
                switch (searchColumns)
                {
                    case FleetColumns.FleetId:
                        // Fleet_ID is compared without quotes, so the search text must be a bare
                        // number such as 5; other text makes the query fail, which is logged and
                        // returns null.
                        whereClause = "SELECT Fleet_ID, Company_ID, Fleet_Name, Password FROM Fleet_Table Where Fleet_ID=" + searchText;
                        break;

                    case FleetColumns.FleetName:
                        whereClause = "SELECT Fleet_ID, Company_ID, Fleet_Name, Password FROM Fleet_Table Where Fleet_Name='" + searchText + "'";
                        break;
                }
                SqlCeResultSet resultSet = operations.ExecuteQuery(whereClause);
                while (resultSet.Read())
                {
                    Fleet fleet = new Fleet();
                    fleet.FleetId = (int)resultSet["Fleet_ID"];
                    fleet.FleetName = resultSet["Fleet_Name"].ToString();
                    // A NULL column comes back as DBNull.Value, which is not null, so this branch
                    // also runs for NULL passwords, and since DBNull's ToString gives an empty
                    // string the password becomes empty.
                    if (resultSet["Password"] != null)
                    {
                        fleet.Password = resultSet["Password"].ToString();
                    }
                    tmpFleetList.Add(fleet);
                }
                return tmpFleetList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFleet caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Subfleet lookup using the constructor's operations object.
        /// </summary>
        public List<SubFleet> GetSubFleet(SubFleetColumns searchColumns, string searchText)
        {
            return GetSubFleet(searchColumns, searchText, m_DatabaseOperations);
        }

        /// <summary>
        /// Returns subfleets by their own id, their name or their parent fleet id, each compared as
        /// a quoted literal; an empty list means no match, and null means bad input or an error.
        /// </summary>
        public List<SubFleet> GetSubFleet(SubFleetColumns searchColumns, string searchText, DatabaseOperations operations)
        {
            if ((searchText == null || searchText.Length == 0)||
                (operations == null))
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSubFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return null;
            }
            searchText = searchText.Replace("'", "''");
            try
            {
                string whereClause = string.Empty;
                List<SubFleet> tmpSubFleetList = new List<SubFleet>();
                switch (searchColumns)
                {
                    case SubFleetColumns.SubfleetId:
                        whereClause = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name, Password FROM Subfleet_Table Where Subfleet_ID ='" + searchText + "'";
                        break;

                    case SubFleetColumns.SubfleetName:
                        whereClause = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name, Password FROM Subfleet_Table Where Subfleet_Name ='" + searchText + "'";
                        break;

                    case SubFleetColumns.FleetId:
                        // This is the only method here that handles SubFleetColumns.FleetId,
                        // listing all subfleets of one fleet.
                        whereClause = "SELECT Subfleet_ID, Fleet_ID, Subfleet_Name , Password FROM Subfleet_Table Where Fleet_ID ='" + searchText + "'";
                        break;
                }
                SqlCeResultSet resultSet = operations.ExecuteQuery(whereClause);
                while (resultSet.Read())
                {
                    SubFleet subFleet = new SubFleet();
                    // Both ids are unboxed with (int), so they must be stored as 32-bit integers;
                    // the password follows the same DBNull rule as in GetFleet and is empty for
                    // NULL.
                    subFleet.SubFleetId = (int)resultSet["Subfleet_ID"];
                    subFleet.SubFleetName = resultSet["Subfleet_Name"].ToString();
                    subFleet.FleetId = (int)resultSet["Fleet_ID"];
                    if (resultSet["Password"] != null)
                    {
                        subFleet.Password = resultSet["Password"].ToString();
                    }
                    tmpSubFleetList.Add(subFleet);
                }
                return tmpSubFleetList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSubFleet caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }

            return null;
        }

        /// <summary>
        /// Returns the password of the subfleet that holds the given vehicle, found through the
        /// fleet, subfleet and vehicle join; a negative id, no matching vehicle or any error
        /// returns an empty string.
        /// </summary>
        public string GetSubFleetResetPassword(int vehicleId)
        {
            if (vehicleId < 0)           
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSubFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }
            string whereClause = string.Empty;        
            // The vehicle id is an int but is compared as a quoted literal such as 42.
            whereClause = "SELECT Subfleet_Table.Password FROM Fleet_Table INNER JOIN Subfleet_Table ON Fleet_Table.Fleet_ID = Subfleet_Table.Fleet_ID INNER JOIN Vehicle_Table ON Subfleet_Table.Subfleet_ID = Vehicle_Table.Subfleet_ID WHERE Vehicle_Table.Vehicle_ID ='" + vehicleId + "'";
            try
            {
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(whereClause);
                // Only the first row is used; each vehicle row points at one subfleet through
                // Subfleet_ID, so the join gives one row per vehicle unless Vehicle_ID values
                // repeat.
                if (resultSet.Read())
                {
                    // The string cast throws InvalidCastException when the password is NULL,
                    // because the column then holds DBNull; the catch turns that into an empty
                    // string.
                    return (string)(resultSet["Password"]);
                }
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSubFleet caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same join and empty-string fallbacks as GetSubFleetResetPassword, but returns the
        /// password stored on the vehicle's fleet.
        /// </summary>
        public string GetFleetResetPassword(int vehicleId)
        {
            if (vehicleId < 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSubFleet : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }
            string whereClause = string.Empty;
            whereClause = "SELECT Fleet_Table.Password FROM Fleet_Table INNER JOIN Subfleet_Table ON Fleet_Table.Fleet_ID = Subfleet_Table.Fleet_ID INNER JOIN Vehicle_Table ON Subfleet_Table.Subfleet_ID = Vehicle_Table.Subfleet_ID WHERE Vehicle_Table.Vehicle_ID ='" + vehicleId + "'";
            try
            {
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(whereClause);
                if (resultSet.Read())
                {
                    // As with the subfleet password, a NULL fleet password makes the cast throw
                    // and the catch returns an empty string.
                    return (string)(resultSet["Password"]);
                }
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSubFleet caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Loads the static cache on the first read; later reads return the same dictionary without
        /// touching the database, so rows added later appear only after GetAllVehicles runs again.
        /// </summary>
        public Dictionary<int,Vehicle> VehicleData
        {
            get
            {
                if (m_VehicleData == null)
                {
                    // The load status is ignored; if the load failed, the partly filled dictionary
                    // is returned.
                    GetAllVehicles();
                    return m_VehicleData;
                }
                return m_VehicleData;
            }
        }

        #endregion

        #region Database Values like Count and Return queried Structure
        /// <summary>
        /// Returns a row count for one table, or the sum over four report tables; 0 means no rows,
        /// an undefined selector or a logged error.
        /// </summary>
        public int GetCountByType(CountColumns column)
        {
            string queryStr;
            int returnValue = 0;
            switch (column)
            {
                case CountColumns.FleetCount:
                    queryStr = "SELECT COUNT(*) FROM Fleet_Table";
                    break;


                case CountColumns.SubfleetCount:
                    queryStr = "SELECT COUNT(*) FROM Subfleet_Table";
                    break;

                case CountColumns.VehicleCount:
                    queryStr = "SELECT COUNT(*) FROM Vehicle_Table";
                    break;
                case CountColumns.AllDataRecordsCount:
                    // UNION ALL returns one count row per table; plain UNION would merge equal
                    // counts into one row, and the sum would then be too small.
                    queryStr = "SELECT COUNT(*) FROM Fault_Table UNION ALL SELECT COUNT(*) FROM Features_and_Parameters_Table UNION ALL SELECT COUNT(*) FROM Sudden_Decel_Table UNION ALL SELECT COUNT(*) FROM Trip_Table";
                    break;

                default:
                    return 0;
            }
            try
            {
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(queryStr);
                // Adds up every returned row; in the four-table case counts of 2, 0, 5 and 1 give
                // 8, and in the single-table cases the loop adds the one row.
                while (resultSet.Read())
                {
                    returnValue += resultSet.GetInt32(0);
                }
                return returnValue;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetCountByType caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return 0;
        }

        #endregion

        #region Fault

        /// <summary>
        /// Returns the first fault whose extract date equals the given instant exactly, decoded
        /// with device info, or null when none match; errors are logged and rethrown.
        /// </summary>
        public Fault GetFaultDataByDate(DateTime date)
        {            
            try
            {
                // The date text comes from ReportManager's GetInvarientCultureDate and is inserted
                // exactly as that helper returns it.
                string query = "SELECT Fault_ID, Vehicle_ID, Version_Number, Fault_Extract_Date,Fault_Data FROM Fault_Table WHERE (Fault_Extract_Date=" + ReportManager.Instance.GetInvarientCultureDate(date) + ")";                            
                List<Fault> tmpFault = null;
                GetFaultReportList(query, true, ref tmpFault);
                // When several faults share the instant, the first row read is returned; no ORDER
                // BY decides which row that is.
                if (tmpFault != null && tmpFault.Count > 0)
                {
                    return tmpFault[0];
                }
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFaultDataByData caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            return null;
        }

        /// <summary>
        /// Loads every fault with an extract date from startDate to endDate without decoding the
        /// binary data, since updateDevice is false, so BinaryFaultData stays unset.
        /// </summary>
        public ReportQueryStatus GetFaultDataByDate(DateTime startDate, DateTime endDate, ref List<Fault> faultList)
        {
            try
            {
                // Both bounds are inclusive and endDate is used as given; unlike the vehicle-list
                // methods no day is added, so with a midnight endDate only records at or before
                // that midnight qualify.
                string query = "SELECT Fault_ID, Vehicle_ID, Version_Number, Fault_Extract_Date,Fault_Data FROM " +
                               "  Fault_Table WHERE  (Fault_Extract_Date >=" + ReportManager.Instance.GetInvarientCultureDate(startDate) +
                               ") AND (Fault_Extract_Date <=" + ReportManager.Instance.GetInvarientCultureDate(endDate) + ")";
                // GetFaultReportList replaces faultList with a new list, so the caller's earlier
                // list object is not filled.
                GetFaultReportList(query, false, ref faultList);
                if (faultList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFaultDataByDate caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Loads and decodes every fault for one vehicle id, returns No_Data or Success depending
        /// on the row count, and rethrows errors after logging.
        /// </summary>
        public ReportQueryStatus GetFaultDataByVehicle(int vehicleId, ref List<Fault> faultList)
        {
            try
            {
                List<Fault> tmpFault = new List<Fault>();
                string query = "SELECT Fault_ID, Vehicle_ID, Version_Number, Fault_Extract_Date,Fault_Data FROM " +
                               "  Fault_Table WHERE  (Vehicle_ID=" + vehicleId + ")";
                GetFaultReportList(query, true, ref faultList);
                if (faultList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFaultDataByVehicle caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }
        #endregion

        #region Data Count
        /// <summary>
        /// Counts the rows of one report type for a list of vehicles, optionally inside a date
        /// window; both switches run before the try, so an unsupported value throws
        /// ArgumentOutOfRangeException to the caller.
        /// </summary>
        public int GetDataTypeCountByVehicleList(TypesOfEngineData type, VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetDataTypeCountByVehicleList : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return 0;
            }
            string query = string.Empty;
            string tableName;
            string dateColumn;

            switch (type)
            {
                // Change reports use the FnP_Extract_Date column name like the feature table does,
                // and fuel economy is counted from Trip_Table, so its count equals the Trip count
                // for the same filter.
                case TypesOfEngineData.ChangeReport:
                    tableName = "Change_Report_Table";
                    dateColumn = "FnP_Extract_Date";
                    break;

                case TypesOfEngineData.Fault:
                    tableName = "Fault_Table";
                    dateColumn = "Fault_Extract_Date";
                    break;

                case TypesOfEngineData.FeatureParameter:
                    tableName = "Features_and_Parameters_Table";
                    dateColumn = "FnP_Extract_Date";
                    break;

                case TypesOfEngineData.SuddenDecel:
                    tableName = "Sudden_Decel_Table";
                    dateColumn = "Sudden_Decel_Extract_Date";
                    break;

                case TypesOfEngineData.Trip:
                    tableName = "Trip_Table";
                    dateColumn = "Trip_Extract_Date";
                    break;

                case TypesOfEngineData.SnapShotTrip:
                    tableName = "Trip_SnapShot_Table";
                    dateColumn = "Trip_Extract_Date";
                    break;

                case TypesOfEngineData.FuelEconomy:
                    tableName = "Trip_Table";
                    dateColumn = "Trip_Extract_Date";
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type");

            }
            switch (searchColumns)
            {
                case VehicleColumns.VehicleId:
                    // searchText goes into the IN list as given: ids like 1,2,3, or names already
                    // quoted like 'A','B'; no escaping is done here.
                    query = string.Format("SELECT COUNT(*) FROM {0} WHERE (Vehicle_ID IN ({1}))", tableName, searchText);
                    break;

                case VehicleColumns.VehicleName:
                    query = string.Format("SELECT COUNT(*) FROM {0} WHERE (Vehicle_Name IN ({1}))", tableName, searchText);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("searchColumns");
            }
            try
            {
                // With both dates, the upper bound is endDate plus one day so the end day counts
                // in full; for start day 1 and end day 5 at midnight the window runs from day 1
                // 00:00 to day 6 00:00, and BETWEEN includes both ends.
                if (startDate.HasValue && endDate.HasValue)
                {
                    query += string.Format(" AND ({0} BETWEEN {1} AND {2})", dateColumn, ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    // A start date alone gives an open upper end; an end date alone, below, is
                    // used without the extra day.
                    query += string.Format(" AND ({0} >= {1})", dateColumn, ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    query += string.Format(" AND ({0} <= {1})", dateColumn, ReportManager.Instance.GetInvarientCultureDate(endDate));
                }

                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                // COUNT(*) returns one row, so the loop returns on its first pass; the return 0
                // after it covers an empty result and logged errors.
                while (resultSet.Read())
                {
                    return resultSet.GetInt32(0);
                }
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetDataTypeCountByVehicleList caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return 0;
        }

        /// <summary>
        /// Same count without a date filter; this overload has no FuelEconomy case, so that type
        /// throws ArgumentOutOfRangeException here while the dated overload maps it to Trip_Table.
        /// </summary>
        public int GetDataTypeCountByVehicleList(TypesOfEngineData type, VehicleColumns searchColumns, string searchText)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetDataTypeCountByVehicleList : input(s) are not valid");
                LoggingManager.Logger.WriteLogToFile();
                return 0;
            }
            string query = string.Empty;
            string tableName;
            switch (type)
            {
                case TypesOfEngineData.ChangeReport:
                    tableName = "Change_Report_Table";
                    break;

                case TypesOfEngineData.Fault:
                    tableName = "Fault_Table";
                    break;

                case TypesOfEngineData.FeatureParameter:
                    tableName = "Features_and_Parameters_Table";
                    break;

                case TypesOfEngineData.SuddenDecel:
                    tableName = "Sudden_Decel_Table";
                    break;

                case TypesOfEngineData.Trip:
                    tableName = "Trip_Table";
                    break;

                case TypesOfEngineData.SnapShotTrip:
                    tableName = "Trip_SnapShot_Table";
                    break;

                default:
                    throw new ArgumentOutOfRangeException("type");
            }
            switch (searchColumns)
            {
                case VehicleColumns.VehicleId:
                    query = string.Format("SELECT COUNT(*) FROM {0} WHERE Vehicle_ID IN ({1})", tableName, searchText);
                    break;

                case VehicleColumns.VehicleName:
                    query = string.Format("SELECT COUNT(*) FROM {0} WHERE Vehicle_Name IN ({1})", tableName, searchText);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("searchColumns");
            }
            try
            {
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                while (resultSet.Read())
                {
                    return resultSet.GetInt32(0);
                }
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetDataTypeCountByVehicleList caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return 0;
        }

        #endregion

        #region Features&Parameter
        /// <summary>
        /// Typed wrapper that runs the shared query against Features_and_Parameters_Table and casts
        /// the returned object to the feature list.
        /// </summary>
        public ReportQueryStatus GetFeatureSettingsListByVehicleList(VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<FeaturesParameters> featureList)
        {
            object tmpObj = null;
            ReportQueryStatus status = GetFeatureReportListByVehicleList(searchColumns, searchText, startDate, endDate, "Features_and_Parameters_Table", ref tmpObj);
            // On bad input the shared method returns Failed before assigning obj, so featureList
            // becomes null in that case.
            featureList = (List<FeaturesParameters>)tmpObj;
            return status;
        }

        /// <summary>
        /// Same wrapper for Change_Report_Table, which uses the same FnP column names, so one query
        /// builder serves both tables.
        /// </summary>
        public ReportQueryStatus GetChangeReportListByVehicleList(VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<ChangeFeature> changeList)
        {
            object tmpObj = null;
            ReportQueryStatus status = GetFeatureReportListByVehicleList(searchColumns, searchText, startDate, endDate, "Change_Report_Table", ref tmpObj);
            changeList = (List<ChangeFeature>)tmpObj;
            return status;
        }

        /// <summary>
        /// Builds one SELECT for either the feature or the change table and passes it to the parser
        /// chosen by table name; exceptions are logged and rethrown, and the two wrappers above do
        /// not catch them.
        /// </summary>
        private ReportQueryStatus GetFeatureReportListByVehicleList(VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, string tableName, ref object obj)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFeatureReportListByVehicleList : input(s) are not valid. search text=" + searchText);
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }
            string query;
            // Any selector other than VehicleName falls back to Vehicle_ID, so this method does
            // not reject an unexpected column value.
            query = "SELECT FnP_ID, Vehicle_ID, Version_Number, FnP_Extract_Date, FnP_Data FROM "
                     + tableName + " WHERE " + (searchColumns == VehicleColumns.VehicleName ? "Vehicle_Name" : "Vehicle_ID") + " IN (" + searchText + ")";

            // Same date-window rule as the count methods: with both dates the upper bound is
            // endDate plus one day, and BETWEEN includes both ends.
            if (startDate.HasValue && endDate.HasValue)
            {
                query += string.Format(" AND (FnP_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
            }
            else if (startDate.HasValue)
            {
                query += string.Format(" AND (FnP_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
            }
            else if (endDate.HasValue)
            {
                query += string.Format(" AND (FnP_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
            }
            try
            {
                // Any table name other than Features_and_Parameters_Table is parsed as change
                // reports.
                if (tableName == "Features_and_Parameters_Table")
                {
                    List<FeaturesParameters> featureList = null;
                    // The parser assigns a new list, so featureList is non-null when Count is
                    // read, and obj receives that same list even when it is empty.
                    GetFeatureReportList(query, true, ref featureList);
                    obj = featureList;
                    if (featureList.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    return ReportQueryStatus.Success;
                }
                else
                {
                    List<ChangeFeature> changeList = null;
                    // GetChangeReportList creates the list only for a non-empty query; the query
                    // here is never empty, so changeList is set before Count is read.
                    GetChangeReportList(query, true, ref changeList);
                    obj = changeList;
                    if (changeList.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    return ReportQueryStatus.Success;
                }
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFeatureReportListByVehicleList caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }


        #endregion

        #region Fault

        /// <summary>
        /// Loads and decodes the faults for a comma-separated list of vehicle ids or quoted names,
        /// optionally inside a date window; errors are logged and rethrown.
        /// </summary>
        public ReportQueryStatus GetFaultListByVehicleList(VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<Fault> faultList)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFaultListByVehicleList : input(s) are not valid");
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }
            try
            {
                string query = string.Empty;
                switch (searchColumns)
                {
                    case VehicleColumns.VehicleId:
                        query = "SELECT Fault_ID,Vehicle_ID,Version_Number,Fault_Extract_Date,Fault_Data FROM " +
                                    "Fault_Table WHERE Vehicle_ID IN (" + searchText + ")";
                        break;

                    case VehicleColumns.VehicleName:
                        query = "SELECT Fault_ID,Vehicle_ID,Version_Number,Fault_Extract_Date,Fault_Data FROM " +
                                    "Fault_Table WHERE Vehicle_Name IN (" + searchText + ")";
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("searchColumns");

                }
                // With both dates the end bound gets one extra day: start and end both day 3 at
                // midnight select records from day 3 00:00 to day 4 00:00, while an end date alone
                // is used as is.
                if (startDate.HasValue && endDate.HasValue)
                {
                    query += string.Format(" AND (Fault_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    query += string.Format(" AND (Fault_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    query += string.Format(" AND (Fault_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
                }
                // GetFaultReportList replaces faultList with a new list before reading, so Count
                // below works on the freshly built list.
                GetFaultReportList(query, true, ref faultList);
                if (faultList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFaultListByVehicleList caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }
        #endregion

        #region Trip
        /// <summary>
        /// Loads and decodes trips for a vehicle list from the snapshot table or the regular trip
        /// table, chosen by bSnapshot; both tables use the same Trip_* column names.
        /// </summary>
        public ReportQueryStatus GetTripListByVehicleList(VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, bool bSnapshot, ref List<Trip> tripList)
        {
            string tableName = string.Empty;
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetTripListByVehicleList : input(s) are not valid. search text=" + searchText);
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }
            if(bSnapshot)
            {
                tableName = "Trip_SnapShot_Table";
            }
            else
            {
                tableName = "Trip_Table";
            }

            try
            {
                string query = string.Empty;
                switch (searchColumns)
                {
                    case VehicleColumns.VehicleId:
                        // The IN list text comes from the caller unchanged, so ids must be
                        // comma-separated numbers and names must already be quoted.
                        query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM " + tableName + "  WHERE Vehicle_ID IN (" + searchText + ")";
                        break;

                    case VehicleColumns.VehicleName:
                        query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM " + tableName + " WHERE Vehicle_Name IN (" + searchText + ")";
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("searchColumns");

                }
                if (startDate.HasValue && endDate.HasValue)
                {
                    query += string.Format(" AND (Trip_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    query += string.Format(" AND (Trip_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    query += string.Format(" AND (Trip_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
                }
                GetTripReportList(query, true, ref tripList);

                if (tripList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetTripListByVehicleList caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }

        }

        /// <summary>
        /// Loads and decodes every row of the chosen trip table with vehicle names filled into the
        /// device info; unlike GetTripReportList it leaves EngineSerialNumber unset, and errors are
        /// logged and give null.
        /// </summary>
        public List<Trip> GetAllTripsList(bool bSnapshot)
        {
            string tableName = string.Empty;
            try
            {
                string query = string.Empty;
                List<Trip> tripList = new List<Trip>();
                if (bSnapshot)
                {
                    tableName = "Trip_SnapShot_Table";
                }
                else
                {
                    tableName = "Trip_Table";
                }
                query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data  FROM " + tableName;
                // This local formatter hides the m_Formatter field inside this method, so each
                // call decodes with its own instance.
                BinaryFormatter m_Formatter = new BinaryFormatter();

                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                while (resultSet.Read())
                {
                    var tmpTrip = new Trip();
                    tmpTrip.TripId = resultSet.GetInt32(0);
                    tmpTrip.VehicleId = resultSet.GetInt32(1);
                    tmpTrip.VersionNumber = resultSet.GetString(2);
                    tmpTrip.ExtractDate = resultSet.GetDateTime(3);
                    // GetSqlBinary reads the whole binary column, so the decoder gets exactly the
                    // stored bytes rather than a fixed-size buffer.
                    var tmpData = (byte[])resultSet.GetSqlBinary(4);
                    // Version_Number is parsed by System.Version, which needs two to four numeric
                    // parts such as 1.2; other text throws, and the method then returns null.
                    tmpTrip.BinaryTripData = (BinaryTripData)m_Formatter.FromByteArray(tmpData, new Version(tmpTrip.VersionNumber), typeof(BinaryTripData));

                    // The vehicle name from the cache or from Vehicle_Table replaces the payload's
                    // UnitID before the trip is added.
                    DeviceInformationStructure tmpDevice = UpdateDeviceInfo(tmpTrip.BinaryTripData.DeviceInformation, tmpTrip.VehicleId);
                    tmpTrip.BinaryTripData.DeviceInformation = tmpDevice;
                    tripList.Add(tmpTrip);                    
                }
                return tripList;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetTripListByVehicleList caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;

        }

        /// <summary>
        /// Sets deviceInfo.UnitID to the vehicle's name, first from the static cache and, only when
        /// the id is not there, from a one-column query on Vehicle_Table; if neither finds the id,
        /// UnitID keeps its decoded value.
        /// </summary>
        private DeviceInformationStructure UpdateDeviceInfo(DeviceInformationStructure deviceInfo, int vehicleId)
        {
            string getVehicleName = string.Empty;
            // Reading VehicleData here loads the whole cache on first use, so the first decoded
            // report triggers one full Vehicle_Table read.
            if (VehicleData.ContainsKey(vehicleId))
            {
                Vehicle tmpVehicle;
                VehicleData.TryGetValue(vehicleId, out tmpVehicle);
                deviceInfo.UnitID = tmpVehicle.VehicleName;
            }
            else
            {
                // The vehicle id is an int, inserted without quotes.
                getVehicleName = "SELECT Vehicle_Name  FROM Vehicle_Table WHERE (Vehicle_ID = " + vehicleId + ")";
                try
                {
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(getVehicleName);
                    // The loop keeps the last name read; errors in this fallback query are logged
                    // and swallowed, so the report still comes back with its decoded UnitID.
                    while (resultSet.Read())
                    {
                        deviceInfo.UnitID = resultSet.GetString(0);
                    }
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: UpdateDeviceInfo caught an exception:" + exp1.Message + exp1.TargetSite);
                    LoggingManager.Logger.WriteLogToFile();
                }
            }
                return deviceInfo;            
        }

        /// <summary>
        /// Road relay variant: always queries RoadRelay_Vehicle_Table without using the cache, and
        /// leaves UnitID unchanged when no row matches or the query fails.
        /// </summary>
        private RoadRelayDeviceInformationStructure UpdateRoadRelayDeviceInfo(RoadRelayDeviceInformationStructure deviceInfo, int vehicleId)
        {
            string getVehicleName = string.Empty;
                getVehicleName = "SELECT Vehicle_Name  FROM RoadRelay_Vehicle_Table WHERE (Vehicle_ID = " + vehicleId + ")";
                try
                {
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(getVehicleName);
                    while (resultSet.Read())
                    {
                        deviceInfo.UnitID = resultSet.GetString(0);
                    }
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: UpdateRoadRelayDeviceInfo caught an exception:" + exp1.Message + exp1.TargetSite);
                    LoggingManager.Logger.WriteLogToFile();
                }
            return deviceInfo;
        }


        /// <summary>
        /// Moves the given date forward to the last day of its month in place, keeping its time of
        /// day, and logs each call at RELEASE level.
        /// </summary>
        public void GetLastDateOfMonth(ref DateTime currentMonth)
        {
            if (currentMonth.Month == 01 || currentMonth.Month == 03 || currentMonth.Month == 05 || currentMonth.Month == 07 || currentMonth.Month == 08 || currentMonth.Month == 10 || currentMonth.Month == 12)
            {
                // For a 31-day month the date moves forward by 31 minus its day; the 15th of March
                // moves 16 days to the 31st.
                currentMonth = currentMonth.AddDays(31 - currentMonth.Day);
            }
            else if (currentMonth.Month == 02)
            {
                // February first moves to the 28th; from the 10th that is 18 days forward.
                currentMonth = currentMonth.AddDays(28 - currentMonth.Day);

                // A year divisible by 4 then moves one more day, from the 28th to the 29th.
                if (currentMonth.Year % 4 == 0)
                {
                    currentMonth = currentMonth.AddDays(29 - currentMonth.Day);
                }
            }
            else
            {
                // The remaining months have 30 days; the 10th of June moves 20 days to the 30th.
                currentMonth = currentMonth.AddDays(30 - currentMonth.Day);
            }
            LoggingManager.Logger.Log(LoggingLevels.RELEASE, "From QueryReportData.cs: GetLastDateOfMonth : Inside function.");
            LoggingManager.Logger.WriteLogToFile();
        }

        #endregion

        #region SuddenDecel
        /// <summary>
        /// Loads and decodes sudden-decel records for a vehicle list, optionally inside a date
        /// window, with the same end-plus-one-day rule as the other list methods.
        /// </summary>
        public ReportQueryStatus GetSuddenDecelListByVehicleList(VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<SuddenDecel> suddenList)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSuddenDecelListByVehicleList : input(s) are not valid.");
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }
            string query = string.Empty;
            try
            {
                switch (searchColumns)
                {
                    case VehicleColumns.VehicleId:
                        query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM Sudden_Decel_Table WHERE Vehicle_ID IN (" + searchText + ")";
                        break;

                    case VehicleColumns.VehicleName:
                        query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM Sudden_Decel_Table WHERE Vehicle_Name IN (" + searchText + ")";
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("searchColumns");
                }
                // With both dates the upper bound is endDate plus one day; BETWEEN then includes
                // the whole end day and the following midnight.
                if (startDate.HasValue && endDate.HasValue)
                {
                    query += string.Format(" AND (Sudden_Decel_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    query += string.Format(" AND (Sudden_Decel_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    query += string.Format(" AND (Sudden_Decel_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
                }
                GetSuddenDecelReportList(query, true, ref suddenList);
                if (suddenList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSuddenDecelListByVehicleList caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Closed range on Sudden_Decel_Extract_Date with endDate used as given; unlike the fault,
        /// trip and feature range methods, this one decodes each record.
        /// </summary>
        public ReportQueryStatus GetSuddenDecelDataByDate(DateTime startDate, DateTime endDate, ref List<SuddenDecel> suddenList)
        {
            List<SuddenDecel> tmpSuddenList = new List<SuddenDecel>();
            string query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM " +
                           "  Sudden_Decel_Table WHERE (Sudden_Decel_Extract_Date >=" + ReportManager.Instance.GetInvarientCultureDate(startDate) +
                           ") AND (Sudden_Decel_Extract_Date <=" + ReportManager.Instance.GetInvarientCultureDate(endDate) + ")";
            try
            {
                GetSuddenDecelReportList(query, true, ref suddenList);
                if (suddenList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs:GetSuddenDecelDataByDate caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Returns the first sudden-decel record whose extract date equals the given instant
        /// through the ref argument; with no match, sudden keeps its value and No_Data is returned.
        /// </summary>
        public ReportQueryStatus GetSuddenDecelDataByDate(DateTime date, ref SuddenDecel sudden)
        {
            string query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM Sudden_Decel_Table " +
                            "WHERE (Sudden_Decel_Extract_Date =" + ReportManager.Instance.GetInvarientCultureDate(date) + ")";
            try
            {
                List<SuddenDecel> tmpSudden = null;
                GetSuddenDecelReportList(query, true, ref tmpSudden);
                if (tmpSudden.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                // No ORDER BY is given, so with several records on one instant the first row read
                // is the one returned.
                sudden = tmpSudden[0];
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSuddenDecelDataByDate caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw exp1;
            }
        }

        /// <summary>
        /// Loads and decodes every sudden-decel record for one vehicle id; the list is replaced by
        /// the parser.
        /// </summary>
        public ReportQueryStatus GetSuddenDecelDataByVehicle(int vehicleId, ref List<SuddenDecel> suddenList)
        {
            string query = "SELECT Sudden_Decel_ID, Vehicle_ID, Version_Number, Sudden_Decel_Extract_Date, Sudden_Decel_Data FROM Sudden_Decel_Table " +
                            "WHERE (Vehicle_ID=" + vehicleId +")";
            try
            {
                GetSuddenDecelReportList(query, true, ref suddenList);
                if (suddenList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetSuddenDecelDataByVehicle caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }
        #endregion
        #region DutyCycle
        /// <summary>
        /// Loads every duty-cycle record for one vehicle; dutyCycleList is added to rather than
        /// replaced, so it must be non-null, and entries it already holds count toward the No_Data
        /// check.
        /// </summary>
        public ReportQueryStatus GetDutyCycleDataByVehicleId(int vehicleId, ref List<DutyCycle> dutyCycleList)
        {
            string query = "SELECT Duty_Cycle_ID, Vehicle_ID, Version_Number, Duty_Cycle_Extract_Date, Duty_Cycle_Data FROM Duty_Cycle_Table " +
                            "WHERE (Vehicle_ID=" + vehicleId + ")";
            try
            {
                GetDutyCycleReportList(query, true, ref dutyCycleList);
                if (dutyCycleList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetDutyCycleDataByVehicleId caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Same contract for after-treatment records: the caller's list is added to, not replaced,
        /// and must be non-null.
        /// </summary>
        public ReportQueryStatus GetAfterTreatmentByVehicleId(int vehicleId, ref List<AfterTreatment> afterTreatmentList)
        {
            string query = "SELECT AfterTreatment_ID, Vehicle_ID, Version_Number, AfterTreatment_Extract_Date, AfterTreatment_Data FROM AfterTreatment_Table " +
                            "WHERE (Vehicle_ID=" + vehicleId + ")";
            try
            {
                GetAftertreatmentReportList(query, true, ref afterTreatmentList);
                if (afterTreatmentList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetAfterTreatmentByVehicleId caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }
        #endregion
        #region Trip

        /// <summary>
        /// Returns the first trip whose extract date equals the given instant, decoded, through the
        /// ref argument; on No_Data, trip keeps its value.
        /// </summary>
        public ReportQueryStatus GetTripDataByDate(DateTime date, ref Trip trip)
        {
            string query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM Trip_Table " +
                            "WHERE (Trip_Extract_Date =" + ReportManager.Instance.GetInvarientCultureDate(date) + ")";
            try
            
            {
                SqlCeCommand command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                List<Trip> tmpTrip = null;
                GetTripReportList(query, true, ref tmpTrip);
                if (tmpTrip.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                // No ORDER BY is given, so with several trips on one instant the first row read is
                // returned.
                trip = tmpTrip[0];
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetTripDataByDate caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }

        }

        /// <summary>
        /// Closed date range on Trip_Table with endDate as given and no decoding, since
        /// updateDevice is false, so BinaryTripData stays unset on each trip.
        /// </summary>
        public ReportQueryStatus GetTripDataByDate(DateTime startDate, DateTime endDate, ref List<Trip> tripList)
        {
            List<Trip> tmpTrips = new List<Trip>();
            string query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM Trip_Table " +
                           "WHERE (Trip_Extract_Date >=" + ReportManager.Instance.GetInvarientCultureDate(startDate) +
                           ") AND (Trip_Extract_Date <=" + ReportManager.Instance.GetInvarientCultureDate(endDate) + ")";
            try
            {
                GetTripReportList(query, false, ref tripList);
                if (tripList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetTripDataByDate caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Reads the vehicle's rows from Trip_SnapShot_Table, not Trip_Table, and decodes each one.
        /// </summary>
        public ReportQueryStatus GetTripDataByVehicleId(int vehicleId, ref List<Trip> tripList)
        {
            string query = "SELECT Trip_ID, Vehicle_ID, Version_Number, Trip_Extract_Date, Trip_Data FROM Trip_SnapShot_Table " +
                            "WHERE (Vehicle_ID=" + vehicleId + ")";
            try
            {
                GetTripReportList(query, true, ref tripList);
                if (tripList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetTripDataByVehicleId caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Closed date range on Features_and_Parameters_Table without decoding, so each entry has
        /// only its raw FeatureData bytes, id, vehicle, version and date.
        /// </summary>
        public ReportQueryStatus GetFeatureDataDataByDate(DateTime startDate, DateTime endDate, ref List<FeaturesParameters> featureList)
        {
            string query = "SELECT FnP_ID, Vehicle_ID, Version_Number, FnP_Extract_Date, FnP_Data FROM " +
                           "  Features_and_Parameters_Table WHERE  (FnP_Extract_Date >=" + ReportManager.Instance.GetInvarientCultureDate(startDate) +
                           ") AND (FnP_Extract_Date <=" + ReportManager.Instance.GetInvarientCultureDate(endDate) + ")";
            try
            {
                GetFeatureReportList(query, false, ref featureList);
                if (featureList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFeatureDataDataByDate caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// Loads every feature record for one vehicle, each decoded and given its device name and
        /// engine serial number.
        /// </summary>
        public ReportQueryStatus GetFeatureDataDataVehicleId(int vehicleId, ref List<FeaturesParameters> featureList)
        {
            string query = "SELECT FnP_ID, Vehicle_ID, Version_Number, FnP_Extract_Date, FnP_Data FROM Features_and_Parameters_Table " +
                            "WHERE (Vehicle_ID=" + vehicleId + ")";
            try
            {
                GetFeatureReportList(query, true, ref featureList);
                if (featureList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetFeatureDataDataVehicleId caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        #endregion
        #region reports Data



        /// <summary>
        /// Returns every extract date of one report type as invariant-culture text, one entry per
        /// row including repeats, in the order the database returns them.
        /// </summary>
        public List<string> FetchReportExtractiondates(TypesOfEngineData tpesOfEngineData)
        {
            string queryStr = string.Empty;
            var tableName = string.Empty;
            var dateColumn = string.Empty;

            List<string> reportDates = new List<string>();
           
            // Only Fault, FeatureParameter, SuddenDecel and Trip are mapped; for any other type
            // both names stay empty, and the query string then names no column and no table.
            switch (tpesOfEngineData)
            {
                
                case TypesOfEngineData.Fault:
                    tableName = "Fault_Table";
                    dateColumn = "Fault_Extract_Date";
                    break;

                case TypesOfEngineData.FeatureParameter:
                    tableName = "Features_and_Parameters_Table";
                    dateColumn = "FnP_Extract_Date";
                    break;
               
                case TypesOfEngineData.SuddenDecel:
                    tableName = "Sudden_Decel_Table";
                    dateColumn = "Sudden_Decel_Extract_Date";
                    break;

                case TypesOfEngineData.Trip:
                    tableName = "Trip_Table";
                    dateColumn = "Trip_Extract_Date";
                    break;              
            }
            queryStr = string.Format("SELECT {0} FROM {1} ",dateColumn,tableName);
            try
            {
                SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(queryStr);
                if (resultSet != null)
                {
                    int count = 0;
                    while (resultSet.Read())
                    {
                        // Convert.ToString with InvariantCulture formats a DateTime as
                        // month/day/year with 24-hour time, whatever the machine's regional
                        // settings are.
                        var tmpString = Convert.ToString(resultSet[0], CultureInfo.InvariantCulture);
                        reportDates.Add(tmpString);
                        count++;
                    }
                }
                return reportDates;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: FetchReportExtractiondates caught an exception:" + exp1.Message + exp1.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return null;
        }

        /// <summary>
        /// Formats a date as MM-dd-yyyy when its time is exactly midnight, and otherwise with the
        /// invariant culture's full date and time; 14:30 on the 5th of March keeps its time, while
        /// 00:00:00 gives 03-05 followed by the year.
        /// </summary>
        private string ConverDateAsPerInput(DateTime date)
        {
            string tmpStr = string.Empty;
            // Only hours, minutes and seconds are tested, so a midnight value with nonzero
            // milliseconds still gets the short form.
            if (date.Hour.Equals(0))
            {
                if (date.Minute.Equals(0))
                {
                    if (date.Second.Equals(0))
                    {
                        tmpStr = date.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture);
                        return tmpStr;
                    }
                }
            }
            tmpStr = date.ToString(CultureInfo.InvariantCulture);
            return tmpStr;
        }
        /// <summary>
        ///To Get the number of engine reports from the database tables 
        /// </summary>
        /// <returns>Returns the number of engine reports if present else returns 0.</returns>
        public int GetNumberOfEngineReports()
        {
            // Order matters: the method stops at the first table that has rows, so the result is
            // that table's count, not a total across all tables.
            string[] tableNames = new string[] { "Change_Report_Table", "Fault_Table", "Features_and_Parameters_Table", "Sudden_Decel_Table", "Trip_Table", "Trip_SnapShot_Table", "Duty_Cycle_Table", "AfterTreatment_Table" };
            string query = string.Empty;
            int reportCount = 0;
            for (int index = 0; index < tableNames.Length; index++)
            {
                query = "SELECT COUNT(*) FROM " + tableNames[index];
                try
                {
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                    while (resultSet.Read())
                    {
                        // COUNT(*) returns one row, so reportCount is that table's count; with
                        // counts 0, 4 and 9 in the first three tables the method returns 4.
                        reportCount = resultSet.GetInt32(0);
                    }
                    // A table whose query fails is logged and skipped; reportCount still holds 0
                    // from the previous table, so the loop goes on to the next one.
                    if (reportCount > 0)
                    {
                        return reportCount;
                    }
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetNumberOfEngineReports caught an exception:" + exp1.Message + exp1.TargetSite);
                    LoggingManager.Logger.WriteLogToFile();
                }
            }
            return 0;
        }

        /// <summary>
        /// Loads and decodes every record of the chosen report type, highest id first, and returns
        /// it as an object the caller must cast to the matching list type; reportList is set only
        /// on Success, so No_Data leaves it unchanged.
        /// </summary>
        public ReportQueryStatus GetAllReports(TypesOfEngineData reportType, ref object reportList)
        {
            string tableName = "";
            string idColumn = "";
            string query = string.Empty;
            ReportQueryStatus status = ReportQueryStatus.Success;
            try
            {
                switch (reportType)
                {
                    case TypesOfEngineData.ChangeReport:
                        tableName = "Change_Report_Table";
                        idColumn = "FnP_ID";
                        // SELECT * relies on each table's first five columns being the id,
                        // Vehicle_ID, Version_Number, extract date and binary data in that order,
                        // because the parsers read most fields by position.
                        query = "SELECT  * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<ChangeFeature> changeList = null;
                        status = GetChangeReportList(query, true, ref changeList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = changeList;
                        }
                        break;

                    case TypesOfEngineData.Fault:
                        tableName = "Fault_Table";
                        idColumn = "Fault_ID";
                        query = "SELECT  * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<Fault> faultList = null;
                        status = GetFaultReportList(query, true, ref faultList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = faultList;
                        }
                        break;

                    case TypesOfEngineData.FeatureParameter:
                        tableName = "Features_and_Parameters_Table";
                        idColumn = "FnP_ID";
                        query = "SELECT  * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<FeaturesParameters> featureList = null;
                        status = GetFeatureReportList(query, true, ref featureList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = featureList;
                        }
                        break;

                    case TypesOfEngineData.SuddenDecel:
                        tableName = "Sudden_Decel_Table";
                        idColumn = "Sudden_Decel_ID";
                        query = "SELECT  * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<SuddenDecel> suddenList = null;
                        status = GetSuddenDecelReportList(query, true, ref suddenList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = suddenList;
                        }
                        break;

                    case TypesOfEngineData.Trip:
                        tableName = "Trip_Table";
                        idColumn = "Trip_ID";
                        query = "SELECT  * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<Trip> tripList = null;
                        // Trip, SnapShotTrip and FuelEconomy use the same trip parser; FuelEconomy
                        // reads Trip_Table exactly as Trip does.
                        status = GetTripReportList(query, true, ref tripList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = tripList;
                        }
                        break;

                    case TypesOfEngineData.SnapShotTrip:
                        tableName = "Trip_SnapShot_Table";
                        idColumn = "Trip_ID";
                        query = "SELECT  * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<Trip> snapShotTripList = null;
                        status = GetTripReportList(query, true, ref snapShotTripList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = snapShotTripList;
                        }
                        break;

                    case TypesOfEngineData.FuelEconomy:
                        tableName = "Trip_Table";
                        idColumn = "Trip_ID";
                        query = "SELECT  * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<Trip> fuelEconomyList = null;
                        status = GetTripReportList(query, true, ref fuelEconomyList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = fuelEconomyList;
                        }
                        break;

                    case TypesOfEngineData.DutyCycle:
                        tableName = "Duty_Cycle_Table";
                        idColumn = "Duty_Cycle_ID";
                        query = "SELECT  * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        // The duty-cycle and after-treatment parsers add to the list they are
                        // given instead of creating one, so a new list is passed here, while the
                        // other cases pass null.
                        List<DutyCycle> dutyCycleList = new List<DutyCycle>();
                        status = GetDutyCycleReportList(query, true, ref dutyCycleList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = dutyCycleList;
                        }
                        break;

                    case TypesOfEngineData.AfterTreatment:
                        tableName = "AfterTreatment_Table";
                        idColumn = "AfterTreatment_ID";
                        query = "SELECT  * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<AfterTreatment> afterTreatmentList = new List<AfterTreatment>();
                        status = GetAftertreatmentReportList(query, true, ref afterTreatmentList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = afterTreatmentList;
                        }
                        break;

                    // An unsupported type throws inside the try, is logged, and is rethrown to the
                    // caller.
                    default:
                        throw new ArgumentOutOfRangeException("type");
                }
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetLastTenReports caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            return status;
        }

        /// <summary>
        /// Same dispatch as GetAllReports, limited to the ten highest ids of the chosen table,
        /// highest first; reportList is again set only on Success.
        /// </summary>
        public ReportQueryStatus GetLastTenReports(TypesOfEngineData reportType, ref object reportList)
        {
            string tableName = "";
            string idColumn = "";
            string query = string.Empty;
            ReportQueryStatus status = ReportQueryStatus.Success;
            try
            {
                switch (reportType)
                {
                    case TypesOfEngineData.ChangeReport:
                        tableName = "Change_Report_Table";
                        idColumn = "FnP_ID";
                        // ORDER BY id DESC with TOP 10 picks the ten largest ids; for ids 1 to 25
                        // that is 25 down to 16.
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<ChangeFeature> changeList = null;
                        status = GetChangeReportList(query, true, ref changeList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = changeList;
                        }
                        break;

                    case TypesOfEngineData.Fault:
                        tableName = "Fault_Table";
                        idColumn = "Fault_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<Fault> faultList = null;
                        status = GetFaultReportList(query, true, ref faultList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = faultList;
                        }
                        break;

                    case TypesOfEngineData.FeatureParameter:
                        tableName = "Features_and_Parameters_Table";
                        idColumn = "FnP_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<FeaturesParameters> featureList = null;
                        status = GetFeatureReportList(query, true, ref featureList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = featureList;
                        }
                        break;

                    case TypesOfEngineData.SuddenDecel:
                        tableName = "Sudden_Decel_Table";
                        idColumn = "Sudden_Decel_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<SuddenDecel> suddenList = null;
                        status = GetSuddenDecelReportList(query, true, ref suddenList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = suddenList;
                        }
                        break;

                    case TypesOfEngineData.Trip:
                        tableName = "Trip_Table";
                        idColumn = "Trip_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<Trip> tripList = null;
                        status = GetTripReportList(query, true, ref tripList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = tripList;
                        }
                        break;

                    case TypesOfEngineData.SnapShotTrip:
                        tableName = "Trip_SnapShot_Table";
                        idColumn = "Trip_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<Trip> snapShotTripList = null;
                        status = GetTripReportList(query, true, ref snapShotTripList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = snapShotTripList;
                        }
                        break;

                    case TypesOfEngineData.FuelEconomy:
                        tableName = "Trip_Table";
                        idColumn = "Trip_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<Trip> fuelEconomyList = null;
                        status = GetTripReportList(query, true, ref fuelEconomyList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = fuelEconomyList;
                        }
                        break;

                    case TypesOfEngineData.DutyCycle:
                        tableName = "Duty_Cycle_Table";
                        idColumn = "Duty_Cycle_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        // A new list is passed because the duty-cycle parser adds to the list it
                        // gets rather than creating one.
                        List<DutyCycle> dutyCycleList = new List<DutyCycle>();
                        status = GetDutyCycleReportList(query, true, ref dutyCycleList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = dutyCycleList;
                        }
                        break;

                    case TypesOfEngineData.AfterTreatment:
                        tableName = "AfterTreatment_Table";
                        idColumn = "AfterTreatment_ID";
                        query = "SELECT TOP 10 * FROM " + tableName + " ORDER BY " + idColumn + " DESC";
                        List<AfterTreatment> afterTreatmentList = new List<AfterTreatment>();
                        status = GetAftertreatmentReportList(query, true, ref afterTreatmentList);
                        if (status == ReportQueryStatus.Success)
                        {
                            reportList = afterTreatmentList;
                        }
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("type");
                }
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetLastTenReports caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
            return status;
        }

        #region DataParsing

        /// <summary>
        /// Parses feature rows from any query that returns Vehicle_ID, Version_Number, FnP_ID,
        /// FnP_Data and FnP_Extract_Date, with FnP_Data at position 4; it always creates a new
        /// list, returns Failed for an empty query string and rethrows errors after logging.
        /// </summary>
        public ReportQueryStatus GetFeatureReportList(string query, bool updateDevice, ref List<FeaturesParameters> featureData)
        {
            featureData = new List<FeaturesParameters>();
            // This check is outside the try, so a null query throws NullReferenceException without
            // being logged.
            if (query.Length > 0)
            {
                try
                {
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                    if (resultSet != null)
                    {
                        while (resultSet.Read())
                        {
                            FeaturesParameters tmpFeatureData = new FeaturesParameters();
                            tmpFeatureData.VehicleId = Convert.ToInt32(resultSet["Vehicle_ID"]);
                            tmpFeatureData.VersionNumber = (string)resultSet["Version_Number"];
                            tmpFeatureData.FeatureParameterId = Convert.ToInt32(resultSet["FnP_ID"]);
                            // The raw bytes are always kept in FeatureData; decoding into
                            // BinaryFeatureData happens only when updateDevice is true.
                            tmpFeatureData.FeatureData = (byte[])resultSet["FnP_Data"];
                            tmpFeatureData.ExtractDate = (DateTime)resultSet["FnP_Extract_Date"];
                            if (updateDevice)
                            {
                                // GetSqlBinary(4) reads FnP_Data by position, so it must be the
                                // fifth selected column for the decoder to get the same bytes.
                                m_ByteData = (byte[])resultSet.GetSqlBinary(4);
                                // No target type is passed to FromByteArray here, unlike in the
                                // fault and trip parsers; the result is cast to BinaryFeatureData,
                                // and a version string System.Version cannot parse throws before
                                // that.
                                tmpFeatureData.BinaryFeatureData = (BinaryFeatureData)m_Formatter.FromByteArray(m_ByteData, new Version(tmpFeatureData.VersionNumber));
                                // The decoded device info gets its UnitID replaced by the vehicle
                                // name, is written back, and its engine serial number is copied
                                // onto the row object.
                                DeviceInformationStructure tmpDevice = UpdateDeviceInfo(tmpFeatureData.BinaryFeatureData.DeviceInformation, tmpFeatureData.VehicleId);
                                tmpFeatureData.BinaryFeatureData.DeviceInformation = tmpDevice;
                                tmpFeatureData.EngineSerialNumber = tmpDevice.EngineSerialNumber;
                            }
                            featureData.Add(tmpFeatureData);
                        }
                    }

                    if (featureData.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    return ReportQueryStatus.Success;                    
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "QueryReportData->GetFeatureReportList() caught an exception:" + exp1.Message + exp1.StackTrace);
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
        /// Parses fault rows by position: 0 Fault_ID, 1 Vehicle_ID, 2 Version_Number, 3 extract
        /// date, 4 binary data; the list is created before the length check, so the caller gets a
        /// non-null list even on Failed.
        /// </summary>
        public ReportQueryStatus GetFaultReportList(string query, bool updateDevice, ref List<Fault> faultList)
        {
            faultList = new List<Fault>();
            if (query.Length > 0)
            {
                try
                {
                    Fault tmpFault;
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                    while (resultSet.Read())
                    {
                        tmpFault = new Fault();
                        tmpFault.Fault_Id = resultSet.GetInt32(0);
                        tmpFault.VehicleId = resultSet.GetInt32(1);
                        tmpFault.VersionNumber = resultSet.GetString(2);
                        // GetDateTime throws on a NULL extract date, which stops the whole read
                        // and is rethrown after logging.
                        tmpFault.ExtractDate = resultSet.GetDateTime(3);
                        if (updateDevice)
                        {
                            // Fleet Analytics - column Fault_Data is image type so the "resultSet[4]" is changed to "resultSet.GetSqlBinary(4)"
                            m_ByteData = (byte[])resultSet.GetSqlBinary(4);
                            // Version_Number goes through System.Version to pick the decoding
                            // layout, so a value like 2.1 works while a bare 2 throws
                            // ArgumentException.
                            tmpFault.BinaryFaultData = (BinaryFaultData)m_Formatter.FromByteArray(m_ByteData, new Version(tmpFault.VersionNumber), typeof(BinaryFaultData));
                            DeviceInformationStructure tmpDevice = UpdateDeviceInfo(tmpFault.BinaryFaultData.DeviceInformation, tmpFault.VehicleId);
                            tmpFault.BinaryFaultData.DeviceInformation = tmpDevice;
                            tmpFault.EngineSerialNumber = tmpDevice.EngineSerialNumber;
                        }
                        // With updateDevice false the fault keeps only its id, vehicle, version
                        // and date, and BinaryFaultData and EngineSerialNumber stay unset.
                        faultList.Add(tmpFault);
                    }
                    
                    if (faultList.Count == 0)                        
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    return ReportQueryStatus.Success;                    
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "QueryReportData->GetFaultReportList() caught an exception:" + exp1.Message + exp1.StackTrace);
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
        /// Same positional parsing for trip rows; rows from Trip_Table and Trip_SnapShot_Table both
        /// fit it.
        /// </summary>
        public ReportQueryStatus GetTripReportList(string query, bool updateDevice, ref List<Trip> tripList)
        {
            tripList = new List<Trip>();
            if (query.Length > 0)
            {
                try
                {
                    Trip tmpTrip;
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                    while (resultSet.Read())
                    {
                        tmpTrip = new Trip();
                        tmpTrip.TripId = resultSet.GetInt32(0);
                        tmpTrip.VehicleId = resultSet.GetInt32(1);
                        tmpTrip.VersionNumber = resultSet.GetString(2);
                        tmpTrip.ExtractDate = resultSet.GetDateTime(3);
                        if (updateDevice)
                        {
                            // Fleet Analytics - column Trip_Data is image type so the "resultSet[4]" is changed to "resultSet.GetSqlBinary(4)"
                            m_ByteData = (byte[])resultSet.GetSqlBinary(4);
                            // The target type passed here and the cast must agree; the decoded
                            // DeviceInformation is updated with the vehicle name on the next line.
                            tmpTrip.BinaryTripData = (BinaryTripData)m_Formatter.FromByteArray(m_ByteData, new Version(tmpTrip.VersionNumber), typeof(BinaryTripData));
                            DeviceInformationStructure tmpDevice = UpdateDeviceInfo(tmpTrip.BinaryTripData.DeviceInformation, tmpTrip.VehicleId);
                            tmpTrip.BinaryTripData.DeviceInformation = tmpDevice;
                            tmpTrip.EngineSerialNumber = tmpDevice.EngineSerialNumber;
                        }
                        tripList.Add(tmpTrip);

                    }                    
                    if(tripList.Count == 0)
					{
						return ReportQueryStatus.No_Data;
					}
                    return ReportQueryStatus.Success;
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "QueryReportData->GetTripReportList() caught an exception:" + exp1.Message + exp1.StackTrace);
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
        /// Parses sudden-decel rows, decoding from a fixed 16384-byte buffer instead of the
        /// column's exact length.
        /// </summary>
        public ReportQueryStatus GetSuddenDecelReportList(string query, bool updateDevice, ref List<SuddenDecel> sdList)
        {
            sdList = new List<SuddenDecel>();
            if (query.Length > 0)
            {
                try
                {
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                    while (resultSet.Read())
                    {
                        SuddenDecel tmpSd = new SuddenDecel();
                        tmpSd.SuddenDecelId = resultSet.GetInt32(0);
                        tmpSd.VehicleId = resultSet.GetInt32(1);
                        tmpSd.VersionNumber = resultSet.GetString(2);
                        tmpSd.ExtractDate = resultSet.GetDateTime(3);
                        if (updateDevice)
                        {
                            // A new 16384-byte array per row; GetBytes copies from offset 0 of
                            // column 4 into it, and the full 16384-byte array goes to the decoder.
                            m_ByteData = new byte[16384];
                            resultSet.GetBytes(4, 0, m_ByteData, 0, m_ByteData.Length);
                            tmpSd.BinarySuddenDecelData = (BinarySuddenDecelData)m_Formatter.FromByteArray(m_ByteData, new Version(tmpSd.VersionNumber));
                            DeviceInformationStructure tmpDevice = UpdateDeviceInfo(tmpSd.BinarySuddenDecelData.DeviceInformation, tmpSd.VehicleId);
                            tmpSd.BinarySuddenDecelData.DeviceInformation = tmpDevice;
                            tmpSd.EngineSerialNumber = tmpDevice.EngineSerialNumber;
                        }
                        sdList.Add(tmpSd);
                    }
                    if(sdList.Count == 0)
					{
						return ReportQueryStatus.No_Data;
					}
                    return ReportQueryStatus.Success;
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "QueryReportData->GetSuddenDecelReportList() caught an exception:" + exp1.Message + exp1.StackTrace);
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
        /// Parses duty-cycle rows into the caller's list without creating or clearing it; a null
        /// list throws when the first row is added, and earlier entries stay in front of the new
        /// ones.
        /// </summary>
        public ReportQueryStatus GetDutyCycleReportList(string query, bool updateDevice, ref List<DutyCycle> dutyCycleList)
        {
            if (query.Length > 0)
            {
                try
                {
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                    while (resultSet.Read())
                    {
                        DutyCycle tmpDutyCycle = new DutyCycle();
                        tmpDutyCycle.DutyCycleId = resultSet.GetInt32(0);
                        tmpDutyCycle.VehicleId = resultSet.GetInt32(1);
                        tmpDutyCycle.VersionNumber = resultSet.GetString(2);
                        tmpDutyCycle.ExtractDate = resultSet.GetDateTime(3);
                        if (updateDevice)
                        {
                            // Same fixed 16384-byte buffer as the sudden-decel parser, filled from
                            // offset 0 of column 4.
                            m_ByteData = new byte[16384];
                            resultSet.GetBytes(4, 0, m_ByteData, 0, m_ByteData.Length);
                            tmpDutyCycle.BinaryDutyCycleData = (BinaryDutyCycleData)m_Formatter.FromByteArray(m_ByteData, new Version(tmpDutyCycle.VersionNumber));
                            DeviceInformationStructure tmpDevice = UpdateDeviceInfo(tmpDutyCycle.BinaryDutyCycleData.DeviceInformation, tmpDutyCycle.VehicleId);
                            tmpDutyCycle.BinaryDutyCycleData.DeviceInformation = tmpDevice;
                            tmpDutyCycle.EngineSerialNumber = tmpDevice.EngineSerialNumber;
                        }
                        dutyCycleList.Add(tmpDutyCycle);
                    }
                    if(dutyCycleList.Count == 0)
					{
						return ReportQueryStatus.No_Data;
					}
                    return ReportQueryStatus.Success;
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "QueryReportData->GetDutyCycleReportList() caught an exception:" + exp1.Message + exp1.StackTrace);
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
        /// Duty-cycle records for a vehicle list and an optional date window; dutyCycleList is
        /// added to, so the caller must pass a non-null list, and the No_Data check counts entries
        /// it already held.
        /// </summary>
        public ReportQueryStatus GetDutyCycleDataByVehicleList(VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<DutyCycle> dutyCycleList)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetDutyCycleDataByVehicleList : input(s) are not valid");
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }
            try
            {
                string query = string.Empty;
                switch (searchColumns)
                {
                    case VehicleColumns.VehicleId:
                        query = "SELECT Duty_Cycle_ID, Vehicle_ID, Version_Number, Duty_Cycle_Extract_Date, Duty_Cycle_Data FROM Duty_Cycle_Table WHERE Vehicle_ID IN (" + searchText + ")";
                        break;

                    case VehicleColumns.VehicleName:
                        query = "SELECT Duty_Cycle_ID, Vehicle_ID, Version_Number, Duty_Cycle_Extract_Date, Duty_Cycle_Data FROM Duty_Cycle_Table WHERE Vehicle_Name IN (" + searchText + ")";
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("searchColumns");

                }

                // With both dates the upper bound is endDate plus one day, like the other
                // vehicle-list methods.
                if (startDate.HasValue && endDate.HasValue)
                {
                    query += string.Format(" AND (Duty_Cycle_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    query += string.Format(" AND (Duty_Cycle_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    query += string.Format(" AND (Duty_Cycle_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
                }
                // The parser's own status is ignored; the Count check below decides between
                // No_Data and Success.
                GetDutyCycleReportList(query, true, ref dutyCycleList);
                if (dutyCycleList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetDutyCycleDataByVehicleList caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

        /// <summary>
        /// After-treatment parser with the duty-cycle contract: a fixed 16384-byte buffer per row,
        /// and rows added to the caller's list.
        /// </summary>
        public ReportQueryStatus GetAftertreatmentReportList(string query, bool updateDevice, ref List<AfterTreatment> afterTreatmentList )
        {
            if (query.Length > 0)
            {
                try
                {
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                    while (resultSet.Read())
                    {
                        AfterTreatment tmpAftertreatment = new AfterTreatment();
                        tmpAftertreatment.AfterTreatmentId = resultSet.GetInt32(0);
                        tmpAftertreatment.VehicleId = resultSet.GetInt32(1);
                        tmpAftertreatment.VersionNumber = resultSet.GetString(2);
                        tmpAftertreatment.ExtractDate = resultSet.GetDateTime(3);
                        if (updateDevice)
                        {
                            // A new 16384-byte array per row, filled from offset 0 of column 4 and
                            // passed whole to the decoder.
                            m_ByteData = new byte[16384];
                            resultSet.GetBytes(4, 0, m_ByteData, 0, m_ByteData.Length);
                            tmpAftertreatment.BinaryAfterTreatmentData = (BinaryAfterTreatmentData)m_Formatter.FromByteArray(m_ByteData, new Version(tmpAftertreatment.VersionNumber));
                            DeviceInformationStructure tmpDevice = UpdateDeviceInfo(tmpAftertreatment.BinaryAfterTreatmentData.DeviceInformation, tmpAftertreatment.VehicleId);
                            tmpAftertreatment.BinaryAfterTreatmentData.DeviceInformation = tmpDevice;
                            tmpAftertreatment.EngineSerialNumber = tmpDevice.EngineSerialNumber;
                        }
                        afterTreatmentList.Add(tmpAftertreatment);
                    }
                    if (afterTreatmentList.Count == 0)
                    {
                        return ReportQueryStatus.No_Data;
                    }
                    return ReportQueryStatus.Success;
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "QueryReportData->GetAftertreatmentReportList() caught an exception:" + exp1.Message + exp1.StackTrace);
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
        /// After-treatment records for a vehicle list and an optional date window; the same
        /// added-to-list rule applies as in the duty-cycle variant.
        /// </summary>
        public ReportQueryStatus GetAftertreatmentDataByVehicleList(VehicleColumns searchColumns, string searchText, DateTime? startDate, DateTime? endDate, ref List<AfterTreatment> aftertreatmentList)
        {
            if (searchText == null || searchText.Length == 0)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetAftertreatmentDataByVehicleList : input(s) are not valid");
                LoggingManager.Logger.WriteLogToFile();
                return ReportQueryStatus.Failed;
            }
            try
            {
                string query = string.Empty;
                switch (searchColumns)
                {
                    case VehicleColumns.VehicleId:
                        query = "SELECT AfterTreatment_ID, Vehicle_ID, Version_Number, AfterTreatment_Extract_Date, AfterTreatment_Data FROM AfterTreatment_Table WHERE Vehicle_ID IN (" + searchText + ")";
                        break;

                    case VehicleColumns.VehicleName:
                        query = "SELECT AfterTreatment_ID, Vehicle_ID, Version_Number, AfterTreatment_Extract_Date, AfterTreatment_Data FROM AfterTreatment_Table WHERE Vehicle_Name IN (" + searchText + ")";
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("searchColumns");

                }

                if (startDate.HasValue && endDate.HasValue)
                {
                    query += string.Format(" AND (AfterTreatment_Extract_Date BETWEEN {0} AND {1})", ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                }
                else if (startDate.HasValue)
                {
                    query += string.Format(" AND (AfterTreatment_Extract_Date >= {0})", ReportManager.Instance.GetInvarientCultureDate(startDate));
                }
                else if (endDate.HasValue)
                {
                    query += string.Format(" AND (AfterTreatment_Extract_Date <= {0})", ReportManager.Instance.GetInvarientCultureDate(endDate));
                }
                // The parser's status is ignored, and Count below includes any entries the
                // caller's list already held.
                GetAftertreatmentReportList(query, true, ref aftertreatmentList);
                if (aftertreatmentList.Count == 0)
                {
                    return ReportQueryStatus.No_Data;
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "From QueryReportData.cs: GetAftertreatmentDataByVehicleList caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }
        }

    /// <summary>
    /// Parses change-report rows; the list is created inside the try only for a non-empty query, so
    /// on Failed the ref argument keeps whatever the caller passed.
    /// </summary>
    public ReportQueryStatus GetChangeReportList(string query, bool updateDevice, ref List<ChangeFeature> changeList)
        {
            int dataLength = 0;
            if (query.Length > 0)
            {
                try
                {
                    changeList = new List<ChangeFeature>();
                    ChangeFeature tmpChangeData = new ChangeFeature();
                    SqlCeResultSet resultSet = m_DatabaseOperations.ExecuteQuery(query);
                    while (resultSet.Read())
                    {
                        tmpChangeData = new ChangeFeature();
                        tmpChangeData.Change_Id = resultSet.GetInt32(0);
                        tmpChangeData.VehicleId = resultSet.GetInt32(1);
                        tmpChangeData.VersionNumber = resultSet.GetString(2);
                        tmpChangeData.ExtractDate = resultSet.GetDateTime(3);
                        if (updateDevice)
                        {
                            // A second command on ReportManager's connection asks for DATALENGTH
                            // of this row's FnP_Data so the buffer matches the stored size; a
                            // 5000-byte value gives a 5000-byte array.
                            SqlCeCommand command = new SqlCeCommand("SELECT DATALENGTH (FnP_Data) FROM Change_Report_Table WHERE FnP_ID = '" + tmpChangeData.Change_Id + "'", ReportManager.Instance.DatabaseConnection);
                            // If no row matches, or FnP_Data is NULL, the (int) unbox throws, and
                            // the exception is logged and rethrown.
                            dataLength = (int)command.ExecuteScalar();
                            m_ByteData = new byte[dataLength];
                            // The buffer is exactly the stored length, so GetBytes fills it
                            // completely and the decoder sees no trailing zero bytes.
                            resultSet.GetBytes(4, 0, m_ByteData, 0, m_ByteData.Length);
                            tmpChangeData.BinaryChangeData = (BinaryChangeData)m_Formatter.FromByteArray(m_ByteData, new Version(tmpChangeData.VersionNumber));
                            DeviceInformationStructure tmpDevice = UpdateDeviceInfo(tmpChangeData.BinaryChangeData.DeviceInformation, tmpChangeData.VehicleId);
                            tmpChangeData.BinaryChangeData.DeviceInformation = tmpDevice;
                            tmpChangeData.EngineSerialNumber = tmpDevice.EngineSerialNumber;
                        }
                        changeList.Add(tmpChangeData);
                    }

                    if(changeList.Count == 0)
					{
						return ReportQueryStatus.No_Data;
					}
                    return ReportQueryStatus.Success;
                }
                catch (Exception exp1)
                {
                    LoggingManager.Logger.Log(LoggingLevels.DEBUG, "QueryReportData->GetChangeReportList() caught an exception:" + exp1.Message + exp1.StackTrace);
                    LoggingManager.Logger.WriteLogToFile();
                    throw;
                }
            }
            else
            {
                return ReportQueryStatus.Failed;
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// Builds the trip-group list: each group gets the full vehicle list with IsChecked set on
        /// the vehicles whose ids appear in its comma-separated Vehicle_Ids; errors are logged and
        /// give Failed with the groups built so far.
        /// </summary>
        public ReportQueryStatus GetTripGroupData(ref ObservableCollection<TripGroup> tripGroupData)
        {
            tripGroupData = new ObservableCollection<TripGroup>();
            try
            {
                ObservableCollection<Vehicle> vehicleListData;
                Vehicle tmpVehicleInfo;
                List<Vehicle> vehicleTempList = new List<Vehicle>();
                // Loads all vehicles once through the static GetAllVehicle; its status is not
                // checked, so on failure vehicleTempList holds only the rows read before the
                // error.
                GetAllVehicle(ref vehicleTempList);
                TripGroup tmpTripGroup;
                string query = "SELECT Group_Id, Group_Name, Vehicle_Ids FROM  Trip_Group_Table";
                SqlCeCommand command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        vehicleListData = new ObservableCollection<Vehicle>();
                        // Vehicle_Ids is read as text; a NULL there makes GetString throw, which
                        // ends the whole load with Failed.
                        string ids = resultSet.GetString(2);
                        // An empty id string gives the group an empty vehicle collection, not the
                        // full list with nothing checked.
                        if (ids.Length > 0)
                        {
                            foreach (Vehicle tmpData in vehicleTempList)
                            { 
                                tmpVehicleInfo = tmpData; 
                                // Ids are matched as exact strings after splitting on commas with
                                // no trimming; for 2,5 vehicles 2 and 5 are checked, but for 2, 5
                                // the second piece is a space followed by 5 and vehicle 5 stays
                                // unchecked, and IsChecked is only ever set to true here.
                                if(Array.IndexOf(ids.Split(','), tmpData.VehicleId.ToString()) >= 0)
                                    tmpVehicleInfo.IsChecked = true;
                                vehicleListData.Add(tmpVehicleInfo);
                            }
                        }
                        // Group id and name are read by position 0 and 1 from the SELECT above.
                        tmpTripGroup = new TripGroup(resultSet.GetInt32(0), resultSet.GetString(1), vehicleListData);
                        tripGroupData.Add(tmpTripGroup);
                    }
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "QueryReportData->GetTripGroupData() caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return ReportQueryStatus.Failed;
        }



        /// <summary>
        /// Builds the trip-template list: each template lists every calculated and regular trip
        /// parameter with a localized label, and marks as selected those whose integer enum value
        /// appears in Template_Trip_Parameters.
        /// </summary>
        public ReportQueryStatus GetTripTemplateData(ref ObservableCollection<TripTemplate> tripTemplateData)
        {
            tripTemplateData = new ObservableCollection<TripTemplate>();
            try
            {
                TripTemplate tmpTripTemplate;
                ObservableCollection<TripTemplateParameter> tripParameters;
                Torlalor.LorvoRix.Common.EcmDataManagement.SystemName tmpParameter;
                SystemName[] tmpTripParameters = ReportManager.Instance.TripParameterList;
                SystemName[] tmpCalculatedTripParameters = ReportManager.Instance.CalculatedTripParameterList;
                TripTemplateParameter tripTemplateParameter;
                // Calculated parameters are copied first and regular ones after them, which sets
                // the order of every template's parameter list; with 3 calculated and 10 regular
                // parameters the array holds 13 entries, the calculated ones at indexes 0 to 2.
                SystemName[] allParameters = new SystemName[tmpTripParameters.Length + tmpCalculatedTripParameters.Length];
                Array.Copy(tmpCalculatedTripParameters, 0, allParameters, 0, tmpCalculatedTripParameters.Length);
                Array.Copy(tmpTripParameters, 0, allParameters, tmpCalculatedTripParameters.Length, tmpTripParameters.Length);
                string query = "SELECT Template_Id, Template_Name, Template_Trip_Parameters FROM  Trip_Template_Table";
                SqlCeCommand command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None);
                if (resultSet != null)
                {
                    while (resultSet.Read())
                    {
                        tripParameters = new ObservableCollection<TripTemplateParameter>();
                        string ids = resultSet.GetString(2);
                        if (ids.Length > 0)
                        {
                            foreach (SystemName tmpData in allParameters)
                            {
                                tmpParameter = tmpData;
                                // Matches on the enum's integer value as text; for a stored 4,12
                                // the parameters with value 4 or 12 are selected, with the same
                                // no-trimming rule as trip groups.
                                if (Array.IndexOf(ids.Split(','), ((int)tmpParameter).ToString()) >= 0)
                                {
                                    // The label comes from the localization key made of
                                    // SystemName_ followed by the enum member's name.
                                    tripTemplateParameter = new TripTemplateParameter(tmpData, CommonViewModel.GetLocalizedContent("SystemName_" + tmpData.ToString()));
                                    tripTemplateParameter.IsSelected = true;
                                }
                                else
                                {
                                    tripTemplateParameter = new TripTemplateParameter(tmpData, CommonViewModel.GetLocalizedContent("SystemName_" + tmpData.ToString()));
                                }
                                tripParameters.Add(tripTemplateParameter);
                            }
                        }
                        // Template id and name are read by position 0 and 1; an empty parameter
                        // string gives the template an empty parameter collection.
                        tmpTripTemplate = new TripTemplate(resultSet.GetInt32(0), resultSet.GetString(1), tripParameters);
                        tripTemplateData.Add(tmpTripTemplate);
                    }
                }
                return ReportQueryStatus.Success;
            }
            catch (Exception exp1)
            {
                LoggingManager.Logger.Log(LoggingLevels.DEBUG, "QueryReportData->GetTripTemplateData() caught an exception:" + exp1.Message + exp1.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return ReportQueryStatus.Failed;
        }
    }
}
