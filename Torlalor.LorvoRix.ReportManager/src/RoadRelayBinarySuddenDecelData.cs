/*
 * Holds three sudden-decel records, the deceleration threshold and device information for a
 * sudden-decel report. All of them are filled from the connected device through RoadRelayManager
 * by CopySuddenDecelDataFromRoadRelay. Each record comes from the Tag of the library record looked
 * up by its SystemName. The threshold comes from the numeric Value of the SuddenDecelMphDecel
 * record.
 */
using System;
using Torlalor.LorvoRix.Common;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
  /// <summary>
  /// Class for the binary sudden decel data.
  /// </summary>
  public class RoadRelayBinarySuddenDecelData
  {
    #region Variables

    /// <summary>
    /// Relative path shared by all instances, exposed through the static ReportImage property.
    /// </summary>
    private static readonly String m_ReportImage = @"..\Images\Speedometer.png";

    #region Online variables
    
    private SuddenDecelRRValueStructure m_DecelRecord1;
    private SuddenDecelRRValueStructure m_DecelRecord2;
    private SuddenDecelRRValueStructure m_DecelRecord3;
    private RoadRelayDeviceInformationStructure m_DeviceInformation;
    #endregion Online Variables
    #endregion

    #region Access Methods

    /// <summary>
    /// Gets the report image.
    /// </summary>
    public static string ReportImage
    {
      get
      {
        return m_ReportImage;
      }
    }


    /// <summary>
    /// Gets/Sets the first record.
    /// </summary>
    public SuddenDecelRRValueStructure DecelRecord1
    {
      get
      {
        return m_DecelRecord1;
      }
      set
      {
        m_DecelRecord1 = value;
      }
    }

    /// <summary>
    /// Gets/Sets the second record.
    /// </summary>
    public SuddenDecelRRValueStructure DecelRecord2
    {
      get
      {
        return m_DecelRecord2;
      }
      set
      {
        m_DecelRecord2 = value;
      }
    }

    /// <summary>
    /// Gets/Sets the third record.
    /// </summary>
    public SuddenDecelRRValueStructure DecelRecord3
    {
      get
      {
        return m_DecelRecord3;
      }
      set
      {
        m_DecelRecord3 = value;
      }
    }

    /// <summary>
    /// Stays -1 until CopySuddenDecelDataFromRoadRelay or the setter assigns a value.
    /// </summary>
    private double m_SuddenDecelThreshold = -1;

    /// <summary>
    /// SuddenDecelThreshold property.
    /// </summary>
    public double SuddenDecelThreshold
    {
      get { return m_SuddenDecelThreshold; }
      set { m_SuddenDecelThreshold = value; }
    }


    /// <summary>
    /// Device Information.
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
    #endregion
    #region Constructors

    /// <summary>
    /// Create a new RoadRelayBinarySuddenDecelData instance.
    /// </summary>
    public RoadRelayBinarySuddenDecelData()
    {
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Copies the sudden decel data from the RoadRelay device.
    /// </summary>
    public void CopySuddenDecelDataFromRoadRelay()
    {
      // Each Tag is explicitly cast to SuddenDecelRRValueStructure, so a Tag of another type
      // throws InvalidCastException before later fields are set.
      DecelRecord1 = (SuddenDecelRRValueStructure)RoadRelayManager.Instance.LibraryInterface.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Record1).Tag;
      DecelRecord2 = (SuddenDecelRRValueStructure)RoadRelayManager.Instance.LibraryInterface.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Record2).Tag;
      DecelRecord3 = (SuddenDecelRRValueStructure)RoadRelayManager.Instance.LibraryInterface.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.Record3).Tag;
      DeviceInformation = RoadRelayManager.Instance.DeviceInfo;
      // The threshold is read from the record's Value, not its Tag, and is written straight to the
      // backing field.
      m_SuddenDecelThreshold = RoadRelayManager.Instance.LibraryInterface.SuddenDecelData.RetrieveSuddenDecelRecord(SystemName.SuddenDecelMphDecel).Value;

    }    
    #endregion
  }
}
