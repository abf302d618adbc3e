using System;
using Torlalor.LorvoRix.Common.EcmDataManagement;

namespace Torlalor.LorvoRix.ReportManager
{
    /// <summary>
    /// Sudden Decel Parent class for Bilog StartStop graph report
    /// </summary>
    public class BinarySuddenDecelData
    {
        /// <summary>
        /// Image Path of the report.
        /// </summary>
        private static readonly string m_ReportImage = @"..\Images\Speedometer.png";
        /// <summary>
        /// Gets the Image Path of the report.
        /// </summary>
        public static string ReportImage
        {
            get
            {
                return m_ReportImage;
            }
        }
        /// <summary>
        /// Sudden decel record 1 read from the ECM.
        /// </summary>
        private SuddenDecelValueStructure m_DecelRecord1;
        /// <summary>
        /// Sudden decel record 2 read from the ECM.
        /// </summary>
        private SuddenDecelValueStructure m_DecelRecord2;
        /// <summary>
        /// Sudden decel record 3 read from the ECM.
        /// </summary>
        private SuddenDecelValueStructure m_DecelRecord3;
        /// <summary>
        /// Device information from ECM
        /// </summary>
        private DeviceInformationStructure m_DeviceInformation;
        /// <summary>
        /// Gets and Sets Decel record 1 
        /// </summary>
        public SuddenDecelValueStructure DecelRecord1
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
        /// Gets and Sets Decel record 2 
        /// </summary>
        public SuddenDecelValueStructure DecelRecord2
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
        /// Gets and Sets Decel record 3 
        /// </summary>
        public SuddenDecelValueStructure DecelRecord3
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
        /// Gets and Sets Device information from 
        /// ECM
        /// </summary>
        public DeviceInformationStructure DeviceInformation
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
        /// <summary>
        /// Sudden decel threshold read from the ECM.
        /// </summary>
        private double m_SuddenDecelThreshold = -1;
        /// <summary>
        /// ECM run time read from the ECM.
        /// </summary>
        private double m_EcmRunTime = -1;
        /// <summary>
        /// Gets and Sets the sudden decel threshold.
        /// </summary>
        public double SuddenDecelThreshold
        {
            get
            {
                return m_SuddenDecelThreshold;
            }
            set
            {
                m_SuddenDecelThreshold = value;
            }
        }
        /// <summary>
        /// Gets and Sets the ECM run time.
        /// </summary>
        public double EcmRunTime
        {
            get
            {
                return m_EcmRunTime;
            }
            set
            {
                m_EcmRunTime = value;
            }
        }
        /// <summary>
        /// To copy Sudden decel data from ECM
        /// </summary>
        public void CopySuddenDecelDataFromECM()
        {
            TrimStructure suddenDecelThreshold = new TrimStructure();
            TrimStructure ecmRunTime = new TrimStructure();
            // In demo mode, the three records and device information come from the first stored
            // report for the demo vehicle. Threshold and run time keep what they held, which is -1
            // on a new instance. If the query fails, the live ECM read below runs instead.
            if (ReportManager.Instance.DemoMode==true)
            {
                System.Collections.Generic.List<SuddenDecel> col = null;
                if (ReportManager.Instance.Query.GetSuddenDecelDataByVehicle((int)(ReportManager.Instance.DemoVehicle.VehicleId), ref col) == ReportQueryStatus.Success)
                {
                    // At least one stored report must exist, since an empty list makes col[0]
                    // throw.
                    m_DecelRecord1 = col[0].BinarySuddenDecelData.DecelRecord1;
                    m_DecelRecord2 = col[0].BinarySuddenDecelData.DecelRecord2;
                    m_DecelRecord3 = col[0].BinarySuddenDecelData.DecelRecord3;
                    this.DeviceInformation = col[0].BinarySuddenDecelData.DeviceInformation;
                    return;
                }

            }
            try
            {
                // Only ArgumentException is caught here, while the run time read below catches
                // every exception. Any other failure of this read propagates.
                suddenDecelThreshold = EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.SuddenDecelThreshold);
            }
            catch (System.ArgumentException)
            {
                
            }

            try
            {
                ecmRunTime = EcmManager.Instance.LibraryInterface.TrimData.RetrieveTrimRecord(SystemName.ECMHoursLife);
            }
            catch
            {
                
            }
            // This runs even after a failed read and then stores the OldValue of a new
            // TrimStructure, so the -1 initial value never survives a live read.
            this.m_SuddenDecelThreshold = suddenDecelThreshold.OldValue;
            this.m_EcmRunTime = ecmRunTime.OldValue;

            // Each record's Tag must hold a SuddenDecelValueStructure. The cast throws otherwise,
            // and nothing here catches it.
            m_DecelRecord1 = (SuddenDecelValueStructure)EcmManager.Instance.LibraryInterface.SuddenDecelData.RetrieveSuddenDecelRecord((SystemName.SuddenDecelRecord1)).Tag;
            m_DecelRecord2 = (SuddenDecelValueStructure)EcmManager.Instance.LibraryInterface.SuddenDecelData.RetrieveSuddenDecelRecord((SystemName.SuddenDecelRecord2)).Tag;
            m_DecelRecord3 = (SuddenDecelValueStructure)EcmManager.Instance.LibraryInterface.SuddenDecelData.RetrieveSuddenDecelRecord((SystemName.SuddenDecelRecord3)).Tag;
            DeviceInformation = EcmManager.Instance.DeviceInfo;
        }
    }
}
