using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
  /// <summary>
  /// Class for Sudden Decel Report
  /// </summary>
  public class RoadRelaySuddenDecel : RoadRelayReportBase
  {
    #region Variables
    private int m_SuddenDecelId;
    private RoadRelayBinarySuddenDecelData m_BinarySuddenDecelData;    
    #endregion

    #region Access Methods

    /// <summary>
    /// Gets Sets Sudden Decel Collection ID
    /// </summary>
    public int RoadRelaySuddenDecelId
    {
      get
      {
        return m_SuddenDecelId;
      }
      set
      {
        m_SuddenDecelId = value;
      }
    }   

    /// <summary>
    /// Gets Sets binary sudden decel data
    /// </summary>
    public RoadRelayBinarySuddenDecelData BinarySuddenDecelData
    {
      get
      {
        return m_BinarySuddenDecelData;
      }
      set
      {
        m_BinarySuddenDecelData = value;
      }
    }
    #endregion
  }
}
