using System;
using Torlalor.LorvoRix.Common.Serialization;
using System.Collections.Generic;
using Torlalor.LorvoRix.Common.Logging;
using System.Linq;
using System.Data;
using System.Data.SqlServerCe;

namespace Torlalor.LorvoRix.ReportManager
{
    public class ReportDataRemove
    {
        private DatabaseOperations m_DatabaseOperations;

        public ReportDataRemove(DatabaseOperations operations)
        {
            m_DatabaseOperations = operations;
        }

        public bool DeleteFleet(Int32 fleetId)
        {
            if (fleetId == ReportManager.DefaultFleetId)
                throw new DeletedRowInaccessibleException();

            string sql = "SELECT Subfleet_ID FROM Subfleet_Table WHERE Fleet_ID='" + fleetId + "'";
            SqlCeResultSet subFleets = m_DatabaseOperations.ExecuteQuery(sql);
            // Deleting the last sub-fleet deletes the emptied fleet, so the DELETE below then finds no row.
            bool deleted = false;
            while (subFleets.Read())
            {
                deleted = DeleteSubFleet(subFleets.GetInt32(0));
            }

            sql = "DELETE FROM Fleet_Table " +
                  "WHERE Fleet_Id='" + fleetId + "'";

            return (m_DatabaseOperations.ExecuteNonQuery(sql) > 0) || deleted;
        }

