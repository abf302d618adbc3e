using System;
using System.Linq;
using System.Data.SqlClient;
using Torlalor.LorvoRix.Common.Logging;
using System.Data.SqlServerCe;
using System.Data;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Class responsible for simpler database removal methods
    /// </summary>
    public class ReportRoadRelayDataRemove
    {
        private DatabaseOperations m_DatabaseOperations;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operations">The DatabaseOperations for the database.</param>
        public ReportRoadRelayDataRemove(DatabaseOperations operations)
        {
            m_DatabaseOperations = operations;
        }
        #endregion

        /// <summary>
        /// Deletes a fleet from the database
        /// </summary>
        /// <param name="fleetId">The Fleet Id to delete</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteFleet(int fleetId)
        {
            if (fleetId == ReportManager.DefaultRoadRelayFleetId)
                throw new DeletedRowInaccessibleException();

            string command = "SELECT Subfleet_ID FROM RoadRelay_Subfleet_Table WHERE Fleet_ID='" + fleetId + "'";
            SqlCeResultSet results = m_DatabaseOperations.ExecuteQuery(command);
            // Deleting the last sub-fleet deletes the emptied fleet, so the DELETE below then finds no row.
            bool deleted = false;

            while (results.Read())
            {
                deleted = DeleteSubFleet(results.GetInt32(0));
            }

            command = "DELETE FROM RoadRelay_Fleet_Table WHERE Fleet_Id='" + fleetId + "'";

            return m_DatabaseOperations.ExecuteNonQuery(command) > 0 || deleted;

        }

        /// <summary>
        /// Deletes a subfleet from the database
        /// </summary>
        /// <param name="subfleetId">The subfleetId to delete</param>
        /// <returns>True if succeful, false otherwise</returns>
        public bool DeleteSubFleet(int subfleetId)
        {
            string command;
            int fleetId = 0;

            if (subfleetId == ReportManager.DefaultRoadRelaySubFleetId)
                throw new DeletedRowInaccessibleException();

            // Remove all entries under the subfleet
            command = "SELECT Vehicle_ID FROM RoadRelay_Vehicle_Table WHERE Subfleet_ID=" + subfleetId;
            SqlCeResultSet results = m_DatabaseOperations.ExecuteQuery(command);

            while (results.Read())
            {
                DeleteVehicle(results.GetInt32(0));
            }

            command = "SELECT Fleet_ID FROM RoadRelay_Subfleet_Table WHERE Subfleet_ID=" + subfleetId;
            results = m_DatabaseOperations.ExecuteQuery(command);
            
            if (results.HasRows)
            {
                results.Read();
                fleetId  = results.GetInt32(0);
            }

            command = "DELETE FROM RoadRelay_Subfleet_Table WHERE Subfleet_ID=" + subfleetId;

            m_DatabaseOperations.ExecuteNonQuery(command);

            if (fleetId > 0)
            {
                command = "SELECT Subfleet_ID FROM RoadRelay_Subfleet_Table WHERE Fleet_ID=" + fleetId;
                results = m_DatabaseOperations.ExecuteQuery(command);

                if(!results.HasRows)
                    DeleteFleet(fleetId);

            }
            return true;
        }

        /// <summary>
        /// Deletes a vehicle from the database
        /// </summary>
        /// <param name="vehicleId">The vehicle Id to delete</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteVehicle(int vehicleId)
        {
            string command;

            if (!(ReportManager.Instance.DemoMode))
            {

                command = "DELETE FROM RoadRelay_Fault_Table WHERE Vehicle_ID='" + vehicleId + "'";
                m_DatabaseOperations.ExecuteNonQuery(command);

                command = "DELETE FROM RoadRelay_Features_and_Parameters_Table WHERE Vehicle_ID='" + vehicleId + "'";
                m_DatabaseOperations.ExecuteNonQuery(command);

                command = "DELETE FROM RoadRelay_Sudden_Decel_Table WHERE Vehicle_ID='" + vehicleId + "'";
                m_DatabaseOperations.ExecuteNonQuery(command);

                command = "DELETE FROM RoadRelay_Trip_Table WHERE Vehicle_ID='" + vehicleId + "'";
                m_DatabaseOperations.ExecuteNonQuery(command);
            }

            command = "DELETE FROM RoadRelay_Vehicle_Table WHERE Vehicle_ID='" + vehicleId + "'";

            return m_DatabaseOperations.ExecuteNonQuery(command) > 0;

        }

        /// <summary>
        /// Delete Fault Data
        /// </summary>
        /// <param name="vehicleId">The Vehicle to have its Fault data deleted</param>
        /// <param name="faultData">The Fault Data to be deleted</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteFaultData(int vehicleId, BinaryFaultData faultData)
        {
            return false;
        }

        /// <summary>
        /// Delete Features and Paramater Data
        /// </summary>
        /// <param name="vehicleId">The Vehcile to have its features and parmaters deleted</param>
        /// <param name="featuresParameters">The Features and Parameters to be deleted</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteFeaturesParamaters(int vehicleId, BinaryFeatureData featuresParameters)
        {
            return false;
        }

        /// <summary>
        /// Delete Sudden Deceleration Data
        /// </summary>
        /// <param name="vehicleId">The vehicle to have its sudden deceleration deleted</param>
        /// <param name="suddenDecel">The Sudden Deceleration Data to be deleted</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteSuddenDecelData(int vehicleId, BinarySuddenDecelData suddenDecel)
        {
            return false;
        }

        /// <summary>
        /// Delete Trip Data
        /// </summary>
        /// <param name="vehicleId">The vehicle to have its trip data deleted</param>
        /// <param name="tripData">The Trip Data to be deleted</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteTripData(int vehicleId, BinaryTripData tripData)
        {
            return false;
        }

        /// <summary>
        /// Delete Snapshot Trip Data
        /// </summary>
        /// <param name="vehicleId">The vehicle to have its snapshot trip data deleted</param>
        /// <param name="extractionDate">The extraction date for the snapshot trip to be deleted</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteSnapshotTripData(int vehicleId, DateTime extractionDate)
        {
            string command = "DELETE FROM RoadRelay_Trip_Snapshot_Table WHERE Vehicle_ID='" + vehicleId + "' AND Trip_Extract_Date='" + extractionDate + "'";
            return m_DatabaseOperations.ExecuteNonQuery(command) > 0;
        }
    }
}
