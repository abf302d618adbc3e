/*
 * Builds the data for a RoadRelay change report. CopyChangeDataFromRoadRelay first pairs the
 * spec's parameters with the template parameters for the device type, keyed by system name id. It
 * then walks the device manager's feature and trim records and turns each changed record into an
 * entry holding old, new and target values. These entries go into FeatureCollection and
 * TrimCollection, which create themselves empty on first read, and the device information is
 * stored last. Each call appends to the collections without clearing them, so a second call adds
 * the same entries again.
 */
namespace Torlalor.LorvoRix.ReportManager
{
    #region Directives

    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using Torlalor.LorvoRix.Common.EcmDataManagement;
    using Torlalor.LorvoRix.Common.UnitConversionManager;
    using Torlalor.LorvoRix.PowerSpec.SpecManagement;
    using System.Collections.Generic;
    #endregion

    /// <summary>
    /// This clas will hold information about the params which needs to copied from binary file for display
    /// </summary>
    public class RoadRelayBinaryChangeData : RoadRelayReportBase
    {
        private Collection<ChangeFeatureStructure> m_FeatureCollection;
        private Collection<ChangeTrimStructure> m_TrimCollection;
        private RoadRelayDeviceInformationStructure m_DeviceInformation;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RoadRelayBinaryChangeData()
            : base()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Created empty on first read, so the getter never returns null, even after null has been
        /// assigned through the setter.
        /// </summary>
        public Collection<ChangeFeatureStructure> FeatureCollection
        {
            get
            {
                if (m_FeatureCollection == null)
                {
                    m_FeatureCollection = new Collection<ChangeFeatureStructure>();

                }
                return m_FeatureCollection;
            }
            set { m_FeatureCollection = value; }
        }

        /// <summary>
        /// Uses the same lazy creation as FeatureCollection. The copy method adds through this
        /// getter, so a null field is replaced before the first Add.
        /// </summary>
        public Collection<ChangeTrimStructure> TrimCollection
        {
            get
            {
                if (m_TrimCollection == null)
                {
                    m_TrimCollection = new Collection<ChangeTrimStructure>();
                }
                return m_TrimCollection;
            }
            set { m_TrimCollection = value; }
        }