        public bool DeleteSubFleet(Int32 subfleetId)
        {
            string sql;
            int fleetId = 0;

            if (subfleetId == ReportManager.DefaultSubFleetId)
                throw new DeletedRowInaccessibleException();

            //loop through vehicles and delete
            sql = "SELECT Vehicle_ID " +
                  "FROM Vehicle_Table " +
                  "WHERE Subfleet_ID=" + subfleetId;
            SqlCeResultSet vehicles = m_DatabaseOperations.ExecuteQuery(sql);
            while (vehicles.Read())
            {
                DeleteVehicle(vehicles.GetInt32(0));
            }

            //see if parent fleet exists
            sql = "SELECT Fleet_ID " +
                  "FROM Subfleet_Table " +
                  "WHERE Subfleet_ID=" + subfleetId;
            SqlCeResultSet parentFleetId = m_DatabaseOperations.ExecuteQuery(sql);
            if (parentFleetId.HasRows)
            {
                parentFleetId.Read();
                fleetId = parentFleetId.GetInt32(0);
            }

            //delete this subfleet
            sql = "DELETE FROM Subfleet_Table " +
                  "WHERE Subfleet_ID=" + subfleetId;
            m_DatabaseOperations.ExecuteNonQuery(sql);

            //if parent fleet exists, and is empty, delete it
            if (fleetId > 0)
            {
                sql = "SELECT Subfleet_ID FROM Subfleet_Table WHERE Fleet_ID=" + fleetId;
                parentFleetId = m_DatabaseOperations.ExecuteQuery(sql);
                if (!parentFleetId.HasRows)
                {
                    DeleteFleet(fleetId);
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes vehicle and its associated fault, feature/parameter, sudden decel and trip rows.
        /// </summary>
        /// <param name="vehicleId">The vehicle ID of the vehicle to be deleted.</param>
        public bool DeleteVehicle(Int32 vehicleId)
        {
            string sql;

            //delete associated data rows
            if (!ReportManager.Instance.DemoMode)
            {
                sql = "DELETE FROM Fault_Table WHERE Vehicle_ID='" + vehicleId + "'";
                m_DatabaseOperations.ExecuteNonQuery(sql);
                sql = "DELETE FROM Features_and_Parameters_Table WHERE Vehicle_ID='" + vehicleId + "'";
                m_DatabaseOperations.ExecuteNonQuery(sql);
                sql = "DELETE FROM Sudden_Decel_Table WHERE Vehicle_ID='" + vehicleId + "'";
                m_DatabaseOperations.ExecuteNonQuery(sql);
                sql = "DELETE FROM Trip_Table WHERE Vehicle_ID='" + vehicleId + "'";
                m_DatabaseOperations.ExecuteNonQuery(sql);
            }
            //delete vehicle row
            sql = "DELETE FROM Vehicle_Table WHERE Vehicle_ID='" + vehicleId + "'";
            return (m_DatabaseOperations.ExecuteNonQuery(sql) > 0);
        }        

        /// <summary>
        /// Deletes fault data from vehicle. Not supported; always returns false.
        /// </summary>
        /// <param name="vehicleId">Vehicle ID of the vehicle that the data file must be removed from.</param>
        /// <param name="faultData">Object of the data that will be deleted.</param>
        public bool DeleteFaultData(Int32 vehicleId, BinaryFaultData faultData)
        {
            return false;
        }

        /// <summary>
        /// Deletes feature parameter data from vehicle. Not supported; always returns false.
        /// </summary>
        /// <param name="vehicleId">Vehicle ID of the vehicle that the data file must be removed from.</param>
        /// <param name="featuresParameters">Object of the data that will be deleted.</param>
        public bool DeleteFeaturesParamaters(Int32 vehicleId, BinaryFeatureData featuresParameters)
        {
            return false;
        }

        /// <summary>
        /// Deletes sudden decels from vehicle. Not supported; always returns false.
        /// </summary>
        /// <param name="vehicleId">Vehicle ID of the vehicle that the data file must be removed from.</param>
        /// <param name="suddenDecel">Object of the data that will be deleted.</param>
        public bool DeleteSuddenDecelData(Int32 vehicleId, BinarySuddenDecelData suddenDecel)
        {
            return false;
        }

        /// <summary>
        /// Deletes trip data data from vehicle. Not supported; always returns false.
        /// </summary>
        /// <param name="vehicleId">Vehicle ID of the vehicle that the data file must be removed from.</param>
        /// <param name="tripData">Object of the data that will be deleted.</param>
        public bool DeleteTripData(Int32 vehicleId, BinaryTripData tripData)
        {
            return false;
        }

        /// <summary>
        /// Deletes trip snapshot data from vehicle.
        /// </summary>
        /// <param name="vehicleId">Vehicle ID of the vehicle that the data must be removed from.</param>
        /// <param name="extractionDate">Extraction Date of the 'codfile/snapshot report'</param>
        public bool DeleteSnapshotTripData(Int32 vehicleId, DateTime extractionDate)
        {
            string sql = "DELETE FROM Trip_SnapShot_Table WHERE Vehicle_ID='" + vehicleId + "' AND Trip_Extract_Date= " + ReportManager.Instance.GetInvarientCultureDate(extractionDate);

            return (m_DatabaseOperations.ExecuteNonQuery(sql) > 0);
        }

        /// <summary>
        /// Deletes a series of reports identified by an integer collection based on the data type passed in.
        /// </summary>
        /// <param name="reportIds">List of report identifiers for the objects to be deleted.</param>
        /// <param name="reportType">Identifies what type of engine data the reports are.</param>
        /// <returns>True if any rows were deleted.</returns>
        public bool DeleteReports(List<Int32> reportIds, TypesOfEngineData reportType)
        {
            bool retVal = false;
            string reportIdsString = string.Join(",", reportIds.Select(x => x.ToString()).ToArray<string>());

            string command;
            string tableName = string.Empty;
            string idName = string.Empty;

            //Determine appropriate table name and id column name based on the ReportTypes enum value
            switch (reportType)
            {
                case TypesOfEngineData.ChangeReport:
                    idName = "FnP_ID";
                    tableName = "Change_Report_Table";
                    break;
                case TypesOfEngineData.Fault:
                    idName = "Fault_ID";
                    tableName = "Fault_Table";
                    break;
                case TypesOfEngineData.Trip:
                    idName = "Trip_ID";
                    tableName = "Trip_Table";
                    break;
                case TypesOfEngineData.SuddenDecel:
                    idName = "Sudden_Decel_ID";
                    tableName = "Sudden_Decel_Table";
                    break;
                case TypesOfEngineData.FeatureParameter:
                    idName = "FnP_ID";
                    tableName = "Features_and_Parameters_Table";
                    break;
                case TypesOfEngineData.SnapShotTrip:
                    idName = "Trip_ID";
                    tableName = "Trip_SnapShot_Table";
                    break;
                case TypesOfEngineData.DutyCycle:
                    idName = "Duty_Cycle_ID";
                    tableName = "Duty_Cycle_Table";
                    break;
                case TypesOfEngineData.AfterTreatment:
                    idName = "AfterTreatment_ID";
                    tableName = "AfterTreatment_Table";
                    break;
                default:
                    return retVal;
            }

            command = string.Format("Delete from {0} where {1} in (" + reportIdsString + ")", tableName, idName);

            try
            {
                if (!ReportManager.Instance.DemoMode)
                    retVal = m_DatabaseOperations.ExecuteNonQuery(command) > 0;
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogError, @"ReportDataRemoval -> DeleteReports encountered a problem:" + ex.Message + ex.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Deletes Fault,Feature,Sudden decel, Trip,SnapShot and Reports for the specified 'Vehicle Ids'.
        /// </summary>
        /// <param name="vehicleIds">List of report identifiers for the objects to be deleted.</param>
        public int DeleteEngineReportsByVehicle(List<Int32> vehicleIds)
        {
            string[] cTables = { "Change_Report_Table", "Fault_Table", "Features_and_Parameters_Table", "Sudden_Decel_Table", "Trip_Table", "Trip_SnapShot_Table", "Duty_Cycle_Table", "AfterTreatment_Table" };

            string sqlCmd = string.Empty;
            string reportIdsString = string.Join(",", vehicleIds.Select(x => x.ToString()).ToArray<string>());
            int retVal = 0;

            for (int i = 0; i < cTables.Length; i++)
            {
                try
                {
                    sqlCmd = "Delete  FROM " + cTables[i] + " Where Vehicle_ID IN (" + reportIdsString + ")";
                    retVal += m_DatabaseOperations.ExecuteNonQuery(sqlCmd);
                }
                catch (Exception ex)
                {
                    LoggingManager.Logger.Log(LoggingLevels.LogError, "From ReportDataRemoval.cs: DeleteEngineReportsByVehicle caught an exception:" + ex.Message + ex.TargetSite);
                    LoggingManager.Logger.WriteLogToFile();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Deletes Fault,Feature,Sudden decel, Trip,SnapShot and Reports for the specified 'Date range'.
        /// </summary>
        /// <param name="startDate">start Date Range for delete Reports.</param>
        /// <param name="endDate">end Date Range for delete Reports.</param>
        public int DeleteEngineReportsByDate(DateTime? startDate, DateTime? endDate)
        {
            string[] cTables = { "Change_Report_Table", "Fault_Table", "Features_and_Parameters_Table", "Sudden_Decel_Table", "Trip_Table", "Trip_SnapShot_Table", "Duty_Cycle_Table", "AfterTreatment_Table" };

            string sqlCmd = string.Empty;
            int retVal = 0;
            try
            {
                for (int i = 0; i < cTables.Length; i++)
                {
                    sqlCmd = string.Format("Delete from {0} Where {1} BETWEEN {2} AND {3}", cTables[i], GetExtractDateColumnName(cTables[i]), ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                    retVal += m_DatabaseOperations.ExecuteNonQuery(sqlCmd);
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogError, "From ReportDataRemoval.cs: DeleteEngineReportsByDate caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }

            return retVal;
        }

        /// <summary>
        /// Reterns the Reports Count for Fault,Feature,Sudden decel, Trip,SnapShot and Reports for the specified 'Vehicle Ids'.
        /// </summary>
        /// <param name="vehicleIds">List of Vehicle identifier.</param>
        public int GetReportsCountByVehicleId(List<Int32> vehicleIds)
        {
            string[] cTables = { "Change_Report_Table", "Fault_Table", "Features_and_Parameters_Table", "Sudden_Decel_Table", "Trip_Table", "Trip_SnapShot_Table", "Duty_Cycle_Table", "AfterTreatment_Table" };

            string sqlCmd = string.Empty;
            string reportIdsString = string.Join(",", vehicleIds.Select(x => x.ToString()).ToArray<string>());
            int retVal = 0;
            try
            {
                for (int i = 0; i < cTables.Length; i++)
                {
                    sqlCmd = "SELECT COUNT(*) FROM " + cTables[i] + " Where Vehicle_ID IN (" + reportIdsString + ")";
                    SqlCeResultSet reader = m_DatabaseOperations.ExecuteQuery(sqlCmd);

                    while (reader.Read())
                    {
                        retVal += reader.GetInt32(0);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogError, "From ReportDataRemoval.cs: GetReportsCountByVehicleId caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return retVal;
        }

        /// <summary>
        /// Reterns the Reports Count for Fault,Feature,Sudden decel, Trip,SnapShot and Reports for the specified Date Range.
        /// </summary>
        /// <param name="startDate">Start date range.</param>
        /// <param name="endDate">End date range.</param>
        public int GetReportsCountByDate(DateTime? startDate, DateTime? endDate)
        {
            string[] cTables = { "Change_Report_Table", "Fault_Table", "Features_and_Parameters_Table", "Sudden_Decel_Table", "Trip_Table", "Trip_SnapShot_Table", "Duty_Cycle_Table", "AfterTreatment_Table" };

            string sqlCmd = string.Empty;
            int retVal = 0;
            try
            {
                for (int i = 0; i < cTables.Length; i++)
                {
                    sqlCmd = string.Format("SELECT COUNT(*) FROM {0} Where {1} BETWEEN {2} AND {3}", cTables[i], GetExtractDateColumnName(cTables[i]), ReportManager.Instance.GetInvarientCultureDate(startDate), ReportManager.Instance.GetInvarientCultureDate(endDate.Value.AddDays(1)));
                    SqlCeResultSet reader = m_DatabaseOperations.ExecuteQuery(sqlCmd);

                    while (reader.Read())
                    {
                        retVal += reader.GetInt32(0);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogError, "From ReportDataRemoval.cs: GetReportsCountByDate caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
            return retVal;
        }


        /// <summary>
        /// Deletes Data for the specified vehicleIds if no reports exist for them.
        /// </summary>
        /// <param name="vehicleIds">List of vehicle identifier.</param>
        public void DeleteVehicleData(List<Int32> vehicleIds)
        {
            string sqlCmd = string.Empty;

            try
            {
                for (int i = 0; i < vehicleIds.Count; i++)
                {
                    List<Int32> vehicleId = new List<Int32>() { vehicleIds[i] };
                    //Get Reports count for the vehicle if not deletd the vehicle data
                    if (GetReportsCountByVehicleId(vehicleId) == 0)
                    {
                        sqlCmd = "Delete FROM Vehicle_Table Where Vehicle_ID = (" + vehicleIds[i] + ")";
                        m_DatabaseOperations.ExecuteNonQuery(sqlCmd);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.LogError, "From ReportDataRemoval.cs: DeleteVehicleData caught an exception:" + ex.Message + ex.TargetSite);
                LoggingManager.Logger.WriteLogToFile();
            }
        }

        /// <summary>
        /// returns the Table column name(extracted date column)
        /// </summary>
        /// <param name="tableName">Name of the report table.</param>
        /// <returns>The extract date column name, or an empty string for an unknown table.</returns>
        public string GetExtractDateColumnName(string tableName)
        {
            string extractDateColumnName = string.Empty;

            switch (tableName)
            {
                case "Change_Report_Table":
                case "Features_and_Parameters_Table":
                    extractDateColumnName = "FnP_Extract_Date";
                    break;
                case "Fault_Table":
                    extractDateColumnName = "Fault_Extract_Date";
                    break;
                case "Sudden_Decel_Table":
                    extractDateColumnName = "Sudden_Decel_Extract_Date";
                    break;
                case "Trip_Table":
                case "Trip_SnapShot_Table":
                    extractDateColumnName = "Trip_Extract_Date";
                    break;
                case "Duty_Cycle_Table":
                    extractDateColumnName = "Duty_Cycle_Extract_Date";
                    break;
                case "AfterTreatment_Table":
                    extractDateColumnName = "AfterTreatment_Extract_Date";
                    break;
                default:
                    break;
            }

            return extractDateColumnName;
        }


    }
}
