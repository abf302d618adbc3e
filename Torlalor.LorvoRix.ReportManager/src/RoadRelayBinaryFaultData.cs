using System;
using System.Collections.ObjectModel;
using C1.C1Report;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
  /// <summary>
  /// Handles the binary fault data.
  /// </summary>
  [Serializable]
  public class RoadRelayBinaryFaultData
  {

    #region Variables

    /// <summary>
    /// Relative path, resolved against the current working directory, not the assembly folder.
    /// </summary>
    private static readonly String m_ReportImage = @"..\Images\CheckEngine.png";
    /// <summary>
    /// These collections stay null until set or copied; callers must check before use.
    /// </summary>
    private Collection<RoadRelayFaultData> m_ActiveFaults;
    private Collection<RoadRelayFaultData> m_InActiveFaults;
    private RoadRelayDeviceInformationStructure m_RoadRelayDeviceInfo;

    #endregion

    #region Access Methods

    /// <summary>
    /// Handles the report image.
    /// </summary>
    public string ReportImage
    {
      get
      {
        return m_ReportImage;
      }
    }

    /// <summary>
    /// Handles active fault collection.
    /// </summary>
    public Collection<RoadRelayFaultData> ActiveFaults
    {
      get
      {
        return m_ActiveFaults;
      }
      set
      {
        m_ActiveFaults = value;
      }
    }

    /// <summary>
    /// Handles inactive fault collection.
    /// </summary>
    public Collection<RoadRelayFaultData> InActiveFaults
    {
      get
      {
        return m_InActiveFaults;
      }
      set
      {
        m_InActiveFaults = value;
      }
    }

    /// <summary>
    /// Gets/Sets the device information.
    /// </summary>
    public RoadRelayDeviceInformationStructure RoadRelayDeviceInfo
    {
      get
      {
        return m_RoadRelayDeviceInfo;
      }
      set
      {
        m_RoadRelayDeviceInfo = value;
      }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor for the faults
    /// </summary>
    public RoadRelayBinaryFaultData() 
    {
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Copies the fault data from the RoadRelay device.
    /// </summary>
    public void CopyFaultDataFromRoadRelay()
    {
      // The references are taken as they are; later changes to the manager's collections also show
      // here.
      m_ActiveFaults = RoadRelayManager.Instance.ReadData.RoadRelayActiveFaults;
      m_InActiveFaults = RoadRelayManager.Instance.ReadData.RoadRelayInactiveFaults;
      m_RoadRelayDeviceInfo = RoadRelayManager.Instance.DeviceInfo;
    }

    #endregion
  }
}
