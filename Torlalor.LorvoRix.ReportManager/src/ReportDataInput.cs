//*********************************************************************
//** FILE   : ReportDataInput.cs
//*********************************************************************/
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Data;
using System.Data.SqlServerCe;
using Torlalor.LorvoRix.Common.Serialization;
using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.ReportManager
{
    /*
     * This Class handles all of the data inputting into the database
     */
    public class ReportDataInput
    {
        /// <summary>
        /// Holds no fields. Every method reads the shared connection, demo flag and version through
        /// ReportManager.Instance when it is called, so one instance can be reused for any number
        /// of calls in any order.
        /// </summary>
        public ReportDataInput()
        {
        }

        #region Fleet Management Methods
        /// <summary>
        /// Uses the connection held by ReportManager.Instance. Callers that work against another
        /// database file use the overload that takes a connection.
        /// </summary>
        public bool AddCompany(string companyName)
        {
            return AddCompany(companyName, ReportManager.Instance.DatabaseConnection);
        }

        public bool AddCompany(string companyName, SqlCeConnection connection)
        {
            // A null or empty name is refused before any SQL runs, so no row with a blank company
            // name can be written through this method.
            if ((companyName == null) || (companyName.Length == 0))
            {
                return false;
            }
            string companyQuery = "INSERT INTO Company_Table (Company_Name) VALUES (@CompanyName)";
            // The name is passed as a parameter, not spliced into the text. The result is true
            // only when the insert reports at least one affected row. Any exception is logged, the
            // log is flushed to file at once, and the method returns false, so callers see one
            // failure signal for every cause.
            try
            {
                SqlCeCommand companyCommand = new SqlCeCommand(companyQuery, connection);
                companyCommand.Parameters.AddWithValue("@CompanyName", companyName);
                int rowsAffected = companyCommand.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Add Company caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Targets the ReportManager connection. A null connection there is caught by the check in
        /// the full overload and returns false.
        /// </summary>
        public bool AddFleet(int companyId, string fleetName, string FleetPassword)
        {
            return AddFleet(companyId, fleetName, FleetPassword, ReportManager.Instance.DatabaseConnection);
        }

        public bool AddFleet(int companyId, string fleetName, string FleetPassword, SqlCeConnection connection)
        {
            // Unlike AddCompany, this also rejects a null connection up front. The password is not
            // checked here, so a null or empty password is accepted.
            if ((fleetName == null) || (fleetName.Length == 0) || connection == null)
            {
                return false;
            }

            // The company id is written into the SQL text as a quoted literal, so companyId 7
            // produces VALUES ('7',@FleetName,@Password). The name and password go in as
            // parameters.
            string query = "INSERT INTO Fleet_Table (Company_ID,Fleet_Name, Password) VALUES ('" + companyId + "',@FleetName,@Password)";
            try
            {
                SqlCeCommand Command = new SqlCeCommand(query, connection);
                Command.Parameters.AddWithValue("@FleetName", fleetName);
                // A null password is stored as an empty string, so the column gets text rather
                // than a database null.
                Command.Parameters.AddWithValue("@Password", FleetPassword ?? string.Empty);
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Add Fleet caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Overwrites both the name and the password of the row whose Fleet_Id matches. Passing a
        /// null or empty password sets the stored password to an empty string; use
        /// UpdateFleetPassword to change only the password.
        /// </summary>
        public bool UpdateFleet(int fleetId, string fleetName, string FleetPassword)
        {
            if ((fleetName == null) || (fleetName.Length == 0))
            {
                return false;
            }

            string updateFleetQuery = "UPDATE Fleet_Table SET Fleet_Name=@FleetName, Password=@Password WHERE Fleet_Id='" + fleetId + "'";
            try
            {
                SqlCeCommand fleetNameUpdateCommand = new SqlCeCommand(updateFleetQuery, ReportManager.Instance.DatabaseConnection);
                fleetNameUpdateCommand.Parameters.AddWithValue("@FleetName", fleetName);
                fleetNameUpdateCommand.Parameters.AddWithValue("@Password", FleetPassword ?? string.Empty);
                // When no fleet has this id the update touches zero rows and the method returns
                // false, so false covers both "not found" and "failed".
                int rowsAffected = fleetNameUpdateCommand.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Update Fleet Name caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Unlike UpdateFleet, this refuses a null or empty password, so this path cannot blank a
        /// password.
        /// </summary>
        public bool UpdateFleetPassword(int fleetId, string Password)
        {
            if ((Password == null) || (Password.Length == 0))
            {
                return false;
            }

            // Only the Password column changes. The fleet name is left as it is. The id is again
            // spliced in as a quoted literal.
            string updateFleetQuery = "UPDATE Fleet_Table SET Password=@Password WHERE Fleet_Id='" + fleetId + "'";
            try
            {
                SqlCeCommand fleetNameUpdateCommand = new SqlCeCommand(updateFleetQuery, ReportManager.Instance.DatabaseConnection);
                fleetNameUpdateCommand.Parameters.AddWithValue("@Password", Password);
                int rowsAffected = fleetNameUpdateCommand.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Update Fleet Name caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Same pattern as AddFleet, one level down: the subfleet is tied to its parent through
        /// fleetId, using the ReportManager connection.
        /// </summary>
        public bool AddSubFleet(int fleetId, string subFleetName, string SubFleetPassword)
        {
            return AddSubFleet(fleetId, subFleetName, SubFleetPassword, ReportManager.Instance.DatabaseConnection);
        }

        public bool AddSubFleet(int fleetId, string subFleetName, string SubFleetPassword, SqlCeConnection connection)
        {
            if ((subFleetName == null) || (subFleetName.Length == 0) || connection == null)
            {
                return false;
            }

            // fleetId is embedded as a quoted literal. The name and password are parameters, and a
            // null password becomes an empty string.
            string query = "INSERT INTO Subfleet_Table (Fleet_ID,Subfleet_Name, Password) VALUES ('" + fleetId + "',@SubfleetName,@Password)";
            try
            {
                SqlCeCommand Command = new SqlCeCommand(query, connection);
                Command.Parameters.AddWithValue("@SubfleetName", subFleetName);
                Command.Parameters.AddWithValue("@Password", SubFleetPassword ?? string.Empty);
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: AddSubFleet caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Returns true when the given fleet already holds a subfleet whose name matches. Because
        /// the match uses LIKE, % and _ in subfleetName act as pattern characters rather than plain
        /// text. For example, "North_1" also matches "NorthX1".
        /// </summary>
        public bool CheckDuplicateSubfleet (int fleetId, string subfleetName)
        {
            int subfleetCount = 0;
            try
            {
                string query = "SELECT COUNT(*) FROM Subfleet_Table WHERE ((Fleet_ID LIKE '" + fleetId + "') AND (Subfleet_Name LIKE @SubfleetName))";
                SqlCeCommand command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                // A null name is searched as an empty string, which only matches subfleets whose
                // stored name is empty.
                command.Parameters.AddWithValue("@SubfleetName", subfleetName ?? string.Empty);
                SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Scrollable);
                // COUNT(*) yields a single row, so the loop adds that one value. For example, two
                // matching subfleets give subfleetCount 2 and the method returns true.
                while (results.Read())
                {
                    subfleetCount += results.GetInt32(0);
                }
                if (subfleetCount > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: CheckDuplicateSubfleet caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Rewrites the parent fleet, name and password together, so it can also move the subfleet
        /// to another fleet. A null password is stored as an empty string.
        /// </summary>
        public bool UpdateSubfleet(int FleetId, int subfleetId, string subfleetName, string SubFleetPassword)
        {
            if ((subfleetName == null) || (subfleetName.Length == 0))
            {
                return false;
            }

            // Both FleetId and subfleetId are placed in the text as quoted literals. Only the name
            // and password are parameters.
            string updateSubfleetQuery = "UPDATE Subfleet_Table SET Fleet_ID='" + FleetId + "', Subfleet_Name=@SubfleetName, Password=@Password WHERE Subfleet_Id='" + subfleetId + "'";
            try
            {
                SqlCeCommand subfleetNameUpdateCommand = new SqlCeCommand(updateSubfleetQuery, ReportManager.Instance.DatabaseConnection);
                subfleetNameUpdateCommand.Parameters.AddWithValue("@SubfleetName", subfleetName);
                subfleetNameUpdateCommand.Parameters.AddWithValue("@Password", SubFleetPassword ?? string.Empty);
                int rowsAffected = subfleetNameUpdateCommand.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Update SubFleet Name caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Changes only the password of the given subfleet and refuses a null or empty value,
        /// matching UpdateFleetPassword.
        /// </summary>
        public bool UpdateSubfleetPassword(int subfleetId, string Password)
        {
            if ((Password == null) || (Password.Length == 0))
            {
                return false;
            }

            string updateSubfleetQuery = "UPDATE Subfleet_Table SET Password=@Password WHERE Subfleet_Id='" + subfleetId + "'";
            try
            {
                SqlCeCommand subfleetNameUpdateCommand = new SqlCeCommand(updateSubfleetQuery, ReportManager.Instance.DatabaseConnection);
                subfleetNameUpdateCommand.Parameters.AddWithValue("@Password", Password);
                int rowsAffected = subfleetNameUpdateCommand.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Update SubFleet Name caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Moves a subfleet under another fleet without touching its name or password. No check is
        /// made here that newFleetId exists. The method returns false only if no row matched or the
        /// command threw.
        /// </summary>
        public bool UpdateSubfleetFleet(int subfleetId, int newFleetId)
        {
            string updateSubfleetQuery = "UPDATE Subfleet_Table SET Fleet_ID='" + newFleetId + "' WHERE Subfleet_ID='" + subfleetId + "'";
            try
            {
                SqlCeCommand subfleetfleetUpdateCommand = new SqlCeCommand(updateSubfleetQuery, ReportManager.Instance.DatabaseConnection);
                int rowsAffected = subfleetfleetUpdateCommand.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Update SubFleet Fleet caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        /// <summary>
        /// Reassigns a vehicle to another subfleet. This method has no try/catch, so exceptions
        /// from the command reach the caller instead of being logged and turned into false.
        /// </summary>
        public bool UpdateVehicleSubfleet(int vehicleId, int newSubfleetId)
        {
            string updateVehicleSubfleetQuery = "UPDATE Vehicle_Table SET Subfleet_ID='" + newSubfleetId + "' WHERE Vehicle_ID='" + vehicleId + "'";

            SqlCeCommand updateVehicleSubfleetCommand = new SqlCeCommand(updateVehicleSubfleetQuery, ReportManager.Instance.DatabaseConnection);
            int rowsAffected = updateVehicleSubfleetCommand.ExecuteNonQuery();
            if (rowsAffected <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts or updates a vehicle through the ReportManager connection. See the full overload
        /// for how the existing row is found.
        /// </summary>
        public bool AddVehicleData(Vehicle vehicle)
        {
            return AddVehicleData(vehicle, ReportManager.Instance.DatabaseConnection);
        }

        public bool AddVehicleData(Vehicle vehicle, SqlCeConnection connection)
        {
            // A closed connection is opened here before use. An already open one is left as it is,
            // and this method never closes it.
            if (connection == null)
                return false;
            if (connection.State == ConnectionState.Closed)
                connection.Open();
            // The finally block runs on every exit from the try, including the early demo-mode
            // return and the exception path, so QueryReportData.GetAllVehicles is called after
            // each attempt whether or not anything was written.
            try
            {
                // In demo mode nothing is written, yet the method reports success so callers carry
                // on as if the vehicle was stored.
                if (ReportManager.Instance.DemoMode)
                {
                    return true;
                }
                // The engine serial number is the key that decides between update and insert. A
                // null serial is searched as an empty string.
                string query = "SELECT Vehicle_ID FROM Vehicle_Table WHERE Engine_Serial_Number=@EngineSerialNumber";
                SqlCeCommand command = new SqlCeCommand(query, connection);
                command.Parameters.AddWithValue("@EngineSerialNumber", (object)vehicle.EngineSerialNumber ?? string.Empty);
                SqlCeResultSet results = command.ExecuteResultSet(ResultSetOptions.Scrollable);
                // An existing row is updated in place, keeping its Vehicle_ID. Engine_Model is
                // only added to the SET list when the new model is non-empty, so an empty or null
                // model never wipes a stored one.
                if (results.HasRows)
                {
                    string engineMod = string.Empty;
                    if (!string.IsNullOrEmpty(vehicle.EngineModel))
                    {
                        engineMod = ", Engine_Model=@EngineModel";
                    }
                    // For example, SubFleetId 3 with an empty model builds: UPDATE ...
                    // Subfleet_Id= '3' WHERE Engine_Serial_Number=@EngineSerialNumber, with no
                    // @EngineModel in the text.
                    query = "UPDATE Vehicle_Table SET Vehicle_Name=@VehicleName, Calibration_Version=@CalibrationVersion, Subfleet_Id= '" + vehicle.SubFleetId + "'" + engineMod + " WHERE Engine_Serial_Number=@EngineSerialNumber";
                }
                else
                {
                    // A new vehicle gets every column, including Engine_Model, which falls back to
                    // an empty string when the model is null.
                    query = "INSERT INTO Vehicle_Table (Subfleet_ID,Vehicle_Name,Engine_Serial_Number,Engine_Model,Calibration_Version) " +
                                      "VALUES ('" + vehicle.SubFleetId + "',@VehicleName,@EngineSerialNumber,@EngineModel,@CalibrationVersion)";
                }

                SqlCeCommand vehicleCommand = new SqlCeCommand(query, connection);
                // Trim('\0') strips NUL characters from both ends only. For example, "Truck
                // 12\0\0" is stored as "Truck 12". A null VehicleName throws here, and the catch
                // turns that into false.
                vehicleCommand.Parameters.AddWithValue("@VehicleName", vehicle.VehicleName.Trim('\0'));
                vehicleCommand.Parameters.AddWithValue("@CalibrationVersion", (object)vehicle.CalibrationVersion ?? string.Empty);
                vehicleCommand.Parameters.AddWithValue("@EngineSerialNumber", (object)vehicle.EngineSerialNumber ?? string.Empty);
                // The @EngineModel parameter is added only when the chosen text uses it. This is
                // always so for the insert, and for the update only when a model was supplied.
                if (query.Contains("@EngineModel"))
                {
                    vehicleCommand.Parameters.AddWithValue("@EngineModel", vehicle.EngineModel ?? string.Empty);
                }
                int rowsAffected = vehicleCommand.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: addVehicleData caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
            finally
            {
                QueryReportData.GetAllVehicles();
            }
        }

        /// <summary>
        /// Clears Vehicle_Table and refills it with a fixed set of six rows, all under subfleet 1.
        /// The method returns true on every path once the connection is non-null, even if the
        /// seeding throws, so its result does not show whether the table was rebuilt.
        /// </summary>
        public bool ResetVehicleData(SqlCeConnection connection)
        {
            if (connection == null)
            {
                return false;
            }
            // Opens the connection only if it is closed. The caller keeps ownership and it stays
            // open afterwards.
            if (connection.State == ConnectionState.Closed)
                connection.Open();
            try
            {
                // Failures of the delete or of the identity reset are swallowed, so the seed
                // inserts below are still attempted. If the delete fails, the seed rows are added
                // alongside the existing ones.
                try
                {
                    SqlCeCommand dropVehicleCommand = new SqlCeCommand("DELETE FROM Vehicle_Table", connection);
                    int rowsAffected = dropVehicleCommand.ExecuteNonQuery();
                    // Reseeding IDENTITY (1,1) after the delete makes the next inserted row get
                    // Vehicle_ID 1 again, so the six seed rows are numbered from 1 in insert
                    // order.
                    SqlCeCommand resetVehicleCommand = new SqlCeCommand("ALTER TABLE Vehicle_Table ALTER COLUMN Vehicle_ID IDENTITY (1,1)", connection);
                    rowsAffected = resetVehicleCommand.ExecuteNonQuery();
                }
                catch 
                { 
                }
                // Each seed row is inserted with its own command and fixed literal values. If one
                // throws, the outer catch logs it and the remaining rows are skipped.
                SqlCeCommand cm2250CreateCommand = new SqlCeCommand("INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES (1, 'CM2250', '66666666', 'ISL 2010', '5.3.5.2')", connection);
                int rows = cm2250CreateCommand.ExecuteNonQuery();
                SqlCeCommand cm850CreateCommand = new SqlCeCommand("INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES        (1,'CM 850','22222222','ISL 03','6.4.2.3')", connection);
                rows = cm850CreateCommand.ExecuteNonQuery();
                SqlCeCommand cm870CreateCommand = new SqlCeCommand("INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version)VALUES        (1,'CM 870','33333333','ISX 02','5.5.0.1')", connection);
                rows = cm870CreateCommand.ExecuteNonQuery();
                SqlCeCommand cm876CreateCommand = new SqlCeCommand("INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version)VALUES        (1,'CM 876','44444444','ISM 07','8.1.0.62')", connection);
                rows = cm876CreateCommand.ExecuteNonQuery();
                SqlCeCommand cm2150CreateCommand = new SqlCeCommand("INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES        (1,'CM 2150','11111111','ISB 07','6.4.1.10')", connection);
                rows = cm2150CreateCommand.ExecuteNonQuery();
                SqlCeCommand cm2250xCreateCommand = new SqlCeCommand("INSERT INTO Vehicle_Table (Subfleet_ID, Vehicle_Name, Engine_Serial_Number, Engine_Model, Calibration_Version) VALUES        (1,'CM 2250','55555555','ISX 2010','6.16.0.5')", connection);
                rows = cm2250xCreateCommand.ExecuteNonQuery();

            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Demo mmode REset Vehicled ata caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return true;
        }

        /// <summary>
        /// Passes a null extraction date, which the full overload replaces with the current local
        /// time.
        /// </summary>
        public bool AddFaultData(int vehicleId, BinaryFaultData faultData, string version)
        {
            return AddFaultData(vehicleId, faultData, version, null);
        }

        /// <summary>
        /// Stores one serialized fault report as a new Fault_Table row. Nothing is updated or
        /// de-duplicated, so repeated calls add repeated rows.
        /// </summary>
        public bool AddFaultData(int vehicleId, BinaryFaultData faultData, string version, DateTime? extractionDate)
        {
            StringBuilder query = new StringBuilder();

            if (faultData == null)
            {
                return false;
            }

            // Demo mode skips serialization and the insert but still returns true.
            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }
            BinaryFormatter formatter = new BinaryFormatter();
            // Serialization happens before the try block, so an exception from ToByteArray is not
            // logged here and propagates to the caller.
            byte[] serializedData = formatter.ToByteArray(faultData);

            // Only an exact empty string is replaced by the application version. A null version is
            // kept as null and later stored as an empty string through the ?? on the parameter. So
            // "" stores the app version, while null stores "".
            String version1 = (version == string.Empty) ? (ReportManager.Instance.VersionNumber) : (version);
            // GetInvarientCultureDate returns a StringBuilder whose text is placed in the SQL
            // as-is, so that text must already be a complete literal for Fault_Extract_Date.
            if (extractionDate == null)
            {
                query = ReportManager.Instance.GetInvarientCultureDate(DateTime.Now);
            }
            else
            {
                query = ReportManager.Instance.GetInvarientCultureDate(extractionDate);
            }


            // The date text is wrapped in place. Insert(0, ...) puts the column list and the first
            // two values in front, and Append closes the list. For vehicleId 5 and a date text D,
            // the result reads VALUES ('5',@Version,D,@Data).
            query.Insert(0, "INSERT INTO Fault_Table (Vehicle_ID,Version_Number,Fault_Extract_Date,Fault_Data) VALUES ('" + vehicleId + "',@Version,");
            query.Append(",@Data)");
            try
            {
                SqlCeCommand Command = new SqlCeCommand(query.ToString(), ReportManager.Instance.DatabaseConnection);
                Command.Parameters.AddWithValue("@Version", version1 ?? string.Empty);
                // The blob parameter is typed VarBinary and sized to the exact byte count of the
                // serialized report.
                Command.Parameters.Add("@Data", SqlDbType.VarBinary, serializedData.Length).Value = serializedData;
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Save fault report to database failed. exp=" + exp.Message + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            // Reached only after a caught exception; the message logged here includes the stack
            // trace rather than TargetSite.
            return false;
        }

        /// <summary>
        /// Add feature settings into database
        /// </summary>
        public bool AddFeaturesParamaters(int vehicleId, BinaryFeatureData featuresParameters,string version)
        {
            // Passes a null extraction date, which the full overload replaces with DateTime.Now.
            return AddFeaturesParamaters(vehicleId, featuresParameters, version, null);
        }

        /// <summary>
        /// Same flow as AddFaultData, writing to Features_and_Parameters_Table: demo-mode short
        /// circuit, version fallback, date literal wrapped into the INSERT, blob as a VarBinary
        /// parameter.
        /// </summary>
        public bool AddFeaturesParamaters(int vehicleId, BinaryFeatureData featuresParameters,string version, DateTime? extractionDate)
        {
            StringBuilder query = new StringBuilder();
            if (featuresParameters == null)
            {
                return false;
            }

            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }
            BinaryFormatter formatter = new BinaryFormatter();
            // As in AddFaultData, serializing outside the try means a ToByteArray exception is not
            // logged here and reaches the caller.
            byte[] serializedData = formatter.ToByteArray(featuresParameters);
            // An empty string selects ReportManager's version number. A null version is stored as
            // an empty string.
            String version1 = (version == string.Empty) ? (ReportManager.Instance.VersionNumber) : (version);
            if (extractionDate == null)
            {
                query = ReportManager.Instance.GetInvarientCultureDate(DateTime.Now);
            }
            else
            {
                query = ReportManager.Instance.GetInvarientCultureDate(extractionDate);
            }

            query.Insert(0, "INSERT INTO Features_and_Parameters_Table (Vehicle_ID,Version_Number,FnP_Extract_Date,FnP_Data) VALUES ('" + vehicleId + "',@Version,");
            query.Append(",@Data)");

            try
            {
                SqlCeCommand Command = new SqlCeCommand(query.ToString(), ReportManager.Instance.DatabaseConnection);
                Command.Parameters.AddWithValue("@Version", version1 ?? string.Empty);
                Command.Parameters.Add("@Data", SqlDbType.VarBinary, serializedData.Length).Value = serializedData;
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Save feature setting report to database failed. exp=" + exp.Message + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Passes a null extraction date, which the full overload turns into the current time.
        /// </summary>
        public bool AddChangeData(int vehicleId, BinaryChangeData changeData, string version)
        {
            return AddChangeData(vehicleId, changeData,version, null);
        }

        /// <summary>
        /// Writes a serialized change report into Change_Report_Table, using the column names given
        /// in the insert text below.
        /// </summary>
        public bool AddChangeData(int vehicleId, BinaryChangeData changeData, string version, DateTime? extractionDate)
        {
            StringBuilder query = new StringBuilder();

            if (changeData == null)
            {
                return false;
            }

            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }
            BinaryFormatter formatter = new BinaryFormatter();


            String version1 = (version == String.Empty) ? (ReportManager.Instance.VersionNumber) : (version);
            if (extractionDate == null)
            {
                query = ReportManager.Instance.GetInvarientCultureDate(DateTime.Now);
            }
            else
            {
                query = ReportManager.Instance.GetInvarientCultureDate(extractionDate);
            }

            // Unlike the fault and feature methods, serialization sits inside the try here, so a
            // ToByteArray failure is logged and returns false instead of propagating.
            try
            {
                byte[] serializedData = formatter.ToByteArray(changeData);
                query.Insert(0, "INSERT INTO Change_Report_Table (Vehicle_ID,Version_Number,FnP_Extract_Date,FnP_Data) VALUES ('" + vehicleId + "',@Version,");
                query.Append(",@Data)");

                SqlCeCommand Command = new SqlCeCommand(query.ToString(), ReportManager.Instance.DatabaseConnection);
                Command.Parameters.AddWithValue("@Version", version1 ?? string.Empty);
                // This blob parameter is declared as SqlDbType.Image, sized to the serialized
                // length.
                Command.Parameters.Add("@Data", SqlDbType.Image, serializedData.Length).Value = serializedData;
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Save change report to database failed. exp=" + exp.Message + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Has no version or date arguments. Every row stores ReportManager's version number and
        /// the time of the call.
        /// </summary>
        public bool AddSuddenDecelData(int vehicleId, BinarySuddenDecelData suddenDecel)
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
                BinaryFormatter formatter = new BinaryFormatter();
                byte[] serializedData = formatter.ToByteArray(suddenDecel);
                // The version and date are spliced directly into the text; only the blob is a
                // parameter. For vehicleId 4, version V and date text D this reads VALUES
                // ('4','V',D,@Data ).
                string query = "INSERT INTO Sudden_Decel_Table (Vehicle_ID,Version_Number,Sudden_Decel_Extract_Date,Sudden_Decel_Data) VALUES ('" + vehicleId + "','" + ReportManager.Instance.VersionNumber + "',"+ReportManager.Instance.GetInvarientCultureDate(DateTime.Now)+",@Data )";
                SqlCeCommand Command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                Command.Parameters.Add("@Data", SqlDbType.Image, serializedData.Length).Value = serializedData;
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Save sudden decel report to database failed. exp=" + exp.Message + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Follows the same pattern as AddSuddenDecelData for Duty_Cycle_Table: demo short circuit,
        /// then one insert stamped with the app version and the current time.
        /// </summary>
        public bool AddDutyCycleData(int vehicleId, BinaryDutyCycleData dutyCycleData)
        {
            if (dutyCycleData == null)
            {
                return false;
            }

            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                byte[] serializedData = formatter.ToByteArray(dutyCycleData);
                string query = "INSERT INTO Duty_Cycle_Table (Vehicle_ID, Version_Number, Duty_Cycle_Extract_Date, Duty_Cycle_Data) " +
                               "VALUES ('" + vehicleId + "','" + ReportManager.Instance.VersionNumber + "'," + ReportManager.Instance.GetInvarientCultureDate(DateTime.Now) + ",@Data )";
                SqlCeCommand Command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                Command.Parameters.Add("@Data", SqlDbType.Image, serializedData.Length).Value = serializedData;
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Save duty cycle report to database failed. exp=" + exp.Message + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Follows the same pattern for AfterTreatment_Table. A null report returns false before
        /// the demo check, so even in demo mode a null report is reported as failure.
        /// </summary>
        public bool AddAfterTreatmentData(int vehicleId, BinaryAfterTreatmentData afterTreatmentData)
        {
            if (afterTreatmentData == null)
            {
                return false;
            }

            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                byte[] serializedData = formatter.ToByteArray(afterTreatmentData);
                string query = "INSERT INTO AfterTreatment_Table (Vehicle_ID, Version_Number, AfterTreatment_Extract_Date, AfterTreatment_Data) " +
                               "VALUES ('" + vehicleId + "','" + ReportManager.Instance.VersionNumber + "'," + ReportManager.Instance.GetInvarientCultureDate(DateTime.Now) + ",@Data )";
                SqlCeCommand Command = new SqlCeCommand(query, ReportManager.Instance.DatabaseConnection);
                Command.Parameters.Add("@Data", SqlDbType.Image, serializedData.Length).Value = serializedData;
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "Save AfterTreatment data to database failed. exp=" + exp.Message + exp.StackTrace);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Regular (non-snapshot) trip with the current time as extraction date, on the
        /// ReportManager connection.
        /// </summary>
        public bool AddTripData(int vehicleId, BinaryTripData tripData, string version)
        {
            return AddTripData(vehicleId, tripData, ReportManager.Instance.DatabaseConnection, false, version, null);
        }

        /// <summary>
        /// The non-nullable extractionDate is passed on as a DateTime?, so the given date is always
        /// used rather than DateTime.Now.
        /// </summary>
        public bool AddTripData(int vehicleId, BinaryTripData tripData, string version, DateTime extractionDate)
        {
            return AddTripData(vehicleId, tripData, ReportManager.Instance.DatabaseConnection, false, version, extractionDate);
        }

        /// <summary>
        /// Lets the caller choose the snapshot table while keeping the current time as the
        /// extraction date.
        /// </summary>
        public bool AddTripData(int vehicleId, BinaryTripData tripData, bool isSnapShot, string version)
        {
            return AddTripData(vehicleId, tripData, ReportManager.Instance.DatabaseConnection, isSnapShot, version, null );
        }

        /// <summary>
        /// Snapshot choice plus an explicit extraction date, which is always used as given.
        /// </summary>
        public bool AddTripData(int vehicleId, BinaryTripData tripData, bool isSnapShot, string version,DateTime extractionDate)
        {
            return AddTripData(vehicleId, tripData, ReportManager.Instance.DatabaseConnection, isSnapShot, version, extractionDate);
        }

        /// <summary>
        /// Every AddTripData overload ends here. Argument checks and demo mode come first, so in
        /// demo mode a closed connection is never opened.
        /// </summary>
        public bool AddTripData(int vehicleId, BinaryTripData tripData, SqlCeConnection connection, bool isSnapShot, string version, DateTime? extractionDate)
        {
            string snapShotText = string.Empty;
            StringBuilder dateString = new StringBuilder();
            if (connection == null || tripData == null)
            {
                return false;
            }
            if (ReportManager.Instance.DemoMode)
            {
                return true;
            }
            // The date text is built before the connection is opened. It is inserted into the SQL
            // unchanged, so it must already be a valid literal.
            if (extractionDate == null)
            {
                dateString = ReportManager.Instance.GetInvarientCultureDate(DateTime.Now);
            }
            else
            {
                dateString = ReportManager.Instance.GetInvarientCultureDate(extractionDate);
            }
            if (connection.State == ConnectionState.Closed)
                connection.Open();
            // isSnapShot only picks the target table. Both tables are written with the same column
            // list, so snapshot and regular trips share one row layout.
            if (isSnapShot)
            {
                snapShotText = "Trip_SnapShot_Table";
            }
            else
            {
                snapShotText = "Trip_Table";
            }
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                byte[] serializedData = formatter.ToByteArray(tripData);
                // An empty version takes ReportManager's version number; a null one is stored as
                // an empty string.
                String version1 = (version == String.Empty) ? (ReportManager.Instance.VersionNumber) : (version);

                // The table name and date are joined into the text and the version and blob are
                // parameters. For isSnapShot true and vehicleId 9 this reads INSERT INTO
                // Trip_SnapShot_Table (...) VALUES ('9',@Version,D,@Data).
                SqlCeCommand Command = new SqlCeCommand("INSERT INTO " + snapShotText + " (Vehicle_ID,Version_Number,Trip_Extract_Date,Trip_Data) VALUES ('" + vehicleId + "',@Version," + dateString + ",@Data)",
                                                            connection);
                Command.Parameters.AddWithValue("@Version", version1 ?? string.Empty);
                Command.Parameters.Add("@Data", SqlDbType.VarBinary, serializedData.Length).Value = serializedData;
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                // The log line names the connection's data source, which tells apart failures on
                // the shared connection from those on a caller-supplied one.
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: addTripData to " + connection.DataSource + " caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the fleet tables for demo use. Vehicles are handled first, then subfleets, then
        /// fleets, so rows that point to a parent through Subfleet_ID or Fleet_ID are dealt with
        /// before their parents. Id 1 is kept at each level, which is the subfleet the reseeded
        /// vehicles use.
        /// </summary>
        internal void ResetFleetMgmtTablesForDemo()
        {
            // An exception from any step skips the steps after it. Vehicle seeding swallows its
            // own errors, so that stage rarely stops the later ones.
            try
            {
                ResetVehicleData();
                ResetSubFleet();
                ResetFleet();
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, exp);
                LoggingManager.Logger.WriteLogToFile();
            }
        }

        /// <summary>
        /// Deletes every subfleet except SubFleetId 1 through the Remove component. A null list
        /// from the query means nothing is deleted.
        /// </summary>
        private void ResetSubFleet()
        {
            List<SubFleet> subFleetList = ReportManager.Instance.Query.GetAllSubfleetList();
            if (null != subFleetList)
            {
                for (int i = 0; i < subFleetList.Count; ++i)
                {
                    if (subFleetList[i].SubFleetId != 1)
                    {
                        ReportManager.Instance.Remove.DeleteSubFleet(subFleetList[i].SubFleetId);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every fleet except FleetId 1, mirroring ResetSubFleet. A null list leaves the
        /// table untouched.
        /// </summary>
        private void ResetFleet()
        {
            List<Fleet> fleetList = ReportManager.Instance.Query.GetAllfleetList();
            if (null != fleetList)
            {
                for (int i = 0; i < fleetList.Count; ++i)
                {
                    if (fleetList[i].FleetId != 1)
                    {
                        ReportManager.Instance.Remove.DeleteFleet(fleetList[i].FleetId);
                    }
                }
            }
        }

        /// <summary>
        /// Calls ResetVehicleData on the Input instance held by ReportManager, not necessarily on
        /// this object, using the shared connection.
        /// </summary>
        private void ResetVehicleData()
        {
            ReportManager.Instance.Input.ResetVehicleData(ReportManager.Instance.DatabaseConnection);
        }
#endregion

        /// <summary>
        /// Adds a trip group through the ReportManager connection. vehicleIds is stored as one text
        /// value exactly as given.
        /// </summary>
        public bool AddTripGroup(string groupName , string vehicleIds)
        {
            return AddTripGroup(groupName, vehicleIds, ReportManager.Instance.DatabaseConnection);
        }

        /// <summary>
        /// Renames a group and replaces its stored vehicle id text in one update.
        /// </summary>
        public bool UpdateTripGroup(int groupId, string groupName, string vehicleIds)
        {
            return UpdateTripGroup(groupId, groupName, vehicleIds, ReportManager.Instance.DatabaseConnection);
        }
        private bool AddTripGroup(string groupName, string vehicleIds, SqlCeConnection connection)
        {

            // vehicleIds is not null-checked here. A null value throws on .Length before the try
            // block, so that exception reaches the caller instead of returning false.
            if ((groupName == null) || (groupName.Length == 0) || (vehicleIds.Length == 0) || connection == null)
            {
                return false;
            }

            string query = "INSERT INTO Trip_Group_Table (Group_Name, Vehicle_Ids) VALUES (@GroupName,@VehicleIds)";
            try
            {
                SqlCeCommand Command = new SqlCeCommand(query, connection);
                Command.Parameters.AddWithValue("@GroupName", groupName);
                Command.Parameters.AddWithValue("@VehicleIds", vehicleIds);
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Add Trip Group caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;

            }
        }

        private bool UpdateTripGroup(int groupId, string groupName, string vehicleIds, SqlCeConnection connection)
        {

            // Unlike AddTripGroup, a null vehicleIds is caught here and returns false.
            if ((groupName == null) || (groupName.Length == 0) || (vehicleIds == null) || (vehicleIds.Length == 0) || connection == null)
            {
                return false;
            }

            // groupId is embedded as a quoted literal. When no group has that id, zero rows change
            // and the result is false.
            string query = "UPDATE Trip_Group_Table SET Group_Name=@GroupName, Vehicle_Ids=@VehicleIds WHERE Group_Id='" + groupId + "'";
            try
            {
                SqlCeCommand Command = new SqlCeCommand(query, connection);
                Command.Parameters.AddWithValue("@GroupName", groupName);
                Command.Parameters.AddWithValue("@VehicleIds", vehicleIds);
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Update Trip Group caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;

            }
        }

        /// <summary>
        /// Removes one group by id through the shared connection. It returns false when nothing was
        /// deleted, including when the id does not exist.
        /// </summary>
        public bool DeleteTripGroup(int groupId)
        {
            return DeleteTripGroup(groupId, ReportManager.Instance.DatabaseConnection);
        }

        private bool DeleteTripGroup(int groupId, SqlCeConnection connection)
        {
            if (connection == null)
            {
                return false;
            }
            try
            {
                string query = "DELETE FROM Trip_Group_Table WHERE Group_Id='" +groupId+ "'";
                SqlCeCommand Command = new SqlCeCommand(query,connection);
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;

            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: delete Trip Group caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }

        //trip templates
        public bool AddTripTemplate(string templateName, string templateParameters)
        {
            // Adds a template through the ReportManager connection. templateParameters is stored
            // as one text value unchanged.
            return AddTripTemplate(templateName, templateParameters, ReportManager.Instance.DatabaseConnection);
        }
        private bool AddTripTemplate(string templateName, string templateParameters, SqlCeConnection connection)
        {
            // A null templateParameters throws on .Length before the try, so the exception
            // propagates instead of becoming false.
            if ((templateName == null) || (templateName.Length == 0) || (templateParameters.Length == 0) || connection == null)
            {
                return false;
            }

            string query = "INSERT INTO Trip_Template_Table (Template_Name, Template_Trip_Parameters) VALUES (@TemplateName,@TemplateParameters)";
            try
            {
                SqlCeCommand Command = new SqlCeCommand(query, connection);
                Command.Parameters.AddWithValue("@TemplateName", templateName);
                Command.Parameters.AddWithValue("@TemplateParameters", templateParameters);
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Add Trip Template caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;

            }
        }

        /// <summary>
        /// Replaces both the name and the parameter text of an existing template through the shared
        /// connection.
        /// </summary>
        public bool UpdateTripTemplate(int templateId,string templateName,string templateParameters)
        {
            return UpdateTripTemplate(templateId,templateName, templateParameters, ReportManager.Instance.DatabaseConnection);
        }
        private bool UpdateTripTemplate(int templateId, string templateName, string templateParameters, SqlCeConnection connection)
        {
            // The same checks as when adding: a null templateParameters throws rather than
            // returning false, and an empty one returns false.
            if ((templateName == null) || (templateName.Length == 0) || templateParameters.Length == 0 || connection == null)
            {
                return false;
            }

            string query = "UPDATE Trip_Template_Table SET Template_Name=@TemplateName, Template_Trip_Parameters=@TemplateParameters WHERE Template_Id='" + templateId + "'";
            try
            {
                SqlCeCommand Command = new SqlCeCommand(query, connection);
                Command.Parameters.AddWithValue("@TemplateName", templateName);
                Command.Parameters.AddWithValue("@TemplateParameters", templateParameters);
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: Update Trip Template caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;

            }
        }

        /// <summary>
        /// Deletes one template by id. It returns false when no row matched or the delete threw.
        /// </summary>
        public bool DeleteTripTemplate(int templateId)
        {
            return DeleteTripTemplate(templateId, ReportManager.Instance.DatabaseConnection);
        }
        private bool DeleteTripTemplate(int templateId, SqlCeConnection connection)
        {
            if (connection == null)
            {
                return false;
            }
            try
            {
                string query = "DELETE FROM Trip_Template_Table WHERE Template_Id='" + templateId + "'";
                SqlCeCommand Command = new SqlCeCommand(query, connection);
                int rowsAffected = Command.ExecuteNonQuery();
                if (rowsAffected <= 0)
                {
                    return false;
                }
                return true;

            }
            catch (Exception exp)
            {
                LoggingManager.Logger.Log(LoggingLevels.Error, "From ReportDataInput.cs: delete Trip Template caught an exception:" + exp.Message + exp.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
        }
    }

}
