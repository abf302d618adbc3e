/*
 * Manages trip groups, each a named set of vehicles, between the database and the editing screen.
 * The group list is read through ReportManager.Instance.Query into a shared field, and that field
 * is reloaded on every read of TripGroupData. AllVehicleList builds a fresh, fully unchecked
 * vehicle list on every read. Saving and deleting go through ReportManager.Instance.Input; before
 * a save, the group's checked vehicles are flattened into a comma-separated id string.
 * GetCommaSeparatedVehicelListOfGroups turns a comma-separated list of group ids into one
 * de-duplicated id string of the checked vehicles in those groups. Load failures are logged and
 * rethrown, while save and delete failures are logged and returned as false.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using Torlalor.LorvoRix.Common.Logging;

    public class ConfigureTripGroups 
    {
        #region Properties

        /// <summary>
        /// Holds the groups the query fills. The same field is passed by ref on every load, so the
        /// query may replace the instance that earlier readers of TripGroupData received.
        /// </summary>
        private ObservableCollection<TripGroup> m_TripGroupData;
        private ObservableCollection<Vehicle> m_VehicleList;

        /// <summary>
        /// Every read queries the database again before returning, and a failed load throws out of
        /// the getter.
        /// </summary>
        public ObservableCollection<TripGroup> TripGroupData 
        {
          get
            {
                LoadTripGroupData();
                return m_TripGroupData;
            }
        }

        public ObservableCollection<Vehicle> AllVehicleList
        {
            get
            {
                // A new collection is built on each read, so changes to a list returned earlier do
                // not carry over.
                m_VehicleList = new ObservableCollection<Vehicle>();
                List<Vehicle> vehicleList = new List<Vehicle>();
                QueryReportData.GetAllVehicle(ref vehicleList);

                foreach (Vehicle jbusVehicle in vehicleList)
                {
                    Vehicle iVehicle = jbusVehicle;

                    // Every vehicle starts unchecked, so a caller must mark a group's members
                    // itself.
                    iVehicle.IsChecked = false;
                    m_VehicleList.Add(iVehicle);
                }

                return m_VehicleList;
            }
        }

        #endregion

        public ConfigureTripGroups()
        {
            // The field is created before the first load so that the query receives a collection
            // rather than null through its ref parameter.
            m_TripGroupData = new ObservableCollection<TripGroup>();
            LoadTripGroupData();
        }

        #region Private Methods
        /// <summary>
        ///  This method is used to load Trip Group Data
        /// </summary>
        private void LoadTripGroupData()
        {
            try
            {
                ReportManager.Instance.Query.GetTripGroupData(ref m_TripGroupData);
            }
            catch(Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "ConfigureTripGroups->LoadTripGroupData() caught an exception:" + ex.Message + ex.StackTrace);
                //logging
                LoggingManager.Logger.WriteLogToFile();
                // Rethrowing makes the constructor and the TripGroupData getter fail instead of
                // returning an unloaded list.
                throw;
            }    
        }

        /// <summary>
        /// This method is used to update  Trip Group Data into database
        /// </summary>
        /// <param name="tripGroup"></param>
        /// <param name="IsNewGroup"></param>
        /// <returns></returns>
        public bool UpdateTripGroupData(TripGroup tripGroup, bool IsNewGroup)
        {
            try
            {
                // The id string is built before the branch. An exception while building it, such
                // as one from a null GroupVehicleList, reaches the catch below and yields false.
                string tripGroupList = GetVehicelIds(tripGroup.GroupVehicleList);

                // A new group is added by name only, while an existing one is updated under its
                // GroupId, which TripGroup exposes read-only.
                if (IsNewGroup)
                {
                    return ReportManager.Instance.Input.AddTripGroup(tripGroup.GroupName, tripGroupList);
                }
                else
                {
                    return ReportManager.Instance.Input.UpdateTripGroup(tripGroup.GroupId, tripGroup.GroupName, tripGroupList);
                }
            }
            catch(Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "ConfigureTripGroups->UpdateTripGroupData() caught an exception:" + ex.Message + ex.StackTrace);
                //logging
                LoggingManager.Logger.WriteLogToFile();
                // Any failure, including one from the Input layer, is logged and turned into
                // false, so callers only see the boolean.
                return false;
            }
        }

        /// <summary>
        /// This method is used to delete Trip Group Data in database
        /// </summary>
        /// <param name="tripGroup"></param>
        /// <returns></returns>
        public bool DeleteTripGroup(TripGroup tripGroup)
        {
            try
            {
                // Only the GroupId of the passed group is used.
                return ReportManager.Instance.Input.DeleteTripGroup(tripGroup.GroupId);
            }
            catch (Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "ConfigureTripGroups->DeleteTripGroupData() caught an exception:" + ex.Message + ex.StackTrace);
                //logging
                LoggingManager.Logger.WriteLogToFile();
                return false;
            }
           
        }

        /// <summary>
        /// This method is used to get Vehicle Ids
        /// </summary>
        /// <param name="vehicleList"></param>
        /// <returns></returns>
        private string GetVehicelIds(ObservableCollection<Vehicle> vehicleList)
        {
            string vehicleIds = string.Empty;

            try
            {
                foreach (Vehicle vehicle in vehicleList)
                {
                    if (vehicle.IsChecked)
                    {
                        // The empty check decides whether a comma is needed. With vehicle 3 and
                        // vehicle 7 checked and vehicle 5 unchecked, the result grows from "" to
                        // "3" to "3,7". When nothing is checked the method returns an empty
                        // string.
                        vehicleIds = string.IsNullOrEmpty(vehicleIds) ? vehicle.VehicleId.ToString() : vehicleIds + ',' + vehicle.VehicleId;
                    }
                }
            }
            catch(Exception ex)
            {
                LoggingManager.Logger.Log(LoggingLevels.Exception, "ConfigureTripGroups->GetVehicelIds() caught an exception:" + ex.Message + ex.StackTrace);
                //logging
                LoggingManager.Logger.WriteLogToFile();
                throw;
            }

            return vehicleIds;
        }

        /// <summary>
        /// This method is used to get  Comma Separated Vehicel List Of Groups 
        /// </summary>
        /// <param name="groupListIds"></param>
        /// <returns></returns>
        public string GetCommaSeparatedVehicelListOfGroups(string groupListIds)
        {
            // A null or empty list of group ids yields an empty string without touching the
            // database.
            if(string.IsNullOrEmpty(groupListIds))
            {
                return string.Empty;
            }

            StringBuilder vehiclelistId= new StringBuilder();
            // Each part is compared as text against GroupId.ToString(), so a part with a space,
            // such as " 4", matches no group.
            string[] groupIds = groupListIds.Split(',');

            for (int i = 0; i < groupIds.Length; i++)
            {
                // Reading TripGroupData reloads from the database once for each requested group
                // id; an id with no matching group is skipped.
                var tripGroup = TripGroupData.Where(TripGroup => TripGroup.GroupId.ToString() == groupIds[i]).FirstOrDefault();
                if (tripGroup == null)
                {
                    continue;
                }

                foreach (var vehicle in tripGroup.GroupVehicleList)
                {
                    if(vehicle.IsChecked)
                    {
                         // The first checked vehicle is appended directly because there is nothing
                         // yet to compare it against.
                         if(vehiclelistId.Length==0)
                         {
                            vehiclelistId.Append(vehicle.VehicleId);
                         }
                         else
                         {
                            // The built string is split and searched on each append so that ids
                            // already taken from an earlier group are skipped. For example, groups
                            // whose checked vehicles are 3,7 and 7,9 give "3,7,9".
                            if (!vehiclelistId.ToString().Split(',').Contains(vehicle.VehicleId.ToString()))
                            {
                                vehiclelistId.Append("," + vehicle.VehicleId);
                            }
                         }
                    }
                }
            }
            // Returns an empty string when no requested group exists or when none of them has a
            // checked vehicle.
            return vehiclelistId.ToString();
        }

        #endregion
    }
}
