using System;
using System.Collections.Generic;
using Torlalor.LorvoRix.Common.EcmDataManagement;
using Torlalor.LorvoRix.PowerSpec.SpecManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Looks up the records of a RoadRelay feature report: the RoadRelay counterpart of the record
    /// lookups in FormatFeatureReport. (Missing own code.)
    /// </summary>
    public class RRFeatureDataCalculator
    {
        private readonly RoadRelayFeatureParameters m_FeatureInfo;

        public RRFeatureDataCalculator(RoadRelayFeatureParameters featureInfo)
        {
            m_FeatureInfo = featureInfo;
        }

        /// <summary>
        /// The parameters to report: those of the spec when one is printed, else those of the
        /// RoadRelay type the data came from.
        /// </summary>
        public void GetParameterList(ref List<TemplateStructure> parameterList)
        {
            if (m_FeatureInfo.Spec != null)
            {
                parameterList = m_FeatureInfo.Spec.ParameterList;
            }
            else
            {
                parameterList = SpecManager.Instance.RoadRelaySpecManager.GetParametersForRoadRelay(
                    m_FeatureInfo.RoadRelayBinaryFeatureData.DeviceInformation.IsRoadRelay5 ? RoadRelayType.RoadRelay5 : RoadRelayType.RoadRelay4);
            }
        }

        /// <summary>The value of a feature record; throws ArgumentOutOfRangeException when there is none.</summary>
        public bool GetFeatureRecord(int systemNameId)
        {
            foreach (FeatureStructure feature in m_FeatureInfo.RoadRelayBinaryFeatureData.FeatureCollection)
            {
                if ((int)feature.SystemNameId == systemNameId)
                    return feature.OldValue;
            }
            throw new ArgumentOutOfRangeException("searchFeature");
        }

        /// <summary>The trim record; throws ArgumentOutOfRangeException when there is none.</summary>
        public TrimStructure GetTrimRecordValue(int systemNameId)
        {
            foreach (TrimStructure trim in m_FeatureInfo.RoadRelayBinaryFeatureData.TrimCollection)
            {
                if ((int)trim.SystemNameId == systemNameId)
                    return trim;
            }
            throw new ArgumentOutOfRangeException("SearchTrim");
        }
    }
}
