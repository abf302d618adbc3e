using System;
using System.Collections.ObjectModel;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
  /// <summary>
  /// Handles the driver's trips.
  /// </summary>
  [Serializable]
  public class RoadRelayDriversTrips
  {
    #region Variables

    private string m_Driver;
    private Collection<TripStructure> m_TripParameters;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates a new instance of the DriversTrips class.
    /// </summary>
    public RoadRelayDriversTrips()
    {
    }

    /// <summary>
    /// Creates a instance of the DriversTrips class.
    /// </summary>
    /// <param name="driverId"></param>
    public RoadRelayDriversTrips(string driverId, Collection<TripStructure> tripParams)
    {
      m_Driver = driverId;
      // The collection is stored, not copied, so later changes by the caller show here.
      m_TripParameters = tripParams;
    }
    #endregion

    #region Access Methods

    /// <summary>
    /// Gets/Sets the driver id.
    /// </summary>
    public string Driver
    {
      get
      {
        return m_Driver;
      }
      set
      {
        m_Driver = value;
      }
    }

    /// <summary>
    /// Gets/Sets the trip parameters.
    /// </summary>
    public Collection<TripStructure> TripParameters
    {
      get
      {
        return m_TripParameters;
      }
      set
      {
        m_TripParameters = value;
      }
    }

    #endregion
  }
}
