using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Torlalor.LorvoRix.Common.Logging;
using System.Data.SqlServerCe;
using Torlalor.LorvoRix.Common.Serialization;
using System.Data;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Class holds methods useful for entering Data into the report manager database
    /// </summary>
    public class ReportRoadRelayDataInput
    {

        #region Public Methods

        /// <summary>
        /// Adds a new company to the report manager database
        /// </summary>
        /// <param name="companyName">Name of the company</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddCompany(string companyName)
        {
            return AddCompany(companyName, ReportManager.Instance.DatabaseConnection);
        }


        /// <summary>
        /// Adds a new company to the report manager database
        /// </summary>
        /// <param name="companyName">Name of the company</param>
        /// <param name="connection">The connection where the data insert will be executed</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddCompany(string companyName, SqlCeConnection connection)
        {
            if (companyName == null || companyName.Length == 0)
            {
                return false;
            }

            try
            {
                SqlCeCommand command = new SqlCeCommand("INSERT INTO RoadRelay_Company_Table (Company_Name) VALUES (@CompanyName)", connection);
                command.Parameters.AddWithValue("@CompanyName", companyName);
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: Add Company caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Adds a new fleet to the report manager database
        /// </summary>
        /// <param name="companyId">The company id of the parent company</param>
        /// <param name="fleetName">Name of the fleet</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddFleet(int companyId, string fleetName, string FleetPassword)
        {
            return AddFleet(companyId, fleetName, FleetPassword, ReportManager.Instance.DatabaseConnection);
        }


        /// <summary>
        /// Adds a new fleet to the report manager database
        /// </summary>
        /// <param name="companyId">The company id of the parent company</param>
        /// <param name="fleetName">Name of the fleet</param>
        /// <param name="connection">The connection where the data insert will be executed</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddFleet(int companyId, string fleetName, string FleetPassword, SqlCeConnection connection)
        {
            if (fleetName == null || fleetName.Length == 0 || connection == null)
            {
                return false;
            }

            try
            {
                SqlCeCommand command = new SqlCeCommand("INSERT INTO RoadRelay_Fleet_Table (Company_ID,Fleet_Name, Password) VALUES ('" + companyId + "',@FleetName,@Password)", connection);
                command.Parameters.AddWithValue("@FleetName", fleetName);
                command.Parameters.AddWithValue("@Password", SqlText(FleetPassword));
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: Add Fleet caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Updates all fleet information
        /// </summary>
        /// <param name="fleetId">Fleet to be updates</param>
        /// <param name="fleetName">New name of fleet</param>
        /// <param name="FleetPassword">New password</param>
        /// <returns></returns>
        public bool UpdateFleet(int fleetId, string fleetName, string FleetPassword)
        {
            if (fleetName == null || fleetName.Length == 0)
            {
                return false;
            }

            try
            {
                SqlCeCommand command = new SqlCeCommand("UPDATE RoadRelay_Fleet_Table SET Fleet_Name=@FleetName, Password=@Password WHERE Fleet_Id='" + fleetId + "'", ReportManager.Instance.DatabaseConnection);
                command.Parameters.AddWithValue("@FleetName", fleetName);
                command.Parameters.AddWithValue("@Password", SqlText(FleetPassword));
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: Update Fleet Name caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// updates password
        /// </summary>
        /// <param name="fleetId"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public bool UpdateFleetPassword(int fleetId, string Password)
        {
            if (Password == null || Password.Length == 0)
            {
                return false;
            }

            try
            {
                SqlCeCommand command = new SqlCeCommand("UPDATE RoadRelay_Fleet_Table SET Password=@Password WHERE Fleet_Id='" +
                    fleetId + "'", ReportManager.Instance.DatabaseConnection);
                command.Parameters.AddWithValue("@Password", Password);
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: Update Fleet Name caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Adds a new subfleet to the report manager database
        /// </summary>
        /// <param name="fleetId">The fleet id of the parent fleet</param>
        /// <param name="subFleetName">Name of the subFleet</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddSubFleet(int fleetId, string subFleetName, string SubFleetPassword)
        {
            return AddSubFleet(fleetId, subFleetName, SubFleetPassword, ReportManager.Instance.DatabaseConnection);
        }


        /// <summary>
        /// Adds a new subselet to the report manager database
        /// </summary>
        /// <param name="fleetId">The fleet id of the parent fleet</param>
        /// <param name="subFleetName">Name of the subFleet</param>
        /// <param name="connection">The connection where the data insert will be executed</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddSubFleet(int fleetId, string subFleetName, string SubFleetPassword, SqlCeConnection connection)
        {
            if (subFleetName == null || subFleetName.Length == 0 || connection == null)
            {
                return false;
            }

            try
            {
                SqlCeCommand command = new SqlCeCommand("INSERT INTO RoadRelay_Subfleet_Table (Fleet_ID,Subfleet_Name, Password) VALUES ('" + fleetId + "',@SubfleetName,@Password)", connection);
                command.Parameters.AddWithValue("@SubfleetName", subFleetName);
                command.Parameters.AddWithValue("@Password", SqlText(SubFleetPassword));
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: AddSubFleet caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Checks to see if there are more than one subfleets with the same name
        /// Specific behavior of the caller determines whether user is brought to a specific page.
        /// </summary>
        /// <param name="fleetId"></param>
        /// <param name="subfleetName"></param>
        /// <returns>true/false</returns>
        public bool CheckDuplicateSubfleet(int fleetId, string subfleetName)
        {
            int count = 0;

            try
            {
                SqlCeCommand commandSelect = new SqlCeCommand("SELECT COUNT(*) " +
                                        "FROM RoadRelay_Subfleet_Table " +
                                        "WHERE ((Fleet_ID LIKE '" + fleetId + "') " +
                                        "AND (Subfleet_Name LIKE @SubfleetName))", ReportManager.Instance.DatabaseConnection);
                commandSelect.Parameters.AddWithValue("@SubfleetName", SqlText(subfleetName));

                SqlCeResultSet Results = commandSelect.ExecuteResultSet(ResultSetOptions.Scrollable);

                while (Results.Read())
                {
                    count += Results.GetInt32(0);
                }

                if (count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: CheckDuplicateSubfleet caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Updates all subfleet information
        /// </summary>
        /// <param name="subfleetId">Subfleet to be updated</param>
        /// <param name="subfleetName">new name of subfleet</param>
        /// <param name="SubFleetPassword">nwe password</param>
        /// <returns></returns>
        public bool UpdateSubfleet(int FleetId, int subfleetId, string subfleetName, string SubFleetPassword)
        {
            if (subfleetName == null || subfleetName.Length == 0)
            {
                return false;
            }

            try
            {
                SqlCeCommand command = new SqlCeCommand("UPDATE RoadRelay_Subfleet_Table SET Fleet_ID='" + FleetId + "', Subfleet_Name=@SubfleetName, Password=@Password WHERE Subfleet_Id='"
                    + subfleetId + "'", ReportManager.Instance.DatabaseConnection);
                command.Parameters.AddWithValue("@SubfleetName", subfleetName);
                command.Parameters.AddWithValue("@Password", SqlText(SubFleetPassword));
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: Update SubFleet Name caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Updates just subfleet password
        /// </summary>
        /// <param name="subfleetId"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public bool UpdateSubfleetPassword(int subfleetId, string Password)
        {
            if (Password == null || Password.Length == 0)
            {
                return false;
            }

            try
            {
                SqlCeCommand command = new SqlCeCommand("UPDATE RoadRelay_Subfleet_Table SET Password=@Password WHERE Subfleet_Id='"
                    + subfleetId + "'", ReportManager.Instance.DatabaseConnection);
                command.Parameters.AddWithValue("@Password", Password);
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: Update SubFleet Name caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }
        /// <summary>
        /// Updates the fleet for which the subfleet belongs
        /// </summary>
        /// <param name="subfleetId">subfleet id to update</param>
        /// <param name="newFleetId">new fleet id to move the subfleet</param>
        /// <returns></returns>
        public bool UpdateSubfleetFleet(int subfleetId, int newFleetId)
        {

            try
            {
                SqlCeCommand command = new SqlCeCommand("UPDATE RoadRelay_Subfleet_Table SET Fleet_ID='" + newFleetId + "' WHERE Subfleet_ID='" + subfleetId + "'", ReportManager.Instance.DatabaseConnection);
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: Update SubFleet Fleet caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Updates the subfleet for wich the vehicle belongs
        /// </summary>
        /// <param name="vehicleId">vehicleid to update</param>
        /// <param name="newSubfleetId">subfleet id to move the vehicle</param>
        /// <returns></returns>
        public bool UpdateVehicleSubfleet(int vehicleId, int newSubfleetId)
        {
            SqlCeCommand command = new SqlCeCommand("UPDATE RoadRelay_Vehicle_Table SET Subfleet_ID='" + newSubfleetId + "' WHERE Vehicle_ID='" + vehicleId + "'", ReportManager.Instance.DatabaseConnection);
            return command.ExecuteNonQuery() > 0;
        }

        /// <summary>
        /// Updates vehicle data.
        /// </summary>
        /// <param name="vehicle">The vehicle to be updates</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddVehicleData(Vehicle vehicle)
        {
            return AddVehicleData(vehicle, ReportManager.Instance.DatabaseConnection);
        }

        /// <summary>
        /// Updates vehicle data.
        /// </summary>
        /// <param name="vehicle">Vehicle to be updated</param>
        /// <param name="connection">The SQL Connection to use for export</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddVehicleData(Vehicle vehicle, SqlCeConnection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // Open connection if not open
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }

            try
            {
                if (ReportManager.Instance.DemoMode)
                {
                    return true;
                }

                String command = "SELECT Vehicle_ID FROM RoadRelay_Vehicle_Table WHERE Engine_Serial_Number=@EngineSerialNumber";
                SqlCeCommand commandSelect = new SqlCeCommand(command, connection);
                commandSelect.Parameters.AddWithValue("@EngineSerialNumber", SqlText(vehicle.EngineSerialNumber));
                SqlCeResultSet results = commandSelect.ExecuteResultSet(ResultSetOptions.Scrollable);

                if (results.HasRows)
                {
                    String StringAppend = String.Empty;
                    //Only update the engine model when one was sent to report manager
                    if (!String.IsNullOrEmpty(vehicle.EngineModel))
                    {
                        StringAppend = ", Engine_Model= @EngineModel";
                    }

                    command = "UPDATE RoadRelay_Vehicle_Table SET Vehicle_Name=@VehicleName, Calibration_Version=@CalibrationVersion, Subfleet_Id= '"
                        + vehicle.SubFleetId + "'" + StringAppend + " WHERE Engine_Serial_Number=@EngineSerialNumber";
                }
                else
                {
                    command = "INSERT INTO RoadRelay_Vehicle_Table (Subfleet_ID,Vehicle_Name,Engine_Serial_Number,Engine_Model,Calibration_Version) VALUES ('" +
                            vehicle.SubFleetId + "',@VehicleName,@EngineSerialNumber,@EngineModel,@CalibrationVersion)";
                }

                SqlCeCommand newCommand = new SqlCeCommand(command, connection);
                newCommand.Parameters.AddWithValue("@VehicleName", SqlText(vehicle.VehicleName));
                newCommand.Parameters.AddWithValue("@EngineSerialNumber", SqlText(vehicle.EngineSerialNumber));
                newCommand.Parameters.AddWithValue("@CalibrationVersion", SqlText(vehicle.CalibrationVersion));
                if (command.Contains("@EngineModel"))
                {
                    newCommand.Parameters.AddWithValue("@EngineModel", SqlText(vehicle.EngineModel));
                }
                return newCommand.ExecuteNonQuery() > 0;

            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: addVehicleData caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Resets Vehicle table data
        /// </summary>
        /// <param name="connection">The SQL Connection to use for export</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool ResetVehicleData(SqlCeConnection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // Open connection if not open
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }

            try
            {
                try
                {
                    SqlCeCommand newCommand = new SqlCeCommand("DELETE FROM RoadRelay_Vehicle_Table", connection);
                    newCommand.ExecuteNonQuery();
                    newCommand = new SqlCeCommand("ALTER TABLE RoadRelay_Vehicle_Table ALTER COLUMN Vehicle_ID IDENTITY (1,1)", connection);
                    newCommand.ExecuteNonQuery();
                }
                catch
                {
                    //ignore, bad key

                }

                SqlCeCommand insertCommand = new SqlCeCommand("INSERT INTO RoadRelay_Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES (1, 'CM2250', '66666666', 'ISL 2010', '5.3.5.2')", connection);
                insertCommand.ExecuteNonQuery();

                insertCommand = new SqlCeCommand("INSERT INTO RoadRelay_Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES        (1,'CM 850','22222222','ISL 03','6.4.2.3')", connection);
                insertCommand.ExecuteNonQuery();

                insertCommand = new SqlCeCommand("INSERT INTO RoadRelay_Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version)VALUES        (1,'CM 870','33333333','ISX 02','5.5.0.1')", connection);
                insertCommand.ExecuteNonQuery();

                insertCommand = new SqlCeCommand("INSERT INTO RoadRelay_Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version)VALUES        (1,'CM 876','44444444','ISM 07','8.1.0.62')", connection);
                insertCommand.ExecuteNonQuery();

                insertCommand = new SqlCeCommand("INSERT INTO RoadRelay_Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES        (1,'CM 2150','11111111','ISB 07','6.4.1.10')", connection);
                insertCommand.ExecuteNonQuery();

                insertCommand = new SqlCeCommand("INSERT INTO RoadRelay_Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES        (1,'CM 2250','55555555','ISX 2010','6.16.0.5')", connection);
                insertCommand.ExecuteNonQuery();
            }

            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: Demo mmode REset Vehicled ata caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }

            return true;
        }

        /// <summary>
        /// Adds new fault data
        /// </summary>
        /// <param name="vehicleId">Id of the vehicle</param>
        /// <param name="faultData">New Fault Data from the linkedit device</param>
        /// <returns>Ture if successful, false otherwise</returns>
        public bool AddFaultData(int vehicleId, RoadRelayBinaryFaultData faultData)
        {
            if (faultData == null)
            {
                return false;
            }

            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }

            BinaryFormatter bf = new BinaryFormatter();

            byte[] dataArray = bf.ToByteArray(faultData);
            try
            {

                SqlCeCommand command = new SqlCeCommand(
                    "INSERT INTO RoadRelay_Fault_Table (Vehicle_ID,Version_Number,Fault_Extract_Date,Fault_Data) VALUES ('" + vehicleId + "','"
                    + ReportManager.Instance.VersionNumber + "'," + ReportManager.Instance.GetInvarientCultureDate(DateTime.Now)
                    + ",@Data)",
                    ReportManager.Instance.DatabaseConnection);

                command.Parameters.Add("@Data", SqlDbType.VarBinary, dataArray.Length).Value = dataArray;
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "Save RR fault report to database failed. exp=" + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Adds new features and parameters data
        /// </summary>
        /// <param name="vehicleId">Id for the vehicle</param>
        /// <param name="featuresParameters">new feature data</param>
        /// <returns>Ture if success, false otherwise</returns>
        public bool AddFeaturesParamaters(int vehicleId, RoadRelayBinaryFeatureData featuresParameters)
        {
            if (featuresParameters == null)
            {
                return false;
            }

            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }


            BinaryFormatter bf = new BinaryFormatter();
            byte[] dataArray = bf.ToByteArray(featuresParameters);

            try
            {

                SqlCeCommand command = new SqlCeCommand(
                    "INSERT INTO RoadRelay_Features_and_Parameters_Table (Vehicle_ID,Version_Number,FnP_Extract_Date,FnP_Data) VALUES ('"
                    + vehicleId + "','"
                    + ReportManager.Instance.VersionNumber + "',"
                    + ReportManager.Instance.GetInvarientCultureDate(DateTime.Now)
                    + ",@Data)",
                    ReportManager.Instance.DatabaseConnection);

                command.Parameters.Add("@Data", SqlDbType.VarBinary, dataArray.Length).Value = dataArray;
                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "Save RR feature setting report to database failed. exp=" + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Adds new Change Report data
        /// </summary>
        /// <param name="vehicleId">Id of the vehicle</param>
        /// <param name="changeData">New change report data</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddChangeData(int vehicleId, RoadRelayBinaryChangeData changeData)
        {
            if (changeData == null)
            {
                return false;
            }
            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }

            BinaryFormatter bf = new BinaryFormatter();
            try
            {
                byte[] dataArray = bf.ToByteArray(changeData);


                SqlCeCommand command = new SqlCeCommand(
                    "INSERT INTO RoadRelay_Change_Report_Table (Vehicle_ID,Version_Number,FnP_Extract_Date,FnP_Data) VALUES ('"
                    + vehicleId + "','"
                    + ReportManager.Instance.VersionNumber + "'," + ReportManager.Instance.GetInvarientCultureDate(DateTime.Now)
                    + ",@Data)", ReportManager.Instance.DatabaseConnection);


                command.Parameters.Add("@Data", SqlDbType.VarBinary, dataArray.Length).Value = dataArray;

                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "Save RR change report to database failed. exp=" + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Adds new Sudden Deceleration Data
        /// </summary>
        /// <param name="vehicleId">The id of the vehicle</param>
        /// <param name="suddenDecel">The Sudden Deceleration Data</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddSuddenDecelData(int vehicleId, RoadRelayBinarySuddenDecelData suddenDecel)
        {
            if (suddenDecel == null)
            {
                return false;
            }

            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }

            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                byte[] dataArray = bf.ToByteArray(suddenDecel);

                SqlCeCommand command = new SqlCeCommand(
                    "INSERT INTO RoadRelay_Sudden_Decel_Table (Vehicle_ID,Version_Number,Sudden_Decel_Extract_Date,Sudden_Decel_Data) VALUES ('"
                                + vehicleId + "','"
                                + ReportManager.Instance.VersionNumber + "',"
                                + ReportManager.Instance.GetInvarientCultureDate(DateTime.Now)
                                + ",@Data )",
                    ReportManager.Instance.DatabaseConnection);

                command.Parameters.Add("@Data", SqlDbType.Image, dataArray.Length).Value = dataArray;

                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "Save sudden decel report to database failed. exp=" + e.Message + e.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Adds new Trip Data
        /// </summary>
        /// <param name="vehicleId">The id of the vehicle</param>
        /// <param name="tripData">The trip data received</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddTripData(int vehicleId, RoadRelayBinaryTripData tripData)
        {
            return AddTripData(vehicleId, tripData, ReportManager.Instance.DatabaseConnection, false);
        }

        /// <summary>
        /// Adds new Trip Data
        /// </summary>
        /// <param name="vehicleId">The id of the vehicle</param>
        /// <param name="tripData">The trip data received</param>
        /// <param name="isSnapShot">Whether trip is a snapshot</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddTripData(int vehicleId, RoadRelayBinaryTripData tripData, bool isSnapShot)
        {
            return AddTripData(vehicleId, tripData, ReportManager.Instance.DatabaseConnection, isSnapShot);
        }

        /// <summary>
        /// Adds new Trip Data
        /// </summary>
        /// <param name="vehicleId">The id of the vehicle</param>
        /// <param name="tripData">The trip data received</param>
        /// <param name="connection">The SQL Connection to use for export</param>
        /// <param name="isSnapShot">Whether trip is snapshot.  If false, this is a normal trip</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool AddTripData(int vehicleId, RoadRelayBinaryTripData tripData, SqlCeConnection connection, bool isSnapShot)
        {
            string table = string.Empty;

            if (connection == null || tripData == null)
            {
                return false;
            }

            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }

            // Open connection if not open
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }

            if (isSnapShot == true)
            {
                table = "RoadRelay_Trip_Snapshot_Table";
            }
            else
            {
                table = "RoadRelay_Trip_Table";
            }

            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                byte[] dataArray = bf.ToByteArray(tripData);

                SqlCeCommand command = new SqlCeCommand(
                    "INSERT INTO " + table
                                + " (Vehicle_ID,Version_Number,Trip_Extract_Date,Trip_Data) VALUES ('"
                                + vehicleId + "','"
                                + ReportManager.Instance.VersionNumber + "',"
                                + ReportManager.Instance.GetInvarientCultureDate(DateTime.Now)
                                + ",@Data)",
                    connection);

                command.Parameters.Add("@Data", SqlDbType.VarBinary, dataArray.Length).Value = dataArray;

                return command.ExecuteNonQuery() > 0;
            }
            catch (Exception e)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, "From ReportRoadRelayDataInput.cs: addTripData to " + connection.DataSource + " caught an exception:" + e.Message + e.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        internal void ResetFleetMgmtTablesForDemo()
        {
            try
            {
                ResetVehicleData();
                ResetSubFleet();
                ResetFleet();

            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.ERROR, ex);
                LoggingManager.Logger.WriteLogToFile();
            }
        }

        /// <summary>
        /// Reset Subfleet Table
        /// </summary>
        private void ResetSubFleet()
        {
            List<SubFleet> subFleetList = ReportManager.Instance.Query.GetAllSubfleetList();
            if (subFleetList != null)
            {
                for (int i = 0; i < subFleetList.Count; i++)
                {
                    if (subFleetList[i].SubFleetId != 1)
                        ReportManager.Instance.Remove.DeleteSubFleet((subFleetList[i].SubFleetId));
                }
            }
        }

        /// <summary>
        /// Reset Fleet Table
        /// </summary>
        private void ResetFleet()
        {
            List<Fleet> fleetList = ReportManager.Instance.Query.GetAllfleetList();
            if (fleetList != null)
            {
                for (int i = 0; i < fleetList.Count; i++)
                {
                    if (fleetList[i].FleetId != 1)
                        ReportManager.Instance.Remove.DeleteFleet(fleetList[i].FleetId);
                }
            }
        }
        /// <summary>
        /// Reset Vehicle Table
        /// </summary>
        private void ResetVehicleData()
        {
            ReportManager.Instance.Input.ResetVehicleData(ReportManager.Instance.DatabaseConnection);
        }

        /// <summary>
        /// Converts a value to the text stored in the database
        /// </summary>
        private static object SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }
        #endregion Public Methods
    }
}
