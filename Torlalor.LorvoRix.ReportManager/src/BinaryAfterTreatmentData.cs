/*
 * Holds aftertreatment reprogramming data for a report: device information, a list of
 * aftertreatment parameter records, and fixed selections of feature and trim records.
 * CopyAfterTreatmentDataFromEcm fills all four from the EcmManager singleton, except in
 * ReportManager demo mode, where the object keeps whatever was set through its properties. The
 * parameter collection is created by the constructor and appended to. The feature and trim
 * collections are replaced on each copy and created lazily when read, so their getters never
 * return null.
 */
using System.Xml.Serialization;
using System.Collections.ObjectModel;

using Torlalor.LorvoRix.Common.EcmDataManagement;

using Torlalor.LorvoRix.Common.Logging;

namespace Torlalor.LorvoRix.ReportManager
{
	/// <summary>
	/// This data container is used to hold all of the AfterTreatment Reprogramming
	/// data read from the ECM or device.
	/// </summary>
	public class BinaryAfterTreatmentData
	{
        #region Private Data Functions

        /// <summary>
        /// Taken from EcmManager.Instance.DeviceInfo during a copy; keeps its default value until
        /// copied or set.
        /// </summary>
        private DeviceInformationStructure m_DeviceInformation;
        private Collection<AfterTreatmentStructure> m_AfterTreatmentParameters;
        private Collection<FeatureStructure> m_FeatureCollection;
        private Collection<TrimStructure> m_TrimCollection;


        #endregion        
        #region Data Accessor Methods
        /// <summary>
        /// Static, so every instance reports the same fixed relative image path, written with
        /// Windows backslash separators.
        /// </summary>
        static public string ReportImage
        {
            get
            {
                return "..\\Images\\Speedometer.png";
            }
        }

        #region DeviceInformation

        /// <summary>
        /// The device information like serial number, module information.
        /// </summary>
        public DeviceInformationStructure DeviceInformation
        {
            get { return m_DeviceInformation; }
            set { m_DeviceInformation = value; }
        }

        #endregion
        #region AfterTreatmentParameters

        /// <summary>
        /// Collection of AfterTreatment parameters.
        /// </summary>
        public Collection<AfterTreatmentStructure> AfterTreatmentParameters
        {
            get { return m_AfterTreatmentParameters; }
            set { m_AfterTreatmentParameters = value; }
        }

        #endregion
        #region FeatureCollection

        /// <summary>
        /// The features present on the ECM.
        /// </summary>
        public Collection<FeatureStructure> FeatureCollection
        {
            // Creates an empty collection on first read, or after null was assigned, so callers
            // can enumerate or add to it without a null check.
            get 
            {
                if (m_FeatureCollection == null)
                {
                    m_FeatureCollection = new Collection<FeatureStructure>();
                }
                return m_FeatureCollection; 
            }
            set { m_FeatureCollection = value; }
        }
        #endregion
        #region TrimCollection

        /// <summary>
        /// The trims present on the ECM.
        /// </summary>
        public Collection<TrimStructure> TrimCollection
        {
            // Same lazy creation as FeatureCollection, so reading this property never yields null.
            get
            {
                if (m_TrimCollection == null)
                {
                    m_TrimCollection = new Collection<TrimStructure>();
                }
                return m_TrimCollection;
            }
            set { m_TrimCollection = value; }
        }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor of the AfterTreatmentParameters.
        /// </summary>
        public BinaryAfterTreatmentData()
        {
            // Created here because CopyAfterTreatmentDataFromEcm adds to this collection without
            // creating it, unlike the feature and trim collections.
            m_AfterTreatmentParameters = new Collection<AfterTreatmentStructure> { };                                    
        }

        #endregion

        /// <summary>
        /// Copies whatever the EcmManager singleton's library interface currently holds, in this
        /// order: device info, then parameters, then features and trims.
        /// </summary>
        public void CopyAfterTreatmentDataFromEcm()
        {
            // In demo mode nothing is read, and the existing contents stay as they are.
            if (ReportManager.Instance.DemoMode) return;

            m_DeviceInformation = EcmManager.Instance.DeviceInfo;

            // Records are fetched by index from 0 to Count-1 and appended, with Count re-read on
            // every pass; calling this method twice leaves each record in the list twice.
            for (int i = 0; i < EcmManager.Instance.LibraryInterface.AfterTreatmentData.Count; i++)
            {
                m_AfterTreatmentParameters.Add(EcmManager.Instance.LibraryInterface.AfterTreatmentData.RetrieveAfterTreatmenteRecord(i));               
            }

            // An exception from any feature or trim retrieval ends this block without a report,
            // and the collections keep what was added before it. For example, a failure on the
            // third feature leaves two features and whatever trim collection existed before the
            // call.
            try
            {
                // A new collection replaces the old one, so features do not build up across calls
                // the way parameters do. The twelve records are added in this fixed order.
                m_FeatureCollection = new Collection<FeatureStructure> { };
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2AmbientRejectionRatePercentage));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2DPFRegenWarningLamp));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2ExhaustMangementWaitToStart));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2ExhaustMangementOptimizationWaitToStart));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2ExhaustMangementLimpAllowed));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2ExhaustMangementHaltAllowed));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2ExhaustMangementOptimizationLimpAllowed));

                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2FuelEconomyRatePercentage));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2UreaTankDepletionRatePercentage));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2SuppyTankSizeOption));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2DOCHeatedTypePercentage));
                m_FeatureCollection.Add(EcmManager.Instance.LibraryInterface.FeatureData.RetrieveFeatureRecord(SystemName.AT2DPFHeaterEnableRatePercentage));


                // Also replaced on each call and filled with three trim records in the order
                // listed.
                m_TrimCollection = new Collection<TrimStructure> { };
                m_TrimCollection.Add(EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.AT2DPFLampTripDistance));
                m_TrimCollection.Add(EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.AT2DPFLampTripDistanceMetric));
                m_TrimCollection.Add(EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.AT2DPFLampTripDistance));
            }
            catch
            {
            }
        }


    }
}
