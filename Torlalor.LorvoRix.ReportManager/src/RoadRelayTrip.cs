using System;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
  /// <summary>
  /// Trip report for RoadRelay.
  /// </summary>
  [Serializable]
  public class RoadRelayTrip : RoadRelayReportBase
  {
    #region Variable

    private RoadRelayBinaryTripData m_BinaryTripData;
    
    #endregion

    #region Access Methods

    /// <summary>
    /// Gets/Sets the Binary Trip Data class.
    /// </summary>
    public RoadRelayBinaryTripData BinaryTripData
    {
      get
      {
        return m_BinaryTripData;
      }
      set
      {
        m_BinaryTripData = value;
      }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor for Binary RR trip report.
    /// </summary>
    public RoadRelayTrip()
        : base()
    {
    }
    #endregion
  }
}
