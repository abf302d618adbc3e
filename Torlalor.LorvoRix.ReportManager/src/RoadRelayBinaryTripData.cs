using System;
using System.Collections.ObjectModel;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
  /// <summary>
  /// Handles the binary trip data.
  /// </summary>
  [Serializable]
  public class RoadRelayBinaryTripData
  {

    #region Variables

    private static readonly String m_ReportImage = @"..\Images\TripRoad.png";
    private RoadRelayDeviceInformationStructure m_DeviceInformation;
    private Collection<RoadRelayDriversTrips> m_DriversTrips;

    #endregion

    #region Access Methods

    /// <summary>
    /// Gets the trip report image.
    /// </summary>
    public static String ReportImage
    {
      get
      {
        return m_ReportImage;
      }
    }

    /// <summary>
    /// Gets/Sets the device information.
    /// </summary>
    public RoadRelayDeviceInformationStructure DeviceInformation
    {
      get
      {
        return m_DeviceInformation;
      }
      set
      {
        m_DeviceInformation = value;
      }
    }

    /// <summary>
    /// Gets/Sets the drivers trips collection.
    /// </summary>
    public Collection<RoadRelayDriversTrips> DriversTrips
    {
      get
      {
        // Created on first read, so this property never returns null.
        if (m_DriversTrips == null)
        {
          m_DriversTrips = new Collection<RoadRelayDriversTrips>();
        }
        return m_DriversTrips;
      }
      set
      {
        m_DriversTrips = value;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Copies the trip data from RoadRelay.
    /// </summary>    
    public void CopyTripDataFromRoadRelay()
    {
      // Replaces any trips from an earlier copy instead of adding to them.
      m_DriversTrips = new Collection<RoadRelayDriversTrips>();
      Collection<TripStructure> driverParams;
      TripStructure trip;
      
      string[] ids = RoadRelayManager.Instance.ReadData.GetDriverIDs();
      // Rows are indexed by driver, matching ids; columns by trip parameter, up to the library's
      // trip data count.
      TripStructure[,] trips = RoadRelayManager.Instance.ReadData.GetTripData();

      for (int i = 0; i < ids.Length; i++)
      {
        bool hasTrips = false;
        driverParams = new Collection<TripStructure>();
        for (int j = 0; j < RoadRelayManager.Instance.LibraryInterface.TripData.Count; j++)
        {
          trip = trips[i, j];
          // Value is rounded to the parameter's own precision, e.g. 12.3456 with precision 2 gives
          // 12.35.
          trip.Value = Math.Round(trip.Value, (int)trip.Precision);
          if (trip.Operations != OperationTypes.NotRequired)
          {
            driverParams.Add(trip);

            if (trip.SystemNameId == SystemName.KeyOnTime)
            {
              // A driver is kept only when key on time is greater than 0; otherwise the scan of
              // that driver stops here.
              if (trip.Value > 0) // don't add drivers who have new key on time = 0
              {
                hasTrips = true;
              }
              else
              {
                break;
              }
            }
          }
        }
        // Drivers whose parameters contain no key on time entry are never added.
        if (hasTrips == true)
        {
          m_DriversTrips.Add(new RoadRelayDriversTrips(ids[i], driverParams));
        }
      }

      DeviceInformation = RoadRelayManager.Instance.DeviceInfo;
    }
    #endregion
  }
}
