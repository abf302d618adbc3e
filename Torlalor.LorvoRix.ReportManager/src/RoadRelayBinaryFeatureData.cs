/*
 * Gathers the feature and trim records for a feature report, either from the connected device
 * through RoadRelayManager or from a RoadRelaySpec's parameter list. Both copy methods append to
 * lazily created collections and never clear them, so repeated calls accumulate records. The
 * device path skips NotRequired records and rounds trims to their precision. The spec path sets
 * old and new values equal, since a spec has only one value per parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;

namespace Torlalor.LorvoRix.ReportManager
{
  /// <summary>
  /// Class for the binary feature data.
  /// </summary>
  [Serializable]
  public class RoadRelayBinaryFeatureData
  {
    #region Variables

    /// <summary>
    /// Relative path shared by all instances; it resolves against the process's current directory.
    /// </summary>
    private static readonly String m_ReportImage = @"..\Images\FeatureSettings.png";

    #region Online variables
    private Collection<FeatureStructure> m_FeatureCollection;
    private Collection<TrimStructure> m_TrimCollection;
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
    /// Gets/Sets the feature collection.
    /// </summary>
    public Collection<FeatureStructure> FeatureCollection
    {
      get
      {
        // Created on first read, so Add calls never meet null. Setting null makes the next read
        // start a fresh empty collection.
        if (m_FeatureCollection == null)
        {
          m_FeatureCollection = new Collection<FeatureStructure>();
        }
        return m_FeatureCollection;
      }
      set
      {
        m_FeatureCollection = value;
      }
    }

    /// <summary>
    /// Gets/Sets the trim collection.
    /// </summary>
    public Collection<TrimStructure> TrimCollection
    {
      get
      {
        if (m_TrimCollection == null)
        {
          m_TrimCollection = new Collection<TrimStructure>();
        }
        return m_TrimCollection;
      }
      set
      {
        m_TrimCollection = value;
      }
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
    /// Create a new RoadRelayBinaryFeatureData instance.
    /// </summary>
    public RoadRelayBinaryFeatureData()
    {
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Copies the feature data from the RoadRelay device.
    /// </summary>
    public void CopyFeatureDataFromRoadRelay()
    {
      FeatureStructure fd;
      TrimStructure td;

      // Walks indexes 0 to Count-1 of the device library's feature data. Records marked
      // NotRequired are left out of the report.
      for (int i = 0; i < RoadRelayManager.Instance.LibraryInterface.FeatureData.Count; i++)
      {
        fd = RoadRelayManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(i);
        if (fd.Operations != OperationTypes.NotRequired)
        {
          this.FeatureCollection.Add(fd);
        }
      }
      for (int i = 0; i < RoadRelayManager.Instance.LibraryInterface.TrimData.Count; i++)
      {
        td = RoadRelayManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(i);
        // Old and new trim values are rounded to the record's own precision before filtering. For
        // example, 12.3456 at precision 2 becomes 12.35. Math.Round defaults to
        // round-half-to-even, so 2.5 at precision 0 becomes 2.
        td.NewValue = Math.Round(td.NewValue, (int)td.Precision);
        td.OldValue = Math.Round(td.OldValue, (int)td.Precision);
        if (td.Operations != OperationTypes.NotRequired)
        {
          this.TrimCollection.Add(td);
        }
      }
      // Device information is taken from the manager after the records are copied.
      DeviceInformation = RoadRelayManager.Instance.DeviceInfo;

    }

    /// <summary>
    /// Copies the spec data into the reports data structures.
    /// </summary>
    /// <param name="fs">feature spec object</param>
    public void CopyFeatureDataFromSpec(RoadRelaySpec fs)
    {
      // One fd and one td are created before the loop. They are filled again for each matching
      // parameter before being added.
      FeatureStructure fd = new FeatureStructure();
      TrimStructure td = new TrimStructure();
      System.Collections.Generic.List<TemplateStructure> fl = fs.ParameterList;

      for (int i = 0; i < fl.Count; i++)
      {
        // fl is the same list as fs.ParameterList, so both sides of this test read the same
        // element.
        if (fl[i].UiType == UiTypes.ActionFeature || fs.ParameterList[i].UiType ==
              UiTypes.StatusFeature)
        {
          // Only a value of exactly 1 maps to true. Every other value, such as 0 or 2, maps to
          // false.
          if (fl[i].Value == 1)
          {
            fd.OldValue = true;
            fd.NewValue = true;
          }
          else
          {
            fd.OldValue = false;
            fd.NewValue = false;
          }
          fd.SystemNameId = (SystemName)fs.ParameterList[i].SystemNameId;
          this.FeatureCollection.Add(fd);
        }
        else if (fl[i].UiType == UiTypes.ActionTrim || fl[i].UiType == UiTypes.ActionNumeric || fl[i].UiType == UiTypes.ActionNote)
        {
          // Trim, numeric and note parameters all go into TrimCollection with identical old and
          // new values. Other UI types are skipped.
          td.OldValue = fl[i].Value;
          td.NewValue = fl[i].Value;
          td.SystemNameId = (SystemName)fl[i].SystemNameId;
          this.TrimCollection.Add(td);
        }
      }
    }

    #endregion
  }
}
