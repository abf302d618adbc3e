using System;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;


namespace Torlalor.LorvoRix.ReportManager
{
  /// <summary>
  /// Class for the RoadRelay Feature Report
  /// </summary>
  [Serializable]
  public class RoadRelayFeatureParameters : RoadRelayReportBase
  {
    #region Variables

    private int m_FeatureId;
    private byte[] m_FeatureData;
    private RoadRelayBinaryFeatureData m_BinaryFeatureData;
    private bool m_PrintSpec;
    private RoadRelaySpec m_Spec;
    #endregion

    #region Access Methods

    /// <summary>
    /// Gets Sets Feature Collection ID
    /// </summary>
    public int RoadRelayFeatureId
    {
      get
      {
        return m_FeatureId;
      }
      set
      {
        m_FeatureId = value;
      }
    }

    /// <summary>
    /// Gets Sets Feature Collection Data
    /// </summary>
    public byte[] RoadRelayFeatureData
    {
      get
      {
        return m_FeatureData;
      }
      set
      {
        m_FeatureData = value;
      }
    }

    /// <summary>
    /// Gets Sets binary feature data
    /// </summary>
    public RoadRelayBinaryFeatureData RoadRelayBinaryFeatureData
    {
      get
      {
        return m_BinaryFeatureData;
      }
      set
      {
        m_BinaryFeatureData = value;
      }
    }

    /// <summary>
    /// Gets/Sets whether printing spec.
    /// </summary>
    public bool PrintSpec
    {
      get
      {
        return m_PrintSpec;
      }
      set
      {
        m_PrintSpec = value;
      }
    }

    /// <summary>
    /// Gets/Sets the spec. 
    /// </summary>
    public RoadRelaySpec Spec
    {
      get
      {
        return m_Spec;
      }
      set
      {
        m_Spec = value;
      }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Copies the feature data from the RoadRelay device.
    /// </summary>
    public void CopyFeatureDataFromRoadRelay()
    {
      // The binary data is created if needed, so both copy methods can be called on a new
      // instance.
      if (this.RoadRelayBinaryFeatureData == null)
      {
        this.RoadRelayBinaryFeatureData = new RoadRelayBinaryFeatureData();
      }
      this.RoadRelayBinaryFeatureData.CopyFeatureDataFromRoadRelay();

    }

    /// <summary>
    /// Copies the feature data from the EngineSpec.
    /// </summary>
    /// <param name="spec">spec object</param>
    /// <param name="printingSpec">true if printing the spec</param>
    public void CopyFeatureDataFromSpec(RoadRelaySpec spec, bool printingSpec)
    {
      if (this.RoadRelayBinaryFeatureData == null)
      {
        this.RoadRelayBinaryFeatureData = new RoadRelayBinaryFeatureData();
      }
      Spec = spec;
      PrintSpec = printingSpec;
      // Date and version come from the spec, not the device, when printing from a spec.
      ExtractDate = spec.SpecInfo.TimeStamp;
      VersionNumber = spec.SpecInfo.Version;
      this.RoadRelayBinaryFeatureData.CopyFeatureDataFromSpec(spec);
    }

    #endregion
    #region Constructors

    /// <summary>
    /// Creates a new instance of the RoadRelayFeatureParameters class
    /// </summary>
    public RoadRelayFeatureParameters()
      : base()
    {
    }
    #endregion
  }
}