        public RoadRelayDeviceInformationStructure DeviceInformation
        {
            get { return m_DeviceInformation; }
            set { m_DeviceInformation = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Needs the RoadRelayManager and SpecManager singletons to be ready. Only feature and trim
        /// records whose operation is not NoChange become entries.
        /// </summary>
        public void CopyChangeDataFromRoadRelay(RoadRelaySpec spec)
        {
            FeatureStructure features;
            TrimStructure trims;
            ChangeFeatureStructure cfs;
            ChangeTrimStructure cts;
            List<TemplateStructure> TemplateParams;

            // RoadRelay5 devices are compared against the RoadRelay5 (INCAL) parameter set. All
            // other devices use the RoadRelay4 (INSITE) one.
            if (RoadRelayManager.Instance.DeviceInfo.IsRoadRelay5)
            {
                TemplateParams = SpecManager.Instance.RoadRelaySpecManager.GetParametersForRoadRelay(RoadRelayType.RoadRelay5);
            }
            else
            {
                TemplateParams = SpecManager.Instance.RoadRelaySpecManager.GetParametersForRoadRelay(RoadRelayType.RoadRelay4);
            }
            double check;
            Dictionary<int, TemplateStructure> templateInfo = new Dictionary<int, TemplateStructure>();
            TemplateStructure BinaryParam, TemplateParam;
            // j is the index of the next template parameter still waiting for a match, and it only
            // moves forward.
            int j = 0;

            for (int i = 0; i < spec.ParameterList.Count; i++)
            {
                BinaryParam = new TemplateStructure();
                BinaryParam.SystemNameId = spec.ParameterList[i].SystemNameId;
                BinaryParam.EcmSystemName = spec.ParameterList[i].EcmSystemName;
                BinaryParam.Value = spec.ParameterList[i].Value;
                BinaryParam.UiType = spec.ParameterList[i].UiType;
                BinaryParam.UnitId = spec.ParameterList[i].UnitId;
                BinaryParam.UnitText = spec.ParameterList[i].UnitText;
                BinaryParam.Precision = spec.ParameterList[i].Precision;
                // Matching is by order. With templates [A,B] and spec [A,X,B], A matches (j=1), X
                // is skipped, and B matches (j=2), after which the loop stops. With spec [B,A], B
                // is skipped and only A matches, so B gets no entry.
                if (j >= TemplateParams.Count)
                {
                    break;
                }
                TemplateParam = TemplateParams[j];

                if (BinaryParam.EcmSystemName == TemplateParam.EcmSystemName)
                {
                    // Only numeric text-box values go through the unit converter, and only when
                    // the report is set to display metric units; other values are kept as read
                    // from the spec.
                    if (BinaryParam.UiType == UiTypes.NumericTextBox && ReportManager.Instance.DisplayMetricUnits)
                    {
                        BinaryParam.Value = (UnitConversionManager.Instance.ConvertFromMetricToEnglish(BinaryParam.UnitId, (BinaryParam.Value))).Value;
                    }
                    // Dictionary.Add throws if two matched parameters share a SystemNameId, and
                    // nothing here catches that exception.
                    templateInfo.Add(BinaryParam.SystemNameId, BinaryParam);
                    j++;
                }
            }

            for (int i = 0; i < ((DeviceManager)RoadRelayManager.Instance).LibraryInterface.FeatureData.Count; i++)
            {
                features = ((DeviceManager)RoadRelayManager.Instance).LibraryInterface.FeatureData.RetrieveFeatureRecord(i);

                if (features.Operations != OperationTypes.NoChange)
                {
                    cfs = new ChangeFeatureStructure();
                    cfs.SystemId = features.SystemNameId;
                    cfs.NewFeature = features.NewValue;
                    cfs.OldFeature = features.OldValue;
                    cfs.ErrorMessage = features.ErrorMessage;

                    if (templateInfo.ContainsKey((int)features.SystemNameId))
                    {
                        cfs.DepndancyId = templateInfo[(int)features.SystemNameId].DependencyId;
                    }
                    else
                    {
                        cfs.DepndancyId = 0;
                    }
                    try
                    {
                        // The indexer throws KeyNotFoundException for an id with no template
                        // entry. The empty catch swallows it, so only records with a matched
                        // template value reach FeatureCollection.
                        check = templateInfo[(int)features.SystemNameId].Value;
                        // The target is true only when the value is exactly 1; a value such as 2
                        // or 0.5 gives false.
                        cfs.TargetFeature = (check == 1) ? true : false;
                        FeatureCollection.Add(cfs);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

            for (int i = 0; i < ((DeviceManager)RoadRelayManager.Instance).LibraryInterface.TrimData.Count; i++)
            {
                trims = ((DeviceManager)RoadRelayManager.Instance).LibraryInterface.TrimData.RetrieveTrimRecord(i);

                if (trims.Operations != OperationTypes.NoChange)
                {
                    cts = new ChangeTrimStructure();
                    cts.SystemId = trims.SystemNameId;
                    // Both values are rounded to the record's precision, so 12.3456 with precision
                    // 2 becomes 12.35. Math.Round throws for a precision outside 0 to 15, and that
                    // exception is not caught here.
                    cts.NewTrim = System.Math.Round(trims.NewValue, (int)trims.Precision);
                    cts.OldTrim = System.Math.Round(trims.OldValue, (int)trims.Precision);
                    cts.ErrorMessage = trims.ErrorMessage;

                    if (templateInfo.ContainsKey((int)cts.SystemId))
                    {
                        cts.DepndancyId = templateInfo[(int)trims.SystemNameId].DependencyId;
                    }
                    else
                    {
                        cts.DepndancyId = 0;
                    }
                    try
                    {
                        // As with features, a missing id throws here and the trim record is
                        // dropped without being added. Otherwise the template value becomes the
                        // target unchanged.
                        check = templateInfo[(int)trims.SystemNameId].Value;
                        cts.TargetTrim = check;
                        TrimCollection.Add(cts);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }

            // Stored only after both loops finish, so an exception thrown earlier leaves
            // DeviceInformation unchanged.
            DeviceInformation = RoadRelayManager.Instance.DeviceInfo;
        }

        #endregion
    }
}
