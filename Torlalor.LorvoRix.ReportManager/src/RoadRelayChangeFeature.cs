using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;

using Torlalor.LorvoRix.PowerSpec.SpecManagement;


namespace Torlalor.LorvoRix.ReportManager
{
  /// <summary>
  /// Class for the RoadRelay Change Feature Report
  /// </summary>
  public class RoadRelayChangeFeature : RoadRelayReportBase
  {
    #region Variables

    private int m_Change_Id;
    private RoadRelayBinaryChangeData m_BinaryChangeData;
    #endregion

    #region Access Methods

    /// <summary>
    /// Gets Sets Feature Collection ID
    /// </summary>
    public int Change_Id
    {
      get
      {
        return m_Change_Id;
      }
      set
      {
        m_Change_Id = value;
      }
    }   

    /// <summary>
    /// Gets Sets binary feature data
    /// </summary>
    public RoadRelayBinaryChangeData BinaryChangeData
    {
      get
      {
        return m_BinaryChangeData;
      }
      set
      {
        m_BinaryChangeData = value;
      }
    }
    #endregion
  }
}
